/// <summary>
/// 弹框弹出形式
/// </summary>
public enum DialogAnimType
{
    /// <summary>
    /// Listed first, so it is the default value 0 for an unset DialogAnimType field.
    /// </summary>
    ScaleShow,                  // 左右缩小放大，系统默认
    ShowGradual,                // 逐渐出现
}
