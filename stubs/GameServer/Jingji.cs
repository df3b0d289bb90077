// Stand-in for the game server's old arena (the ring, Jingji): the ranks with the rivals' guard lineups, a challenge and its result, the exchange.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // The ranks' rank_type (RankTypeName.jingji) and the ring's line of t_lv_open.json.
        const int JingjiRankType = 20;
        const string JingjiOpen = "29";

        static readonly object JingjiLock = new object();

        Dictionary<string, object> JingjiData()
        {
            return (Dictionary<string, object>)ReadData("jingji.json");
        }

        // The awards of the first tier ({to, awards}) that reaches the rank.
        static string JingjiTier(Dictionary<string, object> data, string key, long rank)
        {
            return ((List<object>)data[key]).Cast<Dictionary<string, object>>().First(t => rank <= Num(t, "to"))["awards"].ToString();
        }

        // Every stored player at the ring's level, by rank ("jingji_rank" of his record): one who
        // has none yet takes the next after the last, his best rank so far ("jingji_best").
        List<Dictionary<string, object>> JingjiRanked()
        {
            long lv = NumOf((Dictionary<string, object>)ReadTable("t_lv_open.json")[JingjiOpen], "lv");
            List<Dictionary<string, object>> players = Store.Players().Where(p => NumOf(p, "lv") >= lv).ToList();
            long last = players.Max(p => (long?)NumOf(p, "jingji_rank")) ?? 0;
            foreach (Dictionary<string, object> p in players.Where(p => NumOf(p, "jingji_rank") == 0))
            {
                p["jingji_rank"] = p["jingji_best"] = ++last;
                Save(p);
            }
            return players.OrderBy(p => NumOf(p, "jingji_rank")).ToList();
        }

        // The player's guard lineup of the ring (leitaiNum), or his current group where that one has
        // no cards.
        static KeyValuePair<string, List<object>> JingjiGuard(Dictionary<string, object> player)
        {
            Dictionary<string, object> groups = (Dictionary<string, object>)player["groups"];
            string num = NumOf(player, "leitaiNum").ToString();
            if (groups.TryGetValue(num, out object g) && GroupPcIds((List<object>)((Dictionary<string, object>)g)["cards"]).Count > 0)
            {
                return new KeyValuePair<string, List<object>>(num, (List<object>)((Dictionary<string, object>)g)["cards"]);
            }
            KeyValuePair<string, object> current = groups.FirstOrDefault(kv => Convert.ToInt64(((List<object>)((Dictionary<string, object>)kv.Value)["cards"])[0]) == 1);
            return new KeyValuePair<string, List<object>>(current.Key, (List<object>)((Dictionary<string, object>)current.Value)["cards"]);
        }

        // 7,710 rank_type 20: every ranked player by his player id: the rank ("v"), the day's awards
        // of the rank and what a win there gives as the player's new best rank ("best_lv_award",
        // none where it is no better than his best); the players with their guard lineups as
        // OtherPlayerHelper.GetOtherRoles reads them.
        Reply JingjiRank(Dictionary<string, object> me)
        {
            Dictionary<string, object> data = JingjiData();
            Dictionary<string, object> rank = new Dictionary<string, object>();
            List<string> roles = new List<string>(), cards = new List<string>(), groups = new List<string>();
            lock (JingjiLock)
            {
                foreach (Dictionary<string, object> p in JingjiRanked())
                {
                    long v = NumOf(p, "jingji_rank");
                    rank[p["player_id"].ToString()] = new Dictionary<string, object>
                    {
                        { "v", v }, { "awards", JingjiTier(data, "rank_awards", v) },
                        { "best_lv_award", v >= NumOf(me, "jingji_best") ? string.Empty : JingjiTier(data, "best_awards", v) },
                    };
                    roles.Add(string.Join(",", p["player_id"], p["face_id"], p["nick_name"].ToString().Replace(",", " "), p["vip"], p["lv"], p["fight_capacity"], 0, 0, "", "", 0, 0, 0));
                    KeyValuePair<string, List<object>> guard = JingjiGuard(p);
                    cards.AddRange(OtherCards(p, GroupPcIds(guard.Value).Concat(DeputyPcIds(guard.Value)).ToList()));
                    groups.Add(GroupString(p, guard));
                }
            }
            return new Reply { Body = new Dictionary<string, object>
            {
                { "max_rank_show", data["max_rank_show"] }, { "rank", rank }, { "is_simple", "0" }, { "other_players", string.Join(",", roles) },
                { "other_cards", string.Join("#", cards) }, { "other_groups", string.Join("#", groups) }, { "other_equipment", new Dictionary<string, object>() },
            } };
        }

        // 4,493 type 10: a challenge of ranked rival "enemy_player_id", counted in the player's
        // jingjiCount (config jingjiCount a day). result 1001 when the player is below the ring's
        // level, there is no such rival or no challenge is left; 1004 when the rival ranks more than
        // config jingjiRank places above the player.
        Reply JingjiChallenge(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> config = ReadTable("config.json");
            long max = long.Parse(Config(config, "jingjiCount")), reach = long.Parse(Config(config, "jingjiRank"));
            long result = 0;
            lock (JingjiLock)
            {
                List<Dictionary<string, object>> ranked = JingjiRanked();
                Dictionary<string, object> me = ranked.Find(p => Num(p, "player_id") == Num(player, "player_id"));
                Dictionary<string, object> enemy = ranked.Find(p => Num(p, "player_id") == Convert.ToInt64(req["enemy_player_id"]));
                if (me == null || enemy == null || enemy == me || NumOf(player, "jingjiCount") >= max) result = 1001;
                else if (Num(enemy, "jingji_rank") < Num(me, "jingji_rank") - reach) result = 1004;
                else
                {
                    player["jingjiCount"] = NumOf(player, "jingjiCount") + 1;
                    player["jingji_enemy"] = enemy["player_id"];
                    Save(player);
                }
            }
            return new Reply { Body = new Dictionary<string, object> { { "result", result } } };
        }

        // 4,410 of a challenge (type_battle 10) of the rival the player challenged last: a win over
        // a better ranked rival swaps their ranks (a new best rank gives its best award); a win
        // gives win_awards, a loss lose_awards.
        Reply JingjiResult(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = JingjiData();
            bool victory = req["is_victory"].ToString() == "1";
            string awards = string.Empty;
            lock (JingjiLock)
            {
                Dictionary<string, object> enemy = Store.GetPlayer(Convert.ToInt64(req["enemy_player_id"]));
                if (enemy != null && NumOf(player, "jingji_enemy") == Num(enemy, "player_id"))
                {
                    player.Remove("jingji_enemy");
                    awards = data[victory ? "win_awards" : "lose_awards"].ToString();
                    long mine = NumOf(player, "jingji_rank"), theirs = NumOf(enemy, "jingji_rank");
                    if (victory && theirs < mine)
                    {
                        player["jingji_rank"] = theirs;
                        enemy["jingji_rank"] = mine;
                        if (theirs < NumOf(player, "jingji_best"))
                        {
                            player["jingji_best"] = theirs;
                            awards += "," + JingjiTier(data, "best_awards", theirs);
                        }
                        Save(enemy);
                    }
                    Give(player, "new#" + awards);
                    if (victory) CountTask(player, "win");
                    Save(player);
                }
            }
            return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "is_victory", victory ? 1 : 0 },
                { "is_open_yyhl", 0 }, { "is_open_nhlx", 0 }, { "s_awards", awards.Length > 0 ? "[\"new#" + awards + "\"]" : "" }, { "caidan_awards", "" } } };
        }

        // 2,200,1051: the ring's exchange of data/server/jingji.json ("1,0" shows, "2,0" refreshes
        // for refresh_cost, "3,<goods id>" exchanges goods [award type, id, count, price] for its
        // price in reputation (10)); exchanged goods stay marked (jingji_got) until a refresh, the
        // refreshes counted in jingji_refresh_count. goods by place: [goods id, award type, id,
        // count, price, exchanged]. resultMessage 0 shown, 1 no refreshes left, 2 the refresh
        // cannot be paid, 3 exchanged, 4 too little reputation, 5 exchanged already or no such goods.
        [Command("2,200,1051")]
        Reply JingjiExchange(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> shop = (Dictionary<string, object>)JingjiData()["shop"];
            Dictionary<string, object> goods = (Dictionary<string, object>)shop["goods"];
            List<object> got = ListOf(player, "jingji_got");
            string[] param = req["with_param"].ToString().Split(',');
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMessage", 0 } };
            List<object> row = param[0] == "3" && goods.TryGetValue(param[1], out object r) ? (List<object>)r : null;
            if (param[0] == "2")
            {
                if (NumOf(player, "jingji_refresh_count") >= Num(shop, "refresh_count")) body["resultMessage"] = 1;
                else if (!PayAll(player, shop["refresh_cost"].ToString())) body["resultMessage"] = 2;
                else
                {
                    got.Clear();
                    player["jingji_refresh_count"] = NumOf(player, "jingji_refresh_count") + 1;
                }
            }
            else if (param[0] == "3")
            {
                if (row == null || got.Contains(param[1])) body["resultMessage"] = 5;
                else if (!PayAll(player, "10,0," + row[3])) body["resultMessage"] = 4;
                else
                {
                    string award = row[0] + "," + row[1] + "," + row[2];
                    Give(player, "new#" + award);
                    got.Add(param[1]);
                    body["resultMessage"] = 3;
                    body["s_awards"] = "[\"new#" + award + "\"]";
                }
            }
            Save(player);
            Dictionary<string, object> list = new Dictionary<string, object>();
            int place = 1;
            foreach (KeyValuePair<string, object> kv in goods)
            {
                List<object> g = (List<object>)kv.Value;
                list[(place++).ToString()] = new List<object> { Convert.ToInt64(kv.Key), g[0], g[1], g[2], g[3], got.Contains(kv.Key) ? 1 : 0 };
            }
            body["goods"] = list;
            body["refresh_cost_type"] = shop["refresh_cost_type"];
            body["refresh_price"] = Convert.ToInt64(shop["refresh_cost"].ToString().Split(',')[2]);
            body["player_info"] = PlayerInfoJson(player);
            return new Reply { Body = body };
        }
    }
}
