/*
 * Models, dialog controllers and views for level progress, chapter maps and endless-mode bonuses.
 * LevelStateModel builds one record per level from server data, either a positional list or a
 * keyed dictionary, and getLevelStateByLevelId searches the static AllLevelesState list for a
 * record. ReelChapterModel loads the chapter configuration once and builds a model for each entry.
 * MoraleBonusDialogCtrl spends the player's Shiqi on attack or HP bonuses: the cost is checked and
 * reserved on the client, sent to the server, and deducted only when the reply succeeds.
 * ChapterToLevel moves a camera toward the map and then eases the panel clip softness to zero, and
 * EndLessUIView fills the endless-mode labels and fades in a picture.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Holds the progress record of one level: pass flag, stars, battle count, chapter and model type.
/// The static members hold player-wide lists and the highest level ids across all records.
/// </summary>
public class LevelStateModel
{
    private bool _isPass;
    private int _id;
    private bool _isInvade;
    private int _stars;
    private int _levelType;
    private int _battleNum;
    private int _saodangNum;
    private int _chongzhiCount;
    private int _chapterId;
    private ReelChapterModel.ModelType _type;


    /// <summary>
    /// Highest battle ids, kept separately for the pt and jy environments and for copy levels, and
    /// read and written through the MaxBattleIdPt, MaxBattleIdJy and MaxCopyIdPt properties.
    /// </summary>
    private static int _max_battle_id_pt;
    private static int _max_battle_id_jy;
    private static int _max_copy_id_pt;

    //全局记录玩家推荐到哪个关卡
    public static int MaxPassLevelId;

    //把攻打过的积分关卡的id,放进一个静态全局变量，离线后重置。能记录攻打过的顺序
    public static int MaxPassLevelIdPt;
    public static int MaxPassLevelIdJy;
    public static int MaxPassLevelIdCopy;
    
    
    

    /// <summary>
    /// 1 普通  2 精英
    /// </summary>
    public enum BattleEnvirType
    {
        pt = 1,
        jy = 2
    }

    /// <summary>
    /// Reads the list by position, so the server's field order must match exactly: id, level type,
    /// invade flag, stars, battle count, pass flag, chapter id, chongzhi count, type. A short list
    /// throws ArgumentOutOfRangeException, and a non-numeric entry throws FormatException.
    /// </summary>
    public LevelStateModel(string key, List<object> lstSubLevelState)
    {
        int i = 0;
        _id = int.Parse(lstSubLevelState[i++].ToString());
        _levelType = int.Parse(lstSubLevelState[i++].ToString());
        _isInvade = lstSubLevelState[i++].ToString() == "1";
        _stars = int.Parse(lstSubLevelState[i++].ToString());       
        _battleNum = int.Parse(lstSubLevelState[i++].ToString());
        // SaodangNum starts out equal to the battle count received from the server.
        _saodangNum = _battleNum;
        _isPass = lstSubLevelState[i++].ToString() == "1";
        _chapterId = int.Parse(lstSubLevelState[i++].ToString());
        _chongzhiCount = int.Parse(lstSubLevelState[i++].ToString());
        int type = int.Parse(lstSubLevelState[i++].ToString());
        // A server type of 1 maps to chapter and 6 maps to copy. Any other value leaves _type at
        // its default of 0, which no ModelType member names.
        if (type==1)
        {
            _type = ReelChapterModel.ModelType.chapter;
        }
        else if (type == 6)
        {
            _type = ReelChapterModel.ModelType.copy;
        }
    }

    /// <summary>
    /// Reads the same fields as the list constructor, but by key. A missing key throws
    /// KeyNotFoundException, and a non-integer value throws FormatException.
    /// </summary>
    public LevelStateModel(string key, Dictionary<string, object> lstSubLevelState)
    {
        _id = int.Parse(lstSubLevelState["level_id"].ToString());
        _levelType = int.Parse(lstSubLevelState["level_type"].ToString());
        _isInvade = lstSubLevelState["is_invade"].ToString() == "1";
        _stars = int.Parse(lstSubLevelState["star"].ToString());
        _battleNum = int.Parse(lstSubLevelState["battle_num"].ToString());
        _saodangNum = _battleNum;
        _isPass = lstSubLevelState["pass"].ToString() == "1";
        _chapterId = int.Parse(lstSubLevelState["chapter_id"].ToString());
        _chongzhiCount = int.Parse(lstSubLevelState["chongzhiCount"].ToString());

        if (int.Parse(lstSubLevelState["type"].ToString()) == 1)
        {
            _type = ReelChapterModel.ModelType.chapter;
        }
        else if (int.Parse(lstSubLevelState["type"].ToString()) == 6)
        {
            _type = ReelChapterModel.ModelType.copy;
        }
    }

    /// <summary>
    /// Creates a blank record for a level that has no server state yet. The environment and model
    /// type are taken from the current LevelModel.EnvirType and ChapterController.typeOfModel, and
    /// the id and chapter id stay 0.
    /// </summary>
    public LevelStateModel()
    {
        _levelType = LevelModel.EnvirType;
        _isInvade = false;
        _isPass = false;
        _stars = 0; //0代表攻击格式失败
        _saodangNum = 0;
        _battleNum = 0;//每攻打一次+1
        _type = ChapterController.typeOfModel;
    }

    private static int _max_level_id=0;

    public int ChapterId
    {
        get { return _chapterId; }
        set { _chapterId = value; }
    }

    public ReelChapterModel.ModelType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public static List<LevelStateModel> AllLevelesStateOfCopyPt
    {
        get { return _allLevelesStateOfCopyPt; }
        set { _allLevelesStateOfCopyPt = value; }
    }

    public static List<LevelStateModel> AllLevelStateOfBattleJy
    {
        get { return _allLevelesStateOfBattleJy; }
        set { _allLevelesStateOfBattleJy = value; }
    }

    public static List<LevelStateModel> AllLevelesStateOfBattlePt
    {
        get { return _allLevelesStateOfBattlePt; }
        set { _allLevelesStateOfBattlePt = value; }
    }

    public static int MaxBattleIdJy
    {
        get { return _max_battle_id_jy; }
        set { _max_battle_id_jy = value; }
    }

    public static int MaxBattleIdPt
    {
        get { return _max_battle_id_pt; }
        set { _max_battle_id_pt = value; }
    }

    public static int MaxCopyIdPt
    {
        get { return _max_copy_id_pt; }
        set { _max_copy_id_pt = value; }
    }

    public int SaodangNum
    {
        get { return _saodangNum; }
        set { _saodangNum = value; }
    }

    public int ChongzhiCount
    {
        get { return _chongzhiCount; }
        set { _chongzhiCount = value; }
    }

    public int BattleNum
    {
        get { return _battleNum; }
        set { _battleNum = value; }
    }

    public static int MaxLevelId
    {
        get { return _max_level_id; }
        set { _max_level_id = value; }
    }

    public bool IsInvade
    {
        get { return _isInvade; }
    }

    public int Id
    {
        get { return _id; }
    }

    public bool IsPass
    {
        get { return _isPass; }
        set { _isPass = value; }
    }

    public int LevelType
    {
        get { return _levelType; }
    }

    public int Stars
    {
        get { return _stars; }
    }

    private static List<LevelStateModel> _allLevelesState;
    //玩家所有关卡状态

    public static List<LevelStateModel> AllLevelesState
    {
        get { return _allLevelesState; }
        set { _allLevelesState = value; }
    }

    /// <summary>
    /// Attaches a fresh blank state to the given level model and replaces any state it already had.
    /// </summary>
    public static void CreateLevelState(LevelModel lvModel)
    {
        lvModel.LevelState = new LevelStateModel();
    }

    /// <summary>
    /// Separate level lists for battle pt, battle jy and copy pt. They start as null and are filled
    /// only through their property setters.
    /// </summary>
    private static List<LevelStateModel> _allLevelesStateOfBattlePt = null;
    private static List<LevelStateModel> _allLevelesStateOfBattleJy = null;
    private static List<LevelStateModel> _allLevelesStateOfCopyPt = null;

    /// <summary>
    ///  找到这个关卡的状态信息
    /// </summary>
    /// <param name="id">关卡id</param>
    /// <returns></returns>
    public static LevelStateModel getLevelStateByLevelId(int id,  ReelChapterModel.ModelType Type,int envirType) 
    {
        // Before the global list has been assigned, every lookup returns null instead of throwing.
        if (AllLevelesState == null)
        {
            return null;
        }

        // A linear scan that returns the first record matching the model type, the environment (1
        // pt, 2 jy, compared with LevelType) and the id. If nothing matches, it returns null.
        foreach (LevelStateModel model in AllLevelesState)
        {
            if (Type == model.Type && envirType == model.LevelType && id == model.Id)
            {
                return model;
            }
        }
        return null;
    }
    
}

public class ReelChapterModel : ReelBaseModel
{
    /// <summary>
    /// Cached parsed configuration, keyed by chapter id string. It is loaded lazily by Init and
    /// cleared by Reset.
    /// </summary>
    private static Dictionary<string, object> dicReelFile;                   //存储章节文件信息（json）

    public enum ModelType   //game 枚举
    {
        chapter = 1,
        copy = 2,
        endless = 3,
        worldboss = 4,
    }

    private string _bg_image_name_jy;
    /// <summary>
    /// Every configuration entry must contain "image_name_jy"; if it is missing, the constructor
    /// throws KeyNotFoundException.
    /// </summary>
    public ReelChapterModel(int id, Dictionary<string, object> dic)
        : base(id, dic)
    {
        _bg_image_name_jy = dic["image_name_jy"].ToString();
    }

    public ReelChapterModel() { }
    //map文件的图片名
    public string BgImageNameJy
    {
        get { return _bg_image_name_jy; }
        set { _bg_image_name_jy = value; }
    }

    /// <summary>
    /// Loads the configuration only on first use. After Reset sets the cache to null, the next call
    /// loads it again.
    /// </summary>
    private static void Init()
    {
        if (dicReelFile == null)
        {
            loadLocalJsonFile();
        }
    }

    //读取章节配置文件并解析
    private static void loadLocalJsonFile()
    {

        // The "as" cast gives null if the data is not a string-keyed dictionary, and
        // GetAllReelChapter would then fail on the null cache.
        dicReelFile = DataService.GetData("reel_chapter.json") as Dictionary<string, object>;

    }

    public static void Reset()
    {
        dicReelFile = null;
    }
    
    //获取所有地图信息
    public override List<ReelBaseModel> GetAllReelChapter()
    {
        // Builds a new list of new models on every call. The order of the entries follows the
        // enumeration order of the dictionary's keys.
        Init();
        List<ReelBaseModel> lst = new List<ReelBaseModel>();
        foreach (string tmpId in dicReelFile.Keys)
        {
            Dictionary<string, object> dic = dicReelFile[tmpId] as Dictionary<string, object>;
            // Chapter keys must be integer strings; a key such as "a1" makes int.Parse throw
            // FormatException.
            int id = int.Parse(tmpId);
            ReelChapterModel rcModel = new ReelChapterModel(id, dic); //创建地图，每个地图需要的属性进行构造
            lst.Add(rcModel);
        }
        return lst;
    }
}

public class old_ChapterModel
{
    


    public old_ChapterModel()
    {

    }




}

/// <summary>
/// Controller of the bonus dialog. A button click reserves Shiqi, raises the static attack or HP
/// totals, shows a message and sends the totals to the server.
/// </summary>
public class MoraleBonusDialogCtrl : BaseUICtrl 
{
    private static MoraleBonusDialogCtrl _instance;
    /// <summary>
    /// Static ObscuredInt values, so the totals and the pending Shiqi cost are kept obscured in
    /// memory and last beyond a single dialog instance. The int properties convert to and from them
    /// implicitly.
    /// </summary>
    private static ObscuredInt o_addForce = 0;
    private static ObscuredInt o_addHp = 0;
    private static ObscuredInt o_subShiQi = 0;
    public static int addForce
    {
        get { return o_addForce; }
        set { o_addForce = value; }
    }
    public static int addHp 
    {
        get { return o_addHp; }
        set { o_addHp = value; }
    }
    public static int subShiQi
    {
        get { return o_subShiQi; }
        set { o_subShiQi = value; }
    }

    //=================================================================================
    public GameObject btnAddForce1;
    public GameObject btnAddForce2;
    public GameObject btnAddForce3;

    public GameObject btnAddHp1;
    public GameObject btnAddHp2;
    public GameObject btnAddHp3;
     
    public UILabel GuardInfo;

    //护卫文本
    public GameObject atk1;
    public GameObject atk2;
    public GameObject atk3;

    //属性提升士气消耗
    public GameObject subatk1;
    public GameObject subatk2;
    public GameObject subatk3;

    public GameObject hp1;
    public GameObject hp2;
    public GameObject hp3;

    public GameObject subhp1;
    public GameObject subhp2;
    public GameObject subhp3;

    //读取数值，这里强制转换了
    private ObscuredInt o_atkShiQiExpend1;
    private ObscuredInt o_atkShiQiExpend2;
    private ObscuredInt o_atkShiQiExpend3;
    private ObscuredInt o_atkInctrl;
    private ObscuredInt o_atkInctr2;
    private ObscuredInt o_atkInctr3;
    private ObscuredInt o_hpShiQiExpend1;
    private ObscuredInt o_hpShiQiExpend2;
    private ObscuredInt o_hpShiQiExpend3;
    private ObscuredInt o_hpIncr1;
    private ObscuredInt o_hpIncr2;
    private ObscuredInt o_hpIncr3;
    private int atkShiQiExpend1 { get { return o_atkShiQiExpend1; } set { o_atkShiQiExpend1 = value; } }
    private int atkShiQiExpend2 { get { return o_atkShiQiExpend2; } set { o_atkShiQiExpend2 = value; } }
    private int atkShiQiExpend3 { get { return o_atkShiQiExpend3; } set { o_atkShiQiExpend3 = value; } }
    private int atkIncr1 { get { return o_atkInctrl; } set { o_atkInctrl = value; } }
    private int atkIncr2 { get { return o_atkInctr2; } set { o_atkInctr2 = value; } }
    private int atkIncr3 { get { return o_atkInctr3; } set { o_atkInctr3 = value; } }

    private int hpShiQiExpend1 { get { return o_hpShiQiExpend1; } set { o_hpShiQiExpend1 = value; } }
    private int hpShiQiExpend2 { get { return o_hpShiQiExpend2; } set { o_hpShiQiExpend2 = value; } }
    private int hpShiQiExpend3 { get { return o_hpShiQiExpend3; } set { o_hpShiQiExpend3 = value; } }
    private int hpIncr1 { get { return o_hpIncr1; } set { o_hpIncr1 = value; } }
    private int hpIncr2 { get { return o_hpIncr2; } set { o_hpIncr2 = value; } }
    private int hpIncr3 { get { return o_hpIncr3; } set { o_hpIncr3 = value; } }

    private RoleData rolesystem;
    //需要扣除的士气
    private int sub_shiqi = 0;
    private int add_state = 0;


    //============================================================
    private MoraleBonusDialogModel Model
    {
        get { return (MoraleBonusDialogModel)GetModel(); }

    }

    private MoraleBonusDialogView View
    {
        get { return (MoraleBonusDialogView)GetView(); }
    }


    // Use this for initialization
    protected new void Awake()
    {

        base.Awake();
    }


    /// <summary>
    /// Hides the base Start, so base.Start() is called first to keep the base setup. The button
    /// handlers are then wired, and the config values are parsed before Init fills the labels.
    /// </summary>
    protected new void Start()
    {
        base.Start();
        UIEventListener.Get(btnAddForce1).onClick = btnOnClickAddForce1;
        UIEventListener.Get(btnAddForce2).onClick = btnOnClickAddForce2;
        UIEventListener.Get(btnAddForce3).onClick = btnOnClickAddForce3;
        UIEventListener.Get(btnAddHp1).onClick = btnOnClickAddHp1;
        UIEventListener.Get(btnAddHp2).onClick = btnOnClickAddHp2;
        UIEventListener.Get(btnAddHp3).onClick = btnOnClickAddHp3;

        rolesystem = RoleData.Own();
        // Each config value must be an integer string, otherwise int.Parse throws and the rest of
        // Start does not run.
        atkShiQiExpend1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_atk_shiqi_expend1"));
        atkIncr1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_atk_incr1"));
        atkShiQiExpend2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_atk_shiqi_expend2"));
        atkIncr2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_atk_incr2"));
        atkShiQiExpend3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_atk_shiqi_expend3"));
        atkIncr3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_atk_incr3"));

        hpShiQiExpend1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_hp_shiqi_expend1"));
        hpIncr1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_hp_incr1"));
        hpShiQiExpend2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_hp_shiqi_expend2"));
        hpIncr2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_hp_incr2"));
        hpShiQiExpend3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_hp_shiqi_expend3"));
        hpIncr3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_hp_incr3"));
        this.Init();

    }

    // Update is called once per frame
    protected void Update()
    {

    }

    /// <summary>
    /// 文本初始化
    /// </summary>
    private void Init()
    {
        GuardInfo.text = Strings._(Strings.GuardInfo,true);
        string tempInfo = string.Empty;

        // The labels show the raw config strings, while the click handlers use the parsed integers
        // from Start.
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_atk_incr1");
        SetAddAtkData(atk1, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_atk_incr2");
        SetAddAtkData(atk2, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_atk_incr3");
        SetAddAtkData(atk3, tempInfo);


        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_hp_incr1");
        SetAddHpData(hp1, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_hp_incr2");
        SetAddHpData(hp2, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_hp_incr3");
        SetAddHpData(hp3, tempInfo);


        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_atk_shiqi_expend1");
        SetSubData(subatk1, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_atk_shiqi_expend2");
        SetSubData(subatk2, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_atk_shiqi_expend3");
        SetSubData(subatk3, tempInfo);


        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_hp_shiqi_expend1");
        SetSubData(subhp1, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_hp_shiqi_expend2");
        SetSubData(subhp2, tempInfo);
        tempInfo = ConfigSystem.GetInstance().GetParamByKey("endless_hp_shiqi_expend3");
        SetSubData(subhp3, tempInfo);
    }

    private void SetAddAtkData(GameObject go,string value)
    {
        // The localized template has a "#" placeholder. With the value "5", every "#" becomes "5".
        go.GetComponent<UILabel>().text = Strings._(Strings.MoraleAttack, true).Replace("#", value);
    }

    private void SetAddHpData(GameObject go, string value)
    {
        go.GetComponent<UILabel>().text = Strings._(Strings.MoraleHp, true).Replace("#", value);
    }

    private void SetSubData(GameObject go, string value)
    {
        go.GetComponent<UILabel>().text = Strings._(Strings.MoraleCost, true).Replace("#", value);
    }

    //============================================
    public static MoraleBonusDialogCtrl GetInstance()
    {
        // Lazy singleton. The first call creates the dialog frame from the prefab and takes the
        // controller from its children, and later calls reuse it while _instance is not null.
        if (_instance == null)
        {
            CommonDialogFrameCtrl commonDialogCrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Common/MoraleBonus", 0.8f, 250, true, 0f, 72f, 0f);
            _instance = commonDialogCrl.GetComponentInChildren<MoraleBonusDialogCtrl>();
        }

        return _instance;
    }

    /// <summary>
    /// 弹出对话框
    /// </summary>
    public static void Show()
    {
        MoraleBonusDialogCtrl ctrl = GetInstance();
        ctrl.ShowDialog();
    }

    private void ShowDialog()
    {
        Model.Show();
    }

    /// <summary>
    /// 保存加成状态，服务器返回成功后扣除士气
    /// </summary>
    private void SaveAddState()
    {
        // Sends nothing when no Shiqi cost is pending.
        if (subShiQi > 0)
        {
            Dictionary<string, object> paramEX = new Dictionary<string, object>();
            // addHp and addForce are running totals, so each request carries the total bonus, not
            // just the latest increment.
            paramEX.Add("addHp", addHp);
            paramEX.Add("addForce", addForce);
            paramEX.Add("subShiQi", subShiQi);


            // The Shiqi deduction happens only in the success callback and reads subShiQi when the
            // reply arrives. After deducting, it clears the pending cost and refreshes the endless
            // result screen.
            DataHelper.GetInstance().SendDataAsync(2, 296, paramEX, true,
                delegate(ushort m, ushort s, Dictionary<string, object> rst)
                {
                    //消耗士气
                    rolesystem.Shiqi = rolesystem.Shiqi - subShiQi;
                    subShiQi = 0;
                    //刷新界面
                    EndLessResultUICtrl.RefreshData();
                },
                null);
        }
    }

    /// <summary>
    /// 攻击加成1
    /// </summary>
    /// <param name="goEnevt"></param>
    private void btnOnClickAddForce1(GameObject goEnevt)
    {
        // Example: with atkShiQiExpend1 = 10 and atkIncr1 = 5, a successful reservation of 10 adds
        // 5 to addForce.
        sub_shiqi = atkShiQiExpend1;
        add_state = atkIncr1;
        if (SubShiqi(sub_shiqi))
            AddAttribute(add_state);
    }

    /// <summary>
    /// 攻击加成2
    /// </summary>
    /// <param name="goEnevt"></param>
    private void btnOnClickAddForce2(GameObject goEnevt)
    {
        sub_shiqi = atkShiQiExpend2;
        add_state = atkIncr2;
        if (SubShiqi(sub_shiqi))
            AddAttribute(add_state);
    }

    /// <summary>
    /// 攻击加成3
    /// </summary>
    /// <param name="goEnevt"></param>
    private void btnOnClickAddForce3(GameObject goEnevt)
    {
        sub_shiqi = atkShiQiExpend3;
        add_state = atkIncr3;
        if (SubShiqi(sub_shiqi))
            AddAttribute(add_state);
    }

    /// <summary>
    /// 添加攻击或者血量
    /// </summary>
    /// <param name="force"></param>
    /// <param name="hp"></param>
    private void AddAttribute(int force = 0, int hp = 0)
    {
        // The totals are raised before the server confirms.
        addForce += force;
        addHp += hp;
        string strRst = string.Empty;
        if (force != 0)
        {
            strRst = Strings._(Strings.AddForceForBaMen, true).Replace("#",force.ToString());
        }
        // If both arguments were non-zero, the HP message would replace the attack message. The
        // handlers here pass only one of them.
        if (hp != 0)
        {
            strRst = Strings._(Strings.AddHPForBaMen,true).Replace("#", hp.ToString());
        }
        AlertManager.ShowMini(strRst);          //这里因为迷宫对话框的关系层次暂时不设置，就按默认的来了
        
        // Every successful click sends its own request at once.
        SaveAddState();
    }

    private bool SubShiqi(int shiqi)//扣掉士气
    {
        // The check counts costs that are already pending but not yet confirmed. Example: Shiqi
        // 100, pending 30, cost 50 gives 100 - 80 = 20 >= 0, so the pending cost becomes 80; a
        // further cost of 30 would fail.
        if (rolesystem.Shiqi - (subShiQi + shiqi) >= 0)
        {
            subShiQi += shiqi;
            return true;
        }

        AlertManager.ShowMini(Strings._(Strings.MoraleLess, true));
        return false;
    }



    /// <summary>
    /// 生命加成1
    /// </summary>
    /// <param name="goEnevt"></param>
    private void btnOnClickAddHp1(GameObject goEnevt)
    {
        // The HP handlers pass 0 for force, so only addHp changes.
        sub_shiqi = hpShiQiExpend1;
        add_state = hpIncr1;
        if (SubShiqi(sub_shiqi))
            AddAttribute(0, add_state);
    }

    /// <summary>
    /// 生命加成2
    /// </summary>
    /// <param name="goEnevt"></param>
    private void btnOnClickAddHp2(GameObject goEnevt)
    {
        sub_shiqi = hpShiQiExpend2;
        add_state = hpIncr2;
        if (SubShiqi(sub_shiqi))
            AddAttribute(0, add_state);
    }
    /// <summary>
    /// 生命加成3
    /// </summary>
    /// <param name="goEnevt"></param>
    private void btnOnClickAddHp3(GameObject goEnevt)
    {
        sub_shiqi = hpShiQiExpend3;
        add_state = hpIncr3;
        if (SubShiqi(sub_shiqi))
            AddAttribute(0, add_state);
    }

    //==================
    public static void GetAddAttributeDateSuccess(Dictionary<string, object>dicRst)
    {
        // Replaces the local totals with the server's values. A missing key or a non-integer value
        // throws.
        addForce = int.Parse(dicRst["addForce"].ToString());
        addHp = int.Parse(dicRst["addHp"].ToString());
    }

    public static void ClearData()
    {
        // Resets only the bonus totals; the pending subShiQi cost is left as it is.
        addHp = 0;//加血量的值
        addForce = 0;//加攻击的值
    }

}

/// <summary>
/// Thin model that forwards calls to its view.
/// </summary>
public class MoraleBonusDialogModel : BaseUIModel
{
    private string _demoStr;
    public MoraleBonusDialogModel()
    { 
    
    }

    private MoraleBonusDialogView View
    {
        get { return (MoraleBonusDialogView)GetView();} 
    }

    public string DemoStr
    {
        get{return _demoStr;}
        set
        {
            _demoStr = value;
            // Setting DemoStr forwards the value to the view, which only writes it to the debug
            // log.
            View.SetDemoLabel(_demoStr);
        }
    }

    public void Show()
    {
        View.Show();
    }
}

/// <summary>
/// View of the bonus dialog. Awake places it under the shared panel at a configured depth.
/// </summary>
public class MoraleBonusDialogView : BaseUIView
{
   

    public MoraleBonusDialogView()
    { 
    
    }

    // Use this for initialization
    protected new void Awake()
    {
        base.Awake();
        // Reparents under the "Panel" base object and pushes the view back along z by the start
        // depth configured for its view type. The scale is reset to one.
        this.transform.parent = ObjectManage.GetBaseObject("Panel").transform;//父级结构
        this.transform.localPosition = new Vector3(0f, 0f, -BaseUIView.dicConfigZStart[configViewType]);
        this.transform.localScale = Vector3.one;
    }

    protected new void Start()
    {

    }

    // Update is called once per frame
    protected void Update()
    {

	}
    /// <summary>
    /// NetLoading.needShowAwardsDialog is true only while this view is enabled.
    /// </summary>
    public new void OnEnable()
    {
        NetLoading.needShowAwardsDialog = true;
    }

    public new void OnDisable()
    {
        NetLoading.needShowAwardsDialog = false;
    }

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }


}

/// <summary>
/// Moves the camera from the chapter map to the level map, runs the newbie guide steps when the
/// move ends and then eases the panel clip softness down to zero.
/// </summary>
public class ChapterToLevel : MonoBehaviour {

    /// <summary>
    /// Setting this to true makes the next Update start a move with the stored _camera and clear
    /// the flag again.
    /// </summary>
    public static bool isStartMove = false;
    //控制视图移动的
    private GameObject _camera;

    private GameObject camera;
    //与backGround有关
    public GameObject backGround;
    private bool isRefresh = false;

    /// <summary>
    /// The current clip softness, kept static and lowered each frame while isRefresh is set.
    /// </summary>
    private static float _x = 0f;
    private static float _y = 0f;

    //把地图移动到场景中的中心
    private Vector3 zMove = new Vector3(0, 0, 0 + 302);
    //铜锣那次过场
    private Vector3 zMove_Again = new Vector3(0, 0, 0 + 302);

    private ChapterToLevel() { }

    private static ChapterToLevel _instance = null;

    void Start()
    {
    }

    void Update()
    {
        // Once Init has set isRefresh, the softness is lowered one step per frame until both axes
        // reach zero.
        if (isRefresh)
            SetClipSoftness();
        if (isStartMove)
        {
            isStartMove = false;
            StartMove(_camera);
        }
    }
    /// <summary>
    /// 点击按钮
    /// </summary>
    /// <param name="camera"></param>
    public void ChapterToLevelClick(GameObject camera)
    {
        _camera = camera;
        LevelController.isSetBox = true;

        // Only copy mode moves the camera here; chapter mode only stores the camera and sets the
        // box flag.
        switch (ChapterController.typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                
                break;
            case ReelChapterModel.ModelType.copy:

                StartMove(camera);
                break;

        }
        
    }

    /// <summary>
    /// 开始移动
    /// </summary>
    /// <param name="camera"></param>
    public void StartMove(GameObject camera)
    {
        float duration = 0f;
        _camera = camera;
        // Coming back from battle, the camera jumps straight to the target without a tween. The
        // guide and dash steps of ChapterToLevelFinish are skipped, but the gift coroutine and
        // Init still run.
        if (ChapterController.IsBackFromBattle)
        {
            LevelController levelCtrl = this.GetComponent<LevelController>();

            //先添加场景中收到奖励消息的监听
            if (levelCtrl != null)
            {
                StartCoroutine(levelCtrl.GuideGetGift());
            }
            camera.transform.localPosition = zMove;
            this.Init();
            return;
        }

        //调整速度
        duration = 1f;

        // Tweens over one second to zMove at z = 302 and then calls ChapterToLevelFinish.
        TweenPosition.Begin(camera, duration, zMove).onFinished += ChapterToLevelFinish;
    }

    /// <summary>
    /// 设置ClipSoftness
    /// </summary>
    public static float X
    {
        get { return _x; }
        set { _x = value; }
    }

    public static float Y
    {
        get { return _y; }
        set { _y = value; }
    }

    private void SetClipSoftness()
    {
        // Each step lowers X by 20 and Y by 36, down to no less than 0. Example: from (50, 50) to
        // (30, 14), then (10, 0), then (0, 0), which clears isRefresh.
        X = (X - 20 < 0) ? 0 : X - 20;
        Y = (Y - 36 < 0) ? 0 : Y - 36;
        backGround.transform.parent.GetComponent<UIPanel>().clipSoftness = new Vector2(X, Y);

        if (X <= 0 && Y <= 0)
        {
            isRefresh = false;
        }

    }

    /// <summary>
    /// 移动结束
    /// </summary>
    /// <param name="tween"></param>
    public void ChapterToLevelFinish(UITweener tween)
    {
        // Detaches the handler so it does not stay on this tweener and run again when a later
        // tween finishes.
        tween.onFinished -= ChapterToLevelFinish;

        this.Init();

        //引导步骤1
        int lv = RoleData.Own().Lv;
        LevelController levelCtrl = this.GetComponent<LevelController>();
        // At player level 1, the guide shows step (1, 2) on the first level object. Without a
        // LevelController, the guide is interrupted.
        if (lv == 1)
        {
            if (levelCtrl != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(
                    1,
                    2,
                    levelCtrl.LstLevelesOb[0]
                    );
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        //新手7级推图引导
        if (lv == LevelOpenSystem.openLv(7))
        {
            if (levelCtrl != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(
                    2,
                    9,
                    levelCtrl.LstLevelesOb[1]
                    );
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }

        // The gift coroutine starts after the guide checks whenever a LevelController is present.
        if (levelCtrl != null)
        {
            StartCoroutine(levelCtrl.GuideGetGift());
        }
    }

    private void Init()
    {
        if (backGround != null)
        {
            Transform trans = backGround.transform;
            // Takes the panel's current softness as the starting point for the per-frame easing in
            // SetClipSoftness.
            X = trans.parent.GetComponent<UIPanel>().clipSoftness.x;
            Y = trans.parent.GetComponent<UIPanel>().clipSoftness.y;
            isRefresh = true;
        }

        // Sets the base controller flags that mark the move as finished.
        BaseController.isAutoShowCityDash = true;
        BaseController.IsMoveEnd = true;

        if (BoxController.isTS)
        {
            AlertManager.ShowMini(Strings._(Strings.GiftBox,true));
        }
    }




}

/// <summary>
/// Endless-mode view. Start fills the labels and then loads a background picture that fades in.
/// </summary>
public class EndLessUIView : BaseUIView
{
    public GameObject tzCount;
    /// <summary>
    /// 排名
    /// </summary>
    public GameObject pmNum;
    public UILabel btn;
    public UILabel battle;
    public GameObject texGo;
    private static TextureLoader.OnLoadFinished ud;
    public EndLessUIView()
	{
	}

	// Use this for initialization
	protected new void Awake () {
		base.Awake();
	}

	/// <summary>
	/// Hides the base Start and does not call it; it runs Init and then starts the texture load.
	/// </summary>
	protected new void Start () 
	{
        this.Init();
        // Once the texture is loaded, the callback sets its alpha to 0 at once and then fades it
        // to 1 over 0.4 seconds.
        TextureLoader.BeginLoad(texGo.gameObject, "OtherTextures/battle_endless_picture.jpg", (StTxtResponse rst) =>
        {
            if (rst.gameObject != null)
            {
                TweenAlpha.Begin(rst.gameObject, 0f, 0f);
                TweenAlpha.Begin(rst.gameObject, 0.4f, 1);
            }
        });
       
    }

    
    
	// Update is called once per frame
	protected void Update () {
	
	}

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }


    public void Init()
    {
        // The remaining challenges are shown against a fixed 3, for example endlessLife 2 shows as
        // "label:2/3". The rank label shows endlessLevelCount after the localized prefix.
        btn.text = Strings._(Strings.TodayRank,true);
        battle.text = Strings._(Strings.BeginTiaoZhan, true);

        //当天剩余挑战次数
        tzCount.GetComponent<UILabel>().text = Strings._(Strings.TodayTiaoZhanTimes, true)+":" + RoleData.Own().endlessLife.ToString() + "/3";
        //当天排名
        pmNum.GetComponent<UILabel>().text = Strings._(Strings.TodayRankResult, true) + ":" + RoleData.Own().endlessLevelCount.ToString();
    }


}
