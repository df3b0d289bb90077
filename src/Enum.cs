using System;
using System.Collections.Generic;
/// <summary>
/// 战斗场景往服务器回传的事件
/// </summary>
public enum BattleEvent
{
    /// <summary>
    /// 让NPC上场
    /// </summary>
    LetNPCAdmission = 2,

    /// <summary>
    /// 让NPC自定义怪物下场
    /// </summary>
    LetNPCExit,

    /// <summary>
    /// 敌方自定义怪物上场
    /// </summary>
    LetEnemyMonstersAdmission,

    /// <summary>
    /// 敌方自定义怪物下场
    /// </summary>
    LetEnemyMonstersExit,

    /// <summary>
    /// 让我方玩家上场
    /// </summary>
    LetPlayerAdmission,

    /// <summary>
    /// 让我方玩家下场
    /// </summary>
    LetPlayerExit,

    /// <summary>
    /// 让NPC的蓝队释放技能
    /// </summary>
    LetSpecialBlueIssueSkill,

    /// <summary>
    /// 让NPC队伍发动逃跑
    /// </summary>
    LetSpecialMonsterExit,

    /// <summary>
    /// 让NPC队伍嘲讽
    /// </summary>
    LetSpecialMonsterRidicule,

    /// <summary>
    /// 让NPC队伍兵败逃跑
    /// </summary>
    LetSpecialMonsterDefeatRetreat
}

/// <summary>
/// 战斗场景触发事件的类型
/// </summary>
public enum BattleEventTrigger
{
    /// <summary>
    /// 战斗开始
    /// </summary>
    OnBattleStarted = 1,
    /// <summary>
    /// 红队受到技能总数
    /// </summary>
    OnRedDamagedBySkill=2,
    /// <summary>
    /// 蓝队受到技能伤害总数
    /// </summary>
    OnBlueDamagedBySkill=3,
    /// <summary>
    /// 红队有任意卡牌Hp值低于x值
    /// </summary>
    OnAnyRedHpBelow=4,
    /// <summary>
    /// 蓝队有任意卡牌Hp值低于x值
    /// </summary>
    OnAnyBlueHpBelow=5,
    /// <summary>
    /// 特殊怪物Hp小于x值
    /// </summary>
    OnSpecialMonsterHpBelow=6,
    /// <summary>
    /// 蓝队任意单位发动技能
    /// </summary>
    OnAnyBlueIssueSkill=7,
    /// <summary>
    /// 特殊怪物发动技能
    /// </summary>
    OnSpecialMonsterIssueSkill=8,
    /// <summary>
    /// 红队有单位发动技能
    /// </summary>
    OnAnyRedIssueSkill=9,
    /// <summary>
    /// 特殊怪物死亡
    /// </summary>
    OnSpecialMonsterDead=10,
    /// <summary>
    /// 蓝队全灭
    /// </summary>
    OnAllBlueDead=11,
    /// <summary>
    /// 特殊怪物已被打到x点
    /// </summary>
    OnSpecialMonsterReached=12,
    /// <summary>
    /// 二路增援到达
    /// </summary>
    OnAnyReArmyReached=13,
}
/// <summary>
/// 属性类型
/// </summary>
public enum AttriType
{
    ///<summary>
    ///血量
    ///</summary>
    Hp = 0,

    ///<summary>
    ///智力
    ///</summary>
    Intell = 1,

    ///<summary>
    ///武力
    ///</summary>
    Force = 2,

    ///<summary>
    ///冷却减少
    ///</summary>
    SubCd = 3,
        
    ///<summary>
    ///攻速
    ///</summary>
    AtkSpeed = 4,
        
    ///<summary>
    ///攻击距离
    ///</summary>
    AtkDistance = 5,

    ///<summary>
    ///移动速度
    ///</summary>
    MoveSpeed = 6,

    ///<summary>
    ///暴击率
    ///</summary>
    CriticalRate = 7,

    ///<summary>
    ///暴击值
    ///</summary>
    CriticalPer = 8,
        
    ///<summary>
    ///坚韧值
    ///</summary>
    Tenacity = 9,
        
    ///<summary>
    ///命中率
    ///</summary>
    HitRate = 10,
        
    ///<summary>
    ///闪避率
    ///</summary>
    HideRate = 11,
        
    ///<summary>
    ///普通增伤减伤
    ///</summary>
    Armor = 12,

    ///<summary>
    ///技能增伤减伤
    ///</summary>
    SkillArmor = 13,
        
    ///<summary>
    ///普通穿透
    ///</summary>
    ArmorChuantou = 14,

    ///<summary>
    ///技能穿透
    ///</summary>
    SkillChuantou = 15,
}
/// <summary>
/// 卡牌属性类型
/// </summary>
public enum CardAdvantage
{
    ///<summary>
    ///武力
    ///</summary>
    Force = 0,

