/*
 * Creates a clickable award box under an anchor. On click it closes any linked award dialog and
 * opens a new one listing the same awards, then shows the box as open.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

public class FinallyBoxAwardCtrl : MonoBehaviour
{
    public UISprite boxSprite;

    private List<AwardData> _awards;
    private AwardElseDialogCtrl _awardElseDialogCtrl;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Loads the prefab, parents it at localPos with unit scale, raises child depths by addDepth,
    /// then passes the awards and the optional dialog to init.
    /// </summary>
    public static GameObject Show(List<AwardData> awards, Transform anchor, Vector3 localPos, int addDepth, AwardElseDialogCtrl elseCtrl)
    {
        GameObject item = Instantiate(Resources.Load("ScenePrefabs/battle/finallyBox")) as GameObject;
        var iTrans = item.transform;
        iTrans.parent = anchor;
        iTrans.localPosition = localPos;
        iTrans.localScale = Vector3.one;
        Common.AddDepthOfChilds(item, addDepth);
        item.GetComponent<FinallyBoxAwardCtrl>().init(awards, elseCtrl);
        return item;
    }

    private void init(List<AwardData> awards, AwardElseDialogCtrl elseCtrl)
    {
        _awards = awards;
        _awardElseDialogCtrl = elseCtrl;
    }

    private void OnClick()
    {
        if (_awardElseDialogCtrl != null)
        {
            _awardElseDialogCtrl.DestroyThis();
        }

        AwardElseDialogCtrl.Show(_awards, (CallBackVoid)null, Strings._(Strings.ColorEggTitle), 5, false, false, string.Empty);
        // The collider is disabled only when a sprite is assigned, so without one the box stays
        // clickable.
        if (boxSprite != null)
        {
            boxSprite.spriteName = "box_open_3";
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    public void OnClickComonMask()
    {
        AwardDialogCtrl.Show(_awards, null, string.Empty, 4, string.Empty);
    }

}
