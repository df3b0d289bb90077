// Stand-in for the game server's players: a rename (2,230), another player's info (7,717) and a spar with a ranked player (4,493 and its result).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // 2,230: type 1 shows the free renames left ("countFree") and the cost of one after them
        // ("expendResource"), data/server/rename.json; type 2 renames the player to "nick_name",
        // free while free ones are left, else paid, kept in his record ("renames" counts them).
        // errmsg: an empty name, a name another player has, a cost the player cannot pay.
        [Command("2,230")]
        Reply Rename(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> rename = (Dictionary<string, object>)ReadData("rename.json");
            string[] cost = rename["cost"].ToString().Split(',');
            long renames = NumOf(player, "renames");
            long free = Math.Max(0, Convert.ToInt64(rename["free"]) - renames);
            Dictionary<string, object> body = new Dictionary<string, object> { { "errmsg", string.Empty } };
            if (req["type"].ToString() == "2")
            {
                string nickName = req["nick_name"].ToString().Trim();
                string costField = NumberFields[cost[0]];
                if (nickName.Length == 0) body["errmsg"] = rename["empty_name"];
                else if (Store.NickNameUsed(nickName)) body["errmsg"] = rename["name_used"];
                else if (free == 0 && Convert.ToInt64(player[costField]) < Convert.ToInt64(cost[2])) body["errmsg"] = rename["cannot_pay"];
                else
                {
                    if (free == 0) player[costField] = Convert.ToInt64(player[costField]) - Convert.ToInt64(cost[2]);
                    else free--;
                    player["nick_name"] = nickName;
                    player["renames"] = renames + 1;
                    Save(player);
                }
                body["nickname"] = player["nick_name"];
            }
            body["countFree"] = free;
            body["expendResource"] = rename["cost"];
            return new Reply { Body = body };
        }

        // 7,717: the stored record of player "search_player_id" as the other-player parser reads
        // it: his 13 role fields, his current group and its cards as other players are shown them
        // (the arena's GroupString and OtherCards), no equipment.
        [Command("7,717")]
        Reply OtherPlayer(Dictionary<string, object> req)
        {
            Dictionary<string, object> other = Store.GetPlayer(Convert.ToInt64(req["search_player_id"]));
            if (other == null) return null;
            string role = string.Join(",", other["player_id"], other["face_id"], other["nick_name"].ToString().Replace(",", " "), other["vip"], other["lv"],
                other["fight_capacity"], other["protected_time"], 0, string.Empty, string.Empty, 0, 0, 0);
            KeyValuePair<string, List<object>> group = new KeyValuePair<string, List<object>>();
            foreach (KeyValuePair<string, object> g in (Dictionary<string, object>)other["groups"])
            {
                List<object> row = (List<object>)((Dictionary<string, object>)g.Value)["cards"];
                if (Convert.ToInt64(row[0]) == 1) group = new KeyValuePair<string, List<object>>(g.Key, row);
            }
            List<long> pcIds = group.Value == null ? new List<long>() : GroupPcIds(group.Value).Concat(DeputyPcIds(group.Value)).ToList();
            return new Reply { Body = new Dictionary<string, object> { { "enemy_id", other["player_id"] }, { "is_simple", 0 }, { "other_players", role },
                { "other_cards", string.Join("#", OtherCards(other, pcIds)) }, { "other_groups", group.Value == null ? string.Empty : GroupString(other, group) },
                { "other_equipment", new Dictionary<string, object>() } } };
        }

        // 4,493 type 9: a spar with ranked player "enemy_player_id", counted in the player's
        // qc_count (config qc_count a day); result 1001 when there is no such other player or no
        // spar is left. Type 10, a challenge in the old arena, is Jingji.cs's.
        [Command("4,493")]
        Reply Spar(Dictionary<string, object> req)
        {
            if (req["type"].ToString() == "10") return JingjiChallenge(req);
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> enemy = Store.GetPlayer(Convert.ToInt64(req["enemy_player_id"]));
            int max = Convert.ToInt32(((Dictionary<string, object>)ReadTable("config.json")["qc_count"])["param1"]);
            if (enemy == null || enemy["player_id"].ToString() == player["player_id"].ToString() || Convert.ToInt64(player["qc_count"]) >= max)
            {
                return new Reply { Body = new Dictionary<string, object> { { "result", 1001 } } };
            }
            player["qc_count"] = Convert.ToInt64(player["qc_count"]) + 1;
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result", 0 } } };
        }

        // 4,410 of a spar (type_battle 9): no level's battle, nothing won; the outcome kept as the
        // player's last spar against "enemy_player_id".
        Reply SparResult(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            bool victory = req["is_victory"].ToString() == "1";
            player["last_spar"] = new Dictionary<string, object> { { "enemy_player_id", req["enemy_player_id"] }, { "is_victory", victory ? 1L : 0L } };
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "is_victory", victory ? 1 : 0 },
                { "is_open_yyhl", 0 }, { "is_open_nhlx", 0 }, { "s_awards", "" }, { "caidan_awards", "" } } };
        }
    }
}
