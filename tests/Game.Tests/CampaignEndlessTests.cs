using System;
using System.Collections.Generic;
using System.IO;
using BattleLogic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static Play;

// The campaign's battles and the endless modes as a player goes through them from the home screen:
// a won level's awards and exp reach the player, the level-up layer shows the new level and the
// level's first-clear awards follow; an elite level's win is kept apart from the normal level; a
// copy is fought; the endless defence's cards are set, its waves fought, the result counted and
// today's rank shown; a gate of the old endless mode is passed and ranked. Then the servers' rules
// these rest on: a battle refused without provisions, battles or the player's endless mode, first-
// clear awards given once, an elite level's sweep counted as elite, and the defence's resets,
// revives and continues paid and counted.
public class CampaignEndlessTests
{
    static GameObject Panel { get { return ObjectManage.GetBaseObject("Panel"); } }

    // A dialog or screen shown anywhere (battle maps have their own UI root).
    static T Shown<T>() where T : Object
    {
        T[] all = Object.FindObjectsOfType<T>();
        return all.Length > 0 ? all[0] : null;
    }

    // The client sends one request at a time: waits until the last reply has been handled.
    static void Settle()
    {
        Assert.True(Play.Frames(() => DataHelper.netState == DataHelper.NetState.Idle));
        for (int i = 0; i < 5; i++) EngineLoop.Frame(0.1f);
    }

    // Home's campaign button: the chapter map with its two chapters.
    static ChapterController OpenCampaign()
    {
        Find<HomeScene>().SendMessage("OnClickBtnZhengzhan", Find<HomeScene>().gameObject);
        ChapterController map = null;
        Assert.True(Play.Frames(() => (map = Find<ChapterController>()) != null && Panel.GetComponentsInChildren<ChapterModelController>().Length == 2));
        Settle();
        return map;
    }

    // A level of chapter 1 fought from its info dialog.
    static FinallyDialogCtrl FightLevel(int levelId, string name)
    {
        ChapterModelController chapter = Array.Find(Panel.GetComponentsInChildren<ChapterModelController>(), c => c.Battle.Id == 1);
        UICamera.Notify(chapter.btnOnClick, "OnClick", null);
        LevelModelController level = null;
        Assert.True(Play.Frames(() => (level = Array.Find(Panel.GetComponentsInChildren<LevelModelController>(), l => l.Level.Id == levelId)) != null));
        UICamera.Notify(level.btnImageButton, "OnClick", null);
        return FightFromInfo(name);
    }

    static FinallyDialogCtrl FightFromInfo(string name)
    {
        CityInfoDialogCtrl info = null;
        Assert.True(Play.Frames(() => (info = Find<CityInfoDialogCtrl>()) != null && Array.Exists(info.GetComponentsInChildren<UILabel>(), l => l.text == name)));
        Settle();
        info.SendMessage("OnClickBattle");
        return Fight();
    }

    // On the battle map the player reads the level's plot lines, finishes the formation (each
    // wave's, in endless mode) and the fight runs to the result dialog.
    static FinallyDialogCtrl Fight()
    {
        Assert.True(Play.Frames(() => BattleFieldController.inst != null));
        for (int i = 0; i < 6000 && Shown<FinallyDialogCtrl>() == null; i++)
        {
            StoryBattleDialogCtrl plot = Shown<StoryBattleDialogCtrl>();
            if (plot != null) plot.SendMessage("OnClickContinue");
            BattleFieldController field = BattleFieldController.inst;
            FormationUICtrl form = Shown<FormationUICtrl>();
            if (form != null && field != null && !field.IsFighting && !BattleFieldController.IsBattleCompleted
                && field.Manager != null && field.Manager.GetSumMaxHealthByFaction(CardFaction.Red) > 0) form.OnClickFinishForm();
            EngineLoop.Frame(0.1f);
        }
        FinallyDialogCtrl result = null;
        Assert.True(Play.Frames(() => (result = Shown<FinallyDialogCtrl>()) != null));
        Settle();
        return result;
    }

    static void Close(Component dialog)
    {
        dialog.GetComponentInParent<CommonDialogFrameCtrl>().OnClickClose();
    }

