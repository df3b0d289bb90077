// Stand-in for the game servers' guilds (ShiLi): the guilds (guilds.json in the run folder) and their requests.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// The server's guilds state (Store's guilds.json in the run folder): "next_id" and "guilds",
    /// guild id to the guild's record (id, name, flag, notice, announcement, king, level, exp,
    /// populace, members: player id to the member's record, applicants: player id to the time of
    /// the application, posts: post type to player id, kicks: player id to the officers who voted
    /// to kick them, the day's sign-ins and the populace by hour).
    /// </summary>
    public class GuildStore
    {
        readonly Store _store;
        readonly Dictionary<string, object> _data;

        public GuildStore(Store store)
        {
            _store = store;
            _data = store.GetState("guilds");
            if (!_data.ContainsKey("guilds"))
            {
                _data["next_id"] = 1001L;
                _data["guilds"] = new Dictionary<string, object>();
            }
        }

        Dictionary<string, object> All
        {
            get { return (Dictionary<string, object>)_data["guilds"]; }
        }

        public Dictionary<string, object> Get(long id)
        {
            lock (this)
            {
                return All.TryGetValue(id.ToString(), out object g) ? (Dictionary<string, object>)g : null;
            }
        }

        public List<Dictionary<string, object>> Guilds()
        {
            lock (this)
            {
                List<Dictionary<string, object>> guilds = new List<Dictionary<string, object>>();
                foreach (object g in All.Values) guilds.Add((Dictionary<string, object>)g);
                return guilds;
            }
        }

        public long NextId()
        {
            lock (this)
            {
                long id = Convert.ToInt64(_data["next_id"]);
                _data["next_id"] = id + 1;
                return id;
            }
        }

        public void Save(Dictionary<string, object> guild)
        {
            lock (this)
            {
                All[guild["id"].ToString()] = guild;
                _store.SaveState("guilds", _data);
            }
        }

        public void Remove(long id)
        {
            lock (this)
            {
                All.Remove(id.ToString());
                _store.SaveState("guilds", _data);
            }
        }
    }

    public partial class Server
    {
        GuildStore _guilds;

        public GuildStore Guilds
        {
            get
            {
                lock (this)
                {
                    if (_guilds == null) _guilds = new GuildStore(Store);
                    return _guilds;
                }
            }
        }

        static long UnixNow()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        static long DayNow()
        {
            return UnixNow() / 86400;
        }

        // Weeks start on Monday (day 0 of the epoch was a Thursday).
        static long WeekNow()
        {
            return (DayNow() + 3) / 7;
        }

        static Reply Result(long code)
        {
            return new Reply { Body = new Dictionary<string, object> { { "result_out", code } } };
        }

        static Dictionary<string, object> DicOf(Dictionary<string, object> d, string key)
        {
            return (Dictionary<string, object>)d[key];
        }

        Dictionary<string, object> GuildData()
        {
            return (Dictionary<string, object>)ReadData("guild.json");
        }

        // The player's guild, or null.
        Dictionary<string, object> GuildOf(Dictionary<string, object> player)
        {
            long id = NumOf(player, "guild");
            return id == 0 ? null : Guilds.Get(id);
        }

        static Dictionary<string, object> Member(Dictionary<string, object> guild, object playerId)
        {
            Dictionary<string, object> members = DicOf(guild, "members");
            return members.TryGetValue(playerId.ToString(), out object m) ? (Dictionary<string, object>)m : null;
        }

        // The player's post type in the guild, 0 for none.
        static long PostOf(Dictionary<string, object> guild, object playerId)
        {
            foreach (KeyValuePair<string, object> kv in DicOf(guild, "posts"))
            {
                if (kv.Value.ToString() == playerId.ToString()) return Convert.ToInt64(kv.Key);
            }
            return 0;
        }

        // 1 the king, 2 an officer (a post holder), 0 a member.
        static long ManageGrade(Dictionary<string, object> guild, object playerId)
        {
            if (guild["king"].ToString() == playerId.ToString()) return 1;
            return PostOf(guild, playerId) != 0 ? 2 : 0;
        }

        Dictionary<string, object> LevelRow(Dictionary<string, object> guild)
        {
            return DicOf(DicOf(GuildData(), "levels"), guild["level"].ToString());
        }

        // "guild id,guild level" (and the player's manage grade) that the client keeps with
        // RoleData.ResetShiLiInfo.
        static string Headdef(Dictionary<string, object> guild, object playerId, bool withGrade)
        {
            string s = guild["id"] + "," + guild["level"];
            return withGrade ? s + "," + ManageGrade(guild, playerId) : s;
        }

        // The member's contribution counted today and yesterday, moved on when the day changes.
        static void RollDay(Dictionary<string, object> member)
        {
            long today = DayNow(), day = NumOf(member, "gx_day");
            if (day == today) return;
            member["yesterday"] = day == today - 1 ? NumOf(member, "today") : 0L;
            member["today"] = 0L;
            member["gx_day"] = today;
        }

        // The rank (juewei) the member's total contribution reaches: its id and row.
        KeyValuePair<string, Dictionary<string, object>> Juewei(Dictionary<string, object> member)
        {
            KeyValuePair<string, Dictionary<string, object>> best = default(KeyValuePair<string, Dictionary<string, object>>);
            foreach (KeyValuePair<string, object> kv in DicOf(GuildData(), "juewei"))
            {
                Dictionary<string, object> row = (Dictionary<string, object>)kv.Value;
                if (NumOf(member, "contribution") >= NumOf(row, "gongxian") && (best.Value == null || NumOf(row, "gongxian") > NumOf(best.Value, "gongxian")))
                {
                    best = new KeyValuePair<string, Dictionary<string, object>>(kv.Key, row);
                }
            }
            return best;
        }

        // The contribution the next rank needs (the top rank's own when there is none above).
        long NextJueweiNeed(Dictionary<string, object> member)
        {
            long need = -1, top = 0;
            foreach (object o in DicOf(GuildData(), "juewei").Values)
            {
                long g = NumOf((Dictionary<string, object>)o, "gongxian");
                top = Math.Max(top, g);
                if (g > NumOf(member, "contribution") && (need < 0 || g < need)) need = g;
            }
            return need < 0 ? top : need;
        }

        // A rank award the member reaches and has not claimed.
        bool HasJueweiAward(Dictionary<string, object> member)
        {
            List<object> got = member.TryGetValue("juewei_got", out object g) ? (List<object>)g : new List<object>();
            foreach (KeyValuePair<string, object> kv in DicOf(GuildData(), "juewei"))
            {
                if (NumOf(member, "contribution") >= NumOf((Dictionary<string, object>)kv.Value, "gongxian") && !got.Contains(kv.Key)) return true;
            }
            return false;
        }

        // Guilds by rank: level, then exp.
        static int ByRank(Dictionary<string, object> a, Dictionary<string, object> b)
        {
            return NumOf(a, "level") != NumOf(b, "level") ? NumOf(b, "level").CompareTo(NumOf(a, "level")) : NumOf(b, "exp").CompareTo(NumOf(a, "exp"));
        }

        // The guild's place among all guilds.
        long GuildRank(Dictionary<string, object> guild)
        {
            List<Dictionary<string, object>> all = Guilds.Guilds();
            all.Sort(ByRank);
            return all.FindIndex(g => g["id"].ToString() == guild["id"].ToString()) + 1;
        }

        // Gives "type,id,num,..." awards (Give); the "new#..." award string.
        string GiveGuildAwards(Dictionary<string, object> player, string awards)
        {
            Give(player, "new#" + awards);
            return "new#" + awards;
        }

        // The guild fields of the player's sparam: 14 guild id, 15 guild level, 16 the red points
        // (sign, sign award, donate, members, applicants, officers, history, treasury, defence),
        // 17 the guild's name.
        void SyncSparam(Dictionary<string, object> player)
        {
            Dictionary<string, object> guild = GuildOf(player);
            if (guild == null)
            {
                SetSparam(player, 14, "0");
                SetSparam(player, 15, "0");
                SetSparam(player, 16, "0,0,0,0,0,0,0,0,0");
                SetSparam(player, 17, string.Empty);
                return;
            }
            Dictionary<string, object> member = Member(guild, player["player_id"]);
            long grade = ManageGrade(guild, player["player_id"]);
            string sign = NumOf(member, "sign_day") != DayNow() ? "1" : "0";
            string donate = NumOf(member, "donate_day") != DayNow() ? "1" : "0";
            string check = grade > 0 && DicOf(guild, "applicants").Count > 0 ? "1" : "0";
            string treasury = NumOf(member, "guoku_week") != WeekNow() && NumOf(guild, "populace") > 0 ? "1" : "0";
            SetSparam(player, 14, guild["id"].ToString());
            SetSparam(player, 15, guild["level"].ToString());
            string history = NumOf(member, "attacked") != 0 ? "1" : "0";
            SetSparam(player, 16, sign + ",0," + donate + ",0," + check + ",0," + history + "," + treasury + ",0");
            SetSparam(player, 17, guild["name"].ToString());
        }

        void SyncAndSave(long playerId)
        {
            Dictionary<string, object> player = Store.GetPlayer(playerId);
            if (player == null) return;
            SyncSparam(player);
            Save(player);
        }

        // The player joins the guild: applications elsewhere are withdrawn.
        void Join(Dictionary<string, object> guild, long playerId)
        {
            foreach (Dictionary<string, object> g in Guilds.Guilds())
            {
                if (DicOf(g, "applicants").Remove(playerId.ToString()) && g != guild) Guilds.Save(g);
            }
            DicOf(guild, "members")[playerId.ToString()] = new Dictionary<string, object>
            {
                { "contribution", 0L }, { "today", 0L }, { "yesterday", 0L }, { "gx_day", DayNow() }, { "populace", 0L }, { "joined", UnixNow() },
                { "juewei_got", new List<object>() },
            };
            Guilds.Save(guild);
            Dictionary<string, object> player = Store.GetPlayer(playerId);
            player["guild"] = guild["id"];
            SyncSparam(player);
            Save(player);
        }

        // The player leaves the guild (quits or is kicked); the last member's leaving ends it, and
        // a king who leaves hands the guild to the member who contributed most.
        void Leave(Dictionary<string, object> guild, long playerId)
        {
            string pid = playerId.ToString();
            DicOf(guild, "members").Remove(pid);
            DicOf(guild, "kicks").Remove(pid);
            long post = PostOf(guild, pid);
            if (post != 0) DicOf(guild, "posts").Remove(post.ToString());
            if (DicOf(guild, "members").Count == 0) Guilds.Remove(NumOf(guild, "id"));
            else
            {
                if (guild["king"].ToString() == pid)
                {
                    string heir = null;
                    foreach (KeyValuePair<string, object> kv in DicOf(guild, "members"))
                    {
                        if (heir == null || NumOf((Dictionary<string, object>)kv.Value, "contribution") > NumOf(Member(guild, heir), "contribution")) heir = kv.Key;
                    }
                    guild["king"] = Convert.ToInt64(heir);
                    long heirPost = PostOf(guild, heir);
                    if (heirPost != 0) DicOf(guild, "posts").Remove(heirPost.ToString());
                }
                Guilds.Save(guild);
            }
            Dictionary<string, object> player = Store.GetPlayer(playerId);
            player["guild"] = 0L;
            SyncSparam(player);
            Save(player);
        }

        // Exp for the guild: it levels up while the level's exp is reached (exp 0: the top level).
        void AddGuildExp(Dictionary<string, object> guild, long exp)
        {
            guild["exp"] = NumOf(guild, "exp") + exp;
            bool up = false;
            Dictionary<string, object> levels = DicOf(GuildData(), "levels");
            while (true)
            {
                long need = NumOf(DicOf(levels, guild["level"].ToString()), "exp");
                if (need == 0 || NumOf(guild, "exp") < need || !levels.ContainsKey((NumOf(guild, "level") + 1).ToString())) break;
                guild["exp"] = NumOf(guild, "exp") - need;
                guild["level"] = NumOf(guild, "level") + 1;
                up = true;
            }
            if (up)
            {
                foreach (string pid in new List<string>(DicOf(guild, "members").Keys)) SyncAndSave(Convert.ToInt64(pid));
            }
        }

        // The guild's populace, recorded by the hour for the treasury's charts.
        static void AddPopulace(Dictionary<string, object> guild, long populace)
        {
            guild["populace"] = NumOf(guild, "populace") + populace;
            DicOf(guild, "history")[(UnixNow() / 3600).ToString()] = guild["populace"];
        }

        // 2,200,2400: entering the guild: result_out 2 in a guild, else 1 with the costs of
        // creating one ("Create": cost type to {"s_awards_yl": cost}).
        [Command("2,200,2400")]
        Reply GuildEnter(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                if (GuildOf(player) != null) return Result(2);
                Dictionary<string, object> costs = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in DicOf(GuildData(), "create"))
                {
                    costs[kv.Key] = new Dictionary<string, object> { { "s_awards_yl", kv.Value } };
                }
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 1 }, { "Create", costs } } };
            }
        }

        // The row of the join list: name, king, level, members, most members, flag, motto, created,
        // king's name and vip, applied, fight, populace, king's level.
        List<object> GuildRow(Dictionary<string, object> guild, object playerId)
        {
            Dictionary<string, object> king = Store.GetPlayer(NumOf(guild, "king"));
            long fight = 0;
            foreach (string pid in DicOf(guild, "members").Keys)
            {
                Dictionary<string, object> p = Store.GetPlayer(Convert.ToInt64(pid));
                if (p != null) fight += NumOf(p, "fight_capacity");
            }
            return new List<object>
            {
                guild["name"], guild["king"], guild["level"], (long)DicOf(guild, "members").Count, NumOf(LevelRow(guild), "members"), guild["flag"],
                guild["notice"], guild["create_time"], king["nick_name"], king["vip"], DicOf(guild, "applicants").ContainsKey(playerId.ToString()) ? 1L : 0L,
                fight, guild["populace"], king["lv"],
            };
        }

        // 2,200,2401: the guilds to join, "1#<page>" a page of them by rank, "2#<text>" those whose
        // name or id holds the text (no body when none do).
        [Command("2,200,2401")]
        Reply GuildList(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                string[] param = req["with_param"].ToString().Split(new[] { '#' }, 2);
                List<Dictionary<string, object>> all = Guilds.Guilds();
                all.Sort(ByRank);
                int size = (int)NumOf(GuildData(), "page_size");
                List<Dictionary<string, object>> shown = new List<Dictionary<string, object>>();
                if (param[0] == "2")
                {
                    foreach (Dictionary<string, object> g in all)
                    {
                        if (g["name"].ToString().Contains(param[1]) || g["id"].ToString() == param[1]) shown.Add(g);
                    }
                    if (shown.Count == 0) return new Reply();
                }
                else
                {
                    int page = Math.Max(1, int.Parse(param[1]));
                    for (int i = (page - 1) * size; i < all.Count && i < page * size; i++) shown.Add(all[i]);
                }
                Dictionary<string, object> unions = new Dictionary<string, object>();
                foreach (Dictionary<string, object> g in shown) unions[g["id"].ToString()] = GuildRow(g, player["player_id"]);
                return new Reply { Body = new Dictionary<string, object> { { "unions", unions }, { "GroupsPageMax", (long)Math.Max(1, (all.Count + size - 1) / size) } } };
            }
        }

        // 2,200,2402: "cost type#name#flag#motto" creates a guild with the player as its king, paid
        // in that cost; result_out 1001 already in a guild, 1002 the name is taken, 1004 the
        // player cannot pay, 1005 no name.
        [Command("2,200,2402")]
        Reply GuildCreate(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                string[] param = req["with_param"].ToString().Split(new[] { '#' }, 4);
                Dictionary<string, object> costs = DicOf(GuildData(), "create");
                if (GuildOf(player) != null) return Result(1001);
                if (param.Length < 4 || param[1].Trim().Length == 0 || !costs.ContainsKey(param[0])) return Result(1005);
                foreach (Dictionary<string, object> g in Guilds.Guilds())
                {
                    if (g["name"].ToString() == param[1]) return Result(1002);
                }
                string cost = costs[param[0]].ToString();
                if (!PayAll(player, cost)) return Result(1004);
                long id = Guilds.NextId();
                Dictionary<string, object> guild = new Dictionary<string, object>
                {
                    { "id", id }, { "name", param[1] }, { "flag", param[2] }, { "notice", param[3] }, { "announcement", string.Empty },
                    { "king", player["player_id"] }, { "level", 1L }, { "exp", 0L }, { "populace", 0L }, { "create_time", UnixNow() },
                    { "members", new Dictionary<string, object>() }, { "applicants", new Dictionary<string, object>() }, { "no_verify", 0L },
                    { "posts", new Dictionary<string, object>() }, { "kicks", new Dictionary<string, object>() },
                    { "sign_day", DayNow() }, { "sign_count", 0L }, { "history", new Dictionary<string, object>() },
                };
                Save(player);
                Join(guild, Convert.ToInt64(player["player_id"]));
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "s_subawards", cost } } };
            }
        }

        // 2,200,2403: "<guild id>" applies to the guild, or withdraws the application (1000);
        // a guild that takes members without a check takes the player in (1). 1001 no such guild,
        // 1002 already in a guild, 1004 the guild is full.
        [Command("2,200,2403")]
        Reply GuildApply(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = Guilds.Get(Convert.ToInt64(req["with_param"]));
                if (guild == null) return Result(1001);
                if (GuildOf(player) != null) return Result(1002);
                Dictionary<string, object> applicants = DicOf(guild, "applicants");
                string pid = player["player_id"].ToString();
                if (applicants.Remove(pid))
                {
                    Guilds.Save(guild);
                    return Result(1000);
                }
                if (DicOf(guild, "members").Count >= NumOf(LevelRow(guild), "members")) return Result(1004);
                if (NumOf(guild, "no_verify") == 1)
                {
                    Join(guild, Convert.ToInt64(pid));
                    return Result(1);
                }
                applicants[pid] = UnixNow();
                Guilds.Save(guild);
                foreach (string officer in Officers(guild)) SyncAndSave(Convert.ToInt64(officer));
                return Result(0);
            }
        }

        // The king's and the post holders' player ids.
        static List<string> Officers(Dictionary<string, object> guild)
        {
            List<string> ids = new List<string> { guild["king"].ToString() };
            foreach (object pid in DicOf(guild, "posts").Values) ids.Add(pid.ToString());
            return ids;
        }

        // 2,200,2404: the guild's hall: the guild, the player's contribution, merit, rank and post.
        [Command("2,200,2404")]
        Reply GuildHall(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                object pid = player["player_id"];
                Dictionary<string, object> member = Member(guild, pid);
                KeyValuePair<string, Dictionary<string, object>> juewei = Juewei(member);
                long post = PostOf(guild, pid), grade = ManageGrade(guild, pid);
                Dictionary<string, object> posts = DicOf(GuildData(), "posts");
                Dictionary<string, object> body = new Dictionary<string, object>
                {
                    { "result_out", 0 }, { "headdef", Headdef(guild, pid, false) }, { "uid", guild["id"] }, { "name", guild["name"] },
                    { "groups_level", guild["level"] }, { "players_now", (long)DicOf(guild, "members").Count }, { "players_max", NumOf(LevelRow(guild), "members") },
                    { "flag_img", guild["flag"] }, { "notice", guild["notice"] }, { "create_time", guild["create_time"] },
                    { "nick_name", Store.GetPlayer(NumOf(guild, "king"))["nick_name"] }, { "populace", guild["populace"] }, { "floder", GuildRank(guild) },
                    { "exp", guild["exp"] }, { "exp_max", NumOf(LevelRow(guild), "exp") }, { "announcement", guild["announcement"] },
                    { "contribution", NumOf(member, "contribution") }, { "exploit", Owned(player, "19", "0") }, { "juewei", juewei.Value["name"] },
                    { "jueweiImg", juewei.Value["img"] }, { "juewei_type", Convert.ToInt64(juewei.Key) },
                    { "guanzhi_desc", grade == 1 ? GuildData()["king"] : post != 0 ? DicOf(posts, post.ToString())["name"] : string.Empty },
                    { "guanzhi_right", grade }, { "guanzhi_id", post }, { "ourPopulace", NumOf(member, "populace") },
                    { "conUp", NextJueweiNeed(member) }, { "hasbonus", HasJueweiAward(member) ? 1 : 0 },
                };
                return new Reply { Body = body };
            }
        }

        // The member row of 2406, as ShiLiMemBerInfo takes it: rank id and name, post type, manage
        // grade, post name, nick name, vip, level, face, total contribution, yesterday's and
        // today's, voted to kick, being kicked.
        List<object> MemberRow(Dictionary<string, object> guild, string pid, object viewer)
        {
            Dictionary<string, object> member = Member(guild, pid);
            Dictionary<string, object> p = Store.GetPlayer(Convert.ToInt64(pid));
            RollDay(member);
            KeyValuePair<string, Dictionary<string, object>> juewei = Juewei(member);
            long post = PostOf(guild, pid), grade = ManageGrade(guild, pid);
            string postName = grade == 1 ? GuildData()["king"].ToString() : post != 0 ? DicOf(DicOf(GuildData(), "posts"), post.ToString())["name"].ToString() : string.Empty;
            List<object> votes = DicOf(guild, "kicks").TryGetValue(pid, out object v) ? (List<object>)v : null;
            return new List<object>
            {
                Convert.ToInt64(juewei.Key), juewei.Value["name"], post, grade, postName, p["nick_name"], p["vip"], p["lv"], p["face_id"],
                NumOf(member, "contribution"), NumOf(member, "yesterday"), NumOf(member, "today"),
                votes != null && votes.Contains(Convert.ToInt64(viewer)) ? 1L : 0L, votes != null ? 1L : 0L,
            };
        }

        // 2,200,2406: the guild's members, with the player's manage grade (PlayerRight) and whether
        // every post is filled (managerhaveall).
        [Command("2,200,2406")]
        Reply GuildMembers(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                object pid = player["player_id"];
                Dictionary<string, object> members = new Dictionary<string, object>();
                foreach (string id in DicOf(guild, "members").Keys) members[id] = MemberRow(guild, id, pid);
                Guilds.Save(guild);
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "headdef", Headdef(guild, pid, false) }, { "PlayerNumMax", NumOf(LevelRow(guild), "members") },
                        { "PlayerNumNow", (long)DicOf(guild, "members").Count }, { "PlayerRight", ManageGrade(guild, pid) },
                        { "managerhaveall", DicOf(guild, "posts").Count >= DicOf(GuildData(), "posts").Count ? "1" : "0" }, { "members", members },
                    }
                };
            }
        }

        // 2,200,2407: the player leaves the guild.
        [Command("2,200,2407")]
        Reply GuildQuit(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Leave(guild, Convert.ToInt64(player["player_id"]));
                return Result(0);
            }
        }

        // 2,200,2408: the applicants ("0"), and an officer's answer to them: "1,<player id>"
        // takes the player in (1), "2,<player id>" turns them away (2), "3" turns all away (3).
        // 1001 no guild, 1002 no such applicant, 1004 the guild is full, 1005 not an officer.
        [Command("2,200,2408")]
        Reply GuildApplicants(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                object pid = player["player_id"];
                string[] param = req["with_param"].ToString().Split(',');
                Dictionary<string, object> applicants = DicOf(guild, "applicants");
                long grade = ManageGrade(guild, pid);
                if (param[0] == "0")
                {
                    Dictionary<string, object> list = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, object> kv in applicants)
                    {
                        Dictionary<string, object> p = Store.GetPlayer(Convert.ToInt64(kv.Key));
                        list[kv.Key] = new List<object> { 0L, 0L, kv.Value, p["nick_name"], p["lv"], p["vip"], p["face_id"], p["fight_capacity"], 0L };
                    }
                    return new Reply
                    {
                        Body = new Dictionary<string, object>
                        {
                            { "result_out", 0 }, { "headdef", Headdef(guild, pid, true) }, { "PlayerRight", grade },
                            { "NotVerify", NumOf(guild, "no_verify") }, { "apply_members", list.Count > 0 ? (object)list : string.Empty },
                        }
                    };
                }
                if (grade == 0) return Result(1005);
                if (param[0] == "3")
                {
                    applicants.Clear();
                    Guilds.Save(guild);
                    foreach (string officer in Officers(guild)) SyncAndSave(Convert.ToInt64(officer));
                    return Result(3);
                }
                if (param.Length < 2 || !applicants.ContainsKey(param[1])) return Result(1002);
                if (param[0] == "1")
                {
                    if (DicOf(guild, "members").Count >= NumOf(LevelRow(guild), "members")) return Result(1004);
                    Join(guild, Convert.ToInt64(param[1]));
                }
                else
                {
                    applicants.Remove(param[1]);
                    Guilds.Save(guild);
                }
                foreach (string officer in Officers(guild)) SyncAndSave(Convert.ToInt64(officer));
                return Result(param[0] == "1" ? 1 : 2);
            }
        }

        // 2,200,2418: "1" takes applicants in without a check from now on (1), "2" checks them
        // again (2); 1002 not an officer.
        [Command("2,200,2418")]
        Reply GuildNoVerify(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                if (ManageGrade(guild, player["player_id"]) == 0) return Result(1002);
                bool open = req["with_param"].ToString() == "1";
                guild["no_verify"] = open ? 1L : 0L;
                Guilds.Save(guild);
                return Result(open ? 1 : 2);
            }
        }

        // The guild's sign-in day (1-7, from the day it was made) and today's sign-ins.
        long SignDay(Dictionary<string, object> guild)
        {
            if (NumOf(guild, "sign_day") != DayNow())
            {
                guild["sign_day"] = DayNow();
                guild["sign_count"] = 0L;
            }
            return (DayNow() - NumOf(guild, "create_time") / 86400) % DicOf(GuildData(), "sign").Count + 1;
        }

        // 2,200,2431: the guild's sign-in: today's day, whether the player signed and claimed
        // today, today's sign-ins, and each day's sign-ins needed and award.
        [Command("2,200,2431")]
        Reply GuildSignData(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                long day = SignDay(guild);
                Guilds.Save(guild);
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "DayIndex", day }, { "HasSign", NumOf(member, "sign_day") == DayNow() ? 1 : 0 },
                        { "TodaySignCount", guild["sign_count"] }, { "GetBonus", NumOf(member, "sign_award_day") == DayNow() ? 1 : 0 },
                        { "award", DicOf(GuildData(), "sign") },
                    }
                };
            }
        }

        // 2,200,2432: the player signs in for the guild, once a day (1002 signed already).
        [Command("2,200,2432")]
        Reply GuildSign(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                SignDay(guild);
                Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 1002 } };
                if (NumOf(member, "sign_day") != DayNow())
                {
                    member["sign_day"] = DayNow();
                    guild["sign_count"] = NumOf(guild, "sign_count") + 1;
                    body["result_out"] = 0;
                    Guilds.Save(guild);
                    SyncAndSave(Convert.ToInt64(player["player_id"]));
                }
                body["TodaySignCount"] = guild["sign_count"];
                return new Reply { Body = body };
            }
        }

        // 2,200,2433: today's sign-in award, once the guild's sign-ins reach the day's need (1002
        // not yet) and once a day (1003 claimed).
        [Command("2,200,2433")]
        Reply GuildSignAward(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                List<object> row = (List<object>)DicOf(GuildData(), "sign")[SignDay(guild).ToString()];
                if (NumOf(member, "sign_award_day") == DayNow()) return Result(1003);
                if (NumOf(guild, "sign_count") < Convert.ToInt64(row[0])) return Result(1002);
                member["sign_award_day"] = DayNow();
                Guilds.Save(guild);
                string awards = GiveGuildAwards(player, row[1].ToString());
                Save(player);
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "s_awards", "[\"" + awards + "\"]" } } };
            }
        }

        // 2,200,2405: the donations ("0": each one's gain, cost, picture and name, the donations
        // left today and the general's token exp), or a donation ("<id>"): its cost paid, its
        // contribution, merit and populace gained, exp for the guild and for the token, a token
        // when that exp is full. result_out 1 the player cannot pay, 1001 no donations left.
        [Command("2,200,2405")]
        Reply GuildDonate(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1002);
                Dictionary<string, object> data = GuildData();
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                if (NumOf(member, "donate_day") != DayNow())
                {
                    member["donate_day"] = DayNow();
                    member["donate_count"] = 0L;
                }
                long left = NumOf(data, "donate_daily") - NumOf(member, "donate_count");
                string id = req["with_param"].ToString();
                Dictionary<string, object> donations = DicOf(data, "donate");
                if (id == "0")
                {
                    Dictionary<string, object> info = new Dictionary<string, object>();
                    foreach (KeyValuePair<string, object> kv in donations)
                    {
                        Dictionary<string, object> row = (Dictionary<string, object>)kv.Value;
                        info[kv.Key] = new Dictionary<string, object> { { "resource_gain_yl", row["gain"] }, { "s_awards_yl", row["cost"] }, { "img", row["img"] }, { "desc", row["desc"] } };
                    }
                    return new Reply
                    {
                        Body = new Dictionary<string, object>
                        {
                            { "con_info", info }, { "has_contributed", left }, { "sjlExp", NumOf(member, "sjl_exp") }, { "sjlExpMax", NumOf(data, "sjl_exp_max") },
                        }
                    };
                }
                Dictionary<string, object> donation = DicOf(donations, id);
                if (left <= 0) return Result(1001);
                if (!PayAll(player, donation["cost"].ToString())) return Result(1);
                member["donate_count"] = NumOf(member, "donate_count") + 1;
                string[] gain = donation["gain"].ToString().Split(',');
                RollDay(member);
                for (int i = 0; i + 2 < gain.Length; i += 3)
                {
                    long n = Convert.ToInt64(gain[i + 2]);
                    if (gain[i] == "20")
                    {
                        member["contribution"] = NumOf(member, "contribution") + n;
                        member["today"] = NumOf(member, "today") + n;
                    }
                    else if (gain[i] == "21")
                    {
                        member["populace"] = NumOf(member, "populace") + n;
                        AddPopulace(guild, n);
                    }
                }
                string awards = GiveGuildAwards(player, donation["gain"].ToString());
                Dictionary<string, object> body = new Dictionary<string, object>
                {
                    { "result_out", 0 }, { "s_awards", "[\"" + awards + "\"]" }, { "s_subawards", donation["cost"] }, { "sjlExp", NumOf(donation, "sjl_exp") },
                };
                member["sjl_exp"] = NumOf(member, "sjl_exp") + NumOf(donation, "sjl_exp");
                if (NumOf(member, "sjl_exp") >= NumOf(data, "sjl_exp_max"))
                {
                    member["sjl_exp"] = NumOf(member, "sjl_exp") - NumOf(data, "sjl_exp_max");
                    body["sjlAward"] = "[\"" + GiveGuildAwards(player, data["sjl_award"].ToString()) + "\"]";
                }
                AddGuildExp(guild, NumOf(donation, "exp"));
                Guilds.Save(guild);
                SyncSparam(player);
                Save(player);
                KeyValuePair<string, Dictionary<string, object>> juewei = Juewei(member);
                body["juewei"] = juewei.Value["name"];
                body["juewei_id"] = Convert.ToInt64(juewei.Key);
                body["jueweiImg"] = juewei.Value["img"];
                body["ourPopulace"] = member["populace"];
                body["conUp"] = NextJueweiNeed(member);
                body["has_contributed"] = NumOf(data, "donate_daily") - NumOf(member, "donate_count");
                body["exp"] = guild["exp"];
                body["expmax"] = NumOf(LevelRow(guild), "exp");
                body["groups_level"] = guild["level"];
                return new Reply { Body = body };
            }
        }

        // 2,200,2441: the rank awards: each rank's name, contribution, award and whether the
        // player claimed it, with the player's contribution and rank.
        [Command("2,200,2441")]
        Reply GuildRankAwards(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                List<object> got = (List<object>)member["juewei_got"];
                Dictionary<string, object> libao = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in DicOf(GuildData(), "juewei"))
                {
                    Dictionary<string, object> row = (Dictionary<string, object>)kv.Value;
                    libao[kv.Key] = new List<object> { row["name"], row["gongxian"], Convert.ToInt64(kv.Key), row["img"], row["awards"], got.Contains(kv.Key) ? 1L : 0L, row["img"] };
                }
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "desc_now", Juewei(member).Value["name"] }, { "PlayerGongxian", NumOf(member, "contribution") },
                        { "expUp", NextJueweiNeed(member) }, { "libao", libao },
                    }
                };
            }
        }

        // 2,200,2442: "<rank id>" claims the rank's award once (1002 claimed) when the player's
        // contribution reaches it (1003 not yet).
        [Command("2,200,2442")]
        Reply GuildRankAward(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                string id = req["with_param"].ToString();
                Dictionary<string, object> row = DicOf(DicOf(GuildData(), "juewei"), id);
                List<object> got = (List<object>)member["juewei_got"];
                if (got.Contains(id)) return Result(1002);
                if (NumOf(member, "contribution") < NumOf(row, "gongxian")) return Result(1003);
                got.Add(id);
                Guilds.Save(guild);
                string awards = GiveGuildAwards(player, row["awards"].ToString());
                Save(player);
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "s_awards", "[\"" + awards + "\"]" } } };
            }
        }

        // The member's shop for today: the goods' places in data/server/guild.json's list, those
        // bought and the refreshes used; a new day starts from the list's first goods.
        Dictionary<string, object> MemberShop(Dictionary<string, object> member, Dictionary<string, object> shop)
        {
            if (!member.TryGetValue("shop", out object o) || NumOf((Dictionary<string, object>)o, "day") != DayNow())
            {
                List<object> goods = new List<object>();
                for (long i = 0; i < NumOf(shop, "slots"); i++) goods.Add(i);
                member["shop"] = o = new Dictionary<string, object> { { "day", DayNow() }, { "goods", goods }, { "bought", new List<object>() }, { "refreshed", 0L } };
            }
            return (Dictionary<string, object>)o;
        }

        // The shop as ShiLiShopCtrl reads it: the player's merit, the refresh cost and those left,
        // the time of the next day's goods, and each place's goods, cost and whether bought.
        Dictionary<string, object> ShopBody(Dictionary<string, object> player, Dictionary<string, object> shop, Dictionary<string, object> mine)
        {
            List<object> list = (List<object>)shop["goods"];
            Dictionary<string, object> places = new Dictionary<string, object>();
            List<object> goods = (List<object>)mine["goods"], bought = (List<object>)mine["bought"];
            for (int i = 0; i < goods.Count; i++)
            {
                Dictionary<string, object> row = (Dictionary<string, object>)list[(int)Convert.ToInt64(goods[i])];
                places[(i + 1).ToString()] = new Dictionary<string, object> { { "s_awards_yl", row["award"] }, { "cost_yl", row["cost"] }, { "has_buy", bought.Contains((long)(i + 1)) ? 1 : 0 } };
            }
            return new Dictionary<string, object>
            {
                { "result_out", 0 }, { "PlayerGongxun", Owned(player, "19", "0") }, { "ref_cost", shop["refresh_cost"] },
                { "ref_count_remain", NumOf(shop, "refresh_count") - NumOf(mine, "refreshed") }, { "shop_name", shop["name"] },
                { "update_time", (DayNow() + 1) * 86400 }, { "shop", places },
            };
        }

        // 2,200,2413: the guild shop.
        [Command("2,200,2413")]
        Reply GuildShop(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> shop = DicOf(GuildData(), "shop");
                Dictionary<string, object> mine = MemberShop(Member(guild, player["player_id"]), shop);
                Guilds.Save(guild);
                return new Reply { Body = ShopBody(player, shop, mine) };
            }
        }

        // 2,200,2414: new goods for the refresh cost; result_out 1 the player cannot pay, 1002 no
        // refreshes left today.
        [Command("2,200,2414")]
        Reply GuildShopRefresh(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> shop = DicOf(GuildData(), "shop");
                Dictionary<string, object> mine = MemberShop(Member(guild, player["player_id"]), shop);
                string cost = shop["refresh_cost"].ToString();
                if (NumOf(mine, "refreshed") >= NumOf(shop, "refresh_count")) return Result(1002);
                if (!PayAll(player, cost)) return Result(1);
                List<object> all = (List<object>)shop["goods"];
                List<long> places = new List<long>();
                for (long i = 0; i < all.Count; i++) places.Add(i);
                List<object> goods = new List<object>();
                while (goods.Count < NumOf(shop, "slots") && places.Count > 0)
                {
                    int pick = Random.Shared.Next(places.Count);
                    goods.Add(places[pick]);
                    places.RemoveAt(pick);
                }
                mine["goods"] = goods;
                mine["bought"] = new List<object>();
                mine["refreshed"] = NumOf(mine, "refreshed") + 1;
                Guilds.Save(guild);
                Save(player);
                Dictionary<string, object> body = ShopBody(player, shop, mine);
                body["s_subawards"] = cost;
                return new Reply { Body = body };
            }
        }

        // 2,200,2415: "<place>" trades the goods there for their merit, once; result_out 1 too
        // little merit, 1002 bought already.
        [Command("2,200,2415")]
        Reply GuildShopTrade(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> shop = DicOf(GuildData(), "shop");
                Dictionary<string, object> mine = MemberShop(Member(guild, player["player_id"]), shop);
                int place = int.Parse(req["with_param"].ToString());
                List<object> goods = (List<object>)mine["goods"], bought = (List<object>)mine["bought"];
                if (place < 1 || place > goods.Count || bought.Contains((long)place)) return Result(1002);
                Dictionary<string, object> row = (Dictionary<string, object>)((List<object>)shop["goods"])[(int)Convert.ToInt64(goods[place - 1])];
                if (!PayAll(player, row["cost"].ToString())) return Result(1);
                bought.Add((long)place);
                Guilds.Save(guild);
                string awards = GiveGuildAwards(player, row["award"].ToString());
                Save(player);
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "s_awards", "[\"" + awards + "\"]" }, { "s_subawards", row["cost"] } } };
            }
        }

        // The treasury's award for the guild's populace: data/server/guild.json's "treasury"
        // ("type,id,num" a head of populace) times the populace.
        string TreasuryAward(Dictionary<string, object> guild)
        {
            string[] rate = GuildData()["treasury"].ToString().Split(',');
            return rate[0] + "," + rate[1] + "," + Convert.ToInt64(rate[2]) * NumOf(guild, "populace");
        }

        // 2,200,2417: the treasury: whether the player's share of this week waits to be claimed,
        // the populace, the time to the next week, the populace by hour today (the hour's time,
        // which the chart shows as "HH:mm") and by day this week.
        [Command("2,200,2417")]
        Reply GuildTreasury(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                Dictionary<string, object> history = DicOf(guild, "history");
                Dictionary<string, object> day = new Dictionary<string, object>(), week = new Dictionary<string, object>();
                long hour = UnixNow() / 3600, populace = 0;
                List<long> hours = new List<long>();
                foreach (string h in history.Keys) hours.Add(Convert.ToInt64(h));
                hours.Sort();
                // The populace at the end of each hour of today and of each day of this week.
                for (long h = (WeekNow() * 7 - 3) * 24; h <= hour; h++)
                {
                    if (history.TryGetValue(h.ToString(), out object p)) populace = Convert.ToInt64(p);
                    if (h >= DayNow() * 24) day[(day.Count + 1).ToString()] = new List<object> { h * 3600, populace };
                    if (h % 24 == 23 || h == hour) week[(week.Count + 1).ToString()] = new List<object> { (long)week.Count + 1, populace };
                }
                string award = TreasuryAward(guild);
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "GetGuoku", NumOf(member, "guoku_week") != WeekNow() && NumOf(guild, "populace") > 0 ? 1 : 0 },
                        { "PopulaceTotal", guild["populace"] }, { "next_gaintime", (WeekNow() + 1) * 7 * 86400 - 3 * 86400 - UnixNow() },
                        { "day", day }, { "week", week }, { "ResourceLastWeek", award }, { "gain_yl", award }, { "thisweek_resource", award },
                    }
                };
            }
        }

        // 2,200,2419: the player's share of the treasury, once a week (1002 claimed); 1003 the
        // guild has no populace yet.
        [Command("2,200,2419")]
        Reply GuildTreasuryClaim(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                if (NumOf(member, "guoku_week") == WeekNow()) return Result(1002);
                if (NumOf(guild, "populace") == 0) return Result(1003);
                member["guoku_week"] = WeekNow();
                Guilds.Save(guild);
                string awards = GiveGuildAwards(player, TreasuryAward(guild));
                SyncSparam(player);
                Save(player);
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "s_awards", "[\"" + awards + "\"]" } } };
            }
        }

        // 2,200,2412: the posts, each with its holder as ShiliNZ_ManageCtrl reads them (post
        // grade and name, holder's id, rank id and name, post type, manage grade, post name,
        // picture, nick name, level, vip, face, contribution), with the motto and the notice.
        [Command("2,200,2412")]
        Reply GuildPosts(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> posts = DicOf(guild, "posts");
                Dictionary<string, object> guanzhi = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in DicOf(GuildData(), "posts"))
                {
                    Dictionary<string, object> post = (Dictionary<string, object>)kv.Value;
                    List<object> row = new List<object> { 2L, post["name"] };
                    if (posts.TryGetValue(kv.Key, out object holder))
                    {
                        Dictionary<string, object> member = Member(guild, holder);
                        Dictionary<string, object> p = Store.GetPlayer(Convert.ToInt64(holder));
                        KeyValuePair<string, Dictionary<string, object>> juewei = Juewei(member);
                        row.AddRange(new object[] { Convert.ToInt64(holder), Convert.ToInt64(juewei.Key), juewei.Value["name"], Convert.ToInt64(kv.Key), 2L, post["name"], post["img"],
                            p["nick_name"], p["lv"], p["vip"], p["face_id"], NumOf(member, "contribution") });
                    }
                    else row.AddRange(new object[] { 0L, 0L, string.Empty, Convert.ToInt64(kv.Key), 0L, string.Empty, post["img"], string.Empty, 0L, 0L, 0L, 0L });
                    guanzhi[kv.Key] = row;
                }
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "headdef", Headdef(guild, player["player_id"], true) }, { "notice", guild["notice"] },
                        { "announcement", guild["announcement"] }, { "guanzhi", guanzhi },
                    }
                };
            }
        }

        // 2,200,2411: the king gives a member a post, "1,<player id>,<post type>" (1), or takes it
        // back, "2,<player id>,<post type>" (2); 1000 no such member or post, 1001 not the king,
        // 1002 the post is held.
        [Command("2,200,2411")]
        Reply GuildAppoint(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1000);
                string[] param = req["with_param"].ToString().Split(',');
                if (ManageGrade(guild, player["player_id"]) != 1) return Result(1001);
                Dictionary<string, object> posts = DicOf(guild, "posts");
                if (param.Length < 3 || Member(guild, param[1]) == null || !DicOf(GuildData(), "posts").ContainsKey(param[2])) return Result(1000);
                if (param[0] == "1")
                {
                    if (posts.ContainsKey(param[2]) || ManageGrade(guild, param[1]) != 0) return Result(1002);
                    posts[param[2]] = Convert.ToInt64(param[1]);
                }
                else
                {
                    if (!posts.TryGetValue(param[2], out object holder) || holder.ToString() != param[1]) return Result(1000);
                    posts.Remove(param[2]);
                }
                Guilds.Save(guild);
                SyncAndSave(Convert.ToInt64(param[1]));
                return Result(param[0] == "1" ? 1 : 2);
            }
        }

        // 2,200,2409: kicking a member out, "1,<player id>": the king does it (1); an officer,
        // when every post is held, votes for it (0), and the member is out when the votes reach
        // data/server/guild.json's "kick_votes" (1). "2,<player id>" turns the vote down (2).
        // 3 no right, 4 oneself, 5 the king, 6 voted already.
        [Command("2,200,2409")]
        Reply GuildKick(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(3);
                string[] param = req["with_param"].ToString().Split(',');
                object pid = player["player_id"];
                long grade = ManageGrade(guild, pid);
                bool full = DicOf(guild, "posts").Count >= DicOf(GuildData(), "posts").Count;
                if (param.Length < 2 || Member(guild, param[1]) == null || grade == 0 || (grade == 2 && !full)) return Result(3);
                if (param[1] == pid.ToString()) return Result(4);
                if (ManageGrade(guild, param[1]) == 1) return Result(5);
                if (grade == 2 && ManageGrade(guild, param[1]) != 0) return Result(3);
                Dictionary<string, object> kicks = DicOf(guild, "kicks");
                if (param[0] == "2")
                {
                    kicks.Remove(param[1]);
                    Guilds.Save(guild);
                    return Result(2);
                }
                if (grade == 2)
                {
                    if (!kicks.TryGetValue(param[1], out object v)) kicks[param[1]] = v = new List<object>();
                    List<object> votes = (List<object>)v;
                    if (votes.Contains(Convert.ToInt64(pid))) return Result(6);
                    votes.Add(Convert.ToInt64(pid));
                    if (votes.Count < NumOf(GuildData(), "kick_votes"))
                    {
                        Guilds.Save(guild);
                        return Result(0);
                    }
                }
                Leave(guild, Convert.ToInt64(param[1]));
                return Result(1);
            }
        }

        // 2,200,2410: the king or an officer changes the guild's motto (1001 no right).
        [Command("2,200,2410")]
        Reply GuildMotto(Dictionary<string, object> req)
        {
            return GuildText(req, "notice");
        }

        // 2,200,2443: the king or an officer changes the guild's notice (1001 no right).
        [Command("2,200,2443")]
        Reply GuildNotice(Dictionary<string, object> req)
        {
            return GuildText(req, "announcement");
        }

        Reply GuildText(Dictionary<string, object> req, string key)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null || ManageGrade(guild, player["player_id"]) == 0) return Result(1001);
                guild[key] = req["with_param"].ToString();
                Guilds.Save(guild);
                return Result(0);
            }
        }
    }
}
