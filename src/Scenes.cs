using System.Collections.Generic;

/// <summary>
/// Screen ids are prefab path strings, and the tables below key on the string rather than the
/// field, so MapBox and Home, which share a path, share every entry. The tables are filled with
/// Add, so giving a new screen a path already used as a key in the same table throws when the class
/// is first used. In the head frame table every value is 1 except ArenaMatching, KuaFuBeginbattle
/// and KuaFuMingRenTangMain, which are 0, so a check by key alone treats those three like the rest.
/// TavernShop and JuXianZhuang carry the same summary but are separate screens with separate
/// entries.
/// </summary>
public class Scenes
{
	/// <summary>
	/// 空场景标识
	/// </summary>
	public static string None = "0";

	/// <summary>
	/// Not a screen: the layer that cards shown inside the 3D screens are drawn on.
	/// </summary>
	public static string CommonUi3d = "3DUI";

	/// <summary>
	/// 公司logo场景标识
	/// </summary>
	public static string CompanyLogo = "ScenePrefabs/Logo/CompanyLogo";

	/// <summary>
	/// This screen appears in none of the tables below, so it has no head frame, title, chat
	/// channel or music entry.
	/// </summary>
	public static string LoginUpdate = "ScenePrefabs/Login/LoginUpdateNew";

	/// <summary>
	/// 登录服务器列表
	/// </summary>
	public static string SelectServer = "ScenePrefabs/Login/SelectServer";

	/// <summary>
	/// 创建角色场景标识
	/// </summary>
	public static string RoleCreate = "ScenePrefabs/Login/RoleCreateNew";

	/// <summary>
	/// 卡牌编辑场景标识
	/// </summary>
	public static string Card = "ScenePrefabs/CardEdit/card";

	/// <summary>
	/// 卡槽场景标识
	/// </summary>
	public static string CardSlotCell = "ScenePrefabs/CardEdit/CardSlotCell";

	/// <summary>
	/// 滑动区域场景标识
	/// </summary>
	public static string SlideArea = "ScenePrefabs/slide_area";

	/// <summary>
	/// 主菜单场景标识
	/// </summary>
	public static string Home = "ScenePrefabs/Main/MainNew";

	/// <summary>
	/// 侧滑子菜单场景标识
	/// </summary>
	public static string Others = "ScenePrefabs/Main/Others";

	/// <summary>
	/// 活动
	/// </summary>
	public static string Activity = "ScenePrefabs/Promotion/Activity";

	/// <summary>
	/// 角色信息场景标识
	/// </summary>
	public static string PlayerInfo = "ScenePrefabs/PlayerInfo/PlayinfoNew";

	/// <summary>
	/// 背包场景标识
	/// </summary>
	public static string MapBox = "ScenePrefabs/Main/MainNew";

	/// <summary>
	/// 邮箱场景标识
	/// </summary>
	public static string MailBox = "ScenePrefabs/Mail/MailBox";

	/// <summary>
	/// 基业场景标识
	/// </summary>
	public static string MapChapter = "ScenePrefabs/map/MapChapters";

	/// <summary>
	/// 选关场景标识
	/// </summary>
	public static string SelectLevel = "ScenePrefabs/SelectLevel/SelectLevel";

	/// <summary>
	/// 选关房对话框
	/// </summary>
	public static string SelectLevelDialog = "ScenePrefabs/SelectLevel/SelectLevelDialog";

	/// <summary>
	/// 卡牌编辑场景
	/// </summary>
	public static string CardGroupEdit = "ScenePrefabs/CardEdit/CardGroupEdit";

	/// <summary>
	/// 卡牌强化场景
	/// </summary>
	public static string CardEnhanced = "ScenePrefabs/cardEnhanced/CardEnhanced";

	/// <summary>
	/// 图鉴场景
	/// </summary>
	public static string CardHandBook = "ScenePrefabs/cardHandBook/CardHandBookNew";

	/// <summary>
	/// 常驻场景
	/// </summary>
	public static string PermanentScene = "ScenePrefabs/Common_permanent_scene";

	/// <summary>
	/// 系统菜单
	/// </summary>
	public static string SystemSetting = "ScenePrefabs/option/MenuNew";

