/*
 * Base behaviour for summoned skill effects. StartIssue aims the effect at the caster's target and
 * sets speed and flight time, and FixedUpdate calls ProcessUpdate every physics step to move it.
 * While flying, the effect applies the skill to armies of _affectFaction within the skill radius
 * and records each one in _nearbyTargets, so no army is hit twice per cast. It hits the target
 * itself on arrival or when the flight timer runs out, then follows that target until the object
 * pool reclaims it. Subclasses override StartIssue and ProcessUpdate and reuse AffectSkill and
 * ProcessContactAffect.
 */
using UnityEngine;
using System.Collections.Generic;


namespace BattleLogic {
    public class SummonController : MonoBehaviour {

        /// <summary>
        /// Nominal flight time in seconds: the base speed is distance divided by this value, and
        /// the flight timer starts from it.
        /// </summary>
        protected float _kFlyTime = 2.0f;
        /// <summary>
        /// Armies already affected this cast. StartIssue clears it and ProcessContactAffect checks
        /// it to prevent repeat hits.
        /// </summary>
        protected List<GameObject> _nearbyTargets = new List<GameObject>();


        protected GameObject _target;
        protected GameObject _caster;
        protected ArmyManager _armyManager;
        protected SkillModel _skillModel;
        /// <summary>
        /// False until setup is complete; ProcessUpdate returns at once while it is false.
        /// </summary>
        protected bool _isReady;
        protected bool _isDirective = false;

        /// <summary>
        /// Counts down from _kFlyTime in fixed steps; at or below zero the flight counts as having
        /// reached its target.
        /// </summary>
        protected float _flyTimer;
        protected float _validDistance;
        protected float _kEffectMoveSpeed = 100.0f;

        protected CardFaction _affectFaction;   // 作用于的势力

        /// <summary>
        /// Set once the effect has hit. Later updates skip the flight logic and, in the base class,
        /// keep the object on the target.
        /// </summary>
        protected bool _isReached;

        public GameObject Target {
            get {
                return _target;
            }
            set {
                _target = value;
            }
        }

        public GameObject Caster {
            get {
                return _caster;
            }
            set {
                _caster = value;
            }
        }

        public ArmyManager Manager {
            set {
                _armyManager = value;
            }
        }

        public SkillModel SkillModel {
            set {
                _skillModel = value;
            }
        }

        /// <summary>
        /// Sends the skill's affects to the target's SkillController, or failing that to its
        /// SiegeManager. A target with neither, such as a bare dummy object, receives nothing. An
        /// empty affect list logs and returns before any lookup.
        /// </summary>
        public virtual void AffectSkill(GameObject target) {
            List<NewSkillAffect> affects = _skillModel.SkillAffects;
            if (affects.Count == 0) {
                Debug.LogError("ERROR:There is " + affects.Count + " affects!");
                return;
            }
            SkillController targetCtrl = target.GetComponent<SkillController>();
            if (targetCtrl != null) {
                targetCtrl.SufferBySkillAffect(_caster, affects, _skillModel);
            } else {
                SiegeManager siegeMgr = target.GetComponent<SiegeManager>();
                if (siegeMgr) {
                    siegeMgr.CitySufferBySkillAffect(_caster, affects, _skillModel);
                }
            }
        }

        /// <summary>
        /// A target with a BattleCardModel sets the faction to its own; a target without one sets
        /// it to the caster's opponent. An instigated caster then flips the result to the opposite
        /// faction, which differs from subclasses that simply use the caster's own faction.
        /// </summary>
        public virtual void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            Target = casterModel.Target;
            BattleCardModel targetModel = _target.GetComponent<BattleCardModel>();
            if (targetModel == null) {  // 目前类型有墙，城门等
                _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            } else {
                _affectFaction = targetModel.Faction;
            }
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = BaseAI.GetOpponentFaction(_affectFaction);
            }

            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();

            transform.position = caster.transform.position;
            float targetDistance = Vector3.Distance(caster.transform.position, _target.transform.position);
            // Speed spreads the distance over _kFlyTime with a floor of 60. With the default 2 s,
            // a target 200 away gives 100; one 80 away gives 40, which is raised to 60, so the
            // effect reaches it after about 1.33 s.
            _kEffectMoveSpeed = targetDistance / _kFlyTime;
            if (_kEffectMoveSpeed < 60.0f) {
                _kEffectMoveSpeed = 60.0f;
            }
            _flyTimer = _kFlyTime;
            _isReady = true;
        }


        public virtual void ProcessContactAffect() {
            // Queries armies of _affectFaction within the skill radius of the effect's current
            // position, passing the caster along. Each army returned must carry a BattleCardModel.
            List<GameObject> armies = _armyManager.GetArmiesInRangeByFaction(_affectFaction, transform.position, _skillModel.skillBase.Radius, false, Caster);
            foreach (GameObject army in armies) {
                if (_nearbyTargets.IndexOf(army) == -1) {
                    BattleCardModel model = army.GetComponent<BattleCardModel>();
                    // Stores the vector from the effect to the army on the army's model before the
                    // affects are applied.
                    model.TouchDir = army.transform.position - transform.position;

                    AffectSkill(army);
                    _nearbyTargets.Add(army);
                }
            }
        }

        public virtual void ProcessUpdate() {
            if (!_isReady) {
                return;
            }
            // A destroyed target ends the effect with a short pooled delay instead of flying on.
            if (_target == null) {
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                return;
            }
            if (_isReached) {   // 碰撞后，没有马上执行移动，所以，在这里判断一下
                transform.position = _target.transform.position;
                return;
            }
            // 计算是否射到了
            _flyTimer -= Time.fixedDeltaTime;
            // Timer expiry hits the target wherever the effect is, so a target that keeps moving
            // away is still hit once the timer runs out.
            if (_flyTimer <= 0) {
                AffectSkill(_target);
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                _isReached = true;
                return;
            }

            // 移动向目标
            transform.LookAt(_target.transform.position);
            Vector3 dir = _target.transform.position - transform.position;
            dir.Normalize();
            transform.position += dir * _kEffectMoveSpeed * Time.fixedDeltaTime;

            float esDistance = Vector3.Distance(_target.transform.position, transform.position);
            // Arrival uses one step of travel as its threshold, so the effect cannot overshoot and
            // swing back. The arrival step applies only the direct hit; every other flying step
            // runs the contact check.
            if (esDistance < _kEffectMoveSpeed * Time.fixedDeltaTime) {
                AffectSkill(_target);
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                _isReached = true;
            } else {
                ProcessContactAffect();
            }
        }

        /// <summary>
        /// Unity calls this once per physics step, which is why movement and timers use
        /// Time.fixedDeltaTime.
        /// </summary>
        void FixedUpdate() {
            ProcessUpdate();
        }
    }

}
