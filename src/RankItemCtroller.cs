/*
 * Shows one row of a player ranking and lets the player start a sparring battle against the listed
 * player. ShowItem instantiates the row and assigns RankData, whose setter redraws the row; Start
 * then runs a per-second countdown of the target's protection time. A click on the challenge
 * button runs a chain of calls: OnClickBtnQC checks local limits and sends the fight request,
 * OnSucess handles its result code, GetDate then requests the enemy's details, and SearchSucess
 * passes them to StartBattle. isFree and isFree_temp carry the free-or-paid choice from the click
 * through to the server reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

public class RankItemCtroller : MonoBehaviour
{
	/// <summary>
	/// Set by GetDate to the player's own rank minus the target's rank, so own rank 10 against rank
	/// 4 gives 6. It stays 0 when RankModel.selfRank is 0. It is static, so every row shares it.
	/// </summary>
	public static int SUBRANK = 0;
	public UILabel btnLabel;
	
	public UILabel nameLabel;
	public UILabel rankInfo;//冠数 关卡数 战度力
	public UISprite lvBG;
	public UILabel NO;
	public UISprite NO1;
	public GameObject debirs_ob; 
	public GameObject awardAnchor;
	
	public UISprite face;
	public UILabel guard_time;
	
	public UILabel rankLabel;
	
	LevelRankModel _rankData;
	
	VipLvCtrl _vipCtrl;
	AwardItemUICtrl _awardItemCtrl;
	
	enemyRank _data;
	
	/// <summary>
	/// Sent with each fight request. Start sets it to 1 and every click resets it to 1 after
	/// sending, so only the paid retry in OnSucess sends 0. isFree_temp keeps the value that was
	/// sent, so OnSucess knows whether to charge qcCost.
	/// </summary>
	int isFree;
	int isFree_temp;
	int qcCost;
	#region 外部传入的数据
	public Transform vipAnchor;
	public GameObject bgGo;
	public UISprite lvOrZDLSprite;
	
	public RankController parentCtrl;
	
	#endregion
	
	void Start () {
		btnLabel.text = Strings._(Strings.qieCuo);
		isFree= 1;//免费有CD时间
		// Price of a paid challenge, read once from config. It is used both for the local YuanBao
		// deduction and in the cooldown prompt. A non-integer config value makes int.Parse throw.
		qcCost=int.Parse(ConfigSystem.GetInstance().GetParamByKey("qcCost").ToString());
		
		// The coroutine reads _rankData, which ShowItem assigns right after instantiation, before
		// Start runs.
		StartCoroutine("SetRefreshguardTime");
		
	}
	void Update () {
	}
	/// <summary>
	/// The row is named by zero-padded rank, so rank 7 gives RankItem0007. Assigning RankData last
	/// makes the first refreshUI run with parentCtrl already set.
	/// </summary>
	public static RankItemCtroller ShowItem(LevelRankModel data, Transform anchor,RankController parCtrl)
	{
		string prefabResPath = string.Empty;
		prefabResPath = "ScenePrefabs/Rank/RankItemZDL";
		GameObject prefabObj = Instantiate(Resources.Load(prefabResPath)) as GameObject;
		Transform objTransform = prefabObj.transform;
		prefabObj.name = "RankItem" + data.Rank.ToString("0000");
		objTransform.parent = anchor ;
		objTransform.localPosition = Vector3.zero;
		objTransform.localScale = Vector3.one;
		
		RankItemCtroller ctrl = prefabObj.GetComponent<RankItemCtroller>();
		ctrl.parentCtrl = parCtrl;
		ctrl.RankData = data;
		
		return ctrl;
	}
	
	public LevelRankModel RankData {
		get{ 
			return _rankData; 
		}
		
		// Every assignment redraws the whole row.
		set {
			_rankData = value;
			refreshUI();
		}
	}
	
	void refreshUI()
	{
		//默认红背景的颜色
		nameLabel.color = new Color(157 ,161, 173);
		rankInfo.color = new Color(157 ,161, 173);
		NO.color = new Color(157, 161, 173);
		
		// The VIP badge and the debris award widget are created on the first refresh and only
		// refreshed after that.
		if(_vipCtrl != null)
		{
			_vipCtrl.RefreshLv(_rankData.VipLv);
		}
		else{
			_vipCtrl = VipLvCtrl.ShowVip2(vipAnchor ,Common.GetMaxDepthOfChilds(bgGo), true ,_rankData.VipLv, "3DUI");
		}
		
		// The debris reward is shown only for a positive count.
		if(_rankData.debris_num <= 0)
		{
			debirs_ob.SetActive(false);
		}
		else{
			debirs_ob.SetActive(true);
			AwardData data = new AwardData(AwardType.Debris, _rankData.debris_num,_rankData.debris_id);
			if(_awardItemCtrl != null)
			{
				_awardItemCtrl.RefreshAwardItemByData(data);
			}
			else{
				GameObject oo = AwardItemUICtrl.Show(data, awardAnchor, Vector3.zero ,50, 0.7f, face!=null , "3DUI");
				_awardItemCtrl = oo.GetComponent<AwardItemUICtrl>();
			}
		}
		switch(_rankData.rankType)
		{
		case RankTypeName.level:
			//排行类型为关卡
			lvOrZDLSprite.spriteName = "n_LV";
			break;
		case RankTypeName.ZDL:
			lvOrZDLSprite.spriteName = "prepare_txt_zdl";
			break;
		}
		lvOrZDLSprite.MakePixelPerfect();
		
		//排名
		if(_rankData.Rank < 4)
		{
			if(_rankData.Rank == 1)
			{
				NO1.spriteName = "rank_no1";
			}
			else if(_rankData.Rank == 2)
			{
				NO1.spriteName = "rank_no2";
			}
			else
			{
				NO1.spriteName = "rank_no3";
			}
			
			nameLabel.color = new Color(131f/255f, 1, 1);
			rankInfo.color = new Color(131f/255f, 1, 1);
		}
		else
		{
			NO1.spriteName = "rank_no4";
		}

		// Ranks above 8000 are shown as " >8000" rather than the number.
		string str =_rankData.Rank>8000? " >8000":_rankData.Rank.ToString();
		NO.text = str;
		
		//判定是否为本人
		if(_rankData.playerId == RoleData.Own().PlayerID)
		{
			nameLabel.color = new Color(156f/255f, 1, 131f/255f);
			rankInfo.color = new Color(156f/255f, 1, 131f/255f);
			NO.color = Color.green;
		}
		
		nameLabel.text = _rankData.Name;
		rankInfo.text = _rankData.RankValue;
	}
	
	/// <summary>
	/// 获得保护时间
	/// </summary>
	/// <returns>The refreshguard time.</returns>
	IEnumerator SetRefreshguardTime()
	{
		// Decrements the model's guard_time each second, so OnClickBtnQC sees the current
		// remaining time. A value of 3 shows 3, 2, then 1; after that the label is cleared and the
		// loop ends.
		while(true)
		{
			if(_rankData.guard_time > 0)
			{
				
				guard_time.text = Strings._(Strings.RankGuardTime).Replace("#",TimeSystem.ConvertToTime(_rankData.guard_time).ToString());
				_rankData.guard_time --;
			}
			else{
				guard_time.text = string.Empty;
				yield break;
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Each failed check shows a message and returns without sending anything.
	/// </summary>
	void OnClickBtnQC(GameObject goEnevt)
	{
		//如果数据不在，就不处理了
		if(_rankData == null)
		{
			return;
		}
		if(_rankData.guard_time >0)
		{
			AlertManager.ShowMini(Strings._(Strings.RankGuardTip));
			return;
		}
		// The limit is the configured qc_count plus the VIP bonus. For example, 5 + 2 blocks
		// further challenges once qcCount reaches 7.
		int qc_count=int.Parse(ConfigSystem.GetInstance().GetParamByKey("qc_count").ToString())+RoleData.Own().vipModel.Qc_add;
		if (RoleData.Own().qcCount>=qc_count)
		{
			AlertManager.ShowMini(Strings._(Strings.qcCountError));
			return;
		}
		
		if(_rankData.playerId == RoleData.Own().PlayerID)
		{ 
			AlertManager.ShowMini(Strings._(Strings.QCBySelf));
			return;
		}
		if(EnterBattleHelper.isNoCardList_P())
		{
			return;
		}
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("enemy_player_id" , _rankData.playerId);
		data.Add("type" , 9);
		data.Add("enemy_play_currRank", _rankData.Rank);
		data.Add("self_play_currRank", RankModel.selfRank);
		data.Add("isFree", isFree);
		isFree_temp=isFree;
		isFree=1;
		DataHelper.GetInstance().SendDataAsync((ushort)cmdkiy.RANK_FIGHT, (ushort)RankResKind.RankResKind_RequestEnemy , data , false , OnSucess);
	}
	/// <summary>
	/// Second request of the chain: it asks for the target's details and computes SUBRANK before
	/// the battle starts.
	/// </summary>
	void GetDate()
	{
		Dictionary<string , object> data = new Dictionary<string, object>();
		data.Add("search_player_id", _rankData.playerId);
		data.Add("type", 0);
		
		if (RankModel.selfRank==0)
		{
			SUBRANK=0;
		}
		else
		{
			SUBRANK = RankModel.selfRank-_rankData.Rank;
		}
		
		DataHelper.GetInstance().SendDataAsync((ushort)cmdkiy.FRIEND_RQUEST ,(ushort)FriendKind.FRIEND_PALYER_DETAIL,data , false , SearchSucess);
	}
	/// <summary>
	/// Picks the enemy role out of the response by enemy_id and copies its fight capacity before
	/// starting the battle.
	/// </summary>
	void SearchSucess(ushort op ,ushort sq ,Dictionary<string , object> rst)
	{
		Dictionary<int , RoleData> enemys = OtherPlayerHelper.GetOtherRoles(rst);
		int searchId = int.Parse(rst["enemy_id"].ToString());
		this._data.enemyRole = enemys[searchId];
		_data.fightCapacity = _data.enemyRole.fight_capacity;
		
		StartBattle();
	}
	/// <summary>
	/// Builds the battle from the enemy's stored city info and card group, posts a sparring system
	/// message, then enters the battle.
	/// </summary>
	void StartBattle()
	{
		LevelModel level = new LevelModel();
		level.cityInfo = _data.enemyRole.playerBattle;
		level.pvp.enemyId = _rankData.playerId;
		
		BattleEnvModel battleEnvModel = new BattleEnvModel();
		battleEnvModel.Goal = Strings._(Strings.goal); 
		
		battleEnvModel.Win_Kill = 65535;
		battleEnvModel.enemyGroup = _data.enemyRole.otherPlayerGroup;
		battleEnvModel.lstEnvironmentCard = _data.enemyRole.otherPlayerGroup.GetCardModelList(true);
		
		level.BattleEnv = battleEnvModel;
		level.Name = _data.enemyRole.NickName;
		level.battleType = LevelModel.BattleType.QieChuo;

		SystemMessage.SetMsg(RoleData.Own().NickName,_data.enemyRole.NickName,null, SystemMessage.msgType.qc);
		
		
		EnterBattleHelper.EnterBattle(level, false, true, false);
	}
	void OnSucess(ushort op , ushort sq , Dictionary<string ,object> rst)
	{
		int result = int.Parse(rst["result"].ToString());
		if(result == 0)
		{
			// Deducts the price locally only when the request that succeeded was the paid one.
			if(isFree_temp==0){
				isFree_temp=1;
				RoleData.Own().YuanBao =RoleData.Own().YuanBao-qcCost;
			}
			GetDate();
		}
		else if(result == 1001)
		{
			AlertManager.ShowMini(Strings._(Strings.qcError));
		}
		else if(result == 1002)
		{
			AlertManager.ShowMini(Strings._(Strings.qcCountByOtherError));
		}
		else if(result ==1003){
			AlertManager.ShowMini(Strings._(Strings.QieCuoTip1));
			
		}
		else if(result <= 4500 && result > 2000)
		{
			result-= 2003;
			string time =TimeSystem.ConvertToTime(result).ToString();
			string aa = Strings._(Strings.CDRank).Replace("#",time).Replace("@",qcCost.ToString());
			AlertManager.ShowModal(aa, delegate{
				if(RoleData.Own().YuanBao< qcCost)
				{
					AlertManager.ShowModal(Strings._(Strings.MoreDaobiRequired),	delegate {
						Init.GotoShopWithTag(Init.ShopTag.Recharge);
						}, "Default", true);
					return;
				}
				isFree = 0;
				OnClickBtnQC(this.gameObject);
			});
		}
		else if (result>5000)
		{
			result=result-5003;
			if (result > 0)
			{
				AlertManager.ShowMini(Strings._(Strings.RankGuardTip));
			}
		}
	}
}
