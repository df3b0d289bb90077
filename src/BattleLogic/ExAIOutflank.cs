using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 包抄AI | instead of charging straight ahead, the card runs out to the nearer side of the field,
    /// forward along it into the enemy's half and then in toward the middle, before it looks for
    /// targets like any card. Being attacked or taunted on the way ends the detour.
    /// </summary>
    public class ExAIOutflank : BaseAI
    {
        const float kReachedDistance = 1f;

        private List<Vector3> _path;
        private int _pathIndex;

        /// <summary>
        /// The three turning points of the detour from start: the side edge level with start, the
        /// same edge half way into the enemy's half, and the middle line there.
        /// </summary>
        public static List<Vector3> OutflankPathPackage(Vector3 start, bool isRed)
        {
            BattleCardModel.InitFieldSize();
            float sideX = start.x >= 0 ? BattleCardModel.kFieldMaxX : BattleCardModel.kFieldMinX;
            float forwardZ = isRed ? BattleCardModel.kFieldMaxZ / 2f : BattleCardModel.kFieldMinZ / 2f;
            return new List<Vector3>
            {
                new Vector3(sideX, 0, start.z),
                new Vector3(sideX, 0, forwardZ),
                new Vector3(0, 0, forwardZ),
            };
        }

        protected override void StartAssult()
        {
            if (_path == null)
            {
                _path = OutflankPathPackage(_model.Position, _model.Faction == CardFaction.Red);
                _pathIndex = 0;
            }
            if (_model.IsRidiculed || IsAttacked || _pathIndex >= _path.Count)
            {
                IsAttacked = false;
                if (_model.Target != null && _model.Target.name == "TempTarget")
                {
                    Destroy(_model.Target);
                }
                _state = AIMachineState.SearchTarget;
                return;
            }
            Vector3 point = _path[_pathIndex];
            if (_model.Action == ActionState.Move && _model.Target != null && _model.Target.name == "TempTarget")
            {
                Vector3 offset = _model.Position - point;
                offset.y = 0;
                if (offset.magnitude > kReachedDistance)
                {
                    return;
                }
                Destroy(_model.Target);
                _pathIndex++;
                return;
            }
            _model.Action = ActionState.Move;
            var tempTarget = new GameObject("TempTarget");
            tempTarget.transform.parent = transform;
            tempTarget.transform.position = point;
            _model.Target = tempTarget;
            _moveTarget = tempTarget;
            _model.VisibleState = "StartAssult";
        }
    }
}
