/// <summary>
/// Kinds of red point that RedPointDialogCtrl.Show puts on a button; the game only shows the
/// plain "something new" dot.
/// </summary>
public enum RedPointType
{
    RP_TYPE_YES = 0,
}
