using System;

/// <summary>
/// Constants are split into main command numbers (MAIN_*) and sub-command numbers. Request codes
/// (REQ_SUB_*) and reply codes (RET_SUB_*, ERROR_*) are matched within one main command. Changing a
/// value breaks agreement with the server.
/// </summary>
public static class NetDef
{
    #region client 定义

    /// <summary>
    /// 用户名,注册的时候判断长度用的变量
    /// </summary>
    public const UInt16 NAME_LEN = 55;
    /// <summary>
    /// 密码
    /// </summary>
    public const UInt16 PASS_LEN = 55;
    /// <summary>
    /// Email
    /// </summary>
    public const UInt16 EMAIL_LEN = 55;
    /// <summary>
    /// 机器码长度
    /// </summary>
    public const UInt16 COMPUTER_ID_LEN = 55;
    /// <summary>
    /// 个性签名的长度
    /// </summary>
    public const UInt16 SIGNATURE_LEN = 55;

    //平台定义

    //pp平台
    public const string PLATFORM_PP = "PP";
    //pp
    public const string PLATFORM_PP2 = "PP2";
    // QQ互联平台
    public const string PLATFORM_QQ = "QQ";
    // 553
    public const string PLATFORM_553 = "553";
    /// <summary>
    /// Platform identifiers are compared as exact strings, so their case and spelling matter.
    /// </summary>
    public const string PLATFORM_QQWEIBO = "QQWEIBO";
    //网易星球卡平台
    public const string PLATFORM_WYX = "WYX";

    #endregion

    #region 登陆相关
    /// <summary>
    /// 登陆主命令
    /// </summary>
    public const UInt16 MAIN_LOGON = 0x01;

    /// <summary>
    /// 普通登陆相关消息定义（请求和返回都是此结构）子命令
    /// </summary>
    /****************************(10-19为普通登陆)*********************/
    public const UInt16 REQ_SUB_LOGON = 0x0A;

    /// <summary>
    /// 0x0C lies in the 10 to 19 block reserved for plain login, alongside REQ_SUB_LOGON 0x0A.
    /// </summary>
    public const UInt16 REQ_SUB_AC_CONFIRM = 0x0C;

    /// <summary>
    /// 创建用户的子命令
    /// </summary>
    public const UInt16 REQ_SUB_REGISTER = 0x14;

    /// <summary>
    /// 获得游戏服务器列表子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_GAMESERVER_LIST = 0x1E;

    /// <summary>
    /// 获取游戏公告的子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_NOTICE = 0x1F;

    /// <summary>
    /// 获取游戏服务器状态的子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_GS_STATE = 0x20;
    /// <summary>
    /// 获取游戏登录界面公告子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_NOTICE_NEW = 0x22;

    /// <summary>
    /// 返回平台登陆成功
    /// </summary>
    public const UInt16 RET_SUB_LOGON_SOCIAL_SUCCESS = 110;

    /// <summary>
    /// 返回平台登陆失败
    /// </summary>
    public const UInt16 RET_SUB_LOGON_SOCIAL_ERROR = 111;

    /// <summary>
    /// 注册用户成功
    /// </summary>
    public const UInt16 RET_SUB_REGISTER_SUCCESS = 200;

    /// <summary>
    /// 注册用户失败
    /// </summary>
    public const UInt16 RET_SUB_REGISTER_ERROR = 201;

    /// <summary>
    /// 获取游戏服务器列表成功
    /// </summary>
    public const UInt16 RET_SUB_GET_GAMESERVER_LIST_SUCCESS = 301;

    /// <summary>
    /// 数据库错误信息
    /// </summary>
    public const UInt16 ERROR_DB_EXCEPTION = 1000;

    /// <summary>
    /// 注册错误-用户名已经存在
    /// </summary>
    public const UInt16 ERROR_REGISTER_EXIST = 2001;

    /// <summary>
    /// 注册错误-用户名不允许（第三方平台返回的）
    /// </summary>
    public const UInt16 ERROR_REGISTER_FORBIDDEN = 2002;


    #endregion

    #region 玩家相关（消息定义）
    /// <summary>
    /// 玩家主命令
    /// </summary>
    public const UInt16 MAIN_PLAYER = 0x02;

    /// <summary>
    /// 请求子命令
    /// </summary>
    public const UInt16 REQ_SUB_REQEUST_COMMON = 200;

