/*
 * Manages the endless-mode deployment panel, which shows the chosen cards a page at a time across
 * a fixed set of slots and lets the player reorder, revive or remove them. Two lists run side by
 * side: card models in the order they were added, and per-card battle data whose order decides
 * what each page shows. Page changes, removals and swaps all clear the slot cards and reload the
 * current page from the data list. A long press on a card enters a swap mode, and a later click on
 * another live card exchanges the two. Clicking a dead card starts a paid revive, and the chosen
 * currency is remembered in a cookie.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndLessSetCardCanZhanList : MonoBehaviour
{
    /// <summary>
    /// One page of slot objects; its Count is the page size used in every page and index
    /// calculation below.
    /// </summary>
    public List<GameObject> slotList;
    public UIGrid pageAnchor;
    /// <summary>
    /// Card models in the order they were added; a swap does not reorder this list.
    /// </summary>
    private List<CardModel> _canZhanCardList;
    /// <summary>
    /// Per-card data; its order sets which card appears in which slot, with page p showing entries
    /// from (p - 1) * slotList.Count onward.
    /// </summary>
    private List<EndLessCardData> _canZhanCardDataList;

    /// <summary>
    /// 1-based page number.
    /// </summary>
    private int _curPage = 1;
    public int curPage
    {
        get { return _curPage; }
        set { _curPage = value; }
    }

    private int _maxPageNum;

    /// <summary>
    /// Sprite names used by showPageSprite for the current page's indicator and for the others.
    /// </summary>
    private string _curPageSpriteName = "battle_page_d";
    private string _otherPageSpriteName = "battle_page_u";

    #region 复活部分

    private int _deadCardNum;

    /// <summary>
    /// Recounts the dead entries in the data list on every read; the backing field only holds the
    /// last result.
    /// </summary>
    public int DeadCardNum
    {
        get
        {
            _deadCardNum = 0;
            for (int i = 0; i < _canZhanCardDataList.Count; i++)
            {
                if (_canZhanCardDataList[i].cardState == EndLessCardState.dead)
                {
                    _deadCardNum++;
                }
            }
            return _deadCardNum;
        }
    }

    #endregion

    #region 基本属性**********************

    public informationAndBtnCtrl informationCtrl;
    public GameObject boxCollider;
    public UILabel InChangeCardStateTip;
    public UICheckbox checkZiHun;
    public UICheckbox checkYuanBao;
    public EndLessSetCardPanelCtrl endLessSetCardPanelCtrl;

    /// <summary>
    /// Creates both lists here so InsertCard and the other public members can be used before Start
    /// runs.
    /// </summary>
    void Awake()
    {
        boxCollider.SetActive(false);
        InChangeCardStateTip.text = Strings._(Strings.InChangeCardStateTip1);
        _canZhanCardList = new List<CardModel>();
        _canZhanCardDataList = new List<EndLessCardData>();
    }

    /// <summary>
    /// Stays ZiHun until Start reads the saved choice from the cookie.
    /// </summary>
    EndlessRebirthCostType _currFuHuoCostType = EndlessRebirthCostType.ZiHun;

    void Start()
    {
        initRebirthCostType();
    }

    /// <summary>
    /// Ticks the checkbox that matches the saved type; if the saved value matches neither, no
    /// checkbox is ticked and the field keeps the parsed value.
    /// </summary>
    private void initRebirthCostType()
    {
        _currFuHuoCostType = getRebirthCostType();

        if (_currFuHuoCostType == EndlessRebirthCostType.YuanBao)
        {
            checkYuanBao.isChecked = true;
        }
        else if (_currFuHuoCostType == EndlessRebirthCostType.ZiHun)
        {
            checkZiHun.isChecked = true;
        }
    }

    /// <summary>
    /// Saves the type as its integer value, so getRebirthCostType can parse it back on the next
    /// load.
    /// </summary>
    private void setCurrRebirthCostType(EndlessRebirthCostType type, bool isSetCookie = true)
    {
        _currFuHuoCostType = type;
        if (isSetCookie)
        {
            Cookie.Set("EndlessRebirthCostType", ((int)type).ToString());
        }
    }


    /// <summary>
    /// Acts only when the box becomes checked, so the matching uncheck event of the other box does
    /// not overwrite the choice.
    /// </summary>
    void setRebirthCostTypeZiHun(bool isChecked)
    {
        if (isChecked)
        {
            setCurrRebirthCostType(EndlessRebirthCostType.ZiHun);
        }
    }


    void setRebirthCostTypeYuanBao(bool isChecked)
    {
        if (isChecked)
        {
            setCurrRebirthCostType(EndlessRebirthCostType.YuanBao);
        }
    }


    /// <summary>
    /// Falls back to 1 when no cookie exists; a cookie that is not numeric makes int.Parse throw.
    /// </summary>
    EndlessRebirthCostType getRebirthCostType()
    {
        int num = 1;
        if (Cookie.Exist("EndlessRebirthCostType"))
        {
            num = int.Parse(Cookie.Get("EndlessRebirthCostType"));
        }
        return (EndlessRebirthCostType)num;
    }


    #endregion

    #region ===========================对外公用开始=============================

    public List<CardModel> canZhanList
    {
        get { return _canZhanCardList; }
    }

    public List<EndLessCardData> canZhanCardDatalist
    {
        get { return _canZhanCardDataList; }
    }

    /// <summary>
    /// Appends to both lists and refreshes click targets and info, but does not load the card into
    /// a slot. The new rankId is the 0-based count before adding (the third card gets 2), while
    /// SetCanZhanDataListRankID numbers from 1.
    /// </summary>
    public void InsertCard(CardModel cm)
    {
        _canZhanCardList.Add(cm);

        EndLessCardData ecd = new EndLessCardData();
        ecd.cardHp = cm.hp;
        ecd.cardId = cm.pcId;
        ecd.cardState = EndLessCardState.none;
        ecd.isChuZhan = false;
        ecd.rankId = _canZhanCardDataList.Count;
        _canZhanCardDataList.Add(ecd);

        refreshCurrCardList();

        informationCtrl.InitInformation();
    }
    /// <summary>
    /// Walks the slots in order and gives each slot's card the same list instance before adding
    /// that card to it.
    /// </summary>
    void refreshCurrCardList()
    {
        List<LoadCardBase> cardLists = new List<LoadCardBase>();
        for (int i = 0; i < slotList.Count; i++)
        {
            LoadCardBase card = slotList[i].transform.GetComponentInChildren<LoadCardBase>();
            if (card != null)
            {
                card.gameObject.GetComponent<ClickCardBehaviour>().willShowInfoWithScripts(cardLists);
                cardLists.Add(card);
            }
        }
    }

    /// <summary>
    /// Returns the first slot in list order that has no child named cardCanZhan, or null when every
    /// slot on the page is filled.
    /// </summary>
    public GameObject FindNullSlotNearest()
    {
        for (int i = 0; i < slotList.Count; i++)
        {
            if (slotList[i].transform.FindChild("cardCanZhan") == null)
            {
                return slotList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Removes the card from both lists (only the first data entry with its pcId), then clears
    /// every slot card except the one in the given slot, and reloads the current page from the data
    /// list.
    /// </summary>
    public void moveAndDeleteWhenDragToGroup(CardModel cm, GameObject slot)
    {
        //左滑右滑****
        int currPageMinIndex = (_curPage - 1) * (slotList.Count);//当前页面第一个卡的下标

        if (_canZhanCardList.Contains(cm))
        {
            _canZhanCardList.Remove(cm);
        }

        for (int i = 0; i < _canZhanCardDataList.Count; i++)
        {
            if (_canZhanCardDataList[i].cardId == cm.pcId)
            {
                _canZhanCardDataList.Remove(_canZhanCardDataList[i]);
                break;
            }
        }

        clearCanZhanSlot(slot);

        int canZhanCount = _canZhanCardDataList.Count;

        // The page now starts past the last card, so its slots stay empty and only the info panel
        // is updated.
        if (currPageMinIndex >= canZhanCount && canZhanCount != 0)
        {
            informationCtrl.InitInformation();
            return;
        }
        // Example with 5 slots on page 2: the start is 5, and with 6 cards left GetRange(5, 1)
        // shows one card.
        int interval = canZhanCount - currPageMinIndex;
        if (interval < 0)
        {
            interval = 0;
        }
        List<EndLessCardData> showList = _canZhanCardDataList.GetRange(currPageMinIndex, interval);

        LoadCanZhanCard(showList);
        informationCtrl.InitInformation();
    }

    /// <summary>
    /// Rounds up the number of pages for the maximum slot count. Example: 12 slots at 5 per page
    /// gives 12 / 5 + 1 = 3; 3 slots at 5 per page gives 1; a maximum of 0 gives 0 pages.
    /// </summary>
    public int maxPageNum
    {
        get
        {
            int PageSlotNum = slotList.Count;
            int maxNum = endLessSetCardPanelCtrl.maxCardSlotNun;
            if (maxNum % PageSlotNum == 0)
            {
                _maxPageNum = maxNum / PageSlotNum;
            }
            else
            {
                if (maxNum < PageSlotNum)
                {
                    _maxPageNum = 1;
                }
                else
                {
                    _maxPageNum = maxNum / PageSlotNum + 1;
                }
            }
            return _maxPageNum;
        }
    }

    /// <summary>
    /// Rebuilds one indicator per page from the prefab; the current page's indicator sits 2 units
    /// lower and uses its own sprite.
    /// </summary>
    public void showPageSprite()
    {
        Common.ClearAllOldContents(pageAnchor.transform, true);

        Transform anchorTransform = pageAnchor.transform;

        for (int i = 0; i < maxPageNum; i++)
        {

            GameObject PageGo = (GameObject)Instantiate(Resources.Load("ScenePrefabs/EndLess-New/endless_page"));
            Transform PageTransform = PageGo.transform;

            PageTransform.parent = anchorTransform;
            PageTransform.localPosition = Vector3.zero;
            PageTransform.localScale = Vector3.one;
            PageTransform.name = "page_" + (i + 1);

            UISprite spritePage = PageGo.GetComponentInChildren<UISprite>();

            if (spritePage == null)
            {
                // Stops building here, so any later page indicators are not created.
                Debug.LogError("err! endless Page Sprite Is Null");
                return;
            }

            if (i + 1 == _curPage)
            {
                PageTransform.localPosition = new Vector3(0, -2, 0);
                spritePage.spriteName = _curPageSpriteName;
                spritePage.MakePixelPerfect();
            }
            else
            {
                spritePage.spriteName = _otherPageSpriteName;

                spritePage.MakePixelPerfect();
            }

        }
        // Shifts the anchor left by 10 per page before the grid repositions its children.
        anchorTransform.localPosition = new Vector3((-10 * maxPageNum), 0, 0);
        pageAnchor.repositionNow = true;
    }

    /// <summary>
    /// Fills slots from index 0 and ignores entries beyond the page size, so callers can pass
    /// everything from the page start to the end of the list.
    /// </summary>
    public void LoadCanZhanCard(List<EndLessCardData> showList)
    {
        if (showList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < showList.Count; i++)
        {
            if (i >= slotList.Count)
            {
                break;
            }
            CardModel cm = CardSystem.GetInstance().GetOwnCardByPCId(showList[i].cardId);
            if (cm == null)
            {
                // A missing card is only logged, and the loop still passes it to ShowCard.
                Debug.LogError("err!配置界面后台返回卡牌为空...ID" + showList[i].cardId);
            }
            GameObject card = LoadCard.ShowCard(null, cm, slotList[i], Vector3.zero, 1.0f, 20,
                true, true, true, null, false, "3DUI");

            card.transform.localRotation = Quaternion.identity;
            // FindNullSlotNearest, clearCanZhanSlot, OnClickCard and OnLongClkCard find slot cards
            // by this name.
            card.name = "cardCanZhan";
            if (card.GetComponent<CardDragBehaviour>() == null)
            {
                CardDragBehaviour cdb = card.AddComponent<CardDragBehaviour>();
                cdb.needJudgeDragDirection = false;
            }
        }
        refreshCurrCardList();
    }
    /// <summary>
    /// Renumbers rankId from 1 in list order and flags the first five entries as deployed, whatever
    /// the page size.
    /// </summary>
    public void SetCanZhanDataListRankID()
    {
        for (int i = 0; i < _canZhanCardDataList.Count; i++)
        {
            _canZhanCardDataList[i].rankId = i+1;
            if (i < 5)
            {
                _canZhanCardDataList[i].isChuZhan = true;
            }
            else
            {
                _canZhanCardDataList[i].isChuZhan = false;
            }
            
        }
    }
    /// <summary>
    /// Example with 5 slots going from page 3: the new page starts at index 5 and loads only if
    /// there are at least 6 cards. The page number is lowered only after loading, so
    /// CheckSlotLocked and the indicators see the new page.
    /// </summary>
    void OnClkBefore()
    {
        int PageSlotNum = slotList.Count;
        if (_curPage <= 1)
        {
            return;
        }
        clearCanZhanSlot();
        if ((_curPage - 2) * PageSlotNum + 1 <= _canZhanCardDataList.Count)
        {
            List<EndLessCardData> temp = _canZhanCardDataList.GetRange((_curPage - 2) * PageSlotNum, _canZhanCardDataList.Count - (_curPage - 2) * PageSlotNum);
            LoadCanZhanCard(temp);
        }
        _curPage--;
        CheckSlotLocked();
        showPageSprite();
        playShakeAnim(_isInChangeCardState);
    }


    /// <summary>
    /// Example with 5 slots going from page 1: the next page starts at index 5 and loads only if
    /// there are at least 6 cards. GoToEndPage and rechangeList lower _curPage first and call this
    /// to reload a chosen page.
    /// </summary>
    public void OnClkNext()
    {
        int PageSlotNum = slotList.Count;
        if (_curPage >= maxPageNum)
        {
            return;
        }
        clearCanZhanSlot();
        if (_curPage * PageSlotNum + 1 <= _canZhanCardDataList.Count)
        {
            List<EndLessCardData> temp = _canZhanCardDataList.GetRange(_curPage * PageSlotNum, _canZhanCardDataList.Count - _curPage * PageSlotNum);
            LoadCanZhanCard(temp);
        }
        _curPage++;
        CheckSlotLocked();
        showPageSprite();
        playShakeAnim(_isInChangeCardState);
    }

    /// <summary>
    /// Destroys at once, so new cards that reuse the same name in the same frame are not confused
    /// with the old ones; the card in the given slot is kept.
    /// </summary>
    public void clearCanZhanSlot(GameObject slot = null)
    {
        for (int i = 0; i < slotList.Count; i++)
        {
            Transform card = slotList[i].transform.FindChild("cardCanZhan");
            if (card != null)
            {
                if (slot != null && slotList[i] == slot)
                {
                    continue;
                }
                DestroyImmediate(card.gameObject);
            }
        }
    }
    /// <summary>
    /// Reports full only when the count exactly equals the owned slot count.
    /// </summary>
    public bool CheckTheSlotIsFull()
    {
        if (_canZhanCardDataList.Count == endLessSetCardPanelCtrl.ownCardSlotNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps a 0-based card index to a 1-based page: with 5 slots, index 7 gives page 2; index -1
    /// gives 0 + 1 = 1 because integer division rounds toward zero.
    /// </summary>
    int getPageOfIndex(int index)
    {
        int PageSlotNum = slotList.Count;
        int page = index / PageSlotNum + 1;
        return page;
    }

    /// <summary>
    /// Numbers each slot on the current page from 1 across all pages; slots above the owned count
    /// but within the maximum are shown locked with the level of the first key met whose slot count
    /// covers them, or 0 if none does.
    /// </summary>
    public void CheckSlotLocked()
    {
        int _ownCardSlotNum = endLessSetCardPanelCtrl.ownCardSlotNum;
        int _maxCardSlotNun = endLessSetCardPanelCtrl.maxCardSlotNun;

        int slotNum = slotList.Count;

        for (int i = 0, lenth = slotNum; i < lenth; i++)
        {
            int unitySlotIndex = (_curPage - 1) * slotNum + i + 1;

            endLessSetCardSlotCtrl endLessSlotCtr = slotList[i].GetComponent<endLessSetCardSlotCtrl>();
            if (unitySlotIndex > _ownCardSlotNum && unitySlotIndex <= _maxCardSlotNun)
            {
                Dictionary<int, int> lv_slotNum = endLessSetCardPanelCtrl.lv_slotNum;
                int currentLv = 0;
                foreach (int lv in lv_slotNum.Keys)
                {
                    if (lv_slotNum[lv] >= unitySlotIndex)
                    {
                        currentLv = lv;
                        break;
                    }
                }
                endLessSlotCtr.SetSlotState(true, currentLv);
            }
            else
            {
                endLessSlotCtr.SetSlotState(false);
            }
        }
    }

    /// <summary>
    /// Targets the page holding the last card, or the next page if that page is exactly full, so a
    /// free slot shows. Example with 5 slots and 10 cards: index 9 is on page 2, and 2 * 5 == 10,
    /// so the target is page 3. Returns false when already there.
    /// </summary>
    public bool GoToEndPage()
    {
        int PageSlotNum = slotList.Count;

        int topPage = getPageOfIndex(_canZhanCardDataList.Count - 1);

        if (topPage * slotList.Count == _canZhanCardDataList.Count)
        {
            topPage++;
        }

        if (_curPage == topPage)
        {
            return false;
        }

        // OnClkNext loads the page after _curPage and then increments it, so stepping back one
        // lands on topPage.
        _curPage = topPage - 1;
        OnClkNext();
        return true;
    }

    /// <summary>
    /// Rejects cards below the level read from config and cards whose name matches one already in
    /// the list, showing a message in each case.
    /// </summary>
    public bool CanDragToGroup(CardModel cm)
    {

        int minLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("jgdefense_cards_minilv"));
        if (cm.develop_level < minLv)
        {
            AlertManager.ShowMini(Strings._(Strings.EndLess_LvLimit).Replace("#", minLv.ToString()));
            return false;
        }

        foreach (CardModel temp in _canZhanCardList)
        {
            if (temp.name == cm.name)
            {
                AlertManager.ShowMini(Strings._(Strings.EndLess_sameName));
                return false;
            }
        }
        return true;
    }


    #region 卡牌复活相关


    /// <summary>
    /// Chooses the revive path from the cost type the player last ticked.
    /// </summary>
    void fuHuo(CardModel cm)
    {
        if (_currFuHuoCostType == EndlessRebirthCostType.YuanBao)
        {
            rebirthBaiYuanBao(cm);
        }
        else if (_currFuHuoCostType == EndlessRebirthCostType.ZiHun)
        {
            rebirthBaiZiHun(cm);
        }
    }

    /// <summary>
    /// Looks up the price by the number of revives already paid; the balance is checked only after
    /// the player confirms, and the currency is deducted here before the request is sent.
    /// </summary>
    void rebirthBaiYuanBao(CardModel cm)
    {
        if (!endLessSetCardPanelCtrl.FuhuoCostListYuanBao.ContainsKey(endLessSetCardPanelCtrl.fuhuoCostDaoBiNum))
        {
            Debug.LogError("没有复活对应的消耗");
            return;
        }

        AwardData rebirthCost = endLessSetCardPanelCtrl.FuhuoCostListYuanBao[endLessSetCardPanelCtrl.fuhuoCostDaoBiNum];
        int costDaoBiNum = rebirthCost.num;

        AlertManager.ShowModal(Strings._(Strings.FuhuoCostDaoBiReminder).Replace("#", costDaoBiNum + rebirthCost.name), () =>
        {
            if (costDaoBiNum > RoleData.Own().YuanBao)
            {
                AlertManager.ShowMini(Strings._(Strings.YuanBaoLess));
                return;
            }

            endLessSetCardPanelCtrl.fuhuoCostDaoBiNum++;

            // Caps the counter at the last entry, so once the top price is reached it repeats:
            // with 3 entries, a counter of 2 goes to 3 and back to 2.
            if (endLessSetCardPanelCtrl.fuhuoCostDaoBiNum >= endLessSetCardPanelCtrl.FuhuoCostListYuanBao.Count)
            {
                endLessSetCardPanelCtrl.fuhuoCostDaoBiNum = endLessSetCardPanelCtrl.FuhuoCostListYuanBao.Count - 1;
            }

            RoleData.Own().YuanBao -= costDaoBiNum;

            string str = Strings._(Strings.FuHuoReminder).Replace("#", cm.name);
            AlertManager.ShowMini(str);

            afterFuhuo(cm,EndlessRebirthCostType.YuanBao);
        }, "Default", true);
    }

    /// <summary>
    /// Mirrors the YuanBao path with its own counter, price list and balance.
    /// </summary>
    void rebirthBaiZiHun(CardModel cm)
    {
        if (!endLessSetCardPanelCtrl.FuhuoCostListZiHun.ContainsKey(endLessSetCardPanelCtrl.fuhuoCostZiHunNum))
        {
            Debug.LogError("没有复活对应的消耗");
            return;
        }

        AwardData rebirthCost = endLessSetCardPanelCtrl.FuhuoCostListZiHun[endLessSetCardPanelCtrl.fuhuoCostZiHunNum];

        int costNum = rebirthCost.num;

        AlertManager.ShowModal(Strings._(Strings.FuhuoCostDaoBiReminder).Replace("#", costNum + rebirthCost.name), () =>
        {
            if (costNum > RoleData.Own().violesoul)
            {
                AlertManager.ShowMini(Strings._(Strings.ZiHunLess));
                return;
            }

            endLessSetCardPanelCtrl.fuhuoCostZiHunNum++;

            if (endLessSetCardPanelCtrl.fuhuoCostZiHunNum >= endLessSetCardPanelCtrl.FuhuoCostListZiHun.Count)
            {
                endLessSetCardPanelCtrl.fuhuoCostZiHunNum = endLessSetCardPanelCtrl.FuhuoCostListZiHun.Count - 1;
            }

            RoleData.Own().violesoul -= costNum;

            string str = Strings._(Strings.FuHuoReminder).Replace("#", cm.name);
            AlertManager.ShowMini(str);

            afterFuhuo(cm, EndlessRebirthCostType.ZiHun);
        }, "Default", true);
    }

    /// <summary>
    /// Sends "pcId,type" to the server without waiting for a reply, then restores HP from the card
    /// model and clears the dead state on every matching entry.
    /// </summary>
    void afterFuhuo(CardModel cm,EndlessRebirthCostType type)
    {
        string str = cm.pcId.ToString() + "," + ((int)type).ToString();
        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessNewFuHuo, str);

        foreach (EndLessCardData ecd in _canZhanCardDataList)
        {
            if (ecd.cardId == cm.pcId)
            {
                ecd.cardHp = cm.hp;
                ecd.cardState = EndLessCardState.none;
            }
        }

        informationCtrl.InitInformation();
    }
    #endregion

    #endregion
    //===========================对外公用结束=============================




    #region 拖拽部分
    CardModel _cmPress = null;
    /// <summary>
    /// Card and slot of the current long press; set by OnLongClkCard and cleared by setChangeState.
    /// </summary>
    endLessSetCardSlotCtrl _pressSlot = null;

    public CardModel cmPress
    {
        get { return _cmPress; }
    }

    public endLessSetCardSlotCtrl pressSlot
    {
        get { return _pressSlot; }
    }


    /// <summary>
    /// True while swap mode is on; setting it through the property also starts or stops the slot
    /// shake.
    /// </summary>
    bool _isInChangeCardState = false;

    public bool IsInChangeCardState
    {
        get { return _isInChangeCardState; }
        set
        {
            _isInChangeCardState = value;
            playShakeAnim(_isInChangeCardState);
        }
    }

    /// <summary>
    /// Starts ShakeAnim on every non-null slot controller, driven by the current swap-mode flag.
    /// </summary>
    void playShakeAnim(bool isShake)
    {
        for (int i = 0, lenth = slotCtrls.Count; i < lenth; i++)
        {
            endLessSetCardSlotCtrl go = slotCtrls[i];

            if (go != null)
            {
                StartCoroutine(go.ShakeAnim(_isInChangeCardState));
            }
        }
    }

    /// <summary>
    /// Listens to card clicks only while enabled, and stops listening on disable.
    /// </summary>
    void OnEnable()
    {
        ClickCardBehaviour.onLongPress += OnLongClkCard;
        ClickCardBehaviour.onclkCard += OnClickCard;
    }
    void OnDisable()
    {
        ClickCardBehaviour.onLongPress -= OnLongClkCard;
        ClickCardBehaviour.onclkCard -= OnClickCard;
    }

    public List<endLessSetCardSlotCtrl> slotCtrls;

    /// <summary>
    /// Returns false whenever the click is handled here and true otherwise. In swap mode, clicking
    /// another live card swaps it with the pressed one, and clicking outside the slot cards leaves
    /// swap mode. Outside swap mode, a half-filled press cancels, and a dead card with no press
    /// starts a revive.
    /// </summary>
    bool OnClickCard(GameObject go)
    {
        if (_isInChangeCardState)
        {
            if (go.name == "cardCanZhan")
            {
                endLessSetCardSlotCtrl slotCtrl = getCardSlotOfPress(go);
                CardModel cmPress = go.GetComponent<LoadCard>().cm;
                if (cmPress == _cmPress)
                {
                    return false;
                }
                if (slotCtrl.getCardDataState() == EndLessCardState.dead)
                {
                    return false;
                }
                rechangeList(_cmPress, cmPress);
                setChangeState();
                return false;
            }
            else
            {
                setChangeState();
                return false;
            }
           
        }
        else
        {
            if (go.name == "cardCanZhan")
            {
                if (_pressSlot != null)
                {
                    if (_pressSlot.progressPress.sliderValue != 0)
                    {
                        setChangeState();
                        return false;
                    }
                    else
                    {
                        _pressSlot = null;
                    }
                }
                else
                {
                    endLessSetCardSlotCtrl slotCtrl = getCardSlotOfPress(go);
                    if (slotCtrl.getCardDataState() == EndLessCardState.dead)
                    {
                        fuHuo(go.GetComponent<LoadCard>().cm);
                        return false;
                    }
                }
            }
        }

        return true;
    }


    void Update()
    {
    }

    /// <summary>
    /// Requires _pressSlot to be set, since it is dereferenced; resets the press bar, tip, collider
    /// and card scales, and leaves swap mode.
    /// </summary>
    public void setChangeState()
    {
        IsInChangeCardState = false;
        _pressSlot.progressPress.sliderValue = 0;
        _pressSlot.progressPress.gameObject.SetActive(false);
        InChangeCardStateTip.text = Strings._(Strings.InChangeCardStateTip1);
        _pressSlot = null;
        _cmPress = null;
        boxCollider.SetActive(false);
        restoreLocalScale();
    }

    /// <summary>
    /// The collider is active only during swap mode, so tapping it leaves that mode.
    /// </summary>
    void OnClickBoxCollider()
    {
        setChangeState();
        boxCollider.SetActive(false);
    }

    /// <summary>
    /// Each long-press callback adds 0.1 to the slot's bar; once it reads 1, swap mode starts and
    /// the bar is hidden. Dead or unmatched cards are ignored, and true is returned while the bar
    /// is still filling.
    /// </summary>
    bool OnLongClkCard(GameObject go)
    {
        if (go.name == "cardCanZhan")
        {
            if (_isInChangeCardState)
            {
                return false;
            }
            endLessSetCardSlotCtrl slotCtrl = getCardSlotOfPress(go);
            if (slotCtrl == null || slotCtrl.getCardDataState() == EndLessCardState.dead)
            {
                return false;
            }
            _pressSlot = slotCtrl;
            _cmPress = go.GetComponent<LoadCard>().cm;
            slotCtrl.progressPress.gameObject.SetActive(true);
            slotCtrl.progressPress.sliderValue += 0.1f;
            if (slotCtrl.progressPress.sliderValue == 1)
            {
                IsInChangeCardState = true;
                boxCollider.SetActive(true);
                InChangeCardStateTip.text = Strings._(Strings.InChangeCardStateTip2);
                slotCtrl.progressPress.gameObject.SetActive(false);
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the occupied slot whose child card is this object, or null.
    /// </summary>
    endLessSetCardSlotCtrl getCardSlotOfPress(GameObject go)
    {
        foreach (GameObject slot in slotList)
        {
            endLessSetCardSlotCtrl slotCtrl = slot.GetComponent<endLessSetCardSlotCtrl>();
            if (!slotCtrl.IsNullSlot && go == slotCtrl.ChildCardGameobject)
            {
                return slotCtrl;
            }
        }
        return null;
    }

    /// <summary>
    /// Renumbers the ranks, swaps the two entries in the data list only (an unmatched card leaves
    /// its index at 0), then reloads the current page by lowering the page and calling OnClkNext.
    /// </summary>
    void rechangeList(CardModel cm, CardModel cmRechange)
    {
        SetCanZhanDataListRankID();
        //rankId
        int index = 0;
        int indexRechange = 0;
        EndLessCardData tempEcd = new EndLessCardData();
        for (int i = 0; i < _canZhanCardDataList.Count; i++)
        {
            if (_canZhanCardDataList[i].cardId == cm.pcId)
            {
                index = i;
            }
            if (_canZhanCardDataList[i].cardId == cmRechange.pcId)
            {
                indexRechange = i;
            }
        }
        tempEcd = _canZhanCardDataList[index];
        _canZhanCardDataList[index] = _canZhanCardDataList[indexRechange];
        _canZhanCardDataList[indexRechange] = tempEcd;

        _curPage--;

        OnClkNext();
    }

    /// <summary>
    /// Resets the scale of the card in each occupied slot on the page.
    /// </summary>
    public void restoreLocalScale()
    {
        for (int i = 0; i < slotList.Count; i++)
        {
            endLessSetCardSlotCtrl slotCtrl = slotList[i].GetComponent<endLessSetCardSlotCtrl>();

            if (slotCtrl.IsNullSlot)
            {
                continue;
            }
            slotCtrl.ChildCardGameobject.transform.localScale = Vector3.one;

        }
    }
    #endregion
}
