using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The chapters job as a player goes through it from the home screen: the campaign button asks the
// server for the levels fought, the chapter map shows the chapters of the table, a chapter opens
// its level map, and chapters and levels stay locked until the one before them is passed.
public class ChaptersTests
{
    [Fact]
    public void NewPlayerOpensChapterMapAndFirstChapterLevels()
    {
        using (Play play = Play.AtHome())
        {
            GameObject panel = ObjectManage.GetBaseObject("Panel");
            HomeScene home = panel.GetComponentInChildren<HomeScene>();
            home.SendMessage("OnClickBtnZhengzhan", home.gameObject);

            ChapterModelController[] chapters = null;
            Assert.True(Play.Frames(() => (chapters = panel.GetComponentsInChildren<ChapterModelController>()).Length == 2));
            ChapterModelController first = Array.Find(chapters, c => c.Battle.Id == 1);
            Assert.False(first.Battle.IsLocked);
            // Chapter 2 opens when chapter 1's last level is passed; nothing is passed yet.
            Assert.True(Array.Find(chapters, c => c.Battle.Id == 2).Battle.IsLocked);

            UICamera.Notify(first.btnOnClick, "OnClick", null);
            LevelModelController[] levels = null;
            Assert.True(Play.Frames(() => (levels = panel.GetComponentsInChildren<LevelModelController>()).Length == 3));
            Assert.False(Array.Find(levels, l => l.Level.Id == 1001).Level.IsLocked);
            Assert.True(Array.Find(levels, l => l.Level.Id == 1002).Level.IsLocked);
            Assert.Equal(1, ChapterController.ChapterId);

            // The one-star box of chapter 1 is not reached: a tap shows what it holds.
            BoxController box = null;
            Assert.True(Play.Frames(() => (box = Array.Find(panel.GetComponentsInChildren<BoxController>(), b => b.boxType == BoxController.BoxType.box1)) != null));
            Assert.Equal("0/3", box.box_value.text);
            UICamera.Notify(box.btnGain, "OnClick", null);
            Assert.True(Play.Frames(() => panel.GetComponentInChildren<ThreeStarDialogCtrl>() != null
                && Array.Exists(panel.GetComponentInChildren<ThreeStarDialogCtrl>().GetComponentsInChildren<UILabel>(), l => l.text == "300")));

            // Level 1001 won with three stars (the fight's result is the battle job's; here the
            // server's record): a first-pass award's way to its level opens the map again on
            // chapter 1 with the level to fight next, 1002, marked.
            GameServer.Server server = play.Server;
            Dictionary<string, object> player = server.Store.GetPlayer(RoleData.Own().UserID);
            ((Dictionary<string, object>)player["fight_states"])["1001"] = new List<object> { 1001L, 1L, 0L, 3L, 1L, 1L, 1L, 0L, 1L };
            GameObject oldMarked = BaseController.autoLevel;
            SceneManager.GetInstance().ForwardWithCmd("chapter_normal#1#1001", null);
            Assert.True(Play.Frames(() => oldMarked == null && BaseController.IsMoveEnd && BaseController.autoLevel != null
                && BaseController.autoLevel.GetComponent<LevelModelController>().tab.activeSelf));
            Assert.Equal(1002, BaseController.level.Id);

            // Sweeping it costs its provisions and gives its hang-up exp and soul; the sweep
            // opens at level 3 (t_lv_open.json 30).
            play.ChangePlayer(p => p["lv"] = 3L);
            LevelModelController won = Array.Find(panel.GetComponentsInChildren<LevelModelController>(), l => l.Level.Id == 1001);
            UICamera.Notify(won.btnImageButton, "OnClick", null);
            CityInfoDialogCtrl info = null;
            Assert.True(Play.Frames(() => (info = panel.GetComponentInChildren<CityInfoDialogCtrl>()) != null
                && Array.Exists(info.GetComponentsInChildren<UILabel>(), l => l.text == "Zhuo County")));
            // Its info is the level's own (levels.json): its story and the exp and soul its win gives.
            CityInfoDialogModel shown = panel.GetComponentInChildren<CityInfoDialogModel>();
            Assert.Equal("The rebels hold Zhuo County.", shown.LevelStory);
            Assert.Equal(new[] { 10, 20 }, new[] { shown.GainExp, shown.GainSoul });
            SweepDialogModel.LstSweep.Clear();
            info.SendMessage("OnClickSweep", info.gameObject);
            Assert.True(Play.Frames(() => SweepDialogModel.LstSweep.Count == 1 && RoleData.Own().Liangcao == 54));
            Assert.Equal(2, SweepDialogModel.LstSweep[0].LstAward.Count);
            Assert.Equal(54L, player["liangcao"]);
            Assert.Equal(2L, ((List<object>)((Dictionary<string, object>)player["fight_states"])["1001"])[4]);
            // Three of its five battles a day left: a sweep of five sweeps those three.
            Assert.True(Play.Frames(() => info.isCanClickSweep));
            info.SendMessage("OnClickSweepFiveTimes", info.gameObject);
            Assert.True(Play.Frames(() => SweepDialogModel.LstSweep.Count == 3 && RoleData.Own().Liangcao == 36));
            Assert.Equal(5L, ((List<object>)((Dictionary<string, object>)player["fight_states"])["1001"])[4]);
        }
    }
}
