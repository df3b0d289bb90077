using System;
using System.Collections.Generic;
using System.Linq;
using BattleLogic;
using UnityEngine;
using Xunit;
using static Play;

// The mail and guide job as a player goes through it: the mail box (the welcome mail read, its awards taken
// once, deleted), the new-player guide from the home screen into the first battle with its plot,
// a daily task chest and home's task red point, a rename the server keeps, and a spar with a
// ranked player.
public class MailGuideTests
{
    [Fact]
    public void WelcomeMailIsReadItsAwardsTakenOnceAndItIsDeleted()
    {
        using (Play play = Play.AtHome())
        {
            // The new player's welcome mail is unread: the mail button has a red point.
            HomeScene home = Find<HomeScene>();
            Assert.True(Play.Frames(() => home.totalEmailAnchor.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
            UICamera.Notify(home.btnMail, "OnClick", null);
            MailItemCtrl item = null;
            Assert.True(Play.Frames(() => (item = Find<MailItemCtrl>()) != null));
            Assert.Equal("Welcome, my lord", item.title.text);
            Assert.True(item.unreadSymbol.activeSelf);

            // Opened: its text and its two awards; the server counts no unread mail any more.
            MailBoxCtrl box = Find<MailBoxCtrl>();
            item.SendMessage("OnClickItem");
            Assert.True(Play.Frames(() => box.mailContent.activeSelf && box.btnGet.activeSelf));
            Assert.StartsWith("The land is in turmoil", box.mailText.text);
            Assert.Equal(2, box.awardsAnchor.GetComponentsInChildren<AwardItemUICtrl>().Length);
            Assert.Equal(0L, play.Stored()["new_email_number"]);

            // Its awards are taken once: a second take gives nothing.
            int copper = RoleData.Own().Tongqian;
            box.SendMessage("OnClickGet");
            Assert.True(Play.Frames(() => RoleData.Own().Tongqian == copper + 5000 && !box.btnGet.activeSelf));
            Assert.Equal(copper + 5000L, play.Stored()["tongqian"]);
            box.SendMessage("OnClickGet");
            Assert.True(Play.Frames(() => AlertMini(Strings._(Strings.EmailResourceError))));
            Assert.Equal(copper + 5000, RoleData.Own().Tongqian);
            Assert.Equal(copper + 5000L, play.Stored()["tongqian"]);

            // Deleted, it is gone from the box and from the server.
            box.SendMessage("OnClickDelete");
            Assert.True(Play.Frames(() => Find<MailItemCtrl>() == null && !box.mailContent.activeSelf));
            Assert.Empty((Dictionary<string, object>)play.Stored()["mails"]);
        }
    }

    [Fact]
    public void GuideLeadsANewPlayerFromHomeIntoTheFirstBattleAfterItsPlot()
    {
        using (Play play = new Play())
        {
            string account = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            play.Register(account, "secret1");
            play.LogInAndCreateRole(account, "secret1", "Hero" + account.Substring(1, 6));

            // Home: the guide points at the campaign button.
            HomeScene home = Find<HomeScene>();
            StoryGuideDialogCtrl guide = null;
            Assert.True(Play.Frames(() => (guide = StoryGuideDialogCtrl.GetExistInstance()) != null && guide.guideContent.activeSelf));
            Assert.Equal(1, guide.guideId);
            Assert.Equal(Strings._(Strings.GuideFirstLevelStep1), guide.talkContent.text);
            Assert.Equal(1, guide.btnClickAnchor.transform.childCount);

            // The tapped button is the guided one: the guide goes on to the chapter, the level and
            // its battle button, each on the screen it opens.
            UICamera.Notify(home.btnZhengzhan, "OnClick", null);
            Assert.True(Play.Frames(() => guide.indexGuide == 1 && guide.talkContent.text == Strings._(Strings.GuideFirstLevelStep2) && guide.guideContent.activeSelf));
            UICamera.Notify(GameObject.Find("Chapter_0001"), "OnClick", null);
            LevelController levels = null;
            Assert.True(Play.Frames(() => guide.indexGuide == 2 && guide.talkContent.text == Strings._(Strings.GuideFirstLevelStep3)
                && (levels = Find<LevelController>()) != null));
            UICamera.Notify(levels.LstLevelesOb[0], "OnClick", null);
            CityInfoDialogCtrl info = null;
            Assert.True(Play.Frames(() => guide.indexGuide == 3 && guide.talkContent.text == Strings._(Strings.GuideFirstLevelStep4)
                && (info = Find<CityInfoDialogCtrl>()) != null));
            info.SendMessage("OnClickBattle");
            UICamera.Notify(info.btnBattle, "OnClick", null);

            // The first battle: its plot lines first, the rebel's then the player's.
            StoryBattleDialogCtrl story = null;
            Assert.True(Play.Frames(() => (story = UnityEngine.Object.FindObjectsOfType<StoryBattleDialogCtrl>().FirstOrDefault()) != null && story.gameObject.activeSelf));
            Assert.Equal("Who dares march on Zhuo County? The Yellow Heavens rise!", story.storyContent.text);
            Assert.Equal("Rebel", story.cardName_blue.text);
            story.SendMessage("OnClickContinue");
            Assert.Equal("Your rebellion ends here. Forward, men!", story.storyContent.text);
            Assert.Equal(RoleData.Own().NickName, story.cardName_red.text);
            story.SendMessage("OnClickContinue");

            // Then the guide: the general dragged to another place in the formation, then Go.
            Assert.True(Play.Frames(() => (guide = StoryGuideDialogCtrl.GetExistInstance()) != null && guide.guideId == 20 && guide.dragGuide.activeSelf));
            BattleFieldController field = BattleFieldController.inst;
            GameObject general = field.Manager.RedArmies[0];
            GameObject form = field.GetComponent<FormationGestureDelegate>().GetForm(CardFaction.Red, 0, 0);
            Program.Run("drag " + Nth(general) + " " + Nth(form));
            Assert.True(Play.Frames(() => guide.indexGuide == 1 && guide.talkContent.text == Strings._(Strings.GuideStartBattleStep2)));
            FormationUICtrl formation = field.GetComponentInChildren<FormationUICtrl>();
            formation.SendMessage("OnClickFinishForm");
            Assert.True(Play.Frames(() => StoryGuideDialogCtrl.GetExistInstance() == null));

            // The fight runs to its end (the plot's line after a win read) and the server keeps it.
            Assert.True(Play.Frames(() =>
            {
                StoryBattleDialogCtrl after = UnityEngine.Object.FindObjectsOfType<StoryBattleDialogCtrl>().FirstOrDefault();
                if (after != null) after.SendMessage("OnClickContinue");
                return ((Dictionary<string, object>)play.Stored()["fight_states"]).ContainsKey("1001");
            }));
        }
    }

    [Fact]
    public void GuideLeftForHomeMidStepLeavesTheCamerasTouchableWhenItEnds()
    {
        using (Play play = new Play())
        {
            string account = "p" + Guid.NewGuid().ToString("N").Substring(0, 10);
            play.Register(account, "secret1");
            play.LogInAndCreateRole(account, "secret1", "Hero" + account.Substring(1, 6));
            StoryGuideDialogCtrl guide = null;
            Assert.True(Play.Frames(() => (guide = StoryGuideDialogCtrl.GetExistInstance()) != null && guide.guideContent.activeSelf));
            UICamera.Notify(Find<HomeScene>().btnZhengzhan, "OnClick", null);
            Assert.True(Play.Frames(() => guide.indexGuide == 1 && guide.guideContent.activeSelf));

            // Back home mid-step, home shows the guide anew; once it ends, no camera is left on the guide's layer.
            StoryGuideDialogCtrl old = guide;
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => (guide = StoryGuideDialogCtrl.GetExistInstance()) != null && guide != old && guide.guideContent.activeSelf));
            StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            int guideMask = 1 << LayerMask.NameToLayer("Guide");
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UICamera>(), c => c.eventReceiverMask.value == guideMask);
        }
    }

    // The typed start's name of a live object: "<name>#<n>", the n-th object of its name in tree order.
    static string Nth(GameObject go)
    {
        List<GameObject> all = new List<GameObject>();
        foreach (GameObject root in EngineLoop.Roots)
        {
            all.AddRange(root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).Where(g => g.name == go.name && g.activeInHierarchy));
        }
        return go.name + "#" + (all.IndexOf(go) + 1);
    }

    [Fact]
    public void TaskChestOpensWithTheActivityOfClaimedTasksAndIsClaimed()
    {
        using (Play play = Play.AtHome())
        {
            // Nothing to claim: no red point on home's task button; today signed: the sign-in task
            // is done, and the player's state (2,220) lights it.
            HomeScene home = Find<HomeScene>();
            Assert.True(Play.Frames(() => RoleData.Own().sParamTaskRp == "0"));
            Assert.Empty(home.rpTask.GetComponentsInChildren<RedPointDialogCtrl>());
            bool signed = false;
            DataHelper.GetInstance().RequestCommon(CommonReqType.GetBonusSign, false, "1", (m, s, rst) => signed = true);
            Assert.True(Play.Frames(() => signed));
            DataHelper.GetInstance().UpdatePlayerInfoAsync();
            Assert.True(Play.Frames(() => home.rpTask.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
            UICamera.Notify(Find<HomeScene>().btnTask, "OnClick", null);
            TaskCtrl tasks = null;
            Assert.True(Play.Frames(() => (tasks = Find<TaskCtrl>()) != null && tasks.boxCtrl._dataList.Count == 3));
            TreasureBoxCtr chests = tasks.boxCtrl;
            BoxsCtrl[] boxes = chests.boxs.GetComponentsInChildren<BoxsCtrl>();
            Assert.Equal(3, boxes.Length);
            Assert.Equal(new[] { "10", "30", "50" }, boxes.Select(b => b.boxNeedActiveLable.text));
            // The activity the listed tasks give, rolled up by the label.
            Assert.True(Play.Frames(() => chests.active_total.text == "30" && chests.active_curPercent.text == "0"));
            Assert.Equal(BoxStatus.no_recieve, (BoxStatus)chests._dataList[0].chests_state);

            // The sign-in task claimed gives 10 activity: the first chest can be opened.
            TaskItemCtrl task = Array.Find(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<TaskItemCtrl>(), i => i.name == "item_0_0001");
            task.SendMessage("taskBtnClk", task.gameObject);
            Assert.True(Play.Frames(() => chests.active_curPercent.text == "10" && chests._dataList[0].chests_state == (int)BoxStatus.has_recieved));
            Assert.Equal("20", chests.activeValueLable.text);
            Assert.Equal("1", play.Stored()["sparam"].ToString().Split('#')[3]);

            int copper = RoleData.Own().Tongqian;
            UICamera.Notify(boxes[0].gameObject, "OnClick", null);
            Assert.True(Play.Frames(() => RoleData.Own().Tongqian == copper + 2000 && chests._dataList[0].chests_state == (int)BoxStatus.has_done));
            Assert.True(((Dictionary<string, object>)((Dictionary<string, object>)play.Stored()["tasks"])["got"]).ContainsKey("4_1"));
            Assert.Equal(copper + 2000L, play.Stored()["tongqian"]);
            // Nothing left to claim: the point goes with the player's state.
            DataHelper.GetInstance().UpdatePlayerInfoAsync();
            Assert.True(Play.Frames(() => RoleData.Own().sParamTaskRp == "0"));
        }
    }

    [Fact]
    public void RenameIsKeptByTheServerFreeOnceThenPaidAndATakenNameRefused()
    {
        using (Play play = Play.AtHome())
        {
            // Another player already has the name "Cao Cao".
            Dictionary<string, object> other = new Dictionary<string, object>(play.Stored()) { ["player_id"] = 99001L, ["nick_name"] = "Cao Cao" };
            play.Server.Store.SavePlayer(99001, other);

            HeadFrameBehaviour.GetInstance().SendMessage("OnClickFace");
            PlayInfoScene info = null;
            Assert.True(Play.Frames(() => (info = Find<PlayInfoScene>()) != null));
            Assert.Equal(15, info.titles.Length);
            Assert.Equal(Strings._(Strings.PlayerInfo[0]), info.titles[0].text);
            Assert.True(info.btnModifyName.activeSelf);

            // One free rename: the name is the server's, on the header and in the player info.
            info.SendMessage("OnClickChangeName");
            ModifyNickNameCtrl rename = null;
            Assert.True(Play.Frames(() => (rename = Find<ModifyNickNameCtrl>()) != null && rename.leftFreeTime.text == Strings._(Strings.ModifyFreeTime).Replace("#", "1")));
            Assert.False(rename.costAnchor.activeSelf);
            rename.nameInput.text = "Liu Bei";
            rename.SendMessage("OnClickCofirmModify");
            Assert.True(Play.Frames(() => RoleData.Own().NickName == "Liu Bei"));
            Assert.Equal("Liu Bei", HeadFrameBehaviour.GetInstance().nameLabel.text);
            Assert.Equal("Liu Bei", play.Stored()["nick_name"]);
            Assert.True(rename.costAnchor.activeSelf);

            // A name another player has is refused; the next rename costs 100 gold.
            rename.nameInput.text = "Cao Cao";
            rename.SendMessage("OnClickCofirmModify");
            Assert.True(Play.Frames(() => AlertMini("That name is taken")));
            Assert.Equal("Liu Bei", play.Stored()["nick_name"]);
            long gold = Convert.ToInt64(play.Stored()["daobi"]);
            rename.nameInput.text = "Xuande";
            rename.SendMessage("OnClickCofirmModify");
            Assert.True(Play.Frames(() => RoleData.Own().NickName == "Xuande"));
            Assert.Equal(gold - 100, play.Stored()["daobi"]);
        }
    }

    static bool AlertMini(string text)
    {
        return Array.Exists(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<AlertBoxMini>(), a => a.labelText.text == text);
    }

    [Fact]
    public void SparWithARankedPlayerIsFoughtAgainstHisStoredGroup()
    {
        using (Play play = Play.AtHome())
        {
            // The rival's stored record: level 2, Zhang Fei in his current group.
            Dictionary<string, object> rival = (Dictionary<string, object>)GameServer.JsonText.Read(GameServer.JsonText.Write(play.Stored()));
            rival["player_id"] = 99002L;
            rival["nick_name"] = "Cao Cao";
            rival["lv"] = 2L;
            ((Dictionary<string, object>)rival["groups"])["1"] = new Dictionary<string, object> { { "cards", new List<object> { 1L, "", "", 2L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, 0L, "1", "" } } };
            play.Server.Store.SavePlayer(99002, rival);
            // Ranks open at level 3 (t_lv_open.json 36).
            play.ChangePlayer(p => p["lv"] = 3L);

            UICamera.Notify(Find<HomeScene>().btnRank, "OnClick", null);
            RankController rank = null;
            Assert.True(Play.Frames(() => (rank = Find<RankController>()) != null));
            RankItemCtroller row = null;
            Assert.True(Play.Frames(() => (row = Array.Find(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<RankItemCtroller>(), r => r.nameLabel.text == "Cao Cao")) != null));
            row.SendMessage("OnClickBtnQC", row.gameObject);

            // The spar is counted and fought in a battle against the rival's group.
            Assert.True(Play.Frames(() => BattleFieldController.inst != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.QieChuo));
            Assert.Equal(1L, play.Stored()["qc_count"]);
            Assert.Equal("Cao Cao", LevelModel.CurrentLevel.Name);
            Assert.Equal(99002, LevelModel.CurrentLevel.pvp.enemyId);
            Assert.Equal(102, LevelModel.CurrentLevel.BattleEnv.lstEnvironmentCard[0].cardId);

            // The formation's countdown runs out and the spar is fought to its end, kept as the
            // player's last spar.
            Assert.True(Play.Frames(() => play.Stored().ContainsKey("last_spar")));
            Assert.Equal(99002L, Convert.ToInt64(((Dictionary<string, object>)play.Stored()["last_spar"])["enemy_player_id"]));
        }
    }
}
