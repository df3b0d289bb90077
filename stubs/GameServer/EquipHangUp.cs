// Stand-in for the game server's equipment hang-up: the tasks the fief's armies may be sent on for
// equipment (data/server/equip_hangup.json): unlocked for a while (open_day days) by a player below
// their VIP level, begun with five cards, finished at once and their awards claimed.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // Task id's row of data/server/equip_hangup.json.
        Dictionary<string, object> EquipHangUpRow(string id)
        {
            return AsDict(AsDict(ReadData("equip_hangup.json"))[id]);
        }

        // The player's run of task id (player["equip_hangup"]): when the player unlocked it, when it
        // ends (0 none begun), its cards, the equipment type it gives and how many pieces.
        static Dictionary<string, object> EquipHangUpRun(Dictionary<string, object> player, string id)
        {
            if (!player.ContainsKey("equip_hangup")) player["equip_hangup"] = new Dictionary<string, object>();
            Dictionary<string, object> runs = AsDict(player["equip_hangup"]);
            if (!runs.ContainsKey(id)) runs[id] = new Dictionary<string, object> { { "unlock_time", 0L }, { "end_time", 0L }, { "cards_id", string.Empty }, { "equip_type", 0L }, { "pieces", 0L } };
            return AsDict(runs[id]);
        }

        // A task as the player stands with it: locked above the player's VIP level unless unlocked
        // within open_day days; free to begin when open and not under way; its awards waiting once
        // its time is over; the cards busy on the other tasks (all_pcids).
        static Dictionary<string, object> EquipHangUpTask(Dictionary<string, object> player, string id, Dictionary<string, object> task)
        {
            Dictionary<string, object> state = new Dictionary<string, object>(task);
            Dictionary<string, object> run = EquipHangUpRun(player, id);
            long now = UnixNow(), end = NumOf(run, "end_time");
            long unlockLeft = Math.Max(0, NumOf(run, "unlock_time") + NumOf(task, "open_day") * 86400 - now);
            long locked = NumOf(player, "vip") < NumOf(task, "vip_open") && unlockLeft == 0 ? 1 : 0;
            List<string> busy = new List<string>();
            foreach (KeyValuePair<string, object> kv in AsDict(player["equip_hangup"]))
            {
                if (kv.Key != id && NumOf(AsDict(kv.Value), "end_time") != 0) busy.Add(AsDict(kv.Value)["cards_id"].ToString());
            }
            state["unlock_time"] = run["unlock_time"];
            state["is_lock"] = locked;
            state["can_begin"] = locked == 0 && end == 0 ? 1 : 0;
            state["can_get_awards"] = end != 0 && now >= end ? 1 : 0;
            state["task_remain_time"] = end != 0 ? Math.Max(0, end - now) : 0;
            state["unlock_remain_time"] = unlockLeft;
            state["task_state"] = end == 0 ? 0 : now >= end ? 2 : 1;
            state["end_time"] = end;
            state["cards_id"] = run["cards_id"];
            if (end != 0) state["equip_type"] = run["equip_type"];
            state["all_pcids"] = string.Join(",", busy);
            state["redpoint"] = state["can_get_awards"];
            return state;
        }

        // Every task by id: name, red point, locked, may begin, awards waiting, time left.
        Dictionary<string, object> EquipHangUpTitles(Dictionary<string, object> player)
        {
            Dictionary<string, object> all = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in AsDict(ReadData("equip_hangup.json")))
            {
                Dictionary<string, object> task = EquipHangUpTask(player, kv.Key, AsDict(kv.Value));
                all[kv.Key] = new Dictionary<string, object>
                {
                    { "name", task["name"] }, { "redpoint", task["redpoint"] }, { "is_lock", task["is_lock"] }, { "can_begin", task["can_begin"] },
                    { "can_get_awards", task["can_get_awards"] }, { "task_remain_time", task["task_remain_time"] },
                };
            }
            return all;
        }

        // 2,200,2601: every task's title.
        [Command("2,200,2601")]
        Reply EquipHangUpTasks(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            return new Reply { Body = new Dictionary<string, object> { { "all_task", EquipHangUpTitles(player) } } };
        }

        // 2,200,2602: task with_param's details: its equipment types, cost, awards, camp bonus
        // (hungupcampadd.json) and state.
        [Command("2,200,2602")]
        Reply EquipHangUpTaskInfo(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["with_param"].ToString();
            Dictionary<string, object> body = new Dictionary<string, object>();
            if (AsDict(ReadData("equip_hangup.json")).TryGetValue(id, out object task)) body[id] = EquipHangUpTask(player, id, AsDict(task));
            return new Reply { Body = body };
        }

        // The answer of an action on task id: result_code, the task's state and every title, and
        // what it cost (s_subawards) or gave (s_awards).
        Reply EquipHangUpReply(Dictionary<string, object> player, string id, int code, string cost = null, string awards = null)
        {
            Dictionary<string, object> body = new Dictionary<string, object> { { "result_code", code } };
            body[id] = EquipHangUpTask(player, id, EquipHangUpRow(id));
            body["all_task"] = EquipHangUpTitles(player);
            if (cost != null) body["s_subawards"] = cost;
            if (awards != null) body["s_awards"] = awards;
            if (code == 0) Save(player);
            return new Reply { Body = body };
        }

        // 2,200,2603: "<task>,<equipment type, 0 the task's own>,<camp bonus type>,<its value>,
        // <fight bonus>,<five pc ids>" begins the task for its cost_string (and choose_cost for
        // another type). Its time_continued hours shortened by a camp bonus of type 2 (per cent);
        // its awards_num pieces raised by the fight bonus and a camp bonus of type 1 (per cent).
        // result_code 0 begun, 1 locked or under way, 2 a card not the player's or busy on another
        // task, 4 the player cannot pay.
        [Command("2,200,2603")]
        Reply EquipHangUpBegin(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string[] param = req["with_param"].ToString().Split(',');
            string id = param[0];
            Dictionary<string, object> row = EquipHangUpRow(id);
            Dictionary<string, object> task = EquipHangUpTask(player, id, row);
            if (NumOf(task, "can_begin") == 0) return EquipHangUpReply(player, id, 1);
            string[] pcIds = new string[param.Length - 5];
            Array.Copy(param, 5, pcIds, 0, pcIds.Length);
            string busy = "," + task["all_pcids"] + ",";
            foreach (string pcId in pcIds)
            {
                if (CardOf(player, pcId) == null || busy.Contains("," + pcId + ",")) return EquipHangUpReply(player, id, 2);
            }
            long type = Convert.ToInt64(param[1]), campType = Convert.ToInt64(param[2]), campAdd = Convert.ToInt64(param[3]);
            string cost = row["cost_string"].ToString();
            if (type != 0 && type != NumOf(row, "equip_type")) cost += "," + row["choose_cost"];
            if (!PayAll(player, cost)) return EquipHangUpReply(player, id, 4);
            long pieces = NumOf(row, "awards_num"), ratio = Convert.ToInt64(param[4]) + (campType == 1 ? campAdd : 0);
            Dictionary<string, object> run = EquipHangUpRun(player, id);
            run["end_time"] = UnixNow() + NumOf(row, "time_continued") * 3600 * (100 - (campType == 2 ? campAdd : 0)) / 100;
            run["cards_id"] = string.Join(",", pcIds);
            run["equip_type"] = type != 0 ? type : NumOf(row, "equip_type");
            run["pieces"] = pieces + (long)Math.Round(pieces * ratio / 100.0);
            return EquipHangUpReply(player, id, 0, cost);
        }

        // 2,200,2605: task with_param under way finished at once for its s_speed_need an hour left
        // (begun hours counted whole). result_code 0 finished, 1 the player cannot pay.
        [Command("2,200,2605")]
        Reply EquipHangUpFinishNow(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["with_param"].ToString();
            Dictionary<string, object> row = EquipHangUpRow(id);
            Dictionary<string, object> run = EquipHangUpRun(player, id);
            long hours = (Math.Max(0, NumOf(run, "end_time") - UnixNow()) + 3599) / 3600;
            string[] speed = row["s_speed_need"].ToString().Split(',');
            string cost = speed[0] + "," + speed[1] + "," + Convert.ToInt64(speed[2]) * hours;
            if (NumOf(run, "end_time") == 0 || !PayAll(player, cost)) return EquipHangUpReply(player, id, 1);
            run["end_time"] = Math.Min(NumOf(run, "end_time"), UnixNow());
            return EquipHangUpReply(player, id, 0, cost);
        }

        // 2,200,2604: the awards of task with_param once its time is over: its pieces of the first
        // equipment of its equipment type (equipment.json, one advanced from none) and
        // s_awards_normal; the task may be begun again. result_code 1 it is not over.
        [Command("2,200,2604")]
        Reply EquipHangUpClaim(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["with_param"].ToString();
            Dictionary<string, object> row = EquipHangUpRow(id);
            Dictionary<string, object> run = EquipHangUpRun(player, id);
            if (NumOf(run, "end_time") == 0 || UnixNow() < NumOf(run, "end_time")) return EquipHangUpReply(player, id, 1);
            string equipId = null;
            foreach (KeyValuePair<string, object> kv in ReadTable("equipment.json"))
            {
                List<object> equip = (List<object>)kv.Value;
                if (equipId == null && equip[2].ToString() == run["equip_type"].ToString() && equip[6].ToString() == "0") equipId = kv.Key;
            }
            List<string> pieces = new List<string>();
            for (long i = 0; i < NumOf(run, "pieces"); i++) pieces.Add(NewEquipment(player, equipId));
            Give(player, "new#" + row["s_awards_normal"]);
            run["end_time"] = 0L;
            run["cards_id"] = string.Empty;
            return EquipHangUpReply(player, id, 0, null, "[\"new#" + row["s_awards_normal"] + "\"],[\"equ#" + string.Join(",", pieces) + "\"]");
        }

        // 2,200,2606: task with_param, locked above the player's VIP level, unlocked for its
        // open_day days for its task_open_need. result_code 0 unlocked, 1 it is open already, 3 the
        // player cannot pay.
        [Command("2,200,2606")]
        Reply EquipHangUpUnlock(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            string id = req["with_param"].ToString();
            Dictionary<string, object> row = EquipHangUpRow(id);
            if (NumOf(EquipHangUpTask(player, id, row), "is_lock") == 0) return EquipHangUpReply(player, id, 1);
            string cost = row["task_open_need"].ToString();
            if (!PayAll(player, cost)) return EquipHangUpReply(player, id, 3);
            EquipHangUpRun(player, id)["unlock_time"] = UnixNow();
            return EquipHangUpReply(player, id, 0, cost);
        }
    }
}
