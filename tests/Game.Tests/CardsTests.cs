using System;
using UnityEngine;
using Xunit;
using static Play;

// The cards and card group jobs as a player goes through them: the group editing screen with the
// current group's cards, switching to another group (saved on the server), and a card's info with
// its details and its training view.
public class CardsTests
{
    [Fact]
    public void GroupEditShowsCardsSwitchesGroupAndOpensCardInfo()
    {
        using (Play play = Play.AtHome())
        {
            Find<HomeScene>().SendMessage("OnClickBtnPrepare", Find<HomeScene>().btnPrepare);
            CardGroupEditBehaviour edit = null;
            Assert.True(Play.Frames(() => (edit = Find<CardGroupEditBehaviour>()) != null && edit.loadCardGroupSc.hasStarted));
            Assert.Equal("1", edit.groupTitle.text);
            Assert.Equal("Zhao Yun", edit.loadCardGroupSc.Slots[0].GetComponentsInChildren<LoadCard>()[0].cardName.text);

            // The group chooser lists groups 1 and 2; choosing 2 saves it as current and reopens the screen.
            edit.SendMessage("OnClickCargGroup");
            GroupLabelCtrl label = Array.Find(edit.GetComponentsInChildren<GroupLabelCtrl>(), l => l.title.text == "2");
            label.SendMessage("OnClickItem");
            Assert.True(Play.Frames(() => (edit = Find<CardGroupEditBehaviour>()) != null && edit.groupTitle.text == "2" && edit.loadCardGroupSc.hasStarted));
            Assert.Equal(2, CardSystem.GetInstance().CurrentCardList.num);
            Assert.Equal("Zhang Fei", edit.loadCardGroupSc.Slots[0].GetComponentsInChildren<LoadCard>()[0].cardName.text);
            Assert.Equal("Zhuge Liang", edit.loadCardGroupSc.Slots[1].GetComponentsInChildren<LoadCard>()[0].cardName.text);

            // A card in the group opens its info; the training tab shows the next level's stats.
            LoadCard card = edit.loadCardGroupSc.Slots[0].GetComponentsInChildren<LoadCard>()[0];
            UICamera.Notify(card.gameObject, "OnClick", null);
            CardInfoBehaviour info = null;
            // It opens on its detail tab; the tabs are checkboxes.
            Assert.True(Play.Frames(() => (info = Find<CardInfoBehaviour>()) != null && info.dynamicGo.GetComponentsInChildren<LoadCardDetailInfo>().Length == 1));
            // Its frame is the one it opened in, no copy of a frame inside it.
            Assert.Equal(new[] { info.frameCtrl }, info.GetComponentsInChildren<CommonDialogFrameCtrl>(true));
            UICamera.Notify(info.BtnUp, "OnClick", null);
            DevelopCardCtrl develop = info.dynamicGo.GetComponentsInChildren<DevelopCardCtrl>()[0];
            Assert.Equal("1", develop.lvOld.text);
            Assert.Equal(card.cm.calculateHp(1, 0).ToString(), develop.hpOld.text);
            Assert.StartsWith(card.cm.calculateHp(2, 0) + "(", develop.hpNew.text);
        }
    }
}