    // The result's continue: a level-up layer and extra awards, if they show, are closed, up to the
    // battle's statistics; the extra awards' description.
    static string ContinueToStatistics(FinallyDialogCtrl result)
    {
        result.SendMessage("OnClickBtnGoOn");
        string extraDesc = null;
        Assert.True(Play.Frames(() =>
        {
            LevelUpDisplay levelUp = Shown<LevelUpDisplay>();
            AwardDialogCtrl extra = Shown<AwardDialogCtrl>();
            if (levelUp != null) Close(levelUp);
            if (extra != null)
            {
                extraDesc = extra.descLabel.text;
                Close(extra);
            }
            return BattleAccountViewCtrl.instance != null;
        }));
        return extraDesc;
    }

    // The player's cards at level 20 and the player at level 31 (endless opens at 18; its cards
    // need level 20), the client's cards loaded again as at log-in.
    static void StrongerPlayer(Play play, string endlessMode)
    {
        play.ChangePlayer(p =>
        {
            p["lv"] = 31L;
            string[] sparam = p["sparam"].ToString().Split('#');
            sparam[13] = endlessMode;
            p["sparam"] = string.Join("#", sparam);
            List<object> cards = (List<object>)p["cards"];
            for (int i = 0; i < cards.Count; i++)
            {
                string[] card = cards[i].ToString().Split(',');
                card[2] = "20";
                cards[i] = string.Join(",", card);
            }
        });
        bool loaded = false;
        CardSystem.GetInstance().UpdateCardSystem(() => loaded = true);
        Assert.True(Play.Frames(() => loaded));
    }

    // Home's endless button of the player's mode, shown once the player's state has come.
    static void OpenEndless(string endlessMode)
    {
        HomeScene home = Find<HomeScene>();
        GameObject shown = endlessMode == "1" ? home.oldendlessGo : home.newendlessGo;
        Assert.True(Play.Frames(() => shown.activeSelf));
        UICamera.Notify(endlessMode == "1" ? home.btnEndLess : home.btnEndLessNew, "OnClick", null);
    }

    // A request as the client's screens send it; the reply.
    static Dictionary<string, object> Send(ushort main, ushort sub, Dictionary<string, object> body)
    {
        Dictionary<string, object> reply = null;
        bool done = false;
        DataHelper.GetInstance().SendDataAsync(main, sub, body, false, (m, s, rst) => { reply = rst; done = true; });
        Assert.True(Play.Frames(() => done));
        Settle();
        return reply;
    }

    static Dictionary<string, object> Common(CommonReqType type, string param)
    {
        Dictionary<string, object> reply = null;
        bool done = false;
        DataHelper.GetInstance().RequestCommon(type, false, param, (m, s, rst) => { reply = rst; done = true; });
        Assert.True(Play.Frames(() => done));
        Settle();
        return reply;
    }

    // 4,491 as the loading screen sends it before a level's battle.
    static int BeginBattle(int levelId, int type, int envirType, int provisions)
    {
        Dictionary<string, object> body = new Dictionary<string, object> { { "level_id", levelId }, { "envir_type", envirType }, { "type_battle", type },
            { "liangcao_expend", provisions }, { "cur_envir_id", envirType }, { "chapter_id", 1 } };
        return Convert.ToInt32(Send(4, 491, body)["result_out"]);
    }

    // 4,410 as the result dialog sends it after a level's win.
    static Dictionary<string, object> LevelWon(int levelId)
    {
        Dictionary<string, object> body = new Dictionary<string, object> { { "level_id", levelId }, { "type_battle", 1 }, { "liangcao_expend", 6 },
            { "explore_id", 0 }, { "is_victory", 1 }, { "cur_envir_id", 1 }, { "form_string", "todo" }, { "enemy_player_id", 0 }, { "revenge_id", 0 },
            { "campAdditionId", "" }, { "star", 3 }, { "chapter_id", 1 }, { "sDatas", "" } };
        return Send(4, 410, body);
    }

    static Dictionary<string, object> Endless(Play play)
    {
        return (Dictionary<string, object>)play.Stored()["endless"];
    }

