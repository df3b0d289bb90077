/*
 * Holds the player's ShiLi formation state in one lazily created instance. That state covers the
 * numbered ShiliGroupModel entries (each pairing a normal group with a yuanjun group), the cards
 * other players lent to this player, and the cards this player lent out. RequestShiliCards loads
 * it all from the server in a fixed order: received cards first, then groups resolved against a
 * pool of own plus received cards, then padding to groups 1–3, then lent-out records. Edit methods
 * change a group and record its number in _modifiedGroupNum. JudgeAndCommitGroup first strips
 * duplicated cards and equipment, then serializes the marked groups into one request and clears
 * the marks only after the server reports success.
 */
using System;
using System.Collections.Generic;
using BattleLogic;
using UnityEngine;

public class ShiLiCardSystem
{
    /// <summary>
    /// Both counts are written only by RefreshYuanJunMeCount; nothing in this class reads them.
    /// </summary>
    public int MaxYuanJunMeCount;                       //最大的支援我的卡的个数
    public int CurrYuanJunMeCount;                      //当前的支援我的卡的个数

    #region data
    /// <summary>
    /// Keyed by pcId. Entries are ShiliCardModel objects built in RefreshYuanJunDicMeByNetRstStr,
    /// and getCardsPool merges them with the player's own cards so groups can resolve lent cards.
    /// </summary>
    private Dictionary<int, CardModel> _dicYuanjunToMePool = new Dictionary<int, CardModel>(); //支援给我的卡 从服务器上拿到的(开始是empty，默认存在一个空cm)
    /// <summary>
    /// Keyed by groupNormal.num. After a load, Full3Groups guarantees that keys 1, 2 and 3 exist.
    /// </summary>
    private Dictionary<int, ShiliGroupModel> _dicGroups = new Dictionary<int, ShiliGroupModel>(); //玩家的三个阵，
    /// <summary>
    /// Used as a set of group numbers waiting to be saved. Every write stores 1, and only the keys
    /// are ever read.
    /// </summary>
    private Dictionary<int, int> _modifiedGroupNum = new Dictionary<int, int>();
    /// <summary>
    /// Holds the outcome of the most recent save request only. It is written in the save response
    /// callback and read by JudgeAndCommitGroup's callback.
    /// </summary>
    private bool _lastSaveSucceeded = false;
    /// <summary>
    /// Keyed by the lent card's pcId and rebuilt wholesale from the server string in
    /// RefreshDicYuanJunOtherByNetRst.
    /// </summary>
    private Dictionary<int, YuanJunData> _dicYuanJunToOther = new Dictionary<int, YuanJunData>();//我支援给别人 的卡 与主阵group无关的支援情况
    #endregion

    #region 逻辑处理

    /// <summary>
    /// Created on first access of inst. The constructor is public, so any other instance made with
    /// it would not share this state.
    /// </summary>
    private static ShiLiCardSystem _inst = null;

    public static ShiLiCardSystem inst
    {
        get{
            if (_inst == null) {
                _inst = new ShiLiCardSystem();
            }
            return _inst;
        }
    }

	public ShiLiCardSystem ()
	{

	}

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes made by callers alter the pool
    /// itself.
    /// </summary>
    public Dictionary<int, CardModel> dicYuanjunToMe
    {
        get{ return _dicYuanjunToMePool; }
    }

    public Dictionary<int, ShiliGroupModel> dicShiliGroups
    {
        get{ return _dicGroups; }
    }

    /// <summary>
    /// 我支援给别人的卡是否过期
    /// </summary>
    /// <returns><c>true</c>, if yuanjun to other expired was ised, <c>false</c> otherwise.</returns>
    /// <param name="pcid">Pcid.</param>
    public bool isYuanjunToOtherExpired(int pcid)
    {
        // A pcid with no lent-out record is reported as expired, so "never lent" and "expired"
        // look the same to callers.
        if (!_dicYuanJunToOther.ContainsKey(pcid)) {
            return true;
        }
        return _dicYuanJunToOther[pcid].IsExpired();
    }

    /// <summary>
    /// 对方支援我的卡是否过期时间
    /// </summary>
    /// <returns><c>true</c>, if yuanjun to me expired was ised, <c>false</c> otherwise.</returns>
    /// <param name="pcid">Pcid.</param>
    public bool isYuanjunToMeExpired(int pcid)
    {
        // Defaults the opposite way from isYuanjunToOtherExpired: an unknown pcid or a null entry
        // counts as not expired.
        if (!_dicYuanjunToMePool.ContainsKey(pcid)) {
            return false;
        }
        if (_dicYuanjunToMePool[pcid] == null) {
            return false;
        }
        // The cast relies on every non-null pool entry being a ShiliCardModel, which holds for
        // entries added by RefreshYuanJunDicMeByNetRstStr.
        ShiliCardModel scm = (ShiliCardModel)_dicYuanjunToMePool[pcid];
        return scm.IsExpired();
    }

