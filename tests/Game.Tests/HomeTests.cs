using UnityEngine;
using Xunit;
using static Play;

// The home job as a player goes through it: the home screen with its header, red points (a level
// pack's until it is claimed) and roll notice, the settings menu and its music switch, the way back
// home with the player's state, and the exit confirmation.
public class HomeTests
{
    [Fact]
    public void HomeShowsRedPointsAndNoticesSettingsKeepMusicSwitchBackKeyAsksToExit()
    {
        using (Play play = Play.AtHome())
        {
            HomeScene home = Find<HomeScene>();
            // A new player has not signed in today: the sign-in red point comes with the player's state.
            Assert.True(Play.Frames(() => home.RPSignBonus.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
            Assert.Equal("1", HeadFrameBehaviour.GetInstance().lbLv.text);
            // The home header shows the player's VIP badge.
            Assert.Equal("0", Assert.Single(HeadFrameBehaviour.GetInstance().vipAnchor.GetComponentsInChildren<VipLvCtrl>()).GetComponentInChildren<UILabel>().text);

            // The roll notices the game server pushed at log-in scroll in the banner.
            Assert.True(Play.Frames(() => Find<RollNoticeCtrl>().lbText.text.StartsWith("Welcome to the local test server!")));

            // The group's power reported (1200): the server keeps it as the player's.
            int power = CardSystem.GetInstance().CurrentCardList.CalculateSumFight();
            CardHelper.RequestSaveGroupFightByChangedPcid(1);

            // Settings: music off is kept, and the menu shows it when opened again.
            UICamera.Notify(home.btnOption, "OnClick", null);
            MenuNew menu = null;
            Assert.True(Play.Frames(() => (menu = Find<MenuNew>()) != null));
            menu.SendMessage("OnclickGameMusicOff", menu.goGameMusicOff);
            Assert.False(SoundSystem.GetInstance().IsEnableBackgroundMusic);
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => (home = Find<HomeScene>()) != null));
            // Back home, the player's state comes again (2,221): the red points, the endless entry
            // the server chose (a new player's the defence) and the new power.
            Assert.True(Play.Frames(() => home.RPSignBonus.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1 && home.newendlessGo.activeSelf));
            Assert.True(power > 0 && RoleData.Own().fight_capacity == power);
            Assert.Single(HeadFrameBehaviour.GetInstance().vipAnchor.GetComponentsInChildren<VipLvCtrl>());
            UICamera.Notify(home.btnOption, "OnClick", null);
            Assert.True(Play.Frames(() => (menu = Find<MenuNew>()) != null));
            Assert.True(menu.goGameMusicOff.GetComponent<UICheckbox>().isChecked);
            menu.SendMessage("OnclickGameMusicOn", menu.goGameMusicOn);
            Assert.True(SoundSystem.GetInstance().IsEnableBackgroundMusic);
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => Find<HomeScene>() != null));

            // A level pack ready (level 5's) lights its point until it is claimed; back home it is off.
            home = Find<HomeScene>();
            Assert.Empty(home.RPLevelBonus.GetComponentsInChildren<RedPointDialogCtrl>());
            play.ChangePlayer(p => p["lv"] = 5L);
            Assert.True(Play.Frames(() => home.RPLevelBonus.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
            UICamera.Notify(home.btnLevelPacks, "OnClick", null);
            LevelPacksItemCtrl pack = null;
            Assert.True(Play.Frames(() => (pack = System.Array.Find(FindAll<LevelPacksItemCtrl>(), i => i.name == "level_00000005")) != null));
            pack.SendMessage("OnClickReceive");
            Assert.True(Play.Frames(() => pack.btnLabel.text == Strings._(Strings.HasReceive, true)));
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => (home = Find<HomeScene>()) != null && home.RPSignBonus.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
            Assert.Empty(home.RPLevelBonus.GetComponentsInChildren<RedPointDialogCtrl>());

            // The back key asks whether to exit; cancel keeps the game on.
            Input.SimulateKeyDown(KeyCode.Escape);
            AlertBox box = null;
            Assert.True(Play.Frames(() => (box = Find<AlertBox>()) != null));
            Assert.Equal(Strings.IsExit, box.labelContent.text);
            UICamera.Notify(box.BtnCancel, "OnClick", null);
            Assert.False(box.gameObject.activeSelf);
        }
    }
}
