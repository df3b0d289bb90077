/*
 * Drives a two-step quick-buy dialog with the server. ShortcutBuy sends a query of the form
 * "1,<type>", turns the reply into a ShortBuyData with GetDataByRst and opens the dialog.
 * OnClickBuy checks the count, currency and liangcao locally and sends "2,<goodsType>". On success
 * it refreshes the dialog from the reply, plays a ShortcuBuyEffectCtrl popup and calls the success
 * callback; refusals and closing call the failure callback. The award-type flag and button text
 * are static fields, so the latest ShortcutBuy call decides them for the next parsed reply and
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parsed form of one quick-buy reply; goodsType keeps the server's numeric code.
/// </summary>
public class ShortBuyData
{
    public string desc;
    public int maxBuyCount;
    public int leftBuyCount;
    public int goodsType;
    public List<AwardData> goodsTypeAward;
    /// <summary>
    /// Amount added by a non-award purchase, taken from the second part of count_add.
    /// </summary>
    public int getCountVale;
    public string getCountDesc;
    /// <summary>
    /// Amount the next purchase would add; shown for non-award goods.
    /// </summary>
    public int nextBuyCountValue;
    public List<AwardData> cost;
    public bool isAwardType;
}

public class ShortcutBuyCtrl : MonoBehaviour {

    public UILabel desc;//购买说明
    public GameObject costAnchor;//代价 可能是货币或物品 
    public GameObject gainAnchor;//得到物品锚点
    public GameObject bg;
    public UILabel goodsType2Label;//特殊类型文字
    public UILabel btnLabel;

    private ShortBuyData _data;
    private CommonDialogFrameCtrl _frameCtrl;
    private OnShortCutBuySuccess _callBackSuccuss;
    private CallBackVoid _callBackFailed;
    /// <summary>
    /// Static, so it applies to whichever dialog refreshes next.
    /// </summary>
    private static string _btnLabelText;
    //是否是奖励类型
    private static bool _isAwardType = true;

    void Start () {
	
	}

	void Update () {
	
	}

    public static void ShortcutBuy(ShortBuyType type, OnShortCutBuySuccess buySuccess = null, CallBackVoid buyFailed = null, bool isAwardType = true, string btnLabel = "") {
        // Query step: "1," followed by the type's numeric value.
        string sparam = "1," + (int)type;
        DataHelper.GetInstance().RequestCommon(CommonReqType.ShortcutBuy, false, sparam,
          (ushort m, ushort s, Dictionary<string, object> rst) => {
              // The statics are set before GetDataByRst runs, because it copies _isAwardType into
              // the data.
              _isAwardType = isAwardType;
              _btnLabelText = btnLabel;
              Show(GetDataByRst(rst), buySuccess, buyFailed);
          }, null, true);
    }
	
	private static void Show (ShortBuyData data,OnShortCutBuySuccess buySuccess,CallBackVoid buyFailed) {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/shop/ShortcutBuy", 1, 650);
        // canClose is turned off; in this code the dialog is closed by OnClickClose or after a
        // type 201 purchase.
        frameCtrl.canClose = false;
        frameCtrl.playScaleShow(null);
        ShortcutBuyCtrl ctrl = frameCtrl.GetComponentInChildren<ShortcutBuyCtrl>();
        ctrl._frameCtrl = frameCtrl;
        ctrl._callBackSuccuss = buySuccess;
        ctrl._callBackFailed = buyFailed;
        ctrl.InitAndRefreshUi(data,true);
	}
	
	/**
	 *@param isFirst 是否为第一次打开该界面
	 */
	private void InitAndRefreshUi(ShortBuyData data, bool isFirst = false) {
		this._data = data;
		//刷新购买说明，图片资源
        Common.ClearAllOldContents(costAnchor.transform, false);
        ShortBuyType goodsType = (ShortBuyType)data.goodsType;
        Common.ClearAllOldContents(gainAnchor.transform, false);
        if (goodsType == ShortBuyType.CardGroup)
        {
            // The count template gets leftBuyCount for # and maxBuyCount for @ (2 left of 5 gives
            // 2 and 5), wrapped in NGUI colour markup.
            desc.text = data.desc + "\n[FFC470]" + Strings._(Strings.ShortBuyCountCardGroup, true).Replace("#", data.leftBuyCount.ToString()).Replace("@", data.maxBuyCount.ToString()) + "[-]";
        }
        else if (goodsType == ShortBuyType.ShiLiTaoFaLing)//试炼讨伐令
        {
            desc.text = data.desc;
        }
        else
        {
            desc.text = data.desc + "\n[FFC470]" + Strings._(Strings.ShortBuyCount, true).Replace("#", data.leftBuyCount.ToString()).Replace("@", data.maxBuyCount.ToString()) + "[-]";
        }

        //购买代价
        GameObject costAwardGo = AwardItemUICtrl.ShowCost(data.cost[0], costAnchor, Vector3.zero, Common.GetMaxDepthOfChilds(bg), 1.0f);
        BoxCollider awardBc = costAwardGo.GetComponent<BoxCollider>();
        if (awardBc != null)
            awardBc.enabled = false;
        // Award goods show their first preview item; other goods show a text line with
        // nextBuyCountValue instead.
        if (this._data.isAwardType) {
            List<AwardData> getAwards = data.goodsTypeAward;
            if (getAwards != null && getAwards.Count > 0)
            {
                GameObject gainAwardGo = AwardItemUICtrl.ShowCost(getAwards[0], gainAnchor, Vector3.zero, Common.GetMaxDepthOfChilds(bg), 1.0f);
                BoxCollider gainAwardBc = gainAwardGo.GetComponent<BoxCollider>();
                if (gainAwardBc != null)
                    gainAwardBc.enabled = false;
            }
        }
        else {
            ShortBuyType goodsType2 = (ShortBuyType)data.goodsType;
            if (goodsType2 == ShortBuyType.ShiLiTaoFaLing)//试炼讨伐令
            {
                goodsType2Label.text = Strings._(Strings.ShortcutBuyCountGe, true).Replace("#", data.nextBuyCountValue.ToString());
            }
            else {
                goodsType2Label.text = Strings._(Strings.ShortcutBuyCount, true).Replace("#", data.nextBuyCountValue.ToString());
            }
        }
        if (!string.IsNullOrEmpty(_btnLabelText))
        {
            btnLabel.text = _btnLabelText;
        }
        else
        {
            // The first open reads Buy; refreshes after a purchase use the continue-buying text.
            btnLabel.text = (isFirst ? Strings._(Strings.Buy, true) : Strings._(Strings.GoOnBuyCards_1, true));
        }
    }

    private void OnClickBuy() {
        // Local checks run in order: no purchases left, then too little YuanBao for a YuanBao
        // cost, then full liangcao for goods type 3. Each one stops with a notice and the failure
        // callback.
        if(this._data.leftBuyCount <= 0) {
            if(_data.goodsType == 201) {   //高级人才
                AlertManager.ShowMini(Strings._(Strings.CardGroupShortBuyCountLess,true));
            }
            else {
                AlertManager.ShowMini(Strings._(Strings.ShortBuyCountLess,true));
            }
            if(_callBackFailed != null) {
                _callBackFailed();
            }
            return;
        }
        //验证货币
        AwardData buyCost = this._data.cost[0];
        if(buyCost != null && buyCost.type == AwardType.Yuanbao && RoleData.Own().YuanBao < buyCost.num) {
            AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired,true));
            if(_callBackFailed != null) {
                _callBackFailed();
            }
            return;
        }
        //粮草购买前，判断背包粮草
        if (_data.goodsType == 3 && RoleData.Own().Liangcao >= RoleData.Own().liangcao_max)
        {            
            AlertManager.ShowMini(Strings._(Strings.LiangcaoFull, true));
            if (_callBackFailed != null)
            {
                _callBackFailed();
            }
            return;
        }

        string tparam = null;
        // Goods type 103 also sends the current level id, as "2,103,<id>".
        if (_data.goodsType == 103) {// 103-体力，附带当前关卡Id
            tparam = "2," + _data.goodsType + "," + LevelModel.CurrentLevel.Id; 
        }
        else {
            tparam = "2," + _data.goodsType;
        }
        DataHelper.GetInstance().RequestCommon(CommonReqType.ShortcutBuy, false, tparam,
            (ushort m, ushort s, Dictionary<string, object> rst) => {
            int resultMsg = int.Parse(rst["resultMsg"].ToString());
            string resultOut = rst["result_out"].ToString();
            int buyMultiple = 1;
            if (rst.ContainsKey("multiple_num")) {
                float multi = float.Parse(rst["multiple_num"].ToString());
                // multiple_num is parsed as a float and truncated, so "2.0" gives 2; when the key
                // is absent the multiple stays 1.
                buyMultiple = (int)multi;
            }
            if(resultMsg == 0) {
                // After the refresh, _data holds the new reply, so the checks below read the
                // updated values.
                ShortBuyData resultData = GetDataByRst(rst);
                this.InitAndRefreshUi(resultData);
                if(!this._data.isAwardType) {
                    if(this._data.goodsType == 101) {
                        // Non-award purchases lower a local counter by the added amount:
                        // jingji_count for type 101, qcCount for type 104.
                        RoleData.Own().jingji_count = RoleData.Own().jingji_count - this._data.getCountVale;
                    }else if(this._data.goodsType == 104) {
                        RoleData.Own().qcCount = RoleData.Own().qcCount - this._data.getCountVale;
                    }else if(_data.goodsType == 201) {      //高级人才，直接关闭购买界面
                        // Type 201 closes the dialog right away.
                        _frameCtrl.DestoryDialog();
                    }
                    ShortcuBuyEffectCtrl.Show(700,"    " + this._data.getCountDesc,null,Vector3.zero,buyMultiple);
                }
                else {
                    List<AwardData> finAward = AwardSystem.GetAwardsByNetRst(rst,"s_awards");
                    // Award purchases pop up the first entry of s_awards with a "+" prefix.
                    ShortcuBuyEffectCtrl.Show(700,"+",finAward[0],Vector3.zero,buyMultiple);
                }
                if(_callBackSuccuss != null) {
                    // The callback receives the new data and the raw reply.
                    _callBackSuccuss(resultData,rst);
                }
            }
            else if (resultMsg == 2) {//货币不足
                AlertManager.ShowMini(Strings._(Strings.MoreResourceRequired, true));
                if (_callBackFailed != null) {
                    _callBackFailed();
                }
            }
		    else if(resultMsg == 1) {
                if(_data.goodsType == 201) {    //高级人才、没有库存返回
                    AlertManager.ShowMini(Strings._(Strings.CardGroupShortBuyCountLess,true));
                }
                else {
                    AlertManager.ShowMini(Strings._(Strings.ShortBuyCountLess,true));
                }
                if(_callBackFailed != null) {
                    _callBackFailed();
                }
            }
            else if (resultMsg == 3) {
                AlertManager.ShowMini(resultOut);
                if (_callBackFailed != null)
                {
                    _callBackFailed();
                }
            }
            else if (resultMsg == 4){
                AlertManager.ShowMini(resultOut);
                if (_callBackFailed != null) {
                    _callBackFailed();
                }
            }
            else {
                if(_callBackFailed != null) {
                    _callBackFailed();
                }
            }
        }, null, true);
	}

    private void OnClickClose() {
        // Closing counts as a failure for callers.
        _frameCtrl.DestoryDialog();
        if(_callBackFailed != null) {
            _callBackFailed();
        }
    }
	
    /// <summary>
    /// count_add is split at the comma: "abc,5" gives desc abc and value 5. An empty count_add
    /// leaves desc null and value 0.
    /// </summary>
    private static ShortBuyData GetDataByRst(Dictionary<string, object> rst) {
		ShortBuyData temp = new ShortBuyData();
        temp.desc = rst["pur_desc"].ToString();
        temp.maxBuyCount = int.Parse(rst["buy_count_total"].ToString());
        temp.leftBuyCount = int.Parse(rst["buy_count_remain"].ToString());
        temp.goodsType = int.Parse(rst["goods_type"].ToString());
        temp.goodsTypeAward = AwardSystem.PreviewAwardsByNetRst(rst, false, "goods_info");
		string getCount = rst["count_add"].ToString();
		if(!string.IsNullOrEmpty(getCount) && getCount.Length > 0) {
			string[] countStr = getCount.Split(',');
			temp.getCountDesc = countStr[0].ToString();
			temp.getCountVale = int.Parse(countStr[1].ToString());
		}
		temp.nextBuyCountValue = int.Parse(rst["count_add_next"].ToString());
        temp.cost = AwardSystem.PreviewAwardsByNetRst(rst,false,"buy_cost");//value 是你购买要花费什么
		temp.isAwardType = _isAwardType;
		return temp;
	}
}
