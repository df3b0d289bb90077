/*
 * Checks whether a battle may start and then sets it up, or starts a replay. The one- and
 * two-argument EnterBattle overloads first set LevelModel.CurrentLevel, because battleTerm reads
 * its limits from that static. They then call the full overload, which checks that a card deck
 * exists, clears the level's last battle, builds the monster and NPC card lists for campaign
 * levels and shows the loading dialog. The ReplayBattle overloads store a record in the shared
 * static ReplayBattleRecords, make its level current, mark it as a replay and show the replay
 * loading dialog.
 */
#region

using UnityEngine;
using BattleLogic;

#endregion

public class EnterBattleHelper
{
    /// <summary>
    /// Written by both ReplayBattle overloads. It holds the scene name and the level model for the
    /// replay that is starting.
    /// </summary>
    public static BattleRecord ReplayBattleRecords;
        
    // 是否无卡组
    private static bool isNoCardList()
    {
        var mgr = CardSystem.GetInstance();
        var list = mgr.CurrentCardList;
        var count = 0;
        // The loop stops at the first non-null slot, so count ends as 0 or 1. An empty array, or
        // one whose slots are all null, shows the alert and returns true.
        for (var i = 0; i < list.cm.Length; i++)
        {
            if (list.cm[i] != null)
            {
                count ++;
                break;
            }
        }
        if (count <= 0)
        {
            AlertManager.ShowMini(Strings.@_(Strings.NoCardIntoBattle));
            return true;
        }
        return false;
    }

    /// <summary>
    ///     是否无卡组
    /// </summary>
    /// <returns></returns>
    public static bool isNoCardList_P()
    {
        return isNoCardList();
    }

