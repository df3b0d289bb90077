/*
 * Whenever this component is enabled with a panel assigned, that panel is stored in a static
 * field, so the last panel enabled is kept.
 */
using UnityEngine;
using System.Collections;

public class DragPanelTools : MonoBehaviour {
    public UIPanel panel;
    static UIPanel dragPanel = null;

    void OnEnable()
    {
        if (panel != null)
            dragPanel = panel;
    }
    public void OnDisable() {
    }

    static public void UpdateDrawCall() {
    }

    IEnumerator OnResresh(GameObject go)
    {
        yield return 0;
    }
}
