/*
 * This controls the normal card group editing screen. Start shows the current group through
 * ClickSwitchGroup, whose first call only records the group. Later switches commit pending
 * changes, save the new group and reload this scene. While enabled, the screen hooks scene return
 * and the card filter, so the bottom slide bar lists owned cards not already placed in the group.
 * Formation, one-key upgrade and group switching each go through Common.JudgeAndCommitGroup first
 * and continue in its callback.
 */
using System.Collections.Generic;
using UnityEngine;
using Dict = System.Collections.Generic.Dictionary<string, object>;

public class CardGroupEditBehaviour : MonoBehaviour {
    public GameObject BtnKaZu1;
    public GameObject BtnKaZu2;
    public Transform groupItemAnchor;

    public UILabel groupTitle;
    public UILabel groupMoRen;
    public UILabel groupChangeName;
    public UILabel paiDui;
    public UILabel groupAddTip;
    public UILabel oneKeyToUp;
    public UILabel SetZheng;

    public LoadCardGroup loadCardGroupSc;
    /// <summary>
    /// This stays null until the first ClickSwitchGroup call. It is used to skip switching to the
    /// group already shown, and it is the group that renaming acts on.
    /// </summary>
    private CardGroupModel _currGroup;

    void Awake() {
        ResortCardList.ShowCardFilter(this.transform.Find("Bottom-Anchor/Content"), new Vector3(0f, -96, 0f), 0.9f, "3DUI", true, false);
    }
    // Use this for initialization
    void Start() {
        this.Init();
        groupMoRen.text = Strings._(Strings.AutoGroupSymbol);
        groupChangeName.text = Strings._(Strings.NicknameModify2);
        paiDui.text = Strings._(Strings.bottomCardGroupTitle);
        groupAddTip.text = Strings._(Strings.HasNoAdd);
        oneKeyToUp.text = Strings._(Strings.OneKeyToUp);
        SetZheng.text = Strings._(Strings.SetZhen);
    }

    void OnEnable() {
        // These handlers are subscribed only while enabled, so a hidden editor does not handle
        // scene return or filter events.
        SceneManager.onWillReturnScene += OnWillReturnScene;
        MiniBoxCardFilter.onFilterResult += RefreshSlideCards;
        MiniBoxCardFilter.onBeforFilterResult += BeforeCardFilter;
    }

    void OnDisable() {
        SceneManager.onWillReturnScene -= OnWillReturnScene;
        MiniBoxCardFilter.onFilterResult -= RefreshSlideCards;
        MiniBoxCardFilter.onBeforFilterResult -= BeforeCardFilter;
    }

    private void Init() {
        CardGroupModel nowGroup = CardSystem.GetInstance().CurrentCardList;
        // This goes through ClickSwitchGroup, whose first call only stores the group without
        // committing or saving.
        refreshGroup(nowGroup);
    }

    bool OnWillReturnScene() {
        CardSystem.GetInstance().UnNewAllCard();
        // The method returns false at once. The actual return happens in the commit callback,
        // which first removes this handler from onWillReturnScene.
        Common.JudgeAndCommitGroup(GroupModelType.Nomal,
            () => {
                SceneManager.onWillReturnScene -= OnWillReturnScene;
                App.ReturnScene(); // 返回上一场景
            });
        
        return false;
    }

    private void RefreshSlideCards(
        List<CardModel> resultList, 
        string labelName, MiniBoxCardFilter.NowFilter currFilter) {

        GameObject markSlideContainer = ObjectManage.GetMarkObject("SlideCardsContainer");
        CardsSlideBarRefresh csbr = markSlideContainer.GetComponent<CardsSlideBarRefresh>();
        csbr.ReLoad(resultList);
    }

