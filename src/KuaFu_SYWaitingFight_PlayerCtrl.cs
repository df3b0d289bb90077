/*
 * Builds the waiting-for-battle panel for a player. Show instantiates the prefab, Awake sets the
 * two button texts and the title image, and init fills title, range and the group description from
 * "common" and "waitingFight" before starting CountDown. Start runs after Show has already called
 * init, and hides the group-view button when the config flag is off. CountDown ticks in two phases
 * and finally asks the parent page to refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYWaitingFight_PlayerCtrl : MonoBehaviour
{
    public GameObject titleTxt_P;
    public UILabel titleLabel;
    public UILabel duringTimeLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    public UILabel btnFenZuLabel;
    public UILabel btnTiaoZhengLable;
    public UILabel fenzu;

    /// <summary>
    /// Hidden by setBtnStus when the config flag is off. Nothing in this class shows it again.
    /// </summary>
    public GameObject btnChaKan;

    /// <summary>
    /// Holds the KfTimeTip2 template from initAwake. Each tick fills its placeholders on a fresh
    /// copy.
    /// </summary>
    private string _endTimeTip = string.Empty;

    /// <summary>
    /// Set in init and used only by the final refresh call in CountDown.
    /// </summary>
    private KuaFu_ShouYeCtrl _parentCtrl;
    void Awake()
    {
        initAwake();
    }

    void Start()
    {
        setBtnStus();
    }

    /// <summary>
    /// 设置按钮显示状态
    /// </summary>
    void setBtnStus()
    {
        // Only the exact string "1" turns the button on. Values such as "0" or "true" both hide
        // it.
        bool IsShowCaiPiao = ConfigSystem.GetInstance().GetParamByKey("IsShowCaiPiaoReleated").ToString() == "1" ? true : false;
        if (IsShowCaiPiao == false)
        {
            this.btnChaKan.SetActive(false);
        }
    }

    void Update()
    {

    }

    //界面初始化
    void initAwake()
    {
        btnTiaoZhengLable.text      = Strings._(Strings.GroupTiaoZheng, true);
        btnFenZuLabel.text          = Strings._(Strings.CheckFenzu,true);

		TextureLoader.BeginLoad(titleTxt_P, "Language/kf_txt_tszds.png");

        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string,object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject go1 = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYWaitingFight_Player")) as GameObject;
        Transform tf = go1.transform;
        tf.parent = anchor;
        // Parenting and then resetting local position and scale places the panel at the anchor's
        // origin at unit scale.
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;

        KuaFu_SYWaitingFight_PlayerCtrl ctrl        = go1.GetComponent<KuaFu_SYWaitingFight_PlayerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        Dictionary<string, object> common = rst["common"] as Dictionary<string, object>;
        string title                = common["title"].ToString();
        string during               = common["range"].ToString();
        
        titleLabel.text             = title;
        duringTimeLabel.text        = during;

        // "waitingFight" supplies only groupDesc, which is shown exactly as sent.
        Dictionary<string, object> waitingFight = rst["waitingFight"] as Dictionary<string, object>;

        // Whole seconds, counted down one per one-second wait. int.Parse throws on non-numeric
        // text.
        int ctime                   = int.Parse(common["remainTime"].ToString());
        int etime                   = int.Parse(common["remainExpireTime"].ToString());
        
        string fenzuString          = waitingFight["groupDesc"].ToString();
        fenzu.text                  = fenzuString;

        string endTimeStr           = common["expireTime"].ToString();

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
                
            // Phase one lasts remainExpireTime+1 ticks. remaintime keeps falling while hidden, so
            // phase two resumes from what is left, or is skipped if it is already negative.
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
            // Phase two fills "#" with the next stage title and "@" with the time.
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle)
                                    .Replace("@", TimeSystem.ConvertToTime(remaintime));
            // The decrement follows the display, so 0 is the last value shown.
            remaintime--;
            yield return new WaitForSeconds(1f);
        }
            
        //时间结束需要刷新
        _parentCtrl.RefreshShouYe();
    }

    #region 按钮事件
    //点击调整分组
    void OnClickTiaoZheng()
    {
        // The deck editor opens only from inside the callback, once RequestKuaFuCards answers.
        KuaFuCardSystem.inst.RequestKuaFuCards(rst =>
        {
            App.Forward(Scenes.KuaFuCardGroupEdit);
        }, null);
    }
    //点击查看分组
    void OnClickFenzu()
    {
        // The same call as the spectator panel's button. Entering the group view is left to
        // Common.RequestAndJudgeEnterKFGroup.
        Common.RequestAndJudgeEnterKFGroup();
    }
    #endregion

}
