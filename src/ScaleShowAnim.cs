using UnityEngine;

/// <summary>
/// Opens a dialog by scale: it grows from 60% to a little past full size in the first phase,
/// then settles back to full size, and onFinishedAnim is called at the end.
/// </summary>
public class ScaleShowAnim : MonoBehaviour
{
    public delegate void OnFinishedAnim();

    const float StartScale = 0.6f;
    const float OverScale = 1.1f;

    public OnFinishedAnim onFinishedAnim;

    Vector3 _fullScale;
    float _growTime;
    float _settleTime;
    float _elapsed;

    /// <summary>
    /// Starts the animation on go: growTime seconds to grow, and settling until totalTime (at
    /// once if totalTime is not longer than growTime).
    /// </summary>
    public static ScaleShowAnim AttachToForShow(GameObject go, float growTime, float totalTime)
    {
        ScaleShowAnim anim = go.GetComponent<ScaleShowAnim>();
        if (anim == null)
        {
            anim = go.AddComponent<ScaleShowAnim>();
            anim._fullScale = go.transform.localScale;
        }
        anim._growTime = growTime;
        anim._settleTime = Mathf.Max(0f, totalTime - growTime);
        anim._elapsed = 0f;
        anim.enabled = true;
        go.transform.localScale = anim._fullScale * StartScale;
        return anim;
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        float scale;
        if (_elapsed < _growTime)
        {
            scale = Mathf.Lerp(StartScale, OverScale, _elapsed / _growTime);
        }
        else if (_elapsed < _growTime + _settleTime)
        {
            scale = Mathf.Lerp(OverScale, 1f, (_elapsed - _growTime) / _settleTime);
        }
        else
        {
            transform.localScale = _fullScale;
            enabled = false;
            if (onFinishedAnim != null)
            {
                onFinishedAnim();
            }
            return;
        }
        transform.localScale = _fullScale * scale;
    }
}
