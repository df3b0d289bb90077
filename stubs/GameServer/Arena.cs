// Stand-in for the game server's arena: each player's rank, points, fights, battle log and arena shop, the defence group, other players' cards.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // The arena's battles (who fought whom, the result, the statistics and the uploaded replay)
        // are the server's own state, kept in the run folder under this name.
        const string ArenaBattles = "arena_battles";

        // The sparam fields (RoleData.LoadPlayInfo) of the arena: the defence group, rank level,
        // rank name and rank badge.
        const int SparamArenaGuard = 7;
        const int SparamArenaLv = 8;
        const int SparamArenaLvName = 9;
        const int SparamArenaLvIcon = 10;

        static readonly object ArenaLock = new object();

        Dictionary<string, object> ArenaData()
        {
            return (Dictionary<string, object>)ReadData("arena.json");
        }

        // The player's arena state: rank level (0 until the rating games are played), points, rating
        // games and wins, the promotion series (qualifying, flags "1,0,..."), win streak, the last
        // result, the matched enemy, the battle begun, the log (newest first) and the shop.
        static Dictionary<string, object> ArenaState(Dictionary<string, object> player)
        {
            if (!player.TryGetValue("arena", out object a))
            {
                player["arena"] = a = new Dictionary<string, object>();
            }
            Dictionary<string, object> arena = (Dictionary<string, object>)a;
            foreach (string key in new[] { "rank_lv", "points", "rating_games", "rating_wins", "qualifying", "win_streak", "last_win", "enemy", "battle", "shop_refresh" })
            {
                if (!arena.ContainsKey(key)) arena[key] = 0L;
            }
            if (!arena.ContainsKey("flags")) arena["flags"] = string.Empty;
            if (!arena.ContainsKey("log")) arena["log"] = new List<object>();
            if (!arena.ContainsKey("shop_got")) arena["shop_got"] = new List<object>();
            if (!player.ContainsKey("arena_fight_count")) player["arena_fight_count"] = 0L;
            return arena;
        }

        static long Num(Dictionary<string, object> dic, string key)
        {
            return Convert.ToInt64(dic[key]);
        }

        Dictionary<string, object> ArenaRank(Dictionary<string, object> data, long lv)
        {
            return (Dictionary<string, object>)((Dictionary<string, object>)data["ranks"])[lv.ToString()];
        }

        // The rank level, name and badge kept in the player's sparam, as the client reads them.
        void SetArenaSparam(Dictionary<string, object> data, Dictionary<string, object> player)
        {
            Dictionary<string, object> arena = ArenaState(player);
            Dictionary<string, object> rank = ArenaRank(data, Num(arena, "rank_lv"));
            SetSparam(player, SparamArenaLv, arena["rank_lv"].ToString());
            SetSparam(player, SparamArenaLvName, rank["name"].ToString());
            SetSparam(player, SparamArenaLvIcon, rank["img"].ToString());
        }

        // A stored player, or the server's own opponent (data/server/arena.json "robot") by its id.
        Dictionary<string, object> ArenaPlayer(Dictionary<string, object> data, long id)
        {
            Dictionary<string, object> robot = (Dictionary<string, object>)data["robot"];
            if (Num(robot, "player_id") == id) return robot;
            return Store.GetPlayer(id);
        }

        // The player as one of the client's 13-field role strings (OtherPlayerHelper.CreateOtherRole).
        string RoleString(Dictionary<string, object> data, Dictionary<string, object> player)
        {
            long lv = Num(ArenaState(player), "rank_lv");
            Dictionary<string, object> rank = ArenaRank(data, lv);
            return string.Join(",", player["player_id"], player["face_id"], player["nick_name"].ToString().Replace(",", " "), player["vip"], player["lv"],
                player["fight_capacity"], player["protected_time"], lv, rank["name"], rank["img"], 0, 0, 0);
        }

        // The player's arena defence group (sparam field 7), or the current group where that one has
        // no cards: the stored row (current flag, deputies, tactics, five pc id, x, y slots, name, ...).
        static KeyValuePair<string, List<object>> GuardGroup(Dictionary<string, object> player)
        {
            Dictionary<string, object> groups = (Dictionary<string, object>)player["groups"];
            string[] sparam = player["sparam"].ToString().Split('#');
            string num = sparam.Length > SparamArenaGuard ? sparam[SparamArenaGuard] : string.Empty;
            if (groups.TryGetValue(num, out object g) && GroupPcIds((List<object>)((Dictionary<string, object>)g)["cards"]).Count > 0)
            {
                return new KeyValuePair<string, List<object>>(num, (List<object>)((Dictionary<string, object>)g)["cards"]);
            }
            foreach (KeyValuePair<string, object> kv in groups)
            {
                List<object> row = (List<object>)((Dictionary<string, object>)kv.Value)["cards"];
                if (Convert.ToInt64(row[0]) == 1) return new KeyValuePair<string, List<object>>(kv.Key, row);
            }
            return new KeyValuePair<string, List<object>>(string.Empty, null);
        }

        static List<long> GroupPcIds(List<object> row)
        {
            List<long> pcIds = new List<long>();
            for (int i = 0; i < 5; i++)
            {
                long pcId = Convert.ToInt64(row[3 + i * 3]);
                if (pcId != 0) pcIds.Add(pcId);
            }
            return pcIds;
        }

        // The pc ids of the group's deputies ("card,deputy,deputy,deputy,..."), as they are kept.
        static IEnumerable<long> DeputyPcIds(List<object> row)
        {
            return row[1].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).Where(pcId => pcId != 0);
        }

        // A card's pc id as other players are shown it: every player's pc ids count from 1 here, and a
        // battle keeps both sides' cards by pc id, so another's carry their player id (pc ids below
        // OtherPcIdBase).
        static long OtherPcId(Dictionary<string, object> player, long pcId)
        {
            return pcId == 0 ? 0 : Num(player, "player_id") * OtherPcIdBase + pcId;
        }

        const long OtherPcIdBase = 1000;

        // The group as the client's other group string (CardGroupModel.CreateOtherGroup): player id;
        // deputies; tactics; five pc ids, five x, five y; current; group number; equipment.
        static string GroupString(Dictionary<string, object> player, KeyValuePair<string, List<object>> group)
        {
            List<object> row = group.Value;
            List<string> slots = new List<string>();
            for (int part = 0; part < 3; part++)
            {
                for (int i = 0; i < 5; i++)
                {
                    long value = Convert.ToInt64(row[3 + i * 3 + part]);
                    slots.Add((part == 0 ? OtherPcId(player, value) : value).ToString());
                }
            }
            string deputies = string.Join(",", row[1].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(pcId => OtherPcId(player, long.Parse(pcId))));
            return string.Join(";", player["player_id"], deputies, row[2], string.Join(",", slots), 1, group.Key, string.Empty);
        }

        // The player's cards of those pc ids as other players are shown them.
        static List<string> OtherCards(Dictionary<string, object> player, ICollection<long> pcIds)
        {
            List<string> cards = new List<string>();
            foreach (object c in (List<object>)player["cards"])
            {
                string[] fields = c.ToString().Split(',');
                if (!pcIds.Contains(Convert.ToInt64(fields[0]))) continue;
                fields[0] = OtherPcId(player, Convert.ToInt64(fields[0])).ToString();
                cards.Add(string.Join(",", fields));
            }
            return cards;
        }

        // 2,200,2301: the arena's title, texts and the season awards by rank (the award preview);
        // s_awards the season awards waiting for the player (none: the season runs). The player's
        // rank is kept in its sparam from here on.
        [Command("2,200,2301")]
        Reply ArenaInit(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            SetArenaSparam(data, player);
            Save(player);
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { "arena_title", data["title"] }, { "arena_desc", data["desc"] }, { "arena_season_time_desc", data["season_time_desc"] },
                { "arena_img", data["img"] }, { "resultCode", 0 }, { "resultMessage", string.Empty }, { "season_awards", data["season_awards"] },
                { "s_awards", string.Empty }, { "season_awards_desc", data["season_awards_desc"] },
            };
            return new Reply { Body = body };
        }

        // 2,200,2302: the player's rank, points, rating games, promotion series and fights (used of
        // the day's total plus those bought), and the ranks of every ranked player ("1") or of the
        // top rank's ("2"), keyed by nick name, by place.
        [Command("2,200,2302")]
        Reply ArenaRankInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            Dictionary<string, object> arena = ArenaState(player);
            Dictionary<string, object> rank = ArenaRank(data, Num(arena, "rank_lv"));
            long top = ((Dictionary<string, object>)data["ranks"]).Keys.Max(k => Convert.ToInt64(k));
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { "player_rank_lv", arena["rank_lv"] }, { "rank_lv_img", rank["img"] }, { "rank_lv_name", rank["name"] },
                { "is_qualifying_game", arena["qualifying"] }, { "player_rating_game_now", arena["rating_games"] }, { "rating_game_need", data["rating_game_need"] },
                { "qualifying_game_now", arena["flags"].ToString().Length == 0 ? 0 : arena["flags"].ToString().Split(',').Length },
                { "qualifying_game_total", data["qualifying_game_total"] }, { "update_point_now", arena["points"] }, { "update_point_total", rank["points"] },
                { "qualifying_game_victory_flag", arena["flags"] }, { "player_arena_fight_count", player["arena_fight_count"] },
                { "arena_fight_count_total", data["fight_count_total"] }, { "season_close_desc", string.Empty }, { "season_is_close", 0 },
            };
            List<Dictionary<string, object>> ranked = Store.Players().Where(p => Num(ArenaState(p), "rank_lv") > 0).ToList();
            if (req["with_param"].ToString() == "2") ranked = ranked.Where(p => Num(ArenaState(p), "rank_lv") == top).ToList();
            ranked.Sort((a, b) => Num(ArenaState(a), "rank_lv") != Num(ArenaState(b), "rank_lv")
                ? Num(ArenaState(b), "rank_lv").CompareTo(Num(ArenaState(a), "rank_lv")) : Num(ArenaState(b), "points").CompareTo(Num(ArenaState(a), "points")));
            Dictionary<string, object> list = new Dictionary<string, object>();
            for (int i = 0; i < ranked.Count; i++)
            {
                Dictionary<string, object> other = ArenaState(ranked[i]);
                list[ranked[i]["nick_name"].ToString()] = new Dictionary<string, object>
                {
                    { "list_player_id", ranked[i]["player_id"] }, { "list_rank_lv", i + 1 }, { "list_player_update_point", other["points"] },
                    { "list_qualifying_game_need", data["qualifying_game_total"] }, { "list_qualifying_game_victory_flag", other["flags"] },
                    { "rise_or_fall", other["last_win"] }, { "is_promotion", other["qualifying"] },
                };
            }
            body["rank_list"] = list;
            return new Reply { Body = body };
        }

        // 2,200,2303: an opponent for the player: the stored player with a defence group nearest in
        // rank and points, or the server's own (data/server/arena.json "robot") where there is none,
        // with the full cards of its group (is_simple 0: the battle fights these cards as they come,
        // and a simple card has no side). The player's record comes as player_info.
        [Command("2,200,2303")]
        Reply ArenaMatching(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            Dictionary<string, object> arena = ArenaState(player);
            long score = Num(arena, "rank_lv") * 1000 + Num(arena, "points");
            Dictionary<string, object> enemy = Store.Players()
                .Where(p => Num(p, "player_id") != Num(player, "player_id") && GuardGroup(p).Value != null && GroupPcIds(GuardGroup(p).Value).Count > 0)
                .OrderBy(p => Math.Abs(Num(ArenaState(p), "rank_lv") * 1000 + Num(ArenaState(p), "points") - score))
                .FirstOrDefault() ?? (Dictionary<string, object>)data["robot"];
            arena["enemy"] = enemy["player_id"];
            Save(player);

            KeyValuePair<string, List<object>> group = GuardGroup(enemy);
            List<string> cards = OtherCards(enemy, GroupPcIds(group.Value).Concat(DeputyPcIds(group.Value)).ToList());
            Dictionary<string, object> enemyRank = ArenaRank(data, Num(ArenaState(enemy), "rank_lv"));
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { "player_info", PlayerInfoJson(player) }, { "current_time_stamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "wait_time", data["wait_time"] },
                { "enemy_player_rank_lv", ArenaState(enemy)["rank_lv"] }, { "enemy_player_rank_lv_img", enemyRank["img"] }, { "is_simple", 0 },
                { "other_players", RoleString(data, enemy) }, { "other_cards", string.Join("#", cards) }, { "other_groups", GroupString(enemy, group) },
                { "other_equipment", new Dictionary<string, object>() },
            };
            return new Reply { Body = body };
        }

        // 2,200,2002: the full cards ("cards") of other players' pc ids "pcid,pcid,..." (OtherPcId),
        // for a group shown in the simple form.
        [Command("2,200,2002")]
        Reply OtherPlayerCards(Dictionary<string, object> req)
        {
            Dictionary<string, object> data = ArenaData();
            List<object> cards = new List<object>();
            foreach (IGrouping<long, long> owned in req["with_param"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).GroupBy(pcId => pcId / OtherPcIdBase))
            {
                Dictionary<string, object> other = ArenaPlayer(data, owned.Key);
                if (other != null) cards.AddRange(OtherCards(other, owned.Select(pcId => pcId % OtherPcIdBase).ToList()));
            }
            return new Reply { Body = new Dictionary<string, object> { { "cards", cards } } };
        }

        // 2,200,2308: a battle begun with the matched opponent (with_param its player id): one of the
        // day's fights used, the battle kept with a new battleId. resultCode 1 when the opponent is not
        // the one matched (a match is fought once), 2 when no fights are left.
        [Command("2,200,2308")]
        Reply ArenaBeginBattle(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            Dictionary<string, object> arena = ArenaState(player);
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultCode", 0 }, { "battleId", 0 } };
            if (Num(arena, "enemy") == 0 || arena["enemy"].ToString() != req["with_param"].ToString()) body["resultCode"] = 1;
            else if (Num(player, "arena_fight_count") >= Num(data, "fight_count_total")) body["resultCode"] = 2;
            else
            {
                lock (ArenaLock)
                {
                    Dictionary<string, object> state = Store.GetState(ArenaBattles);
                    long id = NumOf(state, "next_id") + 1;
                    if (!state.ContainsKey("battles")) state["battles"] = new Dictionary<string, object>();
                    ((Dictionary<string, object>)state["battles"])[id.ToString()] = new Dictionary<string, object>
                    {
                        { "attacker", player["player_id"] }, { "defender", arena["enemy"] }, { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() }, { "result", -1L },
                    };
                    state["next_id"] = id;
                    Store.SaveState(ArenaBattles, state);
                    arena["battle"] = id;
                    arena["enemy"] = 0L;
                    body["battleId"] = id;
                }
                player["arena_fight_count"] = Num(player, "arena_fight_count") + 1;
                Save(player);
            }
            return new Reply { Body = body };
        }

        // 2,200,2305: "0" leaves the match (the opponent is let go); "<1 won|0 lost>,<statistics>!<win
        // data>" ends the battle begun: the rank rules of data/server/arena.json move the player's
        // rating games, points, promotion series and rank, the awards are given, the fight (and a win)
        // counts for the daily tasks, the battle goes into both players' logs. A battle's end counts
        // once: a second gives nothing and changes nothing.
        [Command("2,200,2305")]
        Reply ArenaBattleFinally(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            Dictionary<string, object> arena = ArenaState(player);
            string param = req["with_param"].ToString();
            if (param == "0")
            {
                arena["enemy"] = 0L;
                Save(player);
                return new Reply { Body = new Dictionary<string, object> { { "resultCode", 0 } } };
            }
            bool victory = param.StartsWith("1,");
            string detail = param.Substring(param.IndexOf(',') + 1).Split('!')[0];

            long change = 0, lsInterrupt = 0;
            bool beginQualifying = false, promoted = false, failed = false, demoted = false;
            string status = "0", awards = string.Empty, promotionAwards = string.Empty, streakAwards = string.Empty;
            Dictionary<string, object> battle = null, enemy = null;
            long battleId = Num(arena, "battle");
            lock (ArenaLock)
            {
                Dictionary<string, object> state = Store.GetState(ArenaBattles);
                Dictionary<string, object> battles = state.TryGetValue("battles", out object b) ? (Dictionary<string, object>)b : new Dictionary<string, object>();
                if (battles.TryGetValue(battleId.ToString(), out object o) && Num((Dictionary<string, object>)o, "result") == -1)
                {
                    battle = (Dictionary<string, object>)o;
                    battle["result"] = victory ? 1L : 0L;
                    battle["detail"] = detail;
                    Store.SaveState(ArenaBattles, state);
                }
            }
            if (battle != null)
            {
                enemy = ArenaPlayer(data, Num(battle, "defender"));
                long lv = Num(arena, "rank_lv"), points = Num(arena, "points");
                long top = ((Dictionary<string, object>)data["ranks"]).Keys.Max(k => Convert.ToInt64(k));
                long total = Num(ArenaRank(data, lv), "points");
                if (lv == 0)
                {
                    // Rating games: after the last, the rank of the games won (at least the first).
                    status = "1";
                    arena["rating_games"] = Num(arena, "rating_games") + 1;
                    if (victory) arena["rating_wins"] = Num(arena, "rating_wins") + 1;
                    if (Num(arena, "rating_games") >= Num(data, "rating_game_need"))
                    {
                        arena["rank_lv"] = Math.Min(top, Math.Max(1, Num(arena, "rating_wins")));
                        arena["points"] = 0L;
                        promoted = true;
                    }
                }
                else if (Num(arena, "qualifying") == 1)
                {
                    // The promotion series: most of its games won moves the player up a rank.
                    status = "3";
                    string flags = arena["flags"].ToString();
                    arena["flags"] = flags = flags.Length == 0 ? (victory ? "1" : "0") : flags + (victory ? ",1" : ",0");
                    long games = Num(data, "qualifying_game_total"), need = games / 2 + 1;
                    long wins = flags.Split(',').Count(f => f == "1"), losses = flags.Split(',').Count(f => f == "0");
                    if (wins >= need)
                    {
                        arena["rank_lv"] = lv + 1;
                        arena["points"] = 0L;
                        promoted = true;
                        promotionAwards = data["promotion_awards"].ToString();
                    }
                    else if (losses > games - need)
                    {
                        arena["points"] = Math.Max(0, total - Num(data, "lose_point"));
                        failed = true;
                    }
                    if (promoted || failed)
                    {
                        arena["qualifying"] = 0L;
                        arena["flags"] = string.Empty;
                    }
                }
                else if (victory)
                {
                    change = Num(data, "win_point");
                    arena["points"] = points + change;
                    if (lv < top && points + change >= total)
                    {
                        // Points up to the rank's total begin the promotion series.
                        status = "2";
                        arena["points"] = total;
                        arena["qualifying"] = 1L;
                        beginQualifying = true;
                    }
                }
                else if (points == 0 && lv > 1)
                {
                    status = "4";
                    arena["rank_lv"] = lv - 1;
                    arena["points"] = Num(ArenaRank(data, lv - 1), "points") / 2;
                    demoted = true;
                }
                else
                {
                    change = -Math.Min(points, Num(data, "lose_point"));
                    arena["points"] = points + change;
                }

                arena["win_streak"] = victory ? Num(arena, "win_streak") + 1 : 0L;
                arena["last_win"] = victory ? 1L : 0L;
                arena["battle"] = 0L;
                arena["enemy"] = 0L;
                awards = data[victory ? "win_awards" : "lose_awards"].ToString();
                if (victory && Num(arena, "win_streak") == Num(data, "win_streak_count")) streakAwards = data["win_streak_awards"].ToString();
                foreach (string extra in new[] { promotionAwards, streakAwards }.Where(a => a.Length > 0)) awards += "," + extra;
                Give(player, "new#" + awards);
                SetArenaSparam(data, player);
                CountTask(player, "arena");
                if (victory) CountTask(player, "win");

                AddArenaLog(data, arena, new Dictionary<string, object>
                {
                    { "battle_id", battleId }, { "enemy", enemy["player_id"] }, { "battle_result", victory ? 1L : 0L },
                    { "battle_type", status }, { "is_actively_attack", 1L }, { "update_point", change },
                });
                Save(player);
                if (enemy != data["robot"])
                {
                    Dictionary<string, object> defence = ArenaState(enemy);
                    if (victory && Num(defence, "win_streak") > 0)
                    {
                        lsInterrupt = Num(defence, "win_streak");
                    }
                    AddArenaLog(data, defence, new Dictionary<string, object>
                    {
                        { "battle_id", battleId }, { "enemy", player["player_id"] }, { "battle_result", victory ? 0L : 1L },
                        { "battle_type", "0" }, { "is_actively_attack", 0L }, { "update_point", 0L },
                    });
                    Save(enemy);
                }
            }

            Dictionary<string, object> rankNow = ArenaRank(data, Num(arena, "rank_lv"));
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { "is_begin_qualifying_game", beginQualifying ? 1 : 0 }, { "is_promotion_success", promoted ? 1 : failed ? 2 : 0 },
                { "is_sub_rank_lv", demoted ? 1 : 0 }, { "promotion_duang", data["promotion_effect"] }, { "sub_duang", data["demotion_effect"] },
                { "is_qualifying_game", arena["qualifying"] }, { "ls_interrupt_count", lsInterrupt }, { "update_point", change },
                { "s_promotion_success_awards", promotionAwards }, { "player_ls_count", arena["win_streak"] }, { "player_rating_game_now", arena["rating_games"] },
                { "player_qualifying_game_success_count", arena["flags"].ToString().Split(',').Count(f => f == "1") },
                { "rank_name_temp", rankNow["name"] }, { "rank_img_temp", rankNow["badge"] },
                { "arena_fight_count_remain", Num(data, "fight_count_total") - Num(player, "arena_fight_count") },
                { "s_win_streak_awards_out", streakAwards }, { "player_rank_score_pre", arena["points"] },
                { "enemy_player_rank_score_pre", enemy != null ? ArenaState(enemy)["points"] : 0L },
            };
            if (awards.Length > 0) body["s_awards"] = "[\"new#" + awards + "\"]";
            return new Reply { Body = body };
        }
    
        // A battle at the head of a player's log, which keeps data/server/arena.json's log_max.
        static void AddArenaLog(Dictionary<string, object> data, Dictionary<string, object> arena, Dictionary<string, object> entry)
        {
            List<object> log = (List<object>)arena["log"];
            log.Insert(0, entry);
            while (log.Count > Num(data, "log_max")) log.RemoveAt(log.Count - 1);
        }

        // 2,200,2306: the player's battle log by battle id: the opponent's role string, won, the kind
        // (1 rating game, 2 a promotion series begun, 3 its games, 4 demoted, 0 points), attacked or
        // defended, the points won or lost; list_rank 1 the newest.
        [Command("2,200,2306")]
        Reply ArenaBattleLog(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            Dictionary<string, object> body = new Dictionary<string, object>();
            long place = 1;
            foreach (Dictionary<string, object> entry in ((List<object>)ArenaState(player)["log"]).Cast<Dictionary<string, object>>())
            {
                Dictionary<string, object> enemy = ArenaPlayer(data, Num(entry, "enemy"));
                if (enemy == null) continue;
                body[entry["battle_id"].ToString()] = new Dictionary<string, object>
                {
                    { "other_players", RoleString(data, enemy) }, { "battle_result", entry["battle_result"] }, { "battle_type", entry["battle_type"] },
                    { "is_actively_attack", entry["is_actively_attack"] }, { "list_rank", place++ }, { "update_point", entry["update_point"] },
                };
            }
            return new Reply { Body = body };
        }

        // 2,200,2307: a battle of the player's log (with_param its id): the statistics the attacker's
        // client sent ("red;blue", each card "pc id,attack,skill attack,healed,damaged,time,kills,
        // skills" joined by '#'), both sides' cards and the defender's group; an empty
        // battle_detail for a battle not in the log.
        [Command("2,200,2307")]
        Reply ArenaBattleDetails(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            string id = req["with_param"].ToString();
            Dictionary<string, object> detail = new Dictionary<string, object> { { "battle_detail", string.Empty }, { "other_cards", string.Empty }, { "other_groups", string.Empty } };
            Dictionary<string, object> battles = Store.GetState(ArenaBattles).TryGetValue("battles", out object b) ? (Dictionary<string, object>)b : new Dictionary<string, object>();
            bool inLog = ((List<object>)ArenaState(player)["log"]).Cast<Dictionary<string, object>>().Any(e => e["battle_id"].ToString() == id);
            if (inLog && battles.TryGetValue(id, out object o) && ((Dictionary<string, object>)o).ContainsKey("detail"))
            {
                Dictionary<string, object> battle = (Dictionary<string, object>)o;
                Dictionary<string, object> attacker = ArenaPlayer(data, Num(battle, "attacker")), defender = ArenaPlayer(data, Num(battle, "defender"));
                // Both sides' cards as the attacker's client fought them: its own, and the defender's as
                // others are shown them.
                List<string> cards = new List<string>();
                if (attacker != null) cards.AddRange(((List<object>)attacker["cards"]).Select(c => c.ToString()));
                if (defender != null) cards.AddRange(OtherCards(defender, ((List<object>)defender["cards"]).Select(c => Convert.ToInt64(c.ToString().Split(',')[0])).ToList()));
                detail["battle_detail"] = battle["detail"];
                detail["other_cards"] = string.Join("#", cards);
                detail["other_groups"] = defender != null && GuardGroup(defender).Value != null ? GroupString(defender, GuardGroup(defender)) : string.Empty;
            }
            return new Reply { Body = new Dictionary<string, object> { { id, detail } } };
        }

        // 3,321: the player's defence group ("num") of the arena (type 3, sparam field 7) or of the
        // ring (type 1, leitaiNum); result 1 for a group without cards or another type.
        [Command("3,321")]
        Reply SetGuardGroup(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string num = req["num"].ToString(), type = req["type"].ToString();
            Dictionary<string, object> groups = (Dictionary<string, object>)player["groups"];
            long result = 0;
            if (!groups.TryGetValue(num, out object g) || GroupPcIds((List<object>)((Dictionary<string, object>)g)["cards"]).Count == 0) result = 1;
            else if (type == "3") SetSparam(player, SparamArenaGuard, num);
            else if (type == "1") player["leitaiNum"] = Convert.ToInt64(num);
            else result = 1;
            if (result == 0) Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result", result } } };
        }

        // 2,200,2304: the arena shop of data/server/arena.json ("1,0" shows, "2,0" refreshes for
        // refresh_price, "3,<goods id>" buys for its c_resource, paid in tiger tallies (22) won in
        // fights); bought goods stay marked until a refresh. resultMsg 0 done, 2 cannot pay, 3 bought
        // already, 5 no refreshes left.
        [Command("2,200,2304")]
        Reply ArenaShop(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = ArenaData();
            Dictionary<string, object> arena = ArenaState(player);
            Dictionary<string, object> shop = (Dictionary<string, object>)data["shop"];
            Dictionary<string, object> goods = (Dictionary<string, object>)shop["goods"];
            List<object> got = (List<object>)arena["shop_got"];
            string[] param = req["with_param"].ToString().Split(',');
            long refreshes = Num(shop, "refresh_count") - Num(arena, "shop_refresh");
            string cost = param[0] == "2" ? shop["refresh_price"].ToString() : param[0] == "3" && goods.TryGetValue(param[1], out object row) ? ((Dictionary<string, object>)row)["c_resource"].ToString() : null;
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMsg", 0 } };
            if (param[0] == "3" && (cost == null || got.Contains(param[1]))) body["resultMsg"] = 3;
            else if (param[0] == "2" && refreshes <= 0) body["resultMsg"] = 5;
            else if (cost != null && !PayAll(player, cost)) body["resultMsg"] = 2;
            else if (cost != null)
            {
                body["s_subawards"] = cost;
                if (param[0] == "2")
                {
                    got.Clear();
                    arena["shop_refresh"] = Num(arena, "shop_refresh") + 1;
                    refreshes--;
                }
                else
                {
                    string award = ((Dictionary<string, object>)goods[param[1]])["s_goods"].ToString();
                    Give(player, "new#" + award);
                    got.Add(param[1]);
                    body["s_awards"] = "[\"new#" + award + "\"]";
                }
                Save(player);
            }
            Dictionary<string, object> list = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in goods)
            {
                list[kv.Key] = new Dictionary<string, object>((Dictionary<string, object>)kv.Value) { ["IsExchanged"] = got.Contains(kv.Key) ? 1 : 0 };
            }
            body["goods_list"] = list;
            body["remain_refresh_count"] = refreshes;
            body["refresh_price"] = shop["refresh_price"];
            body["player_hf_info"] = "22,0," + Owned(player, "22", "0");
            return new Reply { Body = body };
        }
    }
}
