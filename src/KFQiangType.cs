/// <summary>
/// Values run 1 to 5 in steps of one, so Qiang4 is 3 and Qiang16 is 5.
/// </summary>
public enum KFQiangType
{
    Qiang1 = 1,
    Qiang2 = 2,
    Qiang4 = 3,
    Qiang8 = 4,
    Qiang16 = 5,
}
