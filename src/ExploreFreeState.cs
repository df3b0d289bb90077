/// <summary>
/// Whether the last explore request was one of the free attempts (Success) or had to be bought
/// (Fail); only free ones start the regain timer.
/// </summary>
public enum ExploreFreeState
{
    Success = 0,
    Fail = 1,
}
