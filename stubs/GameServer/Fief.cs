// Stand-in for the game server's fief: the main city, the treasury and its harvest, explorations
// and their events, the hero hall with the bosses found there, their challenges, ranks and records.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        static Dictionary<string, object> AsDict(object o)
        {
            return (Dictionary<string, object>)o;
        }

        // The player's fief (player["fief"]): the buildings' levels, the main city's exp, the hero
        // hall's bosses and the records of the bosses fought. Made on the first look; the treasury
        // fills from then on (revenue_time: the last harvest or raid, fief_tongqian: what it held
        // then).
        Dictionary<string, object> Fief(Dictionary<string, object> player)
        {
            if (!player.ContainsKey("fief"))
            {
                player["fief"] = new Dictionary<string, object>
                {
                    { "majorcity_lv", 1L }, { "majorcity_exp", 0L }, { "silverstore_lv", 1L }, { "juxian_lv", 1L },
                    { "explore_done", new Dictionary<string, object>() }, { "restore_begin_time", UnixNow() },
                    { "bosses", new Dictionary<string, object>() }, { "records", new List<object>() }, { "next_event", 1L },
                };
                if (NumOf(player, "revenue_time") == 0) player["revenue_time"] = UnixNow();
            }
            return AsDict(player["fief"]);
        }

        static Dictionary<string, object> FiefData(Dictionary<string, object> data, string building, long lv)
        {
            return AsDict(AsDict(AsDict(data[building])["levels"])[lv.ToString()]);
        }

        // The copper in the treasury now: what it held at the last harvest plus its level's
        // produce an hour since, up to its capacity.
        long TreasuryCopper(Dictionary<string, object> player, Dictionary<string, object> data)
        {
            Dictionary<string, object> row = FiefData(data, "silverstore", NumOf(Fief(player), "silverstore_lv"));
            long produced = NumOf(player, "fief_tongqian") + (UnixNow() - NumOf(player, "revenue_time")) * NumOf(row, "produce") / 3600;
            return Math.Min(produced, NumOf(row, "max_store"));
        }

        // Explorations come back one every time_interval seconds up to count_total.
        void RestoreExplorations(Dictionary<string, object> player, Dictionary<string, object> explore)
        {
            Dictionary<string, object> fief = Fief(player);
            long total = NumOf(explore, "count_total"), interval = NumOf(explore, "time_interval");
            long left = NumOf(player, "explore_count_remain");
            if (left >= total)
            {
                fief["restore_begin_time"] = UnixNow();
                return;
            }
            long back = (UnixNow() - NumOf(fief, "restore_begin_time")) / interval;
            if (back <= 0) return;
            player["explore_count_remain"] = Math.Min(total, left + back);
            fief["restore_begin_time"] = NumOf(fief, "restore_begin_time") + back * interval;
        }

        Dictionary<string, object> MajorCityInfo(Dictionary<string, object> fief, Dictionary<string, object> data)
        {
            Dictionary<string, object> city = AsDict(data["majorcity"]);
            Dictionary<string, object> levels = AsDict(city["levels"]);
            long lv = NumOf(fief, "majorcity_lv");
            return new Dictionary<string, object>
            {
                { "img", city["img"] }, { "build_lv", lv }, { "max_lv", (long)levels.Count }, { "majorcity_exp", NumOf(fief, "majorcity_exp") },
                { "update_exp", levels[lv.ToString()] }, { "posx", city["posx"] }, { "posy", city["posy"] },
            };
        }

        Dictionary<string, object> TreasuryInfo(Dictionary<string, object> player, Dictionary<string, object> data)
        {
            Dictionary<string, object> store = AsDict(data["silverstore"]);
            Dictionary<string, object> levels = AsDict(store["levels"]);
            long lv = NumOf(Fief(player), "silverstore_lv");
            Dictionary<string, object> row = FiefData(data, "silverstore", lv), max = FiefData(data, "silverstore", levels.Count);
            long now = TreasuryCopper(player, data);
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "img", row["img"] }, { "build_lv", lv }, { "max_lv", (long)levels.Count }, { "max_store", row["max_store"] },
                { "posx", store["posx"] }, { "posy", store["posy"] }, { "max_lv_produce", "1,0," + max["produce"] },
                { "max_lv_max_store", max["max_store"] }, { "produce", "1,0," + row["produce"] }, { "produce_now", now > 0 ? "1,0," + now : "" },
            };
            if (lv < levels.Count)
            {
                Dictionary<string, object> next = FiefData(data, "silverstore", lv + 1);
                info["update_r_string"] = row["update"];
                info["next_img"] = next["img"];
                info["next_max_store"] = next["max_store"];
                info["next_produce"] = "1,0," + next["produce"];
            }
            return info;
        }

        Dictionary<string, object> HallInfo(Dictionary<string, object> fief, Dictionary<string, object> data)
        {
            Dictionary<string, object> hall = AsDict(data["juxian"]);
            Dictionary<string, object> levels = AsDict(hall["levels"]);
            long lv = NumOf(fief, "juxian_lv");
            Dictionary<string, object> row = FiefData(data, "juxian", lv);
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "img", row["img"] }, { "build_lv", lv }, { "max_lv", (long)levels.Count }, { "max_count", row["max_count"] },
                { "max_lv_max_count", FiefData(data, "juxian", levels.Count)["max_count"] }, { "posx", hall["posx"] }, { "posy", hall["posy"] },
                { "update_r_string", row["update"] },
            };
            if (lv < levels.Count)
            {
                Dictionary<string, object> next = FiefData(data, "juxian", lv + 1);
                info["next_img"] = next["img"];
                info["next_max_count"] = next["max_count"];
            }
            return info;
        }

        Dictionary<string, object> ExploreInfo(Dictionary<string, object> player, Dictionary<string, object> data)
        {
            Dictionary<string, object> explore = AsDict(data["explore"]);
            RestoreExplorations(player, explore);
            Dictionary<string, object> info = new Dictionary<string, object>
            {
                { "explore_count_remain", NumOf(player, "explore_count_remain") }, { "explore_count_total", explore["count_total"] },
                { "time_interval", explore["time_interval"] }, { "restore_begin_time", NumOf(Fief(player), "restore_begin_time") },
                { "reset_price", explore["reset_price"] }, { "explore_reset_add_num_total", NumOf(player, "count_force_explore") },
            };
            foreach (KeyValuePair<string, object> kv in AsDict(explore["kinds"]))
            {
                Dictionary<string, object> kind = AsDict(kv.Value);
                string key = kind["key"].ToString();
                info[key + "_price"] = kind["price"];
                info[key + "_explore_desc"] = kind["desc"];
                info[key + "_explore_name"] = kind["name"];
                info[(key == "jun" ? "xian" : key) + "_open_lv"] = kind["open_lv"];
            }
            return info;
        }

        // 2,200,1090: the fief screen: main city, treasury, hero hall, armoury, explorations and
        // the raid's cost.
        [Command("2,200,1090")]
        Reply FiefInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> fief = Fief(player);
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { "majorcity", MajorCityInfo(fief, data) }, { "silverstore", TreasuryInfo(player, data) }, { "juxian", HallInfo(fief, data) },
                { "junxie", data["junxie"] }, { "explore", ExploreInfo(player, data) },
                { "pvp_info", new Dictionary<string, object> { { "lueduo_tongqian_expend", AsDict(data["raid"])["tongqian_expend"] } } },
            };
            Save(player);
            return new Reply { Body = body };
        }

        // 2,200,1091 (sent without waiting for an answer): the treasury's copper goes to the
        // player, as the client has already shown; it fills again from now.
        [Command("2,200,1091")]
        Reply Harvest(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            long copper = TreasuryCopper(player, AsDict(ReadData("fief.json")));
            player["tongqian"] = NumOf(player, "tongqian") + copper;
            player["fief_tongqian"] = 0L;
            player["revenue_time"] = UnixNow();
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "tongqian", copper } } };
        }

        // 2,200,1092 and 1095: the treasury or the hero hall one level up, for its level's cost,
        // once the main city has the level the next one needs. result_out 0 with the building's
        // new state (silverstore_up / juxian_up, JSON strings), 1 the player cannot pay, 1000
        // the main city's level is too low (or the building is at its top level).
        [Command("2,200,1092")]
        Reply UpTreasury(Dictionary<string, object> req)
        {
            return UpBuilding(req, "silverstore");
        }

        [Command("2,200,1095")]
        Reply UpHall(Dictionary<string, object> req)
        {
            return UpBuilding(req, "juxian");
        }

        Reply UpBuilding(Dictionary<string, object> req, string building)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> fief = Fief(player);
            long lv = NumOf(fief, building + "_lv");
            Dictionary<string, object> levels = AsDict(AsDict(data[building])["levels"]);
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 } };
            string cost = FiefData(data, building, lv)["update"].ToString();
            if (lv >= levels.Count || NumOf(fief, "majorcity_lv") < NumOf(FiefData(data, building, lv + 1), "need_majorcity_lv")) body["result_out"] = 1000;
            else if (!PayAll(player, cost)) body["result_out"] = 1;
            else
            {
                if (building == "silverstore")
                {
                    // The copper made so far stays in the treasury at the new level's rate.
                    player["fief_tongqian"] = TreasuryCopper(player, data);
                    player["revenue_time"] = UnixNow();
                }
                fief[building + "_lv"] = lv + 1;
                Save(player);
                body["s_subawards"] = cost;
                object info = building == "silverstore" ? TreasuryInfo(player, data) : HallInfo(fief, data);
                body[building == "silverstore" ? "silverstore_up" : "juxian_up"] = JsonText.Write(new Dictionary<string, object> { { building, info } });
            }
            return new Reply { Body = body };
        }

        // 2,200,1093: an exploration of kind with_param (1 village, 2 county, 3 province) for its
        // price: the kind's events come in turn; one gives its awards, a boss's waits in the hero
        // hall (is_mingjiang 1, explore.pmid its event id) while the hall has room. The main city
        // gains the kind's exp. resultMsg 1 done, 2 the player's level is below the kind's, 3 no
        // explorations left, 4 the player cannot pay.
        [Command("2,200,1093")]
        Reply Explore(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> fief = Fief(player);
            Dictionary<string, object> explore = AsDict(data["explore"]);
            RestoreExplorations(player, explore);
            string kindId = req["with_param"].ToString();
            Dictionary<string, object> kind = AsDict(AsDict(explore["kinds"])[kindId]);
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 1 } };
            if (NumOf(player, "lv") < NumOf(kind, "open_lv")) body["resultMsg"] = 2;
            else if (NumOf(player, "explore_count_remain") <= 0) body["resultMsg"] = 3;
            else if (!PayAll(player, kind["price"].ToString())) body["resultMsg"] = 4;
            if (Convert.ToInt32(body["resultMsg"]) != 1) return new Reply { Body = body };

            if (NumOf(player, "explore_count_remain") >= NumOf(explore, "count_total")) fief["restore_begin_time"] = UnixNow();
            player["explore_count_remain"] = NumOf(player, "explore_count_remain") - 1;
            player["explore_count"] = NumOf(player, "explore_count") + 1;
            Dictionary<string, object> done = AsDict(fief["explore_done"]);
            long times = NumOf(done, kindId);
            done[kindId] = times + 1;
            List<object> events = (List<object>)kind["events"];
            Dictionary<string, object> ev = AsDict(events[(int)(times % events.Count)]);

            body["s_subawards"] = kind["price"];
            body["is_mingjiang"] = 0;
            string awards = "";
            if (ev.ContainsKey("boss"))
            {
                Dictionary<string, object> bosses = AsDict(fief["bosses"]);
                if (bosses.Count < NumOf(FiefData(data, "juxian", NumOf(fief, "juxian_lv")), "max_count"))
                {
                    string eventId = fief["next_event"].ToString();
                    fief["next_event"] = NumOf(fief, "next_event") + 1;
                    bosses[eventId] = new Dictionary<string, object>
                    {
                        { "boss", ev["boss"] }, { "enter_time", UnixNow() }, { "challenge_time", 0L }, { "challenge_count", 0L },
                        { "monster_hp", "0,0,0" }, { "dps", new Dictionary<string, object>() }, { "killer", 0L }, { "explorer", player["nick_name"] },
                    };
                    body["is_mingjiang"] = 1;
                    body["explore"] = new Dictionary<string, object> { { "pmid", Convert.ToInt64(eventId) } };
                }
            }
            else
            {
                awards = "new#" + ev["awards"];
                Give(player, awards);
                body["s_awards"] = "[\"" + awards + "\"]";
            }

            // The main city grows with its explorations.
            Dictionary<string, object> cityLevels = AsDict(AsDict(data["majorcity"])["levels"]);
            long cityLv = NumOf(fief, "majorcity_lv"), cityExp = NumOf(fief, "majorcity_exp") + NumOf(kind, "exp");
            while (cityLv < cityLevels.Count && cityExp >= Convert.ToInt64(cityLevels[cityLv.ToString()]))
            {
                cityExp -= Convert.ToInt64(cityLevels[cityLv.ToString()]);
                cityLv++;
            }
            fief["majorcity_lv"] = cityLv;
            fief["majorcity_exp"] = cityExp;
            Save(player);

            body["event_name"] = ev["name"];
            body["event_desc"] = ev["desc"];
            body["event_img"] = ev["img"];
            body["explore_count_remain"] = NumOf(player, "explore_count_remain");
            body["explore_count_total"] = explore["count_total"];
            body["count_restore_time"] = NumOf(fief, "restore_begin_time");
            body["explore_time_interval"] = explore["time_interval"];
            foreach (object k in AsDict(explore["kinds"]).Values) body[AsDict(k)["key"] + "_price"] = AsDict(k)["price"];
            body["majorcity_lv"] = cityLv;
            body["majorcity_exp"] = cityExp;
            body["majorcity_expmax"] = cityLevels[cityLv.ToString()];
            body["majorcity_lvmax"] = (long)cityLevels.Count;
            return new Reply { Body = body };
        }

        // The boss of event id in the player's hero hall with its row of fief.json's bosses, or
        // null when it has left (its time is up) or is not there.
        Dictionary<string, object> HallBoss(Dictionary<string, object> player, Dictionary<string, object> data, string eventId, out Dictionary<string, object> row)
        {
            row = null;
            Dictionary<string, object> bosses = AsDict(Fief(player)["bosses"]);
            if (!bosses.TryGetValue(eventId, out object b)) return null;
            Dictionary<string, object> boss = AsDict(b);
            row = AsDict(AsDict(data["bosses"])[boss["boss"].ToString()]);
            if (NumOf(boss, "killer") != 0 || UnixNow() > NumOf(boss, "enter_time") + NumOf(row, "duration_minutes") * 60) return null;
            return boss;
        }

        // 2,200,1094: the bosses waiting in the player's hero hall by event id, each with its
        // monster, hp left (0: unhurt) and times, and the price of ending its cooldown
        // (refresh.<id>.refresh_cast); retMsg when there are none. Bosses whose time is up leave.
        [Command("2,200,1094")]
        Reply HallBosses(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> bosses = AsDict(Fief(player)["bosses"]);
            Dictionary<string, object> body = new Dictionary<string, object>();
            Dictionary<string, object> refresh = new Dictionary<string, object>();
            foreach (string id in new List<string>(bosses.Keys))
            {
                Dictionary<string, object> boss = HallBoss(player, data, id, out Dictionary<string, object> row);
                if (boss == null)
                {
                    bosses.Remove(id);
                    continue;
                }
                body[id] = new Dictionary<string, object>
                {
                    { "mingjiang_name", row["name"] }, { "img", row["img"] }, { "enter_time", boss["enter_time"] }, { "duration_time", row["duration_minutes"] },
                    { "challenge_time", boss["challenge_time"] }, { "challenge_count", boss["challenge_count"] }, { "monster_id", row["monster_id"] },
                    { "monster_HP", BossHp(boss["monster_hp"].ToString()) }, { "event_desc", row["name"] }, { "explorer_nickname", boss["explorer"] },
                };
                refresh[id] = new Dictionary<string, object> { { "refresh_cast", row["refresh_cast"] } };
            }
            Save(player);
            if (body.Count == 0) return new Reply { Body = new Dictionary<string, object> { { "retMsg", "no boss" } } };
            body["refresh"] = refresh;
            return new Reply { Body = body };
        }

        // The hp left of a boss's first monster in "index,hp,max hp,..." (0 while it is unhurt:
        // max hp 0).
        static long BossHp(string monsterHp)
        {
            string[] items = monsterHp.Split(',');
            return items[2] == "0" ? 0 : Math.Max(1, Convert.ToInt64(items[1]));
        }

        // 2,200,1096: a challenge of the boss of event id with_param, unless it is cooling down
        // from the last one (config mingjiang_CoolDown seconds): the battle's monsters (envir_id
        // of monster_envir_fief.json) and their hp left. result_out 0 fight, 2 cooling down, 3
        // the boss has gone.
        [Command("2,200,1096")]
        Reply ChallengeBoss(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> boss = HallBoss(player, data, req["with_param"].ToString(), out Dictionary<string, object> row);
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 }, { "envir_id", 0 }, { "monster_hp_info", "" }, { "killself_hp", 0 } };
            long coolDown = Convert.ToInt64(AsDict(ReadTable("config.json")["mingjiang_CoolDown"])["param1"]);
            if (boss == null) body["result_out"] = 3;
            else if (UnixNow() - NumOf(boss, "challenge_time") < coolDown) body["result_out"] = 2;
            else
            {
                body["envir_id"] = row["envir_id"];
                body["monster_hp_info"] = boss["monster_hp"];
            }
            return new Reply { Body = body };
        }

        // 2,200,1097: a boss battle's end, with_param "event id,seconds,damage dealt,damage
        // taken,0,<monster id,hp,max hp,...>&<battle record>": the damage counts towards the
        // player's rank on the boss, the monsters keep the hp left, the cooldown starts and the
        // challenge's awards are given. A boss with no hp left is killed: every player who hurt it
        // gets the award of his rank and a record of it.
        [Command("2,200,1097")]
        Reply BossBattleResult(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            string[] param = req["with_param"].ToString().Split('&')[0].Split(',');
            string eventId = param[0];
            Dictionary<string, object> boss = HallBoss(player, data, eventId, out Dictionary<string, object> row);
            if (boss == null) return new Reply { Body = new Dictionary<string, object> { { "s_awards", "" } } };
            Dictionary<string, object> dps = AsDict(boss["dps"]);
            string pid = player["player_id"].ToString();
            dps[pid] = NumOf(dps, pid) + Convert.ToInt64(param[2]);
            // The battle's monsters keep their hp by their place in the envir's list (index,hp,max hp).
            List<object> envir = (List<object>)ReadTable("monster_envir_fief.json")[row["envir_id"].ToString()];
            string[] hp = new string[envir.Count];
            bool alive = false;
            for (int i = 5; i + 2 < param.Length; i += 3)
            {
                int index = envir.FindIndex(m => m.ToString() == param[i]);
                while (index >= 0 && hp[index] != null) index = envir.FindIndex(index + 1, m => m.ToString() == param[i]);
                if (index < 0) continue;
                hp[index] = index + "," + param[i + 1] + "," + param[i + 2];
                if (Convert.ToInt64(param[i + 1]) > 0) alive = true;
            }
            for (int i = 0; i < hp.Length; i++)
            {
                if (hp[i] != null) continue;
                hp[i] = i + ",0,0";
                alive = true;
            }
            boss["monster_hp"] = string.Join(",", hp);
            boss["challenge_time"] = UnixNow();
            boss["challenge_count"] = NumOf(boss, "challenge_count") + 1;
            string awards = "new#" + row["challenge_awards"];
            Give(player, awards);
            // The killer's award of his rank is shown with the challenge's.
            if (!alive)
            {
                boss["killer"] = player["player_id"];
                List<object> ranks = (List<object>)row["rank_awards"];
                List<KeyValuePair<string, long>> order = BossRank(dps);
                for (int i = 0; i < order.Count; i++)
                {
                    Dictionary<string, object> fighter = order[i].Key == pid ? player : Store.GetPlayer(Convert.ToInt64(order[i].Key));
                    if (fighter == null) continue;
                    string rankAward = i < ranks.Count ? ranks[i].ToString() : "";
                    if (rankAward.Length > 0) Give(fighter, "new#" + rankAward);
                    if (fighter == player && rankAward.Length > 0) awards += "," + rankAward;
                    ((List<object>)Fief(fighter)["records"]).Add(new Dictionary<string, object>
                    {
                        { "monster_id", row["monster_id"] }, { "name", row["name"] }, { "rank", (long)(i + 1) }, { "awards", rankAward }, { "time", UnixNow() },
                    });
                    if (fighter != player) Save(fighter);
                }
                AsDict(Fief(player)["bosses"]).Remove(eventId);
            }
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "s_awards", "[\"" + awards + "\"]" } } };
        }

        // Player ids by damage dealt, the most first.
        static List<KeyValuePair<string, long>> BossRank(Dictionary<string, object> dps)
        {
            List<KeyValuePair<string, long>> order = new List<KeyValuePair<string, long>>();
            foreach (KeyValuePair<string, object> kv in dps) order.Add(new KeyValuePair<string, long>(kv.Key, Convert.ToInt64(kv.Value)));
            order.Sort((a, b) => b.Value.CompareTo(a.Value));
            return order;
        }

        // 2,200,2007: the players' ranks by damage dealt to the boss of event id with_param, by
        // rank: nick name, damage, the rank's award (yl_awords) and player id.
        [Command("2,200,2007")]
        Reply BossRankList(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> boss = HallBoss(player, data, req["with_param"].ToString(), out Dictionary<string, object> row);
            Dictionary<string, object> body = new Dictionary<string, object>();
            if (boss == null) return new Reply { Body = body };
            List<object> ranks = (List<object>)row["rank_awards"];
            List<KeyValuePair<string, long>> order = BossRank(AsDict(boss["dps"]));
            for (int i = 0; i < order.Count; i++)
            {
                Dictionary<string, object> fighter = Store.GetPlayer(Convert.ToInt64(order[i].Key));
                body[(i + 1).ToString()] = new Dictionary<string, object>
                {
                    { "nick_name", fighter != null ? fighter["nick_name"] : "" }, { "dps_total", order[i].Value },
                    { "yl_awords", i < ranks.Count ? ranks[i] : "" }, { "player_id", Convert.ToInt64(order[i].Key) },
                };
            }
            return new Reply { Body = body };
        }

        // 2,200,1099: the cooldown of the boss of event id with_param ended for its refresh_cast
        // (gold). out_result 0 done, 1 the player cannot pay, 1000 the boss has gone.
        [Command("2,200,1099")]
        Reply EndBossCooldown(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> boss = HallBoss(player, data, req["with_param"].ToString(), out Dictionary<string, object> row);
            int result = 0;
            if (boss == null) result = 1000;
            else if (!PayAll(player, row["refresh_cast"].ToString())) result = 1;
            else
            {
                boss["challenge_time"] = 0L;
                Save(player);
            }
            return new Reply { Body = new Dictionary<string, object> { { "out_result", result } } };
        }

        // 2,200,1100: the player's records of killed bosses: monster id, name, rank, awards, time.
        [Command("2,200,1100")]
        Reply BossRecords(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            List<object> record = new List<object>();
            foreach (object r in (List<object>)Fief(player)["records"])
            {
                Dictionary<string, object> one = AsDict(r);
                record.AddRange(new[] { one["monster_id"], one["name"], one["rank"], one["awards"], one["time"] });
            }
            return new Reply { Body = new Dictionary<string, object> { { "record", record } } };
        }

        // 7,711: a raid's search, for the raid's copper (tongqian_expend): the next other player's
        // fief in turn, what a won raid takes (gain_percent of its treasury: fief_tongqian) and its
        // lord with his group (OtherPlayersInfo). result 0 found, 1000 the player cannot pay, 2000
        // no other fief.
        [Command("7,711")]
        Reply RaidSearch(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> raid = AsDict(data["raid"]);
            List<Dictionary<string, object>> rivals = Store.Players().FindAll(p => p["player_id"].ToString() != player["player_id"].ToString());
            Dictionary<string, object> body = new Dictionary<string, object> { { "result", 0 } };
            if (rivals.Count == 0) body["result"] = 2000;
            else if (!PayAll(player, "1,0," + raid["tongqian_expend"])) body["result"] = 1000;
            if (Convert.ToInt32(body["result"]) != 0) return new Reply { Body = body };

            long next = NumOf(player, "raid_next");
            Dictionary<string, object> enemy = rivals[(int)(next % rivals.Count)];
            player["raid_next"] = next + 1;
            player["raid_enemy"] = enemy["player_id"];
            Save(player);
            Fief(enemy);
            body["enemy_id"] = enemy["player_id"];
            body["tongqian_expend"] = raid["tongqian_expend"];
            body["fief_tongqian"] = TreasuryCopper(enemy, data) * NumOf(raid, "gain_percent") / 100;
            body["exchangecost"] = raid["exchange_cost"];
            foreach (KeyValuePair<string, object> kv in OtherPlayersInfo(new List<Dictionary<string, object>> { enemy })) body[kv.Key] = kv.Value;
            return new Reply { Body = body };
        }

        // 7,716: the raids on the player's fief that he may revenge (revenges, by id: the raider
        // (enemyId), whether revenged, what a revenge takes from the raider's treasury, when, the
        // raider's win and the copper taken), with the raiders and their groups.
        [Command("7,716")]
        Reply Revenges(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            Dictionary<string, object> body = new Dictionary<string, object>();
            if (!player.ContainsKey("revenges") || AsDict(player["revenges"]).Count == 0) return new Reply { Body = body };
            Dictionary<string, object> revenges = new Dictionary<string, object>();
            List<Dictionary<string, object>> raiders = new List<Dictionary<string, object>>();
            foreach (KeyValuePair<string, object> kv in AsDict(player["revenges"]))
            {
                Dictionary<string, object> row = new Dictionary<string, object>(AsDict(kv.Value));
                Dictionary<string, object> raider = Store.GetPlayer(NumOf(row, "enemyId"));
                if (raider == null) continue;
                if (!raiders.Exists(r => r["player_id"].ToString() == raider["player_id"].ToString())) raiders.Add(raider);
                Fief(raider);
                row["fief_tongqian"] = TreasuryCopper(raider, data) * NumOf(AsDict(data["raid"]), "gain_percent") / 100;
                revenges[kv.Key] = row;
            }
            player["revenge_count"] = 0L;
            Save(player);
            body["revenges"] = revenges;
            foreach (KeyValuePair<string, object> kv in OtherPlayersInfo(raiders)) body[kv.Key] = kv.Value;
            return new Reply { Body = body };
        }

        // 4,410 of a raid (type_battle 5) on enemy_player_id, or of a revenge (revenge_id): a win
        // takes gain_percent of the enemy's treasury. A raid is kept among the enemy's revenges; a
        // revenge is marked done.
        Reply RaidResult(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief.json"));
            long percent = NumOf(AsDict(data["raid"]), "gain_percent");
            Dictionary<string, object> enemy = Store.GetPlayer(Convert.ToInt64(req["enemy_player_id"]));
            string revengeId = req["revenge_id"].ToString();
            bool victory = req["is_victory"].ToString() == "1";
            Dictionary<string, object> revenges = player.TryGetValue("revenges", out object r) ? AsDict(r) : new Dictionary<string, object>();
            bool allowed = enemy != null && (revengeId == "0" ? NumOf(player, "raid_enemy") == NumOf(enemy, "player_id")
                : revenges.TryGetValue(revengeId, out object rv) && NumOf(AsDict(rv), "has_revenge") == 0 && NumOf(AsDict(rv), "enemyId") == NumOf(enemy, "player_id"));
            string awards = "";
            if (allowed)
            {
                long gain = 0;
                if (victory)
                {
                    long treasury = TreasuryCopper(enemy, data);
                    gain = treasury * percent / 100;
                    enemy["fief_tongqian"] = treasury - gain;
                    enemy["revenue_time"] = UnixNow();
                    if (gain > 0)
                    {
                        awards = "new#1,0," + gain;
                        Give(player, awards);
                    }
                }
                if (revengeId == "0")
                {
                    player.Remove("raid_enemy");
                    if (!enemy.ContainsKey("revenges")) enemy["revenges"] = new Dictionary<string, object>();
                    Dictionary<string, object> theirs = AsDict(enemy["revenges"]);
                    long id = 1;
                    foreach (string key in theirs.Keys) id = Math.Max(id, Convert.ToInt64(key) + 1);
                    theirs[id.ToString()] = new Dictionary<string, object>
                    {
                        { "enemyId", player["player_id"] }, { "has_revenge", 0L }, { "time", DateTime.Now.ToString("yyyy-MM-dd HH:mm") },
                        { "is_victory", victory ? 1L : 0L }, { "raven_tongqian", gain },
                    };
                    enemy["revenge_count"] = NumOf(enemy, "revenge_count") + 1;
                }
                else AsDict(revenges[revengeId])["has_revenge"] = 1L;
                Save(enemy);
                Save(player);
            }
            return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "is_victory", victory ? 1 : 0 },
                { "is_open_yyhl", 0 }, { "is_open_nhlx", 0 }, { "s_awards", awards.Length > 0 ? "[\"" + awards + "\"]" : "" }, { "caidan_awards", "" } } };
        }

        // Other players as the client's OtherPlayerHelper.GetOtherRoles reads them: each player's 13
        // fields, the cards and current group, their pc ids as others are shown them (Arena.cs).
        Dictionary<string, object> OtherPlayersInfo(List<Dictionary<string, object>> players)
        {
            List<string> roles = new List<string>(), cards = new List<string>(), groups = new List<string>();
            foreach (Dictionary<string, object> p in players)
            {
                roles.Add(string.Join(",", p["player_id"], p["face_id"], p["nick_name"].ToString().Replace(",", " "), p["vip"], p["lv"], p["fight_capacity"], 0, 0, "", "", 0, 0, 0));
                foreach (KeyValuePair<string, object> g in AsDict(p["groups"]))
                {
                    List<object> row = (List<object>)AsDict(g.Value)["cards"];
                    if (row[0].ToString() != "1") continue;
                    cards.AddRange(OtherCards(p, GroupPcIds(row).Concat(DeputyPcIds(row)).ToList()));
                    groups.Add(GroupString(p, new KeyValuePair<string, List<object>>(g.Key, row)));
                }
            }
            return new Dictionary<string, object>
            {
                { "is_simple", "0" }, { "other_players", string.Join(",", roles) }, { "other_cards", string.Join("#", cards) },
                { "other_groups", string.Join("#", groups) }, { "other_equipment", new Dictionary<string, object>() },
            };
        }

        // The player's fief cities that are open (player["fief_cities"]: level and when their
        // copper was last collected), the first opening at the start.
        Dictionary<string, object> FiefCities(Dictionary<string, object> player, Dictionary<string, object> data)
        {
            if (!player.ContainsKey("fief_cities"))
            {
                Dictionary<string, object> open = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in data)
                {
                    if (NumOf(AsDict(kv.Value), "open_at_start") == 1) open[kv.Key] = new Dictionary<string, object> { { "lv", 1L }, { "time", UnixNow() } };
                }
                player["fief_cities"] = open;
            }
            return AsDict(player["fief_cities"]);
        }

        // The copper an open city has made since it was last collected: its level's speed an hour,
        // up to its capacity.
        static long CityCopper(Dictionary<string, object> city, Dictionary<string, object> row)
        {
            Dictionary<string, object> level = AsDict(AsDict(row["levels"])[city["lv"].ToString()]);
            return Math.Min(NumOf(level, "capacity"), (UnixNow() - NumOf(city, "time")) * NumOf(level, "speed") / 3600);
        }

        // 2,292: the fief's cities (data/server/fief_cities.json) by id, as the client's
        // FiefUIModel reads them: an open city [1, copper made, level, top level, capacity, speed,
        // copper and gold to upgrade, next speed, next capacity, top speed, top capacity, name, x,
        // y, image], a closed one [0, copper and gold to open, name, x, y, image]; and the raid's
        // search cost.
        [Command("2,292")]
        Reply FiefCitiesInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief_cities.json"));
            Dictionary<string, object> open = FiefCities(player, data);
            Dictionary<string, object> cities = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in data)
            {
                Dictionary<string, object> row = AsDict(kv.Value);
                List<object> info;
                if (open.TryGetValue(kv.Key, out object c))
                {
                    Dictionary<string, object> city = AsDict(c);
                    Dictionary<string, object> levels = AsDict(row["levels"]);
                    long lv = NumOf(city, "lv");
                    Dictionary<string, object> level = AsDict(levels[lv.ToString()]), top = AsDict(levels[levels.Count.ToString()]);
                    Dictionary<string, object> next = lv < levels.Count ? AsDict(levels[(lv + 1).ToString()]) : top;
                    info = new List<object> { 1, CityCopper(city, row), lv, lv >= levels.Count ? 1 : 0, level["capacity"], level["speed"],
                        NumOf(level, "up_tongqian"), NumOf(level, "up_yuanbao"), next["speed"], next["capacity"], top["speed"], top["capacity"] };
                }
                else info = new List<object> { 0, row["open_tongqian"], row["open_yuanbao"] };
                info.AddRange(new[] { row["name"], row["x"], row["y"], row["img"] });
                cities[kv.Key] = info;
            }
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "fief_cities", cities }, { "pvp_search_expend", AsDict(AsDict(ReadData("fief.json"))["raid"])["tongqian_expend"] } } };
        }

        // 2,293 and 2,294: city fief_id opened or upgraded for its copper (is_tongqian 1) or gold,
        // which the client takes off itself (tongqian_expend, yuanbao_expend). code 0 done, 1000
        // too little copper, 2000 too little gold, 3000 already open (opening) or not open
        // (upgrading), 4000 at its top level.
        [Command("2,293")]
        Reply OpenFiefCity(Dictionary<string, object> req)
        {
            return ChangeFiefCity(req, true);
        }

        [Command("2,294")]
        Reply UpFiefCity(Dictionary<string, object> req)
        {
            return ChangeFiefCity(req, false);
        }

        Reply ChangeFiefCity(Dictionary<string, object> req, bool opening)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief_cities.json"));
            Dictionary<string, object> open = FiefCities(player, data);
            string id = req["fief_id"].ToString();
            bool byCopper = req["is_tongqian"].ToString() == "1";
            Dictionary<string, object> row = AsDict(data[id]);
            Dictionary<string, object> body = new Dictionary<string, object> { { "code", 0 }, { "tongqian_expend", 0 }, { "yuanbao_expend", 0 } };
            Dictionary<string, object> city = open.TryGetValue(id, out object c) ? AsDict(c) : null;
            Dictionary<string, object> price = row;
            string prefix = "open_";
            if (opening && city != null || !opening && city == null) body["code"] = 3000;
            else if (!opening)
            {
                price = AsDict(AsDict(row["levels"])[city["lv"].ToString()]);
                prefix = "up_";
                if (!price.ContainsKey("up_tongqian")) body["code"] = 4000;
            }
            if (Convert.ToInt32(body["code"]) != 0) return new Reply { Body = body };
            long cost = NumOf(price, prefix + (byCopper ? "tongqian" : "yuanbao"));
            if (!PayAll(player, (byCopper ? "1" : "3") + ",0," + cost))
            {
                body["code"] = byCopper ? 1000 : 2000;
                return new Reply { Body = body };
            }
            if (opening) open[id] = new Dictionary<string, object> { { "lv", 1L }, { "time", UnixNow() } };
            else
            {
                // What the city made so far is kept by moving its time on to the new speed.
                long made = CityCopper(city, row);
                city["lv"] = NumOf(city, "lv") + 1;
                long speed = NumOf(AsDict(AsDict(row["levels"])[city["lv"].ToString()]), "speed");
                city["time"] = UnixNow() - made * 3600 / speed;
            }
            Save(player);
            body[byCopper ? "tongqian_expend" : "yuanbao_expend"] = cost;
            return new Reply { Body = body };
        }

        // 2,295: the copper city fief_id has made, collected.
        [Command("2,295")]
        Reply FiefCityBonus(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = AsDict(ReadData("fief_cities.json"));
            string id = req["fief_id"].ToString();
            if (!FiefCities(player, data).TryGetValue(id, out object c)) return new Reply { Body = new Dictionary<string, object> { { "s_awards", "" } } };
            long copper = CityCopper(AsDict(c), AsDict(data[id]));
            AsDict(c)["time"] = UnixNow();
            string awards = "new#1,0," + copper;
            if (copper > 0) Give(player, awards);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "s_awards", copper > 0 ? "[\"" + awards + "\"]" : "" } } };
        }
    }
}
