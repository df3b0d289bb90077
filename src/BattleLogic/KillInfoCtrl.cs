using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 一条击杀播报 | "attacker killed victim", with the attacker's kill count of the battle.
    /// </summary>
    public class KillInfoCtrl : MonoBehaviour
    {
        public UILabel AttackerName;
        public UILabel VictimName;
        public UILabel KillCount;

        public void Init(BattleCardModel attacker, BattleCardModel victim, int killCount)
        {
            AttackerName.text = attacker.Name;
            VictimName.text = victim.Name;
            KillCount.text = killCount.ToString();
        }
    }
}