    [Fact]
    public void WonLevelGivesItsAwardsAndExpAndTheLevelUpLayerShowsTheNewLevel()
    {
        using (Play play = Play.AtHome())
        {
            EngineLoop.LoadScene = FirstScene.Load;
            // 27590 of the 27600 exp that level 24 needs: the level's 10 exp level the player up. (At
            // level 1 the new player's guide leads the way; no system opens at 24.)
            play.ChangePlayer(p =>
            {
                p["lv"] = 23L;
                p["exp"] = 27590L;
            });
            OpenCampaign();
            FinallyDialogCtrl result = FightLevel(1001, "Zhuo County");
            Assert.True(BattleFieldController.IsRedVictory);
            Assert.True(result.goWin.activeSelf);

            result.SendMessage("OnClickBtnGoOn");
            LevelUpDisplay levelUp = null;
            Assert.True(Play.Frames(() => (levelUp = Shown<LevelUpDisplay>()) != null));
            Assert.Equal("23", levelUp.oldLv.text);
            Assert.Equal("24", levelUp.newLv.text);
            Assert.Equal("City HP: 3200", levelUp.oldBlood.text);
            Assert.Equal("City attack: 320", levelUp.oldAtack.text);
            Close(levelUp);
            // The level's first clear gives its extra awards once.
            AwardDialogCtrl extra = null;
            Assert.True(Play.Frames(() => (extra = Shown<AwardDialogCtrl>()) != null));
            Assert.Equal("Zhuo County taken for the first time", extra.descLabel.text);
            Close(extra);
            Assert.True(Play.Frames(() => BattleAccountViewCtrl.instance != null));
            Assert.Equal(24, RoleData.Own().Lv);
            Assert.Equal(0, RoleData.Own().Exp);

            Dictionary<string, object> player = play.Stored();
            Assert.Equal(24L, player["lv"]);
            Assert.Equal(0L, player["exp"]);
            Assert.Equal(10200L, player["tongqian"]);
            Assert.Equal(20L, player["soul"]);
            Assert.Equal(54L, player["liangcao"]);
            List<object> state = (List<object>)((Dictionary<string, object>)player["fight_states"])["1001"];
            Assert.Equal(1L, state[1]);
            Assert.Equal(1L, state[5]);
        }
    }

    [Fact]
    public void EliteLevelWinIsKeptAsEliteApartFromTheNormalLevel()
    {
        using (Play play = Play.AtHome())
        {
            EngineLoop.LoadScene = FirstScene.Load;
            // Elite levels open at level 12 (t_lv_open 9), where their guide shows.
            play.ChangePlayer(p => p["lv"] = 13L);
            try
            {
                ChapterController map = OpenCampaign();
                UICamera.Notify(map.btnElite, "OnClick", null);
                Assert.True(Play.Frames(() => LevelModel.EnvirType == 2 && Panel.GetComponentsInChildren<ChapterModelController>().Length == 2));
                Settle();
                Assert.Equal("Zhuo County's elite rebels beaten for the first time", ContinueToStatistics(FightLevel(1001, "Zhuo County")));

                Dictionary<string, object> states = (Dictionary<string, object>)play.Stored()["fight_states"];
                Assert.False(states.ContainsKey("1001"));
                List<object> elite = (List<object>)states["1001_2"];
                Assert.Equal(2L, elite[1]);
                Assert.Equal(1L, elite[5]);

                // Back on the map the level is passed in elite mode only.
                BattleAccountViewCtrl.instance.SendMessage("OnClickReturn");
                Assert.True(Play.Frames(() => (map = Find<ChapterController>()) != null && LevelStateModel.AllLevelStateOfBattleJy != null
                    && LevelStateModel.AllLevelStateOfBattleJy.Exists(s => s.Id == 1001 && s.IsPass)));
                Assert.Empty(LevelStateModel.AllLevelesStateOfBattlePt);
            }
            finally
            {
                // The mode is kept for every account of the device: the next player starts normal.
                Cookie.Set("BattleEnvirType", "pt");
            }
        }
    }

