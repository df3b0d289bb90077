/*
 * Drives a ranking screen with four tabs: two player rankings (level and ZDL) fetched with
 * SendDataAsync, and two ShiLi rankings fetched with RequestCommon. When a tab is checked, the
 * screen hides every pooled row, records the new _rankType and sends that tab's request. The reply
 * handler builds models, fills the bottom labels, then hands the models to a refresh method that
 * reuses, adds or hides pooled rows under RankGrid. Both pools share RankGrid and the allRank
 * list, and each refresh ends by scrolling the panel toward _rankToSlideTo. The static isFuChou
 * and fuChouId redirect that scroll target to another role for one showing, and are cleared when
 * the component is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankController : MonoBehaviour
{
    public GameObject RankItem;
    public UIGrid RankGrid;
    public UIDraggablePanel RankPanel;
    public GameObject dragCtrl;

    public UILabel titleLevel;
    public UILabel titleFight;
    public UILabel titleShiliGongXian;
    public UILabel titleShiliPeople;

    public UILabel myRank;
    public UILabel myLevel;
    public UILabel myCount;
    public UILabel noRankLabel;

    public GameObject btnAddCount;

    public Transform switchGroupAnchor;

    /// <summary>
    /// Row pools kept across tab switches: rows are hidden rather than destroyed, so the next reply
    /// of the matching kind refills the same objects. Each list is created lazily on its first
    /// refresh.
    /// </summary>
    private List<RankItemShiliCtrl> _existShiLitems;
    private List<RankItemCtroller> _existLvOrZDLtems;
    /// <summary>
    /// Rank the panel scrolls toward after a refresh. Each reply handler sets it to the own entry's
    /// rank, to 0 when there is none, or to the fuChouId row's rank.
    /// </summary>
    private int _rankToSlideTo = -1;
    /// <summary>
    /// Ranks of the rows in the latest reply, in reply order. SlidingToOwnPos counts how many of
    /// them are at or above the target rank.
    /// </summary>
    private List<int> allRank = new List<int>();
    /// <summary>
    /// Set from outside before the screen shows. When true, the level/ZDL reply scrolls to the row
    /// whose role id equals fuChouId instead of the player's own row.
    /// </summary>
    public static bool isFuChou = false;
    public static int fuChouId = -1;

    /// <summary>
    /// Defaults to level. It is changed before each request so that reply handlers build models and
    /// pick label texts for the tab that was asked for.
    /// </summary>
    private RankTypeName _rankType = RankTypeName.level;
    public RankTypeName rankType
    {
        get
        {
            return this._rankType;
        }
    }

    void Awake()
    {
        initAwake();
    }

    void initAwake()
    {
        // The add button stays hidden until RefreshQCCount finds no remaining count.
        btnAddCount.SetActive(false);

        titleLevel.text = Strings._(Strings.RankTitlesLevel);
        titleFight.text = Strings._(Strings.RankTitlesFight);
        titleShiliGongXian.text = Strings._(Strings.RankTitlesShiliGongXian);
        titleShiliPeople.text = Strings._(Strings.RankTitlesShiliPeople);
    }
    
	void Start ()
	{
        SwitchCardGroupCtrl.Show(switchGroupAnchor, 150,
                                 Vector3.zero, "Default", SwitchCardGroupType.None, null);
    }

    void OnDisable()
    {
        // Clearing here limits the redirect to one showing; the next open scrolls to the player's
        // own row unless the flags are set again.
        isFuChou = false;
        fuChouId = -1;
    }
    
    /// <summary>
    /// Shows the remaining QC count as remaining/total, and shows btnAddCount once nothing remains.
    /// Total is the qc_count config value plus the VIP Qc_add bonus; remaining is total minus the
    /// qcCount already used. Example: qc_count 5, Qc_add 2 and qcCount 9 give total 7 and remaining
    /// -2, so the button shows and the label reads 0/7. Passing false only hides the count label.
    /// </summary>
    private void RefreshQCCount(bool isShow)
    {
        if (!isShow)
        {
            myCount.gameObject.SetActive(false);
            return;
        }

        int vipAddCount = RoleData.Own().vipModel.Qc_add;
        int canCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("qc_count")) + vipAddCount;
        int needCount = canCount - RoleData.Own().qcCount;
        if (needCount <= 0)
        {
            btnAddCount.SetActive(true);
        }
        else
        {
            btnAddCount.SetActive(false);
        }
        // Clamped only for display; the button decision above already used the raw value.
        if (needCount < 0) needCount = 0;
        
        myCount.text = Strings._(Strings.RankTip4).Replace("#", needCount + "/" + canCount);
        myCount.gameObject.SetActive(true);
    }

    //设置底部的排行信息
    private void setBottomTipLabels(string myrankLabel, string myLevelLabel)
    {
        // A null or empty text hides its label, which is how the ShiLi tabs hide myLevel by
        // passing "".
        if (!string.IsNullOrEmpty(myrankLabel))
        {
            myRank.text = myrankLabel;
            myRank.gameObject.SetActive(true);

        }
        else
        {
            myRank.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(myLevelLabel))
        {
            myLevel.text = myLevelLabel;
            myLevel.gameObject.SetActive(true);
        }
        else
        {
            myLevel.gameObject.SetActive(false);
        }
    }
    #region 标题响应
    /// <summary>
    /// Tab toggle handlers: each receives the toggle state and requests only when it is checked, so
    /// the unchecked call from the tab being left sends nothing.
    /// </summary>
    private void LevelRank(bool isCheck)
    {
        if (isCheck)
        {
            this.requestLevelOrZDLRank(RankTypeName.level);
        }
    }

    private void ZDLRank(bool isCheck)
    {
        if (isCheck)
        {
            this.requestLevelOrZDLRank(RankTypeName.ZDL);
        }
    }

    private void ShiLiGongXianRank(bool isCheck)
    {
        if (isCheck)
        {
            this.requestShiLiRank(RankTypeName.ShiliGongXian);
        }
    }

    private void ShiLiPeopleRank(bool isCheck)
    {
        if (isCheck)
        {
            this.requestShiLiRank(RankTypeName.ShiliPeople);
        }
    }


    /// <summary>
    /// Hides every pooled row of both kinds, since both pools live under RankGrid. Without this,
    /// the previous tab's rows would stay visible, and the other kind's refresh would never touch
    /// them.
    /// </summary>
    private void resetBeforeRequestNewData()
    {
        RankPanel.ResetPosition();
        if (_existLvOrZDLtems != null)
        {
            for (int i = 0; i < _existLvOrZDLtems.Count; i++)
            {
                _existLvOrZDLtems[i].gameObject.SetActive(false);
            }
        }
        if (_existShiLitems != null)
        {
            for (int j = 0; j < _existShiLitems.Count; j++)
            {
                _existShiLitems[j].gameObject.SetActive(false);
            }
        }

    }
    #endregion

    private void requestShiLiRank(RankTypeName newType)
    {
        // The reset and the type change happen before the send, so the callback reads the
        // requested type.
        this.resetBeforeRequestNewData();
        this._rankType = newType;
        // The ShiLi type is sent as the decimal string of its enum value.
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiLiRankData, false, "" + (int)newType,
                                                OnGetShiLiRankSuccess);
    }

    private void OnGetShiLiRankSuccess(ushort m, ushort n, Dictionary<string, object> rst)
    {
        // ShiLi tabs hide the QC count label.
        RefreshQCCount(false);

        // Without a rank map the list stays empty, because rows were hidden before the request.
        // noRankLabel then shows a tip, the bottom line gets the same fallback text as an
        // unmatched reply, and myLevel is hidden.
        if (rst == null || !rst.ContainsKey("rank"))
        {
            this.noRankLabel.text = Strings._(Strings.ArenaNoListTip);
            this.setBottomTipLabels(Strings._(Strings.RankTip5).Replace("#", Strings._(Strings.RankTip6))
                                    + "  " + Strings._(Strings.RankTip1).Replace("#", Strings._(Strings.None)),"");
            Debug.LogError("err: rank is null");
            return;
        }
        this.noRankLabel.text = string.Empty;

        List<ShiliRankModel> rankModels = new List<ShiliRankModel>();
        // Keys are rank numbers as strings. Each value is an 8-field list: level, name, member
        // count, RongYao value, leader name, rank value, id and a 1/0 battle flag.
        Dictionary<string, object> failedBatterDic = rst["rank"] as Dictionary<string, object>;
        ShiliRankModel myShiLiModel = null;
        allRank.Clear();
        foreach (KeyValuePair<string, object> kv in failedBatterDic)
        {
            int kvRank = int.Parse(kv.Key);
            List<object> info = kv.Value as List<object>;
            // Rows with any other field count are logged and left out of both the models and
            // allRank.
            if (info.Count == 8)
            {
                int rankLvl = int.Parse(info[0].ToString());
                string rankName = info[1].ToString();
                int rankPlayerCount = int.Parse(info[2].ToString());
                int rankRongYaoValue = int.Parse(info[3].ToString());
                string rankLeaderName = info[4].ToString();
                int rankRankValue = int.Parse(info[5].ToString());
                int rankId = int.Parse(info[6].ToString());
                bool rankIsCanBattle = int.Parse(info[7].ToString()) == 1;

                ShiliRankModel model;
                model = new ShiliRankModel(this._rankType, rankLeaderName, rankId.ToString(), 0, kvRank, rankRankValue, rankName, rankRongYaoValue,
                    rankPlayerCount, rankLvl, rankIsCanBattle);
                rankModels.Add(model);

                // The own ShiLi is found by comparing the id as text with the player's
                // sParamShiLiId; with no match, the scroll target becomes 0.
                if (model.shiliId.ToString() == RoleData.Own().sParamShiLiId)
                {
                    myShiLiModel = model;
                }
                allRank.Add(kvRank);
            }
            else
            {
                Debug.LogError(" err : info Count err " + info.Count);
            }
        }
        if (myShiLiModel != null)
        {
            this._rankToSlideTo = myShiLiModel.Rank;
        }
        else
        {
            this._rankToSlideTo = 0;
        }

        if (myShiLiModel != null)
        {
            this.setBottomTipLabels(Strings._(Strings.RankTip5).Replace("#", myShiLiModel.Name.ToString())
                                        + "  " + Strings._(Strings.RankTip1).Replace("#", myShiLiModel.Rank.ToString()),"");
        }
        else
        {
            this.setBottomTipLabels(Strings._(Strings.RankTip5).Replace("#", Strings._(Strings.RankTip6))
                                        + "  " + Strings._(Strings.RankTip1).Replace("#", Strings._(Strings.None)), "");
        }

        RefreshShiliRank(rankModels);

    }

    /// <summary>
    /// Fills the ShiLi pool from the models in list order. The first min(old, new) pooled rows are
    /// renamed, rebound and shown, extra models get new rows from RankItemShiliCtrl.Show, and
    /// surplus pooled rows are hidden. Example: 30 pooled rows and 12 models reuse rows 0-11 and
    /// hide rows 12-29, while 12 pooled rows and 30 models reuse 12 and create 18.
    /// </summary>
    private void RefreshShiliRank(List<ShiliRankModel> lstRankModel)
    {
        Transform oldTan = this.RankGrid.transform;
        if (_existShiLitems == null)
        {
            _existShiLitems = new List<RankItemShiliCtrl>();
        }

        int oldCount = _existShiLitems.Count;
        int newCount = lstRankModel.Count;

        if (oldCount < newCount)
        {
            for (int i = 0; i < oldCount; i++)
            {
                RankItemShiliCtrl oldRankItem = _existShiLitems[i];
                ShiliRankModel model = lstRankModel[i];
                // Names are padded to four digits (rank 7 gives RankItem0007), so name order
                // matches rank order for ranks below 10000.
                oldRankItem.gameObject.name = "RankItem" + model.Rank.ToString("0000");
                oldRankItem.RankData = model;
                oldRankItem.gameObject.SetActive(true);
            }
            for (int i = oldCount; i < newCount; i++)
            {
                ShiliRankModel model = lstRankModel[i];
                RankItemShiliCtrl newRankItem = RankItemShiliCtrl.Show(model, oldTan, this);
                _existShiLitems.Add(newRankItem);
            }
        }
        else
        {
            for (int i = 0; i < newCount; i++)
            {
                RankItemShiliCtrl oldRankItem = _existShiLitems[i];
                ShiliRankModel model = lstRankModel[i];
                oldRankItem.gameObject.name = "RankItem" + model.Rank.ToString("0000");
                oldRankItem.RankData = model;
                oldRankItem.gameObject.SetActive(true);
            }
            for (int i = newCount; i < oldCount; i++)
            {
                RankItemShiliCtrl oldRankItem = _existShiLitems[i];
                oldRankItem.gameObject.SetActive(false);
            }
        }
        // Reposition lays out the now-active rows. The panel is then reset to the top before
        // scrolling, because SlidingToOwnPos adds its offset to the panel's current position.
        this.RankGrid.Reposition();
        this.RankPanel.ResetPosition();
        this.SlidingToOwnPos();
    }
    
    /// <summary>
    /// Sends the rank_type map on SendDataAsync; OnGetLevelOrZDLRankSuccess handles the reply.
    /// </summary>
    private void requestLevelOrZDLRank(RankTypeName newType)
    {
        this.resetBeforeRequestNewData();
        this._rankType = newType;
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("rank_type", (int)_rankType);
        DataHelper.GetInstance().SendDataAsync(7, 710, param, false,
                                        OnGetLevelOrZDLRankSuccess, null);
    }

    private void OnGetLevelOrZDLRankSuccess(ushort m, ushort n, Dictionary<string, object> rst)
    {
        this.noRankLabel.text = string.Empty;
        List<LevelRankModel> rankModels = new List<LevelRankModel>();
        // rank is a list of row lists, and reading starts at index 1, so element 0 never becomes a
        // row. In each row, index 5 is the rank and index 2 is compared with fuChouId further
        // down.
        List<object> failedBatterList = rst["rank"] as List<object>;
        allRank.Clear();
        LevelRankModel myModel = null;

        for (int i = 1; i < failedBatterList.Count; i++)
        {
            List<object> tempLst = failedBatterList[i] as List<object>;
            int rank = int.Parse(tempLst[5].ToString());

            allRank.Add(rank);

            LevelRankModel model = null;
            // Rows with fewer than 8 fields get no model and so no on-screen row.
            if (tempLst.Count >= 8)
            {
                model = new LevelRankModel(this._rankType, tempLst[0].ToString(), tempLst[1].ToString(),
                                            int.Parse(tempLst[2].ToString()), int.Parse(tempLst[3].ToString()),
                                            int.Parse(tempLst[4].ToString()), int.Parse(tempLst[5].ToString()),
                                            int.Parse(tempLst[6].ToString()), int.Parse(tempLst[7].ToString()));
                rankModels.Add(model);
            }
            // The own row is the model whose playerId equals the player's PlayerID; it supplies
            // the scroll target and the bottom labels.
            if (model != null && model.playerId == RoleData.Own().PlayerID)
            {
                myModel = model;
            }
        }

        if (myModel != null)
        {
            this._rankToSlideTo = myModel.Rank;
        }
        else
        {
            this._rankToSlideTo = 0;
        }

        // When the own row exists, level uses RankTip2 and ZDL uses RankTip3 for the value text,
        // with each '#' replaced by the rank or RankValue. When the player is not listed, the
        // fallback texts are filled with "0".
        if (this._rankType == RankTypeName.level)
        {
            if (myModel != null)
            {
                this.setBottomTipLabels(Strings._(Strings.RankTip1).Replace("#", myModel.Rank.ToString()),
                                        Strings._(Strings.RankTip2).Replace("#", myModel.RankValue));
            }
            else
            {
                this.setBottomTipLabels(Strings._(Strings.RankTip1).Replace("#", "0"),
                                        Strings._(Strings.RankTip2).Replace("#", "0"));
            }
        }
        else if (this._rankType == RankTypeName.ZDL)
        {
            if (myModel != null)
            {
                this.setBottomTipLabels(Strings._(Strings.RankTip1).Replace("#", myModel.Rank.ToString()),
                                        Strings._(Strings.RankTip3).Replace("#", myModel.RankValue));
            }
            else
            {
                this.setBottomTipLabels(Strings._(Strings.RankTip1).Replace("#", "0"),
                                        Strings._(Strings.RankTip2).Replace("#", "0"));
            }
        }

        // Level and ZDL tabs show the QC count.
        RefreshQCCount(true);

        // The FuChou redirect overrides the own-rank target: the first row whose index-2 value
        // equals fuChouId supplies the rank. With no match, the own target stays.
        if (isFuChou)
        {
            for (int i = 1; i < failedBatterList.Count; i++)
            {
                List<object> tempLst = failedBatterList[i] as List<object>;
                int lvl = int.Parse(tempLst[1].ToString());
                int rolId = int.Parse(tempLst[2].ToString());
                int rank = int.Parse(tempLst[5].ToString());
                if (rolId == fuChouId)
                {
                    this._rankToSlideTo = rank;
                    break;
                }
            }
        }
        this.RefreshLevelAndFightRank(rankModels);
    }

    /// <summary>
    /// Uses the same reuse, add and hide scheme as RefreshShiliRank, for the level/ZDL pool, with
    /// new rows made by RankItemCtroller.ShowItem.
    /// </summary>
    private void RefreshLevelAndFightRank(List<LevelRankModel> lstRankModel)
    {
        Transform oldTan = this.RankGrid.transform;
        if (_existLvOrZDLtems == null)
        {
            _existLvOrZDLtems = new List<RankItemCtroller>();
        }

        int oldCount = _existLvOrZDLtems.Count;
        int newCount = lstRankModel.Count;

        if (oldCount < newCount)
        {
            for (int i = 0; i < oldCount; i++)
            {
                RankItemCtroller oldRankItem = _existLvOrZDLtems[i];
                LevelRankModel model = lstRankModel[i];
                oldRankItem.gameObject.name = "RankItem" + model.Rank.ToString("0000");
                oldRankItem.RankData = model;
                oldRankItem.gameObject.SetActive(true);
            }
            for (int i = oldCount; i < newCount; i++)
            {
                LevelRankModel model = lstRankModel[i];
                RankItemCtroller newRankItem = RankItemCtroller.ShowItem(model, oldTan, this);
                _existLvOrZDLtems.Add(newRankItem);
            }
        }
        else
        {
            for (int i = 0; i < newCount; i++)
            {
                RankItemCtroller oldRankItem = _existLvOrZDLtems[i];
                LevelRankModel model = lstRankModel[i];
                oldRankItem.gameObject.name = "RankItem" + model.Rank.ToString("0000");
                oldRankItem.RankData = model;
                oldRankItem.gameObject.SetActive(true);
            }
            for (int i = newCount; i < oldCount; i++)
            {
                RankItemCtroller oldRankItem = _existLvOrZDLtems[i];
                oldRankItem.gameObject.SetActive(false);
            }

        }
        this.RankGrid.Reposition();
        this.RankPanel.ResetPosition();
        this.SlidingToOwnPos();
    }

    /// <summary>
    /// Counts the ranks in allRank at or above the target (value &lt;= _rankToSlideTo). Past three,
    /// it springs the panel up by one cell height per extra row. Example: ranks 1-50, target 10 and
    /// cellHeight 80 give a count of 10 and an offset of 80 * 7 = 560. A target of 0 counts nothing
    /// when ranks start at 1, so no scroll happens.
    /// </summary>
    private void SlidingToOwnPos()
    {
        int indexOfRank = 0;
        for (int i = 0; i < this.allRank.Count; i++)
        {
            if (allRank[i] <= _rankToSlideTo)
            {
                indexOfRank++;
            }
        }
        float cellHieght = this.RankGrid.GetComponent<UIGrid>().cellHeight;
        if (indexOfRank > 3)
        {
            float gapH = cellHieght * (indexOfRank - 3);
            Vector3 targetVec = this.RankPanel.transform.localPosition + new Vector3(0, gapH, 0);             


            SpringPanel.Begin(RankPanel.gameObject,
                targetVec, 5f);                        //这个滑动是设置panel自身的滑动
        }
    }

    private void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, String.Empty, 8, 1f, true, String.Empty, 0, 0);
    }

    private void OnClickBuyQieCuo()
    {
        // Once the QC purchase callback runs, the count label and add button are recomputed from
        // role data.
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.QieCuo, (data, rst) =>
        {
            RefreshQCCount(true);
        });
    }
}
