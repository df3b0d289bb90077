/// <summary>
/// State of a daily task ("has_received"): 0 still to do, 2 done and claimable, 1 claimed.
/// </summary>
public enum TaskStatus
{
    goto_do = 0,
    has_done = 1,
    has_recieved = 2,
}
