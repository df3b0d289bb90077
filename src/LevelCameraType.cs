/// <summary>
/// Four camera kinds backed by int, implicitly 0 for Normal through 3 for MengTaiQi.
/// </summary>
public enum LevelCameraType : int
{
    Normal,
    Boss,
    BirdView,
    MengTaiQi
}
