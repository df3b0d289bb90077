/*
 * Fires a crossbow bolt at a siege area chosen by the army manager; the inherited homing
 * ProcessUpdate flies it and applies contact effects on the way. StartIssue sets the target,
 * faction, speed and facing, and starts the launch animation and sound, but leaves _isReady false.
 * Flight begins only once OnArrowLaunched runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    /**
     * 弩弓，会有一定延迟
     */
    public class CrossBow : SummonController {

        public GameObject Bow;
        public GameObject Arrow;

        public AudioClip Sound; // 发射音效

        private Vector3 _forword;

        // Use this for initialization
        void Start() {

        }

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();
            // The target is the siege area the manager returns for the caster's own faction. An
            // instigated caster aims instead at the area of its opponent and affects its own
            // faction.
            Target = manager.GetSiegeArea(casterModel.Faction);
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = casterModel.Faction;
                Target = manager.GetSiegeArea(BaseAI.GetOpponentFaction(casterModel.Faction));
            }

            float targetDistance = Vector3.Distance(caster.transform.position, _target.transform.position);
            _kFlyTime = 0.5f;
            // Speed is set for a 0.5 s flight with a floor of 120. A target 100 away gives 200;
            // one 40 away gives 80, which is raised to 120.
            _kEffectMoveSpeed = targetDistance / _kFlyTime;
            if (_kEffectMoveSpeed < 120.0f) {
                _kEffectMoveSpeed = 120.0f;
            }
            _flyTimer = _kFlyTime;

            transform.LookAt(_target.transform.position);

            Animator animator = GetComponent<Animator>();
            animator.Play("CrossBowLaunch");

            if (SoundSystem.GetInstance().IsEnableSoundEffect) {
                AudioSource.PlayClipAtPoint(Sound, transform.position, 1f);
            }


        }

        /**
         * 射出，此时producter开始缓慢前移
         */
        public void OnArrowLaunched() {
            Debug.LogError("Arrow Launched!");
            // Setting _isReady here is what lets the inherited ProcessUpdate start moving the
            // bolt.
            _isReady = true;
        }

    }

}
