/*
 * Moves a storm through ten random waypoints in a fan ahead of or behind the caster, applying the
 * area effect to armies it passes. StartIssue builds the points and places a single dummy target
 * on the first one. ProcessUpdate moves toward it at 60 units per second; when within one step, it
 * drops that point and moves the dummy to the next. After the last point it tells the caster's
 * SkillController to end its move and returns to the pool. If 5 s pass first, it returns to the
 * pool without that call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    public class Storm : SummonController {

        private GameObject _dumyTarget;

        /// <summary>
        /// Waypoints offset from the object's position at StartIssue, used from the front as each
        /// one is reached.
        /// </summary>
        private List<Vector3> _pathPoints = new List<Vector3>();

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            Target = casterModel.Target;
            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();
            _pathPoints.Clear();
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = casterModel.Faction;
            }

            _kEffectMoveSpeed = 60.0f;
            _flyTimer = 5.0f;
            float yVal = model.skillBase.RangeLimit / 2f;
            // 计算向上向下
            yVal = casterModel.Forward.z >= 0 ? yVal : -yVal;

            // Each point takes Z = calcY, drawn up to yVal, and X between -calcY and calcY, so the
            // points fill a wedge about 45 degrees to each side of the Z axis. With RangeLimit 40,
            // yVal is 20 and a point could be (-7, 0, 12). The points are not sorted, so the path
            // zigzags.
            for (int i = 0; i < 10; i++) {
                float calcY = Random.Range(0, yVal);
                float calcX = Random.Range(-calcY, calcY);
                Vector3 position = transform.position + new Vector3(calcX, 0, calcY);
                _pathPoints.Add(position);
            }

            // One dummy object serves every waypoint; only its transform is moved.
            _dumyTarget = new GameObject("dumy_target");
            _dumyTarget.transform.position = _pathPoints[0];
            Target = _dumyTarget;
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
            // 计算是否射到了
            _flyTimer -= Time.fixedDeltaTime;
            // The 5 s limit caps the whole path, and any points not yet reached are abandoned.
            if (_flyTimer <= 0) {
                // 火焰成形阶段不会伤人，持续期间处理
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                _isReached = true;
                return;
            }

            // 移动向目标
            Vector3 dir = _target.transform.position - transform.position;
            dir.Normalize();
            transform.position += dir * _kEffectMoveSpeed * Time.fixedDeltaTime;

            float esDistance = Vector3.Distance(transform.position, _target.transform.position);
            if (esDistance < _kEffectMoveSpeed * Time.fixedDeltaTime) {
                _pathPoints.RemoveAt(0);
                if (_pathPoints.Count > 0) {
                    _dumyTarget.transform.position = _pathPoints[0];
                    Target = _dumyTarget;
                } else {
                    _isReached = true;
                    SkillController casterCtrl = _caster.GetComponent<SkillController>();
                    if (casterCtrl == null) {
                        Debug.LogError("Error: Caster No Controller!");
                    } else {
                        casterCtrl.EndMove();
                    }
                    ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                }
            }
            // The contact check runs on every flying step, including the one that reaches the last
            // point; _nearbyTargets limits each army to one hit per cast.
            ProcessContactAffect();
        }
    }
}
