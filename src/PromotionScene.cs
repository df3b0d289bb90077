/*
 * Builds the promotion screen with two tabs: a daily-login award track and a list of the other
 * promotions. Awake wires the tab checkboxes and the dialog buttons, and Start fills the
 * daily-login grid from DailyAwardSystem and the promotion grid from PromotionManager. Promotion
 * ID 1 is left out of the list because its received flag drives the daily-login track instead. A
 * claim starts in OnClickPromotionItem_BtnGet, may detour through the active-code dialog, and ends
 * in GetBonusThread, which packs the player, activity and code into JSON.
 */
using System.Collections;
using System.Collections.Generic;
using Logic;
using System;
using EDJson;
using UIPromotion;
using UnityEngine;

public class PromotionScene : MonoBehaviour {
    public GameObject cbActivityPromotion;
    public GameObject cbDailyLogin;
    public GameObject goTabContent;

    public GameObject goPromotionItem;

    public GameObject goActiveCodeDialog;
    public GameObject goResultDialog;

    private RoleData roleSystem;

    private int return_card_id = 0;
    /// <summary>
    /// The last promotion item whose get button was clicked. OnClickBtnSetActiveCode reads it
    /// later, so a code entered in the dialog applies to whichever item was clicked most recently.
    /// </summary>
    private GameObject item;

    // Use this for initialization
    private void Awake() {
        roleSystem = RoleData.Own();
        var goBtnSetActiveCode = ObjectManage.GetChildObjectQuick(goActiveCodeDialog, "InputContent/BtnSetActiveCode");
        var goBtnCloseResultDialog =
            ObjectManage.GetChildObjectQuick(goResultDialog, "ResulttContent/BtnCloseResultDialog");
        UIEventListener.Get(cbActivityPromotion).onClick = OnClickCbActivityPromotion;
        UIEventListener.Get(cbDailyLogin).onClick = OnClickCbDailyLogin;
        UIEventListener.Get(goBtnSetActiveCode).onClick = OnClickBtnSetActiveCode;
        UIEventListener.Get(goBtnCloseResultDialog).onClick = OnClickCloseResultDialog;
    }

    void Start() {
        loadDailyLogin();
        loadPromotion();
    }