    private List<CardModel> BeforeCardFilter() {
        // 获取卡组内所有卡牌
        List<CardModel> removeList = new List<CardModel>();
        GameObject markGroupCard = ObjectManage.GetMarkObject("CardGroup");
        // Each child of the CardGroup object is a slot. Only slots holding a group_card child add
        // their card, so empty slots are ignored.
        for(int i = 0; i < markGroupCard.transform.childCount; ++i) {
            Transform card = markGroupCard.transform.GetChild(i).FindChild("group_card");
            if(card != null) {
                removeList.Add(card.gameObject.GetComponent<LoadCard>().cm);
            }
        }
        // The filter then works only on owned cards outside the group.
        return CardSystem.GetInstance().GetOwnCardsExceptList(removeList);
    }

    private void OnClickFormation() {
        Common.JudgeAndCommitGroup(GroupModelType.Nomal,
            () => {
                FormationCtrl.groupType = GroupModelType.Nomal;
                FormationCtrl.groupNum = CardSystem.GetInstance().CurrentCardList.num;
                App.Forward(Scenes.Formation);
            });
    }

    // 一键加级
    private void OnClickUpAll() {
        // The VIP check runs before the level gate. A nonzero result is the VIP level needed, and
        // it replaces the # in the message.
        int needVipLv = isActiveUpAll();
        if (needVipLv > 0) {
            AlertManager.ShowMini(Strings._(Strings.UpAllVipLv).Replace("#", needVipLv.ToString()));
            return;
        }
        int requestParam = 1;   // 1代表激活一键加级(一键加级功能）
        if (!LevelOpenSystem.needOpenByLv(10, true, null)) {// 一键加级受加级等级控制。
            return;
        }
        if (RoleData.Own().Lv < LevelOpenSystem.openLv(12)) {   // 12代表突破等级
            requestParam = 0;
        }
        Common.JudgeAndCommitGroup(GroupModelType.Nomal,
            () => {
                DataHelper.GetInstance().RequestCommon(CommonReqType.DevelopAll, false, requestParam.ToString(),
                (m, s, rst) => {
                    // develop_cards holds pcid;data entries separated by #. For example,
                    // "101;X#102;Y" updates owned cards 101 and 102. An empty string shows only
                    // the success message.
                    string changeCards = rst["develop_cards"].ToString();
                    if (!string.IsNullOrEmpty(changeCards)) {
                        if (rst.ContainsKey("player_info")) {
                            // player_info arrives as a JSON string, so it is deserialized before
                            // RoleData loads it.
                            Dictionary<string, object> dic = EDJson.Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;
                            RoleData.Own().LoadPlayInfo(dic);
                        }
                        Debug.Log(changeCards);
                        List<int> changedPcids = new List<int>();    // 初始化 需要替换的 ownCard 列表
                        Dictionary<int, string> changedPcidDic = new Dictionary<int, string>();
                        if (!string.IsNullOrEmpty(changeCards)) {
                            string[] oneCard = changeCards.Split('#');
                            for (int i = 0; i < oneCard.Length; i++) {
                                if (!string.IsNullOrEmpty(oneCard[i])) {
                                    string[] pcid_carddata = oneCard[i].Split(';');
                                    int cardPcid = int.Parse(pcid_carddata[0].ToString());
                                    string changeMsg = pcid_carddata[1].ToString();
                                    // 更改 ownCard
                                    CardModel currCm = CardSystem.GetInstance().GetOwnCardByPCId(cardPcid);
                                    // The card's current faction and is_npc are passed back in
                                    // along with the new data string.
                                    currCm.InitPlayerCardWithNetString(changeMsg, currCm.faction, currCm.is_npc);
                                    changedPcidDic[cardPcid] = changeMsg;
                                    changedPcids.Add(cardPcid);
                                }
                            }
                        }
                        CardGroupModel currGroup = CardSystem.GetInstance().CurrentCardList;
                        if (changedPcidDic.Count != 0) {
                            // Only the changed cards are reloaded in the scene. Red points, the
                            // cost label and a save request keyed by the changed pcids follow.
                            CardHelper.ReloadCardsInGroupScene(currGroup, changedPcidDic);
                        }
                        if (loadCardGroupSc != null) {
                            CardModel[] cardlist = currGroup.cm;
                            loadCardGroupSc.redPoints(cardlist);
                        }
                        CardHelper.RefreshCardGroupCostLabel(GroupModelType.Nomal);
                        CardHelper.RequestSaveGroupFightByChangedPcid(changedPcids);
                    } else {
                        AlertManager.ShowMini(Strings._(Strings.DevelopAllSuccuss));
                    }
                }, null, true);
            });
    }

