/// <summary>
/// Debris data kept between scenes. It holds nothing of its own: the debris table is cached by
/// the compound screens, which reset theirs (CardDebrisCompoundCtrl.ResetInfo), so Reset on
/// logout has nothing left to drop.
/// </summary>
public class DebrisModel
{
    public static void Reset()
    {
    }
}