    /// <summary>
    /// 创建玩家消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_CREATE_PLAYER = 210;

    /// <summary>
    /// 登陆游戏子命令Req
    /// </summary>
    public const UInt16 REQ_SUB_LOGON_GAME = 211;

    /// <summary>
    /// 获取玩家信息消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_PLAYER = 220;

    /// <summary>
    /// 被动获取玩家信息消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_PLAYER_PASSIVE = 221;

    /// <summary>
    /// 修改玩家信息消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_MODIFY_PLAYER = 230;

    /// <summary>
    /// 获取活动公告信息子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_ACTIVITY = 240;

    /// <summary>
    /// 获取动态活动公告信息子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_DYNAMIC_ACTIVITY = 241;

    /// <summary>
    /// 挂机子命令
    /// </summary>
    public const UInt16 REQ_SUB_HANGUP = 270;

    /// <summary>
    /// 挂机状态查询消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_HANGUP_STATE = 271;

    /// <summary>
    /// 挂机状态查询消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_COMMON_BONUS = 272;

    /// <summary>
    /// 挂机领取消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_HANGUP_FINISH = 280;

    /// <summary>
    /// 获取任务信息 标记 任务完成消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_TASK = 290;

    /// <summary>
    /// 领取任务奖励的子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_TASK_BONUS = 291;

    /// <summary>
    /// 获取封地信息的子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_FIEF = 292;

    /// <summary>
    /// 一键开启封地的子命令
    /// </summary>
    public const UInt16 REQ_SUB_OPEN_FIEF = 293;

    /// <summary>
    /// 升级封地的子命令
    /// </summary>
    public const UInt16 REQ_SUB_UP_FIEF = 294;

    /// <summary>
    /// 领取封地收入的子命令
    /// </summary>
    public const UInt16 REQ_SUB_FIEF_BONUS = 295;

    /// <summary>
    /// 写属性值
    /// </summary>
    public const UInt16 REQ_SUB_SAVE_ADDATTRIBUTE = 296;

    /// <summary>
    /// 请求属性值
    /// </summary>
    public const UInt16 REQ_SUB_GET_ADDATTRIBUTE = 297;

    /// <summary>
    /// 错误提交
    /// </summary>
    public const UInt16 REQ_SUB_COMMIT_ERR = 298;

    /// <summary>
    /// 获取相应的体力或者精力恢复时间
    /// </summary>
    public const UInt16 REQ_SUB_GET_EXPLORE_REGAIN_TIME = 212;
    /// <summary>
    /// 获取玩家残将
    /// </summary>
    public const UInt16 REQ_SUB_GET_PLAYER_DEBRIS = 213;
    /// <summary>
    /// 获取VIP特权信息
    /// </summary>
    public const UInt16 REQ_SUB_GET_VIP_PRIVILEGE = 214;
    /// <summary>
    /// 获取军师送量
    /// </summary>
    public const UInt16 REQ_SUB_GET_JUNSHISONGLIANG = 215;
    /// <summary>
    /// 获取无双封殿
    /// </summary>
    public const UInt16 REQ_SUB_GET_WUGUFENGDENG = 216;
    /// <summary>
    /// 领取军师送量
    /// </summary>
    public const UInt16 REQ_SUB_GET_JUNSHISONGLIANGSTATE = 217;
    /// <summary>
    /// 领取无双封殿
    /// </summary>
    public const UInt16 REQ_SUB_GET_WUGUFENGDENGSTATE = 218;
    /// <summary>
    /// 操作日志
    /// </summary>
    public const UInt16 REQ_SUB_LOG_OPERATE = 299;
    /// <summary>
    /// 锦囊妙计配置
    /// </summary>
    public const UInt16 REQ_SUB_GET_JINNANGMIAOJI = 1060;


    /// <summary>
    /// 坐牢BOSS血量
    /// </summary>
    public const UInt16 JUXIANZHUANG_BOSSBLOOD = 4000;

    #endregion

    #region 玩家相关（返回消息）
    /// <summary>
    /// 请求成功
    /// </summary>
    public const UInt16 RET_SUB_REQUEST_COMMON_SUCCESS = 2000;

    /// <summary>
    /// 创建玩家消息成功返回
    /// </summary>
    public const UInt16 RET_SUB_CREATE_PLAYER_SUCCESS = 2100;

