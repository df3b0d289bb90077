/*
 * Runs the endless-mode card panel during battle. It splits the level's card records into three
 * data lists, _tiBuList, _diedList and _battleList, and shows each list on its own row of UI
 * slots. showEndLessBattleUI creates the prefab, and the prefab's Awake builds the lists; the
 * method then fills the slots, picks the revival cost type and starts the countdown. During a
 * fight, GetTiBuCards moves dead cards into _diedList and fills battle from the head of _tiBuList.
 * Clicks come in through onClkCard, which can reorder the _tiBuList row, spend a health bottle on
 * a battle card, or pay to revive a dead card to the head of _tiBuList. Cards move between slots
 * through moveCardAuto, and the two static revival counters are shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BattleLogic;
using UnityEngine;
using Object = UnityEngine.Object;

public class EndlessNewBattleUICtrl : MonoBehaviour
{
    /// <summary>
    /// The return value tells onClkCard whether the bottle was used; a bottle is spent and animated
    /// only when the handler returns true.
    /// </summary>
    public delegate bool OnClickCardHandler(int pcId);

    public GameObject left;
    public GameObject right;
    public Transform FixedBtnSprite;

    /// <summary>
    /// OnClkFixedBtn uses this as the horizontal tween target: with the default, left goes to x =
    /// -135 and right to x = 135.
    /// </summary>
    public int xChange = 135;
    public UILabel TiBuReminder;
    public UILabel TiBuLeave;
    public UILabel DiedReminder;
    public UILabel costNum;
    public UILabel TiBuCaoZuoReminder;
    public UILabel DiedCaoZuoReminder;

    public GameObject costReliveDaobi;
    public GameObject costReliveFuHuoLing;
    public UILabel HealthBottleNum;

    private BattleFieldUIController battleFieldUICtrl;
    public BattleFieldController bfCtrl;

    private List<EndLessCardData> sendList;

    /// <summary>
    /// For _tiBuList and _diedList, entry i is shown in slot i of the matching GameObject list, as
    /// long as that slot exists. Entries past the last slot stay hidden until rightMove pulls them
    /// in.
    /// </summary>
    private List<EndLessCardData> _tiBuList;
    private List<EndLessCardData> _diedList;
    private List<EndLessCardData> _battleList;

    /// <summary>
    /// Slot rows. leftMove reads entries 0, 1 and 2, so a row it shifts needs at least three slots.
    /// </summary>
    public List<GameObject> TiBuGameObjectList;
    public List<GameObject> DiedGameObjectList;
    public List<GameObject> BattleGameObjectList;

    public UILabel battleReminder;

    /// <summary>
    /// Counts revivals paid with the ZiHun cost, used as the key into FuHuoCostListZiHun. It is
    /// static, so it carries over to later instances, and this class never resets it.
    /// </summary>
    public static int ZiHunCostFuhuoTimes = 0;

    private static EndlessNewBattleUICtrl _inst;

    public countDownInBattle countdownCtrl;

    public Transform rebirthCostAnchor;

    /// <summary>
    /// Static, so every subscriber hears clicks from whichever instance raises it. RaiseOnClickCard
    /// returns the result of the invocation list, which for several handlers is the last handler's
    /// result.
    /// </summary>
    public static event OnClickCardHandler OnClickCard;

    public UISprite bloodBottleIcon;
    /// <summary>
    /// Holds the last pop tween on the bottle icon so a new pop can reset it before starting.
    /// </summary>
    private TweenScale _tweenS;
    /// <summary>
    /// Decides which cost dictionary and counter are read for revival, for showCost and for the
    /// switch tip.
    /// </summary>
    private EndlessRebirthCostType _currCostType;
    /// <summary>
    /// Once set, tipSwitchCostType(true) returns at once; the code here never clears it, so the tip
    /// shows at most once per instance.
    /// </summary>
    private bool _hasTipCostType;
    /// <summary>
    /// Marks that the tip is showing, so OnClickSwitchCost knows it must hide it.
    /// </summary>
    private bool _needFalseTip;
    public GameObject effectTipSwitchCost;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy and destroySelf, so it is null when no panel exists.
    /// </summary>
    public static EndlessNewBattleUICtrl Inst
    {
        get { return _inst; }
    }

    public List<EndLessCardData> battleTibuList
    {
        get { return _tiBuList; }
    }

    /// <summary>
    /// Same role as ZiHunCostFuhuoTimes, but for the YuanBao cost dictionary.
    /// </summary>
    public static int DaobiCostFuHuoTimes = 0;

    /// <summary>
    /// Rebuilds all three data lists from scratch, so calling it again drops any reorder made by
    /// clicks.
    /// </summary>
    public void InitLists()
    {
        _tiBuList = new List<EndLessCardData>();
        _diedList = new List<EndLessCardData>();
        _battleList = new List<EndLessCardData>();

        // Each record goes to exactly one list, in source order. Dead goes to _diedList. Not
        // isChuZhan with state none goes to _tiBuList. Everything else, including isChuZhan true
        // or any other state, goes to _battleList.
        List<EndLessCardData> origin = LevelModel.CurrentLevel.endlessNewData.TiBuList;
        for (int i = 0, length = origin.Count; i < length; ++i)
        {
            EndLessCardData cardData = origin[i];
            if (cardData.cardState == EndLessCardState.dead)
            {
                _diedList.Add(cardData);
            }
            else if (cardData.isChuZhan == false && cardData.cardState == EndLessCardState.none)
            {
                _tiBuList.Add(cardData);
            }
            else
            {
                _battleList.Add(cardData);
            }
        }
    }

    /// <summary>
    /// Linear search over the full level list, not the three split lists. It returns the first
    /// record whose cardId matches, or null when none does.
    /// </summary>
    public EndLessCardData GetDataByPcid(int pcId)
    {
        List<EndLessCardData> origin = LevelModel.CurrentLevel.endlessNewData.TiBuList;
        for (int i = 0, length = origin.Count; i < length; ++i)
        {
            EndLessCardData cardData = origin[i];
            if (cardData.cardId == pcId)
            {
                return cardData;
            }
        }

        return null;
    }

    /// <summary>
    /// Called after a revival payment succeeds. It resets the shared record, moves it from
    /// _diedList to the head of _tiBuList, and updates both slot rows to match.
    /// </summary>
    private void ProcessRevive(int pcId, cardUnLockedSlotEndLess slot)
    {
        CardModel cm = CardSystem.GetInstance().GetOwnCardByPCId(pcId);
        EndLessCardData data = GetDataByPcid(pcId);
        // HP goes back to the owned card model's hp value.
        data.cardHp = cm.hp;
        data.cardState = EndLessCardState.none;
        data.isChuZhan = false;

        _diedList.Remove(data);
        // Inserting at index 0 makes the revived card the next one ProcessInBattle sends out.
        _tiBuList.Insert(0, data);

        // Closes the gap left in the dead row at the clicked slot, then shifts the _tiBuList row
        // along by one and puts the revived card in slot 0.
        rightMove(DiedGameObjectList, slot);
        leftMove(TiBuGameObjectList, cm);


        Debug.LogError("復活點擊卡牌:" + cm.name + "死亡列表個數:" + _diedList.Count);

        // The revival counter has just moved on, so the shown price must be redrawn.
        showCost();
    }

    /// <summary>
    /// Sends the head of _tiBuList into battle. It returns the card model to spawn, or null when
    /// _tiBuList is empty or its head is null.
    /// </summary>
    private CardModel ProcessInBattle()
    {
        if (_tiBuList.Count <= 0)
        {
            return null;
        }

        EndLessCardData data = _tiBuList[0];
        if (data == null)
        {
            return null;
        }

        CardModel cm = CardSystem.GetInstance().GetOwnCardByPCId(data.cardId);
        data.isChuZhan = true;

        _battleList.Add(data);
        _tiBuList.Remove(data);


        // Removes slot 0 from the _tiBuList row by sliding each later card down one slot, then
        // loads the next hidden record into the last slot if there is one.
        rightMove(TiBuGameObjectList);

        // The new battle card takes the first empty battle slot; if none is empty, it is not
        // shown.
        fillSlot(cm, BattleGameObjectList);

        return cm;
    }

    /// <summary>
    /// Marks the record dead, puts it at the head of _diedList, and removes its card from the
    /// battle row. The record is changed before the duplicate check, so a repeated call still
    /// zeroes HP but leaves the lists alone.
    /// </summary>
    private void ProcessOnDead(int pcId)
    {
        EndLessCardData data = GetDataByPcid(pcId);
        CardModel cm = CardSystem.GetInstance().GetOwnCardByPCId(pcId);
        if (data == null)
        {
            return;
        }

        data.cardHp = 0;
        data.cardState = EndLessCardState.dead;
        data.isChuZhan = false;

        if (_diedList.Contains(data))
        {
            Debug.LogError("Error! The card is dead? " + data);
            return;
        }

        // The most recent death goes first, which matches leftMove placing the card in dead slot
        // 0.
        _diedList.Insert(0, data);
        _battleList.Remove(data);

        // Clear the dead card's own battle slot first; rightMove then pulls later battle cards
        // down into the gap.
        battleSlotListRefresh(data);

        leftMove(DiedGameObjectList, cm);
        rightMove(BattleGameObjectList);
    }

    private void Awake()
    {
        // Awake runs while Instantiate is building the prefab, so by the time showEndLessBattleUI
        // calls setUICardSlot, the lists below already exist.
        _inst = this;

        TiBuReminder.text = Strings._(Strings.bottomTipTitle, true);
        DiedReminder.text = Strings._(Strings.DiedHero, true);
        TiBuCaoZuoReminder.text = Strings._(Strings.EndLessTiBuCaoZuoReminder, true);
        DiedCaoZuoReminder.text = Strings._(Strings.EndLessDiedCaoZuoReminder, true);
        battleReminder.text = Strings._(Strings.BattleReminder, true);
        sendList = new List<EndLessCardData>();
        effectTipSwitchCost.SetActive(false);
        RefreshHealthBottleNumber();
        InitLists();
    }

    private void OnEnable()
    {
        // Clicks are handled only while this panel is enabled; OnDisable removes the handler, so a
        // hidden or destroyed panel gets no events.
        ClickCardBehaviour.onclkCard += onClkCard;
    }

    private void OnDisable()
    {
        ClickCardBehaviour.onclkCard -= onClkCard;
    }

    private bool isHide = true;

    /// <summary>
    /// With isAdd, the bottle icon pops: its scale jumps to (40,40,1) * 2 = (80,80,2) and tweens
    /// back to (40,40,1) over 0.1 s. Any earlier pop tween is reset first.
    /// </summary>
    public void RefreshHealthBottleNumber(bool isAdd = false)
    {
        if (isAdd)
        {
            if (_tweenS != null)
            {
                _tweenS.Reset();
            }
            bloodBottleIcon.transform.localScale = new Vector3(40f,40f,1f) * 2f;

            _tweenS = TweenScale.Begin(bloodBottleIcon.gameObject, 0.1f, new Vector3(40f, 40f, 1f));
        }
        // The label shows the shared bottle count, for example "x3" when HealthBottle is 3.
        HealthBottleNum.text = "x" + LevelModel.CurrentLevel.endlessNewData.HealthBottle.ToString();
    }

    /// <summary>
    /// 属于UI层的卡牌些操作.
    /// </summary>
    private bool onClkCard(GameObject go)
    {
        // Click handler for every card. The clicked card object sits two levels below its slot
        // component; clicks with no slot there are ignored. Every path through this method returns
        // false.
        cardUnLockedSlotEndLess cuse = go.transform.parent.parent.GetComponent<cardUnLockedSlotEndLess>();
        if (cuse == null)
        {
            return false;
        }
        if (cuse.slotType == cardSlotType_EndLess.top)
        {
            // A click on slot 0 of the _tiBuList row changes nothing, since that card already goes
            // next.
            if (cuse.gameObject == TiBuGameObjectList[0])
            {
                return false;
            }
            // The two setTargetSlot calls pass the clicked card and slot 0's card to the other
            // slot. UpdateList then swaps the matching data entries so ProcessInBattle picks the
            // clicked card.
            cuse.setTargetSlot(cuse, TiBuGameObjectList[0].GetComponent<cardUnLockedSlotEndLess>().loadSimpleCardCtrl.gameObject);
            cuse.setTargetSlot(TiBuGameObjectList[0].GetComponent<cardUnLockedSlotEndLess>(), go);
            UpdateList(cuse);
        }

        //战斗中的点击,大血瓶
        if (cuse.slotType == cardSlotType_EndLess.battle)
        {
            // Bottles can be used only while a fight is running and at least one is left.
            if (!BattleFieldController.inst.IsFighting)
            {
                return false;
            }
            if (LevelModel.CurrentLevel.endlessNewData.HealthBottle <= 0)
            {
                return false;
            }
            CardModel cm = go.GetComponent<LoadSimpleCard>().cm;
            Debug.LogError("clicked card: " + cm.name);

            // The bottle is spent only if a subscriber accepts the card. With no subscribers,
            // RaiseOnClickCard returns false and nothing is used.
            if (RaiseOnClickCard(cm.pcId))
            {
                copyABloodBottle(bloodBottleIcon, go.transform);
                LevelModel.CurrentLevel.endlessNewData.HealthBottle--;
                RefreshHealthBottleNumber();
            }
        }
        //死亡区域的点击
        else if (cuse.slotType == cardSlotType_EndLess.bottom)
        {
            EndLessNewData data = LevelModel.CurrentLevel.endlessNewData;
            var cm = go.GetComponent<LoadSimpleCard>().cm;
            // The YuanBao path returns here, so tipSwitchCostType(true) below runs only after a
            // ZiHun revival or when neither type matches.
            if (_currCostType == EndlessRebirthCostType.YuanBao)
            {
                return rebirthBaiYuanBao(cuse, data, cm);
            }
            else if (_currCostType == EndlessRebirthCostType.ZiHun)
            {
                rebirthBaiZiHun(cuse, data, cm);
            }
            tipSwitchCostType(true);
        }
        return false;
    }

    /// <summary>
    /// Places the bottle under the icon's parent first, so copying localPosition puts it exactly on
    /// the icon. It is then moved under the card's parent, which keeps its world position, and
    /// tweens to the card's local position in that space.
    /// </summary>
    private GameObject copyABloodBottle(UISprite oldBottle, Transform receiver)
    {
        var bottle = Instantiate(Resources.Load("ScenePrefabs/EndLess-New/BloodBottle")) as GameObject;
        var module = bottle.transform;
        var old = oldBottle.gameObject.transform;
        module.parent = old.parent;
        module.localScale = Vector3.one;
        module.localPosition = old.localPosition;
        // Gives the flying copy the icon's draw depth so it draws at the same layer.
        module.Find("content/icon").GetComponent<UISprite>().depth = oldBottle.depth;
        module.parent = receiver.parent;
        TweenPosition.Begin(bottle, 0.5f, receiver.localPosition).onFinished = OnFinishMoveBloodBottle;
        return bottle;
    }

    /// <summary>
    /// Runs when the bottle reaches the card. It spawns the hit effect at the origin of the card's
    /// parent, schedules the effect to be removed, and destroys the bottle.
    /// </summary>
    void OnFinishMoveBloodBottle(UITweener tween)
    {
        var effect = Instantiate(Resources.Load("Art/EffectUI/Bottle/prefab/Bottle_02")) as GameObject;
        var module = effect.transform;
        module.parent = tween.transform.parent;
        module.localPosition = Vector3.zero;
        StartCoroutine(destroyEffect2(effect));
        Destroy(tween.gameObject);
    }

    /// <summary>
    /// The effect lives for 2 seconds. The coroutine runs on this component, so destroying the
    /// panel first stops it and the effect stays.
    /// </summary>
    IEnumerator destroyEffect2(GameObject effect)
    {
        yield return new WaitForSeconds(2f);
        Destroy(effect);
    }

    /// <summary>
    /// Pays for one revival with YuanBao. It looks up the price by the revival counter and checks
    /// the balance. It then advances the counter, deducts locally, sends the request without
    /// waiting for a reply, and revives the card. Every path returns false.
    /// </summary>
    private bool rebirthBaiYuanBao(cardUnLockedSlotEndLess slotCtrl, EndLessNewData data, CardModel cm)
    {
        // A missing key means no revival happens and nothing is charged.
        if (!data.FuHuoCostListYuanBao.ContainsKey(DaobiCostFuHuoTimes))
        {
            Debug.LogError(" 没有相应复活次数对应的消耗");
            return false;
        }
        AwardData ad = data.FuHuoCostListYuanBao[DaobiCostFuHuoTimes];
        int tailNum = ad.num;
        if (tailNum > RoleData.Own().YuanBao)
        {
            AlertManager.ShowMini(Strings._(Strings.YuanBaoLess, true));
            return false;
        }
        // The counter stops at Count - 1. With keys 0, 1, 2, revivals move it 0 -> 1 -> 2 -> 3,
        // and 3 is clamped back to 2, so every later revival costs entry 2.
        DaobiCostFuHuoTimes++;
        if (DaobiCostFuHuoTimes >= data.FuHuoCostListYuanBao.Count)
        {
            DaobiCostFuHuoTimes = data.FuHuoCostListYuanBao.Count - 1;
        }
        string strTip = Strings._(Strings.FuHuoReminder, true).Replace("#", cm.name);
        AlertManager.ShowMini(strTip);
        RoleData.Own().YuanBao -= tailNum;//元宝的客户端扣除
        // Request arguments are the card id and the numeric cost type, comma-separated; for
        // example, card 1023 with type 1 sends "1023,1".
        string args2 = cm.pcId.ToString() + "," + (int)_currCostType;
        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessNewFuHuo, args2);
        ProcessRevive(cm.pcId, slotCtrl);
        return false;
    }

    /// <summary>
    /// Same flow as rebirthBaiYuanBao, but it reads FuHuoCostListZiHun, ZiHunCostFuhuoTimes and the
    /// violesoul balance.
    /// </summary>
    private bool rebirthBaiZiHun(cardUnLockedSlotEndLess slotCtrl, EndLessNewData data, CardModel cm)
    {
        if (!data.FuHuoCostListZiHun.ContainsKey(ZiHunCostFuhuoTimes))
        {
            Debug.LogError(" 没有相应复活次数对应的消耗");
            return false;
        }
        AwardData ad = data.FuHuoCostListZiHun[ZiHunCostFuhuoTimes];
        int tailNum = ad.num;
        if (tailNum > RoleData.Own().violesoul)
        {
            AlertManager.ShowMini(Strings._(Strings.ZiHunLess, true));
            return false;
        }
        ZiHunCostFuhuoTimes++;
        if (ZiHunCostFuhuoTimes >= data.FuHuoCostListZiHun.Count)
        {
            ZiHunCostFuhuoTimes = data.FuHuoCostListZiHun.Count - 1;
        }
        string strTip = Strings._(Strings.FuHuoReminder, true).Replace("#", cm.name);
        AlertManager.ShowMini(strTip);
        RoleData.Own().violesoul -= tailNum;
        string args2 = cm.pcId.ToString() + "," + (int)_currCostType;
        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessNewFuHuo, args2);
        ProcessRevive(cm.pcId, slotCtrl);
        return false;
    }

    /// <summary>
    /// 切换复活消耗
    /// </summary>
    private void tipSwitchCostType(bool isTip)
    {
        // With isTip false, the tip is hidden and no checks run. With true, the tip is shown once
        // if the current balance cannot pay for the next revival of the selected type.
        if (!isTip)
        {
            effectTipSwitchCost.SetActive(false);
            _needFalseTip = false;
            return;
        }
        if (_hasTipCostType)
        {
            return;
        }
        EndLessNewData data = LevelModel.CurrentLevel.endlessNewData;
        if (_currCostType == EndlessRebirthCostType.YuanBao)
        {
            if (!data.FuHuoCostListYuanBao.ContainsKey(DaobiCostFuHuoTimes))
            {
                Debug.LogError(" 没有相应复活次数对应的消耗");
                return;
            }
            AwardData ad = data.FuHuoCostListYuanBao[DaobiCostFuHuoTimes];
            int tailNum = ad.num;
            // Only a shortfall shows the tip. If the player can afford it, nothing changes and a
            // later call may check again.
            if (tailNum > RoleData.Own().YuanBao)
            {
                effectTipSwitchCost.SetActive(true);
                _hasTipCostType = true;
                _needFalseTip = true;
            }
        }
        else if (_currCostType == EndlessRebirthCostType.ZiHun)
        {
            if (!data.FuHuoCostListZiHun.ContainsKey(ZiHunCostFuhuoTimes))
            {
                Debug.LogError(" 没有相应复活次数对应的消耗");
                return;
            }
            AwardData ad = data.FuHuoCostListZiHun[ZiHunCostFuhuoTimes];
            int tailNum = ad.num;
            if (tailNum > RoleData.Own().violesoul)
            {
                effectTipSwitchCost.SetActive(true);
                _hasTipCostType = true;
                _needFalseTip = true;
            }
        }
    }

    /// <summary>
    /// 交换卡牌（在替补区域内部交换）
    /// </summary>
    public void UpdateList(cardUnLockedSlotEndLess slotCtrl, bool isFuhuo = false)
    {
        // Finds the index i of the clicked slot in the _tiBuList row and swaps entries 0 and i of
        // _tiBuList. For example, a click on slot 2 swaps records 0 and 2. Nothing happens if the
        // slot is not in the row.
        for (int i = 0; i < TiBuGameObjectList.Count; i++)
        {
            if (slotCtrl.gameObject == TiBuGameObjectList[i])
            {
                EndLessCardData data = _tiBuList[0];
                _tiBuList[0] = _tiBuList[i];
                _tiBuList[i] = data;
                break;
            }
        }
    }

    /// <summary>
    /// 显示替补UI.
    /// </summary>
    public static EndlessNewBattleUICtrl showEndLessBattleUI(GameObject anchor, BattleFieldUIController bfUICtrl,
        BattleFieldController bfCtrl)
    {
        // Builds the panel under anchor at zero offset and unit scale. Awake has already run when
        // GetComponent returns, so setUICardSlot can read the filled lists.
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/EndLess-New/endLessBattleUI")) as GameObject;
        Transform module = go.transform;
        module.parent = anchor.transform;
        module.localPosition = Vector3.zero;
        module.localScale = Vector3.one;
        EndlessNewBattleUICtrl endLessBattleCtrl = go.GetComponent<EndlessNewBattleUICtrl>();
        endLessBattleCtrl.battleFieldUICtrl = bfUICtrl;
        endLessBattleCtrl.bfCtrl = bfCtrl;
        // Order matters: slots are filled from the lists, then the cost type is chosen before
        // showCost and the tip read it, then the countdown starts.
        endLessBattleCtrl.setUICardSlot(true);
        endLessBattleCtrl.initRebirthCostType();
        endLessBattleCtrl.countdownCtrl.statrtCountDown(BattleOption.EndlessNewCountDown);
        return endLessBattleCtrl;
    }

    private void initRebirthCostType()
    {
        // The saved choice, or the default, must be set before showCost picks a dictionary.
        _currCostType = getRebirthCostType();

        showCost();

        tipSwitchCostType(true);
    }

    /// <summary>
    /// 显示复活消耗.
    /// </summary>
    private void showCost()
    {
        // Shows the price of the next revival for the current cost type. An unknown type leaves
        // the new empty dictionary in place, so the key check fails.
        EndLessNewData data = LevelModel.CurrentLevel.endlessNewData;
        Dictionary<int, AwardData> costDic = new Dictionary<int, AwardData>();
        int times = 0;
        if (_currCostType == EndlessRebirthCostType.YuanBao)
        {
            costDic = data.FuHuoCostListYuanBao;
            times = DaobiCostFuHuoTimes;
        }
        else if (_currCostType == EndlessRebirthCostType.ZiHun)
        {
            costDic = data.FuHuoCostListZiHun;
            times = ZiHunCostFuhuoTimes;
        }
        // The old cost item is cleared before the key check, so a missing price leaves the anchor
        // empty rather than stale.
        Common.ClearAllOldContents(rebirthCostAnchor, false);
        if (!costDic.ContainsKey(times))
        {
            Debug.LogError("没有复活对应的消耗");
            return;
        }

        GameObject costItem = AwardItemUICtrl.ShowCost(costDic[times], rebirthCostAnchor.gameObject, Vector3.zero, -8,
            0.8f, true);
        AwardItemUICtrl cost = costItem.GetComponent<AwardItemUICtrl>();
        string backNum = cost.labelNum.text;
        // Puts the item's own number text into the template's "#" placeholder.
        cost.labelNum.text = Strings._(Strings.CostNumEveryFuHe, true).Replace("#", backNum);
        // Turns off the item's collider so the price display does not take clicks.
        costItem.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// 设置复活消耗种类.
    /// </summary>
    private void setCurrRebirthCostType(EndlessRebirthCostType type, bool isSetCookie = true)
    {
        // Also saves the choice to the cookie unless isSetCookie is false, so getRebirthCostType
        // restores it for the next panel.
        _currCostType = type;
        if (isSetCookie)
        {
            Cookie.Set("EndlessRebirthCostType", ((int)type).ToString());
        }
        showCost();
    }

    /// <summary>
    /// Toggles between the two cost types. Any other value is left unchanged, but the tip is still
    /// hidden if it was showing.
    /// </summary>
    private void OnClickSwitchCost()
    {
        if (_currCostType == EndlessRebirthCostType.YuanBao)
        {
            setCurrRebirthCostType(EndlessRebirthCostType.ZiHun);
        }
        else if (_currCostType == EndlessRebirthCostType.ZiHun)
        {
            setCurrRebirthCostType(EndlessRebirthCostType.YuanBao);
        }
        if (_needFalseTip)
        {
            tipSwitchCostType(false);
        }
    }

    /// <summary>
    /// 获取复活消耗种类.
    /// </summary>
    private EndlessRebirthCostType getRebirthCostType()
    {
        // Defaults to 1 with no cookie. int.Parse throws on a stored value that is not numeric.
        int type = 1;
        if (Cookie.Exist("EndlessRebirthCostType"))
        {
            type = int.Parse(Cookie.Get("EndlessRebirthCostType"));
        }
        return (EndlessRebirthCostType)type;
    }

    /// <summary>
    /// isHide starts true, so the first click tweens the rows out to ±xChange at y = 5 and the next
    /// brings them back to ±10 at y = 40. The sprite turns 180 degrees on every click.
    /// </summary>
    private void OnClkFixedBtn()
    {
        if (isHide)
        {
            TweenPosition.Begin(left, 0.3f, new Vector3(-xChange, 5, 0));
            TweenPosition.Begin(right, 0.3f, new Vector3(xChange, 5, 0));
            FixedBtnSprite.Rotate(-Vector3.forward, 180);
        }
        else
        {
            TweenPosition.Begin(left, 0.3f, new Vector3(-10, 40, 0));
            TweenPosition.Begin(right, 0.3f, new Vector3(10, 40, 0));
            FixedBtnSprite.Rotate(-Vector3.forward, 180);
        }
        isHide = !isHide;
    }

    /// <summary>
    /// 设置复活消耗UI
    /// </summary>
    private void setUILable()
    {
        // A nonzero fuHuoLingNum shows that count with its own icon; otherwise the per-revival
        // price of the current cost type is shown.
        EndLessNewData data = LevelModel.CurrentLevel.endlessNewData;
        if (data.fuHuoLingNum != 0)
        {
            costReliveFuHuoLing.SetActive(true);
            costReliveDaobi.SetActive(false);
            costNum.text = data.fuHuoLingNum.ToString();
        }
        else
        {
            costReliveDaobi.SetActive(true);
            costReliveFuHuoLing.SetActive(false);
            if (_currCostType == EndlessRebirthCostType.YuanBao)
            {
                if (!data.FuHuoCostListYuanBao.ContainsKey(DaobiCostFuHuoTimes))
                {
                    Debug.LogError("没有复活对应的消耗");
                    return;
                }
                AwardData ad = data.FuHuoCostListYuanBao[DaobiCostFuHuoTimes];
                costNum.text = Strings._(Strings.CostNumEveryFuHe, true).Replace("#", ad.num.ToString());
            }
            else if (_currCostType == EndlessRebirthCostType.ZiHun)
            {
                if (!data.FuHuoCostListZiHun.ContainsKey(ZiHunCostFuhuoTimes))
                {
                    Debug.LogError("没有复活对应的消耗");
                    return;
                }
                AwardData ad = data.FuHuoCostListZiHun[ZiHunCostFuhuoTimes];
                costNum.text = Strings._(Strings.CostNumEveryFuHe, true).Replace("#", data.FuHuoCostListZiHun[ZiHunCostFuhuoTimes].num.ToString());
            }
        }
    }

    /// <summary>
    /// 接收已死亡的卡牌列表.
    /// </summary>
    /// <param name="deadList"></param>
    public List<CardModel> GetTiBuCards(List<GameObject> deadList)
    {
        // Called with the battle objects that have died. For each one, it marks the card dead and
        // sends the head of _tiBuList into battle. It then tops up the battle list to five,
        // returning the card models that should spawn.
        List<CardModel> li = new List<CardModel>();
        for (int i = 0; i < deadList.Count; i++)
        {
            GameObject deadGo = deadList[i];

            BattleCardModel bcm = deadGo.GetComponent<BattleCardModel>();

            EndLessCardData data = GetDataByPcid(bcm.PcId);

            // Cards already in _diedList or still in _tiBuList are skipped, so a repeated death
            // report does not pull an extra card.
            if (_diedList.Contains(data))
            {
                Debug.LogError("Already Dead: " + data.cardId);
                continue;
            }
            if (_tiBuList.Contains(data))
            {
                Debug.LogError("Dead army in substitute list.");
                continue;
            }

            ProcessOnDead(bcm.PcId);

            CardModel ret = ProcessInBattle();

            if (ret == null)
            {
                continue;
            }

            li.Add(ret);
        }

        // For example, with 3 cards in _battleList, up to 2 more are drawn; drawing stops early
        // once _tiBuList is empty.
        int len = 5 - _battleList.Count;

        if (len > 0)
        {
            for (int i = 0; i < len; i++)
            {
                CardModel ret = ProcessInBattle();
                if (ret == null)
                {
                    break;
                }
                li.Add(ret);
            }
        }

        return li;
    }

    /// <summary>
    /// 设置战斗UI的卡牌列表
    /// </summary>
    public void setUICardSlot(bool isInit = false)
    {
        //清理干净所有slot上的卡牌实例化出来的Object.
        for (int i = 0; i < TiBuGameObjectList.Count; ++i)
        {
            // First pass: every slot in all three rows is emptied. Dead slots also lose their grey
            // state, and battle slots hide their blood slider when it is enabled.
            cardUnLockedSlotEndLess cuSlotCtrl = TiBuGameObjectList[i].GetComponent<cardUnLockedSlotEndLess>();
            Common.ClearAllOldContents(cuSlotCtrl.cardAnchor.transform);
        }
        for (int i = 0; i < DiedGameObjectList.Count; ++i)
        {
            cardUnLockedSlotEndLess cdSlotCtrl = DiedGameObjectList[i].GetComponent<cardUnLockedSlotEndLess>();
            cdSlotCtrl.ActiveDeadStatus(false);
            Common.ClearAllOldContents(cdSlotCtrl.cardAnchor.transform);
        }
        for (int i = 0; i < BattleGameObjectList.Count; ++i)
        {
            cardUnLockedSlotEndLess bctrl = BattleGameObjectList[i].GetComponent<cardUnLockedSlotEndLess>();
            if (bctrl.BloodSlider.enabled)
            {
                bctrl.BloodSlider.gameObject.SetActive(false);
            }

            Common.ClearAllOldContents(bctrl.cardAnchor.transform);
        }

        // Second pass: each row is filled from its data list in order, stopping at the row's slot
        // count, so extra records stay hidden.
        for (int i = 0; i < _tiBuList.Count; ++i)
        {
            if (i == TiBuGameObjectList.Count)
            {
                break;
            }
            cardUnLockedSlotEndLess currSlot = TiBuGameObjectList[i].GetComponent<cardUnLockedSlotEndLess>();

            currSlot.loadSimpCardInBattle(CardSystem.GetInstance().GetOwnCardByPCId(_tiBuList[i].cardId), _tiBuList[i]);
        }
        for (int i = 0; i < _diedList.Count; ++i)
        {
            if (i == DiedGameObjectList.Count)
            {
                break;
            }
            cardUnLockedSlotEndLess currSlot = DiedGameObjectList[i].GetComponent<cardUnLockedSlotEndLess>();
            currSlot.loadSimpCardInBattle(CardSystem.GetInstance().GetOwnCardByPCId(_diedList[i].cardId), _diedList[i]);
            currSlot.ActiveDeadStatus(true);//至灰,active特效
        }
        for (int i = 0; i < _battleList.Count; ++i)
        {
            if (i == BattleGameObjectList.Count)
            {
                break;
            }
            cardUnLockedSlotEndLess currSlot = BattleGameObjectList[i].GetComponent<cardUnLockedSlotEndLess>();
            currSlot.loadSimpCardInBattle(CardSystem.GetInstance().GetOwnCardByPCId(_battleList[i].cardId), _battleList[i]);
        }

        // Shows remaining against total, for example "4/8" with 4 records in _tiBuList out of 8 in
        // the level list.
        TiBuLeave.text = Strings._(Strings.Leave, true)
                                .Replace("#", _tiBuList.Count + "/" +
                                              LevelModel.CurrentLevel.endlessNewData.TiBuList.Count);
    }

    private void OnDestroy()
    {
        // Clears the static reference so Inst never points at a destroyed panel.
        _inst = null;
    }

    public void destroySelf()
    {
        _inst = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// 移动到下一个
    /// </summary>
    /// <param name="slotStart">移动开始slot</param>
    /// <param name="slotEnd">移动结束slot</param>
    private void moveCardAuto(cardUnLockedSlotEndLess slotStart, cardUnLockedSlotEndLess slotEnd)
    {
        // Moves one card from slotStart to slotEnd. A null slotEnd just empties slotStart. An
        // empty slotStart nulls slotEnd's fields without touching its child objects.
        if (slotStart == null && slotEnd == null)
        {
            return;
        }

        if (slotEnd == null)
        {
            Common.ClearAllOldContents(slotStart.cardAnchor.transform);
            slotStart.cardInfoData = null;
            slotStart.loadSimpleCardCtrl = null;
            slotStart.ImagePath = null;
            return;
        }

        EndLessCardData tempData = slotStart.cardInfoData;
        GameObject cardObj = null;

        if (slotStart.loadSimpleCardCtrl != null)
        {
            cardObj = slotStart.loadSimpleCardCtrl.gameObject;
        }

        //如果锁是关闭状态或者卡牌是null状态的话将slotEnd的属性设置为null.
        if (!slotStart.hasCard() || cardObj == null)
        {
            // slotEnd's old child objects are not cleared here, so callers pass an end slot that
            // is already empty or being overwritten.
            slotEnd.cardInfoData = null;
            slotEnd.loadSimpleCardCtrl = null;
            slotEnd.ImagePath = null;
            return;
        }

        //(在将卡牌放理slot之前先还原ui的scale设置,预设里面缩放是30%).
        Transform cardModule = cardObj.transform;
        // The card is moved under slotEnd before slotStart is cleared, otherwise
        // ClearAllOldContents would destroy the moving card.
        cardModule.parent = slotEnd.cardAnchor.transform;
        cardModule.localScale = Vector3.one;//from 0.3 --> 1.

        // Detaches the card from its drag panel so it no longer scrolls with it.
        cardObj.GetComponent<UIDragPanelContents>().draggablePanel = null;

        TweenPosition.Begin(cardObj, 0.3f, Vector3.zero);

        slotEnd.loadSimpleCardCtrl = cardObj.GetComponent<LoadSimpleCard>();
        slotEnd.ImagePath = slotEnd.loadSimpleCardCtrl.cm.face_image;
        // A null record on slotStart keeps slotEnd's existing cardInfoData.
        if (tempData != null)
        {
            slotEnd.cardInfoData = tempData;
        }
        slotStart.cardInfoData = null;
        slotStart.loadSimpleCardCtrl = null;
        slotStart.ImagePath = null;
        Common.ClearAllOldContents(slotStart.cardAnchor.transform);
    }

    /// <summary>
    /// 战斗中的卡牌死亡后，相应的战斗卡牌清除
    /// </summary>
    /// <param name="diedData"></param>
    private void battleSlotListRefresh(EndLessCardData diedData)
    {
        // Empties only the first battle slot whose record has the dead card's id; slots with no
        // record are skipped.
        int len = BattleGameObjectList.Count;
        for (int k = 0; k < len; k++)
        {
            cardUnLockedSlotEndLess battleTemp = BattleGameObjectList[k].GetComponent<cardUnLockedSlotEndLess>();
            if (battleTemp.cardInfoData == null)
            {
                continue;
            }
            if (battleTemp.cardInfoData.cardId == diedData.cardId)
            {
                moveCardAuto(battleTemp, null);
                break;
            }
        }
    }

    /// <summary>
    ///	列表全体右移
    /// </summary>
    /// <param name="slotList"></param>
    private void rightMove(List<GameObject> slotList, cardUnLockedSlotEndLess slot = null)
    {
        // Shifts a row toward slot 0. For the _tiBuList and dead rows, it empties slot destination
        // (slot 0, or the given slot) and moves each later card down by one. It then refills the
        // last slot from the data list at the same index, if that entry exists.
        int count = slotList.Count;
        if (slotList != BattleGameObjectList)
        {
            int destination = 0;
            if (slot != null)
            {
                // IndexOf gives the clicked slot's position, so a revival closes the gap exactly
                // where the card was.
                destination = slotList.IndexOf(slot.gameObject);
            }

            //清空当前死亡部位卡牌
            moveCardAuto(slotList[destination].GetComponent<cardUnLockedSlotEndLess>(), null);

            //右移卡牌
            for (int i = destination; i < count; i++)
            {
                //当前对象
                cardUnLockedSlotEndLess currUlcSlot = slotList[i].GetComponent<cardUnLockedSlotEndLess>();

                if (i == count - 1)
                {
                    if (slotList == TiBuGameObjectList)
                    {
                        // Example: with 3 slots, _tiBuList holds 4 after a removal, so the last
                        // slot loads _tiBuList[2], the first card that was hidden before. With
                        // fewer records than slots, the last slot stays empty.
                        if (count > _tiBuList.Count)
                        {
                            break;
                        }
                        int newPcid = _tiBuList[i].cardId;
                        currUlcSlot.loadSimpCardInBattle(CardSystem.GetInstance().GetOwnCardByPCId(newPcid),
                            GetDataByPcid(newPcid));
                    }
                    else if (slotList == DiedGameObjectList)
                    {
                        if (count > _diedList.Count)
                        {
                            break;
                        }
                        int newPcid = _diedList[i].cardId;
                        currUlcSlot.loadSimpCardInBattle(CardSystem.GetInstance().GetOwnCardByPCId(newPcid),
                            GetDataByPcid(newPcid));
                    }

                    break;
                }

                //下一个对象
                cardUnLockedSlotEndLess nextUlcSlot = slotList[i + 1].GetComponent<cardUnLockedSlotEndLess>();

                //槽位中的卡牌移动
                moveCardAuto(nextUlcSlot, currUlcSlot);
            }
        }
        else if (slotList == BattleGameObjectList)
        {
            // Battle row: one pass that pulls the next slot into each empty slot. [A, -, C, D]
            // becomes [A, C, D, -], because each move leaves the next slot empty for the following
            // step.
            for (int i = 0; i < count; ++i)
            {
                cardUnLockedSlotEndLess battleTemp = slotList[i].GetComponent<cardUnLockedSlotEndLess>();
                if (!battleTemp.hasCard())
                {
                    if (i == count - 1)
                    {
                        break;
                    }
                    cardUnLockedSlotEndLess battleTemp2 = slotList[i + 1].GetComponent<cardUnLockedSlotEndLess>();
                    moveCardAuto(battleTemp2, battleTemp);
                }
            }
        }

        TiBuLeave.text = Strings._(Strings.Leave, true)
                                .Replace("#", _tiBuList.Count + "/" +
                                              LevelModel.CurrentLevel.endlessNewData.TiBuList.Count);
    }

    /// <summary>
    /// 列表全体左移
    /// </summary>
    /// <param name="slotList">The list of showing gameobject</param>
    /// <param name="cm">The card placed into the first slot.</param>
    private void leftMove(List<GameObject> slotList, CardModel cm)
    {
        // Uses only slots 0–2. The card in slot 2 leaves the display but keeps its record. Slot 1
        // moves to 2, slot 0 moves to 1, and cm is loaded into the freed slot 0.
        GameObject go0 = slotList[0];
        cardUnLockedSlotEndLess tibuSlotCtrl = go0.GetComponent<cardUnLockedSlotEndLess>();
        cardUnLockedSlotEndLess tibuSlotCtrl1 = slotList[1].GetComponent<cardUnLockedSlotEndLess>();
        cardUnLockedSlotEndLess tibuSlotCtrl2 = slotList[2].GetComponent<cardUnLockedSlotEndLess>();

        if (tibuSlotCtrl == null)
        {
            Debug.LogError("err！ the Tibu Slot nearly is correct slot?");
            return;
        }

        //右移卡牌
        moveCardAuto(tibuSlotCtrl2, null);
        // Working from the far end means each destination is already empty when a card arrives.
        moveCardAuto(tibuSlotCtrl1, tibuSlotCtrl2);
        moveCardAuto(tibuSlotCtrl, tibuSlotCtrl1);
        
        tibuSlotCtrl.loadSimpCardInBattle(cm, GetDataByPcid(cm.pcId));
        TiBuLeave.text = Strings._(Strings.Leave, true)
                                .Replace("#", _tiBuList.Count + "/" +
                                              LevelModel.CurrentLevel.endlessNewData.TiBuList.Count);
    }

    /// <summary>
    /// 找到第一个空的slot.
    /// </summary>
    private void fillSlot(CardModel cm, List<GameObject> slotList)
    {
        // Loads cm into the first slot without a card; if every slot is full, the card is not
        // shown.
        for (int i = 0; i < slotList.Count; i++)
        {
            cardUnLockedSlotEndLess currSlotCtrl = slotList[i].GetComponent<cardUnLockedSlotEndLess>();
            if (!currSlotCtrl.hasCard())
            {
                currSlotCtrl.loadSimpCardInBattle(cm, GetDataByPcid(cm.pcId));
                return;
            }
        }
    }

    /// <summary>
    /// Returns false when nobody is subscribed, so bottles are never spent without a handler.
    /// </summary>
    protected virtual bool RaiseOnClickCard(int pcId)
    {
        if (OnClickCard != null)
        {
            return OnClickCard(pcId);
        }
        return false;
    }
}
