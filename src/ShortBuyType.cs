/// <summary>
/// Values group as 1 to 5, 101 to 107 and 201, and JinJieDan takes 5 though declared last.
/// </summary>
public enum ShortBuyType
{
    TongQian = 1,
    Soul = 2,
    LiangCao = 3,
    BaoShi = 4,
    LeiTaiCount = 101,
    ExploreCount = 102,
    FuBenCount = 103,
    QieCuo = 104,
    CardGroup=201,
    EndlessCount=105,
    ArenaBattleCount=106, //竞技场挑战次数
    ShiLiTaoFaLing = 107,//势力讨伐令
    JinJieDan = 5,
}
