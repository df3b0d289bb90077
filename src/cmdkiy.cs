/// <summary>
/// Main commands used by the rank list: a challenge is a battle request, a player's detail a
/// social one.
/// </summary>
public enum cmdkiy
{
    RANK_FIGHT = NetDef.MAIN_BATTLE,
    FRIEND_RQUEST = NetDef.MAIN_SOCIAL,
}
