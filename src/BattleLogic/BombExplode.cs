/*
 * Lobs a bomb on a ballistic arc from 10 units above the caster toward targets[0], then applies
 * the skill to every army of the affected faction within the skill radius. StartIssue sets a
 * horizontal speed for a one-second flight and an upward speed that gravity cancels out.
 * ProcessUpdate integrates both each physics step until the bomb reaches y <= 0, then calls
 * OnBombFallen, which plays the explosion sound and animation. OnBomberExploded applies the area
 * effect and returns the bomb to the pool. After landing the bomb sticks to the target, and a
 * fallback three seconds past the nominal flight applies the area effect itself.
 */
using UnityEngine;
using System.Collections.Generic;


namespace BattleLogic {
    
    /**
     * 爆弹，有抛物线运动，只到目标（没有后续）
     */
    public class BombExplode : SummonController {

        /// <summary>
        /// Downward acceleration of the arc, in units per second squared.
        /// </summary>
        public float kGravityAcceleration = 50;
        public AudioClip ExplodeAudio;

        private float _yDirVelocity;      // 纵向速度
        private Vector3 _forward;          // 发射方向

        private Animator _aniCtrl;

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            _target = targets[0];
            // A first target without a BattleCardModel sends the bomb straight back to the pool.
            // The targets list must hold at least one element.
            if (_target.GetComponent<BattleCardModel>() == null) {
                ObjectPoolManager.DestroyPooled(gameObject);
                return;
            }
            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) {
                _affectFaction = casterModel.Faction;
            }

            transform.position = caster.transform.position + new Vector3(0, 10f, 0);
            transform.localScale = Vector3.one;
            _kFlyTime = 1.0f;
            float targetDistance = Vector3.Distance(caster.transform.position, _target.transform.position);
            _kEffectMoveSpeed = targetDistance / _kFlyTime;
            _flyTimer = _kFlyTime;

            // An upward speed of g*T/2 brings the vertical offset back to zero after T. With g =
            // 50 and T = 1 it starts at 25, peaks 6.25 above the launch height at 0.5 s, and is
            // back at launch height at 1 s; after that the bomb keeps falling until y reaches 0.
            _yDirVelocity = kGravityAcceleration * _kFlyTime / 2f;

            // The direction is taken from the raised start point, so it already slopes down toward
            // the target, on top of the separate vertical arc.
            _forward = _target.transform.position - transform.position;
            _forward.Normalize();

            _aniCtrl = GetComponent<Animator>();
            // Without an Animator the bomb keeps _isReady false, so ProcessUpdate does nothing for
            // it.
            if (_aniCtrl == null) {
                Debug.LogError("Error: No animator!");
                return;
            }
            _aniCtrl.Play("BombFly"); 
            _isReady = true;

        }

        public void OnBomberExploded() {
            Debug.LogError("Bomb Exploded!");
            // ProcessContactAffect skips armies already in _nearbyTargets, so if the fallback in
            // ProcessUpdate also runs, no army is hit twice.
            ProcessContactAffect();
            ObjectPoolManager.DestroyPooled(gameObject, 1.0f);


        }

        void OnBombFallen() {
            Debug.LogError("Bomb Fallen!");
            if (SoundSystem.GetInstance().IsEnableSoundEffect) {
                AudioSource.PlayClipAtPoint(ExplodeAudio, transform.position);
            }
			_aniCtrl.Play("BombExplode");
        }

        public override void ProcessUpdate() {
            if (!_isReady) {
                return;
            }
            if (_target == null) {
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                return;
            }

            // 计算是否到
            _flyTimer -= Time.fixedDeltaTime;
            // This check comes before the _isReached branch, so it still runs after landing. About
            // 4 s after launch it applies the area effect and stops updates, whether or not
            // OnBomberExploded ran.
            if (_flyTimer <= -3f) {
                ProcessContactAffect();
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                _isReached = true;
                _isReady = false;
                return;
            }

            if (_isReached) {
                // 碰撞后，需要双方都死掉... 特别是敌人，需要一直跟着自己死掉, 2013年10月28日
                transform.position = _target.transform.position;
                return;
            }
            // 移动向目标
            transform.position += _forward * _kEffectMoveSpeed * Time.fixedDeltaTime;
            // 纵向移动
            transform.position += new Vector3(0, _yDirVelocity * Time.fixedDeltaTime, 0);
            // 纵向速度减小
            _yDirVelocity -= kGravityAcceleration * Time.fixedDeltaTime;
            if (transform.position.y <= 0f) {
                OnBombFallen();
                _isReached = true;
            }
        }

    }

}
