/*
 * Holds the data of one ranking row. RankModel has the fields shared by all rankings,
 * LevelRankModel adds the debris reward and protection time for player rankings, and
 * ShiliRankModel adds faction details and the application flag.
 */
using UnityEngine;

public class RankModel {
	
	
	/// <summary>
	/// The player's own rank. LevelRankModel's constructor writes it when the row is the player's;
	/// it stays 0 until then.
	/// </summary>
	public static int selfRank=0;
	
	public RankTypeName rankType;
	
	public int Rank;
	public string Name;
	public string RankValue;
	
	public int playerId;
	public int VipLv;
}

public class LevelRankModel:RankModel{
	public int debris_id;
	public int debris_num;
	public int guard_time;
	
	
	public LevelRankModel(RankTypeName rankType , string Name,string RankValue, int playerId, int debridId ,int debridNum,int Rank,int guardTime,int VipLv)
	{
		this.rankType = rankType;
		this.Name = Name;
		this.RankValue = RankValue;
		this.playerId = playerId;
		debris_id = debridId;
		debris_num = debridNum;
		this.Rank =Rank;
		// Stored relative to server time, so a guardTime 30 past ServerTime gives 30.
		// RankItemCtroller then counts this down once per second.
		guard_time =guardTime -TimeSystem.GetInstance().ServerTime ;
		this.VipLv = VipLv;
		
		if(playerId == RoleData.Own().PlayerID)
		{
			RankModel.selfRank=Rank;
		}
	}
}

public class ShiliRankModel:RankModel{
	public int shiliLv;
	public string shiliFlagName;
	public int maxMemberCount;
	public int currMemberCount;
	public int shiliId;
	public bool hasApply;
	
	public ShiliRankModel (RankTypeName rankType , string Name, string RankValue ,int playerId,int Rank,int ShiliLv,string shiliFlag,int maxMember,
		int currMember, int shiliId, bool hasApply)
	{
		this.rankType = rankType;
		this.Name = Name;
		this.RankValue = RankValue;
		this.playerId = playerId;
		this.Rank =Rank;
		this.shiliLv =ShiliLv;
		this.shiliFlagName = shiliFlag;
		this.maxMemberCount = maxMember;
		this.currMemberCount = currMember;
		this.shiliId = shiliId;
		this.hasApply = hasApply;
	}
}
