/*
 * Persistent singleton, built from a prefab on first access, that downloads asset bundles through
 * Unity's versioned cache and makes text GET and POST requests. Uncached bundle downloads are
 * tracked in wwwList; a background coroutine averages their progress into a 0–1 callback every 0.1
 * s, and the download dialog displays the same list. Text requests share CorDownloadText, which
 * polls the request each frame, can apply a timeout measured with Common.Tick, and can strip a
 * BOM, encrypt the payload and save it. wwwPostCenter wraps a dictionary as JSON in one "data"
 * field, posts it to App.centerURL, and treats any reply whose err_code is not "0" as an error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Downloader : MonoBehaviour {

	/// <summary>
	/// Static, so it can be set before the instance exists. It is only invoked while at least one
	/// uncached bundle download is in wwwList.
	/// </summary>
	public static CallBackFloat onDownloadBundleProcess = null;  // 下载进度0~1


	public AlertDownload downDialogCtrl;

	private List<WWW> wwwList = new List<WWW>();

	private static Downloader _inst;
	public static Downloader inst
	{
		get{
			if (_inst==null)
			{
				// The prefab must carry a Downloader with downDialogCtrl assigned.
				// DontDestroyOnLoad keeps the instance and its progress coroutine alive across
				// scene loads.
				GameObject go = GameObject.Instantiate(Resources.Load("ScenePrefabs/Common/资源下载器")) as GameObject;
				GameObject.DontDestroyOnLoad(go);
				_inst = go.GetComponent<Downloader>();
				_inst.downDialogCtrl.gameObject.SetActive(false);
				_inst.Init();
			}
			return _inst;
		}
	}

	void Init()
	{
		StartCoroutine(downloadProcess());
	}

	IEnumerator downloadProcess()
	{
		while (true) {
			// Skipped while nothing is downloading, so the callback is never called with 0/0.
			if(onDownloadBundleProcess!=null && wwwList!=null && wwwList.Count>0)
			{
				float cur = 0;
				float total = 0;
				for(int i=0;i<wwwList.Count;i++)
				{
					// Every request counts equally whatever its size. For example, two downloads
					// at 0.4 and 1.0 report (0.4+1.0)/2 = 0.7.
					cur += wwwList[i].progress;
					total++;
				}
				onDownloadBundleProcess(cur/total);
			}

			yield return new WaitForSeconds(0.1f);
		}
	}


	private Dictionary<string,AssetBundle> dicBundlesDownload = new Dictionary<string,AssetBundle>();

	/// <summary>
	/// 开始下载一个bundle文件
	/// </summary>
	/// <remarks>
	/// path是相对路径，文件在远程的存放路径
	/// onFinishedDownload为下载成功后的处理，如果下载不成功，bundleDownloaded为null
	/// </remarks>
    public void StartDownload(string path, OnFinishedDownload onFinishedDownload, bool showDialog=true)
    {
        string url = Common.GetDownloadRealPath(path);

		Debug.Log(url);
		
		Debug.LogError("TODO...提升版本号后，包体是否会一直变大？");
		int splitVer = App.splitVersion;

        // A cached version needs no network, so the network state check only wraps uncached URLs.
        // In both cases the same coroutine runs; for uncached URLs it is started from
        // Common.CheckNetState's callback.
        bool hasCached = Caching.IsVersionCached(url, splitVer);
        if (!hasCached)
        {
            Common.CheckNetState(delegate()
            {
                StartCoroutine(CorDownload(path, url, splitVer, hasCached, onFinishedDownload, showDialog));
            });
        }
        else
        {
            StartCoroutine(CorDownload(path, url, splitVer, hasCached, onFinishedDownload, showDialog));
        }
    }

	IEnumerator CorDownload(string path, string url, int splitVer, bool hasCached, 
	    OnFinishedDownload onFinishedDownload, bool showDialog)
	{
		/// 开始下载
		WWW www = WWW.LoadFromCacheOrDownload(url, splitVer);
		// Only real downloads go into the progress list and the dialog, so loads from the cache
		// show no dialog and do not change the averaged progress.
		if(!hasCached)
		{
			wwwList.Add(www);
			if(showDialog)
			{
				downDialogCtrl.Show(wwwList);
			}
		}

		yield return www;
		
		AssetBundle bundleDownloaded = null;
		
		if(string.IsNullOrEmpty(www.error))
		{
			bundleDownloaded = www.assetBundle;
			// Only the first bundle stored under a path is kept in the dictionary. A repeated
			// download of the same path still hands its bundle to the callback.
			if(!dicBundlesDownload.ContainsKey(path))
			{
				dicBundlesDownload[path] = bundleDownloaded;
			}
			else
			{
				/// 一般情况，不应该存在此种情况。
				Debug.LogError("error! dicBundlesDownload中已经包含此KEY，不要重复下载："+path);
			}
		}
		else
		{
			bundleDownloaded = null;

			string err = "下载失败："+ www.error + " ## " + url;
			Debug.LogError(err);
		}
		
		// This mirrors the add near the top, so the progress list and the dialog are cleaned up
		// after both success and failure.
		if(!hasCached)
		{
			wwwList.Remove(www);
			if(showDialog)
			{
				downDialogCtrl.Hide();
			}
		}

        if (onFinishedDownload != null)
        {
            // On failure bundleDownloaded is null, so callers have to check it.
            onFinishedDownload(path, url, bundleDownloaded);
        }
	}

    public void ClearAll()
    {
        foreach( KeyValuePair<string, AssetBundle> kv in dicBundlesDownload)
        {
            // Unload(true) also destroys objects already loaded from each bundle. The dictionary
            // is then emptied, so later downloads of the same paths are recorded again.
            if (kv.Value != null) kv.Value.Unload(true);
        }

        dicBundlesDownload.Clear();
    }



	/////--------------==============================================================

    public void wwwGetAndEncrypt(string url, string toLocalPath, bool withBom, OnFinishedDownloadText onFinishedDownload,
        OnDownloadProcess onDownloadProcess, OnFinishedDownloadTextError onError)
    {
        // Encrypts the received bytes and writes them to toLocalPath. The timeout is 0, which
        // disables it, and progress goes to onDownloadProcess.
        StartCoroutine(CorDownloadText(url, null, withBom, true, false, toLocalPath, 0, onFinishedDownload, onDownloadProcess, onError));
    }

    public void wwwGet(string url, bool withBom, OnFinishedDownloadText onFinishedDownload, OnFinishedDownloadTextError onError)
    {
        float timeoutSeconds = 10;
        // Keeps the result in memory only, with a 10-second timeout.
        StartCoroutine(CorDownloadText(url, null, withBom, false, true, null, timeoutSeconds, onFinishedDownload, null, onError));
    }

    public void wwwPostCenter(Dictionary<string, object> dic, CallBackDic onSuccuss, CallBackString onError)
    {
        string url = App.centerURL;

        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("error! 未设置服务器入口地址！");
            return;
        }

        Dictionary<string, object> dicTmp = new Dictionary<string, object>();
        // The server receives a single form field, "data", holding the whole request dictionary
        // serialized as JSON.
        dicTmp["data"] = EDJson.Json.Serialize(dic);


        this.wwwPost(url, dicTmp, delegate(string path, string json, int size) 
        {
            Dictionary<string, object> dicReceive = null;
            try
            {
                dicReceive = EDJson.Json.Deserialize(json) as Dictionary<string, object>;
            }
            catch (System.Exception eee)
	        {
		        string err = "Decode Error!";
                Debug.LogError(err);
                if (onError != null) onError(err);
                return;
	        }
            if (dicReceive == null)
            {
                string err = "Decode Error!";
                Debug.LogError(err);
                if (onError != null) onError(err);
                return;
            }
            // The reply must contain err_code, and err_msg whenever err_code is not "0". Only the
            // string "0" counts as success.
            string err_code = dicReceive["err_code"].ToString();
            if (err_code != "0")
            {
                string err_msg = dicReceive["err_msg"].ToString();
                string err = "Error Code: "+err_code+", Msg: "+ err_msg;
                Debug.LogError(err);
                if (onError != null) onError(err);
                return;
            }

            if (onSuccuss != null) onSuccuss(dicReceive);


        }, delegate(string path, string err)
        {
            if (onError != null) onError(err);
        });

    }

    void wwwPost(string url, Dictionary<string, object> dic, OnFinishedDownloadText onFinishedDownload, OnFinishedDownloadTextError onError)
    {
        bool withBom = false;
        float timeoutSeconds = 10;

        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, object> kv in dic)
        {
            // Every value is sent as its ToString() text.
            form.AddField(kv.Key, kv.Value.ToString());
        }

        Debug.Log("发送http消息：" + EDJson.Json.Serialize(dic));
        StartCoroutine(CorDownloadText(url, form, withBom, false, true, null, timeoutSeconds, onFinishedDownload, null, onError));
    }


    private static IEnumerator CorDownloadText(string url, WWWForm form, bool withBom,
        bool encrypt, bool onlyMemory, string toLocalPath, float timeoutSeconds,
        OnFinishedDownloadText onFinishedDownload, OnDownloadProcess onDownloadProcess,
        OnFinishedDownloadTextError onError)
    {

        Debug.Log("CorDownloadText url: " + url);
        WWW www = null;

        if (form == null)
        {
            www = new WWW(url);
        }
        else
        {
           
            www = new WWW(url, form);
        }


		bool isDone = false;
        // Elapsed time is Common.Tick minus this start value, compared with timeoutSeconds*1000,
        // so the ticks are treated as milliseconds. With the 10 s default, the timeout fires once
        // more than 10000 ticks have passed.
        int tick = Common.Tick;

        while (!isDone)
        {
            // A timeout reports DataDef.kLoadingClientTimeoutFlag in place of a WWW error. A
            // timeoutSeconds of 0 turns the check off.
            if (timeoutSeconds > 0 &&  Common.Tick - tick > timeoutSeconds*1000)
            {
                isDone = true;
                if (onError != null)
                {
                    onError(url, DataDef.kLoadingClientTimeoutFlag);
                }
            }
            else
            {
                if (www.isDone)
                {
                    isDone = true;
                    if (string.IsNullOrEmpty(www.error))
                	{
                		string text = www.text;

						// With withBom, the first three bytes, the length of a UTF-8 byte order
						// mark, are dropped only from the JSON string. The data array that is
						// encrypted or saved keeps them.
						byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
                        string sJson = string.Empty;
						if(withBom)
						{
							sJson = System.Text.Encoding.UTF8.GetString(data, 3, data.Length-3);
						}
                        else
                        {
                            sJson = text;
                        }
                        
							
						if(encrypt)
                        {
                            data = DataModule.EDEncrypt(data);
                        }
						
                        if (!onlyMemory)
                        {
                            DataModule.WriteToFile(toLocalPath, data);
                        }
						
						Debug.Log("www text:" + sJson);

                        if (onFinishedDownload != null)
                        {
                            onFinishedDownload(url, sJson, www.size);
                        }
                	}
                	else
                	{
						
						string err = "下载此文件失败！"+url+", error: " + www.error;
                        Debug.LogError("www error:" + err);
                        if (onError != null)
                        {
                            onError(url, www.error);
                        }
                	}

                }
                else
                {
                    if (onDownloadProcess != null)
                    {
                        onDownloadProcess(url, www.progress);
                    }
                    // Yields one frame per poll. The branches that finish do not yield, so the
                    // loop ends straight after them.
                    yield return 0;
                }
            }
        }
	}



	/////------ 专门为loading流程定制的get方法，显示loading框，统计超时时间

	public void wwwGet_Loading(string url, CallBackString fSuccess, CallBackString fFailed)
	{
		StartCoroutine(CorWwwGet_Loading(url, fSuccess, fFailed));
	}

	static IEnumerator CorWwwGet_Loading(string url, CallBackString fSuccess, CallBackString fFailed)
	{
		Debug.Log("request www text, url: "+url);

		// The loading indicator stays up for the whole request and is hidden on every exit:
		// success, error, or the 8-second timeout.
		AlertManager.ShowLoading(true);
		WWW www = new WWW(url);
		bool isDone = false;
		int tick = Common.Tick;
		while(!isDone)
		{
			const float timeout = 8; // 请求超时，8秒
			if(Common.Tick - tick < timeout * 1000)
			{
				if(www.isDone)
				{
					isDone = true;
					
					AlertManager.ShowLoading(false);

					if(string.IsNullOrEmpty(www.error))
					{
						Debug.Log("www text:" + www.text);
						if(fSuccess != null)
						{
							fSuccess(www.text);
						}
					}
					else
					{
						Debug.Log("www error:" + www.error);
						if(fFailed != null) 
						{
							fFailed("网络数据错误，请重试！");
						}
					}
				}
				
				// Polls every 0.1 s, including once more after completion before the loop
				// condition ends the loop.
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				isDone = true;
				
				AlertManager.ShowLoading(false);
				if(fFailed != null)
				{
					fFailed("网络错误，请求超时！");
				}
			}
		}
	}


}
