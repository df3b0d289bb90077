// Stand-in for the game server's battle start (4,491): the provisions and battles a day a level allows, the level's battle plots; the systems a level won opens.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // 4,491: a battle of level "level_id" begins. result_out 1001: fewer provisions than
        // "liangcao_expend"; 1002: the level fought as often as a day allows (config battle_num,
        // bossBattleCount for a chapter's last level); else 0 with the level's plot lines from
        // data/server/battle_stories.json ({"<level id>": [{time, monster_id, desc, audio}]}: time
        // 0 before the fight, 1 after a win; monster_id 0 the player, else a monster of the level).
        [Command("4,491")]
        Reply BattleStart(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["level_id"].ToString();
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 } };
            if (Convert.ToInt64(player["liangcao"]) < Convert.ToInt64(req["liangcao_expend"]))
            {
                body["result_out"] = 1001;
                return new Reply { Body = body };
            }
            if (((Dictionary<string, object>)player["fight_states"]).TryGetValue(id, out object s) && req.TryGetValue("chapter_id", out object chapter)
                && ReadTable("chapter_level.json").TryGetValue(chapter.ToString(), out object levels))
            {
                List<object> chapterLevels = (List<object>)levels;
                bool isMax = chapterLevels[chapterLevels.Count - 1].ToString() == id;
                int maxBattles = Convert.ToInt32(((Dictionary<string, object>)ReadTable("config.json")[isMax ? "bossBattleCount" : "battle_num"])["param1"]);
                if (Convert.ToInt32(((List<object>)s)[4]) >= maxBattles)
                {
                    body["result_out"] = 1002;
                    return new Reply { Body = body };
                }
            }
            Dictionary<string, object> stories = (Dictionary<string, object>)ReadData("battle_stories.json");
            if (stories.TryGetValue(id, out object lines)) body["stories"] = lines;
            return new Reply { Body = body };
        }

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
