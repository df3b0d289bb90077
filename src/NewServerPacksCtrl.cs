/*
 * Shows the new-server daily reward dialog. ShowSignPacks opens the dialog frame, finds this
 * component in it and calls InitData. InitData asks the server for the day list and builds one
 * SignPacksItemCtrl per day in day order. The reply's has_receive_today entry decides whether the
 * sign button is greyed. OnClickSign sends the claim and, when the reply arrives, marks the first
 * unsigned day and sets the role's flag. It also disposes of HomeScene.rpSignNewserver, and after
 * the last day it asks the home scene to hide its entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NewServerPacksCtrl : MonoBehaviour
{

    public CommonDialogFrameCtrl frameCtrl;
    public GameObject itemAnchor;
    public UILabel btnSignLabel;
    public GameObject btnSignbgGray;
    public UILabel newServerGift;



    /// <summary>
    /// Set from the search reply and again after a successful claim; it blocks a second claim in
    /// the same dialog.
    /// </summary>
    private bool _hasReceiveToday;

    /// <summary>
    /// Day entries in ascending day order, filled only when the search reply arrives. OnClickSign
    /// depends on this order to find the next unsigned day.
    /// </summary>
    private List<SignPacksItemCtrl> items = new List<SignPacksItemCtrl>();
    private HomeScene _homeCtrl;
    #region common methods
    void Start()
    {
        newServerGift.text = Strings._(Strings.NewServerGift);
    }
    void Update()
    {

    }
    #endregion

    public static void ShowSignPacks(HomeScene homeCtrl)
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame(
            "ScenePrefabs/SignPacks/NewServerPacks",
            0.8f, 200, true);
        frameCtrl.playShowGradual(ShowGradual.enumDir.Horizon_LeftBegin, 0.3f);

        NewServerPacksCtrl ctrl = frameCtrl.GetComponentInChildren<NewServerPacksCtrl>();
        ctrl.frameCtrl = frameCtrl;
        ctrl.InitData(homeCtrl);
    }

    /// <summary>
    /// Ascending by dayNum. Equal days compare as 0, and because List.Sort is unstable their
    /// relative order is not fixed.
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

    private void InitData(HomeScene homeCtrl)
    {
        _hasReceiveToday = false;
        _homeCtrl = homeCtrl;
        items.Clear();


        // Entries and button state are only built inside this reply callback.
        DataHelper.GetInstance().RequestCommon(CommonReqType.SearchNewServer, false, string.Empty,
           (_command, _status, rst) =>
           {
               UIGrid grid = itemAnchor.GetComponent<UIGrid>();
               grid.sorted = true;

               // Each new entry's widget depths are offset by the dialog's highest child depth.
               int maxDepth = Common.GetMaxDepthOfChilds(gameObject);

               List<SetSignPacksData> dataLi = new List<SetSignPacksData>();
               foreach (KeyValuePair<string, object> pair in rst)
               {
                   // Every other key is parsed as a day number, so a non-numeric key makes
                   // int.Parse throw.
                   if (pair.Key.Equals("has_receive_today"))
                   {
                       _hasReceiveToday = int.Parse(pair.Value.ToString()) == 1 ? true : false;
                   }
                   else
                   {
                       int dayIndex = int.Parse(pair.Key);
                       // Each day value is a list read by position: 0 is the signed flag (1 means
                       // signed), 1 the award type, 2 the award id, 3 the count, 5 the vip level
                       // and 6 the vip multiplier.
                       List<object> li = pair.Value as List<object>;
                       bool hasSigned = int.Parse(li[0].ToString()) == 1 ? true : false;
                       int awardType = int.Parse(li[1].ToString());
                       int awardId = int.Parse(li[2].ToString());
                       int num = int.Parse(li[3].ToString());
                       int vipNum = int.Parse(li[5].ToString());
                       int vipDouble = int.Parse(li[6].ToString());
                       AwardData awardData = new AwardData((AwardType)awardType, num, awardId);
                       if (awardData == null)
                       {
                           Debug.LogError("err! award == null!");
                       }

                       SetSignPacksData data = new SetSignPacksData();
                       data.dayNum = dayIndex;
                       data.hasSigned = hasSigned;
                       data.award = awardData;
                       data.vipNum = vipNum;
                       data.vipDouble = vipDouble;

                       dataLi.Add(data);
                   }
               }

               // Sorting by day makes items line up with day order. The grid also sorts its
               // children by name, and SignPacksItemCtrl pads those names to four digits.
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
        // true shows the already-signed text and the grey overlay; false shows the sign text and
        // hides the overlay.
        btnSignLabel.text = isGray ? Strings._(Strings.HasSign) : Strings._(Strings.Sign);
        btnSignbgGray.SetActive(isGray);
    }
    #endregion


    #region UI事件

    private void OnClickSign()
    {
        // Checked locally before any request, using the flag from the search reply or an earlier
        // claim.
        if (_hasReceiveToday)
        {
            AlertManager.ShowMini(Strings._(Strings.HasSignToday));
            return;
        }

        // Raised before the claim request and lowered again in its reply handler.
        NetLoading.needShowAwardsDialog = true;
        DataHelper.GetInstance().RequestCommon(CommonReqType.GetBonusNewServer, true, string.Empty,
            (_command, _status, rst) =>
            {
                NetLoading.needShowAwardsDialog = false;

                _hasReceiveToday = true;
                SetBtnUi(_hasReceiveToday);

                for (int i = 0; i < items.Count; ++i)
                {
                    // Only the first unsigned day in day order gets marked. For example, if days 1
                    // and 2 are signed, day 3 is marked.
                    if (items[i].Data.hasSigned == false)
                    {
                        items[i].SignToday();

                        // 刚刚签到的一天是否是最后一天，是的话，关闭主界面上的入口
                        if (i == (items.Count - 1) && _homeCtrl != null)
                        {
                            _homeCtrl.ActiveFalseBtnNewSvr();
                        }

                        break;
                    }
                }

                // SignPacksCtrl sets this same role field after its own claim.
                RoleData.Own().hasReceiveSignToday = true;

                // Cleared after DestoryGo so a later claim does not call it again.
                if (HomeScene.rpSignNewserver != null)
                {
                    HomeScene.rpSignNewserver.DestoryGo();
                    HomeScene.rpSignNewserver = null;
                }

            }, null, true);
    }

    #endregion
}
