/*
 * Holds a player's profile and currencies, and keeps the app-wide instance returned by Own().
 * LoadPlayInfo parses a server dictionary into obscured-int fields, derives battle stats and
 * next-level experience from the cached grow.json table, and rebuilds tip-bag data. It also splits
 * a '#'-delimited parameter string whose fields are read in a fixed order. Newer currencies live
 * in a list of AwardData reached through GetResource, AddResource and SubResource. Older
 * currencies are separate properties, reached through GetOldReourcesByType. When the loaded record
 * belongs to the own player, it pushes the server time to TimeSystem and raises
 * onRefreshPlayerSuccess.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleData
{
    /// <summary>
    /// Raised at the end of LoadPlayInfo, and only when the loaded record belongs to the own
    /// player; it is invoked only when non-null.
    /// </summary>
    public OnRefreshPlayerSuccess onRefreshPlayerSuccess;
    public CardGroupModel otherPlayerGroup;
    /// <summary>
    /// Newer resources, one AwardData per (type, id) pair; LoadPlayInfo replaces the whole list
    /// from one sParam field, and the Get/Add/Sub methods search it linearly.
    /// </summary>
    private List<AwardData> _resources = new List<AwardData>();
    /// <summary>
    /// Zero means "not set"; the gsid getter then falls back to the current server's id.
    /// </summary>
    private int _gsid;
    /// <summary>
    /// Each ObscuredInt field holds its number through the anti-cheat library's obscured type and
    /// converts implicitly to and from int; the int properties below are thin wrappers over these
    /// fields.
    /// </summary>
    public ObscuredInt o_Lv;
    public ObscuredInt o_Daobi;
    public ObscuredInt o_Exp;
    public ObscuredInt o_NeedExp;
    public ObscuredInt o_FaceId;
    public ObscuredInt o_Soul;
    public ObscuredInt o_ExploreCount;
    public ObscuredInt o_TimesDailyBonus;
    public ObscuredInt o_Tongqian;
    public ObscuredInt o_Shiqi;
    public ObscuredInt o_Baoshi;
    public ObscuredInt o_liangcao_max;
    public ObscuredInt o_baggage;
    public ObscuredInt o_serverTime;
    public ObscuredInt o_count_force_revenue;
    public ObscuredInt o_count_force_explore;
    public ObscuredInt o_lastRevenueTime;
    public ObscuredInt o_countTaskNotReceived;
    public ObscuredInt o_protected_time;
    public ObscuredInt o_fight_capacity;
    public ObscuredInt o_newEmailNumber;
    public ObscuredInt o_guide_id;
    public ObscuredInt o_CopyNum;
    public ObscuredInt o_endlessLife;
    public ObscuredInt o_endlessLevelCount;
    public ObscuredInt o_shiqiOfNow;
    public ObscuredInt o_junGong;
    public ObscuredInt o_yong_countdown;
    public ObscuredInt o_ming_countdown;
    public ObscuredInt o_shen_countdown;
    public ObscuredInt o_buy_lc_count;
    public ObscuredInt o_buy_tq_count;
    public ObscuredInt o_buy_soul_count;
    public ObscuredInt o_buy_fh_count;
    public ObscuredInt o_violesoul;
    public ObscuredInt o_mysteryTime;
    public ObscuredInt o_mysteryCount;
    public ObscuredInt o_firstRechargeNum;
    public ObscuredInt o_totalRechargeNum;
    public ObscuredInt o_debrisNum;
    public ObscuredInt o_buyCardCount;
    public ObscuredInt o_cardCount;
    public ObscuredInt o_jingjiRefreshTime;
    public ObscuredInt o_jingji_count;
    public ObscuredInt o_shengwang;
    public ObscuredInt o_qcCount;
    public ObscuredInt o_leitaiNum;
    public ObscuredInt o_fiefTongqian;
    public ObscuredInt o_revengeCount;
    public ObscuredInt o_battleRefreshCount;
    public ObscuredInt o_level_bonus_rp;
    public ObscuredInt o_jssl_rp;
    public ObscuredInt o_shopIsFree_rp;
    public ObscuredInt o_hangup_rp;
    /// <summary>
    /// This field and the three arena fields after it are filled from consecutive '#' fields of
    /// sParam, and only when those fields are present.
    /// </summary>
    public int arenaGuardNum;
    public int arenaLv;
    public PlayerBattleModel playerBattle;
    public bool firstRechargeRecord;
    public bool hasReceiveSignToday;
    public VipModel vipModel;
    public string vipPackageRp;
    /// <summary>
    /// Raw '#'-separated string from the server key "sparam"; the sParam fields below are sliced
    /// from it in a fixed order, and fields it lacks keep their earlier values.
    /// </summary>
    public string sParam;
    public string sParamNewsvrRp;
    public string sParamShowNewsvr;
    public string sParamLeiChong;
    public string sParamYonjiangRp;
    public string sParamTaskRp;
    public string sParamDynamActivityRP;
    public string sParamEndlessModel;
    public string sParamShiLiId;
    public string sParamShiLiLv;
    public string sParamShiLiName;
    public string sParamShiliSign;
    public string sParamShiliSignAwards;
    public string sParamShiliXianjin;
    public string sParamShiliMember;
    public string sParamShiliMemberCheck;
    public string sParamShiliManage;
    public string sParamShiliHistory;
    public string sParamShiliGuoKu;
    public string sParamShiliBuFang;
    public string sParamRpHangup;
    public int needGuideId;
    public int needGuideSysId;
    public ObscuredInt o_vip = 0;
    public ObscuredInt o_PlayerID = 0;
    private string o_NickName = string.Empty;
    /// <summary>
    /// Starts at -1, so reading Liangcao before any LoadPlayInfo gives -1 rather than 0.
    /// </summary>
    public ObscuredInt o_Liangcao = -1;
    public ObscuredInt o_UserID = 0;
    private string o_UserName = string.Empty;
    private string o_UserNickName = string.Empty;
    public string arenaLvName = string.Empty;
    public string arenaLvIcon = string.Empty;
    public string moneyType = "NT$";
    public Dictionary<string, object> goodsInfo = new Dictionary<string, object>();
    
   
    /// <summary>
    /// Army kind mapped to max grade, rebuilt by LoadPlayInfo from a comma list of key,value pairs.
    /// </summary>
    public Dictionary<int, int> dicArmyMaxGrade = new Dictionary<int, int>();
    /// <summary>
    /// Every tip bag the player owns, keyed by bag id; RefreshJinnang rebuilds it, and
    /// GetOldReourcesByType and tipBagsNotUse read it.
    /// </summary>
    public Dictionary<int, TipBagData> dicTipBagsAll = new Dictionary<int, TipBagData>();
    /// <summary>
    /// Static cache of grow.json, shared by every instance; it is loaded on the first GetGrowAttri
    /// call and cleared by Reset.
    /// </summary>
    private static Dictionary<string, object> dicGrow;
    

    public RoleData()
    {
    }

    /// <summary>
    /// Parses jd at once; since LoadPlayInfo calls Own(), building any RoleData this way also
    /// creates the shared instance if none exists.
    /// </summary>
    public RoleData(Dictionary<string, object> jd)
    {
        LoadPlayInfo(jd);
    }

    /// <summary>
    /// Backing field for Own(); it is lazily created, and ClearOwn replaces it.
    /// </summary>
    private static RoleData _role = null;

    public int gsid
    {
        get
        {
            // Example: with _gsid 0 and a current server id of 12, the getter returns 12; after
            // gsid = 5 it returns 5.
            if (this._gsid == 0)
            {
                return DataHelper.GetInstance().CurrentSvrInfo.id;
            }
            else
            {
                return this._gsid;
            }
        }
        set
        {
            this._gsid = value;
        }
    }

    /// <summary>
    /// 获取资源
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetResource(AwardType type, int id = 0)
    {
        // Types rejected by JudgeResource return 0 at once, so 0 can mean "filtered out" as well
        // as "none held".
        if (!JudgeResource(type))
        {
            return 0;
        }
        // The first entry matching both type and id wins; with no match the method returns 0.
        for (int i = 0; i < _resources.Count; i++)
        {
            if (_resources[i].type == type && _resources[i].id == id)
            {
                return _resources[i].num;
            }
        }
        return 0;
    }

    /// <summary>
    /// 添加资源
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="num"></param>
    public void AddResource(AwardType type, int id, int num)
    {
        // Rejected types are dropped silently, apart from whatever JudgeResource logs.
        if (!JudgeResource(type))
        {
            return;
        }
        for (int i = 0; i < _resources.Count; i++)
        {
            if (_resources[i].type == type && _resources[i].id == id)
            {
                // An existing (type, id) entry is increased in place, so the list never gets a
                // second entry for the same pair through this method.
                _resources[i].num += num;
                return;
            }
        }
        // The AwardData constructor takes (type, num, id), an argument order that differs from
        // this method's (type, id, num).
        AwardData data = new AwardData(type, num, id);
        // When the constructor flags an error, no entry is added and the amount is lost, leaving
        // only the log line.
        if (data.constructError == false)
        {
            _resources.Add(data);
        }
        else
        {
            Debug.LogError("err! 资源构建失败! " + type + "," + id + "," + num);
        }
    }

    /// <summary>
    /// 扣除资源
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <param name="num"></param>
    public void SubResource(AwardType type, int id, int num)
    {
        if (!JudgeResource(type))
        {
            return;
        }
        for (int i = 0; i < _resources.Count; i++)
        {
            if (_resources[i].type == type && _resources[i].id == id)
            {
                // Example: holding 5 and subtracting 3 leaves 2; subtracting 8 would go negative,
                // so that branch logs and sets the count to 0 instead.
                if ((_resources[i].num - num) >= 0)
                {
                    _resources[i].num -= num;
                }
                else
                {
                    Debug.LogError("资源数目不足，强制设置为0！ 原资源数目：" + _resources[i].num + " 扣除数目：" + num);
                    _resources[i].num = 0;
                }
                return;
            }
        }
        // Reached only when no (type, id) entry exists; nothing changes, and the same shortage
        // message is logged.
        Debug.LogError("资源数目不足！");
        return;
    }

    /// <summary>
    /// 判断type是否在此接口中
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private bool JudgeResource(AwardType type)
    {
        // The checks run in this order: Card and Debris log and are rejected, EquipMent and
        // EquipMentDebris are rejected without a log, and then any type whose numeric value is
        // below 14 logs and is rejected.
        if (type == AwardType.Card || type == AwardType.Debris)
        {
            Debug.LogError("卡牌和碎片由于数量过多，做了特殊处理，无法从此接口中获取");
            return false;
        }
        if (type == AwardType.EquipMent || type == AwardType.EquipMentDebris)
        {
            return false;
        }
        if ((int)type < 14)
        {
            Debug.LogError("所有type小于14的都是旧资源，还没有整合到新的接口中，无法从此接口中获取！");
            return false;
        }
        return true;
    }

    /// <summary>
    /// 获取旧资源接口（兼容代码）
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetOldReourcesByType(AwardType type, int id)
    {
        // The id argument is used only for Jinnang; each type without a case here returns 0.
        int result = 0;
        switch (type)
        {
            case AwardType.Tongqian:
                result = this.Tongqian;
                break;
            case AwardType.Soul:
                result = this.Soul;
                break;
            case AwardType.Yuanbao:
                result = this.YuanBao;
                break;
            case AwardType.Exp:
                result = this.Exp;
                break;
            case AwardType.Liangcao:
                result = this.Liangcao;
                break;
            case AwardType.Shiqi:
                result = this.Shiqi;
                break;
            case AwardType.Baoshi:
                result = this.Baoshi;
                break;
            case AwardType.Shengwang:
                result = this.shengwang;
                break;
            case AwardType.Violesoul:
                result = this.violesoul;
                break;
            case AwardType.Jinnang:
                // Returns that bag's total owned count, counting equipped bags too, or 0 when the
                // id is not in the dictionary.
                if (this.dicTipBagsAll != null)
                {
                    if (this.dicTipBagsAll.ContainsKey(id))
                    {
                        result = this.dicTipBagsAll[id].num;
                    }
                }
                break;
            case AwardType.ArmyPoint:
                result = this.JunGong;
                break;
        }
        return result;
    }
    /// <summary>
    /// 永久令牌的数量
    /// </summary>
    public int r_num
    {
        get
        {
            // Reads the newer resource list with type Order and the id from DataDef, so it is 0
            // until sParam supplies that entry.
            return this.GetResource(AwardType.Order, DataDef.kResourceIdYongOrder);
        }
    }

    /// <summary>
    /// vip等级
    /// </summary>
    public int vip
    {
        // Like the other int wrappers, it converts to and from the obscured field; the string
        // wrappers below are plain fields.
        get
        {
            return (int)this.o_vip;
        }
        set
        {
            this.o_vip = value;
        }
    }

    public int UserID
    {
        get
        {
            return (int)this.o_UserID;
        }
        set
        {
            this.o_UserID = value;
        }
    }

    public string UserName
    {
        get
        {
            return this.o_UserName;
        }
        set
        {
            this.o_UserName = value;
        }
    }

    public string UserNickName
    {
        get
        {
            return this.o_UserNickName;
        }
        set
        {
            this.o_UserNickName = value;
        }
    }

    public int PlayerID
    {
        get
        {
            return (int)this.o_PlayerID;
        }
        set
        {
            this.o_PlayerID = value;
        }
    }
    public string NickName
    {
        get
        {
            return this.o_NickName;
        }
        set
        {
            this.o_NickName = value;
        }
    }

    public int Lv
    {
        get
        {
            return (int)this.o_Lv;
        }
        set
        {
            this.o_Lv = value;
        }
    }
    /// <summary>
    /// 元宝数
    /// </summary>
    public int YuanBao
    {
        get
        {
            return (int)this.o_Daobi;
        }
        set
        {
            this.o_Daobi = value;
        }
    }
    public int Exp
    {
        get
        {
            return (int)this.o_Exp;
        }
        set
        {
            this.o_Exp = value;
        }
    }
    public int NeedExp
    {
        get
        {
            return (int)this.o_NeedExp;
        }
        set
        {
            this.o_NeedExp = value;
        }
    }

    public int FaceId
    {
        get
        {
            return (int)this.o_FaceId;
        }
        set
        {
            this.o_FaceId = value;
        }
    }
    public int Soul
    {
        get
        {
            return (int)this.o_Soul;
        }
        set
        {
            this.o_Soul = value;
        }
    }
    /// <summary>
    /// 军贡数量
    /// </summary>
    public int JunGong
    {
        get
        {
            return (int)this.o_junGong;
        }
        set
        {
            this.o_junGong = value;
        }
    }
    /// <summary>
    /// 军师探索次数
    /// </summary>
    public int ExploreCount
    {
        get
        {
            return (int)this.o_ExploreCount;
        }
        set
        {
            this.o_ExploreCount = value;
        }
    }
    /// <summary>
    /// 每日签到次数
    /// </summary>
    public int TimesDailyBonus
    {
        get
        {
            return (int)this.o_TimesDailyBonus;
        }
        set
        {
            this.o_TimesDailyBonus = value;
        }
    }
    /// <summary>
    /// 铜钱数量
    /// </summary>
    public int Tongqian
    {
        get
        {
            return (int)this.o_Tongqian;
        }
        set
        {
            this.o_Tongqian = value;
        }
    }
    /// <summary>
    /// 粮草数量
    /// </summary>
    public int Liangcao
    {
        get
        {
            return (int)this.o_Liangcao;
        }
        set
        {
            this.o_Liangcao = value;
        }
    }
    /// <summary>
    /// 石器数量
    /// </summary>
    public int Shiqi
    {
        get
        {
            return (int)this.o_Shiqi;
        }
        set
        {
            this.o_Shiqi = value;
        }
    }
    /// <summary>
    /// 宝石数量
    /// </summary>
    public int Baoshi
    {
        get
        {
            return (int)this.o_Baoshi;
        }
        set
        {
            this.o_Baoshi = value;
        }
    }
    /// <summary>
    /// 存储粮草的上限
    /// </summary>
    public int liangcao_max
    {
        get
        {
            return (int)this.o_liangcao_max;
        }
        set
        {
            this.o_liangcao_max = value;
        }
    }
    /// <summary>
    /// 行囊容量
    /// </summary>
    public int baggage
    {
        get
        {
            return (int)this.o_baggage;
        }
        set
        {
            this.o_baggage = value;
        }
    }
    /// <summary>
    /// 服务器时间
    /// </summary>
    public int serverTime
    {
        get
        {
            return (int)this.o_serverTime;
        }
        set
        {
            this.o_serverTime = value;
        }
    }
    /// <summary>
    /// 强征次数记录
    /// </summary>
    public int count_force_revenue
    {
        get
        {
            return (int)this.o_count_force_revenue;
        }
        set
        {
            this.o_count_force_revenue = value;
        }
    }
    /// <summary>
    /// 强制探索的记录
    /// </summary>
    public int count_force_explore
    {
        get
        {
            return (int)this.o_count_force_explore;
        }
        set
        {
            this.o_count_force_explore = value;
        }
    }
    /// <summary>
    /// 上次征收时间
    /// </summary>
    public int lastRevenueTime
    {
        get
        {
            return (int)this.o_lastRevenueTime;
        }
        set
        {
            this.o_lastRevenueTime = value;
        }
    }
    /// <summary>
    /// 未领取的任务数目
    /// </summary>
    public int countTaskNotReceived
    {
        get
        {
            return (int)this.o_countTaskNotReceived;
        }
        set
        {
            this.o_countTaskNotReceived = value;
        }
    }
    /// <summary>
    /// 被保护的剩余时间
    /// </summary>
    public int protected_time
    {
        get
        {
            return (int)this.o_protected_time;
        }
        set
        {
            this.o_protected_time = value;
        }
    }
    /// <summary>
    /// 角色的战力值
    /// </summary>
    public int fight_capacity
    {
        get
        {
            return (int)this.o_fight_capacity;
        }
        set
        {
            this.o_fight_capacity = value;
        }
    }
    /// <summary>
    /// 新消息的数量
    /// </summary>
    public int newEmailNumber
    {
        get
        {
            return (int)this.o_newEmailNumber;
        }
        set
        {
            this.o_newEmailNumber = value;
        }
    }
    /// <summary>
    /// 新手引导
    /// </summary>
    public int guide_id
    {
        get
        {
            return (int)this.o_guide_id;
        }
        set
        {
            this.o_guide_id = value;
        }
    }
    /// <summary>
    /// 副本记数
    /// </summary>
    public int CopyNum
    {
        get
        {
            return (int)this.o_CopyNum;
        }
        set
        {
            this.o_CopyNum = value;
        }
    }
    /// <summary>
    /// 无尽副本生命值
    /// </summary>
    public int endlessLife
    {
        get
        {
            return (int)this.o_endlessLife;
        }
        set
        {
            this.o_endlessLife = value;
        }
    }
    /// <summary>
    /// 无尽副本关底计数
    /// </summary>
    public int endlessLevelCount
    {
        get
        {
            return (int)this.o_endlessLevelCount;
        }
        set
        {
            this.o_endlessLevelCount = value;
        }
    }
    /// <summary>
    /// 当天的识气
    /// </summary>
    public int shiqiOfNow
    {
        get
        {
            return (int)this.o_shiqiOfNow;
        }
        set
        {
            this.o_shiqiOfNow = value;
        }
    }
    /// <summary>
    /// 明倒计时
    /// </summary>
    public int ming_countdown
    {
        get
        {
            return (int)this.o_ming_countdown;
        }

        set
        {
            this.o_ming_countdown = value;
        }
    }
    /// <summary>
    /// 神倒计时
    /// </summary>
    public int shen_countdown
    {
        get
        {
            return (int)this.o_shen_countdown;
        }

        set
        {
            this.o_shen_countdown = value;
        }
    }
    public int buy_lc_count
    {
        get
        {
            return (int)this.o_buy_lc_count;
        }

        set
        {
            this.o_buy_lc_count = value;
        }
    }
    public int buy_tq_count
    {
        get
        {
            return (int)this.o_buy_tq_count;
        }

        set
        {
            this.o_buy_tq_count = value;
        }
    }
    public int buy_soul_count
    {
        get
        {
            return (int)this.o_buy_soul_count;
        }

        set
        {
            this.o_buy_soul_count = value;
        }
    }
    public int buy_fh_count
    {
        get
        {
            return (int)this.o_buy_fh_count;
        }

        set
        {
            this.o_buy_fh_count = value;
        }
    }
    /// <summary>
    /// 战魂数量
    /// </summary>
    public int violesoul
    {
        get
        {
            return (int)this.o_violesoul;
        }
        set
        {
            this.o_violesoul = value;
        }
    }
    /// <summary>
    /// 神秘活动的次数
    /// </summary>
    public int mysteryTime
    {
        get
        {
            return (int)this.o_mysteryTime;
        }

        set
        {

            this.o_mysteryTime = value;
        }
    }

    public int mysteryCount
    {
        get
        {
            return (int)this.o_mysteryCount;
        }

        set
        {
            this.o_mysteryCount = value;
        }
    }

    public int firstRechargeNum
    {
        get
        {
            return (int)this.o_firstRechargeNum;
        }
        set
        {
            this.o_firstRechargeNum = value;
        }
    }
    public int totalRechargeNum
    {
        get
        {
            return (int)this.o_totalRechargeNum;
        }
        set
        {
            this.o_totalRechargeNum = value;
        }
    }
    public int debrisNum
    {
        get
        {
            return (int)this.o_debrisNum;
        }

        set
        {
            this.o_debrisNum = value;
        }
    }
    public int buyCardCount
    {
        get
        {
            return (int)this.o_buyCardCount;
        }

        set
        {
            this.o_buyCardCount = value;
        }
    }
    public int cardCount
    {
        get
        {
            return (int)this.o_cardCount;
        }

        set
        {
            this.o_cardCount = value;
        }
    }
    public int jingjiRefreshTime
    {
        get
        {
            return (int)this.o_jingjiRefreshTime;
        }

        set
        {
            this.o_jingjiRefreshTime = value;
        }
    }
    public int jingji_count
    {
        get
        {
            return (int)this.o_jingji_count;
        }

        set
        {
            this.o_jingji_count = value;
        }
    }
    public int shengwang
    {
        get
        {
            return (int)this.o_shengwang;
        }

        set
        {
            this.o_shengwang = value;
        }
    }
    public int qcCount
    {
        get
        {
            return (int)this.o_qcCount;
        }
        set
        {
            this.o_qcCount = value;
        }
    }
    public int leitaiNum
    {
        get
        {
            return (int)this.o_leitaiNum;
        }
        set
        {
            this.o_leitaiNum = value;
        }
    }
    public int fiefTongqian
    {
        get
        {
            return (int)this.o_fiefTongqian;
        }
        set
        {
            this.o_fiefTongqian = value;
        }
    }
    /// <summary>
    /// Backed by o_revengeCount; the name differs from its field.
    /// </summary>
    public int revengeNotViewCount
    {
        get
        {
            return (int)this.o_revengeCount;
        }
        set
        {
            this.o_revengeCount = value;
        }
    }
    public int battleRefreshCount
    {
        get
        {
            return (int)this.o_battleRefreshCount;
        }

        set
        {
            this.o_battleRefreshCount = value;
        }
    }
    public int level_bonus_rp
    {
        get
        {
            return (int)this.o_level_bonus_rp;
        }

        set
        {
            this.o_level_bonus_rp = value;
        }
    }
    /// <summary>
    /// Backed by o_jssl_rp and filled from the server key "jssl_rp".
    /// </summary>
    public int junShiSongLiang_rp
    {
        get
        {
            return (int)this.o_jssl_rp;
        }

        set
        {
            this.o_jssl_rp = value;
        }
    }
    public int shopIsFree_rp
    {
        get
        {
            return (int)this.o_shopIsFree_rp;
        }

        set
        {
            this.o_shopIsFree_rp = value;
        }
    }
    public int hangUp_rp
    {
        get
        {
            return (int)this.o_hangup_rp;
        }

        set
        {
            this.o_hangup_rp = value;
        }
    }
    /// <summary>
    /// 屯田拥有的实才数量
    /// </summary>
    public int fengDi_shiCai
    {
        get
        {
            // Read from the newer resource list with type Shicai and id 0.
            return this.GetResource(AwardType.Shicai, 0);
        }
    }
    /// <summary>
    /// 神将令 命的数量
    /// </summary>
    public int shenJiangLing_Order
    {
        get
        {
            return this.GetResource(AwardType.Order, DataDef.kResourceIdShenJiangLing);
        }
    }
    /// <summary>
    /// 未使用的锦囊数量
    /// </summary>
    public List<TipBagData> tipBagsNotUse
    {
        get
        {
            // Builds a fresh list on each access; entries are copies, so decrementing info.num
            // leaves dicTipBagsAll unchanged.
            List<TipBagData> d = new List<TipBagData>();
            foreach (KeyValuePair<int, TipBagData> kv in dicTipBagsAll)
            {
                TipBagData jData = kv.Value;
                if (jData.num <= 0)
                {
                    continue;
                }

                // Starts from the owned count and subtracts one for each slot that holds this
                // bag's id.
                TipBagData info = new TipBagData(jData.id, jData.num);
                // Collects the nonzero jinnang ids of the current card list plus every id from
                // ShiLiCardSystem. The list is rebuilt for each bag.
                List<int> _ids = new List<int>();
                var jInfos = CardSystem.GetInstance().CurrentCardList.jinnangs;
                for (int jinnangIndex = 0; jinnangIndex < jInfos.Length; jinnangIndex++)
                {
                    if (jInfos[jinnangIndex] != 0)
                    {
                        _ids.Add(jInfos[jinnangIndex]);
                    }
                }
                _ids.AddRange(ShiLiCardSystem.inst.GetAllJinnangIds());
                for (int m = 0; m < _ids.Count; m++)
                {
                    if (info.id == _ids[m])
                    {
                        info.num--;
                    }
                    // Clamps to 0 with a log whenever more slots hold the bag than are owned.
                    // Example: owned 2 with equipped ids [7, 7, 7] for bag 7 gives 1, then 0, then
                    // -1, which is clamped to 0.
                    if (info.num < 0)
                    {
                        Debug.LogError("jinnang : data.num < 0");
                        info.num = 0;
                    }
                }
                // Only bags with spare copies are returned; bags whose every copy is equipped are
                // left out.
                if (info.num > 0)
                {
                    d.Add(info);
                }
            }
            return d;
        }
    }

    /// <summary>
    /// 刷新锦囊
    /// </summary>
    /// <param name="tipBagsAll"></param>
    private void RefreshJinnang(List<TipBagData> tipBagsAll)
    {
        // 刷新全部的锦囊
        this.dicTipBagsAll.Clear();
        for (int i = 0; i < tipBagsAll.Count; i++)
        {
            // Assigning by index means a later entry with a repeated id overwrites the earlier one
            // instead of throwing.
            this.dicTipBagsAll[tipBagsAll[i].id] = tipBagsAll[i];
        }
        // 刷新卡牌与锦囊的绑定关系
        List<CardGroupModel> groups = new List<CardGroupModel>();
        // The dictionary must be rebuilt first, because this pass checks each equipped id against
        // it.
        groups.AddRange(CardSystem.GetInstance().OwnCardLists);
        groups.AddRange(ShiLiCardSystem.inst.GetAllGroups());
        for (int g = 0; g < groups.Count; g++)
        {
            for (int j = 0; j < groups[g].jinnangs.Length; j++)
            {
                int id = groups[g].jinnangs[j];
                // Any slot whose bag is missing or has a count of 0 or less is set to 0 in place
                // in the group's own array, so lost bags stop showing as equipped in both own and
                // ShiLi groups.
                if (!this.dicTipBagsAll.ContainsKey(id) ||
                    this.dicTipBagsAll[id].num <= 0)
                {
                    groups[g].jinnangs[j] = 0;
                }
            }
        }
     }

    /// <summary>
    /// Lazy creation: the first call builds an empty RoleData, and later calls return that same
    /// object until ClearOwn.
    /// </summary>
    public static RoleData Own()
    {
        if (_role == null)
        {
            _role = new RoleData();
        }

        return _role;
    }

    public static void ClearOwn()
    {
        // Replaces the shared instance with an empty one; references already held elsewhere, and
        // handlers attached to the old onRefreshPlayerSuccess, stay with the old object.
        _role = new RoleData();
    }
    /// <summary>
    /// 重置势力ID
    /// </summary>
    public void ResetShiLiInfo(string shiliId = "0", string shiliLv = "0")
    {
        // With no arguments both fields become "0".
        sParamShiLiId = shiliId;
        sParamShiLiLv = shiliLv;
    }
    /// <summary>
    /// 加载玩家数据
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public bool LoadPlayInfo(Dictionary<string, object> jd)
    {
        // Each jd key read here must exist and parse as an int; otherwise the dictionary indexer
        // or int.Parse throws, and fields set before that point keep their new values.
        this.vip = int.Parse(jd["vip"].ToString());
        // vipModel is looked up right after vip, so it always matches the level just parsed.
        this.vipModel = VipModel.GetModelByVipLv(this.vip);
        this.PlayerID = int.Parse(jd["player_id"].ToString());
        this.NickName = jd["nick_name"].ToString();
        this.FaceId = int.Parse(jd["face_id"].ToString());
        this.YuanBao = int.Parse(jd["daobi"].ToString());
        this.Lv = int.Parse(jd["lv"].ToString());
        this.Exp = int.Parse(jd["exp"].ToString());
        this.Soul = int.Parse(jd["soul"].ToString());
        this.Tongqian = int.Parse(jd["tongqian"].ToString());
        this.Liangcao = int.Parse(jd["liangcao"].ToString());
        this.Shiqi = int.Parse(jd["shiqi"].ToString());
        this.Baoshi = int.Parse(jd["baoshi"].ToString());
        this.liangcao_max = int.Parse(jd["liangcao_max"].ToString());
        // The bag capacity is set to a fixed 1000000 on every load, whatever jd holds.
        this.baggage = 1000000;
        this.JunGong = int.Parse(jd["armyPoint"].ToString());
        this.ming_countdown = int.Parse(jd["ming_countdown"].ToString());
        this.shen_countdown = int.Parse(jd["shen_countdown"].ToString());
        this.buy_lc_count = int.Parse(jd["buy_lc_count"].ToString());
        this.buy_soul_count = int.Parse(jd["buy_soul_count"].ToString());
        this.buy_tq_count = int.Parse(jd["buy_tq_count"].ToString());
        this.buy_fh_count = int.Parse(jd["buy_fh_count"].ToString());
        this.count_force_revenue = int.Parse(jd["count_force_revenue"].ToString());
        this.lastRevenueTime = int.Parse(jd["revenue_time"].ToString());
        this.ExploreCount = int.Parse(jd["explore_count"].ToString());
        this.count_force_explore = int.Parse(jd["count_force_explore"].ToString());
        this.countTaskNotReceived = int.Parse(jd["count_task"].ToString());
        this.TimesDailyBonus = int.Parse(jd["times_daily_bonus"].ToString());
        this.protected_time = int.Parse(jd["protected_time"].ToString());
        this.fight_capacity = int.Parse(jd["fight_capacity"].ToString());
        this.newEmailNumber = int.Parse(jd["new_email_number"].ToString());
        this.guide_id = int.Parse(jd["guide_id"].ToString());
        this.CopyNum = int.Parse(jd["copy_num"].ToString());
        this.endlessLife = int.Parse(jd["endless_life"].ToString());
        this.endlessLevelCount = int.Parse(jd["endless_count"].ToString());
        this.shiqiOfNow = int.Parse(jd["shiqi_day"].ToString());
        this.violesoul = int.Parse(jd["violesoul"].ToString());
        this.mysteryTime = int.Parse(jd["mystery_time"].ToString());
        this.mysteryCount = int.Parse(jd["mystery_count"].ToString());
        this.debrisNum = int.Parse(jd["debrisNum"].ToString());
        this.buyCardCount = int.Parse(jd["buyCardCount"].ToString());
        this.cardCount = int.Parse(jd["cardCount"].ToString());

        this.fiefTongqian = int.Parse(jd["fief_tongqian"].ToString());
        this.revengeNotViewCount = int.Parse(jd["revenge_count"].ToString());

        // True only when the value parses to exactly 1; any other number gives false.
        this.hasReceiveSignToday = int.Parse(jd["receive_sign"].ToString()) == 1 ? true : false;
        // Writes a static value on MainCityCtrl, so this happens for every loaded player, not only
        // the own one.
        MainCityCtrl.ExploreCountRemain = int.Parse(jd["explore_count_remain"].ToString());
        this.level_bonus_rp = int.Parse(jd["level_bonu_rp"].ToString());
        this.junShiSongLiang_rp = int.Parse(jd["jssl_rp"].ToString());
        this.shopIsFree_rp = int.Parse(jd["shopIsFree"].ToString());
        this.hangUp_rp = int.Parse(jd["hangUpRP"].ToString());
        this.vipPackageRp = jd["vipPackageRP"].ToString();
        this.battleRefreshCount = int.Parse(jd["battleRefreshCount"].ToString());
        this.firstRechargeNum = int.Parse(jd["first_recharge_num"].ToString());
        this.firstRechargeRecord = int.Parse(jd["first_recharge_record"].ToString()) == 1 ? true : false;
        this.totalRechargeNum = int.Parse(jd["total_recharge_num"].ToString());
        this.jingji_count = int.Parse(jd["jingjiCount"].ToString());
        this.shengwang = int.Parse(jd["shengwang"].ToString());
        this.jingjiRefreshTime = int.Parse(jd["jingji_refresh_count"].ToString());
        // 刷新战力与属性
        this.RefreshGrowAttri();

        this.qcCount = int.Parse(jd["qc_count"].ToString());
        this.leitaiNum = int.Parse(jd["leitaiNum"].ToString());

        // Tip-bag data is rebuilt after the card groups so that RefreshJinnang can clear slots for
        // bags the player no longer has.
        var jts = KnowHowModel.GetTipBagsFromNetString(jd["jinnang"].ToString());
        this.RefreshJinnang(jts);

        this.sParam = jd["sparam"].ToString();
        Debug.Log("sParam:" + this.sParam);
        // Fields are taken in order through iIndex; each read is guarded, so a shorter string
        // fills the leading fields and leaves the rest unchanged. Example: "a#b" sets
        // sParamNewsvrRp to "a" and sParamLeiChong to "b" only.
        string[] arrParam = this.sParam.Split(new char[] { '#' });
        int iIndex = 0;
        if (iIndex < arrParam.Length)
        {
            this.sParamNewsvrRp = arrParam[iIndex++];
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamLeiChong = arrParam[iIndex++];
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamYonjiangRp = arrParam[iIndex++];
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamTaskRp = arrParam[iIndex++];
        }
        if (iIndex < arrParam.Length)
        {
            string openSystemString = arrParam[iIndex++];
            // The fifth field is passed whole to OpenSystem and is not stored here.
            OpenSystem.inst.RefreshData(openSystemString);
        }
        if (iIndex < arrParam.Length)
        {
            string armyMaxGradeString = arrParam[iIndex++];
            // Cleared before parsing, so an empty field or one with a wrong length leaves the map
            // empty.
            this.dicArmyMaxGrade.Clear();
            if (string.IsNullOrEmpty(armyMaxGradeString) == false)
            {
                string[] kvs = armyMaxGradeString.Split(new char[] { ',' });
                // Pairs are key,value: "1,5,2,7" gives {1:5, 2:7}; an odd count such as "1,5,2"
                // logs and adds nothing; a repeated key keeps its first value and logs.
                if (kvs.Length % 2 == 0)
                {
                    for (int kvIndex = 0; kvIndex < kvs.Length; kvIndex += 2)
                    {
                        int k = int.Parse(kvs[kvIndex]);
                        int v = int.Parse(kvs[kvIndex + 1]);
                        if (this.dicArmyMaxGrade.ContainsKey(k) == false)
                        {
                            this.dicArmyMaxGrade[k] = v;
                        }
                        else
                        {
                            Debug.LogError("err! 重复armyKindBig:" + k);
                        }
                    }
                }
                else
                {
                    Debug.LogError("err! 数据解析长度错误：" + armyMaxGradeString);
                }
            }
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamShowNewsvr = arrParam[iIndex++];
        }
        if (iIndex < arrParam.Length)
        {
            this.arenaGuardNum = int.Parse(arrParam[iIndex++]);
        }
        if (iIndex < arrParam.Length)
        {
            this.arenaLv = int.Parse(arrParam[iIndex++]);
        }
        if (iIndex < arrParam.Length)
        {
            this.arenaLvName = arrParam[iIndex++];
        }
        if (iIndex < arrParam.Length)
        {
            this.arenaLvIcon = arrParam[iIndex++];
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamDynamActivityRP = arrParam[iIndex++].ToString();
        }
        // 资源结合
        if (iIndex < arrParam.Length)
        {
            // The whole resource list is replaced with what this field describes, so resources
            // added locally earlier are discarded.
            this._resources = AwardSystem.PreviewAwardsByNetString(arrParam[iIndex++].ToString(), false);
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamEndlessModel = arrParam[iIndex++].ToString();
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamShiLiId = arrParam[iIndex++].ToString();
        }
        if (iIndex < arrParam.Length)
        {
            this.sParamShiLiLv = arrParam[iIndex++].ToString();
        }
        // When no field remains this splits an empty string, which yields one empty element, so
        // sParamShiliSign becomes empty while the other sub-fields keep their earlier values.
        string[] signs = (iIndex < arrParam.Length ? arrParam[iIndex++].ToString() : string.Empty).Split(new char[] { ',' });
        if (signs.Length > 0)
        {
            // Sub-fields 0 to 8 of the comma list map in order to the ShiLi sign, sign awards,
            // xianjin, member, member check, manage, history, guoku and bufang strings.
            sParamShiliSign = signs[0];
        }
        if (signs.Length > 1)
        {
            sParamShiliSignAwards = signs[1];
        }
        if (signs.Length > 2)
        {
            sParamShiliXianjin =signs[2];
        }
        if (signs.Length > 3)
        {
            sParamShiliMember = signs[3];
        }
        if (signs.Length > 4)
        {
            sParamShiliMemberCheck = signs[4];
        }
        if (signs.Length > 5)
        {
            sParamShiliManage = signs[5];
        }
        if (signs.Length > 6)
        {
            sParamShiliHistory = signs[6];
        }
        if (signs.Length > 7)
        {
            sParamShiliGuoKu = signs[7];
        }
        if (signs.Length > 8)
        {
            sParamShiliBuFang = signs[8];
        }
        if (iIndex < arrParam.Length)
        {
            sParamShiLiName = arrParam[iIndex++].ToString();
        }
        if (iIndex < arrParam.Length)
        {
            sParamRpHangup = arrParam[iIndex++].ToString();
        }
        // A fresh Own() has PlayerID 0, so the first load counts as the own player's. When this is
        // Own() itself, PlayerID was just assigned, so the test is always true for it.
        if (Own().PlayerID == 0 || this.PlayerID == Own().PlayerID)
        { //只刷新自己的数据
            // The boxed value must be a long; unboxing a boxed int straight to long would throw
            // InvalidCastException.
            this.serverTime = (int)(long)jd["svr_time"];
            TimeSystem timeSys = TimeSystem.GetInstance();
            timeSys.RefreshTimeFromRoleSystem(this.serverTime);
            if (this.onRefreshPlayerSuccess != null)
            {
                this.onRefreshPlayerSuccess();
            }
        }
        // Always returns true once reached; failures surface as exceptions from the parsing above.
        return true;
    }

    /// <summary>
    /// 刷新成长属性的战力
    /// </summary>
    public void RefreshGrowAttri()
    {
        // A level of 0 only logs; the method still builds stats from row "0", which gives zeros if
        // that row is missing.
        if (this.Lv == 0)
        {
            Debug.LogError("err! 未设置等级！");
        }

        PlayerBattleModel battle = new PlayerBattleModel();

        // hp and atk are truncated to int; the other stats keep their float values.
        battle.city_hp          = (int)GetGrowAttri(this.Lv, "hp");
        battle.city_attack      = (int)GetGrowAttri(this.Lv, "atk");
        battle.atk_speed        = GetGrowAttri(this.Lv, "atk_speed");
        battle.critical_rate    = GetGrowAttri(this.Lv, "critical");
        battle.tenacity         = GetGrowAttri(this.Lv, "tenacity");
        battle.hit_rate         = GetGrowAttri(this.Lv, "hit");
        battle.hide_rate        = GetGrowAttri(this.Lv, "hide");

        // A new model replaces the old one instead of updating it, so earlier references to
        // playerBattle keep the old stats.
        this.playerBattle       = battle;

        // Reads the next level's row. Example: at Lv 10, the stats come from row "10" and NeedExp
        // from row "11"; if row "11" is missing, NeedExp is 0.
        this.NeedExp = (int)GetGrowAttri(this.Lv + 1, "need_exp");
    }

    /// <summary>
    /// Rows are keyed by the level as a string, and values are parsed with float.Parse; a missing
    /// level or a missing key gives 0.
    /// </summary>
    public static float GetGrowAttri(int lv, string key)
    {
        if (dicGrow == null)
        {
            // Loads once and reuses the result until Reset sets the cache back to null.
            dicGrow = DataService.GetData("grow.json") as Dictionary<string, object>;
        }
        if (!dicGrow.ContainsKey(lv.ToString()))
        {
            return 0f;
        }
        Dictionary<string, object> data = dicGrow[lv.ToString()] as Dictionary<string, object>;
        if (data.ContainsKey(key))
        {
            return float.Parse(data[key].ToString());
        }
        return 0f;     
    }

    /// <summary>
    /// 重新登录的时候，重置部分数据
    /// </summary>
    public static void Reset()
    {
        // Only drops the grow table cache, so the next GetGrowAttri reloads grow.json; instance
        // data and the Own() singleton are left as they are.
        dicGrow = null;
    }

    /// <summary>
    /// Signature of onRefreshPlayerSuccess: no arguments and no result.
    /// </summary>
    public delegate void OnRefreshPlayerSuccess();
}
