using UnityEngine;

/// <summary>
/// Slides a panel in from (or out to) one side over its place, fading it in (or out) on the way.
/// </summary>
public class ShowGradual
{
    /// <summary>
    /// The side the panel comes in from and leaves to.
    /// </summary>
    public enum enumDir
    {
        Vertical_TopBegin,
        Vertical_BottomBegin,
        Horizon_LeftBegin,
        Horizon_RightBegin,
    }

    /// <summary>
    /// Moves go between pos and a point distance away towards dir, over duration: in to pos when
    /// isShow, out from pos otherwise; onFinished is called when the move ends.
    /// </summary>
    public static void beginMove(bool isShow, GameObject go, Vector3 pos, enumDir dir, UITweener.OnFinished onFinished,
        float distance, float duration, bool fade = true)
    {
        Vector3 offset = Vector3.zero;
        switch (dir)
        {
            case enumDir.Vertical_TopBegin:
                offset = new Vector3(0, distance, 0);
                break;
            case enumDir.Vertical_BottomBegin:
                offset = new Vector3(0, -distance, 0);
                break;
            case enumDir.Horizon_LeftBegin:
                offset = new Vector3(-distance, 0, 0);
                break;
            case enumDir.Horizon_RightBegin:
                offset = new Vector3(distance, 0, 0);
                break;
        }

        go.transform.localPosition = isShow ? pos + offset : pos;
        TweenPosition tween = TweenPosition.Begin(go, duration, isShow ? pos : pos + offset);
        tween.method = isShow ? UITweener.Method.EaseOut : UITweener.Method.EaseIn;
        tween.onFinished = onFinished;
        if (fade)
        {
            TweenAlpha.Begin(go, 0f, isShow ? 0f : 1f);
            TweenAlpha.Begin(go, duration, isShow ? 1f : 0f);
        }
    }
}
