/// <summary>
/// Why the card group is switched; sent to the server as "expend_type", which charges the switch
/// in the arena and in a raid, and not otherwise.
/// </summary>
public enum SwitchCardGroupType
{
    None = 0,
    Arena = 1,
    Raven = 2,
}
