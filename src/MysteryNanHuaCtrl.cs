/*
 * Shows the NanHua tab of the mystery shop. ShowMysteryShop instantiates the prefab under
 * MysteryCtrl's content anchor, and Init requests the list with type 1. Each reply reloads player
 * info. Only REFRESH_SUCCESS replaces mysterydata and the refresh cost; RefreshMyStery then
 * rebuilds one MysteryNanHuaItemCtrl per entry, and those items send exchange requests back
 * through SetRefreshMyStery. Callers pass the cost they spend, so a cost-not-enough reply can name
 * it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EDJson;

public class MysteryNanHuaCtrl : MonoBehaviour
{

    public GameObject RefreshPrice;
    public GameObject mysteryParent;
    public GameObject cost;
    public UILabel timeTip;

    public int refreshNum = 0; // 剩余刷新次数

    public UILabel LeftCount;
    
    int refreshprice = 0;

    int RefreshSatus = 0; //刷新状态

    private List<MysteryItemData> mysterydata = new List<MysteryItemData>();

    int refreshTime;
    public UILabel refresh;
    void Start()
    {
        refresh.text = Strings._(Strings.Refreh, true);
    }
    /// <summary>
    /// 显示神秘商店
    /// </summary>
    /// <returns></returns>
    public static MysteryNanHuaCtrl ShowMysteryShop(GameObject parent, MysteryCtrl myCtrl)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Mystery/MysteryNanHua")) as GameObject;
        go.transform.parent = parent.transform;
        go.transform.localScale = Vector3.one;
        MysteryNanHuaCtrl ctrl = go.GetComponent<MysteryNanHuaCtrl>();
        ctrl.Init(myCtrl);
        return ctrl;
    }
    MysteryCtrl _myCtrl;
    /// <summary>
    /// Refresh cost from the latest successful reply, passed as costDa by OnClickRefresh.
    /// </summary>
    AwardData RefreshData;

    ///// <summary>
    ///// 刷新神秘商店
    ///// </summary>
    void Init(MysteryCtrl myCtrl)
    {
        _myCtrl = myCtrl;
        SetRefreshMyStery(1);
    }
        /// <summary>
    /// 服务器刷新神秘商店
    /// </summary>
    public void SetRefreshMyStery(int type, int gid = 0, AwardData costDa = null)
    {
        UIGrid srollGrid = mysteryParent.GetComponent<UIGrid>();
        NetLoading.needShowAwardsDialog = true;
        // The body is "type,gid": Init sends "1,0", OnClickRefresh sends "2,0", and an item
        // exchange sends "3," plus that item's goodsTypeId.
        string str = type + "," + gid;
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetMysteryNanHua, false, str, (ushort m, ushort s, Dictionary<string, object> rst) =>
        {
            NetLoading.needShowAwardsDialog = false;
            Dictionary<string, object> data1 = Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;

            RoleData.Own().LoadPlayInfo(data1);
            // REFRESH_LIMIT, and any code not listed below, leaves the shown list as it is.
            RefreshSatus = int.Parse(rst["resultMsg"].ToString());

            bool ifrefresh = false;

            switch (RefreshSatus)
            {
                case (int)MysteryResult.REFRESH_SUCCESS:
                    ifrefresh = true;
                    break;
                case (int)MysteryResult.COST_NOT_ENOUGH:
                    AlertManager.ShowMini(Strings._(Strings.MysteryCostNotEnough, true).Replace("#", costDa.name));
                    break;
                // A successful trade reloads the list, so the exchanged mark shows at once.
                case (int)MysteryResult.TRADE_SUCCESS:
                    SetRefreshMyStery(1);
                    break;
                case (int)MysteryResult.REFRESH_LIMIT:
                    break;
            }

            if (ifrefresh)
            {
                mysterydata.Clear();
                // remain_refresh_count gates OnClickRefresh, and refresh_time is shown unformatted
                // in timeTip.
                refreshTime = int.Parse(rst["refresh_time"].ToString());
                refreshNum = int.Parse(rst["remain_refresh_count"].ToString());

                Dictionary<string, object> gooditems = rst["goods_list"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> pair in gooditems)
                {
                    Dictionary<string, object> gooddata = pair.Value as Dictionary<string, object>;
                    // The slot key becomes both pos and goodsTypeId, so an exchange request sends
                    // the slot number as gid.
                    int gpos = int.Parse(pair.Key);

                    List<int> cost = Common.ParsingString(gooddata["c_resource"].ToString());

                    // c_resource and s_goods each need three numbers: index 0 is the type, index 2
                    // the price or count, and index 1 the third AwardData argument. For example,
                    // "2,8,50" gives price 50 and AwardData(type 2, 50, 8).
                    int price = cost[2];
                    AwardData costData = new AwardData((AwardType)cost[0], cost[2], cost[1]);
                    int isExchanged = int.Parse(gooddata["IsExchanged"].ToString());
                    string awardStr = gooddata["s_goods"].ToString();
                    List<int> award = Common.ParsingString(awardStr);
                    int goodstype = award[0];
                    int goodsdata = award[1];
                    int goodsnum = award[2];
                    AwardData goodsAwardData = new AwardData((AwardType)goodstype, goodsnum, goodsdata);
                    MysteryItemData item = new MysteryItemData(goodsAwardData, price, isExchanged, gpos, gpos, costData);

                    mysterydata.Add(item);
                }
                // 刷新价格的处理
                string refresh = rst["refresh_price"].ToString();
                List<int> refreshgoods = Common.ParsingString(refresh);
                // Here cost is the GameObject field for the refresh-price icon, cleared before the
                // new icon is added; the loop's list of that name is out of scope.
                Common.ClearAllOldContents(cost.transform, false);
                refreshprice = refreshgoods[2];
                RefreshData = new AwardData((AwardType)refreshgoods[0], refreshgoods[2], refreshgoods[1]);
                GameObject goods1 = AwardItemUICtrl.ShowCost(RefreshData, cost, Vector3.zero, 0, 1.0f, true);
                goods1.name = "cost" + RefreshData.name;

                RefreshMyStery();
            }


        }, null, true);
    }

    void OnClickRefresh()
    {
        if (refreshNum > 0)
        {
            // Sends RefreshData as costDa, so a cost-not-enough reply names the refresh currency.
            // With no refreshes left, only a notice appears.
            SetRefreshMyStery(2,0,RefreshData);
        }
        else
        {
            AlertManager.ShowModal(Strings._(Strings.verifyRefresh2, true),() =>
            {
            });
        }
    }

    public void RefreshMyStery()
    {
        LeftCount.text = Strings._(Strings.LeftCount, true).Replace("#", refreshNum.ToString());
        Common.ClearAllOldContents(mysteryParent.transform);


        timeTip.text = Strings._(Strings.NextRefreshTime, true).Replace("#", refreshTime.ToString());

        for (int i = 0; i < mysterydata.Count; i++)
        {
            MysteryItemData data = mysterydata[i];
            MysteryNanHuaItemCtrl itemCtrl = MysteryNanHuaItemCtrl.ShowItem(this, mysteryParent.transform, data, 0);
            GameObject go = itemCtrl.gameObject;
            // Slot 12 is named myserty_0012, because "#0000" pads to four digits.
            go.name = "myserty_" + data.pos.ToString("#0000");
        }

        // The grid stays hidden until delayReposition shows it a frame later and repositions the
        // new items.
        mysteryParent.SetActive(false);
        StartCoroutine(delayReposition());
    }

    IEnumerator delayReposition()
    {
        // Waits one frame, so Reposition sees the children created this frame.
        yield return 0;
        mysteryParent.SetActive(true);
        mysteryParent.GetComponent<UIGrid>().Reposition();
    }
}
