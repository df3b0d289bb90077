/// <summary>
/// How an equipment icon is shown. The value is the depth the icon gets above the row it is put
/// in (EquipItemCtrl.Show's adddepth).
/// </summary>
public static class EquipItemStatus
{
    /// <summary>
    /// An icon in a list row of the develop (my equipment) screen, one above the row.
    /// </summary>
    public const int EquipDevelopment = 1;
}
