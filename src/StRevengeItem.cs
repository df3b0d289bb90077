/// <summary>
/// One raid on the player's fief that can be revenged.
/// </summary>
public struct StRevengeItem
{
    public RoleData playerInfo;
    public int revengeId;
    public bool hasRevenge;
    public int gainIfRevenge;
    public string beRavenTime;
    public bool isVictory;
    public int defendTongqian;
}
