/*
 * Displays one row of the endless-mode ranking list. Assigning a model to EndLess runs RefreshData
 * at once, which writes the count, level, nickname and Shiqi values into child labels and shows
 * the VIP badge. It then picks the medal sprite or hides it, sets the rank text and lays out the
 * reward grid. Start only fills the fixed caption labels, so the row content does not depend on
 * Start having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndLessRank : MonoBehaviour
{
    public GameObject reWards;

    public GameObject pEndlessCount;
    public GameObject pLevel;
    public GameObject pNickName;
    public GameObject pShiqi;
    public GameObject pRank;
    public GameObject pDaobi;
    public GameObject bgRank;
    public GameObject bgframeGo;
    public Transform vipAnchor;
    public GameObject awardsAnchor;

    public UILabel awards;
    public UILabel morale;
    public UILabel checkpoint;
    

    private EndLessRankDialogModel _endless;

    public EndLessRankDialogModel EndLess
    {
        get { return _endless; }
        set
        {
            _endless = value;
            // The setter is what triggers RefreshData, so rows built by
            // EndLessRankDialogCtrl.CreateRank are filled the moment their model is assigned,
            // before Start runs.
            RefreshData();
        }
    }

    // Use this for initialization
    void Start()
    {
        awards.text = Strings._(Strings.award);
        morale.text = Strings._(Strings.Morale);
        checkpoint.text = Strings._(Strings.HaveChuangGUan);

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void RefreshData()
    {
        string sValue = string.Empty;

        sValue = EndLess.EndLessCount.ToString();
        SetData(pEndlessCount, sValue);

        
        sValue = EndLess.Level.ToString();
        SetData(pLevel, sValue);

        sValue = EndLess.NickName;
        SetData(pNickName, sValue);
        sValue = EndLess.ShiQi.ToString();
        SetData(pShiqi, sValue);
        VipLvCtrl.ShowVip2(vipAnchor, Common.GetMaxDepthOfChilds(bgframeGo), false, EndLess.Vip, "Default");
        // Ranks 1 to 3 get a medal sprite resized to its native pixel size; any other rank hides
        // the medal object.
        switch (EndLess.Rank)
        {
            case 1:
                bgRank.GetComponent<UISprite>().spriteName = "rank_no1";
                bgRank.GetComponent<UISprite>().MakePixelPerfect();
                break;
            case 2:
                bgRank.GetComponent<UISprite>().spriteName = "rank_no2";
                bgRank.GetComponent<UISprite>().MakePixelPerfect();
                break;
            case 3:
                bgRank.GetComponent<UISprite>().spriteName = "rank_no3";
                bgRank.GetComponent<UISprite>().MakePixelPerfect();
                break;
            default:
                bgRank.SetActive(false);
                break;
        }
        // Type 2 with Rank 11 shows the localized LuckyAward text; every other combination shows
        // the plain rank number.
        if (EndLess.Type == 2 && EndLess.Rank == 11)
        {
            sValue = Strings._(Strings.LuckyAward);
        }
        else
        {
            sValue = EndLess.Rank.ToString();
        }
        SetData(pRank, sValue);
        List<AwardData> list = EndLess.ReWard;
        // A null or empty reward list hides the reward container and returns, so no grid is built.
        if (list == null || list.Count == 0)
        {
            reWards.SetActive(false);
            return;
        }
        reWards.SetActive(true); 
        AwardItemUICtrl.ShowGrid(list,awardsAnchor , 5, 200, 50, Common.GetMaxDepthOfChilds(this.gameObject),0.5f, false, "Default", AwardItemType.TypeTwo, false);
    }

    private void SetData(GameObject go, string value)
    {
        // The object passed in must carry a UILabel; the value replaces its text as is.
        go.GetComponent<UILabel>().text = value;
    }       
}
