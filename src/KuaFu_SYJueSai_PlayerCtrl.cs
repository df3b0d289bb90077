/*
 * Builds the finals panel for a player taking part. Show instantiates the prefab under an anchor,
 * Awake sets the static texts and loads the title images, and init copies the server result
 * dictionary into the labels. init then starts the CountDown coroutine, which ticks once a second
 * through two phases and finally asks the parent page to refresh. Unity runs Awake inside
 * Instantiate, so the tip template in _endTimeTip is ready before init starts the countdown that
 * reads it. Every read in init comes before StartCoroutine, so a missing key, a non-dictionary
 * section or a non-numeric time throws and leaves the panel without a countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYJueSai_PlayerCtrl : MonoBehaviour
{
    public GameObject titleTxt_P;
    public UILabel duringTimeLabel_P;
    public UILabel titleLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    public UILabel btnBattleLabel;
    public UILabel victoryTimeLabel_s;
    public UILabel starCountLabel_s;
    public UILabel totalTimeLabel_s;
    public UILabel victoryTimeLabel_e;
    public UILabel starCountLabel_e;
    public UILabel totalTimeLabel_e;
    public GameObject txtSelf;
    public GameObject txtEnemy;
    /// <summary>
    /// Holds the KfTimeTip2 template loaded in initAwake and is never written again. Replace
    /// returns a new string, so each tick fills the placeholders from the same unchanged template.
    /// </summary>
    private string _endTimeTip = string.Empty;

    /// <summary>
    /// Set in init and used only at the end of CountDown to ask the parent page to refresh.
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
        btnBattleLabel.text = Strings._(Strings.fight,true);

		TextureLoader.BeginLoad(titleTxt_P, "Language/kf_txt_tszds.png");
		TextureLoader.BeginLoad(txtSelf, "Language/kf_our.png");
		TextureLoader.BeginLoad(txtEnemy, "Language/kf_enemy.png");

        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string,object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject go1 = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYJueSai_Player")) as GameObject;
        Transform tf = go1.transform;
        // Parenting first and then resetting local position and scale puts the panel at the
        // anchor's origin at unit scale, wherever the prefab was saved.
        tf.parent = anchor;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;

        KuaFu_SYJueSai_PlayerCtrl ctrl        = go1.GetComponent<KuaFu_SYJueSai_PlayerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        // The "common" section supplies title, range and the three timing fields. "juesaiinfo"
        // supplies the two player records.
        Dictionary<string, object> common = rst["common"] as Dictionary<string, object>;
        string title                = common["title"].ToString();
        string during               = common["range"].ToString();
        
        titleLabel.text             = title;
        duringTimeLabel_P.text      = during;

        
        Dictionary<string, object> juesaiinfo = rst["juesaiinfo"] as Dictionary<string, object>;
        // Both values count whole seconds, because CountDown subtracts one per one-second wait.
        // int.Parse throws on a non-numeric value.
        int ctime                   = int.Parse(common["remainTime"].ToString());
        int etime                   = int.Parse(common["remainExpireTime"].ToString());

        Dictionary<string, object> playerInfo_self  = juesaiinfo["personInfo_self"] as Dictionary<string, object>;

        Dictionary<string, object> playerInfo_enemy = juesaiinfo["personInfo_enemy"] as Dictionary<string, object>;

        // The values are shown exactly as sent. The two sides are not compared or formatted.
        setPlayerContent(playerInfo_self, playerInfo_enemy);

        string endTimeStr           = common["expireTime"].ToString();

        StartCoroutine(CountDown(etime, ctime, endTimeStr, currStageTitle, nextStageTitle));

    }

    private void setPlayerContent(Dictionary<string, object> selfPlayerInfo, Dictionary<string, object> enemyPlayerInfo)
    {
        string victoryTime_s_str    = selfPlayerInfo["victoryTime"].ToString();
        string starCount_s_str      = selfPlayerInfo["starCount"].ToString();
        string totalTime_s_str      = selfPlayerInfo["totalTime"].ToString();
        victoryTimeLabel_s.text     = victoryTime_s_str;
        starCountLabel_s.text       = starCount_s_str;
        totalTimeLabel_s.text       = totalTime_s_str;

        string victoryTime_e_str    = enemyPlayerInfo["victoryTime"].ToString();
        string starCount_e_str      = enemyPlayerInfo["starCount"].ToString();
        string totalTime_e_str      = enemyPlayerInfo["totalTime"].ToString();
        victoryTimeLabel_e.text     = victoryTime_e_str;
        starCountLabel_e.text       = starCount_e_str;
        totalTimeLabel_e.text       = totalTime_e_str;
    }

    //倒计时
    IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        // Set once before the loop, since neither the current stage title nor the expire-time
        // string changes while counting.
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1, true)
                                                .Replace("#", currStageTitle)
                                                .Replace("@", endTimeStr);

        //当前阶段倒计时
        while (remainExpireTime >= 0)
        {

            // Phase one runs remainExpireTime+1 ticks, and remaintime is shown only while it is
            // non-negative. With expire 2 and remain 5, it shows 5, 4, 3 and leaves 2 for phase
            // two, which shows 2, 1, 0. With expire 5 and remain 2, the label holds at 0 for the
            // last three ticks and phase two is skipped.
            if (remaintime >= 0)
            {
                endTime2.text = _endTimeTip.Replace("#", nextStageTitle)
                                         .Replace("@", TimeSystem.ConvertToTime(remaintime));

            }

            remainExpireTime--;
            remaintime--;

            yield return new WaitForSeconds(1f);

        }
        // Reached when the expire count passes zero, or at once if remainExpireTime starts
        // negative. The stage tip is replaced by the ended text.
        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd, true);
        endTimeTipLabel.text = string.Empty;


        //下一阶段倒计时
        while (remaintime >= 0)
        {
            // "#" takes the next stage title and "@" takes the time, as in the first phase.
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle)
                                     .Replace("@", TimeSystem.ConvertToTime(remaintime));
            // The decrement comes after the display, so 0 is the last value shown before the loop
            // exits and the refresh runs.
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        //时间结束需要刷新
        _parentCtrl.RefreshShouYe();
    }


    #region 按钮事件
    //点击战斗
    void OnClickBattle()
    {
        // Leaves this page for the battle scene. No remaining-time check is made here.
        App.Forward(Scenes.KuaFuBeginbattle);
    }

    #endregion

}
