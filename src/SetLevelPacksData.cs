using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 从和服获取到数据后，进行设定
/// </summary>
public class SetLevelPacksData
{
	/// <summary>
	/// Player level needed to claim this gift.
	/// </summary>
	public int level;//升级到多少
	
	public List<AwardData> awards;//奖励物品
	
	/// <summary>
	/// Set once the server confirms the claim.
	/// </summary>
	public bool hasRecevied;//已领取
}
