// Stand-in for the packs server: sign-in bonus, level packs, new-server packs, gift codes and the strategist's tip-bag draw (2,200 req_type 1000-1011, 1060).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // The sign-in bonus's day for the player: the day after the last one signed, or the one
        // signed today; a week of data/server/sign_in_bonus.json, then it starts again.
        static int SignInDay(Dictionary<string, object> state, int days)
        {
            long count = NumOf(state, "count");
            return state.GetValueOrDefault("day")?.ToString() == Today() ? (int)((count - 1) % days) + 1 : (int)(count % days) + 1;
        }

        // 2,200 req_type 1000: the sign-in bonus's days ({"<day>": "type,id,num,..."}), today's day
        // and whether it is signed.
        [Command("2,200,1000")]
        Reply SignInBonus(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> days = (Dictionary<string, object>)ReadData("sign_in_bonus.json");
            Dictionary<string, object> state = ActivityState(player, "sign_in");
            Dictionary<string, object> awards = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in days) awards[kv.Key] = new List<object> { new Dictionary<string, object> { { "s_awards_yl", kv.Value } } };
            return new Reply { Body = new Dictionary<string, object> { { "has_receive_today", state.GetValueOrDefault("day")?.ToString() == Today() ? 1 : 0 },
                { "today_index", SignInDay(state, days.Count) }, { "out_s_awards", awards } } };
        }

        // 2,200 req_type 1001: day "with_param" signed, if it is today's day and today is not signed
        // yet (it counts for the daily tasks); resultMsg 1 refused.
        [Command("2,200,1001")]
        Reply SignInBonusAward(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> days = (Dictionary<string, object>)ReadData("sign_in_bonus.json");
            Dictionary<string, object> state = ActivityState(player, "sign_in");
            string day = req["with_param"].ToString();
            if (state.GetValueOrDefault("day")?.ToString() == Today() || day != SignInDay(state, days.Count).ToString()) return new Reply { Body = new Dictionary<string, object> { { "resultMsg", 1 } } };
            state["count"] = NumOf(state, "count") + 1;
            state["day"] = Today();
            CountTask(player, "sign");
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 0 }, { "s_awards", Award(player, days[day].ToString()) } };
            Save(player);
            return new Reply { Body = body };
        }

        // 2,200 req_type 1010: the level packs of data/server/level_packs.json ({"<level>":
        // "type,id,num,..."}) and the levels claimed (gained).
        [Command("2,200,1010")]
        Reply LevelPacks(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> awards = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)ReadData("level_packs.json")) awards[kv.Key] = new List<object> { new Dictionary<string, object> { { "s_awards_yl", kv.Value } } };
            return new Reply { Body = new Dictionary<string, object> { { "out_s_awards", awards }, { "gained", string.Join(",", ListOf(player, "level_packs")) } } };
        }

        // Whether a level pack at or below the player's level is not claimed yet (the home screen's red point).
        bool LevelPackReady(Dictionary<string, object> player)
        {
            List<object> gained = ListOf(player, "level_packs");
            return ((Dictionary<string, object>)ReadData("level_packs.json")).Keys.Any(l => Convert.ToInt64(l) <= NumOf(player, "lv") && !gained.Contains(l));
        }

        // 2,200 req_type 1011: the pack of level "with_param", once the player has the level, once;
        // resultMsg 1 refused.
        [Command("2,200,1011")]
        Reply LevelPackAward(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> packs = (Dictionary<string, object>)ReadData("level_packs.json");
            string level = req["with_param"].ToString();
            List<object> gained = ListOf(player, "level_packs");
            if (!packs.ContainsKey(level) || gained.Contains(level) || NumOf(player, "lv") < Convert.ToInt64(level)) return new Reply { Body = new Dictionary<string, object> { { "resultMsg", 1 } } };
            gained.Add(level);
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 0 }, { "s_awards", Award(player, packs[level].ToString()) } };
            Save(player);
            return new Reply { Body = body };
        }

        // 2,200 req_type 1002: the new-server packs of data/server/new_server_packs.json, one a day
        // ({"<day>": {"award": "type,id,num", "vip": level, "double": times}}), as
        // "<day>": [signed, type, id, num, 0, vip level, times] with has_receive_today.
        [Command("2,200,1002")]
        Reply NewServerPacks(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> state = ActivityState(player, "new_server");
            Dictionary<string, object> body = new Dictionary<string, object> { { "has_receive_today", state.GetValueOrDefault("day")?.ToString() == Today() ? 1 : 0 } };
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)ReadData("new_server_packs.json"))
            {
                Dictionary<string, object> pack = (Dictionary<string, object>)kv.Value;
                List<object> row = new List<object> { Convert.ToInt64(kv.Key) <= NumOf(state, "count") ? 1 : 0 };
                row.AddRange(pack["award"].ToString().Split(',').Select(n => (object)Convert.ToInt64(n)));
                row.Add(0);
                row.Add(pack["vip"]);
                row.Add(pack["double"]);
                body[kv.Key] = row;
            }
            return new Reply { Body = body };
        }

        // 2,200 req_type 1003: with a "with_param", a gift code of data/server/gift_codes.json
        // ({"<code>": "type,id,num,..."}), each usable once by a player; resultMsg "" given, else
        // why not. Without, the next new-server pack, one a day, doubled from its vip level on;
        // after the last one the new-server button goes (sparam field 6).
        [Command("2,200,1003")]
        Reply GiftCodeOrNewServerPack(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string code = req["with_param"].ToString().Trim();
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", "" } };
            if (code.Length > 0)
            {
                Dictionary<string, object> codes = (Dictionary<string, object>)ReadData("gift_codes.json");
                string key = codes.Keys.FirstOrDefault(k => string.Equals(k, code, StringComparison.OrdinalIgnoreCase));
                List<object> used = ListOf(player, "gift_codes");
                if (key == null) body["resultMsg"] = "This gift code does not exist.";
                else if (used.Contains(key)) body["resultMsg"] = "This gift code has been used.";
                else
                {
                    used.Add(key);
                    body["s_awards"] = Award(player, codes[key].ToString());
                    Save(player);
                }
                return new Reply { Body = body };
            }
            Dictionary<string, object> packs = (Dictionary<string, object>)ReadData("new_server_packs.json");
            Dictionary<string, object> state = ActivityState(player, "new_server");
            string day = (NumOf(state, "count") + 1).ToString();
            if (state.GetValueOrDefault("day")?.ToString() == Today() || !packs.ContainsKey(day))
            {
                body["resultMsg"] = "The pack of today has been received.";
                return new Reply { Body = body };
            }
            Dictionary<string, object> pack = (Dictionary<string, object>)packs[day];
            string[] award = pack["award"].ToString().Split(',');
            long times = NumOf(player, "vip") >= NumOf(pack, "vip") ? NumOf(pack, "double") : 1;
            state["count"] = NumOf(state, "count") + 1;
            state["day"] = Today();
            if (NumOf(state, "count") == packs.Count) SetSparam(player, 6, "0");
            body["s_awards"] = Award(player, award[0] + "," + award[1] + "," + Convert.ToInt64(award[2]) * times);
            Save(player);
            return new Reply { Body = body };
        }

        // 2,200 req_type 1060: the strategist's tip-bag draw of data/server/jinnang.json, with_param
        // "kind,bag": kind 0 shows the costs, 1 draws a random tip bag for copper, 2 draws tip bag
        // "bag" (one of all_goods) for gold. The draw stops on position 1-5 (weights); the number
        // won is that position's of PositionNum (copper's five, then gold's five). resultMsg 1: too
        // little copper, 2: too little gold.
        [Command("2,200,1060")]
        Reply TipBagDraw(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> draw = (Dictionary<string, object>)ReadData("jinnang.json");
            string[] param = req["with_param"].ToString().Split(',');
            List<long> counts = ((List<object>)draw["counts"]).Select(Convert.ToInt64).ToList();
            List<object> goldBags = (List<object>)draw["gold_bags"];
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 0 }, { "s_awards", "" }, { "position", 0 }, { "s_awards_get", "" } };
            string cost = param[0] == "1" ? "1,0," + draw["tongqian"] : "3,0," + draw["yuanbao"];
            if (param[0] == "2" && !goldBags.Any(b => b.ToString() == param[1])) body["resultMsg"] = 2;
            else if (param[0] != "0" && !PayAll(player, cost)) body["resultMsg"] = param[0] == "1" ? 1 : 2;
            else if (param[0] != "0")
            {
                List<long> weights = ((List<object>)draw["weights"]).Select(Convert.ToInt64).ToList();
                long roll = Random.Shared.NextInt64(weights.Sum());
                int position = 0;
                while (roll >= weights[position]) roll -= weights[position++];
                List<object> bags = (List<object>)draw["bags"];
                string bag = param[0] == "1" ? bags[Random.Shared.Next(bags.Count)].ToString() : param[1];
                string won = "12," + bag + "," + counts[position + (param[0] == "1" ? 0 : 5)];
                body["position"] = position + 1;
                body["s_awards_get"] = won;
                body["s_awards"] = Award(player, won);
                body["s_subawards"] = cost;
                Save(player);
            }
            body["tongqian"] = draw["tongqian"];
            body["yuanbao"] = draw["yuanbao"];
            body["PositionNum"] = string.Join(",", counts);
            body["all_goods"] = string.Join(",", goldBags);
            body["player_info"] = PlayerInfoJson(player);
            return new Reply { Body = body };
        }
    }
}
