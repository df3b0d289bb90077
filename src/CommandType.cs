/// <summary>
/// Main commands by kind of request; skill refining belongs to the card main command.
/// </summary>
public enum CommandType
{
    Refinery = NetDef.MAIN_CARD,
}
