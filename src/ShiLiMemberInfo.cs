/// <summary>
/// 势力成员的结构体
/// </summary>
public class ShiLiMemBerInfo
{
    public int playerId;          //id
    public int playerFaceId;      //facebook账号头像
    public int vip;               //vip等级
    public int playerLv;          //等级
    public int totalGongXian;     //势力总贡献
    public int yestGongXian;      //昨日贡献
    public int todGongXian;       //今日贡献
    public string manageJob;      //势力管理职位
    /// <summary>
    /// Read by the member list row: a grade of 1 or more shows the manageJob label, and grade
    /// exactly 1 and grade above 1 count as different ranks when the row decides whether its
    /// kick-out button is hidden.
    /// </summary>
    public int manageJobGrade;    //管理职位等级
    public int manageJobType;     //职位类型:0已任命 1可任命 2无法任命
    /// <summary>
    /// The member row sets this to true after a vote reply and clears it, together with
    /// isBeingKickOut, once a kick-out ends in success or refusal.
    /// </summary>
    public bool hasTouPiao;       //是否已经投过票
    public bool isBeingKickOut;   //是否正被踢出
    public string nickName;       //昵称
    public string job;            //职务
    public int jobGrade;          //职务排序

    /// <summary>
    /// Copies each argument into its field with no checks; the three contribution counts arrive as
    /// totalGX, yesterdayGX and todayGX and are stored under the differently named fields.
    /// </summary>
    public ShiLiMemBerInfo(int playerId, int playerFaceId, int vip, int playerLv, int totalGX, int yesterdayGX, int todayGX, string manageJob, int manageJobGrade, int manageJobType, bool hasTouPiao, bool isBeingKickOut, string nickName, string job, int jobGrade)
    {
        this.playerId = playerId;
        this.playerFaceId = playerFaceId;
        this.vip = vip;
        this.playerLv = playerLv;
        totalGongXian = totalGX;
        yestGongXian = yesterdayGX;
        todGongXian = todayGX;
        this.manageJob = manageJob;
        this.manageJobGrade = manageJobGrade;
        this.manageJobType = manageJobType;
        this.hasTouPiao = hasTouPiao;
        this.isBeingKickOut = isBeingKickOut;
        this.nickName = nickName;
        this.job = job;
        this.jobGrade = jobGrade;
    }
}
