// Stand-in for the game server's equipment: strengthening, advancing, awakening, decomposing, the
// equipment debris and their compounding, kept in the player's "equipments" (the strings
// EquipModel reads: peid, equipment id, level, awakenings, melt values) and "equip_debris".
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // The index of the player's equipment of peid in "equipments", or -1.
        static int EquipIndex(Dictionary<string, object> player, string peid)
        {
            return ((List<object>)player["equipments"]).FindIndex(e => e.ToString().Split(',')[0] == peid);
        }

        // A new piece of equipment of equipment id at level 0 with the next free peid: its string.
        static string NewEquipment(Dictionary<string, object> player, string equipId)
        {
            return AddWithNextId((List<object>)player["equipments"], equipId + ",0,0,0,0,0");
        }

        // The equipment's row of equipment.json: name, type, rarity (3), grade (4), image, the
        // equipment it advances from (6), ...
        List<object> EquipRow(string equipId)
        {
            return (List<object>)ReadTable("equipment.json")[equipId];
        }

        // A level's entry of a table by rarity, grade and level (equipment_strengthen_cost,
        // equipment_melt), or null.
        static object ByRarityGradeLevel(Dictionary<string, object> table, object rarity, object grade, object level)
        {
            if (!table.TryGetValue(rarity.ToString(), out object r) || !AsDict(r).TryGetValue(grade.ToString(), out object g)) return null;
            return AsDict(g).TryGetValue(level.ToString(), out object l) ? l : null;
        }

        // Whether the player has the same-named equipment (other than peid) that a cost row asks
        // for (when flag is "1": count pieces at level), among the peids the request names from
        // index from on; those pieces are used up.
        static bool UseSameNamed(Dictionary<string, object> player, object flag, object level, object countOf, string equipId, string peid, string[] offered, int from)
        {
            if (flag.ToString() != "1") return true;
            int count = Convert.ToInt32(countOf);
            List<object> equipments = (List<object>)player["equipments"];
            List<int> used = new List<int>();
            for (int i = from; i < offered.Length && used.Count < count; i++)
            {
                int index = EquipIndex(player, offered[i]);
                if (index < 0 || offered[i] == peid) continue;
                string[] f = equipments[index].ToString().Split(',');
                if (f[1] == equipId && f[2] == level.ToString()) used.Add(index);
            }
            if (used.Count < count) return false;
            used.Sort((a, b) => b.CompareTo(a));
            foreach (int index in used) equipments.RemoveAt(index);
            return true;
        }

        static Reply EquipmentReply(int result, string equipment)
        {
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_code", result } };
            if (equipment != null) body["equipment_info"] = "[\"equ#" + equipment + "\"]";
            return new Reply { Body = body };
        }

        // The player's equipment at index saved as its new fields, and the reply of a development
        // paid for with cost: result_code 0, its new string and the cost taken.
        Reply Developed(Dictionary<string, object> player, int index, string[] fields, object cost)
        {
            List<object> equipments = (List<object>)player["equipments"];
            equipments[index] = string.Join(",", fields);
            Save(player);
            Reply reply = EquipmentReply(0, equipments[index].ToString());
            ((Dictionary<string, object>)reply.Body)["s_subawards"] = cost;
            return reply;
        }

        // 2,200,2502: the equipment of peid (with_param "peid,<same-named peids>") one level up
        // for its next level's cost (equipment_strengthen_cost.json by rarity, grade and level).
        // result_code 0 with its new string (equipment_info), 1 no such equipment, 2 at its top
        // level, 3 too little same-named equipment, 4 the player cannot pay.
        [Command("2,200,2502")]
        Reply StrengthenEquipment(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string[] param = req["with_param"].ToString().Split(',');
            int index = EquipIndex(player, param[0]);
            if (index < 0) return EquipmentReply(1, null);
            List<object> equipments = (List<object>)player["equipments"];
            string[] fields = equipments[index].ToString().Split(',');
            List<object> row = EquipRow(fields[1]);
            List<object> cost = ByRarityGradeLevel(ReadTable("equipment_strengthen_cost.json"), row[3], row[4], Convert.ToInt64(fields[2]) + 1) as List<object>;
            if (cost == null) return EquipmentReply(2, null);
            // The cost row: awards, same-named flag, level and count.
            if (!CanPay(player, cost[0].ToString())) return EquipmentReply(4, null);
            if (!UseSameNamed(player, cost[1], cost[2], cost[3], fields[1], fields[0], param, 1)) return EquipmentReply(3, null);
            PayAll(player, cost[0].ToString());
            index = EquipIndex(player, param[0]);
            fields[2] = (Convert.ToInt64(fields[2]) + 1).ToString();
            return Developed(player, index, fields, cost[0]);
        }

        // 2,200,2503: the equipment of peid advanced into equipment id (with_param "peid,<equipment
        // id>,<same-named peids>"), one that advances from it (column 6 of its row), at level 0,
        // once it has the level its cost row asks (equipment_rebrith_cost.json by its rarity, the
        // new rarity and grade: level, awards, same-named flag, level, count). result_code 0 with
        // its new string, 1 no such equipment, 2 it does not advance into that one, 3 its level is
        // too low, 4 too little same-named equipment, 5 the player cannot pay.
        [Command("2,200,2503")]
        Reply AdvanceEquipment(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string[] param = req["with_param"].ToString().Split(',');
            int index = EquipIndex(player, param[0]);
            if (index < 0 || param.Length < 2) return EquipmentReply(1, null);
            List<object> equipments = (List<object>)player["equipments"];
            string[] fields = equipments[index].ToString().Split(',');
            List<object> row = EquipRow(fields[1]);
            Dictionary<string, object> equipTable = ReadTable("equipment.json");
            if (!equipTable.TryGetValue(param[1], out object t) || ((List<object>)t)[6].ToString() != fields[1]) return EquipmentReply(2, null);
            List<object> target = (List<object>)t;
            List<object> cost = ByRarityGradeLevel(ReadTable("equipment_rebrith_cost.json"), row[3], target[3], target[4]) as List<object>;
            if (cost == null) return EquipmentReply(2, null);
            if (Convert.ToInt64(fields[2]) < Convert.ToInt64(cost[0])) return EquipmentReply(3, null);
            if (!CanPay(player, cost[1].ToString())) return EquipmentReply(5, null);
            if (!UseSameNamed(player, cost[2], cost[3], cost[4], fields[1], fields[0], param, 2)) return EquipmentReply(4, null);
            PayAll(player, cost[1].ToString());
            index = EquipIndex(player, param[0]);
            fields[1] = param[1];
            fields[2] = "0";
            return Developed(player, index, fields, cost[1]);
        }

        // 2,200,2504: the equipment of peid awakened once more (with_param "peid,<card pcIds>") for
        // its next awakening's row (equipment_juexing_cost.json by rarity, grade and awakening:
        // level, awards, the cards' rebirths, their count) and that many of the named cards outside
        // the groups, of its awakening card (column 7 of its row) or material cards, at those
        // rebirths, which are used up. result_code 0 with its new string, else a refusal's errmsg
        // (equipment.json): 1 no such equipment or at its top awakening, 2 too few cards, 3 the
        // player cannot pay.
        [Command("2,200,2504")]
        Reply AwakenEquipment(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> texts = AsDict(AsDict(ReadData("equipment.json"))["awaken_errors"]);
            Reply Refused(int result, string text) => new Reply { Body = new Dictionary<string, object> { { "result_code", result }, { "errmsg", texts[text] } } };
            string[] param = req["with_param"].ToString().Split(',');
            int index = EquipIndex(player, param[0]);
            if (index < 0) return Refused(1, "max");
            List<object> equipments = (List<object>)player["equipments"];
            string[] fields = equipments[index].ToString().Split(',');
            List<object> row = EquipRow(fields[1]);
            List<object> cost = ByRarityGradeLevel(ReadTable("equipment_juexing_cost.json"), row[3], row[4], Convert.ToInt64(fields[3]) + 1) as List<object>;
            if (cost == null) return Refused(1, "max");
            HashSet<string> grouped = GroupPcIds(player);
            string material = Config(ReadTable("config.json"), "card_id_material");
            List<int> used = new List<int>();
            for (int i = 1; i < param.Length && used.Count < Convert.ToInt32(cost[3]); i++)
            {
                int card = FindCard(player, param[i], out string[] c);
                if (card >= 0 && !used.Contains(card) && !grouped.Contains(param[i]) && (c[1] == row[7].ToString() || c[1] == material) && c[FieldRebirth] == cost[2].ToString()) used.Add(card);
            }
            if (used.Count < Convert.ToInt32(cost[3])) return Refused(2, "cards");
            if (!PayAll(player, cost[1].ToString())) return Refused(3, "cost");
            used.Sort((a, b) => b.CompareTo(a));
            foreach (int card in used) ((List<object>)player["cards"]).RemoveAt(card);
            fields[3] = (Convert.ToInt64(fields[3]) + 1).ToString();
            return Developed(player, index, fields, cost[1]);
        }

        static Dictionary<string, object> EquipDebris(Dictionary<string, object> player)
        {
            if (!player.ContainsKey("equip_debris")) player["equip_debris"] = new Dictionary<string, object>();
            return AsDict(player["equip_debris"]);
        }

        // 2,200,2507: the player's equipment debris by debris id (all of them, also when with_param
        // names one).
        [Command("2,200,2507")]
        Reply EquipmentDebris(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            return new Reply { Body = new Dictionary<string, object>(EquipDebris(player)) };
        }

        // 2,200,2505: the equipment that debris id with_param makes (the param column of its row
        // in resources_info.json, type 25), for the debris equipment_debris_num_need.json asks.
        // result_code 0 with the new equipment (s_awards), 1 too little debris.
        [Command("2,200,2505")]
        Reply CompoundEquipment(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["with_param"].ToString();
            Dictionary<string, object> debris = EquipDebris(player);
            Dictionary<string, object> need = ReadTable("equipment_debris_num_need.json");
            if (!need.TryGetValue(id, out object n) || NumOf(debris, id) < Convert.ToInt64(n)) return new Reply { Body = new Dictionary<string, object> { { "result_code", 1 } } };
            debris[id] = NumOf(debris, id) - Convert.ToInt64(n);
            string equipId = ((List<object>)AsDict(ReadTable("resources_info.json")["25"])[id])[3].ToString();
            string equipment = NewEquipment(player, equipId);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "result_code", 0 }, { "s_awards", "[\"equ#" + equipment + "\"]" } } };
        }

        // 2,200,2506: the player's equipment of the peids with_param names (after a first field)
        // melted down for what equipment_melt.json gives by rarity, grade and level.
        [Command("2,200,2506")]
        Reply DecomposeEquipment(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string[] param = req["with_param"].ToString().Split(',');
            Dictionary<string, object> melt = ReadTable("equipment_melt.json");
            List<object> equipments = (List<object>)player["equipments"];
            Dictionary<string, long> got = new Dictionary<string, long>();
            for (int i = 1; i < param.Length; i++)
            {
                int index = EquipIndex(player, param[i]);
                if (index < 0) continue;
                string[] fields = equipments[index].ToString().Split(',');
                List<object> row = EquipRow(fields[1]);
                object award = ByRarityGradeLevel(melt, row[3], row[4], fields[2]);
                equipments.RemoveAt(index);
                if (award == null) continue;
                string[] items = award.ToString().Split(',');
                for (int k = 0; k + 2 < items.Length; k += 3)
                {
                    string key = items[k] + "," + items[k + 1];
                    got[key] = (got.TryGetValue(key, out long had) ? had : 0) + Convert.ToInt64(items[k + 2]);
                }
            }
            List<string> all = new List<string>();
            foreach (KeyValuePair<string, long> kv in got) all.Add(kv.Key + "," + kv.Value);
            string awards = "new#" + string.Join(",", all);
            if (all.Count > 0) Give(player, awards);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "s_awards", all.Count > 0 ? "[\"" + awards + "\"]" : "" } } };
        }
    }
}
