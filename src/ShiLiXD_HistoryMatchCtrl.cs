/*
 * Shows a scrolling list of past attack and defence records in a dialog, using a fixed pool of
 * eight row items instead of one row per record. Show opens the frame and sets the parent
 * controller, protection end time and depth before InitUI runs. InitUI builds the pool and then
 * requests history from the server. The reply is parsed into records sorted newest id first, and
 * the first eight fill the pool. Each frame, Update checks whether the second or last slot's
 * background is inside the panel's visible area and shifts one row, moving the row that left one
 * edge to the other edge and giving it the next record.
 */
#region Usings

using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

#endregion

public class ShiLiXD_HistoryMatchCtrl : MonoBehaviour
{
    public UIPanel ItemPanel;
    public UIGrid ItemGrid;
    public UILabel TaofaLingTip;
    public UILabel TaofaLingCount;
    public UILabel HisRelTip;

    private CommonDialogFrameCtrl _frameCtrl;
    private ShiliXD_ChuZhengCtrl _chuZhengCtrl;
    private int _addDepth;

    private int _taofalingCount;
    private int _maxTaofalingCount;

    // 阻止进攻后的保护期至时间
    private int _protectEndTime;

    /// <summary>
    /// Parsed records in display order; slot k of the pool shows record _startDataIndex + k.
    /// </summary>
    private List<TaoFaFuChouItemData> _curTaoFaShiLiDataList = new List<TaoFaFuChouItemData>();
    /// <summary>
    /// Row pool kept in on-screen order from top to bottom; each shift rebuilds the list so that
    /// index 0 is always the top row.
    /// </summary>
    private List<ShiLiXD_TaoFaFuChouItemCtrl> _taoFaShiLitemList = new List<ShiLiXD_TaoFaFuChouItemCtrl>();
    /// <summary>
    /// Background widgets, index-aligned with _taoFaShiLitemList; the visibility checks read slots
    /// 1 and 7 from here, so both lists must be reordered together.
    /// </summary>
    private List<UIWidget> _taoFaItemWidgetList = new List<UIWidget>();
    /// <summary>
    /// Index of the record shown in the top row; scrolling keeps it within 0..Count-8.
    /// </summary>
    private int _startDataIndex;

    // 每次创建8个item
    // 当前是创建8个
    // 剩余的进行循环滚动显示
    private int _createItemCount = 8;

    // 用于显示8个item槽, 最后一个的Bg边框坐标与数据是否存在两条边的delta距离(等于4个数据距离为界限)
    private int _limDeltaCountShowAndData = 1;

    // 保存itempanel的原始localPosition值
    private Vector3 _itemPanelOrginalPos = Vector3.zero;
    /// <summary>
    /// Clip range saved together with the position so ResetItems can put the panel back where
    /// scrolling started.
    /// </summary>
    private Vector4 _itemPanelOriginalClip = Vector4.zero;

    // 1 占星对阵历史, 2 占星系统匹配
    private int _histtory = 1;

    /// <summary>
    /// Order matters: InitUI reads _chuZhengCtrl and passes _frameCtrl, _addDepth and
    /// _protectEndTime to each row, so these are assigned first.
    /// </summary>
    public static void Show(ShiliXD_ChuZhengCtrl chuZhengCtrl, int protectEndTime = 0)
    {
        var frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiLiXD_HistoryMatch", 1f, 200);
        var ctrl = frameCtrl.GetComponentInChildren<ShiLiXD_HistoryMatchCtrl>();
        ctrl._frameCtrl = frameCtrl;
        ctrl._protectEndTime = protectEndTime;
        ctrl._chuZhengCtrl = chuZhengCtrl;
        ctrl._addDepth = 200;
        ctrl.InitUI();
    }

    /// <summary>
    /// Rows are created before the request so that ShowTaoFaInfo, run from the reply, has all eight
    /// slots to fill.
    /// </summary>
    private void InitUI()
    {
        _startDataIndex = 0;
        _itemPanelOrginalPos = ItemPanel.transform.localPosition;
        _itemPanelOriginalClip = ItemPanel.clipRange;

        _taofalingCount = _chuZhengCtrl.LeftTaofaling;
        _maxTaofalingCount = _chuZhengCtrl.MaxTaofaling;
        // The "no history" tip starts hidden and is only shown when the request returns a null
        // result.
        HisRelTip.gameObject.SetActive(false);

        ShowLabelContent();
        CreatTaoFaItem();
        ReQuestTaoFaShiLiData();
    }

