/*
 * Runs the fief scene: it loads the fief list from the server, keeps the information bar in step
 * with it, and handles open, upgrade and bonus requests. Every request that can change fief data
 * ends by calling RequestGetFief, including a failed bonus claim, but failed open or upgrade
 * results only show an alert. RequestGetFief rebuilds the model and then redraws whichever bar was
 * showing from the refreshed record. The city controllers held by the model call back here for
 * selection and bar display.
 */
using UnityEngine;
using System.Collections.Generic;

public class FiefSceneCtrl : BaseSceneCtrl {
    
    public FiefInformationBarCtrl inforCtrl;
    

    private FiefUIModel Model { get { return (FiefUIModel)GetModel(); } }
    private FiefUIView View { get { return (FiefUIView)GetView(); } }
    
    void Awake()
    {
        base.Awake();
    }
    void Start () {
        base.Start();
        // The fief list is requested before the revenge tip check; the tip does not depend on the
        // response.
        RequestGetFief();
        TipRevenge();
	}

    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Static so other scenes can call it; the scene switch happens only in the preload callback,
    /// after the background texture has been cached.
    /// </summary>
    public static void ForwardToFief()
    {
        //预加载地图
        TextureLoader.BeginPreloadToCache("OtherTextures/fief_background.jpg", true, (rst) => {
            App.Forward(Scenes.Fief);
        });
    }

    /// <summary>
    /// 请求领地界面
    /// </summary>
    #region 网络请求
    private void RequestGetFief()
    {
        Dictionary<string, object> dInfo = new Dictionary<string, object>();
        //发送数据
        DataHelper.GetInstance().SendDataAsync(DataHelper.GameTypes.GameFiefType, (ushort)GameFiefSubGameType.GameFiefType_GetFiefStation,
        dInfo, true, delegate(ushort msgType, ushort subMsgType, Dictionary<string, object> dicRst)
        {
            Model.Init(dicRst);
            
            // A visible open bar means an open request just succeeded, so it is swapped for the
            // upgrade bar of the now open fief with its sliders set at once.
            if (inforCtrl.isShowOpenBar)
            {
                //当前开辟页面刷新
                inforCtrl.HideOpenBar();
                // The lookup uses the record stored on the bar, so it finds the fief the bar was
                // showing; an id of 0 is treated as no match and the bar stays hidden.
                StFiefCity city = Model.queryFief(inforCtrl.data);
                //可能存在后台数据与客户端不一致的时候
                if (city.id != 0)
                    inforCtrl.ShowUpGradeBar(city, true);
                
            }
            else if (inforCtrl.isShowUpBar)
            {
                StFiefCity city = Model.queryFief(inforCtrl.data);
                if (city.id != 0)
                    inforCtrl.ShowUpGradeBar(city, false, false);
                
            }

        }, null);
    }

