/*
 * Drives the endless-mode lineup setup screen. Start sends one request, and its callback fills the
 * revive counts and cost tables, the slot count for each role level and the lineup entries, then
 * refreshes the lineup list, the information labels and the slide bar of spare cards. Spare cards
 * are owned cards that are not in canZhanListCtrl.canZhanList and meet a configured minimum
 * rarity, so the lineup must load before the slide bar is filled. While enabled, the panel listens
 * to the card filter and to the scene-return event. On return it sends the lineup back to the
 * server and moves to the chapter map.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EndLessSetCardPanelCtrl : MonoBehaviour {
	public  GameObject resortParent;
	public UILabel battle;
	public UILabel paidui;//卡组
	public UILabel fuhuo;
	public UILabel zihun;
	public UILabel yunbao;
	public UILabel oneKeyToBattle;

	public CardsSlideBarRefresh slideContainer;

	public EndLessSetCardCanZhanList canZhanListCtrl;
	public informationAndBtnCtrl endLessSetCardInfoAndBtnCtrl;
	/// <summary>
	/// 是否首次进入设置界面的flag。如果是直接将状态设置为脱战。如果是自己回来的，保持原来的状态不变
	/// </summary>
	public static bool isFirst = true;

	private int _defenseNum;//防守次数
	private int _fuHuoLingNum;//复活令数量
	private int _fuhuoCostDaoBiNum;//复活消耗灵力
	private int _fuhuoCostZiHunNum;//复活消耗灵魂

	private Dictionary<int ,AwardData> _fuHuoCostListYuanBao;//复活消耗物品(关卡id,消耗物品列表)
	private Dictionary<int ,AwardData> _fuHuoCostListZiHun;//复活消耗物品(关卡id,消耗物品列表)


	/// <summary>
	/// _ownCardSlotNum and _maxCardSlotNum are set only by cardSlotHandle, so they stay 0 when the
	/// response has no cards_count.
	/// </summary>
	private int _ownCardSlotNum;//拥有的卡位数
	private int _maxCardSlotNum;//总共拥有的卡位数
	private List<CardModel> _accordCardList;//根据筛选条件筛选出来的卡牌
	public int fuhuoCostDaoBiNum
	{
		get{return _fuhuoCostDaoBiNum;}
		set{_fuhuoCostDaoBiNum = value;}
	}
	public int fuhuoCostZiHunNum
	{
		get{return _fuhuoCostZiHunNum;}
		set{_fuhuoCostZiHunNum = value;}
	}
	public Dictionary<int,AwardData> FuhuoCostListYuanBao
	{
		get{return _fuHuoCostListYuanBao;}
	}
	public Dictionary<int ,AwardData> FuhuoCostListZiHun
	{
		get{return _fuHuoCostListZiHun;}
	}
	public int defenseNum
	{
		get{return _defenseNum;}
	}


	public int fuHuoLingNum{
		get{return _fuHuoLingNum;}
		set{_fuHuoLingNum = value;}
	}

	public int ownCardSlotNum{
		get{return _ownCardSlotNum;}
	}
	public int maxCardSlotNun{
		get{return _maxCardSlotNum;}
	}

	/// <summary>
	/// Rebuilds the filtered list on every read, so each access walks all owned cards again.
	/// </summary>
	public List<CardModel> accordCardList
	{
		get{return getCardGoupAccord();}
	}

	/// <summary>
	/// Maps a required player level to the number of slots open from that level, filled from
	/// cards_count.
	/// </summary>
	private Dictionary<int,int> _lv_SlotNum;

	public Dictionary<int,int> lv_slotNum
	{
		get{return _lv_SlotNum;}
	}
	
	/// <summary>
	/// Awake runs before Start, so these collections exist before the requestData callback writes
	/// into them.
	/// </summary>
	void Awake()
	{
		ResortCardList.ShowCardFilter(resortParent.transform, new Vector3(-74f, -15f, 0f));
		_fuHuoCostListYuanBao = new Dictionary<int, AwardData>();
		_fuHuoCostListZiHun = new Dictionary<int, AwardData>();

		_lv_SlotNum = new Dictionary<int, int>();

		_accordCardList = new List<CardModel>();
	}

	void Start () {
		battle.text = Strings._(Strings.topTipTitle, true);
		paidui.text = Strings._(Strings.bottomCardGroupTitle, true);
		fuhuo.text = Strings._(Strings.FuHuoCost, true);
		zihun.text = Strings._(Strings.ZiHun, true);
		yunbao.text = Strings._(Strings.YuanBao2, true);
		oneKeyToBattle.text = Strings._(Strings.OneKeyGoBattle,true);
		
		requestData();
	}
	
	void OnEnable()
	{
		// Handlers are attached here and removed in OnDisable, so a disabled panel stops receiving
		// filter results and return events.
		MiniBoxCardFilter.onBeforFilterResult += getCardGoupAccord;
		MiniBoxCardFilter.onFilterResult+=RefreshSlideCards;

		SceneManager.onWillReturnScene += OnClkReturn;

	}

	/// <summary>
	/// Writes five values per card, each followed by a comma: card id, hp, rankId, state (0 for
	/// none, 2 otherwise) and 1 or 0 for isChuZhan. For example, card 101 with 500 hp, rank 1,
	/// state none and ready gives "101,500,1,0,1,", and an empty lineup sends an empty string. The
	/// handler unsubscribes itself before forwarding to the chapter map in endless shortcut mode.
	/// </summary>
	bool OnClkReturn()
	{
		canZhanListCtrl.SetCanZhanDataListRankID();
		List<EndLessCardData> canZhanList = canZhanListCtrl.canZhanCardDatalist;
		string param=null;

		if(canZhanList.Count == 0)
		{
			param = String.Empty;
		}else{
			for(int i=0;i<canZhanList.Count;i++)
			{
				EndLessCardData cardData = canZhanList[i];
				
				int isCanZhan = cardData.isChuZhan?1:0;
				int cardState = cardData.cardState == EndLessCardState.none?0:2;
				string cardDataInfo = cardData.cardId.ToString()+","+cardData.cardHp.ToString()+","+cardData.rankId.ToString()+","+cardState+","+isCanZhan;
				param+=cardDataInfo+",";
			}
		}
		DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.EndLessBattle,param);
		SceneManager.onWillReturnScene -= OnClkReturn;
		
		ChapterController.typeOfModel = ReelChapterModel.ModelType.endless;
		ChapterController.IsShortCut = true;
		App.Forward(Scenes.MapChapter);
		return false;
	}
	


	void OnDisable()
	{
		MiniBoxCardFilter.onBeforFilterResult -= getCardGoupAccord;
		MiniBoxCardFilter.onFilterResult -= RefreshSlideCards;
		SceneManager.onWillReturnScene -= OnClkReturn;
	}
	
	/// <summary>
	/// 返回符合筛选条件的集合--卡片总表中的卡片
	/// </summary>
	/// <returns>The card goup accord.</returns>
	public List<CardModel> getCardGoupAccord(){
		Dictionary<int,CardModel> cardGroup = CardSystem.GetInstance().DicOwnCards;
		List<CardModel> tempList = new List<CardModel>();
		int minGrade = int.Parse(ConfigSystem.GetInstance().GetParamByKey("jgdefense_cards_minigrade"));

		foreach(KeyValuePair<int,CardModel> kp in cardGroup){
			CardModel card = kp.Value;
			if(canZhanListCtrl.canZhanList.Contains(card)){
				continue;
			}
			
			if(card.rarity < minGrade){
				continue;
			}
			tempList.Add(card);
		}

		tempList.Sort(CardOrder.SortByPower);
		return tempList;
	}

	/// <summary>
	/// 刷新Slidebar上卡牌
	/// </summary>
	/// <param name="resultList"></param>
	/// <param name="labelName"></param>
	/// <param name="currFilter"></param>
	private void RefreshSlideCards(List<CardModel> resultList, string labelName, MiniBoxCardFilter.NowFilter currFilter)
	{
		// A non-None filter with an empty label is logged as an error, but the slide bar is still
		// reloaded.
		if(currFilter != MiniBoxCardFilter.NowFilter.None
		   && string.IsNullOrEmpty(labelName))
		{
			Debug.LogError("ENTER Error");
		}
		slideContainer.ReLoad(resultList);
	}

	void requestData(){
		string param = string.Empty;
		// The callback reads fhb, defensed_count and rebirth_cast without checking for them, and
		// rebirth_cast must hold dictionaries under "1" (ZiHun costs) and "2" (YuanBao costs). A
		// missing key throws KeyNotFoundException.
		DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessSetCardBegin,false, param, (
			(ushort m,ushort s,Dictionary<string,object> rst) => {
			//返回的复活令数量

			_fuHuoLingNum = int.Parse(rst["fhb"].ToString());
			_defenseNum = int.Parse(rst["defensed_count"].ToString());

			Dictionary<string,object> fuhuoCostDic = rst["rebirth_cast"] as Dictionary<string,object>;

			Dictionary<string,object> ZiHunDic = fuhuoCostDic["1"] as Dictionary<string,object>;
			Dictionary<string,object> YuanBaoDic = fuhuoCostDic["2"] as Dictionary<string,object>;


			// For each key with a non-empty value, only the first award built from that key is
			// kept. Keys must parse as integers and stay distinct once parsed, because Add rejects
			// a repeat.
			foreach(KeyValuePair<string,object> kp in ZiHunDic){
				if(!string.IsNullOrEmpty(kp.Value.ToString())){
					List<AwardData> costListZiHun = AwardSystem.PreviewAwardsByNetRst(ZiHunDic, false, kp.Key);
					if(costListZiHun != null && costListZiHun.Count>0 ){
						_fuHuoCostListZiHun.Add(int.Parse(kp.Key),costListZiHun[0]);
					}
				}
			}
			foreach(KeyValuePair<string,object> kp in YuanBaoDic){
				if(!string.IsNullOrEmpty(kp.Value.ToString())){
					List<AwardData> costListYuanBao =  AwardSystem.PreviewAwardsByNetRst(YuanBaoDic, false, kp.Key);
					if(costListYuanBao != null && costListYuanBao.Count>0 ){
						_fuHuoCostListYuanBao.Add(int.Parse(kp.Key),costListYuanBao[0]);
					}
				}
			}
			string cardsCountString = "cards_count";
			string cardGroupString = "cardgroup";

			if(rst.ContainsKey(cardsCountString)){
				Dictionary<string,object> cardDic = new Dictionary<string, object>();
				cardDic = rst[cardsCountString] as Dictionary<string,object>;
				cardSlotHandle(cardDic);
			}
			
			if(rst.ContainsKey(cardGroupString)){
				setCanZhanDataList(rst,cardGroupString);
				canZhanListCtrl.LoadCanZhanCard(canZhanListCtrl.canZhanCardDatalist);
			}
			
			// These calls come after both blocks because InitInformation reads ownCardSlotNum and
			// the lineup count, and the slide bar reload excludes cards that are now in
			// canZhanList.
			canZhanListCtrl.CheckSlotLocked();
			endLessSetCardInfoAndBtnCtrl.InitInformation();
			canZhanListCtrl.showPageSprite();
			
			slideContainer.ReLoad(getCardGoupAccord());
		}), null, true);
	}

	private int sortByAwardNum(AwardData a , AwardData b){
		if(a.num<b.num){
			return -1;
		}else if(a.num>b.num){
			return 1;
		}else{
			return 0;
		}
	}

	/// <summary>
	/// 卡槽
	/// </summary>
	/// <param name="cardGroup"></param>
	/// <returns></returns>
	private void setCanZhanDataList(Dictionary<string,object> rst,string cardGroup)
	{
		if(canZhanListCtrl.canZhanCardDatalist.Count !=0){
			canZhanListCtrl.canZhanCardDatalist.Clear();
		}
		Dictionary<string,object> firstDicCardGroup = rst[cardGroup] as Dictionary<string,object>;
		foreach(string cardId in firstDicCardGroup.Keys)
		{
			Dictionary<string,object> netDic = new Dictionary<string, object>();
			netDic = firstDicCardGroup[cardId] as Dictionary<string,object>;

			CardModel model =  CardSystem.GetInstance().GetOwnCardByPCId(int.Parse(netDic["pcard_id"].ToString()));
			if(model == null){
				// A card the player no longer owns is skipped; the remaining cards still load.
				continue;
			}
			canZhanListCtrl.canZhanList.Add(model);

			int rankId = int.Parse(netDic["card_seration"].ToString());
			
			EndLessCardData cardData = new EndLessCardData();
			cardData.cardId = int.Parse(netDic["pcard_id"].ToString());
			int netCardState = int.Parse(netDic["card_state"].ToString());
			if(netCardState == 0){
				cardData.cardState = EndLessCardState.none;
			}else if(netCardState == 2){
				cardData.cardState = EndLessCardState.dead;
			}

			cardData.isChuZhan = int.Parse(netDic["has_ready"].ToString()) ==1?true:false;
			int netCardHp = int.Parse(netDic["card_hp"].ToString());

			// A live card reported at 0 hp is shown at full model.hp, a dead card is forced to 0,
			// and every other case keeps card_hp. For example, state 0 with card_hp 0 and model.hp
			// 800 gives 800.
			if(cardData.cardState == EndLessCardState.none && netCardHp == 0){
				cardData.cardHp = model.hp;
			}else if(cardData.cardState == EndLessCardState.dead){
				cardData.cardHp =0;
			}else{
				cardData.cardHp = int.Parse(netDic["card_hp"].ToString());
			}
			cardData.rankId = rankId;
			
			canZhanListCtrl.canZhanCardDatalist.Add(cardData);
			
		}
		canZhanListCtrl.canZhanCardDatalist.Sort(sortByRankId);
	}

	private static int sortByRankId(EndLessCardData a , EndLessCardData b){
		if(a.rankId > b.rankId){
			return 1;
		}else if(a.rankId < b.rankId){
			return -1;
		}else{
			return 0 ;
		}
	}

	/// <summary>
	/// 拥有的卡牌数量
	/// </summary>
	/// <param name="cardDic"></param>
	/// <returns></returns>
	private void cardSlotHandle(Dictionary<string,object> cardDic)
	{
		int rolelv = RoleData.Own().Lv;
		bool levelHasHigher = false;
		foreach(string key in cardDic.Keys){
			Dictionary<string,object> changelvtemp = cardDic[key] as Dictionary<string,object>;
			_lv_SlotNum.Add(int.Parse(changelvtemp["player_level"].ToString()),int.Parse(changelvtemp["card_count"].ToString()));
		}

		foreach(int key in _lv_SlotNum.Keys)
		{
			if(_lv_SlotNum[key] > _maxCardSlotNum){
				_maxCardSlotNum = _lv_SlotNum[key];
			}
			
			if(levelHasHigher){
				//上面已经循环过了，不需要再计算
			}else{
				if(key > rolelv){
					levelHasHigher = true ;
				}else{
					_ownCardSlotNum = _lv_SlotNum[key];
				}


			}
		}
	}

	/// <summary>
	/// 如果筛选结果中和可战列表里有相同名字的或者是等级小于最小等级的去掉。然后返回重新筛选的结果
	/// </summary>
	/// <returns>The listwithout same name or lvlow.</returns>
	/// <param name="list">List.</param>
	public List<CardModel> getListButSameNameOrLvLow(List<CardModel> list){
		List<string> nameList = new List<string>(); 
		List<CardModel> tempList = new List<CardModel>();
		foreach(CardModel card in canZhanListCtrl.canZhanList)
		{
			nameList.Add(card.name);
		}

		foreach(CardModel card in list){
			if(card.develop_level<20 || nameList.Contains(card.name)){
				continue;
			}
			tempList.Add(card);
			nameList.Add(card.name);
		}

		return tempList;
	}

	void OnClkHelp(){
		//说明。
		HelpCtrl.GetInstance(false, string.Empty, 13, 1f, true, string.Empty, 0f, 0f);
	}
}
