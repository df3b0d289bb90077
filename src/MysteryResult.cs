/// <summary>
/// Result ("resultMessage") of a mystery shop request: load, refresh or trade. The arena exchange
/// shop (DuiHuanCtrl) gets the same codes.
/// </summary>
public enum MysteryResult
{
    REFRESH_SUCCESS = 0,
    REFRESH_FAILED = 1,
    COST_NOT_ENOUGH = 2,
    TRADE_SUCCESS = 3,
    TIME_OVER = 4,
    REFRESH_LIMIT = 5,
}
