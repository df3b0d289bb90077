/*
 * Drives one battle skill button for a card: cooldown text and bar, a ready highlight, status
 * icons, the skill description on hover or press, and click and double-click handling. Awake
 * caches shared UI objects found by mark name. InitSkillIcon must then bind a card before the
 * first Update, which reads _cardModel with no null check. SetupView adds this icon's readyFrame
 * to the static readyFrames list and OnDisable removes it, so playClickEffect can hide the other
 * icons' frames. _canClick is static, so enabling or disabling clicks from any icon affects all of
 * them. While the icon is pressed, gesture handling is stopped and the description is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BattleLogic;

public class BattleSkillIconBehaviour : MonoBehaviour
{
	/// <summary>
	/// for this bug:
	/// "当技能冷却结束时，暂停，此时技能图标高亮出现缩放效果，直到取消暂停才能恢复正常。"
	/// 更改设计逻辑，当技能冷却CD，结束时，会同时激活图标的闪动特效和冷却结束的高亮效果。保证整个过程没有中断，没有被强制暂停。 还有就是当技能被使用以后，所有的图标的高亮状态将被取消。这个目前看在原来的逻辑上可能会有问题（可能取消高亮的时候，其他图标还没激活高亮），需要修改下逻辑。
	/// </summary>
	static List<GameObject> readyFrames = new List<GameObject>();
    /// <summary>
    /// One click gate shared by every icon; EnableAll and ToggleSkillEnable write it.
    /// </summary>
    private static bool _canClick = true;
    /// <summary>
    /// Seconds of real time a press must last before Update counts it as a long press.
    /// </summary>
    private const float _kLongClickDuration = 1.5f;
    /// <summary>
    /// Set on press and cleared on release, for other code to read.
    /// </summary>
    public static bool IsMouseHaveDown = false;

    BattleFieldUIController _uiCtrl;
    GameObject _card;
    public GameObject TipsBagAnchor;
	public GameObject SkillBackGround;
	public GameObject SkillForeGround;

	public GameObject deadIcon;

	public GameObject muteIcon;

	public GameObject readyFrame;

	public GameObject flashEffect;

    public UITexture uitxtSkillIcon;
	
	public UILabel CDTimer;

	public GameObject DisableFlag;
	public GameObject PauseFlag;
	
	SkillModel _skillModel;
	SkillController _skillCtrl;

	GameObject _cdBar;
    UILabel _skillDesc;
    SkillDescBgCtrl _skillBgCtrl;

    public GameObject PassiveSkillIcons;
    PassiveSkillIconsBehaviour _passsiveSkillIconsCtrl;
    
    public GameObject HeroIcon;
    HeroIconController _heroIconCtrl;

    BattleFieldView _fieldView;

    public int Shortcut;

    public UILabel heroName;

    BattleCardModel _cardModel;
    /// <summary>
    /// The previous cooldown percent, used by SetSkillCD to notice when the cooldown starts or
    /// ends.
    /// </summary>
    float _lastCD;

    bool _startPress = false;
    /// <summary>
    /// Real time of the last recorded press; -1 means none yet.
    /// </summary>
    float _lastPress = -1;

    public void OnStartBattle()
    {
        TipsBagAnchor.SetActive(false);
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }

	void Awake()
	{
		GameObject battlefield = ObjectManage.GetMarkObject("BattleField");
        _uiCtrl = battlefield.GetComponentInChildren<BattleFieldUIController>();
        _cdBar = transform.FindChild("SkillCDProgressBar").gameObject;
        // Clears the timer text and empties the bar. Because _lastCD is 0, no ready transition
        // fires, but all icons are made clickable unless the battle is paused.
        SetSkillCD(0, 0);

        _heroIconCtrl = HeroIcon.GetComponent<HeroIconController>();
        _passsiveSkillIconsCtrl = PassiveSkillIcons.GetComponent<PassiveSkillIconsBehaviour>();

        _skillDesc = ObjectManage.GetMarkObject("SkillDescribe").GetComponent<UILabel>();
        _skillBgCtrl = _skillDesc.transform.parent.GetComponent<SkillDescBgCtrl>();
        SetSkillDesc(string.Empty);

        _fieldView = ObjectManage.GetMarkObject("BattleField").GetComponent<BattleFieldView>();

        heroName.gameObject.SetActive(false);
	}


    void SetSkillDesc(string desc)
    {
        _skillDesc.text = desc;
        // The description background is shown only for non-empty text.
        _skillBgCtrl.SetBGActive(!string.IsNullOrEmpty(desc));
    }

	void OnDisable()
	{

		// Taking the frame out of the shared list stops playClickEffect from touching the frames
		// of disabled icons.
		readyFrames.Remove(readyFrame);
	}

	// Use this for initializationicon
	void Start()
	{

    }

	void SetupView()
	{
        readyFrames.Add(readyFrame);
		readyFrame.SetActive(false);
		flashEffect.SetActive(false);
        deadIcon.SetActive(false);
        if (_skillModel == null)
        {
            Debug.LogError("skill model == null!");
        }

		// The pause marker shows while the skill is switched off.
		PauseFlag.SetActive(!_skillModel.IsEnabled);

		CDTimer.text = string.Empty;

        // The icon image is loaded from "SkillIcons/<sIcon>.jpg".
        TextureLoader.BeginLoad(uitxtSkillIcon.gameObject, string.Format("SkillIcons/{0}.jpg", _skillModel.skillBase.sIcon),
            null, false);

		BattleCardModel cm = _card.GetComponent<BattleCardModel>();

        initHeroIcon(cm);

        initPassiveSkills(_card);

        Transform parent = transform.parent;
        // Shortcut becomes the number of children under the parent at setup time; for example, 3
        // if this icon is the third child.
        Shortcut = parent.childCount;
	}

    void initHeroIcon(BattleCardModel cm)
    {
        _heroIconCtrl.InitHeroIcon(cm);
    }

    void initPassiveSkills(GameObject card)
    {
        _passsiveSkillIconsCtrl.InitPassiveSkillsIcon(card);
    }

    void Update()
    {
        // The mute icon shows while the card is muted, feared or dizzy, but never once it is dead.
        if (_cardModel.IsMute || _cardModel.IsInFear || _cardModel.IsDizzness)
        {
            if (_cardModel.PhysicalCondition != HealthState.Dead)
            {
                muteIcon.SetActive(true);
            }
            else
            {
                muteIcon.SetActive(false);
            }
        }
        else
        {
            muteIcon.SetActive(false);
        }

        //处理长按
        if (_startPress && Time.realtimeSinceStartup - _lastPress >= _kLongClickDuration)
        {
            DoLongPress();
            _startPress = false;
        }
    }

	public void InitSkillIcon(GameObject card)
	{
        // Resetting the cooldown and press tracking keeps state from an earlier card from carrying
        // over.
        _lastCD = 0;
        _startPress = false;
        _lastPress = -1;

        EnableSkillIcon(true);
        bool fighting = BattleFieldController.inst.IsFighting;
        // The tips anchor is visible only before fighting starts.
        TipsBagAnchor.SetActive(!fighting);

        _skillModel = card.GetComponent<SkillModel>();
        _skillCtrl = card.GetComponent<SkillController>();
        if (_skillCtrl)
        {
            // Gives the controller a reference back to this icon.
            _skillCtrl.SkillBtnCtrl = this;
        }

        _card = card;
        _cardModel = card.GetComponent<BattleCardModel>();

		SetupView();
	}
	
	public void SetSkillCD(float SkillCDPercent, float timer)
	{
        // While paused nothing changes, including _lastCD, so a cooldown that ends during the
        // pause is noticed at the first call after it.
        if (BattleFieldUIController.isPause)
        {
            return;
        }

		// Timer formatting: 5.3 shows "5", 1.26 shows "1.3", and 0 or less shows nothing.
		if (timer > 2)
        {
            CDTimer.text = timer.ToString("0");
        }
        else if (timer > 0)
        {
            CDTimer.text = timer.ToString("0.0");
        }
        else
        {
            CDTimer.text = string.Empty;
        }
		
        _cdBar.GetComponent<UISlider>().sliderValue = SkillCDPercent;

        
        // The ready frame appears only when the percent drops from above 0 to 0 or below (for
        // example 0.1 then 0), at half alpha with its animation playing. It hides again when a new
        // cooldown starts.
        if (SkillCDPercent <= 0 && _lastCD > 0)
        {
            changeReadyFrameState(false);
            readyFrame.SetActive(true);
        }
        else if(SkillCDPercent > 0 && _lastCD <= 0)
        {
            readyFrame.SetActive(false);
        }

        // Every cooldown update re-enables clicks on all icons, because _canClick is shared.
        EnableAll(true);

        _lastCD = SkillCDPercent;
	}
	
	public void EnableSkillIcon(bool isEnable)
	{
        SkillBackGround.SetActive(!isEnable);
        SkillForeGround.SetActive(isEnable);
    }

    void OnClick()
    {
        if (!_canClick)
        {
            return;
        }
        _skillCtrl.OnClickSkillIcon();
    }

    private void changeReadyFrameState(bool isChangeToFlag)
    {
        float alpha = 1.0f;
        if (!isChangeToFlag)
        {
            alpha = 0.5f;
            // The animation state is looked up by clip name; speed 1 plays the pulse and speed 0
            // freezes it.
            readyFrame.animation[readyFrame.animation.clip.name].speed = 1.0f;
        }
        else
        {
            alpha = 0.3f;
            readyFrame.animation[readyFrame.animation.clip.name].speed = 0.0f;
        }

        // Passing true includes inactive children, so hidden parts of the frame get the new alpha
        // too.
        MeshRenderer[] renders = readyFrame.GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0; i < renders.Length; i++)
        {
            Color origin = renders[i].material.GetColor("_TintColor");
            renders[i].material.SetColor("_TintColor", new Color(origin.r, origin.g, origin.b, alpha));
        }
        
    }

    public void playClickEffect()
    {
        // changeReadyFrameState always acts on this icon's own frame, dimming it to 0.3 and
        // freezing it whatever the index. Meanwhile the loop hides every other registered frame,
        // and if the list is empty nothing is dimmed.
        for (int i = 0; i < readyFrames.Count; i++)
        {
            changeReadyFrameState(true);
            if (readyFrames[i] != null && readyFrames[i] != readyFrame)
            {
                readyFrames[i].SetActive(false);
            }
        }

        
        flashEffect.SetActive(true);
        flashEffect.animation.Play();
    }

    public void EnableAll(bool enabled)
    {
        _canClick = enabled;
    }

    public void SetHeroIconHp(float hpPercent)
    {
        _heroIconCtrl.SetHeroHP(hpPercent);
        // A dead hero shows only the dead icon; the mute, disable and pause markers are cleared.
        if (hpPercent <= 0)
        {
            deadIcon.SetActive(true);
            muteIcon.SetActive(false);
            DisableFlag.SetActive(false);
            PauseFlag.SetActive(false);
        }
        else
        {
            deadIcon.SetActive(false);
            // The disable marker shows while automatic use of the skill is off.
            DisableFlag.SetActive(!_skillModel.IsAutoEnabled);
        }
    }

    void OnHover(bool isOver)
    {
        if (isOver)
        {
            string cd = Strings.@_(Strings.SkillCd, true);
            // A negative MaxCoolDownTime selects the other title text, and its absolute value is
            // shown. Each "#" in the text becomes the number wrapped in colour markup, so -8 gives
            // "[76bae1]8[-]".
            if (_skillModel.skillBase.MaxCoolDownTime < 0)
            {
                cd = Strings.@_(Strings.SkillCdTitle2, true);
            }
            string desc = _skillModel.skillBase.Name + " " + cd.Replace("#", "[76bae1]" + Mathf.Abs(_skillModel.skillBase.MaxCoolDownTime).ToString() + "[-]");
            desc += "\n" + SkillSystem.CompoundSkillDescription(_cardModel.Name, _cardModel.HealthPoint, _cardModel.Strength, _cardModel.Intelligence, _skillModel.skillInfo);
            SetSkillDesc(desc);
        }
        else
        {
            SetSkillDesc(string.Empty);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            CallMouseDown();
        }
        else
        {
            CallMouseUp();
        }
    }

    void DoLongPress()
    {
    }

    void DoDoubleClick()
    {
        // Double-click works only in auto-skill mode: during a fight it pauses or resumes the
        // skill, and before one it switches auto use on or off.
        if (_uiCtrl.IsAutoSkill)
        {
            if (BattleFieldController.inst.IsFighting)
            {
                ToggleSkillEnable();
            }
            else
            {
                ToggleAutoSkillEnable();
            }
        }
    }

    void ToggleSkillEnable()
    {
        // Only skills with auto use on can be paused, and pausing one also blocks clicks on every
        // icon through the shared _canClick.
        if (!_skillModel.IsAutoEnabled)
            return;
        _skillModel.IsEnabled = !_skillModel.IsEnabled;
        PauseFlag.SetActive(!_skillModel.IsEnabled);
        _canClick = _skillModel.IsEnabled;
    }

    void ToggleAutoSkillEnable()
    {
        _skillModel.IsAutoEnabled = !_skillModel.IsAutoEnabled;
        DisableFlag.SetActive(!_skillModel.IsAutoEnabled);
    }

    void CallMouseDown()
    {
        IsMouseHaveDown = true;
        _startPress = true;
        // A press within 0.5 s of the last recorded press counts as a double click and does not
        // update _lastPress. With presses at 10.0 and 10.3 the second is a double click, and one
        // at 10.6 is recorded as a new press. Update then measures a long press from _lastPress,
        // not from this press.
        if (Time.realtimeSinceStartup - _lastPress <= 0.5f)
        {
            DoDoubleClick();
        }
        else
        {
            _lastPress = Time.realtimeSinceStartup;
        }
        // Gesture handling stays stopped until CallMouseUp restarts it.
        BattleFieldGestureBehaviour.StopService();

        // The press description gives the skill name, the maximum cooldown in seconds and the
        // skill text built from the card's stats.
        string desc = _skillModel.skillBase.Name + "     " + Strings.@_(Strings.SkillIconCD, true)
                      + _skillModel.skillBase.MaxCoolDownTime + Strings.@_(Strings.SecondsTip, true);
        desc += SkillSystem.CompoundSkillDescription(_cardModel.Name, _cardModel.HealthPoint, _cardModel.Strength, _cardModel.Intelligence, _skillModel.skillInfo);
        SetSkillDesc(desc);
    }

    void CallMouseUp()
    {
        IsMouseHaveDown = false;
        _startPress = false;
        BattleFieldGestureBehaviour.StartService();
        SetSkillDesc(string.Empty);
    }
}
