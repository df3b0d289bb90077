/*
 * Holds one card in a slot of the endless-mode card setup and battle screens, and moves cards
 * between slots when the player drags them. A card is created under cardAnchor by loadSimpCard,
 * which adds press and drag handlers, or by loadSimpCardInBattle, which adds none. Update then
 * sets the HP bar and face tint from the attached EndLessCardData. Pressing raises the card's
 * widget depth, dragging lifts it out of its anchor to follow the pointer, and releasing asks
 * GetNearestCard for a destination. GetNearestCard also updates the bottom controller's
 * CardGroup_IsAccord list, after which CallMouseUp moves or swaps the card objects through
 * setTargetSlot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum cardSlotType_EndLess
{
    none,
    bottom,
    top,
    battle
}


public class cardUnLockedSlotEndLess : MonoBehaviour {
	
    /// <summary>
    /// Sets the drop rules in GetNearestCard and CallMouseUp; only bottom and top are tested there.
    /// </summary>
    public cardSlotType_EndLess slotType;
	
	/// <summary>
	/// Face image name, reloaded from CardFaces/ in OnEnable when the slot is shown again.
	/// </summary>
	private string imagPath = null;
	
	/// <summary>
	/// The card currently shown in this slot; setTargetSlot called on another slot can overwrite it
	/// directly, and hasCard needs it non-null.
	/// </summary>
	private LoadSimpleCard loadCtrl = null;
	
	public GameObject cardAnchor;
	
    public GameObject deadSprite;
    /// <summary>
    /// Set by every drag event and cleared on press and at the end of release, so CallMouseUp can
    /// tell a drag from a plain tap.
    /// </summary>
    private bool isDraging = false;
	
	private SetCardScenceCtrl _setCardCtrl = null;
	private cardSetBottomCtrl  _bottomCtrl = null;
	
	/// <summary>
	/// Marks a card loaded dead in loadSimpCard; GetNearestCard refuses to drop a top card onto a
	/// slot flagged this way.
	/// </summary>
	private bool _isdied = false;
	
	/// <summary>
	/// Vertical split between the bottom and top rows, compared against world y times 10; with -2
	/// the line sits at y = -0.2.
	/// </summary>
	public int heightAnchor = -2;
	
    /// <summary>
    /// True until the first drag event of a press; changeCardParent uses it to reparent the card
    /// once, and OnCardMoveEnd sets it back.
    /// </summary>
    private bool isfirstdragforonecard = true;

	private EndLessCardData _cardInfoData = null;

	public UISlider BloodSlider;

	// Use this for initialization
	void Awake() {
		imagPath = null;
		loadCtrl = null;

        if (deadSprite != null)
        {
            // The dead state is shown by tinting the face in ActiveDeadStatus; this sprite is only
            // hidden here.
            deadSprite.SetActive(false);
        }
	}

    void Update()
    {
        if (BloodSlider != null)
        {
            if (hasCard())
            {
                BloodSlider.gameObject.SetActive(true);
                // Both sides are cast to float so the ratio is not cut to 0 by integer division;
                // cardHp 30 of hp 120 gives 0.25. A slider value of zero then counts as dead
                // below.
                if (this._cardInfoData != null)
                {

                        BloodSlider.sliderValue = (float)this._cardInfoData.cardHp / (float)loadCtrl.cm.hp;
                }
                else
                {
                    BloodSlider.sliderValue = 0;
                }
                if (BloodSlider.sliderValue == 0 ||
                    (_cardInfoData != null && _cardInfoData.cardHp <= 0))
                {
                    ActiveDeadStatus(true);
                }
                else
                {
                    ActiveDeadStatus(false);
                }
            }
            else
            {
                BloodSlider.gameObject.SetActive(false);
            }
        }

        // When deadSprite is assigned this block runs after the HP check, so the card's dead
        // state, not its HP, sets the tint that remains at the end of the frame.
        if (deadSprite != null)
        {
            if (_cardInfoData != null && _cardInfoData.cardState == EndLessCardState.dead)
            {
                ActiveDeadStatus(true);
            }
            else
            {
                ActiveDeadStatus(false);
            }
        }
    }

    /// <summary>
    /// Tints the card face black for dead and white otherwise; it does nothing until a card is
    /// loaded.
    /// </summary>
    public void ActiveDeadStatus(bool isDead)
    {
        if (isDead)
        {
            if (loadCtrl != null)
            {
                loadCtrl.face.GetComponent<UITexture>().color = Color.black;
            }
        }
        else
        {
            if (loadCtrl != null)
            {
                loadCtrl.face.GetComponent<UITexture>().color = Color.white;
            }
        }
    }

    public bool IsDead
    {
        get
        {
            return _isdied;
        }
        set
        {
            _isdied = value;
        }
    }

	public LoadSimpleCard loadSimpleCardCtrl 
	{
		get {return loadCtrl;}
		set {loadCtrl = value;}
	}
	
	public string ImagePath
	{
		get {return imagPath;}
		set {imagPath = value;}
	}

    public EndLessCardData cardInfoData
    {
        get
        {
            return _cardInfoData;
        }
        set
        {
            _cardInfoData = value;
        }
    }
	
	/// <summary>
	/// Slot是否含有卡牌
	/// </summary>
	/// <returns></returns>
	public bool hasCard ()
	{
		// A slot counts as filled only when its anchor has a child and a card controller is set; a
		// slot whose card was moved away by setTargetSlot reads empty through the child count.
		if ((this.cardAnchor.transform.childCount == 0) || loadCtrl == null)
		{
			return false;
		}
		
		else
		{
			return true;
		}
	}
	
	void OnEnable()
	{
		if (!string.IsNullOrEmpty(imagPath) && loadCtrl != null)
		{
			// Reloads the face texture each time the slot is enabled, using the image name stored
			// when the card was loaded or moved in.
			TextureLoader.BeginLoad(loadCtrl.face, "CardFaces/" + imagPath, true);
		}
	}

    /// <summary>
    /// Attaches or removes the press and drag handlers on the loaded card; loadCtrl must already be
    /// set.
    /// </summary>
    public void setDragPressAble(bool can)
    {
        if (can)
        {
            UIEventListener.Get(loadCtrl.gameObject).onPress = OnPressCard;
            UIEventListener.Get(loadCtrl.gameObject).onDrag = OnDragCard;
        }
        else
        {
            UIEventListener.Get(loadCtrl.gameObject).onPress = null; ;
            UIEventListener.Get(loadCtrl.gameObject).onDrag = null;
        }
    }

    public void loadSimpCard(CardModel cm, SetCardScenceCtrl ctrl, cardSetBottomCtrl bottomCtrl)
	{
        Transform anchor = this.cardAnchor.transform;

		// Any previous card under the anchor is destroyed before the new one is built.
		if (anchor.childCount != 0)
		{
			Common.ClearAllOldContents(anchor);
		}
		
		if (cm != null)
		{
			// The two screen controllers are kept for the drop logic; a null cm leaves the anchor
			// empty and these fields as they were.
			_setCardCtrl = ctrl;
			_bottomCtrl  = bottomCtrl;

            loadCtrl = LoadSimpleCard.ShowSimpleCard(null, cm, this.cardAnchor, Vector3.zero, 1.0f, 20, true, true, true, "3DUI");

            MonoBehaviour DragPanelcontentOpen = loadCtrl.gameObject.GetComponent<UIDragPanelContents>();
			// Switches off the new card's UIDragPanelContents component right after creation.
			DragPanelcontentOpen.enabled = false;

            imagPath = cm.face_image;
 
            // A card whose data is already dead is flagged and tinted, and the method returns
            // before the press and drag handlers are attached, so it cannot be dragged. Without a
            // deadSprite only an error is logged, and the card stays draggable.
            if (_cardInfoData != null &&
                _cardInfoData.cardState == EndLessCardState.dead)
            {
                if (deadSprite != null)
                {
                    _isdied = true;
                    ActiveDeadStatus(true);
                    return;
                }
                else
                {
                    Debug.LogError("err!没有死亡图标");
                }
            }

            UIEventListener.Get(loadCtrl.gameObject).onPress = OnPressCard;
            UIEventListener.Get(loadCtrl.gameObject).onDrag = OnDragCard;
        }
	}

    /// <summary>
    /// Battle variant: stores the EndLessCardData that Update reads for the HP bar and the dead
    /// tint, and attaches no press or drag handlers.
    /// </summary>
    public void loadSimpCardInBattle(CardModel cm, EndLessCardData data)
    {
        Transform anchor = this.cardAnchor.transform;

        // Fields are reset only when an old card was present; the data is then replaced only if cm
        // is non-null.
        if (anchor.childCount != 0)
        {
            Common.ClearAllOldContents(anchor);

            loadCtrl = null;
            imagPath = null;
            this._cardInfoData = null;
            //　清空卡牌
        }

        if (cm != null)
        {
            loadCtrl = LoadSimpleCard.ShowSimpleCard(null, cm, this.cardAnchor, Vector3.zero, 1.0f, 30, true, true, true, "Default");

            MonoBehaviour DragPanelcontentOpen = loadCtrl.gameObject.GetComponent<UIDragPanelContents>();
            DragPanelcontentOpen.enabled = false;

            imagPath = cm.face_image;
            this._cardInfoData = data;
        }
    }

    private void OnDragCard(GameObject go, Vector2 delta)
    {
        // Each drag event marks the card as dragged and, on the first event, lifts it out of its
        // slot.
        this.OnCardDrag(go);
        this.changeCardParent(go);

        isDraging = true;
        Transform objTransform = go.transform;
        Vector3 pos = Input.mousePosition;
        // Converting the card's world position to screen space gives its depth from the camera.
        // The pointer's x and y are mapped back at that depth, so the card follows the pointer
        // without changing its distance from the camera.
        Vector3 TransformPos = Camera.main.WorldToScreenPoint(objTransform.position);
        Vector3 ResultPos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, TransformPos.z));//这部分实际是变换了坐标系，大概是从屏幕坐标系到3D坐标系。
        objTransform.position = ResultPos;
    }
    private void changeCardParent(GameObject go)
    {
        if (this.isfirstdragforonecard)
        {
            // The original parent, the slot's cardAnchor, is saved in goParent so CallMouseUp can
            // put the card back before choosing a destination. The card is then moved under the
            // endLess_SetCard(Clone) child of the Panel base object.
            Transform transF = go.transform;
            goParent = transF.parent;

            transF.parent = ObjectManage.GetBaseObject("Panel").transform.FindChild("endLess_SetCard(Clone)").transform;
            this.isfirstdragforonecard = false;
            DragPanelTools.UpdateDrawCall();
        }
        
    }

    private Transform goParent;

    private void UpDepth(GameObject go)
    {
        // Adds 10000 to the depth of the card's widgets while it is pressed; RestoreDepth reverses
        // this on release.
        Common.AddDepthOfChilds(go, 10000);
        return;
    }

    private void RestoreDepth(GameObject go)
    {
        UIWidget[] widgetList = go.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgetList.Length; i++)
        {
            // Expects depth just raised by UpDepth's 10001, e.g. 10007 gives 10006 % 10000 = 6, the
            // depth before lifting.
            widgetList[i].depth = (widgetList[i].depth - 1) % 10000;

        }
    }

    /// <summary>
    /// Press and release events from UIEventListener go to CallMouseDown and CallMouseUp.
    /// </summary>
    private void OnPressCard(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            this.CallMouseDown(go);
            
        }
        else
        {
            this.CallMouseUp(go);
        }
    }

	private void CallMouseDown(GameObject go)
	{
		UpDepth (go);
		// Each press starts as a tap until OnDragCard reports movement.
		isDraging = false;
	}

    private IEnumerator OnCardMoveEnd(GameObject go)
    {
        // The first-drag flag is reset at once, but HasDrag is cleared only after one frame, so it
        // stays true for the rest of the release frame.
        this.isfirstdragforonecard = true;
        yield return 0;
        ClickCardBehaviour clickCtrl = go.GetComponent<ClickCardBehaviour>();
        if (clickCtrl != null)
        {
            clickCtrl.HasDrag = false;
        }
    }

    private void OnCardDrag(GameObject go)
    {
        ClickCardBehaviour clickCtrl = go.GetComponent<ClickCardBehaviour>();
        if (clickCtrl != null)
        {
            clickCtrl.HasDrag = true;
        }
    }

	private void CallMouseUp(GameObject go)
	{
		RestoreDepth(go);
        if (isDraging)
		{
            StartCoroutine(OnCardMoveEnd(go));

            Transform targetTransform = go.transform;
            // The card is first returned to its own anchor, so parent.parent is the slot it came
            // from; this assumes cardAnchor is a direct child of the slot object.
            targetTransform.parent = goParent;
            //判断物体距离最近的slot  完成交换位置！！！
            GameObject nearestGO = this.GetNearestCard(targetTransform.position, targetTransform.parent.parent.gameObject);
            // No destination means the card goes back to its own slot.
            if (nearestGO == null)
            {
                nearestGO = targetTransform.parent.parent.gameObject;
            }
            
            cardUnLockedSlotEndLess cardNewCtrl = nearestGO.GetComponent<cardUnLockedSlotEndLess>();
            if (cardNewCtrl == targetTransform.parent.parent.GetComponent<cardUnLockedSlotEndLess>())
            {
                // Same slot: the card slides back to its anchor's origin over 0.3 seconds.
                TweenPosition.Begin(go, 0.3f, Vector3.zero);
            }
            else
            {
                GameObject selfSlot = targetTransform.parent.parent.gameObject;
                //先把自己放到最近位置,再把卡牌调换位置.
                if (selfSlot.GetComponent<cardUnLockedSlotEndLess>().slotType == cardSlotType_EndLess.top)
                {
                    if (cardNewCtrl.slotType == cardSlotType_EndLess.top)
                    {
                        if (!cardNewCtrl.hasCard())
                        {
                            this.setTargetSlot(cardNewCtrl, go);
                        }
                        else
                        {
                            // Top to occupied top: the two slots swap their EndLessCardData and
                            // their card objects.
                            GameObject changeCardOb = cardNewCtrl.cardAnchor.transform.GetChild(0).gameObject;
                            EndLessCardData newcardData = new EndLessCardData();
                            newcardData = selfSlot.GetComponent<cardUnLockedSlotEndLess>().cardInfoData;
                            selfSlot.GetComponent<cardUnLockedSlotEndLess>().cardInfoData = cardNewCtrl.cardInfoData;
                            cardNewCtrl.cardInfoData = newcardData;
                            this.setTargetSlot(selfSlot.GetComponent<cardUnLockedSlotEndLess>(), changeCardOb);
                            this.setTargetSlot(cardNewCtrl, go);
                        }
                    }
                    else
                    {
                        // Top to bottom: GetNearestCard has already put the dragged model into
                        // CardGroup_IsAccord. With no bottom card shown, the page is just the
                        // list's last model at index 0. Otherwise the page starts at the first
                        // shown bottom card, or one before it when that index is not a multiple of
                        // the bottom slot count. With 5 slots, index 7 starts at 6 and index 10
                        // starts at 10.
                        List<CardModel> listCardnew = new List<CardModel>();
                        int indexOfModel;
                        if (_bottomCtrl.CardGroup_CurBottom.Count == 0)
                        {
                            indexOfModel = 0;
                            listCardnew.Add(_bottomCtrl.CardGroup_IsAccord[_bottomCtrl.CardGroup_IsAccord.Count - 1]);
                        }
                        else
                        {
                            int indeOflist = 0;
                            indeOflist = _bottomCtrl.CardGroup_IsAccord.IndexOf(_bottomCtrl.CardGroup_CurBottom[0]);
                            if (indeOflist % _bottomCtrl.cardGameobjectList.Count != 0)
                            {
                                listCardnew = _bottomCtrl.CardGroup_IsAccord.GetRange(indeOflist - 1, _bottomCtrl.CardGroup_IsAccord.Count - indeOflist + 1);
                            }
                            else
                            {
                                listCardnew = _bottomCtrl.CardGroup_IsAccord.GetRange(indeOflist, _bottomCtrl.CardGroup_IsAccord.Count - indeOflist);
                            }
                            indexOfModel = listCardnew.IndexOf(go.GetComponent<LoadSimpleCard>().cm);
                        }


                        _bottomCtrl.refreshCardGropBottom(listCardnew, false, indexOfModel, go.GetComponent<LoadSimpleCard>().cm);
                        setTargetSlot(cardNewCtrl, go);
                    }
                    // After every drop from a top slot, the scene controller rechecks the battle
                    // slots for empty places.
                    _setCardCtrl.checkBattleCardNullSlot();
                }
                else if (selfSlot.GetComponent<cardUnLockedSlotEndLess>().slotType == cardSlotType_EndLess.bottom &&
                    cardNewCtrl.slotType == cardSlotType_EndLess.top)
                {
                    // Bottom to empty top: GetNearestCard has already removed the model from
                    // CardGroup_IsAccord, so the bottom row is redrawn from the whole list.
                    if (!cardNewCtrl.hasCard())
                    {
                        this.setTargetSlot(cardNewCtrl, go);
                        _bottomCtrl.refreshCardGropBottom(_bottomCtrl.CardGroup_IsAccord, false, -1, null);
                    }

                    else
                    {
                        //得到要交换的卡牌
                        GameObject changeCardOb = cardNewCtrl.cardAnchor.transform.GetChild(0).gameObject;
                        //获取要放进来的卡牌的下标
                        int modelIndex = _bottomCtrl.CardGroup_IsAccord.IndexOf(go.GetComponent<LoadSimpleCard>().cm);
                        //删除被拖到battlePosition上的卡牌.
                        _bottomCtrl.CardGroup_IsAccord.Remove(go.GetComponent<LoadSimpleCard>().cm);
                        //把被交换的卡牌 放到原先被拖动的卡牌的位置上.
                        _bottomCtrl.CardGroup_IsAccord.Insert(modelIndex, changeCardOb.GetComponent<LoadSimpleCard>().cm);

                        // The list now holds the swapped card at the dragged card's index, so
                        // moving the objects keeps the bottom row and the list in step.
                        this.setTargetSlot(selfSlot.GetComponent<cardUnLockedSlotEndLess>(), changeCardOb);
                        this.setTargetSlot(cardNewCtrl, go);
                    }
                }
            }
		}

        // Cleared on every release, whether or not a drag happened.
        isDraging = false;
        DragPanelTools.UpdateDrawCall();

    }

    /// <summary>
    /// Moves a card object under another slot's anchor, resets its scale, detaches it from any
    /// draggable panel and slides it to the anchor origin. It then points that slot's loadCtrl and
    /// imagPath at the card. The source slot's fields are not changed here, and callers swap
    /// cardInfoData themselves.
    /// </summary>
    public void setTargetSlot(cardUnLockedSlotEndLess targetSlot, GameObject selfFaceGameobject)
    {
        Transform targetTransform = selfFaceGameobject.transform;
        cardUnLockedSlotEndLess oldSlotControl = targetTransform.parent.parent.GetComponent<cardUnLockedSlotEndLess>();
        targetTransform.parent = targetSlot.cardAnchor.transform;
        targetTransform.localScale = Vector3.one;
        selfFaceGameobject.GetComponent<UIDragPanelContents>().draggablePanel = null;
        TweenPosition.Begin(selfFaceGameobject, 0.3f, Vector3.zero);
        targetSlot.loadCtrl = selfFaceGameobject.GetComponent<LoadSimpleCard>();
        targetSlot.imagPath = targetSlot.loadCtrl.cm.face_image;
    }

    GameObject GetNearestCard(Vector3 vector3, GameObject go) 
    {
        cardUnLockedSlotEndLess openSlotControl = go.GetComponent<cardUnLockedSlotEndLess>();
        // Minimum develop_level for a battle slot, read from config on each call; int.Parse throws
        // if the value is not a number.
        int canSetLvMin = int.Parse(ConfigSystem.GetInstance().GetParamByKey("jgdefense_cards_minilv"));
        if (openSlotControl.slotType == cardSlotType_EndLess.bottom)
        {


            // A bottom card released below the split line stays in its own slot; y = -0.5 gives -5
            // < -2.
            if (vector3.y * 10 < heightAnchor)
            {
                return go;

            }
            else
            {
                // Above the line, a move into the battle slots is allowed only while
                // SetCardScenceCtrl._isFirst is true. Otherwise, or when the card's level is under
                // the minimum, null sends the card back.
                if (SetCardScenceCtrl._isFirst == false)
                {
                    return null;
                }

                if (openSlotControl.loadCtrl.cm.develop_level < canSetLvMin)
                {
                    AlertManager.ShowMini(Strings._(Strings.EndLess_LvLimit, true).Replace("#", canSetLvMin.ToString()));
                    return null; 
                }
                // With every battle slot full, the nearest battle slot is returned and CallMouseUp
                // swaps the two cards; the model stays in CardGroup_IsAccord until that swap
                // replaces it.
                if (_setCardCtrl.checkBattleCardListIsFull())
                {
                    return (this.getcardListDistanMin (_setCardCtrl.ownCardUnlocked, vector3));
                    
                }
                else
                {
                    // Otherwise the battle slots are scanned in list order. A card with the same
                    // name seen before any empty slot cancels the drop, and the first empty slot
                    // is taken.
                    foreach (GameObject battleSlot in _setCardCtrl.ownCardUnlocked)
                    {
                        cardUnLockedSlotEndLess battleCardSlotCs = battleSlot.GetComponent<cardUnLockedSlotEndLess>();
                        if (battleSlot.GetComponent<cardUnLockedSlotEndLess>().hasCard())
                        {
                            if (battleCardSlotCs.loadCtrl != null)
                            {
                                if (battleCardSlotCs.loadCtrl.cm.name == openSlotControl.loadCtrl.cm.name)
                                {
                                    // 战斗s序列不能放相同的卡牌
                                    AlertManager.ShowMini(Strings._(Strings.EndLess_sameName, true));
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            if (_bottomCtrl != null)
                            {
                                // The card leaves the reserve list only once a slot is found.
                                _bottomCtrl.CardGroup_IsAccord.Remove(openSlotControl.cardAnchor.GetComponentInChildren<LoadSimpleCard>().cm);
                            }
                            return battleSlot;
                        }
                    }
                }
            }
        }

        if (go.GetComponent<cardUnLockedSlotEndLess>().slotType == cardSlotType_EndLess.top)
        {

            // A top card released above the line may only land on an occupied, non-dead battle
            // slot, which can be its own slot.
            if (vector3.y * 10 > heightAnchor)
            {

                GameObject SelectedGo = this.getcardListDistanMin(_setCardCtrl.ownCardUnlocked, vector3);
                if (SelectedGo.GetComponent<cardUnLockedSlotEndLess>()._isdied ||
                    (!SelectedGo.GetComponent<cardUnLockedSlotEndLess>().hasCard()))
                {
                    return null;
                }
                else
                {
                    return SelectedGo;
                }

            }
            else if (SetCardScenceCtrl._isFirst == false)
            {
                return null;
            }
            else
            {
                // A top card dropped below the line has its model inserted into CardGroup_IsAccord
                // before the model of the nearest bottom slot's card, or appended if that slot is
                // empty, so CallMouseUp can find it.
                GameObject battleSlotGo = this.getcardListDistanMin(_bottomCtrl.cardGameobjectList, vector3);
                if (battleSlotGo.GetComponent<cardUnLockedSlotEndLess>().hasCard())
                {
                    //放的卡牌slot   存在于卡牌模型序列中.

                    CardModel cardModelTargot = battleSlotGo.GetComponent<cardUnLockedSlotEndLess>().loadCtrl.cm;

                    for (int i = 0; i < _bottomCtrl.CardGroup_IsAccord.Count; i++)
                    {
                        if (_bottomCtrl.CardGroup_IsAccord[i] == cardModelTargot)
                        {
                            _bottomCtrl.CardGroup_IsAccord.Insert(i, openSlotControl.cardAnchor.GetComponentInChildren<LoadSimpleCard>().cm);
                            break;
                        }
                    }
                }
                else
                {
                    _bottomCtrl.CardGroup_IsAccord.Add(openSlotControl.cardAnchor.GetComponentInChildren<LoadSimpleCard>().cm); ;
                }
                return battleSlotGo;
            }

        }

        return null;
    }
    /// <summary>
    /// Returns the list entry nearest to the point in x and y, ignoring z; scaling both axes by 10
    /// does not change the choice. The first entry seeds the search, ties keep the earlier entry,
    /// and an empty list gives null. Entries at (1,0) and (0,2) measured from (0,0) give 10 and 20,
    /// so the first wins.
    /// </summary>
    GameObject getcardListDistanMin(List<GameObject> list, Vector3 vector3)
    {
        double distan = 0;
        GameObject returnOb = null;
        //计算出position最近的slot 
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 pos = list[i].transform.position;
            float selfdisW = Mathf.Abs(pos.x - vector3.x) * 10;
            float selfdisH = Mathf.Abs(pos.y - vector3.y) * 10;
            double selfDistan = Mathf.Sqrt(selfdisW * selfdisW + selfdisH * selfdisH);

            if (distan > selfDistan)
            {
                returnOb = list[i];
                distan = selfDistan;
            }
            else if (returnOb == null)
            {
                returnOb = list[i];
                distan = selfDistan;
            }

        }
        return returnOb;
    }
    /// <summary>
    /// Collects only active UIWidgets under go, since inactive children are skipped without the
    /// includeInactive flag.
    /// </summary>
    UIWidget[] getUIwigete( GameObject go)
    {

        UIWidget[] returnArray = go.GetComponentsInChildren<UIWidget>();
        return returnArray;
    }

}
