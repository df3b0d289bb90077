/*
 * Holds skill definitions and builds per-skill effects from JSON configuration. SkillInfo bundles
 * a skill's id and level with a SkillBase, a SkillAffect and two lists of NewSkillAffect.
 * SkillBase keeps most of its numbers in ObscuredTypes behind plain properties. The four-argument
 * NewSkillAffect constructor reads a row from skill_affect.json through DataService and derives
 * real_value and duration from the caller's DPS, cooldown and duration. It then resolves the
 * suffer effect and sound paths through effect_path.json and sound_path.json.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Groups one skill's id and level with its base data, its SkillAffect values and two lists of
/// NewSkillAffect. SkillModel copies these references out.
/// </summary>
public class SkillInfo {
    public int ID;
    public int Lv;

    public SkillBase skBase;
    public SkillAffect skAffect;
    public List<NewSkillAffect> Affects;
    public List<NewSkillAffect> SelfAffects;

}

public class SkillBase
{
    /// <summary>
    /// Numeric fields are stored as ObscuredInt or ObscuredFloat and exposed as plain int or float
    /// properties, using the library's implicit conversions in both directions.
    /// </summary>
    private ObscuredInt _ID;
    public int ID
    { 
        get { return _ID; } 
        set { _ID = value; } 
    }
    private ObscuredInt _Lv;                                   //技能等级
    public int Lv
    {
        get { return _Lv; }
        set { _Lv = value; } 
    }
    public string NameWithoutLv = string.Empty;   //技能名字，没有等级
    public string Name = string.Empty; //技能名字
    public string Desc = string.Empty;         //技能描述
    public SkillCameraType CameraType;
    public TargetType TargetType;

    public SkillBaseType type;

    private ObscuredFloat _Radius;
    public float Radius {
        get { return _Radius; }
        set { _Radius = value; } 
    }
    private ObscuredFloat _RangeLimit;                             //限制的攻击范围
    public float RangeLimit
    {
        get { return _RangeLimit; } 
        set { _RangeLimit = value; }

    }
    private ObscuredInt _MaxTargetsNumber;                          //最大目标数
    public int MaxTargetsNumber
    { 
        get { return _MaxTargetsNumber; } 
        set { _MaxTargetsNumber = value; } }

    private ObscuredFloat _MaxCoolDownTime;                              //技能释放最大冷却时间
    public float MaxCoolDownTime { 
        get { return _MaxCoolDownTime; } 
        set { _MaxCoolDownTime = value; } 
    }
    private ObscuredFloat _MinCoolDownTime;                               //技能释放最小冷却时间
    public float MinCoolDownTime { 
        get { return _MinCoolDownTime; } 
        set { _MinCoolDownTime = value; } 
    }
    
    private ObscuredFloat _Duration;                                     //技能影响持续时间
    public float Duration { 
        get { return _Duration; } 
        set { _Duration = value; } 
    }
    

    private ObscuredFloat _base_dps;
    public float base_dps {
        get { return _base_dps; }
        set { _base_dps = value; } 
    }

    private ObscuredFloat _dps_grow_ratio;                            //提升比例
    public float dps_grow_ratio
    {
        get { return _dps_grow_ratio; }
        set { _dps_grow_ratio = value; } 
    }

    public string target_affects; //技能产生效果后对目标伤害的数值计算
    public string self_affects; //技能产生的新影响
    private ObscuredFloat _TriggerRatio;                                 //技能触发概率
    public float TriggerRatio
    { 
        get { return _TriggerRatio; } 
        set { _TriggerRatio = value; } 
    }

    public string sIssueEffect = string.Empty;                        //施放时的加载的特效
    public string sIssueSound = string.Empty;                         //施放时的音效

    public string sRailEffect = string.Empty;                          //施放时的技能轨迹特效
    public string sRailSound = string.Empty;                           //施放时的技能轨迹音效


    public string sSufferEffect = string.Empty;                       //受击时的加载的特效
    public string sSufferSound = string.Empty;                        //受击时的音效

    public string sIcon = string.Empty;                         //图标
    /// <summary>
    /// Starts as an empty list, so callers can add to it without a null check.
    /// </summary>
    public List<string> Sounds = new List<string>();                 //全局的技能音效
    public string sNameImg = string.Empty;                      //名字图片
    
}

/// <summary>
/// A plain field bag: numeric and bool fields start at their type defaults, and only the three
/// string fields are initialised, each to empty.
/// </summary>
public class SkillAffect {
    public int skillId;                //所属技能的技能Id
    public int skillLv;                    //技能等级
    public int basehurt;
    public float basehurt_ratio;
    public float bh_force;
    public float bh_hp;
    public float bh_intel;
    public float bh_suckhp;
    public float bh_hitback;
    public bool bh_charge;
    public float duration;
    public int dr_hit;
    public float dh_force;
    public float dh_hp;
    public float dh_intel;
    public float ds_fear;
    public float ds_no_atk;
    public float ds_no_sk;
    public float ds_no_move;
    public float ds_no_recover;
    public float ds_no_hide;
    public int ds_addhp;
    public int ds_addintel;
    public int ds_addforce;
    public bool ds_lock;
    public int ds_subatk;
    public float ds_suckatk_ratio;
    public float ds_subhit_ratio;
    public int restore;
    public float res_ratio;

    public bool rebirth;
    public bool dead;

    public int atker_restore;
    public float atker_restoreratio;
    public int atker_addatk;
    public float atker_atkratio;
    public float atker_subhurt_ratio;

    public string ds_addcd = string.Empty;
    public string ds_subcd = string.Empty;

    public string get_psk = string.Empty;
}

/// <summary>
/// One effect that a skill applies. The parameterless constructor leaves the fields at their
/// defaults (enabled true, the two path strings empty), while the four-argument constructor fills
/// them from configuration.
/// </summary>
public class NewSkillAffect
{
	public int skillId;                //所属技能的技能Id

    public int skillLv;

    public int id;                //技能影响的类型

    public string name;

    public string desc;
    public int effect_id;               //效果ID
    public SkillAffectTrigger trigger;  //触发类型
    public bool is_fixed;      //是否为固定值
    public float trigger_ratio;      //触发概率
    public SkillAffectTargetType target_type;//作用对象
    public float duration;          //持续时间
    public SkillAffectParamType param_type;//参数类型
    public float real_value;      //参数值

    public bool addition_hp;
    public bool addition_force;
    public bool addition_intel;

    public string suffer_effect = string.Empty;
    public string suffer_sound = string.Empty;
    public bool enabled = true;

    public NewSkillAffect ()
	{
	}

    /// <summary>
    /// Reads the config row for id from skill_affect.json, parsing every value from its string form
    /// and treating a flag as true only when it equals 1. It then derives real_value and duration
    /// from the caller's DPS, cooldown and duration, and resolves the suffer effect and sound
    /// paths.
    /// </summary>
    public NewSkillAffect (int id, float realDps, float realCD, float realDuration)
	{
        this.id = id;

        var skill = DataService.GetData ("skill_affect.json") as Dictionary<string, object>;
        if (!skill.ContainsKey (id.ToString ())) {
			Debug.LogError ("无此ID" + id.ToString ());
		}

		// Rows are keyed by the id's decimal string.
		var skinfo = skill [id.ToString ()] as Dictionary<string, object> ; 

		name = skinfo ["name"].ToString();
		desc = skinfo ["desc"].ToString();
		trigger = (SkillAffectTrigger)int.Parse (skinfo ["trigger"].ToString ());
		is_fixed = int.Parse (skinfo ["is_fixed"].ToString ()) == 1;
		trigger_ratio = float.Parse (skinfo ["trigger_ratio"].ToString ());
        target_type = (SkillAffectTargetType)int.Parse (skinfo ["target_type"].ToString ());
		duration = realDuration;
		param_type = (SkillAffectParamType)int.Parse (skinfo ["param_type"].ToString ());

		addition_hp = int.Parse (skinfo ["addition_hp"].ToString ()) == 1;
		addition_force = int.Parse (skinfo ["addition_force"].ToString ()) == 1;
		addition_intel = int.Parse (skinfo ["addition_intel"].ToString ()) == 1;

		float eff_base_value = float.Parse (skinfo ["param_base_value"].ToString ());
		float realDpsRatio = float.Parse (skinfo ["real_dps_ratio"].ToString ());
		float effBaseCD = float.Parse (skinfo ["base_cd"].ToString ());
		float effBaseDPS = float.Parse (skinfo ["base_dps"].ToString ());
		float effBaseDur = float.Parse (skinfo ["duration"].ToString ());

		if (is_fixed) {
			real_value = eff_base_value;
		} else {
			if (realCD > 0f) {
				// A non-fixed value scales the base value by comparing the caller's cooldown times
				// DPS with the configured pair, with real_dps_ratio read as a percentage. For
				// example, base value 20, base_cd 10, base_dps 50, ratio 100, realCD 2 and realDps
				// 50 give 100 / 500 * 20 = 4.
				real_value = realCD * realDps / (effBaseCD * effBaseDPS * realDpsRatio / 100f) * eff_base_value;
			} else {
				// With no positive cooldown, only DPS is compared: realDps 25 against base_dps 50
				// at ratio 100 gives half the base value.
				real_value = realDps / (effBaseDPS * realDpsRatio / 100f) * eff_base_value;
			}
            // The result is held within (0, base value]: anything above is cut to the base value,
            // and anything zero or negative becomes 1.
            if (real_value > eff_base_value) {
                real_value = eff_base_value;
            }
            if (real_value <= 0f) {
                real_value = 1f;
            }
		}
		    
		if (realDuration > 0f) {
			// When the row has no duration, the effect gets none either, and real_value is left as
			// it is.
			if (effBaseDur == 0f) {
				Debug.LogWarning ("Configure Warning: Skill affect duration = 0, but real duration = " + realDuration);
				duration = 0f;
			} else {
				// A positive caller duration rescales the value by configured duration over real
				// duration, even for fixed values and after the cap above. A base duration of 4
				// with a real duration of 2 doubles the value.
				real_value = effBaseDur / realDuration * real_value;
				duration = realDuration;
			}

		} else {
			// Without a positive caller duration, the configured duration is used unchanged.
			duration = effBaseDur;
		}

        effect_id = int.Parse (skinfo ["effect_id"].ToString ());

		// init effect suffer and sound
		var effect_id_str = skinfo ["effect_id"].ToString ();
        // The effect id indexes effect_path.json, whose row gives the effect path and a sound id,
        // and that sound id in turn indexes sound_path.json.
        var effect_json = DataService.GetData ("effect_path.json") as Dictionary<string, object>;
        var effect = effect_json [effect_id_str] as Dictionary<string, object>;
		suffer_effect = effect ["path"].ToString ();
		var sound_id_str = effect ["sound"].ToString ();
		var sound_json = DataService.GetData ("sound_path.json") as Dictionary<string, object>;
		var sound = sound_json [sound_id_str] as Dictionary<string, object>;
		suffer_sound = sound ["path"].ToString ();
		// An effect path of "0" is replaced by DataDef.kNullEffect, while the sound path is kept
		// as read.
		if (suffer_effect == "0") {
			suffer_effect = DataDef.kNullEffect;
		}


    }




}
