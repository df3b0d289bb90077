/// <summary>
/// 邮件类型
/// </summary>
public enum EmailType
{
    /// <summary>
    /// 系统给单个玩家的信件
    /// </summary>
    system_email_of_everyPlayer = 1,

    /// <summary>
    /// 系统给个人的公告
    /// </summary>
    system_email_of_gonggao = 2,

    /// <summary>
    /// pvp玩家默认发送的信件
    /// </summary>
    pvp_email = 3,
}
