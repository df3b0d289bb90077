/*
 * Flies a skill effect from a caster to a target over fixed physics steps and applies the skill's
 * effects when it arrives. StartIssue must run first: it stores the references, clears the set of
 * units already hit, and sets a speed so the flight takes about half a second. FixedUpdate then
 * steers toward the target each step, applies the effects on arrival or when the timer expires,
 * and returns the object to the pool after 0.3 s. Directive skills also hit nearby units of one
 * faction on each in-flight step.
 */
using UnityEngine;
using UI.Scene;
using System.Collections;
using System.Collections.Generic;

namespace BattleLogic {

public class IssueSkill : MonoBehaviour {
	GameObject _target = null;
	GameObject _caster=null;
	ArmyManager _armyManager;
	SkillModel _skillModel;
	/// <summary>
	/// Units already hit by the directive sweep during this flight, so each unit is affected at
	/// most once per flight.
	/// </summary>
	List<GameObject> _nearbyTargets=new List<GameObject>();
	private bool _isReady;
	private bool _isDirective;
	const float _kFlyTime=0.5f;
	float _flyTimer;
	float _validDistance;
	CardFaction _affectFaction;
	/// <summary>
	/// Once true, FixedUpdate only keeps the effect on the target until the pool reclaims it.
	/// </summary>
	bool _isReached=false;

	/// <summary>
	/// Static, so it is shared by every instance, and each StartIssue overwrites it.
	/// </summary>
	static float kEffectMoveSpeed=100.0f;
	public GameObject Target {set {
		this._target=value;
	}}
	public GameObject Caster {set {
			this._caster=value;
		}}
	
	public ArmyManager Manager {set {
		this._armyManager=value;
	}}
	public SkillModel SkillModel {set {
		_skillModel=value;
		}}				
	
