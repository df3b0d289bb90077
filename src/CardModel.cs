/*
 * Models one card unit: its identity, raw hp/force/intell, army-kind attributes and passive
 * skills, and the stats derived from them. Instances are filled from a BattleCardInfo, a
 * comma-separated string, another card, the card library or monster json rows. Most of these paths
 * end in initWithLocalInfoByCardId, which loads shared config into statics once, reads card.json
 * and computes raw stats from level and rebirth count. The hp/force/intell getters add army,
 * own-passive and endless-monster bonuses to the raw values, and the WithGroup methods add team,
 * fujiang, camp-passive and equipment terms from a CardGroupModel. CalculateFightWithGroup
 * condenses these into one fight value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BattleLogic;
using CodeStage.AntiCheat.ObscuredTypes;
using DataResource;
using UnityEngine;

/// <summary>
/// Instances are mutable: the Init methods fill this same object and return it, so a caller holding
/// a reference sees every later re-initialisation. The config fields are static and shared by all
/// instances.
/// </summary>
public class CardModel
{
    public RoleData _owner;
    public string name = string.Empty;
	
    /// <summary>
    /// Fixed lineup position that GetPos returns only when isMonster is true;
    /// CreateMonsterCardsByList fills its x and y from the monster row.
    /// </summary>
    public Vector2 monsterPos = Vector2.zero;
	
    public Vector2 endlessPos = new Vector2(2f, 0f);
	
    public CardSex sex;
    public CardFaction faction;

    /// <summary>
    /// Each ObscuredInt field is exposed through an int property below and converts implicitly in
    /// both directions, so all arithmetic in this class works on plain int values.
    /// </summary>
    private ObscuredInt o_pcid;
    private ObscuredInt o_cardid;
    private ObscuredInt o_mosterid;

    ObscuredInt _obs_develop_level;
    ObscuredInt _obs_active_skill;
    ObscuredInt _obs_active_skill_lv;

    /// <summary>
    /// 未添加任何其他属性的原始血量
    /// </summary>
    private ObscuredInt _obs_hp;

    /// <summary>
    /// 未添加任何其他属性的原始攻击力
    /// </summary>
    private ObscuredInt _obs_force;

    /// <summary>
    /// 未添加任何其他属性的原始策略
    /// </summary>
    private ObscuredInt _obs_intell;

    /// <summary>
    /// Rarity indexes _staticBaseRarityInit, so it must stay in 0..4 whenever raw stats are
    /// computed.
    /// </summary>
    ObscuredInt _obs_rarity;
    ObscuredInt _obs_kindSmall;
    ObscuredInt _obs_kindLv;
    /// <summary>
    /// Set from the server string; CalculateFightWithGroup picks its juexing multiplier from this
    /// count.
    /// </summary>
    ObscuredInt _obs_juexingTimes;
    private CardGrade _grade;
    public CardNation camp;
    public string figure_image;
    public string face_image;
    public string describe;
    /// <summary>
    /// Kind-level attributes before any lineup bonus. GetArmyAttri replaces the whole object during
    /// init, and GetArmyData builds a fresh copy instead of modifying it.
    /// </summary>
    private ArmyAttriModel _armyAttriBase;
    public bool isNewCard = false;
    /// <summary>
    /// isMonster switches GetPos and GetAI to monsterPos and monsterAI; in this class only
    /// CreateMonsterCardsByList sets it.
    /// </summary>
    public bool isMonster = false;
    public AiType monsterAI;
    public int endlessCurHp = 0;
    
    public bool is_npc;
    public CardAppearence appear_type;
    public AdmissionStyle admission_style;

    #region 属性计算数据
    /// <summary>
    /// Static bases loaded from config by InitCardBaseInformation and shared by every card. They
    /// keep their defaults until that method has run, and every stat and cost formula multiplies by
    /// them.
    /// </summary>
    private static ObscuredInt o_staticBaseHp;
    private static ObscuredInt o_staticBaseForce;
    private static ObscuredInt o_staticBaseIntell;
    /// <summary>
    /// Per-instance extras added by the hp/force/intell getters outside replay; they are assigned
    /// from outside through the addXByEndlessForMonster properties.
    /// </summary>
    private ObscuredInt o_addForceByEndlessForMonster;
    private ObscuredInt o_addIntellByEndlessForMonster;
    private ObscuredInt o_addHpByEndlessForMonster;
    private static ObscuredInt o_staticBaseFight;
    private static ObscuredInt o_staticBaseCost;
    private static ObscuredInt o_staticBaseExpendSoul;
    #endregion

    #region 各种计算消耗 
    /// <summary>
    /// Soul and copper amounts stored by InitPlayerCardWithDetail and copied across by
    /// InitWithCard.
    /// </summary>
    public ObscuredInt o_violeSoul;
    public ObscuredInt o_meltSoul;

    /// <summary>
    /// 融炼中消耗的铜钱
    /// </summary>
    public ObscuredInt o_meltTonqQian;


    public ObscuredInt o_developSoul;
    /// <summary>
    /// Indexes _rebirthRate, whose five slots make 0..4 the usable range; slot 0 is fixed at 0, so
    /// a card with no rebirth gets no extra rate.
    /// </summary>
    public ObscuredInt rebirthTimes;
    public CardAdvantage type;
    public CardJob job;
    /// <summary>
    /// The two juexing multipliers used by the fight formula, loaded with the other config values.
    /// </summary>
    private static float _staticBaseJuexingRatio1 = 0;
    private static float _staticBaseJuexingRatio2 = 0;
    #endregion

    #region 带物品计算出来的属性
    /// <summary>
    /// Fight value with no lineup. It is computed at the end of initWithLocalInfoByCardId, or taken
    /// from BattleCardInfo.FightCapacity in the battle constructor.
    /// </summary>
    private ObscuredInt _fightWithoutGroup;
    private List<PassiveSkillModel> _passiveSkillsList;
    /// <summary>
    /// Per-card factors read from card.json: the base values feed calculateBaseValues, and
    /// _growRate and _rebirthRate are stored as fractions after division by 100.
    /// </summary>
    private float _baseHp = 0;
    private float _baseForce = 0;
    private float _baseIntell = 0;
    private float _growRate = 0;
    private float[] _rebirthRate = null;
    #endregion
    /// <summary>
    /// Starts with an empty passive list and skill level 1; every other field keeps its default
    /// until an Init method fills it.
    /// </summary>
    public CardModel()
    {
        _passiveSkillsList = new List<PassiveSkillModel>();
        this.active_skill_lv = 1;
    }

    /// <summary>
    /// Builds a battle card straight from a BattleCardInfo without reading card.json, so raw stats
    /// and army attributes are taken as given. A curHP of -1 means full health; any other value
    /// replaces the stored hp, so curHP 350 leaves _hp at 350 whatever maxHealthPoint is. Outside a
    /// replay, the hp/force/intell getters still add army bonus and passive terms on top of these
    /// stored numbers.
    /// </summary>
    public CardModel(BattleCardInfo info,int curHP = -1)
    {
        this.pcId = info.pcId;
        this.sex = info.sex;
        this.job = info.job;
        this.cardId = info.cardId;

        //求出卡将形象
        this.face_image = info.faceIcon;
        this.figure_image = info.figureImage;
        // Overwritten by info.FightCapacity at the end of the constructor.
        this._fightWithoutGroup = info.cost;
        this.faction = info.faction;

        this.develop_level = info.level;
        this.rebirthTimes = info.rebirthTimes;

        //求出卡将名
        this.name = info.name;

        //求出卡将阵营
        this.camp = info.nation;

        //求出卡将品阶
        this.rarity = info.rarity;

        this.active_skill = info.SkillID;
        this.active_skill_lv = info.SkillLv;

        //兵种属性
        this._armyAttriBase = new ArmyAttriModel();

        this._armyAttriBase.atk_distance = info.attackRange;

        this._armyAttriBase.move_speed = info.moveSpeed;

        this._armyAttriBase.move_speed = info.moveSpeed;

        this._armyAttriBase.atk_speed = info.agile;

        this._armyAttriBase.critical_rate = info.critRate;

        this._armyAttriBase.critical_per = info.critPer;

        this._armyAttriBase.tenacity = info.tenacity;

        this._armyAttriBase.hit_rate = info.hitRate;

        this._armyAttriBase.hide_rate = info.dodgeRate;

        this._armyAttriBase.armor = info.armor;

        this._armyAttriBase.skill_armor = info.skill_armor;

        this._armyAttriBase.armor_chuantou = info.armor_chuantou;

        this._armyAttriBase.skill_chuantou = info.skill_chuantou;

        // The hp, force and intell setters write the raw backing values directly; no bonus is
        // subtracted first.
        this.hp = info.maxHealthPoint;
        this.force = info.strength;
        this.intell = info.intelligence;

        //被动技
        passiveSkillsList = new List<PassiveSkillModel>();

        for (int i = 0; i < info.ListPassiveSkills.Count; i++)
        {
            passiveSkillsList.Add(info.ListPassiveSkills[i]);
        }
        this.hp = curHP == -1 ? info.maxHealthPoint : curHP;
        this.is_npc = info.IsNPC;
        this.appear_type = info.Appearence;
        this.card_kind_small = info.ChildArmyKind;
        _fightWithoutGroup = info.FightCapacity;
        this.monsterId = info.MonsterId;
        this.admission_style = info.StyleOfAdmission;
    } 

    /// <summary>
    /// Gates InitCardBaseInformation so config is parsed only once, until Reset clears the flag.
    /// </summary>
    static bool _hasConfig = false;     // 是否取得系指基准值
    /// <summary>
    /// Rarity multipliers at index 0..4, filled by InitCardBaseInformation and read by
    /// calculateBaseValues.
    /// </summary>
    public static float[] _staticBaseRarityInit = new float[5];


    #region 属性
    public RoleData owner
    {

        get { return _owner; }

        set { _owner = value; }

    }

    /// <summary>
    /// Instance id of this card. Lineup lookups (ContainsCard, GetFujiangs, GetEquips) key on it,
    /// while table lookups use cardId.
    /// </summary>
    public int pcId 
    {

        get { return o_pcid; }
        set { o_pcid = value; }
    }

    public int cardId 
    {
        get { return o_cardid; }
        set { o_cardid = value; }
    }

    public int monsterId
    {
        get { return o_mosterid; }
        set { o_mosterid = value; }
    }

    public int develop_level
    {
        get { return _obs_develop_level; }
        set { _obs_develop_level = value; }
    }

    public int active_skill
    {
        get { return _obs_active_skill; }
        set { _obs_active_skill = value; }
    }

    public int active_skill_lv
    {
        get { return _obs_active_skill_lv; }
        set { _obs_active_skill_lv = value; }
    }

    /// <summary>
    /// The Origin properties return the raw stored values with no bonus of any kind, unlike hp,
    /// force and intell.
    /// </summary>
    public int hpOrigin
    {
        get { return _hp; }
    }

    public int forceOrigin
    {
        get { return _force; }
    }

    public int intellOrigin
    {
        get { return _intell; }
    }

    int _hp
    {
        get { return _obs_hp; }
        set { _obs_hp = value; }
    }

    int _force
    {
        get { return _obs_force; }
        set { _obs_force = value; }
    }

    int _intell
    {
        get { return _obs_intell; }
        set { _obs_intell = value; }
    }

    /// <summary>
    /// Full lineup hp. The hp getter already holds raw value plus army bonus, own passives and the
    /// endless extra; this adds team additions, fujiang, the camp passive, equipment stats and
    /// equipment passives. The float terms are summed first and truncated once, so 100 + 12.6 + 7.5
    /// gives 120. A null group makes every lineup term 0.
    /// </summary>
    public int GetHpWithGroup(CardGroupModel group)
    {
        return (int)(this.hp + this.GetAttriTeam(group, AttriType.Hp) + this.GetAddHpByFujiang(group) + this.GetAttriPassiveSkillForGroup(AttriType.Hp, group) + this.GetAttriByEquip(group, AttriType.Hp) + this.GetAttriEquipPassiveSkill(group, AttriType.Hp));
    }

    public int GetForceWithGroup(CardGroupModel group)
    {
        // Same layering as GetHpWithGroup with force terms; the fujiang term comes from
        // GetAddAtkByFujiang.
        return (int)(this.force + this.GetAttriTeam(group, AttriType.Force) + this.GetAddAtkByFujiang(group) + this.GetAttriPassiveSkillForGroup(AttriType.Force, group) + this.GetAttriByEquip(group, AttriType.Force) + this.GetAttriEquipPassiveSkill(group, AttriType.Force));
    }

    public int GetIntellWithGroup(CardGroupModel group)
    {
        return (int)(this.intell + this.GetAttriTeam(group, AttriType.Intell) + this.GetAddAtkByFujiang(group) + this.GetAttriPassiveSkillForGroup(AttriType.Intell, group) + this.GetAttriByEquip(group, AttriType.Intell) + this.GetAttriEquipPassiveSkill(group, AttriType.Intell));
    }

    /// <summary>
    /// True only during a replay battle while the battle scene is current or a loading dialog
    /// exists. In that state the stat getters skip every bonus and the IsXEnhanced methods report
    /// true, so replay values are used exactly as stored.
    /// </summary>
    bool isReplay
    {
        get
        {
            return LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay && (SceneManager.GetInstance().isBattleScene(SceneManager.GetInstance().CurSceneCmd) || LoadingDialog.inst != null);
        }
    }

    public int hp
    {
        get
        {
            if (isReplay) return _hp;
            // The army bonus is a float percentage of raw hp, the passive terms are ints, and the
            // sum is truncated: raw 1000 with hp_bonus 15 and a +50 passive gives 1200.
            return (int)(_hp + GetAttriArmy(AttriType.Hp) + GetAttriPassiveSkillWithoutGroup(AttriType.Hp) + addHpByEndlessForMonster);
        }
        set { _hp = value; }
    }

    public int force
    {
        get
        {
            if (isReplay) return _force;
            return (int)(_force + GetAttriArmy(AttriType.Force) + GetAttriPassiveSkillWithoutGroup(AttriType.Force) + addForceByEndlessForMonster);
        }
        set { _force = value; }
    }

    public int intell
    {
        get
        {
            if (isReplay) return _intell;
            return (int)(_intell + GetAttriArmy(AttriType.Intell) + GetAttriPassiveSkillWithoutGroup(AttriType.Intell) + addIntellByEndlessForMonster);
        }
        set { _intell = value; }
    }

    public CardGrade grade
    {
        get { return _grade; }
        set { _grade = value; }
    }

    public int rarity
    {
        get { return _obs_rarity; }
        set { _obs_rarity = value; }
    }

    public int card_kind_small
    {
        get { return _obs_kindSmall; }
        set { _obs_kindSmall = value; }
    }

    public int card_kind_lv
    {
        get { return _obs_kindLv; }
        set { _obs_kindLv = value; }
    }
    public int juexingTimes
    {
        get { return _obs_juexingTimes; }
        set { _obs_juexingTimes = value; }
    }
    #endregion

    /// <summary>
    /// Builds a new ArmyAttriModel on each call. Each battle stat is base + team addition +
    /// equipment, while atk_bonus, hp_bonus and the army passive id/level are copied unchanged.
    /// Team additions for the speeds and for distance are percentages of the base, while rates and
    /// armor are flat (see GetAttriTeam). With no group the result equals the base.
    /// </summary>
    public ArmyAttriModel GetArmyData(CardGroupModel group)
    {
        return new ArmyAttriModel
        {
            atk_speed = this._armyAttriBase.atk_speed + this.GetAttriTeam(group, AttriType.AtkSpeed) + this.GetAttriByEquip(group, AttriType.AtkSpeed),
            atk_distance = this._armyAttriBase.atk_distance + this.GetAttriTeam(group, AttriType.AtkDistance) + this.GetAttriByEquip(group, AttriType.AtkDistance),
            move_speed = this._armyAttriBase.move_speed + this.GetAttriTeam(group, AttriType.MoveSpeed) + this.GetAttriByEquip(group, AttriType.MoveSpeed),
            critical_rate = this._armyAttriBase.critical_rate + this.GetAttriTeam(group, AttriType.CriticalRate) + this.GetAttriByEquip(group, AttriType.CriticalRate),
            critical_per = this._armyAttriBase.critical_per + this.GetAttriTeam(group, AttriType.CriticalPer) + this.GetAttriByEquip(group, AttriType.CriticalPer),
            tenacity = this._armyAttriBase.tenacity + this.GetAttriTeam(group, AttriType.Tenacity) + this.GetAttriByEquip(group, AttriType.Tenacity),
            hit_rate = this._armyAttriBase.hit_rate + this.GetAttriTeam(group, AttriType.HitRate) + this.GetAttriByEquip(group, AttriType.HitRate),
            hide_rate = this._armyAttriBase.hide_rate + this.GetAttriTeam(group, AttriType.HideRate) + this.GetAttriByEquip(group, AttriType.HideRate),
            armor = this._armyAttriBase.armor + this.GetAttriTeam(group, AttriType.Armor) + this.GetAttriByEquip(group, AttriType.Armor),
            skill_armor = this._armyAttriBase.skill_armor + this.GetAttriTeam(group, AttriType.SkillArmor) + this.GetAttriByEquip(group, AttriType.SkillArmor),
            armor_chuantou = this._armyAttriBase.armor_chuantou + this.GetAttriTeam(group, AttriType.ArmorChuantou) + this.GetAttriByEquip(group, AttriType.ArmorChuantou),
            skill_chuantou = this._armyAttriBase.skill_chuantou + this.GetAttriTeam(group, AttriType.SkillChuantou) + this.GetAttriByEquip(group, AttriType.SkillChuantou),
            atk_bonus = this._armyAttriBase.atk_bonus,
            hp_bonus = this._armyAttriBase.hp_bonus,
            psid = this._armyAttriBase.psid,
            pslv = this._armyAttriBase.pslv
        };
    }


    /// <summary>
    /// 得到卡将属于大兵种
    /// </summary>
    /// <returns></returns>
    public CardKindBig GetKindBig()
    {
        // Looks up the small kind in DicArmyKind and casts its army_kind_parent_ value to
        // CardKindBig. An unknown kind logs and falls back to Foot, so callers always get a value.
        var dic = CardModelManager.DicArmyKind;
        if (dic.ContainsKey(card_kind_small.ToString()))
        {
            var sdic = dic[card_kind_small.ToString()] as Dictionary<string, object>;
            CardKindBig kind = (CardKindBig) int.Parse(sdic["army_kind_parent_"].ToString());
            return kind;
        }
        Debug.LogError("err! 没有这个兵种类型:" + card_kind_small);
        return CardKindBig.Foot;
    }

    public Vector2 GetPos(CardGroupModel group)
    {
        // Monsters keep their table position regardless of group, lineup cards ask the group, and
        // with neither the origin is returned.
        if (isMonster)
        {
            return monsterPos;
        }
        if (group != null)
        {
            return group.GetPosition(this);
        }
        return Vector2.zero;
    }

    public AiType GetAI(CardGroupModel group)
    {
        // Same precedence as GetPos: a monster's own AI, then the group's choice, then BaseAI.
        if (isMonster)
        {
            return monsterAI;
        }
        if (group != null)
        {
            return group.GetJinnang(this);
        }
        return AiType.BaseAI;
    }

    /// <summary>
    /// 获取只包含一个随缘员将id的羁绊
    /// </summary>
    /// <param name="fujiangCardId">随缘员将</param>
    /// <returns></returns>
    public string yuanfenWithFujiangId(int fujiangCardId)
    {
        // Reads the nested yuanfen.json map (card id, then fujiang card id, then string) and
        // returns that string. When either key is missing it returns an empty string;
        // CaculateFujiangAttri only tests the result for emptiness.
        string ret = string.Empty;
        var dic = DataService.GetData("yuanfen.json") as Dictionary<string, object>;
        if (dic.ContainsKey(cardId.ToString()))
        {
            var ydic = dic[cardId.ToString()] as Dictionary<string, object>;
            if (ydic.ContainsKey(fujiangCardId.ToString()))
            {
                ret = ydic[fujiangCardId.ToString()].ToString();
            }
            else
            {

            }
        }
        else
        {

        }
        return ret;
    }

    public Dictionary<int, YuanfenData> GetYuanfens()
    {
        // Returns one YuanfenData per fujiang id listed under this card, keyed by the parsed id;
        // an unknown card gives an empty dictionary. Every key must be an integer string, or
        // int.Parse throws.
        var dic = DataService.GetData("yuanfen.json") as Dictionary<string, object>;
        Dictionary<int, YuanfenData> dicRet = new Dictionary<int, YuanfenData>();
        if (dic.ContainsKey(cardId.ToString()))
        {
            var ydic = dic[cardId.ToString()] as Dictionary<string, object>;
            foreach (var item in ydic)
            {
                var fjId = int.Parse(item.Key);
                var str = item.Value.ToString();
                var ydata = new YuanfenData(cardId, fjId, str);

                dicRet[fjId] = ydata;
            }
        }
        else
        {

        }
        return dicRet;
    }

    #region 跟卡将战斗无关跟阵容无关的基本属性
    public static void Reset()
    {
        // Only clears the flag, so the next initWithLocalInfoByCardId reloads all config statics;
        // the cached fj_yuanfen ratio is kept.
        _hasConfig = false;
    }

    private static int _staticBaseHp
    {
        // Int views over the obscured static bases; they are assigned only in
        // InitCardBaseInformation.
        get { return o_staticBaseHp; }
        set { o_staticBaseHp = value; }
    }

    private static int _staticBaseForce
    {
        get { return o_staticBaseForce; }
        set { o_staticBaseForce = value; }
    }

    private static int _staticBaseIntell
    {
        get { return o_staticBaseIntell; }
        set { o_staticBaseIntell = value; }
    }    

    private static int _staticBaseFight
    {
        get { return o_staticBaseFight; }
        set { o_staticBaseFight = value; }
    }

    private static int _staticBaseCost
    {
        get { return o_staticBaseCost; }
        set { o_staticBaseCost = value; }
    }
    private static int _staticBaseExpendSoul
    {
        get { return o_staticBaseExpendSoul; }
        set { o_staticBaseExpendSoul = value; }
    }

    #region 激活条件所需变量判断用关联变量
    public int violeSoul
    {
        get { return o_violeSoul; }
        set { o_violeSoul = value; }
    }
    public int meltSoul
    {
        get { return o_meltSoul; }
        set { o_meltSoul = value; }
    }
    public int meltTonqQian
    {
        get { return o_meltTonqQian; }
        set { o_meltTonqQian = value; }
    }
    public int developSoul
    {
        get { return o_developSoul; }
        set { o_developSoul = value; }
    }
    #endregion

    public int fightWithoutGroup
    {
        // Read-only here; it changes only when an init path recomputes it or the battle
        // constructor assigns it.
        get { return _fightWithoutGroup; }
    }
    #endregion
    /// <summary>
    /// 取得系指weight的战阵加成值
    /// </summary>
    /// <param name="group"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetAttriTeam(CardGroupModel group, AttriType type)
    {
        // Team additions apply only when the group contains this card's pcId. Additions for hp,
        // force, intell, attack speed, distance and move speed are percentages of the raw or base
        // value; the other rates and armor values are added flat, and SubCd is divided by 100.
        // Example: raw force 200 with additions of 10 and 5 gives 200*0.10 + 200*0.05 = 30. Types
        // not listed return 0.
        if (group == null || !group.ContainsCard(pcId, false))
        {
            return 0;
        }
        // Percentages apply to the raw values (_force, not force), so army and passive bonuses do
        // not compound with team additions.
        var lsadds = group.GetTeamAdditions(false);
        float ret = 0;
        for (int i = 0; i < lsadds.Count; i++)
        {
            if (type == AttriType.Force)
            {
                ret += _force * (lsadds[i].force / 100f);
            }
            else if (type == AttriType.Hp)
            {
                ret += _hp * (lsadds[i].hp / 100f);
            }
            else if (type == AttriType.Intell)
            {
                ret += _intell * (lsadds[i].intell / 100f);
            }
            else if (type == AttriType.AtkSpeed)
            {
                ret += _armyAttriBase.atk_speed * (lsadds[i].armyAddition.atk_speed / 100f);
            }
            else if (type == AttriType.AtkDistance)
            {
                ret += _armyAttriBase.atk_distance * (lsadds[i].armyAddition.atk_distance / 100f);
            }
            else if (type == AttriType.MoveSpeed)
            {
                ret += _armyAttriBase.move_speed * (lsadds[i].armyAddition.move_speed / 100f);
            }
            else if (type == AttriType.CriticalRate)
            {
                ret += lsadds[i].armyAddition.critical_rate;
            }
            else if (type == AttriType.CriticalPer)
            {
                ret += lsadds[i].armyAddition.critical_per;
            }
            else if (type == AttriType.Tenacity)
            {
                ret += lsadds[i].armyAddition.tenacity;
            }
            else if (type == AttriType.HitRate)
            {
                ret += lsadds[i].armyAddition.hit_rate;
            }
            else if (type == AttriType.HideRate)
            {
                ret += lsadds[i].armyAddition.hide_rate;
            }
            else if (type == AttriType.Armor)
            {
                ret += lsadds[i].armyAddition.armor;
            }
            else if (type == AttriType.SkillArmor)
            {
                ret += lsadds[i].armyAddition.skill_armor;
            }
            else if (type == AttriType.ArmorChuantou)
            {
                ret += lsadds[i].armyAddition.armor_chuantou;
            }
            else if (type == AttriType.SkillChuantou)
            {
                ret += lsadds[i].armyAddition.skill_chuantou;
            }
            else if (type == AttriType.SubCd)
            {
                // SubCd arrives as a percentage and is returned as a fraction: 20 becomes 0.2,
                // which GetSubCd adds to the fujiang value.
                ret += lsadds[i].subCd / 100f;
            }
        }
        return ret;
    }

    public PassiveSkillModel GetPassiveModelByCampAddition(CardGroupModel group)
    {
        // Builds the army passive named by each team addition's psid/pslv, drops those whose model
        // Id is 0, and returns the first one; more than one logs an error. Returns null when the
        // group lacks this card or no addition carries a passive.
        if (group == null || !group.ContainsCard(pcId, false))
        {
            return null;
        }
        var lsadds = group.GetTeamAdditions(false);
        List<PassiveSkillModel> lsps = new List<PassiveSkillModel>();
        for (int i = 0; i < lsadds.Count; i++)
        {
            var addAttri = lsadds[i].armyAddition;
            var psmodel = new PassiveSkillModel(addAttri.psid, addAttri.pslv);
            if (psmodel.Id != 0)
            {
                lsps.Add(psmodel);
            }
        }
        if (lsps.Count > 0)
        {
            if (lsps.Count > 1)
            {
                Debug.LogError("TODO.. 按理应该返回一个链表，但是当前最多支持6个被动技，其他5个已被占用，此处最多只能返回一个被动技!");
            }
            return lsps[0];
        }
        else
        {
            return null;
        }
    }

    // 战斗属性战斗目标攻击目标设置
    #region 战斗属性计算目标设置系

    /// <summary>
    /// 敌承载员将加成
    /// </summary>
    public int addForceByEndlessForMonster
    {
        // These three extras are added by the hp, force and intell getters except during replay.
        get { return o_addForceByEndlessForMonster; }
        set { o_addForceByEndlessForMonster = value; }
    }

    public int addIntellByEndlessForMonster
    {
        get { return o_addIntellByEndlessForMonster; }
        set { o_addIntellByEndlessForMonster = value; }
    }

    public int addHpByEndlessForMonster
    {
        get { return o_addHpByEndlessForMonster; }
        set { o_addHpByEndlessForMonster = value; }
    }
    #endregion


    /// <summary>
    /// 元芳加攻击力
    /// </summary>
    /// <param name="group"></param>
    /// <returns></returns>
    public int GetAddAtkByFujiang(CardGroupModel group)
    {
        if (group == null)
        {
            return 0;
        }
        // Slot CardOne of the fujiang array supplies attack, rounded up, so 12.1 becomes 13.
        return Mathf.CeilToInt(CaculateFujiangAttri(group, FujiangCtrlItemEnum.CardOne));
    }
    /// <summary>
    /// 元芳加血
    /// </summary>
    /// <returns></returns>
    public int GetAddHpByFujiang(CardGroupModel group)
    {
        if (group == null)
        {
            return 0;
        }
        // Slot CardTwo supplies hp, also rounded up.
        return Mathf.CeilToInt(CaculateFujiangAttri(group, FujiangCtrlItemEnum.CardTwo));
    }

    public float GetSubCd(CardGroupModel group)
    {
        if (group == null)
        {
            return 0;
        }
        // Adds the CardThree fujiang value to the team SubCd fraction and caps the total at
        // DataDef.kMaxCdSubPercent. CalculateFightWithGroup divides by 1 minus this value.
        float fujiangSub =  CaculateFujiangAttri(group, FujiangCtrlItemEnum.CardThree);
        float groupSub = GetAttriTeam(group, AttriType.SubCd);
        float totalSub = fujiangSub + groupSub;
        if (totalSub > DataDef.kMaxCdSubPercent)
        {
            totalSub = DataDef.kMaxCdSubPercent;
        }
        return totalSub;
    }

    /// <summary>
    /// 元芳属性
    /// </summary>
    /// <param name="group"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    float CaculateFujiangAttri(CardGroupModel group, FujiangCtrlItemEnum item)
    {
        // Uses item both as the index into the group's fujiang array for this pcId and as the
        // attribute passed to CardSystem.GetFujiangAttri. If this card has a yuanfen entry for
        // that fujiang's cardId, the value is scaled by 1 + the assistant3ratio3 config, so base
        // 40 with ratio 0.2 gives 48. An empty slot or a missing array gives 0.
        if (group == null)
        {
            return 0;
        }
        float ret = 0;
        CardModel[] lsfujiang = group.GetFujiangs(pcId);
        if (lsfujiang != null && lsfujiang[(int)item] != null)
        {
            ret = CardSystem.GetFujiangAttri(lsfujiang[(int)item], item);
            var hasYuanfen2Fj = !string.IsNullOrEmpty(yuanfenWithFujiangId(lsfujiang[(int)item].cardId));
            if (hasYuanfen2Fj)
            {
                // fj_yuanfen starts at -1 as a not-loaded marker. The first match parses the
                // config with the invariant culture, and later calls reuse the cached value.
                if (fj_yuanfen < 0)
                {
                    fj_yuanfen = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3ratio3"), CultureInfo.InvariantCulture);
                }
                ret *= 1 + fj_yuanfen;
            }
        }
        return ret;
    }

    static float fj_yuanfen = -1;

    public List<PassiveSkillModel> passiveSkillsList
    {
        get
        {
            return _passiveSkillsList;
        }
        set
        {
            _passiveSkillsList = value;
        }
    }
    /// <summary>
    /// 攻击，取strength和intell最大的一个
    /// </summary>
    public int atk
    {
        get
        {
            // The larger of effective force and intell; on a tie intell is returned, which is the
            // same number.
            return force > intell ? force : intell;
        }
    }

    public int atkOrigin
    {
        get
        {
            // Same choice on raw values; the fight formula uses this one.
            return forceOrigin > intellOrigin ? forceOrigin : intellOrigin;
        }
    }

    /// <summary>
    /// 初始化员将,网络下传源字符串
    /// </summary>
    /// <param name="netCardDetailString"></param>
    /// <returns></returns>
    public CardModel InitPlayerCardWithNetString(string netCardDetailString, CardFaction faction, bool isNpc = false)
    {
        // Expects comma-separated integers in this order: pcId, cardId, level, rebirthTimes, skill
        // level, two reserved values, six passive ids, six passive levels, army kind, kind level
        // and juexing count (22 fields). Up to four optional values may follow: viole soul, melt
        // soul, develop soul and melt copper, each 0 when absent. A shorter string throws on
        // indexing, and a non-integer field throws in int.Parse.
        if (string.IsNullOrEmpty(netCardDetailString))
        {
            Debug.LogError("err! string.IsNullOrEmpty(netCardDetailString！返回null");
            return null;
        }
        string[] strSp = netCardDetailString.Split( new Char [] {','} );

        int[] skIds = new int[6];
        int[] skLvs = new int[6];
        int indexForSplit = 0;
        int pcId = int.Parse(strSp[indexForSplit++].ToString());
        int cardId = int.Parse(strSp[indexForSplit++].ToString());
        int cardLv = int.Parse(strSp[indexForSplit++].ToString());
        int rebirthTimes = int.Parse(strSp[indexForSplit++].ToString());
        int skillLv = int.Parse(strSp[indexForSplit++].ToString());
        int reserved1 = int.Parse(strSp[indexForSplit++].ToString());
        int reserved2 = int.Parse(strSp[indexForSplit++].ToString());
        for (int i = 0; i < 6; i++)
        {
            skIds[i] = int.Parse(strSp[indexForSplit++].ToString());
        }
        for (int i = 0; i < 6; i++)
        {
            skLvs[i] = int.Parse(strSp[indexForSplit++].ToString());
        }
        int army_kind = int.Parse(strSp[indexForSplit++].ToString());
        int kind_lv = int.Parse(strSp[indexForSplit++].ToString());
        // juexingTimes is set on this instance before the detail init, so the fight value computed
        // there already sees it.
        juexingTimes = int.Parse(strSp[indexForSplit++].ToString());
        JueXingInfoData info = CardSystem.GetInstance().GetJueXingDataByCurrJueXingTime(juexingTimes, cardId);
        // A juexing record for this count and card supplies an active skill that overrides
        // card.json; no record gives 0, which keeps the table skill.
        int juexingSkillId = info == null ? 0 : info.currJueXingSkillId;
        // Trailing fields are optional one by one: a 24-field string gives viole and melt soul,
        // while develop soul and melt copper stay 0.
        int viole_soul = strSp.Length > indexForSplit ? int.Parse( strSp[indexForSplit++].ToString() ) : 0;
        int melt_soul = strSp.Length > indexForSplit ? int.Parse( strSp[indexForSplit++].ToString() ) : 0;
        int develop_soul = strSp.Length > indexForSplit ? int.Parse( strSp[indexForSplit++].ToString() ) : 0;
        int meltTQian = strSp.Length > indexForSplit ? int.Parse( strSp[indexForSplit++].ToString() ) : 0;
        // The argument order differs from the string: melt and develop soul come before the skill
        // arrays, and viole soul comes after them.
        return InitPlayerCardWithDetail(faction, isNpc, pcId, cardId, cardLv, rebirthTimes, skillLv, melt_soul, develop_soul, skIds, skLvs, viole_soul, army_kind, kind_lv, meltTQian, juexingSkillId);
    }

	/// <summary>
	/// Re-initialises this object from another card's persistent fields. Its passives are packed
	/// into six id/level slots; missing or null entries become 0/0, which the detail init skips.
	/// Because skid is 0 the active skill comes from card.json, and a nonzero card_kind_small on
	/// the source keeps its army kind.
	/// </summary>
	public CardModel InitWithCard(CardModel card)
	{
		int[] skIds = new int[6];
		int[] skLvs = new int[6];
		for (int i = 0; i < skIds.Length; i++) 
		{
			if(i < card.passiveSkillsList.Count && card.passiveSkillsList[i] !=null)
			{
				skIds [i] = card.passiveSkillsList [i].Id;
				skLvs [i] = card.passiveSkillsList [i].Lv;
			}
			else
			{
				skIds[i] = 0;
				skLvs[i] = 0;
			}
		}
		return InitPlayerCardWithDetail(card.faction, card.is_npc, card.pcId, card.cardId, card.develop_level, card.rebirthTimes, card.active_skill_lv, card.meltSoul, card.developSoul, skIds, skLvs, card.violeSoul, card.card_kind_small, card.card_kind_lv, card.meltTonqQian, 0);
	}

    CardModel InitPlayerCardWithDetail(CardFaction faction, bool isNpc, int pcId, int cardId, int cardLv, int rebirthTimes, int skillLv, int melt_soul, int develop_soul, int[] skIds, int[] skLvs, int viole_soul, int army_kind, int kind_lv, int meltTQian, int skid)
    {
        // Returns null without touching this object when cardId or cardLv is 0; otherwise it
        // mutates and returns this.
        if (cardId == 0 || cardLv == 0)
        {
            return null;
        }
        if (skIds.Length != skLvs.Length)
        {
            Debug.LogError("assert error!");
        }
        // The existing list is cleared in place, so any reference obtained earlier from
        // passiveSkillsList sees the new contents. Pairs with id or level 0 are skipped, and so
        // are models whose Id comes back 0.
        _passiveSkillsList.Clear();
        //使用练度下传的被动技列表，可能会小于等于6.
        for (int i = 0; i < skIds.Length; i++)
        {
            int skId = skIds[i];
            int skLv = skLvs[i];
            if (skId != 0 && skLv != 0)
            {
                PassiveSkillModel psModel = new PassiveSkillModel(skId, skLv);
                if (psModel.Id != 0)
                {
                    _passiveSkillsList.Add(psModel);
                }
            }
        }

        this.faction = faction;
        this.is_npc = isNpc;
        this.pcId = pcId;
        this.cardId = cardId;
        this.develop_level = cardLv;
        this.rebirthTimes = rebirthTimes;
        this.active_skill_lv = skillLv;
        this.violeSoul = viole_soul;
        this.meltSoul = melt_soul;
        this.meltTonqQian = meltTQian;
        this.developSoul = develop_soul;
        // A kind level of 0 or below is clamped to 1, because army attribute rows are looked up by
        // level.
        this.card_kind_lv = kind_lv <= 0 ? 1 : kind_lv;
        bool isOverriddedArmyKind = false;
        // A nonzero army kind or active skill id overrides the card.json value, and the flags tell
        // initWithLocalInfoByCardId to skip those columns.
        if (army_kind != 0)
        {
            card_kind_small = army_kind;
            isOverriddedArmyKind = true;
        }
        bool isOverridedActSkid = false;
        if (skid != 0)
        {
            this.active_skill = skid;
            isOverridedActSkid = true;
        }
        // Must run after develop_level and rebirthTimes are set, because it computes the raw stats
        // from them.
        this.initWithLocalInfoByCardId(cardId, this.card_kind_lv, false, isOverridedActSkid, isOverriddedArmyKind);
        return this;
    }

    /// <summary>
    /// 创建敌方卡将
    /// </summary>
    /// <param name="envirId"></param>
    /// <param name="enumDic"></param>
    /// <returns></returns>
    public static List<CardModel> CreateMonsterCards(int envirId, EnumMonsterDic enumDic)
    {
        // Picks the envir and pool tables for the requested mode. The envir entry for envirId is a
        // list of monster ids, each looked up in the pool; ids missing from the pool are dropped,
        // so later monsters move up a slot before CreateMonsterCardsByList assigns index-based
        // values such as pcId.
        Debug.Log("envirId:" + envirId + " enumDic:" + enumDic);

        Dictionary<string, object> dicMonsterEnvir = null;
        Dictionary<string, object> dicMonsterPool = null;
        if (enumDic == EnumMonsterDic.EnumMonsterZhengzhan)
        {
            dicMonsterEnvir = DataService.GetData("monster_envir_zhengzhan.json") as Dictionary<string, object>;
            dicMonsterPool = DataService.GetData("monster_pool_zhengzhan.json") as Dictionary<string, object>;
        }
        if (enumDic == EnumMonsterDic.EnumMonsterCopy)
        {
            dicMonsterEnvir = DataService.GetData("monster_envir_copy.json") as Dictionary<string, object>;
            dicMonsterPool = DataService.GetData("monster_pool_copy.json") as Dictionary<string, object>;
        }
        if (enumDic == EnumMonsterDic.EnumMonsterFief)
        {
            dicMonsterEnvir = DataService.GetData("monster_envir_fief.json") as Dictionary<string, object>;
            dicMonsterPool = DataService.GetData("monster_pool_fief.json") as Dictionary<string, object>;
        }

        if (!dicMonsterEnvir.ContainsKey(envirId.ToString()))
        {
            Debug.LogError("没有此envirid:" + envirId);
        }

        //简陋的卡组list，每个都含四个元素
        var lsMonsterIds = dicMonsterEnvir[envirId.ToString()] as List<object>;
        var _lsMonsters = new List<object>();

        // Entries of the envir list are ids stored as objects; ToString turns each into a pool
        // key.
        for (int i = 0; i < lsMonsterIds.Count; i++)
        {
            var monsterId = lsMonsterIds[i].ToString();
            if (dicMonsterPool.ContainsKey(monsterId))
            {
                var lsData = dicMonsterPool[monsterId] as List<object>;
                _lsMonsters.Add(lsData);
            }
        }
		Debug.Log("monster count:"+ _lsMonsters.Count);

        return CreateMonsterCardsByList(_lsMonsters);
    }

    /// <summary>
    /// Returns one entry per input slot, except null slots, which add nothing; an empty row adds a
    /// null placeholder so later monsters keep their slot. Each row is read by position, and pcId
    /// is 100000000 plus the slot index, so slot 2 gives 100000002.
    /// </summary>
    public static List<CardModel> CreateMonsterCardsByList(List<object> lsMonsters)
    {
        List<CardModel> _cardMonster = new List<CardModel>();
        CardNation monsterNation = CardNation.Qun;
        for (int i = 0; i < lsMonsters.Count; i++)
        {
            if (lsMonsters[i] != null)
            {
				List<object> monsterData = lsMonsters[i] as List<object>;
                //monsterData无法额外发配置方式,所以json中把未设置的元素的数据类型为list<object>的话,会默认赋值为list<object>(.count=0). 出错的可能性大大滴
				if (monsterData ==null || monsterData.Count <= 0)
				{
                    _cardMonster.Add(null);
					continue;
                }


                CardModel model = new CardModel();
                _cardMonster.Add(model);
                int nameindex = 0;
                // Row layout: name, monsterId, cardId, x, y, level, rebirthTimes, active skill,
                // skill level, critLv, AI, strategy, four passive id/level pairs, small kind, kind
                // level, npc flag (1 means true), faction, appearance, and an optional admission
                // style. That is 25 required fields, or 26 with the optional one.
                model.name = monsterData[nameindex++].ToString();
                model.monsterId = int.Parse(monsterData[nameindex++].ToString());
                model.pcId = 100000000 + int.Parse(i.ToString());
                model.cardId = int.Parse(monsterData[nameindex++].ToString());
                model.monsterPos.x = int.Parse(monsterData[nameindex++].ToString());
                model.monsterPos.y = int.Parse(monsterData[nameindex++].ToString());
                model.develop_level = int.Parse(monsterData[nameindex++].ToString());
                model.rebirthTimes = int.Parse(monsterData[nameindex++].ToString());
                model.active_skill = int.Parse(monsterData[nameindex++].ToString());
                model.active_skill_lv = int.Parse(monsterData[nameindex++].ToString());
                int critLv = int.Parse(monsterData[nameindex++].ToString());

                model.isMonster = true;
                model.monsterAI = (AiType)(int.Parse(monsterData[nameindex++].ToString()));
                int strategy = int.Parse(monsterData[nameindex++].ToString());
                model.passiveSkillsList.Clear();
                // Exactly four passive pairs are always consumed so the later columns stay
                // aligned; a pair whose model Id is 0 is not added.
                for (int y = 0; y < 4; y++)
                {
                    int passiveSkillId = int.Parse(monsterData[nameindex++].ToString());
                    int passiveSkillLv = int.Parse(monsterData[nameindex++].ToString());
                    PassiveSkillModel psModel = new PassiveSkillModel(passiveSkillId, passiveSkillLv);
                    if (psModel.Id != 0)
                    {
                        model.passiveSkillsList.Add(psModel);
                    }
                }
                model.card_kind_small = int.Parse(monsterData[nameindex++].ToString());
                model.card_kind_lv = int.Parse(monsterData[nameindex++].ToString());
                model.is_npc = int.Parse(monsterData[nameindex++].ToString()) == 1 ? true : false;
                model.faction = (CardFaction)(int.Parse(monsterData[nameindex++].ToString()));
                model.appear_type = (CardAppearence)(int.Parse(monsterData[nameindex++].ToString()));
                // Admission style is read only when a 26th field exists; otherwise the field keeps
                // its default.
                if (nameindex < monsterData.Count)
                {
                    model.admission_style = (DataResource.AdmissionStyle)(int.Parse(monsterData[nameindex++].ToString()));
                }
                // Monster init keeps the row's name, active skill and small kind and reads the
                // rest from card.json.
                model.initMonsterWithLocalInfoByCardId(model.cardId, model.card_kind_lv);
                // Slot 0 decides the team nation, with Louluo turned into Qun, and later Louluo
                // monsters take that nation. So if slot 0 has nation X, a later Louluo becomes X.
                // If slot 0 is null or empty, the nation stays Qun.
                if (i == 0)
                {
                    if (model.camp == CardNation.Louluo)
                    {
                        model.camp = CardNation.Qun;
                    }
                    monsterNation = model.camp;
                }
                else if (model.camp == CardNation.Louluo)
                {
                    model.camp = monsterNation;
                }
            }
        }
        return _cardMonster;
    }

    public void RefreshKindLv(int card_kind_lv)
    {
        // Reloads card.json data with the new kind level while keeping the current active skill
        // and small kind. Raw stats, army attributes and the no-lineup fight value are recomputed,
        // and the name is reread from the table.
        this.card_kind_lv = card_kind_lv;
        // 刷新兵种属性
        this.initWithLocalInfoByCardId(cardId, card_kind_lv,false, true, true);
    }

    /// <summary>
    /// 针对卡将库的卡将信息初始化，卡池，可能之前有pcid了
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public CardModel InitLibCard(int cardId, int pcId = 0)
    {
        // Library view at level, skill level and kind level 1. rebirthTimes is left as it is, so a
        // fresh instance computes its stats with rebirth slot 0.
        if (cardId == 0)
        {
            return null;
        }
        this.cardId = cardId;
        this.pcId = pcId;

        // 等级设置为１
        // skilllv设置为１
        this.develop_level = 1;
        this.active_skill_lv = 1;
        this.card_kind_lv = 1;
        this.initWithLocalInfoByCardId(cardId, 1, false, false, false);
        return this;
    }

    public CardModel InitBattleKillCard(int cardId, int lv, int rebirthTimes)
    {
        // Uses the given level and rebirth count, but loads army attributes at kind level 1 and
        // takes the active skill from the table.
        if (cardId == 0)
        {
            return null;
        }
        this.cardId = cardId;
        this.pcId = pcId;

        // 杀敌名将有自己的具体数值，skilllv设置为１
        this.develop_level = lv;
        this.rebirthTimes = rebirthTimes;
        this.active_skill_lv = 1;
        this.initWithLocalInfoByCardId(cardId, 1, false, false, false);
        return this;
    }

    public void initMonsterWithLocalInfoByCardId(int cardId, int card_kind_lv)
    {
        // Monster variant: the name, active skill and small kind already set from the monster row
        // are kept.
        this.initWithLocalInfoByCardId(cardId, card_kind_lv, true, true, true);
    }

    /// <summary>
    /// 初始化卡将基本属性信息
    /// </summary>
    public void InitCardBaseInformation()
    {
        // Integer keys go through int.Parse, and float keys use the invariant culture, so a
        // decimal point parses the same under every device locale. A missing or malformed key
        // throws before _hasConfig is set, so the next call loads everything again.
        if (_hasConfig)
        {
            return;
        }
        _staticBaseHp = int.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_hp"));
        _staticBaseForce = int.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_force"));
        _staticBaseIntell = int.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_intell"));

        // Slots 0..4 follow the rarity values that calculateBaseValues uses as the index.
        _staticBaseRarityInit[0] = float.Parse(ConfigSystem.GetInstance().GetParamByKey("whit_init"), CultureInfo.InvariantCulture);
        _staticBaseRarityInit[1] = float.Parse(ConfigSystem.GetInstance().GetParamByKey("green_init"), CultureInfo.InvariantCulture);
        _staticBaseRarityInit[2] = float.Parse(ConfigSystem.GetInstance().GetParamByKey("blue_init"), CultureInfo.InvariantCulture);
        _staticBaseRarityInit[3] = float.Parse(ConfigSystem.GetInstance().GetParamByKey("purple_init"), CultureInfo.InvariantCulture);
        _staticBaseRarityInit[4] = float.Parse(ConfigSystem.GetInstance().GetParamByKey("orange_init"), CultureInfo.InvariantCulture);

        _staticBaseFight = int.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_fighting_capacity"));
        _staticBaseCost = int.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_cost"));
        _staticBaseExpendSoul = int.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_expend_soul"));

        _staticBaseJuexingRatio1 = float.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_juexing_ratio1"), CultureInfo.InvariantCulture);
        _staticBaseJuexingRatio2 = float.Parse(ConfigSystem.GetInstance().GetParamByKey("cardbase_juexing_ratio2"), CultureInfo.InvariantCulture);

        _hasConfig = true;
    }


    /// <summary>
    /// 根据cardid查找其他的信息
    /// </summary>
    void initWithLocalInfoByCardId(int cardId, int card_kind_lv, bool ignoreName, bool ignoreActiveSkill, bool ignoreArmyKind)
    {
        // Row layout of card.json: name, figure, face, description, base hp/force/intell, sex,
        // camp, small kind, rarity, active skill cd, active skill, advantage type, job, grow rate,
        // four rebirth rates, grade. Ignored columns still advance index so the following columns
        // stay aligned. An unknown cardId logs and returns, leaving earlier state as it was.
        InitCardBaseInformation();
        var dic = DataService.GetData("card.json") as Dictionary<string, object>;
        if (!dic.ContainsKey(cardId.ToString()))
        {
            Debug.LogError("!dicCardJson.ContainsKey() : " + cardId);
            return;
        }
        var lsdata = dic[cardId.ToString()] as List<object>;
        int index = 0;
        if (ignoreName)
        {
            index++;
        }
        else
        {
            this.name = lsdata[index++].ToString();
        }
        // .jpg is appended to both image names.
        this.figure_image = lsdata[index++].ToString() + ".jpg";
        this.face_image = lsdata[index++].ToString() + ".jpg";
        this.describe = lsdata[index++].ToString();
        this._baseHp = float.Parse(lsdata[index++].ToString());
        this._baseForce = float.Parse(lsdata[index++].ToString());
        this._baseIntell = float.Parse(lsdata[index++].ToString());
        this.sex = (CardSex)int.Parse(lsdata[index++].ToString());
        this.camp = (CardNation)int.Parse(lsdata[index++].ToString());
        if (ignoreArmyKind)
        {
            index++;
        }
        else
        {
            this.card_kind_small = int.Parse(lsdata[index++].ToString());
        }

        this.rarity = int.Parse(lsdata[index++].ToString());
        int active_skill_cd_orgin = int.Parse(lsdata[index++].ToString());
        if (ignoreActiveSkill)
        {
            index++;
        }
        else
        {
            this.active_skill = int.Parse(lsdata[index++].ToString());
        }
        this.type = (CardAdvantage)int.Parse(lsdata[index++].ToString());
        this.job = (CardJob)int.Parse(lsdata[index++].ToString());

        // Percent columns are divided by 100: grow 10 becomes 0.1, and rebirth columns 20/40/60/80
        // become slots 1..4, with slot 0 fixed at 0.
        this._growRate = float.Parse(lsdata[index++].ToString()) / 100.0f;
        float[] lsrate = new float[]{0, float.Parse(lsdata[index++].ToString()) / 100.0f, float.Parse(lsdata[index++].ToString()) / 100.0f, float.Parse(lsdata[index++].ToString()) / 100.0f, float.Parse(lsdata[index++].ToString()) / 100.0f};
        this._grade = (CardGrade)int.Parse(lsdata[index++].ToString());

        this._rebirthRate = lsrate;



        // These use develop_level and rebirthTimes as set before this call and the rarity read
        // above, and they overwrite any previous raw values.
        this._hp = this.calculateHp(this.develop_level, this.rebirthTimes);
        this._force = this.calculateForce(this.develop_level, this.rebirthTimes);
        this._intell = this.calculateIntell(this.develop_level, this.rebirthTimes);

        //兵种属性
        this._armyAttriBase = CardModel.GetArmyAttri( this.card_kind_small, card_kind_lv);
        // With a null group the fight value uses only raw hp, raw attack, active skill level,
        // juexing count and own passives.
        _fightWithoutGroup = CalculateFightWithGroup(null);
    }

    int calculateAttri(float _staticBaseValue, float baseValue, int lv, int rebirthTimes)
    {
        // Raw stat = floor(base * (1 + (lv-1)*growRate + rebirthRate[rebirth])). Example: static
        // base 100, rarity multiplier 1.5 and card base 20 give 300; lv 11, grow 0.1 and rebirth
        // slot 0.2 then give 300*2.2 = 660. A rebirthTimes outside 0..4 throws
        // IndexOutOfRangeException.
        float _baseV = calculateBaseValues(_staticBaseValue, baseValue);
        float tyValue = _baseV * (1 + ((lv - 1) * this._growRate) + this._rebirthRate[rebirthTimes]);
        return Mathf.FloorToInt(tyValue);

    }

    /// <summary>
    /// 公共基础值计算
    /// </summary>
    /// <param name="_staticBaseValue"></param>
    /// <param name="baseValue"></param>
    /// <returns></returns>
    float calculateBaseValues(float _staticBaseValue, float baseValue)
    {
        // The product is divided by 10: 100 * 1.5 * 20 / 10 = 300.
        return _staticBaseValue * _staticBaseRarityInit[this.rarity] * baseValue / 10.0f;
    }

    /// <summary>
    /// These reuse the card's own base, grow and rebirth factors with any level, so next-level
    /// costs can be computed without changing the card.
    /// </summary>
    public int calculateHp(int lv, int rebirthTimes)
    {
        return calculateAttri(_staticBaseHp, this._baseHp, lv, rebirthTimes);
    }
    public int calculateForce(int lv, int rebirthTimes)
    {
        return calculateAttri(_staticBaseForce, this._baseForce, lv, rebirthTimes);
    }
    public int calculateIntell(int lv, int rebirthTimes)
    {
        return calculateAttri(_staticBaseIntell, this._baseIntell, lv, rebirthTimes);
    }

    public int CalculateUpSkExpend(int lv, int lvToUp)
    {
        // Returns 0 at or above the max player level. Otherwise the strength difference between
        // the two skill_strength.json rows, scaled by 1 + growRate, is converted with the config
        // statics. Hp base 100, difference 50, grow 0.1, fight base 1000 and soul base 20 give
        // (int)(100*55/1000*20) = 110. A missing level key logs and returns 0.
        if (lv >= Common.GetMaxPlayerLv())
        {
            return 0;
        }
        var dic = DataService.GetData("skill_strength.json") as Dictionary<string, object>;
        if (dic.ContainsKey(lv.ToString()) && dic.ContainsKey(lvToUp.ToString()))
        {
            float shilixiaohaoBefore = float.Parse((dic[lv.ToString()] as List<object>)[0].ToString());
            float shilixiaohaoAfer = float.Parse((dic[lvToUp.ToString()] as List<object>)[0].ToString());
            float wanzhenxi = (shilixiaohaoAfer - shilixiaohaoBefore) * (1 + this._growRate);
            return (int)(_staticBaseHp * wanzhenxi / _staticBaseFight * _staticBaseExpendSoul);
        }
        else
        {
            Debug.LogError("err! key:" + lv + "," + lvToUp);
            return 0;
        }
    }

    public int CaculateDevelopExpend()
    {
        // Cost of going from the current level to the next one: the change in hp times the larger
        // attack stat, ignoring rebirth, plus 6*(next-1)^2. Level 5 with hp 1000 and attack 300
        // (300000) to level 6 with hp 1100 and attack 330 (363000) costs 63000 + 6*25 = 63150. At
        // or above the max player level it returns 0.
        int curLv = this.develop_level;
        if (curLv >= Common.GetMaxPlayerLv())
        {
            return 0;
        }
        int hp = this.calculateHp(curLv, 0);
        int strength = this.calculateForce(curLv, 0);
        int intell = this.calculateIntell(curLv, 0);
        int maxValue = Mathf.Max(strength, intell);
        int cvt = maxValue * hp;
        int upLv = curLv + 1;
        int hpp = this.calculateHp(upLv, 0);
        int strengthp = this.calculateForce(upLv, 0);
        int intellp = this.calculateIntell(upLv, 0);
        int maxValuep = Mathf.Max(strengthp, intellp);
        int cvtp = maxValuep * hpp;
        return cvtp - cvt + 6 * (upLv - 1) * (upLv - 1);
    }

    /// <summary>
    /// 根据兵种等级得到该兵种等级的加成,兵种id和兵种等级
    /// 找到此大兵种的属性加成
    /// </summary>
    /// <param name="card_kind_small_"></param>
    /// <param name="card_kind_lv"></param>
    /// <returns></returns>
    public static ArmyAttriModel GetArmyAttri(int card_kind_small_, int card_kind_lv)
    {
        // Reads one row of the army attribute table by small kind and kind level. An unknown kind
        // logs and returns a default-constructed model, so every stat and bonus keeps its default.
        ArmyAttriModel model = new ArmyAttriModel();
        var dic = CardModelManager.DicArmyAttri;
        if (!dic.ContainsKey(card_kind_small_.ToString()))
        {
            Debug.LogError("err! 兵种属性表中没有此兵种类型：" + card_kind_small_);
        }
        else
        {
            var sdic = dic[card_kind_small_.ToString()] as Dictionary<string, object>;
            if (!sdic.ContainsKey(card_kind_lv.ToString()))
            {
                Debug.LogError("没有这个等级：" + card_kind_lv);
            }
            var lsdata = sdic[card_kind_lv.ToString()] as List<object>;

            // Columns in order: attack speed, distance, move speed, crit rate, tenacity, hit,
            // dodge, armor, skill armor, the two chuantou values, attack bonus, hp bonus, passive
            // id and passive level, 15 in all. critical_per has no column and is always
            // DataDef.kBaseCriticalPer.
            int index = 0;

            // 攻击速度、攻速
            model.atk_speed = float.Parse(lsdata[index++].ToString());
            // 攻击距离
            model.atk_distance = float.Parse(lsdata[index++].ToString());
            // 移动速度
            model.move_speed = float.Parse(lsdata[index++].ToString());
            // 暴击几率
            model.critical_rate = float.Parse(lsdata[index++].ToString());
            // 暴击伤害
            model.critical_per = DataDef.kBaseCriticalPer;
            // 韧性
            model.tenacity = float.Parse(lsdata[index++].ToString());
            // 命中几率
            model.hit_rate = float.Parse(lsdata[index++].ToString());
            // 闪避几率
            model.hide_rate = float.Parse(lsdata[index++].ToString());
            // 物防
            model.armor = float.Parse(lsdata[index++].ToString());
            // 策防
            model.skill_armor = float.Parse(lsdata[index++].ToString());
            // 物穿
            model.armor_chuantou = float.Parse(lsdata[index++].ToString());
            // 策穿
            model.skill_chuantou = float.Parse(lsdata[index++].ToString());
            // 攻击加强系数
            model.atk_bonus = float.Parse(lsdata[index++].ToString());
            // 血量加强系数
            model.hp_bonus = float.Parse(lsdata[index++].ToString());
            // A nonzero psid/pslv here is the army passive that GetAttriPassiveSkillWithoutGroup
            // adds to the card's own list.
            model.psid = int.Parse(lsdata[index++].ToString());
            model.pslv = int.Parse(lsdata[index++].ToString());
        }

        return model;

    }

    /// <summary>
    /// 卡体hp是否经过增强
    /// </summary>
    /// <returns></returns>
    public bool IsHpEnhancedWitGroup(CardGroupModel group)
    {
        // Reports true in replay without checking anything. Otherwise it is true as soon as any of
        // the seven bonus sources is nonzero; they are evaluated left to right with short-circuit,
        // so later lookups are skipped.
        if (isReplay) return true;
        return GetAttriArmy(AttriType.Hp) != 0
            || GetAttriPassiveSkillWithoutGroup(AttriType.Hp) != 0
            || GetAttriTeam(group, AttriType.Hp) != 0
            || GetAddHpByFujiang(group) != 0
            || GetAttriPassiveSkillForGroup(AttriType.Hp, group) != 0
            || GetAttriByEquip(group, AttriType.Hp) != 0
            || GetAttriEquipPassiveSkill(group, AttriType.Hp) != 0;
    }
    /// <summary>
    /// 卡体force是否经过增强
    /// </summary>
    /// <returns></returns>
    public bool IsForceEnhancedWitGroup(CardGroupModel group)
    {
        // Same seven checks, with the force terms.
        if (isReplay) return true;
        return GetAttriArmy(AttriType.Force) != 0
            || GetAttriPassiveSkillWithoutGroup(AttriType.Force) != 0
            || GetAttriTeam(group, AttriType.Force) != 0
            || GetAddAtkByFujiang(group) != 0
            || GetAttriPassiveSkillForGroup(AttriType.Force, group) != 0
            || GetAttriByEquip(group, AttriType.Force) != 0
            || GetAttriEquipPassiveSkill(group, AttriType.Force) != 0;
    }
    /// <summary>
    /// 卡体intell是否经过增强
    /// </summary>
    /// <returns></returns>
    public bool IsIntellEnhancedWitGroup(CardGroupModel group)
    {
        if (isReplay) return true;
        return GetAttriArmy(AttriType.Intell) != 0
            || GetAttriPassiveSkillWithoutGroup(AttriType.Intell) != 0
            || GetAttriTeam(group, AttriType.Intell) != 0
            || GetAddAtkByFujiang(group) != 0
            || GetAttriPassiveSkillForGroup(AttriType.Intell, group) != 0
            || GetAttriByEquip(group, AttriType.Intell) != 0
            || GetAttriEquipPassiveSkill(group, AttriType.Intell) != 0;
    }

    /// <summary>
    /// 三大属性受到的被动技加成，不包含战阵
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    int GetAttriPassiveSkillWithoutGroup(AttriType type)
    {
        // Copies the card's own passives into a new list, so appending the army passive never
        // changes _passiveSkillsList.
        List<PassiveSkillModel> allPs = new List<PassiveSkillModel>();
        allPs.AddRange(_passiveSkillsList);
        var pasiveModel = new PassiveSkillModel(_armyAttriBase.psid, _armyAttriBase.pslv);
        if (pasiveModel.Id != 0)
        {
            allPs.Add(pasiveModel);
        }
        return GetAttriPassiveSkill(type, allPs);
    }

    /// <summary>
    /// 三大属性受到的被动技加成， 包含战阵
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    int GetAttriPassiveSkillForGroup(AttriType type, CardGroupModel group)
    {
        // Only the lineup camp passive, when present, is evaluated here; equipment passives go
        // through GetAttriEquipPassiveSkill.
        List<PassiveSkillModel> allPs = new List<PassiveSkillModel>();
        var pasiveModel = GetPassiveModelByCampAddition(group);
        if (pasiveModel != null && pasiveModel.Id != 0)
        {
            allPs.Add(pasiveModel);
        }
        return GetAttriPassiveSkill(type, allPs);
    }

    int GetAttriPassiveSkill(AttriType type, List<PassiveSkillModel> allPs)
    {
        // Only Permanent-mode passives count. Each affect is evaluated with
        // SkillSystem.CalculateAffectValue and summed per stat: flat ids add the value, percent
        // ids multiply the raw value, and each term is truncated separately. Raw force 500 with a
        // 0.1 percent affect and a flat 20 gives 50 + 20 = 70. All three sums are built and only
        // the requested one is returned; other types log and return 0.
        int outHp = 0;
        int outForce = 0;
        int outIntell = 0;
        for (int j = 0; j < allPs.Count; j++)
        {
            PassiveSkillModel tModel = allPs[j];
            if (tModel != null && tModel.Id != 0 && tModel.Mode == PassiveSkillProcessMode.Permanent)
            {
                foreach (var affect in tModel.TargetAffects)
                {
                    float affV = SkillSystem.CalculateAffectValue(affect);
                    switch (affect.id)
                    {
                        case (int)SAT.Force:
                            outForce += (int)affV;
                            break;
                        case (int)SAT.ForceWihtPrecent:
                            outForce += (int)(_force * affV);
                            break;
                        case (int)SAT.Intell:
                            outIntell += (int)affV;
                            break;
                        case (int)SAT.IntellWithPrecent:
                            outIntell += (int)(_intell * affV);
                            break;
                        case (int)SAT.HpWithPrecent:
                            outHp += (int)(_hp * affV);
                            break;
                        case (int)SAT.Hp:
                            outHp += (int)affV;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        if (AttriType.Hp == type)
        {
            return outHp;
        }
        if (AttriType.Force == type)
        {
            return outForce;
        }
        if (AttriType.Intell == type)
        {
            return outIntell;
        }
        Debug.LogError("err! 没有这个类型");
        return 0;
    }

    /// <summary>
    /// 兵种加成
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    float GetAttriArmy(AttriType type)
    {
        // Percent bonus from the army table, applied to raw values: hp uses hp_bonus, and both
        // force and intell use atk_bonus. Raw force 400 with atk_bonus 25 gives 100. Other types
        // log and return 0.
        if (AttriType.Hp == type)
        {
            return _hp * (_armyAttriBase.hp_bonus / 100);
        }
        if (AttriType.Force == type)
        {
            return _force * (_armyAttriBase.atk_bonus / 100);
        }
        if (AttriType.Intell == type)
        {
            return _intell * (_armyAttriBase.atk_bonus / 100);
        }
        Debug.LogError("err! 没有这个类型");
        return 0;
    }

    /// <summary>
    /// 取得系指weight的装备增强属性值
    /// </summary>
    /// <param name="group"></param>
    /// <param name="type"></param>
    /// <returns></returns>
    public float GetAttriByEquip(CardGroupModel group, AttriType type)
    {
        // Sums the flat stat of the requested type across this card's equipment slots in the
        // group, skipping empty slots; SubCd and unknown types add nothing. No group or no
        // equipment array gives 0.
        if (group == null)
        {
            return 0;
        }
        float ret = 0;
        var dicEquips = group.GetEquips(pcId);
        if (dicEquips == null)
        {
            return ret;
        }
        for (int i = 0; i < dicEquips.Length; i++)
        {
            if (dicEquips[i] == null)
            {
                continue;
            }

            if (type == AttriType.Hp)
            {
                ret += dicEquips[i].hp;
            }
            else if (type == AttriType.Force)
            {
                ret += dicEquips[i].force;
            }
            else if (type == AttriType.Intell)
            {
                ret += dicEquips[i].intel;
            }
            else if (type == AttriType.AtkSpeed)
            {
                ret += dicEquips[i].atkSpeed;
            }
            else if (type == AttriType.MoveSpeed)
            {
                ret += dicEquips[i].moveSpeed;
            }
            else if (type == AttriType.Armor)
            {
                ret += dicEquips[i].armor;
            }
            else if (type == AttriType.ArmorChuantou)
            {
                ret += dicEquips[i].armor_chuantou;
            }
            else if (type == AttriType.SkillArmor)
            {
                ret += dicEquips[i].skillArmor;
            }
            else if (type == AttriType.SkillChuantou)
            {
                ret += dicEquips[i].skill_chuantou;
            }
            else if (type == AttriType.CriticalRate)
            {
                ret += dicEquips[i].criticalRate;
            }
            else if (type == AttriType.CriticalPer)
            {
                ret += dicEquips[i].criticalPer;
            }
            else if (type == AttriType.Tenacity)
            {
                ret += dicEquips[i].tenacity;
            }
            else if (type == AttriType.HitRate)
            {
                ret += dicEquips[i].hiteRate;
            }
            else if (type == AttriType.HideRate)
            {
                ret += dicEquips[i].hideRate;
            }
            else if (type == AttriType.AtkDistance)
            {
                ret += dicEquips[i].atkDistance;
            }
        }
        return ret;
    }

    public int GetAttriEquipPassiveSkill(CardGroupModel group, AttriType type)
    {
        // A null from GetPassiveModelByEquip (no group or no equipment) gives 0.
        var models = GetPassiveModelByEquip(group);
        if (models == null)
        {
            return 0;
        }
        return GetAttriPassiveSkill(type, models);
    }

    public List<PassiveSkillModel> GetPassiveModelByEquip(CardGroupModel group)
    {
        // Merges passives from all equipment slots so each skill Id appears once, at its highest
        // level: Id 301 at level 2 on one item and level 4 on another yields one level-4 model.
        // Returns null for no group or no equipment, and an empty list when the items carry none.
        if (group == null)
        {
            return null;
        }
        float ret = 0;
        var dicEquips = group.GetEquips(pcId);
        if (dicEquips == null)
        {
            return null;
        }
        var lsRet = new List<PassiveSkillModel>();
        var dicSameIds = new Dictionary<int, PassiveSkillModel>();
        for (int i = 0; i < dicEquips.Length; i++)
        {
            if (dicEquips[i] == null)
            {
                continue;
            }
            var lsEquipPassive = dicEquips[i].nomalSkills;
            for (int j = 0; j < lsEquipPassive.Count; j++)
            {
                var pModel = lsEquipPassive[j];
                if (pModel == null)
                {
                    continue;
                }
                if (dicSameIds.ContainsKey(pModel.Id))
                {
                    var cached = dicSameIds[pModel.Id];
                    // On equal levels the first model seen is kept.
                    if (cached.Lv < pModel.Lv)
                    {
                        dicSameIds[pModel.Id] = pModel;
                    }
                }
                else
                {
                    dicSameIds[pModel.Id] = pModel;
                }
            }
        }
        foreach (var item in dicSameIds)
        {
            lsRet.Add(item.Value);
        }
        return lsRet;
    }

    #region 战斗力
    /// <summary>
    ///根据整个阵容，计算战斗力
    /// 改成new 战斗力计算方式
    /// </summary>
    /// <param name="group"></param>
    /// <returns></returns>
    public int CalculateFightWithGroup(CardGroupModel group)
    {
        //添加了卡将的血量和攻击力以后再算
        int tyHp = _hp + (group != null ? GetAddHpByFujiang(group) : 0);
        // Only raw hp and raw attack plus fujiang contributions enter this product. Army, passive,
        // team and equipment stat bonuses stay out, and equipment is counted separately below.
        // With a null group the fujiang terms are skipped.
        int tyAtk = atkOrigin + (group != null ? GetAddAtkByFujiang(group) : 0);

        //添加了卡将的速度以后的技能cd
        float skilCd = group != null ? GetSubCd(group) : 0;
        //实力与卡将属性之前的部分
        var dic = DataService.GetData("skill_strength.json") as Dictionary<string, object>;
        // An active skill level missing from skill_strength.json falls back to the max player
        // level row.
        int beforeShiLiLv = -1;
        if (dic.ContainsKey(active_skill_lv.ToString()))
        {
            beforeShiLiLv = active_skill_lv;
        }
        else
        {
            beforeShiLiLv = Common.GetMaxPlayerLv();
        }
        
        // A juexingTimes of 1 or 2 selects the matching config ratio; any other count leaves the
        // multiplier at 1.
        float _staticBaseJuexingRatio = 1;            // 觉醒系数
        if (juexingTimes == 1)
        {
            _staticBaseJuexingRatio = _staticBaseJuexingRatio1;
        }
        else if (juexingTimes == 2)
        {
            _staticBaseJuexingRatio = _staticBaseJuexingRatio2;
        }
        var lsdata = dic[beforeShiLiLv.ToString()] as List<object>;
        float beforeShi = float.Parse(lsdata[0].ToString());
        float beforeShiX = beforeShi * _staticBaseJuexingRatio * (1 + this._growRate);
        // Dividing by 1 - skilCd raises skill strength with cooldown reduction: skilCd 0.2
        // multiplies it by 1.25.
        beforeShiX /= (1-skilCd);
        //添加了卡将技能的实力公式之前的部分
        var pdic = DataService.GetData("passive_skill_strength.json") as Dictionary<string, object>;
        int msgShili = 0;
        // Each passive with a positive id and level adds the strength column of
        // passive_skill_strength.json for its level, falling back to the max passive level row;
        // the id itself does not change the value.
        for (int i = 0; i < passiveSkillsList.Count;i++ )
        {
            if (passiveSkillsList[i] != null)
            {
                int pshili = 0;
                int psid = passiveSkillsList[i].Id;
                int pslv = passiveSkillsList[i].Lv;
                if (psid > 0 && pslv>0)
                {
                    if (pdic.ContainsKey(pslv.ToString()))
                    {
                        var dicp = pdic[pslv.ToString()] as Dictionary<string, object>;
                        pshili = int.Parse(dicp["strength"].ToString());
                    }
                    else
                    {
                        var dicp = pdic[Common.GetMaxPassiveSKillLv().ToString()] as Dictionary<string, object>;
                        pshili = int.Parse(dicp["strength"].ToString());
                    }
                }
                msgShili += pshili;
            }
        }

        var edic = DataService.GetData("equipment_fight.json") as Dictionary<string, object>;
        int equipment_fight = 0;
        // Equipment counts only when the group maps this exact object in dicGroupEquip. Each item
        // whose rarity row has three values adds base + per-level*equipLevel +
        // per-juexing*jueXingTime, so row [100, 10, 50] at level 3 with jueXingTime 1 adds 180. A
        // row of another length logs and adds nothing, and an unknown rarity adds nothing.
        if ( group != null && group.dicGroupEquip.ContainsKey(this) )
        {
            var equips = group.dicGroupEquip[this];
            if (equips != null)
            {
                for (int i = 0; i < equips.Length; i++)
                {
                    if (equips[i] == null)
                    {
                        continue;
                    }
                    var abc = equips[i];
                    if (edic.ContainsKey(abc.rarity.ToString()))
                    {
                        var list = edic[abc.rarity.ToString()] as List<object>;
                        if (list.Count == 3)
                        {
                            int baseFight = int.Parse(list[0].ToString());
                            int lvFight = int.Parse(list[1].ToString()) * abc.equipLevel;
                            int juexingFight = int.Parse(list[2].ToString()) * abc.jueXingTime;
                            equipment_fight += baseFight + lvFight + juexingFight;
                        }
                        else
                        {
                            Debug.LogError("装备战斗力 返回数据长度不对 " + list.Count );
                        }

                    }
                }
            }
        }
        // Final value: (hp*atk + static hp base * skill strength) / fight base * cost base,
        // truncated, plus passive and equipment strength. Example: 1000*300 + 100*500 = 350000, /
        // 1000 * 2 = 700, plus 40 passive and 180 equipment gives 920. hp*atk is computed in int
        // arithmetic before the conversion to float.
        return (int)((tyHp * tyAtk + CardModel._staticBaseHp * beforeShiX) / _staticBaseFight * _staticBaseCost) + msgShili + equipment_fight;
    }
    #endregion

}