	/// <summary>
	/// 充值到帮页面
	/// </summary>
	public static string ReChargeDaobi = "ScenePrefabs/option/ReChargeDaobi";

	/// <summary>
	/// 商店
	/// </summary>
	public static string Shop = "ScenePrefabs/shop/ShopNew";

	/// <summary>
	/// 商店商品条目
	/// </summary>
	public static string Goods = "ScenePrefabs/shop/ShopItemNew";

	/// <summary>
	/// 新手指引面板
	/// </summary>
	public static string Guide = "ScenePrefabs/guide/Guide";

	/// <summary>
	/// 阵营
	/// </summary>
	public static string ZhengLiang = "ScenePrefabs/ZhenLiang/ZhengLiangNew";

	/// <summary>
	/// 升级界面
	/// </summary>
	public static string LevelUpLayer = "ScenePrefabs/LevelUpLayer/LevelUpNew";

	/// <summary>
	/// 招将界面
	/// </summary>
	public static string BonusCard = "ScenePrefabs/BonusCard/Prefab/BonusCard";

	/// <summary>
	/// 滚动公告
	/// </summary>
	public static string Rollbg = "ScenePrefabs/rollbg/rollbg";

	/// <summary>
	/// 限时招募
	/// </summary>
	public static string Promotions = "ScenePrefabs/Promotion/PromotionNew";

	/// <summary>
	/// 登录奖励
	/// </summary>
	public static string DailyAward = "ScenePrefabs/LoginAward/LoginAwardDialogNew";

	/// <summary>
	/// 四选一
	/// </summary>
	public static string SelectFour = "ScenePrefabs/login/SelectFourNew";

	/// <summary>
	/// 排行榜
	/// </summary>
	public static string Rank = "ScenePrefabs/Rank/RankNew";

	/// <summary>
	/// 任务
	/// </summary>
	public static string Task = "ScenePrefabs/Task/TaskNew";

	/// <summary>
	/// 等待
	/// </summary>
	public static string LoadingClientScene = "ScenePrefabs/loading/LoadingClientSceneNew";

	/// <summary>
	/// 封地
	/// </summary>
	public static string Fief = "ScenePrefabs/Fief/Fief";

	/// <summary>
	/// 帐号服登陆
	/// </summary>
	public static string LogonQuick = "ScenePrefabs/logon/LogonQuick";

	/// <summary>
	/// 合成
	/// </summary>
	public static string Compound = "ScenePrefabs/Compound/Compound";

	/// <summary>
	/// 藏宝
	/// </summary>
	public static string Mystery = "ScenePrefabs/Mystery/Mystery";

	/// <summary>
	/// VIP页面
	/// </summary>
	public static string VIP = "ScenePrefabs/vip/VipDialog";

	/// <summary>
	/// 竞技
	/// </summary>
	public static string Jingji = "ScenePrefabs/Jingji/JingjiScene";

	/// <summary>
	/// 背包
	/// </summary>
	public static string Bag = "ScenePrefabs/TipsBag/Bag";

	/// <summary>
	/// 礼包
	/// </summary>
	public static string LevelPacks = "ScenePrefabs/LevelGift/LevelPacks";

	/// <summary>
	/// 阵法
	/// </summary>
	public static string Formation = "ScenePrefabs/Formation/Formation";

	/// <summary>
	/// 阵营
	/// </summary>
	public static string Camp = "ScenePrefabs/Camp/Camp";

	/// <summary>
	/// 成长礼
	/// </summary>
	public static string FirstRechangeUI = "ScenePrefabs/shop/Recharge";

	/// <summary>
	/// 签到
	/// </summary>
	public static string SignInBonus = "ScenePrefabs/Promotion/SignInBonus";

	/// <summary>
	/// 军师
	/// </summary>
	public static string JunShi = "ScenePrefabs/Promotion/JinNang";

	/// <summary>
	/// 社团
	/// </summary>
	public static string TipTask = "ScenePrefabs/TipTask/Task";

	/// <summary>
	/// 凤谛
	/// </summary>
	public static string FengDi = "ScenePrefabs/Fengdi/FengDi";

	/// <summary>
	/// 军备
	/// </summary>
	public static string Armory = "ScenePrefabs/Fengdi/Armory";

