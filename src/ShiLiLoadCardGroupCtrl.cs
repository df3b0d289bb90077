/*
 * Shows and edits the ShiLi group selected by ShiLiCardGroupEditCtrl.inst.curGroupNum. StartLoad
 * rebuilds the five slot cards and their tip bags from that group's model, then refreshes the team
 * bonuses and red points. Red point objects are cached per slot, so a refresh creates a marker
 * only when none exists and destroys it once its condition clears. While the component is enabled,
 * it commits the group before a scene return. It also narrows the card filter so that cards used
 * by other groups are left out. hasSameCard inspects the loaded card objects, not the model, to
 * find duplicate card ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShiLiLoadCardGroupCtrl : MonoBehaviour {
  public GameObject TeamBonusgrid;
  public GameObject[] slots;
  public GameObject[] locks;
  public UILabel[] lockTips;
  public GameObject[] tipBagAnchors;
  public GameObject[] rpSlots;
  public GameObject[] rpCards;
  public GameObject isADd;
  /// <summary>
  /// Checked in RefreshRedPoint so that an empty-slot marker is never added to a locked slot.
  /// </summary>
  public CardGroupAndShiLiZJSlotCtrl[] slotCtrls;
  public GameObject rpYuanJunGroup;
  RedPointDialogCtrl _rpYuanJunGroup;
  const int _countGroupCards = 5;
  /// <summary>
  /// _rpSlots and _rpCards hold the live marker for each slot index 0..4. A null entry means no
  /// marker is shown, which is what keeps repeated refreshes from stacking duplicates.
  /// </summary>
  RedPointDialogCtrl[] _rpSlots = new RedPointDialogCtrl[_countGroupCards];
  RedPointDialogCtrl[] _rpCards = new RedPointDialogCtrl[_countGroupCards];
  public GameObject CardPrefab;
  /// <summary>
  /// Becomes true only after StartLoad has rebuilt the slots.
  /// </summary>
  public bool hasStarted = false;

  void OnEnable() {
    SceneManager.onWillReturnScene += OnWillReturnScene;
    // 过滤武将
    MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
  }

  void OnDisable() {
    SceneManager.onWillReturnScene -= OnWillReturnScene;
    MiniBoxCardFilter.onBeforFilterResult -= BeforeCardFilter;
  }

  /// <summary>
  /// Returns false and performs the scene return itself inside the commit callback. It unsubscribes
  /// first so that this handler is not invoked again for that same return.
  /// </summary>
  bool OnWillReturnScene() {
    // 保存队伍
    Common.JudgeAndCommitGroup(GroupModelType.ShiLi, delegate {
      SceneManager.onWillReturnScene -= OnWillReturnScene;
      App.ReturnScene();
    });
    return false;
  }

  /// <summary>
  /// init must run first, because it loads the slot cards that the later refreshes read. The three
  /// assistant levels are parsed from config with int.Parse, which throws if a value is not an
  /// integer.
  /// </summary>
  public void StartLoad() {
    init();
    hasStarted = true;
    RefreshTeamAdd();
    RefreshCurrGroupAllRedpoint();
    ShiliGroupModel _groupM = GetCurShiliGroupModel();
    int openCount = ShiLiCardGroupEditCtrl.yjGroupOpenSlotCount();
    int assist1_lvl = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
    int assist2_lvl = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
    int assist3_lvl = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));
    // The YuanJun group marker follows the same show-once, destroy-when-cleared pattern as the
    // slot markers. With no group model, a null YuanJun group is passed.
    if (ShiLiCardGroupEditCtrl.YuanJunGroupHasRedPoint(
      _groupM != null ? _groupM.groupYuanjun : null, openCount, assist1_lvl, assist2_lvl, assist3_lvl
      )
      ) {
      if (_rpYuanJunGroup == null) {
        _rpYuanJunGroup = RedPointDialogCtrl.Show(rpYuanJunGroup, 0, RedpointRelatedAssets.SSYuanJunGroupChange);
      }
    } else if (_rpYuanJunGroup != null) {
      _rpYuanJunGroup.DestoryGo();
      _rpYuanJunGroup = null;
    }
  }

  /// <summary>
  /// With no group, a five-null array makes every slot count as empty, and slots past the end of
  /// the model's array also count as empty. Example: for cm = [A, null, B, C, D], slot 1 is
  /// refreshed with showSlotRp true and no card.
  /// </summary>
  public void RefreshCurrGroupAllRedpoint() {
    ShiliGroupModel _groupM = GetCurShiliGroupModel();
    CardModel[] _cms = new CardModel[_countGroupCards];
    if (_groupM != null) {
      _cms = _groupM.groupNormal.cm;
    }
    for (int i = 0; i < rpSlots.Length; i++) {
      if (_cms.Length > i) {
        RefreshRedPoint(i, _cms[i] == null, _cms[i]);
      } else {
        RefreshRedPoint(i, true, null);
      }
    }
  }

  /// <summary>
  /// Removes each slot's old card and tip bag before loading, so re-running it for another group
  /// leaves nothing of the previous one. DestroyImmediate is used so that the FindChild lookups in
  /// RefreshCardInfoList, which run in the same frame, no longer see the old card.
  /// </summary>
  void init() {
    ShiliGroupModel _groupM = GetCurShiliGroupModel();
    for (int i = 0; i < _countGroupCards; i++) {
      Transform tfGroupCard = slots[i].transform.FindChild("shiliGroup_card");
      if (tfGroupCard != null) {
        DestroyImmediate(tfGroupCard.gameObject);
      }
      Common.ClearAllOldContents(tipBagAnchors[i].transform, true);
      if (_groupM != null) {
        // 加载队伍里的武将
        CardModel cm = _groupM.groupNormal.cm[i];
        if (cm != null) {
          GameObject _goCard = LoadCard.ShowCard(_groupM.groupNormal, cm, slots[i],
            Vector3.zero, 1f, 0, true, true, false, null, false, Scenes.CommonUi3d, isShowEquipInDetail: true);
          // Every other method in this class finds a slot's card by this name.
          _goCard.name = "shiliGroup_card";
          CardDragBehaviour __cardDragBehav = _goCard.AddComponent<CardDragBehaviour>();
          __cardDragBehav.needJudgeDragDirection = false;
        }

        // 武将小背包红点
        TipBagCtrl.ShowTipBag(GroupModelType.ShiLi, _groupM.groupNormal,
          (GroupCardEnum)i, tipBagAnchors[i].transform
          , uiDepth: 15, layer: Scenes.CommonUi3d
          , scale: 1f, redpointGO: null);
      }
    }
    ShiLiCardGroupEditCtrl.inst.SetTempCostLabel(false);
    RefreshCardInfoList();
    GameObject goFilter = ObjectManage.GetMarkObject("SlideCardsContainer");
    if (goFilter) { // 如果没有设置队伍，上面会清一次武将过滤，需要通知下方可用武将列表刷新
      MiniBoxCardFilter.GetInstance().FilterResult(null);
    }
  }

  // 将编辑队伍中的其他队伍已上阵的武将返回重新过滤，修改武将列表
  List<CardModel> BeforeCardFilter() {
    int curGroupNum = ShiLiCardGroupEditCtrl.inst.curGroupNum;
    // 得到主界面中的内政司队伍正在使用的卡牌
    // 不包括当前选中的队伍目前已有部分有卡牌
    List<CardModel> allNewCardsUsed = ShiLiCardSystem.inst.GetCardsOtherGroupUsed(false, curGroupNum);

    // Returns the owned cards minus those used by other groups.
    List<CardModel> cardsFilter = CardSystem.GetInstance().GetOwnCardsExceptListByCardId(allNewCardsUsed);
    return cardsFilter;
  }

  /// <summary>
  /// Collects the LoadCardBase of each loaded slot card in slot order. Each card's
  /// ClickCardBehaviour is given the growing list before that card itself is added to it.
  /// </summary>
  public void RefreshCardInfoList() {
    List<LoadCardBase> cardInfoNormal = new List<LoadCardBase>();

    for (int i = 0; i < slots.Length; i++) {
      Transform tfCard = slots[i].transform.FindChild("shiliGroup_card");
      LoadCardBase card = null;
      if (tfCard) {
        card = tfCard.GetComponent<LoadCardBase>();
      }
      if (card != null) {
        card.GetComponent<ClickCardBehaviour>().willShowInfoWithScripts(cardInfoNormal);
        cardInfoNormal.Add(card);
      }
    }
  }

  /// <summary>
  /// Slot marker: it is removed when showSlotRp is false. It is added only when showSlotRp is true,
  /// the slot controller exists, the slot is unlocked and no marker is cached. In every other case
  /// the current state stays as it is.
  /// </summary>
  public void RefreshRedPoint(int slotIndex, bool showSlotRp, CardModel cm) {
    RedPointDialogCtrl _redpointSlot = _rpSlots[slotIndex];
    if (!showSlotRp && _redpointSlot != null) {
      _rpSlots[slotIndex].DestoryGo();
      _rpSlots[slotIndex] = null;
    } else if (showSlotRp && slotCtrls[slotIndex] != null
      && !slotCtrls[slotIndex].isSlotLocked(false)
      && _redpointSlot == null) {
      _rpSlots[slotIndex] = RedPointDialogCtrl.Show(rpSlots[slotIndex], 0, RedpointRelatedAssets.ShiliCardGroupSlot);
    }
    // Card marker checks run in order and stop at the first that passes: the card can be
    // developed, its skill can be upgraded, its army grade is below the maximum for its big kind,
    // a fujiang can be added, or equipment can be added.
    bool hasRp = false;
    // 武将红点
    if (cm != null) {
      int assistant1Lv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
      int assistant2Lv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
      int assistant3Lv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));
      if (CardSystem.IsCardCanBeDevelop(cm, RoleData.Own().Lv, LevelOpenSystem.openLv(OpenLevel.Grow))) {
        hasRp = true;
      } else if (CardSystem.IsCardCanBeUpSKill(cm, RoleData.Own().Lv, LevelOpenSystem.openLv(OpenLevel.Skill))) {
        hasRp = true;
      } else if (
        CardSystem.GetArmyGradeByKindSmall(cm.card_kind_small) < CardSystem.GetMaxArmyGrade(cm.GetKindBig())
        ) {
        hasRp = true;
      } else if (CardHelper.IsCardCanAddFujiang(
        GetCurShiliGroupModel().groupNormal, cm, assistant1Lv,
        assistant2Lv, assistant3Lv, RoleData.Own().Lv)) {
        hasRp = true;
      } else if (CardHelper.IsCardCanAddEquip(GetCurShiliGroupModel().groupNormal, cm)) {
        hasRp = true;
      }
      if (hasRp && _rpCards[slotIndex] == null) {
        _rpCards[slotIndex] = RedPointDialogCtrl.Show(rpCards[slotIndex], 0, RedpointRelatedAssets.SSCardRelate);
      } else if (!hasRp && _rpCards[slotIndex] != null) {
        _rpCards[slotIndex].DestoryGo();
        _rpCards[slotIndex] = null;
      }
    } else if (_rpCards[slotIndex] != null) {
      _rpCards[slotIndex].DestoryGo();
      _rpCards[slotIndex] = null;
    }
  }

  /// <summary>
  /// Matches by pcId, so every slot holding that card instance is refreshed. Passing showSlotRp
  /// false also removes the empty-slot marker from those slots, which hold a card.
  /// </summary>
  public void RefreshRedPointAfterGrowCard(CardModel cm) {
    ShiliGroupModel _groupM = GetCurShiliGroupModel();
    CardModel[] _cms = new CardModel[_countGroupCards];
    if (_groupM != null) {
      _cms = _groupM.groupNormal.cm;
    }
    for (int i = 0; i < _cms.Length; i++) {
      if (_cms[i] != null && _cms[i].pcId == cm.pcId) {
        RefreshRedPoint(i, false, _cms[i]);
      }
    }
  }

  // 同队伍中是否已经有相同的武将了
  public bool hasSameCard(CardModel target, GameObject slot) {
    // Skips the target slot and compares cards by cardId while ignoring the very same CardModel
    // object. Moving a card within the group is therefore not a duplicate, but two models with one
    // cardId are.
    for (int i = 0; i < slots.Length; i++) {
      if (slots[i] == slot) {
        continue;
      }
      Transform t_young = slots[i].transform.FindChild("shiliGroup_card");
      CardModel young = null;
      if (t_young) {
        // Each loaded slot card must carry a LoadCard component for this lookup.
        young = t_young.GetComponent<LoadCard>().cm;
      }
      if (young != null && young.cardId == target.cardId && young != target) {
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Returns null when no group exists for curGroupNum. Every method calls it afresh, so changing
  /// curGroupNum changes which group they all read.
  /// </summary>
  ShiliGroupModel GetCurShiliGroupModel() {
    int curGroupNum = ShiLiCardGroupEditCtrl.inst.curGroupNum;
    ShiliGroupModel _tempGroupModel = ShiLiCardSystem.inst.GetGroupByNum(curGroupNum);
    return _tempGroupModel;
  }

  /// <summary>
  /// An empty bonus list shows isADd instead of entries. The grid is hidden while it is rebuilt and
  /// shown again by delayReposition.
  /// </summary>
  public void RefreshTeamAdd() {
    ShiliGroupModel _tempGroupModel = GetCurShiliGroupModel();
    List<TeamBonusItemData> itemDatas = null;
    if (_tempGroupModel == null) {
      itemDatas = new List<TeamBonusItemData>();
    } else {
      itemDatas = _tempGroupModel.GetTeamAdditions();
    }

    Common.ClearAllOldContents(TeamBonusgrid.transform);
    if (itemDatas.Count > 0) {
      isADd.SetActive(false);
    } else {
      isADd.SetActive(true);
    }
    for (int i = 0; i < itemDatas.Count; i++) {
      TeamBonusItemData dataN = itemDatas[i];
      TeamBonusItemCtrl.showTeamAddItem(dataN, TeamBonusgrid.transform, 150);
    }
    TeamBonusgrid.SetActive(false);
    StartCoroutine(delayReposition());
  }

  /// <summary>
  /// Waits one frame before showing the grid and laying it out, so the layout runs on the new
  /// entries after the frame in which the old ones were cleared.
  /// </summary>
  IEnumerator delayReposition() {
    yield return 0;
    TeamBonusgrid.SetActive(true);
    TeamBonusgrid.GetComponent<UIGrid>().Reposition();
  }

  void OnClickTeamMark() {
    HelpCtrl.GetInstance(true, "BattlePrefabs/TeamBonusPre/TeamAddInfo", -1, 1f, true, string.Empty, 0f, 0f);
  }

}
