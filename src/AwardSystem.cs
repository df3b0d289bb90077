/*
 * Turns award data from server results into lists of AwardData and offers helpers to query those
 * lists. Values read from a result dictionary under the preview and sub-award keys go straight to
 * the comma-triple parser. The main key's value is wrapped into a JSON array, and each inner list
 * is routed by its first element to the triple parser, the equipment parser or a positional field
 * reader. Each parser appends to the caller's list, so entries keep the order they are parsed in,
 * with some merging of repeated items. Card and equipment entries are built by CardModel and
 * EquipModel initialisers before being wrapped in AwardData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

public class AwardSystem
{
    /// <summary>
    /// Sub-awards use the same triple format as previews and are read from awardKey.
    /// </summary>
    public static List<AwardData> SubAwardsByNetRst(Dictionary<string, object> dicNetRst, string awardKey = "s_subawards")
    {
        return DeserializeAwardsByNetRst(dicNetRst, true, awardKey);//如果传入其他值，适合没有s_awards的情况。
    }

    /// <summary>
    /// Only this entry point takes the JSON path, which can mix triple, equipment and positional
    /// lists.
    /// </summary>
    public static List<AwardData> GetAwardsByNetRst(Dictionary<string, object> dicNetRst, string awardKey = "s_awards")
    {
        return DeserializeAwardsByNetRst(dicNetRst, false, awardKey);//如果传入其他值，适合没有s_awards的情况。
    }

    /// <summary>
    /// With mergeSameCard false, a card triple with a count above one is split into single cards.
    /// </summary>
    public static List<AwardData> PreviewAwardsByNetRst(Dictionary<string, object> dicNetRst, bool mergeSameCard = false, string awardKey = "s_awards_yl")
    {
        return DeserializeAwardsByNetRst(dicNetRst, true, awardKey, mergeSameCard);
    }

    /// <summary>
    /// Parses a raw triple string directly, without a result dictionary. It returns a list that may
    /// be empty.
    /// </summary>
    public static List<AwardData> PreviewAwardsByNetString(String sAwards, bool mergeSame = false)
    {
        List<AwardData> dicRst = new List<AwardData>();
        DesearializeAndAddAwardNew(dicRst, sAwards, mergeSame);
        return dicRst;
    }

    /** 
     * 获得奖励系统
     * 1. 格式 s_awards = {{"jinbi", 200}, { "card", 1, 1234, 789 }}
     * 2. 内容存储：存储为 AwardData的 List
     */
    private static List<AwardData> DeserializeAwardsByNetRst(Dictionary<string, object> dicNetRst, bool isYuLan, string awardKey, bool mergeSameCard = false)
    {
        List<AwardData> dicRst = new List<AwardData>();
        // A null result, or a missing or null key, yields an empty list rather than null.
        if (dicNetRst == null)
        {
            return dicRst;
        }
        //奖励反序列化
        if (dicNetRst.ContainsKey(awardKey) && dicNetRst[awardKey] != null)
        {
            string sAwards = dicNetRst[awardKey].ToString();
            if (isYuLan)
            { 
                DesearializeAndAddAwardNew(dicRst, sAwards, mergeSameCard);
            }
            else
            {
                // Wrapping in brackets lets a value such as [..],[..] parse as a single list of
                // lists.
                sAwards = @"[" + sAwards + "]";//根据Json提供，确认这样添加[]
                List<Object> lsAwards = MiniJSON.Json.Deserialize(sAwards) as List<Object>;
                for (int i = 0; i < lsAwards.Count; i++)
                {
                    // Elements that are not lists are logged and skipped. Empty lists are skipped
                    // silently.
                    List<Object> inner = lsAwards[i] as List<Object>;
                    if (inner == null)
                    {
                        Debug.LogError("err! lsAwards == null");
                    }
                    else
                    {
                        if (inner.Count == 0)
                            continue;

                        string sType = inner[0].ToString();
                        // Only the first element is inspected. A new# or equ# marker means that
                        // element is a whole encoded string; anything else is read as a positional
                        // list.
                        if (sType.Contains("new#"))
                        {
                            string sAwardNew = inner[0].ToString();
                            DesearializeAndAddAwardNew(dicRst, sAwardNew, mergeSameCard);
                        }
                        else if (sType.Contains("equ#"))
                        {
                            string sAwardEqu = inner[0].ToString();
                            DesearializeEqipAward(dicRst, sAwardEqu);
                        }
                        else
                        {
                            DesearializeAndAddAward(dicRst, inner);
                        }
                    }
                }
            }
        }
        return dicRst;
    }

    private static void DesearializeAndAddAwardNew(List<AwardData> awards, String s_awards_new, bool mergeSameCard)
    {
        // inner holds the flat type, id and num values. innerCards holds optional card strings
        // from a third #-separated segment.
        string[] inner = null;
        string[] innerCards = null;
        if (s_awards_new.Contains("#"))
        {
            // With a marker, only the text between the first and second # holds triples, e.g.
            // "new#a,b,c" gives [a,b,c].
            string[] tmp = s_awards_new.Split('#');
            inner = tmp[1].Split(',');

            if (tmp.Length >= 3)// 有 卡牌鉴定系统生成的 奖励卡
            {
                Debug.LogError("已放弃！ err! 奖励内容出错！");
                // Card strings in this segment are separated by ';' and are still processed after
                // the error is logged.
                innerCards = tmp[2].Split(';');
            }
        }
        else
        {
            inner = s_awards_new.Split(',');
        }
        // If the field count is not divisible by three, all triples are skipped. Any non-numeric
        // field makes int.Parse throw.
        if (inner != null && inner.Length % 3 == 0)
        {
            int k = 0;
            while (k < inner.Length)
            {
                AwardType type = (AwardType)int.Parse(inner[k++]);
                int id = int.Parse(inner[k++]);
                int num = int.Parse(inner[k++]);

                // Example: a card triple with num 3 and mergeSameCard false adds three entries of
                // num 1 with the same id. With mergeSameCard true it adds one entry of num 3.
                if (type == AwardType.Card && num > 1 && !mergeSameCard)
                {// 对于重复数目的卡牌，拆分为单个来显示！
                    for (int l = 0; l < num; l++)
                    {
                        AwardData ad = new AwardData(type, 1, id);
                        if (!ad.constructError && ad.num != 0)
                        {
                            awards.Add(ad);
                        }
                    }
                }
                else
                { // 不是卡牌，则普通加入
                    AwardData ad = new AwardData(type, num, id);
                    // Entries that failed to construct, or whose num is 0 after construction, are
                    // dropped.
                    if (!ad.constructError && ad.num != 0)
                    {
                        bool isExist = false;
                        // Only EquipCaiLiao entries are merged: a later triple with the same id
                        // adds its num to the earlier entry, e.g. id 7 with 2 and then 3 leaves
                        // one entry of 5.
                        if (ad.type == AwardType.EquipCaiLiao)
                        {
                            for (int n = 0; n < awards.Count; n++)
                            {
                                if (awards[n].type == ad.type && awards[n].id == ad.id)
                                {
                                    awards[n].num += ad.num;
                                    isExist = true;
                                    break;
                                }
                            } 
                        }
                        if (!isExist)
                        {
                            awards.Add(ad);
                        }
                    }
                }
            }
        }

        if (innerCards != null)
        {
            for (int j = 0; j < innerCards.Length; j++)
            {
                if (string.IsNullOrEmpty(innerCards[j]))
                {
                    continue;
                }
                // Each card entry needs at least two comma fields. The first is the base card id,
                // and 0 skips the entry; the whole entry string is what the card initialiser
                // parses.
                string[] strs = innerCards[j].Split(',');
                int baseCardId = int.Parse(strs[0]);
                string specialCardStr = strs[1];
                if (baseCardId != 0)
                {
                    CardModel card = new CardModel().InitPlayerCardWithNetString(innerCards[j], BattleLogic.CardFaction.Red, false);// 此处其实没有用到fac
                    AwardData ad = new AwardData(card);
                    if (!ad.constructError)
                    {
                        awards.Add(ad);
                    }
                }
            }
        }
    }

    private static void DesearializeAndAddAward(List<AwardData> awards, List<Object> lsAwards)
    {
        // A two-element list is a card-only award: the base card id, then the card string.
        if (lsAwards.Count == 2)
        {
            Debug.Log("GetAwardsByNetRst： 只有卡牌奖励");
            int baseCardId = int.Parse(lsAwards[0].ToString());
            if (baseCardId != 0)
            {
                string specialCardStr = lsAwards[1].ToString();
                //Note!!! 卡牌反序列化过程
                //适合CardModel(阵卡、或者玩家拥有的部分卡）的基础数据的初始化
                CardModel card = new CardModel().InitPlayerCardWithNetString(specialCardStr, BattleLogic.CardFaction.Red, false);// 此处其实没有用到fac
                AwardData ad = new AwardData(card);
                awards.Add(ad);
            }
        }
        else
        {
            // Otherwise at least 15 positional fields are required, read in fixed order. A 16th
            // field, when present, is the army point value.
            int idx = 0;
            int s_gol = int.Parse(lsAwards[idx++].ToString());      // idx=0
            int s_yua = int.Parse(lsAwards[idx++].ToString());      // idx=1
            int s_sol = int.Parse(lsAwards[idx++].ToString());      // idx=2
            int s_cao = int.Parse(lsAwards[idx++].ToString());      // idx=3
            int s_exp = int.Parse(lsAwards[idx++].ToString());      // idx=4
            int s_shq = int.Parse(lsAwards[idx++].ToString());      // idx=5
            int s_bao = int.Parse(lsAwards[idx++].ToString());      // idx=6
            int s_swd = int.Parse(lsAwards[idx++].ToString());      // idx=7
            int s_vsl = int.Parse(lsAwards[idx++].ToString());      // idx=8
            int s_jnn = int.Parse(lsAwards[idx++].ToString());      // idx=9
            int s_jnd = int.Parse(lsAwards[idx++].ToString());      // idx=10
            int s_dsi = int.Parse(lsAwards[idx++].ToString());      // idx=11
            int s_ddd = int.Parse(lsAwards[idx++].ToString());      // idx=12
            int s_bid = int.Parse(lsAwards[idx++].ToString());      // idx=13
            string s_bca = lsAwards[idx++].ToString();      // idx=14  // 基础卡牌数据序列化成字符串
            int s_army = 0;
            if (idx < lsAwards.Count)//军团商店兑换
            {
                s_army = int.Parse(lsAwards[idx++].ToString());    // idx=15
            }


            // Entries are appended in this order rather than field order, and any zero value is
            // skipped. The card comes first when s_bid is nonzero.
            if (s_bid != 0)
            {
                //Note!!! 卡牌反序列化过程
                //适合CardModel(阵卡、或者玩家拥有的部分卡）的基础数据的初始化
                CardModel card = new CardModel().InitPlayerCardWithNetString(s_bca, BattleLogic.CardFaction.Red, false);// 此处其实没有用到fac
                AwardData ad = new AwardData(card);
                awards.Add(ad);
            }
            if (s_yua != 0)
            {
                awards.Add(new AwardData(AwardType.Yuanbao, s_yua, 0));
            }

            if (s_cao != 0)
            {
                awards.Add(new AwardData(AwardType.Liangcao, s_cao, 0));
            }
            if (s_sol != 0)
            {
                awards.Add(new AwardData(AwardType.Soul, s_sol, 0));
            }
            if (s_gol != 0)
            {
                awards.Add(new AwardData(AwardType.Tongqian, s_gol, 0));
            }

            if (s_exp != 0)
            {
                awards.Add(new AwardData(AwardType.Exp, s_exp, 0));
            }
            if (s_shq != 0)
            {
                awards.Add(new AwardData(AwardType.Shiqi, s_shq, 0));
            }
            if (s_bao != 0)
            {
                awards.Add(new AwardData(AwardType.Baoshi, s_bao, 0));
            }
            if (s_swd != 0)
            {
                awards.Add(new AwardData(AwardType.Shengwang, s_swd, 0));
            }
            if (s_vsl != 0)
            {
                awards.Add(new AwardData(AwardType.Violesoul, s_vsl, 0));
            }

            // Both paired fields must be nonzero. The constructor takes the count before the id,
            // so s_jnd is the count and s_jnn the id; likewise s_ddd is the count and s_dsi the
            // id.
            if (s_jnd != 0 && s_jnn != 0)
            {
                awards.Add(new AwardData(AwardType.Jinnang, s_jnd, s_jnn));
            }
            if (s_ddd != 0 && s_dsi != 0)
            {
                awards.Add(new AwardData(AwardType.Debris, s_ddd, s_dsi));
            }
            if (s_army != 0)
            {
                awards.Add(new AwardData(AwardType.ArmyPoint, s_army, 0));
            }
        }
    }

    private static void DesearializeEqipAward(List<AwardData> awards, string s_awards_equ)
    {

        string[] inner = null;
        if (s_awards_equ.Contains("#"))
        {
            string[] tmp = s_awards_equ.Split('#');
            inner = tmp[1].Split(',');
        }
        else
        {
            inner = s_awards_equ.Split(',');
        }
        // Seven fields per equipment item: id, pEqualID, level, exp, st1, st2, st2Lv. If the field
        // count is not divisible by seven, nothing is added.
        if (inner != null && inner.Length % 7 == 0)
        {
            int k = 0;
            while (k < inner.Length)
            {
                AwardType type = AwardType.EquipMent;

                int equipId = int.Parse(inner[k++]);
                int pEqualID = int.Parse(inner[k++]);
                int equipLevel = int.Parse(inner[k++]);
                int equipExp = int.Parse(inner[k++]);
                int st1 = int.Parse(inner[k++]);
                int st2 = int.Parse(inner[k++]);
                int st2Lv = int.Parse(inner[k++]);

                // A zero in either id field skips the item, and failed constructions are also
                // dropped.
                if (equipId != 0 && pEqualID != 0)
                {
                    EquipModel em = new EquipModel().InitPlayerEquipWithInfo(equipId, pEqualID, equipLevel, equipExp, st1, st2, st2Lv);
                    AwardData ad = new AwardData(em);
                    if (!ad.constructError)
                    {
                        awards.Add(ad);
                    }
                }
            }
        }
    }

    #region AwardData data manipulate
    /// <summary>
    /// Sums num over all entries of one type. Card always returns 0; getAwardCards gives the cards
    /// instead.
    /// </summary>
    public static int getNumsByTypeExceptCard(List<AwardData> awards, AwardType type)
    {
        if (type == AwardType.Card)
        {
            return 0;
        }

        int num = 0;

        for (int i = 0; i < awards.Count; i++)
        {
            if (awards[i].type == type)
            {
                num += awards[i].num;
            }
        }
        return num;
    }
    /// <summary>
    /// Returns the CardModel of each Card entry in list order, skipping entries that have none.
    /// </summary>
    public static List<CardModel> getAwardCards(List<AwardData> awards)
    {
        List<AwardData> cards = getAwardsByType(awards, AwardType.Card);
        List<CardModel> rst = new List<CardModel>();
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].card != null)
            {
                rst.Add(cards[i].card);
            }
        }
        return rst;
    }

    // 获取某个类型的奖励
    private static List<AwardData> getAwardsByType(List<AwardData> awards, AwardType type)
    {
        List<AwardData> rst = new List<AwardData>();
        for (int i = 0; i < awards.Count; i++)
        {
            if (awards[i].type == type)
            {
                rst.Add(awards[i]);
            }
        }
        return rst;
    }
    #endregion

    /// <summary>
    /// Reads a flat integer list as type, id, num triples. Integers left over beyond a multiple of
    /// three are ignored.
    /// </summary>
    public static List<AwardData> GetAwardListByTypeIdAndNum(string awardStr)
    {
        List<AwardData> awardDataList = new List<AwardData>();
        List<int> intList = Common.ParsingString(awardStr);

        int awardCount = intList.Count / 3;

        for (int i = 1; i <= awardCount; i++)
        {
            // Triple i (1-based) has its type at 3i-3, id at 3i-2 and num at 3i-1. For [t,5,2]
            // this gives num 2 and id 5, because the constructor takes num before id.
            AwardData tmpAwardData = new AwardData((AwardType)(intList[i * 3 - 3]), intList[i * 3 - 1], intList[i * 3 - 2]);
            awardDataList.Add(tmpAwardData);
        }

        return awardDataList;
    }
}
