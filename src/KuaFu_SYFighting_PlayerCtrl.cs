/*
 * Fighting-stage panel for a taking-part player. Show instantiates the prefab under an anchor and
 * calls init, which reads the common part for title, date range and timers, and the fighting part
 * for the group text and personal stats. setPlayerContent writes the rank, win count, stars and
 * total, and marks a rank that is not rising. CountDown then runs a two-phase timer and asks the
 * parent to refresh at the end. The click handlers call Common.RequestAndJudgeEnterKFGroup or
 * forward to Scenes.KuaFuBeginbattle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class KuaFu_SYFighting_PlayerCtrl : MonoBehaviour
{
    public GameObject titleTxt_P;
    public UILabel titleLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel btnSaikuangLabel;
    public UILabel btnBattleLabel;

    public UILabel currRankLabel;
    public UILabel duringTimeLabel_P;
    public UILabel victoryTimeLabel;
    public UILabel starCountLabel;
    public UILabel totalTimeLabel;
    public UISprite isRankUpSprite;
    public UILabel endTime2;
    public UILabel fenzu;

    private KuaFu_ShouYeCtrl _parentCtrl;
    private string _endTimeTip = string.Empty;

    /// <summary>
    /// Runs during Instantiate, before Show calls init, so _endTimeTip is set before CountDown
    /// reads it.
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
        btnBattleLabel.text = Strings._(Strings.fight, true);
        TextureLoader.BeginLoad(titleTxt_P, "Language/kf_txt_tszds.png");
        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string, object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject item = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYFighting_Player")) as GameObject;
        Transform _transform = item.transform;
        _transform.parent = anchor;
        _transform.localPosition = Vector3.zero;
        _transform.localScale = Vector3.one;
        KuaFu_SYFighting_PlayerCtrl ctrl = item.GetComponent<KuaFu_SYFighting_PlayerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;

        Dictionary<string, object> commonDic = rst["common"] as Dictionary<string, object>;
        string title = commonDic["title"].ToString();
        // The date range reaches duringTimeLabel_P through setPlayerContent, not here.
        string duringTime = commonDic["range"].ToString();
        titleLabel.text = title;

        Dictionary<string, object> fightingDic = rst["fighting"] as Dictionary<string, object>;
        int remainTime = int.Parse(commonDic["remainTime"].ToString());
        int remainExpireTime = int.Parse(commonDic["remainExpireTime"].ToString());
        string groupDesc = fightingDic["groupDesc"].ToString();
        Dictionary<string, object> playerInfo = fightingDic["personInfo"] as Dictionary<string, object>;
        setPlayerContent(groupDesc, duringTime, playerInfo);

        var endTimeStr = commonDic["expireTime"].ToString();

        StartCoroutine(CountDown(remainExpireTime, remainTime, endTimeStr, currStageTitle, nextStageTitle));
    }

    private void setPlayerContent(string groupDesc, string duringTime, Dictionary<string, object> playerInfo)
    {
        duringTimeLabel_P.text = duringTime;
        string currRank = playerInfo["currRank"].ToString();
        // Only the string "1" counts as rising; any other value is treated as not rising.
        bool isRankUp = playerInfo["isRankUp"].ToString() == "1" ? true : false;
        string victoryTime = playerInfo["victoryTime"].ToString();
        string starCount = playerInfo["starCount"].ToString();
        string totalTime = playerInfo["totalTime"].ToString();

        currRankLabel.text = groupDesc + (Strings._(Strings.KFRank, true)).Replace("#", currRank);
        // A rank that is not rising turns the marker red and rotates it 180 degrees about Z. A
        // rising rank leaves the prefab look, and nothing here undoes the change, so this relies
        // on each panel being freshly instantiated by Show.
        if (!isRankUp)
        {
            isRankUpSprite.color = Color.red;
            isRankUpSprite.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
        }
        victoryTimeLabel.text = victoryTime;
        starCountLabel.text = starCount;
        totalTimeLabel.text = totalTime;
    }

    /// <summary>
    /// Seconds tick down once per second. Phase one runs while remainExpireTime is not negative and
    /// updates endTime2 only while remaintime is not negative; phase two marks the stage ended and
    /// counts remaintime out. With remainExpireTime 0 and remaintime 1, phase one shows 1 once,
    /// phase two shows 0, and then the parent refreshes.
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

        // The home page refresh is the last step and runs only after both counters are below zero.
        _parentCtrl.RefreshShouYe();
    }

    void OnClickCheckSaiKuang()
    {
        Common.RequestAndJudgeEnterKFGroup();
    }

    void OnClickBattle()
    {
        App.Forward(Scenes.KuaFuBeginbattle);
    }
}
