/*
 * Shows the pending join applications of the player's ShiLi as a recycled list of nine rows, lets
 * the player approve or reject them, and toggles the no-check state. Show instantiates the prefab,
 * and InitUI records the panel's starting position and clip, creates the nine hidden rows and then
 * requests the list. The response fills _currentMemberCheckDataList, and ShowMemberCheckInfo binds
 * its first nine entries. While the list scrolls, Update moves one row from one end to the other
 * and rebinds it, with _startDataIndex tracking which entry sits in the top row. After a
 * successful approve or reject, a row calls RefreshMemberCheckData, which drops the entry and
 * rebuilds the rows from the top.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one applicant as parsed by GetMemberCheckData: PlayerId is the key in apply_members, and
/// the other fields come from positions 0 to 8 of its value list, in declaration order.
/// </summary>
public class ShiLiMemberCheckData
{
    public int PlayerId;
    public int Allowed_count;
    public int Refuse_count;
    public int ApplyTime;
    public string Nick_name;
    public int Level;
    public int VipLevel;
    public int FaceIndex;
    public int Fight_capacity;
    public int Resource_num;
}

public class ShiLiNZ_CheckMemberCtrl : MonoBehaviour
{
    public UIGrid ItemGrid;
    public UIPanel ItemPanel;
    public GameObject NoCheckBtn;
    public GameObject AllDisagreeBtn;
    public UILabel NoCheckBtnLabel;
    public UILabel AlldisagreeBtnLabel;
    public UILabel TipLabel;

    public GameObject NoCheckBtnNoBg;
    public GameObject AllDisagreeBtnNoBg;

    /// <summary>
    /// Sent as the argument of ReQuestShiLiCheckMember: 0 when the list is loaded and 3 for the
    /// reject-all button.
    /// </summary>
    private int _checkMemberParms;
    /// <summary>
    /// Read from NotVerify and changed between 0 and 1 by OnClickNoCheckBtn; SetNoCheckBtnLabel
    /// picks the button text from it.
    /// </summary>
    private int _noCheckState;
    /// <summary>
    /// Read from PlayerRight; a value of 1 hides NoCheckBtnNoBg and AllDisagreeBtnNoBg.
    /// </summary>
    private int _operatePower;
    /// <summary>
    /// Stays between 0 and Count minus 9 while scrolling, because DownRefresh runs only while
    /// entries remain past the bottom row and UpRefresh runs only while the start is above 0.
    /// </summary>
    private int _startDataIndex;//展示数据集的起点数据引索

    private ShiLiNeiZhengCtrl _parentCtrl;

    List<ShiLiMemberCheckData> _currentMemberCheckDataList = new List<ShiLiMemberCheckData>();
    /// <summary>
    /// Rows in on-screen order from top to bottom; DownRefresh and UpRefresh rotate this list so
    /// that index 0 stays the topmost row and index 8 the bottom one.
    /// </summary>
    List<ShiLiNZ_CheckMemberItemCtrl> _shiLiMemberCheckItemList = new List<ShiLiNZ_CheckMemberItemCtrl>();
    /// <summary>
    /// Kept index-aligned with the row list, since the refresh checks test visibility by index.
    /// </summary>
    List<UIWidget> _shiLiMemberCheckItemWidgetList = new List<UIWidget>(); //表格的背景widget

    /// <summary>
    /// Serves both as the size of the row pool and as the distance, in cells, that a recycled row
    /// jumps; DownRefresh and UpRefresh move a row by this many cellHeights.
    /// </summary>
    private int _createItemCount = 9;//常规创建的行数
    private int _limDeltaCountShowAndData = 1;
    /// <summary>
    /// Captured in InitUI before any scrolling so that ResetItems can return the panel to the top.
    /// </summary>
    private Vector3 _itemPanelOrginalPos = Vector3.zero;//panel初始时的位置
    private Vector4 _itemPanelOriginalClip = Vector4.zero;//panel初始时的裁剪位置

    /// <summary>
    /// Tests at most one direction per frame, so a fast drag recycles one row each frame; up takes
    /// priority when both apply.
    /// </summary>
    void Update()
    {
        if(CheckUpRefresh())
        {
            UpRefresh();
        }
        else if (CheckDownRefresh())
        {
            DownRefresh();
        }
    }

    /// <summary>
    /// Places the panel under anchor with zero local position and unit scale. InitUI runs in the
    /// same call, so the rows exist before the first Update reads the widget list.
    /// </summary>
    public static void Show(ShiLiNeiZhengCtrl parentCtrl, Transform anchor)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiNZ_CheckMember"));
        Transform t = go.transform;
        t.parent = anchor;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        ShiLiNZ_CheckMemberCtrl ctrl = go.GetComponent<ShiLiNZ_CheckMemberCtrl>();
        ctrl.InitUI(parentCtrl);
    }

    private void InitUI(ShiLiNeiZhengCtrl parentCtrl)
    {
        _parentCtrl = parentCtrl;
        // Both buttons stay hidden until the first list response arrives, and that callback shows
        // them.
        NoCheckBtn.SetActive(false);
        AllDisagreeBtn.SetActive(false);
        _startDataIndex = 0;
        // The panel position and clip must be saved before any row is created or scrolled, because
        // ResetItems restores exactly these values.
        _itemPanelOrginalPos = ItemPanel.transform.localPosition;
        _itemPanelOriginalClip = ItemPanel.clipRange;
        ShowLabelContent();
        // Rows are created before the request so that the response callback and Update can index
        // all nine of them.
        CreatCheckMemberItem();
        ReQuestCheckMemberData();
    }

    private void ShowLabelContent()
    {
        AlldisagreeBtnLabel.text = Strings._(Strings.AllDisagree);
    }

    private void ReQuestCheckMemberData()
    {
        _checkMemberParms = 0;
        // The callback rebuilds the list from scratch; with a null result it still clears the list
        // and shows the empty tip.
        DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiCheckMember, false, _checkMemberParms.ToString(),
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                NoCheckBtn.SetActive(true);
                AllDisagreeBtn.SetActive(true);
                _currentMemberCheckDataList.Clear();
                if (rst != null)
                {
                    if (rst.ContainsKey("headdef"))
                    {
                        // headdef is a comma-separated string: fields 0 and 1 go to
                        // ResetShiLiInfo, and field 2, when present, is parsed as an int and
                        // passed to the parent's SetBtnsStatus.
                        string str = rst["headdef"].ToString();
                        string[] strList = str.Split(',');
                        if (strList.Length > 1)
                        {
                            string icon = strList[0];
                            string frame = strList[1];
                            RoleData.Own().ResetShiLiInfo(icon, frame);
                        }

                        if (strList.Length > 2)
                        {
                            int right = int.Parse(strList[2]);
                            _parentCtrl.SetBtnsStatus(right);
                        }
                    }
                    // PlayerRight, NotVerify and apply_members are read whenever rst is not null,
                    // so a response without them throws from the indexer or int.Parse.
                    _operatePower = int.Parse(rst["PlayerRight"].ToString());
                    if(_operatePower == 1)
                    {
                        NoCheckBtnNoBg.SetActive(false);
                        AllDisagreeBtnNoBg.SetActive(false);
                    }
                    _noCheckState = int.Parse(rst["NotVerify"].ToString());
                    SetNoCheckBtnLabel();
                    // An empty apply_members value means there are no applicants. Otherwise the
                    // value is cast to a dictionary of player id to value list, and its entries
                    // are appended one by one.
                    if (rst["apply_members"].ToString() != string.Empty)
                    {
                        Dictionary<string, object> memberCheckDatas = rst["apply_members"] as Dictionary<string, object>;
                        List<ShiLiMemberCheckData> currentDatas = GetMemberCheckData(memberCheckDatas);
                        for (int j = 0; j < currentDatas.Count; j++)
                        {
                            _currentMemberCheckDataList.Add(currentDatas[j]);
                        }
                    }
                }
                ShowMemberCheckInfo();
            },
            null, true);
    }

    /// <summary>
    /// Turns each apply_members entry into one ShiLiMemberCheckData, in the dictionary's
    /// enumeration order. The key must parse as an int and the value must be a list of at least
    /// nine items, or int.Parse or the indexer throws.
    /// </summary>
    private List<ShiLiMemberCheckData> GetMemberCheckData(Dictionary<string, object> memberCheckDatas)
    {
        List<ShiLiMemberCheckData> dataList = new List<ShiLiMemberCheckData>();
        foreach (var info in memberCheckDatas)
        {
            List<object> infoData = info.Value as List<object>;
            ShiLiMemberCheckData data = new ShiLiMemberCheckData();
            data.PlayerId = int.Parse(info.Key);
            data.Allowed_count = int.Parse(infoData[0].ToString());
            data.Refuse_count = int.Parse(infoData[1].ToString());
            data.ApplyTime = int.Parse(infoData[2].ToString());
            data.Nick_name = infoData[3].ToString();
            data.Level = int.Parse(infoData[4].ToString());
            data.VipLevel = int.Parse(infoData[5].ToString());
            data.FaceIndex = int.Parse(infoData[6].ToString());
            data.Fight_capacity = int.Parse(infoData[7].ToString());
            data.Resource_num = int.Parse(infoData[8].ToString());
            dataList.Add(data);
        }
        return dataList;
    }

    /// <summary>
    /// Each row is stacked one cellHeight below the previous one, so with a cellHeight of 100, row
    /// 3 sits at y = -300. Rows start hidden and are shown by ShowMemberCheckInfo.
    /// </summary>
    private void CreatCheckMemberItem()
    {
        Vector3 orginalPos = Vector3.zero;
        for (int i = 0; i < _createItemCount; i++)
        {
            ShiLiNZ_CheckMemberItemCtrl memberItem = ShiLiNZ_CheckMemberItemCtrl.Show(ItemGrid.transform, this);
            memberItem.gameObject.name = "Item_" + i;
            memberItem.transform.localPosition = new Vector3(orginalPos.x, orginalPos.y - i * ItemGrid.cellHeight, orginalPos.z);
            memberItem.gameObject.SetActive(false);
            _shiLiMemberCheckItemList.Add(memberItem);
            _shiLiMemberCheckItemWidgetList.Add(memberItem.Bg.GetComponent<UIWidget>());
        }
    }

    /// <summary>
    /// Binds data entries 0 to 8 to rows 0 to 8 and hides rows without data. It ignores
    /// _startDataIndex and binds from the start of the list, which is why RefreshMemberCheckData
    /// resets the rows first.
    /// </summary>
    private void ShowMemberCheckInfo()
    {
        TipLabel.text = string.Empty;
        // With no entries, the tip text is shown and the loop below hides all nine rows.
        if(_currentMemberCheckDataList.Count == 0 || _currentMemberCheckDataList == null)
        {
            TipLabel.text = Strings._(Strings.NoApplyShiliInfo);
        }
        for (int i = 0; i < _createItemCount; i++)
        {
            if (i < _currentMemberCheckDataList.Count)
            {
                _shiLiMemberCheckItemList[i].gameObject.SetActive(true);
                _shiLiMemberCheckItemList[i].SetShiLiCheckMemberItem(_currentMemberCheckDataList[i]);
            }
            else
            {
                _shiLiMemberCheckItemList[i].gameObject.SetActive(false);
            }
        }
    }

    //重置items
    private void ResetItems()
    {
        // Returns the view to the top. It sets the start index to 0, restores the panel position
        // and clip, and rebuilds both row lists from the grid's children in sibling order, with
        // child i placed at y = -i * cellHeight to undo the shifts made by scrolling.
        _startDataIndex = 0;
        _shiLiMemberCheckItemList.Clear();
        _shiLiMemberCheckItemWidgetList.Clear();
        ItemPanel.transform.localPosition = _itemPanelOrginalPos;
        ItemPanel.clipRange = _itemPanelOriginalClip;
        Transform itemGridTransform = ItemGrid.transform;
        for (int i = 0; i < itemGridTransform.childCount; i++)
        {
            ShiLiNZ_CheckMemberItemCtrl item = itemGridTransform.GetChild(i).GetComponent<ShiLiNZ_CheckMemberItemCtrl>();
            Vector3 currentLocalPos = item.transform.localPosition;
            item.transform.localPosition = new Vector3(currentLocalPos.x, -i * ItemGrid.cellHeight, currentLocalPos.z);
            _shiLiMemberCheckItemList.Add(item);
            _shiLiMemberCheckItemWidgetList.Add(item.Bg.GetComponent<UIWidget>());
        }
    }

    //刷新申请信息
    public void RefreshMemberCheckData(ShiLiMemberCheckData data)
    {
        // Finds the entry with the same PlayerId, removes it and redraws from the top. The break
        // is needed because the list was just modified; if no entry matches, nothing changes.
        for(int i = 0; i < _currentMemberCheckDataList.Count; i++)
        {
            ShiLiMemberCheckData tmpData = _currentMemberCheckDataList[i];
            if(tmpData.PlayerId == data.PlayerId)
            {
                _currentMemberCheckDataList.Remove(tmpData);
                ResetItems();
                ShowMemberCheckInfo();
                break;
            }
        }
    }

    //判断是否需要向下刷新
    private bool CheckDownRefresh()
    {
        bool ret = false;
        // Index 7 is the second-to-last of the nine rows. Once it is visible and entries remain
        // beyond the bottom row, the list scrolls down one step. For example, with 12 entries and
        // a start of 0, 12 - 0 - 9 = 3, so three down refreshes can happen before num reaches 0.
        UIWidget item = _shiLiMemberCheckItemWidgetList[7];
        if (item != null && ItemPanel.IsVisible(item))
        {
            int num = _currentMemberCheckDataList.Count - _startDataIndex - _createItemCount;
            if (num > 0)
            {
                ret = true;
            }
        }
        return ret;
    }

    //判断是否需要向上刷新
    private bool CheckUpRefresh()
    {
        bool ret = false;
        // Index 1 is the second row from the top; when it becomes visible and earlier entries
        // exist, the list scrolls up one step.
        UIWidget item = _shiLiMemberCheckItemWidgetList[1];
        if (item != null && _startDataIndex > 0 && ItemPanel.IsVisible(item))
        {
            ret = true;
        }
        return ret;
    }

    //向下刷新 数据和item都按顺序排
    private void DownRefresh()
    {
        // The top row is reused for the entry just past the bottom row. Moving the start from 0 to
        // 1 binds entry 1 + 9 - 1 = 9 and drops the row nine cellHeights, directly under the old
        // bottom row.
        _startDataIndex += 1;
        _shiLiMemberCheckItemList[0].SetShiLiCheckMemberItem(_currentMemberCheckDataList[_startDataIndex + _createItemCount - 1]);
        Vector3 currentLocalPos = _shiLiMemberCheckItemList[0].transform.localPosition;
        _shiLiMemberCheckItemList[0].transform.localPosition = new Vector3(currentLocalPos.x,
            currentLocalPos.y - _createItemCount * ItemGrid.cellHeight, currentLocalPos.z);
        // Rebuilding the lists with the old top row moved to the end keeps list order equal to
        // on-screen order, which CheckDownRefresh and CheckUpRefresh depend on.
        List<ShiLiNZ_CheckMemberItemCtrl> childControllerList = new List<ShiLiNZ_CheckMemberItemCtrl>();
        List<UIWidget> childWidgetList = new List<UIWidget>();
        for (int i = 1; i < _createItemCount; i++)
        {
            childControllerList.Add(_shiLiMemberCheckItemList[i]);
            childWidgetList.Add(_shiLiMemberCheckItemList[i].Bg.GetComponent<UIWidget>());
        }
        childControllerList.Add(_shiLiMemberCheckItemList[0]);
        childWidgetList.Add(_shiLiMemberCheckItemList[0].Bg.GetComponent<UIWidget>());

        _shiLiMemberCheckItemList.Clear();
        _shiLiMemberCheckItemList = childControllerList;
        _shiLiMemberCheckItemWidgetList.Clear();
        _shiLiMemberCheckItemWidgetList = childWidgetList;
    }

    private void UpRefresh()
    {
        // Mirrors DownRefresh: the bottom row (index 8) takes the entry just above the top row.
        // For example, start 3 becomes 2 and entry 2 is bound; the row then rises nine cellHeights
        // to sit above the old top row and moves to the front of both lists.
        _startDataIndex -= 1;
        int upItemIndex = _createItemCount - 1;
        _shiLiMemberCheckItemList[upItemIndex].SetShiLiCheckMemberItem(_currentMemberCheckDataList[_startDataIndex]);
        Vector3 currentLocalPos = _shiLiMemberCheckItemList[upItemIndex].transform.localPosition;
        _shiLiMemberCheckItemList[upItemIndex].transform.localPosition = new Vector3(currentLocalPos.x,
            currentLocalPos.y + _createItemCount * ItemGrid.cellHeight, currentLocalPos.z);
        List<ShiLiNZ_CheckMemberItemCtrl> childControllerList = new List<ShiLiNZ_CheckMemberItemCtrl>();
        List<UIWidget> childWidgetList = new List<UIWidget>();
        childControllerList.Add(_shiLiMemberCheckItemList[upItemIndex]);
        childWidgetList.Add(_shiLiMemberCheckItemList[upItemIndex].Bg.GetComponent<UIWidget>());
        for (int i = 0; i < upItemIndex; i++)
        {
            childControllerList.Add(_shiLiMemberCheckItemList[i]);
            childWidgetList.Add(_shiLiMemberCheckItemList[i].Bg.GetComponent<UIWidget>());
        }

        _shiLiMemberCheckItemList.Clear();
        _shiLiMemberCheckItemList = childControllerList;
        _shiLiMemberCheckItemWidgetList.Clear();
        _shiLiMemberCheckItemWidgetList = childWidgetList;
    }

    void OnClickNoCheckBtn()
    {
        // State 0 sends 1 and state 1 sends 2; any other state falls back to 1.
        int requestState = 1;
        if (_noCheckState == 0)
        {
            requestState = 1;
        }
        else if (_noCheckState == 1)
        {
            requestState = 2;
        }

        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestNoCheckMember, false, requestState.ToString(),
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                // result_out 1 acts only from state 0, switching to 1 and clearing the shown
                // applicants. result_out 2 acts only from state 1, switching back to 0. Codes
                // 1000, 1001 and 1002 show the NetError, NoHaveShiLi and NoOperatePower messages,
                // and any other value does nothing.
                int result_out = int.Parse(rst["result_out"].ToString());
                if(result_out == 1)
                {
                    if(_noCheckState == 0)
                    {
                        _noCheckState = 1;
                        SetNoCheckBtnLabel();
                        _currentMemberCheckDataList.Clear();
                        ShowMemberCheckInfo();
                    }
                }
                else if(result_out == 2)
                {
                    if (_noCheckState == 1)
                    {
                        _noCheckState = 0;
                        SetNoCheckBtnLabel();
                    }
                }
                else if(result_out == 1000)
                {
                    AlertManager.ShowMini(Strings._(Strings.NetError));
                }
                else if (result_out == 1001)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
                }
                else if (result_out == 1002)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoOperatePower));
                }
            }, 
            null, true);

    }

    void OnClickAllDisagreeBtn()
    {
        // Argument 3 goes through the same request type used to load the list. A result_out of 3
        // clears the list, 1005 shows NoOperatePower, and any other value changes nothing.
        _checkMemberParms = 3;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiCheckMember, false, _checkMemberParms.ToString(),
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                int result_out = int.Parse(rst["result_out"].ToString());
                if(result_out == 3)
                {
                    _currentMemberCheckDataList.Clear();
                    ShowMemberCheckInfo();
                }
                else if(result_out == 1005)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoOperatePower));
                }
            },
            null, true);
    }

    /// <summary>
    /// Leaves the label unchanged for any state other than 0 or 1.
    /// </summary>
    private void SetNoCheckBtnLabel()
    {
        if(_noCheckState == 0)
        {
            NoCheckBtnLabel.text = Strings._(Strings.OpenNoCheck);
        }
        if(_noCheckState == 1)
        {
            NoCheckBtnLabel.text = Strings._(Strings.CloseNoCheck);
        }
    }
}
