/*
 * Flies a fire effect to the target with the inherited StartIssue and applies the skill to the
 * target once on arrival. It then stays on the target and pulses the area effect once per second
 * for the skill's Duration. On arrival the instant affects of the shared SkillModel (duration <=
 * 0) are disabled, so later pulses carry only lasting affects. OnDisable turns them back on when
 * the object leaves play. A return to the pool is scheduled on arrival and again when the pulse
 * count reaches Duration.
 */
using UnityEngine;

namespace BattleLogic {
    /*
	 * 连续的火焰塔，作用于一个较宽区域，用于对抗敌军，再远都会去。但只作用于一次
	 */

    public class ComboFire : SummonController {

        /// <summary>
        /// Seconds accumulated since the last pulse; reset to 0 each time it reaches 1.
        /// </summary>
        private float _continousAffectTimer;      // 连续作用时的计时器
        /// <summary>
        /// Counts pulses, one per second, and is compared with the skill's Duration to end the
        /// fire.
        /// </summary>
        private float _durationTimer;     // 火焰的持续计时器

        /// <summary>
        /// This overrides the base method, so the base FixedUpdate runs this version for a
        /// ComboFire.
        /// </summary>
        public override void ProcessUpdate() {
            if (!_isReady) {
                return;
            }
            if (_target == null) {
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                return;
            }
            if (_isReached) {
                transform.position = _target.transform.position;
                _continousAffectTimer += Time.fixedDeltaTime;
                if (_continousAffectTimer >= 1f) {
                    _continousAffectTimer = 0f;
                    // AffectSkill hit the target but did not add it to _nearbyTargets, so the
                    // first pulse can reach it again, now with only the lasting affects. Every
                    // other army is pulsed at most once per cast. With Duration 3, pulses fall
                    // about 1, 2 and 3 s after arrival.
                    ProcessContactAffect();
                    _durationTimer += 1;
                    if (_durationTimer >= _skillModel.skillBase.Duration) {     // 到达持续限定，则释放
                        ObjectPoolManager.DestroyPooled(gameObject);
                    }
                }
                return;
            }

            _flyTimer -= Time.fixedDeltaTime;
            // Timer expiry counts as arrival, so the fire lands even if it is still short of the
            // target.
            if (_flyTimer <= 0) {
                AffectSkill(_target);
                // This disables the affects on the shared SkillModel, not on a copy, until the
                // fire goes back to the pool (OnDisable).
                RemoveInstantAffect();      // 即时作用已触发一次，之后只保留持续作用
                ObjectPoolManager.DestroyPooled(gameObject, _skillModel.skillBase.Duration);
                _isReached = true;
                return;
            }

            // 移动向目标
            transform.LookAt(_target.transform.position);
            Vector3 dir = _target.transform.position - transform.position;
            dir.Normalize();
            transform.position += dir * _kEffectMoveSpeed * Time.fixedDeltaTime;

            float esDistance = Vector3.Distance(_target.transform.position, transform.position);
            // Arrival uses one step of travel as its threshold. Unlike the base class, no contact
            // effect is applied while the fire is in flight.
            if (esDistance < _kEffectMoveSpeed * Time.fixedDeltaTime) {
                AffectSkill(_target);
                RemoveInstantAffect();      // 即时作用已触发一次，之后只保留持续作用
                ObjectPoolManager.DestroyPooled(gameObject, _skillModel.skillBase.Duration);
                _isReached = true;
            }
        }

        /**
         * 删除即时的作用
         */ 
        private void RemoveInstantAffect() {
            foreach (NewSkillAffect affect in _skillModel.SkillAffects) {
                // Only affects with duration <= 0 count as instant; lasting affects stay enabled
                // for the pulses.
                if (affect.duration <= 0) {
                    affect.enabled = false;
                }
            }
        }

        void OnDisable() {
            // The skill's next cast deals its instant affects again.
            if (_skillModel != null) {
                foreach (NewSkillAffect affect in _skillModel.SkillAffects) {
                    if (affect.duration <= 0) {
                        affect.enabled = true;
                    }
                }
            }
        }
    }
}
