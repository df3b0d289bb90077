/*
 * Builds an activity screen from a fixed set of local activities plus a list fetched from the
 * server, then opens the detail panel for whichever activity the player selects. Start sends the
 * list request, and its callback makes the local entries, parses the server entries, gives every
 * entry a display order and creates one title item per activity. One frame later a coroutine ticks
 * the preselected title and scrolls the title list to it. Selecting a title clears contentAnchor,
 * then either shows a local panel directly or sends a second request and hands the reply to a
 * parser chosen by the activity's type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class ActivityScene : MonoBehaviour
{
    /// <summary>
    /// Parent for every detail panel; DestroyOldContent empties it before each new panel is built.
    /// </summary>
    public GameObject contentAnchor;
    /// <summary>
    /// Holds the title items and must carry a UIGrid, whose cellHeight and repositionNow are read
    /// and set here.
    /// </summary>
    public Transform titleGrid;
    /// <summary>
    /// Moved by SpringPanel so that a preselected title further down the list scrolls into view.
    /// </summary>
    public Transform titleDragPanel;
    /// <summary>
    /// Maps each activity id to its title object. It is rebuilt on every resort, so ids must be
    /// unique across local and server activities, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<int, GameObject> _titleItems;
    /// <summary>
    /// All activities in final display order; the coroutine falls back to its first entry.
    /// </summary>
    private List<ActivityItemData> _allActivitys;
    /// <summary>
    /// Activity id to preselect when the screen opens. If no title has this id, the first activity
    /// in display order is chosen instead.
    /// </summary>
    public static int currentTypeId = 0;
    private void Start()
    {
        // Nothing is drawn until the list request answers, because the UI is built only inside its
        // callback.
        requestDynamicDatasAndInit();
    }

    /// <summary>
    /// Ascending comparison on id2, used to order the local activities before they are merged.
    /// </summary>
    int sortByTitleDataId2(ActivityItemData a, ActivityItemData b)
    {
        return a.id2 < b.id2 ? -1 : a.id2 > b.id2 ? 1 : 0;

    }

    #region InitActivityView

    private void InitUI(List<ActivityItemData> staticActivity, List<ActivityItemData> dynamicActivity)
    {
        // Title items are created synchronously here, before the coroutine is started.
        resortAndInsAllActivityByTopId(staticActivity, dynamicActivity);
        StartCoroutine(checkOntItem(currentTypeId));
    }

    /// <summary>
    /// Picks a title to preselect, ticks its checkbox and scrolls the list to it. It returns
    /// without doing anything when there are no activities.
    /// </summary>
    private IEnumerator checkOntItem(int id)
    {
        // Defers the selection by one frame after the title items were created.
        yield return 0;
        int autoId = 60000;
        if (_allActivitys != null && _allActivitys.Count > 0)
        {
            autoId = _allActivitys[0].id;
        }
        else
        {
            autoId = -1;
            yield break;
        }
       
        // The requested id wins only if a title with it exists; otherwise autoId keeps the first
        // activity's id.
        if(_titleItems.ContainsKey(id))
        {
            autoId = id;
        }
        GameObject item = _titleItems[autoId];
        UICheckbox itemCheckBox = item.GetComponent<UICheckbox>();
        if (itemCheckBox != null)
        {
            itemCheckBox.isChecked = true;
        }
        ActivityTitleItemCtrl itemCtrl = item.GetComponent<ActivityTitleItemCtrl>();
        if (itemCtrl != null)
        {
            // Scrolls by the item's display position, which resortAndInsAllActivityByTopId has
            // just renumbered from 1.
            springRollToDes(itemCtrl.GetCurrData.id2);
        }
        
       
    }

    /// <summary>
    /// Shifts the title panel up by one cell height for each position past the fourth, so positions
    /// 1 to 4 cause no scroll. Example: cellHeight 80 and pos 6 give an offset of 80 * (6 - 4) =
    /// 160 on the y axis.
    /// </summary>
    void springRollToDes(int pos)
    {
        float height = titleGrid.GetComponent<UIGrid>().cellHeight;
        if (pos > 4)
        {
        float toOffSet = height * (pos - 4);
        Vector3 toPos = titleDragPanel.localPosition + new Vector3(0, toOffSet, 0);
        // NGUI SpringPanel animates the panel toward toPos with strength 5 rather than jumping to
        // it.
        SpringPanel.Begin(titleDragPanel.gameObject, toPos, 5f);
        }

    }

    #endregion

    /// <summary>
    /// Shows the harvest panel in the content area only when called with true; a false call leaves
    /// the current content in place.
    /// </summary>
    void OnClickSengLiangCaoFull(bool isACtive)
    {
        if (isACtive)
        {
            DestroyOldContent();
            HarvestCtrl.ShowHarvest(contentAnchor);
        }
    }

    /// <summary>
    /// Each selection handler calls this before it builds its own panel.
    /// </summary>
    private void DestroyOldContent()
    {
        Common.ClearAllOldContents(contentAnchor.transform, false, new string[0]);
    }

    private void OnDestroy()
    {

    }


    /// <summary>
    /// Builds the local activities. Each one is included only when its config flag is exactly "1",
    /// and the first-recharge entry also needs firstRechargeRecord to be false. The running counter
    /// temp gives the included entries consecutive order numbers from 1 in this fixed sequence, so
    /// disabling one closes the gap.
    /// </summary>
    List<ActivityItemData> InitStaticActivityDatas()
    {
        List<ActivityItemData> returnVal = new List<ActivityItemData>();
        string isShowFirstRecharge = ConfigSystem.GetInstance().GetParamByKey("isShowActivityFRecharge");
        string isShowTotalCost = ConfigSystem.GetInstance().GetParamByKey("isShowActivityTRecharge");
        string isShowJunShiSongLiang = ConfigSystem.GetInstance().GetParamByKey("isShowActivityJunShi");
        string isShowLiBao = ConfigSystem.GetInstance().GetParamByKey("isShowActivityGift");
        // Next order number; it advances only when an entry is actually added.
        int temp = 1;
        if (!RoleData.Own().firstRechargeRecord
            && isShowFirstRecharge.Equals("1"))//首次充值记录 == 0 表示不是首冲 
        {
            // The fixed ids 60000 to 60003 are the keys used for these entries in _titleItems and
            // for currentTypeId.
            ActivityItemData firstRecharge = new ActivityItemData(60000, temp++, 0, "1FirstRecharge",
           "activity_button_scjl", 0, 0, false, (checkStatus, titleCtrl, titleData) =>
           {
               // The handler also runs on uncheck, so it acts only when checkStatus is true.
               if (checkStatus)
               {
                   DestroyOldContent();
                   FirstRechargeCtrl.ShowFirstRecharge(contentAnchor, this, titleCtrl);
               }
           });
            returnVal.Add(firstRecharge);
        }

        if (isShowTotalCost.Equals("1"))
        {
            ActivityItemData totalCost = new ActivityItemData(60001, temp++, 0, "3LeiChong",
            "activity_button_lcsl", 0, 0, false, (checkStatus, titleCtrl, titleData) =>
            {
                if (checkStatus)
                {
                    DestroyOldContent();
                    CumulativeRechargeCtrl.ShowCumulativeRecharge(contentAnchor, this, titleCtrl);
                }
            },(RoleData.Own().sParamLeiChong == "1"));     //首次累冲 
            returnVal.Add(totalCost);
        }

        if (isShowJunShiSongLiang.Equals("1"))
        {
            ActivityItemData junShiSongLiang = new ActivityItemData(60002, temp++, 0, "4JunShiSongLiang",
           "activity_button_jssl", 0, 0, false, (checkStatus, titleCtrl, titleData) =>
           {
               if (checkStatus)
               {
                   DestroyOldContent();
                   SengLiangCaoCtrl.ShowSendLiangCao(contentAnchor, this, titleCtrl);
               }
           },(RoleData.Own().junShiSongLiang_rp == 1));
            returnVal.Add(junShiSongLiang);
        }

        if (isShowLiBao.Equals("1"))
        {
            ActivityItemData liBao = new ActivityItemData(60003, temp++, 0, "5LiBao", "activity_button_lbdh",
            0, 0, false, (checkStatus, titleCtrl, titleData) =>
            {
                if (checkStatus)
                {
                    DestroyOldContent();
                    // Unlike the other local panels, this one is not given the title control.
                    ActivateGiftCtrl.ShowActivateGift(contentAnchor, this);
                }
            }); //礼包兑换 
            returnVal.Add(liBao);
        }

        return returnVal;
    }

    #region RequestData

    /// <summary>
    /// Requests the activity list with activity_id 0 and builds the whole UI in the reply callback.
    /// Local entries are always shown. Server entries are added only when the reply carries an
    /// ActivityALL dictionary.
    /// </summary>
    private void requestDynamicDatasAndInit()
    {
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Add("activity_id", 0);
        sendData.Add("param", "0");

        DataHelper.GetInstance().SendDataAsync(2, 240, sendData, true,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                // Local activities are built inside the callback, so they reflect config and role
                // data at reply time.
                List<ActivityItemData> staticDatas = InitStaticActivityDatas();

                staticDatas.Sort(sortByTitleDataId2);

                // A missing ActivityALL key and a value that is not a dictionary are handled the
                // same way: only local activities are shown.
                if (!rst.ContainsKey("ActivityALL"))
                {
                    InitUI(staticDatas, null);
                    Debug.Log("No DYNAMIC ACTIVITY");
                    return;
                }

                Dictionary<string, object> activityDic = rst["ActivityALL"] as Dictionary<string, object>;
                if (activityDic == null)
                {
                    InitUI(staticDatas, null);
                    Debug.Log("No DYNAMIC ACTIVITY");
                    return;
                }

                List<ActivityItemData> dynamicDatas = new List<ActivityItemData>();

                // Fallback order for server entries without order_id starts right after the local
                // ones. With three local entries it starts at 4.
                int tempTopId = staticDatas.Count + 1;
                foreach (KeyValuePair<string, object> item in activityDic)
                {
                    // Every field below is required; a missing key throws, and int.Parse throws on
                    // text that is not an integer.
                    Dictionary<string, object> dic = item.Value as Dictionary<string, object>;
                    string iconUrl = dic["activity_icon"].ToString();
                    int id = int.Parse(dic["id"].ToString());
                    int type = int.Parse(dic["activity_type"].ToString());
                    string name = dic["activity_name"].ToString();
                    int restBeginTime = int.Parse(dic["begin_time"].ToString());
                    int restEndTime = int.Parse(dic["end_time"].ToString());
                    string parm = dic["params"].ToString();
                    bool isRed = int.Parse(dic["is_red"].ToString()) == 1;

                    int topId;
                    // An explicit order_id wins. Because tempTopId advances for every entry, an
                    // entry without order_id that follows one with order_id skips a number: with
                    // three local entries it gets 5, not 4.
                    if (dic.ContainsKey("order_id"))
                    {
                        topId = int.Parse(dic["order_id"].ToString());
                    }
                    else
                    {
                        topId = tempTopId;
                    }

                    ActivityItemData newData = new ActivityItemData(
                        id,
                        topId,
                        type,
                        name,
                        iconUrl,
                        restBeginTime,
                        restEndTime,
                        true,
                        (checkStatus, titleCtrl, titleData) =>
                        {
                            // The server request for details is sent only on check, after the old
                            // content has been cleared.
                            if (checkStatus)
                            {
                                DestroyOldContent();
                                OnClickDynamicActivity(checkStatus, titleCtrl, titleData);
                            }
                        },
                        isRed,    //是否显示小红点
                        parm);

                    dynamicDatas.Add(newData);
                    tempTopId++;
                }
                InitUI(staticDatas,dynamicDatas);
            }, null);
    }

    /// <summary>
    /// Merges both lists into one display order and renumbers id2 from 1. Server entries with id2
    /// above 0 come first, sorted ascending, then local entries in their current order, then server
    /// entries with id2 of 0 or less. Example: server order values 5, 2 and 0 with two local
    /// entries end up as 2 to 1, 5 to 2, the locals 3 and 4, and 0 to 5.
    /// </summary>
    void resortAndInsAllActivityByTopId(List<ActivityItemData> staticActivity, List<ActivityItemData> dynamicActivity)
    {
        int finalOrder = 1;
        _titleItems = new Dictionary<int, GameObject>();
        _allActivitys = new List<ActivityItemData>();
        List<ActivityItemData> notStaticDynamicData = new List<ActivityItemData>();
        List<ActivityItemData> defaultDynamicDatas = new List<ActivityItemData>();
        // Without server entries the local list is used as is and keeps the order numbers it was
        // given at creation.
        if (dynamicActivity == null || dynamicActivity.Count == 0)
        {
            _allActivitys.AddRange(staticActivity);
        }
        else
        {
            for (int i = 0; i < dynamicActivity.Count; i++)
            {
                var dData = dynamicActivity[i];
                if (dData.id2 > 0)
                {
                    notStaticDynamicData.Add(dData);
                }
                else
                {
                    defaultDynamicDatas.Add(dData);
                }
            }

            //非静态活动需要排序  
            notStaticDynamicData.Sort((a, b) =>
            {
                return a.id2 < b.id2 ? -1 : a.id2 > b.id2 ? 1 : 0;
            });

            for (int i = 0; i < notStaticDynamicData.Count; i++)
            {
                notStaticDynamicData[i].id2 = finalOrder++;  //指定动态活动id2
            }
            for (int i = 0; i < staticActivity.Count; i++)
            {
                staticActivity[i].id2 = finalOrder++;  //指定静态活动id2
            }
            for (int i = 0; i < defaultDynamicDatas.Count; i++)
            {
                defaultDynamicDatas[i].id2 = finalOrder++;   //指定后台未设置排序的id  
            }

            _allActivitys.AddRange(notStaticDynamicData);
            _allActivitys.AddRange(staticActivity);
            _allActivitys.AddRange(defaultDynamicDatas);
        }

        // 生成Item  
        for (int i = 0; i < _allActivitys.Count; i++)
        {
            // One title object per activity, keyed by activity id so that checkOntItem can find
            // it.
            GameObject titleItem = ActivityTitleItemCtrl.Show(_allActivitys[i], titleGrid);
            // Asks the UIGrid to lay out its children again after items are added.
            titleGrid.GetComponent<UIGrid>().repositionNow = true;
            _titleItems.Add(_allActivitys[i].id, titleItem);

        }
    }

    /// <summary>
    /// Ascending comparison on activity id.
    /// </summary>
    private int sortByActivityId(ActivityItemData a, ActivityItemData b)
    {
        return a.id < b.id ? -1 : a.id > b.id ? 1 : 0;

    }

    /// <summary>
    /// Sends a detail request for one server activity and passes the reply to the parser for its
    /// type. Types 1 to 12 each have a parser, and type 13 or any other value builds nothing. The
    /// content area was cleared before this call, so it stays empty until the reply arrives and
    /// also when no parser matches.
    /// </summary>
    private void OnClickDynamicActivity(bool isChecked, ActivityTitleItemCtrl titleCtrl, ActivityItemData data)
    {
        Dictionary<string, object> sendDataAct = new Dictionary<string, object>();
        sendDataAct.Add("activity_id", data.id);
        sendDataAct.Add("param", "0");
        DataHelper.GetInstance().SendDataAsync(2, 240, sendDataAct, true,
            (ushort m, ushort s, Dictionary<string, object> rst) =>
            {
                // The type value decides how the reply is read; each branch expects its own field
                // layout under ActivityDetail.
                if (data.type == 2) //砸金蛋
                {
                    getColorEggDataByDic(rst, data);
                }
                else if (data.type == 1) //签到
                {
                    getSignAwardDataByDic(rst, data);
                }
                else if (data.type == 3) //充值返利
                {
                    getRechrgeReturnDataByDic(rst, data);
                }
                else if (data.type == 4) //七天登陆
                {
                    getFirstPassLevelDataByDic(rst, data);
                }
                else if (data.type == 5) //累计消费量
                {
                    getTotalCostDataByDic(rst, data);
                }
                else if (data.type == 6) //累计充值金额限时返利
                {
                    getTotalRechargeLimitedDataByDic(rst, data);
                }
                else if (data.type == 7) //卡包
                {
                    getCardbagDataByDic(rst, data);
                }
                else if (data.type == 8) //每日首充活动
                {
                    getFirstRecharEverdayDataByDic(rst, data);
                }
                else if (data.type == 9) //特价卡拍卖
                {
                    getSpeaiclAtDataByDic(rst, data);
                }
                else if (data.type == 10) //超值礼包
                {
                    getSuperValueGiftDataByDic(rst, data);
                }
                else if (data.type == 11) //限时抢购 new 
                {
                    getLimitTimeBuyDataByDic(rst, data);
                }
                else if (data.type == 12) //探蓝趣屋 new 
                {
                    getTanLangQuWUyDic(rst, data);
                }
                else if (data.type == 13) // 结石开蛋 new
                {

                }
            }, null);
    }

    #region GetDicDataDeailed

    /// <summary>
    /// Every parser in this region follows the same pattern. ActivityDetail must be a dictionary,
    /// or a log line is written and nothing is shown. Activity_player gives the shared text, with a
    /// missing content falling back to an empty string. Each entry of Activity_award becomes one
    /// item for the panel.
    /// </summary>
    private void getColorEggDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        // The indexer throws if ActivityDetail is missing; the null check only covers a value that
        // is present but not a dictionary.
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        ColorEggCommonData commonData = new ColorEggCommonData(tempContent);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<ColorEggData> datasList = new List<ColorEggData>();
        // Each award entry must carry all eight fields below; a missing key or a non-integer value
        // throws and stops the panel.
        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;

            int awardNum = int.Parse(tempDic["num"].ToString());
            string levelName = tempDic["level_name"].ToString();
            int chapterId = int.Parse(tempDic["chapter_id"].ToString());
            int levelId = int.Parse(tempDic["level_id"].ToString());
            int awardLevel = int.Parse(tempDic["award_level"].ToString());
            string awardPath = tempDic["award_path"].ToString();
            int leftNum = int.Parse(tempDic["left_num"].ToString());
            int awardCanNum = int.Parse(tempDic["award_num"].ToString());

            // The constructor takes the parsed values in a different order from how they were
            // read.
            ColorEggData data = new ColorEggData(
                levelName,
                awardLevel,
                leftNum,
                awardCanNum,
                awardPath,
                chapterId,
                levelId,
                awardNum);
            datasList.Add(data);
        }
        ActivityColorEggsCtrl.Show(datasList, titleData, commonData, contentAnchor.transform);
    }

    /// <summary>
    /// Builds the sign-in boxes. Each Activity_award key is a day number, and each entry is placed
    /// at a fixed screen position by order of arrival.
    /// </summary>
    private void getSignAwardDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }
        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        // Semicolon-separated list of days already claimed, for example "1;3".
        string tempGetAwardsIdsStr = temp_play.ContainsKey("get_award_ids") ? temp_play["get_award_ids"].ToString() : string.Empty;
        // is_get_today defaults to 0 when absent.
        int tempIsGetToday = temp_play.ContainsKey("is_get_today") ? int.Parse(temp_play["is_get_today"].ToString()) : 0;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        SignCommonData commonData = new SignCommonData(tempGetAwardsIdsStr, tempIsGetToday, tempContent);

        // An empty id string splits into one empty element, which matches no day.
        string[] tempHasSignIds = tempGetAwardsIdsStr.Split(';');

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<SignBoxData> datasList = new List<SignBoxData>();
        int temp = 1;
        // Seven fixed positions, so at most seven award entries can be placed before the index
        // runs past the array.
        Vector3[] tempPoss =
        {
            new Vector3(0, 140, 0),
            new Vector3(177, 101,0),
            new Vector3(251, -33, 0),
            new Vector3(94, -87, 0),
            new Vector3(-72, -89, 0),
            new Vector3(-230,-34,0),
            new Vector3(-187, 100, 0),
        };
        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;


            int currDay = int.Parse(item.Key);

            List<AwardData> tempAwards = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "award");
            // temp++ yields the entry's number n and leaves temp at n + 1, so tempPoss[temp - 2]
            // is index n - 1. The first entry gets number 1 and position 0, and the seventh gets
            // number 7 and position 6.
            SignBoxData data = new SignBoxData(tempAwards, currDay, temp++, tempPoss[temp - 2], hasSignThis(tempHasSignIds, currDay));
            datasList.Add(data);
        }

        ActivitySignBoxCtrl.Show(datasList, titleData, contentAnchor.transform, commonData);

    }

    /// <summary>
    /// A day counts as signed only on an exact string match with its number: with "1;3", day 3 is
    /// true and day 2 is false. A null or empty array gives false.
    /// </summary>
    private bool hasSignThis(string[] hasSignIdStr, int currId)
    {
        if (hasSignIdStr != null && hasSignIdStr.Length > 0)
        {
            for (int i = 0; i < hasSignIdStr.Length; i++)
            {
                if (hasSignIdStr[i].Equals(currId.ToString()))
                {
                    return true;
                }
            }

            return false;
        }
        return false;
    }
    /// <summary>
    /// Builds recharge-return rows, numbered from 1 by order of arrival. Each entry needs all ten
    /// fields read below.
    /// </summary>
    private void getRechrgeReturnDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;
        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }
        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;

        RechargeReturnCommonData commonData = new RechargeReturnCommonData(tempContent);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<RechargeReturnData> datasList = new List<RechargeReturnData>();

        int temp = 1;
        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;
            string goodsid = tempDic["goods_id"].ToString();
            int rate = int.Parse(tempDic["return_rate"].ToString());
            int returnNum = int.Parse(tempDic["return_num"].ToString());
            int leftNum = int.Parse(tempDic["left_num"].ToString());
            int retrunYuanbao = int.Parse(tempDic["return_yuanbao_num"].ToString());
            string goodsTitle = tempDic["goods_title"].ToString();
            string goodsIcon = tempDic["goods_icon"].ToString();
            string goodsLabel = tempDic["goods_label"].ToString();
            int allGetNum = int.Parse(tempDic["all_get_num"].ToString());
            int recharge = int.Parse(tempDic["money_price"].ToString());

            RechargeReturnData data = new RechargeReturnData(temp++, goodsid, goodsTitle, goodsIcon, goodsLabel,
                rate, returnNum, leftNum, retrunYuanbao, allGetNum, recharge);


            datasList.Add(data);
        }

        RechargeReturnCtrl.Show(datasList, titleData, commonData, contentAnchor.transform);
    }

    /// <summary>
    /// Builds level-pass reward rows. An entry counts as claimed only when is_get is exactly 1.
    /// </summary>
    private void getFirstPassLevelDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        FirstPassCommData commonData = new FirstPassCommData(tempContent);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<FirstPassData> datasList = new List<FirstPassData>();

        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;

            int awardId = int.Parse(tempDic["award_id"].ToString());
            int numReWard = int.Parse(tempDic["num"].ToString());
            string levelName = tempDic["level_name"].ToString();
            int tempChapterId = int.Parse(tempDic["chapter_id"].ToString());
            int tempLevelId = int.Parse(tempDic["level_id"].ToString());
            string tempAwardPath = tempDic["award_path"].ToString();
            bool tempIsGet = int.Parse(tempDic["is_get"].ToString()) == 1;

            // The rewards are read from the entry's award field and passed along with the row's
            // own values.
            List<AwardData> tempARewards = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "award");
            FirstPassData data = new FirstPassData(awardId, levelName, tempChapterId, tempLevelId, numReWard, tempARewards, tempIsGet, tempAwardPath);
            datasList.Add(data);

        }
        FirstPassLevelCtrl.Show(datasList, titleData, commonData, contentAnchor.transform);
    }

    /// <summary>
    /// Builds consumption-reward rows. Each carries the needed and current amounts, plus is_get and
    /// order_num passed on as integers.
    /// </summary>
    private void getTotalCostDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        TotalCostCommonData commonData = new TotalCostCommonData(tempContent);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<TotalCostData> datasList = new List<TotalCostData>();

        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;
            int awardId = int.Parse(tempDic["award_id"].ToString());
            List<AwardData> tempAwards = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "award");
            string resource_name = tempDic["resource_name"].ToString();
            int needCount = int.Parse(tempDic["need_cost_num"].ToString());
            int currCount = int.Parse(tempDic["cost_count_num"].ToString());
            int isGet = int.Parse(tempDic["is_get"].ToString());
            int order_num = int.Parse(tempDic["order_num"].ToString());

            TotalCostData data = new TotalCostData(tempAwards,
                resource_name,
                currCount,
                needCount,
                awardId,
                isGet,
                order_num);

            datasList.Add(data);

        }
        TotalCostCtrl.Show(datasList, titleData, contentAnchor.transform, commonData);
    }

    /// <summary>
    /// Same layout as the consumption reward, but it reads the needed and reached recharge amounts.
    /// </summary>
    private void getTotalRechargeLimitedDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        LimitTimeTRechargeCommonData commonData = new LimitTimeTRechargeCommonData(tempContent);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<LimitTimeTRechargeData> datasList = new List<LimitTimeTRechargeData>();

        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;
            int awardId = int.Parse(tempDic["award_id"].ToString());
            List<AwardData> tempAwards = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "award");
            int needCount = int.Parse(tempDic["need_charge_yuanbao"].ToString());
            int currCount = int.Parse(tempDic["charge_yuanbao_num"].ToString());
            int isGet = int.Parse(tempDic["is_get"].ToString());
            int order_num = int.Parse(tempDic["order_num"].ToString());

            LimitTimeTRechargeData data = new LimitTimeTRechargeData(awardId,
                tempAwards,
                needCount,
                currCount,
                isGet,
                order_num);

            datasList.Add(data);

        }
        LimitTimeTRechargeCtrl.Show(datasList, titleData, contentAnchor.transform, commonData);
    }

    /// <summary>
    /// Shows the card-pack panel from the first Activity_award entry only; the loop breaks after
    /// one pass, so later entries are ignored and an empty award dictionary shows nothing.
    /// </summary>
    private void getCardbagDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {

        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        CardBagCommonData commonData = new CardBagCommonData(tempContent);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;

        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;

            int kabaoId = int.Parse(tempDic["kabao_id"].ToString());
            // Three separate award lists come from the award_card, dan_cost and shi_cost fields of
            // the same entry.
            List<AwardData> tempAwards = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "award_card");
            List<AwardData> tempCostAwards = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "dan_cost");
            List<AwardData> tempCostAwards_2 = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "shi_cost");
            int isGetOver = int.Parse(tempDic["is_get_over"].ToString());

            string imgPath = tempDic["source_path_1"].ToString();
            string imgPath2 = tempDic["source_path_2"].ToString();
            string imgPath3 = tempDic["source_path_3"].ToString();

            int needShiLianCount = int.Parse(tempDic["need_shilian_count"].ToString());

            // The second image path is passed before the first, in the order the constructor takes
            // them.
            CardBagData data = new CardBagData(kabaoId,
                needShiLianCount,
                tempAwards,
                imgPath2,
                imgPath,
                imgPath3,
                tempCostAwards,
                tempCostAwards_2);

            // Unlike most panels here, this one is also given the scene itself.
            ActivityCardBagCtrl.Show(titleData, contentAnchor.transform, commonData, data, this);
            break;
        }
    }


    /// <summary>
    /// Only the shared text is read; Activity_award is not used for this type.
    /// </summary>
    private void getSpeaiclAtDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;

        SpecialActivityData commonData = new SpecialActivityData(tempContent);

        SpecialActivityCtrl.Show(titleData, commonData, contentAnchor.transform);
    }

    /// 
    /// 每日首充活动数据处理
    /// 

    private void getFirstRecharEverdayDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        // hasRecharge and hasGetAwards are required here and count as true only when equal to "1".
        // The preview awards come from the player dictionary, not from Activity_award.
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;

        bool tempHasRecharge = temp_play["hasRecharge"].ToString() == "1";
        bool tempHasGetAwards = temp_play["hasGetAwards"].ToString() == "1";
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        List<AwardData> tempAwards = AwardSystem.PreviewAwardsByNetRst(temp_play, false, "awards_yl");

        RechargeEverdayData commonData = new RechargeEverdayData(tempHasRecharge, tempHasGetAwards, tempContent, tempAwards);

        FirstRechargeEverdayCtrl.Show(titleData, contentAnchor.transform, commonData);
    }

    /// <summary>
    /// Every player field is optional and falls back to an empty string or false. The recharge flag
    /// is read from the key hasRechrge, spelled as it stands.
    /// </summary>
    private void getSuperValueGiftDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }
        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        string helpInfo = temp_play.ContainsKey("helpInfo") ? temp_play["helpInfo"].ToString() : string.Empty;
        bool tempHasRecharge = temp_play.ContainsKey("hasRechrge") ? temp_play["hasRechrge"].ToString() == "1" : false;
        bool tempHasGetAwards = temp_play.ContainsKey("hasGetAwards") ? temp_play["hasGetAwards"].ToString() == "1" : false;

        SuperValueGiftCommonData commonData = new SuperValueGiftCommonData(tempContent, helpInfo, tempHasRecharge, tempHasGetAwards);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<SuperValueGiftItemData> datasList = new List<SuperValueGiftItemData>();

        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;
            List<AwardData> tempAwards = AwardSystem.PreviewAwardsByNetRst(tempDic, false, "award_yl");
            string title = tempDic["title"].ToString();
            int currRecharge = int.Parse(tempDic["curr_recharge"].ToString());
            int needRecharge = int.Parse(tempDic["need_recharge"].ToString());
            // The row id is the Activity_award key, so each key must parse as an integer.
            int id = int.Parse(item.Key);
            SuperValueGiftItemData data = new SuperValueGiftItemData(tempAwards, title, needRecharge, currRecharge, id);
            datasList.Add(data);
        }
        SuperValueGiftCtrl.Show(titleData, commonData, contentAnchor.transform, datasList);
    }

    #region 限时抢购 new//

    /// <summary>
    /// Builds limited-purchase rows keyed by their Activity_award key. The remaining count is the
    /// maximum minus what the player has bought: maxBuyCount 5 and hadBuyCount 2 give 3.
    /// </summary>
    private void getLimitTimeBuyDataByDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;

        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play = temp_dic["Activity_player"] as Dictionary<string, object>;
        string tempContent = temp_play.ContainsKey("content") ? temp_play["content"].ToString() : string.Empty;
        LimitTimeBuyCommonData commonData = new LimitTimeBuyCommonData(tempContent);

        Dictionary<string, object> temp_award = temp_dic["Activity_award"] as Dictionary<string, object>;
        List<LimitTimeBuyItemData> datasList = new List<LimitTimeBuyItemData>();

        foreach (KeyValuePair<string, object> item in temp_award)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;

            LimitTimeBuyItemData newData = new LimitTimeBuyItemData();
            newData.Id = int.Parse(item.Key);
            int tempMyHadBuyCount = int.Parse(tempDic["hadBuyCount"].ToString());
            newData.MaxBuyCount = int.Parse(tempDic["maxBuyCount"].ToString());
            newData.CurBuyCount = newData.MaxBuyCount - tempMyHadBuyCount;


            // Only the first parsed cost is kept, so costStr must yield at least one entry.
            List<AwardData> tempCostDatas = AwardSystem.GetAwardListByTypeIdAndNum(tempDic["costStr"].ToString());

            newData.CostData = tempCostDatas[0];
            newData.BoxAwards = AwardSystem.PreviewAwardsByNetString(tempDic["awardStr"].ToString(), true);

            datasList.Add(newData);
        }
        LimitTimeBuyCtrl.Show(datasList, titleData, commonData, contentAnchor.transform);
    }

    #endregion

    #region 幸运抽奖
    /// <summary>
    /// Reads a ranking from Activity_award and round settings from Activity_player. The player's
    /// own row is kept separately, and rows ranked 1 to 3 go into topList in the order they arrive,
    /// not sorted by rank.
    /// </summary>
    private void getTanLangQuWUyDic(Dictionary<string, object> dic, ActivityItemData titleData)
    {
        Dictionary<string, object> temp_dic = dic["ActivityDetail"] as Dictionary<string, object>;
        if (temp_dic == null)
        {
            Debug.Log("No Detail");
            return;
        }

        Dictionary<string, object> temp_play_state = temp_dic["Activity_award"] as Dictionary<string, object>;

        List<LuckyChouJiangItemData> topList = new List<LuckyChouJiangItemData>();
        LuckyChouJiangItemData currItemData = null;
        foreach (var item in temp_play_state)
        {
            Dictionary<string, object> tempDic = item.Value as Dictionary<string, object>;
            int tempPlayId = int.Parse(tempDic["player_id"].ToString());
            int tempRank = int.Parse(tempDic["rank"].ToString());
            string tempName = tempDic["player_name"].ToString();
            int tempJifen = int.Parse(tempDic["jifen"].ToString());
            string tempAwardStr = tempDic["award"].ToString();

            List<AwardData> tempAwards = null;
            // A blank or whitespace-only award string leaves the row's awards null instead of
            // parsing it.
            if (!string.IsNullOrEmpty(tempAwardStr.Trim()))
            {
                tempAwards = AwardSystem.GetAwardListByTypeIdAndNum(tempAwardStr);
            }

            LuckyChouJiangItemData tempData = new LuckyChouJiangItemData(tempPlayId, tempRank, tempName, tempJifen, tempAwards);

            // If no row matches the player's id, currItemData stays null.
            if (RoleData.Own().PlayerID == tempData.playerId)
            {
                currItemData = tempData;
            }
            if (tempData.rank >= 1 && tempData.rank <= 3)
            {
                topList.Add(tempData);
            }
        }

        Dictionary<string, object> temp_arg = temp_dic["Activity_player"] as Dictionary<string, object>;
        string bAwardstr = temp_arg.ContainsKey("b_awards") ? temp_arg["b_awards"].ToString() : string.Empty;
        List<AwardData> bDatas = AwardSystem.GetAwardListByTypeIdAndNum(bAwardstr);

        string content = temp_arg.ContainsKey("content") ? temp_arg["content"].ToString() : string.Empty;
        string orderNeed = temp_arg.ContainsKey("cost") ? temp_arg["cost"].ToString() : string.Empty;
        List<AwardData> orderDatas = AwardSystem.GetAwardListByTypeIdAndNum(orderNeed);

        AwardData costData = null;
        // The cost is kept only when the cost string parses to exactly one entry; otherwise
        // costData stays null.
        if (orderDatas != null && orderDatas.Count == 1)
        {
            costData = orderDatas[0];
        }

        // Each absent counter falls back to -1, which keeps it apart from a real count of 0.
        int rest_time = temp_arg.ContainsKey("reset_time") ? int.Parse(temp_arg["reset_time"].ToString()) : -1;
        int openTime = temp_arg.ContainsKey("open_b_count_temp") ? int.Parse(temp_arg["open_b_count_temp"].ToString()) : -1;
        int getCount = temp_arg.ContainsKey("get_count") ? int.Parse(temp_arg["get_count"].ToString()) : -1;
        int getJiFen = temp_arg.ContainsKey("get_jifen") ? int.Parse(temp_arg["get_jifen"].ToString()) : -1;

        LuckyChouJiangCommonData commonData = new LuckyChouJiangCommonData(content, currItemData, costData,
            rest_time, getCount, openTime, getJiFen, bDatas);

        LuckyChouJiangCtrl.show(topList, titleData, commonData, contentAnchor.transform);
    }
    #endregion

    #endregion

    #endregion
}
