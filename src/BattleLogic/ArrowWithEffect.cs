/*
 * Launches a straight arrow that does not home, aimed at the caster's current target, and applies
 * the skill to that target once it counts as hit. StartIssue fixes the start point, direction and
 * speed, plays the launch animation and sound, then sets _isReady. From then on the inherited
 * FixedUpdate calls ProcessUpdate every physics step. A hit is counted when the flight timer runs
 * out, when the arrowhead comes within one step of the target on the ground plane, or when the
 * target lies inside the ground-plane box the arrowhead has swept since launch.
 */
using UnityEngine;
using System.Collections.Generic;


namespace BattleLogic {
    /**
     * 射击类技能，有抛物线
     */
    public class ArrowWithEffect : SummonController {

        public GameObject ArrowHead;
        public GameObject Arrow;

        public AudioClip Sound;


        private Vector3 _forword;
        /// <summary>
        /// Unit vector from the launch point to the target, taken once at launch and never
        /// recomputed, so the arrow does not follow a target that moves.
        /// </summary>
        private Vector3 _forward;          // 发射方向

        private Vector3 _originalPosition; // 原始位置
        /// <summary>
        /// Box on the y = 0 plane that grows each step to enclose the launch point and every
        /// arrowhead position so far, so a target the arrow passes between two steps still counts
        /// as hit.
        /// </summary>
        private Bounds _checkArea;         // 用于检测是否碰撞的区域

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
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            // The target comes from the caster's model, not from the targets list. The faction
            // defaults to the caster's opponent and becomes the caster's own only when the caster
            // is instigated.
            Target = casterModel.Target;
            if (casterModel.IsInstigated) {
                _affectFaction = casterModel.Faction;
            }

            transform.position = caster.transform.position;
            float targetDistance = Vector3.Distance(caster.transform.position, _target.transform.position);
            _kFlyTime = 0.8f;
            // Speed is set so the flight would last 0.8 s, with a floor of 60. A target 40 away
            // gives 50, which is raised to 60, so the arrow reaches it after about 0.67 s; a
            // target 80 away gives 100.
            _kEffectMoveSpeed = targetDistance / _kFlyTime;
            if (_kEffectMoveSpeed < 60.0f) {
                _kEffectMoveSpeed = 60.0f;
            }
            _flyTimer = _kFlyTime;

            transform.LookAt(_target.transform.position);
            _forward = _target.transform.position - transform.position;
            _forward.Normalize();

            _originalPosition = transform.position;

            _checkArea = new Bounds(new Vector3(_originalPosition.x, 0, _originalPosition.z), Vector3.zero);
            _checkArea.Encapsulate(new Vector3(ArrowHead.transform.position.x, 0, ArrowHead.transform.position.z));

            Animator animator = GetComponent<Animator>();
            animator.Play("ArrowWithEffect");
            _isReady = true;

            if (SoundSystem.GetInstance().IsEnableSoundEffect) {
                AudioSource.PlayClipAtPoint(Sound, transform.position, 1f);
            }
        }


        /**
         * 射出，此时producter开始缓慢前移
         */
        public void OnArrowLaunched() {
            Debug.LogError("Arrow Launched!");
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
                return;
            }

            // 计算是否射到了
            _flyTimer -= Time.fixedDeltaTime;
            // Timer expiry counts as a hit even if the arrow is still short of the target, so a
            // live target is hit roughly 0.8 s after launch at the latest.
            if (_flyTimer <= 0) {
                AffectSkill(_target);
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                _isReached = true;
                return;
            }

            // 移动向目标
            transform.position += _forward * _kEffectMoveSpeed * Time.fixedDeltaTime;

            _checkArea.Encapsulate(new Vector3(ArrowHead.transform.position.x, 0, ArrowHead.transform.position.z));
            // 其到目标的距离
            float esDistance = Vector2.Distance(new Vector2(_target.transform.position.x, _target.transform.position.z),
                new Vector2(ArrowHead.transform.position.x, ArrowHead.transform.position.z));
            // Distance is measured on the XZ plane between target and arrowhead, so a height
            // difference does not block a hit, and the threshold is one step of travel. A hit here
            // returns the arrow to the pool at once, not after the 0.3 s delay used on timeout.
            if (esDistance <= _kEffectMoveSpeed * Time.fixedDeltaTime
                || _checkArea.Contains(new Vector3(_target.transform.position.x, 0, _target.transform.position.z))) {
                AffectSkill(_target);
                ObjectPoolManager.DestroyPooled(gameObject);
                _isReached = true;
                return;
            }
        }

    }

}
