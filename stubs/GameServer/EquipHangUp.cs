// Stand-in for the game server's equipment hang-up: the tasks the fief's armies may be sent on for
// equipment (data/server/equip_hangup.json), none begun yet.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
        // A task as the player stands with it: locked above the player's VIP level, else free to
        // begin.
        static Dictionary<string, object> EquipHangUpTask(Dictionary<string, object> player, Dictionary<string, object> task)
        {
            Dictionary<string, object> state = new Dictionary<string, object>(task);
            long locked = NumOf(player, "vip") < NumOf(task, "vip_open") ? 1 : 0;
            state["is_lock"] = locked;
            state["can_begin"] = 1 - locked;
            state["can_get_awards"] = 0;
            state["task_remain_time"] = 0;
            state["unlock_remain_time"] = 0;
            state["task_state"] = 0;
            state["end_time"] = 0;
            state["cards_id"] = string.Empty;
            state["all_pcids"] = string.Empty;
            state["redpoint"] = 0;
            return state;
        }

        // 2,200,2601: every task by id: name, red point, locked, may begin, awards waiting, time left.
        [Command("2,200,2601")]
        Reply EquipHangUpTasks(Dictionary<string, object> req)
        {
            Dictionary<string, object> player = Player(req);
            if (player == null) return null;
            Dictionary<string, object> all = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> kv in AsDict(ReadData("equip_hangup.json")))
            {
                Dictionary<string, object> task = EquipHangUpTask(player, AsDict(kv.Value));
                all[kv.Key] = new Dictionary<string, object>
                {
                    { "name", task["name"] }, { "redpoint", task["redpoint"] }, { "is_lock", task["is_lock"] }, { "can_begin", task["can_begin"] },
                    { "can_get_awards", task["can_get_awards"] }, { "task_remain_time", task["task_remain_time"] },
                };
            }
            return new Reply { Body = new Dictionary<string, object> { { "all_task", all } } };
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
            if (AsDict(ReadData("equip_hangup.json")).TryGetValue(id, out object task)) body[id] = EquipHangUpTask(player, AsDict(task));
            return new Reply { Body = body };
        }
    }
}
