public enum KFProGress
{
    /// <summary>
    /// The stages alternate between a waiting/matching state (odd) and a fighting state (even). For
    /// example, 3 means waiting for stage two and 4 means stage two in progress.
    /// </summary>
    BaoMing = 0,                //报名
    WaitingStageFirst = 1,      //匹配一强中
    StageFirst = 2,             //一强战斗中
    WaitingStageSecond = 3,     //匹配二强中
    StageSecond = 4,            //二强战斗中
    WaitingStageThird = 5,      //匹配三强中
    StageThird = 6,             //三强战斗中
    WaitingStageFour = 7,       //匹配四强中
    StageFour = 8,              //四强战斗中
    WaitingJueSai = 9,          //匹配五强中
    JueSai = 10,                //五强战斗中
    /// <summary>
    /// 11 is the final value. After the last fight stage (10) comes the hall of fame.
    /// </summary>
    MingRenTang = 11,           //名人堂
}
