/// <summary>
/// State of one award tier of an activity ("is_get"): 0 not claimable yet, 1 claimable, 2 claimed.
/// </summary>
public enum AwardReceiveStatusEnum
{
    MayError = 0,
    NotReceive = 1,
    HasReceive = 2,
}
