/*
 * Keeps the player's owned cards and card groups in memory, fills them from server replies, and
 * saves groups back to the server. Owned cards are split into two stores by one config card id: a
 * pcId-keyed dictionary for normal cards and a list for material cards; most lookups check the
 * dictionary first and then the list. Groups are rebuilt from the server, sorted by num, and one
 * of them is tracked as the current group. Modified* calls edit the current group and set a dirty
 * flag; JudgeAndCommitGroup then removes duplicates and saves it through SaveOwnCardList, whose
 * reply callback refreshes cards and calls the caller's callbacks. The fujiang ratio statics are
 * loaded from ConfigSystem on first use, and Reset clears them along with the singleton.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using BattleLogic;

/// <summary>
/// Card system. 
/// </summary>
public class CardSystem
{
    /// <summary>
    /// Singleton instance. GetInstance creates it on first use, and Reset sets it back to null so
    /// the next call builds a new one.
    /// </summary>
    private static CardSystem _cardSystem;
    /// <summary>
    /// Owned non-material cards keyed by pcId. Adding a card whose pcId is already present replaces
    /// the old entry.
    /// </summary>
    private static Dictionary<int, CardModel> _dicOwnCards;// 在线卡牌
    /// <summary>
    /// Cards whose cardId equals the material id. They are kept in a list, not keyed, so lookups by
    /// pcId scan it in order.
    /// </summary>
    private static List<CardModel> _materialCards;//暂时离线卡牌，编队中卡牌取剩余。
    /// <summary>
    /// Always rebuilt and then sorted by ascending num in ProccessUpdatedCardGroup.
    /// </summary>
    private static List<CardGroupModel> _ownCardLists;
    /// <summary>
    /// Several methods dereference this without a null check: the Modified* methods,
    /// RemoveOwnCardByPCId and StructureTempGroup. It must be set, normally by a group refresh,
    /// before they run.
    /// </summary>
    private static CardGroupModel _currentCardList;
    private static int _currentDragPCID;
    /// <summary>
    /// Dirty flag set by every Modified* method. JudgeAndCommitGroup saves only while it is true,
    /// and clears it only in the callback after a successful save.
    /// </summary>
    private bool _stateModifiedCardList;
    /// <summary>
    /// Read once in the constructor from param1 of the card_id_material entry in config.json. The
    /// methods below compare against a local of the same name parsed from ConfigSystem instead.
    /// </summary>
    public int card_id_material;
    
    /// <summary>
    /// Contents of card_juexing.json, keyed by cardId as a string. Each value is a list of
    /// four-element rows read by GetJueXingDataByCurrJueXingTime.
    /// </summary>
    private Dictionary<string, object> _dicJueXingInfos;

    /// <summary>
    /// Private constructor, reached only through GetInstance. int.Parse throws if param1 is not an
    /// integer, so construction fails on bad config.
    /// </summary>
    private CardSystem()
    { 
        _dicOwnCards = new Dictionary<int, CardModel>();
        _materialCards = new List<CardModel>();
        _ownCardLists = new List<CardGroupModel>();
        {
            Dictionary<string, object> configDict = DataService.GetData("config.json") as Dictionary<string, object>;
            Dictionary<string, object> value1 = configDict["card_id_material"] as Dictionary<string, object>;
            card_id_material = int.Parse(value1["param1"].ToString());
        }

        _dicJueXingInfos = DataService.GetData("card_juexing.json") as Dictionary<string, object>;
    }

    /// <summary>
    /// Guards the one-time load of the ratio fields in GetFujiangAttri. Reset sets it back to false
    /// so the values are read again.
    /// </summary>
    private static bool hasInit = false;
    //0攻加成系数
    private static float fj0Atk = 0;
    /// <summary>
    /// These ratios stay at zero until the first GetFujiangAttri call loads them from ConfigSystem.
    /// </summary>
    private static float fj0Hp = 0;
    private static float fj1 = 0;
    private static float fj2 = 0;
    private static float fj3_1 = 0;
    private static float fj3_2 = 0;
    /// <summary>
    /// The value -1 means not yet loaded. GetFujiangAttriDesc loads it when it is negative, and
    /// Reset restores -1.
    /// </summary>
    private static float fj_yuanfen = -1;
    /// <summary>
    /// Returns the live list itself, so callers that change it change this system's groups.
    /// </summary>
    public List<CardGroupModel> OwnCardLists
    {
        get { return _ownCardLists; }
    }

    /// <summary>
    /// Adds the card group.
    /// </summary>
    /// 
    public void AddCardGroup()
    {

    }


    /// <summary>
    /// Structs the temp and modified card list.兼容老版本用。
    /// </summary>
    public void StructTempAndModifiedCardList()
    {
        // Takes the slot layout from the group UI when it has started, or the current group
        // otherwise. It makes that the current group and marks it dirty so the next
        // JudgeAndCommitGroup saves it.
        CardGroupModel tempFightGroup = StructureTempGroup();//取临时战旗
        SetCurrentGroup(tempFightGroup);//赋值
        _stateModifiedCardList = true;
    }

    /// <summary>
    /// Replaces the current group without saving. The dirty flag makes JudgeAndCommitGroup send it
    /// later.
    /// </summary>
    public void ModifiedCardList(CardGroupModel group)
    {
        SetCurrentGroup(group);
        _stateModifiedCardList = true;
    }

    public void ModifiedFujiang(CardModel cm, CardModel[] fujiangs)
    {
        // Edits the current group in place. The change stays local until a commit sends it.
        _currentCardList.ModefiedFujiang(cm, fujiangs);
        _stateModifiedCardList = true;
    }

    public void ModifiedEquips(CardModel cm, EquipModel[] equips)
    { 
        // Same pattern as ModifiedFujiang, but for the equipment array of one card in the current
        // group.
        _currentCardList.ModefiedEquip(cm, equips);
        _stateModifiedCardList = true;
    }

    public void ModifiedJinnang(int indexGroup, int jinnangId)
    {
        // SaveOwnCardList serializes only jinnang indices 0 to 4, so a value stored at another
        // index is never sent.
        _currentCardList.jinnangs[indexGroup] = jinnangId;
        _stateModifiedCardList = true;
    }

    /// <summary>
    /// 通过卡片当前觉醒时间，获得对应表中的数据
    /// </summary>
    /// <param name="jueXingTime"></param>
    /// <returns></returns>
    public JueXingInfoData GetJueXingDataByCurrJueXingTime(int jueXingTime, int cardId)
    {
        // Returns null when the juexing table is absent or has no row list for this cardId. Each
        // row is read as [id, juexing times, level, award string], and the first four-element row
        // whose times column equals jueXingTime becomes the result. Rows of any other length are
        // logged and skipped. For example, with jueXingTime 2 and a row ["501","2","40",s], the
        // result has id 501, times 2, level 40 and the awards parsed from s. If no row matches,
        // the result is null.
        if (_dicJueXingInfos == null || !_dicJueXingInfos.ContainsKey(cardId.ToString()))
        {
            return null;
        }

        List<object> jueXingDataArr = _dicJueXingInfos[cardId.ToString()] as List<object>;
        for (int i = 0; i < jueXingDataArr.Count; ++i)
        {
            List<object> jueXingData = jueXingDataArr[i] as List<object>;
            if (jueXingData.Count == 4)
            {
                for (int j = 0; j < jueXingData.Count; ++j)
                {
                    int juexin_times = int.Parse(jueXingData[1].ToString());
                    if (juexin_times == jueXingTime)
                    {
                        int id = int.Parse(jueXingData[0].ToString());
                        int lv = int.Parse(jueXingData[2].ToString());

                        // The award string is only turned into a preview list here, with the flag
                        // set to false.
                        List<AwardData> awards = AwardSystem.PreviewAwardsByNetString(jueXingData[3].ToString(), false);

                        JueXingInfoData info = new JueXingInfoData(cardId, id, juexin_times, lv, awards);
                        return info;
                    }
                }
            }
            else
            {
                Debug.LogError("err : count 错误 : " + jueXingData.Count);
            }
        }
        return null;
    }

	public static CardSystem GetInstance()
	{
		// Lazy creation: the first call, and the first call after Reset, runs the constructor,
		// which reads both JSON files again.
		if (_cardSystem == null)
			_cardSystem = new CardSystem();
		return _cardSystem;
	}

    public static void Reset()
    {
        // Clears the related YuanfenData and CardModel state together with this system's lazily
        // loaded ratios. The static card and group stores are replaced when the next instance is
        // constructed.
        YuanfenData.Reset();
        CardModel.Reset();
        hasInit = false;
        fj_yuanfen = -1;
        _cardSystem = null;
    }

	/// <summary>
	/// Adds the own card. Add a new card to the player's own cards.
	/// New card is not in any cards list.
	/// 
	/// </summary>
	/// <param name="card">Card.</param>
	public void AddOwnCard(CardModel card)
	{
        // A null card is logged and ignored. Any accepted card is flagged as new and raises
        // _hasNewCard, which UnNewAllCard later clears.
        if (card == null)
        {
            Debug.LogError("err! card == null");
            return;
        }
        card.isNewCard = true;
        _hasNewCard = true;
        // This local hides the field of the same name. The id is parsed from ConfigSystem on every
        // call, and a non-numeric value throws.
        int card_id_material = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
        if (card.cardId != card_id_material)
        {
            _dicOwnCards[card.pcId] = card;//在线卡牌
        }
        else
        {
            _materialCards.Add(card);//离线卡牌
        }
	}

	/// <summary>
	/// Removes the own card by pCI.
	/// </summary>
	/// <param name="pcId">Pc I.</param>
	public void RemoveOwnCardByPCId(int pcId)
	{ 
        // First empties the first of the current group's slots 0 to 4 that holds this pcId, so the
        // group stops pointing at the removed card. This needs a non-null current group with at
        // least five slots.
        for (int i = 0; i < 5; ++i) 
        {
            CardModel cm = _currentCardList.cm[i];
            if(cm != null && cm.pcId == pcId)
            {
                _currentCardList.cm[i] = null;
                break;
            }
        }
		// The card must exist in one of the stores, because its cardId is read next to decide
		// which store to remove it from.
		CardModel card = GetOwnCardByPCId(pcId);
        int card_id_material = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
        if (card.cardId == card_id_material)
            _materialCards.Remove(card);//离线卡牌
        else _dicOwnCards.Remove(card.pcId);
	}

    public Dictionary<int, CardModel> DicOwnCards
    {
        get { return _dicOwnCards; }
    }

    //我的卡牌，用于显示
    public List<CardModel> GetOwnListCards()
    {
        // Returns a new list of the non-material cards only, in dictionary enumeration order.
        // Changing the list does not affect the store.
        List<CardModel> ownCardModels = new List<CardModel>();
        foreach (var kvp in _dicOwnCards)
        {
            ownCardModels.Add(kvp.Value);
        }
        return ownCardModels;
    }
    /// <summary>
    /// 离线卡牌
    /// </summary>
    public List<CardModel> MaterialCards {

        get { return _materialCards; }
    }

    public int CurrentDragPCID
    {
        get { return _currentDragPCID; }
        set { _currentDragPCID = value; }
    }

	/// <summary>
	/// Gets the own card by pCI.
	/// </summary>
	/// <returns>The own card by pCI.</returns>
	/// <param name="pcId">Pc I.</param>
	public CardModel GetOwnCardByPCId(int pcId)
	{
        // pcId 0 means an empty slot, the same value SaveOwnCardList writes for empty positions,
        // so it never matches a card.
        if (pcId == 0)
        {
            return null;
        }
        
		// The dictionary is checked first. Material cards are then scanned in order and the first
		// pcId match is returned.
		if(_dicOwnCards.ContainsKey(pcId))
        {
			return _dicOwnCards[pcId];
        }
        else{
            foreach(CardModel i in _materialCards)
            {
                if (i.pcId == pcId)
                {
                    return i;            
                }
            } 
        }

		return null;
	}
            
	/// <summary>
	/// Gets all cards.
	/// 获得所有卡牌
	/// </summary>
	/// <returns>The all cards.</returns>
	public List<CardModel> GetAllCards()
	{
		// Builds a new library CardModel at level argument 0 for every key in card.json below
		// 10000. For example, key "9999" is included and "10001" is skipped. A key that is not
		// numeric makes int.Parse throw.
		List<CardModel> cardList = new List<CardModel>();

        Dictionary<string, object> dictCard = DataService.GetData("card.json") as Dictionary<string, object>;
		foreach(string card_id in dictCard.Keys)
		{
            int _id = int.Parse(card_id);
            if (_id >= 10000)
                continue;
            CardModel cardModel = new CardModel().InitLibCard(_id, 0);
			cardList.Add (cardModel);
		}
        
		return cardList;
	}

    
    public CardModel GetLocalCardByID(int cardId)
    {
        // Always builds a new library model from card data. It does not look at owned cards.
        return new CardModel().InitLibCard(cardId, 0);
    }
    
	/// <summary>
	/// Gets the own cards expect current card list.
	/// </summary>
	/// <returns>The own cards expect current card list.</returns>
	public List<CardModel> GetOwnCardsExceptCurrentCardList(CardGroupModel tempGroupCards = null)
	{
		// Uses the current group when no group is given. Cards are matched by pcId against the
		// group's slot array only, so cards attached as fujiang or equipment still count as free.
		// Material cards are never returned.
		if(tempGroupCards == null)
			tempGroupCards = _currentCardList;
		List<CardModel> leftOwnCards = new List<CardModel>();
        foreach (var kvp in _dicOwnCards)
        {
            CardModel card = kvp.Value;
            if (!isCardExistInCardList(card, tempGroupCards))
            {
                leftOwnCards.Add(card);
            }
        }
		return leftOwnCards;
	}
        
	/// <summary>
	/// A null exceptList returns every non-material card. Otherwise owned cards whose pcId appears
	/// in the list are dropped, and null entries in the list are ignored.
	/// </summary>
	public List<CardModel> GetOwnCardsExceptList(List<CardModel> exceptList)
	{
        if (exceptList == null)
        {
            return GetOwnListCards();
        }
        else
        {
            List<CardModel> leftOwnCards = new List<CardModel>();
            foreach (var kvp in _dicOwnCards)
            {
                CardModel card = kvp.Value;

                bool contained = false;
                foreach (CardModel tempCM in exceptList)
                {
                    if (tempCM != null && tempCM.pcId == card.pcId)
                    {
                        contained = true;
                        break;
                    }
                }
                if (!contained)
                {
                    leftOwnCards.Add(card);
                }
            }
            return leftOwnCards;
        }
	}
    //通过卡牌ID获得CM的CardList
    public List<CardModel> GetOwnCardsExceptListByCardId(List<CardModel> exceptList)
    {
        // Like GetOwnCardsExceptList, but matching is by cardId. If exceptList holds one card with
        // cardId 12, every owned copy of cardId 12 is left out, whatever its pcId.
        if (exceptList == null)
        {
            return GetOwnListCards();
        }
        {
            List<CardModel> leftOwnCards = new List<CardModel>();
            foreach (var kvp in _dicOwnCards)
            {
                CardModel card = kvp.Value;

                bool contained = false;
                foreach (CardModel tempCM in exceptList)
                {
                    if (tempCM != null && tempCM.cardId == card.cardId)
                    {
                        contained = true;
                        break;
                    }
                }
                if (!contained)
                {
                    leftOwnCards.Add(card);
                }
            }
            return leftOwnCards;
        }
    }
	public delegate void OnUpdateCardSystemSuccess(); 

	/// <summary>
	/// Requests the full card list with an empty parameter set. The reply replaces both card
	/// stores, passes any equipment list on to EquipSystem, then asks for groups. fSuccess is
	/// passed to UpdateCardGroup, so it runs only after the group reply has been processed.
	/// </summary>
	public void UpdateCardSystem(OnUpdateCardSystemSuccess fSuccess)
	{
		Dictionary<string, object> para = new Dictionary<string, object>();
		DataHelper.GetInstance().SendDataAsync((ushort)3, (ushort)310, para, false, 
			delegate(ushort m, ushort s, Dictionary<string, object> rst)
			{
                // Both stores are cleared before parsing. A reply whose "0" entry is not a list
                // therefore leaves the player with no cards.
                _dicOwnCards.Clear();
                _materialCards.Clear();
                int card_id_material = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
                List<object> netCardIDs = rst["0"] as List<object>;
                if (netCardIDs != null)
                {
                    for (int i = 0; i < netCardIDs.Count; ++i)
                    {
                        // Every card from this reply is parsed with CardFaction.Red. It is then
                        // sorted into a store by the same material-id rule as AddOwnCard.
                        CardModel card = new CardModel().InitPlayerCardWithNetString(netCardIDs[i].ToString(), CardFaction.Red, false);
                        if (card.cardId != card_id_material)
                            _dicOwnCards[card.pcId] = card;//在线卡牌
                        else
                        {
                            _materialCards.Add(card);//离线卡牌
                        }
                    }
                }
                if (rst.ContainsKey("equipments"))
                {
                    List<object> equipsList = rst["equipments"] as List<object>;
                    EquipSystem.GetInstance().UpdateDicOwnEquipMents(equipsList);
                }
				// UpdateCardGroup only sends its request here. The ShiLiCardSystem refresh on the
				// next line runs before the group reply arrives.
				UpdateCardGroup(fSuccess);
                ShiLiCardSystem.inst.RefreshAllGroup();//更新势力阵容。
			}
		);
	}

	public void UpdateCardGroup(OnUpdateCardSystemSuccess fSuccess)
	{
		Dictionary<string, object> para = new Dictionary<string, object>();
		DataHelper.GetInstance().SendDataAsync((ushort)3, (ushort)312, para, false, 
			delegate(ushort m, ushort s, Dictionary<string, object> rst)
			{
                // Groups are rebuilt before fSuccess runs, so the callback sees the new group list
                // and current group.
                ProccessUpdatedCardGroup(rst);
                if (fSuccess != null)
                {
                    fSuccess();
                }
			}
			);
	}

    /// <summary>
    /// Ascending comparison on num. It returns 0 for equal nums, so their relative order is not
    /// fixed by List.Sort.
    /// </summary>
    private int sortByGroupNum(CardGroupModel a, CardGroupModel b)
    {
        if (a.num > b.num)
        {
            return 1;
        }
        else if (a.num < b.num)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    public void ProccessUpdatedCardGroup(Dictionary<string, object> netRst)
    {
        // Rebuilds every group from the reply. Only keys that parse as integers are used, and that
        // integer becomes the group num. For example, keys "2", "1" and "x" give groups 1 and 2,
        // and "x" is ignored.
        _ownCardLists.Clear();
        foreach (var key in netRst.Keys)
        {
            int num = 0;
            if (int.TryParse(key, out num))
            {
                Dictionary<string, object> dict = netRst[key] as Dictionary<string, object>;

                CardGroupModel cardGroup = CardGroupModel.CreatSelfCardGroup(num, dict);
                _ownCardLists.Add(cardGroup);
            }
        }

        //sort by groupNum from small -> big
        _ownCardLists.Sort(sortByGroupNum);
        // The current group becomes the first group flagged isCurrent after sorting. If none is
        // flagged it becomes null, and methods that dereference it will then fail.
        SetCurrentGroup(searchCurrentCardList());
    }

    public static float GetFujiangAttri(CardModel fujiang, FujiangCtrlItemEnum fujiangIndex)
    {
        // The six ratios are parsed once with the invariant culture, so "0.5" reads the same under
        // any locale. They stay cached until Reset.
        if (!hasInit)
        {
            hasInit = true;
            fj0Atk = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant0ratioForAtk"), CultureInfo.InvariantCulture);
            fj0Hp = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant0ratioForHp"), CultureInfo.InvariantCulture);
            fj1 = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1ratio"), CultureInfo.InvariantCulture);
            fj2 = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2ratio"), CultureInfo.InvariantCulture);
            fj3_1 = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3ratio1"), CultureInfo.InvariantCulture);
            fj3_2 = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3ratio2"), CultureInfo.InvariantCulture);
        }
        float value = 0;
        // The result depends on the slot. CardOne uses fightWithoutGroup*fj0Atk + atk*fj1, and
        // CardTwo uses the same form with fj0Hp, hp and fj2. CardThree gives a ratio: with rarity
        // 2, develop_level 10, rebirthTimes 0, fj3_2 0.01 and fj3_1 2 it is 3*10*1*0.01/2 = 0.15.
        // Any other slot, or a null card (which is logged), gives 0.
        if (fujiang != null)
        {
            if (fujiangIndex == FujiangCtrlItemEnum.CardOne)
            {
                value = fujiang.fightWithoutGroup * fj0Atk + fujiang.atk * fj1;
            }
            else if (fujiangIndex == FujiangCtrlItemEnum.CardTwo)
            {
                value = fujiang.fightWithoutGroup * fj0Hp + fujiang.hp * fj2;
            }
            else if (fujiangIndex == FujiangCtrlItemEnum.CardThree)
            {
                value = (fujiang.rarity + 1) * fujiang.develop_level * (fujiang.rebirthTimes + 1) * fj3_2 / fj3_1;
            }
        }
        else
        {
            Debug.LogError("err! fujiang == null !");
        }
        return value;
    }

    public static string GetFujiangAttriDesc(CardModel zhujiang, CardModel fujiang, FujiangCtrlItemEnum fujiangIndex)
    {
        // The CardThree value is shown as a percentage with one decimal, so 0.15 becomes "15.0".
        // Other slots round up, so 12.3 becomes "13". The text replaces "#" in the localized
        // template chosen by the slot's enum value.
        float floatNum = GetFujiangAttri(fujiang, fujiangIndex);
        string addAttri = (fujiangIndex == FujiangCtrlItemEnum.CardThree) ? (floatNum * 100).ToString("#0.0") : Mathf.CeilToInt(floatNum).ToString();
        string strDesc = Strings._(Strings.FujiangChangeAttri[(int)fujiangIndex], true).Replace("#", addAttri);

        // Both cards must be non-null here, because fujiang.cardId is read even though
        // GetFujiangAttri itself tolerates a null card.
        bool hasYuanFen = (!string.IsNullOrEmpty(zhujiang.yuanfenWithFujiangId(fujiang.cardId)));
        if (hasYuanFen)
        {
            // When the two cards have a yuanfen link, a colour-tagged bonus is appended: floatNum
            // times the lazily loaded fj_yuanfen. For example, 0.15 with fj_yuanfen 0.5 appends
            // "+7.5%" for CardThree. For other slots 12.3 gives ceil(6.15) = "+7".
            if (fj_yuanfen < 0)
            {
                fj_yuanfen = float.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3ratio3"), CultureInfo.InvariantCulture);
            }
            if (fujiangIndex == FujiangCtrlItemEnum.CardThree)
            {
                string yuanfenAdd = (floatNum * 100 * fj_yuanfen).ToString("#0.0");
                strDesc += " [3FAE3B]+" + yuanfenAdd + "%[-]";
            }
            else
            {
                int fujiangAdd = Mathf.CeilToInt(floatNum * fj_yuanfen);
                strDesc += " [3FAE3B]+" + fujiangAdd.ToString() + "[-]";
            }
        }
        return strDesc;
    }

    //新书系统
    private bool _hasNewCard = false;
    public bool HasNewCard
    {
        get { return _hasNewCard; }
    }

    /// <summary>
    /// Returns at once when nothing is flagged. Otherwise it clears isNewCard on the non-material
    /// cards only, so material cards keep their flag.
    /// </summary>
    public void UnNewAllCard()
    {
        if (_hasNewCard == false)
            return;
        _hasNewCard = false;

        foreach (var kvp in _dicOwnCards)
        {
            if (kvp.Value != null)
            {
                kvp.Value.isNewCard = false;
            }
        }
    }

    /// <summary>
    /// 获得在当前的战阵中的全部cardmodel
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetCardsInCurGroup(bool includeNull = false)
    {
        // Returns null rather than an empty list when there is no current group. With includeNull,
        // empty slots are kept so each list index equals its slot index.
        List<CardModel> list = new List<CardModel>();
        if (_currentCardList == null)
        {
            Debug.LogError("_currentCardList == null");
            return null;
        }
        for (int i = 0; i < _currentCardList.cm.Length; ++i)
        {
            var cm = _currentCardList.cm[i];
            if (cm != null || (cm == null && includeNull))
            {
                list.Add(cm);
            }
        }
        return list;
    }
    /// <summary>
    /// 获得所有战阵中的全部cardmodel
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetCardsInAllGroup()
    {
        // Concatenates every group's card list. A card placed in several groups appears once per
        // group.
        List<CardModel> list = new List<CardModel>();
        for (int i = 0; i < OwnCardLists.Count; ++i)
        {
            list.AddRange(OwnCardLists[i].GetCardModelList(true));
        }
        return list;
    }

    /// <summary>
    /// 获得全部的武将
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetAllOwnGroupCards()
    {
        // Collects slotted cards and their fujiang across all groups, removing duplicates by pcId.
        // A later group's object replaces an earlier one with the same pcId. Fujiang are found by
        // using the slotted CardModel as the dictionary key.
        Dictionary<int, CardModel> dicIdCms = new Dictionary<int, CardModel>();
        List<CardModel> allGroupCmList = new List<CardModel>();
        for (int i = 0; i < _ownCardLists.Count; ++i)
        {
            CardGroupModel group = _ownCardLists[i];
            for (int j = 0; j < group.cm.Length; ++j)
            {
                CardModel cm = group.cm[j];
                if (cm != null)
                {
                    dicIdCms[cm.pcId] = cm;
                    if (group.dicGroupFujiang.ContainsKey(cm))
                    {
                        CardModel[] fujiangs = group.dicGroupFujiang[cm];
                        for (int k = 0; k < fujiangs.Length; ++k)
                        {
                            if (fujiangs[k] != null)
                            {
                                dicIdCms[fujiangs[k].pcId] = fujiangs[k];
                            }
                        }
                    }
                }

            }
        }
        foreach (var kvp in dicIdCms)
        {
            allGroupCmList.Add(dicIdCms[kvp.Key]);
        }
        return allGroupCmList;
    }
    /// <summary>
    /// 获得当前战阵的全部副将
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetFujiangsByCadGroupNum(int groupNum)//通过副将组的索引，获得战阵中的可用副将
    {
        // Looks the group up by num, not by list index. It returns an empty list when no group has
        // that num. Every non-null fujiang in the group's dictionary is returned, whichever card
        // it is keyed on.
        List<CardModel> fujiangs = new List<CardModel>();
        CardGroupModel cgm = GetCardListByGroupNum(groupNum);

        if (cgm == null)
            return fujiangs;//若没有则返回空的

        foreach (var kvp in cgm.dicGroupFujiang)
        {
            CardModel[] cms = kvp.Value;


            for (int i = 0; i < cms.Length; ++i)
            {
                if (cms[i] != null) fujiangs.Add(cms[i]);
            }
        }
        return fujiangs;
    }
    /// <summary>
    /// 获得所有的战阵中的副将
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetAllFuJiangsInAllGroup()
    {
        List<CardModel> allFuJiangs = new List<CardModel>();
        for (int i = 0; i < OwnCardLists.Count; ++i)
        {
            
            // Queries group nums 1 to Count. A group whose num lies outside that range adds
            // nothing.
            allFuJiangs.AddRange(GetFujiangsByCadGroupNum(i + 1));
        }
        return allFuJiangs;
    }

    //获得拥有的同名卡
    public List<CardModel> GetHomonymCards(CardModel cm,bool includeMaterialCard=true)
    {
        // Owned non-material cards match when they share cardId and rebirthTimes with cm but have
        // a different pcId. Material cards, when included, are matched only on rebirthTimes.
        var list = new List<CardModel>();
        foreach (var kvp in _dicOwnCards)
        {
            CardModel card = kvp.Value;
            if (card.pcId != cm.pcId && card.cardId == cm.cardId && card.rebirthTimes == cm.rebirthTimes)
            {
                list.Add(card);
            }
        }
        if(includeMaterialCard == true)
        {
            for (int i = 0; i < _materialCards.Count; i++)
            {
                if (_materialCards[i].rebirthTimes == cm.rebirthTimes)
                {
                    list.Add(_materialCards[i]);
                }
            }
        }
        return list;
    }

    public static bool IsCardInCardLists(CardModel cm, List<CardModel> cardLists)
    {
        // Membership is decided by pcId, not by reference. A null card, a null list and null
        // entries never match.
        if (cm == null)
        {
            return false;
        }
        if (cardLists==null)
        {
            return false;
        }
        for (int i = 0; i < cardLists.Count; i++)
        {
            CardModel _cm = cardLists[i];
            if (_cm==null)
            {
                continue;
            }
            if (_cm.pcId == cm.pcId)
            {
                return true;
            }
        }
        return false;
    }

    public bool CanCompoundFenghuang(int targetRebirthTimes)
    {
        // Each material card below the target rebirth counts 3^rebirthTimes, and the total must
        // reach 3^target. For target 2 the total must reach 9: three rebirth-1 cards (3 each) or
        // nine rebirth-0 cards (1 each). Cards already at or above the target count nothing, and a
        // target at the maximum or above returns false.
        if (targetRebirthTimes >= Common.GetMaxRebirthTimes())
        {
            return false;
        }
        int rebirthQuality = 0;
        for (int i = 0; i < _materialCards.Count; i++)
        {
            if (_materialCards[i].rebirthTimes<targetRebirthTimes)
            {
                rebirthQuality+=(int)Mathf.Pow(3,_materialCards[i].rebirthTimes);
            }
        }
        return rebirthQuality>=(int)Mathf.Pow(3,targetRebirthTimes);
    }

    private bool isCardExistInCardList(CardModel card, CardGroupModel cardList)
    {
        // Checks by pcId against the group's slots only. A null group or a null card gives false.
        if (cardList == null)
        {
            return false;
        }
        for (int i = 0; i < cardList.cm.Length; ++i)
        {
            if (cardList.cm[i] != null && card != null && card.pcId == cardList.cm[i].pcId)
            {
                return true;
            }
        }
        return false;
    }

    private CardGroupModel searchCurrentCardList()
    {
        // Returns the first group flagged isCurrent, or null when no group is flagged.
        foreach (CardGroupModel cardListTemp in _ownCardLists)
        {
            if (cardListTemp.isCurrent)
            {
                return cardListTemp;
            }
        }
        return null;
    }

    private void refreshCurrentCardList(CardGroupModel group)
    {
        // Puts the given group at the list index of the first group flagged current, and makes it
        // the current group. Nothing changes if no group is flagged.
        for (int i = 0; i < _ownCardLists.Count; i++)
        {
            if (_ownCardLists[i].isCurrent)
            {
                _ownCardLists[i] = group;
                SetCurrentGroup(group);
                break;
            }
        }
    }

	public void SwitchCardGroupModel(CardGroupModel currCL)
    {
        // Marks exactly the groups whose num equals currCL.num as current and clears the flag on
        // all others. The current group becomes the last matching list entry.
        for (int i = 0; i < _ownCardLists.Count; i ++)
		{
			if(_ownCardLists[i].num != currCL.num)
		    {	
				_ownCardLists[i].isCurrent = false;
			} 
			else 
			{
				_ownCardLists[i].isCurrent = true;
				SetCurrentGroup(_ownCardLists[i]);
			}
		}
	}

	public CardGroupModel GetCardListByGroupNum(int groupNum)
	{
		//cardListNum is 1,2,3...., not 0,1,2,....
		foreach(CardGroupModel cardList in _ownCardLists)
		{
			// Returns the first group with this num, or null.
			if(cardList.num == groupNum)
			{
				return cardList;
			}
		}
		return null;
	}

	private CardGroupModel getCardListByIndex(int index)
	{
		return null;
	}

    public CardGroupModel CurrentCardList
    { 
        get{ return _currentCardList; }
    }

    /// <summary>
    /// Single setter for the current group. It assigns the reference and does not save anything.
    /// </summary>
    private void SetCurrentGroup(CardGroupModel group)
    {
        _currentCardList = group;
    }

	public void SwitchOwnCardListWithExpend(CardGroupModel cardList, OnFinishSaveOwnCardList onFinishSave, SwitchCardGroupType switchType, OnFinishSwitchGroup onfinishSwitch)
	{
        // Saves the group with no pcidRefreshFight, passing the switch type and a switch callback.
        // Through SaveOwnCardList, a non-null onfinishSwitch also makes the saved group current.
        SaveOwnCardList(cardList, string.Empty, onFinishSave, switchType, onfinishSwitch);
	}

    public void SaveOwnCardList(CardGroupModel cardList, string pcidRefreshFight, OnFinishSaveOwnCardList onFinishSave, SwitchCardGroupType switchType = SwitchCardGroupType.None, OnFinishSwitchGroup onfinishSwitch = null)
	{
		Dictionary<string, object> para = new Dictionary<string, object>();
		// The request carries the group num, the refresh pcId, and the switch type as an int. Slot
		// i is sent as c{i+1}, x{i+1} and y{i+1}, with pcId 0 for an empty slot, so pos needs at
		// least as many entries as cm.
		para["num"] = cardList.num;
        para["pcidRefreshFight"] = pcidRefreshFight;
        para["expend_type"] = (int)switchType;
		// CheckPosition runs on pos before any coordinate is read into the request.
		CardHelper.CheckPosition(cardList.pos);
        for (int i = 0; i < cardList.cm.Length; ++i)
        {
            CardModel cm = cardList.cm[i];
            int pcid = (cm != null) ? cm.pcId : 0;

            para[string.Format("c{0}", i + 1)] = pcid;
            para[string.Format("x{0}", i + 1)] = cardList.pos[i].x;
            para[string.Format("y{0}", i + 1)] = cardList.pos[i].y;
        }
        //---------保存副将信息
        string fujiangInfos = string.Empty;
        {
            // param_fujiang is a flat comma list of four-value blocks: the slotted card's pcId,
            // then three fujiang pcIds, with 0 for an empty position. For example,
            // "101,201,0,203,102,0,0,0". Keys not present in the group, and arrays not of length
            // 3, are logged and left out.
            foreach (var kvp in cardList.dicGroupFujiang)
            {
                CardModel zhujiangCM = kvp.Key;
                if (zhujiangCM != null && cardList.ContainsCard(zhujiangCM.pcId, false))
                {
                    var fuJiangs = kvp.Value;
                    if (fuJiangs.Length == 3)
                    {
                        if (fujiangInfos != string.Empty)
                        {
                            fujiangInfos += ",";
                        }
                        fujiangInfos += zhujiangCM.pcId;
                        for (int i = 0; i < fuJiangs.Length; i++)
                        {
                            if (fuJiangs[i] != null)
                            {
                                fujiangInfos += "," + fuJiangs[i].pcId;
                            }
                            else
                            {
                                fujiangInfos += ",0";
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("err! 副将个数错误！" + fuJiangs.Length);
                    }
                }
                else
                {
                    Debug.Log("没有这个主将！");
                }
            }
            para["param_fujiang"] = fujiangInfos;
        }
        //---------保存锦囊信息
        string jinnangInfos = string.Empty;
        {
            // param_jinnang holds index,id pairs for non-zero entries in slots 0 to 4. For
            // example, ids 7 at slot 0 and 12 at slot 3 give "0,7,3,12".
            for (int i = 0; i < 5; i++)
            {
                if (cardList.jinnangs[i] != 0)
                {
                    if (jinnangInfos != string.Empty)
                    {
                        jinnangInfos += ",";
                    }
                    jinnangInfos += i + "," + cardList.jinnangs[i];
                }
            }
            para["param_jinnang"] = jinnangInfos;
        }
        //---------保存装备信息
        string equipsInfos = string.Empty;
        {
            // param_equips holds one block per slotted card, separated by "*". Each block is the
            // pcId followed by kMaxEquipCount peids, with 0 for empty. With two slots this could
            // be "101,55,0*102,0,60". Arrays of another length are logged and skipped.
            foreach (var kvp in cardList.dicGroupEquip)
            {
                CardModel zhujiangCM = kvp.Key;
                if (zhujiangCM != null && cardList.ContainsCard(zhujiangCM.pcId, false))
                {
                    var equips = kvp.Value;
                    if (equips.Length == DataDef.kMaxEquipCount)
                    {
                        if (equipsInfos != string.Empty)
                        {
                            equipsInfos += "*";
                        }
                        equipsInfos += zhujiangCM.pcId;
                        for (int i = 0; i < equips.Length; i++)
                        {
                            if (equips[i] != null)
                            {
                                equipsInfos += "," + equips[i].peid;
                            }
                            else
                            {
                                equipsInfos += ",0";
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
                    Debug.Log("没有这个主将！");
                }
            }
            para["param_equips"] = equipsInfos;
        }
        {
            // The group's summed fight value is sent as a string alongside the layout.
            string totalFight = cardList.CalculateSumFight().ToString();
            para["param_fights"] = totalFight;
        }
        DataHelper.GetInstance().SendDataAsync((ushort)3, (ushort)311, para, true, 
			delegate(ushort m, ushort s, Dictionary<string, object> rst)
		   {
                // result_out 0 is the only path that continues. A 1 shows the resource alert and
                // any other code is logged. On either failure no local state changes and none of
                // the callbacks run.
                int resultCode = int.Parse(rst["result_out"].ToString());
                if (resultCode == 0)
                {
                }
                else
                {
                    if (resultCode == 1)
                    {
                        AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired, true));
                    }
                    else
                    {
                        Debug.LogError("err: Failed");
                    }
                    return;
                }
                if (rst != null && rst.ContainsKey("cards"))
                {
                    string cardsNets = rst["cards"].ToString();
                    if (!string.IsNullOrEmpty(cardsNets))
                    {
                        // cards is a ";"-separated list of "pcid#detail" items. Each item
                        // re-initializes the matching owned card in place and keeps its faction
                        // and npc flag. The pcId must belong to an owned card, because the
                        // returned model is used without a null check.
                        string[] arrRet = cardsNets.Split(new char[] { ';' });
                        for (int i = 0; i < arrRet.Length; ++i)
                        {
                            string[] com = arrRet[i].Split(new char[] { '#' });
                            if (com.Length % 2 == 0)
                            {
                                int pcid = int.Parse(com[0]);
                                string netDetail = com[1];
                                CardModel cm = GetInstance().GetOwnCardByPCId(pcid);
                                cm.InitPlayerCardWithNetString(netDetail, cm.faction, cm.is_npc);
                            }
                            else
                            {
                                Debug.LogError("err! detailComs.Length % 2 == 0");
                            }
                        }
                    }
                }
                // Switching first flags the saved group as current, so refreshCurrentCardList then
                // replaces that flagged entry. Without a switch callback, the entry already
                // flagged current is the one replaced.
                if (onfinishSwitch != null)
                {
                    SwitchCardGroupModel(cardList);
                }
                refreshCurrentCardList(cardList);
                // Callbacks run in a fixed order: the save callback first, then the switch
                // callback with the raw reply.
                if (onFinishSave != null)
                {
                    onFinishSave();
                }
                if (onfinishSwitch != null)
                {
                    onfinishSwitch(rst);
                }
            }
        );
	}
        
	public delegate void OnFinishSwitchGroup(Dictionary<string, object> rst);

    //保存武将编队:只做合法性检验
    public void JudgeAndCommitGroup(string pcidRefreshFight, OnFinishSaveOwnCardList onFinish)
    {
        // Runs only when the current group is dirty. Otherwise it calls onFinish at once without
        // contacting the server.
        if (_stateModifiedCardList)//更改状态。
        {
            CardGroupModel currCardList = CurrentCardList;
            CardModel[] currCms = currCardList.cm;
            //合法性验证开始
            List<int> validCount = new List<int>();//验证卡牌id
            List<int> validEquipCount = new List<int>();//验证武器是否重复
            for (int j = 0; j < currCms.Length; ++j)
            {
                if (currCms[j] != null)
                {
                    // A slot whose cardId was already seen in an earlier slot is emptied, after
                    // its fujiang and equipment are reset to empty arrays. For example, slot
                    // cardIds [5, 8, 5] leave the third slot null.
                    if (validCount.Contains(currCms[j].cardId))
                    { 
                        if (currCardList.dicGroupFujiang.ContainsKey(currCms[j]))
                        {
                            CardModel[] fujiangs = new CardModel[3];
                            CardHelper.ModifiedFujiangs(GroupModelType.Nomal, currCardList, currCms[j], fujiangs);//设置副将
                        }
                        if (currCardList.dicGroupEquip.ContainsKey(currCms[j]))
                        {
                            EquipModel[] equipModels = new EquipModel[DataDef.kMaxEquipCount];
                            CardHelper.ModifiedEquips(GroupModelType.Nomal, currCardList, currCms[j], equipModels);
                        }
                        currCms[j]= null;
                    }
                    else
                    {
                        validCount.Add(currCms[j].cardId);
                    }
                }
                // This runs after the duplicate check, so a slot emptied just above is skipped.
                // Equipment is deduplicated by peid across the whole group: a later slot holding
                // an already seen peid has that entry nulled and the group's equipment refreshed.
                if (currCms[j] != null && currCardList.dicGroupEquip.ContainsKey(currCms[j]))
                {
                    EquipModel[] equips = currCardList.dicGroupEquip[currCms[j]];
                    if (equips != null)
                    {
                        for (int i = 0; i < equips.Length; i++)
                        {
                            if (equips[i] == null)
                            {
                                continue;
                            }
                            if (validEquipCount.Contains(equips[i].peid))//剔除非法的装备
                            {
                                equips[i] = null;
                                currCardList.RefreshEquips();
                            }
                            else
                            {
                                validEquipCount.Add(equips[i].peid);
                            }
                        }
                    }
                }
            }
            // The flag is cleared only inside the save callback, which runs only on result 0.
            // After a failed save the group stays dirty and can be committed again.
            SaveOwnCardList(_currentCardList, pcidRefreshFight, delegate()
            {
                _stateModifiedCardList = false;
                if (onFinish != null)
                {
                    onFinish();
                }
            }, SwitchCardGroupType.None, null);//成功保存之后，调用当前编队情况的更新
        }
        else if (onFinish != null)
        {
            onFinish();
        }
    }

	//获取卡牌组的信息。
	//如果战旗界面没有被加载过，则取当前战旗。
	private CardGroupModel StructureTempGroup()
	{
        //先从编队界面拿临时战旗信息。
        GameObject obj = ObjectManage.GetMarkObject("CardGroup");
        // Uses the group UI only when its object exists and has started. In that case it builds a
        // new current-flagged group whose slots come from each UI slot's "group_card" child, or
        // null when the child is absent. Every other field is assigned from the current group,
        // which must therefore be non-null.
        if (obj)
        {
            LoadCardGroup loadGroup = obj.GetComponent<LoadCardGroup>();
            if (loadGroup.hasStarted)
            {
                //构造临时卡牌theCardGroup，成为忽略"我的编队中的最后一次返回结果"的方案
                CardGroupModel theCardGroup = new CardGroupModel();
                theCardGroup.num = _currentCardList.num;
                theCardGroup.isCurrent = true;//战斗
                theCardGroup.name = _currentCardList.name;
                theCardGroup.pos = _currentCardList.pos;
                theCardGroup.dicGroupFujiang = _currentCardList.dicGroupFujiang;
                theCardGroup.dicFujiangs = _currentCardList.dicFujiangs;
                theCardGroup.jinnangs = _currentCardList.jinnangs;
                theCardGroup.dicGroupEquip = _currentCardList.dicGroupEquip;
                theCardGroup.dicEquips = _currentCardList.dicEquips;

                for (int i = 0; i < theCardGroup.cm.Length; i++)
                {
                    Transform trans02 = loadGroup.Slots[i].transform;
                    Transform tSmall = trans02.FindChild("group_card");
                    CardModel cmm = null;
                    if (tSmall)
                    {
                        cmm = tSmall.GetComponent<LoadCard>().cm;
                    }

                    theCardGroup.cm[i] = cmm;
                }
                return theCardGroup;
            }
            else
            {
                // When the UI has not started, the current group itself is returned, so the
                // caller's SetCurrentGroup leaves the same object in place.
                return _currentCardList;
            }
        }
        else
        {
            return _currentCardList;
        }
	}

    public List<CardModel> GetEndLessCardGroup(List<object> lsMonters)
    { 
        // Delegates entirely to CardModel.CreateMonsterCardsByList.
        return CardModel.CreateMonsterCardsByList(lsMonters);
    }

    public static List<CardModel> GetMonstersWithNPC(List<CardModel> monsters, bool withNPC = false)
    {
        // With withNPC true, only cards flagged is_npc are kept. With false, only cards not
        // flagged are kept. Null entries are always dropped.
        List<CardModel> npcs = new List<CardModel>();
        for (int i = 0; i < monsters.Count; ++i)
        {
            if (monsters[i] != null)
            {
                if (withNPC)
                {
                    if (monsters[i].is_npc)
                    {
                        npcs.Add(monsters[i]);
                    }
                }
                else
                {
                    if (!monsters[i].is_npc)
                    {
                        npcs.Add(monsters[i]);
                    }
                }
            }
        }
        return npcs;
    }


    public static bool IsCardCanBeDevelop(CardModel cm, int playerLv, int developLv)
    {
        // The player must reach the unlock level developLv, and the card's develop_level must be
        // below the player level. For example, player 30 with unlock 20 allows a level-29 card but
        // not a level-30 one.
        if (playerLv < developLv)
            return false;
        if (cm == null)
            return false;
        if (cm.develop_level < playerLv)
        {
            return true; 
        }
        return false;
    }

    public static bool IsCardCanBeUpSKill(CardModel cm, int playerLv, int upSkillLv)
    {
        // After the unlock and null checks, a card qualifies while its active_skill_lv is below
        // its develop_level.
        if (playerLv < upSkillLv)
            return false;
        if (cm == null)
            return false;
        if (cm.active_skill_lv < cm.develop_level)
        {
            return true;
        }
        return false;
    }

    public static int GetArmyGradeByKindSmall(int kindSmall)
    {
        // Falls back to grade 1 when this kind has no entry in the army table.
        int grade = 1;
        Dictionary<string, object> dicArmy = CardModelManager.DicArmyKind;
        if (dicArmy.ContainsKey(kindSmall.ToString()))
        {
            Dictionary<string, object> smallArmy = dicArmy[kindSmall.ToString()] as Dictionary<string, object>;
            grade = int.Parse(smallArmy["grade"].ToString());
        }
        return grade;
    }

    public static int GetMaxArmyGrade(CardKindBig kindBig)
    {
        // Falls back to 1 when the player has no recorded max grade for this kind.
        int maxGrade = 1;
        Dictionary<int, int> dicMaxGrade = RoleData.Own().dicArmyMaxGrade;
        if (dicMaxGrade.ContainsKey((int)kindBig))
        {
            maxGrade = dicMaxGrade[(int)kindBig];
        }
        return maxGrade;
    }


    public CardModel getAnCMCanbeUsedCards(List<CardModel> allCards, 
        List<CardModel> hasUsedList, 
        ref bool hasChangedAnyGroup,
        List<CardModel> extraHasUsedList = null,
        bool isExceptSameCardId = false)
    { 
        // Filters out hasUsedList, and then extraHasUsedList, with the Common helper; the ByCardid
        // variant is used when isExceptSameCardId is set. After
        // CardOrder.GetCardListByDifferentValue is called with SORTWAY.Power, element 0 is picked.
        // It is appended to hasUsedList so later picks in the same pass skip it, and
        // hasChangedAnyGroup is raised. It returns null when nothing is left.
        List<CardModel> leftCMcanUsed = null;
        if (!isExceptSameCardId)
        {
            leftCMcanUsed = Common.GetCardModelListExceptExceptList2(allCards, hasUsedList);
            if (extraHasUsedList != null)
            {
                leftCMcanUsed = (Common.GetCardModelListExceptExceptList2(leftCMcanUsed, extraHasUsedList));
            }
        }
        else
        {
            leftCMcanUsed = Common.GetCardModelListExceptExceptListByCardid(allCards, hasUsedList);
            if (extraHasUsedList != null)
            {
                leftCMcanUsed = (Common.GetCardModelListExceptExceptListByCardid(leftCMcanUsed, extraHasUsedList));
            }
        }
        if (leftCMcanUsed.Count > 0)
        {
            CardOrder.GetCardListByDifferentValue(leftCMcanUsed, SORTWAY.Power);
            hasUsedList.Add(leftCMcanUsed[0]);
            hasChangedAnyGroup = true;
            return leftCMcanUsed[0];
        }
        return null;
    }
    /// <summary>
    /// 寻找性别为女的副将 卡将
    /// </summary>
    /// <param name="allCards"></param>
    /// <param name="hasUsedList"></param>
    /// <param name="hasChangedAnyGroup"></param>
    /// <param name="isExceptSameCardId"></param>
    /// <returns></returns>
    public CardModel getAnCMCanBeusedAsFuJiangCanJun(List<CardModel> allCards,
        List<CardModel> hasUsedList,
        ref bool hasChangedAnyGroup,
        bool isExceptSameCardId = false)
    {
        // Same filtering as getAnCMCanbeUsedCards without the extra list. It returns the first
        // remaining card whose sex is Woman, in list order without sorting, records it as used,
        // and raises the flag. It returns null if there is none.
        List<CardModel> leftCMcanUsed = null;
        if (!isExceptSameCardId)
        {
            leftCMcanUsed = Common.GetCardModelListExceptExceptList2(allCards, hasUsedList);
        }
        else
        {
            leftCMcanUsed = Common.GetCardModelListExceptExceptListByCardid(allCards, hasUsedList);
        }
        for (int i = 0; i < leftCMcanUsed.Count; i++)
        {
            if (leftCMcanUsed[i].sex== CardSex.Woman)
            {
                hasUsedList.Add(leftCMcanUsed[i]);
                hasChangedAnyGroup = true;
                return leftCMcanUsed[i];
            }
        }
        return null;
    }
    public void setFujiangForCardModel(CardGroupModel currGroup,
        CardModel currCm,
        List<CardModel> allCards, 
        List<CardModel> exceplist,
        ref bool hasChangedAnyGroup,
        int lvFujiangOne,
        int lvFujiangTwo,
        int lvFujiangThree,
        bool isExceptSameCardId = false
        )
    {
        // Fujiang already in place are added to exceplist, so auto-picks never duplicate them. The
        // caller's list grows as picks are made.
        CardModel[] currfujiangs = currGroup.GetFujiangs(currCm.pcId);
        var dev_level = currCm.develop_level;
        if (currfujiangs == null)
        {
            currfujiangs = new CardModel[3];
        }
        else
        { 
            for (int i = 0; i < currfujiangs.Length; i++)
            {
                if (currfujiangs[i] != null)
                {
                    exceplist.Add(currfujiangs[i]);
                }
            }
        }
        // Each empty slot is filled only once develop_level reaches that slot's unlock level. Slot
        // 2 is filled first, so it can take a Woman card before the power-ordered picks for slots
        // 0 and 1 might claim it. For example, with level 25 and unlocks 10, 20 and 30, slots 0
        // and 1 are filled and slot 2 stays empty.
        if (currfujiangs[2] == null && dev_level >= lvFujiangThree)
        {
            currfujiangs[2] = getAnCMCanBeusedAsFuJiangCanJun(allCards, exceplist, ref hasChangedAnyGroup,isExceptSameCardId);
        }
        if (currfujiangs[0] == null && dev_level >= lvFujiangOne)
        {
            currfujiangs[0] = getAnCMCanbeUsedCards(allCards, exceplist, ref hasChangedAnyGroup,null, isExceptSameCardId);
        }
        if (currfujiangs[1] == null && dev_level >= lvFujiangTwo)
        {
            currfujiangs[1] = getAnCMCanbeUsedCards(allCards, exceplist, ref hasChangedAnyGroup, null, isExceptSameCardId);
        }
        // The array is written back keyed by the card, then RefreshFujiangs runs. This happens
        // even when nothing was picked.
        currGroup.dicGroupFujiang[currCm] = currfujiangs;
        currGroup.RefreshFujiangs();
    }
    public void setEquipForCardModel(CardGroupModel currGroup,
        CardModel currCm,
        List<EquipModel> allEquips,
        List<EquipModel> exceplist,
        ref bool hasChangedAnyGroup
        )
    {
        EquipModel[] equips = currGroup.GetEquips(currCm.pcId);
        var dev_level = currCm.develop_level;
        // Below the level returned by LevelOpenSystem.openLv(42), nothing is changed and the flag
        // stays untouched.
        var lvOpen = LevelOpenSystem.openLv(42);
        if (dev_level < lvOpen)
        {
            return;
        }
        int maxCount = DataDef.kMaxEquipCount;
        if (equips == null)
        {
            equips = new EquipModel[maxCount];
        }
        else
        {
            for (int i = 0; i < equips.Length; i++)
            {
                if (equips[i] != null)
                {
                    exceplist.Add(equips[i]);
                }
            }
        }
        // Every empty slot from 0 to kMaxEquipCount-1 gets the next best free equipment. Equipment
        // already held was added to exceplist, so it is never picked twice.
        for (int j = 0; j < maxCount; j++)
        {
            if (equips[j] == null)
            {
                equips[j] = getAnEquipModelanBeusedAsEquip(allEquips, exceplist, ref hasChangedAnyGroup);
            }
        }
        currGroup.dicGroupEquip[currCm] = equips;
        currGroup.RefreshEquips();
    }
    private EquipModel getAnEquipModelanBeusedAsEquip(List<EquipModel> allEquips,
        List<EquipModel> hasUsedList,
        ref bool hasChangedAnyGroup
        )
    {
        // Removes used equipment with the Common helper and sorts the rest with
        // EquipFilterCtrl.sortByRarityAndName. The first entry is picked, recorded as used and the
        // flag raised. It returns null when no equipment remains.
        List<EquipModel> leftEMcanUsed = Common.GetEquipModelListExceptExceptList(allEquips, hasUsedList);
        for (int i = 0; i < leftEMcanUsed.Count; i++)
        {
            {
                if (leftEMcanUsed.Count > 0)
                {
                    leftEMcanUsed.Sort(new System.Comparison<EquipModel>(EquipFilterCtrl.sortByRarityAndName));
                    hasUsedList.Add(leftEMcanUsed[0]);
                    hasChangedAnyGroup = true;
                    return leftEMcanUsed[0];
                }
            }
        }
        return null;
    }
}
