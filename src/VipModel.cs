using System.Collections.Generic;

/// <summary>
/// What one VIP level adds, from vip.json: extra buys of battles, copies, explorations, phoenixes,
/// grain, soldiers, souls and copper, and whether its gift pack can be bought.
/// </summary>
public class VipModel
{
    static Dictionary<int, VipModel> _models;

    public int Battle_add;
    public int Copy_add;
    public int Explorer_add;
    public int Fenghuan_add;
    public int Liangcao_add;
    public int Qc_add;
    public int Soul_add;
    public int Tongqian_add;
    public bool giftCanBuy;

    VipModel(Dictionary<string, object> dic)
    {
        Battle_add = int.Parse(dic["battle_add"].ToString());
        Copy_add = int.Parse(dic["copy_add"].ToString());
        Explorer_add = int.Parse(dic["explorer_add"].ToString());
        Fenghuan_add = int.Parse(dic["fenghuan_add"].ToString());
        Liangcao_add = int.Parse(dic["liangcao_add"].ToString());
        Qc_add = int.Parse(dic["qc_add"].ToString());
        Soul_add = int.Parse(dic["soul_add"].ToString());
        Tongqian_add = int.Parse(dic["tongqian_add"].ToString());
        giftCanBuy = int.Parse(dic["gift_can_buy"].ToString()) == 1;
    }

    /// <summary>
    /// The model of a VIP level; the table is read once, until Reset.
    /// </summary>
    public static VipModel GetModelByVipLv(int vipLv)
    {
        if (_models == null)
        {
            _models = new Dictionary<int, VipModel>();
            Dictionary<string, object> dic = DataService.GetData("vip.json") as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> kv in dic)
            {
                _models[int.Parse(kv.Key)] = new VipModel(kv.Value as Dictionary<string, object>);
            }
        }
        return _models[vipLv];
    }

    public static void Reset()
    {
        _models = null;
    }
}
