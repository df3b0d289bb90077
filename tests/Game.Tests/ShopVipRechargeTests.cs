using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

// The general shop, VIP and recharge jobs from the home screen; the shop's daily limits of props
// and VIP's extra purchases; the shortcut buy of every kind of goods the client asks for: goods, a
// counter, a card group, an unknown kind.
public class ShopVipRechargeTests
{
    // The shop's goods now listed, by name ("Item" and the goods id).
    static string[] Goods()
    {
        return Array.ConvertAll(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<LoadGoods>(), g => g.name);
    }

    static LoadGoods Goods(string name)
    {
        return Array.Find(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<LoadGoods>(), g => g.name == name);
    }

    static string Text(GameObject go)
    {
        return go.GetComponent<UILabel>().text;
    }

    // The home screen's shop button: the shop on its props.
    static LoadGoodsInfor OpenShop()
    {
        UICamera.Notify(Find<HomeScene>().btns.GetComponentInChildren<BtnGotoShop>().gameObject, "OnClick", null);
        LoadGoodsInfor shop = null;
        Assert.True(Play.Frames(() => (shop = Find<LoadGoodsInfor>()) != null && Goods().Length == 3));
        Assert.Equal(new[] { "Item00000041", "Item00000042", "Item00000043" }, Goods());
        return shop;
    }

    // The shortcut buy dialog the screens open for a kind of goods, once the server has answered.
    static ShortcutBuyCtrl OpenShortcutBuy(ShortBuyType type, bool isAwardType = true)
    {
        ShortcutBuyCtrl.ShortcutBuy(type, null, null, isAwardType);
        ShortcutBuyCtrl dialog = null;
        Assert.True(Play.Frames(() => (dialog = Find<ShortcutBuyCtrl>()) != null && dialog.desc.text.Length > 0));
        return dialog;
    }

    static void Close(ShortcutBuyCtrl dialog)
    {
        dialog.SendMessage("OnClickClose");
        Assert.True(Play.Frames(() => Find<ShortcutBuyCtrl>() == null));
    }

    [Fact]
    public void GeneralShopListsEachTabsGoodsAndSellsAPropAndAMaterialCard()
    {
        using (Play play = Play.AtHome())
        {
            long uid = RoleData.Own().PlayerID;
            LoadGoodsInfor shop = OpenShop();

            // Copper: 10000 for 10 gold; the next costs 15 and one fewer is left today.
            LoadGoods copper = Goods("Item00000042");
            Assert.Equal("10次", Text(copper.Num));
            int tongqian = RoleData.Own().Tongqian, gold = RoleData.Own().YuanBao;
            UICamera.Notify(copper.btnBuy, "OnClick", null);
            Assert.True(Play.Frames(() => RoleData.Own().Tongqian == tongqian + 10000));
            Assert.Equal(gold - 10, RoleData.Own().YuanBao);
            Assert.Equal("9次", Text(copper.Num));
            Assert.Equal("15", Text(copper.goPrice.transform.FindChild("Value").gameObject));
            Assert.Equal(1L, Convert.ToInt64(play.Server.Store.GetPlayer(uid)["buy_tq_count"]));

            UICamera.Notify(shop.checkCardPackage.gameObject, "OnClick", null);
            Assert.True(Play.Frames(() => string.Join(",", Goods()) == "Item00000001,Item00000002,Item00000003"));

            // The material tab, wired in the prefab: one phoenix card for 30 gold.
            UICamera.Notify(shop.transform.Find("Tabs/checkMaterialCard").gameObject, "OnClick", null);
            Assert.True(Play.Frames(() => string.Join(",", Goods()) == "Item00000031"));
            UICamera.Notify(Goods("Item00000031").btnBuy, "OnClick", null);
            Assert.True(Play.Frames(() => RoleData.Own().YuanBao == gold - 40));
            List<object> cards = (List<object>)play.Server.Store.GetPlayer(uid)["cards"];
            Assert.Equal(4, cards.Count);
            Assert.StartsWith("4,10001,", cards[3].ToString());

            // Gold for money: the payment page opens, the billing service leaves it unpaid.
            UICamera.Notify(shop.checkRecharge.gameObject, "OnClick", null);
            Assert.True(Play.Frames(() => string.Join(",", Goods()) == "Item00000020,Item00000021,Item00000022"));
            UICamera.Notify(Goods("Item00000020").btnBuy, "OnClick", null);
            Assert.True(Play.Frames(() => Find<AlertBox>() != null));
            Assert.Equal(gold - 40, RoleData.Own().YuanBao);
            Assert.Equal(gold - 40L, Convert.ToInt64(play.Server.Store.GetPlayer(uid)["daobi"]));
        }
    }

