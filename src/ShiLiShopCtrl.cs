/*
 * Shows a shop panel and keeps its display in step with the server. Show instantiates the prefab
 * under an anchor and calls InitUI, which fades in a portrait and requests the shop info.
 * RequestRefreshData handles both that first request and the manual refresh: it parses the reply
 * into fields and a list of item data, then RefreshItemView rebuilds the grid with one item
 * control per entry. Each item control holds this controller and calls ExchangeGongXun after a
 * successful exchange, lowering the shown balance without another request.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ShiLiShopCtrl : MonoBehaviour
{
    public UIGrid ItemGrid;
    public GameObject PeolpeBg;
    public UILabel CurGongXunValueLabel;
    public UILabel RefreshCostLabel;
    public UILabel RefreshTimeLabel;
    public UILabel RefreshRemainTimesLabel;
    public UILabel ShopNameLabel;
    public UISprite RefreshCostSymbol;
    public UILabel CurGongXunLabel;
    public UILabel RefreshBtnLabel;


    //数据
    private List<ShiLiShopItemData> _curShopData = new List<ShiLiShopItemData>();
    /// <summary>
    /// Only the first award parsed from "ref_cost" is kept; its num and img feed the refresh cost
    /// label and icon.
    /// </summary>
    private AwardData _refreshCost;
    /// <summary>
    /// Read from the server only on the info request; between replies it changes only through
    /// ExchangeGongXun.
    /// </summary>
    private int _curGongXun;
    private int _refreshRemainTime;
    private string _shopName;
    /// <summary>
    /// Converted by TimeSystem.ConvertToHourTime for the refresh time label.
    /// </summary>
    private int _updateTime;
    

    // Use this for initialization
    private void Start()
    {
       
    }

	// Update is called once per frame
    private void Update()
    {
	
	}

    /// <summary>
    /// Parents the new panel to anchorTrans and resets local position and scale, so it sits at the
    /// anchor's origin at its prefab size. The controller is not returned, so callers keep no
    /// reference to it.
    /// </summary>
    public static void Show(Transform anchorTrans)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiShop")) as GameObject;
        Transform trans = go.transform;
        trans.parent = anchorTrans;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        ShiLiShopCtrl ctrl = go.GetComponent<ShiLiShopCtrl>();
        ctrl.InitUI();
    }

    private void InitUI()
    {
        TextureLoader.BeginLoad(PeolpeBg, "Persons/shop_person_1.png", rst =>
        {
            if (rst.gameObject != null)
            {
                // A zero-length tween snaps alpha to 0 first, so the 0.4 second fade always starts
                // from fully transparent.
                TweenAlpha.Begin(rst.gameObject, 0f, 0f);
                TweenAlpha.Begin(rst.gameObject, 0.4f, 1f);
            }
        }, false, false, string.Empty);

        ShowLabelContent();
        RequestRefreshData(CommonReqType.RequestApplyShiLiShopInfo);
    }

    private void ShowLabelContent()
    {
        CurGongXunLabel.text = Strings._(Strings.CurGongXun);
        RefreshBtnLabel.text = Strings._(Strings.Refreh);
    }

    public void RequestRefreshData(CommonReqType refreshQuestType)
    {
        string str = string.Empty;
        DataHelper.GetInstance().RequestCommon(refreshQuestType, false, str, (m, s, rst) =>
        {
            // 0 is success. 1002 and 1 raise an alert only for the manual refresh, and any other
            // code is ignored, leaving the current view unchanged.
            int result_out = int.Parse(rst["result_out"].ToString());
            if (result_out == 0)
            {
                //当自动获取的时候才读取 PlayerGongxun，因为手动兑换的时候也会返回这个参数
                //而手动兑换的时候这个参数和自动获取时候的值相同，所以遇到同样的请求就会走服务器缓存数据
                //这样显示的公勋就不会更新了，因此只有在自动获取的时候读取
                if (refreshQuestType == CommonReqType.RequestApplyShiLiShopInfo)
                {
                    _curGongXun = int.Parse(rst["PlayerGongxun"].ToString());
                }

                // Index 0 needs at least one parsed entry; an empty result would throw here.
                _refreshCost = AwardSystem.PreviewAwardsByNetString(rst["ref_cost"].ToString(),false)[0];
                _refreshRemainTime = int.Parse(rst["ref_count_remain"].ToString());
                _shopName = rst["shop_name"].ToString();
                _updateTime = int.Parse(rst["update_time"].ToString());

                // Cleared only on success, so a failed refresh leaves the previous items in place.
                _curShopData.Clear();

                Dictionary<string, object> shopItemDict = rst["shop"] as Dictionary<string, object>;
                foreach (var item in shopItemDict)
                {
                    // The key is the slot position. It is kept as Pos, which the item sends in its
                    // exchange request and which names the item object.
                    int posNum = int.Parse(item.Key);
                    Dictionary<string, object> shiLiItemDict = item.Value as Dictionary<string, object>;
                    //奖励
                    List<AwardData> ads = AwardSystem.PreviewAwardsByNetRst(shiLiItemDict,false,"s_awards_yl");
                    //消耗
                    List<AwardData> costs = AwardSystem.GetAwardListByTypeIdAndNum(shiLiItemDict["cost_yl"].ToString());
                    //是否兑换
                    int isExchanged = int.Parse(shiLiItemDict["has_buy"].ToString());

                    // Only the first reward and the first cost of each slot are kept.
                    ShiLiShopItemData sld = new ShiLiShopItemData(ads[0], costs[0], isExchanged, posNum);
                    _curShopData.Add(sld);
                }
                RefreshItemView();
            }
            else if (result_out == 1002)
            {
                if (refreshQuestType == CommonReqType.RequestRefreshShiLiShop)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoneRefreshCount));
                }
            }
            else if (result_out == 1)
            {
                if (refreshQuestType == CommonReqType.RequestRefreshShiLiShop)
                {
                    AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired));
                }
            }
        }, null, true);
    }

    private void RefreshItemView()
    {
        // Old item objects are removed before new ones are added, so repeated refreshes do not
        // stack duplicates in the grid.
        Common.ClearAllOldContents(ItemGrid.transform);
        ShopNameLabel.text = _shopName;
        CurGongXunValueLabel.text = _curGongXun.ToString();
        RefreshCostLabel.text = _refreshCost.num.ToString();
        // The cost icon reuses the award image name with "award" swapped for "date", so "award_x"
        // would become "date_x".
        RefreshCostSymbol.spriteName = _refreshCost.img.Replace("award", "date");
        string timeStr = TimeSystem.ConvertToHourTime(_updateTime);
        // Both labels are localized templates whose "#" is replaced by the value.
        RefreshTimeLabel.text = Strings._(Strings.RefreshTime).Replace("#", timeStr);
        RefreshRemainTimesLabel.text = Strings._(Strings.LessRefreshTimes).Replace("#", _refreshRemainTime.ToString());

        for (int i = 0; i < _curShopData.Count; i++)
        {
            ShiLiShopItemData data = _curShopData[i];
            ShiLiShopItemCtrl ctrl = ShiLiShopItemCtrl.Show(ItemGrid.transform,this,data);
            ctrl.gameObject.name = "Item_"+data.Pos;
        }

        // The grid stays hidden until DelayReposition has laid out the new children, so they never
        // show at their unarranged positions.
        ItemGrid.gameObject.SetActive(false);
        StartCoroutine(DelayReposition());
    }

    IEnumerator DelayReposition()
    {
        // Waits one frame before showing the grid and calling Reposition.
        yield return 0;
        ItemGrid.gameObject.SetActive(true);
        ItemGrid.Reposition();
    }

    //刷新
    private void OnClickRefresh()
    {
        // Uses the same reply handler as the first load, but PlayerGongxun is not read, so the
        // shown balance keeps its local value.
        RequestRefreshData(CommonReqType.RequestRefreshShiLiShop);
    }

    public void ExchangeGongXun(int exchangeValue)
    {
        // Local subtraction with no lower bound: a balance of 500 and a cost of 120 shows 380.
        _curGongXun -= exchangeValue;
        CurGongXunValueLabel.text = _curGongXun.ToString();
    }

    private void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty,22, 1f, true, string.Empty, 0f, 0f);
    }
}
