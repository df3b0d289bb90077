/// <summary>
/// Difficulty of the campaign map (LevelModel.EnvirType): 1 the normal levels ("pt"), 2 the elite
/// ones ("jy"), as the battle and result screens read it.
/// </summary>
public enum LevelEnvirType
{
    EnvirPingYuan = 1,
    EnvirJianYuan = 2,
}

/// <summary>
/// t_lv_open.json keys of the chapter screen's modes: the same keys its guides and buttons check
/// (elite 9, dungeons 17, endless 23).
/// </summary>
public enum LevelOpenSection
{
    EliteBattle = 9,
    OldBattle = 17,
    Endless = 23,
}
