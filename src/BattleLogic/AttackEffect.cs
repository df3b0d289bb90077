/*
 * Moves a pooled attack effect from its attacker toward its target on each physics step. Once it
 * leaves the attacker's attack range or reaches the target, it applies damage through ArmyManager.
 * Attacker, Target and Manager must be set before the next FixedUpdate, and IsAttacked limits each
 * spawn to one hit.
 */
namespace BattleLogic
{
    using UnityEngine;

    public class AttackEffect : MonoBehaviour
    {
        // Public fields
        public const float kAttackEffectVelocity = 40.0f;

        // Attributes
        private int _damage;
        public int Damage
        {
            set
            {
                _damage = value;
            }
        }
        private GameObject _attacker;
        public GameObject Attacker
        {
            set
            {
                _attacker = value;
            }
        }
        private GameObject _target;
        public GameObject Target
        {
            set
            {
                _target = value;
            }
        }

        private CardKindBig _kindBig;
        public CardKindBig cardKindBig
        {
            set
            {
                _kindBig = value;
            }
        }
        public bool IsAttacked = false;

        private ArmyManager _armyManager;
        public ArmyManager Manager
        {
            set
            {
                _armyManager = value;
            }
        }
        private float _destroyTime;
        private void OnEnable()
        {
            // Pooled objects are re-enabled when reused, so the hit flag must be cleared here and
            // not only at creation.
            IsAttacked = false;
        }
        private void FixedUpdate()
        {
            if (IsAttacked)
            {
                return;
            }
            // If either end has been destroyed, the effect goes back to the pool without dealing
            // damage.
            if (_attacker == null || _target == null)
            {
                IsAttacked = true;
                ObjectPoolManager.DestroyPooled(gameObject);
                return;
            }

            transform.LookAt(_target.transform.position);
            // The effect turns toward the target's current position every step, so it follows a
            // moving target.
            transform.position += transform.forward.normalized * kAttackEffectVelocity * Time.fixedDeltaTime;
            float distance1 = Vector3.Distance(transform.position, _attacker.transform.position);
            float distance2 = Vector3.Distance(transform.position, _target.transform.position);
            BattleCardModel attackerModel = _attacker.GetComponent<BattleCardModel>();

            // Arrival is measured against one step of travel. With a fixed step of 0.02 s that is
            // 40 * 0.02 = 0.8 units, so the effect counts as arriving once it is closer than that.
            // Reaching the attacker's AttackRange from the attacker also triggers the hit. The
            // attacker must carry a BattleCardModel.
            if (distance1 >= attackerModel.AttackRange || distance2 < kAttackEffectVelocity * Time.fixedDeltaTime)
            {
                //特效改为对象池管理。主要为了方便取第一个攻击判定。
                _armyManager.OutputDamage(_attacker, _target);
                if (_kindBig == CardKindBig.Foot)
                {
                    ObjectPoolManager.DestroyPooled(gameObject);
                }
                else
                {
                    // Non-foot effects are released after a 3 s delay. IsAttacked, set just below,
                    // stops further movement and damage while the object waits.
                    ObjectPoolManager.DestroyPooled(gameObject, 3.0f);
                }
                IsAttacked = true;
            }
        }

    }
}
