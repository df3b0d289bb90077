/*
 * Shows the items won from a card draw. Show creates or reuses one static dialog from a prefab and
 * hides the head frame's return button. Init then calls ShowGridAwards, which lays out inactive
 * award objects in a centred grid, and starts the delayShowAwardsAni coroutine to reveal them. For
 * several awards, the coroutine flips each card from a card back and then calls clumpCard, which
 * gathers rarity-4 cards into a front row and stacks the other items to the sides. OnClickMask
 * tweens everything back to the positions clumpCard saved. Closing restores the background's
 * position, re-enables the return button and calls the close callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 抽卡 成功后 开出来的物品 界面
/// </summary>

public class BonuGoodsDialogCtrl : MonoBehaviour
{
	public delegate void OnDoClickGoOn();

	/// <summary>
	/// Lets outside code configure the continue and back buttons and the tip objects; InitGoOnBtn
	/// runs it and then makes btnBack follow btnGoOn's active state.
	/// </summary>
	public delegate void OnInitGoOn(GameObject btnGoOn, GameObject btnGoBack,GameObject TS,UILabel tsValue);

	/// <summary>
	/// Static hooks are shared by every dialog; InitGoOnBtn and OnClickGoOn call them only when
	/// they are set.
	/// </summary>
	public static OnInitGoOn onInitGoOnBtn;

	public static OnDoClickGoOn onDoClickGoOnBtn;

	public Transform awardsAnchor;
    public Transform oldawardsContent;
    public Transform oldawardsAnchor;
	
	public GameObject btnGoOn;
	public GameObject btnBack;

    public GameObject bgMask;

	public GameObject TS;
	public UILabel tsValue;

    public UILabel title;
    public UILabel returns;
    private GameObject _btnReturn;

    public AudioClip cardAidio;
    public AudioClip cardClump;
    public AudioClip soundFanPai;
    private AudioSource _audioSource;


    private GameObject _effectGo;

	/// <summary>
	/// One live dialog at a time; after it is destroyed, Unity's null comparison reports it as
	/// null, so the next Show loads a fresh prefab.
	/// </summary>
	private static BonuGoodsDialogCtrl _instance;
	
	/// <summary>
	/// Highest child depth of the prefab when it was created; used as the base depth for award
	/// objects and card backs.
	/// </summary>
	private static int _originDepth;
	
	private bool _hasFinishedAnim;
	
	private GameObject _backGroundGo;
	/// <summary>
	/// A y of 1 marks that no background position has been saved yet; Init saves and moves the
	/// background only while y is still 1.
	/// </summary>
	private Vector3 _bgGoOldLocalPos = new Vector3(0, 1, 0);

    public float waitForAni = 0.3f;
    /// <summary>
    /// Length of each half of a card flip; the flip loop waits this long per card.
    /// </summary>
    private float aniDuatrin = 0.15f;
    /// <summary>
    /// Size of one card cell, used for grid offsets and for centring rows.
    /// </summary>
    private Vector2 _border = new Vector2(192, 272);

    public float waitToSoundCard = 0.2f;
    public float waitSoundCardSingal = 0.05f;

    /// <summary>
    /// True while the clumped layout is showing; OnClickMask acts only when it is true and then
    /// clears it.
    /// </summary>
    private bool _hasNotOpen = true;
    
    void Awake()
    {
        title.text = Strings._(Strings.HasAGood2);
        returns.text = Strings._(Strings.Return);
        SceneManager.GetInstance().AddForwardDestroy(gameObject);
        // Every sound effect plays on this source; each use checks it for null.
        _audioSource = Common.PlayMuSicOnce();
    }
    
    void Update()
    {
    }
    
    /// <summary>
    /// Takes the companion AwardElseDialogCtrl instance down together with this dialog.
    /// </summary>
    void OnDestroy()
    {
        if (AwardElseDialogCtrl.inst != null)
        {
            AwardElseDialogCtrl.inst.DestroyThis();
        }
    }
	public static void Show(AwardData award, GameObject bgGo, OnBonuCardsDialogClose f=null)
	{
		// A null single award shows nothing; otherwise it is wrapped in a one-item list.
		if (award == null)
		{
			return;
		}
		
		List<AwardData> awards = new List<AwardData>();
		awards.Add(award);
		Show(awards, bgGo, f);
	}
	public static void Show(List<AwardData> awards, GameObject bgGo, OnBonuCardsDialogClose f=null)
	{
		if (awards.Count == 0)
		{
			return;
		}
		
		if (_instance == null)
		{
			GameObject go = Instantiate(Resources.Load("ScenePrefabs/shop/BonuShopGoodsDialog")) as GameObject;
			Common.AddGameObjectToContainer(go, ObjectManage.GetBaseObject("Panel"));
			
			_instance = go.GetComponent<BonuGoodsDialogCtrl>();
			_originDepth = Common.GetMaxDepthOfChilds(go);
		}
		
		// Hides the head frame's return button and keeps it so CloseDialog can show it again.
		HeadFrameBehaviour hf = HeadFrameBehaviour.GetInstance();
		if (hf != null)
		{
			GameObject btn = hf.goReturn;
			if (btn != null)
			{
				btn.SetActive(false);
                _instance._btnReturn = btn;
			}
		}
		
		_instance.Init(awards, bgGo, f);
	}
	
    List<Vector3> _cardsOldScale;
    List<Vector3> _cardsOldPos;

    private OnBonuCardsDialogClose _onBonuCardsDialogClose;
	
	void Init(List<AwardData> awards, GameObject bgGo, OnBonuCardsDialogClose f=null)
	{
		InitGoOnBtn();
        _onBonuCardsDialogClose = f;
	    _backGroundGo = bgGo;

		// Lifts the background out of view to y 1000. For example, a saved (0,-50,0) becomes
		// (0,1000,0) and is restored on close.
		if(_backGroundGo != null && _bgGoOldLocalPos.y == 1){
			_bgGoOldLocalPos = _backGroundGo.transform.localPosition;
			_backGroundGo.transform.localPosition = new Vector3(_bgGoOldLocalPos.x, 1000, _bgGoOldLocalPos.z);
		}
		
		float scale = 1;
		
		// count awards
		if (awards.Count <= 3)
		{
			scale = 1;
		}
		else
		{
			scale = 0.5f;
		}
		
		// Blocks OnClickClose until the reveal has finished.
		_hasFinishedAnim = false;

		// ShowGridAwards runs right away as the argument, so the grid exists, inactive, before the
		// coroutine's 0.7 s delay starts.
		StartCoroutine(delayShowAwardsAni(ShowGridAwards(awards, awardsAnchor, scale, _originDepth, 5, 210, 300)));
	}
	
    private List<GameObject> _orangeCards;
    private List<GameObject> _goodsExceptOrangecardds;
    Dictionary<int, GameObject> _rankCards;
	IEnumerator delayShowAwardsAni(List<GameObject> gos)
	{
		if (gos == null || gos.Count <= 0)
		{
			Debug.LogError("Err : 没有买到东西");
			yield break;
		}
		yield return new WaitForSeconds(0.7f);
		
		// A single award scales down from 3 to 1 and fades in, with no flip or clump; clearing
		// _hasNotOpen makes mask clicks do nothing.
		if (gos.Count == 1){
			GameObject go = gos[0];
            if (go == null)
            {
                _hasFinishedAnim = true;
                _hasNotOpen = false;
                yield break;
            }
            go.SetActive(true);

            Transform goTrans = go.transform;
			goTrans.localScale = Vector3.one * 3;	
			goTrans.localPosition = new Vector3(goTrans.localPosition.x, 20, 0);
			
			// Sets alpha to 0.25 at once, then raises it to 1 over 0.4 s.
			TweenAlpha.Begin(go, 0, 0.25f);
			TweenAlpha.Begin(go, 0.4f, 1);
			
			TweenScale tween = TweenScale.Begin(go, 0.2f, Vector3.one);
			tween.method = UITweener.Method.EaseOut;
			_hasFinishedAnim = true;

            _hasNotOpen = false;
            createOrangeEffect(go);
			yield break;
		}
		// Plays the flip sound once per card, waitSoundCardSingal seconds apart; Stop cuts the
		// previous play short.
		for (int i = 0; i < gos.Count; i++)
		{
			if (_audioSource != null)
			{
				_audioSource.Stop();
				_audioSource.PlayOneShot(soundFanPai);
			}
			yield return new WaitForSeconds(waitSoundCardSingal);
		}
		yield return new WaitForSeconds(0.05f);
		
		// Keeps the first half of the list and reverses the second half, so [A,B,C,D,E] becomes
		// [A,B,E,D,C] (beginIndex 2). This changes the list that ShowGridAwards returned.
		List<GameObject> lateHalf = new List<GameObject>();
		int beginIndex = gos.Count / 2;
		lateHalf.AddRange(gos.GetRange(beginIndex, gos.Count - beginIndex));
		lateHalf.Reverse();
		gos.RemoveRange(beginIndex, gos.Count - beginIndex);
		gos.AddRange(lateHalf);

		// Places a card back over each card's grid position before any card is shown.
		List<GameObject> cardBgs = new List<GameObject>();
		for (int i = 0; i < gos.Count; i++)
		{
			GameObject child = gos[i];
			
			if (child == null)
				continue;
			
			GameObject cardBg = InstCardBg(awardsAnchor, child.transform.localPosition, 1);
			cardBgs.Add(cardBg);
		}
		for (int i = 0; i < gos.Count; i++)
		{
			GameObject child = gos[i];
			
			if (child == null)
				continue;
			
			GameObject childBg = cardBgs[i];
            
            if (childBg == null)
                continue;

			if (_audioSource != null)
			{
				_audioSource.Stop();
				_audioSource.PlayOneShot(cardAidio);
			}

            // The back turns from 0 to 90 degrees and finishRotateCardBg destroys it. After the
            // wait, the card starts at 270 and turns to 359, so together the two turns look like
            // one flip.
            TweenRotation.Begin(childBg, aniDuatrin, Quaternion.Euler(new Vector3(0, 90, 0))).onFinished =  new UITweener.OnFinished(finishRotateCardBg);

            yield return new WaitForSeconds(aniDuatrin);

			if (child == null)
				continue;

			child.SetActive(true);

			child.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 0));
            TweenRotation.Begin(child, aniDuatrin, Quaternion.Euler(new Vector3(0, 359, 0)));
			// clumpCard starts as soon as the last card begins turning, without waiting for that
			// flip to end.
			if (i == gos.Count - 1)
			{
				clumpCard();
			}
		}
	}

    private void clumpCard()
    {
        // With no rarity-4 cards there is no clump layout, so the reveal simply ends here.
        if (_orangeCards == null || _orangeCards.Count < 1)
        {
            _hasFinishedAnim = true;
            Debug.Log("没有橙卡 不播放特效");
            return;
        }
        if (_audioSource != null)
        {
            _audioSource.Stop();
            _audioSource.PlayOneShot(cardClump);
        }
        createEffect("Art/EffectUI/upLevel/Prefab/gold_highlight", awardsAnchor, Vector3.zero, "3dEffect");
        
        _rankCards = new Dictionary<int, GameObject>();
        // Old positions and scales are saved with rarity-4 cards first, then the left group, then
        // the right group; OnClickMask reads them back by that index order.
        _cardsOldPos = new List<Vector3>();
        _cardsOldScale = new List<Vector3>();
        _hasNotOpen = true;
        float scale = 1;
        int cardInter = 330;
        if (_orangeCards.Count <= 3)
        {
            scale = 1.6f;
        }
        // Row width used to centre the rarity-4 cards. With 2 cards it is 192+330=522, giving x =
        // 96-261 = -165 and 96+330-261 = 165.
        float oldPosX = _border.x + (_orangeCards.Count - 1) * cardInter;

        // Counts down by one per card. For example, the first card gets key 10, z -10 and a depth
        // offset of 9*10=90, so earlier cards are drawn above later ones.
        int cardDepth = 10;
        for (int i = 0; i < _orangeCards.Count; i++)
        {
            GameObject go = _orangeCards[i];
            if (go == null)
            {
                return;
            }
            Transform goTrans = go.transform;
            _cardsOldScale.Add(goTrans.localScale);
            _cardsOldPos.Add(goTrans.localPosition);
            changeBoxColliderCenterZ(go, -9);
            Vector3 localPos = new Vector3(_border.x / 2 + cardInter * i, -60, -cardDepth);
            localPos += new Vector3(-oldPosX/2, 0, 0);
            _rankCards.Add(cardDepth--, go); 
            Common.AddDepthOfChilds(go, cardDepth * 10);
            TweenPosition tween = TweenPosition.Begin(go, 0.5f, localPos);
            // Each rarity-4 card gets its effect once it has reached its row position.
            tween.onFinished = new UITweener.OnFinished(finishRotateCard);
            tween.method = UITweener.Method.EaseIn;
            TweenScale.Begin(go, 0.5f, Vector3.one * scale);
        }

        int cardExceptOnarange = _goodsExceptOrangecardds.Count;
        // The first half, rounded up, goes left and the rest go right. With 5 items, 3 go left at
        // x -146, -216 and -286, rising 30 each, and 2 go right.
        int odd = (cardExceptOnarange + 1) / 2;
        int even = cardExceptOnarange - odd;
        int cardExceptOnarangeInter = 70;
        
        int twolayerLayerInter = 30;

        for (int i = 0; i < odd; i++)
        {
            GameObject go = _goodsExceptOrangecardds[i];
            if (go == null)
            {
                continue;
            }
            Transform goTrans = go.transform;
            _cardsOldScale.Add(goTrans.localScale);
            _cardsOldPos.Add(goTrans.localPosition);
            changeBoxColliderCenterZ(go, -8);

            Vector3 localPos = new Vector3(-(_border.x / 2 + cardExceptOnarangeInter * i + 50), 90, -cardDepth);
            localPos += new Vector3(0, +twolayerLayerInter*i,0);
            _rankCards.Add(cardDepth--, go);
            Common.AddDepthOfChilds(go, cardDepth * 10);
            TweenPosition.Begin(go, 0.5f, localPos);
        }
        for (int i = 0; i < even; i++)
        {
            GameObject go = _goodsExceptOrangecardds[i+odd];
            if (go == null)
            {
                continue;
            }
            _cardsOldScale.Add(go.transform.localScale);
            _cardsOldPos.Add(go.transform.localPosition);
            changeBoxColliderCenterZ(go, -8);
            Vector3 localPos = new Vector3(_border.x / 2 + cardExceptOnarangeInter * i + 50, 90, -cardDepth);
            localPos += new Vector3(0, twolayerLayerInter * i,0);
            _rankCards.Add(cardDepth--,go);
            Common.AddDepthOfChilds(go, cardDepth * 10);
            TweenPosition.Begin(go, 0.5f, localPos);
        }
        _hasFinishedAnim = true;
    }

    private void changeBoxColliderCenterZ(GameObject go,int changeZ)
    {
        // Sets the collider centre's z to the given absolute value and keeps x and y.
        BoxCollider bc =  go.GetComponent<BoxCollider>();
        if (bc != null)
        {
            Vector3 oldBc = bc.center; 
            bc.center = new Vector3(oldBc.x,oldBc.y, changeZ);
        }
    }

    void finishRotateCardBg(UITweener tween)
    {
        // Removes a card back once its half turn ends.
        if (tween != null && tween.gameObject != null)
        {
            Destroy(tween.gameObject);
        }
    }
    void finishRotateCard(UITweener tween)
    {
        if (tween != null && tween.gameObject != null)
        {
            createOrangeEffect(tween.gameObject);
        }
    }
    
    void createOrangeEffect(GameObject go)
    {
        // Adds the gold effect and OrangeCardEffectCtrl only when the card's cm has rarity 4; the
        // effect is drawn at the card's highest child depth.
        LoadCardBase lcb = go.GetComponent<LoadCardBase>();
        if (lcb != null)
        {
            if (lcb.cm != null && lcb.cm.rarity == 4)
            {
                Transform goTr = go.transform;
                Vector3 oldScale =goTr.localPosition;
                GameObject effect = createEffect("Art/EffectUI/upLevel/Prefab/gold_card_ef01", goTr, Vector3.zero, "3dEffect");
                OrangeCardEffectCtrl.Show(goTr,Vector3.zero, Common.GetMaxDepthOfChilds(go));
            }
        }
    }

    GameObject InstCardBg(Transform parentA, Vector3 localPos, float scale)
    {
        // Loads a card back prefab and raises its children's depth by _originDepth before
        // parenting and placing it.
        GameObject bg =Instantiate(Resources.Load("ScenePrefabs/cardEdit/card_back")) as GameObject;
        Transform trans = bg.transform;
        Common.AddDepthOfChilds(bg, _originDepth);
        trans.parent = parentA;
        trans.localPosition = localPos;
        trans.localScale = Vector3.one * scale;
        return bg;
    }

    private IEnumerator delayShowAwards(List<GameObject> gos)
		{
			// Another way to reveal the cards: each one fades in from the anchor's centre to its
			// grid position, 0.1 s apart, with the same half reversal.
			if (gos == null || gos.Count <= 0)
			{
				Debug.LogError("Err : 没有买到东西");
				yield break;
			}
			yield return new WaitForSeconds(0.7f);
			
			if (gos.Count == 1){
				GameObject go = gos[0];
				
				go.SetActive(true);
				go.transform.localScale = Vector3.one * 3;
				
				TweenAlpha.Begin(go, 0, 0.25f);
				TweenAlpha.Begin(go, 0.4f, 1);
				
				TweenScale tween = TweenScale.Begin(go, 0.2f, Vector3.one);
				tween.method = UITweener.Method.EaseOut;
				_hasFinishedAnim = true;
				yield break;
			}
			
			List<GameObject> lateHalf = new List<GameObject>();
			int beginIndex = gos.Count / 2;
			lateHalf.AddRange(gos.GetRange(beginIndex, gos.Count - beginIndex));
			lateHalf.Reverse();
			gos.RemoveRange(beginIndex, gos.Count - beginIndex);
			gos.AddRange(lateHalf);

			List<Vector3> desPos = new List<Vector3>();
			
			// Saves each grid position, then moves the object to the centre at alpha 0 so it can
			// tween back out.
			for (int i = 0; i < gos.Count; i++)
			{
				Transform child = gos[i].transform;
				
				desPos.Add(child.localPosition);
				
				child.localPosition = Vector3.zero;
				TweenAlpha.Begin(gos[i], 0, 0);
			}
			
			for (int i = 0; i < gos.Count; i++)
			{
				GameObject child = gos[i];
				
				if (child == null)
					continue;
				
				child.SetActive(true);
				TweenAlpha.Begin(child, 0.25f, 1);
				TweenPosition tween = TweenPosition.Begin(child, 0.5f, desPos[i]);
				tween.method = UITweener.Method.EaseOut;
				yield return new WaitForSeconds(0.1f);
			}
			
			_hasFinishedAnim = true;
		}
    
    
    List<GameObject> ShowGridAwards(List<AwardData> awards, 
	                                Transform anchor, 
	                                float scale, 
	                                int depth, 
	                                int xCount, 
	                                int interX, 
	                                int interY)
	{   // 中心对齐
		// Creates one inactive object per award in row-major order. Cards come from
		// LoadCard.ShowCard and are sorted by rarity 4 or other; non-card awards come from
		// DebrisShopBgCtrl and count as other.
		List<GameObject> out_objs = new List<GameObject>();
        _orangeCards = new List<GameObject>();
        _goodsExceptOrangecardds = new List<GameObject>();
        int count = awards.Count;
		
		if (count == 0)
			return out_objs;
		
		// Removes the previous grid before adding new objects.
		Common.ClearAllOldContents(anchor);
		
		createEffect("Art/EffectUI/ef_ui_044/card_bonu_effect", anchor, Vector3.zero, "3DUI");
		
		// The second effect plays only when more than one award is shown.
		if (count > 1)
			createEffect("Art/languageEffects/ef_ui_chouka", anchor, Vector3.zero, "3dEffect");
		
		// Rows needed; for example, 7 awards in 5 columns give 2 rows.
		int yCount = Mathf.CeilToInt(count / (float)xCount);
		
		for (int y = 0; y < yCount; y++)
		{
			for (int x = 0; x < xCount; x++)
			{
				// Cell centre relative to the grid's top-left corner: x = 96 + interX*x, y = -(136
				// + interY*y).
				Vector3 localPos = new Vector3(_border.x / 2 + interX * x, 0, 0) 
					- new Vector3(0, _border.y / 2 + interY * y, 0);
				
				int i = xCount * y + x;
				if (i < count)
				{
					AwardData award = awards[i];
					GameObject go = null;
					if (award.card!=null)
					{
						go = LoadCard.ShowCard(null,award.card, (anchor.gameObject as GameObject), localPos, 1f, depth,true,true,false,null,false,"3DUI",false);
                        if (award.card.rarity == 4)
                        {
                            _orangeCards.Add(go);
                        }
                        else
                        {
                            _goodsExceptOrangecardds.Add(go);
                        }
					}
					else
					{
						go = DebrisShopBgCtrl.Show(award, anchor, 1, depth, localPos, "3DUI");
                        _goodsExceptOrangecardds.Add(go);
                    }
					go.SetActive(false);
					out_objs.Add(go);
				}
			}
		}
		
		// Centres the grid on the anchor. With 7 awards, width = 192+4*210 = 1032 and height =
		// 272+300 = 572, so every object shifts by (-516, 286); the first cell moves from
		// (96,-136) to (-420,150).
		int finalXCount = count < xCount ? count : xCount;
		int finalYCount = yCount;
		
		float width = _border.x + (finalXCount - 1) * interX;
		float height = _border.y + (finalYCount - 1) * interY;
		
		for (int i = 0; i < out_objs.Count; i++)
		{
			Transform child = out_objs[i].transform;
			child.localPosition += new Vector3(-width/2, height/2, 0);
		}

        Vector3 scaleS = anchor.localScale;
		// Scales the whole grid through its anchor and keeps the anchor's z scale.
		anchor.localScale = new Vector3(scale, scale, scaleS.z);
		
		return out_objs;
	}

    // 创建特效
    GameObject createEffect(string effectPath, Transform anchorT, Vector3 localPos, string layer = "Effect", float scale = 1)
    {
        // Loads the prefab at the resource path, changes its layer only when it is not "Effect",
        // then parents, scales and places it under the anchor.
        GameObject go = Instantiate(Resources.Load(effectPath)) as GameObject;
        Transform trans = go.transform;
        if (layer != "Effect")
            Common.ChangeLayerTo(trans, layer);
        trans.parent = anchorT;
        trans.localScale = Vector3.one * scale;
        trans.localPosition = localPos;
        return go;
    }

	void InitGoOnBtn()
	{
		// Both buttons start hidden; only the hook can turn btnGoOn on, and btnBack then copies
		// its state.
		btnGoOn.SetActive(false);
		btnBack.SetActive(false);
		
		if (onInitGoOnBtn != null)
		{
			onInitGoOnBtn(btnGoOn, btnBack, TS, tsValue);
		}
		btnBack.SetActive(btnGoOn.activeSelf);
	}
	
	public static void RefershValue()
	{
		if (_instance != null)
		{
			// Fills the tip from CardShopTip, replacing "#" with cardCount minus buyCardCount; for
			// example, 10 and 3 give "7".
			_instance.GetComponent<BonuGoodsDialogCtrl>().tsValue.text = Strings._(Strings.CardShopTip).Replace("#", (RoleData.Own().cardCount - RoleData.Own().buyCardCount).ToString());
		}
	}
	
	void OnClickGoOn()
	{
		if (onDoClickGoOnBtn != null)
		{
			onDoClickGoOnBtn();
		}
		
	}
	
	public void OnClickClose()
	{
		// Ignores the click while the reveal is running, unless a story guide dialog exists.
		if (!_hasFinishedAnim 
		    && StoryGuideDialogCtrl.GetExistInstance() == null)
			return;
		
		CloseDialog();
		HeadFrameBehaviour hf = HeadFrameBehaviour.GetInstance();
		if (hf != null)
		{		
			// When a head frame is present, shows guide step 2 at its return button and sets
			// HomeScene.guideStep to 2; otherwise the guide is interrupted.
			StoryGuideDialogCtrl.JudgeAndShowNextWithSide(2, 
			                                        2, 
			                                        hf.goReturn, 
			                                        UIAnchor.Side.BottomRight);
            HomeScene.guideStep = 2;
        }
		else
		{
			StoryGuideDialogCtrl.JudgeAndInterruptGuide();
		}
	}
	
	void CloseDialog()
	{
		if (_backGroundGo != null)
		{
			_backGroundGo.transform.localPosition = _bgGoOldLocalPos;
		}
		// Destroy takes effect at the end of the frame, so the button restore and the callback
		// below still run.
		Destroy(gameObject);
		if (_btnReturn != null)
		{
			_btnReturn.SetActive(true);
		}
		
		if (_onBonuCardsDialogClose != null)
		{
			// Tells the caller the dialog closed, passing true.
			_onBonuCardsDialogClose(true);
		}
	}

    void OnClickMask()
    {
        // Acts only when rarity-4 cards exist, the reveal has finished and the clumped layout is
        // showing.
        if (_orangeCards == null || _orangeCards.Count < 1|| !_hasFinishedAnim || !_hasNotOpen)
        {
            Debug.Log("还没获得卡或者 已经是展开状态或者 动画还没播放完毕");
            return;
        }
        if (_audioSource != null)
        {
            _audioSource.Stop();
            _audioSource.PlayOneShot(cardClump);
        }
        for (int i = 0; i < _orangeCards.Count; i++)
        {
            GameObject go = _orangeCards[i];
            if (go == null)
            {
                return;
            }
            TweenPosition.Begin(go, 0.5f, _cardsOldPos[i]);
            TweenScale.Begin(go, 0.5f, _cardsOldScale[i]);
        }
        for (int i = 0; i < _goodsExceptOrangecardds.Count;i++ )
        {
            GameObject go = _goodsExceptOrangecardds[i];
            if (go == null)
            {
                return;
            }

            // Other items' saved values follow the rarity-4 entries, so their index is offset by
            // _orangeCards.Count.
            TweenPosition.Begin(go, 0.5f, _cardsOldPos[i+_orangeCards.Count]);
            TweenScale.Begin(go, 0.5f, _cardsOldScale[i + _orangeCards.Count]);
        }
        _hasNotOpen = false;
    }

}
