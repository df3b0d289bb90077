/*
 * Fighting-stage panel without personal stats. Show instantiates the prefab under an anchor and
 * calls init, which shows the title and date range from the reply's common part and starts the
 * stage countdown. The countdown ends by asking KuaFu_ShouYeCtrl to refresh the home page. The
 * single click handler calls Common.RequestAndJudgeEnterKFGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class KuaFu_SYFighting_ViewerCtrl : MonoBehaviour
{
    public GameObject titleTxt_V;
    public UILabel titleLabel;
    public UILabel duringTimeLabel_v;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    public UILabel btnSaikuangLabel;

    private KuaFu_ShouYeCtrl _parentCtrl;
    private string _endTimeTip = string.Empty;

    /// <summary>
    /// Awake runs inside Instantiate, ahead of init, so the countdown template exists before the
    /// coroutine starts.
    /// </summary>
    void Awake()
    {
        initAwake();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void initAwake()
    {
        btnSaikuangLabel.text = Strings._(Strings.CheckSaiKuang, true);
        TextureLoader.BeginLoad(titleTxt_V, "Language/kf_txt_tszds.png");
        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string, object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject item = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYFighting_Viewer")) as GameObject;
        Transform _transform = item.transform;
        _transform.parent = anchor;
        _transform.localPosition = Vector3.zero;
        _transform.localScale = Vector3.one;
        KuaFu_SYFighting_ViewerCtrl ctrl = item.GetComponent<KuaFu_SYFighting_ViewerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        Dictionary<string, object> commonDic = rst["common"] as Dictionary<string, object>;
        string title = commonDic["title"].ToString();
        string duringTime = commonDic["range"].ToString();
        duringTimeLabel_v.text = duringTime;
        titleLabel.text = title;

        // Both values arrive as text holding whole seconds; int.Parse throws if either is not a
        // number.
        int remainTime = int.Parse(commonDic["remainTime"].ToString());
        int remainExpireTime = int.Parse(commonDic["remainExpireTime"].ToString());

        var endTimeStr = commonDic["expireTime"].ToString();

        StartCoroutine(CountDown(remainExpireTime, remainTime, endTimeStr, currStageTitle, nextStageTitle));
    }

    /// <summary>
    /// Phase one shows the current stage's end text and, while remaintime is not negative, the next
    /// stage's countdown; both counters drop once per second until remainExpireTime falls below
    /// zero. Phase two clears the end text, marks the stage ended and counts remaintime down. A
    /// negative remainExpireTime skips phase one entirely.
    /// </summary>
    private IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1, true).Replace("#", currStageTitle).Replace("@", endTimeStr);
        while (remainExpireTime >= 0)
        {
            if (remaintime >= 0)
            {
                endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            }

            remainExpireTime--;
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd, true);
        endTimeTipLabel.text = string.Empty;
        while (remaintime >= 0)
        {
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        // Fires once, after remaintime drops below zero, since the coroutine ends right after this
        // call.
        _parentCtrl.RefreshShouYe();
    }

    void OnClickCheckSaiKuang()
    {
        Common.RequestAndJudgeEnterKFGroup();
    }
}
