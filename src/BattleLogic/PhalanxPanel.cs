/*
 * A MonoBehaviour holding panel textures set in the inspector, with a private enum naming eight
 * army-kind and side pairs.
 */
using UnityEngine;

namespace BattleLogic
{
    public class PhalanxPanel : MonoBehaviour
    {
        public Texture2D[] panelTypes;

        private enum PanelType
        {
            Archer_red, Archer_blue,
            Footman_red, Footman_blue,
            Knight_red, Knight_blue,
            Pikeman_red, Pikeman_blue
        }
    }
}
