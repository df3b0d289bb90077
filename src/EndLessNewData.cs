/*
 * Tracks one endless run. A 1-based group counter walks first through the opponent players in
 * enemyPlayerIdList and then through the boss line-ups in listBoss. TiBuList holds every own card
 * with its remaining hp and deployed flag. GetCurrentEnemies, GetCurrentLevelName and
 * GetNumDefense all derive the stage from that same counter, so MoveNextBattle must be called
 * between battles. GetCurrentOwnCards builds the own team from deployed cards, tops it up from
 * living substitutes, and writes hp and slot positions onto the card models it returns.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class EndLessNewData
{
    public  List<int>                        FuHuoCost                = new List<int>();
    public Dictionary<int, AwardData> FuHuoCostListYuanBao = new Dictionary<int, AwardData>();
    public Dictionary<int, AwardData> FuHuoCostListZiHun = new Dictionary<int, AwardData>();
    public int    curHasBattleNum;                                 //已经挑战的关卡数
    public int    numOfBigGroup;                                   //基础关卡总数
    public Dictionary<int, RoleData> groupDic;
    public List<EndLessCardData>             TiBuList;
    public List<int>                         enemyPlayerIdList;
    public List<List<CardModel>>             listBoss;
    /// <summary>
    /// Starts at 1, and every index derived from it subtracts 1.
    /// </summary>
    private int                              _curGroupNum = 1;
    public  int                              fuHuoLingNum;
    public  int                              killNum;
    public  int                              beginTime;
    /// <summary>
    /// Stored as an ObscuredInt; HealthBottle converts it implicitly to and from int.
    /// </summary>
    ObscuredInt                              _healthBottle;          //血瓶的数量

    public int HealthBottle
    {
        get { return _healthBottle; }
        set { _healthBottle = value; }
    }

    public  int                              killNumInThisGroup;


    /// <summary>
    /// 下一场战斗
    /// </summary>
    public void MoveNextBattle()
    {
        _curGroupNum++;
    }


    public int curGroupNum { get { return _curGroupNum; } set { _curGroupNum = value; } }
    
    /// <summary>
    /// 获取当前阵容
    /// </summary>
    /// <param name="otherPlayerGroup">this参数会返回当前敌人阵容的信息（如attack/hp等）</param>
    /// <returns>当前敌人的阵容</returns>
    public List<CardModel> GetCurrentEnemies(ref CardGroupModel otherPlayerGroup)
    {
        // Indexes 0 to enemyPlayerIdList.Count-1 select a player opponent, and higher ones
        // continue into listBoss. For example, with 3 players and 2 bosses, group 4 gives
        // bossIndex 0, and group 6 gives bossIndex 2 and a null result.
        int i = _curGroupNum - 1;
        List<CardModel> curEnemies = null;
        // Cleared first, so a boss stage or an out-of-range stage hands back no opponent group.
        otherPlayerGroup = null;

        if (i < enemyPlayerIdList.Count)
        {
            RoleData roleData = OtherPlayerHelper.GetData(groupDic, enemyPlayerIdList[i]);
            curEnemies = roleData.otherPlayerGroup.GetCardModelList();
            otherPlayerGroup = roleData.otherPlayerGroup;
        }
        else  // boss修罗挑战
        {
            int bossIndex = i - enemyPlayerIdList.Count;

            if (bossIndex < listBoss.Count)
            {
                curEnemies = listBoss[bossIndex];
            }
        }

        return curEnemies;
    }

    /// <summary>
    /// 根据pcid获取卡牌数据
    /// </summary>
    /// <param name="pcId"></param>
    /// <returns></returns>
    public EndLessCardData GetCardDataByPcid(int pcId)
    {
        // TiBuList holds both deployed and substitute cards. The first card whose cardId matches
        // is returned, or null if none does.
        foreach (EndLessCardData card in TiBuList)
        {
            if (card.cardId == pcId) return card;
        }

        return null;
    }

    /// <summary>
    /// 得到出战阵容
    /// </summary>
    /// <returns></returns>
    public List<EndLessCardData> GetDataInBattle()
    {
        List<EndLessCardData> listCards = new List<EndLessCardData>();
        foreach (EndLessCardData card in TiBuList)
        {
            // Deployed cards are returned whatever their hp; AddInBattleCards is where dead ones
            // are taken off the team.
            if (card.isChuZhan)
            {
                    listCards.Add(card);
            }
        }

        return listCards;
    }

    /// <summary>
    /// 得到替补阵容
    /// </summary>
    /// <returns></returns>
    public List<EndLessCardData> GetDataInSubstitute()
    {
        List<EndLessCardData> listCards = new List<EndLessCardData>();
        foreach (EndLessCardData card in TiBuList)
        {
            if (!card.isChuZhan && card.cardHp > 0)
            {
                listCards.Add(card);
            }
        }

        return listCards;
    }

    /// <summary>
    /// 当前关卡序号描述，最后一关附加";-1"
    /// </summary>
    /// <returns></returns>
    public string GetNumDefense()
    {
        int i                                            =  _curGroupNum - 1;
        int bossNum = listBoss.Count;
        // The last stage has index enemyPlayerIdList.Count + listBoss.Count - 1. For example, with
        // 3 players, 2 bosses and curHasBattleNum 10, groups 1-4 give "11" to "14" and group 5
        // gives "15;-1".
        if (i < enemyPlayerIdList.Count + bossNum -1)
        {
            return (curGroupNum + curHasBattleNum).ToString();
        }
        else
        {
            return (curGroupNum + curHasBattleNum) + ";-1";
        }
    }

    /// <summary>
    /// 当前关卡名称
    /// </summary>
    /// <returns></returns>
    public string GetCurrentLevelName()
    {
        int i = _curGroupNum - 1;
        // Player stages are named after the opponent's NickName and boss stages take
        // Common.RandomName(), both numbered with the same offset as GetNumDefense.
        if (i < enemyPlayerIdList.Count)
        {
            RoleData roleData = OtherPlayerHelper.GetData(groupDic, enemyPlayerIdList[i]);       
            return ((curGroupNum + curHasBattleNum) + "." + roleData.NickName); 
        }else return ((curGroupNum + curHasBattleNum) + "." + Common.RandomName());
    }

    /// <summary>
    /// 添加出战武将
    /// </summary>
    /// <returns></returns>
    List<CardModel> AddInBattleCards()
    {
        List<CardModel> currentCardModels = new List<CardModel>();
        List<EndLessCardData> listCards = GetDataInBattle();
        foreach (EndLessCardData card in listCards)
        {
            CardModel ownDayMingCardByPCId = CardSystem.GetInstance().GetOwnCardByPCId(card.cardId);

            if (ownDayMingCardByPCId != null)
            {
                if (card.cardHp > 0)
                {
                    // The card's stored hp is copied onto the model the card system returns, and
                    // that model goes into the team.
                    ownDayMingCardByPCId.endlessCurHp = card.cardHp;
                    currentCardModels.Add(ownDayMingCardByPCId);
                    // Stops at five cards, so deployed cards after the fifth are neither added nor
                    // checked for death.
                    if (currentCardModels.Count >= 5)
                        break;
                }
                else
                {
                    // A deployed card with no hp left is taken off the team and marked dead, so
                    // GetDataInSubstitute also passes it over.
                    card.isChuZhan = false;
                    card.cardState = EndLessCardState.dead;
                }
            }
            else
            {
                Debug.LogError("err! 没有找到此出战武将！");
            }
        }

        return currentCardModels;
    }
    /// <summary>
    /// 添加选中的替补武将（隐藏）
    /// </summary>
    /// <returns></returns>
    List<CardModel> AddSubstituteCards(int compCount)
    {
        List<CardModel> currentCardModels = new List<CardModel>();
        List<EndLessCardData> listCards = GetDataInSubstitute();
        foreach (EndLessCardData card in listCards)
        {
            CardModel ownDayMingCardByPCId = CardSystem.GetInstance().GetOwnCardByPCId(card.cardId);

            if (ownDayMingCardByPCId != null)
            {
                if (card.cardHp > 0)
                {
                    ownDayMingCardByPCId.endlessCurHp = card.cardHp;
                    currentCardModels.Add(ownDayMingCardByPCId);
                    // A chosen substitute is promoted to deployed, so later calls count it as in
                    // battle.
                    card.isChuZhan = true;
                    card.cardState = EndLessCardState.none;
                    // compCount is at least 1 here, because the caller only asks when fewer than
                    // five cards were found.
                    if(currentCardModels.Count>=compCount)
                        break;
                }
                else
                {
                    card.isChuZhan = false;
                    card.cardState = EndLessCardState.dead;
                }
            }
            else
            {
                Debug.LogError("err! 没有找到此出战武将！");
            }
        }

        return currentCardModels;
    }
    /// <summary>
    /// 获取出战5将，不足时由替补补齐
    /// </summary>
    /// <returns></returns>
    public List<CardModel> GetCurrentOwnCards()
    {
        List<CardModel> currentCardModels = new List<CardModel>();

        //预先加入出站武将，在替补上场
        currentCardModels.AddRange(AddInBattleCards());

        if (currentCardModels.Count < 5)
        {
            // For example, 3 living deployed cards give cCount 2, so up to two substitutes are
            // promoted in TiBuList order.
            int cCount = 5 - currentCardModels.Count;
            currentCardModels.AddRange(AddSubstituteCards(cCount));
        }

        List<CardModel> listCard = Common.FillCardGroupWithNull(currentCardModels);
        // The slot index becomes the x of endlessPos, and null slots are skipped.
        for (int i = 0; i < listCard.Count; i++)
        {
            if (listCard[i] != null)
            {
                listCard[i].endlessPos = new Vector2(i, 0);
            }
        }

        return listCard;
    }
}
