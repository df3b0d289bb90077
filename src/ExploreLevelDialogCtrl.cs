/*
 * Runs the level-exploration dialog. It shows how many explorations remain, plays a short loading
 * bar, sends the explore request and shows the returned text, image and awards. On start it asks
 * the server for the used count and a regain window, and turns that window into a number of
 * pending regains. A one-second System.Threading.Timer counts refresh_time down, while Update
 * applies each regain as it expires and advances the bar. The remaining count shown is Max_explore
 * minus the server's used count plus the regains applied locally since the last server reply.
 */
using UnityEngine;
using System.Collections.Generic;
using DataResource;
using System.Threading;

public class ExploreLevelDialogCtrl : BaseUICtrl
{
    public GameObject exploreBefore;
    public GameObject btnExplore;
    public GameObject btnExploreHandle;
    //中间加载打开的View.
    public GameObject goMiddleLoading;
    public GameObject goMiddleResult;
    public GameObject goMiddle;
    public GameObject goFrame;
    /// <summary>
    /// 当前关卡名字.
    /// </summary>
    public GameObject LevelName;
    //最大探索次数.
    public GameObject ExploreCount;
    //剩余探索次数.
    public GameObject ExploreRemainCount;

    public GameObject EventImgBefore;
    public GameObject EventImgIng;
    public GameObject EventImgResult;
    //探索剩余时间.
    public GameObject ReGain;

    private RoleData roleSystem;
    /// <summary>
    /// Count of regains still pending. Update applies one each time refresh_time drops below zero,
    /// and ExploreSuccess adds one per explore made.
    /// </summary>
    private int isGain;//回复探索次数加进度条的进度值.
    /// <summary>
    /// Length of one regain period in seconds, read from the regain_explore config in _init and
    /// reused to restart refresh_time.
    /// </summary>
    private int time_temp;//缓存回复探索时间.


    public int end_time;//下次回复探索次数时间.
    public int start_time;//上次回复探索次数时间.
    /// <summary>
    /// Regains applied locally since the last server count. RefreshExploreCount and ExploreLevel
    /// add it back, and ExploreSuccess zeroes it because the new server count already covers them.
    /// </summary>
    private int GainTimeAleardy;//超过的探索次数.

    /// <summary>
    /// Filled lazily by GetInstance, which is its only setter.
    /// </summary>
    private static ExploreLevelDialogCtrl _instance;

    //是否加载过载进度条.

    bool isLoadExploreProcess = false;
    UISlider exploreUISlider;
    UILabel txtPercent;
    GameObject goProcess;
    //探索结果.
    public Dictionary<string, object> dicExploreResult;
    int awwardItemAddDepth = 0;

    int Max_explore;
    int refresh_time;
    TimeSystem time;
    private Timer regainTimer;
    /// <summary>
    /// Static, so it outlives the dialog. ExploreLevel sets it on each click, and explore() and
    /// ExploreSuccess read it.
    /// </summary>
    private static int isFree = (int)ExploreFreeState.Success;
    void Awake()
    {
        base.Awake();
        // Both buttons end in ExploreLevel. The handle button first resets the loading view.
        UIEventListener.Get(btnExplore).onClick = ExploreLevel;
        UIEventListener.Get(btnExploreHandle).onClick = ExploreHandle;
    }

    // Use this for initialization
    void Start()
    {
        // Passed to AwardItemUICtrl.ShowGrid as its depth argument when awards are drawn.
        awwardItemAddDepth = Common.GetMaxDepthOfChilds(gameObject);
        _init();

    }

    void OnDestroy()
    {
        exploreUISlider = null;
        txtPercent = null;
        // The timer keeps firing CheckRefresh every second until it is disposed, so it is stopped
        // here with the dialog.
        if (regainTimer != null)
        {
            regainTimer.Dispose();
            regainTimer = null;
        }
    }

    public static ExploreLevelDialogCtrl GetInstance()
    {
        // The first call opens the frame prefab and takes the controller from its children. Later
        // calls reuse the cached instance.
        if (_instance == null)
        {
            CommonDialogFrameCtrl cCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Common/ExploreLevelDialog", 1, 200);
            _instance = cCtrl.GetComponentInChildren<ExploreLevelDialogCtrl>();
        }
        return _instance;
    }

    // Update is called once per frame
    void Update()
    {
        if (isLoadExploreProcess)
        {
            // Adds 0.04 per frame, so the bar fills in about 25 frames; 0.4 is shown as "40.0%".
            // It ends only once sliderValue reads exactly 1.
            if (exploreUISlider.sliderValue != 1)
            {
                exploreUISlider.sliderValue += 0.04f;
                txtPercent.text = (exploreUISlider.sliderValue * 100f).ToString(".0") + "%";
            }
            else
            {
                // The flag is cleared before explore() so the request is sent once per filled bar.
                isLoadExploreProcess = false;
                explore();
            }
        }
        if (isGain > 0)
        {
            // The timer stops refresh_time at -1. Each time it gets there, one regain is applied
            // and the countdown restarts at a full period. For example, with isGain 3 the label is
            // redrawn three times, once per period.
            if (refresh_time < 0)
            {
                GainTimeAleardy++;
                isGain--;
                refresh_time = time_temp;
                RefreshExploreCount();
            }
            else
            {
                ReGain.GetComponent<UILabel>().text = TimeSystem.ConvertToTime(refresh_time).ToString();
            }
        }
    }

