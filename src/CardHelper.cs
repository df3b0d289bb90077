/*
 * Static helpers for card line-up editing. They check whether a card can take more sub-generals or
 * equipment. They recompute and upload the fight power of groups touched by a card or equipment
 * change. They dispatch edits, UI refreshes and reloads to the normal, ShiLi or KuaFu group
 * systems, chosen by GroupModelType or by the current scene. The fight-saving methods build one
 * string of the form "num,fight;...#shiliId,fight;..." and send it with a single request, skipping
 * the request when both parts are empty. The reload methods stagger animations by 0.2 seconds for
 * each card listed in a develop-detail dictionary.
 */
using BattleLogic;
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardHelper
{
    /// <summary>
    /// Returns true when the feature is open at playerLv and at least one sub-general slot is free
    /// with its level threshold met. A null card or group returns false.
    /// </summary>
    public static bool IsCardCanAddFujiang(CardGroupModel group, CardModel cm, int fujiangOneLv, int fujiangTwoLv, int fuJiangThreeLv, int playerLv)
    {
        if (playerLv < LevelOpenSystem.openLv(13))
        {
            return false;
        }

        if (cm == null)
        {
            return false;
        }

        if (group == null)
        {
            return false;
        }

        // A null array means no sub-generals are set yet, so only the first threshold is checked,
        // against the card's develop level. Otherwise the array is indexed 0 to 2.
        CardModel[] fujiangs = group.GetFujiangs(cm.pcId);

        int cmLv = cm.develop_level;

        if (fujiangs == null)
        {
            if (cmLv >= fujiangOneLv)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // A slot qualifies when it is empty and both the player level and the card's develop
            // level reach its threshold. Example: thresholds 10, 20, 30 with player 25, card 22
            // and slot 0 filled return true through slot 1.
            if ((playerLv >= fujiangOneLv && fujiangs[0] == null && cmLv >= fujiangOneLv) ||
                    (playerLv >= fujiangTwoLv && fujiangs[1] == null && cmLv >= fujiangTwoLv) ||
                    (playerLv >= fuJiangThreeLv && fujiangs[2] == null && cmLv >= fuJiangThreeLv))
            {
                return true;
            }
        }
        return false;
    }


    public static bool IsCardCanAddEquip(CardGroupModel group, CardModel cm)
    {
        // The player level comes from RoleData.Own rather than from a parameter.
        int playerLv = RoleData.Own().Lv;
        int equipOpenLv = LevelOpenSystem.openLv(42);
        if (playerLv < equipOpenLv)
        {
            return false;
        }

        if (cm == null)
        {
            return false;
        }

        if (group == null)
        {
            return false;
        }

        EquipModel[] equips = group.GetEquips(cm.pcId);

        int cmLv = cm.develop_level;

        // The same open level gates both the player level and the card's develop level. After
        // that, a null equipment array or any null slot means equipment can be added.
        if (cmLv >= equipOpenLv)
        {
            if (equips == null)
            {
                return true;
            }
            else 
            { 
                for (int i = 0; i < equips.Length; i++)
                {
                    if (equips[i] == null)
                    {
                        return true;		  
                    }
                }	
            }	
        }

        return false;
    }


    /// <summary>
    /// 保存卡牌(阵容、装备改变),带入改变了装备的卡牌pcId
    /// </summary>
    /// <param name="changedPcids"></param>
    public static void RequestSaveGroupFightByChangedPcid(List<int> changedPcids)
    {
        string s_change = string.Empty;
        // Group numbers already written, so a group holding several changed cards is reported
        // once.
        List<int> ownCardListInc = new List<int>();//已经保存过的普通阵容(防止重复保存)

        //保存全体普通阵容战斗力
        for (int i = 0; i < changedPcids.Count; i++)
        {
            int changedPcid = changedPcids[i];

            List<CardGroupModel> ownCardList = CardSystem.GetInstance().OwnCardLists;
            for (int j = 0; j < ownCardList.Count; j++)
            {
                int num = ownCardList[j].num;
                if (ownCardListInc.Contains(num))
                {
                    continue;
                }

                // Each matching group appends "num,fight", joined by ';'. For example, groups 1
                // and 3 give "1,5000;3,4200".
                if (ownCardList[j].ContainsCard(changedPcid, true))
                {
                    int sumFight = ownCardList[j].CalculateSumFight();
                    if (s_change != string.Empty)
                    {
                        s_change += ";";
                    }
                    s_change += num + "," + sumFight;
                    ownCardListInc.Add(num);
                }
            }
        }

        //保存全体世力主力 和 世力援军战斗力
        string allGroupSumFight = string.Empty;
        List<int> shiliGroupSumFightInc = new List<int>();//已保存过的世力阵容
        for (int i = 0; i < changedPcids.Count; i++)
        {
            int changedPcid = changedPcids[i];

            Dictionary<int, ShiliGroupModel> dicShiliGroups = ShiLiCardSystem.inst.dicShiliGroups;

            foreach (KeyValuePair<int, ShiliGroupModel> pair in dicShiliGroups)
            {
                int shiliId = pair.Key;
                if (shiliGroupSumFightInc.Contains(shiliId))
                {
                    continue;
                }

                ShiliGroupModel shiliGroup = pair.Value;
                // A ShiLi group is reported when either its main or its reinforcement line-up
                // holds the card. Its fight is the sum of both line-ups.
                if (shiliGroup.groupNormal.ContainsCard(changedPcid, false) || shiliGroup.groupYuanjun.ContainsCard(changedPcid, false))
                {
                    int normalFight = shiliGroup.groupNormal.CalculateSumFight();
                    int yuanjunFight = shiliGroup.groupYuanjun.CalculateSumFight();
                    int sumFight = normalFight + yuanjunFight;


                    if (allGroupSumFight != string.Empty)
                    {
                        allGroupSumFight += ";";
                    }
                    allGroupSumFight += shiliId + "," + sumFight;

                    shiliGroupSumFightInc.Add(shiliId);
                }
            }
        }

        Debug.LogError("跨服相关:TODO 改变跨服战斗力");

        // Nothing is sent when no group contains any of the changed cards.
        if (string.IsNullOrEmpty(s_change)
            && string.IsNullOrEmpty(allGroupSumFight))
        {
            return;
        }

        // Either side of # may be empty, e.g. "#7,9000" when only a ShiLi group changed.
        string s_all = s_change + "#" + allGroupSumFight;

        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.SaveFight, s_all);
    }


    /// <summary>
    /// 保存卡牌(阵容、装备改变),带入改变了的装备peId
    /// </summary>
    /// <param name="changedEquipPeids"></param>
    public static void RequestSaveGroupFightByChangedEquipPeids(List<int> changedEquipPeids)
    {
        // Same output format as the card version, but groups are matched by the equipment ids they
        // contain.
        string s_change = string.Empty;
        List<int> ownCardListInc = new List<int>();//已经保存过的普通阵容

        //保存全体普通阵容战斗力
        for (int i = 0; i < changedEquipPeids.Count; i++)
        {
            int peid = changedEquipPeids[i];

            List<CardGroupModel> ownCardList = CardSystem.GetInstance().OwnCardLists;
            for (int j = 0; j < ownCardList.Count; j++)
            {
                int num = ownCardList[j].num;
                if (ownCardListInc.Contains(num))
                {
                    continue;
                }

                if (ownCardList[j].ContainsEquip(peid))
                {
                    int sumFight = ownCardList[j].CalculateSumFight();
                    if (s_change != string.Empty)
                    {
                        s_change += ";";
                    }
                    s_change += num + "," + sumFight;
                    ownCardListInc.Add(num);
                }
            }
        }

        //保存全体世力主力阵容战斗力
        string allGroupSumFight = string.Empty;
        List<int> shiliGroupSumFightInc = new List<int>();//已保存过的世力阵容
        for (int i = 0; i < changedEquipPeids.Count; i++)
        {
            int peid = changedEquipPeids[i];

            Dictionary<int, ShiliGroupModel> dicShiliGroups = ShiLiCardSystem.inst.dicShiliGroups;

            foreach (KeyValuePair<int, ShiliGroupModel> pair in dicShiliGroups)
            {
                int shiliId = pair.Key;
                if (shiliGroupSumFightInc.Contains(shiliId))
                {
                    continue;
                }

                ShiliGroupModel shiliGroup = pair.Value;
                // Matched through the equipment of either line-up, and each ShiLi id is still
                // reported at most once.
                if (shiliGroup.groupNormal.ContainsEquip(peid) || shiliGroup.groupYuanjun.ContainsEquip(peid))
                {
                    int normalFight = shiliGroup.groupNormal.CalculateSumFight();
                    int yuanjunFight = shiliGroup.groupYuanjun.CalculateSumFight();
                    int sumFight = normalFight + yuanjunFight;


                    if (allGroupSumFight != string.Empty)
                    {
                        allGroupSumFight += ";";
                    }
                    allGroupSumFight += shiliId + "," + sumFight;
                    shiliGroupSumFightInc.Add(shiliId);
                }
            }
        }

        Debug.LogError("跨服相关:TODO 改变跨服战斗力");


        if (string.IsNullOrEmpty(s_change)
            && string.IsNullOrEmpty(allGroupSumFight))
        {
            return;
        }

        string s_all = s_change + "#" + allGroupSumFight;

        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.SaveFight, s_all);
    }

    /// <summary>
    /// Single-card wrapper around the list version, so the same string is built and sent.
    /// </summary>
    public static void RequestSaveGroupFightByChangedPcid(int changedPcid)
    {
        List<int> changedPcids = new List<int>();
        changedPcids.Add(changedPcid);
        RequestSaveGroupFightByChangedPcid(changedPcids);
    }

    /// <summary>
    /// Single-equipment wrapper around the list version.
    /// </summary>
    public static void RequestSaveGroupFightByChangedEquipPeid(int changedEquipPeid)
    {
        List<int> changedEquipPeids = new List<int>();
        changedEquipPeids.Add(changedEquipPeid);
        RequestSaveGroupFightByChangedEquipPeids(changedEquipPeids);
    }

    public static CardGroupModel GetEditGroup(GroupModelType groupType)
    {
        CardGroupModel group = null;
        // For ShiLi, the current group number and whether the reinforcement view is shown come
        // from the edit controller's instance. An unmatched type returns null.
        if (groupType == GroupModelType.ShiLi)
        {
            ShiliGroupModel shiliGroup = ShiLiCardSystem.inst.GetGroupByNum(ShiLiCardGroupEditCtrl.inst.curGroupNum);
            group = ShiLiCardGroupEditCtrl.inst.isYuanjunView ? shiliGroup.groupYuanjun : shiliGroup.groupNormal;
        }
        else if (groupType == GroupModelType.Nomal)
        {
            group = CardSystem.GetInstance().CurrentCardList;
        }
        else if (groupType == GroupModelType.KuaFu)
        {
            group = KuaFuCardSystem.inst.GetGroupByNum(KuaFucardGroupEditCtrl.inst.curGroupNum);//跨服类型 [目前貌似没有配置文件的情况下不会被调用]
        }

        return group;
    }

    /// <summary>
    /// Validates positions in place: if any two entries are equal, every entry is reset to a row
    /// layout (i, 0). Example: [(1,0),(1,0),(2,1)] becomes [(0,0),(1,0),(2,0)]. Distinct positions
    /// are left untouched.
    /// </summary>
    public static void CheckPosition(Vector2[] originPos)
    {
        bool checkRst = true;
        for (int i = 0; i < originPos.Length; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (originPos[i].x == originPos[j].x && originPos[i].y == originPos[j].y)
                {
                    checkRst = false;
                    // The break only ends the inner loop. Scanning continues, but the result is
                    // already decided.
                    break;
                }
            }
        }
        if (!checkRst)
        {
            for (int i = 0; i < originPos.Length; i++)
            {
                originPos[i].x = i;
                originPos[i].y = 0;
            }
        }
    }

    /// <summary>
    /// Routes the change to the system that owns the group type. The normal system is not given
    /// group and works on its own list.
    /// </summary>
    public static void ModifiedFujiangs(GroupModelType groupType, CardGroupModel group, CardModel cm, CardModel[] fujiangs)
    {
        if (groupType == GroupModelType.ShiLi)
        {
            ShiLiCardSystem.inst.ModifiedFujiang(group, cm, fujiangs);
        }
        else if (groupType == GroupModelType.Nomal)
        {
            CardSystem.GetInstance().ModifiedFujiang(cm, fujiangs);
        }
        else if (groupType == GroupModelType.KuaFu)//跨服类型 [目前貌似没有配置文件的情况下不会被调用]
        {
            KuaFuCardSystem.inst.ModifiedFujiang(group, cm, fujiangs);
        }
    }

    public static void ModifiedEquips(GroupModelType groupType, CardGroupModel group, CardModel cm, EquipModel[] equips)
    {
        if (groupType == GroupModelType.ShiLi)
        {
            ShiLiCardSystem.inst.ModifiedEquips(group, cm, equips);
        }
        else if (groupType == GroupModelType.Nomal)
        {
            CardSystem.GetInstance().ModifiedEquips(cm, equips);
        }
        else if (groupType == GroupModelType.KuaFu)//跨服类型 [目前貌似没有配置文件的情况下不会被调用]
        {
            KuaFuCardSystem.inst.ModifiedEquips(group, cm, equips);
        }
    }

    public static void StructTempAndModifiedCardList(GroupModelType groupType)
    {
        if (groupType == GroupModelType.ShiLi)
        {
            ShiLiCardSystem.inst.StructTempAndModifiedCardList();
        }
        else if (groupType == GroupModelType.Nomal)
        {
            CardSystem.GetInstance().StructTempAndModifiedCardList();
        }
        else if (groupType == GroupModelType.KuaFu)
        {
            KuaFuCardSystem.inst.StructTempAndModifiedCardList();
        }
    }

    public static void RefreshCardGroupInfoList(GroupModelType groupType)
    {
        GameObject go = null;
        if (groupType == GroupModelType.ShiLi)
        {
            // The ShiLi main line-up object is preferred. The reinforcement object is used only
            // when the main one is not found.
            go = ObjectManage.GetMarkObject("ShiliCardGroup");
            if (go != null)
            {
                ShiLiLoadCardGroupCtrl ctrl = go.GetComponent<ShiLiLoadCardGroupCtrl>();
                ctrl.RefreshCardInfoList();
            }
            else
            {
                go = ObjectManage.GetMarkObject("YauanJun");
                if (go != null)
                {
                    ShiLiYJGroupCtrl ctrl = go.GetComponent<ShiLiYJGroupCtrl>();
                    ctrl.RefreshCardInfoList();
                }
            }
        }
        else if (groupType == GroupModelType.Nomal)
        {
            go = ObjectManage.GetMarkObject("CardGroup");
            if (go != null)
            {
                LoadCardGroup ctrl = go.GetComponent<LoadCardGroup>();
                ctrl.RefreshCardInfoList();
            }
        }
        else if (groupType == GroupModelType.KuaFu)
        {
            go = ObjectManage.GetMarkObject("KuaFuCardGroup");
            if (go != null)
            {
                KuaFuLoadCardGroupCtrl ctrl = go.GetComponent<KuaFuLoadCardGroupCtrl>();
                ctrl.RefreshCardInfoList();
            }
        }
    }

    public static void RefreshCardGroupCostLabel(GroupModelType groupType)
    {
        GameObject go = null;
        if (groupType == GroupModelType.ShiLi)
        {
            // ShiLi labels are set through the edit controller, passing whether the reinforcement
            // view is active.
            if (ShiLiCardGroupEditCtrl.inst != null)
            {
                ShiLiCardGroupEditCtrl.inst.SetTempCostLabel(ShiLiCardGroupEditCtrl.inst.isYuanjunView);
            }
        }
        else if (groupType == GroupModelType.Nomal)
        {
            go = ObjectManage.GetMarkObject("CardGroup");
            if (go != null)
            {
                LoadCardGroup ctrl = go.GetComponent<LoadCardGroup>();
                if (ctrl != null)
                {
                    ctrl.SetTempCostLabel();
                }
            }
        }
        else if (groupType == GroupModelType.KuaFu && KuaFucardGroupEditCtrl.inst != null)//跨服类型 [目前貌似没有配置文件的情况下不会被调用]
        {
            KuaFucardGroupEditCtrl.inst.SetTempCostLabel();
        }
    }


    /// <summary>
    /// 重新加载场景上的卡牌， 战斗中有布阵加入时，重新加载卡牌, 带入计算完的基础卡牌信息，节省效率使用
    /// </summary>
    /// <param name="group"></param>
    public static void ReloadCardsInGroupScene(CardGroupModel group, Dictionary<int, String> dicDevelopCardDetail = null)
    {
        // ReloadAll returns how many upgraded cards it found, and SlideCards.ReloadAll receives
        // that count × 0.2. Example: 3 cards are delayed 0, 0.2 and 0.4 s, and endtimer is 0.6.
        int iReLoadNum = ReloadAll(group, dicDevelopCardDetail);
        
        float endtimer = iReLoadNum * 0.2f;
        
        SlideCards.ReloadAll(dicDevelopCardDetail, endtimer);
    }

    public static int ReloadAll(CardGroupModel group, Dictionary<int, String> dicDevelopCardDetail) 
    {
        int indexOffset = 0;
        GameObject go = GetCardGroupGameObj();

        if (go != null)
        {
            // Every LoadCardBase under the group object is reloaded. Only cards whose pcId is a
            // key in dicDevelopCardDetail are flagged as upgraded, and they get increasing delays
            // in the order found.
            LoadCardBase[] lcb = go.GetComponentsInChildren<LoadCardBase>();
            if (lcb != null)
            {
                for (int i = 0; i < lcb.Length; i++)
                {
                    if (lcb[i] != null)
                    {
                        bool isUpDevCard = false;
                        CardModel cm = lcb[i].cm;
                        float timer = 0;
                        if (cm != null && dicDevelopCardDetail != null && dicDevelopCardDetail.ContainsKey(cm.pcId))
                        {
                            isUpDevCard = true;
                            timer = (indexOffset++) * 0.2f;
                        }
                        lcb[i].ReLoad(group, isUpDevCard, timer);
                    }
                }
            }
        }

        // Zero when the group object is missing or the dictionary is null.
        return indexOffset;
    }

    private static GameObject GetCardGroupGameObj()
    {
        GroupModelType groupType = GroupModelType.Nomal;
        // The group type is inferred from the current scene. Any other scene defaults to the
        // normal group.
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
        {
            groupType = GroupModelType.ShiLi;
        }
        else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
        {
            groupType = GroupModelType.KuaFu;
        }

        GameObject go = null;
        if (groupType == GroupModelType.ShiLi)
        {
            go = ObjectManage.GetMarkObject("ShiliCardGroup");
            if (go == null)
            {
                go = ObjectManage.GetMarkObject("YauanJun");
            }
        }
        else if (groupType == GroupModelType.Nomal)
        {
            go = ObjectManage.GetMarkObject("CardGroup");
        }
        else if (groupType == GroupModelType.KuaFu)
        {
            go = ObjectManage.GetMarkObject("KuaFuCardGroup");
        }
        return go;
    }
}
