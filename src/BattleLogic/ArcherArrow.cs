/*
 * Fires a volley of three pooled arrows from this object toward random points around a target.
 * Each Arrow gets a lobbed launch velocity and the target object.
 */
namespace BattleLogic
{
    using UnityEngine;
    public class ArcherArrow : MonoBehaviour
    {
        #region Archer attack effect

        public GameObject arrowPrefab;
        float kXRange = 4;
        float kZRange = 4;

        private Vector3 _target;
        public GameObject Target
        {
            set
            {
                // Only the target's position at assignment time is kept for aiming, so later
                // movement does not change where volleys land. The object itself is still handed
                // to each Arrow.
                _target = value.transform.position;
                _targetObj = value;
            }
        }
        private GameObject _targetObj;

        private float _attackInterval;
        public float AttackInterval
        {
            set
            {
                _attackInterval = value;
            }
        }

        private Vector3 targetPosition;
        private GameObject _arrow;
        private Vector3 kGravityAcc;
        private float _startTime;
        public void Start()
        {
            // OnFire relies on Start having run. Before that, kGravityAcc is zero and the arrows
            // get no upward speed.
            kGravityAcc = new Vector3(0, -100.0f, 0);
        }

        public void OnFire()
        {
            // Each arrow starts one unit ahead of this object and one unit up. It aims at its own
            // random point within ±4 on X and Z of the stored position.
            for (int i = 0; i < 3; i++)
            {
                Vector3 enterPosition;

                enterPosition = transform.position + transform.forward.normalized + new Vector3(0, 1, 0);

                var obj = ObjectPoolManager.CreatePooled(arrowPrefab, enterPosition, Quaternion.identity);
                var trans = obj.transform;

                targetPosition = new Vector3(_target.x + Random.Range(-kXRange, kXRange)
                    , _target.y, _target.z + Random.Range(-kZRange, kZRange));
                float distance = Vector3.Distance(trans.position, targetPosition);

                Vector3 dir = targetPosition - trans.position;
                dir.Normalize();
                dir *= 40.0f;

                // Flight time is distance / 40, and the upward speed replaces Y with half the
                // gravity magnitude times that time. For example, 20 units gives 0.5 s and 0.5 *
                // 100 * 0.5 = 25, which under a constant downward pull of 100 returns to launch
                // height after 0.5 s.
                float time = distance / 40.0f;
                dir.y = -0.5f * kGravityAcc.y * time;
                Vector3 vel = dir;

                trans.forward = vel;
                Arrow arrow = obj.GetComponent<Arrow>();
                arrow.Velocity = vel;
                arrow.Target = _targetObj;
            }
        }

        #endregion

    }
}
