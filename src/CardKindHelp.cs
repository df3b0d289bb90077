/*
 * Fills the army-kind help panel for one card. InitCard must store the group and card before
 * Start, which writes every attribute label once from the card's army data for that group. Each
 * label comes from a localized template with '#' replaced. Labels whose attribute gets a positive
 * team or equipment bonus have their color tag switched to green. The kind name and the restraint
 * texts follow, and the restraint texts are built up step by step.
 */
using UnityEngine;

//兵种帮助界面
public class CardKindHelp : MonoBehaviour 
{

    public UILabel name;
    public UILabel gongJiFanWei;
    public UILabel baoJi;
    public UILabel baojishanghai;
    public UILabel huJia;
    public UILabel attackSpeed;
    public UILabel renXing; //韧性
    public UILabel mingZhong;
    public UILabel shanBi;
    public UILabel yiDong;  //移动速度

    public UILabel faKang; //法术防抗
    public UILabel huJiaChuanTou; //护甲穿透
    public UILabel faShuChuanTou; //法术穿透



    public UILabel gongJiLiJiaCheng;  //攻击力加成
    public UILabel xueLiangJiaCheng;

    public UILabel passiveSkillName; //被动名称
    public UILabel passiveSkillDesc; //被动描述
    

	public UILabel baseRestraint;

    public UILabel SpecialRestraint;
    public UILabel exclusiveRestraint;
    //克制对象
    public UILabel restrainTitle;   //新添加一行显示军种克制对象，对应战斗力的[克制对象]

    
    
	
	public UILabel armyRestraint;

    CampItemModel _model;
    CardGroupModel _group;
    CardModel _currCard;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so inst is null whenever no panel is alive.
    /// </summary>
    static CardKindHelp _inst;
    public static CardKindHelp inst {
        get { return _inst ; }
    }

    /// <summary>
    /// Has to run before Start. Calling it afterwards does not redraw the labels.
    /// </summary>
    public void InitCard(CardGroupModel group, CardModel cm)
    {
        _group = group;
        _currCard = cm;
    }

	void Awake()
    {
        _inst = this;
    }
    void OnDestroy()
    {
        _inst = null;
    }

    void Start()
    {
        InitBasicInfo(_group, _currCard);
    }
	
	// Update is called once per frame
	void Update () {
	
	}


