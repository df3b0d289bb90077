namespace DataResource
{
    /// <summary>
    /// 卡牌在战场上的外观 | read as an integer from the monster table
    /// </summary>
    public enum CardAppearence
    {
        Normal,
        GeneralOnly,
        PawnsOnly,
        BigBoss,
    }

    /// <summary>
    /// 上场方式 | optional monster table column; rows without it stay Normal
    /// </summary>
    public enum AdmissionStyle
    {
        Normal,
        Instant,
        Trace,
    }

    /// <summary>
    /// 抽卡方式 | sent to the server as select_type; 0 is a single draw
    /// </summary>
    public enum CardSelectType
    {
        Select1,
        Select5,
        Select10,
        MaterialCard,
    }
}
