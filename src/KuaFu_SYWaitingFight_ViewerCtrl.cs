/*
 * Shows a waiting panel for a phase and counts down to its next stage. Show instantiates the
 * prefab under an anchor and calls init, which copies the server's "common" entry into labels and
 * starts the CountDown coroutine. Awake sets the fixed texts and Start hides the check button by
 * config. CountDown ticks once a second through two timers, then asks the parent controller to
 * rebuild the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYWaitingFight_ViewerCtrl : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel duringTimeLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    public UILabel btnFenZuLabel;
    public GameObject titleTxt_V;
    public GameObject btnChaKan;

    private KuaFu_ShouYeCtrl _parentCtrl;
    private string _endTimeTip = string.Empty;
	// Use this for initialization
	void Awake ()
	{
        initAwake();
	}

    void Start()
    {
        setBtnStus();
    }

    /// <summary>
    /// Any config value other than exactly "1" hides the check button.
    /// </summary>
    void setBtnStus()
    {
        bool IsShow = ConfigSystem.GetInstance().GetParamByKey("IsShowCaiPiaoReleated").ToString() == "1";
        if (!IsShow)
        {
            btnChaKan.SetActive(false);
        }
    }
	void Update ()
	{
		
	}

    private void initAwake()
    {
        btnFenZuLabel.text = Strings._(Strings.CheckFenzu);
        TextureLoader.BeginLoad(titleTxt_V, "Language/kf_txt_tszds.png");
        _endTimeTip = Strings._(Strings.KfTimeTip2);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string, object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        // Places the new instance at the anchor's local origin with unit scale before init fills
        // it.
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYWaitingFight_Viewer")) as GameObject;
        Transform tran = go.transform;
        tran.parent = anchor;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;

        KuaFu_SYWaitingFight_ViewerCtrl ctrl = go.GetComponent<KuaFu_SYWaitingFight_ViewerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;
        // A missing "common" entry or key throws here or below, and both remaining times must
        // parse as integers or int.Parse throws.
        Dictionary<string, object> common = rst["common"] as Dictionary<string, object>;
        string phaseName = common["title"].ToString();
        string phaseRange = common["range"].ToString();
        titleLabel.text = phaseName;
        duringTimeLabel.text = phaseRange;

        int remainTime = int.Parse(common["remainTime"].ToString());
        int remainExpireTime = int.Parse(common["remainExpireTime"].ToString());
        string expireTime = common["expireTime"].ToString();
        StartCoroutine(CountDown(remainExpireTime, remainTime, expireTime, currStageTitle, nextStageTitle));
    }

    /// <summary>
    /// With remainExpireTime 2 and remaintime 5, the first loop shows 5, 4, 3 over three seconds,
    /// then the header switches to the ended text, the second loop shows 2, 1, 0, and RefreshShouYe
    /// runs after about six seconds.
    /// </summary>
    private IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1).Replace("#", currStageTitle).Replace("@", endTimeStr);
        while (remainExpireTime >= 0)
        {
            // If remaintime drops below zero first, the second line keeps its last text while the
            // expire count runs on, and the second loop is skipped.
            if (remaintime >= 0)
            {
                endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            }
            remainExpireTime--;
            remaintime--;
            yield return new WaitForSeconds(1f);
        }

        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd);
        endTimeTipLabel.text = string.Empty;
        while (remaintime >= 0)
        {
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            remaintime--;
            yield return new WaitForSeconds(1f);
        }
        _parentCtrl.RefreshShouYe();
    }

    private void OnClickFenzu()
    {
        Common.RequestAndJudgeEnterKFGroup();
    }
}
