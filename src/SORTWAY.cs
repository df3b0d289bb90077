/// <summary>
/// Five sort keys, implicitly 0 for Hp through 4 for None, which comes last.
/// </summary>
public enum SORTWAY
{
    Hp,
    It,
    At,
    Power,
    None,
}
