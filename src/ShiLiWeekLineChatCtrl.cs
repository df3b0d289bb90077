/*
 * Draws a weekly line chart frame. It places _maxDays + 1 tick items along the X axis and
 * _maxPeople + 1 along the Y axis, spaced evenly from AxisPoint across XAxisLength and
 * YAxisLength. Every X item but the last also draws one line segment. The segment heights are
 * fixed fractions of the Y axis, not taken from data.
 */
using UnityEngine;

public class ShiLiWeekLineChatCtrl : MonoBehaviour
{
    public Transform AxisPoint;
    public Transform LineAnchor;
    public float XAxisLength;
    public float YAxisLength;
    /// <summary>
    /// Number of Y ticks; set in InitUI before any axis is built, so SetXAxis and SetYAxis both
    /// divide by it.
    /// </summary>
    private int _createYAxisCount;
    private int _frameAddDepth;
    private int _maxPeople = 10;
    private int _maxDays = 7;

    private CommonDialogFrameCtrl _frameCtrl;

    public static void Show()
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/ShiLi/ShiLiWeekLineChat", 1f, 200);

        ShiLiWeekLineChatCtrl optionCtrl = frameCtrl.GetComponentInChildren<ShiLiWeekLineChatCtrl>();
        optionCtrl._frameCtrl = frameCtrl;
        optionCtrl._frameAddDepth = 200;
        optionCtrl.InitUI();
    }

    private void InitUI()
    {
        _createYAxisCount = _maxPeople + 1;
        RequestData();
    }


    private void RequestData()
    {
        SetXAxis();
        SetYAxis();
    }


    private void SetXAxis()
    {
        int totalCount = _maxDays+1;
        // With XAxisLength 400 and 8 items, ticks are 50 apart.
        float itemSpaceX = XAxisLength / totalCount;
        for (int i = 0; i < totalCount; i++)
        {
            ShiLiLineAxisItemCtrl item = ShiLiLineAxisItemCtrl.Show(LineAnchor, _frameAddDepth);
            item.gameObject.name = "XAxis_" + i;
            Vector3 pos = new Vector3(AxisPoint.localPosition.x + i * itemSpaceX, AxisPoint.localPosition.y, 0);
            if (i < _maxDays)
            {
                // Segment i runs from tick max(i-1,0)+1 to tick i+1; item 0 therefore has both
                // ends at x+50 and item 2 spans x+100 to x+150.
                int startIndex = i - 1;
                if (startIndex < 0)
                {
                    startIndex = 0;
                }
                int endIndex = i;
                float startY = 0;
                float endY = 0;
                if (_createYAxisCount > 0)
                {
                    // With YAxisLength 220 and 11 Y ticks, every segment starts 80 and ends 40
                    // above the axis origin.
                    startY = YAxisLength * 4 / _createYAxisCount;
                    endY = YAxisLength * 2 / _createYAxisCount;
                }
                Vector3 startPoint = new Vector3(AxisPoint.localPosition.x + (startIndex + 1) * itemSpaceX, AxisPoint.localPosition.y + startY, 0);
                Vector3 endPoint = new Vector3(AxisPoint.localPosition.x + (endIndex + 1) * itemSpaceX, AxisPoint.localPosition.y + endY, 0);
                item.InitAxisAndLine(pos, itemSpaceX, startPoint, endPoint, string.Empty,string.Empty);
            }
            else
            {
                // The last X item only draws its tick and is marked as the axis end.
                item.InitXAxis(pos, itemSpaceX,0, string.Empty);
                item.SetEndAxisXPoint();   
            }
        }
    }

    private void SetYAxis()
    {
        float axisSpaceY = YAxisLength / _createYAxisCount;
        for (int i = 0; i < _createYAxisCount; i++)
        {
            ShiLiLineAxisItemCtrl item = ShiLiLineAxisItemCtrl.Show(LineAnchor, _frameAddDepth);
            item.gameObject.name = "YAxis_" + i;
            Vector3 pos = new Vector3(AxisPoint.localPosition.x, AxisPoint.localPosition.y + (i * axisSpaceY), AxisPoint.localPosition.z);
            item.InitYAxis(pos, axisSpaceY);
            // Only the top tick (i = 10 with the default 10 people) is marked as the Y axis end.
            if (i >= _maxPeople)
            {
                item.SetEndAxisYPoint();
            }
        }
    }

    private void OnClickReturn()
    {
        _frameCtrl.OnClickClose();
    }
}
