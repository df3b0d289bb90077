// Stand-in for NGUI's UIPanel (clip region and visibility tests) and UIPanelAlpha.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange = Vector4.zero;
    public Vector2 clipSoftness = new Vector2(40f, 40f);
    public bool sortByDepth;
    public float alpha = 1f;

    public Transform cachedTransform { get { return transform; } }

    // True if the widget is shown and, when the panel clips (a clip region with a size), any part of
    // it (its scale being its size) lies inside the clip region.
    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || w.alpha < 0.001f) return false;
        if (clipRange.z <= 0f || clipRange.w <= 0f) return true;
        Transform wt = w.transform;
        Vector3 size = wt.lossyScale;
        Vector3 a = transform.InverseTransformPoint(wt.position - size * 0.5f);
        Vector3 b = transform.InverseTransformPoint(wt.position + size * 0.5f);
        float hx = clipRange.z * 0.5f, hy = clipRange.w * 0.5f;
        return Mathf.Max(a.x, b.x) >= clipRange.x - hx && Mathf.Min(a.x, b.x) <= clipRange.x + hx
            && Mathf.Max(a.y, b.y) >= clipRange.y - hy && Mathf.Min(a.y, b.y) <= clipRange.y + hy;
    }
}

// Fades every widget under it: each widget's own alpha times this alpha.
public class UIPanelAlpha : MonoBehaviour
{
    public float alpha = 1f;
    float mLast = 1f;
    Dictionary<UIWidget, float> mAlphas;

    void Start()
    {
        mAlphas = new Dictionary<UIWidget, float>();
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) mAlphas[w] = w.alpha;
        mLast = -1f;
        Update();
    }

    void Update()
    {
        if (mAlphas == null || alpha == mLast) return;
        mLast = alpha;
        foreach (KeyValuePair<UIWidget, float> pair in mAlphas)
            if (pair.Key != null) pair.Key.alpha = pair.Value * alpha;
    }
}
