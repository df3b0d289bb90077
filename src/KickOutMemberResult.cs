/// <summary>
/// Result ("result_out") of a request to expel a faction member (CommonReqType.ReQuestKickOutMember).
/// </summary>
public enum KickOutMemberResult
{
    UserVoteSucess = 0,     //投票成功
    Sucess = 1,             //成功
    BeRefused = 2,          //弹劾被拒绝
    NoPower = 3,            //无权执行
    NotMyself = 4,          //不能踢出自己
    IsKing = 5,             //不能踢出国王
    AlreadyVote = 6,        //已经投过票
    NotReachLimit = 7,      //限制未达到，不能发起投票
}