    /// <summary>
    ///     进入战斗条件判断
    /// </summary>
    public static bool battleTerm()
    {
        //副本上限判断
        if (ChapterController.typeOfModel == ReelChapterModel.ModelType.copy)
        {
            var copyMaxNum = LevelModel.CurrentLevel.CopyBattleMaxNum;
            // Remaining runs are max plus refreshes minus runs already fought. For example, max 5,
            // refresh 1 and fought 6 gives 0, so entry is refused.
            var copyCanBattleNum = copyMaxNum + LevelModel.CurrentLevel.CopyRefreshNum -
                                   LevelModel.CurrentLevel.CopyBattleNum;
            if (copyCanBattleNum <= 0)
            {
                AlertManager.ShowMini(Strings.@_(Strings.CopyNumBeyond));
                return false;
            }
        }

        if (ChapterController.typeOfModel == ReelChapterModel.ModelType.chapter)
        {
            //关卡上限判断
            if (LevelModel.CurrentLevel.LevelState != null)
            {
                int maxMum;
                // IsMax picks the boss config key instead of the normal one. int.Parse throws if
                // the config value is not numeric.
                if (LevelModel.CurrentLevel.IsMax)
                {
                    maxMum = int.Parse(ConfigSystem.GetInstance().GetParamByKey("bossBattleCount").ToString());
                }
                else
                {
                    maxMum = int.Parse(ConfigSystem.GetInstance().GetParamByKey("battle_num").ToString());
                }
                var curNum = LevelModel.CurrentLevel.LevelState.BattleNum;
                if (curNum >= maxMum)
                {
                    var tip = Strings.@_(Strings.BattleNumBeyond).Replace("#", LevelModel.CurrentLevel.Name);
                    AlertManager.ShowMini(tip);
                    return false;
                }
            }
            //血倍
            if (UIHelper.isNeedHangUpIngAndHandle())
            {
                return false;
            }
            //粮草不够
            if (RoleData.Own().Liangcao < LevelModel.CurrentLevel.LiangcaoBattle)
            {
                // The modal's confirm action opens the shortcut purchase for the resource. The
                // method returns false at once and does not wait for the purchase.
                AlertManager.ShowModal(
                    Strings.@_(Strings.LiangCaoLessTip),
                    delegate
                    {
                        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao);
                    });
                return false;
            }
        }
        return true;
    }

    /// <summary>
    ///     开战
    /// </summary>
    public static void EnterBattle(LevelModel level, LevelModel level_old)
    {
        // Must be set before battleTerm, which reads CurrentLevel. A refused check restores
        // level_old below.
        LevelModel.CurrentLevel = level;
        if (battleTerm())
        {
            EnterBattle(level, true, true);
        }
        else
        {
            LevelModel.CurrentLevel = level_old;
        }
    }

    /// <summary>
    ///     开战
    /// </summary>
    public static void EnterBattle(LevelModel level)
    {
        // This overload has no restore step, so a refused check leaves level as the current level.
        LevelModel.CurrentLevel = level;
        if (battleTerm())
        {
            EnterBattle(level, true, true);
        }
    }

    /// <summary>
    ///     开战
    /// </summary>
    /// <param name="level"></param>
    /// <param name="isZhengzhan"></param>
    /// <param name="checkNoGroupCard"></param>
    public static void EnterBattle(LevelModel level, bool isZhengzhan, bool checkNoGroupCard = true, bool isReplayMode = false)
    {
        //无卡组
        if (checkNoGroupCard && isNoCardList())
        {
            return;
        }
        // Runs only after the deck check passes; with no deck the level's last battle is kept.
        level.ClearLastBattle();
        LevelModel.CurrentLevel = level;
        if (isZhengzhan)
        {

            var configId = level.BattleEnv.Id;

            // This initial value is overwritten in both branches: copy mode uses the copy monster
            // table and every other mode uses the campaign one.
            var type = EnumMonsterDic.EnumMonsterZhengzhan;
            if (ChapterController.typeOfModel == ReelChapterModel.ModelType.copy)
            {
                type = EnumMonsterDic.EnumMonsterCopy;
            }
            else
            {
                type = EnumMonsterDic.EnumMonsterZhengzhan;
            }
            // The same card list is split in two by the NPC flag: false gives the non-NPC monsters
            // and true gives the NPCs.
            var allCards = CardModel.CreateMonsterCards(configId, type);
            level.BattleEnv.allEnvironmentCard = allCards;
            level.BattleEnv.lstEnvironmentCard = CardSystem.GetMonstersWithNPC(allCards, false);
            level.BattleEnv.lstEnvironmentNpcs = CardSystem.GetMonstersWithNPC(allCards, true);
            Debug.Log("npc count:" + level.BattleEnv.lstEnvironmentNpcs.Count);      
        }
        LoadingDialog.Show();
    }

    /// <summary>
    /// A null record string is read from the "battelRecords" cookie key.
    /// </summary>
    public static void ReplayBattle(string sceneName, string battleRecord = null)
    {
        if (battleRecord == null)
        {
            battleRecord = Cookie.Get("battelRecords", false);
        }
        ReplayBattleRecords = BattleRecord.ParseBattleRecord(battleRecord);
        // Records which scene launched the replay.
        ReplayBattleRecords.FromSceneName = sceneName;
        LevelModel.CurrentLevel = ReplayBattleRecords.ReplayLevelModel;
        LevelModel.CurrentLevel.battleType = LevelModel.BattleType.Replay;
        LoadingDialog.ShowReplay();
    }

    /// <summary>
    /// Same steps as the string overload, but it takes an already parsed record.
    /// </summary>
    public static void ReplayBattle(string sceneName, BattleRecord record)
    {
        ReplayBattleRecords = record;
        ReplayBattleRecords.FromSceneName = sceneName;
        LevelModel.CurrentLevel = ReplayBattleRecords.ReplayLevelModel;
        LevelModel.CurrentLevel.battleType = LevelModel.BattleType.Replay;
        LoadingDialog.ShowReplay();
    }

    public static void testPrintBattleData()
    {
        var lvl = LevelModel.CurrentLevel;
    }
}