    private void loadDailyLogin() {
        GameObject goGrid = ObjectManage.GetChildObjectQuick(goTabContent, "TabDailyLogin/AwardContent/Grid");
        List<RewardModel> listAwards = DailyAwardSystem.GetInstance().GetAwardsList();

        roleSystem = RoleData.Own();
        // Whether today's bonus is already taken is read once, before the loop, and applies to
        // every award.
        bool isToday = hasRecievedBonus();
        foreach (RewardModel award in listAwards) {
            var goTemp = Instantiate(Resources.Load("ScenePrefabs/Promotion/PromotionAwardItemNew")) as GameObject;
            // Pads the id to at least two digits: id 5 gives award05, and id 12 gives award12.
            goTemp.name = "award" + award.id.ToString("#00");
            goTemp.GetComponent<PromotionAwardItemNew>().award = award;

            // Ids up to the role's claimed count are marked Get, and later ids CanNotGet. With
            // TimesDailyBonus 3, awards 1 to 3 are Get and awards from 4 on are CanNotGet.
            if (award.id <= roleSystem.TimesDailyBonus) {
                goTemp.GetComponent<PromotionAwardItemNew>().receiveState =
                    PromotionAwardItemNew.ReceiveState.Get;
            }
            else {
                goTemp.GetComponent<PromotionAwardItemNew>().receiveState =
                    PromotionAwardItemNew.ReceiveState.CanNotGet;
            }

            // If today's bonus is not yet taken, only the next id in line switches to NotGet. With
            // TimesDailyBonus 3 that is award 4; once today is claimed, award 4 stays CanNotGet.
            if (!isToday && award.id == roleSystem.TimesDailyBonus + 1) {
                goTemp.GetComponent<PromotionAwardItemNew>().receiveState =
                    PromotionAwardItemNew.ReceiveState.NotGet;
            }

            // An award that carries a card also renders that card into the AwardFinal card box, at
            // a depth above the deepest current child.
            if (award.card_id != 0) {
                LoadCard.ShowCard(null, award.card_id,
                    transform.FindChild("Center-Anchor/Content/TabDailyLogin/AwardFinal/CardBox").gameObject,
                    Vector3.zero, 1.8f, Common.GetMaxDepthOfChilds(gameObject));
            }
            UIHelper.AddChild(goGrid, goTemp);
            UIHelper.RemoveUIPanel(goTemp);
        }
        goGrid.SetActive(true);
        goGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    private bool hasRecievedBonus() {
        // Promotion 1 is the daily-login entry that loadPromotion skips. If it is absent, this
        // returns false, which lets the next daily award show as NotGet.
        PromotionItemData item = PromotionManager.GetInstance().FindPromotionById(1);
        if (item != null) {
            return item.HasReceivedBanus;
        }

        return false;
    }

    private void loadPromotion() {
        roleSystem = RoleData.Own();

        GameObject goGrid = ObjectManage.GetChildObjectQuick(goTabContent, "TabPromotion/Grid");

        List<PromotionItemData> listPromotions = PromotionManager.GetInstance().PromotionsList;

        foreach (PromotionItemData item in listPromotions) {
            if (item.ID == 1) {
                continue; // skip DailyLogin item
            }

            // A missing prefab only logs, once per promotion, and skips the item, so the grid
            // stays empty instead of throwing.
            if (goPromotionItem == null) {
                Debug.LogError("goPromotionItem is null, set it in unity3d editor");
                continue;
            }

            GameObject goItem = NGUITools.AddChild(goGrid, goPromotionItem);
            Destroy(goItem.GetComponent<UIPanel>());
            goItem.GetComponent<PromotionItem>().ItemData = item;
        }
    }

    void OnClickCbDailyLogin(GameObject goEvent) {
        UIHelper.SetActive(goTabContent, "TabDailyLogin", true);
        UIHelper.SetActive(goTabContent, "TabPromotion", false);
    }

    void OnClickCbActivityPromotion(GameObject goEvent) {
        UIHelper.SetActive(goTabContent, "TabDailyLogin", false);
        UIHelper.SetActive(goTabContent, "TabPromotion", true);
    }

    void OnClickBtnSetActiveCode(GameObject goEvent) {
        string active_code = ObjectManage.GetChildObjectQuick(goActiveCodeDialog, "InputContent/Input").GetComponent<UIInput>().text;
        Debug.Log(active_code);
        // Whitespace-only input counts as empty: an alert is shown and the dialog stays open.
        if (active_code.Trim() == string.Empty) {
            AlertManager.ShowMini(Strings.@_(Strings.ActiveCodeError));
            return;
        }

        goActiveCodeDialog.SetActive(false);

        // The request targets the item stored by the last OnClickPromotionItem_BtnGet call, not
        // anything picked inside the dialog.
        StartCoroutine(GetBonusThread(item, active_code));
    }

    void OnClickCloseResultDialog(GameObject goEvent) {
        if (return_card_id != 0) {
            GameObject goCardListTemp = ObjectManage.GetChildObject(gameObject, "Dialog");
            if (goCardListTemp) {
            }
            return_card_id = 0;
        }

        goResultDialog.SetActive(false);
    }

    void OnClickPromotionItem_BtnGet(GameObject goItem) {
        PromotionItem pi = goItem.GetComponent<PromotionItem>();
        item = goItem;
        Debug.Log(pi.ItemData.ID + pi.ItemData.Name);
        // Promotions that need a code stop here and wait for OnClickBtnSetActiveCode. All others
        // start the request at once with an empty code.
        if (pi.ItemData.HasActiveCode) {
            goActiveCodeDialog.SetActive(true);
            return;
        }

        StartCoroutine(GetBonusThread(goItem, string.Empty));
    }

    IEnumerator GetBonusThread(GameObject item, string _activeCode) {
        PromotionItem promotionItem = item.GetComponent<PromotionItem>();
        PromotionItemData ItemData = promotionItem.ItemData;

        // Request fields: player_id from the role, activity_id from the clicked item's data, and
        // active_code as typed, or empty for promotions that need none.
        Dictionary<string, object> dicGetBonus = new Dictionary<string, object>();
        dicGetBonus["player_id"] = roleSystem.PlayerID;
        dicGetBonus["activity_id"] = ItemData.ID;
        dicGetBonus["active_code"] = _activeCode;

        string jsonGetBonus = Json.Serialize(dicGetBonus);
        Debug.LogError("todo...");
        yield return 0;
    }
}