	//old code, not used anymore
	void AffectSkill_old()
	{
		SkillAffect theAffect=this._skillModel.skillAffect;
		
		if(theAffect!=null)
		{
			SkillController theSkillCtrler = _target.GetComponent<SkillController>();
			if(theSkillCtrler==null)
			{
				CityAffectSkill_old();
				return;
			}
		}
		else
		{
			Debug.LogError("theAffect == null");
		}
	}
	//old code, not used anymore
	void CityAffectSkill_old()
	{
		BattleCardModel theBattleCardModel=_caster.GetComponent<BattleCardModel>();
		CardController theCasterCardCtrler=_caster.GetComponent<CardController>();
		SkillAffect theAffect=this._skillModel.skillAffect;
		CardFaction tTargetFacation;
		if(_target==this._armyManager.GetCityGate(_caster.GetComponent<BattleCardModel>().Faction))
			tTargetFacation= _caster.GetComponent<BattleCardModel>().Faction;
		else
			tTargetFacation = BaseAI.GetOpponentFaction(_caster.GetComponent<BattleCardModel>().Faction);

		int tDamage=0;
		//basic damage
		if(theAffect.basehurt!=0)
			tDamage+=theAffect.basehurt;
		if(theAffect.basehurt_ratio!=0)
		{
			BattleFieldModel theModel=this._armyManager.BattleField.GetComponent<BattleFieldModel>();
			int theCampHealth=tTargetFacation==CardFaction.Player?theModel.CampHealth : theModel.CastleHealth;
			// Percentage of the defending side's health: health 2000 with ratio 5 adds 100 damage.
			tDamage+=(int)(theCampHealth*theAffect.basehurt_ratio/100f);
		}
		int theHealAmount=0;
		if(theAffect.atker_restore!=0)
		{
			theHealAmount+=theAffect.atker_restore;
			theBattleCardModel.ChangeAttribute ( ChangeAttributeType.MaxHp , ChangeAttributeValueType.Add ,  theAffect.atker_restore );

		}
		if(theAffect.atker_restoreratio!=0)
		{
			theHealAmount+=(int)(theBattleCardModel.MaxHealthPoint*theAffect.atker_restoreratio/100f);
			theBattleCardModel.ChangeAttribute ( ChangeAttributeType.MaxHp , ChangeAttributeValueType.AddPercent ,  theAffect.atker_restoreratio );
		}

		// Attack Change
		if(theAffect.atker_atkratio!=0){
			theBattleCardModel.ChangeAttack( ChangeAttributeValueType.AddPercent ,  theAffect.atker_atkratio);
		}
		this._armyManager.OnSiegeDamageInput(tTargetFacation ,tDamage  );
		theCasterCardCtrler.OnRecoverInput ( theHealAmount ,true ,false);

	}
	/// <summary>
	/// Units with a SkillController receive the effect list and have their CardView shown.
	/// Otherwise a SiegeManager, if present, takes the effects. Objects with neither are ignored,
	/// as are a null target and an empty effect list.
	/// </summary>
	void AffectSkill(GameObject target)
	{
		if(target==null)return;
		List<NewSkillAffect>SkillAffects=_skillModel.SkillAffects;

		if(SkillAffects.Count<=0)
		{
			Debug.LogError("ERROR:There is "+SkillAffects.Count+" affects!");
			return;
		}
		// Get skillController from target
		SkillController theSkillCtrler=target.GetComponent<SkillController>();
		if(theSkillCtrler==null)
		{
			SiegeManager theManager=target.GetComponent<SiegeManager>();
			if(theManager)
			theManager.CitySufferBySkillAffect(_caster,SkillAffects,_skillModel);

				return;
		}
		CardView theView=target.GetComponent<CardView>();
		if(theView)
			{
				theView.Show(true);
			}
		theSkillCtrler.SufferBySkillAffect(_caster,SkillAffects,_skillModel);
		
	}
	/// <summary>
	/// A null target or caster returns before _isReady is set, so FixedUpdate does nothing for that
	/// call.
	/// </summary>
	public void StartIssue(ArmyManager manager,GameObject target, GameObject caster, SkillModel model,CardFaction faction,float radius,bool isDirective)
	{
		_isReached=false;
		Manager=manager;

		// Get Target object
		if(target==null)
		{
			return;
		}
		Target=target;  
		
		// Get Caster Object
		if(caster==null)
		{
			return;
		}
		Caster=caster;
		SkillModel=model;
		_nearbyTargets.Clear();
		_validDistance=radius;
		_affectFaction=faction;
		_isDirective=isDirective;
		// Calculate the effect move speed
		float tDistance = Vector3.Distance(caster.transform.position,target.transform.position);
		// Speed is distance over the flight time, with a floor of 60. A distance of 40 gives 80
		// per second, while 20 gives 40, which is raised to 60.
		kEffectMoveSpeed=tDistance/_kFlyTime;
		if(kEffectMoveSpeed<60.0f)kEffectMoveSpeed=60.0f;
		_flyTimer=_kFlyTime;
		_isReady=true;
	}
	IEnumerator DelayRecoverTimeScale()
	{
		yield return new WaitForSeconds(1.0f);
	}
	void ProcessDirectiveSkillAffect()
	{
		// If the skill is not a directive skill, do nothing.
		if(!_isDirective)
		{
			return;
		}

		// The search is centred on the effect's current position, so the sweep radius travels with
		// the projectile.
		List<GameObject> targets=_armyManager.GetArmiesInRangeByFaction(_affectFaction,transform.position,_validDistance,true,null);
		foreach(GameObject t in targets)
		{
			int index=_nearbyTargets.IndexOf(t);

			if(index==-1)
			{
			BattleCardModel theModel=t.GetComponent<BattleCardModel>();
			// Records the direction from the effect to the unit before the effects are applied to
			// it.
			theModel.TouchDir=t.transform.position-transform.position;
			AffectSkill(t);
			_nearbyTargets.Add(t);
			}
		}

	}
	void FixedUpdate()
	{
		if(_isReady==false)
			return;
		// Unity's null check is also true for a destroyed target, so the effect is pooled without
		// applying anything.
		if(_target==null)
		{
			ObjectPoolManager.DestroyPooled(this.gameObject,0.3f);
			_isReached=true;
			return;
		}
		if(_isReached)
		{
			transform.position=_target.transform.position;
			return;
		}

		_flyTimer-=Time.fixedDeltaTime;
		// Applies the effects when the timer runs out, even if the target is still out of reach,
		// which caps the flight at _kFlyTime.
		if(_flyTimer<=0)
		{
			AffectSkill(_target);
			ObjectPoolManager.DestroyPooled(this.gameObject,0.3f);
			_isReached=true;
			return;
		}
		transform.LookAt(_target.transform.position);
		Vector3 direction=_target.transform.position-transform.position;
		direction.Normalize();
		
		transform.position+=(direction*kEffectMoveSpeed*Time.fixedDeltaTime);
		float distance=Vector3.Distance(_target.transform.position,transform.position);
		// Arrival means less than one step's travel remains. The directive sweep runs only on
		// steps that do not arrive.
		if(distance<kEffectMoveSpeed*Time.fixedDeltaTime)
		{
			AffectSkill(_target);
			ObjectPoolManager.DestroyPooled(this.gameObject,0.3f);
			_isReached=true;

		}
		else
		{
			ProcessDirectiveSkillAffect();
		}
	}
}

}
