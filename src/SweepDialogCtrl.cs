/*
 * Runs the sweep dialog for the current level. GetInstance creates the single dialog under the
 * city info dialog, and Show stores the star type. Start then calls StartSweep, which locks the
 * sweep button, clears old records and sends the sweep request. SweepSuccess either reports one of
 * three error codes and unlocks the button, or applies the battle count and forage cost of the
 * returned rounds. In the second case it hands the reply to the model, which builds one record per
 * round. OnClickSure closes the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using System.Collections;

/// <summary>
/// Sweep界面的SweepDialogCtrl
/// </summary>
public class SweepDialogCtrl : BaseUICtrl
{
    /// <summary>
    /// Created once by GetInstance and reused by later calls.
    /// </summary>
    private static SweepDialogCtrl _instance;


    //奖励动层父节点 
    public GameObject AnimParent;
    public GameObject btnSure;

    //扫荡奖励戏界面类型 
    private int _sweepType;

    //成功通关战斗数据类 
    private Dictionary<string, object> dic = new Dictionary<string, object>();

    //定义一个扫荡物品列表 
    public List<AwardData> awards = new List<AwardData>();
    private RoleData roleSystem;

    //判断扫荡成功是不是结束 
    public bool _isOver;


    SweepDialogModel Model
    {
        //强制转换MVC模板生成的GetModel取得数据 
        get { return (SweepDialogModel)GetModel(); }
    }

    void Awake()
    {
        base.Awake();
        // Setting DemoStr also writes the text into the view's label.
        Model.DemoStr = "MVC模板生成完毕！";
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start()
    {
        base.Start();
        roleSystem = RoleData.Own();
        // Start runs once per object, so only the first sweep is started from here, with the type
        // stored by ShowDialog.
        StartSweep(_sweepType);
        // InvariantCulture makes a value such as 1.5 parse the same under any device locale. With
        // a fixedDeltaTime of 0.02 and a sweeptime of 2, the speed is 0.01 per fixed step.
        sweepTime = float.Parse(ConfigSystem.GetInstance().GetParamByKey("sweeptime"), CultureInfo.InvariantCulture);
        _sweepSpeed = Time.fixedDeltaTime / sweepTime;
    }

    //扫荡的速度 
    private float _sweepSpeed;
    private float sweepTime;

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        
    }


    /// <summary>
    /// go is set only by GetInstance, and StartSweep and OnClickSure both need it.
    /// </summary>
    private static GameObject go;
    /// <summary>
    /// 实例方法
    /// </summary>
    public static SweepDialogCtrl GetInstance()
    {
        if (_instance == null)
        {
            // The prefab is parented to the city info dialog with zero position and unit scale.
            // Every child's depth is raised by 220 so that the dialog draws above its parent.
            go = Instantiate(Resources.Load("ScenePrefabs/Common/SweepDialog")) as GameObject;
            Transform t = go.transform;
            t.parent = CityInfoDialogCtrl.GetInstance().gameObject.transform;
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
            Common.AddDepthOfChilds(go, 220);
            _instance = go.GetComponent<SweepDialogCtrl>();
        }
        return _instance;
    }

    /// <summary>
    /// static方法直接得到这个界面的显示 
    /// </summary>
    /// <param name="type"></param>
    public static void Show(int type)
    {
        //调用 
        GetInstance().ShowDialog(type);
    }

    /// <summary>
    /// Show直接调用这个方法直接SetActive(true)展示界面 
    /// </summary>
    /// <param name="type"></param>
    private void ShowDialog(int type)
    {
        Model.Show();
        _sweepType = type;
    }

    #region 不可扫荡的情况
    private int _type;
    /// <summary>
    /// 开始扫荡 
    /// </summary>
    /// <param name="type"></param>
    public void StartSweep(int type)
    {
        //进入異常網絡 
        if ((int)DataHelper.netState != (int)NetWorkState.NORMAL)
        {
            // When the network is not in the normal state, nothing is sent and the sweep button
            // lock is left as it was.
            return;
        }

        // This is cleared here and set again only in the error branches of SweepSuccess.
        // OnClickSure ignores clicks while it is false.
        CityInfoDialogCtrl.GetInstance().isCanClickSweep = false;
        go.SetActive(true);
        _type = type;
        isShowWb(false);
        isShowTs(false);

        LevelModel level = LevelModel.CurrentLevel;

        dic.Clear();
        dic.Add("level_id", level.Id);
        dic.Add("type_battle", (int)LevelModel.BattleType.Sweep);
        dic.Add("explore_id", 0);
        dic.Add("is_victory", 0);
        dic.Add("cur_envir_id", level.BattleEnv.Id);
        dic.Add("form_string", "todo");
        dic.Add("enemy_player_id", 0);
        dic.Add("revenge_id", 0);
        dic.Add("liangcao_expend", 0);

        dic.Add("star", type);
        if (CityInfoDialogCtrl.GetInstance().SweepTimes == 5)
        {
            _sweepSpeed *= 2;
        }

        DestoryAllSweepRecord();


        CityInfoDialogCtrl.GetInstance().HideTitle(true);

        // The parameter is the chapter id, level id, environment id, sweep battle type and star,
        // joined with commas. Example: chapter 3, level 305, environment 12 and star 2 give
        // 3,305,12,type,2.
        string reqCustomParam = level.ChapterId + "," +
            level.Id + "," +
            level.BattleEnv.Id + "," +
            ((int)LevelModel.BattleType.Sweep).ToString() + "," +
            (type).ToString();

        // 扫荡
        DataHelper.GetInstance().RequestCommon(CommonReqType.Sweep, false, reqCustomParam,
            SweepSuccess, null, true);
    }

    /// <summary>
    /// 点击确定调用，点击任意区域调用 
    /// </summary>
    private void OnClickSure()
    {
        if (!CityInfoDialogCtrl.GetInstance().isCanClickSweep)
        {
            return;
        }
        CityInfoDialogCtrl.GetInstance().isCanClickSweep = true;
        go.SetActive(false);
        CityInfoDialogCtrl.GetInstance().HideTitle(false);
    }

    /// <summary>
    /// 调用设置提示和物品背景的方法UI展示 
    /// </summary>
    /// <param name="isshow"></param>
    private void isShowTs(bool isshow)
    {
        Model.isShowTs(isshow);
    }
    private void isShowWb(bool isshow)
    {
        Model.isShoeWb(isshow);
    }

    private Dictionary<string, object> _dicRst;
    private bool isSweepSuccess;

    /// <summary>
    /// 扫荡完成接收数据 并将数据传给Model层为了方便赋值 
    /// </summary>
    public void SweepSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
    {
        _dicRst = dicRst;
        isSweepSuccess = true;

        // errmsg 1 means not enough forage and offers a quick buy, 2 means the battle count is
        // used up, and 3 means the VIP level is too low. Each of these branches restores the title
        // and re-enables the sweep button.
        string result = dicRst["errmsg"].ToString();
        if (result == "1")
        {
            CityInfoDialogCtrl.GetInstance().HideTitle(false);

            AlertManager.ShowModal(Strings._(Strings.LiangCaoLessTip), delegate
            {
                ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao);
            }, "Default", true);

            CityInfoDialogCtrl.GetInstance().isCanClickSweep = true;
            return;
        }

        if (result == "2")
        {
            CityInfoDialogCtrl.GetInstance().HideTitle(false);

            CityInfoDialogCtrl.GetInstance().isCanClickSweep = true;
            string str_extra = Strings._(Strings.BattleNumBeyond).Replace("#", LevelModel.CurrentLevel.Name);
            AlertManager.ShowMini(str_extra);
            return;
        }

        if (result == "3")
        {
            CityInfoDialogCtrl.GetInstance().HideTitle(false);

            CityInfoDialogCtrl.GetInstance().isCanClickSweep = true;
            AlertManager.ShowMini(Strings._(Strings.vipLvError).Replace("#", CityInfoDialogCtrl.GetInstance()._isVIPOk.ToString()));
            return;
        }
        #region 扫荡次数变化
        //扫荡期间和返回时，战斗次数应该要一致
        LevelModel.CurrentLevel.LevelState.BattleNum = LevelModel.CurrentLevel.LevelState.BattleNum + _dicRst.Count - 1;
        // SaodangNum mirrors the BattleNum just updated.
        LevelModel.CurrentLevel.LevelState.SaodangNum = LevelModel.CurrentLevel.LevelState.BattleNum ;
        #endregion

        // Every key other than errmsg is one swept round, so Count - 1 is the round count. A reply
        // with errmsg and five rounds has added 5 to BattleNum above and here takes 5 ×
        // LiangcaoBattle forage.
        RoleData.Own().Liangcao -= LevelModel.CurrentLevel.LiangcaoBattle * (_dicRst.Count - 1);

        go.SetActive(true);

        // The coroutine is started by name, so renaming SweepAnimation breaks this call without
        // any compile error.
        StartCoroutine("SweepAnimation");
    }

    /// <summary>
    /// 扫荡成功之后的播放动画方法
    /// 1将扫荡成功后收到的数据赋值给Model层
    /// 2并调用展示从上一个界面剩余的战斗次数
    /// </summary>
    private IEnumerator SweepAnimation()
    {
        // The model rebuilds its record list from the reply and tells the view to show it. The
        // level buttons then refresh their counts.
        Model.SetResult(_dicRst);

        CityInfoDialogCtrl.GetInstance().SetNumOfBtn(LevelModel.CurrentLevel);

        yield return 0;
    }
    #endregion

    /// <summary>
    /// 清空所有得物品品质特效
    /// </summary>
    public void DestoryAllSweepRecord()
    {
        Model.DestoryAllSweepRecord();
    }
}