    private void ShowLabelContent()
    {
        TaofaLingTip.text = Strings._(Strings.ShiLiTaofaTip3, true);
        HisRelTip.text = Strings._(Strings.NoneHistoryRel, true);

        if (_chuZhengCtrl == null)
        {
            return;
        }

        // Shown as left over max; for example, 3 of 10 gives "3/10".
        TaofaLingCount.text = _taofalingCount + "/" + _maxTaofalingCount;
    }

    /// <summary>
    /// At most one row moves per frame, and an upward shift takes priority, so a fast fling catches
    /// up over several frames.
    /// </summary>
    private void Update()
    {
        if (CheckUpRefresh())
        {
            UpRefresh();
        }
        else if (CheckDownRefresh())
        {
            DownRefresh();
        }
    }

    private void ReQuestTaoFaShiLiData()
    {
        // The result's "history" entry maps record id strings to field lists. On a null result the
        // previous records stay and only the tip is shown; in both cases the slots are refreshed.
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestHistoryMatch, false, string.Empty, (m, s, rst) =>
        {
            if (rst != null)
            {
                var historyData = rst["history"] as Dictionary<string, object>;
                _curTaoFaShiLiDataList.Clear();
                var shilis = GetTaoFaShiLiData(historyData);
                for (int i = 0; i < shilis.Count; i++)
                {
                    _curTaoFaShiLiDataList.Add(shilis[i]);
                }
            }
            else
            {
                HisRelTip.gameObject.SetActive(true);
            }

            ShowTaoFaInfo();
        });
    }

    /// <summary>
    /// Rows are stacked one cellHeight apart starting from y = 0, so slot i sits at -i *
    /// cellHeight; with cellHeight 100 the eighth row is at -700. All rows start hidden until data
    /// arrives.
    /// </summary>
    private void CreatTaoFaItem()
    {
        var localPos = Vector3.zero;
        for (int i = 0; i < _createItemCount; i++)
        {
            var ctrl1 = ShiLiXD_TaoFaFuChouItemCtrl.Show(_frameCtrl, ItemGrid.transform, _addDepth, true, _protectEndTime);
            ctrl1.gameObject.name = "Item_" + i;
            ctrl1.transform.localPosition = new Vector3(localPos.x, localPos.y - i * ItemGrid.cellHeight, localPos.z);
            ctrl1.gameObject.SetActive(false);
            _taoFaShiLitemList.Add(ctrl1);
            _taoFaItemWidgetList.Add(ctrl1.Bg.GetComponent<UIWidget>());
        }
    }

    /// <summary>
    /// Values are read by position, so the order here must match the server list: two names,
    /// result, type, time, award string, name, group level, flag image, face id, level and
    /// protection time. int.Parse and long.Parse throw on any non-numeric value, which aborts the
    /// whole parse.
    /// </summary>
    private List<TaoFaFuChouItemData> GetTaoFaShiLiData(Dictionary<string, object> shiLiInfos)
    {
        var shiliList = new List<TaoFaFuChouItemData>();
        foreach (var item in shiLiInfos)
        {
            var datas = item.Value as List<object>;

            var shili = new TaoFaFuChouItemData();
            shili.id = int.Parse(item.Key);

            var idx = 0;
            shili.nk1 = datas[idx++].ToString();
            shili.nk2 = datas[idx++].ToString();
            shili.battle_result = int.Parse(datas[idx++].ToString());
            shili.type = int.Parse(datas[idx++].ToString());
            shili.time = long.Parse(datas[idx++].ToString());
            var awardPeople = datas[idx++].ToString();

            // An empty award string means no population change, and renkou stays null so the row
            // hides its people anchor; otherwise only the first previewed award is kept.
            if (!string.IsNullOrEmpty(awardPeople))
            {
                var result = AwardSystem.PreviewAwardsByNetString(awardPeople);
                shili.renkou = result[0];
            }
            else
            {
                shili.renkou = null;
            }

            shili.name = datas[idx++].ToString();
            shili.groups_level = int.Parse(datas[idx++].ToString());
            shili.flag_img = datas[idx++].ToString();
            shili.face_id = int.Parse(datas[idx++].ToString());
            shili.level = int.Parse(datas[idx++].ToString());
            shili.protect_time = int.Parse(datas[idx++].ToString());

            shiliList.Add(shili);
        }

        shiliList.Sort(sortById);
        return shiliList;
    }

    /// <summary>
    /// Sorts by id in descending order: ids 3, 7, 5 come out as 7, 5, 3.
    /// </summary>
    private int sortById(TaoFaFuChouItemData a, TaoFaFuChouItemData b)
    {
        return a.id > b.id ? -1 :
        a.id < b.id ? 1 : 0;
    }

    /// <summary>
    /// Fills slot i with record i and hides the rest; with 3 records, slots 0..2 show and slots
    /// 3..7 are hidden, and neither scroll check fires.
    /// </summary>
    private void ShowTaoFaInfo()
    {
        for (int i = 0; i < _createItemCount; i++)
        {
            if (i < _curTaoFaShiLiDataList.Count)
            {
                _taoFaShiLitemList[i].gameObject.SetActive(true);
                _taoFaShiLitemList[i].SetShiLiItem(_curTaoFaShiLiDataList[i], _histtory);
            }
            else
            {
                _taoFaShiLitemList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds both lists from ItemGrid's child order, restores the panel's saved position and
    /// clip, restacks each child at -i * cellHeight and sets _startDataIndex back to 0. Every grid
    /// child must carry a ShiLiXD_TaoFaFuChouItemCtrl.
    /// </summary>
    private void ResetItems()
    {
        _startDataIndex = 0;
        _taoFaShiLitemList.Clear();
        _taoFaItemWidgetList.Clear();
        ItemPanel.transform.localPosition = _itemPanelOrginalPos;
        ItemPanel.clipRange = _itemPanelOriginalClip;
        var trans = ItemGrid.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            var ctrl = trans.GetChild(i).GetComponent<ShiLiXD_TaoFaFuChouItemCtrl>();
            var trans1 = ctrl.transform.localPosition;
            ctrl.transform.localPosition = new Vector3(trans1.x, 0 - i * ItemGrid.cellHeight, trans1.z);
            _taoFaShiLitemList.Add(ctrl);
            _taoFaItemWidgetList.Add(ctrl.Bg.GetComponent<UIWidget>());
        }
    }

    /// <summary>
    /// Fires when the bottom slot's background is in view and records remain below it. With 10
    /// records and _startDataIndex 0, the delta is 10 - 0 - 8 = 2, so two down shifts are allowed
    /// before the delta reaches 0.
    /// </summary>
    private bool CheckDownRefresh()
    {
        var isCanDown = false;
        var widget = _taoFaItemWidgetList[_createItemCount - 1];

        if (widget != null && ItemPanel.IsVisible(widget))
        {
            var deltaCount = _curTaoFaShiLiDataList.Count - _startDataIndex - _createItemCount;
            if (deltaCount > 0)
            {
                isCanDown = true;
            }
        }

        return isCanDown;
    }

    /// <summary>
    /// Uses slot 1 rather than slot 0, so the top row is recycled upward once the second row comes
    /// into view, and only after the list has scrolled down at least once.
    /// </summary>
    private bool CheckUpRefresh()
    {
        var isCanUp = false;
        var widget = _taoFaItemWidgetList[1];

        if (widget != null && _startDataIndex > 0 && ItemPanel.IsVisible(widget))
        {
            isCanUp = true;
        }

        return isCanUp;
    }

    /// <summary>
    /// Example: _startDataIndex goes from 0 to 1, the top row takes record 1 + 8 - 1 = 8 and moves
    /// from y = 0 to y = -8 * cellHeight, just under the old bottom row at -7 * cellHeight.
    /// </summary>
    private void DownRefresh()
    {
        _startDataIndex++;
        _taoFaShiLitemList[0].SetShiLiItem(_curTaoFaShiLiDataList[_startDataIndex + _createItemCount - 1], _histtory);

        // 假设有9个，分别为item0到item8，由于滚出顶部的组件为item0
        // 对其进行效果显示设置后，根据滚动规则，实现把该组件移到底部的效果
        // 滚动后，该组件的实例行列表为 item1 item2 ... item0，
        // 与之匹配的widget列表，先移除item0的widget，再加上它，为widget1 widget2 ... widget0

        var trans = _taoFaShiLitemList[0].transform.localPosition;
        _taoFaShiLitemList[0].transform.localPosition = new Vector3(trans.x, trans.y - _createItemCount * ItemGrid.cellHeight, trans.z);

        var downFuglys = new List<ShiLiXD_TaoFaFuChouItemCtrl>();
        var widgets = new List<UIWidget>();
        for (int i = 1; i < _createItemCount; i++)
        {
            downFuglys.Add(_taoFaShiLitemList[i]);
            widgets.Add(_taoFaShiLitemList[i].Bg.GetComponent<UIWidget>());
        }

        downFuglys.Add(_taoFaShiLitemList[0]);
        widgets.Add(_taoFaShiLitemList[0].Bg.GetComponent<UIWidget>());

        _taoFaShiLitemList.Clear();
        _taoFaShiLitemList = downFuglys;

        _taoFaItemWidgetList.Clear();
        _taoFaItemWidgetList = widgets;
    }

    /// <summary>
    /// Mirror of DownRefresh: for example, _startDataIndex goes from 2 to 1, the bottom row takes
    /// record 1 and moves up eight cell heights to sit above the old top row.
    /// </summary>
    private void UpRefresh()
    {
        _startDataIndex--;
        var last = _createItemCount - 1;
        _taoFaShiLitemList[last].SetShiLiItem(_curTaoFaShiLiDataList[_startDataIndex], _histtory);

        // 向上滚动时，底部组件导到顶部，底部的组件由item8开始，注意，由于是每次滚动-1，故下标是+1
        // 对该组件进行效果显示设置后，根据滚动规则，实现把该组件移到顶部的效果
        // 滚动后，该组件的实例行列表为item8 item0 item1 ... item7
        // 先加上item8的下标，再按照0到7的顺序，重新在列表中加入组件
        // 最后生成的组件列表顺序，应为item8 item0 item1 ... item7
        var trans = _taoFaShiLitemList[last].transform.localPosition;
        _taoFaShiLitemList[last].transform.localPosition = new Vector3(trans.x, trans.y + _createItemCount * ItemGrid.cellHeight, trans.z);

        var uprefufuChous = new List<ShiLiXD_TaoFaFuChouItemCtrl>();
        var widgets = new List<UIWidget>();

        uprefufuChous.Add(_taoFaShiLitemList[last]);
        widgets.Add(_taoFaShiLitemList[last].Bg.GetComponent<UIWidget>());

        for (int i = 0; i < last; i++)
        {
            uprefufuChous.Add(_taoFaShiLitemList[i]);
            widgets.Add(_taoFaShiLitemList[i].Bg.GetComponent<UIWidget>());
        }

        _taoFaShiLitemList.Clear();
        _taoFaShiLitemList = uprefufuChous;

        _taoFaItemWidgetList.Clear();
        _taoFaItemWidgetList = widgets;
    }

    /// <summary>
    /// The Unity null check skips closing when the frame has already been destroyed.
    /// </summary>
    public void OnClickReturnBtn()
    {
        if (_frameCtrl)
        {
            _frameCtrl.OnClickClose();
        }
    }

    /// <summary>
    /// Adds the purchased count to the local total, updates the label, and passes the new total to
    /// the parent controller so both screens show the same count.
    /// </summary>
    private void OnClickAddTaoFaLing()
    {
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.ShiLiTaoFaLing, (data, rst) =>
        {
            _taofalingCount += data.getCountVale;
            TaofaLingCount.text = _taofalingCount + "/" + _maxTaofalingCount;
            _chuZhengCtrl.RefreshTaofaLingCount(_taofalingCount);
        }, null, false, Strings._(Strings.DuiHuan, true));
    }
}
