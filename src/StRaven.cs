/// <summary>
/// The fief found by a raid search: its lord, what attacking and switching groups cost, and the
/// copper it holds.
/// </summary>
public struct StRaven
{
    public RoleData enemyRole;
    public int fightCapacity;
    public int fiefTongqian;
    public int tongqianExpend;
    public AwardData switchGroupCost;
}
