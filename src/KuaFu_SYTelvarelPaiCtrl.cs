/*
 * Builds the auction-stage panel. Show instantiates the prefab under an anchor, Awake sets button
 * texts and the title image, and init fills title, range, the current cost item and the player's
 * rank from "common" and "jingpai". init starts the two-phase CountDown, which ends by asking the
 * parent page to refresh. On a visit flagged through the static
 * KuaFu_ShouYeCtrl.IsNeedShowTelvarelPaiFrame, init also opens the rules window. RefeshCostAndRank
 * is the public entry for later updates: it reuses the cost item made by init, or creates one if
 * init had none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class KuaFu_SYTelvarelPaiCtrl : MonoBehaviour
{
    public GameObject titleTxt;
    public UILabel btnTiaoZhengLable;
    public UILabel btnTelvarelPaiLabel;
    public UILabel titleLabel;
    public UILabel duringTimeLabel;
    public UILabel endTimeTipTitleLabel;
    public UILabel endTimeTipLabel;
    public UILabel endTime2;
    public UILabel costTitle;
    public GameObject costAnchor;
    public UILabel jingpaiRank;

    /// <summary>
    /// Holds the KfTimeTip2 template from initAwake. CountDown fills its placeholders each tick.
    /// </summary>
    private string   _endTimeTip         = string.Empty;

    private KuaFu_ShouYeCtrl _parentCtrl;
    /// <summary>
    /// Null until a cost is shown, either in init when the cost list is non-empty or on the first
    /// RefeshCostAndRank call.
    /// </summary>
    private AwardItemUICtrl _costItem;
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
        btnTiaoZhengLable.text  = Strings._(Strings.GroupTiaoZheng,true);
        btnTelvarelPaiLabel.text    = Strings._(Strings.CheckTelvarelPaiDesc,true);

        TextureLoader.BeginLoad(titleTxt, "Language/kf_txt_tszds.png");

        _endTimeTip = Strings._(Strings.KfTimeTip2, true);
        endTime2.text = string.Empty;
    }

    public static void Show(KuaFu_ShouYeCtrl parentctrl, Dictionary<string,object> rst, Transform anchor, string currStageTitle, string nextStageTitle)
    {
        GameObject go1 = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_SYTelvarelPai")) as GameObject;
        Transform tf = go1.transform;
        tf.parent = anchor;
        // Parenting and then resetting local position and scale places the panel at the anchor's
        // origin at unit scale.
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;

        KuaFu_SYTelvarelPaiCtrl ctrl        = go1.GetComponent<KuaFu_SYTelvarelPaiCtrl>();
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

        
        Dictionary<string, object> jingpai = rst["jingpai"] as Dictionary<string, object>;

        int ctime               = int.Parse(common["remainTime"].ToString());
        int etime               = int.Parse(common["remainExpireTime"].ToString());

        // AwardSystem turns the hasCost string into a list. Only its first entry is shown, and a
        // null or empty list leaves _costItem null.
        List<AwardData> _costList = AwardSystem.GetAwardListByTypeIdAndNum(jingpai["hasCost"].ToString());
        AwardData costawarddata = null;

        if (_costList != null && _costList.Count > 0)
        {
            costawarddata = _costList[0];
        }
        string currRank         = jingpai["currRank"].ToString();

        if (costawarddata != null)
        {
            // A negative amount is shown as 0. For example, num -3 becomes 0 before the item is
            // built.
            if (costawarddata.num <= 0)
                costawarddata.num = 0;

            // The returned object's AwardItemUICtrl is kept, so later refreshes update this item
            // instead of adding another under costAnchor.
            var go          = AwardItemUICtrl.ShowCost(costawarddata, costAnchor, Vector3.zero, 5, 0.8f);
            _costItem = go.GetComponent<AwardItemUICtrl>();
        }

        costTitle.text              = Strings._(Strings.CostForTelvarelPai, true);
        // Every "#" in the rank text is replaced by currRank as sent.
        jingpaiRank.text            = Strings._(Strings.TelvarelPairank, true).Replace("#", currRank);
        
        string endTimeStr       = common["expireTime"].ToString();

        StartCoroutine(CountDown(etime, ctime, endTimeStr, currStageTitle, nextStageTitle));

         //第一次进来需要特别显示竞拍规则说明
        if (KuaFu_ShouYeCtrl.IsNeedShowTelvarelPaiFrame)
        {
            // The shared flag is cleared before the window opens, so later panels skip the popup
            // until other code sets the flag again.
            KuaFu_ShouYeCtrl.IsNeedShowTelvarelPaiFrame = false;
            OnClickCheckTelvarelPaiDesc();
        }
    }

    /// <summary>
    /// Updates the item in place when one exists. Otherwise it creates it under costAnchor the same
    /// way init does. The rank text is rebuilt from the template each time.
    /// </summary>
    public void RefeshCostAndRank(AwardData award, string rank)
    {
        if (_costItem != null)
        {
            _costItem.RefreshAwardItemByData(award);
        }
        else
        {
            var go = AwardItemUICtrl.ShowCost(award, costAnchor, Vector3.zero, 5, 0.8f);
            _costItem = go.GetComponent<AwardItemUICtrl>();
        }

        jingpaiRank.text = Strings._(Strings.TelvarelPairank, true).Replace("#", rank);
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
        // Reached after the expire count passes zero, or at once if it started negative.
        endTimeTipTitleLabel.text = Strings._(Strings.HasEnd, true);
        endTimeTipLabel.text = string.Empty;
            

        //下一阶段倒计时
        while (remaintime >= 0)
        {
            // "#" takes the next stage title and "@" takes the time, as in the first phase.
            endTime2.text = _endTimeTip.Replace("#", nextStageTitle).Replace("@", TimeSystem.ConvertToTime(remaintime));
            // The decrement follows the display, so 0 is the last value shown.
            remaintime--;
            yield return new WaitForSeconds(1f);
        }
            
        //时间结束需要刷新
        _parentCtrl.RefreshShouYe();
    }


    #region 按钮事件
    //点击竞拍规则描述
    void OnClickCheckTelvarelPaiDesc()
    {
        // Opens the rules window with this panel as its argument. init also calls this on a
        // flagged visit.
        KF_TelvarelPaiDescCtrl.Show(this);
    }

    //点击调整分组
    void OnClickCheckGroup()
    {
        // The scene change is made only inside the callback, so the deck editor opens only once
        // RequestKuaFuCards calls back. null is passed as the second argument.
        KuaFuCardSystem.inst.RequestKuaFuCards(rst =>
        {
            App.Forward(Scenes.KuaFuCardGroupEdit);
        }, null);
    }
    #endregion

}
