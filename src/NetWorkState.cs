/// <summary>
/// Network states as numbers; NORMAL is DataHelper.NetState.Idle, when a request may be sent.
/// </summary>
public enum NetWorkState
{
    NORMAL = (int)DataHelper.NetState.Idle,
}
