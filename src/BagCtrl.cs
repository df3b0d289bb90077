using UnityEngine;

/// <summary>
/// The bag screen (Scenes.Bag). currentType is the page it opens on; screens that send the
/// player there set it first, e.g. OwnCards when the card limit is reached.
/// </summary>
public class BagCtrl : MonoBehaviour
{
    public static BagItemType currentType = BagItemType.None;
}