    /// <summary>
    /// 登陆游戏消息成功返回
    /// </summary>
    public const UInt16 RET_SUB_LOGON_GAME_SUCCESS = 2110;

    /// <summary>
    /// 获取玩家消息成功返回
    /// </summary>
    public const UInt16 RET_SUB_GET_PLAYER_SUCCESS = 2200;

    /// <summary>
    /// 登录游戏消息失败返回
    /// </summary>
    public const UInt16 RET_SUB_LOGON_GAME_ERROR = 2111;

    /// <summary>
    /// 获取玩家消息成功返回
    /// </summary>
    public const UInt16 RET_SUB_GET_PLAYER_PASSIVE_SUCCESS = 2211;

    /// <summary>
    /// 修改玩家消息成功返回
    /// </summary>
    public const UInt16 RET_SUB_MODIFY_PLAYER_SUCCESS = 2300;

    /// <summary>
    /// 修改玩家消息失败返回
    /// </summary>
    public const UInt16 RET_SUB_MODIFY_PLAYER_ERROR = 2301;

    /// <summary>
    /// 返回获取活动公告信息成功
    /// </summary>
    public const UInt16 RET_SUB_GET_ACTIVITY_SUCCESS = 2400;

    /// <summary>
    /// 返回领取奖励消息成功
    /// </summary>
    public const UInt16 RET_SUB_GET_BONUS_SUCCESS = 2500;

    /// <summary>
    /// 返回领取奖励消息失败
    /// </summary>
    public const UInt16 RET_SUB_GET_BONUS_ERROR = 2501;

    /// <summary>
    /// 返回记录引导消息成功
    /// </summary>
    public const UInt16 RET_SUB_FINISH_GUIDE_SUCCESS = 2600;

    /// <summary>
    /// 记录引导消息成功
    /// </summary>
    public const UInt16 RET_SUB_RECORD_GUIDE_SUCCESS = 2610;

    /// <summary>
    /// 挂机消息成功
    /// </summary>
    public const UInt16 RET_SUB_HANGUP_SUCCESS = 2700;

    /// <summary>
    /// 挂机状态查询成功
    /// </summary>
    public const UInt16 RET_SUB_HANGUP_STATE_SUCCESS = 2710;

    /// <summary>
    /// 通用奖励消息成功
    /// </summary>
    public const UInt16 RET_SUB_COMMON_BONUS_SUCCESS = 2720;

    /// <summary>
    /// 挂机领取消息成功
    /// </summary>
    public const UInt16 RET_SUB_HANGUP_FINISH_SUCCESS = 2800;

    /// <summary>
    /// 返回获取任务信息的成功
    /// </summary>
    public const UInt16 RET_SUB_GET_TASK_SUCCESS = 2900;

    /// <summary>
    /// 领取任务奖励成功的子命令
    /// </summary>
    public const UInt16 RET_SUB_GET_TASK_BONUS_SUCCESS = 2910;

    /// <summary>
    /// 获取封地信息成功
    /// </summary>
    public const UInt16 RET_SUB_GET_FIEF_SUCCESS = 2920;

    /// <summary>
    /// 一键开启封地成功
    /// </summary>
    public const UInt16 RET_SUB_OPEN_FIEF_SUCCESS = 2930;

    /// <summary>
    /// 升级封地成功
    /// </summary>
    public const UInt16 RET_SUB_UP_FIEF_SUCCESS = 2940;

    /// <summary>
    /// 领取封地收入成功
    /// </summary>
    public const UInt16 RET_SUB_FIEF_BONUS_SUCCESS = 2950;

    /// <summary>
    /// 写属性值成功
    /// </summary>
    public const UInt16 RET_SUB_SAVE_ADDATTRIBUTE_SUCCESS = 2960;

    /// <summary>
    /// 请求属性值成功
    /// </summary>
    public const UInt16 RET_SUB_GET_ADDATTRIBUTE_SUCCESS = 2970;

    //玩家命令弹性码
    public const UInt16 SUCCESS_LOGON_GAME = 2003;
    #endregion

    #region 玩家错误返回码
    /// <summary>
    /// 玩家已经存在
    /// </summary>
    public const UInt16 ERROR_CREATE_PLAYER_EXIST = 1001;

