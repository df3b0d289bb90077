/// <summary>
/// 新手引导的编号 (StoryGuideDialogCtrl.ShowGuide). card_civil_war shows only on a fresh account
/// (level 1, no experience); the battle's button guides are ones that always show.
/// </summary>
public static class StoryGuideType
{
    public const int card_civil_war = 1;
    public const int StepTrigger = 2;
    public const int one_key_solution = 25;
    public const int skip_battle = 26;
    public const int jinNangMoLu = 27;
    public const int skill_strategy = 28;
}

/// <summary>
/// 关卡开放的系统编号 (t_lv_open.json keys) that a battle opens through its guide.
/// </summary>
public static class OpenSystemLock
{
    public const int BattleStart = 25;
    public const int RaidsComplete = 26;
    public const int SkipRaids = 27;
}
