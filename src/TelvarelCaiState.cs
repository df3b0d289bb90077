public enum TelvarelCaiState
{
    /// <summary>
    /// Zero is the default, so an unset state reads as not guessed.
    /// </summary>
    stateNotJingcai = 0,        // 未竞猜
    stateHaveJingcai = 1,       // 已竞猜
    stateSuccuss = 2,           // 竞猜成功
    stateFail = 3,              // 竞猜失败
}
