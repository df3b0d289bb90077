/*
 * Moves the object to desPos over DuringTop seconds and then back to beginPos over DuringDown
 * seconds whenever IsMove is set true. Update clears the flag before starting, so one trigger
 * gives one round trip.
 */
using UnityEngine;

public class BoxPosAnimCtrl : MonoBehaviour
{
    public bool IsMove = false;
    private Vector3 LocalPos;
    public Vector3 beginPos;
    public Vector3 desPos;
    float MoveDisX = 30f;
    float MoveDisY = 50f;
    public float DuringTop = 0.2f;
    public float DuringDown = 0.5f;

    void Update()
    {
        if (IsMove)
        {
            IsMove = false;
            startPosMove();
        }
    }

    void startPosMove()
    {
        TweenPosition tweenPos = TweenPosition.Begin(gameObject, DuringTop, desPos);
        tweenPos.onFinished = Onfinished;
    }

    void Onfinished(UITweener tween)
    {
        TweenPosition tweenPos = TweenPosition.Begin(gameObject, DuringDown, beginPos);
    }
}
