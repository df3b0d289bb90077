/*
 * Moves a pooled projectile each physics step under a shared downward acceleration and turns it to
 * face along its velocity. Setting Velocity launches or relaunches it, and it returns to the pool
 * once it falls below a fixed height.
 */
using UnityEngine;

namespace BattleLogic
{
    public class Arrow : MonoBehaviour
    {
        PawnAnimationController _controller;
        Vector3 _velocity;
        GameObject _target;
        /// <summary>
        /// Shared by every arrow and not readonly, so changing it at runtime bends the arc of all
        /// arrows in flight.
        /// </summary>
        public static Vector3 kGravityAcc = new Vector3(0, -100, 0);

        bool _isReached;

        public Vector3 Velocity
        {
            set
            {
                _velocity = value;
                // Clearing the flag here lets an arrow taken back out of the pool fly again as
                // soon as a new velocity is assigned.
                _isReached = false;
            }
        }

        public float ArrowVolectiy

        {
            set
            {
            }
        }

        public GameObject Target
        {
            set
            {
                _target = value;
            }
        }


        public void Start()
        {
            _isReached = false;
        }

        public void FixedUpdate()
        {
            // While the battle is paused no step runs, so position and velocity stay frozen.
            if (BattleFieldUIController.isPause) return;
            if (_isReached)
            {
                return;
            }
            // Position moves with the old velocity before gravity is added. With a fixedDeltaTime
            // of 0.02, the y velocity drops by 2 each step.
            transform.position += _velocity * Time.fixedDeltaTime;

            _velocity += kGravityAcc * Time.fixedDeltaTime;
            // Facing follows the updated velocity, so the arrow tilts downward along its arc.
            transform.forward = _velocity;

            float i = transform.position.y;
            // Below a height of -2 the arrow goes back to the pool; the flag stops further steps
            // until Start runs again or a new velocity is set.
            if (i < -2f)
            {
                ObjectPoolManager.DestroyPooled(gameObject);

                _isReached = true;
            }
        }
    }
}
