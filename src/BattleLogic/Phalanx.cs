/*
 * Drives the on-screen form of one battle card: a general model, a grid of pawn models, a floating
 * 2D status panel, and one target anchor per pawn. Model must be assigned before InitPhalanx runs.
 * InitPhalanx builds the panel, calls CreateGeneral, creates the pawns through
 * CreatePawnAtCoordinary, and then pushes Agile and MoveSpeed to them. After that, setters such as
 * HP, State, Target, ColorType and IsInvisible pass values on to each pawn's Pawn or
 * PawnAnimationController and to the general. The pawn collections _pawnUnits, _pawnTargets and
 * _pawnAtCoordinarys are updated together as pawns are added and removed. State places the anchors
 * from static formation tables shared by all instances. FixedUpdate slerps the general and the
 * anchor parent toward the rotation prepared by Rotate, TurnRight or PrepareRotateToTarget.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BattleLogic
{
    //用于控制阵形的显示
    public class Phalanx : MonoBehaviour
    {
        public UISprite GeneralShadow;
        public UISprite BloodStains;
        /// <summary>
        /// Multiplier applied to every MoveSpeed value before it reaches an animation controller;
        /// at 1 it passes the value through unchanged.
        /// </summary>
        private const float _ratioMove = 1f;
        /// <summary>
        /// Multiplier applied to every Agile value before it reaches an animation controller; at 1
        /// it passes the value through unchanged.
        /// </summary>
        private const float _ratioAgile = 1;
        /// <summary>
        /// Height of the status panel above the phalanx. It starts at 9.5, but CreateGeneral
        /// overwrites it with _ratioBoss + 6.5, so a BigBoss ends at 6 + 6.5 = 12.5.
        /// </summary>
        private float kPanelOffsetY = 9.5f;
        private const float _kPanelOriginalPosY = 6.5f;
        private const float kXRange = 5;
        private const float kZRange = 5;
        /// <summary>
        /// Arrow speed in FireArrow: the flight time is distance / 50, and the horizontal aim
        /// vector is scaled to this length.
        /// </summary>
        private const float ArrowVelocity = 50;
        /// <summary>
        /// Live pawn models. The HP setter removes dying pawns from this list and appends refilled
        /// ones, so its order and count change during battle.
        /// </summary>
        private List<UnityEngine.GameObject> _pawnUnits = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Grid coordinate to pawn. A null value marks a slot whose pawn died, and the refill
        /// branch of the HP setter looks for exactly those slots.
        /// </summary>
        private Dictionary<Vector2, GameObject> _pawnAtCoordinarys = new Dictionary<Vector2, GameObject>();
        /// <summary>
        /// One anchor object per created pawn, all under _pawnTargetsParent. State and
        /// OnFirstImpact place them by their index in this list.
        /// </summary>
        private List<UnityEngine.GameObject> _pawnTargets = new List<UnityEngine.GameObject>();
        /// <summary>
        /// Scratch colour reused by IsInvisible to rebuild each material colour with a new alpha.
        /// </summary>
        private UnityEngine.Color _childColor = default(UnityEngine.Color);
        private BattleCardModel _model;
        /// <summary>
        /// Halo effect created only for GeneralOnly and BigBoss cards; the HP setter switches it
        /// off at zero health and back on otherwise.
        /// </summary>
        private UnityEngine.GameObject _bossEffect;
        private UnityEngine.GameObject _target;
        /// <summary>
        /// Flattened, normalised direction toward the current target, computed in
        /// PrepareRotateToTarget.
        /// </summary>
        private Vector3 _targetDir;
        /// <summary>
        /// Start and end of the smooth turn that FixedUpdate slerps between, using _rotationCounter
        /// as the 0–1 blend factor.
        /// </summary>
        private Quaternion _qCur;
        private Quaternion _qTarget;
        /// <summary>
        /// True while FixedUpdate is animating a turn; while it is set, a new turn request changes
        /// only the end rotation and keeps the current progress.
        /// </summary>
        private bool _isRotating;
        private float _rotationCounter;
        /// <summary>
        /// The general's model, parented to this transform. It stays null for PawnsOnly cards, so
        /// every use is null-checked.
        /// </summary>
        private UnityEngine.GameObject _general;
        /// <summary>
        /// Instantiated PhalanxPanel2D prefab. It is not parented to the phalanx; the Position
        /// setter moves it by hand.
        /// </summary>
        private UnityEngine.GameObject _panel;
        private PhalanxPanel2D _phalanxPanel;
        private bool _isBattleStarted;
        private UnityEngine.GameObject _pawnOriginal;
        /// <summary>
        /// Parent of all pawn anchors. InitPhalanx creates it as a sibling of this transform, and
        /// FixedUpdate and ForwardToTarget rotate it so the whole anchor layout turns.
        /// </summary>
        private UnityEngine.GameObject _pawnTargetsParent;
        private ActionState _state;
        /// <summary>
        /// Countdown of pawns still tracing an enemy, set in PreparePawnsForAtk and decremented by
        /// OnPawnsFinishTrace.
        /// </summary>
        private int _countPreparePawns;
        private float _moveSpeed;
        private UnityEngine.GameObject _moveTarget;
        private UnityEngine.GameObject _attackTarget;
        /// <summary>
        /// Blend step added each FixedUpdate, equal to 10 / angle, so a turn takes about angle/10
        /// fixed steps; a 90° turn gives 0.111 per step, about nine steps.
        /// </summary>
        private float _rotationIncrement;
        /// <summary>
        /// World position of the camera, stored by the MainCamera setter.
        /// </summary>
        private UnityEngine.Vector3 _cameraPosition;
        private float _startTime;
        /// <summary>
        /// "PawnAnchors" marked object, looked up lazily on the first OnFire.
        /// </summary>
        private UnityEngine.GameObject _arrowAnchor;
        public BattleCardModel Model { get { return _model; } set { _model = value; } }
        /// <summary>
        /// Moving the phalanx also carries the status panel to a point kPanelOffsetY above it and
        /// 0.5 back in z.
        /// </summary>
        public Vector3 Position
        {
            get { return transform.position; }
            set
            {
                Vector3 delta = value - transform.position;
                transform.position = value;

                // The transform has already moved by this point; a missing panel is only logged.
                if (_panel != null)
                {
                    _panel.transform.position = transform.position + new Vector3(0, kPanelOffsetY, -0.5f);
                }
                else
                {
                    Debug.LogError("_panel == null????");
                    return;
                }
            }
        }

        public bool IsRotating { get { return _isRotating; } }
        public PhalanxPanel2D phalanxPanel { get { return _phalanxPanel; } }
        public List<UnityEngine.GameObject> PawnUnits { get { return _pawnUnits; } }

        /// <summary>
        /// Reactivates the status panel and revives every pawn and the general, if there is one.
        /// Pawns that HP has already removed from _pawnUnits are not brought back here.
        /// </summary>
        public void Revive()
        {
            _phalanxPanel.gameObject.SetActive(true);
            for (int i = 0; i < _pawnUnits.Count; ++i)
            {
                GameObject pawnModel = _pawnUnits[i];
                PawnAnimationController pawnController = pawnModel.GetComponent<PawnAnimationController>();
                pawnController.Revive();
            }

            if (_general != null)
            {
                PawnAnimationController actionCtrl = _general.GetComponent<PawnAnimationController>();
                actionCtrl.Revive();
            }
        }
        /// <summary>
        /// Pawns that are not Dead play the Repel state. The general is not affected.
        /// </summary>
        public void OnAttacked()
        {
            for (int i = 0; i < _pawnUnits.Count; ++i)
            {
                PawnAnimationController pawnController = _pawnUnits[i].GetComponent<PawnAnimationController>();
                if (pawnController.State != ActionState.Dead)
                    pawnController.State = ActionState.Repel;
            }
        }
        /// <summary>
        /// Sets the battle-started flag and forwards the start notice to each pawn controller and
        /// to the general.
        /// </summary>
        public void OnBattleStarted()
        {
            _isBattleStarted = true;
            for (int i = 0; i < _pawnUnits.Count; ++i)
            {
                GameObject pawnModel = _pawnUnits[i];
                PawnAnimationController pawnController = pawnModel.GetComponent<PawnAnimationController>();
                pawnController.OnBattleStarted();
            }

            if (_general != null)
            {
                PawnAnimationController actionCtrl = _general.GetComponent<PawnAnimationController>();
                actionCtrl.OnBattleStarted();
            }
        }
        /// <summary>
        /// Write-only. It updates the health bar, the shadow and blood-stain sprites and the boss
        /// halo, and for armies it removes or adds pawns so that the pawn count tracks the health
        /// fraction.
        /// </summary>
        public int HP
        {
            set
            {
                //设置血条
                float ratio = (float)value / _model.MaxHealthPoint;
                // Only the upper bound is clamped: health above the maximum shows as a full bar,
                // and zero or negative health gives a ratio of zero or less.
                if (ratio > 1f) ratio = 1f;
                // At zero health the general's shadow is swapped for the blood-stain sprite.
                if (value <= 0)
                {
                    GeneralShadow.enabled = false;
                    BloodStains.enabled = true;
                }
                else
                {
                    // PawnsOnly cards have no general, so their shadow stays off, as it does in
                    // CreateShadow.
                    if (_model.Appearence != DataResource.CardAppearence.PawnsOnly)
                        GeneralShadow.enabled = true;
                    BloodStains.enabled = false;
                }
                _phalanxPanel.HP_Percentage = ratio;
                //如果血为0 并且是boss卡 则零时关闭boss特效
                if (_model.Appearence == DataResource.CardAppearence.GeneralOnly
                    || _model.Appearence == DataResource.CardAppearence.BigBoss)
                {
                    if (value <= 0)
                    {
                        // _bossEffect exists for these two kinds because CreateGeneral creates it
                        // under the same condition.
                        _bossEffect.SetActive(false);
                    }
                    else
                    {
                        if (false == _bossEffect.activeSelf)
                        {
                            _bossEffect.SetActive(true);
                        }
                    }
                    return;
                }

                //防止有模型超出而消失不掉的问题，要先计算现有人数与其应该的人数
                int totalPawnCount = _model.RowCount * _model.ColumnCount - 1;
                float realPawnRatio = (float)(_pawnUnits.Count) / (float)(totalPawnCount);
                // Surplus pawns relative to health. With 8 slots, 8 living pawns and ratio 0.5: (1
                // − 0.5) × 8 = 4 pawns are killed. With ratio 0.9: (1 − 0.9) × 8 = 0.8, which the
                // cast below truncates to 0, so none die.
                float pawnsNumDiff = (realPawnRatio - ratio) * totalPawnCount;
                if (pawnsNumDiff > 0)
                {
                    for (int i = 0; i < (int)pawnsNumDiff; ++i)
                    {
                        // Each removal picks a random survivor, so the grid thins unevenly rather
                        // than from one edge.
                        int index = UnityEngine.Random.Range(0, _pawnUnits.Count);	//随机一个 作为死亡的

                        PawnAnimationController pawnsAnimCtrl = _pawnUnits[index].GetComponent<PawnAnimationController>();
                        pawnsAnimCtrl.State = ActionState.Dead;
                        Pawn pawns = _pawnUnits[index].GetComponent<Pawn>();

                        // Order of teardown: death animation, the popcorn fling, then the pawn's
                        // anchor is dropped from _pawnTargets and destroyed so the anchor list
                        // stays one-to-one with the pawns.
                        pawns.FlyLikePopcornAndGotoHell();
                        _pawnTargets.Remove(pawns.targetObj);
                        UnityEngine.GameObject.Destroy(pawns.targetObj);
                        // Detaches the dying model from its parent so it can continue its fling on
                        // its own.
                        _pawnUnits[index].transform.parent = null;
                        Vector2 coo = pawns.Coordinary;
                        // Empties the slot but keeps the key, so the refill branch can find it
                        // again.
                        _pawnAtCoordinarys[coo] = null;
                        _pawnUnits.Remove(_pawnUnits[index]);
                    }
                }
                else if (pawnsNumDiff < 0)
                {
                    //pawnsNumDiff 此处是负数 Pawn会被补充
                    int result = Mathf.Abs((int)pawnsNumDiff);
                    // A PawnsOnly card gains at least one pawn on any deficit, even when
                    // truncation gives zero, such as a −0.5 difference.
                    if (_model.Appearence == DataResource.CardAppearence.PawnsOnly)
                    {
                        if (result < 1)
                            result = 1;
                    }

                    for (int i = 0; i < result; ++i)
                    {
                        // (0, 0) is used when the loop finds no empty slot.
                        Vector2 empty = new Vector2(0, 0);
                        // Takes the first null slot in the dictionary's enumeration order.
                        foreach (UnityEngine.Vector2 v2 in _pawnAtCoordinarys.Keys)
                        {
                            if (_pawnAtCoordinarys[v2] == null)
                            {
                                empty = v2;
                                break;
                            }
                        }
                        // The callback in CreatePawnAtCoordinary writes the new pawn into this
                        // slot and appends it to _pawnUnits and _pawnTargets.
                        CreatePawnAtCoordinary(empty);
                    }
                }
            }//setter
        } //HP

        /// <summary>
        /// True if any pawn's controller reports IsPlaying; the general is checked only when no
        /// pawn is playing.
        /// </summary>
        public bool AnimtionIsPlaying
        {
            get
            {
                bool isPlaying = false;
                foreach (UnityEngine.GameObject obj in _pawnUnits)
                {
                    PawnAnimationController controller = obj.GetComponentInChildren<PawnAnimationController>();
                    if (controller.IsPlaying)
                    {
                        isPlaying = true;
                        break;
                    }
                }
                if (!isPlaying && _general != null)
                {
                    PawnAnimationController controller = _general.GetComponentInChildren<PawnAnimationController>();
                    isPlaying = controller.IsPlaying;
                }
                return isPlaying;
            }
        }

        /// <summary>
        /// Formation offset tables, static and shared by every Phalanx. The State setter fills them
        /// on first use. Each layout loop reads them by anchor index, so they assume no more
        /// anchors than entries.
        /// </summary>
        static List<Vector3> _kSquareMatrix = new List<Vector3>();
        static List<Vector3> _kLineMatrix = new List<Vector3>();
        static List<Vector3> _kTrigleMatrix = new List<Vector3>();
        static List<Vector3> _kCurveMatrix = new List<Vector3>();
        static List<Vector3> _kLongSquareMtrix = new List<Vector3>();
        static List<Vector3> _kImpactMatrix = new List<Vector3>();

        /// <summary>
        /// Places a pawn at a grid coordinate. The spacing is the card's scale divided by the count
        /// plus 0.3; with scale.x 6 and RowCount 3 it is 2.3, so coordinate x = −1 lands at local x
        /// = −2.3. RowCount sets the spacing along x and ColumnCount along z.
        /// </summary>
        private void CreatePawnAtCoordinary(Vector2 coordinary)
        {
            float widthInterval = _model.transform.localScale.x / _model.RowCount + 0.3f;
            float columnInterval = _model.transform.localScale.z / _model.ColumnCount + 0.3f;
            float row = coordinary.x;
            float column = coordinary.y;

            Vector3 localpos = new Vector3(row * widthInterval, 0f, column * columnInterval);
            // The pawn model comes from the camp data of the card's ChildArmyKind.
            CampItemModel campModel = Common.GetCampDataWithoutLv(_model.ChildArmyKind);

            bool createParent = false;
            Common.CreateArmy(transform, localpos, createParent, PawnColorType.Origin, _model.Faction, campModel,
                (obj) =>
                {
                    // Runs on the created pawn: builds its anchor, sets up Pawn and its
                    // controller, and records the pawn in all three collections.
                    Transform modelsTrans = obj.transform;
                    modelsTrans.localRotation = UnityEngine.Quaternion.identity;
                    // The anchor starts at the pawn's local position, under _pawnTargetsParent
                    // rather than under the pawn.
                    GameObject pawnTarget = new GameObject("Pawn Target");
                    Transform targetTrans = pawnTarget.transform;
                    targetTrans.parent = _pawnTargetsParent.transform;
                    targetTrans.localPosition = new Vector3(modelsTrans.localPosition.x, modelsTrans.localPosition.y, modelsTrans.localPosition.z);
                    targetTrans.localRotation = UnityEngine.Quaternion.identity;
                    _pawnTargets.Add(pawnTarget);

                    // A Pawn component is added only when the model lacks one.
                    Pawn pawn = obj.GetComponent<Pawn>();
                    if (pawn == null)
                    {
                        pawn = obj.AddComponent<Pawn>();
                    }
                    pawn.init(this, pawnTarget);
                    pawn.isGeneral = false;
                    pawn.Coordinary = coordinary;
                    // The initial top speed is 1.2 × the model speed. The MoveSpeed setter later
                    // overwrites it with the plain value.
                    pawn.SpeedMax = _model.MoveSpeed * 1.2f;

                    // A refill reuses an emptied key; a first creation adds a new one.
                    if (_pawnAtCoordinarys.ContainsKey(coordinary))
                    {
                        _pawnAtCoordinarys[coordinary] = obj;
                    }
                    else
                    {
                        _pawnAtCoordinarys.Add(new Vector2(row, column), obj);
                    }
                    PawnAnimationController actionCtrl = obj.GetComponent<PawnAnimationController>();
                    actionCtrl.InitScaleForBattle();
                    actionCtrl.State = _model.Action;
                    actionCtrl.Revive();
                    // Each pawn reports the end of its trace back here, and PreparePawnsForAtk's
                    // countdown depends on that report.
                    pawn.onFinishTraceTarget += OnPawnsFinishTrace;
                    _pawnUnits.Add(obj);

                    // Without out-of-order attacks, the pawn is reparented under the "PawnAnchors"
                    // marked object, so it is no longer a child of this phalanx and does not move
                    // with its transform.
                    if (BattleOption.NeedOutOfOrderWhenAtk == false)
                    {
                        modelsTrans.parent = ObjectManage.GetMarkObject("PawnAnchors").transform;
                    }

                },

               true,
               true
                )
                ;

        }
        /// <summary>
        /// Tears down everything this phalanx created, with DestroyImmediate: the halo, the panel,
        /// each anchor and their parent, each listed pawn, the general and finally its own
        /// GameObject. Pawns are destroyed explicitly because they may have been reparented
        /// elsewhere.
        /// </summary>
        public void DestroyThis()
        {
            if (_bossEffect != null)
            {
                DestroyImmediate(_bossEffect);
            }
            if (_panel != null)
            {
                DestroyImmediate(_panel);
            }
            for (int j = 0; j < _pawnTargets.Count; ++j)
            {
                DestroyImmediate(_pawnTargets[j]);
            }
            if (_pawnTargetsParent != null)
            {
                DestroyImmediate(_pawnTargetsParent);
            }
            for (int j = 0; j < _pawnUnits.Count; ++j)
            {
                DestroyImmediate(_pawnUnits[j]);
            }

            // Cleared so any setter called after teardown iterates over nothing.
            _pawnUnits.Clear();
            _pawnTargets.Clear();
            DestroyImmediate(_general);
            DestroyImmediate(gameObject);
        }
        /// <summary>
        /// Turns on the general's shadow sprite for every kind except PawnsOnly.
        /// </summary>
        private void CreateShadow(GameObject parent)
        {
            if (_model.Appearence != DataResource.CardAppearence.PawnsOnly)
            {
                GeneralShadow.enabled = true;
            }
        }
        /// <summary>
        /// Builds the whole phalanx from _model, so Model must be set first. It resets the local
        /// transform, creates the anchor parent and the status panel, fills the panel from the
        /// model, creates the general and the pawns, and pushes speed values.
        /// </summary>
        public void InitPhalanx()
        {
            transform.localPosition = UnityEngine.Vector3.zero;
            transform.localRotation = UnityEngine.Quaternion.identity;

            // The anchor parent is a sibling under the same parent at zero local offset, so the
            // anchors start in the phalanx's frame.
            _pawnTargetsParent = new UnityEngine.GameObject("Targets Objects");
            Transform anchorsTrans = _pawnTargetsParent.transform;
            anchorsTrans.parent = transform.parent;
            anchorsTrans.localPosition = UnityEngine.Vector3.zero;
            anchorsTrans.localRotation = UnityEngine.Quaternion.identity;

            _pawnTargets.Clear();

            // This uses kPanelOffsetY before CreateGeneral updates it, so the panel sits at 9.5
            // until the Position setter next places it.
            UnityEngine.Vector3 pos = transform.position + new UnityEngine.Vector3(0, kPanelOffsetY, 0f);
            UnityEngine.GameObject panelPrefab = (UnityEngine.GameObject)UnityEngine.Resources.Load("BattlePrefabs/Phalanx/PhalanxPanel2D", typeof(UnityEngine.GameObject));
            _panel = UnityEngine.GameObject.Instantiate(panelPrefab) as UnityEngine.GameObject;
            _panel.transform.position = pos;
            _phalanxPanel = _panel.GetComponent<PhalanxPanel2D>();

            //获得数据
            _phalanxPanel.Faction = _model.Faction;
            _phalanxPanel.RebirthTimes = _model.RebirthTime;
            _phalanxPanel.cardKindBig = _model.cardKindBig;
            _phalanxPanel.Rarity = _model.Rarity;
            _phalanxPanel.Name = _model.Name;
            // The initial bar is set directly from the model, without the pawn-count adjustment
            // that the HP setter makes.
            _phalanxPanel.HP_Percentage = (float)_model.HealthPoint / _model.MaxHealthPoint;
            _phalanxPanel.Level = _model.Level;

            // JueXingTime 1 or 2 picks one of two glow prefabs; any other value adds no glow.
            if (_model.JueXingTime == 1)
            {
                _phalanxPanel.CreateJueXingEffect("Art/EffectUI/upLevel/Prefab/3S_label_glow01");
            }
            else if (_model.JueXingTime == 2)
            {
                _phalanxPanel.CreateJueXingEffect("Art/EffectUI/upLevel/Prefab/4S_label_glow01");
            }

            // The general is created before the pawns and sets the final kPanelOffsetY.
            CreateGeneral();

            int rowBegin, rowEnd;
            int columnBegin, columnEnd;
            // Integer division gives an inclusive range centred on zero: RowCount 3 gives −1 to 1,
            // and RowCount 4 gives −2 to 2, which is five rows.
            rowBegin = -_model.RowCount / 2;
            rowEnd = _model.RowCount / 2;

            columnBegin = -_model.ColumnCount / 2;
            columnEnd = _model.ColumnCount / 2;

            // Boss kinds get no pawns at all.
            if (_model.Appearence != DataResource.CardAppearence.GeneralOnly
                && _model.Appearence != DataResource.CardAppearence.BigBoss)
            {
                for (int i = rowBegin; i <= rowEnd; ++i)
                {
                    for (int j = columnBegin; j <= columnEnd; ++j)
                    {
                        // Normal cards leave the centre cell to the general; PawnsOnly cards fill
                        // it with a pawn.
                        if (i == 0 && j == 0 && _model.Appearence == DataResource.CardAppearence.Normal)
                        {
                            continue;
                        }
                        CreatePawnAtCoordinary(new UnityEngine.Vector2(i, j));
                    }
                }
            }

            // Set after the pawns exist so the setters reach every pawn and the general.
            Agile = _model.Agile;
            MoveSpeed = _model.MoveSpeed;
        }



        /// <summary>
        /// Builds the general: the body model, an optional weapon attached to a hand bone, and an
        /// optional horse, each with a texture loaded by card ID. It then sets the body scale, the
        /// halo for boss kinds, and the panel height.
        /// </summary>
        private void CreateGeneral()
        {
            if (_model.Appearence == DataResource.CardAppearence.PawnsOnly)	//只有士兵时没有将领
            {
                return;
            }
            int cardLv = _model.Level;
            int cardID = _model.CardID;
            // Each resource path is a fixed folder plus a per-card component path from
            // Common.GetBattleCardComPath.
            string modeleralRolePath = "BuildOut/ModelPrefabs/BattleCharacters/model_role/" + Common.GetBattleCardComPath(cardID, ComsBattleCard.ModelRole);

            string materalContainerRolePath = "BattleCharacters/mat_role/" + Common.GetBattleCardComPath(cardID, ComsBattleCard.MatRole);

            string strMWeapon = Common.GetBattleCardComPath(cardID, ComsBattleCard.ModelWeapon);
            string modeleralWeaponPath = "BuildOut/ModelPrefabs/BattleCharacters/model_weapon/" + strMWeapon;
            string materalContainerWeaponPath = "BattleCharacters/mat_weapon/" + Common.GetBattleCardComPath(cardID, ComsBattleCard.MatWeapon);

            string strWeaponHand = Common.GetBattleCardComPath(cardID, ComsBattleCard.WeaponHand);

            string strModelHorse = Common.GetBattleCardComPath(cardID, ComsBattleCard.ModelHorse);
            string modelHorsePath = "BuildOut/ModelPrefabs/BattleCharacters/model_horse/" + strModelHorse;
            string materalContainerHorsePath = "BattleCharacters/mat_horse/" + Common.GetBattleCardComPath(cardID, ComsBattleCard.MatHorse);

            float _ratioRole = 1f;
            float _ratioHorse = 1f;
            float _ratioWeapon = 0.01f;
            // Body scale multiplier for bosses: 4 for GeneralOnly and 6 for BigBoss. For other
            // kinds it is replaced by the value that InitScaleForBattle returns, and in every case
            // it also raises the panel height.
            float _ratioBoss = 4f;	//boss 大

            if (_model.Appearence == DataResource.CardAppearence.BigBoss)
            {
                _ratioBoss = 6;
            }
            if (_model.Appearence == DataResource.CardAppearence.GeneralOnly
                || _model.Appearence == DataResource.CardAppearence.BigBoss)
            {
                _ratioRole *= _ratioBoss;

                // The halo is loaded from the resource buffer and placed at the phalanx origin.
                UnityEngine.GameObject prefab = ResourceLoader.LoadFromBuffer("BuildOut/Art/Effect101/boss_halo", typeof(UnityEngine.GameObject), true) as UnityEngine.GameObject;
                _bossEffect = GameObject.Instantiate(prefab) as UnityEngine.GameObject;
                Transform bossEffectTrans = _bossEffect.transform;
                bossEffectTrans.parent = transform;
                bossEffectTrans.localPosition = UnityEngine.Vector3.zero;
            }

            string modelIdle = Common.GetBattleCardComPath(cardID, ComsBattleCard.AnimIdle);
            string modelRun = Common.GetBattleCardComPath(cardID, ComsBattleCard.AnimRun);
            string modelAtk = Common.GetBattleCardComPath(cardID, ComsBattleCard.AnimAtk);
            string modelDead = Common.GetBattleCardComPath(cardID, ComsBattleCard.AnimDead);
            string modelRepel = Common.GetBattleCardComPath(cardID, ComsBattleCard.AnimRepel);
            string modelVictroy = Common.GetBattleCardComPath(cardID, ComsBattleCard.AnimVictory);
            string modelIssue = Common.GetBattleCardComPath(cardID, ComsBattleCard.AnimIssue);
            string horseIssue = Common.GetBattleCardComPath(cardID, ComsBattleCard.HorseIssue);

            _general = ResourceLoader.InstantiateFromBuffer(modeleralRolePath, false, false) as UnityEngine.GameObject;

            Transform generalTrans = _general.transform;
            generalTrans.parent = transform;
            generalTrans.localPosition = UnityEngine.Vector3.zero;
            generalTrans.localRotation = UnityEngine.Quaternion.identity;
            // A GeneralOnly body is scaled 4× and a BigBoss body 6×; other bodies stay at 1×.
            generalTrans.localScale = UnityEngine.Vector3.one * _ratioRole;

            TextureLoader.BeginLoadToRender(_general, materalContainerRolePath + ".png", null, string.Empty);

            // A weapon is attached only when its path is neither blank nor "0".
            if (strMWeapon.Trim() != string.Empty && strMWeapon.Trim() != "0")
            {
                UnityEngine.Object weaponInstance = ResourceLoader.InstantiateFromBuffer(modeleralWeaponPath, false, false);
                if (weaponInstance != null)
                {
                    UnityEngine.GameObject weapon = weaponInstance as UnityEngine.GameObject;
                    // The bone name is the hand name plus "_Hand", searched recursively below the
                    // general.
                    string aHand = strWeaponHand + "_Hand";

                    //match the hand point
                    UnityEngine.Transform handPoint = null;
                    ObjectManage.FindChildByDigui(generalTrans, aHand, ref handPoint);
                    if (handPoint != null)
                    {
                        UnityEngine.Transform weaponTrans = weapon.transform;
                        weaponTrans.parent = handPoint;						//把武器父节点定在手上
                        weaponTrans.localPosition = UnityEngine.Vector3.zero;
                        weaponTrans.localRotation = UnityEngine.Quaternion.identity;
                        // The weapon is scaled to 0.01 of its own size relative to the hand bone.
                        weaponTrans.localScale = UnityEngine.Vector3.one * _ratioWeapon;
                        TextureLoader.BeginLoadToRender(weapon, materalContainerWeaponPath + ".png", null, string.Empty);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("没有这个手:" + aHand);
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("没有此武器模型的预置：" + modeleralWeaponPath);
                }

            }
            // horse stays null when the card has no mount, and Init receives that null.
            UnityEngine.GameObject horse = null;
            if (strModelHorse.Trim() != string.Empty && strModelHorse.Trim() != "0")
            {
                UnityEngine.Object horseInstance = ResourceLoader.InstantiateFromBuffer(modelHorsePath, false, false);
                if (horseInstance != null)
                {
                    horse = horseInstance as UnityEngine.GameObject;
                    UnityEngine.Transform horseTrans = horse.transform;
                    // The horse is a child of the general, so it follows the general's turns and
                    // scale.
                    horseTrans.parent = generalTrans;
                    horseTrans.localPosition = UnityEngine.Vector3.zero;
                    horseTrans.localScale = UnityEngine.Vector3.one * _ratioHorse;
                    horseTrans.localRotation = UnityEngine.Quaternion.identity;
                    TextureLoader.BeginLoadToRender(horse, materalContainerHorsePath + ".png", null, string.Empty);
                }
                else
                    UnityEngine.Debug.LogError("没有此坐骑模型的预置:" + modelHorsePath);
            }

            // A controller is added when the prefab has none, then initialised with the horse and
            // the animation names.
            PawnAnimationController general = _general.GetComponent<PawnAnimationController>();
            if (general == null)
            {
                general = _general.AddComponent<PawnAnimationController>();
            }

            general.Init(true, horse, modelIdle, modelRun, modelAtk, modelDead, modelRepel, modelVictroy, modelIssue, horseIssue, true);

            // Non-boss scale comes from the controller, and its return value sets the panel
            // height.
            if (_model.Appearence != DataResource.CardAppearence.GeneralOnly
                && _model.Appearence != DataResource.CardAppearence.BigBoss)
            {
                _ratioBoss = general.InitScaleForBattle();
            }

            CreateShadow(_general);

            // Panel height = the general's scale factor + 6.5.
            kPanelOffsetY = _ratioBoss + _kPanelOriginalPosY;
        }

        /// <summary>
        /// Shows or hides the pawns only; the general and the panel are not affected.
        /// </summary>
        public void EnableShow(bool isShow)
        {
            foreach (UnityEngine.GameObject obj in _pawnUnits)
            {
                obj.SetActive(isShow);
            }
        }

        /// <summary>
        /// The setter sets the state on each Pawn and on the general's controller, stores it, and
        /// for armies places the anchors in the formation for that state.
        /// </summary>
        public ActionState State
        {
            get { return _state; }
            set
            {
                for (int i = 0; i < _pawnUnits.Count; ++i)
                {
                    GameObject pawnModel = _pawnUnits[i];
                    Pawn pawnController = pawnModel.GetComponent<Pawn>();
                    pawnController.State = value;
                }

                if (_general != null)
                {
                    PawnAnimationController actionCtrl = _general.GetComponent<PawnAnimationController>();
                    actionCtrl.State = value;
                }
                _state = value;


                if (_model.Appearence == DataResource.CardAppearence.GeneralOnly
                    || _model.Appearence == DataResource.CardAppearence.BigBoss)
                {
                    return;
                }

                //计算Phalanx矩阵
                if (_kSquareMatrix.Count <= 0)
                {
                    _kSquareMatrix.Add(new Vector3(-1, 0, 1));
                    _kSquareMatrix.Add(new Vector3(0, 0, 1));
                    _kSquareMatrix.Add(new Vector3(1, 0, 1));
                    _kSquareMatrix.Add(new Vector3(-1, 0, 0));
                    _kSquareMatrix.Add(new Vector3(1, 0, 0));
                    _kSquareMatrix.Add(new Vector3(-1, 0, -1));
                    _kSquareMatrix.Add(new Vector3(0, 0, -1));
                    _kSquareMatrix.Add(new Vector3(1, 0, -1));
                    _kSquareMatrix.Add(new Vector3(0, 0, 0));
                }
                if (_kLineMatrix.Count <= 0)
                {
                    _kLineMatrix.Add(new Vector3(-0.5f, 0, 0.5f));
                    _kLineMatrix.Add(new Vector3(0.5f, 0, 0.5f));
                    _kLineMatrix.Add(new Vector3(-1, 0, 0.5f));
                    _kLineMatrix.Add(new Vector3(1, 0, 0.5f));
                    _kLineMatrix.Add(new Vector3(-0.5f, 0, -0.5f));
                    _kLineMatrix.Add(new Vector3(0.5f, 0, -0.5f));
                    _kLineMatrix.Add(new Vector3(-1, 0, -0.5f));
                    _kLineMatrix.Add(new Vector3(1, 0, -0.5f));
                    _kLineMatrix.Add(new Vector3(0, 0, 0));
                }

                if (_kCurveMatrix.Count <= 0)
                {
                    _kCurveMatrix.Add(new Vector3(-0.5f, 0, 0.5f));
                    _kCurveMatrix.Add(new Vector3(0.5f, 0, 0.5f));
                    _kCurveMatrix.Add(new Vector3(-0.7f, 0, 0.7f));
                    _kCurveMatrix.Add(new Vector3(0.7f, 0, 0.7f));
                    _kCurveMatrix.Add(new Vector3(-1.1f, 0, 1f));
                    _kCurveMatrix.Add(new Vector3(1.1f, 0, 1f));
                    _kCurveMatrix.Add(new Vector3(-1.4f, 0, 1.5f));
                    _kCurveMatrix.Add(new Vector3(1.5f, 0, 1.5f));
                    _kCurveMatrix.Add(new Vector3(0, 0, 0));
                }

                if (_kLongSquareMtrix.Count <= 0)
                {
                    _kTrigleMatrix.Add(new Vector3(0.5f, 0, -1));
                    _kTrigleMatrix.Add(new Vector3(1.5f, 0, -1));
                    _kTrigleMatrix.Add(new Vector3(-0.5f, 0, -1));
                    _kTrigleMatrix.Add(new Vector3(-1.5f, 0, -1));
                    _kTrigleMatrix.Add(new Vector3(0.5f, 0, -2));
                    _kTrigleMatrix.Add(new Vector3(1.5f, 0, -2));
                    _kTrigleMatrix.Add(new Vector3(-0.5f, 0, -2));
                    _kTrigleMatrix.Add(new Vector3(-1.5f, 0, -2));
                    _kTrigleMatrix.Add(new Vector3(-0f, 0, -0.5f));
                }


                
                if (_kTrigleMatrix.Count <= 0)
                {
                    _kTrigleMatrix.Add(new Vector3(-0.5f, 0, -0.5f));
                    _kTrigleMatrix.Add(new Vector3(0.5f, 0, -0.5f));
                    _kTrigleMatrix.Add(new Vector3(-1, 0, -1));
                    _kTrigleMatrix.Add(new Vector3(1, 0, -1));
                    _kTrigleMatrix.Add(new Vector3(-1.5f, 0, -1.5f));
                    _kTrigleMatrix.Add(new Vector3(1.5f, 0, -1.5f));
                    _kTrigleMatrix.Add(new Vector3(-2, 0, -2));
                    _kTrigleMatrix.Add(new Vector3(2, 0, -2));
                    _kTrigleMatrix.Add(new Vector3(0, 0, 0));
                }
                
                

                // Formation spacing. With scale.x 6 and RowCount 3: 6 / 3 + 2 = 4, so a table
                // offset of (−1, 0, 1) becomes about (−4, 0, 4).
                float widthCorrespondInterval = _model.transform.localScale.x / _model.RowCount + 2f;
                
                switch (value)
                {
                    // Idle uses the square table, with each anchor's offset scaled by a random 0.8
                    // to 1.2.
                    case ActionState.Idle:		//未战斗时
                        int i = 0;
                        foreach (UnityEngine.GameObject target in _pawnTargets)
                        {
                            target.transform.localPosition = _kSquareMatrix[i] * widthCorrespondInterval * UnityEngine.Random.Range(0.8f, 1.2f);
                            ++i;
                        }
                        break;
                    // Foot units attack in the line table and other kinds in the curve table, both
                    // with the same random scaling.
                    case ActionState.Attack:		//攻击时 有两种座标
                        int j = 0;
                        foreach (UnityEngine.GameObject target in _pawnTargets)
                        {
                            if (_model.cardKindBig == CardKindBig.Foot)
                                target.transform.localPosition = _kLineMatrix[j] * widthCorrespondInterval * UnityEngine.Random.Range(0.8f, 1.2f);
                            else
                                target.transform.localPosition = _kCurveMatrix[j] * widthCorrespondInterval * UnityEngine.Random.Range(0.8f, 1.2f);
                            ++j;
                        }
                        break;
                    // Move uses the triangle table without random scaling, so the marching shape
                    // stays regular.
                    case ActionState.Move:
                        int k = 0;
                        foreach (UnityEngine.GameObject target in _pawnTargets)
                        {
                            target.transform.localPosition = _kTrigleMatrix[k] * widthCorrespondInterval;
                            ++k;
                        }
                        break;

                    // Other states leave the anchors where they are.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Appends nine offsets around a 3 × 3 square, each jittered by up to ±1.5 in x and z, to
        /// the shared static list. It then places each anchor by its index, using the pawn spacing
        /// (scale / RowCount + 0.3).
        /// </summary>
        public void OnFirstImpact()
        {
            _kImpactMatrix.Add(new Vector3(-1 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, 1 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(0 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, 1 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(1 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, 1 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(-1 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, 0 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(1 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, 0 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(-1 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, -1 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(0 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, -1 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(1 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, -1 + UnityEngine.Random.Range(-1.5f, 1.5f)));
            _kImpactMatrix.Add(new Vector3(0 + UnityEngine.Random.Range(-1.5f, 1.5f), 0, 0 + UnityEngine.Random.Range(-1.5f, 1.5f)));

            int i = 0;
            float widthInterval = _model.transform.localScale.x / _model.RowCount + 0.3f;
            foreach (UnityEngine.GameObject target in _pawnTargets)
            {
                target.transform.localPosition = _kImpactMatrix[i] * widthInterval;
                ++i;
            }
        }

        /// <summary>
        /// Gives each own pawn an enemy pawn to trace and starts the countdown that
        /// OnPawnsFinishTrace ends.
        /// </summary>
        public void PreparePawnsForAtk(UnityEngine.GameObject armyToAtk)
        {
            // A null target ends the trace step at once. A target without a CardView returns
            // silently.
            if (armyToAtk == null)
            {

                Debug.LogError("armyToAtk == null");
                FinishPawnsTrace();
                return;
            }
            CardView cardView = armyToAtk.GetComponent<CardView>();
            if (cardView == null) return;
            List<GameObject> pawnsToBeAtked = cardView.Phalanx.PawnUnits;
            // Picks are removed from this copy, so the enemy's own list is not changed.
            List<GameObject> temp = new List<UnityEngine.GameObject>();
            temp.AddRange(pawnsToBeAtked);

            // One pending report per own pawn; OnPawnsFinishTrace counts them back down to zero.
            _countPreparePawns = _pawnUnits.Count;

            if (_countPreparePawns != 0 && pawnsToBeAtked.Count != 0)
            {
                for (int i = 0; i < _pawnUnits.Count; ++i)
                {
                    UnityEngine.GameObject targetPawn = null;
                    if (temp.Count > 0)
                    {
                        int skip = 0;
                        // Random.Range(0, 3) on ints returns 0, 1 or 2, so a one-in-three chance
                        // applies, and only with at least three enemies left; the skip is then 0
                        // to 2. With 5 left and skip 2, index 5 − 1 − 2 = 2 is taken.
                        if (UnityEngine.Random.Range(0, 3) == 0 && temp.Count >= 3)
                        {
                            skip = UnityEngine.Random.Range(0, 3);
                        }
                        // Otherwise the last remaining enemy is taken, so enemies are mostly
                        // assigned from the end of the list.
                        targetPawn = temp[temp.Count - 1 - skip];

                        temp.Remove(targetPawn);
                    }
                    else
                    {
                        // Once each enemy has one attacker, extra pawns pick enemies at random,
                        // with repeats.
                        int ind = UnityEngine.Random.Range(0, pawnsToBeAtked.Count);
                        targetPawn = pawnsToBeAtked[ind];
                    }

                    Pawn pawn = _pawnUnits[i].GetComponent<Pawn>();
                    pawn.TraceTarget(targetPawn);

                }
            }
            else//被近战揍死的主将会导致其友军没有进入追踪步骤，游戏会卡死
            {
                FinishPawnsTrace();
            }
        }

        /// <summary>
        /// Each pawn's report lowers the count. At zero, the last reporting pawn's trace is stopped
        /// and the finish step runs. A negative count is logged and nothing else happens.
        /// </summary>
        private void OnPawnsFinishTrace(Pawn pawnCtrl)
        {
            _countPreparePawns--;
            if (_countPreparePawns <= 0)
            {
                if (_countPreparePawns < 0)
                {
                    Debug.LogError("error! _countPreparePawns < 0 . _countPreparePawns:" + _countPreparePawns);
                    return;
                }

                pawnCtrl.StopTrace();
                FinishPawnsTrace();
            }
        }

        private void FinishPawnsTrace()
        {
        }

        /// <summary>
        /// Write-only. It sends the value times _ratioAgile to the first controller found in each
        /// pawn and in the general.
        /// </summary>
        public float Agile
        {
            set
            {
                foreach (UnityEngine.GameObject obj in _pawnUnits)
                {
                    PawnAnimationController controller = obj.GetComponentInChildren<PawnAnimationController>();
                    controller.Agile = value * _ratioAgile;
                }
                if (_general != null)
                {
                    PawnAnimationController controller = _general.GetComponentInChildren<PawnAnimationController>();
                    controller.Agile = value * _ratioAgile;
                }
            }
        }

        /// <summary>
        /// Like Agile, but each component is null-checked. Each Pawn's SpeedMax is set to the raw
        /// value, replacing the 1.2× value set at creation.
        /// </summary>
        public float MoveSpeed
        {
            get { return _moveSpeed; }
            set
            {
                foreach (UnityEngine.GameObject obj in _pawnUnits)
                {
                    PawnAnimationController controller = obj.GetComponentInChildren<PawnAnimationController>();
                    if (controller)
                    {
                        controller.MoveSpeed = value * _ratioMove;
                    }
                    Pawn pawn = obj.GetComponent<Pawn>();
                    if (pawn)
                    {
                        pawn.SpeedMax = value;
                    }
                }
                if (_general != null)
                {
                    PawnAnimationController controller = _general.GetComponentInChildren<PawnAnimationController>();
                    if (controller)
                    {
                        controller.MoveSpeed = value * _ratioMove;
                    }
                }
                _moveSpeed = value;
            }
        }

        /// <summary>
        /// Write-only. It passes the flag to each Pawn, then fades every renderer under this
        /// GameObject that has a _Color property to alpha 0.51, or restores alpha 1, keeping the
        /// RGB values.
        /// </summary>
        public bool IsInvisible
        {
            set
            {
                foreach (UnityEngine.GameObject obj in _pawnUnits)
                {
                    Pawn controller = obj.GetComponent<Pawn>();
                    controller.IsInvisible = value;
                }

                if (value)
                {
                    // Only renderers under this GameObject are changed; pawns moved under
                    // PawnAnchors are reached only through Pawn.IsInvisible. Reading
                    // renderer.material gives each renderer its own material instance.
                    UnityEngine.Renderer[] arrRenders = gameObject.GetComponentsInChildren<UnityEngine.Renderer>();
                    foreach (UnityEngine.Renderer renderer in arrRenders)
                    {
                        if (renderer != null)
                        {
                            if (renderer.material.HasProperty("_Color"))
                            {
                                _childColor.r = renderer.material.color.r;
                                _childColor.g = renderer.material.color.g;
                                _childColor.b = renderer.material.color.b;

                                _childColor.a = 0.51f;
                                renderer.material.color = _childColor;
                            }
                        }


                    }
                }
                else
                {
                    UnityEngine.Renderer[] arrRenders = gameObject.GetComponentsInChildren<UnityEngine.Renderer>();
                    foreach (UnityEngine.Renderer renderer in arrRenders)
                    {
                        if (renderer != null)
                        {
                            if (renderer.material.HasProperty("_Color"))
                            {
                                _childColor.r = renderer.material.color.r;
                                _childColor.g = renderer.material.color.g;
                                _childColor.b = renderer.material.color.b;

                                _childColor.a = 1;
                                renderer.material.color = _childColor;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks every pawn to teleport; the general and the phalanx transform are not moved here.
        /// </summary>
        public void Teleport()
        {
            foreach (UnityEngine.GameObject obj in _pawnUnits)
            {
                Pawn controller = obj.GetComponent<Pawn>();
                controller.Teleport();
            }
        }

        /// <summary>
        /// Scales only the general over time; pawns keep their size.
        /// </summary>
        public void ScaleTo(float factor, float time)
        {
            if (_general != null)
            {
                PawnAnimationController controller = _general.GetComponent<PawnAnimationController>();
                controller.ScaleTo(factor, time);
            }
        }

        /// <summary>
        /// True turns every pawn and the general gray; false restores their original colouring.
        /// </summary>
        public bool IsInDark
        {
            set
            {
                if (value)
                {
                    foreach (UnityEngine.GameObject obj in _pawnUnits)
                    {
                        PawnAnimationController controller = obj.GetComponent<PawnAnimationController>();
                        controller.pawnColorType = PawnColorType.Gray;
                    }

                    if (_general != null)
                    {
                        PawnAnimationController controller = _general.GetComponent<PawnAnimationController>();
                        controller.pawnColorType = PawnColorType.Gray;
                    }
                }
                else
                {
                    foreach (UnityEngine.GameObject obj in _pawnUnits)
                    {
                        PawnAnimationController controller = obj.GetComponent<PawnAnimationController>();
                        controller.pawnColorType = PawnColorType.Origin;
                    }

                    if (_general != null)
                    {
                        PawnAnimationController controller = _general.GetComponent<PawnAnimationController>();
                        controller.pawnColorType = PawnColorType.Origin;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the same colour type on every pawn and on the general.
        /// </summary>
        public PawnColorType ColorType
        {
            set
            {
                foreach (UnityEngine.GameObject obj in _pawnUnits)
                {
                    PawnAnimationController controller = obj.GetComponent<PawnAnimationController>();
                    controller.pawnColorType = value;
                }

                if (_general != null)
                {
                    PawnAnimationController controller = _general.GetComponent<PawnAnimationController>();
                    controller.pawnColorType = value;
                }
            }
        }

        /// <summary>
        /// The setter needs a non-null value. It faces the target, smoothly or at once depending on
        /// BattleOption, and passes the same target to every pawn.
        /// </summary>
        public UnityEngine.GameObject Target
        {
            get { return _target; }
            set
            {
                _target = value;
                if (BattleOption.NeedOutOfOrderWhenAtk == false)
                {
                    // The smooth path snaps the phalanx transform and lets FixedUpdate turn the
                    // general and the anchors.
                    PrepareRotateToTarget(value.transform.position);
                }
                else
                {
                    transform.LookAt(value.transform.position);
                }

                for (int i = 0; i < _pawnUnits.Count; ++i)
                {
                    UnityEngine.GameObject pawnModel = _pawnUnits[i];
                    Pawn pawnController = pawnModel.GetComponent<Pawn>();
                    pawnController.Target = value;
                }
            }
        }

        /// <summary>
        /// Snaps the transform to q at once, records the old and new facings, and lets FixedUpdate
        /// slerp the general and the anchors between them.
        /// </summary>
        public void Rotate(UnityEngine.Quaternion q)
        {
            _qCur = UnityEngine.Quaternion.LookRotation(transform.forward);

            transform.rotation = q;

            _qTarget = UnityEngine.Quaternion.LookRotation(transform.forward);
            if (!_isRotating)
            {
                _rotationCounter = 0;
                _isRotating = true;
                float angle = UnityEngine.Quaternion.Angle(_qCur, _qTarget);
                // Step size for FixedUpdate. A 45° turn gives 10 / 45 ≈ 0.222, which completes in
                // about five steps.
                _rotationIncrement = 10 / angle;
            }
        }

        /// <summary>
        /// Turns the phalanx about Y. With neither flag it turns a random 45° to 90°; with both
        /// flags it turns 90°; with only isOnleft 45°; with only isOnRight −45°. FixedUpdate then
        /// animates the general and the anchors.
        /// </summary>
        public void TurnRight(bool isOnleft, bool isOnRight)
        {
            _qCur = Quaternion.LookRotation(transform.forward);
            float x, z;

            x = transform.position.x;
            z = transform.position.z;
            float dirX, dirZ;
            dirX = transform.forward.x;
            dirZ = transform.forward.z;

            float degree = UnityEngine.Random.Range(45f, 90f);
            if (isOnleft && isOnRight)
            {
                degree = 90;
            }
            else if (isOnleft)
            {
                degree = 45;
            }
            else if (isOnRight)
            {
                degree = -45;
            }
            
            transform.Rotate(0, degree, 0);


            // The end rotation is taken after the snap; the start was captured before it.
            _qTarget = Quaternion.LookRotation(transform.forward);
            if (!_isRotating)
            {
                _rotationCounter = 0;
                _isRotating = true;
                float angle = UnityEngine.Quaternion.Angle(_qCur, _qTarget);
                _rotationIncrement = 10 / angle;
            }

        }
        /// <summary>
        /// Cards marked IsBlocked do not turn. The target's height is set to 0. _qTarget is always
        /// updated, but _qCur and the step are recalculated only when no turn is in progress. The
        /// transform itself snaps at the end.
        /// </summary>
        private void PrepareRotateToTarget(UnityEngine.Vector3 target)
        {
            if (_model.IsBlocked) return;
            target = new UnityEngine.Vector3(target.x, 0, target.z);
            _targetDir = target - transform.position;
            _targetDir.Normalize();
            _qTarget = UnityEngine.Quaternion.LookRotation(_targetDir);
            if (!_isRotating)
            {
                _rotationCounter = 0;
                _isRotating = true;
                _qCur = UnityEngine.Quaternion.LookRotation(transform.forward);
                float angle = UnityEngine.Quaternion.Angle(_qCur, _qTarget);
                _rotationIncrement = 10 / angle;
            }
            transform.LookAt(target);
        }
        /// <summary>
        /// Faces the phalanx, the general and the anchor parent toward the target at once, without
        /// the slerp.
        /// </summary>
        public void ForwardToTarget(UnityEngine.GameObject target)
        {
            transform.LookAt(target.transform.position);
            if (_general != null)
            {
                _general.transform.LookAt(target.transform.position);
            }
            _pawnTargetsParent.transform.LookAt(target.transform.position);
        }
        /// <summary>
        /// Stores only the camera's position at the moment it is assigned.
        /// </summary>
        public UnityEngine.Camera MainCamera { set { _cameraPosition = value.transform.position; } }
        /// <summary>
        /// Only records the Attack state. Unlike the State setter, it does not tell pawns or place
        /// anchors.
        /// </summary>
        public void IssueAttack(UnityEngine.GameObject arrowPrefab, UnityEngine.GameObject target)
        {
            if (_state != ActionState.Attack)
            {
                _state = ActionState.Attack;
            }
        }
        /// <summary>
        /// Looks up the "PawnAnchors" object once, then starts a coroutine on this phalanx that
        /// fires arrows from the given pawn.
        /// </summary>
        public void OnFire(UnityEngine.GameObject pawn, UnityEngine.GameObject arrowPrefab, UnityEngine.GameObject target)
        {
            if (_arrowAnchor == null)
            {
                _arrowAnchor = ObjectManage.GetMarkObject("PawnAnchors");
            }

            StartCoroutine(FireArrow(pawn, arrowPrefab, target));
        }
        /// <summary>
        /// Waits a random 0 to 0.5 s, then fires three pooled arrows 0.1 s apart.
        /// </summary>
        private IEnumerator FireArrow(UnityEngine.GameObject pawn, UnityEngine.GameObject arrowPrefab, UnityEngine.GameObject target)
        {
            int count = Mathf.Min(5, (int)(_model.Agile * 8));	//漫天射箭 数量最大为5
            yield return new UnityEngine.WaitForSeconds(0.3f + UnityEngine.Random.Range(-0.3f, 0.2f));

            for (int i = 0; i < 3; ++i)
            {
                // Each arrow spawns one unit ahead of the pawn, raised by the pawn's Y scale.
                UnityEngine.Vector3 arrowPosition = pawn.transform.position + pawn.transform.forward.normalized
                    + new UnityEngine.Vector3(0, pawn.transform.localScale.y, 0);
                UnityEngine.GameObject arrow = ObjectPoolManager.CreatePooled(arrowPrefab, arrowPosition, UnityEngine.Quaternion.identity);

                UnityEngine.Transform targetTrans = target.transform;
                // Each arrow aims at a random point within ±5 in x and z of the target.
                float x = targetTrans.position.x + UnityEngine.Random.Range(-5f, 5f);
                float y = targetTrans.position.y;
                float z = targetTrans.position.z + UnityEngine.Random.Range(-5f, 5f);

                UnityEngine.Vector3 targetPosition = new UnityEngine.Vector3(x, y, z);
                float distance = UnityEngine.Vector3.Distance(arrow.transform.position, targetPosition);
                UnityEngine.Vector3 dir = targetPosition - arrowPosition;
                dir.Normalize();
                dir *= ArrowVelocity;
                // Flight time at constant horizontal speed. A distance of 100 gives 100 / 50 = 2
                // s.
                float time = distance / ArrowVelocity;
                // Sets the upward speed that gravity cancels over the flight time, so the arrow
                // lands at the aimed height. If kGravityAcc.y were −9.8, then t = 2 gives 0.5 ×
                // 9.8 × 2 = 9.8.
                dir.y = -0.5f * Arrow.kGravityAcc.y * time;
                UnityEngine.Vector3 vel = dir;
                // Adds up to ±1 on each axis so the arrows in a volley spread.
                vel += new UnityEngine.Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
                arrow.transform.forward = vel;

                // The Arrow component is added only when the pooled object lacks one.
                Arrow ctrl = arrow.GetComponent<Arrow>();
                if (ctrl == null)
                {
                    ctrl = arrow.AddComponent<Arrow>();
                }
                ctrl.Velocity = vel;
                ctrl.Target = target;

                yield return new UnityEngine.WaitForSeconds(0.1f);
            }
        }
        /// <summary>
        /// Logs an error on every call, then sets the alpha to 0.5 (hide) or 1 on the renderers of
        /// the pawns, the general and the panel, keeping their RGB values.
        /// </summary>
        public void HideOrShow(bool isHide)
        {
            UnityEngine.Debug.LogError("这段代码已经没有调用了~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~CardView中的Show方法，在执行显示/隐藏操作");
            float alpha = isHide ? 0.5f : 1.0f;
            foreach (UnityEngine.GameObject obj in _pawnUnits)
            {
                UnityEngine.Renderer[] pawnRenderers = obj.GetComponentsInChildren<UnityEngine.Renderer>();
                foreach (UnityEngine.Renderer renderer in pawnRenderers)
                {
                    if (renderer != null)
                    {
                        UnityEngine.Color color = renderer.material.color;
                        renderer.material.color = new UnityEngine.Color(color.r, color.g, color.b, alpha);
                    }
                }
            }
            if (_general != null)
            {
                UnityEngine.Renderer[] renderers = _general.GetComponentsInChildren<Renderer>();
                foreach (UnityEngine.Renderer renderer in renderers)
                {
                    if (renderer != null)
                    {
                        UnityEngine.Color color = renderer.material.color;
                        renderer.material.color = new UnityEngine.Color(color.r, color.g, color.b, alpha);
                    }
                }
            }

            UnityEngine.Renderer[] panelRenderers = _phalanxPanel.GetComponentsInChildren<UnityEngine.Renderer>();
            foreach (UnityEngine.Renderer renderer in panelRenderers)
            {
                if (renderer != null)
                {
                    UnityEngine.Color color = renderer.material.color;
                    renderer.material.color = new UnityEngine.Color(color.r, color.g, color.b, alpha);
                }
            }
        }
        /// <summary>
        /// Animates turns when attacks are in order. While the counter is at or below 1 it slerps
        /// the general and the anchor parent. The first step past 1 resets the general's local
        /// rotation to match the already-snapped phalanx and clears the flags.
        /// </summary>
        private void FixedUpdate()
        {
            if (BattleOption.NeedOutOfOrderWhenAtk) return;

            if (_rotationCounter <= 1f)
            {
                if (_isRotating)
                {
                    // A dead card freezes mid-turn: the counter stops advancing, so the turn does
                    // not finish while the card stays dead.
                    if (_model.PhysicalCondition == HealthState.Dead)
                    {
                        return;
                    }
                    UnityEngine.Quaternion q = UnityEngine.Quaternion.Slerp(_qCur, _qTarget, _rotationCounter);
                    if (_general != null)
                    {
                        _general.transform.rotation = q;
                    }
                    _pawnTargetsParent.transform.rotation = q;
                    _rotationCounter += _rotationIncrement;
                }
            }
            else
            {
                if (_general != null)
                {
                    // The phalanx transform was already snapped to the target, so an identity
                    // local rotation leaves the general facing the same way as the final slerp.
                    _general.transform.localRotation = UnityEngine.Quaternion.identity;
                }
                _rotationCounter = 0;
                _isRotating = false;
            }
        }

    }
}
