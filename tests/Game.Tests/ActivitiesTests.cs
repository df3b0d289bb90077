using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Play;

// The activities job as a player goes through it from the home screen: the activity screen's sign
// box, recharge bonus and card bag, and a gift code; then the servers' rules the claims rest on: a
// claim is given once, a repeated or unreached one is refused and changes nothing.
public class ActivitiesTests
{
    // Taps the activity screen's tab of activity id.
    static void Tab(int id)
    {
        ActivityTitleItemCtrl tab = null;
        Assert.True(Play.Frames(() => (tab = Array.Find(FindAll<ActivityTitleItemCtrl>(), t => t.GetCurrData.id == id)) != null));
        UICamera.Notify(tab.checkBox.gameObject, "OnClick", null);
    }

    static Dictionary<string, object> Record(Play play)
    {
        return play.Server.Store.GetPlayer(RoleData.Own().UserID);
    }

    static long Stored(Play play, string field)
    {
        return Convert.ToInt64(Record(play)[field]);
    }

    // A request sent past the screens' own checks, as a changed client would; the reply.
    static Dictionary<string, object> Send(ushort main, ushort sub, Dictionary<string, object> req)
    {
        Dictionary<string, object> reply = null;
        DataHelper.GetInstance().SendDataAsync(main, sub, req, true, (m, s, rst) => reply = rst);
        Assert.True(Play.Frames(() => reply != null));
        return reply;
    }

    static Dictionary<string, object> Common(CommonReqType type, string param)
    {
        Dictionary<string, object> reply = null;
        DataHelper.GetInstance().RequestCommon(type, true, param, (m, s, rst) => reply = rst);
        Assert.True(Play.Frames(() => reply != null));
        return reply;
    }

    static Dictionary<string, object> Action(int activity, string param)
    {
        return Send(2, 241, new Dictionary<string, object> { { "activity_id", activity }, { "param", param } });
    }

    [Fact]
    public void SignBoxRechargeBonusAndCardBagClaimedFromTheActivityScreen()
    {
        using (Play play = Play.AtHome())
        {
            // The billing stand-in never pays: the player's record holds the recharge.
            play.ChangePlayer(p => p["total_recharge_num"] = 100L);
            int gold = RoleData.Own().YuanBao, copper = RoleData.Own().Tongqian;
            UICamera.Notify(Find<HomeScene>().btnPromotion, "OnClick", null);

            // The first tab is the sign-in box: signing opens one box, which the server keeps.
            ActivitySignBoxCtrl signBox = null;
            Assert.True(Play.Frames(() => (signBox = Find<ActivitySignBoxCtrl>()) != null && FindAll<SignBoxItemCtrl>().Length == 7));
            Assert.Equal(Strings._(Strings.Sign), signBox.btnLabel.text);
            signBox.SendMessage("OnClickSign");
            Assert.True(Play.Frames(() => signBox.btnLabel.text == Strings._(Strings.HasSign)));
            SignBoxItemCtrl opened = Array.Find(FindAll<SignBoxItemCtrl>(), b => b.CurrData.hasSign);
            List<object> signed = (List<object>)((Dictionary<string, object>)((Dictionary<string, object>)Record(play)["activities"])["1"])["signed"];
            Assert.Equal(new List<object> { opened.CurrData.boxId.ToString() }, signed);

            // Recharge bonus: the 60 gold step is reached and claimed once: 10 gold, 5000 copper.
            gold = RoleData.Own().YuanBao;
            copper = RoleData.Own().Tongqian;
            Tab(4);
            LimitTimeTRechargeItemCtrl step = null;
            Assert.True(Play.Frames(() => (step = Array.Find(FindAll<LimitTimeTRechargeItemCtrl>(), r => r.name == "recharge_00000001")) != null));
            Assert.Equal(Strings._(Strings.Receive), step.btnLabel.text);
            step.SendMessage("OnClickReceive");
            Assert.True(Play.Frames(() => step.btnLabel.text == Strings._(Strings.HasReceive)));
            Assert.Equal(gold + 10, RoleData.Own().YuanBao);
            Assert.Equal(copper + 5000, RoleData.Own().Tongqian);
            Assert.Equal(gold + 10L, Stored(play, "daobi"));

            // Card bag: the card every tenth opening brings is shown; one opening costs 20 gold
            // and brings a card.
            gold = RoleData.Own().YuanBao;
            int cards = CardSystem.GetInstance().DicOwnCards.Count;
            Tab(5);
            ActivityCardBagCtrl bag = null;
            Assert.True(Play.Frames(() => (bag = Find<ActivityCardBagCtrl>()) != null && bag.nextCardGo.activeSelf));
            Assert.Equal(CardSystem.GetInstance().GetLocalCardByID(103).name, bag.nextTimeLabelRight.text);
            bag.SendMessage("OnClickOnce");
            Assert.True(Play.Frames(() => Find<BonuGoodsDialogCtrl>() != null));
            Assert.Equal(gold - 20, RoleData.Own().YuanBao);
            Assert.Equal(cards + 1, CardSystem.GetInstance().DicOwnCards.Count);
            Assert.Equal(gold - 20L, Stored(play, "daobi"));
            Assert.Equal(cards + 1, ((List<object>)Record(play)["cards"]).Count);
        }
    }

