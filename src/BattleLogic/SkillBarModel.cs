using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 技能横幅的数据 | the caster of a skill and its victims, queued until the banner is shown.
    /// </summary>
    public struct SkillBarModel
    {
        public GameObject caster;
        public List<GameObject> victims;
    }
}
