/// <summary>
/// Keys of t_lv_open.json for developing a card and upgrading its skill.
/// </summary>
public static class OpenLevel
{
    public const int Grow = 10;
    public const int Skill = 12;
}
