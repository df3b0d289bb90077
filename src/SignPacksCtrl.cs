/*
 * Shows the daily sign-in dialog. ShowSignPacks opens the frame, finds this component and calls
 * InitData, which requests the day list and creates one SignPacksItemCtrl per day, sorted by day.
 * has_receive_today in the reply sets the button's greyed state. OnClickSign sends the claim; its
 * reply marks the first unsigned day, sets the role flag and disposes of HomeScene.rpSign.
 * SetSignPacksData carries each day's values to the item controls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SignPacksCtrl : MonoBehaviour 
{

    public CommonDialogFrameCtrl frameCtrl;
    public GameObject itemAnchor;
    public UISprite btnSignBg;
    public UILabel btnSignLabel;
    public UILabel signAwards;



    /// <summary>
    /// Loaded from the search reply and set after a successful claim. While true, a click only
    /// shows an alert.
    /// </summary>
    private bool _hasReceiveToday;

    /// <summary>
    /// Per-day controls in ascending day order, so the claim handler can find the first unsigned
    /// one.
    /// </summary>
    private List<SignPacksItemCtrl> items = new List<SignPacksItemCtrl>();

    #region common methods
    void Start()
    {
        signAwards.text = Strings._(Strings.SignAwards);
    }
    void Update()
    {

    }
    #endregion

    public static void ShowSignPacks()
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/SignPacks/SignPacks", 
                                                                               0.8f, 200, true);
        frameCtrl.playShowGradual(ShowGradual.enumDir.Horizon_LeftBegin, 0.3f);


        SignPacksCtrl ctrl = frameCtrl.GetComponentInChildren<SignPacksCtrl>();
        ctrl.frameCtrl = frameCtrl;
        ctrl.InitData();
    }

    /// <summary>
    /// Orders by dayNum ascending. Ties return 0, and List.Sort does not keep their original order.
    /// </summary>
    static int SortByDayIndex(SetSignPacksData a, SetSignPacksData b)
    {
        if (a.dayNum > b.dayNum)
        {
            return 1;
        }
        else if (a.dayNum < b.dayNum)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    #region init UI

    private void InitData()
    {
        _hasReceiveToday = false;
        items.Clear();


        // Item creation and button state happen only inside this asynchronous reply handler.
        DataHelper.GetInstance().RequestCommon(CommonReqType.SearchSign, false, string.Empty,
           (_command, _status, rst) =>
           {
               UIGrid grid = itemAnchor.GetComponent<UIGrid>();
               grid.sorted = true;

               // The dialog's highest child depth becomes the depth offset for every new day
               // entry.
               int maxDepth = Common.GetMaxDepthOfChilds(gameObject);

               List<SetSignPacksData> dataLi = new List<SetSignPacksData>();
               foreach (KeyValuePair<string, object> pair in rst)
               {
                   // Any key other than has_receive_today must parse as a day number, or int.Parse
                   // throws.
                   if (pair.Key.Equals("has_receive_today"))
                   {
                       _hasReceiveToday = int.Parse(pair.Value.ToString()) == 1 ? true : false;
                   }
                   else
                   {
                       int dayIndex = int.Parse(pair.Key);
                       // Only the first four positions are read here: 0 the signed flag (1 means
                       // signed), 1 the award type, 2 the award id, 3 the count.
                       List<object> li = pair.Value as List<object>;
                       bool hasSigned = int.Parse(li[0].ToString()) == 1 ? true : false;
                       int awardType = int.Parse(li[1].ToString());
                       int awardId = int.Parse(li[2].ToString());
                       int num = int.Parse(li[3].ToString());
                       AwardData awardData = new AwardData((AwardType)awardType, num, awardId);
                       if (awardData == null)
                       {
                           Debug.LogError("err! award == null!");
                       }

                       SetSignPacksData data = new SetSignPacksData();
                       data.dayNum = dayIndex;
                       data.hasSigned = hasSigned;
                       data.award = awardData;

                       dataLi.Add(data);
                   }
               }

               // Day order keeps items aligned with days. The grid separately sorts by the padded
               // object names.
               dataLi.Sort(SortByDayIndex);
               for (int i = 0; i < dataLi.Count; ++i)
               {
                   SignPacksItemCtrl itemCtrl = SignPacksItemCtrl.ShowSignPacksItem(itemAnchor.transform,
                                                                                          dataLi[i], maxDepth);
                   items.Add(itemCtrl);
               }
               grid.Reposition();

               SetBtnUi(_hasReceiveToday);

           }, null, true);
    }

    private void SetBtnUi(bool isGray)
    {
        // The button background is tinted black once signed and white otherwise, and the label
        // text changes with it.
        btnSignBg.color = isGray ? Color.black : Color.white;
        btnSignLabel.text = isGray ? Strings._(Strings.HasSign) : Strings._(Strings.Sign);
    }
    #endregion


    #region UI事件

    private void OnClickSign()
    {
        // Refused locally, with no request, when today's reward has already been taken.
        if (_hasReceiveToday)
        {
            AlertManager.ShowMini(Strings._(Strings.HasSignToday));
            return;
        }

        // Raised for the claim request and lowered first thing in its reply.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetBonusSign, true, string.Empty,
            (_command, _status, rst) =>
            {
                NetLoading.needShowAwardsDialog = false;

                _hasReceiveToday = true;
                SetBtnUi(_hasReceiveToday);

                for (int i = 0; i < items.Count; ++i)
                {
                    // Only the first unsigned day in day order gets the signed mark, then the loop
                    // stops.
                    if (items[i].Data.hasSigned == false)
                    {
                        items[i].SignToday();
                        break;
                    }
                }

                // NewServerPacksCtrl writes the same role field after its claim.
                RoleData.Own().hasReceiveSignToday = true;

                if (HomeScene.rpSign != null)
                {
                    // Cleared after DestoryGo so a repeated claim skips it.
                    HomeScene.rpSign.DestoryGo();
                    HomeScene.rpSign = null;
                }

            }, null, true);
    }

    #endregion
}



/// <summary>
/// Per-day entry built from the server reply by both sign dialogs and shown by SignPacksItemCtrl.
/// SignPacksCtrl never sets vipNum or vipDouble, so they stay 0 there.
/// </summary>
public class SetSignPacksData
{
    public int dayNum;       //奖励的天的索引
    public AwardData award;  //奖励道具的数据
    public bool hasSigned;   //是否已经签到
    public int vipNum;       //vip几以上有
    public int vipDouble;    //vip双倍(1单倍 2双倍)
}