    /// <summary>
    /// 昵称已经存在
    /// </summary>
    public const UInt16 ERROR_CREATE_NICKNAME_EXIST = 1002;

    /// <summary>
    /// 玩家不存在
    /// </summary>
    public const UInt16 ERROR_GET_PLAYER_NOTEXIST = 2001;

    /// <summary>
    /// 玩家已经登陆
    /// </summary>
    public const UInt16 ERROR_GET_PLAYER_HAVELOGON = 2002;

    /// <summary>
    /// 玩家不存在
    /// </summary>
    public const UInt16 ERROR_MODIFY_PLAYER_NOTEXIST = 3001;
    /// <summary>
    /// 激活码重复，或者过期
    /// </summary>
    public const UInt16 ERROR_GET_BONUS_ACTIVECODE = 25010;
    #endregion

    #region 武将阵型相关

    /// <summary>
    /// 玩法在线业务命令
    /// </summary>
    public const UInt16 MAIN_CARD = 0x03;

    #region 发送信息

    /// <summary>
    /// 获取玩家武将信息
    /// </summary>
    public const UInt16 REQ_SUB_GET_PLAYER_CARD = 310;

    /// <summary>
    /// 设置武将阵型
    /// </summary>
    public const UInt16 REQ_SUB_SAVE_PLAYER_CARDGROUP = 311;

    /// <summary>
    /// 获取玩家阵型信息
    /// </summary>
    public const UInt16 REQ_SUB_GET_PLAYER_CARDROUPS = 312;

    /// <summary>
    /// 将领强化
    /// </summary>
    public const UInt16 REQ_SUB_DEVELOP_CARD = 313;

    /// <summary>
    /// 将领熔炼
    /// </summary>
    public const UInt16 REQ_SUB_MELT_CARD = 314;

    /// <summary>
    /// 将领转生
    /// </summary>
    public const UInt16 REQ_SUB_REBIRTH_CARD = 315;

    /// <summary>
    /// 将领升级（炼化）
    /// </summary>
    public const UInt16 REQ_SUB_REFINERYSKILL_CARD = 316;

    /// <summary>
    /// 将领合成技能
    /// </summary>
    public const UInt16 REQ_SUB_COMPOUND_CARD = 318;

    /// <summary>
    /// 保存防守阵型信息
    /// </summary>
    public const UInt16 REQ_SUB_SAVE_GUARD_CARDGROUND = 321;

    #endregion

    #region 返回信息
    /// <summary>
    /// 获取玩家武将信息成功
    /// </summary>
    public const UInt16 RET_SUB_GET_PLAYER_CARD_SUCCESS = 3100;

    /// <summary>
    /// 保存武将锦囊信息成功
    /// </summary>
    public const UInt16 RET_SUB_SAVE_JINNANG_SUCCESS = 3200;

    /// <summary>
    /// 获取玩家武将信息失败
    /// </summary>
    public const UInt16 RET_SUB_GET_PLAYER_CARD_ERROR = 3101;

    /// <summary>
    /// 保存阵型信息成功
    /// </summary>
    public const UInt16 RET_SUB_SAVE_PLAYER_CARDGROUP_SUCCESS = 3110;

    /// <summary>
    /// 保存阵型信息失败
    /// </summary>
    public const UInt16 RET_SUB_SAVE_PLAYER_CARDGROUP_ERROR = 3111;

    /// <summary>
    /// 保存阵型信息成功
    /// </summary>
    public const UInt16 RET_SUB_GET_PLAYER_CARDROUPS_SUCCESS = 3120;

    /// <summary>
    /// 保存阵型信息失败
    /// </summary>
    public const UInt16 RET_SUB_GET_PLAYER_CARDROUPS_ERROR = 3121;

    /// <summary>
    /// 将领强化成功
    /// </summary>
    public const UInt16 RET_SUB_DEVELOP_CARD_SUCCESS = 3130;

    /// <summary>
    /// 将领熔炼成功
    /// </summary>
    public const UInt16 RET_SUB_MELT_CARD_SUCCESS = 3140;

    /// <summary>
    /// 将领转生成功
    /// </summary>
    public const UInt16 RET_SUB_REBIRTH_CARD_SUCCESS = 3150;

