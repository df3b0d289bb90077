/*
 * Draws and runs one cumulative-recharge tier row. ShowCumulativeRechargeItem creates it under the
 * parent grid, and InitData shows the level text, the award grid and the button state.
 * OnClickReceive checks the player's total recharge and the claimed flag, then sends the claim. On
 * result 1 it marks the tier claimed, and in every case it then tells the parent controller so the
 * tab red point is refreshed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CumulativeRechargeItemCtrl : MonoBehaviour {

    public UILabel levelTip;
    public GameObject awardAnchor;

    public GameObject btnReceive;
    public GameObject btnBg;
    public GameObject btnBgGray;
    public UILabel btnLabel;
   
    private SetCumlativeRechargeData _data;
    private CumulativeRechargeCtrl _parentCtrl;

    private bool _canReceive;

    void Start () {
      
	}
	
	void Update () {
	
	}

    public static CumulativeRechargeItemCtrl ShowCumulativeRechargeItem(CumulativeRechargeCtrl parentCtrl, Transform parent, SetCumlativeRechargeData data)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("ScenePrefabs/Promotion/CumulativeRechargeItem")) as GameObject;
        // Padded to at least eight digits so the parent's name-sorted grid orders rows by level;
        // 500 gives level_00000500.
        obj.name = "level_" + data.level.ToString("#00000000");
        Transform trans = obj.transform;
        trans.parent = parent;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        CumulativeRechargeItemCtrl ctrl = obj.GetComponent<CumulativeRechargeItemCtrl>();
        ctrl.InitData(data, parentCtrl);

        return ctrl;
    }

    private void InitData(SetCumlativeRechargeData data, CumulativeRechargeCtrl parentCtrl)
    {
        this._parentCtrl = parentCtrl;
        this._data = data;

        // '#' in the localized text is replaced by the tier's required recharge.
        this.levelTip.text = Strings._(Strings.Cumulativerecharge).Replace("#", data.level.ToString());
        AwardItemUICtrl.ShowGrid(
                data.awards, 
                this.awardAnchor, 
                6,
                105, 
                70, 
                Common.GetMaxDepthOfChilds(this.gameObject), 
                0.8f, 
                false,
                 "3DUI", 
                 AwardItemType.TypeDefault,
                 false);

        this.SetBtnReceiveColor(data.hasRecevied);
    }

    public bool canReceive {
        get
        {
            return this._canReceive;
        }
    }

    /// <summary>
    /// Sets the button from the claimed flag, then overrides it when total recharge is below the
    /// tier level. canReceive ends true only for an unclaimed tier whose total is at least level;
    /// level 1000 with total 800 stays gray.
    /// </summary>
    private void SetBtnReceiveColor(bool isGray)
    {
        if (isGray)
        {
            this._canReceive = false;
            this.btnBgGray.SetActive(true);
            this.btnBg.SetActive(false);
            this.btnLabel.text = Strings._(Strings.HasReceive);
        }
        else
        {
            this._canReceive = true;
            this.btnBgGray.SetActive(false);
            this.btnBg.SetActive(true);
            this.btnLabel.text = Strings._(Strings.Receive);
        }

        if (RoleData.Own().totalRechargeNum < this._data.level)
        {
            this._canReceive = false;
            this.btnBgGray.SetActive(true);
            this.btnBg.SetActive(false);
            this.btnLabel.text = Strings._(Strings.MayError);
        }

    }
  
    private void OnClickReceive()
    {
        if (RoleData.Own().totalRechargeNum < this._data.level)
        {
            AlertManager.ShowMini(Strings._(Strings.OutOfConditions));
            return;
        }
        if (this._data.hasRecevied)
        {
            AlertManager.ShowMini(Strings._(Strings.HasReceive));
            return;
        }
       
        // Set for the duration of the claim request and cleared as the callback's first step.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(
            CommonReqType.GetReChargeBonus
            , false 
            , this._data.packageId.ToString()
            , delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            NetLoading.needShowAwardsDialog = false;
                int resultMsg = int.Parse(rst["resutltMsg"].ToString());
                // Only result 1 marks the tier claimed, but the parent is notified whatever the
                // result.
                if (resultMsg == 1)
                {                    
                    this._data.hasRecevied = true;
                    this.SetBtnReceiveColor(true);
                }
                this._parentCtrl.OnReceiveSuccess();
        },null,true
        ); 
    }

}
