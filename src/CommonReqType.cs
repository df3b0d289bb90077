/// <summary>
/// Each value is a request code sent to the server. The numbers are part of the wire contract, so
/// renumbering or reusing one changes which server handler runs.
/// </summary>
public enum CommonReqType
{

    /// <summary>
    /// Codes are grouped by feature in hundreds and thousands, not declared in numeric order. Check
    /// the whole enum before picking a new number.
    /// </summary>
    TestRecharge = 100,//测试充值
    SearchSign = 1000,                                    //请求Sign签到信息
    GetBonusSign = 1001,                                  //领取Sign签到信息
    SearchNewServer = 1002,                                  //请求NewServer签到信息
    GetBonusNewServer = 1003,                                 //领取NewServer签到信息
    SearchLevelBonus = 1010,                            //请求等级奖励信息
    GetBonusLevel = 1011,                               //领取等级奖励
    RechargeBouns = 1081,                               //请求充值奖励信息
    GetReChargeBonus = 1082,                            //领取充值奖励
    GetMysteryYunYou = 1083,                            //云游商人   
    GetMysteryNanHua = 1084,                            //南华仙人
    /// <summary>
    /// This is declared after 1084 but numbered 1020, so declaration order says nothing about code
    /// order.
    /// </summary>
    GetBonusHangup = 1020,                              //领取挂机
    CompoundFenghuang = 1030,                           //凤凰台合成
    GetArmyState = 1040,                                //军队编制等级请求
    UpdateArmy = 1041,                                  //升级军队编制等级
    GetArmyPoint = 1044,                                 //获取军令军符
    UseArmy = 1042,                                     //攻城略地
    MysteryRefresh = 1050,                              //神秘商店刷新
    TelvarelJiRefresh = 1051,                               //竞技场商店刷新
    /// <summary>
    /// ResetCamp takes 1043 between UpdateArmy 1041 and GetArmyPoint 1044, while UseArmy 1042 is
    /// declared above it.
    /// </summary>
    ResetCamp = 1043,                                   //重置阵营
    jinNangMiaoJi = 1060,                               // 锦囊妙计
    GuidePoint = 1070,                                   //引导状态保存
      /// <summary>
      /// Sits in the 1040 army range although it is a price query.
      /// </summary>
      PurchasePriceGet = 1048,                            //求购金额查询
    FengDi = 1090,                                       //封地信息
    FengDiExplore = 1093,                //封地探索
    FengDiGetYinKuTongQian = 1091,       //提取银库铜钱
    FengDiUpYinKu = 1092,                //升级银库
    FengDiJuXianZhuang = 1094,           //聚贤庄
    FengDiUpJuXianZhuang = 1095,         //聚贤庄升级    

    /// <summary>
    /// The fief feature uses 1090 through 1099, declared out of order.
    /// </summary>
    FengdiDiscoveryTime = 1098,
    FengdiChallenge = 1096,//封地挑战
    FengDiCoolTimeRefresh = 1099,       //封地进入刷新
    /// <summary>
    /// Carries the same number as GetBonusNewServer. C# allows duplicate enum values, so the two
    /// names compare equal and ToString may return either name.
    /// </summary>
    ActivateGift = 1003,
    MingjiangFightResult = 1097,//名将-封地战斗结果

    /// <summary>
    /// The 2000 range covers copy/stage actions. The shortcut buy and award-info entries below fall
    /// back into the 1000 range.
    /// </summary>
    CopyGouMai = 2001,//购买通关礼包
    GetOtherPlayerCards = 2002,//观看其他玩家卡牌信息
    ShortcutBuy = 1004,//顶部快捷购买
    GetAwardElseInfo = 1005,//获取奖励的特殊信息


    Sweep = 2006, //扫荡
    TongGuanLiuYan = 2003, //讨伐通关留言
    TongGuanPinJia = 2004, //讨伐通关评价
    TongGuanDianZhan = 2005, //讨伐通关点赞
    BossDetail = 2007, //boss信息
    WhenBossMinBlood = 2009, //boss信息实时血量
    /// <summary>
    /// BossBattleBegin is 2008, between BossDetail 2007 and WhenBossMinBlood 2009, despite its
    /// declared position.
    /// </summary>
    BossBattleBegin = 2008,

    ChallengeBossRecord = 1100,//爬塔界面

    SaveFight = 1200,//存储新手阵容

    /// <summary>
    /// Card development uses 2100 and 2101 (CardJueXing, declared further down).
    /// </summary>
    DevelopAll = 2100,       //一键强化
    RenameGroup = 2200,                 // 修改阵容名称

    //无双乱斗

    EndLessDefense = 2010,                  //无双乱斗防守
    EndLessTodayRank = 2013,                  //无双乱斗排行
    EndLessFreeReset = 2014,                  //无双乱斗重置
    EndLessSetCardBegin = 2011,                  //无双乱斗设置阵容并开始比赛
    EndLessChooseGoGroup = 2015,					//无双乱斗选择攻城车阵容
    EndLessBattle = 2012,                   //无双乱斗短链连胜阵容
    EndLessBattleOk = 2016,                   //无双乱斗保存连胜阵容
    EndLessBattleOverFinally = 2018,                   //无双乱斗节点战斗结束
    EndLessNewFuHuo = 2017,                  //无双乱斗免费复活
    EndLessNewResetBuyYuanBao = 2019,                   //无双乱斗重置获取元宝
    EndLessNewReset = 2020,						//无双乱斗重置