    /// <summary>
    /// 将领炼化成功
    /// </summary>
    public const UInt16 RET_SUB_REFINERYSKILL_CARD_SUCCESS = 3160;

    /// <summary>
    /// 获取技能信息成功
    /// </summary>
    public const UInt16 RET_SUB_GET_SKILL_INFO_SUCCESS = 3170;

    /// <summary>
    /// 保存武将锦囊信息成功
    /// </summary>
    public const UInt16 RET_SUB_SAVE_FUJIANG_SUCCESS = 3190;


    #endregion

    #region 错误返回码

    /// <summary>
    /// 获取玩家武将信息失败
    /// </summary>
    public const UInt16 ERROR_GET_PLAYER_CARD_NOTEXIST = 3001;

    /// <summary>
    /// 玩家武将阵型不存在
    /// </summary>
    public const UInt16 ERROR_PLAYER_CARDGROUP_NOTEXIST = 3002;

    /// <summary>
    /// 玩家武将该阵型不存在
    /// </summary>
    public const UInt16 ERROR_PLAYER_THISCARDGROUP_NOTEXIST = 3003;

    #endregion 

    #endregion

    #region 战斗副本相关

    /// <summary>
    /// 玩家战斗命令
    /// </summary>
    public const UInt16 MAIN_BATTLE = 0x04;

    #region 请求消息

    /// <summary>
    /// 战斗结果消息子命令
    /// </summary>
    public const UInt16 REQ_SUB_BATTLE_RESULT = 410;

    /// <summary>
    /// 战报记录子命令
    /// </summary>
    public const UInt16 REQ_SUB_BATTLE_RECORD = 420;

    /// <summary>
    /// 领取章节奖励的子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_CHAPTER_BONUS = 430;

    /// <summary>
    /// 领取章节奖励记录的子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_CHAPTER_BONUS_RECORD = 431;

    /// <summary>
    /// 探索子命令
    /// </summary>
    public const UInt16 REQ_SUB_EXPLORE = 440;

    /// <summary>
    /// 征收子命令
    /// </summary>
    public const UInt16 REQ_SUB_REVENUE = 450;

    /// <summary>
    /// 获取一次征收奖励子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_REVENUE_ONETIME = 460;

    /// <summary>
    /// 等级足够攻打城池的玩家列表
    /// </summary>
    public const UInt16 REQ_SUB_GET_PASSED_PLAYER = 470;

    /// <summary>
    /// 获取城内详情
    /// </summary>
    public const UInt16 REQ_SUB_GET_CITY_INFO = 480;

    /// <summary>
    /// 获取无尽战斗模式
    /// </summary>
    public const UInt16 REQ_SUB_GET_ENDLESS_MODEL = 411;

    /// <summary>
    /// 开启战斗
    /// </summary>
    public const UInt16 REQ_SUB_START_BATTLE = 491;

    /// <summary>
    /// 刷新副本的次数
    /// </summary>
    public const UInt16 REQ_SUB_REFRESH_BATTLE_COUNT = 492;

    // 是否在战斗中(战报过程中)
    public const UInt16 REQ_SUB_ISBATTLE_ING = 493;

    /// <summary>
    /// 间隔20级以内9个显示关卡
    /// </summary>
    public const UInt16 REQ_SUB_GET_SHOW_COPY = 494;
    #endregion

    #region 返回消息

    /// <summary>
    /// 战斗结果消息成功返回
    /// </summary>
    public const UInt16 RET_SUB_BATTLE_RESULT_SUCCESS = 4100;

    /// <summary>
    /// 战报记录的成功子命令
    /// </summary>
    public const UInt16 RET_SUB_BATTLE_RECORD_SUCCESS = 4200;

    /// <summary>
    /// 领取章节奖励成功的子命令
    /// </summary>
    public const UInt16 RET_SUB_GET_CHAPTER_BONUS_SUCCESS = 4300;

    /// <summary>
    /// 领取章节奖励记录成功的子命令
    /// </summary>
    public const UInt16 RET_SUB_GET_CHAPTER_BONUS_RECORD_SUSSESS = 4301;

    /// <summary>
    /// 探索成功消息返回
    /// </summary>
    public const UInt16 RET_SUB_EXPLORE_SUCCESS = 4400;

    /// <summary>
    /// 征收成功
    /// </summary>
    public const UInt16 RET_SUB_REVENUE_SUCCESS = 4500;

