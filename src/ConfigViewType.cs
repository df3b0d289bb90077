namespace Config
{
    /// <summary>
    /// The layer a view is drawn in, from back to front; each starts at its own depth
    /// (BaseUIView.dicConfigZStart).
    /// </summary>
    public enum ConfigViewType
    {
        Scene,
        View,
        HeadFrame,
        Dialog,
        Alert,
        Guide,
        NetLoading,
    }
}
