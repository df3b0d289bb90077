/*
 * Handles one of three assistant slots for a main card within a card group. Init records the
 * group, main card and slot, then SetFujiangItemUI shows either the equipped assistant or the
 * empty-slot hint. A click checks the feature's open level and a per-slot develop level read from
 * config. ProccessClickItem then builds a filtered, sorted candidate list and opens the picker.
 * OnSelectCard validates the choice, and ConfirmSelectCard writes it into the group's assistant
 * dictionary, reports it to the system matching the group type, redraws the slot and refreshes red
 * points.
 */
using UnityEngine;
using System.Collections.Generic;

public class FujiangCtrlItem : MonoBehaviour {

	public Transform cardAnchor ;
	public UILabel labelJob ;
	public UILabel labelHeadsTip;
	public UILabel labelName;
	public UILabel labelDesc;
	public UILabel labelYuanfen;

	/// <summary>
	/// _groupType selects the system that ConfirmSelectCard reports to. _group owns
	/// dicGroupFujiang, which maps each main card to three slots.
	/// </summary>
	GroupModelType _groupType;
	CardGroupModel _group ;
	FujiangCtrlItemEnum _itemEnum ;
	GameObject _chooseCardFrameAnchor;
	
	CardModel _thisCm;

	CardInfoBehaviour _cardInfoCtrl ;
	
	public GameObject onHoverBg ;
	public GameObject onHoverFrame ;

	public GameObject strongSysGo ;

	bool _isFujiangForOther ;
	/// <summary>
	/// True while this slot shows no assistant. OnSelectCard uses it to close the picker without
	/// changes when an empty choice meets an empty slot.
	/// </summary>
	bool _isThisNull ;
	
	public static FujiangCtrlItem ShowItem(GroupModelType groupType, CardGroupModel group, CardInfoBehaviour cardInfoCtrl, CardModel thisCm,
	                                       CardModel[] fujiangs, FujiangCtrlItemEnum  itemEnum, 
	                                       GameObject anchor, GameObject chooseCardFrameAnchor, int addDepth){
		GameObject goPrefab = Instantiate(Resources.Load("ScenePrefabs/CardInfo/FuJiangItem")) as GameObject;
		Transform prefabTr = goPrefab.transform;
		prefabTr.parent = anchor.transform;
		prefabTr.localPosition = Vector3.zero;
		prefabTr.localScale = Vector3.one;
		FujiangCtrlItem item = goPrefab.GetComponent<FujiangCtrlItem>();
		item.Init( groupType, group, cardInfoCtrl, thisCm, fujiangs, itemEnum, chooseCardFrameAnchor, addDepth );
		return item;
	}
	
	void Init(GroupModelType groupType, CardGroupModel group, CardInfoBehaviour cardInfoCtrl, CardModel thisCm, CardModel[] fujiangs, FujiangCtrlItemEnum itemEnum,  GameObject chooseCardFrameAnchor,int addDepth){

		_cardInfoCtrl = cardInfoCtrl ;
		Common.AddDepthOfChilds( gameObject, addDepth );
		
		_groupType = groupType ;
		_group = group;
		_thisCm = thisCm;
		
		
		_itemEnum = itemEnum;
		
		_chooseCardFrameAnchor = chooseCardFrameAnchor;
		
		// The slot enum's integer value indexes the job names, the fujiangs array and the slot
		// descriptions.
		labelJob.text = Strings._(Strings.FujiangJobs[(int)_itemEnum]);
		CardModel fujiang = null;
		// A null array means the card has no assistants yet, so the slot starts empty.
		if( fujiangs != null )
		{
			fujiang = fujiangs[(int)_itemEnum];
		}
		
		SetFujiangItemUI(fujiang ,null);
	}

	// 武
	int SortByAtk( CardModel a , CardModel b ){
		// These comparators sort in descending order by the slot's assistant attribute. A larger
		// value returns -1 and goes first, and equal values return 0.
		float aAtk = CardSystem.GetFujiangAttri( a, FujiangCtrlItemEnum.CardOne ) ;
		float bAtk = CardSystem.GetFujiangAttri( b, FujiangCtrlItemEnum.CardOne ) ;
		
		if( aAtk > bAtk ){
			return -1 ;
		}else if( aAtk == bAtk ){
			return 0 ;
		}else {
			return 1 ;
		}
	}
	// 文
	int SortByHp( CardModel a , CardModel b ){
		// Same descending order, using the second slot's attribute.
		float aAtk = CardSystem.GetFujiangAttri( a, FujiangCtrlItemEnum.CardTwo ) ;
		float bAtk = CardSystem.GetFujiangAttri( b, FujiangCtrlItemEnum.CardTwo ) ;
		
		if( aAtk > bAtk ){
			return -1 ;
		}else if( aAtk == bAtk ){
			return 0 ;
		}else {
			return 1 ;
		}
	}

