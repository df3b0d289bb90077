/// <summary>
/// Environment of the chapter map (LevelModel.EnvirType): 1 is the normal, daytime map.
/// </summary>
public enum BattleEnvironmentType
{
    Day = 1,
}
