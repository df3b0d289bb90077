/*
 * One slot in the shop grid. Show instantiates the item prefab under the grid, then InitUI stores
 * the owning shop and the slot data, draws the reward icon and name, and sets the price area.
 * Clicking exchange sends the slot's Pos to the server. On success it has the shop lower its
 * balance by the cost, marks the data as exchanged and redraws the price area so the exchanged
 * marker replaces the price.
 */
using UnityEngine;

public class ShiLiShopItemCtrl : MonoBehaviour
{
    public Transform GoodsAnchor;
    public GameObject AwardAddDepthObj;
    public GameObject IsExchangeObj;
    public GameObject PriceAnchor;
    /// <summary>
    /// Scale passed to AwardItemUICtrl for the reward icon; PriceScale does the same for the cost
    /// icon.
    /// </summary>
    public float AwardGoodsScale;
    public float PriceScale;

    public UILabel GoodsNameLabel;

    private ShiLiShopCtrl _shiLiShopCtrl;
    private ShiLiShopItemData _data;

    private void Awake()
    {
        // Awake runs during Instantiate, before InitUI, so the marker text is set before any data
        // arrives.
        IsExchangeObj.GetComponent<UILabel>().text = Strings._(Strings.hasDuiHuan);
    }

    public static ShiLiShopItemCtrl Show(Transform anchorTrans,ShiLiShopCtrl shopCtrl,ShiLiShopItemData data)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiShopItem")) as GameObject;
        Transform trans = go.transform;
        trans.parent = anchorTrans;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        ShiLiShopItemCtrl ctrl = go.GetComponent<ShiLiShopItemCtrl>();
        ctrl.InitUI(shopCtrl, data);

        return ctrl;
    }

    private void InitUI(ShiLiShopCtrl shopCtrl,ShiLiShopItemData data)
    {
        _shiLiShopCtrl = shopCtrl;
        _data = data;

        // The icon's depth comes from the deepest child of AwardAddDepthObj, so the icon can be
        // drawn above it.
        var rstObj = AwardItemUICtrl.Show(data.AwardDataInfo, GoodsAnchor.gameObject, Vector3.zero,
                         Common.GetMaxDepthOfChilds(AwardAddDepthObj), AwardGoodsScale);

        AwardItemUICtrl itemCtrl = rstObj.GetComponent<AwardItemUICtrl>();

        GoodsNameLabel.text = data.AwardDataInfo.name;

        SetPriceState();
    }

    private void SetPriceState()
    {
        // 0 shows the price and 1 shows the exchanged marker. Any other value leaves both objects
        // as they were.
        if (_data.IsExchanged == 0)
        {
            IsExchangeObj.SetActive(false);
            PriceAnchor.SetActive(true);
            // A new cost display is created on each call that takes this branch.
            GameObject go = AwardItemUICtrl.ShowCost(_data.cost, PriceAnchor, Vector3.zero, 0, PriceScale);
            AwardItemUICtrl ctrl = go.GetComponent<AwardItemUICtrl>();
        }
        else if (_data.IsExchanged == 1)
        {
            IsExchangeObj.SetActive(true);
            PriceAnchor.SetActive(false);
        }
    }


    private void OnClickExchangeBtn()
    {
        // Checked locally, so no request is sent for a slot already marked as exchanged.
        if (_data.IsExchanged == 1)
        {
            AlertManager.ShowMini(Strings._(Strings.AreadyExchanged));
            return;
        }

        //兑换过程中会根据TopUICtrl中的一个状态进行延时显示，会导致显示的先后顺序混乱
        //这里指定在奖励请求完成之后再显示获奖弹框
        NetLoading.needShowAwardsDialog = true;

        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiLiShopExchange, false, _data.Pos.ToString(), (m, s, rst) =>
        {
            NetLoading.needShowAwardsDialog = false;

            int result_out = int.Parse(rst["result_out"].ToString());
            if (result_out == 0)
            {
                // Uses this slot's cost, so the shop's shown balance drops by the same amount the
                // price displayed.
                _shiLiShopCtrl.ExchangeGongXun(_data.cost.num);
                _data.IsExchanged = 1;
                SetPriceState();
            }
            if (result_out == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
            }
            else if (result_out == 1002)
            {
                AlertManager.ShowMini(Strings._(Strings.HasExchange));
            }
            else if (result_out == 1)
            {
                AlertManager.ShowMini(Strings._(Strings.GongXianLessTip));
            }
        }, null, true);
    }
}
