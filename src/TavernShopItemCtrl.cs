/*
 * Drives one card-pack tile in the tavern shop. InitCards stores the goods and parent, then InitUi
 * sets prices, currency icons, titles, the free-draw countdown and the extra counters kept for
 * goods 30. A coroutine counts _refreshTime down once a second, and for type-1 goods it turns the
 * tile free when the count passes zero. A click runs BuyEvent, which checks the balance for the
 * currency, then BuyCard, which sends the purchase, shows awards through BonuGoodsDialogCtrl,
 * reloads the player data and resets the free countdown. The last select type is static and shared
 * across tiles, and it is used by the dialog's "go on" button to repeat a purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DataResource;
using System;

public class TavernShopItemCtrl : Controller
{
    private GoodsModel _currentGoods;
    public GameObject textureGo;
    public GameObject orderCountTip;
    public UILabel orderLabel;
    public GameObject countDownGo;
    public UILabel countDownLabel;
    public GameObject nextOrangeCardTip;
    public UILabel nextOrangeLabel;
    public GameObject cardTenOrder;
    public UILabel cardTenOrderLabel;
    public UILabel title;
    public UILabel title2;
    public UILabel descLabel;
    public GameObject btnBuy1;
    public GameObject btnFree;
    public GameObject btnBuy10;

    public UILabel btnBuy1Label;           //Select Card Type
    public UILabel btnFreeLabel;           //免费选择卡牌
    public UILabel btnBuy101Label;       //选择十张卡牌

    public GameObject goPrice1;
    public GameObject goPrice10;

    public GameObject rpFree;
    public GameObject rpBuy1;
    public GameObject rpBuy10;
    private RedPointDialogCtrl _rpFree;
    private RedPointDialogCtrl _rpBuy1;
    private RedPointDialogCtrl _rpBuy10;

    /// <summary>
    /// Set by SetFree when the countdown ends and cleared after a free purchase. InitUi reads it to
    /// hide the paid single button.
    /// </summary>
    private bool _isFreeCard;
    /// <summary>
    /// Seconds until the free draw. It drops once a second to -1, and any value below 0 means free.
    /// </summary>
    private int _refreshTime = 0;
    //相关数据信息
    private RoleData _role;
    private TavernShopCtrl _parentCtrl;
    /// <summary>
    /// Set while goods 30 can be paid with shenJiangLing tokens. BuyEvent clears it when it skips
    /// the YuanBao check.
    /// </summary>
    private bool _isCostShenJiangLing;
    /// <summary>
    /// Static, so the "go on" button repeats the type chosen last on any tile.
    /// </summary>
    private static CardSelectType _lastSelectType = 0;

    void Awake()
    {
        // Every tip starts hidden. InitUi and the refresh methods show only the ones that apply to
        // the goods.
        countDownGo.SetActive(false);
        nextOrangeCardTip.SetActive(false);
        orderCountTip.SetActive(false);
        cardTenOrder.SetActive(false);
    }

    void Start()
    {
            btnBuy1Label.text = Strings.@_(Strings.ThatCard[1]);
            btnFreeLabel.text = Strings.@_(Strings.ThatCard[0]);
            btnBuy101Label.text = Strings.@_(Strings.ThatCard[2]);
    }

    void Update()
    {
    }


    public void InitCards(TavernShopCtrl parentCtrl, GoodsModel goods)
    {
        _currentGoods = goods;
        _parentCtrl = parentCtrl;
        
        InitUi(goods);
    }

    private void InitUi(GoodsModel goods)
    {
        _role = RoleData.Own();
        // The countdown starts before the buttons are set, so _refreshTime already has a value
        // when the coroutine first runs.
        SetCoundDown();
        SetPrice(goPrice1, goods.price);
        SetPrice(goPrice10, goods.priceCard10);
        // Package 1 never offers a free draw, so only the paid single button is shown and no
        // countdown appears.
        if (goods.package_id == 1)
        {
            btnFree.SetActive(false);
            btnBuy1.SetActive(true);
        }
        else
        {
            countDownGo.SetActive(true);
        }
        if (goods.priceCard10 != 0)
        {
            btnBuy10.SetActive(true);
            goPrice10.SetActive(true);
        }
        else
        {
            btnBuy10.SetActive(false);
            goPrice10.SetActive(false);
        }

        if (goods.price != 0)
        {
            // The paid single button stays hidden while a free draw is available.
            btnBuy1.SetActive(!_isFreeCard);
            goPrice1.SetActive(true);
        }
        else
        {
            btnBuy1.SetActive(false);
            goPrice1.SetActive(false);
        }
        if (!string.IsNullOrEmpty(goods.describe))
        {
            // The description is placed where "#" appears in the rarity string.
            descLabel.text = Strings.@_(Strings.BuyCardsRarity).Replace("#", goods.describe);
        }
        if (goods.mPackageName != null)
        {
            // A comma splits the package name into two titles; "A,B" sets title to "A" and title2
            // to "B". With no comma, title2 is left as it is.
            string[] str = goods.mPackageName.Split(',');
            title.text = str[0];
            if (str.Length > 1)
            {
                title2.text = str[1];
            }
        }
        refreshCurrCost();
        RefreshBuyCardCount();
        string iconPath = string.Empty;
        // Goods 30 takes its icon from the Language folder, and all other goods from ShopIcons.
        if (_currentGoods.id == 30)
        {
            iconPath = "Language/";
        }
        else
        {
            iconPath = "ShopIcons/";
        }
        TextureLoader.BeginLoad(textureGo, iconPath + goods.image, delegate (StTxtResponse rst)
        {
            // The load finishes later, so the tile object is checked before it is resized.
            if (textureGo != null)
            {
                textureGo.GetComponent<UITexture>().MakePixelPerfect();
            }
        });
    }
    private void refreshCurrCost()
    {
        if (_currentGoods.currency != null)
        {
            if (_currentGoods.currency.Equals("daobi"))
            {
                // The Type sprite of both price objects follows the currency. "pp" also rescales
                // it to 20 by 25.
                SetSprite(goPrice1, "Type", "date_logo_gold");
                SetSprite(goPrice10, "Type", "date_logo_gold");
            }
            else if (_currentGoods.currency.Equals("pp"))
            {
                SetSprite(goPrice1, "Type", "money");
                SetSprite(goPrice10, "Type", "money");
                goPrice1.transform.FindChild("Type").localScale = new Vector3(20F, 25F, 1F);
                goPrice10.transform.FindChild("Type").localScale = new Vector3(20F, 25F, 1F);
            }
            else if (_currentGoods.currency.Equals("yong_order"))
            {
                if (_currentGoods.package_id == 1)
                {
                    SetSprite(goPrice1, "Type", "date_logo_recruit");
                    SetSprite(goPrice10, "Type", "date_logo_recruit");
                }
                else
                {
                    SetSprite(goPrice1, "Type", "date_logo_cash");
                    SetSprite(goPrice10, "Type", "date_logo_cash");
                }
                // Shows the player's recruit orders. The ten-draw red point appears once they
                // cover the ten price, for example 12 orders against a price of 10.
                int orders = _role.r_num;
                orderLabel.text = Strings.@_(Strings.NowZhaoMuling).Replace("#", orders.ToString());
                orderCountTip.SetActive(true);
                if (orders >= _currentGoods.priceCard10)
                {
                    showRedPoint(true, rpBuy10, ref _rpBuy10);
                }
            }

            // Guide only for package 3 and only when the player's level equals the open level
            // exactly. It points at the free button if that is shown, otherwise at the single buy
            // button.
            if (_currentGoods.package_id == 3 && RoleData.Own().Lv == LevelOpenSystem.openLv(LevelOpenSystem.LOpenType.ninbeiI))
            {
                StoryGuideDialogCtrl.ShowGuide(StoryGuideDialogCtrl.GuideType.GuideXElse);
                if (btnFree.activeSelf)
                {
                    StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideDialogCtrl.GuideType.GuideXElse, 0, btnFree);
                }
                else if (btnBuy1.activeSelf)
                {
                    StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideDialogCtrl.GuideType.GuideXElse, 0, btnBuy1);
                }
            }
        }


    }

    private void RefreshBuyCardCount()
    {
        if (_currentGoods.id == 30)
        {
            // Draws left before the next orange card, for example cardCount 10 minus buyCardCount
            // 3 gives 7.
            int count = RoleData.Own().cardCount - RoleData.Own().buyCardCount;
            nextOrangeLabel.text = Strings.@_(Strings.NextCountToOrangeCardTip).Replace("#", count.ToString());
            nextOrangeCardTip.SetActive(true);
            // While tokens remain, the ten-draw shows the token icon at price 1. Otherwise the
            // currency icon and priceCard10 are set again, which also replaces a token icon left
            // from an earlier refresh.
            if (RoleData.Own().shenJiangLing_Order > 0)
            {
                _isCostShenJiangLing = true;
                SetSprite(goPrice10, "Type", "date_logo_sjl");
                SetPrice(goPrice10, 1);
            }
            else
            {
                if (_currentGoods.currency.Equals("daobi"))
                {
                    SetSprite(goPrice1, "Type", "date_logo_gold");
                    SetSprite(goPrice10, "Type", "date_logo_gold");
                }
                else if (_currentGoods.currency.Equals("pp"))
                {
                    SetSprite(goPrice1, "Type", "money");
                    SetSprite(goPrice10, "Type", "money");
                    goPrice1.transform.FindChild("Type").localScale = new Vector3(20F, 25F, 1F);
                    goPrice10.transform.FindChild("Type").localScale = new Vector3(20F, 25F, 1F);
                }
                else if (_currentGoods.currency.Equals("yong_order"))
                {
                    if (_currentGoods.package_id == 1)
                    {
                        SetSprite(goPrice1, "Type", "date_logo_recruit");
                        SetSprite(goPrice10, "Type", "date_logo_recruit");
                    }
                    else
                    {
                        SetSprite(goPrice1, "Type", "date_logo_cash");
                        SetSprite(goPrice10, "Type", "date_logo_cash");
                    }
                }
                SetPrice(goPrice10, _currentGoods.priceCard10);
            }
            cardTenOrderLabel.text = Strings.@_(Strings.ShenJiangLingCountTip).Replace("#", RoleData.Own().shenJiangLing_Order.ToString());
            cardTenOrder.SetActive(true);
        }
        else
        {
            nextOrangeCardTip.SetActive(false);
        }
    }
    #region 货币设置方法

    private void SetCoundDown()
    {
        RefreshTimeBy(GetCountDownTime());
        // The coroutine is stopped before it is started so a repeated InitUi leaves a single
        // countdown running.
        StopCoroutine("RefreshTime");
        StartCoroutine("RefreshTime");
    }

    private void RefreshTimeBy(List<int> countDownTime)
    {
        string countDownStr = string.Empty;
        int serverTime = countDownTime[0];
        int resetTime = countDownTime[1];

        int nowTime = TimeSystem.GetInstance().ServerTime;//得到当前服务器时间

        //数值计算
        int diffTime = nowTime - serverTime;//得到与服务器端记录时间不同的秒数
        // Time left is the reset period minus the time elapsed since the server's mark. Mark 1000,
        // now 1300 and reset 600 give 300. Package 1 has mark 0.
        _refreshTime = resetTime - diffTime;//秒数

    }

    private void CheckRefresh(object obj)
    {
        if (_refreshTime >= 0)
        {
            _refreshTime -= 1;
        }
    }

    IEnumerator RefreshTime()
    {
        while (true)
        {
            // Only type-1 goods update the label and the free red point. The count still runs for
            // every tile.
            if (_currentGoods.type == 1)
            {
                if (_refreshTime < 0)
                {
                    // Once the count passes zero the tile switches to free and shows a zero
                    // countdown. This repeats every second until a free purchase resets
                    // _refreshTime.
                    SetFree();
                    showRedPoint(true, rpFree, ref _rpFree);
                    countDownLabel.text = Strings.@_(Strings.ThatCard[3]).Replace("#", TimeSystem.ConvertToTime(0).ToString());
                }
                else
                {
                    countDownLabel.text = Strings.@_(Strings.ThatCard[3]).Replace("#", TimeSystem.ConvertToTime(_refreshTime).ToString());
                    showRedPoint(false, rpFree, ref _rpFree);
                }
            }
            yield return new WaitForSeconds(1F);
            // Decrements after the wait and stops at -1, so the free state is reached one second
            // after 0 is shown.
            if (_refreshTime >= 0)
            {
                _refreshTime -= 1;
            }
        }
    }

    private List<int> GetCountDownTime()
    {
        List<int> countdown = new List<int>();
        int serverTime = 0;
        int resetTime = 0;
        // Returns [server mark, reset period]. Package ids other than 1 to 3 give [0, 0].
        if (_currentGoods.package_id == 1)
        {
            resetTime = int.Parse(ConfigSystem.GetInstance().GetParamByKey("yong_countdown").ToString());
        }
        else if (_currentGoods.package_id == 2)
        {
            serverTime = RoleData.Own().ming_countdown;
            resetTime = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ming_countdown").ToString());
        }
        else if (_currentGoods.package_id == 3)
        {
            serverTime = RoleData.Own().shen_countdown;
            resetTime = int.Parse(ConfigSystem.GetInstance().GetParamByKey("shen_countdown").ToString());
        }
        countdown.Add(serverTime);
        countdown.Add(resetTime);
        return countdown;
    }

    private void SetFree()
    {
        // Package 1 never becomes free, even after its countdown ends.
        if (_currentGoods.package_id != 1)
        {
            _isFreeCard = true;
            SetMianFeiBtn(true);
        }
    }

    private void SetMianFeiBtn(bool isShow)
    {
        // Free and paid single buttons are shown one at a time.
        btnFree.SetActive(isShow);
        btnBuy1.SetActive(!isShow);
    }

    private void SetPrice(GameObject goPrice, int price)
    {
        // A zero price hides the price object instead of showing "0".
        if (price == 0)
        {
            goPrice.SetActive(false);
        }
        else
        {
            goPrice.SetActive(true);
            SetText(goPrice, "Value", price);
        }
    }

    #endregion

    #region 按钮 购买

    void OnClickBtnFree()
    {
        // A free click is a single draw that skips the balance check.
        BuyEvent(CardSelectType.Select1, true);
    }

    void OnClickBtnBuy1()
    {
        BuyEvent();
    }

    void OnClickBtnBuy10()
    {
        BuyEvent(CardSelectType.Select10);
    }

    #endregion

    #region buy card

    private void BuyEvent(CardSelectType selectType = CardSelectType.Select1, bool isFree = false)
    {
        // Recorded before any check, so the "go on" button repeats this type even if the check
        // below refuses the purchase.
        _lastSelectType = selectType;
        Debug.Log("============ buy goods event rec and the goods id is :" + _currentGoods.id);
        #region 货币判定
        if (!isFree)
        {
            int movedMoney = _currentGoods.price;
            int costMoney = 0;
            // Cost follows the select type. Any other type gets int.MaxValue, which the balance
            // checks below reject for any balance under that value.
            if (selectType == CardSelectType.Select1)
            {
                costMoney = movedMoney;
            }
            else if (selectType == CardSelectType.Select5)
            {
                costMoney = _currentGoods.priceCard5;
            }
            else if (selectType == CardSelectType.Select10)
            {
                costMoney = _currentGoods.priceCard10;
            }
            else
            {
                costMoney = int.MaxValue;
            }

            // Only daobi, tongqian and yong_order are checked. Goods in any other currency go
            // straight to BuyCard.
            if (_currentGoods.currency.Equals("daobi"))
            {
                // Goods 30 paid with tokens skips the YuanBao check and uses up the flag.
                if (_currentGoods.id == 30 && _isCostShenJiangLing)
                {
                    _isCostShenJiangLing = false;
                }
                else if (_role.YuanBao < costMoney)
                {
                    // A YuanBao shortage offers a modal whose OK opens the recharge tab of the
                    // shop. The other shortages show only a short message.
                    AlertBox.OnOk agw = delegate() {
                        Init.GotoShopWithTag(Init.ShopTag.Recharge);
                    };
                    AlertManager.ShowModal(Strings.@_(Strings.MoreDaobiRequired), agw);
                    return;
                }
            }
            else if (_currentGoods.currency.Equals("tongqian"))
            {
                if (_role.Tongqian < costMoney)
                {
                    AlertManager.ShowMini(Strings.@_(Strings.MoreGoldRequired));
                    return;
                }
            }
            else if (_currentGoods.currency.Equals("yong_order"))
            {
                if (_role.r_num < costMoney)
                {
                    AlertManager.ShowMini(Strings.@_(Strings.MoreRecruitRequired));
                    return;
                }
            }
        }
        #endregion

        BuyCard(selectType, isFree);
    }

    private void BuyCard(CardSelectType selectType, bool isFree = false)
    {
        //是否卡牌达上线
        if (Common.IfCardsUpperLimit())
        {
            Debug.Log("卡牌超上限");
            return;
        }

        // Sent as isFree: 1 for a paid purchase, 2 for a free one.
        int isMianFei = 1;//0:失败；1：成功；2：免费
        if (isFree)
        {
            isMianFei = 2;
        }
        

        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("card_package_id", _currentGoods.id);
        data.Add("select_type", (int)selectType);
        data.Add("isFree", isMianFei);
        // The dialog callbacks are registered before the request, so the award dialog can call
        // back into this tile.
        BonuGoodsDialogCtrl.onInitGoOnBtn = new BonuGoodsDialogCtrl.OnInitGoOn(OnInitGoOnBtn);
        BonuGoodsDialogCtrl.onDoClickGoOnBtn = new BonuGoodsDialogCtrl.OnDoClickGoOn(OnDoClickGoOnBtn);
        // NetLoading's own award popups are turned off during the request, because this tile shows
        // the awards itself. Only needShowBonusCard is turned back on in the reply.
        NetLoading.needShowAwardsDialog = false;
        NetLoading.needShowBonusCard = false;
        DataHelper.GetInstance().SendDataAsync(5, 510, data, false, (m, s, rst) =>
        {
            NetLoading.needShowBonusCard = true;
            int purchaseResult = int.Parse(rst["result_out"].ToString());
            // result_out 1 means the player lacks resources. The message is shown and nothing is
            // refreshed.
            if (purchaseResult == 1)
            {
                AlertManager.ShowMini(Strings.@_(Strings.MoreResourceRequired));
                return;
            }

            //显示恭喜获得商品
            List<AwardData> awards = NetLoading.lastAwards;
            ShowGoods(awards);

            //信息刷新
            var playerInfo = EDJson.Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;
            List<AwardData> elseAwards = new List<AwardData>();
            if (rst.ContainsKey("else_bonus")) {
                elseAwards = AwardSystem.GetAwardsByNetRst(rst, "else_bonus");
            }
            if (elseAwards.Count>0) {
                AwardElseDialogCtrl.Show(elseAwards);
            }
            RoleData.Own().LoadPlayInfo(playerInfo);
            BonuGoodsDialogCtrl.RefershValue();

            // After a free draw the free button is hidden and the countdown restarts at the full
            // reset period from config.
            if (isMianFei == 2)
            {
                _isFreeCard = false;
                SetMianFeiBtn(false);
                List<int> countdown = new List<int>();
                countdown = GetCountDownTime();
                _refreshTime = countdown[1];
            }
            int orders = _role.r_num;
            orderLabel.text = Strings.@_(Strings.NowZhaoMuling).Replace("#", orders.ToString());
            // The ten-draw red point is removed when orders fall below the ten price. It is not
            // shown again here.
            if (orders < _currentGoods.priceCard10)
            {
                showRedPoint(false, rpBuy10, ref _rpBuy10);
            }
            RefreshBuyCardCount();
        }, delegate ()
        {
            // On failure the pending init callback is dropped, so a later dialog does not call
            // into this tile.
            BonuGoodsDialogCtrl.onInitGoOnBtn = null;
        });
    }

    #endregion

    void ShowGoods(List<AwardData> awards)
    {
        // The award dialog is attached to the parent grid's object.
        BonuGoodsDialogCtrl.Show(awards, _parentCtrl.gridGo.gameObject);
    }

    void OnInitGoOnBtn(GameObject btnGoOn, GameObject btnGoBack, GameObject TS, UILabel tsValue)
    {
        // Clears itself so it runs once per purchase.
        BonuGoodsDialogCtrl.onInitGoOnBtn = null;
        btnGoOn.SetActive(true);
        // Package 10 uses its own caption for the continue button.
        btnGoOn.GetComponentInChildren<UILabel>().text = _currentGoods.package_id == 10? Strings.@_(Strings.GoOnBuyCards_1):Strings.@_(Strings.GoOnBuyCards);

        // The draws-left counter appears only after a single draw of goods 30.
        if (_currentGoods.id == 30 && _lastSelectType == CardSelectType.Select1)
        {
            TS.SetActive(true);
            int count = _role.cardCount - _role.buyCardCount;
            tsValue.text = count.ToString();
        }
        else
        {
            TS.SetActive(false);
        }
        StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideDialogCtrl.GuideType.GuideXElse, 1, btnGoBack,null, true);//判断是否有引导
    }
    
    void OnDoClickGoOnBtn()
    {
        // Clears itself, then repeats the last select type as a paid purchase, since isFree
        // defaults to false.
        BonuGoodsDialogCtrl.onDoClickGoOnBtn = null;
        BuyEvent(_lastSelectType);
    }

    #region reddot
    /// <summary>
    /// The ref parameter lets the created marker be stored in the caller's field. A marker is
    /// created only when none exists, and it is destroyed and cleared when hidden.
    /// </summary>
    private void showRedPoint(bool isShowRp, GameObject rpAnchor, ref RedPointDialogCtrl _rp)
    {
        if (isShowRp)
        {
            if (_rp == null)
            {
                _rp = RedPointDialogCtrl.Show(rpAnchor, 0, 10, false, "3DUI");
            }
        }
        else
        {
            if (_rp != null)
            {
                _rp.DestoryGo();
                _rp = null;
            }
        }
    }
    #endregion
}
