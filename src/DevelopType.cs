/// <summary>
/// "develop_type" of a card develop request: 0 is the card's own develop (DevelopCardCtrl), 1 the
/// upgrade of its active skill.
/// </summary>
public enum DevelopType
{
    ActiveSkill = 1,
}
