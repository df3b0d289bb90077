/*
 * Lets the player choose how many idle rounds to run before idling starts. InitBefore sets the
 * count to as many rounds as the role's forage pays for. RefreshPanel clamps that count between 1
 * and a configured maximum, then shows the cost, duration and rewards scaled by it. The add and
 * reduce buttons change the count by one per click, or by growing steps while held, and each
 * change goes through RefreshPanel. ClickBegin checks the count and the forage, then sends the
 * start request; a successful reply deducts forage and makes HangUpCtrl query the state, which
 * switches pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 挂机前设置挂机时间对话框
/// </summary>
public class HangUpBeforeCtrl : BaseUICtrl
{
    // 头顶说话的名字
    public UILabel headName;

    // 消耗粮草总数
    public UILabel liangCao;

    // 挂机时间
    public UILabel time;

    // 挂机控制器
    public HangUpCtrl manager;

    // 次数输入框
    public UILabel inputCount;

    // 次数加按钮
    public GameObject btnAdd;

    // 次数减按钮
    public GameObject btnReduce;

    // 能挂机的总次数 
    private int _totalTimes;

    // 最大的挂机次数(策划配置的)
    private int _maxTimes;

    // 铜钱奖励的锚点
    public GameObject tongqianAwardAnchor;

    // 经验奖励的锚点
    public GameObject expAwardAnchor;

    // 铜钱奖励物品
    private AwardItemUICtrl tongqianAward;

    // 经验奖励物品
    private AwardItemUICtrl expAward;

    // 长按变化次数
    private int _countCurChange = 1;

    // 当前是否长按加减btn
    private bool _isPress;

    // 长按已经持续的次数
    private int _countPressTimes;

    // 挂机请求结果: 成功
    private const int ResultSuccess = 0;

    // 挂机请求结果: 已在挂机中
    private const int ResultHangupExist = 1001;

    // 挂机请求结果: 粮草不足
    private const int ResultLackLiangcao = 1002;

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

        // Click and press are wired to the same two buttons. A click changes the count by exactly
        // one, while a press starts the repeating coroutine, which keeps changing it until
        // release.
        UIEventListener.Get(btnAdd).onClick = OnClickBtn;
        UIEventListener.Get(btnReduce).onClick = OnClickBtn;

        UIEventListener.Get(btnAdd).onPress = OnPressBtn;
        UIEventListener.Get(btnReduce).onPress = OnPressBtn;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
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
    /// 点击开始
    /// </summary>
    private void ClickBegin()
    {
        // The count is checked first, then the forage cost, and a request is sent only when both
        // pass.
        if (_totalTimes <= 0)
        {
            AlertManager.ShowMini(Strings._(Strings.HangupAtLeastOnce));
            return;
        }

        // Example: at 10 forage per round, 8 rounds cost 80. With 70 in stock a purchase prompt
        // opens and nothing is sent; after a purchase the panel is refreshed, so the cost colour
        // matches the new stock.
        int expend = manager.config.oneExpendLiangcao * _totalTimes;
        if (expend > RoleData.Own().Liangcao)
        {
            AlertManager.ShowModal(Strings._(Strings.LiangCaoLessTip),
                delegate
                {
                    ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao,
                        delegate(ShortBuyData data, Dictionary<string, object> rst)
                        {
                            RefreshPanel();
                        });
                }, "Default", true);

            return;
        }

        // Example: a oneTime of 600 with 8 rounds requests a duration of 4800.
        int duration = manager.config.oneTime * _totalTimes;
        RequestHangup(duration);
    }

    /// <summary>
    /// 初始化将显示的数据
    /// </summary>
    public void InitBefore()
    {
        this.gameObject.SetActive(true);

        InitAward();

        // 最多的挂机次数
        _totalTimes = RoleData.Own().Liangcao / manager.config.oneExpendLiangcao;
        // The count was just set by integer division, which floors: 95 forage at 10 per round
        // gives 9. RefreshPanel then raises 0 to 1 and cuts anything above the maximum.
        RefreshPanel();
    }

    /// <summary>
    /// 更新界面显示
    /// </summary>
    private void RefreshPanel()
    {
        // The count is first raised to 1, then cut to the maximum. Example: 9 rounds with a
        // maximum of 8 becomes 8.
        if (_totalTimes < 1)
        {
            _totalTimes = 1;
        }

        // _maxTimes stays 0 until this first refresh. It is then read once from the
        // hangup_max_times parameter, and Int32.Parse throws if that value is not an integer.
        if (_maxTimes == 0)
        {
            _maxTimes = Int32.Parse(ConfigSystem.GetInstance().GetParamByKey("hangup_max_times"));
        }
        
        if (_totalTimes > _maxTimes)
        {
            _totalTimes = _maxTimes;
        }

        int times = _totalTimes;
        int expend = manager.config.oneExpendLiangcao * times;
        liangCao.text = expend.ToString();
        // Red marks a count the role cannot yet pay for. This happens when a count of 0 was raised
        // to 1 with too little forage.
        if (expend > RoleData.Own().Liangcao)
        {
            liangCao.color = Color.red;
        }
        else
        {
            liangCao.color = Color.white;
        }

        inputCount.text = times.ToString();
        time.text = TimeSystem.ConvertToTime(manager.config.oneTime * times);
        tongqianAward.labelNum.text = (manager.config.oneAwardTongqian * times).ToString();
        expAward.labelNum.text = (manager.config.oneAwardExp * times).ToString();
    }

    /// <summary>
    /// 发出开始挂机请求
    /// </summary>
    /// <param name="durationPreset">挂机时长</param>
    private void RequestHangup(int durationPreset)
    {
        if (durationPreset <= 0)
        {
            return;
        }
        
        #region 发送数据请求
        
        Dictionary<string, object> dicSend = new Dictionary<string, object>();
        dicSend["duration_preset"] = durationPreset;
        DataHelper.GetInstance().SendDataAsync((ushort)MessageID.CS_MSG_GUA_JI, (ushort)GuajiAction.Request,
            dicSend,
            false,
            delegate(ushort msgid, ushort action, Dictionary<string, object> dicRst)
            {
                int errorId = Int32.Parse(dicRst["result"].ToString());
                // Code 0 is success, and codes 1001 and 1002 show messages. Any other code leaves
                // the page unchanged.
                if (errorId == ResultHangupExist)
                {
                    AlertManager.ShowMini(Strings._(Strings.GuaJi));
                }
                else if (errorId == ResultLackLiangcao)
                {
                    // 量草不足
                    AlertManager.ShowModal(Strings._(Strings.LiangCaoLessTip),
                        delegate
                        {
                            ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao);
                        }, "Default", true);
                }
                else if (errorId == ResultSuccess)
                {
                    // The reply states the forage actually spent. The local stock is reduced by
                    // that amount before the state query moves the dialog to the in-progress page.
                    int liangcaoExpend = Int32.Parse(dicRst["liangcao_expend"].ToString());
                    RoleData.Own().Liangcao -= liangcaoExpend;

                    manager.RequestStateAndJudgeShow();
                }
            }, null);
        
        #endregion
    }

    /// <summary>
    /// 增加次数操作(次数加)
    /// </summary>
    private void AddeCount(int count)
    {
        // The count may pass the maximum here. A warning shows the maximum, and RefreshPanel
        // clamps the count back. Example: 7 + 2 with a maximum of 8 warns and ends at 8.
        _totalTimes += count;
        if (_totalTimes > _maxTimes)
        {
            AlertManager.ShowMini(Strings._(Strings.HangupLowerThanMax).Replace("#", _maxTimes.ToString()));
        }
            
        RefreshPanel();
    }

    /// <summary>
    /// 减少次数操作(次数减)
    /// </summary>
    private void ReduceCount(int count)
    {
        // The same pattern applies at the floor of 1: 1 - 2 gives -1, shows the warning, and
        // RefreshPanel restores 1.
        _totalTimes -= count;
        if (_totalTimes < 1)
        {
            AlertManager.ShowMini(Strings._(Strings.HangupAtLeastOnce));
        }

        RefreshPanel();
    }

    #region UI控件响应事件

    private void OnClickBtn(GameObject go)
    {
        if (go == btnAdd)
        {
            AddeCount(1);
        }
        else if (go == btnReduce)
        {
            ReduceCount(1);
        }
    }

    private void OnPressBtn(GameObject go, bool isPress)
    {
        if (isPress) // 按下按钮时
        {
            // Each press restarts at step 1 and starts its own coroutine. Release clears _isPress,
            // which ends that loop at its next check.
            _countPressTimes = 0;
            _countCurChange = 1;

            _isPress = true;

            StartCoroutine(startPress(go));
        }
        else // 抬起按钮时
        {
            _isPress = false;
        }
    }

    private IEnumerator startPress(GameObject go)
    {
        // Releasing within 0.15 s skips the loop, so a quick tap changes the count only through
        // the click handler.
        yield return new WaitForSeconds(0.15f);

        while (_isPress)
        {
            // The step grows with the tick count: ticks 0-4 use step 1, 5-9 step 2, 10-14 step 3,
            // 15-19 step 4, and step 6 from tick 20 on. Ticks come every 0.2 s, so holding add for
            // about 2 s runs ticks 0-9 and adds 5×1 + 5×2 = 15 before clamping.
            if (_countPressTimes == 5)
            {
                _countCurChange = 2;
            }
            else if (_countPressTimes == 10)
            {
                _countCurChange = 3;
            }
            else if (_countPressTimes == 15)
            {
                _countCurChange = 4;
            }
            else if (_countPressTimes == 20)
            {
                _countCurChange = 6;
            }

            _countPressTimes++;

            if (go == btnAdd)
            {
                AddeCount(_countCurChange);
            }
            else if (go = btnReduce)
            {
                ReduceCount(_countCurChange);
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    private void ChangeCountByInput()
    {
    }

    #endregion
}
