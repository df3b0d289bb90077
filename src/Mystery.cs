/*
 * Defines which of the three mystery shop tabs is current, with None as the default, and the
 * per-slot record each shop builds from one server goods entry.
 */
using UnityEngine;

public enum MysteryCheck {
    None,
    MysteryShop,
    YunYouShop,
    NanHuaShop,
}

// 神秘商店item数据
public class MysteryItemData {
    public AwardData awardData;
    public int price;
    public int isExchanged;
    public int pos;
    public int goodsTypeId;
    public AwardData goodcost;

    public MysteryItemData(AwardData data, int _price, int _isExchange, int _pos, int _goodsTypeId, AwardData _costData = null)
    {
        awardData = data;
        price = _price;
        isExchanged = _isExchange;
        pos = _pos;
        goodsTypeId = _goodsTypeId;
        goodcost = _costData;
    }
}
