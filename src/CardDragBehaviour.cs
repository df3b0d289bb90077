/*
 * Lets a UI card be pressed, dragged with the finger and dropped onto one of several target areas,
 * then animates it into its new place and gives it the role of that area. A press registers a
 * FingerEventForSlideCards whose start and move callbacks lift, tilt and follow the card. On
 * release, a raycast against the DragCardCollider layer picks a drop area, and that area's handler
 * either sends the card back or calls AutoMoveToTarget. AutoMoveToTarget fills the shared
 * _changeTag, which Update reads each frame to glide the card; on arrival StopAutoMoveCard renames
 * and reparents it, runs the matching SetAs conversion, restores the slide bars and reloads card
 * visuals one frame later. An occupied slot is handled by sending the occupant's own
 * CardDragBehaviour to the dragged card's start position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// One instance sits on each draggable card, while the static onCollideSuccess hook is shared by
/// all of them.
/// </summary>
public class CardDragBehaviour : MonoBehaviour
{
    // 拖拽需要处理的碰撞体委派
    public delegate void OnCollideSuccess(GameObject go);

    /// <summary>
    /// Created for each press in CallMouseDown and nulled in CallMouseUp, so a null value means no
    /// drag is in progress for this card.
    /// </summary>
    private FingerEventForSlideCards _slideFingerEvent;                    // 上滑卡牌的手指事件
    private GameObject _slideCardsBar;                                     // 滑动组件的对象
    private GameObject _meltSlideBar;                                      // 融合卡槽区域的对象
    private GameObject _kuafuChoosedSlideBar;                              // 跨服阵法卡牌选择卡槽区域对象
    private SlideCards _slideCardsScript;                                  // 脚本控制器
    private SlideCards _meltSlideCardsScript;                              // 融合牌脚本控制器
    private SlideCards _kuaFuChoosedCardsScript;                           // 跨服阵法卡牌选择卡槽控制器
    /// <summary>
    /// Vertical span over which tilt and y-scale change. initParameters sets it from the first drop
    /// area found, and the group collide handlers reset it for the slot the card flies to.
    /// </summary>
    private float _yDistanceMax;                                           // 最大的ydistance
    private float _rotationMaxX;                                           // 卡牌滑动时机最大旋转枚举
    private float _yScaleMin;                                              // 最小的y缩放比例
    private float _timeAutoMove;                                           // 松开后自动归位与滑行需要花费的时间
    private Camera _camera3D;

    /// <summary>
    /// Shared by every card: called with the hit object on each successful raycast in
    /// CollideDetect, before the built-in handling by collider name.
    /// </summary>
    public static OnCollideSuccess onCollideSuccess;

    /// <summary>
    /// Only initParameters and SetAsRebirthCard clear this flag, and only the NeedDragOut setter
    /// sets it true again, so once cleared the card ignores presses until that setter is used.
    /// </summary>
    private bool _needDragOut = true;                                      // 上面是否需要拖拽出去
    /// <summary>
    /// Holds the state of one drag. originPosStartMove is written at drag start, the other fields
    /// by AutoMoveToTarget or AutoRestoreCardToStartPos, and Update and StopAutoMoveCard read them.
    /// </summary>
    private ChangeTransformTag _changeTag = new ChangeTransformTag();      // 自动移动过程的参数
    private int _originDepth;                                              // 原始depth
    /// <summary>
    /// Guards UpDepth so the +10000 offset is applied only once per move, even though both
    /// InitStartMovingParams and AutoMoveToTarget call it.
    /// </summary>
    private bool _hasUpDepth;
    /// <summary>
    /// Passed to FingerEventForSlideCards.Register on press. The SetAs methods set it true for
    /// cards in a sliding bar and false for cards placed in fixed slots.
    /// </summary>
    public bool needJudgeDragDirection = true;

    void Start()
    {
        // Integer division, so a highest child depth of 250 gives 2.
        _originDepth = Common.GetMaxDepthOfChilds(gameObject) / 100;
    }

    /// <summary>
    /// Runs again on every press and on every programmatic move, so it picks up the scene objects
    /// present at that moment.
    /// </summary>
    void initParameters()
    {
        _camera3D = ObjectManage.GetMarkObject("Camera3D").GetComponent<Camera>();
        _slideCardsBar = ObjectManage.GetMarkObject("CardsSlideBar");
        _meltSlideBar = ObjectManage.GetMarkObject("MeltSlideBar");
        _kuafuChoosedSlideBar = ObjectManage.GetMarkObject("KfChoosedSlidebar");
        // _slideCardsBar is used without a null check here and throughout the class, so the main
        // slide bar must exist; the melt bar and KfChoosedSlidebar are optional.
        _slideCardsScript = _slideCardsBar.GetComponent<SlideCards>();

        if (_meltSlideBar != null)
        {
            _meltSlideCardsScript = _meltSlideBar.GetComponent<SlideCards>();
        }
        if (_kuafuChoosedSlideBar != null)
        {
            _kuaFuChoosedCardsScript = _kuafuChoosedSlideBar.GetComponent<SlideCards>();
        }

        // The first marked object found in this order serves as the reference drop area for the
        // tilt and scale range; a later name is tried only when all earlier ones are absent.
        GameObject groupCard = ObjectManage.GetMarkObject("MeltSlideContaner");
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("develop_collider");
        }
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("CardGroup");
        }
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("ShiliCardGroup");
        }
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("KuaFuCardGroup");
        }
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("rebirth_collider");
        }
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("EndLess_CardSlots");
        }
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("YauanJun");
        }
        if (groupCard == null)
        {
            groupCard = ObjectManage.GetMarkObject("KFChoosedCardsbarContaner");
        }
        // No known drop area is in the scene: the card is marked as not draggable out, and the
        // tilt and scale parameters keep their previous values.
        if (groupCard == null)
        {
            _needDragOut = false;
            return;
        }

        // Example: a drop area at y = 2, the slide bar at y = 0.5 and yScaleDistance 0.8 give a
        // range of 1.2 world units.
        _yDistanceMax = (groupCard.transform.position.y - _slideCardsBar.transform.position.y) * _slideCardsScript.yScaleDistance;
        _rotationMaxX = _slideCardsScript.rotationX;
        _yScaleMin = _slideCardsScript.scaleY;
        _timeAutoMove = _slideCardsScript.timeAutoMoveCard;
    }

    void Update()
    {
        // Stays idle unless AutoMoveToTarget or AutoRestoreCardToStartPos has started an automatic
        // move.
        if (!_changeTag.isUpdate)
        {
            return;
        }

        // Each step is a fixed fraction of the whole path from the move's start, so the glide is
        // linear and takes about _timeAutoMove seconds at any frame rate. For example, a 10 unit
        // path, _timeAutoMove 0.5 and a 0.1 s frame give 2 units per frame, five frames in all.
        Vector3 numeratorVector = _changeTag.targetPos - _changeTag.originPosAutoMove;
        float denominator = Time.deltaTime / _timeAutoMove;
        Vector3 nextAddPos = numeratorVector * denominator;
        Vector3 tailAddPos = _changeTag.targetPos - transform.position;

        // Both values are plain vector lengths: the planned step and the distance still left to
        // the target.
        float angleA = Vector3.Distance(Vector3.zero, nextAddPos);
        float angleB = Vector3.Distance(Vector3.zero, tailAddPos);
        // The card snaps onto the target when the step would reach or pass it, or when the path is
        // practically zero length, so it never overshoots. With 1 unit left and a 2 unit step, it
        // lands exactly on the target.
        if ((nextAddPos.sqrMagnitude <= 0.000001f) || (angleA >= angleB))
        {
            // The final tilt and scale are set at the landing spot before StopAutoMoveCard hands
            // the card over to its new role.
            transform.position += tailAddPos;
            _changeTag.isUpdate = false;
            this.SetMovingTransfrom();
            StopAutoMoveCard();
        }
        else
        {
            transform.position += nextAddPos;
        }
    }

    // 需要拖拽出去的属性
    public bool NeedDragOut
    {
        get { return _needDragOut; }
        set { _needDragOut = value; }
    }

    // 将depth提升10000，以便执行滑行动画时不被其他对象影响碰撞体
    void UpDepth()
    {
        if (_hasUpDepth)
        {
            return;
        }
        _hasUpDepth = true;
        Common.AddDepthOfChilds(gameObject, 10000);
    }

    void RestoreDepth()
    {
        _hasUpDepth = false;
        // Inactive widgets are included. Each depth d becomes (d - 1) % 10000, so a widget at
        // 10006 ends at 5.
        UIWidget[] ws = gameObject.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < ws.Length; i ++)
        {
            ws[i].depth = (ws[i].depth - 1) % 10000;
        }
    }

    /// <summary>
    /// 滑动卡牌运动过程停止
    /// </summary>
    void StopAutoMoveCard()
    {
        // Depth is restored first. Renaming, reparenting and the role change happen only for moves
        // that were given a target type.
        RestoreDepth();
        string lastName = null;
        // lastName keeps the name from before the move so SetAsSlideCard can tell which slot the
        // card left; it stays null for a plain return to the start position.
        if (_changeTag.typeChangeTo != CardTypeForDrag.NoChange)
        {
            lastName = transform.name;
            // An empty target name keeps the current name, as when a melt or KfChoosedSlidebar
            // card returns to its own place.
            if (_changeTag.nameChangeTo != string.Empty)
            {
                transform.name = _changeTag.nameChangeTo;
            }
            // A null parent keeps the card under its current parent.
            if (_changeTag.parentToSet != null)
            {
                transform.parent = _changeTag.parentToSet;
            }
        }

        // GroupCard matches none of the else-if branches below, so for any type at most one
        // conversion runs.
        if (_changeTag.typeChangeTo == CardTypeForDrag.GroupCard)
        {
            SetAsGroupCard();
        }

        if (_changeTag.typeChangeTo == CardTypeForDrag.EndLessSetCard)
        {
            SetAsEndLessSetCard();
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.SlideCard)
        {
            SetAsSlideCard(lastName);
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.MeltCard)
        {
            SetAsMeltCard();
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.DevelopCard)
        {
            SetAsDevelopCard();
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.RebirthCard)
        {
            this.SetAsRebirthCard();
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.ShiLiGroupCard)
        {
            this.SetAsShiLiCardGroupard();
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.KuaFuGroupCard)
        {
            this.SetAsKuaFuCardGroupard();
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.ShiLiSupportFriendsCard)
        {
            this.SetAsShiLiSupportFriendsCard();
        }
        else if (_changeTag.typeChangeTo == CardTypeForDrag.KuaFuChoosedCard)
        {
            this.SetAsKuaFuChooseCard();
        }

        // Every bar paused at drag start is restored here, whether or not the card changed bars.
        _slideCardsScript.RestoreSlideCards();
        if (_meltSlideCardsScript)
        {
            _meltSlideCardsScript.RestoreSlideCards();
        }
        if (_kuaFuChoosedCardsScript)
        {
            _kuaFuChoosedCardsScript.RestoreSlideCards();
        }
        // Clears the HasDrag flag set in OnCardDragBegin, so later presses on the card count as
        // clicks again.
        this.OnCardMoveEnd();
        // The reload runs on the next frame, after the rename and reparent above are in place.
        StartCoroutine(delayReload());
    }

    void OnCardDragBegin()
    {
        // Lets a ClickCardBehaviour on the same object tell a drag from a click; OnCardMoveEnd
        // clears the flag again.
        ClickCardBehaviour c = GetComponent<ClickCardBehaviour>();
        if (c != null)
        {
            c.HasDrag = true;
        }
    }

    void OnCardMoveEnd()
    {
        ClickCardBehaviour c = GetComponent<ClickCardBehaviour>();
        if (c != null)
        {
            c.HasDrag = false;
        }
    }

    IEnumerator delayReload()
    {
        // Waits one frame before reloading.
        yield return 0;
        // LoadCard is fetched through its LoadCardBase base type and must be present. The card
        // reloads with its current group, then every SlideCards bar is reloaded.
        LoadCardBase loadBase = GetComponent<LoadCard>();
        loadBase.ReLoad(loadBase.group);
        SlideCards.ReloadAll();
    }

    void SetAsGroupCard()
    {
        // Detaching the card from the draggable panel keeps the slide bar's scrolling from moving
        // a slotted card. The false argument tells the delegate the card was put into the edit
        // group.
        needJudgeDragDirection = false;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = null;
        CardDragDelegate.GetInstance().OnTempCardGroupChanged(GetComponent<LoadCardBase>().cm, false);
        // With a head frame present, the StepTrigger guide check runs with 6 and points at the
        // head frame's goReturn at the bottom right; without one, the running guide is
        // interrupted.
        HeadFrameBehaviour headFrame = HeadFrameBehaviour.GetInstance();
        if (headFrame != null)
        {
            StoryGuideDialogCtrl.JudgeAndShowNextWithSide(StoryGuideType.StepTrigger, 6, headFrame.goReturn, UIAnchor.Side.BottomRight);
        }
        else
        {
            StoryGuideDialogCtrl.JudgeAndInterruptGuide();
        }
    }

    void SetAsEndLessSetCard()
    {
        // An endless slot card stays put when the slide bar scrolls, and the delegate receives its
        // transform as the new slot card.
        needJudgeDragDirection = false;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = null;
        CardDragDelegate.GetInstance().OnSetAsEndLessSetCard(transform);
    }

    private void SetAsShiLiCardGroupard()
    {
        // Same steps as SetAsKuaFuCardGroupard, plus an error-level log line.
        Debug.LogError("设置为势力卡组卡牌1");
        needJudgeDragDirection = false;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = null;
        CardDragDelegate.GetInstance().OnTempCardGroupChanged(GetComponent<LoadCardBase>().cm, false);
    }

    private void SetAsShiLiSupportFriendsCard()
    {
        needJudgeDragDirection = false;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = null;
        CardDragDelegate.GetInstance().OnRefreshShiLiSupportFriendCardData(transform);
    }

    private void SetAsKuaFuCardGroupard()
    {
        needJudgeDragDirection = false;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = null;
        CardDragDelegate.GetInstance().OnTempCardGroupChanged(GetComponent<LoadCardBase>().cm, false);
    }

    void SetAsSlideCard(string lastName)
    {
        // Back in the main slide bar, the card scrolls with the bar again and direction checking
        // is restored. The delegate hears true when the card left a group_card, shiliGroup_card or
        // kuafuGroup_card slot, and the support list is refreshed when it left
        // shiliSupportFriends_card.
        needJudgeDragDirection = true;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = _slideCardsBar.GetComponent<UIDraggablePanel>();
        if (lastName.Equals("group_card") || lastName.Equals("shiliGroup_card") || lastName.Equals("kuafuGroup_card"))
        {
            CardDragDelegate.GetInstance().OnTempCardGroupChanged(GetComponent<LoadCardBase>().cm, true);
        }
        else if (lastName.Equals("shiliSupportFriends_card"))
        {
            CardDragDelegate.GetInstance().OnRefreshShiLiSupportFriendCardData(transform);
        }
    }

    void SetAsMeltCard()
    {
        needJudgeDragDirection = true;
        // Joins the melt bar's scroll panel. This needs _meltSlideBar, which is set only when
        // initParameters found the MeltSlideBar marker.
        transform.GetComponent<UIDragPanelContents>().draggablePanel = _meltSlideBar.GetComponent<UIDraggablePanel>();
        CardDragDelegate.GetInstance().OnSetAsMeltCard(transform);
    }

    void SetAsKuaFuChooseCard()
    {
        needJudgeDragDirection = true;
        // Joins the KfChoosedSlidebar scroll panel, which initParameters must have found.
        transform.GetComponent<UIDragPanelContents>().draggablePanel = _kuafuChoosedSlideBar.GetComponent<UIDraggablePanel>();
        CardDragDelegate.GetInstance().OnSetAsKuaFuChoosedcard(transform);
    }

    void SetAsDevelopCard()
    {
        // Nudges the card one unit along local negative z, then detaches it from scrolling and
        // hands it to the delegate as the develop card.
        transform.localPosition += new Vector3(0.0f, 0.0f, -1.0f);
        needJudgeDragDirection = false;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = null;
        CardDragDelegate.GetInstance().OnInsertDevelopCard(transform.gameObject);
    }

    public void SetAsRebirthCard()
    {
        // Public so other code can convert a card directly. Clearing _needDragOut makes
        // CallMouseDown ignore later presses on this card.
        _needDragOut = false;
        needJudgeDragDirection = false;
        transform.GetComponent<UIDragPanelContents>().draggablePanel = null;
    }

    #region 鼠标事件

    // 鼠标按下的时候，刷新当前主要显示的slide
    void OnPress(bool isPressed)
    {
        // NGUI sends OnPress with true on press and false on release.
        if (isPressed)
        {
            CallMouseDown();
        }
        else
        {
            CallMouseUp();
        }
    }

    void CallMouseDown()
    {
        // While a story guide exists, a card can be dragged only if it is on the Guide or Guide3D
        // layer and the current guide step allows dragging.
        StoryGuideDialogCtrl guideController = StoryGuideDialogCtrl.GetExistInstance();
        if (guideController != null)
        {
            if (!guideController.CurData.isDrag)
            {
                return;
            }
            if (gameObject.layer != LayerMask.NameToLayer("Guide3D") && gameObject.layer != LayerMask.NameToLayer("Guide"))
            {
                return;
            }
        }

        // Refreshes scene references and the tilt range before deciding whether a drag may start.
        initParameters();
        if (!_needDragOut)
        {
            return;
        }
        if (_slideCardsScript.HasPause)
        {
            return;
        }

        _slideCardsScript.DisableSpring();
        if (_meltSlideCardsScript != null)
        {
            _meltSlideCardsScript.DisableSpring();
        }
        if (_kuaFuChoosedCardsScript != null)
        {
            _kuaFuChoosedCardsScript.DisableSpring();
        }
        // A fresh handler is made for each press. Only the start and move events are subscribed;
        // the end of a drag is driven by CallMouseUp.
        _slideFingerEvent = new FingerEventForSlideCards();
        _slideFingerEvent.onFingerEventStartMovingCard += OnFingerEventStartMovingCard;
        _slideFingerEvent.onFingerEventMovingCard += OnFingerEventMovingCard;
        _slideFingerEvent.Register(needJudgeDragDirection);
    }

    void CallMouseUp()
    {
        // Nothing to finish when the press was rejected in CallMouseDown.
        if (_slideFingerEvent == null)
        {
            return;
        }
        // A press released without any movement ends here with no drop handling.
        if (_slideFingerEvent.IsMoving)
        {
            OnFingerEventEndMovingCard(_slideFingerEvent.LastMovingPosition);
        }
        // Unsubscribing before UnRegister keeps the discarded handler from calling back into this
        // card.
        _slideFingerEvent.onFingerEventStartMovingCard -= OnFingerEventStartMovingCard;
        _slideFingerEvent.onFingerEventMovingCard -= OnFingerEventMovingCard;
        _slideFingerEvent.UnRegister();
        _slideFingerEvent = null;
    }

    void OnFingerEventStartMovingCard(Vector2 fingerPos)
    {
        OnCardDragBegin();
        // Raises depth, records the start position for later returns and swaps, and pauses all
        // bars before the card leaves its slot.
        InitStartMovingParams();
        // The delegate hears that the card is leaving its develop slot, the melt bar or
        // KfChoosedSlidebar. The card's own name is checked first, then its parent's name.
        if (transform.name.Equals("develop_card"))
        {
            CardDragDelegate.GetInstance().OnRemoveDevelopCard(transform.gameObject);
        }
        else if (transform.parent.name.Equals("MeltSlideBar"))
        {
            CardDragDelegate.GetInstance().OnWillRemoveMeltCard(transform);
        }
        else if (transform.parent.name.Equals("KfChoosedSlidebar"))
        {
            CardDragDelegate.GetInstance().OnWillMoveKuaFuChoosedcard(transform);
        }
    }

    void OnFingerEventMovingCard(Vector2 screenFingerPos, Vector2 translate)
    {
        // The card keeps its current distance from the 3D camera: its screen z is reused when
        // turning the finger position back into world space, so it moves in a plane facing the
        // camera.
        Vector3 srcPosScreen = _camera3D.WorldToScreenPoint(transform.position);
        Vector3 smarkPosScreen = _camera3D.ScreenToWorldPoint(new Vector3(screenFingerPos.x,screenFingerPos.y,srcPosScreen.z));     
        transform.position = smarkPosScreen;
        // Tilt and y-scale follow the card's new height.
        SetMovingTransfrom();
    }

    void OnFingerEventEndMovingCard(Vector2 lastMovingPos)
    {
        // CollideDetect normally starts a glide or a return; the checks below concern only endless
        // cardCanZhan cards.
        CollideDetect(lastMovingPos);
        if (transform.name == "cardCanZhan")
        {
            GameObject gObj = ObjectManage.GetMarkObject("EndLess_CardSlots");
            if (gObj == null)
            {
                Debug.LogError("err! 无尽拖拽卡牌获取的卡槽控制为空");
                this.AutoRestoreCardToStartPos();
                return;
            }
            EndLessSetCardCanZhanList endlessCardSlotScript = gObj.GetComponent<EndLessSetCardCanZhanList>();
            // When the slot list is not already in change state and a slot is pressed, the list is
            // switched into change state.
            if (endlessCardSlotScript.IsInChangeCardState == false)
            {
                if (endlessCardSlotScript.pressSlot != null)
                {
                    endlessCardSlotScript.setChangeState();
                }
            }

        }

    }

    #endregion

    #region 滑动卡牌运动

    void InitStartMovingParams()
    {
        if (gameObject == null)
        {
            Debug.LogError("gameobject have been destroyed!");
            return;
        }

        // The public Move methods also call this method without any press, so the start position
        // and paused bars are set up there too.
        UpDepth();
        _changeTag.originPosStartMove = transform.position;    // 记录开始拖动的时候的起始位置
        _slideCardsScript.PauseSlideCards();
        if (_meltSlideCardsScript != null)
        {
            _meltSlideCardsScript.PauseSlideCards();
        }
        if (_kuaFuChoosedCardsScript != null)
        {
            _kuaFuChoosedCardsScript.PauseSlideCards();
        }
        // Pushes the card by the bar's movingOffsetZ along local z while it is carried.
        transform.localPosition += new Vector3(0.0f, 0.0f, _slideCardsScript.movingOffsetZ);
    }

    void CollideDetect(Vector2 screenPos)
    {
        // The ray is cast from the release point. Only colliders on the DragCardCollider layer
        // count, at any distance.
        Ray ray = _camera3D.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0.0f));
        RaycastHit hit;
        int layer = 1 << LayerMask.NameToLayer("DragCardCollider");
        if (Physics.Raycast(ray, out hit, float.MaxValue, layer))
        {
            // The shared hook runs before, and independently of, the dispatch by name below.
            if (onCollideSuccess != null)
            {
                onCollideSuccess(hit.transform.gameObject);
            }
            // Dispatches on the hit collider's name. A hit whose name matches none of these gets
            // only the hook call and no move.
            if (hit.transform.name.Equals("group_collider"))
            {
                CollideGroupAreaSuccess(hit.transform);
            }
            else if (hit.transform.name.Equals("MeltSlideContaner"))
            {
                CollideMeltAreaSuccess();
            }
            else if (hit.transform.name.Equals("develop_collider"))
            {
                CollideDevelopAreaSuccess(hit.transform.gameObject);
            }
            else if (hit.transform.name.Equals("rebirth_collider"))
            {
                CollideRebirthAreaSuccess(hit.transform.gameObject);
            }
            else if (hit.transform.name.Equals("slotCollider"))
            {
                CollideslotAreaSuccess(hit.transform);
            }
            else if (hit.transform.name.Equals("shiliGroup_collider"))
            {
                CollideShiLiGroupAreaSuccess(hit.transform);
            }
            else if (hit.transform.name.Equals("shiliSuFrients_colloder"))
            {
                CollideShiLiSupportFriendsAreaSuccess(hit.transform);
            }
            else if (hit.transform.name.Equals("KFChoosedCardsbarContaner"))
            {
                this.CollideKFChoosedCardAreaSuccess();
            }
            else if (hit.transform.name.Equals("kuafuGroup_collider"))
            {
                CollideKuaFuGroupAreaSuccess(hit.transform);
            }
        }
        else
        {
            // Dropped on no target, so the outcome depends on where the card came from. Slotted
            // and side-bar cards go to the main slide bar, endless cardCanZhan cards go through
            // the endless removal, and all other cards slide back to where the drag began.
            if (transform.name.Equals("group_card"))
            {
                AutoMoveToSlideArea(_slideCardsBar);
            }
            else if (transform.name.Equals("cardCanZhan"))
            {
                LoadCard cardScript = transform.GetComponent<LoadCard>();
                CardModel cardModel = new CardModel();
                cardModel = cardScript.cm;
                if (cardModel == null)
                {
                    Debug.LogError("err!拖拽的卡牌识别不到卡");
                    this.AutoRestoreCardToStartPos();
                    return;
                }
                endLessDragCardFromCanZhanToGroup(cardModel, transform.parent.gameObject);
            }
            else if (transform.parent.name.Equals("MeltSlideBar"))
            {
                // The melt bar animates the card's removal, then the card glides into the main
                // bar.
                _meltSlideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
                AutoMoveToSlideArea(_slideCardsBar);
            }
            else if (transform.parent.name.Equals("KfChoosedSlidebar"))
            {
                _kuaFuChoosedCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
                AutoMoveToSlideArea(_slideCardsBar);
            }
            else if (transform.name.Equals("develop_card"))
            {
                AutoMoveToSlideArea(_slideCardsBar);
            }
            else if (transform.name.Equals("shiliGroup_card"))
            {
                Debug.LogError("从势力阵容卡组拖下来");
                AutoMoveToSlideArea(_slideCardsBar);
            }
            else if (transform.name.Equals("shiliSupportFriends_card"))
            {
                AutoMoveToSlideArea(_slideCardsBar);
            }
            else if (transform.name.Equals("kuafuGroup_card"))
            {
                Debug.LogError("从跨服阵容卡组拖下来");
                AutoMoveToSlideArea(_slideCardsBar);
            }
            else
            {
                AutoRestoreCardToStartPos();
            }
        }
    }

    private void endLessDragCardFromCanZhanToGroup(CardModel cm, GameObject slot)
    {
        // An isFirst value of false blocks endless edits and shows a short notice. This check, and
        // every one after it, sends the card back on failure.
        if (EndLessSetCardPanelCtrl.isFirst == false)
        {
            AlertManager.ShowMini(Strings._(Strings.TipEndlessNotFinish, true));
            AutoRestoreCardToStartPos();
            return;
        }
        GameObject gObj = ObjectManage.GetMarkObject("EndLess_CardSlots");
        if (gObj == null)
        {
            Debug.LogError("err! 无尽拖拽卡牌获取的卡槽控制为空");
            this.AutoRestoreCardToStartPos();
            return;
        }
        EndLessSetCardCanZhanList endlessCardSlotScript = gObj.GetComponent<EndLessSetCardCanZhanList>();
        if (endlessCardSlotScript == null)
        {
            Debug.LogError("err! 无尽拖拽卡牌获取的卡槽出战列表控制为空");
            this.AutoRestoreCardToStartPos();
            return;
        }
        // No removal happens while the slot list is in change state.
        if (endlessCardSlotScript.IsInChangeCardState)
        {
            this.AutoRestoreCardToStartPos();
            return;
        }


        // The slot list takes the card out of its slot, then this card glides into the main slide
        // bar.
        endlessCardSlotScript.moveAndDeleteWhenDragToGroup(cm, slot);

        this.AutoMoveToSlideArea(_slideCardsBar);
    }
    private void CollideslotAreaSuccess(Transform collider)
    {
        // A drop on an endless slot. Only cards not yet named cardCanZhan are accepted, and they
        // must pass the change state, lock, isFirst and CanDragToGroup checks; any failure sends
        // the card back.
        CardModel card = this.gameObject.GetComponent<LoadCard>().cm;
        GameObject gObj = ObjectManage.GetMarkObject("EndLess_CardSlots");

        if (gObj == null)
        {
            Debug.LogError("err! 无尽拖拽卡牌获取的卡槽控制为空");
            this.AutoRestoreCardToStartPos();
            return;
        }
        EndLessSetCardCanZhanList endlessCardSlotScript = gObj.GetComponent<EndLessSetCardCanZhanList>();
        if (endlessCardSlotScript == null)
        {
            Debug.LogError("err! 无尽拖拽卡牌获取的卡槽出战列表控制为空");
            this.AutoRestoreCardToStartPos();
            return;
        }

        Transform targetChild = collider.parent.FindChild("cardCanZhan");

        if (this.transform.name != "cardCanZhan")
        {
            if (endlessCardSlotScript.IsInChangeCardState)
            {
                this.AutoRestoreCardToStartPos();
                return;
            }
            endLessSetCardSlotCtrl endlessSlotScrip = collider.parent.GetComponent<endLessSetCardSlotCtrl>();
            if (endlessSlotScrip == null)
            {
                Debug.LogError("err!碰到的卡槽没有卡槽控制脚本");
                this.AutoRestoreCardToStartPos();
                return;
            }
            if (endlessSlotScrip.IsLocked == true)
            {
                this.AutoRestoreCardToStartPos();
                return;
            }

            if (EndLessSetCardPanelCtrl.isFirst == false)
            {
                AlertManager.ShowMini(Strings._(Strings.TipEndlessNotFinish, true));
                AutoRestoreCardToStartPos();
                return;
            }
            if (endlessCardSlotScript.CanDragToGroup(card) == false)
            {
                AutoRestoreCardToStartPos();
                return;
            }
            // With no empty slot, the list either reports itself full or pages to the end and the
            // drop is retried. With an empty slot, the card goes there only if GoToEndPage returns
            // false; otherwise the drop is retried on the new page.
            GameObject nullSlot = endlessCardSlotScript.FindNullSlotNearest();

            if (nullSlot == null)
            {
                if (endlessCardSlotScript.CheckTheSlotIsFull())
                {
                    AlertManager.ShowMini(Strings._(Strings.SlotIsFull, true));
                    AutoRestoreCardToStartPos();
                    return;
                }
                endlessCardSlotScript.GoToEndPage();
                this.CollideslotAreaSuccess(collider);

            }
            else
            {
                bool bSuccess = endlessCardSlotScript.GoToEndPage();
                if (bSuccess)
                {
                    this.CollideslotAreaSuccess(collider);
                }
                else
                {
                    _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);

                    // Glides into the empty slot under the name cardCanZhan and becomes that
                    // slot's child when the glide ends.
                    AutoMoveToTarget(nullSlot.transform.position, CardTypeForDrag.EndLessSetCard, "cardCanZhan",
                    nullSlot.transform);
                }

            }
        }
        else
        {
            this.AutoRestoreCardToStartPos();
            return;
        }

    }

    /// <summary>
    /// 碰撞势力阵图的区域
    /// </summary>
    /// <param name="groupCollider"></param>
    void CollideShiLiGroupAreaSuccess(Transform groupCollider)
    {
        // _yDistanceMax is reset from this slot's height, so tilt and scale finish relative to the
        // slot the card is flying to.
        Transform colliderParent = groupCollider.parent;
        _yDistanceMax = (colliderParent.position.y - _slideCardsBar.transform.position.y) * _slideCardsScript.yScaleDistance;
        Transform targetChild = groupCollider.parent.FindChild("shiliGroup_card");
        GameObject groupCardObj = groupCollider.parent.gameObject;
        CardModel card = this.gameObject.GetComponent<LoadCard>().cm;

        // Checks run in this order: slot lock, the card serving as fujiang for another card in the
        // edit group, duplicate card, same-name zhujiang, and expired yuanjun. Any failure sends
        // the card back, and every check except the lock shows a notice, with # replaced by the
        // conflicting card's name where one is given.
        var _slotScript = groupCardObj.GetComponent<CardGroupAndShiLiZJSlotCtrl>();
        if (_slotScript != null)
        {
            if (_slotScript.isSlotLocked(true))
            {
                this.AutoRestoreCardToStartPos();
                return;
            }
        }

        CardGroupModel _tempShiliCardGroup = CardHelper.GetEditGroup(GroupModelType.ShiLi);
        CardModel cardX = _tempShiliCardGroup.fujiangForOtherCard(card);
        if (cardX != null)
        {
            AlertManager.ShowMini(Strings._(Strings.IsFujiangForOtherCard, true).Replace("#", cardX.name));
            AutoRestoreCardToStartPos();
            return;
        }
        //1.是否有重复卡牌
        GameObject shiliGroupCard = ObjectManage.GetMarkObject("ShiliCardGroup");
        // The duplicate and same-name checks run only when the ShiliCardGroup marker exists.
        if (shiliGroupCard != null)
        {
            ShiLiLoadCardGroupCtrl shiliGroupLoadCardCtrl = shiliGroupCard.GetComponent<ShiLiLoadCardGroupCtrl>();
            if (shiliGroupLoadCardCtrl.hasSameCard(card, groupCardObj))
            {
                AlertManager.ShowMini(Strings._(Strings.CannotInsertSameCard, true));
                AutoRestoreCardToStartPos();
                return;
            }

            CardModel cardy = _tempShiliCardGroup.GetZhujiangForSameCard(card);
            if (cardy != null)
            {
                AlertManager.ShowMini(Strings._(Strings.SameNameFujiangForOtherCard, true).Replace("#", cardy.name));
                AutoRestoreCardToStartPos();
                return;
            }
        }

        //是否过期
        if (ShiLiCardSystem.inst.isYuanjunToMeExpired(card.pcId))
        {
            AlertManager.ShowMini(Strings._(Strings.SlideCardTip2, true));
            AutoRestoreCardToStartPos();
            return;
        }


        // Three outcomes. An empty slot takes the card, which is removed from the slide bar unless
        // it already was a slotted card of this kind; dropping a card on its own slot just returns
        // it; an occupied slot swaps, sending the occupant to the dragged card's start.
        if (targetChild == null)
        {
            if (!transform.name.Equals("shiliGroup_card"))
            {
                _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
            }
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.ShiLiGroupCard, "shiliGroup_card",
                    groupCollider.parent);
        }
        else if (targetChild.gameObject == transform.gameObject)
        {
            AutoRestoreCardToStartPos();
        }
        else
        {
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.ShiLiGroupCard, "shiliGroup_card",
                groupCollider.parent);
            // AutoMoveToTarget leaves originPosStartMove unchanged, so the occupant can still be
            // sent to where this drag began.
            AutoChangeWithGroupCard(groupCollider, "shiliGroup_card", CardTypeForDrag.ShiLiGroupCard);
        }
    }

    /// <summary>
    /// 势力阵图援兵槽
    /// </summary>
    /// <param name="groupCollider"></param>
    void CollideShiLiSupportFriendsAreaSuccess(Transform groupCollider)
    {
        // Same flow as the group slot, under its own name. The checks are the slot lock,
        // isSlotCanUse, and a still-running yuanjun entry for the card.
        Transform colliderParent = groupCollider.parent;
        _yDistanceMax = (colliderParent.position.y - _slideCardsBar.transform.position.y) * _slideCardsScript.yScaleDistance;
        Transform targetChild = groupCollider.parent.FindChild("shiliSupportFriends_card");
        CardModel card = this.gameObject.GetComponent<LoadCard>().cm;
        GameObject groupCardObj = groupCollider.parent.gameObject;

        var rightScript = groupCardObj.GetComponent<CardGroupAndShiLiZJSlotCtrl>();
        if (rightScript != null)
        {
            if (rightScript.isSlotLocked(true))
            {
                this.AutoRestoreCardToStartPos();
                return;
            }
            else
            {
                if (!rightScript.isSlotCanUse)
                {
                    this.AutoRestoreCardToStartPos();
                    return;
                }
            }
        }

        Dictionary<int, YuanJunData> yuanjunDic = ShiLiCardSystem.inst.GetYuanJunOtherDic;
        if (yuanjunDic != null)
        {
            if (yuanjunDic.ContainsKey(card.pcId))
            {
                // An entry blocks the card only while its end time lies ahead; a remaining time of
                // 0 lets the card in.
                int remainTime = TimeSystem.GetInstance().RemainTime(yuanjunDic[card.pcId].endTime);
                if (remainTime > 0)
                {
                    AlertManager.ShowMini(Strings._(Strings.SlideCardTip1, true));
                    AutoRestoreCardToStartPos();
                    return;
                }
            }
        }
        if (targetChild == null)
        {
            if (!transform.name.Equals("shiliSupportFriends_card"))
            {
                _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
            }
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.ShiLiSupportFriendsCard, "shiliSupportFriends_card",
                    groupCollider.parent);
        }
        else if (targetChild.gameObject == transform.gameObject)
        {
            AutoRestoreCardToStartPos();
        }
        else
        {
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.ShiLiSupportFriendsCard, "shiliSupportFriends_card",
                groupCollider.parent);
            AutoChangeWithGroupCard(groupCollider, "shiliSupportFriends_card", CardTypeForDrag.ShiLiSupportFriendsCard);
        }
    }

    void CollideGroupAreaSuccess(Transform groupCollider)
    {
        // Main card group slot. All checks depend on the CardGroup marker and are skipped entirely
        // when it is absent.
        Transform colliderParent = groupCollider.parent;
        _yDistanceMax = (colliderParent.position.y - _slideCardsBar.transform.position.y) * _slideCardsScript.yScaleDistance;
        Transform targetChild = groupCollider.parent.FindChild("group_card");
        //1.是否有重复卡牌
        GameObject groupCard = ObjectManage.GetMarkObject("CardGroup");
        if (groupCard != null)
        {
            LoadCardGroup cardGroup = groupCard.GetComponent<LoadCardGroup>();
            GameObject groupCardObj = groupCollider.parent.gameObject;
            CardModel card = this.gameObject.GetComponent<LoadCard>().cm;
            CardGroupModel temCurrentGroup = CardSystem.GetInstance().CurrentCardList;
            if (cardGroup.isLocked(groupCardObj, true))
            {
                AutoRestoreCardToStartPos();
                return;
            }
            if (cardGroup.hasSameCard(card, groupCardObj))
            {
                AlertManager.ShowMini(Strings._(Strings.CannotInsertSameCard, true));
                AutoRestoreCardToStartPos();
                return;
            }
            CardModel cardX = temCurrentGroup.fujiangForOtherCard(card);
            if (cardX != null)
            {
                AlertManager.ShowMini(Strings._(Strings.IsFujiangForOtherCard, true).Replace("#", cardX.name));
                AutoRestoreCardToStartPos();
                return;
            }

            CardModel cardy = CardSystem.GetInstance().CurrentCardList.GetZhujiangForSameCard(card);//使用 currentlist取的中间转换的卡组，且只会替换编辑部分
            if (cardy != null)
            {
                AlertManager.ShowMini(Strings._(Strings.SameNameFujiangForOtherCard, true).Replace("#", cardy.name));
                AutoRestoreCardToStartPos();
                return;
            }
        }

        if (targetChild == null)
        {
            if (!transform.name.Equals("group_card"))
            {
                _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
            }
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.GroupCard, "group_card",
                    groupCollider.parent);
        }
        else if (targetChild.gameObject == transform.gameObject)
        {
            AutoRestoreCardToStartPos();
        }
        else
        {
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.GroupCard, "group_card",
                groupCollider.parent);
            AutoChangeWithGroupCard(groupCollider, "group_card", CardTypeForDrag.GroupCard);
        }
    }

    void CollideMeltAreaSuccess()
    {
        // From the main bar, the card joins the melt bar. A melt bar card dropped on its own area
        // glides back to its start, keeping its name and parent, while cards with any other parent
        // get no move here.
        if (transform.parent.name.Equals("CardsSlideBar"))
        {
            MoveToMeltSlideBar();
        }
        else if (transform.parent.name.Equals("MeltSlideBar"))
        {
            AutoMoveToTarget(_changeTag.originPosStartMove, CardTypeForDrag.MeltCard, string.Empty, null);
        }
    }

    void CollideKuaFuGroupAreaSuccess(Transform groupCollider)
    {
        Transform colliderParent = groupCollider.parent;
        _yDistanceMax = (colliderParent.position.y - _slideCardsBar.transform.position.y) * _slideCardsScript.yScaleDistance;
        Transform targetChild = groupCollider.parent.FindChild("kuafuGroup_card");
        //1.是否有重复卡牌
        GameObject groupCardObj = groupCollider.parent.gameObject;
        CardModel card = this.gameObject.GetComponent<LoadCard>().cm;

        // Checks the slot lock first. With the KuaFuCardGroup marker present, it then checks
        // fujiang, duplicate, zhujiang and use by another member; a non-empty result names that
        // member and replaces # in the notice.
        var rightScript = groupCardObj.GetComponent<CardGroupAndShiLiZJSlotCtrl>();
        if (rightScript != null)
        {
            if (rightScript.isSlotLocked(true))
            {
                this.AutoRestoreCardToStartPos();
                return;
            }
        }

        GameObject groupCard = ObjectManage.GetMarkObject("KuaFuCardGroup");
        if (groupCard != null)
        {
            KuaFuLoadCardGroupCtrl cardGroup = groupCard.GetComponent<KuaFuLoadCardGroupCtrl>();
            var tempGroup = CardHelper.GetEditGroup(GroupModelType.KuaFu);
            CardModel cardX = tempGroup.fujiangForOtherCard(card);
            if (cardX != null)
            {
                AlertManager.ShowMini(Strings._(Strings.IsFujiangForOtherCard, true).Replace("#", cardX.name));
                AutoRestoreCardToStartPos();
                return;
            }
            if (cardGroup.hasSameCard(card, groupCardObj))
            {
                AlertManager.ShowMini(Strings._(Strings.CannotInsertSameCard, true));
                AutoRestoreCardToStartPos();
                return;
            }

            CardModel cardy = tempGroup.GetZhujiangForSameCard(card);
            if (cardy != null)
            {
                AlertManager.ShowMini(Strings._(Strings.SameNameFujiangForOtherCard, true).Replace("#", cardy.name));
                AutoRestoreCardToStartPos();
                return;
            }

            //是否被其他组员在使用
            var result = KuaFuCardSystem.inst.IsCardInOtherGroupZhuJiang(card);
            if (!string.IsNullOrEmpty(result))
            {
                AlertManager.ShowMini(Strings._(Strings.KuaFuCardhasbeenUsed, true).Replace("#", result));
                AutoRestoreCardToStartPos();
                return;
            }
        }

        if (targetChild == null)
        {
            if (!transform.name.Equals("kuafuGroup_card"))
            {
                _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
            }
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.KuaFuGroupCard, "kuafuGroup_card",
                    groupCollider.parent);
        }
        else if (targetChild.gameObject == transform.gameObject)
        {
            AutoRestoreCardToStartPos();
        }
        else
        {
            AutoMoveToTarget(colliderParent.position, CardTypeForDrag.KuaFuGroupCard, "kuafuGroup_card",
                groupCollider.parent);
            AutoChangeWithGroupCard(groupCollider, "kuafuGroup_card", CardTypeForDrag.KuaFuGroupCard);
        }
    }

    void CollideKFChoosedCardAreaSuccess()
    {
        // Needs the KuaFu_SelectCards(Clone) marker. A full area, or a card that cannot be chosen,
        // sends the card back with a notice carrying the card name in NGUI colour markup.
        var gobj = ObjectManage.GetMarkObject("KuaFu_SelectCards(Clone)");
        var kf_selectCardCtrl = gobj.GetComponent<KuaFu_SelectCardsCtrl>();
        CardModel card = this.gameObject.GetComponent<LoadCard>().cm;
        if (kf_selectCardCtrl.IsChoosedAreaFull(card))
        {
            AlertManager.ShowMini(Strings._(Strings.KuaFuCCHasCardIsFull, true));
            this.OnClickCancelChooseKFCard();
            return;
        }
        //是否被其他组员在使用
        var isCanBeChoosed = kf_selectCardCtrl.IsCardCanBeChoosed(card);
        if (!isCanBeChoosed)
        {
            AlertManager.ShowMini(Strings._(Strings.KuaFuCCHasCardInAreaTip, true).Replace("#", "[ADFF94]" + card.name + "[-]"));
            this.OnClickCancelChooseKFCard();
            return;
        }

        this.OnColliderKFCAreaSuccess();


    }
    private void OnClickCancelChooseKFCard()
    {
        this.AutoRestoreCardToStartPos();
    }

    void OnColliderKFCAreaSuccess()
    {
        // Main bar cards move into KfChoosedSlidebar; cards already there return to their start.
        // Cards under any other parent get no move.
        if (transform.parent.name.Equals("CardsSlideBar"))
        {
            MoveToKFChoosedCardSlideBar();
        }
        else if (transform.parent.name.Equals("KfChoosedSlidebar"))
        {
            AutoMoveToTarget(_changeTag.originPosStartMove, CardTypeForDrag.KuaFuChoosedCard, string.Empty, null);
        }
    }

    public void MoveToMeltSlideBar()
    {
        // Moves a card without a drag. It runs the press and drag-start setup itself so the start
        // position, depth and paused bars are in place, then removes the card from the main bar
        // and glides it into the melt bar.
        initParameters();
        InitStartMovingParams();
        _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
        AutoMoveToSlideArea(_meltSlideBar);
    }

    public void MoveToKFChoosedCardSlideBar()
    {
        // Same as MoveToMeltSlideBar, with KfChoosedSlidebar as the destination.
        initParameters();
        InitStartMovingParams();
        _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
        AutoMoveToSlideArea(_kuafuChoosedSlideBar);
    }

    public void MoveToRebirthBar()
    {
        initParameters();
        InitStartMovingParams();
        // Programmatic drop on the rebirth area, found by its marker name.
        GameObject gObj = ObjectManage.GetMarkObject("rebirth_collider");
        CollideRebirthAreaSuccess(gObj);
    }

    public void MoveSlideCardAsDevelopCard()
    {
        initParameters();
        InitStartMovingParams();
        // Programmatic drop on the develop area, found by its marker name.
        GameObject gObj = ObjectManage.GetMarkObject("develop_collider");
        CollideDevelopAreaSuccess(gObj);
    }

    void CollideDevelopAreaSuccess(GameObject colliderObject)
    {
        if (colliderObject == null)
        {
            Debug.LogError("null collider");
        }
        // The target position is the bgDevelopCard marker beside the collider. An empty slot takes
        // the card, the current develop card returns into place, and a main bar card swaps with
        // the occupant; any other card dropped on an occupied slot gets no move here.
        Transform bgDevelopPosFlag = colliderObject.transform.parent.FindChild("bgDevelopCard");
        Vector3 targetPos = bgDevelopPosFlag.position;
        Transform targetChild = colliderObject.transform.parent.FindChild("develop_card");
        if (targetChild == null)
        {
            AutoMoveToTarget(targetPos, CardTypeForDrag.DevelopCard, "develop_card",
                colliderObject.transform.parent);
            if (!transform.name.Equals("develop_card"))
            {
                _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
            }
        }
        else if (transform.name.Equals("develop_card"))
        {
            AutoMoveToTarget(targetPos, CardTypeForDrag.DevelopCard, "develop_card",
                colliderObject.transform.parent);
        }
        else if (transform.parent == _slideCardsBar.transform)
        {
            AutoMoveToTarget(targetPos, CardTypeForDrag.DevelopCard, "develop_card",
                colliderObject.transform.parent);
            AutoChangeWithDevelopCard(colliderObject);
        }
    }

    void CollideRebirthAreaSuccess(GameObject colliderObject)
    {
        if (colliderObject == null)
        {
            Debug.LogError("null collider");
        }
        // There are two material positions. The first card fills rebirth_card1 and is checked, a
        // second card fills rebirth_card2 without checks, and any other state sends the card back.
        Transform bgRebirthPosFlag1 = colliderObject.transform.parent.FindChild("bgRebirthCard1");
        Transform bgRebirthPosFlag2 = colliderObject.transform.parent.FindChild("bgRebirthCard2");
        Transform targetChild1 = colliderObject.transform.parent.FindChild("rebirth_card1");
        Transform targetChild2 = colliderObject.transform.parent.FindChild("rebirth_card2");
        Transform targetChild3 = colliderObject.transform.parent.FindChild("rebirth_card3");
        Transform targetTransform = null;
        string tempName = string.Empty;

        // A card is treated as the first one only when both rebirth_card1 and rebirth_card3 are
        // absent.
        if (targetChild1 == null && targetChild3 == null)  // 一、插入为第一个进化卡
        {
            CardModel cardinfo = base.GetComponent<LoadCard>().cm;
            if (cardinfo.rebirthTimes >= Common.GetMaxRebirthTimes())
            {
                AlertManager.ShowMini(Strings._(Strings.HasRebirthToMax, true));
                AutoRestoreCardToStartPos();
                return;
            }

            //n阶进化，要求大于n级；若是第1阶进化，要求自身30级
            int lv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("rebirth" + (cardinfo.rebirthTimes + 1) + "_lv_limit"));
            if (cardinfo.develop_level < lv)
            {
                AlertManager.ShowMini(Strings._(Strings.RebirthNeedLv, true).Replace("#", lv.ToString()).Replace("$", (cardinfo.rebirthTimes + 1).ToString()));
                AutoRestoreCardToStartPos();
                return;
            }

            //查找同卡列表，数量必须【大于0】，进化要求：同名卡要存在
            List<CardModel> cards = CardSystem.GetInstance().GetHomonymCards(cardinfo, true);
            if (cards.Count == 0)
            {
                AlertManager.ShowMini(Strings._(Strings.CannotRebirthBecaseNoMaterial, true));
                AutoRestoreCardToStartPos();
                return;
            }

            targetTransform = bgRebirthPosFlag1;
            tempName = "rebirth_card1";
        }
        else if (targetChild1 != null && targetChild2 == null)// 二、插入为第二个进化卡
        {
            targetTransform = bgRebirthPosFlag2;
            tempName = "rebirth_card2";
        }
        else
        {
            AutoRestoreCardToStartPos();
            return;
        }

        Vector3 targetPos = targetTransform.position;
        // The card starts gliding while the main bar animates its removal. Its new name tells
        // later drops which rebirth position is taken.
        AutoMoveToTarget(targetPos, CardTypeForDrag.RebirthCard, tempName, colliderObject.transform.parent);
        _slideCardsScript.SetRemoveCardAnimCtrl(transform.gameObject);
    }

    /// <summary>
    /// 自动切换到指定的卡组卡牌
    /// </summary>
    /// <param name="groupCollider">卡组collidor碰撞体</param>
    /// <param name="cardPrefabName">卡牌预制体的名字</param>
    /// <param name="dragType">拖到的目标类型</param>
    void AutoChangeWithGroupCard(Transform groupCollider, string cardPrefabName, CardTypeForDrag dragType)
    {
        // The occupant's destination depends on where the dragged card came from. From another
        // slot of the same kind, it takes that slot's parent and name; otherwise it becomes a
        // slide card under the dragged card's name, and ChangeCard swaps the two in the bar.
        Transform targetGroupTs = groupCollider.transform.parent.FindChild(cardPrefabName);
        CardTypeForDrag tempType = CardTypeForDrag.NoChange;
        string tempName = null;
        Transform tempParent = null;
        if (transform.name.Equals(cardPrefabName))
        {
            // Read now, before StopAutoMoveCard reparents this card at the end of its glide, so it
            // still refers to the old slot.
            tempParent = transform.parent;
            tempType = dragType;
            tempName = cardPrefabName;
        }
        else
        {
            tempParent = _slideCardsBar.transform;
            tempType = CardTypeForDrag.SlideCard;
            // gameObject.name is still the slide name from before the move, such as card0003,
            // because renaming happens only when the glide ends.
            tempName = gameObject.name;

            CardModel scardModel = this.GetComponent<LoadCard>().cm;
            CardModel tcardModel = targetGroupTs.GetComponent<LoadCard>().cm;
            _slideCardsScript.ChangeCard(transform, targetGroupTs);
        }
        // The occupant must carry its own CardDragBehaviour. It refreshes its scene references,
        // then glides and converts independently of this card.
        CardDragBehaviour targetDragBehaviour = targetGroupTs.GetComponent<CardDragBehaviour>();
        targetDragBehaviour.initParameters();
        targetDragBehaviour.AutoMoveToTarget(_changeTag.originPosStartMove, tempType, tempName, tempParent);
    }

    void AutoChangeWithDevelopCard(GameObject developCollider)
    {
        // Develop swap: after ChangeCard swaps the two in the bar, the occupant always returns to
        // the main slide bar under the dragged card's name.
        var developCard = developCollider.transform.parent.FindChild("develop_card").gameObject;
        var scardModel = this.GetComponent<LoadCard>().cm;
        var tcardModel = developCard.GetComponent<LoadCard>().cm;
        _slideCardsScript.ChangeCard(transform, developCard.transform);
        CardDragBehaviour targetDragBehaviour = developCard.GetComponent<CardDragBehaviour>();
        targetDragBehaviour.initParameters();
        targetDragBehaviour.AutoMoveToTarget(_changeTag.originPosStartMove, CardTypeForDrag.SlideCard, gameObject.name,
            _slideCardsBar.transform);
    }

    void AutoMoveToSlideArea(GameObject slideBar)
    {
        // The card takes the place and next name after the nearest active child of the chosen bar;
        // a bar matching none of the three leaves the type NoChange and the parent null.
        CardTypeForDrag type = CardTypeForDrag.NoChange;
        Transform parent = null;
        if (slideBar == _slideCardsBar)
        {
            type = CardTypeForDrag.SlideCard;
            parent = _slideCardsBar.transform;
        }
        else if (slideBar == _meltSlideBar)
        {
            type = CardTypeForDrag.MeltCard;
            parent = _meltSlideBar.transform;
        }
        else if (slideBar == _kuafuChoosedSlideBar)
        {
            type = CardTypeForDrag.KuaFuChoosedCard;
            parent = _kuafuChoosedSlideBar.transform;
        }

        // The nearest active child is chosen by world distance. Child names must be card followed
        // by a number, since Substring(4) parses what follows the first four characters.
        SlideCards card = slideBar.GetComponent<SlideCards>();
        Transform chosen = null;
        float closestDistance = float.MaxValue;
        for (int i = 0; i < slideBar.transform.GetChildCount(); i++)
        {
            Transform tran = slideBar.transform.GetChild(i);
            if (tran == null)
            {
                continue;
            }
            if (!tran.gameObject.activeSelf)
            {
                continue;
            }
            float distance = Vector3.Distance(transform.position, tran.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                chosen = tran;
            }
        }

        if (chosen != null)
        {
            // Example: a nearest child named card0003 gives num 3 and the new name card0004.
            int num = int.Parse(chosen.name.Substring(4));
            // In a bar with at most four children, when the nearest child is the last index, the
            // target is one UIGrid cell to its right, using the main bar's cell width in the
            // child's local space, and the add animation gets false. Otherwise the card takes the
            // child's position and the animation gets true.
            if (slideBar.transform.childCount <= 4 &&
                int.Parse(chosen.name.Substring(4)) == slideBar.transform.childCount - 1)
            { // 会出现末尾拖拽过来时左右摆动的判定问题

                Vector3 newPos = chosen.TransformPoint(new Vector3(
                    _slideCardsBar.GetComponent<UIGrid>().cellWidth, 0f, 0f));
                AutoMoveToTarget(newPos, type, "card" + (num + 1).ToString("#0000"), parent);
                card.SetAddCardAnimCtrl(this.gameObject, chosen.gameObject, false);
            }
            else
            {
                AutoMoveToTarget(chosen.position, type, "card" + (num + 1).ToString("#0000"),
                    parent);
                card.SetAddCardAnimCtrl(this.gameObject, chosen.gameObject, true);
            }
        }
        else
        {
            // When the bar is empty or all its children are inactive, the card goes to the bar's
            // own position as card0000.
            AutoMoveToTarget(slideBar.transform.position, type, "card0000", parent);
            card.SetAddCardAnimCtrl(this.gameObject, null, true);
        }
    }

    /// <summary>
    /// 开始自动滑行的函数
    /// </summary>
    /// <param name="targetPos">组卡区域内的slide区域的目的位置</param>
    /// <param name="typeChangeTo">拖动结束后希望转变成的类型</param>
    /// <param name="nameChangeTo">拖动结束后希望转变的名字</param>
    void AutoMoveToTarget(Vector3 targetPos, CardTypeForDrag typeChangeTo, string nameChangeTo,
        Transform parentToSet)
    {
        // Only arms the move: Update performs it, and StopAutoMoveCard applies name, parent and
        // type at the end. originPosStartMove is left untouched so swaps can still use it.
        _changeTag.isUpdate = true;
        _changeTag.typeChangeTo = typeChangeTo;
        _changeTag.nameChangeTo = nameChangeTo;
        _changeTag.parentToSet = parentToSet;
        _changeTag.originPosAutoMove = transform.position;
        _changeTag.targetPos = targetPos;
        UpDepth();
    }

    void AutoRestoreCardToStartPos()
    {
        // Returns to the drag start with NoChange, so StopAutoMoveCard keeps the name and parent
        // and runs no conversion; the depth raised at drag start is still restored.
        _changeTag.isUpdate = true;
        _changeTag.typeChangeTo = CardTypeForDrag.NoChange;
        _changeTag.originPosAutoMove = transform.position;
        _changeTag.targetPos = _changeTag.originPosStartMove;
    }

    void SetMovingTransfrom()
    {
        // tempDistance is how far the card sits below the top of the range, clamped to
        // 0.._yDistanceMax. At the bar's height the card is tilted by _rotationMaxX and squashed
        // to _yScaleMin; at or above the top it is upright with y-scale 1. Example: bar at y 0,
        // range 1.2, card at 0.6 and _yScaleMin 0.8 give half the tilt and a y-scale of 0.9.
        float tempDistance = _slideCardsBar.transform.position.y + _yDistanceMax - transform.position.y;
        tempDistance = tempDistance >= _yDistanceMax ? _yDistanceMax : tempDistance;
        tempDistance = tempDistance <= 0 ? 0.0f : tempDistance;
        float tempDistance2 = _yDistanceMax - tempDistance;
        float rotation = tempDistance / _yDistanceMax * _rotationMaxX;
        transform.localRotation = Quaternion.Euler(rotation, 0, 0);
        float yScale = _yScaleMin + (1 - tempDistance / _yDistanceMax) * (1 - _yScaleMin);
        transform.localScale = new Vector3(transform.localScale.x, yScale, transform.localScale.z);
    }
    #endregion
}
