// Stand-in for the game server's card jobs: develop and skill upgrade, rebirth, skill refresh, melt, awakening and the enhance screen's queries.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // A card string's fields (CardModel.InitPlayerCardWithNetString): pc id, card id, level,
        // rebirths, active skill level, two reserved, six passive ids, six passive levels, army kind,
        // kind level, awakenings, then viole soul, melt soul, develop soul and melt copper.
        const int FieldLv = 2, FieldRebirth = 3, FieldSkillLv = 4, FieldPassiveId = 7, FieldPassiveLv = 13, FieldAwaken = 21;
        const int FieldVioleSoul = 22, FieldMeltSoul = 23, FieldMeltCopper = 25, CardFields = 26;

        // The index in the player's cards of card pcId, or -1; its fields, the optional ones as 0.
        static int FindCard(Dictionary<string, object> player, object pcId, out string[] fields)
        {
            List<object> cards = (List<object>)player["cards"];
            string prefix = pcId + ",";
            int index = cards.FindIndex(c => c.ToString().StartsWith(prefix));
            fields = null;
            if (index < 0) return -1;
            List<string> list = new List<string>(cards[index].ToString().Split(','));
            while (list.Count < CardFields) list.Add("0");
            fields = list.ToArray();
            return index;
        }

        static int Field(string[] fields, int i)
        {
            return int.Parse(fields[i]);
        }

        static string Config(Dictionary<string, object> config, string key)
        {
            return ((Dictionary<string, object>)config[key])["param1"].ToString();
        }

        // The player's resources kept in sparam field 12 ("type,id,num,..."), as RoleData reads them.
        static long Resource(Dictionary<string, object> player, int type)
        {
            string[] items = Sparam(player, 12).Split(',');
            for (int i = 0; i + 2 < items.Length; i += 3)
            {
                if (items[i] == type.ToString()) return long.Parse(items[i + 2]);
            }
            return 0;
        }

        static string Sparam(Dictionary<string, object> player, int index)
        {
            string[] fields = player["sparam"].ToString().Split('#');
            return index < fields.Length ? fields[index] : string.Empty;
        }

        // A card's hp, force and intellect at a level and rebirth count, as CardModel.calculateAttri
        // computes them (in float, as the client does).
        int[] CardStats(Dictionary<string, object> config, string cardId, int lv, int rebirth)
        {
            List<object> row = (List<object>)ReadTable("card.json")[cardId];
            string[] rarityKeys = { "whit_init", "green_init", "blue_init", "purple_init", "orange_init" };
            float rarityInit = float.Parse(Config(config, rarityKeys[Convert.ToInt32(row[10])]));
            float grow = Convert.ToSingle(row[15]) / 100.0f;
            float rebirthRate = rebirth == 0 ? 0 : Convert.ToSingle(row[15 + rebirth]) / 100.0f;
            string[] baseKeys = { "cardbase_hp", "cardbase_force", "cardbase_intell" };
            int[] stats = new int[3];
            for (int i = 0; i < 3; i++)
            {
                float baseV = (float)int.Parse(Config(config, baseKeys[i])) * rarityInit * Convert.ToSingle(row[4 + i]) / 10.0f;
                stats[i] = (int)Math.Floor(baseV * (1 + ((lv - 1) * grow) + rebirthRate));
            }
            return stats;
        }

        // The copper to raise a card from lv to lv + 1 (CardModel.CaculateDevelopExpend).
        int DevelopCost(Dictionary<string, object> config, string cardId, int lv)
        {
            int[] now = CardStats(config, cardId, lv, 0), next = CardStats(config, cardId, lv + 1, 0);
            return Math.Max(next[1], next[2]) * next[0] - Math.Max(now[1], now[2]) * now[0] + 6 * lv * lv;
        }

        // The soul to raise a card's active skill from lv to lv + 1 (CardModel.CalculateUpSkExpend).
        int UpSkillCost(Dictionary<string, object> config, string cardId, int lv)
        {
            Dictionary<string, object> strength = ReadTable("skill_strength.json");
            float grow = Convert.ToSingle(((List<object>)ReadTable("card.json")[cardId])[15]) / 100.0f;
            float before = Convert.ToSingle(((List<object>)strength[lv.ToString()])[0]);
            float after = Convert.ToSingle(((List<object>)strength[(lv + 1).ToString()])[0]);
            float w = (after - before) * (1 + grow);
            return (int)(int.Parse(Config(config, "cardbase_hp")) * w / int.Parse(Config(config, "cardbase_fighting_capacity")) * int.Parse(Config(config, "cardbase_expend_soul")));
        }

        // 3,313: card "pc_id" one level up (develop_type 0) for copper, up to the player's level, or
        // its active skill one level up (develop_type 1) for soul, up to the card's level and
        // MaxSkillLv; is_to_max 1 goes on while the player can pay. The card's new string is
        // "card_detail" ("" when nothing could be raised), the cost "s_subawards"; what was spent
        // is kept on the card for its melt.
        [Command("3,313")]
        Reply DevelopCard(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            int index = FindCard(player, req["pc_id"], out string[] fields);
            if (index < 0) return new Reply { Body = new Dictionary<string, object> { { "card_detail", string.Empty } } };
            Dictionary<string, object> config = ReadTable("config.json");
            bool skill = Convert.ToInt32(req["develop_type"]) == 1;
            bool toMax = Convert.ToInt32(req["is_to_max"]) == 1;
            int field = skill ? FieldSkillLv : FieldLv;
            int max = skill ? Math.Min(Field(fields, FieldLv), int.Parse(Config(config, "MaxSkillLv"))) : (int)NumOf(player, "lv");
            string money = skill ? "soul" : "tongqian";
            int start = Field(fields, field);
            long spent = 0;
            while (Field(fields, field) < max)
            {
                int lv = Field(fields, field);
                int cost = skill ? UpSkillCost(config, fields[1], lv) : DevelopCost(config, fields[1], lv);
                if (NumOf(player, money) < cost) break;
                player[money] = NumOf(player, money) - cost;
                spent += cost;
                fields[field] = (lv + 1).ToString();
                if (!toMax) break;
            }
            Dictionary<string, object> body = new Dictionary<string, object> { { "card_detail", string.Empty } };
            if (Field(fields, field) > start)
            {
                int keep = skill ? FieldMeltSoul : FieldMeltCopper;
                fields[keep] = (long.Parse(fields[keep]) + spent).ToString();
                ((List<object>)player["cards"])[index] = string.Join(",", fields);
                Save(player);
                body["card_detail"] = string.Join(",", fields);
                body["s_subawards"] = (skill ? "2" : "1") + ",0," + spent;
            }
            return new Reply { Body = body };
        }

        // The pc ids the player's card groups hold, as main cards or deputies.
        static HashSet<string> GroupPcIds(Dictionary<string, object> player)
        {
            HashSet<string> ids = new HashSet<string>();
            foreach (object g in ((Dictionary<string, object>)player["groups"]).Values)
            {
                List<object> row = (List<object>)((Dictionary<string, object>)g)["cards"];
                for (int i = 3; i < 18; i += 3) ids.Add(row[i].ToString());
                foreach (string id in row[1].ToString().Split(',')) ids.Add(id);
            }
            ids.Remove("0");
            ids.Remove(string.Empty);
            return ids;
        }

        static List<object> PlayerList(Dictionary<string, object> player, string field)
        {
            return player.TryGetValue(field, out object list) ? (List<object>)list : new List<object>();
        }

        // A passive skill of passive_skill.json that the card's fields do not hold yet, or null.
        string NewPassive(string[] fields)
        {
            List<string> ids = new List<string>(ReadTable("passive_skill.json").Keys);
            for (int i = 0; i < 6; i++) ids.Remove(fields[FieldPassiveId + i]);
            return ids.Count == 0 ? null : ids[Random.Shared.Next(ids.Count)];
        }

        // 3,315: card "pc_id" reborn once more: it needs the level of config rebirth<n>_lv_limit,
        // rebirth_expend<n> rebirth pills (resource 23) and, from the second rebirth on, a material
        // card of the same card id outside the groups ("material_id"), which is used up. The card
        // gains a passive skill at level 1 in a free slot. "card_detail" is its new string ("" when
        // refused), the pills "s_subawards".
        [Command("3,315")]
        Reply RebirthCard(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> body = new Dictionary<string, object> { { "card_detail", string.Empty } };
            Dictionary<string, object> config = ReadTable("config.json");
            int index = FindCard(player, req["pc_id"], out string[] fields);
            if (index < 0 || Field(fields, FieldRebirth) >= int.Parse(Config(config, "MaxRebirthTimes"))) return new Reply { Body = body };
            int next = Field(fields, FieldRebirth) + 1;
            long cost = long.Parse(Config(config, "rebirth_expend" + next));
            if (Field(fields, FieldLv) < int.Parse(Config(config, "rebirth" + next + "_lv_limit")) || Resource(player, 23) < cost) return new Reply { Body = body };
            int material = -1;
            if (next > 1)
            {
                string materialId = req["material_id"].ToString();
                material = FindCard(player, materialId, out string[] matFields);
                if (material < 0 || materialId == fields[0] || GroupPcIds(player).Contains(materialId)
                    || (matFields[1] != fields[1] && matFields[1] != Config(config, "card_id_material"))) return new Reply { Body = body };
            }
            GiveResource(player, "23", "0", -cost);
            fields[FieldRebirth] = next.ToString();
            for (int i = 0; i < 6; i++)
            {
                if (fields[FieldPassiveId + i] != "0") continue;
                string passive = NewPassive(fields);
                if (passive != null)
                {
                    fields[FieldPassiveId + i] = passive;
                    fields[FieldPassiveLv + i] = "1";
                }
                break;
            }
            List<object> cards = (List<object>)player["cards"];
            cards[index] = string.Join(",", fields);
            if (material >= 0) cards.RemoveAt(material);
            Save(player);
            body["card_detail"] = string.Join(",", fields);
            body["s_subawards"] = "23,0," + cost;
            return new Reply { Body = body };
        }

        // 3,316: the passive skills of card "pc_id" refreshed: sk1..sk6 for its passive skills in
        // order (1 refresh, 0 locked, 2 none). A refreshed skill becomes another skill of
        // passive_skill.json, at a level from 1 to one above its own (type 0), or one above its own
        // (type 1, special), up to MaxPassiveSkillLv. Each refreshed skill costs config
        // skill_need_baoshi(_special) gems, each locked one skill_lock_yuanbao(_special) gold, and a
        // special refresh skill_need_yuanbao_special gold a skill. The first refresh (is_first 1)
        // keeps the skills before it, which is_restore 1 puts back for free. "card_detail" is the
        // card's new string ("" when refused), the cost "s_subawards".
        [Command("3,316")]
        Reply RefreshPassiveSkills(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> body = new Dictionary<string, object> { { "card_detail", string.Empty } };
            int index = FindCard(player, req["pc_id"], out string[] fields);
            if (index < 0) return new Reply { Body = body };
            if (!player.ContainsKey("refresh_origin")) player["refresh_origin"] = new Dictionary<string, object>();
            Dictionary<string, object> origins = (Dictionary<string, object>)player["refresh_origin"];
            string pcId = fields[0];
            if (Convert.ToInt32(req["is_restore"]) == 1)
            {
                if (!origins.TryGetValue(pcId, out object origin)) return new Reply { Body = body };
                string[] saved = origin.ToString().Split(',');
                Array.Copy(saved, 0, fields, FieldPassiveId, 12);
                origins.Remove(pcId);
            }
            else
            {
                Dictionary<string, object> config = ReadTable("config.json");
                bool special = Convert.ToInt32(req["type"]) == 1;
                int max = int.Parse(Config(config, "MaxPassiveSkillLv"));
                List<int> refresh = new List<int>();
                int locks = 0, slot = 0;
                for (int i = 0; i < 6; i++)
                {
                    if (fields[FieldPassiveId + i] == "0" || fields[FieldPassiveLv + i] == "0") continue;
                    slot++;
                    int type = Convert.ToInt32(req["sk" + slot]);
                    if (type == 1) refresh.Add(i);
                    else if (type == 0) locks++;
                }
                long gems = refresh.Count * long.Parse(Config(config, special ? "skill_need_baoshi_special" : "skill_need_baoshi"));
                long gold = locks * long.Parse(Config(config, special ? "skill_lock_yuanbao_special" : "skill_lock_yuanbao"))
                    + (special ? refresh.Count * long.Parse(Config(config, "skill_need_yuanbao_special")) : 0);
                if (refresh.Count == 0 || NumOf(player, "baoshi") < gems || NumOf(player, "daobi") < gold) return new Reply { Body = body };
                if (Convert.ToInt32(req["is_first"]) == 1) origins[pcId] = string.Join(",", fields, FieldPassiveId, 12);
                player["baoshi"] = NumOf(player, "baoshi") - gems;
                player["daobi"] = NumOf(player, "daobi") - gold;
                foreach (int i in refresh)
                {
                    int lv = Field(fields, FieldPassiveLv + i);
                    string passive = NewPassive(fields);
                    if (passive != null) fields[FieldPassiveId + i] = passive;
                    fields[FieldPassiveLv + i] = Math.Min(max, special ? lv + 1 : Random.Shared.Next(1, lv + 2)).ToString();
                }
                body["s_subawards"] = "8,0," + gems + (gold > 0 ? ",3,0," + gold : string.Empty);
            }
            ((List<object>)player["cards"])[index] = string.Join(",", fields);
            Save(player);
            body["card_detail"] = string.Join(",", fields);
            return new Reply { Body = body };
        }

        // 3,314: the cards "melt_cards" (pc ids) melted: each gives back its melt soul and viole soul
        // and its melt copper times config recycle_tongqian_ratio. Cards in a group, in the endless
        // group or in a tournament group are not melted. The reply is the player's record.
        [Command("3,314")]
        Reply MeltCards(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            HashSet<string> kept = GroupPcIds(player);
            foreach (object id in PlayerList(player, "jggroup")) kept.Add(id.ToString());
            foreach (object id in PlayerList(player, "cross_pcids")) kept.Add(id.ToString());
            List<object> melt = (List<object>)req["melt_cards"];
            bool all = melt.Count > 0;
            foreach (object id in melt) all &= !kept.Contains(id.ToString()) && FindCard(player, id, out _) >= 0;
            if (all)
            {
                float ratio = float.Parse(Config(ReadTable("config.json"), "recycle_tongqian_ratio"));
                long soul = 0, viole = 0, copper = 0;
                foreach (object id in melt)
                {
                    int index = FindCard(player, id, out string[] fields);
                    soul += Field(fields, FieldMeltSoul);
                    viole += Field(fields, FieldVioleSoul);
                    copper += Field(fields, FieldMeltCopper);
                    ((List<object>)player["cards"]).RemoveAt(index);
                }
                player["soul"] = NumOf(player, "soul") + soul;
                player["violesoul"] = NumOf(player, "violesoul") + viole;
                player["tongqian"] = NumOf(player, "tongqian") + (long)(copper * ratio);
                Save(player);
            }
            return new Reply { Body = new Dictionary<string, object>(player) { ["svr_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() } };
        }

        // 2,200 req_type 2101: card "with_param" (pc id) awakened once more, by the next row of its
        // card id in card_juexing.json ([rebirths needed, awakening, skill, cost]): it needs those
        // rebirths and the cost ("type,id,num"). errmsg (texts from data/server/cards.json) when
        // refused, else "" with the card's new string as "card_detail" and the cost "s_subawards".
        [Command("2,200,2101")]
        Reply AwakenCard(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> texts = (Dictionary<string, object>)((Dictionary<string, object>)ReadData("cards.json"))["awaken_errors"];
            Dictionary<string, object> body = new Dictionary<string, object> { { "errmsg", string.Empty }, { "card_detail", string.Empty } };
            int index = FindCard(player, req["with_param"], out string[] fields);
            List<object> row = null;
            if (index >= 0 && ReadTable("card_juexing.json").TryGetValue(fields[1], out object rows))
            {
                row = ((List<object>)rows).Find(r => Convert.ToInt32(((List<object>)r)[1]) == Field(fields, FieldAwaken) + 1) as List<object>;
            }
            if (row == null)
            {
                body["errmsg"] = texts["max"];
                return new Reply { Body = body };
            }
            string[] cost = row[3].ToString().Split(',');
            string field = NumberFields[cost[0]];
            if (Field(fields, FieldRebirth) < Convert.ToInt32(row[0])) body["errmsg"] = texts["rebirth"].ToString().Replace("#", row[0].ToString());
            else if (NumOf(player, field) < long.Parse(cost[2])) body["errmsg"] = texts["cost"];
            else
            {
                player[field] = NumOf(player, field) - long.Parse(cost[2]);
                fields[FieldAwaken] = row[1].ToString();
                ((List<object>)player["cards"])[index] = string.Join(",", fields);
                Save(player);
                body["card_detail"] = string.Join(",", fields);
                body["s_subawards"] = row[3];
            }
            return new Reply { Body = body };
        }

        // RPC cross.logic_cardgroups.on_get_pcids: the pc ids of the player's tournament groups
        // (player["cross_pcids"]) as "sPcids", comma separated.
        [Command("rpc,cross.logic_cardgroups.on_get_pcids")]
        Reply CrossGroupPcIds(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string pcIds = string.Join(",", PlayerList(player, "cross_pcids"));
            return new Reply { Body = new Dictionary<string, object> { { "rst", new Dictionary<string, object> { { "sPcids", pcIds } } } } };
        }
    }
}
