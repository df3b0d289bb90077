/*
 * Throws a knife in a fully random direction from the caster. First, if targets[0] is farther than
 * minDistanceIfTele, the caster is teleported next to that target and the target is hit. The knife
 * then flies flyDistance units to a dummy target under the inherited ProcessUpdate, applying the
 * area effect to armies it crosses. A target hit through the teleport goes into _nearbyTargets, so
 * the flight does not hit it again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    /**
     * 飞刀，随机射出
     */

    public class FlyKnifeToAround : SummonController {

        public AudioClip Sound; // 发射音效

        private Vector3 _forword;

        public float minRangeAngle = -180.0f;       // 最小角度
        public float maxRangeAngle = 180f;      // 最大角度

        /// <summary>
        /// The teleport happens only when the caster-to-target distance is greater than this value.
        /// At or below it the caster stays put and only the knife flies.
        /// </summary>
        public float minDistanceIfTele = 5.0f;  // 距离小于该值时，将会传送到目标的位置，避免全吹死

        public float flyDistance = 35.0f;

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            // A dead caster, and later a null first target, return the knife to the pool at once.
            // The targets list must hold at least one element.
            if (casterModel.PhysicalCondition == HealthState.Dead) {
                ObjectPoolManager.DestroyPooled(gameObject);
                return;
            }
            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = casterModel.Faction;
            }

            // 应对目标，不过远 // 如果过远，则传送。
            GameObject target = targets[0];
            if (target != null) {
                float distance = Vector3.Distance(casterModel.transform.position, target.transform.position);
                if (distance > minDistanceIfTele) {
                    // 传送奔行者
                    Vector3 pos = target.transform.position;
                    pos += new Vector3(
                        Random.Range(-1.0f, 1.0f) * casterModel.BodyRange,
                        0,
                        Random.Range(-1.0f, 1.0f) * casterModel.BodyRange
                    );
                    CardController cardCtrol = caster.GetComponent<CardController>();
                    // Only a successful teleport applies the skill. A failed one leaves the caster
                    // in place, and the knife is still thrown.
                    if (cardCtrol.Teleport(pos, false)) { // 移动到位
                        AffectSkill(target);
                        _nearbyTargets.Add(target);
                    }
                }
            } else {
                ObjectPoolManager.DestroyPooled(gameObject);
                return;
            }
            // 满足条件，则抛射

            Vector2 skillOrigin = BattleCardModel.PostionToCoordinary(casterModel.Position, casterModel.Faction);
            int rndX = Random.Range(-1, 2) + Mathf.RoundToInt(skillOrigin.x);
            transform.position = casterModel.Position;
            transform.forward = target.transform.position - casterModel.Position;
            transform.forward.Normalize();
            Target = new GameObject("dummyTarget");
            // 确定目标点
            float randomAngle = Random.Range(minRangeAngle, maxRangeAngle);
            // With the default range of -180 to 180 degrees the yaw can send the knife anywhere
            // around the caster, not only toward the target.
            transform.Rotate(new Vector3(0, randomAngle, 0));
            Target.transform.position = transform.position + transform.forward * flyDistance;
            float targetDistance = Vector3.Distance(transform.position, _target.transform.position);
            _kFlyTime = 3.0f;
            // With the default flyDistance of 35, distance over 3 s gives about 11.7, so the floor
            // of 60 applies and the knife arrives after about 0.58 s.
            _kEffectMoveSpeed = Mathf.Max(60, targetDistance / _kFlyTime);
            _flyTimer = _kFlyTime;

            transform.LookAt(_target.transform.position);

            _isReady = true;
        }
    }
}
