/*
 * Builds and runs one shop tile for a single goods record. InitGood supplies the record and the
 * owning LoadGoodsInfor before Start runs. Start then lays out buttons, price labels, currency
 * icons and counters from goods.type, package_id and the prices. For card packages, a
 * System.Threading.Timer lowers refreshTime once a second, and a coroutine reads it every second
 * to show either the remaining time or, once it drops below zero, the free button and its red
 * point. Each click goes through BugEvent, which checks the player's balance on paid buys and then
 * calls BuyCard, BuyDaobi or BuyCommon. Their server callbacks reload RoleData and redraw the
 * tile, while _lastSelectType and the BonuCardsDialogCtrl callbacks let the result dialog repeat
 * the last draw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System;

public class LoadGoods : Controller
{
    /// <summary>
    /// Set only through InitGood. If it is still null when Start runs, Start logs an error and
    /// builds nothing.
    /// </summary>
    public DataResource.GoodsModel goods;
    public GameObject BonusCardPrefab;
    /// <summary>
    /// btnBuy and goPrice serve every non-card goods type. The numbered buttons and prices are the
    /// 1, 5 and 10 draws of a card package.
    /// </summary>
    public GameObject btnBuy;			// single type
    public GameObject btnBuy1;
    public GameObject btnBuy5;
    public GameObject btnBuy10;
    public GameObject goPrice;			// single type
    public GameObject goPrice1;
    public GameObject goPrice5;
    public GameObject goPrice10;
    public GameObject Countdown;
    public GameObject buyCardCount;
    public GameObject countDown;
    /// <summary>
    /// Shown in place of btnBuy1 once the free draw is available. SetMianFeiBtn always shows
    /// exactly one of the two.
    /// </summary>
    public GameObject btnMianFei;		// free btn
    public GameObject Num;
    public GameObject goImg;
    public GameObject textureFrame;
    public GameObject frameBg1;
    public GameObject frameBg2;
    public GameObject imageContent;
    public GameObject imgGo;
    public GameObject rpFree;
    public GameObject rpBuy1;
    public GameObject rpBuy10;

    public UILabel title;
    public Transform titleTrans;

    /// <summary>
    /// Assigned in Start, so RefreshBuyCardCount, RefreshBuyCount and the Buy* limit checks need
    /// Start to have run first.
    /// </summary>
    RoleData roleSystem;

    UILabel timeLable;                  // 倒计时时间
    public GameObject zhaomulingCountTip;		// 当数量大于某个数设置 显示提示
    public UILabel zhamuling;			//显示当前数量
    /// <summary>
    /// Owning list controller. It provides the dicExpend price table read by getExpendCommon, and
    /// BuyCommon refreshes that table through it.
    /// </summary>
    LoadGoodsInfor _shopCtrl;

    /// <summary>
    /// Seconds left before the free draw. RefreshTimeBy computes it, CheckRefresh lowers it on the
    /// timer thread, and BuyCard resets it to the full duration after a free draw.
    /// </summary>
    int refreshTime;                     // 刷新倒计时时间
    Timer _refreshTimer;
    /// <summary>
    /// Becomes true when Set switches the tile to the free button, and false again after a free
    /// draw succeeds.
    /// </summary>
    bool isFreeCard = false;                   // 是否为免费卡牌
    /// <summary>
    /// Each handle is null while no red point is shown. showRedPoint creates the point at most once
    /// and clears the handle when it destroys it.
    /// </summary>
    RedPointDialogCtrl _rpFree = null;  // 免费红点
    RedPointDialogCtrl _rpBuy1 = null;  // 1次购买红点
    RedPointDialogCtrl _rpBuy10 = null; // 10次购买红点
    /// <summary>
    /// Static, so the choice is shared by every tile and outlives the one that made it.
    /// OnDoClickGoOnBtn replays it when the player draws again.
    /// </summary>
    static DataResource.CardSelectType _lastSelectType = DataResource.CardSelectType.Select1;

    /// <summary>
    /// Values match the integer goods.type. LoadGoodsInfor asks for tabs with these same numbers 1
    /// to 4.
    /// </summary>
    private enum TypeGood
    {
        CardPackage = 1,
        Daobi = 2,
        MaterialCard = 3,
        Common = 4
    }

    /// <summary>
    /// Read only for Common goods, where it decides between a material-card draw and a plain
    /// purchase.
    /// </summary>
    private enum SubTypeGood
    {
        MaterialCard = 1,
        Common =2
    }

    /// <summary>
    /// LoadGoodsInfor calls this right after instantiating the prefab. That is after Awake but
    /// before Start, so only Start and later code may rely on goods and _shopCtrl.
    /// </summary>
    public void InitGood(LoadGoodsInfor shopCtrl,DataResource.GoodsModel goods)
    {
        this.goods = goods;
        _shopCtrl = shopCtrl;
    }

    /// <summary>
    /// Wires the five buttons' clicks. Every button reference must be set on the prefab, or
    /// UIEventListener.Get has no object to attach to.
    /// </summary>
    private void Awake()
    {
        UIEventListener.Get(btnBuy).onClick = OnClickBtnBuy;
        UIEventListener.Get(btnBuy1).onClick = OnClickBtnBuy1;
        UIEventListener.Get(btnBuy5).onClick = OnClickBtnBuy5;
        UIEventListener.Get(btnBuy10).onClick = OnClickBtnBuy10;
        UIEventListener.Get(btnMianFei).onClick = OnClickBtnBuyMianFei;
    }

    private void Start()
    {
        zhaomulingCountTip.SetActive(false);
        roleSystem = RoleData.Own();

        if (goods != null)
        {
            if (goods.type == (int)TypeGood.CardPackage)
            {
                // Must come before the button setup below. The coroutine started here runs its
                // first pass at once, and if the countdown has already expired it calls Set, which
                // sets isFreeCard and swaps in the free button.
                SetCoundDown();
                btnBuy.SetActive(false);
                // A price of 0 makes SetPrice hide the single goPrice, which card packages do not
                // use.
                SetPrice(goPrice, 0);
                SetPrice(goPrice1, goods.price);
                SetPrice(goPrice5, goods.priceCard5);
                SetPrice(goPrice10, goods.priceCard10);

                // Package 1 never offers a free draw. The free button and countdown are hidden
                // here, and Set ignores this package.
                if (goods.package_id == 1)
                {
                    btnMianFei.SetActive(false);
                    btnBuy1.SetActive(true);
                    Countdown.SetActive(false);
                }

                // btnBuy1 and btnMianFei share one position. It moves to x = -58 only when a
                // 10-draw exists, to leave room for btnBuy10; otherwise it keeps the prefab's x.
                Vector3 v = btnBuy1.transform.localPosition;
                if (goods.priceCard10 != 0)
                {
                    btnBuy10.SetActive(true);
                    goPrice10.SetActive(true);

                    v.x = -58;
                }
                else
                {
                    btnBuy10.SetActive(false);
                    goPrice10.SetActive(false);
                }
                btnBuy1.transform.localPosition = v;
                btnMianFei.transform.localPosition = v;

                if (goods.price != 0)
                {
                    // Reads isFreeCard so a free button already shown by the first coroutine pass
                    // is not covered by the paid button.
                    btnBuy1.SetActive(!isFreeCard);
                    goPrice1.SetActive(true);
                }
                else
                {
                    btnBuy1.SetActive(false);
                    goPrice1.SetActive(false);
                }

                if (goods.priceCard5 != 0)
                {
                    btnBuy5.SetActive(true);
                    goPrice5.SetActive(true);
                }
                else
                {
                    btnBuy5.SetActive(false);
                    goPrice5.SetActive(false);
                }

                imageContent.transform.localPosition = new Vector3(0, 70, 0);
                titleTrans.localPosition = Vector3.zero;
                imgGo.transform.localScale = Vector3.one * 0.95f;
                frameBg2.SetActive(false);
                frameBg1.SetActive(true);
                // Only goods id 30 shows a remaining count here. Every other card package hides
                // that counter.
                RefreshBuyCardCount(); // 刷新卡牌背包购买数量

            } // 如果是英雄卡包

            // All non-card goods share one buy button and one price, and have no countdown.
            if (goods.type != (int)TypeGood.CardPackage)
            {
                btnBuy.SetActive(true);
                btnBuy1.SetActive(false);
                btnBuy5.SetActive(false);
                btnBuy10.SetActive(false);
                btnMianFei.SetActive(false);

                frameBg1.SetActive(false);
                frameBg2.SetActive(true);
                imageContent.transform.localPosition = new Vector3(0, 56f, 0);
                titleTrans.localPosition = new Vector3(0, -15, 0);
                btnBuy.transform.localPosition = new Vector3(0, -138, 0);
                goPrice.SetActive(true);
                goPrice1.SetActive(false);
                goPrice5.SetActive(false);
                goPrice10.SetActive(false);
                countDown.transform.parent.gameObject.SetActive(false);

                // Common goods show how many purchases remain. RefreshBuyCount also writes the
                // price from _shopCtrl's table, which LoadGoodsInfor fills before it creates type
                // 4 tiles.
                if (goods.type == (int)TypeGood.Common)
                {
                    Num.transform.parent.gameObject.SetActive(true);
                    RefreshBuyCount();
                }
            }

            if (goods.describe != null)
            {
                transform.FindChild("Describe/Tag").GetComponent<UILabel>().text = goods.describe;
            }

            if (goods.mPackageName != null)
            {
                title.text = goods.mPackageName;
            }

            // Common goods get their price label from RefreshBuyCount, so goods.price must not
            // overwrite it here.
            if (goods.type != (int) TypeGood.Common)
            {
                goPrice.transform.FindChild("Value").GetComponent<UILabel>().text = goods.price.ToString();
            }

            // Picks the price icons. Any currency other than these three keeps the prefab's
            // sprites.
            if (goods.currency != null)
            {
                if (goods.currency.Equals("daobi"))
                {
                    SetSprite(goPrice, "Type", "date_logo_gold");
                    SetSprite(goPrice1, "Type", "date_logo_gold");
                    SetSprite(goPrice5, "Type", "date_logo_gold");
                    SetSprite(goPrice10, "Type", "date_logo_gold");
                }
                else if (goods.currency.Equals("pp"))
                {
                    SetSprite(goPrice, "Type", "money");
                    SetSprite(goPrice1, "Type", "money");
                    SetSprite(goPrice5, "Type", "money");
                    SetSprite(goPrice10, "Type", "money");
                    // This icon is given an explicit 20 by 25 scale on all four price objects.
                    goPrice.transform.FindChild("Type").localScale = new Vector3(20f, 25f, 1f);
                    goPrice1.transform.FindChild("Type").localScale = new Vector3(20f, 25f, 1f);
                    goPrice5.transform.FindChild("Type").localScale = new Vector3(20f, 25f, 1f);
                    goPrice10.transform.FindChild("Type").localScale = new Vector3(20f, 25f, 1f);
                }
                else if (goods.currency.Equals("yong_order"))
                {
                    SetSprite(goPrice, "Type", "date_logo_cash");
                    // Package 1 shows its 1 and 10 draw prices with its own icon, while the 5-draw
                    // and single price keep the cash icon.
                    if (goods.package_id == 1)
                    {
                        SetSprite(goPrice1, "Type", "date_logo_recruit");
                        SetSprite(goPrice10, "Type", "date_logo_recruit");
                    }
                    else
                    {
                        SetSprite(goPrice1, "Type", "date_logo_cash");
                        SetSprite(goPrice10, "Type", "date_logo_cash");
                    }

                    SetSprite(goPrice5, "Type", "date_logo_cash");
                    // Shows the player's r_num in the NowZhaoMuling text, with "#" replaced by the
                    // number. The 10-draw gets a red point when r_num can pay for it; for example,
                    // r_num 12 against priceCard10 10 shows it.
                    int r_num = roleSystem.r_num;
                    zhamuling.text = Strings._(Strings.NowZhaoMuling, true).Replace("#", r_num.ToString());
                    zhaomulingCountTip.SetActive(true);
                    if (r_num >= goods.priceCard10)
                    {
                        showRedPoint(true, rpBuy10, ref _rpBuy10);
                    }
                }

                // The guide runs only for package 3 and only when the level equals openLv(7)
                // exactly. It points at the free button if that is visible, otherwise at btnBuy1.
                if (goods.package_id == 3 && RoleData.Own().Lv == LevelOpenSystem.openLv(7))
                {
                    StoryGuideDialogCtrl.ShowGuide(2);
                    if (btnMianFei.activeSelf)
                    {
                        StoryGuideDialogCtrl.JudgeAndShowNext(2, 0, btnMianFei, null);
                    }
                    else if (btnBuy1.activeSelf)
                    {
                        StoryGuideDialogCtrl.JudgeAndShowNext(2, 0, btnBuy1, null);
                    }
                }
            }

            // The image loads asynchronously. The callback checks goImg because the tile may be
            // destroyed before loading finishes.
            TextureLoader.BeginLoad(goImg, "ShopIcons/" + goods.image,
            (StTxtResponse rst) =>
            {
                if(goImg != null)
                {
                    goImg.GetComponent<UITexture>().MakePixelPerfect();
                }
            });

        }
        else
        {
            Debug.LogError(" Goods info is null");
        }
    }

    /// <summary>
    /// Remaining count is cardCount minus buyCardCount; for example, 50 and 12 show 38. Only goods
    /// id 30 shows it.
    /// </summary>
    private void RefreshBuyCardCount()
    {
        if (goods.id != 30)     // 如果不是购买卡牌背包
        {
            buyCardCount.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            int cardCount = roleSystem.cardCount - roleSystem.buyCardCount;
            buyCardCount.GetComponent<UILabel>().text = cardCount.ToString();
            buyCardCount.transform.parent.gameObject.SetActive(true);
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// SetCoundDown
    /// </summary>
    private void SetCoundDown()
    {
        // Needs goods already set. It computes refreshTime once, then starts a polling loop that
        // runs until the object stops.
        timeLable = this.countDown.GetComponent<UILabel>();
        RefreshTimeBy(GetCountDownTime());
        StartCoroutine(RefreshTime());
    }

    // 剩余时间，总时间
    private List<int> GetCountDownTime()
    {
        // Returns [start time, duration in seconds]. Package 1 keeps a start of 0, and any package
        // id other than 1, 2 or 3 returns [0, 0]. The config value must parse as an integer or
        // int.Parse throws.
        List<int> countDownTime = new List<int>();
        int ming_count = 0;
        int countDown = 0;
        if (goods.package_id == 1)
        {
            countDown = int.Parse(ConfigSystem.GetInstance().GetParamByKey("yong_countdown").ToString());
        }
        else if (goods.package_id == 2)
        {
            ming_count = RoleData.Own().ming_countdown;
            countDown = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ming_countdown").ToString());
        }
        else if (goods.package_id == 3)
        {
            ming_count = RoleData.Own().shen_countdown;
            countDown = int.Parse(ConfigSystem.GetInstance().GetParamByKey("shen_countdown").ToString());
        }
        countDownTime.Add(ming_count);
        countDownTime.Add(countDown);
        return countDownTime;
    }

    /// <summary>
    /// 倒计时时间刷新
    /// </summary>
    /// <returns></returns>
    IEnumerator RefreshTime()
    {
        // Polls once a second. A negative refreshTime keeps the free button and red point shown;
        // otherwise the label shows the time left and the red point is removed.
        while (true)
        {
            if (goods.type == (int)TypeGood.CardPackage)
            {
                if (refreshTime < 0)
                {
                    Set();
                    showRedPoint(true, rpFree, ref _rpFree);
                }
                else
                {
                    timeLable.text = (TimeSystem.ConvertToTime(refreshTime)).ToString();
                    showRedPoint(false, rpFree, ref _rpFree); // 关闭红点
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// 设置红点
    /// </summary>
    /// <param name="isShowRp"></param>
    /// <param name="rpAnchor"></param>
    /// <param name="_rp"></param>
    void showRedPoint(bool isShowRp, GameObject rpAnchor, ref RedPointDialogCtrl _rp)
    {
        // Calling it repeatedly with the same flag does nothing extra, because the ref handle
        // records whether a point already exists.
        if (isShowRp)
        {
            if (_rp == null)
            {
                _rp = RedPointDialogCtrl.Show(rpAnchor, 0, 10);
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


    private void RefreshTimeBy(List<int> countDownTime)
    {
        // Remaining time is the duration minus the time since the start. For example, start 1000,
        // server time 1300 and duration 600 give 600 - 300 = 300 seconds.
        int ming_count = countDownTime[0];
        int countDown = countDownTime[1];

        int server_count = TimeSystem.GetInstance().ServerTime;

        int ming_count_count = server_count - ming_count;

        refreshTime = countDown - ming_count_count;
        // First tick after 3 ms, then one every 1000 ms on a thread-pool thread. Only CheckRefresh
        // touches refreshTime there.
        _refreshTimer = new Timer(CheckRefresh,3,0,1000);
    }

    /// <summary>
    /// 判断   倒计时是否还剩余时间
    /// </summary>
    /// <param name="obj"></param>
    private void CheckRefresh(object obj)
    {
        // Stops at -1 instead of counting down further, so the coroutine sees the expired state
        // and a later reset starts from a known value.
        if (refreshTime >= 0)
            refreshTime -= 1;
    }

    private void Set()
    {
        // Called every second while the countdown is expired. It has no effect for package 1,
        // which has no free draw.
        if (goods.package_id != 1)
        {
            isFreeCard = true;
            SetMianFeiBtn(true);
        }
    }

    private void SetMianFeiBtn(bool isShow)  // 是否是 免费按钮
    {
        btnMianFei.SetActive(isShow);
        btnBuy1.SetActive(!isShow);
    }

    /// <summary>
    /// A price of 0 means the option does not exist, so the price object is hidden instead of
    /// showing "0".
    /// </summary>
    private void SetPrice(GameObject goPrice, int price)
    {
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

    private UITexture GetTexture(string gameObjName)
    {
        // Always looks up the same fixed child path, whatever name is passed. Returns null when
        // that child is missing.
        Transform t = transform.FindChild("Image/goodsSpritePanel/goodsSprite");

        if (t)
        {
            return t.gameObject.GetComponent<UITexture>();
        }
        else return null;
    }

    private void OnDestroy()
    {
        // Disposing the timer stops further CheckRefresh calls after the tile is gone.
        if (_refreshTimer != null)
        {
            _refreshTimer.Dispose();
        }
    }

    void OnClickBtnBuy(GameObject go)
    {
        // Relies on BugEvent's defaults, a paid single draw, which the non-card branches then
        // handle by goods type.
        BugEvent();
    }

    void OnClickBtnBuy1(GameObject goEvent)
    {
        BugEvent(DataResource.CardSelectType.Select1,false);
    }

    void OnClickBtnBuy5(GameObject goEvent)
    {
        BugEvent(DataResource.CardSelectType.Select5,false);
    }

    void OnClickBtnBuy10(GameObject goEvent)
    {
        BugEvent(DataResource.CardSelectType.Select10,false);
    }

    void OnClickBtnBuyMianFei(GameObject goEvent)
    {
        Debug.Log("免费购买");
        // The only path that passes isFree, which skips the balance checks and sends isFree = 2 in
        // BuyCard.
        BugEvent(DataResource.CardSelectType.Select1, true);
    }

    void BugEvent(DataResource.CardSelectType selectType = DataResource.CardSelectType.Select1,bool isFree = false)
    {
        // Stored before any check fails, so a later draw-again click replays this selection even
        // if this attempt stopped early.
        _lastSelectType = selectType;
        Debug.Log("============ buy goods event rec and the goods id is :" + goods.id);
        if (!isFree)
        {
            int expendPrice = goods.price;
            if (goods.type == (int)TypeGood.Common)
            {
                expendPrice = getExpendCommon();
            }
            // Single draws cost goods.price, or the dicExpend price for Common goods. The 5 and 10
            // draws use their own prices. Any other selection costs int.MaxValue, so any of the
            // checked currencies rejects it.
            int needPrice =
                selectType == DataResource.CardSelectType.Select1 ? expendPrice :
                selectType == DataResource.CardSelectType.Select5 ? goods.priceCard5 :
                selectType == DataResource.CardSelectType.Select10 ? goods.priceCard10 :
                int.MaxValue;
            // Only these three currencies are checked against the player's balance. Any other
            // currency goes straight to the purchase.
            if (goods.currency.Equals("daobi"))
            {
                if (RoleData.Own().YuanBao < needPrice)
                {
                    AlertManager.ShowModal(Strings._(Strings.MoreDaobiRequired, true), () =>
                    {
                        Init.GotoShopWithTag(Init.ShopTag.Recharge);
                    }, "Default");
                    return;
                }
            }
            else if (goods.currency.Equals("tongqian"))
            {
                if (RoleData.Own().Tongqian < needPrice)
                {
                    AlertManager.ShowMini(Strings._(Strings.MoreGoldRequired, true));
                    return;
                }
            }
            else if (goods.currency.Equals("yong_order"))
            {
                if (RoleData.Own().r_num < needPrice)
                {
                    AlertManager.ShowMini(Strings._(Strings.MoreRecruitRequired, true));
                    return;
                }
            }
        }

        // Card packages pass the chosen draw and free flag. MaterialCard goods always make a paid
        // MaterialCard draw. Common goods branch on subType. Any other type does nothing.
        switch ((TypeGood)goods.type)
        {
            case TypeGood.CardPackage:
                {
                    BuyCard(selectType,isFree);
                    break;
                }
            case TypeGood.Daobi:
                {
                    BuyDaobi();
                    break;
                }
            case TypeGood.MaterialCard:
                {
                    BuyCard(DataResource.CardSelectType.MaterialCard);
                    break;
                }
            case TypeGood.Common:
                {
                    switch ((SubTypeGood)goods.subType)     // subTypeGood.Material --> material card process
                    {
                        case SubTypeGood.MaterialCard:
                            BuyCard(DataResource.CardSelectType.MaterialCard);
                            break;
                        case SubTypeGood.Common:
                            BuyCommon();
                            break;
                    }
                    break;
                }
            default:
                {

                    break;
                }
        }
    }

    void BuyCard(DataResource.CardSelectType selectType, bool isFree = false)
    {
        // Stops before any request when the card limit is reached.
        if (Common.IfCardsUpperLimit())
        {
            Debug.Log("卡牌超上限");
            return;
        }

        // The server flag is 1 for a paid draw and 2 for a free one.
        int isMianFei = 1;
        if (isFree)
        {
            isMianFei = 2;
        }

        if (goods.package_id == 10 && !BuyFenghuang())//召唤鸡
        {
            return;
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("card_package_id", goods.id);
        dic.Add("select_type", (int)selectType);
        dic.Add("isFree", isMianFei);       // 是否为免费

        // Set before the request so the result dialog can build and handle the draw-again button.
        // Both callbacks clear themselves after one use.
        BonuCardsDialogCtrl.onInitGoOnBtn = OnInitGoOnBtn;
        BonuCardsDialogCtrl.onDoClickGoOnBtn = OnDoClickGoOnBtn;

        DataHelper.GetInstance().SendDataAsync(5, 510, dic, false, (m,s,rst) =>
        {
            // Result 2001 shows the recruit shortage alert and 5003 the daobi shortage alert. In
            // both cases nothing else in this callback runs.
            int result_out = int.Parse(rst["result_out"].ToString());
            if (result_out == 2001)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreRecruitRequired, true));
                return;
            }
            else if (result_out == 5003)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired, true));
                return;
            }


            Dictionary<string, object> player_info = EDJson.Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;

            //返回额外奖励
            List<AwardData> awardElse = new List<AwardData>();
            if (rst.ContainsKey("else_bonus"))
            {
                // else_bonus is optional. Its awards open a separate dialog only when at least one
                // is present.
                awardElse = AwardSystem.GetAwardsByNetRst(rst, "else_bonus");
            }
            if (awardElse.Count > 0)
            {
                AwardElseDialogCtrl.Show(awardElse);
            }


            // Player data is reloaded before BonuCardsDialogCtrl.RefershValue, so the dialog sees
            // the updated values.
            RoleData.Own().LoadPlayInfo(player_info);
            BonuCardsDialogCtrl.RefershValue();

            // 如果是免费，则把按钮设置为不可见
            if (isMianFei == 2)
            {
                // After a free draw, the tile returns to the paid button and the countdown
                // restarts at the full duration, which the timer then counts down.
                isFreeCard = false;
                SetMianFeiBtn(false);
                List<int> countDownTime = new List<int>();
                countDownTime = GetCountDownTime();
                refreshTime = countDownTime[1]; // refreshTime 设置时间统一为倒计时时间，不再从服务器取时间
            }
            if (goods.package_id == 10)
            {
                RefreshBuyCount();
            }

            // Refreshes the r_num text. The red point is only removed here when r_num falls below
            // priceCard10; it is never added here.
            int r_num = roleSystem.r_num;
            zhamuling.text = Strings._(Strings.NowZhaoMuling, true).Replace("#", r_num.ToString());
            if (r_num < goods.priceCard10)
            {
                showRedPoint(false, rpBuy10, ref _rpBuy10);
            }

            RefreshBuyCardCount(); // 刷新卡牌背包购买数量
        }, () =>
        {
            // The second callback passed to SendDataAsync clears only the init hook and leaves
            // onDoClickGoOnBtn set.
            BonuCardsDialogCtrl.onInitGoOnBtn = null;
        });


    }


    /// <summary>
    /// 再次抽卡按钮 初始化
    /// </summary>
    private void OnInitGoOnBtn(GameObject btnGoOn, GameObject btnGoBack, GameObject TS, UILabel tsValue)
    {
        // Cleared first so this setup runs once per draw.
        BonuCardsDialogCtrl.onInitGoOnBtn = null;

        btnGoOn.SetActive(true);
        btnGoOn.GetComponentInChildren<UILabel>().text = goods.package_id == 10 ? Strings._(Strings.GoOnBuyCards_1, true) : Strings._(Strings.GoOnBuyCards, true);
        // Only a single draw of goods id 30 shows the remaining-count hint, computed as in
        // RefreshBuyCardCount.
        if (goods.id == 30 && _lastSelectType == DataResource.CardSelectType.Select1)   // 如果为背包卡牌1次抽取，则显示提示
        {
            TS.SetActive(true);
            int cardCount = roleSystem.cardCount - roleSystem.buyCardCount;
            tsValue.text = cardCount.ToString();
        }
        else
        {
            TS.SetActive(false);
        }
        StoryGuideDialogCtrl.JudgeAndShowNext(2, 1, btnGoBack, null, false);
    }

    /// <summary>
    /// 再次抽卡按钮 点击
    /// </summary>
    private void OnDoClickGoOnBtn()
    {
        // One use only. It replays _lastSelectType as a paid draw, so repeating a free draw
        // becomes a paid single draw.
        BonuCardsDialogCtrl.onDoClickGoOnBtn = null;
        BugEvent(_lastSelectType);
    }

    void BuyDaobi()
    {
        // Stops with a not-open alert when recharging is disabled.
        if (!Common.JudgeCanRecharge())
        {
            Debug.Log("商城 充值");
            AlertManager.ShowMini(Strings._(Strings.NoOpen, true));
            return;
        }
        App.sessionRechargeDaobi = goods.rechargeDdaobi;
        string rechargeUrl = ConfigSystem.GetInstance().GetParamByKey("url_wellevel_recharge");
        Debug.Log(rechargeUrl);
        // In the configured address template, "#1" is replaced with the logon GSID and "#2" with
        // the player's user name before the browser opens it.
        rechargeUrl = rechargeUrl.Replace("#1", LogonManagerCtrl.logonGSID.ToString()).Replace("#2", RoleData.Own().UserName);
        Debug.Log(rechargeUrl);
        Application.OpenURL(rechargeUrl);
        AlertManager.Show("如果充值完成，请耐心等待元宝到账！");
    }

    void BuyCommon()
    {


        // Packages 11, 12 and 13 are checked against local limits first. Any other package id goes
        // straight to the request.
        switch (goods.package_id)
        {
            case 11:
                if (!BuyLiangCao())
                {
                    return;
                }
                break;

            case 12:
                if (!BuyTongQian())
                {
                    return;
                }
                break;

            case 13:
                if (!BuySoul())
                {
                    return;
                }
                break;
        }

        Dictionary<string, object> dicCommon = new Dictionary<string, object>();
        dicCommon["good_id"] = goods.id;
        // On success, player data is reloaded and the returned "expend" replaces the shared price
        // table. RefreshBuyCount then shows the new count and price.
        DataHelper.GetInstance().SendDataAsync(5, 530, dicCommon, false, (m, s, rst) =>
        {
            Dictionary<string, object> player_info = EDJson.Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;
            Dictionary<string, object> expend = EDJson.Json.Deserialize(rst["expend"].ToString()) as Dictionary<string, object>;

            RoleData.Own().LoadPlayInfo(player_info);
            _shopCtrl.RefreshExpend(expend);
            RefreshBuyCount();
            AlertManager.ShowMini(Strings._(Strings.PurchaseSuccess, true));
        }, null);

    }

    /// <summary>
    /// Purchases already made, as recorded by the last RefreshBuyCount.
    /// </summary>
    int num_;
    private void RefreshBuyCount()
    {
        // Remaining equals the config base plus the VIP bonus, minus purchases already made. For
        // example, base 5 plus 2 minus 3 bought shows "4次". Any other package id shows 0.
        int count = 0;
        int count1 = 0;
        num_ = 0;
        if (goods.package_id == 11)
        {
            count1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_liangcao_count")) + roleSystem.vipModel.Liangcao_add;
            num_ = roleSystem.buy_lc_count;
            count = (count1 - num_);
        }
        else if (goods.package_id == 12)
        {
            count1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_tongqian_count")) + roleSystem.vipModel.Tongqian_add;
            num_ = roleSystem.buy_tq_count;
            count = (count1 - roleSystem.buy_tq_count);
        }
        else if (goods.package_id == 13)
        {
            count1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_soul_count")) + roleSystem.vipModel.Soul_add;
            num_ = roleSystem.buy_soul_count;
            count = (count1 - num_);
        }
        else if (goods.package_id == 10)    // 召唤鸡
        {
            count1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_fenghuang_count")) + roleSystem.vipModel.Fenghuan_add;
            num_ = roleSystem.buy_fh_count;
            count = (count1 - num_);
        }

        Num.GetComponent<UILabel>().text = count.ToString() + "次";
        goPrice.transform.FindChild("Value").GetComponent<UILabel>().text = getExpendCommon().ToString();
    }

    /// <summary>
    /// 获得普通物品的价格
    /// </summary>
    /// <returns></returns>
    int getExpendCommon()
    {
        // Returns 0 and logs an error when the table has no entry for this goods id.
        Dictionary<int, int> dicExpend = _shopCtrl.dicExpend;
        int expendPrice = 0;
        if (dicExpend.ContainsKey(goods.id))
        {
            expendPrice = dicExpend[goods.id];
        }
        else
        {
            Debug.LogError("没有此goods id:" + goods.id);
        }
        return expendPrice;
    }

    bool BuyLiangCao()
    {
        // Also refused when the player's Liangcao is already at liangcao_max, before the count
        // limit is checked.
        if (roleSystem.Liangcao >= RoleData.Own().liangcao_max)
        {
            AlertManager.ShowMini(Strings._(Strings.LiangcaoFull, true));
            return false;
        }
        int count = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_liangcao_count")) + roleSystem.vipModel.Liangcao_add;
        if (roleSystem.buy_lc_count >= count)
        {
            AlertManager.ShowMini(Strings._(Strings.BuyCountError, true));
            return false;
        }
        return true;
    }

    bool BuySoul()
    {
        // The purchase is refused once the bought count reaches the config base plus the VIP
        // bonus.
        int count = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_soul_count")) + roleSystem.vipModel.Soul_add;
        if (roleSystem.buy_soul_count >= count)
        {
            AlertManager.ShowMini(Strings._(Strings.BuyCountError, true));
            return false;
        }
        return true;
    }

    bool BuyTongQian()
    {
        // Same limit rule as BuySoul, using the tongqian keys.
        int count = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_tongqian_count")) + roleSystem.vipModel.Tongqian_add;
        if (roleSystem.buy_tq_count >= count)
        {
            AlertManager.ShowMini(Strings._(Strings.BuyCountError, true));
            return false;
        }
        return true;
    }

    ////召唤鸡
    bool BuyFenghuang()
    {
        // Same limit rule, using the fenghuang keys. BuyCard runs it for package 10 before sending
        // the request.
        int count = int.Parse(ConfigSystem.GetInstance().GetParamByKey("buy_fenghuang_count")) + roleSystem.vipModel.Fenghuan_add;
        if (roleSystem.buy_fh_count >= count)
        {
            AlertManager.ShowMini(Strings._(Strings.BuyCountError, true));
            return false;
        }
        return true;
    }

    void ShowGuideScreen()
    {

    }

}
