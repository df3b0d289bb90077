/*
 * Drives a spinning sword effect in a straight line to a point RangeLimit ahead of the caster,
 * toward its target and 3 units up, applying the area effect to armies it passes. StartIssue
 * places a dummy target at that point and sets the speed for a 0.5 s trip. ProcessUpdate moves the
 * sword toward the point, runs the contact check each step and spins it around its local Z axis.
 * On arrival it tells the caster's SkillController to end its move and returns to the pool; no
 * direct hit is applied there.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    /**
 * 火烧毒剑
 */
    public class SwordInPoisionFire : SummonController {

        public AudioClip RotationSound;

        /// <summary>
        /// Spin rate in degrees per second around the local Z axis; 100 gives one full turn every
        /// 3.6 s.
        /// </summary>
        public float RotationSpeed = 100f;

        private Vector3 _forword;

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = casterModel.Faction;
            }

            // 先计算目标点坐标
            Vector3 dir = casterModel.Target.transform.position - caster.transform.position;
            dir.Normalize();
            GameObject dummyTarget = new GameObject("Dummy target");
            // The end point lies RangeLimit from the caster along the caster-to-target direction,
            // however far away the real target is. A nearer target can be passed through, and a
            // farther one is not reached.
            dummyTarget.transform.position = 
                caster.transform.position + dir * model.skillBase.RangeLimit + new Vector3(0,3,0);
            Target = dummyTarget;
            // 火烧剑的效果产生高度3米
            transform.position += new Vector3(0,3,0);

            float targetDistance = model.skillBase.RangeLimit;
            _kFlyTime = 0.5f;

            // There is no speed floor here: RangeLimit 30 gives 60 units per second.
            _kEffectMoveSpeed = targetDistance / _kFlyTime;
            _flyTimer = _kFlyTime;
            if (SoundSystem.GetInstance().IsEnableSoundEffect) {
                // Plays the AudioSource on this GameObject, rather than a one-shot clip at a point
                // as the other effects do.
                audio.Play();
            }
            _isReady = true;


        }

        public override void ProcessUpdate() {
            if (!_isReady) {
                return;
            }
            if (_target == null) {
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                return;
            }
            if (_isReached) {   // 碰撞后，没有马上执行移动，所以，在这里判断一下
                transform.position = _target.transform.position;
                return;
            }
            Vector3 dir;
            // 计算是否射到了
            _flyTimer -= Time.fixedDeltaTime;
            // On timer expiry the hit goes to the dummy target, which has no SkillController or
            // SiegeManager, so AffectSkill applies nothing. Effects come only from the contact
            // checks.
            if (_flyTimer <= 0) {
                AffectSkill(_target);
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                _isReached = true;
                return;
            }

            // 移动向目标
            dir = _target.transform.position - transform.position;
            dir.Normalize();
            transform.position += dir * _kEffectMoveSpeed * Time.fixedDeltaTime;

            float esDistance = Vector3.Distance(_target.transform.position, transform.position);
            // Arrival within one step of the end point skips the contact check for that step.
            if (esDistance < _kEffectMoveSpeed * Time.fixedDeltaTime) {
                SkillController casterCtrl = _caster.GetComponent<SkillController>();
                if (casterCtrl) {
                    casterCtrl.EndMove();   // 3/10动用“毒火剑”的时候，请让过程中的突进节点结束！

                } else {
                    Debug.LogError("Error: caster without controller!");
                }
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                _isReached = true;
            } else {
                ProcessContactAffect();
            }
            // The spin is applied on every flying step, the arrival step included.
            transform.Rotate(0, 0, RotationSpeed * Time.fixedDeltaTime);
        }
    }

}
