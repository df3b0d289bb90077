/*
 * An empty MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace BattleLogic
{
    public class testMove : MonoBehaviour
    {
    }

}
