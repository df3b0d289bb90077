/*
 * Turns server payloads that describe other players into client models. Comma-separated role
 * records become RoleData. '#'-separated card entries become CardModel pools keyed by pcId. An
 * equipment dictionary becomes an EquipModel pool keyed by peid. GetOtherRoles runs the full path:
 * it builds the role, card and equipment pools first and only then hands all three to
 * CardGroupModel.CreateOtherGroup for each group entry. Cross-server helpers convert KuaFuFaceData
 * into RoleData, and a separate request path fetches full card data for groups built from simple
 * entries, refreshes the group and then fires a callback. Every method but the empty constructor
 * is static, and none keeps state between calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherPlayerHelper
{
	public OtherPlayerHelper()
	{

	}

	/// <summary>
	/// Logs an error and returns null when the dictionary is null or lacks playerId, so unlike the
	/// card overload below, a miss here counts as an error.
	/// </summary>
	public static RoleData GetData(Dictionary<int,RoleData> otherRoles,int playerId)
	{
		if(otherRoles != null && otherRoles.ContainsKey(playerId))
		{
			return otherRoles[playerId];
		}
		else
		{
			Debug.LogError("err! 没有此玩家ID:"+playerId);
			return null;
		}
	}

	/// <summary>
	/// Returns null without logging when the dictionary is null or lacks pcid.
	/// </summary>
	public static CardModel GetData(Dictionary<int,CardModel> dicCards,int pcid)
	{
		if(dicCards != null && dicCards.ContainsKey(pcid))
		{
			return dicCards[pcid];
		}
		else
		{
			return null;
		}
	}

	public static Dictionary<int,RoleData> GetOtherRoles(Dictionary<string,object> dic)
	{
		// All five keys must be present, otherwise null is returned and nothing is parsed. A value
		// under "other_equipment" that is not a dictionary becomes null and yields an empty
		// equipment pool.
		if(dic != null && dic.ContainsKey("is_simple") && dic.ContainsKey("other_players") && dic.ContainsKey("other_cards") 
		   && dic.ContainsKey("other_groups") && dic.ContainsKey("other_equipment"))
		{
			// Only the exact text "1" selects the simple card format; any other value means full
			// card strings.
			bool isSimple = dic["is_simple"].ToString() == "1" ? true : false;
			string sOtherPlayerInfos = dic["other_players"].ToString();
			string sOtherCardsInfos = dic["other_cards"].ToString();
			string sOtherGroupInfos = dic["other_groups"].ToString();
			Dictionary<string,object> sOtherEquips = dic["other_equipment"] as Dictionary<string,object>;

			Dictionary<int,RoleData> otherRoles = GetOtherPlayersPool(sOtherPlayerInfos);

			// The card and equipment pools are built before the groups because CreateOtherGroup
			// receives them. The same isSimple flag governs both the card pool and the groups, so
			// both read entries in one format.
			Dictionary<int,CardModel> cardsPool = GetOtherPlayerCardsPool(sOtherCardsInfos,isSimple);

			Dictionary<int,EquipModel> equipsPool = GetOtherPlayerEquipsPool(sOtherEquips,isSimple);
			
			if(!string.IsNullOrEmpty(sOtherGroupInfos))
			{
				CreateOtherGroups(otherRoles,cardsPool,sOtherGroupInfos,isSimple, equipsPool);
			}
			else
			{
				Debug.Log("没有阵容信息!");
			}

			// The dictionary returned is the same instance that was passed to CreateOtherGroup.
			return otherRoles;
		}
		else
		{
			return null;
		}
	}

	static void CreateOtherGroups(Dictionary<int,RoleData> otherRoles,Dictionary<int,CardModel> cardsPool, string sOtherGroupInfos,
	                              bool isSimple, Dictionary<int,EquipModel> dicEquipsPool)
	{
		if(!string.IsNullOrEmpty(sOtherGroupInfos))
		{
			// Each '#'-separated piece is one group entry, parsed with the Nomal group type, an
			// empty string and 0 for the last two arguments.
			string[] strs = sOtherGroupInfos.Split('#');
			
			for(int i=0;i<strs.Length;i++)
			{
				//-- 1.g1.399000.2017,0.412000.0.6,0.0.6,0.0.6#3506,1003,1516,1026,3509,1516,3508,1516|||||0||||
				CardGroupModel.CreateOtherGroup(GroupModelType.Nomal, strs[i], isSimple, cardsPool,otherRoles, dicEquipsPool, string.Empty, 0);
			}
		}
	}

	/// <summary>
	/// Always returns a dictionary, which is empty when the input is null, empty or has the wrong
	/// field count.
	/// </summary>
	public static Dictionary<int,RoleData> GetOtherPlayersPool(string sOtherPlayerInfos)
	{
		Dictionary<int,RoleData> otherRoles = new Dictionary<int, RoleData> ();
		
		if(!string.IsNullOrEmpty(sOtherPlayerInfos))
		{
			int subLen = 13;
			string[] strs = sOtherPlayerInfos.Split(',');
			// Every role spans exactly 13 comma fields, so the total must be a multiple of 13. For
			// example, 26 fields give two roles, while 14 fields log an error and return an empty
			// dictionary.
			if(strs.Length % subLen == 0)
			{
				for(int i=0;i<strs.Length;i+=subLen)
				{
					string sRole = string.Empty;
					// Rejoins the 13 fields of one role so CreateOtherRole can split them again.
					for(int j=0;j<subLen;j++)
					{
						if(sRole != string.Empty)
						{
							sRole += ",";
						}
						sRole += strs[i+j];
					}
					
					RoleData role = CreateOtherRole(sRole);
					
					// When two records share a PlayerID, the first is kept and the later one is
					// only logged.
					if(!otherRoles.ContainsKey(role.PlayerID))
					{
						otherRoles[role.PlayerID] = role;
					}
					else
					{
						Debug.LogError("已存在存玩家,playerId: "+role.PlayerID);
					}
				}
			}
			else
			{
				Debug.LogError("err! GetSimpleRolesPool coms个数错误："+strs.Length +" "+ sOtherPlayerInfos);
			}
		}
		
		return otherRoles;
	}

	public static RoleData CreateOtherRole(string sRole)
	{
		string[] strs = sRole.Split(',');
		// Only the first ten of the 13 fields are read, in this fixed order: player id, face id,
		// nickname, vip, level, fight capacity, protected time, arena level, arena level name and
		// arena level icon. A numeric field that is not an integer makes int.Parse throw.
		if(strs.Length == 13)
		{
			int index = 0;
			int playerID = int.Parse(strs[index++]);
			int faceId = int.Parse(strs[index++]);
			string nickName = strs[index++];
			int vip  = int.Parse(strs[index++]);
			int lv = int.Parse(strs[index++]);
			
			int fight_capacity = int.Parse(strs[index++]);
			int protected_time = int.Parse(strs[index++]);
			int arenaLv = int.Parse(strs[index++]);
			string arenaLvName = strs[index++].ToString();
			string arenaLvIcon = strs[index++].ToString();
			
			RoleData role = new RoleData();
			role.PlayerID = playerID;
			role.FaceId = faceId;
			role.NickName = nickName;
			role.vip = vip;
			role.Lv = lv;
			role.fight_capacity = fight_capacity;
			role.protected_time = protected_time;
			role.arenaLv = arenaLv;
			role.arenaLvName = arenaLvName;
			role.arenaLvIcon = arenaLvIcon;
			role.RefreshGrowAttri();
			return role;
		}
		else
		{
			Debug.LogError("err! CreateOtherRole coms个数错误："+strs.Length +" "+ sRole);
			return null;
		}
	}

	//-- 校场战斗卡牌
	public static  Dictionary<string,List<CardModel>> GetOtherPlayerCrossCardsPool(Dictionary<string,object> dicGsCards)
	{
		Dictionary<string,List<CardModel>> groups = new Dictionary<string, List<CardModel>>();
		string key, value;
		// Each value is a full-format card string parsed by GetOtherPlayerCardsPool, and its cards
		// are flattened into a list under the same key. A key whose string yields no cards gets no
		// entry at all.
		foreach(KeyValuePair<string,object> pair in dicGsCards)
		{
			key = pair.Key;
			value = pair.Value.ToString();
			Dictionary<int,CardModel> dicCards = GetOtherPlayerCardsPool(value, false);
			
			foreach(KeyValuePair<int,CardModel> cardPair in dicCards)
			{
				CardModel model = cardPair.Value;
				if(!groups.ContainsKey(key))
				{
					groups[key] = new List<CardModel>();
				}
				groups[key].Add(model);
			}
		}
		return groups;
	}

	//-- 跨服将data转换成玩家data
	public static RoleData TransformCrossFaceDataToRoleData(KuaFuFaceData face)
	{
		// gpId holds the server id and the player id joined by '-', so "3-1024" gives gsid 3 and
		// playerId 1024. Fewer than two parts, or a part that is not an integer, throws.
		string[] profitGroups = face.gpId.Split('-');
		int gsid = int.Parse(profitGroups[0]);
		int playerId = int.Parse(profitGroups[1]);
		
		RoleData role = new RoleData();

		role.gsid = gsid;
		role.PlayerID = playerId;
		role.FaceId = face.faceId;
		role.NickName = face.name;
		role.vip = face.vipLevel;
		role.Lv = face.level;
		// Cross-server face data carries no fight capacity or protection time, so both are set to
		// zero.
		role.fight_capacity = 0;
		role.protected_time = 0;
		
		role.RefreshGrowAttri();
		return role;
	}

	public static Dictionary<string,RoleData> TransformCrossFaceDataToRoleDatas(Dictionary<string,KuaFuFaceData> faceDatas)
	{
		Dictionary<string,RoleData> result = new Dictionary<string, RoleData>();
		string key;
		KuaFuFaceData faceData;
		foreach(KeyValuePair<string,KuaFuFaceData> pair in faceDatas)
		{
			key = pair.Key;
			faceData = pair.Value;
			// Keys are copied unchanged, so the result maps each input key to its converted role.
			result[key] = TransformCrossFaceDataToRoleData(faceData);
		}
		return result;
	}	
	
	// 跨服战斗玩家信息集
	public static Dictionary<string,KuaFuFaceData> GetKuaFuPlayerFaceDataPool(Dictionary<string,object> rolesPool, string selfGpid)
	{
		Dictionary<string,KuaFuFaceData> facesData = new Dictionary<string, KuaFuFaceData>();
		foreach(KeyValuePair<string,object> pair in rolesPool)
		{
			string key = pair.Key;
			// Values that are not dictionaries are skipped. Every kept entry gets selfGpid passed
			// into its KuaFuFaceData constructor.
			Dictionary<string,object> roleDic = pair.Value as Dictionary<string,object>;
			if(roleDic == null)
			{
				continue;
			}
			KuaFuFaceData faceData = new KuaFuFaceData(roleDic,selfGpid);
			facesData[key] = faceData;
		}
		return facesData;
	}

	public static Dictionary<int,CardModel> GetOtherPlayerCardsPool(string sOtherCardsInfos, bool isSimple)
	{
		// When two cards share a pcId, the first is kept and the rest are logged.
		Dictionary<int,CardModel> cardsPool = new Dictionary<int, CardModel> ();
		
		if(!string.IsNullOrEmpty(sOtherCardsInfos))
		{
			string[] strs = sOtherCardsInfos.Split('#');
			
			for(int i=0;i<strs.Length;i++)
			{
				// Full entries go through InitPlayerCardWithNetString on the Blue faction. Simple
				// entries must have exactly five comma fields: cid, library id, level, rebirth
				// count and juexing count.
				if(!isSimple)
				{
					//-- 1,409001,5033294,100,0,0,1030,821,8012,8001,0,1500|
					CardModel card = new CardModel().InitPlayerCardWithNetString(strs[i],BattleLogic.CardFaction.Blue,false);
					
					if(!cardsPool.ContainsKey(card.pcId))
					{
						cardsPool[card.pcId] = card;
					}
					else
					{
						Debug.LogError("已存在存卡牌,pcid: "+card.pcId);
					}
				}
				else
				{
					//-- 简要信息
					string[] strsSub = strs[i].Split(',');
					
					// An entry with any other field count is logged together with the whole input
					// and skipped, while the other entries still load.
					if(strsSub.Length == 5)
					{
						int index = 0;
						int cid = int.Parse(strsSub[index++]);
						int libId = int.Parse(strsSub[index++]);
						int level = int.Parse(strsSub[index++]);
						int rebirth = int.Parse(strsSub[index++]);
						int juexingTimes = int.Parse(strsSub[index++]);
						
						CardModel cardmodel = new CardModel().InitLibCard(libId,cid);
						cardmodel.develop_level = level;
						cardmodel.rebirthTimes = rebirth;
						cardmodel.juexingTimes = juexingTimes;
						
						if(!cardsPool.ContainsKey(cardmodel.pcId))
						{
							cardsPool[cardmodel.pcId] = cardmodel;
						}
						else
						{
							Debug.LogError("已存在存卡牌,pcid: "+cid);
						}
					}
					else
					{
						Debug.LogError("err! GetOtherPlayerCardsPool subComs："+strsSub.Length +" "+ sOtherCardsInfos);
					}
				}
			}
		}
		
		return cardsPool;
	}

	public static Dictionary<int,EquipModel> GetOtherPlayerEquipsPool(Dictionary<string,object> sOtherEquipssDic, bool isSimple = false)
	{
		Dictionary<int,EquipModel> equipsPool = new Dictionary<int, EquipModel> ();

		if(sOtherEquipssDic != null)
		{
			foreach(KeyValuePair<string, object> pair in sOtherEquipssDic)
			{
				// Each key is the peid and each value reads as "cid,refineLv,awakenLv", with
				// missing trailing fields defaulting to 0. For example, "101,3" gives cid 101,
				// refine 3 and awaken 0. Entries whose cid is empty or 0 are skipped, and isSimple
				// is not read.
				int peid = int.Parse(pair.Key);
				string sEquip = pair.Value.ToString();
				string[] infos = sEquip.Split(',');
				int cid = (infos.Length > 0 && infos[0] != string.Empty) ? int.Parse( infos[0]) : 0;
				int refineLv = (infos.Length > 1) ? int.Parse( infos[1]) : 0;
				int awakenLv = (infos.Length > 2) ? int.Parse( infos[2]) : 0;

				if(cid == 0)
				{
					continue;
				}
				
				EquipModel equipModel = new EquipModel().InitPlayerEquipWithInfo(peid, cid, refineLv, awakenLv, 0, 0, 0);
				equipsPool[equipModel.peid] = equipModel;
			}
		}

		return equipsPool;
	}

	//-- 拉取角色编组
	public static void JudgeRequestOtherPlayerCardsByRole(RoleData role, CallBackVoid cb)
	{
		// The callback runs at once when there is no group or when the group is not simple; only
		// simple groups trigger a request.
		if(role == null || role.otherPlayerGroup == null)
		{
			if(cb != null) cb();
			return;
		}
		
		CardGroupModel tmpGroup = role.otherPlayerGroup;
		if(!tmpGroup.isSimple)
		{
			if(cb != null) cb();
			return;
		}
		
		// Builds a comma list of every non-zero pcId, first from the group's cards and then from
		// simpleFujiangs in dictionary order. For example, card pcIds 11, 0, 12 and fujiangs [13,
		// 0] give "11,12,13".
		string sParam = string.Empty;
		for(int i=0;i<tmpGroup.cm.Length;i++)
		{
			if(tmpGroup.cm[i] != null && tmpGroup.cm[i].pcId != 0)
			{
				if(sParam != string.Empty)
				{
					sParam += ",";
				}
				sParam += tmpGroup.cm[i].pcId;
			}
		}
		
		foreach(KeyValuePair<int,int[]> pair in tmpGroup.simpleFujiangs)
		{
			int[] fujiangs = pair.Value;
			if(fujiangs != null)
			{
				for(int i=0;i<fujiangs.Length;i++)
				{
					if(fujiangs[i] != 0)
					{
						if(sParam != string.Empty)
						{
							sParam += ",";
						}
						sParam += fujiangs[i];
					}
				}
			}
			else
			{
				Debug.LogError("err! fujisngs == null!");
			}
		}
		
		RequestOtherPlayerCards(role, sParam,cb);
	}

	//-- 阵容中包含pcid的请求
	static void RequestOtherPlayerCards(RoleData role, string sParam, CallBackVoid cb)
	{
		// role.otherPlayerGroup is read when the response arrives, and cb runs after the handler
		// whether or not "cards" came back as a list.
		DataHelper.GetInstance().RequestCommon(CommonReqType.GetOtherPlayerCards,false,sParam,
		                                       (ushort m, ushort s, Dictionary<string, object>rst)=>
		                                       {
			List<object> cms = rst["cards"] as List<object>;
			if(cms != null)
			{
				Dictionary<int,CardModel> otherCms = new Dictionary<int, CardModel> ();
				for(int i=0;i<cms.Count;i++)
				{
					// Each card string is parsed in full on the Blue faction, and when two cards
					// share a pcId the first is kept.
					CardModel cm = new CardModel().InitPlayerCardWithNetString(cms[i].ToString(),BattleLogic.CardFaction.Blue,false);
					if(cm != null)
					{
						if(!otherCms.ContainsKey(cm.pcId))
						{
							otherCms[cm.pcId] = cm;
						}
						else
						{
							Debug.LogError("已存在此pcid的卡牌");
						}
					}
					else
					{
						Debug.LogError("err! otherCm==null");
					}
				}
				//-- 刷新节点信息
				role.otherPlayerGroup.RefreshSimpleCard(otherCms);
			}
			else
			{
				Debug.LogError("err! cards == null!");
			}
			
			if(cb != null) cb();
		}, null, true);
	}
}
