/*
 * Drives the client loading screen through a chain of asynchronous steps, each started from the
 * previous step's callback. It asks the central server for the CDN list and then for the split
 * version. It downloads two bundles and the font split, fetches the remote version file, and
 * either runs LoginUpdateCtrlNew to update config JSONs or goes straight to loading. The JSON
 * files are read one per frame, deserialized one per frame into DataService.LocalJson, and the
 * scene then forwards to LogonQuick. Each stage maps its own 0..1 progress into a window of the
 * overall bar with getRealProcess. Any failure goes to handleException, whose retry restarts from
 * BeginLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EDJson;
using UnityEngine;
using LitJson;

public class LoadingClientSceneNew : MonoBehaviour
{
    public UISlider slider;
    public UILabel lbProcess;
    public UILabel lbLog;
    public UILabel lbVersion;
    public Transform sliderFlag;
    public GameObject bg;
    /// <summary>
    /// Start of the current progress window; each stage sets it to the current target value before
    /// raising _thisPeriodMaxProcess.
    /// </summary>
    private float _lastPeriodProcess = 0;
    public UILabel gameTip;
    public GameObject TipBg;
    public GameObject logoOverSeas;
    public GameObject logoChinese;


    /// <summary>
    /// Recreated as an empty list every time Start runs.
    /// </summary>
    public static List<string> urls;
    public static string urlForKoreaAd;
    public GameObject btnBackAd;
    public GameObject btnCloseAd;
    public GameObject topBG;
    public GameObject ageLimit;


    private GameObject _btnBackAd;
    private GameObject _btnCloseAd;

    /// <summary>
    /// Raw JSON text keyed by file name, held between the load and deserialize phases; cleared
    /// before loading and after deserializing.
    /// </summary>
    private Dictionary<string, string> _dicJsons = new Dictionary<string, string>();
    private float _destSliderValue;
    /// <summary>
    /// Flag x position at full progress; the flag sits at 663.4 * v, so v = 0.5 puts it at 331.7.
    /// </summary>
    private float _flagDestPosx = 663.4f;
    /// <summary>
    /// Bundle number shown in the download log; reset to 0 and incremented before each of the
    /// _countBundle (2) downloads, so the log reads 1/2, then 2/2.
    /// </summary>
    private int _curBundle;
    private int _countBundle = 2;
    /// <summary>
    /// Amount the slider rises per FixedUpdate step toward _destSliderValue.
    /// </summary>
    private float _speedSlide = 0.03f;
    private float _thisPeriodMaxProcess = 1.0f;

    void Awake()
    {
        UISprite logoChineseSprite = logoChinese.GetComponent<UISprite>();
        if (logoChineseSprite != null)
        {
            logoChineseSprite.MakePixelPerfect();
        }

        ageLimit.SetActive(false);
    }

    /// <summary>
    /// Clears the previous client scene and the resource loader caches before any download, so a
    /// re-entry starts from empty.
    /// </summary>
    void Start()
    {

        SceneManager.GetInstance().ClearClient();
        ResourceLoader.ClearAllForReDownload();

        LogonBase.inst.isInLogonScene = false;

        string sTemp = Strings.staticVersionPrefix + App.bundleVersion;
        // The data version is appended only when one is already known.
        if (!string.IsNullOrEmpty(App.dataVersion))
        {
            lbVersion.text = sTemp + "      " + Strings.staticVersionPrefixData + App.dataVersion;
        }
        else
        {
            lbVersion.text = sTemp;
        }

        BeginLoad();
        gameTip.text = Strings.staticGameTip;
        TipBg.SetActive(false);

        urls = new List<string>();

        _btnBackAd = btnBackAd;
        _btnCloseAd = btnCloseAd;

        _btnBackAd.SetActive(false);
        _btnCloseAd.SetActive(false);
    }

    /// <summary>
    /// The update controller's events are static, so they are subscribed here and removed in
    /// OnDisable; a handler left attached would keep calling into this object after it is gone.
    /// </summary>
    void OnEnable()
    {
        LoginUpdateCtrlNew.onProcessFinished += loadData;
        LoginUpdateCtrlNew.onProcessChanged += OnUpdateFilesProcessChanged;
        Downloader.onDownloadBundleProcess += OnDownloadBundleProcessChanged;
    }

    void OnDisable()
    {
        LoginUpdateCtrlNew.onProcessFinished -= loadData;
        LoginUpdateCtrlNew.onProcessChanged -= OnUpdateFilesProcessChanged;
        Downloader.onDownloadBundleProcess -= OnDownloadBundleProcessChanged;
    }

    void OnUpdateFilesProcessChanged(float v, string log)
    {
        setProcessImmediately(getRealProcess(v), log);
    }

    void OnDownloadBundleProcessChanged(float v)
    {
        // Formats, for example, "1/2" with v as a percentage with one decimal, such as 0.256 →
        // "25.6%".
        string log = string.Format(Strings.DoloadingBuddle, _curBundle, _countBundle, v.ToString("#0.0%"));
        setProcessImmediately(getRealProcess(v), log);
    }

    /// <summary>
    /// The entry point of the whole chain and also the retry target of handleException.
    /// InitRemoteVersionPaths returns an empty string on success and an error message otherwise.
    /// </summary>
    void BeginLoad()
    {
        setProcessImmediately(0.1f, Strings.staticLoadingClientCheckVersion);

        //获取CDN
        Dictionary<string, object> dicParam3 = new Dictionary<string, object>();
        dicParam3["func"] = "logon.logic_server_info.get_cdns";
        dicParam3["product"] = App.product;
        dicParam3["ver_bundle"] = App.bundleVersion;
        dicParam3["ver_res"] = App.dataVersion;
        Downloader.inst.wwwPostCenter(dicParam3, delegate(Dictionary<string, object> dicRst)
        {
            string sError = RollRemoteManager.inst.InitRemoteVersionPaths(dicRst);

            if (string.IsNullOrEmpty(sError))
            {
                StartCoroutine(startBeginLoad());
            }
            else
            {
                handleException(new Exception(sError), false);
            }
        }, delegate(string err)
        {
            handleException(new Exception(err), false);
        });
    }

    IEnumerator startBeginLoad()
    {

        // An empty path means there is no CDN left to use, so the chain stops with an error
        // instead of requesting it.
        string fullRemotePath = RollRemoteManager.inst.getNextRemoteVersionPath();
        if (string.IsNullOrEmpty(fullRemotePath))
        {
            handleException(new Exception("cdn not found!"), false);
            yield break;
        }
        Debug.Log("资源服务器地址：" + fullRemotePath);

        setProcessImmediately(0.2f, Strings.staticLoadingClientCheckVersion);
        try
        {
            string sRemoteVer;

            // The remote version file is fetched only after all bundles and the font split are
            // ready, because that fetch runs inside the callback passed to
            // BeginJudgeSDownloadBundle.
            BeginJudgeSDownloadBundle(delegate()
                                          {
                                              Downloader.inst.wwwGet(fullRemotePath, true,
                    delegate(string url, string text, int size)
                    {
                        Dictionary<string, object> dicRemote = Json.Deserialize(text) as Dictionary<string, object>;
                        if (dicRemote == null)
                        {
                            // Passing true (clear cache) for content errors but false for network
                            // errors deletes cached JSONs only when downloaded data looked bad.
                            handleException(new Exception("下载为空！" + url + ", " + text), true);
                            return;
                        }

                        sRemoteVer = dicRemote["versions"].ToString();

                        bool shouldUpdate = false;
                        try
                        {
                            shouldUpdate = DataService.ShouldUpdate(sRemoteVer);
                        }
                        catch (Exception ex)
                        {
                            handleException(ex, true);
                            return;
                        }

                        BeginJudgeShowUpdate(shouldUpdate);
                    }, delegate(string url, string err)
                    {
                        handleException(new Exception(err), false);
                    });
                                          });
        }
        catch (Exception ex)
        {
            handleException(ex, false);
        }
    }

    /// <summary>
    /// The steps run strictly nested: split version, then DownloadAll, then DownloadUnity, then the
    /// font split. cb runs only when the font split reports success, and every failure branch ends
    /// in handleException.
    /// </summary>
    void BeginJudgeSDownloadBundle(CallBackVoid cb)
    {
        _curBundle = 0;

        //获取分包版本
        Dictionary<string, object> dicParam2 = new Dictionary<string, object>();
        dicParam2["func"] = "logon.logic_server_info.get_split_version";
        dicParam2["product"] = App.product;
        dicParam2["ver_bundle"] = App.bundleVersion;
        dicParam2["ver_res"] = App.dataVersion;

        Downloader.inst.wwwPostCenter(dicParam2, delegate(Dictionary<string, object> dicRst)
        {
            

            string sSplitVer = dicRst["rst"].ToString();
            if (string.IsNullOrEmpty(sSplitVer))
            {
                Debug.LogError("获取分包失败！ 没有获取到分包URL。");
                handleException(new Exception("get bundle version error!"), false);
                return;
            }
            // int.Parse throws on a non-numeric value.
            App.splitVersion = int.Parse(sSplitVer);


            // Windows for the two bundle stages end at 0.3 and 0.5. For example, with a target of
            // 0.2, DownloadAll at 50% maps to 0.2 + 0.5 * (0.3 - 0.2) = 0.25.
            _lastPeriodProcess = _destSliderValue;
            _thisPeriodMaxProcess = 0.3f;
            _curBundle++;

            ResourceLoader.DownloadAll(delegate(UnityEngine.Object objAll)
            {
                _lastPeriodProcess = _destSliderValue;
                _thisPeriodMaxProcess = 0.5f;
                _curBundle++;

                ResourceLoader.DownloadUnity(delegate(UnityEngine.Object objUnity)
                {
                    FontCtrl.InitFontSplit(delegate(bool success)
                                               {

                                                   if (success)
                                                   {
                                                       if (cb != null)
                                                       {
                                                           cb();
                                                       }
                                                   }
                                                   else
                                                   {
                                                       handleException(new Exception("init font split error!"), false);
                                                   }
                                               });
                }, delegate(string err)
                {
                    handleException(new Exception(err), false);
                });
            }, delegate(string err)
            {
                handleException(new Exception(err), false);
            });
        }, delegate(string err)
        {
            handleException(new Exception(err), false);
        });
    }

    void BeginJudgeShowUpdate(bool shouldUpdate)
    {
        if (shouldUpdate)
        {
            _lastPeriodProcess = _destSliderValue;
            _thisPeriodMaxProcess = 0.8f;

            // LoginUpdateCtrlNew must sit on the same GameObject; when it finishes, its
            // onProcessFinished event calls loadData through the OnEnable subscription.
            gameObject.GetComponent<LoginUpdateCtrlNew>().BeginUpdate();
        }
        else
        {
            loadData();
        }
    }

    void loadData()
    {
        StartCoroutine(beginLoadData());
    }

    /// <summary>
    /// A missing file throws inside the try, which clears the JSON cache through handleException
    /// and stops the coroutine. Otherwise it yields once per file, so loading is spread over
    /// frames.
    /// </summary>
    IEnumerator beginLoadData()
    {
        _dicJsons.Clear();
        _lastPeriodProcess = _destSliderValue;
        _thisPeriodMaxProcess = 0.9f;
        int total = DataService.mJsonsMaybeUpdate.Count;
        int count = 0;
        foreach (string jsonName in DataService.mJsonsMaybeUpdate)
        {
            try
            {
                count++;
                UnityEngine.Debug.Log("加载文件" + count + ":" + jsonName);
                string json = DataService.LoadJson(jsonName);

                if (json != null)
                {
                    _dicJsons[jsonName] = json;
                }
                else
                {
                    string msg = "没有找到此文件！jsonName:" + jsonName;
                    Debug.LogError(msg);
                    throw new Exception(msg);
                }

                // For example, file 3 of 12 gives v = 0.25. With an empty list the loop body never
                // runs, so there is no division by zero.
                float v = (float) count/total;

                setProcessAnim(getRealProcess(v), Strings.staticLoadingClientLoadData.Replace("#", string.Empty + count + "/" + total));
            }
            catch (Exception ex)
            {
                handleException(ex, true);
                yield break;
            }

            yield return 0;
        }

        StartCoroutine(beginDesrearlizeData());
    }

    /// <summary>
    /// LocalJson is cleared before filling, so Add cannot hit a key left from an earlier run, and
    /// keys from _dicJsons are already unique.
    /// </summary>
    IEnumerator beginDesrearlizeData()
    {
        _lastPeriodProcess = _destSliderValue;
        _thisPeriodMaxProcess = 1.0f;
        int total = _dicJsons.Count;
        int count = 0;
        DataService.LocalJson.Clear();
        foreach (KeyValuePair<string, string> kv in _dicJsons)
        {
            try
            {
                count++;
                UnityEngine.Debug.Log("解析：" + count + ":" + kv.Key);
                object objConfig = Json.Deserialize(kv.Value);
                // When the first parse fails, the text is parsed again after
                // Common.ReplaceSpecialCharsForJson. The first failure is not logged for
                // off_string.json. If both tries fail, the key is still added with a null value.
                if (objConfig == null)
                {
                    if (kv.Key != "off_string.json")
                    {
                        UnityEngine.Debug.LogError("try1 error: " + kv.Value);
                    }

                    string sTemp = kv.Value;
                    sTemp = Common.ReplaceSpecialCharsForJson(sTemp);
                    objConfig = Json.Deserialize(sTemp);
                    if (objConfig == null)
                    {
                        UnityEngine.Debug.LogError("try2 error: " + sTemp);
                    }
                }
                DataService.LocalJson.Add(kv.Key, objConfig);
                float v = (float)count / total;
                setProcessAnim(getRealProcess(v), Strings.staticLoadingClientDesearlize.Replace("#", string.Empty + count + "/" + total));
            }
            catch (Exception ex)
            {
                handleException(ex, true);
                yield break;
            }
            yield return 0;
        }

        // hasLoadAllJsons is set only after every file has been parsed, and the raw text is
        // dropped at that point.
        _dicJsons.Clear();
        DataService.hasLoadAllJsons = true;

        StartCoroutine(loadClientSuccess());
    }

    IEnumerator loadClientSuccess()
    {
        // Waits one second at full progress before recording the local data version and leaving
        // for LogonQuick.
        setProcessAnim(1f, Strings.staticLoadingClientSuccess);
        yield return new WaitForSeconds(1f);
        App.dataVersion = DataService.getLocalVestion();
        LogonManagerCtrl.isBackFromGame = false;
        
        App.Forward(Scenes.LogonQuick);
    }

    /// <summary>
    /// needClearCache:是否需要清楚缓存Json，比如是解密了令牌，但是反序列化失败，就应该清除Json重下次从服务器下载。这样的话下次重新从服务器下载就好了！
    /// </summary>
    /// <param name="ex"></param>
    /// <param name="needClearCache"></param>
    void handleException(Exception ex, bool needClearCache)
    {
        Debug.LogError(ex.Message);
        Debug.LogError(ex.StackTrace);

        if (needClearCache)
        {
            Debug.LogError("处理异常，清空所有jsons配置文件");
            DataService.DeleteAllConfigJsons();
        }
        else
        {
            Debug.LogError("处理意料之内的异常，不清空任何缓存及配置文件！");
        }

        // Whatever stage failed, the only way forward is the alert's OK button, which restarts
        // from BeginLoad (the CDN request) and immediately resets the bar to 0.1.
        string text = Strings.NetShut;
        AlertManager.ShowModalWithOnlyOk(text, delegate()
        {
            BeginLoad();
        }, 1, string.Empty, string.Empty, null, true);
    }

    private float getRealProcess(float curProcessOfThisPeriod)
    {
        // Linear map into the current window: with a last value of 0.5, a max of 0.8 and a stage
        // progress of 0.5, the result is 0.5 + 0.5 * 0.3 = 0.65.
        return _lastPeriodProcess + curProcessOfThisPeriod * (_thisPeriodMaxProcess - _lastPeriodProcess);
    }

    private void setProcessAnim(float v, string log)
    {
        setProcess( v,  log, false);
    }
    
    private void setProcessImmediately(float v, string log)
    {
        setProcess(v, log, true);
    }

    private void setProcess(float v, string log, bool isImmediately)
    {
        lbLog.text = log;
        _destSliderValue = v;
        // The animated form only sets the target and lets FixedUpdate move the bar. FixedUpdate
        // only moves up, so only the immediate form can lower the bar, as BeginLoad does on retry.
        if (isImmediately)
        {
            slider.sliderValue = v;
            lbProcess.text = (v * 100).ToString("#0.00") + "%";
            sliderFlag.localPosition = new Vector3( _flagDestPosx * v , 0f, 0f);
        }
    }

    void FixedUpdate()
    {
        // The bar climbs 0.03 per step and is clamped to the target: from 0.2 toward 0.3 it goes
        // 0.23, 0.26, 0.29, then 0.30.
        if (slider.sliderValue < _destSliderValue)
        {
            slider.sliderValue += _speedSlide;
            if (slider.sliderValue > _destSliderValue)
            {
                slider.sliderValue = _destSliderValue;
            }
            lbProcess.text = (slider.sliderValue * 100).ToString("#0.00") + "%";
            sliderFlag.localPosition = new Vector3(_flagDestPosx * slider.sliderValue, 0f, 0f);
        }
    }
}
