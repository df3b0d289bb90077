/*
 * Show is the static entry point. If no queue exists yet, it builds one under the base "Panel".
 * AddInfo then counts the attacker's kill, adds a row from the KillInfo prefab at the front, trims
 * the list to kMaxShow, lays the rows out, and schedules each row's removal after ShowTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 击杀播报 | a short column of "who killed whom" rows; the newest on top, at most kMaxShow rows,
    /// each removed after ShowTime seconds. It also counts each attacker's kills of the battle.
    /// </summary>
    public class KillInfoQueueCtrl : MonoBehaviour
    {
        const int kMaxShow = 3;
        const float kRowHeight = 40f;
        public float ShowTime = 3f;

        public static KillInfoQueueCtrl inst;

        private List<KillInfoCtrl> _listInfoShow = new List<KillInfoCtrl>();
        /// <summary>
        /// Keyed by card model and kept for this component's life, so the counts run across the
        /// whole battle after the rows vanish.
        /// </summary>
        private Dictionary<BattleCardModel, int> _dicKillRecord = new Dictionary<BattleCardModel, int>();

        public List<KillInfoCtrl> ListInfoShow { get { return _listInfoShow; } }
        public Dictionary<BattleCardModel, int> DicKillRecord { get { return _dicKillRecord; } }

        void Awake()
        {
            inst = this;
        }

        void OnDestroy()
        {
            if (inst == this)
                inst = null;
        }

        public static void Show(BattleCardModel attacker, BattleCardModel victim)
        {
            if (attacker == null || victim == null)
                return;
            if (inst == null)
            {
                GameObject go = new GameObject("KillInfoQueue");
                UIHelper.AddChild(ObjectManage.GetBaseObject("Panel"), go);
                // AddComponent runs Awake at once, which sets inst, so the call below finds it.
                go.AddComponent<KillInfoQueueCtrl>();
            }
            inst.AddInfo(attacker, victim);
        }

        void AddInfo(BattleCardModel attacker, BattleCardModel victim)
        {
            int killCount;
            // For a first kill, TryGetValue leaves killCount at 0, so the pre-increment stores and
            // shows 1.
            _dicKillRecord.TryGetValue(attacker, out killCount);
            _dicKillRecord[attacker] = ++killCount;

            GameObject row = Instantiate(Resources.Load("ScenePrefabs/battle/KillInfo")) as GameObject;
            UIHelper.AddChild(gameObject, row);
            KillInfoCtrl info = row.GetComponent<KillInfoCtrl>();
            if (info == null)
                info = row.AddComponent<KillInfoCtrl>();
            info.Init(attacker, victim, killCount);

            // Rows removed by their ShowTime timer compare equal to null. Dropping them first
            // keeps the count and the layout to rows that still exist.
            _listInfoShow.RemoveAll(item => item == null);
            _listInfoShow.Insert(0, info);
            // Example: with three rows shown, a new insert pushes the oldest row to index 3, where
            // it is destroyed and removed.
            while (_listInfoShow.Count > kMaxShow)
            {
                Destroy(_listInfoShow[kMaxShow].gameObject);
                _listInfoShow.RemoveAt(kMaxShow);
            }
            for (int i = 0; i < _listInfoShow.Count; i++)
            {
                // The newest row sits at y 0 and the older ones at -40 and -80.
                _listInfoShow[i].transform.localPosition = new Vector3(0, -i * kRowHeight, 0);
            }
            Destroy(row, ShowTime);
        }
    }
}
