/*
 * Lets the player pick a screen resolution from checkboxes, each paired by index with a width and
 * height in lsPxs. Start restores the saved index from the ScreenPxIndex cookie and labels the
 * boxes; OnCheckChanged applies and saves a new choice. ShowPxSetting opens this component's
 * prefab as a dialog.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 分辨率设定组件
/// </summary>
public class PxSetting : MonoBehaviour
{
    public List<UICheckbox> lsChecks;
    public List<Vector2> lsPxs;
    public UILabel SetTitle;
    private int _selectedIndex;
    

    private void Start()
    {
        SetTitle.text = Strings._(Strings.SetResolution);
        if (Cookie.Exist("ScreenPxIndex"))
        {
            // int.Parse throws if the stored value is not an integer; an out-of-range index is
            // simply not checked by the test below.
            _selectedIndex = int.Parse(Cookie.Get("ScreenPxIndex"));
        }
        else
        {
            _selectedIndex = 0;
        }

        if (_selectedIndex >= 0 && _selectedIndex < lsChecks.Count)
        {
            lsChecks[_selectedIndex].isChecked = true;
        }

        for (int i = 0; i < lsChecks.Count; ++i)
        {
            // lsPxs needs at least as many entries as lsChecks; an entry of (1280, 720) gives the
            // label 1280 X 720.
            lsChecks[i].GetComponentInChildren<UILabel>().text = string.Empty + (int)lsPxs[i].x + " X " + (int)lsPxs[i].y;
            lsChecks[i].onStateChange = OnCheckChanged;
        }
    }

    /// <summary>
    /// Ignores the state argument and scans for a checked box; if it is the current index nothing
    /// happens, otherwise the resolution is applied in windowed mode and the index saved.
    /// </summary>
    private void OnCheckChanged(bool state)
    {
        for (int i = 0; i < lsChecks.Count; ++i)
        {
            if (lsChecks[i].isChecked)
            {
                if (_selectedIndex == i)
                {
                    return;
                }
                _selectedIndex = i;
                
                if (i < lsPxs.Count)
                {
                    Screen.SetResolution((int)lsPxs[i].x, (int)lsPxs[i].y, false);
                    Cookie.Set("ScreenPxIndex", i.ToString());
                }
            }
        }
    }

    #region 静态方法

    public static void ShowPxSetting()
    {
        CommonDialogFrameCtrl panel = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/option/PxSetting", 0.5f, 200, true, 0f, 0f, 0f);
        panel.playShowGradual(ShowGradual.enumDir.Horizon_LeftBegin , 0.3f);
    }

    #endregion
}
