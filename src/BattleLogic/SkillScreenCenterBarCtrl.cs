using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 技能横幅 | the banner across the screen naming a caster's skill, shown for DurationShowBar
    /// seconds in the caster's side's colour.
    /// </summary>
    public class SkillScreenCenterBarCtrl : MonoBehaviour
    {
        public float DurationShowBar = 1.5f;
        public UILabel CasterName;
        public UILabel SkillName;

        private CardFaction _faction;

        public CardFaction Faction
        {
            get { return _faction; }
        }

        public void InitBar(GameObject caster)
        {
            BattleCardModel model = caster.GetComponent<BattleCardModel>();
            _faction = model.Faction;
            CasterName.text = model.Name;
            SkillModel skill = caster.GetComponent<SkillModel>();
            SkillName.text = skill != null && skill.skillBase != null ? skill.skillBase.Name : string.Empty;
        }

        /// <summary>
        /// Sends the banner back to the pool.
        /// </summary>
        public void DestroySlither()
        {
            ObjectPoolManager.DestroyPooled(gameObject);
        }
    }
}
