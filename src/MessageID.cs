/// <summary>
/// Main commands by message; hang-up (挂机) is served by the player main command.
/// </summary>
public enum MessageID
{
    CS_MSG_GUA_JI = NetDef.MAIN_PLAYER,
}
