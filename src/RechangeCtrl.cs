/*
 * Builds the recharge shop page. RechangeCtrl shows VIP progress from the local role data and asks
 * the server for the goods list. It then creates one RechangeItemCtrl per entry, each carried in a
 * FirstItemCtrlData, and places an optional extra pay button below the grid. Start localizes the
 * labels, runs InitFrame and then InitData, whose result arrives asynchronously. Each frame,
 * Update turns the pay button effect on or off to match the visibility of a watched widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ghosts.Utils;
using System.Collections;

public class FirstItemCtrlData
{
    /// <summary>
    /// itemid
    /// </summary>
    public string ItemId;
    /// <summary>
    /// 标题
    /// </summary>
    public string ItemName;
    /// <summary>
    /// 描述
    /// </summary>
    public string ItemDesc;
    /// <summary>
    /// 图片路径
    /// </summary>
    public string imgName;
    /// <summary>
    /// 金额
    /// </summary>
    public float ItemPrise;
    /// <summary>
    /// 双倍标志
    /// </summary>
    public string labelName;
    /// <summary>
    /// 每月返钻天数
    /// </summary>
    public int return_days;
    /// <summary>
    /// 排序号
    /// </summary>
    public int order_num;
    /// <summary>
    /// 单人卡钻石价格
    /// </summary>
    public string coinSign;
    /// <summary>
    /// 显示价格
    /// </summary>
    public string showPrice;


    /// <summary>
    /// The parameter order differs from the field order: itempath goes to imgName and labelName
    /// comes before itemId. InitData passes each good's state picture as labelName.
    /// </summary>
    public FirstItemCtrlData(string itemname, string ItemDes, float itemsp, string itempath, string labelName, string itemId, 
        int return_days, int order_num, string coinSign, string showPrice
        )
    {
        this.ItemName = itemname;
        this.ItemDesc = ItemDes;
        this.ItemPrise = itemsp;
        this.imgName = itempath;
        this.labelName = labelName;
        this.ItemId = itemId;
        this.return_days = return_days; 
        this.order_num = order_num; 
        this.coinSign = coinSign; 
        this.showPrice = showPrice; 
    }
}

public class RechangeCtrl : MonoBehaviour {
    public UIGrid InfoGride;
    public Transform vip1Anchor;
    public Transform vip2Anchor;
    public UILabel NextCoatLbl;
    public UISlider VipExp;
    public GameObject TeQuanBtn;

    public GameObject GrideSize;
    public GameObject btnTexture;
    public GameObject BtnSize;
    public GameObject PanHeight;

    public GameObject vipLvInfo;
    public GameObject advertising;
    public GameObject nowLvGo;
    public GameObject nextLvGo;
    public UILabel currentLevel;
    public UILabel againRecharge;
    public UILabel lvUpTo;
    public UILabel privilege;
    public UILabel otherPayBtnLabel;
    public UIPanel itemPanel;
    public UIWidget checkActiveWideget;
    public GameObject google;
    public GameObject otherPayBtn;
    public GameObject payBtnEffect;
    /// <summary>
    /// Counts goods whose coinSign is not "0", which are the entries left visible; SetOtherPayBtn
    /// uses it to find the bottom of the grid.
    /// </summary>
    private int shouCount;
    // List into a item
	private List<FirstItemCtrlData> ItemData=new List<FirstItemCtrlData>();


	private void Start()
	{
        currentLevel.text = Strings._(Strings.CurrentLv);
        againRecharge.text = Strings._(Strings.AgainRechrge);
        lvUpTo.text = Strings._(Strings.LevelUpTo);
        privilege.text = Strings._(Strings.Privilege);
        otherPayBtnLabel.text = Strings._(Strings.OtherPayBtnStr);
        InitFrame();
        InitData();
	}

    /// <summary>
    /// Sets the VIP display from the role's vip level and total recharge. At or above the
    /// configured maximum, the next-level panel is hidden and the current one moves to x = 240.
    /// </summary>
    public void InitFrame()
    {
        if (!Common.IsShowVipRelated())
        {
            vipLvInfo.SetActive(false);
            advertising.SetActive(false);
        }
        int lv1 = RoleData.Own().vip;
        // The "vipCount" parameter must parse as an integer, or int.Parse throws.
        int lvMax = int.Parse(ConfigSystem.GetInstance().GetParamByKey("vipCount"));
        // 最高level
        if (lv1 >= lvMax)
        {
            nextLvGo.SetActive(false);
            nowLvGo.transform.localPosition=new Vector3(240,0,0);
        }
        else
        {
            nextLvGo.SetActive(true);
            nowLvGo.transform.localPosition=Vector3.zero;
        }
        VipLvCtrl.ShowVip2(vip1Anchor, 5, false, lv1);
        VipLvCtrl.ShowVip2(vip2Anchor, 5, false, lv1 + 1);
        // Progress example: with thresholds of 100 for the current level and 500 for the next, and
        // a total of 300, needRecharge is 200, the interval is 400, curNum is 200 and the slider
        // shows 0.5. A total above the next threshold clamps needRecharge to 0, which fills the
        // slider.
        int lv1Rec = VipDialogModel.GetYunbao(RoleData.Own().vip);
        int lv2Rec = VipDialogModel.GetYunbao(RoleData.Own().vip + 1);
        int lvInterVal = lv2Rec - lv1Rec;
        int needRecharge = lv2Rec - RoleData.Own().totalRechargeNum;
        if (needRecharge < 0)
        {
            needRecharge = 0;
        }
        NextCoatLbl.text = needRecharge.ToString();
        int curNum = lvInterVal - needRecharge;
        // A zero or negative interval would make the division meaningless, so the slider is simply
        // shown full.
        if (lvInterVal <= 0)
        {
            VipExp.sliderValue = 1;
        }
        else
        {
            VipExp.sliderValue = (float) curNum / lvInterVal;
        }
        // The banner image depends on whether the role has ever recharged.
        if (RoleData.Own().firstRechargeRecord)
        {
            TextureLoader.BeginLoad(btnTexture.gameObject,"Language/top-up_picture_2.png");
        }
        else
        {
            TextureLoader.BeginLoad(btnTexture.gameObject,"Language/top-up_picture_1.png");
        }
    }

    /// <summary>
    /// Requests the goods list with an empty body. The reply's goods_list is keyed by goods id, and
    /// goods_id is a comma list of ids already bought, for example "12,15". Goods not in that list
    /// use their *_first description, picture and diamond values. Every other field read below must
    /// be present, or the dictionary lookup throws.
    /// </summary>
    private void InitData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        DataHelper.GetInstance().SendDataAsync(8, 801, dic, true,
        (m, s, rst) =>
        {
            Dictionary<string, object> dicGood = new Dictionary<string, object>();
            if(rst.ContainsKey("goods_list"))
            {
                dicGood = rst["goods_list"] as Dictionary<string, object>;
            }
            List<string> goodsIdArr = new List<string>();
            if(rst.ContainsKey("goods_id"))
            {
                string idStr = rst["goods_id"].ToString();
                if(!string.IsNullOrEmpty(idStr))
                {
                    string[] ids = idStr.Split(',');
                    foreach(string id in ids)
                    {
                        goodsIdArr.Add(id);
                    }
                }
            }
            shouCount = 0;
            // Items are created in the order the dictionary yields its keys. ShowItem names each
            // object by a zero-padded order_num, so the names sort the same way as order_num.
            foreach(var v in dicGood.Keys)
            {
                var item = dicGood[v] as Dictionary<string, object>;
                string title = item["goods_title"].ToString();
                var price = float.Parse(item["money_price"].ToString());
                string picPath = item["goods_pic_path"].ToString();
                int return_days = int.Parse(item["return_days"].ToString());
                string desc =  item["content_msg"].ToString();
                string descPic =  item["state_pic_path"].ToString();
                int diamond = int.Parse(item["yuanbao_num"].ToString());
                string desc_first =  item["content_msg_first"].ToString();
                string descPic_first =  item["state_pic_path_first"].ToString();
                int diamond_first =  int.Parse(item["yuanbao_num_first"].ToString());
                int order = int.Parse(item["order_num"].ToString());
                if(!goodsIdArr.Contains(v))//还未付款过
                {
                    desc = desc_first;
                    descPic = descPic_first;
                    diamond = diamond_first;
                }              
                string coinSign = string.Empty;
                if(item.ContainsKey("coinSign"))
                {
                    coinSign = item["coinSign"].ToString();
                }
                string showPrice = string.Empty;
                if(item.ContainsKey("showPrice"))
                {
                    showPrice = item["showPrice"].ToString();
                }
                if(coinSign != "0")
                {
                    shouCount++;
                }
                FirstItemCtrlData data = new FirstItemCtrlData(title, desc, price, picPath, descPic, v, return_days, order, coinSign, showPrice);
                ItemData.Add(data);
                RechangeItemCtrl.ShowItem(this, InfoGride.transform, data);          
            }
                        
            // Repositions only after every item is added, so the grid lays out the full list once.
            PanHeight.GetComponent<UIGrid>().repositionNow = true;

            StartCoroutine("SetOtherPayBtn");
            StartCoroutine(SetOtherPayBtn());
        }
        );
    }

    void Update()
    {
        SetBtnEffect();
    }

    /// <summary>
    /// SetActive is called only when the effect's state differs from the watched widget's
    /// visibility.
    /// </summary>
    void SetBtnEffect()
    {
        bool isvis = itemPanel.IsVisible(checkActiveWideget);
        int val = isvis ? 1 : 0;
        int val1 = payBtnEffect.activeSelf ? 1 : 0;
        if(val != val1) payBtnEffect.SetActive(isvis);
    }

    /// <summary>
    /// After 0.3 seconds the "OtherPayBtn" parameter (1 means on) decides whether the extra pay
    /// button shows. Goods fill two per row, so 5 visible goods give ceil(2.5) = 3 rows, and with a
    /// cell height of 150 the button goes to y = -450.
    /// </summary>
    IEnumerator SetOtherPayBtn()
    {
        yield return new WaitForSeconds(0.3f);
        Debug.Log("define start confire");
        Debug.Log("define is vendor");
        bool flag = int.Parse(ConfigSystem.GetInstance().GetParamByKey("OtherPayBtn")) == 1 ? true : false;
        if (flag)
        {
            Debug.Log("other pay flag is active");
            int count = Mathf.CeilToInt(shouCount / 2f);
            float pos_y = -1 * count * PanHeight.GetComponent<UIGrid>().cellHeight;
            Vector3 originalPos = otherPayBtn.transform.localPosition;
            otherPayBtn.transform.localPosition = new Vector3(originalPos.x, pos_y, originalPos.z);
        }
        otherPayBtn.SetActive(flag);
    }

    private void IsChongzhi(bool IsOk)
    {
    }
    private void OnclickcReturnToVip()
    {
        App.Forward(Scenes.VIP);
    }
    /// <summary>
    /// A role that has recharged before goes to the cumulative-recharge activity; otherwise it goes
    /// to the Activity scene.
    /// </summary>
    private void onclickReturnToFirstGet()
    {
        if (RoleData.Own().firstRechargeRecord)
        {
            Common.ShotActivity(ActivityType.CumulativeRecharge);
        }
        else
        {
            App.Forward(Scenes.Activity);
        }
    }
    private void ReturnRetuenChongzhi()
    {
        Init.GotoShopWithTag(Init.ShopTag.Recharge);
    }

    /// <summary>
    /// Places an order through LogonBase with empty strings and zero price and count.
    /// </summary>
    void OnClickOhterPayBtn()
    {
        string emptyStr = string.Empty;
        LogonBase.inst.OrderGoods(emptyStr, 0, 0, emptyStr, emptyStr, emptyStr, emptyStr, emptyStr);
        Debug.Log("ohter pay btn on click");
    }
	
}
