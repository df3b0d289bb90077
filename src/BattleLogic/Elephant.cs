/*
 * Sends an elephant across the battle grid. StartIssue picks a start column near the caster and
 * places a dummy target on the mirrored column in the opponent's coordinates. The inherited
 * ProcessUpdate then drives the elephant there and applies the area effect to armies it passes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleLogic {
    /**
     * 大象，横穿过去
     */
    public class Elephant : SummonController {

        public GameObject Bow;
        public GameObject Arrow;

        public AudioClip Sound; // 发射音效

        private Vector3 _forword;

        public override void StartIssue(ArmyManager manager, GameObject caster, SkillModel model, List<GameObject> targets) {
            _isReached = false;
            _isReady = false;
            Manager = manager;
            BattleCardModel casterModel = caster.GetComponent<BattleCardModel>();
            Caster = caster;
            SkillModel = model;
            _nearbyTargets.Clear();
            _affectFaction = BaseAI.GetOpponentFaction(casterModel.Faction);
            if (casterModel.IsInstigated) { // buff类技能操作
                _affectFaction = casterModel.Faction;
            }
            Vector2 skillOrigin = BattleCardModel.PostionToCoordinary(casterModel.Position, casterModel.Faction);
            // Random.Range on integers excludes the upper bound, so the offset is -1, 0 or 1. A
            // caster at grid x 2 starts on column 1, 2 or 3; column 3 aims at column 4 - 3 = 1,
            // row -1, in the opponent's frame.
            int rndX = Random.Range(-1, 2) + Mathf.RoundToInt(skillOrigin.x);
            transform.position = BattleCardModel.CoordinaryToPosition(new Vector2(rndX, 0), casterModel.Faction);

            // The dummy target has only a Transform, so the final AffectSkill on it finds no
            // SkillController or SiegeManager and applies nothing. All effects come from contact
            // checks on the way.
            Target = new GameObject("dummyTarget");
            // 确定目标点
            Target.transform.position = BattleCardModel.CoordinaryToPosition(new Vector2(4 - rndX, -1), BaseAI.GetOpponentFaction(casterModel.Faction));
            float targetDistance = Vector3.Distance(transform.position, _target.transform.position);
            _kFlyTime = 4.0f;
            // Speed is set for a 4 s crossing with a floor of 50, so a 120-unit trip runs at 50
            // and takes 2.4 s.
            _kEffectMoveSpeed = Mathf.Max(50, targetDistance / _kFlyTime);
            _flyTimer = _kFlyTime;

            transform.LookAt(_target.transform.position);

            _isReady = true;
        }

    }

}
