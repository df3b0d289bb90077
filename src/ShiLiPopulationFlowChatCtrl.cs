/*
 * Draws a scrollable line chart of faction population: Show instantiates the prefab and InitUI
 * saves the item panel's starting position and clip. RefreshUI takes the data: it clears old axis
 * items, resets the panel, turns a dictionary of order to [x, y] entries into a list sorted by
 * order, and derives a Y step and a minimum X slot count. It then builds one X-axis item per point
 * plus padding and seven Y ticks, and springs the panel to the right end when the points are wider
 * than the view. With null data it draws empty axes with a step of 10 and shows a message;
 * _lineChatState picks hour or day labels.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LineChatData
    {
        
    /// <summary>
    /// Sort key taken from the dictionary key; XAxisValue is the hour or day value used only for
    /// the label, YAxisValue the population drawn.
    /// </summary>
    public int order;
    public int XAxisValue;
    public int YAxisValue;

    public string CurXAxisStr;
    }

public class ShiLiPopulationFlowChatCtrl : MonoBehaviour
{

    private CommonDialogFrameCtrl _frameCtrl;
    public Transform AxisPoint;
    public Transform LineAnchor;
    public Transform YAxisAnchor;
    public GameObject AxipointAnchor;
    public UILabel AxisPointLabel;
    public UILabel XAxisUnit;
    public UILabel YAxisUnit;
    public UILabel SignLabel;
    public UIPanel ItemPanel;
    public float YAxisLength;

    public float XAxisUnitLength;
    public float MaxXAxisViewLength;
    public float DefaultXViewAxisUnitLength;
    public float WeekAxisUnitLength;
    /// <summary>
    /// Rebuilt from scratch on each RefreshUI with data; SetXAxis and SlidingToOwnPos read it
    /// afterwards.
    /// </summary>
    private List<LineChatData> _curLineChatDataList = new List<LineChatData>();
    private int _applyParms = 1;
    /// <summary>
    /// Set by RefreshUI; 0 formats labels as hours through TimeSystem, 1 as day names from
    /// ChineseNum.
    /// </summary>
    private int _lineChatState;//0:hour 1:day

    /// <summary>
    /// Fixed number of Y ticks; every point's height is scaled against _yPointValue_unit times this
    /// count.
    /// </summary>
    private int _createYAxisCount = 7;
    private int _maxPeople;
    private int _minPeople;
    private int _curTotalPeople;

    private int _minCreateXAxisCount = 0;
    private int _yPointValue_unit = 0;
    private int _cretateXAxisCount;


    private int _frameAddDepth;
    private float _fontUnitlength = 18;
    private Vector3 _itemPanelOrginalPos = Vector3.zero;
    private Vector4 _itemPanelOriginalClip = Vector4.zero;

    public static ShiLiPopulationFlowChatCtrl Show(Transform anchorTrans, int addDepth = 0)
    {
        var go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiPopulationFlowChat")) as GameObject;
        var tran = go.transform;
        tran.parent = anchorTrans;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;
        // The depth offset is added to the prefab's children now and kept in _frameAddDepth for
        // every axis item created later.
        Common.AddDepthOfChilds(go, addDepth);
        var ctrl = go.GetComponent<ShiLiPopulationFlowChatCtrl>();
        ctrl._frameAddDepth = addDepth;
        ctrl.InitUI();

        return ctrl;
    }

    private void InitUI()
    {
        _createYAxisCount = 7;
        _yPointValue_unit = 0;
        _applyParms = 1;
        _lineChatState = 0;

        // These saved values are what ResetItemPanel restores, so InitUI has to run before the
        // first RefreshUI, which Show ensures.
        _itemPanelOrginalPos = ItemPanel.transform.localPosition;
        _itemPanelOriginalClip = ItemPanel.clipRange;

        AxipointAnchor.SetActive(false);
        ShowLabelContent();
        //默认时按每小时数据展现数据
        SetLineChatState();
    }

    public void RefreshUI(int lineState, Dictionary<string, object> datas, int curTotalPopulace = 0)
    {
        _lineChatState = lineState; //0:hour 1:day
        _curTotalPeople = curTotalPopulace;
        SetLineChatState();
        // Any slide left by a previous refresh is undone before new axes are laid out.
        ResetItemPanel();
        AxipointAnchor.SetActive(false);

        if (datas!=null)
        {
            _curLineChatDataList.Clear();
            _curLineChatDataList.AddRange(GetPopulationData(datas));
      
            SetMaxAndMinYAxisPoint();
            // The origin label shows the minimum found, which stays 0 for all-positive data.
            AxisPointLabel.text = _minPeople.ToString();
            AxipointAnchor.SetActive(true);
            
            SetXAxis();
            SetYAxis();
      
        }
        else
        {
            SetInitChatInNoneData();
            AlertManager.ShowMini(Strings._(Strings.NonePopuLation));
         
        }
    }

    private List<LineChatData> GetPeopleData()
    {
        var chatList = new List<LineChatData>();
        for (int i = 0; i < 7; i++)
        {
            var data = new LineChatData();
            data.XAxisValue = i;
            data.YAxisValue = (i + 1) * 100;
            chatList.Add(data);
        }

        return chatList;
    }

    private List<LineChatData> GetPopulationData(Dictionary<string, object> populationDatas)
    {
        var chatList = new List<LineChatData>();

        // Each value must be a List<object> with at least two entries and each key a number;
        // int.Parse throws on anything else.
        foreach (var oData in populationDatas)
        {
            var chatData = new LineChatData();
                var listdata = oData.Value as List<object>;
                chatData.order = int.Parse(oData.Key);
                chatData.XAxisValue = int.Parse(listdata[0].ToString());
                chatData.YAxisValue = int.Parse(listdata[1].ToString());
                chatData.CurXAxisStr = string.Empty;
                chatList.Add(chatData);
       
        }

        //items bubble sort
        for (int i = 0; i < chatList.Count - 1; i++)
        {
            for (int j = 0; j < chatList.Count - 1 - i; j++)
            {
                if (chatList[j].order > chatList[j + 1].order)
                {
                    LineChatData tempData = chatList[j];
                    chatList[j] = chatList[j + 1];
                    chatList[j + 1] = tempData;
                }
            }
        }

        return chatList;
    }

    private LineChatData GetCurData()
    {
        var chatListData = new LineChatData();
        chatListData.XAxisValue = 0;
        chatListData.YAxisValue = _curTotalPeople;
        chatListData.CurXAxisStr = Strings._(Strings.CurentStr);

        return chatListData;
    }

    private void SetMaxAndMinYAxisPoint()
    {
        // Both start at 0, so _minPeople only drops below 0 for negative values; with all-positive
        // counts it stays 0.
        var dataMaxValue = 0;
        var dataMinValue = 0;

        for (int i = 0; i < _curLineChatDataList.Count ; i++)
        {
            if (_curLineChatDataList[i].YAxisValue >= dataMaxValue)
            {
                dataMaxValue = _curLineChatDataList[i].YAxisValue;
            }

            if (_curLineChatDataList[i].YAxisValue <= dataMinValue)
            {
                dataMinValue = _curLineChatDataList[i].YAxisValue;
            }
        }

        _maxPeople = dataMaxValue;
        _minPeople = dataMinValue;
        // The top is raised to at least 7 so the seven ticks never need a step below 1.
        if (_maxPeople <= _createYAxisCount)
        {
            _maxPeople = _createYAxisCount;
        }

        var deviation = _maxPeople - _minPeople;
        // Twice the count of tick gaps, 12 with seven ticks; spreads up to this get a step of 2.
        var maxdeviation = (_createYAxisCount-1)*2;
        var deviationParse = 0;


        //宽度大于2倍高度，强迫改变图表问题解决
        if (deviation < _createYAxisCount )
        {
            _yPointValue_unit = 1;
            if (_minPeople>0)
            {
                _minPeople = _maxPeople - 1;
            }
        }
        else if (deviation<= maxdeviation)
        {
            deviationParse = 1;
            _yPointValue_unit = 2*deviationParse;
            if (_minPeople>0)
            {
                _minPeople = _minPeople - deviationParse;
            }
        }
        else
        {
            // Wider spreads scale the step in pairs: max 100 and min 0 give ceil(100 / 12) = 9, a
            // step of 18 and a top tick of 18 × 7 = 126.
            deviationParse = Mathf.CeilToInt((float) deviation/maxdeviation);
            _yPointValue_unit = 2*deviationParse;
            if (_minPeople>= deviationParse)
            {
                _minPeople = _minPeople - deviationParse;
             
            }
            
        }
        
        //auto 获取最大数的数字位数 


        //针对数字显示做的调整
        var unitLength = _maxPeople.ToString().Length;
   
        // Each digit of the largest value needs 18 units, so a four-digit maximum widens each X
        // slot to 72; the field only grows and keeps that width on later refreshes.
        if (unitLength* _fontUnitlength > XAxisUnitLength)
        {
            XAxisUnitLength = unitLength*_fontUnitlength;
        }

        // Number of slots needed to fill the visible width, for example 600 / 72 rounded up to 9;
        // SetXAxis pads short data up to it.
        var unitCount = Mathf.CeilToInt(MaxXAxisViewLength /XAxisUnitLength);
        _minCreateXAxisCount = unitCount;


    }

    private void SetInitChatInNoneData()
    {
        _yPointValue_unit = 10;
        SetYAxis();
        SetNoneDataXAxis();
    }

    private void SetXAxis()
    {
        // One slot more than the points, or the fill-the-view minimum when the data is shorter.
        _cretateXAxisCount = _curLineChatDataList.Count + 1;
        if (_curLineChatDataList.Count < _minCreateXAxisCount)
        {
            _cretateXAxisCount = _minCreateXAxisCount;
        }
        var  unitLength = XAxisUnitLength;

        for (int i = 0; i < _cretateXAxisCount; i++)
        {
            var item = ShiLiLineAxisItemCtrl.Show(LineAnchor, _frameAddDepth);
            item.name = "XAxis_" + i;
            Vector3 pos = Vector3.zero;

            //effect the every or 0 value
            int curIndex = i - 1 < 0 ? 0 : i - 1;
            int nextIndex = i;
            float currentYpos = 0;
            float nextYpos = 0;

            if (i < _curLineChatDataList.Count)
            {
                pos = new Vector3(AxisPoint.localPosition.x + (i)*unitLength, AxisPoint.localPosition.y, 0);

                if (_createYAxisCount > 0)
                {
                    // Height is the value's share of the top tick: with YAxisLength 350, value 63
                    // and step 18 it is 350 × 63 / 126 = 175.
                    currentYpos = YAxisLength*_curLineChatDataList[curIndex].YAxisValue/
                                  (_yPointValue_unit*_createYAxisCount);
                    nextYpos = YAxisLength*_curLineChatDataList[nextIndex].YAxisValue/
                               (_yPointValue_unit*_createYAxisCount);
                }

                

                // Points sit one slot to the right of their axis item, so point i is drawn at (i +
                // 1) slot widths from the origin.
                var curPointPos = new Vector3(AxisPoint.localPosition.x + (curIndex + 1)*unitLength,
                    AxisPoint.localPosition.y + currentYpos, 0);
                var nextPointPos = new Vector3(AxisPoint.localPosition.x + (nextIndex + 1)*unitLength,
                    AxisPoint.localPosition.y + nextYpos, 0);
                var xValue = _curLineChatDataList[nextIndex].XAxisValue;
                var str = string.Empty;

                if (_lineChatState == 0)
                {
                    str = TimeSystem.ConvertToHourTime(xValue);
                }

                if (_lineChatState == 1)
                {
                    // The day value is used as an index into ChineseNum, so it must fall inside
                    // that array.
                    str = Strings._(Strings.ChineseNum[xValue]);
                }
                item.InitAxisAndLine(pos, unitLength, curPointPos, nextPointPos, str,
                    _curLineChatDataList[nextIndex].YAxisValue.ToString(), YAxisLength);
            }
            else
            {
                // Padding slots after the data get no point or label, and the last one carries the
                // axis end marker.
                pos = new Vector3(AxisPoint.localPosition.x + (curIndex + 1)*unitLength, AxisPoint.localPosition.y, 0);
                item.InitXAxis(pos, unitLength, YAxisLength, string.Empty);
                item.SetDisableXAxisPoint();
                if (i == (_cretateXAxisCount - 1))
                {
                    item.SetEndAxisXPoint();
                }
            }
        }

        SlidingToOwnPos();
    }

    private void SetNoneDataXAxis()
    {
    
        var unitLength = WeekAxisUnitLength;
        // Enough week-width slots to cover the view plus two, for example 600 / 100 gives 8.
        _cretateXAxisCount = (int)(MaxXAxisViewLength / unitLength)+2;


        for (int i = 0; i < _cretateXAxisCount; i++)
        {
            var item = ShiLiLineAxisItemCtrl.Show(LineAnchor, _frameAddDepth);
            item.name = "XAxis_" + i;
            Vector3 pos = Vector3.zero;

            //effect the every or 0 value
            int curIndex = i - 1 < 0 ? 0 : i - 1;
            int nextIndex = i;
        

            // Slots are placed at curIndex widths, so slots 0 and 1 both start at the origin.
            pos = new Vector3(AxisPoint.localPosition.x + (curIndex) * unitLength, AxisPoint.localPosition.y, 0);
            item.InitXAxis(pos, unitLength, YAxisLength, string.Empty);
            item.SetDisableXAxisPoint();
            if (i == (_cretateXAxisCount - 1))
            {
                item.SetEndAxisXPoint();
            }
          
        }
    }

    private void SetYAxis()
    {
        // Tick i sits at i sevenths of the axis height and is labelled step × (i + 1), so a step
        // of 18 gives 18 up to 126.
        float yAxisUnitLength = YAxisLength / _createYAxisCount;
        for (var i = 0; i < _createYAxisCount; i++)
        {
            var item = ShiLiLineAxisItemCtrl.Show(YAxisAnchor, _frameAddDepth);
            item.name = "YAxis_" + i;
            Vector3 pos = new Vector3(AxisPoint.localPosition.x, AxisPoint.localPosition.y + i * yAxisUnitLength,
                AxisPoint.localPosition.z);

            var str = _yPointValue_unit * (i + 1);
            item.InitYAxis(pos, yAxisUnitLength, str.ToString());
        }
    }

    private void ShowLabelContent()
    {
        YAxisUnit.text = Strings._(Strings.PopulationFlowYunit);
        SignLabel.text = Strings._(Strings.PopulationStr);
    }

    private void SetLineChatState()
    {
        // Both axis containers are emptied before the unit label changes, so a refresh never
        // stacks new items over old ones.
        Common.ClearAllOldContents(LineAnchor);
        Common.ClearAllOldContents(YAxisAnchor);

        if (_lineChatState == 0)
        {
            XAxisUnit.text = Strings._(Strings.HourStr);
        }
        else if (_lineChatState == 1)
        {
            XAxisUnit.text = Strings._(Strings.DayStri);
        }
    }

    private void SlidingToOwnPos()
    {
        // Only scrolls when the points outnumber the visible slots; it slides left by total width
        // minus view width, for example 20 × 72 − 600 = 840.
        if (_curLineChatDataList.Count > _minCreateXAxisCount)
        {
            float slidingLength = _cretateXAxisCount*XAxisUnitLength - MaxXAxisViewLength;
            Vector3 targetPos = ItemPanel.transform.localPosition - new Vector3(slidingLength, 0, 0);
            SpringPanel.Begin(ItemPanel.gameObject, targetPos, 5.0f);
        }
    }

    private void ResetItemPanel()
    {
        // A running spring is stopped first so it cannot keep moving the panel after its position
        // is restored.
        SpringPanel springPanel = ItemPanel.gameObject.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            springPanel.enabled = false;
        }
        ItemPanel.transform.localPosition = _itemPanelOrginalPos;
        ItemPanel.clipRange = _itemPanelOriginalClip;

    }

    private void OnClikReturn()
    {
        // Closing only happens when a frame controller is set; otherwise the click does nothing.
        if (_frameCtrl)
        {
            _frameCtrl.OnClickClose();
        }
    }
}