    [Fact]
    public void ProvisionsPointShowsInTheirWindowUntilReceived()
    {
        // A window that holds now, in the test build's own content (the servers' stand-in reads it
        // at each request).
        string content = System.IO.Path.Combine(AppContext.BaseDirectory, "data", "server", "send_provisions.json");
        string shipped = System.IO.File.ReadAllText(content);
        System.IO.File.WriteAllText(content, shipped.Replace("[\"12:00\", \"14:00\"]", "[\"00:00\", \"23:59:59.9999999\"]"));
        try
        {
            using (Play play = Play.AtHome())
            {
                // Room for provisions (a new player's are full): the activities' point (home and
                // the provisions tab) is on until they are received.
                play.ChangePlayer(p => p["liangcao"] = 0L);
                HomeScene home = Find<HomeScene>();
                Assert.True(Play.Frames(() => home.RPActivity.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
                Assert.Single(OpenProvisionsTab(home).rpAnchor.GetComponentsInChildren<RedPointDialogCtrl>());
                Tab(60002);
                SengLiangCaoCtrl provisions = null;
                Assert.True(Play.Frames(() => (provisions = Find<SengLiangCaoCtrl>()) != null && provisions.canReceiveGo.activeSelf));
                provisions.SendMessage("OnClickReceive");
                Assert.True(Play.Frames(() => Stored(play, "liangcao") == 50));
                HeadFrameBehaviour.GetInstance().OnClickReturn();
                Assert.True(Play.Frames(() => (home = Find<HomeScene>()) != null && home.RPSignBonus.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
                Assert.Empty(home.RPActivity.GetComponentsInChildren<RedPointDialogCtrl>());
                Assert.Empty(OpenProvisionsTab(home).rpAnchor.GetComponentsInChildren<RedPointDialogCtrl>());
            }
        }
        finally
        {
            System.IO.File.WriteAllText(content, shipped);
        }
    }

    // The activity screen opened from home, its first tab loaded; the provisions tab.
    static ActivityTitleItemCtrl OpenProvisionsTab(HomeScene home)
    {
        UICamera.Notify(home.btnPromotion, "OnClick", null);
        Assert.True(Play.Frames(() => Find<ActivitySignBoxCtrl>() != null && FindAll<SignBoxItemCtrl>().Length == 7));
        return Array.Find(FindAll<ActivityTitleItemCtrl>(), t => t.GetCurrData.id == 60002);
    }

    [Fact]
    public void ColourEggsAreFoundInTheirLevelUntilNoneAreLeft()
    {
        using (Play play = Play.AtHome())
        {
            // Level 1002 won before (the server's record); sweeps open at level 3.
            play.ChangePlayer(p =>
            {
                p["lv"] = 3L;
                ((Dictionary<string, object>)p["fight_states"])["1002"] = new List<object> { 1002L, 1L, 0L, 3L, 0L, 1L, 1L, 0L, 1L };
            });
            long copper = Stored(play, "tongqian");
            // Five sweeps of its normal mode: the level hides three eggs of 3000 copper.
            Dictionary<string, object> sweep = Common(CommonReqType.Sweep, "1,1002,1,1,1");
            List<string> eggs = new List<string>();
            for (int i = 1; i <= 5; i++) eggs.Add(((Dictionary<string, object>)sweep[i.ToString()])["caidan_awards"].ToString());
            Assert.Equal(new[] { "[\"new#1,0,3000\"]", "[\"new#1,0,3000\"]", "[\"new#1,0,3000\"]", "", "" }, eggs);
            Assert.Equal(copper + 9000, Stored(play, "tongqian"));

            // The activity's detail shows none left there.
            Dictionary<string, object> detail = (Dictionary<string, object>)Send(2, 240, new Dictionary<string, object> { { "activity_id", 2 } })["ActivityDetail"];
            Assert.Equal("0", ((Dictionary<string, object>)((Dictionary<string, object>)detail["Activity_award"])["1002"])["left_num"].ToString());
        }
    }

    [Fact]
    public void GiftCodeGivesItsAwardsOncePerPlayer()
    {
        using (Play play = Play.AtHome())
        {
            int gold = RoleData.Own().YuanBao, copper = RoleData.Own().Tongqian;
            UICamera.Notify(Find<HomeScene>().btnPromotion, "OnClick", null);
            Assert.True(Play.Frames(() => Find<ActivitySignBoxCtrl>() != null));
            Tab(60003);
            ActivateGiftCtrl gift = null;
            Assert.True(Play.Frames(() => (gift = Find<ActivateGiftCtrl>()) != null));

            gift.input.text = "WELCOME100";
            gift.SendMessage("OnBtnClickReceive", gift.gameObject);
            Assert.True(Play.Frames(() => gift.input.text == string.Empty));
            Assert.Equal(gold + 100, RoleData.Own().YuanBao);
            Assert.Equal(copper + 10000, RoleData.Own().Tongqian);
            Assert.Equal(gold + 100L, Stored(play, "daobi"));

            // The same code again is refused with the server's reason, and gives nothing.
            gift.input.text = "WELCOME100";
            gift.SendMessage("OnBtnClickReceive", gift.gameObject);
            AlertBoxMini mini = null;
            Assert.True(Play.Frames(() => (mini = Find<AlertBoxMini>()) != null && mini.labelText.text == "This gift code has been used."));
            Assert.Equal("WELCOME100", gift.input.text);
            Assert.Equal(gold + 100L, Stored(play, "daobi"));
        }
    }

    [Fact]
    public void RepeatedOrUnreachedClaimsAreRefusedAndChangeNothing()
    {
        using (Play play = Play.AtHome())
        {
            // Sign-in box: once a day.
            Assert.Equal("0", Action(1, "0")["resultMsg"].ToString());
            Assert.Equal("3", Action(1, "0")["resultMsg"].ToString());

            // Recharge bonus and super-value gift: not reached without a recharge, then once.
            long gold = Stored(play, "daobi");
            Assert.Equal("5", Action(4, "1")["resultMsg"].ToString());
            Assert.Equal("5", Action(6, "0")["resultMsg"].ToString());
            Assert.Equal(gold, Stored(play, "daobi"));
            play.ChangePlayer(p => p["total_recharge_num"] = 100L);
            Assert.Equal("0", Action(4, "1")["resultMsg"].ToString());
            Assert.Equal("4", Action(4, "1")["resultMsg"].ToString());
            Assert.Equal("5", Action(4, "2")["resultMsg"].ToString());
            Assert.Equal("0", Action(6, "0")["resultMsg"].ToString());
            Assert.Equal("4", Action(6, "0")["resultMsg"].ToString());
            Assert.Equal(gold + 10 + 100, Stored(play, "daobi"));

            // Card bag and lucky draw cost more gold than the player has: nothing taken. The
            // lucky draw's free opening is once a day.
            play.ChangePlayer(p => p["daobi"] = 10L);
            int cards = ((List<object>)Record(play)["cards"]).Count;
            Assert.Equal("9", Action(5, "1;1")["resultMsg"].ToString());
            Assert.Equal("5", Action(7, "0;0")["resultMsg"].ToString());
            Assert.Equal(10L, Stored(play, "daobi"));
            Assert.Equal(cards, ((List<object>)Record(play)["cards"]).Count);
            Assert.Equal("0", Action(7, "1;0")["resultMsg"].ToString());
            Assert.Equal("2", Action(7, "1;0")["resultMsg"].ToString());

            // Sign-in bonus: today's day once, no other day.
            Assert.Equal("0", Common(CommonReqType.GetBonusSign, "1")["resultMsg"].ToString());
            long copper = Stored(play, "tongqian");
            Assert.Equal("1", Common(CommonReqType.GetBonusSign, "1")["resultMsg"].ToString());
            Assert.Equal("1", Common(CommonReqType.GetBonusSign, "2")["resultMsg"].ToString());
            Assert.Equal(copper, Stored(play, "tongqian"));

            // Level packs: not above the player's level, and once.
            Assert.Equal("1", Common(CommonReqType.GetBonusLevel, "5")["resultMsg"].ToString());
            play.ChangePlayer(p => p["lv"] = 5L);
            Assert.Equal("0", Common(CommonReqType.GetBonusLevel, "5")["resultMsg"].ToString());
            Assert.Equal("1", Common(CommonReqType.GetBonusLevel, "5")["resultMsg"].ToString());
            Assert.Equal(copper + 10000, Stored(play, "tongqian"));

            // New-server packs: one a day. First recharge: only after a recharge. Cumulative
            // recharge: a step once, and only when reached.
            copper = Stored(play, "tongqian");
            Assert.Equal(string.Empty, Common(CommonReqType.GetBonusNewServer, "")["resultMsg"].ToString());
            Assert.NotEqual(string.Empty, Common(CommonReqType.GetBonusNewServer, "")["resultMsg"].ToString());
            Assert.Equal("1", Send(5, 590, new Dictionary<string, object>())["resultMsg"].ToString());
            Assert.Equal("1", Common(CommonReqType.GetReChargeBonus, "1")["resutltMsg"].ToString());
            Assert.Equal("2", Common(CommonReqType.GetReChargeBonus, "1")["resutltMsg"].ToString());
            Assert.Equal("0", Common(CommonReqType.GetReChargeBonus, "2")["resutltMsg"].ToString());
            Assert.Equal(copper + 10000 + 20000, Stored(play, "tongqian"));
            play.ChangePlayer(p => p["first_recharge_num"] = 60L);
            gold = Stored(play, "daobi");
            Assert.Equal("0", Send(5, 590, new Dictionary<string, object>())["resultMsg"].ToString());
            Assert.Equal("1", Send(5, 590, new Dictionary<string, object>())["resultMsg"].ToString());
            Assert.Equal(gold + 100, Stored(play, "daobi"));

            // Tip-bag draw: too little copper; gold for a bag that is not on offer.
            string bags = Record(play)["jinnang"].ToString();
            play.ChangePlayer(p => p["tongqian"] = 100L);
            Assert.Equal("1", Common(CommonReqType.jinNangMiaoJi, "1,0")["resultMsg"].ToString());
            Assert.Equal("2", Common(CommonReqType.jinNangMiaoJi, "2,9")["resultMsg"].ToString());
            Assert.Equal(100L, Stored(play, "tongqian"));
            Assert.Equal(bags, Record(play)["jinnang"].ToString());
        }
    }
}
