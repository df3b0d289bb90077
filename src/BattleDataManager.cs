using System.Collections.Generic;
using DataResource;

namespace Logic
{
    /// <summary>
    /// 战斗数据 | builds the battle's card information of both sides for the current level (and
    /// keeps it in the level), and gives the player's own city.
    /// </summary>
    public class BattleDataManager
    {
        static BattleDataManager _instance;

        public static BattleDataManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new BattleDataManager();
            }
            return _instance;
        }

        /// <summary>
        /// 我方城池
        /// </summary>
        public PlayerBattleModel GetPlayBattleData()
        {
            return RoleData.Own().playerBattle;
        }

        /// <summary>
        /// Endless mode: the own cards of the current wave.
        /// </summary>
        public List<BattleCardInfo> InitBattleCardInfoList()
        {
            return InitBattleCardInfoList(null);
        }

        /// <summary>
        /// Own cards of the group (or, with no group, of the endless wave), then every enemy card
        /// of the level's environment, NPCs included. The list becomes the level's listCardInfos.
        /// </summary>
        public List<BattleCardInfo> InitBattleCardInfoList(CardGroupModel group)
        {
            LevelModel level = LevelModel.CurrentLevel;
            List<BattleCardInfo> list = new List<BattleCardInfo>();
            List<CardModel> own = group != null ? group.GetCardModelList() : level.endlessNewData.GetCurrentOwnCards();
            foreach (CardModel cm in own)
            {
                if (cm != null)
                {
                    list.Add(new BattleCardInfo(group, cm));
                }
            }
            BattleEnvModel env = level.BattleEnv;
            List<CardModel> enemies = env.allEnvironmentCard ?? env.lstEnvironmentCard;
            if (enemies != null)
            {
                list.AddRange(getEnvironmentCard(enemies, env, level.battleType));
            }
            level.listCardInfos = list;
            return list;
        }

        /// <summary>
        /// The environment's cards, each starting at the health the server kept for its index in
        /// the list (dicCurrentHp), or full.
        /// </summary>
        public List<BattleCardInfo> getEnvironmentCard(List<CardModel> cards, BattleEnvModel env, LevelModel.BattleType type)
        {
            List<BattleCardInfo> list = new List<BattleCardInfo>();
            if (cards == null)
            {
                return list;
            }
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i] == null)
                {
                    continue;
                }
                int curHp;
                if (!env.dicCurrentHp.TryGetValue(i, out curHp))
                {
                    curHp = -1;
                }
                list.Add(new BattleCardInfo(env.enemyGroup, cards[i], curHp));
            }
            return list;
        }
    }
}