    /// <summary>
    /// 获取所有当前玩家自己阵型的卡，不包括支援卡和副将卡
    /// </summary>
    /// <returns>The all own group cards.</returns>
    public List<CardModel> GetAllOwnGroupCards()
    {
        // Keying by pcId removes duplicates when the same card sits in several groups, or as both
        // a main card and a fujiang. Only groupNormal is scanned, so yuanjun groups contribute
        // nothing.
        Dictionary<int, CardModel> tmp = new Dictionary<int, CardModel>();
        List<CardModel> lst = new List<CardModel>();
        foreach (KeyValuePair<int,ShiliGroupModel> item in _dicGroups) {
            CardGroupModel cgm = item.Value.groupNormal;
            CardModel[] cms = cgm.cm;
            for (int i = 0;i < cms.Length;i++) {
                CardModel cm = cms[i];
                if (null != cm) {
                    tmp[cm.pcId] = cm;

                    // The fujiang arrays are keyed by the main CardModel reference, not by its
                    // pcId.
                    if (cgm.dicGroupFujiang.ContainsKey(cm)) {
                        CardModel[] fujiangs = cgm.dicGroupFujiang[cm];
                        for (int j = 0;j < fujiangs.Length;j++) {
                            if (null != fujiangs[j]) {
                                tmp[fujiangs[j].pcId] = fujiangs[j];
                            }
                        }
                    }
                }
            }
        }
        // The result follows dictionary enumeration order, not slot or group order.
        foreach (var item in tmp) {
            lst.Add(tmp[item.Key]);
        }
        return lst;
    }

    /// <summary>
    /// 刷新原军相关系数最大值
    /// </summary>
    /// <param name="currCount"></param>
    /// <param name="maxCount"></param>
    public void RefreshYuanJunMeCount(int currCount, int maxCount)
    {
        MaxYuanJunMeCount = maxCount;
        CurrYuanJunMeCount = currCount;
    }

