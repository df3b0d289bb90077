/// <summary>
/// 0 keeps the model's own colour. The others tint it.
/// </summary>
public enum PawnColorType
{
    Origin = 0,//自带颜色
    Black = 1,//深灰
    Gray = 2,//灰色
    White = 3,//白色
    Red = 4,//红色
    Green = 5,
}
