/*
 * Plays a pawn's legacy Animation clips, and the matching clips on an optional mount object, for
 * the pawn's action states. It also tints materials and runs a per-step scale tween. Callers set
 * State, which records the requested _state. InterStateTransfer then compares it with _interState,
 * the state whose clip was last started, and either cross-fades at once or waits for a one-shot
 * Issue, Repel or Victory clip to finish. It runs on every State set and every FixedUpdate. Init
 * must come first: it supplies the clip names, substitutes the idle clip for missing ones, sets
 * wrap modes and starts the first clip. Dead overrides every other state, and is left only after
 * Revive.
 */
using UnityEngine;
using System.Collections;

using BattleLogic;

public class PawnAnimationController : MonoBehaviour
{
    /// <summary>
    /// Last state requested through State; it may differ from the clip actually playing.
    /// </summary>
    private ActionState _state;
    
    public const float MAX_MOVE_SPEED = 12.0f;
    private float _moveSpeed;

    public const float MAX_AGILE = 0.5f;
    private float _agile;

    private const float kArrowBaseVolectiy = 60f;

    /// <summary>
    /// State whose clips StateChange last cross-faded; InterStateTransfer switches on it.
    /// </summary>
    private ActionState _interState;

    private GameObject _horse;

    private bool _attackReady = true;

    /// <summary>
    /// The current localScale becomes the base that the scale tween multiplies.
    /// </summary>
    void Start()
    {
        if (autoRotate)
        {
            StartCoroutine(startRotate());
        }
        _originalScale = transform.localScale;
    }

    #region 自转效果
    public bool autoRotate = false;
    /// <summary>
    /// Turns 1 degree every 0.02 s, about 50 degrees per second, for as long as the coroutine runs.
    /// </summary>
    IEnumerator startRotate()
    {
        while (true)
        {
            transform.eulerAngles += new Vector3(0, 1, 0);
            yield return new WaitForSeconds(0.02f);
        }
    }
    #endregion

    #region 尺寸缩放动画
    private Vector3 _originalScale;
    private float _scaleStep = 0.1f;
    private float _expectScale = 1.0f;
    private float _currentScale = 1.0f;
    /// <summary>
    /// A general gets 3, a Knight 1.6 and any other pawn 2. _originalScale is reset too, so later
    /// ScaleTo factors are relative to this size. Init and PawnKindBig must be set first, since
    /// this reads them.
    /// </summary>
    public float InitScaleForBattle()
    {
        float newScale = 1f;
        if (_isGeneral)
        {
            newScale = 3f;
        }
        else if (_kindBig == CardKindBig.Knight)
        {
            newScale = 1.6f;
        }
        else
        {
            newScale = 2f;
        }

        transform.localScale = Vector3.one * newScale;
        _originalScale = transform.localScale;

        return newScale;
    }
    /// <summary>
    /// Sets a per-second rate for FixedUpdate. Going from 1 to 1.5 over 0.5 s gives a step of 1; at
    /// 0.02 s per step, the tween snaps to 1.5 once it comes within 0.1.
    /// </summary>
    public void ScaleTo(float scaleFactor, float time)
    {
        _expectScale = scaleFactor;
        _scaleStep = (_expectScale - _currentScale) / time;
    }
    #endregion
    #region Shader设置
    /// <summary>
    /// true selects the transparent shader and sets the main colour; false selects the additive
    /// shader and tints it through _TintColor.
    /// </summary>
    private void SetShader(bool isOriginal, Color c)
    {
        string shaderName = string.Empty;
        if (isOriginal)
            shaderName = "Effect/Unlit/TransparentCullOff";
        else
            shaderName = "Unlit/Additive Colored";

             Renderer[] renderers = GetComponentsInChildren<Renderer>();
             for (int i = 0; i < renderers.Length; ++i)
             {
                 if (renderers[i].material != null)
                 {
                     renderers[i].material.shader = Shader.Find(shaderName);
                     if (isOriginal)
                     {
                         renderers[i].material.color = c;
                     }
                     else
                     {
                         renderers[i].material.SetColor("_TintColor", c);
                     }
                 }
             }
    }
    /// <summary>
    /// White and Red use the additive glow; Black, Gray, Origin and Green keep the transparent
    /// shader with a main colour, and Origin's white leaves the texture untinted. Red's 112/255
    /// green, about 0.44, gives orange.
    /// </summary>
    public PawnColorType pawnColorType
    {
        set
        {
            Color kColor = new Color(1, 1, 1);
            switch (value)
            {
                case PawnColorType.Black:
                    kColor = new Color(0, 0, 0);
                    SetShader(true, kColor);
                    break;

                case PawnColorType.Gray:
                    kColor = new Color(0.3f, 0.3f, 0.3f);
                    SetShader(true, kColor);
                    break;

                case PawnColorType.Origin:
                    kColor = new Color(1, 1, 1);
                    SetShader(true, kColor);
                    break;

                case PawnColorType.White:
                    kColor = new Color(1, 1, 1);
                    SetShader(false, kColor);
                    break;
                case PawnColorType.Red:
                    kColor = new Color(1, 112 / 255f, 0);
                    SetShader(false, kColor);
                    break;
                case PawnColorType.Green:
                    kColor = new Color(171 / 255f, 253 / 255f, 0);
                    SetShader(true, kColor);
                    break;

                default:
                    break;
            }
        }
    }
    #endregion
    private CardKindBig _kindBig;
    /// <summary>
    /// Read only by InitScaleForBattle.
    /// </summary>
    public CardKindBig PawnKindBig
    {
        set
        {
            _kindBig = value;
        }
    }

