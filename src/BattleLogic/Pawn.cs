/*
 * Drives one battle pawn each physics step in one of three modes, checked in priority order: a
 * falling death arc after FlyLikePopcornAndGotoHell, a chase toward a traced object or position
 * that ends in an attack, or steering to its slot object targetObj. init caches the transform and
 * the PawnAnimationController, and it must run before the first FixedUpdate. The State setter and
 * FixedUpdate share _isMoving and _state, so most actions requested while the pawn is still
 * travelling are held back until it reaches its slot. onFinishTraceTarget reports the end of a
 * trace, whether by arrival, loss of the target or the pawn's own death.
 */
using UnityEngine;

using BattleLogic;

namespace BattleLogic
{
public class Pawn : MonoBehaviour
{
    /// <summary>
    /// Slot object the pawn steers to when it is not dead or tracing; Teleport snaps to it, and
    /// when it is null FixedUpdate steers toward the world origin.
    /// </summary>
    public GameObject targetObj;

    private bool _isGeneral = false;
    /// <summary>
    /// Generals are not thrown by FlyLikePopcornAndGotoHell, so they never enter the falling death
    /// branch of FixedUpdate.
    /// </summary>
    public bool isGeneral { set { _isGeneral = value; } get { return _isGeneral; } }

    private float _speedMax;
    /// <summary>
    /// Write-only base speed: formation movement uses it directly, and tracing uses half of it.
    /// </summary>
    public float SpeedMax
    {
        set { _speedMax = value; }
    }

    public Vector2 Coordinary;
	
    private Phalanx _owner;			// the phalanx which this pawn belongs to

    private bool _isDead = false;		// Is dead?
    private bool _isDestroyed = false;
    private Vector3 _curSpeed = Vector3.zero;	// The velocity for this frame when he is dead
    
    private Transform _transform;
	
    /// <summary>
    /// Scratch colour reused by IsInvisible for each renderer; only its alpha differs between the
    /// two branches.
    /// </summary>
    private Color _childColor = new Color();

    private PawnAnimationController _aniCtrl;
    

    public delegate void OnFinishTraceTarget(Pawn pawnCtrl);
    public event OnFinishTraceTarget onFinishTraceTarget;

    /// <summary>
    /// Resets the death flags so a reused pawn moves again, and caches the components that
    /// FixedUpdate's death and formation branches read.
    /// </summary>
    public void init(Phalanx pha, GameObject target)
    {
        _transform = transform;
        _owner = pha;
        targetObj = target;
        _isDead = false;
        _isDestroyed = false;
        _aniCtrl = GetComponent<PawnAnimationController>();
    }

    private Quaternion _qTarget;
    private Vector3 _lookTarget;

    /// <summary>
    /// Write-only; it stores a ground-level point (y forced to 0) at the given object's position,
    /// which the pawn turns to face once it has settled in its slot.
    /// </summary>
    public GameObject Target
    {
        set 
        {
            Vector3 vec = value.transform.position - transform.position;
            vec.Normalize();
            _qTarget = Quaternion.LookRotation(vec);

            _lookTarget = new Vector3(value.transform.position.x, 0, value.transform.position.z);
        }
    }
    
    #region random search
    private GameObject SearchEnemyPawn(GameObject enemyArmy)
    {
        Vector3 targetPos = enemyArmy.transform.position;
        Vector3 pawnPos = transform.position;

        return null;
    }
    private void MoveToEnemyPawn()
    {

    }
    #endregion

    #region 隐形忍术
    /// <summary>
    /// Setting true gives every child material that has _Color an alpha of 0.51, and setting false
    /// gives it 1; RGB is kept. Renderer.material makes a per-renderer material instance, so other
    /// pawns are not affected.
    /// </summary>
    public bool IsInvisible
    {
        set
        {
            if ( value )
            {
                Renderer[] childs = gameObject.GetComponentsInChildren<Renderer>();
                foreach (Renderer r in childs)
                {
                    if(r != null)
                    if(r.material.HasProperty("_Color"))
                    { 
                          _childColor.r = r.material.color.r;
                          _childColor.g = r.material.color.g;
                          _childColor.b = r.material.color.b;
                          _childColor.a = 0.51f;
                          r.material.color = _childColor;
                    }
                }
            }
            else
            {
                Renderer[] childs = gameObject.GetComponentsInChildren<Renderer>();
                foreach(Renderer r in childs)
                {
                     if(r != null)
                     if(r.material.HasProperty("_Color"))
                     {
                        _childColor.r = r.material.color.r;
                        _childColor.g = r.material.color.g;
                        _childColor.b = r.material.color.b;
                        _childColor.a = 1.0f;
                        r.material.color = _childColor;
                     }

                }
            }
        }
    }
    #endregion

