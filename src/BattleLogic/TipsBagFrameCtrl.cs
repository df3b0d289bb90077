using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 锦囊面板 | tells the battle when the pouch's tips frame opens or closes (the battle stays
    /// paused while it is open).
    /// </summary>
    public class TipsBagFrameCtrl : MonoBehaviour
    {
        public delegate void OnTipBagShow(bool isShow);
        public static event OnTipBagShow onTipBagShow;

        void OnEnable()
        {
            if (onTipBagShow != null)
                onTipBagShow(true);
        }

        void OnDisable()
        {
            if (onTipBagShow != null)
                onTipBagShow(false);
        }
    }
}