    private void ClickSwitchGroup(CardGroupModel group) {
        // Groups are matched by num, not by reference, so a group with the same num counts as the
        // current one.
        if (_currGroup != null && _currGroup.num == group.num) {
            Debug.Log("已经在此卡组");
            return;
        }

        // The first call, which comes from Init, only records the group.
        if (_currGroup == null) {
            _currGroup = group;
            return;
        }
        Common.JudgeAndCommitGroup(GroupModelType.Nomal,
            () => {
                _currGroup = group;
                // After the commit, the group is switched and saved, and the save callback opens
                // this scene again to show it.
                CardSystem.GetInstance().SwitchCardGroupModel(group);
                CardSystem.GetInstance().SaveOwnCardList(CardSystem.GetInstance().CurrentCardList, string.Empty
                    , () => {
                        App.Forward(Scenes.CardGroupEdit);
                    }, SwitchCardGroupType.None, null);
            });
    }

    private void OnClickCargGroup() {
        List<CardGroupModel> cargList = new List<CardGroupModel>();
        cargList.AddRange(CardSystem.GetInstance().OwnCardLists);
        CardGroupModel virtualCg = null;
        // One null entry follows the owned groups in the list passed to ChooseGroupBgCtrl.
        cargList.Add(virtualCg);
        ChooseGroupBgCtrl.Show(cargList, groupItemAnchor, 100, (data) => {
            ClickSwitchGroup(data);
        }, "3DUI");
    }

    private void refreshGroup(CardGroupModel data) {
        ClickSwitchGroup(data);
        RefreshGroupName(data.name);
    }

    private string swithNumToChinese(int num) {
        // num indexes Strings.ChineseNum directly, so it must be within that array's range.
        return Strings._(Strings.ChineseNum[num]);
    }

    // ========================= 修改卡组名称 =========================
    private void OnClickChangeName() {
        MoDiFyGroupNameCtrl.Show(_currGroup, this);
    }

    /// <summary>
    /// 更改名字后,刷新卡组名称
    /// </summary>
    /// <param name="name"></param>
    public void RefreshGroupName(string name) {
        // For names of two or more characters, the first character is wrapped in NGUI color tags;
        // for example, "Alpha" becomes "[FF4848]A[-]lpha". Shorter names are shown unchanged.
        if(!string.IsNullOrEmpty(name) && name.Length > 1) {
            name = "[FF4848]" + name.Substring(0, 1) + "[-]" + name.Substring(1, name.Length - 1);
        }
        groupTitle.text = name;
    }

    // 判断是否菜单栏中一键加六星，一键加卡权限等级
    private int isActiveUpAll() {
        // This reads entry "16" of the VIP privilege table. If the entry is missing or its vip_lv
        // is 0, the feature is allowed.
        Dict privilegeDic = DataService.GetData("vip_privilege.json") as Dict;
        string keyUpToMax = 16.ToString();
        int unActiveVipLv = 0;
        int currVip = RoleData.Own().vip;
        if (privilegeDic.ContainsKey(keyUpToMax)) {
            Dict oneDic = privilegeDic[keyUpToMax] as Dict;
            unActiveVipLv = int.Parse(oneDic["vip_lv"].ToString());
        }
        // The required level is returned only when the player is below it. For example, vip_lv 5
        // with vip 3 gives 5, while vip 5 gives 0.
        if (unActiveVipLv > 0 && currVip < unActiveVipLv) {
            return unActiveVipLv;
        }
        return 0;
    }
}
