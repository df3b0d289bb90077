/*
 * Holds one level's configuration and per-battle state, and serves static lookups over the chapter
 * and copy tables. The static init loads six JSON tables once. On every call it points dicCommon,
 * dicCommonEnvir and dicCommonChapter at either the chapter set or the copy set, following
 * ChapterController.typeOfModel. GetLevelesByChapterId builds LevelModel instances from those
 * tables and picks each one's battle environment by the static EnvirType. It then records
 * MaxLevelId, stores the list in LstLevelModel and sets lock state from each predecessor's pass
 * state. The static CurrentLevel carries the level in play, and Serialize/Deserialize convert a
 * level to and from a string dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡model，存储着关卡信息
/// </summary>
public class LevelModel
{
    /// <summary>
    /// 战斗类型
    /// Replay未使用
    /// </summary>
    public enum BattleType
    {
        ChuZheng = 1,               //征讨厉王
        jiaoFei = 2,                //剿匪副本
        Explore = 3,                //探索副本
        XunLuo = 4,                 //单挑副本
        Ruqin = 5,                  //入侵副本
        Copy = 6,                   //英雄副本
        Sweep = 7,                  //扫荡
        BaMenJinSuo = 8,            //八门金锁
        QieChuo = 9,                //切磋副本
        LeiTai = 10,		        //擂台战斗
        Init = 11,		            //初始化战斗
	    /// <summary>
	    /// From here on, members take implicit values 12 to 19 (Mingjiang_explore 12 to MingRenTang
	    /// 19). Serialize stores these ints, so inserting or reordering members changes what
	    /// Deserialize reads back.
	    /// </summary>
	    Mingjiang_explore,    //名匠探索
	    Mingjiang_Juxianzhuang,	// 名匠聚贤庄
	    GuardJianGe,	// 鉴戒班诸天阵
	    Arena,          // 竞技场
	    Replay,         // 录像回放（未使用）
        Shili,//世界战势力战
        KuaFu,
        MingRenTang
    }

    public enum LevelesType
    {
        /// <summary>
        /// Values 1 to 5 line up with the five names in LevelesSprite, which GetLevelSpriteName
        /// indexes by value minus 1.
        /// </summary>
        CunZhuang = 1,
        JuDian,
        GuanAi,
        XianCheng,
        DuCheng
    }

    /// <summary>
    /// EnvirType: 1 普通  2 精英
    /// </summary>
    public enum LevelModeType
    {
        PutongMode = 1,
        YingxiongMode = 2
    }

    public enum LevelDirectionType
    {
        None = 0,
        Left,
        Right,

    }
#region 变量
    #region 静态变量


    /// <summary>
    /// 当前关卡
    /// </summary>
    static LevelModel _currentLevel;

    /// <summary>
    /// 战场
    /// </summary>
    BattleEnvModel _battleEnv;

    /// <summary>
    /// 该关卡地区的战场列表
    /// </summary>
    List<BattleEnvModel> _lstBattleEvn;

    /// <summary>
    /// 关卡数据
    /// </summary>
    static Dictionary<string, object> dicCommon;
    /// <summary>
    /// This holds the chapter-mode table and dicCopy holds the copy-mode one; init points dicCommon
    /// at whichever matches the current mode.
    /// </summary>
    static Dictionary<string, object> dicLeveles;
    static Dictionary<string, object> dicCopy;

    /// <summary>
    /// 环境数据
    /// </summary>
    static Dictionary<string, object> dicCommonEnvir;
    static Dictionary<string, object> dicCopyEnvir;
    static Dictionary<string, object> dicLevelesBattleEnvment;

    /// <summary>
    /// 章节数据
    /// </summary>
    static Dictionary<string, object> dicCommonChapter;
    static Dictionary<string, object> dicChapterLeveles;
    static Dictionary<string, object> dicChapterCopies;

    /// <summary>
    /// 第几个环境
    /// </summary>
    static int _envirType = 1;

    /// <summary>
    /// 战斗时间
    /// </summary>
    int _time_limit;
    /// <summary>
    /// 兵力
    /// </summary>
    int _liangcao_sum;
    #endregion
    #region 战阵实战

    /// <summary>
    /// 存储战阵实战的每场战斗数据
    /// </summary>            
    public List<StoryBattleData> stories;

    /// <summary>
    /// pvp信息
    /// </summary>
    public StPvpLevel pvp;

    /// <summary>
    /// 名匠探索Id存储
    /// </summary>
    public int mingjiangEventId;

    /// <summary>
    /// 类型
    /// </summary>
    private BattleType _battleType;
    #endregion
    /// <summary>
    /// 探索种类
    /// </summary>
    int _explore_id;
	bool _is_max;

    public int BattleId;

    string _copy_sprite;

    // 挑战地图背景图片（和 LevelHeroMapModel 类似）
    List<string> LevelesSprite;

    /// <summary>
    /// 当前章节id
    /// </summary>
    private int _chapter_id;

    #region 剿匪

    public LevelModel()
    {
        // cityInfo is allocated here so that callers and subclasses can assign its fields
        // directly. A new level starts locked until SetLockedState decides otherwise.
        cityInfo = new PlayerBattleModel();
        _describe = string.Empty;
        _diffcult = string.Empty;
        _isLocked = true;

        stories = new List<StoryBattleData>();

        listCardInfos = new List<DataResource.BattleCardInfo>();
        dicAllCardModels = new Dictionary<int, CardModel>();

        LevelesSprite = new List<string>()
        {
            "map_camp",
            "map_strongpoint",
            "map_pass",
            "map_county",
            "map_capital"
        };

    }

    /// <summary>
    /// 根据配置数据创建关卡
    /// </summary>
    /// <param name="key">关卡id</param>
    /// <param name="dicSubCity">关卡配置</param>
    /// <param name="lstSubCity_BattleEnvironment">关卡的战场环境列表</param>
    public LevelModel(string key, Dictionary<string, object> dicSubCity, List<object> lstSubCity_BattleEnvironment)
        : this()
    {
        _id = int.Parse(key);
        // In chapter mode, pre_id and city_level come from config. In copy mode the predecessor is
        // 0, which SetLockedState treats as always open, and _levelType keeps its default 0.
        switch (ChapterController.typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                _pre_levelId = int.Parse(dicSubCity["pre_id"].ToString());
                _levelType = (LevelesType)int.Parse(dicSubCity["city_level"].ToString());
                break;
            case ReelChapterModel.ModelType.copy:
                _pre_levelId = 0;
                break;
        }

        // Every key read in this constructor except diffcult is required. A missing key throws
        // KeyNotFoundException and a non-numeric value throws FormatException.
        _name = dicSubCity["name"].ToString();
        if (dicSubCity.ContainsKey("diffcult"))
        {
            _diffcult = dicSubCity["diffcult"].ToString();
        }
        _describe = dicSubCity["describe"].ToString();

        // 配置坐标转换为以屏幕中心为原点的坐标
        float posX = float.Parse(dicSubCity["pos_x"].ToString()) - 568f;
        // For example, pos_x 600 and pos_y 100 become (32, 220).
        float posY = 320f - float.Parse(dicSubCity["pos_y"].ToString());
        _map_pos = new Vector2(posX, posY);
        _levelDirection = (LevelDirectionType)int.Parse(dicSubCity["city_direction"].ToString());

        cityInfo.city_hp = int.Parse(dicSubCity["city_hp"].ToString());
        cityInfo.city_attack = int.Parse(dicSubCity["city_attack"].ToString());
        cityInfo.atk_speed = float.Parse(dicSubCity["atk_speed"].ToString());
        cityInfo.critical_rate = float.Parse(dicSubCity["critical_rate"].ToString());
        cityInfo.tenacity = float.Parse(dicSubCity["tenacity"].ToString());
        cityInfo.hit_rate = float.Parse(dicSubCity["hit_rate"].ToString());
        cityInfo.hide_rate = float.Parse(dicSubCity["hide_rate"].ToString());

        _hangup_exp = int.Parse(dicSubCity["hangup_exp"].ToString());
        _hangup_soul = int.Parse(dicSubCity["hangup_soul"].ToString());
        // The music and camera enums are read from the hangup_tongqian and hangup_onetime keys.
        _backGroundMusic = (LevelMusic)int.Parse(dicSubCity["hangup_tongqian"].ToString());
        _cameraType = (LevelCameraType)int.Parse(dicSubCity["hangup_onetime"].ToString());
        _liangcao_battle = int.Parse(dicSubCity["liangcao_battle"].ToString());
        _liangcao_hangup = int.Parse(dicSubCity["liangcao_hangup"].ToString());
        _revenue_liangcao = int.Parse(dicSubCity["revenue_liangcao"].ToString());

        // Runs last because it reads the static EnvirType to pick this level's entry from the
        // environment list.
        SetCurrentDefeatBattleEnvir(lstSubCity_BattleEnvironment);
    }

    EndLessNewData _endlessNewData;

    LevelStateModel _levelState;
    public PlayerBattleModel cityInfo;

    /// <summary>
    /// 国战阵型（防守方我的信息）
    /// </summary>
    public CardGroupModel kuafuGroupSelf;

    string _describe;

    //武将经验
    int _hangup_exp;

    //挂机铜钱
    int _hangup_soul;

    //背景音乐
    LevelMusic _backGroundMusic;

    //摄像机镜头种类
    LevelCameraType _cameraType;

    //城池Id
    int _id;

    //关卡挑战消耗的粮草
    int _liangcao_battle;

    //关卡挂机消耗的粮草
    int _liangcao_hangup;

    //关卡定位
    LevelDirectionType _levelDirection;

    //地图坐标
    Vector2 _map_pos;

    //名字
    string _name;

    //难度
    string _diffcult;

    string _degree;

    //前置关卡Id
    int _pre_levelId;

    //返还粮草
    int _revenue_liangcao;

    //是否在可攻击范围内
    bool _isLocked;

    //等级类型
    LevelesType _levelType;

    //该战场环境在一小章中处于哪种关卡难度
    int _battleIndex;

    #endregion

    /// <summary>
    /// 当前战斗环境, battle_envs表
    /// </summary>
    public static int EnvirType
    {
        get
        {
            return _envirType;
        }

        set
        {
            // EnvirType is static and shared by every level. Changing it affects later
            // SetCurrentDefeatBattleEnvir and SetLockedState calls, not levels already built.
            _envirType = value;
        }
    }
    /// <summary>
    /// 当前章节中最大的关卡id
    /// </summary>
    public static int MaxLevelId { get; set; }

    /// <summary>
    /// 当前章节id
    /// </summary>
    public int ChapterId
    {
        get
        {
            return _chapter_id;
        }

        set
        {
            _chapter_id = value;
        }
    }

    /// <summary>
    /// Holds the EnvirType that was in effect when this level's environment was chosen; LevelState
    /// uses it to look up the saved state.
    /// </summary>
    public int BattleIndex
    {
        get
        {
            return _battleIndex;
        }
    }


    /// <summary>
    /// 该关卡地区的战场列表
    /// </summary>
    public List<BattleEnvModel> LstBattleEnv
    {
        get
        {
            return _lstBattleEvn;
        }
    }
    public int ExploreId
    {
        get
        {
            return _explore_id;
        }

        set
        {
            _explore_id = value;
        }
    }
    public string CopySpriter
    {
        get
        {
            return _copy_sprite;
        }

        set
        {
            _copy_sprite = value;
        }
    }
    public BattleEnvModel BattleEnv
    {
        get
        {
            return _battleEnv;
        }

        set
        {
            _battleEnv = value;
        }
    }

    public EndLessNewData endlessNewData
    {
        get { return _endlessNewData; }
        set { _endlessNewData = value; }
    }

    public static LevelModel CurrentLevel
    {
        get
        {
            return _currentLevel;
        }

        set
        {
            _currentLevel = value;
        }
    }
    public bool IsMax
    {
        get
        {
            return _is_max;
        }

        set
        {
            _is_max = value;
        }
    }
    public bool IsLocked
    {
        get
        {
            return _isLocked;
        }

        set
        {
            _isLocked = value;
        }
    }
    public LevelStateModel LevelState
    {
        get
        {
            if (_levelState == null)
            {
                // Loaded lazily on first read and cached. A null result is not cached, so the
                // lookup repeats on the next read, using typeOfModel as it is at that moment.
                _levelState = LevelStateModel.getLevelStateByLevelId(Id, ChapterController.typeOfModel, BattleIndex);
            }
            return _levelState;
        }

        set
        {
            _levelState = value;
        }
    }
    public int RevenueLiangcao
    {
        get
        {
            return _revenue_liangcao;
        }
    }

    public int PreLevelId
    {
        get
        {
            return _pre_levelId;
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }

        set
        {
            _name = value;
        }
    }

    public string Diffcult
    {
        get
        {
            return _diffcult;
        }

        set
        {
            _diffcult = value;
        }
    }

    public string Degree
    {
        get
        {
            return _degree;
        }

        set
        {
            _degree = value;
        }
    }
    public Vector2 MapPos
    {
        get
        {
            return _map_pos;
        }
    }

    public LevelDirectionType LevelDirection
    {
        get
        {
            return _levelDirection;
        }
    }

    public int LiangcaoHangup
    {
        get
        {
            return _liangcao_hangup;
        }
    }

    public int LiangcaoBattle
    {
        get
        {
            return _liangcao_battle;
        }

        set
        {
            _liangcao_battle = value;
        }
    }

    public int Id
    {
        get
        {
            return _id;
        }

        set
        {
            _id = value;
        }
    }

    public LevelCameraType CameraType
    {
        get
        {
            return _cameraType;
        }

        set
        {
            _cameraType = value;
        }
    }

    public LevelMusic BackGroundMusic
    {
        get
        {
            return _backGroundMusic;
        }

        set
        {
            _backGroundMusic = value;
        }
    }

    public int HangupSoul
    {
        get
        {
            return _hangup_soul;
        }
    }

    public int HangupExp
    {
        get
        {
            return _hangup_exp;
        }
    }

    public string Describe
    {
        get
        {
            return _describe;
        }
    }

    public LevelesType LevelType
    {
        get
        {
            return _levelType;
        }

        set
        {
            _levelType = value;
        }
    }
    /// <summary>
    /// 战斗时间
    /// </summary>
    public int Time_Limit
    {
        get
        {
            return _time_limit;
        }
    }

    public BattleType battleType
    {
        get
        {
            return _battleType;
        }
        set
        {
            // Setting the battle type also sets Time_Limit from config: GuardJianGe reads
            // endless_new_time_limit and every other type reads battle_time. int.Parse throws if
            // the parameter is not numeric.
            if (value == BattleType.GuardJianGe)
            {
                _time_limit = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_new_time_limit"));
            }
            else
            {
                _time_limit = int.Parse(ConfigSystem.GetInstance().GetParamByKey("battle_time"));
            }
            _battleType = value;
        }
    }
    #endregion

    // 是否需要加载本地的json文件
    static bool isLoadJson = true;


    /// <summary>
    /// 初始化
    /// </summary>
    static void init()
    {
        // Tables load only on the first call after start-up or Reset. The mode switch below runs
        // on every call, so the aliases follow changes to typeOfModel.
        if (isLoadJson)
        {
            LoadDataOfLocalJson();
            isLoadJson = false;
        }
        switch (ChapterController.typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                dicCommon = dicLeveles;
                dicCommonEnvir = dicLevelesBattleEnvment;
                dicCommonChapter = dicChapterLeveles;
                break;
            case ReelChapterModel.ModelType.copy:
                dicCommon = dicCopy;
                dicCommonChapter = dicChapterCopies;
                dicCommonEnvir = dicCopyEnvir;
                break;
        }
    }

    /// <summary>
    /// 加载本地的json文件
    /// </summary>
    private static void LoadDataOfLocalJson()
    {
        // These empty dictionaries stay in place only if typeOfModel matches neither case in
        // init's switch.
        dicCommon = new Dictionary<string, object>();
        dicCommonEnvir = new Dictionary<string, object>();
        dicCommonChapter = new Dictionary<string, object>();

        dicLeveles = DataService.GetData("levels.json") as Dictionary<string, object>;
        dicCopy = DataService.GetData("copy.json") as Dictionary<string, object>;
        dicLevelesBattleEnvment = DataService.GetData("level_envirs.json") as Dictionary<string, object>;
        dicCopyEnvir = DataService.GetData("copy_envirs.json") as Dictionary<string, object>;
        dicChapterCopies = DataService.GetData("chapter_copy.json") as Dictionary<string, object>;
        dicChapterLeveles = DataService.GetData("chapter_level.json") as Dictionary<string, object>;
    }

    /// <summary>
    /// 战场武将信息(武将，英雄，主角，对战方，宠物)
    /// </summary>
    public List<DataResource.BattleCardInfo> listCardInfos;

    /// <summary>
    /// 按pcid储存战场包括主角和敌方的武将
    /// </summary>
    public Dictionary<int, CardModel> dicAllCardModels;

    /// <summary>
    /// 根据战场武将信息获取战斗中的武将总信息
    /// </summary>
    /// <param name="pcid"></param>
    /// <returns></returns>
    public DataResource.BattleCardInfo GetCardInformationByPcid(int pcid)
    {
        // Linear scan: the first entry with this pcid is returned, or null if there is none.
        foreach (var info in listCardInfos)
        {
            if (info.pcId == pcid)
            {
                return info;
            }
        }
        return null;
    }

    /// <summary>
    /// 战前清理数据
    /// </summary>
    public void ClearLastBattle()
    {
        // Clears the per-battle card data and the own death count before a new battle; the level's
        // config fields are kept.
        listCardInfos.Clear();
        dicAllCardModels.Clear();
        deadCountSelf = 0;
    }

    /// <summary>
    /// 序列化
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> Serialize()
    {
        // pre_levelId, describe, hangup_exp and hangup_soul are written but Deserialize does not
        // read them back. After a round trip they keep the constructor defaults (0 or an empty
        // string).
        Dictionary<string, string> dicNewSerial = new Dictionary<string, string>();
        dicNewSerial.Add("id", _id.ToString());
        dicNewSerial.Add("pre_levelId", _pre_levelId.ToString());
        dicNewSerial.Add("levelType", ((int)_levelType).ToString());
        dicNewSerial.Add("name", _name);
        dicNewSerial.Add("diffcult", _diffcult);
        dicNewSerial.Add("describe", _describe);
        dicNewSerial.Add("city_hp", cityInfo.city_hp.ToString());
        dicNewSerial.Add("city_attack", cityInfo.city_attack.ToString());
        dicNewSerial.Add("city_atk_speed", cityInfo.atk_speed.ToString());
        dicNewSerial.Add("city_critical_rate", cityInfo.critical_rate.ToString());
        dicNewSerial.Add("city_tenacity", cityInfo.tenacity.ToString());
        dicNewSerial.Add("city_hit_rate", cityInfo.hit_rate.ToString());
        dicNewSerial.Add("city_hide_rate", cityInfo.hide_rate.ToString());
        dicNewSerial.Add("hangup_exp", _hangup_exp.ToString());
        dicNewSerial.Add("hangup_soul", _hangup_soul.ToString());
        dicNewSerial.Add("background_music", ((int)_backGroundMusic).ToString());
        dicNewSerial.Add("camera_type", ((int)_cameraType).ToString());
        // The battle environment is written as the single string returned by its own Serialize.
        dicNewSerial.Add("battle_env", _battleEnv.Serialize());
        dicNewSerial.Add("battle_type", ((int)_battleType).ToString());//10.21增加挑战类型

        return dicNewSerial;
    }

    /// <summary>
    /// 反序列化
    /// </summary>
    /// <param name="dicSerial"></param>
    /// <returns></returns>
    public static LevelModel Deserialize(Dictionary<string, string> dicSerial)
    {
        LevelModel levelNew = new LevelModel();
        levelNew.Id = int.Parse(dicSerial["id"]);
        levelNew.LevelType = (LevelesType)int.Parse(dicSerial["levelType"]);
        levelNew.Name = dicSerial["name"];
        levelNew.Diffcult = dicSerial["diffcult"];
        levelNew.cityInfo.city_hp = int.Parse(dicSerial["city_hp"]);
        levelNew.cityInfo.city_attack = int.Parse(dicSerial["city_attack"]);
        levelNew.cityInfo.atk_speed = float.Parse(dicSerial["city_atk_speed"]);
        levelNew.cityInfo.critical_rate = float.Parse(dicSerial["city_critical_rate"]);
        levelNew.cityInfo.tenacity = float.Parse(dicSerial["city_tenacity"]);
        levelNew.cityInfo.hit_rate = float.Parse(dicSerial["city_hit_rate"]);
        levelNew.cityInfo.hide_rate = float.Parse(dicSerial["city_hide_rate"]);
        levelNew.BackGroundMusic = (LevelMusic)int.Parse(dicSerial["background_music"]);
        levelNew.CameraType = (LevelCameraType)int.Parse(dicSerial["camera_type"]);
        levelNew.BattleEnv = BattleEnvModel.Deserialize(dicSerial["battle_env"]);

        if (dicSerial.ContainsKey("battle_type"))
        {
            // Assigning through battleType also recomputes Time_Limit. Data written without
            // battle_type falls back to Arena.
            levelNew.battleType = (BattleType)int.Parse(dicSerial["battle_type"]);//10.21增加挑战类型
        }
        else
        {
            levelNew.battleType = BattleType.Arena;//默认为竞技场
        }
        return levelNew;
    }

    /// <summary>
    /// 查找背景图片
    /// </summary>
    /// <param name="levelType"></param>
    /// <returns></returns>
    public string GetLevelSpriteName(int levelType)
    {
        // levelType is 1-based: for example, 3 gives index 2, "map_pass". Values outside 1-5 throw
        // ArgumentOutOfRangeException.
        return LevelesSprite[(int)(levelType - 1)];
    }

    /// <summary>
    /// 设置当前关卡的环境特征, 而且该类也包含了玩家战斗数据的操作
    /// </summary>
    /// <param name="lstSubCity_BattleEnvironment"></param>
    public void SetCurrentDefeatBattleEnvir(List<object> lstSubCity_BattleEnvironment)
    {
        // EnvirType is 1-based: for example, EnvirType 2 picks the second entry of the environment
        // list. The list must be at least that long, or the indexer throws.
        _battleIndex = EnvirType;
        int index = _battleIndex - 1;

        int battle_env = int.Parse(lstSubCity_BattleEnvironment[index].ToString());
        _battleEnv = BattleEnvModel.GetBattleEnvById(battle_env);
    }

    /// <summary>
    /// 指定章节的关卡列表，存储到这个变量中
    /// </summary>
    static List<LevelModel> _lstLeveleModel;

    public static List<LevelModel> LstLevelModel
    {
        get { return _lstLeveleModel; }
        set { _lstLeveleModel = value; }
    }

    /// <summary>
    /// 根据章节id获取该章节下的关卡，并且该函数也决定关卡的锁定状态，加入关卡集合里
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    public static List<LevelModel> GetLevelesByChapterId(int chapterId)
    {
        // The list must be stored in LstLevelModel before SetLockedState runs, because that method
        // reads it from there.
        List<LevelModel> _lstResultLeveles = LoadLevelesByChapterId(chapterId);
        LstLevelModel = _lstResultLeveles;
        SetLockedState(chapterId);
        return _lstResultLeveles;
    }

    /// <summary>
    /// 通过关卡Id获取关卡数据
    /// </summary>
    /// <param name="level_id"></param>
    /// <returns></returns>
    public static LevelModel GetLevelModelByLevelId(int level_id)
    {
        LevelModel _lstLevel = new LevelModel();
        return _lstLevel;
    }

    /// <summary>
    /// 加载指定章节下的关卡，加入到lstLevels中
    /// </summary>
    /// <param name="chapterId"></param>
    /// <returns></returns>
    private static List<LevelModel> LoadLevelesByChapterId(int chapterId, bool isSetMax = true)
    {
        init();
        List<string> _lstLevelId = GetLevelesIdByChapterId(chapterId);

        List<LevelModel> _lstLevels = new List<LevelModel>();

        // The chapter's largest id comes from its id list, whether or not every listed id exists
        // in dicCommon.
        int _maxLevelId = GetMaxLevelIdByChapterId(chapterId);
        if (isSetMax)
        {
            // Only the top-level call recounts MaxLevelId. The previous-chapter lookup in
            // SetLockedState passes false, so it leaves the value alone.
            MaxLevelId = 0;
        }

        // 数据结合后加载各个关卡
        foreach (string key in _lstLevelId)
        {
            // levels.json Or copy.json
            if (dicCommon[key] != null)
            {
                // The indexer above throws KeyNotFoundException for an id that the chapter lists
                // but the level table lacks; a null entry is skipped.
                Dictionary<string, object> dicOriginCity = dicCommon[key] as Dictionary<string, object>;
                List<object> lstOriCity = dicCommonEnvir[key] as List<object>;
                LevelModel levelCity = new LevelModel(key, dicOriginCity, lstOriCity);
                levelCity.ChapterId = chapterId;
                // IsMax is true only for the level whose id equals the chapter's largest listed
                // id.
                if (levelCity.Id != _maxLevelId)
                {
                    levelCity.IsMax = false;
                }
                else
                {
                    levelCity.IsMax = true;
                }
                if (isSetMax && MaxLevelId < int.Parse(key))
                {
                    MaxLevelId = int.Parse(key);
                }

                _lstLevels.Add(levelCity);
            }
        }
        return _lstLevels;

    }

    /// <summary>
    /// 设置关卡锁定状态
    /// </summary>
    /// <param name="chapterId">章节id</param>
    private static void SetLockedState(int chapterId)
    {
        //这段循环设置该章节下的子关卡的锁定状态
        List<LevelModel> _lstLevels = LstLevelModel;
        foreach (LevelModel _level in _lstLevels)
        {
            // A level with no predecessor is always open.
            if (_level.PreLevelId == 0)
            {
                _level.IsLocked = false;
            }
            else
            {
                // A level is open once its predecessor in this chapter has been passed. If the
                // predecessor has no saved state, the level stays locked only when
                // Common.IsShowVipRelated() is true.
                foreach (LevelModel _preLevel in _lstLevels)
                {
                    if (_level.PreLevelId == _preLevel.Id)
                    {
                        if (_preLevel.LevelState != null)
                        {
                            _level.IsLocked = !_preLevel.LevelState.IsPass;
                        }
                        else
                        {
                            _level.IsLocked = true;
                            if (!Common.IsShowVipRelated())
                            {
                                _level.IsLocked = false;
                            }
                        }
                    }
                }

                // The predecessor may sit in the previous chapter. For every level with a
                // predecessor outside chapter 1, the previous chapter's levels are loaded again
                // and checked the same way.
                if (chapterId != 1)
                {
                    int _prechapterId = 0;
                    List<ChapterBaseModel> lstChapters = ChapterController.LstChapterBase;
                    // Finds this chapter's PreId; if no chapter matches, _prechapterId stays 0.
                    foreach (BattleChapterModel _chapter in lstChapters)
                    {
                        if (_chapter.Id == chapterId)
                        {
                            _prechapterId = _chapter.PreId;
                            break;
                        }
                    }
                    List<LevelModel> _lstPreLevels = LoadLevelesByChapterId(_prechapterId, false);
                    foreach (LevelModel _preLevel in _lstPreLevels)
                    {
                        if (_level.PreLevelId == _preLevel.Id)
                        {
                            if (LevelModel.EnvirType == 1)
                            {
                                if (_preLevel.LevelState != null)
                                {
                                    _level.IsLocked = !_preLevel.LevelState.IsPass;
                                }
                                else
                                {
                                    _level.IsLocked = true;
                                    if (!Common.IsShowVipRelated())
                                    {
                                        _level.IsLocked = false;
                                    }
                                }
                            }
                            else
                            {
                                // When EnvirType is not 1, a predecessor found in the previous
                                // chapter opens the level without its state being checked.
                                _level.IsLocked = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 通过关卡id获取章节列表，赋予到lstLevels中
    /// </summary>
    /// <param name="chapterId"></param>
    public static void RefreshLeveles(int chapterId)
    {
        // Rebuilds LstLevelModel and the lock states; the returned list is discarded.
        GetLevelesByChapterId(chapterId);
    }

    /// <summary>
    /// 通过章节id获取该章节的关卡id列表
    /// </summary>
    /// <param name="chapterId"></param>
    public static List<string> GetLevelesIdByChapterId(int chapterId)
    {
        string id = chapterId.ToString();

        List<string> strs = new List<string>();

        List<object> lstLevels = new List<object>();
        lstLevels = GetLstLevelOb(id);
        foreach (object str in lstLevels)
        {
            string value2 = str.ToString();
            strs.Add(value2);
        }
        return strs;
    }

    /// <summary>
    /// 获取指定章节的关卡id原始列表
    /// </summary>
    /// <param name="id">章节id</param>
    static List<object> GetLstLevelOb(string id)
    {
        List<object> lstLevels = new List<object>();
        init();
        // Returns an empty list when the chapter id is not a key of the current mode's chapter
        // table.
        foreach (string key in dicCommonChapter.Keys)
        {
            if (key == id)
            {
                lstLevels = dicCommonChapter[key] as List<object>;
            }
        }

        return lstLevels;
    }

    /// <summary>
    /// 获取指定章节里的最大id
    /// </summary>
    /// <param name="chapterId"></param>
    public static int GetMaxLevelIdByChapterId(int chapterId)
    {
        string id = chapterId.ToString();

        List<object> lstLevels = new List<object>();
        lstLevels = GetLstLevelOb(id);
        // Gives 0 when the chapter has no ids. For example, ["101","105","103"] gives 105.
        int maxLevelId = 0;
        foreach (object str in lstLevels)
        {
            int value2 = int.Parse(str.ToString());
            if (value2 > maxLevelId)
            {
                maxLevelId = value2;
            }
        }
        return maxLevelId;
    }
    /// <summary>
    /// 获取指定章节里的最小id
    /// </summary>
    /// <param name="chapterId"></param>
    public static int GetMinLevelIdByChapterId(int chapterId)
    {
        string id = chapterId.ToString();

        List<object> lstLevels = new List<object>();
        lstLevels = GetLstLevelOb(id);
        // 9999 is returned when the chapter has no ids.
        int minLevelId = 9999;
        foreach (object str in lstLevels)
        {
            int value2 = int.Parse(str.ToString());
            if (value2 < minLevelId)
            {
                minLevelId = value2;
            }
        }
        return minLevelId;
    }

    /// <summary>
    /// 根据当前关卡id获取章节和最大关卡id判断
    /// </summary>
    /// <param name="levelId"></param>
    public static Dictionary<string, object> GetChapterIdByLevelId(int levelId)
    {
        init();
        Dictionary<string, object> dic = new Dictionary<string, object>();
        foreach (string key in dicCommonChapter.Keys)
        {
            List<string> lstLevables = GetLevelesIdByChapterId(int.Parse(key));
            // num is the level's 1-based position in the chapter's list, and max is "1" only when
            // the level is listed last. For example, level 103 in [101,102,103] gives max "1".
            // null is returned when no chapter lists the level.
            int num = 1;
            foreach (string value in lstLevables)
            {
                if (value == levelId.ToString())
                {
                    dic.Add("id", key);
                    if (num == lstLevables.Count)
                    {

                        dic.Add("max", "1");
                    }
                    else
                    {
                        dic.Add("max", "0");
                    }
                    return dic;
                }
                num++;
            }
        }
        return null;
    }

    /// <summary>
    /// 重置，下次使用时重新加载本地json数据
    /// </summary>
    public static void Reset()
    {
        // Only the flag is reset; the tables already loaded stay until the next init reloads them.
        isLoadJson = true;
    }
    /// <summary>
    /// 获取自己的站位(默认卡牌阵容)
    /// </summary>
    public CardGroupModel GetOwnGroup()
    {
        // Branches on the static CurrentLevel's battle type rather than this instance's, while the
        // KuaFu and MingRenTang branch returns this instance's kuafuGroupSelf.
        if (CurrentLevel.battleType == BattleType.Shili)
        {
            return BattleHelperShili.inst.shiliGroupSelf.groupNormal;
        }
        else if (CurrentLevel.battleType == BattleType.KuaFu
            ||CurrentLevel.battleType==BattleType.MingRenTang)
        {
            return kuafuGroupSelf;
        }
        else
        {
            return CardSystem.GetInstance().CurrentCardList;
        }
    }
    /// <summary>
    /// 战斗中己方被杀数量
    /// </summary>
    public int deadCountSelf;

    /// <summary>
    /// 讨伐
    /// </summary>
    public int CopyBattleNum;
    public int CopyBattleMaxNum;
    public int CopyRefreshNum;
    public int CopyRefreshTotal;
    public int CopyPtLevel;
    public int CopyKnLevel;
    public int CopyEmLevel;

    // 竞技场对手的等级（暗雷）
    public int ArenaEnemyLv;

    // 竞技场对手等级勾玉背景图片
    public string ArenaEnemyLvImg;
}
