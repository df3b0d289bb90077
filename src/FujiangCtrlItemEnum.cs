/// <summary>
/// Names three card slots by the zero-based values 0, 1 and 2.
/// </summary>
public enum FujiangCtrlItemEnum
{
    CardOne = 0,
    CardTwo = 1,
    CardThree = 2,
}
