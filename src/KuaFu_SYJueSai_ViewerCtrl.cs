/*
 * Builds the finals panel for a spectator, which has no per-player stats. Show instantiates the
 * prefab under an anchor, Awake sets the button text and title image, and init fills title and
 * range from the "common" section before starting CountDown. CountDown first shows when the
 * current stage ends, then counts remainTime down each second, and asks the parent page to refresh
 * when it runs out. Because Awake runs inside Instantiate, _endTimeTip is loaded before init uses
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYJueSai_ViewerCtrl : MonoBehaviour
{
    public GameObject titleTxt_V;
    public UILabel duringTimeLabel_v;
    public UILabel titleLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    public UILabel btnSaikuangLabel;
    /// <summary>
    /// Holds the KfTimeTip2 template from initAwake. Each tick fills its placeholders on a fresh
    /// copy.
    /// </summary>
    private string _endTimeTip = string.Empty;

    /// <summary>
    /// Kept only so CountDown can ask the parent page to refresh at the end.
    /// </summary>
    private KuaFu_ShouYeCtrl _parentCtrl;
    void Awake()
    {
        initAwake();
    }

    void Start()
    {

    }

    void Update()
    {

    }

    //界面初始化
    void initAwake()
    {
        btnSaikuangLabel.text = Strings._(Strings.CheckSaiKuang,true);
		TextureLoader.BeginLoad(titleTxt_V, "Language/kf_txt_tszds.png");
        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string,object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject go1 = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYJueSai_Viewer")) as GameObject;
        Transform tf = go1.transform;
        // Parenting and then resetting local position and scale places the panel at the anchor's
        // origin at unit scale.
        tf.parent = anchor;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;

        KuaFu_SYJueSai_ViewerCtrl ctrl        = go1.GetComponent<KuaFu_SYJueSai_ViewerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        Dictionary<string, object> common = rst["common"] as Dictionary<string, object>;
        string title                = common["title"].ToString();
        string during               = common["range"].ToString();
        
        titleLabel.text = title;
        duringTimeLabel_v.text = during;

        // Both values are whole seconds, counted down one per one-second wait. int.Parse throws on
        // non-numeric text.
        int ctime                   = int.Parse(common["remainTime"].ToString());
        int etime                   = int.Parse(common["remainExpireTime"].ToString());

        string endTimeStr           = common["expireTime"].ToString();
        
        StartCoroutine(CountDown(etime, ctime, endTimeStr, currStageTitle, nextStageTitle));
    }
    

    //倒计时
    IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        // Written once, because the current stage title and the expire-time string stay fixed
        // during the countdown.
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1, true)
                                                .Replace("#", currStageTitle)
                                                .Replace("@", endTimeStr);

        //当前阶段倒计时
        while (remainExpireTime >= 0)
        {

            // Phase one lasts remainExpireTime+1 ticks. remaintime keeps falling even while it is
            // not shown, so phase two resumes from what is left, or is skipped if it has already
            // gone negative.
            if (remaintime >= 0)
            {
                endTime2.text = _endTimeTip.Replace("#", nextStageTitle)
                                         .Replace("@", TimeSystem.ConvertToTime(remaintime));

            }

            remainExpireTime--;
            remaintime--;

            yield return new WaitForSeconds(1f);

        }
        // Reached after the expire count passes zero, or immediately if it started negative.
        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd, true);
        endTimeTipLabel.text = string.Empty;


        //下一阶段倒计时
        while (remaintime >= 0)
        {
            // "#" takes the next stage title and "@" takes the time, as in the first phase.
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            // The decrement follows the display, so the last value shown is 0.
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        //时间结束需要刷新
        _parentCtrl.RefreshShouYe();
    }


    #region 按钮事件
    //点击查看赛况
    void OnClickCheckSaiKuang()
    {
        // Hands entry to the group view to Common.RequestAndJudgeEnterKFGroup. This panel keeps no
        // state about the result.
        Common.RequestAndJudgeEnterKFGroup();
    }
    #endregion

}
