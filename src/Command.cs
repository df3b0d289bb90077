/// <summary>
/// Sub-commands of ModuleID.Irregular: the daily task list with its chests, and the claim of a task
/// or chest award.
/// </summary>
public static class Command
{
    public const ushort DialyActIrregularTask = NetDef.REQ_SUB_GET_TASK;      // 290
    public const ushort RewardIrregularTask = NetDef.REQ_SUB_GET_TASK_BONUS;  // 291
}
