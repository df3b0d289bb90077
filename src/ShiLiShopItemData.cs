/// <summary>
/// 势力仓库物品信息
/// </summary>
public class ShiLiShopItemData
{
    public AwardData AwardDataInfo;  //物品
    public AwardData cost;           //消耗
    public int IsExchanged;          //是否兑换
    public int Pos;                  //位置
    /// <summary>
    /// Stores the four arguments as given with no checks, pairing the item offered with its cost,
    /// its slot and an int exchange flag.
    /// </summary>
    public ShiLiShopItemData(AwardData data, AwardData costData, int _isExchange, int _pos)
    {
        AwardDataInfo = data;
        cost = costData;
        IsExchanged = _isExchange;
        Pos = _pos;
    }
}
