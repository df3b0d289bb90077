/*
 * Shows the login queue dialog. The static Show creates the frame once and keeps it in _instance.
 * Every call, including later updates, re-initialises the dialog with the queue position, the
 * people count, the delay before the next request, the forecast and the callbacks. It then
 * disconnects the data connection. refreshUI fills the labels and starts a one-second countdown
 * that re-asks the logon server for the queue state with the stored callbacks. A second coroutine,
 * started only on the first refresh, shows the elapsed wait. While the dialog is enabled the
 * network request animation is hidden.
 */
#region

using System.Collections;
using DataResource;
using SocketAgent;

#endregion

using UnityEngine;

public class LogonWaitLineCtrl : MonoBehaviour
{
    private CommonDialogFrameCtrl _frameCtrl;
    public UILabel title; // 标题
    public UILabel waitTime; // 预计排队时间
    public UILabel waitLineTip; // 排队提示
    public UILabel server; // 服务器
    public UILabel serverNameLabel;
    public UILabel realwaitTime; // 实际排队时间
    public UILabel btnLabel; // 退出排队

    /// <summary>
    /// Reused by Show while non-null. A destroyed Unity object compares equal to null, so a new
    /// frame is created in that case.
    /// </summary>
    private static LogonWaitLineCtrl _instance;
    private CallBackVoid _logonSuccess; // 成功回调
    private CallBackString _logonFailed; // 失败回调
    private ServerInfoModel _gs; // 服务器

    /// <summary>
    /// Seconds left before the next verify request; decremented once per second by doNextRequest.
    /// </summary>
    private int _nextTimeToRequest; // 下次请求时间
    private int _foreCastTime; // 预计等待时间

    /// <summary>
    /// Post-incremented each second, so the label shows 0 first, then 1, 2 and so on.
    /// </summary>
    private int _realWaitTime; // 实际等待时间

    // 第一次请求排队信息标志，为了计时开始标志
    private bool _isFirstIn = true;

    private void Start()
    {
    }

    private void OnEnable()
    {
        // Hides the request animation while the queue dialog is up; OnDisable turns it back on.
        NetLoading.inst.ShowRequestAnim(false);
    }

    private void OnDisable()
    {
        NetLoading.inst.ShowRequestAnim(true);
    }

    private void Update()
    {
    }

    public static void Show(ServerInfoModel gs, int currTurn, int peopleCount, int nextRequestTime, int forecastTime,
        string serverName, CallBackVoid fSuccess, CallBackString fFaield = null)
    {
        if (_instance == null)
        {
            var frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/logon/LogonWaitLine",
                0.7f, 200, true, 0f, 0f, 0f);
            frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.25f);
            var ctrl = frameCtrl.GetComponentInChildren<LogonWaitLineCtrl>();
            ctrl.initCallback(frameCtrl);
            _instance = ctrl;
        }
        // Runs on both new and existing instances, so each queue update replaces the callbacks and
        // the label texts.
        _instance.init(gs, currTurn, peopleCount, nextRequestTime, forecastTime, serverName, fSuccess, fFaield);
    }

    private void initCallback(CommonDialogFrameCtrl frame)
    {
        _frameCtrl = frame;
        _frameCtrl.onClose = OnFrameClose;
    }

    /// <summary>
    ///     Init Data
    /// </summary>
    private void init(ServerInfoModel gs, int currTurn, int peopleCount, int nextRequestTime, int forecastTime,
        string serverName, CallBackVoid fSuccess, CallBackString fFaield = null)
    {
        // After storing the data, init disconnects the data connection for the wait.
        _logonSuccess = fSuccess;
        _logonFailed = fFaield;

        _gs = gs;

        refreshUI(currTurn, peopleCount, nextRequestTime, forecastTime, serverName);

        // 等待期间断开连接
        DataHelper.GetInstance().Disconnect();
    }

    /// <summary>
    ///     实时刷新数据、界面
    /// </summary>
    private void refreshUI(int currTurn, int peopleCount, int nextRequestTime, int forecastTime, string serverName)
    {
        // 处理时间少于5s
        if (nextRequestTime < 5)
        {
            // Delays below 5 seconds are raised to 5; for example, 2 becomes 5 and 0 becomes 5.
            nextRequestTime = 5;
        }

        _foreCastTime = forecastTime;
        _nextTimeToRequest = nextRequestTime;

        title.text = Strings.@_(Strings.LogonWaitLineTitle);

        serverNameLabel.text = Strings.@_(Strings.ServerTitle);
        server.text = serverName;

        waitLineTip.text = Strings.@_(Strings.WaitLineTip1).Replace("#", currTurn.ToString()).Replace("@",
            peopleCount.ToString());

        // A forecast of 0 or less clears the estimate label instead of showing a time.
        if (_foreCastTime > 0)
        {
            waitTime.text = Strings.@_(Strings.WaitLineTip2).Replace("#", TimeSystem.ConvertToTime(_foreCastTime));
        }
        else
        {
            waitTime.text = string.Empty;
        }

        btnLabel.text = Strings.@_(Strings.ExitWait);

        // *********** 开始逻辑时间计时 ***************
        StartCoroutine("doNextRequest");

        // The flag stops the elapsed-time coroutine from starting again, so the real wait keeps
        // counting across queue updates.
        if (_isFirstIn)
        {
            _isFirstIn = false;
            // *********** 开始实际时间计时 ***************
            StartCoroutine("countRealWaitTime");
        }
    }

    // 控制何时向LogonSvr认证
    IEnumerator doNextRequest()
    {
        while (true)
        {
            // For example, a delay of 5 gives five one-second waits, then one verify call, then
            // the coroutine ends.
            if (_nextTimeToRequest > 0)
            {
                _nextTimeToRequest--;
                yield return new WaitForSeconds(1f);
            }
            else
            {
                // 再请求LogonSvr排队
                LogonBase.inst.VerifyGameStateByLogonSvr(_gs, _logonSuccess, _logonFailed);
                yield break;
            }
        }
    }

    // Display real wait time
    IEnumerator countRealWaitTime()
    {
        while (true)
        {
            realwaitTime.text = Strings.@_(Strings.WaitLineTip3).Replace("#", TimeSystem.ConvertToTime(_realWaitTime++));
            yield return new WaitForSeconds(1f);
        }
    }

    private bool OnFrameClose()
    {
        return true;
    }

    #region UI回调函数

    /// <summary>
    ///     退出队列
    /// </summary>
    private void OnClickExitWaitLine()
    {
        // 关闭对话框
        _frameCtrl.OnClickClose();
    }

    #endregion
}
