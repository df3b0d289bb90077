/// <summary>
/// Values start at 1. Zero does not name a state, so an unset int field maps to no member.
/// </summary>
public enum CurrEquipHangUpTaskStatus
{
    Nomal = 1,//未领取
    Lock = 2,//锁定
    InTask = 3,//进行中
    CanGetAwards = 4,//可领取奖励
}
