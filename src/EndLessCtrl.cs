/*
 * Endless-mode screen with two tabs, defense and go. Awake localizes the labels, fills the story
 * labels and then opens the defense tab. Opening that tab requests defense data. The response is
 * parsed into an EndlessDefenseData, which goes to the defense panel's controller, and the
 * formation index goes to goPanelCtrl. Each tab switch shows one panel, hides the other and tints
 * the inactive tab's button black.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EndLessCtrl : MonoBehaviour
{
    public UISprite defenseBtn;
    public UISprite goBtn;
    public GameObject defensePanel;
    public GameObject goPanel;
    public UILabel defenseLable;
    public UILabel goLable;
    public UILabel todayRank;
    public UILabel begin;

    private defenseController _defenseCtrl;
    public UILabel story1;
    public UILabel story2;
    public UILabel story3;
    void Awake()
    {
        todayRank.text = Strings._(Strings.TodayRank);
        begin.text = Strings._(Strings.BeginDefense);
        defenseLable.text = Strings._(Strings.DefenseJG);
        goLable.text = Strings._(Strings.GoArmy);
        // The response callback of requestDefenseData uses _defenseCtrl, so it is cached before
        // OnClkDeFense runs.
        _defenseCtrl = defensePanel.GetComponent<defenseController>();
        initUI();
        OnClkDeFense();
    }

    private void initUI()
    {
        // Story labels are optional, and each is filled from EndlessStory entries 0 to 2.
        if (story1 != null) story1.text = Strings._(Strings.EndlessStory[0]);
        if (story2 != null) story2.text = Strings._(Strings.EndlessStory[1]);
        if (story3 != null) story3.text = Strings._(Strings.EndlessStory[2]);
    }

    private void setBtnState(UISprite sprite, bool isgray)
    {
        // isgray true tints the sprite black to mark the inactive tab; false restores white.
        sprite.color = isgray ? Color.black : Color.white;
    }

    private void OnClkDeFense()
    {
        defensePanel.SetActive(true);
        goPanel.SetActive(false);
        setBtnState(defenseBtn, false);
        setBtnState(goBtn, true);
        // Only the defense tab requests data; switching to the go tab sends nothing.
        requestDefenseData();
    }

    private void OnClkGo()
    {
        defensePanel.SetActive(false);
        goPanel.SetActive(true);
        setBtnState(defenseBtn, true);
        setBtnState(goBtn, false);
    }

    private void requestDefenseData()
    {
        String s = string.Empty;
        EndlessDefenseData data = new EndlessDefenseData();
        DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessDefense, false, s, delegate(ushort m, ushort n, Dictionary<string, object> rst)
        {
            // The server's formation number starts at 1 and GroupIndex starts at 0, so 1 becomes
            // 0. Each field is parsed from its ToString(), so a missing key or a non-numeric value
            // throws inside the callback.
            goPanelCtrl.GroupIndex = int.Parse(rst["seleced_formation"].ToString()) - 1;
            data.battled_count = int.Parse(rst["battled_count"].ToString());
            data.has_count = int.Parse(rst["has_count"].ToString());
            data.player_state = int.Parse(rst["player_state"].ToString());
            data.buyCount = int.Parse(rst["vip_count"].ToString());
            // The purchase cost is built from the "buycost" entries of the response.
            data.buyCost = AwardSystem.PreviewAwardsByNetRst(rst, false, "buycost");
            // The data object is handed over only after every field is filled.
            _defenseCtrl.setData(data);
        });
    }
}
