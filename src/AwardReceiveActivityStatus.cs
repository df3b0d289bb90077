/// <summary>
/// Result codes ("resultMsg") of an activity award claim; the codes are shared by every activity
/// (LimitTimeBuyItem shows the same daobi message for 5).
/// </summary>
public enum AwardReceiveActivityStatus
{
    NOT_ENOUGH_DAOBI = 5,
}
