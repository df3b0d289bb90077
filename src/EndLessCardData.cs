/// <summary>
/// Per-card state held for the endless-defense mode.
/// </summary>
public class EndLessCardData {
    public bool isChuZhan;  //是否出站
    public int cardHp;      //血量
    public EndLessCardState cardState;  //防守状态
    public int cardId;      //卡牌Id
    public int rankId;      //卡牌品阶
}
