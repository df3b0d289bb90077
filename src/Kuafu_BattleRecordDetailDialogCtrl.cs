/*
 * Shows per-hero statistics for one cross battle in a dialog. Show opens the dialog frame and
 * passes the RPC result to init. init keys each side's cards by pcId in _cardsPool, splits the
 * sRecord string into self and enemy halves, and lets SetHeroBattleData turn each hero entry into
 * a HeroBattleData. The blue rows are added to the shared grid before the red rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class Kuafu_BattleRecordDetailDialogCtrl : MonoBehaviour {

	private CommonDialogFrameCtrl _frameCtrl;
	public UIGrid itemAnchor;
	public UILabel tip;

	/// <summary>
	/// Cards per gpid, keyed by pcId; the enemy side's keys carry an added 100000000.
	/// </summary>
	private Dictionary<string,Dictionary<int,CardModel>> _cardsPool = new Dictionary<string,Dictionary<int,CardModel>>();
	private List<HeroBattleData> _redData = new List<HeroBattleData>();
	private List<HeroBattleData> _blueData = new List<HeroBattleData>();
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public static void Show(Dictionary<string,object> rst){
		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame ("ScenePrefabs/KuaFu/KuaFu_BattleReordDetailDialog", 0.8f, 200, true, 0, 0, 0);
		frameCtrl.closeWhenClickFrame = true;
		frameCtrl.playShowGradual (ShowGradual.enumDir.Vertical_TopBegin, 0.3f);
		Kuafu_BattleRecordDetailDialogCtrl ctrl = frameCtrl.GetComponentInChildren<Kuafu_BattleRecordDetailDialogCtrl> ();
		ctrl.init (rst);
	}

	void init(Dictionary<string,object> rst){
		Dictionary<string,object> rstDic = (Dictionary<string,object>)rst["rst"];
		string battleInfo = rstDic["sRecord"].ToString();
		Dictionary<string,object> cardsPool = (Dictionary<string,object>)rstDic["s_cards_info"];
		Dictionary<string,List<CardModel>> crossCards = OtherPlayerHelper.GetOtherPlayerCrossCardsPool(cardsPool);
		string self_gpid = rstDic["self_gpid"].ToString();
		string enemy_gpId = rstDic["enemy_gpid"].ToString();
		foreach(KeyValuePair<string,List<CardModel>> p in crossCards){
			string gpId = p.Key;
			List<CardModel> tempCards = p.Value;
			Dictionary<int,CardModel> temp = new Dictionary<int, CardModel>();
			for(int j = 0;j < tempCards.Count;j ++){
				// The shift is written onto the enemy CardModel itself, so an enemy record entry
				// matches a card only when its id already includes the 100000000.
				if(gpId == enemy_gpId){
					tempCards[j].pcId += 100000000;
				}
				temp[tempCards[j].pcId] = tempCards[j];
			}
			_cardsPool[gpId] = temp;
		}

		GameObject anchor = itemAnchor.gameObject;
		if(battleInfo != string.Empty){
			// sRecord holds the self and enemy halves separated by ';', each a '#'-separated list
			// of hero entries; a missing or empty half leaves an empty array and adds no rows.
			string[] battleStrs = Common.ExplodeString(battleInfo,";");
			string[] strs = new string[]{};
			string[] strs2 = new string[]{};
			if(battleStrs.Length > 0 && !string.IsNullOrEmpty(battleStrs[0])){
				strs = Common.ExplodeString(battleStrs[0],"#");
			}
			if(battleStrs.Length > 1 && !string.IsNullOrEmpty(battleStrs[1])){
				strs2 = Common.ExplodeString(battleStrs[1],"#");
			}

			// Self data goes to the red list and enemy data to the blue list.
			SetHeroBattleData(strs,true,self_gpid);
			SetHeroBattleData(strs2,false,enemy_gpId);
			for(int k = 0; k < _blueData.Count ;k ++){
				AccountItemCtrl itemCtrl = AccountItemCtrl.Show(anchor,_blueData[k],BattleLogic.CardFaction.Blue,0,0,210,false);
				itemCtrl.name = 1.ToString();
				itemCtrl.transform.localScale = new Vector3(0.7f, 0.7f,0.7f);
			}
			for(int k = 0; k < _redData.Count ;k ++){
				AccountItemCtrl itemCtrl = AccountItemCtrl.Show(anchor,_redData[k],BattleLogic.CardFaction.Red,0,0,210,false);
				itemCtrl.name = 0.ToString();
				itemCtrl.transform.localScale = new Vector3(0.7f, 0.7f,0.7f);
			}
			itemAnchor.Reposition();
		}else{
			tip.text = Strings._(Strings.NoBattleDetail);
		}
	}


	void SetHeroBattleData(string[] strs,bool isRed,string gpId){
		bool isTrue = true;
		// A missing pool logs an error and adds no rows for that side.
		if(!_cardsPool.ContainsKey(gpId)){
			Debug.LogError("没有red=="+(isRed == isTrue)+"卡牌池");
			return;
		}
		Dictionary<int,CardModel> cardPool = _cardsPool[gpId]; 
		for(int i = 0; i < strs.Length; i++){
			// Each entry must parse to at least eight ints, mapped in order to pcID, baseAttack,
			// skillAttack, repLife, damaged, timeToLive, killTimes and skillIssueTimes; fewer
			// values throw.
			List<int> ints = Common.ParsingString(strs[i]);
			int heroId = int.Parse(ints[0].ToString());
			int pcId = heroId;
			if(cardPool.ContainsKey(pcId)){
				CardModel card = cardPool[pcId];
				HeroBattleData battleData = new HeroBattleData(card,pcId) ;
				battleData.pcID = ints[0];
				battleData.baseAttack = ints[1];
				battleData.skillAttack = ints[2];
				battleData.repLife = ints[3];
				battleData.damaged = ints[4];
				battleData.timeToLive = ints[5];
				battleData.killTimes = ints[6];
				battleData.skillIssueTimes = ints[7];
				if(isRed){
					_redData.Add(battleData);
				}else{
					_blueData.Add(battleData);
				}
			}else{
				Debug.LogError(heroId + "在other_cards中不存在");
			}
		}
	}
}
