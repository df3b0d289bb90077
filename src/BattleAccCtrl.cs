using UnityEngine;

/// <summary>
/// The battle speed button: each click steps the speed 1x, 2x, 3x and round again. The chosen
/// speed is kept for the player and used while the battle fights by itself; fighting by hand
/// goes back to 1x.
/// </summary>
public class BattleAccCtrl : MonoBehaviour
{
    const string CookieKey = "BattleAccRatio";
    const int MaxRatio = 3;

    /// <summary>
    /// The time scale of each speed; index 0 is not a speed.
    /// </summary>
    public static float[] kAccFactorArray = { 1f, 1f, 2f, 3f };

    /// <summary>
    /// The speed now, 1 to 3.
    /// </summary>
    public static int kAccRatio = 1;

    public UILabel lbRatio;

    void OnClick()
    {
        int ratio = kAccRatio % MaxRatio + 1;
        Cookie.Set(CookieKey, ratio.ToString(), false);
        SetAccRatio(ratio);
    }

    public void SetAccRatio(int ratio)
    {
        kAccRatio = ratio;
        Time.timeScale = kAccFactorArray[kAccRatio];
        if (lbRatio != null)
        {
            lbRatio.text = "x" + kAccRatio;
        }
    }

    /// <summary>
    /// Back to the speed the player chose last.
    /// </summary>
    public void RestoreAutoAcc()
    {
        int ratio = 1;
        if (Cookie.Exist(CookieKey, false))
        {
            int.TryParse(Cookie.Get(CookieKey, false), out ratio);
        }
        SetAccRatio(Mathf.Clamp(ratio, 1, MaxRatio));
    }

    public void SetNotAutoAcc()
    {
        SetAccRatio(1);
    }
}
