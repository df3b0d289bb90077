using System;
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

    [Fact]
    public void DailyTaskIsClaimedOnceAndItsCopperKept()
    {
        using (Play play = Play.AtHome())
        {
            int copper = RoleData.Own().Tongqian;
            UICamera.Notify(Find<HomeScene>().btnTask, "OnClick", null);
            // Claimable first, then those to do; the arena task is above level 1 and not listed.
            TaskItemCtrl item = null;
            Assert.True(Play.Frames(() => (item = Item("item_0_0001")) != null));
            Assert.NotNull(Item("item_1_0002"));
            Assert.Null(Item("item_1_0003"));

            item.SendMessage("taskBtnClk", item.gameObject);
            Assert.True(Play.Frames(() => Item("item_2_0001") != null && RoleData.Own().Tongqian == copper + 500));
            long uid = RoleData.Own().PlayerID;
            Assert.Equal(copper + 500L, Convert.ToInt64(play.Server.Store.GetPlayer(uid)["tongqian"]));

            // Claimed is kept by the server: opened again, the task is shown as received.
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => Find<HomeScene>() != null));
            UICamera.Notify(Find<HomeScene>().btnTask, "OnClick", null);
            Assert.True(Play.Frames(() => (item = Item("item_2_0001")) != null));
            Assert.Equal(Strings._(Strings.HasReceive, true), item.btnLabel.text);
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

            // Ranks: the level board lists the players the server keeps, the player among them;
            // ranks open at level 3 (t_lv_open.json 36).
            play.ChangePlayer(p => p["lv"] = 3L);
            UICamera.Notify(Find<HomeScene>().btnRank, "OnClick", null);
            RankController rank = null;
            Assert.True(Play.Frames(() => (rank = Find<RankController>()) != null));
            RankItemCtroller row = null;
            Assert.True(Play.Frames(() => (row = Find<RankItemCtroller>()) != null && row.nameLabel.text == own.NickName));
            Assert.Equal(RankTypeName.level, rank.rankType);

            // The own player info from the header's face.
            HeadFrameBehaviour.GetInstance().SendMessage("OnClickFace");
            PlayInfoScene info = null;
            Assert.True(Play.Frames(() => (info = Find<PlayInfoScene>()) != null));
            Assert.Equal(own.PlayerID.ToString(), info.playerId.text);
            Assert.Equal(own.Tongqian.ToString(), info.tongQian.text);
        }
    }
}
