using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the game's art and sound (the "BuildOut/..." assets) into a buffer that later loads and
/// instantiations take them from, and downloads the asset bundles from the resource server: the
/// "all" and "unity" bundles the loading screen fetches, and the ones kept for the whole run.
/// </summary>
public class ResourceLoader : MonoBehaviour
{
    public delegate void OnLoaded(string path, Object obj);
    public delegate void OnDownloaded(Object obj);

    static ResourceLoader _inst;
    static Dictionary<string, Object> _buffer = new Dictionary<string, Object>();
    static Dictionary<string, AssetBundle> _permanent = new Dictionary<string, AssetBundle>();
    static AssetBundle _bundleAll;
    static AssetBundle _bundleUnity;
    static int _loading = 0;

    static ResourceLoader Inst
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("ResourceLoader");
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<ResourceLoader>();
            }
            return _inst;
        }
    }

    /// <summary>
    /// True while a download is still under way.
    /// </summary>
    public static bool HasLoading
    {
        get { return _loading > 0; }
    }

    /// <summary>
    /// The buffered asset at path, loaded into the buffer first if it is not there yet.
    /// </summary>
    public static Object LoadFromBuffer(string path, Type type, bool keep = false)
    {
        Object obj;
        if (_buffer.TryGetValue(path, out obj) && obj != null)
        {
            return obj;
        }
        obj = Resources.Load(path, type);
        if (obj != null)
        {
            _buffer[path] = obj;
        }
        return obj;
    }

    public static AudioClip LoadSoundFromBuffer(string path)
    {
        return LoadFromBuffer(path, typeof(AudioClip)) as AudioClip;
    }

    /// <summary>
    /// Puts a game object of the art into the buffer and hands it to onLoaded.
    /// </summary>
    public static void LoadGameObjectFromBuildOutToBuf(string path, OnLoaded onLoaded = null)
    {
        Object obj = LoadFromBuffer(path, typeof(GameObject));
        if (onLoaded != null)
        {
            onLoaded(path, obj);
        }
    }

    /// <summary>
    /// A copy of the buffered game object, taken from the object pool when pooled.
    /// </summary>
    public static Object InstantiateFromBuffer(string path, bool keep, bool pooled, bool active = true)
    {
        GameObject prefab = LoadFromBuffer(path, typeof(GameObject), keep) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        GameObject go = pooled ? ObjectPoolManager.CreatePooled(prefab) : (GameObject)Instantiate(prefab);
        if (!active)
        {
            go.SetActive(false);
        }
        return go;
    }

    /// <summary>
    /// An asset of the "all" bundle; before that bundle is downloaded the asset is loaded alone.
    /// </summary>
    public static Object LoadFromAll(string name, Type type)
    {
        if (_bundleAll != null)
        {
            return _bundleAll.Load(name, type);
        }
        return Resources.Load(name, type);
    }

    /// <summary>
    /// Empties the buffer; with all, the downloaded bundles kept for the run are let go too.
    /// </summary>
    public static void ClearCache(bool all)
    {
        _buffer.Clear();
        if (all)
        {
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Drops everything downloaded, before the resources are downloaded again.
    /// </summary>
    public static void ClearAllForReDownload()
    {
        _buffer.Clear();
        foreach (AssetBundle bundle in _permanent.Values)
        {
            if (bundle != null)
            {
                bundle.Unload(true);
            }
        }
        _permanent.Clear();
        _bundleAll = null;
        _bundleUnity = null;
    }

    public static void DownloadAll(OnDownloaded onDownloaded, CallBackString onError)
    {
        Inst.StartCoroutine(Inst.Download("BuildOut/all", delegate(AssetBundle bundle, string error)
        {
            _bundleAll = bundle;
            if (bundle != null) onDownloaded(bundle);
            else onError(error);
        }));
    }

    public static void DownloadUnity(OnDownloaded onDownloaded, CallBackString onError)
    {
        Inst.StartCoroutine(Inst.Download("BuildOut/unity", delegate(AssetBundle bundle, string error)
        {
            _bundleUnity = bundle;
            if (bundle != null) onDownloaded(bundle);
            else onError(error);
        }));
    }

    /// <summary>
    /// Downloads the bundle at path once for the whole run (or again each time, if not keep);
    /// onLoaded gets null when the download fails.
    /// </summary>
    public static void DownloadPermanent(string path, bool keep, OnLoaded onLoaded)
    {
        AssetBundle kept;
        if (_permanent.TryGetValue(path, out kept))
        {
            onLoaded(path, kept);
            return;
        }
        Inst.StartCoroutine(Inst.Download(path, delegate(AssetBundle bundle, string error)
        {
            if (bundle != null && keep)
            {
                _permanent[path] = bundle;
            }
            onLoaded(path, bundle);
        }));
    }

    IEnumerator Download(string path, Action<AssetBundle, string> onDone)
    {
        _loading++;
        WWW www = new WWW(Common.GetDownloadRealPath(path));
        yield return www;
        _loading--;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("download " + path + " failed: " + www.error);
            onDone(null, www.error);
        }
        else
        {
            onDone(www.assetBundle, null);
        }
    }
}