	// 数量是女的
	int SortByRarityAndRibirth( CardModel a , CardModel b ){
		// Same descending order, using the third slot's attribute.
		float aAtk = CardSystem.GetFujiangAttri( a, FujiangCtrlItemEnum.CardThree ) ;
		float bAtk = CardSystem.GetFujiangAttri( b, FujiangCtrlItemEnum.CardThree ) ;

		if( aAtk > bAtk ){
			return -1 ;
		}else if( aAtk == bAtk ){
			return 0 ;
		}else {
			return 1 ;
		}
	}
	
	public void OnClickItem(){
		// 判断是否等级开启
		if (!LevelOpenSystem.needOpenByLv(LevelOpenSystem.guanka_card_assistant, true)){
			// 若未开启该功能，则，直接返回
			return;
		}

		// Holds the develop level the main card needs to open this slot, read from config keys
		// assistant1 to assistant3. It stays 0 for any other enum value, and int.Parse throws if
		// the config value is not an integer.
		int needTongquan = 0;
		if (((int)_itemEnum) == 0)
		{
			// 第一个副将格子
			needTongquan = int.Parse(ConfigSystem.GetInstance().GetParamByKey ("assistant1"));
		}
		else if(_itemEnum == FujiangCtrlItemEnum.CardTwo)
		{
			// 第二个副将格子
			needTongquan = int.Parse(ConfigSystem.GetInstance().GetParamByKey ("assistant2"));
		}
		else if(_itemEnum == FujiangCtrlItemEnum.CardThree)
		{
			// 第三个副将格子
			needTongquan = int.Parse(ConfigSystem.GetInstance().GetParamByKey ("assistant3"));
		}

		// 判断卡片培养等级是否到达指定等级才能装备副将
		if (_thisCm.develop_level < needTongquan)
		{
			// show message
			AlertManager.ShowMini (Strings._(Strings.OpenNeedDevelopLv).Replace("#", needTongquan.ToString()));
			// Example: if assistant2 is 20 and the card's develop level is 15, the message shows
			// 20 and the picker does not open.
			return;
		}
		
		// 处理点击事件
		ProccessClickItem ();
	}

	// 预判断传入的卡片是否满足显示，传入的卡群
	private bool canShowFujiang(CardModel cm, int type){
		// Filters picker candidates. Checks run in order, and the first one that fails excludes
		// the card.
		if( cm == null ){
			return false ;
		}
		
        // The third slot only accepts cards whose sex is Woman.
        if (_itemEnum == FujiangCtrlItemEnum.CardThree && cm.sex != CardSex.Woman)
        {
            return false;
        }

        // Casting to object forces a reference comparison, so this exact main card instance is
        // excluded even if CardModel defines its own ==.
        if ((object)_thisCm == (object)cm)
        {
            return false;
        }
		
		// 过滤自己为主将的卡片
		if( _group.isOwnFujiang( _thisCm, cm ) ){
			return false ;
		}

		// 0：表示常规卡组；
		if (type == 0)
		{
			// ProccessClickItem passes (int)groupModel as type, so these branches depend on that
			// enum's integer values. Cards already in this group are excluded here.
			if(_group.IsExitedInThisGroup(cm)){
				return false;
			}
		}
		// 1：表示势力卡组；
		else if (type == 1)
		{
			// isShilified传false表示这个卡片没有被玩家阵亡过
			// 只有阵亡过的卡片才可以被其他卡组使用 否则侠客岛的阵亡卡片就变得有用了
			bool isInOtherNormalGroup = ShiLiCardSystem.inst.IsCardOtherGroupUsedByCardId(cm, false, _group.num);

			if(isInOtherNormalGroup)
			{
				return false;
			}
		}
		// 2：表示势力防守的援军卡组；
		else if (type == 2)
		{
			// Type 2 excludes cards that another group uses under the true flag, and cards for
			// which isYuanjunToMeExpired is true.
			bool isInShiliGroup = ShiLiCardSystem.inst.IsCardOtherGroupUsed(cm, true, _group.num);
			
			if(isInShiliGroup)
			{
				return false;
			}

			bool isMeYuanjuned = ShiLiCardSystem.inst.isYuanjunToMeExpired(cm.pcId);
			if (isMeYuanjuned) return false;
		}
		//3：表示跨服的卡组
		else if(type == 3)
		{
			// Type 3 collects the main cards of the group open in the cross-server editor and
			// excludes any card that list already uses.
			List<CardModel> zhujiangList = KuaFuCardSystem.inst.GetGroupZhuJiangByGroupNum(KuaFucardGroupEditCtrl.inst.curGroupNum);
			bool isInOtherList = KuaFuCardSystem.inst.IsCardOtherListUsed(cm,zhujiangList);

			if(isInOtherList)
			{
				return false;
			}
		}
		
		return true ;
	}

