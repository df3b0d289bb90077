/*
 * Loads the build configuration INI from the project's Editor folder on first use and keeps it in
 * a static map of sections. Lookups are then served from that map. The version and split version
 * come from the build section. BuildDynamicProductJson combines a product's section with the
 * version into a base64-encoded JSON string. Reset clears the cache, so the next lookup reads the
 * file again.
 */
using UnityEngine;

using System.Collections.Generic;
using EDJson;


public abstract class SdkBase : MonoBehaviour
{
    protected SdkBase() { }

    /// <summary>
    /// Shared by all subclasses; it stays null until the first GetConfig call.
    /// </summary>
    static Dictionary<string, Dictionary<string, string>> _config = null;
    static void InitConfig()
    {
        _config = IniFile.ReadWholeIni(Common.ReadFile(Application.dataPath + "/Editor/config_build.ini"));
    }

    public static void Reset()
    {
        _config = null;
    }

    public static Dictionary<string, string> GetConfig(string platform)
    {
        if (null == _config)
        {
            InitConfig();
        }
        if (!_config.ContainsKey(platform)) return null;

        return _config[platform];
    }

    /// <summary>
    /// 读取版本号
    /// </summary>
    /// <returns></returns>
    public static string GetVersion()
    {
        // Throws if the build section or its version key is absent, because the result of
        // GetConfig is indexed directly.
        return GetConfig("build")["version"];
    }

    public static int GetSplitVersion()
    {
        // int.Parse throws on a value that is not numeric.
        return int.Parse(GetConfig("build")["split_version"]);
    }

    public static string BuildDynamicProductJson(string product)
    {
        Dictionary<string, string> stConfig = GetConfig(product);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["product"] = product;
        dict["version"] = GetVersion();
        // secondSplash is 1 only when the product section exists and its value is exactly the
        // string "1"; anything else, including a missing section, gives 0.
        if (null != stConfig && stConfig.ContainsKey("secondSplash") && stConfig["secondSplash"].ToString()=="1")
        {
            dict["secondSplash"] = 1;
        }
        else
        {
            dict["secondSplash"] = 0;
        }
        
        string json = Json.Serialize(dict);
        json = EncryptUtils.Base64Encrypt(json);
        return json;
    }
}
