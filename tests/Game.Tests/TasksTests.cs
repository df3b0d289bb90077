using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

// The tasks job and the mail, chat, ranks and player info job as a player goes through them from
// the home screen against the servers' stand-in.
public class TasksTests
{
    static TaskItemCtrl Item(string name)
    {
        return Array.Find(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<TaskItemCtrl>(), i => i.name == name);
    }

    // A level's battle won, its result sent as the result dialog sends it.
    static void Win(int level)
    {
        bool done = false;
        Dictionary<string, object> result = new Dictionary<string, object> { { "level_id", level }, { "type_battle", 1 }, { "is_victory", 1 }, { "star", 3 }, { "chapter_id", 1 }, { "liangcao_expend", 6 } };
        DataHelper.GetInstance().SendDataAsync(4, 410, result, true, (m, s, rst) => done = true);
        Assert.True(Play.Frames(() => done));
    }

    static void OpenTasks()
    {
        HeadFrameBehaviour.GetInstance().OnClickReturn();
        Assert.True(Play.Frames(() => Find<HomeScene>() != null));
        UICamera.Notify(Find<HomeScene>().btnTask, "OnClick", null);
    }

    [Fact]
    public void DailyTasksCountThePlayersDeedsAndAreClaimedOnce()
    {
        using (Play play = Play.AtHome())
        {
            UICamera.Notify(Find<HomeScene>().btnTask, "OnClick", null);
            // Nothing done yet: the sign-in and the fights are to do; the arena task is above level
            // 1 and not listed.
            TaskItemCtrl item = null;
            Assert.True(Play.Frames(() => (item = Item("item_1_0001")) != null));
            Assert.EndsWith("0/1", item.TaskSchedule.text);
            Assert.EndsWith("0/3", Item("item_1_0002").TaskSchedule.text);
            Assert.Null(Item("item_1_0003"));

            // The sign-in task leads to the sign-in screen: today signed there. Two battles won.
            item.SendMessage("taskBtnClk", item.gameObject);
            SignInBonusItemCtrl day = null;
            Assert.True(Play.Frames(() => (day = Array.Find(FindAll<SignInBonusItemCtrl>(), d => d.name == "level_00000001")) != null));
            int copper = RoleData.Own().Tongqian;
            day.SendMessage("OnClickReceive");
            Assert.True(Play.Frames(() => RoleData.Own().Tongqian == copper + 2000));
            Win(1001);
            Win(1001);

            // Back on the tasks: done and claimable first, then those to do.
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => (item = Item("item_0_0001")) != null));
            Assert.EndsWith("1/1", item.TaskSchedule.text);
            Assert.EndsWith("2/3", Item("item_1_0002").TaskSchedule.text);
            copper = RoleData.Own().Tongqian;
            long stored = Convert.ToInt64(play.Stored()["tongqian"]);
            item.SendMessage("taskBtnClk", item.gameObject);
            Assert.True(Play.Frames(() => Item("item_2_0001") != null && RoleData.Own().Tongqian == copper + 500));
            Assert.Equal(stored + 500, Convert.ToInt64(play.Stored()["tongqian"]));

            // Claimed is kept by the server: opened again, the task is shown as received; a third
            // win makes the fights claimable.
            Win(1001);
            OpenTasks();
            Assert.True(Play.Frames(() => (item = Item("item_2_0001")) != null && Item("item_0_0002") != null));
            Assert.Equal(Strings._(Strings.HasReceive, true), item.btnLabel.text);

            // The arena task is listed from the arena's level, 25 (t_lv_open.json 34).
            play.ChangePlayer(p => p["lv"] = 24L);
            OpenTasks();
            Assert.True(Play.Frames(() => Item("item_2_0001") != null));
            Assert.Null(Item("item_1_0003"));
            play.ChangePlayer(p => p["lv"] = 25L);
            OpenTasks();
            Assert.True(Play.Frames(() => Item("item_1_0003") != null));

            // Today signed: at the next log-in the home screen's sign-in red point stays off (its
            // points shown, the tasks' one on).
            play.NextSession();
            HomeScene home = Find<HomeScene>();
            Assert.True(Play.Frames(() => home.rpTask.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
            Assert.Empty(home.RPSignBonus.GetComponentsInChildren<RedPointDialogCtrl>());
        }
    }

    [Fact]
    public void ChatComesBackFromServerRanksListPlayerOwnInfoShown()
    {
        using (Play play = Play.AtHome())
        {
            RoleData own = RoleData.Own();
            // Chat: the message goes to the server and comes back to every client with the nick name.
            ChatDialogCtrl chat = ChatDialogCtrl.Show(ChatMessageType.WorldMessge);
            Assert.True(Play.Frames(() => chat.inputMsg != null && chat.labelMessages != null));
            chat.inputMsg.text = "hello all";
            UICamera.Notify(chat.btnSend, "OnClick", null);
            Assert.True(Play.Frames(() => chat.labelMessages.text.Contains("[" + own.NickName + "][-]：hello all")));
            UICamera.Notify(chat.btnClose, "OnClick", null);

            // A card of the current group changed: the client reports its group's power (1200),
            // which the server keeps as the player's.
            int power = CardSystem.GetInstance().CurrentCardList.CalculateSumFight();
            CardHelper.RequestSaveGroupFightByChangedPcid(1);
            Assert.True(power > 0 && Play.Frames(() => Convert.ToInt64(play.Stored()["fight_capacity"]) == power));

            // Ranks: the level board lists the players the server keeps, the player among them;
            // ranks open at level 3 (t_lv_open.json 36).
            play.ChangePlayer(p => p["lv"] = 3L);
            UICamera.Notify(Find<HomeScene>().btnRank, "OnClick", null);
            RankController rank = null;
            Assert.True(Play.Frames(() => (rank = Find<RankController>()) != null));
            RankItemCtroller row = null;
            Assert.True(Play.Frames(() => (row = Find<RankItemCtroller>()) != null && row.nameLabel.text == own.NickName));
            Assert.Equal(RankTypeName.level, rank.rankType);
            // The power board shows the player's power.
            rank.SendMessage("ZDLRank", true);
            Assert.True(Play.Frames(() => rank.myLevel.text == Strings._(Strings.RankTip3).Replace("#", power.ToString())));

            // The own player info from the header's face.
            HeadFrameBehaviour.GetInstance().SendMessage("OnClickFace");
            PlayInfoScene info = null;
            Assert.True(Play.Frames(() => (info = Find<PlayInfoScene>()) != null));
            Assert.Equal(own.PlayerID.ToString(), info.playerId.text);
            Assert.Equal(own.Tongqian.ToString(), info.tongQian.text);
            Assert.Contains(info.GetComponentsInChildren<UILabel>(), l => l.name == "combat" && l.text == power.ToString());
        }
    }
}
