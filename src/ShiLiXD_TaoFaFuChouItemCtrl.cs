/*
 * Defines one history record and the row control that displays it. Show loads the row prefab under
 * an anchor, applies a depth offset, and stores whether the attack button is wanted along with the
 * protection end time. SetShiLiItem can be called again on the same row, as the history list does
 * when recycling rows; each call rewrites the labels and restarts the protection countdown. The
 * attack button confirms with the server, after a tip box when protection time remains.
 */
#region Usings

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

#endregion

/// <summary>
/// One parsed history entry; the history dialog fills the fields by position, and renkou is null
/// when the record carries no population award.
/// </summary>
public class TaoFaFuChouItemData
{
    public int id;
    public string nk1;
    public string nk2;
    public int battle_result;
    public int type;
    /// <summary>
    /// Passed to TimeSystem.ConvertTime after a cast to int.
    /// </summary>
    public long time;
    public AwardData renkou;
    public string name;
    public int groups_level;
    public string flag_img;
    public int face_id;
    public int level;
    public int protect_time;
}

public class ShiLiXD_TaoFaFuChouItemCtrl : MonoBehaviour
{
    public GameObject FlagTex;
    public GameObject Bg;
    public GameObject TaofaBtn;
    public UILabel NameLabel;
    public UILabel LvLabel;
    public GameObject faceAnchor;
    public UILabel date;
    public UILabel TaoFaState;
    public GameObject peopleAnchor;
    public UILabel peopleChange;
    public UISprite bg;
    public UILabel nameK2;
    public UILabel enemyLevel;
    public UISprite face;
    public UILabel protectTime;
    public UILabel wofang;
    public GameObject protectTimeAnchor;
    public UILabel LastTaoFaInfo;
    public UILabel DiFang;
    public UILabel WoFang;
    public UILabel TaoFaBtnLabel;
    public GameObject peopleGO;

    /// <summary>
    /// Record last bound by SetShiLiItem; ConfirmTaofa reads its id, type and groups level.
    /// </summary>
    private TaoFaFuChouItemData _curTaoFaShiLiData;
    /// <summary>
    /// Sent as the last field of the confirm request; the history dialog passes 1.
    /// </summary>
    private int _applyType;
    private CommonDialogFrameCtrl _parentFrameCtrl;
    private int _protectEndTime;
    /// <summary>
    /// Seconds of protection left on the bound record; ProtectTimeCount decrements it.
    /// </summary>
    private int _protectTime;

    // 是否显示淘发按钮
    private bool _isNeedBtn = true;

