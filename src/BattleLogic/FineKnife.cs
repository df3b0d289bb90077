/*
 * Drops a knife effect onto the caster's current target. StartIssue turns it along the
 * caster-to-target line and moves it onto the target, and the skill is applied only when
 * OnKnifeFallen runs. _isReady stays false, so the inherited ProcessUpdate never moves it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    /**
     * 飞刀，从上而下
     */

    public class FineKnife : SummonController {

        public AudioClip Sound; // 发射音效

        private Vector3 _forword;

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            Target = casterModel.Target;
            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = casterModel.Faction;
            }

            transform.position = caster.transform.position;
            // Facing is taken from the caster's position before the object is moved onto the
            // target, so the knife keeps that orientation.
            transform.LookAt(_target.transform.position);


            transform.position = _target.transform.position;

            if (SoundSystem.GetInstance().IsEnableSoundEffect) {
                AudioSource.PlayClipAtPoint(Sound, transform.position, 1f);
            }
        }

        /**
        * 飞刀落下时，产生的一个效果
        */
        public void OnKnifeFallen() {
            Common.LogError("Knife fallen!");
            // Applies the skill to each army of the affected faction within the skill radius of
            // the knife's position, then leaves the object in play for 5 s before it goes back to
            // the pool.
            ProcessContactAffect();
            ObjectPoolManager.DestroyPooled(gameObject, 5f);
        }
    }

}
