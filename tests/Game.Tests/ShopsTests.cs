using System;
using UnityEngine;
using Xunit;
using static Play;

// The shops job as a player goes through it: the tavern's card packs, a paid draw, a free draw
// when the pack's countdown has run out (no Free while it runs, in the tavern and the shop's card
// packs, and the home's tavern red point only while one is ready), a draw the player cannot pay
// for; and the header's shortcut buy of copper for gold; a trade in the mystery shop.
public class ShopsTests
{
    [Fact]
    public void ShortcutBuyMysteryTradeAndTavernDrawsPaidAndFreeRefusingWhatThePlayerCannotPay()
    {
        using (Play play = Play.AtHome())
        {
            // The tavern opens at level 2 and the mystery shop at 3 (t_lv_open.json 7, 37).
            play.ChangePlayer(p => p["lv"] = 3L);
            // The header's shortcut buy: 10000 copper for 10 gold, then for 15, the shop's rising
            // price of copper by the count they share.
            int copper = RoleData.Own().Tongqian, gold = RoleData.Own().YuanBao;
            HeadFrameBehaviour.GetInstance().SendMessage("BuyTongQian");
            ShortcutBuyCtrl shortcut = null;
            Assert.True(Play.Frames(() => (shortcut = Find<ShortcutBuyCtrl>()) != null));
            shortcut.SendMessage("OnClickBuy");
            Assert.True(Play.Frames(() => RoleData.Own().Tongqian == copper + 10000));
            Assert.Equal(gold - 10, RoleData.Own().YuanBao);
            Assert.True(Play.Frames(() => shortcut.costAnchor.GetComponentInChildren<AwardItemUICtrl>().labelNum.text == "15"));
            shortcut.SendMessage("OnClickBuy");
            Assert.True(Play.Frames(() => RoleData.Own().Tongqian == copper + 20000));
            Assert.Equal(gold - 25, RoleData.Own().YuanBao);
            shortcut.SendMessage("OnClickClose");

            // The mystery shop: 5000 copper for 10 gold, marked exchanged until a refresh.
            UICamera.Notify(Find<HomeScene>().btnMystery, "OnClick", null);
            MysteryShopItemCtrl goods = null;
            Assert.True(Play.Frames(() => (goods = Find<MysteryShopItemCtrl>()) != null));
            Assert.False(goods.hasDuiHuan.gameObject.activeInHierarchy);
            goods.SendMessage("OnClickDuiHuan");
            Assert.True(Play.Frames(() => RoleData.Own().Tongqian == copper + 25000));
            Assert.Equal(gold - 35, RoleData.Own().YuanBao);
            // Back home, the tavern's red point: a new player's free draws are ready.
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => Find<HomeScene>() != null && Find<HomeScene>().rPTavernShop.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));

            UICamera.Notify(Find<HomeScene>().btnTavernShop, "OnClick", null);
            TavernShopItemCtrl[] packs = null;
            Assert.True(Play.Frames(() => (packs = ObjectManage.GetBaseObject("Panel").GetComponentsInChildren<TavernShopItemCtrl>()).Length == 3));
            TavernShopItemCtrl recruit = Array.Find(packs, p => p.name == "Item00000001");
            TavernShopItemCtrl famous = Array.Find(packs, p => p.name == "Item00000002");
            TavernShopItemCtrl divine = Array.Find(packs, p => p.name == "Item00000003");

            // One recruit card for 1000 copper: the drawn card is shown and the copper is gone.
            copper = RoleData.Own().Tongqian;
            recruit.SendMessage("OnClickBtnBuy1");
            BonuGoodsDialogCtrl dialog = null;
            Assert.True(Play.Frames(() => (dialog = Find<BonuGoodsDialogCtrl>()) != null && dialog.awardsAnchor.childCount > 0));
            Assert.Equal(copper - 1000, RoleData.Own().Tongqian);
            dialog.SendMessage("OnClickClose");

            // A new player's famous pack is free: the draw costs no gold and the countdown restarts.
            gold = RoleData.Own().YuanBao;
            Assert.True(Play.Frames(() => famous.btnFree.activeSelf));
            famous.SendMessage("OnClickBtnFree");
            Assert.True(Play.Frames(() => !famous.btnFree.activeSelf && Find<BonuGoodsDialogCtrl>() != null));
            Assert.Equal(gold, RoleData.Own().YuanBao);
            // The divine pack's free draw too: none is left ready.
            divine.SendMessage("OnClickBtnFree");
            Assert.True(Play.Frames(() => !divine.btnFree.activeSelf));

            // Ten divine cards cost 450 gold, more than the player has: the game asks to recharge.
            divine.SendMessage("OnClickBtnBuy10");
            AlertBox box = null;
            Assert.True(Play.Frames(() => (box = Find<AlertBox>()) != null));
            Assert.Equal("Not enough gold", box.labelContent.text);
            Assert.Equal(gold, RoleData.Own().YuanBao);

            // Entered again while the famous pack's countdown runs, the tavern and the shop's card
            // packs show "Draw once" and no Free; the home's red points, once the player's state
            // is back (the sign-in's), have none on the tavern.
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => Find<HomeScene>() != null && Find<HomeScene>().RPSignBonus.GetComponentsInChildren<RedPointDialogCtrl>().Length == 1));
            Assert.Empty(Find<HomeScene>().rPTavernShop.GetComponentsInChildren<RedPointDialogCtrl>());
            UICamera.Notify(Find<HomeScene>().btnTavernShop, "OnClick", null);
            Assert.True(Play.Frames(() => (famous = Array.Find(FindAll<TavernShopItemCtrl>(), p => p.name == "Item00000002")) != null && famous.btnBuy1.activeSelf));
            Assert.False(famous.btnFree.activeSelf);
            HeadFrameBehaviour.GetInstance().OnClickReturn();
            Assert.True(Play.Frames(() => Find<HomeScene>() != null));
            UICamera.Notify(Find<HomeScene>().btns.GetComponentInChildren<BtnGotoShop>().gameObject, "OnClick", null);
            LoadGoodsInfor shop = null;
            Assert.True(Play.Frames(() => (shop = Find<LoadGoodsInfor>()) != null));
            UICamera.Notify(shop.checkCardPackage.gameObject, "OnClick", null);
            LoadGoods famousGoods = null;
            Assert.True(Play.Frames(() => (famousGoods = Array.Find(FindAll<LoadGoods>(), g => g.name == "Item00000002")) != null && famousGoods.btnBuy1.activeSelf));
            Assert.False(famousGoods.btnMianFei.activeSelf);
        }
    }
}
