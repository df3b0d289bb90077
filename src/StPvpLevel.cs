/// <summary>
/// The opponent of a player battle, and the revenge it answers (0 when none).
/// </summary>
public struct StPvpLevel
{
    public int enemyId;
    public int revengeId;
}
