// Stand-in for the game server's campaign battles: a level's info (4,480), a battle's start (4,491), the level states kept apart by mode, and a level's first-clear awards.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // 4,491: a battle begins (level_id, envir_type 1 normal or 2 elite, type_battle, liangcao_expend,
        // chapter_id; a guild battle, type_battle 17, is GuildWar.cs's GuildBattleBegin). result_out
        // 1001: too few provisions, 1002: no battles left today (a level's battle_num or a chapter's
        // last level's bossBattleCount; a copy's daily count; the endless gates' lives), 1000: the
        // endless mode fought is not the player's. Else 0 with the level's
        // plot lines from data/server/battle_stories.json ({"<level id>": [{time, monster_id, desc,
        // audio}]}: time 0 before the fight, 1 after a win; monster_id 0 the player, else a monster
        // of the level), the battle kept in battle_begun for its result.
        [Command("4,491")]
        Reply BeginBattle(Dictionary<string, object> req)
        {
            if (req.TryGetValue("type_battle", out object t) && Convert.ToInt64(t) == 17) return GuildBattleBegin(req);
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["level_id"].ToString(), type = req["type_battle"].ToString(), mode = req["envir_type"].ToString();
            int result = 0;
            if (type == "1")
            {
                List<object> chapterLevels = (List<object>)ReadTable("chapter_level.json")[req["chapter_id"].ToString()];
                bool isMax = chapterLevels[chapterLevels.Count - 1].ToString() == id;
                int maxBattles = Convert.ToInt32(((Dictionary<string, object>)ReadTable("config.json")[isMax ? "bossBattleCount" : "battle_num"])["param1"]);
                object state;
                ((Dictionary<string, object>)player["fight_states"]).TryGetValue(StateKey(id, mode, type), out state);
                if (Convert.ToInt64(player["liangcao"]) < Convert.ToInt64(req["liangcao_expend"])) result = 1001;
                else if (state != null && Convert.ToInt32(((List<object>)state)[4]) >= maxBattles) result = 1002;
            }
            else if (type == "6")
            {
                if (CopiesLeft(player) <= 0) result = 1002;
            }
            else if (type == "8" || type == "14")
            {
                if (EndlessMode(player) != (type == "8" ? "1" : "2")) result = 1000;
                else if (type == "8" && Convert.ToInt64(player["endless_life"]) <= 0) result = 1002;
            }
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", result } };
            if (result == 0)
            {
                player["battle_begun"] = new Dictionary<string, object> { { "level_id", Convert.ToInt64(id) }, { "envir_type", Convert.ToInt64(mode) }, { "type_battle", Convert.ToInt64(type) } };
                Save(player);
                Dictionary<string, object> stories = (Dictionary<string, object>)ReadData("battle_stories.json");
                if (stories.TryGetValue(id, out object lines)) body["stories"] = lines;
            }
            return new Reply { Body = body };
        }

        // 4,480: a level's info (level_id; battle_type 2 a copy's level, its row in copy.json, else in
        // levels.json): the exp and soul its win gives (hangup_exp, hangup_soul, as 4,410 gives them),
        // its story (describe, in the "<story>#<tip>" form, without a tip: the dialog states the sweep's
        // rule itself), the hang-up's text as the patrol's (t_lv_open.json 31) and the price of a reset
        // of its battles (config chongzhiRefresh); no card, debris, tip bag or random drop.
        [Command("4,480")]
        Reply LevelInfo(Dictionary<string, object> req)
        {
            bool copy = req["battle_type"].ToString() == "2";
            Dictionary<string, object> level = (Dictionary<string, object>)ReadTable(copy ? "copy.json" : "levels.json")[req["level_id"].ToString()];
            return new Reply { Body = new Dictionary<string, object>
            {
                { "refresh_cast", long.Parse(Config(ReadTable("config.json"), "chongzhiRefresh")) },
                { "debris_id_var", "" }, { "debris_num_var", "" }, { "card_id", 0 }, { "explore_des", ((Dictionary<string, object>)ReadTable("t_lv_open.json")["31"])["detail"] },
                { "level_story", level["describe"] + "#" }, { "event_image", "" },
                { "tongqian", 0 }, { "exp", level["hangup_exp"] }, { "yuanbao", 0 }, { "soul", level["hangup_soul"] }, { "baoshi", 0 },
                { "debris_id", 0 }, { "debris_num", 0 }, { "jinnang_id", 0 }, { "jinnang_num", 0 }, { "random_awards", new Dictionary<string, object> { { "s_awards_yl", "" } } },
            } };
        }

        // The key of a level's row in fight_states: the level id for a normal level, "<id>_2" for
        // its elite mode, "copy_<id>" for a copy's level.
        static string StateKey(string id, string mode, string type)
        {
            if (type == "6") return "copy_" + id;
            return mode == "2" ? id + "_2" : id;
        }

        // The mode of a level's battle environment: its place in the level's row of level_envirs.json
        // (1 normal, 2 elite).
        string EnvirMode(string id, string envir)
        {
            List<object> envirs = (List<object>)ReadTable("level_envirs.json")[id];
            return envirs.FindIndex(e => e.ToString() == envir) == 1 ? "2" : "1";
        }

        // The mode (envir_type) the player's last begun battle of this level was fought in.
        static string BegunMode(Dictionary<string, object> player, string id)
        {
            if (!player.TryGetValue("battle_begun", out object b)) return "1";
            Dictionary<string, object> begun = (Dictionary<string, object>)b;
            return begun["level_id"].ToString() == id ? begun["envir_type"].ToString() : "1";
        }

        // A level's first win gives its first-clear awards (data/server/first_clear.json, by
        // fight_states key: {"awards": "type,id,num,...", "desc": text}), once; kept in first_clears.
        // The awards in the reply's else_awards form, with param the s_Param "<key>;<desc>".
        string FirstClear(Dictionary<string, object> player, string key, out string param)
        {
            param = "";
            Dictionary<string, object> table = (Dictionary<string, object>)ReadData("first_clear.json");
            if (!player.ContainsKey("first_clears")) player["first_clears"] = new List<object>();
            List<object> done = (List<object>)player["first_clears"];
            if (!table.TryGetValue(key, out object r) || done.Contains(key)) return "";
            Dictionary<string, object> row = (Dictionary<string, object>)r;
            done.Add(key);
            Give(player, "new#" + row["awards"]);
            param = key + ";" + row["desc"];
            return "[\"new#" + row["awards"] + "\"]";
        }
    }
}
