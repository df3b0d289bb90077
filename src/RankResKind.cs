/// <summary>
/// Sub-commands of cmdkiy.RANK_FIGHT: ask to fight a ranked player (the same request the arena
/// challenge sends, with the battle type in "type").
/// </summary>
public enum RankResKind
{
    RankResKind_RequestEnemy = NetDef.REQ_SUB_ISBATTLE_ING,    // 493
}
