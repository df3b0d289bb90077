/*
 * Requests the enemy's defence data from the server and assembles it into an OtherPlayerShili.
 * That object holds the opponent's RoleData, a card pool keyed by pcId, ShiliGroupModel groups
 * keyed by group number and a list of past battle records. Its fields are filled only inside
 * RequestOtherPlayer's response handler, and the instance reaches the caller through the onSuccess
 * callback, after which the getters expose the fields. A QuitShili result skips parsing and hands
 * the callback a null instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One battle record, filled from four consecutive comma fields of "fight_detail" in the order
/// these fields are declared.
/// </summary>
public class TaofaBattleDetailData
{
	public int BattleNum;
	public int SelfGroupId;
	public int EnemyBufang;
	public int BattleResult;
};

public class OtherPlayerShili
{
	public enum EnumBattleState
	{
		NoBattle = 0,
		Defeat = 1,
		Win = 2,
		WinPerfect = 3,
	}

	/// <summary>
	/// The gates a defence group can guard; the value is the group's bufang.
	/// </summary>
	public enum EnumDoor
	{
		East = 1,
		West = 2,
		Middle = 3,
	}

	public enum EnumRequestResult
	{
		Succuss = 0,
		QuitShili = 1001,
	}
	
	private RoleData role;
	private int populace;
	private EnumBattleState battleState;
	private Dictionary<int,CardModel> dicCardsPool;
	private Dictionary<int, ShiliGroupModel> dicGroups;
	private List<TaofaBattleDetailData> battleDetailList;

	public EnumBattleState BattleState
	{
		get
		{
			return battleState;
		}
	}

	public RoleData otherData
	{
		get
		{
			return role;
		}
	}

	public int Populace
	{
		get
		{
			return populace;
		}
	}

	public List<TaofaBattleDetailData> BattleDetailList
	{
		get{
			return battleDetailList;
		}
	}

	/// <summary>
	/// Returns a new list on each call, so adding or removing items does not change dicGroups,
	/// though the group objects themselves are shared.
	/// </summary>
	public List<ShiliGroupModel> GetOtherShiliGroups()
	{
		List<ShiliGroupModel> groups = new List<ShiliGroupModel> ();
		foreach(KeyValuePair<int,ShiliGroupModel> pair in dicGroups)
		{
			groups.Add(pair.Value);
		}
		return groups;
	}

	/// <summary>
	/// Matches on the dictionary key, so group numbers 1 to 3 always resolve after a load because
	/// missing ones are filled with empty groups.
	/// </summary>
	public ShiliGroupModel GetOtherShiliGroupByNum(int groupNum)
	{
		foreach(KeyValuePair<int,ShiliGroupModel> pair in dicGroups)
		{
			if(pair.Key == groupNum)
			{
				return pair.Value;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first group whose bufang matches, in dictionary order, or null when none does.
	/// </summary>
	public ShiliGroupModel GetOtherShiliGroupByBufang(int bufang)
	{
		foreach(KeyValuePair<int,ShiliGroupModel> pair in dicGroups)
		{
			if(pair.Value.bufang == bufang)
			{
				return pair.Value;
			}
		}
		return null;
	}

	public static void RequestOtherPlayer(OnRequestOtherPlayerShiliSuccuss onSuccess)
	{
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestEnemyBufangInfo,false,string.Empty,
		                                       (ushort m, ushort s, Dictionary<string, object>rst)=>{

			// Any result other than QuitShili, including a value outside the enum, goes on to
			// parse the full payload.
			EnumRequestResult result = (EnumRequestResult)( int.Parse(rst["result_out"].ToString()));

			if(result == EnumRequestResult.QuitShili)
			{
				if(onSuccess != null) onSuccess(result,null);
				return;
			}

			int populace = int.Parse(rst["EnemyPopulace"].ToString());
			EnumBattleState state = (EnumBattleState)( int.Parse(rst["BattleResult"].ToString()));
			string sOtherPlayer = rst["ohter_players"].ToString();
			string sOtherCardsGroups = rst["EnemyCardGroup"].ToString();
			List<object> cms = rst["EnemyCards"] as List<object>;
			string sBattleDetail = rst["fight_detail"].ToString();
			Dictionary<string,object> sOtherEquips = rst["other_equip"] as Dictionary<string,object>;

			Dictionary<int,EquipModel> equipsPool = OtherPlayerHelper.GetOtherPlayerEquipsPool(sOtherEquips, false);

			// The player string must hold exactly 13 comma fields; otherwise CreateOtherRole logs
			// an error and returns null.
			RoleData otherData = OtherPlayerHelper.CreateOtherRole(sOtherPlayer);


			//-- 创建可能会用到的卡牌池
			Dictionary<int,CardModel> cardPool = new Dictionary<int, CardModel>();
			// Cards are parsed in full format on the Blue faction, and a repeated pcId overwrites
			// the earlier card.
			if(cms != null)
			{
				for(int i=0;i<cms.Count;i++)
				{
					string sCard = cms[i].ToString();
					if(string.IsNullOrEmpty(sCard))
					{
						continue;
					}
					if(!string.IsNullOrEmpty(sCard))
					{
						bool isSimple = false;
						CardModel cm = new CardModel().InitPlayerCardWithNetString(sCard,BattleLogic.CardFaction.Blue, isSimple);
						cardPool[cm.pcId] = cm;
					}
				}
			}
			
			Dictionary<int,ShiliGroupModel> dicGroups = new Dictionary<int, ShiliGroupModel>();
			if(!string.IsNullOrEmpty(sOtherCardsGroups))
			{
				string[] strGroups = sOtherCardsGroups.Split('#');
				for(int i=0;i<strGroups.Length;i++)
				{
					string sGroup = strGroups[i];
					
					if(!string.IsNullOrEmpty(sGroup))
					{
						ShiliGroupModel group = ShiliGroupModel.CreateShiliGroup(sGroup,false,cardPool,otherData, equipsPool);
						// Groups are keyed by their normal group's num, and each group's
						// reinforcement cards are flagged is_npc.
						dicGroups[group.groupNormal.num] = group;

						CardGroupModel groupYuanjun = group.groupYuanjun;
						for(int j=0;j<groupYuanjun.cm.Length;j++)
						{
							if(groupYuanjun.cm[j] != null)
							{
								groupYuanjun.cm[j].is_npc = true;
							}
						}						
					}
				}
			}


			// Fills any of group numbers 1, 2 and 3 that are missing with an empty group, so all
			// three always exist.
			for(int i=0;i<3;i++)
			{
				int groupNum = i+1;
				//-- 把空缺补上
				if(!dicGroups.ContainsKey(groupNum))
				{
					dicGroups[groupNum] = ShiliGroupModel.CreateEmptyShiliGroup(groupNum, otherData);
				}
			}

			List<TaofaBattleDetailData> battleDetailList = new List<TaofaBattleDetailData> ();
			//-- 1，2，0，0
			string[] strDetails = sBattleDetail.Split(',');
			// Integer division drops an incomplete trailing record, so 9 fields give two records.
			// An empty "fight_detail" splits into one empty field and yields no records. For
			// "1,2,0,0", BattleNum is 1, SelfGroupId is 2, EnemyBufang is 0 and BattleResult is 0.
			int battleNum = strDetails.Length/4;
			for(int i=0;i<battleNum;i++)
			{
				TaofaBattleDetailData battleDetail = new TaofaBattleDetailData();
				int index = 0;
				battleDetail.BattleNum = int.Parse(strDetails[i*4+index++]);
				battleDetail.SelfGroupId = int.Parse(strDetails[i*4+index++]);
				battleDetail.EnemyBufang = int.Parse(strDetails[i*4+index++]);
				battleDetail.BattleResult = int.Parse(strDetails[i*4+index++]);
				
				battleDetailList.Add(battleDetail);
			}

			OtherPlayerShili otherShili = new OtherPlayerShili();
			otherShili.populace = populace;
			otherShili.battleState = state;
			otherShili.role = otherData;
			otherShili.dicCardsPool = cardPool;
			otherShili.dicGroups = dicGroups;
			otherShili.battleDetailList = battleDetailList;
			
			if(onSuccess != null) onSuccess(result, otherShili);

		}, null, true);
	}
}
