/*
 * Holds one card group: five slots of CardModel with positions and per-slot jinnang ids, plus
 * fujiang arrays and equipment arrays keyed by a base card. The static factories parse the
 * player's own server list, another player's ';'-separated string, or a yuanjun string. They fill
 * the slots from a card pool first and then call the Deserialize methods, which resolve base pcids
 * against those slots. dicFujiangs and dicEquips are reverse indexes rebuilt from the forward maps
 * by RefreshFujiangs and RefreshEquips. The factories, the Deserialize and Modefied methods and
 * RefreshAllCardModel call these after changing a forward map. The query methods search the slots
 * and these maps by pcId, cardId, name or reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardGroupModel
{
    /// <summary>
    /// Owner of the group. CreateEmptyGroup and the string-pool CreateOtherGroup also point the
    /// role's otherPlayerGroup back at this group. The role stays null when the player id is not in
    /// the role pool.
    /// </summary>
    public RoleData role;
    /// <summary>
    /// Taken from the caller in CreatSelfCardGroup, CreateEmptyGroup and CreateYuanjunGroup, but
    /// parsed from the network string in CreateOtherGroup, where it is 0 when that field is
    /// missing.
    /// </summary>
    public int num;
    public string name;
    /// <summary>
    /// Set from the own-group flag, where only the value 1 counts; true for empty and other-player
    /// groups, false for yuanjun groups.
    /// </summary>
    public bool isCurrent;
    /// <summary>
    /// When true, DeserializeFujiang stores raw pcids in simpleFujiangs instead of CardModel
    /// arrays; RefreshSimpleCard expands them and clears this flag.
    /// </summary>
    public bool isSimple;

    //准备数据 武将
    public CardModel[] cm = new CardModel[5];
    /// <summary>
    /// pos[i] belongs to cm[i]; CreateOtherGroup leaves Vector2.zero for empty slots and
    /// CreateYuanjunGroup sets (2, 0) for every parsed slot.
    /// </summary>
    public Vector2[] pos = new Vector2[5];

    //准备数据 副将
    public Dictionary<CardModel, CardModel[]> dicGroupFujiang = new Dictionary<CardModel, CardModel[]>();
    /// <summary>
    /// 自动刷新
    /// </summary>
    public Dictionary<CardModel, CardModel> dicFujiangs = new Dictionary<CardModel, CardModel>();

    //准备数据 装备
    public Dictionary<CardModel, EquipModel[]> dicGroupEquip = new Dictionary<CardModel, EquipModel[]>();
    /// <summary>
    /// 自动刷新
    /// </summary>
    public Dictionary<EquipModel, CardModel> dicEquips = new Dictionary<EquipModel, CardModel>();

    //准备数据 锦囊
    public int[] jinnangs = new int[5];

    /// <summary>
    /// Base pcid to its three fujiang pcids, filled only in simple mode. DeserializeFujiang does
    /// not clear it; the first entry for a base pcid is kept and later ones are logged.
    /// </summary>
    public Dictionary<int, int[]> simpleFujiangs = new Dictionary<int, int[]>();

    public CardGroupModel()
    { }

    /// <summary>
    /// Swaps every slot reference for the object with the same pcId in dicCardsPool, so later
    /// lookups see the pool's current objects. A slot is cleared when it is empty, missing from the
    /// pool, or listed in ShiLiCardSystem.dicYuanjunToMe and expired. The fujiang map is then
    /// rebuilt with pool objects and re-indexed, and after that the equipment keys are swapped and
    /// re-indexed. Each Refresh call must follow its swap so the reverse maps point at the new
    /// objects.
    /// </summary>
    public void RefreshAllCardModel(Dictionary<int, CardModel> dicCardsPool)
    {
        ShiLiCardSystem sys = ShiLiCardSystem.inst;
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null && dicCardsPool.ContainsKey(cm[i].pcId))
            {
                if (sys.dicYuanjunToMe.ContainsKey(cm[i].pcId))
                {
                    // An expired yuanjun card is dropped even though the pool still holds it.
                    if (sys.isYuanjunToMeExpired(cm[i].pcId))
                    {
                        cm[i] = null;
                    }
                    else
                    {
                        cm[i] = dicCardsPool[cm[i].pcId];
                    }
                }
                else
                {
                    cm[i] = dicCardsPool[cm[i].pcId];
                }
            }
            else
            {
                cm[i] = null;
            }
        }

        // A new dictionary is built because the keys change, and a Dictionary throws if it is
        // modified while being enumerated.
        Dictionary<CardModel, CardModel[]> newDic = new Dictionary<CardModel, CardModel[]>();
        foreach (var item in dicGroupFujiang)
        {
            CardModel zhu = item.Key;
            CardModel[] fus = item.Value;
            // Entries whose base card is absent from the pool or whose array is null are dropped.
            // Entries are not checked against the slots, so a base card no longer in cm keeps its
            // fujiang while it is still pooled.
            if (zhu != null && dicCardsPool.ContainsKey(zhu.pcId) && fus != null)
            {
                CardModel new_zhu = dicCardsPool[zhu.pcId];
                // Fujiang pcIds missing from the pool stay null in the new three-entry array.
                newDic[new_zhu] = new CardModel[3];
                for (int i = 0; i < fus.Length; i++)
                {
                    if (fus[i] != null && dicCardsPool.ContainsKey(fus[i].pcId))
                    {
                        CardModel new_fu = dicCardsPool[fus[i].pcId];
                        newDic[new_zhu][i] = new_fu;
                    }
                }
            }
        }
        dicGroupFujiang = newDic;

        //自动刷新副将列表
        RefreshFujiangs();

        // Equipment keys also change identity to the pool instances.
        Dictionary<CardModel, EquipModel[]> newEquipDic = new Dictionary<CardModel, EquipModel[]>();
        foreach (var item in dicGroupEquip)
        {
            CardModel zhu = item.Key;
            // The equipment array object is kept as it is; only its key changes to the pool
            // object.
            if (zhu != null && dicCardsPool.ContainsKey(zhu.pcId) && item.Value != null)
            {
                newEquipDic[dicCardsPool[zhu.pcId]] = item.Value;
            }
        }
        dicGroupEquip = newEquipDic;

        //自动刷新装备列表
        RefreshEquips();
    }

    /// <summary>
    /// Builds the player's own group from dicGroup["cards"], a flat list read in order: current
    /// flag, fujiang string, jinnang string, five (pcid, x, y) triples, name, an image value and an
    /// optional equipment string. For example, slot 2's triple sits at entries 9, 10 and 11. Slots
    /// are filled from CardSystem's own cards before the Deserialize calls, because those calls
    /// resolve base pcids against the slots.
    /// </summary>
    public static CardGroupModel CreatSelfCardGroup(int num, Dictionary<string, object> dicGroup)
    {
        CardGroupModel group1 = new CardGroupModel();
        List<object> data = dicGroup["cards"] as List<object>;
        int index = 0;
        group1.role = RoleData.Own();
        group1.num = num;
        group1.isCurrent = int.Parse(data[index++].ToString()) == 1 ? true : false;
        string sFujiang = data[index++].ToString();
        string sJinnang = data[index++].ToString();
        for (int i = 0; i < 5; i++)
        {
            int pcid = int.Parse(data[index++].ToString());
            int x = int.Parse(data[index++].ToString());
            int y = int.Parse(data[index++].ToString());

            group1.cm[i] = CardSystem.GetInstance().GetOwnCardByPCId(pcid);
            group1.pos[i] = new Vector2(x, y);
        }
        group1.name = data[index++].ToString();
        string sImage = data[index++].ToString();
        // A 20-entry list has no equipment field, so the empty string leaves dicGroupEquip empty.
        string sEquip = data.Count > index ? data[index++].ToString() : string.Empty;
        Debug.LogError(sEquip + " 装备信息");
        Dictionary<int, CardModel> dicOwnCard = CardSystem.GetInstance().DicOwnCards;
        // Fujiang are looked up among all owned cards, while base cards must already be in the
        // slots.
        group1.DeserializeFujiang(sFujiang, false, dicOwnCard);
        group1.DeserializeJinnang(sJinnang);
        group1.DeserializeEquipMent(sEquip, false, EquipSystem.GetInstance().DicOwnEquips);

        return group1;
    }
    /// <summary>
    /// Creates a current, non-simple group with empty slots and registers it as
    /// role.otherPlayerGroup; role must not be null.
    /// </summary>
    public static CardGroupModel CreateEmptyGroup(int num, RoleData role, string groupName = "")
    {
        CardGroupModel cgModel = new CardGroupModel();
        cgModel.role = role;
        role.otherPlayerGroup = cgModel;
        cgModel.num = num;
        cgModel.name = groupName;
        cgModel.isCurrent = true;
        cgModel.isSimple = false;
        return cgModel;
    }

    /// <summary>
    /// Wraps the single role in a PlayerID-keyed dictionary and defers to the pool overload; gsid 0
    /// means the own player's gsid.
    /// </summary>
    public static CardGroupModel CreateOtherGroup(GroupModelType modelType, string netString, bool isSimple,
        Dictionary<int, CardModel> dicCardsPool, RoleData role, Dictionary<int, EquipModel> dicEquipsPool,
        string groupName = "", int gsid = 0)
    {
        if (gsid == 0)
        {
            gsid = RoleData.Own().gsid;
        }

        Dictionary<int, RoleData> oneRoleDic = new Dictionary<int, RoleData>();
        oneRoleDic[role.PlayerID] = role;
        return CreateOtherGroup(modelType, netString, isSimple, dicCardsPool, oneRoleDic, dicEquipsPool, groupName, gsid);
    }

    /// <summary>
    /// Rekeys the role pool by gsid and PlayerID joined with '-'. For example, gsid 3 and player
    /// 1001 give 3-1001, the same form the string overload builds from the network player id.
    /// </summary>
    public static CardGroupModel CreateOtherGroup(GroupModelType modelType, string netString, bool isSimple,
        Dictionary<int, CardModel> dicCardsPool, Dictionary<int, RoleData> rolePool, Dictionary<int, EquipModel> dicEquipsPool,
        string groupName = "", int gsid = 0)
    {
        if (gsid == 0)
        {
            gsid = RoleData.Own().gsid;
        }

        Dictionary<string, RoleData> dicRole = new Dictionary<string, RoleData>();
        foreach (var item in rolePool)
        {
            RoleData role0 = item.Value;
            string sUniqueId = gsid + "-" + role0.PlayerID;
            dicRole[sUniqueId] = role0;
        }

        return CreateOtherGroup(modelType, netString, isSimple,
            dicCardsPool, dicRole, dicEquipsPool, groupName, gsid);
    }
    /// <summary>
    /// Parses another player's group from ';' fields: player id, fujiang string, jinnang string,
    /// fifteen comma values, a further field, then an optional num and an optional equipment
    /// string. The fifteen values are grouped by kind (five pcids, then five xs, then five ys),
    /// unlike the per-slot triples of CreatSelfCardGroup. Fewer than five leading fields throws
    /// IndexOutOfRangeException. Equipment is always parsed in non-simple mode, while fujiang
    /// follow isSimple.
    /// </summary>
    public static CardGroupModel CreateOtherGroup(GroupModelType modelType, string netString, bool isSimple,
        Dictionary<int, CardModel> dicCardsPool, Dictionary<string, RoleData> rolePool, Dictionary<int, EquipModel> dicEquipsPool,
        string groupName = "", int gsid = 0)
    {
        if (gsid == 0)
        {
            gsid = RoleData.Own().gsid;
        }

        string[] receives = netString.Split(';');
        int index = 0;
        int playerId = int.Parse(receives[index++]);
        // Built the same way as the pool keys, so the lookup below only matches roles rekeyed with
        // this gsid.
        string playerUniqueId = gsid + "-" + playerId;

        string sFujiang = receives[index++];

        string sJinnang = receives[index++];

        string sOthersComs = receives[index++];
        int[] pcids = new int[5];
        int[] xs = new int[5];
        int[] ys = new int[5];
        string[] poses = sOthersComs.Split(',');
        // With any other count the arrays stay all zero, so every slot below becomes empty.
        if (poses.Length == 15)
        {
            int i0 = 0;
            for (int i = 0; i < 5; i++)
            {
                pcids[i] = int.Parse(poses[i0++]);
            }
            for (int i = 0; i < 5; i++)
            {
                xs[i] = int.Parse(poses[i0++]);
            }
            for (int i = 0; i < 5; i++)
            {
                ys[i] = int.Parse(poses[i0++]);
            }
        }
        else
        {

            Debug.LogError("sOthersComs个数错误!");
        }

        //操作
        string sCurIndex = receives[index++];

        //如果有 装备数 就继续
        int n_num = receives.Length > index ? int.Parse(receives[index++]) : 0;
        string sEquip = receives.Length > index ? receives[index++] : string.Empty;
        Debug.Log(sEquip + " 装备信息");

        CardGroupModel group1 = new CardGroupModel();

        //从玩家池得到相应玩家数据
        RoleData roleData = null;
        // An unknown player is logged, and the group is still returned with a null role.
        if (rolePool.ContainsKey(playerUniqueId))
        {
            roleData = rolePool[playerUniqueId];
            roleData.otherPlayerGroup = group1;
        }
        else
        {
            Debug.LogError("err! 没有此玩家id:" + playerUniqueId);
        }
        group1.role = roleData;
        group1.num = n_num;
        group1.name = groupName;
        group1.isCurrent = true;
        group1.isSimple = isSimple;

        for (int i = 0; i < 5; i++)
        {
            int pcid = pcids[i];
            int x = xs[i];
            int y = ys[i];
            //通过owncardspool
            CardModel ownCM = null;
            // pcid 0 marks an empty slot. An unknown pcid is logged and also leaves the slot
            // empty, and empty slots get Vector2.zero instead of the parsed position.
            if (pcid == 0)
            {
                ownCM = null;
            }
            else if (dicCardsPool.ContainsKey(pcid))
            {
                ownCM = dicCardsPool[pcid];
            }
            else
            {
                Debug.LogError("没有此PCID：" + pcid);
            }

            Vector2 pos = Vector2.zero;
            if (ownCM != null)
            {
                pos = new Vector2(x, y);
            }
            group1.cm[i] = ownCM;
            group1.pos[i] = pos;
        }

        // Runs after the slot loop because base pcids are resolved from cm.
        group1.DeserializeFujiang(sFujiang, isSimple, dicCardsPool);
        group1.DeserializeJinnang(sJinnang);
        //装备
        group1.DeserializeEquipMent(sEquip, false, dicEquipsPool);

        return group1;
    }

    //创建援军group
    //iOneLine:5
    public static CardGroupModel CreateYuanjunGroup(int num, string netStringYuanjun,
         Dictionary<int, CardModel> dicCardsPool, RoleData role, Dictionary<int, EquipModel> dicEquipsPool)
    {
        // Builds a non-current group from a yuanjun string of the form cards@equipment, where the
        // '@' part is optional. The card part holds five values per slot: base pcid, three fujiang
        // pcids and a jinnang value. For 11,12,0,0,7,21,0,0,0,3, slot 0 gets base 11 with fujiang
        // 12 and jinnang 7, and slot 1 gets base 21 with jinnang 3. The string must hold at most
        // five groups. An empty string gives an empty group.
        CardGroupModel group1 = new CardGroupModel();
        group1.role = role;
        group1.num = num;
        group1.name = string.Empty;
        group1.isCurrent = false;
        group1.isSimple = false;

        if (!string.IsNullOrEmpty(netStringYuanjun))
        {
            string sYuanjunOnly = string.Empty;
            string sYuanjunEquip = string.Empty;
            int maxEquipNum = DataDef.kMaxEquipCount;
            if (netStringYuanjun.Contains("@"))
            {
                string[] array = netStringYuanjun.Split('@');
                sYuanjunOnly = array[0];
                sYuanjunEquip = array[1];
                // Each '*' chunk is a card pcid followed by equipment ids. The inner for loop
                // consumes every remaining value, so one chunk yields one card. For example,
                // 11,501,502 puts equipment 501 and 502 at indexes 0 and 1 of card 11's array.
                // Cards here come straight from dicCardsPool rather than the slots, and an unknown
                // equipment id leaves a null gap at its index.
                string[] equips = sYuanjunEquip.Split('*');
                for (int i = 0; i < equips.Length; i++)
                {
                    string equip = equips[i];
                    if (string.IsNullOrEmpty(equip))
                        continue;
                    Debug.LogError(equip + "援军装备详情");
                    string[] equipData = equip.Split(',');
                    int j = 0;
                    while (j < equipData.Length)
                    {
                        int cardId = int.Parse(equipData[j++]);
                        List<int> peIds = new List<int>();
                        for (int k = 1; k < equipData.Length; k++)
                        {
                            if (j < equipData.Length)
                            {
                                peIds.Add(int.Parse(equipData[j++]));
                            }
                        }
                        //似乎不会为空
                        if (dicCardsPool.ContainsKey(cardId))
                        {
                            CardModel cardModel = dicCardsPool[cardId];
                            if (cardModel != null)
                            {
                                // A card listed in two chunks gets its array replaced by the later
                                // one.
                                group1.dicGroupEquip[cardModel] = new EquipModel[maxEquipNum];
                                if (dicEquipsPool != null)
                                    for (int n = 0; n < peIds.Count; n++)
                                    {
                                        int peId = peIds[n];
                                        if (dicEquipsPool.ContainsKey(peId))
                                        {
                                            group1.dicGroupEquip[cardModel][n] = dicEquipsPool[peId];
                                        }
                                    }
                            }
                            else
                            {
                                Debug.LogError("err, 没有这个上阵武将！");
                            }
                        }
                    }
                }
            }
            else
            {
                Debug.LogError("加入装备后 没重新改动援军之前 援军没有装备信息正常， 否者不正常");
                sYuanjunOnly = netStringYuanjun;
            }
            // An empty card part splits into one empty value, so a string starting with '@' fails
            // the multiple-of-five check and returns null, as does any other bad count.
            string[] yuanjuns = sYuanjunOnly.Split(',');
            int iOneLine = 5;
            if (yuanjuns.Length % iOneLine == 0)
            {
                //不为空 执行
                int i = 0;
                while (i < yuanjuns.Length)
                {
                    // Computed before i advances, so values 0-4 map to slot 0 and 5-9 to slot 1.
                    int index = i / iOneLine;
                    int iZhuPcId = int.Parse(yuanjuns[i++]);
                    int iFuPcId1 = int.Parse(yuanjuns[i++]);
                    int iFuPcId2 = int.Parse(yuanjuns[i++]);
                    int iFuPcId3 = int.Parse(yuanjuns[i++]);
                    int jinnangValue = int.Parse(yuanjuns[i++]);
                    //似乎不会为空
                    if (dicCardsPool.ContainsKey(iZhuPcId))
                    {
                        CardModel cardModel = dicCardsPool[iZhuPcId];
                        if (cardModel != null)
                        {
                            group1.cm[index] = cardModel;
                            group1.dicGroupFujiang[cardModel] = new CardModel[3];
                            if (dicCardsPool.ContainsKey(iFuPcId1))
                            {
                                group1.dicGroupFujiang[cardModel][0] = dicCardsPool[iFuPcId1];
                            }
                            if (dicCardsPool.ContainsKey(iFuPcId2))
                            {
                                group1.dicGroupFujiang[cardModel][1] = dicCardsPool[iFuPcId2];
                            }
                            if (dicCardsPool.ContainsKey(iFuPcId3))
                            {
                                group1.dicGroupFujiang[cardModel][2] = dicCardsPool[iFuPcId3];
                            }
                        }
                    }
                    // Jinnang and position are set even when the base pcid is missing from the
                    // pool, which leaves a null slot that still has a jinnang value.
                    group1.jinnangs[index] = jinnangValue;
                    group1.pos[index] = new Vector2(2f, 0f);
                }
            }
            else
            {
                Debug.LogError("err! 数据错误！ sYuanjuns:" + sYuanjunOnly + " ," + yuanjuns.Length);
                return null;
            }
        }

        //自动刷新副将列表
        group1.RefreshFujiangs();
        // Both forward maps above were filled directly, so both reverse indexes are rebuilt here;
        // for an empty input they come out empty.
        group1.RefreshEquips();

        return group1;
    }

    /// <summary>
    /// Rebuilds the fujiang map from groups of four pcids: base, then three fujiang. The base is
    /// resolved from the slots, so cm must be filled first. In normal mode fujiang come from
    /// dicCards, an unknown id stays null, and a null dicCards leaves all three null. For
    /// 11,12,13,0, base 11 gets card 12, card 13 and null when 0 is not in dicCards. A count not
    /// divisible by four parses nothing. Simple mode records raw pcids in simpleFujiangs instead,
    /// so RefreshFujiangs then finds an empty map.
    /// </summary>
    private void DeserializeFujiang(string sParamFujiang, bool isSimple, Dictionary<int, CardModel> dicCards)
    {
        dicGroupFujiang.Clear();
        if (!string.IsNullOrEmpty(sParamFujiang))
        {
            string[] array = sParamFujiang.Split(',');
            if (array.Length % 4 == 0)
            {
                for (int i = 0; i < array.Length; i += 4)
                {
                    // 1玩家武将, f1副将1, f2副将2,, f3副将3
                    int pcid1 = int.Parse(array[i]);
                    int pcid2 = int.Parse(array[i + 1]);
                    int pcid3 = int.Parse(array[i + 2]);
                    int pcid4 = int.Parse(array[i + 3]);
                    //武将
                    CardModel cm = GetCardByPcid(pcid1);
                    if (cm != null)
                    {
                        if (!isSimple)
                        {
                            dicGroupFujiang[cm] = new CardModel[3];
                            if (dicCards != null)
                            {
                                //得到 武将副将
                                if (dicCards.ContainsKey(pcid2))
                                {
                                    dicGroupFujiang[cm][0] = dicCards[pcid2];
                                }
                                if (dicCards.ContainsKey(pcid3))
                                {
                                    dicGroupFujiang[cm][1] = dicCards[pcid3];
                                }
                                if (dicCards.ContainsKey(pcid4))
                                {
                                    dicGroupFujiang[cm][2] = dicCards[pcid4];
                                }
                            }
                        }
                        else
                        {
                            // Only the first group for a base pcid is kept, and because
                            // simpleFujiangs is not cleared, a repeated call logs every base pcid
                            // seen before.
                            if (!simpleFujiangs.ContainsKey(pcid1))
                            {
                                simpleFujiangs[pcid1] = new int[] { pcid2, pcid3, pcid4 };
                            }
                            else
                            {
                                Debug.LogError("ERR! 已设置此simpleFujiangs!");
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("err, 没有这个上阵武将！");
                    }
                }
            }
            else
            {
                Debug.LogError("副将个数错误！" + array.Length);
            }
        }

        RefreshFujiangs();
    }

    //初始化：{0,0,0,0,0}
    public void DeserializeJinnang(string sParamJinnang)
    {
        // Reads slot,id pairs into jinnangs after zeroing it, so 0,7,3,9 gives 7,0,0,9,0. An odd
        // count is logged and leaves every entry zero; a slot outside 0-4 throws
        // IndexOutOfRangeException.
        for (int i = 0; i < jinnangs.Length; i++)
        {
            jinnangs[i] = 0;
        }
        if (!string.IsNullOrEmpty(sParamJinnang))
        {
            string[] array = sParamJinnang.Split(',');
            if (array.Length % 2 == 0)
            {
                for (int i = 0; i < array.Length; i += 2)
                {
                    int pos = int.Parse(array[i]);
                    int jinnangId = int.Parse(array[i + 1]);

                    jinnangs[pos] = jinnangId;
                }
            }
            else
            {
                Debug.LogError("锦囊个数错误！" + array.Length);
            }
        }

    }

    //0,1,2,3,4*0,1,2,3,4*0,1,2,3,4*0,1,2,3,4*0,1,2,3,4
    public void DeserializeEquipMent(string sParamEquip, bool isSimple, Dictionary<int, EquipModel> dicEquips)
    {
        // Refills dicGroupEquip from '*' chunks. In each chunk the first value is a base pcid
        // resolved from the slots, and the remaining values are equipment ids placed by position
        // into an array of DataDef.kMaxEquipCount entries. The inner for loop takes all remaining
        // values, so the while loop runs once per chunk. Empty chunks, such as after a trailing
        // '*', are skipped. In simple mode no array is stored, so the map ends up empty.
        dicGroupEquip.Clear();

        int maxEquipNum = DataDef.kMaxEquipCount;

        if (!string.IsNullOrEmpty(sParamEquip))
        {
            string[] equips = sParamEquip.Split('*');
            for (int i = 0; i < equips.Length; i++)
            {
                string equip = equips[i];
                if (string.IsNullOrEmpty(equip))
                    continue;
                string[] equipData = equip.Split(',');
                int j = 0;
                while (j < equipData.Length)
                {
                    int cardId = int.Parse(equipData[j++]);
                    List<int> peIds = new List<int>();
                    for (int k = 1; k < equipData.Length; k++)
                    {
                        if (j < equipData.Length)
                        {
                            peIds.Add(int.Parse(equipData[j++]));
                        }
                    }
                    //武将
                    CardModel cm = GetCardByPcid(cardId);
                    if (cm != null)
                    {
                        if (!isSimple)
                        {
                            // A base card repeated in a later chunk has its earlier array
                            // replaced.
                            dicGroupEquip[cm] = new EquipModel[maxEquipNum];
                            if (dicEquips != null)
                                for (int n = 0; n < peIds.Count; n++)
                                {
                                    int peId = peIds[n];
                                    if (dicEquips.ContainsKey(peId))
                                    {
                                        dicGroupEquip[cm][n] = dicEquips[peId];
                                    }
                                }
                        }
                    }
                    else
                    {
                        Debug.LogError("err, 没有这个上阵武将！");
                    }
                }
            }
        }

        RefreshEquips();
    }

    /// <summary>
    /// Turns a simple group into a full one using dicCards. Each slot card is refreshed from the
    /// matching data, or the slot is cleared when GetData returns null. Fujiang arrays are then
    /// rebuilt from simpleFujiangs, where a pcid of 0 means no fujiang. Base cards are found
    /// through the slots, so a base card cleared above loses its fujiang. Equipment is left as it
    /// is.
    /// </summary>
    public void RefreshSimpleCard(Dictionary<int, CardModel> dicCards)
    {
        if (!isSimple)
        {
            Debug.LogError("err! 此卡组不是简化的卡组");
        }
        // Cleared even when the group was not simple; in that case the mismatch is only logged and
        // the method carries on.
        isSimple = false;

        //刷新CardModel
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null)
            {
                CardModel tempCm = OtherPlayerHelper.GetData(dicCards, cm[i].pcId);
                if (tempCm != null)
                {
                    // The slot keeps its own object, which is updated from the fetched data rather
                    // than replaced.
                    cm[i].InitWithCard(tempCm);
                }
                else
                {
                    cm[i] = null;
                }
            }
        }

        //刷新副将
        dicGroupFujiang.Clear();
        //generate each simple fujiang
        foreach (var item in simpleFujiangs)
        {
            int zhuPcid = item.Key;
            int[] fuPcids = item.Value;
            CardModel zhu = GetGroupCardByPcId(zhuPcid);
            if (zhu != null)
            {
                CardModel fujiang0 = null;
                CardModel fujiang1 = null;
                CardModel fujiang2 = null;
                if (fuPcids[0] != 0)
                {
                    fujiang0 = OtherPlayerHelper.GetData(dicCards, fuPcids[0]);
                }
                if (fuPcids[1] != 0)
                {
                    fujiang1 = OtherPlayerHelper.GetData(dicCards, fuPcids[1]);
                }
                if (fuPcids[2] != 0)
                {
                    fujiang2 = OtherPlayerHelper.GetData(dicCards, fuPcids[2]);
                }
                dicGroupFujiang[zhu] = new CardModel[] { fujiang0, fujiang1, fujiang2 };
            }
        }
        Debug.LogError("ERR:如果是简单卡牌 也要返回装备详情并解析才行！！！！！！！！");
    }

    //cards modefy: 返回Id都是玩家池中Id
    public void ModefiedFujiang(CardModel cm, CardModel[] fujiangs)
    {
        // Replaces the array only for a base card that already has an entry, so a base card must
        // first get one from a Deserialize or factory call; other cards are ignored. The array is
        // stored as the same object that was passed in.
        if (dicGroupFujiang.ContainsKey(cm))
        {
            dicGroupFujiang[cm] = fujiangs;

            //自动刷新副将列表
            RefreshFujiangs();
        }
    }

    public void ModefiedEquip(CardModel cm, EquipModel[] equips)
    {
        // Same rule for equipment: unknown base cards are ignored, and the passed array object is
        // stored before the index is rebuilt.
        if (dicGroupEquip.ContainsKey(cm))
        {
            dicGroupEquip[cm] = equips;
            //自动刷新装备列表
            RefreshEquips();
        }
    }

    /// <summary>
    /// Returns the stored array object, so writing into it changes the group but not dicEquips
    /// until RefreshEquips runs. Returns null when pcid is on no slot or has no entry.
    /// </summary>
    public EquipModel[] GetEquips(int pcid)
    {
        CardModel cmBase = GetCardByPcid(pcid);
        if (cmBase == null)
        {
            return null;
        }
        if (dicGroupEquip.ContainsKey(cmBase))
        {
            return dicGroupEquip[cmBase];
        }
        return null;
    }
    /// <summary>
    /// Looks up the base card carrying this equipment in dicEquips, so the answer reflects the last
    /// RefreshEquips.
    /// </summary>
    public CardModel EquipForOtherCard(EquipModel equip)
    {
        if (dicEquips.ContainsKey(equip))
        {
            return dicEquips[equip];
        }
        return null;
    }

    /// <summary>
    /// 刷新副将列表 自己的和其他人的
    /// </summary>
    public void RefreshFujiangs()
    {
        // Rebuilds dicFujiangs as fujiang to base card; if one fujiang object sits under two base
        // cards, the one enumerated last wins.
        dicFujiangs.Clear();
        foreach (var item in dicGroupFujiang)
        {
            CardModel cmBase = item.Key;
            CardModel[] fus = item.Value;
            for (int i = 0; i < fus.Length; i++)
            {
                if (fus[i] != null)
                {
                    dicFujiangs[fus[i]] = cmBase;
                }
            }
        }

    }

    public void RefreshEquips()
    {
        // Rebuilds dicEquips the same way, as equipment to base card, with the last enumerated
        // base card winning for duplicates.
        dicEquips.Clear();
        foreach (var item in dicGroupEquip)
        {
            CardModel cmBase = item.Key;
            EquipModel[] equips = item.Value;
            for (int i = 0; i < equips.Length; i++)
            {
                if (equips[i] != null)
                {
                    dicEquips[equips[i]] = cmBase;
                }
            }
        }
    }

    /// <summary>
    /// Returns the non-zero jinnang ids in slot order; repeated ids are kept.
    /// </summary>
    public List<int> GetAllJinnangIds()
    {
        List<int> results = new List<int>();
        for (int i = 0; i < jinnangs.Length; i++)
        {
            if (jinnangs[i] != 0)
            {
                results.Add(jinnangs[i]);
            }
        }
        return results;
    }

    //上阵武将的战力
    public int CalculateSumFight()
    {
        // Each slot card computes its own value with this group passed in; an empty group sums to
        // 0.
        int sum = 0;
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null)
            {
                sum += cm[i].CalculateFightWithGroup(this);
            }
        }
        return sum;
    }

    //现在在cgModel中的cardModel数量
    public List<CardModel> GetCardModelList(bool isContainsNullCM = true)
    {
        // With the default, the list always has five entries whose indexes match the slots; with
        // false it matches GetCardModelListWithoutNull.
        List<CardModel> results = new List<CardModel>();
        for (int i = 0; i < cm.Length; i++)
        {
            if (isContainsNullCM)
            {
                results.Add(cm[i]);
            }
            else
            {
                if (cm[i] != null)
                {
                    results.Add(cm[i]);
                }
            }
        }
        return results;
    }

    //现在在cgModel中的cardModel数量
    public List<CardModel> GetCardModelListWithoutNull()
    {
        List<CardModel> results = new List<CardModel>();
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null)
            {
                results.Add(cm[i]);
            }
        }
        return results;
    }

    //现在在cgModel中的cardModel list with fujiang
    public List<CardModel> GetCardModelListWithFujiang()
    {
        // Each slot card is followed by its non-null fujiang, so base 11 with 12, null, 13 gives
        // 11, 12, 13. Fujiang entries for base cards not on a slot are left out.
        List<CardModel> results = new List<CardModel>();
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null)
            {
                results.Add(cm[i]);
                if (dicGroupFujiang.ContainsKey(cm[i]))
                {
                    CardModel[] fujiangs = dicGroupFujiang[cm[i]];
                    for (int j = 0; j < fujiangs.Length; j++)
                    {
                        if (fujiangs[j] != null)
                        {
                            results.Add(fujiangs[j]);
                        }
                    }
                }
            }
        }
        return results;
    }

    /// <summary>
    /// Walks dicGroupEquip rather than the slots, so equipment of any keyed base card is included,
    /// in dictionary enumeration order.
    /// </summary>
    public List<EquipModel> GetEquipModelList()
    {
        List<EquipModel> results = new List<EquipModel>();
        //刷新装备
        foreach (var item in dicGroupEquip)
        {
            if (item.Key == null || item.Value == null)
            {
                continue;
            }
            EquipModel[] equipModels = item.Value;
            for (int i = 0; i < equipModels.Length; i++)
            {
                if (equipModels[i] != null)
                {
                    results.Add(equipModels[i]);
                }
            }
        }
        return results;
    }

    /// <summary>
    /// Matches by pcId, and fujiang are searched only under base cards currently on a slot; card
    /// must not be null.
    /// </summary>
    public bool IsCardInModelList(CardModel card, bool isContainsFuJiang = true)
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] == null)
            {
                continue;
            }
            if (cm[i].pcId == card.pcId)
            {
                return true;
            }
            if (isContainsFuJiang && cm[i] != null && dicGroupFujiang.ContainsKey(cm[i]))
            {
                CardModel[] cmss = dicGroupFujiang[cm[i]];
                for (int j = 0; j < cmss.Length; j++)
                {
                    if (cmss[j] == null)
                    {
                        continue;
                    }
                    if (cmss[j].pcId == card.pcId)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Matches by cardId, so a different copy of the same card counts; fujiang are always included.
    /// </summary>
    public bool IsCardInModelListWithFujiangByCardId(CardModel card)
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null && cm[i].cardId == card.cardId)
            {
                return true;
            }
            if (cm[i] != null && dicGroupFujiang.ContainsKey(cm[i]))
            {
                CardModel[] cmss = dicGroupFujiang[cm[i]];
                for (int j = 0; j < cmss.Length; j++)
                {
                    if (cmss[j] != null && cmss[j].cardId == card.cardId)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike IsCardInModelList, the fujiang search covers every entry of dicGroupFujiang,
    /// including base cards no longer on a slot.
    /// </summary>
    public bool ContainsCard(int pcid, bool includeFujiang = false)
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null && cm[i].pcId == pcid)
                return true;
        }

        if (includeFujiang)
        {
            foreach (var item in dicGroupFujiang)
            {
                CardModel[] cms = item.Value;
                for (int j = 0; j < cms.Length; j++)
                {
                    if (cms[j] != null && cms[j].pcId == pcid)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Scans the keys of dicEquips, so only equipment indexed by the last RefreshEquips is found.
    /// </summary>
    public bool ContainsEquip(int peId)
    {
        foreach (var item in dicEquips)
        {
            EquipModel em = item.Key;
            if (em != null && em.peid == peId)
                return true;
        }
        return false;
    }

    /// <summary>
    /// cardId counterpart of ContainsCard, with the same fujiang scope.
    /// </summary>
    public bool ContainsCardByCardID(int cardID, bool includeFujiang = false)
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null && cm[i].cardId == cardID)
                return true;
        }

        if (includeFujiang)
        {
            foreach (var item in dicGroupFujiang)
            {
                CardModel[] cms = item.Value;
                for (int j = 0; j < cms.Length; j++)
                {
                    if (cms[j] != null && cms[j].cardId == cardID)
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// pcid指定组中的武将
    /// </summary>
    /// <param name="pcid"></param>
    /// <returns></returns>
    public CardModel[] GetFujiangs(int pcid)
    {
        // Returns the stored array object, or null when pcid is on no slot or has no fujiang
        // entry.
        CardModel cmBase = GetCardByPcid(pcid);
        if (cmBase == null)
        {
            return null;
        }
        if (dicGroupFujiang.ContainsKey(cmBase))
        {
            return dicGroupFujiang[cmBase];
        }
        return null;
    }
    /// <summary>
    /// Compares by reference against the base card's stored array. zhujiang must not be null, and a
    /// null fujiang never matches.
    /// </summary>
    public bool isOwnFujiang(CardModel zhujiang, CardModel fujiang)
    {
        if (fujiang == null)
        {
            return false;
        }
        CardModel[] fusOwn = GetFujiangs(zhujiang.pcId);
        if (fusOwn == null)
        {
            return false;
        }
        for (int i = 0; i < fusOwn.Length; i++)
        {
            if (fujiang == fusOwn[i])
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Looks up the base card through dicFujiangs, so the answer reflects the last RefreshFujiangs.
    /// </summary>
    public CardModel fujiangForOtherCard(CardModel cm)
    {
        if (dicFujiangs.ContainsKey(cm))
        {
            return dicFujiangs[cm];
        }
        return null;
    }
    /// <summary>
    /// Returns the first key, in dictionary order, whose fujiang share selectedCm's cardId.
    /// </summary>
    public CardModel GetZhujiangForSameCard(CardModel selectedCm)
    {
        foreach (var item in dicGroupFujiang)
        {
            CardModel[] fujiangs = item.Value;
            foreach (CardModel cm in fujiangs)
            {
                if (cm != null && cm.cardId == selectedCm.cardId)
                {
                    return item.Key;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Compares slot cards by name, not by pcId or cardId.
    /// </summary>
    public bool GetGroupCardForSameCard(CardModel selectedCm)
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null && cm[i].name == selectedCm.name)
            {
                return true;
            }
        }
        return false;
    }
    public CardModel GetGroupCardByPcId(int pcid)
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null && cm[i].pcId == pcid)
            {
                return cm[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the slot by reference and casts its jinnang id to AiType; a card on no slot yields
    /// AiType.BaseAI.
    /// </summary>
    public AiType GetJinnang(CardModel cm)
    {
        for (int i = 0; i < 5; i++)
        {
            if (this.cm[i] == cm)
            {
                return (AiType)jinnangs[i];
            }
        }
        return AiType.BaseAI;
    }

    /// <summary>
    /// Finds the slot by reference and returns Vector2.zero when the card is absent, a value an
    /// empty or yuanjun slot may also hold.
    /// </summary>
    public Vector2 GetPosition(CardModel cm)
    {
        for (int i = 0; i < 5; i++)
        {
            if (this.cm[i] == cm)
            {
                return pos[i];
            }
        }
        return Vector2.zero;
    }
    /// <summary>
    /// Checks membership by pcId, so a different object with the same pcId counts.
    /// </summary>
    public bool IsExitedInThisGroup(CardModel cm)
    {
        if (cm == null)
        {
            return false;
        }
        return !(GetCardByPcid(cm.pcId) == null);
    }

    public bool HasAnyCard()
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first slot card with this pcId. The Deserialize methods use it to resolve base
    /// pcids, so it only sees cards already in cm.
    /// </summary>
    public CardModel GetCardByPcid(int pcid)
    {
        for (int i = 0; i < cm.Length; i++)
        {
            if (cm[i] != null && cm[i].pcId == pcid)
            {
                return cm[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 得到上阵武将 在当前阵容下 可能拥有的 队伍加成
    /// </summary>
    /// <returns></returns>
    public List<TeamBonusItemData> GetTeamAdditions(bool isIgnoreCardsCount = false)
    {

        //可能会用到副将  但队伍信息中 优先考虑主将
        CardModel[] cms = cm;

        // Tests each row of camp_addition.json against the slot cards only. data[3] picks the test
        // and data[4] holds its value: type 1 needs every card's camp to equal it, type 2 every
        // card's GetKindBig, type 3 every ';'-listed card id to be present, and type 4 every card
        // to be CardSex.Woman. Other types never fit. An empty slot fails the row unless
        // isIgnoreCardsCount is set, in which case the slot is skipped.
        List<TeamBonusItemData> results = new List<TeamBonusItemData>();

        Dictionary<string, object> dicList = DataService.GetData("camp_addition.json") as Dictionary<string, object>;
        foreach (var item in dicList)
        {
            // The row key becomes the condition type handed to TeamBonusItemData.
            int conditionType = int.Parse(item.Key);
            //data
            List<object> data = item.Value as List<object>;
            int iType = int.Parse(data[3].ToString());
            string sNums = data[4].ToString();
            // With isIgnoreCardsCount and all slots empty, types 1, 2 and 4 fit because no card
            // fails.
            bool isFit = true;
            if (iType == 1)
            {
                int camp = int.Parse(sNums);
                for (int i = 0; i < cms.Length; i++)
                {
                    if (cms[i] != null)
                    {
                        if ((int)cms[i].camp == camp)
                        {
                        }
                        else
                        {
                            isFit = false;
                            break;
                        }
                    }
                    else
                    {
                        if (!isIgnoreCardsCount)
                        {
                            isFit = false;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            else if (iType == 2)
            {
                int kind = int.Parse(sNums);
                for (int i = 0; i < cms.Length; i++)
                {
                    //武将不为空为前提
                    if (cms[i] != null)
                    {
                        if ((int)cms[i].GetKindBig() == kind)
                        {
                        }
                        else
                        {
                            isFit = false;
                            break;
                        }
                    }
                    else
                    {
                        if (!isIgnoreCardsCount)
                        {
                            isFit = false;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            else if (iType == 3)
            {
                string[] sIds = sNums.Split(';');
                List<int> cardIds = new List<int>();
                for (int i = 0; i < sIds.Length; i++)
                {
                    cardIds.Add(int.Parse(sIds[i]));
                }
                // Each slot card removes one matching id, and the row fits only when all ids are
                // used up. For example, ids 101;102 with slots 101, 102, 103, 104 and 105 fit,
                // since the other slots need not match.
                bool isEmpty = false;
                for (int i = 0; i < cms.Length; i++)
                {
                    if (cms[i] != null)
                    {
                        if (cardIds.Contains(cms[i].cardId))
                        {
                            cardIds.Remove(cms[i].cardId);
                        }
                    }
                    else
                    {
                        isEmpty = true;
                        if (!isIgnoreCardsCount)
                        {
                            isFit = false;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                if (cardIds.Count != 0)
                {
                    //此时有 cardId未匹配到上阵武将中
                    isFit = false;
                }
            }
            else if (iType == 4)
            {
                for (int i = 0; i < cms.Length; i++)
                {
                    //武将不为空为前提
                    if (cms[i] != null)
                    {
                        if (cms[i].sex == CardSex.Woman)
                        { }
                        else
                        {
                            isFit = false;
                            break;
                        }
                    }
                    else
                    {
                        if (!isIgnoreCardsCount)
                        {
                            isFit = false;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            else
            {
                isFit = false;
            }
            if (isFit)
            {
                //get ArmyName name_des
                string armyName = data[0].ToString();
                string nameDes = data[1].ToString();
                string icon = data[2].ToString();
                // Stats start at entry 5: hp, atk and def, then the army attributes through pslv
                // at entry 20 and the fight percentage at entry 21, so a fitting row needs at
                // least 22 entries.
                int index = 5;
                int attriHp = int.Parse(data[index++].ToString());
                int attriAtk = int.Parse(data[index++].ToString());
                int attriDef = int.Parse(data[index++].ToString());
                ArmyAttriModel armyAttri = new ArmyAttriModel();
                armyAttri.atk_speed = float.Parse(data[index++].ToString());
                armyAttri.atk_distance = float.Parse(data[index++].ToString());
                armyAttri.move_speed = float.Parse(data[index++].ToString());
                armyAttri.critical_rate = float.Parse(data[index++].ToString());
                // Not read from the row; always 0.
                armyAttri.critical_per = 0;
                armyAttri.tenacity = float.Parse(data[index++].ToString());
                armyAttri.hit_rate = float.Parse(data[index++].ToString());
                armyAttri.hide_rate = float.Parse(data[index++].ToString());

                armyAttri.armor = float.Parse(data[index++].ToString());
                armyAttri.skill_armor = float.Parse(data[index++].ToString());

                armyAttri.armor_chuantou = float.Parse(data[index++].ToString());
                armyAttri.skill_chuantou = float.Parse(data[index++].ToString());
                armyAttri.psid = int.Parse(data[index++].ToString());
                armyAttri.pslv = int.Parse(data[index++].ToString());
                float fightAddPer = float.Parse(data[index++].ToString());
                TeamBonusItemData tbid = new TeamBonusItemData(conditionType, armyName, icon, armyAttri, attriHp, attriAtk, attriDef, fightAddPer);
                results.Add(tbid);
            }
        }
        return results;
    }

}
