/// <summary>
/// What to do with one passive skill in a skill refresh: keep it locked or draw it again.
/// </summary>
public struct StRequesetRefreshSk
{
    public RefreshSkillType type;
    public int lv;
}