    [Fact]
    public void CopyIsFoughtAndCountedAgainstTheDayIsCopies()
    {
        using (Play play = Play.AtHome())
        {
            EngineLoop.LoadScene = FirstScene.Load;
            // Copies open at level 14 (t_lv_open 17).
            play.ChangePlayer(p => p["lv"] = 21L);
            ChapterController map = OpenCampaign();
            UICamera.Notify(map.btnFuben, "OnClick", null);
            CopyChapterModelController copy = null;
            Assert.True(Play.Frames(() => (copy = Find<CopyChapterModelController>()) != null && copy.Copy != null && !copy.Copy.IsLocked));
            // The copy mode hides the normal and elite bar, not the map.
            Assert.False(map.btnElite.activeInHierarchy);
            Assert.True(map.gameObject.activeInHierarchy);
            Settle();
            UICamera.Notify(copy.btnOnClick, "OnClick", null);
            CopyModelController[] levels = null;
            Assert.True(Play.Frames(() => (levels = Panel.GetComponentsInChildren<CopyModelController>()).Length == 3));
            Assert.Equal(5, levels[0].Copy.CopyBattleMaxNum);
            UICamera.Notify(Array.Find(levels, l => l.Copy.Id == 5001).btnImageButton, "OnClick", null);
            FinallyDialogCtrl result = FightFromInfo("Bandit Camp");
            Assert.True(BattleFieldController.IsRedVictory);

            Dictionary<string, object> player = play.Stored();
            List<object> state = (List<object>)((Dictionary<string, object>)player["fight_states"])["copy_5001"];
            Assert.Equal(6L, state[8]);
            Assert.Equal(1L, state[5]);
            Assert.Equal(1L, player["copy_num"]);
            // The first clear's debris.
            Assert.Equal(12L, ((Dictionary<string, object>)((Dictionary<string, object>)player["debris"])["101"])["debris_num"]);
            Assert.Equal("The bandit camp cleared for the first time", ContinueToStatistics(result));
            Assert.Equal(1, RoleData.Own().CopyNum);
        }
    }

    [Fact]
    public void EndlessDefenceCardsSetWavesFoughtResultCountedAndTodaysRankShown()
    {
        using (Play play = Play.AtHome())
        {
            EngineLoop.LoadScene = FirstScene.Load;
            StrongerPlayer(play, "2");
            // Another player, whose defence group is the first wave.
            Dictionary<string, object> rival = (Dictionary<string, object>)GameServer.JsonText.Read(
                File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "server", "player_new.json")));
            rival["player_id"] = 20001L;
            rival["nick_name"] = "Rival";
            play.Server.Store.SavePlayer(20001, rival);
            OpenEndless("2");
            defenseController defence = null;
            Assert.True(Play.Frames(() => (defence = Find<defenseController>()) != null));
            Settle();
            Assert.True(EndLessSetCardPanelCtrl.isFirst);
            defence.SendMessage("OnClkBeginDefenseBtn");

            // The set-cards screen: five places at level 30, filled with the player's cards at one go.
            EndLessSetCardPanelCtrl setCards = null;
            Assert.True(Play.Frames(() => (setCards = Find<EndLessSetCardPanelCtrl>()) != null && setCards.ownCardSlotNum == 5));
            Settle();
            setCards.endLessSetCardInfoAndBtnCtrl.SendMessage("OnClkOneKeyGoBattle");
            Assert.Equal(3, setCards.canZhanListCtrl.canZhanCardDatalist.Count);
            setCards.endLessSetCardInfoAndBtnCtrl.SendMessage("OnClkGoBattle");

            // The rival's group and the three waves are fought one after the other on the endless map.
            Assert.True(Play.Frames(() => LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe
                && BattleFieldController.inst != null));
            Assert.Equal("1.Rival", LevelModel.CurrentLevel.Name);
            FinallyDialogCtrl result = Fight();
            Assert.True(FinallyDialogCtrl._isVictory);
            Assert.Equal(5, LevelModel.CurrentLevel.endlessNewData.curGroupNum);
            Assert.True(result.EndLessNewPanel.gameObject.activeSelf);

            Dictionary<string, object> endless = (Dictionary<string, object>)play.Stored()["endless"];
            Assert.Equal(4L, endless["defensed"]);
            Assert.Equal(4L, endless["best"]);
            Assert.Equal(7L, endless["killed"]);
            Assert.Equal(1L, endless["state"]);
            Assert.Equal(new List<object> { 3L, 1L, 2L }, (List<object>)play.Stored()["jggroup"]);
            // Four waves' copper and violet soul, and the cleared run's gold.
            Assert.Equal(10400L, play.Stored()["tongqian"]);
            Assert.Equal(8L, play.Stored()["violesoul"]);
            Assert.Equal(105L, play.Stored()["daobi"]);

            // Back to the set-cards screen and the endless map: today's rank lists the player.
            result.EndLessNewPanel.SendMessage("OnClkReturn");
            Assert.True(Play.Frames(() => (setCards = Find<EndLessSetCardPanelCtrl>()) != null));
            Settle();
            Assert.Equal(3, setCards.canZhanListCtrl.canZhanCardDatalist.Count);

