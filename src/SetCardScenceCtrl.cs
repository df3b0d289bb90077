/*
 * Runs the endless-tower card setup screen. On Start it asks the server for the player's revival
 * tokens, defence count, slot thresholds by player level and the saved line-up. It builds unlocked
 * and locked top slots and places the saved cards into them. It then hands itself to the bottom
 * strip controller, which lists only cards not already placed. Clicking a dead placed card revives
 * it, using a token or paid currency, and leaving the screen or entering battle reads the top
 * slots back in slot order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 无尽之塔 设置魔卡上场
/// </summary>
public class SetCardScenceCtrl : MonoBehaviour {

	public static bool _isFirst;
	public GameObject bottom;

	/// <summary>
	/// Filled from the top slots when battle is entered and passed on together with the token
	/// count.
	/// </summary>
	List<EndLessCardData> _sendCardInfoList;//需要回传的战斗卡
	/// <summary>
	/// Revival tokens left; set from the server's "fhb" value and lowered by one for each token
	/// revival.
	/// </summary>
	int _fuHuoLingNum;

	/// <summary>
	/// Unlocked top slots in slot order; a slot's index here equals the server's card_seration and
	/// the rankId sent back.
	/// </summary>
	List<GameObject> _ownCardUnLocked;
	/// <summary>
	/// Paid revival prices by revival count; FuHuoCostDaobiNum indexes it and stops at the last
	/// entry, so once the list is used up every further revival costs its last price.
	/// </summary>
	List<int> _fuhuoCostList;
	int FuHuoCostDaobiNum;
	public UILabel topRelive;
	public UILabel bottomDefenseNums;
	public cardSetBottomCtrl bottomCtr;
	public UIGrid topCardSlotAnchor;

	public List<GameObject> ownCardUnlocked{
		get{ return _ownCardUnLocked;}
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable, so a disabled screen gets neither return nor
	/// card-click callbacks.
	/// </summary>
	void OnEnable(){		
		SceneManager.onWillReturnScene += OnClkReturn;
		ClickCardBehaviour.onclkCard += onclkCard;
	}

	void OnDisable(){
		SceneManager.onWillReturnScene -= OnClkReturn;
		ClickCardBehaviour.onclkCard -= onclkCard;
    }

	/// <summary>
	/// Returns true only for a live card in a top slot; a dead one starts a revival and, like every
	/// other case, returns false.
	/// </summary>
	private bool onclkCard(GameObject go){
		// A top-slot card sits two levels under the object carrying cardUnLockedSlotEndLess;
		// clicks on other cards find no slot component.
		cardUnLockedSlotEndLess slotCtrl = go.transform.parent.parent.GetComponent<cardUnLockedSlotEndLess>();
		if(slotCtrl != null){
			if(slotCtrl.IsDead){
				CardModel model = go.GetComponent<LoadSimpleCard>().cm;//死亡状态点卡 复活
				fuHuo(model,slotCtrl);
			}else{
				return true;
			}
		}
		return false;

	}

	void fuHuo(CardModel cm,cardUnLockedSlotEndLess slotCtrl){
		
		// Tokens are spent first and without confirmation; currency is asked for only when no
		// token is left.
		if(_fuHuoLingNum >0){//使用复活令
			string Reminder = Strings._(Strings.FuHuoTiShi,true).Replace("#",cm.name); 
			AlertManager.ShowMini(Reminder.Replace("*",Strings._(Strings.OneFuHuo,true)));
			_fuHuoLingNum--;
			topRelive.text = Strings._(Strings.topRelive,true).Replace("#",_fuHuoLingNum.ToString());
			afterFuhuo(cm,slotCtrl);
		}else{
			// The price is read now but the index moves only after payment, e.g. prices 10, 20,
			// 50: the first paid revival costs 10, the second 20, and the third and each later one
			// 50.
			int costDaoBiNum = _fuhuoCostList[FuHuoCostDaobiNum];
		
			AlertManager.ShowModal( Strings._(Strings.FuhuoCostDaoBiReminder,true).Replace("#",costDaoBiNum.ToString()+"元宝"),
                                    delegate()
            {
                // Currency is checked inside the confirm callback, so a player who lacks it sees a
                // notice and nothing changes: no index move, no charge, no revival.
                if (costDaoBiNum > RoleData.Own().YuanBao)
                {
                    AlertManager.ShowMini(Strings._(Strings.YuanBaoLess, true));
                    return;
                }
				FuHuoCostDaobiNum++;
				if( FuHuoCostDaobiNum >= _fuhuoCostList.Count){
					FuHuoCostDaobiNum = _fuhuoCostList.Count -1;
				}
				// Only the local balance is lowered here; the server hears of the revival through
				// the request sent by afterFuhuo.
				RoleData.Own().YuanBao -= costDaoBiNum;
				string hpreminder = Strings._(Strings.FuHuoReminder,true).Replace("#",cm.name);
				AlertManager.ShowMini(hpreminder);
				afterFuhuo(cm,slotCtrl);
			});
		}
	}

	void afterFuhuo(CardModel cm,cardUnLockedSlotEndLess slotCtrl){
        // Sends "pcId,hp" without waiting for a reply, then returns the slot to a live, draggable
        // state at the card's full hp.
        string needdata = cm.pcId.ToString() + "," + cm.hp.ToString();
		DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessNewFuHuo,needdata);
		slotCtrl.IsDead = false;
		slotCtrl.ActiveDeadStatus(false);
		// Slots filled from the saved line-up carry cardInfoData; it is updated so the next return
		// or battle sends the restored hp and the live state.
		if(slotCtrl.cardInfoData != null){
			slotCtrl.cardInfoData.cardHp = cm.hp;
			slotCtrl.cardInfoData.cardState = EndLessCardState.none;
		}
		slotCtrl.setDragPressAble(true);
	}
	bool OnClkReturn(){
		List<EndLessCardData> cardList = getCardList();
		string subCardStr = null;
		if(cardList.Count == 0){
			subCardStr = string.Empty;
		}else{
			// Each card becomes five fields, cardId, hp, rankId, state (0 for none, 2 otherwise)
			// and 1 or 0 for going out to battle, each followed by a comma, e.g. two cards give
			// "101,500,0,0,1,102,0,1,2,1,"; no cards send an empty string.
			for(int i=0;i<cardList.Count;i++){
				EndLessCardData info = cardList[i];
				int isPreareInt = info.isChuZhan?1:0;
				int stateInt = info.cardState == EndLessCardState.none?0:2;
                
                string tmpdata = info.cardId.ToString() + "," + info.cardHp.ToString() + "," + info.rankId.ToString() + "," + 
                    stateInt.ToString() + "," + isPreareInt.ToString();
                subCardStr += tmpdata;
				subCardStr += ",";
			}
		}
		DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessBattle,subCardStr);
        // Unsubscribed before the scene change so the handler cannot run a second time while
        // leaving; OnDisable removing it again has no effect.
        SceneManager.onWillReturnScene -= OnClkReturn;

		ChapterController.typeOfModel = ReelChapterModel.ModelType.endless;

		ChapterController.IsShortCut = true;

		App.Forward(Scenes.MapChapter);
		return false;
	}
	
	void Awake(){



        // Lists are created in Awake so they exist before Start's server request or any event
        // handler can touch them.
        _ownCardUnLocked = new List<GameObject>();
		_sendCardInfoList = new List<EndLessCardData>();
		_fuhuoCostList = new List<int>();
	}
	// Use this for initialization
	void Start () {
		requestData();
	}

	void requestData(){
		string sendstr = string.Empty;
		// Order matters in the reply handler: slots must exist before setTiBuGroup indexes them by
		// card_seration, and the bottom strip is built last so it can leave out cards already
		// placed on top.
		DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessSetCardBegin, false,sendstr,delegate(ushort cmd, ushort subcmd,Dictionary<string, object> rst) {
			topRelive.text = Strings._(Strings.topRelive,true).Replace("#",rst["fhb"].ToString());

			_fuHuoLingNum = int.Parse( rst["fhb"].ToString());

			bottomDefenseNums.text = Strings._(Strings.bottomDefenseNums,true).Replace("#",rst["defensed_count"].ToString());

			string cardCountKey = "cards_count";

			string cardGroupKey = "cardgroup";

			if(rst.ContainsKey(cardCountKey)){
				Dictionary<string,object> cardDic = new Dictionary<string, object>();
				cardDic = rst[cardCountKey] as Dictionary<string,object>;
				cardSlotHandle(cardDic);
			}
			if(rst.ContainsKey(cardGroupKey)){
				setTiBuGroup(rst,cardGroupKey);
				bottomCtr.CardGroupHandle(this);
				// Only when a saved line-up arrived are the loaded top cards detached from the
				// scrolling panel's drag handling.
				setDragContentPanelNull();
			}else{
				bottomCtr.CardGroupHandle(this);
			}

		}, null,true); 


	}

	/// <summary>
	/// Turns level thresholds into slots: maxCardNum is the largest card count, and unlockNum is
	/// the count of the last threshold read before the first level above the player's; with
	/// thresholds 1:3, 10:5, 20:7 read in that order and player level 12, seven slots are built,
	/// the first five unlocked.
	/// </summary>
	void cardSlotHandle(Dictionary<string,object> cardDic){
		//判断卡牌格子的数量
		Common.ClearAllOldContents(topCardSlotAnchor.transform,true);
		if(_ownCardUnLocked.Count != 0){
			_ownCardUnLocked.Clear();
		}
		int playerLv = RoleData.Own().Lv;
		int unlockNum = 0;
		int maxCardNum = 0;
		bool IsBeyonMax =false;
		Dictionary<int,int> tmpDIC = new Dictionary<int, int>();
		foreach(string key in cardDic.Keys){
			Dictionary<string,object> tmpInfoDic = cardDic[key] as Dictionary<string,object>;
			// A repeated player_level value makes Dictionary.Add throw.
			tmpDIC.Add(int.Parse(tmpInfoDic["player_level"].ToString()),int.Parse(tmpInfoDic["card_count"].ToString()));
		}
		foreach(int tmpkey in tmpDIC.Keys){
			if(tmpDIC[tmpkey] > maxCardNum){
				maxCardNum = tmpDIC[tmpkey];
			}
			if(IsBeyonMax==false){
				if(tmpkey > playerLv){
					IsBeyonMax = true;
				}else{
					unlockNum = tmpDIC[tmpkey];
				}
			}

		}

		for(int i=0;i< maxCardNum;i++){
			if(i < unlockNum){
				GameObject topCardSlot = cardSlotCtrl.initItemSlot(topCardSlotAnchor.gameObject);
				// Names are zero-padded, e.g. slot 3 is "slot0003".
				topCardSlot.transform.name = "slot" + i.ToString("#0000");
				_ownCardUnLocked.Add(topCardSlot);
			}else{
				int value = 0;
				// A locked slot shows the first threshold level, in read order, whose card count
				// exceeds its index; with the thresholds above, slots 5 and 6 both show level 20,
				// and if none qualifies the level shown is 0.
				foreach(int key in tmpDIC.Keys){
					if(tmpDIC[key] > i){
						value = key;
						break;
					}
				}
				GameObject topLockedCardSlot = cardSlotCtrl.initItemLockedSlot(topCardSlotAnchor.gameObject,value);
				topLockedCardSlot.transform.name = "slot" + i.ToString("#0000");
			}
		}
		topCardSlotAnchor.repositionNow = true;
	}
	
	void OnClkBattle(){// 点击阵法

        // Battle takes the line-up in slot order along with the remaining token count.
        _sendCardInfoList = getCardList();
       
        Common.EndLessEnterBattle(_sendCardInfoList, _fuHuoLingNum, false);
 
	}
	
	void OnClkHelp(){ //点击帮助
		HelpCtrl.GetInstance(false, string.Empty, 13, 1f, true, string.Empty, 0f, 0f);
	}
	
	/// <summary>
	/// Reads slots in order and stops at the first empty one, so cards after a gap are not
	/// returned; slot index becomes rankId and the first five slots are marked to go out to battle.
	/// A saved cardInfoData object is reused with its fields overwritten in place, keeping its hp
	/// and state, while a card placed this session gets full hp and the none state.
	/// </summary>
	List<EndLessCardData> getCardList(){
		List<EndLessCardData> list = new List<EndLessCardData> ();
		
		for(int i=0;i< _ownCardUnLocked.Count;i++){
			cardUnLockedSlotEndLess slotScript = _ownCardUnLocked[i].GetComponent<cardUnLockedSlotEndLess>();
			if(slotScript.hasCard()){
				

                CardModel cm = slotScript.loadSimpleCardCtrl.cm;
				EndLessCardData card = new EndLessCardData();
				
				if(slotScript.cardInfoData == null){
					if(i < 5){
						card.isChuZhan = true;
					}else{
						card.isChuZhan = false;
					}
					card.cardHp = cm.hp;
					card.cardId = cm.pcId;
					card.cardState = EndLessCardState.none;
					card.rankId = i;
				}else{
					card = slotScript.cardInfoData;
					if(i < 5){
						card.isChuZhan = true;
					}else{
						card.isChuZhan = false;
					}
					card.rankId = i;
				}
				
			
				list.Add(card);
			}else{
				break;
			}
		}
		list.Sort(sortByRankId);
		return list;
	}
	
	/// <summary>
	/// Orders ascending by rankId, which matches slot order.
	/// </summary>
	static int sortByRankId(EndLessCardData a,EndLessCardData b){ 
		return a.rankId > b.rankId ? 1 : a.rankId < b.rankId ? -1 : 0;
	}

	/// <summary>
	/// Also true when there are no unlocked slots.
	/// </summary>
	public bool checkBattleCardListIsFull(){
		
		foreach(GameObject card in ownCardUnlocked){
			cardUnLockedSlotEndLess topCard = card.GetComponent<cardUnLockedSlotEndLess>();
			if(!topCard.hasCard())
				return false;
		}
		return true;
	}
	/// <summary>
	/// Places saved line-up cards into top slots by card_seration, which must be below the unlocked
	/// slot count.
	/// </summary>
	public void setTiBuGroup(Dictionary<string,object> rst,string key){//设置替补
		
		Dictionary<string,object> cardgroupOfCards = rst[key] as Dictionary<string,object>;
		foreach(string cosubkey in cardgroupOfCards.Keys){
		
			Dictionary<string,object> cosubkeyDIC = new Dictionary<string, object>();
			cosubkeyDIC = cardgroupOfCards[cosubkey] as Dictionary<string,object>;
           
            CardModel cm = CardSystem.GetInstance().GetOwnCardByPCId(int.Parse(cosubkeyDIC["pcard_id"].ToString()));
            if (cm== null)
            {
                // A card the player no longer owns is skipped; later entries are still placed.
                continue;
            }
            
            int cardSeration = int.Parse(cosubkeyDIC["card_seration"].ToString());
            cardUnLockedSlotEndLess ucess = _ownCardUnLocked[cardSeration].GetComponent<cardUnLockedSlotEndLess>();
           
			EndLessCardData cardInfo = new EndLessCardData();
			cardInfo.cardId = int.Parse(cosubkeyDIC["pcard_id"].ToString());
			int cardState = int.Parse(cosubkeyDIC["card_state"].ToString());
			// card_state 0 maps to none and 2 to dead; any other value leaves the field at its
			// default.
			if(cardState == 0){
				cardInfo.cardState = EndLessCardState.none;
			}else if(cardState == 2){
				cardInfo.cardState = EndLessCardState.dead;
			}
			int hasReady = int.Parse(cosubkeyDIC["has_ready"].ToString());
			cardInfo.isChuZhan = hasReady==1?true:false;
			int cardHp = int.Parse(cosubkeyDIC["card_hp"].ToString());
			// A live card with stored hp 0 gets the model's full hp; a dead card always gets 0;
			// otherwise the stored hp is kept.
			if(cardInfo.cardState == EndLessCardState.none && cardHp ==0){
				cardInfo.cardHp = cm.hp;
				
			}else if(cardInfo.cardState == EndLessCardState.dead){
				cardInfo.cardHp = 0;
			}else{
				cardInfo.cardHp = int.Parse(cosubkeyDIC["card_hp"].ToString());
			}
			cardInfo.rankId = cardSeration;
			// cardInfoData is set before loading so the slot keeps the server state that
			// getCardList later sends back.
			ucess.cardInfoData = cardInfo;
            ucess.loadSimpCard(cm, this, bottomCtr); 
		}
		
	}

	void setDragContentPanelNull(){
		// Stops at the first empty slot, the same way getCardList does.
		foreach(GameObject g in _ownCardUnLocked){
			cardUnLockedSlotEndLess slotCtrl = g.GetComponent<cardUnLockedSlotEndLess>();
			if(!slotCtrl.hasCard()){
				break;
			}
			slotCtrl.loadSimpleCardCtrl.gameObject.GetComponent<UIDragPanelContents>().draggablePanel = null;
		}
	}

	/// <summary>
	/// Each empty slot followed by a filled one gets that next slot's card passed to setTargetSlot,
	/// then the scan restarts from the beginning by recursion; the last slot is never checked as a
	/// gap.
	/// </summary>
	public void checkBattleCardNullSlot(){
		List<GameObject> cardList = ownCardUnlocked;
		for(int i=0;i<cardList.Count;i++){
			if(i+1 >= cardList.Count){
				break;
			}
			if(!cardList[i].GetComponent<cardUnLockedSlotEndLess>().hasCard() && cardList[i+1].GetComponent<cardUnLockedSlotEndLess>().hasCard()){
				cardList[i].GetComponent<cardUnLockedSlotEndLess>().setTargetSlot(cardList[i].GetComponent<cardUnLockedSlotEndLess>(),cardList[i+1].GetComponent<cardUnLockedSlotEndLess>().loadSimpleCardCtrl.gameObject);
				checkBattleCardNullSlot();
			}
		}
	}
}
