/*
 * Wraps the global FingerGestures swipe event for one GameObject. The constructor subscribes and
 * AddEvent adds handlers. The first swipe is forwarded to those handlers with the stored object.
 */
using UnityEngine;

public class FingerSwipeEvent
{
	private UnityEngine.GameObject gameObj;
	public FingerSwipeEvent(UnityEngine.GameObject gameObj)
	{
		FingerGestures.OnFingerSwipe += OnFingerSwipe;
		this.gameObj = gameObj;
	}
	
	public delegate void FingerSwipeHandler(UnityEngine.GameObject gameObj, int fingerIndex, UnityEngine.Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity);
    event FingerSwipeHandler OnFingerSwipeEvent;

    public void AddEvent(FingerSwipeHandler eventMethod)
	{
        UnityEngine.Debug.LogError("DELETE THIS SCRIPT!");
		OnFingerSwipeEvent += eventMethod;
	}
	
	void OnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
		UnityEngine.Debug.Log("==OnFingerSwipe");
		
		if(OnFingerSwipeEvent != null)
		{
			OnFingerSwipeEvent(gameObj, fingerIndex, startPos,direction,velocity);
		}
		
		// Unsubscribing after forwarding means each instance reports only one swipe.
		FingerGestures.OnFingerSwipe -= OnFingerSwipe;
	}
}