    #region Action procession
    /// <summary>
    /// Role clip names set by Init; after Init, SetWrapMode has replaced any null name with the
    /// idle clip name.
    /// </summary>
    private string _animIdle;
    private string _animRun;
    private string _animAtk;
    private string _animDead;
    private string _animRepel;
    private string _animVictory;
    private string _animIssue;

    /// <summary>
    /// Default mount clip names; Init overrides only the issue clip. StateChange pairs Victory with
    /// the mount's idle clip.
    /// </summary>
    private string _horseIdle = "idle";
    private string _horseRun = "run";
    private string _horseAtk = "attack";
    private string _horseDead = "die";
    private string _horseRepel = "rep";
    private string _horseVictory;
    private string _horseIssue = "issue";

    private bool _isGeneral = false;
    /// <summary>
    /// One-shot flag that the Dead branch of InterStateTransfer consumes.
    /// </summary>
    private bool _revived = false;
    /// <summary>
    /// Pausing stops clips only after this is set.
    /// </summary>
    private bool _isBattleStarted = false;

    /// <summary>
    /// get the curr state of this animation player
    /// </summary>
    public ActionState State
    {
        get { return _state; }

        // Evaluates the transition right away instead of waiting for the next FixedUpdate.
        set
        {
            _state = value;
            InterStateTransfer();
        }
    }

    /// <summary>
    /// Plays a clip directly, without changing either state. After Init, the repel name is never
    /// null unless the idle name is, so the death fallback is mostly reached before Init.
    /// </summary>
    public void OnAttacked()
    {
        if (_animRepel != null)
        {
            CrossFadeComs(_animRepel, _horseRepel);
        }
        else
        {
            CrossFadeComs(_animDead, _horseDead); 
        }
    }

    public float MoveSpeed
    {
        get { return _moveSpeed; }

        // The stored value does not scale the clip; both run clips are set back to normal playback
        // speed.
        set
        {
            _moveSpeed = value;
            SetMoveSpeedComs(_animRun, _horseRun);
        }
    }

