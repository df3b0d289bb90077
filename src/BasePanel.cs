/// <summary>
/// Depths of the dialogs put straight on the base "Panel".
/// </summary>
public static class BasePanel
{
    /// <summary>
    /// A fight-choosing dialog (the boss detail) is drawn in the dialog layer, which starts at 200
    /// (BaseUIView's ConfigViewType.Dialog).
    /// </summary>
    public const int Depth_Chosefight = 200;
}
