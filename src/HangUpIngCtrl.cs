/*
 * Runs the in-progress page. Each frame it works out the remaining time, the finished rounds, the
 * rewards earned so far and the instant-finish price. These come from the server clock and from
 * the manager's start time, preset duration and config. When the time runs out, or an
 * instant-finish purchase succeeds, it tells the manager to switch to the finished page.
 * Interrupting asks for confirmation, sends the interrupt request and then queries the state
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挂机中 对话框
/// </summary>
public class HangUpIngCtrl : BaseUICtrl
{
    // 头顶说话的名字
    public UILabel headName;

    // 挂机次数
    public UILabel count;

    // 挂机时间
    public UILabel time;

    // 立即完成所需元宝
    public UILabel downNowYuanbao;

    // 挂机控制器
    public HangUpCtrl manager;

    // 铜钱奖励的锚点
    public GameObject tongqianAwardAnchor;

    // 经验奖励的锚点
    public GameObject expAwardAnchor;

    // 铜钱奖励物品
    private AwardItemUICtrl tongqianAward;

    // 经验奖励物品
    private AwardItemUICtrl expAward;

    /// <summary>
    /// 初始化函数
    /// </summary>
    void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        base.Start();

        manager = (HangUpCtrl)ctrlManagedMe;

        InitAward();
    }

    void OnEnable()
    {
        // The handler is subscribed only while the page is active and removed on disable. A hidden
        // page therefore ignores purchases, and reopening it does not add a second handler.
        BuyShortcut.onBuySuccess += OnBuySuccess;
    }

    void OnDisable()
    {
        BuyShortcut.onBuySuccess -= OnBuySuccess;
    }
    
    /// <summary>
    /// 初始化奖励物品
    /// </summary>
    private void InitAward()
    {
        tongqianAward = AwardItemUICtrl.Show(new AwardData(AwardType.Tongqian, 0, 0), tongqianAwardAnchor, Vector3.zero,
            Common.GetMaxDepthOfChilds(tongqianAwardAnchor.transform.parent.gameObject), 1.0f,
            false, "Default").GetComponent<AwardItemUICtrl>();

        expAward = AwardItemUICtrl.Show(new AwardData(AwardType.Exp, 0, 0), expAwardAnchor, Vector3.zero,
            Common.GetMaxDepthOfChilds(expAwardAnchor.transform.parent.gameObject), 1.0f,
            false, "Default").GetComponent<AwardItemUICtrl>();
    }

    /// <summary>
    /// 计算剩余时间
    /// </summary>
    private int ccHangUpRemainTime()
    {
        // Example: duration 3600, begin 1000 and server time 2500 give 3600 - 1500 = 2100. After
        // the end the result is held at 0.
        int timeRemain = manager.DurationPreset - (TimeSystem.GetInstance().ServerTime - manager.TimeBegin);
        if (timeRemain < 0)
        {
            return 0;
        }
        
        return timeRemain;
    }

    /// <summary>
    /// 计算已经挂机时间
    /// </summary>
    private int ccHangUpTime()
    {
        // Elapsed time is capped at the preset duration, so the finished rounds never exceed the
        // booked count.
        int timeExistAfterCreate = TimeSystem.GetInstance().ServerTime - manager.TimeBegin;
        if (timeExistAfterCreate >= manager.DurationPreset)
        {
            timeExistAfterCreate = manager.DurationPreset;
        }

        return timeExistAfterCreate;
    }

    /// <summary>
    /// 计算挂机次数
    /// </summary>
    private int ccHangupTimes()
    {
        // 挂机次数
        return Mathf.FloorToInt(ccHangUpTime()/manager.config.oneTime);
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        // Once the remaining time reaches 0, the manager's switch hides this page, which stops
        // further Update calls.
        int timeRemain = ccHangUpRemainTime();
        if (timeRemain <= 0)
        {
            manager.GotoStateFinishAll();
            return;
        }
        
        // Finished rounds come from int division, which floors: 1500 s elapsed at 600 per round
        // gives 2, which then scales both rewards.
        int times = ccHangupTimes();
        string timeStr = TimeSystem.ConvertToTime(timeRemain);
        string tongQianStr = (manager.config.oneAwardTongqian*times).ToString();
        string expStr = (manager.config.oneAwardExp*times).ToString();
        
        // The int division happens before CeilToInt, so 2100 / 600 gives 3. The price is that
        // count times the per-round cost plus 1; at a cost of 5 that is 3 × 5 + 1 = 16.
        int remainTimes = Mathf.CeilToInt(timeRemain/manager.config.oneTime);
        string downNowYuanbaoStr = (remainTimes*manager.config.param_finish_hangup_immediately + 1).ToString();
        UpdatePanel(timeStr, tongQianStr, expStr, downNowYuanbaoStr);
    }

    /// <summary>
    /// 更新面板显示
    /// </summary>
    private void UpdatePanel(string time_, string gain_tongqian_, string gain_exp_, string downNowYuanbao_)
    {
        time.text = time_;
        tongqianAward.labelNum.text = gain_tongqian_;
        expAward.labelNum.text = gain_exp_;
        downNowYuanbao.text = downNowYuanbao_;
    }

    /// <summary>
    /// 点击中断
    /// </summary>
    private void ClickInterrrupt()
    {
        RequestInterruptHangup();
    }

    /// <summary>
    /// 点击立即完成
    /// </summary>
    private void ClickDownNow()
    {
        int timeRemain = ccHangUpRemainTime();
        // This uses the same round count as the displayed price. BuyShortcut reports success
        // through onBuySuccess, which OnBuySuccess handles.
        int timeCount = Mathf.CeilToInt(timeRemain / manager.config.oneTime);
        BuyShortcut.GetInstance().BuyFinishHangupImmediately(timeCount, true);
    }

    private void OnBuySuccess(BuyShortcutType type)
    {
        // Other purchase types raised through the same event are ignored.
        if (type == BuyShortcutType.FinishHangupImmediately)
        {
            manager.GotoStateFinishAll();
        }
    }

    /// <summary>
    /// 初始化显示
    /// </summary>
    public void Init()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 发请求 中断挂机
    /// </summary>
    private void RequestInterruptHangup()
    {
        #region 发送数据请求

        // The request is sent only from the confirm callback. Its reply just triggers a fresh
        // state query, and that query picks the page.
        AlertManager.ShowModal(Strings._(Strings.HangupInterruptWarning),
            delegate
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                DataHelper.GetInstance().SendDataAsync((ushort) MessageID.CS_MSG_GUA_JI, (ushort)GuajiAction.Interrupt, dic,
                                                       false,
                                                       delegate(ushort msgid, ushort action, Dictionary<string, object> rst)
                                                       {
                                                           manager.RequestStateAndJudgeShow();
                                                       }, null);
            }, "Default", true);

        
        #endregion
    }
}