	/// <summary>
	/// 勋位
	/// </summary>
	public static string OrdInfo = "ScenePrefabs/Fengdi/Ordinfo";

	/// <summary>
	/// 布署
	/// </summary>
	public static string Deploy = "ScenePrefabs/Fengdi/Deploy";

	/// <summary>
	/// 聚贤庄
	/// </summary>
	public static string JuXianZhuang = "ScenePrefabs/Fengdi/HeroScence";

	/// <summary>
	/// 聚贤庄
	/// </summary>
	public static string TavernShop = "ScenePrefabs/shop/TavernShop";

	/// <summary>
	/// 无尽模式场景
	/// </summary>
	public static string EndLessSetCard = "ScenePrefabs/EndLess-New/endLess_SetCard_new";

	/// <summary>
	/// 无尽模式今日排行
	/// </summary>
	public static string EndLessTodayRank = "ScenePrefabs/EndLess-New/TodayRank";

	/// <summary>
	/// 竞技场
	/// </summary>
	public static string ArenaMain = "ScenePrefabs/Arena/ArenaMain";

	/// <summary>
	/// 竞技场排行榜
	/// </summary>
	public static string ArenaRankInfo = "ScenePrefabs/Arena/ArenaRankInfo";

	/// <summary>
	/// 竞技场匹配场景
	/// </summary>
	public static string ArenaMatching = "ScenePrefabs/Arena/ArenaMatching";

	/// <summary>
	/// 竞技场战斗记录
	/// </summary>
	public static string ArenaBattleLog = "ScenePrefabs/Arena/ArenabattleLog";
	
	/// <summary>
    /// 竞技场复仇界面
    /// </summary>
	public static string ArenaRevenge = "ScenePrefabs/Arena/ArenaRevenge";

	/// <summary>
	/// 竞技场商店
	/// </summary>
	public static string ArenaShop = "ScenePrefabs/Arena/ArenaShop";

	/// <summary>
	/// 势力界面
	/// </summary>
	public static string ShiLiMain = "ScenePrefabs/ShiLi/ShiLiMain";

	/// <summary>
	/// 势力管理员界面
	/// </summary>
	public static string ShiLiManage = "ScenePrefabs/ShiLi/ShiLiManage";

	/// <summary>
	/// 势力编辑掉线组
	/// </summary>
	public static string ShiLiCardGroupEdit = "ScenePrefabs/ShiLi/ShiLiCardGroupEdit";

	/// <summary>
	/// 势力驰援好友
	/// </summary>
	public static string ShiLiSupportFriends = "ScenePrefabs/ShiLi/ShiLiSupportFriends";

	/// <summary>
	/// 势力中选择讨伐成员
	/// </summary>
	public static string ChooseTaoFaMember = "ScenePrefabs/ShiLi/ShiLiXD_ChooseTaoFaMember";

	/// <summary>
	/// 战报列表界面
	/// </summary>
	public static string ReplayList = "ScenePrefabs/Replay/ReplayList";

	/// <summary>
	/// 跨服界面
	/// </summary>
	public static string KuaFumain = "ScenePrefabs/KuaFu/KuaFuMain";

	/// <summary>
	/// 跨服选将界面
	/// </summary>
	public static string KuaFuChooseCards = "ScenePrefabs/KuaFu/KuaFu_SelectCards";

	/// <summary>
	/// 跨服组队界面
	/// </summary>
	public static string KuaFuCardGroupEdit = "ScenePrefabs/KuaFu/KuaFuCardGroupEdit";

	/// <summary>
	/// 跨服分组界面
	/// </summary>
	public static string KuaFuFenzu = "ScenePrefabs/KuaFu/KuaFu_Fenzu";

	/// <summary>
	/// 跨服分组界面
	/// </summary>
	public static string KuaFuJueSaiFenzu = "ScenePrefabs/KuaFu/KuaFu_JueSaiFenzu";

	/// <summary>
	/// 跨服开战界面
	/// </summary>
	public static string KuaFuBeginbattle = "ScenePrefabs/KuaFu/kuafu_KaiZhan";

	/// <summary>
	/// 跨服赛况界面
	/// </summary>
	public static string KuaFuSaiKuang = "ScenePrefabs/KuaFu/KuaFu_SaiKuang";

