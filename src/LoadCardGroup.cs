/*
 * Builds and runs the five-slot card-group panel. Start clears the lock markers, waits one frame,
 * then init fills each slot from the current group, shows the level-gated tutorial step, sets the
 * lock captions and fills the slide bar of the other owned cards. After that, Start draws the red
 * points and the team-bonus list. The _slots array is filled in init, so every method that reads
 * it (getGuideCard, isLocked, hasSameCard, RefreshCardInfoList, OnFinishGuideDialog) depends on
 * init having run first. SetTempCostLabel keeps the fight value seen on the first call as a
 * baseline, and later calls are coloured against that baseline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadCardGroup: MonoBehaviour
{
	/// <summary>
	/// Holds the target of a guide step: the card object, the fixed screen position of its slot,
	/// and the slot index.
	/// </summary>
	private class guideCardData
	{
		public GameObject guideGO;
		public float posX;
		public float posY;
		public int goSlot;

		public guideCardData (GameObject guideGO,float posX,float posY,int goSlot)
		{
			this.guideGO = guideGO;
			this.posX = posX;
			this.posY = posY;
			this.goSlot = goSlot;
		}
	}
	private const int _countGroupCards = 5; //卡组最大卡片数
	
	//--爵位加成相关
	public GameObject TeamBonusgrid;
	
	public GameObject[] _slots = null;
	public  GameObject[] Slots 
	{
		get { 
				return  _slots;
			}
	}
	public int CountGroupCards {
		get { 
				return _countGroupCards;
			}
	}
	
	public GameObject[] locks;
	
	public  UILabel[] lockTips;

	//--锁的上面
	public GameObject[] tipBagAnchors;
	
	//--红点的位置：0，1，2，3，4：从左至右
	public GameObject[] rpSlots;
	public GameObject[] rpCards;
	
	/// <summary>
	/// These caches hold the red-point controllers for each slot, indexed like the slots. A null
	/// entry means no red point is shown, so RefreshRedPoint can add or remove one without making a
	/// duplicate.
	/// </summary>
	private RedPointDialogCtrl[] _rpSlots = new RedPointDialogCtrl[5];
	private RedPointDialogCtrl[] _rpCards = new RedPointDialogCtrl[5];
	
	//--加入队伍
	public GameObject isADd;
	//--卡片的强化
	public GameObject addZLEffect;
	//--战力变化的显示
	public GameObject zlTips;
	private int _fightCapacityWhenInScene;//刚进入场景时，卡组的初始战力
	/// <summary>
	/// The first call to SetTempCostLabel clears this flag and stores the baseline fight value.
	/// </summary>
	private bool _isFirstInScene = true;
	/// <summary>
	/// This is the highest fight value that has played the gain effect so far. It starts at 0, so
	/// the first rise above the baseline always plays the effect.
	/// </summary>
	private int _lastCostum;
		
	//--新卡组卡片样式
	public GameObject CardPrefab;

	public bool hasStarted = false;

	private GameObject _guideGo;

	IEnumerator Start ()
	{
		// The slot array is created here, but it is only filled in init. Until then every entry is
		// null.
		_slots = new GameObject[CountGroupCards];
		
		for (int i = 0; i < CountGroupCards; i++) {
			locks [i].SetActive (false);
			lockTips [i].text = string.Empty;
		}
		
		//--加一帧，以便先将副将列表和md列表先隐藏。防止在点击卡片的瞬间，md副将文字可以直接显示出来
		yield return 0;
		
		init ();
		
		hasStarted = true;
		// hasStarted is set before the red points are drawn, so outside callers can tell that init
		// has finished.
		redPoints (CardSystem.GetInstance ().CurrentCardList.cm);	
		RefreshTeamAdd ();
	}

	/// <summary>
	/// Finds the slot whose card has the highest fightWithoutGroup and returns that card with the
	/// fixed position of its slot. Because the comparison is &gt;=, a tie goes to the later slot:
	/// values [null, 500, 500, 300, null] pick index 2, at position (161, 100). The method returns
	/// null when every slot is empty.
	/// </summary>
	private guideCardData getGuideCard()
	{
		guideCardData guideData = null;

		CardModel[] cms = CardSystem.GetInstance ().CurrentCardList.cm;
		Vector2[] poses = new Vector2[]{new Vector2(-185f,100f),new Vector2(-27f,100f),new Vector2(161f,100f),new Vector2(350f,100f),new Vector2(491f,100f)};
		int maxFightNoGroup = int.MinValue;
		int maxFightNoGroupIndex = -1;
		for (int i = 0; i < cms.Length; i++) {
			if(cms[i] != null )
			{
				if(cms[i].fightWithoutGroup >= maxFightNoGroup)
				{
					maxFightNoGroup = cms[i].fightWithoutGroup;
					maxFightNoGroupIndex = i;
				}
			}
		}
		if(maxFightNoGroupIndex >= 0 && maxFightNoGroupIndex < 5)
		{
			// This expects the slot to have a child named group_card, which init creates for every
			// non-null card model.
			Transform cardt = _slots[maxFightNoGroupIndex].transform.FindChild ("group_card");
			guideData = new guideCardData(cardt.gameObject,poses[maxFightNoGroupIndex].x,poses[maxFightNoGroupIndex].y,maxFightNoGroupIndex);
		}

		return guideData;
	}
	
	
	private void  init ()
	{
		CardGroupModel group=CardSystem.GetInstance().CurrentCardList;
		for (int i = 0; i < CountGroupCards; i++) {
			// The slots are found by child name, card_slot0 to card_slot4. Each slot's card is
			// created under it and renamed group_card, which is the name the other methods search
			// for.
			_slots [i] = transform.FindChild ("card_slot" + i).gameObject;
			CardModel cm = group.cm [i];
			if (cm != null) {

				GameObject go = LoadCard.ShowCard (group, cm, _slots [i], Vector3.zero, 1f, 0, true, true, false, null, false, "3DUI", true);
				go.name = "group_card";
				// The drag component is added to each card in a group slot, with the
				// drag-direction check turned off.
				CardDragBehaviour draggingBeh = go.AddComponent <CardDragBehaviour>();
				draggingBeh.needJudgeDragDirection = false;
			}

			//--加上卡封印标记
			TipBagCtrl.ShowTipBag(GroupModelType.Nomal,group,(GroupCardEnum)i,tipBagAnchors[i].transform,15,"3DUI",true,1f,null);
		}
		
		int playerLvNow = RoleData.Own().Lv;
		// Only the first branch whose unlock level equals the player's exact current level runs.
		// So a guide step shows only at that one level, and only when the group has at least one
		// card to point at.
		if (playerLvNow == LevelOpenSystem.openLv(10)) {
			//--2～11
			//--开启卡片一级引导
			guideCardData guide = getGuideCard();
			if(guide != null)
			{
				StoryGuideDialogCtrl.ShowGuide (3);
				StoryGuideDialogCtrl.JudgeAndShowNext (3,0,guide.guideGO,null,true,true,guide.posX,guide.posY);
			}

		} else if (playerLvNow == LevelOpenSystem.openLv(11)) {
			//--2～12
			//--解开卡片二级引导
			guideCardData guide = getGuideCard();
			if(guide != null)
			{
				StoryGuideDialogCtrl.ShowGuide (4);
				StoryGuideDialogCtrl.JudgeAndShowNext (4,0,guide.guideGO,null,true,true,guide.posX,guide.posY);
			}
		} 
		else if (playerLvNow == LevelOpenSystem.openLv(12))
		{
			//--2～13
			//--解开三级引导
			guideCardData guide = getGuideCard();
			if(guide != null)
			{
				StoryGuideDialogCtrl.ShowGuide (5);
				StoryGuideDialogCtrl.JudgeAndShowNext (5,0,guide.guideGO,null,true,true,guide.posX,guide.posY);
			}
		}
		else if (playerLvNow == LevelOpenSystem.openLv(13))
		{
			//--2～13
			//--显示突破引导
			guideCardData guide = getGuideCard();
			if(guide != null)
			{
				StoryGuideDialogCtrl.ShowGuide (10);
				StoryGuideDialogCtrl.JudgeAndShowNext (10,0,guide.guideGO,null,true,true,guide.posX,guide.posY);
			}
		}
		else if (playerLvNow == LevelOpenSystem.openLv(42))
		{
			//--2～13
			//--觉醒引导
			guideCardData guide = getGuideCard();
			if(guide != null)
			{
				StoryGuideDialogCtrl.JudgeAndShowNext (35,11,guide.guideGO,null,true,true,guide.posX,guide.posY);
			}
		}
		else if (playerLvNow == LevelOpenSystem.openLv(24))
		{
			//--2～13
			//--解开效果引导
			guideCardData guide = getGuideCard();
			if(guide != null)
			{
				StoryGuideDialogCtrl.ShowGuide (16);
				StoryGuideDialogCtrl.JudgeAndShowNext (16,0,guide.guideGO,null,true,true,guide.posX,guide.posY);
			}
		}
		
		
		// 左上角的战力值
		SetTempCostLabel ();
		
		RefreshCardInfoList ();
		
		// Each locked slot shows the level at which it opens and hides its seal marker. Slot 2 has
		// no caption, because isLocked never reports it as locked.
		for (int i = 0; i < _slots.Length; i++) {
			
			if (isLocked (_slots [i], false)) {
				
				int tipLv = -1;
				if(i == 0)
				{
					tipLv = LevelOpenSystem.openLv(22);
				}
				if(i == 1)
				{
					tipLv = LevelOpenSystem.openLv(6);
				}
				if(i == 2)
				{
					tipLv = -1;
				}
				if(i == 3)
				{
					tipLv = LevelOpenSystem.openLv(8);
				}
				if(i == 4)
				{
					tipLv = LevelOpenSystem.openLv(27);
				}
				
				if(tipLv != -1)
				{
					// The "#" in the template is replaced with the level number. For example, if
					// openLv returns 15, the caption gets 15 in place of "#".
					lockTips[i].text = Strings._(Strings.CardGroupOpenLv).Replace("#", tipLv.ToString() );
				}
				else
				{
					lockTips[i].text = string.Empty;
				}
				
				tipBagAnchors[i].SetActive(false);
			} else 
			{
				lockTips[i].text = string.Empty;
				tipBagAnchors[i].SetActive(true);
			}

			locks [i].SetActive (isLocked (_slots [i], false));
		}

		GameObject slideCardsContainer = ObjectManage.GetMarkObject("SlideCardsContainer");
		if(slideCardsContainer)
		{
			CardsSlideBarRefresh cardsSlideBarRefresh = slideCardsContainer.GetComponent<CardsSlideBarRefresh>();
			// The bar lists the owned cards that are not in the current group, sorted by power.
			// New cards of rarity 3 or higher come first, and all other cards follow, including
			// null entries. Each of the two parts is resorted by the filter before they are
			// joined.
			List<CardModel> ownCards = CardSystem.GetInstance().GetOwnCardsExceptCurrentCardList();
			ownCards = CardOrder.GetCardListByDifferentValue(ownCards,SORTWAY.Power);
			List<CardModel> ownCardsNew = new List<CardModel>();
			List<CardModel> ownCardsOld = new List<CardModel>();
			for (int i = 0; i < ownCards.Count ; i++) {
				if(ownCards[i] != null && ownCards[i].isNewCard == true  && ownCards[i].rarity >= 3 )
				{
					ownCardsNew.Add( ownCards[i] );
				}
				else
				{
					ownCardsOld.Add( ownCards[i] );
				}
			}
			ownCardsNew = MiniBoxCardFilter.GetInstance().resortCardList(ownCardsNew);
			ownCardsOld = MiniBoxCardFilter.GetInstance().resortCardList(ownCardsOld);
			ownCards.Clear();
			ownCards.AddRange(ownCardsNew);
			ownCards.AddRange(ownCardsOld);

			// The callback runs as each bar card is created. It only acts on the card at index 0.
			cardsSlideBarRefresh.LoadSlideArea(ownCards,OnFinishedCreateOnCard);
		}


	}

	//第一次进升级界面引导
	private void OnFinishedCreateOnCard(int index,GameObject go)
	{
		if(index == 0 && go != null)
		{
			// guideID is read here but not used in this method.
			int guideID = StoryGuideDialogCtrl.guideID;
			int playerLvNow = RoleData.Own().Lv;
			//--2～8
			if (playerLvNow == LevelOpenSystem.openLv(7)) {
				//--显示卡片升级与强化引导
				_guideGo = go;
				// The card is stored so that OnFinishGuideDialog can point the next step at the
				// same object after this dialog closes.
				StoryGuideDialogCtrl.JudgeAndShowNext(2,4,go,null,false,false,0f,0f,OnFinishGuideDialog);
			} 
			
		}
	}

	/// <summary>
	/// Continues the guide at step 5 on the stored bar card. The group_collider objects of slots 1
	/// and 2 are passed as the exclude list of JudgeAndShowNext, so both slots must have that
	/// child.
	/// </summary>
	private void OnFinishGuideDialog()
	{

		List<GameObject> excludeGameObjectsList = new List<GameObject>();
		
		Transform collider1T = _slots[1].transform.FindChild("group_collider");
		excludeGameObjectsList.Add(collider1T.gameObject);
		
		Transform collider2T = _slots[2].transform.FindChild("group_collider");
		excludeGameObjectsList.Add(collider2T.gameObject);

		if(_guideGo != null)
		{
			StoryGuideDialogCtrl.JudgeAndShowNext(2,5,_guideGo,excludeGameObjectsList);
		}
	}


	//通过卡片们所在的槽子，起获取按过的卡的信息
	public void RefreshCardInfoList()
	{
		// The same list instance is passed to each card's click component and then has that card
		// appended. A card is handed the list while it holds only the cards from earlier slots,
		// and later cards are added to that same instance afterwards.
		List<LoadCardBase> loadCardInfos = new List<LoadCardBase>();
		for (int i = 0; i < _slots.Length ; i++) {
			Transform cardt_t = _slots [i].transform.FindChild ("group_card");
			LoadCardBase loadCard = null;
			if(cardt_t)
			{
				loadCard = cardt_t.GetComponent<LoadCardBase>();
			}
			if(loadCard != null)
			{
				ClickCardBehaviour cardClickBeb = loadCard.GetComponent<ClickCardBehaviour>();
				cardClickBeb.willShowInfoWithScripts(loadCardInfos);
				loadCardInfos.Add(loadCard);
			}
		}

	}
	
	/// <summary>
	/// Returns whether a slot cannot hold a card yet. A null slot, or an object that is not one of
	/// _slots, counts as locked. Slot 2 is never locked. The other slots are locked while the level
	/// check fails, and showTips is passed on so that the check can show the unlock message.
	/// </summary>
	public bool isLocked (GameObject slot, bool showTips)
	{
		
		if (slot == null) {
			
			return true;
			
		}
		
		int slotIndex = -1;
		
		for (int i = 0; i < _slots.Length; i++) {
			
			if (_slots [i] == slot) {
				
				slotIndex = i;
				
				break;
				
			}
			
		}
		
		if (slotIndex == -1) {
			
			return true;
			
		}
		
		
		
		if (slotIndex == 0) {
			
			// needOpenByLv reports whether the feature is open, so its result is negated to mean
			// locked.
			return !LevelOpenSystem.needOpenByLv (22, showTips, Strings._(Strings.OpenCardSlotNeedLv), true);
			
		} else if (slotIndex == 1) {
			
			return !LevelOpenSystem.needOpenByLv (6, showTips, Strings._(Strings.OpenCardSlotNeedLv), true);
			
		}
		
		else if (slotIndex == 2) {
			
			return false;
			
		} else if (slotIndex == 3) {
			
			return !LevelOpenSystem.needOpenByLv (8, showTips, Strings._(Strings.OpenCardSlotNeedLv), true);
			
		} else if (slotIndex == 4) {
			
			return !LevelOpenSystem.needOpenByLv (27, showTips, Strings._(Strings.OpenCardSlotNeedLv), true);
			
		}
		
		
		return locks [slotIndex].activeSelf;
		
	}
	
	
	//--判定我们是否要显示该红点
	public void redPoints(CardModel[] cards)
	{
		for (int i = 0; i < rpSlots.Length; i++) {
			RefreshRedPoint(i,cards[i] == null?true:false,cards[i]);
		}
	}
	
	public void RefreshRedPoint(int slotIndex,bool showSlotRp,CardModel cm)
	{
		CardGroupModel group = CardSystem.GetInstance().CurrentCardList;

		// The slot red point is removed when the slot is filled. It is created only when the slot
		// is empty and open, and only if none exists yet, so a repeated call adds nothing.
		RedPointDialogCtrl slotRPCtrl = _rpSlots[slotIndex];
		if(showSlotRp == false && slotRPCtrl != null)
		{
			_rpSlots[slotIndex].DestoryGo();
			_rpSlots[slotIndex] = null;
		}
		else if(showSlotRp == true  && isSlotOpend(slotIndex) == true && slotRPCtrl == null)
		{
			_rpSlots[slotIndex] = RedPointDialogCtrl.Show(rpSlots[slotIndex],0,32,true,"Default");
			Common.ChangeLayerTo(_rpSlots[slotIndex].transform,"3DUI");
		}
		
		bool showRpCard = false;

		//--卡片详情的小红点
		if(cm != null)
		{
			// The three assistant ids are read from config on each call. int.Parse throws if a
			// config value is not an integer.
			int assiants_md_id = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
			int assiants_ss_id = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
			int assiants_lb_id = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));
			// The checks run in order, and the first one that is true sets the red point and skips
			// the rest. A card is marked when it can be developed, when a skill can be raised,
			// when an assistant can be added, when its army grade is below the maximum for its
			// kind, or when it can take equipment.
			if(CardSystem.IsCardCanBeDevelop(cm,RoleData.Own().Lv,LevelOpenSystem.openLv(10)) == true)
			{
				
				showRpCard = true;
				
			}
			else if(CardSystem.IsCardCanBeUpSKill(cm,RoleData.Own().Lv,LevelOpenSystem.openLv(12))==true)
			{
				
				showRpCard = true;
				
			}
			else if(CardHelper.IsCardCanAddFujiang(group,cm,assiants_md_id,assiants_ss_id,assiants_lb_id,RoleData.Own().Lv))
			{
				
				showRpCard = true;
				
			}
			else if(CardSystem.GetArmyGradeByKindSmall(cm.card_kind_small ) < CardSystem.GetMaxArmyGrade(cm.GetKindBig()) )
			{
				
				showRpCard = true;
				
			}
			else if(CardHelper.IsCardCanAddEquip( group,  cm) )
			{
				
				showRpCard = true;
				
			}
			
			if(showRpCard == true && _rpCards[slotIndex] == null )
			{
				_rpCards[slotIndex] = RedPointDialogCtrl.Show(rpCards[slotIndex],0,35,true,"Default");
				Common.ChangeLayerTo(_rpCards[slotIndex].transform,"3DUI");
			}
			else if(showRpCard == false && _rpCards[slotIndex] != null)
			{
				_rpCards[slotIndex].DestoryGo();
				_rpCards[slotIndex] = null;
			}
		}
		else if (_rpCards[slotIndex] != null)
		{
			_rpCards[slotIndex].DestoryGo();
			_rpCards[slotIndex] = null;
		}
	}


	/// <summary>
	/// Uses the same per-slot unlock levels as isLocked, but with no message, and returns open
	/// rather than locked. An index outside 0 to 4 counts as closed.
	/// </summary>
	private bool isSlotOpend(int slotIndex)
	{
		bool isOpen = false;
		switch(slotIndex)
		{
		case 0:
			isOpen = LevelOpenSystem.needOpenByLv(22,false,null,true);
			break;
		case 1:
			isOpen = LevelOpenSystem.needOpenByLv(6,false,null,true);
			break;
		case 2:
			isOpen = true;
			break;
		case 3:
			isOpen = LevelOpenSystem.needOpenByLv(8,false,null,true);
			break;
		case 4:
			isOpen = LevelOpenSystem.needOpenByLv(27,false,null,true);
			break;
		default:
			break;
		}

		return isOpen;
	}
	
	
	/// <summary>
	/// Reports whether a slot other than the given one holds a different model object with the same
	/// cardId. Each object is cast so that the check compares references.
	/// </summary>
	public bool hasSameCard(CardModel target, GameObject slot)
	{

		for (int i = 0; i < _slots.Length; i++) {
			if(_slots [i]  == slot)
			{
				continue;
			}
			Transform t = _slots [i].transform.FindChild ("group_card");

			CardModel cm = null;
			if(t)
			{
				// This assumes that any group_card child has a LoadCard component.
				cm = t.GetComponent<LoadCard>().cm;
			}
			if(cm != null && cm.cardId == target.cardId && (object)cm != (object)target)
			{
				return true;
			}

		}
		return false;
	}
	
	private void Update ()
	{

	}
	
	public  void SetTempCostLabel ()
	{
		CardGroupModel group = CardSystem.GetInstance ().CurrentCardList;
		GameObject CostLabel = ObjectManage.GetMarkObject ("CostCur");
		if (CostLabel != null) {
			int temp = group.CalculateSumFight ();
			UILabel costLabel = CostLabel.GetComponent<UILabel> ();
			costLabel.text = temp.ToString ();

			// The first value seen is stored as the baseline. Later values are green above it, red
			// below it and white when equal.
			if(_isFirstInScene == true)
			{
				_isFirstInScene = false;
				_fightCapacityWhenInScene = temp;
			}
			EffectController addZLCtrl = addZLEffect.GetComponent<EffectController>();
			
			if(temp > _fightCapacityWhenInScene)
			{
				costLabel.color = Color.green;;
				// The gain effect and the scale pop play only when the value passes the previous
				// high mark. For example, with a baseline of 1000, a value of 1200 plays the
				// effect and stores 1200. A later value of 1100 turns the label green but plays
				// nothing.
				if(temp > _lastCostum && addZLCtrl != null )
				{
					addZLCtrl.Play(false);
					_lastCostum = temp;
					playScaleShow();
				}
			}
			else if (temp < _fightCapacityWhenInScene)
			{
				costLabel.color = Color.red;
			}
			else if ( temp == _fightCapacityWhenInScene)
			{
				costLabel.color = Color.white;
			}


		}
	}

	public void SetTipBagToSlot(int tipId)
	{

	}

	public void RefreshTeamAdd ()
	{
		CardGroupModel group = CardSystem.GetInstance ().CurrentCardList;
		List<TeamBonusItemData> tmpBonusData = group.GetTeamAdditions (false);
		Common.ClearAllOldContents (TeamBonusgrid.transform);
					
		// The empty-state object is shown only when the group has no bonus entries.
		if (tmpBonusData.Count > 0) {
			
				isADd.SetActive(false);
			}else
			{
				isADd.SetActive(true);
			}
		
		for (int i = 0; i < tmpBonusData.Count; i++) {
			
			TeamBonusItemData itemData = tmpBonusData [i];

			TeamBonusItemCtrl teamBonusItemCtrl = TeamBonusItemCtrl.showTeamAddItem(itemData,TeamBonusgrid.transform,150);

			GameObject goTmp = teamBonusItemCtrl.gameObject;
			
		}
		
		//--让grid重新排列
		TeamBonusgrid.SetActive (false);
		StartCoroutine (delayReposition ());
	}

	private IEnumerator delayReposition ()
	{
		yield return 0;
		TeamBonusgrid.SetActive (true);
		TeamBonusgrid.GetComponent<UIGrid> ().Reposition ();
	}
	
	private void OnClickTeamMark ( )
	{

		HelpCtrl.GetInstance (true, "BattlePrefabs/TeamBonusPre/TeamAddInfo");
		
	}
	
	public void playScaleShow()
	{
		float endScale = 3f;
		// Mathf.Pow(1, 0.8) is 1, so the delay is always 0.6 seconds.
		float delayTime = 0.6f * Mathf.Pow(1f, 0.8f);
		
		Transform tipsT = zlTips.transform;
		
		Vector3 tmp = tipsT.localScale;
		// The label is scaled up three times in x and y, and then tweened back to the stored
		// scale. For example, a scale of 1 goes to 3 and bounces back to 1 over 0.6 seconds.
		tipsT.localScale = new Vector3(tipsT.localScale.x * endScale,tipsT.localScale.y * endScale,tipsT.localScale.z);
		TweenScale tweenScale = TweenScale.Begin(zlTips,delayTime,tmp);
		tweenScale.method =  UITweener.Method.BounceIn;
		tweenScale.style = UITweener.Style.Once;
	}
}
