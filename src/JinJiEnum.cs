/// <summary>
/// The "type" of a challenge request is the battle type: an arena (竞技) challenge is fought as
/// LevelModel.BattleType.LeiTai.
/// </summary>
public enum JinJiEnum
{
    jingjiType = (int)LevelModel.BattleType.LeiTai,
}
