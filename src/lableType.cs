/// <summary>
/// What a LableValueCtrl rolls towards its new value: a number label, a progress bar, or nothing.
/// </summary>
public enum lableType
{
    none,
    lable,
    process,
}
