/// <summary>
/// Keys of t_lv_open.json (LevelOpenSystem) for the modules a forward command opens; the same keys
/// the home screen's buttons check.
/// </summary>
public enum ModuleType
{
    cardGroup = 5,
    busSingle = 7,          //酒馆
    eliteLevel = 9,
    cardEnhance = 14,
    fief = 15,
    copy = 17,
    endlessLevel = 23,
    localBattle = 29,       //竞技
    specialBattle = 34,     //竞技场
    faction = 35,           //势力
    rank = 36,
    fief_hang = 42,         //封地挂机, opened with the equipment
}
