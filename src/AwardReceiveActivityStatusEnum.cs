/// <summary>
/// Result codes ("resultMsg") of an activity award claim, as TotalCostItemCtrl reads them.
/// </summary>
public enum AwardReceiveActivityStatusEnum
{
    Success = 0,
    NotInTime = 1,          //活动不在周期内
    HasReceived = 4,        //已领取
    NotReachCondition = 5,  //非法请求(条件不满足)
}
