/// <summary>
/// 管理职务级别
/// </summary>
public enum ShiLiManageJobGrade
{
    /// <summary>
    /// 0 means a member with no office.
    /// </summary>
    None = 0,  //无
    King = 1,//教主
    Manager = 2,//职务
}