	/// <summary>
	/// 跨服决赛赛况界面
	/// </summary>
	public static string KuaFuJueSaiSaiKuang = "ScenePrefabs/KuaFu/KuaFu_JueSaiSaiKuang";

	/// <summary>
	/// 跨服明人堂说明界面
	/// </summary>
	public static string KuaFuMingRenTangDesc = "ScenePrefabs/KuaFu/KuaFu_MRTDesc";

	/// <summary>
	/// 跨服明人堂冠军数据界面
	/// </summary>
	public static string KuaFuMingRenTangGuanJunDesc = "ScenePrefabs/KuaFu/kuafu_MRTGuanJunData";

	/// <summary>
	/// 跨服明人堂主界面
	/// </summary>
	public static string KuaFuMingRenTangMain = "ScenePrefabs/KuaFu/KuaFu_MRTMain";

	/// <summary>
	/// 装备锻造界面
	/// </summary>
	public static string EquipmentSmithy = "ScenePrefabs/Equipment/EquipmentSmithy";

	/// <summary>
	/// 好友界面
	/// </summary>
	public static string Friends = "ScenePrefabs/Friends/Friends";

	/// <summary>
	/// 需要显示头像框的共用场景
	/// </summary>
	public static Dictionary<string, int> dicScenesShowHeadFrameCommon = new Dictionary<string, int> {
		{SelectLevel,			1},//选关界面
		{CardGroupEdit,			1},//卡牌编辑界面
		{CardEnhanced,			1},//卡牌强化界面
		{Promotions,			1},//限时招募界面
		{Shop,					1},//商城
		{SystemSetting,			1},//系统菜单界面
		{ZhengLiang,			1},//阵亮界面
		{Rank,					1},//排行榜
		{Task,					1},//任务
		{PlayerInfo,			1},//玩家玩家
		{MailBox,				1},//邮箱界面
		{MapChapter,			1},//基业界面
		{Fief,					1},//封地
		{Compound,				1},//合成
		{Mystery,				1},//藏宝
		{Activity,				1},//活动界面
		{VIP,					1},//VIP界面
		{Jingji,				1},//竞技界面
		{Bag,					1},//背包
		{LevelPacks,			1},//等级礼包界面
		{Formation,				1},//阵法研究界面
		{Camp,					1},//阵营到达界面
		{FirstRechangeUI,		1},//首冲界面
		{SignInBonus,			1},//签到
		{JunShi,				1},//军师界面
		{TipTask,				1},//社团界面
		{TavernShop,			1}, //聚贤庄
		{OrdInfo,				1}, //勋位
		{Deploy,				1}, //布署
		{Armory,				1}, //军备
		{JuXianZhuang,			1},//聚贤壮
		{FengDi,				1},//凤谛
		{EndLessSetCard,		1},//无尽模式卡牌编辑界面
		{EndLessTodayRank,		1},//无尽模式今日排行
		{ArenaMain,				1},//竞技场
		{ArenaRankInfo,			1},//竞技场排行榜
		{ArenaMatching,			0},//竞技场匹配界面
		{ArenaBattleLog,		1},//竞技场战斗记录界面
		{ArenaRevenge,			1},//竞技场对战选择界面
		{ArenaShop,				1},//竞技场商店界面
		{ShiLiMain,				1},//势力界面
		{ShiLiManage,			1},//势力管理界面
		{ShiLiCardGroupEdit,	1},//势力编辑投放组
		{ShiLiSupportFriends,	1},//势力驰援好友
		{ChooseTaoFaMember,		1},//势力中选择讨伐成员
		{ReplayList,			1},//战报列表界面
		{KuaFumain,				1},//跨服界面
		{KuaFuChooseCards,		1},//跨服选将界面
		{KuaFuCardGroupEdit,	1},//跨服选组界面
		{KuaFuFenzu,           	1},//跨服分区
		{KuaFuJueSaiFenzu,      1},//跨服淘汰赛分组
		{KuaFuSaiKuang,         1},//跨服赛况界面
		{KuaFuBeginbattle,      0},//跨服开战界面
		{KuaFuJueSaiSaiKuang,   1},//跨服决赛赛况界面
		{KuaFuMingRenTangDesc,  1},//跨服明人堂说明界面
		{KuaFuMingRenTangGuanJunDesc,  1},//跨服明人堂冠军数据界面
		{KuaFuMingRenTangMain,  0},//跨服明人堂主界面
		{EquipmentSmithy,       1},//装备锻造界面
		{Friends,               1},//好友界面
	};