    /// <summary>
    /// 获取一次征收成功
    /// </summary>
    public const UInt16 RET_SUB_GET_REVENUE_ONETIME_SUCCESS = 4600;

    /// <summary>
    /// 等级足够攻打城池的玩家列表
    /// </summary>
    public const UInt16 RET_SUB_GET_PASSED_PLAYER_SUCCESS = 4700;

    /// <summary>
    /// 获取场景详细信息成功
    /// </summary>
    public const UInt16 RET_SUB_GET_CITY_INFO_SUCCESS = 4800;

    /// <summary>
    /// 扫荡
    /// </summary>
    public const UInt16 RET_SUB_SWEEP_SUCCESS = 4900;

    /// <summary>
    /// 获取无尽战斗模式成功
    /// </summary>
    public const UInt16 RET_SUB_GET_ENDLESS_MODEL_SUCCESS = 4110;

    /// <summary>
    /// 返回重新开始战斗的允许
    /// </summary>
    public const UInt16 RET_SUB_START_BATTLE_SUCCESS = 4910;

    #endregion

    #region 错误返回码

    #endregion     

    #endregion

    #region 支付相关
    /// <summary>
    /// 计费主命令
    /// </summary>
    public const UInt16 MAIN_SHOP = 0x05;

    /// <summary>
    /// 充值子命令消息
    /// </summary>
    public const UInt16 REQ_SUB_PURCHASE = 510;

    /// <summary>
    /// 订单查询子命令消息
    /// </summary>
    public const UInt16 REQ_SUB_GET_ORDER = 520;

    /// <summary>
    /// 通用扣费子命令消息
    /// </summary>
    public const UInt16 REQ_SUB_PURCHASE_COMMON = 530;

    /// <summary>
    /// 登陆快速支付子命令消息
    /// </summary>
    public const UInt16 REQ_SUB_PURCHASE_SHORTCUT = 540;

    /// <summary>
    /// 苹果充值正版校验子命令
    /// </summary>
    public const UInt16 REQ_SUB_VERIFY_APPLE_IAP = 550;

    /// <summary>
    /// 兑换子命令
    /// </summary>
    public const UInt16 REQ_SUB_DUIHUAN_CARD = 570;

    /// <summary>
    /// 首充奖励子命令
    /// </summary>
    public const UInt16 REQ_SUB_FIRST_RECHARGE_REWARD = 590;

    /// <summary>
    /// 领取Vip特权礼包
    /// </summary>
    public const UInt16 REQ_SUB_GET_VIP_PRIVILEGE_PACKAGE = 591;

    /// <summary>
    /// 获取兑换商品
    /// </summary>
    public const UInt16 REQ_SUB_GET_DUIHUAN_GOODS = 592;

    /// <summary>
    /// 购买兑换商品
    /// </summary>
    public const UInt16 REQ_SUB_BUY_DUIHUAN_GOODS = 593;

    /// <summary>
    /// 充值子命令消息
    /// </summary>
    public const UInt16 RET_SUB_PURCHASE_SUCCESS = 5100;

    /// <summary>
    /// 充值子命令消息
    /// </summary>
    public const UInt16 RET_SUB_PURCHASE_ERROR = 5200;

    /// <summary>
    /// 订单查询子命令消息
    /// </summary>
    public const UInt16 RET_SUB_GET_ORDER_SUCCESS = 5201;

    /// <summary>
    /// 通用扣费子命令消息
    /// </summary>
    public const UInt16 RET_SUB_PURCHASE_COMMON_SUCCESS = 5300;

    /// <summary>
    /// 登陆快速支付子命令消息
    /// </summary>
    public const UInt16 RET_SUB_PURCHASE_SHORTCUT_SUCCESS = 5400;

    /// <summary>
    /// 苹果验证子命令成功消息
    /// </summary>
    public const UInt16 RET_SUB_VERIFY_RECHARGE_SUCCESS = 5500;

    #endregion

    #region 聊天相关

    /// <summary>
    /// 聊天主命令
    /// </summary>
    public const UInt16 MAIN_CHAT = 0x06;

    #endregion

