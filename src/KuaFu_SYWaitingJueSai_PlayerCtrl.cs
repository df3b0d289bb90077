/*
 * Shows a waiting panel for a player, with a two-stage countdown, a group check button and a
 * button that opens the card group editor. Show instantiates the prefab under an anchor and calls
 * init, which fills the phase labels from the "common" entry and starts CountDown. Awake sets the
 * fixed button, welcome and countdown texts. When both timers have run out, the parent controller
 * rebuilds the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SYWaitingJueSai_PlayerCtrl : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel duringTimeLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    public UILabel welcome;
    public GameObject titleTxt_P;
    public UILabel btnFenZuLabel;
    public UILabel btnTiaoZhengLable;

    private KuaFu_ShouYeCtrl _parentCtrl;
    private string _endTimeTip = string.Empty;
	// Use this for initialization
	void Awake ()
	{
        initAwake();
	}

    void Start()
    {

    }
	
	// Update is called once per frame
	void Update ()
	{
		
	}

    private void initAwake()
    {
        btnTiaoZhengLable.text = Strings._(Strings.GroupTiaoZheng);
        btnFenZuLabel.text = Strings._(Strings.CheckFenzu);
        welcome.text = Strings._(Strings.WelcomeEnterJuesai);
        TextureLoader.BeginLoad(titleTxt_P, "Language/kf_txt_tszds.png");
        _endTimeTip = Strings._(Strings.KfTimeTip2);
        endTime2.text = string.Empty;
    }
    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string, object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        // The instance is placed at the anchor's local origin with unit scale, then init fills it
        // with the server data.
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYWaitingJueSai_Player")) as GameObject;
        Transform tran = go.transform;
        tran.parent = anchor;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;

        KuaFu_SYWaitingJueSai_PlayerCtrl ctrl = go.GetComponent<KuaFu_SYWaitingJueSai_PlayerCtrl>();
        ctrl.init(parentctrl, rst, currStageTitle, nextStageTitle);
    }

    private void init(KuaFu_ShouYeCtrl parentCtrl, Dictionary<string, object> rst, string currStageTitle, string nextStageTitle)
    {
        _parentCtrl = parentCtrl;
        // rst must hold "common" with title, range, remainTime, remainExpireTime and expireTime; a
        // missing key throws, and the two times must be integer text.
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
    /// With remainExpireTime 0 and remaintime 3, the first loop shows 3 once, the header then
    /// switches to the ended text, the second loop shows 2, 1, 0, and RefreshShouYe follows about
    /// four seconds after the start.
    /// </summary>
    private IEnumerator CountDown(int remainExpireTime, int remaintime, string endTimeStr, string currStageTitle, string nextStageTitle)
    {
        endTimeTipLabel.text = Strings._(Strings.KFTimeTip1).Replace("#", currStageTitle).Replace("@", endTimeStr);
        while (remainExpireTime >= 0)
        {
            // Once remaintime is below zero, the second line keeps its last text while the expire
            // count finishes.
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

    private void OnClickTiaoZheng()
    {
        // The editor scene opens only after the card request succeeds; null is passed as the
        // failure callback.
        KuaFuCardSystem.inst.RequestKuaFuCards(
            rst =>
            {
                App.Forward(Scenes.KuaFuCardGroupEdit);
            },
            null);
    }

    private void OnClickFenzu()
    {
        Common.RequestAndJudgeEnterKFGroup();
    }
}