	/// <summary>
	/// Stays null until dicSceneNames is first read while titles are available; after that the same
	/// map is returned.
	/// </summary>
	static Dictionary<string, string> _dicSceneNames = null;

	/// <summary>
	/// Null while the first title string is not valid, so callers must check for null. The titles
	/// are read once when the map is built and kept, so later reads return the texts from that
	/// moment.
	/// </summary>
	public static Dictionary<string, string> dicSceneNames
	{
		get {
			string str;
			// The first title is looked up with false only as a readiness check; the entries
			// themselves are looked up with true.
			str = Strings._ (Strings.ScenesTitles [0], false);
			if (Strings.IsValideString (str)) {
				//显示在顶部的场景名
				if (Scenes._dicSceneNames == null) {
					// Building needs ScenesTitles indexes 0 to 35 to exist. ChooseTaoFaMember
					// reuses index 34, so it shows the same title as ShiLiMain.
					// ShiLiSupportFriends, ReplayList, EquipmentSmithy and Friends take their
					// titles from separate strings, and ShiLiCardGroupEdit and the KuaFu screens
					// get no entry.
					Scenes._dicSceneNames = new Dictionary<string, string>
				    {
						{CardEnhanced,		Strings._(Strings.ScenesTitles[0], true)},
						{Shop,				Strings._(Strings.ScenesTitles[1], true)},
						{Mystery,			Strings._(Strings.ScenesTitles[2], true)},
						{Compound,			Strings._(Strings.ScenesTitles[3], true)},
						{Rank,				Strings._(Strings.ScenesTitles[4], true)},
						{Jingji,			Strings._(Strings.ScenesTitles[5], true)},
						{Fief,				Strings._(Strings.ScenesTitles[6], true)},
						{SystemSetting,		Strings._(Strings.ScenesTitles[7], true)},
						{MailBox,			Strings._(Strings.ScenesTitles[8], true)},
						{LevelPacks,		Strings._(Strings.ScenesTitles[9], true)},
						{Activity,			Strings._(Strings.ScenesTitles[10], true)},
						{VIP,				Strings._(Strings.ScenesTitles[11], true)},
						{Bag,				Strings._(Strings.ScenesTitles[12], true)},
						{Task,				Strings._(Strings.ScenesTitles[13], true)},
						{Formation,			Strings._(Strings.ScenesTitles[14], true)},
						{Camp,				Strings._(Strings.ScenesTitles[15], true)},
						{FirstRechangeUI,	Strings._(Strings.ScenesTitles[16], true)},
						{SignInBonus,		Strings._(Strings.ScenesTitles[17], true)},
						{JunShi,			Strings._(Strings.ScenesTitles[18], true)},
						{TipTask,			Strings._(Strings.ScenesTitles[19], true)},
						{TavernShop,		Strings._(Strings.ScenesTitles[20], true)},
						{OrdInfo,			Strings._(Strings.ScenesTitles[21], true)},
						{Deploy,			Strings._(Strings.ScenesTitles[22], true)},
						{Armory,			Strings._(Strings.ScenesTitles[23], true)},
						{JuXianZhuang,		Strings._(Strings.ScenesTitles[24], true)},
						{FengDi,			Strings._(Strings.ScenesTitles[25], true)},
						{EndLessSetCard,	Strings._(Strings.ScenesTitles[26], true)},//无尽界面名称
						{EndLessTodayRank,	Strings._(Strings.ScenesTitles[27], true)},//无尽今日排行
						{ArenaMain,			Strings._(Strings.ScenesTitles[28], true)},//竞技场名称
						{ArenaRankInfo,		Strings._(Strings.ScenesTitles[29], true)},//竞技场排行
						{ArenaMatching,		Strings._(Strings.ScenesTitles[30], true)},//竞技场匹配
						{ArenaBattleLog,	Strings._(Strings.ScenesTitles[31], true)},//竞技场战斗记录
						{ArenaRevenge,		Strings._(Strings.ScenesTitles[32], true)},//竞技场复仇
						{ArenaShop,			Strings._(Strings.ScenesTitles[33], true)},//竞技场商店
						{ShiLiMain,			Strings._(Strings.ScenesTitles[34], true)},//势力界面
						{ShiLiManage,		Strings._(Strings.ScenesTitles[35], true)},//势力管理员界面
						{ShiLiSupportFriends,Strings._(Strings.SceneShiLiSupportFriends, true)},//势力驰援好友
						{ChooseTaoFaMember,	Strings._(Strings.ScenesTitles[34], true)},//势力选择讨伐成员
						{ReplayList,		Strings._(Strings.ReplayTitle, true)},//战报列表界面
						{EquipmentSmithy,	Strings._(Strings.Smithy, true)},//装备锻造界面
						{Friends, Strings._(Strings.Friends, true)},
				    };
				}

				return Scenes._dicSceneNames;
			}
			// Nothing is cached on this path, so the next read checks again and builds the map
			// once the titles are ready.
			return null;
		}
	}