    [Fact]
    public void PropsPastTheDailyLimitAreRefusedAndVipRaisesTheLimit()
    {
        using (Play play = Play.AtHome())
        {
            long uid = RoleData.Own().PlayerID;
            play.ChangePlayer(p => p["buy_tq_count"] = 10L);
            LoadGoodsInfor shop = OpenShop();
            LoadGoods copper = Goods("Item00000042");
            Assert.Equal("0次", Text(copper.Num));
            Assert.Equal("30", Text(copper.goPrice.transform.FindChild("Value").gameObject));
            int gold = RoleData.Own().YuanBao;
            UICamera.Notify(copper.btnBuy, "OnClick", null);
            string refused = Strings._(Strings.BuyCountError, true);
            Assert.True(Play.Frames(() => Array.Exists(ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<AlertBoxMini>(), a => a.labelText.text == refused)));
            Assert.Equal(10L, Convert.ToInt64(play.Server.Store.GetPlayer(uid)["buy_tq_count"]));

            // VIP 2 buys copper twice more a day, at the last price.
            play.ChangePlayer(p => p["vip"] = 2L);
            UICamera.Notify(copper.btnBuy, "OnClick", null);
            Assert.True(Play.Frames(() => RoleData.Own().YuanBao == gold - 30));
            Assert.Equal(11L, Convert.ToInt64(play.Server.Store.GetPlayer(uid)["buy_tq_count"]));
            Assert.Equal("1次", Text(copper.Num));
        }
    }

    [Fact]
    public void ShortcutBuyGivesGoodsAndCountersAndAnswersAnUnknownKindWithAnError()
    {
        using (Play play = Play.AtHome())
        {
            play.ChangePlayer(p => p["daobi"] = 1000L);
            long uid = RoleData.Own().PlayerID;

            // Gems: 10 for 20 gold.
            int gems = RoleData.Own().Baoshi;
            ShortcutBuyCtrl dialog = OpenShortcutBuy(ShortBuyType.BaoShi);
            dialog.SendMessage("OnClickBuy");
            Assert.True(Play.Frames(() => RoleData.Own().Baoshi == gems + 10));
            Assert.Equal(980, RoleData.Own().YuanBao);
            Close(dialog);

            // Rebirth pills are a resource kept in the record's sparam: still there after a reload.
            dialog = OpenShortcutBuy(ShortBuyType.JinJieDan);
            dialog.SendMessage("OnClickBuy");
            Assert.True(Play.Frames(() => RoleData.Own().GetResource(AwardType.Rebirth, 0) == 5));
            Close(dialog);
            play.ChangePlayer(p => { });
            Assert.Equal(5, RoleData.Own().GetResource(AwardType.Rebirth, 0));

            // Sparring matches, a counter of what is used: five more to fight.
            dialog = OpenShortcutBuy(ShortBuyType.QieCuo, false);
            dialog.SendMessage("OnClickBuy");
            Assert.True(Play.Frames(() => RoleData.Own().qcCount == -5));
            Assert.Equal(-5L, Convert.ToInt64(play.Server.Store.GetPlayer(uid)["qc_count"]));
            Close(dialog);

            // A kind the server has no goods of: the dialog says so, nothing can be bought.
            dialog = OpenShortcutBuy((ShortBuyType)999);
            Assert.StartsWith("Nothing of this kind is for sale", dialog.desc.text);
            Close(dialog);

            // The connection stays: a card group is bought next, the dialog closes by itself.
            dialog = OpenShortcutBuy(ShortBuyType.CardGroup, false);
            dialog.SendMessage("OnClickBuy");
            Assert.True(Play.Frames(() => Find<ShortcutBuyCtrl>() == null));
            Dictionary<string, object> player = play.Server.Store.GetPlayer(uid);
            Assert.Equal(3, ((Dictionary<string, object>)player["groups"]).Count);
            Assert.Equal(1000L - 20 - 30 - 20 - 50, Convert.ToInt64(player["daobi"]));
        }
    }

