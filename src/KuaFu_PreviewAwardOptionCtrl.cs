/*
 * One selectable tab of the award preview. It titles itself from a comma-separated localized list
 * by its type, tells parentCtrl when it becomes checked, and RefreshUI switches between the
 * checked and unchecked look.
 */
using UnityEngine;




public class KuaFu_PreviewAwardOptionCtrl : MonoBehaviour
{
    public UISprite bg1;
    public UISprite checkSprite;
    public UILabel titleLabel;

    public KuaFu_AwardPreviewCtrl parentCtrl;

    public KFQiangType type;
    public GameObject arrow;

    void Start()
    {
        var cards = Strings._(Strings.KF_Qiang, true).Split(new char[]{','});
        // Type values start at 1, so value 3 shows the third list entry, cards[2]; a type outside
        // the list keeps the prefab's label text.
        var idx = (int)type - 1;
        if (idx < cards.Length && idx >= 0)
        {
            titleLabel.text = cards[idx];
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Unchecking does nothing here; only a newly checked item is reported to parentCtrl.
    /// </summary>
    void OnClickThisItem(bool isChecked)
    {
        if (isChecked)
        {
            parentCtrl.RefreshUIWhenChecked(this);
        }
    }

    public void RefreshUI(bool isChecked)
    {
        if (isChecked)
        {
            bg1.gameObject.SetActive(false);
            checkSprite.gameObject.SetActive(true);
            // The checked title scales to 22, against 20 when unchecked.
            titleLabel.transform.localScale = new Vector3(22f, 22f, 1);
            arrow.SetActive(true);
        }
        else
        {
            bg1.gameObject.SetActive(true);
            checkSprite.gameObject.SetActive(false);
            titleLabel.transform.localScale = new Vector3(20f, 20f, 1);
            arrow.SetActive(false);
        }
    }
}
