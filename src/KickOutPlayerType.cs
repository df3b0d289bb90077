/// <summary>
/// 剔除玩家方式
/// </summary>
public enum KickOutPlayerType
{
    /// <summary>
    /// Values start at 1. Zero names no kick method.
    /// </summary>
    TouPiao = 1,  //投票
    Refuse = 2,   //驳回
}