    /// <summary>
    /// Instantiates the prefab under anchorTrans at zero position and unit scale, and raises every
    /// child's depth by addDepth so the row draws above its dialog.
    /// </summary>
    public static ShiLiXD_TaoFaFuChouItemCtrl Show(CommonDialogFrameCtrl parentFrameCtrl, Transform anchorTrans, int addDepth = 0, bool isNeedBtn = true, int protectEndTime = 0)
    {
        var go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiXD_TaoFaFuChou")) as GameObject;
        var trans = go.transform;
        trans.parent = anchorTrans;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);
        var ctrl = go.GetComponent<ShiLiXD_TaoFaFuChouItemCtrl>();
        ctrl._parentFrameCtrl = parentFrameCtrl;
        ctrl._isNeedBtn = isNeedBtn;
        ctrl._protectEndTime = protectEndTime;
        ctrl.InitUI();
        return ctrl;
    }

    private void InitUI()
    {
        ShowLabelContent();
        TaofaBtn.SetActive(_isNeedBtn);
        // The protection anchor starts hidden; SetShiLiItem shows it only for records that have
        // protection time.
        protectTimeAnchor.SetActive(false);
    }

    private void ShowLabelContent()
    {
        TaoFaBtnLabel.text = Strings._(Strings.TaofaBtnStr, true);
    }

    public void SetShiLiItem(TaoFaFuChouItemData data, int applyType = 0)
    {
        _curTaoFaShiLiData = data;
        // NGUI colour tags wrap the name; for example, name "A" at group level 3 gives "[703719]A
        // Lv3[-]".
        NameLabel.text = "[703719]" + data.name + " Lv" + data.groups_level + "[-]";
        // Only the text before the first space of the converted time is shown.
        var dataArr = TimeSystem.GetInstance().ConvertTime((int)data.time).Split(' ');
        date.text = dataArr[0];

        _applyType = applyType;
        // Type 1 records pick the flag and state from battle_result: 1 gives the green flag and
        // defence success, while 2 and 3 give the red flag and defence failure. For other types
        // only battle_result 1 sets the red flag and attack failure; any other combination leaves
        // the flag and state text as they were.
        if (data.type == 1)
        {
            if (data.battle_result == 1)
            {
                TextureLoader.BeginLoad(FlagTex, "ShiLi/ShiLiFlag/power_flag_green.png");
                TaoFaState.text = Strings._(Strings.FangYuSuccess, true);
            }
            else if (data.battle_result == 2)
            {
                TextureLoader.BeginLoad(FlagTex, "ShiLi/ShiLiFlag/power_flag_red.png");
                TaoFaState.text = Strings._(Strings.FangYuFailed, true);
            }
            else if (data.battle_result == 3)
            {
                TextureLoader.BeginLoad(FlagTex, "ShiLi/ShiLiFlag/power_flag_red.png");
                TaoFaState.text = Strings._(Strings.FangYuFailed, true);
            }
        }
        else if (data.battle_result == 1)
        {
            TaoFaState.text = Strings._(Strings.TaoFaFailed, true);
            TextureLoader.BeginLoad(FlagTex, "ShiLi/ShiLiFlag/power_flag_red.png");
        }

        nameK2.text = ":[ffff98]" + data.nk2 + "  " + "Lv." + data.level + "[-]";
        enemyLevel.text = "Lv." + data.level.ToString();
        face.spriteName = "king_hs_" + data.face_id;
        // The people anchor is hidden for null renkou and shown again for records that have it.
        if (data.renkou == null)
        {
            peopleAnchor.SetActive(false);
        }
        else
        {
            peopleAnchor.SetActive(true);
            peopleChange.text = "-" + data.renkou.num.ToString();
        }

        _protectTime = data.protect_time;
        // With protection time, the button is hidden and the countdown shown; with none, the
        // coroutine's first pass restores the button from _isNeedBtn.
        if (_protectTime > 0)
        {
            TaofaBtn.SetActive(false);
            protectTimeAnchor.SetActive(true);
        }

        DiFang.text = Strings._(Strings.difang, true);
        WoFang.text = Strings._(Strings.wofang, true);
        wofang.text = ":[703719]" + data.nk1 + "[-]";
        AwardItemUICtrl.Show(new AwardData(AwardType.ShiLiPeople, -1, 0), peopleGO, Vector3.zero, 300, 0.4f);
        // Stopping by name first keeps a rebound row from running two countdowns at once.
        StopCoroutine("ProtectTimeCount");
        StartCoroutine("ProtectTimeCount");
    }

    /// <summary>
    /// Counts _protectTime down once per second; at zero it shows the attack button again when
    /// _isNeedBtn is true, and stops.
    /// </summary>
    IEnumerator ProtectTimeCount()
    {
        while (true)
        {
            if (_protectTime <= 0)
            {
                _protectTime = 0;
                TaofaBtn.SetActive(_isNeedBtn);
                protectTimeAnchor.SetActive(false);
                yield break;
            }

            var countDown = TimeSystem.ConvertToTime(_protectTime);
            protectTime.text = countDown;
            _protectTime--;
            yield return new WaitForSeconds(1f);
        }
    }

    void ConfirmTaofa()
    {
        // Comma-joined record id, record type and apply type; for example, id 42, type 1 and apply
        // type 1 give "42,1,1".
        string param = _curTaoFaShiLiData.id.ToString() + "," + _curTaoFaShiLiData.type + "," + _applyType;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ConfirmTaoFaShiLi, false, param, (m, s, rst) =>
        {
            var resultInAndResultOut = int.Parse(rst["result_out"].ToString());
            if (resultInAndResultOut == 0)
            {
                App.Session["shiliXD_taoFaData"] = rst;
                App.Session["IsTaofaBattle"] = false;
                App.Forward(Scenes.ChooseTaoFaMember);
                // After forwarding, the city view is shown with the record's group level.
                ShiliXD_TaoFaCityCtrl.Show(_curTaoFaShiLiData.groups_level);
            }
            else if (resultInAndResultOut == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi, true));
            }
            else if (resultInAndResultOut == 1002)
            {
                AlertManager.ShowMini(Strings._(Strings.OperateFailed, true));
            }
            else if (resultInAndResultOut == 1003)
            {
                AlertManager.ShowMini(Strings._(Strings.EnemyShiLiNone, true));
            }
            else if (resultInAndResultOut == 1004)
            {
                AlertManager.ShowMini(Strings._(Strings.NoneTaofaMemberInShili, true));
            }
            else if (resultInAndResultOut == 1005)
            {
                AlertManager.ShowMini(Strings._(Strings.NoneTaofaLing, true));
            }
        });
    }

    /// <summary>
    /// Passed as the tip box's cancel callback; declining leaves the row unchanged.
    /// </summary>
    void CancelTaofa()
    {
    }

    /// <summary>
    /// Card setup is checked first; then the remaining time from _protectEndTime decides between
    /// the tip box and a direct confirm.
    /// </summary>
    void OnClickTaoFaBtn()
    {
        if (!ShiLiCardSystem.inst.IsAllMainGroupHasCard())
        {
            AlertManager.ShowMini(Strings._(Strings.NoAllGroupHasCard, true));
            return;
        }

        var remainTime = TimeSystem.GetInstance().RemainTime(_protectEndTime);
        if (remainTime > 0)
        {
            ShiLiXD_TaoFaTipBoxCtrl.Show(remainTime, ConfirmTaofa, CancelTaofa);
        }
        else
        {
            ConfirmTaofa();
        }
    }
}
