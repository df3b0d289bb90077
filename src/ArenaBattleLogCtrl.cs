/*
 * Shows one arena battle log row and, when its button is clicked, fetches that battle's replay in
 * frames. ShowItem instantiates the row and initData stores the owning ArenaRankInfoCtrl and the
 * battle data; reFreshUI then fills face, VIP, name, level and a colored result line.
 * OnClickDetails resets the replay cache and asks for the replay length. DownloadReplayData then
 * requests frame after frame, passing each reply to ComposeReplayData, until the server marks the
 * end and the joined text is replayed. When replay is switched off or a request fails,
 * ProcessWhenDownLoadFailed opens the battle details dialog instead.
 */
using Assets.Script.Common;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;

/// <summary>
/// 竞技场战斗记录生成控制
/// </summary>
public class ArenaBattleLogCtrl : MonoBehaviour
{
    /// <summary>
    /// 下载文本块大小
    /// </summary>
    const int _kFrameSize = 2000;

    /// <summary>
    /// 用户名
    /// </summary>
    public UILabel nameLabel;

    public UILabel endTime;

    public UILabel isVictory;

    public GameObject faceAnchor;

    public GameObject vipAnchor;

    public UILabel lv;

	public GameObject rankLogo;

    public UILabel btnlabel;

    /// <summary>
    /// Set once by initData; every display field and replay request of this row reads it.
    /// </summary>
    private ArenaBattleData _battleData;

    private ArenaRankInfoCtrl _arenaRankInfoCtrl;

    /// <summary>
    /// 战斗回放数据缓存
    /// </summary>
    private Dictionary<int, string> _replayData;

    /// <summary>
    /// 下载战斗回放数据发生错误
    /// </summary>
    private bool _downloadError;

    /// <summary>
    /// 下载战斗回放所用的文件帧ID
    /// </summary>
    private int _frameId;

    void Start()
    {
        btnlabel.text = Strings._(Strings.ArenaBtnDetails);
    }

    void Update()
    {

    }