    #region 死了就要死的漂亮
    /// <summary>
    /// Non-generals are marked dead and given a random per-step launch displacement: x and z in
    /// -2..2, y 1.5, all scaled by 0.2..0.4, so the upward part is 0.3..0.6 per step. The 1-unit
    /// lift keeps a pawn that starts on the ground above FixedUpdate's 0.5 landing height.
    /// </summary>
    public void FlyLikePopcornAndGotoHell()
    {
        if( !isGeneral )
        {
            _isDead = true;
            Vector3 speed = new Vector3(Random.Range(-2.0F, 2.0F), 1.5F, Random.Range(-2.0F, 2.0F));
            speed *= Random.Range(0.2F, 0.4F);
            _curSpeed = speed;

            _transform.Translate(new Vector3(0, 1, 0));
        }
        
    }
    public bool IsDead()
    {
        return _isDead;
    }
    #endregion 

    #region 追踪 - 扭头就走, 有一追一，见好就收，稳准快
    /// <summary>
    /// Gates the trace branch of FixedUpdate; only TraceTarget sets it.
    /// </summary>
    private bool _needTraceTarget = false;
    private GameObject _traceTarget = null;
    /// <summary>
    /// Created lazily and then moved for each TracePosition call; it is parented to the pawn's
    /// parent, not to the pawn.
    /// </summary>
    private GameObject _tempTarget = null;
    /// <summary>
    /// Reuses one sibling object as a movable target. It does not set _needTraceTarget, so it only
    /// takes effect if a trace is already active.
    /// </summary>
    public void TracePosition(Vector3 targetPosition)
    {
        if (_tempTarget == null)
        {
            _tempTarget = new GameObject("tempTargetForPawn");
            _tempTarget.transform.parent = transform.parent;
        }

        _tempTarget.transform.position = targetPosition;

        _traceTarget = _tempTarget;
    }

    /// <summary>
    /// The chase itself happens in FixedUpdate at half of SpeedMax.
    /// </summary>
    public void TraceTarget(GameObject target)
    {
        _needTraceTarget = true;
        _traceTarget = target;
    }
    public void StopTrace()
    {
        _needTraceTarget = false;
        _traceTarget = null;
    }
    #endregion

    public void Teleport()
    {
        if (targetObj != null)
        {
            transform.position = targetObj.transform.position;
        }
    }

    /// <summary>
    /// Stores the requested action. The controller is fetched here if it is missing, because this
    /// setter can run before init.
    /// </summary>
    public ActionState State
    {
        set
        {
            _state = value;

            if (_aniCtrl == null)
            {
                _aniCtrl = GetComponent<PawnAnimationController>();
            }

            // Dead, Repel and Victory always reach the animation; any other state is held while
            // travelling, and the run clip is kept instead. FixedUpdate applies the stored _state
            // on arrival.
            if (value != ActionState.Dead && value != ActionState.Repel && value != ActionState.Victory)
            {
                if (_isMoving)
                {
                    if (_aniCtrl.State != ActionState.Move)
                    {
                        _aniCtrl.State = ActionState.Move;
                    }

                    return;
                }
            }

            _aniCtrl.State = value;
        }
    }

    private bool _isMoving = false;
    private ActionState _state;
    
