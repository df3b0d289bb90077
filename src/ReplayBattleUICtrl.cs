/*
 * Drives the battle replay screen. Show instantiates the UI prefab, and init stores the battle
 * controllers and both card lists. initUI hides the normal battle UI and stacks one
 * ReplayBattleCardSlotCtrl per non-null, non-NPC card in a column for each side, keyed by pcId.
 * SetHp then updates a slot's bar and dead look, while the speed, pause and stop buttons set
 * Time.timeScale, with _timeScale holding the chosen speed across pauses.
 */
using System.Collections.Generic;

using BattleLogic;

using UnityEngine;

public class ReplayBattleUICtrl : MonoBehaviour
{
	public Transform enemyCardsAnchor;
	public Transform ownCardsAnchor;
	
	public Transform selfCardAnchorBgBottom;
	public Transform enemyCardAnchorBgBottom;
	public Transform selfCardAnchorBgCenter;
	public Transform enemyCardAnchorBgCenter;
	
	private BattleFieldUIController _battleFieldUiCtrl;
	private BattleFieldController _battleFieldCtrl;
	private List<CardModel> _blueCards;
	private List<CardModel> _redCards;
	
	private Dictionary<int, ReplayBattleCardSlotCtrl> _blueCmAndSlotDic;
	private Dictionary<int, ReplayBattleCardSlotCtrl> _redCmAndSlotDic;
	
	/// <summary>
	/// Maps pcId to slot for both sides together and is read by SetHp; a pcId used on both sides
	/// keeps the red side's slot.
	/// </summary>
	private Dictionary<int, ReplayBattleCardSlotCtrl> _cardIcons;
	
	//速度按钮
	public UISprite speedSprite;	//SpriteText速度控制的Sprite
	private bool _isNomalSpeed = true;	//当前正常速度
	
	//暂停按钮
	public UISprite pauseSprite;	//暂停控制的Sprite
	/// <summary>
	/// Starts true with the play sprite shown, meaning the replay has not begun yet.
	/// </summary>
	private bool _isPause = true;	//当前是暂停
	private float _originalScale;
	private float _timeScale = 1f;
	
	public static ReplayBattleUICtrl Show(
		Transform anchor,
		BattleFieldUIController bfUICtrl,
		BattleFieldController bfCtrl,
		List<CardModel> blueCards, List<CardModel> redCards
	)
	{
		GameObject go = Instantiate(Resources.Load("BattlePrefabs/ReplayBattleUI")) as GameObject;
		Transform tf = go.transform;
		tf.parent = anchor ;
		tf.localPosition = Vector3.zero;
		tf.localScale = Vector3.one ;
		
		ReplayBattleUICtrl ctrler = go.GetComponent<ReplayBattleUICtrl>();
		ctrler.init(bfUICtrl, bfCtrl, blueCards, redCards);
		return ctrler;
	}
	
	private void init(BattleFieldUIController bfUICtrl,
		BattleFieldController bfCtrl,
		List<CardModel> blueCards, List<CardModel> redCards
	)
	{
		this._battleFieldUiCtrl = bfUICtrl;
		this._battleFieldCtrl = bfCtrl;
		this._blueCards = blueCards;
		this._redCards = redCards;
		initUI();
	}
	
