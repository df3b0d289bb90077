using BattleLogic;
using DataResource;

/// <summary>
/// 单个武将的战斗统计 | what one hero did in a battle: damage dealt by normal attacks and by
/// skills, life restored, damage taken, seconds alive, kills and skill casts.
/// </summary>
public class HeroBattleData
{
    public int pcID;
    public string name;
    public string faceImg;
    public CardModel cardModel;

    public int baseAttack;       // 普攻伤害
    public int skillAttack;      // 技能伤害
    public int repLife;          // 恢复生命
    public int damaged;          // 承受伤害
    public int timeToLive;       // 存活时间
    public int killTimes;        // 击杀数
    public int skillIssueTimes;  // 技能释放次数

    public HeroBattleData(CardModel card, int pcId)
    {
        pcID = pcId;
        cardModel = card;
        if (card != null)
        {
            name = card.name;
            faceImg = card.face_image;
        }
    }

    /// <summary>
    /// For a card on the field: the player's own card when he has one with this pcId, otherwise
    /// a card built from the battle's card information.
    /// </summary>
    public HeroBattleData(BattleCardModel model, int pcId)
    {
        pcID = pcId;
        name = model.Name;
        faceImg = model.FaceIcon;
        if (model.Faction == CardFaction.Red && !model.IsNPC)
        {
            cardModel = CardSystem.GetInstance().GetOwnCardByPCId(pcId);
        }
        if (cardModel == null && LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.listCardInfos != null)
        {
            foreach (BattleCardInfo info in LevelModel.CurrentLevel.listCardInfos)
            {
                if (info.pcId == pcId && info.faction == model.Faction)
                {
                    cardModel = new CardModel(info);
                    break;
                }
            }
        }
    }
}
