/*
 * Registers handlers on the static CardController, BattleFieldController, SkillController and
 * BattleCardModel events while enabled, and removes them all when disabled. Awake caches the
 * BattleFieldController found on the same GameObject. None of the handlers change any state.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessBattleController : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake, which Unity runs before OnEnable. It stays null when the GameObject has no
    /// BattleFieldController.
    /// </summary>
    BattleLogic.BattleFieldController _battleCtrl;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// The static events hold delegates bound to this instance, so each += needs its matching -= in
    /// OnDisable, or a destroyed component would still be called.
    /// </summary>
    void OnEnable()
    {
        BattleLogic.CardController.ArmyDamaged += HandleCardControllerArmyDamaged;
        BattleLogic.CardController.ArmyDead += HandleCardControllerArmyDead;

        BattleLogic.BattleFieldController.OnCreateArmies += HandleBattleFieldCotrollerCreateArmies;
        BattleLogic.BattleFieldController.BattleStart += HandleBattleFieldCotrollerBattleStart;
        BattleLogic.BattleFieldController.BattleStop += HandleBattleFieldCotrollerBattleStop;

        BattleLogic.SkillController.IssueSkill += HandleSkillControllerIssueSkill;

        BattleLogic.SkillController.SufferSkill += HandleSkillControllerSufferSkill;

        // ArmyReached is the one event here that BattleStatistic does not also listen to.
        BattleLogic.BattleCardModel.ArmyReached += HandleArmyReached;
    }

    void OnDisable()
    {
        BattleLogic.CardController.ArmyDamaged -= HandleCardControllerArmyDamaged;
        BattleLogic.CardController.ArmyDead -= HandleCardControllerArmyDead;

        BattleLogic.BattleFieldController.OnCreateArmies -= HandleBattleFieldCotrollerCreateArmies;
        BattleLogic.BattleFieldController.BattleStart -= HandleBattleFieldCotrollerBattleStart;
        BattleLogic.BattleFieldController.BattleStop -= HandleBattleFieldCotrollerBattleStop;

        BattleLogic.SkillController.IssueSkill -= HandleSkillControllerIssueSkill;

        BattleLogic.SkillController.SufferSkill -= HandleSkillControllerSufferSkill;

        BattleLogic.BattleCardModel.ArmyReached -= HandleArmyReached;
    }

    void Awake()
    {
        _battleCtrl = GetComponent<BattleLogic.BattleFieldController>();
    }

    void HandleArmyReached(GameObject army, Vector3 position)
    {
    }
    void HandleBattleFieldCotrollerBattleStart()
    {
    }

    void HandleBattleFieldCotrollerCreateArmies(List<GameObject> armies)
    {
    }

    /// <summary>
    /// Returns at once, so damage events pass through without effect.
    /// </summary>
    void HandleCardControllerArmyDamaged(GameObject victim, GameObject attacker, int damage, BattleLogic.DamageType type)
    {
        return;
    }


    void HandleSkillControllerIssueSkill(GameObject attacker, List<GameObject> targets, BattleLogic.SkillModel skillModel)
    {
    }

    void HandleSkillControllerSufferSkill(GameObject attacker, GameObject victim, int skillId)
    {
    }

    void HandleBattleFieldCotrollerBattleStop(bool result, List<GameObject> armies, LevelModel level, bool siegeEnabel)
    {
    }

    void HandleCardControllerArmyDead(GameObject victim, GameObject attacker)
    {
    }
}
