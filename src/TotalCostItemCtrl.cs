/*
 * One row of the cost ranking: ShowTotalCostItem instantiates the row under its parent, and
 * InitData fills in the title, award grid, button state and progress bar from a TotalCostData. The
 * button state comes from receiveStatus. A click claims only when the activity time is on and the
 * status is neither 0 nor 2, and a successful reply sets the status to 2 and redraws the button.
 * The data object is the one the parent's list holds, so the new status is visible through that
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TotalCostItemCtrl : MonoBehaviour
{
    public GameObject btnGray;
    public UILabel btnLabel;
    public UILabel titleTip;
    public GameObject awardAnchor;
    
    public UISlider slideBar;
    public UILabel slideLabel;

    private TotalCostCtrl _parentCtrl;
    private TotalCostData _currdata;
    private ActivityItemData _titleData;

    void Start()
    {
    }

    void Update()
    {
        
    }
    
    public static TotalCostItemCtrl ShowTotalCostItem(TotalCostCtrl parentCtrl, Transform parent, TotalCostData data, ActivityItemData titleData)
    {
        GameObject item = Instantiate(Resources.Load(@"ScenePrefabs/Promotion/DynamicActivity/TotalCostItem")) as GameObject;
        // The format pads the id to at least eight digits; id 42 gives cost_00000042.
        item.name = "cost_" + data.id.ToString("#00000000");
        Transform tran = item.transform;
        tran.parent = parent;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;

        TotalCostItemCtrl ins = item.GetComponent<TotalCostItemCtrl>();
        ins.InitData(data, parentCtrl, titleData);

        return ins;
    }

    private void InitData(TotalCostData data, TotalCostCtrl parentCtrl, ActivityItemData titleData)
    {
        _parentCtrl = parentCtrl;
        _currdata = data;
        _titleData = titleData;

        // The '#' in the title text is replaced by needCost followed directly by costAwardName.
        titleTip.text = Strings._(Strings.TotalCostTitle).Replace("#", (data.needCost.ToString() + data.costAwardName));

        // The award grid is drawn from the deepest child depth of this row, so its icons layer
        // relative to the row's own widgets.
        int depth = Common.GetMaxDepthOfChilds(gameObject);
        AwardItemUICtrl.ShowGrid(data.awards, awardAnchor, 6, 105, 70, depth, 0.8f, false, "3DUI");

        setBtnReceiveColor(data.receiveStatus);

        setSlideBar();
    }
    
    //0不能领取
    //1能领取
    //2已经领取
    private void setBtnReceiveColor(int status)
    {
        // Any status other than 0, 1 or 2 leaves the button as it was.
        if (status == 0)
        {
            btnGray.SetActive(true);
            btnLabel.text = Strings._(Strings.MayError);
        }
        else
        {
            if (status == 1)
            {
                btnGray.SetActive(false);
                btnLabel.text = Strings._(Strings.Receive);
            }
            else if (status == 2)
            {
                btnGray.SetActive(true);
                btnLabel.text = Strings._(Strings.HasReceive);
            }
        }
    }
    
    private void setSlideBar()
    {
        // A needCost of 0 gives 0 instead of dividing by zero. For example, hasCost 300 and
        // needCost 1000 give 0.3 and the label 300/1000.
        float val = _currdata.needCost == 0 ? 0 : ((float)_currdata.hasCost / (float)_currdata.needCost);
        slideBar.sliderValue = val;

        slideLabel.text = _currdata.hasCost + "/" + _currdata.needCost;
    }

    private void OnClickReceive()
    {
        if (!TimeSystem.IsTimeOn(_titleData.beginTime, _titleData.endTime))
        {
            AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
            return;
        }

        int canGainStatus = _currdata.receiveStatus;
        if (canGainStatus == 0)
        {
            AlertManager.ShowMini(Strings._(Strings.MayError));
        }
        else if (canGainStatus == 2)
        {
            AlertManager.ShowMini(Strings._(Strings.HasReceive));
        }
        else
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("activity_id", _titleData.id);
            // The row id is sent as a string in param, next to the activity id.
            param.Add("param", _currdata.id.ToString());

            NetLoading.needShowAwardsDialog = true;
            DataHelper.GetInstance().SendDataAsync(2, 241, param, true,
            (m, s, rst) =>
            {
                NetLoading.needShowAwardsDialog = false;
                int resultMsg = int.Parse(rst["resultMsg"].ToString());
                // Only 0 updates local state. Codes 1, 4 and 5 show messages, and any other code
                // shows nothing.
                if (resultMsg == 0)
                {
                    //成功，优惠活动中的领取
                    _currdata.receiveStatus = 2;
                    setBtnReceiveColor(_currdata.receiveStatus);
                }
                else if (resultMsg == 1) //活动不在周期内
                {
                    AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
                }
                else if (resultMsg == 4) //已领取
                {
                    AlertManager.ShowMini(Strings._(Strings.HasReceive));
                }
                else if (resultMsg == 5) //非法请求(条件不满足)
                {
                    AlertManager.ShowMini(Strings._(Strings.MayError));
                }

            }, null);
        }
    }
}
