// Stand-in for the game server's hang-up: a stretch of time the player's armies spend away for
// provisions, its copper and exp claimed when it is over (hangup.json's row of the player's level).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // The player's hang-up (player["hangup"]): state 0 none, 1 under way, 2 over; when it
        // began, how long it was set for (seconds) and the level whose row of hangup.json counts.
        Dictionary<string, object> HangUpState(Dictionary<string, object> player)
        {
            if (!player.ContainsKey("hangup")) player["hangup"] = new Dictionary<string, object> { { "state", 0L }, { "time_begin", 0L }, { "duration_preset", 0L }, { "lv", 0L } };
            Dictionary<string, object> hangup = AsDict(player["hangup"]);
            if (NumOf(hangup, "state") == 1 && UnixNow() >= NumOf(hangup, "time_begin") + NumOf(hangup, "duration_preset")) hangup["state"] = 2L;
            return hangup;
        }

        Dictionary<string, object> HangUpRow(object lv)
        {
            return AsDict(ReadTable("hangup.json")[lv.ToString()]);
        }

        // The copper and exp of the hang-up's whole stretches (one_time each) so far.
        long[] HangUpAwards(Dictionary<string, object> hangup)
        {
            if (NumOf(hangup, "state") == 0) return new long[] { 0, 0 };
            Dictionary<string, object> row = HangUpRow(hangup["lv"]);
            long spent = Math.Min(NumOf(hangup, "duration_preset"), UnixNow() - NumOf(hangup, "time_begin"));
            long times = spent / NumOf(row, "one_time");
            return new long[] { times * NumOf(row, "one_tongqian"), times * NumOf(row, "one_exp") };
        }

        // 2,271: the hang-up's state, start, length and the copper and exp it has made.
        [Command("2,271")]
        Reply HangUpInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> hangup = HangUpState(player);
            long[] awards = HangUpAwards(hangup);
            Save(player);
            return new Reply { Body = new Dictionary<string, object>
            {
                { "state", hangup["state"] }, { "time_begin", hangup["time_begin"] }, { "duration_preset", hangup["duration_preset"] },
                { "tongqian", awards[0] }, { "exp", awards[1] },
            } };
        }

        // 2,270: a hang-up of duration_preset seconds (whole stretches of the level's one_time, at
        // most config hangup_max_times), for one_liangcao_expend provisions a stretch. result 0
        // begun (liangcao_expend), 1001 one is under way or unclaimed, 1002 too few provisions.
        [Command("2,270")]
        Reply BeginHangUp(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> hangup = HangUpState(player);
            Dictionary<string, object> row = HangUpRow(player["lv"]);
            long max = Convert.ToInt64(AsDict(ReadTable("config.json")["hangup_max_times"])["param1"]);
            long times = Math.Min(max, Convert.ToInt64(req["duration_preset"]) / NumOf(row, "one_time"));
            long expend = times * NumOf(row, "one_liangcao_expend");
            Dictionary<string, object> body = new Dictionary<string, object> { { "result", 0 } };
            if (NumOf(hangup, "state") != 0) body["result"] = 1001;
            else if (times <= 0 || NumOf(player, "liangcao") < expend) body["result"] = 1002;
            else
            {
                player["liangcao"] = NumOf(player, "liangcao") - expend;
                hangup["state"] = 1L;
                hangup["time_begin"] = UnixNow();
                hangup["duration_preset"] = times * NumOf(row, "one_time");
                hangup["lv"] = player["lv"];
                Save(player);
                body["liangcao_expend"] = expend;
            }
            return new Reply { Body = body };
        }

        // 2,280: the hang-up ended early: it is over after its whole stretches so far, and the
        // provisions of the stretches not begun come back.
        [Command("2,280")]
        Reply EndHangUp(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> hangup = HangUpState(player);
            Dictionary<string, object> body = new Dictionary<string, object> { { "result", 0 } };
            if (NumOf(hangup, "state") != 1) return new Reply { Body = body };
            Dictionary<string, object> row = HangUpRow(hangup["lv"]);
            long oneTime = NumOf(row, "one_time");
            long done = (UnixNow() - NumOf(hangup, "time_begin")) / oneTime;
            long back = (NumOf(hangup, "duration_preset") / oneTime - done) * NumOf(row, "one_liangcao_expend");
            hangup["duration_preset"] = done * oneTime;
            hangup["state"] = 2L;
            if (back > 0)
            {
                string awards = "new#6,0," + back;
                Give(player, awards);
                body["s_awards"] = "[\"" + awards + "\"]";
            }
            Save(player);
            return new Reply { Body = body };
        }

        // 5,540 type 4 (Shop.cs's BuyShortcutNow): the hang-up under way finished at once for config
        // finish_hangup_immediately's gold a whole stretch left, plus one, as HangUpIngCtrl prices
        // it: it is over with all its stretches, to be claimed; the player's record goes back
        // (player_info). No answer when there is none under way or the player cannot pay.
        Reply FinishHangUpNow(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> hangup = HangUpState(player);
            if (NumOf(hangup, "state") != 1) return null;
            long left = (NumOf(hangup, "time_begin") + NumOf(hangup, "duration_preset") - UnixNow()) / NumOf(HangUpRow(hangup["lv"]), "one_time");
            long price = long.Parse(Config(ReadTable("config.json"), "finish_hangup_immediately"));
            if (!PayAll(player, "3,0," + (left * price + 1))) return null;
            hangup["state"] = 2L;
            hangup["time_begin"] = UnixNow() - NumOf(hangup, "duration_preset");
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "player_info", PlayerInfoJson(player) } } };
        }

        // 2,200,1020: the copper and exp of a hang-up that is over, claimed once; the player may
        // begin another. s_awards empty when there is nothing to claim.
        [Command("2,200,1020")]
        Reply ClaimHangUp(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> hangup = HangUpState(player);
            if (NumOf(hangup, "state") != 2) return new Reply { Body = new Dictionary<string, object> { { "s_awards", "" } } };
            long[] got = HangUpAwards(hangup);
            hangup["state"] = 0L;
            hangup["time_begin"] = 0L;
            hangup["duration_preset"] = 0L;
            string awards = "new#1,0," + got[0] + ",5,0," + got[1];
            Give(player, awards);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "s_awards", "[\"" + awards + "\"]" } } };
        }
    }
}