    //英杰会修改军种属性，佩戴装备也有加成
    private void InitBasicInfo(CardGroupModel group, CardModel cm)
    {   
        restrainTitle.text = Strings._(Strings.Restrain);

       // Every attribute label below reads from this one object.
       ArmyAttriModel armyAttri = cm.GetArmyData(group);


        gongJiFanWei.text = Strings._(Strings.GongJiFanWei).Replace("#", Common.RoundFloat(armyAttri.atk_distance, 2).ToString());//攻击范围
        baoJi.text = Strings._(Strings.BaoJi).Replace("#", (Common.RoundFloat(armyAttri.critical_rate, 2)).ToString());
        // Critical damage is shown as a total multiplier: critical_per 0.5 gives (1 + 0.5) × 100 =
        // "150%".
        baojishanghai.text = Strings._(Strings.BaoJiPer).Replace("#", ( 1+Common.RoundFloat(armyAttri.critical_per, 2))*100+"%");
        attackSpeed.text = Strings._(Strings.GongSu).Replace("#", Common.RoundFloat(armyAttri.atk_speed, 2).ToString());
        renXing.text = Strings._(Strings.RenXing).Replace("#", Common.RoundFloat(armyAttri.tenacity, 2).ToString());
        mingZhong.text = Strings._(Strings.MingZhong).Replace("#", Common.RoundFloat(armyAttri.hit_rate, 2).ToString());
        shanBi.text = Strings._(Strings.ShanBi).Replace("#", Common.RoundFloat(armyAttri.hide_rate, 2).ToString());
        yiDong.text = Strings._(Strings.YiDong).Replace("#", Common.RoundFloat(armyAttri.move_speed, 2).ToString());


        huJia.text = Strings._(Strings.HuJia).Replace("#", Common.RoundFloat(armyAttri.armor, 2).ToString());

        // Unlike the labels above, these three values are not rounded.
        faKang.text = Strings._(Strings.SkillHuJia).Replace("#", armyAttri.skill_armor.ToString());        
        
        huJiaChuanTou.text = Strings._(Strings.HuJiaChuanTou).Replace("#", armyAttri.armor_chuantou.ToString());

        faShuChuanTou.text = Strings._(Strings.FaShuChuanTou).Replace("#", armyAttri.skill_chuantou.ToString());

         // Bonuses are shown as stored with "%" appended, so 10 gives "10%".
         gongJiLiJiaCheng.text = Strings._(Strings.GongJiLiJiaCheng).Replace("#", (armyAttri.atk_bonus).ToString() + "%");  
          xueLiangJiaCheng.text = Strings._(Strings.XueLiangJiaCheng).Replace("#", (armyAttri.hp_bonus).ToString() + "%");

        //英杰属性、佩戴装备的颜色显示上绿色高亮背景
        if (cm.GetAttriTeam(group, AttriType.AtkSpeed) > 0 || cm.GetAttriByEquip(group, AttriType.AtkSpeed) > 0)
        {
            attackSpeed.text = attackSpeed.text.Replace("[FFF592]", "[00FF00]");

        }

        if (cm.GetAttriTeam(group, AttriType.MoveSpeed) > 0 || cm.GetAttriByEquip(group, AttriType.MoveSpeed) > 0)
        {
            yiDong.text = yiDong.text.Replace("[FFF592]", "[00FF00]");
        }

        if (cm.GetAttriTeam(group, AttriType.HitRate) > 0 || cm.GetAttriByEquip(group, AttriType.HitRate) > 0)
        {
            mingZhong.text = mingZhong.text.Replace("[FFF592]", "[00FF00]");
        }

        if (cm.GetAttriTeam(group, AttriType.CriticalRate) > 0 || cm.GetAttriByEquip(group, AttriType.CriticalRate) > 0)
        {
            baoJi.text = baoJi.text.Replace("[FFF592]", "[00FF00]");
        }

        if (cm.GetAttriTeam(group, AttriType.CriticalPer) > 0 || cm.GetAttriByEquip(group, AttriType.CriticalPer) > 0)
        {
            baojishanghai.text = baojishanghai.text.Replace("[FFF592]", "[00FF00]");
        }

        if (cm.GetAttriTeam(group, AttriType.HideRate) > 0 || cm.GetAttriByEquip(group, AttriType.HideRate) > 0)
        {
            shanBi.text = shanBi.text.Replace("[FFF592]", "[00FF00]");
        }

        if (cm.GetAttriTeam(group, AttriType.Tenacity) > 0 || cm.GetAttriByEquip(group, AttriType.Tenacity) > 0)
        {
            renXing.text = renXing.text.Replace("[FFF592]", "[00FF00]");
        }

        if (cm.GetAttriTeam(group, AttriType.Armor) > 0 || cm.GetAttriByEquip(group, AttriType.Armor) > 0)
        {
            huJia.text = huJia.text.Replace("[FFF592]", "[00FF00]");
        }

        if (cm.GetAttriTeam(group, AttriType.AtkDistance) > 0 || cm.GetAttriByEquip(group, AttriType.AtkDistance) > 0)
        {
            gongJiFanWei.text = gongJiFanWei.text.Replace("[FFF592]", "[00FF00]");
        }

        //法术防抗
        if (cm.GetAttriTeam(group, AttriType.SkillArmor) > 0 || cm.GetAttriByEquip(group, AttriType.SkillArmor) > 0)
        {
            faKang.text = faKang.text.Replace("[FFF592]", "[00FF00]");
        }
        //护甲穿透
        if (cm.GetAttriTeam(group, AttriType.ArmorChuantou) > 0 || cm.GetAttriByEquip(group, AttriType.ArmorChuantou) > 0)
        {
            huJiaChuanTou.text = huJiaChuanTou.text.Replace("[FFF592]", "[00FF00]");
        }
        //法术穿透
        if (cm.GetAttriTeam(group, AttriType.SkillChuantou) > 0 || cm.GetAttriByEquip(group, AttriType.SkillChuantou) > 0)
        {
            faShuChuanTou.text = faShuChuanTou.text.Replace("[FFF592]", "[00FF00]");
        }
       
        //兵种名
        _model = Common.GetCampDataWithoutLv(cm.card_kind_small);
        name.text = _model.name;

        // 军种，兵种相生相克
     //克制倍率
		int restrainRate = int.Parse(ConfigSystem.GetInstance().GetParamByKey("army_camp_restrain"));

		// kindBig is used as an index into RestrainArmy.
		string bigArmyName = Strings._(Strings.RestrainArmy[(int)_model.kindBig]);
		
        string str = Strings._(Strings.ArmyRestraintBasic).Replace("#", bigArmyName);	

        baseRestraint.text = str;

        // A specialRestrain of 0 means there is no special restraint line.
        if (_model.specialRestrain != 0)
        {
            string smlArmyName = Common.GetCampDataWithoutLv(_model.specialRestrain).name;
            // str accumulates. SpecialRestraint gets the basic line, a newline and the special
            // line. exclusiveRestraint gets all parts added so far plus the camp line.
            str = str + "\n" + Strings._(Strings.ArmyRestraintSpecial).Replace("#", smlArmyName);
            SpecialRestraint.text = str;
        }else
        {
            SpecialRestraint.text = string.Empty;
        }
        

        // 阵营提供的攻击增益
        if (_model.camp != (int)Camp.None)
        {
           
            string campName = Strings._(Strings.Camp[_model.camp]);
            
            string campName2 = Strings._(Strings.Camp2[_model.camp]);
            
            // In the camp template, '@' is the camp name, '$' is the second camp name and '#' is
            // the restrain rate.
            str = str+ Strings._(Strings.ArmyRestraintPersonal).Replace("@", campName).Replace("$", campName2).Replace("#", restrainRate.ToString());
            		
            exclusiveRestraint.text = str;
        }else
        {
            exclusiveRestraint.text = string.Empty;
        }


        // armyRestraint always gets the full accumulated text, even when the special and camp
        // lines are empty.
        armyRestraint.text = str;
    }


    void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 38);
    }
}
