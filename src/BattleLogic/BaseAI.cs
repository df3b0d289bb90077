/*
 * Runs one battle card's behaviour as a state machine that advances once per physics tick.
 * FixedUpdate first checks the pause, start, death, pause-flag and crowd-control conditions, then
 * counts down the attack cooldown and the impact-charge counter, and finally calls the handler for
 * the current _state. Each handler reads and writes the shared BattleCardModel (Action, Target,
 * VisibleState), asks ArmyManager about enemies, gates and the siege area, moves the card through
 * CardController, and sets the _state that the next tick will run. InitBeforeStart must run before
 * AiStart, because every handler depends on the model, manager, city and gate references it fills
 * in.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BattleLogic
{
    public class BaseAI :MonoBehaviour
    {
        private const float _maxTimeRetreating = 3.5f;

        protected AIMachineState _state;    //AI状态
        protected BattleCardModel _model;   //数据Model
        protected CardController _controller;   //行为控制器
        protected ArmyManager _armyManager; //附属于BattleFieldController

        //***********GameObject*************

        protected UnityEngine.GameObject _parent;   //父物体(Army)
        private Transform _transform;   //transform缓存


        //*****************************

        protected bool _isStartBattle;        //战斗是否已开始
        protected bool _isStopBattle;         //战斗是否已结束
        public bool IsAttacked;             //是否被攻击过


        protected GameObject _moveTarget;   //运动目标

        protected float _retreatCoolDownTimer;  //保持现状，不选择攻击新目标，保证撤退无障碍

        /// <summary>
        /// Counts FixedUpdate ticks rather than seconds. On the tick after it reaches 10 it resets
        /// to 0 and adds one ImpactCharge. Attack() zeroes it on every tick it runs, so the charge
        /// only builds while the card is in other states.
        /// </summary>
        private float _impactChargeTimer;     //冲击蓄力计时器
        protected bool _isVictory;            //战斗是否获胜

        /// <summary>
        /// With the default of 1 second and a fixedDeltaTime of 0.02, Moving re-runs the target
        /// search every 50 ticks.
        /// </summary>
        protected float _maxSearchIntervalInMoving = 1f;    //运动状态下，目标搜索的间隔
        protected float _searchIntervalInMoving;            //运动状态下，当前目标搜索计时器
        /// <summary>
        /// Starts true, so the first strike needs no wait. Attack clears it when a strike is
        /// issued, and FixedUpdate sets it again once the cooldown reaches 0. Stop uses the same
        /// flag to space out its victory actions.
        /// </summary>
        protected bool _isAttackReady = true;             //攻击准备完毕
        protected bool _isForbidAttack;           //禁止攻击(一般情况下，目标撤退死亡等情况，避免魏越白装攻击间隔没到，所以禁止攻击)

        /// <summary>
        /// Set to 1 / Agile seconds after each strike. For example, Agile 2 gives a 0.5 s wait.
        /// </summary>
        protected float _attackCoolDownTimer;  //间隔计时器

        protected GameObject _attackTarget;    //攻击目标

        /// <summary>
        /// A fraction of MaxHealthPoint. The base InitAI sets it to 0, and Attack compares
        /// HealthPoint against MaxHealthPoint times this value.
        /// </summary>
        public  float _kRetreatHPLevel;         //撤退生命比率水平
        /// <summary>
        /// FixedUpdate clears this once the cooldown falls to 1 / (4 * Agile). With Agile 2, the
        /// 0.5 s cooldown clears it at 0.125, which is after three quarters of the wait.
        /// </summary>
        protected bool _isAttacking;          //为true时表示此时正在攻击目标，并且还没完成攻击
        /// <summary>
        /// Static, so every BaseAI instance shares one value. AiStart resets it, and both the first
        /// strike and OnRevive set it.
        /// </summary>
        protected static bool _hasBeginAttackInBattle = false;  //此AI在本场战斗中,是否已经有一张战斗模卡牌进行过攻击了
        /// <summary>
        /// Set when Attack first locks onto a target. Cleared whenever Attack gives up and returns
        /// to searching or retreating.
        /// </summary>
        protected bool _isInAttackState;	  //为true时表示处于攻击目标的状态流程,为false时指正在往下一个目标移动

        private float _RetreatBackCityAmend = 5;  //撤退回城的校正量

        /// <summary>
        /// GotoStateRetreat clears this, so the first Retreat tick plans a path and later ticks
        /// only follow it.
        /// </summary>
        private bool _hasPrepareRetreat;           //为true时表示已经准备撤退了,对应Retreat方法
        private float _timeRetreating;              //撤退已经过去的时间

        protected bool _isForceRetreat;           //为tue时代表强制撤退中
        protected bool _isDefeatRetreat;      //为true时代表战败撤退,主要由于点击了战斗失败Button

        /// <summary>
        /// Until AiStart sets this, FixedUpdate returns before doing anything.
        /// </summary>
        private bool _isStartAi;              //AI开开关，调用AiStart才开
        public bool IsPaused;                 //暂停AI保持不动,胜利死亡后会暂停

        private int _victorySoundCount = 2;   //获胜叫声或者哀悼的声音拿出到AI逻辑中进行控制,播放次数为2次.



        /// <summary>
        /// Static and shared by every card. Once one charging card sees an enemy in range, every
        /// card still in StartAssult leaves the charge on its next tick.
        /// </summary>
        protected static bool _isAnyEnemyEnterOurAttackRange = false;  //侦测，有战斗开始后，是否有敌人进入我方攻击范围，一旦进入永远为true(初始值要设置为false)。控制所有卡牌是否进行包抄来攻击敌人的三个角度


        public ArmyManager Manager
        {
            get { return _armyManager; }
            set { _armyManager = value; }
        }

        public BattleCardModel Model
        {
            set { _model = value; }
        }

        public AIMachineState State
        {
            get { return _state; }
        }

        /// <summary>
        /// Needs BattleCardModel and CardController on the same GameObject, and the controller's
        /// Manager already assigned. Note that the own city is looked up as the siege area keyed by
        /// the opponent faction.
        /// </summary>
        public void InitBeforeStart()
        {
            _model = GetComponent<BattleCardModel>();
            _controller = GetComponent<CardController>();
            _armyManager = _controller.Manager;

            _ownCity = _armyManager.GetSiegeArea(GetOpponentFaction(_model.Faction));  //己方的城池持有对方的解围区域

            _enemyGate = _armyManager.GetCityGate(GetOpponentFaction(_model.Faction));  //敌方城门
            _ownGate = _armyManager.GetCityGate(_model.Faction);    //己方城门
        }




        //-----------Message------------

        public void AiStart()
        {
            // These statics are shared by all instances, so calling AiStart on any card resets
            // them for the whole battle.
            _state = AIMachineState.Idle;
            _hasBeginAttackInBattle = false;    //开关战斗，要设置false
            _isAnyEnemyEnterOurAttackRange = false; //开关战斗，要设置false
            
            _isStartAi = true;

            _isStartBattle = true;
            // Runs after the flags are set. Subclasses override InitAI to pick their own retreat
            // HP level.
            InitAI();
        }

        protected virtual void InitAI()
        {
            _kRetreatHPLevel = 0f;
        }

        public void OnBattleStarted()
        {
            _isStartBattle = true;
        }

        //战斗结束或兄弟城门会调用
        public void OnBattleStoped(bool isVictory)
        {
            // Jumps straight to Stop. From then on, FixedUpdate calls Stop() on every tick.
            _isStopBattle = true;
            _isVictory = isVictory;

            _state = AIMachineState.Stop;
        }

        //当前这个Ai，扣除生命到0死亡，或者其他道具作用死亡的函数
        public void OnDead()
        {
            // Dead() only runs on ticks where the model's PhysicalCondition is not yet Dead,
            // because FixedUpdate returns early for dead models.
            _state = AIMachineState.Dead;
        }

        //复活狀態
        public void OnRevive()
        {
            // A revived card counts as having attacked already. The state is only changed if the
            // model is actually alive.
            _hasBeginAttackInBattle = true;

            if(_model.PhysicalCondition != HealthState.Dead)
            {
                _model.Action = ActionState.Idle;
                _isStartBattle = true;
                _state = AIMachineState.SearchTarget;
            }
        }

        //标记被攻击过
        public void OnAttacked()
        {
            IsAttacked = true;
        }

        //-----------InUpdate----------

        protected virtual void Idle()
        {
            // The first tick only switches the action to Idle. The decisions below start on the
            // following tick, and are checked in priority order: battle over, then forced retreat,
            // then assault.
            if (_model.Action != ActionState.Idle)
            {
                _model.Action = ActionState.Idle;
                _model.VisibleState = "Idle";
            }          
            else
            {
                if (_isDefeatRetreat || _isStopBattle)
                {
                    _state = AIMachineState.Stop;
                    return;
                }

                if (_isForceRetreat)
                {
                    // A force-retreated card stays idle until ArmyManager reports every opponent
                    // card dead, and only then resumes searching.
                    if (_armyManager.IsAllDead(GetOpponentFaction(_model.Faction)))
                    {
                        _isForceRetreat = false;

                        GotoStateSearchTarget();
                    }

                    return;
                }

                if (_isStartBattle)
                {
                    _state = AIMachineState.StartAssult;
                }
            }
        }

        //都要求卡牌运动到中线位置,绝不到切线区域
        protected virtual void StartAssult()
        {
            // A taunted card skips the charge and goes straight to searching, where
            // SearchNewTarget returns the taunter.
            if (_model.IsRidiculed)
            {
                _state = AIMachineState.SearchTarget;
                return;
            }

            // While the charge runs, each exit below destroys the dummy target made in the else
            // branch before handing over to SearchTarget.
            if (_model.Action == ActionState.Move)
            {
                //敌人冲进我方最大有效攻击范围时，如果正在冲锋，停止冲锋。进入搜索集中过来的敌人
                if (_armyManager.IsAnyEnemyInMyAttackRange(gameObject)|| _isAnyEnemyEnterOurAttackRange)
                {
                    // Setting the static flag pulls every other charging card out of the assault
                    // as well.
                    _isAnyEnemyEnterOurAttackRange = true;
                    Destroy(_model.Target);

                    _state = AIMachineState.SearchTarget;
                    return;
                }

                // IsAttacked is cleared here, so being hit only ends the charge once.
                if (IsAttacked)
                {
                    Destroy(_model.Target);

                    _state = AIMachineState.SearchTarget;
                    IsAttacked = false;
                    return;
                }
                //抵达了冲刺目标点，前进到下一个状态
                if (_model.Faction == CardFaction.Blue)
                {
                    // Blue charges toward negative z, so z <= 0 means it has reached the centre
                    // line. Red mirrors this with z >= 0.
                    if (_model.Position.z <= 0)
                    {
                        
                        Destroy(_model.Target);

                        _state = AIMachineState.SearchTarget;
                        return;
                    }
                }
                else
                {
                    if (_model.Position.z >= 0)
                    {
                        Destroy(_model.Target);
                        _state = AIMachineState.SearchTarget;
                        return;
                    }
                }
            }
            else
            {
                //先把运动方式改变
                _model.Action = ActionState.Move;
                //创建一个Dummy Target
                var tempTarget = new GameObject("TempTarget");
                // The local named transform hides the component property, so base.transform is
                // used to parent the dummy under this card. As a child, it moves with the card and
                // stays far ahead along z, at ±9999 on the card's own x.
                Transform transform = tempTarget.transform;
                transform.parent = base.transform;
                //小兵们直接冲锋到最近的切线区域
                if (_model.Faction == CardFaction.Blue)
                {
                    transform.position = new Vector3(_model.Position.x, 0, -9999);
                }
                else
                {
                    transform.position = new Vector3(_model.Position.x, 0, 9999);
                }
                _model.Target = tempTarget;
                _moveTarget = tempTarget;
                Debug.Log("Enter StartAssult State!");
                _model.VisibleState = "StartAssult";
                
            }
        }

        protected virtual void SearchTarget()
        {
            // Runs on every tick while searching. The card stops moving and picks a target. With
            // no target it either retreats or stays in this state and tries again next tick.
            _model.VisibleState = "SearchTarget";
            if (_model.Action != ActionState.Idle)
            {
                _model.Action = ActionState.Idle;
            }

            _moveTarget = SearchNewTarget();
            if (_moveTarget != null)
            {
                _state = AIMachineState.Moving;
            }
            else
            {
                if (NeedRetreatWhenSearchNoTarget())
                {
                    GotoStateRetreat();
                }
            }
        }


		protected virtual bool NeedRetreatWhenSearchNoTarget()
		{
            // Only the z distance is compared. For example, myZ -3 and cityZ -5 give a distance of
            // 2, which is more than 1, so the card retreats toward its city.
            float myZ = _model.Position.z;
            float cityZ = _ownCity.transform.position.z;

            float dis = Mathf.Abs(cityZ - myZ);

            if (dis > 1f)
            {
                return true;
            }

			return false;
		}


#region tool


        /// <summary>
        /// Any faction other than Blue maps to Blue.
        /// </summary>
        public static CardFaction GetOpponentFaction(CardFaction faction)
        {
            if (faction == CardFaction.Blue)
            {
                return CardFaction.Red;
            }
            else
            {
                return CardFaction.Blue;
            }
        }

        //----判定可否攻击对方条件----

        public bool canAtkTheObj(GameObject obj)
        {
            //忽略高度检测，只需要平面X,Y检测是否在攻击范围内

            GameObject inAtkTarget = null;
            //Dummy Object On My City Door
            var card = obj.GetComponent<BattleCardModel>();
            // A target is accepted in three cases: a live card that is the taunter, or any live
            // card while instigated (own faction included); a live enemy card; or a non-card gate.
            // Dead cards fall through to the gate test.
            if (card && card.PhysicalCondition != HealthState.Dead)
            {
                if (obj == _model.RidiculeTarget || _model.IsInstigated)
                {
                    //卡牌被嘲讽，就请注意，面对这张牌就没得选了，追死的打啊！且这个ObjUnit必须活着
					inAtkTarget = obj;
                }
                else if (card.Faction != _model.Faction)
                {
                    inAtkTarget = obj;
                }
            }
            else if (obj == _enemyGate && _armyManager.SiegeEnable || _model.IsInstigated && obj == _ownGate)
            {
                inAtkTarget = obj;
            }

            if (inAtkTarget)
            {
                //获得距离
                var distance = Vector3.Distance(obj.transform.position, _model.Position);

                if (card != null)
                {
                    if (distance <= _model.AttackRange)
                    {
                        return true;
                    }
                }
                else
                {
                    // A gate must also lie within half the z scale of this faction's siege area.
                    // For example, AttackRange 6 with a scale of 8 gives a radius of 4, so the
                    // distance must be 4 or less.
                    var cityRadius = _armyManager.GetSiegeArea(_model.Faction).transform.localScale.z / 2;

                    if (distance <= _model.AttackRange && distance <= cityRadius)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsCard(UnityEngine.GameObject obj)
        {
            // Anything carrying a BattleCardModel counts as a card. Gates and dummy targets do
            // not.
            BattleCardModel model = obj.GetComponent<BattleCardModel>();
            if (model)
            {
                return true;
            }
            return false;
        }

        //获得目标队列中城门，若不存在返回Null
        public UnityEngine.GameObject GetCityInTargets(List<UnityEngine.GameObject> targets)
        {
            // Returns the first non-card in list order, or null for an empty list or one holding
            // only cards.
            for (int index = 0; index < targets.Count; index++)
            {
                if (!IsCard(targets[index]))
                {
                    return targets[index];
                }
            }

            return null;
        }


        //---------

        protected virtual bool JudgeNeedRetreat()
		{
			// Moving and Attack call this on every tick. The base version never asks for a
			// retreat.
			return false;
		}
        #endregion

        //------------------------
        //######Stage-Moving###########
        protected GameObject _ownCity;
        /// <summary>
        /// Filled in by InitBeforeStart. _ownCity is the retreat target, and the gates serve as
        /// fallback attack targets.
        /// </summary>
        protected GameObject _enemyGate;
        protected GameObject _ownGate;

        protected void GotoStateRetreat()
        {
            // Clearing this makes the next Retreat tick call PrepareRetreat and pick a fresh
            // destination.
            _state = AIMachineState.Retreat;
            _hasPrepareRetreat = false;
        }



        protected virtual void Moving()
        {
            // The first tick after SearchTarget finds the card idle, so the else branch either
            // switches to Attack at once or starts walking. Later ticks run the checks below in
            // order.
            if (_model.Action == ActionState.Move)
            {
                //战斗结束强制状态直接跳到Stop
                if (_isStopBattle)
                {
                    _state = AIMachineState.Stop;
                    return;
                }


                // Unity's overloaded null test also catches destroyed objects, such as a dummy
                // target removed elsewhere.
                if (!_moveTarget)
                {
                    Common.LogError("Error: _moveTarget==null!, goto search state!");
                    GotoStateSearchTarget();
                    return;
                }

                //检测对象死亡
                BattleCardModel targetModel = _moveTarget.GetComponent<BattleCardModel>();
                if (targetModel && targetModel.PhysicalCondition == HealthState.Dead)
                {
                    Debug.Log("Log: My _moveTarget have dead, goto search state!");
                    GotoStateSearchTarget();
                    return;
                }

                //检测是否被嘲讽
                if (_model.IsRidiculed && (_moveTarget != _model.RidiculeTarget))
                {
                    Debug.Log("Log: _moveTarget != _model.RidiculeTarget, goto search state.");
                    GotoStateSearchTarget();
                    return;
                }

                //连续检测，太耗CPU了，调用函数
                if (JudgeNeedRetreat())
                {
                    Debug.Log("Log: I will go to search state! (JudgeNeedRetreatWhenMoving()==true)");
                    GotoStateRetreat();
                    return;
                }

                // The interval is counted in fixed ticks' worth of time, so the search repeats
                // about once per _maxSearchIntervalInMoving seconds.
                _searchIntervalInMoving += Time.fixedDeltaTime;

                //搜索新目标
                if (_searchIntervalInMoving >= _maxSearchIntervalInMoving)
                {
                    _searchIntervalInMoving = 0;
                    //検出
                    _moveTarget = SearchNewTarget();
                    if (_moveTarget != null)
                    {
                        // Pointing the model at the new target makes the controller steer toward
                        // it.
                        _model.Target = _moveTarget;
                    }
                    else
                    {
                        Debug.Log("Log: I have losed my _moveTarget, goto search state!");
                        GotoStateSearchTarget();
                        return;
                    }
                }

                // Checked on every tick, so the card switches to Attack on the first tick its
                // target is in range.
                if (canAtkTheObj(_moveTarget))
                {
                    Debug.Log("can atk it, goto attack state.");
                    _state = AIMachineState.Attack;
                    return;
                }
            }
            else if (_model.Action != ActionState.Move)
            {
                //掛け声状態中
                if (_moveTarget == null)
                {
                    Common.LogError("Can't find the move target.");
                    _state = AIMachineState.SearchTarget;
                    return;
                }

                //SearchTargetで取得した最短target、もし到達可能なら変更の必要ないよ
                if (canAtkTheObj(_moveTarget))
                {
                    Debug.Log("can atk it, goto attack state.");
                    _state = AIMachineState.Attack;
                    return;
                }
                // The counter is reset so the first re-search comes a full interval after movement
                // starts.
                _searchIntervalInMoving = 0;
                _model.Target = _moveTarget;
                _model.Action = ActionState.Move;
                _model.VisibleState = "Moving";
            }
        }


        //好好呆着，等待攻击间隔完成
        public void ResetAtkCoolDownTimer()
        {
            // Same formula as used after a strike. FixedUpdate only counts the timer down while
            // Agile is above 0.
            _attackCoolDownTimer = 1f / _model.Agile;
        }

        protected void GotoStateSearchTarget()
        {
            _state = AIMachineState.SearchTarget;
        }


        protected virtual void Attack()
		{
            // Attack has two phases, keyed on _isInAttackState. The first tick locks a target and
            // sets the attack action; later ticks keep striking, re-target when needed, and check
            // for retreat.
            _impactChargeTimer = 0;

            //寻找新攻击目标
			if (_isInAttackState)
			{
				//当正在进行攻击的时候
				//无条件转移到战斗结束状态
				if (_isStopBattle)
				{
					_state = AIMachineState.Stop;
					return;
				}

				if (_attackTarget == null)
				{
					Common.LogError("_attackTarget == null");
					_isInAttackState = false;

					GotoStateSearchTarget();
                    return;
				}

                //检测是否被嘲讽
                if (_model.IsRidiculed && (_attackTarget != _model.RidiculeTarget))
                {
                    _isInAttackState = false;
                    GotoStateSearchTarget();
                    return;
                }


                // The card stays in attack state but idle, so it resumes striking once the flag
                // clears.
                if (_model.IsForbidAtk)
                {
                    _model.Action = ActionState.Idle;
                    return;
                }


			    if(_model.Action != ActionState.Attack)
			    {
                    _model.Action = ActionState.Attack;
			    }
                 
                
                //同一个目标不断攻击
                //同一个目标必须是我的攻击范围内的

				var atkTargetCard = _attackTarget.GetComponent<BattleCardModel>();
				if (atkTargetCard != null)
				{
                    //还有任务存在，但是攻击目标已经死亡,或者超出最大攻击范围
					float distance = Vector3.Distance(_attackTarget.transform.position, _model.Position);
					if (atkTargetCard.PhysicalCondition == HealthState.Dead  ||    distance > _model.AttackRange)
					{
						// On success this replaces _attackTarget. If it returns null, the card
						// leaves attack state.
						GameObject newTarget = SelectNewAtkTargetInAttackState();
						if (newTarget == null)
						{
                            Debug.Log("Log: target dead, or far away from me, and selected no new target. so go to search state.");

							_isInAttackState = false;
							GotoStateSearchTarget();
							return;
						}
					}
				}


                //isAttackReady 条件中包含攻击间隔时间的条件
				if (_isAttackReady)
				{
                    if (!_hasBeginAttackInBattle)
                    {
                        // The first strike of any card marks the shared static flag.
                        _hasBeginAttackInBattle = true;
                    }

                    if (_model.IsHide)  //隐身状态解除
                    {
                        // Striking reveals a hidden card.
                        _model.IsHide = false;
                    }



					_model.Target = _attackTarget;
                    _isAttackReady = false;
					// Starts the wait for the next strike. For example, Agile 0.5 gives 2 seconds.
					_attackCoolDownTimer = 1f / _model.Agile;

                    //最后刚要发出攻击动画的时候检测，此模卡是否是免疫攻击，免疫攻击则不发出攻击动画效果

                    if (!_model.IsForbidAtk)
                    {
                        _controller.OnAttacking(_attackTarget);
                        _model.IssueAttackEffect(_attackTarget);
                        // Stays true until FixedUpdate sees the cooldown fall to a quarter of its
                        // full length. While it is true, the low-HP retreat below is held back.
                        _isAttacking = true;
                    }


					// The target is re-selected after every strike. If nothing attackable is left,
					// the card drops out of attack state and searches.
					GameObject newTarget = SelectNewAtkTargetInAttackState();
					if (newTarget == null)
					{
						Debug.Log("Log: have issue a attack effect, but selected no new target. so go to search state.");

						//退出攻击状態
						_isInAttackState = false;
						GotoStateSearchTarget();
						return;
					}
				}


                // Retreat needs all of these: HP at or below the threshold, no swing in progress,
                // some enemy wanting to attack this card, and not all of those enemies under
                // attack from the own city. For example, MaxHealthPoint 1000 and a level of 0.3
                // trigger at 300 HP.
                if(_model.HealthPoint <= _model.MaxHealthPoint * _kRetreatHPLevel && !_isAttacking  &&  
                    _armyManager.IsAnyEnemyWanttoAttackMe(_model)   &&   !_armyManager.IsAllEnemyAtkMeSufferingOwnCityAtk(_model))
                {
                    Debug.Log("Log: low hp, and selected no new target, so will retreat.");
                    _isInAttackState = false;
                    GotoStateRetreat();
                    return;
                }

				//获得一个新攻击目标
                if (JudgeNeedRetreat())
                {
					Debug.Log("Log: I will go to search state! (JudgeNeedRetreatWhenMoving()==true)");
					GotoStateRetreat();
                    return;
                }
			}
			else
			{
				//当正在下一个目标行进的时候
				_model.VisibleState = "Attack";

				//新选目标
				GameObject newTarget = SelectNewAtkTargetInAttackState();
				if (newTarget == null)
				{
                    Debug.Log("Log: enter atk state just now, but selected no target. so go to search state.");

					GotoStateSearchTarget();
					return;
				}

				//修改状态为攻击 并更新相关参数
                _model.Action = ActionState.Attack;
				_isInAttackState = true;

                //将要开始攻击，准备阵型
                if (BattleOption.NeedOutOfOrderWhenAtk)
                {
                    // Uses _model.Target, which SelectNewAtkTargetInAttackState has just set.
                    GetComponent<CardView>().PreparePhalanxForAtk(_model.Target);
                }
			}
		}


        //对方要么召唤了另一个新卡牌，要么是太远了已经超出攻击范围，所以选择新的目标(必须且有攻击能力)
        private GameObject SelectNewAtkTargetInAttackState()
        {
            GameObject newTarget = null;

            if (_model.IsRidiculed)
            {
                // A taunted card may only choose its taunter. If the taunter is out of range, the
                // result below is null.
                newTarget = _model.RidiculeTarget;
            }
            else
            {
                newTarget = SearchNewTarget();
            }


            if (newTarget == null)
            {
                Debug.Log("Log: select new atk target, but it is null.");
                return null;
            }

            // _attackTarget and the model target change only when the new target passes the attack
            // test. On null they keep their old values.
            if (canAtkTheObj(newTarget))
            {
                _attackTarget = newTarget;
                _model.Target = newTarget;
                return newTarget;
            }
            else
            {
                Debug.Log("Log: select new atk target and it isn`t null, but can not atk it.");
                return null;
            }
            
        }


        //寻找最近目标(比如说，你瞬移特技飞走了，状态到search：正常选法是选择城门的，但我不是，我只寻找卡牌)

        #region SelectNewTarget

        /// <summary> 查找对方兵线.需要AI按照策略来选择这个目标，排除选择自身对象 
        /// setFlagを参考して、目標を絞り込む
        /// 不指定就是规则来做
        /// </summary>
        protected GameObject SearchNewTarget()
        {
            // Checks in priority order: taunt, forced retreat (own city), defeat retreat, then the
            // normal enemy search.
            if (_model.IsRidiculed)
            {
                return _model.RidiculeTarget;
            }

            if (_isForceRetreat)
            {
                return _ownCity;
            }

            if (_isDefeatRetreat)
            {
                // Every call here builds a new GameObject placed at grid coordinate (2, -10) for
                // this card's faction.
                var goAwayGo = new GameObject("DummySearchTarget");
                goAwayGo.transform.position = BattleCardModel.CoordinaryToPosition(new Vector2(2, -10), _model.Faction);
                return goAwayGo;
            }

            var allEnemies = _armyManager.GetEnemiesExcludeInvisible(_model);
            
            //返回敌人城门作为目标
		    GameObject enemyCity = _enemyGate;
            
            // An instigated card falls back to its own gate, matching the gate rule in
            // canAtkTheObj.
            if (_model.IsInstigated)
            {
                enemyCity = _ownGate;
            }

            GameObject newTarget = SelectPriorTarget(allEnemies, enemyCity);

			return newTarget;
        }

        /// <summary>
        /// 基礎クラスSearchはデフォルトとして最も近いobjを返す
        /// allEnemiesはポインタで送られてくるので編集を推奨しない
        /// </summary>
        public virtual GameObject SelectPriorTarget(List<GameObject> allEnemies, GameObject enemyCity)
        {
            //デフォルトは最も近い距離を探す
            //最も近いobj
            GameObject newTarget = _armyManager.GetMinDistanceOne(allEnemies, gameObject);

            // Returns the nearest enemy, otherwise the fallback gate. It returns null only when
            // there are no enemies and no gate.
            if (newTarget == null)
            {
                if (enemyCity == null)
                {
                    Debug.LogError("Error: No City Gate?");
                }
                else
                {
                    newTarget = enemyCity;
                }
            }
            return newTarget;
        }
        #endregion

        //######Stage-Retreat###########
        public void Retreat()
        {
            // A taunt cancels only a voluntary retreat. Forced and defeat retreats carry on
            // regardless.
            if (_model.IsRidiculed && !_isForceRetreat && !_isDefeatRetreat)
            {
                _state = AIMachineState.SearchTarget;
                return;
            }

            if (_hasPrepareRetreat)
            {
                // The first tick after GotoStateRetreat plans the path, and every later tick
                // follows it.
                Retreating();
            }
            else
            {
                PrepareRetreat();
                _hasPrepareRetreat = true;
            }
        }


        protected virtual Vector3 GetRetreatDestination()
        {
            Vector2 destination;
            if (_isDefeatRetreat)
            {
                // A defeat retreat always goes to grid (2, -2.5). Otherwise the card picks a
                // random column from 0 to 4 (Random.Range with int bounds excludes 5) on row 0.
                destination = new Vector2(2, -2.5f);
            }
            else
            {
                int randomNum = Random.Range(0, 5);
                destination = new Vector2(randomNum, 0);
            }


            return BattleCardModel.CoordinaryToPosition(destination, _model.Faction);
        }

        protected void PrepareRetreat()
        {
            //撤退に移動することを伝える
            Vector3 destination = GetRetreatDestination();

            // The controller walks the path. Retreating polls IsReachedLastPathNode to detect
            // arrival.
            _controller.MoveTo(destination);

            _timeRetreating = 0;
            _model.VisibleState = "Retreat";
        }

        protected virtual void Retreating()
        {
			_timeRetreating += Time.fixedDeltaTime;

			if ( _model.Action != ActionState.Move)
			{
				_model.Action = ActionState.Move;
			}

            //到达撤退目标点，进入空闲状态
            if (_controller.IsReachedLastPathNode)
            {
                // What happens on arrival depends on the kind of retreat: defeat hides the card
                // and shuts it down, forced retreat waits in Idle, and a voluntary retreat resumes
                // searching.
                if (_isDefeatRetreat)
                {
                    _armyManager.BattleField.GetComponent<BattleFieldController>().StartCloseCityGate();
                    _model.IsInvisible = true;
                    _model.IsHideAnchor = true;
                    var view = GetComponent<CardView>();
                    view.Show(false);
                    view.ShowPawns(false);
                    view.StopAudio();
                    // Disabling this component stops FixedUpdate and triggers OnDisable, which
                    // unsubscribes from BattleStop.
                    this.enabled = false;
                }
                else if (_isForceRetreat)
                {
                    _state = AIMachineState.Idle;
                }
                else
                {
                    GotoStateSearchTarget();
                }
            }
            else
            {
                // Forced and defeat retreats cannot be cut short on the way.
                if (_isForceRetreat || _isDefeatRetreat)
                {
                    return;
                }

                // A voluntary retreat ends early when no enemy wants this card, or when all such
                // enemies are under fire from the own city.
                if (_armyManager.IsAllEnemyAtkMeSufferingOwnCityAtk(_model) || !_armyManager.IsAnyEnemyWanttoAttackMe(_model))
                {
                    GotoStateSearchTarget();

                    //为了让飞行的目标，其他的手下，直接进入Search状态
                    _controller.IsReachedLastPathNode = true;
                }
            }

        }

        //-------死亡-------

        protected virtual void Dead()
        {
            //如果活动状态不会被设置成攻击,只有已经没有血条的角色才会死亡

            if (_model.Action != ActionState.Dead)
            {
                // Sets the Dead action once and keeps logging on each tick it runs.
                _model.Action = ActionState.Dead;
            }

            //这个Ai的单位挂了
            Debug.Log("I'm dead.");
        }

        //-------战斗结束座位根据是否获胜进行的胜利或失败音效播放------
        protected virtual void Stop()
        {
            // Only living cards act here. A winning Blue card plays up to two Victory actions,
            // spaced by the attack cooldown.
            if (_model.PhysicalCondition != HealthState.Dead)
            {
                if (_model.Faction == CardFaction.Blue && _isVictory)   //仅己方为胜利方
                {
                    if (_isAttackReady && _victorySoundCount > 0)
                    {
                        _isAttackReady = false;
                        _attackCoolDownTimer=1f/_model.Agile;
                        _model.Action = ActionState.Victory;

                        _victorySoundCount--;
                    }
                }
                else if(_model.Faction == CardFaction.Blue && !_isVictory && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)  //仅己方为失败方
                {
                    // The count starts at 2 and the test is >= 0, so this branch fires at counts
                    // 2, 1 and 0.
                    if (_isAttackReady && _victorySoundCount >= 0)
                    {
                        _isAttackReady = false;
                        _attackCoolDownTimer = 1f / _model.Agile;
                        _model.Action = ActionState.Victory;

                        _victorySoundCount--;
                    }
                }
                else if (!_model.IsInvisible)
                {
                    // Every other living card hands itself to ArmyManager.DefeatRetreat. Invisible
                    // cards, such as one a finished defeat retreat has hidden, are skipped.
                    var selfList = new List<GameObject>();
                    selfList.Add(gameObject);
                    _armyManager.DefeatRetreat(selfList);
                }
            }
        }



        //----------

        public void ResetAi()
        {
            // _hasPrepareRetreat is left as it is, so a card sent back to Retreat keeps following
            // its existing path plan.
            _state = AIMachineState.SearchTarget;

            if (_isForceRetreat || _isDefeatRetreat)
            {
                _state = AIMachineState.Retreat;
            }
        }


        //特技强制撤退
        public void ForceRetreat()
        {
            _isForceRetreat = true;

            // If the card is already retreating, its current path is kept, and only the arrival
            // handling changes to the forced-retreat case.
            if (_state != AIMachineState.Retreat)
            {
                GotoStateRetreat();
            }
        }


        
        public void ReleaseForceRetreat()
        {
            _isForceRetreat = false;
            // Marking the path as finished stops Retreating from treating the card as still en
            // route. ResetAi then sends it to search, unless a defeat retreat is under way.
            _controller.IsReachedLastPathNode = true;
            ResetAi();
        }

        public bool IsDefeatRetreat
        {
            get { return _isDefeatRetreat; }
        }

        public void DefeatRetreat()
        {
            // Opens the gate, then sets the flag that makes SearchNewTarget, GetRetreatDestination
            // and Retreating take their defeat branches.
            _armyManager.BattleField.GetComponent<BattleFieldController>().OpenCityGate(true);
            
            _isDefeatRetreat = true;
            // Doubles the normal speed. For example, NormalVolecity 3 gives a RealMoveSpeed of 6.
            _model.RealMoveSpeed = _model.NormalVolecity * 2;

            GotoStateRetreat();
        }




        #region messageUpdate

        void FixedUpdate()
        {
            // The guards run in order. Any of them freezes the whole tick, including the cooldown
            // and the impact counter.
            if (BattleFieldUIController.isPause)
            {
                return;
            }

            if (!_isStartAi)
            {
                return;
            }

            if (_model.PhysicalCondition == HealthState.Dead)
            {
                return;
            }
            
            if (IsPaused)
            {
                return;
            }

            // Crowd-control effects freeze the card entirely, so its attack cooldown does not run
            // down while they last.
            if (_model.IsBlowFly || _model.IsInFear || _model.IsKnocked || _model.IsDizzness)
            {
                return;
            }

           

            // The cooldown only ticks while Agile is positive, so an Agile of 0 never becomes
            // attack-ready again through this path.
            if (_attackCoolDownTimer > 0 && _model.Agile>0)
            {
                if (_model.IsKnocked)
                {
                    _attackCoolDownTimer = 1f / _model.Agile;
                    return;
                }
                else
                {
                    _attackCoolDownTimer -= Time.fixedDeltaTime;
                }

                // For example, with Agile 2 this fires once the timer is at or below 0.125 s.
                if (1f / (_model.Agile*4) >=_attackCoolDownTimer)//攻撃終了した瞬間
                {
                    _isAttacking = false;
                }

                if (0 >= _attackCoolDownTimer)
                {
                    _isAttackReady = true;
                }
            }


            if (_impactChargeTimer < 10)
            {
                _impactChargeTimer++;
            }
            else
            {
                _impactChargeTimer = 0;
                _model.ImpactCharge += 1;
            }

			// Only one handler runs per tick. Any state value not listed falls back to Idle.
			switch (_state)
			{
				case AIMachineState.Idle:
					{
						Idle();
						break;
					}
				case AIMachineState.StartAssult:
					{
						StartAssult();
						break;
					}
				case AIMachineState.SearchTarget:
					{
						SearchTarget();
						break;
					}
				case AIMachineState.Moving:
					{
						Moving();
						break;
					}
				case AIMachineState.Attack:
					{
						Attack();
						break;
					}
				case AIMachineState.Retreat:
					{
						Retreat();
						break;
					}
				case AIMachineState.Dead:
					{
						Dead();
						break;
					}
                case AIMachineState.Stop:
                    {
                        Stop();
                        break;
                    }
				default:
					{
						Idle();
						break;
					}
			}
            


        }

        #endregion


        #region Facade

        private void OnEnable()
		{
			// BattleStop is a static event, so it is paired with OnDisable to stop disabled or
			// destroyed cards from receiving it.
			BattleFieldController.BattleStop += HandleBattleFieldCotrollerBattleStop;
		}

		private void OnDisable()
		{
			BattleFieldController.BattleStop -= HandleBattleFieldCotrollerBattleStop;
		}

		void HandleBattleFieldCotrollerBattleStop(
			bool isVictory,
			List<GameObject> armies,
			LevelModel level,
			bool siegeEnabel)
		{
			// Only the victory flag is used. The army list, level and siege flag are ignored.
			OnBattleStoped(isVictory);
		}
		#endregion
    }
}
