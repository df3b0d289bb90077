/*
 * Runs the screen where the player picks cards for a deck of needChooseCardCount cards. Start
 * hides the return button and requests the card data; on success it reads the target size, builds
 * the chosen bar from KuaFuCardSystem's pool and triggers the card filter, whose events feed
 * BeforeCardFilter and RefreshSlideCards to fill the slide bar. Public checks such as
 * IsCardCanBeChoosed and IsChoosedAreaFull, plus the shortcut button, govern moves between the two
 * bars. The create button saves the chosen cards to the pool and opens the group edit scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SelectCardsCtrl : MonoBehaviour
{
    public UILabel paiDui;
    public GameObject resortParent;
    public GameObject SlideAreaPrefab;
    private GameObject _slideArea;//滑动容器实例

    private SlideCards _choosedCardsBarScript;//已选上阵卡牌条带

    public Transform choosedCardbarAnchor;//已选上阵卡牌容器
    public GameObject slideCardsContainer;//当前可用卡牌滑动条容器

    public UILabel tipLabel;
    public UILabel seclecCardCount;
    public UILabel titleLabel;

    public UILabel btnPreviewLabel;
    public UILabel btnShortCutCCLabel;

    public UILabel btnNextStepLabel;

    public GameObject btnNextStep;

    /// <summary>
    /// Target deck size; 20 until a server reply supplies maxCardCount.
    /// </summary>
    private int needChooseCardCount = 20;
    /// <summary>
    /// True while the shortcut button acts as undo; each press flips it, and Start sets it when the
    /// pool already holds cards.
    /// </summary>
    private bool _isShortCutChoose = false;

	// Use this for initialization
	void Awake ()
	{
        initAwake();
	    
	}

    /// <summary>
    /// Filter events are wired only while enabled, so a disabled screen ignores filter results.
    /// </summary>
    void OnEnable()
    {
        MiniBoxCardFilter.onFilterResult += RefreshSlideCards;
        MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
    }

    void OnDisable()
    {
        MiniBoxCardFilter.onFilterResult -= RefreshSlideCards;
        MiniBoxCardFilter.onBeforFilterResult -= BeforeCardFilter;
    }

    // 开始向服务器请求数据
    void Start() {
        GameObject go = HeadFrameBehaviour.GetInstance().goReturn;
        // 隐藏 return 按钮
        if (go != null) {
            go.SetActive(false);
        }
        KuaFuCardSystem.inst.RequestKuaFuCards(
            rst =>
            {
                // A reply without maxCardCount keeps the previous target.
                if (rst != null && rst.ContainsKey("maxCardCount"))
                {
                    needChooseCardCount = int.Parse(rst["maxCardCount"].ToString());
                }

                Dictionary<int, CardModel> choosedPool = KuaFuCardSystem.inst.dicChoosedCardsPool;
                var choosedList = new List<CardModel>();
                foreach (var pair in choosedPool)
                {
                    choosedList.Add(pair.Value);
                }
                // The chosen bar must exist before FilterResult runs, because BeforeCardFilter
                // reads its card list.
                LoadChoosedCardArea(choosedList);
                if (choosedList.Count > 0)
                {
                    _isShortCutChoose = true;
                    btnShortCutCCLabel.text = Strings._(Strings.KF_UnShortCutCC);
                }


                MiniBoxCardFilter.GetInstance().FilterResult();

                titleLabel.text = Strings._(Strings.KF_ChooseCardTitle).Replace("#", needChooseCardCount.ToString());
                seclecCardCount.text = choosedList.Count + "/" + needChooseCardCount;
            },
            errMsg => {
                // On failure the error is shown in a modal whose OK button returns to the previous
                // scene.
                AlertManager.ShowModalWithOnlyOk(errMsg, ()=> {
                    App.ReturnScene();
                });
            }
        );
    }

    // Update is called once per frame
    void Update () {
		
	}

    private void initAwake()
    {
        paiDui.text = Strings._(Strings.bottomCardGroupTitle);

        btnPreviewLabel.text = Strings._(Strings.KF_CC_Preview);
        btnShortCutCCLabel.text = Strings._(Strings.ShortcutChoose);

        tipLabel.text = Strings._(Strings.KuaFuChooseCardTip);
        btnNextStepLabel.text = Strings._(Strings.NextStep);

        ResortCardList.ShowCardFilter(resortParent.transform, new Vector3(-74, -15, 0), 1);
        SetTipLabel(false);
    }

    /// <summary>
    /// Computes the counter and tip as if the card, matched by reference, were already gone; with 5
    /// chosen and the default target the counter shows 4/20.
    /// </summary>
    public void OnWillRemoveChoosedCard(Transform choosedCard)
    {
        LoadCard currCardScript = choosedCard.GetComponent<LoadCard>();
        CardModel cm = currCardScript.cm;
        List<CardModel> cards = new List<CardModel>();

        foreach (var cmChoosed in _choosedCardsBarScript.allCards)
        {
            if (cmChoosed != cm)
            {
                cards.Add(cmChoosed);
            }
        }
        OnChoosedCardsChanged(cards);
    }

    public void OnInsertChoosedCard() {
        OnChoosedCardsChanged(_choosedCardsBarScript.allCards);
    }

    private void OnChoosedCardsChanged(List<CardModel> choosedCards)
    {
        if (choosedCards.Count == 0)
        {
            SetTipLabel(true);
        }
        else
        {
            SetTipLabel(false);
        }
        seclecCardCount.text = choosedCards.Count + "/" + needChooseCardCount;
    }

    /// <summary>
    /// Blocks a second copy of a cardId; the card itself, with the same pcId, is skipped. With
    /// chosen pcIds 1 and 2 holding cardIds 7 and 8, a card with pcId 3 and cardId 8 returns false.
    /// </summary>
    public bool IsCardCanBeChoosed(CardModel cm)
    {
        var cards = _choosedCardsBarScript.allCards;
        foreach (CardModel cmChoosed in cards)
        {
            if (cmChoosed.pcId == cm.pcId)
            {
                continue;
            }
            if (cmChoosed.cardId == cm.cardId)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Full only when the bar holds at least needChooseCardCount cards and currCm is not among
    /// them, so a card already inside a full bar can still move; a null list counts as not full.
    /// </summary>
    public bool IsChoosedAreaFull(CardModel currCm)
    {
        var choosedCards = _choosedCardsBarScript.allCards;
        if(choosedCards == null || (choosedCards != null && choosedCards.Count < needChooseCardCount))
        {
            return false;
        }
        
        if (choosedCards.Contains(currCm))
        {
            return false;
        }

        return true;
    }

    public void SetAnChoosedCardToSlideArea(Transform trans, CardModel beingDragCard)
    {
        Transform currSidebar = slideCardsContainer.transform.FindChild("CardsSlideBar");
        // Format "#0000" renders 0 as "0000", so the name becomes "card0000".
        trans.name = "card" + 0.ToString("#0000");

        SlideCards slideBarScript = currSidebar.GetComponent<SlideCards>();
        slideBarScript.ChangeCard(null, trans);

        CardsSlideBarRefresh refreshScript = slideCardsContainer.GetComponent<CardsSlideBarRefresh>();

        // Only the first reference to the dragged card is removed before the slide bar reloads
        // from the updated list.
        for (int i = 0; i < slideBarScript.allCards.Count; i++)
        {
            if (slideBarScript.allCards[i] == beingDragCard)
            {
                slideBarScript.allCards.Remove(beingDragCard);
                break;
            }
        }

        refreshScript.ReLoad(slideBarScript.allCards);
    }

    // 调整编组,开启新的场景！
    private void OnClickCreateCardGroup()
    {
        List<CardModel> selectCards = _choosedCardsBarScript.allCards;
        var choosedMap = new Dictionary<int, CardModel>();
        var existMap = new Dictionary<int, CardModel>();
        // choosedMap keys by pcId to form the saved pool, while existMap keys by cardId to test
        // whether a leftover card could still be added.
        for (int i = 0; i < selectCards.Count; i++)
        {
            choosedMap[selectCards[i].pcId] = selectCards[i];
            existMap[selectCards[i].cardId] = selectCards[i];
        }
        // A short deck is refused only while some leftover card has a cardId not yet chosen; if
        // every leftover repeats a chosen cardId, the short deck is accepted.
        if (selectCards.Count < needChooseCardCount)
        {
            Transform currSidebar = slideCardsContainer.transform.FindChild("CardsSlideBar");
            List<CardModel> leftCards = currSidebar.GetComponent<SlideCards>().allCards;
            // 排下序
            CardOrder.GetCardListByDifferentValue(leftCards, SORTWAY.Power );
            // 提醒
            for (int i = 0; i < leftCards.Count; i++)
            {
                if (!existMap.ContainsKey(leftCards[i].cardId))
                {
                    AlertManager.ShowMini( Strings._(Strings.KuaFu_TipChooseCard).Replace("#", needChooseCardCount.ToString()));
                    return;
                }
            }
        }
        // The chosen cards replace the shared pool before the edit scene opens and the groups are
        // cleared.
        KuaFuCardSystem.inst.dicChoosedCardsPool = choosedMap;
        App.Forward(Scenes.KuaFuCardGroupEdit);
        KuaFuCardSystem.inst.ClearAllGroup();
    }

    private void OnClickPreview()
    {
        KF_choosedCardsPreviewCtrl.ShowByList(_choosedCardsBarScript.allCards);
    }
    private void OnClickShortCutChoose()
    {
        CardsSlideBarRefresh slideContainerScript = slideCardsContainer.GetComponent<CardsSlideBarRefresh>();


        Transform currSidebar = slideCardsContainer.transform.FindChild("CardsSlideBar");
        List<CardModel> currCards = currSidebar.GetComponent<SlideCards>().allCards;

        if (_choosedCardsBarScript == null)
        {
            LoadChoosedCardArea(null);
        }
        var choosedCards = _choosedCardsBarScript.allCards;



        // Undo path: chosen cards return to the slide list, the bar is rebuilt empty, and the
        // filter runs again so the slide bar shows the filtered set.
        if (_isShortCutChoose)
        {
            foreach (var cm in choosedCards)
            {
                currCards.Add(cm);
            }
            choosedCards.Clear();

            LoadChoosedCardArea(null);

            slideContainerScript.ReLoad(currCards);
            MiniBoxCardFilter.GetInstance().FilterResult();
            // choosedCards was cleared above, so this shows the tip and a count of 0.
            OnChoosedCardsChanged(choosedCards);
            btnShortCutCCLabel.text = Strings._(Strings.ShortcutChoose);
            

        }
        else
        {
            List<CardModel> delCards = new List<CardModel>();

            // Cards are taken in the order left by sorting on SORTWAY.Power, one per cardId, until
            // the target is met; with a target of 20 and 15 chosen, at most 5 are added.
            CardOrder.GetCardListByDifferentValue(currCards, SORTWAY.Power);
            var choosed = new Dictionary<int, CardModel>();
            for (int i = 0; i < choosedCards.Count; i++)
            {
                choosed[choosedCards[i].cardId] = choosedCards[i];
            }
            foreach (var currCard in currCards)
            {
                if (choosedCards.Count < needChooseCardCount)
                {
                    if (!choosed.ContainsKey(currCard.cardId))
                    {
                        choosedCards.Add(currCard);
                        choosed[currCard.cardId] = currCard;
                        delCards.Add(currCard);
                    }
                }
                else
                {
                    break;
                }
            }
            // Removal waits until after the foreach, since changing currCards while enumerating it
            // would throw InvalidOperationException.
            for (int i = 0; i < delCards.Count; i++)
            {
                currCards.Remove(delCards[i]);
            }
            LoadChoosedCardArea(choosedCards);
            OnChoosedCardsChanged(choosedCards);
            slideContainerScript.ReLoad(currCards);

            btnShortCutCCLabel.text = Strings._(Strings.KF_UnShortCutCC);
        }
        _isShortCutChoose = !_isShortCutChoose;

    }

    private void SetTipLabel(bool acTive)
    {
        tipLabel.gameObject.SetActive(acTive);
    }

    

    /// <summary>
    /// 根据cards列表，重复加载已经选择的卡牌
    /// </summary>
    private void LoadChoosedCardArea(List<CardModel> cards, SlideCards.OnFinishedCreateOneCard cb = null)
    {
        // Each call discards the previous bar and builds a new one from the prefab, so
        // _choosedCardsBarScript refers to the latest instance.
        if (_slideArea != null)
        {
            Destroy(_slideArea);
        }
        _slideArea = Instantiate(SlideAreaPrefab) as GameObject;
        _choosedCardsBarScript = _slideArea.GetComponent<SlideCards>();
        _choosedCardsBarScript.onFinishedCreateOneCard = cb;
        _slideArea.transform.parent = choosedCardbarAnchor;
        _slideArea.name = "KfChoosedSlidebar";
        _slideArea.GetComponent<SlideCards>().allCards = cards;
        _slideArea.GetComponent<SlideCards>().scaleY = 1f;
        _slideArea.GetComponent<SlideCards>().rotationX = 0f;



        _slideArea.GetComponent<UICenterOnChild>().Recenter();

        // A null list, as passed when the bar is reset, counts as 0 chosen.
        int length = (cards == null ? 0 : cards.Count);
        seclecCardCount.text = length + "/" + needChooseCardCount;
    }

    /// <summary>
    /// Gives the filter the owned cards that are not in the chosen bar.
    /// </summary>
    List<CardModel> BeforeCardFilter()
    {
        CardSystem cs = CardSystem.GetInstance();
        var tempList = new List<CardModel>();
        tempList.AddRange(_choosedCardsBarScript.allCards);
        return CardSystem.GetInstance().GetOwnCardsExceptList(tempList);
    }
    void RefreshSlideCards(List<CardModel> resultList, string labelName, MiniBoxCardFilter.NowFilter currFilter)
    {
        // A filter other than None arriving without a label name is only logged; the slide bar
        // still reloads with the results.
        if (currFilter != MiniBoxCardFilter.NowFilter.None && string.IsNullOrEmpty(labelName))
        {
            Debug.LogError("ENTER Error");
        }
        var cardSlideScript = slideCardsContainer.GetComponent<CardsSlideBarRefresh>();
        cardSlideScript.ReLoad(resultList);
    }
}
