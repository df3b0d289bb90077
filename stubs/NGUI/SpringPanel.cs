// Stand-in for NGUI's springs: SpringPanel, SpringPosition and UICenterOnChild, moving frame by frame
// in real time.
using UnityEngine;

// Springs a draggable panel to a local position, moving its clip region the other way.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;
    float mThreshold;

    void Update()
    {
        float delta = Time.unscaledDeltaTime;
        if (mThreshold == 0f) mThreshold = (target - transform.localPosition).magnitude * 0.005f;
        bool trigger = false;
        Vector3 before = transform.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
        if (mThreshold >= (after - target).magnitude)
        {
            after = target;
            enabled = false;
            trigger = true;
        }
        transform.localPosition = after;
        // Only the clip region follows the move here. NGUI's SpringPanel also updates the
        // draggable panel's scroll bars on each step, which this stub never does.
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= after.x - before.x;
            cr.y -= after.y - before.y;
            panel.clipRange = cr;
        }
        if (trigger && onFinished != null) onFinished();
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        if (!sp.enabled)
        {
            sp.mThreshold = 0f;
            sp.enabled = true;
        }
        return sp;
    }
}

// Springs an object to a local position.
public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    float mThreshold;

    void Update()
    {
        float delta = Time.unscaledDeltaTime;
        if (mThreshold == 0f) mThreshold = (target - transform.localPosition).magnitude * 0.001f;
        transform.localPosition = NGUIMath.SpringLerp(transform.localPosition, target, strength, delta);
        if (mThreshold >= (target - transform.localPosition).magnitude)
        {
            transform.localPosition = target;
            // Reaching the target only disables the component. NGUI's SpringPosition also calls
            // its onFinished delegate and sends callWhenFinished, neither of which exists here.
            enabled = false;
        }
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        if (!sp.enabled)
        {
            sp.mThreshold = 0f;
            sp.enabled = true;
        }
        return sp;
    }

    public static void Stop(GameObject go)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp != null) sp.enabled = false;
    }
}

// Springs the draggable panel above it so that the child nearest the clip centre is centred.
public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;
    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    void OnEnable() { Recenter(); }

    public void Recenter()
    {
        // NGUI also hooks this to the panel's onDragFinished so it recentres after each drag. Here
        // it recentres only on enable or when called.
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null || drag.panel == null) return;
        Transform dpt = drag.panel.cachedTransform;
        Vector4 clip = drag.panel.clipRange;
        Vector3 center = dpt.localPosition + new Vector3(clip.x, clip.y, 0f);
        if (dpt.parent != null) center = dpt.parent.TransformPoint(center);
        Vector3 offset = center - drag.currentMomentum * (drag.momentumAmount * 0.1f);
        drag.currentMomentum = Vector3.zero;

        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            float sqrDist = (child.position - offset).sqrMagnitude;
            if (child.gameObject.activeInHierarchy && sqrDist < min)
            {
                min = sqrDist;
                closest = child;
            }
        }
        if (closest == null)
        {
            mCenteredObject = null;
            return;
        }
        mCenteredObject = closest.gameObject;
        Vector3 moveV = dpt.InverseTransformPoint(closest.position) - dpt.InverseTransformPoint(center);
        if (drag.scale.x == 0f) moveV.x = 0f;
        if (drag.scale.y == 0f) moveV.y = 0f;
        if (drag.scale.z == 0f) moveV.z = 0f;
        SpringPanel.Begin(drag.gameObject, dpt.localPosition - moveV, 8f).onFinished = onFinished;
    }
}