	private void initUI()
	{
		//隐藏副本的UI
		_battleFieldUiCtrl.BottomUI.SetActive(false);
		_battleFieldUiCtrl.btnRetreat.SetActive(false);
		_battleFieldUiCtrl.ShowTopUI(true,false);
		
		_blueCmAndSlotDic = new Dictionary<int, ReplayBattleCardSlotCtrl>();
		_redCmAndSlotDic = new Dictionary<int, ReplayBattleCardSlotCtrl>();
		_cardIcons = new Dictionary<int, ReplayBattleCardSlotCtrl>();

        if (_blueCards != null)
        {
            int slotHeight = 100;
            int bgHeight = 113;
            Vector3 modelRotation = Vector3.zero;

            int usedCardNum = 0;
            for (int i = 0; i < _blueCards.Count; i++)
            {
                CardModel cardModel = _blueCards[i];
                // Skipped cards use no row, because usedCardNum counts only placed cards.
                if (cardModel == null || cardModel.is_npc)
                {
                    continue;
                }
                Vector3 localPos = new Vector3(0, -slotHeight * usedCardNum, 0);
                ++usedCardNum;
                // Blue cards go under the enemy anchor, and red cards go under the own anchor.
                ReplayBattleCardSlotCtrl slotCtrl = ReplayBattleCardSlotCtrl.Show(enemyCardsAnchor, localPos, modelRotation, cardModel);
                _blueCmAndSlotDic[cardModel.pcId] = slotCtrl;
                _cardIcons[cardModel.pcId] = slotCtrl;
            }
            // With 3 placed cards the rows sit at y 0, -100 and -200, so the bottom piece moves to
            // -200 and the center piece stretches to 339; with none it lands at 100 with height 0.
            Vector3 localP1 = enemyCardAnchorBgBottom.localPosition;
            enemyCardAnchorBgBottom.localPosition = new Vector3(localP1.x, -slotHeight * (usedCardNum - 1), localP1.z);

            Vector3 localS1 = enemyCardAnchorBgCenter.localScale;
            enemyCardAnchorBgCenter.localScale = new Vector3(localS1.x, bgHeight * usedCardNum, localS1.z);
        }


        if (_redCards != null)
        {
            int slotHeight = 100;
            int bgHeight = 113;
            Vector3 modelRotation = Vector3.zero;

            int usedCardNum = 0;
            for (int i = 0; i < _redCards.Count; i++)
            {
                CardModel cardModel = _redCards[i];
                if (cardModel == null || cardModel.is_npc)
                {
                    continue;
                }
                Vector3 localPos = new Vector3(0, -slotHeight * usedCardNum, 0);
                ++usedCardNum;
                ReplayBattleCardSlotCtrl slotCtrl = ReplayBattleCardSlotCtrl.Show(ownCardsAnchor, localPos, modelRotation, cardModel);
                _redCmAndSlotDic[cardModel.pcId] = slotCtrl;
                _cardIcons[cardModel.pcId] = slotCtrl;
            }
            Vector3 localP = selfCardAnchorBgBottom.localPosition;
            selfCardAnchorBgBottom.localPosition = new Vector3(localP.x, -slotHeight * (usedCardNum - 1), localP.z);

            Vector3 ls = selfCardAnchorBgCenter.localScale;
            selfCardAnchorBgCenter.localScale = new Vector3(ls.x, bgHeight * usedCardNum, ls.z);
        }

        pauseSprite.spriteName = "video_button_play";
    }

	public void SetHp(int pcid, float hpRatio)
	{
		// pcid must have a slot, or the lookup throws KeyNotFoundException.
		ReplayBattleCardSlotCtrl ctrler = _cardIcons[pcid];
		ctrler.bloodSlider.sliderValue = hpRatio;
		// Zero or less counts as dead: it shows the marker and tints the face half grey, and any
		// higher value clears both.
		if(hpRatio <= 0)
		{
			ctrler.deadSymbol.SetActive(true);
			ctrler.simpleCardCtrl.SetFaceColor(new Color(0.5f,0.5f,0.5f));
		}
		else
		{
			ctrler.deadSymbol.SetActive(false);
			ctrler.simpleCardCtrl.SetFaceColor(new Color(1,1,1));
		}
	}

    //速度回放的按钮
    void OnClickSpeed()
    {
		Debug.LogError("点击切换速度");
		
		if(_isNomalSpeed)
		{
			speedSprite.spriteName = "video_button_X2";
			// Writes the live scale unless the replay is paused with time stopped, so choosing a
			// speed while paused does not resume it; the choice waits in _timeScale.
			if(!_isPause || Time.timeScale != 0f)
				Time.timeScale = 2;
			_timeScale = 2;
		}
		else
		{
			speedSprite.spriteName = "video_button_X1";
			if(!_isPause || Time.timeScale != 0f)
				Time.timeScale = 1;
			_timeScale = 1;
		}
		
		_isNomalSpeed = !_isNomalSpeed;
    }

	void OnClickPause()
    {
	    Debug.LogError("点击暂停");
		
		//更改按钮图片
		if(_isPause)
		{
			// The icon is chosen before the flag flips: leaving pause shows the suspend icon, and
			// entering pause shows the play icon.
			pauseSprite.spriteName = "video_button_suspend";
		}
		else
		{
			pauseSprite.spriteName = "video_button_play";
		}
		
		//播放暂停控制
		_isPause = !_isPause;
		if(_isPause)
		{
			_originalScale = Time.timeScale;
			Time.timeScale = 0f;
		}
		else if (_battleFieldCtrl.IsFighting)
		{
			// Resuming restores the chosen speed, not the scale saved at pause; if the battle is
			// not fighting yet, as before the replay has begun, it is started instead.
			Time.timeScale = _timeScale ;
		}
		else
		{
			_battleFieldCtrl.StartBattle();
		}	
    }
	
	void OnClickStop()
    {
		Debug.LogError("点击停止");
		
		// Restores the chosen speed first, so a pause does not leave time stopped when the battle
		// is completed with the recorded result.
		Time.timeScale = _timeScale ;
		_battleFieldCtrl.OnBattleCompleted(EnterBattleHelper.ReplayBattleRecords.RelayResult, true, 0);
    }

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
