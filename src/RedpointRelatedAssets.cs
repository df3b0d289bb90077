/// <summary>
/// Depths of the red points on the faction screens, the same as the card group screens use.
/// </summary>
public static class RedpointRelatedAssets
{
    public const int ShiliRelate = 20;
    public const int SSYuanJunGroupChange = 20;
    public const int ShiliCardGroupSlot = 32;
    public const int SSCardRelate = 35;
}
