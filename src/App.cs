using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EDJson;

/// <summary>
/// The game's entry object, placed in the first scene beside Init. It holds the build's product
/// and versions, the debug switches set in the inspector, and Session, the values screens hand to
/// each other; Forward and ReturnScene change screens through SceneManager.
/// </summary>
public class App : MonoBehaviour
{
    /// <summary>
    /// Values one screen leaves for the next; reading a key never set gives null.
    /// </summary>
    public class SessionData
    {
        Dictionary<string, object> _values = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                object value;
                _values.TryGetValue(key, out value);
                return value;
            }
            set { _values[key] = value; }
        }

        public bool Exist(string key)
        {
            return _values.ContainsKey(key);
        }
    }

    static App _instance;

    public static SessionData Session = new SessionData();

    // Debug switches, set on the scene object in the editor; all off in a release build.
    public bool isDebugOpen = false;
    public bool ignoreLvOpen = false;
    public bool ignoreAllAnim = false;
    public bool ignoreActivateSkill = false;
    public bool ignoreInitBattle = false;
    public bool ignoreGuide = false;
    public bool ignoreActiveCode = false;

    /// <summary>
    /// Seconds a screen takes to grow to full size when it opens with the scale animation.
    /// </summary>
    public float scensAnimDur = 0.3f;

    /// <summary>
    /// The channel product, the client version (four parts, e.g. "1.0.00.1") and whether a second
    /// splash is shown, read from the "product" file the build writes (SdkBase.BuildDynamicProductJson).
    /// </summary>
    public static string product = string.Empty;
    public static string bundleVersion = string.Empty;
    static bool _needSecondSplash = false;

    /// <summary>
    /// The version of the downloaded data tables; empty until the loading screen reads it.
    /// </summary>
    public static string dataVersion = string.Empty;

    /// <summary>
    /// The split resource version the version check answers; it selects the resource folder.
    /// </summary>
    public static int splitVersion = 0;

    /// <summary>
    /// Gold of the recharge pack chosen last in the shop.
    /// </summary>
    public static int sessionRechargeDaobi = 0;

    static App()
    {
        LoadProduct();
    }

    static void LoadProduct()
    {
        TextAsset asset = Resources.Load("product", typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("err! product file missing");
            return;
        }
        string json = Encoding.UTF8.GetString(Convert.FromBase64String(asset.text.Trim()));
        Dictionary<string, object> dic = Json.Deserialize(json) as Dictionary<string, object>;
        product = dic["product"].ToString();
        bundleVersion = dic["version"].ToString();
        _needSecondSplash = dic.ContainsKey("secondSplash") && dic["secondSplash"].ToString() == "1";
    }

    /// <summary>
    /// The central server, chosen by the client version's region.
    /// </summary>
    public static string centerURL
    {
        get { return DataDef.GetCenterUrl(bundleVersion); }
    }

    public static bool GetNeedSecondSplash()
    {
        return _needSecondSplash;
    }

    public static App GetInstance()
    {
        return _instance;
    }

    void Awake()
    {
        // A reloaded first scene brings a second copy; the first one stays.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        // Lives across level loads, as the scene manager and the sdk components hang on it.
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void Forward(string sceneCmd)
    {
        SceneManager.GetInstance().Forward(sceneCmd);
    }

    public static void ReturnScene()
    {
        SceneManager.GetInstance().ReturnScene();
    }
}
