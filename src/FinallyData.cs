using System.Collections.Generic;

/// <summary>
/// 战斗结算数据 | what the result screens show after a battle; the last one is kept in
/// currentFinallyData, and the level it was fought on in Level/ChapterId.
/// </summary>
public class FinallyData
{
    public static FinallyData currentFinallyData;
    public static LevelModel Level;
    public static int ChapterId;

    public int stars;               // 星级
    public int liangcaoExpend;      // 消耗粮草
    public int casualtyEnermy;      // 敌方伤亡
    public int casualtyOwn;         // 我方伤亡
    public int time;                // 剩余时间（秒）
    public int duration;            // 战斗时长（秒）
    public bool isVictory;
    public List<HeroBattleData> lstRedBattleData;
    public List<HeroBattleData> lstBlueBattleData;
}
