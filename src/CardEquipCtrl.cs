/*
 * Runs an equipment-storage panel for one card: on the right, a scrolling list of owned equipment
 * that EquipFilterCtrl filters, and on the left, the card's load slots. Show instantiates the
 * prefab and calls Init, which builds the filter and the slots; filter results arrive through the
 * EquipFilterCtrl events subscribed in OnEnable. The right list reuses at most _createItemCount
 * item objects, and Update recycles them as the panel scrolls by moving _startDataIndex and
 * rotating _existItem and _widgets together. Dragging an item sideways moves a cloned ghost, and
 * releasing it over a collider named "bg3" loads that equipment into a free slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardEquipCtrl : MonoBehaviour
{



    /// <summary>
    /// Number of load slots built on the left, set from DataDef.kMaxEquipCount in Awake; more than
    /// 4 makes the left panel draggable.
    /// </summary>
    private int _maxUseCountForAOnecard;
    /// <summary>
    /// Init overwrites this with the role's level-based "equip_num" value, and it is only shown as
    /// the denominator of equipCountLabel.
    /// </summary>
    private int _maxOwnEquipCount = 500; //此值可以修改后通过属性配置的方式修改
    /// <summary>
    /// Size of the right-hand item pool; result lists longer than this are paged through the same
    /// objects by Update.
    /// </summary>
    private int _createItemCount = 10;//创建的数量
    /// <summary>
    /// Index in _currChooseList of the model shown by _existItem[0] while recycling.
    /// </summary>
    private int _startDataIndex;
    /// <summary>
    /// Gates recycling in Update; cleared while a filter runs and set again one frame after the
    /// list is rebuilt, by resetPosition.
    /// </summary>
    private bool _isCheck;
    /// <summary>
    /// Background widgets of the pooled items, kept in the same order as _existItem so the Common
    /// checks and rotations stay aligned with their items.
    /// </summary>
    private List<UIWidget> _widgets = new List<UIWidget>();

    public Transform filterBtnAnchor;
    public UIGrid rightItemAnchor;
    public UILabel title;
    public UILabel changeEquipTip;
    public UILabel equipCountLabel;
    public UIGrid leftItemAnchor;

    public UIDraggablePanel dragPanelRight;
    public UIDraggablePanel dragPanelLeft;
    public UIPanel panelRight;


    public Transform animGoAnchor;
    public Transform animItemGo;
    public Transform animGird;

    private CardModel _currCardModel;
    private CardGroupModel _currGroup;
    private GroupModelType _groupType;
    private CardInfoBehaviour _parentCtrl;
    private int _addDepth;
    private EquipFilterCtrl _filterCtrl;
    private LoadCard _leftLoadCardCtrl;

    private List<EquipModel> _currChooseList;
    private List<CardEquipItemCtrl> _existItem;//已经存在的Item列表
    /// <summary>
    /// Entries are overwritten as items change data but never removed, so a key can point to an
    /// item now showing other equipment; isShowingEquip checks for this before an entry is used.
    /// </summary>
    private Dictionary<int, CardEquipItemCtrl> _existItmDic;//用来查找
    private Vector3 _animGridPosition;
    private Vector3 _originalPosition;
    private Vector3 _rightPanelPosition;
    /// <summary>
    /// Set on the first drag delta of a press and kept until release: true means the drag moves the
    /// ghost instead of scrolling.
    /// </summary>
    private bool _isLeftRightDrag;
    /// <summary>
    /// Whether the first drag delta has already decided the direction; reset on release.
    /// </summary>
    private bool _isCheckDrag;
    private Transform _beforeDragParent;
    private Transform _animGoTran;
    private Vector3 _pressPosition;
    public float duration = 0.2f;
    /// <summary>
    /// Ghost copy of a pressed item, created on the first press and reused for every later press.
    /// </summary>
    private GameObject _animGo;

    private CardEquipItemCtrl _itemCtrl;

    /// <summary>
    /// Load slots keyed by slot index plus one.
    /// </summary>
    private Dictionary<int, CardEquipLoadItemCtrl> _existCtrlDic;
    private List<CardEquipLoadItemCtrl> _existCtrlList;
    /// <summary>
    /// Focused load slot; FocusNewItem unfocuses the previous one when focus moves.
    /// </summary>
    private CardEquipLoadItemCtrl _currFocusItem;

    void Awake()
    {
        title.text = Strings._(Strings.EquipStore);
        changeEquipTip.text = Strings._(Strings.DragToUnload);
        changeEquipTip.gameObject.SetActive(true);
        // Must be set before Init, because showEuipforCurCm sizes the slot column from it.
        _maxUseCountForAOnecard = DataDef.kMaxEquipCount;
    }

    void OnEnable()
    {
        // Instantiate runs OnEnable on an active prefab, so these handlers already exist when Init
        // triggers the first filter; OnDisable removes them so the static events stop calling a
        // disabled panel.
        EquipFilterCtrl.onFilterResult += OnFilterResult;
        EquipFilterCtrl.onBeforFilterResult += BeforeEquipFilter;
        EquipInfoCtrl.onNeedReload += RefreshUIAfterDevelopEquip;
        
    }

    void OnDisable()
    {
        EquipFilterCtrl.onFilterResult -= OnFilterResult;
        EquipFilterCtrl.onBeforFilterResult -= BeforeEquipFilter;
        EquipInfoCtrl.onNeedReload -= RefreshUIAfterDevelopEquip;
    }

    void Start()
    {
        // The coroutine waits one frame, then hides the awakening effect on the left card if Show
        // supplied one.
        StartCoroutine(ActiveFalseJueXingEffect());
    }
    void Update()
    {
        // Recycling is only needed when there are more models than pooled items.
        if (_currChooseList.Count > _createItemCount)
        {
            if (_isCheck)
            {
                // Common decides from _widgets, panelRight and _startDataIndex whether to pull in
                // the previous model (firstRefresh) or the next one (lastRefresh); at most one
                // step happens per frame.
                if (Common.CheckFirstRefresh(_widgets, panelRight,_startDataIndex))
                {
                    firstRefresh();
                }
                else if (Common.CheckLastRefresh<EquipModel>(panelRight, _currChooseList, _widgets, _startDataIndex,
                         _createItemCount))
                {
                    lastRefresh();
                }
            }
        }
    }

    /// <summary>
    /// Parents the prefab at the origin with unit scale and raises its child depths by addDepth;
    /// _leftLoadCardCtrl is assigned here so the coroutine started in Start can reach it.
    /// </summary>
    public static CardEquipCtrl Show(CardInfoBehaviour parentCtrl, Transform parentTr,
        CardModel cm, CardGroupModel group, GroupModelType groupType, int addDepth, LoadCard leftLoadCardCtrl)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/CardInfo/CardEquip")) as GameObject;
        Transform ctrlTr = prefab.transform;
        ctrlTr.parent = parentTr;
        ctrlTr.localPosition = Vector3.zero;
        ctrlTr.localScale = Vector3.one;
        Common.AddDepthOfChilds(prefab, addDepth);
        CardEquipCtrl ctrl = prefab.GetComponent<CardEquipCtrl>();
        ctrl._leftLoadCardCtrl = leftLoadCardCtrl;
        ctrl.Init(parentCtrl, cm, group, groupType, addDepth);

        return ctrl;
    }

    void Init(CardInfoBehaviour parentCtrl, CardModel cm, CardGroupModel group, GroupModelType groupType, int addDepth)
    {
        // Capacity comes from the role's growth attributes at its current level.
        _maxOwnEquipCount = (int) RoleData.GetGrowAttri(RoleData.Own().Lv, "equip_num");
        _parentCtrl = parentCtrl;
        _currCardModel = cm;
        _currGroup = group;
        _groupType = groupType;
        _addDepth = addDepth;

        // Called after the fields above are set, because the filter uses _currGroup and _addDepth.
        initBtnFilter();

        showEuipforCurCm();
    }

    public IEnumerator ActiveFalseJueXingEffect()
    {
        yield return 0;
        if(_leftLoadCardCtrl != null)
        {
            _leftLoadCardCtrl.SetJueXingEffectAnchorActiveStatus(false);
        }
    }
    /// <summary>
    /// 初始化筛选条件并调用筛选结果
    /// </summary>
    void initBtnFilter()
    {
        Dictionary<int, string> useData = new Dictionary<int, string>();
        useData = new Dictionary<int, string>();
        useData[0] = Strings._(Strings.EquipALl);
        useData[1] = Strings._(Strings.EquipUsed);
        useData[2] = Strings._(Strings.EquipNotUsed);
        // A single filter category with three options: 0 all, 1 used, 2 not used.
        EquipFilterData filterUseData = new EquipFilterData(4, 0, Strings._(Strings.EquipStatus), useData, "FilterByUseStatus");

        List<EquipFilterData> filterList = new List<EquipFilterData>();
        filterList.Add(filterUseData);
        // Depth is raised by 20 so the filter draws above the panel's own widgets.
        _filterCtrl = EquipFilterCtrl.Show(filterBtnAnchor, filterList, _addDepth+20,"Default",true,
            110f);
        // The group is assigned before FilterResult so the first filtering pass sees it.
        _filterCtrl.group = _currGroup;
        if (_filterCtrl != null)
        {
            _filterCtrl.FilterResult();
        }

    }

    public Dictionary<int, CardEquipItemCtrl> GetExistItemDic
    {
        get { return _existItmDic; }
    }
    /// <summary>
    /// 筛选结果
    /// </summary>
    /// <param name="equipList"></param>
    void refreshUIAfterFilter(List<EquipModel> equipList)
    {
        // Rebuilds the right list from a filter result, reusing pooled items first; a null list is
        // treated as empty.
        _isCheck = false;

        _startDataIndex = 0;
        _currChooseList = equipList;
        int count = 0;
        if (_currChooseList != null)
        {
            count = _currChooseList.Count;
        }
        else
        {
            _currChooseList = new List<EquipModel>();
        }

        // Shown as count over capacity, for example "37/500".
        equipCountLabel.text = count + "/" + _maxOwnEquipCount;
        if (_existItem == null)
        {
            _existItem = new List<CardEquipItemCtrl>();
        }
        if (_existItmDic == null)
        {
            _existItmDic = new Dictionary<int, CardEquipItemCtrl>();
        }

        Transform gridTr = rightItemAnchor.transform;
        //先把已存在对象利用起来
        for (int j = 0; j < _currChooseList.Count; j++)
        {
            EquipModel model = _currChooseList[j];
            if (_existItem.Count > j)
            {
                _existItem[j].RefreshUi(model, j + 1);
                _existItmDic[model.peid] = _existItem[j];
            }
            else
            {
                if (_existItem.Count < _createItemCount)
                {
                    CardEquipItemCtrl ctrl = CardEquipItemCtrl.Show(this, gridTr, model, _currGroup, _currCardModel,
                        _addDepth, j + 1);
                    // Handlers are attached only when an item is created, so reused items keep the
                    // ones they already have.
                    UIEventListener.Get(ctrl.equipItem).onDrag = onDrag;
                    UIEventListener.Get(ctrl.equipItem).onPress = onPress;
                    UIWidget widget = ctrl.bg;
                    _widgets.Add(widget);
                    _existItmDic[model.peid] = ctrl;
                    _existItem.Add(ctrl);
                }
            }
        }

        //将剩下的隐藏
        for (int i = _currChooseList.Count; i < _existItem.Count; i++)
        {
            _existItem[i].gameObject.SetActive(false);
        }
        // After repositioning the grid and scrolling back to the top, the named coroutine is
        // restarted; stopping by name only works for coroutines started by name.
        rightItemAnchor.Reposition();
        dragPanelRight.ResetPosition();
        StopCoroutine("resetPosition");
        StartCoroutine("resetPosition");

    }
    IEnumerator resetPosition()
    {
        // Waits a frame so the reset grid and panel are in place before Update starts checking for
        // recycling.
        yield return 1;
        _isCheck = true;
    }


    private void onDrag(GameObject go, Vector2 delta)
    {
        // The first delta of a press decides the mode: a mostly horizontal one such as (5, 2)
        // turns off panel scrolling for this item and shows the ghost, and a vertical one leaves
        // normal scrolling.
        if (!_isCheckDrag)
        {
            _isCheckDrag = true;
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                _isLeftRightDrag = true;
                if (go.GetComponent<UIDragPanelContents>().enabled)
                {
                    go.GetComponent<UIDragPanelContents>().enabled = false;
                }
                _animGo.SetActive(true);
            }
            else
            {
                _isLeftRightDrag = false;
            }
        }
        if (_isLeftRightDrag)
        {
            // Keeps the ghost at its current screen depth and places it in the world under the
            // pointer.
            Vector3 curScreenPosition = Input.mousePosition;
            Vector3 worldPosition = Camera.main.WorldToScreenPoint(_animGo.transform.position);
            Vector3 cPos = Camera.main.ScreenToWorldPoint(new Vector3(curScreenPosition.x, curScreenPosition.y,
                                                                   worldPosition.z));
            _animGo.transform.position = cPos;
            return;
        }
    }
    private void onPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            // On press, the pointer and panel positions are recorded, and animItemGo is placed at
            // the item's row plus the panel's scroll offset.
            _pressPosition = Input.mousePosition;
            _rightPanelPosition = panelRight.transform.localPosition;

            Vector3 lp = go.transform.parent.parent.localPosition;
            animItemGo.localPosition = new Vector3(lp.x, lp.y + _rightPanelPosition.y, lp.z);

           
            if (_animGo == null)
            {
                
                // The clone gets depth +10000 so it draws above every list and slot widget.
                _animGo = Instantiate(go) as GameObject;
                Common.AddDepthOfChilds(_animGo, 10000);
            }
            EquipModel model = go.GetComponent<EquipItemCtrl>().getCurEquip();
            EquipItemCtrl ctrl = _animGo.GetComponent<EquipItemCtrl>();
            // The reused ghost is rebound to the pressed item's model each time.
            ctrl.RefreshDataAndUI(model);
            _animGoTran = _animGo.transform;
            _animGoTran.parent = animGoAnchor;
            _animGoTran.localPosition = Vector3.zero;
            _animGoTran.localScale = new Vector3(1, 1, 1);
            _originalPosition = _animGoTran.localPosition;
            // Kept hidden until onDrag detects a horizontal drag.
            _animGo.SetActive(false);

        }
        else
        {
            // On release, direction detection is reset and scrolling is turned back on for the
            // item.
            _isCheckDrag = false;
            go.GetComponent<UIDragPanelContents>().enabled = true;

            Vector3 upPosition = Input.mousePosition;
            // A visible ghost means this press became a horizontal drag.
            if (_animGo != null && _animGo.activeSelf)
            {
                if (_isLeftRightDrag)
                {
                    if (isMoveToLoadPosition(upPosition))
                    {
                        // The pool item is found by the pressed model's peid; WillLoadEquipIndex
                        // returns -1 when no slot can take it, which shows the full tip and tweens
                        // the ghost back.
                        _itemCtrl = _existItmDic[go.GetComponent<EquipItemCtrl>().GetCurrData.peid];
                        int index = _itemCtrl.WillLoadEquipIndex();
                        if (index == -1)
                        {
                            AlertManager.ShowMini(Strings._(Strings.EquipIsFull));
                            moveToBack();
                        }
                        else
                        {
                            _itemCtrl.OnLoad();
                            _animGo.SetActive(false);
                        }
                        
                    }
                    else
                    {
                        moveToBack();
                    }
                }
            }
        }
    }

    private bool isMoveToLoadPosition(Vector3 upPosition)
    {
        // Collects every collider under the release point; a hit on any object named "bg3" counts
        // as a drop on the slot area.
        Ray ray = Camera.main.ScreenPointToRay(upPosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);
        if(hits != null)
        {
            for(int i=0;i<hits.Length;i++)
            {
                GameObject go = hits[i].collider.gameObject;
                if(go.name == "bg3")
                {
                    return true;
                }
            }
        }
        return false;
    }
    #region drag
    void moveToBack()
    {
         // Tweens the ghost back to its anchor and hides it when the tween finishes.
         TweenPosition  tweenPosition = TweenPosition.Begin(_animGo, duration, Vector3.zero);
         tweenPosition.onFinished = setAnimGoActiveFalse;
        _animGo.transform.localPosition = Vector3.zero;
    }
    void setAnimGoActiveFalse(UITweener tween)
    {
        _animGo.SetActive(false);
    }

    #endregion


    void showEuipforCurCm()
    {
        // Builds one load slot per index; when there is no group, or the group has no equipment
        // for this card, an array of empty slots is used.
        _existCtrlDic = new Dictionary<int, CardEquipLoadItemCtrl>();
        _existCtrlList = new List<CardEquipLoadItemCtrl>();
        EquipModel[] equipModelArray = null;
        if (_currGroup != null)
        {
            equipModelArray= _currGroup.GetEquips(_currCardModel.pcId);
        }
        if (equipModelArray == null)
        {
            equipModelArray = new EquipModel[_maxUseCountForAOnecard];
        }
        // More than four slots do not fit, so the left panel becomes draggable.
        if (_maxUseCountForAOnecard > 4)
        {
            dragPanelLeft.enabled = true;
        }
        else
        {
            dragPanelLeft.enabled = false;
        }

        Transform gridTr = leftItemAnchor.transform;
        for (int i = 0; i < _maxUseCountForAOnecard; i++)
        {
            EquipModel model = equipModelArray[i];
            // A slot may receive a null model, meaning it is empty.
            CardEquipLoadItemCtrl ctrl = CardEquipLoadItemCtrl.Show(_parentCtrl, this, gridTr, _currGroup, _groupType, _currCardModel, model, i, _addDepth);
            _existCtrlDic[i + 1] = ctrl;
            _existCtrlList.Add(ctrl);
            leftItemAnchor.repositionNow = true;
        }


    }

    List<EquipModel> BeforeEquipFilter()
    {
        // Pauses recycling and returns the owned equipment minus what other groups hold; the
        // returned list goes to the filter.
        _isCheck = false;
        List<CardGroupModel> groupList = new List<CardGroupModel>();
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
        {
            bool isYuanjun = ShiLiCardGroupEditCtrl.inst.isYuanjunView;
            int groupNum = ShiLiCardGroupEditCtrl.inst.curGroupNum;
            Dictionary<int, ShiliGroupModel> groupDic = ShiLiCardSystem.inst.dicShiliGroups;
            foreach (KeyValuePair<int, ShiliGroupModel> kvp in groupDic)
            {
                if (kvp.Value == null)
                {
                    continue;
                }
                // In the ShiLi edit scene, for the group being edited only the other half is
                // collected (the normal half while the yuanjun view is shown, the yuanjun half
                // otherwise); for every other group both halves are collected.
                if (kvp.Value.groupNormal.num == groupNum)
                {
                    if (isYuanjun)
                    {
                        groupList.Add(kvp.Value.groupNormal);
                    }
                    else
                    {
                        groupList.Add(kvp.Value.groupYuanjun);
                    }
                }
                else
                {
                    groupList.Add(kvp.Value.groupNormal);
                    groupList.Add(kvp.Value.groupYuanjun);
                }
                
            }
        }
        else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
        {
            int groupNum = KuaFucardGroupEditCtrl.inst.curGroupNum;
            Dictionary<int, CardGroupModel> cardGroupDic = KuaFuCardSystem.inst.dicKuaFuGroups;
            foreach (KeyValuePair<int, CardGroupModel> kvp in cardGroupDic)
            {
                if (kvp.Value == null)
                {
                    continue;
                }
                // In the KuaFu edit scene, every group except the one being edited is collected;
                // other scenes collect nothing.
                if (kvp.Value.num != groupNum)
                {
                    groupList.Add(kvp.Value);
                }

            }
        }
        else
        {
            //do nothing
        }
        List<EquipModel> reduceOwnList = new List<EquipModel>();
        for (int i = 0; i < groupList.Count; i++)
        {
            reduceOwnList.AddRange(groupList[i].GetEquipModelList());
        }

        return EquipSystem.GetInstance().GetOwnEquipExceptList(reduceOwnList);

    }


    #region 通知
    void OnFilterResult(List<EquipModel> resultList)
    {
        // Forwards the filter result into the right-list rebuild.
        refreshUIAfterFilter(resultList);
        
    }
    #endregion
    void RefreshUIAfterDevelopEquip(EquipModel beDevelopequip,List<EquipModel> usedMaterialEquips)
    {
        if(_existItmDic != null)
        {
            // Refreshes the list item only if it is active and still shows the developed
            // equipment.
            if(_existItmDic.ContainsKey(beDevelopequip.peid) && isShowingEquip(_existItmDic[beDevelopequip.peid], beDevelopequip.peid))
            {
                _existItmDic[beDevelopequip.peid].RefreshUi(beDevelopequip, -1);
            }
            if(usedMaterialEquips == null)
            {
                return;
            }
            for(int i=0;i<usedMaterialEquips.Count;i++)
            {
                EquipModel model = usedMaterialEquips[i];
                if(model == null)
                {
                    continue;
                }
                // Items showing consumed material equipment are hidden rather than removed from
                // the pool.
                if(_existItmDic.ContainsKey(model.peid) && isShowingEquip(_existItmDic[model.peid], model.peid))
                {
                    _existItmDic[model.peid].gameObject.SetActive(false);
                }
            }
        }
        if(_existCtrlList != null)
        {
            for(int i=0;i<_existCtrlList.Count;i++)
            {
                if(_existCtrlList[i] != null)
                {
                    CardEquipLoadItemCtrl ctrl = _existCtrlList[i];
                    // Only the first slot holding the developed equipment is refreshed.
                    if(ctrl.GetCurrModel != null && ctrl.GetCurrModel.peid == beDevelopequip.peid)
                    {
                        ctrl.RefreshUIWhenModelUp();
                        break;
                    }
                }
            }
        }

    }

    private bool isShowingEquip(CardEquipItemCtrl item, int peid)
    {
        // True only when the item is active and its EquipItemCtrl currently holds the given peid.
        if (item == null || !item.gameObject.activeSelf)
        {
            return false;
        }
        EquipModel shown = item.equipItem.GetComponent<EquipItemCtrl>().GetCurrData;
        return shown != null && shown.peid == peid;
    }

    public CardEquipLoadItemCtrl GetCurrFocusItem
    {
        get { return _currFocusItem; }
    }
    public void FocusNewItem(CardEquipLoadItemCtrl item)
    {
        // The previous slot is unfocused unless it is the same slot; the drag tip stays visible
        // while any slot has focus.
        if(_currFocusItem != null && _currFocusItem != item)
        {
            _currFocusItem.FocusThis(false);
        }
        _currFocusItem = item;
        if(_currFocusItem != null)
        {
            changeEquipTip.gameObject.SetActive(true);
        }
        else
        {
            changeEquipTip.gameObject.SetActive(false);
        }
    }
    public CardEquipLoadItemCtrl GetAnNoEquipItem()
    {
        if(_existCtrlDic == null)
        {
            return null;
        }
        // Returns the first empty slot found, or null when there is none or no slots were built.
        foreach (KeyValuePair<int, CardEquipLoadItemCtrl> kvp in _existCtrlDic)
        {
            CardEquipLoadItemCtrl ctrl = kvp.Value;
            if (ctrl == null)
            {
                continue;
            }

            if (ctrl.isCurrNoEquip)
            {
                return ctrl;
            }
            
        }
        return null;
    }

    void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 35);
    }


    void lastRefresh() 
    {
        // Advances the window by one: with a pool of 10 and start 0→1, model 10 goes into item 0,
        // which then moves down 10/2 = 5 cell heights (integer division) and is rotated to the end
        // of the list.
        _startDataIndex++;
        EquipModel model = _currChooseList[_startDataIndex + _createItemCount - 1];
        _existItem[0].RefreshUi(model, 1);
        _existItmDic[model.peid] = _existItem[0];

        Vector3 lp = _existItem[0].transform.localPosition;
        _existItem[0].transform.localPosition = new Vector3(lp.x, lp.y - _createItemCount / 2 * rightItemAnchor.cellHeight, lp.z);
        setFirstToLast();
    }

       void firstRefresh()
    {
        // Steps the window back: with start 5→4, model 4 goes into the last item, which moves up
        // five cell heights and is rotated to the front.
        _startDataIndex--;
        EquipModel model = _currChooseList[_startDataIndex];
        _existItem[_createItemCount - 1].RefreshUi(model, _createItemCount - 1);
        _existItmDic[model.peid] = _existItem[_createItemCount - 1];

        Vector3 lp = _existItem[_createItemCount - 1].transform.localPosition;
        _existItem[_createItemCount - 1].transform.localPosition = new Vector3(lp.x, lp.y + _createItemCount / 2 * rightItemAnchor.cellHeight, lp.z);
        setLastToFirst();
    }

      private void setLastToFirst()
      {
          // Both lists are rotated together so _widgets[i] stays the background of _existItem[i].
          Common.SetLastToFirst(_widgets);
          Common.SetLastToFirst(_existItem);
    }

      private void setFirstToLast()
      {
          Common.SetFirstToLast(_widgets);
          Common.SetFirstToLast(_existItem);
      }
}
