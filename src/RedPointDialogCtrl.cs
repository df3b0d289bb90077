using UnityEngine;

/// <summary>
/// The red dot that marks a button with something new. Show puts one on an anchor (or gives back
/// the one already there), and DestoryGo takes it away.
/// </summary>
public class RedPointDialogCtrl : MonoBehaviour
{
    const string PrefabPath = "ScenePrefabs/Common/RedPoint";

    /// <summary>
    /// Puts a dot of the given RedPointType on anchor, raised depth above its own widgets, or with
    /// depthInMaxPanelChilds depth above the deepest widget of the panel it is in; pivot is the
    /// layer the dot goes onto.
    /// </summary>
    public static RedPointDialogCtrl Show(GameObject anchor, int type = (int)RedPointType.RP_TYPE_YES, int depth = 0, bool depthInMaxPanelChilds = false, string pivot = Common.LAYER_DEFAULT_NAME)
    {
        RedPointDialogCtrl existing = null;
        foreach (RedPointDialogCtrl rp in anchor.GetComponentsInChildren<RedPointDialogCtrl>(true))
        {
            if (rp.transform.parent == anchor.transform)
            {
                existing = rp;
            }
        }
        if (existing != null)
        {
            return existing;
        }

        GameObject go = (GameObject)Instantiate(Resources.Load(PrefabPath));
        Transform t = go.transform;
        t.parent = anchor.transform;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        UIPanel panel = NGUITools.FindInParents<UIPanel>(anchor);
        if (depthInMaxPanelChilds && panel != null)
        {
            depth += Common.GetMaxDepthOfChilds(panel.gameObject);
        }
        Common.AddDepthOfChilds(go, depth);
        if (pivot != Common.LAYER_DEFAULT_NAME)
        {
            Common.ChangeLayerTo(t, pivot);
        }
        return go.GetComponent<RedPointDialogCtrl>();
    }

    public static RedPointDialogCtrl Show(GameObject anchor, string layerTag)
    {
        return Show(anchor, pivot: layerTag);
    }

    public void DestoryGo()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
