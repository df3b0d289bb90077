/*
 * Drives the battle-screen HUD: the two side HP bars with a trailing shadow bar, per-card skill
 * icons, side portrait icons, the jinnang tip-bag strip, the auto-skill, pause and retreat
 * buttons, and the sliding top, bottom, formation and retreat panels. Awake publishes the instance
 * through the static inst and records each panel's starting localPosition; ShowUIAnim later slides
 * panels between that spot and an offset. Init resets auto-skill, pause flags, icons and boss
 * state before a battle, and StartBattle then notifies each icon. HP setters store a target ratio
 * and a per-second step that FixedUpdate uses to move the shadow sliders; FixedUpdate also polls
 * pending world-boss data. Pause is the OR of four static flags set by different subsystems, and
 * static card events are subscribed in OnEnable and released in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleLogic
{
	public class BattleFieldUIController : MonoBehaviour
	{
		private const int kMaxFontSize = 70;
		private const int kMinFontSize = 25;
		public Transform UiPanel;
		public GameObject FormationUI; //界面-阵型指挥部
		public GameObject TopContent; //界面-上方生命血条UI
		public GameObject SkillIconsUI; //界面-技能头像列表
		public GameObject BottomUI; //界面-下方底色UI
		public BattleFieldController BfCtrl;
		public GameObject btnRetreat;
		public GameObject btnSpeed;
		public GameObject btnUnloadJinnangAndBg;
		public GameObject jinnangBg;
		public GameObject leftBtns;
		/// <summary>
		/// Authored panel positions captured in Awake; ShowUIAnim treats each one as the shown
		/// position and adds an offset to get the hidden position.
		/// </summary>
		private Vector3 _originalRetreatUIPos;
		private Vector3 _originalFormationUIPos;
		private Vector3 _originalTopContentPos;
		private Vector3 _originalSkillIconsContentPos;
		private Vector3 _originalBottomContentPos;

		#region References to UI

		//自己阵容的海豹值
		public UISlider LeftHpBar;
		public UISlider LeftHpBarShadow;

		//对方阵容的海豹值
		public UISlider RightHpBar;
		public UISlider RightHpBarShadow;

        //自己计数值
        public UISlider LeftCardsHpBar;
        //对手计数值
        public UISlider RightCardsHpBar;


		//左右阵容的数值(当前值/最大值)
		public UILabel LeftHpNumber;
		public UILabel RightHpNumber;
		
		public UILabel RemainTime;

		public UILabel PlayerName;
		public UILabel LevelName;
        public UILabel LeftCardsHpNumber;
        public UILabel RightCardsHpNumber;

		
		//我方的战将信息在左边，敌方的战将信息在右边
		public Transform LeftIcon;
		public Transform RightIcon;

		public GameObject LeftHeroIconPrefab;       //左方将领小圆图标
		public GameObject RightHeroIconPrefab;      //右方将领小圆图标

        /// <summary>
        /// Taken from the same GameObject in Awake; EnqueueSkillCenterBar only forwards to it.
        /// </summary>
        private SkillCenterBarQueue _barQueueCtrl;

        // 无尽关用的控制对象
        public EndlessNewBattleUICtrl endLessBattleUICtrl;
        
        //结束界面按需要显，这里先弄成一直显示
        public GameObject btnReStart;

        #endregion

        #region UI BG

        public UISprite btnRetreatBg;
        public UISprite btnSpeedBg;
        public UISprite btnAutoBg;
        public UISprite btnSpeedText;
        public UILabel  btnAutoLabel;

        public UILabel OwnCity;
        public UILabel OwnName;
        public UILabel EnemyCity;
        public UILabel EnemyName;
        
        #endregion
		/// <summary>
		/// Each portrait made by CreateHeroIcon is appended here, for both sides.
		/// </summary>
		private List<GameObject> _heroIcons = new List<GameObject>();		//所有小圆头像图标
		/// <summary>
		/// One skill icon per card pcId. RefreshSkillIconsPosition gives the slots out in this
		/// dictionary's enumeration order.
		/// </summary>
		private Dictionary<int,GameObject> _dicSkillIcons = new Dictionary<int, GameObject>();
		private float _fontSize = kMinFontSize;
		private float ascOrDsc = 1;
		/// <summary>
		/// Portrait n on a side sits at y = kStartY - n * kIconHeight, so the third one (n = 2)
		/// lands at 222 - 320 = -98.
		/// </summary>
		public float kStartY = 222f;
		public float kIconHeight = 160f;

		public float kIconZ = -1;

		/// <summary>
		/// Skill icon slot i sits at x = 840 + i * (-80) and y = -490, so slot 0 is at 840 and slot
		/// 3 is at 600. Icons fill from right to left.
		/// </summary>
		private float kSkillIconStartX = 840f;
		private float kSkillIconStartY = -490f;
		private float kSkillIconInterval = -80f;

		/// <summary>
		/// Per-side counters that give CreateHeroIcon the next portrait row. InitSkillIcons resets
		/// them.
		/// </summary>
		private int _heroLeftIndex;
		private int _heroRightIndex;
		
		/// <summary>
		/// Set in Awake, so the most recently awoken controller is the one returned.
		/// </summary>
		private static BattleFieldUIController _inst;
		public static BattleFieldUIController inst{
			get { return _inst; }
		}

		public GameObject BtnAutoSkill;				//自动释放战法
		public GameObject BtnNoneAutoSkill;				//非自动释放战法
		private bool _isAutoSkill;
		public UILabel btnAutoSkillLabel;
		
		public GameObject skillLine;                //战法分割线
		public GameObject BtnPause;
		public GameObject BtnContinue;
		public BattleAccCtrl AccBtnCtrl;            // 战斗加速

		/// <summary>
		/// These flags are static, so every instance sees the same pause state. isPause reports
		/// true while any one of them is set.
		/// </summary>
		private static bool _pauseForSkill;                //暂停是因为有战法正在释放
		private static bool _pauseForEvent;                //暂停是因为有事件正在发生，如战斗开始，胜利，失败
        private static bool _pauseForGuide;                //暂停是因为有教程在执行
        private static bool _pauseForSelectJinnang;        //暂停是因为显示锦囊tips界面

		public GameObject jinnangTipGo;
		public UILabel jinnangTipLabel;
		public GameObject btnUnloadJNang;



		/// <summary>
		/// Ratio last given to the left foreground bar. The shadow slider moves toward it.
		/// </summary>
		private float _leftHpRatio;		//比例
		/// <summary>
		/// Per-second speed of the shadow, set to twice the ratio change, so the shadow always
		/// catches up in about half a second.
		/// </summary>
		private float _leftHpStep;

		//小怪扣血的比例和血值
		private float _rightHpRatio;
		private float _rightHpStep;
		private int _healthTotal;


		//用于战法按钮的容器
		public Transform SkillIconsParent;
		public GameObject SkillIconPrefab;
		/// <summary>
		/// Number of live skill icons. It is the slot index for the next icon and drops by one when
		/// an icon is destroyed.
		/// </summary>
		private int _skillIconCount;

        #region 强制引导使用锦囊

        // 是否是强制引导使用锦囊
        private bool _isForceGuideJinNang;
        // 强制引导使用锦囊的效果介绍
        private string _forceGuideJinNangDesc = string.Empty;

        #endregion

		/// <summary>
		/// Each tip bag built by ShowJinNang is collected here.
		/// </summary>
		private List<TipBagCtrl> _tipBagCtrls = new List<TipBagCtrl>();

		public List<BattleSkillIconBehaviour> SkillIcons = new List<BattleSkillIconBehaviour>();

		/// <summary>
		/// Duration in seconds of every ShowUIAnim position tween and alpha fade.
		/// </summary>
		private float _durationMoveBattleUI = 0.3f;

		/// <summary>
		/// Offsets added to the captured positions to get each panel's hidden spot. The skill-icon
		/// offset is used differently; see MoveSkillIconsUI.
		/// </summary>
		private float _yTopConentOffset = 180;			//顶栏上侧为正
		private float _xSkillIconsConentOffset = 100;		//顶栏上侧为正
		private float _yFormUIOffset = -230;			//指挥部下方为负
		private float _yBottomUIOffset = -210;			//底栏下方为负
		private float _yRetreatOffset = 180;			//撤退横栏为正
		

        // BOSS相关信息
        private bool _bossKilledBySelfWin = true;                           //小怪是否是死于自己人之手
        /// <summary>
        /// Guards HandleWorldBossEvent so the kill sequence runs only once per battle. InitBoss
        /// clears it.
        /// </summary>
        private bool _bossIsKilled = false;
        public GameObject CamerAnimationAnchor;    //用于摄像机动画的锚点
        public GameObject MainCamera;              //用于摄像机动画的主摄像机
        private RoleAtkRankItemData _data;
        /// <summary>
        /// Once the minimum-blood request has been sent, requestWhenBloodMin stops checking. A
        /// world-boss update with no killer clears it again.
        /// </summary>
        private bool hasRequest = false;    // 发送阵亡事件
        private bool _isApprochEnd;
        private float _timer;

        /// <summary>
        /// Instance of CamerAnimationAnchor that carries the kill camera when the boss dies.
        /// </summary>
        private GameObject _cameraAnimation;

		public BattleFieldUIController() {}

		/// <summary>
		/// Sets the static localized labels, registers the instance and snapshots panel positions.
		/// </summary>
		void Awake()
		{
			btnAutoLabel.text = Strings._(Strings.ShouDongSkillLabel);
			OwnCity.text = Strings._(Strings.ChengChi);
			EnemyCity.text = Strings._(Strings.ChengChi);
			OwnName.text = Strings._(Strings.WuJIang);
			EnemyName.text = Strings._(Strings.WuJIang);
			_inst = this;
			// Positions are captured here, before Start calls ShowFormationUI and ShowRetreatUI;
			// those calls move the panels, and a later capture would record the hidden spot as the
			// shown one.
			_originalRetreatUIPos = btnRetreat.transform.localPosition;
			_originalFormationUIPos = FormationUI.transform.localPosition;
			_originalTopContentPos = TopContent.transform.localPosition;
			_originalSkillIconsContentPos = SkillIconsUI.transform.localPosition;
			_originalBottomContentPos = BottomUI.transform.localPosition;
			_barQueueCtrl = GetComponent<SkillCenterBarQueue>();
            // The unload button and its background start hidden until ShowJinNang enables them.
            SetLeftBtnsActive(false);
		}

		void Start()
		{
			// A saved cookie of "1" turns auto-skill on only outside test mode and once feature 26
			// is open. Init battles are forced to auto, and every other case is manual. Each
			// branch goes through the IsAutoSkill setter, which also rewrites the cookie and sets
			// the acceleration button's visibility.
			if (BattleFieldController.TestEnabled == false && OpenSystem.inst.HasOpen(26, false) && Cookie.Exist("IsAutoSkill") && Cookie.Get("IsAutoSkill") == "1")
			{
				IsAutoSkill = true;
			}
            else if (LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Init) //初始战斗/突袭
            {
                Debug.Log("初始战斗为自动战斗");
                IsAutoSkill = true;
            }
            else
            {
                IsAutoSkill = false;
            }

			// Both panels are moved straight to their hidden offsets with no tween.
			ShowFormationUI(false, true);
			ShowRetreatUI(false, true);
            // GuardJianGe battles hide the left buttons and fix acceleration at ratio 2.
            if (LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
            {
                this.leftBtns.SetActive(false);
                this.AccBtnCtrl.SetAccRatio(2);
            }
            setBtnSpriteBg();
		}

        #region 战斗UI状态显示

        /// <summary>
        /// Tints each control black while its feature is still locked. Retreat counts as open once
        /// the player's level reaches the level that LevelOpenSystem reports for 33. Unlocked
        /// controls keep their authored colours.
        /// </summary>
        private void setBtnSpriteBg()
        {
            bool autoSkillOpen = OpenSystem.inst.HasOpen(26, false);
            bool speedUpOpen = OpenSystem.inst.HasOpen(25, false);
            bool retreatOpen = RoleData.Own().Lv >= LevelOpenSystem.openLv(33);


            if (!retreatOpen)
            {
                btnRetreatBg.color = Color.black;
            }
            
            if (!autoSkillOpen)
            {
                btnAutoBg.color = Color.black ;
                // The label turns white so it stays readable on the black background.
                btnAutoLabel.color = Color.white;                
            }
            
            if (!speedUpOpen)
            {
                btnSpeedBg.color = Color.black;
                btnSpeedText.color = Color.black ;                
            }
        }

        #endregion

		/// <summary>
		/// Reads the cookie straight into _isAutoSkill and skips the setter, so the label, cookie
		/// and acceleration button are left as they are.
		/// </summary>
		public void Init()
		{
			if (Cookie.Exist("IsAutoSkill") && Cookie.Get("IsAutoSkill") == "1")
			{
				_isAutoSkill = true;
			}
            else
            {
                _isAutoSkill = false;
            }

            // The setter clears all four pause reasons at once.
            isPause = false;
            
			// Clears old icons and resets the counters before InitBoss, then sets the retreat and
			// top panels instantly.
			InitSkillIcons();			

			InitBoss();			

			ShowRetreatUI(false, true);
			ShowTopUI(true, true);
        }

		public void StartBattle()
		{
			// Every existing skill icon gets its battle-start notification.
			for(int i =0;i< SkillIcons.Count; i++)
			{
				SkillIcons[i].OnStartBattle();
			}
			SetLeftBtnsActive(false);//战斗开始把锦囊和锦囊背景框隐藏
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
            {
                this.btnRetreat.SetActive(false);
                this.leftBtns.SetActive(false);
            }
            
		}

		/// <summary>
		/// Destroies all caster ICONs.
		/// DOME:只销毁图标，不要销毁容器
		/// </summary>
		private void DestroyAllSkillIcons()
		{
			for(int i = 0; i < SkillIcons.Count; i++)
			{
				SkillIcons[i].DestroyThis();
			}

			SkillIcons.Clear();
			_dicSkillIcons.Clear();
		}

		public bool IsAutoSkill
		{
			get 
			{
                // GuardJianGe battles always report auto-skill, whatever the stored flag holds.
                if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
                {
                    return true;
                }
                
                return _isAutoSkill;
			}
			set
			{
				// Sets the stored flag, the label and the persisted cookie, then sets the
				// acceleration button's mode and visibility.
				_isAutoSkill = value;
				if (value)
				{
					btnAutoSkillLabel.text = Strings._(Strings.AutoSkillLabel);
					Cookie.Set("IsAutoSkill", "1");
				}
				else
				{
					btnAutoSkillLabel.text = Strings._(Strings.ShouDongSkillLabel);
					Cookie.Set("IsAutoSkill", "0");
				}

				if (value)
				{
					AccBtnCtrl.RestoreAutoAcc();
                    AccBtnCtrl.gameObject.SetActive(true);
				}
				else
				{
					// Acceleration is switched to manual mode before its visibility is decided.
					AccBtnCtrl.SetNotAutoAcc();

					#region 需求：
                    //没开封阵前，自动战斗关闭，加速不可见！
                    //开封阵后，自动战斗打开时，加速可见！
                    //开封阵后，自动战斗关闭时，加速隐藏！
                    //比武台无论开封阵了没都是加速可见，自动战斗关闭！
                    //按照同学理解的需求是这样的：
                    //开封阵后，默认开启了自动战斗，加速可见！
                    //开封阵后，自动战斗关上后，加速隐藏！
                    //开封阵前和比武台自动战斗不可用，加速可见！
					#endregion
					


					//开封阵后，自动战斗关闭时，加速隐藏！
                    if (BattleFieldController.TestEnabled == false && OpenSystem.inst.HasOpen(26, false) == false)
					{
						// In manual mode outside test mode, the button stays visible only while
						// feature 26 is still locked; in every other manual case it is hidden.
						AccBtnCtrl.gameObject.SetActive(true);
					}
					else
					{
						AccBtnCtrl.gameObject.SetActive(false);
					}
				}
			}
		}
		
		/// <summary>
		/// 用来加入战斗暂停的统一入口。
		/// </summary>
		public static bool pauseForSkill
        {
            // The only pause reason that also has a getter.
            get { return _pauseForSkill; }
            set { _pauseForSkill = value; }
        }
        
        public static bool pauseForEvent
        {
            set { _pauseForEvent = value; }
        }
        public static bool pauseForGuide 
        {
            set { _pauseForGuide = value; }
        }
		public static bool pauseForSelectJinnang
		{
			set { _pauseForSelectJinnang = value; }
		}
		/// <summary>
		/// Reading is true if any reason is set. Writing sets all four reasons to the same value,
		/// so assigning false resumes the battle even while another subsystem still wants a pause.
		/// </summary>
		public static bool isPause
		{
			get 
			{
				return _pauseForSkill || _pauseForEvent || _pauseForGuide || _pauseForSelectJinnang;
			}
			set
			{
				_pauseForSkill = value;
                _pauseForEvent = value;
                _pauseForGuide = value;
			    _pauseForSelectJinnang = value;
			}
		}
        
		/// <summary>
		/// Hands a caster and its victims to the centre-bar queue component.
		/// </summary>
		public void EnqueueSkillCenterBar(GameObject caster, List<GameObject> victims)
		{
			_barQueueCtrl.EnqueueBar(caster, victims);
		}
		
		/// <summary>
		/// Switches between manual and auto skill casting. Init battles can never switch.
		/// </summary>
		public void OnClickAutoSkill()
		{
			if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Init)
			{
				Debug.Log("初始战斗为自动战斗，不能切换为手动");
				return;
			}

			//手动 =》 自动
			if (_isAutoSkill == false )
			{
				// Only switching from manual to auto is gated on feature 26; switching back to
				// manual is always allowed.
				if(BattleFieldController.TestEnabled == false && OpenSystem.inst.HasOpen(26, true) == false)
				{
                    return;
                }
            }
			// Toggles the stored flag and not the getter, so in GuardJianGe the stored value flips
			// while IsAutoSkill still reads true.
			IsAutoSkill = !_isAutoSkill;

			StoryGuideDialogCtrl.JudgeAndShowNext(26, 1, btnSpeed);
            
		}
		
		public void OnClickPause()
		{
			// Goes through the isPause setter, so a resume click also clears pauses held by a
			// skill, event, guide or jinnang tip. For example, while only a skill pause is active,
			// isPause reads true and a click sets every flag to false.
			isPause = !isPause;

			if (isPause)
			{
				BtnPause.SetActive(false);
				BtnContinue.SetActive(true);
                
			}
			else
			{
				BtnPause.SetActive(true);
				BtnContinue.SetActive(false);
			}
		}

		/// <summary>
		/// Retreat is refused until the level gate for 33 passes, and it only acts while the battle
		/// is fighting.
		/// </summary>
		public void OnClickRetreat()
		{
			if(!LevelOpenSystem.needOpenByLv(33,true))
				return ;
			if(BfCtrl.IsFighting)
			{
				BfCtrl.DefeatRetreat();
			}
		}

		public void TestClickRestart()
		{
			BattleFieldController.inst.RestartBattle();
		}
		


		#region 锦囊点击
		/// <summary>
		/// None means no guidance. GuideRealJinNang means the level config names a non-zero jinnang
		/// id. GuideNoneJinNang means the config entry has id 0.
		/// </summary>
		enum GuideJinNangStatus
		{
			None,
			GuideRealJinNang,
			GuideNoneJinNang
		}

		private void OnClickjinNangTip()
		{
			setJinNangTip(false);
		}

		// 弹出和隐藏锦囊tip
		private void setJinNangTip(bool isShow, string tipLabel = "")
		{
			jinnangTipGo.SetActive(isShow);
			jinnangTipLabel.text = tipLabel;
		}
		

		/// <summary>
		/// During a forced jinnang guide, the guide description is shown and nothing is unloaded.
		/// </summary>
		public void OnClickUnloadJinnang()
		{
            if(_isForceGuideJinNang)
            {
                AlertManager.ShowMini(_forceGuideJinNangDesc);
                return ;
            }
			TipBagCtrl.UnloadAllJinnang();
		}

		#endregion

		
		/// <summary>
		/// The shadow first snaps to the previous ratio and the foreground jumps to the new one, so
		/// the gap between them shows the damage. Going from 800/1000 to 600/1000 puts the shadow
		/// at 0.8, the bar at 0.6 and the step at -0.4 per second, so the shadow reaches 0.6 after
		/// 0.5 s. A maxHealthPoint of 0 gives a non-finite ratio through float division and no
		/// exception.
		/// </summary>
		public void SetLeftHpBarValue(int healtPoint, int maxHealthPoint)
		{
			//更新影子-相当于立即同步
			LeftHpBarShadow.sliderValue = this._leftHpRatio;

			//前景立即设置血条值
			var ratio = (float)healtPoint/(float)maxHealthPoint;

			_leftHpStep = 2f * (ratio - this._leftHpRatio);
			this._leftHpRatio = ratio;
			LeftHpBar.sliderValue = ratio;

			//设置文字
			string text = healtPoint.ToString() + " / " + maxHealthPoint.ToString();
			LeftHpNumber.text = text;
		}
		
		/// <summary>
		/// Sets the right hp bar value.
		/// </summary>
		/// <param name="healtPoint">Healt point.</param>
		/// <param name="maxHealthPoint">Max health point.</param>
		public void SetRightHpBarValue(int healtPoint, int maxHealthPoint)
		{
            //更新影子-相当于立即同步
		    RightHpBarShadow.sliderValue = this._rightHpRatio;

            //前景立即设置血条值
            var ratio = (float)healtPoint/(float)maxHealthPoint;


            // Works the same way as the left bar: the step is twice the change, so the shadow
            // arrives in about half a second.
            _rightHpStep = 2f * (ratio - this._rightHpRatio);
            this._rightHpRatio = ratio;
			RightHpBar.sliderValue = ratio;

			//设置文字
			string text = healtPoint.ToString() + " / " + maxHealthPoint.ToString();
			RightHpNumber.text = text;
		}
		
		/// <summary>
		/// Called from FixedUpdate, so it moves by step * fixedDeltaTime per physics tick. It snaps
		/// to stopValue once the remaining gap is within one tick's move, so it never overshoots.
		/// At step -0.4 and a 0.02 s tick it moves 0.008 per tick.
		/// </summary>
		private void ProgressShadowAnimation(UISlider shadowSlider, float stopValue, float step)
		{
			if (shadowSlider.sliderValue != stopValue)
			{
				float delta = stopValue - shadowSlider.sliderValue;
				if (Mathf.Abs(delta) <= Mathf.Abs(step * Time.fixedDeltaTime))
				{
					shadowSlider.sliderValue = stopValue;
					return;
				}
				shadowSlider.sliderValue += step * Time.fixedDeltaTime;
			}
		}
		
		//记数显示的显示血条逻辑  提供的接口设置更改的值
		public void SetCardsHpBarValue(CardFaction faction, int healtPoint, int maxHealthPoint, bool isOnlyNumber = false)
		{
            _healthTotal = maxHealthPoint;
            var ratio = (float)healtPoint / (float)maxHealthPoint;
            //设置文字
            string text = healtPoint.ToString() + " / " + maxHealthPoint.ToString();
            if (faction == CardFaction.Red)
            {
                //前景立即设置血条值
                LeftCardsHpBar.sliderValue = ratio;
                LeftCardsHpNumber.text = text;
            }
            else
            {
                RightCardsHpBar.sliderValue = ratio;
                RightCardsHpNumber.text = text;
            }
        }

		void Update()
		{
		}

		/// <summary>
		/// Keeps the world boss alive at a minimum blood and asks the server once when it drops
		/// below the level's monster_minblood.
		/// </summary>
		private int requestWhenBloodMin(BattleCardModel bossCardModel, int realHealth){		
			Debug.LogError("TODO...世界BOSS，如果配置多个怪物，这个地方有BUG，其他怪物的IsForbidAtk会被设置为true，导致配置的鬼弓狂抖");
			Debug.LogError("TODO...多个怪物的情况下，其他地方也可能会有问题，比如阿木说的什么地方写的:因为世界BOSS只有一个怪物所以。。。");
			// After the request has been sent, the value comes back unchanged, including values at
			// or below zero.
			if(hasRequest){
				return realHealth;
			}
			// For example, realHealth of -50 becomes 1, and with monster_minblood at 100 the boss
			// is then locked and 1 is returned.
			if(realHealth <= 0){
				realHealth = 1;
			}
			if(realHealth < LevelModel.CurrentLevel.BattleEnv.monster_minblood){		// 战斗涉及的前端改变已经写在逻辑里面
				// Makes the boss immune to attacks and skill damage, muted and unable to attack,
				// then sends WhenBossMinBlood with the event id followed by ",1".
				bossCardModel.IsImmuneAttack = true;
				bossCardModel.IsImmuneSkillDamage = true;
				bossCardModel.IsMute = true;
				bossCardModel.IsForbidAtk = true;

				string args = LevelModel.CurrentLevel.mingjiangEventId.ToString() + ",1";
				DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.WhenBossMinBlood, args);
				hasRequest = true;
			}
			return realHealth;
		}

		public string NameOfPlayer
		{
			set { PlayerName.text = value; }
		}

		public string NameOfLevel
		{
			set { LevelName.text = value; }
		}

		public void SetBattleTime(int timeValue)
		{
			RemainTime.text = timeValue.ToString();
		}

		/// <summary>
		/// A pcId with no icon is ignored. EnableSKillIcon and SetHeroIconHP follow the same rule.
		/// </summary>
		public void SetSkillCD(int pcId, float cdPercent, float timer)
		{
			if(_dicSkillIcons.ContainsKey(pcId) == true)
			{
				GameObject skillIcon = _dicSkillIcons[pcId];
				BattleSkillIconBehaviour skillBehaviour = skillIcon.GetComponent<BattleSkillIconBehaviour>();
				skillBehaviour.SetSkillCD(cdPercent, timer);
			}
		}

		public void EnableSKillIcon(int pcId, bool isEnable)
		{
			if(_dicSkillIcons.ContainsKey(pcId) == true)
			{
				GameObject skillIcon = _dicSkillIcons[pcId];
				BattleSkillIconBehaviour skillBehaviour = skillIcon.GetComponent<BattleSkillIconBehaviour>();
				skillBehaviour.EnableSkillIcon(isEnable);
			}
		}

		/// <summary>
		/// Hero HP is shown on the card's skill icon and not on a portrait.
		/// </summary>
		public void SetHeroIconHP(int pcId, float hp)
		{
			GameObject skillIcon = this.GetSkillIconByPcId(pcId);			
			if (skillIcon != null)
			{
				BattleSkillIconBehaviour skillBehaviour = skillIcon.GetComponent<BattleSkillIconBehaviour>();
				skillBehaviour.SetHeroIconHp(hp);
			}
		}

		/// <summary>
		/// In Mingjiang battle types this consumes the boss system's pending-data flag. Only the
		/// first entry of the list is handled, and the flag is cleared even when the list is empty,
		/// so one batch is never processed twice.
		/// </summary>
		void FixedUpdate()
		{
            if (LevelModel.CurrentLevel != null)
            {
                //世界BOSS的状态更新
                if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_explore || LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang)
                {
                    JuxianzhuangBossSystem Juxianzhuang = JuxianzhuangBossSystem.GetInstance();
                    if (Juxianzhuang.hasResv)
                    {
                        if (Juxianzhuang.bossAndRoleDataList.Count != 0)
                        {
                            HandleWorldBossEvent(Juxianzhuang.bossAndRoleDataList[0]);
                        }
                        Juxianzhuang.hasResv = false;
                    }
                }
            }

			// The shadows advance on every physics tick, pause or not.
			ProgressShadowAnimation(this.LeftHpBarShadow, _leftHpRatio, _leftHpStep);
			ProgressShadowAnimation(this.RightHpBarShadow, _rightHpRatio, _rightHpStep);
		}

		/// <summary>
		/// Builds a new RGB24 texture with no mipmaps from each pixel's grayscale value, so alpha
		/// is dropped. GetPixel needs a readable source texture. Apply uploads the pixels before
		/// the texture is returned.
		/// </summary>
		public static Texture2D RGB2Gray(Texture2D oldTexture)
		{
			var textureResult = new Texture2D(oldTexture.width, oldTexture.height, TextureFormat.RGB24, false);
			for (int i = 0; i < oldTexture.width; i++)
			{
				for (int j = 0; j < oldTexture.height; j++)
				{
					Color old = oldTexture.GetPixel(i, j);
					float grayValue = old.grayscale;
					Color newColor = new Color(grayValue, grayValue, grayValue);
					textureResult.SetPixel(i, j, newColor);
				}
			}
			oldTexture = null;
			textureResult.Apply();
			return textureResult;
		}

		/// <summary>
		/// Resets the portrait and skill counters, destroys old icons, and puts the skill panel at
		/// its authored position at once.
		/// </summary>
		private void InitSkillIcons()
		{
			_heroLeftIndex = 0;
			_heroRightIndex = 0;
			_skillIconCount = 0;
			DestroyAllSkillIcons();
			MoveSkillIconsUI(false, true);
		}

		/// <summary>
		/// 仅仅显示头像，创建头像图标。
		/// </summary>
		/// <param name="iconId"></param>
		/// <param name="info"></param>
		public void CreateHeroIcon(int iconId, DataResource.BattleCardInfo info)
		{
			// Red cards go down the left column and every other faction down the right. Each side
			// has its own row counter, for example kStartY, then kStartY - 160, then kStartY -
			// 320.
			if (info.faction == CardFaction.Red)
			{
				GameObject icon = Instantiate(LeftHeroIconPrefab) as GameObject;

				Transform iconTransform = icon.transform;
				iconTransform.parent = LeftIcon;
				iconTransform.localScale = Vector3.one;
                iconTransform.localPosition = new Vector3(0, kStartY - _heroLeftIndex*kIconHeight, kIconZ);
				_heroLeftIndex++;
				_heroIcons.Add(icon);
			}
			else
			{
				GameObject icon = Instantiate(RightHeroIconPrefab) as GameObject;

				Transform iconTransform = icon.transform;

				iconTransform.parent = RightIcon;
				iconTransform.localScale = Vector3.one;
                iconTransform.localPosition = new Vector3(0, kStartY - _heroRightIndex*kIconHeight, kIconZ);
				_heroRightIndex++;
				_heroIcons.Add(icon);
			}
		}

		/// <summary>
		/// True only in ChuZheng battles whose level Id is above MaxBattleIdPt (EnvirType 1) or
		/// MaxBattleIdJy (EnvirType 2). Any other EnvirType returns false.
		/// </summary>
		bool needGuideJinNang()
		{
			if (LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.ChuZheng)
			{
                //普通关第一场
				if(LevelModel.EnvirType == 1)
                {
                    if(LevelStateModel.MaxBattleIdPt < LevelModel.CurrentLevel.Id)
                    {
                        return true;
                    }
                }
                //精英关第一场
                else if(LevelModel.EnvirType == 2)
                {
                    if(LevelStateModel.MaxBattleIdJy < LevelModel.CurrentLevel.Id)
                    {
                        return true;
                    }
                }
			}
			return false;
		}

		/// <summary>
		/// 初始化锦囊栏，点击锦囊栏大的卡牌执行该方法，从tipData里获取锦囊数据。
		/// </summary>
		/// <param name="pcId">Pc identifier.</param>
		public void ShowJinNang(int pcId)
		{
			// The strip appears only once feature 28 is open and outside GuardJianGe; otherwise
			// the unload button and its background are hidden.
			if (OpenSystem.inst.HasOpen(28, false) && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe)
			{
				CardGroupModel cardGroupModel = LevelModel.CurrentLevel.GetOwnGroup();	// 用来确定格子的数量
				// Counts filled card slots up to and including the matched card, starting at -1,
				// so it ends as that card's zero-based position among filled slots. It then sets
				// the unload button's x and the background's width.
				int tipBagCount = -1;
                GuideJinNangStatus status = GuideJinNangStatus.None;
                int guideJinNang = 0;
                string guideJinNangDesc = string.Empty;
                string guideJinNangParams = string.Empty;

                if( needGuideJinNang() )
                {
                    // Guide settings come from battle_envir_jinnang.json, keyed by the battle
                    // environment id as a string. A level with no entry keeps status None.
                    Dictionary<string,object> battleEnvirJinNang = DataService.GetData("battle_envir_jinnang.json") as Dictionary<string,object>;
                    if(battleEnvirJinNang.ContainsKey(LevelModel.CurrentLevel.BattleEnv.Id.ToString()))
                    {
                        Dictionary<string,object> envirJson = battleEnvirJinNang[LevelModel.CurrentLevel.BattleEnv.Id.ToString()] as Dictionary<string,object>;
                        guideJinNang = int.Parse(envirJson["jinnang_id"].ToString());
                        guideJinNangDesc = envirJson["desc"].ToString();
                        guideJinNangParams = envirJson["params"].ToString();
                        if(guideJinNang != 0)
                        {
                            status = GuideJinNangStatus.GuideRealJinNang;
                            // Turns on the forced-guide mode that OnClickUnloadJinnang checks.
                            _isForceGuideJinNang = true;
                            _forceGuideJinNangDesc = guideJinNangDesc;
                        }
                        else
                        {
                            status = GuideJinNangStatus.GuideNoneJinNang;
                        }
                    }
                }
                
				if (cardGroupModel != null)
				{
					// The slot index i is used as the GroupCardEnum for the tip bag. The loop
					// stops at the first slot holding this pcId.
					for (int i = 0; i < cardGroupModel.cm.Length; i++)
					{
						if (cardGroupModel.cm[i] != null)
						{
							tipBagCount++;
						}
						if (cardGroupModel.cm[i] != null && cardGroupModel.cm[i].pcId == pcId)
						{
							GameObject go = this.GetSkillIconByPcId(pcId);
							BattleSkillIconBehaviour jinNangBehaviour = go.GetComponent<BattleSkillIconBehaviour>();

                            GroupModelType groupModelType = GroupModelType.Nomal;
                            if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Shili)
                            {
                                groupModelType = GroupModelType.ShiLi;
                            }
                            else if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.KuaFu ||
                                LevelModel.CurrentLevel.battleType == LevelModel.BattleType.MingRenTang)
                            {
                                groupModelType = GroupModelType.KuaFu;
                            }


							TipBagCtrl tipBagCtrl = null;
                            
                            if(status == GuideJinNangStatus.GuideRealJinNang)
							{
								// The forced guide gets a click callback that shows the
								// description, a glow effect, and the required jinnang swapped in
								// if the bag holds a different one.
								tipBagCtrl = TipBagCtrl.ShowTipBag(groupModelType, cardGroupModel, (GroupCardEnum)i ,jinNangBehaviour.TipsBagAnchor.transform, 30, "Default", false, 0.9f , ()=>{
                                    // 强制使用锦囊的点击弹出方法
                                    AlertManager.ShowMini(guideJinNangDesc);
                                });

                                tipBagCtrl.CreateEffectWhenNeed("Art/EffectUI/Prompt/konw_how_glow",100.0f);

                                if(tipBagCtrl.GetCurrJinNangId != guideJinNang)
                                {
                                    tipBagCtrl.ChangeData(new TipBagData(guideJinNang,1));
                                }
							}
                            else if(status == GuideJinNangStatus.GuideNoneJinNang)
                            {
                                tipBagCtrl = TipBagCtrl.ShowTipBag(groupModelType, cardGroupModel, (GroupCardEnum)i, jinNangBehaviour.TipsBagAnchor.transform, 30, "Default", false, 0.9f);

                                // A config id of 0 still replaces the bag's data with jinnang 0.
                                tipBagCtrl.ChangeData(new TipBagData(guideJinNang,1));
                            }
							else
							{
								tipBagCtrl = TipBagCtrl.ShowTipBag(groupModelType, cardGroupModel, (GroupCardEnum)i, jinNangBehaviour.TipsBagAnchor.transform, 30, "Default", false, 0.9f);
							}					

							_tipBagCtrls.Add(tipBagCtrl);

							break;
						}
					}
				}
				// For a match at the third filled slot, tipBagCount is 2, so the button goes to x
				// = 250 and the background to width 300. With no card group it stays -1, giving x
				// = 550 and width 0.
				float newBtnUnloadX = 450 - tipBagCount * 100;
                btnUnloadJinnangAndBg.transform.localPosition = new Vector3(newBtnUnloadX, 10, 0);

				float newJinnangWidth = 100 + tipBagCount * 100;
                jinnangBg.transform.localScale = new Vector3(newJinnangWidth, 55, 0);

                SetLeftBtnsActive(true);
			}
			else
			{
				SetLeftBtnsActive(false);
			}
		}

		/// <summary>
		/// Creates the own skill icon.
		/// </summary>
		/// <param name="pcId">Pc identifier.</param>
		/// <param name="card">Card.</param>
		public GameObject CreateOwnSkillIcon(int pcId, GameObject card)
		{
			// Builds a skill icon for a card, places it in the next slot and registers it under
			// pcId.
			GameObject icon = Instantiate(SkillIconPrefab) as GameObject;

			Transform iconTransform = icon.transform;
			iconTransform.parent = SkillIconsParent;
            // The slot comes from the count before the increment, so the first icon takes slot 0.
            iconTransform.localPosition = getIconPosByIndex(_skillIconCount);

			iconTransform.localScale = Vector3.one;
			_skillIconCount++;

            if (_dicSkillIcons.ContainsValue(icon))
            {
                Debug.LogError("已经存在：" + icon.name);
                foreach (var pair in _dicSkillIcons)
                {
                    if (pair.Value == icon)
                    {
                        Debug.LogError("key = " + pair.Key.ToString() + "but pcid = " + pcId.ToString());
                        break;
                    }
                }
            }
			// If a pcId is already registered, the new icon is not mapped and only an error is
			// logged. It is still counted and added to SkillIcons.
			if (_dicSkillIcons.ContainsKey(pcId) == false)
            {
                icon.name = pcId.ToString() + ":" + card.GetComponent<BattleCardModel>().Name;
                _dicSkillIcons.Add(pcId, icon);
			}
            else
            {
                Debug.LogError("已经存在：" + icon.name);
                foreach (var pair in _dicSkillIcons)
                {
                    if (pair.Value == icon)
                    {
                        Debug.LogError("key = " + pair.Key.ToString() + "but pcid = " + pcId.ToString());
                        break;
                    }
                }
            }
			var skillBehaviour = icon.GetComponent<BattleSkillIconBehaviour>();
			SkillIcons.Add(skillBehaviour);

			skillBehaviour.InitSkillIcon(card);

			return icon;
		}

        /// <summary>
        /// 当卡牌死亡（锐减）时销毁TA对应的掌法图标
        /// </summary>
        /// <param name="pcid"></param>
        public void DestroySkillIconByPcid(int pcid)
        {
			GameObject skillIcon = this.GetSkillIconByPcId(pcid);
			if (skillIcon == null)
			{
				Debug.LogError("No such skill icon @ " + pcid);
                return;
			}

            // 清空掌法排序队列
            _dicSkillIcons[pcid] = null;
            _dicSkillIcons.Remove(pcid);
            
            // 销毁掌法
            BattleSkillIconBehaviour iconBehaviour = skillIcon.GetComponent<BattleSkillIconBehaviour>();
            iconBehaviour.DestroyThis();
            SkillIcons.Remove(iconBehaviour);

            _skillIconCount--;
            RefreshSkillIconsPosition();
        }

        /// <summary>
        /// Maps a slot index to a local position inside SkillIconsParent, using the start and
        /// interval fields.
        /// </summary>
        private Vector3 getIconPosByIndex(int index)
        {
            return new Vector3(kSkillIconStartX + index * kSkillIconInterval, kSkillIconStartY, -1);
        }

        /// <summary>
        /// 为了显示锦囊状态的两个按钮及相关面板左侧
        /// </summary>
        /// <param name="isShowJinNang"></param>
        public void SetLeftBtnsActive(bool isShowJinNang)
        {
            btnUnloadJinnangAndBg.SetActive(isShowJinNang);
        }

        /// <summary>
        /// Refreshs the skill icons position.
        /// </summary>
		public void RefreshSkillIconsPosition()
		{
            int index = 0;
			foreach(var pair in _dicSkillIcons)
            {
				GameObject icon = pair.Value;
                icon.transform.localPosition = this.getIconPosByIndex(index);
                if (icon.activeSelf == false)
                {
                    icon.SetActive(true);
                }
                index++;
			}
		}

        /// <summary>
        /// 根据pcid获取掌法图标信息
        /// </summary>
        /// <param name="pcId"></param>
        /// <returns></returns>
        public GameObject GetSkillIconByPcId(int pcId)
        {
            if (_dicSkillIcons.ContainsKey(pcId))
            {
                return _dicSkillIcons[pcId];
            }
            return null;
        }

		GameObject GetHeroIconById(int id)
		{
			return null;
		}

		#region 撤退按钮
		/// <summary>
		/// Moves the top and bottom panels together; the formation and retreat panels are separate.
		/// </summary>
		public void ShowBattleUI(bool isShow, bool isImmediately)
		{
			ShowTopUI(isShow, isImmediately);
			ShowBottomUI(isShow, isImmediately);
		}

		public void ShowTopUI(bool isShow, bool isImmediately)
		{
			ShowUIAnim(TopContent, _originalTopContentPos, new Vector3(0, _yTopConentOffset, 0), isShow, isImmediately, false);
		}

		/// <summary>
		/// The shown position is the authored one shifted 100 right, and the offset of -100 makes
		/// the hidden position the authored one. So true slides the panel right by 100 and false
		/// brings it back.
		/// </summary>
		public void MoveSkillIconsUI(bool isToRight, bool isImmediately)
		{
			bool isShow = isToRight;
			ShowUIAnim(SkillIconsUI, _originalSkillIconsContentPos + new Vector3(_xSkillIconsConentOffset, 0, 0), new Vector3(-_xSkillIconsConentOffset, 0, 0), isShow, isImmediately, false);
		}
		

		public void ShowBottomUI(bool isShow, bool isImmediately)
		{
			ShowUIAnim(BottomUI, _originalBottomContentPos, new Vector3(0, _yBottomUIOffset, 0), isShow, isImmediately, false);
		}

		public void ShowFormationUI(bool isShow, bool isImmediately = false)
		{
			// Showing also starts the formation countdown: EndlessNewCountDown in GuardJianGe,
			// FormCountDown otherwise.
			ShowUIAnim(FormationUI, _originalFormationUIPos, new Vector3(0, _yFormUIOffset, 0), isShow, isImmediately, true);

			if (isShow)
			{
                int timeOffset = LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe ? 
                    BattleOption.EndlessNewCountDown : BattleOption.FormCountDown;
				FormationUI.GetComponent<FormationUICtrl>().StartCountTimer(timeOffset);
			}
		}

		public void ShowRetreatUI(bool isShow, bool isImmediately)
		{
			ShowUIAnim(btnRetreat, _originalRetreatUIPos, new Vector3(0, _yRetreatOffset, 0), isShow, isImmediately, true);
		}
		
		/// <summary>
		/// Shown means originalPos and hidden means originalPos + offset. Immediate moves set
		/// localPosition directly; others tween over 0.3 s. With withAlpha, an animated show resets
		/// every child UISprite to alpha 0 and fades it to 1, and hiding never fades. For example,
		/// a top bar at y 300 hides at y 480.
		/// </summary>
		public void ShowUIAnim(GameObject go, Vector3 originalPos, Vector3 offset, bool isShow, bool isImmediately, bool withAlpha)
		{
			if (isShow)
			{
				if (isImmediately)
				{
					go.transform.localPosition = originalPos;
				}
				else
				{
					TweenPosition.Begin(go, _durationMoveBattleUI, originalPos);
					if (withAlpha)
					{
						var spriteList = go.GetComponentsInChildren<UISprite>();
						for (int i = 0; i < spriteList.Length; ++i)
						{
							spriteList[i].alpha = 0;
							TweenAlpha.Begin(spriteList[i].gameObject, _durationMoveBattleUI, 1);
						}
					}
				}
			}
			else
			{
				if (isImmediately)
				{
					go.transform.localPosition = originalPos + offset;
				}
				else
				{
					TweenPosition.Begin(go, _durationMoveBattleUI, originalPos + offset);
				}
			}
		}

		#endregion

		#region 事件绑定
		/// <summary>
		/// The three static events are subscribed here and released in OnDisable, so a disabled
		/// controller stops handling them.
		/// </summary>
		void OnEnable()
		{
			CardController.ArmyDead += HandleCardControllerArmyDead;
			TipsBagFrameCtrl.onTipBagShow += HandleShowJinnang;
            CardController.BossWillDamage += HandleBossWillDamage;
		}

		void OnDisable()
		{
			CardController.ArmyDead -= HandleCardControllerArmyDead;
			TipsBagFrameCtrl.onTipBagShow -= HandleShowJinnang;
            CardController.BossWillDamage -= HandleBossWillDamage;
		}
		
		/// <summary>
		/// In Mingjiang battle types, kills made by Blue attackers are kept out of the kill feed.
		/// Every other kill is shown.
		/// </summary>
		private void HandleCardControllerArmyDead(GameObject victim, GameObject attacker)
		{
			var atker = attacker.GetComponent<BattleCardModel>();
			var vtm = victim.GetComponent<BattleCardModel>();
            if ((LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_explore || LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang) && atker.Faction == CardFaction.Blue)
            {
                return;
            }
			KillInfoQueueCtrl.Show(atker, vtm);
		}

		#region 关闭卡牌tip的时候，战斗不继续运行。
		//原本的设计没有考虑下面这种情况。
		//1.打开卡牌tips的时候，tips会暂停游戏。
		//2.点击锦囊的第二层点锦囊，tips面板又打开了，这时候战斗意外的继续运行了！
		//下面什么还是用了交给外部（锦囊）自己控制的模式。
		private void HandleShowJinnang(bool isShow)
		{
			// Sets only its own pause reason, so closing a nested tip does not clear pauses held
			// by other subsystems the way the isPause setter would.
			pauseForSelectJinnang = isShow;
		}
		#endregion
		#endregion

		#region world boss
        /// <summary>
        /// True unless the world boss was reported killed by another player.
        /// </summary>
        public bool bossKilledBySelfWin { get { return this._bossKilledBySelfWin; } }
		/// <summary>
		/// Called from Init so each battle starts with the boss alive and the win credited to this
		/// player.
		/// </summary>
		private void InitBoss()
		{
			_bossIsKilled = false;
			_bossKilledBySelfWin = true;
		}


        /// <summary>
        /// Applies one server update for the world boss, which is the first Blue army. Updates for
        /// other battle types or other event ids are ignored.
        /// </summary>
        private void HandleWorldBossEvent(RoleAtkRankItemData data)
        {
            _data = data;
            if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Mingjiang_explore && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Mingjiang_Juxianzhuang)
            {
                //如果不是世界boss的战斗那么返回
                return;
            }
            if (data.eventId != LevelModel.CurrentLevel.mingjiangEventId)
            {
                return;
            }

            if (BfCtrl.Manager.BlueArmies.Count == 0)
            {
                Debug.LogError("Error: No Boss!");
                return;
            }
            var blue = BfCtrl.Manager.BlueArmies[0];
            var cc = blue.GetComponent<CardController>();
            var model = blue.GetComponent<BattleCardModel>();
            var view = blue.GetComponent<CardView>();
			if (cc == null || model == null)
			{
				Debug.LogError("Error: No Boss Ctroller or Model!");
				return;
			}

            // A non-zero killer ends the boss once. If the killer is this player, a random Red
            // card hosts the kill camera and a success tip is shown. Otherwise the boss is
            // instantly killed, the win is marked as not this player's, and the camera follows the
            // boss.
            if (data.killer != 0)
            {
                if (_bossIsKilled)
                {
                    return;
                }
                GameObject willItKilledCagetory = null;
                if (RoleData.Own().PlayerID == data.killer)
                {
                    // Random.Range with ints excludes the upper bound, so every Red army index can
                    // be chosen.
                    willItKilledCagetory = BfCtrl.Manager.RedArmies[UnityEngine.Random.Range(0, BfCtrl.Manager.RedArmies.Count)];
					AlertManager.ShowMini(Strings._(Strings.KillBossTip));
                    var view1 = willItKilledCagetory.GetComponent<CardView>();
                    this._cameraAnimation = Instantiate(CamerAnimationAnchor) as GameObject;
                    Transform _animationTrans = _cameraAnimation.transform;
                    _animationTrans.parent = view1.Phalanx.gameObject.transform;
                    _animationTrans.localPosition = Vector3.zero;
                    _animationTrans.localRotation = Quaternion.identity;
                    kGameCameraForSkill gc = _cameraAnimation.GetComponent<kGameCameraForSkill>();
                    if (gc == null)
                    {
                        gc = _cameraAnimation.AddComponent<kGameCameraForSkill>();
                    }
                    gc.BeginMove(willItKilledCagetory, this.MainCamera, SkillCameraType.KilledBoss, BfCtrl.Manager);

                }
                    //如果boss死于蓝色阵营成员之手那么记录，以用于显示不同的赞词
                else
                {
                    willItKilledCagetory = BfCtrl.Manager.BlueArmies[0];
                    this._bossKilledBySelfWin = false;
                    cc.InstantKilled(willItKilledCagetory, true);

                    var blueview = willItKilledCagetory.GetComponent<CardView>();
                    this._cameraAnimation = Instantiate(CamerAnimationAnchor) as GameObject;
                    Transform _animationTrans = _cameraAnimation.transform;
                    _animationTrans.parent = blueview.Phalanx.gameObject.transform;
                    _animationTrans.localPosition = Vector3.zero;
                    _animationTrans.localRotation = Quaternion.identity;
                    kGameCameraForSkill gc = _cameraAnimation.GetComponent<kGameCameraForSkill>();

                    if (gc == null)
                    {
                        gc = _cameraAnimation.AddComponent<kGameCameraForSkill>();
                    }
                    AlertManager.ShowMini(Strings._(Strings.KillBossFailedTip));
                    
                    gc.BeginMove(willItKilledCagetory, this.MainCamera, SkillCameraType.KilledBoss, BfCtrl.Manager);
                }
                _bossIsKilled = true;
            }
            
            else
            {
                //因为这个地方总是进入请求尽量处理一次请求就行了
                List<HeroBattleData> heroStatic = BattleStatistic.BlueFactionStatisticData;
                // Cleared before requestWhenBloodMin, so each server update can send the
                // minimum-blood request again.
                hasRequest = false;
           
                int totalisAleardyDamage = 0;
                for (int i = 0; i < heroStatic.Count; i++)
                {
                    // Net damage is damage dealt minus life restored, summed over the Blue
                    // statistics. For example, monsterBlood 10000 with entries (3000, 500) and
                    // (2000, 0) gives 4500 and health 5500.
                    totalisAleardyDamage = totalisAleardyDamage + heroStatic[i].damaged - heroStatic[i].repLife;
                }
                int realHealth = data.monsterBlood - totalisAleardyDamage;
                realHealth = requestWhenBloodMin(model, realHealth);
                model.HealthPoint = realHealth;
           }
        }

        /// <summary>
        /// Gives the boss's health after an incoming hit. Outside Mingjiang battles, for non-card
        /// victims and for non-Blue victims, it returns 99999999 unchanged.
        /// </summary>
        private int HandleBossWillDamage(GameObject victim,  int damage)
        {
            int damageNotTakeEfect = 99999999;
            if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Mingjiang_explore && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Mingjiang_Juxianzhuang)
            {
                //如果不是世界boss的战斗那么返回
                return damageNotTakeEfect;
            }
            BattleCardModel model = victim.GetComponent<BattleCardModel>();
            if (model == null)
            {
                Debug.LogError("Error: Boss is not a card!");
                return damageNotTakeEfect;
            }
            if (model.Faction == CardFaction.Blue)
            {
                // Health 500 with damage 800 gives -300. Before any request this is clamped to 1,
                // and the boss is locked if 1 is below monster_minblood; after a request the -300
                // comes back as it is.
                damageNotTakeEfect = model.HealthPoint - damage;
                damageNotTakeEfect = requestWhenBloodMin(model, damageNotTakeEfect);
            }
            return damageNotTakeEfect;
        }

		#endregion
    }
}
