/*
 * Moves the caster next to a randomly chosen unit and applies the skill to that unit, all at once
 * inside StartIssue. TeleportAndIssueDamage picks a unit from the manager's target query and
 * teleports the caster to a random spot within its body range of that unit. The skill is applied
 * only if the teleport succeeds. _isReady stays false, so the inherited ProcessUpdate does
 * nothing, and every path returns the object to the pool after 0.3 s.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    /**
    * 遁甲天书，
    * 效果 军师秒移动到一个敌军的领域中，并在其周围释放一个敌军伤害技能
    * 2014年5月17日 15:53:22
    */
    public class DunJiaTianShu : SummonController {

        private int _targetCount;

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            Target = casterModel.Target;
            Caster = caster;
            SkillModel = model;
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = casterModel.Faction;
            }

            // 发动效果
            TeleportAndIssueDamage();

        }


        void TeleportAndIssueDamage() {
            BattleCardModel casterModel = _caster.GetComponent<BattleCardModel>();
            // A dead caster, or a query that finds no unit, returns the object to the pool without
            // any effect.
            if (casterModel.PhysicalCondition == HealthState.Dead) {
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                return;
            }
            CardFaction targetFaction = BaseAI.GetOpponentFaction(_affectFaction);      // 遁甲天书影响的是对方阵营
            List<GameObject> targets = _armyManager.GetTargetsByTargetType(_caster, _skillModel.skillBase, null, targetFaction);
            if (targets.Count <= 0) {// 没有攻击目标
                ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
                return;
            }
            // The integer Range excludes its upper bound, so every index from 0 to Count - 1 can
            // be picked.
            int randomIndex = UnityEngine.Random.Range(0, targets.Count);
            GameObject target = targets[randomIndex];
            Vector3 position = target.transform.position;
            transform.position = position;
            // The offset reaches up to BodyRange in X and in Z, so the caster lands in a square of
            // side 2 * BodyRange centred on the chosen unit. The effect object itself stays on the
            // unit's exact position.
            position += new Vector3(
                Random.Range(-1.0f, 1.0f) * casterModel.BodyRange,
                0,
                Random.Range(-1.0f, 1.0f) * casterModel.BodyRange
                );
            CardController cardCtrol = _caster.GetComponent<CardController>();
            if (cardCtrol.Teleport(position, false)) { // 移动到位
                AffectSkill(target);
            }

            ObjectPoolManager.DestroyPooled(gameObject, 0.3f);
        }
    }

}
