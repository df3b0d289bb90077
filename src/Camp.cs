/// <summary>
/// A card's camp (CardModel.camp): an index into Strings.Camp, or None (100) for a card of no camp.
/// </summary>
public enum Camp
{
    None = 100,
}
