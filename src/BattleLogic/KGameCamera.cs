/*
 * Drives the battle camera. An Animator plays scripted intro and ending clips, and once the battle
 * has started FixedUpdate steers the camera toward what it should frame. Each tick it picks one
 * mode from shared flags: focus on _targets, trace _targets, or frame the player's army through
 * armyManager. Dragging, a look-up shot, handed-over control, a stopped battle or a playing clip
 * suspend this. OnFocuse* and OnTraceTarget clear the previous mode through ReleaseCamera before
 * setting their own. Drag and pinch gestures from BattleFieldGestureBehaviour pan the camera
 * within fixed limits and change the zoom used when computing field of view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace BattleLogic
{
    public class KGameCamera : MonoBehaviour {
        public delegate void OnWatchBlueArmiesHandler();

        public delegate void OnWatchRedArmiesHandler();

        public delegate void OnCameraReachedHandler();

        /// <summary>
        /// Static events raised by the Raise* methods below. Subscribers hear them no matter which
        /// camera instance raises them.
        /// </summary>
        public static event OnWatchBlueArmiesHandler WathcBlueArmies;
        public static event OnWatchRedArmiesHandler WathcRedArmies;
        public static event OnCameraReachedHandler CameraReached;

        public ArmyManager armyManager;
        public LevelCameraType TypeForLevel;

        /// <summary>
        /// Close-up style used by MoveToTarget while a focus is reached. Normal keeps re-recording
        /// the reached position, and Shake jitters the camera around that recorded position.
        /// </summary>
        private CloseUpType _closeUpType = CloseUpType.Normal;
        public CloseUpType CloseType
        {
            set { _closeUpType = value; }
        }
        /// <summary>
        /// When set, OnBattleStart uses the new-style placement whatever the view point.
        /// </summary>
        public bool TestNewStyle = false;
        private float _originalFov;
        private enum CameraState
        {
            BeforeBattleStart,
            BattleStarted,
            InFocuse
        }

        private Animator _aniCtrl;
        private Bounds _targetBounds;
        private bool _isMovingByGesture = false;
        public bool IsMovingByGesture
        {
            get { return _isMovingByGesture; }
            set
            {
                _isMovingByGesture = value;
            }
        }

        private bool _canDragMove = false;
        private bool _hasHandleOverCtrl = false;
        /// <summary>
        /// World units moved per unit of drag delta. The drag handler also scales the z part by the
        /// screen's width/height ratio.
        /// </summary>
        private float MoveCamaraRatio = 0.14f;
        public bool IsInAnimation = false;
        private bool _isBattleSart = false;
        private bool _battleStoped = false;
        /// <summary>
        /// Added to the target bounds centre before the camera is placed. RestoreOffset zeroes it
        /// at every new focus or trace.
        /// </summary>
        private Vector3 _cameraOffset = Vector3.zero;
        /// <summary>
        /// Last target bounds before the offset is added, stored by FocuseTarget and
        /// TraceTargetBounds.
        /// </summary>
        private Bounds _cameraBoundsBeforMoveByGesture;
        /// <summary>
        /// When true, FocuseTarget and FocuseOnTarget jump to _destPos plus the offset instead of
        /// framing bounds.
        /// </summary>
        private bool _hasDeliverCtrl;
        private Vector3 _destPos;
        private Vector3 _destRotate;
        /// <summary>
        /// Set when MoveToTarget arrives or jumps. ReleaseCamera and each new focus or trace clear
        /// it, so an immediate jump is allowed again.
        /// </summary>
        private bool _isReached;
        private Vector3 _shakeHistoryPostion;
        private GameObject _dumyObj;
        private float _moveSpeed = 0.1f;
        private Vector3 _cameraPosition = default(Vector3);
        /// <summary>
        /// Zero-size box at the origin. GetTargetsBounds returns it when there is nothing alive to
        /// frame, and FixedUpdate compares against it.
        /// </summary>
        private static Bounds kNullBounds = new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>
        /// Puts the camera back into army-framing mode with the Animator off, so FixedUpdate takes
        /// control. It relies on Start having fetched the Animator.
        /// </summary>
        public void Init()
        {
            ReleaseCamera();
            _aniCtrl.enabled = false;
            IsInAnimation = false;
            _battleStoped = false;
            _isBattleSart = true;
        }

        void Start()
        {
            IsOldStyle = true;
            camera.transform.position = new Vector3(0f, 0f, 0f);
            camera.transform.LookAt(new Vector3(0f, 0f, 0f));
            _originalFov = camera.fieldOfView;
            bool isAccMode = false;

            // A stored IsAutoSkill value of 1 together with an acceleration ratio of at least 2
            // picks the AccMode intro clip. Otherwise the clip named after TypeForLevel plays.
            if (Cookie.Exist("IsAutoSkill", false))
            {
                isAccMode = int.Parse(Cookie.Get("IsAutoSkill", false)) == 1;
            }
            _aniCtrl = GetComponent<Animator>();
            if (!isAccMode || BattleAccCtrl.kAccRatio < 2f)
            {
                _aniCtrl.Play(TypeForLevel.ToString());
            }
            else
            {
                _aniCtrl.Play("AccMode");
            }
        }

        /// <summary>
        /// Subscribes to static gesture events. OnDisable removes the same handlers so a disabled
        /// camera is no longer called.
        /// </summary>
        void OnEnable()
        {
            BattleFieldGestureBehaviour.onFingerDragBegin +=
                HandleBattleFieldGestureBehaviouronFingerDragBegin;
            BattleFieldGestureBehaviour.onFingerDragMove +=
                HandleBattleFieldGestureBehaviouronFingerDragMove;
            BattleFieldGestureBehaviour.onFingerDragEnd +=
                HandleBattleFieldGestureBehaviouronFingerDragEnd;
            BattleFieldGestureBehaviour.PinchBeginEvent+= HandlePinchBeginEvent;
            BattleFieldGestureBehaviour.PinchEndEvent += HandlePinchEndEvent;
            BattleFieldGestureBehaviour.PinchMoveEvent += HandlePinchMoveEvent;
        }

        /// <summary>
        /// Both branches add 0.1*delta/50 to the zoom, since the second divides a negative delta by
        /// -50 and subtracts. So a delta of 100 raises it by 0.2 and -100 lowers it by 0.2. The
        /// result is clamped to 0.5..1.5, and GetCameraFov divides by it, so a larger factor gives
        /// a narrower view.
        /// </summary>
        void HandlePinchMoveEvent(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
        {
            if (delta >= 0)
            {
                _zoomFactor += 0.1f*delta/50f;
            }
            else
            {
                _zoomFactor -= 0.1f*delta/-50f;
            }
            _zoomFactor = Mathf.Clamp(_zoomFactor, 0.5f, 1.5f);
        }

        void HandlePinchEndEvent(Vector2 fingerPos1, Vector2 fingerPos2)
        {
        }

        void HandlePinchBeginEvent(Vector2 fingerPos1, Vector2 fingerPos2)
        {
        }

        void OnDisable()
        {
            BattleFieldGestureBehaviour.onFingerDragBegin -=
                HandleBattleFieldGestureBehaviouronFingerDragBegin;
            BattleFieldGestureBehaviour.onFingerDragMove -=
                HandleBattleFieldGestureBehaviouronFingerDragMove;
            BattleFieldGestureBehaviour.onFingerDragEnd -=
                HandleBattleFieldGestureBehaviouronFingerDragEnd;
            BattleFieldGestureBehaviour.PinchBeginEvent -= HandlePinchBeginEvent;
            BattleFieldGestureBehaviour.PinchEndEvent -= HandlePinchEndEvent;
            BattleFieldGestureBehaviour.PinchMoveEvent -= HandlePinchMoveEvent;
        }

        public bool CanDragMove
        {
            set
            {
                _canDragMove = value;
            }
        }
        void HandleBattleFieldGestureBehaviouronFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
        {
            _isMovingByGesture = true;
        }

        /// <summary>
        /// Pans only while dragging is allowed, no guide dialog exists, and neither focus nor
        /// handed-over control is active.
        /// </summary>
        void HandleBattleFieldGestureBehaviouronFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
        {
            if (!_canDragMove)
            {
                return;
            }
            if (StoryGuideDialogCtrl.GetExistInstance() != null)
            {
                return;
            }
            if (_isFocus || _hasHandleOverCtrl)
            {
                return;
            }
            Vector3 moveVector = new Vector3(delta.x * MoveCamaraRatio, 0f, delta.y * MoveCamaraRatio * Screen.width / Screen.height);
            // In the new style, the pan vector is rotated about y by _rotateRatio radians (0.436,
            // about 25 degrees).
            if (!IsOldStyle)
            {
                Vector3 d;
                d.x = moveVector.x*Mathf.Cos(_rotateRatio) - moveVector.z*Mathf.Sin(_rotateRatio);
                d.y = moveVector.y;
                d.z = moveVector.x*Mathf.Sin(_rotateRatio) + moveVector.z*Mathf.Cos(_rotateRatio);
                moveVector = d;
            }
            // Clearing the trace means that when the drag ends, FixedUpdate frames the player's
            // army instead of snapping back to the traced target.
            if (_isMovingByGesture)
            {
                _cameraPosition = transform.position;
                _cameraPosition += moveVector;
                _cameraPosition = boundsMovePos(_cameraPosition);
                transform.position = _cameraPosition;
                if (_isTrace)
                {
                    _isTrace = false;
                }
            }
        }

        /// <summary>
        /// Gesture panning is clamped to x in [-30, 30] and z in [-50, 125], with height unchanged.
        /// For example, (40, 20, -60) becomes (30, 20, -50).
        /// </summary>
        private Vector3 boundsMovePos(Vector3 pos)
        {
            float _bx = Mathf.Clamp(pos.x, -30f, 30f);
            float _bz = Mathf.Clamp(pos.z, -50f, 125f);
            float _by = pos.y;

            return new Vector3(_bx,_by,_bz);
        }

        void HandleBattleFieldGestureBehaviouronFingerDragEnd(int fingerIndex, Vector2 fingerPos)
        {
            // Before the battle starts, release leaves the flag set; OnBattleStart clears it
            // anyway.
            if (_isBattleSart)
            {
                _isMovingByGesture = false;
            }
        }

        public void InterruptMoveingCameraByGesture()
        {
            _isMovingByGesture = false;
        }

        /// <summary>
        /// While handed over, FixedUpdate and drag panning both leave the camera alone. Any current
        /// drag is cancelled first.
        /// </summary>
        public void HandleOverCtrl(bool isHandOver)
        {
            InterruptMoveingCameraByGesture();
            _hasHandleOverCtrl = isHandOver;
        }
        
        private void RestoreOffset()
        {
            _cameraOffset = Vector3.zero;
        }
        
        /// <summary>
        /// Runs camera motion on the physics tick, so move speeds use Time.fixedDeltaTime. The
        /// early returns set priority: a missing army manager, a battle not started or stopped,
        /// handed-over control, dragging, a look-up shot, or a playing clip each skip the tick.
        /// </summary>
        void FixedUpdate()
        {
            if (armyManager == null)
            {
                return;
            }
            if (!_isBattleSart)
            {
                return;
            }
            if (_battleStoped)
            {
                return;
            }
            if (_hasHandleOverCtrl)
            {
                return;
            }
            if (_isMovingByGesture)
            {
                return;
            }
            if (_isLookUp)
            {
                return;
            }
            if (IsInAnimation)
            {
                return;
            }
            
            if (_isFocus)
            {
                _targetBounds = GetTargetsBounds(_targets);
                // An empty target list or all-dead targets release the camera. FocuseTarget then
                // sees zero-size bounds and does not move the camera, unless control is delivered,
                // and the next tick falls through to army framing. _isFocusImmediately is read
                // after the release, so it is false by then.
                if (_targetBounds == kNullBounds)
                {
                    ReleaseCamera();
                }
                FocuseTarget(_targetBounds, _isFocusImmediately);
            }
            // Without a focus or a trace, the player's army is framed every tick. This does not
            // run after a focus block, so only one of them moves the camera in one tick.
            else if (_isTrace)
            {
                _targetBounds = GetTargetsBounds(_targets);
                // TraceTargetBounds returns on zero-size bounds before reading _targets[0]. That
                // matters, because ReleaseCamera has just emptied the list.
                if (_targetBounds == kNullBounds)
                {
                    ReleaseCamera();
                }
                TraceTargetBounds(_targetBounds);
            }
            else
            {
                _targetBounds = armyManager.GetPlayArmyBounds();
                FocuseTarget(_targetBounds, _isFocusImmediately);
            }
        }

        /// <summary>
        /// The CeShi view point keeps the old placement, any other view point uses the new one, and
        /// TestNewStyle forces the new one. IsOldStyle is static, so every camera instance shares
        /// this choice.
        /// </summary>
        public void OnBattleStart()
        {
            Init();
            if (BattleSystem.viewPoint == BattleSystem.ViewPoint.CeShi)
            {
                IsOldStyle = true;
            }
            else
            {
                IsOldStyle = false;
            }
            if (TestNewStyle)
            {
                IsOldStyle = false;
            }
            _isBattleSart = true;
            InterruptMoveingCameraByGesture();
        }

        /// <summary>
        /// Freezes FixedUpdate movement until Init runs again.
        /// </summary>
        public void OnBattleStop()
        {
            _battleStoped = true;
        }

        private void AudioFadeOut()
        {
        }


        /// <summary>
        /// Trace mode places the camera directly, with no glide, beside _targets[0] according to
        /// its facing. It looks at a point 10 units toward -z from the offset bounds centre.
        /// </summary>
        private void TraceTargetBounds(Bounds bbox)
        {
            _cameraBoundsBeforMoveByGesture = bbox;
            bbox.center += _cameraOffset;
            if (bbox.size == Vector3.zero)
            {
                return;
            }
            Vector3 cameraPos = GetTraceCameraPosition(_targets[0]);
            transform.position = cameraPos;
            transform.LookAt(bbox.center - new Vector3(0f, 0f, 10f));
        }

        /// <summary>
        /// Single-object focus: moves to the target's side, 15 out and 4 up, then looks straight at
        /// the target.
        /// </summary>
        private void FocuseOnTarget(GameObject target, bool isImmediately)
        {
            if (_hasDeliverCtrl)
            {
                Vector3 forcusePos = _destPos + _cameraOffset;
                MoveToTarget(forcusePos, true);
                return;
            }
            Vector3 cameraTargetPos = GetFocusePosition(target);
            MoveToTarget(cameraTargetPos, isImmediately);
            transform.LookAt(target.transform.position);
            if (_isReached && _closeUpType == CloseUpType.Shake)
            {
            }
        }

        /// <summary>
        /// Turns a helper transform 90 degrees about y from the target's facing, steps 15 units
        /// along it, then adds 4 in height. A target at the origin facing +z gives (15, 4, 0).
        /// </summary>
        private Vector3 GetFocusePosition(GameObject target)
        {
            GameObject _tempGO = new GameObject("dummyFocuseTarget");
            Transform _tempTransform = _tempGO.transform;
            Transform _targetTransform = target.transform;
            _tempTransform.position = _targetTransform.position;
            _tempTransform.forward = _targetTransform.forward;
            _tempTransform.Rotate(0f, 90f, 0f);
            Vector3 cameraTargetPos = _tempTransform.position + _tempTransform.forward * 15f + new Vector3(0f, 4f, 0f);
            return cameraTargetPos;
        }

        /// <summary>
        /// Used for both focus and army framing. GetCameraPosition chooses the spot from the
        /// current mode flags, and MoveToTarget glides there. The look-at point is the bounds
        /// centre: raised by Look_Y in GuardJianGe battles, otherwise shifted 10 toward -z.
        /// </summary>
        private void FocuseTarget(Bounds bbox, bool isImmediately)
        {
            if (_hasDeliverCtrl)
            {
                Vector3 forcusePos = _destPos + _cameraOffset;
                MoveToTarget(forcusePos, true);
                return;
            }
            _cameraBoundsBeforMoveByGesture = bbox;
            bbox.center += _cameraOffset;
            // Zero-size bounds, such as kNullBounds, leave the camera where it is.
            if (bbox.size == Vector3.zero)
            {
                return;
            }
            Vector3 cameraTargetPos = GetCameraPosition(bbox);
            MoveToTarget(cameraTargetPos, isImmediately);
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
            {
                transform.LookAt(bbox.center + new Vector3(0f, Look_Y, 0f));
            }
            else
            {
                transform.LookAt(bbox.center - new Vector3(0f, 0f, 10f));
            }
            if (_isReached && _closeUpType == CloseUpType.Shake)
            {
            }
        }

        /// <summary>
        /// Tuning for new-style framing of a wide army in GetCameraPosition. When the z extent
        /// exceeds WidthLimit, x is pulled back by X_Adjust, z becomes the centre plus Z_Adjust,
        /// and height is multiplied by Y_Adjust.
        /// </summary>
        public float Z_Adjust = 0f;
        public float X_Adjust = 80f;
        public float Y_Adjust = 2f;
        public float Angle_Adjust = 1.5f;

        /// <summary>
        /// Loaded from config on first use in GetCameraPosition. Since 0 means not loaded, a
        /// configured 0 is parsed again on every call.
        /// </summary>
        private float _kWidthLimit = 0f;
        
        private float _kCenterOffset = 0f;

        /// <summary>
        /// Objects framed in focus or trace mode. The OnFocuse* and OnTraceTarget calls fill it
        /// after ReleaseCamera empties it.
        /// </summary>
        private List<GameObject> _targets = new List<GameObject>();

        #region keep focus on target
        /// <summary>
        /// Stored as +1 for Red and -1 for any other side. Reading maps only +1 back to Red, so
        /// every other side reads as Blue. ReleaseCamera resets it to +1.
        /// </summary>
        public FieldDir RotationDir
        {
            set
            {
                if (value == FieldDir.Red)
                {
                    _rotationDir = 1f;
                }
                else
                {
                    _rotationDir = -1f;
                }
            }
            get
            {
                if (_rotationDir == 1f)
                {
                    return FieldDir.Red;
                }
                else
                {
                    return FieldDir.Blue;
                }
            }
        }

        /// <summary>
        /// An immediate request jumps once, and later calls glide. The glide speed is 0.8 ×
        /// remaining distance per fixed step, capped at 40 units/s, so each tick covers 80% of the
        /// gap until the cap applies. For example, with a step of 0.02 and 10 units left, the speed
        /// of 400 is capped to 40, moving 0.8 units. Below 0.5 units/s (about 0.0125 units left at
        /// 0.02) the camera counts as arrived.
        /// </summary>
        public void MoveToTarget(Vector3 targetPosition, bool isImmediately)
        {
            if (isImmediately && !_isReached)
            {
                camera.transform.position = boundsPosition(targetPosition);
                _isReached = true;
                _shakeHistoryPostion = camera.transform.position;
                return;
            }
            Vector3 moveDir = targetPosition - camera.transform.position;
            float moveDist = Vector3.Distance(camera.transform.position, targetPosition);
            moveDir.Normalize();
            float s = 5f;
            // While a reached focus uses Shake, each tick moves the camera around the recorded
            // position by ±0.1 in x and z and 0..1 upward, with y floored at 0. The glide below
            // still runs in the same tick.
            if (_isFocus && _isReached)
            {
                switch (_closeUpType)
                {
                    case CloseUpType.Normal:
                        _shakeHistoryPostion = camera.transform.position;
                        break;
                    case CloseUpType.Rotation:
                        break;
                    case CloseUpType.Shake:
                        Vector3 v_pos = _shakeHistoryPostion;
                        v_pos.x += Random.Range(-0.1f, 0.1f);
                        v_pos.y += Random.Range(0f, 1f);
                        if (v_pos.y <= 0f)
                        {
                            v_pos.y = 0f;
                        }
                        v_pos.z += Random.Range(-0.1f, 0.1f);
                        camera.transform.position = v_pos;
                        break;
                    default:
                        break;
                }
            }
            _moveSpeed = 0.8f * moveDist / Time.fixedDeltaTime;
            if (_moveSpeed > 40f)
            {
                _moveSpeed = 40f;
            }
            if (_moveSpeed <= 0.5f)
            {
                _isReached = true;
                _shakeHistoryPostion = camera.transform.position;
                if (_isFocus)
                {
                }
                return;
            }
            camera.transform.position = boundsPosition(camera.transform.position + moveDir * _moveSpeed * Time.fixedDeltaTime);
        }
        
        /// <summary>
        /// Same glide as MoveToTarget but stronger: 1.2 × distance per step (120% of the gap when
        /// uncapped), capped at 70 units/s, and it sets no arrival flag.
        /// </summary>
        public void TraceTargetPosition(Vector3 targetPosition)
        {
            Vector3 moveDir = targetPosition - camera.transform.position;
            float moveDist = Vector3.Distance(camera.transform.position, targetPosition);
            moveDir.Normalize();
            float s = 5f;
            _moveSpeed = 1.2f * moveDist / Time.fixedDeltaTime;
            if (_moveSpeed > 70f)
            {
                _moveSpeed = 70f;
            }
            if (_moveSpeed <= 0.1f)
            {
                return;
            }
            camera.transform.position = boundsPosition(camera.transform.position + moveDir * _moveSpeed * Time.fixedDeltaTime);
        }

        /// <summary>
        /// Wider limits than gesture panning: x in [-100, 100], z in [-150, 125], y free.
        /// </summary>
        private Vector3 boundsPosition(Vector3 pos)
        {
            float _bx = Mathf.Max(Mathf.Min(pos.x, 100f), -100f);
            float _bz = Mathf.Max(Mathf.Min(pos.z, 125f), -150f);
            float _by = pos.y;
            return new Vector3(_bx,_by,_bz);
        }


        /// <summary>
        /// Each call turns by 5% of the remaining angle plus 0.1 degree, applied as a Slerp
        /// fraction. With 20 degrees left, the step is 1.1 degrees, a fraction of 0.055. Once the
        /// step reaches the remaining angle, the fraction caps at 1 and the rotation lands on the
        /// target.
        /// </summary>
        private void RotateToTarget(Vector3 target)
        {
            Vector3 rotateDir = target - camera.transform.position;
            rotateDir.Normalize();
            Quaternion targetRotate = Quaternion.LookRotation(rotateDir);
            Quaternion currentRotate = Quaternion.LookRotation(camera.transform.forward);
            float delta = Quaternion.Angle(currentRotate, targetRotate);
            if (delta <= 0f)
            {
                return;
            }
            float complishRatio = 1f;
            float rotationStep = (0.05f * delta) * complishRatio + 0.1f;
            float amount = rotationStep / delta;
            if (amount >= 1f)
            {
                amount = 1f;
            }
            Quaternion cross = Quaternion.Slerp(currentRotate, targetRotate, amount);
            camera.transform.rotation = cross;
        }

        /// <summary>
        /// Returns kNullBounds for an empty list, or when every target carries a BattleCardModel
        /// marked Dead. An object without that component counts as alive.
        /// </summary>
        public static Bounds GetTargetsBounds(List<GameObject> targets)
        {
            if (targets.Count == 0)
            {
                return kNullBounds;
            }
            bool isBothDead = true;
            foreach (GameObject target in targets)
            {
                BattleCardModel model = target.GetComponent<BattleCardModel>();
                if (model)
                {
                    if (model.PhysicalCondition != HealthState.Dead)
                    {
                        isBothDead = false;
                        break;
                    }
                }
                else
                {
                    isBothDead = false;
                    break;
                }

            }
            if (isBothDead)
            {
                return kNullBounds;
            }
            Bounds bbox;
            bbox = new Bounds(); 
            // The box starts as a point at the first target even if it is dead, then takes in each
            // living target, and finally grows by 10 in size on every axis.
            bbox.center = targets[0].transform.position;
            bbox.size = Vector3.zero;
            for (int i = 0; i < targets.Count; i++)
            {
                GameObject target = targets[i];
                BattleCardModel model = target.GetComponent<BattleCardModel>();
                if (model)
                {
                    if(model.PhysicalCondition == HealthState.Dead)
                    {
                        continue;
                    }
                    bbox.Encapsulate(target.transform.position);
                }
                else
                {
                    bbox.Encapsulate(target.transform.position);
                }
            }
            bbox.Expand(10f);
            Debug.DrawLine(bbox.min, bbox.max,Color.green,3f);
            return bbox;
        }

        #region old algorithm
        /// <summary>
        /// Static; set in Start and OnBattleStart. The old style keeps x centred on the bounds and
        /// skips the drag rotation.
        /// </summary>
        public static bool IsOldStyle = false;
        private float _rotateRatio = 0.436f;
        private float _zoomFactor = 1f;

        /// <summary>
        /// Field of view in degrees: atan(diagonal/height) × 160/π, divided by the zoom factor. A
        /// diagonal of 50 at height 50 gives atan(1) = 0.785, so 40 degrees at zoom 1 and 80 at
        /// zoom 0.5.
        /// </summary>
        private float GetCameraFov(Bounds bbox, float height)
        {
            float bboxSize = Vector3.Distance(bbox.max, bbox.min);
            float distance = bboxSize / height;
            float fov = Mathf.Atan(distance) * 160 / (Mathf.PI*_zoomFactor);
            return fov;
        }

        /// <summary>
        /// Focus and trace modes use their own placements. Army framing derives x, y and z from the
        /// bounds' z extent, and sets the camera's field of view as a side effect.
        /// </summary>
        private Vector3 GetCameraPosition(Bounds bbox)
        {
            if (_isFocus)
            {
                return GetFocusCameraPosition(bbox);
            }
            if (_isTrace)
            {
                return GetTraceCameraPosition(bbox);
            }
            float distance = Mathf.Abs(bbox.max.z - bbox.min.z);
            if (_kWidthLimit == 0f)
            {
                _kWidthLimit = float.Parse(ConfigSystem.GetInstance().GetParamByKey("WidthLimit").ToString(), CultureInfo.InvariantCulture);
            }
            if (_kCenterOffset == 0f)
            {
                _kCenterOffset = float.Parse(ConfigSystem.GetInstance().GetParamByKey("CenterOffset").ToString(), CultureInfo.InvariantCulture);
            }
            float _x;
            if (IsOldStyle)
            {
                _x = bbox.center.x;
            }
            else if (distance > _kWidthLimit)
            {
                _x = bbox.center.x - X_Adjust;
            }
            else
            {
                // For a narrow army in the new style, x is pulled back by 0.8 × half-depth when
                // the centre is at or before CenterOffset, or by 2 × half-depth beyond it.
                if (bbox.center.z <= _kCenterOffset)
                {
                    _x = bbox.center.x - (bbox.max.z - bbox.center.z) * 0.8f;
                }
                else
                {
                    _x = bbox.center.x - (bbox.max.z - bbox.center.z) * 2f;
                }
            }
            float _y;
            float yS;
            if (IsOldStyle)
            {
                yS = 1f;
            }
            else
            {
                yS = 1f;
            }
            // Height is the half-depth clamped to 25..50, then multiplied by Y_Adjust for a wide
            // army or by 1.5 when the centre is beyond CenterOffset. A depth of 40 gives 20,
            // raised to 25, and becomes 37.5 past the offset.
            _y = (bbox.max.z - bbox.center.z) * yS;
            _y = Mathf.Clamp(_y, 25f, 50f);
            if (distance > _kWidthLimit)
            {
                _y *= Y_Adjust;
            }
            else if (bbox.center.z > _kCenterOffset)
            {
                _y *= 1.5f;
            }
            float _z;
            if (IsOldStyle)
            {
                _z = bbox.max.z + 10f;
            }
            else if (distance > _kWidthLimit)
            {
                _z = bbox.center.z + Z_Adjust;
            }
            else
            {
                // Near the offset side the camera sits 20 beyond the far (max) edge; otherwise it
                // sits 10 beyond the near (min) edge.
                if (bbox.center.z <= _kCenterOffset)
                {
                    _z = bbox.max.z + 20f;
                }
                else
                {
                    _z = bbox.min.z + 10f;                    
                }
            }

            // The field of view uses the final height, including the Y_Adjust or 1.5 multiplier.
            camera.fieldOfView = GetCameraFov(bbox, _y);
            return new Vector3(_x, _y, _z);
        }

        /// <summary>
        /// Puts the camera 15 toward +z from the bounds centre, at height centre + 15 clamped to
        /// 5..15. Any centre at y 0 or above therefore gives height 15.
        /// </summary>
        private Vector3 GetTraceCameraPosition(Bounds bbox)
        {
            float _x = bbox.center.x;
            float _y = bbox.center.y + 15f;
            _y = Mathf.Clamp(_y, 5f, 15f);
            float _z = bbox.center.z + 15f;
            return new Vector3(_x, _y, _z);
        }

        /// <summary>
        /// Same side placement as GetFocusePosition; the helper object is destroyed before
        /// returning.
        /// </summary>
        private Vector3 GetTraceCameraPosition(GameObject target)
        {
            GameObject _tempGO = new GameObject("dummyTraceTarget");
            Transform _tempTransform = _tempGO.transform;
            Transform _targetTransform = target.transform;
            _tempTransform.position = _targetTransform.position;
            _tempTransform.forward = _targetTransform.forward;
            _tempTransform.forward.Normalize();
            _tempTransform.Rotate(0f, 90f, 0f);
            Vector3 cameraTargetPos = _tempTransform.position + _tempTransform.forward * 15f + new Vector3(0f, 4f, 0f);
            Destroy(_tempGO);
            return cameraTargetPos;
        }

        /// <summary>
        /// Height is fixed at 10. Old style: x centred and z 10 past max z. New style: x pulled
        /// back by 0.8 × half-depth and z 5 past max z, then shifted by -10 in x and -30 in z. A
        /// centre at the origin with max z 10 gives (-18, 10, -15).
        /// </summary>
        private Vector3 GetFocusCameraPosition(Bounds bbox)
        {
            float _x;
            if (IsOldStyle)
            {
                _x = bbox.center.x;
            }
            else
            {
                _x = bbox.center.x - (bbox.max.z - bbox.center.z) * 0.8f;
            }
            float _y = 10f;
            float _z;
            if (IsOldStyle)
            {
                _z = bbox.max.z + 10f;
            }
            else
            {
                _z = bbox.max.z + 5f;
            }
            if (!IsOldStyle)
            {
                if (_isFocus)
                {
                    _x -= 10;
                    _z -= 30;
                }
            }
            return new Vector3(_x, _y, _z);
        }

        /// <summary>
        /// After a zero-length WaitForSeconds, turns focus mode back on with arrival cleared,
        /// keeping whatever _targets holds.
        /// </summary>
        IEnumerator DelayForSmooth()
        {
            yield return new WaitForSeconds(0f);
            _isFocus = true;
            _rotateAngle.y = 0f;
            _isReached = false;
        }

        #endregion
        #endregion

        #region simple logic
        /// <summary>
        /// Focuses a point through one reused helper object, created on first use. Having only a
        /// Transform, it counts as alive in GetTargetsBounds.
        /// </summary>
        public void OnFocusePosition(Vector3 position)
        {
            if (_dummyTarget == null)
            {
                _dummyTarget = new GameObject("DummyFocusePosition");
            }
            _dummyTarget.transform.position = position;
            OnFocuseTarget(_dummyTarget, false);
        }

        public void OnFocuseTarget(GameObject target)
        {
            OnFocuseTarget(target, false);
        }

        public void OnFocuseTarget(List<GameObject> targets)
        {
            OnFocuseTarget(targets, false);
        }

        /// <summary>
        /// Replaces the focus set and clears any previous mode, offset and arrival. On its next
        /// tick FixedUpdate glides toward the targets, or jumps when isImmediately is true.
        /// </summary>
        public void OnFocuseTarget(List<GameObject> targets, bool isImmediately)
        {
            RestoreOffset();
            ReleaseCamera();
            _targets.AddRange(targets);
            _isFocus = true;
            _rotateAngle.y = 0f;
            _isReached = false;
            _isFocusImmediately = isImmediately;
        }

        public void OnFocuseTarget(GameObject target, bool isImmediately)
        {
            RestoreOffset();
            ReleaseCamera();
            _targets.Add(target);
            CardView cardview = target.GetComponent<CardView>();
            _isFocus = true;
            _rotateAngle.y = 0f;
            _isReached = false;
            _isFocusImmediately = isImmediately;
        }

        /// <summary>
        /// Starts trace mode on one target. FixedUpdate then places the camera beside it each tick
        /// until a drag or a release ends the trace.
        /// </summary>
        public void OnTraceTarget(GameObject target)
        {
            RestoreOffset();
            ReleaseCamera();
            _targets.Add(target);
            CardView cardview = target.GetComponent<CardView>();
            _isTrace = true;
            _rotateAngle.y = 0f;
            _isReached = false;

        }

        bool _isFocus = false;
        bool _isFocusImmediately = false;
        GameObject _dummyTarget = null;
        /// <summary>
        /// Height added to the look-at point in GuardJianGe battles.
        /// </summary>
        public float Look_Y = 5f;
        
        #region simple renge algorithm

        bool _isTrace = false;
        float _timer = 15f;
        float _rotationDir = 1f;

        Vector3 _rotateAngle = Vector3.zero;

        #endregion

        #endregion

        #region simple logic with look up
        private bool _isLookUp = false;

        /// <summary>
        /// Sets the camera once at the card's side, 15 out and 4 up as in GetFocusePosition,
        /// looking at a point 3 above the card. _isLookUp then stops FixedUpdate from moving the
        /// camera until ReleaseCamera clears it. Objects that are not cards are logged and ignored.
        /// </summary>
        public void LookUpToTarget(GameObject target)
        {
            BattleCardModel targetModel = target.GetComponent<BattleCardModel>();
            if (targetModel == null)
            {
                Debug.LogError("Error: Look up to object is not a card!");
                return;
            }
            GameObject dummyGameObject = new GameObject("DummyLookUpTarget");
            Transform dummyTransform = dummyGameObject.transform;
            dummyTransform.position = targetModel.Position;
            dummyTransform.forward = targetModel.Forward;
            dummyTransform.Rotate(0f, 90f, 0f);
            Vector3 cameraTargetPos = dummyTransform.position + dummyTransform.forward * 15f + new Vector3(0f, 4f, 0f);
            Vector3 focusePos = targetModel.Position + new Vector3(0f, 3f, 0f);
            transform.position = cameraTargetPos;
            transform.LookAt(focusePos);
            _isLookUp = true;
        }

        /// <summary>
        /// Returns to army framing: clears every mode flag, resets the rotation side to Red and
        /// empties _targets. A null list is recreated so callers can add to it right after.
        /// </summary>
        public void ReleaseCamera()
        {
            _isTrace = false;
            _isFocus = false;
            _isFocusImmediately = false;
            _isReached = false;
            _rotationDir = 1f;
            _isLookUp = false;
            if (_targets == null)
            {
                _targets = new List<GameObject>();
            }
            if (_targets.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < _targets.Count; i++)
            {
                GameObject target = _targets[i];
                CardView cardview = target.GetComponent<CardView>();
                if (cardview)
                {
                }
            }
            _targets.Clear();
        }
        #endregion

        #region animation logic
        /// <summary>
        /// Each animation method enables the Animator and sets IsInAnimation, which halts
        /// FixedUpdate. In this class only Init clears that flag, while RaiseOnCameraReached turns
        /// the Animator off.
        /// </summary>
        public void OnMyCityGateDestroied()
        {
            _aniCtrl.enabled = true;
            _aniCtrl.Play("GateDestroied");
            IsInAnimation = true;
        }

        public void OnEndlessNextWave()
        {
            _aniCtrl.enabled = true;
            _aniCtrl.Play("EndlessNextWave");
            IsInAnimation = true;
        }

        public void OnBattleCompleted()
        {
            _aniCtrl.enabled = true;
            _aniCtrl.Play("BattleEnd");
            IsInAnimation = true;
        }

        protected virtual void RaiseOnWatchBlueArmies()
        {
            // Runs the Animator at 1.2 speed before notifying listeners.
            GetComponent<Animator>().speed = 1.2f;
            if (WathcBlueArmies != null)
                WathcBlueArmies();
        }

        protected virtual void RaiseOnWatchRedArmies()
        {
            if (WathcRedArmies != null)
                WathcRedArmies();
        }

        /// <summary>
        /// Notifies listeners, then disables the Animator so it stops driving the transform.
        /// </summary>
        protected virtual void RaiseOnCameraReached()
        {
            if (CameraReached != null)
                CameraReached();
            _aniCtrl.enabled = false;
        }

        /// <summary>
        /// A culling mask of 0 renders no layers, leaving only the solid clear colour.
        /// StartUpCamera restores all layers (-1) and the skybox.
        /// </summary>
        protected virtual void ShutDownCamera()
        {
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.cullingMask = 0;
        }

        protected virtual void StartUpCamera()
        {
            camera.clearFlags = CameraClearFlags.Skybox;
            camera.cullingMask = -1;
        }

        /// <summary>
        /// Plays the sound only for the BirdView camera type with sound effects enabled. A clip
        /// that fails to load is skipped.
        /// </summary>
        protected virtual void HawnBurst()
        {
            if (TypeForLevel == LevelCameraType.BirdView)
            {
                if (SoundSystem.GetInstance().IsEnableSoundEffect)
                {
                    var clip = ResourceLoader.LoadSoundFromBuffer("BuildOut/Sounds/UI/HawnSound");
                    if (clip != null)
                    {
                        AudioSource.PlayClipAtPoint(clip, transform.position);
                    }
                }
            }
        }
        #endregion
    }
}
