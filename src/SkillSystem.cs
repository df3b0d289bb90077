/*
 * Builds skill data from JSON tables read through DataService and turns it into colored display
 * text. querySkill finds a skill row in skill.json and parses it with getSkillBaseActive, which
 * resolves effect and sound paths through SetSkBaseCommon. It then splits the row's target and
 * self affect id lists into NewSkillAffect objects. CompoundSkillDescription and
 * CompoundPassiveSkillDescription later fill placeholders in the description with radius,
 * duration, cooldown and per-affect values. A lazily created singleton carries the instance
 * methods, and the parsing and description helpers are static.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using BattleLogic;


public class SkillSystem
{
    public  delegate void OnRequestSkillSuccess();
    public  OnRequestSkillSuccess _onReqSuccess;

    private static SkillSystem _instance;
    private List<SkillInfo> _skills = new List<SkillInfo>();
    /// <summary>
    /// Localized connective words that formateSkillDesc puts before each appended affect
    /// description; it picks index 0 or 1 at random.
    /// </summary>
    string[] kConnectWord = new string[]
    {
        Strings._(Strings.And1, true)
        ,Strings._(Strings.And2, true)
        ,Strings._(Strings.And3, true)
    };
    /// <summary>
    /// Color tags for description text. Each inserted value is written as kColors[n] + text +
    /// kColors[0], and every description also opens with kColors[0], so the text after a value goes
    /// back to that opening color.
    /// </summary>
    public static string[] kColors = new string[] { "[ffffff]", "[5fab1c]", "[fff76a]", "[e03215]", "[76bae1]", "[c364ff]", "[000000]" };
    public List<SkillInfo> CurrentResponseSkills
    {
        get { return _skills; }
    }

    /// <summary>
    /// Returns null with a logged error when the id is 0, the level is 0, or the id is missing from
    /// skill.json. skill.json is keyed by the id as a string, so querySkill(1001, 3) reads
    /// skillList["1001"]. Each entry is the positional row list that getSkillBaseActive reads.
    /// </summary>
    public SkillInfo querySkill(int skId, int skLv)
    {
        if (skId == 0)
        {
            Debug.LogError("此卡牌配置的技能ID为0，没有技能！");
            return null;
        }

        if (skLv == 0)
        {
            Debug.LogError("配置表错误！此卡牌的技能ID不为0，但是等级却为0！技能ID:" + skId);
            return null;
        }

        Dictionary<string, object> skillList = DataService.GetData("skill.json") as Dictionary<string, object>;
        if (!skillList.ContainsKey(skId.ToString()))
        {
            Debug.LogError("t_skill_new表中没有配置此技能ID： " + skId);
            return null;
        }

        List<object> stateList = skillList[skId.ToString()] as List<object>;

        SkillInfo info = new SkillInfo();
        info.ID = skId;
        info.Lv = skLv;

        // 科目二 技能描述部分处理
        info.skBase = getSkillBaseActive(skId, skLv, stateList);
        // Target and self affects are built from the same SkillBase, so both carry its
        // level-scaled dps, cooldown and duration.
        info.Affects = getNewSkillAffects(info.skBase,false);
        info.SelfAffects = getNewSkillAffects(info.skBase, true);

        return info;
    }
    /// <summary>
    /// Creates the instance on the first call; every later call returns that same object.
    /// </summary>
    public static SkillSystem GetInstance()
    {
        if (_instance == null)
        {
            _instance = new SkillSystem();
        }
        return _instance;
    }


    /// <summary>
    /// Parses a passive skill row in a fixed column order that differs from the active layout: icon
    /// third, then trigger and exchangeable. Trigger, exchangeable and the actype column are also
    /// handed back through the ref parameters; on either early return they keep the caller's
    /// values. An id of 0 or a null list logs an error and returns an empty SkillBase. When no App
    /// exists or it ignores skill activation, the result has ID 0, which getNewSkillAffects treats
    /// as having no affects.
    /// </summary>
    public static SkillBase getSkillBasePassive(int skId, int skLv,
        List<object> listBase, 
        ref string ref_exchangeable,
        ref string ref_trigger,
        ref string ref_mode)
    {
        SkillBase base1 = new SkillBase();
        if (skId == 0 || listBase == null)
        {
            Debug.LogError("error! skill id: " + skId);
            return base1;
        }

        // 如果是忽略技能的允许配置会为空
        if (App.GetInstance() == null || App.GetInstance().ignoreActivateSkill)
        {
            base1.ID = 0;
            return base1;
        }

        base1.ID = skId;
        base1.Lv = skLv;

        // index++ walks the row one column at a time, so the row needs at least 19 entries and any
        // extra entries are ignored. Inserting a column shifts every read below it.
        int index = 0;
        string name = listBase[index++].ToString();
        string desc = listBase[index++].ToString();
        string iconName = listBase[index++].ToString();
        string trigger = listBase[index++].ToString();
        string exchangeable = listBase[index++].ToString();
        string tgType = listBase[index++].ToString();
        string radius = listBase[index++].ToString();
        string actype = listBase[index++].ToString();
        string tgMaxnum = listBase[index++].ToString();
        string maxCD = listBase[index++].ToString();
        string duration = listBase[index++].ToString();
        string issueEffId = listBase[index++].ToString();
        string railEffId = listBase[index++].ToString();
        string sufferEffId = listBase[index++].ToString();
        string sounds = listBase[index++].ToString();
        string target_affects = listBase[index++].ToString();
        string base_dps = listBase[index++].ToString();
        string dps_grow_ratio = listBase[index++].ToString();
        string self_affects = listBase[index++].ToString();

        ref_exchangeable = exchangeable;
        ref_trigger = trigger;
        ref_mode = actype;

        base1.NameWithoutLv = name;
        // The display name is the plain name, a space and the level: "Fire" at level 3 becomes
        // "Fire 3".
        string nextLevelPrefix = " " + skLv.ToString();
        base1.Name = base1.NameWithoutLv + nextLevelPrefix;
        base1.Desc = desc;
        base1.sIcon = iconName;

        // int.Parse and float.Parse use the current culture and throw on non-numeric cells, so one
        // malformed cell aborts the whole parse.
        base1.TargetType = (TargetType)int.Parse(tgType);
        base1.Radius = float.Parse(radius);
        base1.MaxTargetsNumber = int.Parse(tgMaxnum);
        base1.MaxCoolDownTime = float.Parse(maxCD);
        base1.Duration = float.Parse(duration);
        // Throws if any of the three effect ids is missing from effect_path.json, or if any of
        // their sound ids or the listed sounds is missing from sound_path.json.
        SetSkBaseCommon(base1, issueEffId, railEffId, sufferEffId, sounds);
        // 从这个函数改的， 所以额外加的属性都要补充到这里
        base1.target_affects = target_affects;
        base1.base_dps = float.Parse(base_dps);
        base1.dps_grow_ratio = float.Parse(dps_grow_ratio);
        base1.self_affects = self_affects;
        base1.TriggerRatio = float.Parse(sufferEffId);

        return base1;
    }

    //
    ///   set基本技能属性
    public static SkillBase getSkillBaseActive(int skId, int skLv,
        List<object> listBase)
    {
        // Same guards and results as getSkillBasePassive, but reads the active layout: camera type
        // second, a range-limit column, and the icon fourteenth. The row must also hold at least
        // 19 entries.
        SkillBase base1 = new SkillBase();
        if (skId == 0 || listBase == null)
        {
            Debug.LogError("error! skill id: " + skId);
            return base1;
        }

        // 如果是忽略技能的允许配置会为空
        if (App.GetInstance() == null || App.GetInstance().ignoreActivateSkill)
        {
            base1.ID = 0;
            return base1;
        }

        base1.ID = skId;
        base1.Lv = skLv;

        int index = 0;
        string skeName = listBase[index++].ToString();
        string skType = listBase[index++].ToString();
        string skDesc = listBase[index++].ToString();
        string skCommType = listBase[index++].ToString();
        string skTarget= listBase[index++].ToString();
        string skRadius = listBase[index++].ToString();
        string skRagLimit = listBase[index++].ToString();
        string skTargetNum = listBase[index++].ToString();
        string skMaxCD = listBase[index++].ToString();
        string skDuration = listBase[index++].ToString();
        string skIssueEffId = listBase[index++].ToString();
        string skRailEffId = listBase[index++].ToString();
        string skSufferEffId = listBase[index++].ToString();
        string skIcon = listBase[index++].ToString();
        string skSounds = listBase[index++].ToString();
        string skTargetAffect = listBase[index++].ToString();
        string skBaseDps = listBase[index++].ToString();
        string skDpsGrowRatio = listBase[index++].ToString();
        string skSelfAffect = listBase[index++].ToString();

        base1.NameWithoutLv = skeName;
        string nextLevelPrefix = " " + skLv.ToString();
        base1.Name = base1.NameWithoutLv + nextLevelPrefix;

        // Enum casts accept any integer, so an out-of-range table value becomes an unnamed enum
        // value instead of an error.
        base1.CameraType = (SkillCameraType)int.Parse(skType);
        base1.Desc = skDesc;
        base1.type = (SkillBaseType)int.Parse(skCommType);
        base1.TargetType = (TargetType)int.Parse(skTarget);
        base1.Radius = float.Parse(skRadius);
        base1.RangeLimit = float.Parse(skRagLimit);
        base1.MaxTargetsNumber = int.Parse(skTargetNum);
        base1.MaxCoolDownTime = float.Parse(skMaxCD);
        base1.Duration = float.Parse(skDuration);

        SetSkBaseCommon(base1, skIssueEffId, skRailEffId, skSufferEffId, skSounds);
        base1.sIcon = skIcon;
        base1.target_affects = skTargetAffect;
        base1.base_dps = float.Parse(skBaseDps);
        base1.dps_grow_ratio = float.Parse(skDpsGrowRatio);
        base1.self_affects = skSelfAffect;

        return base1;
    }

    /// <summary>
    /// Each effect id is looked up in effect_path.json, whose entries carry a "path" and a "sound"
    /// id. That sound id is then looked up in sound_path.json for its own "path". A missing key at
    /// either step throws KeyNotFoundException.
    /// </summary>
    private static void SetSkBaseCommon(SkillBase stBase, string issueEffectId,
        string railEffectId, string sufferEffectId, string sounds)
    {
        Dictionary<string, object> skillIssueEffList = DataService.GetData("effect_path.json") as Dictionary<string, object>;
        Dictionary<string, object> skillIssuePath = skillIssueEffList[issueEffectId] as Dictionary<string, object>;
        Dictionary<string, object> skillSufferPath = skillIssueEffList[sufferEffectId] as Dictionary<string, object>;
        Dictionary<string, object> skillRailPath = skillIssueEffList[railEffectId] as Dictionary<string, object>;

        stBase.sIssueEffect = skillIssuePath["path"].ToString();
        stBase.sSufferEffect = skillSufferPath["path"].ToString();
        stBase.sRailEffect = skillRailPath["path"].ToString();
        // An effect path of "0" means no effect and is replaced with DataDef.kNullEffect.
        if (stBase.sIssueEffect == "0")
        {
            stBase.sIssueEffect = DataDef.kNullEffect;
        }
        if (stBase.sSufferEffect == "0")
        {
            stBase.sSufferEffect = DataDef.kNullEffect;
        }
        if (stBase.sRailEffect == "0")
        {
            stBase.sRailEffect = DataDef.kNullEffect;
        }

        Dictionary<string, object> skillSoundList = DataService.GetData("sound_path.json") as Dictionary<string, object>;
        // 技能音效程序自动配置
        string sIssueSoundId = skillIssuePath["sound"].ToString();

        Dictionary<string, object> soundPath = skillSoundList[sIssueSoundId] as Dictionary<string, object>;
        stBase.sIssueSound = soundPath["path"].ToString();

        string sSufferSoundId = skillSufferPath["sound"].ToString();
        soundPath = skillSoundList[sSufferSoundId] as Dictionary<string, object>;
        stBase.sSufferSound = soundPath["path"].ToString();

        string sRailingSoundId = skillRailPath["sound"].ToString();
        soundPath = skillSoundList[sRailingSoundId] as Dictionary<string, object>;
        stBase.sRailSound = soundPath["path"].ToString();

        // sounds is a semicolon-separated list of sound ids, so "12;15" yields two paths in that
        // order. Sounds is cleared first, so it holds only this row's entries, and a path of "0"
        // falls back to a fixed skill sound.
        string[] numArray = sounds.Split(new char[] { ';' });
        stBase.Sounds.Clear();
        foreach (string s in numArray)
        {
            soundPath = skillSoundList[s] as Dictionary<string, object>;
            string snd = soundPath["path"].ToString();
            if (snd == "0")
                snd = "BuildOut/Sounds/Skill/80";
            stBase.Sounds.Add(snd);
        }
    }

    //get affect membe of active skill
    //
    //
    public SkillAffect getSkillAffect(int skId, int skLv, Dictionary<string,object> dicAffect)
    {
        // Copies each column of one affect entry into a SkillAffect. An id of 0 or a null
        // dictionary logs an error and returns an unfilled SkillAffect. Integer fields are parsed
        // as float and then truncated toward zero, so "12.7" becomes 12. Flag columns must be
        // integer text and are true only for 1.
        SkillAffect affect = new SkillAffect();
        if (skId == 0 || dicAffect == null)
        {
            Debug.LogError("error！ skill id:" + skId);
            return affect;
        }

        affect.skillId = skId;
        affect.skillLv = skLv;


		affect.basehurt = (int)(float.Parse(dicAffect["basehurt"].ToString()));
		affect.basehurt_ratio = float.Parse(dicAffect["basehurt_ratio"].ToString());
		affect.bh_force = float.Parse(dicAffect["bh_force"].ToString()) ;
		affect.bh_hp = float.Parse(dicAffect["bh_hp"].ToString()) ;
		affect.bh_intel = float.Parse(dicAffect["bh_intel"].ToString()) ;
		affect.bh_suckhp = float.Parse(dicAffect["bh_suckhp"].ToString()) ;
		affect.bh_hitback = float.Parse(dicAffect["bh_hitback"].ToString()) ;
		affect.bh_charge = int.Parse(dicAffect["bh_charge"].ToString()) == 1 ? true : false;
		affect.duration = float.Parse(dicAffect["duration"].ToString()) ;
		affect.dr_hit = (int)(float.Parse(dicAffect["dr_hit"].ToString())) ;
		affect.dh_force = float.Parse(dicAffect["dh_force"].ToString()) ;
		affect.dh_hp = float.Parse(dicAffect["dh_hp"].ToString()) ;
		affect.dh_intel = float.Parse(dicAffect["dh_intel"].ToString()) ;
		affect.ds_fear = float.Parse(dicAffect["ds_fear"].ToString()) ;
		affect.ds_no_atk = float.Parse(dicAffect["ds_no_atk"].ToString()) ;
		affect.ds_no_sk = float.Parse(dicAffect["ds_no_sk"].ToString()) ;
		affect.ds_no_move = float.Parse(dicAffect["ds_no_move"].ToString()) ;
		affect.ds_no_recover = float.Parse(dicAffect["ds_no_recover"].ToString()) ;
		affect.ds_no_hide = float.Parse(dicAffect["ds_no_hide"].ToString()) ;
		affect.ds_addhp = (int)(float.Parse(dicAffect["ds_addhp"].ToString()));
		affect.ds_addintel = (int)(float.Parse(dicAffect["ds_addintel"].ToString()));
		affect.ds_addforce = (int)(float.Parse(dicAffect["ds_addforce"].ToString()));
		affect.ds_lock = int.Parse(dicAffect["ds_lock"].ToString()) == 1 ? true : false;
		// These columns are kept as raw text without parsing, as is get_psk below.
		affect.ds_addcd = dicAffect["ds_addcd"].ToString() ;
		affect.ds_subcd = dicAffect["ds_subcd"].ToString() ;
		affect.ds_subatk = (int)(float.Parse(dicAffect["ds_subatk"].ToString()));
		affect.ds_suckatk_ratio = float.Parse(dicAffect["ds_suckatk_ratio"].ToString()) ;
		affect.ds_subhit_ratio = float.Parse(dicAffect["ds_subhit_ratio"].ToString()) ;
		affect.restore = (int)(float.Parse(dicAffect["restore"].ToString()));
		affect.res_ratio = float.Parse(dicAffect["res_ratio"].ToString()) ;
		affect.rebirth = int.Parse(dicAffect["rebirth"].ToString()) == 1 ? true : false;
		affect.dead = int.Parse(dicAffect["dead"].ToString()) == 1 ? true : false;
		affect.atker_restore = (int)(float.Parse(dicAffect["atker_restore"].ToString()));
		affect.atker_restoreratio = float.Parse(dicAffect["atker_restoreratio"].ToString()) ;
		affect.atker_addatk = (int)(float.Parse(dicAffect["atker_addatk"].ToString()));
		affect.atker_atkratio = float.Parse(dicAffect["atker_atkratio"].ToString()) ;
		affect.atker_subhurt_ratio = float.Parse(dicAffect["atker_subhurt_ratio"].ToString()) ;
		affect.get_psk = dicAffect["get_psk"].ToString() ;

        return affect;
    }

    
    //根据skill中的effect_ids,获取对应的技能效果，
    //@param skBase 技能基础配置
    //@param isSelf 是否取自身效果
    //@retrun 技能效果
    public List<NewSkillAffect> getNewSkillAffects(SkillBase skBase,bool isSelf)
    {
        // Splits the self or target affect id list on ';' and builds one NewSkillAffect for each
        // nonzero id. Each one receives the level-scaled dps along with the skill's cooldown and
        // duration. Ids must be integer text; zero ids are skipped, so "0" alone gives an empty
        // list.
        List<NewSkillAffect> list = new List<NewSkillAffect>();
        if (skBase.ID == 0 )
        {
            Debug.LogError("error！ skill id:" + skBase.ID);
            return list;
        }
		//CSV新加
		float base_dps = skBase.base_dps*( 1+(skBase.Lv-1)*skBase.dps_grow_ratio/100);
		float cooldown = skBase.MaxCoolDownTime; 
		float duration = skBase.Duration;
		//
		string skill_affects;
		if(isSelf)
		{
			skill_affects = skBase.self_affects;
		}
		else
		{
			skill_affects = skBase.target_affects;
		}
		//
        string[] id_arr = skill_affects.Split(new char[] { ';' });
        foreach (string id in id_arr)
        {
            int affect_id = int.Parse(id);
            if (affect_id != 0)
            {
                NewSkillAffect newAffect = new NewSkillAffect(affect_id,base_dps,cooldown,duration);
                list.Add(newAffect);
            }
        }
        return list;
    }


	//自定义函数 传入技能序号 状态关联表的skills 技能表的state_effects
	public List<NewSkillAffect> getNewSkillAffects(int skId,int skLv,string affectIds, Dictionary<string,object> dicAffects)
	{
		// Builds affects from an explicit id list and an affect table keyed by id text. Each
		// affect's effect_id is resolved through effect_path.json to a suffer effect path and,
		// through that entry's sound id, to a suffer sound path. Ids are compared as text, so only
		// the exact string "0" is skipped, and an id missing from dicAffects throws.
		List<NewSkillAffect> list = new List<NewSkillAffect>();
		if (skId == 0 || dicAffects == null)
		{
			Debug.LogError("error！ skill id:" + skId);
			return list;
		}
		string[] id_arr = affectIds.Split(new char[] { ';' });
		foreach (string id in id_arr)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			if (id != "0")
			{
				dic = (Dictionary<string, object>)dicAffects[id];
				NewSkillAffect newAffect = new NewSkillAffect();
				newAffect.skillId = skId;
				newAffect.skillLv = skLv;
				
                newAffect.id = int.Parse(dic["id"].ToString());
                newAffect.name = dic["name"].ToString();
                newAffect.desc = dic["desc"].ToString();
                newAffect.trigger = (SkillAffectTrigger)int.Parse(dic["trigger"].ToString());
                newAffect.is_fixed = int.Parse(dic["is_fixed"].ToString()) == 1 ? true : false;
                newAffect.trigger_ratio = float.Parse(dic["trigger_ratio"].ToString());
                newAffect.target_type = (SkillAffectTargetType)int.Parse(dic["target_type"].ToString());
                newAffect.duration = float.Parse(dic["duration"].ToString());
                newAffect.param_type = (SkillAffectParamType)int.Parse(dic["param_type"].ToString());
                newAffect.real_value = float.Parse(dic["real_value"].ToString());
                newAffect.addition_hp = int.Parse(dic["addition_hp"].ToString()) == 1 ? true : false;
                newAffect.addition_force = int.Parse(dic["addition_force"].ToString()) == 1 ? true : false;
                newAffect.addition_intel = int.Parse(dic["addition_intel"].ToString()) == 1 ? true : false;
                newAffect.effect_id = int.Parse(dic["effect_id"].ToString());
                string effectId = dic["effect_id"].ToString();
                Dictionary<string, object> skillIssueEffList = DataService.GetData("effect_path.json") as Dictionary<string, object>;
                Dictionary<string, object> skillIssuePath = skillIssueEffList[effectId] as Dictionary<string, object>;
                newAffect.suffer_effect = skillIssuePath["path"].ToString();
                string soundId = skillIssuePath["sound"].ToString();
                Dictionary<string, object> skillSoundList = DataService.GetData("sound_path.json") as Dictionary<string, object>;
                Dictionary<string, object> soundPath = skillSoundList[soundId] as Dictionary<string, object>;
                newAffect.suffer_sound = soundPath["path"].ToString() ;

                // A "0" effect path means no effect and becomes DataDef.kNullEffect; the sound
                // path is kept as read.
                if (newAffect.suffer_effect == "0") newAffect.suffer_effect = DataDef.kNullEffect;

				
				list.Add(newAffect);
			}
		}
		return list;
	}

	
	
	
	//添加字符
    private void formateSkillDesc(SkillInfo info)
    {
        // Rewrites skBase.Desc in place. #radius# becomes the radius in the Cyan color, and each
        // affect appends a connective word and its own desc. Because the result is written back,
        // calling this again appends the affect text a second time.
        SkillBase skillBase = info != null ? info.skBase : null;

        if (info == null || skillBase == null || info.Affects == null)
        {
            return ;
        }

        string desc = skillBase.Desc;
        desc = desc.Replace( "#radius#" , ColorDefine.Cyan + skillBase.Radius.ToString() + "[ffffff]" );

        //
        int index = 1;
        foreach (NewSkillAffect affect in info.Affects)
        {
            if (affect.real_value != 0 )
            {
                desc = desc.Replace("#value" + index.ToString(), ColorDefine.Red + affect.real_value.ToString());
            }
            if (affect.duration != 0 )
            {
                desc = desc.Replace("#duration" + index.ToString(), affect.duration.ToString());
            }
            // 添加副词
            int randomWord = UnityEngine.Random.Range(0, 2);
            desc += kConnectWord[randomWord] + affect.desc + ".";

            // Reflection then replaces each #fieldName token with that public field's ToString
            // text. Fields whose text is "0" are skipped, so their tokens stay in the description.
            FieldInfo[] infos = typeof(NewSkillAffect).GetFields(BindingFlags.Public | BindingFlags.Instance);
            //because some field has no number string,we skip the default
            //eg: id:1,1.skillId = 1,2.skillLv = 1,3.id = 1,4.name ="hello"...
            string v;
            for (int i = 0; i < infos.Length; i++)
            {
                //1.get the key
                string key = infos[i].Name;
                //2.get the value
                v = infos[i].GetValue(affect).ToString();

                //3.replace
                if (v != "0")
                {
                    desc = desc.Replace("#" + key, v);
                }
            }

        }

        skillBase.Desc = desc;
    }

    public static float CalculateAffectValue(NewSkillAffect affect)
    {
        // AbsoluteValue returns real_value unchanged; any other param type is read as a percent,
        // so 25 becomes 0.25.
        if (affect.param_type == SkillAffectParamType.AbsoluteValue)
            return affect.real_value;
        else
            return affect.real_value / 100.0f;
    }

    /// <summary>
    /// Replaces valuePrefix + n with the formatted value of the n-th affect, counting from 1. For
    /// percentage affects, addition_hp, addition_force and addition_intel are checked in that order
    /// and the first set flag wins. The stat share is rounded and given a localized suffix:
    /// real_value 20 with hp 1500 gives "300". A percentage with no flag set is shown with two
    /// decimals, so 12.5 gives "12.50".
    /// </summary>
    private static string SkillValueReplace(List<NewSkillAffect> affects, string valuePrefix, string durationPrefix, string desc, int hp, int force, int intel)
    {
		
		var count = affects.Count;
        if (count < 1)
            return desc;

        for (int i = 1; i <= count; ++i)
        {
            NewSkillAffect affect = affects[i - 1];
			float addition = 0f;
			string replaceStr = string.Empty;
			if (affect.param_type == SkillAffectParamType.Percentage)
			{
				addition = affect.real_value;
				
				string additionStr = addition.ToString("F2");
				if (affect.addition_hp)
				{
					addition = (addition * hp / 100f);
					additionStr = addition.ToString("0");
					replaceStr = SkillSystem.kColors[1] + additionStr + Strings._(Strings.upByHP, true) + SkillSystem.kColors[0];
				}
				else if (affect.addition_force)
				{
					addition = (addition * force / 100f);
					additionStr = addition.ToString("0");
					replaceStr = SkillSystem.kColors[2] + additionStr + Strings._(Strings.upByForce, true) + SkillSystem.kColors[0];
				}
				else if (affect.addition_intel)
				{
					addition = (addition * intel / 100f);
					additionStr = addition.ToString("0");
					replaceStr = SkillSystem.kColors[5] + additionStr + Strings._(Strings.upByIntelligence, true) + SkillSystem.kColors[0];
				}
				else
				{
					replaceStr = SkillSystem.kColors[3] + additionStr + SkillSystem.kColors[0];
				}
			}
            else
            {
				// The (int) cast truncates toward zero, so 12.9 shows as 12 and -3.7 as -3.
				addition = (int)affect.real_value;                
                replaceStr = SkillSystem.kColors[3] + addition.ToString() + SkillSystem.kColors[0];
            }

            desc = desc.Replace(valuePrefix + i.ToString(), replaceStr);
        }

        return desc;
    }
    public static string CompoundSkillDescription(string name, int hp, int force, int intel, SkillInfo info)
    {
        // Returns null when info, its SkillBase or its target affects are missing, or when there
        // are no target affects. Otherwise the text opens with kColors[0] and the name. It then
        // fills #city_damage, #radius#, target values, self values and #duration#. hp, force and
        // intel feed the stat-scaled percentage affects.
        SkillBase skillBase = info != null ? info.skBase : null;
        List<NewSkillAffect> affects = info != null ? info.Affects : null;
        if (info == null || skillBase == null || affects == null || affects.Count == 0)
        {
            return null;
        }
		
		// 给伤害替换城墙的属性
		
		string cityHurt = ConfigSystem.GetInstance().GetParamByKey("CityDamageRatio").ToString();
		
        // first insert a color for head
        string desc = SkillSystem.kColors[0] + name + skillBase.Desc;

		// The CityDamageRatio text from ConfigSystem goes in as is, with no color tag around it.
		desc = desc.Replace( "#city_damage" , cityHurt );
		
        desc = desc.Replace("#radius#", kColors[4] + skillBase.Radius.ToString() + kColors[0]);

        desc = SkillValueReplace(affects, "#value", "#duration", desc, hp, force, intel);

        // sometimes, we still need to add self affects text
        List<NewSkillAffect> selfAffects = info.SelfAffects;
        // Self placeholders use their own prefix, so "#value1" and "#self_value1" are filled from
        // different lists.
        desc = SkillValueReplace(selfAffects, "#self_value", "#self_duration", desc, hp, force, intel);

        desc = desc.Replace("#duration#", kColors[4] + skillBase.Duration.ToString() + kColors[0]);

        return desc;
    }


    public static string CompoundPassiveSkillDescription(SkillBase skBase, List<NewSkillAffect> targetAffects, List<NewSkillAffect> selfAaffects)
    {
        // Does the same substitutions for a passive skill, plus #cooldown# from MaxCoolDownTime.
        // It passes zero for every stat, so stat-scaled percentage affects come out as "0" with
        // their suffix.
        if (skBase == null)
        {
            return null;
        }

        // first insert a color for head
        string desc = SkillSystem.kColors[0] + skBase.Desc;
        desc = desc.Replace("#radius#", kColors[4] + skBase.Radius.ToString() + kColors[0]);

        desc = SkillValueReplace(targetAffects, "#value", "#duration", desc, 0, 0, 0);
        desc = SkillValueReplace(selfAaffects, "#self_value", "#self_duration", desc, 0, 0, 0);

        desc = desc.Replace("#duration#", kColors[4] + skBase.Duration.ToString() + kColors[0]);
        desc = desc.Replace("#cooldown#", kColors[4] + skBase.MaxCoolDownTime.ToString() + kColors[0]);
        // #trigger_ratio# is filled only when TriggerRatio is below 100; at 100 or more the token
        // is left untouched.
        if (skBase.TriggerRatio < 100)
        {
            desc = desc.Replace("#trigger_ratio#", kColors[4] + skBase.TriggerRatio.ToString() + kColors[0]);
        }

        return desc;
    }
}
