using System.Collections.Generic;
using DataResource;
using UnityEngine;

namespace BattleLogic
{
    /// <summary>
    /// 测试模式的卡牌 | in the battle's test mode the armies of the last recorded battle (the
    /// "battelRecords" cookie) are fought again.
    /// </summary>
    public class CardManager : MonoBehaviour
    {
        private List<BattleCardInfo> _battleCardInfoList;

        public void init()
        {
            _battleCardInfoList = new List<BattleCardInfo>();
        }

        public void LoadBattleCardInfoList()
        {
            string record = Cookie.Get("battelRecords", false);
            if (string.IsNullOrEmpty(record))
            {
                Debug.LogError("no battle record for the test battle");
                return;
            }
            _battleCardInfoList = BattleRecord.ParseBattleRecord(record).ReplayBattleCardInfomation;
        }

        public List<BattleCardInfo> getBattleCardInfoList()
        {
            return _battleCardInfoList;
        }
    }
}
