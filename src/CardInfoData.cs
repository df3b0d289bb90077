/*
 * Stores card stats as serializable records in a CardInfo asset loaded from Resources and gives
 * lookup by id through a lazily created CardInfoManager. InitCardInfo maps each card id to its
 * index in Data, and GetCardData and GetRandomCard read through that map and the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CardData
{
    public int id;

    public int strength;
    public int intelligence;
    public float agile;
    public float moveSpeed;
    public int maxHealthPoint;
    public int healthPoint;
    public float normalVolectiy;

    public int cost;
    public int rarity;
    public int level;

    public BattleLogic.CardFaction faction;      //阵营
    public CardKindBig type;                   //类型
    public CardNation nation;                  //国家

    public string name;
    public Vector2 coordinary;

    public float attackRange;
    public float critRate;
    public float hitRate;
    public float tenacity;
    public float dodgeRate;
    
}

public class CardInfo : ScriptableObject
{
    public List<CardData> Data;
    public List<CardData> RedFactionCards;
    public List<CardData> BlueFactionCards;
}

public class CardInfoManager
{
    CardInfo _cardInfo;

    /// <summary>
    /// Keys are card ids cast to uint; values are indices into _cardInfo.Data.
    /// </summary>
    Dictionary<uint, int> _mapIDtoCardData = new Dictionary<uint, int>();

    private static CardInfoManager _instance = null;

    public void InitCardInfo()
    {
        UnityEngine.Object obj = Resources.Load("CardInfo");
        _cardInfo = obj as CardInfo;

        for (int i = 0; i < _cardInfo.Data.Count; i++)
        {
            uint id = (uint)_cardInfo.Data[i].id;
            // With duplicate ids the first entry wins; later entries are reachable only by index.
            if(!_mapIDtoCardData.ContainsKey(id))
            {
                _mapIDtoCardData.Add(id, i);
            }            
        }
    }

    public CardData GetCardData(uint id)
    {
        if(_mapIDtoCardData.ContainsKey(id))
        {
            return _cardInfo.Data[_mapIDtoCardData[id]];
        }

        // Returns null for an unknown id instead of throwing.
        return null;        
    }

    public int GetRandomCard()
    {
        // The int overload of Random.Range excludes its upper bound, so the index stays within
        // Data.
        int index = UnityEngine.Random.Range(0, _cardInfo.Data.Count);
        return _cardInfo.Data[index].id;
    }
    
    public CardInfo CardInfo
    {
        get
        {
            return _cardInfo;
        }

    }

    /// <summary>
    /// Creates the manager and loads the asset on the first call; all later calls share that
    /// instance.
    /// </summary>
    public static CardInfoManager GetInst()
    {
        if (_instance == null)
        {
            _instance = new CardInfoManager();
            _instance.InitCardInfo();
        }
        return _instance;
    }
}