    #region RPC相关
    /// <summary>
    /// RPC主命令
    /// </summary>
    public const UInt16 MAIN_RPC = 0x03E8;
    /// <summary>
    /// The RPC main and sub command are both 0x03E8, which is 1000. The method is chosen by the
    /// string names below, not by a number.
    /// </summary>
    public const UInt16 SUB_RPC = 0x03E8;

    /// <summary>
    /// RPC names are dotted module.function paths for cross-server logic. They must match the
    /// server exactly.
    /// </summary>
    public const string RPC_SAVE_KUAFU_GROUPS = "cross.logic_cardgroups.on_save_groups";

    /// <summary>
    /// This is the read counterpart of RPC_SAVE_KUAFU_GROUPS and uses the same module.
    /// </summary>
    public const string RPC_GET_KUAFU_GROUPS = "cross.logic_cardgroups.on_get_groups";
    //RPC请求跨服主画面
    public const string RPC_KUAFU_SHOUYE = "cross.logic_main.on_main";
    //RPC请求跨服金牌赛程
    public const string RPC_KUAFU_JINPAI = "cross.logic_jingpai.on_jingpai_info";
    //RPC请求跨服金牌赛程其余8强16强数据
    public const string RPC_KUAFU_JINPAI_ADD = "cross.logic_jingpai.on_jingpai";
    //RPC请求报名玩家阵容
    public const string RPC_KUAFU_PLAYERGROUPS = "cross.logic_playergroups.on_jingcai_playergroups";
    //RPC跨服竞猜 
    public const string RPC_KUFFU_JINGCAI = "cross.logic_playergroups.on_jingcai";
    //RPC请求参赛玩家 
    public const string RPC_KUAFU_CANSAIXIANGQING = "cross.logic_view_players.on_get_info";
    //RPC请求参赛玩家构成战斗发起方武将信息
    public const string RPC_KUAFU_GETPLAYERCARDS = "cross.logic_view_cards.on_get_info";
    //RPC请求开始战斗构成战斗发起方武将信息
    public const string RPC_KUAFU_GETFIGHTINFO = "cross.logic_fight.on_fight_info";
    //RPC竞猜结果
    public const string RPC_KUAFU_JINGCAIRESULT = "cross.logic_jingcai_result.on_get_result";
    //RPC战斗开始
    public const string RPC_KUAFU_ONFIGHTBEGIN = "cross.logic_fight.on_fight_begin";
    //RPC获取战斗时间的模式
    public const string RPC_KUAFU_ONFIGHTRESULT = "cross.logic_fight.on_fight_result";
    //RPC婚到历届冠军数据 
    public const string RPC_KUAFU_MRTWINNERINFO = "cross.logic_winner_his.on_get_winner_his";
    //RPC奖励预览
    public const string RPC_KUAFU_MRT_PREVIEWAWARD = "cross.logic_bonus_preview.on_info";
    //RPC战报记录
    public const string RPC_KUAFU_BATTLERECORDINFO = "cross.logic_fight_record.on_info";
    //RPC战报详情
    public const string RPC_KUAFU_BATTLERECORD = "cross.logic_fight_record.on_record";
    //RPC冠军殿堂详细
    public const string RPC_KUAFU_MRT_INFO = "cross.logic_winner_his.on_get_info_mrt";
    //RPC冠军殿堂排行
    public const string RPC_KUAFU_MRT_RANK = "cross.logic_winner_his.on_get_rank_mrt";
    //RPC获取不可吞噬卡牌祖
    public const string RPC_KUAFU_GETCANTMELTCARDS = "cross.logic_cardgroups.on_get_pcids";
    //RPC冠军殿堂膜拜
    public const string RPC_KUAFU_MRT_MOBAI = "cross.logic_winner_mobai.on_mobai_winner";
    //RPC冠军膜拜宝箱领奖
    public const string RPC_KUAFU_MRT_GETBOXAWARD = "cross.logic_winner_mobai.on_gain_baoxiang_awards";
    //RPC修改公告
    public const string PRC_KUAFU_MRT_MODIFYANNOUCE = "cross.logic_winner_his.on_change_winner_notice";
    //RPC冠军殿堂挑战数据
    public const string RPC_KUAFU_MRT_GETGUANJUNDATA = "cross.logic_battle_statistics.on_get_battle_statistics";


    #endregion

    #region 社交相关
    /// <summary>
    /// 需要发送的主命令：社交
    /// </summary>
    public const UInt16 MAIN_SOCIAL = 0x07;


