/// <summary>
/// Main command numbers of the game server's messages; the values are NetDef's.
/// </summary>
namespace PProtocol
{
    public enum eMessageType : ushort
    {
        LOGIN = NetDef.MAIN_PLAYER,
    }
}

/// <summary>
/// Sub commands of logging in to a game server: the two requests and the two replies that
/// LogonManagerCtrl tells apart by the reply's sub command.
/// </summary>
public static class ELoginInterfaceID
{
    public const ushort LogonRole = NetDef.REQ_SUB_CREATE_PLAYER;
    public const ushort LogonGS = NetDef.REQ_SUB_LOGON_GAME;
    public const ushort successlogingsok = NetDef.RET_SUB_LOGON_GAME_SUCCESS;
    public const ushort successlogingsback = NetDef.RET_SUB_LOGON_GAME_ERROR;
}
