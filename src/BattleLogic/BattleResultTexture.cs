/*
 * Assigning Result sets the sibling UITexture's image: true shows VictoryTexture and false shows
 * DefeatTexture. A UITexture must sit on the same GameObject.
 */
using UnityEngine;

namespace BattleLogic
{
    public class BattleResultTexture : MonoBehaviour
    {
        public Texture DefeatTexture;
        public Texture VictoryTexture;

        public bool Result
        {
            set
            {
                UITexture texture = GetComponent<UITexture>();
                if (value)
                {
                    texture.mainTexture = VictoryTexture;
                }
                else
                {
                    texture.mainTexture = DefeatTexture;
                }
            }
        }
    }

}
