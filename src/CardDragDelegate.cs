/*
 * Card drag code calls this shared helper to pass drop and removal events to whichever screen
 * controller is open. Most methods find a marked scene object by name through ObjectManage and
 * call its component, so each one works only while that screen is loaded. OnTempCardGroupChanged
 * does the most work. It gets the group kind from the current scene, adjusts slot data in the
 * edited group, refreshes the first group view it finds, and then reloads the cards, the cost
 * label and the info list. Develop card insert and remove are sent out through two static
 * delegates that other code subscribes to.
 */
using UnityEngine;

public class CardDragDelegate
{
    /// <summary>
    /// GetInstance creates this on its first call. Because the field is public, other code can also
    /// read or set it directly.
    /// </summary>
    public static CardDragDelegate _instance = null;
    public static CardDragDelegate GetInstance() {
        if (null == _instance) {
            _instance = new CardDragDelegate();
        }
        return _instance;
    }

    public delegate void OnDevelopCardInsert(GameObject developCard);
    /// <summary>
    /// These fields are static, so subscriptions are not tied to any instance. With no subscriber
    /// the field is null, and OnInsertDevelopCard and OnRemoveDevelopCard do nothing.
    /// </summary>
    public static OnDevelopCardInsert onDevelopCardInsert;

    public delegate void OnDevelopCardRemove(GameObject developCard);
    public static OnDevelopCardRemove onDevelopCardRemove;

    public void MoveSlideCardAsDevelopCard(Transform slideCard) {
        // slideCard must carry a CardDragBehaviour, because GetComponent returns null otherwise
        // and the call throws. The same holds for the two move methods below.
        slideCard.GetComponent<CardDragBehaviour>().MoveSlideCardAsDevelopCard();
    }

    public void MoveToRebirthbar(Transform slideCard) {
        slideCard.GetComponent<CardDragBehaviour>().MoveToRebirthBar();
    }

    // 重新加入分解栏
    public void MoveToMeltSlideBar(Transform slideCard) {
        slideCard.GetComponent<CardDragBehaviour>().MoveToMeltSlideBar();
    }

    // 卡牌成为分解牌
    public void OnSetAsMeltCard(Transform meltCard) {
        // The melt bar is found by its mark name. Only its OnInsertMeltCard is called, with no
        // argument, so the dropped transform is not passed on.
        MeltSlideBarRefresh meltSlideBarRefresh = ObjectManage.GetMarkObject("MeltSlideContaner").GetComponent<MeltSlideBarRefresh>();
        meltSlideBarRefresh.OnInsertMeltCard();
    }

    /// <summary> 
    /// 分解界面撤除卡牌 -
    /// </summary>
    /// <param name="meltCard"></param>
	public void OnWillRemoveMeltCard(Transform meltCard) {
        MeltSlideBarRefresh meltSlideBarRefresh = ObjectManage.GetMarkObject("MeltSlideContaner").GetComponent<MeltSlideBarRefresh>();
        meltSlideBarRefresh.OnWillRemoveMeltCard(meltCard);
    }

    // 卡牌成为跨服挑选牌
    public void OnSetAsKuaFuChoosedcard(Transform meltCard)
    {
        // This looks up the cloned select-cards prefab by its instance name, so it works only
        // while that screen is instantiated.
        KuaFu_SelectCardsCtrl kuaFuSelectCardsCtrl = ObjectManage.GetMarkObject("KuaFu_SelectCards(Clone)").GetComponent<KuaFu_SelectCardsCtrl>();
        kuaFuSelectCardsCtrl.OnInsertChoosedCard();
    }

    /// <summary> 
    /// KuaFu挑选界面撤除卡牌 -
    /// </summary>
    /// <param name="meltCard"></param>
	public void OnWillMoveKuaFuChoosedcard(Transform meltCard)
    {
        KuaFu_SelectCardsCtrl kuaFuSelectCardsCtrl = ObjectManage.GetMarkObject("KuaFu_SelectCards(Clone)").GetComponent<KuaFu_SelectCardsCtrl>();
        kuaFuSelectCardsCtrl.OnWillRemoveChoosedCard(meltCard);
    }

    // 设置永恒挑战卡牌
    public void OnSetAsEndLessSetCard(Transform CanZhanCard) {
        EndLessSetCardCanZhanList endLessCardZhanList = ObjectManage.GetMarkObject("EndLess_CardSlots").GetComponent<EndLessSetCardCanZhanList>();
        // InsertCard receives the cm field of the card's LoadCard component, not the transform
        // itself.
        endLessCardZhanList.InsertCard(CanZhanCard.GetComponent<LoadCard>().cm);
    }

    // 强化背加新卡，刷新背加卡片数据（在ShiLiSupportFriend中）
    public void OnRefreshShiLiSupportFriendCardData(Transform card) {
        ShiLiSupportFriendsCtrl supportFriendCtrl = ObjectManage.GetMarkObject("ShiLiSupportFriends(Clone)").GetComponent<ShiLiSupportFriendsCtrl>();
        LoadCardBase loadCardBase = card.GetComponent<LoadCardBase>();
        // The card is only checked for a LoadCardBase. When it has one, every award entry is
        // refreshed, not just this card.
        if(loadCardBase != null) {
            supportFriendCtrl.RefreshAllAwardDatas();    
        } else {
            Debug.LogError("err: getComponent<LoadCardbase> null");
        }
    }

