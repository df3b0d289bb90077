// Stand-in for the cross-server tournament (KuaFu): sign-up, bids, the group draws, bets and the prize pool, fights and their records, the hall of fame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    // The tournament is kept in cross.json in the run folder: its season and stage (0 sign-up, odd
    // stages a round's draw, even stages its fights, 9/10 the final, 11 the hall of fame), the
    // entrants ("<gsid>-<player id>"), the players' saved groups, the draws, fights, bets and the
    // awards waiting to be shown, and per season the champion. Its content is data/server/cross.json.
    // The seats that no player of a server takes are filled with that server's rivals, made from
    // the data's lineups and named from names.json.
    public partial class Server
    {
        Dictionary<string, object> _cross;
        // User id to the game server that user last logged in to (2,211 "gsid").
        readonly Dictionary<long, long> _gameServers = new Dictionary<long, long>();

        // 2,211: the game server is noted, the tournament names players by it.
        void NoteGameServer(Dictionary<string, object> req)
        {
            if (!req.TryGetValue("gsid", out object gsid)) return;
            lock (_gameServers) _gameServers[UserId(req)] = Convert.ToInt64(gsid);
            Dictionary<string, object> player = Store.GetPlayer(UserId(req));
            if (player == null) return;
            player["gsid"] = Convert.ToInt64(gsid);
            Save(player);
        }

        Dictionary<string, object> Cross()
        {
            if (_cross != null) return _cross;
            _cross = Store.GetState("cross");
            if (_cross.Count == 0) _cross = NewCross(1, new Dictionary<string, object>(), new Dictionary<string, object>());
            return _cross;
        }

        Dictionary<string, object> NewCross(long season, Dictionary<string, object> history, Dictionary<string, object> groups)
        {
            return new Dictionary<string, object>
            {
                { "season", season }, { "stage", 0L }, { "stage_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                { "entrants", new Dictionary<string, object>() }, { "groups", groups }, { "draws", new Dictionary<string, object>() },
                { "fights", new List<object>() }, { "pending", new Dictionary<string, object>() }, { "tickets", new List<object>() },
                { "pool", Convert.ToInt64(CrossData()["pool_base"]) }, { "awards", new Dictionary<string, object>() }, { "bet_round", 0L },
                { "history", history },
            };
        }

        void SaveCross()
        {
            Store.SaveState("cross", _cross);
        }

        Dictionary<string, object> CrossData()
        {
            return (Dictionary<string, object>)ReadData("cross.json");
        }

        static Dictionary<string, object> CrossDic(Dictionary<string, object> d, string key)
        {
            if (!d.TryGetValue(key, out object o) || o == null) d[key] = o = new Dictionary<string, object>();
            return (Dictionary<string, object>)o;
        }

        static long CrossNum(Dictionary<string, object> d, string key)
        {
            return d.TryGetValue(key, out object o) && o != null && o.ToString().Length > 0 ? Convert.ToInt64(o) : 0;
        }

        long GameServerOf(Dictionary<string, object> player)
        {
            if (player.TryGetValue("gsid", out object g)) return Convert.ToInt64(g);
            lock (_gameServers) return _gameServers.TryGetValue(Convert.ToInt64(player["player_id"]), out long gsid) ? gsid : 1;
        }

        string CrossGpId(Dictionary<string, object> player)
        {
            return GameServerOf(player) + "-" + player["player_id"];
        }

        // The player's place in the arena's ranking (player["arena"]: rank level, then points), 0 unranked.
        long ArenaPlace(Dictionary<string, object> player)
        {
            Func<Dictionary<string, object>, long[]> rank = p => p.TryGetValue("arena", out object a) && a is Dictionary<string, object> arena
                ? new[] { CrossNum(arena, "rank_lv"), CrossNum(arena, "points") } : new long[2];
            long[] own = rank(player);
            if (own[0] == 0) return 0;
            long place = 1;
            foreach (Dictionary<string, object> other in Store.Players())
            {
                long[] r = rank(other);
                if (r[0] > own[0] || r[0] == own[0] && r[1] > own[1]) place++;
            }
            return place;
        }

        // The servers of the tournament: the stand-in's own (servers.json) and the others of the data.
        Dictionary<string, object> CrossServers()
        {
            Dictionary<string, object> servers = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in ServerList()) servers[kv.Key] = ((Dictionary<string, object>)kv.Value)["name"];
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)CrossData()["other_servers"]) servers[kv.Key] = kv.Value;
            return servers;
        }

        static string CrossError(Dictionary<string, object> data, string key)
        {
            return ((Dictionary<string, object>)data["errors"])[key].ToString();
        }

        // The round of a stage 1-10 (1-4, 5 the final); 0 for sign-up and the hall of fame.
        static int CrossRoundOf(long stage)
        {
            return stage >= 1 && stage <= 10 ? (int)(stage + 1) / 2 : 0;
        }

        // The groups of a round's draw: [{groupid, name, players: [gpId, ...]}].
        static List<object> RoundDraw(Dictionary<string, object> cross, int round)
        {
            Dictionary<string, object> draws = CrossDic(cross, "draws");
            return draws.TryGetValue(round.ToString(), out object d) ? (List<object>)d : new List<object>();
        }

        static Dictionary<string, object> CrossGroupOf(Dictionary<string, object> cross, int round, string gpId)
        {
            foreach (object g in RoundDraw(cross, round))
            {
                if (((List<object>)((Dictionary<string, object>)g)["players"]).Contains(gpId)) return (Dictionary<string, object>)g;
            }
            return null;
        }

        // A player's card strings (the pool of the saved groups) or a rival's, joined by '#'.
        string CrossCards(Dictionary<string, object> cross, string gpId)
        {
            Dictionary<string, object> entrant = CrossDic(cross, "entrants").TryGetValue(gpId, out object e) ? (Dictionary<string, object>)e : null;
            if (entrant != null && CrossNum(entrant, "user_id") == 0) return string.Join("#", (List<object>)entrant["cards"]);
            Dictionary<string, object> saved = SavedGroups(cross, gpId);
            Dictionary<string, object> player = Store.GetPlayer(Convert.ToInt64(gpId.Split('-')[1]));
            if (saved == null || player == null) return string.Empty;
            List<string> pcids = new List<string>(saved["pcids"].ToString().Split(','));
            List<string> cards = new List<string>();
            foreach (object c in (List<object>)player["cards"])
            {
                if (pcids.Contains(c.ToString().Split(',')[0])) cards.Add(c.ToString());
            }
            return string.Join("#", cards);
        }

        static Dictionary<string, object> SavedGroups(Dictionary<string, object> cross, string gpId)
        {
            return CrossDic(cross, "groups").TryGetValue(gpId, out object s) ? (Dictionary<string, object>)s : null;
        }

        // Group "num" (1-3) of a player or a rival as its s_params, "" if none.
        string DeckOf(Dictionary<string, object> cross, string gpId, string num)
        {
            Dictionary<string, object> entrant = CrossDic(cross, "entrants").TryGetValue(gpId, out object e) ? (Dictionary<string, object>)e : null;
            Dictionary<string, object> groups = entrant != null && CrossNum(entrant, "user_id") == 0 ? (Dictionary<string, object>)entrant["groups"]
                : SavedGroups(cross, gpId) is Dictionary<string, object> saved ? (Dictionary<string, object>)saved["groups"] : new Dictionary<string, object>();
            if (!groups.TryGetValue(num, out object g)) return string.Empty;
            return g is Dictionary<string, object> gd ? gd["s_params"].ToString() : g.ToString();
        }

        // The generals of a deck in place order: pc id and strength (card.json's hp, strength and
        // intelligence times its level).
        List<KeyValuePair<string, long>> DeckGenerals(Dictionary<string, object> cross, string gpId, string num)
        {
            List<KeyValuePair<string, long>> generals = new List<KeyValuePair<string, long>>();
            string deck = DeckOf(cross, gpId, num);
            if (deck.Length == 0) return generals;
            Dictionary<string, string> cards = new Dictionary<string, string>();
            foreach (string c in CrossCards(cross, gpId).Split('#'))
            {
                if (c.Length > 0) cards[c.Split(',')[0]] = c;
            }
            Dictionary<string, object> table = ReadTable("card.json");
            string[] poses = deck.Split(';')[3].Split(',');
            for (int i = 0; i < 5 && i < poses.Length; i++)
            {
                if (!cards.TryGetValue(poses[i], out string card)) continue;
                string[] f = card.Split(',');
                if (!table.TryGetValue(f[1], out object row)) continue;
                List<object> r = (List<object>)row;
                generals.Add(new KeyValuePair<string, long>(poses[i], (Convert.ToInt64(r[4]) + Convert.ToInt64(r[5]) + Convert.ToInt64(r[6])) * Convert.ToInt64(f[2])));
            }
            return generals;
        }

        // A side of a rival fight's record, as a battle's statistics (FinallyDialogCtrl): each
        // general's pc id (shifted by shift), its strength as the attack it dealt, the other side's
        // strength shared out as the damage it took, nothing else.
        static string RivalRecordSide(List<KeyValuePair<string, long>> side, long shift, long otherPower)
        {
            return string.Join("#", side.ConvertAll(g => (Convert.ToInt64(g.Key) + shift) + "," + g.Value + ",0,0," + otherPower / side.Count + ",0,0,0"));
        }

        // A player's face as KuaFuFaceData reads it, with the fights of a stage counted.
        Dictionary<string, object> CrossFace(Dictionary<string, object> cross, string gpId, long stage)
        {
            Dictionary<string, object> entrant = CrossDic(cross, "entrants").TryGetValue(gpId, out object e) ? (Dictionary<string, object>)e : null;
            string gsid = gpId.Split('-')[0];
            string name = entrant != null ? entrant["name"].ToString() : string.Empty;
            long lv = entrant != null ? CrossNum(entrant, "lv") : 1, face = entrant != null ? CrossNum(entrant, "face_id") : 1, vip = entrant != null ? CrossNum(entrant, "vip") : 0;
            if (entrant == null || CrossNum(entrant, "user_id") != 0)
            {
                Dictionary<string, object> player = Store.GetPlayer(Convert.ToInt64(gpId.Split('-')[1]));
                if (player != null)
                {
                    name = player["nick_name"].ToString();
                    lv = CrossNum(player, "lv");
                    face = CrossNum(player, "face_id");
                    vip = CrossNum(player, "vip");
                }
            }
            long[] stats = StageStats(cross, gpId, stage);
            Dictionary<string, object> servers = CrossServers();
            return new Dictionary<string, object>
            {
                { "gpId", gpId }, { "name", name }, { "level", lv }, { "nowExp", 0L }, { "faceId", face }, { "vipLevel", vip },
                { "serverName", servers.TryGetValue(gsid, out object s) ? s : string.Empty }, { "getGuanJunTime", Championships(cross, gpId) },
                { "victoryTime", stats[0] }, { "starCount", stats[1] }, { "totalTime", stats[2] }, { "faces", CrossData()["faces"] },
            };
        }

        static long Championships(Dictionary<string, object> cross, string gpId)
        {
            long count = 0;
            foreach (object h in CrossDic(cross, "history").Values)
            {
                if (((Dictionary<string, object>)h)["gpid"].ToString() == gpId) count++;
            }
            return count;
        }

        // Wins, stars and remaining seconds of a player's fights in a stage.
        static long[] StageStats(Dictionary<string, object> cross, string gpId, long stage)
        {
            long[] stats = new long[3];
            foreach (object o in ListOf(cross, "fights"))
            {
                Dictionary<string, object> f = (Dictionary<string, object>)o;
                if (CrossNum(f, "stage") != stage || f["attacker"].ToString() != gpId) continue;
                stats[0] += CrossNum(f, "victory");
                stats[1] += CrossNum(f, "stars");
                stats[2] += CrossNum(f, "remain");
            }
            return stats;
        }

        // The players of a group best first: by wins, stars, then remaining time, then draw order.
        static List<string> GroupRanking(Dictionary<string, object> cross, Dictionary<string, object> group, long stage)
        {
            List<string> players = ((List<object>)group["players"]).ConvertAll(p => p.ToString());
            List<string> order = new List<string>(players);
            order.Sort((a, b) =>
            {
                long[] sa = StageStats(cross, a, stage), sb = StageStats(cross, b, stage);
                for (int i = 0; i < 3; i++)
                {
                    if (sa[i] != sb[i]) return sb[i].CompareTo(sa[i]);
                }
                return players.IndexOf(a).CompareTo(players.IndexOf(b));
            });
            return order;
        }

        int GoingOnCount(int round)
        {
            return round == 5 ? 1 : Convert.ToInt32(CrossData()["advance"]);
        }

        // The tournament's status of a player (KuaFu_ShouYeCtrl.KFShouYeType).
        int CrossStatus(Dictionary<string, object> cross, string gpId)
        {
            long stage = CrossNum(cross, "stage");
            if (stage == 0)
            {
                if (!CrossDic(cross, "entrants").TryGetValue(gpId, out object e)) return 0;
                return CrossNum((Dictionary<string, object>)e, "seat") == 1 ? 1 : 2;
            }
            if (stage == 11) return 11;
            bool playing = CrossGroupOf(cross, CrossRoundOf(stage), gpId) != null;
            if (stage % 2 == 1) return stage == 9 ? (playing ? 7 : 8) : (playing ? 3 : 4);
            return stage == 10 ? (playing ? 9 : 10) : (playing ? 5 : 6);
        }

        static string CrossTime(long unix)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unix).ToString("MM-dd HH:mm");
        }

        // Awards waiting to be shown to a player (title and "type,id,num,..."), kept by key.
        static void AddCrossAward(Dictionary<string, object> cross, string gpId, string key, string title, string awards)
        {
            Dictionary<string, object> mine = CrossDic(CrossDic(cross, "awards"), gpId);
            if (mine.TryGetValue(key, out object o))
            {
                Dictionary<string, object> old = (Dictionary<string, object>)o;
                old["awards"] = old["awards"] + "," + awards;
            }
            else mine[key] = new Dictionary<string, object> { { "title", title }, { "awards", awards } };
        }

        // cross.logic_main.on_main: the home tab, by stage and the asker's status; awards waiting
        // for the player are given and shown.
        [Command("rpc,cross.logic_main.on_main")]
        Reply CrossMain(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                long stage = CrossNum(cross, "stage"), begin = CrossNum(cross, "stage_time"), end = begin + Convert.ToInt64(data["stage_seconds"]);
                long remain = Math.Max(0, end - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                int status = CrossStatus(cross, gpId);
                Dictionary<string, object> common = new Dictionary<string, object>
                {
                    { "openTickets", 1 }, { "servers", CrossServers() }, { "title", ((List<object>)data["stage_titles"])[(int)stage] },
                    { "range", CrossTime(begin) + " ~ " + CrossTime(end) }, { "remainTime", remain }, { "remainExpireTime", remain }, { "expireTime", CrossTime(end) },
                };
                Dictionary<string, object> awards = CrossDic(cross, "awards");
                if (awards.TryGetValue(gpId, out object a))
                {
                    foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)a)
                    {
                        Dictionary<string, object> award = new Dictionary<string, object>((Dictionary<string, object>)kv.Value);
                        Give(player, "new#" + award["awards"]);
                        award["awards"] = "[\"new#" + award["awards"] + "\"]";
                        common[kv.Key] = award;
                    }
                    awards.Remove(gpId);
                    Save(player);
                    SaveCross();
                }
                Dictionary<string, object> rst = new Dictionary<string, object> { { "status", status }, { "stage", stage }, { "common", common } };
                if (status == 0)
                {
                    rst["notApply"] = new Dictionary<string, object> { { "lastArenaRank", ArenaPlace(player) }, { "applyMaxArenaRank", data["apply_max_arena_rank"] } };
                }
                else if (status == 2)
                {
                    Dictionary<string, object> entrant = (Dictionary<string, object>)CrossDic(cross, "entrants")[gpId];
                    rst["jingpai"] = new Dictionary<string, object> { { "hasCost", "3,0," + CrossNum(entrant, "bid") }, { "currRank", BidRank(cross, gpId) } };
                }
                else if (status == 3 || status == 5 || status == 9)
                {
                    Dictionary<string, object> group = CrossGroupOf(cross, CrossRoundOf(stage), gpId);
                    List<string> ranked = GroupRanking(cross, group, stage);
                    Dictionary<string, object> info = PersonInfo(cross, gpId, stage, ranked);
                    if (status == 3) rst["waitingFight"] = new Dictionary<string, object> { { "groupDesc", group["name"] } };
                    else if (status == 5) rst["fighting"] = new Dictionary<string, object> { { "groupDesc", group["name"] }, { "personInfo", info } };
                    else
                    {
                        string enemy = ranked.Find(p => p != gpId);
                        rst["juesaiinfo"] = new Dictionary<string, object> { { "personInfo_self", info }, { "personInfo_enemy", PersonInfo(cross, enemy, stage, ranked) } };
                    }
                }
                else if (status == 11)
                {
                    Dictionary<string, object> champion = (Dictionary<string, object>)CrossDic(cross, "history")[cross["season"].ToString()];
                    rst["mingrentang"] = new Dictionary<string, object> { { "title", ((List<object>)data["stage_titles"])[11] }, { "desc", champion["notice"] },
                        { "playerName", champion["gsName"] + ":" + champion["nickName"] }, { "faceId", champion["faceId"] } };
                }
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        Dictionary<string, object> PersonInfo(Dictionary<string, object> cross, string gpId, long stage, List<string> ranked)
        {
            long[] stats = StageStats(cross, gpId, stage);
            int rank = ranked.IndexOf(gpId) + 1;
            return new Dictionary<string, object> { { "currRank", rank }, { "isRankUp", rank <= GoingOnCount(CrossRoundOf(stage)) ? 1 : 0 },
                { "victoryTime", stats[0] }, { "starCount", stats[1] }, { "totalTime", stats[2] } };
        }

        // cross.logic_cardgroups.on_get_groups: the asker's saved groups and card pool.
        [Command("rpc,cross.logic_cardgroups.on_get_groups")]
        Reply CrossGetGroups(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (this)
            {
                Dictionary<string, object> saved = SavedGroups(Cross(), CrossGpId(player));
                Dictionary<string, object> rst = new Dictionary<string, object>
                {
                    { "errmsg", string.Empty }, { "maxCardCount", CrossData()["max_card_count"] },
                    { "pcids", saved != null ? saved["pcids"] : string.Empty }, { "groups", saved != null ? saved["groups"] : new Dictionary<string, object>() },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_cardgroups.on_save_groups: the groups ("<num>": {s_params, group_fight}) and
        // the card pool kept; player["cross_pcids"] holds the groups' pc ids. In the sign-up stage
        // saving signs the player up: a seat at once within the arena rank, else a seat to bid for
        // (is_jingpai 1).
        [Command("rpc,cross.logic_cardgroups.on_save_groups")]
        Reply CrossSaveGroups(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                Dictionary<string, object> groups = (Dictionary<string, object>)req["groups"];
                CrossDic(cross, "groups")[gpId] = new Dictionary<string, object> { { "groups", groups }, { "pcids", req["pcids"] } };
                List<object> pcids = new List<object>();
                foreach (object g in groups.Values)
                {
                    string[] parts = ((Dictionary<string, object>)g)["s_params"].ToString().Split(';');
                    List<string> ids = new List<string>(parts[3].Split(',')).GetRange(0, 5);
                    string[] fujiangs = parts[1].Split(',');
                    for (int i = 0; i + 3 < fujiangs.Length; i += 4) ids.AddRange(new[] { fujiangs[i + 1], fujiangs[i + 2], fujiangs[i + 3] });
                    foreach (string id in ids)
                    {
                        if (id.Length > 0 && id != "0" && !pcids.Contains(Convert.ToInt64(id))) pcids.Add(Convert.ToInt64(id));
                    }
                }
                player["cross_pcids"] = pcids;
                Save(player);
                int isJingpai = 0;
                Dictionary<string, object> entrants = CrossDic(cross, "entrants");
                if (CrossNum(cross, "stage") == 0)
                {
                    if (!entrants.ContainsKey(gpId))
                    {
                        long rank = ArenaPlace(player);
                        bool seat = rank > 0 && rank <= Convert.ToInt64(data["apply_max_arena_rank"]);
                        entrants[gpId] = new Dictionary<string, object>
                        {
                            { "gpid", gpId }, { "gsid", GameServerOf(player) }, { "user_id", Convert.ToInt64(player["player_id"]) }, { "name", player["nick_name"] },
                            { "seat", seat ? 1L : 0L }, { "arena_rank", rank }, { "bid", 0L }, { "out", 0L }, { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                        };
                    }
                    isJingpai = CrossNum((Dictionary<string, object>)entrants[gpId], "seat") == 1 ? 0 : 1;
                }
                SaveCross();
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "errmsg", string.Empty }, { "is_jingpai", isJingpai } } } } };
            }
        }

        // The bidders of a server, highest bid (then earliest) first.
        static List<Dictionary<string, object>> Bidders(Dictionary<string, object> cross, long gsid)
        {
            List<Dictionary<string, object>> bidders = new List<Dictionary<string, object>>();
            foreach (object e in CrossDic(cross, "entrants").Values)
            {
                Dictionary<string, object> entrant = (Dictionary<string, object>)e;
                if (CrossNum(entrant, "gsid") == gsid && CrossNum(entrant, "seat") == 0 && CrossNum(entrant, "bid") > 0) bidders.Add(entrant);
            }
            bidders.Sort((a, b) => CrossNum(a, "bid") != CrossNum(b, "bid") ? CrossNum(b, "bid").CompareTo(CrossNum(a, "bid")) : CrossNum(a, "time").CompareTo(CrossNum(b, "time")));
            return bidders;
        }

        static long BidRank(Dictionary<string, object> cross, string gpId)
        {
            Dictionary<string, object> entrant = (Dictionary<string, object>)CrossDic(cross, "entrants")[gpId];
            return Bidders(cross, CrossNum(entrant, "gsid")).FindIndex(b => b["gpid"].ToString() == gpId) + 1;
        }

        // The seats of a server left for bidders: those the arena rank did not take.
        long SeatsForBids(Dictionary<string, object> cross, long gsid)
        {
            long seats = Convert.ToInt64(CrossData()["seats_per_server"]);
            foreach (object e in CrossDic(cross, "entrants").Values)
            {
                Dictionary<string, object> entrant = (Dictionary<string, object>)e;
                if (CrossNum(entrant, "gsid") == gsid && CrossNum(entrant, "seat") == 1) seats--;
            }
            return Math.Max(0, seats);
        }

        Dictionary<string, object> BidInfo(Dictionary<string, object> cross, string gpId)
        {
            Dictionary<string, object> data = CrossData();
            Dictionary<string, object> entrant = CrossDic(cross, "entrants").TryGetValue(gpId, out object e) ? (Dictionary<string, object>)e : null;
            long gsid = entrant != null ? CrossNum(entrant, "gsid") : Convert.ToInt64(gpId.Split('-')[0]);
            List<object> ranks = new List<object>();
            Dictionary<string, object> pool = new Dictionary<string, object>();
            foreach (Dictionary<string, object> bidder in Bidders(cross, gsid))
            {
                ranks.Add(bidder["gpid"]);
                ranks.Add(CrossNum(bidder, "bid"));
                pool[bidder["gpid"].ToString()] = CrossFace(cross, bidder["gpid"].ToString(), 0);
            }
            long end = CrossNum(cross, "stage_time") + Convert.ToInt64(data["stage_seconds"]);
            return new Dictionary<string, object>
            {
                { "errmsg", string.Empty }, { "addBid", data["bid_step"] }, { "selfBid", "3,0," + (entrant != null ? CrossNum(entrant, "bid") : 0) },
                { "selfRank", entrant != null ? BidRank(cross, gpId) : 0 }, { "remainCount", SeatsForBids(cross, gsid) },
                { "remainTime", CrossNum(cross, "stage") == 0 ? Math.Max(0, end - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) : 0 }, { "rolesPool", pool }, { "ranks", ranks },
            };
        }

        // cross.logic_jingpai.on_jingpai_info: the bids for the seats of the asker's server.
        [Command("rpc,cross.logic_jingpai.on_jingpai_info")]
        Reply CrossBidInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (this)
            {
                return new Reply { Body = new Dictionary<string, object> { { "rst", BidInfo(Cross(), CrossGpId(player)) } } };
            }
        }

        // cross.logic_jingpai.on_jingpai: one more bid step, paid in gold, for a player signed up
        // without a seat, in the sign-up stage.
        [Command("rpc,cross.logic_jingpai.on_jingpai")]
        Reply CrossBid(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                Dictionary<string, object> entrant = CrossDic(cross, "entrants").TryGetValue(gpId, out object e) ? (Dictionary<string, object>)e : null;
                long step = Convert.ToInt64(data["bid_step"].ToString().Split(',')[2]);
                string error = string.Empty;
                if (CrossNum(cross, "stage") != 0 || entrant == null || CrossNum(entrant, "seat") == 1) error = CrossError(data, "no_bid");
                else if (CrossNum(player, "daobi") < step) error = CrossError(data, "no_money");
                else
                {
                    player["daobi"] = CrossNum(player, "daobi") - step;
                    entrant["bid"] = CrossNum(entrant, "bid") + step;
                    entrant["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    Save(player);
                    SaveCross();
                }
                Dictionary<string, object> rst = BidInfo(cross, gpId);
                rst["errmsg"] = error;
                if (error.Length == 0) rst["s_subawards"] = data["bid_step"];
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        Dictionary<string, object> PoolAndTickets(Dictionary<string, object> cross, string gpId)
        {
            List<object> mine = new List<object>();
            foreach (object t in ListOf(cross, "tickets"))
            {
                if (((Dictionary<string, object>)t)["gpid"].ToString() == gpId) mine.Add(((Dictionary<string, object>)t)["no"]);
            }
            return new Dictionary<string, object> { { "awardPool", CrossNum(cross, "pool") }, { "myTickts", mine } };
        }

        // cross.logic_playergroups.on_jingcai_playergroups: the current round's groups with the
        // asker's bets, the prize pool and the asker's tickets.
        [Command("rpc,cross.logic_playergroups.on_jingcai_playergroups")]
        Reply CrossPlayerGroups(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                long stage = CrossNum(cross, "stage");
                int round = CrossRoundOf(stage);
                string[] cost = data["bet_cost"].ToString().Split(',');
                List<object> groups = new List<object>();
                Dictionary<string, object> pool = new Dictionary<string, object>();
                foreach (object o in RoundDraw(cross, round))
                {
                    Dictionary<string, object> group = (Dictionary<string, object>)o;
                    List<object> players = (List<object>)group["players"];
                    foreach (object p in players) pool[p.ToString()] = CrossFace(cross, p.ToString(), stage);
                    Dictionary<string, object> bet = ListOf(cross, "tickets").Find(t => CrossNum((Dictionary<string, object>)t, "round") == round
                        && ((Dictionary<string, object>)t)["gpid"].ToString() == gpId && CrossNum((Dictionary<string, object>)t, "groupid") == CrossNum(group, "groupid")) as Dictionary<string, object>;
                    groups.Add(new Dictionary<string, object>
                    {
                        { "group_name", group["name"] }, { "groupid", group["groupid"] }, { "players", string.Join(",", players) },
                        { "jingcaiSeleted", bet != null ? bet["selected"] : string.Empty }, { "jingcaiExpend", data["bet_cost"] },
                    });
                }
                Dictionary<string, object> rst = new Dictionary<string, object>
                {
                    { "stage", stage }, { "checkCount", round > 0 ? GoingOnCount(round) : 0 },
                    { "awardNum", cost[0] + "," + cost[1] + "," + Convert.ToInt64(cost[2]) * Convert.ToInt64(data["bet_ratio"]) }, { "awardRatio", data["bet_ratio"].ToString() },
                    { "awardPoolAndMyTickets", PoolAndTickets(cross, gpId) }, { "playergroups", groups }, { "playersPool", pool },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_playergroups.on_jingcai: a bet, in a round's draw stage, on the players of
        // another group who go on ("selected"), paid in gold into the prize pool; a ticket.
        [Command("rpc,cross.logic_playergroups.on_jingcai")]
        Reply CrossBet(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                long stage = CrossNum(cross, "stage");
                int round = CrossRoundOf(stage);
                Dictionary<string, object> group = RoundDraw(cross, round).Find(g => CrossNum((Dictionary<string, object>)g, "groupid") == Convert.ToInt64(req["groupid"])) as Dictionary<string, object>;
                List<string> selected = new List<string>(req["selected"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries));
                long cost = Convert.ToInt64(data["bet_cost"].ToString().Split(',')[2]);
                List<object> tickets = ListOf(cross, "tickets");
                string error = string.Empty;
                if (stage % 2 != 1 || group == null) error = CrossError(data, "no_bet");
                else if (((List<object>)group["players"]).Contains(gpId)) error = CrossError(data, "bet_own");
                else if (selected.Count != GoingOnCount(round) || !selected.TrueForAll(s => ((List<object>)group["players"]).Contains(s))) error = CrossError(data, "bet_count");
                else if (tickets.Exists(t => CrossNum((Dictionary<string, object>)t, "round") == round && ((Dictionary<string, object>)t)["gpid"].ToString() == gpId && CrossNum((Dictionary<string, object>)t, "groupid") == CrossNum(group, "groupid"))) error = CrossError(data, "bet_twice");
                else if (CrossNum(player, "daobi") < cost) error = CrossError(data, "no_money");
                Dictionary<string, object> rst = new Dictionary<string, object> { { "errmsg", error } };
                if (error.Length == 0)
                {
                    long no = 100001 + tickets.Count;
                    tickets.Add(new Dictionary<string, object>
                    {
                        { "no", no }, { "gpid", gpId }, { "round", (long)round }, { "groupid", group["groupid"] }, { "selected", string.Join(",", selected) },
                        { "cost", cost }, { "hit", 0L },
                    });
                    player["daobi"] = CrossNum(player, "daobi") - cost;
                    cross["pool"] = CrossNum(cross, "pool") + cost;
                    Save(player);
                    SaveCross();
                    rst["ticketId"] = no;
                    rst["s_subawards"] = data["bet_cost"];
                }
                rst["awardPoolAndMyTickets"] = PoolAndTickets(cross, gpId);
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_view_players.on_get_info: a server's seats ("curGsid", 0 the asker's own):
        // its entrants in seat order, those who went furthest marked best.
        [Command("rpc,cross.logic_view_players.on_get_info")]
        Reply CrossViewPlayers(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                long gsid = Convert.ToInt64(req["curGsid"]);
                if (gsid == 0) gsid = GameServerOf(player);
                Dictionary<string, object> servers = CrossServers();
                List<Dictionary<string, object>> seated = new List<Dictionary<string, object>>();
                foreach (object e in CrossDic(cross, "entrants").Values)
                {
                    Dictionary<string, object> entrant = (Dictionary<string, object>)e;
                    if (CrossNum(entrant, "gsid") == gsid && CrossNum(entrant, "seat") == 1) seated.Add(entrant);
                }
                seated.Sort((a, b) => CrossNum(a, "order").CompareTo(CrossNum(b, "order")));
                long best = 0;
                foreach (Dictionary<string, object> entrant in seated) best = Math.Max(best, RoundReached(cross, entrant));
                Dictionary<string, object> ranks = new Dictionary<string, object>();
                Dictionary<string, object> pool = new Dictionary<string, object>();
                for (int i = 0; i < seated.Count; i++)
                {
                    string id = seated[i]["gpid"].ToString();
                    ranks[(i + 1).ToString()] = new List<object> { id, CrossNum(cross, "stage") > 0 && RoundReached(cross, seated[i]) == best ? 1 : 0 };
                    pool[id] = CrossFace(cross, id, CrossNum(cross, "stage"));
                }
                List<object> ids = new List<object>();
                foreach (string id in servers.Keys) ids.Add(Convert.ToInt64(id));
                Dictionary<string, object> rst = new Dictionary<string, object>
                {
                    { "stage", CrossNum(cross, "stage") }, { "arrayGsids", ids }, { "curGsid", gsid }, { "curGsName", servers.TryGetValue(gsid.ToString(), out object n) ? n : string.Empty },
                    { "totalNeed", CrossData()["seats_per_server"] }, { "ranks", ranks }, { "rolesPool", pool },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // The last round an entrant played.
        static long RoundReached(Dictionary<string, object> cross, Dictionary<string, object> entrant)
        {
            long reached = 0;
            for (int r = 1; r <= 5; r++)
            {
                if (CrossGroupOf(cross, r, entrant["gpid"].ToString()) != null) reached = r;
            }
            return reached;
        }

        // cross.logic_view_cards.on_get_info: the card pools of players ("sGpids", comma separated).
        [Command("rpc,cross.logic_view_cards.on_get_info")]
        Reply CrossViewCards(Dictionary<string, object> req)
        {
            lock (this)
            {
                Dictionary<string, object> cards = new Dictionary<string, object>();
                foreach (string gpId in req["sGpids"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    string pool = CrossCards(Cross(), gpId);
                    if (pool.Length > 0) cards[gpId] = pool;
                }
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "dicCards", cards } } } } };
            }
        }

        // The asker's fights with a group in the current run against the champion (hall of fame).
        static List<Dictionary<string, object>> ChallengeRun(Dictionary<string, object> cross, string gpId)
        {
            Dictionary<string, object> challenger = Challenger(cross, gpId);
            return ((List<object>)challenger["run"]).ConvertAll(f => (Dictionary<string, object>)f);
        }

        static Dictionary<string, object> Challenger(Dictionary<string, object> cross, string gpId)
        {
            Dictionary<string, object> season = (Dictionary<string, object>)CrossDic(cross, "history")[cross["season"].ToString()];
            Dictionary<string, object> challengers = CrossDic(season, "challengers");
            if (!challengers.TryGetValue(gpId, out object c))
            {
                challengers[gpId] = c = new Dictionary<string, object> { { "run", new List<object>() }, { "new", 0L } };
            }
            return (Dictionary<string, object>)c;
        }

        // The opponents of the asker now: the group of the round, or the champion in the hall of
        // fame; null when there is no fight.
        List<string> Opponents(Dictionary<string, object> cross, string gpId, out Dictionary<string, object> group)
        {
            long stage = CrossNum(cross, "stage");
            group = null;
            if (stage == 11)
            {
                string champion = ((Dictionary<string, object>)CrossDic(cross, "history")[cross["season"].ToString()])["gpid"].ToString();
                if (champion == gpId || SavedGroups(cross, gpId) == null) return null;
                group = new Dictionary<string, object> { { "groupid", 1L }, { "name", CrossData()["challenge_name"] }, { "players", new List<object> { gpId, champion } } };
                return new List<string> { champion };
            }
            if (stage < 2 || stage > 10 || stage % 2 != 0) return null;
            group = CrossGroupOf(cross, CrossRoundOf(stage), gpId);
            if (group == null) return null;
            List<string> enemies = ((List<object>)group["players"]).ConvertAll(p => p.ToString());
            enemies.Remove(gpId);
            return enemies;
        }

        // The fights of the asker against an enemy now: (own group, victory) pairs.
        List<Dictionary<string, object>> FightsAgainst(Dictionary<string, object> cross, string gpId, string enemy)
        {
            long stage = CrossNum(cross, "stage");
            if (stage == 11) return ChallengeRun(cross, gpId);
            return ListOf(cross, "fights").ConvertAll(f => (Dictionary<string, object>)f).FindAll(f => CrossNum(f, "stage") == stage && f["attacker"].ToString() == gpId && f["defender"].ToString() == enemy);
        }

        // cross.logic_fight.on_fight_info: the asker's groups and the opponents of the stage, each
        // with the group it fights with next and the asker's fights against it so far.
        [Command("rpc,cross.logic_fight.on_fight_info")]
        Reply CrossFightInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                long stage = CrossNum(cross, "stage");
                List<string> enemies = Opponents(cross, gpId, out Dictionary<string, object> group);
                if (enemies == null)
                {
                    return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "errmsg", CrossError(data, "no_fight") } } } } };
                }
                List<string> ranked = stage == 11 ? new List<string> { enemies[0], gpId } : GroupRanking(cross, group, stage);
                int advancing = stage == 11 ? 1 : GoingOnCount(CrossRoundOf(stage));
                Dictionary<string, object> infos = new Dictionary<string, object>();
                Dictionary<string, object> cardsPool = new Dictionary<string, object>();
                Dictionary<string, object> roles = new Dictionary<string, object>();
                Dictionary<string, object> own = new Dictionary<string, object>();
                foreach (string num in new[] { "1", "2", "3" })
                {
                    string deck = DeckOf(cross, gpId, num);
                    if (deck.Length > 0) own[num] = deck;
                }
                int rank = ranked.IndexOf(gpId) + 1;
                infos[gpId] = new Dictionary<string, object> { { "cardgroups", own }, { "rank", rank }, { "upValue", advancing - rank }, { "record", string.Empty } };
                roles[gpId] = CrossFace(cross, gpId, stage);
                foreach (string enemy in enemies)
                {
                    List<Dictionary<string, object>> fights = FightsAgainst(cross, gpId, enemy);
                    List<string> record = new List<string>();
                    foreach (Dictionary<string, object> f in fights)
                    {
                        record.Add(f["self_num"].ToString());
                        record.Add(f["victory"].ToString());
                    }
                    string next = Math.Min(3, fights.Count + 1).ToString();
                    rank = ranked.IndexOf(enemy) + 1;
                    infos[enemy] = new Dictionary<string, object>
                    {
                        { "cardgroups", new Dictionary<string, object> { { next, DeckOf(cross, enemy, next) } } }, { "rank", rank }, { "upValue", advancing - rank },
                        { "record", string.Join(",", record) },
                    };
                    cardsPool[enemy] = CrossCards(cross, enemy);
                    roles[enemy] = CrossFace(cross, enemy, stage);
                }
                Dictionary<string, object> rst = new Dictionary<string, object>
                {
                    { "errmsg", string.Empty }, { "selfGpid", gpId }, { "groupName", group["name"] }, { "fightInfos", infos }, { "enemyCardsPool", cardsPool },
                    { "rolesPool", roles }, { "stage", stage },
                };
                if (stage == 11)
                {
                    Dictionary<string, object> challenger = Challenger(cross, gpId);
                    Dictionary<string, object> rankinfo = new Dictionary<string, object> { { "new", CrossNum(challenger, "new").ToString() } };
                    if (challenger.ContainsKey("best")) rankinfo["best"] = challenger["best"];
                    if (challenger.ContainsKey("last")) rankinfo["last"] = challenger["last"];
                    rst["rankinfo"] = rankinfo;
                    challenger["new"] = 0L;
                    SaveCross();
                }
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_fight.on_fight_begin: a fight of the asker's group "self_num" against an
        // opponent ("enemy_gpid") that this group has not fought yet; kept until its result.
        [Command("rpc,cross.logic_fight.on_fight_begin")]
        Reply CrossFightBegin(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player), enemy = req["enemy_gpid"].ToString(), self = req["self_num"].ToString();
                List<string> enemies = Opponents(cross, gpId, out Dictionary<string, object> group);
                string error = string.Empty;
                if (enemies == null) error = CrossError(data, "no_fight");
                else if (!enemies.Contains(enemy)) error = CrossError(data, "no_enemy");
                else if (FightsAgainst(cross, gpId, enemy).Exists(f => f["self_num"].ToString() == self)) error = CrossError(data, "group_used");
                else
                {
                    CrossDic(cross, "pending")[gpId] = new Dictionary<string, object>
                    {
                        { "stage", CrossNum(cross, "stage") }, { "groupid", group["groupid"] }, { "enemy", enemy }, { "self_num", Convert.ToInt64(self) },
                        { "enemy_num", Convert.ToInt64(req["enemy_num"]) }, { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                    };
                    SaveCross();
                }
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "errmsg", error } } } } };
            }
        }

        // cross.logic_fight.on_fight_result: the begun fight's result (is_victory, stars,
        // remain_time) and its record kept; the asker's wins, stars and time of the stage (of the
        // run against the champion in the hall of fame).
        [Command("rpc,cross.logic_fight.on_fight_result")]
        Reply CrossFightResult(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                Dictionary<string, object> pending = CrossDic(cross, "pending");
                Dictionary<string, object> rst = new Dictionary<string, object> { { "errmsg", string.Empty } };
                if (!pending.TryGetValue(gpId, out object p) || CrossNum((Dictionary<string, object>)p, "stage") != CrossNum(cross, "stage"))
                {
                    rst["errmsg"] = CrossError(data, "no_pending");
                    rst["victory_times"] = 0;
                    rst["stars_count"] = 0;
                    rst["time_total"] = 0;
                    return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
                }
                Dictionary<string, object> begun = (Dictionary<string, object>)p;
                pending.Remove(gpId);
                List<object> fights = ListOf(cross, "fights");
                bool victory = req["is_victory"].ToString() == "1";
                Dictionary<string, object> fight = new Dictionary<string, object>
                {
                    { "id", (long)fights.Count + 1 }, { "stage", begun["stage"] }, { "groupid", begun["groupid"] }, { "attacker", gpId }, { "defender", begun["enemy"] },
                    { "self_num", begun["self_num"] }, { "enemy_num", begun["enemy_num"] }, { "victory", victory ? 1L : 0L },
                    { "stars", victory ? Convert.ToInt64(req["stars"]) : 0L }, { "remain", victory ? Math.Max(0, Convert.ToInt64(req["remain_time"])) : 0L },
                    { "time", begun["time"] }, { "record", req["record"] },
                };
                fights.Add(fight);
                long[] stats;
                if (CrossNum(cross, "stage") == 11)
                {
                    Dictionary<string, object> season = (Dictionary<string, object>)CrossDic(cross, "history")[cross["season"].ToString()];
                    season["tz"] = CrossNum(season, "tz") + 1;
                    Dictionary<string, object> challenger = Challenger(cross, gpId);
                    List<object> run = (List<object>)challenger["run"];
                    run.Add(fight);
                    stats = new long[3];
                    foreach (object f in run)
                    {
                        stats[0] += CrossNum((Dictionary<string, object>)f, "victory");
                        stats[1] += CrossNum((Dictionary<string, object>)f, "stars");
                        stats[2] += CrossNum((Dictionary<string, object>)f, "remain");
                    }
                    if (run.Count == 3)
                    {
                        Dictionary<string, object> last = new Dictionary<string, object> { { "wincount", stats[0] }, { "star", stats[1] }, { "remaintime", stats[2] } };
                        challenger["last"] = last;
                        Dictionary<string, object> best = challenger.TryGetValue("best", out object b) ? (Dictionary<string, object>)b : null;
                        if (best == null || CompareRuns(last, best) > 0) challenger["best"] = last;
                        challenger["new"] = 1L;
                        challenger["run"] = new List<object>();
                    }
                }
                else stats = StageStats(cross, gpId, CrossNum(cross, "stage"));
                SaveCross();
                rst["victory_times"] = stats[0];
                rst["stars_count"] = stats[1];
                rst["time_total"] = stats[2];
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        static int CompareRuns(Dictionary<string, object> a, Dictionary<string, object> b)
        {
            foreach (string key in new[] { "wincount", "star", "remaintime" })
            {
                if (CrossNum(a, key) != CrossNum(b, key)) return CrossNum(a, key).CompareTo(CrossNum(b, key));
            }
            return 0;
        }

        // cross.logic_jingcai_result.on_get_result: the last settled round of bets: the asker's
        // bets, the players knocked out, the hit tickets of every player and their awards.
        [Command("rpc,cross.logic_jingcai_result.on_get_result")]
        Reply CrossBetResult(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                long round = CrossNum(cross, "bet_round");
                Dictionary<string, object> hits = new Dictionary<string, object>();
                Dictionary<string, object> mine = new Dictionary<string, object>();
                Dictionary<string, object> pool = new Dictionary<string, object>();
                foreach (object o in ListOf(cross, "tickets"))
                {
                    Dictionary<string, object> t = (Dictionary<string, object>)o;
                    if (CrossNum(t, "round") != round) continue;
                    string owner = t["gpid"].ToString();
                    if (CrossNum(t, "hit") == 1)
                    {
                        CrossDic(hits, owner)[t["no"].ToString()] = "3,0," + CrossNum(t, "award");
                        pool[owner] = CrossFace(cross, owner, 0);
                    }
                    if (owner != gpId) continue;
                    Dictionary<string, object> group = RoundDraw(cross, (int)round).Find(g => CrossNum((Dictionary<string, object>)g, "groupid") == CrossNum(t, "groupid")) as Dictionary<string, object>;
                    mine[t["groupid"].ToString()] = new Dictionary<string, object> { { "groupName", group["name"] }, { "seleted", t["selected"] }, { "awards_num", CrossNum(t, "award") } };
                    foreach (string s in t["selected"].ToString().Split(',')) pool[s] = CrossFace(cross, s, 0);
                }
                List<object> out_ = new List<object>();
                foreach (object e in CrossDic(cross, "entrants").Values)
                {
                    Dictionary<string, object> entrant = (Dictionary<string, object>)e;
                    if (round > 0 && CrossNum(entrant, "out") == round) out_.Add(entrant["gpid"]);
                }
                Dictionary<string, object> rst = new Dictionary<string, object>
                {
                    { "jingcaiStage", round * 2 }, { "awardPoolAndMyTickets", PoolAndTickets(cross, gpId) }, { "rolesPool", pool }, { "hitTickts", hits },
                    { "playersTaotai", out_ }, { "dicGroupSeleted", mine },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_bonus_preview.on_info: the places' awards (last 16 to champion), the asker's
        // championships and the frames' thresholds.
        [Command("rpc,cross.logic_bonus_preview.on_info")]
        Reply CrossBonusPreview(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> rst = new Dictionary<string, object> { { "awards", data["places"] }, { "guanjunTimes", Championships(Cross(), CrossGpId(player)) }, { "faces", data["faces"] } };
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_fight_record.on_info: the rounds played and their groups; for a round's
        // fights ("need_stage", "need_groupid", -1 the asker's latest) the recorded fights of the
        // group, for a round's standings (the stage plus offsetStage) its groups and players.
        [Command("rpc,cross.logic_fight_record.on_info")]
        Reply CrossRecordInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            const long offset = 100;
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                long stage = CrossNum(cross, "stage");
                Dictionary<string, object> stages = new Dictionary<string, object>();
                long latest = -1, latestGroup = -1;
                for (int round = 1; round <= (stage == 11 ? 5 : CrossRoundOf(stage)); round++)
                {
                    List<object> draw = RoundDraw(cross, round);
                    long fightStage = round * 2;
                    if (fightStage > stage || draw.Count == 0) continue;
                    stages[fightStage.ToString()] = draw.ConvertAll(g => (object)new Dictionary<string, object> { { "groupid", ((Dictionary<string, object>)g)["groupid"] }, { "groupName", ((Dictionary<string, object>)g)["name"] } });
                    stages[(fightStage + offset).ToString()] = new Dictionary<string, object>();
                    latest = fightStage;
                    Dictionary<string, object> own = CrossGroupOf(cross, round, gpId);
                    latestGroup = own != null ? CrossNum(own, "groupid") : CrossNum((Dictionary<string, object>)draw[0], "groupid");
                }
                if (stage == 11)
                {
                    stages["11"] = new List<object> { new Dictionary<string, object> { { "groupid", 1L }, { "groupName", CrossData()["challenge_name"] } } };
                    latest = 11;
                    latestGroup = 1;
                }
                long need = Convert.ToInt64(req["need_stage"]), needGroup = Convert.ToInt64(req["need_groupid"]);
                if (need == -1 || !stages.ContainsKey(need.ToString()))
                {
                    need = latest;
                    needGroup = latestGroup;
                }
                List<object> items = new List<object>();
                if (need >= offset)
                {
                    foreach (object o in RoundDraw(cross, CrossRoundOf(need - offset)))
                    {
                        Dictionary<string, object> group = (Dictionary<string, object>)o;
                        Dictionary<string, object> pool = new Dictionary<string, object>();
                        List<string> ranked = GroupRanking(cross, group, need - offset);
                        foreach (string p in ranked) pool[p] = CrossFace(cross, p, need - offset);
                        items.Add(new Dictionary<string, object> { { "group_name", group["name"] }, { "groupid", group["groupid"] }, { "players", string.Join(",", ranked) }, { "playersPool", pool } });
                    }
                }
                else
                {
                    foreach (object o in ListOf(cross, "fights"))
                    {
                        Dictionary<string, object> f = (Dictionary<string, object>)o;
                        if (CrossNum(f, "stage") != need || CrossNum(f, "groupid") != needGroup || f["record"].ToString().Length == 0) continue;
                        items.Add(new Dictionary<string, object>
                        {
                            { "battleid", f["id"] }, { "desc", CrossFace(cross, f["attacker"].ToString(), 0)["name"] + "#" + CrossFace(cross, f["defender"].ToString(), 0)["name"] },
                            { "begin_time", CrossTime(CrossNum(f, "time")) }, { "is_victory", f["victory"] },
                        });
                    }
                }
                Dictionary<string, object> rst = new Dictionary<string, object>
                {
                    { "crossid", cross["season"] }, { "selectedStage", need }, { "selectedGroupid", need >= offset ? -1 : needGroup }, { "offsetStage", offset },
                    { "dicStageGroups", stages }, { "items", items },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_fight_record.on_record: a recorded fight ("battle_id"): the record and both
        // sides' cards.
        [Command("rpc,cross.logic_fight_record.on_record")]
        Reply CrossRecord(Dictionary<string, object> req)
        {
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                Dictionary<string, object> fight = ListOf(cross, "fights").Find(f => ((Dictionary<string, object>)f)["id"].ToString() == req["battle_id"].ToString()) as Dictionary<string, object>;
                if (fight == null) return new Reply { Body = new Dictionary<string, object> { { "errmsg", CrossError(CrossData(), "no_record") } } };
                string attacker = fight["attacker"].ToString(), defender = fight["defender"].ToString();
                Dictionary<string, object> rst = new Dictionary<string, object>
                {
                    { "sRecord", fight["record"] }, { "self_gpid", attacker }, { "enemy_gpid", defender },
                    { "s_cards_info", new Dictionary<string, object> { { attacker, CrossCards(cross, attacker) }, { defender, CrossCards(cross, defender) } } },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_winner_his.on_get_winner_his: the champion of every season.
        [Command("rpc,cross.logic_winner_his.on_get_winner_his")]
        Reply CrossWinners(Dictionary<string, object> req)
        {
            lock (this)
            {
                Dictionary<string, object> winners = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in CrossDic(Cross(), "history"))
                {
                    Dictionary<string, object> h = (Dictionary<string, object>)kv.Value;
                    winners[kv.Key] = new Dictionary<string, object> { { "gpid", h["gpid"] }, { "notice", h["notice"] }, { "gsName", h["gsName"] }, { "nickName", h["nickName"] }, { "faceId", h["faceId"] } };
                }
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "winnerInfo", winners } } } } };
            }
        }

        static Dictionary<string, object> LatestSeason(Dictionary<string, object> cross, out string key)
        {
            key = null;
            foreach (string k in CrossDic(cross, "history").Keys)
            {
                if (key == null || Convert.ToInt64(k) > Convert.ToInt64(key)) key = k;
            }
            return key == null ? null : (Dictionary<string, object>)CrossDic(cross, "history")[key];
        }

        string WorshipCost(Dictionary<string, object> season, string gpId)
        {
            List<object> costs = (List<object>)CrossData()["worship_costs"];
            return costs[(int)Math.Min(costs.Count - 1, CrossNum(CrossDic(season, "worship"), gpId))].ToString();
        }

        // cross.logic_winner_his.on_get_info_mrt: a season's champion ("cross_id"): cards and
        // groups, notice, worships and challenges, the asker's boxes and next worship's cost.
        [Command("rpc,cross.logic_winner_his.on_get_info_mrt")]
        Reply CrossChampion(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player), id = req["cross_id"].ToString();
                LatestSeason(cross, out string latest);
                if (!CrossDic(cross, "history").TryGetValue(id, out object h))
                {
                    return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "err", CrossError(CrossData(), "no_champion") } } } } };
                }
                Dictionary<string, object> season = (Dictionary<string, object>)h;
                string champion = season["gpid"].ToString();
                Dictionary<string, object> info = new Dictionary<string, object>
                {
                    { "notice", season["notice"] }, { "gpid", champion }, { "serverName", season["gsName"] }, { "nickName", season["nickName"] }, { "faceId", season["faceId"] },
                    { "xianbao", CrossNum(season, "mobai") }, { "tz", CrossNum(season, "tz") }, { "cards", new Dictionary<string, object> { { champion, season["cards"] } } }, { "groups", season["groups"] },
                };
                Dictionary<string, object> saved = SavedGroups(cross, gpId);
                bool hasGroup = saved != null && ((Dictionary<string, object>)saved["groups"]).Count > 0;
                Dictionary<string, object> data = new Dictionary<string, object>
                {
                    { "player", info }, { "chestnum", CrossNum(CrossDic(season, "boxes"), gpId) }, { "hasgroup", hasGroup ? 1 : 0 }, { "over", hasGroup ? 1 : 0 },
                    { "mobai", new Dictionary<string, object> { { "res", WorshipCost(season, gpId) } } }, { "crossnow", id == latest ? 1 : 0 },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "err", string.Empty }, { "data", data } } } } };
            }
        }

        // cross.logic_winner_his.on_get_rank_mrt: the challengers of the latest champion by their
        // best run (wins, stars, time; the run so far before one is over), rows [wins, stars, time,
        // face, name, vip, level, server, boxes].
        [Command("rpc,cross.logic_winner_his.on_get_rank_mrt")]
        Reply CrossChallengers(Dictionary<string, object> req)
        {
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                Dictionary<string, object> season = LatestSeason(cross, out string key);
                Dictionary<string, object> rst = new Dictionary<string, object>();
                if (season == null) return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
                List<KeyValuePair<string, object>> best = new List<KeyValuePair<string, object>>();
                foreach (KeyValuePair<string, object> kv in CrossDic(season, "challengers"))
                {
                    Dictionary<string, object> challenger = (Dictionary<string, object>)kv.Value;
                    if (challenger.ContainsKey("best")) best.Add(new KeyValuePair<string, object>(kv.Key, challenger["best"]));
                    else if (((List<object>)challenger["run"]).Count > 0)
                    {
                        long[] sum = new long[3];
                        foreach (object f in (List<object>)challenger["run"])
                        {
                            sum[0] += CrossNum((Dictionary<string, object>)f, "victory");
                            sum[1] += CrossNum((Dictionary<string, object>)f, "stars");
                            sum[2] += CrossNum((Dictionary<string, object>)f, "remain");
                        }
                        best.Add(new KeyValuePair<string, object>(kv.Key, new Dictionary<string, object> { { "wincount", sum[0] }, { "star", sum[1] }, { "remaintime", sum[2] } }));
                    }
                }
                best.Sort((a, b) => CompareRuns((Dictionary<string, object>)b.Value, (Dictionary<string, object>)a.Value));
                for (int i = 0; i < best.Count; i++)
                {
                    Dictionary<string, object> run = (Dictionary<string, object>)best[i].Value;
                    Dictionary<string, object> face = CrossFace(cross, best[i].Key, 0);
                    rst[i.ToString()] = new Dictionary<string, object>
                    {
                        { best[i].Key, new List<object> { CrossNum(run, "wincount"), CrossNum(run, "star"), CrossNum(run, "remaintime"), face["faceId"], face["name"], face["vipLevel"], face["level"],
                            face["serverName"], CrossNum(CrossDic(season, "boxes"), best[i].Key) } },
                    };
                }
                return new Reply { Body = new Dictionary<string, object> { { "rst", rst } } };
            }
        }

        // cross.logic_winner_his.on_change_winner_notice: the latest champion's own notice; rst 1
        // changed, 0 the asker is not that champion.
        [Command("rpc,cross.logic_winner_his.on_change_winner_notice")]
        Reply CrossNotice(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                Dictionary<string, object> season = LatestSeason(cross, out string key);
                if (season == null || season["gpid"].ToString() != CrossGpId(player)) return new Reply { Body = new Dictionary<string, object> { { "rst", 0 } } };
                season["notice"] = req["notice"];
                SaveCross();
                return new Reply { Body = new Dictionary<string, object> { { "rst", 1 } } };
            }
        }

        // cross.logic_winner_mobai.on_mobai_winner: a worship of the latest champion, paid as
        // worship_costs says (the first free), up to their count; it gives boxes.
        [Command("rpc,cross.logic_winner_mobai.on_mobai_winner")]
        Reply CrossWorship(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                Dictionary<string, object> season = LatestSeason(cross, out string key);
                List<object> costs = (List<object>)data["worship_costs"];
                if (season == null) return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "err", CrossError(data, "no_champion") } } } } };
                long count = CrossNum(CrossDic(season, "worship"), gpId);
                string cost = WorshipCost(season, gpId);
                string error = count >= costs.Count ? CrossError(data, "worship_max") : CrossNum(player, "daobi") < Convert.ToInt64(cost.Split(',')[2]) ? CrossError(data, "no_money") : string.Empty;
                if (error.Length > 0) return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "err", error } } } } };
                player["daobi"] = CrossNum(player, "daobi") - Convert.ToInt64(cost.Split(',')[2]);
                CrossDic(season, "worship")[gpId] = count + 1;
                season["mobai"] = CrossNum(season, "mobai") + 1;
                CrossDic(season, "boxes")[gpId] = CrossNum(CrossDic(season, "boxes"), gpId) + Convert.ToInt64(data["worship_boxes"]);
                Save(player);
                SaveCross();
                Dictionary<string, object> done = new Dictionary<string, object>
                {
                    { "s_subawards", cost }, { "now_count", count }, { "max_count", costs.Count }, { "res", WorshipCost(season, gpId) }, { "chest_get", data["worship_boxes"] },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "err", string.Empty }, { "data", done } } } } };
            }
        }

        // cross.logic_winner_mobai.on_gain_baoxiang_awards: one of the asker's boxes of the latest
        // season opened: one of the data's boxes, its awards given.
        [Command("rpc,cross.logic_winner_mobai.on_gain_baoxiang_awards")]
        Reply CrossOpenBox(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> data = CrossData();
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                string gpId = CrossGpId(player);
                Dictionary<string, object> season = LatestSeason(cross, out string key);
                if (season == null || CrossNum(CrossDic(season, "boxes"), gpId) <= 0) return new Reply { Body = new Dictionary<string, object> { { "errmsg", CrossError(data, "no_box") } } };
                CrossDic(season, "boxes")[gpId] = CrossNum(CrossDic(season, "boxes"), gpId) - 1;
                List<object> boxes = (List<object>)data["boxes"];
                Dictionary<string, object> box = (Dictionary<string, object>)boxes[Random.Shared.Next(boxes.Count)];
                Give(player, "new#" + box["awards"]);
                Save(player);
                SaveCross();
                Dictionary<string, object> opened = new Dictionary<string, object> { { "s_awards", "[\"new#" + box["awards"] + "\"]" }, { "rarity", box["rarity"] } };
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "data", opened } } } } };
            }
        }

        // cross.logic_battle_statistics.on_get_battle_statistics: a season's champion ("crossid"):
        // cards and groups, the best single values of its recorded fights (the card that made
        // them), the totals, its longest win streak and its fights won and lost.
        [Command("rpc,cross.logic_battle_statistics.on_get_battle_statistics")]
        Reply CrossChampionStatistics(Dictionary<string, object> req)
        {
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                if (!CrossDic(cross, "history").TryGetValue(req["crossid"].ToString(), out object h))
                {
                    return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "err", CrossError(CrossData(), "no_champion") } } } } };
                }
                Dictionary<string, object> season = (Dictionary<string, object>)h;
                string champion = season["gpid"].ToString();
                // Record fields: pc id, base attack, skill attack, life restored, damage taken, time alive, kills, skills cast.
                string[] names = { "pg", "sh", "hf", "js", "jn" };
                int[] fields = { 1, 2, 3, 6, 7 };
                string firstCard = season["cards"].ToString().Split('#')[0].Split(',')[0];
                Dictionary<string, object> one = new Dictionary<string, object>();
                Dictionary<string, object> total = new Dictionary<string, object>();
                foreach (string n in names)
                {
                    one[n] = new Dictionary<string, object> { { "pcid", firstCard }, { "value", 0L } };
                    total[n + "t"] = 0L;
                }
                long streak = 0, longest = 0, won = 0, lost = 0;
                foreach (object o in (List<object>)season["fights"])
                {
                    Dictionary<string, object> f = (Dictionary<string, object>)o;
                    if (CrossNum(f, "victory") == 1) { won++; streak++; longest = Math.Max(longest, streak); }
                    else { lost++; streak = 0; }
                    string own = f["record"].ToString().Split(';')[0];
                    foreach (string entry in own.Split('#', StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] v = entry.Split(',');
                        for (int i = 0; i < names.Length; i++)
                        {
                            long value = Convert.ToInt64(v[fields[i]]);
                            total[names[i] + "t"] = (long)total[names[i] + "t"] + value;
                            Dictionary<string, object> best = (Dictionary<string, object>)one[names[i]];
                            if (value > CrossNum(best, "value")) one[names[i]] = new Dictionary<string, object> { { "pcid", v[0] }, { "value", value } };
                        }
                    }
                }
                Dictionary<string, object> cardgroups = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)season["groups"]) cardgroups[kv.Key] = ((Dictionary<string, object>)kv.Value)["s_params"];
                Dictionary<string, object> stats = new Dictionary<string, object>
                {
                    { "cards", new Dictionary<string, object> { { champion, season["cards"] } } }, { "groups", new Dictionary<string, object> { { "cardgroups", cardgroups } } },
                    { "one", one }, { "total", total }, { "ls", longest }, { "zd", won + lost }, { "zdsl", won }, { "zdsb", lost },
                };
                return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "err", string.Empty }, { "data", stats } } } } };
            }
        }

        // cross.logic_util_reset_all.on_reset_cross (test button): the tournament anew, season 1,
        // sign-up, no champions.
        [Command("rpc,cross.logic_util_reset_all.on_reset_cross")]
        Reply CrossReset(Dictionary<string, object> req)
        {
            lock (this)
            {
                _cross = NewCross(1, new Dictionary<string, object>(), new Dictionary<string, object>());
                SaveCross();
                return new Reply { Body = new Dictionary<string, object> { { "rst", "Season 1: " + ((List<object>)CrossData()["stage_titles"])[0] } } };
            }
        }

        // cross.logic_util_next.on_begin_next (test button): the next stage. Leaving sign-up seats
        // the bidders with the highest bids (the others get their bids back) and fills the seats
        // left with rivals; a round's draw stage draws its groups; a fight stage begins with the
        // rivals' fights, fought by the groups' strength; leaving it ranks each group (wins, stars,
        // time): the first go on, the others get their place's award, bets are settled; the final
        // makes the champion, whose hall of fame ends the season.
        [Command("rpc,cross.logic_util_next.on_begin_next")]
        Reply CrossNext(Dictionary<string, object> req)
        {
            lock (this)
            {
                Dictionary<string, object> cross = Cross();
                long stage = CrossNum(cross, "stage");
                if (stage == 11)
                {
                    _cross = cross = NewCross(CrossNum(cross, "season") + 1, CrossDic(cross, "history"), CrossDic(cross, "groups"));
                }
                else
                {
                    if (stage == 0) SeatEntrants(cross);
                    if (stage % 2 == 0 && stage > 0) SettleRound(cross, CrossRoundOf(stage));
                    stage++;
                    cross["stage"] = stage;
                    cross["stage_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    if (stage % 2 == 1 && stage < 11) MakeDraw(cross, CrossRoundOf(stage));
                    if (stage % 2 == 0) RivalFights(cross, CrossRoundOf(stage));
                }
                SaveCross();
                return new Reply { Body = new Dictionary<string, object> { { "rst", "Season " + cross["season"] + ": " + ((List<object>)CrossData()["stage_titles"])[(int)CrossNum(cross, "stage")] } } };
            }
        }

        void SeatEntrants(Dictionary<string, object> cross)
        {
            Dictionary<string, object> data = CrossData();
            Dictionary<string, object> entrants = CrossDic(cross, "entrants");
            long seats = Convert.ToInt64(data["seats_per_server"]);
            int rival = 0;
            foreach (string gsid in CrossServers().Keys)
            {
                long server = Convert.ToInt64(gsid);
                List<Dictionary<string, object>> seated = new List<Dictionary<string, object>>();
                foreach (object e in entrants.Values)
                {
                    Dictionary<string, object> entrant = (Dictionary<string, object>)e;
                    if (CrossNum(entrant, "gsid") == server && CrossNum(entrant, "seat") == 1) seated.Add(entrant);
                }
                seated.Sort((a, b) => CrossNum(a, "arena_rank").CompareTo(CrossNum(b, "arena_rank")));
                foreach (Dictionary<string, object> bidder in Bidders(cross, server))
                {
                    if (seated.Count < seats)
                    {
                        bidder["seat"] = 1L;
                        seated.Add(bidder);
                    }
                    else AddCrossAward(cross, bidder["gpid"].ToString(), "award_get", data["refund_title"].ToString(), "3,0," + CrossNum(bidder, "bid"));
                }
                while (seated.Count < seats)
                {
                    Dictionary<string, object> r = NewRival(data, server, rival++);
                    entrants[r["gpid"].ToString()] = r;
                    seated.Add(r);
                }
                for (int i = 0; i < seated.Count; i++) seated[i]["order"] = (long)i + 1;
            }
        }

        // A rival of a server: a name from names.json, a lineup of the data (one card in each group).
        Dictionary<string, object> NewRival(Dictionary<string, object> data, long gsid, int index)
        {
            List<object> lineups = (List<object>)data["rival_lineups"];
            Dictionary<string, object> lineup = (Dictionary<string, object>)lineups[index % lineups.Count];
            List<object> names = (List<object>)JsonText.Read(File.ReadAllText(Path.Combine(DataDir, "tables", "names.json")));
            List<object> surnames = (List<object>)names[0], first = (List<object>)names[1], second = (List<object>)names[2];
            string name = surnames[index % surnames.Count] + " " + first[index / surnames.Count % first.Count] + second[index / surnames.Count / first.Count % second.Count];
            long playerId = 20001 + index;
            List<object> cards = new List<object>();
            Dictionary<string, object> groups = new Dictionary<string, object>();
            List<object> ids = (List<object>)lineup["cards"];
            for (int i = 0; i < ids.Count; i++)
            {
                cards.Add((i + 1) + "," + ids[i] + "," + lineup["lv"] + ",0,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,1,1,0");
                groups[(i + 1).ToString()] = playerId + ";;;" + (i + 1) + ",0,0,0,0,0,1,2,3,4,0,0,0,0,0;0;" + (i + 1) + ";";
            }
            return new Dictionary<string, object>
            {
                { "gpid", gsid + "-" + playerId }, { "gsid", gsid }, { "user_id", 0L }, { "name", name }, { "lv", Convert.ToInt64(lineup["lv"]) * 10 },
                { "face_id", lineup["face_id"] }, { "vip", lineup["vip"] }, { "seat", 1L }, { "bid", 0L }, { "out", 0L }, { "cards", cards }, { "groups", groups },
            };
        }

        // A round's groups: its players (the seated, then those who went on) in an order fixed by
        // the season and round, group_size to a group; the final one group.
        void MakeDraw(Dictionary<string, object> cross, int round)
        {
            Dictionary<string, object> data = CrossData();
            List<string> players = new List<string>();
            if (round == 1)
            {
                foreach (object e in CrossDic(cross, "entrants").Values)
                {
                    if (CrossNum((Dictionary<string, object>)e, "seat") == 1) players.Add(((Dictionary<string, object>)e)["gpid"].ToString());
                }
                players.Sort(string.CompareOrdinal);
            }
            else
            {
                foreach (object g in RoundDraw(cross, round - 1)) players.AddRange(((List<object>)((Dictionary<string, object>)g)["going_on"]).ConvertAll(p => p.ToString()));
            }
            Random random = new Random((int)CrossNum(cross, "season") * 10 + round);
            for (int i = players.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (players[i], players[j]) = (players[j], players[i]);
            }
            int size = round == 5 ? players.Count : Convert.ToInt32(data["group_size"]);
            List<object> groups = new List<object>();
            List<object> names = (List<object>)data["group_names"];
            for (int i = 0; i * size < players.Count; i++)
            {
                List<string> members = players.GetRange(i * size, Math.Min(size, players.Count - i * size));
                groups.Add(new Dictionary<string, object>
                {
                    { "groupid", (long)i + 1 }, { "name", round == 5 ? data["final_name"] : names[i % names.Count] }, { "players", members.ConvertAll(p => (object)p) },
                });
            }
            CrossDic(cross, "draws")[round.ToString()] = groups;
        }

        // The fights of a round's rivals, begun with the stage: each rival's group n against each
        // opponent's group n, the stronger side winning (a tie loses), each with its record.
        void RivalFights(Dictionary<string, object> cross, int round)
        {
            List<object> fights = ListOf(cross, "fights");
            Dictionary<string, object> entrants = CrossDic(cross, "entrants");
            long stage = round * 2, now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (object o in RoundDraw(cross, round))
            {
                Dictionary<string, object> group = (Dictionary<string, object>)o;
                List<string> players = ((List<object>)group["players"]).ConvertAll(p => p.ToString());
                foreach (string attacker in players)
                {
                    if (CrossNum((Dictionary<string, object>)entrants[attacker], "user_id") != 0) continue;
                    foreach (string defender in players)
                    {
                        if (defender == attacker) continue;
                        for (int n = 1; n <= 3; n++)
                        {
                            List<KeyValuePair<string, long>> ownSide = DeckGenerals(cross, attacker, n.ToString()), theirSide = DeckGenerals(cross, defender, n.ToString());
                            long own = ownSide.Sum(g => g.Value), their = theirSide.Sum(g => g.Value);
                            bool victory = own > their;
                            // The defender's pc ids shifted as the record's detail reads them (Kuafu_BattleRecordDetailDialogCtrl).
                            string record = RivalRecordSide(ownSide, 0, their) + ";" + RivalRecordSide(theirSide, 100000000, own);
                            fights.Add(new Dictionary<string, object>
                            {
                                { "id", (long)fights.Count + 1 }, { "stage", stage }, { "groupid", group["groupid"] }, { "attacker", attacker }, { "defender", defender },
                                { "self_num", (long)n }, { "enemy_num", (long)n }, { "victory", victory ? 1L : 0L }, { "stars", victory ? (own >= their * 2 ? 3L : 2L) : 0L },
                                { "remain", victory ? 60L : 0L }, { "time", now }, { "record", record },
                            });
                        }
                    }
                }
            }
        }

        // The end of a round's fights: each group's first go on, the others are out with their
        // place's award; the round's bets are settled; after the final the pool is shared by the
        // season's hit tickets and the champion enters the hall of fame.
        void SettleRound(Dictionary<string, object> cross, int round)
        {
            Dictionary<string, object> data = CrossData();
            Dictionary<string, object> entrants = CrossDic(cross, "entrants");
            List<object> places = (List<object>)data["places"];
            long stage = round * 2;
            List<string> goingOn = new List<string>();
            foreach (object o in RoundDraw(cross, round))
            {
                Dictionary<string, object> group = (Dictionary<string, object>)o;
                List<string> ranked = GroupRanking(cross, group, stage);
                List<string> going = ranked.GetRange(0, Math.Min(GoingOnCount(round), ranked.Count));
                group["going_on"] = going.ConvertAll(p => (object)p);
                goingOn.AddRange(going);
                foreach (string gpId in ranked)
                {
                    Dictionary<string, object> entrant = (Dictionary<string, object>)entrants[gpId];
                    bool out_ = !going.Contains(gpId);
                    if (out_) entrant["out"] = (long)round;
                    int place = round == 5 ? (out_ ? 3 : 4) : out_ && round >= 2 ? round - 2 : -1;
                    if (place >= 0 && CrossNum(entrant, "user_id") != 0) AddCrossAward(cross, gpId, "award_get", data["place_title"].ToString(), places[place].ToString());
                }
            }
            string[] cost = data["bet_cost"].ToString().Split(',');
            foreach (object o in ListOf(cross, "tickets"))
            {
                Dictionary<string, object> t = (Dictionary<string, object>)o;
                if (CrossNum(t, "round") != round) continue;
                bool hit = new List<string>(t["selected"].ToString().Split(',')).TrueForAll(goingOn.Contains);
                t["hit"] = hit ? 1L : 0L;
                t["award"] = hit ? CrossNum(t, "cost") * Convert.ToInt64(data["bet_ratio"]) : 0L;
                if (hit) AddCrossAward(cross, t["gpid"].ToString(), "jingcai_award", data["bet_title"].ToString(), cost[0] + "," + cost[1] + "," + t["award"]);
            }
            cross["bet_round"] = (long)round;
            if (round < 5) return;
            List<object> hits = ListOf(cross, "tickets").FindAll(t => CrossNum((Dictionary<string, object>)t, "hit") == 1);
            if (hits.Count > 0)
            {
                foreach (object t in hits) AddCrossAward(cross, ((Dictionary<string, object>)t)["gpid"].ToString(), "ticket_award", data["pool_title"].ToString(), "3,0," + CrossNum(cross, "pool") / hits.Count);
                cross["pool"] = 0L;
            }
            string champion = goingOn[0];
            Dictionary<string, object> face = CrossFace(cross, champion, 0);
            Dictionary<string, object> groups = new Dictionary<string, object>();
            foreach (string num in new[] { "1", "2", "3" })
            {
                string deck = DeckOf(cross, champion, num);
                if (deck.Length > 0) groups[num] = new Dictionary<string, object> { { "s_params", deck }, { "group_fight", "0" } };
            }
            CrossDic(cross, "history")[cross["season"].ToString()] = new Dictionary<string, object>
            {
                { "gpid", champion }, { "gsName", face["serverName"] }, { "nickName", face["name"] }, { "faceId", face["faceId"] }, { "notice", string.Empty },
                { "cards", CrossCards(cross, champion) }, { "groups", groups }, { "mobai", 0L }, { "tz", 0L }, { "worship", new Dictionary<string, object>() },
                { "boxes", new Dictionary<string, object>() }, { "challengers", new Dictionary<string, object>() },
                { "fights", ListOf(cross, "fights").FindAll(f => ((Dictionary<string, object>)f)["attacker"].ToString() == champion) },
            };
            // The champion's award shows the frame of its championships.
            if (CrossDic(cross, "awards").TryGetValue(champion, out object mine) && ((Dictionary<string, object>)mine).TryGetValue("award_get", out object award))
            {
                ((Dictionary<string, object>)award)["award_face"] = new Dictionary<string, object> { { "guanJunCount", Championships(cross, champion) }, { "faces", data["faces"] } };
            }
        }
    }
}
