// Stand-in for the game server's battle plots (their lines, in the battle start of Campaign.cs) and the systems a level won opens.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // The systems of t_lv_open.json that level "level" of chapter "chapter" opens when won
        // ("battle": "<chapter>;<level>"), kept open in sparam field 4 ("id,1,id,1", as OpenSystem
        // reads it).
        void OpenByBattle(Dictionary<string, object> player, string chapter, string level)
        {
            string[] fields = player["sparam"].ToString().Split('#');
            List<string> open = new List<string>(fields.Length > 4 && fields[4].Length > 0 ? fields[4].Split(',') : new string[0]);
            foreach (KeyValuePair<string, object> row in ReadTable("t_lv_open.json"))
            {
                if (((Dictionary<string, object>)row.Value)["battle"].ToString() != chapter + ";" + level) continue;
                int at = open.IndexOf(row.Key);
                if (at >= 0 && at % 2 == 0) open[at + 1] = "1";
                else open.AddRange(new[] { row.Key, "1" });
            }
            SetSparam(player, 4, string.Join(",", open));
        }
    }
}
