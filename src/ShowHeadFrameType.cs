/// <summary>
/// Values of Scenes.dicScenesShowHeadFrameCommon: 1 shows the resource bar in the common header.
/// </summary>
public enum ShowHeadFrameType
{
    ShowResource = 1,
}
