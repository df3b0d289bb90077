/*
 * Fills in one recharge shop entry and handles buying it. ShowItem creates the prefab under the
 * given parent, names it after the item's order, and Initdata copies the FirstItemCtrlData into
 * labels and images. A purchase first checks that recharging is allowed, asks for confirmation on
 * some monthly items, then requests an order from the server and passes it to
 * LogonBase.OrderGoods. A month-limit reply or an empty order id shows a message instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Ghosts.Utils;

public class RechangeItemCtrl : MonoBehaviour {
    /// <summary>
    /// 传入的
    /// </summary>
    private FirstItemCtrlData _data;
	public GameObject DoubleSp;
	public UILabel  ItenName;
	public UILabel  ItemDes;
	public UILabel  Itemprise;
	public GameObject ItemTex;
	public UISprite moneyImg; //人民币显示
	public UILabel btnLabel;

    private bool Isget;
	private Transform _myTrans;

    private RechangeCtrl _rechargeCtrl;
    private string _priceDesc = string.Empty;

	/// <summary>
	/// The object name is order_num padded to six digits, so 12 becomes "000012".
	/// </summary>
	public static void  ShowItem(RechangeCtrl rechargeCtrl, Transform parent,FirstItemCtrlData data)
	{
        GameObject rechargeItemGo = UnityEngine.Object.Instantiate(Resources.Load("ScenePrefabs/shop/RechargeItem")) as GameObject;
        Transform itemTrans = rechargeItemGo.transform;
        rechargeItemGo.name = data.order_num.ToString("#000000");
        itemTrans.parent = parent;
        itemTrans.localScale = Vector3.one;
        itemTrans.localPosition = Vector3.zero;
        RechangeItemCtrl itemCtrl = itemTrans.GetComponent<RechangeItemCtrl>();
        itemCtrl.Initdata(data, rechargeCtrl);
		return;
	}
	// Use this for initialization
    void Initdata(FirstItemCtrlData data, RechangeCtrl rechargeCtrl)
    {
        _myTrans = transform;
        _rechargeCtrl = rechargeCtrl;
        Isget = RoleData.Own().firstRechargeRecord;
        _data = data;
        ItenName.text = data.ItemName;
        ItemDes.text = data.ItemDesc;
        Itemprise.text = data.ItemPrise.ToString();
        btnLabel.text = Strings._(Strings.Buy);
        // Items with return days take their picture from the Language folder; the rest take it
        // from FirstRechargeIcon.
        if (_data.return_days > 0)
        {
            TextureLoader.BeginLoad(ItemTex, "Language/" + data.imgName + ".png");
        }
        else
        {
            TextureLoader.BeginLoad(ItemTex, "FirstRechargeIcon/" + data.imgName + ".png");
        }

        if (!string.IsNullOrEmpty(data.labelName))
        {
            TextureLoader.BeginLoad(DoubleSp, "Language/" + data.labelName + ".png");
        }

        moneyImg.gameObject.SetActive(false);

        // Items with coinSign "0" are built but hidden. RechangeCtrl leaves them out of shouCount
        // for the same reason.
        if (data.coinSign == "0")
        {
            _myTrans.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// A monthly item bought by a role whose firstRechargeNum is zero or less needs a confirmation
    /// dialog first; every other purchase requests the order directly.
    /// </summary>
    private void OnclickBuyThisItem()
    {
        if(!Common.JudgeCanRecharge())
        {
            AlertManager.ShowMini(Strings._(Strings.NoOpen));
            return;
        }
        if (_data.return_days > 0 && RoleData.Own().firstRechargeNum <= 0)
        {
            AlertManager.ShowModal(Strings._(Strings.MonthAddTip), () =>
            {
                Request();
            }, "Default", true);
        }
        else
        {
            Request();
        }
    }

    void Request()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["price"] = _data.ItemPrise;
        dic["goods_id"] = _data.ItemId;
        // Name and description are cut to their first 255 characters; a 300-character name is sent
        // as 255.
        dic["name"] = _data.ItemName.Length < 255 ? _data.ItemName : _data.ItemName.Substring(0, 255);
        dic["desc"] = _data.ItemDesc.Length < 255 ? _data.ItemDesc : _data.ItemDesc.Substring(0, 255);
        DataHelper.GetInstance().SendDataAsync(5, 520, dic, true,
        (m, s, rst) =>
        {
            // A result_out of 1 means the monthly purchase limit was exceeded. The message shows
            // result_over_day and no order is placed, even if an order id came back.
            string orderId = rst["order_id"].ToString();
            int out_flag = int.Parse(rst["result_out"].ToString());
            if(out_flag == 1)//超月限购买特殊情况
            {                                                                        
                string day = rst["result_over_day"].ToString();
                AlertManager.ShowMini(Strings._(Strings.RechargeMonthTip).Replace("#", day));
                return;
            }
            if (!string.IsNullOrEmpty(orderId))
            {
                Debug.Log("goodsId：" + _data.ItemId.ToString());
                AlertManager.Show(Strings._(Strings.RechargePleaseWait));

                string tradeType = string.Empty + _data.ItemId;
                Debug.Log("订单号：" + orderId);

                // The role's nickname is joined to the item description with ";", and the player
                // id is sent as extra information.
                LogonBase.inst.OrderGoods(
                            orderId,//订单号
                            _data.ItemPrise,//商品总价，人民币元
                            1,//购买数量
                            tradeType,//商品号
                            string.Empty+ _data.ItemName,//商品名称
                            string.Empty + RoleData.Own().NickName + ";" + _data.ItemDesc,//商品描述
                            string.Empty + RoleData.Own().PlayerID,//额外信息
                            _priceDesc
                            );
            }
            else
            {
                AlertManager.Show(Strings._(Strings.GetOrderError));
            }
        }
        );
    }
}
