/*
 * Shows a waiting panel with a countdown to the next stage and buttons to check groups. Show
 * builds the prefab under an anchor and passes the server result to init, which fills the title
 * and range labels and starts CountDown. Awake sets the fixed texts first, and Start hides the
 * check button unless config enables it. After both timers expire the parent controller is asked
 * to refresh the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYWaitingJueSai_ViewerCtrl : MonoBehaviour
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
    /// The check button stays visible only when the config parameter reads exactly "1".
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
        // The new object sits at the anchor's origin with unit scale before init fills its labels.
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYWaitingJueSai_Viewer")) as GameObject;
        Transform tran = go.transform;
        tran.parent = anchor;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;

        KuaFu_SYWaitingJueSai_ViewerCtrl ctrl = go.GetComponent<KuaFu_SYWaitingJueSai_ViewerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;
        // Each of the five keys under "common" must exist, and remainTime and remainExpireTime
        // must be integer strings, or an exception is thrown.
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
    /// Each loop pass waits one second, so the panel refreshes about remainExpireTime + 1 seconds
    /// plus any time left on remaintime. With 1 and 4, the first loop shows 4, 3, the ended text
    /// appears, the second loop shows 2, 1, 0, then RefreshShouYe runs.
    /// </summary>
    private IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1).Replace("#", currStageTitle).Replace("@", endTimeStr);
        while (remainExpireTime >= 0)
        {
            // When remaintime has run out before the expire count, this line keeps its last text
            // until the first loop ends.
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