            // The group's first card (pc 3) no longer owned: the screen opened again keeps the others.
            play.ChangePlayer(p => ((List<object>)p["cards"]).RemoveAll(c => c.ToString().StartsWith("3,")));
            bool loaded = false;
            CardSystem.GetInstance().UpdateCardSystem(() => loaded = true);
            Assert.True(Play.Frames(() => loaded));
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => (defence = Find<defenseController>()) != null));
            Settle();
            defence.SendMessage("OnClkBeginDefenseBtn");
            Assert.True(Play.Frames(() => (setCards = Find<EndLessSetCardPanelCtrl>()) != null && setCards.ownCardSlotNum == 5));
            Settle();
            Assert.Equal(2, setCards.canZhanListCtrl.canZhanCardDatalist.Count);
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => (defence = Find<defenseController>()) != null));
            Settle();
            defence.SendMessage("OnClkTodayRank");
            todayrankItemCtrl row = null;
            Assert.True(Play.Frames(() => (row = Find<todayrankItemCtrl>()) != null));
            Assert.Equal("1", row.rankValueLable.text);
            Assert.Equal(RoleData.Own().NickName, row.roleDataName.text);
            // The back key leads to the endless map again.
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => Find<defenseController>() != null && Find<endLessNewTodayRankCtrl>() == null));
        }
    }

    [Fact]
    public void EndlessGateIsPassedThroughADoorAndRanked()
    {
        using (Play play = Play.AtHome())
        {
            EngineLoop.LoadScene = FirstScene.Load;
            StrongerPlayer(play, "1");
            OpenEndless("1");
            EndLessUICtrl gates = null;
            Assert.True(Play.Frames(() => (gates = Find<EndLessUICtrl>()) != null));
            Settle();
            UICamera.Notify(gates.btnStartChallengeOfJSZ, "OnClick", null);
            EndLessResultUICtrl doors = null;
            Assert.True(Play.Frames(() => (doors = EndLessResultUICtrl.GetInstance()) != null));
            Settle();
            // Each door's label tells the morale it pays (config endless_shiqi_reward1-3 by door).
            EndLessResultUIView view = doors.GetComponent<EndLessResultUIView>();
            Assert.Equal("Morale gained:10", view.simenShiqi.GetComponent<UILabel>().text);
            Assert.Equal("Morale gained:15", view.shangmenShiqi.GetComponent<UILabel>().text);
            UICamera.Notify(doors.btnDoor2, "OnClick", null);
            FinallyDialogCtrl result = Fight();
            Assert.True(BattleFieldController.IsRedVictory);
            // The result lists the copper and the morale.
            Assert.Equal(new[] { "100", "10" }, Array.ConvertAll(result.awardAnchor.GetComponentsInChildren<AwardItemUICtrl>(), a => a.labelNum.text));
            result.SendMessage("OnClickBtnGoOn");
            // The doors of the next gate, with today's morale.
            Assert.True(Play.Frames(() => (doors = EndLessResultUICtrl.GetInstance()) != null && RoleData.Own().endlessLevelCount == 1));
            Assert.Equal("Morale today:10", doors.GetComponent<EndLessResultUIView>().DayShiQi.text);

            Dictionary<string, object> player = play.Stored();
            Assert.Equal(1L, player["endless_count"]);
            Assert.Equal(3L, player["endless_life"]);
            // The second door's morale.
            Assert.Equal(10L, player["shiqi"]);

            // The morale bonus: the first attack bonus (5%) is bought with those 10 morale.
            UICamera.Notify(doors.btnShiQiJC, "OnClick", null);
            MoraleBonusDialogCtrl bonus = null;
            Assert.True(Play.Frames(() => (bonus = Shown<MoraleBonusDialogCtrl>()) != null && UIEventListener.Get(bonus.btnAddForce1).onClick != null));
            // Its view is shown: awards given meanwhile are shown in a dialog.
            Assert.True(NetLoading.needShowAwardsDialog);
            UICamera.Notify(bonus.btnAddForce1, "OnClick", null);
            Settle();
            Assert.Equal(0L, player["shiqi"]);
            Assert.Equal(5L, ((Dictionary<string, object>)player["endless_bonus"])["addForce"]);
            Assert.Contains("5%", doors.GetComponent<EndLessResultUIView>().AddForce.text);
            Close(bonus);

            // Today's rank of the player's level tier lists the gate passed.
            Settle();
            EndLessRankDialogCtrl.Show();
            EndLessRank row = null;
            Assert.True(Play.Frames(() => (row = Shown<EndLessRank>()) != null && row.EndLess != null));
            Assert.Equal(RoleData.Own().NickName, row.EndLess.NickName);
            Assert.Equal(1, row.EndLess.EndLessCount);
            Assert.Equal(1, row.EndLess.Rank);
            // Two tabs tapped quickly, the player's tier then the first: only the first's list (no
            // one has passed a gate there) is shown.
            EndLessRankDialogCtrl.GetInstance().SendMessage("OnClickKunNan", row.gameObject);
            EndLessRankDialogCtrl.GetInstance().SendMessage("OnClickYiBan", row.gameObject);
            Settle();
            Assert.Null(Shown<EndLessRank>());

            // The player's record read on a new day has the day's lives, stage 1 and no morale yet.
            play.ChangePlayer(p => { p["endless_day"] = "2000-01-01"; p["endless_life"] = 0L; });
            Assert.Equal(new[] { 3, 0, 0 }, new[] { RoleData.Own().endlessLife, RoleData.Own().endlessLevelCount, RoleData.Own().shiqiOfNow });
        }
    }

    [Fact]
    public void BattleRefusedWithoutProvisionsBattlesOrTheEndlessModeFirstClearGivenOnceEliteSweptAsElite()
    {
        using (Play play = Play.AtHome())
        {
            play.ChangePlayer(p => p["liangcao"] = 3L);
            Assert.Equal(1001, BeginBattle(1001, 1, 1, 6));
            play.ChangePlayer(p =>
            {
                p["liangcao"] = 60L;
                ((Dictionary<string, object>)p["fight_states"])["1002"] = new List<object> { 1002L, 1L, 0L, 3L, 5L, 1L, 1L, 0L, 1L };
            });
            // Level 1002 was fought its five battles today (config battle_num); its elite mode not yet.
            Assert.Equal(1002, BeginBattle(1002, 1, 1, 6));
            Assert.Equal(0, BeginBattle(1002, 1, 2, 6));
            // The player's endless mode is the defence (sparam 13 "2"): a gate's battle is refused.
            Assert.Equal(1000, BeginBattle(0, 8, 1, 0));
            Assert.Equal(0, BeginBattle(0, 14, 1, 0));

            Assert.Equal(0, BeginBattle(1001, 1, 1, 6));
            Dictionary<string, object> first = LevelWon(1001);
            Assert.Equal(2, AwardSystem.GetAwardsByNetRst(first, "else_awards").Count);
            Assert.Equal(0, BeginBattle(1001, 1, 1, 6));
            Dictionary<string, object> second = LevelWon(1001);
            Assert.Empty(AwardSystem.GetAwardsByNetRst(second, "else_awards"));
            Dictionary<string, object> player = play.Stored();
            // Two wins' provisions and soul, one first clear's copper and gold.
            Assert.Equal(48L, player["liangcao"]);
            Assert.Equal(40L, player["soul"]);
            Assert.Equal(10200L, player["tongqian"]);
            Assert.Equal(105L, player["daobi"]);
            Assert.Equal(2L, ((List<object>)((Dictionary<string, object>)player["fight_states"])["1001"])[4]);

            // A sweep of the elite level (its envir 2) counts against the elite battles.
            play.ChangePlayer(p => ((Dictionary<string, object>)p["fight_states"])["1001_2"] = new List<object> { 1001L, 2L, 0L, 3L, 0L, 1L, 1L, 0L, 1L });
            Assert.Equal("0", Common(CommonReqType.Sweep, "1,1001,2,7,0")["errmsg"].ToString());
            Dictionary<string, object> states = (Dictionary<string, object>)play.Stored()["fight_states"];
            Assert.Equal(1L, ((List<object>)states["1001_2"])[4]);
            Assert.Equal(2L, ((List<object>)states["1001"])[4]);
        }
    }

    [Fact]
    public void EndlessRevivesContinuesAndResetsArePaidAndRefusedWhenNoneAreLeft()
    {
        using (Play play = Play.AtHome())
        {
            Common(CommonReqType.EndLessDefense, string.Empty);
            // The group: card 1 alive, card 2 fallen.
            DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessBattle, "1,500,1,0,1,2,0,2,2,0,");
            Assert.Equal(new List<object> { 1L, 2L }, (List<object>)Common(CommonReqType.EndLessSetCardBegin, "1")["jggroup"]);
            // A revive costs 10 violet soul, which the player lacks; with 15 the card stands again.
            DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessNewFuHuo, "2,1");
            Common(CommonReqType.EndLessDefense, string.Empty);
            Assert.Equal(2L, ((Dictionary<string, object>)((List<object>)Endless(play)["cards"])[1])["card_state"]);
            play.ChangePlayer(p => p["violesoul"] = 15L);
            DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessNewFuHuo, "2,1");
            Common(CommonReqType.EndLessDefense, string.Empty);
            Assert.Equal(0L, ((Dictionary<string, object>)((List<object>)Endless(play)["cards"])[1])["card_state"]);
            Assert.Equal(5L, play.Stored()["violesoul"]);

            // A run that is not lost has nothing to reset.
            Assert.Equal(0, Convert.ToInt32(Common(CommonReqType.EndLessFreeReset, string.Empty)["result_out"]));
            string lost = "3,0,0,1,0,1,0,1,0,1,2,0,2,0,0,";
            Assert.Equal(0, Convert.ToInt32(Common(CommonReqType.EndLessBattleOk, string.Empty)["result_out"]));
            Common(CommonReqType.EndLessBattleOverFinally, lost + "!");
            Assert.Equal(3L, Endless(play)["state"]);
            // A lost run does not begin its waves again until it is fought on or reset.
            Assert.Equal(1001, Convert.ToInt32(Common(CommonReqType.EndLessBattleOk, string.Empty)["result_out"]));

            // Fighting on costs 20 gold, once a run.
            play.ChangePlayer(p => p["daobi"] = 10L);
            Assert.Equal(1, Convert.ToInt32(Common(CommonReqType.EndLessNewReset, string.Empty)["result_out"]));
            play.ChangePlayer(p => p["daobi"] = 100L);
            Dictionary<string, object> again = Common(CommonReqType.EndLessNewReset, string.Empty);
            Assert.Equal(0, Convert.ToInt32(again["result_out"]));
            Assert.Equal(2, ((Dictionary<string, object>)again["jggroup"]).Count);
            Assert.Equal(80L, play.Stored()["daobi"]);
            Assert.Equal(1L, Endless(play)["state"]);
            Common(CommonReqType.EndLessBattleOverFinally, lost + "!");
            Assert.Equal(1001, Convert.ToInt32(Common(CommonReqType.EndLessNewReset, string.Empty)["result_out"]));

            // One free reset a day, then resets bought for 50 gold while any are left.
            Assert.Equal(1, Convert.ToInt32(Common(CommonReqType.EndLessFreeReset, string.Empty)["result_out"]));
            Assert.Equal(0L, Endless(play)["state"]);
            Common(CommonReqType.EndLessBattleOk, string.Empty);
            Common(CommonReqType.EndLessBattleOverFinally, lost + "!");
            Assert.Equal(0, Convert.ToInt32(Common(CommonReqType.EndLessFreeReset, string.Empty)["result_out"]));
            play.ChangePlayer(p => p["daobi"] = 40L);
            Assert.Equal(1, Convert.ToInt32(Common(CommonReqType.EndLessNewResetBuyYuanBao, string.Empty)["result_out"]));
            play.ChangePlayer(p => p["daobi"] = 200L);
            Dictionary<string, object> bought = Common(CommonReqType.EndLessNewResetBuyYuanBao, string.Empty);
            Assert.Equal(0, Convert.ToInt32(bought["result_out"]));
            Assert.Equal(1, Convert.ToInt32(((Dictionary<string, object>)bought["battleinfo"])["vip_count"]));
            Assert.Equal(150L, play.Stored()["daobi"]);
            for (int i = 0; i < 2; i++)
            {
                Common(CommonReqType.EndLessBattleOk, string.Empty);
                Common(CommonReqType.EndLessBattleOverFinally, lost + "!");
                Common(CommonReqType.EndLessNewResetBuyYuanBao, string.Empty);
            }
            Assert.Equal(1001, Convert.ToInt32(Common(CommonReqType.EndLessNewResetBuyYuanBao, string.Empty)["result_out"]));
            Assert.Equal(100L, play.Stored()["daobi"]);
        }
    }
}
