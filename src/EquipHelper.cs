/*
 * Turns equipment configuration tables loaded as JSON into typed lookups for types, rarities,
 * strengthening, rebirth and awakening costs, and level caps, through one lazily created shared
 * instance. The constructor reads each table into a string-keyed raw dictionary, then eagerly
 * builds the type, rebirth-cost-type, rarity-name and property maps; the other int-keyed caches
 * fill on demand. Most lookups come in three forms: the plain name checks its cache and on a miss
 * parses the raw row and stores what it builds, the "2" form always parses the raw row without
 * caching, and the "3" form reads only the cache and logs an error on a miss. Rows are lists whose
 * cell position gives each field's meaning, and numeric cells go through int.Parse, so a
 * non-numeric cell throws FormatException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipHelper
{

    /// <summary>
    /// The one shared instance; GetInstance creates it on the first call and returns the same
    /// object afterwards.
    /// </summary>
    private static EquipHelper _equipHelper;

    /// <summary>
    /// Filled together with _dicAllTypeInfo by initAllTypeInfo, so both hold the same keys after
    /// construction; GetTypeInfoByType later adds to _dicAllTypeInfo only.
    /// </summary>
    private Dictionary<int, string> _dicAllType;//所有装备的类型

    private Dictionary<int, EquipTypeInfo> _dicAllTypeInfo;//所有装备的类型详细信息

    private Dictionary<int, EquipTypeInfo> _dicAllRebirthCostType;//所有进阶消耗的类型详细信息

    private Dictionary<int, string> _dicAllRarity;//所有的稀有度

    private Dictionary<int, EquipRarityInfo> _dicAllRarityInfo;//所有装备稀有度详细信息

    private Dictionary<int, EquipMaxDevAndRebirthInfo> _dicAllMaxDevAndRebirthInfo;//所有强化和进阶的最大等级

    /// <summary>
    /// Keyed by rarity, then grade, then strengthen level. An entry may be null when a lookup found
    /// no row, and that null is returned on later lookups without parsing again.
    /// </summary>
    private Dictionary<int, Dictionary<int, Dictionary<int, EquipDevelopInfo>>> _dicAllDevelopInfo;//所有强化信息

    /// <summary>
    /// Keyed by rarity; a null entry records that GetRebirthInfoByRarity2 built nothing for that
    /// rarity.
    /// </summary>
    private Dictionary<int, EquipRebirthInfo> _dicAllRebirthInfo;//所有进阶信息

    /// <summary>
    /// Keyed by rarity, then grade, then awakening count, with the same null caching as the
    /// strengthen cache; an entry is also rebuilt when its needCardId differs from the caller's.
    /// </summary>
    private Dictionary<int, Dictionary<int, Dictionary<int, EquipJueXingInfo>>> _dicAllJueXingInfo;//所有觉醒信息

    private Dictionary<int, string> _dicAllProperty;//所有的装备属性

    #region 静态数据

    /// <summary>
    /// Each raw table here is whatever DataService.GetData returned, cast with as, so it is null
    /// when the loaded data is not a Dictionary&lt;string, object&gt;; every method that reads one
    /// checks for null first. Keys are numeric strings. This one maps a type id to a four-cell row:
    /// cell 0 unread, then type name, icon name and property name.
    /// </summary>
    private Dictionary<string, object> _dicTypeInfos;

    /// <summary>
    /// Same row layout as the type table.
    /// </summary>
    private Dictionary<string, object> _dicRebirthCostTypeInfos;

    /// <summary>
    /// Maps a rarity to a row whose cells 1 and 2 are the name and the color.
    /// </summary>
    private Dictionary<string, object> _dicRarityInfos;

    /// <summary>
    /// Nested rarity, then grade, then current rebirth count, ending in a five-cell row.
    /// </summary>
    private Dictionary<string, object> _dicRebirthInfos;

    /// <summary>
    /// Nested rarity, then grade, then level, ending in a four-cell row.
    /// </summary>
    private Dictionary<string, object> _dicDevelopInfos;

    /// <summary>
    /// Maps a rarity to a three-cell row whose cells 1 and 2 are the strengthen cap and the rebirth
    /// cap.
    /// </summary>
    private Dictionary<string, object> _dicMaxDevAndRebirthInfos;

    /// <summary>
    /// Nested rarity, then grade, then awakening count, ending in a four-cell row.
    /// </summary>
    private Dictionary<string, object> _dicJueXingInfos;

    #endregion

    /// <summary>
    /// Private, so GetInstance is the only way to get an instance. Every table has to be loaded
    /// before getBaseInfo runs, because the eager builders read the raw tables.
    /// </summary>
    private EquipHelper()
    {
        //获取数据
        _dicJueXingInfos = DataService.GetData("equipment_juexing_cost.json") as Dictionary<string, object>;


        _dicTypeInfos = DataService.GetData("equipment_type.json") as Dictionary<string, object>;
        _dicRebirthCostTypeInfos = DataService.GetData("equipment_rebrith_resource_type.json") as Dictionary<string, object>;

        _dicRarityInfos = DataService.GetData("equipment_rarity.json") as Dictionary<string, object>;

        _dicRebirthInfos = DataService.GetData("equipment_rebrith_cost.json") as Dictionary<string, object>;

        _dicDevelopInfos = DataService.GetData("equipment_strengthen_cost.json") as Dictionary<string, object>;

        _dicMaxDevAndRebirthInfos = DataService.GetData("equipment_max_str_juexing.json") as Dictionary<string, object>;

        getBaseInfo();
    }

    /// <summary>
    /// These properties return the live dictionaries rather than copies, so a caller that edits one
    /// changes what every later lookup sees.
    /// </summary>
    public Dictionary<int, string> DicAllType
    {
        get
        {
            return _dicAllType;
        }
    }

    public Dictionary<int, EquipTypeInfo> DicAllTypeInfo
    {
        get
        {
            return _dicAllTypeInfo;
        }
    }

    public Dictionary<int, EquipTypeInfo> DicAllRebirthCostType
    {
        get
        {
            return _dicAllRebirthCostType;
        }
    }

    public Dictionary<int, string> DicAllRarity
    {
        get
        {
            return _dicAllRarity;
        }
    }

    public Dictionary<int, EquipRarityInfo> DicAllRarityInfo
    {
        get
        {
            return _dicAllRarityInfo;
        }
    }
    public Dictionary<int, string> DicAllPropertys
    {
        get
        {
            return _dicAllProperty;
        }
    }

    public Dictionary<int, EquipMaxDevAndRebirthInfo> DicAllMaxDevAndRebirthInfo
    {
        get
        {
            return _dicAllMaxDevAndRebirthInfo;
        }
    }

    public Dictionary<int, Dictionary<int, Dictionary<int, EquipDevelopInfo>>> DicAllDevelopInfo
    {
        get
        {
            return _dicAllDevelopInfo;
        }
    }

    public Dictionary<int, Dictionary<int, Dictionary<int, EquipJueXingInfo>>> DicAllJueXingInfo
    {
        get
        {
            return _dicAllJueXingInfo;
        }
    }

    public Dictionary<int, EquipRebirthInfo> DicAllRebirthInfo
    {
        get
        {
            return _dicAllRebirthInfo;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Creates every cache empty, so no cache field is null after construction, then fills the
    /// eagerly built maps. The strengthen, rebirth, awakening, cap and rarity-info caches stay
    /// empty until their first lookup.
    /// </summary>
    void getBaseInfo()
    {
        _dicAllType = new Dictionary<int, string>();
        _dicAllTypeInfo = new Dictionary<int, EquipTypeInfo>();
        _dicAllRebirthCostType = new Dictionary<int, EquipTypeInfo>();
        _dicAllRarity = new Dictionary<int, string>();
        _dicAllRarityInfo = new Dictionary<int, EquipRarityInfo>();
        _dicAllMaxDevAndRebirthInfo = new Dictionary<int, EquipMaxDevAndRebirthInfo>();
        _dicAllDevelopInfo = new Dictionary<int, Dictionary<int, Dictionary<int, EquipDevelopInfo>>>();
        _dicAllRebirthInfo = new Dictionary<int, EquipRebirthInfo>();
        _dicAllJueXingInfo = new Dictionary<int, Dictionary<int, Dictionary<int, EquipJueXingInfo>>>();
        _dicAllProperty = new Dictionary<int, string>();

        initAllTypeInfo();

        initAllRebirthCostTypeInfo();

        initAllRarityInfo();

        initAllEquipProperty();
    }

    /// <summary>
    /// Splits the string from Strings._ on '#' into a map keyed from 1: "A#B#C" gives 1 to "A", 2
    /// to "B" and 3 to "C". Empty pieces are kept, so "A#" gives 1 to "A" and 2 to "", and an empty
    /// text still yields key 1 with "".
    /// </summary>
    void initAllEquipProperty()
    {
        _dicAllProperty = new Dictionary<int, string>();
        string returnStr = Strings._(Strings.EquipPropertys, true);

        string[] strArray = returnStr.Split('#');
        // Keys run from 1 to Length while the array is 0-based, hence the i-1 index.
        for (int i = 1; i <= strArray.Length; i++)
        {
            _dicAllProperty[i] = strArray[i-1];
        }
    }

    /// <summary>
    /// The first call also loads and parses every table through the constructor; later calls only
    /// return the stored instance.
    /// </summary>
    public static EquipHelper GetInstance()
    {
        if (_equipHelper == null)
        {
            _equipHelper = new EquipHelper();
        }

        return _equipHelper;
    }

    /// <summary>
    /// Walks the nested cache and creates any missing rarity or grade level on the way down.
    /// Whatever GetJueXingDataByCurrJueXingTime2 returns, null included, is stored at the awakening
    /// count, so a missing row is parsed once and then comes back as null from the cache.
    /// </summary>
    public EquipJueXingInfo GetJueXingDataByCurrJueXingTime(int jueXingTime, int rarity, int needCardId, int grade)
    {
        if (_dicAllJueXingInfo == null)
        {
            _dicAllJueXingInfo = new Dictionary<int, Dictionary<int, Dictionary<int, EquipJueXingInfo>>>();
        }

        if (_dicAllJueXingInfo.ContainsKey(rarity))
        {
            Dictionary<int, Dictionary<int, EquipJueXingInfo>> dicTemp = _dicAllJueXingInfo[rarity];
            if (dicTemp.ContainsKey(grade))
            {
                Dictionary<int, EquipJueXingInfo> dicInfo = dicTemp[grade];
                // The null test comes before the needCardId comparison, so a cached null is
                // returned as it is and its needCardId is never read.
                if (dicInfo.ContainsKey(jueXingTime) && (dicInfo[jueXingTime] == null || dicInfo[jueXingTime].needCardId == needCardId))
                {
                    return dicInfo[jueXingTime];
                }
                else
                {
                    // needCardId is not in the table but in the equipment's row: an info cached for
                    // another equipment's card is built again.
                    EquipJueXingInfo info = GetJueXingDataByCurrJueXingTime2(jueXingTime, rarity, needCardId, grade);
                    dicInfo[jueXingTime] = info;
                    return info;
                }
            }
            else
            {
                dicTemp[grade] = new Dictionary<int, EquipJueXingInfo>();
                EquipJueXingInfo info = GetJueXingDataByCurrJueXingTime2(jueXingTime, rarity, needCardId, grade);
                dicTemp[grade][jueXingTime] = info;
                return info;
            }
        }
        else
        {
            _dicAllJueXingInfo[rarity] = new Dictionary<int, Dictionary<int, EquipJueXingInfo>>();
            _dicAllJueXingInfo[rarity][grade] = new Dictionary<int, EquipJueXingInfo>();
            EquipJueXingInfo info = GetJueXingDataByCurrJueXingTime2(jueXingTime, rarity, needCardId, grade);
            _dicAllJueXingInfo[rarity][grade][jueXingTime] = info;
            return info;
        }
    }

    /// <summary>
    /// Parses one awakening row from the raw table and never touches the cache. A missing rarity is
    /// logged at info level, a missing grade or awakening count returns null silently, and a row
    /// that does not have exactly four cells is logged as an error and gives null. needCardId is
    /// stored as the caller passes it.
    /// </summary>
    public EquipJueXingInfo GetJueXingDataByCurrJueXingTime2(int jueXingTime, int rarity, int needCardId, int grade)
    {
        if (_dicJueXingInfos == null
            || !_dicJueXingInfos.ContainsKey(rarity.ToString()))
        {
            Debug.Log("稀有度 " + rarity + "没有觉醒信息");
            return null;
        }

        Dictionary<string, object> dicTempInfo = _dicJueXingInfos[rarity.ToString()] as Dictionary<string, object>;
        if (dicTempInfo.ContainsKey(grade.ToString()))
        {
            Dictionary<string, object> dicInfo = dicTempInfo[grade.ToString()] as Dictionary<string, object>;
            if (dicInfo.ContainsKey(jueXingTime.ToString()))
            {
                // Row layout: [0] consumed DNA, [1] award net string, [2] the needed cards' rebirth
                // level, [3] the needed cards' count.
                List<object> list = dicInfo[jueXingTime.ToString()] as List<object>;
                if (list.Count == 4)
                {
                    int consumeDNA = int.Parse(list[0].ToString());
                    List<AwardData> jueXingAward = AwardSystem.PreviewAwardsByNetString(list[1].ToString(), false);
                    int jueXingItemCount = int.Parse(list[2].ToString());
                    int needMoney = int.Parse(list[3].ToString());
                    // Passes jueXingTime - 1 and jueXingTime, so a request for count 3 passes 2
                    // and 3.
                    EquipJueXingInfo info = new EquipJueXingInfo(rarity, jueXingTime - 1, jueXingTime, consumeDNA, jueXingAward, needCardId, jueXingItemCount, needMoney);
                    return info;
                }
                else
                {
                    Debug.LogError("err : count 错误 : " + list.Count);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Caches the whole rebirth cost tree of a rarity. If the raw table is null or empty, null is
    /// returned and nothing is stored; otherwise the result of GetRebirthInfoByRarity2 is stored
    /// even when it is null, so a rarity without data is parsed only once.
    /// </summary>
    public EquipRebirthInfo GetRebirthInfoByRarity(int rarity)
    {
        if (_dicAllRebirthInfo == null)
        {
            _dicAllRebirthInfo = new Dictionary<int, EquipRebirthInfo>();
        }

        if (_dicAllRebirthInfo.ContainsKey(rarity))
        {
            return _dicAllRebirthInfo[rarity];
        }
        else
        {
            if (_dicRebirthInfos == null || _dicRebirthInfos.Count == 0)
            {
                Debug.LogError("装备稀有度is null");
                return null;
            }

            EquipRebirthInfo info = GetRebirthInfoByRarity2(rarity);

            _dicAllRebirthInfo[rarity] = info;

            return info;
        }
    }

    /// <summary>
    /// Builds every grade of one rarity in one pass. Outer keys are grades, and "0" or empty keys
    /// are skipped. Inner keys are current rebirth counts, and each row holds cost, award net
    /// string, crit flag ("1" means true, anything else false), needed coin and crit rate. A row of
    /// any other size is logged and dropped.
    /// </summary>
    public EquipRebirthInfo GetRebirthInfoByRarity2(int rarity)
    {
        if (_dicRebirthInfos == null
            || !_dicRebirthInfos.ContainsKey(rarity.ToString()))
        {
            Debug.Log("稀有度 " + rarity + "没有进阶信息");
            return null;
        }

        Dictionary<int, Dictionary<int, EquipRebirthCostInfoByGrade>> dicCostInfo = new Dictionary<int, Dictionary<int, EquipRebirthCostInfoByGrade>>();
        // The info is built before the loop, using the same dictionary that the loop then fills.
        EquipRebirthInfo info = new EquipRebirthInfo(rarity, dicCostInfo);

        Dictionary<string, object> dicTempInfo = _dicRebirthInfos[rarity.ToString()] as Dictionary<string, object>;
        foreach (var item in dicTempInfo)
        {
            string key = item.Key;
            if (string.IsNullOrEmpty(key) || key == "0")
            {
                continue;
            }

            int grade = int.Parse(item.Key);
            Dictionary<int, EquipRebirthCostInfoByGrade> dicCostInfoByGrade = new Dictionary<int, EquipRebirthCostInfoByGrade>();
            // The grade is added before its rows are parsed, so a grade whose rows all have the
            // wrong size still appears as an empty map and counts toward the check at the end.
            dicCostInfo[grade] = dicCostInfoByGrade;

            Dictionary<string, object> dicTempInfoByGrade = item.Value as Dictionary<string, object>;
            foreach (var item2 in dicTempInfoByGrade)
            {
                int currRebirthTime = int.Parse(item2.Key);
                List<object> list = item2.Value as List<object>;
                if (list.Count == 5)
                {
                    int cost = int.Parse(list[0].ToString());
                    List<AwardData> rebirthAward = AwardSystem.PreviewAwardsByNetString(list[1].ToString(), false);
                    bool isNeedCrit = list[2].ToString() == "1";
                    int needCoin = int.Parse(list[3].ToString());
                    int critrate = int.Parse(list[4].ToString());
                    EquipRebirthCostInfoByGrade crestCostInfo = new EquipRebirthCostInfoByGrade(grade, currRebirthTime, cost, rebirthAward, isNeedCrit, needCoin, critrate);
                    dicCostInfoByGrade[currRebirthTime] = crestCostInfo;
                }
                else
                {
                    Debug.LogError("err : count 错误 : " + list.Count);
                }
            }
        }

        // Null comes back only when no grade was added, for example when the rarity's node is
        // empty or holds only the key "0".
        if (dicCostInfo.Count > 0)
        {
            return info;
        }

        return null;
    }

    /// <summary>
    /// Builds the whole strengthen cache from the raw table in one pass and replaces the current
    /// cache. Keys "0" or empty are skipped at all three levels. Rows without exactly four cells
    /// are dropped with no log, unlike in GetDevelopInfoByLv2. A grade map is stored even if all
    /// its rows were dropped.
    /// </summary>
    void initAllDevelopInfo()
    {
        _dicAllDevelopInfo = new Dictionary<int, Dictionary<int, Dictionary<int, EquipDevelopInfo>>>();
        if (_dicDevelopInfos == null || _dicDevelopInfos.Count == 0)
        {
            Debug.LogError("装备强化消耗表is null");
            return;
        }

        foreach (var item in _dicDevelopInfos)
        {
            string key = item.Key;
            if (string.IsNullOrEmpty(key) || key == "0")
            {
                continue;
            }

            int rarity = int.Parse(item.Key);
            Dictionary<int, Dictionary<int, EquipDevelopInfo>> dicTempInfo = new Dictionary<int, Dictionary<int, EquipDevelopInfo>>();
            Dictionary<string, object> dicInfo = item.Value as Dictionary<string, object>;

            foreach (var itemTemp in dicInfo)
            {
                string key2 = itemTemp.Key;
                if (string.IsNullOrEmpty(key2) || key2 == "0")
                {
                    continue;
                }

                int grade = int.Parse(itemTemp.Key);
                Dictionary<int, EquipDevelopInfo> dicTempInfo2 = new Dictionary<int, EquipDevelopInfo>();
                Dictionary<string, object> dicInfo2 = itemTemp.Value as Dictionary<string, object>;

                foreach (var item2 in dicInfo2)
                {
                    string key3 = item2.Key;
                    if (string.IsNullOrEmpty(key3) || key3 == "0")
                    {
                        continue;
                    }

                    int lv = int.Parse(item2.Key);

                    List<object> list = item2.Value as List<object>;
                    if (list.Count == 4)
                    {
                        List<AwardData> strengthenAward = AwardSystem.PreviewAwardsByNetString(list[0].ToString(), false);
                        bool isNeedRandomPorerty = list[1].ToString() == "1";
                        int needGold = int.Parse(list[2].ToString());
                        int necessaryRate = int.Parse(list[3].ToString());

                        EquipDevelopInfo info = new EquipDevelopInfo(rarity, lv - 1, lv, strengthenAward, isNeedRandomPorerty, needGold, necessaryRate);
                        dicTempInfo2[lv] = info;
                    }
                }
                dicTempInfo[grade] = dicTempInfo2;
            }

            _dicAllDevelopInfo[rarity] = dicTempInfo;
        }
    }

    /// <summary>
    /// Follows the same lazy pattern as the awakening lookup, without the card check: it creates
    /// missing rarity or grade levels and stores the result of GetDevelopInfoByLv2, null included.
    /// </summary>
    public EquipDevelopInfo GetDevelopInfoByLv(int rarity, int grade, int lv)
    {
        if (_dicAllDevelopInfo == null)
        {
            _dicAllDevelopInfo = new Dictionary<int, Dictionary<int, Dictionary<int, EquipDevelopInfo>>>();
        }

        if (_dicAllDevelopInfo.ContainsKey(rarity))
        {
            Dictionary<int, Dictionary<int, EquipDevelopInfo>> dicTemp = _dicAllDevelopInfo[rarity];
            if (dicTemp.ContainsKey(grade))
            {
                Dictionary<int, EquipDevelopInfo> dicInfo = dicTemp[grade];
                if (dicInfo.ContainsKey(lv))
                {
                    return dicInfo[lv];
                }
                else
                {
                    EquipDevelopInfo info = GetDevelopInfoByLv2(rarity, grade, lv);
                    dicInfo[lv] = info;
                    return info;
                }
            }
            else
            {
                dicTemp[grade] = new Dictionary<int, EquipDevelopInfo>();
                EquipDevelopInfo info = GetDevelopInfoByLv2(rarity, grade, lv);
                dicTemp[grade][lv] = info;
                return info;
            }
        }
        else
        {
            _dicAllDevelopInfo[rarity] = new Dictionary<int, Dictionary<int, EquipDevelopInfo>>();
            _dicAllDevelopInfo[rarity][grade] = new Dictionary<int, EquipDevelopInfo>();
            EquipDevelopInfo info = GetDevelopInfoByLv2(rarity, grade, lv);
            _dicAllDevelopInfo[rarity][grade][lv] = info;
            return info;
        }
    }

    /// <summary>
    /// Reads the cache only and logs whether the rarity, the grade or the level is missing. A level
    /// that GetDevelopInfoByLv cached as null passes all three checks, so null comes back with no
    /// log.
    /// </summary>
    public EquipDevelopInfo GetDevelopInfoByLv3(int rarity, int grade, int lv)
    {
        if (_dicAllDevelopInfo == null
            || !_dicAllDevelopInfo.ContainsKey(rarity))
        {
            Debug.LogError("稀有度 " + rarity + "没有强化信息");
            return null;
        }
        if (!_dicAllDevelopInfo[rarity].ContainsKey(grade))
        {
            Debug.LogError("稀有度 " + rarity+",品级 "+ grade + " 没有强化信息");
            return null;
        }
        if (!_dicAllDevelopInfo[rarity][grade].ContainsKey(lv))
        {
            Debug.LogError("稀有度 " + rarity+",品级 "+grade+",等级 " + lv + " 没有强化信息");
            return null;
        }

        return _dicAllDevelopInfo[rarity][grade][lv];
    }

    /// <summary>
    /// Parses one strengthen row without caching; its cells are award net string, random-property
    /// flag ("1" means true), coin and necessary rate. A missing rarity is logged at info level, a
    /// missing grade or level returns null silently, and a row of the wrong size is logged as an
    /// error.
    /// </summary>
    public EquipDevelopInfo GetDevelopInfoByLv2(int rarity, int grade, int lv)
    {
        if (_dicDevelopInfos == null
            || !_dicDevelopInfos.ContainsKey(rarity.ToString()))
        {
            Debug.Log("稀有度 " + rarity + "没有下次强化信息");
            return null;
        }

        Dictionary<string, object> dicTempInfo = _dicDevelopInfos[rarity.ToString()] as Dictionary<string, object>;
        if (dicTempInfo.ContainsKey(grade.ToString()))
        {
            Dictionary<string, object> dicTempInfo2 = dicTempInfo[grade.ToString()] as Dictionary<string, object>;
            if (dicTempInfo2.ContainsKey(lv.ToString()))
            {
                List<object> list = dicTempInfo2[lv.ToString()] as List<object>;
                if (list.Count == 4)
                {
                    List<AwardData> strengthenAward = AwardSystem.PreviewAwardsByNetString(list[0].ToString(), false);
                    bool isNeedRandomPorerty = list[1].ToString() == "1";
                    int needCoin = int.Parse(list[2].ToString());
                    int necessaryRate = int.Parse(list[3].ToString());

                    // Passes lv - 1 and lv, so a request for level 5 passes 4 and 5.
                    EquipDevelopInfo info = new EquipDevelopInfo(rarity, lv - 1, lv,strengthenAward, isNeedRandomPorerty, needCoin, necessaryRate);
                    return info;
                }
                else
                {
                    Debug.LogError("err : count 错误 : " + list.Count);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Rebuilds the cap cache from the raw table and replaces the current one; keys "0" or empty
    /// are skipped. Rows without exactly three cells are dropped silently. Cell 0 is never read.
    /// </summary>
    void initAllDevAndJueXingTimeInfo()
    {
        _dicAllMaxDevAndRebirthInfo = new Dictionary<int, EquipMaxDevAndRebirthInfo>();
        if (_dicMaxDevAndRebirthInfos == null || _dicMaxDevAndRebirthInfos.Count == 0)
        {
            Debug.LogError("装备最大强化和觉醒次数表is null");
            return;
        }

        foreach (var item in _dicMaxDevAndRebirthInfos)
        {
            string key = item.Key;
            if (string.IsNullOrEmpty(key) || key == "0")
            {
                continue;
            }

            List<object> list = item.Value as List<object>;
            if (list.Count == 3)
            {
                // The key is parsed only inside the size check, so the key of a wrong-size row is
                // never parsed.
                int rarity = int.Parse(item.Key);
                int maxDev = int.Parse(list[1].ToString());
                int maxRebirth = int.Parse(list[2].ToString());
                EquipMaxDevAndRebirthInfo info = new EquipMaxDevAndRebirthInfo(rarity, maxDev, maxRebirth);
                _dicAllMaxDevAndRebirthInfo[rarity] = info;
            }
        }
    }

    /// <summary>
    /// Unlike the strengthen, rebirth and awakening caches, only successful results are stored
    /// here, so a rarity with no usable row goes back to the raw table on every call. A row of the
    /// wrong size returns null with no log.
    /// </summary>
    public EquipMaxDevAndRebirthInfo GetMaxDevAndRebirthInfoByRarity(int rarity)
    {
        if (_dicAllMaxDevAndRebirthInfo == null)
        {
            _dicAllMaxDevAndRebirthInfo = new Dictionary<int, EquipMaxDevAndRebirthInfo>();
        }

        if (_dicAllMaxDevAndRebirthInfo.ContainsKey(rarity))
        {
            return _dicAllMaxDevAndRebirthInfo[rarity];
        }
        else
        {
            if (_dicMaxDevAndRebirthInfos == null || _dicMaxDevAndRebirthInfos.Count == 0)
            {
                Debug.LogError("装备最大强化和觉醒次数表is null");
                return null;
            }

            if (_dicMaxDevAndRebirthInfos.ContainsKey(rarity.ToString()))
            {
                List<object> list = _dicMaxDevAndRebirthInfos[rarity.ToString()] as List<object>;
                if (list.Count == 3)
                {
                    int maxDev = int.Parse(list[1].ToString());
                    int maxRebirth = int.Parse(list[2].ToString());
                    EquipMaxDevAndRebirthInfo info = new EquipMaxDevAndRebirthInfo(rarity, maxDev, maxRebirth);
                    _dicAllMaxDevAndRebirthInfo[rarity] = info;
                    return info;
                }
            }
            return null;
        }
    }


    /// <summary>
    /// Reads the cache only, so it finds a rarity only after GetMaxDevAndRebirthInfoByRarity or
    /// initAllDevAndJueXingTimeInfo has stored it.
    /// </summary>
    public EquipMaxDevAndRebirthInfo GetMaxDevAndRebirthInfoByRarity3(int rarity)
    {
        if (_dicAllMaxDevAndRebirthInfo == null
            || !_dicAllMaxDevAndRebirthInfo.ContainsKey(rarity))
        {
            Debug.LogError("稀有度 " + rarity + "没有最大强化次数和觉醒次数");
            return null;
        }

        return _dicAllMaxDevAndRebirthInfo[rarity];
    }


    /// <summary>
    /// Parses the cap row without caching and logs an error when the row does not have exactly
    /// three cells.
    /// </summary>
    public EquipMaxDevAndRebirthInfo GetMaxDevAndRebirthInfoByRarity2(int rarity)
    {
        if (_dicMaxDevAndRebirthInfos == null
            || !_dicMaxDevAndRebirthInfos.ContainsKey(rarity.ToString()))
        {
            Debug.LogError("稀有度 " + rarity + "没有最大强化次数和觉醒次数");
            return null;
        }

        List<object> list = _dicMaxDevAndRebirthInfos[rarity.ToString()] as List<object>;
        if (list.Count == 3)
        {
            int maxDev = int.Parse(list[1].ToString());
            int maxRebirth = int.Parse(list[2].ToString());
            EquipMaxDevAndRebirthInfo info = new EquipMaxDevAndRebirthInfo(rarity, maxDev, maxRebirth);
            return info;
        }
        else
        {
            Debug.LogError("err : count 错误 : " + list.Count);
        }
        return null;
    }

    /// <summary>
    /// Runs during construction and fills both the type-info map and the type-name map from
    /// four-cell rows; cell 0 is not read, and rows of other sizes are dropped silently.
    /// </summary>
    void initAllTypeInfo()
    {
        _dicAllType = new Dictionary<int, string>();
        _dicAllTypeInfo = new Dictionary<int, EquipTypeInfo>();
        if (_dicTypeInfos == null || _dicTypeInfos.Count == 0)
        {
            Debug.LogError("装备类型表is null");
            return;
        }

        foreach (var item in _dicTypeInfos)
        {
            string key = item.Key;
            if (string.IsNullOrEmpty(key) || key == "0")
            {
                continue;
            }

            List<object> list = item.Value as List<object>;
            if (list.Count == 4)
            {
                string typeName = list[1].ToString();
                string iconName = list[2].ToString();
                string propName = list[3].ToString();
                int type = int.Parse(item.Key);
                EquipTypeInfo info = new EquipTypeInfo(type, typeName, iconName, propName);
                _dicAllTypeInfo[type] = info;
                _dicAllType[type] = typeName;
            }
        }
    }

    /// <summary>
    /// Uses the same row layout as initAllTypeInfo but fills only _dicAllRebirthCostType; no name
    /// map is kept for these types.
    /// </summary>
    void initAllRebirthCostTypeInfo()
    {
        _dicAllRebirthCostType = new Dictionary<int, EquipTypeInfo>();
        if (_dicRebirthCostTypeInfos == null || _dicRebirthCostTypeInfos.Count == 0)
        {
            Debug.LogError("装备进阶消耗类型表is null");
            return;
        }

        foreach (var item in _dicRebirthCostTypeInfos)
        {
            string key = item.Key;
            if (string.IsNullOrEmpty(key) || key == "0")
            {
                continue;
            }

            List<object> list = item.Value as List<object>;
            if (list.Count == 4)
            {
                string typeName = list[1].ToString();
                string iconName = list[2].ToString();
                string propName = list[3].ToString();
                int type = int.Parse(item.Key);
                EquipTypeInfo info = new EquipTypeInfo(type, typeName, iconName, propName);
                _dicAllRebirthCostType[type] = info;
            }
        }
    }

    /// <summary>
    /// Rows loaded at construction are usually cache hits. On a miss the raw row is parsed and
    /// cached only on success; a missing key or a wrong-size row returns null with no log. Key "0",
    /// which initAllTypeInfo skips, can still be read here if the raw table holds it.
    /// </summary>
    public EquipTypeInfo GetTypeInfoByType(int equipType)
    {
        if (_dicAllTypeInfo == null)
        {
            _dicAllTypeInfo = new Dictionary<int, EquipTypeInfo>();
        }

        if (_dicAllTypeInfo.ContainsKey(equipType))
        {
            return _dicAllTypeInfo[equipType];
        }
        else
        {
            if (_dicTypeInfos == null || _dicTypeInfos.Count == 0)
            {
                Debug.LogError("装备类型表is null");
                return null;
            }

            if (_dicTypeInfos.ContainsKey(equipType.ToString()))
            {
                List<object> list = _dicTypeInfos[equipType.ToString()] as List<object>;
                if (list.Count == 4)
                {
                    string typeName = list[1].ToString();
                    string iconName = list[2].ToString();
                    string propName = list[3].ToString();

                    EquipTypeInfo info = new EquipTypeInfo(equipType, typeName, iconName, propName);
                    _dicAllTypeInfo[equipType] = info;
                    return info;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the cache only; because construction fills it, every type with a valid four-cell row
    /// is found.
    /// </summary>
    public EquipTypeInfo GetTypeInfoByType3(int equipType)
    {
        if (_dicAllTypeInfo == null || !_dicAllTypeInfo.ContainsKey(equipType))
        {
            Debug.LogError("类型 " + equipType + "没有相关信息");
            return null;
        }
        return _dicAllTypeInfo[equipType];
    }

    /// <summary>
    /// Parses the raw row on every call without caching; a wrong-size row returns null with no log.
    /// </summary>
    public EquipTypeInfo GetTypeInfoByType2(int equipType)
    {
        if (_dicTypeInfos == null || !_dicTypeInfos.ContainsKey(equipType.ToString()))
        {
            Debug.LogError("类型 " + equipType + "没有相关信息");
            return null;
        }

        List<object> list = _dicTypeInfos[equipType.ToString()] as List<object>;
        if (list.Count == 4)
        {
            string typeName = list[1].ToString();
            string iconName = list[2].ToString();
            string propName = list[3].ToString();
            EquipTypeInfo info = new EquipTypeInfo(equipType, typeName, iconName, propName);
            return info;
        }
        return null;
    }
    /// <summary>
    /// Fills only the rarity-name map from three-cell rows. _dicAllRarityInfo is filled one rarity
    /// at a time by GetRarityInfoByRarity.
    /// </summary>
    void initAllRarityInfo()
    {
        _dicAllRarity = new Dictionary<int, string>();
        if (_dicRarityInfos == null || _dicRarityInfos.Count == 0)
        {
            Debug.LogError("装备稀有度表is null");
            return;
        }

        foreach (var item in _dicRarityInfos)
        {
            string key = item.Key;
            if (string.IsNullOrEmpty(key) || key == "0")
            {
                continue;
            }

            List<object> list = item.Value as List<object>;
            if (list.Count == 3)
            {
                string name = list[1].ToString();
                string color = list[2].ToString();
                int rarity = int.Parse(item.Key);

                EquipRarityInfo info = new EquipRarityInfo(rarity, name, color);
                _dicAllRarity[rarity] = name;
            }
        }
    }

    /// <summary>
    /// Caches only successes, so a rarity that is missing from the raw table is checked again on
    /// each call. The row's size is not checked here; cells 1 and 2 are read directly.
    /// </summary>
    public EquipRarityInfo GetRarityInfoByRarity(int rarity)
    {
        if (_dicAllRarityInfo == null)
        {
            _dicAllRarityInfo = new Dictionary<int, EquipRarityInfo>();
        }

        if (_dicAllRarityInfo.ContainsKey(rarity))
        {
            return _dicAllRarityInfo[rarity];
        }
        else
        {
            if (_dicRarityInfos == null || _dicRarityInfos.Count == 0)
            {
                Debug.LogError("装备稀有度表is null");
                return null;
            }

            if (_dicRarityInfos.ContainsKey(rarity.ToString()))
            {
                List<object> list = _dicRarityInfos[rarity.ToString()] as List<object>;
                string name = list[1].ToString();
                string color = list[2].ToString();

                EquipRarityInfo info = new EquipRarityInfo(rarity, name, color);

                _dicAllRarityInfo[rarity] = info;
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the cache only. The shown code writes this cache only from GetRarityInfoByRarity, so
    /// every rarity misses and logs until that method has loaded it.
    /// </summary>
    public EquipRarityInfo GetRarityInfoByRarity3(int rarity)
    {
        if (_dicAllRarityInfo == null
            || !_dicAllRarityInfo.ContainsKey(rarity))
        {
            Debug.LogError("稀有度 " + rarity + "没有相关信息");
            return null;
        }

        return _dicAllRarityInfo[rarity];
    }

    /// <summary>
    /// Parses the raw row on every call without caching, reading cells 1 and 2 as the name and the
    /// color.
    /// </summary>
    public EquipRarityInfo GetRarityInfoByRarity2(int rarity)
    {
        if (_dicRarityInfos == null || !_dicRarityInfos.ContainsKey(rarity.ToString()))
        {
            Debug.LogError("稀有度 " + rarity + "没有相关信息");
            return null;
        }

        List<object> list = _dicRarityInfos[rarity.ToString()] as List<object>;
        string name = list[1].ToString();
        string color = list[2].ToString();

        EquipRarityInfo info = new EquipRarityInfo(rarity, name, color);
        return info;
    }
}
