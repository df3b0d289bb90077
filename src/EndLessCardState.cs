/// <summary>
/// none and alive both equal 0, so a 0 matches either name; dead is 2.
/// </summary>
public enum EndLessCardState
{
    none = 0,
    alive = 0,
    dead = 2,
}
