/*
 * Holds one battle unit's combat state and moves it around the field each physics tick. init
 * copies a BattleCardInfo into fields, most of them kept as CodeStage obscured values. It also
 * records baseline copies for later buffs, places the unit, and hands itself to the sibling
 * CardView; Awake must have run first because init uses the cached transform. Three kinds of stat
 * accessor work together: clamped getters, Real* accessors and Normal* snapshots. Effects can push
 * a stat below zero and later restore it, while readers of the plain getters never see a negative
 * value. Skill and status flags are stored here, and several setters also reset the BaseAI, change
 * Action or notify the view. FixedUpdate advances the charge, dizziness, knockback, blow-fly and
 * fear timers, then walks the unit along its forward direction with field clamping and blocking
 * turns.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using DataResource;

namespace BattleLogic
{
	/// <summary>
	/// Must sit on a GameObject that also carries a SphereCollider, CardView, CardController and
	/// SkillController, because init fetches them with GetComponent. Many status setters also fetch
	/// a BaseAI from the same object.
	/// </summary>
	public class BattleCardModel :  MonoBehaviour
	{
        /// <summary>
        /// Public grid indices with RowCount and ColumnCount as aliases. No code in this class
        /// reads them.
        /// </summary>
        public int Row;
        public int Column;

        /// <summary>
        /// Subscribers receive the moving unit and the step target it was heading for.
        /// UpdatePosition raises this event before the position is clamped.
        /// </summary>
        public delegate void OnArmyReachedHandler(GameObject army, Vector3 position);
        /// <summary>
        /// Static, so one subscription hears every BattleCardModel instance. RaiseOnArmyReached
        /// checks it for null before invoking.
        /// </summary>
        public static event OnArmyReachedHandler ArmyReached;

        /// <summary>
        /// Each obscured field pairs with a private plain-typed property of the same name without
        /// the _o_ prefix. The rest of the class reads and writes through that property, and the
        /// implicit conversions of the anti-cheat types keep the stored value encoded in memory.
        /// </summary>
        private ObscuredInt _o_cardId;
        private int _cardId
        {
			get { return _o_cardId; }
			set { _o_cardId = value; }
		}
        private ObscuredInt _o_pcId;
        private int _pcId
        {
			get { return _o_pcId; }
			set { _o_pcId = value; }
		}

        /// <summary>
        /// Multiplies BodyRange for the width and depth of CollisionRange. 1 gives a footprint the
        /// size of the body, 1.5 one half again as wide.
        /// </summary>
        private float _collisionFactor = 1.0f;
        private ObscuredInt _o_maxStrength;
        private int _maxStrength
        {
			get { return _o_maxStrength; }
			set { _o_maxStrength = value; }
		}
        private ObscuredInt _o_maxIntelligence;
        private int _maxIntelligence
        {
            get { return _o_maxIntelligence; }
            set { _o_maxIntelligence = value; }
        }
        /// <summary>
        /// Starts at the data default but is replaced by info.critPer in init, so the default only
        /// shows before init runs.
        /// </summary>
        private float _critTime = DataDef.kBaseCriticalPer;
        private float _normalCritTime = DataDef.kBaseCriticalPer;
        private bool _isDebug = true;

        private ObscuredInt _o_strength;
        private int _strength
        {
			get { return _o_strength; }
			set { _o_strength = value; }
		}
        private ObscuredInt _o_intelligence;
        private int _intelligence
        {
			get { return _o_intelligence; }
			set { _o_intelligence = value; }
		}
        private ObscuredFloat _o_agile;
        private float _agile
        {
			get { return _o_agile; }
			set { _o_agile = value; }
		}
        private ObscuredFloat _o_moveSpeed;
        private float _moveSpeed
        {
			get { return _o_moveSpeed; }
			set { _o_moveSpeed = value; }
		}
        private ObscuredInt _o_originMaxHealthPoint;
        private int _originMaxHealthPoint
        {
            get { return _o_originMaxHealthPoint; }
            set { _o_originMaxHealthPoint = value; }
        }
        private ObscuredInt _o_maxHealthPoint;
        private int _maxHealthPoint
        {
			get { return _o_maxHealthPoint; }
			set { _o_maxHealthPoint = value; }
		}
        private ObscuredInt _o_healthPoint;
        private int _healthPoint
        {
			get { return _o_healthPoint; }
			set { _o_healthPoint = value; }
		}
        /// <summary>
        /// The HealthPoint setter moves this between Normal and Dying; Dead is only written here
        /// through the PhysicalCondition setter. FixedUpdate, UpdatePosition and the IsRidiculed
        /// checks all stop treating the unit as active once it reads Dead.
        /// </summary>
        private HealthState _physicalCondition;
        private ObscuredInt _o_cost;
        private int _cost
        {
			get { return _o_cost; }
			set { _o_cost = value; }
		}
        private ObscuredInt _o_rarity;
        private int _rarity
        {
			get { return _o_rarity; }
			set { _o_rarity = value; }
		}
        private ObscuredInt _o_level;
        private int _level
        {
            get { return _o_level; }
            set { _o_level = value; }
        }
        private ObscuredInt _o_rebirthTimes;
        private int _rebirthTimes
        {
            get { return _o_rebirthTimes; }
            set { _o_rebirthTimes = value; }
        }
        private CardFaction _faction;
        private CardKindBig _kindBig;
        private CardNation _nation;
        private ObscuredInt _o_jueXingTime;
        private int _jueXingTime
        {
            get { return _o_jueXingTime; }
            set { _o_jueXingTime = value; }
        }
        private string _name;
        private CardSex _sex;
        private CardJob _job;
        private ActionState _action;
        /// <summary>
        /// Mirror of the transform position, kept in step by the Position setter. UpdateBlowFly and
        /// UpdateKnocked edit its y directly before assigning it back through Position.
        /// </summary>
        private Vector3 _position;
        private ObscuredFloat _o_attackRange;
        private float _attackRange
        {
			get { return _o_attackRange; }
			set { _o_attackRange = value; }
		}
        private ObscuredFloat _o_normatAttackRange;
        private float _normatAttackRange
        {
			get { return _o_normatAttackRange; }
			set { _o_normatAttackRange = value; }
		}
        private ObscuredFloat _o_critRate;
        private float _critRate
        {
			get { return _o_critRate; }
			set { _o_critRate = value; }
		}
        private ObscuredFloat _o_hitRate;
        private float _hitRate
        {
			get { return _o_hitRate; }
			set { _o_hitRate = value; }
		}
        private ObscuredFloat _o_tenacity;
        private float _tenacity
        {
			get { return _o_tenacity; }
			set { _o_tenacity = value; }
		}
        /// <summary>
        /// Normal* fields are snapshots taken once in init. Buff code can read them to restore a
        /// stat after changing its Real* value.
        /// </summary>
        private float _normalCritRate;
        private float _normalTenacity;
        private float _normalHitRate;
        
        private ObscuredFloat _o_dodgeRate;
        private float _dodgeRate
        {
			get { return _o_dodgeRate; }
			set { _o_dodgeRate = value; }
		}
        /// <summary>
        /// Last object assigned through Target. UpdatePosition re-assigns it to re-aim the view
        /// after a blocking turn or when the facing drifts.
        /// </summary>
        private GameObject _target;
        private ObscuredFloat _o_initOrientation;
        private float _initOrientation
        {
			get { return _o_initOrientation; }
			set { _o_initOrientation = value; }
		}

        private bool _isIgnoreCollision;
        /// <summary>
        /// Cached Bounds structs that CheckRange and CollisionRange overwrite and return. Because
        /// Bounds is a struct, callers get a copy, not a live reference.
        /// </summary>
        private Bounds _checkRange;
        private Bounds _collisionRange;
        private Vector3 _collisionSize;
        private float _normalDodgeRate;
        private bool _isDefeatRetreat = false;
        private int _iconId;
        private int _normalStrength;
        /// <summary>
        /// Unlike the other Normal* snapshots, this one is stored as an obscured int, though it is
        /// still set only in init.
        /// </summary>
        private ObscuredInt _normalIntelligence;

        CardView _view;
        CardController _ctrl;
        SkillController _skillController;
        string _faceIcon;
        ArmyManager _armyManager;

        /// <summary>
        /// Same list instance that BattleCardInfo supplied in init, not a copy. Changes made
        /// through either reference are seen by both.
        /// </summary>
        List<PassiveSkillModel> _listPassiveSkills;
        // the defined form position
        Vector2 _formPos;
        // 出生的阵型位置
        Vector3 _bornPosition;

        public Vector2 FormPos
        {
            get { return _formPos; }
            set { _formPos = value; }
        }

        /// <summary>
        /// Formation-cell position computed in init. The unit does not start here: init places it
        /// at a random row in the centre column instead.
        /// </summary>
        public Vector3 BornPosition
        {
            get
            {
                return _bornPosition;
            }
        }
        private float _normalAgile;
        private ObscuredFloat _o_initAgile;
        private float _initAgile
        {
			get { return _o_initAgile; }
			set { _o_initAgile = value; }
		}
        private float _normalVolectiy;
        private ObscuredFloat _o_initMoveSpeed;
        private float _initMoveSpeed
        {
			get { return _o_initMoveSpeed; }
			set { _o_initMoveSpeed = value; }
		}

        /// <summary>
        /// Cached in Awake. init, the collider code and BodyRange all use it, so they must not run
        /// before Awake.
        /// </summary>
        private Transform _thisTransform;

        /// <summary>
        /// Uses the clamped and limit-aware getters, so a strength of 120 and an intelligence of 90
        /// under a force limit of 80 yields 90.
        /// </summary>
        public int Attack
        {
            get { return Mathf.Max(Strength, Intelligence); }
        }

        /// <summary>
        /// Caches the transform before any init call can place the unit.
        /// </summary>
        void Awake()
        {
            _thisTransform = transform;
        }

        // return the real changed value
        public int ChangeAttack(ChangeAttributeValueType valueType, float v)
        {
            // Both attributes receive the same change. The caller gets whichever change has the
            // larger magnitude: 10 percent with a base strength of 200 and a base intelligence of
            // 150 adds 20 and 15, and returns 20. On equal magnitudes the force change is
            // returned.
            int changedAttrIntell = ChangeAttribute(ChangeAttributeType.Intell, valueType, v);
            int changedAttrForce = ChangeAttribute(ChangeAttributeType.Force, valueType, v);
            int maxChanged = Mathf.Abs(changedAttrIntell) > Mathf.Abs(changedAttrForce) ? changedAttrIntell : changedAttrForce;
            return maxChanged;
        }

        /// <summary>
        /// Returns the amount applied, truncated to int. An unmatched attribute or value type
        /// changes nothing and returns 0.
        /// </summary>
        public int ChangeAttribute(ChangeAttributeType type, ChangeAttributeValueType valueType, float v)
        {
            int changed = 0;
            if (type == ChangeAttributeType.Force)
            {
                if (valueType == ChangeAttributeValueType.Add)
                {
                    // The cast truncates toward zero, so 7.9 adds 7 and -7.9 subtracts 7.
                    changed = (int)v;
                }
                else if (valueType == ChangeAttributeValueType.AddPercent)
                {
                    // Percent changes are taken from the base captured in init, not from the
                    // current value. Two +10 percent calls on a base of 200 add 20 each time,
                    // giving 240 rather than 242.
                    changed = (int)(_maxStrength * v / 100);
                }
                _strength += changed;
            }
            else if (type == ChangeAttributeType.MaxHp)
            {
                if (valueType == ChangeAttributeValueType.Add)
                {
                    changed = (int)v;
                }
                else if (valueType == ChangeAttributeValueType.AddPercent)
                {
                    // Based on the maximum health captured in init. The field changes directly,
                    // and the current health is left as it is.
                    changed = (int)(_originMaxHealthPoint * v / 100);
                }
                _maxHealthPoint += changed;
            }
            else if (type == ChangeAttributeType.Intell)
            {
                if (valueType == ChangeAttributeValueType.Add)
                {
                    changed = (int)v;
                }
                if (valueType == ChangeAttributeValueType.AddPercent)
                {
                    changed = (int)(_maxIntelligence * v / 100);
                }
                _intelligence += changed;
            }
            else if (type == ChangeAttributeType.HitRate)
            {
                if (valueType == ChangeAttributeValueType.Add)
                {
                    changed = (int)v;
                }
                if (valueType == ChangeAttributeValueType.AddPercent)
                {
                    changed = (int)(_normalHitRate * v / 100);
                }
                _hitRate += changed;
            }
            return changed;
        }

        /// <summary>
        /// Copied from info.aiType in init. It can be replaced later through the public setter.
        /// </summary>
        AiType _typeOfAi;
        public AiType TypeOfAi
        {
            get
            {
                return _typeOfAi;
            }
            set
            {
                _typeOfAi = value;
            }
        }

        // like: the tiger texture id
        ObscuredInt _o_childArmyKind;
        int _childArmyKind
        {
            get { return _o_childArmyKind; }
            set { _o_childArmyKind = value; }
        }
        public int ChildArmyKind
        {
            get { return _childArmyKind; }
        }

        ObscuredInt _o_fightCapacity;
        int _fightCapacity
        {
            get { return _o_fightCapacity; }
            set { _o_fightCapacity = value; }
        }
        public int FightCapacity
        {
            get
            {
                return _fightCapacity;
            }
        }

        ObscuredInt _o_monsterId;
        int _monsterId
        {
            get { return _o_monsterId; }
            set { _o_monsterId = value; }
        }
        public int MonsterId
        {
            get
            {
                return _monsterId;
            }
        }

        /// <summary>
        /// Copied from info.SubCd in init. It is readable and writable from outside.
        /// </summary>
        ObscuredFloat _o_subCoolDown;
        float _subCoolDown
        {
            get { return _o_subCoolDown; }
            set { _o_subCoolDown = value; }
        }
        public float SubCoolDown
        {
            get
            {
                return _subCoolDown;
            }
            set
            {
                _subCoolDown = value;
            }
        }

        // initialize with info read from database
        public void init(BattleCardInfo info, ArmyManager manager)
        {
            // Order matters below: every stat is copied first, and _view.initWithModel runs last
            // so the view sees a fully filled model.
            _armyManager = manager;
            _pcId = info.pcId;
            _cardId = info.cardId;
            _strength = info.strength;
            // The max and normal copies taken here are the baselines for AddPercent changes and
            // for restoring stats after effects wear off.
            _maxStrength = info.strength;
            _normalStrength = _strength;
            _intelligence = info.intelligence;
            _maxIntelligence = info.intelligence;
            _normalIntelligence = info.intelligence;
            _initAgile = info.agile;
            _agile = info.agile;
            _normalAgile = _agile;
            _initMoveSpeed = info.moveSpeed;
            _moveSpeed = info.moveSpeed;
            _normalVolectiy = _moveSpeed;
            _healthPoint = info.healthPoint;
            // A non-positive starting health is only logged. Init carries on with that value.
            if (_healthPoint <= 0)
            {
                Debug.LogError("health = " + _healthPoint);
            }
            // The origin copy is fixed here and serves as the percentage base for MaxHp changes.
            _maxHealthPoint = info.maxHealthPoint;
            _originMaxHealthPoint = _maxHealthPoint;
            _cost = info.cost;
            _rarity = info.rarity;
            _faceIcon = info.faceIcon;
            _level = info.level;
            _rebirthTimes = info.rebirthTimes;
            _jueXingTime = info.jueXingTimes;
            _faction = info.faction;
            _kindBig = info.kindBig;
            _nation = info.nation;
            _name = info.name;
            _sex = info.sex;
            _job = info.job;

            _formPos = info.coordinary;
            // Converts the formation cell into a world point for BornPosition, mirrored for the
            // Red faction.
            _bornPosition = CoordinaryToPosition(info.coordinary, info.faction);

            // Integer Random.Range excludes its maximum, so the row is -4, -3 or -2. With column 2
            // that maps to x 0 and z offsets of -64, -48 or -32 from the faction origin, mirrored
            // for Red.
            int zValue = UnityEngine.Random.Range(-4, -1);
            _position = CoordinaryToPosition(new Vector2(2, zValue), info.faction);
            _thisTransform.position = _position;

            _attackRange = info.attackRange;
            _normatAttackRange = info.attackRange;
            SphereCollider collider = GetComponent<SphereCollider>();
            // The local radius is divided by the z scale to offset the transform scaling. With a
            // uniform scale, the world radius equals the attack range: a range of 30 at scale 10
            // gives a local radius of 3.
            collider.radius = _attackRange / _thisTransform.localScale.z;
            _critRate = info.critRate;
            _normalCritRate = _critRate;
            _critTime = info.critPer;
            _normalCritTime = _critTime;

            _hitRate = info.hitRate;
            _normalHitRate = _hitRate;
            
            _tenacity = info.tenacity;
            _normalTenacity = _tenacity;
            _dodgeRate = info.dodgeRate;
            _normalDodgeRate = _dodgeRate;

            _armor = info.armor;
            _skillArmor = info.skill_armor;
            _armorChuantou = info.armor_chuantou;
            _skillChuantou = info.skill_chuantou;

            // Red units turn 180 degrees about Y so they face the opposing side.
            if (_faction == CardFaction.Red)
            {
                _thisTransform.Rotate(new Vector3(0, 180, 0));
            }

            _view = GetComponent<CardView>();
            _ctrl = GetComponent<CardController>();
            _skillController = GetComponent<SkillController>();
            // The camera anchor starts at the spawn point. UpdateAchorForCamera then eases it
            // after the unit.
            _anchorForCamera = _thisTransform.position;

            // Keeps a reference to the info's list, so later edits made through ListPassiveSkills
            // affect the same list.
            _listPassiveSkills = info.ListPassiveSkills;
            _isNPC = info.IsNPC;

            _appearence = info.Appearence;

            _typeOfAi = info.aiType;

            _childArmyKind = info.ChildArmyKind;

            _fightCapacity = info.FightCapacity;

            _subCoolDown = info.SubCd;

            _monsterId = info.MonsterId;
            _view.initWithModel(this, manager);
        }


        //get the position value from formation cell's position
        public static Vector3 CoordinaryToPosition(Vector2 cardPos, CardFaction faction)
        {
            // Loads the field bounds and faction origins from config on first use. Without them
            // the origins would still be the zero vector.
            InitFieldSize();

            Vector3 realPosition;
            // Column 2 is the centre line and each cell is 16 units apart. A Blue cell (3, 1)
            // becomes an offset of (16, 0, 16) from the Blue origin.
            float x = (cardPos.x - 2) * kPhalanxSpaceX;
            float z = cardPos.y * kPhalanxSpaceZ;
            Vector3 tempPosition = new Vector3(x, 0.0f, z);

            // Red subtracts the offset from its own origin, so the same cell (3, 1) lands at (-16,
            // 0, -16) from the Red origin.
            if (faction == CardFaction.Red)
            {
                realPosition = kRedOriginalPosition - tempPosition;
            }
            else
            {
                realPosition = kBlueOriginalPosition + tempPosition;
            }

            return realPosition;
        }

        /// <summary>
        /// Converts a world position to fractional cell coordinates with no rounding. Neither
        /// faction origin is involved; only the spacing and fixed offsets of 2 and 5 are used.
        /// </summary>
        public static Vector2 PostionToCoordinary(Vector3 cardPos, CardFaction faction)
        {
            InitFieldSize();
            Vector2 coordinary;
            float x;
            float z;
            if (faction == CardFaction.Red)
            {
                // For Red, x 32 and z 16 give (0, 4). For Blue, the same point gives (4, 6).
                x = 2 - cardPos.x / kPhalanxSpaceX;
                z = 5 - cardPos.z / kPhalanxSpaceZ;
            }
            else
            {
                x = cardPos.x / kPhalanxSpaceX + 2;
                z = cardPos.z / kPhalanxSpaceZ + 5;
            }
            coordinary = new Vector2(x, z);
            return coordinary;
        }

        /// <summary>
        /// Thin aliases over the public Row and Column fields.
        /// </summary>
        public int RowCount { get { return Row; } set { Row = value; } }
        public int ColumnCount { get { return Column; } set { Column = value; } }

        private DataResource.CardAppearence _appearence;
        public DataResource.CardAppearence Appearence
        {
            get
            {
                return _appearence;
            }
        }

        /// <summary>
        /// Clamped getter: a negative value from stacked debuffs reads as 0, while RealCritRate
        /// still holds the raw negative amount. Later effects can therefore add back exactly what
        /// they removed.
        /// </summary>
        public float CritRate
        {
            get
            {
                if (_critRate < 0)
                {
                    return 0;
                }

                return _critRate;
            }
        }
        /// <summary>
        /// Raw accessor for effects. It can hold values below zero, which CritRate hides.
        /// </summary>
        public float RealCritRate
        {
            get
            {
                return _critRate;
            }
            set
            {
                _critRate = value;
            }
        }
        /// <summary>
        /// Baseline from init, unaffected by later changes.
        /// </summary>
        public float NormalCritRate
        {
            get
            {
                return _normalCritRate;
            }
        }
        public int Rarity
        {
            get
            {
                return _rarity;
            }
        }
        public string FaceIcon
        {
            get
            {
                return _faceIcon;
            }
        }
        public float Tenacity
        {
            get
            {
                if (_tenacity < 0)
                {
                    return 0;
                }

                return _tenacity;
            }
        }
        public float RealTenacity
        {
            get
            {
                return _tenacity;
            }
            set
            {
                _tenacity = value;
            }
        }
        public float NormalTenacity
        {
            get
            {
                return _normalTenacity;
            }
        }
        public float HitRate
        {
            get
            {
                if (_hitRate < 0)
                {
                    return 0;
                }

                return _hitRate;
            }
        }
        public float RealHitRate
        {
            get
            {
                return _hitRate;
            }
            set
            {
                _hitRate = value;
            }
        }
        public float NormalHitRate
        {
            get
            {
                return _normalHitRate;
            }
        }
        public bool IsIgnoreCollision
        {
            get
            {
                return _isIgnoreCollision;
            }
            set
            {
                _isIgnoreCollision = value;
            }
        }
        public Bounds CheckRange
        {
			get {
                // An axis-aligned box half a body length ahead of the unit, with zero height. It
                // does not rotate with the facing. BodyRange 12 gives a centre 6 units ahead and
                // extents of 4 by 0 by 3.
                _checkRange.center = Position + Forward * BodyRange / 2;
                _checkRange.extents = new Vector3(BodyRange / 3, 0, BodyRange /4 );
                return _checkRange;
            }
            
        }
        public Bounds CollisionRange
        {
            get
            {
                // Rebuilt from the current position, BodyRange and factor on every read. BodyRange
                // 12 with factor 1.5 gives an 18 by 1 by 18 box around the unit.
                _collisionSize = new Vector3(BodyRange * _collisionFactor, 1, BodyRange * _collisionFactor);
                _collisionRange.center = Position;
                _collisionRange.size = _collisionSize;
                return _collisionRange;
            }
        }
        public float CollisionFactor
        {
            get
            {
                return _collisionFactor;
            }
            set
            {
                // Also refreshes the cached bounds, though the CollisionRange getter rebuilds them
                // on each read anyway.
                _collisionFactor = value;
                _collisionSize = new Vector3(BodyRange * value, 1, BodyRange * value);
                _collisionRange = new Bounds(Position, _collisionSize);
            }
        }
        public float DodgeRate
        {
            get
            {
                if (_dodgeRate < 0)
                {
                    return 0;
                }

                return _dodgeRate;
            }
        }
        public float RealDodgeRate
        {
            get
            {
                return _dodgeRate;
            }
            set
            {
                _dodgeRate = value;
            }
        }
        public float NormalDodgeRate
        {
            get
            {
                return _normalDodgeRate;
            }
        }
        /// <summary>
        /// Like the other clamped getters, this one floors negatives at 0, but it also has a setter
        /// that writes the raw value.
        /// </summary>
        public float CritTime
        {
			get
            {
                if (_critTime < 0)
                {
                    return 0;
                }

                return _critTime;
            }
			set
			{
                _critTime = value;
			}
		}
        public float RealCritTime
        {
            get
            {
                return _critTime;
            }
            set
            {
                _critTime = value;
            }
        }
        public float NormalCritTime
        {
			get
            {
                return _normalCritTime;
            }
        }
        public bool IsDefeatRetreat
        {
            get
            {
                return _isDefeatRetreat;
            }
            set
            {
                _isDefeatRetreat = value;
            }
        }
        public int PcId
        {
            get
            {
                return _pcId;
            }
        }
        public int CardID
        {
            get
            {
                return _cardId;
            }
        }
        public int IconID
        {
            get
            {
                return _iconId;
            }
            set
            {
                _iconId = value;
            }
        }
        /// <summary>
        /// Negative strength reads as 0. When the force limit is active, the result is capped at
        /// the truncated limit, so 150 under a limit of 99.7 reads 99.
        /// </summary>
        public int Strength
        {
            get
            {
                if (_strength < 0)
                {
                    return 0;
                }
                if (_isForceValueLimited)
                {
                    return Mathf.Min(_strength, (int)_forceLimitedValue);
                }
                return _strength;
        }
        }
        public int RealStrength
        {
            get
            {
                return _strength;
            }
            set
            {
                _strength = value;
            }                     
        }
        public int NormalStrength
        {
			get
            {
                return _normalStrength;
            }
        }
        public float Agile
        {
            get
            {
                if (_agile < 0)
                {
                    return 0;
                }

                return _agile;
            }
        }
        /// <summary>
        /// Stores the raw value but sends the view a value floored at 0, so a debuff of -5 shows as
        /// 0.
        /// </summary>
        public float RealAgile
        {
            get
            {
                return _agile;
            }
            set
            {
                _agile = value;
                if (value < 0)
                    _view.Agile = 0;
                else
                    _view.Agile = _agile;
            }
        }
        public float NormalAgile
        {
            get
            {
                return _normalAgile;
            }
        }
        public float MoveSpeed
        {
            get
            {
                if (_moveSpeed < 0)
                {
                    return 0;
                }

                // Speed doubles once every unit of the opposing faction is reported dead, so 5
                // becomes 10. The raw _moveSpeed is not changed by this.
                if (_armyManager.IsAllDead(BaseAI.GetOpponentFaction(_faction)))
                {
                    return _moveSpeed * 2;
                }

                return _moveSpeed;
            }
        }
        public float RealMoveSpeed
        {
            get
            {
                return _moveSpeed;
            }
            // As with RealAgile, the raw value is stored and the view receives it floored at 0.
            set
            {
                _moveSpeed = value;
                if (value < 0)
                    _view.MoveSpeed = 0;
                else
                    _view.MoveSpeed = _moveSpeed;
            }
        }
        /// <summary>
        /// Injury flag and ratio are only stored here. No code in this class reads them.
        /// </summary>
        bool _isInInjuries;
        public bool IsInInjuries
        {
            get
            {
                return _isInInjuries;
            }
            set
            {
                _isInInjuries = value;
            }
        }
        float _injuriesRatio;
        public float InjuriesRatio
        {
            get
            {
                return _injuriesRatio;
            }
            set
            {
                _injuriesRatio = value;
            }
        }
        public float AttackRange
        {
            get
            {
                if (_attackRange < 0)
                {
                    return 0;
                }

                return _attackRange;
            }
        }
        public float RealAttackRange
        {
            get
            {
                return _attackRange;
            }
            set
            {
                _attackRange = value;
                // Keeps the trigger sphere matching the new range. Without a SphereCollider it
                // only logs and returns, leaving the new range stored and the collider unchanged.
                SphereCollider collider = GetComponent<SphereCollider>();
                if(collider == null)
                {
                    Common.LogError("Error: No attack ragne detector!");
                    return;
                }
                if (value < 0)
                {
                    collider.radius =0;
                }
                else
                {
                    // Equivalent to range divided by z scale: range 30 at scale 10 gives a radius
                    // of 3, the same formula init uses.
                    collider.radius = 0.5f * _attackRange  / (_thisTransform.localScale.z / 2);
                }
                
            }
        }
        public float NormalAttackRange
        {
            get
            {
                return _normatAttackRange;
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public CardSex Sex
        {
            get
            {
                return _sex;
            }
            set
            {
                _sex = value;
            }
        }
        public CardJob Job
        {
            get
            {
                return _job;
            }
        }
        public string VisibleState
        {
            set
            {
                if (_isDebug)
                {

                }
            }
        }
        public CardFaction Faction
        {
            get
            {
                return _faction;
            }
            set
            {
                _faction = value;
            }
        }
        public CardNation Nation
        {
            get
            {
                return _nation;
            }
            set
            {
                _nation = value;
            }
        }
        public int JueXingTime
        {
            get
            {
                return _jueXingTime;
            }
            set
            {
                _jueXingTime = value;
            }
        }
        bool _isNPC;
        public bool IsNPC
        {
            get
            {
                return _isNPC;
            }
        }
        public CardKindBig cardKindBig
        {
            get
            {
                return _kindBig;
            }
            set
            {
                _kindBig = value;
            }
        }
        public int Level
        {
			get
            {
                return _level;
            }
        }
        public int RebirthTime
        {
            get
            {
                return _rebirthTimes;
            }
        }
        public ActionState Action
        {
            get
            {
                return _action;
            }
            set
            {
                // Every assignment is forwarded to the view as its state, so the animation follows
                // the model.
                _action = value;
                _view.State = value;
            }
        }

        public void OnAttacked()
        {
            _view.OnAttacked();
        }

        Vector3 _prePosition;
        public Vector3 Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Writes the field, the transform and the view together; code that moves the unit
                // should go through this setter. _prePosition ends up equal to the new position.
                _position = value;
                _thisTransform.position = value;
                _view.Position = value;
                _prePosition = _position;
            }
        }

        public void Teleport()
        {
            _view.Teleport();
        }

        public int Intelligence
        {
            get
            {
                if (_intelligence < 0)
                {
                    return 0;
                }
                // Mirrors Strength: negatives read as 0, and an active intelligence limit caps the
                // value at its truncated amount.
                if (_isIntelValueLimited)
                {
                    return Mathf.Min(_intelligence, (int)_intelLimitedValue);
                }
                return _intelligence;
            }
        }
        public int RealIntelligence
        {
            get
            {
                return _intelligence;
            }
            set
            {
                _intelligence = value;
            }
        }
        public int NormalIntelligence
        {
			get
            {
                return _normalIntelligence;
            }
        }
        public float InitOrientation
        {
            get
            {
                return _initOrientation;
            }
        }
        public float NormalVolecity
        {
            get
            {
                return _normalVolectiy;
            }
        }
        public int MaxHealthPoint
        {
            get
            {
                if (_maxHealthPoint < 0)
                {
                    return 0;
                }

                return _maxHealthPoint;
            }

            // Keeps the faction's summed maximum health in step by removing the old value and
            // adding the new one: 1000 to 1200 raises the sum by 200. Red goes to the Red sum and
            // every other faction to the Blue sum.
            set
            {
                if (_faction == CardFaction.Red)
                {
                    _armyManager.SumMaxHpRed -= _maxHealthPoint;
                }
                else
                {
                    _armyManager.SumMaxHpBlue -= _maxHealthPoint;
                }
                
                _maxHealthPoint = value;

                if (_faction == CardFaction.Red)
                {
                    _armyManager.SumMaxHpRed += _maxHealthPoint;
                }
                else
                {
                    _armyManager.SumMaxHpBlue += _maxHealthPoint;
                }
            }
        }
        public int OriginalMaxHealthPoint
        {
            get
            {
                return _originMaxHealthPoint;
            }
        }
        /// <summary>
        /// Only creates the floating damage text. Health itself changes through HealthPoint.
        /// </summary>
        public void InputDamage(int damage, DamageType type = DamageType.None)
        {
            _view.CreateDamageTips(damage, type);
        }
        /// <summary>
        /// Only creates the recovery text. It does not change health.
        /// </summary>
        public void InputRecover(int recover, bool isCritAttack)
        {
            _view.CreateRecoverTips(recover, isCritAttack);
        }

        public int HealthPoint
        {
            get
            {
                return _healthPoint;
            }

            set
            {
                // Pushes the value to the view before classifying it. Zero or below runs
                // ProcessOnDead, which sets Action to Dead but leaves PhysicalCondition unchanged.
                int hp = value;
                _healthPoint = hp;
                _view.HP = hp;

                if (_healthPoint <= 0)
                {
                    ProcessOnDead();
                }
                else if (_healthPoint <= _maxHealthPoint * 0.1)
                {
                    _physicalCondition = HealthState.Dying;
                }
                else
                {
                    _physicalCondition = HealthState.Normal;
                }
            }
        }
        public float hpPercent
        {
            get
            {
                // Float division by the clamped maximum. A maximum of 0 gives infinity or NaN
                // instead of an exception.
                return _healthPoint / (float)MaxHealthPoint;
            }
        }

        public HealthState PhysicalCondition
        {
            get
            {
                return _physicalCondition;
            }
            set
            {
                _physicalCondition = value;
            }
        }
        public GameObject Target
        {
            get
            {
                return _target;
            }

            set
            {
                // Any GameObject is accepted. A target carrying a model of the same faction is
                // only logged, then stored and passed to the view like any other.
                _target = value;
                BattleCardModel model = value.GetComponent<BattleCardModel>();
                if(model && model.Faction == _faction)
                {
                    Common.LogError("Target to Firend?");
                }
                _view.Target = value;
            }
        }
        public Vector3 TargetPosition
        {
			get
			{
				// Reads and moves the view's current target object, which is also how TurnRight
				// changes the facing.
				return _view.Target.transform.position;
			}
			
			set
			{
				_view.Target.transform.position = value;
			}
		}
        public Vector3 Forward
        {
            get
            {
                // Always returned normalized. Setting it hands the raw vector to the view.
                return _view.Forward.normalized;
            }
            set
            {
                _view.Forward = value;
            }
        }

        public float BodyRange
        {
            get
            {
                // The z scale is used as the body size for CheckRange, CollisionRange and the
                // collider maths.
                return _thisTransform.localScale.z;
            }
        }

        public Camera MainCamera
        {
            set
            {
                _view.MainCamera = value;
            }
        }

        // 攻击时timer清零
        public void ResetAtkCoolTime()
        {
            // Delegates to the BaseAI on the same object, so this needs that component to be
            // present.
            GetComponent<BaseAI>().ResetAtkCoolDownTimer();
        }

        bool _isDizzness;
        public bool IsDizzness
        {
            get
            {
                return _isDizzness;
            }

            set
            {
                // Setting true idles a living unit. Setting false asks the AI, if there is one, to
                // pick a new action, and logs a placeholder message.
                _isDizzness = value;
                if (value)
                {
                    if (_healthPoint <= 0)
                        return;
                    Action = ActionState.Idle;
                }
                else
                {
                    BaseAI ai = GetComponent<BaseAI>();
                    if (ai != null)
                    {
                        ai.ResetAi();
                    }
                    Common.LogError("todo..");
                }
            }
        }

        bool _isPassiveDizzness;
        public bool IsPassiveDizzness
        {
            get
            {
                return _isPassiveDizzness;
            }
        }

        const float kPassiveDizznessDuration = 1.5f;
        float _passiveDizznessTimer;
        GameObject _passiveDizznessEffect;
        public void PassiveDizzness()
        {
            // The first call idles a living unit and attaches a pooled effect to it. Repeat calls
            // while already dizzy create no second effect.
            if (!_isPassiveDizzness)
            {
                if (_healthPoint <= 0)
                    return;
                Action = ActionState.Idle;
                _isPassiveDizzness = true;

                GameObject effectPrf = ResourceLoader.LoadFromBuffer("BuildOut/Art/Effect100/B_009_xuanyun", typeof(GameObject), true) as GameObject;
                // The pooled instance is parented to this unit at its local origin, so it follows
                // the unit until released.
                _passiveDizznessEffect = ObjectPoolManager.CreatePooled(effectPrf);
                Transform tran = _passiveDizznessEffect.transform;
                tran.parent = transform;
                tran.localPosition = Vector3.zero;
                _passiveDizznessEffect.name = "PassiveDizznessEffect";
            }

            // Runs on every call, so hitting an already dizzy unit restarts the full 1.5 seconds
            // rather than stacking time.
            _passiveDizznessTimer = kPassiveDizznessDuration;
        }
        /// <summary>
        /// Returns the effect to the pool and lets the AI choose again. FixedUpdate calls this when
        /// the timer runs out.
        /// </summary>
        private void ReleasPassiveDizzness()
        {
            _isPassiveDizzness = false;
            _passiveDizznessTimer = 0.0f;

            if (_passiveDizznessEffect)
            {
                ObjectPoolManager.DestroyPooled(_passiveDizznessEffect);
                _passiveDizznessEffect = null;
            }

            BaseAI ai = GetComponent<BaseAI>();
            ai.ResetAi();
        }

        const float kInChargeDuration = 0.50f;
        float _inChargeTimer;
        float _inChargeAddVec;
        Vector3 _chargeDir;
        float _chargeSpeed = 50f;
        /// <summary>
        /// Pulls the unit toward the target at _chargeSpeed, which is 50 at first or whatever the
        /// last AttackCharge left. Calls are ignored while already charging or when dead.
        /// </summary>
        public void AffectInCharge(GameObject target)
        {
            if (_isInCharge)
                return;
            if (_healthPoint <= 0)
                return;
            _isInCharge = true;
            Action = ActionState.Move;
            _chargeDir = target.transform.position - Position;
            _chargeDir.Normalize();
            // Travel time plus a 0.1 second margin: a target 40 units away at speed 50 gives 0.9
            // seconds.
            _inChargeTimer = Vector3.Distance(target.transform.position, _position) / _chargeSpeed + 0.1f;
        }

        public void AttackCharge(GameObject target)
        {
            if (_isInCharge)
                return;
            if (_healthPoint <= 0)
                return;
            // A unit that cannot move does not charge, which also avoids dividing the distance by
            // zero below.
            if (MoveSpeed <= 0)
                return;
            // Charges at twice the clamped move speed. A speed of 10 gives 20, and a target 40
            // away then gives 40 / 20 + 0.3 = 2.3 seconds.
            _chargeSpeed = MoveSpeed * 2;
            _isInCharge = true;
            Action = ActionState.Attack;
            _chargeDir = target.transform.position - Position;
            _chargeDir.Normalize();
            _inChargeTimer = Vector3.Distance(target.transform.position, _position) / _chargeSpeed + 0.3f;
        }

        /// <summary>
        /// Clears the charge state and makes the AI re-evaluate. UpdateInCharge calls it when the
        /// timer expires.
        /// </summary>
        private void ReleaseInCharge()
        {
           _isInCharge = false;
           _inChargeTimer = 0.0f;
           BaseAI ai = GetComponent<BaseAI>();
           ai.ResetAi();
        }

        float _armor;
        public float Armor
        {
            get
            {
                // Negatives read as 0. Values above 100 are written back as 100 in the field, so
                // RealArmor also reads 100 afterwards.
                if (_armor < 0)
                {
                    return 0;
                }
                if (_armor > 100)
                {
                    _armor = 100;
                }
                return _armor;
            }
        }

        public float RealArmor
        {
            get
            {
                return _armor;
            }
            set
            {
                _armor = value;
            }
        }

        float _skillArmor;
        public float SkillArmor
        {
            get
            {
                if (_skillArmor < 0)
                {
                    return 0;
                }
                return _skillArmor;
            }
        }

        public float RealSkillArmor
        {
            get
            {
                return _skillArmor;
            }
            set
            {
                _skillArmor = value;
            }
        }

        float _armorChuantou;
        public float ArmorChuantou
        {
            get
            {
                // Clamped to the range 0 to 100 on read, without changing the stored value.
                return _armorChuantou > 100 ? 100 : _armorChuantou < 0 ? 0 : _armorChuantou;
            }
        }

        float _skillChuantou;
        public float SkillArmorChuantou
        {
            get
            {
                return _skillChuantou > 100 ? 100 : _skillChuantou < 0 ? 0 : _skillChuantou;
            }
        }

        bool _isRidiculed;
        public bool IsRidiculed
        {
            get
            {
                // Re-checked on each read: the flag drops when the taunting unit is gone or its
                // model is Dead. A target without a model keeps the flag.
                if (_ridiculeTarget != null)
                {
                    BattleCardModel model = _ridiculeTarget.GetComponent<BattleCardModel>();
                    if (model && model.PhysicalCondition == HealthState.Dead)
                    {
                        _isRidiculed = false;
                    }
                }
                else
                {
                    _isRidiculed = false;
                }
                
                return _isRidiculed;
            }

            set
            {
                // Setting true only sticks when a taunting target is already set. With no target,
                // the flag keeps its previous value, so RidiculeTarget must be assigned first.
                if (value)
                {
                    if (_ridiculeTarget != null)
                    {
                        BattleCardModel model = _ridiculeTarget.GetComponent<BattleCardModel>();
                        if (model)
                        {
                            if (model.PhysicalCondition == HealthState.Dead)
                            {
                                _isRidiculed = false;
                            }
                            else
                            {
                                _isRidiculed = true;
                            }
                        }
                        else
                        {
                            _isRidiculed = true;
                        }
                    }
                    
                }
                else
                {
                    // Releasing also resets this unit's AI so it can pick a new target.
                    _isRidiculed = false;
                    BaseAI ai = GetComponent<BaseAI>();
                    ai.ResetAi();
                }
            }
        }

        //command
        float _ridiculeTimer;
        public float RidiculeTime
        {
            set
            {
                _ridiculeTimer = value;
            }
        }

        GameObject _ridiculeTarget;
        public GameObject RidiculeTarget
        {
            get
            {
                return _ridiculeTarget;
            }
            set
            {
                _ridiculeTarget = value;
            }
        }

        float _ridiculeRange;
        public float RidiculeRange
        {
            get
            {
                return _ridiculeRange;
            }
            set
            {
                _ridiculeRange = value;
            }
        }
        bool _isRidicule;
        List<GameObject> _ridiculedTargets = new List<GameObject>();
        /// <summary>
        /// Setting true refreshes the taunt around this unit: enemies newly in range are taunted,
        /// and tracked enemies now outside the range are released. Calling it again as units move
        /// updates membership.
        /// </summary>
        public bool IsRidicule
        {
            get
            {
                return _isRidicule;
            }
            set
            {
                _isRidicule = value;
                if (value)
                {
                    List<GameObject> targets = _armyManager.GetEnemyInRange(_position, _ridiculeRange, this);
                    foreach (GameObject target in targets)
                    {
                        if (!_ridiculedTargets.Contains(target))
                        {
                            BattleCardModel model = target.GetComponent<BattleCardModel>();
                            // The target must be set before the flag, because the IsRidiculed
                            // setter only accepts true once RidiculeTarget is non-null.
                            model.RidiculeTarget = gameObject;
                            model.IsRidiculed = true;

                            _ridiculedTargets.Add(target);
                        }
                    }

                    // Only units in the tracking list are released, so enemies taunted by another
                    // unit are left alone.
                    List<GameObject> removeList = _armyManager.GetEnemyOutsideRange(_position, _ridiculeRange, this);
                    foreach (var one in removeList)
                    {
                        if (_ridiculedTargets.Contains(one))
                        {
                            BattleCardModel model = one.GetComponent<BattleCardModel>();
                            model.IsRidiculed = false;
                            model.RidiculeTarget = null;

                            _ridiculedTargets.Remove(one);
                        }
                    }
                }
                else
                {
                    // Turning the taunt off releases every tracked unit and empties the list.
                    foreach (var one in _ridiculedTargets)
                    {
                        BattleCardModel model = one.GetComponent<BattleCardModel>();
                        model.IsRidiculed = false;
                        model.RidiculeTarget = null;
                    }

                    _ridiculedTargets.Clear();
                }
            }
        }

        bool _isImmuneAttack;
        public bool IsImmuneAttack
        {
            get
            {
                return _isImmuneAttack;
            }

            set
            {
                _isImmuneAttack = value;
            }
        }

        bool _isImmuneNegativeEffect;
        public bool IsImmuneNegativeEffect
        {
            get
            {
                return _isImmuneNegativeEffect;
            }
            set
            {
                _isImmuneNegativeEffect = value;
            }
        }

        bool _isClearContinuedDamageEffect;
        public bool IsClearContinuedDamageEffect
        {
            get
            {
                return _isClearContinuedDamageEffect;
            }
            set
            {
                _isClearContinuedDamageEffect = value;
            }
        }

        bool _isImmuneSkillDamage;
        public bool IsImmuneSkillDamage
        {
            get
            {
                return _isImmuneSkillDamage;
            }
            set
            {
                _isImmuneSkillDamage = value;
            }
        }

        bool _isMute;
        public bool IsMute
        {
            get
            {
                return _isMute;
            }
            set
            {
                _isMute = value;
            }
        }

        bool _isInCharge;
        public bool IsInCharge
        {
            get
            {
                return _isInCharge;
            }
        }

        bool _isCharged;
        public bool IsCharged
        {
            get
            {
                return _isCharged;
            }

            set
            {
                // Any assignment, true or false, restarts the 0.5 second timer. UpdateCharged
                // clears the flag once it runs out.
                _isCharged = value;
                _chargedTimer = 0.5f;
            }
        }
        float _chargedTimer;

        /// <summary>
        /// Values index kForwardDefine, so the enum order and the array order must match.
        /// </summary>
        private enum ForwardOrientation
        {
            Up = 0, Down, Left, Right, DownLeft, UpRight, DownRight, UpLeft
        }

        /// <summary>
        /// Unit offsets on the ground plane. The diagonals are not normalized, so their length is
        /// about 1.41.
        /// </summary>
        readonly Vector3[] kForwardDefine = { 
            new Vector3(0,0,-1),        //UP
            new Vector3(0,0,1),        // DOWN
            new Vector3(1,0,0),        // left
            new Vector3(-1,0,0),       //right
            new Vector3(1,0,1),       // downleft (topleft)
            new Vector3(-1,0,-1),      // Upright (downRight)
            new Vector3(-1,0,1),      //DownRight  (leftBottom)  
            new Vector3(1,0,-1)     //UpLeft   (rightTop)
        };

        public void TurnRight()
        {
            // Reads the signs of the current facing to pick a new direction. The result is applied
            // by moving the view's target one offset away from the unit, since the view faces its
            // target.
            float xSign = Forward.x / Mathf.Abs(Forward.x);
            float zSign = Forward.z / Mathf.Abs(Forward.z);

            ForwardOrientation newForward;
            ForwardOrientation modelNewForward;
            // Example: facing (0.7, 0, 0.7) has both signs positive, selects UpLeft, and places
            // the target at offset (1, 0, -1).
            if (zSign > 0 && xSign > 0)
            {
                newForward = ForwardOrientation.DownLeft;
                modelNewForward = ForwardOrientation.UpLeft;
            }
            else if (zSign < 0 && xSign < 0)
            {
                newForward = ForwardOrientation.UpRight;
                modelNewForward = ForwardOrientation.DownRight;
            }
            else if (zSign < 0 && xSign == 0)
            {
                newForward = ForwardOrientation.Up;
                modelNewForward = ForwardOrientation.Right;
            }
            else if (zSign > 0 && xSign == 0)
            {
                newForward = ForwardOrientation.Down;
                modelNewForward = ForwardOrientation.Left;
            }
            else if (zSign == 0 && xSign > 0)
            {
                newForward = ForwardOrientation.Left;
                modelNewForward = ForwardOrientation.Up;
            }
            else if (zSign == 0 && xSign < 0)
            {
                newForward = ForwardOrientation.Right;
                modelNewForward = ForwardOrientation.Down;
            }
            else if (zSign > 0 && xSign < 0)
            {
                newForward = ForwardOrientation.DownRight;
                modelNewForward = ForwardOrientation.DownLeft;
            }
            else
            {
                newForward = ForwardOrientation.UpLeft;
                modelNewForward = ForwardOrientation.UpRight;
            }

            //the Forward is dependent with target's position. so set the target's position.
            _view.Target.transform.position = transform.position + kForwardDefine[(int)modelNewForward];
        }

        public void IssueAttackEffect(GameObject target)
        {
            // Only triggers the view's attack effect. It applies no damage here.
            _view.IssueAttackEffect(target);
        }

        #region extral skill effects
        /// <summary>
        /// The flags and ratios in this region are only stored and returned by this class. No code
        /// in it reads them.
        /// </summary>
        bool _isIssueExtraDamage;
        public bool IsIssueExtraDamage
        {
            get
            {
                return _isIssueExtraDamage;
            }
            set
            {
                _isIssueExtraDamage = value;
            }
        }

        int _extraDamage;
        public int ExtraDamage
        {
            get
            {
                return _extraDamage;
            }
            set
            {
                _extraDamage = value;
            }
        }

        bool _isAppendIgnoreArmor;
        public bool IsAppendIgnoreArmor
        {
            get
            {
                return _isAppendIgnoreArmor;
            }
            set
            {
                _isAppendIgnoreArmor = value;
            }
        }

        float _ignoreArmorRatio;
        public float IgnoreArmorRatio
        {
            get
            {
                return _ignoreArmorRatio;
            }
            set
            {
                _ignoreArmorRatio = value;
            }
        }

        bool _isAppendIgnoreDodge;
        public bool IsAppendIgnoreDodge
        {
            get
            {
                return _isAppendIgnoreDodge;
            }
            set
            {
                _isAppendIgnoreDodge = value;
            }
        }

        float _ignoreDodgeRatio;
        public float IgnoreDodgeRatio
        {
            get
            {
                return _ignoreDodgeRatio;
            }
            set
            {
                _ignoreDodgeRatio = value;
            }
        }

        bool _isAppendIgnoreTenacity;
        public bool IsAppendIgnoreTenacity
        {
            get
            {
                return _isAppendIgnoreTenacity;
            }
            set
            {
                _isAppendIgnoreTenacity = value;
            }
        }

        float _ignoreTenacityRatio;
        public float IgnoreTenacityRatio
        {
            get
            {
                return _ignoreTenacityRatio;
            }
            set
            {
                _ignoreTenacityRatio = value;
            }
        }

        bool _isAppendKnockback;
        public bool IsAppendKnockback
        {
            get
            {
                return _isAppendKnockback;
            }
            set
            {
                _isAppendKnockback = value;
            }
        }

        float _appendKnockbackRatio;
        public float AppendKnockbackRatio
        {
            get
            {
                return _appendKnockbackRatio;
            }
            set
            {
                _appendKnockbackRatio = value;
            }
        }

        float _appendKnockbackDistance;
        public float AppendKnockbackDistance
        {
            get
            {
                return _appendKnockbackDistance;
            }
            set
            {
                _appendKnockbackDistance = value;
            }
        }

      
        bool _isAppendDamageRatioHP;
        public bool IsAppendDamageRatioHP
        {
            get
            {
                return _isAppendDamageRatioHP;
            }
            set
            {
                _isAppendDamageRatioHP = value;
            }
        }

        float _appendDamageHpRatio;
        public float AppendDamageHpRatio
        {
            get
            {
                return _appendDamageHpRatio;
            }
            set
            {
                _appendDamageHpRatio = value;
            }
        }

        float _reboundSkillRatio;
        public float ReboundSkillRatio
        {
            get
            {
                return _reboundSkillRatio;
            }
            set
            {
                _reboundSkillRatio = value;
            }
        }

        bool _isReboundSkill;
        public bool IsReboundSkill
        {
            get
            {
                return _isReboundSkill;
            }
            set
            {
                _isReboundSkill = value;
            }
        }

        bool _isImmuneReboundSkill;
        public bool IsImmuneReboundSkill
        {
            get
            {
                return _isImmuneReboundSkill;
            }
            set
            {
                _isImmuneReboundSkill = value;
            }
        }

        bool _isImmuneReboundNegativeSkill;
        public bool IsImmuneReboundNegativeSkill
        {
            get
            {
                return _isImmuneReboundNegativeSkill;
            }
            set
            {
                _isImmuneReboundNegativeSkill = value;
            }
        }

        bool _isBlindness;
        public bool IsBlindness
        {
            get
            {
                return _isBlindness;
            }
            set
            {
                _isBlindness = value;
            }
        }

        /// <summary>
        /// Read by the Intelligence getter, which caps the value at IntelLimitedValue while this is
        /// true.
        /// </summary>
        bool _isIntelValueLimited;
        public bool IsIntelValueLimited
        {
            get
            {
                return _isIntelValueLimited;
            }
            set
            {
                _isIntelValueLimited = value;
            }
        }

        float _intelLimitedValue;
        public float IntelLimitedValue
        {
            get
            {
                return _intelLimitedValue;
            }
            set
            {
                _intelLimitedValue = value;
            }
        }

        float _forceLimitedValue;
        public float ForceLimitedValue
        {
            get
            {
                return _forceLimitedValue;
            }
            set
            {
                _forceLimitedValue = value;
            }
        }
        /// <summary>
        /// Read by the Strength getter, which caps the value at ForceLimitedValue while this is
        /// true.
        /// </summary>
        bool _isForceValueLimited;
        public bool IsForceValueLimited
        {
            get
            {
                return _isForceValueLimited;
            }
            set
            {
                _isForceValueLimited = value;
            }
        }
        float _tribleCritHitRatio;
        public float TribleCritHitRatio
        {
            get
            {
                return _tribleCritHitRatio;
            }
            set
            {
                _tribleCritHitRatio = value;
            }
        }

        bool _isInvisible;
        public bool IsInvisible
        {
            get
            {
                return _isInvisible;
            }
            set
            {
                // Also forwarded to the view so visibility changes immediately.
                _isInvisible = value;
                _view.IsInvisible = value;
            }
        }

        bool _isInSheild;
        public bool IsInSheild
        {
            get
            {
                return _isInSheild;
            }
            set
            {
                _isInSheild = value;
            }
        }

        int _sheildValue;
        public int SheildValue
        {
            get
            {
                return _sheildValue;
            }
            set
            {
                _sheildValue = value;
            }
        }

        bool _isVampire;
        public bool IsVampire
        {
            get
            {
                return _isVampire;
            }
            set
            {
                _isVampire = value;
            }
        }

        float _vampireRatio;
        public float VampireRatio
        {
            get
            {
                return _vampireRatio;
            }
            set
            {
                _vampireRatio = value;
            }
        }

        bool _isReboundDamage;
        public bool IsReboundDamage
        {
            get
            {
                return _isReboundDamage;
            }
            set
            {
                _isReboundDamage = value;
            }
        }

        bool _isImmueReboundDamage;
        public bool IsImmueReboundDamage
        {
            get
            {
                return _isImmueReboundDamage;
            }
            set
            {
                _isImmueReboundDamage = value;
            }
        }

        float _reboundDamageRatio;
        public float ReboundDamageRatio
        {
            get
            {
                return _reboundDamageRatio;
            }
            set
            {
                _reboundDamageRatio = value;
            }
        }

        bool _isInSubNomalDamage;
        public bool IsInSubNomalDamage
        {
            get
            {
                return _isInSubNomalDamage;
            }
            set
            {
                _isInSubNomalDamage = value;
            }
        }

        float _subNomalDamageRatio;
        public float SubNomalDamageRatio
        {
            get
            {
                return _subNomalDamageRatio;
            }
            set
            {
                _subNomalDamageRatio = value;
            }
        }

        bool _isReboundSkillDamage;
        public bool IsReboundSkillDamage
        {
            get
            {
                return _isReboundSkillDamage;
            }
            set
            {
                _isReboundSkillDamage = value;
            }
        }

        float _reboundSkillDamageRatio;
        public float ReboundSkillDamageRatio
        {
            get
            {
                return _reboundSkillDamageRatio;
            }
            set
            {
                _reboundSkillDamageRatio = value;
            }
        }

        bool _isInSubReboundSkillDamage;
        public bool IsInSubReboundSkillDamage
        {
            get
            {
                return _isInSubReboundSkillDamage;
            }
            set
            {
                _isInSubReboundSkillDamage = value;
            }
        }

        float _subReboundSkillDamageRatio;
        public float SubReboundSkillDamageRatio
        {
            get
            {
                return _subReboundSkillDamageRatio;
            }
            set
            {
                _subReboundSkillDamageRatio = value;
            }
        }

        bool _isInstigated;
        public bool IsInstigated
        {
            get
            {
                return _isInstigated;
            }

            set
            {
                _isInstigated = value;
            }
        }

        bool _isImprisoned;
        public bool IsImprisoned
        {
            get
            {
                return _isImprisoned;
            }

            set
            {
                // Clearing it resets the AI. While true, UpdatePosition skips walking.
                _isImprisoned = value;
                if (value)
                {
                    
                }
                else
                {
                    BaseAI ai = GetComponent<BaseAI>();
                    ai.ResetAi();
                }
            }
        }

        bool _isInFear;
        public bool IsInFear
        {
            get
            {
                return _isInFear;
            }

            set
            {
                // Fear switches the action to Move so UpdateInFear can wander the unit. Ending
                // fear resets the AI if one is present.
                _isInFear = value;
                BaseAI ai = GetComponent<BaseAI>();
                if (value)
                {
                    Action = ActionState.Move;
                }
                else
                {
                    if(ai != null)
                        ai.ResetAi();
                }
            }
        }

        bool _isForbidAtk;
        public bool IsForbidAtk
        {
            get
            {
                return _isForbidAtk;
            }
            set
            {
                // Clearing it resets the AI so attacks can resume.
                _isForbidAtk = value;

                if (value)
                {
                    
                }
                else
                {
                    BaseAI ai = GetComponent<BaseAI>();
                    ai.ResetAi();
                }                
            }
        }

        bool _isForbidHide;
        public bool IsForbidHide
        {
            get
            {
                return _isForbidHide;
            }
            set
            {
                _isForbidHide = value;
            }
        }

        bool _isForbidRecovered;
        public bool IsForbidRecovered
        {
            get
            {
                return _isForbidRecovered;
            }
            set
            {
                // Any assignment also kills a unit whose health is already at or below 0 but which
                // has not reached the Dead condition.
                _isForbidRecovered = value;
                if (_healthPoint <= 0 && _physicalCondition != HealthState.Dead)
                {
                    CardController ctrl = GetComponent<CardController>();
                    ctrl.InstantKilled(gameObject, false);
                }
            }
        }

        #endregion

        #region wave defended, 波次战冲冠怒激
        const int _kImpactChargeNumber = 5;
        ObscuredInt _impactCharge = 0;
        public int ImpactCharge
        {
            get
            {
                return _impactCharge;
            }
            set
            {
                // Values at or above 5 are stored as 5, so 7 becomes 5. Lower values, including
                // negatives, are stored unchanged.
                if (value >= _kImpactChargeNumber)
                {
                    _impactCharge = _kImpactChargeNumber;
                }
                else
                {
                    _impactCharge = value;
                }
            }
        }

        public bool IsImpactCharged
        {
            get
            {
                // True only once the stored charge has reached the cap of 5.
                if (_impactCharge >= _kImpactChargeNumber)
                {
                    return true;
                }

                return false;
            }
        }

        bool _isBlocked;
        public bool IsBlocked
        {
            // Read-only flag managed by UpdatePosition. While set, the unit walks 20 percent
            // faster in its sidestep direction.
            get
            {
                return _isBlocked;
            }
        }
        #endregion

        #region move

        public static void InitFieldSize()
        {
            // Zero marks an unloaded value, so each bound is read from config on first use and
            // then kept. A bound configured as exactly 0 is read again on every call.
            if (kFieldMaxX == 0)
            {
                kFieldMaxX = float.Parse(ConfigSystem.GetInstance().GetParamByKey("FieldMaxX").ToString(), CultureInfo.InvariantCulture);
            }
            if (kFieldMinX == 0)
            {
                kFieldMinX = float.Parse(ConfigSystem.GetInstance().GetParamByKey("FieldMinX").ToString(), CultureInfo.InvariantCulture);
            }
            if (kFieldMaxZ == 0)
            {
                kFieldMaxZ = float.Parse(ConfigSystem.GetInstance().GetParamByKey("FieldMaxZ").ToString(), CultureInfo.InvariantCulture);
            }
            if (kFieldMinZ == 0)
            {
                kFieldMinZ = float.Parse(ConfigSystem.GetInstance().GetParamByKey("FieldMinZ").ToString(), CultureInfo.InvariantCulture);
            }
            // Only the z of each origin comes from config. x and y stay 0.
            if (kRedOriginalPosition.z == 0)
            {
                kRedOriginalPosition = new Vector3(0, 0, float.Parse(ConfigSystem.GetInstance().GetParamByKey("RedOriginalPositionZ").ToString(), CultureInfo.InvariantCulture));
            }
            if (kBlueOriginalPosition.z == 0)
            {
                kBlueOriginalPosition = new Vector3(0, 0, float.Parse(ConfigSystem.GetInstance().GetParamByKey("BlueOriginalPositionZ").ToString(), CultureInfo.InvariantCulture));
            }
        }

        public static Vector3 kRedOriginalPosition = new Vector3(0, 0, 0);
        public static Vector3 kBlueOriginalPosition = new Vector3(0, 0, 0);

        /// <summary>
        /// World distance between neighbouring formation cells, used by both coordinate
        /// conversions.
        /// </summary>
        public static float kPhalanxSpaceX = 16;
        public static float kPhalanxSpaceZ = 16;
        public static float kFieldMaxX = 0;
        public static float kFieldMinX = 0;
        public static float kFieldMaxZ = 0;
        public static float kFieldMinZ = 0;
        private Vector3 VerifyPosition(Vector3 newPosition)
        {
            InitFieldSize();

            float topVaule = kFieldMaxZ;
            float bottomValue = kFieldMinZ;
            // A retreating unit may go twice as far in z: with a maximum z of 100, a z of 130 is
            // clamped to 100 normally and kept while retreating.
            if (_isDefeatRetreat)
            {
                topVaule = 2 * kFieldMaxZ;
                bottomValue = 2 * kFieldMinZ;
            }
            
            CardController ctrl = GetComponent<CardController>();
            // Until the controller reports the last path node reached, positions pass through
            // unclamped.
            if (!ctrl.IsReachedLastPathNode)
                return newPosition;
            
            float x = Mathf.Clamp(newPosition.x, kFieldMinX, kFieldMaxX);
            float y = newPosition.y;
            float z = Mathf.Clamp(newPosition.z, bottomValue, topVaule);
            // y is floored at 0 and forced to 0 unless the unit is flying, so ground movement
            // cannot lift or sink it.
            if (y < 0)
            {
                y = 0;
            }
            if (!_isBlowFly)
                y = 0;
            return new Vector3(x, y, z);
        }
        #endregion

        bool _isBattleStarted;
        /// <summary>
        /// Enables the blocking check in UpdatePosition. Before this call units walk without
        /// sidestepping.
        /// </summary>
        public void OnBattleStarted()
        {
            _isBattleStarted = true;
        }

        float _turnRightTimer;
        void UpdatePosition()
        {
            CardController ctrl = GetComponent<CardController>();
            // While paused after the controller has started, the unit stays where it is.
            if (BattleFieldUIController.isPause && ctrl.HasStart)
                return;

            // Walking only happens in the Move action. It stops under any status that either locks
            // the unit or has its own updater moving it.
            if (_action != ActionState.Move
                || _moveSpeed <= 0
                || _isImprisoned
                || _isDizzness
                || _isPassiveDizzness
                || _isKnocked
                || _isBlowFly
                || _isInCharge
                || _isInFear
                || _physicalCondition == HealthState.Dead)
                return;

            _dir.x = Forward.x;
            _dir.y = 0;
            _dir.z = Forward.z;
            // The step is speed times the fixed tick: 10 at 0.02 seconds moves 0.2 units, or 0.24
            // while blocked.
            float moveSpeed = MoveSpeed;
            if (_isBlocked)
                moveSpeed *= 1.2f;
            Vector3 newPosition = _position + _dir * Time.fixedDeltaTime * moveSpeed;

            Position = VerifyPosition(newPosition);
            
            // Listeners receive the unclamped step target, not the position after VerifyPosition.
            RaiseOnArmyReached(gameObject, newPosition);

            if (_isBattleStarted)
            {
                BaseAI ai = GetComponent<BaseAI>();
                bool isLeft = false, isRight = false;
                // A newly blocked, non-retreating unit gets a 0.5 second sidestep; the view turns
                // left or right as reported by the army manager.
                if (!_isBlocked && _armyManager.IsAnyOneOnMyWay(gameObject, out isLeft, out isRight) && ai.State != AIMachineState.Retreat)
                {
                    _isBlocked = true;
                    _turnRightTimer = 0.5f;
                    _view.TurnRight(isLeft, isRight);
                    return;
                }
            }

            // While blocked, the timer counts down. When it expires, re-assigning the stored
            // target turns the view back toward it.
            if (_isBlocked)
            {
                _turnRightTimer -= Time.fixedDeltaTime;
                if (_turnRightTimer <= 0.0f)
                {
                    _turnRightTimer = 0;
                    _isBlocked = false;
                    if (_target)
                    {
                        Target = _target;
                    }
                    else
                    {
                        Common.LogError("Error: No target?");
                    }
                }
                return;
            }

            //adjust target
            if (_target && !_isBlocked)
            {
                Vector3 targetDir = _target.transform.position - Position;
                targetDir.Normalize();

                // Vector3 inequality is approximate in Unity, so the target is only re-assigned
                // when the facing has noticeably drifted.
                if (Forward != targetDir)
                {
                    Target = _target;
                }
            }
        }

        bool _isHideAnchor;
        public bool IsHideAnchor
        {
            get
            {
                return _isHideAnchor;
            }
            set
            {
                _isHideAnchor = value;
                // Hiding pins the anchor to the world origin and stops UpdateAchorForCamera from
                // moving it.
                if (value)
                {
                    _anchorForCamera = new Vector3(0, 0, 0) ;
                }
            }
        }

        Vector3 _anchorForCamera;
        public Vector3 anchorForCamera
        {
            get
            {
                if (_isHideAnchor)
                {
                    Debug.LogError(_anchorForCamera);
                }
                return _anchorForCamera;
            }
        }
        void UpdateAchorForCamera()
        {
            if (_isHideAnchor)
                return;

            float dis = Vector3.Distance(transform.position, _anchorForCamera);
            // The anchor chases the unit at a speed equal to the distance, clamped to 1 to 25 per
            // second. At a distance of 10 and a tick of 0.02 it moves 0.2, and within 0.1 it snaps
            // onto the unit.
            float speed = Mathf.Clamp(dis, 1.0f, 25.0f);
            if(dis < 0.1f)
            {
                _anchorForCamera = transform.position;
            }
            else
            {
                _anchorForCamera += (transform.position - _anchorForCamera).normalized * Time.fixedDeltaTime * speed;
            }
        }

        void UpdateInCharge()
        {
            // When the timer expires the charge is released, but the step below still runs for
            // this tick.
            _inChargeTimer -= Time.fixedDeltaTime;
            if (_inChargeTimer <= 0) 
            {
                ReleaseInCharge();
            }
            Vector3 newPosition = _position + _chargeDir * Time.fixedDeltaTime * _chargeSpeed;
            Position = VerifyPosition(newPosition);
        }

        void UpdateCharged()
        {
            // Counts the 0.5 second window set by IsCharged, then clears the flag.
            _chargedTimer -= Time.fixedDeltaTime;
            if (_chargedTimer <= 0)
            {
                _isCharged = false;
            }
        }
        
        const float _kKnockBackDuration = 0.5f;
        bool _isKnocked;
        public bool IsKnocked
        {
            get
            {
                return _isKnocked;
            }
        }
        float _knockTimer;
        Vector3 _knockDir;
        float _historyMovdSpeed;
        Vector3 _historyPosition;
        float _knockBackSpeedAttenuation;
        bool _isAtracked;
        bool _isTouched;
        public Vector3 TouchDir
        {
            // Supplies a knockback direction in advance. KnockBack uses it instead of deriving one
            // from the attacker.
            set
            {
                _knockDir = value;
                _isTouched = true;
            }
        }
        public bool IsAtracked
        {
            set
            {
                _isAtracked = true;
            }
        }
        void UpdateKnocked()
        {
            // The timer caps every knockback at 0.5 seconds. When it runs out, the unit is
            // grounded and clamped whether or not it covered the full distance.
            _knockTimer += Time.fixedDeltaTime;
            if (_knockTimer > _kKnockBackDuration)
            {
                Common.LogError("time over");
                _isKnocked = false;
                _isTouched = false;
                _isAtracked = false;
                _knockTimer = 0.0f;
                _position.y = 0;
                Position = VerifyPosition(_position);
                return;
            }

            // Speed decays linearly each tick. A knockback of 10 with MoveSpeed 10 starts at 80
            // and loses 20 per second, so it covers the 10 units in about 0.13 seconds.
            Vector3 newPositoin = _position + _knockDir * Time.fixedDeltaTime * _knockbackSpeed;
            _knockbackSpeed -= Time.fixedDeltaTime * _knockBackSpeedAttenuation;
            Position = VerifyPosition(newPositoin);

            newPositoin.y = 0;
            // Ends as soon as the straight-line distance from the start position reaches the
            // requested distance.
            if (Vector3.Distance(_historyPosition, Position) >= _knockBackDistance)
            {
                Common.LogError("reach the end");
                _isKnocked = false;
                _isTouched = false;
                _isAtracked = false;
                _knockTimer = 0.0f;
                return;
            }
        }

        Vector3 _flyPosition = new Vector3();
        private float _knockbackSpeed;
        float _flyDuration = 0.5f;
        bool _isBlowFly;
        public bool IsBlowFly
        {
            get
            {
                return _isBlowFly;
            }
        }
        float _flySpeed;
        float _flySpeedAttenuation;
        ActionState _historyAction;
        float _blowFlyTimer;
        void UpdateBlowFly()
        {
            // The flight ends when its duration runs out or when the height returns to 0,
            // whichever comes first.
            _blowFlyTimer += Time.fixedDeltaTime;
            if (_blowFlyTimer > _flyDuration)
            {
                Common.LogError("time over");
                _isBlowFly = false;
                _blowFlyTimer = 0;

                _position.y = 0;
                Position = _position;
                return;
            }

            // Height rises with a speed that falls each tick. Height 4 over 0.5 seconds starts at
            // 16 per second with a deceleration of 128, peaks near 1, and lands around 0.25
            // seconds.
            _position.y += Time.fixedDeltaTime * _flySpeed;
            _flySpeed -= Time.fixedDeltaTime * _flySpeedAttenuation;
            if (_position.y <= 0)
            {
                _position.y = 0;
                _isBlowFly = false;
            }
            Position = _position;
        }

        Vector3 _dir = new Vector3();
        Vector3 _knockPosition = new Vector3();

        float _knockBackDistance = 15.0f;
        public void KnockBack(GameObject attacker, float backDistance)
        {
            // Ignored while already knocked or charging. A dead unit still moves but keeps its
            // Dead action.
            if (_isKnocked)
                return;

            if (_isInCharge)
                return;

            if (Action != ActionState.Dead)
            {
                Action = ActionState.Repel;
            }
            _knockBackDistance = backDistance;

            _isKnocked = true;

            _knockTimer = 0.0f;

            // Without a direction from TouchDir, the unit is pushed straight away from the
            // attacker.
            if (!_isTouched)
            {
                _knockDir = Position - attacker.transform.position;
            }
            _knockDir.Normalize();

            _historyPosition = Position;

            // Starting speed is four times the distance per duration, and the decay rate comes
            // from the unit's own move speed.
            _knockbackSpeed = 4 * _knockBackDistance / _kKnockBackDuration;
            _knockBackSpeedAttenuation = MoveSpeed / _kKnockBackDuration;
        }

        /// <summary>
        /// Pulls the unit toward a centre point, using its current distance to that point as the
        /// travel distance.
        /// </summary>
        public void Atracked(Vector3 center, float backDistance)
        {
            if (_isKnocked)
                return;

            if (_isInCharge)
                return;

            if (Action != ActionState.Dead)
            {
                Action = ActionState.Repel;
            }
            _knockBackDistance = Vector3.Distance(center, Position);

            _isKnocked = true;

            _knockTimer = 0.0f;

            _knockDir = center - Position;
            _knockDir.Normalize();

            _historyPosition = Position;

            // Half the relative starting speed of KnockBack: 8 units away gives 2 * 8 / 0.5 = 32.
            _knockbackSpeed = 2 * _knockBackDistance / _kKnockBackDuration;
            _knockBackSpeedAttenuation = MoveSpeed / _kKnockBackDuration;
        }

        public void BlowFly(GameObject chaster, float height, float duration = 0.5f)
        {
            // Ignored while already flying. The actual motion happens in UpdateBlowFly.
            if (_isBlowFly)
                return;

            _isBlowFly = true;
            _flyDuration = duration;
            _blowFlyTimer = 0.0f;
            // The starting speed and its decay both come from the height and duration. The
            // previous action is saved before switching to Repel.
            _flySpeed = 2 * height / duration;
            _flySpeedAttenuation = 4 * _flySpeed / duration;

            if (Action != ActionState.Dead)
            {
                _historyAction = Action;
                Action = ActionState.Repel;
            }
        }

        private void ProcessOnDead()
        {
            // Only sets the action and returns any dizziness effect to the pool. The Dead
            // condition is set elsewhere.
            Action = ActionState.Dead;
            if (_passiveDizznessEffect)
            {
                ObjectPoolManager.DestroyPooled(_passiveDizznessEffect);
                _passiveDizznessEffect = null;
            }
        }

        bool _isRevived;
        public bool IsRevived
        {
			get
			{
				return _isRevived;
			}
			set
			{
				_isRevived = value;
			}
		}
        public void ProcessRevive(int reviveHp)
        {
            _isRevived = true;
            // Health goes through the setter, so the view updates and the condition is
            // reclassified. A revive value of 0 or less would run the death path again.
            HealthPoint = reviveHp;
            Action = ActionState.Idle;
            _view.Revive();
            _isInvisible = true;
        }

        protected virtual  void RaiseOnArmyReached(GameObject army, Vector3 position)
        {
            if (ArmyReached != null)
            {
                // The null check covers the case with no subscribers.
                ArmyReached(army, position);
            }
        }

        void UpdateInFear()
        {
            // Skipped whenever the battle UI is paused, without the started check that
            // UpdatePosition uses.
            if (BattleFieldUIController.isPause)
                return;

            _fearTimer += Time.fixedDeltaTime;
            // Every 0.5 seconds a random ground direction is picked, and the rotation toward it
            // restarts from the current facing.
            if (_fearTimer >= _fearChangeTime)
            {
                _fearTimer = 0;
                _fearDir.x = UnityEngine.Random.Range(-1.0f, 1.0f);
                _fearDir.y = 0;
                _fearDir.z = UnityEngine.Random.Range(-1.0f, 1.0f);
                _fearDir.Normalize();

                _qCur = Quaternion.LookRotation(_thisTransform.forward);
                _qTarget = Quaternion.LookRotation(_fearDir);

                float angle = Quaternion.Angle(_qCur, _qTarget);
                // The Slerp fraction grows by 10 divided by the angle per tick: a 90 degree turn
                // completes after 9 ticks.
                _rotationIncrement = _kFearRotationSpeed / angle;
                _rotationCounter = 0.0f;
            }

            Quaternion q = Quaternion.Slerp(_qCur, _qTarget, _rotationCounter);
            _view.Rotate(q);

            _rotationCounter += _rotationIncrement;
            // The unit walks along the view's facing at the clamped move speed, then the result is
            // clamped to the field.
            _position = _position + Forward * Time.fixedDeltaTime * MoveSpeed;
            Position = VerifyPosition(_position);
        }

        const float _kFearRotationSpeed = 10;
        const float _fearChangeTime = 0.5f;
        float _fearTimer;
        Vector3 _fearDir = Vector3.zero;
        Quaternion _qCur;
        Quaternion _qTarget;
        float _rotationCounter;
        float _rotationIncrement;
        
        void FixedUpdate()
        {
            // Once the battle is complete and this unit has reached the end of its path, all
            // updates stop.
            if (BattleFieldController.IsBattleCompleted && _ctrl.IsReachedLastPathNode)
                return; //analog to pause the application.

            if (_physicalCondition == HealthState.Dead)
                return;

            // The camera anchor eases after the unit each tick even while effects below are
            // running.
            UpdateAchorForCamera();

            // Every active effect updater runs in turn, so knockback and blow-fly can both move
            // the unit in the same tick. UpdatePosition runs last and skips itself under those
            // states.
            if (_isInCharge)
            {
                UpdateInCharge();
            }

            if (_isCharged)
            {
                UpdateCharged();
            }

            if (_isPassiveDizzness)
            {
                _passiveDizznessTimer -= Time.fixedDeltaTime;
                if (_passiveDizznessTimer <= 0)
                    ReleasPassiveDizzness();
            }

            if(_isKnocked)
            {
                UpdateKnocked();
            }

            if (_isBlowFly)
            {
                UpdateBlowFly();
            }

            if (_isInFear)
            {
                UpdateInFear();
            }

            UpdatePosition();
        }

        bool _isHide;
        public bool IsHide
        {
			get
			{
				return _isHide;
			}
			set
			{
				_isHide = value;
				if (value)
				{
					// Hiding switches every child renderer off, and showing switches them all back
					// on. The view is then told the matching visibility.
					Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
					foreach (Renderer render in renders)
					{
						if(render != null)
							render.enabled = false;
					}
				}
				else
				{
					Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
					foreach (Renderer render in renders)
					{
						if (render != null)
							render.enabled = true;
					}
				}
				
				_view.Show(!IsHide);
			}
		}
        public List<PassiveSkillModel> ListPassiveSkills
        {
            // Shares the list reference rather than copying it.
            get
            {
                return _listPassiveSkills;
            }
            set
            {
                _listPassiveSkills = value;
            }
        }
    }
}
