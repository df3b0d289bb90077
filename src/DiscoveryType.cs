/// <summary>
/// 行营类型枚举
/// </summary>
public enum DiscoveryType
{
    /// <summary>
    /// 0 means no camp, so a default-initialised field reads as None.
    /// </summary>
    None = 0,//无
    VillageDiscovery = 1,//村庄
    CountyDiscovery = 2,//县城
    StateDiscovery = 3,//州城  
}
