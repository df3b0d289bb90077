/// <summary>
/// help.json ids of the help texts that screens name rather than number. The guild screens use
/// 18 to 26, equipment 35 to 38.
/// </summary>
public static class HelpType
{
    public const int ShiLiArrayHelp = 20;
    public const int Anim_7 = 39;
}
