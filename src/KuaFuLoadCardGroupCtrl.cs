/*
 * Shows and maintains a five-slot cross-server card group in the group editor. StartLoad rebuilds
 * the slot cards and tip bags for the group chosen by KuaFucardGroupEditCtrl.inst.curGroupNum,
 * then refreshes the team bonuses and red points. Slot cards are found again by the fixed child
 * name kuafuGroup_card, so init, RefreshCardInfoList and hasSameCard all depend on that name.
 * While enabled, the component supplies the card filter with all cards except those returned by
 * GetGroupZhuJiangByGroupNum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 加载阵魂卡牌
/// </summary>
public class KuaFuLoadCardGroupCtrl : MonoBehaviour
{
    /// <summary>
    /// Number of slots. It sizes the red point arrays and the loop in init, so slots, tipBagAnchors
    /// and the group's cm array need at least this many entries.
    /// </summary>
    private const int _countGroupCards = 5;

    public GameObject TeamBonusgrid;

    public GameObject[] slots;
    public GameObject[] locks;
    public UILabel[] lockTips;
    public GameObject[] tipBagAnchors;

    public GameObject[] rpSlots;
    public GameObject[] rpCards;
    /// <summary>
    /// Red point widgets for each slot and each card, null where none is shown; RefreshRedPoint
    /// creates and destroys them.
    /// </summary>
    private RedPointDialogCtrl[] _rpSlots = new RedPointDialogCtrl[_countGroupCards];
    private RedPointDialogCtrl[] _rpCards = new RedPointDialogCtrl[_countGroupCards];
    public GameObject isADd;
    /// <summary>
    /// 该脚本需在slot显示后动态挂上
    /// </summary>
    public CardGroupAndShiLiZJSlotCtrl[] slotCtrls;

    public GameObject CardPrefab;
    public bool hasStarted = false;

    /// <summary>
    /// The handler is subscribed only while enabled, and OnDisable removes the same handler, so a
    /// disabled instance takes no part in filtering.
    /// </summary>
    void OnEnable()
    {
        MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
    }
    void OnDisable()
    {
        MiniBoxCardFilter.onBeforFilterResult -= BeforeCardFilter;
    }
    public void StartLoad()
    {
        
        init();
       
        hasStarted = true;
        RefreshTeamAdd();
        RefreshCurrGroupAllRedpoint();
    }
   
    /// <summary>
    /// 显示当前阵法推荐红点
    /// </summary>
    public void RefreshCurrGroupAllRedpoint()
    {
        // Without a group an all-null array is used, so every slot counts as empty.
        CardGroupModel _cgm = GetCurKuaFuGroupModel();
        CardModel[] cards = new CardModel[_countGroupCards];
        if (_cgm!=null)
        {
            cards = _cgm.cm;
        }
        for (int slotIndex = 0; slotIndex < rpSlots.Length; slotIndex++)
        {
            // Slots past the end of the group's array are also treated as empty.
            if (cards.Length > slotIndex)
            {
                RefreshRedPoint(slotIndex, cards[slotIndex] == null, cards[slotIndex]);
            }
            else
            {
                RefreshRedPoint(slotIndex, true, null);
            }
        }
    }
    /// <summary>
    /// 加载阵法界面
    /// </summary>

    private void init()
    {
        CardGroupModel _cgm = GetCurKuaFuGroupModel();
        for (int i = 0; i < _countGroupCards; i++)
        {
            // The old card is destroyed at once so that RefreshCardInfoList, later in init, cannot
            // still find it by the same name in this frame.
            Transform old = slots[i].transform.FindChild("kuafuGroup_card");
            if (old != null)
            {
                DestroyImmediate(old.gameObject);
            }
            Common.ClearAllOldContents(tipBagAnchors[i].transform, true);
            if (_cgm!=null)
            {
                // A null entry leaves the slot empty, but the tip bag is still shown while a group
                // exists.
                CardModel cm = _cgm.cm[i];
                if (cm != null)
                {
                    GameObject card = LoadCard.ShowCard(_cgm, cm, slots[i], Vector3.zero, 1f, 0, true, true, false, null, false, "3DUI", true);
                    card.name = "kuafuGroup_card";
                    CardDragBehaviour drag = card.AddComponent<CardDragBehaviour>();
                    drag.needJudgeDragDirection = false;
                }
                //游侠，官位，羁绊，阵法加成，属性加成
                TipBagCtrl.ShowTipBag(GroupModelType.KuaFu, _cgm, (GroupCardEnum)i, tipBagAnchors[i].transform, 15, "3DUI", true, 1f, null);

            }
        }
        KuaFucardGroupEditCtrl.inst.SetTempCostLabel();
        RefreshCardInfoList();
        // Runs the card filter again after the slots were rebuilt.
        MiniBoxCardFilter.GetInstance().FilterResult(null);
    }

    private List<CardModel> BeforeCardFilter()
    {
        // Supplies the filter with every card except those returned for the current group number.
        List<CardModel> exceptList = KuaFuCardSystem.inst.GetGroupZhuJiangByGroupNum(KuaFucardGroupEditCtrl.inst.curGroupNum, false);
        return KuaFuCardSystem.inst.GetAllCardsWithOutExceptList(exceptList);
    }

    #region 以下几个方法复制自LoadCardGroupCtrl
    /// <summary>
    /// Collects the slot cards in slot order. Each card's ClickCardBehaviour is handed the same
    /// shared list before that card is added to it.
    /// </summary>
    public void RefreshCardInfoList()
    {
        List<LoadCardBase> cardInfoList = new List<LoadCardBase>();
        for (int slotIndex = 0; slotIndex < slots.Length; slotIndex++)
        {
            Transform cardTF = slots[slotIndex].transform.FindChild("kuafuGroup_card");
            LoadCardBase cardBase = null;
            if (cardTF)
            {
                cardBase = cardTF.GetComponent<LoadCardBase>();
            }
            if (cardBase != null)
            {
                cardBase.GetComponent<ClickCardBehaviour>().willShowInfoWithScripts(cardInfoList);
                cardInfoList.Add(cardBase);
            }
        }
    }
    /// <summary>
    /// 刷新指定阵位的红点状态
    /// </summary>
    /// <param name="showSlotRp">是否显示锁上的红点</param>
    /// <param name="cm">显示卡牌红点时，需要传入这个参数</param>
    public void RefreshRedPoint(int slotIndex, bool showSlotRp, CardModel cm)
    {
        //阵位红点
        RedPointDialogCtrl rp = _rpSlots[slotIndex];
        // Slot red point: removed when showSlotRp is false. It is created only when requested,
        // when the slot has a controller, when isSlotLocked(false) is false and when none exists
        // yet.
        if (!showSlotRp && rp != null)
        {
            _rpSlots[slotIndex].DestoryGo();
            _rpSlots[slotIndex] = null;
        }
        else if (showSlotRp)
        {
            if (slotCtrls[slotIndex] != null)
            {
                if (!slotCtrls[slotIndex].isSlotLocked(false))
                {
                    if (rp == null)
                    {
                        _rpSlots[slotIndex] = RedPointDialogCtrl.Show(rpSlots[slotIndex], 0, 32, true, "3DUI");
                    }
                }
            }
        }
        
        //卡牌红点
        bool showCardRp = false;
        // The card red point shows if any check passes, tested in this order: develop, skill
        // upgrade, army grade below the maximum for its kind, fujiang can be added, equipment can
        // be added. The first true check skips the rest.
        if (cm!=null)
        {
            // The assistant params are read from config on every call with a card; int.Parse
            // throws if one is not a number.
            int assis1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
            int assis2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
            int assis3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));
            if (CardSystem.IsCardCanBeDevelop(cm,RoleData.Own().Lv,LevelOpenSystem.openLv(10)))
            {
                showCardRp = true;
            }
            else if (CardSystem.IsCardCanBeUpSKill(cm, RoleData.Own().Lv, LevelOpenSystem.openLv(12)))
            {
                showCardRp = true;
            }
            else if (CardSystem.GetArmyGradeByKindSmall(cm.card_kind_small)  < CardSystem.GetMaxArmyGrade(cm.GetKindBig()))
            {
                showCardRp = true;
            }
            else if (CardHelper.IsCardCanAddFujiang(GetCurKuaFuGroupModel(), cm, assis1, assis2, assis3, RoleData.Own().Lv))
            {
                showCardRp = true;
            }
            else if (CardHelper.IsCardCanAddEquip(GetCurKuaFuGroupModel(), cm))
            {
                showCardRp = true;
            }
            // Creates or removes the card red point only when its state changes, so repeated calls
            // do not stack widgets.
            if (showCardRp && _rpCards[slotIndex] == null)
            {
                _rpCards[slotIndex] = RedPointDialogCtrl.Show(rpCards[slotIndex], 0, 35, true, "3DUI");
            }
            else if (!showCardRp && _rpCards[slotIndex] != null)
            {
                _rpCards[slotIndex].DestoryGo();
                _rpCards[slotIndex] = null;
            }
        }
        else
        {
            // With no card, any card red point is removed.
            if (_rpCards[slotIndex] != null)
            {
                _rpCards[slotIndex].DestoryGo();
                _rpCards[slotIndex] = null;
            }
        }
    }

    /// <summary>
    /// Refreshes only the slots holding a card with the same pcId. Passing false for showSlotRp
    /// also removes that slot's red point.
    /// </summary>
    public void RefreshRedPointAfterGrowCard(CardModel cm)
    {
        CardGroupModel _cgm = GetCurKuaFuGroupModel();
        CardModel[] cards = new CardModel[_countGroupCards];
        if (_cgm != null)
        {
            cards = _cgm.cm;
        }
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] != null && cards[i].pcId == cm.pcId)
            {
                RefreshRedPoint(i, false, cards[i]);
            }
        }
    }
    #endregion

    /// <summary>
    /// 是否已有相应的卡牌
    /// </summary>
    public bool hasSameCard(CardModel target, GameObject slot)
    {
        // Returns true when another slot holds a different CardModel with the same cardId. The
        // given slot is skipped, and the same object in another slot does not count. Example:
        // target in slot 0 and a second copy of its cardId in slot 3 gives true.
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] == slot)
            {
                continue;
            }
            Transform slotsCardTF = slots[i].transform.FindChild("kuafuGroup_card");
            CardModel cm = null;
            if (slotsCardTF)
            {
                cm = slotsCardTF.GetComponent<LoadCard>().cm;
            }
            if (cm != null)//阵位上有卡
            {
                if (cm.cardId == target.cardId)
                {
                    if (cm != target)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Reads the group number from the editor singleton on each call, so every method sees the
    /// currently selected group.
    /// </summary>
    private CardGroupModel GetCurKuaFuGroupModel()
    {

        int num = KuaFucardGroupEditCtrl.inst.curGroupNum;
        CardGroupModel cgm = KuaFuCardSystem.inst.GetGroupByNum(num);
        return cgm;
    }
    /// <summary>
    /// Rebuilds the bonus items; isADd is shown only when there are none.
    /// </summary>
    public void RefreshTeamAdd()
    {
        CardGroupModel cgm = GetCurKuaFuGroupModel();
        List<TeamBonusItemData> itemDataList = null;
        if (cgm== null)
        {
            itemDataList = new List<TeamBonusItemData>();
        }
        else
        {
            itemDataList = cgm.GetTeamAdditions(false); 
        }
        Common.ClearAllOldContents(TeamBonusgrid.transform);
        if (itemDataList.Count > 0)
        {
            isADd.SetActive(false);
        }
        else
        {
            isADd.SetActive(true);
        }

        for (int i = 0; i < itemDataList.Count;i++ )
        {
            TeamBonusItemData data = itemDataList[i];
            TeamBonusItemCtrl tbCtrl = TeamBonusItemCtrl.showTeamAddItem(data, TeamBonusgrid.transform, 150);
            GameObject go = tbCtrl.gameObject;
        }
        // The grid is hidden, and the coroutine waits one frame before showing it again and
        // calling Reposition over the rebuilt items.
        TeamBonusgrid.SetActive(false);
        StartCoroutine(delayReposition());
    }
    private IEnumerator delayReposition()
    {
        yield return 0;
        TeamBonusgrid.SetActive(true);
        TeamBonusgrid.GetComponent<UIGrid>().Reposition();
    }
    private void OnClickTeamMark()
    {
        // Opens the team bonus help prefab.
        HelpCtrl.GetInstance(true,"BattlePrefabs/TeamBonusPre/TeamAddInfo",-1,1f);
    }
}
