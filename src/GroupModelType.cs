public enum GroupModelType
{
    /// <summary>
    /// Values start at 1. A zero value names no mode.
    /// </summary>
    Nomal = 1,                 // 除了势力和酱油关卡外的所有对战
    ShiLi = 2,                 // 势力征战势力讨伐
    KuaFu = 3,                 // 跨服
    Defend = 4,                // 势力防守的援军
}
