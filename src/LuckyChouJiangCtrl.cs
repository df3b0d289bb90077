/*
 * Runs an activity panel with a top-three rank list, the player's own rank and jifen, a free-open
 * countdown and a progress bar. show instantiates the prefab and calls init, which stores the
 * data, starts the LeftTimeCount coroutine and builds labels, cost and rows. The open-box button
 * sends a receive request. On success an award dialog opens, and closing it runs OnDialogClose,
 * which shows extra awards and then requests the activity detail again. getTanLangQuWUyDic parses
 * that reply into fresh _itemDatas and _data before refreshUI redraws. _rst carries the open-box
 * reply over to OnDialogClose.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EDJson;

/// <summary>
/// Panel-wide values. getTanLangQuWUyDic builds a new one from each detail reply.
/// </summary>
public class LuckyChouJiangCommonData
{

    public string activityDesc;

    public LuckyChouJiangItemData selfData;

    public AwardData cost;

    /// <summary>
    /// Seconds left before LeftTimeCount switches to the free state; -1 when the detail reply has
    /// no reset_time.
    /// </summary>
    public int leftFreeTime;

    /// <summary>
    /// Numerator over choukaTop in refreshProgress; -1 when get_count is missing.
    /// </summary>
    public int choukaTime; 

    public int choukaTop;

    public int getJiFen;

    public List<AwardData> prevAwards; 

    public LuckyChouJiangCommonData(string activityDesc, LuckyChouJiangItemData selfData, AwardData cost, int leftFreeTime, int choukaTime, int choukaTop, 
                                    int getJiFen, List<AwardData> prevAwards)
    {
        this.selfData = selfData;
        this.activityDesc = activityDesc;
        this.cost = cost;
        this.leftFreeTime = leftFreeTime;
        this.choukaTime = choukaTime;
        this.choukaTop = choukaTop;
        this.getJiFen = getJiFen;
        this.prevAwards = prevAwards;
    }
}

public class LuckyChouJiangCtrl : MonoBehaviour {

    public GameObject title;

    public UILabel activityDescLabel;

    public UILabel shenkaDesc;

    public UILabel btnKaiXiangLabel;

    public UILabel btnJiangLiLabel;

    public UILabel rankLabel;

    public UILabel jifenLabel;

    public UILabel selfRank;

    public UILabel selfJifen;

    public UILabel timeFree;

    public UILabel getJifenDesc;

    public GameObject cardEffect;

    public GameObject cardTextrue;

    public UISlider choukaProgress;

    public UILabel progressLabel;

    public GameObject costAnchor;

    public UIGrid grid;

    public UILabel noRankItem;

    /// <summary>
    /// Replaced by a new object on every detail refresh rather than updated in place.
    /// </summary>
    private LuckyChouJiangCommonData _data;

    /// <summary>
    /// The same list object that was passed to show; getTanLangQuWUyDic clears and refills it in
    /// place.
    /// </summary>
    private List<LuckyChouJiangItemData> _itemDatas;

    private ActivityItemData _titleData;

    /// <summary>
    /// Working copy of leftFreeTime that the countdown decrements. OnClickOpenBox reads it to
    /// choose the request flag.
    /// </summary>
    private int _leftTime;

    /// <summary>
    /// Null until the first non-empty showAndRefreshItem call. After that, rows are kept and
    /// reused.
    /// </summary>
    private List<LuckyChouJiangItemCtrl> _itemCtrls;

    /// <summary>
    /// The last open-box reply, kept so OnDialogClose can read the extra awards from it.
    /// </summary>
    private Dictionary<string, object> _rst;

	// Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void init(List<LuckyChouJiangItemData> itemDatas, LuckyChouJiangCommonData data, ActivityItemData titleData) {
        _data = data;
        _titleData = titleData;
        _leftTime = _data.leftFreeTime;
        _itemDatas = itemDatas;
        // Stopping by name first keeps a single countdown running when this runs again.
        // StartCoroutine runs LeftTimeCount up to its first wait before returning.
        StopCoroutine("LeftTimeCount");
        StartCoroutine("LeftTimeCount");
        initLabel();
        refreshProgress();
        AwardItemUICtrl.ShowCost(data.cost, costAnchor, Vector3.zero, 0, 1f, true);
        showAndRefreshItem();
    }

    private void initLabel() {
        TextureLoader.BeginLoad(title, "Language/activity_text_tnqw.png");
        TextureLoader.BeginLoad(cardTextrue, "OtherTextures/head_portrait.png");
        rankLabel.text = Strings._(Strings.ArenadT2);
        jifenLabel.text = Strings._(Strings.JiFen);
        // The countdown has already taken its first step, so a negative leftFreeTime has been
        // clamped to 0 by now and gets the free label.
        btnKaiXiangLabel.text = (_leftTime == 0) ? Strings._(Strings.KF_Free) : Strings._(Strings.OpenBox);
        btnJiangLiLabel.text = Strings._(Strings.JiFenAward);
        getJifenDesc.text = Strings._(Strings.OpenBoxGetJiFen).Replace("#", _data.getJiFen.ToString());
        activityDescLabel.text = _data.activityDesc;
        // A rank of 0 shows the Wu string instead of a number.
        selfRank.text = (_data.selfData.rank == 0)? Strings._(Strings.Wu) : _data.selfData.rank.ToString();
        selfJifen.text = _data.selfData.jifen.ToString();
        shenkaDesc.text = Strings._(Strings.LeiKaiGetCard).Replace("#", _data.choukaTop.ToString());
    }

    public static GameObject show(List<LuckyChouJiangItemData> itemDatas, ActivityItemData titleData, LuckyChouJiangCommonData data, Transform anchor) {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/LuckyChouJiang")) as GameObject;
        Transform trans = go.transform;
        trans.parent = anchor;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        LuckyChouJiangCtrl ctrl = go.GetComponent<LuckyChouJiangCtrl>();
        ctrl.init(itemDatas, data, titleData);
        return go;
    }

    /// <summary>
    /// Each pass shows the current value, then decrements and waits one second. A start of 3 shows
    /// 3, 2 and 1. About three seconds later the fourth pass clamps to 0, clears the timer text,
    /// shows the free label, hides the cost and ends.
    /// </summary>
    private IEnumerator LeftTimeCount() {
        while (true) {
            if (_leftTime <= 0) {
                _leftTime = 0;
                timeFree.text = string.Empty;
                btnKaiXiangLabel.text = Strings._(Strings.KF_Free);
                costAnchor.SetActive(false);
                yield break;
            }
            btnKaiXiangLabel.text = Strings._(Strings.OpenBox);
            string countDown = TimeSystem.ConvertToTime(_leftTime);
            timeFree.text = Strings._(Strings.LeftTimeFree).Replace("#", countDown);
            _leftTime--;
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// choukaTime 4 with choukaTop 10 gives "4/10" and a slider value of 0.4.
    /// </summary>
    private void refreshProgress() {
        progressLabel.text = _data.choukaTime + "/" + _data.choukaTop;
        choukaProgress.sliderValue = (float)_data.choukaTime / (float)_data.choukaTop;
    }

    private void OnDialogClose() {
        // Extra awards come from the stored open-box reply, not from the dialog. With no
        // out_else_awards key the list stays empty and no extra dialog opens.
        List<AwardData> elseAwards = new List<AwardData>();
        if (_rst.ContainsKey("out_else_awards")) {
            string elseAwardsStr = _rst["out_else_awards"].ToString();
            // An empty string keeps the empty list, which is still passed to JudgeAddAndShowAwards
            // below.
            if (!string.IsNullOrEmpty(elseAwardsStr)) {
                elseAwards = AwardSystem.GetAwardsByNetRst(_rst, "out_else_awards");
            }
            NetLoading.JudgeAddAndShowAwards(elseAwards);
        }
        if (elseAwards.Count > 0) {
            AwardElseDialogCtrl.Show(elseAwards, null);
        }

        // After the extra awards, the panel asks for the activity detail again with param "0". The
        // callback reparses and redraws only for an ACT_CHOUJIANG activity.
        Dictionary<string, object> dicData = new Dictionary<string, object>();
        dicData.Add("activity_id", _titleData.id);
        dicData.Add("param", "0");
        DataHelper.GetInstance().SendDataAsync((ushort)(int)Module_ID.MODULE_ID_ACTIVITY, (byte)ACTIVITT_ID.ACTIVITY_DETAIL, dicData, true,
            (ushort module, ushort subModule, Dictionary<string, object> rst) => {
                if (_titleData.type == (int)ActivityType.ACT_CHOUJIANG) {
                    getTanLangQuWUyDic(rst, _titleData);
                    refreshUI();
                }
                return;
            });
    }

    private void OnClickOpenBox() {
        // Shown on every click; LeftTimeCount hides it again once the countdown ends.
        costAnchor.SetActive(true);
        Dictionary<string, object> dicData = new Dictionary<string, object>();
        dicData.Add("activity_id", _titleData.id);
        // The leading flag is 1 once the countdown has reached zero and 0 while it runs, followed
        // by the own rank. A finished countdown with rank 2 gives "1;2".
        if (_leftTime <= 0) {
            dicData.Add("param", "1" + ";" + _data.selfData.rank);
        } else {
            dicData.Add("param", "0" + ";" + _data.selfData.rank);
        }

        DataHelper.GetInstance().SendDataAsync((ushort)(int)Module_ID.MODULE_ID_ACTIVITY, (byte)ACTIVITT_ID.RECV_AWARD_1, dicData, true,
            (ushort module, ushort subModule, Dictionary<string, object> rst) => {
                // Stored before the result check, so a failed request replaces it too.
                _rst = rst;
                int msgCode = int.Parse(rst["resultMsg"].ToString());
                if (msgCode == 0) { //有奖励
                    // On code 0 the shown awards come from NetLoading.lastAwards rather than from
                    // rst. Closing the dialog calls OnDialogClose to continue the refresh.
                    List<AwardData> awards = NetLoading.lastAwards;
                    AwardDialogCtrl.Show(awards, OnDialogClose, "获得奖励", 4);
                } else if (msgCode == 1) {
                    AlertManager.ShowMini(Strings._(Strings.ActivityNotInTime));
                } else if (msgCode == 2) {
                    AlertManager.ShowMini(Strings._(Strings.NoAward));
                } else if (msgCode == (int)AwardReceiveActivityStatus.NOT_ENOUGH_DAOBI) {
                    AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired));
                } else {
                    AlertManager.ShowMini("Error code : " + msgCode);
                }
                return;
            });
    }

    private void OnClickJiFenAward() {
        // A jifen of zero stops the award frame from opening and shows an alert instead.
        if (_data.selfData.jifen == 0) {
            AlertManager.ShowMini(Strings._(Strings.NoJiFenNoAward));
            return;
        }
        JiFenAwardFramCtrl.show(_data.selfData.rank, _data.selfData.awards);
    }

    /// <summary>
    /// Rows are reused in order. A list that grows adds new rows. A list that shrinks hides the
    /// rows it no longer fills.
    /// </summary>
    private void showAndRefreshItem() {
        Transform gridTran = grid.transform;
        // An empty list sets the empty text and returns before touching the rows, so rows built
        // earlier stay as they were.
        if (_itemDatas.Count == 0) {
            noRankItem.text = Strings._(Strings.NoRankItem);
            return;
        } else {
            noRankItem.text = string.Empty;
        }

        if (_itemCtrls == null) { //第一次创建
            _itemCtrls = new List<LuckyChouJiangItemCtrl>();
            for (int i = 0; i < _itemDatas.Count; i++) {
                GameObject go = LuckyChouJiangItemCtrl.show(gridTran, _itemDatas[i]);
                _itemCtrls.Add(go.GetComponent<LuckyChouJiangItemCtrl>());
            }
        } else {
            // With three rows and two entries, rows 0 and 1 are refreshed and row 2 is hidden.
            // With four entries, all three are refreshed and the loop below adds a fourth.
            for (int i = 0; i < _itemCtrls.Count; i++) {
                bool used = i < _itemDatas.Count;
                _itemCtrls[i].gameObject.SetActive(used);
                if (used) {
                    _itemCtrls[i].InitAndRefresh(_itemDatas[i]);
                }
            }
            for (int i = _itemCtrls.Count; i < _itemDatas.Count; i++) {
                GameObject go = LuckyChouJiangItemCtrl.show(gridTran, _itemDatas[i]);
                _itemCtrls.Add(go.GetComponent<LuckyChouJiangItemCtrl>());
            }
        }
        grid.repositionNow = true;
    }

    /// <summary>
    /// Unlike initLabel, this shows a rank of 0 as "0". The countdown restarts from the new
    /// leftFreeTime.
    /// </summary>
    private void refreshUI() {
        activityDescLabel.text = _data.activityDesc;
        selfRank.text = _data.selfData.rank.ToString();
        selfJifen.text = _data.selfData.jifen.ToString();
        refreshProgress();
        _leftTime = _data.leftFreeTime;
        StopCoroutine("LeftTimeCount");
        StartCoroutine("LeftTimeCount");
        showAndRefreshItem();
    }

    private void OnClickBoxShowPre() {
        _data.prevAwards = changePreviewAwards(_data.prevAwards);
        // The last argument uses integer division: 7 awards give 3, and 6 awards also give 3.
        AwardDialogCtrl.ShowPreview(_data.prevAwards, true, (_data.prevAwards.Count / 3 + 1));

    }

    //Delete the same awards
    private List<AwardData> changePreviewAwards(List<AwardData> awards) {
        Dictionary<string, AwardData> dic = new Dictionary<string, AwardData>();
        for (int i = 0; i < awards.Count; i++) {
            if (awards[i] != null) {
                string strKey = awards[i].type + "," + awards[i].id;
                if (!dic.ContainsKey(strKey)) {
                    awards[i].num = -1;
                    dic.Add(strKey, awards[i]);
                }
            }
        }
        List<AwardData> result = new List<AwardData>();
        foreach (KeyValuePair<string, AwardData> kvp in dic) {
            result.Add(kvp.Value);
        }
        return result;
    }

    private void getTanLangQuWUyDic(Dictionary<string, object> dic, ActivityItemData titleData) {
        // The indexer throws if ActivityDetail is missing; the null check only catches a value
        // that is not a dictionary.
        Dictionary<string, object> detail = dic["ActivityDetail"] as Dictionary<string, object>;
        if (detail == null) {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> activity_award = detail["Activity_award"] as Dictionary<string, object>;
        // Cleared before parsing, and only ranks 1 to 3 are added back below.
        _itemDatas.Clear();

        LuckyChouJiangItemData selfData = null;
        foreach (KeyValuePair<string, object> kvp in activity_award) {
            Dictionary<string, object> temp = kvp.Value as Dictionary<string, object>;
            int id = int.Parse(temp["player_id"].ToString());
            int rank = int.Parse(temp["rank"].ToString());
            string name = temp["player_name"].ToString();
            int jifen = int.Parse(temp["jifen"].ToString());
            string awardStr = temp["award"].ToString();
            List<AwardData> awards = null;
            // A blank award string leaves awards null for that entry.
            if (!string.IsNullOrEmpty(awardStr.Trim())) {
                awards = AwardSystem.GetAwardListByTypeIdAndNum(awardStr);
            }
            LuckyChouJiangItemData data = new LuckyChouJiangItemData(id, rank, name, jifen, awards);
            // The own entry is matched by player id whatever its rank; if none matches, selfData
            // stays null.
            if (RoleData.Own().PlayerID == data.playerId) {
                selfData = data;
            }
            if (data.rank >= 1 && data.rank <= 3) {
                _itemDatas.Add(data);
            }
        }

        Dictionary<string, object> activity_player = detail["Activity_player"] as Dictionary<string, object>;
        // Missing keys fall back to an empty string for the text fields and to -1 for the counts
        // and times below.
        string basicAwards = activity_player.ContainsKey("b_awards") ? activity_player["b_awards"].ToString() : string.Empty;
        List<AwardData> baseAwardsList = AwardSystem.GetAwardListByTypeIdAndNum(basicAwards);
        string content = activity_player.ContainsKey("content") ? activity_player["content"].ToString() : string.Empty;
        string cost = activity_player.ContainsKey("cost") ? activity_player["cost"].ToString() : string.Empty;
        List<AwardData> costList = AwardSystem.GetAwardListByTypeIdAndNum(cost);
        AwardData costData = null;
        // The cost is used only when exactly one award parses out of it; otherwise costData stays
        // null.
        if (costList != null && costList.Count == 1) {
            costData = costList[0];
        }
        int leftFreeTime = activity_player.ContainsKey("reset_time") ? int.Parse(activity_player["reset_time"].ToString()) : -1;
        int choukaTop = activity_player.ContainsKey("open_b_count_temp") ? int.Parse(activity_player["open_b_count_temp"].ToString()) : -1;
        int choukaTime = activity_player.ContainsKey("get_count") ? int.Parse(activity_player["get_count"].ToString()) : -1;
        int getJiFen = activity_player.ContainsKey("get_jifen") ? int.Parse(activity_player["get_jifen"].ToString()) : -1;

        _data = new LuckyChouJiangCommonData(content, selfData, costData, leftFreeTime, choukaTime, choukaTop, getJiFen, baseAwardsList);
        _data.selfData = selfData;
    }
}
