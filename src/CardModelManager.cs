/*
 * Gives static access to three JSON config tables that DataService loads, each returned as a
 * string-keyed dictionary.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using BattleLogic;
using UnityEngine;
using DataResource;

public class CardModelManager
{
    /// <summary>
    /// Each read calls DataService.GetData again with no local caching. The as-cast gives null when
    /// the stored data is not a Dictionary&lt;string, object&gt;.
    /// </summary>
    public static Dictionary<string, object> DicArmyKind
    {
        get
        {
            return DataService.GetData("army_kind.json") as Dictionary<string, object>;
        }
    }

    public static Dictionary<string, object> DicArmyAttri
    {
        get
        {
            return DataService.GetData("army_attribute.json") as Dictionary<string, object>;
        }
    }

    public static Dictionary<string, object> DicPassiveSkills
    {
        get
        {
            return DataService.GetData("passive_skill.json") as Dictionary<string, object>;
        }
    }
}
