public enum EndlessRebirthCostType
{
	/// <summary>
	/// Values start at 1. Zero names no cost type.
	/// </summary>
	ZiHun = 1, 			//子魂
	YuanBao = 2,		//元宝
}
