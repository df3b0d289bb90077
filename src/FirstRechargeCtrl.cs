/*
 * Shows the first-recharge reward panel: a featured card, a grid of rewards and a button whose
 * state follows the role's recharge count and claimed flag. ShowFirstRecharge instantiates the
 * prefab and calls Show, which loads FirstRechargeModel, places the card and fills the grid. Start
 * later calls InitBtn, which uses the title control stored by Show. Because Show runs straight
 * after instantiation, that reference is set before Start. Claiming sends a request, and its
 * success callback marks the record claimed and redraws the button.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstRechargeCtrl : MonoBehaviour
{
    public GameObject people;
    public GameObject cardAnchor;
    public GameObject awardAnchor;
    public GameObject btnbgGray;
    public UILabel btnLabel;
    public GameObject content;

    public GameObject rechargeDec;
    public UISprite imgShouChong;
    
    FirstRechargeModel rechargeModel;

    private ActivityScene _activityCtrl;
    private ActivityTitleItemCtrl _titleCtrl;

    #region ntmd
    // Use this for initialization
    void Start()
    {
        // InitBtn reads _titleCtrl, which Show has already set, because Start runs only after
        // ShowFirstRecharge returns.
        InitBtn();

        TextureLoader.BeginLoad(people, "Persons/person_8.png",
            delegate(StTxtResponse rst)
            {

            }
        , false, false, string.Empty);

        TextureLoader.BeginLoad(rechargeDec, "Language/recharge_ms.png",
            delegate(StTxtResponse rst)
            {

            }
        , false, false, string.Empty);

        imgShouChong.MakePixelPerfect();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    #endregion

    public static FirstRechargeCtrl ShowFirstRecharge(GameObject parent, ActivityScene activityCtrl, ActivityTitleItemCtrl titleCtrl)
    {
        GameObject ins = Instantiate(Resources.Load("ScenePrefabs/Promotion/FirstRecharge")) as GameObject;
        Transform tr = ins.transform;
        tr.parent = parent.transform;
        tr.localScale = Vector3.one;
        tr.localPosition = Vector3.zero;
        FirstRechargeCtrl ctrl = ins.GetComponent<FirstRechargeCtrl>();
        ctrl.Show(activityCtrl,titleCtrl);
        return ctrl;
    }

    private void Show(ActivityScene activityCtrl, ActivityTitleItemCtrl titleCtrl)
    {
        _activityCtrl = activityCtrl;
        _titleCtrl = titleCtrl;
        // GetModel returns a new model each call, built from the cached reward table.
        rechargeModel = FirstRechargeModel.GetModel();
        GameObject cardItem=LoadCard.ShowCard(null, rechargeModel.card_id_out, cardAnchor, Vector3.zero, 1.2f, 10, false, true, true, null, false, "3DUI", false);
        // The rotation is reset so that the card faces the camera no matter how the anchor is
        // rotated.
        cardItem.transform.localRotation = Quaternion.identity;
        InitData();
    }

    private void OnClickBtnGet()
    {
        // A count of zero or less means no first recharge yet, so the click opens the recharge
        // shop instead of claiming.
        if (RoleData.Own().firstRechargeNum > 0)
        {
            if (RoleData.Own().firstRechargeRecord)
            {
                AlertManager.ShowMini(Strings._(Strings.GainAlready, true));
                return;
            }

            // The claim request sends an empty payload; the role is identified by the session.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            //发送接口
            DataHelper.GetInstance().SendDataAsync((ushort)5,
                (ushort)590, dic, false,
                new DataHelper.OnRequestSuccess(GetRewardSuccess));
        }
        else
        {
            Init.GotoShopWithTag(Init.ShopTag.Recharge);
        }
    }

    private void GetRewardSuccess(ushort m, ushort n, Dictionary<string, object> dicRst)
    {
        Debug.LogError("领取成功");
        // The claimed flag is set locally so that InitBtn grays the button and clears the red
        // point without a refresh from the server.
        RoleData.Own().firstRechargeRecord = true;
        InitBtn();
    }

    /// <summary>
    /// There are three states: not recharged shows go-recharge with no red point; recharged and
    /// claimed is grayed with no red point; recharged but unclaimed is active and lights the
    /// title's red point.
    /// </summary>
    private void InitBtn()
    {
        if (RoleData.Own().firstRechargeNum <= 0)
        {
            btnbgGray.SetActive(false);
            btnLabel.text = Strings._(Strings.GoRecharge, true);
            DestroyRedPoint();
        }
        else if (RoleData.Own().firstRechargeRecord)
        {
            btnbgGray.SetActive(true);
            btnLabel.text = Strings._(Strings.HasReceive, true);
            DestroyRedPoint();
        }
        else
        {
            btnbgGray.SetActive(false);
            btnLabel.text = Strings._(Strings.Receive, true);
            _titleCtrl.SetAndRefreshRedpoint(true);
        }
    }

    private void DestroyRedPoint()
    {
        _titleCtrl.SetAndRefreshRedpoint(false);

    }

    private void InitData()
    {
        AwardItemUICtrl.ShowGrid(rechargeModel.lstAward, awardAnchor, 5, 110, 85, 40, 1f, true, "3DUI");
    }

}
