/// <summary>
/// Main commands by module, as the numbers SendDataAsync takes. The daily ("irregular") tasks are
/// served by the player main command.
/// </summary>
public static class ModuleID
{
    public const ushort Irregular = NetDef.MAIN_PLAYER;
}
