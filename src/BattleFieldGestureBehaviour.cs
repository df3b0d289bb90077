/*
 * Relays touch gestures from the FingerGestures library to this class's own static events, so
 * other code can subscribe here rather than to the library. Each enabled instance hooks the
 * library in OnEnable and unhooks in OnDisable. Every forwarding handler first asks
 * FilterOutThisGesture, which reads one static flag that all instances share and that StopService
 * and StartService toggle. While the flag is false, gestures still arrive but are dropped, not
 * queued. Because the events are static, two enabled instances forward each gesture twice.
 */
using UnityEngine;

public class BattleFieldGestureBehaviour : MonoBehaviour {

    #region Members

    /// <summary>
    /// Starts true, so gestures are forwarded from the first enable without any StartService call.
    /// Because the flag is static, stopping it silences every instance at once.
    /// </summary>
    private static bool _isServiceStart = true;

    #endregion

    #region Delegates

    public delegate void OnFingerDown(int fingerIndex, Vector2 fingerPos);
    public delegate void OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void OnFingerDragEnd(int fingerIndex, Vector2 fingerPos);
    public delegate void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void OnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

    #endregion

    #region Events

    /// <summary>
    /// Static events belong to the class, not an instance, so subscriptions persist across
    /// instances. Subscribers receive nothing while no instance is enabled, since nothing is then
    /// hooked to the library.
    /// </summary>
    public static event OnFingerDown onFingerDown;
    public static event OnFingerUp onFingerUp;
    public static event OnFingerDragBegin onFingerDragBegin;
    public static event OnFingerDragMove onFingerDragMove;
    public static event OnFingerDragEnd onFingerDragEnd;
    public static event OnPinchBegin PinchBeginEvent;
    public static event OnPinchBegin PinchEndEvent;
    public static event OnPinchMove PinchMoveEvent;

    #endregion

    #region Service public

    /// <summary>
    /// Takes effect at the next gesture callback. A drag or pinch already under way stops reporting
    /// midway, so subscribers may see a begin with no matching end.
    /// </summary>
    public static void StopService()
    {
        _isServiceStart = false;
    }

    public static void StartService()
    {
        _isServiceStart = true;
    }

    #endregion

    #region Service private

    private void OnEnable()
    {
        RegisterBattleGesture();
    }

    private void OnDisable()
    {
        UnRegisterBattleGesture();
    }

    #endregion

    #region Event Register
    /// <summary>
    /// Called from OnEnable. Each finger and pinch handler attached here checks the stop flag
    /// before forwarding.
    /// </summary>
    void RegisterBattleGesture()
    {

        FingerGestures.OnFingerDown += HandleFingerGesturesOnFingerDown;
        FingerGestures.OnFingerUp += HandleFingerGesturesOnFingerUp;
        FingerGestures.OnFingerDragBegin += HandleFingerGesturesOnFingerDragBegin;
        FingerGestures.OnFingerDragMove += HandleFingerGesturesOnFingerDragMove;
        FingerGestures.OnFingerDragEnd += HandleFingerGesturesOnFingerDragEnd;
        
        FingerGestures.OnPinchBegin += HandleOnPinchBegin;
        FingerGestures.OnPinchEnd += HandleOnPinchEnd;
        FingerGestures.OnPinchMove += HandleOnPinchMove;//returns a delta
        FingerGestures.OnFingerSwipe += HandleOnFingerSwipe;
    }

    void HandleOnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
      
    }

    /// <summary>
    /// The delta from the library is passed on unchanged, so any scaling or clamping is left to
    /// subscribers.
    /// </summary>
    void HandleOnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (FilterOutThisGesture()) return;
          
        if(PinchMoveEvent!=null) { PinchMoveEvent(fingerPos1, fingerPos2, delta); }
    }

    void HandleOnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        if (FilterOutThisGesture()) return;

        if (PinchEndEvent != null) { PinchEndEvent(fingerPos1, fingerPos2); }
    }

    void HandleOnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        if (FilterOutThisGesture()) return;

        if (PinchBeginEvent != null) { PinchBeginEvent(fingerPos1, fingerPos2); }
    }

    /// <summary>
    /// Called from OnDisable. Detaching the finger and pinch handlers stops the library from
    /// invoking methods on a disabled or destroyed instance.
    /// </summary>
    private void UnRegisterBattleGesture()
    {
        FingerGestures.OnFingerDown -= HandleFingerGesturesOnFingerDown;
        FingerGestures.OnFingerUp -= HandleFingerGesturesOnFingerUp;
        FingerGestures.OnFingerDragBegin -= HandleFingerGesturesOnFingerDragBegin;
        FingerGestures.OnFingerDragMove -= HandleFingerGesturesOnFingerDragMove;
        FingerGestures.OnFingerDragEnd -= HandleFingerGesturesOnFingerDragEnd;
        FingerGestures.OnPinchBegin -= HandleOnPinchBegin;
        FingerGestures.OnPinchEnd -= HandleOnPinchEnd;
        FingerGestures.OnPinchMove -= HandleOnPinchMove;
    }

    #endregion

    #region Handle Delegation

    /// <summary>
    /// Check if this panel can accept the gesture
    /// </summary>
    bool FilterOutThisGesture()
    {
        // Returns true, meaning drop the gesture, only when StopService has cleared the flag.
        // Nothing here depends on which instance is asking.
        if (!_isServiceStart)
            return true;

        return false;
    }

    void HandleFingerGesturesOnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        if (FilterOutThisGesture()) return;
        
        // The null check skips events with no subscribers, since invoking a null delegate would
        // throw.
        if (onFingerDown!= null)
        {
            onFingerDown(fingerIndex, fingerPos);
        }
    }

    void HandleFingerGesturesOnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (FilterOutThisGesture()) return;

        if (onFingerUp != null)
        {
            // timeHeldDown is forwarded as received, so subscribers can tell a tap from a long
            // press.
            onFingerUp(fingerIndex, fingerPos, timeHeldDown);
        }
    }

    void HandleFingerGesturesOnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        if (FilterOutThisGesture()) return;

        if (onFingerDragBegin != null)
        {
            onFingerDragBegin(fingerIndex, fingerPos, startPos);
        }
    }

    void HandleFingerGesturesOnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (FilterOutThisGesture()) return;

        if (onFingerDragMove != null)
        {
            onFingerDragMove(fingerIndex, fingerPos, delta);
        }
    }

    /// <summary>
    /// A drag end is still dropped if the service was stopped after the drag began.
    /// </summary>
    void HandleFingerGesturesOnFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (FilterOutThisGesture()) return;

        if (onFingerDragEnd != null)
        {
            onFingerDragEnd(fingerIndex, fingerPos);
        }
    }

    #endregion
}