    ///<summary>
    ///智力
    ///</summary>
    Intell = 1,

    ///<summary>
    ///血量
    ///</summary>
    Hp = 2,
}

/// <summary>
/// Values 10 to 19 name combined behaviours built from the single ones below 10. The numbers are
/// explicit, so reordering members keeps their meaning.
/// </summary>
public enum AiType
{
    ///<summary>
    ///普通AI
    ///</summary>
    BaseAI = 0,
    ///<summary>
    ///防御者
    ///</summary>
    ExAIDefend = 1,
    ///<summary>
    ///对弱者下手
    ///</summary>
    ExAISearchWeak = 2,
    ///<summary>
    ///撤退者
    ///</summary>
    ExAIRetreat = 3,
    ///<summary>
    ///保护弱小
    ///</summary>
    ExAIProtectWeak = 4,
    ///<summary>
    ///强击
    ///</summary>
    ExAIStrike = 5,
    ///<summary>
    ///机智
    ///</summary>
    ExAITactful = 6,
    ///<summary>
    ///侧翼攻击
    ///</summary>
    ExAIOutflank = 7,
    ///<summary>
    ///搜寻弱小后方军
    ///</summary>
    ExAISearchBacking = 8,
    ///<summary>
    ///独立作战者
    ///</summary>
    ExAIFightSeperately = 9,
    ///<summary>
    ///机智搜寻攻击
    ///</summary>
    ExAITactfulWithSearchWeak = 10,
    ///<summary>
    ///机智攻击后排
    ///</summary>
    ExAITactfulWithSearchBacking = 11,
    ///<summary>
    ///机智攻击最弱
    ///</summary>
    ExAITactfulWithFightSeperately = 12,
    ///<summary>
    ///机智冲锋
    ///</summary>
    ExAITactfulWithStrike = 13,
    ///<summary>
    ///侧面伏击后排
    ///</summary>
    ExAISearchBackingWithOutflank = 14,
    ///<summary>
    ///侧翼攻击最弱
    ///</summary>
    ExAISearchWeakWithOutflank = 15,
    ///<summary>
    ///一直防守者
    ///</summary>
    ExAIDefendWithStand = 16,
    ///<summary>
    ///滞后3回合侧翼攻击
    ///</summary>
    ExAIOutflankWithDelay = 17,
    ///<summary>
    ///搜寻防守者
    ///</summary>
    ExAISearchCityGate = 18,
    ///<summary>
    ///侧翼攻击时转防
    ///</summary>
    ExAIOutflankAndToCityGate = 19
}

public enum CardSex {
	Man,
	Woman
}

/// <summary>
/// PuTong is 0 and YiBan is set to 2, so YouXiu becomes 3 and the value 1 belongs to no grade; a
/// cast from 1 yields an unnamed value.
/// </summary>
public enum CardGrade {
	PuTong,
    YiBan = 2,
    YouXiu
}

public enum CardRarity {
    White, //白
    Green, //绿
    Blue,  //蓝
    Purple,//紫
    Orange,//橙
}

public enum CardNation {
	Wei,
	Shu,
    Wu,
    Qun,
    Louluo
}
public enum CardJob {
    Zhanshi,
    Yongjiang,
    Cike,
    Moushi,
    Yizhe,
    Mengjiang
}

//根据AIType确定
public enum CardKindBig {
    Archer,//远程
	Knight,//骑兵
	Foot//步兵
}

#region 上阵相关

/// <summary>
/// The four members run 0 to 3, so they can index a four-slot equipment array directly.
/// </summary>
public enum CardEquipItemIndex {
	EquipOne,
	EquipTwo,
	EquipThree,
	EquipFour
}

#endregion

