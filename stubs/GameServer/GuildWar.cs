// Stand-in for the game servers' guild war: guild card groups, support, tokens, matches, guild battles.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        const ushort GuildChannel = 6130;

        // A guild chat message carries "$<guild id>$<player id>", by which ChatSystem keeps it for
        // the guild's members only.
        object GuildChat(Dictionary<string, object> player, object msg)
        {
            return player != null ? msg + "$" + NumOf(player, "guild") + "$" + player["player_id"] : msg;
        }

        // The player's guild groups: group number to its string as ShiliGroupModel.CreateShiliGroup
        // reads it.
        static Dictionary<string, object> GuildGroups(Dictionary<string, object> player)
        {
            if (!player.ContainsKey("guild_groups")) player["guild_groups"] = new Dictionary<string, object>();
            return DicOf(player, "guild_groups");
        }

        // The guild's support records still running (lender, card, receiver, end time).
        static List<object> Supports(Dictionary<string, object> guild)
        {
            if (!guild.ContainsKey("support")) guild["support"] = new List<object>();
            List<object> list = (List<object>)guild["support"];
            list.RemoveAll(s => NumOf((Dictionary<string, object>)s, "end") <= UnixNow());
            return list;
        }

        // The cards the player lends: "pc id,end time,receiver's id,receiver's name,..."
        string LentOut(Dictionary<string, object> guild, object playerId)
        {
            List<string> items = new List<string>();
            foreach (Dictionary<string, object> s in Supports(guild))
            {
                if (s["from"].ToString() != playerId.ToString()) continue;
                items.Add(s["pcid"] + "," + s["end"] + "," + s["to"] + "," + Store.GetPlayer(NumOf(s, "to"))["nick_name"]);
            }
            return string.Join(",", items);
        }

        // The cards lent to the player: "<card string>%<end time>" joined by '#', each lent card
        // numbered by its lender (lender id * 1000 + pc id) so as not to meet the player's own.
        string CardsReceived(Dictionary<string, object> guild, object playerId)
        {
            List<string> items = new List<string>();
            foreach (Dictionary<string, object> s in Supports(guild))
            {
                if (s["to"].ToString() != playerId.ToString()) continue;
                string card = CardOf(Store.GetPlayer(NumOf(s, "from")), s["pcid"].ToString());
                if (card == null) continue;
                items.Add(NumOf(s, "from") * 1000 + NumOf(s, "pcid") + card.Substring(card.IndexOf(',')) + "%" + s["end"]);
            }
            return string.Join("#", items);
        }

        static string CardOf(Dictionary<string, object> player, string pcId)
        {
            foreach (object c in (List<object>)player["cards"])
            {
                if (c.ToString().Split(',')[0] == pcId) return c.ToString();
            }
            return null;
        }

        // The reinforcement slots a guild's level opens in each group (config SHiLiSlot*OpenShiLiLv).
        long SupportSlots(Dictionary<string, object> guild)
        {
            Dictionary<string, object> config = ReadTable("config.json");
            long slots = 0;
            foreach (string key in new[] { "SHiLiSlotOneOpenShiLiLv", "SHiLiSlotTwoOpenShiLiLv", "SHiLiSlotThreeOpenShiLiLv" })
            {
                if (NumOf(guild, "level") >= Convert.ToInt64(DicOf(config, key)["param1"])) slots++;
            }
            return slots;
        }

        // 2,200,2422: guild groups saved, each "num,gate;deputies;tactics;fight;equipment;
        // reinforcements@their equipment;pc ids,xs,ys" joined by '#' as ShiLiCardSystem sends
        // them, and kept as the group strings that 2423 gives back.
        [Command("2,200,2422")]
        Reply SaveGuildGroups(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> groups = GuildGroups(player);
            foreach (string item in req["with_param"].ToString().Split('#'))
            {
                string[] parts = item.Split(';');
                if (parts.Length != 7) continue;
                string[] head = parts[0].Split(',');
                groups[head[0]] = player["player_id"] + ";" + parts[1] + ";" + parts[2] + ";" + parts[6] + ";0;" + head[0] + ";" + parts[4] + "%" + parts[5] + ";" + head[1];
                player["guild_fight_" + head[0]] = Convert.ToInt64(parts[3]);
            }
            Save(player);
            return Result(0);
        }

        // 2,200,2423: the player's guild groups, the cards lent to them and those they lend.
        [Command("2,200,2423")]
        Reply GuildCards(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                List<string> groups = new List<string>();
                foreach (object g in GuildGroups(player).Values) groups.Add(g.ToString());
                Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 }, { "MyCardsGroup", string.Join("#", groups) } };
                body["headdef"] = guild != null ? Headdef(guild, player["player_id"], false) : string.Empty;
                body["CardsRecv"] = guild != null ? CardsReceived(guild, player["player_id"]) : string.Empty;
                body["CardsSendOut"] = guild != null ? LentOut(guild, player["player_id"]) : string.Empty;
                return new Reply { Body = body };
            }
        }

        // The war tokens the player has: data/server/guild.json's war "tokens" at each day's start,
        // and those bought (the shortcut buy's left_field, taofa_count).
        long Tokens(Dictionary<string, object> player)
        {
            if (NumOf(player, "taofa_day") != DayNow())
            {
                player["taofa_day"] = DayNow();
                player["taofa_count"] = Math.Max(NumOf(player, "taofa_count"), NumOf(DicOf(GuildData(), "war"), "tokens"));
            }
            return NumOf(player, "taofa_count");
        }

        // The protection options: option id to [cost, hours, picture].
        Dictionary<string, object> ProtectOptions()
        {
            return DicOf(DicOf(GuildData(), "war"), "protect");
        }

        static long ProtectLeft(Dictionary<string, object> member)
        {
            return Math.Max(0, NumOf(member, "protect_end") - UnixNow());
        }

        // 2,200,2437: the war's page: protection and its options, tokens, the support received.
        [Command("2,200,2437")]
        Reply GuildWarData(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                object pid = player["player_id"];
                Dictionary<string, object> member = Member(guild, pid);
                long received = 0;
                foreach (Dictionary<string, object> s in Supports(guild)) if (s["to"].ToString() == pid.ToString()) received++;
                Dictionary<string, object> body = new Dictionary<string, object>
                {
                    { "result_out", 0 }, { "cost_info", ProtectOptions() }, { "protect_time", ProtectLeft(member) }, { "endtime", NumOf(member, "protect_end") },
                    { "TaofaCountMax", NumOf(DicOf(GuildData(), "war"), "tokens") }, { "TaofaCountNow", Tokens(player) },
                    { "YuanjunMax", SupportSlots(guild) * 3 }, { "YuanjunNow", received }, { "CardsRecv", CardsReceived(guild, pid) },
                };
                Save(player);
                return new Reply { Body = body };
            }
        }

        // 2,200,2439: the defence page: protection and its options.
        [Command("2,200,2439")]
        Reply GuildDefence(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "cost_info", ProtectOptions() }, { "protect_time", ProtectLeft(member) } } };
            }
        }

        // 2,200,2440: "<option id>" buys the option's hours of protection from attack; result_out
        // 1 the player cannot pay.
        [Command("2,200,2440")]
        Reply GuildProtect(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                List<object> option = (List<object>)ProtectOptions()[req["with_param"].ToString()];
                if (!PayAll(player, option[0].ToString())) return Result(1);
                member["protect_end"] = UnixNow() + ProtectLeft(member) + Convert.ToInt64(option[1]) * 3600;
                Guilds.Save(guild);
                Save(player);
                return new Reply { Body = new Dictionary<string, object> { { "result_out", 0 }, { "protect_time", ProtectLeft(member) }, { "s_subawards", option[0] } } };
            }
        }

        // 2,200,2424: the player asks the guild for support: the text goes to the guild's chat as
        // a support request (DataDef.kEndingZhiyuan in front). 1002 the player's reinforcement
        // slots are full.
        [Command("2,200,2424")]
        Reply GuildAskSupport(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                long received = 0;
                foreach (Dictionary<string, object> s in Supports(guild)) if (s["to"].ToString() == player["player_id"].ToString()) received++;
                if (received >= SupportSlots(guild) * 3) return Result(1002);
                Dictionary<string, object> msg = new Dictionary<string, object> { { "player_id", player["player_id"] }, { "msg", "#flag_zy#" + req["with_param"] } };
                PushChat(GuildChannel, JsonText.Write(msg));
                return Result(0);
            }
        }

        // 2,200,2425: "<player id>": the cards the asker lends (to that player and others).
        [Command("2,200,2425")]
        Reply GuildSupportInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                if (Member(guild, req["with_param"]) == null) return Result(1002);
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "headdef", Headdef(guild, player["player_id"], false) }, { "zhiyuan_info", LentOut(guild, player["player_id"]) },
                    }
                };
            }
        }

        // The award for lending a card, as ShiLiSupportFriendsCtrl previews it: the base award of
        // the card's rarity (zhiyuan_award.json) times the base rate, by its grade, level and
        // rebirths.
        string SupportAward(string card)
        {
            string[] c = card.Split(',');
            List<object> row = (List<object>)ReadTable("card.json")[c[1]];
            Dictionary<string, object> config = ReadTable("config.json");
            Func<string, long> rate = key => Convert.ToInt64(DicOf(config, key)["param1"]);
            long grade = Convert.ToInt64(row[row.Count - 1]), level = Convert.ToInt64(c[2]), rebirths = Convert.ToInt64(c[3]);
            long gradeRate = rate(grade == 3 ? "ShiliZhiyuanRandOfRarity3" : grade == 2 ? "ShiliZhiyuanRandOfRarity2" : "ShiliZhiyuanRandOfRarity1");
            Dictionary<string, object> bases = ReadTable("zhiyuan_award.json");
            if (!bases.TryGetValue(row[10].ToString(), out object b)) return null;
            string[] items = ((Dictionary<string, object>)b)["resource"].ToString().Split(',');
            List<string> award = new List<string>();
            for (int i = 0; i + 2 < items.Length; i += 3)
            {
                long n = Convert.ToInt64(items[i + 2]) * rate("ShiliZhiyuanBasicRarity");
                award.Add(items[i] + "," + items[i + 1] + "," + (n * gradeRate + n * level * rate("ShiliZhiyuanRandOfLevel") + n * rebirths * rate("ShiliZhiyuanRandOfRebirth")));
            }
            return string.Join(",", award);
        }

        // 2,200,2427: "<player id>,<pc id>,..." lends the cards to a member for data/server/
        // guild.json's "support_hours", each card's award given. 1002 no such member, 1003 a card
        // is lent already or not the player's, 1004 the member's slots are full, 1005 oneself.
        [Command("2,200,2427")]
        Reply GuildSupport(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                string[] param = req["with_param"].ToString().Split(',');
                object pid = player["player_id"];
                if (Member(guild, param[0]) == null) return Result(1002);
                if (param[0] == pid.ToString()) return Result(1005);
                List<object> supports = Supports(guild);
                long received = 0;
                foreach (Dictionary<string, object> s in supports) if (s["to"].ToString() == param[0]) received++;
                if (received + param.Length - 1 > SupportSlots(guild) * 3) return Result(1004);
                List<string> awards = new List<string>();
                for (int i = 1; i < param.Length; i++)
                {
                    string card = CardOf(player, param[i]);
                    if (card == null || supports.Exists(s => ((Dictionary<string, object>)s)["from"].ToString() == pid.ToString() && ((Dictionary<string, object>)s)["pcid"].ToString() == param[i])) return Result(1003);
                    string award = SupportAward(card);
                    if (award != null) awards.Add(award);
                }
                for (int i = 1; i < param.Length; i++)
                {
                    supports.Add(new Dictionary<string, object> { { "from", pid }, { "pcid", Convert.ToInt64(param[i]) }, { "to", Convert.ToInt64(param[0]) }, { "end", UnixNow() + NumOf(GuildData(), "support_hours") * 3600 } });
                }
                Guilds.Save(guild);
                Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 }, { "zhiyuan_info", LentOut(guild, pid) } };
                if (awards.Count > 0) body["s_awards"] = "[\"" + GiveGuildAwards(player, string.Join(",", awards)) + "\"]";
                Save(player);
                return new Reply { Body = body };
            }
        }

        // The guild's members' fight (their guild groups'), for the match.
        long GuildFight(Dictionary<string, object> guild)
        {
            long fight = 0;
            foreach (string pid in DicOf(guild, "members").Keys)
            {
                Dictionary<string, object> p = Store.GetPlayer(Convert.ToInt64(pid));
                for (int n = 1; n <= 3; n++) fight += NumOf(p, "guild_fight_" + n);
            }
            return fight;
        }

        // 2,200,2428: an enemy for the player: another guild, one of whose members not protected
        // ("enemyId") is the target. "0" keeps the last match (drawn again when its target is now
        // protected), "1" draws another for data/server/guild.json's war "change_cost". result_out
        // 1 the player cannot pay, 1002 no guild to match.
        [Command("2,200,2428")]
        Reply GuildMatch(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                Dictionary<string, object> war = DicOf(GuildData(), "war");
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 } };
                Dictionary<string, object> enemy = member.TryGetValue("match", out object m) ? Guilds.Get(Convert.ToInt64(m)) : null;
                Func<Dictionary<string, object>, List<string>> open = g => new List<string>(DicOf(g, "members").Keys).FindAll(pid => ProtectLeft(Member(g, pid)) == 0);
                if (req["with_param"].ToString() == "1" || enemy == null || !open(enemy).Contains(member["match_target"].ToString()))
                {
                    List<Dictionary<string, object>> others = Guilds.Guilds().FindAll(g => g["id"].ToString() != guild["id"].ToString() && open(g).Count > 0);
                    if (req["with_param"].ToString() == "1" && !CanPay(player, war["change_cost"].ToString())) body["result_out"] = 1;
                    else if (others.Count == 0) body["result_out"] = 1002;
                    else
                    {
                        if (req["with_param"].ToString() == "1")
                        {
                            PayAll(player, war["change_cost"].ToString());
                            body["s_subawards"] = war["change_cost"];
                        }
                        enemy = others[Random.Shared.Next(others.Count)];
                        List<string> ids = open(enemy);
                        member["match"] = enemy["id"];
                        member["match_target"] = Convert.ToInt64(ids[Random.Shared.Next(ids.Count)]);
                        Guilds.Save(guild);
                        Save(player);
                    }
                }
                if (Convert.ToInt64(body["result_out"]) == 0)
                {
                    Dictionary<string, object> king = Store.GetPlayer(NumOf(enemy, "king"));
                    body["enemyId"] = member["match_target"];
                    body["shili_id"] = enemy["id"];
                    body["shili_name"] = enemy["name"];
                    body["flag_img"] = enemy["flag"];
                    body["junzhu_id"] = enemy["king"];
                    body["level"] = king["lv"];
                    body["nick_name"] = king["nick_name"];
                    body["groups_level"] = enemy["level"];
                    body["notice"] = enemy["notice"];
                    body["players_now"] = (long)DicOf(enemy, "members").Count;
                    body["players_max"] = NumOf(LevelRow(enemy), "members");
                    body["fight_capacity"] = GuildFight(enemy);
                    body["populace"] = enemy["populace"];
                }
                body["TaofaCountNow"] = Tokens(player);
                body["TaofaCountMax"] = NumOf(war, "tokens");
                body["cost_yl"] = war["token_cost"];
                Save(player);
                return new Reply { Body = body };
            }
        }

        // 2,200,2445: the war begins against a target for a token (1005 none left), ending the
        // player's protection: "<guild id>,<target id>,0" the match, "<record id>,<type>,1" revenge
        // on the attacker of a history record. The target's guild and its members' places:
        // [player id, protection left, x, y, has a member, open]. 1003 no such guild, 1004 the
        // target is not in it or is protected.
        [Command("2,200,2445")]
        Reply GuildWarBegin(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return Result(1001);
                string[] param = req["with_param"].ToString().Split(',');
                Dictionary<string, object> enemy;
                long target;
                if (param.Length > 2 && param[2] == "1")
                {
                    Dictionary<string, object> record = DicOf(guild, "attacks").TryGetValue(param[0], out object r) ? (Dictionary<string, object>)r : null;
                    if (record == null) return Result(1002);
                    enemy = Guilds.Get(NumOf(record, "attacker_guild"));
                    target = NumOf(record, "attacker");
                }
                else
                {
                    enemy = Guilds.Get(Convert.ToInt64(param[0]));
                    target = Convert.ToInt64(param[1]);
                }
                if (enemy == null || enemy["id"].ToString() == guild["id"].ToString()) return Result(1003);
                if (Member(enemy, target) == null || ProtectLeft(Member(enemy, target)) > 0) return Result(1004);
                if (Tokens(player) <= 0) return Result(1005);
                player["taofa_count"] = NumOf(player, "taofa_count") - 1;
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                member["protect_end"] = 0L;
                member["war"] = new Dictionary<string, object> { { "guild", enemy["id"] }, { "target", target }, { "fights", new List<object>() } };
                Guilds.Save(guild);
                Save(player);
                Dictionary<string, object> places = new Dictionary<string, object>();
                int i = 0;
                foreach (string pid in DicOf(enemy, "members").Keys)
                {
                    places[(i + 1).ToString()] = new List<object> { Convert.ToInt64(pid), ProtectLeft(Member(enemy, pid)), (double)(-240 + 120 * (i % 5)), (double)(80 - 120 * (i / 5)), 1L, 1L };
                    i++;
                }
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "shili_name", enemy["name"] }, { "groups_level", enemy["level"] }, { "enemy_info", places }, { "enemyId", target },
                    }
                };
            }
        }

        // The player's war (enemy guild, target, fights [number, own group, enemy gate, result
        // (2 won, 1 lost)]), or null.
        static Dictionary<string, object> WarOf(Dictionary<string, object> member)
        {
            return member != null && member.TryGetValue("war", out object w) ? (Dictionary<string, object>)w : null;
        }

        // 0 no fight yet, 1 a fight lost, 2 won so far, 3 all three gates won.
        static long WarState(Dictionary<string, object> war)
        {
            List<object> fights = (List<object>)war["fights"];
            if (fights.Count == 0) return 0;
            foreach (object f in fights) if (Convert.ToInt64(((List<object>)f)[3]) != 2) return 1;
            return fights.Count >= 3 ? 3 : 2;
        }

        // A guild group of another player (SaveGuildGroups' string) with his pc ids as other players
        // are shown them (OtherPcId): its deputies and five places; the reinforcements (lent cards,
        // numbered by their lenders) stay.
        static string OtherGuildGroup(Dictionary<string, object> player, string group)
        {
            string[] parts = group.Split(';');
            string[] deputies = parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries), places = parts[3].Split(',');
            for (int i = 0; i < deputies.Length; i++) deputies[i] = OtherPcId(player, long.Parse(deputies[i])).ToString();
            for (int i = 0; i < 5 && i < places.Length; i++) places[i] = OtherPcId(player, long.Parse(places[i])).ToString();
            parts[1] = string.Join(",", deputies);
            parts[3] = string.Join(",", places);
            return string.Join(";", parts);
        }

        // 2,200,2430: the war's target: their populace, the war's state so far, the target as
        // "id,face,name,vip,level,fight,protection,arena level,arena name,arena icon,,,", their
        // guild groups and cards (with their pc ids as other players are shown them), and the
        // fights so far. 1001 the target left the guild.
        [Command("2,200,2430")]
        Reply GuildWarTarget(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                Dictionary<string, object> war = guild == null ? null : WarOf(Member(guild, player["player_id"]));
                Dictionary<string, object> enemy = war == null ? null : Guilds.Get(NumOf(war, "guild"));
                Dictionary<string, object> member = enemy == null ? null : Member(enemy, war["target"]);
                if (member == null) return Result(1001);
                Dictionary<string, object> target = Store.GetPlayer(NumOf(war, "target"));
                List<string> groups = new List<string>();
                foreach (object g in GuildGroups(target).Values) groups.Add(OtherGuildGroup(target, g.ToString()));
                List<long> pcIds = ((List<object>)target["cards"]).ConvertAll(c => Convert.ToInt64(c.ToString().Split(',')[0]));
                List<string> details = new List<string>();
                foreach (object f in (List<object>)war["fights"])
                {
                    foreach (object v in (List<object>)f) details.Add(v.ToString());
                }
                string role = string.Join(",", new object[] { target["player_id"], target["face_id"], target["nick_name"], target["vip"], target["lv"], target["fight_capacity"], ProtectLeft(member), 0, "", "", "", "", "" });
                return new Reply
                {
                    Body = new Dictionary<string, object>
                    {
                        { "result_out", 0 }, { "EnemyPopulace", NumOf(member, "populace") }, { "BattleResult", WarState(war) }, { "ohter_players", role },
                        { "EnemyCardGroup", string.Join("#", groups) }, { "EnemyCards", OtherCards(target, pcIds) }, { "fight_detail", string.Join(",", details) },
                        { "other_equip", new Dictionary<string, object>() },
                    }
                };
            }
        }

        // 4,491 for a guild battle (type_battle 17; Stories.cs's BattleStart hands it here): it
        // needs the player's war going on (1002 none, or it is over).
        Reply GuildBattleBegin(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                Dictionary<string, object> war = guild == null ? null : WarOf(Member(guild, player["player_id"]));
                if (war == null || WarState(war) == 1 || WarState(war) == 3) return Result(1002);
                return Result(0);
            }
        }

        // 2,200,2435: a guild battle fought, "<result (2 won, 1 lost)>,<own group>,<enemy gate>!
        // <the battle's data>": kept in the war; a won gate gives data/server/guild.json's war
        // "gate_award". 1002 no war going on, 1003 the gate or the group fought already.
        [Command("2,200,2435")]
        Reply GuildBattleResult(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                Dictionary<string, object> war = guild == null ? null : WarOf(Member(guild, player["player_id"]));
                if (war == null || WarState(war) == 1 || WarState(war) == 3) return Result(1002);
                string[] param = req["with_param"].ToString().Split('!')[0].Split(',');
                List<object> fights = (List<object>)war["fights"];
                foreach (object f in fights)
                {
                    List<object> fight = (List<object>)f;
                    if (fight[1].ToString() == param[1] || fight[2].ToString() == param[2]) return Result(1003);
                }
                fights.Add(new List<object> { (long)fights.Count + 1, Convert.ToInt64(param[1]), Convert.ToInt64(param[2]), Convert.ToInt64(param[0]) });
                Guilds.Save(guild);
                Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 } };
                if (param[0] == "2")
                {
                    body["s_awards"] = "[\"" + GiveGuildAwards(player, DicOf(GuildData(), "war")["gate_award"].ToString()) + "\"]";
                    Save(player);
                }
                return new Reply { Body = body };
            }
        }

        // 2,200,2436: the war ends: a win gives the war's "win_award" (all three gates:
        // "perfect_award") and plunders the target's populace ("plunder_percent" of it a gate
        // won); the target gets protection ("protect_after_attack" seconds) and a history record.
        [Command("2,200,2436")]
        Reply GuildWarEnd(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                Dictionary<string, object> member = guild == null ? null : Member(guild, player["player_id"]);
                Dictionary<string, object> war = WarOf(member);
                if (war == null || WarState(war) == 0) return Result(1002);
                Dictionary<string, object> data = DicOf(GuildData(), "war");
                long state = WarState(war), won = 0;
                foreach (object f in (List<object>)war["fights"]) if (Convert.ToInt64(((List<object>)f)[3]) == 2) won++;
                Dictionary<string, object> enemy = Guilds.Get(NumOf(war, "guild"));
                Dictionary<string, object> target = enemy == null ? null : Member(enemy, war["target"]);
                long plunder = 0;
                Dictionary<string, object> body = new Dictionary<string, object> { { "result_out", 0 } };
                if (state != 1 && target != null)
                {
                    plunder = NumOf(target, "populace") * NumOf(data, "plunder_percent") * won / 300;
                    target["populace"] = NumOf(target, "populace") - plunder;
                    AddPopulace(enemy, -plunder);
                    member["populace"] = NumOf(member, "populace") + plunder;
                    AddPopulace(guild, plunder);
                    body["s_awards"] = "[\"" + GiveGuildAwards(player, data[state == 3 ? "perfect_award" : "win_award"].ToString()) + "\"]";
                }
                if (target != null)
                {
                    target["protect_end"] = UnixNow() + NumOf(data, "protect_after_attack");
                    if (!enemy.ContainsKey("attacks")) enemy["attacks"] = new Dictionary<string, object>();
                    Dictionary<string, object> attacks = DicOf(enemy, "attacks");
                    attacks[(attacks.Count + 1).ToString()] = new Dictionary<string, object>
                    {
                        { "attacker_guild", guild["id"] }, { "attacker", player["player_id"] }, { "target", war["target"] }, { "result", state }, { "time", UnixNow() }, { "populace", plunder },
                    };
                    target["attacked"] = 1L;
                    Guilds.Save(enemy);
                    SyncAndSave(NumOf(war, "target"));
                }
                member.Remove("war");
                Guilds.Save(guild);
                Save(player);
                body["RenkougetCount"] = plunder;
                return new Reply { Body = body };
            }
        }

        // 2,200,2444: the attacks on the guild's members, for revenge: [target's name (the list's
        // own side), attacker's name, result, type, time, populace lost, attacker's guild, its level
        // and flag, attacker's face, level and protection left]; no body when there are none. The
        // player's own attacks count as seen.
        [Command("2,200,2444")]
        Reply GuildWarHistory(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                Dictionary<string, object> guild = GuildOf(player);
                if (guild == null) return new Reply();
                Dictionary<string, object> member = Member(guild, player["player_id"]);
                if (NumOf(member, "attacked") != 0)
                {
                    member["attacked"] = 0L;
                    Guilds.Save(guild);
                    SyncAndSave(Convert.ToInt64(player["player_id"]));
                }
                if (!guild.ContainsKey("attacks") || DicOf(guild, "attacks").Count == 0) return new Reply();
                Dictionary<string, object> history = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> kv in DicOf(guild, "attacks"))
                {
                    Dictionary<string, object> record = (Dictionary<string, object>)kv.Value;
                    Dictionary<string, object> attacker = Store.GetPlayer(NumOf(record, "attacker"));
                    Dictionary<string, object> attackerGuild = Guilds.Get(NumOf(record, "attacker_guild"));
                    Dictionary<string, object> attackerMember = attackerGuild == null ? null : Member(attackerGuild, record["attacker"]);
                    history[kv.Key] = new List<object>
                    {
                        Store.GetPlayer(NumOf(record, "target"))["nick_name"], attacker["nick_name"], record["result"], 1L, record["time"],
                        NumOf(record, "populace") > 0 ? "21,0," + record["populace"] : string.Empty, attackerGuild != null ? attackerGuild["name"] : string.Empty,
                        attackerGuild != null ? attackerGuild["level"] : 0L, attackerGuild != null ? attackerGuild["flag"] : string.Empty, attacker["face_id"], attacker["lv"],
                        attackerMember != null ? ProtectLeft(attackerMember) : 0L,
                    };
                }
                return new Reply { Body = new Dictionary<string, object> { { "history", history } } };
            }
        }

        // 2,200,2438: the guilds ranked by populace ("0") or by their members' contribution ("1"):
        // rank to [level, name, members, value, king's name, rank, guild id, can be attacked].
        [Command("2,200,2438")]
        Reply GuildRanks(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            lock (Guilds)
            {
                bool byContribution = req["with_param"].ToString() == "1";
                Func<Dictionary<string, object>, long> value = g =>
                {
                    if (!byContribution) return NumOf(g, "populace");
                    long sum = 0;
                    foreach (object m in DicOf(g, "members").Values) sum += NumOf((Dictionary<string, object>)m, "contribution");
                    return sum;
                };
                List<Dictionary<string, object>> all = Guilds.Guilds();
                all.Sort((a, b) => value(b).CompareTo(value(a)));
                Dictionary<string, object> rank = new Dictionary<string, object>();
                for (int i = 0; i < all.Count; i++)
                {
                    Dictionary<string, object> g = all[i];
                    rank[(i + 1).ToString()] = new List<object>
                    {
                        g["level"], g["name"], (long)DicOf(g, "members").Count, value(g), Store.GetPlayer(NumOf(g, "king"))["nick_name"], (long)(i + 1), g["id"], 0L,
                    };
                }
                return new Reply { Body = new Dictionary<string, object> { { "rank", rank } } };
            }
        }
    }
}
