/*
 * Shows one sign-in level row and handles its claim. ShowSignInBounsItem instantiates the prefab,
 * names it by level and calls InitData, which fills the label, the award grid and the button.
 * OnClickReceive checks the row's flags, requests the claim for its level and greys the button
 * when the reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignInBonusItemCtrl : MonoBehaviour {
    public UILabel levelTip;

    public GameObject awardAnchor;

    public GameObject btnReceive;
    public GameObject btnBg;
    public GameObject btnBgGray;
    public UILabel btnLabel;

    private SetSignInBonusData _data;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public static void ShowSignInBounsItem(Transform parent, SetSignInBonusData data) {
        GameObject childGo = Instantiate(Resources.Load("ScenePrefabs/Promotion/SignInBonusItem")) as GameObject;
        // Level 3 gives level_00000003, so the parent's name-sorted grid keeps numeric order.
        childGo.name = "level_" + data.level.ToString("#00000000");
        Transform childTF = childGo.transform;
        childTF.parent = parent;
        childTF.localPosition = Vector3.zero;
        childTF.localScale = Vector3.one;

        childGo.GetComponent<SignInBonusItemCtrl>().InitData(data);
    }

    private void InitData(SetSignInBonusData data) {
        _data = data;

        levelTip.text = Strings.@_(Strings.Signinbonus).Replace("#", data.level.ToString());

        AwardItemUICtrl.ShowGrid(data.awards, awardAnchor, 6, 105, 70, Common.GetMaxDepthOfChilds(gameObject), 0.8f);

        SetBtnReceiveColor(data.hasRecevied);
    }

    private void SetBtnReceiveColor(bool isGray) {
        if (isGray) {
            btnBgGray.SetActive(true);
            btnBg.SetActive(false);
            btnLabel.text = Strings.@_(Strings.HasSign);
        }
        else {
            btnBgGray.SetActive(false);
            btnBg.SetActive(true);
            btnLabel.text = Strings.@_(Strings.Sign);
        }

        // Rows that are neither claimable nor claimed override the Sign state with a gray
        // OutOfTime button.
        if (!_data.isCanReceive && !isGray) {
            btnBgGray.SetActive(true);
            btnBg.SetActive(false);
            btnLabel.text = Strings.@_(Strings.OutOfTime);
        }
    }

    private void OnClickReceive() {
        if (!_data.isCanReceive) {
            AlertManager.ShowMini(Strings.@_(Strings.CannotSignIn));
            return;
        }

        if (_data.hasRecevied) {
            AlertManager.ShowMini(Strings.@_(Strings.HasSign));
            return;
        }

        // Raised before the claim request and lowered in its reply callback.
        NetLoading.needShowAwardsDialog = true;
        // _data is the same object built by SignInBonusCtrl, so marking it received here also
        // changes the parent's list entry.
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetBonusSign, true, _data.level.ToString(), delegate(ushort m, ushort s, Dictionary<string, object> rst) {
            _data.hasRecevied = true;
            NetLoading.needShowAwardsDialog = false;
            SetBtnReceiveColor(true);
        });
    }
}