    void OnEnable()
    {
        // Every time the dialog is shown it returns to the pre-explore state with an empty, hidden
        // bar.
        exploreBefore.SetActive(true);
        _initProcess();

    }
    void OnDisable()
    {
    }

    private void _init()
    {
        roleSystem = RoleData.Own();
        // Allowed explorations are the config base plus the VIP bonus; config 10 and bonus 2 give
        // 12.
        Max_explore = int.Parse(ConfigSystem.GetInstance().GetParamByKey("explore_num").ToString()) + roleSystem.vipModel.Explorer_add;

        LevelName.GetComponent<UILabel>().text = LevelModel.CurrentLevel.Name;
        isGain = 0;
        time_temp = int.Parse(ConfigSystem.GetInstance().GetParamByKey("regain_explore").ToString());
        // Starts at a full period. ReGainExploreCount may shorten it to the remainder of the
        // server window.
        refresh_time = time_temp;
        start_time = 0;
        end_time = 0;
        GainTimeAleardy = 0;
        GetReGainTime();
    }
    void GetReGainTime()
    {
        Dictionary<string, object> tempData2 = new Dictionary<string, object>();
        // Empty request for the used count and the regain window. The reply fills start_time and
        // end_time in seconds.
        DataHelper.GetInstance().SendDataAsync(2, 212, tempData2, false, delegate (ushort m, ushort s, Dictionary<string, object> rst)
        {
            roleSystem.ExploreCount = int.Parse(rst["explore_count"].ToString());
            // A negative count from the server is clamped to 0, so remaining never starts above
            // Max_explore.
            if (roleSystem.ExploreCount < 0)
            {
                roleSystem.ExploreCount = 0;
            }

            start_time = int.Parse(rst["begin_time"].ToString());
            end_time = int.Parse(rst["end_time"].ToString());

            // Regains are computed before the labels are drawn. GainTimeAleardy is still 0 at this
            // point, so the first label shows the server count alone.
            ReGainExploreCount();
            RefreshExploreCount();
        }, null);
    }
    /// <summary>
    /// 计算探索次数值.
    /// </summary>
    void RefreshExploreCount()
    {
        ExploreCount.GetComponent<UILabel>().text = Max_explore.ToString();
        // Example: Max 12, used 5, one local regain gives 12 - 5 + 1 = 8 remaining.
        ExploreRemainCount.GetComponent<UILabel>().text = (Max_explore - roleSystem.ExploreCount + GainTimeAleardy).ToString();
    }

    #region MVC

    private ExploreLevelDialogModel Model
    {
        get { return (ExploreLevelDialogModel)GetModel(); }
    }

    //回调函数——显示界面
    public static void Show()
    {
        GetInstance().ShowDialog();
    }
    private void ShowDialog()
    {
        Model.Show();
    }

    #endregion MVC
    /// <summary>
    /// 初始化探索进度条.
    /// </summary>
    void _initProcess()
    {
        goMiddleLoading.SetActive(true);
        // Pushes the loading view 10 units toward the camera. loadExploreEvent moves it back by
        // the same amount.
        goMiddleLoading.transform.localPosition += new Vector3(0, 0, -10);
        goMiddleResult.SetActive(false);
        goProcess = ObjectManage.GetChildObject(goMiddleLoading, "Process");
        GameObject goValue = ObjectManage.GetChildObject(goProcess, "Value");
        exploreUISlider = goProcess.GetComponent<UISlider>();
        txtPercent = goValue.GetComponent<UILabel>();
        exploreUISlider.sliderValue = 0f;
        txtPercent.text = "0%";
        // Stays hidden until StartProcess, so opening the dialog shows no bar.
        goProcess.SetActive(false);
    }
    private void ReGainExploreCount()
    {
        // A countdown that is already running is left alone, so a second server reply does not
        // reset it.
        if (isGain > 0)
        {
            return;
        }

        // Whole periods in the window become pending regains, and a partial period becomes the
        // first, shorter countdown. Window 250 with period 100 gives isGain 3 and refresh_time 50.
        isGain = (end_time - start_time) / time_temp;
        //当不满一个周期回复
        if ((end_time - start_time) % time_temp != 0)
        {
            refresh_time = (end_time - start_time) % time_temp;
            isGain++;
        }


        SetReGainTimeBy();
    }
    private void SetReGainTimeBy()
    {

        int nowTime = TimeSystem.GetInstance().ServerTime;//得到当前服务器时间
        int diffTime = TimeSystem.GetInstance().ServerTime - nowTime - 1;//得到与服务器端记录时间不同的秒数

        if (regainTimer != null)
        {
            regainTimer.Dispose();
        }
        // Restarts the one-second tick with no delay, replacing any earlier timer. Its callback
        // runs off the main thread.
        regainTimer = new Timer(new TimerCallback(CheckRefresh), 3/*这是要传的参数*/, 0/*延迟0秒后执行*/, 1000/*每隔1000毫秒执行1次*/);
    }

