/*
 * Collects the game's shared constants: data-table file names, local folder names, collider,
 * prefab, layer and effect name strings, numeric passive-skill and feature-opening ids, and model
 * and material resource paths. A few static members add behaviour on top of these values. Storage
 * paths are resolved per platform through Unity's Application class. A rarity-to-sprite-name table
 * is built on first use and then reused. A central server address is picked from a version string,
 * unless CenterUrl has already been given a value. The rarity cache and CenterUrl are the only
 * mutable state the methods read.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// All members are static. The const values are compiled into every place that reads them, so
/// changing one needs a rebuild of the code that uses it. The static fields, by contrast, can be
/// reassigned while the game runs.
/// </summary>
public static class DataDef{
	/// <summary>
	/// Each folder name has a slash at both ends. It can therefore sit between a root such as
	/// PersistStreamAssetsPath and a file name without any extra separator.
	/// </summary>
	public const string PATH_COMMON_JSONS = "/jsons/";
	public const string PATH_COMMON_IMAGES = "/images/";
	public const string PATH_COMMON_COOKIES = "/LocalData/";
	public const string PATH_COMMON_REPLAY = "/replays/";

	/// <summary>
	/// These are bare file names with no folder part. Each must match the data file's name exactly,
	/// spelling included, because nothing here adjusts them.
	/// </summary>
	public const string FILENAME_RESOURCES_INFO = "resources_info.json";
	public const string FILENAME_YUANFEN = "yuanfen.json";
	public const string FILENAME_MONSTER_POOL_FIEF = "monster_pool_fief.json";
	public const string FILENAME_CARD = "card.json";
	public const string FILENAME_MONSTER_POOL_ZHENGZHAN = "monster_pool_zhengzhan.json";
	public const string FILENAME_MONSTER_ENVIR_ZHENGZHAN = "monster_envir_zhengzhan.json";
	public const string FILENAME_MONSTER_POOL_COPY = "monster_pool_copy.json";
	public const string FILENAME_MONSTER_ENVIR_COPY = "monster_envir_copy.json";
	public const string FILENAME_MONSTER_ENVIR_FIEF = "monster_envir_fief.json";
	public const string FILENAME_BATTLE_EVENT_ENVIR = "battle_event_envir.json";
	public const string FILENAME_BATTLE_EVENT_POOL = "battle_event_pool.json";
	public const string FILENAME_ARMY_KIND = "army_kind.json";
	public const string FILENAME_ARMY_ATTRI = "army_attribute.json";

	public const string FILENAME_PASSIVE_SKILL = "passive_skill.json";
	public const string FILENAME_PASSIVE_SKILL_STRENGTH = "passive_skill_strength.json";

	public const string FILENAME_CHAPTER_BONUS = "chapter_bonus.json";
	public const string FILENAME_CHAPTER_LEVEL = "chapter_level.json";
	public const string FILENAME_CHAPTER_COPY = "chapter_copy.json";
	public const string FILENAME_REEL_CHAPTER = "reel_chapter.json";
	public const string FILENAME_COPY_REEL_CHAPTER = "copy_reel_chapter.json";
	public const string FILENAME_REWARD = "reward.json";
	public const string FILENAME_SKILL_STRENGTH = "skill_strength.json";

	public const string FILENAME_LOGON_SERVER = "logon_server.json";
    public const string FILENAME_VERSION = "version.json";
	public const string FILENAME_UPDATE_CONFIG =  "update_control.json";
	//新卡包
	public const string FILENAME_CARD_PACKAGE = "card_package.json";
	//活动
	public const string FILENAME_ACTIVITY = "activity.json";
	public const string FILENAME_NAMES = "names.json";
	public const string FILENAME_NAMES_SHILI = "names_shili.json";
	
	public const string FILENAME_CONFIG = "config.json";
	public const string FILENAME_OFF_STRING = "off_string.json";
	public const string FILENAME_LV_OPEN = "t_lv_open.json";
	public const string FILENAME_LEVELS = "levels.json";
	public const string FILENAME_ENDLESS_LEVEL = "endless_level.json";
	public const string FILENAME_BATTLE_ENVIR = "battle_environment.json";
	public const string FILENAME_LEVEL_ENVIRS = "level_envirs.json";
	public const string FILENAME_COPY_ENVIRS = "copy_envirs.json";
	public const string FILENAME_COPY = "copy.json";
	public const string FILENAME_COPY_CHAPTER = "copy_chapter.json";
	public const string FILENAME_BATTLE_CHAPTER = "battle_chapter.json";
	public const string FILENAME_SKILL = "skill.json";
	public const string FILENAME_SKILL_AFFECT = "skill_affect.json";
	public const string FILENAME_EFFECT_PATH = "effect_path.json";
	
	public const string FILENAME_SOUND_PATH = "sound_path.json";
	
	public const string FILENAME_HANGUP = "hangup.json";
	public const string FILENAME_BATTLE_CARD = "battle_card.json";
	public const string FILENAME_DEBRIS = "debris.json";
	public const string FILENAME_VIOLESOUL_PRICE = "mystery_card_lib.json";
	public const string FILENAME_VIP = "vip.json";
	//新增vip礼包
	public const string FILENAME_VIP_PACKAGE = "vip_package.json";

	public const string FILENAME_PRIVILEGE_VALUE ="privilege_value.json";
	public const string FILENAME_VIP_PRIVILEGE = "vip_privilege.json";
	
	public const string FILENAME_FIRST_RECHARGE_REWARD = "first_recharge_reward.json";
	//军团成长
	public const string FILENAME_GROW = "grow.json";
	public const string FILENAME_HELP = "help.json";
	public const string FILENAME_ARMY_RESTRAIN = "army_restrain.json";
	public const string FILENAME_CAMP_ADDITION = "camp_addition.json";
	public const string FILENAME_LANGUAGE = "string_language.json";
	public const string FILENAME_ZHIYUAN_AWARDS = "zhiyuan_award.json";
	public const string FILENAME_ENVIR_JINNANG = "battle_envir_jinnang.json";
	public const string FILENAME_CARD_JUEXING = "card_juexing.json";
	public const string FILENAME_EXCHANGE_RATE = "exchange_rate.json";
	public const string FILENAME_REPLACELNUAGE = "replace_string.json";
	public const string FILENAME_EQUIPMENT = "equipment.json";//装备
	public const string FILENAME_EQUIPMENTRARITY = "equipment_rarity.json";//装备品质
	public const string FILENAME_EQUIPMENTTYPE="equipment_type.json";//装备种类（图片名字）
	public const string FILENAME_EQUIPMENTREBIRTHCOST= "equipment_rebrith_cost.json";//装备转世消耗
	public const string FILENAME_EQUIPMENTDEVELOPCOST="equipment_strengthen_cost.json";//装备培养消耗
	public const string FILENAME_EQUIPMENTUPINFO="equipment_max_str_juexing.json";//装备属性上限
	public const string FILANAME_EQUIPMENTJUEXINGCOST= "equipment_juexing_cost.json";//装备觉醒
	public const string FILENAME_EQUIPDEBRISINFO="equipment_debris_num_need.json";//装备碎片
	public const string FILENAME_EQUIPFIGHTINFO="equipment_fight.json";//装备战力
	public const string FILENAME_EQUIPMELTRESOURCE="equipment_melt.json";//分解资源
	public const string FILENAME_EQUIPHANGUPCAMPADD= "hungupcampadd.json";//挂机装备阵营加成
	public const string FILENAME_EQUIPREBIRTHCOSTINFOTYPE= "equipment_rebrith_resource_type.json";//装备转世消耗对应的类型

	public const int kPcidOffset = 100000000;
	
	public const int kMaxLv = 90;
	public const int kMaxSkLv = 90;
	public const int kMaxPassiveSkLv = 10;
	public const int kMaxRebirthTimes = 4;

	/// <summary>
	/// 65535 is 0xFFFF, the largest unsigned 16-bit value.
	/// </summary>
	public const int kTagWinKillAll = 65535;
	public const char kCharMiss = 'm';
	public const char kCharCrit = 'c';

	public const string kColliderDevelop = "develop_collider";
	public const string kColliderRefreshSkill = "refreshskill_collider";
	public const string kColliderRebirth = "rebirth_collider";
	
	public const string kDevelopCard = "develop_card";
	public const string kRebirthCard1 = "rebirth_card1";
	public const string kRebirthCard2 = "rebirth_card2";
	public const string kRebirthCard3 = "rebirth_card3";

	//运营系列拖卡功能
	public const string kDragCardCollider = "DragCardCollider";


	public const string kColliderGroup = "group_collider";
	public const string kColliderEndlessSlot = "slotCollider";
	//跨服
	public const string kColliderShiLiGroup = "shiliGroup_collider";
	//跨服排行榜阵容箱子
	public const string kColliderKfGroupcard = "kuafuGroup_collider";
	//跨服支援好友
	public const string kColliderShiLiSupportFriends = "shiliSuFrients_colloder";


	public const string kGroupCard = "group_card";
	public const string kShiLiGroupCard = "shiliGroup_card";
	public const string kShiLiSupportFriendsCard = "shiliSupportFriends_card";
	public const string kCanZhanCard = "cardCanZhan";
	public const string kKuaFuGroupCard = "kuafuGroup_card";

	public const string kPrefabNameCardsSlideBar = "CardsSlideBar";
	public const string kPrefabNameMeltSlideBar = "MeltSlideBar";

	public const string kColliderMeltContainer = "MeltSlideContaner";

	public const string KprefabNameKFChoosedCardsBar = "KfChoosedSlidebar";
	public const string kColliderKFChoosedCardContainer = "KFChoosedCardsbarContaner";

	/// <summary>
	/// Unity appends "(Clone)" to the name of an object created with Instantiate. These two strings
	/// therefore match a spawned instance's name, not the prefab's own name.
	/// </summary>
	public const string kKFChoosedBarScript = "KuaFu_SelectCards(Clone)";
	public const string kShiLiSupportOtherBarScript = "ShiLiSupportFriends(Clone)";

	public const string KprefabNameEndLessSetCardSlot = "EndLess_CardSlots";
	
	public const string KYauanJun = "YauanJun";
	public const string KCardGroup = "CardGroup";
	public const string kShiliCardGroup = "ShiliCardGroup";
	public const string kKuaFuCardGroup = "KuaFuCardGroup";

	/// <summary>
	/// These layer names are looked up by name. Each must match a layer defined in the project
	/// settings character for character.
	/// </summary>
	public const string kLayerDefault = "Default";
	public const string kLayer3DUI = "3DUI";
	public const string kLayerEffect = "Effect";
	public const string kLayer3dEffect = "3dEffect";
	public const string kLayerTop = "Top";
	public const string kLayerBattleMapLayer = "BattleMapLayer";
	public const string kLayerBattleLoading = "BattleLoading";
	public const string kBeAtkedCollider = "BeAtkedCollider";

	public const string kLayerGuide = "Guide";
	public const string kLayerGuide3D = "Guide3D";

	public const string kBattleCardCollider = "BattleCardCollider";
	

	//配置
	public const string kConfigKey_PurchaseLiangcao = "purchase_liangcao";

	//被动技能
	public const int kPSAddHP = 214300;
	/// <summary>
	/// These are plain numeric ids. Each has its own value, so two skills never share an id.
	/// </summary>
	public const int kPSAddForce = 214100;
	public const int kPSAddIntell = 214200;
	public const int kPSSubCommonAttakedOfBow = 21400;
	public const int kPSSubCommonAttakedOfRide = 21100;
	public const int kPSSubCommonAttakedOfSpear = 21300;
	public const int kPSSubCommonAttakedOfShield = 21200;
	public const int kPSAddPercentCommonAttakToBow = 22400;
	public const int kPSAddPercentCommonAttakToRide = 22100;
	public const int kPSAddPercentCommonAttakToSpear = 22300;
	public const int kPSAddPercentCommonAttakToShield = 22200;
	public const int kPSMaxInjuredOfCommonAttack = 23000;
	public const int kPSMaxInjuredOfSkillAttack = 27000;
	public const int kPSProbOfImmune = 24000;
	public const int kPSSubPercentSkillAttacked = 25000;
	public const int kPSSubSkillAttacked = 26000;
	public const int kPSProbOfBeatBackCommonAttackInRange = 28000;
	public const int kPSProbOfBeatBackCommonAttackContinuousHurt = 29000;
	public const int kPSProbOfBeatBackSkillAttack = 210000;
	public const int kPSRebirthRestoreHP = 211000;
	public const int kPSSelfDestruction = 212000;
	public const int kPSShareInjured = 213000;

	//功能开放
	public const int kLvOpenPrepare = 5;
	/// <summary>
	/// The values are not listed in ascending order: kLvOpenCard2 (6) comes after kLvOpenRetreat
	/// (33). All of them are distinct, and kOpenYuhl and kOpenNhlx, at 10000 and 10001, lie far
	/// above the rest.
	/// </summary>
	public const int kLvOpenShop = 7;
	public const int kLvOpenElite = 9;
	public const int kLvOpenDevelop = 10;
	public const int kLvOpenRebirth = 11;
	public const int kLvOpenUpSkill = 12;
	public const int kLvOpenFujiang = 13;
	public const int kLvOpenMelt = 14;
	public const int kLvOpenFief = 15;
	public const int kLvOpenRaven = 16;
	public const int kLvOpenEndless = 23;
	public const int kLvOpenRefreshSkill = 24;
	public const int kBattleOpenBattleX2 = 25;
	public const int kBattleOpenBattleAuto = 26;
	public const int kBattleOpenJinnang = 28;
	public const int kLvOpenJingji = 29;
	public const int kLvOpenSweep = 30;
	public const int kLvOpenHangup = 31;
	public const int kLvOpenBingying = 32;
	public const int kLvOpenRetreat = 33;
	public const int kLvOpenCard2 = 6;
	public const int kLvOpenCard3 = 8;
	public const int kLvOpenCard4 = 22;
	public const int kLvOpenCard5 = 27;
	public const int kLvOpenCopy = 17;
	public const int kOpenYuhl = 10000;
	public const int kOpenNhlx = 10001;
	public const int kLvOpenArena = 34;
	public const int kLvOpenShiLi = 35;
	public const int kLvOpenRank = 36;
	public const int kLvOpenMystery = 37;
	public const int kLvOpenArmyGrade2 = 38;
	public const int kLvOpenArmyGrade3 = 39;
	public const int kLvOpenArmyGrade4 = 40;
	public const int kLvOpenKuaFu = 41;
	public const int kLvOpenEquip = 42;
	public const int kLvopenFujiangCanJun = 43;

	/// <summary>
	/// Unlike the consts around it, these two are static fields, so code elsewhere can replace them
	/// at runtime.
	/// </summary>
	public static string kTextureTagFace = "CardFace";
	public static string kNullEffect = "BuildOut/Art/Effect/NullEffect";

	//场景内模型Prefab路径
	public const string modelRolePath = "BuildOut/ModelPrefabs/BattleCharacters/model_role/";
	/// <summary>
	/// Each model and material path ends in a slash, so it serves as a prefix that a name is
	/// appended to. The model paths start with "BuildOut/" and the material paths do not, so the
	/// two sets are rooted differently.
	/// </summary>
	public const string modelWeaponPath = "BuildOut/ModelPrefabs/BattleCharacters/model_weapon/";
	public const string modelHorsePath = "BuildOut/ModelPrefabs/BattleCharacters/model_horse/";
	
	public const string matRolePath = "BattleCharacters/mat_role/";
	public const string matWeaponPath = "BattleCharacters/mat_weapon/";
	public const string matHorsePath = "BattleCharacters/mat_horse/";

	public const string modelPawnPath = "BuildOut/ModelPrefabs/BattleCharactersPawn/";
	public const string matPawnPath = "BattleCharactersPawn/";

	public const string kShaderNameRender = "Effect/Unlit/TransparentCullOff";

	/// <summary>
	/// These are mutable statics. Their values 3 and 4 are keys in getRarityHash, where they give
	/// "public_shsf_p" and "public_shsf_o".
	/// </summary>
	public static int rarityPurple = 3;
	public static int rarityYellow = 4;

	/// <summary>
	/// The two arrays use the same index order, 0 crossbow, 1 cavalry and 2 infantry. One index
	/// picks the matching icon from either array. The arrays are public and their elements can be
	/// reassigned.
	/// </summary>
	public static string[] kImgArmyKindIconsYellow = {"public_shsf_crossbow", "public_shsf_cavalry", "public_shsf_infantry"};
	public static string[] kImgArmyKindIconsWhite = {"public_card_crossbow",  "public_card_cavalry", "public_card_infantry"};

	/// <summary>
	/// This stays null until the first getRarityHash call fills it. After that the same instance is
	/// handed out every time.
	/// </summary>
	private static Hashtable rarityHash = null;

	public static int CardInfoCommonAddDepth = 500;
	public static string kEndingZhiyuan = "#flag_zy#";

	//万能碎片
	public static int kResourceIdYongOrder = 1;
	//神匠令
	public static int kResourceIdShenJiangLing = 6;
	//祝明牌碎片
	public static int kMaterialDebrisID = 20;

	//吕布觉醒后，CD最多减少40%
	public static float kMaxCdSubPercent = 0.4f;

	/// <summary>
	/// The table is built only when the cache is null, so later calls return the same object. Any
	/// change a caller makes to it is seen by every later caller. Keys are boxed ints 0 through 4,
	/// so lookups must use an int: rarity 2 yields "public_shsf_b". A key of another type, such as
	/// the string "2" or a long, matches nothing, and the Hashtable indexer then returns null.
	/// </summary>
	public static Hashtable getRarityHash (){
		if (rarityHash == null) {
			rarityHash = new Hashtable();
			rarityHash[0] = "public_shsf_w";
			rarityHash[1] = "public_shsf_g";
			rarityHash[2] = "public_shsf_b";
			rarityHash[3] = "public_shsf_p";
			rarityHash[4] = "public_shsf_o";
		}
		
		return rarityHash;
	}
	
	public static string WwwStreamAssetsPath
	{
		get 
		{
			string path = string.Empty;
			if (Application.platform == RuntimePlatform.Android) {
				path = Application.streamingAssetsPath;
			} else {
				path = "file://" + Application.streamingAssetsPath; //在iphone真机上不能用统一带file:///。一定要区分开iphone和android
			}
			
			return path;
			
		}
	}

	/// <summary>
	/// This is Unity's writable per-app folder. The local folder names above can be appended to it.
	/// </summary>
	public static string PersistStreamAssetsPath
	{
		get 
		{
			string path = string.Empty;
			path = Application.persistentDataPath;
			return path;
		}
	}

	/// <summary>
	/// Downloads go into the same root as PersistStreamAssetsPath, so the two always point at one
	/// folder.
	/// </summary>
	public static string DownloadDir
	{
		get
		{
			return PersistStreamAssetsPath;
		}
	}

	/// <summary>
	/// This is the raw streaming-assets path with no URL scheme. On Android it points inside the
	/// package archive, where System.IO file calls cannot open it.
	/// </summary>
	public static string StreamAssetsPathIO
	{
		get
		{
			return Application.streamingAssetsPath;			
		}
		
	}

	/// <summary>
	/// This is a mutable static with a starting value of 4.
	/// </summary>
	public static int kMaxEquipCount=4;//最大装备数目
	public static float kBaseCriticalPer = 0.5f ;//暴击基数

	/// <summary>
	/// The path is relative to the project root and starts with "Assets/". It refers to the
	/// project's folder layout, not to anything under the runtime storage paths above.
	/// </summary>
	public static string atlasPngDir = "Assets/Resources/Atlases/AtlasPng";
	
    /// <summary>
    /// The field starts out empty. Any non-empty value makes GetCenterUrl return it without reading
    /// the version at all, so a null version is then harmless.
    /// </summary>
    public static string CenterUrl = string.Empty;
    /// <summary>
    /// The address is chosen from the third dot-separated field of the version string, and only
    /// that field's first two characters are tested. The result is never null: every failure gives
    /// an empty string. The prefixes are all two characters long and none is the start of another,
    /// so the order of the checks does not change the outcome. The prefixes "10" and "11" lead to
    /// the same address.
    /// </summary>
    public static string GetCenterUrl(string version)
    {
        // Set by the start's settings, it stands before the regions' fixed addresses.
        if (!string.IsNullOrEmpty(CenterUrl)) return CenterUrl;
        // When CenterUrl is empty and version is null, this Split call throws a
        // NullReferenceException.
        string[] items = version.Split('.');

        // A version with any count of parts other than four returns empty without logging
        // anything. For example, "1.0.12" has three parts.
        if (items.Length != 4)
        {
            return string.Empty;
        }

        string url = string.Empty;
        // The first two fields play no part in the choice. For "2.1.1203.7", ss is "1203", which
        // starts with "12" and selects the address for that branch.
        string ss = items[2];
        if (ss.StartsWith("00"))
        {
            url = "http://203.0.113.1:9052";
        }
        else if (ss.StartsWith("10"))
        {
            url = "http://203.0.113.2:9052";
        }
        else if (ss.StartsWith("11"))
        {
            url = "http://203.0.113.2:9052";
        }
        else if (ss.StartsWith("12"))
        {
            url = "http://203.0.113.3:9052";
        }
        else if (ss.StartsWith("20"))
        {
            url = "http://center-a.example:9052";
        }
        else if (ss.StartsWith("30"))
        {
            url = "http://center-b.example:9052";
        }
		else if (ss.StartsWith("40"))
		{
			url = "http://203.0.113.4:9052";
		}
		else if (ss.StartsWith("50"))
		{
			url = "http://203.0.113.5:9052";
		}
        else
        {
            url = string.Empty;
        }

        // Only the case of four parts with an unknown prefix reaches this log. For "1.0.9901.0",
        // ss is "9901" and no branch matches, so the error is logged and an empty string is
        // returned.
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("error! 版本号配置错误，没有这个地区：" + ss + ", 版本号：" + version);
        }

        return url;
    }

	public static  string  kLoadingClientTimeoutFlag = "timeout!";
	private static string _windowsPersistPath = string.Empty;


}