#region 卡牌筛选相关

	/// <summary>
	/// This filter has no Louluo, so None is 4, the same number as CardNation.Louluo. A direct cast
	/// from CardNation therefore turns Louluo into None.
	/// </summary>
	public enum CardFilterSmallFilterCountry
	{
		Wei,
		Shu,
		Wu,
		Qun,
		None
	}

	/// <summary>
	/// Members 0 to 5 follow the order of CardJob, and None is 6.
	/// </summary>
	public enum CardFilterSmallFilterJob
	{
		ZhanSi,
		YongJiang,
		CiKe,
		MouSi,
		YiZhe,
		MengJiang,
		None
	}

	/// <summary>
	/// Gong, Qi and Bu follow the order of CardKindBig (Archer, Knight, Foot), and None is 3.
	/// </summary>
	public enum CardFilterSmallFilterKind
	{
		Gong,
		Qi,
		Bu,
		None
	}

	/// <summary>
	/// Members 0 to 4 line up with CardRarity, with Yellow in Orange's slot, and None follows as 5.
	/// Keep the order in step with CardRarity if the two are cast between.
	/// </summary>
	public enum CardFilterSmallFilterRarity
	{
		White, //白
		Green, //绿
		Blue,  //蓝
		Purple,//紫
		Yellow,//金
		None
	}

	public enum CardFilterSmallFilterDifferentValue
	{
		Hp,
        Wuli,
        Zhili,
        ZhanDouli,
        None
		
	}

	public enum CardFilterBigFilter
	{
		None,
		Country,
		Job,
		CardKind,
		Riraty,
		DiffrentValue
	}

	#endregion

	#region 图鉴系统相关  缘分系统相关

	/// <summary>
	/// 当卡牌拖拽结束时卡牌槽的类型
	/// </summary>
	enum CardTypeForDrag
	{
		/// <summary>
		/// NoChange is 0, so a default ChangeTransformTag means no slot change.
		/// </summary>
		NoChange,
		GroupCard,
		SlideCard,
		MeltCard,
		DevelopCard,
		RebirthCard,
        EndLessSetCard,
        ShiLiSupportFriendsCard,
        ShiLiGroupCard,
        KuaFuChoosedCard,
        KuaFuGroupCard
	}

		#region 卡牌ClickType
    /// <summary>
    /// None is last (8), so any new click type added before it changes None's number.
    /// </summary>
    public enum ClickType {
        Detail,
        Develop,
        Rebirth,
        UpAtive,
        UpSkill,
        Army,
        FuJiang,
        EquipMent,
        None
    }

		#endregion

	/// <summary>
	/// This is a value type, so a copy taken out of a field or collection must be written back for
	/// changes to take effect.
	/// </summary>
	struct ChangeTransformTag
	{
		public bool isUpdate;
		public UnityEngine.Vector3 originPosStartMove;
		public UnityEngine.Vector3 originPosAutoMove;
		public UnityEngine.Vector3 targetPos;
		public UnityEngine.Transform parentToSet;
		/// <summary>
		/// CardTypeForDrag has no access modifier and so is internal; this struct is internal too,
		/// which lets the field use it.
		/// </summary>
		public CardTypeForDrag typeChangeTo;// 要改变的卡牌槽类型
		public string nameChangeTo;// 要改变的卡牌槽名字
	}

	/// <summary>
	/// The attribute lets Unity serialize the public int array, for example in the inspector or
	/// with JsonUtility. A plain int[][] would not serialize there.
	/// </summary>
	[Serializable]
	public class ArrayIndexes
	{
		public int[] indexes;
	}

	#endregion
public enum BagItemType
{
	None,
	Prop,
	TipsBag,
	Debris,
	OwnCards
}

#region 充值返利
/// <summary>
/// Activity ids start at 60000. None stays 0, so a default ActivityType is None.
/// </summary>
public enum ActivityType
{
	None = 0,
	FirstRecharge = 60000,//连充超值
	CumulativeRecharge = 60001,//累计充值
	SendLiangCao = 60002,//赠送粮草
	ActivateGift = 60003,//激活领奖
	ACT_CHOUJIANG = 12,//探蓝趣屋抽奖 (the server's activity type, as ActivityScene reads it)
}

#endregion

#region 商店中购买快捷方式的类型
/// <summary>
/// Values are explicit and not in declaration order; DaobiToSoul is 11. MultilHangup has no value
/// of its own, so it takes 6 from ForceRevenue. Inserting a member after ForceRevenue would shift
/// it.
/// </summary>
public enum BuyShortcutType {
    /// <summary>
    /// 道币换粮草快捷方式
    /// </summary>
    DaobiToLiangcao = 1,

    /// <summary>
    /// 道币换将魂快捷方式
    /// </summary>
    DaobiToSoul = 11,

    /// <summary>
    /// 探索次数快捷方式
    /// </summary>
    ExploreCount = 2,

    /// <summary>
    /// 收复失地
    /// </summary>
    RetakeAllInvadedLevel = 3,

    /// <summary>
    /// 挂机立刻完成
    /// </summary>
    FinishHangupImmediately=4,
    /// <summary>
    /// 强制点击征收按钮
    /// </summary>
    ForceRevenue=5,

    /// <summary>
    /// 多次挂机
    /// </summary>
    MultilHangup
}

#endregion

//回调声明
public delegate void CallBackVoid();
public delegate void CallBackFloat(float iValue);
public delegate void CallBackInt(int iValue);
public delegate void CallBackBool(bool bValue);
public delegate void CallBackString(string sValue);
public delegate void CallBackDic(Dictionary<string,object> dic);
public delegate void CallBackObject(UnityEngine.Object obj);

public delegate void CallBackGameObject(UnityEngine.GameObject go);

