/*
 * Holds one skill's data on a GameObject. InitSkillFromCache looks up the SkillInfo for an id and
 * level through SkillSystem and copies its parts into the public fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
public class SkillModel : MonoBehaviour {

    public SkillInfo skillInfo;
    public SkillBase skillBase;
    public SkillAffect skillAffect;
    public List<NewSkillAffect> SkillAffects;

    public List<NewSkillAffect> SelfAffects;

	/// <summary>
	/// 目标列表
	/// </summary>
	/// <value>The targets.</value>
	public List<GameObject> targets
	{
		set {
			_targets = value;
		}
		get {
			return _targets;
		}
	}

    private List<GameObject> _targets;
    public bool IsEnabled = true;
    public bool IsAutoEnabled = true;

    public void InitSkillFromCache (int skId, int skLv) {
        var sk = SkillSystem.GetInstance ().querySkill (skId, skLv);
        // When the lookup fails, the method logs and returns, and the fields keep whatever they
        // held before.
        if (sk == null) {
            Debug.Log ("error! sk == null. skill id:" + skId + "," + skLv);
            return;
        }
        skillInfo = sk;
        skillBase = sk.skBase;
        skillAffect = sk.skAffect;
        // These lists are shared references, so a change to an entry here also shows in the
        // returned SkillInfo.
        SkillAffects = sk.Affects;
        SelfAffects = sk.SelfAffects;
    }
}
}
