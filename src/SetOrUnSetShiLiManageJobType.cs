public enum SetOrUnSetShiLiManageJobType
{
    /// <summary>
    /// Values start at 1 and match the set/unset action code.
    /// </summary>
    SetManageJob = 1,   //设置管理员
    UnSetManageJob = 2,//撤销管理员
}
