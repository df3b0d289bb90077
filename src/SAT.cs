/// <summary>
/// Skill affect ids (SkillAffect.id) that change a card's base stats, as SufferSkill applies them
/// in battle: force and intelligence (flat or as a share of the base value) and max HP. Permanent
/// passive skills with these affects are added into the card's own stats (CardModel).
/// </summary>
public enum SAT
{
    Force = 1,
    ForceWihtPrecent = 2,
    Intell = 3,
    IntellWithPrecent = 4,
    HpWithPrecent = 76,
    // No other code names the flat max-HP affect; its id sits past the last one the battle uses.
    Hp = 188,
}
