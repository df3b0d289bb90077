/*
 * Opens a dialog that requests a daily series of people counts from the server and turns it into
 * points for a line chart. Show builds the dialog frame and starts the request. The response
 * callback converts the series, finds its maximum and derives the value per y-axis step before
 * calling the axis setup methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiDayLineChatCtrl : MonoBehaviour 
{
    private CommonDialogFrameCtrl _frameCtrl;
    public Transform AxisPoint;
    public Transform LineAnchor;
    public float XAxisLength;
    public float YAxisLength;

    /// <summary>
    /// Largest y value in the latest response, 0 until data arrives.
    /// </summary>
    private int _maxPeople = 0;
    private int _createYAxisCount = 11;
    private int _realYAxisCount = 10;
    /// <summary>
    /// Value of one y-axis step: the maximum divided by _realYAxisCount, rounded up.
    /// </summary>
    private int _yPointValue_unit = 0;
    private int _frameAddDepth;
    List<LineChatData> _curLineChatDataList = new List<LineChatData>();

    public static void Show()
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/ShiLi/ShiLiDayLineChat", 1f, 200);
        ShiLiDayLineChatCtrl linechatCtrl = frameCtrl.GetComponentInChildren<ShiLiDayLineChatCtrl>();
        linechatCtrl._frameCtrl = frameCtrl;
        // The same depth offset that was given to the frame above.
        linechatCtrl._frameAddDepth = 200;

        linechatCtrl.InitUI();
    }

    private void InitUI()
    {
        _createYAxisCount = 11;
        _realYAxisCount = 10;
        _yPointValue_unit = 0;
        RequestData();
    }

    private void RequestData()
    {
        string optype = "1";
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiLiPeople, false, optype,
        delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            // Each entry of the "sta" list becomes one chart point.
            List<object> pList = rst["sta"] as List<object>;
            _curLineChatDataList = GetPeopleData(pList);
            _maxPeople = GetMaxYAxisPoint();
            // Integer division rounded up. A maximum of 95 gives 9 with remainder 5, so 10 per
            // step. A maximum of 100 gives exactly 10. A maximum of 0 gives 0.
            _yPointValue_unit = _maxPeople / _realYAxisCount;
            int r = _maxPeople % _realYAxisCount;
            if (r != 0)
                _yPointValue_unit += 1;

            SetXAxis();
            SetYAxis();
        });

    }

    private List<LineChatData> GetPeopleData(List<object> dataList)
    {
        List<LineChatData> tPointList = new List<LineChatData>();
        for (int i = 0; i < dataList.Count; i++)
        {           
            LineChatData cData = new LineChatData();
            // x values are 1-based positions in response order, and each y is the entry's text
            // parsed as an int.
            cData.XAxisValue = i+1;
            cData.YAxisValue = int.Parse(dataList[i].ToString());
            tPointList.Add(cData);
        }
        return tPointList;
    }

    /// <summary>
    /// 获取最大值
    /// </summary>
    /// <returns></returns>
    private int GetMaxYAxisPoint()
    {
        // Starting from 0 means an empty list, or one holding only negative values, yields 0.
        int maxPeople = 0;
        for (int i = 0; i < _curLineChatDataList.Count; i++)
        {
            if (_curLineChatDataList[i].YAxisValue>=maxPeople)
            {
                maxPeople = _curLineChatDataList[i].YAxisValue;
            }
        }

        return maxPeople;
    }

    /// <summary>
    /// 设置横坐标
    /// </summary>
    private void SetXAxis()
    {
    }

    /// <summary>
    /// 设置纵坐标
    /// </summary>
    private void SetYAxis()
    {
    }

    void OnClickReturn()
    {
        // Closing goes through the frame stored by Show.
        _frameCtrl.OnClickClose();
    }
}
