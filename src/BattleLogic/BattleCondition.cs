namespace BattleLogic
{
    /// <summary>
    /// 胜利条件 | the code a won battle reports before its winning details (0: none)
    /// </summary>
    public enum BattleCondition
    {
        AllConditions = 1,  // 击杀、击退、坚持的目标全部达成
        NoEnemies,          // 敌方已无部队
        CampCaptured,       // 攻破敌方城池
        BlueAllDead,        // 蓝方全灭
        EndlessTimeOut,     // 无尽模式坚持到时间结束
    }
}
