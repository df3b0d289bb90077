/*
 * Applies one configured skill effect from a caster card to a target card, then keeps it running
 * as a component until the effect ends. The caller sets Caster and Target, then calls
 * InitWithAffect. SufferAffect computes the effect value and applies attribute changes, statuses,
 * instant effects and the continued-damage flag. FixedUpdate then runs periodic effects about once
 * a second and re-asserts status flags. When the duration runs out, the target dies, the target
 * gains immunity or the caster dies, it reverts the statuses and attribute changes and destroys
 * itself. The effect id picks a branch in several parallel switches, so a new id must be kept in
 * step across the apply, update and remove switches.
 */
using UnityEngine;

namespace BattleLogic
{
	/// <summary>
	/// One instance tracks one effect on one target. It listens to the static CardController clear
	/// events only while it is enabled.
	/// </summary>
	public class SufferSkill : MonoBehaviour
	{
		/// <summary>
		/// Seconds between periodic ticks. The first tick also waits this long, because
		/// InitWithAffect starts _intervalTimer at this value rather than at zero.
		/// </summary>
		const float _interval = 1f;

		// 数值技能
		SkillAffect _affectModel;

		// 概率数值
		NewSkillAffect _newAffectModel;

		/// <summary>
		/// Copied from the affect's duration. A value of zero or less makes the effect instant,
		/// unless it depends on the caster staying alive.
		/// </summary>
		float _duration;

		GameObject _target;
		GameObject _caster;

		CardController _targetCtrl;
		BattleCardModel _targetModel;
		SkillController _targetSkillCtrl;

		CardController _casterCtrl;
		BattleCardModel _casterModel;
		SkillController _casterSkillCtrl;

		/// <summary>
		/// Both timers count down by Time.fixedDeltaTime in FixedUpdate. _durationTimer ends the
		/// effect and _intervalTimer paces ProcessPeriodicAffect.
		/// </summary>
		float _durationTimer;
		float _intervalTimer;

		/// <summary>
		/// Gates FixedUpdate. It is set only by InitWithAffect after caster and target are known,
		/// and cleared by DestroyThisEffect, so a destroyed or never-initialised instance does
		/// nothing per frame.
		/// </summary>
		bool _isReady;

		SkillDependsElement _affectDependsElement;
		SkillAffectTriggerWay _affeftTrrigerWay;

		bool _hasRemoveStatus;
		bool _hasAddStatus;

		/// <summary>
		/// Computed once per application in SufferAffect and reused by the revert methods, so a
		/// flat buff is removed by exactly the amount it added.
		/// </summary>
		float _affectValue;

		/// <summary>
		/// Set only by branches that actually applied a harmful effect, including a successful
		/// chance roll. It drives removal on negative-effect immunity and on the army-wide clear
		/// event. It also lets UpdateContinuousStatus re-assert fear, dizziness, instigation and
		/// blindness only when they took hold.
		/// </summary>
		bool _isNegtiveAffect;
		/// <summary>
		/// Set by ProcessPreDealContinuedDamageAffect for damage-over-time ids, so that
		/// continued-damage clearing can find and end them.
		/// </summary>
		bool _isContinuedDamageAffect;

		int _originalStrength;
		int _originalIntelligence;
		float _originalAgile;
		float _originalMoveSpeed;
		float _originalAttackRange;
		float _originalCritRate;
		float _originalHitRate;
		float _originalTenacity;
		float _originalDodgeRate;

		float _destroyTime;

		/// <summary>
		/// Caches the target's controller, model and skill controller so later code does not look
		/// them up again. It expects a non-null object and must be set before InitWithAffect.
		/// </summary>
		public GameObject Target {
			set { 
				_target = value;
				_targetCtrl = _target.GetComponent<CardController>();
				_targetModel = _target.GetComponent<BattleCardModel>();
				_targetSkillCtrl = _target.GetComponent<SkillController>();
			}
		}

		/// <summary>
		/// Same caching for the caster. Caster stats feed many damage formulas, so this must also
		/// be set before InitWithAffect.
		/// </summary>
		public GameObject Caster {
			set {
				_caster = value;
				_casterCtrl = _caster.GetComponent<CardController>();
				_casterModel = _caster.GetComponent<BattleCardModel>();
				_casterSkillCtrl = _caster.GetComponent<SkillController>();
			}
		}

		/// <summary>
		/// If either side is missing, it logs a warning and returns with _isReady still false, so
		/// FixedUpdate stays idle.
		/// </summary>
		public void InitWithAffect(NewSkillAffect affect, SkillDependsElement affectDependsElement = SkillDependsElement.None, SkillAffectTriggerWay affeftTrrigerWay = SkillAffectTriggerWay.Nomal)
		{
			if (_caster == null || _target == null) {
				Debug.LogWarning("Warning: No caster or target when suffer skill affect");
				return;
			}

			this._affectDependsElement = affectDependsElement;
			this._affeftTrrigerWay = affeftTrrigerWay;
			this._isNegtiveAffect = false;
			this._isContinuedDamageAffect = false;


			this._newAffectModel = affect;
			this._duration = affect.duration;

			
			// _isReady is set before SufferAffect because a failed chance roll inside it calls
			// DestroyThisEffect, which clears _isReady again. In that case the timers set below
			// never run.
			this._isReady = true;

			SufferAffect();

			// An instant effect is destroyed after a one-second delay without being reverted, so
			// attribute changes from a zero-duration effect stay on the target. CasterAlive
			// effects skip this and live until the caster dies.
			if (_duration <= 0 &&  _affectDependsElement != SkillDependsElement.CasterAlive) {
				DestroyThisEffect(1f);
				return;
			}

			_durationTimer = _duration;
			_intervalTimer = _interval;
		}

		/// <summary>
		/// Rolls a crit using the caster's CritRate and, on a hit, scales by one plus CritTime. For
		/// example, base 100 with CritTime 0.5 gives 150, and the result is truncated to int.
		/// </summary>
		int SkillDamage(float baseDamage)
		{
			float finalDamage = baseDamage;
			float critRate = (float)_casterModel.CritRate;
			if (ArmyManager.IsHitByRate(critRate)) {
				finalDamage = finalDamage * (1f + _casterModel.CritTime);
			}
			return (int)finalDamage;
		}

		/// <summary>
		/// On a crit, the heal is multiplied by CritTime alone. For example, base 100 with CritTime
		/// 1.5 gives 150, truncated to int.
		/// </summary>
		int SkillRecover(float baseRecover)
		{
			float finalRecover = baseRecover;
			float critRate = (float)_casterModel.CritRate;
			if (ArmyManager.IsHitByRate(critRate)) {
				finalRecover = finalRecover * _casterModel.CritTime;
			}
			return (int)finalRecover;
		}

        /// <summary>
        /// Reports true after telling the target controller that the caster triggered a death
        /// effect, when the affect model flags the target dead.
        /// </summary>
        bool ProcessTargetDead()
        {
            if (_affectModel.dead) {
                _targetCtrl.OnDeadEffectInput(_caster);
                return true;
            }
            return false;
        }

		/// <summary>
		/// One-shot effects keyed by affect id. Removal does not undo them. Damage and heal amounts
		/// are cast to int, which drops fractions toward zero.
		/// </summary>
		private void ProcessInstantAffect()
		{
			switch (_newAffectModel.id) {
				// 达到最大量回复eg:20%
				case 62:
				case 85: // 英雄复活
					// Ids 62 and 85 heal a flat _affectValue.
					_targetCtrl.OnRecoverInput((int)_affectValue, true);
					break;

				// 达到最大量回复eg:20%
				case 63:
					// This heal scales with maximum health. For example, MaxHealthPoint 1000 and
					// value 0.2 heal 200.
					float value62 = _targetModel.MaxHealthPoint * _affectValue;
					_targetCtrl.OnRecoverInput((int)value62, true);
					break;

				// 即时伤害eg:60
				case 64:
					_targetCtrl.OnDamageInput(_caster, (int)_affectValue);
					break;

				case 155:
					// Flat damage like id 64, but tagged RealSkillDamage so the target controller
					// can treat it differently.
					_targetCtrl.OnDamageInput(_caster, (int)_affectValue, DamageType.RealSkillDamage);
					break;

				// 目标百分比生命值伤害：
				case 95:
					// Uses current health, so the damage shrinks as the target weakens. For
					// example, 800 HP and 0.1 deal 80.
					int damage95 = (int)(_targetModel.HealthPoint * _affectValue);
					_targetCtrl.OnDamageInput(_caster, damage95);
					break;

				// 即时怒气值伤害eg:
				case 65:
					// Scales with the caster's Strength. For example, Strength 150 and value 0.4
					// deal 60.
					float value = _casterModel.Strength * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)value);
					break;

