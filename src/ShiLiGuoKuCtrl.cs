/*
 * Builds and runs a treasury panel that shows a population count, this week's tax rewards, a
 * claimable or expected bonus and a day/week population-flow chart. Show instantiates the prefab
 * and calls InitUI, which creates the flow chart and starts RefreshUI; RefreshUI's server response
 * fills the shared fields, and every render method reads those fields. A once-per-second coroutine
 * counts down to the next tax time and requests fresh data when the countdown passes zero.
 * Claiming the bonus goes through another request that resets the claim state and clears the
 * red-point marker.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ShiLiGuoKuCtrl : MonoBehaviour {

    #region public params

    public GameObject GetBonusBtn;

    public GameObject NoneGetBonusBg;

    public Transform PopulationFlowChatAnchor;

    #endregion

    #region params

    public UILabel CurPeopleLabel;
    public UILabel CurWeekShuiShouLabel;
    public UILabel GetBonusLabel;
    public UILabel NextTimeLabel;

    public UILabel GetBonusBtnLabel;
    public UILabel FlowBtnLabel;

    public UIGrid GetBonusGrid;
    public UIGrid ThisWeekShuiShuoGrid;

    #endregion

    #region private data

    private string _nextGetBonus = string.Empty;
    private string _laseWeekGetBonus = string.Empty;

    private int _myContribution;
    private int _totalContribution;

    private int _nextShuiShouTime;
    private int _totalNextShuiShouTime;
    /// <summary>
    /// Claim state from the server's "GetGuoku" value: 0 shows the expected next bonus, and any
    /// other value shows last week's bonus as claimable.
    /// </summary>
    private int _GetBonusState;

    private int _totalPopulation;

    /// <summary>
    /// Which flow series the chart shows: 0 for the "day" data and 1 for the "week" data.
    /// </summary>
    private int _flowChatState;

    private List<AwardData> _getBonusDatas = new List<AwardData>();
    private List<AwardData> _thisWeekShuiShouDatas = new List<AwardData>();
    private List<AwardData> _nextGetBonusDatas = new List<AwardData>();

    private Dictionary<string, object> _dayPopulationDatas = new Dictionary<string, object>();
    private Dictionary<string, object> _weekPopulationDatas = new Dictionary<string, object>();

    private ShiLiPopulationFlowChatCtrl _populationFlowCtrl;

    #endregion

    #region 红点api

    public GameObject rpBtnGetAward;
    private RedPointDialogCtrl _rpBtnGetAward;
    /// <summary>
    /// Shows the red point on the claim button only when the role parameter equals "1".
    /// </summary>
    private void Start()
    {
        showRedpoint(RoleData.Own().sParamShiliGuoKu=="1");
    }
    #endregion

    /// <summary>
    /// Parents the new panel under anchorTrans with zero local position and unit scale, then
    /// initialises it.
    /// </summary>
    public static void Show(Transform anchorTrans)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiGuoKu")) as GameObject;

        Transform trans = go.transform;
        trans.parent = anchorTrans;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        ShiLiGuoKuCtrl ctrl = go.GetComponent<ShiLiGuoKuCtrl>();
        ctrl.InitUI();
    }

    void InitUI()
    {
        // The chart must exist before any response arrives, because SetFlowBtnState calls into it.
        _populationFlowCtrl = ShiLiPopulationFlowChatCtrl.Show(PopulationFlowChatAnchor, 20);

        _GetBonusState = 0;
        _flowChatState = 0;

        // Stays hidden until SetBonusBtn has chosen which bonus list to show.
        GetBonusBtn.SetActive(false);

        ShowLabelContent();
        RefreshUI();
    }
    private void RefreshUI()
    {
        // Every field below is replaced only when result_out is 0; any other result leaves the
        // panel showing its previous data.
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiLiGuoKuInfo, false, string.Empty, delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            int result_out = int.Parse(rst["result_out"].ToString());
            if (result_out == 0)
            {
                _GetBonusState = int.Parse(rst["GetGuoku"].ToString());
                _totalPopulation = int.Parse(rst["PopulaceTotal"].ToString());
                _nextShuiShouTime = int.Parse(rst["next_gaintime"].ToString());

                _getBonusDatas.Clear();
                _nextGetBonusDatas.Clear();
                _thisWeekShuiShouDatas.Clear();

                _dayPopulationDatas.Clear();
                _weekPopulationDatas.Clear();

                _dayPopulationDatas = rst["day"] as Dictionary<string, object>;
                // With "as", a value that is not a Dictionary<string, object> leaves the field
                // null rather than throwing.
                _weekPopulationDatas = rst["week"] as Dictionary<string, object>;

                string lastWeekGetBonus = rst["ResourceLastWeek"].ToString();
                string nextGetBonus = rst["gain_yl"].ToString();
                string thisWeekShuiShou = rst["thisweek_resource"].ToString();

                _getBonusDatas.AddRange(AwardSystem.GetAwardListByTypeIdAndNum(lastWeekGetBonus));
                _nextGetBonusDatas.AddRange(AwardSystem.GetAwardListByTypeIdAndNum(nextGetBonus));
                _thisWeekShuiShouDatas.AddRange(AwardSystem.GetAwardListByTypeIdAndNum(thisWeekShuiShou));

                // Stops the running countdown and reposition coroutines, so after a refresh
                // RefreshGuoKuInfo starts exactly one new countdown loop.
                StopAllCoroutines();

                RefreshGuoKuInfo();
                ShowShuiShouData(ThisWeekShuiShuoGrid, _thisWeekShuiShouDatas);
                SetBonusBtn();
                SetFlowBtnState();
                // Must follow the grid fills, because ShowShuiShouData leaves both grids hidden
                // until DelayReposition turns them back on.
                SetCoroutines();
            }
        });
    }

    private void ShowLabelContent()
    {
        CurWeekShuiShouLabel.text = Strings._(Strings.ThisWeekShuiShou);
        GetBonusBtnLabel.text = Strings._(Strings.Receive);
    }
    private void RefreshGuoKuInfo()
    {
        CurPeopleLabel.text = Strings._(Strings.ShiLiPopulaceTotal).Replace("#", _totalPopulation.ToString());

        StartCoroutine(NextShuiShouTimeCorou());
    }

    /// <summary>
    /// Rebuilds the grid with one award item per entry, named "Item_0", "Item_1" and so on; null or
    /// empty lists leave it empty.
    /// </summary>
    private void ShowShuiShouData(UIGrid anchorGrid, List<AwardData> dataList)
    {
        Common.ClearAllOldContents(anchorGrid.transform);

        if (dataList != null && dataList.Count != 0)
        {
            for (int i = 0; i < dataList.Count; ++i)
            {
                GameObject item = AwardItemUICtrl.ShowCost(dataList[i], anchorGrid.gameObject, Vector3.zero, 0, 0.9f);
                item.name = "Item_" + i;
            }
        }

        // Kept hidden until DelayReposition shows it and lays it out one frame later.
        anchorGrid.gameObject.SetActive(false);
    }

    private void SetBonusBtn()
    {
        if (_GetBonusState == 0)
        {
            NoneGetBonusBg.SetActive(true);
            GetBonusLabel.text = Strings._(Strings.ExpectGetBonus);
            ShowShuiShouData(GetBonusGrid, _nextGetBonusDatas);
        }
        else
        {
            NoneGetBonusBg.SetActive(false);
            GetBonusLabel.text = Strings._(Strings.LastWeekGetBouns);
            ShowShuiShouData(GetBonusGrid, _getBonusDatas);
        }
        GetBonusBtn.SetActive(true);
    }
    private void SetCoroutines()
    {
        StopCoroutine("DelayReposition");
        StartCoroutine("DelayReposition");
    }
    IEnumerator DelayReposition()
    {
        // Waits one frame so the newly added items exist before the grids are shown and
        // repositioned.
        yield return 0;
        GetBonusGrid.gameObject.SetActive(true);
        ThisWeekShuiShuoGrid.gameObject.SetActive(true);

        GetBonusGrid.Reposition();
        ThisWeekShuiShuoGrid.Reposition();
    }

    private IEnumerator NextShuiShouTimeCorou()
    {
        while (true)
        {
            // With a countdown of 3, the label shows 3, 2, 1 and 0 over four ticks; on the fifth
            // tick the value is -1 and fresh data is requested.
            if (_nextShuiShouTime < 0)
            {
                _nextShuiShouTime = _totalNextShuiShouTime;
                RefreshUI();
            }
            else
            {
                NextTimeLabel.text = TimeSystem.CovertToTimeUnit(_nextShuiShouTime);
                _nextShuiShouTime--;
            }

            yield return new WaitForSeconds(1);
        }
    }

    void showRedpoint(bool isShow)
    {            
        if (isShow)
        {
            // Creates the marker only once, so repeated calls with true do not stack markers.
            if (_rpBtnGetAward == null)
            {
                _rpBtnGetAward = RedPointDialogCtrl.Show(rpBtnGetAward, 0, 55, true);
            }
        }
        else if (_rpBtnGetAward != null)
        {
            _rpBtnGetAward.DestoryGo(); 
            _rpBtnGetAward = null;
        }            
    }

    private void OnClickGetBonusBtn()
    {

        // Set before the request and cleared in its callback, so the flag covers only this claim.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestBonusFromShiLiGuoKu, false, string.Empty, delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            NetLoading.needShowAwardsDialog = false;
            int result_out = int.Parse(rst["result_out"].ToString());
            if (result_out == 0)
            {
                // On success and on result 1003, the state returns to 0 and the grid is rebuilt to
                // show the expected bonus.
                _GetBonusState = 0;
                SetBonusBtn();
                SetCoroutines();
            }
            else if (result_out == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
            }
            else if (result_out == 1002)
            {
                AlertManager.ShowMini(Strings._(Strings.NoReachGetTime));
            }
            else if (result_out == 1003)
            {
                AlertManager.ShowMini(Strings._(Strings.NoBonus));
                _GetBonusState = 0;
                SetBonusBtn();
                SetCoroutines();
            }
            // Runs after every response, including 1001 and 1002, so the marker and the role
            // parameter are cleared on every outcome.
            showRedpoint(false);
            RoleData.Own().sParamShiliGuoKu = "0";
           
        }); 
    }

    private void OnClickFlowBtn()
    {
        // Toggles between 0 and 1, flipping the chart between the day and week series.
        if (_flowChatState == 0)
            _flowChatState = 1;
        else
            _flowChatState = 0;

        SetFlowBtnState();
    }
    private void OnClickWeekFlowBtn()
    {
        SetFlowBtnState();
    }
    private void SetFlowBtnState()
    {
        // Only states 0 and 1 update the label and the chart; any other value leaves both
        // unchanged.
        if (_flowChatState == 0)
        {
            FlowBtnLabel.text = Strings._(Strings.TodayFlow);
            _populationFlowCtrl.RefreshUI(_flowChatState,_dayPopulationDatas,_totalPopulation);
        }
        else if (_flowChatState == 1)
        {
            FlowBtnLabel.text = Strings._(Strings.ThisWeekFlow);
            _populationFlowCtrl.RefreshUI(_flowChatState,_weekPopulationDatas ,_totalPopulation);
        }
    }

    private void OnClickGuoKuHelpBtn()
    {
        HelpCtrl.GetInstance(false, string.Empty, 23);
    }
}
