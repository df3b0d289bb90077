/// <summary>
/// None is 0, and the three shop kinds follow with values 1 to 3.
/// </summary>
public enum MysteryCheck
{
    None = 0,
    MysteryShop = 1,
    NanHuaShop = 2,
    YunYouShop = 3,
}
