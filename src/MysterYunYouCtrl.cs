/*
 * Shows the YunYou tab of the mystery shop. ShowMysteryShop instantiates the prefab under
 * MysteryCtrl's content anchor, and Init sends a type 1 request. Each server reply reloads player
 * info and reads a result code. Only REFRESH_SUCCESS parses goods_list into mysterydata and reads
 * the refresh cost; RefreshMyStery then rebuilds one item per entry and lays out the grid a frame
 * later. OnClickRefresh sends type 2 with the stored refresh cost, so a cost-not-enough reply can
 * name that currency.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EDJson;

public class MysterYunYouCtrl : MonoBehaviour
{

    public GameObject myVioleSoul;
    public GameObject RefreshPrice;
    public GameObject mysteryParent;
    public UILabel timeTip;
    public GameObject cost;

    public int refreshNum = 0; // 剩余刷新次数

    public UILabel LeftCount;

    int refreshprice = 0;

    int RefreshSatus = 0; //刷新状态

    private List<MysteryItemData> mysterydata = new List<MysteryItemData>();

    int refreshTime = 0;

    public UILabel currentCost;
    public UILabel refresh;
    void Start()
    {
        currentCost.text = Strings._(Strings.currentZH, true);
        refresh.text = Strings._(Strings.Refreh, true);
        myVioleSoul.GetComponent<UILabel>().text = RoleData.Own().violesoul.ToString();
    }
    /// <summary>
    /// 显示神秘商店
    /// </summary>
    /// <returns></returns>
    public static MysterYunYouCtrl ShowMysteryShop(GameObject parent,MysteryCtrl myCtrl)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Mystery/MysteryYunYou")) as GameObject;
        Transform tr = go.transform;
        tr.parent = parent.transform;
        tr.localScale = Vector3.one;
        MysterYunYouCtrl ctrl = go.GetComponent<MysterYunYouCtrl>();
        ctrl.Init(myCtrl);
        return ctrl;
    }

    MysteryCtrl _myCtrl;

    void Init(MysteryCtrl myCtrl) 
    {
        _myCtrl = myCtrl;
        SetRefreshMyStery(1);
    }

    AwardData RefreshData;
    /// <summary>
    /// 服务器刷新神秘商店
    /// </summary>
    public void SetRefreshMyStery(int type, int gid = 0, AwardData costDa = null)
    {
        UIGrid srollGrid = mysteryParent.GetComponent<UIGrid>();
        NetLoading.needShowAwardsDialog = true;
        // The request body is "type,gid"; for example, type 2 with gid 0 sends "2,0".
        string str = type + "," + gid;
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetMysteryYunYou, false, str, (ushort m, ushort s, Dictionary<string, object> rst) =>
        {
            NetLoading.needShowAwardsDialog = false;
            Dictionary<string, object> data1 = Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;

            RoleData.Own().LoadPlayInfo(data1);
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
                case (int)MysteryResult.TRADE_SUCCESS:
                    // A trade success sends a new type 1 request, and the list is rebuilt only if
                    // that second reply reports REFRESH_SUCCESS.
                    SetRefreshMyStery(1);
                    break;
                case (int)MysteryResult.REFRESH_LIMIT:
                    break;
            }

            if (ifrefresh)
            {
                // remain_refresh_count decides whether OnClickRefresh sends a request, and
                // refresh_time is later shown as a plain number.
                refreshTime = int.Parse(rst["refresh_time"].ToString());
                refreshNum = int.Parse(rst["remain_refresh_count"].ToString());

                mysterydata.Clear();
                Dictionary<string, object> items = rst["goods_list"] as Dictionary<string, object>;
                // Each goods_list key is parsed as the slot number and used for both pos and
                // goodsTypeId; the value supplies c_resource, IsExchanged and s_goods.
                foreach (KeyValuePair<string, object> pair in items)
                {
                    Dictionary<string, object> gooddata = pair.Value as Dictionary<string, object>;
                    int gpos = int.Parse(pair.Key);

                    List<int> cost = Common.ParsingString(gooddata["c_resource"].ToString());

                    // Both parsed lists need at least three numbers: index 0 is the award type,
                    // index 2 the price (or, for s_goods, the number), and index 1 the third
                    // AwardData argument. For example, "1,5,300" gives price 300 and
                    // AwardData(type 1, 300, 5).
                    int price = cost[2];//云游价格
                    AwardData costData = new AwardData((AwardType)cost[0], cost[2], cost[1]);
                    int isExchanged = int.Parse(gooddata["IsExchanged"].ToString());
                    string awardStr = gooddata["s_goods"].ToString();
                    List<int> award = ParsingString(awardStr);
                    int goodstype = award[0];
                    int goodsdata = award[1];
                    int goodsnum = award[2];
                    AwardData goodsAwardData = new AwardData((AwardType)goodstype, goodsnum, goodsdata);
                    MysteryItemData item = new MysteryItemData(goodsAwardData, price, isExchanged, gpos, gpos, costData);

                    mysterydata.Add(item);
                }
                // 刷新价格的处理
                string refresh = rst["refresh_price"].ToString();
                List<int> refreshgoods = ParsingString(refresh);

                // Here cost is the GameObject field that holds the refresh-price icon; the list
                // named cost exists only inside the loop above. The old icon is cleared before the
                // new one is shown.
                Common.ClearAllOldContents(cost.transform, false);
                refreshprice = refreshgoods[2];
                RefreshData = new AwardData((AwardType)refreshgoods[0], refreshgoods[2], refreshgoods[1]);
                GameObject goods = AwardItemUICtrl.ShowCost(RefreshData, cost, Vector3.zero, 0, 1.0f, true);
                goods.name = "cost" + RefreshData.name;

                RefreshMyStery();
            }

        }, null, true);
    }
    void OnClickRefresh()
    {
        // With no refreshes left, only a notice appears and no request is sent.
        if (refreshNum > 0)
        {
            SetRefreshMyStery(2, 0, RefreshData);
        }
        else
        {
            AlertManager.ShowModal(Strings._(Strings.verifyRefresh2, true), () =>
            {
            });
        }
    }

    public void RefreshMyStery()
    {
        LeftCount.text = Strings._(Strings.LeftCount, true).Replace("#", refreshNum.ToString());
        Common.ClearAllOldContents(mysteryParent.transform);


        myVioleSoul.GetComponent<UILabel>().text = RoleData.Own().violesoul.ToString();

        // The next refresh time is inserted as the integer the server sent, with no time
        // formatting.
        timeTip.text = Strings._(Strings.NextRefreshTime, true).Replace("#", refreshTime.ToString());

        for (int i = 0; i < mysterydata.Count; i++)
        {
            MysteryItemData data = mysterydata[i];
            MysteryYunYouItemCtrl itemCtrl = MysteryYunYouItemCtrl.ShowItem(this, mysteryParent.transform, data, 0);
            GameObject go = itemCtrl.gameObject;
            // Objects are named by slot, zero-padded to four digits: slot 7 becomes myserty_0007.
            go.name = "myserty_" + data.pos.ToString("#0000");
        }

        // The grid stays hidden until delayReposition shows it again a frame later and calls
        // Reposition on the new children.
        mysteryParent.SetActive(false);
        StartCoroutine(delayReposition());
    }

    IEnumerator delayReposition() 
    {
        // Yielding 0 resumes on the next frame, so layout runs after this frame's clearing and
        // item creation.
        yield return 0;
        mysteryParent.SetActive(true);
        mysteryParent.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// 字符串转换
    /// </summary>
    /// <returns></returns>
    private List<int> ParsingString(string str)
    {
        List<int> data = new List<int>();
        // An empty string gives an empty list, but callers index [0] to [2] directly, so they need
        // at least three values. int.Parse throws on any non-numeric piece, such as the empty one
        // in "1,,2".
        if (str != string.Empty)
        {
            string[] rsts = str.Split(',');
            for (int i = 0; i < rsts.Length; i++)
            {
                int value = int.Parse(rsts[i]);
                data.Add(value);
            }
        }
        return data;
    }
}
