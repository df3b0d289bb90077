/*
 * Draws one piece of a line chart under a shared parent: an X axis segment, a Y axis segment and a
 * line segment with its end point, each with an optional label. Show resets every part to hidden,
 * and each Init method then turns on only the parts it sets. Axis and line images are sized
 * through localScale, so a scale value equals the length in local units.
 */
using UnityEngine;

 public class ShiLiLineAxisItemCtrl : MonoBehaviour {

    #region public params

    public GameObject XAxisParent;
    public GameObject YAxisParent;

    public Transform XAxisPhoto;
    public Transform YAxisPhoto;

    public Transform XAxisPoint;
    public Transform YAxisPoint;

    public GameObject LineParent;
    public Transform Line;
    public Transform LinePoint;

    public UILabel LinePointLabel;
    public UILabel XAxisPointLabel;
    public UILabel YAxisPointLabel;

    public Transform XPointPhoto;
    public Transform YPointPhoto;

    public GameObject LeftLinePoint;

    #endregion

    #region private params

    private Vector3 _axisPos = Vector3.zero;

    private Vector3 _lineStartPos = Vector3.zero;
    private Vector3 _lineEndPos = Vector3.zero;

    /// <summary>
    /// Together with _isXAxis and _isYAxis, this sets which part SetLine, SetXAxis or SetYAxis
    /// activates.
    /// </summary>
    private bool _isNeedLine;

    private float _xAxisLength;
    private float _yAxisLength;
    private bool _isXAxis;
    private bool _isYAxis;
    private float _xPointLength;
    private float _yPointLength;

    #endregion

    void Start()
    {
    }
	
    public static ShiLiLineAxisItemCtrl Show(Transform anchorTrans,int addDepth = 0)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiLineAxisItem")) as GameObject;
        // Raises the depth of the prefab's child widgets by addDepth before the item is parented.
        Common.AddDepthOfChilds(go, addDepth);

        Transform trans = go.transform;
        trans.parent = anchorTrans;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        ShiLiLineAxisItemCtrl ctrl = go.GetComponent<ShiLiLineAxisItemCtrl>();
        ctrl.InitUI();

        return ctrl;
    }

    /// <summary>
    /// The tick length comes before the label here, while InitYAxis takes the label first and the
    /// tick length last.
    /// </summary>
    public void InitXAxis(Vector3 axisStartPos, float axisLength, float xPointLength = 0,string xPointValue = "")
    {
        _axisPos = axisStartPos;
        _isXAxis = true;
        _xAxisLength = axisLength;
        _xPointLength = xPointLength;
        SetXAxis();
        SetPointValue(xPointValue);
    }
    public void InitYAxis(Vector3 axisStartPos, float axisLength,string yPointValue = "", float yPointLength = 0)
    {
        _axisPos = axisStartPos;
        _isYAxis = true;
        _yAxisLength = axisLength;
        _yPointLength = yPointLength;
        SetYAxis();
        SetPointValue(string.Empty,yPointValue);
    }
    public void InitAxisAndLine(Vector3 axisStartPos, float axisLength,Vector3 lineStartPos,Vector3 lineEndPos,string xPointValue = "",string linePointValue = "",float XPointPhotoLength = 0)
    {
        _axisPos = axisStartPos;
        _isXAxis = true;
        _isNeedLine = true;
        _xAxisLength = axisLength;
        _lineStartPos = lineStartPos;
        _lineEndPos = lineEndPos;
        _xPointLength = XPointPhotoLength;
        SetXAxis();
        SetLine();

        SetPointValue(xPointValue,string.Empty,linePointValue);
    }
    /// <summary>
    /// Start and end are the same point, so SetLine hides the segment and only the point marker and
    /// its label remain visible.
    /// </summary>
    public void InitStartPosLine(Vector3 startPointPos,string linePointValue = "")
    {
        _isNeedLine = true;
        _lineStartPos = startPointPos;
        _lineEndPos = startPointPos;
        SetLine();
        SetPointValue(string.Empty,string.Empty,linePointValue);
        SetLeftLinePoint(false);
    }

    /// <summary>
    /// Hides the tick marker at the end of the X axis, for example on the last item of a series.
    /// </summary>
    public void SetEndAxisXPoint()
    {
        XPointPhoto.gameObject.SetActive(false);
    }
    public void SetDisableXAxisPoint()
    {
        XAxisPoint.gameObject.SetActive(false);
    }
    public void SetEndAxisYPoint()
    {
        YAxisPoint.gameObject.SetActive(false);
    }

    #region private methods

    /// <summary>
    /// Runs once from Show, so every part stays hidden until an Init method enables it.
    /// </summary>
    private void InitUI()
    {
        LineParent.SetActive(false);
        XAxisParent.SetActive(false);
        YAxisParent.SetActive(false);

        _axisPos = Vector3.zero;
        _isXAxis = false;
        _isYAxis = false;
        _isNeedLine = false;
        _lineStartPos = Vector3.zero;
        _lineEndPos = Vector3.zero;

        _xAxisLength = 0;
        _yAxisLength = 0;
        _xPointLength = 0;
        _yPointLength = 0;
    }

    private void SetXAxis()
    {
        XAxisParent.SetActive(_isXAxis);
        XAxisPhoto.localPosition = _axisPos;
        Vector3 curScale = XAxisPhoto.localScale;
        Vector3 curScaleForPoint = XPointPhoto.localScale;
        // Stretches the axis image along X to the axis length, and places the end point and tick
        // at axisPos plus that length. For example, start (10,0,0) with length 40 puts the end
        // point at (50,0,0).
        XAxisPhoto.localScale = new Vector3(_xAxisLength,curScale.y,curScale.z);
        XAxisPoint.localPosition = _axisPos + new Vector3(_xAxisLength,0,0);
        XPointPhoto.localScale = new Vector3(curScaleForPoint.x,_xPointLength,curScaleForPoint.z);
        XPointPhoto.localPosition = _axisPos + new Vector3(_xAxisLength,0,0);
    }

    private void SetYAxis()
    {
        YAxisParent.SetActive(_isYAxis);
        YAxisPhoto.localPosition = _axisPos;
        Vector3 curScale = YAxisPhoto.localScale;
        Vector3 curScaleForPoint = YPointPhoto.localScale;
        // Same as SetXAxis, but along Y, with the tick stretched horizontally by _yPointLength.
        YAxisPhoto.localScale = new Vector3(curScale.x,_yAxisLength,curScale.z);
        YAxisPoint.localPosition = _axisPos + new Vector3(0,_yAxisLength,0);
        YPointPhoto.localScale = new Vector3(_yPointLength,curScaleForPoint.y,curScaleForPoint.z);
        YPointPhoto.localPosition = _axisPos + new Vector3(0, _yAxisLength, 0);
    }

    private void SetLine()
    {
        if (!_isNeedLine)
            return;
        LineParent.SetActive(_isNeedLine);
        // The end point marker is placed even when the segment itself is hidden below.
        LinePoint.localPosition = _lineEndPos;

        float distance = Vector3.Distance(_lineStartPos,_lineEndPos);
        // Segments of length 2 or less are hidden instead of being drawn as a stub.
        if (distance <= 2)
        {
            Line.gameObject.SetActive(false);
            return;
        }

        Vector3 newDir = _lineEndPos - _lineStartPos;
        newDir.Normalize();

        Line.localPosition = _lineStartPos;

        Vector3 curScale = Line.localScale;
        // The cross product with forward gives the in-plane perpendicular, and
        // LookRotation(forward, normal) turns the local X axis onto the line direction. From
        // (0,0,0) to (30,40,0), the direction is (0.6,0.8,0) and the X scale is 50.
        Vector3 normal = Vector3.Cross(Vector3.forward,newDir);
        Line.localRotation = Quaternion.LookRotation(Vector3.forward,normal);
        Line.localScale = new Vector3(distance,curScale.y,curScale.z);
    }

    /// <summary>
    /// All three labels are written on every call, so labels that are not passed are cleared to
    /// empty strings.
    /// </summary>
    private void SetPointValue(string xPointValue = "",string yPointValue = "",string linePointValue = "")
    {
        XAxisPointLabel.text = xPointValue;
        YAxisPointLabel.text = yPointValue;
        LinePointLabel.text = linePointValue;
    }

    private void SetLeftLinePoint(bool isOriginalPos)
    {
        LeftLinePoint.SetActive(isOriginalPos);
    }
    #endregion
}
