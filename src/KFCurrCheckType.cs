/// <summary>
/// Six consecutive values, 0 to 5, from GuiZe first to BattleRecord last.
/// </summary>
public enum KFCurrCheckType
{
    GuiZe = 0,
    ShouYe = 1,
    XiangQing = 2,
    TelvarelCaiShouYi = 3,
    JiangPing = 4,
    BattleRecord = 5,
}