    /// <summary>
    /// Arena codes occupy the contiguous block 2301 to 2309.
    /// </summary>
    ArenaInit = 2301,//初始化竞技场数据
    ArenaRankInfo = 2302,//获取竞技场排行榜信息
    ArenaMatching = 2303,//匹配对手
    ArenaShop = 2304,//兑换
    ArenaBattleFinally = 2305,//战斗结束获取下一个对手
    ArenaBattleLog = 2306,//战报记录
    ArenaBattleDetails = 2307,//某场战报详细信息
    ArenaBeginBattle = 2308,//开启战斗
    ArenaReplayBattle = 2309,//竞技场玩家查看排位战报

    /// <summary>
    /// Alliance codes run from 2400 to 2446 with gaps. 2421, 2429 and 2434 are unused in this enum.
    /// </summary>
    CreateShiLi = 2402,       //创建势力
    EnterShiLi = 2400,       //请求进入势力
    EnterShiLiManageBuild = 2404,        //请求进入势力管理界面
    ApplyShiLiInfos = 2401,          //请求申请界面数据
    ApplyEnterOrCancelShiLi = 2403,         //请求取消或进入势力
    ReQuestShiLiGongXian = 2405,        //请求势力贡献值大厅
    ReQuestShiLiMember = 2406,       //请求势力成员
    ReQuestQuitShiLi = 2407,         //请求退出势力
    ReQuestShiLiCheckMember = 2408,     //请求势力审核成员
    ReQuestKickOutMember = 2409,        //请求开除势力成员
    UpdateShiliInfo = 2410,              //保存势力公告
    SetOrUnSetManageJob = 2411,           //设置或者取消管理职务
    RequestAllManageJob = 2412,          //请求所有势力成员的职务信息
    /// <summary>
    /// 2418 is declared here although 2413 to 2417 follow it.
    /// </summary>
    RequestNoCheckMember = 2418,			//请求未入驻的势力成员

    RequestApplyShiLiShopInfo = 2413,		//请求势力商店信息
    RequestRefreshShiLiShop = 2414,			//请求刷新势力商店
    RequestShiLiShopExchange = 2415,		//请求势力商店兑换
    RequestShiLiPeople = 2416,	//请求势力成员
    RequestShiLiGuoKuInfo = 2417,		//请求势力国库信息
    RequestBonusFromShiLiGuoKu = 2419,		//请求从势力国库领取奖励信息
    RequestSupportCards = 2420,				//请求获取武将统率所有力量

    SaveShiliCardgroup = 2422,				//保存助阵武将组
    RequestShiliCards = 2423,				//请求势力武将列表
    ShiLiAskForSupport = 2424,				//势力求购

    RequestShiLiSupportInfo = 2425,			//请求势力援军统计界面
    RequestYlSupportCardAwards = 2426,	//请求援军军资领取奖励
    ConfirmSupportFriends = 2427,		//请求确认势力援军

    /// <summary>
    /// 2444 and 2445 are declared among 2428 to 2433, well away from their numeric neighbours.
    /// </summary>
    RequestHistoryMatch = 2444,				// 请求势力核齐数据

    RequestSystemMatch = 2428,			//请求势力系统匹配

    ConfirmTaoFaShiLi = 2445,				// 确认讨伐势力

    RequestEnemyBufangInfo = 2430,			//请求势力敌人布防信息

    RequestShiliSignData = 2431,				// 请求报名界面的信息
    ShiliSign = 2432,							// 报名
    ShiliSignGetAward = 2433,					// 军师使用小黑板

    RequestShiLiTaofaResultSingle = 2435,		//请求势力讨伐某个人的信息
    RequestShiLiTaofaResult = 2436,			// 请求势力讨伐结果

    RequestShiLiChuZhengData = 2437,			//请求势力出征界面数据

    RequestShiLiRankData = 2438,				//请求势力排行数据

    RequestShiliBufangInfo = 2439,			// 请求势力布防信息

    RequestAddPreventFightTime = 2440,	    // 请求增加势力战防止延迟时间

    RequestJueWeiAwardData = 2441,				// 请求军师领取绝尉奖励数据
    /// <summary>
    /// Still defined, so the code value 2442 stays reserved.
    /// </summary>
    JueWeiAwardGet = 2442,					// 无用 军师领取绝尉奖励
    RequestShiLiGongGao = 2443,				// 请求势力首页的公报
    /// <summary>
    /// 2446 is the highest alliance-range code in this enum.
    /// </summary>
    RequestKFCaiSai = 2446,					//请求跨服菜单(获得门状态)

    CardJueXing = 2101,		//将领绝杰

    //引导评价
    RequestGuidePingjia = 1071,

    /// <summary>
    /// Equipment codes start at 2502. 2501 is not used here.
    /// </summary>
    RequestEquipStrengthen = 2502,       //装备强化
    RequestEquipJinJie = 2503,           //装备进阶
    RequestEquipJueXing = 2504,          //装备觉醒
    RequestCompoundEquip = 2505,         //装备碎片合成
    RequestFenjieEquip = 2506,           //分解碎片
    RequestAllEuipDebris = 2507,         //全部分解

    /// <summary>
    /// Equipment idle-task codes use 2601 to 2606, one per task action.
    /// </summary>
    RequestAllEquipHangUpTask = 2601,   //所有任务
    RequestEquipHangUpTaskInfo = 2602,  //任务详情
    RequestEquipHangUpBeginTask = 2603, //领取任务
    RequestEquipHangUpGetAward = 2604,   //领取奖励
    RequestEquipHangUpQuicklyFinish = 2605,  //立刻完成
    RequestEquipHangUpUnLock = 2606,         //解锁任务

    /// <summary>
    /// Sent as the sub command itself (LimitTimeBuyItem): the activity action {"activity_id",
    /// "param"} that the other activity screens send as 2/241.
    /// </summary>
    activity = NetDef.REQ_SUB_GET_DYNAMIC_ACTIVITY,
}
