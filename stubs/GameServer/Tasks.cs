// Stand-in for the game server's daily tasks: each task's progress counted from the player's deeds by its kind, the activity chests, and the claims (2,290 and 2,291).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // The player's daily tasks of today ("tasks": the day, the deeds counted by kind, and what was
        // claimed, "<task_cate>_<id>"), begun anew on another day.
        static Dictionary<string, object> TaskState(Dictionary<string, object> player)
        {
            if (!player.TryGetValue("tasks", out object t) || ((Dictionary<string, object>)t)["day"].ToString() != Today())
            {
                player["tasks"] = t = new Dictionary<string, object> { { "day", Today() }, { "counts", new Dictionary<string, object>() }, { "got", new Dictionary<string, object>() } };
            }
            return (Dictionary<string, object>)t;
        }

        // A deed of a daily task's kind (its "kind" in data/server/daily_tasks.json: sign, win, arena)
        // counted for today; the caller saves the player.
        static void CountTask(Dictionary<string, object> player, string kind)
        {
            Dictionary<string, object> counts = (Dictionary<string, object>)TaskState(player)["counts"];
            counts[kind] = NumOf(counts, kind) + 1;
        }

        // 2,290: the daily tasks and activity chests of data/server/daily_tasks.json ("s_awards_yl":
        // "type,id,num,..."): a task's process_cur the deeds of its kind today (up to process_max),
        // has_received 1 claimed, 2 done, 0 to do; a chest opens when the claimed tasks' activity
        // reaches its count (chests_state 1 claimed, 2 open, 0 shut).
        [Command("2,290")]
        Reply DailyTasks(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            return player == null ? null : new Reply { Body = TaskRows(player) };
        }

        // The daily tasks and chests of 2,290 as they stand for the player today.
        Dictionary<string, object> TaskRows(Dictionary<string, object> player)
        {
            Dictionary<string, object> tasks = (Dictionary<string, object>)ReadData("daily_tasks.json");
            Dictionary<string, object> state = TaskState(player);
            Dictionary<string, object> counts = (Dictionary<string, object>)state["counts"], got = (Dictionary<string, object>)state["got"];
            long active = 0;
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)tasks["daily"])
            {
                Dictionary<string, object> row = (Dictionary<string, object>)kv.Value;
                row["process_cur"] = Math.Min(NumOf(counts, row["kind"].ToString()), NumOf(row, "process_max"));
                row["has_received"] = got.ContainsKey("1_" + kv.Key) ? 1L : NumOf(row, "process_cur") >= NumOf(row, "process_max") ? 2L : 0L;
                if (got.ContainsKey("1_" + kv.Key)) active += NumOf(row, "dynamic_count");
            }
            foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)tasks["chests"])
            {
                Dictionary<string, object> row = (Dictionary<string, object>)kv.Value;
                row["dynamic_player"] = active;
                row["chests_state"] = got.ContainsKey("4_" + kv.Key) ? 1L : active >= NumOf(row, "dynamic_count") ? 2L : 0L;
            }
            return tasks;
        }

        // The tasks' red point on home (sparam field 3): "1" while a done task of the player's level
        // or an open chest waits to be claimed.
        void SyncTaskPoint(Dictionary<string, object> player)
        {
            Dictionary<string, object> tasks = TaskRows(player);
            bool claimable = false;
            foreach (Dictionary<string, object> row in ((Dictionary<string, object>)tasks["daily"]).Values)
            {
                claimable |= NumOf(row, "has_received") == 2 && NumOf(row, "unlock_lv") <= NumOf(player, "lv");
            }
            foreach (Dictionary<string, object> row in ((Dictionary<string, object>)tasks["chests"]).Values) claimable |= NumOf(row, "chests_state") == 2;
            SetSparam(player, 3, claimable ? "1" : "0");
        }

        // 2,291: a done daily task (task_cate 1) or an open chest (4, task_id its place from 1)
        // claimed once a day: its awards given and it kept with today's tasks.
        [Command("2,291")]
        Reply ClaimTask(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string cate = req["task_cate"].ToString(), id = req["task_id"].ToString();
            Dictionary<string, object> list = (Dictionary<string, object>)TaskRows(player)[cate == "4" ? "chests" : "daily"];
            Dictionary<string, object> row = list.TryGetValue(id, out object r) ? (Dictionary<string, object>)r : null;
            if (row == null || row[cate == "4" ? "chests_state" : "has_received"].ToString() != "2") return new Reply { Body = new Dictionary<string, object> { { "s_awards", "" } } };
            ((Dictionary<string, object>)TaskState(player)["got"])[cate + "_" + id] = 1L;
            string awards = "new#" + row["s_awards_yl"];
            Give(player, awards);
            SyncTaskPoint(player);
            Save(player);
            return new Reply { Body = new Dictionary<string, object> { { "s_awards", "[\"" + awards + "\"]" } } };
        }
    }
}
