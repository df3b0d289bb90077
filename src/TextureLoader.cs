/*
 * Loads textures by path, caches them and hands them to UITexture objects or callbacks. The static
 * BeginLoad entry points reach the single instance, whose BeginLoadTexture serves a cached texture
 * at once, attaches the caller to a request already pending for that path, or queues a new
 * request. A coroutine started in Start takes one queued request per frame; CorLoadTexture loads
 * it through ResourceLoader and AfterLoad caches the result and fires every waiting callback. Each
 * cache entry holds an estimated size in MB and a use counter id; ClearCache frees non-permanent
 * entries, either all of them or the least recently used half.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using EDJson;
using DownloaderDemo;


/// <summary>
/// 　使用方式
/// 　1.缩略图加载：先设置占位图，然后直接调用TextureLoader.BeginLoad(this.gameObject,imagePath);
///
/// 　2.大图加载：先放一个需要加载的缩略图过去，然后抛个动画等待加载好替换就好了。
/// 　目前不考虑做分包加载的问题，图片资源都会在assets里有的。
/// </summary>
public class TextureLoader : MonoBehaviour
{
    /// <summary>
    /// 待载入
    /// </summary>
    private List<StTxtRequest> _queueToLoad = new List<StTxtRequest>();

    /// <summary>
    /// 载入中
    /// </summary>
    private List<StTxtRequest> _queueLoading = new List<StTxtRequest>();

    /// <summary>
    /// Cache keyed by the requested path; entries are written back into the dictionary after each
    /// change.
    /// </summary>
    private Dictionary<string, StTxtLoaded> _dicLoaded = new Dictionary<string, StTxtLoaded>();


    /// <summary>
    ///目前纹理缓存大小
    /// </summary>
    public float curBufferSize =0;

    /// <summary>
    ///纹理缓存大小
    /// </summary>
    public float maxBufferSize = 20;

    /// <summary>
    /// Running total of the estimated MB of all cached textures; AddToBuffer adds to it and every
    /// removal path subtracts.
    /// </summary>
    public float CurBufferSize{
        get{ return curBufferSize; }
        set{ curBufferSize = value; }
    }

    /// <summary>
    /// 是否缓存过多要清理
    /// </summary>
    public bool clearBuffer;

    public UILabel labelInfo;

    private void test(){
        for(int i=0;i<5;i++){
            var imagePath = "c"+(i+1)+".jpg";
            BeginLoad(null,imagePath,onTest);
        }
        for(int i=0;i<10;i++){
            var imagePath = "home.jpg";
            BeginLoad(null,imagePath,onTest,false);
        }
    }
    private void onTest(StTxtResponse st){
        Debug.LogError(st.data.path);
    }

    /// <summary>
    /// Runs every frame for the life of the object; when jumpOneCheck is set, that frame skips
    /// CheckLoad and the flag is cleared.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        CurBufferSize=0;
        clearBuffer = false;
        while (true)
        {
            if (jumpOneCheck)
            {
                jumpOneCheck = false;
            }
            else
            {
                CheckLoad();
            }
            yield return 0;
        }
    }

    private static TextureLoader _instance = null;

    /// <summary>
    /// Returns null once the application is quitting; otherwise it creates the loader from a prefab
    /// on first use and keeps it across scene loads.
    /// </summary>
    public static TextureLoader getInstance()
    {
        if (isAppQuit)
        {
            return null;
        }
        if (_instance == null)
        {
            var go = Instantiate(Resources.Load("ScenePrefabs/Common/纹理加载器")) as GameObject;
		    DontDestroyOnLoad(go);
            _instance = go.GetComponent<TextureLoader>();
        }

        return _instance;
    }

    #region 管理类

    /// <summary>
    /// 针对renderer渲染到带renderer的子物体上，randerer上没有纹理则会被正常销毁
    /// </summary>
    /// <param name="renderGo"></param>
    /// <param name="imagePath"></param>
    /// <param name="tag"></param>
    /// <param name="onFinished"></param>
    public static void BeginLoadToRender(GameObject renderGo, string imagePath, OnLoadFinished onFinished = null, string tag = ""){
        // Each renderer gets its own new material, black while waiting and white once the texture
        // arrives; the renderers all ask for the same path, so later requests join the first
        // pending one or hit the cache.
        var arr = renderGo.GetComponentsInChildren<Renderer>();
        foreach (var render in arr)
        {
            if (render != null)
            {
                var matDefault = new Material(Shader.Find("Effect/Unlit/TransparentCullOff"));
                render.material = matDefault;
                render.material.color = new Color(0, 0, 0);
                BeginLoad(null, imagePath, delegate(StTxtResponse rst)
                {
                    if (render != null && matDefault != null)
                    {
                        matDefault.mainTexture = rst.data.txt;
                        render.material = matDefault;
                        render.material.color = new Color(1, 1, 1);
                    }
                    if(onFinished != null)
                        onFinished(rst);
                }, false, false, tag);
            }
            else
                Debug.LogError("这个物体没有Renderer脚本");
        }
    }

    /// <summary>
    /// 加载纹理,不自动销毁
    /// </summary>
    public static void BeginLoad(GameObject go, string imagePath, OnLoadFinished cb = null, bool isPermanent = false, bool isNeedLoadBigTexture = false, string tag = "")
    {
        // Plain load: no auto destroy and no fade in.
        BeginLoad(go,imagePath,false,0,cb,isPermanent,isNeedLoadBigTexture,tag);
    }

    public static void BeginLoad(GameObject go, string imagePath,bool autoDestroy,float durationShowAlpha = 0, OnLoadFinished cb = null, bool isPermanent = false, bool isNeedLoadBigTexture = false, string tag = "")
    {
        if (isNeedLoadBigTexture)
        {
            // Asks for the large variant by replacing every dot, e.g. "bg.jpg" becomes "bg_x.jpg".
            imagePath = imagePath.Replace(".","_x.");
        }
        getInstance().BeginLoadTexture(go, imagePath, autoDestroy,durationShowAlpha, cb, isPermanent, tag);
    }

    /// <summary>
    /// 预加载,一般要后调用缓存清理方法
    /// </summary>
    /// <param name="imagePath"></param>
    /// <param name="showWait"></param>
    /// <param name="cb"></param>
    /// <param name="isPermanent"></param>
    public static void BeginPreloadToCache(string imagePath, bool showWait, OnLoadFinished cb, bool isPermanent = false) {
        if(showWait){
            // Shows the loading indicator and skips the next frame's queue check.
            AlertManager.ShowLoading(true);
            getInstance().jumpOneCheck = true;//防止协程的后续允许冲撞
        }
        BeginLoad(null, imagePath, delegate(StTxtResponse rst) { 
            if(showWait){
                AlertManager.ShowLoading(false);
            }
            // Runs the caller's callback with a new response and no target object.
            getInstance().safeCallBack(null, cb, rst.data);
        }, isPermanent);
    }

    /// <summary>
    /// 预加载集合
    /// </summary>
    /// <param name="imagePaths"></param>
    /// <param name="showWait"></param>
    /// <param name="cb"></param>
    /// <param name="isPermanent"></param>
    public static void BeginPreloadToCache(List<string> imagePaths, bool showWait, OnLoadFinished cb, bool isPermanent = false) {
        // An empty list returns at once, and cb is never called.
        if (imagePaths.Count == 0) return;
        if(showWait){
            AlertManager.ShowLoading(true);
            getInstance().jumpOneCheck = true;
        }
        // Shared by all the closures below; the loading indicator is hidden once the count reaches
        // the number of paths. Duplicate paths each get their own callback, so the count still
        // reaches it.
        int finishCount = 0;
        for (int i = 0; i < imagePaths.Count; ++i)
        {
            BeginLoad(null, imagePaths[i], delegate(StTxtResponse rst) { 
                finishCount += 1;
                if (finishCount >= imagePaths.Count)
                {
                    if(showWait){
                        AlertManager.ShowLoading(false);
                    }
                }
                getInstance().safeCallBack(null, cb, rst.data);
            }, isPermanent);
        }
    }

    /// <summary>
    /// 使用缓存
    /// </summary>
    /// <param name="go"></param>
    /// <param name="imagePath"></param>
    /// <param name="cb"></param>
    public static void SetWithCachedTexture(GameObject go, string imagePath, OnLoadFinished cb = null)
    {
        BeginLoad(go,imagePath,cb);
    }

    /// <summary>
    /// 清理缓存
    /// </summary>
    /// <param name="isAllOrHalf"></param>
    /// <param name="withoutTags"></param>
    public static void ClearCache(bool isAllOrHalf = true, List<string> withoutTags = null) {
        // Null is replaced by an empty list, since ClearBufferWithHalfOld reads the list without a
        // null check.
        if(withoutTags == null) withoutTags = new List<string>();
        if (isAllOrHalf)
        {
            getInstance().ClearBuffer(withoutTags);
        }
        else
        {
            getInstance().ClearBufferWithHalfOld(withoutTags);
        }
    }

    #endregion 管理类

    #region 底层

    public void BeginLoadTexture(GameObject go, string path,bool autoDestroy,float durationShowAlpha ,OnLoadFinished cb, bool isPermanent = false, string tag = "")
    {
        if (go != null)
        {
            // The target stays hidden until setTexture activates it with a real texture.
            go.SetActive(false);
            if(autoDestroy)
                TextureAutoOperator.AutoDestroy(go,path);
            if(durationShowAlpha != 0)
                TextureAutoOperator.AutoShowAlpha(go,durationShowAlpha);
            // Detaches the object from any earlier pending request, so an older load cannot
            // overwrite this one.
            AbortIfIsLoading(go);
        }

        if (isExisted(path) == true)
        {
            StTxtLoaded stLoaded = getExisted(path);
            // Can only raise the permanent flag, never lower it.
            stLoaded.request.isPermanent = stLoaded.request.isPermanent || isPermanent;
            safeCallBack(go, cb, stLoaded);
        }
        else if (isLoading(path))
        {
            addCallBack(go, path, cb);
        }
        else
        {
            // gameObjects and cbs are index-aligned: entry i of one pairs with entry i of the
            // other, and the object may be null.
            StTxtRequest saveReq;
            saveReq = new StTxtRequest();
            saveReq.gameObjects = new List<GameObject>();
            saveReq.gameObjects.Add(go);
            saveReq.path = path;
            saveReq.cbs = new List<OnLoadFinished>();
            saveReq.cbs.Add(cb);
            saveReq.isPermanent = isPermanent;
            saveReq.tag = tag;
            _queueToLoad.Add(saveReq);
        }
    }

    /// <summary>
    /// 是否正在载入中
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private bool isLoading(string path)
    {
        for (int i = 0; i < _queueToLoad.Count; i++)
        {
            if (_queueToLoad[i].path == path)
            {
                return true;
            }
        }
        for (int i = 0; i < _queueLoading.Count; i++)
        {
            if (_queueLoading[i].path == path)
            {
                return true;
            }
        }
        return false;
    }

    public bool hasLoadingTextures{
        get{ return _queueToLoad.Count != 0 || _queueLoading.Count != 0; }
    }

    /// <summary>
    /// 销毁时调用，关键点在于如果唯一，则直接自己,如果不唯一说明该路径的纹理还有其他目标在等着接收,就别自己抹杀了
    /// </summary>
    /// <param name="go"></param>
    public void AbortIfIsLoading(GameObject go)
    {
        // Only the first request holding go in each queue is handled. If go is its only target,
        // the whole request is dropped; a request dropped from _queueLoading is later freed by
        // AfterLoad. Otherwise go and the callback at the same index are removed.
        for (int i = 0; i < _queueToLoad.Count; i++)
        {
            StTxtRequest req = _queueToLoad[i];
            if (req.gameObjects.Contains(go) && req.gameObjects.Count == 1)
            {
                _queueToLoad.Remove(req);
                break;
            }
            else if (req.gameObjects.Contains(go))
            {
                int idx = req.gameObjects.IndexOf(go);
                req.gameObjects.RemoveAt(idx);
                req.cbs.RemoveAt(idx);
                break;
            }
        }
        for (int i = 0; i < _queueLoading.Count; i++)
        {
            StTxtRequest req = _queueLoading[i];
            if (req.gameObjects.Contains(go) && req.gameObjects.Count == 1)
            {
                _queueLoading.Remove(req);
                break;
            }
            else if (req.gameObjects.Contains(go))
            {
                int idx = req.gameObjects.IndexOf(go);
                req.gameObjects.RemoveAt(idx);
                req.cbs.RemoveAt(idx);
                break;
            }
        }
    }

    /// <summary>
    /// 添加回调
    /// </summary>
    /// <param name="go"></param>
    /// <param name="path"></param>
    /// <param name="cb"></param>
    private void addCallBack(GameObject go, string path, OnLoadFinished cb)
    {
        // Appends to every request in either queue that has this path.
        for (int i = 0; i < _queueToLoad.Count; i++)
        {
            if (_queueToLoad[i].path == path)
            {
                _queueToLoad[i].gameObjects.Add(go);
                _queueToLoad[i].cbs.Add(cb);
            }
        }
        for (int i = 0; i < _queueLoading.Count; i++)
        {
            if (_queueLoading[i].path == path)
            {
                _queueLoading[i].gameObjects.Add(go);
                _queueLoading[i].cbs.Add(cb);
            }
        }
    }

    /// <summary>
    /// 是否缓存中已存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public bool isExisted(string path)
    {
        
        return _dicLoaded.ContainsKey(path);
    }

    /// <summary>
    /// 取缓存
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private StTxtLoaded getExisted(string path)
    {
        // Marks the entry as just used, so it sorts as newest when the older half is cleared.
        resetLoadedTxtId(path);
        return _dicLoaded[path];
    }

    private int _txtId = 0;

    /// <summary>
    /// Ids only grow, so a higher id means more recent use.
    /// </summary>
    private int getNewId()
    {
        return _txtId++;
    }

    /// <summary>
    /// 记录使用频率
    /// </summary>
    /// <param name="path"></param>
    private void resetLoadedTxtId(string path)
    {
        if (_dicLoaded.ContainsKey(path))
        {
            var saveLoaded  = _dicLoaded[path];
            saveLoaded.id = getNewId();
            _dicLoaded[path] = saveLoaded;
        }
    }

    /// <summary>
    /// 执行载入
    /// </summary>
    private void CheckLoad()
    {
        // A pending full clear runs before the next load starts.
        if (clearBuffer)
        {
            clearBuffer = false;
            ClearBuffer();
        }
        if (_queueToLoad.Count > 0)
        {
            // At most one request starts per frame, in the order requests were queued.
            var stReq = _queueToLoad[0];
            _queueToLoad.RemoveAt(0);
            StartCoroutine(CorLoadTexture(stReq));
        }
    }

    /// <summary>
    /// 立即载入全部
    /// </summary>
    public void CheckLoadAllImmdietely()
    {
        // The count is read first, because each CheckLoad shrinks the queue. Each started
        // coroutine loads and runs AfterLoad before its first yield, so everything queued is done
        // when this returns.
        int times = _queueToLoad.Count;
        for (int i = 0; i < times; i++)
        {
            CheckLoad();
        }
    }
        
    /// <summary>
    /// 载入
    /// </summary>
    /// <param name="stReq"></param>
    /// <returns></returns>
    private IEnumerator CorLoadTexture(StTxtRequest stReq)
    {
        _queueLoading.Add(stReq);
        Texture txt =null;
            
        // The extension is removed and then the folders, e.g. "ui/bg/a.jpg" becomes "a", so
        // textures are looked up by bare file name.
        string ex = Path.GetExtension(stReq.path);
        var realReqPath = stReq.path;
        if(!string.IsNullOrEmpty(ex))
            realReqPath = realReqPath.Replace(ex,string.Empty);
        
        var filename = Path.GetFileName(realReqPath);
        UnityEngine.Object obj = ResourceLoader.LoadFromAll(filename,typeof(Texture));
        
        if (obj != null){
            // Later Destroy calls act on this copy, not on the loaded asset.
            txt = Instantiate(obj) as Texture;
        }

        AfterLoad(stReq, txt);
        yield return 0;
    }


    /// <summary>
    /// 载入后处理，回调或缓存
    /// </summary>
    /// <param name="stReq"></param>
    /// <param name="txt"></param>
    private void AfterLoad(StTxtRequest stReq, Texture txt)
    {
        // A request missing from _queueLoading was aborted in the meantime, so its texture is
        // destroyed instead of cached.
        if (_queueLoading.Contains(stReq)){
            _queueLoading.Remove(stReq);
            StTxtLoaded stLoaded;
            stLoaded = new StTxtLoaded();
            stLoaded.request = stReq;
            stLoaded.id = getNewId();
            stLoaded.path = stReq.path;
            stLoaded.txt = txt;
            stLoaded.txtSize = caculateSize(txt);
            stLoaded.releaseCount = 0;

            // A failed load is not cached, but its callbacks still run with a null texture, and
            // setTexture then leaves the object hidden.
            if (txt != null)
            {
                AddToBuffer(stReq,stLoaded);
            }

                
            for (int i=0;i<stReq.cbs.Count;++i)
            {
                // If the path was already cached, AddToBuffer refused the new entry, so callers
                // get the cached one.
                if(_dicLoaded.ContainsKey(stReq.path))
                    safeCallBack(stReq.gameObjects[i], stReq.cbs[i], _dicLoaded[stReq.path]);
                else
                    safeCallBack(stReq.gameObjects[i], stReq.cbs[i], stLoaded);
            }
        }else{
            DestroyTexture(txt);
        }
    }

    private void DestroyTexture(Texture txt){
        Destroy(txt);
    }

    public delegate void OnLoadFinished(StTxtResponse st);

    public void safeCallBack(GameObject go, OnLoadFinished cb, StTxtLoaded st)
    {
        // The texture is applied before the callback runs, so the callback sees the object already
        // showing it.
        Common.SafeCall(delegate
            {
                setTexture(go, st);
                if (cb != null)
                { 
                    var inst = new StTxtResponse();
                    inst.gameObject = go;
                    inst.data = st;
                    cb(inst);
                }
            }
        );
    }

    public void setTexture(GameObject go, StTxtLoaded st){
        // releaseCount counts assignments to a UITexture; RemoveFromBufferByPath counts it back
        // down.
        if (go != null && st.txt != null )
        {
            go.SetActive(true);
            UITexture uiTexture = go.GetComponent<UITexture>();
            if (uiTexture != null)
            {
                uiTexture.mainTexture = st.txt;
                st.releaseCount += 1;
                _dicLoaded[st.path] = st;
            }
        }
    }

    

    private int caculateRealPixel(int pixel)
    {
        // Rounds up to a power of two: 300 gives log2 of about 8.23, ceiling 9, so 512; 256 stays
        // 256; zero or less gives 0.
        if(pixel <= 0) return 0;
        return (int)Mathf.Pow(2, Mathf.CeilToInt(Mathf.Log(pixel, 2)));
    }

    /// <summary>
    /// 计算纹理的真实大小，尺寸仍然以纹理原始大小为准。
    /// </summary>
    /// <param name="txt"></param>
    /// <returns></returns>
    private float caculateSize(Texture txt)
    {
        // Four bytes per pixel at power-of-two size: a 300x200 texture counts as 512x256 = 131072
        // pixels, times 4 = 524288 bytes, which is 0.5 MB.
        if (txt == null ) return 0;
        var width = caculateRealPixel(txt.width);
        var height = caculateRealPixel(txt.height);

        int countRealPixel = width * height;
		float size = countRealPixel * 4.0f / 1024.0f / 1024.0f;
        return size;
	}

	#endregion 底层，与程序性能相关的

	#region 缓存管理器

	//放入缓存的方法
	public bool jumpOneCheck = false;
	private void AddToBuffer(StTxtRequest stReq,StTxtLoaded stLoaded)
	{
        // A path already cached is logged and left as it is, so the size total is not counted
        // twice.
        if (_dicLoaded.ContainsKey(stReq.path)) { Debug.LogError("错误：已有纹理！"); return; }
        _dicLoaded.Add(stReq.path, stLoaded);
		CurBufferSize += stLoaded.txtSize;
	}

    /// <summary>
    /// Static so it stays set after the instance goes away; getInstance checks it.
    /// </summary>
    private static bool isAppQuit = false;
    void OnApplicationQuit()
    {
        isAppQuit = true;
    }

	/// <summary>
	/// Lowers the use count first. With careReleaseCount the entry stays while the count is still
	/// above zero, e.g. 2 becomes 1 and it is kept, 1 becomes 0 and it is freed. Without it, the
	/// entry is always freed.
	/// </summary>
	public void RemoveFromBufferByPath(string path, bool careReleaseCount = false)
	{
		if (isExisted(path))
		{
            var stLoaded = _dicLoaded[path] ;
            stLoaded.releaseCount -= 1;
            _dicLoaded[path] = stLoaded;
            if (careReleaseCount && stLoaded.releaseCount > 0)
            {
                return;
            }
			if (_dicLoaded[path].txt != null)
			{
				Destroy(_dicLoaded[path].txt);
			}
			CurBufferSize -= _dicLoaded[path].txtSize;
			_dicLoaded.Remove(path);
		}
	}

    private void RemoveFromBufferByIds(List<int> ids)
    {
        // Each id is mapped back to its path by a linear scan, then removed without regard to its
        // release count.
        for (int i = 0; i < ids.Count;++i)
        {
            var tagStr = string.Empty;
            foreach (var item in _dicLoaded)
            {
                if (ids[i] == item.Value.id)
                {
                    tagStr = item.Value.path;
                    break;
                }
            }
            RemoveFromBufferByPath(tagStr);
        }
    }

    //清理缓存的方法
    private void ClearBuffer(List<string> withoutTag = null)
    {
        if (withoutTag == null) withoutTag = new List<string>();
        List<string> saveKeyList = new List<string>();
        // Permanent entries and those whose tag is in withoutTag are kept. Keys are collected and
        // removed after the loop, because changing a dictionary while enumerating it throws.
        foreach (var item in _dicLoaded)
        {
            var status = item.Value;
            if (!status.request.isPermanent && !withoutTag.Contains(status.request.tag))
            {
                if (status.txt != null)
                    DestroyTexture(item.Value.txt);
                CurBufferSize -= status.txtSize;
                saveKeyList.Add(item.Key);
            }
        }
        for (int i = 0; i < saveKeyList.Count; ++i)
        {
            _dicLoaded.Remove(saveKeyList[i]);
        }
    }

    //这是可选的释放方式。只按使用时间的顺序，释放一半的纹理。
    private void ClearBufferWithHalfOld(List<string> withoutTag = null)
    {
        List<int> ids = new List<int>();
        foreach (var item in _dicLoaded)
        {
            var status = item.Value;
            if (!status.request.isPermanent && !withoutTag.Contains(status.request.tag))
            {
                ids.Add(item.Value.id);
            }
        }
        // Ascending ids put the least recently used first; the first half, rounded down, is freed,
        // e.g. 5 eligible entries free 2.
        ids.Sort(sortAsc);
        Debug.Log("所有纹理id："+Json.Serialize(ids));
        ids = ids.GetRange(0,ids.Count / 2);
        Debug.Log("清理id："+Json.Serialize(ids));
        RemoveFromBufferByIds(ids);
    }

    /// <summary>
    /// Orders ints ascending: negative, zero or positive as a is less than, equal to or greater
    /// than b.
    /// </summary>
    public static int sortAsc(int a, int b)
    {
        return a > b ? 1 : a < b ? -1 : 0;
    }
	#endregion 内存管理器
}