    private void CheckRefresh(object obj)
    {
        // Stops at -1 so Update can detect the expired period exactly once.
        if (refresh_time >= 0)
        {
            refresh_time -= 1;
        }
    }

    /// <summary>
    /// 再次探索到结果的抛出事件.
    /// </summary>
    /// <param name="goEvent"></param>
    private void ExploreLevel(GameObject goEvent)
    {
        isFree = (int)ExploreFreeState.Success; 
        // Uses the same sum as the label: with Max 12, used 13 and one regain, 12 >= 12 blocks the
        // explore and opens the purchase prompt instead.
        if (roleSystem.ExploreCount - GainTimeAleardy >= Max_explore)
        {
            isFree = (int)ExploreFreeState.Fail;
            BuyShortcut.GetInstance().BuyExploreCount();
            return;
        }
        StartProcess();
    }
    private void ExploreHandle(GameObject goEvent)
    {
        // Resets the bar first, then follows the normal click path with this dialog's own object
        // as the sender.
        _initProcess();
        ExploreLevel(gameObject);
    }


    public void StartProcess()
    {
        exploreBefore.SetActive(false);
        goProcess.SetActive(true);
        // From here Update fills the bar and calls explore() when it is full.
        isLoadExploreProcess = true;
    }
    void loadImage(string imgName)
    {
        Debug.Log("imgName" + imgName);
        // The result image is loaded from the Language folder into EventImgResult.
        TextureLoader.BeginLoad(EventImgResult, "Language/" + imgName, delegate (StTxtResponse rst)
        {
            if (rst.gameObject != null)
            {
            }
        });
    }
    /// <summary>
    /// 发送探索的请求.

    /// </summary>
    void explore()
    {
        Dictionary<string, object> tempData = new Dictionary<string, object>();
        tempData.Add("level_id", LevelModel.CurrentLevel.Id);
        tempData.Add("battle_type", (int)ChapterController.typeOfModel);
        tempData.Add("envir_type", LevelModel.EnvirType);
        // Sends the state chosen by the last ExploreLevel call. ExploreSuccess checks the same
        // value.
        tempData.Add("isFree", isFree);
        DataHelper.GetInstance().SendDataAsync(4, 440, tempData, false, ExploreSuccess);
    }
    void ExploreSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
    {
        dicExploreResult = dicRst;
        roleSystem.ExploreCount = int.Parse(dicRst["explore_count"].ToString());
        // The server count just read includes earlier regains, so the local extra is dropped to
        // avoid counting them twice.
        GainTimeAleardy = 0;
        // A successful explore within the limit adds one pending regain. If none was pending, the
        // countdown restarts at a full period; otherwise the running countdown continues.
        if (isFree != (int)ExploreFreeState.Fail && roleSystem.ExploreCount <= Max_explore)
        {
            if (isGain <= 0)
            {
                isGain++;
                refresh_time = time_temp;
            }
            else
            {
                isGain++;
            }
            RefreshExploreCount();
        }

        // The result view is drawn even when the count update above was skipped.
        loadExploreEvent();
    }

    private void ShowExploreAwards()
    {

        // Awards are parsed from the s_awards entry of the same reply kept in dicExploreResult.
        List<AwardData> awards = AwardSystem.GetAwardsByNetRst(dicExploreResult, "s_awards");

        GameObject awwardItemGoPrefab = goMiddleResult.transform.FindChild("Awards").FindChild("Award").gameObject;
        AwardItemUICtrl.ShowGrid(awards, awwardItemGoPrefab, 4, 105, 100, awwardItemAddDepth);
    }
    /// <summary>
    /// Moves the loading view back by the +10 z that pairs with _initProcess, then shows the result
    /// panel filled from dicExploreResult.
    /// </summary>
    void loadExploreEvent()
    {
        // 加载相应场景的背景图片
        goMiddleLoading.transform.localPosition += new Vector3(0, 0, 10);
        goMiddleResult.SetActive(true);
        ShowExploreAwards();

        GameObject goText = ObjectManage.GetChildObjectQuick(goMiddleResult, "Result/Text");
        // dlg_out holds the result text and img_out the base image name. A ".jpg" suffix is added
        // before loading.
        string beforeText = dicExploreResult["dlg_out"].ToString();
        goText.GetComponent<UILabel>().text = beforeText;

        string img_out = dicExploreResult["img_out"].ToString() + ".jpg";
        loadImage(img_out);

        goMiddleLoading.SetActive(false);
    }
    void OnNetError()
    {
        // On a network error the player is sent back to the Home scene.
        App.Forward(Scenes.Home);
    }
}
