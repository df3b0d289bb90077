using BattleLogic;

/// <summary>
/// One damage or healing number waiting in TipsQueue to be shown over its target.
/// </summary>
public struct TipModel
{
    public BattleTipType tipType;
    public int val;
    public CardFaction faction;
}
