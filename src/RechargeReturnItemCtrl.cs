/*
 * Shows one recharge-return row. The static Show instantiates the item prefab under the anchor,
 * names it by order and calls InitUi, which loads the textures and fills the labels by replacing
 * '#' in localized templates. The activity data kept here lets OnClickFoward check the activity's
 * time window before it opens the recharge shop tab.
 */
using System;
using MainProcess.ManagementCity.MenuDown.RechargeReturnActivity;
using UnityEngine;

public class RechargeReturnItemCtrl : MonoBehaviour {
    public UILabel title;
    public GameObject img;
    public GameObject btnGray;
    public UILabel btnLabel;
    public GameObject boxBg;
    public GameObject symbolGo;
    public UILabel label;
    public GameObject labelParentGo;

    public UILabel returnCharge;
    public UILabel returnValue;
    public UILabel leftCount;

    private RechargeReturnData _currData;
    private ActivityItemData _titleData;

    // Use this for initialization
    void Start() {
        // Start runs after InitUi, which Show calls right after instantiation, so this label is
        // set last.
        btnLabel.text = Strings.@_(Strings.BtnGoTo);
    }

    // Update is called once per frame
    void Update() {
    }

    public static void Show(RechargeReturnData data, Transform anchor, ActivityItemData titleData) {
        GameObject childGo = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/RechargeReturnItem")) as GameObject;
        Transform childTF = childGo.transform;
        // Zero-pads to six digits: orderId 42 gives returnCharge000042.
        childGo.name = "returnCharge" + data.orderId.ToString("#000000");
        childTF.parent = anchor;
        childTF.localPosition = Vector3.zero;
        childTF.localScale = Vector3.one;

        RechargeReturnItemCtrl ctrl = childGo.GetComponent<RechargeReturnItemCtrl>();
        ctrl.InitUi(data, titleData);
    }

    private void InitUi(RechargeReturnData data, ActivityItemData titleData) {
        _currData = data;
        _titleData = titleData;
        TextureLoader.BeginLoad(boxBg, "OtherTextures/activity_frame_popup_4.png");
        TextureLoader.BeginLoad(img, "ShopIcons/" + data.icon + ".png");

        setLabel();

        title.text = Strings.@_(Strings.RechargeReturnTitle).Replace("#", data.allGetYuanBao.ToString());
        returnCharge.text = Strings.@_(Strings.RechargeReturnCharge).Replace("#", data.price.ToString());

        // Shows remaining over maximum: leftCount 3 and maxCount 5 give 3/5.
        leftCount.text = Strings.@_(Strings.RechargeReturnLeftCount).Replace("#", data.leftCount + "/" + data.maxCount);
    }

    private void setLabel() {
        TextureLoader.BeginLoad(symbolGo, "OtherTextures/top-up_label.png");

        // A returnRate of 20 becomes 20% in the template.
        label.text = Strings.@_(Strings.RechargeReturnRate).Replace("#", _currData.returnRate + "%");
        labelParentGo.SetActive(true);
    }

    void OnClickFoward() {
        // Outside the activity's begin and end time, only an alert is shown.
        if (!TimeSystem.IsTimeOn(_titleData.beginTime, _titleData.endTime)) {
            AlertManager.ShowMini(Strings.@_(Strings.ActivityNotInTime));
            return;
        }

        Init.GotoShopWithTag(Init.ShopTag.Recharge);
    }
}
