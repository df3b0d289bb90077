/// <summary>
/// Sub-commands of CommandType.Refinery.
/// </summary>
public enum RefineryIdType
{
    RefinerySk = NetDef.REQ_SUB_REFINERYSKILL_CARD,    // 316
}
