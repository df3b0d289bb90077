/*
 * Builds one equipment item from the game's "equipment.json" config and, for player items, from
 * server data, and defines small records describing rarity, rebirth, develop, awakening and cap
 * rules. An EquipModel is filled by one of its Init methods. These set the identity, level,
 * awakening and melt fields, then call initWithLocalInfoByEquipd, which reads the config row in a
 * fixed column order. For each stat it computes base + equipLevel × growth rate and mirrors the
 * results into two dictionaries keyed by numeric property ids. It also rebuilds the skill lists
 * and, optionally, the rebirth target list. Numeric state lives in ObscuredInt/ObscuredFloat
 * fields behind plain int/float properties, and the rule records are fetched from EquipHelper on
 * every access using the current rarity, grade, level and awakening count.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// Pairs a rarity value with its display name and description; the rarityInfo property returns one
/// of these from EquipHelper for the item's current rarity.
/// </summary>
public class EquipRarityInfo
{
    public int rarity;
    public string name;
    public string desc;
    public EquipRarityInfo(int rarity, string name, string desc)
    {
        this.rarity = rarity;
        this.name = name;
        this.desc = desc;
    }
}

/// <summary>
/// Requirements for one rebirth step into nextRarity/nextGrade: a minimum level, a cost list, and
/// optional same-name-equipment demands. Those demands default to false/0, so callers can leave
/// them out.
/// </summary>
public class EquipRebirthCostInfoByGrade
{
    public int nextRarity;
    public int nextGrade;
    public int needLevel;
    public List<AwardData> costAward;
    public bool isNeedSameNameEquip;
    public int sameNameEquipLevel;
    public int sameNameEquipCount;

    public EquipRebirthCostInfoByGrade(int nextRarity, int nextGrade,int needLevel,List<AwardData>  costAward,bool isNeedSameNameEquip = false,int sameNameEquipLevel=0, int sameNameEquipCount=0)
    {
        this.nextRarity = nextRarity;
        this.nextGrade = nextGrade;
        this.needLevel = needLevel;
        this.costAward = costAward;

        this.isNeedSameNameEquip = isNeedSameNameEquip;
        this.sameNameEquipLevel = sameNameEquipLevel;
        this.sameNameEquipCount = sameNameEquipCount;
    }
}

/// <summary>
/// Groups, for one current rarity, the cost of every reachable rarity/grade pair, so a step is
/// found with two lookups, e.g. costInfoByrarityAndGrade[3][2] for rarity 3, grade 2.
/// </summary>
public class EquipRebirthInfo
{
    public int currrarity;
    public Dictionary<int, Dictionary<int, EquipRebirthCostInfoByGrade>> costInfoByrarityAndGrade;  //key1nextRarity   key2nextGrade   
    public EquipRebirthInfo(int currrarity, Dictionary<int, Dictionary<int, EquipRebirthCostInfoByGrade>> costInfoByrarityAndGrade)
    {
        this.currrarity = currrarity;
        this.costInfoByrarityAndGrade = costInfoByrarityAndGrade;
    }
}

/// <summary>
/// Cost of one develop step from currLevel to nextLevel at a given rarity. The developInfo property
/// asks EquipHelper for the step that ends at equipLevel + 1, with the same optional
/// same-name-equipment demands as a rebirth step.
/// </summary>
public class EquipDevelopInfo
{
    public int currRarity;
    public int currLevel;
    public int nextLevel;
    public List<AwardData> costAward;
    public bool isNeedSameNameEquip;
    public int sameNameEquipLevel;
    public int sameNameEquipCount;

    public EquipDevelopInfo(int currRarity, int currLevel, int nextLevel, List<AwardData> costAward,bool isNeedSameNameEquip = false, int sameNameEquipLevel = 0, int sameNameEquipCount = 0)
    {
        this.currRarity = currRarity;
        this.currLevel = currLevel;
        this.nextLevel = nextLevel;
        this.costAward = costAward;

        this.isNeedSameNameEquip = isNeedSameNameEquip;
        this.sameNameEquipLevel = sameNameEquipLevel;
        this.sameNameEquipCount = sameNameEquipCount;
    }
}


/// <summary>
/// Requirements for one awakening step from currJueXingTime to nextJueXingTime: a minimum level, a
/// cost list, and a card id, level and count.
/// </summary>
public class EquipJueXingInfo
{
    public int curRarity;
    public int currJueXingTime;
    public int nextJueXingTime;

    public int needLevel;
    public List<AwardData> costAward;
    public int needCardId;
    public int needCardLv;
    public int needCardCount;
    public EquipJueXingInfo(int curRarity, int currJueXingTime, int nextJueXingTime, int needLevel, List<AwardData> costAward, int needCardId, int needCardLv, int needCardCount)
    {
        this.curRarity = curRarity;
        this.currJueXingTime = currJueXingTime;
        this.nextJueXingTime = nextJueXingTime;

        this.needLevel = needLevel;
        this.costAward = costAward;

        this.needCardId = needCardId;
        this.needCardLv = needCardLv;
        this.needCardCount = needCardCount;
    }
}

/// <summary>
/// Per-rarity caps on develop level and awakening count, returned by maxDevAndRebirthInfo for the
/// current rarity.
/// </summary>
public class EquipMaxDevAndRebirthInfo
{
    public int currRarity;
    public int maxDevelopLevel;
    public int maxJueXingTime;

    public EquipMaxDevAndRebirthInfo(int currRarity, int maxDevelopLevel, int maxJueXingTime)
    {
        this.currRarity = currRarity;
        this.maxDevelopLevel = maxDevelopLevel;
        this.maxJueXingTime = maxJueXingTime;
    }
}

/// <summary>
/// 装备model
/// </summary>
public class EquipModel
{
    #region 装备静态属性
    public string name; //装备名
    public string iconImg;//装备图标
    public string describe;//说明文字
    public string fowardDesc;//装备进化说明
    public string fowardTitle;//进化标题
    #endregion

    #region 装备导表属性
    ObscuredInt o_juexing_needCardId;
    #endregion

    #region 装备传入属性
    ObscuredInt o_peId;//装备唯一ID
    ObscuredInt o_equipId;//配置id

    ObscuredInt o_equipLevel;//装备等级

    ObscuredInt o_jueXingTime;//装备突破次数
    ObscuredInt o_rarity;//稀有度（装备品阶）
    ObscuredInt o_grade;//等级

    ObscuredInt o_skillId; //技能ID
    ObscuredInt o_skillLv;//技能Lv
    ObscuredInt o_specialSkillId;//特殊技能ID
    ObscuredInt o_specialSkillLv;//特殊技能Lv

    ObscuredInt o_equipType;  //武器1盔甲2饰品3

    ObscuredInt o_rebirthNeed;

    //属性ID         //17个属性
    ObscuredInt o_force;
    /// <summary>
    /// Each stat has a base value and a per-level growth rate read from config; its obscured field
    /// holds the value computed from them. That value is only recomputed when an Init method
    /// reloads config, so setting equipLevel alone leaves the stats unchanged.
    /// </summary>
    int _baseForce;
    float _forceGrowRate;

    ObscuredInt o_hp;
    int _baseHP;
    float _hpGrowRate;

    ObscuredInt o_intel;
    int _baseIntel;
    float _intelGrowRate;

    ObscuredFloat o_huJiaChuanTou;
    float _baseHjCt;
    float _hjCtGrowRate;

    ObscuredFloat o_criticalPer;
    float _baseCriticalPer;
    float _criticalPerGrowRate;

    ObscuredFloat o_atkSpeed;
    float _baseAtkSpeed;
    float _atkSpeedGrowRate;

    ObscuredFloat o_atkDistance;
    float _baseAtkDistance;
    float _atkDisGrowRate;

    ObscuredFloat o_moveSpeed;
    float _baseMoveSpeed;
    float _moveSpeedGrowRate;

    ObscuredFloat o_criticalRate;
    float _baseCriticalRate;
    float _criticalRateGrowRate;

    ObscuredFloat o_tenacity;
    float _baseTenacity;
    float _tenacityGrowRate;

    ObscuredFloat o_hitRate;
    float _baseHiteRate;
    float _hiteRateGrowRate;

    ObscuredFloat o_hideRate;
    float _baseHideRate;
    float _hideRateGrowRate;


    ObscuredFloat o_armor;
    float _baseArmor;
    float _armorGrowRate;

    ObscuredFloat o_skillArmor;
    float _baseSkillArmor;
    float _skillArmorGrowRate;

    ObscuredFloat o_armor_chuantou;
    float _baseArmorCT;
    float _armorCtGrowRate;

    ObscuredFloat o_skill_chuantou;
    float _baseSkillCT;
    float _skillCtGrowRate;


    ObscuredFloat o_sub_cd;
    float _baseSubCd;
    float _subCdGrowRate;


    /// <summary>
    /// Keys are numeric property ids assigned during loading (force 1, intel 2, hp 3 and so on up
    /// to 15); values are the computed stats as floats. Entries are written by index, so reloading
    /// overwrites them instead of adding duplicates.
    /// </summary>
    private Dictionary<int, float> _propertyInfoDic = new Dictionary<int, float>();
    /// <summary>
    /// Same keys as _propertyInfoDic, holding each stat's growth rate instead of its current value.
    /// </summary>
    private Dictionary<int, float> _propertyInfoGrowRate = new Dictionary<int, float>();

    /// <summary>
    /// Both skill lists are cleared and refilled on every config load.
    /// </summary>
    public List<PassiveSkillModel> nomalSkills = new List<PassiveSkillModel>();
    public List<SpecialPassiveSkillModel> specialSKills = new List<SpecialPassiveSkillModel>();

    public bool isNewEquip;

    //装备融炼信息
    ObscuredInt o_meltVioleSoul;
    ObscuredInt o_meltSoul;
    ObscuredInt o_meltTongqian;


    #endregion

    /// <summary>
    /// 可进化等级数/转化新装备配置id
    /// </summary>
    public List<EquipModel> rebirthToModels = new List<EquipModel>();  //可进化目标装备Id

    #region 装备运行时指定属性

    ObscuredInt _staticBaseHp;
    ObscuredInt _staticBaseForce;
    ObscuredInt _staticBaseIntell;
    ObscuredFloat[] _equipLevelRate;

    static bool _hasConfig = false;
    #endregion

    #region 装备属性

    /// <summary>
    /// 装备唯一ID
    /// </summary>
    public int peid
    {
        // Stores the value in an ObscuredInt field and casts back on read; every property in this
        // region down to melt_soul follows the same pattern, with ObscuredFloat for the float
        // stats.
        get { return (int)o_peId; }
        set { o_peId = (ObscuredInt)value; }
    }

    /// <summary>
    /// 装备配置Id
    /// </summary>
    public int equipId
    {
        get { return (int)o_equipId; }
        set { o_equipId = (ObscuredInt)value; }
    }

    /// <summary>
    /// 装备品阶
    /// </summary>
    public int rarity
    {
        get { return (int)o_rarity; }
        set { o_rarity = (ObscuredInt)value; }
    }

    /// <summary>
    ///  装备等级 强化
    /// </summary>
    public int equipLevel
    {
        get { return (int)o_equipLevel; }
        set { o_equipLevel = (ObscuredInt)value; }
    }

    /// <summary>
    /// 装备阶级 觉醒
    /// </summary>
    public int jueXingTime
    {
        get { return (int)o_jueXingTime; }
        set { o_jueXingTime = (ObscuredInt)value; }
    }

    public int juexing_needCardId
    {
        get { return (int)o_juexing_needCardId; }
        set { o_juexing_needCardId = (ObscuredInt)value; }
    }

    /// <summary>
    /// 武力
    /// </summary>
    public int force
    {
        get { return (int)o_force; }
        set { o_force = (ObscuredInt)value; }
    }
    /// <summary>
    /// 物理穿透
    /// </summary>
    public float huJiaChuanTou
    {
        get { return (float)o_huJiaChuanTou; }
        set { o_huJiaChuanTou = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 暴击概率
    /// </summary>
    public float criticalPer
    {
        get { return (float)o_criticalPer; }
        set { o_criticalPer = (ObscuredFloat)value; }
    }

    //装备品阶
    public int grade
    {
        get { return (int)o_grade; }
        set { o_grade = (ObscuredInt)value; }
    }

    /// <summary>
    /// 装备类型
    /// </summary>
    public int equipType
    {
        get { return (int)o_equipType; }
        set { o_equipType = (ObscuredInt)value; }
    }

    /// <summary>
    /// 转化途径所需战将ID  wearerId
    /// </summary>
    public int rebirthNeedEquipmentId
    {
        get { return (int)o_rebirthNeed; }
        set { o_rebirthNeed = (ObscuredInt)value; }
    }

    /// <summary>
    /// 生命
    /// </summary>
    public int hp
    {
        get { return (int)o_hp; }
        set { o_hp = (ObscuredInt)value; }
    }

    /// <summary>
    /// 智力
    /// </summary>
    public int intel
    {
        get { return (int)o_intel; }
        set { o_intel = (ObscuredInt)value; }
    }

    /// <summary>
    /// 攻击速度
    /// </summary>
    public float atkSpeed
    {
        get { return (float)o_atkSpeed; }
        set { o_atkSpeed = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 攻击距离
    /// </summary>
    public float atkDistance
    {
        get { return (float)o_atkDistance; }
        set { o_atkDistance = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed
    {
        get { return (float)o_moveSpeed; }
        set { o_moveSpeed = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 暴击率
    /// </summary>
    public float criticalRate
    {
        get { return (float)o_criticalRate; }
        set { o_criticalRate = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 韧性
    /// </summary>
    public float tenacity
    {
        get { return (float)o_tenacity; }
        set { o_tenacity = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 命中率
    /// </summary>
    public float hiteRate
    {
        get { return (float)o_hitRate; }
        set { o_hitRate = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 回避率
    /// </summary>
    public float hideRate
    {
        get { return (float)o_hideRate; }
        set { o_hideRate = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 物理防御
    /// </summary>
    public float armor
    {
        get { return (float)o_armor; }
        set { o_armor = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 法术防御
    /// </summary>
    public float skillArmor
    {
        get { return (float)o_skillArmor; }
        set { o_skillArmor = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 护甲穿透值
    /// </summary>
    public float armor_chuantou
    {
        get { return (float)o_armor_chuantou; }
        set { o_armor_chuantou = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 法术穿透值
    /// </summary>
    public float skill_chuantou
    {
        get { return (float)o_skill_chuantou; }
        set { o_skill_chuantou = (ObscuredFloat)value; }
    }

    /// <summary>
    /// 减CD值
    /// </summary>
    public float sub_cd
    {
        get { return (float)o_sub_cd; }
        set { o_sub_cd = (ObscuredFloat)value; }
    }

    public int melt_violeSoul
    {
        get { return (int)o_meltVioleSoul; }
        set { o_meltVioleSoul = (ObscuredInt)value; }
    }
    public int melt_tongqian
    {
        get { return (int)o_meltTongqian; }
        set { o_meltTongqian = (ObscuredInt)value; }
    }
    public int melt_soul
    {
        get { return (int)o_meltSoul; }
        set { o_meltSoul = (ObscuredInt)value; }
    }

    /// <summary>
    /// 属性字典  key：propertyId   value propertyValue
    /// </summary>
    public Dictionary<int, float> GetPropertyInfoDic
    {
        // Returns the dictionary itself rather than a copy, so changes made by a caller alter this
        // model's data.
        get { return this._propertyInfoDic; }
    }

    public Dictionary<int, float> GetPropertyInfoGrowRate
    {
        get { return this._propertyInfoGrowRate; }
    }

    #endregion

    #region 装备静态数据
    /// <summary> 装备类型信息 </summary>
    public EquipTypeInfo typeInfo { get { return EquipHelper.GetInstance().GetTypeInfoByType(this.equipType); } }

    /// <summary> 装备品阶信息 </summary>
    public EquipRarityInfo rarityInfo { get { return EquipHelper.GetInstance().GetRarityInfoByRarity(this.rarity); } }

    /// <summary> 进化装备信息 </summary>
    public EquipRebirthInfo rebirthInfo { get { return EquipHelper.GetInstance().GetRebirthInfoByRarity(this.rarity); } }

    /// <summary> 当前装备等级 的下一级 开发所需 </summary>
    public EquipDevelopInfo developInfo { get { return EquipHelper.GetInstance().GetDevelopInfoByLv(this.rarity, this.grade, this.equipLevel + 1); } }

    /// <summary> 装备觉醒信息 </summary>
    public EquipJueXingInfo jueXingInfo { get { return EquipHelper.GetInstance().GetJueXingDataByCurrJueXingTime(this.jueXingTime + 1, this.rarity, this.juexing_needCardId, this.grade); } }

    /// <summary> 获取装备开发上限 和觉醒次数 </summary>
    public EquipMaxDevAndRebirthInfo maxDevAndRebirthInfo { get { return EquipHelper.GetInstance().GetMaxDevAndRebirthInfoByRarity(this.rarity); } }
    #endregion



    void Start()
    {
    }
    void Update()
    {
    }
    #region 构造
    /// <summary>
    /// 重置静态数据
    /// </summary>
    public static void Reset()
    {
    }


    private static float[] _staticBaseRarityInit = null;

    /// <summary>计算装备属性值</summary>
    int calculateIntValue(int baseValue, float growRate)
    {
        // The int × float product is a float before flooring: base 100, rate 2.5, level 3 gives
        // 107.5, which becomes 107. A negative sum floors away from zero.
        return Mathf.FloorToInt(baseValue + this.equipLevel * growRate);
    }

    /// <summary>计算装备属性值</summary>
    float calculateFloatValue(float baseValue, float growRate)
    {
        // The arithmetic is done in decimal rather than float, so the sum avoids float rounding:
        // base 0.1, rate 0.05, level 3 gives 0.25 before converting back.
        decimal d_base = (decimal)baseValue;
        decimal d_growRate = (decimal)growRate;

        decimal result = d_base + this.equipLevel * d_growRate;

        return (float)result;
    }


    /// <summary>
    /// 服务器碎片装备实例化
    /// </summary>
    /// <param name="equipID">配置id</param>
    public EquipModel InitEquipByEquipId(int equipID, bool isNeedAddRebithtoModelList = true)
    {
        // An id of 0 yields null and leaves this object untouched.
        if (equipID == 0)
            return null;

        //初始化数据
        this.peid = 0;
        this.equipId = equipID;
        // Level 0 makes every stat equal to its base value (int stats still floored).
        this.equipLevel = 0;
        // Passing false skips the EquipSystem lookup, leaving rebirthToModels as it was.
        this.initWithLocalInfoByEquipd(equipID, isNeedAddRebithtoModelList);

        return this;
    }

    /// <summary>
    /// 玩家装备模型实例。从服务器字符串转化
    /// </summary>
    /// <param name="netEquipDetailString"></param>
    /// <returns></returns>
    public EquipModel InitPlayerEquipWithNetString(string netEquipDetailString)
    {
        // Null or empty input logs an error and returns null instead of trying to parse.
        if (string.IsNullOrEmpty(netEquipDetailString))
        {
            Debug.LogError("err! string.IsNullOrEmpty(netEquipDetailString！返回null");
            return null;
        }

        // Expects at least seven comma-separated integers in this order: peId, equipId,
        // equipLevel, jueXingTime, then the three melt values, e.g. "12,1001,5,1,0,200,30". Extra
        // fields are ignored; fewer throw IndexOutOfRangeException, and a non-numeric field throws
        // FormatException.
        string[] info = netEquipDetailString.Split(',');
        int infoIndex = 0;

        int peId = int.Parse(info[infoIndex++].ToString());
        int equipId = int.Parse(info[infoIndex++].ToString());
        int equipLevel = int.Parse(info[infoIndex++].ToString());
        int jueXingTime = int.Parse(info[infoIndex++].ToString());

        //装备融炼信息
        int meltVioleSoul = int.Parse(info[infoIndex++].ToString());
        int meltTongQian = int.Parse(info[infoIndex++].ToString());
        int meltSoul = int.Parse(info[infoIndex++].ToString());


        // Parsing finishes before any field is assigned, so a malformed string throws without
        // partly overwriting the model.
        return InitPlayerEquipWithDetail( peId,  equipId,  equipLevel,  jueXingTime, meltVioleSoul, meltTongQian, meltSoul);

    }

    /// <summary>
    /// Public entry point for callers that already hold the values separately; it does the same
    /// work as the string form without parsing.
    /// </summary>
    public EquipModel InitPlayerEquipWithInfo(int peId, int equipId, int equipLevel, int jueXingTime, int meltVioleSoul, int meltTongQian,int meltSoul)
    {
        return InitPlayerEquipWithDetail(peId, equipId, equipLevel, jueXingTime, meltVioleSoul, meltTongQian, meltSoul);
    }


    /// <summary>
    /// Shared by both player paths. An equipId of 0 returns null before any field changes.
    /// </summary>
    EquipModel InitPlayerEquipWithDetail(int peId, int equipId, int equipLevel, int jueXingTime,int meltVioleSoul,int meltTongQian,int meltSoul)
    {
        if (equipId == 0)
            return null;
        //初始化数据
        this.peid = peId;
        this.equipId = equipId;
        // equipLevel must be assigned before the config load, because every stat calculation there
        // reads this.equipLevel.
        this.equipLevel = equipLevel;
        this.jueXingTime = jueXingTime;

        this.melt_violeSoul = meltVioleSoul;
        this.melt_tongqian = meltTongQian;
        this.melt_soul = meltSoul;
        this.initWithLocalInfoByEquipd(equipId);

        return this;
    }

    /// <summary>
    /// Fills name, type, rarity, grade, icon, stats, skills and description from the config row for
    /// equipId, reading columns strictly in sequence through infoIndex. The row therefore needs at
    /// least 56 entries, and inserting or reordering a column shifts every later read. An unknown
    /// id logs an error and returns, leaving all previously loaded data in place.
    /// </summary>
    void initWithLocalInfoByEquipd(int equipId, bool isNeedAddRebithtoModelList = true)
    {
        //读取本地配置信息
        Dictionary<string, object> dicEquipJson = DataService.GetData("equipment.json") as Dictionary<string, object>;

        // Config rows are keyed by the id as a string, e.g. "1001".
        if (!dicEquipJson.ContainsKey(equipId.ToString()))
        {
            Debug.LogError("!dicEquipJson.ContainsKey() : " + equipId);
            return;
        }


        List<object> equipInfo = dicEquipJson[equipId.ToString()] as List<object>;

        //获取本地配置信息
        int infoIndex = 1;
        // Reading starts at column 1, so column 0 of the row is never used.
        this.name = equipInfo[infoIndex++].ToString();
        this.equipType = int.Parse(equipInfo[infoIndex++].ToString());
        this.rarity = int.Parse(equipInfo[infoIndex++].ToString());
        this.grade = int.Parse(equipInfo[infoIndex++].ToString());
        // The config stores the icon name without an extension; ".jpg" is appended here.
        this.iconImg = equipInfo[infoIndex++].ToString() + ".jpg";
        this.rebirthNeedEquipmentId = int.Parse(equipInfo[infoIndex++].ToString());
        this.juexing_needCardId = int.Parse(equipInfo[infoIndex++].ToString());

        #region 属性计算

        // Stat pairs start at column 8: hp reads base and rate from columns 8 and 9. Each later
        // stat takes the next two columns, ending with criticalPer at 38 and 39.
        this._baseHP = int.Parse(equipInfo[infoIndex++].ToString());
        this._hpGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.hp = this.calculateIntValue(_baseHP, _hpGrowRate);
        // Integer stats are stored in the dictionary as floats so all ids share one value type.
        this._propertyInfoDic[3] = (float)this.hp;
        this._propertyInfoGrowRate[3] = _hpGrowRate;

        this._baseForce = int.Parse(equipInfo[infoIndex++].ToString());
        this._forceGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.force = this.calculateIntValue(_baseForce, _forceGrowRate);
        this._propertyInfoDic[1] = (float)this.force;
        this._propertyInfoGrowRate[1] = _forceGrowRate;

        this._baseIntel = int.Parse(equipInfo[infoIndex++].ToString());
        this._intelGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.intel = this.calculateIntValue(_baseIntel, _intelGrowRate);
        this._propertyInfoDic[2] = (float)this.intel;
        this._propertyInfoGrowRate[2] = _intelGrowRate;

        // From here on each stat is a float and goes through calculateFloatValue.
        this._baseAtkSpeed = float.Parse(equipInfo[infoIndex++].ToString());
        this._atkSpeedGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.atkSpeed = this.calculateFloatValue(_baseAtkSpeed, _atkSpeedGrowRate);
        this._propertyInfoDic[4] = this.atkSpeed;
        this._propertyInfoGrowRate[4] = _atkSpeedGrowRate;


        this._baseAtkDistance = float.Parse(equipInfo[infoIndex++].ToString());
        this._atkDisGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.atkDistance = this.calculateFloatValue(_baseAtkDistance, _atkDisGrowRate);
        this._propertyInfoDic[15] = this.atkDistance;
        this._propertyInfoGrowRate[15] = _atkDisGrowRate;

        this._baseMoveSpeed = float.Parse(equipInfo[infoIndex++].ToString());
        this._moveSpeedGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.moveSpeed = this.calculateFloatValue(_baseMoveSpeed, _moveSpeedGrowRate);
        this._propertyInfoDic[14] = this.moveSpeed;
        this._propertyInfoGrowRate[14] = _moveSpeedGrowRate;

        this._baseCriticalRate = float.Parse(equipInfo[infoIndex++].ToString());
        this._criticalRateGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.criticalRate = this.calculateFloatValue(_baseCriticalRate, _criticalRateGrowRate);
        this._propertyInfoDic[9] = this.criticalRate;
        this._propertyInfoGrowRate[9] = _criticalRateGrowRate;

        this._baseTenacity = float.Parse(equipInfo[infoIndex++].ToString());
        this._tenacityGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.tenacity = this.calculateFloatValue(_baseTenacity, _tenacityGrowRate);
        this._propertyInfoDic[11] = this.tenacity;
        this._propertyInfoGrowRate[11] = _tenacityGrowRate;

        this._baseHiteRate = float.Parse(equipInfo[infoIndex++].ToString());
        this._hiteRateGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.hiteRate = this.calculateFloatValue(_baseHiteRate, _hiteRateGrowRate);
        this._propertyInfoDic[12] = this.hiteRate;
        this._propertyInfoGrowRate[12] = _hiteRateGrowRate;

        this._baseHideRate = float.Parse(equipInfo[infoIndex++].ToString());
        this._hideRateGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.hideRate = this.calculateFloatValue(_baseHideRate, _hideRateGrowRate);
        this._propertyInfoDic[13] = this.hideRate;
        this._propertyInfoGrowRate[13] = _hideRateGrowRate;


        this._baseArmor = float.Parse(equipInfo[infoIndex++].ToString());
        this._armorGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.armor = this.calculateFloatValue(_baseArmor, _armorGrowRate);
        this._propertyInfoDic[5] = this.armor;
        this._propertyInfoGrowRate[5] = _armorGrowRate;

        this._baseSkillArmor = float.Parse(equipInfo[infoIndex++].ToString());
        this._skillArmorGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.skillArmor = this.calculateFloatValue(_baseSkillArmor, _skillArmorGrowRate);
        this._propertyInfoDic[7] = this.skillArmor;
        this._propertyInfoGrowRate[7] = _skillArmorGrowRate;


        this._baseArmorCT = float.Parse(equipInfo[infoIndex++].ToString());
        this._armorCtGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.armor_chuantou = this.calculateFloatValue(_baseArmorCT, _armorCtGrowRate);
        this._propertyInfoDic[6] = this.armor_chuantou;
        this._propertyInfoGrowRate[6] = _armorCtGrowRate;


        this._baseSkillCT = float.Parse(equipInfo[infoIndex++].ToString());
        this._skillCtGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.skill_chuantou = this.calculateFloatValue(_baseSkillCT, _skillCtGrowRate);
        this._propertyInfoDic[8] = this.skill_chuantou;
        this._propertyInfoGrowRate[8] = _skillCtGrowRate;


        // sub_cd is computed and stored only on its property; it gets no entry in either
        // dictionary.
        this._baseSubCd = float.Parse(equipInfo[infoIndex++].ToString());
        this._subCdGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.sub_cd = this.calculateFloatValue(_baseSubCd, _subCdGrowRate);

        // criticalPer is read last among the stats even though its id, 10, sits between others;
        // ids and column order are independent.
        this._baseCriticalPer = float.Parse(equipInfo[infoIndex++].ToString());
        this._criticalPerGrowRate = float.Parse(equipInfo[infoIndex++].ToString());
        this.criticalPer = this.calculateFloatValue(_baseCriticalPer, _criticalPerGrowRate);
        this._propertyInfoDic[10] = this.criticalPer;
        this._propertyInfoGrowRate[10] = _criticalPerGrowRate;
        #endregion

        #region 技能信息  三个普通技能 + 三个特殊技能
        // Normal skills take two columns each (40–45) and special skills three each (46–54).
        int skillCount = 3;
        // Clearing first keeps a second load from appending skills alongside the old ones.
        this.nomalSkills.Clear();
        this.specialSKills.Clear();
        for (int i = 0; i < skillCount; i++)
        {
            // Columns are consumed even when empty, so a blank skill slot keeps later columns
            // aligned.
            string nomalSkillId = equipInfo[infoIndex++].ToString();
            string nomalSkillLv = equipInfo[infoIndex++].ToString();

            // A slot is used only if both id and level are non-empty; a half-filled slot is
            // skipped silently.
            if (!string.IsNullOrEmpty(nomalSkillId) && !string.IsNullOrEmpty(nomalSkillLv))   //不为空的情况
            {
                int intnomalSkillId = int.Parse(nomalSkillId);
                int intnomalSkillLv = int.Parse(nomalSkillLv);

                PassiveSkillModel nomalSkill = new PassiveSkillModel(intnomalSkillId, intnomalSkillLv);
                // A skill model whose Id comes back as 0 is dropped rather than added.
                if (nomalSkill.Id != 0)
                {
                    this.nomalSkills.Add(nomalSkill);
                }
            }
        }

        for (int i = 0; i < skillCount; i++)
        {
            // Each special slot adds a rate column after id and level, and all three must be
            // non-empty.
            string specialSkillId = equipInfo[infoIndex++].ToString();
            string specialSkillLv = equipInfo[infoIndex++].ToString();
            string specialSkillRate = equipInfo[infoIndex++].ToString();

            if (!string.IsNullOrEmpty(specialSkillId) && !string.IsNullOrEmpty(specialSkillLv) && !string.IsNullOrEmpty(specialSkillRate))   //不为空的情况
            {
                int intspecialSkillId = int.Parse(specialSkillId);
                int intspecialSkillLv = int.Parse(specialSkillLv);
                // The rate is parsed as an int and passed to SpecialPassiveSkillModel alongside a
                // regular PassiveSkillModel built from id and level.
                int intspecialSkillRate = int.Parse(specialSkillRate);

                PassiveSkillModel specialSkill = new PassiveSkillModel(intspecialSkillId, intspecialSkillLv);
                if (specialSkill.Id != 0)
                {
                    SpecialPassiveSkillModel spskillModel = new SpecialPassiveSkillModel(specialSkill, intspecialSkillRate);
                    this.specialSKills.Add(spskillModel);
                }
            }
        }

        #endregion


        // The description is the last column read, at index 55.
        this.describe = equipInfo[infoIndex++].ToString();

        // The rebirth target list is replaced wholesale from EquipSystem, using the equipId
        // already set on this model.
        if (isNeedAddRebithtoModelList)
        {
            this.rebirthToModels = EquipSystem.GetInstance().GetRebirthModelListByEquipId(this.equipId);
        }
    }


    #endregion
}
