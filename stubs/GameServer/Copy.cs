// Stand-in for the game server's copies (the campaign's copy mode): the copies shown and the player's copy battles left (4,494).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // 4,494: the copy chapters of data/server/copies.json open at the player's level, by chapter
        // id: battled_num (the copy battles fought today, player's copy_num), copyNum (config
        // copy_num and the VIP level's copy_add), refresh_total, refreshed_count, and the player
        // levels its difficulties open at (copy_tp, copy_jy, copy_em).
        [Command("4,494")]
        Reply ShowCopies(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> body = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)ReadData("copies.json"))
            {
                Dictionary<string, object> copy = (Dictionary<string, object>)kv.Value;
                if (Convert.ToInt64(player["lv"]) < Convert.ToInt64(copy["open_lv"])) continue;
                body[kv.Key] = new Dictionary<string, object> { { "battled_num", player["copy_num"] }, { "copyNum", CopiesADay(player) },
                    { "refresh_total", 0 }, { "refreshed_count", 0 }, { "copy_tp", copy["copy_tp"] }, { "copy_jy", copy["copy_jy"] }, { "copy_em", copy["copy_em"] } };
            }
            return new Reply { Body = body };
        }

        long CopiesADay(Dictionary<string, object> player)
        {
            Dictionary<string, object> vip = (Dictionary<string, object>)ReadTable("vip.json")[player["vip"].ToString()];
            return Convert.ToInt64(((Dictionary<string, object>)ReadTable("config.json")["copy_num"])["param1"]) + Convert.ToInt64(vip["copy_add"]);
        }

        long CopiesLeft(Dictionary<string, object> player)
        {
            return CopiesADay(player) - Convert.ToInt64(player["copy_num"]);
        }
    }
}
