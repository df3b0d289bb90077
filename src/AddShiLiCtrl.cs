/*
 * Shows a scrolling list of ShiLi entries fetched from the server page by page, and lets the user
 * search it by name or ID. Only eight rows are ever created. As the panel scrolls, Update checks
 * whether the second or the second-last row is visible and moves the row at the opposite end
 * across the list, filling it with the next or previous data entry, so _startDataIndex always
 * names the entry in the top row. Paging replies are appended to both the default list and the
 * display list. A search replaces only the display list, and clearing the search copies the
 * default list back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class AddShiLiCtrl : MonoBehaviour
{
    public UIGrid ItemGrid;
    public UIInput DiscoveryInput;
    public UIPanel ItemPanel;
    public UILabel DiscoveryBtnLabel;
    public UILabel SearchBtnLabel;

    //当前总页数
    private int _currentTotalPage;
    /// <summary>
    /// Page numbers start at 1; LookMoreShiLiInfo raises this before each extra request, and
    /// CheckDownRefresh compares it with _currentTotalPage to stop paging.
    /// </summary>
    private int _currentApplyPage = 1;
    //是否处于搜索状态
    private bool _IsDiscovery;
    //申请类型，1-申请，2-发现
    private int _applyType = 1;

    //显示在界面的势力数据列表
    private List<ShiLiData> _currentShiLiDataList = new List<ShiLiData>();
    //数据库中的势力数据列表
    private List<ShiLiData> _defaultShiLiDatasList = new List<ShiLiData>();
    //需要创建的势力的数量
    private int _createItemCount = 8;
    //取数据时的偏移量
    private int _startDataIndex;
    /// <summary>
    /// How few entries may remain below the bottom row before the next page is requested; with 1, a
    /// page is asked for when only one hidden entry is left.
    /// </summary>
    private int _limDeltaCountShowAndData = 1;

    //势力信息列表容器
    private List<ShiLiInfoItemCtrl> _shiLiInfoItemList = new List<ShiLiInfoItemCtrl>();
    /// <summary>
    /// Background widgets of the rows, kept parallel to _shiLiInfoItemList; both lists stay in
    /// top-to-bottom screen order, which the rotations in DownRefresh and UpRefresh preserve.
    /// </summary>
    private List<UIWidget> _shiLiInfoItemWidgetList = new List<UIWidget>();

    //物品容器的初始位置
    private Vector3 _itemPanelOrginalPos = Vector3.zero;
    /// <summary>
    /// Saved in InitUI before any scrolling, so ResetItems can put the panel back at the top.
    /// </summary>
    private Vector4 _itemPanelOriginalClip = Vector4.zero;

    private string _maxDiscoverText = string.Empty;
    void Awake()
    {
        initAwake();
    }

    private void initAwake()
    {
        SearchBtnLabel.text = Strings._(Strings.Search);
    }

    // Update is called once per frame
    void Update()
    {
        // The upward check runs first, and at most one row moves per frame, so a fast scroll is
        // caught up over several frames.
        if (CheckUpRefresh())
        {
            UpRefresh();
        }
        else if (CheckDownRefresh())
        {
            DownRefresh();
        }
    }

    public static void Show(Transform anchor)
    {
        GameObject obj = Instantiate(Resources.Load("ScenePrefabs/ShiLi/AddShiLi")) as GameObject;
        var trans = obj.transform;
        trans.parent = anchor;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;

        AddShiLiCtrl ctrlIns = obj.GetComponent<AddShiLiCtrl>();
        // InitUI runs right after instantiation, so the rows and widget list exist before the
        // first Update reads them.
        ctrlIns.InitUI();
    }

    private void InitUI()
    {
        _IsDiscovery = false;
        _currentApplyPage = 1;
        _startDataIndex = 0;
        _maxDiscoverText = string.Empty;

        _itemPanelOrginalPos = ItemPanel.transform.localPosition;
        _itemPanelOriginalClip = ItemPanel.clipRange;

        ShowLabelContent();

        // Rows are created before the request is sent, because the callback's ShowShiLiInfos
        // indexes all eight of them.
        CreateShiLiItems();

        ReQuestShiLiData();
    }

    private void ShowLabelContent()
    {
        DiscoveryBtnLabel.text = Strings._(Strings.SearchStr);
    }

    private void ReQuestShiLiData()
    {
        // Always resets to the normal listing type; the request content is "type#page", for
        // example "1#1" for the first page.
        _applyType = 1;
        string content = _applyType + "#" + _currentApplyPage;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ApplyShiLiInfos, false, content,
            delegate(ushort m, ushort s, Dictionary<string, object> rst)
            {
                // Both lists are cleared even when rst is null, so a failed request leaves an
                // empty list with every row hidden.
                _defaultShiLiDatasList.Clear();                
                _currentShiLiDataList.Clear();
                if(rst != null)
                {
                    //解析数据
                    Dictionary<string, object> shiliInfos = rst["unions"] as Dictionary<string, object>;
                    _currentTotalPage = int.Parse(rst["GroupsPageMax"].ToString());
                    _defaultShiLiDatasList = GetShiLiData(shiliInfos);  
                }            

                //复制会用于显示的数据列表
                for(int i = 0;i< _defaultShiLiDatasList.Count; i++)
                {
                    // The display list holds the same ShiLiData objects as the default list
                    // (ShiLiData is a reference type), so a HasApply change made through
                    // RefreshShiLiDataForApply is seen by both.
                    _currentShiLiDataList.Add(_defaultShiLiDatasList[i]);
                }
                RefreshInfo();
            }, null, true);
    }

    /// <summary>
    /// 从请求到的数据中返回势力列表
    /// </summary>
    /// <param name="shiLiInfos"></param>
    /// <returns></returns>
    private List<ShiLiData> GetShiLiData(Dictionary<string, object> shiLiInfos)
    {
        // Each key is an ID string and each value is a list read by position, indexes 0 to 13 in
        // the order below; a shorter list or a non-numeric value in an int field throws.
        List<ShiLiData> shiLiDataList = new List<ShiLiData>();
        foreach (var info in shiLiInfos)
        {
            var values = info.Value as List<object>;
            ShiLiData item = new ShiLiData();
            item.Id = int.Parse(info.Key);
            item.Name = values[0].ToString();
            item.Player_id = int.Parse(values[1].ToString());
            item.Groups_level = int.Parse(values[2].ToString());
            item.Players_now = int.Parse(values[3].ToString());
            item.Players_max = int.Parse(values[4].ToString());
            item.Flag_img = values[5].ToString();
            item.Notice = values[6].ToString();
            item.Create_time = int.Parse(values[7].ToString());
            item.Nick_name = values[8].ToString();
            item.Vip = int.Parse(values[9].ToString());
            item.HasApply = int.Parse(values[10].ToString());
            item.FightPower = int.Parse(values[11].ToString());
            item.People = int.Parse(values[12].ToString());
            item.Player_level = int.Parse(values[13].ToString());

            shiLiDataList.Add(item);
        }

        return shiLiDataList;
    }

    private void RefreshInfo()
    {
        SortShiLiData();
        ShowShiLiInfos();
    }

    /// <summary>
    /// 对势力进行排序,将已申请的势力放在最前
    /// </summary>
    private void SortShiLiData()
    {
        // applyIndex doubles as the not-found marker: it stays 0 when no entry has HasApply 1, and
        // an applied entry already at index 0 needs no move either.
        int applyIndex = 0;
        ShiLiData item = null;

        for (int i = 0; i < _currentShiLiDataList.Count; i++)
        {
            if (_currentShiLiDataList[i].HasApply == 1)
            {
                applyIndex = i;
                item = _currentShiLiDataList[i];
                break;
            }
        }

        if(applyIndex == 0)
        {
            return;
        }
        else
        {
            // Only the first applied entry moves; for example, [a,b,c,d] with d applied becomes
            // [d,a,b,c], and the others keep their order.
            _currentShiLiDataList.RemoveAt(applyIndex);
            _currentShiLiDataList.Insert(0, item);
        }
    }

    private void CreateShiLiItems()
    {
        Vector3 startPos = Vector3.zero;
        for (int i = 0; i < _createItemCount; i++)
        {
            ShiLiInfoItemCtrl ctrlIns = ShiLiInfoItemCtrl.Show(ItemGrid.transform, this);
            ctrlIns.gameObject.name = "Item_" + i;
            // Row i sits at y = -i * cellHeight, the same layout ResetItems restores, and stays
            // hidden until ShowShiLiInfos fills it.
            ctrlIns.gameObject.transform.localPosition = new Vector3(startPos.x, startPos.y - i * ItemGrid.cellHeight, startPos.z);
            ctrlIns.gameObject.SetActive(false);
            _shiLiInfoItemList.Add(ctrlIns);          
            _shiLiInfoItemWidgetList.Add(ctrlIns.Bg.GetComponent<UIWidget>());
        }
    }

    private void ResetItems()
    {
        _startDataIndex = 0;
        // Scrolling rotates the list order, but the rows' child order in the grid keeps creation
        // order, so both lists are rebuilt from the children and each row is moved back to y = -i
        // * cellHeight.
        _shiLiInfoItemList.Clear();
        _shiLiInfoItemWidgetList.Clear();
        // Restoring the panel position and clip scrolls back to the top, matching _startDataIndex
        // 0.
        ItemPanel.transform.localPosition = _itemPanelOrginalPos;
        ItemPanel.clipRange = _itemPanelOriginalClip;

        var children = ItemGrid.transform;
        int childCount = children.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var shiL = children.GetChild(i).GetComponent<ShiLiInfoItemCtrl>();
            var shiLPos = shiL.transform.localPosition;
            shiL.transform.localPosition = new Vector3(shiLPos.x, -i * ItemGrid.cellHeight, shiLPos.z);
            _shiLiInfoItemList.Add(shiL);
            _shiLiInfoItemWidgetList.Add(shiL.Bg.GetComponent<UIWidget>());
        }       
    }

    private void ShowShiLiInfos()
    {
        // Fills the rows from data index 0, which is right only while _startDataIndex is 0, as
        // after InitUI or ResetItems; rows past the end of the data are hidden.
        for(int i = 0;i < _createItemCount; i++)
        {
            if (i >= _currentShiLiDataList.Count)
            {
                _shiLiInfoItemList[i].gameObject.SetActive(false);
            }
            else
            {
                var shiLi = _shiLiInfoItemList[i];
                shiLi.gameObject.SetActive(true);
                shiLi.SetShiLiItem(_currentShiLiDataList[i]);
            }
        }
    }

    private bool CheckDownRefresh()
    {
        bool isNeedRefresh = false;

        // The second-last row (index 6 of 8) is the trigger, so a row is moved while there is
        // still one row of margin below it.
        UIWidget lastVisibleWidget = _shiLiInfoItemWidgetList[_createItemCount - 2];
        if (lastVisibleWidget != null && ItemPanel.IsVisible(lastVisibleWidget))
        {
            // Counts the entries not yet shown below the window; for example, 10 entries at
            // _startDataIndex 0 give 10 - 0 - 8 = 2, so a row moves; at index 1 the count is 1,
            // which also requests the next page; at index 2 it is 0 and scrolling down stops.
            int delValue = _currentShiLiDataList.Count - _startDataIndex - _createItemCount;

            if (delValue > 0)
            {
                // Search results (_applyType 2) are never paged.
                if(delValue <= _limDeltaCountShowAndData && _currentApplyPage < _currentTotalPage && _applyType == 1)
                {
                    //剩余数据不足并且还有更多页，则请求更多的数据
                    LookMoreShiLiInfo();
                }
                isNeedRefresh = true;
            }
        }

        return isNeedRefresh;
    }

    private bool CheckUpRefresh()
    {
        bool isNeedRefresh = false;
        // The second row is the trigger; at _startDataIndex 0 nothing lies above the first entry,
        // so no row moves.
        UIWidget firstVisibleWidget = _shiLiInfoItemWidgetList[1];
        if (firstVisibleWidget != null && ItemPanel.IsVisible(firstVisibleWidget))
        {
            //当此时脚标>0，上拉才是有效的
            if (_startDataIndex > 0)
            {
                isNeedRefresh = true;
            }
        }

        return isNeedRefresh;
    }

    private void DownRefresh()
    {
        // The top row is recycled: after the increment it shows entry _startDataIndex + 7, the new
        // bottom of the window, and drops eight cell heights; for example, going from index 0 to
        // 1, the row at y 0 moves to y -8 * cellHeight and shows entry 8.
        _startDataIndex++;

        //把第一个物品设置到最后一个物体后面
        _shiLiInfoItemList[0].SetShiLiItem(_currentShiLiDataList[_startDataIndex + _createItemCount - 1]);
        Vector3 pos = _shiLiInfoItemList[0].transform.localPosition;
        _shiLiInfoItemList[0].transform.localPosition = new Vector3(pos.x, pos.y - _createItemCount * ItemGrid.cellHeight, pos.z);

        //改变在列表中的位置
        List<ShiLiInfoItemCtrl> tempList = new List<ShiLiInfoItemCtrl>();
        List<UIWidget> tempWidgetList = new List<UIWidget>();

        // Rotating both lists left keeps index 0 as the top row and keeps the widget list in step,
        // which the visibility checks depend on.
        for (int i = 1; i < _createItemCount; i++)
        {
            tempList.Add(_shiLiInfoItemList[i]);
            tempWidgetList.Add(_shiLiInfoItemList[i].Bg.GetComponent<UIWidget>());
        }
        tempList.Add(_shiLiInfoItemList[0]);
        tempWidgetList.Add(_shiLiInfoItemList[0].Bg.GetComponent<UIWidget>());
        _shiLiInfoItemList.Clear();
        _shiLiInfoItemList = tempList;

        _shiLiInfoItemWidgetList.Clear();
        _shiLiInfoItemWidgetList = tempWidgetList;
    }

    private void UpRefresh()
    {
        // Mirror of DownRefresh: after the decrement, the bottom row shows entry _startDataIndex
        // and rises eight cell heights to sit above the current top row.
        _startDataIndex--;
        //把最后一个物品设置到第一个物体前面
        int lastIndex = _createItemCount - 1;
        _shiLiInfoItemList[lastIndex].SetShiLiItem(_currentShiLiDataList[_startDataIndex]);
        Vector3 pos = _shiLiInfoItemList[lastIndex].transform.localPosition;
        _shiLiInfoItemList[lastIndex].transform.localPosition = new Vector3(pos.x, pos.y + _createItemCount * ItemGrid.cellHeight, pos.z);


        //改变在列表中的位置
        List<ShiLiInfoItemCtrl> tempList = new List<ShiLiInfoItemCtrl>();
        List<UIWidget> tempWidgetList = new List<UIWidget>();

        // Rotating right puts the moved row at index 0.
        tempList.Add(_shiLiInfoItemList[lastIndex]);
        tempWidgetList.Add(_shiLiInfoItemList[lastIndex].Bg.GetComponent<UIWidget>());

        for (int i = 0; i < lastIndex; i++)
        {
            tempList.Add(_shiLiInfoItemList[i]);
            tempWidgetList.Add(_shiLiInfoItemList[i].Bg.GetComponent<UIWidget>());
        }
        _shiLiInfoItemList.Clear();
        _shiLiInfoItemList = tempList;

        _shiLiInfoItemWidgetList.Clear();
        _shiLiInfoItemWidgetList = tempWidgetList;        
    }

    /// <summary>
    /// 查看更多的势力信息
    /// </summary>
    private void LookMoreShiLiInfo()
    {
        string content = string.Empty;

        // The page counter is raised before the request goes out. The reply is appended to both
        // lists without sorting or redrawing, and the new entries appear as DownRefresh reaches
        // them.
        _currentApplyPage++;
        content = _applyType + "#" + _currentApplyPage;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ApplyShiLiInfos, false, content, delegate (ushort m, ushort s, Dictionary<string, object> rst)
        {
            if (rst != null)
            {
                Dictionary<string, object> shiliInfos = rst["unions"] as Dictionary<string, object>;
                var shiLiDataList = GetShiLiData(shiliInfos);

                for (int i = 0; i < shiLiDataList.Count; i++)
                {
                    _currentShiLiDataList.Add(shiLiDataList[i]);
                    _defaultShiLiDatasList.Add(shiLiDataList[i]);
                }
            }
        }, null, true);
    }

    private void OnClickDiscoveryBtn()
    {
        string content = DiscoveryInput.text;

        // Empty input only shows a hint; otherwise the request content is "2#" followed by the
        // typed text.
        if (content == string.Empty)
        {
            //请输入势力名或势力ID
            AlertManager.ShowMini(Strings._(Strings.SearchTextNone));
        }
        else
        {
            _IsDiscovery = true;
            _applyType = 2;
            string commonStr = _applyType + "#" + content;
            DataHelper.GetInstance().RequestCommon(CommonReqType.ApplyShiLiInfos, false, commonStr,
                delegate (ushort m, ushort s, Dictionary<string, object> rst)
                {
                    if (rst != null)
                    {
                        Dictionary<string, object> shiliInfos = rst["unions"] as Dictionary<string, object>;
                        _currentShiLiDataList.Clear();
                        // Search results replace only the display list, as new objects; the
                        // default list keeps the paged listing for when the search is cleared.
                        _currentShiLiDataList = GetShiLiData(shiliInfos);

                        // ResetItems must run before RefreshInfo, so the rows are back in creation
                        // order and _startDataIndex is 0 when ShowShiLiInfos fills them from index
                        // 0.
                        ResetItems();
                        RefreshInfo();
                    }
                    else
                    {
                        // A null reply leaves the displayed list as it was, returns to normal
                        // listing mode and clears the input.
                        AlertManager.ShowMini(Strings._(Strings.NoneRelativeShiLiInfo));

                        _IsDiscovery = false;
                        _applyType = 1;
                        DiscoveryInput.text = string.Empty;
                    }
                }, null, true);
        }
    }

    private void OnDiscoverInputChange(UIInput inputCtrl)
    {
        // 清空搜索内容后,恢复默认列表
        string content = inputCtrl.text;
        // Acts only when the input becomes empty while search results are shown: the display list
        // is refilled from the default list, then the rows and scroll are reset as after a search.
        if (content == string.Empty && _IsDiscovery)
        {
            print(inputCtrl);
            _IsDiscovery = false;
            // The page counter keeps the last page loaded, as the default list still holds every
            // page loaded so far.
            _applyType = 1;

            _currentShiLiDataList.Clear();
            for (int i = 0; i < _defaultShiLiDatasList.Count; i++)
            {
                _currentShiLiDataList.Add(_defaultShiLiDatasList[i]);
            }

            ResetItems();
            RefreshInfo();
        }
    }

    public void RefreshShiLiDataForApply(ShiLiData data)
    {
        for (int i = 0; i < _defaultShiLiDatasList.Count; i++)
        {
            // Matches by Id and stops at the first match; because the default list is what gets
            // copied back when a search is cleared, the applied state carries over after a search.
            if (_defaultShiLiDatasList[i].Id == data.Id)
            {
                _defaultShiLiDatasList[i].HasApply = data.HasApply;
                break;
            }
        }
    }
    /// <summary>
    /// 打开帮助
    /// </summary>
    private void OnClickHelp()
    {
        // Opens the help view through HelpCtrl with fixed arguments.
        HelpCtrl.GetInstance(false, string.Empty, 26, 1f, true, string.Empty, 0f, 0f);
    }
}