	/// <summary>
	/// Stays null until dicSceneChatType is first read while titles are available; after that the
	/// same map is returned.
	/// </summary>
	static Dictionary<string, ChatMessageType> _dicSceneChatType = null;

	/// <summary>
	/// Gated by the same title check as dicSceneNames although its entries use no strings, so it is
	/// also null until titles are ready.
	/// </summary>
	public static Dictionary<string, ChatMessageType> dicSceneChatType
	{
		get {
			string str;
			str = Strings._ (Strings.ScenesTitles [0], false);
			if (Strings.IsValideString (str)) {
				//场景下打开的世界聊天
				if (Scenes._dicSceneChatType == null) {
					// ShiLiMain opens the world channel while the other ShiLi screens open the
					// ShiLi channel; screens not listed have no entry.
					Scenes._dicSceneChatType = new Dictionary<string, ChatMessageType>
				    {
						{ShiLiMain,             ChatMessageType.WorldMessge},//势力
						{ShiLiManage,           ChatMessageType.ShiLiMessage},//势力管理界面
						{ShiLiSupportFriends,   ChatMessageType.ShiLiMessage},//势力驰援好友				
						{ShiLiCardGroupEdit,    ChatMessageType.ShiLiMessage},//势力组队界面
						{ChooseTaoFaMember,     ChatMessageType.ShiLiMessage},//势力中选择讨伐成员
						{JuXianZhuang,          ChatMessageType.WorldMessge},//聚贤庄
						{KuaFumain,				ChatMessageType.WorldMessge},//跨服界面
						{KuaFuFenzu,			ChatMessageType.WorldMessge},//跨服分区
						{KuaFuJueSaiFenzu,      ChatMessageType.WorldMessge},//跨服淘汰赛分区
						{KuaFuSaiKuang,         ChatMessageType.WorldMessge},//跨服赛况界面
						{KuaFuJueSaiSaiKuang,   ChatMessageType.WorldMessge},//跨服淘汰赛赛况界面
				    };
				}

				return Scenes._dicSceneChatType;
			}
			// Nothing is cached on this path, so a later read builds the map once the titles are
			// ready.
			return null;
		}
	}

	/// <summary>
	/// 需要带缩放动画的面板
	/// </summary>
	public static List<string> listSceneWithScaleAnim = new List<string>{
		
	};

	/// <summary>
	/// 不显示LingQuRoll界面的场景
	/// </summary>
	public static List<string> listScenesHideRollNotice = new List<string>{
		LoadingClientScene,
		LogonQuick,
	};

	/// <summary>
	/// Values are music names; MapChapter, LoadingClientScene and LogonQuick share one track, and
	/// screens not listed have no entry.
	/// </summary>
	public static Dictionary<string, string> dicSceneBackMusic = new Dictionary<string, string>{
		{Home, "bgmusic_ui"},//主界面
		{FengDi, "非战斗音乐"},//凤谛
		{MapChapter, "登陆"},//大地图
		{LoadingClientScene, "登陆"},//加载界面
		{LogonQuick, "登陆"},//账号服登陆界面
		
	};
}
