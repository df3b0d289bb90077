using UnityEngine;

/// <summary>
/// The VIP badge shown beside a player's face or name, in two looks (ShowVip and ShowVip2). The
/// level is written on its "Lv" label.
/// </summary>
public class VipLvCtrl : MonoBehaviour
{
    const string PrefabPath = "ScenePrefabs/Common/VipLv";
    const string PrefabPath2 = "ScenePrefabs/Common/VipLv2";

    bool _showZero;

    /// <summary>
    /// Puts a badge on anchor, depth above its widgets and on the layer given (pivot); with
    /// showZero false a player without VIP shows none.
    /// </summary>
    public static VipLvCtrl ShowVip(Transform anchor, int depth, bool showZero, int vipLv, string pivot = "Default")
    {
        return Show(PrefabPath, anchor, depth, showZero, vipLv, pivot);
    }

    public static VipLvCtrl ShowVip2(Transform anchor, int depth, bool showZero, int vipLv, string pivot = "Default")
    {
        return Show(PrefabPath2, anchor, depth, showZero, vipLv, pivot);
    }

    static VipLvCtrl Show(string path, Transform anchor, int depth, bool showZero, int vipLv, string layer)
    {
        GameObject go = (GameObject)Instantiate(Resources.Load(path));
        Transform t = go.transform;
        t.parent = anchor;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, depth);
        Common.ChangeLayerTo(t, layer);
        VipLvCtrl ctrl = go.GetComponent<VipLvCtrl>();
        ctrl._showZero = showZero;
        ctrl.RefreshLv(vipLv);
        return ctrl;
    }

    public void RefreshLv(int vipLv)
    {
        gameObject.SetActive(vipLv > 0 || _showZero);
        transform.FindChild("Lv").GetComponent<UILabel>().text = vipLv.ToString();
    }
}
