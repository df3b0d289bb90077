/*
 * Holds the data for one activity tab and drives its tab button. Show creates the button under
 * anchor. Init loads its icon, joins it to the radio group of its siblings and sets its red point.
 * When the tab becomes checked, OnClickItem calls the delegate from the data and records the
 * activity id in ActivityScene.currentTypeId.
 */
using UnityEngine;


public class ActivityItemData {
    public int id; //1
    public int id2; // 201
    public int type; // 2
    public string name;
    public string iconName;
    public int beginTime;
    public int endTime;
    public bool isDynamic; // is dynamic ?
    public OnClickActivityItem onClickItemDelegate; // click event delegate

    public bool isShowRedPoint;

    public string otherParams;

    public ActivityItemData(int id,int id2, int type, string name, string iconName, int beginTime, int endTime, bool isDynamic, OnClickActivityItem onClickItem, bool isShowRedPoint = false, string otherParams = "") {
        this.id = id;
        this.id2 = id2;
        this.type = type;
        this.name = name;
        this.iconName = iconName;
        this.beginTime = beginTime;
        this.endTime = endTime;
        this.isDynamic = isDynamic;
        this.onClickItemDelegate = onClickItem;

        this.isShowRedPoint = isShowRedPoint;

        this.otherParams = otherParams;
    }
}

public class ActivityTitleItemCtrl : MonoBehaviour
{

    private OnClickActivityItem _onClickItem;
    private ActivityItemData _currData;

    public GameObject imgGo;

    public UICheckbox checkBox;

    public GameObject rpAnchor;
    private RedPointDialogCtrl _redPoint;

    public ActivityItemData GetCurrData
    {
        get
        {
            return this._currData;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public static GameObject Show(ActivityItemData data, Transform anchor)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("ScenePrefabs/Promotion/ActivityTitleItem")) as GameObject;
        // id2 is padded to at least four digits, so 201 gives activity0201.
        obj.name = "activity" + data.id2.ToString("#0000");
        Transform trans = obj.transform;
        trans.parent = anchor;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        ActivityTitleItemCtrl ctrl = obj.GetComponent<ActivityTitleItemCtrl>();

        ctrl.Init(data, anchor);
        return obj;
    }

    private void Init(ActivityItemData data, Transform anchor)
    {
        this._onClickItem = data.onClickItemDelegate;
        this._currData = data;

        TextureLoader.BeginLoad(this.imgGo,
            "Language/" + data.iconName + ".png",
            delegate(StTxtResponse rst)
            {
            }
        );

        // NGUI treats checkboxes under the same radioButtonRoot as one radio group, so checking
        // this tab unchecks the others under anchor. State changes are sent to OnClickItem on this
        // object.
        this.checkBox.radioButtonRoot = anchor;
        this.checkBox.eventReceiver = this.gameObject;
        this.checkBox.functionName = "OnClickItem";

        this.SetAndRefreshRedpoint(data.isShowRedPoint);
    }

    private void OnClickItem()
    {
        // Acts only in the checked state, so a tab unchecked by the radio group does nothing.
        if (this._onClickItem != null && this.checkBox.isChecked == true)
        {
            // use current delegate
            this._onClickItem(this.checkBox.isChecked, this, this._currData); //refresh UI

            ActivityScene.currentTypeId = this._currData.id;

            // Dynamic activities drop their red point once opened; other tabs keep it until
            // SetAndRefreshRedpoint is called again.
            if (this._currData.isDynamic)
            {
                this.SetAndRefreshRedpoint(false);
            }
        }
    }

    /// <summary>
    /// Creates the red point only if none exists and destroys it only if one exists, so repeated
    /// calls with the same value change nothing.
    /// </summary>
    public void SetAndRefreshRedpoint(bool isShow)
    {
        if (isShow)
        {
            if (this._redPoint == null)
            {
                this._redPoint = RedPointDialogCtrl.Show(this.rpAnchor, (int)RedPointType.RP_TYPE_YES, 7, false, "3DUI");
            }
        }
        else
        {
            if (this._redPoint != null)
            {
                this._redPoint.DestoryGo();
                this._redPoint = null;
            }
        }
    }

}
