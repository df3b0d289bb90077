/// <summary>
/// 新手引导的编号 (StoryGuideDialogCtrl.ShowGuide) of the battle's guides: card_civil_war is the
/// first battle's drag guide, shown only on a fresh account (level 1, no experience); the others
/// point at the auto, speed and strategy buttons and always show.
/// </summary>
public static class StoryGuideType
{
    public const int card_civil_war = 20;
    public const int StepTrigger = 2;
    public const int one_key_solution = 27;
    public const int skip_battle = 26;
    public const int jinNangMoLu = 28;
    public const int skill_strategy = 29;
}

/// <summary>
/// 关卡开放的系统编号 (t_lv_open.json keys) that a battle opens through its guide: the speed-up,
/// the auto battle and the strategies (BattleFieldUIController's OpenSystem.HasOpen ids).
/// </summary>
public static class OpenSystemLock
{
    public const int BattleStart = 28;
    public const int RaidsComplete = 26;
    public const int SkipRaids = 25;
}
