/// <summary>
/// Sub-commands of MainCmd.RoleCardEvoMsg: the rebirth of one card.
/// </summary>
public enum RoleCardEvoSub
{
    RoleInfoSingle = NetDef.REQ_SUB_REBIRTH_CARD,      // 315
}
