/// <summary>
/// 页签标志
/// </summary>
public enum OptionTag
{
    /// <summary>
    /// None is 0, and the six tags from Develop to Split run 1 to 6.
    /// </summary>
    None = 0,
    Develop = 1,
    UpAtive = 2,
    Rebirth = 3,
    UpSkill = 4,
    Form = 5,
    Split = 6,
}
