/*
 * Drives the home screen: each button is wired to a handler that usually checks a level-based
 * unlock and then forwards to another scene or dialog, and red-point badges are kept in step with
 * the player's data. OnEnable subscribes to the player-refresh event and either triggers a refresh
 * directly after logon or asks for a background update. The callback only raises a flag, and
 * Update applies it by showing the endless entry and rebuilding every badge. Start lays out the
 * top buttons, restores the collapsed or expanded bottom bar, picks a guide arrow from the player
 * level and any pending guide id, and restores the drag-panel position that OnDestroy saved.
 * Static fields carry the guide step, the saved position, the logon flags and some badge
 * controllers across reloads of this scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HomeScene : Controller
{
	/// <summary>
	/// Static, so it survives leaving and re-entering home. Start reads it in two level branches
	/// and moves it from 1 to 2 to 3, so each visit shows the next arrow of a multi-step guide.
	/// </summary>
	public static int guideStep = 1;
	//防止从主界面进入其他界面，然后返回主界面位置发生变化
	public static Vector3 homeLastPos = Vector3.zero;
	/// <summary>
	/// Consumed once by OnEnable, which resets it to false. Only that entry does the asset unload,
	/// the direct refresh and the logon-only guide checks.
	/// </summary>
	public static bool isEnterHomeFromLogon = false;
	/// <summary>
	/// Set on logon entry and cleared in Start when home is reached by forwarding.
	/// getNeedGuideIdByNst returns the pending guide id only while it is set, so only the first
	/// return after logon uses that id.
	/// </summary>
	private static bool _isFirstInAfterLogon = false;
	/// <summary>
	/// True only after a logon entry. GuideToPingLun updates the daily logon counter only while it
	/// is set, then clears it, so scene re-entries do not count as logons.
	/// </summary>
	private static bool _isNeedJudgeShowGuidePingLun = false;
	/// <summary>
	/// Not set here. It selects between the weak-guide popup path and the pending-guide-id path in
	/// getNeedGuideIdByNst, and in Start it clears the first-after-logon flag.
	/// </summary>
	public static bool isFromFoward = false;
	/// <summary>
	/// Read by refreshChatRedPoint, which clears it only at the moment it creates the chat badge.
	/// </summary>
	public static bool hasNewMessageOrNot = false;
	/// <summary>
	/// These three controllers are static so other code can reach them. RefreshRedPoint nulls each
	/// one after calling DestoryGo when its condition no longer holds.
	/// </summary>
	public static RedPointDialogCtrl rpSign = null;
	public static RedPointDialogCtrl rpSignNewserver = null;
	public static RedPointDialogCtrl rpHangUpRp = null;

	public GameObject btnRank;
	public GameObject btnGrow;
	public GameObject btnOption;
	public GameObject btnPrepare;
	public GameObject btnPromotion;
	public GameObject btnBag;
	public GameObject btnTavernShop;
	public GameObject btnHangUp;
	public GameObject btnTask;
	public GameObject btnNewsvr;
	public GameObject btnChat;
	public GameObject btnMail;
	public GameObject btnZhengzhan;
	public GameObject btnJunShi;
	public GameObject btnFengDi;
	public GameObject btnShiLi;
	public GameObject btnEquip;
	public GameObject btnFirstRecharge;
	public GameObject btnReCharge;
	public GameObject btnLeiChong;
	public GameObject btnFlex;
	public GameObject btns;
	public GameObject btnsInitial;
	public GameObject btnsDes;
	public GameObject btnCamp;
	public GameObject btnJingji;
	public GameObject btnVip;
	public GameObject btnLogingif;
	public GameObject btnLevelPacks;
	public GameObject btnSignpacks;
	public GameObject btnCompound;
	public GameObject btnEndLess;
	public GameObject btnEndLessNew;
	public GameObject oldendlessGo;
	public GameObject newendlessGo;
	public GameObject btnMystery;
	public GameObject btnArenaMain;
	public GameObject btnKuaFu;
	public GameObject btnKuaFuTestReset;
	public GameObject btnKuaFuTestNext;
	public GameObject btnMingRenTang;

    /// <summary>
    /// Update keeps the background at the foreground x times dragBG1Rate. For example, with the
    /// foreground at x = 200 and the rate at 0.1, the background sits at x = 20 while its y is
    /// kept, which gives a parallax effect.
    /// </summary>
    public Transform dragGoForground;
    public float dragBG1Rate = 0.1f;
    public Transform dragGoBackGround;

	public Transform dynamicBgAnchor;

    public GameObject totalCompoundAnchor;
    public GameObject totalEmailAnchor;
    public GameObject fengDiTipAnchor;
    public GameObject RPLevelBonus;
    public GameObject RPSignBonus;
    public GameObject RPSignNewSvr;
    public GameObject RPActivity;
    public GameObject rPMystery;
    public GameObject rPEndless;
    public GameObject rPCamp;
    public GameObject rPJJC;
	public GameObject rPHangUp;
    public GameObject rPTavernShop;
    public GameObject rPBattle;
    public GameObject rpCardGroup;
    public GameObject rpVip;
    public GameObject rpChat;
    public GameObject rpTotalRecharge;
    public GameObject rpTask;
    public GameObject rpBottomContents;
    public GameObject rpShiliAnchor;

    private RoleData roleSystem;

    public GameObject btnNextOpenSys;
    public GameObject btnnextOpenSysTex;

    public UILabel btnNextOpenSysLabel;
    public UILabel btnNextOpenSysNamelabel;

    public UIDraggablePanel dragPanel;

    public GameObject btnZhengZhanCircle;

    public Vector3 flagMeltGuidePos;
    public Vector3 flagPrepareGuidePos;
    public Vector3 flagJJCGuidePos;
    public Vector3 flagCampGuidePos;
    public Vector3 flagShopGuidePos;
    public Vector3 flagFiefGuidePos;
    public Vector3 flagJunShiGuidePos;
    public Vector3 flagShiliGuidePos;
    public Vector3 flagJiaoChangGuidePos;

		/// <summary>
		/// Reposition is called after buttons in this grid are shown or hidden, so the remaining
		/// buttons close up without gaps.
		/// </summary>
		public UIGrid topBtnsGrid;

    void Awake()
    {
    		// Both endless entries stay hidden until the first player refresh is applied in
    		// Update, because only then is the endless model type known.
    		btnZhengZhanCircle.SetActive(false);
    		setEndLessActive(false);
        roleSystem = RoleData.Own();
        UIEventListener.Get(btnRank).onClick = OnClickBtnRank;
        UIEventListener.Get(btnGrow).onClick = OnClickBtnGrow;
        UIEventListener.Get(btnOption).onClick = OnClickBtnOption;
        UIEventListener.Get(btnPrepare).onClick = OnClickBtnPrepare;
        UIEventListener.Get(btnPromotion).onClick = OnClickBtnPromotion;
        UIEventListener.Get(btnBag).onClick = OnClickBtnBag;
        UIEventListener.Get(btnTavernShop).onClick = OnClickBtnTavernShop;
        UIEventListener.Get(btnHangUp).onClick = OnClickBtnHangUp;
        UIEventListener.Get(btnTask).onClick = OnClickBtnTask;
        UIEventListener.Get(btnNewsvr).onClick = OnClickBtnNewsvr;
        UIEventListener.Get(btnChat).onClick = OnClickBtnChat;
        UIEventListener.Get(btnMail).onClick = OnClickBtnMail;
        UIEventListener.Get(btnZhengzhan).onClick = OnClickBtnZhengzhan;
        UIEventListener.Get(btnJunShi).onClick = OnClickBtnJunShi;

        UIEventListener.Get(btnCamp).onClick = OnClickBtnCamp;
        UIEventListener.Get(btnJingji).onClick = OnClickBtnJingji;

        UIEventListener.Get(btnEndLess).onClick = OnClickEndLess;
        // Both endless buttons share one handler. Which of the two is visible is decided by
        // setEndLessActive.
        UIEventListener.Get(btnEndLessNew).onClick = OnClickEndLess;


        UIEventListener.Get(btnCompound).onClick = OnClickCompound;


        UIEventListener.Get(btnMystery).onClick = OnClickMyStery;
        UIEventListener.Get(btnLevelPacks).onClick = OnClickLevelPacks;
        UIEventListener.Get(btnSignpacks).onClick = OnClickSignPacks;

        UIEventListener.Get(btnFlex).onClick = OnClickBtnFlex;
        UIEventListener.Get(btnFirstRecharge).onClick = OnClickBtnFirstRecharge;
        UIEventListener.Get(btnReCharge).onClick = OnClickBtnReCharge;
        UIEventListener.Get(btnLeiChong).onClick = OnClickBtnLeiChong;

				UIEventListener.Get(btnArenaMain).onClick  = OnClickArenaMain;

				UIEventListener.Get(btnKuaFu).onClick = OnClickKuaFu;
				UIEventListener.Get(btnMingRenTang).onClick = OnClickMingRenTang;

				UIEventListener.Get(btnFengDi).onClick = OnClickFengDi;
				UIEventListener.Get(btnShiLi).onClick = OnClickShiLi;
				UIEventListener.Get(btnEquip).onClick = OnClickSmithy;

				// The two cross-server test buttons stay visible only when the config value
				// "OpenTestCross" is exactly "1".
				if (ConfigSystem.GetInstance().GetParamByKey("OpenTestCross") != "1") {
					btnKuaFuTestReset.gameObject.SetActive(false);
					btnKuaFuTestNext.gameObject.SetActive(false);
				}
    }

    void OnEnable()
    {
    	// Subscribe before any refresh is triggered below, so that a callback arriving from the
    	// update is not missed.
    	RoleData.Own().onRefreshPlayerSuccess += OnRefreshPlayerSuccess;
    	
    	// Multi-touch is off while home is active. OnDisable turns it back on.
    	Input.multiTouchEnabled = false;

    	if (isEnterHomeFromLogon) {

				// Runs only on the logon entry. It releases assets that are no longer referenced
				// and forces a garbage collection before home builds its own content.
				Resources.UnloadUnusedAssets();
				System.GC.Collect();

				isEnterHomeFromLogon = false;
    		// On the logon path the callback is invoked directly instead of requesting player
    		// data. That raises _needRefreshState, so the badges are built on the next Update.
    		OnRefreshPlayerSuccess();
    		_isFirstInAfterLogon = true;
    		_isNeedJudgeShowGuidePingLun = true;

    	} else {

    		// On every other entry a background player-state update is requested, and the
    		// subscription above is what receives its completion callback.
    		DataHelper.GetInstance().UpdatePlayerStateWithoutLoading();
    	}
    }

    void OnDisable()
    {
    	Input.multiTouchEnabled = true;

    	// Removing the handler stops the RoleData event from calling into this scene while it is
    	// disabled.
    	RoleData.Own().onRefreshPlayerSuccess -= OnRefreshPlayerSuccess;
    }

    /// <summary>
    /// Becomes true after the first refresh has been applied. OnClickEndLess refuses to enter until
    /// then and shows a loading tip instead.
    /// </summary>
    bool _hasRefresh = false;
    /// <summary>
    /// Raised by OnRefreshPlayerSuccess and cleared here. Several refreshes that arrive between two
    /// frames lead to a single rebuild.
    /// </summary>
    bool _needRefreshState = false;

	void Update(){
		if (_needRefreshState)
		{
			_hasRefresh = true;
			_needRefreshState = false;

			// An endless model of "1" shows the old endless entry. Any other value shows the new
			// one.
			setEndLessActive(true, RoleData.Own().sParamEndlessModel);
			RefreshRedPoint();
		}

                // The parallax runs every frame, after any pending refresh. dragGoForground must
                // be assigned, because CreateBgByDiffDevice may replace it.
                dragGoBackGround.position = new Vector3(dragGoForground.position.x * dragBG1Rate, dragGoBackGround.position.y, 0);
	}
    
	/// <summary>
	/// Only sets a flag, so the actual badge rebuild happens in Update on the next frame.
	/// </summary>
	void OnRefreshPlayerSuccess()
	{
		Debug.Log("######OnRefreshPlayerSuccess");
		_needRefreshState = true;
	}
	
	/// <summary>
	/// Coroutine that sends the same request, with event_id 1, once per frame for as long as it
	/// runs. It yields 0 between sends.
	/// </summary>
	private IEnumerator test()
	{
    while (true)
    {
    		Dictionary<string,object> dic = new Dictionary<string, object>();
        		dic["event_id"] = 1;
        DataHelper.GetInstance().SendDataWithoutBack(1000, 1002, dic);
        yield return 0;
    }
  }

    /// <summary>
    /// Captured in Start from the btnsInitial and btnsDes markers. They are the two tween targets
    /// for the bottom button bar.
    /// </summary>
    Vector3 pos1=new Vector3();
    Vector3 pos2=new Vector3();

    void Start()
    {
    		pos1=btnsInitial.transform.localPosition;
    		pos2=btnsDes.transform.localPosition;

				SetRightTopBtnsActive();

				// The new-server button is hidden when the player parameter equals "0". Any other
				// value leaves it visible.
				if (RoleData.Own().sParamShowNewsvr.Equals("0")) {
					ActiveFalseBtnNewSvr();
				}

				//展示主界面底部右下角 开启的系统
				SetActiveNextOpenSys();


				// The appraisal system decides through a callback whether the review prompt may
				// appear. GuideToPingLun then applies its own config, cookie and daily checks.
				AppraiseSystem.inst.JudgeNeedAppraise((bool needShow) => {
					if (needShow)
					{
						GuideToPingLun();
					}
				});


				// isFelx is static and starts true, so the bar reopens in whatever state the flex
				// button left it. When true the bar tweens to pos2 and the arrow sprite turns 180
				// degrees; otherwise it tweens to pos1 with no rotation.
				if (isFelx) {

					TweenPosition.Begin(btns,0.6f,pos2).method = UITweener.Method.BounceIn;

					btnFlex.GetComponentInChildren<UISprite>().transform.localRotation 
					= Quaternion.Euler(0f, 0f, 180f);

				}
				else{

					TweenPosition.Begin(btns,0.6f,pos1).method = UITweener.Method.BounceIn;

					btnFlex.GetComponentInChildren<UISprite>().transform.localRotation 
					= Quaternion.Euler(0f, 0f, 0f);
				}
			
				TextureLoader.ClearCache();

				int guideId = StoryGuideDialogCtrl.guideID;
				int nJudgeLv = RoleData.Own().Lv;
				// Computed before the branch chain. Besides returning an id, it may open the
				// new-system popup when home was not reached by forwarding.
				int needGuideId = getNeedGuideIdByNst();
				// Only the first matching branch runs. The level-1 and openLv(7) checks come
				// before the pending-id branches, so at those exact levels a pending id is
				// ignored. A nonzero needGuideId picks its branch at any level. With needGuideId
				// 0, a branch matches only when Lv equals that system's unlock level. For example,
				// needGuideId 29 shows the arena arrow even above its unlock level, while
				// needGuideId 0 at Lv == openLv(32) shows the camp arrow.
				if (nJudgeLv == 1)//cur is 1
				{
					StoryGuideDialogCtrl.ShowGuide(1);
					//改为开启界面与首次出现选关的箭头
					StoryGuideDialogCtrl.JudgeAndShowNextWithSide(1, 0, btnZhengzhan, UIAnchor.Side.BottomRight);
				}
				else if (nJudgeLv == LevelOpenSystem.openLv(7))
				{
					// guideStep 2 scrolls to the prepare button, shows its arrow and advances to
					// 3. Step 3 points at the campaign button on each later visit at this level.
					if (guideStep == 2)
					{
						setDragPanelPosWhenGuide(flagPrepareGuidePos);
						StoryGuideDialogCtrl.JudgeAndShowNext(2,3,btnPrepare);
						guideStep = 3;
					} else if (guideStep == 3)
					{
						StoryGuideDialogCtrl.JudgeAndShowNextWithSide(2, 7, btnZhengzhan, UIAnchor.Side.BottomRight);
					}
				}
				else if (nJudgeLv == LevelOpenSystem.openLv(31))
				{
					//首次打开挂机界面
				}
				else if (needGuideId == 15 || ((needGuideId == 0) && (nJudgeLv == LevelOpenSystem.openLv(15))))
				{
					StoryGuideDialogCtrl.ShowGuide(30);
					setDragPanelPosWhenGuide(flagFiefGuidePos);
					//出现封地的箭头
					StoryGuideDialogCtrl.JudgeAndShowNext(30, 0, btnFengDi);
				}
				else if (needGuideId == 29 || ((needGuideId == 0) && (nJudgeLv == LevelOpenSystem.openLv(29))))
				{
					StoryGuideDialogCtrl.ShowGuide(12);
					setDragPanelPosWhenGuide(flagJJCGuidePos);
					//出现竞技场进入的箭头
					StoryGuideDialogCtrl.JudgeAndShowNext(12, 0, btnJingji);
				}
				else if (needGuideId == 32 || ((needGuideId == 0) && (nJudgeLv == LevelOpenSystem.openLv(32))))
				{
					StoryGuideDialogCtrl.ShowGuide(22);
					setDragPanelPosWhenGuide(flagCampGuidePos);
					//出现军帐进入的箭头
					StoryGuideDialogCtrl.JudgeAndShowNext(22, 0, btnCamp);
				}
				else if (needGuideId == 35 || ((needGuideId == 0) && (nJudgeLv == LevelOpenSystem.openLv(35))))
				{
					StoryGuideDialogCtrl.ShowGuide(32);
					setDragPanelPosWhenGuide(flagShiliGuidePos);
					//出现王位的箭头
					StoryGuideDialogCtrl.JudgeAndShowNext(32, 0, btnShiLi);
				}
				else if (needGuideId == 34 || ((needGuideId == 0) && (nJudgeLv == LevelOpenSystem.openLv(34))))
				{
					StoryGuideDialogCtrl.ShowGuide(33);
					setDragPanelPosWhenGuide(flagJiaoChangGuidePos);
					StoryGuideDialogCtrl.JudgeAndShowNext(33, 0, btnArenaMain);
				}
				else if (needGuideId == 23 || ((needGuideId == 0) && (nJudgeLv == LevelOpenSystem.openLv(23))))
				{
					StoryGuideDialogCtrl.ShowGuide(15);
					//改为开启界面与首次出现选关的箭头 
					StoryGuideDialogCtrl.JudgeAndShowNextWithSide(15, 0, btnZhengzhan, UIAnchor.Side.BottomRight);
				}
				else if (nJudgeLv == LevelOpenSystem.openLv(10))//lv10升级引导
				{
					StoryGuideDialogCtrl.JudgeAndShowNextWithSide(3, 7, btnZhengzhan, UIAnchor.Side.BottomRight);
				}else if (needGuideId == 42 || ((needGuideId == 0) && (nJudgeLv == LevelOpenSystem.openLv(42))))
				{
					// Each visit advances the shared guideStep: step 1 points at the fief button,
					// step 2 at the equipment button, and step 3, which repeats, at the prepare
					// button. It shares guideStep with the openLv(7) branch.
					if (guideStep == 1)
					{
						StoryGuideDialogCtrl.ShowGuide(35);
						setDragPanelPosWhenGuide(flagFiefGuidePos);
						StoryGuideDialogCtrl.JudgeAndShowNext(35, 0, btnFengDi);
						guideStep = 2;
					} else if (guideStep == 2)
					{
						setDragPanelPosWhenGuide(flagFiefGuidePos);
						StoryGuideDialogCtrl.JudgeAndShowNext(35, 5, btnEquip);
						guideStep =3;
					} else if (guideStep == 3)
					{
						setDragPanelPosWhenGuide(flagPrepareGuidePos);
						StoryGuideDialogCtrl.JudgeAndShowNext(35, 10,btnPrepare);
					}
					
				}

				// The pending guide id has already been read above. Clearing the flag here means
				// only the first forwarded return after logon gets it.
				if (isFromFoward)
				{
					_isFirstInAfterLogon = false;
				}

			// The reset-guide state is used once per entry and cleared here whatever branch ran.
			StoryGuideDialogCtrl.isFowardByRstGuide = false;
			StoryGuideDialogCtrl.rstGuideSysId = 0;

			// setDragPanelPosWhenGuide clears this flag when a guide moved the panel in this
			// Start, so the guide position wins over the saved one.
			if (_isNeedChangeDragPanelPos)
			{
				if (homeLastPos != Vector3.zero)
				{
					dragPanel.MoveAbsolute(homeLastPos);
				}
			}
    }

    /// <summary>
    /// When home was not reached by forwarding, this only pops the new-system dialog for an
    /// eligible pending id and returns 0. When it was, it returns the pending id only on the first
    /// return after logon and only if that id is one of the six accepted ids. It returns 0 in every
    /// other case.
    /// </summary>
    private int getNeedGuideIdByNst()
    {
	    if (!isFromFoward)
	    {
		    //弱指引
		    if (isNeedGuideSysId())
		    {
			    LevelOpenDialogCtrl.ShowNewSysOpenWhenNeed(RoleData.Own().needGuideSysId);
		    }

		    return 0;
	    }
	    else {
		   if (_isFirstInAfterLogon && isNeedGuideSysId()) {
		       return RoleData.Own().needGuideSysId;
		   } 
	    }

	    return 0;
    }

    /// <summary>
    /// Only the ids 15, 29, 32, 35, 34 and 23 count as pending guides. Any other value, 0 included,
    /// returns false.
    /// </summary>
    private bool isNeedGuideSysId()
    {
	    int idRes = RoleData.Own().needGuideSysId;
	    if (idRes == 15 || idRes == 29 || idRes == 32 || idRes == 35 || idRes == 34 || idRes == 23) {
		    return true;
	    }
	    
	    return false;
    }
    private bool _isNeedChangeDragPanelPos = true;
    /// <summary>
    /// desPos is local to this object and is converted to world space before the panel moves.
    /// Nothing happens unless a story-guide dialog currently exists.
    /// </summary>
    private void setDragPanelPosWhenGuide(Vector3 desPos)
    {
	    if (StoryGuideDialogCtrl.GetExistInstance() != null)
	    {
		    dragPanel.MoveAbsolute(transform.TransformPoint(desPos));
		    _isNeedChangeDragPanelPos = false;
	    }
    }
    
    /// <summary>
    /// The first call to refreshChatRedPoint only clears this flag and returns, so no chat badge
    /// can appear on that first check.
    /// </summary>
    bool isFirtCheckChat = true;

    /// <summary>
    /// Maps each badge anchor to the last controller shown on it. Entries are overwritten but not
    /// removed when a badge is cleared, which is why setGuideRpCircle skips null keys and values.
    /// </summary>
    private Dictionary<GameObject, RedPointDialogCtrl> _rpDic = new Dictionary<GameObject, RedPointDialogCtrl>();
    
    void refreshChatRedPoint()
    {
	    if (isFirtCheckChat)
	    {
		    isFirtCheckChat = false;
		    return;
	    }

	    // A chat badge is created only when the new-message flag is set, no badge exists yet and
	    // no chat dialog clone is open. The flag stays set while the dialog is open.
	    if (hasNewMessageOrNot && _rpChat == null)
	    {
		    if (ObjectManage.GetMarkObject("ChatDialog(Clone)") == null)
		    {
			    hasNewMessageOrNot = false;
				_rpChat = RedPointDialogCtrl.Show(rpChat, 0, 200, true, "Default");
		    }
	    }
    }
    
    /// <summary>
    /// A player with firstRechargeNum above 0 sees the normal recharge button in place of the
    /// first-recharge one. When VIP-related content is hidden, recharge is forced on and both
    /// first-recharge and cumulative recharge are hidden, whatever the count.
    /// </summary>
    private void SetRightTopBtnsActive() {
			if (RoleData.Own().firstRechargeNum > 0)
			{
				btnReCharge.SetActive(true);
				btnFirstRecharge.SetActive(false);
			} 
			else {
				btnFirstRecharge.SetActive(true);
				btnReCharge.SetActive(false);
			}

			if (!Common.IsShowVipRelated()) {
				btnFirstRecharge.SetActive(false);
				btnReCharge.SetActive(true);
				btnLeiChong.SetActive(false);
			}

			topBtnsGrid.Reposition();
		
    }

	/// <summary>
	/// A hidden state turns off both entries. A shown state with modelType "1", the default, shows
	/// the old entry; any other string shows the new one.
	/// </summary>
	private void setEndLessActive(bool isShow, string modelType = "1")
	{
		
		if (!isShow)
		{
			oldendlessGo.SetActive(false);
			newendlessGo.SetActive(false);
			return;
		}
		
		if (modelType == "1")
		{
			oldendlessGo.SetActive(true);
			newendlessGo.SetActive(false);
			
		}else
		{
			oldendlessGo.SetActive(false);
			newendlessGo.SetActive(true);
		}
	}
	/// <summary>
	/// Loads the iPad or common background prefab under dynamicBgAnchor at zero offset and unit
	/// scale. It then points dragGoForground at the prefab's "BackGround" child so the parallax in
	/// Update follows the new background.
	/// </summary>
	private void CreateBgByDiffDevice(bool isIpad) {
		string obname = isIpad? "ScenePrefabs/main/HomeBgIpad" : "ScenePrefabs/main/HomeBgCommon";
		GameObject bgInstance = Instantiate(Resources.Load(obname)) as GameObject;
		Transform bgTransform = bgInstance.transform;
		
		bgTransform.parent = dynamicBgAnchor;
		bgTransform.localPosition = Vector3.zero;
		bgTransform.localScale = Vector3.one;

        dragGoForground = bgTransform.Find("BackGround");

    }

    private static bool isFelx=true;

    /// <summary>
    /// Each badge follows the same pattern. When its condition holds, it is shown and recorded in
    /// its field and in _rpDic. Otherwise an existing badge is destroyed and its field set to null.
    /// Level-gated badges are left untouched while the player is below the unlock level.
    /// </summary>
    private void RefreshRedPoint() {
        RoleData player = RoleData.Own();

		var lv = player.Lv;

		//vip红点
		List<int> vipRpList = new List<int>();
		// vipPackageRp is a ';'-separated list of integers, and empty pieces are skipped. For
		// example, "0;1;" gives [0, 1], and the badge shows because one entry equals 1. int.Parse
		// throws on any non-numeric piece.
		string[] vipRpGetRecord = player.vipPackageRp.Split(new char[] { ';' });

		for (int i = 0; i < vipRpGetRecord.Length; i++)
		{
			if (!string.IsNullOrEmpty(vipRpGetRecord[i]))
			{
				vipRpList.Add(int.Parse(vipRpGetRecord[i]));
			}
		}

		bool bShowVipRedPoint = false;

		for (int vipIndex = 0; vipIndex < vipRpList.Count; vipIndex++)
		{
			if (vipRpList[vipIndex] == 1)
			{
				bShowVipRedPoint = true;
				break;
			}
		}
		
		HeadFrameBehaviour behaviour = HeadFrameBehaviour.GetInstance();
		if (behaviour != null) {
			List<GameObject> goList = behaviour.ShowVipRedPoint(bShowVipRedPoint);
			// When the head frame returns exactly two objects, the first is used as the anchor and
			// the second's controller is registered, so it can receive the guide circle.
			if (goList != null && goList.Count == 2)
			{
				if (goList[1].GetComponent<RedPointDialogCtrl>() != null)
				{
					_rpDic[goList[0]] = goList[1].GetComponent<RedPointDialogCtrl>();
				}
			} 	
		}

        // The fief badge shows for any held copper, a hang-up flag of "1", or five or more
        // remaining explorations.
        if (player.fiefTongqian > 0 || player.sParamRpHangup == "1" || MainCityCtrl.ExploreCountRemain >=5)
        {
            _rpFief = RedPointDialogCtrl.Show(fengDiTipAnchor);
			_rpDic[fengDiTipAnchor] = _rpFief;
        }
        else if (_rpFief != null)
        {
            _rpFief.DestoryGo();
            _rpFief = null;
        }

        if (!player.hasReceiveSignToday)
        {
            rpSign = RedPointDialogCtrl.Show(RPSignBonus);
			_rpDic[RPSignBonus] = rpSign;
        }
        else if (rpSign != null)
        {
            rpSign.DestoryGo();
            
            rpSign = null;
        }

        if (player.sParamNewsvrRp == "1")
        {
            rpSignNewserver = RedPointDialogCtrl.Show(RPSignNewSvr);
			_rpDic[RPSignNewSvr] = rpSignNewserver;
        }
        else if (rpSignNewserver != null)
        {
            rpSignNewserver.DestoryGo();
            
            rpSignNewserver = null;
        }

        if (player.level_bonus_rp == 1)
        {
            _rpLevelBonus = RedPointDialogCtrl.Show(RPLevelBonus);
			_rpDic[RPLevelBonus] = _rpLevelBonus;
        }
        else if (_rpLevelBonus != null)
        {
            _rpLevelBonus.DestoryGo();
            _rpLevelBonus = null;
        }

        if (player.newEmailNumber > 0)
        {
            _rpEmail = RedPointDialogCtrl.Show(totalEmailAnchor);
			_rpDic[totalEmailAnchor] = _rpEmail;
        }
        else if (_rpEmail != null)
        {
            _rpEmail.DestoryGo();
            _rpEmail = null;
        }

        if (player.debrisNum > 0)
        {
            _rpCompound = RedPointDialogCtrl.Show(totalCompoundAnchor);
			_rpDic[totalCompoundAnchor] = _rpCompound;
        }
        else if (_rpCompound != null)
        {
            _rpCompound.DestoryGo();
            _rpCompound = null;
        }

        // The activity badge combines four sources: first recharge done but its reward not
        // recorded, the strategist gift flag, the cumulative-recharge flag and the
        // dynamic-activity flag.
        if ((player.firstRechargeNum > 0 && !player.firstRechargeRecord) || player.junShiSongLiang_rp == 1 || player.sParamLeiChong=="1" || player.sParamDynamActivityRP=="1")
        {
            _rpActivity = RedPointDialogCtrl.Show(RPActivity);
			_rpDic[RPActivity] = _rpActivity;
        }
        else if (_rpActivity != null)
        {
            _rpActivity.DestoryGo();
            
            _rpActivity = null;
        }

        if (player.sParamLeiChong == "1")
        {
            _rpTotalRecharge = RedPointDialogCtrl.Show(rpTotalRecharge);
			_rpDic[rpTotalRecharge] = _rpTotalRecharge;
        }
        else if (_rpTotalRecharge != null)
        {
            _rpTotalRecharge.DestoryGo();
            
            _rpTotalRecharge = null;
        }

        if (player.sParamTaskRp == "1")
        {
            _rpTask = RedPointDialogCtrl.Show(rpTask);
			_rpDic[rpTask] = _rpTask;
        }
        else if (_rpTask != null)
        {
            _rpTask.DestoryGo();
            
            _rpTask = null;
        }

        // The mystery badge needs the refresh interval to have passed since player.mysteryTime,
        // enough violesoul and the unlock level. For example, with an interval of 3600,
        // mysteryTime 1000 and a server time of 4700, 3700 ≥ 3600 passes.
        int contentNum = int.Parse(ConfigSystem.GetInstance().GetParamByKey("mystery_refresh_time").ToString());
        int playerMysteryTime = player.mysteryTime;
        int timeNow = TimeSystem.GetInstance().ServerTime;
        int mysteryVioleSoulRp = int.Parse(ConfigSystem.GetInstance().GetParamByKey("mysteryVioleSoulRp").ToString());

        if ((timeNow-playerMysteryTime >= contentNum) && player.violesoul >= mysteryVioleSoulRp && player.Lv >= LevelOpenSystem.openLv(37))
        {
            _rpMystery = RedPointDialogCtrl.Show(rPMystery);
			_rpDic[rPMystery] = _rpMystery;
        }
        else if (_rpMystery != null)
        {
            _rpMystery.DestoryGo();
            
            _rpMystery = null;
        }

        if (lv >= LevelOpenSystem.openLv(23))
        {
            if (player.endlessLife > 0)
            {
                _rpEndless = RedPointDialogCtrl.Show(rPEndless);
				_rpDic[rPEndless] = _rpEndless;
            }
            else if (_rpEndless != null)
            {
                _rpEndless.DestoryGo();
                
                _rpEndless = null;
            }
        }

        if (lv >= LevelOpenSystem.openLv(32))
        {
            if (player.JunGong > 0)
            {
                _rpCamp = RedPointDialogCtrl.Show(rPCamp);
				_rpDic[rPCamp] = _rpCamp;
            }
            else if (_rpCamp != null)
            {
                _rpCamp.DestoryGo();
                
                _rpCamp = null;
            }
        }

        if (lv>=LevelOpenSystem.openLv(29))
        {
            // Remaining arena attempts are the configured count minus the used count. For example,
            // 5 − 3 = 2 shows the badge, and 5 − 5 = 0 clears it.
            int counts=int.Parse(ConfigSystem.GetInstance().GetParamByKey("jingjiCount"));
			int jingji_count = player.jingji_count;
            if (counts-jingji_count>0)
            {
                _rpJJC = RedPointDialogCtrl.Show(rPJJC);
				_rpDic[rPJJC] = _rpJJC;
            }
            else if(_rpJJC != null)
            {
                _rpJJC.DestoryGo();
                
                _rpJJC = null;
            }
        }

        if (lv >= LevelOpenSystem.openLv(5))
        {
            var group = CardSystem.GetInstance().CurrentCardList;
            int assi1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
            int assi2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
            int assi3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));
			bool mark = false;

			CardModel[] cms = group.cm;
			int groupCardCount = 0;

			// One position is always open, and each of systems 22, 6, 8 and 27 that is unlocked
			// adds one, for at most 5. If systems 22 and 6 are unlocked, 3 positions are open, so
			// a group holding only 2 cards gets the badge.
			int openPosCount = 1;
			// 功法
			if (LevelOpenSystem.needOpenByLv(22, false, null, true))
			{
				openPosCount++;
			}
			// 妖术
			if (LevelOpenSystem.needOpenByLv(6, false, null, true))
			{
				openPosCount++;
			}
			// 秘法
			if (LevelOpenSystem.needOpenByLv(8, false, null, true))
			{
				openPosCount++;
			}
			// 军机
			if (LevelOpenSystem.needOpenByLv(27, false, null, true))
			{
				openPosCount++;
			}

			for (int i = 0; i < cms.Length; i++)
			{
				if (cms[i] != null) {
					groupCardCount++;
				}
			}

			// A full group gets the badge only if some card can take an assistant, raise a skill,
			// develop, raise its army grade or add equipment. The first card that qualifies ends
			// the scan.
			if (groupCardCount < openPosCount)
			{
				mark = true;
			} else {

				for (int index = 0; index < cms.Length; index++)
				{
					CardModel temp = cms[index];

					if (temp != null)
					{
						if (   CardHelper.IsCardCanAddFujiang(group, temp, assi1, assi2, assi3, lv)
							|| CardSystem.IsCardCanBeUpSKill(temp, lv, LevelOpenSystem.openLv(12))
							|| CardSystem.IsCardCanBeDevelop(temp, lv, LevelOpenSystem.openLv(10))
							|| CardSystem.GetArmyGradeByKindSmall(temp.card_kind_small) < CardSystem.GetMaxArmyGrade(temp.GetKindBig())
							|| CardHelper.IsCardCanAddEquip(group, temp)
						 )
						{
							mark = true;
							break;
						}
					}
				}
			}            

            if (mark == true)
            {
                _rpCardGroup = RedPointDialogCtrl.Show(rpCardGroup);
				_rpDic[rpCardGroup] = _rpCardGroup;
            }
            else if (_rpCardGroup != null)
            {
                _rpCardGroup.DestoryGo();
                
                _rpCardGroup = null;
            }
        }

	    // The hang-up badge goes to the static rpHangUpRp and is not added to _rpDic, so it never
	    // takes part in the guide circle.
	    if (lv >= LevelOpenSystem.openLv(31))
	    {
		    if (player.hangUp_rp != 0)
		    {
			    rpHangUpRp = RedPointDialogCtrl.Show(rPHangUp);
		    }
		    else if (rpHangUpRp != null)
		    {
			    rpHangUpRp.DestoryGo();
			    
			    rpHangUpRp = null;
		    }
	    }

	    if (lv >= LevelOpenSystem.openLv(7))
	    {
		    if (player.shopIsFree_rp == 1 || player.sParamYonjiangRp=="1")
		    {
			    _rpShop = RedPointDialogCtrl.Show(rPTavernShop);
				_rpDic[rPTavernShop] = _rpShop;
		    }
		    else if (_rpShop != null)
		    {
			    _rpShop.DestoryGo();
			    
			    _rpShop = null;
		    }
	    }

	    // The faction badge needs the unlock level and a faction id that is neither "0" nor empty.
	    if (lv >= LevelOpenSystem.openLv(35) && player.sParamShiLiId != "0" && !string.IsNullOrEmpty(player.sParamShiLiId))
	    {
		    if (player.sParamShiliSign == "1" || player.sParamShiliSignAwards == "1"
		        || player.sParamShiliXianjin == "1" || player.sParamShiliMember == "1"
		        || player.sParamShiliMemberCheck == "1" || player.sParamShiliManage == "1"
		        || player.sParamShiliHistory == "1" || player.sParamShiliGuoKu == "1"
		        || player.sParamShiliBuFang == "1"
		        || ShiLiCardGroupEditCtrl.ShiliGroupHasRedPoint())
		    {
			    
			    _rpShili = RedPointDialogCtrl.Show(rpShiliAnchor);
				_rpDic[rpShiliAnchor] = _rpShili;
		    }
		    else if (_rpShili != null)
		    {
			    _rpShili.DestoryGo();
			    _rpShili = null;
		    }
	    }

	    // These run last so they see every badge set above. The guide circle depends on the filled
	    // _rpDic.
	    ShowRedPointBottomContents();

	    setGuideRpCircle();
    }

    /// <summary>
    /// Default maximum level 10, which the config key overrides; int.Parse throws if that value is
    /// not numeric. The method does nothing above that level or while a story guide is open. It
    /// walks _rpDic in enumeration order, keyed by a cookie named after each anchor's parent plus
    /// "_gRP". Anchors with the cookie lose any circle they carry. The first anchor without the
    /// cookie gets a circle and the cookie, and the walk stops, so at most one new circle appears
    /// per call and the next call removes it.
    /// </summary>
    private void setGuideRpCircle()
    {
	    int nShowMaxLv = 10;
	    string strMergeHelpMaxLv = ConfigSystem.GetInstance().GetParamByKey("NeedGuideRPMaxPlayerLv");
	    if (strMergeHelpMaxLv != null)
	    {
		    nShowMaxLv = int.Parse(strMergeHelpMaxLv);
	    }
	    
	    if (RoleData.Own().Lv > nShowMaxLv || StoryGuideDialogCtrl.GetExistInstance() != null) return;
	    
	    foreach (KeyValuePair<GameObject, RedPointDialogCtrl> kv in _rpDic)
	    {
		    if (kv.Value == null || kv.Key == null)
		    {
			    continue;
		    }
		    //已引导过则不再重复
		    Transform anchor = kv.Key.transform;
		    Transform goParent = anchor.parent;
		    if (Cookie.Exist(goParent.name + "_gRP"))
		    {
			    Transform existGo = anchor.FindChild("GuideRedPoint(Clone)");
			    if (existGo != null)
			    {
				    Destroy(existGo.gameObject);
			    }
		    }
		    else
		    {
			    InstantGuideRpWhenNeed(kv.Key.transform);
			    Cookie.Set(goParent.name + "_gRP", "1");
			    break;
		    }
	    }
    }
    
    /// <summary>
    /// Instantiates the guide red-point prefab under the given anchor at zero offset and unit
    /// scale. Its clone name is what setGuideRpCircle later looks for.
    /// </summary>
    private void InstantGuideRpWhenNeed(Transform guideFingureAnchor)
    {
	    GameObject goBuchang = Instantiate(Resources.Load("ScenePrefabs/main/GuideRedPoint")) as GameObject;
	    Transform guideTransform = goBuchang.transform;
	
	    guideTransform.parent = guideFingureAnchor;
	    guideTransform.localScale = Vector3.one;
	    guideTransform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// Each field is null while its badge is not shown. ShowRedPointBottomContents relies on that
    /// for the email, activity and task badges.
    /// </summary>
    private RedPointDialogCtrl _rpFief = null;
    private RedPointDialogCtrl _rpLevelBonus;
    private RedPointDialogCtrl _rpEmail;
    private RedPointDialogCtrl _rpCompound;
    private RedPointDialogCtrl _rpActivity;
    private RedPointDialogCtrl _rpMystery;
    private RedPointDialogCtrl _rpEndless;
    private RedPointDialogCtrl _rpCamp;
    private RedPointDialogCtrl _rpJJC;
    private RedPointDialogCtrl _rpShop;
    private RedPointDialogCtrl _rpBattle;
    private RedPointDialogCtrl _rpCardGroup;
    private RedPointDialogCtrl _rpVip;
    private RedPointDialogCtrl _rpChat;
    private RedPointDialogCtrl _rpTotalRecharge;
    private RedPointDialogCtrl _rpTask;
    private RedPointDialogCtrl _rpBottomContents;
    private RedPointDialogCtrl _rpShili;
	/// <summary>
	/// The summary badge on the bottom bar is shown only while isFelx is false and at least one of
	/// the email, activity or task badges exists. When isFelx is true it is always removed.
	/// </summary>
	private void ShowRedPointBottomContents()
	{
		if (!isFelx)
		{
			if (_rpEmail != null || _rpActivity != null || _rpTask != null)
			{
				_rpBottomContents = RedPointDialogCtrl.Show(rpBottomContents);
				_rpDic[rpBottomContents] = _rpBottomContents;
			} else if (_rpBottomContents != null)
			{
				_rpBottomContents.DestoryGo();
                
				_rpBottomContents = null;
			}
		
		} else if (_rpBottomContents != null)
		{
			_rpBottomContents.DestoryGo();
                
			_rpBottomContents = null;
		}
	}

	//军帐
	void OnClickBtnCamp(GameObject goEvent)
	{
		// needOpenByLv returns false while the system is locked, and the click is then ignored.
		// The same gate, with other system ids, guards most handlers below.
		if (!LevelOpenSystem.needOpenByLv(32))
		{
			return;
		}else{
			App.Forward(Scenes.Camp);
		}
	}

	private void OnClickBtnJingji(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(29))
		{
			return;
		}
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon);
		App.Forward(Scenes.Jingji);
	}

	void OnClickBtnVip(GameObject goEvent)
	{
		App.Forward(Scenes.VIP);
	}

	void OnClickLevelPacks(GameObject goEvent)
	{
		App.Forward(Scenes.LevelPacks);
	}
	void OnClickSignPacks(GameObject goEvent)
	{
		App.Forward(Scenes.SignInBonus);
	}

	void OnClickLogingif(GameObject goEvent)
	{
		AlertManager.ShowMini(Strings._(Strings.NoOpen));
	}

	/// <summary>
	/// Besides the unlock gate, entry waits for the first applied refresh. It then forces the
	/// endless model and the shortcut flag before going to the map.
	/// </summary>
	void OnClickEndLess(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(23))
		{
			return;
		}
		
		if (!_hasRefresh)
		{
			AlertManager.ShowMini(Strings._(Strings.LoadingTip));
			return;
		}
		
		ChapterController.typeOfModel = ReelChapterModel.ModelType.endless;
		ChapterController.IsShortCut = true;
		ChapterController.RefreshAndGotoMap();
	}
	
	/// <summary>
	/// Set by SetActiveNextOpenSys and read on click. Its detailMore holds "name#help".
	/// </summary>
	private StLevelOpen _nextOpenSys;

    /// <summary>
    /// 下一开放系统
    /// </summary>
    /// <param name="goEvent"></param>
  void OnClickNextOpenSys(GameObject goEvent) {
    	// With detailMore "A#B", the help popup shows B. An id of 0 or a string without '#' only
    	// logs an error.
    	string[] strOpen=_nextOpenSys.detailMore.Split(new char[] { '#' });    	
    	if (_nextOpenSys.id == 0||strOpen.Length<2) {
    		
			Debug.LogError("没有下一开放功能");
    		return;
    	}
    	
    	HelpCtrl.GetInstance(false, string.Empty, 0, 1, false, strOpen [1],-175,59f);
    }

	/// <summary>
	/// The next-system button is hidden when VIP-related content is hidden, when no next system
	/// exists (id 0), or when detailMore is empty or has no '#'. The grid is repositioned before
	/// the early return so the layout matches either way.
	/// </summary>
	public void SetActiveNextOpenSys() {
		bool isNextOpenSysActive=true;

		//是否开启vip系统
		if(!Common.IsShowVipRelated()) {
			isNextOpenSysActive=false;
		}

        StLevelOpen tmpNextOpen = LevelOpenDialogCtrl.GetNextOpenSys(false);

        //没有可开启的系统了 
        string[] strOpen= tmpNextOpen.detailMore.Split(new char[]{'#'});
        if (tmpNextOpen.id==0 || string.IsNullOrEmpty(tmpNextOpen.detailMore) || strOpen.Length < 2) {
            isNextOpenSysActive = false;
        }
        _nextOpenSys = tmpNextOpen;

        btnNextOpenSys.SetActive(isNextOpenSysActive);
        topBtnsGrid.Reposition();
        //判断能不能开启

        if (!isNextOpenSysActive)
        {
            return;
        }

	    	TextureLoader.BeginLoad(btnnextOpenSysTex, "NewSysOpen/" + tmpNextOpen.TexName);
			
	    	// The part before '#' becomes the name label. Every '#' in the localized "next open"
	    	// text is replaced by needLv, for example 20.
	    	btnNextOpenSysNamelabel.text = strOpen [0];
	    	btnNextOpenSysLabel.text = Strings._(Strings.NextOpen2).Replace("#", tmpNextOpen.needLv.ToString());
    }

	/// <summary>
	/// The review prompt is on unless the config value exists and differs from "1". The
	/// HasGuidePingLun cookie blocks it for good, and hasGuideToday blocks it for the rest of a day
	/// once it has been shown.
	/// </summary>
	private void GuideToPingLun()
	{
		//是否需要上架评论
		bool _needGuidePingLun = true;
		string configCanGuidePingLun = ConfigSystem.GetInstance().GetParamByKey("ISNeedGuidePingLun");
		if (!string.IsNullOrEmpty(configCanGuidePingLun))
		{
			_needGuidePingLun = configCanGuidePingLun == "1";
		}


		// 不开评论功能||已经跳转过
		if (!_needGuidePingLun || Cookie.Exist("HasGuidePingLun"))
		{
			_isNeedJudgeShowGuidePingLun = false;
			return;
		}

		// 当天已经引导过
		if (!hasGuideToday())
			return;
		
		//默认不弹窗
		bool isNeedGuide = false;	
		
		//判定本次计数次数
		if (_isNeedJudgeShowGuidePingLun)
		{
			// The cookie holds "serverTime#count". At or above the minimum level, a stored date
			// that differs from today resets it to "now#1", and a same-day count of 1 triggers the
			// prompt and stores 2. So the prompt comes on the second counted logon of a day. Below
			// the level the count only increments.
			if (Cookie.Exist("CurrDayLogonCount"))
			{
				string[] logCountArr = Cookie.Get("CurrDayLogonCount").Split(new char[] { '#' });

				//获得引导需要的配置
				var configMinLvToGuide = ConfigSystem.GetInstance().GetParamByKey("NeedGuidePingLunLv");
				// Default minimum level 10, which the config overrides. A cookie that does not
				// split into exactly two parts is left unchanged.
				var minGuideLv = 10;
				if (!string.IsNullOrEmpty(configMinLvToGuide))
				{
					minGuideLv = int.Parse(configMinLvToGuide);
				}

				if (logCountArr.Length == 2)
				{
					int logCountTime = int.Parse(logCountArr[0]);
					int logCount = int.Parse(logCountArr[1]);

					DateTime userDataTime = TimeSystem.ConvertTimeToDataTime(logCountTime);				
					DateTime usCurDateTime = TimeSystem.ConvertTimeToDataTime(TimeSystem.GetInstance().ServerTime);

					if (RoleData.Own().Lv >= minGuideLv)
					{
						if (usCurDateTime.Date != userDataTime.Date)
						{
							//保存当前时间，登录1次
							Cookie.Set("CurrDayLogonCount", TimeSystem.GetInstance().ServerTime.ToString() + "#1");
						}
						else
						{
							//第一次登陆显示
							if (logCount == 1)
							{
								isNeedGuide = true;
							}

							Cookie.Set("CurrDayLogonCount", TimeSystem.GetInstance().ServerTime.ToString() + "#" + (logCount + 1));
						}
					}else
					{
						Cookie.Set("CurrDayLogonCount", TimeSystem.GetInstance().ServerTime.ToString() + "#" + (logCount + 1));
					}
				}
			}else
			{
				Cookie.Set("CurrDayLogonCount", TimeSystem.GetInstance().ServerTime.ToString() + "#1");
			}
		}

		//获得优秀的新卡时也引导
		if (!isNeedGuide && CardSystem.GetInstance().HasNewCard)
		{
			var dicCards = CardSystem.GetInstance().DicOwnCards;

			if (dicCards != null)
			{
				foreach (KeyValuePair<int,CardModel> kv in dicCards) {
					if (kv.Value != null) {
						CardModel cm = kv.Value;
						if (cm.isNewCard && cm.rarity == 4 && cm.grade == CardGrade.YouXiu) 
						{
							isNeedGuide = true;
							break;
						}
					}
				}
			}
		}

		if(isNeedGuide)
		{
			// Confirming requests the review rewards and then the review URL, which is opened if
			// present; otherwise a message is shown. HasGuidePingLun is set as soon as confirm
			// runs, independent of what the callbacks return.
			AlertManager.ShowModal(Strings._(Strings.GuideToPingLun1), delegate
				{
					AppraiseSystem.inst.GetAppraiseAwards(() => {
						AppraiseSystem.inst.GetAppraiseURL((string url) => {
							if (string.IsNullOrEmpty(url))
									{
										AlertManager.ShowMini(Strings._(Strings.GuidePingLun4));
									}else{
										Application.OpenURL(url);
									}
							
							});
					});

							Cookie.Set("HasGuidePingLun", "1");
				}
				, null, "Default", 2 ,Strings._(Strings.GuideToPingLun2),Strings._(Strings.GuideToPingLun3),null,true);

			// Records the prompt time so that hasGuideToday returns false for the rest of this
			// server day.
			Cookie.Set("hasGuideToday", TimeSystem.GetInstance().ServerTime.ToString() + "#1");
		}

		_isNeedJudgeShowGuidePingLun = false;
	}

	//判断当天是否引导过
	bool hasGuideToday(){

		if (!Cookie.Exist("hasGuideToday"))
		{
			return true;
		}

		string[] hasGuideToday = Cookie.Get("hasGuideToday").Split(new char[] { '#' });

		if (hasGuideToday.Length == 2)
		{
			int GuideTime = int.Parse(hasGuideToday[0]);
			int GuideCounts = int.Parse(hasGuideToday[1]);

			DateTime userDataTime = TimeSystem.ConvertTimeToDataTime(GuideTime);				
			DateTime usCurDateTime = TimeSystem.ConvertTimeToDataTime(TimeSystem.GetInstance().ServerTime);

			if (usCurDateTime.Date != userDataTime.Date)
			{
				return true;
			}else return false;
			
		}else return false;
		
	}
	
	private void OnClickBtnJunShi(GameObject goEvent)
	{
		App.Forward(Scenes.JunShi);
	}

	private void OnClickBtnRank(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(36))
		{
			return;
		}
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon);
		App.Forward(Scenes.Rank);
	}

	private void OnClickBtnGrow(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(14))
		{
			return;
		}
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon);
		App.Forward(Scenes.CardEnhanced);
	}

	private void OnClickBtnOption(GameObject goEvent)
	{
		App.Forward(Scenes.SystemSetting);
	}

	private void OnClickBtnPrepare(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(5))
		{
			return;
		}
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon);
		App.Forward(Scenes.CardGroupEdit);
	}

	private void OnClickCompound(GameObject goEvent)
	{
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon);
		App.Forward(Scenes.Compound);
	}

	private void OnClickBtnPromotion(GameObject goEvent)
	{
		ActivityScene.currentTypeId=0;
		App.Forward(Scenes.Activity);
	}

	private void OnClickBtnBag(GameObject goEvent)
	{
		App.Forward(Scenes.Bag);
	}

	private void OnClickBtnTavernShop(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(7))
		{
			return;
		}
		App.Forward(Scenes.TavernShop);
	}
	
	void OnClickSmithy(GameObject goEvent) {
		if (!LevelOpenSystem.needOpenByLv(42))
		{
			return;
		}
		App.Forward(Scenes.EquipmentSmithy);
	}

    void OnClickFengDi(GameObject goEvent)
    {
		if (!LevelOpenSystem.needOpenByLv(15))
		{
			return;
		}
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon);
        FengDiCtrl.FowardToFengDi();
    }

    void OnClickShiLi(GameObject goEvent)
    {
		if (!LevelOpenSystem.needOpenByLv(35))
		{
			return;
		}
	    requestAndEnterShiLi();
    }

    private void requestAndEnterShiLi()
    {
	    // The whole result is stored in the session before branching, so the next scene can read
	    // it. A result_out of 1 opens the faction main screen, 2 opens faction management, and any
	    // other value stays on home.
	    DataHelper.GetInstance().RequestCommon(CommonReqType.EnterShiLi, false, string.Empty, delegate(ushort m, ushort s, Dictionary<string, object> rst)
	    {
		    App.Session["shili_data"] = rst;
		    int reqStatus = int.Parse(rst["result_out"].ToString());
		    if (reqStatus == 1)
		    {
			    App.Forward(Scenes.ShiLiMain);
		    }
		    else if (reqStatus == 2)
		    {
			    App.Forward(Scenes.ShiLiManage);
		    }
	    });
    }
    
	private void OnClickBtnHangUp(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(31, true, null, true))
		{
			return;
		}
		HangUpCtrl.ShowHangUpDialog();
	}
	
	private void OnClickBtnTask(GameObject goEvent)
	{
		App.Forward(Scenes.TipTask);
	}
	
    private void OnClickBtnChat(GameObject go)
	{
        // The chat badge is removed before the chat dialog opens.
        if (_rpChat != null)
        {
            _rpChat.DestoryGo();

            _rpChat = null;
        }

        ChatDialogCtrl.Show(ChatMessageType.WorldMessge);

    }

    private void OnClickBtnPillage(GameObject go)
    {
    }

    public void OnClickBtnMail(GameObject go)
    {
		App.Forward(Scenes.MailBox);
    }

    public void OnClickBtnZhengzhan(GameObject go)
    {
	    Common.SetCustEvent(8);
	    // Restores the last map mode from the cookie. An unknown stored value leaves typeOfModel
	    // as it was.
	    if (Cookie.Exist("typeOfModel", false))
	    {
		    switch (Cookie.Get("typeOfModel", false))
		    {
		    	case "chapter":
			    	ChapterController.typeOfModel = ReelChapterModel.ModelType.chapter;
			    	break;
		    	case "copy":
			    	ChapterController.typeOfModel = ReelChapterModel.ModelType.copy;
			    	break;
		    	case "endless":
			    	ChapterController.typeOfModel = ReelChapterModel.ModelType.endless;
			    	break;
		    }
	    }

	    ChapterController.RefreshAndGotoMap();
    }
		
		void OnClickBtnNewsvr(GameObject goEvent) {
			NewServerPacksCtrl.ShowSignPacks(this);
		
			// The guide circle is recomputed after the new-server dialog opens.
			setGuideRpCircle();
		}

		public void ActiveFalseBtnNewSvr() {
			btnNewsvr.SetActive(false);

			topBtnsGrid.Reposition();

		}
		
  void OnClickMyStery(GameObject goEvent) {
		if (!LevelOpenSystem.needOpenByLv(37))
		{
			return;
		}

    	Debug.Log("神秘商店");
		SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon);
    	App.Forward(Scenes.Mystery);
    }

    /// <summary>
    /// Toggles isFelx and tweens the bar to the other marker, with the arrow rotation matching
    /// Start. The bottom summary badge is then recomputed, because it depends on isFelx.
    /// </summary>
    void OnClickBtnFlex(GameObject goEvent)
	{
		if (isFelx)
		{
			TweenPosition.Begin(btns,0.6f,pos1).method = UITweener.Method.BounceIn;

			isFelx=false;

			btnFlex.GetComponentInChildren<UISprite>().transform.localRotation 
			= Quaternion.Euler(0f, 0f, 0f);

		}else
		{
			TweenPosition.Begin(btns,0.6f,pos2).method = UITweener.Method.BounceIn;
			isFelx=true;
			btnFlex.GetComponentInChildren<UISprite>().transform.localRotation 
			= Quaternion.Euler(0f, 0f, 180f);
		}

		ShowRedPointBottomContents();
	}

	void OnClickBtnFirstRecharge(GameObject goEvent)
	{
		Common.ShotActivity(ActivityType.FirstRecharge);
	}

	void OnClickBtnReCharge(GameObject goEvent)
	{
		Init.GotoShopWithTag(Init.ShopTag.Recharge);
	}

	void OnClickBtnLeiChong(GameObject goEvent)
	{
		Common.ShotActivity(ActivityType.CumulativeRecharge);
	}

	void OnClickArenaMain(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(34))
		{
			return;
		}
		App.Forward(Scenes.ArenaMain);
		
	}

	void OnClickKuaFu(GameObject goEvent)
	{
		// The cross-server entry and the hall entry below share the unlock gate for system 41. The
		// cross-server scene opens only from the request callback.
		if (!LevelOpenSystem.needOpenByLv(41))
		{
			return;
		}
		Common.RequestAndJudgeEnterKuaFu(()=>{
			KuaFuMainCtrl.isFromHomeToShouYe = true;
			App.Forward(Scenes.KuaFumain);
		});
	}

	void OnClickMingRenTang(GameObject goEvent)
	{
		if (!LevelOpenSystem.needOpenByLv(41))
		{
			return;
		}
		App.Forward(Scenes.KuaFuMingRenTangMain);
	}

	private void OnDestroy()
	{
		// Saves the panel position for Start to restore on the next entry, unless a guide scroll
		// overrides it.
		homeLastPos = dragPanel.transform.position;
	}


	void OnClickTestKuafuReset() {
		// Sends the named cross-server RPC with no arguments and shows the "rst" value from the
		// reply in an alert.
		DataHelper.Rpc("cross.logic_util_reset_all.on_reset_cross", null, (ushort m, ushort s, Dictionary<string, object> rst) => {
			AlertManager.Show( rst["rst"].ToString());
		});
	}
	
	void OnClickTestKuafuNext() {
		DataHelper.Rpc("cross.logic_util_next.on_begin_next", null, (ushort m, ushort s, Dictionary<string, object> rst) => {
			AlertManager.Show( rst["rst"].ToString());
		});
	}

}
