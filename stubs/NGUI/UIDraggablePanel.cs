// Stand-in for NGUI's scrolling: UIDraggablePanel, UIScrollBar, UIDragPanelContents.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    public Vector3 scale = Vector3.one;
    public float momentumAmount = 35f;
    public float testSpeed;
    public OnDragFinished onDragFinished;
    public Vector3 currentMomentum = Vector3.zero;
    UIPanel mPanel;
    // Non-public so that unset ones stay empty (a panel without scroll bars).
    [SerializeField] UIScrollBar mHorizontalScrollBar;
    [SerializeField] UIScrollBar mVerticalScrollBar;

    public UIScrollBar horizontalScrollBar { get { return mHorizontalScrollBar; } set { mHorizontalScrollBar = value; } }
    public UIScrollBar verticalScrollBar { get { return mVerticalScrollBar; } set { mVerticalScrollBar = value; } }

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    // Moves the contents by the offset; the clip region moves the other way so the panel stays put.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel == null) return;
        Vector4 cr = panel.clipRange;
        cr.x -= relative.x;
        cr.y -= relative.y;
        panel.clipRange = cr;
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    // Brings the first (top left) of the contents' widgets to the top left of the clip region,
    // along the axes the panel scrolls on.
    public void ResetPosition()
    {
        if (panel == null) return;
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0) return;
        float minX = float.MaxValue, maxY = float.MinValue;
        foreach (UIWidget w in widgets)
        {
            Vector3 size = w.transform.lossyScale;
            Vector3 corner = transform.InverseTransformPoint(w.transform.position + new Vector3(-size.x, size.y, 0f) * 0.5f);
            minX = Mathf.Min(minX, corner.x);
            maxY = Mathf.Max(maxY, corner.y);
        }
        Vector4 clip = panel.clipRange;
        float x = scale.x != 0f ? clip.x - clip.z * 0.5f - minX : 0f;
        float y = scale.y != 0f ? clip.y + clip.w * 0.5f - maxY : 0f;
        currentMomentum = Vector3.zero;
        MoveRelative(new Vector3(x, y, 0f));
    }

    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        currentMomentum = Vector3.zero;
        if (!pressed && onDragFinished != null) onDragFinished();
    }

    public void Drag(Vector2 delta)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        Vector3 offset = Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
        currentMomentum = offset;
        MoveRelative(offset);
    }
}

public class UIScrollBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public OnDragFinished onDragFinished;
}

// Lets its object drag the panel it belongs to.
public class UIDragPanelContents : MonoBehaviour
{
    // Non-public so that an unset one stays empty (null means: the panel above).
    [SerializeField] UIDraggablePanel mDraggablePanel;

    public UIDraggablePanel draggablePanel { get { return mDraggablePanel; } set { mDraggablePanel = value; } }

    void Start()
    {
        if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
    }

    void OnPress(bool pressed) { if (enabled && draggablePanel != null) draggablePanel.Press(pressed); }
    void OnDrag(Vector2 delta) { if (enabled && draggablePanel != null) draggablePanel.Drag(delta); }
}
