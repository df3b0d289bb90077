// Stand-in for the game server's camp: the levels of the player's army kinds (army_kind.json),
// raised with the army points (armyPoint) each level needs.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // The player's army kinds' levels by kind (player["camp"]), 0 for a kind not raised yet.
        static Dictionary<string, object> CampLevels(Dictionary<string, object> player)
        {
            if (!player.ContainsKey("camp")) player["camp"] = new Dictionary<string, object>();
            return AsDict(player["camp"]);
        }

        // 2,200,1040: the army kinds' levels by big kind (army_kind_parent_) and kind, and the
        // player's army points (armykindupdatepoint).
        [Command("2,200,1040")]
        Reply ArmyKinds(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> levels = CampLevels(player);
            Dictionary<string, object> kinds = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in ReadTable("army_kind.json"))
            {
                string parent = AsDict(kv.Value)["army_kind_parent_"].ToString();
                if (!kinds.ContainsKey(parent)) kinds[parent] = new Dictionary<string, object>();
                AsDict(kinds[parent])[kv.Key] = NumOf(levels, kv.Key);
            }
            return new Reply { Body = new Dictionary<string, object> { { "kinds", kinds }, { "armykindupdatepoint", NumOf(player, "armyPoint") } } };
        }

        // 2,200,1041: army kind with_param "<1 up to its top level as far as the points go, 2 one
        // level>,<kind>" raised for need_army_point points a level, once the kind it comes from
        // (army_kind_forward_) is at its top level. resultMessage 2 raised (UpdateArmyID
        // "kind;level", PointRemain), 0 the kind before it is not at its top, 1 at its top level,
        // 3 too few points.
        [Command("2,200,1041")]
        Reply UpArmyKind(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string[] param = req["with_param"].ToString().Split(',');
            string kind = param[1];
            Dictionary<string, object> table = ReadTable("army_kind.json");
            Dictionary<string, object> row = AsDict(table[kind]);
            Dictionary<string, object> levels = CampLevels(player);
            string forward = row["army_kind_forward_"].ToString();
            long max = Convert.ToInt64(row["max_lv_"]), need = Convert.ToInt64(row["need_army_point"]);
            long lv = NumOf(levels, kind), points = NumOf(player, "armyPoint");
            Dictionary<string, object> body = new Dictionary<string, object> { { "resultMessage", 2 } };
            if (forward != "0" && NumOf(levels, forward) < Convert.ToInt64(AsDict(table[forward])["max_lv_"])) body["resultMessage"] = 0;
            else if (lv >= max) body["resultMessage"] = 1;
            else if (points < need) body["resultMessage"] = 3;
            if (Convert.ToInt32(body["resultMessage"]) != 2) return new Reply { Body = body };

            long spent = 0;
            do
            {
                lv++;
                spent += need;
            }
            while (param[0] == "1" && lv < max && points - spent >= need);
            levels[kind] = lv;
            player["armyPoint"] = points - spent;
            Save(player);
            body["UpdateArmyID"] = kind + ";" + lv;
            body["PointRemain"] = points - spent;
            body["s_subawards"] = "13,0," + spent;
            return new Reply { Body = body };
        }
    }
}
