/*
 * Builds the hall-of-fame panel. Show instantiates the prefab under an anchor, Awake sets the
 * champion and button texts, and init fills name, title, description and portrait from the
 * "mingrentang" section while taking all timing from "common". CountDown then ticks once a second:
 * first until the current stage expires, then through whatever remains of remainTime, after which
 * it asks the parent page to refresh. Awake runs inside Instantiate, so _endTimeTip is set before
 * the countdown reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYMingRenTangCtrl : MonoBehaviour
{
    public GameObject peopleTxt;
    public UILabel guanJunLabel;
    public UILabel nickName;
    public UILabel titleLabel;
    public UILabel descLabel;
    public UILabel btnLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    /// <summary>
    /// Holds the KfTimeTip2 template loaded once in initAwake.
    /// </summary>
    private string _endTimeTip = string.Empty;

    /// <summary>
    /// Set in init and used only for the final refresh call in CountDown.
    /// </summary>
    private KuaFu_ShouYeCtrl _parentCtrl;

    void Awake()
    {
        initAwake();
    }
    
    //界面初始化
    void initAwake()
    {
        guanJunLabel.text = Strings._(Strings.Champion, true);
        btnLabel.text = Strings._(Strings.MingRenTang, true);
        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }
    void Start()
    {

    }

    void Update()
    {

    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string, object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject go1 = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYMingRenTang")) as GameObject;
        Transform tf = go1.transform;
        // Parenting and then zeroing local position and scale places the panel at the anchor's
        // origin at unit scale.
        tf.parent = anchor;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;

        KuaFu_SYMingRenTangCtrl ctrl = go1.GetComponent<KuaFu_SYMingRenTangCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
        
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        Dictionary<string, object> common = rst["common"] as Dictionary<string, object>;

        // Display fields come from "mingrentang" and timing comes from "common". Both sections and
        // all their keys must be present, or init throws before the countdown starts.
        Dictionary<string, object> mingrentang = rst["mingrentang"] as Dictionary<string, object>;

        string title                = mingrentang["title"].ToString();
        string desc                 = mingrentang["desc"].ToString();
        string playerName           = mingrentang["playerName"].ToString();
        string faceId               = mingrentang["faceId"].ToString();
        
        // The portrait path is built from faceId. For example, faceId "12" gives
        // "Persons/king_p_12.png".
        TextureLoader.BeginLoad(peopleTxt, "Persons/king_p_" + faceId + ".png");
        nickName.text = playerName;
        titleLabel.text = title;
        // An empty description falls back to the localized KF_MRTdesc text.
        if (string.IsNullOrEmpty(desc))
        {
            descLabel.text = Strings._(Strings.KF_MRTdesc, true);
        }
        else
        {
            descLabel.text = desc;
        }
        // Whole seconds, counted down one per one-second wait. int.Parse throws on non-numeric
        // text.
        int ctime                   = int.Parse(common["remainTime"].ToString());
        int etime                   = int.Parse(common["remainExpireTime"].ToString());

        string endTimeStr = common["expireTime"].ToString();
        
        StartCoroutine(CountDown(etime, ctime, endTimeStr, currStageTitle, nextStageTitle));
    }
    

    //倒计时
    IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        // Set once, since the current stage title and the expire-time string stay fixed while
        // counting.
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1, true)
                                                .Replace("#", currStageTitle)
                                                .Replace("@", endTimeStr);

        //当前阶段倒计时
        while (remainExpireTime >= 0)
        {

            // Phase one lasts remainExpireTime+1 ticks. remaintime is shown only while
            // non-negative but keeps falling, so phase two starts from what is left.
            if (remaintime >= 0)
            {
                endTime2.text = _endTimeTip.Replace("#", nextStageTitle)
                                            .Replace("@", TimeSystem.ConvertToTime(remaintime));

            }

            remainExpireTime--;
            remaintime--;

            yield return new WaitForSeconds(1f);

        }
        // Reached when the expire count passes zero, or at once if it started negative.
        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd, true);
        endTimeTipLabel.text = string.Empty;


        //下一阶段倒计时
        while (remaintime >= 0)
        {
            endTime2.text = _endTimeTip.Replace("#", TimeSystem.ConvertToTime(remaintime));
            // The decrement follows the display, so 0 is the last value shown before the refresh.
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        //时间结束需要刷新
        _parentCtrl.RefreshShouYe();
    }

    #region 按钮事件
    //点击查看名人堂
    void OnClickMingRenTang()
    {
        // Opens the hall-of-fame scene. No timing or data check is made first.
        App.Forward(Scenes.KuaFuMingRenTangMain);
    }

    #endregion

}
