/*
 * Keeps per-hero battle statistics for the red and blue factions by listening to static card,
 * battlefield and skill events. OnEnable makes fresh lists and subscribes. The create-armies event
 * then adds one HeroBattleData per army to its faction's list. Each later event finds that record
 * by faction and pcID, then adds to its counters or sets its survival time from
 * BattleFieldController.DurationTime. The lists are static, so every reader sees the data of the
 * last instance that set them up. When the current level's battle type is GuardJianGe, no new
 * lists are made and no events are hooked.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleLogic;

namespace BattleLogic
{
    public class BattleStatistic : MonoBehaviour
    {
        /// <summary>
        /// These lists are static and are replaced on each qualifying OnEnable, so records from an
        /// earlier battle are dropped rather than merged.
        /// </summary>
        public static List<HeroBattleData> RedFactionStatisticData;
        public static List<HeroBattleData> BlueFactionStatisticData;

        /// <summary>
        /// Set in Awake, so with several instances, inst returns the one awakened last.
        /// </summary>
        private static BattleStatistic _inst;
        public static BattleStatistic inst { get { return _inst; } }

        void Awake()
        {
            _inst = this;
        }
        /// <summary>
        /// Empties both lists in place, keeping the same list objects, so references taken from the
        /// static fields stay valid. It relies on OnEnable having created them and is skipped for
        /// GuardJianGe, just like the subscriptions.
        /// </summary>
        public void Init()
        {
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
                return;
            RedFactionStatisticData.Clear();
            BlueFactionStatisticData.Clear();
        }
        void OnEnable()
        {
            // A missing current level also skips setup here, while OnDisable still runs its
            // removals when the level is null. Removing a delegate that was never added leaves a
            // C# event unchanged.
            if ((LevelModel.CurrentLevel==null) || (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe))
                return;

            RedFactionStatisticData = new List<HeroBattleData>();
            BlueFactionStatisticData = new List<HeroBattleData>();

            // Each += here has a matching -= in OnDisable, otherwise the static events would keep
            // calling this component after it is disabled.
            CardController.ArmyDamaged += HandleCardControllerArmyDamage;
            CardController.ArmyDead += HandleCardControllerArmyDead;
            CardController.ArmyRecover += HandleCardControllerArmyRecover;

            BattleFieldController.OnCreateArmies += HandleBattleFieldCotrollerCreateArmies;
            BattleFieldController.BattleStart += HandleBattleFieldCotrollerBattleStart;
            BattleFieldController.BattleStop += HandleBattleFieldCotrollerBattleStop;

            SkillController.IssueSkill += HandleSkillControllerIssueSkill;

            SkillController.SufferSkill += HandleSkillControllerSufferSkill;
        }

        void OnDisable()
        {
            if ((LevelModel.CurrentLevel != null) && (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe))
                return;
            
            CardController.ArmyDamaged -= HandleCardControllerArmyDamage;
            CardController.ArmyDead -= HandleCardControllerArmyDead;
            CardController.ArmyRecover -= HandleCardControllerArmyRecover;

            BattleFieldController.OnCreateArmies -= HandleBattleFieldCotrollerCreateArmies;
            BattleFieldController.BattleStart -= HandleBattleFieldCotrollerBattleStart;
            BattleFieldController.BattleStop -= HandleBattleFieldCotrollerBattleStop;

            SkillController.IssueSkill -= HandleSkillControllerIssueSkill;

            SkillController.SufferSkill -= HandleSkillControllerSufferSkill;
        }

        void HandleSkillControllerSufferSkill(GameObject caster, GameObject victim, int skillId)
        {
            
        }



        HeroBattleData GetDataByHeroName(CardFaction faction, string name)
        {
            // Any faction other than Red selects the blue list.
            List<HeroBattleData> listData = (faction == CardFaction.Red) ? RedFactionStatisticData : BlueFactionStatisticData;
            foreach (HeroBattleData data in listData)
            {
                if (data.name == name)
                    return data;
            }
            return null;
        }

        /// <summary>
        /// Every handler uses this lookup. The first record with a matching pcID wins, so if two
        /// armies in one faction share a pcID, the second one's events all land on the first
        /// record. Returns null when no record exists, for example before OnCreateArmies has fired.
        /// </summary>
        HeroBattleData GetDataByHeroPcid(CardFaction faction, int pcID)
        {
            List<HeroBattleData> listData = (faction == CardFaction.Red) ? RedFactionStatisticData : BlueFactionStatisticData;
            foreach (HeroBattleData data in listData)
            {
                if (data.pcID == pcID)
                    return data;
            }
            return null;
        }
        void HandleSkillControllerIssueSkill(GameObject caster, List<GameObject> targets, SkillModel skillModel)
        {
            // Casts aimed at an enemy wall or the caster's own wall are not counted as skill
            // issues.
            if ((skillModel.skillBase.TargetType != TargetType.WallOfEnemy) && (skillModel.skillBase.TargetType != TargetType.WallOfSelf))
            {
                BattleCardModel cardModel = caster.GetComponent<BattleCardModel>();
                HeroBattleData casterData = GetDataByHeroPcid(cardModel.Faction, cardModel.PcId);
                casterData.skillIssueTimes++;
            }
        }

        void HandleBattleFieldCotrollerBattleStop(bool result, List<GameObject> armies, LevelModel level, bool siegeEnabel)
        {
            // The duration is truncated to whole units, so 83.7 is stored as 83. Every army in the
            // stop list gets this value, which overwrites any death time set earlier by
            // HandleCardControllerArmyDead for the same record.
            float timePassed = BattleFieldController.DurationTime;

            foreach (GameObject obj in armies)
            {
                BattleCardModel cardModel = obj.GetComponent<BattleCardModel>();
                HeroBattleData data = GetDataByHeroPcid(cardModel.Faction, cardModel.PcId);
                data.timeToLive = (int)timePassed;
            }
        }

        void HandleBattleFieldCotrollerBattleStart()
        {
        }

        void HandleBattleFieldCotrollerCreateArmies(List<GameObject> armies)
        {
            foreach (GameObject obj in armies)
            {
                BattleCardModel cardModel = obj.GetComponent<BattleCardModel>();

                // These are two independent checks, so an army whose faction is neither Red nor
                // Blue gets no record, and lookups for it return null.
                if (cardModel.Faction == CardFaction.Red)
                {
                    HeroBattleData newAttackerDataItem = new HeroBattleData(cardModel, cardModel.PcId);
                    RedFactionStatisticData.Add(newAttackerDataItem);
                }
                if (cardModel.Faction == CardFaction.Blue)
                {
                    HeroBattleData newAttackerDataItem = new HeroBattleData(cardModel, cardModel.PcId);
                    BlueFactionStatisticData.Add(newAttackerDataItem);
                }
            }
        }

        /// <summary>
        /// Adds the healed amount to repLife and always returns 0 to the event.
        /// </summary>
        int HandleCardControllerArmyRecover(GameObject target, int healthPoint)
        {
            BattleCardModel ownerModel = target.GetComponent<BattleCardModel>();
            HeroBattleData data = GetDataByHeroPcid(ownerModel.Faction, ownerModel.PcId);
            data.repLife += healthPoint;
            return 0;
        }
        void HandleCardControllerArmyDead(GameObject victim, GameObject attacker)
        {
            BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
            HeroBattleData victimData = GetDataByHeroPcid(victimModel.Faction, victimModel.PcId);
            if (victimData == null)
                return;

            // Recorded before the attacker checks, so the victim's survival time is set even for a
            // self-kill or for an attacker without a BattleCardModel.
            victimData.timeToLive = (int)BattleFieldController.DurationTime;

            BattleCardModel attackerModel = attacker.GetComponent<BattleCardModel>();
            if (attackerModel == null)
                return;
            // A card that kills itself gets no kill credit.
            if (victim == attacker)
                return;

            // 击杀数
            HeroBattleData data = GetDataByHeroPcid(attackerModel.Faction, attackerModel.PcId);
            data.killTimes++;
        }
        void HandleCardControllerArmyDamage(GameObject victim, GameObject attacker, int damage, DamageType type)
        {
            // 伤害承受
            BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
            HeroBattleData victimData = GetDataByHeroPcid(victimModel.Faction, victimModel.PcId);
            if (victimData == null)
            {
                Debug.LogError("err! victimData==null! 统计数据已经清除？");
                return;
            }
            // Counted for the victim whatever the attacker is. Damage from a source without a
            // BattleCardModel therefore shows up here but in no attack total.
            victimData.damaged += damage;

            BattleCardModel attackerModel = attacker.GetComponent<BattleCardModel>();
            if (attackerModel == null)
                return;

            // 伤害输出
            HeroBattleData data = GetDataByHeroPcid(attackerModel.Faction, attackerModel.PcId);
            // Normal and CritHit damage adds to baseAttack, while SkillAffect, BeatBack and
            // RealSkillDamage add to skillAttack. Any other type counts only as damage taken. For
            // example, a 120-point crit adds 120 to the victim's damaged and 120 to the attacker's
            // baseAttack.
            switch (type)
            {
                case DamageType.Normal:
                case DamageType.CritHit:
                    data.baseAttack += damage;
                    break;
                case DamageType.SkillAffect:
                case DamageType.BeatBack:
                case DamageType.RealSkillDamage:
                    data.skillAttack += damage;
                    break;
                default:
                    break;
            }
        }
    }
}
