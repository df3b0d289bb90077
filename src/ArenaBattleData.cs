/// <summary>
/// Plain record of one arena battle log entry, read by ArenaBattleLogCtrl and handed on to
/// ArenaBattleDetailsCtrl.
/// </summary>
public class ArenaBattleData
{
    public int rankNum;
    public int endTime;
    public string battleid;
    public int victoryPoints;
    public bool rise_or_fall;
    public RoleData roleData;
    public bool isVictory;
    public string otherRolesPool;
    public string Status;
    public bool is_actively_attack;

    public ArenaBattleData()
	{
    }
}
