/*
 * Shoots one arrow in a random direction around the line from the caster to targets[0], out to the
 * skill's RangeLimit. The inherited ProcessUpdate flies it to a dummy target and applies the area
 * effect to armies along the way. Each call draws its own angle.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    /**
     * 极速弓箭，连续发送，方向随机
     */
    public class FastArrow : SummonController {

        public GameObject Bow;      // 弩弓
        public GameObject Arrow;    // 箭

        public AudioClip Sound; // 发射音效

        private Vector3 _forword;

        /// <summary>
        /// Yaw spread in degrees around the caster-to-target direction; the angle is drawn
        /// uniformly between these two values.
        /// </summary>
        public float minRangeAngle = -45.0f;
        public float maxRangeAngle = 45f;

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            // A dead caster or a null first target returns the arrow to the pool before anything
            // else is set up. The targets list must hold at least one element.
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
            Vector2 skillOrigin = BattleCardModel.PostionToCoordinary(casterModel.Position, casterModel.Faction);
            int rndX = Random.Range(-1, 2) + Mathf.RoundToInt(skillOrigin.x);
            transform.position = casterModel.Position;

            GameObject target = targets[0];
            if (target == null) {
                ObjectPoolManager.DestroyPooled(gameObject);
                return;
            }
            transform.forward = target.transform.position - casterModel.Position;
            transform.forward.Normalize();

            Target = new GameObject("dummyTarget");
            // 确定目标点
            float randomAngle = Random.Range(minRangeAngle, maxRangeAngle);
            // Rotating about Y turns the facing by the random yaw; +30, for example, swings it 30
            // degrees around the vertical axis.
            transform.Rotate(new Vector3(0, randomAngle, 0));
            // The dummy target sits RangeLimit ahead along the rotated facing. With RangeLimit
            // 120, distance over 3 s gives 40, which is raised to the floor of 60, so the arrow
            // arrives after 2 s.
            Target.transform.position = transform.position + transform.forward * model.skillBase.RangeLimit;
            float targetDistance = Vector3.Distance(transform.position, _target.transform.position);
            _kFlyTime = 3.0f;
            _kEffectMoveSpeed = Mathf.Max(60, targetDistance / _kFlyTime);
            _flyTimer = _kFlyTime;

            transform.LookAt(_target.transform.position);

            _isReady = true;

        }
    }

}
