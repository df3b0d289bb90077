public enum RankTypeName
{
    /// <summary>
    /// The rank ids are explicit and sparse. The alliance ranks use 0 and 1, below the player
    /// ranks.
    /// </summary>
    level = 2,//冲榜,
    ZDL = 12,//战斗力,
    jingji = 20,//竞技场

    ShiliGongXian = 1,//势力贡献
    ShiliPeople = 0,//势力人数
}
