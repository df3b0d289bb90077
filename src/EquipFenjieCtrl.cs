/*
 * Runs an equipment melting screen: a bottom strip lists equipment that can be melted, a top strip
 * lists the chosen pieces, and a center grid totals the resources that melting the choice would
 * give. Show instantiates the prefab and calls init, which builds a pool of views for each strip
 * and then opens the filter control; the filtered list comes back through OnFilterResult. While a
 * strip scrolls, Update moves one pooled view from one end to the other and shifts a start index
 * into the data list, so a long list needs no more than the pool's views. Clicking a bottom item
 * moves its equipment into the chosen list, clicking a top item moves it back, and each move
 * updates the running award totals; confirming sends the chosen ids to the server and clears the
 * choice when the reply arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipFenjieCtrl : MonoBehaviour
{
    #region UI Components
    public UIGrid topGrid;
    public UIGrid centerGrid;
    public UIGrid bottomGrid;
    public GameObject adjustLabel;
    public UILabel huode;
    public UILabel btnRonglianLabel;
    public UILabel btnChooseAllLabel;
    public UILabel btnTouruRongluLabel;
    public Transform btnParent;
    public UIDraggablePanel bottomGragPanel;
    public UIDraggablePanel topDragPanel;
    public UILabel chooseNum;
    public UILabel canChooseNum;
    public UIPanel bottomPanel;
    public UIPanel topPanel;

    #endregion
    #region private variable
    /// <summary>
    /// Update recycles a strip's views only while its flag is true; the flag is cleared while that
    /// strip is rebuilt and set again one frame after the grid has been repositioned.
    /// </summary>
    private bool _isCheckBot = false;
    private bool _isCheckTop = false;

    /// <summary>
    /// Local position of the first bottom view, taken in botItemAdd as the base for placing an
    /// appended item.
    /// </summary>
    private Vector3 _botItemZeroPosition;
    private Vector3 _topItemZeroPosition;

    /// <summary>
    /// Index into _myEquips of the data shown by the first pooled bottom view; each recycle moves
    /// it by one, and resetBot sets it back to 0.
    /// </summary>
    private int _startBotDataIndex = 0;
    /// <summary>
    /// Same as _startBotDataIndex, but indexes _chooseEquips for the top strip.
    /// </summary>
    private int _startTopDataIndex = 0;

    //动画相关
    private float _duration = 0.2f;
    /// <summary>
    /// Pool size of each strip: the refresh methods never create more views than this, and Update
    /// recycles only when the data list is longer than this.
    /// </summary>
    private int _creatBotItemCount = 10;
    private int _creatTopItemCount = 10;

    /// <summary>
    /// Equipment chosen for melting, shown in the top strip; a newly chosen piece is rotated to the
    /// front by setNewToFirst.
    /// </summary>
    private List<EquipModel> _chooseEquips = new List<EquipModel>();
    /// <summary>
    /// Candidates shown in the bottom strip: the filter result minus anything already chosen.
    /// </summary>
    private List<EquipModel> _myEquips = new List<EquipModel>();
    /// <summary>
    /// Kept in the same order as _myEquipItemCtrls, so any reordering must be applied to both lists
    /// together.
    /// </summary>
    private List<UIWidget> _botWidgets = new List<UIWidget>();
    /// <summary>
    /// Kept in the same order as _topItemCtrls, like the bottom pair.
    /// </summary>
    private List<UIWidget> _topWidgets = new List<UIWidget>();
    private List<EquipItemWithCheckCtrl> _myEquipItemCtrls = new List<EquipItemWithCheckCtrl>();
    private List<EquipItemCtrl> _topItemCtrls = new List<EquipItemCtrl>();

    /// <summary>
    /// Merged award totals for the current choice; each entry is one award type, or one material
    /// id, with its summed amount.
    /// </summary>
    private List<AwardData> _awardResources = new List<AwardData>();

    private int _addDepth = 0;

    /// <summary>
    /// Cleared when a bottom item is clicked and set again by botAnimFinished after _duration, so a
    /// second click cannot start while the slide tween is still running.
    /// </summary>
    private bool _botItemCanClick = true;   //点击到底部，动画结束

    //一键选择
    private bool _isChooseAll = true;
    private List<AwardItemUICtrl> _awardResourceItemCtrls = new List<AwardItemUICtrl>();
    /// <summary>
    /// Counter passed as the index of each top view created during refreshTopUI, incremented after
    /// each creation.
    /// </summary>
    private int _indexTop = 0;
    /// <summary>
    /// Counter passed as the index of each bottom view created during refreshBottomUI.
    /// </summary>
    private int _index = 0;

    //放置时候transform
    Transform _topGridTrans;
    /// <summary>
    /// Cached in init for removeToLeftOrRight.
    /// </summary>
    private Transform _adjustTrans;
    #endregion

    /// <summary>
    /// Scratch list reused by deleteResoureForOne to collect totals that have fallen to zero.
    /// </summary>
    private List<AwardData> _zeroAward = new List<AwardData>();
    private List<AwardData> _alreadyExistAward = new List<AwardData>();

    /// <summary>
    /// Top clicks are ignored until topResetPosition or topAnimFinished sets this, so a click
    /// cannot land while the top strip is being rebuilt or animated.
    /// </summary>
    private bool _topItemCanClick = false;

    /// <summary>
    /// Melt table keyed by rarity, then grade, then equipment level, giving an award id string;
    /// read by getMeltResource.
    /// </summary>
    private Dictionary<string, object> _dicEquipMelt;

    void OnEnable()
    {
        // Static events, so each enabled instance subscribes here and unsubscribes in OnDisable;
        // without the removal a disabled screen would keep receiving filter results.
        EquipFilterCtrl.onFilterResult += OnFilterResult;
        EquipFilterCtrl.onBeforFilterResult += BeforeEquipFilter;
    }

    void OnDisable()
    {
        EquipFilterCtrl.onFilterResult -= OnFilterResult;
        EquipFilterCtrl.onBeforFilterResult -= BeforeEquipFilter;
    }

    void Start()
    {
        // Loaded once; if the cast gives null, getMeltResource logs an error and returns only the
        // per-equipment melt fields.
        _dicEquipMelt = DataService.GetData("equipment_melt.json") as Dictionary<string, object>;
    }

    void Update()
    {
        // Recycling is only needed when there are more candidates than pooled views. The first-end
        // check runs before the last-end check, so at most one view per strip moves per frame.
        // With 25 candidates and 10 views the start index stays between 0 and 15.
        if (_myEquips.Count > _creatBotItemCount && _isCheckBot)
        {
            if (Common.CheckFirstRefresh(_botWidgets, bottomPanel, _startBotDataIndex))
            {
                botFirstRefresh();
            }
            else if (Common.CheckLastRefresh(bottomPanel, _myEquips, _botWidgets, _startBotDataIndex, _creatBotItemCount))
            {
                botLastRefresh();
            }
        }


        // The top strip is recycled in the same way, over _chooseEquips.
        if (_chooseEquips.Count > _creatTopItemCount && _isCheckTop)
        {
            if (Common.CheckFirstRefresh(_topWidgets, topPanel, _startTopDataIndex))
            {
                topFirstRefresh();
            }
            else if (Common.CheckLastRefresh(topPanel, _chooseEquips, _topWidgets, _startTopDataIndex, _creatTopItemCount))
            {
                topLastRefresh();
            }
        }
    }

    private void init(List<EquipModel> itemDatas, int addDepth)
    {
        _myEquips = itemDatas;
        _addDepth = addDepth;
        // The button and tip labels are set before the pools are built, so they show text even
        // when there is no equipment.
        huode.text = Strings._(Strings.HuoDe);
        btnRonglianLabel.text = Strings._(Strings.RongLian);
        btnChooseAllLabel.text = Strings._(Strings.OneKeyChooseAll);
        btnTouruRongluLabel.text = Strings._(Strings.TouruRonglu);
        chooseNum.text = Strings._(Strings.FenJieTip[2]) + ":" + "0";

        _topGridTrans = topGrid.transform;
        _adjustTrans = adjustLabel.transform;
        // With an empty list no views are built and the filter is not opened, so the screen stays
        // empty.
        bool canStart = createWidgets();
        if (!canStart)
        {
            return;
        }
        // The filter control is placed under btnParent; FilterResult is called right away so that
        // the first list arrives through OnFilterResult without user input.
        EquipFilterCtrl _efc = EquipFilterCtrl.Show(btnParent, null, 20);
        if (_efc != null)
        {
            _efc.FilterResult();
        }
    }

    /// <summary>
    /// 创建我拥有的装备Item ,并添加到列表
    /// </summary>
    private bool createWidgets()
    {
        // Both pools are built with the first equipment as placeholder data and their content
        // hidden until a refresh fills them. Each view gets its creation index i, which resetTop
        // and resetBot use to restore creation order.
        if (_myEquips.Count == 0)
        {
            return false;
        }
        EquipModel myEquip = _myEquips[0];
        Transform topT = topGrid.transform;
        Transform bottomT = bottomGrid.transform;
        for (int i = 0; i < _creatTopItemCount; i++)
        {
            // Top views call removeFromChooseed when clicked; bottom views below call
            // ChangeChoose.
            EquipItemCtrl itemCtrl = EquipItemCtrl.Show(myEquip, topT, Vector3.zero, 1f, 30, true, false, "Default", false, new CallBackGameObject(removeFromChooseed), i);
            itemCtrl.content.SetActive(false);
			UIWidget widget = itemCtrl.frame;
            _topItemCtrls.Add(itemCtrl);
            _topWidgets.Add(widget);
        }

        for (int i = 0; i < _creatBotItemCount; i++)
        {
			EquipItemWithCheckCtrl ctrl = EquipItemWithCheckCtrl.Show(bottomT, myEquip, i, 50, new CallBackGameObject(ChangeChoose));
			ctrl.content.SetActive(false);
			UIWidget widget = ctrl.bg;  
            _myEquipItemCtrls.Add(ctrl);
            _botWidgets.Add(widget);
        }
        return true;
    }

    /// <summary>
    /// 进入分解界面
    /// </summary>
    /// <param name="parent">父节点</param>
    /// <param name="itemDatas">我拥有的装备列表</param>
    /// <param name="isMyEquip">是否是我拥有的装备：分解入口</param>
    /// <param name="addDepth">加深度</param>
    /// <returns></returns>
    public static EquipFenjieCtrl Show(Transform parent, List<EquipModel> itemDatas, bool isMyEquip = true, int addDepth = 0)
    {
        // The prefab is loaded from Resources, attached under parent with zero local position and
        // unit scale, and all child depths are raised by addDepth before init runs.
        GameObject root = Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipFenjie")) as GameObject;
        Transform form = root.transform;
        form.parent = parent;
        form.localPosition = Vector3.zero;
        form.localScale = Vector3.one;

        Common.AddDepthOfChilds(root, addDepth);
        EquipFenjieCtrl ctrl = root.GetComponent<EquipFenjieCtrl>();
        ctrl.init(itemDatas, addDepth);
        return ctrl;
    }

    #region 中间提示区

    /// <summary>
    /// 重排顶部
    /// </summary>
    private void resetTop()
    {
        // Recycling and click handling rotate the view list. Rebuilding it in getIndex order 0, 1,
        // 2... puts views and widgets back in creation order and hides every view, so refreshTopUI
        // can fill them from the start of _chooseEquips. The nested search is quadratic but covers
        // at most the pool size.
        _startTopDataIndex = 0;
        List<EquipItemCtrl> newEquips = new List<EquipItemCtrl>();
        _topWidgets.Clear();
        for (int i = 0; i < _topItemCtrls.Count; i++)
        {
            for (int j = 0; j < _topItemCtrls.Count; j++)
            {
                if (i == _topItemCtrls[j].getIndex())
                {
                    _topItemCtrls[j].content.SetActive(false);
                    newEquips.Add(_topItemCtrls[j]);
					_topWidgets.Add(_topItemCtrls[j].frame);
                    break;
                }
            }
        }
        _topItemCtrls = newEquips;
    }

    /// <summary>
    /// 刷新顶部界面
    /// </summary>
    private void refreshTopUI()
    {
        // After resetTop hides every view, the first min(chosen count, view count) views are
        // filled. If more equipment is chosen than there are views, new views are created until
        // the pool reaches _creatTopItemCount; the rest stay hidden. Example: 3 views and 12
        // chosen means 3 are refreshed and 7 are created.
        resetTop();
        // Recycling is paused until topResetPosition has run one frame later.
        _isCheckTop = false;
        Transform topT = topGrid.transform;

        if (_chooseEquips.Count >= _topItemCtrls.Count)
        {
            for (int i = 0; i < _topItemCtrls.Count; i++)
            {
                _topItemCtrls[i].RefreshDataAndUI(_chooseEquips[i], true, false, new CallBackGameObject(ChangeChoose),true);
            }
            //补充Item
            for (int i = _topItemCtrls.Count; i < _chooseEquips.Count; i++)
            {
                // Stops creating once the pool is full; later entries are shown only through
                // recycling.
                if (_topItemCtrls.Count < _creatTopItemCount)
                {
                    EquipItemCtrl itemCtrl = EquipItemCtrl.Show(_chooseEquips[i], topT, Vector3.zero, 1f, 30, true, false, "Default", false, new CallBackGameObject(removeFromChooseed), _indexTop);
                    UIWidget widget = itemCtrl.frame;
                    _indexTop++;
                    _topItemCtrls.Add(itemCtrl);
                    _topWidgets.Add(widget);
                }
            }
        }
        else
        {
            for (int i = 0; i < _chooseEquips.Count; i++)
            {
                _topItemCtrls[i].RefreshDataAndUI(_chooseEquips[i], true, false, new CallBackGameObject(ChangeChoose),true);
            }

            // Views beyond the chosen count are hidden through their content object, not
            // deactivated.
            for (int i = _chooseEquips.Count; i < _topItemCtrls.Count; i++)
            {
                _topItemCtrls[i].content.SetActive(false);
            }
        }

        // UIGrid repositions on its next update, so the drag panel reset is put off to the
        // coroutine below.
        topGrid.repositionNow = true;
        StartCoroutine("topResetPosition");
    }

    /// <summary>
    /// 延迟移动
    /// </summary>
    /// <returns></returns>
    private IEnumerator topResetPosition()
    {
        // Waiting one frame lets the grid apply its reposition before the drag panel resets its
        // scroll, and only then are top clicks and recycling turned back on.
        yield return 1;
        topDragPanel.ResetPosition();
        _topItemCanClick = true;
        _isCheckTop = true;
    }


    #endregion

    #region 底层区

    //先刷新底层材料
    private void resetBot()
    {
        // Does for the bottom strip what resetTop does for the top, except that it does not hide
        // the views; refreshBottomUI hides the ones left without data.
        _startBotDataIndex = 0;
        List<EquipItemWithCheckCtrl> equips = new List<EquipItemWithCheckCtrl>();
        _botWidgets.Clear();
        for (int i = 0; i < _myEquipItemCtrls.Count; i++)
        {
            for (int j = 0; j < _myEquipItemCtrls.Count; j++)
            {
                if (i == _myEquipItemCtrls[j].getIndex())
                {
                    equips.Add(_myEquipItemCtrls[j]);
					_botWidgets.Add(_myEquipItemCtrls[j].bg);
                    break;
                }
            }
        }
        _myEquipItemCtrls = equips;
    }

    /// <summary>
    /// 刷新底部
    /// </summary>
    /// <param name="equips">刷新后底部Item的list</param>
    private void refreshBottomUI(List<EquipModel> equips)
    {
        // Replaces _myEquips with the given list; afterChooseAll passes _myEquips itself.
        _isCheckBot = false;
        _myEquips = equips;
        canChooseNum.text = Strings._(Strings.CanChooseNum).Replace("#", _myEquips.Count.ToString());

        // With no candidates the choose-all button is switched to its cancel state, since
        // cancelling is the only useful action left.
        if (_myEquips.Count == 0)
        {
            _isChooseAll = false;
            btnChooseAllLabel.text = Strings._(Strings.OneKeyCancelAll);
        }
        Transform bottomT = bottomGrid.transform;
        resetBot();
        // Same fill pattern as refreshTopUI: reuse existing views, create more until the pool size
        // is reached, and hide any views left over.
        if (_myEquips.Count >= _myEquipItemCtrls.Count)
        {
            for (int i = 0; i < _myEquipItemCtrls.Count; i++)
            {
                _myEquipItemCtrls[i].InitOrRefresh(_myEquips[i], _addDepth, new CallBackGameObject(ChangeChoose));
            }

            for (int i = _myEquipItemCtrls.Count; i < _myEquips.Count; i++)
            {
                if (_myEquipItemCtrls.Count < _creatBotItemCount)
                {
                    EquipItemWithCheckCtrl equipItemCtrl = EquipItemWithCheckCtrl.Show(bottomT, _myEquips[i], _index, 50, new CallBackGameObject(ChangeChoose));
                    UIWidget widget = equipItemCtrl.bg;
                    _index++;
                    _myEquipItemCtrls.Add(equipItemCtrl);
                    _botWidgets.Add(widget);
                }
            }
        }
        else
        {
            for (int i = 0; i < _myEquips.Count; i++)
            {
                _myEquipItemCtrls[i].InitOrRefresh(_myEquips[i], _addDepth, new CallBackGameObject(ChangeChoose));
            }
            for (int i = _myEquips.Count; i < _myEquipItemCtrls.Count; i++)
            {
                _myEquipItemCtrls[i].content.SetActive(false);
            }
        }

        bottomGrid.repositionNow = true;
        StartCoroutine("botResetPosition");
    }
    private IEnumerator botResetPosition()
    {
        // Waits one frame for the grid reposition before the drag panel is reset, then turns
        // recycling back on.
        yield return 1;
        bottomGragPanel.ResetPosition();
        _isCheckBot = true;
    }

    #endregion

    #region 筛选

    /// <summary>
    /// 筛选以后，刷新底层列表
    /// </summary>
    /// <param name="equips">筛选后数据</param>
    private void refreshAfterFilter(List<EquipModel> equips)
    {
        // Drops filter results that are already chosen, so the same equipment never shows in both
        // strips. Membership is tested by reference here, while equipsRemove then compares by
        // peid.
        List<EquipModel> removedEquips = new List<EquipModel>();
        for (int i = 0; i < equips.Count; i++)
        {
            if (_chooseEquips.Contains(equips[i]))
            {
                removedEquips.Add(equips[i]);
            }
        }
        equips = equipsRemove(equips, removedEquips);
        refreshBottomUI(equips);
    }

    private bool isBottomNotNull()
    {
        // Returns true if any pooled bottom view's GameObject is active in the hierarchy; a null
        // pool or no active view gives false.
        if (_myEquipItemCtrls == null)
        {
            return false;
        }

        for (int i = 0; i < _myEquipItemCtrls.Count; i++)
        {
            if (_myEquipItemCtrls[i].gameObject.activeInHierarchy)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 筛选后返回筛选结果
    /// </summary>
    /// <param name="resultList">筛选后的结果</param>
    private void OnFilterResult(List<EquipModel> resultList)
    {
        // After the bottom strip is rebuilt, the choose-all button state follows whether any
        // bottom view is active.
        refreshAfterFilter(resultList);
        if (!isBottomNotNull())
        {
            _isChooseAll = false;
            btnChooseAllLabel.text = Strings._(Strings.OneKeyCancelAll);
        }
        else
        {
            _isChooseAll = true;
            btnChooseAllLabel.text = Strings._(Strings.OneKeyChooseAll);
        }
    }

    /// <summary>
    /// 筛选界面之前，获得必要的筛选数据
    /// </summary>
    /// <returns>可分解的装备</returns>
    private List<EquipModel> BeforeEquipFilter()
    {
        // Recycling of the bottom strip stops while the filter is open; it is turned back on by
        // the rebuild that follows a result. The full list of meltable equipment is returned to
        // the filter control.
        _isCheckBot = false;
        List<EquipModel> equips = EquipSystem.GetInstance().getCanMeltEquips();
        return equips;
    }

    #endregion
    
    private void setChooseNumText(int num)
    {
        // Label format is the localized tip text, a colon, then the count, for example "...:3".
        chooseNum.text = Strings._(Strings.FenJieTip[2]) + ":" + num;
    }


    #region EquipItemWithCheckCtrl 单击底层Item Delegate

    /// <summary>
    /// Handler for a bottom view click. The widget's position in _botWidgets is the view's slot in
    /// the pool, which clickBotItemRefresh uses to decide how the strip slides.
    /// </summary>
    public void ChangeChoose(GameObject go)
    {
        if (_botItemCanClick)
        {
            _botItemCanClick = false;
            EquipItemWithCheckCtrl ctrl = go.GetComponent<EquipItemWithCheckCtrl>();
            EquipModel equip = ctrl.getEquip();
            UIWidget widget = ctrl.bg.GetComponent<UIWidget>();
            int index = _botWidgets.IndexOf(widget);
            if (!isChooseed(equip))
            {
                // The order matters: the equipment is removed from _myEquips before
                // clickBotItemRefresh runs, because that method picks the data to show from the
                // reduced candidate list.
                _chooseEquips.Add(equip);
                // Rotates the new piece from the end of the list to the front, so it appears first
                // in the top strip.
                setNewToFirst(_chooseEquips);
                setChooseNumText(_chooseEquips.Count);
                _myEquips.Remove(equip);
                clickBotItemRefresh(ctrl, index);
                // Adds this piece's melt yield to the running totals before the center grid is
                // redrawn.
                changeResource(equip, true);
                refreshTopUI();
                refreshMeltResource();
            }
        }
    }

    #endregion

    #region 向左右移动上面的
    /// <summary>
    /// Tweens the top grid and the adjust label together by one cell width, left or right, over 0.2
    /// seconds.
    /// </summary>
    void removeToLeftOrRight(bool isToLeft)
    {
        Vector3 zeroPosition = _topGridTrans.localPosition;
        Vector3 adjusLocalPosition = _adjustTrans.localPosition;
        // A negative cell width moves left, a positive one moves right.
        float positionX = isToLeft == true ? -topGrid.cellWidth : topGrid.cellWidth;
        Vector3 endGridPosition = new Vector3(zeroPosition.x + positionX, zeroPosition.y, zeroPosition.z);
        Vector3 endAdjustPosition = new Vector3(adjusLocalPosition.x + positionX, adjusLocalPosition.y, adjusLocalPosition.z);
        TweenPosition.Begin(topGrid.gameObject, 0.2f, endGridPosition);
        TweenPosition.Begin(adjustLabel, 0.2f, endAdjustPosition);
    }
    #endregion

    #region 分解 && 一键选择
    /// <summary>
    /// 分解 调用后台传送过来的worldID && 弹出提示框
    /// </summary>
    private void OnClickRonglian()
    {
        // With nothing chosen only a short alert is shown. Otherwise a confirm dialog opens, with
        // an extra warning when any chosen piece has rarity 4 or more, and ConfirmMelt runs only
        // if the player confirms.
        if (_chooseEquips.Count == 0)
        {
            AlertManager.ShowMini(Strings._(Strings.PleaseChooseEquip));
            return;
        }
        if (hasHighRirityEquip())
        {
            AlertManager.ShowModal(Strings._(Strings.HasHighEquip) + " " + Strings._(Strings.SureToMelt), delegate
            {
                ConfirmMelt();
            }, "Default");
        }
        else
        {
            AlertManager.ShowModal(Strings._(Strings.SureToMelt), delegate
            {
                ConfirmMelt();
            }, "Default");
        }
    }

    private void ConfirmMelt()
    {
        // Builds the request string as a fixed leading "1" followed by each chosen peid, comma
        // separated; chosen peids 7 and 9 give "1,7,9".
        string worldIDs = "1";
        for (int i = 0; i < _chooseEquips.Count; i++)
        {
            worldIDs += "," + _chooseEquips[i].peid;
        }
        // The flag is set before the request and cleared in the reply callback, so it covers
        // exactly the time the request is pending.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestFenjieEquip, false, worldIDs, delegate(ushort t, ushort s, Dictionary<string, object> m)
        {
            // The reply arguments are not read; any callback leads to afterSucceed.
            NetLoading.needShowAwardsDialog = false;
            afterSucceed();
        });
    }

    /// <summary>
    /// 是否有高级的装备
    /// </summary>
    /// <returns></returns>
    private bool hasHighRirityEquip()
    {
        // Reads rarity from rarityInfo, while getMeltResource reads equip.rarity.
        for (int i = 0; i < _chooseEquips.Count; i++)
        {
            if (_chooseEquips[i].rarityInfo.rarity >= 4)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 一键选择
    /// </summary>
    private void OnClickChooseAll()
    {
        // _isChooseAll holds the action the button offers next: true means choose all, false means
        // cancel all.
        chooseAll(_isChooseAll);
    }

    /// <summary>
    /// 这里省略了t动画
    /// </summary>
    /// <param name="isChooseAll"></param>
    private void chooseAll(bool isChooseAll)
    {
        // After the data is moved, the button label is switched to the opposite action and the
        // flag is flipped to match.
        afterChooseAll(isChooseAll);
        if (isChooseAll)
        {
            btnChooseAllLabel.text = Strings._(Strings.OneKeyCancelAll);
        }
        else
        {
            btnChooseAllLabel.text = Strings._(Strings.OneKeyChooseAll);
        }
        _isChooseAll = !isChooseAll;
    }

    /// <summary>
    /// 一键操作，后台数据跟新
    /// </summary>
    /// <param name="isChooseAll"></param>
    private void afterChooseAll(bool isChooseAll)
    {
        // Choosing all appends every candidate to the chosen list and empties the candidates;
        // cancelling moves everything back. Totals are then rebuilt from scratch through
        // getAllResource rather than item by item, and all three areas are redrawn.
        if (isChooseAll)
        {
            _chooseEquips.AddRange(_myEquips);
            setChooseNumText(_chooseEquips.Count);
            _myEquips.Clear();

        }
        else
        {
            _myEquips.AddRange(_chooseEquips);
            _chooseEquips.Clear();
            setChooseNumText(_chooseEquips.Count);
        }
        _awardResources = getAllResource();

        refreshTopUI();
        // Passes _myEquips itself, so refreshBottomUI keeps the same list instance.
        refreshBottomUI(_myEquips);
        refreshMeltResource();
    }
    #endregion

    #region 单击顶层Item Delegate  == 》 应用到顶层每个Item上 并返回它的gameObject
    /// <summary>
    /// 单击顶层，
    /// </summary>
    /// <param name="go">EquipItemCtrl上的gameObject</param>
    private void removeFromChooseed(GameObject go)
    {
        // Handler for a top view click, the reverse of ChangeChoose. The widget's index in
        // _topWidgets is the view's slot in the pool.
        if (!_topItemCanClick)
        {
            return;
        }
        EquipItemCtrl ctrl = go.GetComponent<EquipItemCtrl>();
        EquipModel equip = ctrl.getCurEquip();
        int index = _topWidgets.IndexOf(ctrl.frame);
        // Removed before clickTopItemRefresh so that method works on the reduced chosen count.
        _chooseEquips.Remove(equip);
        setChooseNumText(_chooseEquips.Count);
        // Appended at the end of the candidates, which is the position botItemAdd displays.
        _myEquips.Add(equip);
        clickTopItemRefresh(ctrl, index);
        botItemAdd();
        changeResource(equip, false);
        refreshMeltResource();
        // Once nothing is chosen the button goes back to offering choose all.
        if (_chooseEquips.Count == 0)
        {
            _isChooseAll = true;
            btnChooseAllLabel.text = Strings._(Strings.OneKeyChooseAll);
        }
    }

    #endregion

    #region 后台分解Request到成功后的data处理。
    private void afterSucceed()
    {
        // Each melted piece is removed from the owned equipment store by peid and from the local
        // candidate list, then the choice and the totals are cleared and the top and center areas
        // redrawn.
        for (int i = 0; i < _chooseEquips.Count; i++)
        {
            EquipModel equip = _chooseEquips[i];
            EquipSystem.GetInstance().RemoveOwnEquipByPCId(equip.peid);
            _myEquips.Remove(equip);
        }
        _chooseEquips.Clear();
        _awardResources.Clear();

        refreshMeltResource();
        refreshTopUI();
        setChooseNumText(_chooseEquips.Count);
    }
    #endregion

    #region 分解后获得资源 增/减
    /// <summary>
    /// 计算得到资源
    /// </summary>
    /// <param name="equip"></param>
    /// <returns></returns>
    private List<AwardData> getMeltResource(EquipModel equip)
    {
        // Looks up rarity, then grade, then equipment level as string keys in the melt table. A
        // hit gives an award id that AwardSystem expands into an award list. A missing key at any
        // level gives no table awards. The piece's own non-zero melt fields are then added as
        // separate entries. Example: rarity 3, grade 2, level 5 uses the keys "3", "2", "5".
        List<AwardData> awards = new List<AwardData>();
        if (_dicEquipMelt == null)
        {
            Debug.LogError("Error : json表equipment_melt.json出错");
            return awards;
        }
        if (_dicEquipMelt.ContainsKey(equip.rarity.ToString()))
        {
            Dictionary<string, object> rarityDic = _dicEquipMelt[equip.rarity.ToString()] as Dictionary<string, object>;
            if (rarityDic.ContainsKey(equip.grade.ToString()))
            {
                Dictionary<string, object> gradeDic = rarityDic[equip.grade.ToString()] as Dictionary<string, object>;
                if (gradeDic.ContainsKey(equip.equipLevel.ToString()))
                {
                    string awardID = gradeDic[equip.equipLevel.ToString()].ToString();
                    awards = AwardSystem.GetAwardListByTypeIdAndNum(awardID);
                }
            }
        }
        if (equip.melt_violeSoul != 0)
        {
            AwardData award = new AwardData(AwardType.Violesoul, equip.melt_violeSoul, 0);
            awards.Add(award);
        }
        if (equip.melt_tongqian != 0)
        {
            AwardData award = new AwardData(AwardType.Tongqian, equip.melt_tongqian, 0);
            awards.Add(award);
        }
        if (equip.melt_soul != 0)
        {
            AwardData award = new AwardData(AwardType.Soul, equip.melt_soul, 0);
            awards.Add(award);
        }
        return awards;
    }

    /// <summary>
    /// 刷新中间提示区 （得到的资源显示区）
    /// </summary>
    /// <param name="equip"></param>
    private void changeResource(EquipModel equip, bool isAdd)
    {
        // isAdd true adds the piece's yield to _awardResources; false subtracts it.
        if (isAdd)
        {
            addResoureceForOne(equip);
        }
        else
        {
            deleteResoureForOne(equip);
        }
    }

    private void refreshMeltResource()
    {
        // Reuses award views in order, creates new ones under centerGrid when there are more
        // awards than views, and hides the ones left over. This pool has no size limit.
        GameObject rootGo = centerGrid.gameObject;
        if (_awardResources.Count >= _awardResourceItemCtrls.Count)
        {
            for (int i = 0; i < _awardResourceItemCtrls.Count; i++)
            {
                _awardResourceItemCtrls[i].gameObject.SetActive(true);
                AwardItemUICtrl ctrl = _awardResourceItemCtrls[i];
                ctrl.RefreshAwardItemByData(_awardResources[i]);
            }

            for (int i = _awardResourceItemCtrls.Count; i < _awardResources.Count; i++)
            {
                GameObject go = AwardItemUICtrl.Show(_awardResources[i], rootGo, Vector3.zero, 20);
                AwardItemUICtrl itemCtrl = go.GetComponent<AwardItemUICtrl>();
                _awardResourceItemCtrls.Add(itemCtrl);
            }
        }
        else
        {
            for (int i = 0; i < _awardResources.Count; i++)
            {
                _awardResourceItemCtrls[i].gameObject.SetActive(true);
                AwardItemUICtrl ctrl = _awardResourceItemCtrls[i];
                ctrl.RefreshAwardItemByData(_awardResources[i]);
            }
            for (int i = _awardResources.Count; i < _awardResourceItemCtrls.Count; i++)
            {
                _awardResourceItemCtrls[i].gameObject.SetActive(false);
            }
        }
        // The grid is repositioned on its next update so visible awards close up.
        centerGrid.repositionNow = true;
    }

    //过滤掉多余的奖励资源类型  
    public List<AwardData> awardsRemove(List<AwardData> oldList, List<AwardData> exceptList)
    {
        // Keeps each award whose type and id pair is not in exceptList. A null exceptList returns
        // the same list instance; otherwise a new list is built.
        if (exceptList == null)
        {
            return oldList;
        }
        List<AwardData> needList = new List<AwardData>();
        foreach (AwardData temp in oldList)
        {
            bool isExist = false;
            foreach (AwardData temp2 in exceptList)
            {
                if (temp2 != null && temp2.type == temp.type && temp2.id == temp.id)
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                needList.Add(temp);
            }
        }
        return needList;
    }

    public List<EquipModel> equipsRemove(List<EquipModel> oldList, List<EquipModel> exceptList)
    {
        // Keeps each equipment whose peid is not in exceptList; a null exceptList returns the same
        // list.
        if (exceptList == null)
        {
            return oldList;
        }
        List<EquipModel> needList = new List<EquipModel>();
        foreach (EquipModel temp in oldList)
        {
            bool isExist = false;
            foreach (EquipModel temp2 in exceptList)
            {
                if (temp2 != null && temp2.peid == temp.peid)
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                needList.Add(temp);
            }
        }

        return needList;
    }


    private bool isChooseed(EquipModel equip)
    {
        if (_chooseEquips.Contains(equip))
        {
            return true;
        }
        return false;
    }

    private void deleteResoureForOne(EquipModel equip)
    {
        // For each total, subtracts the first award with the same type and id. Any total that then
        // equals exactly zero is removed through awardsRemove. Example: Tongqian 150 minus this
        // piece's 50 leaves 100 and stays; minus 150 leaves 0 and is removed.
        List<AwardData> awards = getMeltResource(equip);
        for (int i = 0; i < _awardResources.Count; i++)
        {
            for (int j = 0; j < awards.Count; j++)
            {
                if (_awardResources[i].type == awards[j].type && _awardResources[i].id == awards[j].id)
                {
                    _awardResources[i].num -= awards[j].num;
                    break;
                }
            }
        }
        _zeroAward.Clear();
        for (int i = 0; i < _awardResources.Count; i++)
        {
            if (_awardResources[i].num == 0)
            {
                _zeroAward.Add(_awardResources[i]);
            }
        }
        _awardResources = awardsRemove(_awardResources, _zeroAward);
    }

    private void addResoureceForOne(EquipModel equip)
    {
        // Appends this piece's yield and merges it into the existing totals.
        List<AwardData> awards = getMeltResource(equip);
        _awardResources.AddRange(awards);
        _awardResources = mergerSameAward(_awardResources);
    }

    private List<AwardData> mergerSameAward(List<AwardData> awards)
    {
        // Material awards (EquipCaiLiao) are merged by id, and all other awards by type alone.
        // Each amount is added onto the first AwardData seen for that key, so that object is
        // changed in place. The result lists the type-keyed totals first, then the material
        // totals. Example: Tongqian 100 and Tongqian 50 become one Tongqian 150.
        Dictionary<AwardType, AwardData> dic = new Dictionary<AwardType, AwardData>();
        Dictionary<int, AwardData> dic1 = new Dictionary<int, AwardData>();
        for (int i = 0; i < awards.Count; i++)
        {
            if (awards[i].type == AwardType.EquipCaiLiao)
            {
                if (!dic1.ContainsKey(awards[i].id))
                {
                    dic1.Add(awards[i].id, awards[i]);
                }
                else
                {
                    dic1[awards[i].id].num += awards[i].num;
                }
            }
            else
            {
                if (!dic.ContainsKey(awards[i].type))
                {
                    dic.Add(awards[i].type, awards[i]);
                }
                else
                {
                    dic[awards[i].type].num += awards[i].num;
                }
            }
        }
        List<AwardData> awardLists = new List<AwardData>();
        foreach (KeyValuePair<AwardType, AwardData> temp in dic)
        {
            awardLists.Add(temp.Value);
        }
        foreach (KeyValuePair<int, AwardData> temp in dic1)
        {
            awardLists.Add(temp.Value);
        }
        return awardLists;
    }

    private List<AwardData> getAllResource()
    {
        // Recomputes all totals from every chosen piece, the path used after choose all or cancel
        // all.
        _awardResources.Clear();
        for (int i = 0; i < _chooseEquips.Count; i++)
        {
            _awardResources.AddRange(getMeltResource(_chooseEquips[i]));
        }
        _awardResources = mergerSameAward(_awardResources);

        return _awardResources;
    }

    #endregion


    #region 刷新的方法

    //把最后一个放到第一个
    private void setNewToFirst(List<EquipModel> equips)
    {
        // Rotates the list right by one: [A, B, C] becomes [C, A, B]. An empty list is left as it
        // is.
        if (equips.Count > 0)
        {
            EquipModel temp = equips[equips.Count - 1];
            for (int i = equips.Count - 1; i >= 1; i--)
            {
                equips[i] = equips[i - 1];
            }
            equips[0] = temp;
        }
    }

    private bool checkFirstRefresh()
    {
        // True when the second bottom widget is visible and the window does not start at the first
        // candidate.
        bool isFirstRefresh = false;
        UIWidget secondItemWidget = _botWidgets[1];

        if (secondItemWidget != null)
        {
            bool isVisiable = bottomPanel.IsVisible(secondItemWidget);
            if (isVisiable && _startBotDataIndex > 0)
            {
                isFirstRefresh = true;
            }
        }
        return isFirstRefresh;
    }

    private bool checkLastRefresh()
    {
        // True when the last pooled bottom widget is visible and data remains past the window.
        // Example: 25 candidates, start 10, pool 10 gives 25 - 10 - 10 = 5, which is above zero.
        bool isLastRefresh = false;
        UIWidget secondItemWidget = _botWidgets[_creatBotItemCount - 1];

        if (secondItemWidget != null)
        {
            bool isVisiable = bottomPanel.IsVisible(secondItemWidget);
            if (isVisiable)
            {
                int lastIndex = _myEquips.Count - _startBotDataIndex - _creatBotItemCount;
                if (lastIndex > 0)
                {
                    isLastRefresh = true;
                }
            }
        }
        return isLastRefresh;
    }


    private void botLastRefresh()
    {
        // Scrolling forward: the first view takes the data just past the window's end and jumps
        // pool-size cells to the right, then both lists rotate so it becomes last. Example: start
        // 0 becomes 1, and view 0 shows candidate 10 and moves 10 cells right.
        _startBotDataIndex++;
        _myEquipItemCtrls[0].InitOrRefresh(_myEquips[_startBotDataIndex + _creatBotItemCount - 1], _addDepth, new CallBackGameObject(ChangeChoose));
        Vector3 pos = _myEquipItemCtrls[0].transform.localPosition;
        _myEquipItemCtrls[0].transform.localPosition = new Vector3(pos.x + _creatBotItemCount * bottomGrid.cellWidth, pos.y, pos.z);
        setBotFirstToLast();
    }

    private void botFirstRefresh()
    {
        // Scrolling back: the last view takes the data just before the window and jumps pool-size
        // cells to the left, then both lists rotate so it becomes first.
        _startBotDataIndex--;
        _myEquipItemCtrls[_creatBotItemCount - 1].InitOrRefresh(_myEquips[_startBotDataIndex], _addDepth, new CallBackGameObject(ChangeChoose));
        Vector3 pos = _myEquipItemCtrls[_creatBotItemCount - 1].transform.localPosition;
        _myEquipItemCtrls[_creatBotItemCount - 1].transform.localPosition = new Vector3(pos.x - _creatBotItemCount * bottomGrid.cellWidth, pos.y, pos.z);
        setBotLastToFirst();
    }



    private void clickBotItemRefresh(EquipItemWithCheckCtrl ctrl, int index)
    {
        // lastIndex is the data index of the window's last slot. If that index is now past the
        // reduced list and data exists before the window, the window moves back one: the clicked
        // view shows the new first item and goes to the front, and the views before it slide
        // right. Otherwise the clicked view shows the item after the window, or is hidden if there
        // is none, moves to the end, and the views after it slide left.
        canChooseNum.text = Strings._(Strings.CanChooseNum).Replace("#", _myEquips.Count.ToString());
        int lastIndex = _startBotDataIndex + _creatBotItemCount - 1;
        EquipModel equip = ctrl.getEquip();
        UIWidget widget = ctrl.bg.GetComponent<UIWidget>();
        Vector3 tempPos = _myEquipItemCtrls[index].transform.localPosition;
        // Example: 14 candidates remain and start is 5, so lastIndex 14 is past the last index 13
        // and start becomes 4, with the clicked view showing candidate 4.
        if (lastIndex > _myEquips.Count - 1 && _startBotDataIndex - 1 >= 0)
        {
            lastIndex = _startBotDataIndex - 1;
            _startBotDataIndex--;
            _myEquipItemCtrls[index].InitOrRefresh(_myEquips[lastIndex], _addDepth, new CallBackGameObject(ChangeChoose));
            // Places the clicked view one cell before view 0; the tweens below shift everything,
            // the clicked view included, one cell right.
            _myEquipItemCtrls[index].transform.localPosition = new Vector3(tempPos.x - (index + 1) * bottomGrid.cellWidth, tempPos.y, tempPos.z);
            Common.SetClickItemToFirst(_botWidgets, widget, _myEquipItemCtrls, ctrl);
            for (int i = index; i >= 0; i--)
            {
                Vector3 tempPos2 = _myEquipItemCtrls[i].transform.localPosition;
                Vector3 endPos = new Vector3(tempPos2.x + bottomGrid.cellWidth, tempPos2.y, tempPos2.z);
                TweenPosition.Begin(_myEquipItemCtrls[i].gameObject, _duration, endPos);
            }
        }
        else
        {
            if (lastIndex > _myEquips.Count - 1)
            {
                ctrl.content.SetActive(false);
            }
            else
            {
                _myEquipItemCtrls[index].InitOrRefresh(_myEquips[lastIndex], _addDepth, new CallBackGameObject(ChangeChoose));
            }

            // Places the clicked view after the last slot; the tweens below shift it and the views
            // after it one cell left.
            _myEquipItemCtrls[index].transform.localPosition = new Vector3(tempPos.x + (_creatBotItemCount - index) * bottomGrid.cellWidth, tempPos.y, tempPos.z);
            Common.SetClickItemToLast(_botWidgets, widget, _myEquipItemCtrls, ctrl);
            for (int i = index; i < _botWidgets.Count; i++)
            {
                Vector3 tempPos2 = _myEquipItemCtrls[i].transform.localPosition;
                Vector3 endPos = new Vector3(tempPos2.x - bottomGrid.cellWidth, tempPos2.y, tempPos2.z);
                TweenPosition.Begin(_myEquipItemCtrls[i].gameObject, _duration, endPos);
            }
        }
        // Restarting the timer means a new click postpones re-enabling clicks until its own tween
        // has had time to finish.
        StopCoroutine("botAnimFinished");
        StartCoroutine("botAnimFinished");
    }

    private void botItemAdd()
    {
        // Called after an equipment has been appended to _myEquips. When the candidates fit within
        // the pool, the view at slot count-1 shows the new last item and is placed that many cells
        // right of view 0. Example: 4 candidates puts view 3 three cells right. With more
        // candidates than views only the label changes, and recycling brings the item in later.
        if (_myEquipItemCtrls.Count > 0)
        {
            _botItemZeroPosition = _myEquipItemCtrls[0].transform.localPosition;
        }

        canChooseNum.text = Strings._(Strings.CanChooseNum).Replace("#", _myEquips.Count.ToString());

        //加1
        if (_myEquips.Count <= _creatBotItemCount)
        {
            int index = _myEquips.Count - 1;
            _myEquipItemCtrls[index].InitOrRefresh(_myEquips[_myEquips.Count - 1], _addDepth, new CallBackGameObject(ChangeChoose));
            Vector3 zeroPos = new Vector3(_botItemZeroPosition.x + index * bottomGrid.cellWidth, _botItemZeroPosition.y, _botItemZeroPosition.z);
            _myEquipItemCtrls[index].transform.localPosition = zeroPos;
            
        }
    }


    private IEnumerator botAnimFinished()
    {
        // Waits one tween duration before bottom clicks are accepted again.
        yield return new WaitForSeconds(_duration);
        _botItemCanClick = true;
    }

    //把最后一个放到第一个
    private void setBotLastToFirst()
    {
        // Both lists are rotated together so widget i always belongs to view i.
        Common.SetLastToFirst(_botWidgets);
        Common.SetLastToFirst(_myEquipItemCtrls);
    }

    private void setBotFirstToLast()
    {
        Common.SetFirstToLast(_botWidgets);
        Common.SetFirstToLast(_myEquipItemCtrls);
    }


    private void topLastRefresh()
    {
        // Mirrors botLastRefresh for the chosen list.
        _startTopDataIndex++;
        _topItemCtrls[0].RefreshDataAndUI(_chooseEquips[_startTopDataIndex + _creatTopItemCount - 1], true, false, new CallBackGameObject(ChangeChoose),true);
        Vector3 pos = _topItemCtrls[0].transform.localPosition;
        _topItemCtrls[0].transform.localPosition = new Vector3(pos.x + _creatTopItemCount * topGrid.cellWidth, pos.y, pos.z);
        setTopFirstToLast();
    }

    private void topFirstRefresh()
    {
        // Mirrors botFirstRefresh for the chosen list.
        _startTopDataIndex--;
        _topItemCtrls[_creatTopItemCount - 1].RefreshDataAndUI(_chooseEquips[_startTopDataIndex], true, false, new CallBackGameObject(ChangeChoose),true);
        Vector3 pos = _topItemCtrls[_creatTopItemCount - 1].transform.localPosition;
        _topItemCtrls[_creatTopItemCount - 1].transform.localPosition = new Vector3(pos.x - _creatTopItemCount * topGrid.cellWidth, pos.y, pos.z);
        setTopLastToFirst();
    }

    private void setTopLastToFirst()
    {
        Common.SetLastToFirst(_topWidgets);
        Common.SetLastToFirst(_topItemCtrls);
    }

    private void setTopFirstToLast()
    {
        Common.SetFirstToLast(_topWidgets);
        Common.SetFirstToLast(_topItemCtrls);
    }


    private void clickTopItemRefresh(EquipItemCtrl ctrl, int index)
    {
        // Mirrors clickBotItemRefresh for the top strip: either the window moves back one and the
        // clicked view goes to the front, or it shows the next chosen item, or is hidden, and goes
        // to the end.
        int lastIndex = _startTopDataIndex + _creatTopItemCount - 1;
        EquipModel equip = ctrl.getCurEquip();
        UIWidget widget = ctrl.frame.GetComponent<UIWidget>();
        Vector3 tempPos = _topItemCtrls[index].transform.localPosition;
        if (lastIndex > _chooseEquips.Count - 1 && _startTopDataIndex - 1 >= 0)
        {
            lastIndex = _startTopDataIndex - 1;
            _startTopDataIndex--;
            _topItemCtrls[index].RefreshDataAndUI(_chooseEquips[lastIndex], true, false, new CallBackGameObject(ChangeChoose),true);
            _topItemCtrls[index].transform.localPosition = new Vector3(tempPos.x - (index + 1) * topGrid.cellWidth, tempPos.y, tempPos.z);
            Common.SetClickItemToFirst(_topWidgets, widget, _topItemCtrls, ctrl);
            for (int i = index; i >= 0; i--)
            {
                Vector3 tempPos2 = _topItemCtrls[i].transform.localPosition;
                Vector3 endPos = new Vector3(tempPos2.x + topGrid.cellWidth, tempPos2.y, tempPos2.z);
                TweenPosition.Begin(_topItemCtrls[i].gameObject, _duration, endPos);
            }
        }
        else
        {
            if (lastIndex > _chooseEquips.Count - 1)
            {
                ctrl.content.SetActive(false);
            }
            else
            {
                _topItemCtrls[index].RefreshDataAndUI(_chooseEquips[lastIndex], true, false, new CallBackGameObject(ChangeChoose),true);
            }

            _topItemCtrls[index].transform.localPosition = new Vector3(tempPos.x + (_creatTopItemCount - index) * topGrid.cellWidth, tempPos.y, tempPos.z);
            Common.SetClickItemToLast(_topWidgets, widget, _topItemCtrls, ctrl);
            for (int i = index; i < _topWidgets.Count; i++)
            {
                Vector3 tempPos2 = _topItemCtrls[i].transform.localPosition;
                Vector3 endPos = new Vector3(tempPos2.x - topGrid.cellWidth, tempPos2.y, tempPos2.z);
                TweenPosition.Begin(_topItemCtrls[i].gameObject, _duration, endPos);
            }
        }
        // Restarted on each click so top clicks come back only one duration after the latest one.
        StopCoroutine("topAnimFinished");
        StartCoroutine("topAnimFinished");
    }


    private IEnumerator topAnimFinished()
    {
        // Waits one tween duration before top clicks are accepted again.
        yield return new WaitForSeconds(_duration);
        _topItemCanClick = true;
    }

    private void topItemAdd()
    {
        // Like botItemAdd: when the chosen list fits the pool, the view at slot count-1 shows the
        // last chosen item, placed that many cells right of view 0.
        if (_topItemCtrls.Count > 0)
        {
            _topItemZeroPosition = _topItemCtrls[0].transform.localPosition;
        }

        if (_chooseEquips.Count <= _creatTopItemCount)
        {
            int index = _chooseEquips.Count - 1;
            _topItemCtrls[index].RefreshDataAndUI(_chooseEquips[_chooseEquips.Count - 1], true, false, new CallBackGameObject(ChangeChoose),true);
            Vector3 zeroPos = new Vector3(_topItemZeroPosition.x + index * topGrid.cellWidth, _topItemZeroPosition.y, _topItemZeroPosition.z);
            _topItemCtrls[index].transform.localPosition = zeroPos;
        }
    }

    #endregion
}
