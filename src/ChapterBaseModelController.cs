using UnityEngine;

/// <summary>
/// A chapter's button on the chapter map; each kind of chapter redraws it in Refresh.
/// </summary>
public class ChapterBaseModelController : MonoBehaviour
{
    public virtual void Refresh()
    {
    }

    /// <summary>
    /// Makes the chapter's icon sway gently, on and on, once it has loaded.
    /// </summary>
    protected void Shake(GameObject icon)
    {
        TweenRotation tween = TweenRotation.Begin(icon, 1f, Quaternion.Euler(0, 0, 3f));
        tween.from = new Vector3(0, 0, -3f);
        tween.style = UITweener.Style.PingPong;
    }
}