    /// <summary>
    /// 开放领地请求
    /// </summary>
    /// <param name="fiefId"></param>
    /// <param name="isTongqian"></param>
    public void RequestOpenFief(int fiefId, bool isTongqian)
    {
        Dictionary<string, object> dInfo = new Dictionary<string, object>();
        
        dInfo.Add("fief_id", fiefId);
        // Sent as 1 for payment in tongqian and 0 for payment in yuanbao.
        dInfo.Add("is_tongqian", isTongqian?1:0);
        //发送数据
        DataHelper.GetInstance().SendDataAsync(DataHelper.GameTypes.GameFiefType, (ushort)GameFiefSubGameType.GameFiefType_OpenFief,
        dInfo, true, delegate(ushort msgType, ushort subMsgType, Dictionary<string, object> dicRst)
        {
            // Code 0 is success, 1000 and 3000 show short alerts, and 2000 shows a modal that
            // opens the recharge tab of the shop; any other code is ignored.
            int code = int.Parse(dicRst["code"].ToString());
            if (code == 0)
            {
                int tExpend = int.Parse(dicRst["tongqian_expend"].ToString());
                int yExpend = int.Parse(dicRst["yuanbao_expend"].ToString());

                // The local balances are reduced by the amounts the server reports, before the
                // fief list is fetched again.
                RoleData.Own().Tongqian -= tExpend;
                RoleData.Own().YuanBao -= yExpend;
                RequestGetFief();
            }
            else if (code == 1000)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreGoldRequired));
            }
            else if (code == 2000)
            {
                AlertManager.ShowModal(Strings._(Strings.MoreDaobiRequired), delegate()
                {
                    //定位到商城界面的充值
                    Init.GotoShopWithTag(Init.ShopTag.Recharge);
                });
            }
            else if(code == 3000)
            {
                AlertManager.ShowMini(Strings._(Strings.FiefHaveOpen));
            }
        }, null);
    }

    public void RequestUpFief(int fiefId, bool isTongqian)
    {
        Dictionary<string, object> dInfo = new Dictionary<string, object>();

        dInfo.Add("fief_id", fiefId);
        dInfo.Add("is_tongqian", isTongqian ? 1 : 0);
        //发送数据
        DataHelper.GetInstance().SendDataAsync(DataHelper.GameTypes.GameFiefType, (ushort)GameFiefSubGameType.GameFiefType_UpFief,
        dInfo, true, delegate(ushort msgType, ushort subMsgType, Dictionary<string, object> dicRst)
        {
            // Same code handling as the open request, plus 3000 for a fief that is not open and
            // 4000 for one at max level.
            int code = int.Parse(dicRst["code"].ToString());
            if (code == 0)
            {
                int tExpend = int.Parse(dicRst["tongqian_expend"].ToString());
                int yExpend = int.Parse(dicRst["yuanbao_expend"].ToString());

                RoleData.Own().Tongqian -= tExpend;
                RoleData.Own().YuanBao -= yExpend;

                RequestGetFief();
            }
            else if (code == 1000)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreGoldRequired));
            }
            else if (code == 2000)
            {
                AlertManager.ShowModal(Strings._(Strings.MoreDaobiRequired), delegate()
                {
                    //定位到商城界面的充值
                    Init.GotoShopWithTag(Init.ShopTag.Recharge);
                });
            }
            else if (code == 3000)
            {
                AlertManager.ShowMini(Strings._(Strings.FiefNotOpen));
            }
            else if (code == 4000)
            {
                AlertManager.ShowMini(Strings._(Strings.FiefMaxLv));
            }
        }, null);
    }

    public void RequestFiefBonus(int fiefId)
    {
        Dictionary<string, object> dInfo = new Dictionary<string, object>();

        dInfo.Add("fief_id", fiefId);

        // Always sent as 0 for a bonus claim.
        dInfo.Add("is_tongqian", 0);
        //发送数据
        DataHelper.GetInstance().SendDataAsync(DataHelper.GameTypes.GameFiefType, (ushort)GameFiefSubGameType.GameFiefType_GetBonus,
        dInfo, true, delegate(ushort msgType, ushort subMsgType, Dictionary<string, object> rst)
        {
            List<AwardData> awards = AwardSystem.GetAwardsByNetRst(rst, "s_awards");
            if (awards != null)
            {
                // Only the first tongqian award gets an alert; other award types are not announced
                // here.
                for(int i = 0; i < awards.Count; i++)
                {
                    if(awards[i].type == AwardType.Tongqian)
                    {
                        AlertManager.ShowMini(Strings._(Strings.GainTongqian).Replace("#",awards[i].num.ToString()));
                        break;
                    }
                }
            }

            // Runs whether or not any award came back, so the city markers drop their claimable
            // state after the refresh.
            RequestGetFief();
        }, null);
    }
    
    #endregion
    /// <summary>
    /// Clears the selection flag and highlight of every city the model holds, and leaves the bar as
    /// it is.
    /// </summary>
    public void DeSelectAllFief()
    {
        foreach(KeyValuePair<int, FiefCityUICtrl> kv  in Model.dicFiefCityCtrl)
        {
            FiefCityUICtrl ctrl = kv.Value;
            ctrl.SelectFief(false);
        }
    }

    #region 响应事件

    void OnClickBtnRevenge()
    {
        DeSelectAllFief();
        HideAnyBar();
        //打开弹出框
        RevengeDialogCtrl.ShowRevengeDialog();
    }

    void OnClickBtnRaven()
    {
        // Returns early when the level check fails, and the selection and bar stay untouched.
        if (!LevelOpenSystem.needOpenByLv(16, true))
        {
            return;
        }
        
        DeSelectAllFief();
        HideAnyBar();
        //打开弹出框
        RavenDialogCtrl.ShowRavenDialog();
    }
    #endregion

    public void HideAnyBar()
    {
        inforCtrl.HideAnyBar();
    }

    /// <summary>
    /// Both bars are hidden first, so switching between cities never leaves the other layout
    /// showing. An open fief gets the upgrade bar with its sliders set at once, and a locked one
    /// gets the open bar.
    /// </summary>
    public void JudgeShowBar(StFiefCity sf)
    {
        inforCtrl.HideOpenBar();
        inforCtrl.HideUpBar();
        if (sf.isOpen)
        {
            inforCtrl.ShowUpGradeBar(sf, true);
        }
        else
        {
            inforCtrl.ShowOpenBar(sf);
        }
    }


    private void TipRevenge()
    {
        if (RoleData.Own().revengeNotViewCount > 0)
        {
            // Shown only when the role has unviewed revenge entries; nothing here hides it.
            View.ShowRevengeTip(0);
        }
    }
}
