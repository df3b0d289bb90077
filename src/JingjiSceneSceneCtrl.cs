/*
 * Drives a scene with three tabs: a ranking list, an exchange frame and a guard-card view, chosen
 * through the options checkboxes and remembered in the static optionTag. For the ranking tab,
 * GetRank asks the server for the list and OnGetRankSuccess turns the reply into entries.
 * RefreshRankContent then builds one row per entry, and delayReposition scrolls toward the
 * player's own row before creating a pool of card-group views. Update hands pooled views to rows
 * visible in rankPanel, and DestroyOldItems clears rows and pool before a tab rebuilds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class JingjiSceneSceneCtrl : BaseSceneCtrl
{
    public enum GoodsType
    {
        leitai = 1
    }

    public GameObject rankGrid;
    public GameObject exchangeParent;
    public GameObject GuardCard;
    public UILabel refreshCost;
    public GameObject btnAddChallegeCount;
    public GameObject dragCtrl;
    private List<int> allRank = new List<int>();
    public UICheckbox[] options;
    /// <summary>
    /// Static, so the last chosen tab outlives this instance and picks the checked option in Start;
    /// OnDestroy resets it to None.
    /// </summary>
    public static TelvarelJiOptionTag optionTag = TelvarelJiOptionTag.None;
    private JingjiSceneUIModel Model
    {
        get { return ((JingjiSceneUIModel)GetModel()); }
    }

    int _myRankNum = 0;
    public GameObject optionAnchor;
    private JingjiSceneUIView View
    {
        get { return ((JingjiSceneUIView)GetView()); }
    }

    public Transform switchGroupAnchor;
    bool isAddIndex = true;
    public UIPanel rankPanel;
    void Awake()
    {
        base.Awake();
        Model.DemoStr = "MVC模板生成完毕！";
    }

    /// <summary>
    /// Stays false until Start and while a tab handler swaps content, so OnClickTab ignores clicks
    /// during those windows.
    /// </summary>
    private bool _isShowOk = false;
    private int curOptionsIndex = 0;
    // Use this for initialization
    void Start()
    {
        base.Start();
        _isShowOk = true;

        // None and LeiTai both open the first option, DuiHuan the second, and any other tag the
        // third.
        if (optionTag == TelvarelJiOptionTag.None || optionTag == TelvarelJiOptionTag.LeiTai)
        {
            this.options[0].isChecked = true;
        }
        else if (optionTag == TelvarelJiOptionTag.DuiHuan)
        {
            this.options[1].isChecked = true;
        }
        else
        {
            this.options[2].isChecked = true;
        }

        SwitchCardGroupCtrl.Show(switchGroupAnchor, 150, Vector3.zero, "3DUI", SwitchCardGroupType.None, null);
    }
    public void OnInitScene()
    { }

    public void OnSceneWillDisppear()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Rows are keyed by their background sprite, which is what rankPanel.IsVisible tests. A
        // visible row with no card view under cardsAnchorTrans borrows one from the pool, so only
        // rows on screen hold card views.
        if (_isBeginToUpdateCards && _rankItems != null)
        {
            foreach (KeyValuePair<UISprite, JingjiItemCtrl> pair in _rankItems)
            {
                UISprite bg = pair.Key;
                if (rankPanel.IsVisible(bg))
                {
                    JingjiItemCtrl ctrl = pair.Value;
                    if (ctrl.cardsAnchorTrans.childCount == 0)
                    {
                        TelvarelJiRankItemCardsCtrl freeCtrl = getFreeRankItemCardsItem(ctrl);
                        if (freeCtrl != null)
                        {
                            freeCtrl.gameObject.SetActive(true);
                            freeCtrl.RefreshUI(ctrl.cardsAnchorTrans, ctrl.GetCurrData.simpleRole.otherPlayerGroup, ctrl, rankPanel, null);
                        }
                        else
                        {
                            Debug.LogError("ERR: 没有获取到可用的 卡组 item");
                        }
                    }
                }
            }
        }
    }

    public void OnClickTab()
    {
		if (!_isShowOk)
			return;

		// Cycles through the options: with three options and curOptionsIndex 0, clicks check
		// options 1, 2, 0, 1 and so on.
		options [(++curOptionsIndex)%options.Length].isChecked = true;
    }

    /// <summary>
    /// A pooled view is free when it has no owner or its owner's background has left rankPanel's
    /// view. The first free one is reassigned to parentCtrl and returned at once, so the loop does
    /// not continue after the dictionary changes. Returns null when every pooled view sits on a
    /// visible row.
    /// </summary>
    private TelvarelJiRankItemCardsCtrl getFreeRankItemCardsItem(JingjiItemCtrl parentCtrl)
    {
        foreach (KeyValuePair<TelvarelJiRankItemCardsCtrl, JingjiItemCtrl> pair in _existRankItemCardsDic)
        {
            if (pair.Value == null || !rankPanel.IsVisible(pair.Value.Bg3))
            {
                _existRankItemCardsDic[pair.Key] = parentCtrl;
                return pair.Key;
            }
        }
        return null;
    }

    private void OnClickBuyLeiTai()
    {
        // After the quick purchase, the callback refreshes the remaining-count label and the add
        // button.
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LeiTaiCount, delegate(ShortBuyData data, Dictionary<string, object> rst)
        {
            refreshLeftChallegeCount();
            return;
        }, null, false, string.Empty);
    }

    private void OnCheckRank(bool isActive)
    {
        if (isActive)
        {
            _isShowOk = false;
            optionTag = TelvarelJiOptionTag.LeiTai;
            this.GuardCard.SetActive(false);
            this.exchangeParent.SetActive(false);
            this.View.ActiveTip(true);
            this.View.SetRankTip("23:00", "22:00");
            refreshLeftChallegeCount();
            GetRank();

            _isShowOk = true;
        }
    }

    //csv表中获取数据
    private void refreshLeftChallegeCount()
    {
        // jingji_count is treated as attempts used. Example: a config of 5 with 5 used leaves 0,
        // which shows the buy button and the label 0/5; 7 used gives -2, clamped to 0 for the
        // label. The config value must parse as an integer.
        int maxChallegeCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("jingjiCount"));
        int leftChallegeCount = RoleData.Own().jingji_count;
        int leftCount = maxChallegeCount - leftChallegeCount;
        if (leftCount <= 0)
        {
            this.btnAddChallegeCount.SetActive(true);
        }
        else
        {
            this.btnAddChallegeCount.SetActive(false);
        }
        if (leftCount < 0) { leftCount = 0; }
        string leftCountStr = leftCount.ToString() + "/" + maxChallegeCount.ToString();
        this.View.SetLeftCount(leftCountStr);
    }

    private void OnCheckExchange(bool isActive)
    {
        if (isActive)
        {
            _isShowOk = false;
            optionTag = TelvarelJiOptionTag.DuiHuan;
            this.GuardCard.SetActive(false);
            this.exchangeParent.SetActive(true);
            this.View.ActiveTip(false);
            this.DestroyOldItems();

            Common.ClearAllOldContents(exchangeParent.transform, false);
            DuiHuanCtrl.ShowDuiHuanFrame(this.exchangeParent.transform);

            _isShowOk = true;
        }
    }

    private void OnCheckZhenRong(bool isActive)
    {
        if (isActive)
        {
            _isShowOk = false;
            optionTag = TelvarelJiOptionTag.ZhenRong;
            this.View.ActiveTip(false, true);
            this.DestroyOldItems();
            this.exchangeParent.SetActive(false);
            SetGuardCard(true);

            _isShowOk = true;
        }
    }

    void SetGuardCard(bool isSet)
    {
        GuardCard.SetActive(isSet);

        // Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
        // and each old child is visited before the new guard card is added.
        if (GuardCard.transform.childCount != 0)
        {
            for (int i = 0; i < GuardCard.transform.childCount; i++)
            {
                Destroy(GuardCard.transform.GetChild(i).gameObject);
            }
        }
        GuardCardCtrl.ShowGuardCard(GuardCardground.GuardType.leitai, GuardCard.transform, 20);
    }
    //从后台获取数据
    private void GetRank()
    {
        RankTypeName type = RankTypeName.jingji;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("rank_type", (int)type);
        // Old rows are cleared before sending, so the list stays empty if the reply has no rank
        // entry.
        DestroyOldItems();
        DataHelper.GetInstance().SendDataAsync(7, 710, dic, false, OnGetRankSuccess, null);
    }

    private void OnGetRankSuccess(ushort m, ushort n, Dictionary<string, object> rst)
    {
        List<StTelvarelJiItem> tempDataList = new List<StTelvarelJiItem>();
        if (rst == null || !rst.ContainsKey("rank"))
            return;
        // max_rank_show is the player's own rank, passed into every entry. rank maps player id
        // strings to entries whose v is the rank number and whose awards and best_lv_award lists
        // become award previews.
        int selfRank = int.Parse(rst["max_rank_show"].ToString());
        Dictionary<string, object> rankDatas = rst["rank"] as Dictionary<string, object>;
        Dictionary<int, RoleData> otherRoles = OtherPlayerHelper.GetOtherRoles(rst);

        foreach (KeyValuePair<string, object> rankItem in rankDatas)
        {
            Dictionary<string, object> itemData = rankItem.Value as Dictionary<string, object>;
            int playerId = int.Parse(rankItem.Key), rankV = int.Parse(itemData["v"].ToString());
            
            List<AwardData> rankAwards = AwardSystem.PreviewAwardsByNetRst(itemData, false, "awards");
            List<AwardData> rankBestAwards = AwardSystem.PreviewAwardsByNetRst(itemData, false, "best_lv_award");
            RoleData simpleRole = OtherPlayerHelper.GetData(otherRoles, playerId);
            StTelvarelJiItem aTelvarelJiItem = new StTelvarelJiItem(playerId, rankV, rankAwards, simpleRole, rankBestAwards, selfRank);
            tempDataList.Add(aTelvarelJiItem);
        }

        RefreshRankContent(tempDataList);
        
    }

    private void RefreshRankContent(List<StTelvarelJiItem> dataList)
    {
        if (_rankItems == null)
        {
            _rankItems = new Dictionary<UISprite, JingjiItemCtrl>();
        }
        
        int maxDepthOfChilds = Common.GetMaxDepthOfChilds(this.optionAnchor);
        allRank.Clear();
        // Sorted ascending by rank number, so allRank is filled in display order, which
        // delayReposition relies on.
        dataList.Sort(sortByRankNum);
        Transform tran = this.rankGrid.transform;
        for (int i = 0; i < dataList.Count; i++)
        {
            bool isSelf = dataList[i].playerId == RoleData.Own().PlayerID ? true : false;
            JingjiItemCtrl item = JingjiItemCtrl.createItem2(tran, dataList[i].rankV, isSelf);
            _rankItems.Add(item.Bg3, item);
            allRank.Add(dataList[i].rankV);
            if (isSelf)
            {
                _myRankNum = dataList[i].rankV;
            }
            
            StartCoroutine(item.Init(dataList[i], maxDepthOfChilds));
            this.rankGrid.GetComponent<UIGrid>().Reposition();
        }
        this.rankGrid.GetComponent<UIGrid>().repositionNow = true;
        //为了防止滚轮始终是在顶部，这里应该定位到自己对方的rank位置
       
        StartCoroutine(delayReposition());
    }

    bool _isBeginToUpdateCards = false;
    Dictionary<TelvarelJiRankItemCardsCtrl, JingjiItemCtrl> _existRankItemCardsDic = null;
    private void createAndRefreshRankItemCards()
    {
        Transform tran = this.rankGrid.transform;
        // The pool is built only when absent or emptied by DestroyOldItems. Four hidden card-group
        // views are created under rankGrid and marked free with a null owner.
        if (_existRankItemCardsDic == null || _existRankItemCardsDic.Count == 0)
        {
            _existRankItemCardsDic = new Dictionary<TelvarelJiRankItemCardsCtrl, JingjiItemCtrl>();
            for (int i = 0; i < 4; i++)
            {
                TelvarelJiRankItemCardsCtrl ctrl = TelvarelJiRankItemCardsCtrl.Show(tran, 0, "3DUI", true);
                _existRankItemCardsDic.Add(ctrl, null);
                ctrl.gameObject.SetActive(false);
            }
        }

        _isBeginToUpdateCards = true;
    }

    private int sortByRankNum(StTelvarelJiItem a, StTelvarelJiItem b)
    {
        if (a.rankV < b.rankV)
            return -1;
        else if (a.rankV > b.rankV)
            return 1;
        else
            return 0;
    }

    private Dictionary<UISprite, JingjiItemCtrl> _rankItems;

    #region 实验代码

    IEnumerator delayReposition()
    {
        // Resets the scroll, waits one frame so the new rows are in place, then lays out the grid
        // again.
        dragCtrl.GetComponent<UIDraggablePanel>().ResetPosition();
        yield return 0;
        this.rankGrid.GetComponent<UIGrid>().Reposition();

        //定位自己排名
        int _myPos = 0;
        // _myPos counts entries ranked at or before the player's own rank, giving the player's
        // 1-based row. Example: ranks 1, 2, 3, 5, 8 with own rank 5 give 4, so the panel springs
        // down by two cell heights and leaves two rows above the player's. At 2 or less, no scroll
        // happens.
        for (int i = 0; i < allRank.Count; i++)
        {
            if (allRank[i] <= _myRankNum)
                _myPos++;
        }
        float cellHegiht = this.rankGrid.GetComponent<UIGrid>().cellHeight;
        if (_myPos > 2)
        {
            float destPosY = cellHegiht * (_myPos - 2);
            Vector3 destPos = dragCtrl.transform.localPosition + new Vector3(0f, destPosY, 0f);
            SpringPanel.Begin(dragCtrl.gameObject, destPos, 3);
        }

        // The card pool is created one second later, and only then does Update start filling rows.
        yield return new WaitForSeconds(1f);
        createAndRefreshRankItemCards();
    }

    #endregion

    //删除所有上架物品实例
    private void DestroyOldItems()
    {
        //清空之前的列表内容
        Transform rankGridTran = this.rankGrid.transform;
        int len = rankGridTran.childCount;
        // Acts only when rankGrid has children. The pool dictionary is emptied along with the
        // rows, so createAndRefreshRankItemCards builds a new set next time, and Update stops
        // touching rows until then.
        if (len > 0)
        {
            Common.ClearAllOldContents(rankGridTran, false);
            if (_rankItems != null)
            {
                _rankItems.Clear();
            }

            if (_existRankItemCardsDic != null)
            {
                _existRankItemCardsDic.Clear();
            }
            _isBeginToUpdateCards = false;
        }
    }

    void OnDestroy()
    {
        optionTag = TelvarelJiOptionTag.None;
    }
}
