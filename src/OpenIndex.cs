/// <summary>
/// Keys of t_lv_open.json for the main card slots of a faction group: the second to fifth slot to
/// open (cm 1, 3, 0, 4; cm 2 is always open).
/// </summary>
public static class OpenIndex
{
    public const int ShiliForTwo = 6;
    public const int ShiliForThree = 8;
    public const int ShiliForFour = 22;
    public const int ShiliForFive = 27;
}
