/// <summary>
/// Main commands; a card's rebirth (evolution) belongs to the card main command.
/// </summary>
public enum MainCmd
{
    RoleCardEvoMsg = NetDef.MAIN_CARD,
}
