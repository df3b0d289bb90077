/// <summary>
/// 势力军队阵营
/// </summary>
public enum ShiliArmyType
{
    /// <summary>
    /// Values start at 1. Zero names no army position.
    /// </summary>
    Zuojun = 1,//左军
    Zhongjun = 2,//中军
    Youjun = 3,//右军
}