    /// <summary>
    /// Creates the row from its prefab, places it at z = -depth in world space and passes the same
    /// depth to Common.AddDepthOfChilds before filling it.
    /// </summary>
    public static ArenaBattleLogCtrl ShowItem(ArenaRankInfoCtrl arenaRankInfoCtrl, Transform parent, ArenaBattleData arankBattleData, int depth)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("ScenePrefabs/Arena/ArenaBattleLog")) as GameObject;
        Transform t = go.transform;
        t.parent = parent;
        t.position = new Vector3(0, 1000, -depth);
        t.localScale = Vector3.one;
        // "#0000000" pads the rank to seven digits, so rank 42 gives "rankItem0000042".
        go.name = "rankItem" + arankBattleData.rankNum.ToString("#0000000");
        Common.AddDepthOfChilds(go, depth);

        ArenaBattleLogCtrl ctrl = go.GetComponent<ArenaBattleLogCtrl>();
        ctrl.initData(arenaRankInfoCtrl, arankBattleData);

        return ctrl;
    }

    private void initData(ArenaRankInfoCtrl arenaRankInfoCtrl, ArenaBattleData arankBattleData)
    {
        _arenaRankInfoCtrl = arenaRankInfoCtrl;
        _battleData = arankBattleData;

        this.reFreshUI();
    }

    /// <summary>
    /// The result line starts with the defend or attack prefix, then the win or loss word, then a
    /// tip chosen by Status. Values "1" to "4" each pick a fixed tip; any other value shows the
    /// victory-point change.
    /// </summary>
    private void reFreshUI()
    {
        GameObject go = Face.Show(faceAnchor, 20, _battleData.roleData, null, "Default", false);
        go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        go.transform.localPosition = new Vector3(0, 0, -1);
        VipLvCtrl.ShowVip(vipAnchor.transform, 20, false, _battleData.roleData.vip);
        nameLabel.text = _battleData.roleData.NickName;
        lv.text = "Lv." + _battleData.roleData.Lv;
        string isAttack = string.Empty;
        if (_battleData.is_actively_attack == false)
        {
            isAttack = Strings._(Strings.ArenaBattleLogDefensessTip);
        }
        else
        {
            isAttack = Strings._(Strings.ArenaBattleLogJinGongTip);
        }
        // A win shows its tip in dark green, the RGB value 2, 39, 0 scaled from 0–255.
        if (_battleData.isVictory)
        {
            if (_battleData.Status == "1")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaVictory) + " "
                    + Strings._(Strings.ArenaDingjiTip).Replace(":", string.Empty);
            }
            else if (_battleData.Status == "2")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaVictory) + " "
                    + Strings._(Strings.ArenaBeginProTip);
            }
            else if (_battleData.Status == "3")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaVictory) + " "
                    + Strings._(Strings.ArenaPromotionTip);
            }
            else if (_battleData.Status == "4")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaVictory) + " "
                    + Strings._(Strings.ArenademotionProTip);
            }
            else
            {
                // For other statuses the points follow a "+", so 15 gives "+15".
                isVictory.text = isAttack + Strings._(Strings.ArenaVictory) + " "
                    + Strings._(Strings.ArenaVcpointTip) + "+" + _battleData.victoryPoints;
            }
            isVictory.color = new Color(2F / 255F, 39F / 255F, 0 / 255F);
        }
        else
        {
            // A loss shows its tip in dark red, the RGB value 150, 0, 0 scaled from 0–255.
            if (_battleData.Status == "1")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaFail) + " "
                    + Strings._(Strings.ArenaDingjiTip).Replace(":", string.Empty);
            }
            else if (_battleData.Status == "2")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaFail) + " "
                    + Strings._(Strings.ArenaBeginProTip);
            }
            else if (_battleData.Status == "3")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaFail) + " "
                    + Strings._(Strings.ArenaPromotionTip);
            }
            else if (_battleData.Status == "4")
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaFail) + " "
                    + Strings._(Strings.ArenademotionProTip);
            }
            else if (_battleData.victoryPoints == 0)
            {
                // A loss with 0 points shows "-0". Any other value is appended unchanged, so -12
                // gives "-12".
                isVictory.text = isAttack + Strings._(Strings.ArenaFail) + " "
                    + Strings._(Strings.ArenaVcpointTip) + "-" + _battleData.victoryPoints;
            }
            else
            {
                isVictory.text = isAttack + Strings._(Strings.ArenaFail) + " "
                    + Strings._(Strings.ArenaVcpointTip) + string.Empty + _battleData.victoryPoints;
            }
            isVictory.color = new Color(150F / 255F, 0 / 255F, 0 / 255F);
        }
    }

    #region 生成战报数据
    /// <summary>
    /// 组建战报数据
    /// </summary>
    /// <param name="result">网络数据</param>
    /// <returns>返回是否生成结束或者出现错误</returns>
    private bool ComposeReplayData(Dictionary<string, object> result)
    {
        // Returns true when the download is over, either with an error flagged or after the replay
        // has started. False means one frame was stored and the next is wanted. A reply without
        // "battle_record" counts as an error, even on the final frame.
        if (result == null || !result.ContainsKey("battle_record"))
        {
            _downloadError = true;
            return true;
        }

        int frameId = int.Parse(result["frame_id"].ToString());
        // Frame id -1 marks the end. Frames 0 to Count-1 are joined in order, so stored frames 0,
        // 1 and 2 give data0+data1+data2. A missing index flags an error rather than replaying
        // partial data.
        if (frameId == -1)
        {
            int length = _replayData.Count;
            string data = string.Empty;
            for (int i = 0; i < length; i++)
            {
                if (!_replayData.ContainsKey(i))
                {
                    _downloadError = true;
                    return true;
                }
                data += _replayData[i];
            }

            EnterBattleHelper.ReplayBattle(SceneManager.GetInstance().GetCurrSceneCmd, data);
            return true;
        }
        else
        {
            string data = result["battle_record"].ToString();
            // Dictionary.Add throws if the same frame id is stored twice before the cache is
            // cleared.
            _replayData.Add(frameId, data);
            return false;
        }
    }

    /// <summary>
    /// 请求战报大文本内容
    /// </summary>
    /// <param name="dataLength">数据长度</param>
    private void DownloadReplayData(int dataLength)
    {
        // Keeps the network loading indicator on across the whole chain of frame requests. Each
        // path that ends the chain sets canHide back to true.
        NetLoading.inst.canHide = false;
        int frameCount = Mathf.CeilToInt(dataLength / (float)_kFrameSize);

        //退回
        if (_downloadError)
        {
            ProcessWhenDownLoadFailed();
            NetLoading.inst.canHide = true;
            return;
        }

        // Requests frame _frameId. When the callback stores a frame, it increments _frameId and
        // calls this method again, so frames arrive one after another starting from 0.
        DataHelper.GetInstance().DownloadBattleRecord(_battleData.battleid, _frameId, delegate(ushort main, ushort sub, Dictionary<string, object> result)
        {
            if (!ComposeReplayData(result))
            {
                _frameId++;
                DownloadReplayData(dataLength);
            }
            else
            {
                NetLoading.inst.canHide = true;
            }
        },
        delegate()
        {
            // A failed request flags the error and releases the indicator without asking for more
            // frames.
            _downloadError = true;
            NetLoading.inst.canHide = true;
        });
    }
    #endregion

    /// <summary>
    /// 点击查看排名战斗列表
    /// </summary>
    /// <param name="goEvent"></param>
    void OnClickDetails(GameObject goEvent)
    {
        // With replay disabled, the button opens the battle details dialog directly.
        if (!ConfigSystem.isOpenReplay)
        {
            ProcessWhenDownLoadFailed();
            return;
        }

        // The cache is created on the first click and cleared on later ones. Together with
        // resetting the frame id and the error flag, this makes each click start a fresh download
        // from frame 0.
        if (_replayData == null)
        {
            _replayData = new Dictionary<int, string>();
        }
        else
        {
            _replayData.Clear();
        }
        _frameId = 0;
        _downloadError = false;

        DataHelper.GetInstance().ReqReplayLenght(_battleData.battleid, delegate(ushort main, ushort sub, Dictionary<string, object> rslt)
        {
            if (rslt == null || !rslt.ContainsKey("replay_length"))
            {
                ProcessWhenDownLoadFailed();
                return;
            }

            // The length comes back as text, is parsed here and is handed to DownloadReplayData.
            int dataLenght = int.Parse(rslt["replay_length"].ToString());
            DownloadReplayData(dataLenght);
        },
        delegate()
        {
            ProcessWhenDownLoadFailed();
        });
    }

    private void ProcessWhenDownLoadFailed()
    {
        // Turns off the rank screen effect while the dialog is open; OnClickClose turns it back
        // on.
        _arenaRankInfoCtrl.ShowEffect(false);

        #region 竞技场排名详细
        // Opens the details dialog on the "3DUI" layer and hands it this row's battle data, which
        // ArenaBattleDetailsCtrl reads in its Start.
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Arena/ArenaBattleDetails", 0.8f, 50);
        frameCtrl.onClose = OnClickClose;
        frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.3f);
        Common.ChangeLayerTo(frameCtrl.transform, "3DUI");
        ArenaBattleDetailsCtrl detailCtrl = frameCtrl.GetComponentInChildren<ArenaBattleDetailsCtrl>();
        detailCtrl.arenaBattleData = _battleData;
        detailCtrl.isVictory = _battleData.isVictory;
        #endregion
    }

    bool OnClickClose()
    {
        _arenaRankInfoCtrl.ShowEffect(true);

        return true;
    }
}
