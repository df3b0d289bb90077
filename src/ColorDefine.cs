/// <summary>
/// Seven colours, implicitly numbered 0 for White through 6 for Black.
/// </summary>
public enum ColorDefine
{
    White,
    Green,
    Yellow,
    Red,
    Cyan,
    Purple,
    Black,
}
