/*
 * Holds a VIP level id, fixed at construction, and a public flag for whether that level's gift can
 * be bought. VipBtnCtroller reads both flags when it refreshes.
 */
#region

#endregion

public class VipBtnModel
{
    private int _id;
    public bool giftCanBuy;
    public VipBtnModel(int id,bool giftCBuy)
    {
        _id = id;
        giftCanBuy = giftCBuy;
    }

    public int Id
    {
        get { return _id; }
    }
}
