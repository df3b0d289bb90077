/*
 * The gate mesh stays hidden from Start until OnGameStarted is called. Both methods switch the
 * renderer of this object's MeshRenderer.
 */
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 城门Mark点挂接，负责控制城门显示与隐藏的逻辑
    /// </summary>
    public class CityGateController : MonoBehaviour
    {

        void Start()
        {
            //关闭城门显示
            GetComponent<MeshRenderer>().renderer.enabled = false;
        }

        public void OnGameStarted()
        {
            GetComponent<MeshRenderer>().renderer.enabled = true;
        }
    }
}