    /// <summary>
    /// 获取排行榜
    /// </summary>
    public const UInt16 REQ_SUB_GET_RANK = 710;

    /// <summary>
    /// 查找玩家
    /// </summary>
    public const UInt16 REQ_SUB_SEARCH_PLAYER = 711;

    /// <summary>
    /// Revenge uses sub-command 716, between 711 and 712, and its reply is
    /// RET_SUB_GET_REVENGE_SUCCESS (7160).
    /// </summary>
    public const UInt16 REQ_SUB_GET_REVENGE = 716;
    /// <summary>
    /// 获得邮件列表
    /// </summary>
    public const UInt16 REQ_SUB_GET_EMAILLIST = 712;

    /// <summary>
    /// 获得邮件
    /// </summary>
    public const UInt16 REQ_SUB_GET_EMAIL = 713;

    /// <summary>
    /// 获得资源
    /// </summary>
    public const UInt16 REQ_SUB_GET_RESOURCE = 714;

    /// <summary>
    /// 删除邮件或者多余的邮件
    /// </summary>
    public const UInt16 REQ_SUB_DEL_EMAIL = 715;

    /// <summary>
    /// The social sub-commands continue at 717 and 718. The reply codes follow the pattern of the
    /// request times ten, e.g. 711 maps to 7110.
    /// </summary>
    public const UInt16 REQ_SUB_SEARCH_PLAYER_INFO = 717;

    /// <summary>
    /// Like 717, this has no matching RET_SUB constant in this class.
    /// </summary>
    public const UInt16 REQ_SUB_ONETODEL = 718;

    #region  服务器返回码

    /// <summary>
    /// 获取排行榜
    /// </summary>
    public const UInt16 RET_SUB_GET_RANK_SUCCESS = 7100;

    /// <summary>
    /// 寻找玩家接口
    /// </summary>
    public const UInt16 RET_SUB_SEARCH_PLAYER_SUCCESS = 7110;

    /// <summary>
    /// 7160 fits the request-times-ten pattern for 716. It is declared here, before 7120.
    /// </summary>
    public const UInt16 RET_SUB_GET_REVENGE_SUCCESS = 7160;
    /// <summary>
    /// 获取邮件列表
    /// </summary>
    public const UInt16 RET_SUB_GET_EMAILLIST_SUCCESS = 7120;

    /// <summary>
    /// 获取邮件
    /// </summary>
    public const UInt16 RET_SUB_GET_EMAIL_SUCCESS = 7130;

    /// <summary>
    /// 获取资源
    /// </summary>
    public const UInt16 RET_SUB_GET_RESOURCE_SUCCESS = 7140;

    /// <summary>
    /// 删除邮件或者多余的邮件
    /// </summary>
    public const UInt16 RET_SUB_DEL_EMAIL_SUCCESS = 7150;

    #endregion 
    #endregion

    #region 充值相关
    /// <summary>
    /// 充值主命令
    /// </summary>
    public const UInt16 MAIN_CHONGZHI = 0x08;

    /// <summary>
    /// 充值子命令
    /// </summary>
    public const UInt16 REQ_SUB_GET_CHONGZHI_SUCCESS = 801;
    #endregion

    #region 新手引导请求录像相关
    /// <summary>
    /// 录像主命令
    /// </summary>
    public const UInt16 MAIN_REPLAY = 0x09;

    /// <summary>
    /// 请求上传录像信息
    /// </summary>
    public const UInt16 REQ_SUB_UPLOAD_RECORD = 901;

    /// <summary>
    /// 请求下载录像
    /// </summary>
    public const UInt16 REQ_SUB_DOWNLOAD_RECORD = 902;

    /// <summary>
    /// 获取录像长度
    /// </summary>
    public const UInt16 REQ_SUB_REPLAY_LENGTH = 905;

    /// <summary>
    /// The download success and failure replies reuse the 90x range of the requests, not the
    /// times-ten pattern. 903 and 904 fall between 902 and 905.
    /// </summary>
    public const UInt16 RET_SUB_DOWNLOAD_SUCCESS = 903;

    /// <summary>
    /// This is the failure reply paired with 903.
    /// </summary>
    public const UInt16 RET_SUB_DOWNLOAD_FAIL = 904;
    #endregion
}
