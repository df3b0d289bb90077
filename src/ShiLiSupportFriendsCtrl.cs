/*
 * Runs the screen where the local player puts their own cards into slots to support the player
 * held in currPlayerInfo, previews the rewards those cards would earn, and sends the choice to the
 * server. Awake sets the singleton, builds the card filter and sets the labels. Start then caches
 * the slot controllers, reads the reward rates and base reward table, and asks the server which
 * cards already support that player; those cards are placed into slots, locked, and given
 * countdowns. The static events subscribed in OnEnable drive later changes: the filter hooks
 * supply and show the card list, and onNeedReload rebuilds the reward preview. The preview rebuild
 * zeroes the totals in _totalYlAwards, adds up each usable slot's card, and then updates or
 * creates award items tracked in _currAwardItemCtrl. slots and slotCtrls are parallel arrays, and
 * placed cards are found by their fixed child name "shiliSupportFriends_card".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 支援卡组管理
/// </summary>
public class ShiLiSupportFriendsCtrl : MonoBehaviour
{
    /// <summary>
    /// Each value is a key into _totalYlAwards and _currAwardItemCtrl, and refreshAwardYlUI uses it
    /// to pick the preview row and anchor that get the numbers.
    /// </summary>
    private enum awardYlType
    {
        Rarity = 0,         // 稀有度
        Level = 1,          // 等级
        RebirthTime = 2,    // 转生次数
        Total = 3,          // 合计出来的奖励
    }
    // yuanjundic中的key为卡牌的pcid
    public static ChatShiLiData currPlayerInfo = null;
    public UILabel paiDui;//牌堆
    public UILabel btnSupportFriendLabel;
    public UILabel awardsYlTile;
    public UILabel rarityLabel;
    public UILabel levelLabel;
    public UILabel rebirthTimesLabel;
    public UILabel totalAwardsTitle;
    public UILabel title;
    public Transform cardFilterAnchor; //卡牌过滤
    public GameObject awardYlRarityAnchor;      //稀有度预览奖励父级
    public GameObject awardYlLevelAnchor;       //等级预览奖励父级
    public GameObject awardYlRebirthTimeAnchor; //转生预览奖励父级
    public GameObject awardYlTotalAnchor;       //合计得到奖励预览父级

    public GameObject[] slots;                                       // 卡牌槽
    /// <summary>
    /// Filled in initSlotCtrls with the same indexes as slots, and stays null where a slot is null.
    /// The loops below read slotCtrls[i] together with slots[i], so the two arrays must stay the
    /// same length and order.
    /// </summary>
    private CardGroupAndShiLiZJSlotCtrl[] slotCtrls;        // 卡牌槽 ，这里用的是支援中卡牌槽

    /// <summary>
    /// Replaced by the dictionary that ShiLiCardSystem holds after it parses each data reply. It is
    /// keyed by card pcId and holds records for every player, so readers filter by playerId.
    /// </summary>
    private Dictionary<int, YuanJunData> _yuanJunDic = new Dictionary<int, YuanJunData>();

    /// <summary>
    /// Summed preview amounts for each row, by award type. RefreshAllAwardDatas sets the amounts
    /// back to 0 instead of removing entries, so every award type seen once keeps its key and its
    /// UI item.
    /// </summary>
    private Dictionary<awardYlType, Dictionary<AwardType, AwardData>> _totalYlAwards = new Dictionary<awardYlType, Dictionary<AwardType, AwardData>>();
    /// <summary>
    /// Award item controllers already created for each row and award type. refreshUIByType only
    /// changes the label of an existing item and only creates items for award types it has not
    /// seen.
    /// </summary>
    private Dictionary<awardYlType, Dictionary<AwardType, AwardItemUICtrl>> _currAwardItemCtrl = new Dictionary<awardYlType, Dictionary<AwardType, AwardItemUICtrl>>();

    private static ShiLiSupportFriendsCtrl _inst;
    public static ShiLiSupportFriendsCtrl inst { get { return _inst; } }
    /// <summary>
    /// getAwardsRateByCmGrade chooses one of the three grade rates. In PreviewAwards it multiplies
    /// only the rarity row.
    /// </summary>
    private int _gradeAwardsRate3;//卡牌稀有度倍率值 稀有度牌会乘上此倍率值 普通牌会乘以上此倍率值 
    private int _gradeAwardsRate2;//卡牌稀有度倍率值 稀有度牌会乘上此倍率值 普通牌会乘以上此倍率值 
    private int _gradeAwardsRate1;//卡牌稀有度倍率值 稀有度牌会乘上此倍率值 普通牌会乘以上此倍率值 
    private int _levelRate;//:  卡牌等级倍率
    private int _rebirthTimerate;//";//     卡牌转生倍率
    private int _basePinZhiRate;//";//      这个卡牌稀有度，相当于基础值
    /// <summary>
    /// Loaded from zhiyuan_award.json and keyed by the card's rarity as a string. Each entry's
    /// "resource" value is turned into base AwardData by AwardSystem.PreviewAwardsByNetString.
    /// </summary>
    private Dictionary<string, object> _baseAwardsDic = null;
    private void Awake()
    {
        // Holds the most recently awakened instance and is cleared in OnDestroy, so inst is null
        // once the screen is gone.
        _inst = this;
        ResortCardList.ShowCardFilter(cardFilterAnchor, new Vector3(0, -96, 0), 0.9f,
            "3DUI", true, false);
        initAwake();
    }

    private void initAwake()
    {
        paiDui.text = Strings._(Strings.bottomCardGroupTitle);
        btnSupportFriendLabel.text = Strings._(Strings.ShiLiSupport);
        awardsYlTile.text = Strings._(Strings.ShiliSupportFriendsAwards);
        rarityLabel.text = Strings._(Strings.ShiliSupportFriendsRarity);
        levelLabel.text = Strings._(Strings.ShiliSupportFriendsLevel);
        rebirthTimesLabel.text = Strings._(Strings.ShiliSupportFriendsRebirthTime);
        totalAwardsTitle.text = Strings._(Strings.TotalAwards);
    }

    void Start()
    {
        // Runs after Awake, so the filter and labels already exist before slots are cached and the
        // server is asked for data.
        Init();
    }

    //初始化CardGroupAndShiLiZJSlotCtrl 卡槽
    private void initSlotCtrls()
    {
        // The array has the same length as slots even when some entries are null.
        slotCtrls = new CardGroupAndShiLiZJSlotCtrl[slots.Length];
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] != null)
            {
                slotCtrls[i] = slots[i].GetComponent<CardGroupAndShiLiZJSlotCtrl>();
            }
        }
    }

    void OnEnable()
    {
        // Each handler added here is removed in OnDisable, so a disabled screen stops getting the
        // static filter and reload events and is not subscribed twice when it is enabled again.
        CardInfoBehaviour.onNeedReload += this.refreshInfoAfterDevelopCard;
        MiniBoxCardFilter.onFilterResult += this.RefreshSlideCards;
        MiniBoxCardFilter.onBeforFilterResult += this.BeforeCardFilter;
    }
    void OnDisable()
    {
        CardInfoBehaviour.onNeedReload -= this.refreshInfoAfterDevelopCard;
        MiniBoxCardFilter.onFilterResult -= this.RefreshSlideCards;
        MiniBoxCardFilter.onBeforFilterResult -= this.BeforeCardFilter;
    }

    //请求服务器获取别人的数据
    private void requestNetGetData()
    {
        if (currPlayerInfo == null || currPlayerInfo.playerId == 0)
        {
            Debug.LogError("playerid == 0");
            return;
        }
        string parameters = currPlayerInfo.playerId.ToString();
        // The player id alone is the request parameter. The callback runs only when the reply
        // arrives, so slots are filled after Init has already returned.
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiLiSupportInfo, false, parameters, delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            // Reads the first two comma-separated parts of headdef and passes them to
            // ResetShiLiInfo. A value with fewer than two parts is ignored.
            if (rst.ContainsKey("headdef"))   // 因为之前的限制，玩家有机会没头像，需要换上
            {
                string referenceValue = rst["headdef"].ToString();
                string[] info = referenceValue.Split(',');
                if (info.Length > 1)
                {
                    string cost = info[0];
                    string model = info[1];
                    RoleData.Own().ResetShiLiInfo(cost, model);
                }
            }
            int code = int.Parse(rst["result_out"].ToString());
            // Any non-zero result places no cards, but the filter below still runs.
            if (code == 0)
            {
                string jsonData = rst["zhiyuan_info"].ToString();
                ShiLiCardSystem.inst.RefreshDicYuanJunOtherByNetRst(jsonData);
                _yuanJunDic = ShiLiCardSystem.inst.GetYuanJunOtherDic;
                Dictionary<int, YuanJunData>.Enumerator enumy = _yuanJunDic.GetEnumerator();
                // pox counts how many cards have been placed, so cards fill the slots from index 0
                // up in the order the dictionary is enumerated. Once pox reaches slots.Length,
                // records are still read but nothing more is placed.
                int pox = 0;    // 统计currPlayerInfo的playerid 的 卡牌 在卡槽上摆放的位置，并回填
                while (enumy.MoveNext())
                {
                    YuanJunData yuanJunData = _yuanJunDic[enumy.Current.Key];
                    if (yuanJunData.playerId != currPlayerInfo.playerId)
                        continue;
                    // A record is used only if it belongs to currPlayerInfo and its pcId key is
                    // one of the local player's own cards.
                    if (CardSystem.GetInstance().DicOwnCards.ContainsKey(enumy.Current.Key))
                    {
                        CardModel cm = CardSystem.GetInstance().DicOwnCards[enumy.Current.Key];
                        if (slots.Length > pox && slots[pox] != null)
                        {
                            GameObject parent = slots[pox]; // 因为卡牌槽是挂在slotAnchor下的，所以需要获取slotAnchor的引用，来放card
                            GameObject card = LoadCard.ShowCard(null, cm, parent, Vector3.zero, 1.0f, 0, true, true, true, null, false, "3DUI");
                            // This child name is how BeforeCardFilter, RefreshAllAwardDatas,
                            // OnClickConfirmSupport and RefreshCardInfoList find a slot's card
                            // with FindChild.
                            card.name = "shiliSupportFriends_card";
                            CardGroupAndShiLiZJSlotCtrl slot = slotCtrls[pox];
                            slot.SetSlotCanUse(false, true, Strings._(Strings.SupportIngTip));   // 设置卡槽怯光、旁白、文字
                            // Locking the slot keeps this card out of the reward preview and out
                            // of the pcIds sent on confirm, because both skip slots that cannot be
                            // used.
                            slot.TimeCountDown(yuanJunData.endTime);
                            pox++;
                        }
                    }
                }
            }
            // Called inside the callback after the placement loop, so the cards placed here are
            // already under their slots when the filter runs.
            MiniBoxCardFilter.GetInstance().FilterResult();
        }, null, true);
    }

    private void Init()
    {
        initSlotCtrls();
        initGetAwardsRate();
        requestNetGetData();
        if (currPlayerInfo != null)
        {
            // The '#' in the SupportTitle string is replaced with the target player's nickname.
            title.text = Strings._(Strings.SupportTitle).Replace("#", currPlayerInfo.nickName);
        }
    }

    //卡牌过滤的回调 
    private void RefreshSlideCards(List<CardModel> resultList, string labelName, MiniBoxCardFilter.NowFilter currFilter)
    {
        // The slide bar is found by its mark name and reloaded with the filtered list.
        GameObject slidePanel = ObjectManage.GetMarkObject("SlideCardsContainer");
        slidePanel.GetComponent<CardsSlideBarRefresh>().ReLoad(resultList);
    }

    //过滤前先要拿到已经上卡在卡槽上的卡牌  将上卡的卡牌合并到除外卡表里
    private List<CardModel> BeforeCardFilter()
    {
        // Builds the list of cards to leave out: every card already sitting in a slot, plus every
        // owned card below the minimum rarity.
        List<CardModel> shangKaList = new List<CardModel>();
        for (int i = 0; i < slots.Length; i++)
        {
            Transform cardTF = slots[i].transform.FindChild("shiliSupportFriends_card");
            if (cardTF != null)
            {
                LoadCardBase loadCardBase = cardTF.GetComponent<LoadCardBase>();
                if (loadCardBase != null)
                {
                    shangKaList.Add(loadCardBase.cm);
                }
            }
        }
        // For example, if ShiliZhiYuanCardsMinGrade is 2, owned cards with rarity 0 or 1 are added
        // to the list and never shown for selection.
        int canSupportGradeMin = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliZhiYuanCardsMinGrade"));
        Dictionary<int, CardModel> dicMine = CardSystem.GetInstance().DicOwnCards;
        Dictionary<int,CardModel>.Enumerator enumy = dicMine.GetEnumerator();
        while (enumy.MoveNext())     // 依次检测卡牌是否满足稀有度要求，不满足-放入除外卡表
        {
            CardModel cm = enumy.Current.Value;
            if (cm.rarity < canSupportGradeMin)  // 策划要求不满足最小稀有度 1星的牌不能上场。
            {
                shangKaList.Add(cm);   
            }
        }
        return CardSystem.GetInstance().GetOwnCardsExceptList(shangKaList);
    }

    //初始化 ：  奖励数值 （等级、转生、基础稀有度）的倍率数
    private void initGetAwardsRate()
    {
        // Each rate is read once at Start and parsed as an int. These rates, together with
        // _baseAwardsDic, set every number shown in the preview.
        _gradeAwardsRate3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliZhiyuanRandOfRarity3").ToString());
        _gradeAwardsRate2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliZhiyuanRandOfRarity2").ToString());
        _gradeAwardsRate1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliZhiyuanRandOfRarity1").ToString());
        _levelRate = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliZhiyuanRandOfLevel").ToString());
        _rebirthTimerate = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliZhiyuanRandOfRebirth").ToString());
        _basePinZhiRate = int.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliZhiyuanBasicRarity").ToString());
        _baseAwardsDic = DataService.GetData("zhiyuan_award.json") as Dictionary<string, object>;
    }

    /// <summary>
    /// Grade 3 uses rate 3 and grade 2 uses rate 2. Every other grade, including 1, 0 or anything
    /// above 3, falls back to rate 1.
    /// </summary>
    private int getAwardsRateByCmGrade(int grade)
    {
        if (grade == 3)
        {
            return _gradeAwardsRate3;
        }
        else if (grade == 2)
        {
            return _gradeAwardsRate2;
        }
        else
        {
            return _gradeAwardsRate1;
        }
    }

    //卡牌信息界面发生更改 service将卡牌升级更新   或   卡牌过滤删选时
    private void refreshInfoAfterDevelopCard(CardModel cm)
    {
        // The changed card is not used here; the whole preview is rebuilt from the slots.
        RefreshAllAwardDatas();
    }

    //刷新预览数值（清0）然后重新遍历选中的卡牌，显示需要奖励的数值
    public void RefreshAllAwardDatas()
    {
        //清空历史：
        foreach (KeyValuePair<awardYlType, Dictionary<AwardType, AwardData>> keyV in _totalYlAwards)
        {
            // Amounts are set to 0 in place, so a row's award types and their UI items stay, and a
            // type no card gives any more shows 0.
            Dictionary<AwardType, AwardData> temptDictionary = keyV.Value;
            foreach (KeyValuePair<AwardType, AwardData> keyV1 in temptDictionary)
            {
                keyV1.Value.num = 0;
            }
        }
        for (int i = 0; i < slots.Length; i++)
        {
            Transform cardTF = slots[i].transform.FindChild("shiliSupportFriends_card");
            CardGroupAndShiLiZJSlotCtrl slot = slotCtrls[i];
            // Slots that cannot be used are skipped. This includes slots filled from the server
            // reply or locked after confirming, so only cards newly chosen on this screen are
            // counted.
            if (!slot.isSlotCanUse)
                continue;
            if (cardTF != null)
            {
                LoadCardBase loadCardBase = cardTF.GetComponent<LoadCardBase>();
                PreviewAwards(loadCardBase);
            }
        }
        // The UI is updated only after every card has been added up, so each label shows the final
        // sum.
        refreshAwardYlUI();
        // 更新详情列表
        RefreshCardInfoList();
    }

    //根据loadcardbase 来预览奖励
    public void PreviewAwards(LoadCardBase loadCardBase)
    {
        CardModel cm = loadCardBase.cm;
        if (cm == null)
        {
            Debug.LogError("err: cm == null");
            return;
        }
        List<AwardData> rarityAwards = null;
        // Base rewards come from the card's rarity. If that rarity has no entry, the method logs
        // an error and returns, and the card adds nothing to any row.
        if (_baseAwardsDic.ContainsKey(cm.rarity.ToString()))
        {
            Dictionary<string, object> netRstDic = _baseAwardsDic[cm.rarity.ToString()] as Dictionary<string, object>;
            rarityAwards = AwardSystem.PreviewAwardsByNetString(netRstDic["resource"].ToString());
        }
        if (rarityAwards == null)
        {
            Debug.LogError("没有此稀有度的基础奖励");
            return;
        }

        List<AwardData> levelAwards = new List<AwardData>();   //     等级( 数量倍率*等级倍率*技能配表基础奖励数量)
        List<AwardData> rebirthAwards = new List<AwardData>(); //     转生( 数量倍率*转生倍率*技能配表基础奖励数量)
        List<AwardData> rarityResultAwards = new List<AwardData>();

        for (int i = 0; i < rarityAwards.Count; i++)  //算出预览界面的奖励基础值：
        {
            AwardData rArData = rarityAwards[i];
            int curAwardCount = rArData.num; //当前基础值
            int cardGradeAwardsRate = getAwardsRateByCmGrade((int)cm.grade);//当前卡牌初始星级对应的基础奖励倍率
            // All three rows scale the base amount by _basePinZhiRate. Worked example: base 10,
            // _basePinZhiRate 2, grade 3 rate 5 gives 100. Level 4 with _levelRate 3 gives
            // 10*2*4*3=240. One rebirth with rate 6 gives 120. That award type's total is 460.
            // Level 0 or no rebirths give 0 in those rows.
            int resultRarity = (int)(curAwardCount * _basePinZhiRate * cardGradeAwardsRate);
            int resultLevel = (int)(curAwardCount * _basePinZhiRate * cm.develop_level * _levelRate);
            int resultRebirth = (int)(curAwardCount * _basePinZhiRate * (int)cm.rebirthTimes * _rebirthTimerate);
            AwardData aData = new AwardData(rArData.type, resultRarity, rArData.id);
            rarityResultAwards.Add(aData);
            aData = new AwardData(rArData.type, resultLevel, rArData.id);
            levelAwards.Add(aData);
            aData = new AwardData(rArData.type, resultRebirth, rArData.id);
            rebirthAwards.Add(aData);
        }

        Dictionary<awardYlType, Dictionary<AwardType, AwardData>> awardByYLTypeDic = new Dictionary<awardYlType, Dictionary<AwardType, AwardData>>();
        Dictionary<AwardType, AwardData> rarityDirAward = new Dictionary<AwardType, AwardData>();
        Dictionary<AwardType, AwardData> levelDirAward = new Dictionary<AwardType, AwardData>();
        Dictionary<AwardType, AwardData> rebirthDirAward = new Dictionary<AwardType, AwardData>();
        Dictionary<AwardType, AwardData> totalDirAward = new Dictionary<AwardType, AwardData>();
        // Dictionary.Add in the three row loops needs the base list to hold at most one entry per
        // AwardType, or it throws. The total row uses addAwardTotalDictionary, which adds entries
        // of the same type together.
        if (rarityResultAwards != null) // 稀有度处理
        {
            for (int i = 0; i < rarityResultAwards.Count; i++)  //算出预览界面的奖励基础值：
            {
                rarityDirAward.Add(rarityResultAwards[i].type, rarityResultAwards[i]);
                addAwardTotalDictionary(totalDirAward, rarityResultAwards[i].type, rarityResultAwards[i]);
            }
            awardByYLTypeDic.Add(awardYlType.Rarity, rarityDirAward);
        }
        if (levelAwards != null)    // 等级处理
        {
            for (int i = 0; i < levelAwards.Count; i++)  //算出预览界面的奖励基础值：
            {
                levelDirAward.Add(levelAwards[i].type, levelAwards[i]);
                addAwardTotalDictionary(totalDirAward, levelAwards[i].type, levelAwards[i]);
            }
            awardByYLTypeDic.Add(awardYlType.Level, levelDirAward);
        }
        if (rebirthAwards != null)   // 转生处理
        {
            for (int i = 0; i < rebirthAwards.Count; i++)  //算出预览界面的奖励基础值：
            {
                rebirthDirAward.Add(rebirthAwards[i].type, rebirthAwards[i]);
                addAwardTotalDictionary(totalDirAward, rebirthAwards[i].type, rebirthAwards[i]);
            }
            awardByYLTypeDic.Add(awardYlType.RebirthTime, rebirthDirAward);
        }

        // For the first card after startup, its dictionaries are stored as the row totals. Later
        // cards are added into them. For example, a card totalling 460 of one type and another
        // totalling 200 give 660.
        if (_totalYlAwards.ContainsKey(awardYlType.Rarity))
        {
            refreshTotalAwardsByYLType(awardYlType.Rarity, rarityDirAward);        // 稀有度处理
        }
        else
        {
            _totalYlAwards.Add(awardYlType.Rarity, rarityDirAward);
        }
        if (_totalYlAwards.ContainsKey(awardYlType.Level))
        {
            refreshTotalAwardsByYLType(awardYlType.Level, levelDirAward);        // 等级处理
        }
        else
        {
            _totalYlAwards.Add(awardYlType.Level, levelDirAward);
        }
        if (_totalYlAwards.ContainsKey(awardYlType.RebirthTime))
        {
            refreshTotalAwardsByYLType(awardYlType.RebirthTime, rebirthDirAward);    // 转生处理
        }
        else
        {
            _totalYlAwards.Add(awardYlType.RebirthTime, rebirthDirAward);
        }
        if (_totalYlAwards.ContainsKey(awardYlType.Total))
        {
            refreshTotalAwardsByYLType(awardYlType.Total, totalDirAward);            // total处理
        }
        else
        {
            _totalYlAwards.Add(awardYlType.Total, totalDirAward);
        }
    }

    /// <summary>
    /// The first entry of a type is a copy, so the += for later entries changes only the total row
    /// and not the AwardData objects held by the rarity, level and rebirth rows.
    /// </summary>
    private void addAwardTotalDictionary(Dictionary<AwardType, AwardData> dic, AwardType type, AwardData data)
    {
        if (dic.ContainsKey(type))
        {
            dic[type].num += data.num;
        }
        else
        {
            dic.Add(type, new AwardData(data.type, data.num, data.id));
        }
    }

    // 奖励显示数值的加法
    private void refreshTotalAwardsByYLType(awardYlType ylType, Dictionary<AwardType, AwardData> newAward)
    {
        // Adds each new amount to the stored amount of the same award type. A type the row has not
        // seen is stored as the passed object.
        Dictionary<AwardType, AwardData> curAwardDic = _totalYlAwards[ylType];
        Dictionary<AwardType, AwardData>.Enumerator enumy = newAward.GetEnumerator();
        while (enumy.MoveNext())
        {
            AwardType atType = enumy.Current.Key;
            if (curAwardDic.ContainsKey(atType))
            {
                curAwardDic[atType].num += enumy.Current.Value.num;
            }
            else
            {
                curAwardDic.Add(atType, enumy.Current.Value);
            }
        }
    }

    /// <summary>
    /// Sends each row to its own anchor. The total row uses scale 0.7 and the others use the
    /// default 0.8.
    /// </summary>
    private void refreshAwardYlUI()
    {
        //吧新的数据show出来
        foreach (KeyValuePair<awardYlType, Dictionary<AwardType, AwardData>> keyV in _totalYlAwards)
        {
            Dictionary<AwardType, AwardData> temptDictionary = keyV.Value;
            awardYlType tempType = keyV.Key;

            if (tempType == awardYlType.Rarity) // 稀有度处理
            {
                refreshUIByType(tempType, temptDictionary, awardYlRarityAnchor);
            }
            else if (tempType == awardYlType.Level) // 等级处理
            {
                refreshUIByType(tempType, temptDictionary, awardYlLevelAnchor);
            }
            if (tempType == awardYlType.RebirthTime) // 转生处理
            {
                refreshUIByType(tempType, temptDictionary, awardYlRebirthTimeAnchor);
            }
            if (tempType == awardYlType.Total) // total处理
            {
                refreshUIByType(tempType, temptDictionary, awardYlTotalAnchor, 0.7f);
            }
        }
    }

    //检测是否有新增奖励需要动态添加
    private void refreshUIByType(awardYlType ylType, Dictionary<AwardType, AwardData> awards, GameObject awardAnchor, float awardScale = 0.8f)
    {
        // The controllers for a row are looked up, or a new dictionary is started when the row is
        // drawn for the first time.
        Dictionary<AwardType, AwardItemUICtrl> currAwardItemCtrlDic = null;     //当前item ctrl
        if (_currAwardItemCtrl.ContainsKey(ylType))
        {
            currAwardItemCtrlDic = _currAwardItemCtrl[ylType];
        }
        else
        {
            currAwardItemCtrlDic = new Dictionary<AwardType, AwardItemUICtrl>();
        }
        Dictionary<AwardType, AwardData>.Enumerator enumy = awards.GetEnumerator();
        while (enumy.MoveNext())
        {
            AwardType atType = enumy.Current.Key;
            if (currAwardItemCtrlDic.ContainsKey(atType))     //如果已经存在了  直接设置数值
            {
                currAwardItemCtrlDic[atType].labelNum.text = awards[atType].num.ToString();
            }
            else    //动态不存在  创建
            {
                // New items are created under the anchor, and the anchor's UIGrid is asked to
                // reposition them. The anchor must have a UIGrid component.
                GameObject itemObj = AwardItemUICtrl.ShowCost(awards[atType], awardAnchor, Vector3.zero, -10, awardScale);
                awardAnchor.GetComponent<UIGrid>().repositionNow = true;
                currAwardItemCtrlDic.Add(atType, itemObj.GetComponent<AwardItemUICtrl>());
            }
        }
        // A newly started dictionary is stored here, after the loop, so the next refresh reuses
        // the items it created.
        if (!_currAwardItemCtrl.ContainsKey(ylType))
        {
            _currAwardItemCtrl.Add(ylType, currAwardItemCtrlDic);
        }
    }


    void OnClickConfirmSupport()
    {
        if (currPlayerInfo == null || currPlayerInfo.playerId == 0)
        {
            Debug.LogError("playerid == 0");
            return;
        }
        string parameters = currPlayerInfo.playerId.ToString();
        // Adds the pcId of each card in a usable slot to the player id. For example, player 123
        // with cards 7 and 9 gives "123,7,9". Locked slots are not sent again.
        for (int i = 0; i < slots.Length; i++)
        {
            Transform cardTF = slots[i].transform.FindChild("shiliSupportFriends_card");
            CardGroupAndShiLiZJSlotCtrl slot = slotCtrls[i];
            if(!slot.isSlotCanUse)
                continue;
            if (cardTF != null)
            {
                LoadCardBase loadCardBase = cardTF.GetComponent<LoadCardBase>();
                if (loadCardBase != null)
                {
                    parameters += "," + loadCardBase.cm.pcId;
                }
            }
        }
        // Set just before the request and cleared first thing in the callback.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ConfirmSupportFriends, false, parameters, delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            NetLoading.needShowAwardsDialog = false;
            int code = int.Parse(rst["result_out"].ToString());
            if (code == 0)
            {
                // Collects only the support records for currPlayerInfo, keyed by pcId, so each
                // slot's card can find its own end time.
                Dictionary<int, YuanJunData> yuanJunDicMine = new Dictionary<int, YuanJunData>();
                string jsonData = rst["zhiyuan_info"].ToString();
                ShiLiCardSystem.inst.RefreshDicYuanJunOtherByNetRst(jsonData);
                Dictionary<int, YuanJunData> yuanJunDicOther = ShiLiCardSystem.inst.GetYuanJunOtherDic;
                Dictionary<int, YuanJunData>.Enumerator enumyTemp = yuanJunDicOther.GetEnumerator();
                while (enumyTemp.MoveNext())
                {
                    YuanJunData yjData = enumyTemp.Current.Value;
                    int yuanJunPcid = enumyTemp.Current.Key;
                    if (yjData.playerId != currPlayerInfo.playerId)
                        continue;
                    if (!yuanJunDicMine.ContainsKey(yuanJunPcid))
                    {
                        yuanJunDicMine.Add(yuanJunPcid, yjData);
                    }
                }
                // Every slot that holds a card is locked and its card hidden, including slots that
                // were locked before. A countdown starts only when the reply has a record for that
                // card's pcId.
                for (int i = 0; i < slots.Length; i++)
                {
                    Transform cardTF = slots[i].transform.FindChild("shiliSupportFriends_card");
                    CardGroupAndShiLiZJSlotCtrl slot = slotCtrls[i];
                    if (cardTF != null)
                    {
                        slot.SetSlotCanUse(false, true, Strings._(Strings.SupportIngTip));   // 设置卡槽怯光、旁白、文字
                        slot.RefreshCardStatus(false);  // 确认支援调用隐藏卡牌
                        int pcid = cardTF.GetComponent<LoadCardBase>().cm.pcId;
                        if (yuanJunDicMine.ContainsKey(pcid))
                        {
                            slot.TimeCountDown(yuanJunDicMine[pcid].endTime);
                        }
                    }
                }
                // Result 0 shows the success message. Each listed error code shows its own
                // message, and any other code shows nothing.
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailedSuccess));
            }
            else if (code == 1008)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed1));
            }
            else if (code == 1006)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed2));
            }
            else if (code == 1002)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed3));
            }
            else if (code == 1003)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed4));
            }
            else if (code == 1004)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed5));
            }
            else if (code == 1007)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed6));
            }
            else if (code == 1005)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed7));
            }
            else if (code == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed8));
            }
            else if (code == 1009)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed9));
            }
        }, null, true);
    }

    // 在详情里面滑出的卡牌列表 
    private void RefreshCardInfoList()
    {
        // Collects the LoadCardBase of each slot's card in slot order. Each card's
        // ClickCardBehaviour gets the same list object before that card is added to it, so every
        // card that has a LoadCardBase must also have a ClickCardBehaviour.
        List<LoadCardBase> inventoryOfZhiyuanCards = new List<LoadCardBase>();

        for (int i = 0; i < slots.Length; i++)
        {
            Transform cardTF = slots[i].transform.FindChild("shiliSupportFriends_card");
            LoadCardBase loadCardBase = null;
            if (cardTF)
            {
                loadCardBase = cardTF.GetComponent<LoadCardBase>();
            }
            if (loadCardBase != null)
            {
                loadCardBase.GetComponent<ClickCardBehaviour>().willShowInfoWithScripts(inventoryOfZhiyuanCards);
                inventoryOfZhiyuanCards.Add(loadCardBase);
            }
        }
    }

    void OnDestroy()
    {
        // Clears the static reference so inst does not point to a destroyed component.
        _inst = null;
    }
}