    [Fact]
    public void VipScreenShowsTheChosenLevelsPrivileges()
    {
        using (Play play = Play.AtHome())
        {
            // The header's VIP button: a button a level, level 1's privileges for a player without VIP.
            HeadFrameBehaviour.GetInstance().SendMessage("OnClickVip");
            VipDialogCtrl vip = null;
            Assert.True(Play.Frames(() => (vip = Find<VipDialogCtrl>()) != null && vip.labelVipLv.text == "VIP1"));
            VipBtnCtroller[] buttons = vip.btnGrid.GetComponentsInChildren<VipBtnCtroller>();
            Assert.Equal(10, buttons.Length);
            Assert.All(buttons, b => Assert.Null(b.rp));
            Assert.Contains("Recharge 60 gold in total", vip.labelPrivileges.text);

            UICamera.Notify(Array.Find(buttons, b => b.name == "VipBtn03").gameObject, "OnClick", null);
            Assert.True(Play.Frames(() => vip.labelVipLv.text == "VIP3"));
            Assert.Contains("Recharge 1000 gold in total", vip.labelPrivileges.text);
            Assert.Contains("Provisions purchases a day: +3", vip.labelPrivileges.text);

            // A player whose record has level 2's gift package to buy: a red point there only.
            play.ChangePlayer(p => { p["vip"] = 3L; p["vipPackageRP"] = "0;0;1;"; });
            HeadFrameBehaviour.GetInstance().SendMessage("OnClickVip");
            Assert.True(Play.Frames(() => (vip = Find<VipDialogCtrl>()) != null && vip.labelVipLv.text == "VIP3"));
            buttons = vip.btnGrid.GetComponentsInChildren<VipBtnCtroller>();
            Assert.Equal(new[] { "VipBtn02" }, Array.FindAll(buttons, b => b.rp != null).Select(b => b.name));
        }
    }

    [Fact]
    public void RechargeListsItsGoodsAndAnOrderStaysUnpaid()
    {
        using (Play play = Play.AtHome())
        {
            int gold = RoleData.Own().YuanBao;
            HeadFrameBehaviour.GetInstance().SendMessage("BuyYuanBao");
            RechangeItemCtrl[] items = null;
            Assert.True(Play.Frames(() => (items = ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<RechangeItemCtrl>()).Length == 4));
            RechangeItemCtrl sixty = Array.Find(items, i => i.name == "000002");
            Assert.Equal("60 gold and 60 more the first time", sixty.ItemDes.text);

            // The order is placed and the payment page opened; the billing service leaves it unpaid.
            sixty.SendMessage("OnclickBuyThisItem");
            AlertBox box = null;
            Assert.True(Play.Frames(() => (box = Find<AlertBox>()) != null));
            Assert.Equal(Strings._(Strings.RechargePleaseWait), box.labelContent.text);
            List<object> orders = (List<object>)play.Server.Store.GetPlayer(RoleData.Own().PlayerID)["recharge_orders"];
            Dictionary<string, object> order = (Dictionary<string, object>)Assert.Single(orders);
            Assert.Equal("2", order["goods_id"]);
            Assert.Equal("unpaid", order["state"]);
            play.ChangePlayer(p => { });
            Assert.Equal(gold, RoleData.Own().YuanBao);
        }
    }
}