    public float Agile
    {
        get { return _agile; }

        set
        {
            _agile = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether anim is still playing? isPlaying
    /// </summary>
    public bool IsPlaying
    {
        get { return animation.isPlaying; }
    }

    /// <summary>
    /// Idle is configured first, so the later fallbacks copy a name whose wrap mode is already
    /// Loop. isAtakLoop chooses between a looping and a one-shot attack. _state becomes Idle, but
    /// StateChange plays whatever _interState already holds, since Init does not reset it.
    /// </summary>
    public void Init( bool isGeneral, GameObject horse,  string animIdle, string animdRun, string animAtk, string animDead, string animRepel, string animVictory, string animIssue, string horseIssue, bool isAtakLoop = true  )
    {
        _isGeneral = isGeneral;

        _horse = horse;

        _animIdle = animIdle;
        _animRun = animdRun;
        _animAtk = animAtk;
        _animDead = animDead;
        _animRepel = animRepel;
        _animVictory = animVictory;
        _animIssue = animIssue;

        _horseIssue = horseIssue;

        _state = ActionState.Idle;

        SetWrapMode(ref _animIdle, ref _horseIdle, WrapMode.Loop);
        SetWrapMode(ref _animRun, ref _horseRun, WrapMode.Loop);
        SetWrapMode(ref _animAtk, ref _horseAtk, isAtakLoop ? WrapMode.Loop : WrapMode.Once);
        SetWrapMode(ref _animDead, ref _horseDead, WrapMode.Once);
        SetWrapMode(ref _animRepel, ref _horseRepel, WrapMode.Once);
        SetWrapMode(ref _animVictory, ref _horseVictory, WrapMode.Once);
        SetWrapMode(ref _animIssue, ref _horseIssue, WrapMode.Once);
        
        StateChange();
    }
    /// <summary>
    /// A null role name is replaced through ref with the idle name, and its wrap mode is left
    /// alone. A named clip that is missing only logs an error. The mount part runs only when both
    /// the mount and the name exist.
    /// </summary>
    private void SetWrapMode(ref string animRole, ref string animHorse, WrapMode mode)
    {
        if (animRole == null)
        {
            animRole = _animIdle;
        }
        else if (animation != null && animation[animRole] != null)
        {
            animation[animRole].wrapMode = mode;
        }
        else
        {
            Debug.LogError("anim err!");
        }

        if (_horse != null && animHorse != null)
        {
            if (animHorse == null)
            {
                animHorse = _horseIdle;
            }
            else if (_horse.animation != null && _horse.animation[animHorse] != null)
            {
                _horse.animation[animHorse].wrapMode = mode;
            }
            else
            {
                Debug.LogError("anim err! 此马没有动画组件，或者动画组件上没有此动画：" + animHorse);
            }
        }

    }

    /// <summary>
    /// Text trail of each internal state played, e.g. "Idle-&gt;Move-&gt;".
    /// </summary>
    private string _stateTransferRecord;
    /// <summary>
    /// State of the last role clip cross-faded; the Move and Dead branches inspect its clip name.
    /// </summary>
    private AnimationState _currentState;


    /// <summary>
    /// On the next evaluation the Dead branch jumps to whatever _state holds.
    /// </summary>
    public void Revive()
    {
        _revived = true;
    }

    #region 战斗中处于暂停与播放
    public void OnBattleStarted()
    {
        _isBattleStarted = true;
    }
    #endregion

    /// <summary>
    /// Cross-fades the role and mount clips that belong to _interState.
    /// </summary>
    private void StateChange()
    {
        _stateTransferRecord += _interState.ToString() + "->";

        switch (_interState)
        {
            case ActionState.Idle:
                CrossFadeComs(_animIdle, _horseIdle);

                break;

            case ActionState.Attack:
                CrossFadeComs(_animAtk, _horseAtk);

                break;

            case ActionState.Move:
                CrossFadeComs(_animRun, _horseRun);
 
                break;

            case ActionState.Dead:
                CrossFadeComs(_animDead, _horseDead);
                break;

            case ActionState.Repel:
                CrossFadeComs(_animRepel, _horseRepel);

                break;

            case ActionState.Victory:
                CrossFadeComs(_animVictory, _horseIdle);
                break;

            case ActionState.Issue:
                CrossFadeComs(_animIssue, _horseIssue);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The order of the checks sets the priority. Dead comes first, then Issue, Repel and Victory,
    /// then pause, then the remaining states. Idle, Move and Attack give way immediately, while
    /// Issue, Repel and Victory wait until their role clip stops.
    /// </summary>
    private void InterStateTransfer()
    {
        switch (_interState)
        {
            #region idle -> ...
            case ActionState.Idle:
                if (_state == ActionState.Dead)
                {
                    _interState = ActionState.Dead;
                    StateChange();
                }
                else if (_state == ActionState.Issue)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (_state == ActionState.Repel )
                {
                    _interState = ActionState.Repel;
                    StateChange();
                }
                else if (_state == ActionState.Victory)
                {
                    _interState = ActionState.Victory;
                    StateChange();
                }
                else if (BattleFieldUIController.isPause && _isBattleStarted)
                {
                    animation.Stop();
                }
                else if (_state == ActionState.Attack)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (_state == ActionState.Move)
                {
                    _interState = _state;
					StateChange();
                }
                else
                {
                    // A repeated Idle restarts the clip only when nothing is playing.
                    _interState = ActionState.Idle;
                    if (!animation.isPlaying)
                    {
                        StateChange();
                    }
                }
                break;
            #endregion

            #region move -> ...
            case ActionState.Move:
                if (_state == ActionState.Dead)
                {
                    _interState = ActionState.Dead;
                    StateChange();
                }
                else if (_state == ActionState.Issue)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (_state == ActionState.Repel)
                {
                    _interState = ActionState.Repel;
                    StateChange();
                }
                else if (_state == ActionState.Victory)
                {
                    _interState = ActionState.Victory;
                    StateChange();
                }
                else if (BattleFieldUIController.isPause && _isBattleStarted)
                {
                    animation.Stop();
                }
                else if (_state == ActionState.Attack)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (_state == ActionState.Idle)
                {
                    _interState = _state;
					StateChange();
                }
                else
                {
                    _interState = ActionState.Move;
                    if (!animation.isPlaying)
                    {
                        StateChange();
                    }
                    else if (!_currentState.clip.name.Contains("run"))
                    {
                        StateChange();
                    }
                }
                break;
            #endregion

            #region attack -> ...
            case ActionState.Attack:
                if (_state == ActionState.Dead)
                {
                    _interState = ActionState.Dead;
                    StateChange();
                }
                else if (_state == ActionState.Issue)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (_state == ActionState.Repel)
                {
                    _interState = ActionState.Repel;
                    StateChange();
                }
                else if (_state == ActionState.Victory)
                {
                    _interState = ActionState.Victory;
                    StateChange();
                }
                else if (BattleFieldUIController.isPause && _isBattleStarted)
                {
                    animation.Stop();
                }
                else if (_state == ActionState.Move)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (_state == ActionState.Idle)
                {
                    _interState = _state;
					StateChange();
                }
                else
                {
                    _interState = ActionState.Attack;
                    // When the attack wraps Once, the clip replays each time it ends, for as long
                    // as Attack stays requested.
                    if (!animation.isPlaying)
                    {
                        StateChange();
                    }
                }
                break;
            #endregion

            #region issue -> ...
            case ActionState.Issue:
                if (_state == ActionState.Dead)
                {
                    _interState = ActionState.Dead;
                    StateChange();
                }
                else if (IsPlayingForState( _interState) == false)
                {
                    if (_state == ActionState.Repel)
                    {
                        _interState = ActionState.Repel;
                        StateChange();
                    }
                    else if (_state == ActionState.Victory)
                    {
                        _interState = ActionState.Victory;
                        StateChange();
                    }
                    else if (_state == ActionState.Attack)
                    {
                        _interState = _state;
                        StateChange();
                    }
                    else if (_state == ActionState.Move)
                    {
                        _interState = _state;
						StateChange();
                    }
                    else if (_state == ActionState.Idle)
                    {
                        _interState = _state;
						StateChange();
                    }
                }
                break;
            #endregion

            #region repel -> ...
            case ActionState.Repel:
                if (_state == ActionState.Dead)
                {
                    _interState = ActionState.Dead;
                    StateChange();
                }
                else if (_state == ActionState.Issue)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (IsPlayingForState( _interState) == false)
                {
                    if (_state == ActionState.Victory)
                    {
                        _interState = ActionState.Victory;
                        StateChange();
                    }
                    else if (_state == ActionState.Attack)
                    {
                        _interState = _state;
                        StateChange();
                    }
                    else if (_state == ActionState.Move)
                    {
                        _interState = _state;
						StateChange();
                    }
                    else if (_state == ActionState.Idle)
                    {
                        _interState = _state;
						StateChange();
                    }
                }
                break;
            #endregion

            #region dead -> ...
            case ActionState.Dead:
                // Leaving Dead needs Revive. If _state is still Dead at that point, the death clip
                // simply plays again.
                if (_revived)
                {
                    _revived = false;
                    _interState = _state;
                    StateChange();
                }
                else if (_state == ActionState.Dead)
                {
                    // Replays death if another clip was cross-faded over it, judged by the words
                    // die or dead in the clip name.
                    if (!_currentState.clip.name.Contains("die") && !_currentState.clip.name.Contains("dead"))
                    {
                        StateChange();
                    }
                }

                break;
            #endregion

            #region victory -> ...
            case ActionState.Victory:
                if (_state == ActionState.Dead)
                {
                    _interState = ActionState.Dead;
                    StateChange();
                }
                else if (_state == ActionState.Issue)
                {
                    _interState = _state;
                    StateChange();
                }
                else if (IsPlayingForState(_interState) == false)
                {
                    if (_state == ActionState.Repel)
                    {
                        _interState = ActionState.Repel;
                        StateChange();
                    }
                    else if (_state == ActionState.Attack)
                    {
                        _interState = _state;
                        StateChange();
                    }
                    else if (_state == ActionState.Move)
                    {
                        _interState = _state;
						StateChange();
                    }
                    else if (_state == ActionState.Idle)
                    {
                        _interState = _state;
						StateChange();
                    }
                    else if (_state == ActionState.Victory)
                    {
                        _interState = ActionState.Victory;
                        StateChange();
                    }
                }
                break;
            #endregion
            default:
                break;
        }
    }
    private bool IsPlayingForState(ActionState state)
    {
        switch (state)
        {
            case ActionState.Idle:
                return animation.IsPlaying(_animIdle);

            case ActionState.Attack:
                if (_animAtk.Contains("idle"))
                {
                    return false;
                }
                else
                {
                    return animation.IsPlaying(_animAtk);
                }

            case ActionState.Move:
                if (_animRun.Contains("idle"))
                {
                    return false;
                }
                else
                {
                    return animation.IsPlaying(_animRun);
                }

            case ActionState.Dead:
                return animation.IsPlaying(_animDead);

            case ActionState.Repel:
                if (_animRepel.Contains("idle"))
                {
                    return false;
                }
                else
                {
                    return animation.IsPlaying(_animRepel);
                }

            case ActionState.Victory:
                if (_animVictory.Contains("idle"))
                {
                    return false;
                }
                else
                {
                    return animation.IsPlaying(_animVictory);
                }

            case ActionState.Issue:
                if (_animIssue.Contains("idle"))
                {
                    return false;
                }
                else
                {
                    return animation.IsPlaying(_animIssue);
                }

            default:
                return false;
        }
    }
    /// <summary>
    /// Plays the attack without changing _state or _interState, so the next InterStateTransfer can
    /// replace it; in the Move state, for example, the run clip comes back.
    /// </summary>
    public void Attack()
    {
            CrossFadeComs(_animAtk, _horseAtk);
    }
    #endregion
    #region not in use
    private void SetAtkSpeed(string animRole, string animHorse, float v)
    {
        animation[animRole].speed = animation[animRole].length * v / 0.5f;

        if (_horse != null && animHorse != null)
        {
            _horse.animation[animHorse].speed = _horse.animation[animHorse].length * v / 0.5f;
        }
    }
    #endregion
    /// <summary>
    /// Sets both run clips to normal playback speed; the mount part needs both the mount and its
    /// clip name.
    /// </summary>
    private void SetMoveSpeedComs( string animRole, string animHorse )
    {
        animation[animRole].speed = 1f;

        if (_horse != null && animHorse != null)
        {
            _horse.animation[animHorse].speed = 1f;
        }
    }

    /// <summary>
    /// The role clip's AnimationState is kept for the name checks; a missing clip logs an error and
    /// leaves it null.
    /// </summary>
    private void CrossFadeComs(string animRole, string animHorse)
    {
        animation.CrossFade(animRole);
        
        _currentState = animation[animRole];
        if (_currentState == null)
        {
            Debug.LogError("没有这个动作：" + animRole);
        }

        if (_horse != null && animHorse != null)
        {
            _horse.animation.CrossFade(animHorse);
        }
    }

    /// <summary>
    /// Re-evaluating every physics step is what moves the controller on once a one-shot clip has
    /// finished.
    /// </summary>
    void FixedUpdate()
    {
        InterStateTransfer();

        #region 尺寸缩放动画的Update每一帧
        if (_currentScale != _expectScale)
        {
            // Moves by the rate from ScaleTo and snaps within 0.1 of the goal; the scale is
            // applied relative to _originalScale.
            _currentScale += _scaleStep * Time.fixedDeltaTime;
            float diff = Mathf.Abs(_currentScale - _expectScale);
            if (diff <= 0.1f)
            {
                _currentScale = _expectScale;
            }

            transform.localScale = _originalScale * (_currentScale);
        }
        #endregion
    }
}
