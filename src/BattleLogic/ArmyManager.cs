/*
 * Keeps the battle's card objects in per-faction alive and dead lists and answers the targeting,
 * damage and lifecycle questions that AI, skills and the UI ask about them. Init destroys every
 * card and empties the lists; StartBattle loads the hit factor, builds the shared random tables
 * and tells each card and both siege areas that the battle has begun; StopBattle does the same for
 * the end. Query methods filter the faction lists by visibility, instigation, range or stats, and
 * GetTargetsByTargetType combines them into skill target sets. OutputDamage sends a hit either to
 * a city gate or through OutputRealDamage, which rolls every hit and crit with IsHitByRate against
 * static shuffled tables. ProcessArmyDead, ProcessArmyRevive and the delete methods move cards
 * between lists, so list membership is the only record of whether a card is alive, dead or waiting
 * to be destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BattleLogic {
/// <summary>
/// Membership is tracked by list alone: ProcessArmyDead moves a card out of its faction list and
/// _aliveArmies into that faction's dead list, ProcessArmyRevive moves it back, and DeleteArmy
/// drops it from every list before destroying it.
/// </summary>
public class ArmyManager
{
    /// <summary>
    /// Holds cards of both factions; the lifecycle calls, the camera setters, the collision test
    /// and GetPlayArmyBounds iterate this list rather than the faction lists.
    /// </summary>
    private readonly List<GameObject> _aliveArmies = new List<GameObject>();
    /// <summary>
    /// Faction queries read only this list and _blueArmies, so a card is visible to them only while
    /// it sits in one of these lists.
    /// </summary>
    private readonly List<GameObject> _redArmies = new List<GameObject>();
    private readonly List<GameObject> _blueArmies = new List<GameObject>();
    /// <summary>
    /// Set once by the constructor; every BattleFieldModel, BattleFieldController and
    /// BattleFieldView lookup in this class goes through this object.
    /// </summary>
    private GameObject _battleField;
    public BattleFieldController FieldController;
    public const int kMaxEslapseTime = 999;
    /// <summary>
    /// Seed value for GetMinSpeed, so it is both the result when a faction has no alive cards and
    /// an upper cap on the speed returned.
    /// </summary>
    public const int kMaxVolecity = 100;

    /// <summary>
    /// Write-only: the value is pushed to the SkillController of each card alive at the moment of
    /// assignment, so cards added later do not receive it, and every alive card must carry a
    /// SkillController or the loop throws.
    /// </summary>
    public KGameCamera CameraCtrl
    {
        set
        {
            foreach (GameObject army in _aliveArmies) {
                SkillController sc = army.GetComponent<SkillController>();
                sc.CameraCtrl = value;
            }
        }
    }

    /// <summary>
    /// Same write-only pattern as CameraCtrl, pushed to each alive card's BattleCardModel; cards
    /// added after the assignment keep whatever camera they had.
    /// </summary>
    public Camera MainCamera
    {
        set
        {
            foreach (GameObject army in _aliveArmies) {
                BattleCardModel cm = army.GetComponent<BattleCardModel>();
                cm.MainCamera = value;
            }
        }
    }

    /// <summary>
    /// Returns the internal list itself, so callers that add or remove through it change what the
    /// manager tracks.
    /// </summary>
    public List<GameObject> AliveArmies
    {
        get { return _aliveArmies; }
    }

    public List<GameObject> RedArmies
    {
        get { return _redArmies; }
    }

    public List<GameObject> BlueArmies
    {
        get { return _blueArmies; }
    }

    public GameObject BattleField
    {
        get { return _battleField; }
    }

    /// <summary>
    /// Looks the component up on each access rather than caching it.
    /// </summary>
    public BattleFieldView BattleFieldView
    {
        get { return _battleField.GetComponent<BattleFieldView>(); }
    }

    public bool SiegeEnable = true;

    /// <summary>
    /// Only stores the field object; the lists start empty and the static random tables are not
    /// built until StartBattle.
    /// </summary>
    public ArmyManager(GameObject parent, bool testEnalbed)
    {
        _battleField = parent;
    }

    /// <summary>
    /// Tears down every card, alive or dead, and resets all tracking lists so the manager can be
    /// reused for the next battle.
    /// </summary>
    public void Init()
    {
        // First destroy all battle cards
        var cards = GetAllArmies();
        for (int i = 0; i < cards.Count; i++) {
            GameObject card = cards[i];
            // Unity's overloaded null check also skips cards whose objects were already destroyed.
            if (card != null) {
                //do destroy skill effects
                DestorySkillEffectAttachWith(card);
                // Assumes every tracked object carries a CardController; one without it makes this
                // line throw.
                CardController cardController = card.GetComponent<CardController>();
                cardController.DestroyThis();
            }
        }

        // The pending-delete list is cleared here together with the other lists, so any card left
        // in it is no longer tracked afterwards.
        _armiesToDelete.Clear();
        _redArmies.Clear();
        _blueArmies.Clear();
        _aliveArmies.Clear();
        _redArmyDeadList.Clear();
        _blueArmyDeadList.Clear();
    }

    /// <summary>
    /// Half-saturation constant for the hit and crit curves in OutputRealDamage and OutputDamage;
    /// with the default 75 a hit-rate advantage of 75 gives 75 percent, and crit uses three times
    /// this value.
    /// </summary>
    private float kRateFactor = 75.0f;

    /// <summary>
    /// Must run before any damage is rolled, because IsHitByRate reads the static tables and
    /// counters that are created here.
    /// </summary>
    public void StartBattle()
    {
        // An empty or missing setting keeps the current factor, which persists on this instance
        // between battles; a non-numeric value makes float.Parse throw and aborts the rest of
        // StartBattle.
        string rateFactorStr = ConfigSystem.GetInstance().GetParamByKey("Hit_change_rate");
        if (!string.IsNullOrEmpty (rateFactorStr)) {
            kRateFactor = float.Parse (rateFactorStr);
        }

        // The tables are static and built once per process; later battles reuse the same shuffled
        // sequences.
        if (_dicRandomTables == null) {
            InitRandomTables ();
        }
        // Counters go back to zero each battle, so every rate restarts its cycle of 100 rolls at
        // the same position.
        ClearRandomCount ();

        // Death times are per battle, so records from a previous battle are dropped here.
        if (DicDeadRecords != null) {
            DicDeadRecords.Clear ();
        }

        // Only cards already in _aliveArmies get OnStartBattle; cards added afterwards must be
        // started elsewhere.
        for (int i = 0; i < _aliveArmies.Count; ++i) {
            GameObject card = _aliveArmies[i];
            CardController controller = card.GetComponent<CardController>();
            controller.OnStartBattle();
        }

        // Both siege areas from the BattleFieldModel must carry a SiegeManager, otherwise this
        // throws.
        SiegeManager siegeArea = GetSiegeArea(CardFaction.Red).GetComponent<SiegeManager>();
        siegeArea.OnBattleStart();

        SiegeManager campArea = GetSiegeArea(CardFaction.Blue).GetComponent<SiegeManager>();
        campArea.OnBattleStart();
        _timer = 0.0f;
    }

    /// <summary>
    /// Separate from StartBattle, so the caller decides when AI starts relative to the battle
    /// start.
    /// </summary>
    public void InitAi()
    {
        foreach (GameObject card in _aliveArmies) {
            CardController controller = card.GetComponent<CardController>();
            controller.InitAi();
        }
    }

    /// <summary>
    /// Only alive cards are notified; cards already in the dead lists receive no stop call.
    /// </summary>
    public void StopBattle(bool isVictory)
    {
        foreach (GameObject card in _aliveArmies) {
            CardController controller = card.GetComponent<CardController>();
            controller.OnStopBattle(isVictory);
        }

        SiegeManager siegeArea = GetSiegeArea(CardFaction.Red).GetComponent<SiegeManager>();
        siegeArea.OnBattleStop(isVictory);

        SiegeManager campArea = GetSiegeArea(CardFaction.Blue).GetComponent<SiegeManager>();
        campArea.OnBattleStop(isVictory);
    }


    /// <summary>
    /// Returns the lowest NormalVolecity among alive cards of the faction, capped by kMaxVolecity;
    /// for speeds 30 and 45 it returns 30, and with no cards of that faction it returns 100.
    /// </summary>
    public float GetMinSpeed(CardFaction faction)
    {
        float minSpeed = kMaxVolecity;
        foreach (var army in _aliveArmies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            // A single non-card object in the alive list aborts the whole query with 0 rather than
            // skipping it.
            if (!model) {
                Debug.LogError("not card!");
                return 0;
            }
            if (faction == model.Faction) {
                minSpeed = Mathf.Min(model.NormalVolecity, minSpeed);
            }
        }
        return minSpeed;
    }

    /// <summary>
    /// For a normal card, enemies are the visible cards of the opposing faction; for an instigated
    /// card they are the visible cards of its own faction minus itself, so a red instigated card
    /// targets its red allies.
    /// </summary>
    public List<GameObject> GetEnemiesExcludeInvisible(BattleCardModel model)
    {
        //获得对应类型的武将
        CardFaction faction = model.Faction;
        if (!model.IsInstigated) {
            faction = BaseAI.GetOpponentFaction(faction);
        }

        // Invisible and hidden cards are excluded here, which is what separates this from
        // GetAllEnemies.
        var armies = GetArmiesByFacion(faction, false, true);
        if (model.IsInstigated && armies.Contains(model.gameObject)) {
            armies.Remove(model.gameObject);
        }
        return armies;
    }

    /// <summary>
    /// Includes invisible and hidden cards and ignores instigation, always returning the opposing
    /// faction.
    /// </summary>
    public List<GameObject> GetAllEnemies(CardFaction faction)
    {
        return GetArmiesByFacion(BaseAI.GetOpponentFaction(faction), true);
    }

    /// <summary>
    /// Always builds a new list, so callers may change the result freely; any faction other than
    /// Red reads the blue list.
    /// </summary>
    public List<GameObject> GetArmiesByFacion(CardFaction faction, bool includeInvisible = false, bool inCludeSelf = true, GameObject self = null, bool returnSelfIfOnlySelf = false)
    {
        var ret = new List<GameObject>();
        var armies = faction == CardFaction.Red ? _redArmies : _blueArmies;
        // With includeInvisible false a card is kept only if it is neither IsInvisible nor IsHide,
        // and objects without a BattleCardModel are logged and skipped.
        if (includeInvisible) {
            ret.AddRange(armies);
        }
        else {
            int count = armies.Count;
            for (int i = 0; i < count; i++) {
                var army = armies[i];
                BattleCardModel model = army.GetComponent<BattleCardModel>();
                if (!model) {
                    Debug.LogError("not card!");
                    continue;
                }
                if (!model.IsInvisible && !model.IsHide)
                    ret.Add(army);
            }
        }

        // Lets a caller who asked to exclude self still get self back when self is the only
        // candidate; with list [A], self A, inCludeSelf false this returns [A] when
        // returnSelfIfOnlySelf is true and [] otherwise.
        if ((ret.Count == 1) && (ret.Contains(self)) && returnSelfIfOnlySelf) {
            return ret;
        }

        // Self is only removed when it was passed and exclusion was requested; with self null the
        // whole list is returned.
        if (!inCludeSelf && self != null && ret.Contains(self)) {
            ret.Remove(self);
        }
        return ret;
    }

    /// <summary>
    /// Includes invisible cards; distance is measured in 3D between center and each card's
    /// transform position, and a card exactly at radius counts as inside.
    /// </summary>
    public List<GameObject> GetArmiesInRangeByFaction(CardFaction faction, Vector3 center, float radius, bool inCludeSelf = true, GameObject self = null)
    {
        var ret = new List<GameObject>();
        var armies = GetArmiesByFacion(faction, true, inCludeSelf, self);
        Vector3 centerTemp = new Vector3(center.x, 0, center.z);
        foreach (var army in armies) {
            if (Vector3.Distance(center, army.transform.position) <= radius) {
                ret.Add(army);
            }
        }
        return ret;
    }

    /// <summary>
    /// An instigated card counts the opposing faction as friends; invisible cards are included and
    /// only ownSelf is left out.
    /// </summary>
    public List<GameObject> GetFriends(BattleCardModel model, GameObject ownSelf)
    {
        List<GameObject> ret = new List<GameObject>();
        CardFaction faction = model.Faction;
        if (model.IsInstigated) {
            faction = BaseAI.GetOpponentFaction(faction);
        }
        List<GameObject> armies = GetArmiesByFacion(faction, true);
        foreach (var army in armies) {
            BattleCardModel cardModel = army.GetComponent<BattleCardModel>();
            // Returns null rather than a partial list when a non-card is found, so callers must
            // handle a null result.
            if (!cardModel) {
                Debug.LogError("not card!");
                return null;
            }
            if (army != ownSelf) {
                ret.Add(army);
            }
        }
        return ret;
    }

    /// <summary>
    /// Same faction flip for instigated cards as GetFriends, but keeps invisible cards and the card
    /// itself.
    /// </summary>
    public List<GameObject> GetAllFriends(BattleCardModel model)
    {
        //获得对应类型的武将
        CardFaction faction = model.Faction;
        if (model.IsInstigated) {
            faction = BaseAI.GetOpponentFaction(faction);
        }
        return GetArmiesByFacion(faction, true, true);
    }

    /// <summary>
    /// Returned by GetPlayArmyBounds when nothing is alive: a 38 by 40 area on the ground plane
    /// centred at the origin.
    /// </summary>
    private static readonly Bounds kDefaultBounds = new Bounds(Vector3.zero, new Vector3(38, 0, 40));
    private static readonly Bounds kNullBounds = new Bounds(Vector3.zero, Vector3.zero);

    /// <summary>
    /// Estimates whether host wins a duel against opponent, by timing how long the longer-ranged
    /// side can shoot before the shorter-ranged one gets in range, then comparing kill speed
    /// against the health lost in that time.
    /// </summary>
    public bool IsEasyToSubdue(BattleCardModel host, BattleCardModel opponent)
    {
        //1 计算实际接近时间
        float distance = Vector3.Distance(host.Position, opponent.Position);
        float approachTime = 0.0F;
        BattleCardModel attacker = host;
        BattleCardModel target = opponent;

        // When both are already within the shorter range nobody approaches: approachTime stays 0
        // and host is treated as the attacker.
        if (distance > Mathf.Min(host.AttackRange, opponent.AttackRange)) {
            // The side with the longer range attacks first; on equal ranges host keeps that role.
            if (host.AttackRange >= opponent.AttackRange) {
                attacker = host;
                target = opponent;
            }
            else {
                attacker = opponent;
                target = host;
            }

            // Example: host range 10, opponent range 2, distance 6, opponent speed 2 gives
            // attacker host and approachTime (6 - 2) / 2 = 2 seconds of free fire.
            if (distance <= attacker.AttackRange) {
                approachTime = (distance - target.AttackRange) / target.MoveSpeed;
            }
            else {
                // Beyond the attacker's range the free-fire window is limited to the gap between
                // the two ranges.
                approachTime = (attacker.AttackRange - target.AttackRange) / target.MoveSpeed;
            }
        }

        //2 计算双方单次损失血量
        float attackerDemage = attacker.Strength * GetSubdueRalation(attacker, target);
        // Damage per hit scaled by the hit-minus-dodge margin as a percentage; strength 100,
        // relation 1, hit 90, dodge 10 gives 80.
        float attackersHitDamage = attackerDemage * (attacker.HitRate - target.DodgeRate) / 100;
        // Hits the attacker needs, counted as time through Agile: target health 800, hit damage
        // 80, Agile 1 gives 10; this is float division, so a zero denominator gives infinity
        // instead of throwing.
        float killNeedHitsOfAttakcer = target.HealthPoint / (attackersHitDamage * attacker.Agile);

        float targetDemage = target.Strength * GetSubdueRalation(target, attacker);
        // The variable is reused for the target's damage per hit against the attacker, computed
        // the same way with the roles swapped.
        attackersHitDamage = targetDemage * (target.HitRate - attacker.DodgeRate) / 100;
        // Attacker health left after the target strikes for the time that remains once the
        // free-fire window is over; continuing the example, target hit damage 25 and host health
        // 300 gives 300 - (10 - 2) * 25 = 100.
        int lostHealthOrTargetIfTargetIsAttaker =
            (int)(attacker.HealthPoint - (killNeedHitsOfAttakcer - approachTime) * attackersHitDamage * target.Agile);
        // && binds tighter than ||, so this reads as: host attacks and survives, or opponent
        // attacks and ends at zero or below; the example's 100 with host attacking returns true.
        if (lostHealthOrTargetIfTargetIsAttaker >= 0 && attacker == host ||
            lostHealthOrTargetIfTargetIsAttaker <= 0 && attacker != host)
            return true;
        return false;
    }

    /// <summary>
    /// Picks the target with the smallest health divided by the attacker's Strength times Agile,
    /// which approximates the fewest attack cycles to kill it; health 500, strength 50, Agile 2
    /// gives 5.
    /// </summary>
    public GameObject GetRapidestToEliminateOne(BattleCardModel attackerModel, List<GameObject> targets)
    {
        // Targets scoring 999 or more are never chosen, and with no qualifying target null is
        // returned.
        float mostRapidlyRatio = 999;
        GameObject theMostEasyTarget = null;
        {
            int i = 0, count = targets.Count;
            for (; i < count; i++) {
                BattleCardModel model = targets[i].GetComponent<BattleCardModel>();
                float ratio = 0;
                // Objects without a BattleCardModel, such as siege areas, are scored with the
                // health of the wall the attacker's faction assaults.
                if (model == null) {
                    ratio = GetSiegeTargetHealth(attackerModel.Faction) / (attackerModel.Strength * attackerModel.Agile);
                }
                else {
                    ratio = model.HealthPoint / (attackerModel.Strength * attackerModel.Agile);
                }
                // Strict comparison, so among equal ratios the first in list order wins.
                if (ratio < mostRapidlyRatio) {
                    mostRapidlyRatio = ratio;
                    theMostEasyTarget = targets[i];
                }
            }
        }
        return theMostEasyTarget;
    }


    /// <summary>
    /// Shared buffer: GetWeakEnemies returns this same instance each call and clears it on the
    /// next, so callers must copy it to keep results.
    /// </summary>
    List<GameObject> _weakEnemies = new List<GameObject>();

    /// <summary>
    /// Keeps the visible enemies (with instigation rules) that IsEasyToSubdue says host can beat;
    /// returns null if a non-card is found.
    /// </summary>
    public List<GameObject> GetWeakEnemies(BattleCardModel model)
    {
        _weakEnemies.Clear();
        var armies = GetEnemiesExcludeInvisible(model);
        for (int i = 0, count = armies.Count; i < count; i++) {
            var army = armies[i];
            BattleCardModel cardModel = army.GetComponent<BattleCardModel>();
            if (!cardModel) {
                Debug.LogError("not card!");
                return null;
            }
            if (IsEasyToSubdue(model, cardModel)) {
                _weakEnemies.Add(armies[i]);
            }
        }

        return _weakEnemies;
    }

    /// <summary>
    /// Returns the area this faction attacks: SiegeArea for Red, DefendArea for any other faction;
    /// GetOwnSiegeArea returns the opposite one.
    /// </summary>
    public GameObject GetSiegeArea(CardFaction faction)
    {
        BattleFieldModel model = _battleField.GetComponent<BattleFieldModel>();
        if (faction == CardFaction.Red) {
            return model.SiegeArea;
        }
        else {
            return model.DefendArea;
        }
    }

    public GameObject GetOwnSiegeArea(CardFaction faction)
    {
        BattleFieldModel model = _battleField.GetComponent<BattleFieldModel>();
        if (faction == CardFaction.Red) {
            return model.DefendArea;
        }
        else {
            return model.SiegeArea;
        }
    }
    /// <summary>
    /// Returns the gate belonging to the given faction: CampGateArea for Red and CastleGateArea
    /// otherwise, which is why OutputDamage passes the opponent's faction to find the gate being
    /// attacked.
    /// </summary>
    public GameObject GetCityGate(CardFaction faction)
    {
        BattleFieldModel model = _battleField.GetComponent<BattleFieldModel>();
        if (faction == CardFaction.Red) {
            return model.CampGateArea;
        }
        else {
            return model.CastleGateArea;
        }
    }

    /// <summary>
    /// Health of the wall the given faction is attacking: Red attacks the castle, any other faction
    /// the camp.
    /// </summary>
    public int GetSiegeTargetHealth(CardFaction faction)
    {
        BattleFieldModel model = _battleField.GetComponent<BattleFieldModel>();
        if (faction == CardFaction.Red) {
            return model.CastleHealth;
        }
        else {
            return model.CampHealth;
        }
    }

    /// <summary>
    /// Net advantage multiplier: with Common giving 0.2 for attacker over target and 0 the other
    /// way, the result is 1.2, and with the roles swapped it is 0.8.
    /// </summary>
    public float GetSubdueRalation(BattleCardModel attacker, BattleCardModel target)
    {
        float relation = Common.GetSubdueRelation(attacker, target);
        float subdueRelation = Common.GetSubdueRelation(target, attacker);
        return 1 + relation - subdueRelation;
    }


    /// <summary>
    /// Resolves one attack on a card: optional dodge and tenacity ignoring, a hit roll, then a crit
    /// roll, and finally reports the integer damage to the target's CardController. Each roll
    /// advances the shared counter for its rate, so adding, removing or reordering a roll changes
    /// the outcome of every later roll at that rate.
    /// </summary>
    private void OutputRealDamage(GameObject attackerObj, GameObject targetObj)
    {
        BattleCardModel targetModel = targetObj.GetComponent<BattleCardModel>();
        CardController controller = targetObj.GetComponent<CardController>();
        BattleCardModel attacker = attackerObj.GetComponent<BattleCardModel>();

        float tenacity = targetModel.Tenacity;
        float dodgeRate = targetModel.DodgeRate;

        // These ignore rolls happen before the hit roll and consume counter slots even when the
        // attack later misses.
        if (IsHitByRate(attacker.IgnoreDodgeRatio)) {
            dodgeRate = 0;
        }
        if (IsHitByRate(attacker.IgnoreTenacityRatio)) {
            tenacity = 0;
        }
        float critRate;

        float critAbility = attacker.CritRate - tenacity;
        // With crit ability at 1 or below critRate is 1, which IsHitByRate still treats as a 1
        // percent chance rather than none.
        if (critAbility <= 1) {
            critRate = 1;
        }
        else {
            // With factor 75 a crit ability of 75 gives 100 * 75 / 300 = 25 percent, floored at
            // kMinCritRate.
            critRate = Mathf.Max(kMinCritRate, kRateRange * (critAbility) / (kRateFactor * 3 + critAbility));
        }

        float hitRatio = attacker.HitRate - dodgeRate;
        // Sigmoid-like curve centred on 50 percent: a margin of 0 gives 50, +75 gives 75, -75
        // gives 25; it never reaches 100, and very negative margins stop at the 10 percent floor.
        float hitRate = Mathf.Max(kMinHitRate, kRateRange * (0.5f + 0.5f * (hitRatio) / (kRateFactor + Mathf.Abs(hitRatio))));

        // A miss still reports zero damage to the model so the miss is registered.
        if (!IsHitByRate(hitRate)) {
            //没有命中
            targetModel.InputDamage(0);
            return;
        }

        // The higher of Strength and Intelligence is the base attack, clamped at zero.
        float attackerStrength = Mathf.Max(attacker.Strength, attacker.Intelligence);
        float targetMaxStrength = Mathf.Max(targetModel.Strength, targetModel.Intelligence);
        if (attackerStrength < 0) attackerStrength = 0;
        if (targetMaxStrength < 0) targetMaxStrength = 0;
        float fTotalAttack = attackerStrength;
        float fDamage = fTotalAttack;

        bool isCrit = false;
        //暴击计算
        {
            //暴击
            if (IsHitByRate(critRate)) {
                isCrit = true;
                if (IsHitByRate(attacker.TribleCritHitRatio)) {
                    fDamage += fTotalAttack * 2;
                }
                else {
                    fDamage += fTotalAttack * attacker.CritTime;
                }
            }
        }
        // A target that died before this point receives nothing, though the rolls above were
        // already spent.
        if (targetModel.PhysicalCondition == HealthState.Dead)
            return;

        DamageType damageType = isCrit ? DamageType.CritHit : DamageType.Normal;
        // Fractions are truncated by the int cast, so 249.9 becomes 249.
        controller.OnDamageInput(attackerObj, (int)fDamage, damageType, false);
    }

    /// <summary>
    /// targetFaction is the faction whose wall takes the damage; if the field has no
    /// BattleFieldController the damage is logged and dropped.
    /// </summary>
    public void OnSiegeDamageInput(CardFaction targetFaction, int damage)
    {
        BattleFieldController bf = _battleField.GetComponent<BattleFieldController>();
        if (!bf) {
            Debug.LogError("no field controller?!");
            return;
        }
        bf.OnSiegeDamageInput(targetFaction, damage);
    }

    /// <summary>
    /// Routes one attack to either a city gate or a card, depending on what target is.
    /// </summary>
    public void OutputDamage(GameObject attacker, GameObject target)
    {
        BattleCardModel attackerModel = attacker.GetComponent<BattleCardModel>();
        if (!attackerModel) {
            Debug.LogError("Attacker model is null!");
            return;
        }

        if (target == null) {
            Debug.LogError("Target model is null!");
            return;
        }

        // Gate branch: the target is the opposing faction's gate, or an instigated attacker is
        // hitting its own faction's gate.
        if (target == GetCityGate(BaseAI.GetOpponentFaction(attackerModel.Faction)) || (attackerModel.IsInstigated && target == GetCityGate(attackerModel.Faction))) {
            //攻击城寨
            float attackerStrength = Mathf.Max(attackerModel.Strength, attackerModel.Intelligence);
            if (attackerStrength < 0) attackerStrength = 0;
            {
                //攻击计算
                float fDamage = attackerStrength;
                int demage = 0;

                //命中计算
                float hitRate = Mathf.Max(kMinHitRate, kRateRange * attackerModel.HitRate / (kRateFactor + attackerModel.HitRate));
                float critRate = Mathf.Max(kMinCritRate, kRateRange * attackerModel.CritRate / (kRateFactor * 3 + attackerModel.CritRate));

                CardFaction attackerDamageTo = BaseAI.GetOpponentFaction(attackerModel.Faction);

                // An instigated attacker damages its own faction's wall.
                if (attackerModel.IsInstigated) {
                    attackerDamageTo = attackerModel.Faction;
                }

                if (IsHitByRate(hitRate)) {
                    //暴击计算
                    if (IsHitByRate(critRate)) {
                        // A crit on a gate multiplies by 1 + CritTime, the same total as the
                        // CritTime path for cards, with no triple-crit roll.
                        demage = (int)(fDamage * (1 + attackerModel.CritTime));
                    }
                    else {
                        demage = (int)fDamage;
                    }

                    OnSiegeDamageInput(attackerDamageTo, demage);
                }
                else {
                    //未命中
                    OnSiegeDamageInput(attackerDamageTo, demage);
                }

            }
        }
        else {
            //攻击武将
            BattleCardModel model = target.GetComponent<BattleCardModel>();
            // The view is read before the model check so it is ready for the impact effect below.
            CardView view = target.GetComponent<CardView>();
            if (!model) {
                Debug.LogError("Target model is null! " + target.name);
                return;
            }
            CardController controller = target.GetComponent<CardController>();
            if (!controller) {
                Debug.LogError("Target controller is null!");
                return;
            }

            OutputRealDamage(attacker, target);
            // The charged impact plays and the charge resets after the attack is resolved, whether
            // it hit or missed.
            if (attackerModel.IsImpactCharged) {
                view.OnFirstImpact();
                attackerModel.ImpactCharge = 0;
            }
        }
    }


    #region random table-----------
    /// <summary>
    /// Static and shared by every manager: key is an integer percent from 1 to 99, value is 100
    /// entries of 0 or 1 with exactly key ones in shuffled order.
    /// </summary>
    private static Dictionary<int, List<int>> _dicRandomTables;
    /// <summary>
    /// A replacement dictionary must hold keys 1 to 99, each with at least 100 entries, or
    /// IsHitByRate fails on lookup.
    /// </summary>
    public static Dictionary<int, List<int>> DicRandomTables
    {
        get { return ArmyManager._dicRandomTables; }
        set { ArmyManager._dicRandomTables = value; }
    }

    /// <summary>
    /// Builds deck-style tables: for rate 30 it lays out 30 ones and 70 zeros, then draws them one
    /// by one at random into a new list, so every 100 rolls at that rate hit exactly 30 times.
    /// </summary>
    public static void InitRandomTables()
    {
        if (_dicRandomTables == null)
            _dicRandomTables = new Dictionary<int, List<int>>();
        // The clear matters because Add throws on a key that already exists when tables are
        // rebuilt.
        _dicRandomTables.Clear();
        for (int count = 1; count < 100; count++) {
            List<int> tempList = new List<int>();
            for (int j = 0; j < 100; j++) {
                if (j < count)
                    tempList.Add(1);
                else
                    tempList.Add(0);
            }

            List<int> value = new List<int>();
            for (int j = 0; j < 100; j++) {
                // The integer overload of Random.Range excludes its maximum, so index is always
                // valid for the shrinking list.
                int index = UnityEngine.Random.Range(0, tempList.Count);
                int num = tempList[index];
                value.Add(num);
                tempList.RemoveAt(index);
            }
            _dicRandomTables.Add(count, value);
        }
    }

    /// <summary>
    /// Per-rate position in the tables; ClearRandomCount resets keys 1 to 99 to zero and must run
    /// before IsHitByRate, which is created in StartBattle.
    /// </summary>
    private static Dictionary<int, int> _dicRandomCount;
    public static void ClearRandomCount()
    {
        if (_dicRandomCount == null)
            _dicRandomCount = new Dictionary<int, int>();

        _dicRandomCount.Clear();
        for (int i = 1; i < 100; ++i) {
            _dicRandomCount.Add(i, 0);
        }
    }

    /// <summary>
    /// Rolls by reading the next entry of the table for the truncated rate: 29.9 counts as 29,
    /// anything at or below 0 always misses and anything at or above range always hits without
    /// touching the tables. Only range values up to 100 match the tables.
    /// </summary>
    public static bool IsHitByRate(float hitRate, int range = 100)
    {
        int intHitRate = (int)hitRate;
        if (intHitRate <= 0)
            return false;
        if (intHitRate >= range)
            return true;

        // The counter is incremented before it is read, so after a reset the first roll reads
        // index 1.
        if (!_dicRandomCount.ContainsKey(intHitRate))
            _dicRandomCount.Add(intHitRate, 1);
        else
            _dicRandomCount[intHitRate] = _dicRandomCount[intHitRate] + 1;
        int count = _dicRandomCount[intHitRate];
        // The stored counter keeps growing and only the local copy wraps: the 100th call reads
        // index 0 and the 101st reads index 1, so each cycle of 100 calls visits every slot once.
        if (count >= 100)
            count %= 100;
        return _dicRandomTables[intHitRate][count] == 1;
    }
    #endregion
    #region 玩家攻城结束相关

    /// <summary>
    /// Dead cards stay here until revived or deleted; PrepareDeletDeadArmiesByFaction empties it
    /// without destroying anything.
    /// </summary>
    private List<GameObject> _redArmyDeadList = new List<GameObject>();
    private List<GameObject> _blueArmyDeadList = new List<GameObject>();
    private float _subdueRatio;
    private float _specialSubdueRatio;
    private float _timer;
    private const float kRidiculeReduceFactor = 0.7f;
    private const float kFootmanReduceFactor = 0.9f;
    private const float kPikemanDizznessRate = 25;

    public List<GameObject> RedArmyDeadList
    {
        get { return _redArmyDeadList; }
    }

    public List<GameObject> BlueArmyDeadList
    {
        get { return _blueArmyDeadList; }
    }

    /// <summary>
    /// Takes the card off the live lists only; it is not added to a dead list and is not destroyed.
    /// </summary>
    public void ProcessRemoveArmy(GameObject army)
    {
        _redArmies.Remove(army);
        _blueArmies.Remove(army);
        _aliveArmies.Remove(army);
    }

    /// <summary>
    /// Returns true only for a card not yet revived, not forbidden from recovery, whose passive
    /// skills include an effect with "revive" in its name (case-sensitive).
    /// </summary>
    public bool IsAbleToPassiveRevive(GameObject army)
    {
        BattleCardModel model = army.GetComponent<BattleCardModel>();
        if (model == null) {
            Debug.LogError("Not a card.");
            return false;
        }

        var passiveSkills = model.ListPassiveSkills;
        if (!model.IsRevived) {
            foreach (var item in passiveSkills) {
                var effects = item.TargetAffects;
                foreach (var effect in effects) {
                    if (effect.name.Contains("revive") && (!model.IsForbidRecovered)) {
                        //这个被动技能是可以复活
                        Common.LogError("Have not revive yet!");
                        // The card is made invisible and stays in the alive lists, so default
                        // queries skip it until ProcessArmyRevive clears the flag.
                        model.IsInvisible = true;
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Static map from PcId to the battle times at which that card died; a card that dies again
    /// after a revive gets several entries.
    /// </summary>
    public static Dictionary<int, List<int>> DicDeadRecords = new Dictionary<int, List<int>>();
    /// <summary>
    /// Handles a card reaching zero health: a passive revive keeps it in the alive lists, otherwise
    /// its death time is recorded, it is marked Dead and moved to its faction's dead list.
    /// </summary>
    public void ProcessArmyDead(GameObject army)
    {
        //First detect the passive skill is revive
        if (IsAbleToPassiveRevive(army)) {
            return;
        }
        //Real Death
        BattleCardModel model = army.GetComponent<BattleCardModel>();

        if (DicDeadRecords == null) {
            DicDeadRecords = new Dictionary<int, List<int>>();
        }
        if (!DicDeadRecords.ContainsKey(model.PcId)) {
            List<int> tempList = new List<int>();
            tempList.Add(BattleFieldController.TimeSinceBattleStart);
            DicDeadRecords.Add(model.PcId, tempList);
        }
        else {
            DicDeadRecords[model.PcId].Add(BattleFieldController.TimeSinceBattleStart);
        }

        model.PhysicalCondition = HealthState.Dead;
        // Any faction other than Red goes to the blue lists.
        if (model.Faction == CardFaction.Red) {
            _redArmyDeadList.Add(army);
            _redArmies.Remove(army);
        }
        else {
            _blueArmies.Remove(army);
            _blueArmyDeadList.Add(army);
        }
        _aliveArmies.Remove(army);
    }

    /// <summary>
    /// Cards moved here by PrepareDeletDeadArmiesByFaction are in no other list and wait for
    /// DeletArmiesCompletely.
    /// </summary>
    private readonly List<GameObject> _armiesToDelete = new List<GameObject>();

    /// <summary>
    /// Removes the card from every tracking list, then destroys its stored skill effects and the
    /// card itself.
    /// </summary>
    public void DeleteArmy(GameObject army)
    {
        if (_redArmies.Contains(army)) {
            _redArmies.Remove(army);
        }
        if (_blueArmies.Contains(army)) {
            _blueArmies.Remove(army);
        }
        if (_redArmyDeadList.Contains(army)) {
            _redArmyDeadList.Remove(army);
        }
        if (_blueArmyDeadList.Contains(army)) {
            _blueArmyDeadList.Remove(army);
        }
        if (_aliveArmies.Contains(army)) {
            _aliveArmies.Remove(army);
        }

        _armiesToDelete.Remove(army);

        // Without a CardController the card is untracked but not destroyed, and its stored effects
        // stay in the static map.
        CardController controller = army.GetComponent<CardController>();
        if (controller != null) {
            //do destory skill effects
            DestorySkillEffectAttachWith(army);
            controller.DestroyThis();
        }
        else {
            Debug.LogError("Error:Not a card when want to destroy it.");
        }
    }

    /// <summary>
    /// Each DeleteArmy call removes the head from this dead list, which is what lets the loop reach
    /// zero.
    /// </summary>
    public void DeletDeadArmiesByFaction(CardFaction faction)
    {
        var armyList = faction == CardFaction.Red ? _redArmyDeadList : _blueArmyDeadList;

        while (armyList.Count > 0) {
            Common.LogError("Completely destroy card :" + armyList[0].name);
            DeleteArmy(armyList[0]);
        }
    }

    /// <summary>
    /// Moves the faction's dead cards into the pending list and empties the dead list, so those
    /// cards stop counting as dead and are found only through _armiesToDelete until
    /// DeletArmiesCompletely runs.
    /// </summary>
    public void PrepareDeletDeadArmiesByFaction(CardFaction faction)
    {
        var armyList = faction == CardFaction.Red ? _redArmyDeadList : _blueArmyDeadList;

        _armiesToDelete.AddRange(armyList);

        foreach (var army in armyList) {
            if (_aliveArmies.Contains(army)) {
                _aliveArmies.Remove(army);
            }
        }
        armyList.Clear();
    }

    /// <summary>
    /// Termination depends on DeleteArmy removing each card from _armiesToDelete.
    /// </summary>
    public void DeletArmiesCompletely()
    {
        while (_armiesToDelete.Count > 0) {
            Debug.LogError("Completely destroy card :" + _armiesToDelete[0].name);
            DeleteArmy(_armiesToDelete[0]);
        }
    }

    /// <summary>
    /// Reverses ProcessArmyDead and clears the invisibility set by IsAbleToPassiveRevive; the
    /// Contains checks make repeated calls harmless.
    /// </summary>
    public void ProcessArmyRevive(GameObject army)
    {
        BattleCardModel model = army.GetComponent<BattleCardModel>();
        model.IsInvisible = false;

        if (model.Faction == CardFaction.Red) {
            if (_redArmyDeadList.Contains(army)) {
                _redArmyDeadList.Remove(army);
            }
            if (!_redArmies.Contains(army)) {
                _redArmies.Add(army);
            }
        }
        else {
            if (_blueArmyDeadList.Contains(army)) {
                _blueArmyDeadList.Remove(army);
            }
            if (!_blueArmies.Contains(army)) {
                _blueArmies.Add(army);
            }
        }

        if (!_aliveArmies.Contains(army)) {
            _aliveArmies.Add(army);
        }
    }

    /// <summary>
    /// Invisible cards count as alive, so a card waiting for a passive revive keeps its faction
    /// from being all dead.
    /// </summary>
    public bool IsAllDead(CardFaction faction)
    {
        var armies = GetArmiesByFacion(faction, true);
        return armies.Count == 0;
    }

    /// <summary>
    /// Reused between calls; Bounds is a struct, so callers receive a copy.
    /// </summary>
    private Bounds _playArmyBounds = new Bounds();
    private Vector3 _startPoint = new Vector3();
    private Vector3 _endPoint = new Vector3();
    private Bounds _checkRange = new Bounds();
    private Bounds _targetBodyRange = new Bounds();

    /// <summary>
    /// Builds the camera bounds around every alive card whose anchor is not hidden, grown by 15 in
    /// size.
    /// </summary>
    public Bounds GetPlayArmyBounds()
    {
        int count = _aliveArmies.Count;
        if (count == 0) {
            return kDefaultBounds;
        }

        // The center is seeded at the first visible-anchor card's position so Encapsulate starts
        // from a point among the cards rather than from the origin; if every anchor is hidden the
        // result is a 15-unit box at the origin.
        _playArmyBounds.center = Vector3.zero;
        for (int i = 0; i < count; i++) {
            if (_aliveArmies[i] != null) {
                BattleCardModel model = _aliveArmies[i].GetComponent<BattleCardModel>();
                if (model != null && !model.IsHideAnchor) {
                    _playArmyBounds.center = _aliveArmies[i].transform.position;
                    break;
                }
            }
        }

        _playArmyBounds.size = Vector3.zero;
        for (int i = 0; i < count; i++) {
            if (_aliveArmies[i] != null) {
                BattleCardModel model = _aliveArmies[i].GetComponent<BattleCardModel>();
                if (model != null && !model.IsHideAnchor) {
                    _playArmyBounds.Encapsulate(model.anchorForCamera);
                }
            }
        }
        // Expand adds 15 to the total size, which is 7.5 on each side.
        _playArmyBounds.Expand(15);
        return _playArmyBounds;
    }

    /// <summary>
    /// Counts any other alive card of the same faction, ignoring instigation, invisibility and
    /// hiding.
    /// </summary>
    public bool IsAnyFriendExist(BattleCardModel card)
    {
        foreach (var item in _aliveArmies) {
            BattleCardModel other = item.GetComponent<BattleCardModel>();
            if (card.Faction == other.Faction && card != other) {
                return true;
            }
        }
        return false;
    }



    /// <summary>
    /// True when the enemy is among the armies besieging the area that ownFaction defends.
    /// </summary>
    public bool IsSufferingOwnCityAttack(CardFaction ownFaction, GameObject enemy)
    {
        SiegeManager sm = GetOwnSiegeArea(ownFaction).GetComponent<SiegeManager>();
        return sm.SiegeArmies.Contains(enemy);
    }

    /// <summary>
    /// True only when at least one visible enemy targets victim and every such enemy is besieging
    /// victim's own city; the first attacker that is not besieging ends the check with false.
    /// </summary>
    public bool IsAllEnemyAtkMeSufferingOwnCityAtk(BattleCardModel victim)
    {
        int enemyAtkMeCount = 0;
        int enemyAtkMeSufferingCount = 0;
        var enemies = GetEnemiesExcludeInvisible(victim);
        foreach (var enemy in enemies) {
            BattleCardModel model = enemy.GetComponent<BattleCardModel>();
            if (model.Target == victim.gameObject) {
                enemyAtkMeCount++;
                if (!IsSufferingOwnCityAttack(victim.Faction, enemy)) {
                    return false;
                }
                else {
                    //have someone suffering my atk, check other
                    enemyAtkMeSufferingCount++;
                }
            }
        }
        if (enemyAtkMeCount <= 0) {
            return false;
        }
        if (enemyAtkMeCount != enemyAtkMeSufferingCount) {
            return false;
        }

        return true;
    }

    public bool IsAnyEnemyWanttoAttackMe(BattleCardModel victim)
    {
        var enemies = GetEnemiesExcludeInvisible(victim);
        foreach (var enemy in enemies) {
            BattleCardModel model = enemy.GetComponent<BattleCardModel>();
            if (model.Target == victim.gameObject) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns every visible enemy whose Action is Attack, whatever it is attacking.
    /// </summary>
    public List<GameObject> GetEnemiesAttackMyFriend(BattleCardModel myModel)
    {
        //get all enemies
        var enemies = GetEnemiesExcludeInvisible(myModel);
        List<GameObject> ret = new List<GameObject>();
        foreach (var enemy in enemies) {
            BattleCardModel enemyModel = enemy.GetComponent<BattleCardModel>();
            BaseAI ai = enemy.GetComponent<BaseAI>();
            if (enemyModel.Action == ActionState.Attack) {
                ret.Add(enemy);
            }
        }
        return ret;
    }

    /// <summary>
    /// Keeps enemies that both target attacked and have an AI in the Attack state; each enemy must
    /// carry a BaseAI.
    /// </summary>
    public List<GameObject> GetEnemyAttackMe(GameObject attacked)
    {
        List<GameObject> ret = new List<GameObject>();
        BattleCardModel model = attacked.GetComponent<BattleCardModel>();
        var enemies = GetEnemiesExcludeInvisible(model);
        foreach (var enemy in enemies) {
            BattleCardModel enemyModel = enemy.GetComponent<BattleCardModel>();
            BaseAI ai = enemy.GetComponent<BaseAI>();
            if (enemyModel.Target == attacked && ai.State == AIMachineState.Attack) {
                ret.Add(enemy);
            }

        }
        return ret;
    }

    /// <summary>
    /// Keeps any visible enemy whose AI is in the Attack state, whatever its target.
    /// </summary>
    public List<GameObject> GetEnemyAttacking(GameObject attacked)
    {
        List<GameObject> ret = new List<GameObject>();
        BattleCardModel model = attacked.GetComponent<BattleCardModel>();
        var enemies = GetEnemiesExcludeInvisible(model);
        foreach (var enemy in enemies) {
            BattleCardModel enemyModel = enemy.GetComponent<BattleCardModel>();
            BaseAI ai = enemy.GetComponent<BaseAI>();
            if (ai.State == AIMachineState.Attack) {
                ret.Add(enemy);
            }
        }
        return ret;
    }

    /// <summary>
    /// Only the chased card's own state is tested, so the result is empty unless that card is
    /// retreating; then every visible enemy targeting it is returned.
    /// </summary>
    public List<GameObject> GetEnemyChaseMe(GameObject chased)
    {
        List<GameObject> ret = new List<GameObject>();
        BaseAI myAi = chased.GetComponent<BaseAI>();
        BattleCardModel model = chased.GetComponent<BattleCardModel>();
        var enemies = GetEnemiesExcludeInvisible(model);
        foreach (var enemy in enemies) {
            BattleCardModel enemyModel = enemy.GetComponent<BattleCardModel>();
            if (enemyModel.Target == chased && myAi.State == AIMachineState.Retreat) {
                ret.Add(enemy);
            }
        }
        return ret;
    }

    /// <summary>
    /// Includes invisible cards; on a non-card object it stops and returns the matches found so
    /// far.
    /// </summary>
    public List<GameObject> GetArmiesByNationOfFaction(CardNation nation, CardFaction faction, bool inCludeSelf = true, GameObject self = null)
    {
        List<GameObject> armies = GetArmiesByFacion(faction, true, inCludeSelf, self);
        List<GameObject> ret = new List<GameObject>();
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model == null) {
                Debug.LogError("Not a Card!");
                return ret;
            }
            if (model.Nation == nation) {
                ret.Add(army);
            }
        }
        return ret;
    }

    /// <summary>
    /// Unlike the nation filter, this one excludes invisible and hidden cards.
    /// </summary>
    public List<GameObject> GetArmiesByTypeOfFaction(CardKindBig type, CardFaction faction, bool inCludeSelf = true, GameObject self = null)
    {
        List<GameObject> armies = GetArmiesByFacion(faction, false, inCludeSelf, self);
        List<GameObject> ret = new List<GameObject>();
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model == null) {
                Debug.LogError("Not a Card!");
                return ret;
            }
            if (model.cardKindBig == type) {
                ret.Add(army);
            }
        }
        return ret;
    }

    /// <summary>
    /// -1 means not set yet; SetTopHpBarOfCards logs when either total is still -1.
    /// </summary>
    public int SumMaxHpRed
    {
        set { _sumMaxHpRed = value; }
        get
        {
            return _sumMaxHpRed;
        }
    }

    public int SumMaxHpBlue
    {
        set { _sumMaxHpBlue = value; }
        get
        {
            return _sumMaxHpBlue;
        }
    }


    private int _sumMaxHpRed = -1;
    private int _sumMaxHpBlue = -1;
    public int GetSumMaxHealthByFaction(CardFaction faction)
    {
        int ret = faction == CardFaction.Red ? _sumMaxHpRed : _sumMaxHpBlue;
        return ret;


    }

    /// <summary>
    /// Includes invisible cards; a non-card object makes the whole sum 0.
    /// </summary>
    public int GetSumHealthByFaction(CardFaction faction)
    {
        int ret = 0;
        var armies = GetArmiesByFacion(faction, true);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return 0;
            }

            ret += model.HealthPoint;
        }
        return ret;
    }

    /// <summary>
    /// Counts only the dead list, so after PrepareDeletDeadArmiesByFaction it returns 0.
    /// </summary>
    public int GetDeadCountByFaction(CardFaction faction)
    {
        var ret = 0;
        var deadList = faction == CardFaction.Red ? _redArmyDeadList : _blueArmyDeadList;
        return deadList.Count;
    }

    /// <summary>
    /// For each visible candidate, counts the faction's cards within range of its position,
    /// including invisible ones and the candidate itself, and keeps the highest count.
    /// </summary>
    public GameObject GetMaxEnemyAroundByFaction(CardFaction faction, float range = 30, bool inCludeSelf = true, GameObject self = null)
    {
        int aroundMost = 1;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, inCludeSelf, self);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            var tmpArmies = GetArmiesInRangeByFaction(faction, army.transform.position, range);
            // With >= the later candidate wins ties: if A and B each have 3 nearby, B is returned.
            if (tmpArmies.Count >= aroundMost) {
                aroundMost = tmpArmies.Count;
                ret = army;
            }
        }
        return ret;
    }

    public GameObject GetMaxHealthByFaction(CardFaction faction, bool inCludeSelf = true, GameObject self = null)
    {
        // Starting at 1 means cards with health 0 or below are never chosen; ties go to the later
        // card, and the force and intelligence queries below follow the same rules.
        int maxHealth = 1;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, inCludeSelf, self);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            if (model.HealthPoint >= maxHealth) {
                ret = army;
                maxHealth = model.HealthPoint;
            }
        }
        return ret;
    }

    public GameObject GetMaxForceByFaction(CardFaction faction, bool inCludeSelf = true, GameObject self = null)
    {
        int maxForce = 1;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, inCludeSelf, self);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            if (model.Strength >= maxForce) {
                ret = army;
                maxForce = model.Strength;
            }
        }
        return ret;
    }

    public GameObject GetMaxIntelligenceByFaction(CardFaction faction, bool inCludeSelf = true, GameObject self = null)
    {
        int maxIntelligence = 1;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, inCludeSelf, self);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            if (model.Intelligence >= maxIntelligence) {
                ret = army;
                maxIntelligence = model.Intelligence;
            }
        }
        return ret;
    }

    /// <summary>
    /// Starts at int.MaxValue so any visible card qualifies; ties go to the later card.
    /// </summary>
    public GameObject GetMinHealthByFaction(CardFaction faction, bool inCludeSelf = true, GameObject self = null, bool returnSelfIfOnlySelf = false)
    {
        int minHealth = int.MaxValue;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, inCludeSelf, self, returnSelfIfOnlySelf);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            if (model.HealthPoint <= minHealth) {
                ret = army;
                minHealth = model.HealthPoint;
            }
        }
        return ret;
    }

    public GameObject GetMaxHealthCapacityByFaction(CardFaction faction)
    {
        // Starts at 0, so a card with capacity 0 can still be picked.
        int maxHealthCapacity = 0;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, true);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            if (model.MaxHealthPoint >= maxHealthCapacity) {
                ret = army;
                maxHealthCapacity = model.MaxHealthPoint;
            }
        }
        return ret;
    }

    /// <summary>
    /// Fixed cycle: Archer beats Foot, Foot beats Knight, Knight beats Archer; any other kind logs
    /// and returns itself.
    /// </summary>
    public static CardKindBig GetSubdueCardType(CardKindBig myType)
    {
        CardKindBig subdueType;
        switch (myType) {
            case CardKindBig.Archer:
                subdueType = CardKindBig.Foot;
                break;
            case CardKindBig.Foot:
                subdueType = CardKindBig.Knight;
                break;
            case CardKindBig.Knight:
                subdueType = CardKindBig.Archer;
                break;
            default:
                Debug.LogError("Error type : " + myType.ToString());
                subdueType = myType;
                break;
        }
        return subdueType;
    }

    /// <summary>
    /// Visible enemies, with instigation rules, whose kind is the one myModel's kind beats.
    /// </summary>
    public List<GameObject> GetSubdueEnemies(BattleCardModel myModel)
    {
        List<GameObject> ret = new List<GameObject>();
        CardKindBig subdueType = GetSubdueCardType(myModel.cardKindBig);
        var armies = GetEnemiesExcludeInvisible(myModel);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (subdueType == model.cardKindBig) {
                ret.Add(army);
            }
        }
        return ret;
    }


    /// <summary>
    /// Skips invisible or hidden cards; a strict comparison from 0 means the first card wins ties
    /// and cards with capacity 0 or below are never picked.
    /// </summary>
    public GameObject GetTheMaxFightCapacityArmyInList(List<GameObject> armies)
    {
        int maxFightCapacity = 0;
        GameObject pcOfMaxFightCapacityArmy = null;
        foreach (var unit in armies) {
            BattleCardModel model = unit.GetComponent<BattleCardModel>();
            if (model.IsInvisible || model.IsHide) {
                continue;
            }
            int fightCapacity = model.FightCapacity;
            if (fightCapacity > maxFightCapacity) {
                pcOfMaxFightCapacityArmy = unit;
                maxFightCapacity = fightCapacity;
            }
        }
        return pcOfMaxFightCapacityArmy;
    }

    /// <summary>
    /// Returns up to two visible cards, highest fight capacity first; the first pick is removed
    /// from the working copy so it cannot be chosen twice.
    /// </summary>
    public List<GameObject> GetTwoMaxFightCapacityArmyByFaction(CardFaction faction)
    {
        List<GameObject> armies = GetArmiesByFacion(faction, false);
        List<GameObject> factionArmies = new List<GameObject>();
        factionArmies.AddRange(armies);
        List<GameObject> ret = new List<GameObject>();

        GameObject battleCardController = GetTheMaxFightCapacityArmyInList(factionArmies);
        if (battleCardController != null) {
            ret.Add(battleCardController);
            factionArmies.Remove(battleCardController);
        }

        battleCardController = GetTheMaxFightCapacityArmyInList(factionArmies);
        if (battleCardController != null) {
            ret.Add(battleCardController);
        }
        return ret;
    }


    /// <summary>
    /// Attack is the higher of Strength and Intelligence; ties go to the later card.
    /// </summary>
    public GameObject GetMinAttackByFaction(CardFaction faction, bool inCludeSelf = true, GameObject self = null)
    {
        int minAttack = int.MaxValue;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, inCludeSelf, self);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            int attackValue = Mathf.Max(model.Strength, model.Intelligence);
            if (attackValue <= minAttack) {
                ret = army;
                minAttack = attackValue;
            }
        }
        return ret;
    }

    public GameObject GetMaxAttackByFaction(CardFaction faction, bool inCludeSelf = true, GameObject self = null)
    {
        // Starting at int.MinValue lets any card qualify, so null comes back only when no visible
        // candidate exists.
        int maxAttack = int.MinValue;
        GameObject ret = null;
        var armies = GetArmiesByFacion(faction, false, inCludeSelf, self);
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (!model) {
                Debug.LogError("not card!");
                return null;
            }
            int attackValue = Mathf.Max(model.Strength, model.Intelligence);
            if (attackValue >= maxAttack) {
                ret = army;
                maxAttack = attackValue;
            }
        }
        return ret;
    }
    /// <summary>
    /// Rates are percentages on this 0 to 100 scale; kMinHitRate and kMinCritRate are the floors
    /// for the hit and crit curves.
    /// </summary>
    public const int kRateRange = 100;
    private const float kMinHitRate = 10f;
    private const float kMinCritRate = 5f;

    /// <summary>
    /// Visible enemies under the instigation rules within radius of center, boundary included;
    /// GetEnemyOutsideRange keeps the rest with a strict comparison.
    /// </summary>
    public List<GameObject> GetEnemyInRange(Vector3 center, float radius, BattleCardModel model)
    {
        List<GameObject> ret = new List<GameObject>();
        var armies = GetEnemiesExcludeInvisible(model);
        foreach (var army in armies) {
            BattleCardModel cardModel = army.GetComponent<BattleCardModel>();
            float distance = Vector3.Distance(center, army.transform.position);
            if (distance <= radius) {
                ret.Add(army);
            }
        }
        return ret;
    }

    public List<GameObject> GetEnemyOutsideRange(Vector3 center, float radius, BattleCardModel model)
    {
        List<GameObject> ret = new List<GameObject>();
        var armies = GetEnemiesExcludeInvisible(model);
        foreach (var army in armies) {
            BattleCardModel cardModel = army.GetComponent<BattleCardModel>();
            float distance = Vector3.Distance(center, army.transform.position);
            if (distance > radius) {
                ret.Add(army);
            }
        }
        return ret;
    }

    /// <summary>
    /// Red keeps enemies at z 30 or more, any other faction keeps enemies at z -30 or less.
    /// </summary>
    public List<GameObject> GetEnemyInMyArea(List<GameObject> enemies, CardFaction myFaction)
    {
        List<GameObject> ret = new List<GameObject>();
        foreach (var enemy in enemies) {
            float zValue = enemy.transform.position.z;
            if (myFaction == CardFaction.Red) {
                if (zValue >= 30) {
                    ret.Add(enemy);
                }
            }
            else {
                if (zValue <= -30) {
                    ret.Add(enemy);
                }
            }
        }
        return ret;
    }

    public List<GameObject> GetArmiesBySex(CardSex sex, List<GameObject> armies)
    {
        List<GameObject> ret = new List<GameObject>();
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model.Sex == sex) {
                ret.Add(army);
            }
        }
        return ret;
    }

    /// <summary>
    /// Uses the given faction without an instigation flip, excludes invisible and hidden cards, and
    /// keeps self if it is in range.
    /// </summary>
    public List<GameObject> GetFriendInRange(Vector3 center, float radius, CardFaction faction)
    {
        List<GameObject> ret = new List<GameObject>();
        var armies = GetArmiesByFacion(faction);
        foreach (var army in armies) {
            BattleCardModel cardModel = army.GetComponent<BattleCardModel>();
            float distance = Vector3.Distance(center, army.transform.position);
            if (distance <= radius) {
                ret.Add(army);
            }
        }
        return ret;
    }

    /// <summary>
    /// Each call draws its own random index with UnityEngine.Random, so two calls can return
    /// different cards.
    /// </summary>
    public GameObject GetAnyDeadFriend(CardFaction faction)
    {
        List<GameObject> deadArmies = faction == CardFaction.Red ? _redArmyDeadList : _blueArmyDeadList;
        if (deadArmies.Count >= 1) {
            int index = Random.Range(0, deadArmies.Count);
            return deadArmies[index];
        }
        return null;
    }

    public List<GameObject> GetFriendsDeadByNation(CardNation nation, CardFaction faction)
    {
        List<GameObject> ret = new List<GameObject>();
        List<GameObject> deadArmies = faction == CardFaction.Red ? _redArmyDeadList : _blueArmyDeadList;
        foreach (var card in deadArmies) {
            BattleCardModel model = card.GetComponent<BattleCardModel>();
            if (model.Nation == nation) {
                ret.Add(card);
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the internal dead list itself, not a copy.
    /// </summary>
    public List<GameObject> GetDeadFriends(CardFaction faction)
    {
        return faction == CardFaction.Red ? _redArmyDeadList : _blueArmyDeadList;
    }

    public List<GameObject> GetTargetsInRange(Vector3 center, float radius, List<GameObject> originalTargets)
    {
        List<GameObject> ret = new List<GameObject>();
        foreach (var target in originalTargets) {
            float distance = Vector3.Distance(center, target.transform.position);
            if (distance <= radius) {
                ret.Add(target);
            }
        }
        return ret;
    }

    /// <summary>
    /// Searches alive and dead cards but not those waiting in _armiesToDelete; the first matching
    /// PcId is returned.
    /// </summary>
    public GameObject GetArmyByPcId(int PcId)
    {
        var armies = GetAllArmies();
        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model.PcId == PcId) {
                return army;
            }
        }
        return null;
    }


    /// <summary>
    /// Checks whether another alive card, of either faction and other than the current target,
    /// blocks the forward ray within BodyRange, and reports which side it is on; both flags can end
    /// up true when several cards block.
    /// </summary>
    public bool IsAnyOneOnMyWay(GameObject me, out bool isOnLeft, out bool isOnright)
    {
        isOnLeft = false;
        isOnright = false;

        BattleCardModel model = me.GetComponent<BattleCardModel>();
        if (model == null) {
            Debug.LogError("Error:Not a card!");
            return false;
        }

        if (model.IsIgnoreCollision) {
            return false;
        }

        bool result = false;
        Ray forwardRay = new Ray(model.Position, model.Forward);
        float distance = 0;
        Debug.DrawRay(model.Position, model.Forward * distance, Color.red);

        foreach (var army in _aliveArmies) {
            if (army == me || model.Target == army) {
                //Friend or my target
                continue;
            }
            BattleCardModel tempModel = army.GetComponent<BattleCardModel>();

            if (tempModel.CollisionRange.IntersectRay(forwardRay, out distance) && distance <= model.BodyRange) {
                //Any body in my way!
                result = true;
                //should turn left or right?
                Vector3 offset = tempModel.Position - model.Position;
                // Y component of the cross product of forward and offset: forward (0,0,1) with
                // offset (-1,0,2) gives 1, left, and offset (1,0,2) gives -1, right.
                float cp = model.Forward.x * offset.z - model.Forward.z * offset.x;

                if (cp >= 0) {
                    isOnLeft = true;
                }
                else {
                    isOnright = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Uses visible enemies under the instigation rules, measured from the card's transform against
    /// its own AttackRange.
    /// </summary>
    public bool IsAnyEnemyInMyAttackRange(GameObject me)
    {
        BattleCardModel model = me.GetComponent<BattleCardModel>();
        var armies = GetEnemiesExcludeInvisible(model);
        foreach (var enemy in armies) {
            float distance = Vector3.Distance(me.transform.position, enemy.transform.position);
            if (distance <= model.AttackRange) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Includes invisible enemies and always uses the opposing faction, ignoring instigation.
    /// </summary>
    public bool IsAnyEnemyInMySightRange(GameObject me, float range)
    {
        BattleCardModel model = me.GetComponent<BattleCardModel>();
        var armies = GetArmiesByFacion(BaseAI.GetOpponentFaction(model.Faction), true);
        foreach (var enemy in armies) {
            float distance = Vector3.Distance(me.transform.position, enemy.transform.position);
            if (distance <= range) {
                return true;
            }
        }
        return false;
    }


    public bool IsInAnyEnemySightRange(GameObject me, float range)
    {
        BattleCardModel model = me.GetComponent<BattleCardModel>();
        var armies = GetArmiesByFacion(BaseAI.GetOpponentFaction(model.Faction), true);
        foreach (var enemy in armies) {
            float distance = Vector3.Distance(me.transform.position, enemy.transform.position);
            if (distance <= range) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks only at visible cards of the faction; each must carry a SkillModel.
    /// </summary>
    public bool IsAnyoneAbleToRevive(CardFaction faction)
    {
        var armies = GetArmiesByFacion(faction);
        for (int i = 0, count = armies.Count; i < count; i++) {
            GameObject army = armies[i];
            SkillModel skill = army.GetComponent<SkillModel>();
            foreach (var item in skill.SkillAffects) {
                if (item.name.Contains("revive")) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Searches alive cards first, then red dead, then blue dead; cards waiting in _armiesToDelete
    /// are not found.
    /// </summary>
    public GameObject GetArmyIncludeDeadByPcId(int PcId)
    {
        List<GameObject> armies = new List<GameObject>();
        armies.AddRange(_aliveArmies);
        armies.AddRange(_redArmyDeadList);
        armies.AddRange(_blueArmyDeadList);

        foreach (var army in armies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model.PcId == PcId) {
                return army;
            }
        }
        return null;

    }

    /// <summary>
    /// Static map from a card to the effect objects spawned for it, so entries outlive this manager
    /// until DestorySkillEffectAttachWith removes them.
    /// </summary>
    private static Dictionary<GameObject, List<GameObject>> _dicSkillEffects;
    public static void StoreSkillEffect(GameObject card, GameObject effect)
    {
        if (_dicSkillEffects == null) {
            _dicSkillEffects = new Dictionary<GameObject, List<GameObject>>();
        }
        if (!_dicSkillEffects.ContainsKey(card)) {
            List<GameObject> tempList = new List<GameObject>();
            tempList.Add(effect);
            _dicSkillEffects.Add(card, tempList);
        }
        else {
            _dicSkillEffects[card].Add(effect);
        }
    }

    /// <summary>
    /// Effects already destroyed are skipped, the rest go through the object pool's complete
    /// destroy, and the card's entry is removed.
    /// </summary>
    public void DestorySkillEffectAttachWith(GameObject card)
    {
        if (_dicSkillEffects != null && _dicSkillEffects.ContainsKey(card)) {
            var skills = _dicSkillEffects[card];
            for (int i = 0; i < skills.Count; ++i) {
                GameObject tempSkill = skills[i];
                if (tempSkill != null) {
                    ObjectPoolManager.DestoryPooledCompletely(tempSkill);
                }
            }
            skills.Clear();
            skills = null;
            _dicSkillEffects.Remove(card);
        }
    }

    /// <summary>
    /// Blue alive cards followed by blue dead cards, in a new list.
    /// </summary>
    public List<GameObject> GetAllBlueArmies()
    {
        List<GameObject> ret = new List<GameObject>();
        ret.AddRange(_blueArmies);
        ret.AddRange(_blueArmyDeadList);
        return ret;
    }

    public List<GameObject> GetAllArmies()
    {
        List<GameObject> ret = new List<GameObject>();
        ret.AddRange(_aliveArmies);
        ret.AddRange(_redArmyDeadList);
        ret.AddRange(_blueArmyDeadList);
        return ret;
    }

    public List<GameObject> GetAllDeadArmies()
    {
        List<GameObject> ret = new List<GameObject>();
        ret.AddRange(_redArmyDeadList);
        ret.AddRange(_blueArmyDeadList);
        return ret;
    }

    /// <summary>
    /// ForceRetreatSpecialMonster acts only on Force and Defeat; Normal does nothing there.
    /// </summary>
    public enum RetreatType
    {
        Normal,
        Force,
        Defeat
    }


    /// <summary>
    /// Includes invisible and hidden cards from both factions; only cards flagged IsNPC retreat.
    /// </summary>
    public void ForceRetreatAllNpc()
    {
        List<GameObject> npcArmies = new List<GameObject>();
        List<GameObject> armies = new List<GameObject>();
        armies.AddRange(_redArmies);
        armies.AddRange(_blueArmies);

        for (int i = 0; i < armies.Count; i++) {
            BattleCardModel model = armies[i].GetComponent<BattleCardModel>();
            if (model.IsNPC) {
                npcArmies.Add(armies[i]);
            }
        }
        ForceRetreat(npcArmies);
    }

    /// <summary>
    /// Only visible cards of the faction are considered; with withNpc false the NPC cards among
    /// them are skipped.
    /// </summary>
    public void ForceRetreat(CardFaction faction, bool withNpc)
    {
        List<GameObject> armies = new List<GameObject>();
        var npcArmies = GetArmiesByFacion(faction, false, true);
        for (int i = 0; i < npcArmies.Count; i++) {
            BattleCardModel model = npcArmies[i].GetComponent<BattleCardModel>();
            if (!withNpc && model.IsNPC) {
                continue;
            }
            armies.Add(npcArmies[i]);
        }
        ForceRetreat(armies);
    }

    //enable special monster be forbidden retreating.
    public void ForceRetreatSpecialMonster(List<int> monsterIds, RetreatType type)
    {
        // A card is picked once even if its MonsterId appears in monsterIds more than once.
        List<GameObject> specialMonsters = new List<GameObject>();
        List<GameObject> armies = new List<GameObject>();
        armies.AddRange(_redArmies);
        armies.AddRange(_blueArmies);

        for (int i = 0; i < armies.Count; i++) {
            BattleCardModel model = armies[i].GetComponent<BattleCardModel>();
            for (int j = 0; j < monsterIds.Count; j++) {
                if (model.MonsterId == monsterIds[j]) {
                    specialMonsters.Add(armies[i]);
                    break;
                }
            }
        }
        switch (type) {
            case RetreatType.Force:
                ForceRetreat(specialMonsters);
                break;
            case RetreatType.Defeat:
                DefeatRetreat(specialMonsters);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Each target must carry a BaseAI.
    /// </summary>
    private void ForceRetreat(List<GameObject> targets)
    {
        foreach (var army in targets) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            BaseAI ai = army.GetComponent<BaseAI>();
            ai.ForceRetreat();
        }
    }


    /// <summary>
    /// For each target: marks it as a defeat retreat, opens the city gate, starts the AI's defeat
    /// retreat and stops its skills; the gate is opened again for every target.
    /// </summary>
    public void DefeatRetreat(List<GameObject> targets)
    {
        foreach (var army in targets) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            model.IsDefeatRetreat = true;
            BattleFieldController field = _battleField.GetComponent<BattleFieldController>();
            field.OpenCityGate(true);
            BaseAI ai = army.GetComponent<BaseAI>();
            ai.DefeatRetreat();
            SkillController skillCtrl = army.GetComponent<SkillController>();
            skillCtrl.OnBattleStoped();
        }
    }

    /// <summary>
    /// Setting IsHide removes these cards from every query that excludes hidden cards, while they
    /// stay in the alive lists.
    /// </summary>
    public void HideAllArmies()
    {
        foreach (var army in _aliveArmies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model.PhysicalCondition != HealthState.Dead) {
                model.IsHide = true;
            }
        }
    }

    /// <summary>
    /// Replay battles update the replay UI, other battles update the hero icon if a UI controller
    /// exists; the faction's top health bar is refreshed in both cases.
    /// </summary>
    public void SetIconHp(int pcId, float hpPercentage, CardFaction faction)
    {
        if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay) {
            BattleFieldController ctrl = _battleField.GetComponent<BattleFieldController>();
            ctrl.UiCtrl4Replay.SetHp(pcId, hpPercentage);
        }
        else {
            BattleFieldUIController uiCtrl = _battleField.GetComponent<BattleFieldView>().UiCtrl;
            if (uiCtrl) {
                uiCtrl.SetHeroIconHP(pcId, hpPercentage);
            }
        }
        SetTopHpBarOfCards(faction);
    }
    /// <summary>
    /// Compares the current health of all the faction's cards, including invisible ones, against
    /// the stored starting total; the log does not stop the update.
    /// </summary>
    public void SetTopHpBarOfCards(CardFaction faction)
    {
        if (_sumMaxHpRed == -1 || _sumMaxHpBlue == -1) {
            Debug.LogError("error! have not set the sum hp");
        }
        BattleFieldUIController uiCtrl = _battleField.GetComponent<BattleFieldView>().UiCtrl;
        int sumHp = GetSumHealthByFaction(faction);
        int originSumMaxHp = faction == CardFaction.Red ? _sumMaxHpRed : _sumMaxHpBlue;
        uiCtrl.SetCardsHpBarValue(faction, sumHp, originSumMaxHp);

    }

    public void SetIconSkillCooldown(int positionId, float cooldown)
    {
    }

    /// <summary>
    /// Does nothing when the view has no UI controller.
    /// </summary>
    public void SetSkillCoolDownProcess(int pcId, float cooldown, float timer)
    {
        BattleFieldUIController uictrl = _battleField.GetComponent<BattleFieldView>().UiCtrl;
        if (uictrl) {
            uictrl.SetSkillCD(pcId, cooldown, timer);
        }
    }

    public void EnableSkillIcon(int pcId, bool isEnable)
    {
        BattleFieldUIController uictrl = _battleField.GetComponent<BattleFieldView>().UiCtrl;
        if (uictrl) {
            uictrl.EnableSKillIcon(pcId, isEnable);
        }
    }

    //通过魂将ID 获取武将实例ID
    public GameObject GetArmyByFaceIconId(int id)
    {
        // Searches alive cards only and returns the first matching IconID.
        foreach (var army in _aliveArmies) {
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model.IconID == id) {
                return army;
            }
        }
        return null;
    }

    #endregion


    /// <summary>
    /// Only alive cards of the given faction have their shared cooldown timer reset.
    /// </summary>
    public void InitSharedCoolDownTimer(CardFaction faction)
    {
        for (int i = 0; i < this._aliveArmies.Count; i++) {
            var army = _aliveArmies[i];
            BattleCardModel model = army.GetComponent<BattleCardModel>();
            if (model.Faction == faction) {
                SkillController controller = army.GetComponent<SkillController>();
                controller.InitThisSharedCoolDownTimer();
            }
        }
    }

    /// <summary>
    /// Skips null entries; strict comparison keeps the first of equally close targets, and an empty
    /// list gives null.
    /// </summary>
    public GameObject GetMinDistanceOne(List<GameObject> targets, GameObject self)
    {
        GameObject ret = null;
        float distanceMin = float.MaxValue;
        for (int i = 0; i < targets.Count; i++) {
            if (targets[i] == null) {
                continue;
            }
            float distance = Vector3.Distance(targets[i].transform.position, self.transform.position);
            if (distance < distanceMin) {
                distanceMin = distance;
                ret = targets[i];
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the first target whose Job is CardJob.Yizhe, or null.
    /// </summary>
    public GameObject GetMedicalCard(List<GameObject> targets)
    {
        GameObject ret = null;
        for (int i = 0; i < targets.Count; i++) {
            BattleCardModel cardModel = targets[i].GetComponent<BattleCardModel>();

            if (cardModel == null) {
                continue;
            }
            if (cardModel.Job == CardJob.Yizhe) {
                return targets[i];
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns the first card with a skill affect whose name contains "recover"; cards without a
    /// model or skill data are skipped.
    /// </summary>
    public GameObject GetRecoverCard(List<GameObject> targets)
    {
        GameObject ret = null;
        for (int i = 0; i < targets.Count; i++) {
            BattleCardModel cardModel = targets[i].GetComponent<BattleCardModel>();
            if (cardModel == null) {
                continue;
            }

            SkillModel skillModel = targets[i].GetComponent<SkillModel>();
            if (skillModel == null) {
                continue;
            }
            if (skillModel.SkillAffects == null) {
                continue;
            }

            foreach (var it in skillModel.SkillAffects) {
                if (it.name.Contains("recover")) {
                    return targets[i];
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Unlike GetRecoverCard, no BattleCardModel is required here, only a SkillModel with a
    /// "revive" affect.
    /// </summary>
    public GameObject GetReviveMedicalCard(List<GameObject> targets)
    {
        GameObject ret = null;
        for (int i = 0; i < targets.Count; i++) {

            SkillModel skillModel = targets[i].GetComponent<SkillModel>();
            if (skillModel == null) {
                continue;
            }
            if (skillModel.SkillAffects == null) {
                continue;
            }

            foreach (var it in skillModel.SkillAffects) {
                if (it.name.Contains("revive")) {
                    return targets[i];
                }
            }
        }
        return ret;
    }


    /// <summary>
    /// Uses the Attack property, not the higher of Strength and Intelligence used by
    /// GetMaxAttackByFaction; ties keep the first.
    /// </summary>
    public GameObject GetMaxAtkEnemy(List<GameObject> targets)
    {
        GameObject ret = null;
        int atkMax = int.MinValue;
        for (int i = 0; i < targets.Count; i++) {
            BattleCardModel cardModel = targets[i].GetComponent<BattleCardModel>();

            if (cardModel == null) {
                continue;
            }
            if (cardModel.Attack > atkMax) {
                atkMax = cardModel.Attack;
                ret = targets[i];
            }
        }
        return ret;
    }
    /// <summary>
    /// Maps a skill's TargetType to a list of target objects; cases that take selfModel apply the
    /// instigation flip, while cases that take selfFaction use that faction as given. Passing
    /// selfFaction picks targets from that side's point of view; None falls back to the card's own
    /// faction.
    /// </summary>
    public List<GameObject> GetTargetsByTargetType(GameObject self, SkillBase baseOfSkill, GameObject reboundTarget = null, CardFaction selfFaction = CardFaction.None)
    {
        List<GameObject> ret = new List<GameObject>();
        BattleCardModel selfModel = self.GetComponent<BattleCardModel>();
        GameObject opponent = selfModel.Target;
        if (selfFaction == CardFaction.None) {
            selfFaction = selfModel.Faction;
        }
        // Single-pick cases may add null when nothing matches; the final RemoveNullInList strips
        // those.
        switch (baseOfSkill.TargetType) {
            case TargetType.Invalid:
                break;
            case TargetType.Self:
                ret.Add(self);
                break;
            case TargetType.SelfAndFirendsInItsRange:
                ret.AddRange(GetFriendInRange(selfModel.Position, baseOfSkill.Radius, selfFaction));
                break;
            case TargetType.EnemysInSelfRange:
                ret.AddRange(GetEnemyInRange(selfModel.Position, baseOfSkill.Radius, selfModel));
                break;
            // Only a target with a BattleCardModel is added, so a locked gate or siege area is
            // left out.
            case TargetType.LockedTarget:
                if (opponent != null) {
                    BattleCardModel oppontentModel = opponent.GetComponent<BattleCardModel>();
                    if (oppontentModel != null) {
                        ret.Add(opponent);
                    }

                }
                break;
            case TargetType.LockedTargetAndEnemysInItsRange:
                if (opponent != null) {
                    BattleCardModel oppontentModel = opponent.GetComponent<BattleCardModel>();
                    if (oppontentModel != null) {
                        ret.AddRange(GetEnemyInRange(opponent.transform.position, baseOfSkill.Radius, selfModel));
                    }

                }
                break;
            // Adds a siege area object rather than a card, so code that applies the skill must
            // handle non-card targets.
            case TargetType.WallOfEnemy:
                ret.Add(GetSiegeArea(selfFaction));
                break;
            case TargetType.WallOfSelf:
                ret.Add(GetOwnSiegeArea(selfFaction));
                break;
            case TargetType.AnyFriendDead:
                GameObject deadFriend = GetAnyDeadFriend(selfFaction);
                if (deadFriend != null) {
                    ret.Add(GetAnyDeadFriend(selfFaction));
                }
                break;
            case TargetType.FirendOfMinHpAndFriendsInItsRange:
                GameObject minHpFriend = GetMinHealthByFaction(selfFaction);
                ret.AddRange(GetFriendInRange(minHpFriend.transform.position, baseOfSkill.Radius, selfFaction));
                break;

            //自动搜寻选取目标技能.
            case TargetType.FirendOfRandom:
                // Despite the case name, this takes the nearest friend from GetFriends, not a
                // random one.
                var friends = GetFriends(selfModel, self);
                if (friends.Count > 0) {
                    var target = GetMinDistanceOne(friends, self);
                    ret.Add(target);
                }
                break;
            case TargetType.EnemyOfRandom:
                // Likewise, the nearest visible enemy is chosen, not a random one.
                var enemies = GetEnemiesExcludeInvisible(selfModel);
                if (enemies.Count > 0) {
                    var target = GetMinDistanceOne(enemies, self);
                    ret.Add(target);
                }
                break;

            case TargetType.EnemiesOfAttackMe:
                ret.AddRange(GetEnemyAttackMe(self));
                break;
            case TargetType.FriendsOfWei:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Wei, selfFaction));
                break;
            case TargetType.FriendsOfShu:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Shu, selfFaction));
                break;
            case TargetType.FriendsOfWu:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Wu, selfFaction));
                break;
            case TargetType.FriendsOfQun:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Qun, selfFaction));
                break;
            case TargetType.FriendsOfArcher:
                ret.AddRange(GetArmiesByTypeOfFaction(CardKindBig.Archer, selfFaction));
                break;
            case TargetType.FriendsOfKnight:
                ret.AddRange(GetArmiesByTypeOfFaction(CardKindBig.Knight, selfFaction));
                break;
            case TargetType.FriendsOfFootman:
                ret.AddRange(GetArmiesByTypeOfFaction(CardKindBig.Foot, selfFaction));
                break;
            case TargetType.DeadFriendsOfWei:
                ret.AddRange(GetFriendsDeadByNation(CardNation.Wei, selfFaction));
                break;
            case TargetType.DeadFriendsOfShu:
                ret.AddRange(GetFriendsDeadByNation(CardNation.Shu, selfFaction));
                break;
            case TargetType.DeadFriendsOfWu:
                ret.AddRange(GetFriendsDeadByNation(CardNation.Wu, selfFaction));
                break;
            case TargetType.DeadFriendsOfQun:
                ret.AddRange(GetFriendsDeadByNation(CardNation.Qun, selfFaction));
                break;
            case TargetType.EnemisInTargetRange:
                if (opponent != null) {
                    ret.AddRange(GetEnemyInRange(opponent.transform.position, baseOfSkill.Radius, selfModel));
                }
                break;
            case TargetType.AllEenemies:
                ret.AddRange(GetEnemiesExcludeInvisible(selfModel));
                break;
            case TargetType.AllFriendsExcludeMe:
                ret.AddRange(GetFriends(selfModel, self));
                break;
            case TargetType.AllFriendsIncludeMe:
                ret.AddRange(GetAllFriends(selfModel));
                break;
            case TargetType.FriendOfMaxHp:
                ret.Add(GetMaxHealthByFaction(selfFaction));
                break;
            case TargetType.FriendOfMaxForce:
                ret.Add(GetMaxForceByFaction(selfFaction));
                break;
            case TargetType.FriendOfMaxIntel:
                ret.Add(GetMaxIntelligenceByFaction(selfFaction));
                break;
            case TargetType.EnemyOfMinHp:
                // Visible enemies only; passing self with exclusion has no effect unless self sits
                // in the opposing list.
                ret.Add(GetMinHealthByFaction(BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfWei:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Wei, BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfShu:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Shu, BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfWu:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Wu, BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfQun:
                ret.AddRange(GetArmiesByNationOfFaction(CardNation.Qun, BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfArcher:
                ret.AddRange(GetArmiesByTypeOfFaction(CardKindBig.Archer, BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfKnight:
                ret.AddRange(GetArmiesByTypeOfFaction(CardKindBig.Knight, BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfFootman:
                ret.AddRange(GetArmiesByTypeOfFaction(CardKindBig.Foot, BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemiesOfMaleInItsRange:
                List<GameObject> enemiesInMyRange = GetEnemyInRange(selfModel.Position, baseOfSkill.Radius, selfModel);
                ret.AddRange(GetArmiesBySex(CardSex.Man, enemiesInMyRange));
                break;
            case TargetType.EnemyOfMinAttack:
                ret.Add(GetMinAttackByFaction(BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.DeadFriends:
                ret.AddRange(GetDeadFriends(selfFaction));
                break;
            case TargetType.MaxTwoFightCapacityFriends:
                ret.AddRange(GetTwoMaxFightCapacityArmyByFaction(selfFaction));
                break;
            case TargetType.EnemyOfMaxAttack:
                ret.Add(GetMaxAttackByFaction(BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemyOfMaxForce:
                ret.Add(GetMaxForceByFaction(BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.EnemyOfMaxIntel:
                ret.Add(GetMaxIntelligenceByFaction(BaseAI.GetOpponentFaction(selfFaction), false, self));
                break;
            case TargetType.FriendOfMaxHealthCapacity:
                ret.Add(GetMaxHealthCapacityByFaction(selfFaction));
                break;
            case TargetType.Attacker:
                // A rebound needs the attacker passed in, and it is only added while still alive.
                if (reboundTarget == null) {
                    Common.LogError("Error: No rebound target!");
                    break;
                }
                BattleCardModel reboundModel = reboundTarget.GetComponent<BattleCardModel>();
                if (reboundModel && reboundModel.PhysicalCondition != HealthState.Dead) {
                    ret.Add(reboundTarget);
                }

                break;
            case TargetType.FriendOfMinHp:
                ret.Add(GetMinHealthByFaction(selfFaction));
                break;
            case TargetType.FriendOfMinHpWioutMeIfTargetMoreThanOne:
                // Excludes the caster unless it is the only visible friend left, in which case it
                // heals itself.
                ret.Add(GetMinHealthByFaction(selfFaction, false, self, true));
                break;
            case TargetType.EnemyOfMinHpAndEnemiesInItsRange:
                GameObject minHpEnemy = GetMinHealthByFaction(BaseAI.GetOpponentFaction(selfFaction), false, self, false);
                if (minHpEnemy != null) {
                    ret.AddRange(GetEnemyInRange(minHpEnemy.transform.position, baseOfSkill.Radius, selfModel));
                }
                break;
            case TargetType.EnemyOfMaxHpEnemie:
                GameObject maxHpEnemie = GetMaxHealthByFaction(BaseAI.GetOpponentFaction(selfFaction), false, self);
                if (maxHpEnemie != null) {
                    ret.Add(maxHpEnemie);
                }
                break;
            case TargetType.EnemyOfMaxEnemyAround:

                // The search radius here is fixed at 30, not the skill's Radius.
                GameObject maxEnemyAround = GetMaxEnemyAroundByFaction(BaseAI.GetOpponentFaction(selfFaction), 30, false, self);
                if (maxEnemyAround != null) {
                    ret.Add(maxEnemyAround);
                }
                break;
            default:

                Debug.LogError("error! not have this type!" + baseOfSkill.TargetType);
                break;
        }

        // Always returns a fresh list with nulls removed.
        return RemoveNullInList(ret);
    }

    /// <summary>
    /// Unity's overloaded null check also drops objects that were destroyed but still referenced.
    /// </summary>
    public List<GameObject> RemoveNullInList(List<GameObject> targets)
    {
        int length = targets.Count;
        List<GameObject> ret = new List<GameObject>();
        for (int i = 0; i < length; ++i) {
            if (targets[i] != null) {
                ret.Add(targets[i]);
            }
        }
        return ret;
    }
}
}
