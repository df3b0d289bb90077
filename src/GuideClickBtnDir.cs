/// <summary>
/// 点击按钮方向
/// </summary>
public enum GuideClickBtnDir
{
    None = 0,
    Left = 1,
    LeftBottom = 2,
    LeftTop = 3,
    RightBottom = 4,
    RightTop = 5,
    Right = 6,
    Top = 7,
    Bottom = 8,
    /// <summary>
    /// Fingure, 9, follows None at 0 and the eight directions valued 1 to 8.
    /// </summary>
    Fingure= 9,
}
