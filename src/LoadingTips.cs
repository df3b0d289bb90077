/*
 * Shows a random loading tip on every enable; the tip count is a localized string parsed as an
 * int.
 */
using UnityEngine;

public class LoadingTips : Controller
{
    public UILabel label;

    void OnEnable()
    {
        int tipCount = int.Parse(Strings._(Strings.Loading_TipsCount));
        int tipIndex = Random.Range(0, tipCount);
        string strTip = Strings._(Strings.LoadingTips[tipIndex]);
        label.text = strTip;
    }
}
