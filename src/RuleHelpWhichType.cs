/// <summary>
/// Keys of help.json for the help buttons. The card screen's helps follow its tabs: 1 detail,
/// 3 rebirth, 5 skill refresh, 7 army.
/// </summary>
public static class RuleHelpWhichType
{
    public const int RebirthCard = 3;
}
