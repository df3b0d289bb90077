/*
 * Each instance is a per-unit Unity component that routes incoming damage and healing through
 * type-specific reduction steps and drives the unit's waypoint movement, AI startup and death and
 * revive bookkeeping. Static events let other systems rewrite or react to each step. OnDamageInput
 * adds the HP-ratio bonus and the subdue relation, lets ArmyWillDamage listeners change the
 * amount, then picks a Process*Damage method by DamageType; it records the hit, raises
 * ArmyDamaged, commits HealthPoint and raises the death events. On every physics step FixedUpdate
 * advances the path, logs positions in live battles and, in Replay battles, reapplies logged
 * positions, damage and heals whose timestamp matches. The static log dictionaries are shared by
 * all instances and are cleared in OnStartBattle; Manager must be set before InitAi runs or a path
 * finishes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using BattleLogic;
using System;
using System.Globalization;

namespace BattleLogic
{
    /// <summary>
    /// 卡牌的控者，主要功能有受伤／治疗／搜敌／通知AI等,Unity平台实现
    /// </summary>
    public class  CardController : MonoBehaviour
    {
        /// <summary>
        /// Speed forced onto the model during the entry walk in MoveAlongStartPath; OnStartBattle
        /// later replaces it with NormalVolecity.
        /// </summary>
        private const float kStartVelocity = 20;
        private BattleCardModel  _model;
        private ArmyManager     _armyManager;
        /// <summary>
        /// Remaining waypoints in world space. Index 0 is the current destination that _tempTarget
        /// sits on, and NextPathPoint removes it once it is reached or its timer runs out.
        /// </summary>
        private List<Vector3>   _pathPackage = new List<Vector3>();
        private Transform       _thisTransform = null;
        private BaseAI          _ai;
        private GameObject      _prevTarget;
        /// <summary>
        /// Counts consecutive OnAttacking calls against _prevTarget: 0 on the first hit on a new
        /// target, 1 on the second, and so on.
        /// </summary>
        private int             _continuousCount;
        private int             _replayDeadTime = -1;
        private int             _replayReviveTime = -1;
        /// <summary>
        /// Set once by OnStartBattle. It decides whether InitAi may rebuild the AI, gates position
        /// logging and replay, and tells NextPathPoint whether finishing a path is still pre-battle
        /// setup.
        /// </summary>
        private bool            _hasStart = false;
        /// <summary>
        /// Set by OnStopBattle; from then on UpdatePathPackage keeps moving only while the AI
        /// reports IsDefeatRetreat.
        /// </summary>
        private bool            _isBattleStoped = false;
        /// <summary>
        /// True when there is no active path. It starts true so UpdatePathPackage does nothing
        /// until MoveAlongPath clears it.
        /// </summary>
        private bool            _isReachedLastPathNode = true;

        #region 位置回放信息
        /// <summary>
        /// 记录字典
        /// </summary>
        public static Dictionary<int, List<string>> DicPositionRecords;
        /// <summary>
        /// Replay positions for this unit, loaded by PcId in OnStartBattle; ReplayPostion removes
        /// each entry once it has been applied.
        /// </summary>
        private List<PositionRecord> _positionRecords;
        #endregion

        #region 伤害记录
        /// <summary>
        /// Shared by every controller and keyed by the victim's PcId; each string is a
        /// DamageRecord.Serialize result added by RecordDamage.
        /// </summary>
        public static Dictionary<int, List<string>> DamageRecords;
        /// <summary>
        /// Replay damage entries for this unit, taken from EnterBattleHelper in OnStartBattle;
        /// ReplayDamage applies every entry whose timestamp equals the current battle time.
        /// </summary>
        private List<DamageRecord> _lstDamageRecord;
        #endregion

        #region 恢复记录
        /// <summary>
        /// Shared heal log keyed by the healed unit's PcId, filled by RecordRecover with
        /// RecoverRecord.Serialize strings.
        /// </summary>
        public static Dictionary<int, List<string>> RecoverRecords;
        /// <summary>
        /// Replay heals for this unit; ReplayRecover applies and removes at most one entry per
        /// physics step.
        /// </summary>
        private List<RecoverRecord> _lstRecoverRecord;
        #endregion
        /// <summary>
        /// Empty GameObject used as the movement target. MoveAlongPath and NextPathPoint place it
        /// on the next waypoint and assign it to Model.Target, and DestroyThis destroys it.
        /// </summary>
        private GameObject  _tempTarget;
        /// <summary>
        /// Seconds left before the current waypoint is given up, set to 1.5 times the straight-line
        /// travel time: 10 units at MoveSpeed 5 gives 3 seconds.
        /// </summary>
        private float _timer4MoveAlong;

        #region Event Handlers
        /// <summary>
        /// Subscribers return the damage to use. With several subscribers the multicast call yields
        /// only the last one's return value.
        /// </summary>
        public delegate int  OnArmyWillDamageEventHandler(GameObject victim, GameObject attacker, 
            int damage, DamageType type);
        /// <summary>
        /// The returned value is compared against the level's monster_minblood in OnDamageInput to
        /// decide whether a boss hit is dropped.
        /// </summary>
        public delegate int OnBossWillDamageEventHandler(GameObject victim, int damage);
        public delegate void OnArmyDamagedEventHandler(GameObject victim, GameObject attacker, 
            int damage, DamageType type);
        public delegate void OnArmyWillDeadEventHandler(GameObject victim, GameObject attacker);
        public delegate void OnArmyDeadEventHandler(GameObject victim, GameObject attacker);
        /// <summary>
        /// Subscribers return the heal amount actually applied; as with the damage event, only the
        /// last subscriber's result survives.
        /// </summary>
        public delegate int  OnArmyRecoverEventHandler(GameObject target, int healthPoint);
        public delegate void OnArmyClearNegtiveAffectHandler(GameObject target);
        public delegate void OnArmyContinuousAttackSameTargetHandler(GameObject victim,GameObject attacker,int continuousCount);
        public delegate void OnArmyClearContinuedDamageAffectHandler(GameObject target);
        /// <summary>
        /// These events are static, so one subscription hears every unit; handlers tell units apart
        /// by the victim or target argument.
        /// </summary>
        public static event OnArmyWillDamageEventHandler ArmyWillDamage;
        public static event OnBossWillDamageEventHandler BossWillDamage;
        public static event OnArmyDamagedEventHandler    ArmyDamaged;
        public static event OnArmyWillDeadEventHandler   ArmyWillDead;
        public static event OnArmyDeadEventHandler       ArmyDead;
        public static event OnArmyRecoverEventHandler    ArmyRecover;
        public static event OnArmyClearNegtiveAffectHandler ArmyClearNegativeAffect;
        public static event OnArmyContinuousAttackSameTargetHandler ArmyContinuousAttackSameTarget;
        public static event OnArmyClearContinuedDamageAffectHandler ArmyClearContinuedDamageAffect;
        #endregion

        public BattleCardModel Model
        {
            get
            {
                return _model;
            }
        }
        /// <summary>
        /// Besides storing the manager, the setter hands it to the PassiveSkillHandler on the same
        /// GameObject, which must exist or the setter throws.
        /// </summary>
        public ArmyManager Manager
        {
            get
            {
                return _armyManager;
            }
            set
            {
                _armyManager = value;
                GetComponent<PassiveSkillHandler>().Manager = value;
            }
        }

        #region  UNITY METHODS

        /// <summary>
        /// Caches the transform and the model in Awake, so Model is usable by other components from
        /// their Start onward.
        /// </summary>
        void Awake()
        {
            _thisTransform = transform;
            _model = GetComponent<BattleCardModel>();
        }

        /// <summary>
        /// Destroys the movement target object, then leaves destruction of the unit itself to
        /// CardView.
        /// </summary>
        public void DestroyThis()
        {
            if (_tempTarget != null)
            {
                Destroy(_tempTarget);
            }
            var cardView = GetComponent<CardView>();
            cardView.DestroyThis();
        }
        #endregion

        #region aspects of a army
        /// <summary>
        /// 走一段开始的路
        /// </summary>
        public void MoveAlongStartPath()
        {
            // Entry walk of three waypoints: the faction's map point (2, -0.5), then a point at
            // the born x that keeps the start z, then the born position itself. The unit first
            // moves sideways and then straight in.
            _model.RealMoveSpeed = kStartVelocity;
            List<Vector3> pathPack = new List<Vector3>();
            Vector3 startPos = BattleCardModel.CoordinaryToPosition(new Vector2(2, -0.5f), _model.Faction);
            pathPack.Add(startPos);
            pathPack.Add(new Vector3(_model.BornPosition.x, 0, startPos.z));
            pathPack.Add(_model.BornPosition);
            MoveAlongPath(pathPack);
        }
        /// <summary>
        /// Goes through Teleport without ignoring imprisonment, so an imprisoned or hidden unit
        /// stays put, but the path flag is set true either way.
        /// </summary>
        public void InstantBorn()
        {
            Teleport(_model.BornPosition, false);
            _isReachedLastPathNode = true;
        }

        /// <summary>
        /// Before the battle starts an existing AI component is destroyed and rebuilt, so AI
        /// changes take effect. After the start, an existing AI is kept and the call does nothing.
        /// </summary>
        public void InitAi()
        {
            AiType aiType = _model.TypeOfAi;

            if (_ai != null)
            {
                if (!_hasStart)
                {
                    Destroy(_ai);
                }
                else
                {
                    return;
                }
            }
            // AddComponent(string) resolves the component by type name, so each AiType member name
            // must match a BaseAI subclass.
            _ai = (BaseAI)gameObject.AddComponent(aiType.ToString());      
            _ai.InitBeforeStart();
            
            // The AI indicator is shown only for player units, only before the battle starts, and
            // never in GuardJianGe battles.
            if (_model.Faction == CardFaction.Player 
                && !_hasStart
                && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe)
            {
                GameObject aiIndicatorTarget = null;
                // ExAIProtectWeak points at the lowest-health friendly unit. If that unit is still
                // walking in, a new marker object is placed at its born position instead.
                if (aiType == AiType.ExAIProtectWeak)
                {
                    GameObject minHealth = _armyManager.GetMinHealthByFaction(_model.Faction, true, null, false);
                    if (minHealth.GetComponent<CardController>().IsReachedLastPathNode)
                    {
                        aiIndicatorTarget = minHealth;
                    }
                    else
                    {
                        aiIndicatorTarget = new GameObject();

                        Vector3 enemyBirthPosition = minHealth.GetComponent<BattleCardModel>().BornPosition;
                        aiIndicatorTarget.transform.position = enemyBirthPosition;
                    }
                }
                else if (aiType == AiType.ExAIRetreat)
                {
                    // ExAIRetreat points at a new marker at the unit's own x with y and z set to
                    // 0.
                    aiIndicatorTarget = new GameObject();
                    aiIndicatorTarget.transform.position =new Vector3( _model.Position.x,0.0f,0);
                }
                else
                {
                    // Every other AI type points at the target the AI would pick first from the
                    // non-invisible enemies and the faction's siege area.
                    aiIndicatorTarget = _ai.SelectPriorTarget(_armyManager.GetEnemiesExcludeInvisible(_model), _armyManager.GetSiegeArea(_model.Faction));
                }
                CardView cardView = GetComponent<CardView>();
                cardView.ShowAiIndicator(aiIndicatorTarget);
            }
        }

        /// <summary>
        /// Hides the pre-battle indicator, creates the AI if InitAi has not run yet, then starts
        /// it.
        /// </summary>
        public void StartAI()
        {
            CardView cardView = GetComponent<CardView>();
            cardView.HideAiIndicator();
            if (_ai == null)
            {
                InitAi();
            }
            _ai.AiStart();
        }
        public void OnSearchTarget(GameObject target)
        {

        }

        public void OnMove()
        {

        }

        public void OnAttack()
        {

        }
        public void OnRetreat()
        {

        }

        /// <summary>
        /// Kills outright: HealthPoint is zeroed before ArmyWillDead, so listeners already see 0.
        /// Because listeners run arbitrary code, the state is checked again afterwards, and
        /// ArmyDead is not raised from here if the unit is already Dead.
        /// </summary>
        public void OnDeadEffectInput(GameObject caster)
        {
            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army have been dead!");
                return;
            }
            _model.HealthPoint = 0;
             
            RaiseOnWillDead(gameObject, caster);

            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army have been dead!");
                return;
            }
            RaiseOnDead(gameObject, caster);
        }

        /// <summary>
        /// Order matters here. Blindness zeroes the hit before the rebound is computed, so blinded
        /// attackers take no rebound. The rebound is computed before immunity, armor and shield,
        /// then come knockback, injuries, armor, shield, extra damage and vampire healing.
        /// </summary>
        private int ProcessNormalDamage(GameObject attacker, int damage)
        {
            int trueDamage = damage;
            BattleCardModel attackerInfo = attacker.GetComponent<BattleCardModel>();
            CardController attackerController = attacker.GetComponent<CardController>();

            // 致盲状态，无法造成伤害
            if (attackerInfo.IsBlindness)
            {
                trueDamage = 0;
            }

            // 承受伤害时，对占方造成伤害
            if (_model.IsReboundDamage == true 
                && attackerInfo.IsImmueReboundDamage == false /*破盾者*/)
            {
                // Rebound = subdue relation × incoming damage × ReboundDamageRatio, rounded by
                // adding 0.5. With relation 1.2, damage 100 and ratio 0.3 this is 36.5, truncated
                // to 36. It is sent as BeatBack, and ProcessBeatBackDamage never rebounds again,
                // so rebounds cannot bounce back and forth.
                int reboundDamage = 0; // 反弹伤害

                if (attackerInfo)
                {
                    reboundDamage = (int)(_armyManager.GetSubdueRalation(_model, attackerInfo) * trueDamage
                    * _model.ReboundDamageRatio + 0.5f);

                    // 道士的亡灵无形术减伤
                    if (attackerInfo.IsInSubNomalDamage)
                    {
                        // Cuts the rebound by the attacker's SubNomalDamageRatio: 36 at ratio 0.5
                        // loses 18 and leaves 18.
                        reboundDamage -= (int)(attackerInfo.SubNomalDamageRatio * reboundDamage);
                    }
                }

                if (attackerController && reboundDamage > 0)
                {
                    attackerController.OnDamageInput(gameObject, reboundDamage, DamageType.BeatBack);
                }
            }
            // 免疫普通攻击，攻击时不受伤害
            if (_model.IsImmuneAttack)
            {
                // Immunity zeroes the hit only after the rebound has already been sent, so the
                // attacker still takes rebound damage.
                trueDamage = 0;
            }

            // 击退
            if (attackerInfo != null && (attackerInfo.IsAppendKnockback ||
                ArmyManager.IsHitByRate(attackerInfo.AppendKnockbackRatio, 100)) )
            {
                // Knockback fires on the always-on flag or on a winning IsHitByRate roll. It
                // applies even when the hit itself has been zeroed.
                _model.KnockBack(attacker, attackerInfo.AppendKnockbackDistance);
            }

            // 致伤
            if (_model.IsInInjuries)
            {
                // Injuries scale the hit up: 100 with InjuriesRatio 0.2 becomes 120.
                trueDamage = (int)(trueDamage * (1 + _model.InjuriesRatio));
            }

            // 计算减伤
            if (attackerInfo && !attackerInfo.IsAppendIgnoreArmor &&!ArmyManager.IsHitByRate(attackerInfo.IgnoreArmorRatio, 100)) // 破甲者不计算防御
            {
                // Effective armor is Armor minus the attacker's penetration, floored to 1 when it
                // is 0 or less. Damage is multiplied by 100/(100+armor): 120 against armor 50
                // gives 80, and 100 against the floor of 1 gives 99. The whole step is skipped
                // when the attacker ignores armor by flag or by winning the IgnoreArmorRatio roll.
                float armor = _model.Armor - attackerInfo.ArmorChuantou;
                armor = armor <= 0 ? 1 : armor;

                trueDamage = (int)(trueDamage * (100 / (100 + armor)));
                if (trueDamage < 0)
                {
                    trueDamage = 0;
                }
            }

            // 受击时，伤再消盾，盾为0时则把伤害漏掉
            if (_model.IsInSheild)
            {
                // The shield absorbs first and the overflow passes through. Shield 30 against 80
                // leaves shield −50, so 50 damage passes and the shield is set to 0. Shield 100
                // against 80 leaves 20 shield and 0 damage.
                _model.SheildValue = _model.SheildValue - trueDamage;
                if (_model.SheildValue <= 0)
                {
                    trueDamage = Mathf.Abs(_model.SheildValue);
                    _model.SheildValue = 0;
                }
                else
                {
                    trueDamage = 0;
                }
            }
            // 额外伤害
            if (attackerInfo != null && attackerInfo.IsIssueExtraDamage)
            {
                // Extra damage is added after armor and shield, so neither reduces it, and it
                // applies even to a target immune to attacks.
                trueDamage += attackerInfo.ExtraDamage;
            }

            // 吸血
            if (attackerInfo != null && attackerInfo.IsVampire)
            {
                // Heals the attacker by the truncated final damage × VampireRatio, extra damage
                // included. It goes through OnRecoverInput, so forbid-recover and the replay rules
                // apply to it.
                int recover = (int)(trueDamage * attackerInfo.VampireRatio);
                attackerController.OnRecoverInput(recover, false);
            }

            if (trueDamage > 0)
            {
                // OnAttacked is called only when damage remains after every reduction.
                _model.OnAttacked();//被动技能，记录受伤总量
            }
            return trueDamage;
        }
        /// <summary>
        /// A null attacker yields 0 before any rebound. Unlike ProcessNormalDamage, the rebound
        /// here ignores the attacker's IsImmueReboundDamage, and OnAttacked is not called.
        /// </summary>
        private int ProcessSkillDamage(GameObject attacker, int damage)
        {
            int trueDamage = damage;

            if (attacker == null)
            {
                return 0;
            }
            BattleCardModel attackerInfo = attacker.GetComponent<BattleCardModel>();
            CardController attackerController = attacker.GetComponent<CardController>();

            if (_model.IsReboundSkillDamage == true)
            {
                int reboundDamage = 0; // 反弹伤害

                if (attackerInfo)
                {
                    // Same rebound formula as normal damage but with ReboundSkillDamageRatio,
                    // reduced by the attacker's SubReboundSkillDamageRatio.
                    reboundDamage = (int)(_armyManager.GetSubdueRalation(_model, attackerInfo) * trueDamage
                        * _model.ReboundSkillDamageRatio + 0.5f);

                    // 道士的亡灵无形术减伤
                    if (attackerInfo.IsInSubReboundSkillDamage)
                    {
                        reboundDamage -= (int)(attackerInfo.SubReboundSkillDamageRatio * reboundDamage);
                    }
                }

                if (attackerController && reboundDamage > 0)
                {
                    attackerController.OnDamageInput(gameObject, reboundDamage, DamageType.BeatBack);
                }
            }
            // Skill immunity returns 0 after the rebound has been sent.
            if (_model.IsImmuneSkillDamage)
            {
                return 0;
            }
            // 致伤
            if (_model.IsInInjuries)
            {
                trueDamage = (int)(trueDamage * (1 + _model.InjuriesRatio));
            }
            // 计算减伤
            float skillArmor = _model.SkillArmor - attackerInfo.SkillArmorChuantou;
            // Negative skill armor is clamped to 0 here, not 1, so zero armor leaves the hit
            // unchanged. The integer hit is multiplied by 100 before the float division: 200
            // against skill armor 100 is 20000/200 = 100.
            skillArmor = skillArmor < 0 ? 0 : skillArmor;
            trueDamage = (int)(trueDamage * 100 / (100 + skillArmor));
            if (trueDamage < 0)
            {
                trueDamage = 0;
            }
            // 受击时，伤再消盾，盾为0时则把伤害漏掉
            if (_model.IsInSheild)
            {
                // Same shield rule as for normal hits: the shield absorbs first and only the
                // overflow passes through.
                _model.SheildValue = _model.SheildValue - trueDamage;
                if (_model.SheildValue <= 0)
                {
                    trueDamage = Mathf.Abs(_model.SheildValue);
                    _model.SheildValue = 0;
                }
                else
                {
                    trueDamage = 0;
                }
            }
            return trueDamage;
        }

        /// <summary>
        /// 反击伤害
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="damage"></param>
        /// <returns></returns>
        private int ProcessBeatBackDamage(GameObject attacker, int damage)
        {
            // Rebound damage received: no further rebound, injuries or OnAttacked. Skill immunity
            // blocks it entirely, and otherwise it uses skill armor and the shield like skill
            // damage.
            BattleCardModel attackerInfo = attacker.GetComponent<BattleCardModel>();

            if (_model.IsImmuneSkillDamage)
            {
                return 0;
            }
            int trueDamage = damage;
           
            // 计算减伤
            float skillArmor = _model.SkillArmor - attackerInfo.SkillArmorChuantou;
            skillArmor = skillArmor < 0 ? 0 : skillArmor;

            trueDamage = (int)(trueDamage * 100 / (100 + skillArmor));
            if (trueDamage < 0)
            {
                trueDamage = 0;
            }
            // 受击时，伤再消盾，盾为0时则把伤害漏掉
            if (_model.IsInSheild)
            {
                _model.SheildValue = _model.SheildValue - trueDamage;
                if (_model.SheildValue <= 0)
                {
                    trueDamage = Mathf.Abs(_model.SheildValue);
                    _model.SheildValue = 0;
                }
                else
                {
                    trueDamage = 0;
                }
            }
            return trueDamage;
        }

        /// <summary>
        /// Siege hits check attack immunity first, then apply injuries. They use the full Armor
        /// with no penetration and no floor, then the shield, and call OnAttacked when damage
        /// remains.
        /// </summary>
        private int ProcessSiegeDamage(GameObject attacker, int damage)
        {
            // 免疫攻击
            if (_model.IsImmuneAttack)
            {
                return 0;
            }

            int trueDamage = damage;

            // 致伤
            if (_model.IsInInjuries)
            {
                trueDamage = (int)(trueDamage * (1 + _model.InjuriesRatio));
            }
            // 计算减伤
            float armor = _model.Armor;
            trueDamage = (int)(trueDamage * 100 / (100 + armor));
            if (trueDamage < 0)
            {
                trueDamage = 0;
            }

            // 受击时，伤再消盾，盾为0时则把伤害漏掉
            if (_model.IsInSheild)
            {
                _model.SheildValue = _model.SheildValue - trueDamage;
                if (_model.SheildValue <= 0)
                {
                    trueDamage = Mathf.Abs(_model.SheildValue);
                    _model.SheildValue = 0;
                }
                else
                {
                    trueDamage = 0;
                }
            }
            if (trueDamage > 0)
            {
                _model.OnAttacked();//被动技能，记录受伤总量
            }
            return trueDamage;
        }

        /// <summary>
        /// 当正处于攻击动作时
        /// </summary>
        /// <param name="target"></param>
        public void OnAttacking(GameObject target)
        {
            // A target without BattleCardModel clears the streak. The comparison below then starts
            // a fresh streak on it at 0.
            BattleCardModel targetInfo = target.GetComponent<BattleCardModel>();
            if (targetInfo == null)
            {
                _continuousCount = 0;
                _prevTarget = null;
            }

            if (_prevTarget == target)
            {
                _continuousCount++;
            }
            else
            {
                _continuousCount = 0;
                _prevTarget = target;
            }
            // Raised on every attacking call with the current count, whether or not the streak
            // continued.
            RaiseOnContinuousAttackSameTarget(target, gameObject, _continuousCount);
        }

        /// <summary>
        /// 当开始受伤动作时
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="damage"></param>
        public void OnDamageInput(GameObject attacker, int damage, DamageType type = DamageType.SkillAffect,bool isReplay = false)
        {
            // Units already at 0 HP ignore all further hits.
            if (_model.HealthPoint <= 0)
            {
                return;
            }
            // In Replay battles only calls from ReplayDamage (isReplay true) pass this guard. Live
            // hits, including rebounds sent from the Process methods, are dropped so that the
            // recorded outcome is reproduced.
            int trueDamage = damage;
            //回放模式下就不那么多事了
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay && !isReplay)
            {
                return;
            }
            BattleCardModel attackerInfo = attacker.GetComponent<BattleCardModel>();

            #region append ratio of Harm
            // The HP-ratio bonus applies only to Normal and CritHit hits and adds the victim's
            // MaxHealthPoint × ratio: max HP 1000 at 0.05 adds 50.
            if (attackerInfo != null && attackerInfo.IsAppendDamageRatioHP)
            {
                if (type == DamageType.Normal || type == DamageType.CritHit)
                {
                    trueDamage += (int)(_model.MaxHealthPoint * attackerInfo.AppendDamageHpRatio);
                }
            }
            #endregion

            // The subdue relation scales every type except RealSkillDamage, rounded half up: 150
            // at relation 1.5 gives 225.5, which becomes 225.
            if (attacker != null && type != DamageType.RealSkillDamage && attackerInfo)
            {
                trueDamage = (int)(_armyManager.GetSubdueRalation(attackerInfo, _model)  * trueDamage + 0.5f);
            }
            // ArmyWillDamage listeners may replace the amount; RealSkillDamage skips them.
            if (type != DamageType.RealSkillDamage)
            {
                trueDamage = RaiseOnWillDamaged(gameObject, attacker, trueDamage, type);
            }
            
            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army have been dead!");
                return;
            }
            // CritHit uses the normal-damage path. RealSkillDamage falls back to the raw input and
            // skips every reduction and shield.
            switch (type)
            {
                case DamageType.Normal:
                    trueDamage = ProcessNormalDamage(attacker, trueDamage);
                    break;
                case DamageType.CritHit:
                    trueDamage = ProcessNormalDamage(attacker, trueDamage);
                    break;
                case DamageType.BeatBack:
                    trueDamage = ProcessBeatBackDamage(attacker, trueDamage);
                    break;
                case DamageType.SkillAffect:
                    trueDamage = ProcessSkillDamage(attacker, trueDamage);
                    break;
                case DamageType.SiegeMode:
                    trueDamage = ProcessSiegeDamage(attacker, trueDamage);
                    break;
                case DamageType.RealSkillDamage:
                    trueDamage = damage;
                    break;
                default:
                    break;
            }
            // A replayed hit applies the recorded final value instead of what was just computed.
            // Side effects of the Process methods, such as shield drain, have still taken place.
            // Only live hits are written to the log.
            if (isReplay)
            {
                trueDamage = damage;
            }
            else
            {
                RecordDamage(gameObject, attacker, trueDamage, type);
            }
            // ArmyDamaged fires before HealthPoint changes, so listeners still see the pre-hit
            // health.
            RaiseOnDamaged(gameObject, attacker, trueDamage, type);
            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army has been dead!");
                return;
            }

            if (_ai != null)
            {
                _ai.OnAttacked();
            }

            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army have been dead!");
                return;
            }

            // In the two Mingjiang modes, a hit is dropped entirely when BossWillDamage returns
            // less than monster_minblood. With no subscriber the wrapper returns 9999999, so the
            // hit goes ahead.
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_explore 
                || LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang)
            {
                if (RaiseOnBossWillDamaged(gameObject, trueDamage) < LevelModel.CurrentLevel.BattleEnv.monster_minblood)
                {
                    return;
                }
            }

            // On a lethal hit ArmyWillDead fires while HealthPoint still holds the old value. If a
            // listener has already finished the death, this call stops; otherwise health is
            // clamped to 0, committed, and ArmyDead is raised.
            int finalHealth = _model.HealthPoint - trueDamage;
            if (finalHealth <= 0)
            {

                RaiseOnWillDead(gameObject, attacker);

                if (_model.PhysicalCondition == HealthState.Dead)
                {
                    Common.LogError("ignore the dead effect, because this army have been dead!");
                    return;
                }
                finalHealth = 0;
            }

            // HealthPoint is committed before InputDamage, and ArmyDead is raised only after both.
            _model.HealthPoint = finalHealth;
            _model.InputDamage(trueDamage, type);

            if (finalHealth <= 0)
            {
                RaiseOnDead(gameObject, attacker);
            }
        }
        /// <summary>
        /// hasdead is true when the unit was not yet Dead on entry; only then are the will-dead and
        /// dead events raised. Every enemy within 2 × localScale.z takes MaxHealthPoint × hpRatio
        /// as SkillAffect damage: max HP 2000 at 0.3 is 600 each, before each target's own
        /// reductions. If this unit dies partway through the loop, for example from rebounds, the
        /// method stops there.
        /// </summary>
        public void SelfExplode(float hpRatio)
        {
            bool hasdead = false;
            if (_model.PhysicalCondition != HealthState.Dead)
            {
                hasdead = true;
            }
            if (hasdead)
            {
                RaiseOnWillDead(gameObject, gameObject);
            }
            List<GameObject> enemyList = _armyManager.GetEnemyInRange(_model.Position,
                transform.localScale.z * 2, _model);

            int trueDamage = (int)(_model.MaxHealthPoint * hpRatio);

            foreach (var currentTarget in enemyList)
            {
                CardController currentTargetController =
                    currentTarget.GetComponent<CardController>();

                if (currentTargetController)
                {
                    currentTargetController.OnDamageInput(gameObject, trueDamage, DamageType.SkillAffect);
                    if (_model.PhysicalCondition == HealthState.Dead)
                    {
                        Common.LogError("ignore the dead effect, because this army have been dead!");
                        return;
                    }
                }
            }
            _model.HealthPoint = 0;

            if (hasdead)
            {
                RaiseOnDead(gameObject, gameObject);
            }
        }

        /// <summary>
        /// The boss path skips the will-dead event, the Dead checks and the damage log. The normal
        /// path logs the remaining health as RealSkillDamage but raises ArmyDamaged with
        /// SkillAffect, and it checks the state after each event.
        /// </summary>
        public void InstantKilled(GameObject attacker, bool isBoss = false)
        {
            if (isBoss)
            {
                _model.HealthPoint = 0;
                RaiseOnDead(gameObject, attacker);
                return;
            }

            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army have been dead!");
                return;
            }
            RaiseOnWillDead(gameObject, attacker);
            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army have been dead!");
                return;
            }
            int damage = _model.HealthPoint;
            
            RecordDamage(gameObject, attacker, damage, DamageType.RealSkillDamage);
            RaiseOnDamaged(gameObject, attacker, damage, DamageType.SkillAffect);

            if (_model.PhysicalCondition == HealthState.Dead)
            {
                Common.LogError("ignore the dead effect, because this army have been dead!");
                return;
            }
            _model.HealthPoint = 0;
            RaiseOnDead(gameObject, attacker); 
        }

        /// <summary>
        ///当开始恢复时
        /// </summary>
        /// <param name="recover"></param>
        public void OnRecoverInput(int recover,bool isCritAttack,bool isReplay = false)
        {
            // Dead units cannot heal, live heals are dropped in Replay battles, and forbid-recover
            // blocks only live heals, so recorded heals still replay.
            if (_model.PhysicalCondition == HealthState.Dead)
            {
                return;
            }

            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay 
                && !isReplay)
            {
                return;
            }

            if (_model.IsForbidRecovered && !isReplay)
            {
                return;
            }

            int trueRecover = recover;
            // Listeners may change the amount, and the changed value is what gets logged. A
            // replayed heal uses the recorded amount instead.
            trueRecover = RaiseOnRecover(gameObject, trueRecover);

            if (!isReplay)
            {
                RecordRecover(trueRecover);
            }
            else
            {
                trueRecover = recover;
            }
            // Health is capped at MaxHealthPoint: 900 + 300 with max 1000 gives 1000. InputRecover
            // still receives the uncapped 300.
            int finaHealth = _model.HealthPoint + trueRecover;
            if (finaHealth >= _model.MaxHealthPoint)
            {
                finaHealth = _model.MaxHealthPoint;
            }

            _model.HealthPoint = finaHealth;
            _model.InputRecover(trueRecover,isCritAttack);
        }
        public void OnDamageOutput(int myStrength, float myHitRate,float myCritRate)
        {
            // empty
        }

		#endregion

        #region events
        public bool HasStart
        {
            get
            {
                return _hasStart;
            }
        }
        /// <summary>
        /// Runs once per unit. It starts the AI with the normal speed, then either loads this
        /// unit's replay lists or clears the shared logs, and finally sends OnBattleStarted to
        /// every component on this GameObject.
        /// </summary>
        public void OnStartBattle()
        {
            if (_hasStart)
            {
                return;
            }
            _hasStart = true;
            _isReachedLastPathNode = true;

            StartAI();
            _model.RealMoveSpeed = _model.NormalVolecity;

            // 回放模式
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay)
            {
                // Lists are looked up by PcId. A unit with no entry keeps a null list, and the
                // matching replay method skips it.
                var allPositionRecords = EnterBattleHelper.ReplayBattleRecords.ReplayPositionRecords;
                if (allPositionRecords.ContainsKey(_model.PcId))
                {
                    _positionRecords = allPositionRecords[_model.PcId];
                }
                var allDamageRecords = EnterBattleHelper.ReplayBattleRecords.ReplayDamageRecords;
                if (allDamageRecords.ContainsKey(_model.PcId))
                {
                    _lstDamageRecord = allDamageRecords[_model.PcId];
                }
                var allRecoverRecords = EnterBattleHelper.ReplayBattleRecords.ReplayRecoverRecords;
                if (allRecoverRecords.ContainsKey(_model.PcId))
                {
                    _lstRecoverRecord = allRecoverRecords[_model.PcId];
                }
            }
            else // 战斗模式
            {
                // Live battles clear the shared logs here. RecordPosition runs only after
                // _hasStart is set, so a unit's own logging starts after this clearing.
                if (DicPositionRecords != null)
                {
                    DicPositionRecords.Clear();
                }
                if (DamageRecords != null)
                {
                    DamageRecords.Clear();
                }
                if (RecoverRecords != null)
                {
                    RecoverRecords.Clear();
                }
            }
            SendMessage("OnBattleStarted");
        }
        /// <summary>
        /// Called from ProcessDead: tells the AI and stops the skill controller.
        /// </summary>
        public void OnDead()
        {
            if ( _ai != null)
            {
                _ai.OnDead();
            }

            SkillController skillController = GetComponent<SkillController>();
            if (skillController != null)
            {
                skillController.OnBattleStoped();
            }
        }
        /// <summary>
        /// Expects the AI to exist, as it does once StartAI has run. It renews the skills and
        /// resets the once-only skill types.
        /// </summary>
        public void OnRevive()
        {
            _ai.OnRevive();

            SkillController skillController = GetComponent<SkillController>();
            if (skillController != null)
            {
                skillController.OnBattleRenew();
                skillController.ResetSkillTypeOnce();
            }
        }

        /// <summary>
        /// isVictory is read from the player's side: true labels player units Victory and enemy
        /// units Defeat, and false does the reverse.
        /// </summary>
        public void OnStopBattle(bool isVictory)
        {
            if (_ai != null)
            {
                _ai.OnBattleStoped(isVictory);
            }

            SkillController skillController = GetComponent<SkillController>();
            if (skillController != null)
            {
                skillController.OnBattleStoped();
            }

            _isBattleStoped = true;
            if (isVictory)
            {
                if (_model.Faction == CardFaction.Player)
                    _model.VisibleState = " Victory!";
                else
                    _model.VisibleState = " Defeat!";
            }
            else
            {
                if (_model.Faction == CardFaction.Player)
                    _model.VisibleState = " Defeat!";
                else
                    _model.VisibleState = " Victory!";
            }
        }


        /// <summary>
        /// Setting the flag also zeroes the waypoint timer, so an expired timer is not left over
        /// from the previous path.
        /// </summary>
        public bool IsReachedLastPathNode
        {
            get
            {
                return _isReachedLastPathNode;
            }
            set
            {
                _isReachedLastPathNode = value;
                _timer4MoveAlong = 0f;
            }
        }
        /// <summary>
        /// Moves the model directly and drops the path. It skips Teleport, so imprisonment, hiding
        /// and _model.Teleport are all bypassed.
        /// </summary>
        public void MoveToImmediately(Vector3 destPos)
        {
            _model.Position = destPos;
            _pathPackage.Clear();
            _isReachedLastPathNode = true;
        }
        /// <summary>
        /// Wraps the single destination as a one-point path.
        /// </summary>
        public void MoveTo(Vector3 destPos)
        {
            List<Vector3> pathPack = new List<Vector3>();
            pathPack.Add(destPos);
            MoveAlongPath(pathPack);
        }
        /// <summary>
        /// 走一段路径包
        /// </summary>
        /// <param name="pathPack">世界坐标</param>
        private void MoveAlongPath(List<Vector3> pathPack)
        {
            // The new path replaces any old one and must hold at least one point, because index 0
            // is read at once. The marker moves to that point and becomes the model's Target, and
            // the give-up timer is set from its distance.
            _pathPackage.Clear();
            _pathPackage.AddRange(pathPack);

            _model.Action = ActionState.Move;

            if (_tempTarget == null)
            {
                _tempTarget = new GameObject("TempTarget");
            }
            _tempTarget.transform.position = 
                _pathPackage[0];
            float temp = Vector3.Distance(_model.Position, _pathPackage[0]);
            // Distance 12 at MoveSpeed 6 gives a timer of 12 × 1.5 / 6 = 3 seconds.
            _timer4MoveAlong = temp * 1.5f / _model.MoveSpeed;
            _model.Target = _tempTarget;
            
            _isReachedLastPathNode = false;
        }
        /// <summary>
        /// Called on every FixedUpdate; it only decides waypoint arrival and skipping, while the
        /// model carries out the actual movement toward Target.
        /// </summary>
        private void UpdatePathPackage()
        {
            // After the battle stops, only a defeat retreat keeps following its path. With no AI
            // this check never blocks.
            if (_isBattleStoped && _ai != null && !_ai.IsDefeatRetreat)
            {
                return;
            }

            if (_isReachedLastPathNode)
            {
                return;
            }

            if (_tempTarget == null)
            {
                return;
            }

            // Crowd control and death pause path progress entirely, including the timer, so a
            // stunned unit does not skip waypoints.
            if (_model.IsDizzness || _model.IsImprisoned || _model.IsInFear || _model.IsBlowFly || _model.IsKnocked || 
                _model.IsRidiculed || _model.IsCharged || _model.IsInCharge || _model.PhysicalCondition == HealthState.Dead)
            {
                return;
            }
            Transform tempTargetTransform = _tempTarget.transform;
            Vector3 myPosition = _model.Position;
            Vector3 destinationPosition = tempTargetTransform.position;
            float distanceFromPath = Vector3.Distance(myPosition, destinationPosition);

            // The timer counts down only while the battle UI is not paused.
            if (_timer4MoveAlong > 0f && !BattleFieldUIController.isPause)
            {
                _timer4MoveAlong -= Time.fixedDeltaTime;
            }
            // Arrival radius = 5 × fixedDeltaTime × MoveSpeed: at 0.02 s and speed 10 that is 1
            // unit. Inside it the unit snaps onto the waypoint and advances. Outside it with an
            // expired timer, the waypoint is skipped without snapping. Otherwise the Move action
            // is restored.
            if (distanceFromPath > Time.fixedDeltaTime * _model.MoveSpeed * 5
                    && _timer4MoveAlong <= 0f)
            {
                NextPathPoint();
            }
            else if (distanceFromPath <= Time.fixedDeltaTime * _model.MoveSpeed * 5)
            {
                _model.Position = _pathPackage[0];
                NextPathPoint();
            }
            else if (_model.Action != ActionState.Move)
            {
                _model.Action = ActionState.Move;
            }
         }

        /// <summary>
        /// Drops the reached waypoint. If another remains, the marker moves there with a fresh
        /// timer. After the last one the unit goes Idle and the path ends; before the battle, this
        /// also triggers ArmyManager.InitAi and parks the marker far along z in the own x column,
        /// negative for player units and positive for others.
        /// </summary>
        private void NextPathPoint()
        {
            Transform tempTargetTransform = _tempTarget.transform;
            // 删除已完成的中继点
            if (_pathPackage.Count >= 1)
            {
                _pathPackage.RemoveAt(0);
            }
            else
            {
                Debug.LogError("No Path Point");
                return;
            }
            if (_pathPackage.Count >= 1)// 发现一个中继点
            {
                tempTargetTransform.position = _pathPackage[0];
                float temp = Vector3.Distance(_model.Position, _pathPackage[0]);
                _timer4MoveAlong = temp * 1.5f / _model.MoveSpeed;
                _model.Target = _tempTarget;
                _model.Action = ActionState.Move;
                return;
            }
            _model.Action = ActionState.Idle;

            // 走完最后一段路径
            _isReachedLastPathNode = true;
            if (!_hasStart) // 战斗前
            {
                _armyManager.InitAi();
                if (_model.Faction == CardFaction.Player)
                {
                    tempTargetTransform.position = new Vector3(_model.Position.x, 0, -9999);
                }
                else
                {
                    tempTargetTransform.position = new Vector3(_model.Position.x, 0, 9999);
                }
                _model.Target = _tempTarget;
            }
        }

        /// <summary>
        /// 记录Position信息
        /// </summary>
        private void RecordPosition()
        {
            // Logs only after the start, only on even TimeSinceBattleStart values, only while the
            // Action is Move, and never in Replay battles.
            if (!_hasStart)
            {
                return;
            }
            if (BattleFieldController.TimeSinceBattleStart % 2 != 0)
            {
                return;
            }

            if (_model.Action != ActionState.Move)
            {
                return;
            }
            var cardModel = GetComponent<BattleCardModel>();
            if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
            {
                if (DicPositionRecords == null)
                {
                    DicPositionRecords = new Dictionary<int, List<string>>();
                }
                if (!DicPositionRecords.ContainsKey(_model.PcId)) // add new
                {
                    List<string> records = new List<string>();
                    // Entry format is "time,x,y,z", with the invariant culture so the decimal
                    // separator is always a period: "14,3.5,0,-12.25".
                    records.Add(BattleFieldController.TimeSinceBattleStart + "," + _model.Position.x.ToString(CultureInfo.InvariantCulture) + "," 
                        + _model.Position.y.ToString(CultureInfo.InvariantCulture) + "," + _model.Position.z.ToString(CultureInfo.InvariantCulture));
                    DicPositionRecords.Add(_model.PcId, records);
                }
                else // else update
                {
                    var allRecords = DicPositionRecords[_model.PcId];
                    allRecords.Add(BattleFieldController.TimeSinceBattleStart + "," + _model.Position.x.ToString(CultureInfo.InvariantCulture) + "," 
                        + _model.Position.y.ToString(CultureInfo.InvariantCulture) + "," + _model.Position.z.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// 回放动作
        /// </summary>
        private void ReplayPostion()
        {
            // Applies the first entry matching the current time. The unit snaps only when more
            // than 3 units off, so small drift is left alone. Returning right after Remove keeps
            // the foreach from continuing over a modified list, which would throw.
            if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
            {
                return;
            }
            if (!_hasStart)
            {
                return;
            }
            if (_positionRecords == null)
            {
                return;
            }
            foreach (PositionRecord item in _positionRecords)
            {
                if (item.TimeStamp == BattleFieldController.TimeSinceBattleStart)
                {
                    float dis = Vector3.Distance(_model.Position, item.Position);
                    if (dis > 3)
                    {
                        _model.Position = item.Position;
                    }
                    _positionRecords.Remove(item);
                    return;
                }
            }
        }

        /// <summary>
        /// Nothing is logged in Replay, GuardJianGe or Shili battles. An attacker without a model
        /// is logged as PcId 0.
        /// </summary>
        private void RecordDamage(GameObject victim, GameObject attacker, int damage, DamageType type)
        {
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay ||
                LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe
                || LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Shili)
            {
                return;
            }
            BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
            BattleCardModel attackerModel = attacker.GetComponent<BattleCardModel>();
            int attackerId = 0;
            if (attackerModel != null)
            {
                attackerId = attackerModel.PcId;
            }

            DamageRecord damageRecord = new DamageRecord
            {
                AttackerPcid = attackerId, 
                TimeStamp = BattleFieldController.TimeSinceBattleStart,
                Damage = damage,
                Type = type
            };
            string strInfo = DamageRecord.Serialize(damageRecord);
            if (DamageRecords == null)
            {
                DamageRecords = new Dictionary<int, List<string>>();
            }
            if (!DamageRecords.ContainsKey(victimModel.PcId))
            {
                List<string> damages = new List<string>();
                damages.Add(strInfo);
                DamageRecords.Add(victimModel.PcId, damages);
            }
            else
            {
                DamageRecords[victimModel.PcId].Add(strInfo);
            }
        }
        /// <summary>
        /// Replays every entry whose timestamp equals the current time through OnDamageInput with
        /// isReplay true, resolving the attacker by PcId. Entries are not removed, so the list is
        /// never modified during the loop.
        /// </summary>
        private void ReplayDamage()
        {
            if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
            {
                return;
            }
            if (_lstDamageRecord == null)
            {
                return;
            }
            foreach (DamageRecord item in _lstDamageRecord)
            {
                if (item.TimeStamp == BattleFieldController.TimeSinceBattleStart)
                {
                    GameObject attacker = _armyManager.GetArmyByPcId(item.AttackerPcid);
                    
                    OnDamageInput(attacker, item.Damage, item.Type,true);
                }
            }
        }

        /// <summary>
        /// Unlike RecordDamage there is no battle-type filter; OnRecoverInput calls this only for
        /// live heals.
        /// </summary>
        private void RecordRecover(int recoverHealthPoint)
        {
            RecoverRecord recoverRecord = new RecoverRecord{Recover = recoverHealthPoint, TimeStamp = BattleFieldController.TimeSinceBattleStart };
            string strInfo = RecoverRecord.Serialize(recoverRecord);
            if (RecoverRecords == null)
            {
                RecoverRecords = new Dictionary<int, List<string>>();
            }
            if (!RecoverRecords.ContainsKey(_model.PcId))
            {
                List<string> recovers = new List<string>();
                recovers.Add(strInfo);
                RecoverRecords.Add(_model.PcId, recovers);
            }
            else
            {
                RecoverRecords[_model.PcId].Add(strInfo);
            }
        }

        /// <summary>
        /// Applies and removes at most one matching heal per step, returning at once so the list is
        /// not enumerated after Remove.
        /// </summary>
        private void ReplayRecover()
        {
            if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
            {
                return;
            }
            if (_lstRecoverRecord == null)
            {
                return;
            }
            foreach (RecoverRecord item in _lstRecoverRecord)
            {
                if (item.TimeStamp == BattleFieldController.TimeSinceBattleStart)
                {
                    OnRecoverInput(item.Recover,false, true);
                    _lstRecoverRecord.Remove(item);
                    return;
                }
            }
        }

        /// <summary>
        /// Each physics step advances the path, then logs the position, then runs the three replay
        /// passes.
        /// </summary>
        void FixedUpdate()
        {
            UpdatePathPackage();
            RecordPosition();
            ReplayPostion();
            ReplayDamage();
            ReplayRecover();
        }
        #endregion

        #region 死亡和复活过程


        /// <summary>
        /// 死亡前的过程
        /// </summary>
        public void ProcessDead()
        {
            // Ends any path, resets and disables the skill icon, and turns the collider off. It
            // sets the Dead action, tells the manager, puts the rigidbody to sleep and stops AI
            // and skills; player deaths also raise the level's own death count.
            _isReachedLastPathNode = true;
            var cardModel = _model.GetComponent<BattleCardModel>();
            _armyManager.SetSkillCoolDownProcess(cardModel.PcId, 1.0f, 0.0f);
            _armyManager.EnableSkillIcon(cardModel.PcId, false);
            var collider = GetComponent<SphereCollider>();
            collider.isTrigger = false;
            collider.enabled = false;
            _model.Action = ActionState.Dead;
            _armyManager.ProcessArmyDead(this.gameObject);
            gameObject.rigidbody.Sleep();
            OnDead();

            //增加玩家方角色死亡数量
            if(_model.Faction == CardFaction.Player)
            {
                LevelModel.CurrentLevel.deadCountSelf++;
            }
        }
        /// <summary>
        /// Forbid-recover blocks revival. ArmyRecover is raised for the revive amount, but its
        /// return value is ignored. The remaining steps undo ProcessDead: icon on, trigger collider
        /// on, manager revive, rigidbody awake, AI and skills renewed, and the player death count
        /// lowered.
        /// </summary>
        public void Revive(int reviveHp)
        {
            if (_model.IsForbidRecovered)
            {
                return;
            }
            _model.ProcessRevive(reviveHp);
            RaiseOnRecover(gameObject, reviveHp);
            _armyManager.SetSkillCoolDownProcess(_model.PcId, 1.0f, 0.0f);
            _armyManager.EnableSkillIcon(_model.PcId, true);
            var collider = GetComponent<SphereCollider>();
            collider.isTrigger = true;
            collider.enabled = true;
            _armyManager.ProcessArmyRevive(this.gameObject);
            gameObject.rigidbody.WakeUp();

            OnRevive();
            if (_model.Faction == CardFaction.Player)
            {
                LevelModel.CurrentLevel.deadCountSelf--;
            }
        }

		#endregion
        
        #region 直接影响战场的主动技能


        /// <summary>
        /// 清除负面效果
        /// </summary>
        public void ClearNegtiveAffect()
        {
            // Only raises the event; the listeners remove the effects.
            RaiseOnClearNegtiveAffect(gameObject); 
        }

        /// <summary>
        /// 清除持续伤害性负面效果
        /// </summary>
        public void ClearContinuedDamageAffect()
        {
            RaiseOnClearContinuedDamageAffect(gameObject);
        }

        /// <summary>
        /// After 2 seconds the unit teleports near the given faction's gate, even if imprisoned. x
        /// gets a jitter of −2 to 2 × BodyRange, and z gets −10 to −5 for player units or 5 to 10
        /// for the rest.
        /// </summary>
        public void BackToCity(CardFaction faction)
        {
            StartCoroutine(DelayBackToCity(faction));
        }
        private IEnumerator DelayBackToCity(CardFaction faction)
        {
            yield return new WaitForSeconds(2);

            var targetPosition = _armyManager.GetCityGate(faction).transform.position;
            float zPosition = _model.Faction == CardFaction.Player ? UnityEngine.Random.Range(-10f, -5f) :
            UnityEngine.Random.Range(5f, 10f);
            targetPosition += new Vector3(UnityEngine.Random.Range(-2f, 2f) * _model.BodyRange, 0, zPosition);
            Teleport(targetPosition, true);
        }

        /// <summary>
        /// 传送到敌方城池那
        /// </summary>
        public void TeleportToEnemyCity()
        {
            StartCoroutine(DelayTeleportToEnemyCity());
        }

        /// <summary>
        /// After 3 seconds, ignoring imprisonment, the unit teleports near the opposing gate.
        /// Random.Range(-2, 3) is the integer overload, so the x offset is a whole multiple from −2
        /// to 2 of BodyRange; z gets 20 to 25 for player units or −25 to −20 for the rest.
        /// </summary>
        private IEnumerator DelayTeleportToEnemyCity()
        {
            yield return new WaitForSeconds(3);

            var targetPosition = _armyManager.GetCityGate(
                BaseAI.GetOpponentFaction(_model.Faction)).transform.position;
            float zPosition = _model.Faction == CardFaction.Player ? UnityEngine.Random.Range(20f, 25f) :
            UnityEngine.Random.Range(-25f, -20f);
            targetPosition += new Vector3(UnityEngine.Random.Range(-2, 3) * _model.BodyRange, 0, zPosition);
            Teleport(targetPosition, true);
        }

        /// <summary>
        /// 传送到指定地点并返回
        /// </summary>
        /// <param name="targetPosition"></param>
        public void TeleportAndReturn(Vector3 targetPosition, Vector3 originalPosition)
        {
            // Teleports with up to one BodyRange of jitter on x and z, without ignoring
            // imprisonment. The return after 5 seconds is scheduled whether or not the first
            // teleport succeeded.
            Teleport(targetPosition + new Vector3(UnityEngine.Random.Range(-1f, 1f) * _model.BodyRange, 0,
            UnityEngine.Random.Range(-1f, 1f) * _model.BodyRange), false);
            StartCoroutine(DelayReturn(originalPosition));
        }

        private IEnumerator DelayReturn(Vector3 originalPosition)
        {
            yield return new WaitForSeconds(5);
            Teleport(originalPosition, false);
        }

        /// <summary>
        /// 传送到指定目标
        /// </summary>
        /// <param name="targetPosition"></param>
        public bool Teleport(Vector3 targetPosition, bool isIgnoreImprison = false)
        {
            // Imprisonment blocks the move unless the caller overrides it, and hiding always
            // blocks it. The result tells callers whether the unit moved.
            if (_model.IsImprisoned && !isIgnoreImprison)
            {
                return false;
            }
            if (_model.IsHide)
            {
                return false;
            }
            _model.Position = targetPosition;
            _model.Teleport();
            return true;
        }

        /// <summary>
        /// When friends exist, returns the one nearest this unit via GetMinDistanceOne; otherwise
        /// returns null.
        /// </summary>
        public GameObject GetAnyFriend()
        {
            List<GameObject> friendArmyList = _armyManager.GetFriends(_model, gameObject);
            if (friendArmyList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, friendArmyList.Count);
                GameObject centralFriend =_armyManager.GetMinDistanceOne(friendArmyList, gameObject);
                return centralFriend;
            }
            return null;
        }

        /// <summary>
        /// Both retreat calls expect the AI to exist.
        /// </summary>
        public void ForceRetreat()
        {
            _ai.ForceRetreat();
        }
        public void ReleaseRetreat()
        {
            _ai.ReleaseForceRetreat();
        }
		#endregion
        #region special Of BattleMode
        /// <summary>
        /// Called by RaiseOnDead, so ProcessDead always runs before ArmyDead listeners. In
        /// GuardJianGe a player death goes to ProcessTibu, while an enemy kill adds to the kill
        /// counts and grants a health bottle while curHasBattleNum is under 100. In Shili battles
        /// deaths go to ProcessShiliTibu.
        /// </summary>
        void BeforeRaiseDead(GameObject victim, GameObject attacker)
        {          

            ProcessDead();
            // 天界坚守特殊处理击杀敌方卡牌后奖励额外滴血量，保证无血死亡！
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
            {
                BattleCardModel deadModel = victim.GetComponent<BattleCardModel>();
                if (deadModel.Faction == CardFaction.Player)
                {
                    BattleFieldController.inst.ProcessTibu(victim, attacker);
                }
                else
                {
                    LevelModel.CurrentLevel.endlessNewData.killNum++;
                    LevelModel.CurrentLevel.endlessNewData.killNumInThisGroup++;
                    if (LevelModel.CurrentLevel.endlessNewData.curHasBattleNum < 100)
                    {
                        LevelModel.CurrentLevel.endlessNewData.HealthBottle++;
                        EndlessNewBattleUICtrl.Inst.RefreshHealthBottleNumber(true);
                    }
                }
            }
            else if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Shili)
            {
                BattleFieldController.inst.ProcessShiliTibu(victim, attacker);
            }

        }
        #endregion
        #region Event Wrapper Methods
        /// <summary>
        /// With a null victim or attacker the listeners are skipped and the damage passes through
        /// unchanged.
        /// </summary>
        protected virtual int RaiseOnWillDamaged(
            GameObject victim, GameObject attacker, int damage, DamageType type)
        {

            if (victim == null || attacker == null)
            {
                return damage;
            }
            int trueDamage = damage;
            if (ArmyWillDamage != null)
            {
                trueDamage = ArmyWillDamage(victim, attacker, damage, type);
            }

            return trueDamage;
        }

        /// <summary>
        /// With no subscriber the large default keeps the monster_minblood check from dropping the
        /// hit unless that threshold is even larger.
        /// </summary>
        protected virtual int RaiseOnBossWillDamaged(
            GameObject victim, int damage)
        {
            if (BossWillDamage != null)
            {
                return BossWillDamage(victim, damage);
            }
            return 9999999;
        }

        /// <summary>
        /// This and the other raise wrappers that take an attacker do nothing when victim or
        /// attacker is null.
        /// </summary>
        protected virtual void RaiseOnDamaged(
            GameObject victim, GameObject attacker, int damage, DamageType type)
        {
            if (victim == null || attacker == null)
            {
                return;
            }

            if (ArmyDamaged != null)
            {
                ArmyDamaged(victim, attacker, damage, type);
            }
        }

        protected virtual void RaiseOnWillDead(GameObject victim, GameObject attacker)
        {
            if (victim == null || attacker == null)
            {
                return;
            }

            if (ArmyWillDead != null)
            {
                ArmyWillDead(victim, attacker);
            }
        }

        /// <summary>
        /// A null attacker skips BeforeRaiseDead as well, so ProcessDead and the mode-specific
        /// handling do not run either.
        /// </summary>
        protected virtual void RaiseOnDead(GameObject victim, GameObject attacker)
        {
            if (victim == null || attacker == null)
            {
                return;
            }

            BeforeRaiseDead(victim, attacker);

            if (ArmyDead != null)
            {
                ArmyDead(victim, attacker);
            }
        }


        /// <summary>
        /// With no subscriber the heal amount is returned unchanged; there is no null check here.
        /// </summary>
        protected virtual int RaiseOnRecover(GameObject target, int healthPoint)
        {
            if (ArmyRecover != null)
            {
                return ArmyRecover(target, healthPoint);
            }
            return healthPoint;
        }

        protected virtual void RaiseOnClearNegtiveAffect(GameObject target)
        {
            if (ArmyClearNegativeAffect != null)
            {
                ArmyClearNegativeAffect(target);
            }
        }

        protected virtual void RaiseOnClearContinuedDamageAffect(GameObject target)
        {
            if (ArmyClearContinuedDamageAffect != null)
            {
                ArmyClearContinuedDamageAffect(target);
            }
        }

        protected virtual void RaiseOnContinuousAttackSameTarget
            (GameObject victim, GameObject attacker, int continuousCount)
        {
            if (victim == null || attacker == null)
            {
                return;
            }
            if (ArmyContinuousAttackSameTarget != null)
            {
                ArmyContinuousAttackSameTarget(victim, attacker, continuousCount); 
            }
        }
        #endregion

        #region Remote Event Handlers
        /// <summary>
        /// Subscribes to the static AIChanged event while enabled; OnDisable removes the
        /// subscription so that disabled or destroyed units receive no calls.
        /// </summary>
        void OnEnable()
        {
            TipBagCtrl.AIChanged += HandleOnAIChanged;
        }
        void OnDisable()
        {
            TipBagCtrl.AIChanged -= HandleOnAIChanged;
        }
        /// <summary>
        /// Reacts only to its own PcId and never in Replay battles. InitAi rebuilds the AI only
        /// before the start; after that the new type is stored but the running AI is kept.
        /// </summary>
        void HandleOnAIChanged(int pcId, AiType aiId)
        {
            if (_model.PcId == pcId && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
            {
                _model.TypeOfAi = aiId;
                InitAi();
            }

        }
        #endregion
    }
}
