/*
 * Runs a three-slot card group editor for the current group chosen in ShiLiCardGroupEditCtrl.
 * StartLoad rebuilds each slot's card and tip bag from ShiLiCardSystem's group model, then sets
 * each slot's red points. While enabled, it supplies the candidate list for MiniBoxCardFilter, and
 * it handles the scene-return event by going back to groupCtrl. Slot index i is shared across
 * slots, tipBagAnchors, rpSlots, rpCards, slotCtrls and the two private red point arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiYJGroupCtrl : MonoBehaviour{
    public ShiLiLoadCardGroupCtrl groupCtrl;

    public UILabel tip;
    public UILabel yjCount;
    public UILabel btnAskForHelp;//请求援助

    public GameObject[] slots;
    public GameObject[] tipBagAnchors;//tipbag anchor

    public bool hasStarted = false;

    public GameObject CardPrefab;

    public GameObject[] rpSlots;
    public GameObject[] rpCards;

    public CardGroupAndShiLiZJSlotCtrl[] slotCtrls;

    private RedPointDialogCtrl[] _rpSlots = new RedPointDialogCtrl[3];
    private RedPointDialogCtrl[] _rpCards = new RedPointDialogCtrl[3];

    void Awake(){
        tip.text = Strings._(Strings.YjGroupTip);
        // The template's "#" takes the current count and "@" the maximum, read once when the
        // component wakes.
        yjCount.text = Strings._(Strings.YjGount).Replace("#",
		                                                  ShiLiCardSystem.inst.CurrYuanJunMeCount.ToString()).Replace("@",
		                                                                                                              ShiLiCardSystem.inst.MaxYuanJunMeCount.ToString());
        btnAskForHelp.text = Strings._(Strings.AskForSupport);
    }

    void OnEnable(){
        // Handlers are added on enable and removed on disable, so the filter and return events
        // reach this panel only while it is active.
        SceneManager.onWillReturnScene += OnWillReturnScene;
        MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
    }

    void OnDisable(){
        MiniBoxCardFilter.onBeforFilterResult -= BeforeCardFilter;
        SceneManager.onWillReturnScene -= OnWillReturnScene;
    }

    /// <summary>
    /// Hides this panel and reloads groupCtrl; the false result goes back to SceneManager's event.
    /// </summary>
    bool OnWillReturnScene(){
        OnClickReturn();
        return false;
    }

    public void StartLoad(){
        init();
        hasStarted = true;
        // Runs after init, so red points match the cards that were just rebuilt.
        RefreshCurrGroupAllRedpoint();
    }

    public void RefreshCurrGroupAllRedpoint(){
        ShiliGroupModel group = GetCurShiliGroupModel();
		
        CardModel[] cms = group.groupYuanjun.cm;
        // Loops over rpSlots, not the model: a slot past the end of cms counts as empty. With 3
        // slots and 2 models, slot 2 gets an empty-slot point and no card point.
        for (int i = 0; i < rpSlots.Length; i++){
            if (cms.Length > i){
                RefreshRedPoint(i, cms[i] == null, cms[i]);
            }
            else{
                RefreshRedPoint(i, true, null);
            }
        }
    }

    void init(){
        ShiliGroupModel groupModel = GetCurShiliGroupModel();
        // Assumes exactly three slots and three entries in groupYuanjun.cm.
        for (int i = 0; i < 3; i++){
            Transform t = slots[i].transform.FindChild("shiliGroup_card");
            if (t != null){
                // DestroyImmediate removes the old card at once; a deferred Destroy would leave it
                // until the frame ends, and RefreshCardInfoList below could still find it by name.
                Object.DestroyImmediate(t.gameObject);
            }
			
            Common.ClearAllOldContents(tipBagAnchors[i].transform);
            if (groupModel != null){
                CardModel cm = groupModel.groupYuanjun.cm[i];
                if (cm != null){
                    GameObject card = LoadCard.ShowCard(groupModel.groupYuanjun,
					                                    cm,
					                                    slots[i],
					                                    Vector3.zero,
                        1f,
                        0,
                        true,
                        true,
                        false,
                        null,
                        false,
                        "3DUI"
					);
                    // RefreshCardInfoList finds the card under this name.
                    card.name = "shiliGroup_card";
                    CardDragBehaviour drag = card.AddComponent<CardDragBehaviour>() as CardDragBehaviour;
                    drag.needJudgeDragDirection = false;
                }
                // The tip bag is shown for every slot with a group model, even an empty one; the
                // slot index is cast to GroupCardEnum.
                TipBagCtrl.ShowTipBag(GroupModelType.ShiLi, groupModel.groupYuanjun, (GroupCardEnum)i,
                                      tipBagAnchors[i].transform);
            }
        }
        ShiLiCardGroupEditCtrl.inst.SetTempCostLabel(true);
        RefreshCardInfoList();

        GameObject container = ObjectManage.GetMarkObject("SlideCardsContainer");
        // The filter is re-run only if the marked container exists.
        if (container){
            MiniBoxCardFilter.GetInstance().FilterResult(null);
        }
    }

    void Update(){
    }


    /// <summary>
    /// Keeps at most one slot point and one card point per index; slotIndex must be below 3, the
    /// size of both private arrays.
    /// </summary>
    public void RefreshRedPoint(int slotIndex, bool showSlotRp, CardModel cm){
        RedPointDialogCtrl _rp = _rpSlots[slotIndex];
        // A filled slot loses its point. An empty slot gets one only if its slot controller exists
        // and isSlotLocked(false) is false.
        if (!showSlotRp && _rp != null){
            _rpSlots[slotIndex].DestoryGo();
            _rpSlots[slotIndex] = null;
        }
        else if (showSlotRp && slotCtrls[slotIndex] != null && !slotCtrls[slotIndex].isSlotLocked(false) &&
            _rp == null){
            _rpSlots[slotIndex] = RedPointDialogCtrl.Show(rpSlots[slotIndex], 0, 32);
        }

        bool can = false;
        if (cm != null){
            // The three config values are read and parsed each call; a non-integer value makes
            // int.Parse throw.
            int assistantLv1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
            int assistantLv2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
            int assistantLv3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));

            // The card point shows if the card can take either a Fujiang or equipment at the
            // player's level.
            if (CardHelper.IsCardCanAddFujiang(GetCurShiliGroupModel().groupYuanjun, cm, assistantLv1, assistantLv2, assistantLv3, RoleData.Own().Lv)){
                can = true;
            }
            if (CardHelper.IsCardCanAddEquip(GetCurShiliGroupModel().groupYuanjun, cm)){
                can = true;
            }
            if (can && _rpCards[slotIndex] == null){
                _rpCards[slotIndex] = RedPointDialogCtrl.Show(rpCards[slotIndex], 0, 35);
            }
            else if (!can && _rpCards[slotIndex] != null){
                _rpCards[slotIndex].DestoryGo();
                _rpCards[slotIndex] = null;
            }
        }
        else if (_rpCards[slotIndex] != null){
            _rpCards[slotIndex].DestoryGo();
            _rpCards[slotIndex] = null;
        }
    }

    ShiliGroupModel GetCurShiliGroupModel(){
        int groupNum = ShiLiCardGroupEditCtrl.inst.curGroupNum;
        ShiliGroupModel groupModel = ShiLiCardSystem.inst.GetGroupByNum(groupNum);

        return groupModel;
    }

    List<CardModel> BeforeCardFilter(){
        int groupNum = ShiLiCardGroupEditCtrl.inst.curGroupNum;
        ShiLiCardSystem cardSys = ShiLiCardSystem.inst;
        List<CardModel> allCardsOtherGroupUsed = cardSys.GetCardsOtherGroupUsed(true, groupNum);

        // Candidates are all cards from GetAllYuanJunCm, minus those used by groups other than
        // groupNum; cards in the current group stay.
        List<CardModel> list = cardSys.GetCardModelListExceptExceptList(cardSys.GetAllYuanJunCm(),
		                                                                allCardsOtherGroupUsed);
        return list;
    }

    public void RefreshCardInfoList(){
        List<LoadCardBase> loadCardList = new List<LoadCardBase>();
        for (int i = 0; i < slots.Length; i++){
            Transform t = slots[i].transform.FindChild("shiliGroup_card");
            LoadCardBase loadCardBase = null;
            if (t){
                loadCardBase = t.GetComponent<LoadCardBase>();
            }

            // Each slot card gets the same list object and is then added to it, so at the end it
            // holds every loaded slot card in slot order. Each card needs a ClickCardBehaviour.
            if (loadCardBase != null){
                loadCardBase.GetComponent<ClickCardBehaviour>().willShowInfoWithScripts(loadCardList);
                loadCardList.Add(loadCardBase);
            }
        }
    }

    void OnClickAskForSupport(){
        AskForSupportCtrl.Show();
    }

    void OnClickReturn(){
        // Hides this panel first, then shows and reloads the card group panel if one is set.
        gameObject.SetActive(false);
        if (groupCtrl != null){
            groupCtrl.gameObject.SetActive(true);
            groupCtrl.StartLoad();
        }
    }
}
