/*
 * Controls the expedition panel, which shows support counts, the protection countdown and this
 * resource's counts, and sends the player to group editing, match lists, purchases and support
 * requests. Awake loads textures and fixed labels, and Start sets the red points. Show creates the
 * panel and stores the parent. Its data comes later through SetRstDic, which takes a server
 * response and refreshes the purchase options, the countdown and the counts. SetRstDic also passes
 * the support counts and received cards to ShiLiCardSystem. Red points are kept one per anchor by
 * showRedpoint, through ref fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShiliXD_ChuZhengCtrl : MonoBehaviour
{
    public GameObject buzhenTBgexGo;
    public GameObject buzhenTexGo;
    public GameObject buzhenBg2TexGo;
    public GameObject gongfaBgTexGo;
    public GameObject gongfaTexGo;
    public GameObject gongfaBg2TexGo;
    public UILabel buzhenTip;
    public UILabel gongfaTip1;
    public UILabel gongfaTip2;
    public UILabel gongfaTip3;
    public UILabel gongfaTip4;
    public UILabel btnAskSupportLabel;
    public UILabel btnHistoryLabel;
    public GameObject btnAskSupport;
    public GameObject rpGroup;
    public GameObject rpHistory;
    public UILabel ProtectTimeLabel;

    /// <summary>
    /// Remaining protection in seconds, decremented by ProtectTimeCount and replaced after a
    /// purchase.
    /// </summary>
    private int _protectTime;
    private RedPointDialogCtrl _rpGroup;
    private RedPointDialogCtrl _rpHistory;
    private ShiLiXiaDiCtrl _parentCtrl;
    /// <summary>
    /// The count shown is "left/max". The left value is also raised locally after a shortcut
    /// purchase.
    /// </summary>
    private int _maxTaofaling;
    private int _leftTaofaling;
    /// <summary>
    /// The endtime from the response, passed on to the history and system match screens.
    /// </summary>
    private int _protectEndTime;
    private List<PreventFightItemData> _preventDatas = new List<PreventFightItemData>();

    void Awake()
    {
        initAwake();
    }

    // Use this for initialization
    void Start()
    {
        RefreshRedpoints();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void initAwake()
    {
        TextureLoader.BeginLoad(buzhenTBgexGo, "ShiLi/bg_flag.png");
        TextureLoader.BeginLoad(buzhenTexGo, "ShiLi/button_zr.png");
        TextureLoader.BeginLoad(buzhenBg2TexGo, "ShiLi/pattern_j.png");
        TextureLoader.BeginLoad(gongfaBgTexGo, "ShiLi/bg_flag.png");
        TextureLoader.BeginLoad(gongfaTexGo, "ShiLi/button_tf.png");
        TextureLoader.BeginLoad(gongfaBg2TexGo, "ShiLi/pattern_g.png");

        gongfaTip1.text = Strings._(Strings.ShiLiTaofaTip);
        gongfaTip2.text = Strings._(Strings.FirstTaoFa);
        gongfaTip3.text = Strings._(Strings.TaoFaLing);
        btnAskSupportLabel.text = Strings._(Strings.QucikAskForSupport);
        btnHistoryLabel.text = Strings._(Strings.EnYuanList);

        // Hidden until refeshUI finds the support count below its maximum.
        btnAskSupport.SetActive(false);
    }

    public static ShiliXD_ChuZhengCtrl Show(ShiLiXiaDiCtrl parentCtrl, Transform anchor)
    {
        GameObject goCtrl = GameObject.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliXD_ChuZheng")) as GameObject;
        Transform goTrans = goCtrl.transform;

        goTrans.parent = anchor;
        goTrans.localScale = Vector3.one;
        goTrans.localPosition = Vector3.zero;

        ShiliXD_ChuZhengCtrl ctrl = goCtrl.GetComponent<ShiliXD_ChuZhengCtrl>();
        ctrl.init(parentCtrl);
        return ctrl;
    }

    private void init(ShiLiXiaDiCtrl parentCtrl)
    {
        _parentCtrl = parentCtrl;
    }

    public void SetRstDic(Dictionary<string, object> rst)
    {
        // Any result other than 0 leaves the panel as it was.
        int result = int.Parse(rst["result_out"].ToString());
        if (result == 0)
        {
            Dictionary<string, object> costData = rst["cost_info"] as Dictionary<string, object>;
            _preventDatas.Clear();
            _preventDatas.AddRange(GetPreventFightItemData(costData));

            _protectTime = int.Parse(rst["protect_time"].ToString());
            StartCoroutine("ProtectTimeCount");

            int taofaCountMax = int.Parse(rst["TaofaCountMax"].ToString());
            int taofaCountNow = int.Parse(rst["TaofaCountNow"].ToString());
            int yuanjunMax = int.Parse(rst["YuanjunMax"].ToString());
            int yuanjunNow = int.Parse(rst["YuanjunNow"].ToString());
            int endtime = int.Parse(rst["endtime"].ToString());

            // TaofaCountNow goes in as the left count, and endtime becomes the protect end time
            // passed to the match screens.
            refeshUI(yuanjunMax, yuanjunNow, taofaCountNow, taofaCountMax, endtime);
            ShiLiCardSystem.inst.RefreshYuanJunMeCount(yuanjunNow, yuanjunMax);

            // CardsRecv is optional; when it is missing, an empty string is passed on.
            string recvStr = rst.ContainsKey("CardsRecv") ? rst["CardsRecv"].ToString() : string.Empty;
            ShiLiCardSystem.inst.RefreshYuanJunDicMeByNetRstStr(recvStr);
        }
    }

    public int MaxTaofaling
    {
        get { return _maxTaofaling; }
    }
    public int LeftTaofaling
    {
        get { return _leftTaofaling; }
    }

    void refeshUI(int maxYjCount, int nowYjCount, int leftTaofaCount, int maxTaofaCount, int protectEndTime)
    {
        // "#" becomes the current count in red and "@" the maximum. For example, 2 of 5 shows a
        // red 2 and then 5.
        buzhenTip.text = Strings._(Strings.YuanJunCount).Replace("#", "[ED181C]" + nowYjCount.ToString() + "[-]").Replace("@", maxYjCount.ToString());
        _maxTaofaling = maxTaofaCount;
        _leftTaofaling = leftTaofaCount;
        _protectEndTime = protectEndTime;
        // The maximum is stored before this call, because the label built inside it reads
        // _maxTaofaling.
        RefreshTaofaLingCount(_leftTaofaling);
        if (nowYjCount < maxYjCount)
        {
            btnAskSupport.SetActive(true);
        }
        else
        {
            btnAskSupport.SetActive(false);
        }
    }

    void OnClickGroup()
    {
        App.Forward(Scenes.ShiLiCardGroupEdit);
    }

    void OnClickHistoryEmemy()
    {
        ShiLiXD_HistoryMatchCtrl.Show(this, _protectEndTime);
        // Opening the history clears its red point and sets the role flag to "0". RefreshRedpoints
        // shows the point again only when that flag is "1".
        showRedpoint(false, rpHistory, ref _rpHistory);
        RoleData.Own().sParamShiliHistory = "0";
    }

    void OnClickSystemEnemy()
    {
        // The system match opens only if every main group has a card; if not, an alert is shown
        // and nothing opens.
        if (!ShiLiCardSystem.inst.IsAllMainGroupHasCard())
        {
            AlertManager.ShowMini(Strings._(Strings.NoAllGroupHasCard));
            return;
        }

        ShiLiXD_SystemMatchCtrl.Show(this, _protectEndTime);
    }

    void OnClickAddTaoFaLing()
    {
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.ShiLiTaoFaLing, (ShortBuyData data, Dictionary<string, object> rst) =>
        {
            // The purchased amount is added to the local left count and the label is redrawn, with
            // no new server read.
            _leftTaofaling += data.getCountVale;
            RefreshTaofaLingCount(_leftTaofaling);
        },null, false, Strings._(Strings.DuiHuan));
    }

    public void RefreshTaofaLingCount(int leftTaofaling)
    {
        // Example: 3 left out of 5 shows "3/5".
        gongfaTip4.text = leftTaofaling + "/" + _maxTaofaling;
        _leftTaofaling = leftTaofaling;
    }

    void OnClickAskSupport()
    {
        AskForSupportCtrl.Show();
    }

    //红点相关--------------------------
    public void RefreshRedpoints()
    {
        RoleData data = RoleData.Own();
        // The history point follows the role flag, and the group point follows the group editor's
        // own check.
        showRedpoint(data.sParamShiliHistory == "1", rpHistory, ref _rpHistory);
        showRedpoint(ShiLiCardGroupEditCtrl.ShiliGroupHasRedPoint(), rpGroup, ref _rpGroup);
    }

    /// <summary>
    /// The ref field keeps at most one red point per anchor. One is created only when none exists,
    /// and it is destroyed and cleared when hidden, so repeated calls with the same flag change
    /// nothing.
    /// </summary>
    void showRedpoint(bool isShow, GameObject rpAnchor, ref RedPointDialogCtrl _rp)
    {
        if (isShow)
        {
            if (_rp == null)
            {
                _rp = RedPointDialogCtrl.Show(rpAnchor, 0, 20, true, "3DUI");
            }
        }
        else
        {
            if (_rp != null)
            {
                _rp.DestoryGo();
                _rp = null;
            }
        }
    }
    //---------------------------帮助

    void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 19, 1);
    }

    /// <summary>
    /// The label counts down each second until zero, then shows "none" and ends.
    /// </summary>
    IEnumerator ProtectTimeCount()
    {
        while (true)
        {
            if (_protectTime <= 0)
            {
                _protectTime = 0;
                ProtectTimeLabel.text = Strings._(Strings.Wu);

                yield break;
            }
            string countDown = TimeSystem.ConvertToTime(_protectTime);
            ProtectTimeLabel.text = countDown;
            _protectTime--;

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Each value is [cost, hours, optional image name]; imageName is empty when the list has only
    /// two elements.
    /// </summary>
    private List<PreventFightItemData> GetPreventFightItemData(Dictionary<string, object> costDatas)
    {
        List<PreventFightItemData> preventDatas = new List<PreventFightItemData>();

        foreach (var pair in costDatas)
        {
            List<object> costInfo = pair.Value as List<object>;
            PreventFightItemData preventData = new PreventFightItemData();
            int index = 0;
            preventData.Id = int.Parse(pair.Key);
            preventData.CostData = costInfo[index++].ToString();
            preventData.PreventTime = int.Parse(costInfo[index++].ToString());
            preventData.imageName = costInfo.Count > index ? costInfo[index++].ToString() : string.Empty;
            preventDatas.Add(preventData);
        }

        return preventDatas;
    }

    void OnClickAddProtectTime()
    {
        // The purchase dialog opens with the current seconds; its callback restarts this panel's
        // countdown from the server's new value.
        ShiliXD_AddPreventFightTimeCtrl.Show(_protectTime, _preventDatas,
        (protectTime) =>
        {
            _protectTime = protectTime;
            StopCoroutine("ProtectTimeCount");
            StartCoroutine("ProtectTimeCount");
        });
    }
}
