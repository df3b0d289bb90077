/*
 * Sets the two title labels to their localized strings on Awake.
 */
using UnityEngine;

public class setCardConstLable : MonoBehaviour {

    public UILabel topTipTitle;
    public UILabel bottomCardGroupTitle;

    void Awake()
    {
        topTipTitle.text = Strings._(Strings.topTipTitle);
        bottomCardGroupTitle.text = Strings._(Strings.bottomCardGroupTitle);
    } 
}
