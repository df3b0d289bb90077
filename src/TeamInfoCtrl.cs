/*
 * Fills a help label from camp_addition.json: each entry's key is parsed as a rank and its value
 * list gives name then description. Entries are sorted by rank and joined, each with its name in
 * green.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamHelpData
{
    public int rank;
    public string name;
    public string desc;
}

public class TeamInfoCtrl : MonoBehaviour
{
    public UILabel info;

    /// <summary>
    /// Accumulates the text; Start calls Init once, so it is built up from empty.
    /// </summary>
    string str = string.Empty;
    // Use this for initialization
    void Start()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void Init()
    {
        List<TeamBonusItemData> teamBonusList = new List<TeamBonusItemData>();
        Dictionary<string, object> dic = DataService.GetData("camp_addition.json") as Dictionary<string, object>;
        List<TeamHelpData> ls = new List<TeamHelpData>();
        foreach (KeyValuePair<string, object> pair in dic)
        {
            TeamHelpData data = new TeamHelpData();
            data.rank = int.Parse(pair.Key.ToString());
            List<object> value = pair.Value as List<object>;
            data.name = value[0].ToString();
            data.desc = value[1].ToString();
            ls.Add(data);
        }
        // Sorting by the parsed number puts rank 2 before 10, which a text order of the keys would
        // not.
        ls.Sort(SortByID);
        for (int i = 0; i < ls.Count; i++)
        {
            TeamHelpData data = ls[i];
            str += "[00FF00]" + data.name + ":[-]" + data.desc + "\r\n\r\n";
        }
        info.text = str;
    }

    int SortByID(TeamHelpData a, TeamHelpData b)
    {
        if (a.rank < b.rank)
            return -1;
        else if (a.rank > b.rank)
            return 1;
        else
            return 0;
    }
}
