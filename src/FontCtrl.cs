/*
 * Loads the shared "simkai" UIFont and applies it to every UILabel under the "Root" base object.
 * InitFontMini gets it by downloading a bundle and InitFontSplit loads it from local resources.
 * Both store the font in _commonFont and report success through the callback. SetDynamicFont later
 * assigns _commonFont to single labels and falls back to a built-in "english" font while none has
 * been loaded.
 */
using UnityEngine;

public static class FontCtrl
{
    public delegate void OnFinishedInit(bool success);
    public static void InitFontMini(OnFinishedInit cb)
    {
        /////--- 先下载字体，再挨个设置文本
        BeginDownloadFont("simkai", delegate(UIFont uiFont)
        {
            // A null font means the download or the prefab lookup failed. A generic alert is shown
            // and the callback gets false.
            if (uiFont)
            {
                _commonFont = uiFont;
                RefreshCommonFont();

                if (cb != null) cb(true);
            }
            else
            {
                AlertManager.Show("net error!");

                if (cb != null) cb(false);
            }
        });
    }

    public static void InitFontSplit(OnFinishedInit cb)
    {
        UIFont uiFont = null;

        GameObject fontPrefab = ResourceLoader.LoadFromAll("simkai", typeof(GameObject)) as GameObject;
        if (fontPrefab)
        {
            uiFont = fontPrefab.GetComponent<UIFont>();
        }

        if (uiFont)
        {
            _commonFont = uiFont;
            RefreshCommonFont();

            if (cb != null) cb(true);

        }
        else
        {
            Debug.LogError("InitFontSplit error!");

            if (cb != null) cb(false);
        }
    }

    static void BeginDownloadFont(string fontName, OnFinishedDownloadFont cb)
    {
        string url = "BuildOut/CommonPrefabs/DynamicFont/" + fontName;
        // The bundle is requested as a permanent download. The prefab inside it must be named
        // fontName and carry a UIFont; otherwise the callback receives null.
        ResourceLoader.DownloadPermanent(url, true, delegate(string path, Object obj)
        {
            UIFont uiFont = null;
            if (obj)
            {
                AssetBundle bundle = obj as AssetBundle;
                GameObject fontPrefab = bundle.Load(fontName, typeof(GameObject)) as GameObject;
                if (fontPrefab)
                {
                    uiFont = fontPrefab.GetComponent<UIFont>();
                }
            }


            if (cb != null)
            {
                cb(uiFont);
            }
        

        });
    }

    public static UIFont _commonFont = null;
    public static UIFont _smallFont = null;


    private delegate void OnFinishedDownloadFont(UIFont font);


    static void RefreshCommonFont()
    {

        GameObject baseObj = ObjectManage.GetBaseObject("Root");
        // Passing true includes inactive labels, so hidden UI switches to the new font too.
        UILabel[] labels = baseObj.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].font = _commonFont;
        }
    }

    public static void SetDynamicFont(UILabel label)
    {
        label.font = _commonFont;
        if (label.font == null)
        {
            if (_smallFont == null)
            {
                // Loaded lazily and cached in _smallFont the first time a label is set before
                // _commonFont exists.
                _smallFont = (Resources.Load("BuildIn/CommonPrefabs/DynamicFont/english") as GameObject).GetComponent<UIFont>();
            }
            label.font = _smallFont;
        }
    }
}
