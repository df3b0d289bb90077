/*
 * Runs one unit's skill: it counts down a personal cooldown and a faction-shared cooldown each
 * fixed step, and decides when to cast. A cast can be automatic, come from a skill-icon click, or
 * come from recorded timestamps during a replay. A cast gathers targets in range, plays issue
 * effects and a camera or slow-motion presentation, then spawns projectiles or summons or applies
 * affects directly. Receiving units take hits through SufferBySkillAffect and SufferedByAffect,
 * which may rebound an affect to its caster. SkillStart caches the model, view and UI controller
 * and must run before casting, as must OnBattleStarted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleLogic
{
	/// <summary>
	/// skill controller.主要负责与释放技能，技能光环，以及触发技能的 控制 处理
	/// </summary>
	[RequireComponent(typeof(AudioSource))] //require this component at runtime 一定要有这个控件 @MARK	
	public class SkillController : MonoBehaviour
	{
		/// <summary>
		/// _s the indicator prefab.技能指示器 预置
		/// </summary>
		private GameObject _indicatorPrefab;
		/// <summary>
		/// _s the shared cool down timer.共享冷却时间
		/// </summary>
		private float _sharedCoolDownTimer;
		
		/// <summary>
		/// Length in seconds of the shared cooldown. FixedUpdate also divides by it to report
		/// progress, so a shared timer of 1.0 shows as 0.5.
		/// </summary>
		private const float kMaxSharedCoolDownTime = 2.0f;

		#region Private Fileds
		/// <summary>
		/// _s the data.武将数据
		/// </summary>
		private SkillModel _model;
		/// <summary>
		/// _s the view.专门渲染控制的呢
		/// </summary>
		private SkillView _view;
		/// <summary>
		/// _max down timer.保存最大的冷却时间
		/// </summary>
		private float _maxDownTimer;
		
		/// <summary>
		/// _S the cool down timer.这个武将自己的个人的冷却时间
		/// </summary>
		private float _coolDownTimer;
		
		/// <summary>
		/// _curCoolChange 保存临时冷却时间的改变值
		/// </summary>
		private float _curCoolChange = 0.0f;
		/// <summary>
		/// _army manager.战场管理
		/// </summary>
		ArmyManager _armyManager;

		/// <summary>
		/// _ui ctrl.UI控制区
		/// </summary>
		private BattleFieldUIController _uiCtrl;

		/// <summary>
		/// Skill icon button. It is only assigned through the write-only SkillBtnCtrl property and
		/// is used for click effects, for disabling the button while paused, and as the anchor of
		/// the first-skill guide.
		/// </summary>
		private BattleSkillIconBehaviour _skillBtnCtrl;

		/// <summary>
		/// _camera ctrl.相机控制
		/// </summary>
		private KGameCamera _cameraCtrl;
		/// <summary>
		/// Cached from the same object as _cameraCtrl whenever CameraCtrl is set.
		/// </summary>
		private kGameCameraForSkill _cameraSkill;

		/// <summary>
		/// Set by SkillStart. In a replay it stays false when the unit has no recorded casts, which
		/// blocks every cast path.
		/// </summary>
		private bool _isReady = false;

		
		/// <summary>
		/// _isOnce.指示是否是一定要使用一次的技能释放形式
		/// </summary>
		private bool _isOnce = false;

		/// <summary>
		/// Battle times at which this unit cast during the recorded battle. FixedUpdate casts
		/// whenever the current TimeSinceBattleStart appears in this list.
		/// </summary>
		private List<int> _issueSkillTimeStamp;

		/// <summary>
		/// Static and shared by all units. It is keyed by PcId and holds the TimeSinceBattleStart
		/// of each non-replay cast. SkillStart clears it at the start of a non-replay battle.
		/// </summary>
		public static Dictionary<int, List<int>> DicIssueSkillRecords = new Dictionary<int, List<int>>(); 

		/// <summary>
		/// Set by OnBattleStoped and cleared by OnBattleRenew. While set, casting is blocked and
		/// most incoming affects are dropped.
		/// </summary>
		private bool _isBattleStoped;
		/// <summary>
		/// _isBattleStarted
		/// </summary>
		private bool _isBattleStarted;


		/// <summary>
		/// _onceHasDone.判断once已经释放过了
		/// </summary>
		private bool _onceHasDone = false;


		/// <summary>
		/// Set when a cast is requested while the game is paused. FixedUpdate returns early while
		/// paused, so the cast starts on the first fixed step after the pause ends.
		/// </summary>
		private bool _needIssueForClickDelay = false;

		/// <summary>
		/// Pooled target indicator shown by ShowIndicator. While it is active, later calls keep the
		/// existing one.
		/// </summary>
		private GameObject _indicator;
		/// <summary>
		/// Pooled range circle shown by TriggerIssueSkill and hidden by ShowIndicator before the
		/// target indicator appears.
		/// </summary>
		private GameObject _rangeIndicator;
		#endregion

		#region Issue Skill Method
		/// <summary>
		/// _original time scale.最开始的 帧速
		/// </summary>
		private float _orginalTimeScale = 1.0f;
		/// <summary>
		/// Raised once per successful cast, after cooldowns have been committed and before any
		/// projectile is spawned.
		/// </summary>
		public delegate void OnIssueSkillHandler(GameObject caster, List<GameObject> targets, SkillModel skillModel);
		public static event OnIssueSkillHandler IssueSkill;

		/// <summary>
		/// Raised after a victim has had all enabled affects of a skill applied.
		/// </summary>
		public delegate void OnSufferSkillHandler(GameObject caster, GameObject victim, int skillId);
		public static event OnSufferSkillHandler SufferSkill;

		/// <summary>
		/// Asked before a hit is applied; returning false makes the victim ignore the whole skill.
		/// With several handlers, a C# multicast delegate returns the last handler's result.
		/// </summary>
		public delegate bool OnWillSufferSkillHandler(GameObject caster, GameObject victim, int skillId);
		public static event OnWillSufferSkillHandler WillSufferSkill;
		#endregion
		
		/// <summary>
		/// Prefab for the cinematic issue animation; it carries or is given a kGameCameraForSkill
		/// that moves the camera for non-Normal camera types.
		/// </summary>
		public GameObject skillIssueEffect;
		private GameObject _skillIssueAnimation;
		
		/// <summary>
		/// Wait applied by PreIssueSkill before a once-only skill fires. It is set to the absolute
		/// value of a negative max cooldown, and reset to 0 after a failed attempt so a retry fires
		/// without waiting again.
		/// </summary>
		private float _delayIssueSkillTime;
		
		/// <summary>
		/// Makes sure the first-skill guide dialog is shown at most once per controller.
		/// </summary>
		private bool _isFirstGuideSkill = true;

		public BattleSkillIconBehaviour SkillBtnCtrl
		{
			// Write-only. The button is never read back through this property.
			set	{	this._skillBtnCtrl = value;		}
		}

		/// <summary>
		/// Gets or sets the cool down timer.临时公开一下技能冷却的时间，为了方便外部调用
		/// </summary>
		/// <value>The cool down time.</value>
		public float CoolDownTimer{
			get{
				// Remaining personal cooldown in seconds; FixedUpdate counts it toward 0.
				return _coolDownTimer;
			}
			set{
				// Negative values are clamped to 0 below, so a setter call with -1 leaves the
				// timer at 0 and the skill ready.
				this._coolDownTimer = value;
				//冷却时间变成0 复位
				if(value<=0.0f){
					_coolDownTimer = 0.0f;
				}
			}
		}
		/// <summary>
		/// Gets or sets the max cool down timer.
		/// </summary>
		/// <value>The max cool down time.</value>
		public float MaxCoolDownTime{
			get{
				// Cooldown after SubCoolDown has been applied. A value of zero or less marks a
				// once-only skill.
				return _maxDownTimer;
			}
			set	{
				_maxDownTimer = value;
			}
		}
		/// <summary>
		/// Gets or sets the manager.
		/// </summary>
		/// <value>The manager.</value>
		public ArmyManager Manager{
			get{
				// Must be set before SkillStart, which reads BattleFieldView.UiCtrl from it.
				return _armyManager;
			}
			set{
				_armyManager = value;
			}
		}
		/// <summary>
		/// Gets or sets the camera ctrl.
		/// </summary>
		/// <value>The camera ctrl.</value>
		public KGameCamera CameraCtrl
		{
			get	{
				return _cameraCtrl;
			}
			set	{
				_cameraCtrl = value;
				// Looks up kGameCameraForSkill on the camera's own object, so CameraSkill is only
				// as current as the last CameraCtrl assignment.
				_cameraSkill = ((Component)_cameraCtrl).GetComponent<kGameCameraForSkill>();
			}
		}

		public kGameCameraForSkill CameraSkill{
			// Null until CameraCtrl has been set on an object carrying kGameCameraForSkill.
			get{
				return _cameraSkill;
			}
		}
		/// <summary>
		/// Inits the this shared cool down timer.
		/// </summary>
		public void InitThisSharedCoolDownTimer(){
			// Only applies when the personal timer is below 2 seconds. Such a timer is zeroed, so
			// the shared 2-second delay becomes the wait before the next cast. A stunned, muted or
			// frightened unit keeps its timer as is.
			if(_coolDownTimer < kMaxSharedCoolDownTime){
				// The card model must exist on the same object; a missing one would throw here.
				BattleCardModel cardModel = GetComponent<BattleCardModel>();
				if(cardModel.IsMute || cardModel.IsDizzness || cardModel.IsInFear){
					_coolDownTimer = _coolDownTimer;
				}else{
					_coolDownTimer = 0.0f;
				}

				// The same value as kMaxSharedCoolDownTime, so the reported progress starts at 1
				// and falls to 0 as FixedUpdate drains it.
				_sharedCoolDownTimer = 2.0f;
			}
		}

		/// <summary>
		/// Temps the change cool down timer.
		/// </summary>
		/// <param name="thisChange">This change.</param>
		public void TempChangeCoolDownTimer(float thisChange, float maxChange){
			//如果方向相同
			if(_curCoolChange/Mathf.Abs(_curCoolChange) == thisChange/Mathf.Abs(thisChange)){
				// Once the accumulated change in this direction has reached the cap, further
				// changes in the same direction are ignored.
				if(Mathf.Abs(_curCoolChange) >= Mathf.Abs(maxChange)){
					return;
				}
				
				// Caps the step so the total does not pass the cap. Example: accumulated 1.0, cap
				// 1.5, step 0.8 gives a total of 1.8, so the step becomes 1 × (1.5 − 1.0) = 0.5.
				if(Mathf.Abs(_curCoolChange+thisChange) > Mathf.Abs(maxChange)){
					thisChange = (thisChange/Mathf.Abs(thisChange)) * (Mathf.Abs(maxChange) - Mathf.Abs(_curCoolChange));
				}
			}
			
			// When nothing has been accumulated yet, 0/0 is NaN and the direction test above is
			// false. The first change is therefore applied in full, and so is a change in the
			// opposite direction. AfterIssueProcess resets the accumulated value after each cast.
			_curCoolChange += thisChange;
			_coolDownTimer += thisChange;
		}
		
		/// <summary>
		/// 技能控制 开始：方便技能管理器调度
		/// </summary>
		public void SkillStart(){
			// Reads SubCoolDown below. Like the other GetComponent calls, it expects a
			// BattleCardModel on this object.
			BattleCardModel model = GetComponent<BattleCardModel>();
			//获取 战场UI控制器
			_uiCtrl = _armyManager.BattleFieldView.UiCtrl;
			//获取技能数据
			_model = GetComponent<SkillModel>();
			
			// A disabled skill leaves _isReady false, so neither FixedUpdate nor TriggerIssueSkill
			// will ever cast.
			if (!_model.IsEnabled) {
				return;
			}
			if(_model.skillBase == null)
			{
				Debug.LogError("error! _model.skillBase == null");
				return;
			}

			//获取技能视图
			_view = GetComponent<SkillView>();

			//把技能控制 的战场管理 赋值进去
			_view.Manager = _armyManager;

			//初始化视图
			_view.init();
			
			// The shared delay starts empty, so the first cast waits only on the personal
			// cooldown.
			_sharedCoolDownTimer = 0.0f;

			//获得最大的冷却时间
			_maxDownTimer = _model.skillBase.MaxCoolDownTime*(1.0f - model.SubCoolDown);
			//初始化当前冷却计时器
			_coolDownTimer = _maxDownTimer;
			// SubCoolDown scales the base cooldown; for example, 10 × (1 − 0.2) = 8 seconds. A
			// result of zero or less turns the skill into a once-only cast. A negative value such
			// as −3 also gives a 3-second delay before it fires.
			if (_maxDownTimer <= 0f)
			{
				_isOnce = true;
				_delayIssueSkillTime = Mathf.Abs(_maxDownTimer);
			}
			
			_isReady = true;
			// In a replay, casts come only from recorded timestamps. A unit with no record is left
			// not ready and never casts.
			if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay) {
				if (EnterBattleHelper.ReplayBattleRecords.ReplayIssueSkillRecords.ContainsKey (model.PcId)) {
					// The list is shared with the replay records rather than copied.
					_issueSkillTimeStamp = EnterBattleHelper.ReplayBattleRecords.ReplayIssueSkillRecords[model.PcId];
				} else {
					_isReady = false;
				}
			} else {
				if (DicIssueSkillRecords != null) {
					// Each non-replay battle starts with an empty record. The dictionary is
					// static, so this clears the records of all units, not just this one.
					DicIssueSkillRecords.Clear ();
				}
			}
		}
		
		public void OnBattleStoped(){
			// Pauses cooldowns and casting for this unit until OnBattleRenew.
			this._isBattleStoped = true;
		}
		public void OnBattleRenew(){
			// Besides unblocking, this gives back half the max cooldown as extra wait. Example:
			// max 8 and timer 6 gives 10, which is clamped to 8.
			this._isBattleStoped = false;
			//普通增加冷却时间会通过FixUpdate这个方法来达到冷却
			//重生之后恢复一部分 层40来给的冷却时间
			this._coolDownTimer += this._maxDownTimer/2.0f;
			// Keeps the timer from ever exceeding a full cooldown.
			if(this._coolDownTimer > this._maxDownTimer)
			{
				this._coolDownTimer = this._maxDownTimer;
			}
			
			
		}

		public void OnBattleStarted(){
			// Casting stays blocked until this is called, even when SkillStart has already run.
			this._isBattleStarted = true;
		}
		#region TARGET
		/// <summary>
		/// Searchs the target.搜索 可以释放技能的对象
		/// </summary>
		/// <returns>The target.</returns>
		private List<GameObject> SearchTarget(){
			// Instigated units pass the opponent faction instead of their own. How each faction is
			// used depends on the skill's target type inside GetTargetsByTargetType.
			BattleCardModel model = gameObject.GetComponent<BattleCardModel> ();

			// The list then goes through a range filter and then a count cap. Either step can
			// return an empty list, which PreIssueSkill treats as no target.
			CardFaction targetFaction = model.IsInstigated ? BaseAI.GetOpponentFaction (model.Faction) : model.Faction;
			//先基础 获取目标 对象群
			List<GameObject> targets = _armyManager.GetTargetsByTargetType (gameObject, _model.skillBase, null, targetFaction);
			//获取范围内目标
			List<GameObject> targetsInRange = GetTargetsInRange (targets);
			//查看 距离合格的这个对象 符合最大目标数量没？不符合就要筛选
			List<GameObject> targetByNumber = GetTargetByNumber (targetsInRange);
			// The list is one that GetTargetByNumber may have trimmed in place.
			return targetByNumber;
		}

		/// <summary>
		/// Gets the targets in range.可以释放技能的目标
		/// </summary>
		/// <returns>The targets in range.</returns>
		/// <param name="targets">Targets.</param>
		private List<GameObject> GetTargetsInRange(List<GameObject> targets){
			// Works only on the count taken here; the list must not change during the loop.
			int count = targets.Count;
			
			List<GameObject> inRangeCampTargets = new List<GameObject> ();
			if(count>0){
				for (int i = 0; i < count; i++) {
					// A single null entry empties the caller's list and returns it, so the whole
					// cast finds no target, not just that entry.
					if(targets[i]==null){
						Debug.LogError("Error: target is null but targets count = " + count);
						targets.Clear ();
						return targets;
					}
					//方法 一 采取使用 UNITY 的距离 API
					float distance = Vector3.Distance(targets[i].transform.position, this.transform.position);
					if(distance <= _model.skillBase.RangeLimit){
						inRangeCampTargets.Add(targets[i]);
					}
				}
				return inRangeCampTargets;
			}else{
				// An empty input is returned as the same object rather than a new list.
				return targets;
			}
		}
		
		/// <summary>
		/// Gets the target by number.游戏对象最大数量
		/// </summary>
		/// <returns>The target by number.</returns>
		/// <param name="targets">Targets.</param>
		private List<GameObject> GetTargetByNumber(List<GameObject> targets){
			// Removes random entries in place until the count equals MaxTargetsNumber. Example: 5
			// targets with a cap of 3 lose 2 random entries.
			if(targets.Count > _model.skillBase.MaxTargetsNumber){
				int cutCount = targets.Count-_model.skillBase.MaxTargetsNumber;
				for (int i=0; i<cutCount; i++) {
					int randomIndex = UnityEngine.Random.Range(0, targets.Count );
					// Removes by value, which for GameObject references takes out the first
					// matching occurrence.
					targets.Remove(targets[randomIndex]);
				}
			}
			return targets;
		}
		/// <summary>
		/// Resets the skill type once.重置一次性技能
		/// </summary>
		public void ResetSkillTypeOnce()
		{
			// Lets a spent once-only skill fire again and restores its delay from the max
			// cooldown.
			this._onceHasDone = false;
			this._delayIssueSkillTime = Mathf.Abs (this._maxDownTimer);
			//如果是一次性技能 让技能冷却进度归零
			if(_isOnce){
				BattleCardModel cardModel = GetComponent<BattleCardModel>();
				if(cardModel!=null)
				{
					// Reports zero progress for once-only skills; AfterIssueProcess reports 1 when
					// one fires.
					_armyManager.SetSkillCoolDownProcess(cardModel.PcId, 0.0f, 0.0f);
				}
			}
		}
		#endregion

		public void OnClickSkillIcon(){
			// A click clears the guide pause that FixedUpdate sets for the first-skill tutorial.
			BattleFieldUIController.pauseForGuide = false;
			TriggerIssueSkill (false);
		}

		public void TriggerIssueSkill(bool forceTrigger){
			// A null model means SkillStart has not run.
			if(this._model == null || _model.skillBase.ID == 0){//no skill info
				return;
			}
			if(!this._isBattleStarted){
				return;
			}
			if(this._isBattleStoped)
			{
				return;
			}
			if (!this._isReady) {
				return;
			}
			BattleCardModel cardModel = GetComponent<BattleCardModel>();
			if(cardModel.PhysicalCondition == HealthState.Dead){	//dead
				return;
			}
			if (this._onceHasDone) {		//瞬发技能放过一次后 就不能再放了 + 个人技能 最多发送一次
				return;
			}

			// The range circle appears on every attempt that passes the state gates above,
			// including attempts then refused for auto mode or cooldown.
			ShowSkillRangeIndicator ();
			// forceTrigger bypasses both the auto-mode refusal and the remaining cooldown. It does
			// not bypass the gates above or the once-only guard.
			if(!forceTrigger){
				if(_uiCtrl.IsAutoSkill && _model.IsAutoEnabled){
					return;
				}
				if(_coolDownTimer > 0){
					return;
				}
			}

			// Only the click effect is guarded against a missing button; MarkDelayClick uses it
			// directly.
			if (_skillBtnCtrl) {
				_skillBtnCtrl.playClickEffect();
			}
			//当前游戏是暂停状态时
			if(BattleFieldUIController.isPause){
				// Defers the cast until FixedUpdate sees the game unpaused, and disables the icon
				// meanwhile.
				MarkDelayClick();
				return;
			}
			// The coroutine runs on this MonoBehaviour and stops if the object is disabled or
			// destroyed.
			StartCoroutine(PreIssueSkill ());
		}

		private void MarkDelayClick(){
			// Consumed by FixedUpdate only after all of its gates pass, including the pause check.
			_needIssueForClickDelay = true;
			_skillBtnCtrl.EnableAll(false);
		}

		public void ShowIndicator(GameObject target)
		{
			//hide another indicator first if needed
			HideSkillRangeIndicator ();

			// An active indicator is left in place. A new target is therefore ignored until the
			// pool deactivates the old one.
			if(_indicator!=null && _indicator.activeSelf){
				return;
			}

			// Both indicator kinds load the same prefab once, lazily, from Resources.
			if(_indicatorPrefab == null){
				//载入 准星预置赋值
				this._indicatorPrefab = Resources.Load("ScenePrefabs/battle/SkillIndicator") as GameObject;
			}

			// Comes from the pool, so it may carry a SkillIndicator from an earlier use; one is
			// added only when missing.
			_indicator = ObjectPoolManager.CreatePooled (_indicatorPrefab);
			SkillIndicator indicatorCtrl = _indicator.GetComponent<SkillIndicator>();
			if(indicatorCtrl == null){
				indicatorCtrl = _indicator.AddComponent<SkillIndicator>();
			}
			
			BattleCardModel model = this.GetComponent<BattleCardModel>();
			// Directive and Summon skills show an arrow. Other types show a circle of the skill's
			// radius around the caster.
			if(_model.skillBase.type == SkillBaseType.Directive || _model.skillBase.type == SkillBaseType.Summon){	//指示器接收返回的 没有的时候 返回为0 说明是放单技能 作用对象 目标受击动画处理部分 @MARK
				Vector3 indicatorEndPos;
				if(_model.skillBase.TargetType == TargetType.WallOfEnemy){
					//初始化目标
					GameObject wallOfTarget = _armyManager.GetSiegeArea(model.Faction);
					indicatorEndPos = wallOfTarget.transform.position;
				}else{
					// Other skills aim at a point RangeLimit along the caster-to-target direction.
					// ProcessDirectiveSkillIssue uses the same point for its dummy target.
					Vector3 normalDir = (target.transform.position - model.Position).normalized;
					indicatorEndPos = model.Position + normalDir*(_model.skillBase.RangeLimit);
				}
				indicatorCtrl.SetIndicator(this.gameObject, SkillIndicatorType.Arrow, indicatorEndPos, _model.skillBase.Radius, _model.skillBase.RangeLimit);
			}else{
				 indicatorCtrl.SetIndicator(this.gameObject, SkillIndicatorType.Circle, Vector3.zero, _model.skillBase.Radius, _model.skillBase.Radius);
			}
		}

		private void ShowSkillRangeIndicator(){
			// Returns early while the circle is already visible, so repeated attempts do not stack
			// circles.
			if(_rangeIndicator!=null && _rangeIndicator.activeSelf){
				return;
			}

			if(_indicatorPrefab == null){
				//载入 准星预置赋值
				this._indicatorPrefab = Resources.Load("ScenePrefabs/battle/SkillIndicator") as GameObject;
			}
			
			// Uses the same prefab as ShowIndicator but a separate pooled instance.
			_rangeIndicator = ObjectPoolManager.CreatePooled (_indicatorPrefab);
			SkillIndicator indicatorCtrl = _rangeIndicator.GetComponent<SkillIndicator>();
			if(indicatorCtrl == null){
				indicatorCtrl = _rangeIndicator.AddComponent<SkillIndicator>();
			}
			
			BattleCardModel model = this.GetComponent<BattleCardModel>();
			// The radius of the circle is the skill's RangeLimit, which GetTargetsInRange also
			// uses.
			indicatorCtrl.ShowRange (this.gameObject, _model.skillBase.RangeLimit);
		}

		//技能范围显示改为永久，只有寻找不动了时，显示出来。
		private void HideSkillRangeIndicator(){
			if(_rangeIndicator!=null && _rangeIndicator.activeSelf){
				// Only deactivates; the pooled instance is reused through _rangeIndicator.
				_rangeIndicator.SetActive(false);
			}
		}

		private void HideIndicator(){
			// This targets the cached prefab reference, not the _indicator instance.
			if(_indicatorPrefab){
				_indicatorPrefab.SetActive(false);
			}
		}


		public bool IsAbleToIssueSkillForState{
			get{
				// Checked by PreIssueSkill after targets are found and before any cast state is
				// committed.
				BattleCardModel model = GetComponent<BattleCardModel>();
				
				//mute
				if(model.IsMute || model.IsInFear){
					return false;
				}
				//dizzness
				if(model.IsDizzness || model.IsPassiveDizzness){
					return false;
				}
				//knock
				if(model.IsKnocked || model.IsBlowFly){
					return false;
				}
				//invisible
				if(model.IsInvisible || model.IsHide){
					return false;
				}
				//imprison
				if(model.IsImprisoned){
					// Imprisonment blocks casting only when this skill's own affects include id
					// 69, 70 or 96; any other skill can still cast while imprisoned.
					foreach(NewSkillAffect affect in _model.SkillAffects){
						if(affect.id==69||affect.id==70||affect.id==96){
							return false;
						}
					}
				}
				// Any state not tested above allows the cast.
				return true;
			}
		}

		private void setOnceHasDownSatus(bool hasDown){
			// Has no effect on repeatable skills; only once-only skills track the done flag.
			if (this._isOnce) {
				if(!hasDown){
					// A failed attempt clears the delay, so the next retry fires without waiting
					// again.
					this._delayIssueSkillTime = 0.0f;
				}
				this._onceHasDone = hasDown;
			}
		}


		//协同处理技能
		private IEnumerator PreIssueSkill(bool isReplay = false){
			// Blocks a second coroutine after a once-only skill is already in flight or has fired.
			if (this._onceHasDone) {
				yield break;
			}
			// Set before the wait so that FixedUpdate and clicks cannot start another once-only
			// attempt during the delay.
			this.setOnceHasDownSatus (true);
			// Only negative max cooldowns wait. Zero is a once-only skill that fires immediately.
			if(_maxDownTimer<0)
			{
				yield return new WaitForSeconds(Mathf.Abs(_delayIssueSkillTime));
			}

			BattleCardModel cardModel = GetComponent<BattleCardModel>();
			CardView cardView = GetComponent<CardView>();


			// Each failure exit below clears the done flag so a once-only skill can retry later.
			if(cardModel.PhysicalCondition == HealthState.Dead){	//dead
				this.setOnceHasDownSatus(false);
				yield break;
			}
			
			// With repeatable skills nothing is yielded before AfterIssueProcess, so the cooldown
			// is reset in the same step that FixedUpdate started this coroutine.
			List<GameObject> targets = SearchTarget();
			if(targets.Count <= 0){
				// && binds tighter than ||, so the alert shows for a manual non-NPC Blue unit, or
				// for any unit whose skill is not auto-enabled, and never during a replay.
				if(!_uiCtrl.IsAutoSkill && cardModel.Faction == CardFaction.Blue && (!cardModel.IsNPC) || !_model.IsAutoEnabled){
					if(!isReplay){
						AlertManager.ShowMini (Strings._(Strings.BattleSkillNoTarget));
					}
				}
				this.setOnceHasDownSatus(false);
				yield break;
			}

			// Rejects a list that is non-empty but holds only nulls.
			bool isEmpty = true;
			foreach (GameObject targ in targets) {
				if(targ != null){
					isEmpty = false;
					break;
				}
			}
			if(isEmpty){
				if(!_uiCtrl.IsAutoSkill && cardModel.Faction == CardFaction.Blue && (!cardModel.IsNPC) || !_model.IsAutoEnabled){
					if(!isReplay){
						AlertManager.ShowMini (Strings._(Strings.BattleSkillNoTarget));
					}
				}
				this.setOnceHasDownSatus(false);
				yield break;
			}
			// A unit that cannot act keeps its ready cooldown and is retried on later steps.
			if(!this.IsAbleToIssueSkillForState){
				this.setOnceHasDownSatus(false);
				yield break;
			}
			//用于录像系统 记录释放技能次数 点击的时候 要保存 点击技能的 相对时间
			if (!isReplay) {
				// Every successful non-replay cast appends the current battle time under this
				// unit's PcId.
				if(DicIssueSkillRecords==null){
					DicIssueSkillRecords = new Dictionary<int, List<int>>();
				}
				if(!DicIssueSkillRecords.ContainsKey(cardModel.PcId)){
					List<int> issueTimeList = new List<int>();
					issueTimeList.Add(BattleFieldController.TimeSinceBattleStart);
					DicIssueSkillRecords.Add(cardModel.PcId, issueTimeList);
				}else{
					DicIssueSkillRecords[cardModel.PcId].Add(BattleFieldController.TimeSinceBattleStart);
				}
			}
			// LoadEffect never returns null, so pooling is always given a prefab.
			GameObject prefabEffect = LoadEffect (_model.skillBase.sIssueEffect);
			GameObject issueEffect = ObjectPoolManager.CreatePooled (prefabEffect);
			ArmyManager.StoreSkillEffect (this.gameObject, issueEffect);
			Transform issueEffectTrans = issueEffect.transform;
			// Parenting to the phalanx with zeroed local position and rotation makes the effect
			// follow the unit; it returns to the pool after 5 seconds.
			issueEffectTrans.parent = cardView.Phalanx.gameObject.transform;
			issueEffectTrans.localPosition = Vector3.zero;
			issueEffectTrans.localRotation = Quaternion.identity;
			ObjectPoolManager.DestroyPooled (issueEffect, 5.0f);
			//当技能音效开启时 播放一段技能 声响
			if(SoundSystem.GetInstance().IsEnableSoundEffect){
				int index = 0;
				// Picks one clip at random when several are listed. With a single clip it uses
				// index 0, which requires at least one entry.
				if(_model.skillBase.Sounds.Count > 1)
				{
					index = UnityEngine.Random.Range(0,_model.skillBase.Sounds.Count);
				}
				AudioClip skillSound = ResourceLoader.LoadSoundFromBuffer(_model.skillBase.Sounds[index]);
				if (skillSound != null) {
					//创建播放 声音 技能 release 领悟 音效
					AudioSource.PlayClipAtPoint(skillSound, transform.position, 1.0f);
				}
			}

			//公共调用部分 技能释放后处理
			AfterIssueProcess(cardModel, targets);
			
			// This random target drives the target indicator and, for directive skills, the aim.
			// The nearest target below only sets which way the unit faces.
			int targetIndex = UnityEngine.Random.Range(0, targets.Count);
			GameObject target = targets[targetIndex];
			/////////////////////找到离该卡牌最近的目标///////////////////////////////
			GameObject selectTarget = _armyManager.GetMinDistanceOne(targets, this.gameObject);
			//若找不到目标 不进行技能发射
			if(selectTarget == null){
				// The cooldown and records have already been committed, so this exit still counts
				// as a cast.
				yield break;
			}
			cardView.ForwardToTarget (selectTarget);			
			// Gap between the cast animation and the affects landing; it is measured in scaled
			// time.
			float waitSeconds = 1.2f;
			// The cinematic camera runs only for Blue units in non-replay battles with effects
			// enabled, and only when auto-skill is off or acceleration is below 2. Otherwise the
			// else branch may apply the darken-and-zoom presentation.
			if ((!_uiCtrl.IsAutoSkill || BattleAccCtrl.kAccRatio < 2) && BattleSystem.GameEffectCtrl && cardModel.Faction == CardFaction.Blue && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
			{
				SkillCameraType type = _model.skillBase.CameraType ;
				if(type!= SkillCameraType.Normal)
				{
					_skillIssueAnimation = ObjectPoolManager.CreatePooled(skillIssueEffect);
					Transform _skillIssueAnimationTrans = _skillIssueAnimation.transform;
					_skillIssueAnimationTrans.parent = cardView.Phalanx.gameObject.transform;
					_skillIssueAnimationTrans.localPosition = Vector3.zero;
					_skillIssueAnimationTrans.localRotation = Quaternion.identity;
					kGameCameraForSkill cameraSkill = _skillIssueAnimation.GetComponent<kGameCameraForSkill>();
					if(cameraSkill == null){
						cameraSkill = _skillIssueAnimation.AddComponent<kGameCameraForSkill>();
					}
					// The camera move depends on the skill's camera type; Normal skips it
					// entirely.
					cameraSkill.BeginMove(this.gameObject, ((Component)_cameraCtrl).gameObject, type, _armyManager);
				}
			}else if (cardModel.Faction == CardFaction.Blue && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe || cardModel.Appearence == DataResource.CardAppearence.GeneralOnly || cardModel.Appearence == DataResource.CardAppearence.BigBoss) {
				List<GameObject> otherArmies = _armyManager.GetAllArmies();
				// The caster is removed from the list before darkening, so only the other units go
				// dark.
				if(otherArmies.Contains(this.gameObject)){
					otherArmies.Remove(this.gameObject);
				}
				foreach (GameObject army in otherArmies) {
					CardView armyView = army.GetComponent<CardView>();
					if(armyView!=null){
						armyView.IsInDark = true;
					}
				}
				// The caster grows to 2 times its size, or 1.5 for a BigBoss, over 0.75 seconds;
				// ExcuteEndIssue shrinks it back.
				float scaleFactor = 2.0f;
				if(cardModel.Appearence == DataResource.CardAppearence.BigBoss){
					scaleFactor = 1.5f;
				}
				cardView.ScaleTo(scaleFactor, 0.75f);
				if(BattleSystem.SkillPause){
					BattleFieldUIController.pauseForSkill = true;
					_orginalTimeScale = Time.timeScale;
					// Slows the game by a factor of 1.5, for example from 1.0 to about 0.667. The
					// original scale is kept for ExcuteEndIssue to restore.
					Time.timeScale = _orginalTimeScale / 1.5f;
				}
				// WaitForSeconds uses scaled time, so when slowed this lasts about 1.5 real
				// seconds.
				StartCoroutine (EndIssue (1.0f));
			}
			// The indicator is shown for manual Blue play, or for Blue units in auto mode whose
			// skill is not auto-enabled, outside replays.
			if (!_uiCtrl.IsAutoSkill && (cardModel.Faction == CardFaction.Blue) || 
			    (!_model.IsAutoEnabled && _uiCtrl.IsAutoSkill && cardModel.Faction == CardFaction.Blue && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay))
			{
				//显示指示器
				this.ShowIndicator (target);
			}

			//设置为发送技能的状态
			cardModel.Action = ActionState.Issue;
			// Targets may die or vanish during this wait. Null entries are skipped by the
			// immediate path, and dead victims are filtered in SufferBySkillAffect.
			yield return new WaitForSeconds(waitSeconds);
			
			//受击效果
			IssueSkillAffect(cardModel, targets, targetIndex);
			if (_skillBtnCtrl) {
				_skillBtnCtrl.playClickEffect();
			}
		}
		

		private void IssueSkillAffect(BattleCardModel cardModel, List<GameObject> targets, int targetIndex){
			//自身效果
			foreach(NewSkillAffect affect in _model.SelfAffects)
			{
				// Self affects go through the same rebound check as any other affect, with this
				// unit as both caster and victim.
				SufferedByAffect (this.gameObject, affect, _model);
			}
			
			//attacker
			if(_model.skillBase.type == SkillBaseType.None){	//0 基础攻击
				// Dispatches on the skill type. Any type not listed here, Directive included,
				// takes the single-target path with the randomly chosen target.
				ProcessNoneDirectiveSkillIssue(targets);
			}
			else if(_model.skillBase.type == SkillBaseType.Immediate){	//1 瞬发
				ProcessImmediateSkill(targets);
			}
			else if(_model.skillBase.type == SkillBaseType.Summon){	//3 召唤
				ProcessSummonSkill(targets);
			}else{	//2 单技能 指向技能
				ProcessDirectiveSkillIssue(targets[targetIndex]);
			}
		}

		#region ISSUE
		//召唤技能
		//instantiate effect 2 projectie target in 0.1 seconds
		private void ProcessSummonSkill(List<GameObject> targets)
		{
			//technique summons must have spell code to generate
			Debug.Log("process summon skill!");
			// Summons load the rail effect without LoadEffect, so a missing prefab aborts instead
			// of spawning a dummy.
			GameObject prefabEffect = ResourceLoader.LoadFromBuffer(_model.skillBase.sRailEffect, typeof(GameObject)) as GameObject;
			if (prefabEffect == null) {
				Debug.LogError("Error: No Summon Effect: " + _model.skillBase.sRailEffect);
				return;
			}
			
			// MaxTargetsNumber is used here as the number of summons, not as a target cap.
			StartCoroutine(DelaySummons(prefabEffect, _model.skillBase.MaxTargetsNumber, targets));
		}
		
		//***Coroutine*** instantiate sky attack every 0.1 seconds
		private IEnumerator DelaySummons(GameObject prefabEffect, int maxNumber, List<GameObject> targets)
		{
			// Spawns one summon at a time, waiting a random 0.05 to 0.1 seconds between them. For
			// example, 3 summons take roughly 0.1 to 0.2 seconds in all.
			for (int i=0; i<maxNumber; i++) {
				GameObject effect = ObjectPoolManager.CreatePooled (prefabEffect, this.transform.position, Quaternion.identity);
				ArmyManager.StoreSkillEffect (this.gameObject, effect);
				effect.name = "SummonEffect";
				
				SummonController summonCtrl = effect.GetComponent<SummonController>();
				if(summonCtrl == null)
				{
					Debug.LogError("Error: No Summon Controller!");
					// A prefab without a SummonController stops the whole run after returning that
					// instance to the pool.
					ObjectPoolManager.DestroyPooled(effect);
					
					this.EndMove();
					yield break;
				}
				
				// Every summon gets the full target list; how it picks among them is up to the
				// SummonController.
				summonCtrl.StartIssue(_armyManager, gameObject, _model, targets);

				yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f, 0.1f)); 
			}
		}
		
		/// <summary>
		/// Processes the immediate skill.直接作用于 技能	 目标
		/// </summary>
		/// <param name="targets">Targets.</param>
		private void ProcessImmediateSkill(List<GameObject> targets)
		{
			// Applies the caster's affects to each surviving target at once; no projectile is
			// spawned.
			foreach (GameObject target in targets) {
				if(target==null){
					continue;
				}
				SkillController skillCon = target.GetComponent<SkillController>();
				if(skillCon)
				{
					// Targets without a SkillController receive nothing.
					skillCon.SufferBySkillAffect(this.gameObject, _model.SkillAffects,_model);
				}
			}
		}
		
		private void ProcessNoneDirectiveSkillIssue(List<GameObject> targets)
		{
			List<GameObject> effectsList = new List<GameObject>();
			// Spawns one projectile per target, each starting at the caster.
			for(int i=0; i<targets.Count; i++){
				GameObject target = targets[i];
				
				GameObject prefabEffect = LoadEffect(_model.skillBase.sRailEffect);
				GameObject effect = ObjectPoolManager.CreatePooled (prefabEffect, this.transform.position, Quaternion.identity);
				ArmyManager.StoreSkillEffect (this.gameObject, effect);
				effect.name = "IssueSkillEffect";
				//赋值 技能投掷控制类 把释放者和 目标对象 传到控制类里 在技能释放特效控制类中会根据这两个物体 控制运动方向，这里initskill技能
				IssueSkill skillController = effect.GetComponent<IssueSkill> ();
				if (skillController != null) {
					// Object.Destroy takes effect at the end of the frame, while the fresh
					// component added next starts now.
					UnityEngine.Object.Destroy(skillController);
				}
				skillController = effect.AddComponent<IssueSkill> ();
				// This path always passes Blue as the faction and a radius of 0, and the last
				// argument is false.
				skillController.StartIssue(_armyManager, target, this.gameObject, _model, CardFaction.Blue, 0, false);
	
				PlayRailSound(effect);
				
				effectsList.Add(effect);
			}
		}

		private void ProcessDirectiveSkillIssue(GameObject refTarget)
		{
			//技能目标对象
			BattleCardModel cardModel = GetComponent<BattleCardModel>();
			GameObject skillTarget;
			//找到对方的城门 把城门当成目标
			if(_model.skillBase.TargetType == TargetType.WallOfEnemy){
				skillTarget = _armyManager.GetSiegeArea(cardModel.Faction);
			}else{		//正常技能攻击部分
				//target可能为空
				if(refTarget == null) {
					return;
				}
				Vector3 normalDir = (refTarget.transform.position - cardModel.Position).normalized;
				Vector3 dummyTargetPos = cardModel.Position + normalDir*(_model.skillBase.RangeLimit);
				// A new scene object created for each cast and handed to IssueSkill as the aim
				// point.
				skillTarget = new GameObject("DummySkillTarget");
				skillTarget.transform.position = dummyTargetPos;	//dummy target for railgun 
			}

			//获取对面阵营 为了创建技能对象的时候给予 身份识别 技能given battle state 技能石 控制类需要
			CardFaction opponentCampFaction = BaseAI.GetOpponentFaction(cardModel.Faction);
			
			GameObject prefabEffect = LoadEffect(_model.skillBase.sRailEffect);
			// 创建技能 对象 如 斜矛刺那个场景 的特效
			GameObject effect = ObjectPoolManager.CreatePooled (prefabEffect, this.transform.position, Quaternion.identity);
			ArmyManager.StoreSkillEffect (this.gameObject, effect);
			effect.name = "IssueSkillEffect";
			
			//clear old script 技能攻击击中效果脚本控制
			IssueSkill skillController = effect.GetComponent<IssueSkill>();
			if(skillController != null)
			{
				UnityEngine.Object.Destroy(skillController);
			}
			//清除重复的
			skillController = effect.AddComponent<IssueSkill>();
			//destroy projectile at end 是用于判断 目标结束后，是否销毁投掷物   震挫弹是多目标类型的   投掷物一次性都要放出 而且不用销毁投掷物
			skillController.StartIssue(_armyManager, skillTarget, this.gameObject, _model, opponentCampFaction, _model.skillBase.Radius, true);

			PlayRailSound(effect);
		}
		
		private void PlayRailSound(GameObject effect){
			//用于技能攻击时 触发的音效   技能范围随对象不同，排序规则 rail 是导轨
			if(SoundSystem.GetInstance().IsEnableSoundEffect){
				// Uses the skill's rail sound and plays it at the projectile's spawn position.
				AudioClip skillSound = ResourceLoader.LoadSoundFromBuffer(_model.skillBase.sRailSound);
				if (skillSound != null) {
					AudioSource.PlayClipAtPoint(skillSound, effect.transform.position, 1.0f);
				}
			}
		}
		#endregion
		#region AFFECT
		/// <summary>
		/// Afters the issue process.技能释放后位移和技能释放回调
		/// </summary>
		/// <param name="cardModel">Card model.</param>
		/// <param name="targets">Targets.</param>
		private void AfterIssueProcess(BattleCardModel cardModel, List<GameObject> targets){
			//call back event
			RaiseOnIssueSkill(this.gameObject, targets, _model);
			
			// A once-only skill is marked spent and shown at full progress. Only
			// ResetSkillTypeOnce can re-arm it.
			if(_isOnce){
				this._onceHasDone = true;
				_armyManager.SetSkillCoolDownProcess(cardModel.PcId, 1.0f, 0.0f);
			}else{
				//reset timer
				_coolDownTimer = _maxDownTimer;
				// Clears the tally that TempChangeCoolDownTimer caps against, so each cooldown
				// starts with a fresh allowance.
				_curCoolChange = 0;
				
				//进行阵营 与  技能冷却  充能处理  从管理器中拿出来放到此时接口调用
				_armyManager.InitSharedCoolDownTimer(cardModel.Faction);
			}
		}

		/// <summary>
		/// Sufferes the by skill affect. 自己对自己 设置出发光环效果
		/// </summary>
		/// <param name="affects">Affects.</param>
		/// <param name="skillId">Skill identifier.</param>
		public void SufferBySkillAffect(GameObject spellCaster, List<NewSkillAffect> affects,SkillModel attackerSkillModel){
			// When set, the victim takes the skill even while its battle is stopped or while it is
			// dead.
			bool needImune = false;
			if(_isBattleStoped){
				foreach (var item in affects) {
					// While stopped, only affects with id 73 or 111 cast by another unit get
					// through.
					if(item.id == 73 || item.id == 111){
						if(spellCaster != this.gameObject){
							needImune = true;
							break;
						}
					}
				}
				if(!needImune){
					this.EndMove();
					return;
				}
			}
			//NPC数据简化之后 发技能的对象 可能会为NULL   不报错 直接落  @MARK  防止发波技能以后 被杀死 然后再收到技能效果 造成程序报错
			if(spellCaster == null)
			{
				return;
			}

			//检测状态
			BattleCardModel currCardModel = GetComponent<BattleCardModel>();
			if(currCardModel.PhysicalCondition == HealthState.Dead && !needImune){	//dead
				//加一个复活条件 防止技能生效的时候 受击之后 杀死之后 检测到 就报错了  自己已经死亡 影响后面执行程序 @MARK
				Debug.Log("Log: target have dead in the period of issuing, and the effect is no rebirth, so ignore the effect!");
				return;
			}

			// Any WillSufferSkill handler may veto the hit before effects or affects are applied.
			bool canSuffer = this.WillRaiseOnSufferSkill(spellCaster, this.gameObject, attackerSkillModel.skillBase.ID);
			if(!canSuffer){
				Debug.Log("immune the skill success!");
				return;
			}

			GameObject prefabEffect = LoadEffect(attackerSkillModel.skillBase.sSufferEffect);
			GameObject sufEffect = ObjectPoolManager.CreatePooled (prefabEffect);
			ArmyManager.StoreSkillEffect (this.gameObject, sufEffect);
			sufEffect.transform.position = this.transform.position;
			
			BattleCardModel casterCardModel = spellCaster.GetComponent<BattleCardModel>();
			
			// The hit effect is turned to face along the caster-to-victim direction; it returns to
			// the pool after 3 seconds.
			Quaternion dir = Quaternion.LookRotation(this.transform.position - spellCaster.transform.position);
			sufEffect.transform.rotation = dir;
			
			ObjectPoolManager.DestroyPooled (sufEffect, 3.0f);
			
			// An allied caster plays the victory animation on the victim; an enemy caster plays
			// the repel animation.
			if(casterCardModel.Faction == currCardModel.Faction){
				//victory animation
				currCardModel.Action = ActionState.Victory;
			}else{
				//damage animiation
				currCardModel.Action = ActionState.Repel;
			}
			
			//by order
			this.ExcuteAffectsByOrder (spellCaster, affects, attackerSkillModel);
			//中丹受击
			this.RaiseOnSufferSkill(spellCaster, this.gameObject, attackerSkillModel.skillBase.ID);
		}


		private void ExcuteAffectsByOrder(GameObject spellCaster, List<NewSkillAffect> affects, SkillModel attackerSkillModel)
		{
			//play hit sound
			if(SoundSystem.GetInstance().IsEnableSoundEffect){
				AudioClip skillSound = ResourceLoader.LoadSoundFromBuffer(attackerSkillModel.skillBase.sSufferSound);
				if (skillSound != null) {
					AudioSource.PlayClipAtPoint(skillSound, base.transform.position, 1.0f);
				}
			}

			// This block only inspects the camera type and changes nothing.
			if (attackerSkillModel != null) {
				if(attackerSkillModel.skillBase.CameraType.ToString().Contains("Shake")){
				}
			} else {
				Debug.LogError("抖动失败！ 请检查是否配置了技能！_model == null");
			}

			// Applies only enabled affects, in list order; each one may rebound separately in
			// SufferedByAffect.
			foreach (NewSkillAffect affect in affects) {
				if(affect.enabled){
					this.SufferedByAffect (spellCaster, affect, attackerSkillModel);
				}
			}
		}

		
		/// <summary>
		/// Never returns null. When effects are off, or the path does not load, it returns a new
		/// empty GameObject named dummy_effect, so pooling and parenting still work.
		/// </summary>
		public static GameObject LoadEffect(string effectPath)
		{
			GameObject prefabEffect;
			if(BattleSystem.GameEffectCtrl){
				Object loadPrefab = ResourceLoader.LoadFromBuffer(effectPath, typeof(GameObject), true);
				prefabEffect = loadPrefab as GameObject;
				if(prefabEffect == null){
					Debug.LogError("Error Effect: "+effectPath);
					prefabEffect = new GameObject();
					prefabEffect.name = "dummy_effect";
				}
			}else{
				prefabEffect = new GameObject();
				prefabEffect.name = "dummy_effect";
			}
			return prefabEffect;
		}
		


		/// <summary>
		///技能影响某个技能  
		/// </summary>
		/// <param name="victim">Victim.</param>
		public static void SufferByAffect(GameObject spellCaster, GameObject target, NewSkillAffect affect, SkillDependsElement affectDependsElement = SkillDependsElement.None, SkillAffectTriggerWay affeftTrrigerWay = SkillAffectTriggerWay.Nomal)
		{
			//in some sutation, the target is null.
			if(target==null){
				// Null targets are skipped silently; the caster, by contrast, must not be null
				// because its model is read below.
				return;
			}

			GameObject prefabEffect = LoadEffect(affect.suffer_effect);
			GameObject effect = ObjectPoolManager.CreatePooled (prefabEffect, target.transform.position, Quaternion.identity);
			ArmyManager.StoreSkillEffect (target, effect);

			CardView cardView = target.GetComponent<CardView>();
			Transform sufEffectTrans = effect.transform;
			// The target must have a CardView with a Phalanx. The effect is parented before its
			// SufferSkill is configured.
			sufEffectTrans.parent = cardView.Phalanx.transform;
			sufEffectTrans.localPosition = Vector3.zero;
			sufEffectTrans.localRotation = Quaternion.identity;
			
			//clear first, need transform parent before
			SufferSkill sufferEffect = effect.GetComponent<SufferSkill>();
			if(sufferEffect != null){
				UnityEngine.Object.Destroy(sufferEffect);
			}
			
			// A fresh SufferSkill is added, with Target and Caster set before InitWithAffect so
			// initialisation can use them.
			sufferEffect = effect.AddComponent<SufferSkill>();
			sufferEffect.Target = target;
			sufferEffect.Caster = spellCaster;
			//add 不同的过滤条件 即 特殊状态开始 关联技能是否生效
			sufferEffect.InitWithAffect(affect, affectDependsElement, affeftTrrigerWay);
			
			//用于技能受击时 触发音效
			if(SoundSystem.GetInstance().IsEnableSoundEffect){
				AudioClip skillSound = ResourceLoader.LoadSoundFromBuffer(affect.suffer_sound);
				if (skillSound != null) {
					AudioSource.PlayClipAtPoint(skillSound, effect.transform.position, 1.0f);
				}
			}
			
			BattleCardModel victimCardModel = target.GetComponent<BattleCardModel>();
			BattleCardModel casterCardModel = spellCaster.GetComponent<BattleCardModel>();

			CardView sufView = target.GetComponent<CardView>();
			//朋友闪绿光
			if(sufView){
				// Allies flash green and enemies flash white.
				if(victimCardModel.Faction == casterCardModel.Faction){
					sufView.FlashColor(PawnColorType.Green);
				}else{
					sufView.FlashColor(PawnColorType.White);
				}
			}
		}

		private void SufferedByAffect(GameObject spellCaster, NewSkillAffect affect, SkillModel casterModel){
			BattleCardModel victimModel = GetComponent<BattleCardModel>();
			BattleCardModel casterCardModel = spellCaster.GetComponent<BattleCardModel> ();
			
			SkillDependsElement rType = SkillDependsElement.None;
			// Uses the caster skill's base cooldown, before SubCoolDown. Any value of zero or less
			// ties the affect to the caster staying alive.
			if(casterModel.skillBase.MaxCoolDownTime <= 0){		//一次技能 caster.MaxCoolDownTime
				rType = SkillDependsElement.CasterAlive;
			}
			
			//判断反弹
			SkillAffectTriggerWay backType = SkillAffectTriggerWay.Nomal;
			// Rebound happens by chance through ReboundSkillRatio or always through
			// IsReboundSkill, and only for opposing factions. Affects whose name contains
			// real_damage are never rebounded.
			if(ArmyManager.IsHitByRate(victimModel.ReboundSkillRatio) || victimModel.IsReboundSkill){
				//判断 不能反弹负面技能
				if(victimModel.Faction != casterCardModel.Faction && !affect.name.Contains("real_damage")){
					if(!casterCardModel.IsImmuneReboundSkill){	//不是免反弹状态
						bool canReBound = true;
						//能不能反弹 负面技能
						if((!affect.name.Contains("damage") && casterCardModel.IsImmuneReboundNegativeSkill)){
							canReBound = false;
						}
						if(canReBound){
							SkillController casterSkillController = spellCaster.GetComponent<SkillController>();
							backType = SkillAffectTriggerWay.BeatBack;
							if(casterSkillController != null){			//如果反弹了 双方发生变化 重复执行 这个方法 反弹 当前攻击对象即 SenderCard
								//双方角色对换    如果devil:instigates change to victim
								SufferByAffect(this.gameObject, spellCaster, affect, rType, backType);
							}
						}
					}
					// Once an opposing rebound is rolled, the victim never takes this affect, even
					// if the caster was immune and nothing was sent back.
					EndMove();
					return;
				}
			}
			// The normal path applies the affect to this unit with the caster as source.
			SufferByAffect (spellCaster, this.gameObject, affect, rType, backType);
			
			EndMove();
		}

		/// <summary>
		/// Ends the issue.技能结束 10帧结束 变回报试板形式
		/// </summary>
		/// <returns>The issue.</returns>
		private IEnumerator EndIssue(float delayTime) {
			// Waits in scaled time, so it runs later in real time while the game is slowed.
			yield return new WaitForSeconds(delayTime);
			ExcuteEndIssue();
		}
		
		/// <summary>
		/// Excutes the end issue.获取所有玩家间的技能判断
		/// </summary>
		private void ExcuteEndIssue()
		{
			// Restores the time scale saved before the slow-down and releases the skill pause.
			if(BattleSystem.SkillPause){
				BattleFieldUIController.pauseForSkill = false;
				Time.timeScale = _orginalTimeScale;
			}

			// Un-darkens every unit and returns the caster to normal size over 0.5 seconds.
			List<GameObject> armies = _armyManager.GetAllArmies();
			foreach (GameObject army in armies) {
				CardView armyView = army.GetComponent<CardView>();
				if(armyView!=null){
					armyView.IsInDark = false;
				}
				if(army == this.gameObject){
					// Assumes the caster has a CardView.
					armyView.ScaleTo(1.0f, 0.5f);
				}
			}
		}
		
		/// <summary>
		/// Ends the move.
		/// </summary>
		public void EndMove()
		{
		}
		#endregion
		
		#region UNITY
		/// <summary>
		/// Update this instance. skill 释放 update的主方法
		/// </summary>
		void FixedUpdate () {
			//战斗结束了 直接return 避免继续释放
			if(BattleFieldController.IsBattleCompleted){
				// Each check below is a gate: cooldowns stop counting while the battle is over,
				// paused, disabled, not started, stopped, not ready, or the once-only skill is
				// spent.
				return;
			}
			BattleCardModel cardModel = GetComponent<BattleCardModel>();
			if(BattleFieldUIController.isPause){
				return;
			}
			if (!BattleOption.NeedIssueSkill) {
				return;
			}
			if(this._model == null || _model.skillBase.ID == 0){//no skill info
				return;
			}

			if(!_model.IsEnabled){
				return;
			}
			if(!this._isBattleStarted){
				return;
			}
			if(this._isBattleStoped)
			{
				return;
			}

			if (!this._isReady) {
				return;
			}

			if (this._onceHasDone) {		//瞬发技能放过一次后 就不能再放了
				return;
			}

			if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay){
				// Replays skip the cooldown logic entirely and cast only on the recorded battle
				// times.
				if(_issueSkillTimeStamp.Contains(BattleFieldController.TimeSinceBattleStart)){
					StartCoroutine (PreIssueSkill (true));
				}
				return;
			}
			//FixedUpdate是  Unity 3D 给每个GameObject循环执行的方法，delta 跳动时间
			if(_sharedCoolDownTimer <= 0.0f)
			{
				// The personal cooldown counts down only after the shared cooldown has run out.
				// Example: shared 0.5 and personal 3 means about 3.5 seconds until ready.
				_sharedCoolDownTimer = 0.0f;
				if(_coolDownTimer <= 0.0f)
				{
					_coolDownTimer = 0.0f;
				}else if(cardModel.IsMute || cardModel.IsDizzness || cardModel.IsInFear){		//眩晕 沉默 恐惧，不冷却
					// The timer keeps its value, so a muted, stunned or frightened unit is frozen
					// at its remaining cooldown.
					_coolDownTimer = _coolDownTimer;
				}
				else
				{
					// Uses fixedDeltaTime because this runs on the physics step.
					_coolDownTimer -= Time.fixedDeltaTime;
				}
			}else{
				_sharedCoolDownTimer -= Time.fixedDeltaTime;
			}

			if (_sharedCoolDownTimer <= 0.0f && _coolDownTimer <= 0.0f)
			{
				// Blue (enemy) units and NPCs always cast; Red units only when auto-skill is on. A
				// ready skill on such a unit retries every fixed step until a cast succeeds.
				if(cardModel.Faction == CardFaction.Blue || cardModel.Faction == CardFaction.Red && this._uiCtrl.IsAutoSkill && _model.IsAutoEnabled || 
				   (cardModel.IsNPC)){
					// For repeatable skills, a cast that succeeds resets the cooldown within this
					// same step.
					StartCoroutine(PreIssueSkill ());
				}

				//新手技能引导
				if (!cardModel.IsNPC && cardModel.Faction == CardFaction.Blue && RoleData.Own().Lv == 1 && RoleData.Own().Exp == 0) {
					StoryGuideDialogCtrl dialogCtrl = StoryGuideDialogCtrl.GetExistInstance();
					if(dialogCtrl == null && _isFirstGuideSkill){
						BattleFieldUIController.pauseForGuide = true;
						StoryGuideDialogCtrl.ShowGuide(21);
						StoryGuideDialogCtrl.JudgeAndShowNext(21, 0, _skillBtnCtrl.gameObject, null, false, false, 0, 0, null);
						_isFirstGuideSkill = false;
					}
				}
			}

			if(_needIssueForClickDelay){
				_needIssueForClickDelay = false;
				// Runs the cast deferred by MarkDelayClick. It starts even when the cooldown shows
				// as not yet finished.
				StartCoroutine(PreIssueSkill());
			}

			//set process
			if(_maxDownTimer > 0.0f)
			{
				// Once-only skills report their progress elsewhere. Here progress is shared/2
				// while the shared timer runs, for example 1.0 gives 0.5, and otherwise
				// personal/max.
				float process = 0.0f;
				if(_sharedCoolDownTimer > 0.0f)
				{
					process = _sharedCoolDownTimer/kMaxSharedCoolDownTime;
				}else{
					process = _coolDownTimer/_maxDownTimer;
				}
				// The last argument is the total remaining time, the shared and personal timers
				// added together.
				_armyManager.SetSkillCoolDownProcess(cardModel.PcId, process, _sharedCoolDownTimer+_coolDownTimer);
			}

		}
		#endregion
		
		#region Event Raise
		protected virtual void RaiseOnIssueSkill(GameObject caster, List<GameObject> targets, SkillModel skillModel){
			// A null caster raises nothing.
			if (caster == null) {
				return;
			}
			if (IssueSkill != null) {
				IssueSkill(caster, targets, skillModel);
			}
		}

		protected virtual void RaiseOnSufferSkill(GameObject caster, GameObject victim, int skillId){
			// Nothing is raised if either side is gone.
			if (caster == null || victim == null) {
				return;
			}
			if (SufferSkill != null) {
				SufferSkill(caster, victim, skillId);
			}
		}
		
		protected virtual bool WillRaiseOnSufferSkill(GameObject caster, GameObject victim, int skillId){
			// Missing parties or no handlers mean the hit is allowed.
			if (caster == null || victim == null) {
				return true;
			}
			if (WillSufferSkill != null) {
				return WillSufferSkill(caster, victim, skillId);
			}
			return true;
		}
		#endregion
	}
}
