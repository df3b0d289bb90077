/// <summary>
/// State of a daily activity chest ("chests_state"): 0 not reached, 2 can be claimed, 1 claimed.
/// </summary>
public enum BoxStatus
{
    no_recieve = 0,
    has_done = 1,
    has_recieved = 2,
}
