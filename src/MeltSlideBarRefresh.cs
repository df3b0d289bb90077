/*
 * Drives the melt panel: it builds a slide bar of cards chosen for melting, totals the soul,
 * violet soul and coin they yield, and shows those totals in three award widgets. The coin total
 * is scaled by a config ratio. Cards move between this bar and the bar under SlideCardsContainer,
 * one at a time or all at once through select-all. Confirming sends the chosen card ids to the
 * server, reloads player and card data, then empties the bar. While the panel is enabled,
 * BeforeCardFilter supplies the other bar's list, leaving out cards already placed here or held
 * elsewhere.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MeltSlideBarRefresh : MonoBehaviour {

    public GameObject SlideAreaPrefab;                              //轮播道具（接口）
    public UICheckbox BtnSelectAll;                                 //点击全选按钮
    private GameObject _slideArea;                                  //轮播实体
    private SlideCards _meltBarScript;                              //绑定轮播脚本
    private GameObject _btnMelt;                                    //合成按钮

    public UILabel tipLabel;
    public UILabel chooseAllbtn;
    public UILabel[] labels;

    public UILabel seclecCardCount;
    public GameObject soulAwardAnchor;
    public GameObject violeSoueAwardAnchor;
    public GameObject tongQianAwardAnchor;

    private AwardItemUICtrl soulAward;                                           //碎片
    private AwardItemUICtrl violeSoulAward;                                      //紫色碎片
    private AwardItemUICtrl tongQianAward;                                       //铜钱
    
    /// <summary>
    /// Lets Start skip init when OnClickSelectAll already called it, so the slide bar is not built
    /// a second time on startup.
    /// </summary>
    private bool hasInit = false;
    private int sumSoul = 0;
    private int sumVioleSoul = 0;
    private int sumTongQian = 0;
    /// <summary>
    /// Flipped on every OnClickSelectAll; ConfirmMelt calls OnClickSelectAll again to turn it off
    /// after a melt.
    /// </summary>
    public bool IsNowSelectAll = false;                                          //当前是否正在全选
    /// <summary>
    /// When set, the next deselect only resets the button text and this flag, leaving cards where
    /// they are.
    /// </summary>
    public bool isUnSeclectAllInUI = false;
    /// <summary>
    /// Filled from the server reply in getRemoveCardInEndLessCanZhanList; BeforeCardFilter leaves
    /// these cards out of the other bar.
    /// </summary>
    private List<CardModel> _cardListInEndLess = new List<CardModel>();

    void Awake() 
    {
        
    }

    void Start() {

        // Label i takes entry i of Strings.FenJieTip, so that array needs at least labels.Length
        // entries.
        for (int i = 0; i < labels.Length; i++) {
            labels[i].text = Strings.FenJieTip[i]._();
        }
        SetTipLabel(true);
        chooseAllbtn.text = Strings.ChooseAll._();

        // The widgets start at zero; OnMeltCardsChanged writes their labelNum text later, so they
        // must exist before any card is inserted or removed.
        soulAward = AwardItemUICtrl.Show(new AwardData(AwardType.Soul,0,0), soulAwardAnchor, Vector3.zero, 15, 0.7f).GetComponent<AwardItemUICtrl>();
        violeSoulAward = AwardItemUICtrl.Show(new AwardData(AwardType.Violesoul, 0, 0), violeSoueAwardAnchor, Vector3.zero, 15, 0.7f).GetComponent<AwardItemUICtrl>();
        tongQianAward = AwardItemUICtrl.Show(new AwardData(AwardType.Tongqian, 0, 0), tongQianAwardAnchor, Vector3.zero, 15, 0.7f).GetComponent<AwardItemUICtrl>();

        // init may already have run if select-all was clicked before Start.
        if (!hasInit) {
            init();
        }

        CardEnhanceOptionBehavior.optionTag = OptionTag.None;

        MiniBoxCardFilter.GetInstance().CardAsc(gameObject);
    }

    void OnEnable() 
    {
        // OnDisable removes this handler again, so a hidden panel stops supplying the filtered
        // list.
        MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
    }

    void OnDisable() 
    {
        MiniBoxCardFilter.onBeforFilterResult -= BeforeCardFilter;
    }

    private void init() {
        hasInit = true;
        // Found by marker and kept for ShowMeltBtn and for the guide step in OnInsertMeltCard.
        _btnMelt = ObjectManage.GetMarkObject("BtnMelt");
        this.LoadMeltArea(null);
    }

    private void ShowMeltBtn(bool isShow) 
    {
        _btnMelt.SetActive(isShow);
    }

    private void ReLoad(List<CardModel> cards) {
        LoadMeltArea(cards);
    }

    private void SetTipLabel(bool acTive) 
    {
        tipLabel.text = Strings.MeltTip._();
        tipLabel.gameObject.SetActive(acTive);
    }

    /// <summary>
    /// The card is still in allCards when this runs, so totals come from a copy without it.
    /// Example: bar holds A, B, C; removing B totals A and C only.
    /// </summary>
    public void OnWillRemoveMeltCard(Transform meltCard) {
        List<CardModel> newCards = new List<CardModel>();
        CardModel newCard = meltCard.GetComponent<LoadCard>().cm;
        foreach (CardModel preCard in _meltBarScript.allCards) {
            // The object casts force a reference comparison, so only this exact instance is
            // dropped even if CardModel overloads ==.
            if ((object)preCard != (object)newCard) {
                newCards.Add(preCard);
            }
        }

        OnMeltCardsChanged(newCards);
    }
    public void OnInsertMeltCard() {
        OnMeltCardsChanged(_meltBarScript.allCards);

        StoryGuideDialogCtrl.JudgeAndShowNext(7, 2, _btnMelt);
    }

    /// <summary>
    /// The tip shows only for an empty list. The three sums are rebuilt from zero on each call, so
    /// the same list can be passed again without double counting.
    /// </summary>
    private void OnMeltCardsChanged(List<CardModel> meltCards) {
        if (meltCards.Count == 0) {
            if (!tipLabel.gameObject.activeSelf) {
                tipLabel.gameObject.SetActive(true);
            }
        } else {
            tipLabel.gameObject.SetActive(false);
        }

        sumSoul = 0;
        sumVioleSoul = 0;
        sumTongQian = 0;

        foreach (CardModel card in meltCards) {
            sumSoul += card.meltSoul;
            sumVioleSoul += card.violeSoul;
            sumTongQian += card.meltTonqQian;
        }

        // Invariant culture parses a value like "0.5" the same way under any device locale; a
        // missing or malformed value throws here. Example: coin sum 251 with ratio 0.5 gives
        // 125.5, and the int cast truncates it to 125.
        float ratio = float.Parse(ConfigSystem.GetInstance().GetParamByKey("recycle_tongqian_ratio"), CultureInfo.InvariantCulture);
        sumTongQian = (int)(sumTongQian * ratio);

        soulAward.labelNum.text = sumSoul.ToString();
        violeSoulAward.labelNum.text = sumVioleSoul.ToString();
        tongQianAward.labelNum.text = sumTongQian.ToString();

        seclecCardCount.text = meltCards.Count.ToString();
    }

    /// <summary>
    /// Each load replaces the old bar with a new instance, and _meltBarScript then points at the
    /// new one. The cards list is assigned rather than copied into a new list, so later edits to it
    /// are seen by the bar.
    /// </summary>
    private void LoadMeltArea(List<CardModel> cards, SlideCards.OnFinishedCreateOneCard cb = null) {
        if (_slideArea != null)
            Destroy(_slideArea.gameObject);

        _slideArea = Instantiate(SlideAreaPrefab) as GameObject;
        _meltBarScript = _slideArea.GetComponent<SlideCards>();
        _meltBarScript.onFinishedCreateOneCard = cb;

        _slideArea.transform.parent = ObjectManage.GetMarkObject("MeltSlideContaner").transform;
        // BeforeCardFilter finds this bar through ObjectManage.GetMarkObject with this same
        // string.
        _slideArea.name = "MeltSlideBar";

        _slideArea.GetComponent<SlideCards>().allCards = cards;                     //跟新layou
        _slideArea.GetComponent<SlideCards>().scaleY = 1.0f;
        _slideArea.GetComponent<SlideCards>().rotationX = 0.0f;
        _slideArea.GetComponent<UICenterOnChild>().Recenter();
    }

    /// <summary>
    /// 当前是否全选
    /// </summary>
    public void OnClickSelectAll() 
    {
        // Toggled before any checks; the rarity check below undoes the toggle when it refuses.
        IsNowSelectAll = !IsNowSelectAll;
        GameObject cardsSlideBarContainer = ObjectManage.GetMarkObject("SlideCardsContainer");
        CardsSlideBarRefresh cardsSlideBarRefresh = cardsSlideBarContainer.GetComponent<CardsSlideBarRefresh>();
        Transform cardsSlideTrans = cardsSlideBarContainer.transform.FindChild("CardsSlideBar");
        List<CardModel> slidCards = cardsSlideTrans.GetComponent<SlideCards>().allCards;

        // Clicking before Start has run would otherwise leave _meltBarScript null.
        if (_meltBarScript == null)
        {
            init();
        }

        List<CardModel> meltCards = _meltBarScript.allCards;
        if (IsNowSelectAll)
        {
            // A negative rarity filter value blocks select-all: an alert shows and the flag goes
            // back to false.
            if (MiniBoxCardFilter.GetInstance().GetRarityFilterValue < 0)
            {
                AlertManager.ShowMini(Strings.MeltTipFliter._());
                IsNowSelectAll = false;
                return;
            }

            // Every card in the other bar joins the melt list. The melt bar is rebuilt on that
            // list and the other bar is reloaded with null.
            foreach (CardModel slideCard in slidCards) {
                meltCards.Add(slideCard);
            }
            this.ReLoad(meltCards);
            this.OnMeltCardsChanged(meltCards);
            cardsSlideBarRefresh.ReLoad(null);

            chooseAllbtn.text = Strings.UnChooseAll._();
        }
        else 
        {
            chooseAllbtn.text = Strings.ChooseAll._();
            // Leaves both bars unchanged when the deselect comes from this flag.
            if (isUnSeclectAllInUI) {
                isUnSeclectAllInUI = false;
                return;
            }

            // The reverse of select-all: melt cards go back onto the other bar's list, and the
            // melt list is cleared. The final OnMeltCardsChanged then sees an empty list, so the
            // totals show zero and the tip appears.
            foreach (CardModel meltCard in meltCards)
            {
                slidCards.Add(meltCard);
            }

            meltCards.Clear();
            this.ReLoad(null);
            cardsSlideBarRefresh.ReLoad(slidCards);
            MiniBoxCardFilter.GetInstance().FilterResult(null);
            this.OnMeltCardsChanged(meltCards);
            
        }
    }

    private void OnBtnClickJump() {
        //关卡是否开启
        if (!LevelOpenSystem.needOpenByLv(37, true)) {
            return;
        }

        App.Forward(Scenes.Mystery);
    }

    /// <summary>
    /// An empty bar only shows an alert. A card of rarity 3 or higher adds a warning in front of
    /// the confirm text. ConfirmMelt runs only from the modal's confirm callback.
    /// </summary>
    private void OnBtnClickMelt() {
        if (_meltBarScript.allCards.Count == 0) {
            AlertManager.ShowMini(Strings.DragCardToMelt._());
            return;
        }

        bool hasHighRarityCard = false;
        for (int i = 0; i < _meltBarScript.allCards.Count; i++) {
            if (_meltBarScript.allCards[i].rarity >= 3) {
                hasHighRarityCard = true;
                break;
            }
        }

        AlertManager.ShowModal(hasHighRarityCard ? Strings.HasHighRarityCard._() + " " + Strings.ConfirmMelt._() : Strings.ConfirmMelt._(), delegate()
        {
            ConfirmMelt();
        });
    }

    private void ConfirmMelt() {

        // The request body holds the pcId of every card in the bar under "melt_cards".
        Dictionary<string, object> content = new Dictionary<string, object>();
        List<object> listTemp = new List<object>();
        foreach (CardModel card in _meltBarScript.allCards) {
            listTemp.Add(card.pcId);
        }
        content.Add("melt_cards", listTemp);

        DataHelper.GetInstance().SendDataAsync(3, 314, content, false, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
            RoleData.Own().LoadPlayInfo(rst);
            // Fills $, # and @ with the totals from the last OnMeltCardsChanged; the coin figure
            // is already scaled by the ratio.
            string msg = Strings.getviolesoul._().Replace("$", this.sumSoul.ToString());
            msg = msg.Replace("#", sumVioleSoul.ToString()).Replace("@", sumTongQian.ToString());
            AlertManager.ShowMini(msg);

            // Runs once the card system has refreshed: the bar is rebuilt empty, select-all is
            // turned off if it was on, the totals are recomputed and the filter is run again.
            CardSystem.GetInstance().UpdateCardSystem(delegate() {
                ReLoad(null);
                if (IsNowSelectAll) {
                    OnClickSelectAll();
                }
                OnMeltCardsChanged(_meltBarScript.allCards);
                MiniBoxCardFilter.GetInstance().FilterResult(null);
            });

        }, null);

    }

    /// <summary>
    /// Asks the server with content "1". A null reply reloads the other bar straight away.
    /// Otherwise each id under "jggroup" is added to _cardListInEndLess, and then the bar is
    /// reloaded. Both paths attach BeforeCardFilter to the filter event.
    /// </summary>
    private void getRemoveCardInEndLessCanZhanList() {
        string content = "1";
        DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessSetCardBegin, false, content, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
            GameObject cardsSlideBarContainer = ObjectManage.GetMarkObject("SlideCardsContainer");
            CardsSlideBarRefresh cardsSlideBarRefresh = cardsSlideBarContainer.GetComponent<CardsSlideBarRefresh>();
            List<object> cardsList = new List<object>();
            if (ReferenceEquals(rst, null)) {
                cardsSlideBarRefresh.ReLoad(BeforeCardFilter());
                MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
                return;
            }
            
            string s_cardsList = "jggroup";
            if (rst.ContainsKey(s_cardsList)) {
                cardsList = rst[s_cardsList] as List<object>;
            }

            foreach (object pcId in cardsList) {
                // int.Parse throws on a non-numeric id; ids with no owned card are skipped.
                CardModel temModel = CardSystem.GetInstance().GetOwnCardByPCId(int.Parse(pcId.ToString()));
                if (temModel == null) {
                    continue;
                }
                _cardListInEndLess.Add(temModel);
            }

            cardsSlideBarRefresh.ReLoad(BeforeCardFilter());
            MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
        }, null, true);
    }

    

    void Update() 
    {
    }
    
    /// <summary>
    /// 卡牌单卡筛选
    /// </summary>
    private List<CardModel> BeforeCardFilter() {
        CardSystem cardSystem = CardSystem.GetInstance();
        List<CardModel> removeList = new List<CardModel>();

        //轮播条的卡牌
        GameObject meltBarContainer = ObjectManage.GetMarkObject("MeltSlideBar");
        removeList.AddRange(meltBarContainer.GetComponent<SlideCards>().allCards);

        //上阵武将
        removeList.AddRange(cardSystem.GetCardsInAllGroup());


        //上阵辅将
        removeList.AddRange(cardSystem.GetAllFuJiangsInAllGroup());

        //长战致敬隐藏列表的武将
        if (_cardListInEndLess != null) {
            removeList.AddRange(_cardListInEndLess);
        }

        //上次列表
        if (CardEnhanceOptionBehavior.MeltExceptEndLessList != null)
        {
            removeList.AddRange(CardEnhanceOptionBehavior.MeltExceptEndLessList);
        }

        // 势力副将
        removeList.AddRange(ShiLiCardSystem.inst.GetAllOwnGroupCards());

        //元军副将
        Dictionary<int, YuanJunData> yarjunDic = ShiLiCardSystem.inst.GetYuanJunOtherDic;
        foreach (var kv in yarjunDic)
        {
            // Skips reinforcement entries whose key is not among the owned cards, which also keeps
            // the dictionary lookup below from failing.
            if (!cardSystem.DicOwnCards.ContainsKey(kv.Key))
            {
                continue;
            }

            YuanJunData data = kv.Value; 
            int temp = TimeSystem.GetInstance().RemainTime(data.endTime);
            // Expired reinforcements, with zero or less time remaining, stay available for
            // melting.
            if (temp <= 0)
            {
                continue;
            }
            CardModel card = cardSystem.DicOwnCards[kv.Key];
            removeList.Add(card);
        }

        return cardSystem.GetOwnCardsExceptList(removeList);
    }

    //帮助
    private void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 17, 1.0f, true);
    }
}
