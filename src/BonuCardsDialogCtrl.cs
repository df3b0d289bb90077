/*
 * Shows a single reusable dialog that lays out bonus cards in a grid and reports back when it is
 * closed. The static Show wraps a lone card in a list and creates the prefab under the "Panel"
 * container on first use. It then hides the head frame's return button and calls Init, which lets
 * the static onInitGoOnBtn hook set up the buttons and starts a delayed card grid. Close clicks
 * are ignored until the grid's delayed display finishes, unless a story guide dialog exists.
 * Closing destroys the object, restores the return button and calls the close callback with true.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonuCardsDialogCtrl : MonoBehaviour {
	public delegate void OnInitGoOnBtn (GameObject btnGoOn, GameObject btnGoBack, GameObject TS, UILabel tsValue);

	public static OnInitGoOnBtn onInitGoOnBtn;

	public delegate void OnDoClickGoOnBtn ();

	public static OnDoClickGoOnBtn onDoClickGoOnBtn;

	public GameObject cardsAnchor;
	public GameObject oldCardsContent;
	public GameObject oldCardsAnchor;
	public GameObject btnGoOn;
	public GameObject btnBack;
	public GameObject btnContinue;
	public GameObject bgMask;
	public GameObject TS;
	public UILabel tsValue;
	public UILabel labelReturn;
	public UILabel labelContonue;
	public UILabel tip;
	private GameObject _btnReturn;
	/// <summary>
	/// Unity reports a destroyed object as null, so Show reuses an open dialog by calling Init
	/// again and creates a fresh prefab only after the old one is gone.
	/// </summary>
	private static BonuCardsDialogCtrl _instance;
	private static int _originDepth;
	private bool _hasFinishedAnim;
	private List<GameObject> curCards;
	private OnBonuCardsDialogClose _onBonuCardsDialogClose;
	private bool _clearOldCards = true;
	void Awake()
	{
		SceneManager.GetInstance().AddForwardDestroy(gameObject);
		labelReturn.text = Strings._(Strings.Return, true);
		labelContonue.text = Strings._(Strings.GoOnBuyCards_2, true);
		tip.text = Strings._(Strings.HasAGood, true);
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	void OnDestroy()
	{
		if (AwardElseDialogCtrl.inst != null) 
		{
			AwardElseDialogCtrl.inst.DestroyThis();
		}
	}

	public static void Show(CardModel card, OnBonuCardsDialogClose f = null)
	{
		if(card == null)
		{
			return;
		}
		List<CardModel> l = new List<CardModel>();
		l.Add(card);
		Show(l, f);
	}

	public static void Show(List<CardModel> cards, OnBonuCardsDialogClose f = null)
	{
		if(cards.Count == 0)
		{
			return;
		}
		if(_instance == null)
		{
			GameObject go = Instantiate(Resources.Load("ScenePrefabs/BonusCard/BonuCardsDialog")) as GameObject;
			Common.AddGameObjectToContainer(go, ObjectManage.GetBaseObject("Panel"));
			_instance = go.GetComponent<BonuCardsDialogCtrl>();
			// Measured once, when the prefab is created, and passed as the depth argument to every
			// LoadCardGrid.ShowGridCard call.
			_originDepth = Common.GetMaxDepthOfChilds(go);
		}
        HeadFrameBehaviour hfb = HeadFrameBehaviour.GetInstance();
        if (hfb != null)
        {
            GameObject btnReturn = hfb.goReturn;
            if (btnReturn != null)
            {
                btnReturn.SetActive(false);
                // Remembered so CloseDialog can switch the same button back on.
                _instance._btnReturn = btnReturn;
            }
        }
		_instance.Init(cards, f);
	}

	private void Init(List<CardModel> cards, OnBonuCardsDialogClose f = null)
	{
		InitGoOnBtn();
		_onBonuCardsDialogClose = f;
		float scale = 1f;
		// Three or fewer cards are drawn at 1.35 scale and four or more at 0.8, so a single card
		// gets 1.35 and a batch of 10 gets 0.8.
		if(cards.Count <= 3)
		{
			scale = 1.35f;
		}else{
			scale = 0.8f;
		}
		if(!_clearOldCards)
		{
			MoveOldCards();
		}
        // Cleared before the grid is built, so OnClickClose stays blocked until this batch's
        // delayed display callback sets it again.
        _hasFinishedAnim = false;
		LoadCardGrid grid = LoadCardGrid.ShowGridCard (null, cards, cardsAnchor, scale, _originDepth, 5, 200, 300, true, true, true, "Default", true);
		curCards = grid.cardList;
		//最后一张延时显示，显示完必须求琐，才能点击“返回”和“继续”
        grid.delayShowCards(delegate()
        {
            _hasFinishedAnim = true;    
        });
	}
	
	/// <summary>
	/// Moves the previous batch under oldCardsContent. Each card snaps to 1.35 scale, then shrinks
	/// to 0.8 over 0.4 s while sliding to oldCardsAnchor, 20 units further right per index, so the
	/// third card ends at x + 40.
	/// </summary>
	private void MoveOldCards()
	{
		for(int i = 0; i < curCards.Count; i++)
		{
			curCards[i].transform.parent = oldCardsContent.transform;
			TweenScale.Begin(curCards[i], 0f, Vector3.one * 1.35f);
			TweenScale.Begin(curCards[i], 0.4f, Vector3.one * 0.8f);
			TweenPosition.Begin(curCards[i], 0.4f, oldCardsAnchor.transform.localPosition + new Vector3(i * 20, 0f, 0f));
		}
	}
	
	private void InitGoOnBtn()
	{
		btnGoOn.SetActive(false);
		btnBack.SetActive(false);
		btnContinue.SetActive(false);
		if (onInitGoOnBtn != null)
		{
			onInitGoOnBtn (btnGoOn, btnBack, TS, tsValue);
		}
		// All three buttons start hidden and only the hook can show btnGoOn; btnBack then copies
		// its state, so with no subscriber both stay hidden.
		btnBack.SetActive(btnGoOn.activeSelf);
	}

	public static void RefershValue()
	{
		if(_instance != null){
			// Shows owned cards minus bought cards, so 10 and 3 give "7". Does nothing when no
			// dialog is open.
			_instance.GetComponent<BonuCardsDialogCtrl>().tsValue.text = (RoleData.Own().cardCount - RoleData.Own().buyCardCount).ToString();
		}
	}

	private void OnClickGoOn() {
		if (onDoClickGoOnBtn != null) {
			onDoClickGoOnBtn ();
		}
	}

	public void OnClickClose()
	{
		if(!_hasFinishedAnim && StoryGuideDialogCtrl.GetExistInstance() == null)//引导的时候不受动画影响
		{
			return;
		}
		CloseDialog();
		HeadFrameBehaviour hfb = HeadFrameBehaviour.GetInstance();
		if(hfb != null){
			StoryGuideDialogCtrl.JudgeAndShowNextWithSide(GUIDE_ARROW_POS.STAR_RETURN, GuideMask.STEP_RETURN, hfb.goReturn, UIAnchor.Side.BottomRight);
			HomeScene.guideStep = GuideMask.STEP_RETURN;
		}else{
			StoryGuideDialogCtrl.JudgeAndInterruptGuide();
		}
	}
	
	private void CloseDialog()
	{
		Destroy(gameObject);
		if(_btnReturn != null)
		{
			_btnReturn.SetActive(true);
		}
		if(_onBonuCardsDialogClose != null)
		{
			_onBonuCardsDialogClose(true);
		}
	}
}
