/*
 * Builds the deck-adjustment stage panel. Show instantiates the prefab under an anchor, Awake sets
 * the button text and title image, and init fills title and range from "common" and starts
 * CountDown. CountDown shows when the current stage ends, counts remainTime down each second
 * across two phases, and then asks the parent page to refresh. The button requests card data
 * before opening the deck editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYTiaoZhengCtrl : MonoBehaviour
{
    public GameObject titleTxt;
    public UILabel btnLable;
    public UILabel titleLabel;
    public UILabel duringTimeLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;

    /// <summary>
    /// Holds the KfTimeTip2 template loaded in initAwake. Awake runs inside Instantiate, so it is
    /// ready before init.
    /// </summary>
    private string   _endTimeTip         = string.Empty;
    
    /// <summary>
    /// Set in init and used only for the refresh call at the end of CountDown.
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
        btnLable.text = Strings._(Strings.GroupTiaoZheng,true);
		
        TextureLoader.BeginLoad(titleTxt, "Language/kf_txt_tszds.png");

        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string,object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
		GameObject go1 = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYTiaoZheng")) as GameObject;
        Transform tf = go1.transform;
        // Parenting and then resetting local position and scale places the panel at the anchor's
        // origin at unit scale.
        tf.parent = anchor;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;

        KuaFu_SYTiaoZhengCtrl ctrl        = go1.GetComponent<KuaFu_SYTiaoZhengCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }
    
    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        Dictionary<string, object> common = rst["common"] as Dictionary<string, object>;
        string title                = common["title"].ToString();
        string during               = common["range"].ToString();
        
        titleLabel.text         = title;
        duringTimeLabel.text    = during;

        // Whole seconds, counted down one per one-second wait. int.Parse throws on non-numeric
        // text.
        int ctime               = int.Parse(common["remainTime"].ToString());
        int etime               = int.Parse(common["remainExpireTime"].ToString());

        string endTimeStr       = common["expireTime"].ToString();

        StartCoroutine(CountDown(etime, ctime, endTimeStr, currStageTitle, nextStageTitle));
    }
    
    //倒计时
    IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        // Written once, since the current stage title and the expire-time string do not change
        // during the countdown.
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1, true)
                                                .Replace("#", currStageTitle)
                                                .Replace("@", endTimeStr);

        //当前阶段倒计时
        while (remainExpireTime >= 0)
        {
                
            // Phase one lasts remainExpireTime+1 ticks. For example, expire 1 and remain 4 shows
            // 4, 3 and leaves 2 for phase two.
            if (remaintime >= 0)
            {
                endTime2.text = _endTimeTip.Replace("#", nextStageTitle)
                                        .Replace("@", TimeSystem.ConvertToTime(remaintime));
                
            }

            remainExpireTime--;
            remaintime--;

            yield return new WaitForSeconds(1f);

        }
        // Reached when the expire count passes zero, or immediately if it started negative.
        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd, true);
        endTimeTipLabel.text = string.Empty;


        //下一阶段倒计时
        while (remaintime >= 0)
        {
            // "#" takes the next stage title and "@" takes the time.
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle)
                                    .Replace("@", TimeSystem.ConvertToTime(remaintime));
            // The decrement follows the display, so 0 is the last value shown before the refresh.
            remaintime--;
            yield return new WaitForSeconds(1f);
        }
            
        //时间结束需要刷新
        _parentCtrl.RefreshShouYe();
    }


    #region 按钮事件
    //点击调整分组
    void OnClickCheckGroup()
    {
        // The deck editor opens only from inside the callback, after the card request answers.
        KuaFuCardSystem.inst.RequestKuaFuCards(rst =>
        {
            App.Forward(Scenes.KuaFuCardGroupEdit);
        }, null);
    }

    #endregion

}
