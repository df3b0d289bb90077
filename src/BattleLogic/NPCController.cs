using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 战斗事件 | the scripted events of a battle environment: battle_event_envir.json lists, by
    /// environment id, the ids of its events ("id,id,..."); battle_event_pool.json holds each event
    /// (trigger, trigger_param, event, event_param, story). The events triggered by the battle's
    /// start are run when it starts: their lines are spoken, then the NPCs listed in event_param
    /// ("monsterId,monsterId,...") take the field.
    /// </summary>
    public class NPCController : MonoBehaviour
    {
        private List<BattleEventData> _events = new List<BattleEventData>();

        public void InitBattleEvent(int envirId)
        {
            _events.Clear();
            Dictionary<string, object> envirs = DataService.GetData("battle_event_envir.json") as Dictionary<string, object>;
            Dictionary<string, object> pool = DataService.GetData("battle_event_pool.json") as Dictionary<string, object>;
            if (envirs == null || pool == null || !envirs.ContainsKey(envirId.ToString()))
            {
                return;
            }
            foreach (string strId in envirs[envirId.ToString()].ToString().Split(','))
            {
                string key = strId.Trim();
                if (key == string.Empty || key == "0" || !pool.ContainsKey(key))
                {
                    continue;
                }
                Dictionary<string, object> row = pool[key] as Dictionary<string, object>;
                _events.Add(new BattleEventData(int.Parse(key),
                    (BattleEventTrigger)int.Parse(row["trigger"].ToString()), row["trigger_param"].ToString(),
                    (BattleEvent)int.Parse(row["event"].ToString()), row["event_param"].ToString(),
                    row["story"].ToString()));
            }
        }

        void OnEnable()
        {
            BattleFieldController.BattleStart += HandleBattleStart;
        }

        void OnDisable()
        {
            BattleFieldController.BattleStart -= HandleBattleStart;
        }

        void HandleBattleStart()
        {
            foreach (BattleEventData data in _events)
            {
                if (data.mTrigger == BattleEventTrigger.OnBattleStarted && data.mEvent == BattleEvent.LetNPCAdmission)
                {
                    BattleEventData eventData = data;
                    StoryBattleDialogCtrl.ShowStoryBattleDialog(eventData.listStories, () => LetNPCAdmission(eventData.mEventParam));
                }
            }
        }

        void LetNPCAdmission(string param)
        {
            List<int> monsterIds = new List<int>();
            foreach (string id in param.Split(','))
            {
                if (id.Trim() != string.Empty)
                {
                    monsterIds.Add(int.Parse(id));
                }
            }
            GetComponent<BattleFieldController>().CreateNpc(monsterIds);
        }
    }
}
