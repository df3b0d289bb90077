namespace UICommon
{
    /// <summary>
    /// The screens whose assets stay in memory once loaded.
    /// </summary>
    public enum SceneAtPermanentMemory
    {
        Home,
        CardEdit,
        CardEnhandce,
        SelectLevel,
    }
}
