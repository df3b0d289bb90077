/*
 * Static helpers shared across the game client: network-state prompts, string checks and cleaning,
 * card and equipment list filtering, UI depth, layer and scale utilities, JSON and MD5 helpers,
 * and request flows that build a level model and enter battle. Most lookups read configuration
 * tables through DataService.GetData or ConfigSystem and parse values with int.Parse, so a missing
 * key or malformed entry throws rather than falling back. Server flows go through DataHelper: a
 * callback parses the reply dictionary, then routes with App.Forward or EnterBattleHelper. A few
 * static fields carry state across calls: the network-check flag, the cached base panel transform,
 * the army-kind level cache and the tick start time.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using LitJson;
using Object = UnityEngine.Object;
using String = System.String;
using BattleLogic;
using Debug = UnityEngine.Debug;

/// <summary>
/// Stateless apart from its few static fields; every member is static and is called directly on the
/// class.
/// </summary>
public class Common {

	// The layer of the ordinary 2D interface.
	public const string LAYER_DEFAULT_NAME = "Default";

	/// <summary>
	/// Gates an action behind a network check. Once a check has passed, later calls run the
	/// callback at once. With no network, an OK-only dialog re-runs the check, so the callback
	/// waits until a connection appears. Wi-Fi shows a short notice and continues. Mobile data asks
	/// for confirmation: confirming continues, while declining clears the flag and asks again. Any
	/// other reachability value is logged and the callback runs anyway.
	/// </summary>
	public static void CheckNetState(CallBackVoid cbContinue) {
		// hasCheck is static, so one passed check covers every later caller until something sets
		// it back to false.
		if (hasCheck) {
			if(cbContinue != null){
				cbContinue();
			}
			return;
		}
		if (UnityEngine.Application.internetReachability == NetworkReachability.NotReachable) {
			AlertManager.ShowModalWithOnlyOk(Strings.NetNotConnet, () => {
				hasCheck = false;
				CheckNetState(cbContinue);
			});
		} else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			AlertManager.ShowMini(Strings.WifiConnect);
			hasCheck = true;
			if(cbContinue != null){
				cbContinue();
			}
		} else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			AlertManager.ShowModal(Strings.MoblieNetConnect, () => {
				hasCheck = true;
				if(cbContinue != null){
					cbContinue();
				}
			}, () => {
				hasCheck = false;
				CheckNetState(cbContinue);
			});
		} else {
			Debug.LogError(Strings.UnkownNetError + Application.internetReachability);
			if (cbContinue != null) {
				cbContinue();
			}
		}
	}

	/// <summary>
	/// Turns the local bundle folder into a remote URL. With splitVersion 7, GetBundlePath gives
	/// "../Product/7_android_split/". Its "../Product" prefix is replaced by whatever
	/// getCurrentRemoteFullPath("") returns. The resource path, with any "BuildOut/" removed, and
	/// ".assetbundle" are then appended.
	/// </summary>
	public static string GetDownloadRealPath(string resourcesPath){
		string fullRPath = GetBundlePath(false).Replace("../Product",RollRemoteManager.inst.getCurrentRemoteFullPath("")) + (resourcesPath.Replace("BuildOut/","")) + ".assetbundle";
		return fullRPath;
	}

	/// <summary>
	/// Numbers of 1,000,000 and up are shown in thousands with integer division, so 1234567 gives
	/// "1234K". Smaller values print as they are, so 999999 stays "999999". A negative input is
	/// first replaced by 100000000 and so comes out as "100000K".
	/// </summary>
	public static string TransformBigNumWithK(int bigNum) {
		if(bigNum < 0){
			bigNum = 100000000;
		}
		string numStr = string.Empty;
		if(bigNum >= 1000000){
			numStr = bigNum/1000+"K";
		}else{
			numStr = bigNum.ToString();
		}
		return numStr;
	}

	/// <summary>
	/// Sends the commit to the card system that matches the group type, with an empty first
	/// argument. A type other than the three handled ones does nothing, and onFinish is never
	/// called.
	/// </summary>
	public static void JudgeAndCommitGroup(GroupModelType groupType, OnFinishSaveOwnCardList onFinish) {
		if(groupType == GroupModelType.ShiLi){
			ShiLiCardSystem.inst.JudgeAndCommitGroup(string.Empty, onFinish);
		}else if(groupType == GroupModelType.Nomal){
			CardSystem.GetInstance().JudgeAndCommitGroup(string.Empty, onFinish);
		}else if(groupType == GroupModelType.KuaFu){
			KuaFuCardSystem.inst.JudgeAndCommitGroup(string.Empty, onFinish);
		}
	}

	public static void SetIphoneNotBackup(string fullLocalPath){
	}

	/// <summary>
	/// Display-width count: ASCII digits and letters count 1 and every other character counts 2,
	/// spaces and punctuation included. For example, "ab" followed by one CJK character gives 4.
	/// </summary>
	public static int GetLengthDistinguishEnglish(string sInput){
		char[] c = sInput.ToCharArray();
		int realLength = 0;
		for (int i = 0; i < c.Length; i++){
			char cha = c[i];
			if (cha >= '0' && cha <= '9'){
				realLength++;
				continue;
			}else if (cha >= 'a' && cha <= 'z'){
				realLength++;
				continue;
			}else if (cha >= 'A' && cha <= 'Z'){
				realLength++;
				continue;
			}else{
				realLength += 2;
			}
		}
		return realLength;
	}

	/// <summary>
	/// Swaps the shader of each child renderer's material for the grayscale shader, looked up by
	/// name on every iteration.
	/// </summary>
	public static void GrayRender(GameObject go, Vector3 grayScale) {
		string shaderGray = "Custom/TGrayScale";
		Renderer[] rds = go.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < rds.Length; i++) {
			if(rds[i].material != null){
				rds[i].material.shader = Shader.Find(shaderGray);
			}
		}
	}

	/// <summary>
	/// Centres the non-null cards of a group in five slots, putting the extra null padding after
	/// them. With 3 cards: (5-3)/2 = 1 null goes in front and 5-1-3 = 1 behind. With 2 cards: 1 in
	/// front and 2 behind. With 0 cards: 2 in front and 3 behind.
	/// </summary>
	public static List<CardModel> FillCardGroupWithNull(List<CardModel> cmsOrigin) {
		// For null input or more than five entries, the original list object itself is returned
		// after logging, not a padded copy.
		if(cmsOrigin == null){
			Debug.LogError("err! cms origin == null");
			return cmsOrigin;
		}
		if(cmsOrigin.Count > 5){
			Debug.LogError("err! cms origin count > 5");
			return cmsOrigin;
		}
		// The input is left untouched; a new list is built from the non-null entries only, so
		// existing gaps are dropped before re-padding.
		List<CardModel> cmsCopy = new List<CardModel>();
		for (int i = 0; i < cmsOrigin.Count; i++) {
			if(cmsOrigin[i] != null){
				cmsCopy.Add(cmsOrigin[i]);
			}
		}
		int countOfNotNull = cmsCopy.Count; 
		for (int i = 0; i < (5-countOfNotNull)/2; i++) {
			cmsCopy.Insert(0, null);
		}
		for (int i = 0; i < 5 - (5-countOfNotNull)/2 - countOfNotNull; i++) {
			cmsCopy.Add(null);
		}
		return cmsCopy;
	}

	/// <summary>
	/// Logs as an error only when debug mode is on in App; otherwise the same message goes out as a
	/// plain log line.
	/// </summary>
	public static void LogError(object message){
		if(App.GetInstance().isDebugOpen){
			Debug.LogError(message);
		}else{
			Debug.Log(message);
		}
	}

	/// <summary>
	/// Power-of-two test that doubles i from 1 until it reaches or passes num. For 8 the loop hits
	/// 1, 2, 4, 8 and returns true. For 6 it passes 4 and then 8 &gt; 6 ends the loop, so it
	/// returns false. Zero and negative numbers never enter the loop and return false; 1 returns
	/// true.
	/// </summary>
	public static bool CheckRatio2(int num) {
		for (int i = 1; i <= num; i*= 2) {
			if(i == num){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes the device model, unique id and OS name into the dictionary under fixed keys. Each
	/// value has quote and slash characters starred out and is cut to at most 127 characters.
	/// </summary>
	public static void AddDeviceInfosForDic(Dictionary<string, object> dic){
		dic["device_model"] = ReplaceSpecialCharsForJson(SystemInfo.deviceModel, 127);
		dic["device_unique_id"] = ReplaceSpecialCharsForJson(SystemInfo.deviceUniqueIdentifier, 127);
		dic["device_os"] = ReplaceSpecialCharsForJson(SystemInfo.operatingSystem, 127);
	}

	/// <summary>
	/// Keeps ASCII digits and letters and replaces every other character with '#', so the length is
	/// unchanged. The result is then cut to remainLength characters unless remainLength is -1. The
	/// text before and after is logged.
	/// </summary>
	public static string ReplaceStringRemainNumberAndChar(string sInput, int remainLength = -1){
		Debug.Log("###########字符串转换前：" + sInput);
		char[] c = sInput.ToCharArray();

		for (int i = 0; i < c.Length; i++){
			char cha = c[i];

			if (cha >= '0' && cha <= '9'){
				continue;
			}else if (cha >= 'a' && cha <= 'z'){
				continue;
			}else if (cha >= 'A' && cha <= 'Z'){
				continue;
			}else{
				c[i] = '#';
			}
		}

		string result = new string(c);
		if(remainLength != -1 && result.Length > remainLength){
			result = result.Substring(0, remainLength);
		}
		Debug.Log("###########字符串转换后：" + result);
		return result;
	}

	/// <summary>
	/// True only when every character is an ASCII digit or letter; an empty string has nothing to
	/// reject and returns true.
	/// </summary>
	public static bool JudgeNumberAndChar(string sInput){
		foreach (char cha in sInput.ToCharArray()){
			if (cha >= '0' && cha <= '9'){
				continue;
			}else if (cha >= 'a' && cha <= 'z'){
				continue;
			}else if (cha >= 'A' && cha <= 'Z'){
				continue;
			}else{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Asks the server to start the challenge for heroEventId; event id 0 is rejected locally
	/// before any request. The reply's result_out picks the path: 0 or 1 builds a level against the
	/// monster cards from envir_id and enters battle. 2 and 5 show their own tips, and any other
	/// code shows a generic error with the code appended.
	/// </summary>
	public static void ChallengeMingjiang(int heroEventId, string heroName, LevelModel.BattleType type) {
		if(heroEventId == 0){
			Debug.LogError("err! 名将事件ID为0！");
			return;
		}
		string withparam="";
		withparam = heroEventId.ToString();
		Debug.Log("withparam:"+withparam);
		DataHelper.GetInstance().RequestCommon(CommonReqType.FengdiChallenge, false, withparam,
			(m, s, rst) => {
				int cardId = int.Parse(rst["envir_id"].ToString());
				string monsterHpInfo = rst["monster_hp_info"].ToString();
				int resultOut = int.Parse(rst["result_out"].ToString());
				int yourHp = int.Parse(rst["killself_hp"].ToString());
				switch(resultOut) {
				case 0:
				case 1://0进入战斗，1好友围屏,直接战斗
					LevelModel level = new LevelModel();
					level.mingjiangEventId = heroEventId;
					BattleEnvModel bem = new BattleEnvModel();
					bem.Win_Kill = 65535;
					bem.lstEnvironmentCard = CardModel.CreateMonsterCards(cardId, EnumMonsterDic.EnumMonsterFief);
					bem.BattleScene = BattleEnvModel.BattleSceneType.Map_jjc;
					// killself_hp from the reply is stored as the monsters' minimum blood for this
					// battle.
					bem.monster_minblood = yourHp; //怪物伤血会伤及自身
					level.BattleEnv = bem;
					level.Name = heroName;
					level.battleType = type;
					
					// monster_hp_info is read as triples of index, current HP and max HP. A max HP
					// of 0 stores -1 for that index. For example, "0,300,500,1,0,0" gives index 0
					// → 300 and index 1 → -1. A list whose length is not a multiple of three is
					// logged and leaves the HP table cleared. The battle is still entered in every
					// case.
					if(!string.IsNullOrEmpty(monsterHpInfo)) {
						bem.dicCurrentHp.Clear ();
						string[] split = monsterHpInfo.Split(new char[]{','});
						if (split.Length % 3 == 0)
						{
							for (int i = 0; i < split.Length; i += 3)
							{
								int index = int.Parse(split[i]);
								int lastHp = int.Parse(split[i+1]);
								int maxHp = int.Parse(split[i+2]);
								if(maxHp == 0){
									lastHp = -1;
								}
								bem.dicCurrentHp[index] = lastHp;
							}
						}else{
							Debug.LogError("err2! monster_hp_info: " + monsterHpInfo.Length);
						}
					}else{
						Debug.LogError("err! monster_hp_info: " + monsterHpInfo);
					}
					
					EnterBattleHelper.EnterBattle(level, false, true, false);
					break;
				case 2://cd中
					AlertManager.ShowMini(Strings._(Strings.FengDiWaring, true));
					break;
				case 5:
					AlertManager.ShowMini(Strings._(Strings.HeroCD, true));
					break;
				default:
					AlertManager.ShowMini(Strings._(Strings.Err, true) + resultOut);
					break;
				}
				return;
			});
	}

	/// <summary>
	/// Starts or continues an endless battle. The card setup is sent first without a reply, then
	/// the confirmation request carries the boss groups, the players to face and the revive costs.
	/// These are packed into EndLessNewData on a new LevelModel. A list that is empty or holds only
	/// nulls shows a tip and sends nothing.
	/// </summary>
	public static void EndLessEnterBattle(List<EndLessCardData> cardInfoDataList, int fuHuoLingNum, bool isNextBigGroup = false) {
		if(cardInfoDataList.Count == 0){
			AlertManager.ShowMini(Strings._(Strings.NoSetCardGroup, true));
			return;
		}
		bool isAllNull= true;
		for(int i = 0; i < cardInfoDataList.Count; i++) {
			if(cardInfoDataList[i] != null){
				isAllNull = false;
				break;
			}
		}
		if(isAllNull){
			AlertManager.ShowMini(Strings._(Strings.NoSetCardGroup, true));
			return;
		}
		
		
		// Each card adds five comma-separated fields: id, HP, rank, alive flag (0 gone, 2
		// otherwise) and deployed flag, plus a trailing comma, e.g. "101,500,3,2,1,". Null entries
		// in the list are skipped.
		string cardInfostr =null;
		if(cardInfoDataList.Count == 0) {
			cardInfostr = string.Empty;
		}else{
			for(int index = 0; index < cardInfoDataList.Count; index++)
			{
				EndLessCardData endlessData = cardInfoDataList[index];
				if(endlessData == null){
					continue;
				}
				int isZhaoJi = endlessData.isChuZhan ? 1 : 0;
				int isAlive = (endlessData.cardState == EndLessCardState.dead) ? 0 : 2;
				string s =endlessData.cardId.ToString() + ","  + endlessData.cardHp.ToString()+"," +endlessData.rankId.ToString()+"," +isAlive.ToString()+ ","+ isZhaoJi.ToString()+"";
				cardInfostr += s + ",";
			}
		}
		// The setup request has no callback; the confirm request that follows is the one whose
		// reply drives the battle, and the isFirst flag on the set-card panel is cleared in
		// between.
		DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessBattle, cardInfostr);
		EndLessSetCardPanelCtrl.isFirst = false;
		DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessBattleOk, false, string.Empty, (m, s, rst) => {
			int replyCode = int.Parse(rst["result_out"].ToString());
			// Reply code 1000 means the mode has changed; the player is sent back to the home
			// scene after confirming, and nothing else is built.
			if(replyCode == 1000){
				AlertManager.ShowModalWithOnlyOk(Strings._(Strings.EndlessModelHasChanged, true), () => {
					App.Forward(Scenes.Home);
				});
				return;
			}

		if(!rst.ContainsKey("boss")) {
			Debug.LogError("没有Key:boss");
			return;
		}
		List<List<CardModel>> bossCardList = new List<List<CardModel>>();
		Dictionary<string, object> dicBoss = new Dictionary<string, object>();
		dicBoss = rst["boss"] as Dictionary<string, object>;
		List<object> allCard = new List<object>();
		// Each boss entry holds either key "1" or key "2". Under "1", cards are keyed by rank and
		// are all merged into one shared list. Under "2", each entry becomes its own boss group.
		// An entry with neither key logs and abandons the whole reply.
		foreach(string index in dicBoss.Keys)
		{
			string oneStr = "1";
			string twoStr = "2";
			Dictionary<string, object> dicRankOrGroup = new Dictionary<string, object>();
			dicRankOrGroup = dicBoss[index] as Dictionary<string, object>;
			if(dicRankOrGroup.ContainsKey(oneStr)) { // 卡牌数据是用Rank区分的
				Dictionary<string, object> dicRank = new Dictionary<string, object>();
				dicRank = dicRankOrGroup[oneStr] as Dictionary<string, object>;
				foreach(string cardRankStr in dicRank.Keys) {
					allCard.Add(dicRank[cardRankStr]);
				}
			} else if(dicRankOrGroup.ContainsKey(twoStr)) {
				Dictionary<string, object> dicgroup = new Dictionary<string, object>();
				dicgroup = dicRankOrGroup[twoStr] as Dictionary<string, object>;
				List<object> oneGroup = new List<object>();
				foreach(string cardRankStr in dicgroup.Keys) {
					oneGroup.Add(dicgroup[cardRankStr]);
				}
				bossCardList.Add(CardModel.CreateMonsterCardsByList(oneGroup));
			} else {
				Debug.LogError("err!无尽boss后台返回有错!");
				return;
			}
		}
		
		// The merged rank cards are appended as the last boss group after all "2" groups, even
		// when no entry had key "1" and the list is empty.
		bossCardList.Add(CardModel.CreateMonsterCardsByList(allCard));
		List<int> monsterPlayerIdList = new List<int>();
		
		// Every player id returned by OtherPlayerHelper becomes an enemy, and their count is taken
		// as the number of big groups.
		Dictionary<int, RoleData> groupRoleDatas = OtherPlayerHelper.GetOtherRoles(rst);
		foreach(int playerId in groupRoleDatas.Keys) {
			monsterPlayerIdList.Add(playerId);
		}
		int numOfBigGroup = groupRoleDatas.Count;
		
		LevelModel lvModel = new LevelModel();
		EndLessNewData endlessNewData = new EndLessNewData();
		
		// rebirth_cast holds two cost tables: "1" fills the ZiHun revive costs and "2" the YuanBao
		// ones. Keys are parsed as int, and only the first previewed award of each entry is kept.
		// Entries whose value prints empty are skipped.
		Dictionary<string, object> cast_costs = rst["rebirth_cast"] as Dictionary<string, object>;
		Dictionary<string, object> oneData = cast_costs["1"] as Dictionary<string, object>;
		Dictionary<string, object> twoData = cast_costs["2"] as Dictionary<string, object>;
		// These static revive counters on the battle UI are reset for every start, whether the run
		// is new or continued.
		EndlessNewBattleUICtrl.DaobiCostFuHuoTimes = 0;
		EndlessNewBattleUICtrl.ZiHunCostFuhuoTimes = 0;
		foreach(KeyValuePair<string, object> kv in oneData)
		{
			if(!string.IsNullOrEmpty(kv.Value.ToString()))
			{
				List<AwardData> awards = AwardSystem.PreviewAwardsByNetRst(oneData, false, kv.Key);
				
				if(awards != null && awards.Count > 0)
				{
					endlessNewData.FuHuoCostListZiHun.Add(int.Parse(kv.Key), awards[0]);
				}
			}
		}
		
		foreach(KeyValuePair<string, object> kv in twoData)
		{
			if(!string.IsNullOrEmpty(kv.Value.ToString()))
			{
				List<AwardData> awards = AwardSystem.PreviewAwardsByNetRst(twoData, false, kv.Key);
				
				if(awards != null && awards.Count > 0)
				{
					endlessNewData.FuHuoCostListYuanBao.Add(int.Parse(kv.Key), awards[0]);
				}
			}
		}
		
		endlessNewData.curGroupNum = 1;
		endlessNewData.curHasBattleNum = int.Parse(rst["defensed_count"].ToString());
		endlessNewData.groupDic = groupRoleDatas;
		endlessNewData.numOfBigGroup = numOfBigGroup;
		endlessNewData.TiBuList = cardInfoDataList;
		endlessNewData.enemyPlayerIdList = monsterPlayerIdList;
		// fuHuoLingNum and HealthBottle are both taken from temp_fhb in the reply, not from the
		// method's parameter.
		endlessNewData.fuHuoLingNum = int.Parse(rst["temp_fhb"].ToString());
		endlessNewData.listBoss = bossCardList;
		endlessNewData.killNum  = int.Parse(rst["enemy_killed"].ToString());
		endlessNewData.HealthBottle  = int.Parse(rst["temp_fhb"].ToString());
		// Only a new run stamps the start time from the server clock; a next-group continuation
		// copies the previous level's start time below instead.
		if(!isNextBigGroup){
			endlessNewData.beginTime = TimeSystem.GetInstance().ServerTime;
		}
		
		lvModel.endlessNewData = endlessNewData;
		BattleEnvModel bem = new BattleEnvModel();
		bem.Win_Kill = 65535;
		
		CardGroupModel cgm = null;
		bem.lstEnvironmentCard = endlessNewData.GetCurrentEnemies(ref cgm);
		bem.enemyGroup = cgm;
		bem.BattleScene = BattleEnvModel.BattleSceneType.Map_WJ;
		
		lvModel.BattleEnv = bem;
		lvModel.Name = endlessNewData.GetCurrentLevelName();
		lvModel.battleType = LevelModel.BattleType.GuardJianGe;
		lvModel.cityInfo.city_hp = 1000000; //血量上调
		// A new run enters battle through EnterBattleHelper. A continuation replaces
		// LevelModel.CurrentLevel and restarts the running battlefield, so the battle scene must
		// already be active in that case.
		if(!isNextBigGroup){
			EnterBattleHelper.EnterBattle(lvModel, false, false, false);
		}else{
			if(LevelModel.CurrentLevel.endlessNewData != null){
				int killNumRecord = LevelModel.CurrentLevel.endlessNewData.killNum;
				int beginTimeRecord = LevelModel.CurrentLevel.endlessNewData.beginTime;
				lvModel.endlessNewData.beginTime = beginTimeRecord;
			}
			LevelModel.CurrentLevel = lvModel;
			BattleFieldController.inst.RestartBattle();
		}
	});
}


	/// <summary>
	/// Comparison for List.Sort that orders awards by ascending num; equal amounts compare as 0.
	/// </summary>
	static int sortByAwardNum(AwardData a, AwardData b) {
		if(a.num < b.num){
			return -1;
		}else if(a.num > b.num){
			return 1;
		}else {
			return 0;
		}
}

	/// <summary>
	/// Collects the non-zero integer keys stored under entry 12 of resources_info.json. If that
	/// entry is absent, the list comes back empty.
	/// </summary>
	public static List<int> GetJinnangIds(){
		List<int> list = new List<int>();
		int minggexuanshang = 12;
		Dictionary<string, object> ResourcesInfoList = DataService.GetData("resources_info.json") as Dictionary<string, object>;
		if(ResourcesInfoList.ContainsKey(minggexuanshang.ToString()))
		{
			Dictionary<string, object> dic = ResourcesInfoList[minggexuanshang.ToString()] as Dictionary<string, object>;
			foreach(KeyValuePair<string, object> kv in dic)
			{
				int itemId = int.Parse(kv.Key);
				if(itemId != 0)
				{
					list.Add(itemId);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Fetches the cross-server main page data. Status 20 shows the server's errmsg when one is
	/// present and calls OnNoOpenKuafu. Any other status stores the reply in App.Session under
	/// "kuafu_shouyeData" before calling onRequestFinished.
	/// </summary>
	public static void RequestAndJudgeEnterKuaFu(CallBackVoid onRequestFinished, CallBackVoid OnNoOpenKuafu = null){
		DataHelper.Rpc("cross.logic_main.on_main", null, (m, s, rst) => {
			Dictionary<string, object> msgDic = rst["rst"] as Dictionary<string, object>;
			int statusKuaFu = int.Parse(msgDic["status"].ToString());
			//status=20是怎么都进不了的，只显示服务器文字
			if(statusKuaFu == 20){
				string errs = string.Empty;
				if(msgDic.ContainsKey("errmsg")){
					errs = msgDic["errmsg"].ToString();
				}
				if(!string.IsNullOrEmpty(errs)){
					AlertManager.ShowMini(errs);
				}
				if(OnNoOpenKuafu != null){
					OnNoOpenKuafu();
				}
				return;
			}

			App.Session["kuafu_shouyeData"] = msgDic;
			if(onRequestFinished != null){
				onRequestFinished();
			}
		}, null);
	}

	/// <summary>
	/// Stores the group-stage reply in App.Session before routing, so the target scene can read it.
	/// Stage 9 and stage 10 each open their own final scene. Odd stages 1–7 open the grouping scene
	/// and even stages 2–8 the match scene. Any other stage only shows a tip, but the data stays
	/// stored.
	/// </summary>
	public static void RequestAndJudgeEnterKFGroup() {
		DataHelper.Rpc("cross.logic_playergroups.on_jingcai_playergroups", null, (m, s, rst) => {
			Dictionary<string, object> msgDic = rst["rst"] as Dictionary<string, object>;
			int stage = int.Parse(msgDic["stage"].ToString());
			Debug.Log(EDJson.Json.Serialize(msgDic));
			App.Session["kuafu_groupData"] = msgDic;
			if(stage == 9){
				App.Forward(Scenes.KuaFuJueSaiFenzu);
			}else if(stage == 10){
				App.Forward(Scenes.KuaFuJueSaiSaiKuang);
			}else if(stage == 1 || stage == 3 || stage == 5 || stage == 7 ){
				App.Forward(Scenes.KuaFuFenzu);
			}else if(stage == 2 || stage == 4 || stage == 6 || stage == 8){
				App.Forward(Scenes.KuaFuSaiKuang);
			}else{
				AlertManager.ShowMini(Strings._(Strings.KF_CannotEnterGroup, true));
			}
		}, null);
	}

	/// <summary>
	/// Removes from beforeList itself and returns that same list. For each except card, the first
	/// entry with the same pcId is removed, so a pcId listed twice in exceptList removes two
	/// matching entries.
	/// </summary>
	public static List<CardModel> GetCardModelListExceptExceptList(List<CardModel> beforeList, List<CardModel> exceptList) {
		List<CardModel> after = new List<CardModel>();
		for (int i = 0; i < exceptList.Count; i++) {
			for (int j = 0; j < beforeList.Count; j++) {
				if(beforeList[j] != null && exceptList[i] != null && beforeList[j].pcId == exceptList[i].pcId){
					beforeList.Remove(beforeList[j]);
					break;
				}
			}
		}
		return beforeList;
	}
	
	/// <summary>
	/// Works on a copy of beforeList, leaving the caller's list untouched. For each except card,
	/// the first entry with the same pcId is removed; a null exceptList returns the plain copy.
	/// </summary>
	public static List<CardModel> GetCardModelListExceptExceptList2(List<CardModel> beforeList, List<CardModel> exceptList) {
		List<CardModel> after = new List<CardModel>();
		after.AddRange(beforeList);
		if(exceptList == null){
			return after;
		}
		for (int i = 0; i < exceptList.Count; i++) {
			for (int j = 0; j < after.Count; j++) {
				if(after[j] != null && exceptList[i] != null && after[j].pcId == exceptList[i].pcId){
					after.Remove(after[j]);
					break;
				}
			}
		}
		return after;
	}
	
	/// <summary>
	/// Like the copying variant, but matches on cardId and removes every match. j is stepped back
	/// after each removal so the entry that slides into that slot is also checked. For example, two
	/// copies of the same card id are both removed by one except entry.
	/// </summary>
	public static List<CardModel> GetCardModelListExceptExceptListByCardid(List<CardModel> beforeList, List<CardModel> exceptList) {
		List<CardModel> after = new List<CardModel>();
		after.AddRange(beforeList);
		if(exceptList == null){
			return after;
		}
		for (int i = 0; i < exceptList.Count; i++) {
			for (int j = 0; j < after.Count; j++) {
				if(after[j] != null && exceptList[i] != null && after[j].cardId == exceptList[i].cardId){
					after.Remove(after[j]);
					j--;
				}
			}
		}
		return after;
	}
	
	/// <summary>
	/// Copying filter for equipment by peid; each except entry removes at most its first match, and
	/// a null exceptList returns the copy.
	/// </summary>
	public static List<EquipModel> GetEquipModelListExceptExceptList(List<EquipModel> beforeList, List<EquipModel> exceptList) {
		List<EquipModel> after = new List<EquipModel>();
		after.AddRange(beforeList);
		if(exceptList == null){
			return after;
		}
		for (int i = 0; i < exceptList.Count; i++) {
			for (int j = 0; j < after.Count; j++) {
				if(after[j] != null && exceptList[i] != null && after[j].peid == exceptList[i].peid){
					after.Remove(after[j]);
					break;
				}
			}
		}
		return after;
	}

	/// <summary>
	/// Replaces single quotes, slashes and backslashes with '*' so the text can be embedded in
	/// JSON. It then cuts the result to remainLength characters unless that is -1.
	/// </summary>
	public static string ReplaceSpecialCharsForJson(string originS, int remainLength = -1){
		//uc提交时会会字符串转化json问题
		string s = originS;
		s = s.Replace("'", "*");
		s = s.Replace("/", "*");
		s = s.Replace("\\", "*"); 
		s = s.Replace("\\\\", "*");
		s = s.Replace("//", "*");
		if(remainLength != -1 && s.Length > remainLength){
			s = s.Substring(0, remainLength);
		}
		return s;
	}

	/// <summary>
	/// Masks every entry of off_string.json found in the input with the same number of '*'
	/// characters. For example, a listed three-letter word inside "xWORDx" becomes "x***x". Entries
	/// are applied in table order, so an earlier mask can hide text a later entry would have
	/// matched. Without the table, the input is returned unchanged.
	/// </summary>
	public static string ChangeOffString(string inputS){
		List<object> listOff = DataService.GetData("off_string.json") as List<object>;
		if(listOff != null){
			for (int i = 0; i < listOff.Count; i++) {
				string offS = listOff[i].ToString();
				if(inputS.Contains(offS)){
					inputS = inputS.Replace(offS, GetCharStars(offS.Length));
				}
			}
		}
		return inputS;
	}

	/// <summary>
	/// Builds a string of count asterisks; zero or a negative count gives an empty string.
	/// </summary>
	static string GetCharStars(int count){
		string s = string.Empty;
		for (int i = 0; i < count; i++) {
			s = s + "*";
		}
		return s;
	}

	/// <summary>
	/// Looks up the sound's "path" field in sound_path.json; an unknown id is logged and yields an
	/// empty string.
	/// </summary>
	public static string GetSoundById(string id) {
		Dictionary<string, object> dicSound = DataService.GetData("sound_path.json") as Dictionary<string, object>;
		if(dicSound.ContainsKey(id)){
			return (dicSound[id] as Dictionary<string, object>)["path"].ToString();
		}else{
			Debug.LogError("无此音效ID：" + id);
			return string.Empty;
		}
}

	/// <summary>
	/// Returns the attacker-versus-target restraint as a fraction. The percentage comes from
	/// army_restrain.json under the attacker kind and then the target kind. Missing entries or a
	/// value outside 0..100 count as 0. A non-zero value gets the army_camp_restrain bonus when the
	/// attacker's nation equals its kind's camp. For example, 20 plus a bonus of 10 returns 0.3.
	/// </summary>
	public static float GetSubdueRelation (BattleLogic.BattleCardModel cmAttacker , BattleLogic.BattleCardModel cmTarget) {
		int kindAttacker = cmAttacker.ChildArmyKind;
		int kindTarget = cmTarget.ChildArmyKind;
		int r = 0;
		Dictionary<string, object> dicArmyRestrain = DataService.GetData("army_restrain.json") as Dictionary<string, object>;

		if(dicArmyRestrain.ContainsKey(kindAttacker.ToString())){
			Dictionary<string, object> dicTargets = dicArmyRestrain[kindAttacker.ToString()] as Dictionary<string, object>;
			if(dicTargets.ContainsKey(kindTarget.ToString())){
				r = int.Parse(dicTargets[kindTarget.ToString()].ToString());
			}else{
				Debug.LogError("克制关系数据配置错误0:" + kindTarget.ToString());
			}
		}else{
			Debug.LogError("克制关系数据配置错误1:" + kindAttacker);
		}
		if (r < 0 || r > 100){
			Debug.LogError("克制关系数据配置错误4");
			r = 0;
		}
		
		// The camp bonus is added after the 0..100 range check, so the final fraction can go above
		// 1.
		if (r != 0) {
			Dictionary<string, object> dicCardInfo = CardModelManager.DicArmyKind;

			if (dicCardInfo.ContainsKey(kindAttacker.ToString())) {
				Dictionary<string, object> cardData = (Dictionary<string, object>)dicCardInfo[kindAttacker.ToString()];
				int camp = int.Parse(cardData["camp"].ToString());
				if ((int)cmAttacker.Nation == camp) {
					int campAdd = int.Parse(ConfigSystem.GetInstance().GetParamByKey("army_camp_restrain"));
					r += campAdd;
				}
			} else {	
				Debug.LogError("克制关系数据配置错误1");
			}
	}
		return r / 100f;
	}
	/// <summary>
	/// Parses text such as "(1, 2.5, 3)": the string is trimmed, parentheses are stripped and it is
	/// split on commas into x, y, z. Empty text or a part count other than three logs and gives
	/// Vector3.zero, while a non-numeric part makes float.Parse throw.
	/// </summary>
	public static Vector3 getVector3ByString(string sVector3){
		if(string.IsNullOrEmpty(sVector3)) {
			Debug.LogError("err!");
			return Vector3.zero;
		}
		sVector3 = sVector3.Trim();
		sVector3 = sVector3.Replace("(", string.Empty).Replace(")", string.Empty);
		string[] splic = sVector3.Split(new char[]{','});
		if(splic.Length != 3) {
			Debug.LogError("err! 坐标配置错误！ vector:" + sVector3);
			return Vector3.zero;
		}else{
			float x = float.Parse(splic[0]);
			float y = float.Parse(splic[1]);
			float z = float.Parse(splic[2]);
			return new Vector3(x, y, z);
		}
	}

	/// <summary>
	/// Disables every collider on the object and its children; only active children are included,
	/// since GetComponentsInChildren is called without includeInactive.
	/// </summary>
	public static void DisableAllColliders(GameObject go){
		Collider[] cs = go.GetComponentsInChildren<Collider>();
		for (int i = 0; i < cs.Length; i++) {
			cs[i].enabled = false;
		}
	}

	/// <summary>
	/// Set once a network check has passed; read and reset only by CheckNetState.
	/// </summary>
	static bool hasCheck = false;

	/// <summary>
	/// Cached transform of the base "Panel" object, looked up lazily and shared by GetWordScale and
	/// IsUnderBasePanel.
	/// </summary>
	static Transform staticPanel = null;
	//取真实的width height
	public static Vector3 GetWordScale(Transform t, bool onlyRecurveToPanel = false, bool debug = false){
		if(staticPanel == null) {
			GameObject goPanel = ObjectManage.GetBaseObject("Panel");
			if(goPanel != null) {
				staticPanel = goPanel.transform;
			}
		}
		
		if(t == null || (onlyRecurveToPanel && staticPanel == t)) {
			return Vector3.one;
		}

		Vector3 parentScale = GetWordScale(t.parent, onlyRecurveToPanel, debug);
		float parentX = parentScale.x;
		float parentY = parentScale.y;
		float parentZ = parentScale.z;
		Vector3 nowParentScaleThis = t.localScale;
		TweenScale tweener = t.GetComponent<TweenScale>();
		if(tweener != null) {
			nowParentScaleThis = tweener.to;
		}
		float tx = parentX * nowParentScaleThis.x;
		float ty = parentY * nowParentScaleThis.y;
		float tz = parentZ * nowParentScaleThis.z;
		Vector3 truck = new Vector3(tx, ty, tz);
		if(debug){
			Debug.LogError(t.transform.name + " ## " + truck);
		}
		return truck;
	}

	/// <summary>
	/// True when t is the base panel or has it as an ancestor. The null check comes before the
	/// panel comparison, so if no panel was found the walk simply reaches the root and returns
	/// false.
	/// </summary>
	public static bool IsUnderBasePanel(Transform t){
		if(staticPanel == null) {
			GameObject goPanel = ObjectManage.GetBaseObject("Panel");
			if(goPanel != null) {
				staticPanel = goPanel.transform;
			}
		}
		if(t == null){
			return false;
		}
		if(t == staticPanel) {
			return true;
		}
		return IsUnderBasePanel(t.parent);
	}

	/// <summary>
	/// Pressing OK opens the URL and shows the same dialog again, so this prompt stays on screen
	/// after every press.
	/// </summary>
	public static void AlertDownloadClient(string url, string msg){
		AlertManager.ShowModalWithOnlyOk(msg, () => {
			Debug.Log("AlertDownloadClient: " + url);
			UnityEngine.Application.OpenURL(url);
			AlertDownloadClient(url, msg);
		});
	}

	/// <summary>
	/// Shows the table-update notice and, on OK, sends the player to the client loading scene.
	/// </summary>
	public static void AlertUpdateJsons() {
		string s = Strings._(Strings.UpdateJsons, true);
		AlertManager.ShowModalWithOnlyOk(s, () => {
			App.Forward(Scenes.LoadingClientScene);
		});
	}

	#region 获取战斗卡Com名称
	/// <summary>
	/// battle_card.json maps a card id to a list indexed by the integer value of the ComsBattleCard
	/// enum. An unknown card id or an index past the list end throws.
	/// </summary>
	public static string GetBattleCardComPath(int cardId, BattleLogic.ComsBattleCard com){
		Dictionary<string, object> dic = DataService.GetData("battle_card.json") as Dictionary<string, object>;
		List<object> listIndex = dic[cardId.ToString()] as List<object>;
		return listIndex[(int)com].ToString();
	}

	/// <summary>
	/// Builds "../Product/{split}_android_split/" from the split version. The editor path asks
	/// SdkBase for the version, while runtime reads App.splitVersion.
	/// </summary>
	public static string GetBundlePath(bool isEditor)
	{
		int sp = 0;
		if(isEditor){
			sp = SdkBase.GetSplitVersion ();
		}else{
			sp = App.splitVersion;
		}
		string platform = string.Empty;
		platform = "split";
		
		string resPath = string.Empty;
		resPath = string.Format("../Product/{0}/", sp + "_android_" + platform);
		return resPath;
	}

	/// <summary>
	/// Loads a TextAsset from Resources; a missing file logs and returns an empty string rather
	/// than null.
	/// </summary>
	public static string ReadResourceFile(string file)
	{
		TextAsset res=Resources.Load(file, typeof(TextAsset)) as TextAsset;
		if (res==null){
			Debug.LogError(string.Format("读取资源文件{0}失败", file));
			return string.Empty;
		}
		return res.text;
	}

	/// <summary>
	/// Splits on '\n' and drops empty entries, so blank lines vanish and a trailing '\r' on each
	/// line is kept.
	/// </summary>
	public static string[]   ReadResourceLines(string file)
	{
		return Explode(ReadResourceFile(file), "\n");
	}

	/// <summary>
	/// Every character of seperator acts as its own split character, and empty pieces are dropped.
	/// </summary>
	public static string[]   Explode(string path,string seperator)
	{
		return path.Split(seperator.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
	}

	public static string Platform{
		get { return "android"; }
	}

	/// <summary>
	/// Waits for the WWW load by sleeping in 100 ms steps until it finishes or reports an error,
	/// blocking the calling thread the whole time. An exception gives an empty string, and blank
	/// text is logged either way.
	/// </summary>
	public static string ReadFile(string file)
	{
		string result ="";
		try
		{
			WWW bundle=new WWW(file);
			while (!bundle.isDone && string.IsNullOrEmpty(bundle.error))
			{
				System.Threading.Thread.Sleep(100);
			}
			
			result = bundle.text;
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
			result ="";
		}
		if(result.Trim() == string.Empty){
			Debug.LogError("err! text is empty:" + file);
		}
		return result;
	}

	#endregion
	#region 常用的功能函数

	/// <summary>
	/// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex digits; a null or empty input returns
	/// an empty string without hashing.
	/// </summary>
	public static string GetMD5(string str)
	{
		if (string.IsNullOrEmpty(str)){
			return string.Empty;
		}

		System.Security.Cryptography.MD5 MD5CSP = System.Security.Cryptography.MD5.Create();
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
		byte[] hash = MD5CSP.ComputeHash(bytes);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < hash.Length; i++){
			stringBuilder.Append(hash[i].ToString("x2"));
		}
		return stringBuilder.ToString();
	}
	
	/// <summary>
	/// Returns the first network interface whose physical address prints non-empty, or an empty
	/// string when none does.
	/// </summary>
	public static string GetMacAddress(){
		NetworkInterface[] niArr = NetworkInterface.GetAllNetworkInterfaces();
		foreach (NetworkInterface fni in niArr)
		{
			PhysicalAddress pa = fni.GetPhysicalAddress();
			if(pa.ToString() != string.Empty){
				return pa.ToString();
			}
		}
		return string.Empty;
	}
	
	public static long GetUnixTimeStamp()
	{
		// Whole seconds since 1970-01-01 00:00:00 UTC, independent of the device time zone.
		return (DateTime.UtcNow.Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / 10000000;
	}
	
	/// <summary>
	/// Destroys the UITexture's main texture with allowDestroyingAssets set, so a texture that is a
	/// loaded asset is destroyed too.
	/// </summary>
	public static void DeletImageFromeObject(GameObject gameObj)
	{
		UITexture uitexture = gameObj.GetComponent("UITexture") as UITexture;
		UnityEngine.Object.DestroyImmediate(uitexture.mainTexture, true);
	}
	
	/// <summary>
	/// Serialises with LitJson's JsonMapper.
	/// </summary>
	public static string JsonEncode(object obj) {
		string sp = LitJson.JsonMapper.ToJson(obj);
		return sp;
	}
	
	public static T JsonDecode<T>(string strJson) {
		T obj = LitJson.JsonMapper.ToObject<T>(strJson);
		return obj;
	}
	
	/// <summary>
	/// Unlike the generic overload, a parse failure is logged and null is returned instead of the
	/// exception escaping.
	/// </summary>
	public static JsonData JsonDecode(string strJson) {
		JsonData obj = null;
		try {
			obj = LitJson.JsonMapper.ToObject(strJson);
		} catch(Exception ex) {
			Debug.LogError(ex.Message);
		}
		return obj;
	}
	
	/// <summary>
	/// Captured when Common's static fields are first initialised; Tick measures milliseconds from
	/// that moment, truncated to int.
	/// </summary>
	static DateTime _start = DateTime.Now;
	public static int Tick {
		get{
			return (int)(DateTime.Now - _start).TotalMilliseconds;
		}
	}

	//  随机稀有非稀有
	public static string RandomName(bool isMan = true)
	{
		System.Object objData = DataService.GetData("names.json");
		if (null == objData)
		{
			Debug.LogError("get file error!");
			return "Random";
		}
		
		List<object> list_objData = objData as List<object>;

		// 稀有女名
		List<object> list_woman3 = list_objData[4] as List<object>;
		// 普通女名
		List<object> list_woman2 = list_objData[3] as List<object>;
		// 稀有男名
		List<object> list_man2 = list_objData[2] as List<object>;
		// 普通男名
		List<object> list_man1 = list_objData[1] as List<object>;
		// 姓
		List<object> list_firstname = list_objData[0] as List<object>;
		string name = list_firstname[NGUITools.RandomRange(0, list_firstname.Count - 1)].ToString();
		if(isMan)
		{
			name = name + list_man1[NGUITools.RandomRange(0, list_man1.Count - 1)].ToString() + list_man2[NGUITools.RandomRange(0, list_man2.Count - 1)].ToString();
			isMan = false;
		}
		else
		{
			name = name + list_woman2[NGUITools.RandomRange(0, list_woman2.Count - 1)].ToString() + list_woman3[NGUITools.RandomRange(0, list_woman3.Count - 1)].ToString();
			isMan = true;
		}
		return name;
	}

	/// <summary>
	/// Joins a random entry of the first list with one from the second list of names_shili.json. A
	/// missing second list adds nothing, while an empty first list leaves nothing to index.
	/// </summary>
	public static string RandomNameShili() {
		System.Object objData = DataService.GetData("names_shili.json");
		if (null == objData)
		{
			Debug.LogError("get file error!");
			return "Random";
		}
		
		List<object> list_objData = objData as List<object>;
		
		List<object> listQian = list_objData.Count > 0 ? list_objData[0] as List<object> : new List<object>();
		
		List<object> listHou = list_objData.Count > 1 ? list_objData[1] as List<object> : new List<object>();
		if(listQian == null) {
			listQian = new List<object>();
		}
		if(listHou == null) {
			listHou = new List<object>();
		}
		string name = listQian[NGUITools.RandomRange(0, listQian.Count - 1)].ToString();
		string name2 = listHou.Count > 0 ? listHou[NGUITools.RandomRange(0, listHou.Count - 1)].ToString() : string.Empty; 
		return name + name2;
	}
	
	/// <summary>
	/// Highest depth among all UIWidgets under go, inactive ones included; with no widgets it
	/// returns int.MinValue.
	/// </summary>
	public static int GetMaxDepthOfChilds(GameObject go){
		int maxDepth = int.MinValue;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; i++) {
			if(widgets[i].depth > maxDepth){
				maxDepth = widgets[i].depth;
			}
		}
		return maxDepth;
	}
	
	/// <summary>
	/// Adds depth + 1 to every widget under go, inactive ones included. For example, depth 10 moves
	/// a widget at 3 to 14. Passing another object's maximum depth from GetMaxDepthOfChilds places
	/// this whole subtree above it.
	/// </summary>
	public static void AddDepthOfChilds(GameObject go, int depth){
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; i++) {
			widgets[i].depth += depth + 1;
		}
	}

	/// <summary>
	/// Sets the layer on trans and recursively on every descendant; a null transform ends that
	/// branch.
	/// </summary>
	public static void ChangeLayerTo(Transform trans, string layer) {
		if(trans == null){
			return;
		}

		trans.gameObject.layer = LayerMask.NameToLayer(layer);
		for (int i = 0; i < trans.childCount; i++) {
			ChangeLayerTo(trans.GetChild(i), layer);
		}
	}

	/// <summary>
	/// Reparents obj under the container and resets its local position to zero and scale to one;
	/// rotation is left as it was.
	/// </summary>
	public static void AddGameObjectToContainer(GameObject obj, GameObject containerObj)
	{
		if(obj == null || containerObj == null){
			Debug.LogError("error");
			return;
		}
		Transform tObj = obj.transform;
		tObj.parent = containerObj.transform; 
		tObj.localPosition = new Vector3(0f, 0f, 0f);
		tObj.localScale = new Vector3(1f, 1f, 1f);
	}
	
	/// <summary>
	/// Children are collected first and then animated: each slides by translatePos and its widgets
	/// fade to destAlpha over duration. OnDestoryTweenGameObject destroys the child when its
	/// position tween finishes.
	/// </summary>
	public static void ClearAllOldContentsWithAnim(Transform contentAnchor, float duration, Vector3 translatePos, float destAlpha = 0.2f)
	{
		int childCount_2= contentAnchor.childCount;
		if(childCount_2 != 0) {
			List<GameObject> listRemoveObj = new List<GameObject>();
			
			for(int i=0;i<childCount_2;i++)
			{
				GameObject oldContent = contentAnchor.GetChild(i).gameObject;
				listRemoveObj.Add(oldContent);
			}
			
			for(int i = 0,m = listRemoveObj.Count; i < m; i++)
			{
				Vector3 destPos = listRemoveObj[i].transform.localPosition + translatePos;
				TweenPosition tp = TweenPosition.Begin(listRemoveObj[i], duration, destPos);
				tp.onFinished = OnDestoryTweenGameObject;
				UIWidget[] widgets = listRemoveObj[i].GetComponentsInChildren<UIWidget>();
				for(int j = 0; j < widgets.Length;j++) {
					TweenAlpha.Begin(widgets[j].gameObject, duration, destAlpha);	
				}
			}
			listRemoveObj.Clear();
		}
	}

	/// <summary>
	/// These four limits are read from ConfigSystem by key and parsed with int.Parse, so a missing
	/// or non-numeric value throws.
	/// </summary>
	public static int GetMaxPlayerLv(){
		return int.Parse(ConfigSystem.GetInstance().GetParamByKey("MaxPlayerLv").ToString());
	}

	public static int GetMaxActiveSkillLv(){
		return int.Parse(ConfigSystem.GetInstance().GetParamByKey("MaxSkillLv").ToString());
	}

	public static int GetMaxPassiveSKillLv(){
		return int.Parse(ConfigSystem.GetInstance().GetParamByKey("MaxPassiveSkillLv").ToString());
	}

	public static int GetMaxRebirthTimes(){
		return int.Parse(ConfigSystem.GetInstance().GetParamByKey("MaxRebirthTimes").ToString());
	}

	/// <summary>
	/// True only while DataHelper reports the Idle state; the shortcut helpers below use it to
	/// ignore keys during that time.
	/// </summary>
	public static bool noNet() {
		return DataHelper.GetNetState() == DataHelper.NetState.Idle;
	}

	public static bool hasStoryGuideDialog(){
		return GameObject.Find("StoryGuideDialog(Clone)") != null; 
	}

	/// <summary>
	/// The shortcut helpers read Input.GetKeyDown, so they only fire when called from a per-frame
	/// update. They do nothing while a story guide dialog is open.
	/// </summary>
	public static void SetShortcutTab(CallBackVoid onKeyTab){
		if(hasStoryGuideDialog()){
			return;
		}
		if (Input.GetKeyDown(KeyCode.Tab) && noNet()){
			if(onKeyTab != null) {
			onKeyTab();
			}
		}
	}

	public static void SetShortcutKeypadEnter(CallBackVoid onKeypadEnterDownEsc){
		if(hasStoryGuideDialog()){
			return;
		}
		if (Input.GetKeyDown(KeyCode.KeypadEnter) && noNet()){
			if(onKeypadEnterDownEsc != null) {
				onKeypadEnterDownEsc();
			}
		}
	}

	/// <summary>
	/// Only one key is handled per call, in the priority Escape, then Space, then Return.
	/// </summary>
	public static void SetShortcutKeyDown(CallBackVoid onKeyDownEsc, CallBackVoid onKeyDownSpace, CallBackVoid onKeyDownEnter){
		if(hasStoryGuideDialog()){
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape) && noNet()){
			if(onKeyDownEsc != null) {
				onKeyDownEsc();
			}
		}else if (Input.GetKeyDown(KeyCode.Space) && noNet()){
			if(onKeyDownSpace != null) {
				onKeyDownSpace();
			}
		}else if (Input.GetKeyDown(KeyCode.Return) && noNet()){
			if(onKeyDownEnter != null) {
				onKeyDownEnter();
			}
		}
	}

	public static void SetShortcutArrow(CallBackVoid onKeyDownLeftArrow, CallBackVoid onKeyDownRightArrow){
		if(hasStoryGuideDialog()){
			return;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow) && noNet()){
			if(onKeyDownLeftArrow != null) {
				onKeyDownLeftArrow();
			}
		} else if (Input.GetKeyDown(KeyCode.RightArrow) && noNet()){
			if(onKeyDownRightArrow != null) {
				onKeyDownRightArrow();
			}
		}
	}

	/// <summary>
	/// Rotates the list left in place: [a, b, c] becomes [b, c, a]. An empty list is left as it is.
	/// </summary>
	public static void SetFirstToLast<T>(List<T> lists){
		if(lists.Count > 0){
			T first = lists[0];
			for (int i = 0; i < lists.Count - 1; i++) {
				lists[i] = lists[i+1];
			}
			lists[lists.Count-1] = first;
		}
	}

	/// <summary>
	/// Rotates the list right in place: [a, b, c] becomes [c, a, b].
	/// </summary>
	public static void SetLastToFirst<T>(List<T> lists){
		if(lists.Count > 0){
			T last = lists[lists.Count-1];
			for (int i = lists.Count-1; i >= 1; i--) {
				lists[i] = lists[i-1];
			}
			lists[0] = last;
		}
	}
	
	/// <summary>
	/// Signals that the scrolled list should recycle items upward: the first widget is visible and
	/// there is data before startDataIndex. A null widget list returns false.
	/// </summary>
	public static bool CheckFirstRefresh(List<UIWidget> widgets, UIPanel panel, int startDataIndex){
		bool needChange = false;
		if(widgets == null) {
			return needChange;
		}
		UIWidget firstWidget = widgets[0];
		if(firstWidget != null && panel.IsVisible(firstWidget) && startDataIndex > 0){
			needChange = true;
		}
		return needChange;
	}

	/// <summary>
	/// Signals recycling downward when the last created widget is visible and data remains after
	/// the created window. For example, 20 items, start 5 and 10 created leave 5, so it returns
	/// true.
	/// </summary>
	public static bool CheckLastRefresh<T>(UIPanel panel, List<T> datas, List<UIWidget> widgets, int startDataIndex, int creatItemCount){
		bool needChange = false;
		if(widgets == null) {
			return needChange;
		}
		UIWidget lastWidget = widgets[creatItemCount-1];
		if(lastWidget != null && panel.IsVisible(lastWidget)){
			int leftCount = datas.Count - startDataIndex - creatItemCount;
			if(leftCount > 0){
				needChange = true;
			}
		}
		return needChange;
	}

	/// <summary>
	/// Moves the clicked widget and its matching item to the end of their parallel lists, shifting
	/// the entries after it one slot forward. Both lists stay aligned by index.
	/// </summary>
	public static void SetClickItemToLast<T>(List<UIWidget> widgets, UIWidget widget, List<T> items, T item){
		int oldIndex = widgets.IndexOf(widget);
		int count = widgets.Count;
		for (int i = oldIndex; i < count-1; i++) {
			widgets[i] = widgets[i+1];
			items[i] = items[i+1];
		}
		widgets[count-1] = widget;
		items[count-1] = item;
	}

	/// <summary>
	/// Mirror of SetClickItemToLast: shifts the entries before the clicked one back a slot and puts
	/// the widget and its item at index 0.
	/// </summary>
	public static void SetClickItemToFirst<T>(List<UIWidget> widgets, UIWidget widget, List<T> items, T item){
		int oldIndex = widgets.IndexOf(widget);
		int count = widgets.Count;
		for (int i = oldIndex; i > 0; i--) {
			widgets[i] = widgets[i-1];
			items[i] = items[i-1];
		}
		widgets[0] = widget;
		items[0] = item;
	}

	/// <summary>
	/// Returns the AudioSource on the CameraEffect object, or null when that object or component is
	/// missing or sound effects are turned off.
	/// </summary>
	public static AudioSource PlayMuSicOnce()
	{
		AudioSource a = null;
		GameObject goCameraEffect = ObjectManage.GetMarkObject("CameraEffect");
		if(goCameraEffect != null){
			a = goCameraEffect.GetComponent<AudioSource>();
		}
		if(!SoundSystem.GetInstance().IsEnableSoundEffect){
			a = null;
		}
		if(a == null){
			Debug.Log("err: 找不到AudioSource 或者 已经关闭音效");
		}
		return a;
	}

	/// <summary>
	/// 区间刷新数值模式逻辑
	/// </summary>
	/// <param name="bar">血条</param>
	/// <param name="oldV">旧值</param>
	/// <param name="newV">新值</param>
	/// <param name="slideSpeed">移动速度</param>
	/// <param name="onFinishUpdate">逻辑执行完回调方法</param>
	/// <returns></returns>
	public static IEnumerator Updatebar(UISlider bar, float oldV, float newV,float slideSpeed, CallBackVoid onFinishUpdate = null) {
		while(true) {
			if(oldV < newV)
			{
				oldV += slideSpeed;
				if (oldV >= newV)
				{
					oldV = newV;
					if(onFinishUpdate != null) {
						onFinishUpdate();
					}
					break;	
				}
				bar.sliderValue = oldV;
				
				yield return slideSpeed;
			}
			else
			{
				if(onFinishUpdate != null) {
					onFinishUpdate();
				}
				break;	   
			}
		}
	}

	/// <summary>
	/// Hides every digit sprite, then shows the level with them. At 10 or more, index 0 shows the
	/// tens and index 1 the units, so 12 sets "n_vip_1" and "n_vip_2". Below 10 only index 0 is
	/// used.
	/// </summary>
	public static void SetVipLevelView(UISprite[] vipNum, int level)
	{
		for(int i=0;i<vipNum.Length;i++)
			vipNum[i].gameObject.SetActive(false);
		int leftNum=level%10;
		int rightNum=level/10;
		if(level>=10)
		{
			vipNum[1].spriteName="n_vip_"+leftNum;
			vipNum[0].spriteName="n_vip_"+rightNum;
			vipNum[1].gameObject.SetActive(true);
			vipNum[0].gameObject.SetActive(true);
		}
		else
		{
			vipNum[0].spriteName="n_vip_"+leftNum;
			vipNum[0].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Tween finish handler used by ClearAllOldContentsWithAnim.
	/// </summary>
	static void OnDestoryTweenGameObject(UITweener tween)
	{
		UnityEngine.Object.Destroy(tween.gameObject);
	}

	/// <summary>
	/// Recharge is open only when the config value is exactly "1".
	/// </summary>
	public static bool JudgeCanRecharge()
	{
		if(ConfigSystem.GetInstance().GetParamByKey("open_recharge") == "1" ){
			return true;
		}else{ 
			return false;
		}
	}

	/// <summary>
	/// Receives the per-kind level tables and the upgrade point count.
	/// </summary>
	public delegate void OnRequestCampSuccess(Dictionary<CardKindBig, Dictionary<string, object>> netDatas,int point);
	/// <summary>
	/// Army-kind level data from the server, keyed by CardKindBig; null until first fetched and
	/// reset by ClearCampDatas.
	/// </summary>
	static Dictionary<CardKindBig, Dictionary<string, object>> _netDatas = null;
	/// <summary>
	/// The first call requests the data and caches it. Later calls answer from the cache without a
	/// request and pass 0 for the point count, so ClearCampDatas must run before a caller needs a
	/// fresh point value.
	/// </summary>
	public static void RequestCampDatas(OnRequestCampSuccess onRequestCampSuccess){
		if(_netDatas == null)
		{
			DataHelper.GetInstance().RequestCommon(CommonReqType.GetArmyState, false, string.Empty, (m, s, rst) => {
				_netDatas = new Dictionary<CardKindBig, Dictionary<string, object>>();
				if(rst.ContainsKey("kinds"))
				{
					Dictionary<string, object> netDic = rst["kinds"] as Dictionary<string, object>;
					foreach(KeyValuePair<string, object> kv in netDic)
					{
						CardKindBig ckb = (CardKindBig)int.Parse(kv.Key);
						_netDatas[ckb] = kv.Value as Dictionary<string, object>;
					}
				}
				int point = int.Parse(rst["armykindupdatepoint"].ToString());
				//all在net中无返回，是以0标示
				if(onRequestCampSuccess != null) {
					onRequestCampSuccess(_netDatas, point);
				}
				return;
			});
		}else{
			onRequestCampSuccess(_netDatas, 0);
		}
	}
	public static void ClearCampDatas() {
		_netDatas = null;
	}

	/// <summary>
	/// Builds items for every army kind whose parent equals kindBig. Each level comes from the
	/// server table or defaults to 0. Kinds whose previous-kind value is negative are left out of
	/// the result.
	/// </summary>
	public static List<CampItemModel> GetLocalCampDatas(CardKindBig kindBig, Dictionary<CardKindBig, Dictionary<string, object>> netDatas) {
		// 读取本地数据
		List<CampItemModel> items = new List<CampItemModel>();
		Dictionary<string, object> infoNum = CardModelManager.DicArmyKind;
		foreach (KeyValuePair<string, object> kv in infoNum)
		{
			Dictionary<string, object> dicOne = kv.Value as Dictionary<string, object>;
			CardKindBig ckb = (CardKindBig)(int.Parse(dicOne["army_kind_parent_"].ToString()));
			if (kindBig == ckb)
			{
				int bk = int.Parse(kv.Key);
				CampItemModel item = GetCampDataWithoutLv(bk);
				
				int level = 0;
				if(netDatas != null && netDatas.ContainsKey(kindBig)) {
					Dictionary<string, object> netData = netDatas[kindBig];
					if(netData.ContainsKey(bk.ToString())) {
						level = int.Parse(netData[bk.ToString()].ToString());
					}
				}
				item.level = level;
				if(item.previousKindSmall < 0) {
					Debug.Log(" 特殊兵种，用于怪物 ，不需要显示给玩家看，");
				} else {
					items.Add(item);
				}
			}
		}
		return items;
	}
	/// <summary>
	/// Reads one army kind's row from CardModelManager.DicArmyKind into a CampItemModel with level
	/// 0; an unknown kind logs and returns null. Any missing column throws.
	/// </summary>
	public static CampItemModel GetCampDataWithoutLv(int kindSmall) {
		Dictionary<string, object> dicInfo = CardModelManager.DicArmyKind;
		if(!dicInfo.ContainsKey(kindSmall.ToString())) {
			Debug.LogError("没有此类型:" + kindSmall);
			return null;
		}
		Dictionary<string, object> dicOne = dicInfo[kindSmall.ToString()] as Dictionary<string, object>;
		CardKindBig kindBig = (CardKindBig)(int.Parse(dicOne["army_kind_parent_"].ToString()));
		int maxLv = int.Parse(dicOne["max_lv_"].ToString());
		string name = dicOne["army_kind_name_"].ToString();
		int previousKindSmall = int.Parse(dicOne["army_kind_forward_"].ToString());
		int grade = int.Parse(dicOne["grade"].ToString());
		int nation = int.Parse(dicOne["camp"].ToString());
		int res = int.Parse(dicOne["special_res"].ToString());
		int coinFakecash = int.Parse(dicOne["price_soul"].ToString());
		int coinRMB = int.Parse(dicOne["price_yuanbao"].ToString());
		string c_img = dicOne["img_"].ToString();
		string sBeginp = dicOne["begin_p_"].ToString();
		string sEndp = dicOne["end_p_"].ToString();
		Vector3 beginp = getVector3ByString(sBeginp);
		Vector3 endp = getVector3ByString(sEndp);
		string path_model = dicOne["path_model"].ToString();
		string path_mat = dicOne["path_mat"].ToString();
		string path_matHorse = dicOne["path_mat_horse"].ToString();
		string anim_idle = dicOne["anim_idle"].ToString();
		string anim_run = dicOne["anim_run"].ToString();
		string anim_atk = dicOne["anim_atk"].ToString();
		string anim_die = dicOne["anim_die"].ToString();
		string anim_rep = dicOne["anim_rep"].ToString();
		string anim_win = dicOne["anim_win"].ToString();
		string sound = dicOne["sound"].ToString();
		int point = int.Parse(dicOne["need_army_point"].ToString());
		CampItemModel ci = new CampItemModel(kindSmall, kindBig, grade, 0, maxLv, name, c_img, nation, res, coinFakecash, coinRMB, beginp, endp, "test", previousKindSmall, path_model, path_mat, path_matHorse, anim_idle, anim_run, anim_atk, anim_die, anim_rep, anim_win, sound, point);
		return ci;
	}

	/// <summary>
	/// Sets the static activity type before the scene change so the Activity scene can read it.
	/// </summary>
	public static void ShotActivity(ActivityType type)
	{
		ActivityScene.currentTypeId = (int)type;
		App.Forward(Scenes.Activity);
	}

	#endregion

	public delegate void OnFinishedCreateArmy(GameObject pawn);
	/// <summary>
	/// The prefab is loaded from Resources and instantiated; layer and depth changes are applied
	/// before it is parented, scaled uniformly and positioned.
	/// </summary>
	public static GameObject CreatePrefabByPath(string goPath, Transform anchorT, Vector3 localPos = default(Vector3), string layer = null, float scale = 1, int adddepth = 0) {
		GameObject go = UnityEngine.Object.Instantiate(Resources.Load(goPath)) as GameObject;
		Transform t = go.transform;
		if(!string.IsNullOrEmpty(layer)){
			ChangeLayerTo(t, layer);
		}
		if(adddepth != 0){
			AddDepthOfChilds(go, adddepth);
		}
		t.parent = anchorT;
		t.localScale = Vector3.one * scale;
		t.localPosition = localPos;
		return go;
	}

	/// <summary>
	/// Children whose names appear in exceptGoNames are kept. The rest are collected first, so
	/// destroying does not disturb the child indices being read. DestroyImmediate removes them at
	/// once, while Destroy waits until the end of the frame.
	/// </summary>
	public static void ClearAllOldContents(Transform contentAnchor, bool clearImmedatia = false, params string[] exceptGoNames){
		int childCount= contentAnchor.childCount;
		if(childCount != 0) {
			List<GameObject> listRemoveObj = new List<GameObject>();
			
			Debug.Log("还有旧的内容，现在把它们去掉");
			for(int i=0;i<childCount;i++) {
				GameObject oldContent = contentAnchor.GetChild(i).gameObject;
				bool needRemove = true;
				for(int j = 0; j < exceptGoNames.Length; j++) {
					if(exceptGoNames[j] == oldContent.name) {
						needRemove = false;
						break;
					}
				}
				if(needRemove) {
					listRemoveObj.Add(oldContent);
				}
			}
			for(int i = 0, m = listRemoveObj.Count; i < m; i++) {
				if(clearImmedatia) {
					UnityEngine.Object.DestroyImmediate(listRemoveObj[i]);
				}else{
					UnityEngine.Object.Destroy(listRemoveObj[i]);
				}
			}
			listRemoveObj.Clear();
		}

	}

	/// <summary>
	/// Rounds half up by scaling, adding 0.5 and flooring. For example, 1.235 with 2 digits gives
	/// floor(124.0) / 100 = 1.24, and -1.235 gives -1.23. A value whose text has no "." is returned
	/// untouched.
	/// </summary>
	public static float RoundFloat(float f, int digits){
		if(!f.ToString().Contains(".")){
			return f;
		}
		float pow = Mathf.Pow(10, digits) ;
		float f2 = (f * pow) + 0.5f;
		float result = Mathf.Floor(f2);
		result = result / pow;
		return result;
	}

	/// <summary>
	/// Compares the owned card count with the level-based card limit. At or above the limit, it
	/// shows a prompt that opens the card bag and returns true.
	/// </summary>
	public static bool IfCardsUpperLimit(){
		bool isCardNumOverFlow = false;
		int upperLimitOfCards = (int)RoleData.GetGrowAttri(RoleData.Own().Lv, "cardnum_");
		int currentCards = CardSystem.GetInstance().DicOwnCards.Count;
		if(currentCards >= upperLimitOfCards){
			AlertManager.ShowModal(Strings._(Strings.TipCardUpperLimit, true), () => {
				BagCtrl.currentType = BagItemType.OwnCards;
				App.Forward(Scenes.CardEnhanced);
			});
			isCardNumOverFlow = true;
		}
		return isCardNumOverFlow;
	}

	/// <summary>
	/// Same check for equipment against the equip_num limit, with a prompt that opens the smithy.
	/// </summary>
	public static bool IfEquipsUpperLimit(){
		bool isEquipNumOverFlow = false;
		int upperLimitOfCards = (int)RoleData.GetGrowAttri(RoleData.Own().Lv, "equip_num");
		int currentEquips = EquipSystem.GetInstance().DicOwnEquips.Count;
		if(currentEquips >= upperLimitOfCards){
			AlertManager.ShowModal(Strings._(Strings.EquipCountUpperLimit, true), () => {
				App.Forward(Scenes.EquipmentSmithy);
			});
			isEquipNumOverFlow = true;
		}
		return isEquipNumOverFlow;
	}

	/// <summary>
	/// Loads the unit model asynchronously from BuildOut. In the callback it instantiates the model
	/// from the buffer, sets up its animation controller and starts loading its textures. It then
	/// parents it and adds a shadow before onFinish. The "#" in the material paths is replaced with
	/// "lan" for the blue faction and "hong" otherwise.
	/// </summary>
	public static void CreateArmy(Transform parent, Vector3 localPos, bool pooled, PawnColorType colorType, BattleLogic.CardFaction faction, CampItemModel data, OnFinishedCreateArmy onFinish, bool isAtakLoop = true, bool isCreateShadow = true) {
		if(data == null) {
			Debug.LogError("CreateArmy err! data==null");
			return;
		}
		string modelPath = "BuildOut/" + data.pathModel;
		string matPath = data.pathMat.Replace("#", faction == BattleLogic.CardFaction.Blue ? "lan" : "hong");
		string horseMatPath = data.pathMatHorse.Replace("#", faction == BattleLogic.CardFaction.Blue ? "lan" : "hong").Trim();
		
		ResourceLoader.LoadGameObjectFromBuildOutToBuf(modelPath, delegate(string path, UnityEngine.Object obj) {
			GameObject pawn = ResourceLoader.InstantiateFromBuffer(modelPath, true, pooled) as GameObject;
			Transform t = pawn.transform;
			
			PawnAnimationController animCtrl = pawn.GetComponent<PawnAnimationController>();
			if(animCtrl == null) {
				animCtrl = pawn.AddComponent<PawnAnimationController>();
			}
			animCtrl.Init(false, null, data.anim_idle, data.anim_run, data.anim_atk, data.anim_die, data.anim_repel, data.anim_victory, null, null, isAtakLoop);
			animCtrl.pawnColorType = colorType;
			
			// The colour type is set again after each texture finishes loading, since the material
			// loads after the controller was set up.
			TextureLoader.BeginLoadToRender(pawn, matPath, delegate(StTxtResponse rst) {
				if(animCtrl != null) {
					animCtrl.pawnColorType = colorType;
				}
			});
			// An empty horse material path or "0" means no horse texture; otherwise the texture is
			// loaded onto the child named "Horse".
			if(!string.IsNullOrEmpty(horseMatPath) && horseMatPath != "0"){
				TextureLoader.BeginLoadToRender(t.FindChild("Horse").gameObject, horseMatPath, delegate(StTxtResponse rst) {
					if(animCtrl != null) {
						animCtrl.pawnColorType = colorType;
					}
				});
			}
			
			t.parent = parent;
			t.localPosition = localPos;
			
			if(isCreateShadow){
				GameObject goShadow = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/yingzi")) as GameObject;
				goShadow.transform.parent = t;
				goShadow.transform.localPosition = new Vector3(0, 0.1f, 0);
			}
			
			if(onFinish != null) {
				onFinish(pawn);
			}
		}); 
	}


	/// <summary>
	/// Wraps CreateArmy for interface display: the attack animation does not loop and the unit
	/// auto-rotates. Knights are scaled to 90 and other kinds to 150, the unit is turned 180
	/// degrees about Y and moved to the Default layer before onFinish.
	/// </summary>
	public static void CreateArmyUI(Transform parent, Vector3 localPos, bool pooled, PawnColorType colorType, BattleLogic.CardFaction faction, CampItemModel data, OnFinishedCreateArmy onFinish, bool isCreateShadow = true) {
		CreateArmy(parent, localPos, pooled, colorType, faction, data, delegate(GameObject pawn) {
			Transform t = pawn.transform;
			
			PawnAnimationController animCtrl = pawn.GetComponent<PawnAnimationController>();
			if(animCtrl != null) {
				animCtrl.autoRotate = true;
			}
			
			if(data.kindBig == CardKindBig.Knight) {
				t.localScale = new Vector3(90, 90, 90);
			} else {
				t.localScale = new Vector3(150, 150, 150);
			}
			t.eulerAngles = new Vector3(0f, 180f, 0f);
			ChangeLayerTo(t, "Default");
			
			if(onFinish != null) {
				onFinish(pawn);
			}
		}, false, isCreateShadow);
	}

	/// <summary>
	/// Deletes every listed punctuation character; null becomes an empty string.
	/// </summary>
	public static string ReplaceSpecialChars(string str){
		if(str == null){
			return string.Empty;
		}
		string[] specials = new string[]{"'", ",", "\"", ";", ":", "/", "\\", "//", "?", "<", ">", ".", "#", "%", "^", "@", "(", ")", "~", "`", "$", "|", "{", "}", "[", "]"};
		for (int i = 0; i < specials.Length; i++) {
			str = str.Replace(specials[i], string.Empty);
		}
		return str;
	}

	public static void SumitChannelData(){
	}


	public delegate void SafeFunc();
	/// <summary>
	/// Runs f and swallows any exception, logging its message and stack. It also logs a condensed
	/// trace: each stack line with a backslash is cut from its last backslash on, and the pieces
	/// are joined with " &lt;-- ". The condensed trace is only written to the log here.
	/// </summary>
	public static void SafeCall(SafeFunc f) {
		try {
			if(f != null){
				f();
			}
		} catch (Exception e) {
			try {
				Debug.LogError("-------------------------检测到异常抛出！");
				string strErrMsg = "异常堆栈：(" + e.Message + ")\n" + e.StackTrace;
				Debug.LogError(strErrMsg);
				
				string[] arrErrInfo = strErrMsg.Split(new char[] { '\n' });
				strErrMsg = string.Empty;
				int nCount = 0;
				
				for (int i = 0; i < arrErrInfo.Length; i++) {
					string strTempErrMsg = "" + arrErrInfo[i];
					int nPos = strTempErrMsg.LastIndexOf('\\');
					
					if (nPos != -1) {
						if (nCount != 0) {
							strErrMsg += " <-- ";
						}
						strErrMsg += strTempErrMsg.Substring(nPos).Trim();
						nCount++;
					}
					
				}
				
				//打日志
				Debug.LogError("发送至服务器: " + strErrMsg);
				Debug.LogError("-------------------------异常处理成功, 已将错误堆栈发送至服务器！");
			} catch(Exception other) {
				Debug.LogError(other.StackTrace);
			}
		}
	}

	//check vip关联开关
	public static bool IsShowVipRelated() {
		string s = ConfigSystem.GetInstance().GetParamByKey("isShowVipRelated");
		if(s == "0"){
			return false;
		}else{
			return true;
		}
	}

	/// <summary>
	/// The flag compared here is a fixed local "0", so this always returns false.
	/// </summary>
	public static bool IsShowRankFen(){
		string isTrue="0";
		if(isTrue=="0"){
			return false;
		}
		else
			return true;
	}
	
	/// <summary>
	/// Same splitting as Explode: each separator character splits and empty pieces are dropped.
	/// </summary>
	public static string[] ExplodeString(string path,string seperator)
	{
		return path.Split(seperator.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Parses comma-separated integers, so "1,2,3" gives [1, 2, 3]. An empty string gives an empty
	/// list, while an empty or non-numeric item such as in "1,,2" makes int.Parse throw.
	/// </summary>
	public static List<int> ParsingString(string str) {
		List<int> parsingStr=new List<int>();
		if(str!=string.Empty){
			string[] tmp = str.Split(new char[]{','});
			for (int i = 0; i < tmp.Length; i++) 
			{
				int x = int.Parse(tmp[i]);
				parsingStr.Add(x);
			}
		}
		return parsingStr;
	}
	
	public static void SetCustEvent(int custEventNum){
	}




}
