/*
 * Applies a battle card's passive skills when battle events reach it. Callers invoke the public
 * On... hooks; each hook walks the card's passive skill list, asks a matching IsTriggered...
 * predicate whether a skill's trigger fits the event, and hands each match to
 * ProcessPassiveAffectByMode. That method rolls the trigger ratio, checks death and cooldown,
 * resolves targets and dispatches by mode. Calculate rewrites a damage or heal value, Permanent
 * sets lasting stats, Normal forwards affects to SkillController, and Once applies one-shot
 * effects such as rebound, damage sharing, buffs and revive. Start must run and Manager must be
 * set before hooks fire; FixedUpdate counts cooldowns down, and _reboundTarget carries the
 * attacker from a hook into target lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattleLogic;

public class PassiveSkillHandler : MonoBehaviour
{
    /// <summary>
    /// Listeners are notified only through RaiseOnTriggerPassiveSkill; the trigger processing below
    /// does not raise this event itself.
    /// </summary>
    public delegate void OnTriggerPassiveSkill(PassiveSkillModel psm);
    public event OnTriggerPassiveSkill onTriggerPassiveSkill;

    /// <summary>
    /// Filled in Start from the same GameObject; used as the source side of the subdue relation
    /// when rebound damage is computed, and searched by GetPassiveSkill.
    /// </summary>
    private BattleCardModel _cardModel;
    private ArmyManager _armyManager;
    /// <summary>
    /// Must be assigned before any hook runs that resolves targets, rebounds damage or shares
    /// damage, since those paths call into _armyManager directly.
    /// </summary>
    public ArmyManager Manager
    {
        get { return _armyManager; }
        set { _armyManager = value; }
    }
    private PassiveSkillModel _model;
    /// <summary>
    /// Taken from the card model in Start and null before then; every hook iterates it, and
    /// FixedUpdate checks it for null before ticking cooldowns.
    /// </summary>
    private List<PassiveSkillModel> _passiveSkillModels;
    private List<float> _cooldownTimers;

    // Other effects
    private GameObject _reboundTarget;
    private List<GameObject> _targets;
    /// <summary>
    /// Running totals of what affects 137 and 146 have added, kept so that a later call with
    /// inValue of zero or less can subtract exactly that amount. There is one total per handler,
    /// shared by every target and skill that uses those affects.
    /// </summary>
    private float _addedAgile = 0f;
    private float _addedAttack = 0f;

    /// <summary>
    /// Both the card model and its skill list come from components on this GameObject, so
    /// BattleCardModel must be attached alongside this handler.
    /// </summary>
    void Start()
    {
        _cardModel = GetComponent<BattleCardModel>();
        _passiveSkillModels = _cardModel.ListPassiveSkills;
    }

    /// <summary>
    /// Kind-specific triggers test the victim's cardKindBig and fail when the victim has no card
    /// model; OnAttacking fires for any victim. OnAttackingAndOnDying tests the attacker's own
    /// health: with OriginalMaxHealthPoint 1000 it fires at 300 HP or below. Any other trigger
    /// yields false.
    /// </summary>
    private bool IsTriggeredOnAttacking(PassiveSkillTrigger trigger,
                                     GameObject attacker, GameObject victim)
    {
        BattleCardModel attackerModel = attacker.GetComponent<BattleCardModel>();
        BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
        switch (trigger)
        {
            case PassiveSkillTrigger.OnAattackingFootman:
                if (victimModel != null && victimModel.cardKindBig == CardKindBig.Foot)
                    return true;
                break;
            case PassiveSkillTrigger.OnAttackingArcher:
                if (victimModel != null && victimModel.cardKindBig == CardKindBig.Archer)
                    return true;
                break;
            case PassiveSkillTrigger.OnAttackingKnight:
                if (victimModel != null && victimModel.cardKindBig == CardKindBig.Knight)
                    return true;
                break;
            case PassiveSkillTrigger.OnAttacking:
                return true;
                break;
            case PassiveSkillTrigger.OnAttackingAndOnDying:
                if (attackerModel.HealthPoint <= attackerModel.OriginalMaxHealthPoint * 0.3)
                    return true;
                break;
            default:
                return false;
                break;
        }

        return false;
    }

    /// <summary>
    /// Mirror of the attacking check from the victim's side: the kind-specific triggers look at the
    /// attacker's cardKindBig, and plain OnAttacked fires for every hit.
    /// </summary>
    private bool IsTriggeredOnAttacked(PassiveSkillTrigger trigger,
                                    GameObject attacker, GameObject victim)
    {
        BattleCardModel attackerModel = attacker.GetComponent<BattleCardModel>();
        BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
        switch (trigger)
        {
            case PassiveSkillTrigger.OnAttacked:
                return true;
                break;
            case PassiveSkillTrigger.OnAttackedByArcher:
                if (attackerModel.cardKindBig == CardKindBig.Archer)
                    return true;
                break;
            case PassiveSkillTrigger.OnAttackedByFootman:
                if (attackerModel.cardKindBig == CardKindBig.Foot)
                    return true;
                break;
            case PassiveSkillTrigger.OnAttackedByKnight:
                if (attackerModel.cardKindBig == CardKindBig.Knight)
                    return true;
                break;
            default:
                return false;
                break;
        }

        return false;
    }

    private int HandleArmyRecover(GameObject target, int healthPoint)
    {
        return 0;
    }

    private void HandleArmyDead(GameObject victim, GameObject attacker)
    {

    }

    private void HandleArmyDamaged(GameObject victim, GameObject attacker, int damage, DamageType type)
    {

    }

    private int HandleArmyWillDamage(GameObject victim, GameObject attacker, int damage, DamageType type)
    {
        return damage;
    }

    public void InitWithModel(PassiveSkillModel model)
    {
    }

    /// <summary>
    /// Every target receives every TargetAffect with this card as caster; SelfAffects are then
    /// applied to this card once, however many targets there are, including when the target list is
    /// empty.
    /// </summary>
    private void ProcessNormalAffect(PassiveSkillModel model, List<GameObject> targets)
    {
        foreach (var target in targets)
        {
            foreach (var affect in model.TargetAffects)
            {
                SkillController.SufferByAffect(gameObject, target, affect, SkillDependsElement.None, SkillAffectTriggerWay.Nomal);
            }
        }

        foreach (var affect in model.SelfAffects)
        {
            SkillController.SufferByAffect(gameObject, gameObject, affect, SkillDependsElement.None, SkillAffectTriggerWay.Nomal);
        }
    }

    /// <summary>
    /// Rewrites one value by one affect. With inValue 100 and an affect value of 30, ids 124 and
    /// 126 give 70 and ids 125 and 127 give 30. Unlisted ids return inValue unchanged. The caller
    /// casts the float result back to int, so fractions are dropped.
    /// </summary>
    private float ProcessCalculateAffect(NewSkillAffect affect, int inValue, DamageType type = DamageType.None)
    {
        float outValue = inValue;
        var affectValue = SkillSystem.CalculateAffectValue(affect);
        switch (affect.id)
        {
            case 124:   // Decrease damage of this ability
            case 126:   // Decrease the damage of the physical attack
                // Subtraction is clamped so a reduction larger than the damage yields 0 rather
                // than a negative value.
                outValue = inValue - affectValue;
                if (outValue <= 0)
                    outValue = 0;
                break;
            case 125:   // Set the damage value to the limit
            case 127:   // The lower limit of the damage of the damage limit
                outValue = Mathf.Min(inValue, affectValue);
                break;
            case 133:   // Multiply the effect of the injury
            case 136:   // Multiply the damage of physical attack
                // The affect value is a fraction added to one: 100 with an affect value of 0.5
                // becomes 150.
                outValue = inValue * (1 + affectValue);
                break;
            default:
                break;
        }

        return outValue;
    }

    /// <summary>
    /// Static, so it needs no handler instance; it only changes fields on the target's
    /// BattleCardModel.
    /// </summary>
    public static void ProcessPermanentAffect(NewSkillAffect affect, GameObject target)
    {
        BattleCardModel targetModel = target.GetComponent<BattleCardModel>();
        var affectValue = SkillSystem.CalculateAffectValue(affect);
        switch (affect.id)
        {
            case 123:   // Ignore any collision
                targetModel.IsIgnoreCollision = true;
                break;
            case 21:    // Increase armor
                // Armor is the only additive case here, so repeated triggers stack it; the ratio
                // fields below are overwritten and do not stack.
                targetModel.RealArmor += affectValue;
                break;
            case 138:   // Ignore dodge
                targetModel.IgnoreDodgeRatio = affectValue;
                break;
            case 139:   // Ignore tenacity
                targetModel.IgnoreTenacityRatio = affectValue;
                break;
            case 140:   // Ignore armor
                targetModel.IgnoreArmorRatio = affectValue;
                break;
            case 141:   // Three paragraph speed crit
                targetModel.TribleCritHitRatio = affectValue;
                break;
            case 142:   // Knock back 3 steps
                targetModel.AppendKnockbackRatio = affectValue;
                targetModel.AppendKnockbackDistance = 3;
                break;
            case 148:   // Rebound damage from enermy skill
                targetModel.ReboundSkillRatio = affectValue;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns inValue unchanged for every id except 128. inValue plays several roles: for 137 and
    /// 146 its sign chooses between applying and removing the buff; for 61, 122 and 128 it is the
    /// incoming damage; for 130 and 131 it is the amount the recovery is based on.
    /// </summary>
    private int ProcessOnceAffect(NewSkillAffect affect, GameObject target, int inValue, DamageType type = DamageType.None)
    {
        CardController targetController = target.GetComponent<CardController>();
        BattleCardModel targetModel = target.GetComponent<BattleCardModel>();
        var value = SkillSystem.CalculateAffectValue(affect);
        int outValue = inValue;
        switch (affect.id)
        {
            case 137:   // Buff agility
                if (inValue <= 0)   // Effect
                {
                    targetModel.RealAgile -= _addedAgile;
                    _addedAgile = 0;
                }
                else
                {
                    // RealAgile is capped at 2 and only the part that fits is recorded. For
                    // example, with NormalAgile 1, RealAgile 1.8 and value 0.5, RealAgile would
                    // reach 2.3, so 0.2 is added to _addedAgile and RealAgile is set to 2.
                    if (targetModel.RealAgile < 2)   // If it reach the max, no need to add
                    {
                        targetModel.RealAgile += targetModel.NormalAgile * value;
                        if (targetModel.RealAgile >= 2)
                        {
                            _addedAgile += targetModel.NormalAgile * value - (targetModel.RealAgile - 2);
                            targetModel.RealAgile = 2;
                        }
                        else
                        {
                            _addedAgile += targetModel.NormalAgile * value;
                        }
                    }
                }
                break;
            case 146:   // Buff both strength and intelligence
                if (inValue <= 0)   // Effect
                {
                    // Removes the buff and resets the total, so a later positive call starts
                    // counting from zero again.
                    targetModel.RealStrength -= (int)this._addedAttack;
                    targetModel.RealIntelligence -= (int)(this._addedAttack);
                    _addedAttack = 0;
                }
                else
                {
                    // Buffs stop once the recorded total reaches twice the larger base stat. For
                    // example, with strength 40, intelligence 60 and value 0.1, each call adds 6
                    // to both stats until _addedAttack reaches 120.
                    if (_addedAttack < Mathf.Max(targetModel.NormalStrength, targetModel.NormalIntelligence) * 2)   // If it reach the max, no need to add
                    {
                        var val = Mathf.Max(targetModel.NormalStrength, targetModel.NormalIntelligence) * value;

                        targetModel.RealStrength += (int)(val);
                        targetModel.RealIntelligence += (int)(val);

                        _addedAttack += val;
                    }
                }
                break;
            case 61:    // Self rebound damage
                // The rebound is sent as BeatBack, and BeatBack input is skipped here. When the
                // receiving side passes the damage type through to this method, two rebounding
                // cards therefore do not bounce damage back and forth indefinitely.
                if (type == DamageType.BeatBack)
                    break;
                if (targetModel.IsImmueReboundDamage)
                    break;
                var reboudVal = (int)(inValue * value);

                int rebound = 0;
                if (!!targetModel)
                {
                    // Adding 0.5 before the int cast rounds non-negative results. With a subdue
                    // relation of 1.2, inValue 100 and value 0.25, the result is 30.5, which
                    // becomes 30; a SubNomalDamageRatio of 0.2 then cuts it to 24.
                    rebound = (int)(_armyManager.GetSubdueRalation(_cardModel, targetModel) * inValue * value + 0.5f);
                    if (targetModel.IsInSubNomalDamage)
                    {
                        rebound -= (int)(targetModel.SubNomalDamageRatio * rebound);
                    }
                }
                targetController.OnDamageInput(gameObject, rebound, DamageType.BeatBack, false);
                break;
            case 122:   // Self rebound skill damage
                if (type == DamageType.BeatBack)
                    break;
                if (targetModel.IsImmuneReboundSkill)
                    break;
                var reboudSkillVal = (int)(inValue * value);

                int reboundSkillDamage = 0;
                if (!!targetModel)
                {
                    // Same rounding and relation scaling as the physical rebound, reduced by the
                    // target's skill-rebound reduction ratio instead.
                    reboundSkillDamage = (int)(_armyManager.GetSubdueRalation(_cardModel, targetModel) * inValue * value + 0.5f);
                    if (targetModel.IsInSubReboundSkillDamage)
                    {
                        reboundSkillDamage -= (int)(targetModel.SubReboundSkillDamageRatio * reboundSkillDamage);
                    }
                }
                targetController.OnDamageInput(gameObject, reboundSkillDamage, DamageType.BeatBack, false);
                break;
            case 128:   // Distribute the damage to the friends
                // The friend list is assumed to include the target itself, which is why the share
                // divides by Count - 1 and the loop skips targetController. With 0 or 1 friends
                // nothing is spread and the damage passes through unchanged.
                var friends = _armyManager.GetAllFriends(targetModel);
                if (friends.Count <= 1)
                {
                    outValue = inValue;
                    break;
                }
                // Example: inValue 100, value 0.6 and 4 friends give (int)(60 / 3) = 20 BeatBack
                // damage to each of the 3 others, and the target keeps (int)(100 × 0.4) = 40.
                var damagePerFriend = (int)(inValue * value / (friends.Count - 1));
                foreach (var friend in friends)
                {
                    var friendController = friend.GetComponent<CardController>();
                    if (friendController != targetController)
                        friendController.OnDamageInput(gameObject, damagePerFriend, DamageType.BeatBack, false);
                }
                outValue = (int)(inValue * (1 - value));
                break;
            case 130:   // Recover self healthpoint
            case 131:   // Recover the healthpoint of the target
                // Heals a fraction of the incoming value, for example inValue 200 with value 0.1
                // heals 20; the value passed on is left unchanged.
                var recover = (int)(inValue * value);
                targetController.OnRecoverInput(recover, false, false);
                break;
            case 73:    // Revive
                // IsRevived is set at once, so even if the card triggers this again during the
                // three-second wait, only one revive is ever scheduled per card.
                if (targetModel.IsRevived == false)
                {
                    targetModel.IsRevived = true;
                    StartCoroutine(DelayAffect(gameObject, gameObject, affect, 3.0f));
                }
                break;
            case 101:
                // Rolled anew on every trigger, so each trigger either grants or removes the
                // immunity; it does not persist past a failed roll.
                if (ArmyManager.IsHitByRate(value, 100))
                {
                    targetModel.IsImmuneSkillDamage = true;
                }
                else
                {
                    targetModel.IsImmuneSkillDamage = false;
                }
                break;
            case 102:
                if (ArmyManager.IsHitByRate(value, 100))
                {
                    targetModel.IsImmuneNegativeEffect = true;
                    // Granting immunity also strips negative affects the target already carries.
                    targetController.ClearNegtiveAffect();
                }
                else
                {
                    targetModel.IsImmuneNegativeEffect = false;
                }
                break;
            case 144:   // Buff agility by lose of healthpoint
                // Agility is set from the missing-health percentage, not added to. For example,
                // MaxHealthPoint 1000 and HealthPoint 600 give 40 percent; with value 0.01 that
                // yields 0.4, so RealAgile becomes 1.4 × NormalAgile.
                float dis = targetModel.MaxHealthPoint - targetModel.HealthPoint;
                var percentP = dis / targetModel.MaxHealthPoint;
                int per = (int)(percentP * 100);
                var final = per * value;
                targetModel.RealAgile = (1 + final) * targetModel.NormalAgile;
                break;
            case 8:     // Buff critical hit ratio
                // Additive, so each trigger raises the crit rate by another share of the base
                // rate.
                targetModel.RealCritRate += targetModel.NormalCritRate * value;
                break;
            default:
                break;
        }

        return outValue;
    }

    /// <summary>
    /// Waits the given seconds, then applies the affect with this card as both caster and target.
    /// </summary>
    IEnumerator DelayAffect(GameObject caster, GameObject target, NewSkillAffect affect, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        SkillController.SufferByAffect(gameObject, gameObject, affect, SkillDependsElement.None, SkillAffectTriggerWay.Nomal);
    }

    private bool IsTriggeredOnBattleStart(PassiveSkillTrigger trigger,
                                         GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnStart:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Fires every OnStart skill once with a starting value of 0, then begins the repeating tick
    /// that OnBattleStoped cancels.
    /// </summary>
    public void OnBattleStarted()
    {
        var attacker = gameObject;
        var attackerController = attacker.GetComponent<CardController>();
        var attackerModel = attacker.GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = 0;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnBattleStart(psm.Trigger, attacker, null))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, DamageType.None);
            }
        }

        // The first tick comes 1 second after the battle starts and later ticks follow every 2
        // seconds; calling this twice without stopping schedules a second repeating tick.
        InvokeRepeating("OnPerSecondTrigger", 1.0f, 2.0f);
    }

    private bool IsTriggeredOnPerSecond(PassiveSkillTrigger trigger,
                                     GameObject attacker, GameObject victim)
    {
        switch (trigger)
        {
            case PassiveSkillTrigger.PerSecond:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Runs PerSecond skills on each repeating tick, chaining a value that starts at 0 and is
    /// discarded, so only side effects of those skills matter.
    /// </summary>
    private void OnPerSecondTrigger()
    {
        var attacker = gameObject;
        var attackerController = attacker.GetComponent<CardController>();
        var attackerModel = attacker.GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = 0;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnPerSecond(psm.Trigger, attacker, null))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, DamageType.None);
            }
        }
    }

    /// <summary>
    /// Cancels every pending OnPerSecondTrigger invocation on this behaviour, so a later
    /// OnBattleStarted restarts the ticks cleanly.
    /// </summary>
    public void OnBattleStoped()
    {
        CancelInvoke("OnPerSecondTrigger");
    }

    private bool IsTriggeredOnAttackingBySkill(PassiveSkillTrigger trigger,
                                   GameObject attacker, GameObject victim)
    {


        switch (trigger)
        {
            case PassiveSkillTrigger.OnAttackingBySkill:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Chains the damage through each matching skill in list order and returns the result, so
    /// Calculate-mode skills can lower or raise outgoing skill damage before it is applied.
    /// </summary>
    public int OnWillAttackingBySkill(GameObject victim, int damage)
    {
        var attacker = gameObject;
        var attackerController = attacker.GetComponent<CardController>();
        var attackerModel = attacker.GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnAttackingBySkill(psm.Trigger, attacker, victim))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, DamageType.None);
            }
        }

        return finalDamage;
    }

    private bool IsTriggeredOnWillBeDamagedBySkill(PassiveSkillTrigger trigger,
                                   GameObject attacker, GameObject victim)
    {
        BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
        switch (trigger)
        {
            case PassiveSkillTrigger.OnWillBeDamagedBySkill:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Sets _reboundTarget so rebound and sharing effects aim at the caster, and forwards the
    /// damage type so affects 61 and 122 can skip BeatBack damage. The damage is chained through
    /// each matching skill and returned.
    /// </summary>
    public int OnWillDamagedBySkill(GameObject attacker, int damage, DamageType type)
    {
        var attackerController = gameObject.GetComponent<CardController>();
        var attackerModel = gameObject.GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            Common.LogError(psm.Trigger.ToString());
            if (IsTriggeredOnWillBeDamagedBySkill(psm.Trigger, attacker, gameObject))
            {
                _reboundTarget = attacker;
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, type);
            }
        }

        return finalDamage;
    }

    /// <summary>
    /// Both triggers look at the victim, which callers pass as this card; OnDying fires at or below
    /// 30 percent of the original max health, for example 300 of 1000.
    /// </summary>
    private bool IsTriggeredOnDamaged(PassiveSkillTrigger trigger,
                                 GameObject attacker, GameObject victim)
    {
        BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
        switch (trigger)
        {
            case PassiveSkillTrigger.OnDamaged:
                return true;
                break;
            case PassiveSkillTrigger.OnDying:
                if (victimModel.HealthPoint <= victimModel.OriginalMaxHealthPoint * 0.3)
                    return true;
                break;
            default:
                return false;
                break;
        }

        return false;
    }

    /// <summary>
    /// Each triggered skill sees the original damage rather than a chained value, and nothing is
    /// returned, so only side effects such as rebound, recovery or buffs reach the game.
    /// </summary>
    public void OnDamaged(GameObject attacker, int damage)
    {
        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnDamaged(psm.Trigger, attacker, gameObject))
            {
                _reboundTarget = attacker;
                finalDamage = ProcessPassiveAffectByMode(psm, damage, null, DamageType.None);
            }
        }
    }

    private bool IsTriggeredOnDamagedByAttack(PassiveSkillTrigger trigger,
                                     GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnDamagedByAttack:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Like OnDamaged, but the damage type is passed through so rebound affects can ignore BeatBack
    /// damage.
    /// </summary>
    public void OnDamagedByAttack(GameObject attacker, int damage, DamageType type = DamageType.None)
    {
        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnDamagedByAttack(psm.Trigger, attacker, gameObject))
            {
                _reboundTarget = attacker;

                finalDamage = ProcessPassiveAffectByMode(psm, damage, null, type);
            }

        }
    }

    private bool IsTriggeredOnIssueDamagedByAttack(PassiveSkillTrigger trigger,
                                                 GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnIssueDamagedByAttack:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Same pattern as OnDamaged for the OnIssueDamagedByAttack trigger: the attacker becomes the
    /// rebound target and only side effects matter.
    /// </summary>
    public void OnIssueDamagedByAttack(GameObject attacker, int damage)
    {
        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnIssueDamagedByAttack(psm.Trigger, attacker, gameObject))
            {
                _reboundTarget = attacker;
                finalDamage = ProcessPassiveAffectByMode(psm, damage, null, DamageType.None);

            }

        }
    }

    private bool IsTriggeredOnDamagedBySkill(PassiveSkillTrigger trigger,
                                 GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnDamagedBySkill:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Same pattern as OnDamaged for skill damage, sharing _reboundTarget with the other hooks.
    /// </summary>
    public void OnDamagedBySkill(GameObject attacker, int damage)
    {
        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnDamagedBySkill(psm.Trigger, attacker, gameObject))
            {
                _reboundTarget = attacker;
                finalDamage = ProcessPassiveAffectByMode(psm, damage, null, DamageType.None);
            }

        }
    }

    private bool IsTriggeredOnIssueDamagedBySkill(PassiveSkillTrigger trigger,
                                     GameObject attacker, GameObject victim)
    {


        switch (trigger)
        {
            case PassiveSkillTrigger.OnIssueDamagedBySkill:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Same pattern for the OnIssueDamagedBySkill trigger, with the attacker stored as the rebound
    /// target.
    /// </summary>
    public void OnIssueDamagedBySkill(GameObject attacker, int damage)
    {
        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnIssueDamagedBySkill(psm.Trigger, attacker, gameObject))
            {
                _reboundTarget = attacker;
                finalDamage = ProcessPassiveAffectByMode(psm, damage, null, DamageType.None);

            }

        }
    }

    public bool OnWillSufferSkill(GameObject victim, int skillId)
    {
        var victimController = victim.GetComponent<CardController>();
        var victimModel = victim.GetComponent<BattleCardModel>();
        PassiveSkillModel ps = null;

        return true;
    }

    public void OnWillDead(GameObject victim, GameObject caster)
    {

    }

    private bool IsTriggeredOnTreated(PassiveSkillTrigger trigger,
                                      GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnTreated:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Chains the heal amount through each matching skill and returns it, so Calculate-mode skills
    /// can scale or clamp incoming recovery.
    /// </summary>
    public int OnTreated(int recover)
    {
        var attacker = gameObject;
        var attackerController = attacker.GetComponent<CardController>();
        var attackerModel = attacker.GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalRecover = recover;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnTreated(psm.Trigger, null, attacker))
            {
                finalRecover = ProcessPassiveAffectByMode(psm, finalRecover, null, DamageType.None);
            }
        }

        return finalRecover;
    }

    private bool IsTriggeredOnHaveDead(PassiveSkillTrigger trigger,
                                              GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnDead:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Runs OnDead skills with a starting value of 0. _reboundTarget is not set here, so target
    /// lookup uses the last attacker stored by another hook.
    /// </summary>
    public void OnHaveDead(GameObject caster)
    {
        var deadController = caster.GetComponent<CardController>();
        var deadModel = caster.GetComponent<BattleCardModel>();

        var attacker = gameObject;
        var attackerController = attacker.GetComponent<CardController>();
        var attackerModel = attacker.GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = 0;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnHaveDead(psm.Trigger, caster, gameObject))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, DamageType.None);
            }
        }
    }

    private bool IsTriggeredOnKill(PassiveSkillTrigger trigger,
                                  GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnKillEnemy:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// Runs OnKillEnemy skills for this card; the victim is only handed to the trigger check, not
    /// to target lookup.
    /// </summary>
    public void OnKillEnemy(GameObject victim)
    {
        var attacker = GetComponent<CardController>();
        var attackerModel = GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = 0;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnKill(psm.Trigger, gameObject, victim))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, DamageType.None);
            }
        }
    }


    private bool IsTriggeredOnIssueSkillToEnemy(PassiveSkillTrigger trigger,
                                  GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnIssueSkillToEnemy:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// The given targets replace target lookup in ProcessPassiveAffectByMode, so these skills act
    /// on exactly the enemies the skill hit.
    /// </summary>
    public void OnIssueSkillToEnemies(List<GameObject> targets)
    {
        var attacker = GetComponent<CardController>();
        var attackerModel = GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = 0;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnIssueSkillToEnemy(psm.Trigger, null, null))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, targets, DamageType.None);
            }
        }
    }

    private bool IsTriggeredOnIssueSkillToFriend(PassiveSkillTrigger trigger,
                                 GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnIssueSkillToFriend:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// As with enemies, the given friend list is used directly as the skill targets.
    /// </summary>
    public void OnIssueSkillToFriends(List<GameObject> targets)
    {
        var attacker = GetComponent<CardController>();
        var attackerModel = GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;
        int finalDamage = 0;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnIssueSkillToFriend(psm.Trigger, null, null))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, targets, DamageType.None);
            }
        }
    }

    /// <summary>
    /// Gates run in a fixed order: trigger-ratio roll, card check, death check, target resolution,
    /// cooldown. A miss at any gate returns inValue untouched. Only then are the affects applied by
    /// mode.
    /// </summary>
    private int ProcessPassiveAffectByMode(PassiveSkillModel psm, int inValue,
        List<GameObject> originalTargets = null, DamageType type = DamageType.None)
    {
        int value = inValue;
        var ratio = psm.BaseModel.TriggerRatio;
        // A skill whose TriggerRatio misses consumes no cooldown, because this roll happens before
        // the cooldown check.
        if (!ArmyManager.IsHitByRate(ratio, 100))
        {
            Debug.LogError("Not effect by ratio!");
            return value;
        }

        var bcm = GetComponent<BattleCardModel>();
        if (bcm == null)
        {
            Debug.LogError("Not Card?");
            return value;
        }

        // A dead card only processes skills whose trigger name contains "Dead"; among the triggers
        // handled here that is only OnDead.
        if (bcm.PhysicalCondition == HealthState.Dead && !psm.Trigger.ToString().Contains("Dead"))
            return value;

        GameObject self = gameObject;

        // Given targets win; otherwise targets come from the army manager using the skill's base
        // model and the stored rebound target, so callers must set _reboundTarget first when the
        // skill aims at the attacker.
        List<GameObject> targets = (originalTargets != null) ? originalTargets :
            _armyManager.GetTargetsByTargetType(self, psm.BaseModel,
                    _reboundTarget, CardFaction.None);

        // The cooldown starts as soon as a skill passes the gates, before its affects run. With
        // MaxCoolDownTime 5, the skill returns inValue unchanged for the next 5 seconds of
        // FixedUpdate ticks.
        if (psm.BaseModel.MaxCoolDownTime > 0)
        {
            if (psm.CooldownTimer > 0)
            {
                return inValue;
            }
            else
            {
                psm.CooldownTimer = psm.BaseModel.MaxCoolDownTime;
            }
        }

        switch (psm.Mode)
        {
            case PassiveSkillProcessMode.Calculate:
                // Affects chain: with 100 damage, a 124 affect of 30 followed by a 133 affect of
                // 0.5 gives 70, then 105.
                foreach (var affect in psm.TargetAffects)
                {
                    value = (int)ProcessCalculateAffect(affect, value, type);
                }
                break;
            case PassiveSkillProcessMode.Permanent:  //mean those skills' one effect will perpertually exist after obtaining it
                foreach (var target in targets)
                {
                    foreach (var affect in psm.TargetAffects)
                    {
                        ProcessPermanentAffect(affect, target);
                    }
                }
                break;
            case PassiveSkillProcessMode.Normal:
                ProcessNormalAffect(psm, targets);
                break;
            case PassiveSkillProcessMode.Once:
                // Every call receives the original inValue, so the returned value is the result of
                // the last target and affect processed.
                foreach (var target in targets)
                {
                    foreach (var affect in psm.TargetAffects)
                    {
                        value = ProcessOnceAffect(affect, target, inValue, type);
                    }
                }
                break;
            default:
                break;
        }
        return value;
    }

    /// <summary>
    /// Chains outgoing normal-attack damage through each skill whose trigger matches the victim, in
    /// list order, and returns the result.
    /// </summary>
    public int OnWillAttacking(GameObject victim, int damage)
    {
        var attacker = gameObject;
        var attackerController = attacker.GetComponent<CardController>();
        var attackerModel = attacker.GetComponent<BattleCardModel>();
        var list = attackerModel.ListPassiveSkills;

        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnAttacking(psm.Trigger, attacker, victim))
            {
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, DamageType.None);
            }
        }
        return finalDamage;
    }

    /// <summary>
    /// Stores the attacker for rebound targeting, then chains incoming normal-attack damage through
    /// matching skills and returns the modified amount.
    /// </summary>
    public int OnWillDamageByAttack(GameObject attacker, int damage)
    {
        var victim = gameObject;
        var victimController = victim.GetComponent<CardController>();
        var victimModel = victim.GetComponent<BattleCardModel>();
        var list = victimModel.ListPassiveSkills;

        int finalDamage = damage;
        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnAttacked(psm.Trigger, attacker, victim))
            {
                _reboundTarget = attacker;
                finalDamage = ProcessPassiveAffectByMode(psm, finalDamage, null, DamageType.None);
            }
        }
        return finalDamage;
    }

    private bool IsTriggeredOnAttackSameTarget(PassiveSkillTrigger trigger,
                                    GameObject attacker, GameObject victim)
    {

        switch (trigger)
        {
            case PassiveSkillTrigger.OnContinuousAttackingSameTarget:
                return true;
                break;

            default:
                return false;
                break;
        }
    }

    /// <summary>
    /// The hit count, not damage, is passed as the value, so Calculate and Once affects here
    /// operate on that count. A victim without a card model returns early, and the triggered skills
    /// are this handler's own, not the victim's.
    /// </summary>
    public void OnContinuousAttackSameTarget(GameObject attacker, GameObject victim, int continuousCount)
    {
        var victimController = victim.GetComponent<CardController>();
        var victimModel = victim.GetComponent<BattleCardModel>();

        if (victimModel == null)
        {
            Debug.Log("Attack city continuously!");
            return;
        }

        var list = victimModel.ListPassiveSkills;

        foreach (var psm in _passiveSkillModels)
        {
            if (IsTriggeredOnAttackSameTarget(psm.Trigger, attacker, victim))
            {
                var val = ProcessPassiveAffectByMode(psm, continuousCount, null, DamageType.None);
            }
        }
    }

    /// <summary>
    /// Counts every positive cooldown down by the fixed timestep; a timer can go slightly below
    /// zero, which the cooldown gate treats as ready.
    /// </summary>
    void FixedUpdate()
    {
        if (_passiveSkillModels != null && _passiveSkillModels.Count > 0)
        {
            foreach (var psm in _passiveSkillModels)
            {
                if (psm.CooldownTimer > 0)
                    psm.CooldownTimer -= Time.fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Get the specified passive skill model with given passive skill ID.
    /// </summary>
    /// <returns>The passive skill.</returns>
    /// <param name="passiveSkillId">Given passive skill identifier.</param>
    private PassiveSkillModel GetPassiveSkill(int passiveSkillId)
    {
        // Linear search by Id over the card model's list, returning the first match or null when
        // no skill has that Id.
        for (int i = 0; i < _cardModel.ListPassiveSkills.Count; i++)
        {
            PassiveSkillModel passiveSkillModel = _cardModel.ListPassiveSkills[i];
            if (passiveSkillModel.Id == passiveSkillId)
                return passiveSkillModel;
        }
        return null;
    }

    /// <summary>
    /// Takes a percentage from 0 to 100, for example 25 is true for roughly one in four calls.
    /// </summary>
    private bool RandPercentage(float percentage)
    {
        return (UnityEngine.Random.value < (percentage / 100));
    }

    /// <summary>
    /// The null check skips raising when no listener is subscribed.
    /// </summary>
    public void RaiseOnTriggerPassiveSkill(PassiveSkillModel psm)
    {
        if (onTriggerPassiveSkill != null)
            onTriggerPassiveSkill(psm);
    }

}
