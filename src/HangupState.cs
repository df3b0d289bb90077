public enum HangupState
{
    /// <summary>
    /// Values are 0 to 2, while the comments number the steps 1 to 3.
    /// </summary>
    Before = 0,     //领取前1
    Ing = 1,        //领取中2
    After = 2       //领取后3
}
