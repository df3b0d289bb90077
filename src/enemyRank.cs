/// <summary>
/// 切磋对手 | the rival of a ranking-list challenge and his fight capacity. A value type, so a
/// holder's field can be filled in place without creating it first.
/// </summary>
public struct enemyRank
{
    public RoleData enemyRole;
    public int fightCapacity;
}
