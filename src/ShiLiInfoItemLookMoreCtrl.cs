/*
 * Creates the "look more" list entry under an anchor and sets its localized caption when it wakes.
 */
using UnityEngine;

public class ShiLiInfoItemLookMoreCtrl : MonoBehaviour {

    public UILabel lookMoreLable;
    private ClearranceStragyCtrl _dialogCtrl;
    void Awake()
    {
        lookMoreLable.text = Strings._(Strings.LookMore);
    }
    /// <summary>
    /// Returns the component for the caller without any further setup.
    /// </summary>
    public static ShiLiInfoItemLookMoreCtrl InitLookMore(Transform Anchor)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiInfoItemLookMore")) as GameObject;
        go.transform.parent = Anchor;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        ShiLiInfoItemLookMoreCtrl ctrl = go.GetComponent<ShiLiInfoItemLookMoreCtrl>();

        return ctrl;
    }

    void OnClklookMore()
    {
    }
}
