/*
 * Turns the first-recharge reward table into a model that the first-recharge panel can show. The
 * parsed table is cached in a static field on first use; Reset clears it so that the next GetModel
 * loads it again. GetModel builds a model from one entry, and its constructor reads the reward
 * amounts and then builds the display list of nonzero rewards.
 */
using System.Collections.Generic;

public class FirstRechargeModel
{
    /// <summary>
    /// This is null until first use, and Reset sets it to null again.
    /// </summary>
    private static Dictionary<string, object> jsonFirstRecharge;
    public int tongqian_out;
    public int soul_out;
    public int liangcao_out;
    public int card_id_out;
    public int debris_id_out;
    public int debris_num_out;
    public int yuanbao_out;
    public int baoshi_out;

    public string contentDesc;

    public List<AwardData> lstAward;

    private FirstRechargeModel(int id, Dictionary<string, object> rst)
    {
        // Each key must be present and numeric, otherwise indexing or int.Parse throws.
        tongqian_out = int.Parse(rst["tongqian"].ToString());
        soul_out = int.Parse(rst["soul"].ToString());
        yuanbao_out = int.Parse(rst["yuanbao"].ToString());
        liangcao_out = int.Parse(rst["liangcao"].ToString());
        card_id_out = int.Parse(rst["card_id"].ToString());
        debris_id_out = int.Parse(rst["debris_id"].ToString());
        debris_num_out = int.Parse(rst["debris_num"].ToString());
        contentDesc = rst["rewardDesc"].ToString();
        CreateRewardList();
    }

    private static void Init()
    {
        if (jsonFirstRecharge == null)
        {
            LoadJson();
        }
    }

    public static void Reset()
    {
        jsonFirstRecharge = null;
    }

    private static void LoadJson()
    {
        jsonFirstRecharge = DataService.GetData("first_recharge_reward.json") as Dictionary<string, object>;
    }

    public static FirstRechargeModel GetModel()
    {
        Init();
        // The loop returns on its first pass, so only the first entry in dictionary enumeration
        // order is used; an empty table returns null. A key that is not numeric makes int.Parse
        // throw.
        foreach (string key in jsonFirstRecharge.Keys)
        {
            int kid = int.Parse(key);
            Dictionary<string, object> rst = jsonFirstRecharge[key] as Dictionary<string, object>;
            FirstRechargeModel model = new FirstRechargeModel(kid, rst);
            return model;
        }
        return null;
    }

    private void CreateRewardList()//生成奖励列表（展示用）
    {
        // The order is fixed: copper, soul, rations, ingots, gems, fragments, card. Zero amounts
        // are skipped, so tongqian 5000 and card 12, with every other amount zero, give two
        // entries.
        lstAward = new List<AwardData>();

        int liangcao = liangcao_out;
        int tongqian = tongqian_out;
        int soul = soul_out;
        int baoshi = baoshi_out;
        int yuanbao = yuanbao_out;
        int debris = debris_id_out;
        int debrisNum = debris_num_out;
        int card = card_id_out;

        if (tongqian != 0)
        {
            //铜钱奖励
            lstAward.Add(new AwardData(AwardType.Tongqian, tongqian, 0));
        }
        if (soul != 0)
        {
            //魂奖励
            lstAward.Add(new AwardData(AwardType.Soul, soul, 0));
        }
        if (liangcao != 0)
        {
            //粮草
            lstAward.Add(new AwardData(AwardType.Liangcao, liangcao, 0));
        }

        if (yuanbao != 0)
        {
            //元宝
            lstAward.Add(new AwardData(AwardType.Yuanbao, yuanbao, 0));
        }

        if (baoshi != 0)
        {
            //宝石
            lstAward.Add(new AwardData(AwardType.Baoshi, baoshi, 0));
        }

        // A fragment entry needs both an id and a count, with the count as the amount and the id
        // as the item.
        if (debris != 0 && debrisNum != 0)
        {
            //碎片奖励
            lstAward.Add(new AwardData(AwardType.Debris, debrisNum, debris));
        }
        if (card != 0)
        {
            // A card reward always has amount 1, with the card id as the item.
            lstAward.Add(new AwardData(AwardType.Card, 1, card));
        }
    }
}
