/*
 * Runs the formation countdown before a battle. Awake builds the digit display under
 * GoTimerParent, StartCountTimer arms it, and Update counts down by frame time, redrawing only
 * when the whole second changes. Reaching zero or pressing the finish button leads to
 * OnCountDownFinished, which snaps each army in AliveArmies back to its formation slot, disables
 * its formation collider and starts the battle. The pause and guide flags freeze the countdown
 * without resetting it.
 */
using System.Collections.Generic;

using UnityEngine;

using BattleLogic;

/// <summary>
/// 布阵UI控制器.
/// </summary>
public class FormationUICtrl : MonoBehaviour
{
	/*========定位挂件========*/
	//按钮
	public GameObject btnGo;
	//出场提示
	public GameObject PrefabDigitTips;
	//倒计时挂件
	public GameObject GoTimerParent;
	public BattleFieldController BattleCtrl ;
	
	public UISprite battleStartSprite;
	
	private GameObject _digitCountDown;
	private DigitContent _tipCtrl;
	private float _timeReamin;
	private int _lastSecond;
	private bool _isRun;

	void Awake()
	{
		_digitCountDown = Instantiate (PrefabDigitTips) as GameObject;
		Transform trans = _digitCountDown.transform;
		trans.parent = GoTimerParent.transform;
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;
		
		_tipCtrl = _digitCountDown.GetComponent<DigitContent> ();
		
		battleStartSprite.MakePixelPerfect();
		
		DamageTips dt = _digitCountDown.GetComponent<DamageTips>();
		dt.lookAtCamera = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	/// <summary>   
	/// 开始倒计时.
	/// </summary>
	public void StartCountTimer (int seconds)
	{
		//测试新手时，不显示布阵倒计时，直接转场
		if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Init) {
			// The Init battle type skips the countdown and goes straight to battle, unless the
			// battle is paused, in which case nothing starts.
			OnClickFinishForm();
			return;
		}
		
		SetTip (seconds);
		_lastSecond = seconds;
		_timeReamin = seconds;
		_isRun = true;
	}
	
	public void DestroyCountTimer ()
	{
		Destroy (_digitCountDown);
	}

	private void SetTip (int seconds)
	{
		// Unity's bool check is false once DestroyCountTimer has removed the display, so later
		// calls do nothing.
		if (_tipCtrl) {
			_tipCtrl.FontSize = 50f;
			_tipCtrl.DigitType = TextType.Battle;
			_tipCtrl.DigitSpace = -10;
			_tipCtrl.Pivot = DigitContent.PivotType.Center;
			_tipCtrl.DigitColor = Color.yellow;
			_tipCtrl.DigitString = seconds.ToString();
		}
	}
	
	public void OnClickFinishForm()
	{
		//如果战斗正处于暂停状态，点击无效
		if(BattleFieldUIController.isPause)
		{
			return;
		}
		
		OnCountDownFinished();
	}
	
	private void OnCountDownFinished ()
	{
		//杀将和精英仇线后端需要数据
		if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_explore ||
            LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang)
            DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.BossBattleBegin, LevelModel.CurrentLevel.mingjiangEventId.ToString());

		//如果正处于强制引导的战斗中，要中断
		StoryGuideDialogCtrl.JudgeAndInterruptGuide();
		
		//开战前所有战卡归位
		List<GameObject> ownArmies = BattleCtrl.Manager.AliveArmies;
		// Done before StartBattle, so each card begins from the position given by its FormPos and
		// faction.
		for (int i = 0; i < ownArmies.Count; i++) {
			CardController cc = ownArmies[i].GetComponent<CardController> ();
			BattleCardModel cm = ownArmies[i].GetComponent<BattleCardModel>();
			Vector3 targetPos = BattleCardModel.CoordinaryToPosition(cm.FormPos,cm.Faction);
			cc.MoveToImmediately(targetPos);
		}

		// Clearing the flag keeps Update from finishing a second time when this runs from the
		// button.
		_isRun = false;
		ClearColliderForFormation();
		
		
		BattleCtrl.StartBattle();
	}
	
	private void ClearColliderForFormation()
	{
		List<GameObject> ownArmies=BattleCtrl.Manager.AliveArmies;
		for(int i=0; i< ownArmies.Count; i++)
		{
			//删除collider
			Transform trans=ownArmies[i].transform.FindChild("BattleCardCollider");
			if(trans)
			{
				trans.collider.enabled=false;
			}
		}
	}
	
	void Update()
	{
		//如果战斗正处于暂停状态，直接退出
		if(BattleFieldUIController.isPause)
		{
			return;
		}
		
		//如果有引导，屏蔽布阵倒计时
		if(BattleOption.NeedPauseFormCountDown)
		{
			return;
		}
		
		if(!_isRun)
		{
			return;
		}
		
		_timeReamin -= Time.deltaTime;
		if(_timeReamin <= 0f)
		{
			_timeReamin = 0f;
			_isRun = false;
			OnCountDownFinished();
		}
		else
		{
			// With 2.1 s left this yields 3, so the label keeps the starting value through the
			// first second and never shows 0.
			int curSecond = (int)Mathf.Ceil(_timeReamin);
			if(_lastSecond != curSecond)
			{
				SetTip(curSecond);
				_lastSecond = curSecond;
			}
		}
	}
}
