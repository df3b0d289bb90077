/*
 * Owns the idle-reward dialog and decides which of its three pages is visible. ShowHangUpDialog
 * opens the frame, hands it to this controller and calls Init, which asks the server for the idle
 * state. The reply fills the state, start time, preset duration and reward fields. JudgeShow then
 * hides every page and initialises the one that matches the state. The page controllers read these
 * fields and the per-level config through this object. They call RequestStateAndJudgeShow or
 * GotoStateFinishAll to move between pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 服务器没有存储，上线后请求收益状态
/// </summary>
public class StHangupConfig
{
    // 挂机一次的铜钱奖励
    public int oneAwardTongqian;

    // 挂机一次的经验奖励
    public int oneAwardExp;

    // 挂机时间
    public int oneTime;

    // 一次挂机消耗粮草
    public int oneExpendLiangcao;

    // 一次立即完成，花费的元宝
    public int param_finish_hangup_immediately;
}

/// <summary>
/// 挂机奖励功能控制器
/// </summary>
public class HangUpCtrl : BaseUICtrl
{
    /// <summary>
    /// 收益
    /// </summary>
    public GameObject content;

    /// <summary>
    /// This object is hidden when Start runs and later given its texture by startLoadTxt.
    /// </summary>
    public GameObject txtGo;

    /// <summary>
    /// 开始挂机页面
    /// </summary>
    public GameObject hangup_before;

    /// <summary>
    /// 挂机中页面
    /// </summary>
    public GameObject hangup_ing;

    /// <summary>
    /// 挂机结束页面
    /// </summary>
    public GameObject hangup_after;

    // 顶部黑色框架的ctrl
    public CommonDialogFrameCtrl frameCtrl;

    // 挂机状态
    private HangupState _state;

    // 挂机开始的时间
    private int _timeBegin;

    // 挂机持续总时间
    private int _durationPreset;

    // 挂机可领取铜钱奖励
    private int _tongqianCanAward;

    // 挂机可领取经验奖励
    private int _expCanAward;

    // 服务器没有返回的挂机配置
    private StHangupConfig _config;

    /// <summary>
    /// 服务器没有存储，上线后请求收益状态
    /// </summary>
    public StHangupConfig config
    {
        get
        {
            // One round lasts oneTime, pays oneAwardTongqian and oneAwardExp, and costs
            // oneExpendLiangcao; the pages multiply these by the round count. The values are
            // loaded on first read and then cached, so they belong to the role level at that
            // moment. hangup.json is keyed by that level as a string, and a missing level or field
            // throws here.
            if (_config == null)
            {
                _config = new StHangupConfig();
                var otherConfig = DataService.GetData("hangup.json") as Dictionary<string, object>;
                var dic = otherConfig[RoleData.Own().Lv.ToString()] as Dictionary<string, object>;
                _config.oneAwardExp = Int32.Parse(dic["one_exp"].ToString());
                _config.oneAwardTongqian = Int32.Parse(dic["one_tongqian"].ToString());
                _config.oneTime = Int32.Parse(dic["one_time"].ToString());
                _config.oneExpendLiangcao = Int32.Parse(dic["one_liangcao_expend"].ToString());

                var configConfig = DataService.GetData("config.json") as Dictionary<string, object>;
                var configDic = configConfig["finish_hangup_immediately"] as Dictionary<string, object>;
                // The instant-finish price per remaining round is param1 of the
                // finish_hangup_immediately entry in config.json.
                _config.param_finish_hangup_immediately = Int32.Parse(configDic["param1"].ToString());
            }
            return _config;
        }
    }

    /// <summary>
    /// 挂机状态
    /// </summary>
    public HangupState State
    {
        get { return _state; }
    }

    /// <summary>
    /// 挂机开始的时间
    /// </summary>
    public int TimeBegin
    {
        get { return _timeBegin; }
    }

    /// <summary>
    /// 挂机预设持续的时间
    /// </summary>
    public int DurationPreset
    {
        get { return _durationPreset; }
    }

    /// <summary>
    /// 挂机可领取铜钱奖励
    /// </summary>
    public int TongqianCanAward
    {
        get { return _tongqianCanAward; }
    }

    /// <summary>
    /// 挂机可领取经验奖励
    /// </summary>
    public int ExpCanAward
    {
        get { return _expCanAward; }
    }

    /// <summary>
    /// 初始化函数
    /// </summary>
    void Awake()
    {
        base.Awake();

        // All three pages start hidden, so nothing shows until the state reply arrives.
        PrepareForShowNext();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();

        StartCoroutine(startLoadTxt());
    }

    private IEnumerator startLoadTxt()
    {
        // The image object is hidden and two frames pass before the texture load begins.
        txtGo.SetActive(false);
        yield return 0;
        yield return 0;

        TextureLoader.BeginLoad(txtGo, "OtherTextures/explore_npc2.png", true, 2f);
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
    }

    #region 切换状态处理

    /// <summary>
    /// 切换到挂机结束状态
    /// </summary>
    public void GotoStateFinishAll()
    {
        // Runs when the countdown ends or an instant finish is bought. The rewards are computed
        // locally rather than queried from the server.
        _state = HangupState.After;

        // The config property is read here so that _config is loaded before the next two lines use
        // the field directly. Both operands are int, so the division already floors: 4800 / 600
        // gives 8 rounds and 4500 / 600 gives 7. With 50 copper per round, 8 rounds yield 400.
        int times = Mathf.FloorToInt(_durationPreset / config.oneTime);
        _tongqianCanAward = times * _config.oneAwardTongqian;
        _expCanAward = times * _config.oneAwardExp;
        
        JudgeShow(_state);
    }

    #endregion

    /// <summary>
    /// 展示挂机对话框
    /// </summary>
    public static void ShowHangUpDialog()
    {
        var frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/selectLevel/HangUpDialog", 1f);
        var hangUpScriptCtrl = frameCtrl.GetComponentInChildren<HangUpCtrl>();
        hangUpScriptCtrl.frameCtrl = frameCtrl;

        // 视图初始化
        hangUpScriptCtrl.Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        RequestStateAndJudgeShow();
    }

    /// <summary>
    /// 请求挂机状态，并判断显示哪个界面
    /// </summary>
    public void RequestStateAndJudgeShow()
    {
        RequestHangupState();
    }

    /// <summary>
    /// 请求挂机状态数据
    /// </summary>
    private void RequestHangupState()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        DataHelper.GetInstance().SendDataAsync((ushort)MessageID.CS_MSG_GUA_JI, (ushort)GuajiAction.InfoQuery, dic,
            false,
            delegate(ushort msgid, ushort action, Dictionary<string, object> dicRst)
            {
                // The state code is cast straight to HangupState. JudgeShow shows no page for any
                // value outside its three cases, although all pages stay as they were.
                _state = (HangupState) Int32.Parse(dicRst["state"].ToString());
                _timeBegin = Int32.Parse(dicRst["time_begin"].ToString());
                _durationPreset = Int32.Parse(dicRst["duration_preset"].ToString());
                _tongqianCanAward = Int32.Parse(dicRst["tongqian"].ToString());
                _expCanAward = Int32.Parse(dicRst["exp"].ToString());

                JudgeShow(_state);
            }, null);
    }

    /// <summary>
    /// 判断显示
    /// </summary>
    private void JudgeShow(HangupState state)
    {
        switch (state)
        {
            // 开始挂机界面
            case HangupState.Before:
                ShowHangUpBefore();
                break;

            // 挂机中界面
            case HangupState.Ing:
                ShowHangUpIng();
                break;

            // 挂机结束
            case HangupState.After:
                
                ShowHangUpAfter();
                break;
        }
    }

    /// <summary>
    /// 展示开始挂机界面
    /// </summary>
    private void ShowHangUpBefore()
    {
        // 准备显示界面(只显示需要的界面)
        PrepareForShowNext();
        hangup_before.GetComponent<HangUpBeforeCtrl>().InitBefore();
    }

    /// <summary>
    /// 展示挂机中界面
    /// </summary>
    private void ShowHangUpIng()
    {
        // 准备显示界面(只显示需要的界面)
        PrepareForShowNext();
        hangup_ing.GetComponent<HangUpIngCtrl>().Init();
    }

    /// <summary>
    /// 展示挂机完成界面
    /// </summary>
    private void ShowHangUpAfter()
    {
        // 准备显示界面(只显示需要的界面)
        PrepareForShowNext();
        hangup_after.GetComponent<HangUpAfterCtrl>().Init();
    }

    /// <summary>
    /// 准备切换显示, 把所有需要显示的界面都隐藏
    /// </summary>
    private void PrepareForShowNext()
    {
        // All three pages are hidden so that only the page initialised next is active. Each page's
        // Init reactivates its own object.
        hangup_before.SetActive(false);
        hangup_ing.SetActive(false);
        hangup_after.SetActive(false);
    }
}