	/// <summary>
	/// Chooses the candidate pool by scene: own cards by default and in the normal and faction
	/// editors, the reinforcement pool in the faction reinforcement view, and the chosen-cards pool
	/// in the cross-server editor. groupModel follows the same choice.
	/// </summary>
	private void ProccessClickItem()
	{
		// 需要展示的卡片源
		Dictionary<int,CardModel> dicCards = CardSystem.GetInstance().DicOwnCards;

		// 展示限定类型：卡牌库(卡组)、布阵库(卡组)、援军库(卡组)、斗技(不限定)、护送(不限定)
		GroupModelType groupModel = GroupModelType.Nomal;

		if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit) 
		{
			ShiliGroupModel group = ShiLiCardSystem.inst.GetGroupByNum(ShiLiCardGroupEditCtrl.inst.curGroupNum);
			if(ShiLiCardGroupEditCtrl.inst.isYuanjunView)
			{
				dicCards = ShiLiCardSystem.inst.dicYuanjunToMe;
				groupModel = GroupModelType.Defend;
			}
			else
			{
				dicCards = CardSystem.GetInstance().DicOwnCards;
				groupModel = GroupModelType.ShiLi;
			}
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
		{
			dicCards = KuaFuCardSystem.inst.dicChoosedCardsPool;
			groupModel = GroupModelType.KuaFu;
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
		{
			dicCards = CardSystem.GetInstance().DicOwnCards;
			groupModel = GroupModelType.Nomal;
		}

		// 拥有缘分的卡片
		Dictionary<int,YuanfenData> dicYuanfens = _thisCm.GetYuanfens();

		// 在过滤条件下符合缘分条件的卡片
		List<CardModel> yuanfenCards = new List<CardModel>();
		// 其他满足过滤条件的卡片
		List<CardModel> cards = new List<CardModel>();
		// Cards whose cardId has a yuanfen entry with the main card go to yuanfenCards and the
		// rest go to cards. Null values and filtered-out cards are dropped.
		foreach (KeyValuePair<int, CardModel> item in dicCards) {
			CardModel cm = item.Value;
			
			// 过滤
			if (cm != null && canShowFujiang( cm, (int)groupModel)){
				if(dicYuanfens.ContainsKey(cm.cardId)){
					yuanfenCards.Add( cm );
				}else{
					cards.Add( cm );
				}
			}
		}

		// 进行武力排序
		if (((int)_itemEnum) == 0)
		{
			yuanfenCards.Sort( new System.Comparison<CardModel>(this.SortByAtk));
			cards.Sort( new System.Comparison<CardModel>(this.SortByAtk));
		}
		// 进行技能排序
		else if(_itemEnum == FujiangCtrlItemEnum.CardTwo)
		{
			yuanfenCards.Sort( new System.Comparison<CardModel>(this.SortByHp));
			cards.Sort( new System.Comparison<CardModel>(this.SortByHp));
		}
		// 进行稀有度排序
		else if(_itemEnum == FujiangCtrlItemEnum.CardThree)
		{
			yuanfenCards.Sort( new System.Comparison<CardModel>(this.SortByRarityAndRibirth));
			cards.Sort( new System.Comparison<CardModel>(this.SortByRarityAndRibirth));
		}		
		
		// 有缘分的排在前面
		List<CardModel> list = new List<CardModel>();
		//显示空的卡片
		list.Add (null);
		// The leading null becomes the unequip entry, followed by the yuanfen cards and then the
		// others, each group already sorted.
		list.AddRange (yuanfenCards);
		list.AddRange (cards);
		
		// 限制总数
		int maxCellCount = 50 ;
		// The cap counts the null entry. With 10 yuanfen cards and 60 others the list has 71
		// entries, so 21 are removed from the end, leaving 39 of the others.
		if( list.Count > maxCellCount ){
			list.RemoveRange(maxCellCount, list.Count - maxCellCount);
		}
		
		MaterialsCardsCtrl.ShowMaterialCards(list, 
		                                 _chooseCardFrameAnchor.transform,
		                                 560,
		                                 Strings._(Strings.FuJiangCard),
		            					 new MaterialsCardItemCtrl.OnChoosedItem( this.OnSelectCard ),
		            					new MaterialsCardItemCtrl.OnInitItem((LoadCardBase loadCtrl, MaterialsCardItemCtrl itemCtrl) => {
																	         		// The null entry only shows its empty-card control.
																	         		// Other entries get the slot's attribute text, the
																	         		// card this one already assists (if any) and its
																	         		// yuanfen data.
																	         		if( loadCtrl.isNull ){
																	         			itemCtrl.CtrlForNull.gameObject.SetActive(true);
		            									} else {
																			string labelValue = string.Empty;
																			// 默认进来的界面中都是副将属性
																			labelValue = CardSystem.GetFujiangAttriDesc(_thisCm, loadCtrl.cm, _itemEnum);

																			CardModel forOther = _group.fujiangForOtherCard( loadCtrl.cm );
																			MaterialCardContentOfFujiang content = itemCtrl.CtrlForFujiang;

						                                                   	YuanfenData _tmpYfData = null ;

						                                                   	if(dicYuanfens.ContainsKey(loadCtrl.cm.cardId))
						                                                   	{
						                                                   		_tmpYfData = dicYuanfens[loadCtrl.cm.cardId];
						                                                   	}

																			content.InitForFujiang( labelValue, forOther, _tmpYfData);
		            									 }
											}));
	}

	/// <summary>
	/// Handles a pick from the picker. The null entry unequips. A card that already assists another
	/// main card needs confirmation first. Any other card is checked for duplicates in the group,
	/// unless the faction reinforcement view is open.
	/// </summary>
	public void OnSelectCard(LoadCardBase loadCtrl,MaterialsCardsCtrl closeCtrl, MaterialsCardItemCtrl itemCtrl ){

		// 卸下
		if( loadCtrl.isNull ){
			if( _isThisNull ){
				// 当前空，选择空 －》无操作, 关父窗口即可
				closeCtrl.CloseMaterialWindow();
				return ;
			}else{
				ConfirmSelectCard(loadCtrl, null, closeCtrl );
				return ;
			}
		}

		CardModel fujiangForOther = itemCtrl.CtrlForFujiang.isFujiangForOtherCard;
		if( fujiangForOther != null ){
			// 卸下来给其他卡
			string forOtherName = fujiangForOther.name;
			string thisName = _thisCm.name ;
			// The message's # is replaced with the other main card's name and @ with this one's;
			// the change happens only on OK.
			AlertManager.ShowModal(Strings._(Strings.AlreadyFujiangConfirm).Replace("#", forOtherName).Replace("@", thisName),new AlertBox.OnOk(()=>{ 
				ConfirmSelectCard(loadCtrl, fujiangForOther, closeCtrl);
			}));
		}else{

			// 锁定不能更改布阵
			if (!(_groupType == GroupModelType.ShiLi && ShiLiCardGroupEditCtrl.inst.isYuanjunView))
			{
				// 相同卡片不能同时在一个卡组中
				CardModel existSameCardInGroup = loadCtrl.isNull ? null : _group.GetZhujiangForSameCard( loadCtrl.cm);
				// If a main card in this group is the same card as the pick, the pick is blocked
				// and the message names that main card.
				if( existSameCardInGroup != null ){
					AlertManager.ShowMini(Strings._(Strings.AlreadyInGroupSameCard).Replace( "#", existSameCardInGroup.name) );
					return ;
				}
				
				// 被选择的卡片不能已经在此卡组中
				bool existSameCardInGroupBuzhen = _group.GetGroupCardForSameCard( loadCtrl.cm );
				// The pick is also blocked when the same card already sits elsewhere in this
				// group.
				if( existSameCardInGroupBuzhen ){
					AlertManager.ShowMini(Strings._(Strings.SameCardAlreadyInGroup ));
					return ;
				}
			}
			
			// 满足卡片可以布阵 
			// 仅仅是向上装
			// 表示不是卸载
			// 被装备的时候 装备的目标卡片原始卡片
			// 被装备的过程中 你原先卡片被卸载了
			// 装备一个卡之后，如果当前更改的这个卡片已经被装备过，那么，需要对之前的架构给予卸载
			ConfirmSelectCard(loadCtrl, null, closeCtrl );
		}
	}
	

	/// <summary>
	/// Writes the choice into the group and refreshes everything that depends on it. When
	/// fujiangForOther is set, it is the main card that must release this card first.
	/// </summary>
	void ConfirmSelectCard(LoadCardBase loadCtrl, CardModel fujiangForOther, MaterialsCardsCtrl closeCtrl ){
		// 表示目标卡片被装备过（包含在其他卡片的卡组里面）
		if( fujiangForOther != null){
			// 将为了为其他卡装备的当前卡进行卸载
			for( int i = 0; i < 3; i++ ){
				// Only the first of the other card's three slots that holds this exact card is
				// cleared.
				if(  _group.dicGroupFujiang[fujiangForOther][i] == loadCtrl.cm ){
					_group.dicGroupFujiang[fujiangForOther][i] = null ;
					break ;
				}
			}
		}

		// 表示当前副将栏有卡片存在
		if( !_group.dicGroupFujiang.ContainsKey(_thisCm) ){
			// A main card without an entry gets a new three-slot array, all empty, before the slot
			// is written.
			_group.dicGroupFujiang[_thisCm] = new CardModel[3];			
		}

		// 主卡 与 副卡
		CardModel[] fujiangs = _group.dicGroupFujiang[_thisCm];
		// The array belongs to the dictionary, so this write changes the group directly.
		fujiangs[(int)_itemEnum] = loadCtrl.cm ;

		// Only ShiLi, Nomal and KuaFu groups are reported to a card system; for any other type
		// only the group dictionary changes.
		if (_groupType ==GroupModelType.ShiLi){
			// 势力布阵
			ShiLiCardSystem.inst.ModifiedFujiang(_group,_thisCm, fujiangs);
		} else if(_groupType == GroupModelType.Nomal) {
			// 常用卡组 
			CardSystem.GetInstance().ModifiedFujiang(_thisCm, fujiangs);
		} else if(_groupType == GroupModelType.KuaFu){
			// 跨服卡组
			KuaFuCardSystem.inst.ModifiedFujiang(_group,_thisCm, fujiangs);
		}

		// Passing loadCtrl lets the slot reuse the picker's card object instead of building a new
		// one. This happens before the picker is closed.
		SetFujiangItemUI( loadCtrl.cm, loadCtrl );
		
		closeCtrl.CloseMaterialWindow();

		// 更新当前主副将中副将的红点状态
		// 更新当前界面的红点
		if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
		{
			GameObject markObj = ObjectManage.GetMarkObject ("CardGroup");
			if(markObj != null)
			{
				CardGroupModel cgm = CardSystem.GetInstance().CurrentCardList;

				LoadCardGroup listView = markObj.GetComponent<LoadCardGroup>();

				CardModel[] cardModelArr = cgm.cm;

				// In the normal editor, red points are recomputed for the whole current list.
				listView.redPoints(cardModelArr);
			}
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
		{
			// 这个界面的其他属性（布阵界面中和观战界面中）并不会随着被培养的卡片而发生变化
			bool isYauanView = ShiLiCardGroupEditCtrl.inst.isYuanjunView ;
			
			// In the faction editor, either the reinforcement list or the normal list is
			// refreshed, depending on which view is open.
			if(isYauanView)
			{
				GameObject markObj = ObjectManage.GetMarkObject ("YauanJun");
				if(markObj != null)
				{
					ShiLiYJGroupCtrl listView = markObj.GetComponent<ShiLiYJGroupCtrl>();

					listView.RefreshCurrGroupAllRedpoint();
				}
			}
			else
			{
				GameObject markObj = ObjectManage.GetMarkObject ("ShiliCardGroup");
				if(markObj != null)
				{
					ShiLiLoadCardGroupCtrl listView = markObj.GetComponent<ShiLiLoadCardGroupCtrl>();
					
					// 更新整个卡组的
					listView.RefreshCurrGroupAllRedpoint();
				}
			}
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
		{
			// 跨服修改副将的界面 将副将的影响 刷新到列表界面中

			GameObject markObj = ObjectManage.GetMarkObject ("KuaFuCardGroup");
			if(markObj != null)
			{
				KuaFuLoadCardGroupCtrl listView = markObj.GetComponent<KuaFuLoadCardGroupCtrl>();
				
				// 更新整个卡组的
				listView.RefreshCurrGroupAllRedpoint();
			}

			// This error is logged on each assistant change in this scene.
			Debug.LogError("跨服相关:TOCHECK");
		}

		// 无论是哪个界面 向上装备或者向上装备的卡片等级都在1级以下 都会对前进后退按钮进行调整，需要更新红点
		_cardInfoCtrl.RefreshRedPoints();
		// Red points are refreshed and Reload is called with null in every scene.
		_cardInfoCtrl.Reload( null );
	}
	
	/// <summary>
	/// Redraws the slot for cm, or the empty state when cm is null, and records that state in
	/// _isThisNull.
	/// </summary>
	void SetFujiangItemUI(CardModel cm, LoadCardBase existedCard ){

		_isThisNull = cm == null;

		// Old contents are cleared before the new card is placed or reparented under the anchor.
		Common.ClearAllOldContentsWithAnim( cardAnchor, 0.5f, new Vector3(-60, 0, 0), 0.2f );

		// Yuanfen parts start hidden and are shown only when the main card has a yuanfen
		// description for cm.
		strongSysGo.SetActive(false);
		labelYuanfen.gameObject.SetActive(false);

		if( cm != null ){
			// 当前卡片已经装备
			labelHeadsTip.gameObject.SetActive( false);
			labelName.gameObject.SetActive(true);

			labelName.text = cm.name; 
			// The description label uses scale 25 when a card is shown and 20 in the empty state.
			labelDesc.transform.localScale = new Vector3(25,25,1);
			labelDesc.text = CardSystem.GetFujiangAttriDesc( _thisCm, cm, _itemEnum );

            // existedCard is a Unity object, so !existedCard is also true when it has been
            // destroyed. In that case a fresh simple card is built at scale 0.6.
            if (!existedCard)
            {
                LoadSimpleCard.ShowSimpleCard(null, cm, cardAnchor.gameObject, Vector3.zero, 0.6f, 520, false, false);
            }
            else
            {
                
                existedCard.transform.parent = cardAnchor.transform;
                // Otherwise the picker's card is moved under the anchor and tweened to the origin
                // and 0.6 scale over 0.5 seconds, with its depth lowered by 60.
                TweenPosition tp = TweenPosition.Begin(existedCard.gameObject, 0.5f, Vector3.zero);
                TweenScale ts = TweenScale.Begin(existedCard.gameObject, 0.5f, new Vector3(0.6f, 0.6f, 1));
                tp.method = UITweener.Method.EaseOut;
                Common.AddDepthOfChilds(existedCard.gameObject, -60);
                
				// 不显示卡片名字
				LoadSimpleCard lic = existedCard.GetComponent<LoadSimpleCard>();
				if(lic != null)
				{
					lic.cardName.gameObject.SetActive(false);
				}
            }
			
			string yfDesc = _thisCm.yuanfenWithFujiangId( cm.cardId );
			if( !string.IsNullOrEmpty( yfDesc) ){

				strongSysGo.SetActive(true);
				labelYuanfen.gameObject.SetActive(true);
				labelYuanfen.text = Strings._(Strings.FujiangYuanfenPrefix) + yfDesc;
			}
		}else{
			// 当前卡片已经未装备
			labelDesc.transform.localScale = new Vector3(20,20,1);
			labelHeadsTip.gameObject.SetActive( true);
			labelName.gameObject.SetActive(false);
			labelHeadsTip.text = Strings._(Strings.FujiangTip);
			// The empty-state hint text depends on the slot index.
			labelDesc.text = Strings._(Strings.FujiangDescs[(int)_itemEnum]);
		}
	}
	
	
	/// <summary>
	/// Hover shows or hides both highlight objects together.
	/// </summary>
	void OnHover(bool state){
		onHoverBg.SetActive( state );
		onHoverFrame.SetActive( state );
	}
}
