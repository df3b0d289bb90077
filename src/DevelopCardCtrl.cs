/*
 * Builds and drives the card develop panel. ShowDevelopCard instantiates the prefab and calls
 * Init, which stores the parent card-info controller and the card, then fills the old and new
 * level, HP, force and intellect labels and the coin cost. A click on either button runs the
 * open-level check and JudgeSubmit, and then RequestDevelop sends the request.
 * OnDevelopCardSuccess reloads the parent, redraws the labels, plays the effect and refreshes red
 * points for the current scene; it also advances the guide when the role level equals the
 * feature's open level. mCostCoin is shared state: RefreshDevelopUI writes it and JudgeSubmit
 * reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DevelopCardCtrl : MonoBehaviour {

	/// <summary>
	/// Card being developed, set by Init. It is null until then, and JudgeSubmit reports that case
	/// as no card chosen.
	/// </summary>
	CardModel _currCardModel ;
	/// <summary>
	/// Coin cost of the next develop step. RefreshDevelopUI recomputes it each time it runs, and
	/// JudgeSubmit compares it with the role's coins.
	/// </summary>
	int mCostCoin = 0 ;

	private RoleData roleSystem ;

	public UILabel lvOld;
	public UILabel lvNew;
	
	public  UILabel hpOld;
	public  UILabel hpNew;
	
	public  UILabel wuliOld;
	public  UILabel wuliNew;
	
	public  UILabel zhiliOld;
	public  UILabel zhiliNew;

	public UILabel costTongqian ;

	/// <summary>
	/// Static captions. Start fills element i from Strings.DevelopeCard[i], so this array must not
	/// be longer than that table.
	/// </summary>
	public UILabel[] labels ;

	CardInfoBehaviour _parentCtrl ;

	public GameObject LevelUpEffect ;

	public GameObject btnUpOnce;
	public GameObject btnUpToMax;

	public GameObject expendIconAnchor ;

	void Awake()
	{
		// Awake runs during Instantiate, before ShowDevelopCard calls Init, so the role is cached
		// before any click can reach JudgeSubmit.
		roleSystem = RoleData.Own();
	}

	// Use this for initialization
	void Start () {
		for(int i = 0 ; i < labels.Length ; i++){
			labels[i].text = Strings._(Strings.DevelopeCard[i]) ;
		}

		// 卡培养的一键弓箭小三角教学
		if(RoleData.Own().Lv == LevelOpenSystem.openLv(LevelOpenSystem.guanka_card_develop))
		{
			// 2:星将培养>>>>>一键弓箭小三角教学
			if(btnUpToMax != null)
			{
				// This runs only while the role level equals the develop feature's open level.
				// Guide steps 2 and 4 both target the same one-click button.
				StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideDialogCtrl.MENG_ZHU, 2, btnUpToMax);
			}
			
			// 4:星将培养>>>>>一键弓箭小三角教学
			if(btnUpToMax != null)
			{
				StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideDialogCtrl.MENG_ZHU, 4, btnUpToMax);
			}
		}

		// The coin icon gets the highest depth found among this panel's children.
		int depth = Common.GetMaxDepthOfChilds(this.gameObject);
		AwardItemUICtrl.Show(new AwardData(AwardType.Tongqian, -1, 0), expendIconAnchor, 
		                  Vector3.zero, depth);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Instantiates the panel under parentTr at zero local position and unit scale, shifts every
	/// child's depth by addDepth, and initializes it. Start runs later, so Init fills the stat
	/// labels before the captions and coin icon are set.
	/// </summary>
	public static void ShowDevelopCard( CardInfoBehaviour parentCtrl, Transform parentTr, CardModel cm,int addDepth ){
		GameObject goPrefab = Instantiate(Resources.Load("ScenePrefabs/CardInfo/DevelopCard")) as GameObject;
		
		//加载组件
		Transform prefabTr = goPrefab.transform;
		prefabTr.parent = parentTr;
		prefabTr.localPosition = Vector3.zero;
		prefabTr.localScale = Vector3.one;
		Common.AddDepthOfChilds( goPrefab, addDepth );
		
		DevelopCardCtrl down = goPrefab.GetComponent<DevelopCardCtrl>();
		down.Init( parentCtrl, cm );
	}
	
	public void Init( CardInfoBehaviour parentCtrl, CardModel cm ){
		_parentCtrl = parentCtrl;
		_currCardModel = cm;
		
		RefreshDevelopUI();
	}

	void RefreshDevelopUI(){
		CardModel cm = _currCardModel ;
		SetView(true);

		// JudgeSubmit reads this value back. It is recomputed after each successful develop, so
		// the check uses the cost for the card's current level.
		mCostCoin = cm.CaculateDevelopExpend();
		
		int curLvl = cm.develop_level;
		int curCardRibrithTime = (int)cm.rebirthTimes;
		int curHp = cm.calculateHp(curLvl, curCardRibrithTime);
		int curForce = cm.calculateForce(curLvl, curCardRibrithTime);
		int curIntell = cm.calculateIntell(curLvl, curCardRibrithTime);
		
		// Next-level values use the same rebirth count, so the shown gain comes only from one
		// extra develop level.
		int nextHp = cm.calculateHp(curLvl+1, curCardRibrithTime);
		int nextForce = cm.calculateForce(curLvl+1, curCardRibrithTime);
		int nextIntell = cm.calculateIntell(curLvl+1, curCardRibrithTime);
		
		int diffHp = nextHp - curHp;
		int diffForce = nextForce - curForce;
		int diffIntell = nextIntell - curIntell;


		// The level gain is fixed at "1" because the preview always compares curLvl with curLvl+1.
		SetData(lvOld, lvNew, curLvl.ToString(), (curLvl+1).ToString(), "1");
		// For example, if calculateHp gives 100 at the current level and 112 at the next, hpOld
		// shows 100 and hpNew shows 112 followed by +12 in the color tag.
		SetData(hpOld, hpNew, curHp.ToString(), (nextHp).ToString(), diffHp.ToString());
		SetData(wuliOld, wuliNew, curForce.ToString(), (nextForce).ToString(), diffForce.ToString());
		SetData(zhiliOld, zhiliNew, curIntell.ToString(), (nextIntell).ToString(), diffIntell.ToString());
		
		
		// The localized cost text holds a # placeholder that is replaced with the coin amount; a
		// cost of 500 fills # with 500.
		costTongqian.text = Strings._(Strings.TongQian).Replace("#",mCostCoin.ToString());
	}
	
	/// <summary>
	/// The old label gets the raw value. The new label gets the value plus the gain wrapped in an
	/// NGUI color tag that [-] closes.
	/// </summary>
	void SetData( UILabel oldLabel, UILabel newLabel, string oldvalue, string newvalue, string diffvalue ){
		oldLabel.text = oldvalue ;
		newLabel.text = newvalue + "([90EE90]+" + diffvalue + ")[-]";
	}
	
	/// <summary>
	/// Toggles all stat and cost labels together. RefreshDevelopUI only ever passes true.
	/// </summary>
	void SetView( bool view ){
		lvOld.gameObject.SetActive( view );
		lvNew.gameObject.SetActive( view );
		
		hpOld.gameObject.SetActive( view );
		hpNew.gameObject.SetActive( view );
		
		wuliOld.gameObject.SetActive( view );
		wuliNew.gameObject.SetActive( view );
		
		zhiliOld.gameObject.SetActive( view );
		zhiliNew.gameObject.SetActive( view );
		
		costTongqian.gameObject.SetActive( view );
	}

	// 点击培养按键

	/// <summary>
	/// 点击培养卡片
	/// </summary>
	public void OnClickDevelopCardOnce(){
		// 判断是否等级开启
		if (!LevelOpenSystem.needOpenByLv(LevelOpenSystem.guanka_card_develop, true)){
			// 若未开启该功能，则，直接返回
			return;
		}

		// JudgeSubmit also guards against a null card, so _currCardModel.pcId is read only once a
		// card is set.
		if( JudgeSubmit() == true){

			RequestDevelop(_currCardModel.pcId,false);
		}
	}
	
	/// <summary>
	///点击一键培养卡片
	/// </summary>
	public void OnClickDevelopCardMax(){
		// 判断是否等级开启
		if (!LevelOpenSystem.needOpenByLv(LevelOpenSystem.guanka_card_develop, true)){
			// 若未开启该功能，则，直接返回
			return;
		}

		if( JudgeSubmit() == true){

			// Same flow as the single develop, except is_to_max is sent as 1.
			RequestDevelop(_currCardModel.pcId,true);
		}
	}
	
	/// <summary>
	/// Checks run in order: a card is set, its develop level is below the role level, and the role
	/// has at least mCostCoin coins. The first failure shows its message and returns false. With
	/// role level 30 and card develop level 30, the second check stops the request.
	/// </summary>
	public bool JudgeSubmit(){
		
		if( _currCardModel == null ){
			AlertManager.ShowMini( Strings._(Strings.DragCardToDevelop));
			return false ;
		}
		if (_currCardModel.develop_level >= RoleData.Own().Lv)
		{
			AlertManager.ShowMini (Strings._(Strings.CardMaxLevel));
			return false;
		}

		// 铜钱不足，直接 
		if (roleSystem.Tongqian < mCostCoin)
		{
			// 暂时中断新手引导操作
			StoryGuideDialogCtrl.JudgeAndInterruptGuide();

			// The guide is paused before the modal opens. Pressing OK opens the coin shortcut
			// purchase, and the develop is not retried afterwards.
			AlertManager.ShowModal (Strings._(Strings.ResourceLessTip),new AlertBox.OnOk(()=>{
				
				// 铜钱快捷购买
				ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.TongQian);
			
			}));

			return false;
		}
		
		return true ;
	}

	public void RequestDevelop(int pcid , bool isToMax)
	{
		// The request body holds the card id, is_to_max as 1 or 0, and develop_type and
		// zhujiang_id both fixed at 0. The reply is routed to OnDevelopCardSuccess.
		Dictionary<string,object> data = new Dictionary<string, object>();
		data.Add ("pc_id", pcid);
		data.Add ("is_to_max", (isToMax ? 1 : 0));
		data.Add ("develop_type", 0);
		data.Add ("zhujiang_id", 0);

		DataHelper.GetInstance().SendDataAsync( CommandID.SIGNAL_S2C_CARD_PRACTICE_REQ, CommandID.SIGNAL_S2C_CARD_PRACTICE_RESP, 
		                               data , false , this.OnDevelopCardSuccess );
	}

	// 培养星将成功后数据更新
	public void OnDevelopCardSuccess(ushort m,ushort s , Dictionary<string,object> dicRst){
		
		// The parent applies the server result before this panel recomputes its labels and cost
		// from _currCardModel.
		_parentCtrl.Reload (dicRst);

		RefreshDevelopUI();

		// 播放培养成功的光效
		LevelUpEffect.GetComponent<EffectController>().Play ();

		// 更新当前界面的红点
		if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
		{
			// 更新列表数据的红点
			GameObject markObj = ObjectManage.GetMarkObject ("CardGroup");
			if(markObj != null)
			{
				// Every slot in the current card list that holds this card's pcId gets its red
				// point refreshed by index; empty slots are skipped.
				CardGroupModel cgm = CardSystem.GetInstance().CurrentCardList;

				LoadCardGroup listView = markObj.GetComponent<LoadCardGroup>();

				CardModel[] cardModelArr = cgm.cm;
				for (int i = 0; i < cardModelArr.Length; i++)
				{
					if(cardModelArr[i] != null && cardModelArr[i].pcId == _currCardModel.pcId)
					{
						listView.RefreshRedPoint(i, false, cardModelArr[i]);
					}
				}
			}
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
		{
			// 这个界面的其他属性（布阵界面中和观战界面中）并不会随着被培养的卡片而发生变化
			bool isYauanView = ShiLiCardGroupEditCtrl.inst.isYuanjunView ;
			
			// When isYuanjunView is true, nothing in the list is refreshed.
			if(!isYauanView)
			{
				GameObject markObj = ObjectManage.GetMarkObject ("ShiliCardGroup");
				if(markObj != null)
				{
					ShiLiLoadCardGroupCtrl listView = markObj.GetComponent<ShiLiLoadCardGroupCtrl>();

					// 更新这个卡片相关的
					listView.RefreshRedPointAfterGrowCard(_currCardModel);
				}
			}
		}
		else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
		{
			// 跨服卡组列表界面
				GameObject markObj = ObjectManage.GetMarkObject ("KuaFuCardGroup");
				if(markObj != null)
				{
					KuaFuLoadCardGroupCtrl listView = markObj.GetComponent<KuaFuLoadCardGroupCtrl>();
					
					// 更新这个卡片相关的
					listView.RefreshRedPointAfterGrowCard(_currCardModel);
				}

				// This error is logged on every develop in this scene, whether or not the list was
				// found.
				Debug.LogError("跨服相关：TOCHECk");

		}
		
		// 更新前进后退按键红点
		_parentCtrl.RefreshRedPoints();
		
		// 在修改了卡片的文武智之后，需要在第三步教学，切换下一张卡片
		// 只有当第二步在界面中的时候，才会触发第三部的引导
		if(RoleData.Own().Lv == LevelOpenSystem.openLv(LevelOpenSystem.guanka_card_develop))
		{
			// 第三步教学 指示如何在各个卡片之间进行切换
			DevelopCardCtrl.guideCardData guidData = getGuideCardInfo();
			// getGuideCardInfo returns null when the current list has no other card. The guide
			// then advances by two indices, fetching the existing dialog instance again each time.
			// Otherwise step 3 points at the next or previous button at the returned position.
			if ( guidData  == null ) {
				StoryGuideDialogCtrl guideDialog = StoryGuideDialogCtrl.GetExistInstance();
				if (guideDialog != null) guideDialog.JumpOneGuideIndex();
				
				// 只有拜将界面才触发一次向下跳
				guideDialog = StoryGuideDialogCtrl.GetExistInstance();
				if (guideDialog != null) guideDialog.JumpOneGuideIndex();
				
			} else if (guidData.isNextCard == true) {

				// 3:星将培养>>>>>第一张卡培养完成，切换到下一张卡
				StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideDialogCtrl.MENG_ZHU, 3, _parentCtrl.nextBtn, null, false, true, guidData.guidePos.x,guidData.guidePos.y);

			} else {

				// 3:星将培养>>>>>第一张卡培养完成，切换到下一张卡（前往上一张）
				StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideDialogCtrl.MENG_ZHU, 3, _parentCtrl.previousBtn, null, false, true, guidData.guidePos.x,guidData.guidePos.y);
      
			}
		}

		// 5:星将培养>>>>>卡片培养完成，退出
		if(RoleData.Own().Lv == LevelOpenSystem.openLv(LevelOpenSystem.guanka_card_develop) && _parentCtrl.btnReturn != null)
		{
			// Step 5 points at the return button anchored bottom right, and runs only when that
			// button exists.
			StoryGuideDialogCtrl.JudgeAndShowNextWithSide(StoryGuideDialogCtrl.MENG_ZHU, 5, _parentCtrl.btnReturn, UIAnchor.Side.BottomRight);
		}
	}

	// 获取高亮的卡片数据
	private guideCardData getGuideCardInfo()
	{	
		// Picks which navigation button the guide points at. firstShowIndex is the 1-based slot of
		// the first non-null card other than the current one. lastShowIndex is the 1-based slot of
		// the last card holding the current pcId, and 0 when there is none.
		guideCardData rst = null ;

		CardModel[] cms = CardSystem.GetInstance().CurrentCardList.cm ;

		// Index 0 is the position used for the previous button and index 1 the position used for
		// the next button.
		Vector3[] curGuidePosArr = new Vector3[2];
		curGuidePosArr[0] = new Vector3(-240, -64, 0);
		curGuidePosArr[1] = new Vector3(553, -64, 0);

		int firstShowIndex = 0;
		int lastShowIndex = 0;
		bool hasSetFirstShow = false;
		
		for (int i = 0; i < cms.Length ; i++)
		{
			if(cms[i]!= null)
			{
				// 不是当前卡片且没有升级 那么找到了 
				if(cms[i].pcId != _currCardModel.pcId && !hasSetFirstShow )
				{
					hasSetFirstShow = true;
					firstShowIndex = i + 1;
				}
				
				// 级别跃迁为0 即未拜将，前进后退按钮未失效
				// 如果跃迁前进后退按钮就失效了，那么，无论如何要领取下一个礼包，因为这个礼包是高级卡信物
				if(cms[i].pcId == _currCardModel.pcId)
				{
					lastShowIndex = i + 1;
				}
			}                                             	 
		}

		// Example: [current, B] gives first 2 and last 1, so the next button at the second
		// position is chosen. [B, current] gives first 1 and last 2, so the previous button at the
		// first position is chosen. If the current card is absent, last stays 0 and next is
		// chosen.
		if(firstShowIndex > 0)
		{
			if(firstShowIndex < lastShowIndex)
			{
				rst = new guideCardData(curGuidePosArr[0], false);
			}
			else
			{
				rst = new guideCardData(curGuidePosArr[1], true);
			}
		}
		else
		{
			// No other card is in the list, and the caller advances the guide instead of showing
			// step 3.
			return null;
		}

		return rst;
	}

	// 培养卡片帮助按钮
	void OnClickHelp(){
		HelpCtrl.GetInstance(false , string.Empty , HelpCtrl.HELP_SHOUYOU_PEIYANG , HelpCtrl.TIP_TEXT_DIAOLUO_ALPHA );
	}

	/// <summary>
	/// Guide target: the pointer position, and whether the pointer aims at the next button (true)
	/// or the previous button (false).
	/// </summary>
	private class guideCardData
	{
		public Vector3 guidePos ;
		public bool isNextCard ;

		public guideCardData(Vector3 guidePos, bool isNextCard)
		{
			this.guidePos = guidePos;
			this.isNextCard = isNextCard;
		}
	}
}
