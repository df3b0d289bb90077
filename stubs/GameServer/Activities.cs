// Stand-in for the activity server: the activity screen's list, details and actions (2,240 and 2,241) of data/server/activities.json, and its built-in tabs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // Today in the server's time, the key of once-a-day claims.
        static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        static long UnixTime(string date)
        {
            return new DateTimeOffset(DateTime.Parse(date)).ToUnixTimeSeconds();
        }

        static bool InTime(Dictionary<string, object> activity)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return now >= UnixTime(activity["begin_time"].ToString()) && now <= UnixTime(activity["end_time"].ToString());
        }

        // The player's own record of one activity ("activities": {"<id>": {...}}), made empty the first time.
        static Dictionary<string, object> ActivityState(Dictionary<string, object> player, string id)
        {
            if (!player.ContainsKey("activities")) player["activities"] = new Dictionary<string, object>();
            Dictionary<string, object> all = (Dictionary<string, object>)player["activities"];
            if (!all.ContainsKey(id)) all[id] = new Dictionary<string, object>();
            return (Dictionary<string, object>)all[id];
        }

        // A colour egg of a colour-egg activity hidden in a level of a mode (its "num"), found when the
        // level is won or swept while some are left: its award given, counted in the activity's
        // "eggs"; the caidan_awards that 4,410 and the sweep send ("" when none is found).
        string FindEgg(Dictionary<string, object> player, string level, string mode)
        {
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)ReadData("activities.json"))
            {
                Dictionary<string, object> activity = (Dictionary<string, object>)kv.Value;
                if (activity["activity_type"].ToString() != "2" || !InTime(activity) || !((Dictionary<string, object>)activity["eggs"]).TryGetValue(level, out object e)) continue;
                Dictionary<string, object> egg = (Dictionary<string, object>)e;
                Dictionary<string, object> state = ActivityState(player, kv.Key);
                if (!state.ContainsKey("eggs")) state["eggs"] = new Dictionary<string, object>();
                Dictionary<string, object> found = (Dictionary<string, object>)state["eggs"];
                if (egg["num"].ToString() != mode || NumOf(found, level) >= NumOf(egg, "award_num")) continue;
                found[level] = NumOf(found, level) + 1;
                Give(player, egg["award"].ToString());
                return "[\"" + egg["award"] + "\"]";
            }
            return "";
        }

        // Gives "type,id,num,..." awards (Give) and returns them as the client's s_awards: the
        // cards made are sent as their strings after a second '#', as a tavern draw sends them.
        string Award(Dictionary<string, object> player, string awards)
        {
            List<object> cards = (List<object>)player["cards"];
            int before = cards.Count;
            Give(player, "new#" + awards);
            string[] items = awards.Split(',');
            List<string> others = new List<string>();
            for (int i = 0; i + 2 < items.Length; i += 3)
            {
                if (items[i] != "4") others.Add(items[i] + "," + items[i + 1] + "," + items[i + 2]);
            }
            string made = string.Join(";", cards.Skip(before));
            return "[\"new#" + string.Join(",", others) + (made.Length > 0 ? "#" + made : "") + "\"]";
        }

        // 2,240: activity_id 0 lists the activities of data/server/activities.json (ActivityALL);
        // another id gives that activity's detail for this player (ActivityDetail).
        [Command("2,240")]
        Reply Activity(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> activities = (Dictionary<string, object>)ReadData("activities.json");
            string id = req["activity_id"].ToString();
            if (id == "0")
            {
                Dictionary<string, object> all = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in activities)
                {
                    Dictionary<string, object> a = (Dictionary<string, object>)kv.Value;
                    all[kv.Key] = new Dictionary<string, object> { { "id", Convert.ToInt64(kv.Key) }, { "activity_type", a["activity_type"] },
                        { "activity_name", a["activity_name"] }, { "activity_icon", a["activity_icon"] }, { "begin_time", UnixTime(a["begin_time"].ToString()) },
                        { "end_time", UnixTime(a["end_time"].ToString()) }, { "params", a["params"] }, { "is_red", CanClaim(player, kv.Key, a) ? 1 : 0 }, { "order_id", a["order_id"] } };
                }
                return new Reply { Body = new Dictionary<string, object> { { "ActivityALL", all } } };
            }
            if (!activities.TryGetValue(id, out object o)) return new Reply { Body = new Dictionary<string, object> { { "ActivityDetail", "" } } };
            return new Reply { Body = new Dictionary<string, object> { { "ActivityDetail", Detail(player, id, (Dictionary<string, object>)o) } } };
        }

        // Whether the player has something to claim in the activity (the tab's red point).
        bool CanClaim(Dictionary<string, object> player, string id, Dictionary<string, object> activity)
        {
            Dictionary<string, object> state = ActivityState(player, id);
            switch (activity["activity_type"].ToString())
            {
                case "1":
                    return state.GetValueOrDefault("day")?.ToString() != Today() && ListOf(state, "signed").Count < ((Dictionary<string, object>)activity["boxes"]).Count;
                case "6":
                    return ((Dictionary<string, object>)activity["tiers"]).Any(t => NumOf(player, "total_recharge_num") >= NumOf((Dictionary<string, object>)t.Value, "need") && !ListOf(state, "got").Contains(t.Key));
                case "10":
                    return HasRechargedForGift(player, activity) && !state.ContainsKey("got");
                case "12":
                    return state.GetValueOrDefault("free_day")?.ToString() != Today();
            }
            return false;
        }

        static bool HasRechargedForGift(Dictionary<string, object> player, Dictionary<string, object> activity)
        {
            return ((Dictionary<string, object>)activity["gifts"]).Values.All(g => NumOf(player, "total_recharge_num") >= NumOf((Dictionary<string, object>)g, "need_recharge"));
        }

        // The Activity_player and Activity_award of an activity, by its type, as ActivityScene reads them.
        Dictionary<string, object> Detail(Dictionary<string, object> player, string id, Dictionary<string, object> activity)
        {
            Dictionary<string, object> state = ActivityState(player, id);
            Dictionary<string, object> own = new Dictionary<string, object> { { "content", activity["content"] } };
            Dictionary<string, object> rows = new Dictionary<string, object>();
            Dictionary<string, object> levels = ReadTable("levels.json");
            Dictionary<string, object> fights = (Dictionary<string, object>)player["fight_states"];
            switch (activity["activity_type"].ToString())
            {
                case "1":
                    own["get_award_ids"] = string.Join(";", ListOf(state, "signed"));
                    own["is_get_today"] = state.GetValueOrDefault("day")?.ToString() == Today() ? 1 : 2;
                    foreach (KeyValuePair<string, object> box in (Dictionary<string, object>)activity["boxes"]) rows[box.Key] = new Dictionary<string, object> { { "award", box.Value } };
                    break;
                case "2":
                    foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)activity["eggs"])
                    {
                        Dictionary<string, object> egg = (Dictionary<string, object>)kv.Value;
                        long opened = state.TryGetValue("eggs", out object e) ? NumOf((Dictionary<string, object>)e, kv.Key) : 0;
                        rows[kv.Key] = new Dictionary<string, object> { { "num", egg["num"] }, { "level_name", ((Dictionary<string, object>)levels[kv.Key])["name"] },
                            { "chapter_id", egg["chapter_id"] }, { "level_id", Convert.ToInt64(kv.Key) }, { "award_level", egg["award_level"] }, { "award_path", egg["award_path"] },
                            { "left_num", NumOf(egg, "award_num") - opened }, { "award_num", egg["award_num"] } };
                    }
                    break;
                case "4":
                    // A level counts as passed once the player's stored fights (4,410) hold a win of it in that mode.
                    foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)activity["levels"])
                    {
                        Dictionary<string, object> row = (Dictionary<string, object>)kv.Value;
                        string level = row["level_id"].ToString();
                        bool passed = fights.TryGetValue(StateKey(level, row["num"].ToString(), "1"), out object f) && ((List<object>)f)[5].ToString() == "1" && ((List<object>)f)[1].ToString() == row["num"].ToString();
                        rows[kv.Key] = new Dictionary<string, object> { { "award_id", Convert.ToInt64(kv.Key) }, { "num", row["num"] }, { "level_name", ((Dictionary<string, object>)levels[level])["name"] },
                            { "chapter_id", row["chapter_id"] }, { "level_id", row["level_id"] }, { "award_path", row["award_path"] }, { "is_get", passed ? 1 : 0 }, { "award", row["award"] } };
                    }
                    break;
                case "6":
                    int order = 1;
                    foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)activity["tiers"])
                    {
                        Dictionary<string, object> tier = (Dictionary<string, object>)kv.Value;
                        int isGet = ListOf(state, "got").Contains(kv.Key) ? 2 : NumOf(player, "total_recharge_num") >= NumOf(tier, "need") ? 1 : 0;
                        rows[kv.Key] = new Dictionary<string, object> { { "award_id", Convert.ToInt64(kv.Key) }, { "award", tier["award"] }, { "need_charge_yuanbao", tier["need"] },
                            { "charge_yuanbao_num", NumOf(player, "total_recharge_num") }, { "is_get", isGet }, { "order_num", order++ } };
                    }
                    break;
                case "7":
                    rows[activity["kabao_id"].ToString()] = new Dictionary<string, object> { { "kabao_id", activity["kabao_id"] }, { "award_card", activity["award_card"] },
                        { "dan_cost", activity["dan_cost"] }, { "shi_cost", activity["shi_cost"] }, { "is_get_over", 0 }, { "source_path_1", activity["source_path_1"] },
                        { "source_path_2", activity["source_path_2"] }, { "source_path_3", activity["source_path_3"] }, { "need_shilian_count", CardBagLeft(state, activity) } };
                    break;
                case "10":
                    own["helpInfo"] = activity["helpInfo"];
                    own["hasRechrge"] = HasRechargedForGift(player, activity) ? 1 : 0;
                    own["hasGetAwards"] = state.ContainsKey("got") ? 1 : 0;
                    foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)activity["gifts"])
                    {
                        Dictionary<string, object> gift = (Dictionary<string, object>)kv.Value;
                        rows[kv.Key] = new Dictionary<string, object> { { "award_yl", gift["award"] }, { "title", gift["title"] },
                            { "curr_recharge", NumOf(player, "total_recharge_num") }, { "need_recharge", gift["need_recharge"] } };
                    }
                    break;
                case "12":
                    foreach (string key in new[] { "b_awards", "cost", "get_jifen", "open_b_count_temp" }) own[key] = activity[key];
                    own["reset_time"] = state.GetValueOrDefault("free_day")?.ToString() == Today() ? (long)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds : 0;
                    own["get_count"] = NumOf(state, "count");
                    rows = DrawRanks(player, id, activity);
                    break;
            }
            return new Dictionary<string, object> { { "Activity_player", own }, { "Activity_award", rows } };
        }

        // Openings of the card bag left until its shown card comes.
        static long CardBagLeft(Dictionary<string, object> state, Dictionary<string, object> activity)
        {
            long every = NumOf(activity, "every");
            return every - NumOf(state, "count") % every;
        }

        static long Points(Dictionary<string, object> player, string id)
        {
            return player.TryGetValue("activities", out object all) && ((Dictionary<string, object>)all).TryGetValue(id, out object state) ? NumOf((Dictionary<string, object>)state, "jifen") : 0;
        }

        // The lucky draw's ranking: every player with points, best first, and the asker's own row
        // (rank 0 without points); the first three ranks win rank_awards.
        Dictionary<string, object> DrawRanks(Dictionary<string, object> me, string id, Dictionary<string, object> activity)
        {
            List<Dictionary<string, object>> players = Store.Players().Where(p => Points(p, id) > 0).ToList();
            players.Sort((a, b) => Points(b, id).CompareTo(Points(a, id)));
            if (!players.Any(p => p["player_id"].ToString() == me["player_id"].ToString())) players.Add(me);
            Dictionary<string, object> awards = (Dictionary<string, object>)activity["rank_awards"];
            Dictionary<string, object> rows = new Dictionary<string, object>();
            for (int i = 0; i < players.Count; i++)
            {
                long jifen = Points(players[i], id);
                int rank = jifen > 0 ? i + 1 : 0;
                rows[(i + 1).ToString()] = new Dictionary<string, object> { { "player_id", players[i]["player_id"] }, { "rank", rank }, { "player_name", players[i]["nick_name"] },
                    { "jifen", jifen }, { "award", awards.GetValueOrDefault(rank.ToString()) ?? "" } };
            }
            return rows;
        }

        // 2,241: an activity's action with its "param". resultMsg 0 done, 1 not in the activity's
        // time, 2 nothing left, 3 signed today, 4 claimed already, 5 not reached or too little
        // gold (9 for the card bag). Sign-in box: a random box not yet opened, once a day
        // (out_params its day). Recharge bonus: tier "param". Card bag: "bag;1" one opening,
        // "bag;3" ten, the shown card every tenth (out_else_awards). Super-value gift: the whole
        // gift once. Lucky draw: "1;rank" the day's free opening, "0;rank" paid.
        [Command("2,241")]
        Reply ActivityAction(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["activity_id"].ToString();
            string param = req["param"].ToString();
            Dictionary<string, object> activities = (Dictionary<string, object>)ReadData("activities.json");
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 0 } };
            if (!activities.TryGetValue(id, out object o) || !InTime((Dictionary<string, object>)o))
            {
                body["resultMsg"] = 1;
                return new Reply { Body = body };
            }
            Dictionary<string, object> activity = (Dictionary<string, object>)o;
            Dictionary<string, object> state = ActivityState(player, id);
            string type = activity["activity_type"].ToString();
            if (type == "1")
            {
                List<object> signed = ListOf(state, "signed");
                List<string> left = ((Dictionary<string, object>)activity["boxes"]).Keys.Where(k => !signed.Contains(k)).ToList();
                if (left.Count == 0) body["resultMsg"] = 2;
                else if (state.GetValueOrDefault("day")?.ToString() == Today()) body["resultMsg"] = 3;
                else
                {
                    string box = left[Random.Shared.Next(left.Count)];
                    signed.Add(box);
                    state["day"] = Today();
                    body["out_params"] = box;
                    body["s_awards"] = Award(player, ((Dictionary<string, object>)activity["boxes"])[box].ToString());
                }
            }
            else if (type == "6")
            {
                Dictionary<string, object> tiers = (Dictionary<string, object>)activity["tiers"];
                if (ListOf(state, "got").Contains(param)) body["resultMsg"] = 4;
                else if (!tiers.TryGetValue(param, out object t) || NumOf(player, "total_recharge_num") < NumOf((Dictionary<string, object>)t, "need")) body["resultMsg"] = 5;
                else
                {
                    ListOf(state, "got").Add(param);
                    body["s_awards"] = Award(player, ((Dictionary<string, object>)t)["award"].ToString());
                }
            }
            else if (type == "7")
            {
                string[] p = param.Split(';');
                int times = p[1] == "3" ? 10 : 1;
                string cost = activity[times == 10 ? "shi_cost" : "dan_cost"].ToString();
                if (!PayAll(player, cost)) body["resultMsg"] = 9;
                else
                {
                    List<object> pool = (List<object>)activity["cards"];
                    List<string> drawn = new List<string>();
                    for (int i = 0; i < times; i++) drawn.Add("4," + pool[Random.Shared.Next(pool.Count)] + ",1");
                    long count = NumOf(state, "count");
                    state["count"] = count + times;
                    // The shown card comes with the opening that reaches the next tenth.
                    body["out_else_awards"] = (count + times) / NumOf(activity, "every") > count / NumOf(activity, "every") ? Award(player, activity["award_card"].ToString()) : "";
                    body["s_awards"] = Award(player, string.Join(",", drawn));
                    body["s_subawards"] = cost;
                    body["out_params"] = p[0] + ";" + CardBagLeft(state, activity);
                    body["s_awards_yl"] = activity["award_card"];
                }
            }
            else if (type == "10")
            {
                if (state.ContainsKey("got")) body["resultMsg"] = 4;
                else if (!HasRechargedForGift(player, activity)) body["resultMsg"] = 5;
                else
                {
                    state["got"] = 1L;
                    body["s_awards"] = Award(player, string.Join(",", ((Dictionary<string, object>)activity["gifts"]).Values.Select(g => ((Dictionary<string, object>)g)["award"])));
                }
            }
            else if (type == "12")
            {
                bool free = param.Split(';')[0] == "1";
                if (free && state.GetValueOrDefault("free_day")?.ToString() == Today()) body["resultMsg"] = 2;
                else if (!free && !PayAll(player, activity["cost"].ToString())) body["resultMsg"] = 5;
                else
                {
                    if (free) state["free_day"] = Today();
                    else body["s_subawards"] = activity["cost"];
                    string[] pool = activity["b_awards"].ToString().Split(',');
                    int pick = Random.Shared.Next(pool.Length / 3) * 3;
                    body["s_awards"] = Award(player, pool[pick] + "," + pool[pick + 1] + "," + pool[pick + 2]);
                    state["jifen"] = NumOf(state, "jifen") + NumOf(activity, "get_jifen");
                    state["count"] = NumOf(state, "count") + 1;
                    body["out_else_awards"] = "";
                    if (NumOf(state, "count") >= NumOf(activity, "open_b_count_temp"))
                    {
                        state["count"] = 0L;
                        body["out_else_awards"] = Award(player, activity["card"].ToString());
                    }
                }
            }
            else body["resultMsg"] = 2;
            if (body["resultMsg"].ToString() == "0") Save(player);
            return new Reply { Body = body };
        }
        // 5,590: the first recharge's award, the row of first_recharge_reward.json, once the
        // player has recharged (first_recharge_num) and only once (first_recharge_record).
        [Command("5,590")]
        Reply FirstRechargeAward(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            if (NumOf(player, "first_recharge_num") <= 0 || NumOf(player, "first_recharge_record") == 1) return new Reply { Body = new Dictionary<string, object> { { "resultMsg", 1 } } };
            Dictionary<string, object> row = (Dictionary<string, object>)ReadTable("first_recharge_reward.json").Values.First();
            List<string> awards = new List<string>();
            foreach (string[] kind in new[] { new[] { "tongqian", "1" }, new[] { "soul", "2" }, new[] { "yuanbao", "3" }, new[] { "liangcao", "6" } })
            {
                if (NumOf(row, kind[0]) != 0) awards.Add(kind[1] + ",0," + row[kind[0]]);
            }
            if (NumOf(row, "debris_id") != 0 && NumOf(row, "debris_num") != 0) awards.Add("9," + row["debris_id"] + "," + row["debris_num"]);
            if (NumOf(row, "card_id") != 0) awards.Add("4," + row["card_id"] + ",1");
            player["first_recharge_record"] = 1L;
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 0 }, { "s_awards", Award(player, string.Join(",", awards)) } };
            Save(player);
            return new Reply { Body = body };
        }

        // 2,200 req_type 1081: the cumulative recharge's steps of data/server/cumulative_recharge.json
        // ({"<package>": {"level": gold recharged, "awards": "type,id,num,..."}}), with the packages
        // the player claimed (recharge_gained).
        [Command("2,200,1081")]
        Reply CumulativeRecharge(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> steps = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)ReadData("cumulative_recharge.json"))
            {
                Dictionary<string, object> step = (Dictionary<string, object>)kv.Value;
                steps[kv.Key] = new List<object> { new Dictionary<string, object> { { "s_awards_yl", step["awards"] } }, step["level"] };
            }
            return new Reply { Body = new Dictionary<string, object> { { "out_s_awards", steps }, { "gained", string.Join(",", ListOf(player, "recharge_gained")) } } };
        }

        // 2,200 req_type 1082: package "with_param" claimed once the player's total recharge
        // reaches its level; resutltMsg 1 claimed, 0 not reached, 2 claimed before.
        [Command("2,200,1082")]
        Reply CumulativeRechargeAward(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["with_param"].ToString();
            Dictionary<string, object> steps = (Dictionary<string, object>)ReadData("cumulative_recharge.json");
            List<object> gained = ListOf(player, "recharge_gained");
            Dictionary<string, object> body = new Dictionary<string, object> { { "resutltMsg", 0 } };
            if (gained.Contains(id)) body["resutltMsg"] = 2;
            else if (steps.TryGetValue(id, out object s) && NumOf(player, "total_recharge_num") >= NumOf((Dictionary<string, object>)s, "level"))
            {
                gained.Add(id);
                body["resutltMsg"] = 1;
                body["s_awards"] = Award(player, ((Dictionary<string, object>)s)["awards"].ToString());
                Save(player);
            }
            return new Reply { Body = body };
        }

        // The send-provisions window (data/server/send_provisions.json "times": [["12:00", "14:00"], ...])
        // the server's clock is in, as "<day>#<window>", or null.
        static string ProvisionsWindow(Dictionary<string, object> content)
        {
            List<object> times = (List<object>)content["times"];
            for (int i = 0; i < times.Count; i++)
            {
                List<object> t = (List<object>)times[i];
                if (DateTime.Now.TimeOfDay >= TimeSpan.Parse(t[0].ToString()) && DateTime.Now.TimeOfDay < TimeSpan.Parse(t[1].ToString())) return Today() + "#" + i;
            }
            return null;
        }

        // The send-provisions state: msg 0 can receive, 1 received in this window, 2 outside the
        // windows, 3 the player's provisions are full.
        static int ProvisionsState(Dictionary<string, object> player, Dictionary<string, object> content)
        {
            string window = ProvisionsWindow(content);
            if (window == null) return 2;
            if (player.GetValueOrDefault("provisions_got")?.ToString() == window) return 1;
            return NumOf(player, "liangcao") >= NumOf(player, "liangcao_max") ? 3 : 0;
        }

        // 2,217: the send-provisions tab's text, amount and state.
        [Command("2,217")]
        Reply SendProvisions(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> content = (Dictionary<string, object>)ReadData("send_provisions.json");
            return new Reply { Body = new Dictionary<string, object> { { "activitymsg", content["activitymsg"] }, { "addliangcao", content["liangcao"] }, { "msg", ProvisionsState(player, content) } } };
        }

        // 2,215: the provisions of the current window, once; msg "" when given, else why not.
        [Command("2,215")]
        Reply ReceiveProvisions(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> content = (Dictionary<string, object>)ReadData("send_provisions.json");
            int state = ProvisionsState(player, content);
            if (state != 0) return new Reply { Body = new Dictionary<string, object> { { "msg", ((List<object>)content["refused"])[state - 1] } } };
            player["provisions_got"] = ProvisionsWindow(content);
            Dictionary<string, object> body = new Dictionary<string, object> { { "msg", "" }, { "s_awards", Award(player, "6,0," + content["liangcao"]) } };
            Save(player);
            return new Reply { Body = body };
        }
    }
}
