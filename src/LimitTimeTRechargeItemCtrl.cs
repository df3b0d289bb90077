/*
 * Shows one row of a time-limited recharge activity and lets the player claim its awards. Show
 * instantiates the row prefab under a parent and calls InitData, which fills the title, award
 * grid, button and progress bar from a LimitTimeTRechargeData. OnClickReceive reads the same
 * _currdata, and only a Success reply writes HasReceive back into it and redraws the button.
 */
using UnityEngine;
using System.Collections.Generic;
using EDJson;

public class LimitTimeTRechargeItemCtrl : MonoBehaviour {

    public GameObject btnGray;

    public UILabel btnLabel;

    public UILabel titleTip;

    public GameObject awardAnchor;

    public UISlider slideBar;

    public UILabel slideLabel;

    private LimitTimeTRechargeCtrl _parentCtrl = null;

    private LimitTimeTRechargeData _currdata;

    private ActivityItemData _titleData;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public static LimitTimeTRechargeItemCtrl Show(LimitTimeTRechargeCtrl parentCtrl, Transform parent, LimitTimeTRechargeData data, ActivityItemData titleData) {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/LimitTimeTRechargeItem")) as GameObject;
        // The number is zero-padded to at least eight digits, so orderNum 12 gives
        // "recharge_00000012" and names compare in orderNum order as plain text.
        go.name = "recharge_" + data.orderNum.ToString("#00000000");
        Transform trans = go.transform;
        // Assigning parent keeps the world transform, so local position and scale are reset right
        // after to put the row at the parent's origin at unit scale.
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        LimitTimeTRechargeItemCtrl ctrl = go.GetComponent<LimitTimeTRechargeItemCtrl>();
        ctrl.InitData(data, parentCtrl, titleData);
        return ctrl; ;
    }

    private void InitData(LimitTimeTRechargeData data, LimitTimeTRechargeCtrl parentCtrl, ActivityItemData titleData) {
        _parentCtrl = parentCtrl;
        _currdata = data;
        _titleData = titleData;
        titleTip.text = Strings._(Strings.LimitTotalRechargeTitle).Replace("#", _currdata.needRecharge.ToString());
        // The deepest depth among this row's child widgets is passed to ShowGrid as its depth
        // argument.
        int index = Common.GetMaxDepthOfChilds(this.gameObject);
        AwardItemUICtrl.ShowGrid(data.awards, this.awardAnchor, 6, 105, 70, index, 0.8f, false, "3DUI", AwardItemType.TypeDefault, false);
        this.setBtnReceiveColor(data.receiveStatus);
        this.setSlideBar();
    }
    
    /// <summary>
    /// The gray overlay shows for MayError and HasReceive and hides only for NotReceive; any other
    /// status value leaves the button and label as they were.
    /// </summary>
    private void setBtnReceiveColor(int status) {
        if (status == (int)AwardReceiveStatusEnum.MayError) {
             btnGray.SetActive(true);
             btnLabel.text = Strings._(Strings.MayError);
        }
        else if (status == (int)AwardReceiveStatusEnum.NotReceive) {
            btnGray.SetActive(false);
            btnLabel.text = Strings._(Strings.Receive);
        }
        else if (status == (int)AwardReceiveStatusEnum.HasReceive) {
            btnGray.SetActive(true);
            btnLabel.text = Strings._(Strings.HasReceive);
        }
    }

    private void setSlideBar() {
        // A needRecharge of 0 gives 0 instead of dividing. Otherwise hasRecharge 300 of
        // needRecharge 1000 gives 0.3 and the label "300/1000". The ratio is not clamped here.
        float currHasRechargeValue = _currdata.needRecharge == 0 ? 0 : (float)_currdata.hasRecharge / (float)_currdata.needRecharge;
        slideBar.sliderValue = currHasRechargeValue;
        slideLabel.text = _currdata.hasRecharge + "/" + _currdata.needRecharge;
    }

    private void OnClickReceive() {
        // The time window is checked before the local status, so outside the window the
        // not-in-time alert wins even for a row already received.
        if (!TimeSystem.IsTimeOn(_titleData.beginTime, _titleData.endTime)) {
            AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
            return;
        }
        int status = _currdata.receiveStatus;
        if (status == (int)AwardReceiveStatusEnum.MayError)
        {
            AlertManager.ShowMini(Strings._(Strings.MayError));
            return;
        }
        else if (status == (int)AwardReceiveStatusEnum.HasReceive)
        {
            AlertManager.ShowMini(Strings._(Strings.HasReceive));
            return;
        }

        // Only NotReceive or an unlisted status gets here. The request carries the activity id and
        // this row's id as a string.
        Dictionary<string, object> dicData = new Dictionary<string, object>();
        dicData.Add("activity_id", _titleData.id);
        dicData.Add("param", _currdata.id.ToString());
        // The flag is set for the duration of the request and reset first thing in the callback,
        // whatever result comes back.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().SendDataAsync((ushort) (int) Module_ID.MODULE_ID_ACTIVITY, (byte) ACTIVITT_ID.RECV_AWARD_1, dicData, true,
            (ushort module, ushort subModule, Dictionary<string, object> rst) => {
                NetLoading.needShowAwardsDialog = false;
                int msgStatus = int.Parse(rst["resultMsg"].ToString());
                if (msgStatus == (int)AwardReceiveActivityStatusEnum.Success ) {
                    // Updating the local status lets the HasReceive check above stop a repeat
                    // click without another request.
                    _currdata.receiveStatus = (int)AwardReceiveStatusEnum.HasReceive;
                    setBtnReceiveColor(_currdata.receiveStatus);
                } else if (msgStatus == (int)AwardReceiveActivityStatusEnum.NotInTime)
                {
                    AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
                    return;
                }
                else if (msgStatus == (int)AwardReceiveActivityStatusEnum.HasReceived)
                {
                    AlertManager.ShowMini(Strings._(Strings.HasReceive));
                    return;
                }
                else if (msgStatus == (int)AwardReceiveActivityStatusEnum.NotReachCondition )
                {
                    AlertManager.ShowMini(Strings._(Strings.MayError));
                    return;
                }
                return;
            });
    }

}