				case 156:
					float _value = _casterModel.Strength *_affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)_value, DamageType.RealSkillDamage);
					break;

				// 即时智能值伤害
				case 66:
					// Same as id 65 but uses the caster's Intelligence.
					float value2 = _casterModel.Intelligence * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)value2);
					break;

				case 157:
					float value3 = _casterModel.Intelligence * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)value3, DamageType.RealSkillDamage);
					break;
				// 吸血
				case 67:
					// Drains health. The caster heals half of _affectValue, not half of the damage
					// the target actually took. For example, a value of 60 heals 30.
					_targetCtrl.OnDamageInput(_caster, (int)_affectValue);
					_casterCtrl.OnRecoverInput((int)(_affectValue * 0.5), true);
					break;

				// 净化减益buff
				case 68:
					// Here _affectValue is a probability passed to ArmyManager.IsHitByRate, not an
					// amount.
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetCtrl.ClearNegtiveAffect();
					}
					break;

				case 170:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetCtrl.ClearContinuedDamageAffect();
					}
					break;

				// 突进一段距离
				case 69:
					// Imprisoned targets cannot be moved by a charge.
					if (_targetModel.IsImprisoned) {
						break;
					}
					// A new marker object is placed _affectValue units along the target's
					// normalised forward, so the charge distance equals the value no matter the
					// length of Forward.
					var chargeTarget = new GameObject("DummyChargeTarget");
					chargeTarget.transform.position = _targetModel.Position + _targetModel.Forward.normalized * _affectValue;
					_targetModel.AffectInCharge(chargeTarget);
					break;

				// 瞬移
				case 70:
					Vector3 pos = _targetModel.Position;
					// Offsets X and Z by up to half of BodyRange each way, so BodyRange 2 gives
					// offsets in the range -1 to 1. The caster moves next to the target; the
					// target does not move.
					pos += new Vector3(Random.Range(-_targetModel.BodyRange / 2f, _targetModel.BodyRange / 2f), 0, Random.Range(-_targetModel.BodyRange / 2f, _targetModel.BodyRange / 2f));
					_casterCtrl.Teleport(pos);
					break;

				// 交换俩者位置
				case 96:
					// The target's position is saved first, because the first teleport overwrites
					// it before the caster takes it.
					Vector3 _pos = _target.transform.position;
					_targetCtrl.Teleport(_casterModel.Position);
					_casterCtrl.Teleport(_pos);
					break;

				// 击退
				case 71:
					_targetModel.KnockBack(_caster, _affectValue);
					break;

				case 162:
					if (_targetModel.IsImprisoned) {
						break;
					}
					// Pushes the target relative to the caster's own current target, not relative
					// to the caster.
					_targetModel.KnockBack(_casterModel.Target, _affectValue);
					break;

                // 击飞
                case 72:
                    _targetModel.BlowFly(_caster, _affectValue);
                    break;

                // 达到最大量回复eg:20%
                case 73:
					// A target that is forbidden to recover cannot be revived by this effect.
					if (_targetModel.IsForbidRecovered) {
						break;
					}
					int value73 = (int)(_targetModel.MaxHealthPoint * _affectValue);
					// Revives with a share of maximum health. For example, 1000 and 0.3 give 300.
					_targetCtrl.Revive(value73);
					break;

				case 111:
					if (_targetModel.IsForbidRecovered) {
						break;
					}
					_targetCtrl.Revive((int)_affectValue);
					break;

				case 75:
				case 178:
					// 怒气值增加量：怒气值eg:20%
					_targetModel.RealStrength += (int)(_targetModel.NormalStrength * _affectValue);
					break;

				case 79:
				case 179:
					// 智能值增加量：怒气值eg:20%
					_targetModel.RealIntelligence += (int)(_targetModel.NormalIntelligence * _affectValue);
					break;
				case 80:
					// 造成目标最大生命伤害百分比
					int damage80 = (int)(_targetModel.MaxHealthPoint * _affectValue);
					_targetCtrl.OnDamageInput(_caster, damage80);
					break;
				case 81:
					// 造成目标已损失生命伤害百分比
					int damage = (int)((_targetModel.MaxHealthPoint - _targetModel.HealthPoint) * _affectValue);
					_targetCtrl.OnDamageInput(_caster, damage);
					break;
				// 对受损武将按已损失生命进行治疗
				case 83:
					float value83 = (int)((_targetModel.MaxHealthPoint - _targetModel.HealthPoint) * _affectValue);
					_targetCtrl.OnRecoverInput((int)value83, true);
					break;

				// 最大量百分比恢复目标生命百分比
				case 145:
					// Same formula as id 63, kept under its own id.
					int add145 = (int)(_targetModel.MaxHealthPoint * _affectValue);
					_targetCtrl.OnRecoverInput(add145, true);
					break;

				// 根据对应配置表中描述，目标治疗量=“受治疗目标”的智能*效果百分比
				// * 治疗效果必须取整（向下取整），数值修正公式受加成后，需要反应设定值*（1+系数）
				case 84:
					// Uses the healed target's own Intelligence, not the caster's.
					int cureValue = (int)(_targetModel.Intelligence * _affectValue);
					_targetCtrl.OnRecoverInput(cureValue, true);
					break;
				
				case 91:
					//放逐一条蜡笔消失
					if (_targetModel.IsImprisoned) {
						break;
					}
					// Id 91 sends the target back to its own faction's city, while id 154 below
					// uses the opponent faction.
					_targetCtrl.BackToCity(_targetModel.Faction);
					break;

				case 154:
					//放逐对方阵营的一条蜡笔消失
					if (_targetModel.IsImprisoned) {
						break;
					}
					_targetCtrl.BackToCity(BaseAI.GetOpponentFaction(_targetModel.Faction));
					break;

				// 即时技能冷却时间减少：减少的秒数由数值配置表中生效百分比决定
				case 99:
					_targetSkillCtrl.CoolDownTimer--;
					break;

				// 减少技能冷却时间
				case 132:
					// The cut is a share of the full cooldown. For example, MaxCoolDownTime 10 and
					// value 0.2 remove 2 seconds from the running timer.
					_targetSkillCtrl.CoolDownTimer -= _targetSkillCtrl.MaxCoolDownTime * _affectValue;
					break;

				// 自爆
				case 103:
					// The explosion strength is passed straight to the target controller.
					_targetCtrl.SelfExplode(_affectValue);
					break;

				// 自残
				case 104:
					// Scales with the caster's current health. Id 143 below uses the caster's
					// maximum health instead.
					int damage104 = (int)(_casterModel.HealthPoint * _affectValue);
					_targetCtrl.OnDamageInput(_caster, damage104);
					break;

				case 143:
					int damage143 = (int)(_casterModel.MaxHealthPoint * _affectValue);
					_targetCtrl.OnDamageInput(_caster, damage143);
					break;

				// 调虎离山
				case 112:
					// The target's values are read into locals before any writes, so the caster
					// receives the target's original stats.
					var ts = _targetModel.Strength;
					var ti = _targetModel.Intelligence;

					int ms = Mathf.Max(ts, ti);
					int ntsi = Mathf.Max(_casterModel.Strength, _casterModel.Intelligence);

					// Swaps only when the target's higher stat beats the caster's higher stat. For
					// example, target 80/30 and caster 50/60 compare 80 with 60 and swap.
					if (ms > ntsi) {
						_targetModel.RealStrength = _casterModel.Strength;
						_targetModel.RealIntelligence = _casterModel.Intelligence;
						_casterModel.RealStrength = ts;
						_casterModel.RealIntelligence = ti;
					}				
					break;
			
				// 瞬移到对面阵营的城门口
				case 114:

					_targetCtrl.TeleportToEnemyCity();

					break;

				// 吸怒气：按对方怒气值的n%造成伤害
				case 119:
					// Ids 119 and 120 scale with the target's stats, unlike 65 and 66, which use
					// the caster's.
					var value119 = _targetModel.Strength * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)value119);
					break;

				// 吸智能：按对方智能值的n%造成伤害
				case 120:
					var value120 = _targetModel.Intelligence * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)value120);
					break;

				case 121:
					if (_casterModel.IsImprisoned) {
						break;
					}
					// The second argument is the caster's position at cast time, used as the point
					// to return to.
					_casterCtrl.TeleportAndReturn(_targetModel.Position, _casterModel.Position);
					break;

				// 秒杀：目标生命值小于秒杀千分比，则立即必杀
				case 147:
					// Both operands are cast to float so the ratio is fractional. For example, 150
					// of 1000 gives 0.15, which kills when the value is 0.2.
					float ratio = (float)_targetModel.HealthPoint / (float)_targetModel.MaxHealthPoint;
					if (ratio < _affectValue) {
						_targetCtrl.InstantKilled(_caster);
					}
					break;

				case 150:
					_targetModel.Atracked(_casterModel.Position, _affectValue);
					break;

				case 166:
					// 若施放技能的“目标”血量高于自身血量，则对目标造成血量差百分比伤害。
					int targetHp = _targetModel.HealthPoint;
					int ourHp = _casterModel.HealthPoint;

					// Damage applies only when the target has more health. For example, 900 versus
					// 500 with value 0.1 deals 40.
					if (ourHp < targetHp) {
						int _damage = (int)((targetHp - ourHp) * _affectValue);
						_targetCtrl.OnDamageInput(_caster, _damage);
					}
					break;
				// 若施放技能的“目标”血量高于自身血量，则与目标交换血量。
				case 167:
					
                   // 若岗哨、岗哨雷电、超级岗哨 不受该技能影响
                    if (_targetModel.Appearence == DataResource.CardAppearence.BigBoss) {
                        break;
						}
				
					int targetHp1 = _targetModel.HealthPoint;
					int ourHp1 = _casterModel.HealthPoint;

					// On a successful roll, the caster takes the target's health capped at its own
					// maximum, and the target takes the caster's old health. For example, target
					// 1200, caster 300 and caster max 1000 end as caster 1000 and target 300.
					if (targetHp1 > ourHp1 && ArmyManager.IsHitByRate(_affectValue)) {
						int ourMaxHp = targetHp1;
						if (ourMaxHp > _casterModel.MaxHealthPoint) {
							ourMaxHp = _casterModel.MaxHealthPoint;
						}
						_casterModel.HealthPoint = ourMaxHp;

						_targetModel.HealthPoint = ourHp1;
					}
					break;

				case 180:
					// 施放技能者转生次数*n
					int add180 = (int)_affectValue * _casterModel.RebirthTime;
					_targetCtrl.OnDamageInput(_caster, add180, DamageType.RealSkillDamage);
					break;

				case 187:
					// 施放技能者转生次数 * N * 目标最大生命值
					int add187 = (int)(_casterModel.RebirthTime * _affectValue * _targetModel.MaxHealthPoint);
					_targetCtrl.OnDamageInput(_caster, add187, DamageType.RealSkillDamage);
					break;

				default:
					break;
			}
		}

    /// <summary>
    /// Sums a flat base with percentage parts of target health, caster Strength, caster maximum
    /// health and caster Intelligence, each divided by 100. For example, Strength 200 with bh_force
    /// 30 adds 60. The total is returned for lifesteal in ProcessCasterRecover.
    /// </summary>
    int ProcessTargetDamage () {
        int damage = 0;
        damage += _affectModel.basehurt;

            
        if (_affectModel.basehurt_ratio != 0) {
            damage += (int)(_targetModel.HealthPoint * _affectModel.basehurt_ratio/100);
        }
            
        if (_affectModel.bh_force != 0) {
            damage += (int)(_casterModel.Strength * _affectModel.bh_force/100);
        }
            
        if (_affectModel.bh_hp != 0) {
            damage += (int)(_casterModel.MaxHealthPoint *_affectModel.bh_hp/100);
        }
            
        if (_affectModel.bh_intel != 0) {
            damage += (int)(_casterModel.Intelligence * _affectModel.bh_intel/100);
        }
            
        if (damage != 0) {
            _targetCtrl.OnDamageInput(_caster, damage);
        }
			
        return damage;
    }

    /// <summary>
    /// Heals the caster by a percentage of the damage just dealt plus flat and max-health parts.
    /// For example, damage 200 with bh_suckhp 10 heals 20.
    /// </summary>
    void ProcessCasterRecover(int damage) {        
        int recover = 0;

        if (_affectModel.bh_suckhp != 0) {
            recover += (int)(damage * _affectModel.bh_suckhp/100);
        }
        if (_affectModel.atker_restore != 0) {
            recover += _affectModel.atker_restore;
        }
        if (_affectModel.atker_restoreratio != 0) {
            recover += (int)(_casterModel.MaxHealthPoint * _affectModel.atker_restoreratio/100);
        }
        
        if (recover != 0) {
            _casterCtrl.OnRecoverInput(recover, true);
        }
    }

    /// <summary>
    /// The target heal is a flat restore plus res_ratio percent of maximum health, sent only when
    /// it is non-zero.
    /// </summary>
    void ProcessTargetRecover() {
        int recover = 0;

        recover += _affectModel.restore;

        if (_affectModel.res_ratio != 0) {
            recover += (int)(_targetModel.MaxHealthPoint * _affectModel.res_ratio/100);
        }
        
        if (recover != 0) {
            _targetCtrl.OnRecoverInput(recover, true);
        }
    }

	private void ProcessChangeCasterAttribute()
	{
		#region 改变施法者自身属性
		// The atker_restore fields here raise the caster's maximum health, while
		// ProcessCasterRecover also uses them as a heal, so one field can do both when both
		// methods run.
		if (_affectModel.atker_addatk != 0) {
			_casterModel.ChangeAttack(ChangeAttributeValueType.Add, _affectModel.atker_addatk);
		}
		if (_affectModel.atker_atkratio != 0) {
			_casterModel.ChangeAttack(ChangeAttributeValueType.AddPercent, _affectModel.atker_atkratio);
		}
		if (_affectModel.atker_restore != 0) {
			_casterModel.ChangeAttribute(ChangeAttributeType.MaxHp, ChangeAttributeValueType.Add, _affectModel.atker_restore);
		}
		if (_affectModel.atker_restoreratio != 0) {
			_casterModel.ChangeAttribute(ChangeAttributeType.MaxHp, ChangeAttributeValueType.AddPercent, _affectModel.atker_restoreratio);		
		}
		#endregion
	}

	/// <summary>
	/// Changes Real stats for the effect's lifetime. RemoveChangeTargetAttribute mirrors this
	/// switch id for id to undo each change. Flat ids add _affectValue, and percentage ids scale
	/// the matching Normal value. For example, id 2 with NormalStrength 100 and value 0.2 adds 20.
	/// </summary>
	void ProcessChangeTargetAttribute()
	{
		float value = _affectValue;
		switch (_newAffectModel.id) {
			#region 加增益
			// 增加怒气伤害
			case 1:
			case 106:
				_targetModel.RealStrength += (int)value;
				break;

			// 增加怒气百分伤害
			case 2:
			case 107:
				// A percentage buff is measured against NormalStrength, so stacked buffs add
				// linearly rather than compounding.
				_targetModel.RealStrength += (int)(_targetModel.NormalStrength * value);
				break;

			// 增加智能伤害
			case 3:
			case 108:
				_targetModel.RealIntelligence += (int)value;
				break;

			// 增加智能百分比伤害
			case 4:
			case 109:
				_targetModel.RealIntelligence += (int)(_targetModel.NormalIntelligence * value);
				break;

			// 增加伤害敏捷度百分比
			case 5:
				_targetModel.RealAgile += _targetModel.NormalAgile * value;
				break;

			// 增加命中
			case 6:
				_targetModel.RealHitRate += value;
				break;

			// 增加闪避
			case 7:
				_targetModel.RealDodgeRate += value;
				break;

			// 增加暴击
			case 8:
			case 11:
			case 14:
			case 17:
				_targetModel.RealCritRate += value;
				break;

			// 增加暴击伤害
			case 9:
			case 12:
			case 15:
			case 18:
				_targetModel.RealCritTime += _targetModel.NormalCritTime * value;
				break;

			// 增加破击
			case 10:
			case 13:
			case 16:
			case 19:
				_targetModel.RealTenacity += value;
				break;

			// 减少伤害护甲
			case 21:
				_targetModel.RealArmor += value;
				break;

			case 118:
				_targetModel.RealSkillArmor += value;
				break;

			// 增加移动速度
			case 22:
				_targetModel.RealMoveSpeed += _targetModel.NormalVolecity * value;
				break;

				#endregion

				#region 减减益

			// 减少怒气伤害
			case 29:
				// Debuff ids set this flag so negative-effect immunity or an army-wide clear can
				// remove them early.
				_isNegtiveAffect = true;
				_targetModel.RealStrength -= (int)value;
				break;

			// 减少怒气百分伤害
			case 30:
				_isNegtiveAffect = true;
				int reduceStrength = (int)(_targetModel.NormalStrength * value);
				_targetModel.RealStrength -= reduceStrength;
				break;

			// 减少智能伤害
			case 31:
				_isNegtiveAffect = true;
				_targetModel.RealIntelligence -= (int)value;
				break;

			// 减少智能百分比伤害
			case 32:
				_isNegtiveAffect = true;
				_targetModel.RealIntelligence -= (int)(_targetModel.NormalIntelligence * value);
				break;

			// 减少伤害敏捷度百分比
			case 33:
				_isNegtiveAffect = true;
				_targetModel.RealAgile -= _targetModel.NormalAgile * value;
				break;

			// 减少命中
			case 34:
				_isNegtiveAffect = true;
				_targetModel.RealHitRate -= value;
				break;

			// 减少闪避
			case 35:
				_isNegtiveAffect = true;
				_targetModel.RealDodgeRate -= value;
				break;

			// 减少暴击
			case 36:
			case 39:
			case 42:
			case 45:
				_isNegtiveAffect = true;
				_targetModel.RealCritRate -= value;
				break;

			// 减少暴击统一
			case 37:
			case 40:
			case 43:
			case 46:
				_isNegtiveAffect = true;
				_targetModel.RealCritTime -= _targetModel.NormalCritTime * value;
				break;

			// 减少破击统一
			case 38:
			case 41:
			case 44:
			case 47:
				_isNegtiveAffect = true;
				_targetModel.RealTenacity -= value;
				break;

			// 减少伤害护甲
			case 48:
				_isNegtiveAffect = true;
				_targetModel.RealArmor -= value;
				break;

			// 减少移动速度
			case 49:
				_isNegtiveAffect = true;
				_targetModel.RealMoveSpeed -= _targetModel.NormalVolecity * value;
				break;

			// Attack range uses a percentage of NormalAttackRange and is not flagged negative.
			case 98:
				_targetModel.RealAttackRange += _targetModel.NormalAttackRange * value;
				break;

			#endregion
			// 按技能兵法中生效百分比提升目标生命值上限
			case 76:
			case 117:
				// Raises maximum health by a share of OriginalMaxHealthPoint and heals the same
				// amount. For example, 1000 and 0.1 add 100 to both.
				float v = _targetModel.OriginalMaxHealthPoint * _affectValue;
				_targetModel.MaxHealthPoint += (int)v;
				_targetCtrl.OnRecoverInput((int)v, true);
				break;

			case 115:
				// 怒气增加量：该士兵当前怒气*生效千分比
				_targetModel.RealStrength += (int)(_targetModel.NormalStrength * _affectValue);
				break;

			// 移动速度增加初始移动速度
			case 169:
				// This bonus is truncated to int before it is added. For example, a speed of 3.5
				// times 0.1 adds 0.
				_targetModel.RealMoveSpeed += (int)(_targetModel.NormalVolecity * _affectValue);
				break;
			case 116:
				// 智能增加量：该士兵当前智能*生效千分比
				_targetModel.RealIntelligence += (int)(_targetModel.NormalIntelligence * _affectValue);
				break;

			case 174:
				// 对兵种强化减少技能冷却
				float ratio = _targetModel.RebirthTime * value;
				float maxValue = DataDef.kMaxCdSubPercent;
				// temp is the part of ratio still allowed under the kMaxCdSubPercent cap. For
				// example, SubCoolDown 0.2, ratio 0.15 and cap 0.3 give temp 0.1 and a new
				// SubCoolDown of 0.3.
				float temp = _targetModel.SubCoolDown + ratio > maxValue ? maxValue - _targetModel.SubCoolDown : ratio;
				_targetModel.SubCoolDown = Mathf.Min(_targetModel.SubCoolDown + ratio, maxValue);
				// The allowed share cuts both the maximum and the running cooldown. For example,
				// MaxCoolDownTime 10 and temp 0.1 remove 1 second. RemoveChangeTargetAttribute has
				// no case for this id, so the cut stays.
				float duration = _targetSkillCtrl.MaxCoolDownTime * temp;
				_targetSkillCtrl.MaxCoolDownTime -= duration;
				_targetSkillCtrl.CoolDownTimer -= duration;
				break;

			case 176:
				// 概率减少技能冷却时间
				if (ArmyManager.IsHitByRate(_affectValue)) {
					float maxCoolDown = _targetSkillCtrl.MaxCoolDownTime;
					// The cut is one second, capped at the current maximum so it cannot push
					// MaxCoolDownTime below zero.
					float csatnd176 = Mathf.Min(maxCoolDown, 1f);
					_targetSkillCtrl.MaxCoolDownTime -= csatnd176;
					_targetSkillCtrl.CoolDownTimer -= csatnd176;
				}
				break;

			case 177:
				// 概率增加技能冷却时间
				if (ArmyManager.IsHitByRate(_affectValue)) {
					// Adds one second to both values on a hit. RemoveChangeTargetAttribute has no
					// branch for this id.
					_targetSkillCtrl.MaxCoolDownTime += 1f;
					_targetSkillCtrl.CoolDownTimer += 1f;
				}
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Undoes ProcessChangeTargetAttribute using the stored _affectValue. Percentage ids recompute
	/// their amount from the Normal values as they are at removal time.
	/// </summary>
	private void RemoveChangeTargetAttribute()
	{
		if (_target == null || _targetModel == null) {
			Debug.LogError("Error: No target to reset attribution");
			return;
		}

		float value = _affectValue;
		switch (_newAffectModel.id) {
			#region 减增益
			// 增加怒气伤害
			case 1:
			case 106:
				_targetModel.RealStrength -= (int)(value);
				break;

			// 增加怒气百分伤害
			case 2:
			case 107:
				_targetModel.RealStrength -= (int)(_targetModel.NormalStrength * value);
				break;

			// 增加智能伤害
			case 3:
			case 108:
				_targetModel.RealIntelligence -= (int)(value);
				break;

			// 增加智能百分比伤害
			case 4:
			case 109:
				_targetModel.RealIntelligence -= (int)(_targetModel.NormalIntelligence * value);
				break;

			// 减少伤害敏捷度百分比
			case 5:
				_targetModel.RealAgile -= _targetModel.NormalAgile * value;
				break;

			// 减少命中
			case 6:
				_targetModel.RealHitRate -= value;
				break;

			// 减少闪避
			case 7:
				_targetModel.RealDodgeRate -= value;
				break;

			// 减少暴击
			case 8:
			case 11:
			case 14:
			case 17:
				_targetModel.RealCritRate -= value;
				break;

			// 减少暴击统一
			case 9:
			case 12:
			case 15:
			case 18:
				_targetModel.RealCritTime -= _targetModel.NormalCritTime * value;
				break;

			// 减少破击统一
			case 10:
			case 13:
			case 16:
			case 19:
				_targetModel.RealTenacity -= value;
				break;

			// 减少伤害护甲
			case 21:
				_targetModel.RealArmor -= value;
				break;

			// 减少技能护甲
			case 118:
				_targetModel.RealSkillArmor -= value;
				break;

			// 减少移动速度
			case 22:
				_targetModel.RealMoveSpeed -= _targetModel.NormalVolecity * value;
				break;

			#endregion
			#region 加减益

			// 增加怒气伤害
			case 29:
				_targetModel.RealStrength += (int)(value);
				break;

			// 增加怒气百分伤害
			case 30:
				int reduceStrength = (int)(_targetModel.NormalStrength * value);
				_targetModel.RealStrength += reduceStrength;
				break;

			// 增加智能伤害
			case 31:
				_targetModel.RealIntelligence += (int)(value);
				break;

			// 增加智能百分比伤害
			case 32:
				_targetModel.RealIntelligence += (int)(_targetModel.NormalIntelligence * value);
				break;

			// 增加伤害敏捷度百分比
			case 33:
				_targetModel.RealAgile += _targetModel.NormalAgile * value;
				break;

			// 增加命中
			case 34:
				_targetModel.RealHitRate += value;
				break;

			// 增加闪避
			case 35:
				_targetModel.RealDodgeRate += value;
				break;

			// 增加暴击
			case 36:
			case 39:
			case 42:
			case 45:
				_targetModel.RealCritRate += value;
				break;

			// 增加暴击统一
			case 37:
			case 40:
			case 43:
			case 46:
				_targetModel.RealCritTime += _targetModel.NormalCritTime * value;
				break;

			// 增加破击统一
			case 38:
			case 41:
			case 44:
			case 47:
				_targetModel.RealTenacity += value;
				break;

			// 增加伤害护甲
			case 48:
				_targetModel.RealArmor += value;
				break;

			// 增加移动速度
			case 49:
				_targetModel.RealMoveSpeed += _targetModel.NormalVolecity * value;
				break;
			
			case 98:
				_targetModel.RealAttackRange -= _targetModel.NormalAttackRange * value;
				break;
			#endregion
			// 按技能兵法中生效百分比提升目标生命值上限
			case 76:
			case 117:
				// Lowers maximum health by the amount it was raised, then clamps current health to
				// the new maximum. For example, max 1100 drops to 1000 and HP 1050 becomes 1000.
				float v = _targetModel.OriginalMaxHealthPoint * _affectValue;
				_targetModel.MaxHealthPoint -= (int)v;
				if (_targetModel.HealthPoint > _targetModel.MaxHealthPoint) {
					_targetModel.HealthPoint = _targetModel.MaxHealthPoint;
				} else {
					_targetModel.HealthPoint = _targetModel.HealthPoint;
				}
				break;

			case 115:
				int reduceValue115 = (int)(_targetModel.NormalStrength * _affectValue);
				_targetModel.RealStrength -= reduceValue115;
				break;

			case 169:
				int reduceValue169 = (int)(_targetModel.NormalVolecity * _affectValue);
				_targetModel.RealMoveSpeed -= reduceValue169;
				break;

			case 116:
				int reduceValue116 = (int)(_targetModel.NormalIntelligence * _affectValue);
				_targetModel.RealIntelligence -= reduceValue116;
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// 处理改变目标属性：被动技加减
	/// </summary>
	void ProcessChangeTargetAttribute_old()
	{
		// get_psk holds "id,level", and "0" means none. int.Parse throws on a non-numeric part,
		// and a string without a comma has no second element.
		if (_affectModel.get_psk != "0") {
			string[] arr = _affectModel.get_psk.Split(',');
			int id = int.Parse(arr[0]);// 被动id
			int level = int.Parse(arr[1]);// 被动等级
			
			// Only the first passive with the same id is removed, then a fresh entry is added, so
			// the level is replaced rather than duplicated.
			for (int i=0; i<_targetModel.ListPassiveSkills.Count; i++){
				if (_targetModel.ListPassiveSkills[i].Id ==id){
					_targetModel.ListPassiveSkills.RemoveAt(i);
					break;
				}
			}

			// 添加一个被动技能
			_targetModel.ListPassiveSkills.Add(new PassiveSkillModel(id, level));
		}
		
		// 增加技能的冷却时间
		if (_affectModel.ds_addcd != "0") {		
			// A "seconds,ms" pair goes to TempChangeCoolDownTimer. The reduction branch below
			// negates both parts.
			string[] arr = _affectModel.ds_addcd.Split(',');
			int seconds = int.Parse(arr[0]);
			int ms = int.Parse(arr[1]);		
			_targetSkillCtrl.TempChangeCoolDownTimer(seconds,ms);
		
		}
		
		// 减少技能的冷却时间
		if (_affectModel.ds_subcd != "0") {
			string[] arr = _affectModel.ds_subcd.Split(',');
			int seconds = int.Parse(arr[0]);
			int ms = int.Parse(arr[1]);		
			_targetSkillCtrl.TempChangeCoolDownTimer(-1 * seconds,-1 * ms);
		}
		
		// Any non-zero bh_hitback knocks back a fixed distance of 15 and resets the target's
		// attack cooldown.
		if (_affectModel.bh_hitback != 0) {
			_targetModel.KnockBack(_caster, 15f);
			_targetModel.ResetAtkCoolTime();
		}
	}

		/// <summary>
		/// 添加持续状态：架空，眩晕等
		/// </summary>
		void ProcessAddContinuousStatus()
		{
			// Raises status flags on the target model for the effect's lifetime.
			// UpdateContinuousStatus re-asserts them and ProcessRemoveContinuousStatus clears
			// them. Chance-based ids call DestroyThisEffect(0) on a failed roll, leaving no flag
			// and no negative mark.
			switch (_newAffectModel.id) {
				// 附加伤害效果状态
				case 23:
					_targetModel.IsIssueExtraDamage = true;
					_targetModel.ExtraDamage = (int)_affectValue;
					break;

				// 附加击退效果状态
				case 24:
					_targetModel.IsAppendKnockback = true;
					_targetModel.AppendKnockbackDistance = _affectValue;
					break;

				// 附加无视护甲效果状态（投石车）
				case 25:
					_targetModel.IsAppendIgnoreArmor = true;
					break;

				// 附加生命血量百分比伤害效果
				case 163:
					_targetModel.IsAppendDamageRatioHP = true;
					_targetModel.AppendDamageHpRatio = _affectValue;
					break;

				// 架空，50禁止移动，92禁止移动
				case 92:
				case 50:
					//施放者给目标添加了负面状态
					if (_newAffectModel.id == 50) {
						_isNegtiveAffect = true;
					}
					_targetModel.IsImprisoned = true;
					break;

				// 恐惧 51:如果目标武将身具负面状态概率无效，就要立即消失
				// 概率恐惧
				case 51:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_isNegtiveAffect = true;
						_targetModel.IsInFear = true;
					} else { //放失败马上消失
						// A failed fear roll leaves _isNegtiveAffect false, so even before
						// destruction UpdateContinuousStatus would not set IsInFear.
						DestroyThisEffect(0);
					}
					break;

				// 定身 93禁止攻击，52禁止攻击
				case 93:
				case 52:
					//施放者给目标添加了负面状态
					if (_newAffectModel.id == 52) {
						_isNegtiveAffect = true;
					}
					_targetModel.IsForbidAtk = true;
					break;

				// 沉默 94禁止技能攻击，53禁止技能攻击
				case 94:
				case 53:
					//施放者给目标添加了负面状态
					if (_newAffectModel.id == 53) {
						_isNegtiveAffect = true;
					}
					_targetModel.IsMute = true;
					break;

				// 隐身
				case 57:
					_targetModel.IsInvisible = true;
					break;

				// 护盾
				case 58:
					_targetModel.IsInSheild = true;
					_targetModel.SheildValue = (int)_affectValue;
					break;

				// 护盾：百分比
				case 59:
					_targetModel.IsInSheild = true;
					// Shield size comes from the caster's maximum health. For example, 2000 and
					// 0.1 give a shield of 200.
					_targetModel.SheildValue = (int)(_casterModel.MaxHealthPoint * _affectValue);
					break;

				// 兵种强化：护盾百分比
				case 175:
					_targetModel.IsInSheild = true;
					// Multiplies by rebirth count too. For example, 2 rebirths, 2000 and 0.05 give
					// 200.
					_targetModel.SheildValue = (int)(_casterModel.RebirthTime * _casterModel.MaxHealthPoint * _affectValue);
					break;

				// 吸血
				case 60:
					_targetModel.IsVampire = true;
					_targetModel.VampireRatio = _affectValue;
					break;

				// 伤害反弹
				case 61:
					_targetModel.IsReboundDamage = true;
					_targetModel.ReboundDamageRatio = _affectValue;
					break;

				// 反弹负面效果
				case 183:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetModel.IsImmuneReboundNegativeSkill = true;
					} else { //放失败马上消失
						DestroyThisEffect(0);
					}
					break;

				// 免伤
				case 184:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetModel.IsImmueReboundDamage = true;
					} else { //放失败马上消失
						DestroyThisEffect(0);
					}
					break;

				// 禁止回复
				case 74:
					_targetModel.IsForbidRecovered = true;
					break;

				// 嘲讽
				case 77:
					// A dead caster cannot taunt, so the effect ends at once.
					if (_casterModel.PhysicalCondition != HealthState.Dead) {
						_isNegtiveAffect = true;
						_targetModel.RidiculeTarget = _caster;
						_targetModel.IsRidiculed = true;
					} else {
						DestroyThisEffect(0);
					}
					break;

				// 嘲讽目标
				case 78:
					if (_targetModel.PhysicalCondition != HealthState.Dead) {
						_targetModel.IsRidicule = true;
						_targetModel.RidiculeRange = _affectValue;
					} else {
						DestroyThisEffect(0);
					}
					break;

				case 164:
                case 90:
					_isNegtiveAffect = true;
					_targetModel.IsInInjuries = true;
					_targetModel.InjuriesRatio = _affectValue;
					break;

				// 强退
				case 97:
					// Forced retreat counts as negative only when caster and target are in
					// different factions.
					if (_casterModel.Faction != _targetModel.Faction) {
						_isNegtiveAffect = true;
					}
					_targetCtrl.ForceRetreat();
					break;

				// 技能免疫
				case 100:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetModel.IsImmuneAttack = true;
					}
					else { //放失败马上消失 20140205
						DestroyThisEffect(0);
					}
					break;

				// 技能免疫
				case 101:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetModel.IsImmuneSkillDamage = true;
					}
					else { //放失败马上消失 20140205
						DestroyThisEffect(0);
					}
					break;

				// 免疫负面
				case 102:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetModel.IsImmuneNegativeEffect = true;
						// Existing negative effects are cleared now, and later ones are removed by
						// the immunity check in FixedUpdate.
						_targetCtrl.ClearNegtiveAffect();
					}
					else { //放失败马上消失 20140205
						DestroyThisEffect(0);
					}
					break;

				// 持续伤害效果
				case 171:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetModel.IsClearContinuedDamageEffect = true;
						// Clears running damage-over-time effects now, and the flag makes
						// FixedUpdate end new ones on their first tick.
						_targetCtrl.ClearContinuedDamageAffect();
					}
					else { //放失败马上消失
						DestroyThisEffect(0);
					}
					break;

				// 反弹BUFF
				case 122:					
					_targetModel.IsReboundSkillDamage= true;
					_targetModel.ReboundSkillDamageRatio = _affectValue;	
				
					break;

				// 马车冲锋穿过物体（如：木门）
				case 123:					
					_targetModel.IsIgnoreCollision = true;			
					break;

				// 技能免疫
				case 151:
					_targetModel.IsImmuneAttack = true;
					break;

				// 技能免疫
				case 152:
					_targetModel.IsImmuneSkillDamage = true;
					break;

				// 免疫技能
				case 153:					
					_targetModel.IsImmuneNegativeEffect = true;
					_targetCtrl.ClearNegtiveAffect();
					break;

				// 反弹技能到施法者
				case 148:
					if (ArmyManager.IsHitByRate(_affectValue)) {				
						_targetModel.IsReboundSkill = true;
					}
					else { //放失败马上消失
						DestroyThisEffect(0);
					}

					break;

				// 增加免疫反弹负面技能
				case 181:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_targetModel.IsImmuneReboundSkill = true;
					}
					else { //放失败马上消失
						DestroyThisEffect(0);
					}
					break;

				// 施放者
				case 105:
					// This id acts on the caster, who becomes taunted toward the target.
					_casterModel.RidiculeTarget = _target;
					_casterModel.IsRidiculed = true;
					break;

				// 眩晕
				case 110:
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_isNegtiveAffect = true;
						_targetModel.IsDizzness = true;
					} else { // 放失败马上消失
						DestroyThisEffect(0);
					}
					break;

				// 概率眩晕
				case 168:
					// 若施放技能的“目标”血量高于自身血量，概率将“目标”陷入眩晕状态。
					int targetHp = _targetModel.HealthPoint;
					int ourHp = _casterModel.HealthPoint;
					// Needs both a target with more health than the caster and a successful roll.
					if (targetHp > ourHp && ArmyManager.IsHitByRate(_affectValue)) {
						_isNegtiveAffect = true;
						_targetModel.IsDizzness = true;
					} else {
						DestroyThisEffect(0);
					}
					break;

				// 随机嘲讽周围自己的兵或者城门
				case 149:
					// A failed roll here does not destroy the effect. It simply runs out its
					// duration without setting a flag.
					if (ArmyManager.IsHitByRate(_affectValue)) {
						_isNegtiveAffect = true;

						// 随机目标 不分城门还是士兵
						GameObject randomTarget = _targetCtrl.GetAnyFriend();
						// 周围是否存在本方兵
						if (randomTarget != null) {
							_targetModel.RidiculeTarget = randomTarget;
						}
						else {
							// 没有本方兵，嘲讽城门
							_targetModel.RidiculeTarget = _targetCtrl.Manager.GetCityGate(_targetModel.Faction);
						}
						_targetModel.IsRidiculed = true;
					}
    	        	break;

				// 横眉冷对  挑衅 欲使其暴跳
                case 113:
                    _isNegtiveAffect = true; 
                    _targetModel.IsInstigated = true;			          
					break;

				// 摄目光眩：概率令人陷入目盲状态
				case 165:
					int targetHp_1 = _targetModel.HealthPoint;
					int ourHp_1 = _casterModel.HealthPoint;
					if (targetHp_1 > ourHp_1 && ArmyManager.IsHitByRate(_affectValue)) {
						_isNegtiveAffect = true;
						_targetModel.IsBlindness = true;				
					} else {
						DestroyThisEffect(0);
					}
					break;
				// 限武之符：武力值上限
				case 172:
					_targetModel.IsForceValueLimited = true;
					_targetModel.ForceLimitedValue = _affectValue;			          
					break;
				// 限术之符：智力值上限
				case 173:
					_targetModel.IsIntelValueLimited = true;
					_targetModel.IntelLimitedValue = _affectValue;			          
					break;
				// 不遇之术  削弱技能反弹百分比
				case 182:
					_targetModel.IsInSubReboundSkillDamage = true;
					_targetModel.SubReboundSkillDamageRatio = _affectValue;
					break;
				case 185:
					_targetModel.IsInSubNomalDamage = true;
					_targetModel.SubNomalDamageRatio = _affectValue;
					break;					

				default:
					break;
			}
		}

		/// <summary>
		/// Runs on every active FixedUpdate, and past expiry for CasterAlive effects. Setting the
		/// flag again keeps it on when another effect sharing that flag was removed and cleared it.
		/// </summary>
		void UpdateContinuousStatus()
		{
			if (_targetModel == null) {
				DestroyThisEffect();
				return;
			}

			switch (_newAffectModel.id) {

				#region 持续状态


				// 附加伤害效果状态
				case 23:
					_targetModel.IsIssueExtraDamage = true;
				break;

				// 附加击退效果状态
				case 24:
					_targetModel.IsAppendKnockback = true;
					break;

				// 附加无视护甲效果状态（投石车）
				case 25:
					_targetModel.IsAppendIgnoreArmor = true;
					break;

				// 附加生命血量百分比伤害效果
				case 163:
					_targetModel.IsAppendDamageRatioHP = true;					
					break;

                // 架空，50禁止技能
				case 50:
                case 92:
                    _targetModel.IsImprisoned = true;
					break;

				// 恐惧
				case 51:
					if (_isNegtiveAffect) {
						_targetModel.IsInFear = true;
					}
					break;

				case 93:
                // 定身，52禁止攻击
				case 52:
					_targetModel.IsForbidAtk = true;
					break;
				case 94:
                // 沉默，53禁止技能攻击
				case 53:
					_targetModel.IsMute = true;
					break;

				// 隐身
				case 57:
					_targetModel.IsInvisible = true;
					break;
				case 175:
				// 护盾
				case 58:
				case 59:
					// A shield ends once its value is used up to zero or below, so it can finish
					// before its duration.
					if (_targetModel.SheildValue <=0) {
						_targetModel.IsInSheild = false;
						DestroyThisEffect();
					}
					else {
						_targetModel.IsInSheild = true;
					}
					break;

				// 吸血
				case 60:
					_targetModel.IsVampire = true;
					break;

				// 伤害反弹
				case 61:
					_targetModel.IsReboundDamage = true;
					break;

				// 反弹负面效果
				case 183:					
					_targetModel.IsImmuneReboundNegativeSkill = true;
					break;
				// 免伤
				case 184:
					_targetModel.IsImmueReboundDamage = true;
					break;
				// 禁止回复
				case 74:
					_targetModel.IsForbidRecovered = true;
					break;

				// 嘲讽
				case 77:
					// The taunt ends when the taunting object is gone or dead.
					GameObject target = _targetModel.RidiculeTarget;

					if (target == null) {
						_targetModel.IsRidiculed = false;
						DestroyThisEffect();
					}
					else {
						var targetModel77 = target.GetComponent<BattleCardModel>();
						if (targetModel77.PhysicalCondition == HealthState.Dead) {
							_targetModel.IsRidiculed = false;
							DestroyThisEffect();
						}
						else {
							_targetModel.IsRidiculed = true;
						}

					}
					break;

				// 嘲讽
				case 78:

					if (_targetModel.PhysicalCondition != HealthState.Dead) {
						_targetModel.IsRidicule = true;
					}
					else {
						_targetModel.IsRidicule = false;
					}

					break;

				case 164:
				// 重伤
				case 90:
					_targetModel.IsInInjuries = true;
					break;

				// 强退
				case 97:
					// Forced retreat is requested again on every tick while the effect lasts.
					_targetCtrl.ForceRetreat();
					break;

				// 技能免疫
				case 100:
				case 151:
					_targetModel.IsImmuneAttack = true;
					break;

				// 技能免疫
				case 101:
				case 152:
					_targetModel.IsImmuneSkillDamage = true;
					break;

				// 免疫技能
				case 102:
				case 153:
					_targetModel.IsImmuneNegativeEffect = true;
					// Negative effects are cleared again on every tick while immunity lasts.
					_targetCtrl.ClearNegtiveAffect();
					break;

				// 持续伤害减免(一人当先千夫莫敌)
				case 171:
					_targetModel.IsClearContinuedDamageEffect = true;
					_targetCtrl.ClearContinuedDamageAffect();
					break;

				// 施放者
				case 105:// 被嘲讽目标 死亡
					BattleCardModel targetModel105 = _target.GetComponent<BattleCardModel>();
					
					if (targetModel105.PhysicalCondition == HealthState.Dead) {
						if (_casterModel != null) {
							_casterModel.IsRidiculed = false;
						}					
						
					}
					else {
						if (_casterModel != null) {
							_casterModel.IsRidiculed = true;
						}					
					}
					break;

				// 概率眩晕
				case 168:
				case 110:
					if (_isNegtiveAffect) {
						_targetModel.IsDizzness = true;
					}					
	                break;

				// 随机嘲讽周围自己兵或居民
				case 149:
					if (_targetModel.IsRidiculed) {

						// Only ends the taunt when the taunter has a BattleCardModel and is dead.
						// The effect object itself stays until its duration ends.
						BattleCardModel targetModel149 = _targetModel.RidiculeTarget.GetComponent<BattleCardModel>();
						if (targetModel149 != null && targetModel149.PhysicalCondition == HealthState.Dead) {
							_targetModel.IsRidiculed = false;
						}
					}
					break;

				// 横眉冷对  挑衅 欲使其暴跳
				case 113:			
					if (_isNegtiveAffect) {
						_targetModel.IsInstigated = true;
					}
					break;

				// 反弹BUFF				
				case 122:
					_targetModel.IsReboundSkillDamage= true;
					break;
				//  马车冲锋穿过物体（如：木门）
				case 123:
					_targetModel.IsIgnoreCollision= true;
					break;

				// 反弹技能到施法者
				case 148:	
					_targetModel.IsReboundSkill = true;		
					break;

				// 增加免疫反弹负面技能
				case 181:					
					_targetModel.IsImmuneReboundSkill = true;
					break;

				// 摄目光眩：概率令人陷入目盲状态
				case 165:
					if (_isNegtiveAffect) {
						_targetModel.IsBlindness = true;
					}
					break;

				// 限武之符：武力值上限
				case 172:					
					_targetModel.IsForceValueLimited = true;			          
					break;
				// 限术之符：智力值上限
				case 173:
					_targetModel.IsIntelValueLimited = true;			          
					break;
				// 不遇之术  削弱技能反弹百分比
				case 182:
					_targetModel.IsInSubReboundSkillDamage = true;
					break;
				case 185:
					_targetModel.IsInSubNomalDamage = true;
					break;

				#endregion

				default:
					break;
			}
		}

		/// <summary>
		/// Lowers status flags unconditionally, even if another active effect also set the same
		/// flag. That effect's UpdateContinuousStatus sets it again on the next tick.
		/// </summary>
		void ProcessRemoveContinuousStatus()
		{
			if (_target == null || _targetModel == null) {
				Debug.LogError("Error:No target for remove status!");
				return;
			}

			switch (_newAffectModel.id) {

				#region 移除持续状态


				// 附加伤害效果状态
				case 23:
                    _targetModel.IsIssueExtraDamage = false;
					break;

				// 附加击退效果状态
				case 24:
					_targetModel.IsAppendKnockback = false;
					break;

				// 附加无视护甲效果状态（投石车）
				case 25:
					_targetModel.IsAppendIgnoreArmor = false;
					break;

				// 附加生命血量百分比伤害效果
				case 163:
					_targetModel.IsAppendDamageRatioHP = false;
					break;

				// 架空，50禁止技能
				case 50:
                case 92:
                    _targetModel.IsImprisoned = false;
                    break;

				// 恐惧
				case 51:
					_targetModel.IsInFear = false;
					break;

	                // 定身，52禁止攻击
				case 52:
				case 93:
					_targetModel.IsForbidAtk = false;
					break;
				case 94:
                // 沉默，53禁止技能攻击
				case 53:
					_targetModel.IsMute = false;
					break;

				// 隐身
				case 57:
					_targetModel.IsInvisible = false;
					break;

				// 护盾
				case 58:
				case 59:
				case 175:
					_targetModel.IsInSheild = false;
					break;

				// 吸血
				case 60:
					_targetModel.IsVampire = false;
					break;

				// 伤害反弹
				case 61:
					_targetModel.IsReboundDamage = false;
					break;

				// 反弹负面效果
				case 183:
					_targetModel.IsImmuneReboundNegativeSkill = false;
					break;
				// 增加免伤
				case 184:
					_targetModel.IsImmueReboundDamage = false;
					break;

				// 禁止回复
				case 74:
					_targetModel.IsForbidRecovered = false;
					break;

				// 嘲讽
				case 77:
					_targetModel.IsRidiculed = false;
					break;

				// 嘲讽
				case 78:
					_targetModel.IsRidicule = false;
					break;

				case 164:
				// 重伤
				case 90:
					_targetModel.IsInInjuries = false;
					break;

				case 97:
				// 强退
					_targetCtrl.ReleaseRetreat();
					break;

				// 技能免疫
				case 100:
				case 151:
					_targetModel.IsImmuneAttack = false;
					break;

				case 101:
				// 技能免疫
				case 152:
					_targetModel.IsImmuneSkillDamage = false;
					break;

				// 免疫技能
				case 102:
				case 153:
					_targetModel.IsImmuneNegativeEffect = false;
					break;

				// 持续伤害减免(一人当先千夫莫敌)
				case 171:
					_targetModel.IsClearContinuedDamageEffect = false;
					break;

				// 施放者
				case 105:
					// This is skipped once _caster has been cleared, as DestroyThisEffect does.
					if (_caster != null) {
						_casterModel.IsRidiculed = false;
					}					
					break;

				case 168:
				case 110:
					// 眩晕
					_targetModel.IsDizzness = false;
					break;

				// 随机嘲讽
				case 149:					
					_targetModel.IsRidiculed = false;
					// The taunt target reference is dropped as well as the flag, unlike id 77.
					_targetModel.RidiculeTarget = null;
					break;

				// 横眉冷对  挑衅 欲使其暴跳
				case 113:
					_targetModel.IsInstigated = false;
					break;

				// 反弹BUFF				
				case 122:
					_targetModel.IsReboundSkillDamage= false;
					break;
				//  马车冲锋穿过物体（如：木门）
				case 123:
					_targetModel.IsIgnoreCollision= false;
					break;

				// 反弹技能到施法者
				case 148:					
					_targetModel.IsReboundSkill = false;	
					break;

				// 增加免疫反弹负面技能
				case 181:
					_targetModel.IsImmuneReboundSkill = false;
					break;

				// 摄目光眩：概率令人陷入目盲状态
				case 165:
					_targetModel.IsBlindness = false;
					break;

				// 限武之符：武力值上限
				case 172:
					_targetModel.IsForceValueLimited = false;	
					break;
				// 限术之符：智力值上限
				case 173:
					_targetModel.IsIntelValueLimited = false;	
					break;
				// 不遇之术  削弱技能反弹百分比
				case 182:
					_targetModel.IsInSubReboundSkillDamage = false;
					break;
				case 185:
					_targetModel.IsInSubNomalDamage = false;
					break;

				#endregion

				default:
					break;
			}
		}	

		/// <summary>
		/// Removes any statuses still marked as added, then unsubscribes from both static events to
		/// mirror OnEnable. A pooled instance thus gets no events while inactive and does not stack
		/// handlers when reused.
		/// </summary>
		void OnDisable()
		{
			if (_hasAddStatus && !_hasRemoveStatus) {
				ProcessRemoveContinuousStatus();
			}
			CardController.ArmyClearNegativeAffect -= HandleArmyClearNegativeAffect;
			CardController.ArmyClearContinuedDamageAffect -= HandleArmyClearContinuedDamageAffect;
		}

		/// <summary>
		/// 处理持续伤害
		/// </summary>
		void ProcessPreDealContinuedDamageAffect()
		{
			// Marks damage-over-time ids so the continued-damage clearing paths in FixedUpdate and
			// HandleArmyClearContinuedDamageAffect can end them.
			switch (_newAffectModel.id) {
				// 持续伤害效果	drauthority
				case 86:
				case 87:
				case 88:
				case 89:
				case 54:
				case 55:
				case 56:
				case 135:
				case 158:
				case 159:
				case 160:
				case 161:
					_isContinuedDamageAffect = true;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Runs about once per second from FixedUpdate. Heal and damage ids scale with flat values,
		/// caster stats or target maximum health.
		/// </summary>
		void ProcessPeriodicAffect()
		{
			switch (_newAffectModel.id) {

				// 持续群体自身回复
				case 26:
					_targetCtrl.OnRecoverInput((int)_affectValue, true);
					break;

				// 持续智能回复
				case 27:
					float value = _casterModel.Intelligence * _affectValue;
					_targetCtrl.OnRecoverInput((int)value, true);
					break;

				// 持续百分比回复
				case 28:
					// Spreads a percentage of maximum health over the duration. For example, 1000
					// times 0.3 divided by 10 heals 30 per tick, about 300 in total.
					float tmpValue = _targetModel.MaxHealthPoint * _affectValue / _newAffectModel.duration;
					_targetCtrl.OnRecoverInput((int)tmpValue, true);
					break;

				// 持续伤害效果	drauthority
				case 86:
				case 88:
				case 54:
					_targetCtrl.OnDamageInput(_caster, (int)_affectValue);
					break;

				case 158:
					_targetCtrl.OnDamageInput(_caster, (int)_affectValue, DamageType.RealSkillDamage);					
					break;

				case 89:
				case 55:
					float _value = _casterModel.Intelligence * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)_value);
					break;

				case 159:
					float _value1 = _casterModel.Intelligence * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)_value1, DamageType.RealSkillDamage);
					break;

				case 87:
				case 56:
					float __value = _casterModel.Strength * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)__value);
					break;

				case 160:
					float __value1 = _casterModel.Strength * _affectValue;
					_targetCtrl.OnDamageInput(_caster, (int)__value1, DamageType.RealSkillDamage);
					break;

				case 135:
					// Damage version of id 28. For example, max 2000, value 0.25 and duration 5
					// deal 100 per tick.
					float tmpValue3 = _targetModel.MaxHealthPoint * _affectValue / _newAffectModel.duration;
					_targetCtrl.OnDamageInput(_caster, (int)tmpValue3);
					break;

				case 161:
					float tmpValue4 = _targetModel.MaxHealthPoint * _affectValue / _newAffectModel.duration;
					_targetCtrl.OnDamageInput(_caster, (int)tmpValue4, DamageType.RealSkillDamage);
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// 处理持续伤害
		/// </summary>
        void ProcessSufferContinuousDamage_old()
        {
        
            
            // Sums a flat hit with percentages of caster Strength, maximum health and
            // Intelligence, each divided by 100, and sends it as one damage call.
            int damage = 0; 
            if (_affectModel.dr_hit != 0) {
                damage += _affectModel.dr_hit;
            }
            
            if (_affectModel.dh_force != 0) {
                damage += (int)(_casterModel.Strength *_affectModel.dh_force /100);
            }
            
            if (_affectModel.dh_hp != 0) {
                damage += (int)(_casterModel.MaxHealthPoint * _affectModel.dh_hp/100);
            }
            
            if (_affectModel.dh_intel != 0) {
                damage += (int)(_casterModel.Intelligence *_affectModel.dh_intel/100);
            }
            
            if (damage != 0) {
                _targetCtrl.OnDamageInput(_caster, damage);
            }	
			
        }

        private void SufferAffect()
        {
			// The value is computed once here, and every later step and every revert uses it.
			_affectValue = SkillSystem.CalculateAffectValue(_newAffectModel);
		
			// Only beat-back effects whose name contains "damage", hitting a target with the
			// reduction status, are scaled. For example, 100 times (1 minus 0.3) gives 70. Ratios
			// above 1 are clamped to 0.
			if (_affeftTrrigerWay == SkillAffectTriggerWay.BeatBack && _newAffectModel.name.Contains("damage") && _targetModel.IsInSubReboundSkillDamage) {
                _affectValue = _affectValue * (1f - _targetModel.SubReboundSkillDamageRatio);
                if (_affectValue < 0) {
                    _affectValue = 0;
                }
            }	

            // Attribute changes come before instant effects, so instant formulas that read target
            // stats see the new values.
            ProcessChangeTargetAttribute();

			ProcessAddContinuousStatus();
            ProcessInstantAffect();
            ProcessPreDealContinuedDamageAffect();
        }

		private void SufferAffect_old()
		{
			// Skips target damage when the dead flag is set, and skips attributes, statuses and
			// target healing when the target died from the damage. Caster changes and lifesteal
			// run in every case.
			int damage = 0;

			bool isDead = ProcessTargetDead();
			if (!isDead) {
				damage = ProcessTargetDamage();

				if (_targetModel.PhysicalCondition != HealthState.Dead) {
					ProcessChangeTargetAttribute();
					ProcessAddContinuousStatus();					
					ProcessTargetRecover();
				}
			}
			
			ProcessChangeCasterAttribute();
			ProcessCasterRecover(damage);
		}

		void SufferAffectOld()
		{
		}

		void KeepAffectState()
		{
			
		}

		void RemoveAffect()
		{
			
		}

		/// <summary>
		/// The checks run in priority order, and each ending path returns so no tick runs after
		/// destruction. Pausing freezes both timers.
		/// </summary>
		void FixedUpdate()
		{
			if (BattleFieldUIController.isPause) {
				return;
			}
			if (!_isReady) {
				return;
			}
			if (_target == null) {
				DestroyThisEffect();
				return;
			}

			//施加者死亡效果消失
			if (_casterModel.HealthPoint <= 0 && _affectDependsElement == SkillDependsElement.CasterAlive) {
				ProcessRemoveContinuousStatus();
				RemoveChangeTargetAttribute();
				DestroyThisEffect();
				return;
			}
				

			var currentState = _targetModel.PhysicalCondition;


			if (currentState == HealthState.Dead 
				&& !_newAffectModel.name.Contains("ds_no_recover")) {
				ProcessRemoveContinuousStatus();
				DestroyThisEffect();
				return;
			}

			// 负面效果被免疫
            if (_targetModel.IsImmuneNegativeEffect && _isNegtiveAffect) {
				ProcessRemoveContinuousStatus();
				RemoveChangeTargetAttribute();
				DestroyThisEffect();
				return;
			}

			// 持续伤害减免 未起效果，马上消失
            if (_targetModel.IsClearContinuedDamageEffect && _isContinuedDamageAffect) {
				DestroyThisEffect();
				return;
			}

			// The first tick comes one second after init. With duration 3 this gives ticks at
			// about 1, 2 and 3 seconds, since the interval is checked before the duration in the
			// same step.
			_intervalTimer -= Time.fixedDeltaTime;
			if (_intervalTimer <= 0) {
				ProcessPeriodicAffect();
				_intervalTimer = _interval;
			}

			_durationTimer -= Time.fixedDeltaTime;
			// Past the duration, CasterAlive effects do not end. They keep re-asserting their
			// status until the caster dies.
			if (_durationTimer <= 0) {
				if (_affectDependsElement != SkillDependsElement.CasterAlive) {
					_isReady = false;
					ProcessRemoveContinuousStatus();
					RemoveChangeTargetAttribute();
					DestroyThisEffect();
				} else {
					UpdateContinuousStatus();
				}
			}
			else {
				UpdateContinuousStatus();
			}
		}

		/// <summary>
		/// Clears _isReady and the caster and target references, so FixedUpdate and the event
		/// handlers no longer act. It then hands the object to ObjectPoolManager.DestroyPooled with
		/// the given delay. Cached components are kept until the next Target and Caster assignment.
		/// </summary>
		void DestroyThisEffect(float delay = 0f)
		{
			_isReady = false;
			_caster = null;
			_target = null;
			ObjectPoolManager.DestroyPooled(gameObject, delay);
		}

		/// <summary>
		/// Subscribes on each enable, which pairs with the unsubscribe in OnDisable when the pooled
		/// object is reused.
		/// </summary>
		void OnEnable()
		{
			CardController.ArmyClearNegativeAffect+=HandleArmyClearNegativeAffect;
			CardController.ArmyClearContinuedDamageAffect+=HandleArmyClearContinuedDamageAffect;
		}

		void HandleArmyClearNegativeAffect (GameObject target)
		{
			// The event is broadcast to every effect, so each instance acts only when the target
			// matches and it is a negative effect. It then reverts both statuses and attributes.
			if (target==_target){
				if (_isNegtiveAffect){
					ProcessRemoveContinuousStatus();
					RemoveChangeTargetAttribute();
					DestroyThisEffect();
				}
			}
		}

		void HandleArmyClearContinuedDamageAffect (GameObject target)
		{
			// Only damage-over-time effects on the matching target react, and they are destroyed
			// without a revert because they changed nothing lasting.
			if (target==_target){
				if (_isContinuedDamageAffect ){
					 DestroyThisEffect();
				}

			}
		}

	}
}