/// <summary>
/// This differs from CallBackObject only in case. CallBackObject takes a UnityEngine.Object, while
/// this one takes any System object.
/// </summary>
public delegate void CallBackobject(object obj);

public delegate void CallBackEquipModel(EquipModel equip);

public delegate void CallBackIntAndDesc(IdAndDescItemData data);

public enum BuildType { ReleaseType, DebugType }

#region 奖品类型
/// <summary>
/// 奖品类型：相当于一级大分类，应使用奖品类型
/// </summary>
public enum AwardItemType
{
    /// <summary>
    /// 道具类
    /// </summary>
    TypeDefault = 1,
    /// <summary>
    /// 卡牌碎片类 etc 卡牌 装备
    /// </summary>
    TypeTwo = 2,
    /// <summary>
    /// 消耗类
    /// </summary>
    TypeCost = 3,
}
/// <summary>
/// 奖品类型
/// </summary>
public enum AwardType
{
    /// <summary>
    /// Numbers are fixed and 15 is skipped. Any stored or received award code keeps its meaning
    /// only while these values stay unchanged.
    /// </summary>
    Tongqian = 1,
    Soul = 2,
    Yuanbao = 3,
    Card = 4,
    Exp = 5,
    Liangcao = 6,
    Shiqi = 7,
    Baoshi = 8,
    /// <summary>
    /// 碎片
    /// </summary>
    Debris = 9,
    /// <summary>
    /// 声望
    /// </summary>
    Shengwang = 10,
    /// <summary>
    /// 叛魂
    /// </summary>
    Violesoul = 11,
    /// <summary>
    /// 锦囊
    /// </summary>
    Jinnang = 12,
    /// <summary>
    /// 军令
    /// </summary>
    ArmyPoint = 13,
    /// <summary>
    /// 军令
    /// </summary>
    Order = 14,
    /// <summary>
    /// 食材
    /// </summary>
    Shicai = 16,
    /// <summary>
    /// 封地修炼值
    /// </summary>
    FiefEXP = 17,
    /// <summary>
    /// 萌化之力
    /// </summary>
    BloodBottle = 18,
    /// <summary>
    /// 孙策功勋
    /// </summary>
    GongXun = 19,
    /// <summary>
    /// 贡献
    /// </summary>
    GongXian = 20,
    /// <summary>
    /// 世力人数
    /// </summary>
    ShiLiPeople = 21,
    /// <summary>
    /// 虎符
    /// </summary>
    HuFu = 22,
    /// <summary>
    /// 装备重铸
    /// </summary>
    Rebirth = 23,
    /// <summary>
    /// 装备
    /// </summary>
    EquipMent = 24,
    /// <summary>
    /// 装备碎片
    /// </summary>
    EquipMentDebris = 25,
    /// <summary>
    /// 装备材料
    /// </summary>
    EquipCaiLiao = 26,
}
#endregion

#region 拍卖行相关
/// <summary>
/// 拍卖行 报名状态
/// </summary>
public enum BaoMingStatus {
    /// <summary>
    /// 未报名
    /// </summary>
    NotBaoMing,
    /// <summary>
    /// 报名成功
    /// </summary>
    Success,
    /// <summary>
    /// 被竞拍
    /// </summary>
    TelvarelPai
}
#endregion
#region 聊天
/// <summary>
/// Channel codes are spaced ten apart and set explicitly, so they do not depend on declaration
/// order.
/// </summary>
public enum ChatMessageType {
    /// <summary>
    /// 世界频道信息
    /// </summary>
    WorldMessge = 6110,
    /// <summary>
    /// 系统信息
    /// </summary>
    SystemMessage = 6120,
    /// <summary>
    /// 势力频道信息
    /// </summary>
    ShiLiMessage = 6130,
    /// <summary>
    /// 私聊信息
    /// </summary>
    PriviteMessage = 6140
}

#endregion

#region 玉玺争霸
/// <summary>
/// 布防状态（不包含公告字样）
/// </summary>
public enum BufangState {
    /// <summary>
    /// 无军队
    /// </summary>
    NoArmy,
    /// <summary>
    /// 东门
    /// </summary>
    EastDoor,
    /// <summary>
    /// 西门
    /// </summary>
    WestDoor,
    /// <summary>
    /// 正门
    /// </summary>
    MainDoor
}
#endregion


/// <summary>
/// 查看卡牌详情的点击按钮类型
/// </summary>
public enum BtnType
{
    /// <summary>
    /// 挑战
    /// </summary>
    challenge,
    /// <summary>
    /// 再次挑战
    /// </summary>
    challengeAgain,
    /// <summary>
    /// 刷新
    /// </summary>
    refresh,
    /// <summary>
    /// 其他
    /// </summary>
    none
}
