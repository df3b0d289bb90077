/// <summary>
/// None is 0, then LeiTai, DuiHuan and ZhenRong take 1 to 3.
/// </summary>
public enum TelvarelJiOptionTag
{
    None = 0,
    LeiTai = 1,
    DuiHuan = 2,
    ZhenRong = 3,
}
