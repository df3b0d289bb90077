/*
 * Keeps the client-side state for the player's cross-server card groups and for the pool of cards
 * chosen for cross-server play. It loads both from the server, saves them back over RPC, and
 * answers queries about which main cards, fujiang, equipment and jinnang ids the groups use.
 * RequestKuaFuCards fills _dicChoosedCardsPool and _dicGroups from the server reply, then
 * Full3Groups makes sure groups 1 to 3 exist. Editing methods change a group and record its number
 * in _modifiedGroupNum. JudgeAndCommitGroup first strips duplicate cards and equipment across
 * groups, then saves when that set is non-empty. Every group is serialized into a
 * semicolon-separated s_params string, which RequestKuaFuCards reads back through
 * CardGroupModel.CreateOtherGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class KuaFuCardSystem
{


    /// <summary>
    /// Groups keyed by their group number (model.num on load, 1 to 3 from Full3Groups).
    /// StructureTempGroupNormal may replace an entry with a new CardGroupModel, so references to an
    /// old group object can go stale.
    /// </summary>
    private Dictionary<int, CardGroupModel> _dicGroups = new Dictionary<int, CardGroupModel>();
    /// <summary>
    /// Used as a set of group numbers that need saving; the value is always 1 and only the keys are
    /// read. Only JudgeAndCommitGroup clears it, and only after a save that succeeded.
    /// </summary>
    private Dictionary<int, int> _modifiedGroupNum = new Dictionary<int, int>();
    /// <summary>
    /// Written by the success and error callbacks of the private SaveOwnCardList, and read in
    /// JudgeAndCommitGroup's callback to decide whether the dirty set may be cleared.
    /// </summary>
    private bool _lastSaveSucceeded = false;

    /// <summary>
    /// Chosen cross-server cards keyed by pcId, built from a subset of CardSystem's owned cards.
    /// Its keys are sent as the pcids string on every save.
    /// </summary>
    private Dictionary<int, CardModel> _dicChoosedCardsPool = new Dictionary<int, CardModel>();

    /// <summary>
    /// The constructor is public, so other instances can exist, but they do not share state with
    /// the one returned by inst.
    /// </summary>
    public KuaFuCardSystem() { }

    private static KuaFuCardSystem _inst = null;
    /// <summary>
    /// Lazily creates the shared instance on first access; all callers in this class reach state
    /// through this one object.
    /// </summary>
    public static KuaFuCardSystem inst
    {
        get
        {
            if (_inst == null) { _inst = new KuaFuCardSystem(); }
            return _inst;
        }
    }

    /// <summary>
    /// 【跨服阵法】 全部跨服阵法的 信息
    /// </summary>
    public Dictionary<int, CardGroupModel> dicKuaFuGroups
    {
        // Returns the live dictionary, not a copy, so changes made by callers affect what is
        // saved.
        get { return _dicGroups; }
    }

    public Dictionary<int, CardModel> dicChoosedCardsPool
    {
        get { return _dicChoosedCardsPool; }
        set { _dicChoosedCardsPool = value; }
    }


    /// <summary>
    /// 获取 玩家拥有的所有 阵法卡牌
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetAllOwnGroupCards()
    {
        // Keyed by pcId so that a card appearing in several groups, or both as a main card and a
        // fujiang, is returned once; a later occurrence overwrites an earlier one with the same
        // pcId.
        Dictionary<int, CardModel> tempDic = new Dictionary<int, CardModel>();
        List<CardModel> cms = new List<CardModel>();
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel groupModel = kv.Value;
            for (int i = 0; i < groupModel.cm.Length; i++)
            {
                CardModel cardmodel = groupModel.cm[i];
                if (cardmodel != null)
                {
                    tempDic[cardmodel.pcId] = cardmodel;

                    //副将
                    if (groupModel.dicGroupFujiang.ContainsKey(cardmodel))
                    {
                        CardModel[] fujiangs = groupModel.dicGroupFujiang[cardmodel];

                        for (int j = 0; j < fujiangs.Length; j++)
                        {
                            if (fujiangs[j] != null)
                            {
                                tempDic[fujiangs[j].pcId] = fujiangs[j];
                            }
                        }
                    }
                }
            }
        }

        // The result order follows the enumeration order of tempDic, not the slot order within any
        // group.
        foreach (KeyValuePair<int, CardModel> kv in tempDic)
        {
            cms.Add(tempDic[kv.Key]);
        }

        return cms;
    }

    /// <summary>
    /// 判断是否所有 主将栏 都有卡牌
    /// </summary>
    /// <returns></returns>
    public bool IsAllMainGroupHasCard()
    {
        // With no groups at all, the loop never runs and the method returns true.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            bool isHasCard = kv.Value.HasAnyCard();
            if (!isHasCard) { return false; }
        }

        return true;
    }




    /// <summary>
    /// 获取 其他所有跨服阵法 中 正在使用的卡牌
    /// </summary>
    /// <param name="curNum"></param>
    public List<CardModel> GetCardsOtherGroupUsed(int curNum)
    {
        // The current group (num == curNum) contributes its main-card list called with true, which
        // per GetAllGroupZhuJiang's note keeps empty slots as null entries. Every other group
        // contributes the list from GetCardModelListWithFujiang.
        List<CardModel> cms = new List<CardModel>();

        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = null;
            //主阵型
            if (kv.Value.num == curNum)
            {
                cg = kv.Value;
                cms.AddRange(cg.GetCardModelList(true));
            }
            else
            {
                cg = kv.Value;
                cms.AddRange(cg.GetCardModelListWithFujiang());
            }
        }

        return cms;
    }

    /// <summary>
    /// 获取所有 阵法的主将
    /// isContainsNullCM 是否包含空元素
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetAllGroupZhuJiang(bool isContainsNullCM = true)
    {
        // isContainsNullCM defaults to true here, so empty slots appear as null entries unless the
        // caller passes false.
        List<CardModel> cms = new List<CardModel>();

        if (_dicGroups == null)
        {
            return cms;
        }

        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = kv.Value;

            cms.AddRange(cg.GetCardModelList(isContainsNullCM));
        }


        return cms;
    }

    public List<CardModel> GetAllGroupFujiangs()
    {
        List<CardModel> cms = new List<CardModel>();

        if (_dicGroups == null)
        {
            return cms;
        }

        // Concatenates each group's GetCardModelListWithFujiang result without removing
        // duplicates.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = kv.Value;

            cms.AddRange(cg.GetCardModelListWithFujiang());
        }


        return cms;
    }

    public List<EquipModel> GetAllGroupEquips()
    {
        List<EquipModel> equips = new List<EquipModel>();

        if (_dicGroups == null)
        {
            return equips;
        }

        // Concatenates each group's equipment list without removing duplicates across groups.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = kv.Value;

            equips.AddRange(cg.GetEquipModelList());
        }
        return equips;
    }

    public List<CardModel> GetGroupZhuJiangByGroupNum(int groupNum, bool isContainsNummCm = false)
    {
        List<CardModel> cms = new List<CardModel>();

        if (_dicGroups == null)
        {
            return cms;
        }

        // Matches on the group's own num field rather than the dictionary key, and stops at the
        // first match. An unknown number yields an empty list.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = kv.Value;
            if (groupNum == cg.num)
            {
                cms.AddRange(cg.GetCardModelList(isContainsNummCm));
                break;
            }
        }


        return cms;
    }


    /// <summary>
    /// 获取 除了 exceptList 剩余未被使用的 玩家拥有的 跨服卡牌
    /// </summary>
    /// <param name="exceptList">一个可以为空的列表，该列表表示要排除的卡牌列表，但启用该参数 必须 通过 目前跨服阵法自身规律 自动推算（自动添加上右侧武将计器 和 副将）所有右侧武将 和 副将 都必须加上</param>
    public List<CardModel> GetAllCardsWithOutExceptList(List<CardModel> exceptList)
    {
        // Starts from a fresh list of all pool cards, so removing entries below never changes
        // _dicChoosedCardsPool.
        List<CardModel> cms = new List<CardModel>();
        foreach (KeyValuePair<int, CardModel> kvp in _dicChoosedCardsPool)
        {
            cms.Add(kvp.Value);
        }

        if (exceptList == null) { return cms; }

        // Contains and Remove use CardModel's equality, not pcId, so an except entry only removes
        // a pool card that compares equal to it. Each pool card appears once, so at most one
        // removal per except entry takes effect.
        for (int i = 0; i < exceptList.Count; i++)
        {
            if (cms.Contains(exceptList[i]))
            {
                cms.Remove(exceptList[i]);
            }
        }
        return cms;
    }

    /// <summary>
    /// 判断 卡牌是否已经在 除了 curNum 组阵型 之外的 阵型卡牌
    /// </summary>
    /// <param name="cm"></param>
    /// <param name="curNum"></param>
    public bool IsCardOtherGroupUsed(CardModel cm, int curNum, bool isContainsFuJiang)
    {
        // For the group numbered curNum, a hit on the card's pcId in its main slots returns true.
        // For every other group, IsCardInModelList decides, with fujiang included when
        // isContainsFuJiang is true. A null cm is only guarded on the curNum branch.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = null;
            //主阵型
            if (kv.Value.num == curNum)
            {
                cg = kv.Value;
                if (cm != null && cg.ContainsCard(cm.pcId, false))
                {
                    return true;
                }
            }
            else
            {
                cg = kv.Value;
                if (cg.IsCardInModelList(cm, isContainsFuJiang))
                {
                    return true;
                }
            }
        }

        return false;
    }
    public bool IsCardOtherListUsed(CardModel cm, List<CardModel> ExceptList)
    {
        // Compares by pcId, so a different CardModel object with the same pcId counts as used.
        for (int i = 0; i < ExceptList.Count; i++)
        {
            if (cm.pcId == ExceptList[i].pcId)
            { return true; }
        }
        return false;
    }

    //判断是否在其他 阵法列表卡牌中被使用
    public bool IsCardOtherGroupUsedByCardId(CardModel cm, int curNum)
    {
        // Same walk as IsCardOtherGroupUsed but matches on cardId, so any copy of the same card
        // kind counts. Other groups are always checked with their fujiang included.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = null;
            //主阵型
            if (kv.Value.num == curNum)
            {
                cg = kv.Value;
                if (cm != null && cg.ContainsCardByCardID(cm.cardId, false))
                {
                    return true;
                }
            }
            else
            {
                cg = kv.Value;
                if (cg.IsCardInModelListWithFujiangByCardId(cm))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 判断 cm 是否在 除了 当前阵型之外的 主将列表中
    /// 如果在其他主阵型中，则返回 其他主阵型的 名字
    /// </summary>
    /// <param name="cm"></param>
    /// <returns></returns>
    public string IsCardInOtherGroupZhuJiang(CardModel cm)
    {
        // Reads the group being edited from KuaFucardGroupEditCtrl and skips that group by
        // dictionary key. Membership uses List.Contains on the main-card list without nulls, and
        // the first match returns that group's name. No match returns string.Empty.
        int curGroupNum = KuaFucardGroupEditCtrl.inst.curGroupNum;
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            if (kv.Key == curGroupNum) { continue; }
            List<CardModel> temp = kv.Value.GetCardModelList(false);
            if (temp.Contains(cm))
            {
                return kv.Value.name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取 beforeList 剩余元素 ，且该元素不在 exceptList 在中
    /// </summary>
    /// <param name="beforeList"></param>
    /// <param name="exceptList"></param>
    /// <returns></returns>
    public List<CardModel> GetCardModelListExceptExceptList(List<CardModel> beforeList, List<CardModel> exceptList)
    {
        List<CardModel> cms = new List<CardModel>();
        // Works on beforeList in place: for each except entry, the first beforeList element with
        // the same pcId is removed. The caller's list is then returned, so the caller sees it
        // shortened. Example: before [101, 102, 103] and except [102, 999] leaves [101, 103]. Null
        // entries on either side never match.
        for (int i = 0; i < exceptList.Count; i++)
        {
            for (int j = 0; j < beforeList.Count; j++)
            {
                if (beforeList[j] != null && exceptList[i] != null && beforeList[j].pcId == exceptList[i].pcId)
                {
                    beforeList.Remove(beforeList[j]);
                    break;
                }
            }
        }


        return beforeList;

    }


    /// <summary>
    /// 获取 玩家 所有跨服阵法 中 正在使用的锦囊的Id
    /// </summary>
    public List<int> GetAllJinnangIds()
    {
        List<int> JinnangIds = new List<int>();

        // Concatenates each group's jinnang ids; the same id used in two groups appears twice.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = kv.Value;
            JinnangIds.AddRange(cg.GetAllJinnangIds());
        }

        return JinnangIds;
    }


    /// <summary>
    /// 获取跨服阵法的列表
    /// </summary>
    /// <returns></returns>
    public List<CardGroupModel> GetKuaFuGroupList()
    {
        List<CardGroupModel> kuaFuGroupList;
        kuaFuGroupList = new List<CardGroupModel>();

        // Returns a new list, but the CardGroupModel objects in it are the same ones held in
        // _dicGroups.
        foreach (KeyValuePair<int, CardGroupModel> kvp in _dicGroups)
        {
            kuaFuGroupList.Add(kvp.Value);
        }
        return kuaFuGroupList;
    }

    /// <summary>
    /// 获取阵法列表中的某个阵法通过编号
    /// </summary>
    /// <param name="num">编号</param>
    /// <returns></returns>
    public CardGroupModel GetGroupByNum(int num)
    {
        // Returns null for any number without a group, for example 4 when only groups 1 to 3
        // exist.
        if (_dicGroups.ContainsKey(num))
        { return _dicGroups[num]; }

        return null;
    }

    /// <summary>
    /// 判断卡牌是否已经存在 阵法中
    /// </summary>
    /// <param name="card"></param>
    /// <param name="group"></param>
    /// <returns></returns>
    private bool isCardExistInCardList(CardModel card, CardGroupModel group)
    {
        if (group == null)
        {
            return false;
        }

        // Matches by pcId against main slots only, ignoring fujiang; a null group or card gives
        // false.
        for (int j = 0; j < group.cm.Length; j++)
        {
            if (group.cm[j] != null && card != null && card.pcId == group.cm[j].pcId)
            {
                return true;
            }
        }
        return false;
    }

    public void MarkAllGroupAsModified()
    {
        if (_dicGroups != null)
        {
            // Keys by each group's own num, so the next JudgeAndCommitGroup saves every group even
            // if nothing else changed.
            foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
            {
                _modifiedGroupNum[kv.Value.num] = 1;
            }
        }
    }

    /// <summary>
    /// The duplicate cleanup runs before the dirty check because it can itself mark groups as
    /// modified. The dirty set is cleared in the save callback, and only when the save succeeded.
    /// </summary>
    public void JudgeAndCommitGroup(string pcidRefreshFight, OnFinishSaveOwnCardList onFinish)
    {
        // CheckGroupCm can add entries to _modifiedGroupNum, so it must run before the Count check
        // for its changes to be saved.
        CheckGroupCm();
        if (_modifiedGroupNum.Count > 0)
        {
            List<CardGroupModel> modifiedGroups = new List<CardGroupModel>();
            foreach (KeyValuePair<int, int> kv in _modifiedGroupNum)
            {
                // Looks each dirty number up again in _dicGroups, so the current group object is
                // saved even if StructureTempGroupNormal replaced it after marking.
                modifiedGroups.Add(GetGroupByNum(kv.Key));
            }
            SaveOwnCardList(pcidRefreshFight, modifiedGroups, () =>
            {
                if (_lastSaveSucceeded)
                {
                    _modifiedGroupNum.Clear();
                }
                if (onFinish != null)
                {
                    onFinish();
                }
            });
        }
        else
        {
            // With nothing dirty, onFinish runs synchronously and no request is sent.
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    private void CheckGroupCm()
    {
        // Shared across all groups so that duplicates are found between groups and not only within
        // one. Cards are tracked by cardId and equipment by peid. The group reached first in
        // dictionary enumeration keeps its copy.
        List<int> hasUsedList = new List<int>();
        List<int> usedEquipPeidList = new List<int>();
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cmGroup = kv.Value;
            addUsedCardList(cmGroup, hasUsedList, usedEquipPeidList);
        }
    }

    private void addUsedCardList(CardGroupModel group, List<int> hasUsedList, List<int> usedEquipPeidList)
    {
        CardModel[] cms = group.cm;
        for (int i = 0; i < cms.Length; i++)
        {
            if (cms[i] != null)
            {
                // Example: group 1 holds a card with cardId 5 (pcId 101) and group 2 holds another
                // copy with cardId 5 (pcId 202). The slot in group 2 is cleared and group 2 is
                // marked for saving.
                if (hasUsedList.Contains(cms[i].cardId))
                {
                    CardModel removedCard = cms[i];
                    cms[i] = null;
                    if (group.dicGroupFujiang.ContainsKey(removedCard))
                    {
                        // The replacement fujiang array is new, with three null entries, and it is
                        // passed to CardHelper.ModifiedFujiangs for the card just removed.
                        CardModel[] fujiangs = new CardModel[3];
                        CardHelper.ModifiedFujiangs(GroupModelType.ShiLi, group, removedCard, fujiangs);//通过calc重新计算副将
                    }
                    _modifiedGroupNum[group.num] = 1;
                }
                else
                {
                    hasUsedList.Add(cms[i].cardId);
                }
            }

            // Because cms[i] was set to null just above for a duplicate, a removed card's
            // equipment is neither checked nor recorded in usedEquipPeidList.
            if (cms[i] != null && group.dicGroupEquip.ContainsKey(cms[i]))
            {
                EquipModel[] equips = group.dicGroupEquip[cms[i]];
                if (equips != null)
                {
                    for (int j = 0; j < equips.Length; j++)
                    {
                        if (equips[j] != null)
                        {
                            // Equipment is unique by peid across all groups. A repeat is blanked
                            // in this card's array, which is the same array stored in
                            // dicGroupEquip, and then RefreshEquips is called on the group.
                            if (usedEquipPeidList.Contains(equips[j].peid))
                            {
                                equips[j] = null;
                                group.RefreshEquips();
                            }
                            else
                            {
                                usedEquipPeidList.Add(equips[j].peid);
                            }
                        }
                    }
                }
            }
        }
    }

    public void CommitAllGroup(OnFinishSaveOwnCardList onFinish)
    {
        // Collects every group regardless of the dirty set, and does not clear _modifiedGroupNum
        // afterwards.
        List<CardGroupModel> modifiedGroups = new List<CardGroupModel>();
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            modifiedGroups.Add(GetGroupByNum(kv.Key));
        }
        SaveOwnCardList(string.Empty, modifiedGroups, () =>
        {
            if (onFinish != null)
            {
                onFinish();
            }
        });
    }

    public void StructTempAndModifiedCardList()
    {
        // The current group number comes from KuaFucardGroupEditCtrl. The group is marked dirty
        // even when StructureTempGroupNormal returns early without rebuilding it.
        int curGroupNum = KuaFucardGroupEditCtrl.inst.curGroupNum;
        StructureTempGroupNormal(curGroupNum);
        Debug.Log("StructTempAndModifiedCardList");
        _modifiedGroupNum[curGroupNum] = 1;
    }

    public void ModifiedCardList(CardGroupModel group)
    {
        _modifiedGroupNum[group.num] = 1;

    }

    public void ModifiedFujiang(CardGroupModel group, CardModel cm, CardModel[] fujiangs)
    {
        // The dirty mark is set after the group is updated; nothing is sent until
        // JudgeAndCommitGroup or a SaveOwnCardList call runs.
        group.ModefiedFujiang(cm, fujiangs);

        _modifiedGroupNum[group.num] = 1;

    }

    public void ModifiedEquips(CardGroupModel group, CardModel cm, EquipModel[] equips)
    {
        group.ModefiedEquip(cm, equips);

        _modifiedGroupNum[group.num] = 1;
    }

    public void ModifiedJinnang(CardGroupModel group, int indexGroup, int jinnangId)
    {
        // indexGroup must be a valid index into jinnangs; saving reads slots 0 to 4, and a value
        // of 0 there is treated as empty.
        group.jinnangs[indexGroup] = jinnangId;
        _modifiedGroupNum[group.num] = 1;
    }
    /// <summary>
    /// groupNum 为 正 1、2、3
    /// 通过索引获取 软保存 groupnum 的列表卡牌信息， 并修改 上次的阵法信息
    /// 当程序 切换阵法 或者点确定时 才会自动触发此函数
    /// </summary>
    /// <param name="groupNum"></param>
    private void StructureTempGroupNormal(int groupNum)
    {
        CardGroupModel groupEnd = GetGroupByNum(groupNum);
        if (groupEnd == null) { return; }

        CardGroupModel group = groupEnd;
        // Rebuilds the group only when the KuaFuCardGroup mark object exists and its
        // KuaFuLoadCardGroupCtrl has started; otherwise _dicGroups is left unchanged.
        GameObject markObj = ObjectManage.GetMarkObject("KuaFuCardGroup");
        if (markObj)
        {
            KuaFuLoadCardGroupCtrl clc = markObj.GetComponent<KuaFuLoadCardGroupCtrl>();

            if (clc.hasStarted)
            {
                CardGroupModel tempGroup = new CardGroupModel();

                tempGroup.num = group.num;
                tempGroup.isCurrent = true;
                tempGroup.name = group.name;
                tempGroup.pos = group.pos;

                // These dictionaries and the jinnangs array are assigned by reference, so the new
                // group shares them with the old one. Only the main-card slots come from the UI.
                tempGroup.dicGroupFujiang = group.dicGroupFujiang;
                tempGroup.dicFujiangs = group.dicFujiangs;

                tempGroup.jinnangs = group.jinnangs;

                tempGroup.dicGroupEquip = group.dicGroupEquip;
                tempGroup.dicEquips = group.dicEquips;

                // clc.slots needs at least as many entries as tempGroup.cm. A slot without a
                // kuafuGroup_card child becomes a null entry, meaning an empty slot.
                for (int i = 0; i < tempGroup.cm.Length; i++)
                {
                    Transform cardItemTrans = clc.slots[i].transform;
                    Transform cardtrans = cardItemTrans.FindChild("kuafuGroup_card");
                    CardModel cm = null;

                    if (cardtrans)
                    {
                        cm = cardtrans.GetComponent<LoadCard>().cm;
                    }
                    tempGroup.cm[i] = cm;
                }



                // Replaces the stored group object under groupNum, with isCurrent set to true.
                _dicGroups[groupNum] = tempGroup;
            }
        }
    }

    /// <summary>
    /// 刷新所有 _dicGroups 阵法中的卡牌
    /// </summary>
    public void RefreshAllGroup()
    {

        // Passes each group a fresh copy of CardSystem's owned-card dictionary, keyed by pcId. The
        // CardModel objects themselves are the owned ones.
        Dictionary<int, CardModel> dicPoolCards = getCardsPool();

        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = kv.Value;
            cg.RefreshAllCardModel(dicPoolCards);
        }

    }

    /// <summary>
    /// 请求 玩家的跨服卡牌池 和 跨服阵法
    /// </summary>
    /// <returns></returns>
    public void RequestKuaFuCards(CallBackDic onFinished, CallBackString OnErrMsg = null)
    {
        RoleData role = RoleData.Own();
        DataHelper.Rpc("cross.logic_cardgroups.on_get_groups", null,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                // An errmsg that is present and non-empty shows an alert, calls OnErrMsg and
                // returns before any local state is cleared. onFinished is not called in that
                // case.
                Dictionary<string, object> dic = rst["rst"] as Dictionary<string, object>;

                if (dic.ContainsKey("errmsg"))
                {
                    string errmsg = dic["errmsg"].ToString();
                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        AlertManager.ShowMini(errmsg);
                        if (OnErrMsg != null)
                        {
                            OnErrMsg(errmsg);
                        }
                        return;
                    }
                }

                //保存 卡牌池
                _dicChoosedCardsPool.Clear();
                // When pcids is missing, the pool stays empty after the Clear. When it is present,
                // a new dictionary replaces the field, so anyone holding the previous dictionary
                // sees it emptied but not refilled.
                if (dic.ContainsKey("pcids") && dic["pcids"] != null)
                {
                    string pcids = dic["pcids"].ToString();
                    string[] strs = pcids.Split(',');
                    Dictionary<int, CardModel> dtempChoosedCardPools = new Dictionary<int, CardModel>();
                    Dictionary<int, CardModel> dtempOwnCards = CardSystem.GetInstance().DicOwnCards;
                    for (int i = 0; i < strs.Length; i++)
                    {
                        // Empty pieces are skipped, including the one after the trailing comma
                        // that SaveOwnCardList writes. Example: "12,7,99," with owned cards 12 and
                        // 99 gives a pool of {12, 99}; 7 is dropped because it is not owned. A
                        // non-numeric piece makes int.Parse throw.
                        if (string.IsNullOrEmpty(strs[i])) { continue; }
                        int pcid = int.Parse(strs[i]);

                        if (dtempOwnCards.ContainsKey(pcid))
                        {
                            dtempChoosedCardPools[pcid] = dtempOwnCards[pcid];
                        }
                    }

                    _dicChoosedCardsPool = dtempChoosedCardPools;
                }


                //保存 跨服阵法列表
                _dicGroups.Clear();
                if (dic.ContainsKey("groups"))
                {
                    Dictionary<string, object> dicGroups = dic["groups"] as Dictionary<string, object>;
                    foreach (KeyValuePair<string, object> kv in dicGroups)
                    {
                        if (string.IsNullOrEmpty(kv.Key))
                        { continue; }

                        // The key is parsed but the group is stored under model.num, the number
                        // CreateOtherGroup produces.
                        int key = int.Parse(kv.Key);
                        Dictionary<string, object> dv = kv.Value as Dictionary<string, object>;


                        string s_params = dv["s_params"].ToString();
                        string group_fight = dv["group_fight"].ToString();

                        // Groups with an empty s_params are skipped here, and Full3Groups later
                        // replaces missing groups 1 to 3 with empty ones.
                        if (!string.IsNullOrEmpty(s_params))
                        {
                            CardGroupModel model = CardGroupModel.CreateOtherGroup(GroupModelType.KuaFu, s_params, false, _dicChoosedCardsPool, RoleData.Own(), EquipSystem.GetInstance().DicOwnEquips, string.Empty, 0);
                            // The name comes from KuaFuGroupNames at index num - 1, so num must be
                            // at least 1 and within that array.
                            model.name = Strings.@_(Strings.KuaFuGroupNames[model.num - 1], true);
                            _dicGroups[model.num] = model;
                        }

                    }

                }

                // Runs after all groups are parsed so it only fills numbers the server did not
                // return; those are marked dirty so the next commit saves them.
                Full3Groups(role);


                if (onFinished != null)
                {
                    onFinished(dic);
                }

            }, (string errmsg) =>
            {
                if (OnErrMsg != null)
                {
                    OnErrMsg(errmsg);
                }
            });
    }

    /// <summary>
    /// 当 跨服阵法 不足 3 个 时候，补满三个跨服阵法
    /// </summary>
    /// <param name="role"></param>
    private void Full3Groups(RoleData role)
    {
        // Covers only numbers 1 to 3; groups with other numbers from the server are left as they
        // are.
        for (int i = 0; i < 3; i++)
        {
            int cur = i + 1;
            if (!_dicGroups.ContainsKey(cur))
            {
                _dicGroups[cur] = CardGroupModel.CreateEmptyGroup(cur, role, Strings.@_(Strings.KuaFuGroupNames[cur - 1], true));
                _modifiedGroupNum[cur] = 1;
            }
        }
    }
    public void ClearAllGroup()
    {
        // The dirty set is not cleared, so all three new empty groups plus any earlier entries are
        // saved on the next JudgeAndCommitGroup.
        _dicGroups.Clear();
        Full3Groups(RoleData.Own());
    }

    /// <summary>
    /// 获取卡牌池 ，（目前只用来 刷新 阵法的卡牌，防止死卡牌的情况出现）
    /// </summary>
    /// <returns></returns>
    private Dictionary<int, CardModel> getCardsPool()
    {
        Dictionary<int, CardModel> dicPoolCards;
        dicPoolCards = new Dictionary<int, CardModel>();
        // Copies the owned-card dictionary entry by entry, so later changes to the returned
        // dictionary do not affect CardSystem's own.
        Dictionary<int, CardModel> dtempOwnCards = CardSystem.GetInstance().DicOwnCards;
        foreach (KeyValuePair<int, CardModel> kvp in dtempOwnCards)
        {
            dicPoolCards[kvp.Key] = kvp.Value;
        }
        return dicPoolCards;
    }

    /// <summary>
    /// 向服务器请求保存 玩家选择的 跨服阵法 
    /// 一张牌不能在多个阵法中
    /// </summary>
    /// <param name="modifiedKuaFuGroup"></param>
    /// <param name="onFinishSave"></param>
    public void SaveOwnCardList(CardGroupModel modifiedKuaFuGroup, OnFinishSaveOwnCardList onFinishSave)
    {

        // Wraps the single group in a list and passes an empty pcidRefreshFight to the private
        // overload.
        List<CardGroupModel> modifiedKuaFuGroups = new List<CardGroupModel>();
        modifiedKuaFuGroups.Add(modifiedKuaFuGroup);
        SaveOwnCardList(string.Empty, modifiedKuaFuGroups, onFinishSave);
    }

    private void SaveOwnCardList(string pcidRefreshFight, List<CardGroupModel> modifiedKuaFuGroups, OnFinishSaveOwnCardList onFinishSave)
    {
        Dictionary<string, object> dicGroupParams = new Dictionary<string, object>();

        // Builds parameters for every non-null group in _dicGroups, keyed by the group's num as a
        // string.
        foreach (KeyValuePair<int, CardGroupModel> kv in _dicGroups)
        {
            CardGroupModel cg = kv.Value;

            if (cg == null) { continue; }

            int num = cg.num;

            CardHelper.CheckPosition(cg.pos);

            //拼接 服务器需要的 副将，将领以及坐标字符串string
            //  副将
            string fujiangsStr = string.Empty;
            // Each main card still in the group's slots writes "pcId,f1,f2,f3", with 0 for an
            // empty fujiang, and entries are joined by commas. Example: main 101 with fujiang 205,
            // none, 309, then main 102 with none, gives "101,205,0,309,102,0,0,0". Arrays not of
            // length 3 are logged and left out.
            foreach (KeyValuePair<CardModel, CardModel[]> kvp in cg.dicGroupFujiang)
            {
                CardModel cm = kvp.Key;
                //如果在列表中
                if (cm != null && cg.ContainsCard(cm.pcId, false))
                {
                    CardModel[] fujiangs = kvp.Value;

                    if (fujiangs.Length == 3)
                    {
                        if (fujiangsStr != string.Empty)//不是第一次
                        {
                            fujiangsStr = fujiangsStr + ",";
                        }

                        fujiangsStr = fujiangsStr + cm.pcId;
                        for (int j = 0; j < fujiangs.Length; j++)
                        {
                            if (fujiangs[j] != null)
                            {
                                fujiangsStr = fujiangsStr + "," + fujiangs[j].pcId;
                            }
                            else
                            {
                                fujiangsStr = fujiangsStr + ",0";
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("err! 副将个数错误！" + fujiangs.Length);
                    }
                }
                else
                {
                    Debug.Log("没有这个主将！");//当 武将被删除后  同时将 副将和装备信息也 删除
                }
            }

            //锦囊
            string jinnangStr = string.Empty;
            // Reads slots 0 to 4 and writes each non-zero one as "index,id", comma-joined.
            // Example: slot 1 = 3001 and slot 4 = 3002 give "1,3001,4,3002". An all-zero array
            // gives an empty field.
            for (int i = 0; i < 5; i++)
            {
                if (cg.jinnangs[i] != 0)
                {
                    if (jinnangStr != string.Empty)//不是第一次
                    {
                        jinnangStr = jinnangStr + ",";
                    }
                    jinnangStr = jinnangStr + i + "," + cg.jinnangs[i];
                }
            }

            //战力
            int sumFight = cg.CalculateSumFight();
            string sumFightStr = sumFight.ToString();
            //卡牌 坐标
            string cidStr = string.Empty;
            string posXStr = string.Empty;
            string posYStr = string.Empty;

            // Builds three comma lists of equal length, one entry per slot, with 0 for an empty
            // card. They are then concatenated. Example: slots [101, empty] at (1,2) and (3,4)
            // give "101,0,1,3,2,4". cg.pos needs at least cm.Length entries.
            for (int i = 0; i < cg.cm.Length; i++)
            {
                CardModel cm = cg.cm[i];
                int pcid = cm == null ? 0 : cm.pcId;

                if (cidStr != string.Empty) { cidStr = cidStr + ","; }
                if (posXStr != string.Empty) { posXStr = posXStr + ","; }
                if (posYStr != string.Empty) { posYStr = posYStr + ","; }

                cidStr = cidStr + pcid;
                posXStr = posXStr + cg.pos[i].x;
                posYStr = posYStr + cg.pos[i].y;
            }

            string pos_str = cidStr + "," + posXStr + "," + posYStr;


            string equipsStr = string.Empty;
            int eSlotNum = DataDef.kMaxEquipCount;

            // Like fujiang, but entries are separated by "*" and each holds pcId followed by
            // exactly kMaxEquipCount peids, 0 for empty. Arrays of another length are logged and
            // skipped.
            foreach (KeyValuePair<CardModel, EquipModel[]> kvp in cg.dicGroupEquip)
            {
                CardModel cm = kvp.Key;
                //如果没有主将。则可能是 删除武将的时候 顺便删除 副将和装备信息
                if (cm != null && cg.ContainsCard(cm.pcId, false))
                {
                    EquipModel[] equips = kvp.Value;

                    if (equips.Length == eSlotNum)
                    {
                        if (equipsStr != string.Empty)//不是第一次
                        {
                            equipsStr = equipsStr + "*";
                        }

                        equipsStr = equipsStr + cm.pcId;
                        for (int j = 0; j < equips.Length; j++)
                        {
                            if (equips[j] != null)
                            {
                                equipsStr = equipsStr + "," + equips[j].peid;
                            }
                            else
                            {
                                equipsStr = equipsStr + ",0";
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("err! 装备个数错误！" + equips.Length);
                    }
                }
                else
                {
                    Debug.Log("没有这个主将！");//当 武将被删除后  同时将 副将和装备信息也 删除
                }
            }

            // Seven semicolon-separated fields in a fixed order: player id, fujiang, jinnang,
            // positions, fight total, group num and equipment. Empty sections still keep their
            // separators.
            string v1key = RoleData.Own().PlayerID + ";" + fujiangsStr + ";" + jinnangStr + ";" + pos_str + ";" + sumFightStr + ";" + num + ";" + equipsStr;
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["s_params"] = v1key;
            values["group_fight"] = sumFightStr + string.Empty;
            dicGroupParams[num.ToString()] = values;
        }

        StringBuilder builder = new StringBuilder();

        // Every pool pcId is followed by a comma, so the string ends with a trailing comma; an
        // empty pool sends an empty string.
        foreach (KeyValuePair<int, CardModel> kv in _dicChoosedCardsPool)
        {
            builder.Append(kv.Key).Append(",");
        }


        Dictionary<string, object> info = new Dictionary<string, object>();
        info["groups"] = dicGroupParams;
        info["pcids"] = builder.ToString();

        DataHelper.Rpc("cross.logic_cardgroups.on_save_groups", info,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {

                Dictionary<string, object> dic = rst["rst"] as Dictionary<string, object>;

                // A reply is treated as success unless it carries a non-empty errmsg; a reply
                // whose rst is not a dictionary also counts as success.
                _lastSaveSucceeded = true;
                if (dic != null)
                {
                    if (dic.ContainsKey("errmsg"))
                    {
                        string errmsg = dic["errmsg"].ToString();
                        if (!string.IsNullOrEmpty(errmsg))
                        {
                            AlertManager.ShowMini(errmsg);
                            _lastSaveSucceeded = false;
                        }
                    }

                    // is_jingpai is read whenever rst holds a dictionary, even after an error
                    // message. A missing key counts as 0.
                    int isTelvarelPai = dic.ContainsKey("is_jingpai") ? int.Parse(dic["is_jingpai"].ToString()) : 0;
                    if (isTelvarelPai == 1)
                    {
                        KuaFu_ShouYeCtrl.IsNeedShowTelvarelPaiFrame = true; ;
                    }

                }

                // onFinishSave runs after both success and error replies, so callers must read
                // _lastSaveSucceeded, not the callback itself, to know the outcome.
                if (onFinishSave != null)
                {
                    onFinishSave();
                }

            }, (string errmsg) =>
            {
                // A transport or RPC error marks the save as failed, which keeps the dirty set for
                // the next JudgeAndCommitGroup.
                _lastSaveSucceeded = false;
                if (onFinishSave != null)
                {
                    onFinishSave();
                }
            });


    }

    /// <summary>
    /// 根据 玩家ID 和 军团Id 查询 玩家的卡牌信息
    /// </summary>
    /// <param name="gpIds"></param>
    /// <param name="onFinishGetCards"></param>
    /// <param name="onNoCards">没有卡牌时触发</param>
    public void GetPlayerCardsByGpId(string gpIds, OnFinishGetPlayerCards onFinishGetCards, CallBackVoid onNoCards)
    {
        Dictionary<string, object> sendDic = new Dictionary<string, object>();
        // gpIds is sent as given under sGpids; its format is not checked here.
        sendDic["sGpids"] = gpIds;

        DataHelper.Rpc("cross.logic_view_cards.on_get_info", sendDic,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                Dictionary<string, object> dic = rst["rst"] as Dictionary<string, object>;

                Dictionary<string, object> dicCards = dic != null ? dic["dicCards"] as Dictionary<string, object> : null;

                // onNoCards fires when the reply has no dictionary or when OtherPlayerHelper
                // returns an empty result. Otherwise onFinishGetCards receives that result. No
                // error callback is passed to the RPC.
                if (dic != null)
                {
                    Dictionary<string, List<CardModel>> callbackDic = OtherPlayerHelper.GetOtherPlayerCrossCardsPool(dicCards);

                    if (callbackDic.Count > 0)
                    {
                        if (onFinishGetCards != null)
                        {
                            onFinishGetCards(callbackDic);
                        }
                    }
                    else
                    {
                        if (onNoCards != null)
                        {
                            onNoCards();
                        }
                    }
                }
                else
                {
                    if (onNoCards != null)
                    {
                        onNoCards();
                    }
                }
            }, null);
    }

    /// <summary>
    /// Receives the dictionary built by OtherPlayerHelper.GetOtherPlayerCrossCardsPool, and is only
    /// called when it has at least one entry.
    /// </summary>
    public delegate void OnFinishGetPlayerCards(Dictionary<string, List<CardModel>> callbackDic);
}
