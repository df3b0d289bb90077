// Stand-in for the FingerGestures input library: the static gesture events src subscribes to, raised by the start's typed gestures.
using UnityEngine;

/// <summary>
/// Unlike the FingerGestures library, which raises these events from the input it reads itself,
/// this stub reads no input: an event fires only when its Raise method is called, and with no
/// subscriber the call does nothing.
/// </summary>
public class FingerGestures
{
	public enum SwipeDirection
	{
		Right,
		Left,
		Up,
		Down,
	}

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);
	public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerDragBeginEventHandler OnFingerDragBegin;
	public static event FingerDragMoveEventHandler OnFingerDragMove;
	public static event FingerDragEndEventHandler OnFingerDragEnd;
	public static event SwipeEventHandler OnFingerSwipe;
	public static event PinchEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEventHandler OnPinchEnd;

	public static void RaiseFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (OnFingerDown != null) OnFingerDown(fingerIndex, fingerPos);
	}

	public static void RaiseFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if (OnFingerUp != null) OnFingerUp(fingerIndex, fingerPos, timeHeldDown);
	}

	public static void RaiseFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		if (OnFingerDragBegin != null) OnFingerDragBegin(fingerIndex, fingerPos, startPos);
	}

	public static void RaiseFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{
		if (OnFingerDragMove != null) OnFingerDragMove(fingerIndex, fingerPos, delta);
	}

	public static void RaiseFingerDragEnd(int fingerIndex, Vector2 fingerPos)
	{
		if (OnFingerDragEnd != null) OnFingerDragEnd(fingerIndex, fingerPos);
	}

	public static void RaiseFingerSwipe(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity)
	{
		if (OnFingerSwipe != null) OnFingerSwipe(fingerIndex, startPos, direction, velocity);
	}

	public static void RaisePinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
	{
		if (OnPinchBegin != null) OnPinchBegin(fingerPos1, fingerPos2);
	}

	public static void RaisePinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
	{
		if (OnPinchMove != null) OnPinchMove(fingerPos1, fingerPos2, delta);
	}

	public static void RaisePinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
	{
		if (OnPinchEnd != null) OnPinchEnd(fingerPos1, fingerPos2);
	}
}