    /// <summary>
    /// Death takes precedence over tracing, and tracing takes precedence over formation movement;
    /// each branch returns.
    /// </summary>
    void FixedUpdate()
    {
        if ( _isDead )
        {
            // Once the pawn falls to 0.5 or lower it is put on the ground and destroyed.
            // _isDestroyed stops a second Destroy in later steps before Unity removes the object,
            // and any active trace is reported as finished.
            if (_transform.position.y <= 0.5f)
            {
                Vector3 changeHeight = _transform.position;
                changeHeight.y = 0f;
                _transform.position = changeHeight;

                if( !_isDestroyed )
                {
                    Destroy(gameObject);
                    _isDestroyed = true;

                    if (_needTraceTarget)
                    {
                        RaiseOnFinishTraceTarget();
                        StopTrace();
                    }
                }

            }
            else
            {
                // Gravity of -2 per second squared changes the per-step displacement. With a
                // fixedDeltaTime of 0.02, y drops by 0.04 per step, so a launch of 0.4 turns
                // downward after 10 steps.
                _curSpeed += kGravityAcc * Time.fixedDeltaTime;
                _transform.Translate(_curSpeed);
            }
            
            return;
        }

        if( _needTraceTarget)
        {
            if (_traceTarget)
            {
                Pawn ctrl = _traceTarget.GetComponent<Pawn>();
                // Only a pawn, or the temporary position object, can be chased; any other object
                // ends the trace at once.
                if (ctrl != null || _traceTarget == _tempTarget)
                {
                    if (ctrl == null || !ctrl.IsDead())
                    {
                        PawnAnimationController anictrl = GetComponent<PawnAnimationController>();
                        // Arrival radius is 2.5 or 1.3 steps of travel. For example, SpeedMax 10
                        // and a step of 0.02 give a speed of 5 and a threshold of 0.13, so the 2.5
                        // radius is the one that applies.
                        float traceSpeedMove = _speedMax * 0.5f;
                        float distance = Vector3.Distance(_traceTarget.transform.position, transform.position);
                        float moveDisOneFrame = Time.fixedDeltaTime * traceSpeedMove * 1.3f;
                        if ( distance <= 2.5f || distance <= moveDisOneFrame )
                        {
                            RaiseOnFinishTraceTarget();
                            StopTrace();

                            // Plays the attack clip directly, without changing the controller's
                            // State.
                            anictrl.Attack();
                            return;
                        }

                        if (anictrl.State != ActionState.Move)
                        {
                            anictrl.State = ActionState.Move;
                        }

                        transform.LookAt(_traceTarget.transform.position);
                        Vector3 direction = _traceTarget.transform.position - transform.position;
                        direction.Normalize();

                        transform.position += Time.fixedDeltaTime * traceSpeedMove * direction;

                        return;
                    }
                    else
                    {
                        // A dead, destroyed or non-pawn target (other than a traced position) ends
                        // the trace the same way as arrival; StopTrace below clears it.
                        RaiseOnFinishTraceTarget();
                    }
                }
                else
                {
                    RaiseOnFinishTraceTarget();
                }
            }
            else
            {
                RaiseOnFinishTraceTarget();
            }

            StopTrace();
            return;
        }

        // When this flag is set, the pawn stays where it is instead of returning to its slot.
        if (BattleOption.NeedOutOfOrderWhenAtk)
        {
            return;
        }

        Vector3 target = (targetObj != null ? targetObj.transform.position : Vector3.zero);
        transform.LookAt(target);

        transform.forward.Normalize();
        float distanceToTarget = Vector3.Distance(transform.position, target);
        
        // Far pawns rush: for SpeedMax 8, any distance over 4 gives speed 2×distance (10 gives
        // 20), capped at 100. Closer distances keep SpeedMax, since the middle branch assigns the
        // same value.
        float speedMove = _speedMax;
        if (distanceToTarget > _speedMax / 2.0f)
        {
            speedMove = distanceToTarget * 2.0f;
            if (speedMove > 100f)
                speedMove = 100f;
        }
        else if (distanceToTarget > _speedMax / 6.0f)
        {
            speedMove = _speedMax;
        }
        

        // Moving continues only while the target is farther than one step and farther than 0.5;
        // otherwise the pawn snaps into place.
        if (distanceToTarget > speedMove * Time.fixedDeltaTime && distanceToTarget > 0.5f)
        {
            _isMoving = true;

            if (_aniCtrl.State != ActionState.Move)
            {
                _aniCtrl.State = ActionState.Move;
            }
        }
        else
        {
            // On arrival the pawn faces _lookTarget, clears _isMoving so the State setter stops
            // holding actions back, and plays the stored _state.
            transform.LookAt(_lookTarget);

            _aniCtrl.MoveSpeed = _speedMax;
            _isMoving = false;

            if (_aniCtrl.State != _state)
            {
                _aniCtrl.State = _state;
            }
            
            transform.position = (targetObj != null ? targetObj.transform.position : Vector3.zero);
            return;
        }

        // forward was just aimed at the target by LookAt.
        transform.position += transform.forward * Time.fixedDeltaTime * speedMove;
	}

    #region private variables
    /// <summary>
    /// Downward acceleration per second squared for the death fall.
    /// </summary>
    private Vector3 kGravityAcc = new Vector3(0.0f, -2.0f, 0.0f);
    #endregion

    /// <summary>
    /// The temporary target is a sibling, so it would not be destroyed along with the pawn.
    /// </summary>
    private void OnDestroy()
    {
        if (_tempTarget != null)
        {
            Destroy(_tempTarget);
        }
    }

    /// <summary>
    /// Called at the end of every trace: arrival, a lost or dead target, or the pawn's own landing
    /// after death.
    /// </summary>
    private void RaiseOnFinishTraceTarget()
    {
        if (onFinishTraceTarget != null)
        {
            onFinishTraceTarget(this);
        }
    }

}
}
