/// <summary>
/// Main commands by module. The activities are served by the player main command.
/// </summary>
public enum Module_ID
{
    MODULE_ID_ACTIVITY = NetDef.MAIN_PLAYER,
}
