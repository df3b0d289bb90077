/// <summary>
/// Five card positions, card1 to card5, given zero-based values 0 to 4.
/// </summary>
public enum GroupCardEnum
{
    card1 = 0,
    card2 = 1,
    card3 = 2,
    card4 = 3,
    card5 = 4
}
