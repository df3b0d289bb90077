/*
 * Builds a passive skill from its entry in CardModelManager.DicPassiveSkills, chosen by id and
 * level. SkillSystem supplies the base skill, the target and self effects and the description.
 * Three string outputs from the base lookup give the trigger, the exchangeable flag and the
 * process mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class PassiveSkillModel
{


    public int Id;
    public int Lv;
    public string Describe;

    public float CooldownTimer;


    public SkillBase BaseModel;
    public PassiveSkillTrigger Trigger;
    public bool Exchangeable;
    public PassiveSkillProcessMode Mode;

    // 被动技能的目标。如果没有目标，即为对自己生效。
    public List<NewSkillAffect> TargetAffects;
    // 技能对自己的影响
    public List<NewSkillAffect> SelfAffects;

    public PassiveSkillModel()
    {
        InitPassiveSkillModel(0,0);
    }

    public PassiveSkillModel(int id, int lv)
    {
        InitPassiveSkillModel(id, lv);
    }

    public void InitPassiveSkillModel(int id, int lv)
    {
        this.Id = id;
        this.Lv = lv;

        // Id 0 means no skill: the model keeps only the ids, and every other field stays at its
        // default.
        if (this.Id == 0)
        {
            return;
        }

        if (!CardModelManager.DicPassiveSkills.ContainsKey(id.ToString()))
        {
            Debug.LogError("!CardModelManager.DicPassiveSkills.ContainsKey(id.ToString()):" + id);
            // An unknown id is logged and reset to 0, so Id 0 also marks a failed load.
            this.Id = 0;
            return;
        }

        // These start at "0" and are filled through ref by getSkillBasePassive; any left unchanged
        // parse to enum value 0 or to false.
        string triggerStr = "0";
        string exchangeableStr = "0";
        string modeStr = "0";
        List<object> passiveDataList = CardModelManager.DicPassiveSkills[this.Id.ToString()] as List<object>;
        this.BaseModel = SkillSystem.getSkillBasePassive(this.Id, this.Lv, passiveDataList,
            ref exchangeableStr, ref triggerStr, ref modeStr);
        this.TargetAffects = SkillSystem.GetInstance().getNewSkillAffects(this.BaseModel, false);
        this.SelfAffects = SkillSystem.GetInstance().getNewSkillAffects(this.BaseModel, true);
        this.Trigger = (PassiveSkillTrigger)int.Parse(triggerStr);
        // Only the value 1 counts as exchangeable; any other number gives false.
        this.Exchangeable = int.Parse(exchangeableStr) == 1;
        this.Mode = (PassiveSkillProcessMode)int.Parse(modeStr);

        // Must run after both effect lists are built, because the description is composed from
        // them.
        this.Describe = SkillSystem.CompoundPassiveSkillDescription(this.BaseModel, this.TargetAffects, this.SelfAffects);
    }
}
