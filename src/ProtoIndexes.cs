/// <summary>
/// Main command numbers as SendDataAsync takes them; the common and activity requests are served
/// by the player main command.
/// </summary>
public static class ProtoIndexes
{
    public const ushort GET_COMMON_REQ = NetDef.MAIN_PLAYER;
}
