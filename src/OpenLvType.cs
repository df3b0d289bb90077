/// <summary>
/// Keys of t_lv_open.json; jueXingSkill is the skill refresh (awakening), whose guide is 16.
/// </summary>
public enum OpenLvType
{
    jueXingSkill = 24,
}