    // 临时卡组改变
    public void OnTempCardGroupChanged(CardModel cm, bool isSetAsSlideOrGroupCard) {
        // The group kind follows the current scene. ShiLiCardGroupEdit gives ShiLi,
        // KuaFuCardGroupEdit gives KuaFu, and any other scene falls back to Nomal.
        GroupModelType groupModelType = GroupModelType.Nomal;
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit) {
            groupModelType = GroupModelType.ShiLi;
        } else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit) {
            groupModelType = GroupModelType.KuaFu;
        }
        Debug.Log("call OnCardGroupChanged");
        CardHelper.StructTempAndModifiedCardList(groupModelType);

        CardGroupModel nowGroup = null;
        if (groupModelType == GroupModelType.ShiLi) {
            ShiliGroupModel shiliGroupModel = ShiLiCardSystem.inst.GetGroupByNum(ShiLiCardGroupEditCtrl.inst.curGroupNum);
            // For ShiLi, the edited group is either groupYuanjun or groupNormal of the selected
            // group, depending on isYuanjunView in the editor.
            nowGroup = ShiLiCardGroupEditCtrl.inst.isYuanjunView ? shiliGroupModel.groupYuanjun : shiliGroupModel.groupNormal;
        } else if (groupModelType == GroupModelType.Nomal) {
            nowGroup = CardSystem.GetInstance().CurrentCardList;
        } else if (groupModelType == GroupModelType.KuaFu) {
            nowGroup = KuaFuCardSystem.inst.GetGroupByNum(KuaFucardGroupEditCtrl.inst.curGroupNum);
        }

        // Slot cleanup runs only when the card is placed as a slide or group card. It touches only
        // the dictionaries that already hold the card as a key. The new arrays have 3 and
        // kMaxEquipCount slots.
        if (isSetAsSlideOrGroupCard) {
            if (nowGroup.dicGroupFujiang.ContainsKey(cm)) {
                CardModel[] tempFujiangs = new CardModel[3];
                CardHelper.ModifiedFujiangs(groupModelType, nowGroup, cm, tempFujiangs);
            }
            if (nowGroup.dicGroupEquip.ContainsKey(cm)) {
                EquipModel[] tempEquips = new EquipModel[DataDef.kMaxEquipCount];
                CardHelper.ModifiedEquips(groupModelType, nowGroup, cm, tempEquips);
            }
        }

        // This tries the normal, then ShiLi, then KuaFu group views and stops at the first whose
        // marked object exists, so only one view is refreshed.
        if (!OnTempRefreshNomalCardGroup()) {
            if (!OnTempRefreshShiLiCardGroup()) {
                OnTempRefreshKuaFuCardGroup();
            }
        }

        // These final reloads run whether or not a group view was found above.
        CardGroupModel editGroup = CardHelper.GetEditGroup(groupModelType);
        CardHelper.ReloadCardsInGroupScene(editGroup);
        CardHelper.RefreshCardGroupCostLabel(groupModelType);
        CardHelper.RefreshCardGroupInfoList(groupModelType);
    }

    private bool OnTempRefreshNomalCardGroup() {
        GameObject markCardGroup = ObjectManage.GetMarkObject("CardGroup");
        if (markCardGroup != null) {
            CardGroupModel cardGroup = CardSystem.GetInstance().CurrentCardList;
            LoadCardGroup loadCardGroup = markCardGroup.GetComponent<LoadCardGroup>();

            // 红点判断
            CardModel[] cards = cardGroup.cm;
            // The second argument is true for empty slots. For example, slots [A, null, B] call
            // RefreshRedPoint(0, false, A), then (1, true, null), then (2, false, B).
            for (int i = 0; i < cards.Length; i++) {
                if (cards[i] != null) {
                    loadCardGroup.RefreshRedPoint(i, false, cards[i]);
                } else {
                    loadCardGroup.RefreshRedPoint(i, true, cards[i]);
                }
            }

            loadCardGroup.RefreshTeamAdd();
            return true;
        }
        return false;
    }

    private bool OnTempRefreshShiLiCardGroup() {
        GameObject markShiliCardGroup = ObjectManage.GetMarkObject("ShiliCardGroup");
        if (markShiliCardGroup != null) {
            ShiLiLoadCardGroupCtrl shiliCtrl = markShiliCardGroup.GetComponent<ShiLiLoadCardGroupCtrl>();
            shiliCtrl.RefreshTeamAdd();
            shiliCtrl.RefreshCurrGroupAllRedpoint();
            return true;
        }

        // This is checked only when ShiliCardGroup is absent. The YauanJun view refreshes its red
        // points but not the team add.
        GameObject markYuanjun = ObjectManage.GetMarkObject("YauanJun");
        if (markYuanjun != null) {
            ShiLiYJGroupCtrl yjCtrl = markYuanjun.GetComponent<ShiLiYJGroupCtrl>();
            yjCtrl.RefreshCurrGroupAllRedpoint();
            return true;
        }
        return false;
    }

    private bool OnTempRefreshKuaFuCardGroup() {
        GameObject markKuaFuCardGroup = ObjectManage.GetMarkObject("KuaFuCardGroup");
        if(markKuaFuCardGroup != null) {
            KuaFuLoadCardGroupCtrl kuaFuCtrl = markKuaFuCardGroup.GetComponent<KuaFuLoadCardGroupCtrl>();
            kuaFuCtrl.RefreshCurrGroupAllRedpoint();
            kuaFuCtrl.RefreshTeamAdd();
            return true;
        }
        return false;
    }

    // 投放一张生成卡
    public void OnInsertDevelopCard(GameObject developCard) {
        if(onDevelopCardInsert != null) {
            onDevelopCardInsert(developCard);
        }
    }

    // 撤销一张生成卡
    public void OnRemoveDevelopCard(GameObject developCard) {
        if (onDevelopCardRemove != null) {
            onDevelopCardRemove(developCard);
        }
    }
}
