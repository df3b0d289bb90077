/*
 * Shows one sign-in day. ShowSignPacksItem instantiates the item prefab under the parent, offsets
 * its widget depths and calls InitData. InitData fills the day and vip labels, places the award
 * icon and shows the signed mark for days already signed. The dialogs call SignToday after a
 * successful claim to show that mark.
 */
using UnityEngine;
using System;

public class SignPacksItemCtrl : MonoBehaviour 
{

    public UILabel dayLabel;
    public GameObject hasSignGo;
    public GameObject awardAnchor;
    public UILabel vipLabel;
    public GameObject vip_Label;

    private SetSignPacksData _data;


    #region common methods
	void Start () 
    {

	}

    void Update()
    {

    }
    #endregion

    public SetSignPacksData Data
    {
        get { return _data; }
    }

    #region show UI

    public static SignPacksItemCtrl ShowSignPacksItem(Transform parent, SetSignPacksData data, int addDepth)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("ScenePrefabs/SignPacks/SignPacksItem")) as GameObject;
        Transform goTf = go.transform;
        goTf.parent = parent;
        goTf.localPosition = Vector3.zero;
        goTf.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);


        SignPacksItemCtrl ctrl = go.GetComponent<SignPacksItemCtrl>();
        // The award icon is placed 11 depth above the item's own offset.
        ctrl.InitData(data, addDepth + 11);

        return ctrl;
    }

    #endregion

    private void InitData(SetSignPacksData data, int awardAddDepth)
    {
        _data = data;
        // The #0000 format pads to four digits, so day 3 becomes sign_item0003 and the sorted
        // grid's name order matches day order.
        gameObject.name = "sign_item" + data.dayNum.ToString("#0000");
        dayLabel.text = Strings._(Strings.SignDay).Replace("#", data.dayNum.ToString());
        vipLabel.text = Strings._(Strings.SignVipLabel).Replace("#", data.vipNum.ToString());
        // The vip label stays visible only when vipDouble is at least 2 and vip content is
        // enabled; either check alone hides it.
        if (_data.vipDouble < 2)
        {
            vip_Label.SetActive(false);
        }
        if (!Common.IsShowVipRelated())
        {
            vip_Label.SetActive(false);
        }

        AwardItemUICtrl.Show(data.award, awardAnchor, Vector3.zero, awardAddDepth, 1, 
                             false, "Default");


        SetActiveHasSigned(data.hasSigned);
    }

    public void SignToday()
    {
        SetActiveHasSigned(true);
    }

    private void SetActiveHasSigned(bool isActive)
    {
        hasSignGo.gameObject.SetActive(isActive);
        if (isActive)
        {
            // The signed mark's texture is loaded again each time the mark is shown.
            TextureLoader.BeginLoad(hasSignGo, "Language/gift_yq.png");
        }
    }
}
