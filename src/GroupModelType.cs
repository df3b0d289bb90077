public enum GroupModelType
{
    /// <summary>
    /// The values are the group kinds that FujiangCtrlItem checks: 0 normal, 1 guild, 2 the guild's
    /// defence reinforcements, 3 cross-server.
    /// </summary>
    Nomal = 0,                 // 除了势力和酱油关卡外的所有对战
    ShiLi = 1,                 // 势力征战势力讨伐
    Defend = 2,                // 势力防守的援军
    KuaFu = 3,                 // 跨服
}
