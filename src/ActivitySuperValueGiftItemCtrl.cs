/*
 * Holds one recharge-gift row and builds its UI. Show creates the item prefab under parent, names
 * it from the data id and calls InitData. InitData draws the award grid, sets the title and fills
 * the progress bar from current and maximum recharge.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuperValueGiftItemData
{
    /// <summary>
    /// AwardData
    /// </summary>
    public List<AwardData> awards;
    public string title;
    public int maxRecharge;
    public int currRecharge;
    public int id;

    public SuperValueGiftItemData(List<AwardData> awards, string title, int maxRecharge, int currRecharge, int id)
    {
        this.awards = awards;
        this.title = title;
        this.maxRecharge = maxRecharge;
        this.currRecharge = currRecharge;
        this.id = id;
    }

}


public class ActivitySuperValueGiftItemCtrl : MonoBehaviour {

    public UILabel title;
    public UILabel barValueText;
    public UIGrid awardAnchor;
    public UISlider slideBar;

    private SuperValueGiftCtrl _parentCtrl;

    private SuperValueGiftItemData _currdata;
    private ActivityItemData _titleData;

    void Start () {
	
	}
	
	void Update () {
	
	}

    public static ActivitySuperValueGiftItemCtrl Show( SuperValueGiftCtrl parentCtrl, Transform parent, SuperValueGiftItemData data, ActivityItemData titleData )
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/ActivitySuperValueGiftItem")) as GameObject;
        // The id is padded to at least eight digits, so 42 becomes giftItem00000042 and names sort
        // in id order.
        obj.name = "giftItem" + data.id.ToString("#00000000");

        Transform trans = obj.transform;
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        ActivitySuperValueGiftItemCtrl ctrl = obj.GetComponent<ActivitySuperValueGiftItemCtrl>();
        ctrl.InitData(data, parentCtrl, titleData);
        
        
        return ctrl;
    }

    private void InitData(SuperValueGiftItemData data, SuperValueGiftCtrl parentCtrl, ActivityItemData titleData)
    {
        this._parentCtrl = parentCtrl;
        this._currdata = data;
        this._titleData = titleData;

        // add depth
        int currDepth = Common.GetMaxDepthOfChilds(this.gameObject);

        // Awards are drawn under awardAnchor with currDepth, the item's highest child depth, as
        // the depth argument.
        AwardItemUICtrl.ShowGrid(
                this._currdata.awards, 
                awardAnchor.gameObject, 
                6, 
                105, 
                70, 
                currDepth,
                0.8f, 
                false, 
                "3DUI",
                AwardItemType.TypeDefault,
                false);

        // Asks the grid to lay out the award icons just added.
        awardAnchor.repositionNow = true;

        this.title.text = this._currdata.title;

        this.barValueText.text = this._currdata.currRecharge.ToString() + "/" + this._currdata.maxRecharge.ToString();
        // Progress is current over maximum, clamped to 0..1. 150/300 gives 0.5, while 450/300
        // gives 1.0 and the text still reads 450/300.
        float barValue = (float)this._currdata.currRecharge / (float)this._currdata.maxRecharge;
        if (barValue < 0)
        {
            barValue = 0;
        }
        if (barValue > 1)
        {
            barValue = 1;
        }
        this.slideBar.sliderValue = barValue;
    }
}
