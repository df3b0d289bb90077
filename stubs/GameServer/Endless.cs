// Stand-in for the game server's endless mode: the defence (2,200 req_type 2010-2020) and the gates (4,411, 2,296, 2,297, a gate's battle result, ranks 6-11), each player's endless state kept in its record.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // The endless mode the player's client opens, sparam field 13: "1" the gates, "2" the defence.
        static string EndlessMode(Dictionary<string, object> player)
        {
            string[] fields = player["sparam"].ToString().Split('#');
            return fields.Length > 13 ? fields[13] : string.Empty;
        }

        static string Param(Dictionary<string, object> req)
        {
            return req.TryGetValue("with_param", out object p) && p != null ? p.ToString() : string.Empty;
        }

        // The player's defence (player["endless"], settings in data/server/endless.json): state (0 a new
        // run, 1 fighting, 3 lost: a reset is needed), defensed (waves held this run), killed (enemies
        // this run), bottles (health bottles), agains (continues left this run), formation (the group
        // chosen to go), revives (by cost type, since the costs were last sent), cards (the defence
        // group: pcard_id, card_hp (0: full), card_seration, card_state (0 alive, 2 dead), has_ready);
        // and today's: best (most waves held), kills, resets (free resets left), buys (paid resets
        // left). player["jggroup"] holds the group's pc ids.
        Dictionary<string, object> DefenceState(Dictionary<string, object> player, Dictionary<string, object> conf)
        {
            if (!player.TryGetValue("endless", out object e))
            {
                player["endless"] = e = new Dictionary<string, object> { { "formation", 1L }, { "cards", new List<object>() } };
                NewRun((Dictionary<string, object>)e, conf);
            }
            Dictionary<string, object> state = (Dictionary<string, object>)e;
            if (!state.TryGetValue("day", out object day) || day.ToString() != Today())
            {
                state["day"] = Today();
                state["best"] = 0L;
                state["kills"] = 0L;
                state["resets"] = conf["free_resets"];
                state["buys"] = conf["buy_resets"];
            }
            if (!player.ContainsKey("jggroup")) player["jggroup"] = new List<object>();
            return state;
        }

        // A new run: no waves held, the bottles and continues of data/server/endless.json, every card alive.
        static void NewRun(Dictionary<string, object> state, Dictionary<string, object> conf)
        {
            state["state"] = 0L;
            state["defensed"] = 0L;
            state["killed"] = 0L;
            state["bottles"] = conf["bottles"];
            state["agains"] = conf["again_count"];
            state["revives"] = new Dictionary<string, object> { { "1", 0L }, { "2", 0L } };
            ReviveAll(state);
        }

        static void ReviveAll(Dictionary<string, object> state)
        {
            foreach (object c in (List<object>)state["cards"])
            {
                Dictionary<string, object> card = (Dictionary<string, object>)c;
                card["card_hp"] = 0L;
                card["card_state"] = 0L;
            }
        }

        // The defence group as the client reads it: by place from 1, each card's fields.
        static Dictionary<string, object> DefenceGroup(Dictionary<string, object> state)
        {
            Dictionary<string, object> group = new Dictionary<string, object>();
            List<object> cards = (List<object>)state["cards"];
            for (int i = 0; i < cards.Count; i++) group[(i + 1).ToString()] = cards[i];
            return group;
        }

        // The defence screen's state (2010, and a paid reset's battleinfo).
        static Dictionary<string, object> DefenceInfo(Dictionary<string, object> state, Dictionary<string, object> conf)
        {
            return new Dictionary<string, object> { { "seleced_formation", state["formation"] }, { "battled_count", state["best"] }, { "has_count", state["resets"] },
                { "player_state", state["state"] }, { "vip_count", state["buys"] }, { "buycost", conf["buy_cost"] } };
        }

        // 2,200 req_type 2010: the defence screen.
        [Command("2,200,2010")]
        Reply EndlessDefence(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            Save(player);
            return new Reply { Body = DefenceInfo(state, conf) };
        }

        // 2,200 req_type 2011: with_param "1" (the card screens' query) the pc ids of the defence group
        // (jggroup); else the set-cards screen: bottles (fhb), waves held, the revive costs by cost type
        // (1 violet soul, 2 gold) and revive count, the card places by player level, and the group.
        [Command("2,200,2011")]
        Reply EndlessSetCards(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            if (Param(req) == "1") return new Reply { Body = new Dictionary<string, object> { { "jggroup", player["jggroup"] } } };
            state["revives"] = new Dictionary<string, object> { { "1", 0L }, { "2", 0L } };
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "fhb", state["bottles"] }, { "defensed_count", state["defensed"] }, { "rebirth_cast", conf["rebirth_cast"] },
                { "cards_count", conf["cards_count"] }, { "cardgroup", DefenceGroup(state) } } };
        }

        // 2,200 req_type 2012: the defence group kept, "pc id,hp,place,state,ready," for each card (a
        // card with hp 0 has fallen).
        [Command("2,200,2012")]
        Reply EndlessSaveGroup(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> state = DefenceState(player, (Dictionary<string, object>)ReadData("endless.json"));
            SetDefenceCards(player, state, Param(req).Split(','), 0);
            Save(player);
            return new Reply { Body = new Dictionary<string, object>() };
        }

        static void SetDefenceCards(Dictionary<string, object> player, Dictionary<string, object> state, string[] p, int from)
        {
            List<object> cards = new List<object>(), ids = new List<object>();
            for (int i = from; i + 4 < p.Length; i += 5)
            {
                long hp = Convert.ToInt64(p[i + 1]);
                cards.Add(new Dictionary<string, object> { { "pcard_id", Convert.ToInt64(p[i]) }, { "card_hp", hp }, { "card_seration", Convert.ToInt64(p[i + 2]) },
                    { "card_state", hp > 0 ? 0L : 2L }, { "has_ready", Convert.ToInt64(p[i + 4]) } });
                ids.Add(Convert.ToInt64(p[i]));
            }
            state["cards"] = cards;
            player["jggroup"] = ids;
        }

        // 2,200 req_type 2013: today's rank of the players who held waves today, by most waves held
        // (then enemies killed), each with its rank's awards (rank_awards; "0" for the others).
        [Command("2,200,2013")]
        Reply EndlessTodayRank(Dictionary<string, object> req)
        {
            if (Player(req) == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> awards = (Dictionary<string, object>)conf["rank_awards"];
            List<Dictionary<string, object>> players = Store.Players().FindAll(p => p.TryGetValue("endless", out object e)
                && ((Dictionary<string, object>)e)["day"].ToString() == Today() && Convert.ToInt64(((Dictionary<string, object>)e)["best"]) > 0);
            players.Sort((a, b) =>
            {
                Dictionary<string, object> x = (Dictionary<string, object>)a["endless"], y = (Dictionary<string, object>)b["endless"];
                int c = Convert.ToInt64(y["best"]).CompareTo(Convert.ToInt64(x["best"]));
                return c != 0 ? c : Convert.ToInt64(y["kills"]).CompareTo(Convert.ToInt64(x["kills"]));
            });
            Dictionary<string, object> body = new Dictionary<string, object>();
            for (int i = 0; i < players.Count; i++)
            {
                Dictionary<string, object> p = players[i], e = (Dictionary<string, object>)p["endless"];
                string rank = (i + 1).ToString();
                body[rank] = new Dictionary<string, object> { { "defense_max", e["best"] }, { "level", p["lv"] }, { "nick_name", p["nick_name"] },
                    { "rank_awards", awards.ContainsKey(rank) ? awards[rank] : awards["0"] }, { "vip", p["vip"] }, { "enemy_count", e["kills"] } };
            }
            return new Reply { Body = body };
        }

        // 2,200 req_type 2014: a lost run begun again with a free reset (result_out 1), if one is left.
        [Command("2,200,2014")]
        Reply EndlessFreeReset(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            if (Convert.ToInt64(state["state"]) != 3 || Convert.ToInt64(state["resets"]) <= 0) return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 } } };
            state["resets"] = Convert.ToInt64(state["resets"]) - 1;
            NewRun(state, conf);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result_out", 1 } } };
        }

        // 2,200 req_type 2015: the card group (its number) that the player goes with.
        [Command("2,200,2015")]
        Reply EndlessChooseGroup(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            DefenceState(player, (Dictionary<string, object>)ReadData("endless.json"))["formation"] = Convert.ToInt64(Param(req));
            Save(player);
            return new Reply { Body = new Dictionary<string, object>() };
        }

        // 2,200 req_type 2016: the run's next waves begin. First the defence groups of other players
        // (at most "rivals", those nearest the player's level), their roles, cards and groups as the
        // arena shows them; then the waves of data/server/endless.json, their enemies lv_step levels
        // stronger for each time the waves were held this run: all but the last as whole groups
        // ("2"), the last by place ("1"). result_out 1000: the defence is not the player's endless
        // mode, 1001: the run is lost.
        [Command("2,200,2016")]
        Reply EndlessBegin(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            if (EndlessMode(player) != "2") return new Reply { Body = new Dictionary<string, object> { { "result_out", 1000 } } };
            if (Convert.ToInt64(state["state"]) == 3) return new Reply { Body = new Dictionary<string, object> { { "result_out", 1001 } } };
            List<object> waves = (List<object>)conf["waves"];
            long stronger = Convert.ToInt64(state["defensed"]) / waves.Count * Convert.ToInt64(conf["lv_step"]);
            Dictionary<string, object> boss = new Dictionary<string, object>();
            for (int w = 0; w < waves.Count; w++)
            {
                Dictionary<string, object> group = new Dictionary<string, object>();
                List<object> rows = (List<object>)waves[w];
                for (int i = 0; i < rows.Count; i++)
                {
                    List<object> row = new List<object>((List<object>)rows[i]);
                    row[5] = Convert.ToInt64(row[5]) + stronger;
                    group[(i + 1).ToString()] = row;
                }
                boss[(w + 1).ToString()] = new Dictionary<string, object> { { w < waves.Count - 1 ? "2" : "1", group } };
            }
            Dictionary<string, object> arena = ArenaData();
            List<Dictionary<string, object>> rivals = Store.Players()
                .Where(p => Num(p, "player_id") != Num(player, "player_id") && GuardGroup(p).Value != null && GroupPcIds(GuardGroup(p).Value).Count > 0)
                .OrderBy(p => Math.Abs(Num(p, "lv") - Num(player, "lv"))).Take(Convert.ToInt32(conf["rivals"])).ToList();
            List<string> roles = new List<string>(), cards = new List<string>(), groups = new List<string>();
            foreach (Dictionary<string, object> rival in rivals)
            {
                KeyValuePair<string, List<object>> group = GuardGroup(rival);
                roles.Add(RoleString(arena, rival));
                cards.AddRange(OtherCards(rival, GroupPcIds(group.Value).Concat(DeputyPcIds(group.Value)).ToList()));
                groups.Add(GroupString(rival, group));
            }
            state["state"] = 1L;
            state["revives"] = new Dictionary<string, object> { { "1", 0L }, { "2", 0L } };
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "boss", boss }, { "rebirth_cast", conf["rebirth_cast"] },
                { "defensed_count", state["defensed"] }, { "temp_fhb", state["bottles"] }, { "enemy_killed", state["killed"] },
                { "is_simple", 0 }, { "other_players", string.Join(",", roles) }, { "other_cards", string.Join("#", cards) }, { "other_groups", string.Join("#", groups) },
                { "other_equipment", new Dictionary<string, object>() } } };
        }

        // 2,200 req_type 2017: a fallen card revived ("pc id,cost type"), paid with the cost type's
        // price for the revives since the costs were last sent.
        [Command("2,200,2017")]
        Reply EndlessRevive(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            string[] p = Param(req).Split(',');
            Dictionary<string, object> revives = (Dictionary<string, object>)state["revives"];
            if (p.Length < 2 || !revives.ContainsKey(p[1])) return null;
            Dictionary<string, object> costs = (Dictionary<string, object>)((Dictionary<string, object>)conf["rebirth_cast"])[p[1]];
            long n = Math.Min(Convert.ToInt64(revives[p[1]]), costs.Count - 1);
            Dictionary<string, object> card = ((List<object>)state["cards"]).ConvertAll(c => (Dictionary<string, object>)c).Find(c => c["pcard_id"].ToString() == p[0]);
            if (card == null || card["card_state"].ToString() != "2" || !PayAll(player, costs[n.ToString()].ToString())) return null;
            revives[p[1]] = Convert.ToInt64(revives[p[1]]) + 1;
            card["card_hp"] = 0L;
            card["card_state"] = 0L;
            Save(player);
            return new Reply { Body = new Dictionary<string, object>() };
        }

        // 2,200 req_type 2018: the waves fought ("bottles,won,waves held,enemies killed,enemy to revive,"
        // then the cards as in 2012, "!" and the win data): the bottles and cards kept, the waves held
        // and enemies killed counted, each wave held giving wave_awards, holding them all clear_awards
        // (else_awards); a lost run waits for a reset. JGBuyCost: the price to fight on (2020).
        [Command("2,200,2018")]
        Reply EndlessOver(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 }, { "JGBuyCost", conf["again_cost"] } };
            if (EndlessMode(player) != "2" || Convert.ToInt64(state["state"]) != 1)
            {
                body["result_out"] = 1000;
                return new Reply { Body = body };
            }
            string[] p = Param(req).Split('!')[0].Split(',');
            bool won = p[1] == "1";
            long held = Math.Max(0, Convert.ToInt64(p[2])), kills = Convert.ToInt64(p[3]);
            state["bottles"] = Convert.ToInt64(p[0]);
            SetDefenceCards(player, state, p, 5);
            state["defensed"] = Convert.ToInt64(state["defensed"]) + held;
            state["killed"] = Convert.ToInt64(state["killed"]) + kills;
            state["kills"] = Convert.ToInt64(state["kills"]) + kills;
            state["best"] = Math.Max(Convert.ToInt64(state["best"]), Convert.ToInt64(state["defensed"]));
            state["state"] = won ? 1L : 3L;
            if (held > 0)
            {
                string[] a = conf["wave_awards"].ToString().Split(',');
                for (int i = 2; i < a.Length; i += 3) a[i] = (Convert.ToInt64(a[i]) * held).ToString();
                string awards = "new#" + string.Join(",", a);
                Give(player, awards);
                body["s_awards"] = "[\"" + awards + "\"]";
            }
            if (won)
            {
                Give(player, "new#" + conf["clear_awards"]);
                body["else_awards"] = "[\"new#" + conf["clear_awards"] + "\"]";
                body["s_Param"] = state["defensed"] + ";";
            }
            Save(player);
            return new Reply { Body = body };
        }

        // 2,200 req_type 2019: a lost run begun again with a reset bought (buy_cost), while paid resets
        // are left today. result_out 1: the player cannot pay, 1001: none left.
        [Command("2,200,2019")]
        Reply EndlessBuyReset(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            if (Convert.ToInt64(state["buys"]) <= 0 || Convert.ToInt64(state["state"]) != 3) return new Reply { Body = new Dictionary<string, object> { { "result_out", 1001 } } };
            if (!PayAll(player, conf["buy_cost"].ToString())) return new Reply { Body = new Dictionary<string, object> { { "result_out", 1 } } };
            state["buys"] = Convert.ToInt64(state["buys"]) - 1;
            NewRun(state, conf);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "battleinfo", DefenceInfo(state, conf) }, { "s_subawards", conf["buy_cost"] } } };
        }

        // 2,200 req_type 2020: a lost run fought on (again_cost, again_count times a run): every card
        // revived and the group sent back. result_out 1: the player cannot pay, 1001: none left.
        [Command("2,200,2020")]
        Reply EndlessFightOn(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> conf = (Dictionary<string, object>)ReadData("endless.json");
            Dictionary<string, object> state = DefenceState(player, conf);
            if (Convert.ToInt64(state["agains"]) <= 0 || Convert.ToInt64(state["state"]) != 3) return new Reply { Body = new Dictionary<string, object> { { "result_out", 1001 } } };
            if (!PayAll(player, conf["again_cost"].ToString())) return new Reply { Body = new Dictionary<string, object> { { "result_out", 1 } } };
            state["agains"] = Convert.ToInt64(state["agains"]) - 1;
            state["state"] = 1L;
            ReviveAll(state);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "jggroup", DefenceGroup(state) }, { "s_subawards", conf["again_cost"] } } };
        }

        // The player's gates (the old endless mode, data/server/endless_gates.json), begun again each
        // day: lives (endless_life), gates passed (endless_count), morale won (shiqi_day), the morale
        // bonus bought (addForce, addHp); endless_yesterday keeps the gates passed the day before.
        Dictionary<string, object> GateState(Dictionary<string, object> player, Dictionary<string, object> gates)
        {
            string day = player.TryGetValue("endless_day", out object d) ? d.ToString() : string.Empty;
            if (day != Today())
            {
                player["endless_yesterday"] = day == DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") ? player["endless_count"] : 0L;
                player["endless_day"] = Today();
                player["endless_count"] = 0L;
                player["shiqi_day"] = 0L;
                player["endless_life"] = gates["lives"];
                player["endless_bonus"] = new Dictionary<string, object> { { "addForce", 0L }, { "addHp", 0L } };
            }
            return (Dictionary<string, object>)player["endless_bonus"];
        }

        // 4,411: the three doors of the next gate (player_level): the door's enemies, as many as the
        // player's level tier (config endlessModellv: 3, 4 or 5), and each door's growth factor.
        [Command("4,411")]
        Reply EndlessGates(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> gates = (Dictionary<string, object>)ReadData("endless_gates.json");
            GateState(player, gates);
            Save(player);
            Dictionary<string, object> modelLv = (Dictionary<string, object>)ReadTable("config.json")["endlessModellv"];
            long lv = Convert.ToInt64(req["player_level"]);
            int count = lv < Convert.ToInt64(modelLv["param1"]) ? 3 : lv < Convert.ToInt64(modelLv["param2"]) ? 4 : 5;
            List<object> factors = new List<object>();
            foreach (object f in (List<object>)gates["factors"]) factors.Add(new List<object> { f });
            Dictionary<string, object> body = new Dictionary<string, object>();
            List<object> doors = (List<object>)gates["doors"];
            for (int i = 0; i < doors.Count; i++)
            {
                List<object> info = new List<object>();
                List<object> rows = (List<object>)doors[i];
                for (int j = 0; j < count && j < rows.Count; j++)
                {
                    string row = JsonText.Write(rows[j]);
                    info.Add(new List<object> { row.Substring(1, row.Length - 2) });
                }
                body[(i + 1).ToString()] = new Dictionary<string, object> { { "level_info", info }, { "f", factors } };
            }
            return new Reply { Body = body };
        }

        // 4,410 of a gate's battle (type_battle 8): a win passes the gate, gives its awards and the
        // door's morale (star); a defeat costs a life. result_out 1000: the gates are not the player's
        // endless mode.
        Reply GateBattleResult(Dictionary<string, object> player, Dictionary<string, object> req)
        {
            Dictionary<string, object> gates = (Dictionary<string, object>)ReadData("endless_gates.json");
            GateState(player, gates);
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 }, { "is_victory", 0 }, { "is_open_yyhl", 0 }, { "is_open_nhlx", 0 },
                { "s_awards", "" }, { "caidan_awards", "" } };
            if (EndlessMode(player) != "1")
            {
                body["result_out"] = 1000;
                return new Reply { Body = body };
            }
            if (req["is_victory"].ToString() == "1")
            {
                string awards = "new#" + gates["awards"] + ",7,0," + req["star"];
                player["endless_count"] = Convert.ToInt64(player["endless_count"]) + 1;
                player["shiqi_day"] = Convert.ToInt64(player["shiqi_day"]) + Convert.ToInt64(req["star"]);
                Give(player, awards);
                body["is_victory"] = 1;
                body["s_awards"] = "[\"" + awards + "\"]";
            }
            else player["endless_life"] = Math.Max(0, Convert.ToInt64(player["endless_life"]) - 1);
            Save(player);
            return new Reply { Body = body };
        }

        // 2,297: the morale bonus the player bought today for the gates.
        [Command("2,297")]
        Reply GateBonus(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> bonus = GateState(player, (Dictionary<string, object>)ReadData("endless_gates.json"));
            Save(player);
            return new Reply { Body = new Dictionary<string, object>(bonus) };
        }

        // 2,296: a morale bonus bought (the new totals addForce, addHp, paid with subShiQi morale).
        [Command("2,296")]
        Reply GateBuyBonus(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> bonus = GateState(player, (Dictionary<string, object>)ReadData("endless_gates.json"));
            long cost = Convert.ToInt64(req["subShiQi"]);
            if (Convert.ToInt64(player["shiqi"]) >= cost)
            {
                player["shiqi"] = Convert.ToInt64(player["shiqi"]) - cost;
                bonus["addForce"] = Convert.ToInt64(req["addForce"]);
                bonus["addHp"] = Convert.ToInt64(req["addHp"]);
            }
            Save(player);
            return new Reply { Body = new Dictionary<string, object>(bonus) };
        }

        // 7,710 of rank_type 6-8 (today) and 9-11 (yesterday): the gates passed by the players of a
        // level tier (config endlessModellv), rows [nick name, gates, player id, level, morale, vip,
        // rank awards]; row 0 is the asker's own.
        Reply GateRank(Dictionary<string, object> me, int type)
        {
            Dictionary<string, object> gates = (Dictionary<string, object>)ReadData("endless_gates.json");
            GateState(me, gates);
            Save(me);
            Dictionary<string, object> modelLv = (Dictionary<string, object>)ReadTable("config.json")["endlessModellv"];
            long low = type % 3 == 0 ? 0 : type % 3 == 1 ? Convert.ToInt64(modelLv["param1"]) : Convert.ToInt64(modelLv["param2"]);
            long high = type % 3 == 0 ? Convert.ToInt64(modelLv["param1"]) : type % 3 == 1 ? Convert.ToInt64(modelLv["param2"]) : long.MaxValue;
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            Func<Dictionary<string, object>, long> gatesPassed = p =>
            {
                string day = p.TryGetValue("endless_day", out object d) ? d.ToString() : string.Empty;
                if (type < 9) return day == Today() ? Convert.ToInt64(p["endless_count"]) : 0;
                return day == Today() ? Convert.ToInt64(p["endless_yesterday"]) : day == yesterday ? Convert.ToInt64(p["endless_count"]) : 0;
            };
            List<Dictionary<string, object>> players = Store.Players().FindAll(p => Convert.ToInt64(p["lv"]) >= low && Convert.ToInt64(p["lv"]) < high && gatesPassed(p) > 0);
            players.Sort((a, b) => gatesPassed(b).CompareTo(gatesPassed(a)));
            Dictionary<string, object> awards = (Dictionary<string, object>)gates["rank_awards"];
            List<object> rows = new List<object> { new List<object> { me["nick_name"], gatesPassed(me), me["player_id"], me["lv"], me["shiqi"], me["vip"], string.Empty } };
            for (int i = 0; i < players.Count; i++)
            {
                Dictionary<string, object> p = players[i];
                string rank = (i + 1).ToString();
                List<object> row = new List<object> { p["nick_name"], gatesPassed(p), p["player_id"], p["lv"], p["shiqi"], p["vip"], awards.ContainsKey(rank) ? awards[rank] : awards["0"] };
                rows.Add(row);
                if (p["player_id"].ToString() == me["player_id"].ToString()) rows[0] = row;
            }
            return new Reply { Body = new Dictionary<string, object> { { "rank", rows } } };
        }
    }
}
