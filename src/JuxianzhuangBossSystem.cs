/*
 * Keeps one lazily created instance that turns a JSON boss-damage message into RoleAtkRankItemData
 * entries, one per top-level key, and sets hasResv once a message has been handled. Callers may
 * reset that flag through its setter.
 */
using UnityEngine;
using System.Collections.Generic;
using EDJson;

public class JuxianzhuangBossSystem {
	private static JuxianzhuangBossSystem _instance = null;
	
	private bool _hasResv = false;
	
	//世界伤害统计
	private List<RoleAtkRankItemData> _bossAndRoleDataList = new List<RoleAtkRankItemData>();

	public JuxianzhuangBossSystem ()
	{
	
	}
	
	public bool hasResv{
		get{ return _hasResv; }
		set{ _hasResv = value; }
	}

	public List<RoleAtkRankItemData> bossAndRoleDataList {
		get {
			return _bossAndRoleDataList;
		}
	}

	public static JuxianzhuangBossSystem GetInstance(){
		if (null == _instance) {
			_instance = new JuxianzhuangBossSystem();
		}
		return _instance;
	}

	public void AddBossAboutMsg(string msg){

		// The list is replaced, not appended to. A message that does not yield an object leaves it
		// empty but still sets _hasResv.
		if (_bossAndRoleDataList.Count != 0) {
			_bossAndRoleDataList.Clear();
		}
		
		
		
		Dictionary<string,object> jsonDic = new Dictionary<string, object>();
		jsonDic = Json.Deserialize(msg) as Dictionary<string, object>;


		if(jsonDic != null){

			UnityEngine.Debug.LogError(Json.Serialize(jsonDic));
			foreach(string str in jsonDic.Keys){
				
				RoleAtkRankItemData data =new RoleAtkRankItemData();
				Dictionary<string,object> temp = new Dictionary<string, object>();
				temp = jsonDic[str] as Dictionary<string, object>;
				// Each key must be an integer rank and each value an object with all the fields
				// read below, or the parse or the lookup throws.
				data.rankId = int.Parse(str);
				data.roleName = temp["nick_name"].ToString();
				data.atckValue = int.Parse(temp["dps_total"].ToString());
				List<AwardData> awards = AwardSystem.PreviewAwardsByNetRst(temp,false,"yl_awords");
				// Only the first previewed award is kept, or null when there is none.
				data.award = awards.Count > 0 ? awards[0] : null;
				data.playerId = int.Parse(temp["player_id"].ToString());
				data.killer = int.Parse(temp["killer"].ToString());
				data.monsterBlood = int.Parse(temp["monster_hp"].ToString());
				data.eventId = int.Parse(temp["EventId"].ToString());
				data.Killer_name = temp["killer_name"].ToString();
				_bossAndRoleDataList.Add(data);
			}		
		}
		_hasResv = true;
	}
}