    /// <summary>
    /// 所有阵（主阵、支援）
    /// </summary>
    /// <returns></returns>
    public List<CardGroupModel> GetAllGroups()
    {
        // Adds two entries per ShiliGroupModel, normal then yuanjun, so three groups yield six
        // entries.
        List<CardGroupModel> lst = new List<CardGroupModel>();
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            lst.Add(item.Value.groupNormal);
            lst.Add(item.Value.groupYuanjun);
        }
        return lst;
    }

    /// <summary>
    /// 三个主阵里必须都有卡
    /// </summary>
    /// <returns></returns>
    public bool IsAllMainGroupHasCard()
    {
        // Returns true when _dicGroups is empty.
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            bool has = item.Value.groupNormal.HasAnyCard();
            if (!has) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 除了当前队伍，获取其他队伍链接的的卡
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetCardsOtherGroupUsed(bool isYuanjun, int curNum)
    {
        // The group whose num equals curNum contributes only its slot cards, via GetCardModelList.
        // Every other group also contributes its fujiangs. isYuanjun picks which half of each
        // ShiliGroupModel is read. Example: curNum 2 with isYuanjun false yields group 2's normal
        // slot cards plus the normal cards and fujiangs of groups 1 and 3. Duplicates are not
        // removed.
        List<CardModel> lst = new List<CardModel>();
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            CardGroupModel cgm = null;
            if (item.Value.groupNormal.num == curNum) { //判断是否已经在list里了
                if (isYuanjun) {
                    cgm = item.Value.groupYuanjun;
                } else {
                    cgm = item.Value.groupNormal;
                }
                lst.AddRange(cgm.GetCardModelList());
            } else { //如果不在，则判断其副将等信息 ///组队界面，如果副将没有保存，还是从服务器拿到的带副将的阵型信息
                if (isYuanjun) {
                    cgm = item.Value.groupYuanjun;
                } else {
                    cgm = item.Value.groupNormal;
                }
                lst.AddRange(cgm.GetCardModelListWithFujiang());
            }
        }
        return lst;
    }

    public List<CardModel> GetCardsAllGroupUsed()
    {
        List<CardModel> lst = new List<CardModel>();
        if (null == _dicGroups) {
            return lst;
        }
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            if (null == item.Value) {
                continue;
            }
            CardGroupModel cgm = item.Value.groupNormal;
            // Reads only normal groups, fujiangs included; yuanjun groups are not scanned here.
            lst.AddRange(cgm.GetCardModelListWithFujiang());
        }
        return lst;
    }

    public List<EquipModel> GetAllGroupEquips()
    {
        List<EquipModel> lst = new List<EquipModel>();
        if (null == _dicGroups) {
            return lst;
        }
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            if (null == item.Value) {
                continue;
            }
            CardGroupModel cgm = item.Value.groupNormal;
            CardGroupModel cgmYJ = item.Value.groupYuanjun;
            // Equipment from both halves is appended without merging, so the same equipment can
            // appear more than once.
            lst.AddRange(cgm.GetEquipModelList());
            lst.AddRange(cgmYJ.GetEquipModelList());
        }
        return lst;
    }

    /// <summary>
    /// 卡牌是否在其他阵型中使用过，通过对象引用判断 （一般用于"战神神童"，检查"神"卡使用状态）
    /// </summary>
    /// <param name="cm"></param>
    /// <returns></returns>
    public bool IsCardOtherGroupUsed(CardModel cm, bool isYuanjun, int curNum)
    {
        // In the group matching curNum, a card counts as used when its pcId is in that group,
        // checked through ContainsCard. Other groups are checked with IsCardInModelList. The loop
        // returns at the first hit.
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            CardGroupModel cgm = null;
            if (item.Value.groupNormal.num == curNum) { //判断是否已经在list里了
                if (isYuanjun) {
                    cgm = item.Value.groupYuanjun;
                } else {
                    cgm = item.Value.groupNormal;
                }
                if (null != cm && cgm.ContainsCard(cm.pcId)) { //只干掉副将
                    return true;
                }
            } else { //如果不在，则判断其副将等信息, 看看有引用到 ///组队界面，如果副将没有保存，还是从服务器拿到的带副将的阵型信息
                if (isYuanjun) {
                    cgm = item.Value.groupYuanjun;
                } else {
                    cgm = item.Value.groupNormal;
                }
                if (cgm.IsCardInModelList(cm)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 卡牌是否在其他阵型中使用过，通过cardId判断（一般用于"战神神童"，检查"神"卡使用状态）
    /// </summary>
    /// <param name="cm"></param>
    /// <returns></returns>
    public bool IsCardOtherGroupUsedByCardId(CardModel cm, bool isYuanjun, int curNum)
    {
        // Matches on cardId rather than pcId, so two distinct copies of the same card (different
        // pcId, same cardId) count as one being used. Other groups are checked with their fujiangs
        // included.
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            CardGroupModel cgm = null;
            if (item.Value.groupNormal.num == curNum) { //判断是否已经在list里了
                if (isYuanjun) {
                    cgm = item.Value.groupYuanjun;
                } else {
                    cgm = item.Value.groupNormal;
                }
                if (null != cm && cgm.ContainsCardByCardID(cm.cardId)) { 
                    //只干掉副将
                    return true;
                }
            } else { //如果不在，则判断其副将等信息, 看看有引用到 ///组队界面，如果副将没有保存，还是从服务器拿到的带副将的阵型信息
                if (isYuanjun) {
                    cgm = item.Value.groupYuanjun;
                } else {
                    cgm = item.Value.groupNormal;
                }
                if (cgm.IsCardInModelListWithFujiangByCardId(cm)) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 我所有的支援过来看我的卡
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetAllYuanJunCm()
    {
        List<CardModel> lst = new List<CardModel>();
        // Null pool values are skipped, so only real received cards are returned.
        foreach (KeyValuePair<int, CardModel> item in _dicYuanjunToMePool) {
            CardModel cm = item.Value;
            if (cm != null) {
                lst.Add(cm);
            }
        }
        return lst;
    }

    /// <summary>
    /// Modifies beforeList in place and returns that same list. Each exceptList entry removes at
    /// most one element with an equal pcId, and the break stops the inner scan right after the
    /// removal. Example: before [A(1),B(2),C(2)] and except [X(2)] gives [A,C].
    /// </summary>
    public List<CardModel> GetCardModelListExceptExceptList(List<CardModel> beforeList, List<CardModel> exceptList) 
    {
        List<CardModel> currList = new List<CardModel>();
        for (int i = 0; i < exceptList.Count; i++) {
            for (int j = 0;j < beforeList.Count;j++) {
                if (null != beforeList[j] && exceptList[i] != null && 
                    beforeList[j].pcId == exceptList[i].pcId) {
                    beforeList.Remove(beforeList[j]);
                    break;
                }
            }
        }
        return beforeList;
    }

    /// <summary>
    /// 获取我支援给别人的卡
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, YuanJunData> GetYuanJunOtherDic
    {
        // Returns the live dictionary, not a copy.
        get{ return _dicYuanJunToOther; }
    }

    /// <summary>
    /// 刷新内存中的支援数据，用于支援其他玩家
    /// </summary>
    /// <param name="zhiyuanInfo"></param>
    public void RefreshDicYuanJunOtherByNetRst(string zhiyuanInfo)
    {
        // Cleared before parsing, so an empty string leaves no lent-out records at all.
        _dicYuanJunToOther.Clear();
        if (string.IsNullOrEmpty(zhiyuanInfo)) {
            UnityEngine.Debug.Log("没有支援给别人的卡");
            return;
        }
        // A flat comma list with four fields per record: pcId, endTime, playerId, nickName.
        // Example: "5,100,7,abc,6,200,8,def" yields records keyed 5 and 6. A count that is not a
        // multiple of four stores nothing and logs an error. A repeated pcId keeps its first
        // record, and a non-numeric field makes int.Parse throw.
        string[] strArr = zhiyuanInfo.Split(',');
        if (null != zhiyuanInfo) {
            if (strArr.Length % 4 == 0) {
                for (int i = 0; i < strArr.Length; ) {
                    YuanJunData yjd = new YuanJunData();
                    int pcid = int.Parse(strArr[i++].ToString());
                    yjd.endTime = int.Parse(strArr[i++].ToString());
                    int playerId = int.Parse(strArr[i++].ToString());
                    yjd.pcId = pcid;
                    yjd.playerId = playerId;
                    yjd.nickName = strArr[i++].ToString();
                    if (!_dicYuanJunToOther.ContainsKey(pcid)) {
                        _dicYuanJunToOther.Add(pcid, yjd);
                    }
                }
            } else {
                UnityEngine.Debug.LogError("err : zhiyuan_info length 错误 + "+ strArr.Length);
            }
        }
    }

    /// <summary>
    /// 获取玩家三个阵型中的锦囊
    /// </summary>
    /// <returns></returns>
    public List<int> GetAllJinnangIds()
    {
        List<int> lst = new List<int>();
        // Collects jinnang ids from both halves of every group without merging repeats.
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            ShiliGroupModel shiliGroup = item.Value;
            lst.AddRange(shiliGroup.groupNormal.GetAllJinnangIds());
            lst.AddRange(shiliGroup.groupYuanjun.GetAllJinnangIds());
        }
        return lst;
    }

    public CardModel GetYuanjunByPcid(int pcid)
    {
        // Returns null for a pcid that is not in the received pool.
        if (_dicYuanjunToMePool.ContainsKey(pcid)) {
            return _dicYuanjunToMePool[pcid];
        } 
        return null;

    }

    public List<CardModel> GetYuanjunList(int groupNum)
    {
        // An unknown group number returns null rather than an empty list, so callers must check
        // the result.
        if (_dicGroups.ContainsKey(groupNum)) {
            ShiliGroupModel sgm = _dicGroups[groupNum];
            return sgm.groupYuanjun.GetCardModelList();
        }
        return null;
    }

    public List<ShiliGroupModel> GetShiliGroupList()
    {
        List<ShiliGroupModel> lst = new List<ShiliGroupModel>();
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            lst.Add(item.Value);
        }
        return lst;
    }

    public ShiliGroupModel GetGroupByNum(int num)
    {
        // Returns null when no group has this number.
        if (_dicGroups.ContainsKey(num)) {
            return _dicGroups[num];
        }
        return null;
    }

    /// <summary>
    /// Matches by pcId against the normal group's slots only; fujiangs and the yuanjun half are not
    /// checked.
    /// </summary>
    private bool isCardExistInCardList(CardModel card, ShiliGroupModel shiliGroup)
    {
        if(null == shiliGroup){
            return false;
        }
        CardGroupModel cgm = shiliGroup.groupNormal;
        for (int i = 0; i < cgm.cm.Length; i++) {
            if (cgm.cm[i] != null && card != null
                && card.pcId == cgm.cm[i].pcId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检查门合法性
    /// </summary>
    /// <returns></returns>
    public void JudgeAndCommitGroup(string pcidRefreshFight, OnFinishSaveOwnCardList onFinish)
    {
        // CheckGroupCm can clear duplicated cards and add group numbers to _modifiedGroupNum, so
        // it must run before the count is read.
        CheckGroupCm(); //先检查下卡状态，如果前后卡状态有变化，则需要保存这些门
        if (_modifiedGroupNum.Count > 0) { //有需要保存的
            List<ShiliGroupModel> shiliList = new List<ShiliGroupModel>();
            foreach (KeyValuePair<int, int> item in _modifiedGroupNum) {
                // GetGroupByNum may yield null here; SaveOwnCardList skips null entries.
                shiliList.Add(GetGroupByNum(item.Key));
            }
            // The set is cleared inside the callback, and only when the save succeeded.
            SaveOwnCardList(pcidRefreshFight, shiliList, delegate() { //保存起来,保存完 置空集合
                // After a failed save the marks are kept, so the next call retries the same
                // groups. onFinish runs on both success and failure.
                if (_lastSaveSucceeded) {
                    _modifiedGroupNum.Clear();
                }
                if (onFinish != null) {
                    onFinish();
                }
            });
        } else {
            // With nothing to save, onFinish runs synchronously before this method returns.
            if (onFinish != null) {
                onFinish();
            }
        }
    }

    private void CheckGroupCm()
    {
        // Card pcIds are tracked separately for normal and yuanjun groups, so a card may sit once
        // among the normal groups and once among the yuanjun groups. Equipment peids share one
        // list across both halves of every group, so each peid may appear only once overall.
        // Groups are visited in dictionary order, and the first one visited keeps a duplicate.
        List<int> hasUsedPcidListMain = new List<int>();
        List<int> hasUsedPcidListYuanjun = new List<int>();
        List<int> hasUsedPeidListEquip = new List<int>();
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            ShiliGroupModel shiliGrouop = item.Value;
            CardGroupModel normalGroup = shiliGrouop.groupNormal;
            addUsedCardList(normalGroup, hasUsedPcidListMain, hasUsedPeidListEquip);
            CardGroupModel yuanJunGroup = shiliGrouop.groupYuanjun;
            addUsedCardList(yuanJunGroup, hasUsedPcidListYuanjun, hasUsedPeidListEquip, false);
        }
    }

    /// <summary>
    /// hasCardIdList is local, so the same-cardId rule applies only within one group, while pcId
    /// uniqueness spans groups through the list passed in. Yuanjun groups pass false and skip the
    /// cardId check.
    /// </summary>
    private void addUsedCardList(CardGroupModel group, List<int> hasUsedPcidList, 
                                 List<int> hasUsedPeidList, bool isNeedCheckSameCardId = true)
    {
        List<int> hasCardIdList = new List<int>();
        CardModel[] cmArr = group.cm;
        for (int i = 0; i < cmArr.Length; i++) {
            if (null != cmArr[i]) {
                bool isContainPcid = hasUsedPcidList.Contains(cmArr[i].pcId);
                bool isContainCardId = isNeedCheckSameCardId ? hasCardIdList.Contains(cmArr[i].cardId) : false;
                // Example: normal group 1 holds pcId 10 and group 2 also holds pcId 10 in slot 0.
                // Group 2's slot 0 is cleared, its fujiangs and equipment are replaced with empty
                // arrays through CardHelper, and group 2 is marked for saving.
                if (isContainPcid || isContainCardId) { 
                    // The removed reference is kept because dicGroupFujiang and dicGroupEquip are
                    // keyed by the CardModel object.
                    CardModel removedCm = cmArr[i];
                    cmArr[i] = null; //把后面的装备 副将 也一块清空
                    if (group.dicGroupFujiang.ContainsKey(removedCm)) {
                        CardModel[] tempCmFujiang = new CardModel[3];
                        CardHelper.ModifiedFujiangs(GroupModelType.ShiLi, group, removedCm, tempCmFujiang);
                    }
                    if (group.dicGroupEquip.ContainsKey(removedCm)) {
                        EquipModel[] tempEquipModels = new EquipModel[DataDef.kMaxEquipCount];
                        CardHelper.ModifiedEquips(GroupModelType.ShiLi, group, removedCm, tempEquipModels);
                    }
                    _modifiedGroupNum[group.num] = 1;
                    // A removed card's equipment is not examined, so its peids are not recorded as
                    // used.
                    continue;
                } else {
                    hasUsedPcidList.Add(cmArr[i].pcId);
                    hasCardIdList.Add(cmArr[i].cardId);
                }
                if (null != cmArr[i] && group.dicGroupEquip.ContainsKey(cmArr[i])) { //检查装备是否重复
                    EquipModel[] equips = group.dicGroupEquip[cmArr[i]];
                    if (null != equips) {
                        for (int j = 0; j < equips.Length;j++ ) {
                            if (equips[j] != null) {
                                // Only the duplicated equipment slot is cleared; the card stays in
                                // its slot.
                                if (hasUsedPeidList.Contains(equips[j].peid)) { //装备被使用，则去掉卡
                                    equips[j] = null;
                                    group.RefreshEquips();
                                } else {
                                    hasUsedPeidList.Add(equips[j].peid);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion 

    /// <summary>
    /// 结构化当前正在修改的这个阵型数据
    /// </summary>
    public void StructTempAndModifiedCardList()
    {
        // Reads the group number and view mode from the edit controller, so that controller must
        // describe the group being edited.
        int curNum = ShiLiCardGroupEditCtrl.inst.curGroupNum;
        if (ShiLiCardGroupEditCtrl.inst.isYuanjunView) {
            StructureTempGroupYuanjun(curNum);
        } else {
            StructureTempGroupNormal(curNum);
        }
        UnityEngine.Debug.Log("StructTempAndModifiedCardList");
        // The group is marked even if the StructureTemp method returned early without rebuilding
        // anything.
        _modifiedGroupNum[curNum] = 1;
    }

    public void ModifiedCardList(CardGroupModel group)
    {
        _modifiedGroupNum[group.num] = 1;
    }

    public void ModifiedFujiang(CardGroupModel group, CardModel cm, CardModel[] fujiangs)
    {
        // Delegates the change to the group, then marks it for the next JudgeAndCommitGroup.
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
        // indexGroup is not range-checked here. SaveOwnCardList reads normal jinnangs at indices
        // 0–4 and yuanjun jinnangs at 0–2.
        group.jinnangs[indexGroup] = jinnangId;
        _modifiedGroupNum[group.num] = 1;
    }

    public void ModifiedBujiang(int groupNum, int bufang)
    {
        // groupNum must exist, because GetGroupByNum returns null for an unknown number.
        ShiliGroupModel sgm = GetGroupByNum(groupNum);
        sgm.bufang = bufang;
        _modifiedGroupNum[groupNum] = 1;
    }

    /// <summary>
    /// Rebuilds the normal group from the cards the UI slots currently show. If the marked object
    /// is missing or its controller has not started, the group is left unchanged.
    /// </summary>
    private void StructureTempGroupNormal(int groupNum)
    {
        ShiliGroupModel targetGroup = GetGroupByNum(groupNum);
        if(null == targetGroup){
            return;
        }
        CardGroupModel cgm = targetGroup.groupNormal;

        GameObject go = ObjectManage.GetMarkObject("ShiliCardGroup");
        if (go) {
            ShiLiLoadCardGroupCtrl shiliCgCtrl = go.GetComponent<ShiLiLoadCardGroupCtrl>();
            if (shiliCgCtrl.hasStarted) {
                CardGroupModel temp = new CardGroupModel();
                temp.num = cgm.num;
                temp.isCurrent = true;
                temp.name = cgm.name;
                temp.pos = cgm.pos;
                // These assignments copy references, so the old and new groups share the same
                // fujiang and equipment dictionaries.
                temp.dicGroupFujiang = cgm.dicGroupFujiang;
                temp.dicFujiangs = cgm.dicFujiangs;
                temp.jinnangs = cgm.jinnangs;
                temp.dicGroupEquip = cgm.dicGroupEquip;
                temp.dicEquips = cgm.dicEquips;

                // Slot i supplies the card for cm[i], so there must be at least as many UI slots
                // as cm entries. A slot without a "shiliGroup_card" child becomes null.
                for (int i = 0; i < temp.cm.Length; i++) {
                    Transform tsSlot = shiliCgCtrl.slots[i].transform;
                    Transform tsCard = tsSlot.FindChild("shiliGroup_card");
                    CardModel cmTmp = null;
                    if (tsCard) {
                        cmTmp = tsCard.GetComponent<LoadCard>().cm;
                    }
                    temp.cm[i] = cmTmp;
                }
                // Replaces the reference held by the ShiliGroupModel; code that kept the old
                // groupNormal still sees the previous cards.
                targetGroup.groupNormal = temp;
            }
        }
    }

    private void StructureTempGroupYuanjun(int groupNum) {
        ShiliGroupModel targetGroup = GetGroupByNum(groupNum);
        if(null == targetGroup){
            return;
        }
        CardGroupModel cgm = targetGroup.groupYuanjun;
        
        GameObject go = ObjectManage.GetMarkObject("YauanJun");
        if (go) {
            ShiLiYJGroupCtrl shiliCgCtrl = go.GetComponent<ShiLiYJGroupCtrl>();
            if (shiliCgCtrl.hasStarted) {
                CardGroupModel temp = new CardGroupModel();
                temp.num = cgm.num;
                temp.isCurrent = true;
                temp.name = cgm.name;
                temp.pos = cgm.pos;
                temp.dicGroupFujiang = cgm.dicGroupFujiang;
                temp.dicFujiangs = cgm.dicFujiangs;
                temp.jinnangs = cgm.jinnangs;
                temp.dicGroupEquip = cgm.dicGroupEquip;
                temp.dicEquips = cgm.dicEquips;

                // Unlike the normal version, this loop runs over the UI slot count, so cm must
                // have at least as many entries as there are slots.
                for (int i = 0; i < shiliCgCtrl.slots.Length; i++) {
                    Transform tsSlot = shiliCgCtrl.slots[i].transform;
                    Transform tsCard = tsSlot.FindChild("shiliGroup_card");
                    CardModel cmTmp = null;
                    if (tsCard) {
                        cmTmp = tsCard.GetComponent<LoadCard>().cm;
                    }
                    temp.cm[i] = cmTmp;
                }
                targetGroup.groupYuanjun = temp;
            }
        }
    }

    #region 数据请求与结果处理

    /// <summary>
    /// Records are split by '#', and each must be "cardString%number". cardString is
    /// comma-separated and is parsed by InitPlayerCardWithNetString with CardFaction.Red. The
    /// number goes into time. Example: "12,...%300" adds an entry keyed by the parsed pcId with
    /// time 300. A record without exactly one '%' is logged and skipped.
    /// </summary>
    public void RefreshYuanJunDicMeByNetRstStr(string netStringRecvCards)
    {
        _dicYuanjunToMePool.Clear();
        if (!string.IsNullOrEmpty(netStringRecvCards)) {
            string[] netstrArr = netStringRecvCards.Split('#');
            foreach (string item in netstrArr) {
                if (string.IsNullOrEmpty(item)) {
                    continue;
                }
                string[] netstrtwo = item.Split('%');
                if (netstrtwo.Length != 2) {
                    UnityEngine.Debug.LogError("err! 数据错误！ netString:"+ item);
                } else {
                    string pc_id_card = netstrtwo[0];
                    string sendDateLineString = netstrtwo[1];
                    if (!string.IsNullOrEmpty(pc_id_card) && !string.IsNullOrEmpty(pc_id_card)) {
                        string[] tmp = pc_id_card.Split(',');
                        int pcid = int.Parse(tmp[0]);
                        ShiliCardModel scm = (ShiliCardModel)new ShiliCardModel().InitPlayerCardWithNetString(pc_id_card, CardFaction.Red);
                        scm.time = int.Parse(sendDateLineString);
                        _dicYuanjunToMePool[scm.pcId] = scm;
                    }
                }
            }
        }
        // Runs even when the string is empty, so groups re-resolve against a pool that has no
        // received cards.
        RefreshAllGroup();
    }

    public void RefreshAllGroup()
    {
        // The pool is built once and both halves of every group refresh against it.
        Dictionary<int, CardModel> tmpPool = getCardsPool();
        foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
            ShiliGroupModel shiliGroup = item.Value;
            shiliGroup.groupNormal.RefreshAllCardModel(tmpPool);
            shiliGroup.groupYuanjun.RefreshAllCardModel(tmpPool);
        }
    }

    public void RequestShiliCards(CallBackVoid onFinished)
    {
        RoleData role = RoleData.Own();
        // When sParamShiLiId is "0", no request is sent: existing groups are kept, missing ones
        // are padded, and the callback runs synchronously. Otherwise the callback runs when the
        // server replies.
        if (RoleData.Own().sParamShiLiId == "0") { //史上没有一个阵型时
            Full3Groups(role);
            if(onFinished != null){
                onFinished();
            }
            return;
        }
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiliCards, false, string.Empty, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
            if (rst.ContainsKey("headdef")) { //刷新显示头像的背景
                string tmpstr = rst["headdef"].ToString();
                // headdef is expected as "frame,head", and only its first two entries are used.
                string[] pics = tmpstr.Split(',');
                if (pics.Length > 1) {
                    string heaedframe = pics[0];
                    string head = pics[1];
                    RoleData.Own().ResetShiLiInfo(heaedframe, head);
                }
            }
            // A missing key gives an empty string, which clears the matching in-memory data
            // further down.
            string send = rst.ContainsKey("CardsRecv") ? rst["CardsRecv"].ToString() : string.Empty; //从服务器拿到的原军的卡的信息
            string group = rst.ContainsKey("MyCardsGroup") ? rst["MyCardsGroup"].ToString() : string.Empty;
            string zhiyuanInfo = string.Empty;
            if (rst.ContainsKey("CardsSendOut")) {
                zhiyuanInfo = rst["CardsSendOut"].ToString();
            }
            //刷新内存中的数据
            RefreshYuanJunDicMeByNetRstStr(send);
            _dicGroups.Clear();
            if (!string.IsNullOrEmpty(group)) {
                string[] arr = group.Split('#');
                foreach (string item in arr) {
                    if (!string.IsNullOrEmpty(item)) {
                        Dictionary<int, CardModel> cardPool = getCardsPool();
                        ShiliGroupModel sgm = ShiliGroupModel.CreateShiliGroup(item, false, cardPool,
                            role, EquipSystem.GetInstance().DicOwnEquips);
                        // Groups are keyed by their normal group's num, so a repeated num
                        // overwrites the earlier group.
                        _dicGroups[sgm.groupNormal.num] = sgm;
                    }
                }
            }
            Full3Groups(role);
            RefreshDicYuanJunOtherByNetRst(zhiyuanInfo);

            if(onFinished != null){
                onFinished();
            }
		});
    }

    private void Full3Groups(RoleData role)
    {
        // Only missing numbers 1–3 get an empty group; existing groups and any other numbers are
        // left as they are.
        for (int i = 0; i < 3; i++) {
            int num = i + 1;
            if (!_dicGroups.ContainsKey(num)) {
                _dicGroups[num] = ShiliGroupModel.CreateEmptyShiliGroup(num, role);
            }
        }
    }

    public void MarkAllGroupAsModified()
    {
        if (null != _dicGroups) {
            foreach (KeyValuePair<int, ShiliGroupModel> item in _dicGroups) {
                // Marks every group, so the next JudgeAndCommitGroup saves all of them.
                _modifiedGroupNum[item.Value.groupNormal.num] = 1;
            }
        }
    }

    /// <summary>
    /// Own cards are copied first and received cards second, so a received card replaces an own
    /// card that has the same pcId.
    /// </summary>
    private Dictionary<int, CardModel> getCardsPool()
    {
        Dictionary<int, CardModel> tmpPool = new Dictionary<int, CardModel>();
        Dictionary<int, CardModel> cardcm = CardSystem.GetInstance().DicOwnCards;

        foreach (KeyValuePair<int, CardModel> item in cardcm) {
            tmpPool[item.Key] = item.Value;
        }
        foreach (KeyValuePair<int, CardModel> item in _dicYuanjunToMePool) {
            tmpPool[item.Key] = item.Value;
        }
        return tmpPool;
    }

    /// <summary>
    /// Saves one group directly and leaves _modifiedGroupNum untouched, though the response still
    /// updates _lastSaveSucceeded.
    /// </summary>
    public void SaveOwnCardList(ShiliGroupModel modifiedShiliGroup, OnFinishSaveOwnCardList onFinishSave)
    {
        List<ShiliGroupModel> shiliList = new List<ShiliGroupModel>();
        shiliList.Add(modifiedShiliGroup);
        SaveOwnCardList(string.Empty, shiliList, onFinishSave);
    }

    /// <summary>
    /// Serializes each group as seven ';'-separated fields, in this order: "num,bufang", fujiangs,
    /// jinnangs, fight, equipment, yuanjun cards and equipment, positions. Groups are joined with
    /// '#', and the whole string is sent in a single request.
    /// </summary>
    private void SaveOwnCardList(string pcidRefreshFight, List<ShiliGroupModel> modifiedShiliGroups, OnFinishSaveOwnCardList onFinishSave)
    {
        string refreshDynamicFight = string.Empty;
        for (int i = 0; i < modifiedShiliGroups.Count; i++) {
            ShiliGroupModel shiliGroup = modifiedShiliGroups[i];
            if (null == shiliGroup) {
                continue;
            }
            CardGroupModel normalGrp = shiliGroup.groupNormal;
            CardGroupModel yuanjunGrp = shiliGroup.groupYuanjun;
            /** 普通阵型--开始 **/
            int num = normalGrp.num;		
            CardHelper.CheckPosition(normalGrp.pos);
            //获取阵型数据
            string strFujiangs = string.Empty;
            // Each main card still in the group becomes "pcId,f1,f2,f3", with 0 for an empty
            // fujiang slot. Example: main 10 with fujiangs [20,null,30] gives "10,20,0,30".
            // Entries for cards no longer in the group are skipped, so their fujiangs drop out of
            // the save.
            foreach (KeyValuePair<CardModel, CardModel[]> item in normalGrp.dicGroupFujiang) {
                CardModel cm = item.Key;
                if(cm == null) {
                    UnityEngine.Debug.Log("没有这个主将！");
                    continue;
                }
                if (!normalGrp.ContainsCard(cm.pcId)) { //去掉副将
                    UnityEngine.Debug.Log("没有这个主将！");
                    continue;
                }
                CardModel[] cmTemp = item.Value;
                if (cmTemp.Length == 3) {
                    if (strFujiangs != string.Empty) {
                        strFujiangs += ",";
                    }
                    strFujiangs += cm.pcId;
                    for (int j = 0; j < cmTemp.Length; j++) {
                        if (null != cmTemp[j]) {
                            strFujiangs += "," + cmTemp[j].pcId;
                        } else {
                            strFujiangs += "," + 0;
                        }
                    }
                } else {
                    UnityEngine.Debug.LogError("err! 副将个数错误！"+ cmTemp.Length);
                }
            }

            //锦囊
            string jinnnangTemp = string.Empty;
            // Exactly five slots are read, and each non-zero one is written as an "index,id" pair.
            // Example: jinnangs [0,7,0,0,9] gives "1,7,4,9".
            for (int i2 = 0; i2 < 5; i2++) {
                if (normalGrp.jinnangs[i2] != 0) {
                    if (jinnnangTemp != string.Empty) {
                        jinnnangTemp += ",";
                    }
                    jinnnangTemp += i2 + "," + normalGrp.jinnangs[i2];
                }
            }
            // The saved fight value is the sum over both the normal and yuanjun halves.
            int fight = normalGrp.CalculateSumFight() + yuanjunGrp.CalculateSumFight();
            string fightTemp = fight.ToString();

            //装备
            int countEquips = DataDef.kMaxEquipCount;
            string equipsTemp = string.Empty;
            // Within this field, equipment records are separated by '*'. Each record is the main
            // card's pcId followed by kMaxEquipCount peids, with 0 for an empty slot. An array of
            // the wrong length is logged and left out.
            foreach (KeyValuePair<CardModel, EquipModel[]> item in normalGrp.dicGroupEquip) {
                CardModel cm = item.Key;
                if (cm == null) {
                    UnityEngine.Debug.Log("没有这个主将！");
                    continue;
                }
                if (!normalGrp.ContainsCard(cm.pcId)) { //去掉副将
                    UnityEngine.Debug.Log("没有这个主将！");
                    continue;
                }
                EquipModel[] alEm = item.Value;
                if (alEm.Length == countEquips) {
                    if (equipsTemp != string.Empty) {
                        equipsTemp += "*";
                    }
                    equipsTemp += cm.pcId;
                    for (int j = 0; j < alEm.Length; j++) {
                        if (null != alEm[j]) {
                            equipsTemp += "," + alEm[j].peid;
                        } else {
                            equipsTemp += "," + 0;
                        }
                    }
                } else {
                    UnityEngine.Debug.LogError("err! 装备个数错误！"+ alEm.Length);
                }
            }

            string cardidTemp = string.Empty;
            string pcidTemp = string.Empty;
            string enablestateTemp = string.Empty;
            // Writes three parallel lists one after another: slot pcIds (0 when empty), pos x
            // values, then pos y values. Example: slots [10,null,12] with pos (1,1),(2,0),(3,1)
            // give "10,0,12,1,2,3,1,0,1". pos needs at least as many entries as cm.
            for (int j = 0; j < normalGrp.cm.Length; j++) {
                CardModel cm = normalGrp.cm[j];
                int cardid = cm == null ? 0 : cm.pcId;
                if (cardidTemp != string.Empty) {
                    cardidTemp += ",";
                }
                if (pcidTemp != string.Empty) {
                    pcidTemp += ",";
                }
                if (enablestateTemp != string.Empty) {
                    enablestateTemp += ",";
                }
                cardidTemp += cardid;
                pcidTemp += normalGrp.pos[j].x;
                enablestateTemp += normalGrp.pos[j].y;
            }
            string cPosition = cardidTemp + "," + pcidTemp + "," + enablestateTemp;

            /** 原军阵型--开始 **/
            string Yj_cm = string.Empty;
            // Exactly three yuanjun slots are written, each as five numbers: pcId, three fujiang
            // pcIds, and the jinnang at the same index. An empty slot becomes "0,0,0,0,0". An '@'
            // then separates these from the equipment part.
            for (int k = 0; k < 3; k++) {
                CardModel cm = yuanjunGrp.cm[k];
                string tmpStr = string.Empty;
                if (cm != null) {
                    tmpStr += cm.pcId;
                    if (yuanjunGrp.dicGroupFujiang.ContainsKey(cm)) {
                        CardModel[] fujiangs = yuanjunGrp.dicGroupFujiang[cm];
                        int fuOne = fujiangs[0] != null ? fujiangs[0].pcId : 0;
                        int fuTwo = fujiangs[1] != null ? fujiangs[1].pcId : 0;
                        int fuThree = fujiangs[2] != null ? fujiangs[2].pcId : 0;
                        tmpStr += "," + fuOne + "," + fuTwo + "," + fuThree;
                    } else {
                        tmpStr += ",0,0,0";
                    }
                    tmpStr += "," + yuanjunGrp.jinnangs[k];
                } else {
                    tmpStr = "0,0,0,0,0";
                }

                if (Yj_cm != string.Empty) {
                    Yj_cm += ",";
                }
                Yj_cm += tmpStr;
            }
            Yj_cm += "@";

            string Yj_em = string.Empty;
            // Writes three '*'-separated records, each a pcId followed by kMaxEquipCount peids. A
            // slot with no card, or a card with no equipment entry, is filled with zeros.
            for (int l = 0; l < 3; l++) {
                CardModel cm = yuanjunGrp.cm[l];
                if (cm != null) { //有卡
                    Yj_em += cm.pcId;
                    if (yuanjunGrp.dicGroupEquip.ContainsKey(cm)) {
                        EquipModel[] ems = yuanjunGrp.dicGroupEquip[cm];
                        if (ems.Length == countEquips) {
                            for (int j = 0; j < ems.Length; j++) {
                                if (null != ems[j]) {
                                    Yj_em += "," + ems[j].peid;
                                } else {
                                    Yj_em += "," + 0;
                                }
                            }
                        } else {
                            UnityEngine.Debug.LogError("err! 装备个数错误！" + ems.Length);
                        }
                    } else { //装备为null
                        for (int j = 0; j < countEquips; j++) {
                            Yj_em += "," + 0;
                        }
                    }
                } else { //没卡
                    Yj_em += "0";
                    for (int j = 0; j < countEquips; j++) {
                        Yj_em += "," + 0;
                    }
                }
                
                if (l < 2) {
                    Yj_em += "*";
                }
            }

            // Example for group 1 with bufang 2:
            // "1,2;10,20,0,30;1,7;5000;...;...@...;10,0,12,1,2,3,1,0,1".
            string strTotal = num + "," + shiliGroup.bufang +";" + strFujiangs + ";" + 
                jinnnangTemp + ";" + fightTemp + ";" + equipsTemp + ";" +
                (Yj_cm + Yj_em) + ";" + cPosition;
            if (refreshDynamicFight != string.Empty) {
                refreshDynamicFight += "#";
            }
            refreshDynamicFight += strTotal;
        }
        
		DataHelper.GetInstance().RequestCommon(CommonReqType.SaveShiliCardgroup, false, refreshDynamicFight, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
            // A result_out of zero means success. Any other value is logged, the callback runs,
            // and returned card data is not applied.
            int result_out = Int32.Parse(rst["result_out"].ToString());
            _lastSaveSucceeded = result_out == 0;
            if (result_out != 0) {
                UnityEngine.Debug.LogError("err! Failed code："+ result_out);
                if (onFinishSave != null) {
                    onFinishSave();
                }
                return;
            }
            if (rst.ContainsKey("cards")) {
                string cardsTemp = rst["cards"].ToString();
                if (!string.IsNullOrEmpty(cardsTemp)) {
                    // Entries are split by ';', and each must be "pcId#detail". The detail is
                    // reapplied to the player's own card, keeping its faction and is_npc flag.
                    string[] cars = cardsTemp.Split(';');
                    for (int i = 0; i < cars.Length; i++) {
                        string[] detailsCars = cars[i].Split('#');
                        if (detailsCars.Length % 2 == 0) {
                            int pcid = int.Parse(detailsCars[0]);
                            string detail = detailsCars[1];
                            CardModel cardModel = CardSystem.GetInstance().GetOwnCardByPCId(pcid);
                            cardModel.InitPlayerCardWithNetString(detail, cardModel.faction, cardModel.is_npc);
                        } else {
                            UnityEngine.Debug.LogError("err! detailComs.Length % 2 == 0");
                        }
                    }
                }
            }
			// The callback runs only after the returned card data has been applied.
			if (onFinishSave != null) {
				onFinishSave();
			}
		});
    }
    #endregion
}
