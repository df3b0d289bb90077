/*
 * Builds a recharge-return panel. The static Show instantiates the prefab under a given anchor and
 * calls Init, which loads a title image, sets the tip text and creates one RechargeReturnItemCtrl
 * row per data entry, in orderId order. RechargeReturnCommonData and RechargeReturnData are plain
 * holders filled through their constructors.
 */
using System;
using System.Collections.Generic;
using MainProcess.ManagementCity.MenuDown.RechargeReturnActivity;
using UnityEngine;

public class RechargeReturnCommonData {
    public string desc;

    public RechargeReturnCommonData(string desc) {
        this.desc = desc;
    }
}

public class RechargeReturnCtrl : MonoBehaviour {
    public GameObject titleImg;
    public UILabel tipLabel;
    public UIGrid itemAnchor;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public static void Show(List<RechargeReturnData> datas, ActivityItemData titleData, RechargeReturnCommonData commonData, Transform anchor) {
        GameObject childGo = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/RechargeReturn")) as GameObject;
        Transform childTF = childGo.transform;
        // Position and scale are reset after parenting, so the panel sits at the anchor's origin
        // at unit scale.
        childTF.parent = anchor;
        childTF.localPosition = Vector3.zero;
        childTF.localScale = Vector3.one;

        RechargeReturnCtrl ctrl = childGo.GetComponent<RechargeReturnCtrl>();
        ctrl.Init(datas, titleData, commonData);
    }

    private void Init(List<RechargeReturnData> datas, ActivityItemData titleData, RechargeReturnCommonData commonData) {
        string[] titleInfo = new string[0];
        // otherParams is a semicolon list whose first part names the title texture: "banner;x"
        // loads Language/banner.png. A null or empty value, or an empty first part, loads nothing.
        if (!string.IsNullOrEmpty(titleData.otherParams)) {
            titleInfo = titleData.otherParams.Split(';');
        }

        if (titleInfo.Length > 0 && !string.IsNullOrEmpty(titleInfo[0])) {
            TextureLoader.BeginLoad(titleImg, "Language/" + titleInfo[0] + ".png");
        }

        tipLabel.text = commonData.desc;

        Transform anchor = itemAnchor.transform;
        Common.ClearAllOldContents(anchor);

        // Sorts the caller's list in place, so the caller also sees the new order.
        datas.Sort(sortByRechrgeId);
        for (int i = 0; i < datas.Count; i++) {
            RechargeReturnItemCtrl.Show(datas[i], anchor, titleData);
        }
    }

    private int sortByRechrgeId(RechargeReturnData a, RechargeReturnData b) {
        // Compares instead of subtracting, so extreme orderId values cannot overflow. Equal ids
        // return 0, and List.Sort does not keep their original relative order.
        if (a.orderId < b.orderId) {
            return -1;
        }
        else if (a.orderId > b.orderId) {
            return 1;
        }
        else {
            return 0;
        }
    }
}

public class RechargeReturnData {
    public int orderId;
    public string id;
    public string title;
    public string icon;
    public string symbol;
    public int returnRate;
    public int maxCount;
    public int leftCount;
    public int returnYuanBao;
    public int allGetYuanBao;
    public int price;

    public RechargeReturnData(int orderId, string id, string title, string icon, string symbol, int returnRate, int maxCount, int leftCount, int returnYuanBao,
        int allGetYuanBao, int price) {
        this.orderId = orderId;
        this.id = id;
        this.title = title;
        this.icon = icon;
        this.symbol = symbol;
        this.returnRate = returnRate;
        this.maxCount = maxCount;
        this.leftCount = leftCount;
        this.returnYuanBao = returnYuanBao;
        this.allGetYuanBao = allGetYuanBao;
        this.price = price;
    }
}
