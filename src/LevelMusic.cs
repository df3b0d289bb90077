/// <summary>
/// Five music entries with explicit int values 0 through 4, battle first, arena last.
/// </summary>
public enum LevelMusic : int
{
    bgmusic_battle = 0,
    bgmusic_classic = 1,
    bgmusic_endless = 2,
    bgmusic_boss = 3,
    bgmusic_arena = 4
}
