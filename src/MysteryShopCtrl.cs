/*
 * Runs the main mystery shop tab and drives the side shops' timers. Init reads the refresh period
 * from config, derives the time left before the next automatic refresh from the player's
 * mysteryTime, and sends a type 1 request. A successful reply stores the refresh count, the
 * side-shop flags and times, and the goods. RefreshMyStery then rebuilds the items, writes the
 * side-shop close times into MysteryCtrl and hands this controller to it through SetVipFrame. The
 * SetRefreshTime coroutine counts down each second and sends type 4 when the period runs out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EDJson;

/// <summary>
/// 神秘商店(后续模块)
/// </summary>
public class MysteryShopCtrl : MonoBehaviour
{

    public GameObject myVioleSoul;
    public GameObject RefreshPrice;
    public GameObject RefreshTime;
    public GameObject mysteryParent;
    public GameObject spriteTongQian;
    public GameObject spriteYuanBao;
    public GameObject cost;
    private UILabel RefreshTimeLabel;


    public UILabel LeftCount;
    public UILabel currentCost;
    public UILabel refresh;
    public UILabel nextRefreshTime;

    /// <summary>
    /// The refresh period, counted down one per second; it must be non-zero for the modulo in
    /// SetRefreshTimeBy.
    /// </summary>
    int total_time; //刷新时间
    /// <summary>
    /// Time left until the automatic type 4 refresh; the coroutine resets it to total_time when it
    /// drops below 0.
    /// </summary>
    int refresh_time; //当前刷新时间
    int yuanbaoOrtongqian = 0; //货币类型：1铜板，2元宝

    int refreshprice = 0;

    int RefreshSatus = 0; //刷新状态

    // 专门用来处理商品列表数据
    private List<MysteryItemData> mysterydata = new List<MysteryItemData>();

    private int _refreshNum =0; // 剩余刷新次数

    public UILabel nhTotalTime, yyToTalTime;

    /// <summary>
    /// Side-shop open times, compared with server time, and intervals; SetVipCloseTime multiplies
    /// each interval by 60.
    /// </summary>
    int nhbegan;
    int nhtotal;
    int yybegan;
    int yytotal;
    int is_open_nhlx; // 是否存在南华商店 0  不存在1存在
    int is_open_yyhl; // 是否存在云游商店 0  不存在1存在
    void Start()
    {
        currentCost.text = Strings._(Strings.currentZH, true);
        refresh.text = Strings._(Strings.Refreh, true);
        nextRefreshTime.text = Strings._(Strings.NextRefreshtime, true);
    }

    /// <summary>
    /// 显示神秘商店
    /// </summary>
    /// <returns></returns>
    public static MysteryShopCtrl ShowMysteryShop(GameObject parent, MysteryCtrl myCtrl)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Mystery/MysteryShop")) as GameObject;
        go.transform.parent = parent.transform;
        go.transform.localScale = Vector3.one;
        MysteryShopCtrl ctrl = go.GetComponent<MysteryShopCtrl>();
        ctrl.Init(myCtrl);
        return ctrl;
    }
    MysteryCtrl _myCtrl;
    AwardData RefreshData;

    ///// <summary>
    ///// 刷新神秘商店
    ///// </summary>
    void Init(MysteryCtrl myCtrl)
    {
        _myCtrl = myCtrl;
        RefreshTimeLabel = RefreshTime.GetComponent<UILabel>();
        // total_time and RefreshTimeLabel are set first, because SetRefreshTimeBy divides by
        // total_time and the reply's RefreshMyStery starts the coroutine that writes the label.
        total_time = int.Parse(ConfigSystem.GetInstance().GetParamByKey("mystery_refresh_time").ToString());
        RefreshDataInit();
        SetRefreshMyStery(1);
    }

    public void RefreshDataInit()
    {
        myVioleSoul.GetComponent<UILabel>().text = RoleData.Own().violesoul.ToString();
        SetRefreshTimeBy();
    }

    /// <summary>
    /// 服务器刷新神秘商店
    /// </summary>
    public void SetRefreshMyStery(int type, int gid = 0, AwardData costDa = null)
    {
        UIGrid srollGrid = mysteryParent.GetComponent<UIGrid>();
        NetLoading.needShowAwardsDialog = true;
        string str = type + "," + gid;
        // The body is "type,gid"; this shop sends 1 on open, 2 from OnClickRefresh and 4 when the
        // countdown ends.
        DataHelper.GetInstance().RequestCommon(CommonReqType.MysteryRefresh, false, str, (ushort m, ushort s, Dictionary<string, object> rst) =>
        {
            NetLoading.needShowAwardsDialog = false;
            Dictionary<string, object> data1 = Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;

            RoleData.Own().LoadPlayInfo(data1);
            // This reply carries its code under resultMessage, not the resultMsg key the side
            // shops read.
            RefreshSatus = int.Parse(rst["resultMessage"].ToString());

            bool ifrefresh = false;

            switch (RefreshSatus)
            {
                case (int)MysteryResult.REFRESH_SUCCESS:
                    ifrefresh = true;
                    break;
                case (int)MysteryResult.REFRESH_FAILED:
                    AlertManager.ShowMini(Strings._(Strings.RefreshMystery, true));
                    break;
                case (int)MysteryResult.COST_NOT_ENOUGH:
                    AlertManager.ShowMini(Strings._(Strings.MysteryCostNotEnough, true).Replace("#", costDa.name));
                    break;
                // A trade success rebuilds from this same reply instead of sending a new request.
                case (int)MysteryResult.TRADE_SUCCESS:
                    ifrefresh = true;
                    break;
                // TIME_OVER reuses the cost-not-enough text; costDa may be null on timed or initial loads.
                case (int)MysteryResult.TIME_OVER:
                    AlertManager.ShowMini(Strings._(Strings.MysteryCostNotEnough, true).Replace("#", costDa != null ? costDa.name : string.Empty));
                    break;
                case (int)MysteryResult.REFRESH_LIMIT:
                    break;
            }

            if (ifrefresh)
            {
                _refreshNum = int.Parse(rst["remain_refresh_count"].ToString());
                yuanbaoOrtongqian = int.Parse(rst["refresh_cost_type"].ToString());
                // Open flags and times for the side shops; RefreshMyStery uses them for the close
                // times and the layout.
                is_open_nhlx = int.Parse(rst["is_open_nhlx"].ToString());
                is_open_yyhl = int.Parse(rst["is_open_yyhl"].ToString());
                yybegan = int.Parse(rst["yyhl_open_time"].ToString());
                yytotal = int.Parse(rst["yyhl_time_interval"].ToString());
                nhbegan = int.Parse(rst["nhlx_open_time"].ToString());
                nhtotal = int.Parse(rst["nhlx_time_interval"].ToString());

                mysterydata.Clear();
                Dictionary<string, object> items = rst["goods_list"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> pair in items)
                {
                    Dictionary<string, object> gooddata = pair.Value as Dictionary<string, object>;
                    // The slot key becomes pos only; the exchange id comes from GoodsTypeId.
                    int gpos = int.Parse(pair.Key);

                    // c_resource and s_goods need three numbers each: index 0 is the type, index 2
                    // the price or count, and index 1 the third AwardData argument.
                    List<int> cost = Common.ParsingString(gooddata["c_resource"].ToString());
                    int price = cost[2];
                    AwardData costData = new AwardData((AwardType)cost[0], cost[2], cost[1]);
                    int isExchanged = int.Parse(gooddata["IsExchanged"].ToString());

                    List<int> award = Common.ParsingString(gooddata["s_goods"].ToString());
                    AwardData goodsAwardData = new AwardData((AwardType)award[0], award[2], award[1]);
                    int goodsTypeId = int.Parse(gooddata["GoodsTypeId"].ToString());

                    MysteryItemData item = new MysteryItemData(goodsAwardData, price, isExchanged, gpos, goodsTypeId, costData);
                    mysterydata.Add(item);
                    
                }
                Common.ClearAllOldContents(cost.transform, false);
                // 刷新价格的处理
                string refresh = rst["refresh_price"].ToString();
                List<int> refreshgoods = Common.ParsingString(refresh);
                Common.ClearAllOldContents(cost.transform, false);
                refreshprice = refreshgoods[2];
                RefreshData = new AwardData((AwardType)refreshgoods[0], refreshgoods[2], refreshgoods[1]);
                GameObject goods = AwardItemUICtrl.ShowCost(RefreshData, cost, Vector3.zero, 0, 1.0f, true);
                RefreshMyStery();

                // After a manual refresh the countdown starts over at the full period; other
                // request types keep the current count.
                if (type == 2)
                {
                    refresh_time = total_time;
                }
            }
        }, null, true);
    }

    void OnClickRefresh()
    {
        if (_refreshNum >0)
        {
            SetRefreshMyStery(2,0,RefreshData);
        }
        else
        {
            AlertManager.ShowModal(Strings._(Strings.verifyRefresh2, true),() =>
            {
            });
        }
    }

    /// <summary>
    /// 总的刷新构体
    /// </summary> 
    private void SetRefreshTimeBy()
    {
        int currentTime = TimeSystem.GetInstance().ServerTime;
        int refTime = RoleData.Own().mysteryTime;
        // With mysteryTime 0 the full period is used. Otherwise the time since mysteryTime is
        // folded into the period: with period 3600, mysteryTime 1000 and now 8500, 7500 % 3600 =
        // 300 seconds have passed and 3300 are left.
        if (refTime == 0)
        {
            refresh_time = total_time;
        }
        else
        {
            refresh_time = total_time - (currentTime - refTime) % total_time;
        }
    }

     /// <summary>
     /// One countdown step that stops at -1, matching the step SetRefreshTime takes after each
     /// wait.
     /// </summary>
     void CheckRefresh(System.Object obj)
    {
        if (refresh_time >= 0)
        {
            refresh_time--;
        }
    }

    IEnumerator SetRefreshTime()
    {
        while (true)
        {
            //刷新时间
            if (refresh_time < 0)
            {
                refresh_time = total_time;
                SetRefreshMyStery(4);
            }
            else
            {
                RefreshTimeLabel.text = TimeSystem.ConvertToTime(refresh_time).ToString();
            }
            yield return new WaitForSeconds(1f);
            if (refresh_time >= 0)
            {
                refresh_time--;
            }
        }
    }

    public void RefreshMyStery()
    {
        LeftCount.text = Strings._(Strings.LeftCount, true).Replace("#", _refreshNum.ToString());


        // The close times are written into MysteryCtrl before SetVipFrame below, because
        // StartCoroutine runs MysteryCtrl's loop up to its first wait at once, and that loop reads
        // them immediately.
        if (is_open_nhlx == 1 || is_open_yyhl == 1)
        {
            SetVipCloseTime();
        }
        // Restarting by name keeps a single countdown loop running; its first pass runs inside
        // StartCoroutine.
        StopCoroutine("SetRefreshTime");
        StartCoroutine("SetRefreshTime");
        Common.ClearAllOldContents(mysteryParent.transform); 

        myVioleSoul.GetComponent<UILabel>().text = RoleData.Own().violesoul.ToString();

        for (int i = 0; i < mysterydata.Count; i++)
        {
            MysteryItemData data = mysterydata[i];
            MysteryShopItemCtrl itemCtrl = MysteryShopItemCtrl.ShowItem(this, mysteryParent.transform, data, 0);
            GameObject go = itemCtrl.gameObject;
            go.name = "myserty_" + data.pos.ToString("#0000");
        }

        mysteryParent.SetActive(false);

        // With both side shops closed, the grid gets 200-wide cells and a fixed position.
        if (is_open_nhlx == 0 && is_open_yyhl == 0)
        {
            mysteryParent.GetComponent<UIGrid>().cellWidth = 200;
            mysteryParent.transform.localPosition = new Vector3(-285, 95, 0);
            StartCoroutine(delayReposition());
        }
        // Passes this controller so MysteryCtrl's loop can refresh the main shop when a side
        // shop's time runs out.
        _myCtrl.SetVipFrame(is_open_nhlx, is_open_yyhl,this);
        StartCoroutine(delayReposition());
    }

    IEnumerator delayReposition()
    {
        yield return 0;
        mysteryParent.SetActive(true);
        mysteryParent.GetComponent<UIGrid>().Reposition();
    }

    private void SetVipCloseTime()
    {
        // Time until each side shop closes is the open time plus the interval times 60, minus
        // server time. For example, open 10000, interval 30 and server time 11000 give 10000 +
        // 1800 - 11000 = 800.
        _myCtrl.yunYouCloseTime = yybegan + yytotal * 60 - RoleData.Own().serverTime;
        _myCtrl.nanHuaCloseTime = nhbegan + nhtotal * 60 - RoleData.Own().serverTime;
    }
}
