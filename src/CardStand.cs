/// <summary>
/// Slots of a card group as indexes of CardGroupModel.cm. The slots open in the order fifth,
/// second, fourth, first, third, which is cm 2, 1, 3, 0, 4 (see LoadCardGroup.isLocked).
/// </summary>
public enum CardStand
{
    first = 0,
    second = 1,
    fifth = 2,
    fourth = 3,
    third = 4,
}
