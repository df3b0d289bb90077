/*
 * Shows and drives the description panel for one equipment hang-up task. The flow reads that
 * task's entry from a server result dictionary, works out its state from VIP level, unlock window
 * and end time, and passes the state to three child controllers (normal, unlock, get-award). Five
 * card slots in _currCmList feed two bonuses: the camp requirement check and the fight-power
 * ratio. Those bonuses set the reward count label. Show must create the instance first, because it
 * sets _addDepth and _titleCtrl before the first initAndRefresh. Picker choices and shortcut
 * choices both end in refreshUIWhenChanedGroupCard, and OnClickBeginTask sends the slots and
 * bonuses through nomalCtrl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expected as a component on the EquipHangUpDesc prefab that Show loads; the public widget fields
/// are wired in that prefab.
/// </summary>
public class EquipHangUpDescCtrl : MonoBehaviour
{
    public EquipHangUpNomalCtrl nomalCtrl;
    public EquipHangUpUnLockCtrl unLockCtrl;
    public EquipHangUpGetAwardCtrl getAwardCtrl;

    public UILabel title;
    public UILabel desc;
    public UILabel time;

    public UILabel shouyiTitle;
    public UILabel shouyiNumLabel;
    public UILabel btnChooseTypeLabel;

    public UILabel addTitle;
    public UILabel addDesc;

    public UILabel btnShortCutChooseCardLabel;
    public UILabel btnBeginTaskLabel;

    public GameObject chooseTypeCostAnchor;
    public Transform chooseCardFrameAnchor;
    public UIGrid cardsItemAnchor;

    public Transform getEquipAnchor;

    public GameObject btnChooseType;

    public GameObject equipTypeGo;
    public UIGrid nomalAwardAnchor;

    public GameObject effect;

    public Transform shortChooseFrameAnchor;

    /// <summary>
    /// Base NGUI depth offset given to every child widget this panel creates. Children layer above
    /// it, for example +10 for the type icon and +40 for the type description popup.
    /// </summary>
    private int _addDepth;
    private EquipHangUpTitleItemCtrl _titleCtrl = null;

    private ChooseEquipTypeItemCtrl _itemCtrl;

    /// <summary>
    /// Set only when the result contains this task id; all three child controllers and the
    /// begin-task request use it.
    /// </summary>
    private int _currTaskId;
    /// <summary>
    /// Pending award type chosen in the type picker. 0 means keep the server default. It is sent
    /// with the begin-task request and reset to 0 by RefreshUIByNst.
    /// </summary>
    private int _currChooseAwardType = 0;
    private CurrEquipHangUpTaskStatus _currStatus;
    private int _unLockNeedVip;
    /// <summary>
    /// Server end timestamp of the running task. GetCurrStatus treats 0 as not started, and
    /// SetCurUIStatus passes the value to the get-award controller.
    /// </summary>
    private int _endTime;
    /// <summary>
    /// True only while the picked award type differs from the default, which means the choose cost
    /// applies. Cleared on each RefreshUIByNst.
    /// </summary>
    private bool _isneedCostChooseTypeCost = false;

    /// <summary>
    /// Base reward count from awards_num. refreshUIWhenChanedGroupCard reuses it to rebuild the
    /// label after slot changes.
    /// </summary>
    private int _baseEquipAwardNum;
    /// <summary>
    /// True when the task's is_rebrith_resource field is "0". It selects which type dictionary
    /// setGetAward uses and is sent with the begin-task request.
    /// </summary>
    private bool _curIsEquipType;

    private Dictionary<AwardItemUICtrl, int> _existAwardItemCtrl;

    /// <summary>
    /// Closure built by setGetAward. OnClickChooseType runs it, so the latest refresh decides what
    /// the choose-type button does.
    /// </summary>
    private CallBackVoid _onClickchooseType;

    private AwardItemUICtrl _chooseCostItem;

    /// <summary>
    /// Camp requirement row loaded from hungupcampadd.json by GetCurNeedCamp. It is null when the
    /// table or id is missing, which turns off the camp bonus and makes shortcuts fall back to
    /// fight order.
    /// </summary>
    private CampAddtion _currNeedCamp = null;
    /// <summary>
    /// First number from the "fight_add" field ("num1;num2"). It is the divisor offset in the fight
    /// ratio formula.
    /// </summary>
    private int _fightAddNum1;
    /// <summary>
    /// Second number from "fight_add". It is the ceiling the fight ratio approaches as total fight
    /// grows.
    /// </summary>
    private int _fightAddNum2;
    /// <summary>
    /// Result of the last IsCurrGroupHasAddtion run. Camp bonus values are sent and added only when
    /// it is true.
    /// </summary>
    private bool _currCampHasAddtion = false;
    /// <summary>
    /// Fight-power bonus percentage computed in refreshTaskAddAddtionUI. It is always sent with the
    /// begin-task request.
    /// </summary>
    private int _fightAdRatio = 0;

    /// <summary>
    /// Cards listed in all_pcids that can never be picked for this task. initCards rebuilds the
    /// list on every refresh.
    /// </summary>
    private List<CardModel> _baseExceptList = null;
    /// <summary>
    /// Slot index (0–4) to card widget. Widgets are created once and refreshed afterwards.
    /// </summary>
    private Dictionary<int, EquipHangUpAddCardItemCtrl> _existCardItem = null;
    private CardGroupModel _group;
    /// <summary>
    /// Five card slots; a null entry is an empty slot. Allocated lazily, and every bonus check and
    /// the begin-task request read from it.
    /// </summary>
    private CardModel[] _currCmList = null;

    private CommonChooseItemFrameCtrl _chooseShortTypeFrameCtrl;

    /// <summary>
    /// Numeric values match the "add_type" column of the camp config table.
    /// </summary>
    private enum CampAddType
    {
        TypeAddAwards = 1, //赏金
        TypeSubCd     = 2, //cd
    }

    /// <summary>
    /// Ids are sent as IdAndDescItemData ids and come back through the shortcut frame's callback.
    /// CardFirst is not offered in the menu; it is reached only from GrouoFirst when the camp type
    /// is 3.
    /// </summary>
    private enum ShortCutType
    {
        FightFirst = 1,
        GrouoFirst = 2,
        CardFirst = 3,
    }

    /// <summary>
    /// One row of the camp config. The meaning of campInfoParam depends on campType. Type 1 holds a
    /// camp value, type 2 a big-kind value, and type 3 a ';' list of card ids. Type 4 ignores it
    /// and requires female cards.
    /// </summary>
    private class CampAddtion
    {
        public CampAddType addType;
        public int addValue;
        public string campName;
        public int cardRebirthTime;

        public int campType;
        public string campInfoParam;
        public CampAddtion(CampAddType addType, int addValue, string campName, int cardRebirthTime ,int campType,string campInfoParam)
        {
            this.addType = addType;
            this.addValue = addValue;
            this.campName = campName;
            this.cardRebirthTime = cardRebirthTime;
            this.campType = campType;
            this.campInfoParam = campInfoParam;
        }
    }

    // Use this for initialization
	void Awake ()
	{
	    // Keeps these sections hidden until setGetAward and setChooseTypeCost decide whether to
	    // show them. Awake runs inside Instantiate, before Show sets any state.
	    equipTypeGo.SetActive(false);
	    nomalAwardAnchor.gameObject.SetActive(false);
	    btnChooseType.SetActive(false);
	}
	void Start () {

	}
	
	void Update () {
	
	}

    /// <summary>
    /// Refreshes from a new server result. After the panel itself, it also updates the linked title
    /// item, but only if that item still shows this task. In that case it copies lock, begin, award
    /// and remaining-time values from rst["all_task"][taskId], then redraws the item.
    /// </summary>
    public void RefreshUIByNst(Dictionary<string,object> rst,int taskId)
    {
        initAndRefresh(rst,taskId);
        if (_titleCtrl != null)
        {
            EquipHangUpTitleData data = _titleCtrl.GetCurData;
            if (data != null && data.id == _currTaskId)
            {
                if (rst.ContainsKey("all_task"))
                {
                    Dictionary<string,object> allTask = rst["all_task"] as Dictionary<string,object>;
                    if (allTask.ContainsKey(_currTaskId.ToString()))
                    {
                        Dictionary<string,object> defaultTask = allTask[_currTaskId.ToString()] as Dictionary<string, object>;
                        
                        // Each value must be present and numeric; int.Parse on a non-number throws
                        // a FormatException.
                        int isLock = int.Parse(defaultTask["is_lock"].ToString());
                        int canBegin = int.Parse(defaultTask["can_begin"].ToString());
                        int canGetAwards = int.Parse(defaultTask["can_get_awards"].ToString());
                        int leftTime = int.Parse(defaultTask["task_remain_time"].ToString());

                        data.isLock = isLock;
                        data.canBegin = canBegin;
                        data.canGetAwards = canGetAwards;
                        data.leftTime = leftTime;
                        _titleCtrl.RefreshUI();
                    }
                }
            }
        }
        // A fresh result drops any pending paid type change. The default type is then used unless
        // the player picks again.
        _isneedCostChooseTypeCost = false;
        _currChooseAwardType = 0;
    }

    /// <summary>
    /// Maps the times to a status and shows the matching child. With endTime 0 the task has not
    /// started. Enough VIP gives Nomal. Otherwise a nonzero unlock time opens a window of openDay
    /// days; for example, openTime 1000 and openDay 2 give 1000+172800=173800, so Nomal until the
    /// server time passes that and Lock after. With endTime set, the remaining time decides: InTask
    /// while positive, CanGetAwards at zero or below.
    /// </summary>
    public CurrEquipHangUpTaskStatus GetCurrStatus(int unlockNeedVip,int endTime,int openDay,int openTime,Dictionary<string,object> info )
    {
        int vip = RoleData.Own().vip;
        TimeSystem ts = TimeSystem.GetInstance();
        if (endTime == 0)
        {
            if (vip >= unlockNeedVip)
            {
                SetCurUIStatus(info,true,false,false,false);
                return CurrEquipHangUpTaskStatus.Nomal;
            }
            else
            {
                if (openTime == 0)
                {
                    SetCurUIStatus(info, false, true, false, false);
                    return CurrEquipHangUpTaskStatus.Lock;
                }
                else
                {
                    if (openTime + openDay*24*60*60 < ts.ServerTime)
                    {
                        SetCurUIStatus(info, false, true, false, false);
                        return CurrEquipHangUpTaskStatus.Lock;
                    }
                    else
                    {
                        SetCurUIStatus(info, true, false, false, false);
                        return CurrEquipHangUpTaskStatus.Nomal;
                    }
                }
            }
        }
        else
        {
            int leftTime = endTime - ts.ServerTime;
            if (leftTime <= 0)
            {
                SetCurUIStatus(info, false, false, true,false);
                return CurrEquipHangUpTaskStatus.CanGetAwards;
            }
            else
            {
                SetCurUIStatus(info, false, false, true, true);
                return CurrEquipHangUpTaskStatus.InTask;
            }
        }
    }

    /// <summary>
    /// All three children are refreshed on every call with their own visibility flag, so a state
    /// change also hides the views of the other states. It needs _currTaskId, _unLockNeedVip and
    /// _endTime set beforehand.
    /// </summary>
    private void SetCurUIStatus(Dictionary<string, object> info, bool isShowNomal,bool isShowUnlock,bool isShowGetAward ,bool isInTask)
    {
        
        nomalCtrl.RefreshUIByRst(info,_currTaskId,isShowNomal, _addDepth);
        unLockCtrl.RefreshUIByRst(info,_currTaskId,_unLockNeedVip,isShowUnlock,_addDepth);
        getAwardCtrl.RefreshUIByRst(info,_currTaskId,isShowGetAward,isInTask, _endTime,_addDepth);
    }

	/// <summary>
	/// Creates the panel under anchor with identity local position and scale, and raises every
	/// child's depth by addDepth. _addDepth and _titleCtrl must be assigned before initAndRefresh,
	/// because the card, type and cost widgets it creates use _addDepth.
	/// </summary>
	public static EquipHangUpDescCtrl Show(Dictionary<string,object> rst, int taskid,EquipHangUpTitleItemCtrl titleCtrl,Transform anchor,int addDepth)
    {
        GameObject prefab = Resources.Load(@"ScenePrefabs/Fengdi/EquipHangUpDesc") as GameObject;
        GameObject agO = Instantiate(prefab) as GameObject;
        Transform agT = agO.transform;
        agT.parent = anchor;
        agT.localPosition = Vector3.zero;
        agT.localScale = Vector3.one;
        Common.AddDepthOfChilds(agO, addDepth);
        EquipHangUpDescCtrl agCtrl = agO.GetComponent<EquipHangUpDescCtrl>();
        agCtrl._addDepth = addDepth;
        agCtrl._titleCtrl = titleCtrl;
	    agCtrl.initAndRefresh(rst,taskid);
        return agCtrl;
    }

    /// <summary>
    /// Reads the entry keyed by the task id string. Every listed field must exist in it, or the
    /// indexer throws. If the task is absent, the whole panel is hidden and no other state is
    /// changed.
    /// </summary>
    private void initAndRefresh(Dictionary<string,object> rst,int taskid)
    {
        if (rst.ContainsKey(taskid.ToString()))
        {
            //获取参数
            _currTaskId = taskid;
            Dictionary<string,object> taskInfo = rst[taskid.ToString()] as Dictionary<string,object>;
            string allEquipType = taskInfo["all_equip_type"].ToString();
            int defaultEquipType = int.Parse(taskInfo["equip_type"].ToString());
            int autoRefreshTime = int.Parse(taskInfo["auto_refresh_time"].ToString());
            int campAddId = int.Parse(taskInfo["camp_add_id"].ToString());
            string chooseCost = taskInfo["choose_cost"].ToString();
            string closeTime = taskInfo["close_time"].ToString();
            string costString = taskInfo["cost_string"].ToString();
            string desc = taskInfo["desc"].ToString();
            string name = taskInfo["name"].ToString();
            int openDay = int.Parse(taskInfo["open_day"].ToString());
            int openTime = int.Parse(taskInfo["unlock_time"].ToString());
            int timeContinued = int.Parse(taskInfo["time_continued"].ToString());
            int vipOpen = int.Parse(taskInfo["vip_open"].ToString());
            int awardsNum = int.Parse(taskInfo["awards_num"].ToString());
            string sAwardsNormal = taskInfo["s_awards_normal"].ToString();
            string cardsId = taskInfo["cards_id"].ToString();
            string fightAdd = taskInfo["fight_add"].ToString();
            // True when the field is the string "0". The value is later passed to setGetAward as
            // its isEquipType argument.
            bool isRebirthResource = taskInfo["is_rebrith_resource"].ToString() == "0";
            string allPcIds = taskInfo["all_pcids"].ToString();
            int taskState = int.Parse(taskInfo["task_state"].ToString());
            int endTime = int.Parse(taskInfo["end_time"].ToString());
            _endTime = endTime;
            title.text = name;
            this.desc.text = desc;
            shouyiTitle.text = Strings._(Strings.TaskShouYiTitle);
            btnChooseTypeLabel.text = Strings._(Strings.ChooseType);
            btnShortCutChooseCardLabel.text = Strings._(Strings.ChooseFast);
            btnBeginTaskLabel.text = Strings._(Strings.BeginTask);

            // Must be set before GetCurrStatus, because SetCurUIStatus passes _unLockNeedVip to
            // the unlock controller.
            _unLockNeedVip = vipOpen;
            //根据任务时间获取当前状态
            _currStatus = GetCurrStatus(vipOpen, endTime, openDay, openTime,taskInfo);
            
            // setTaskTime branches on _currStatus, so it has to run after the status is known.
            int leftTime = int.Parse(taskInfo["task_remain_time"].ToString());
            setTaskTime(timeContinued, leftTime);
            //上阵卡片
            initCards(cardsId,allPcIds);
            
            //阵容提示
            int taskAddRatio = SetTaskAddAddtion(campAddId,fightAdd);

            // Runs after initCards and SetTaskAddAddtion, so the label bonus reflects the slots
            // just loaded. Its arguments are a flag, the base reward count, the default type, the
            // type list, the normal awards string, the cost string and the combined bonus
            // percentage.
            setGetAward(isRebirthResource, awardsNum, defaultEquipType,allEquipType,sAwardsNormal, chooseCost,taskAddRatio);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    //剩余时间
    private void setTaskTime(int totalTime,int leftTime)
    {
        // Running or finished tasks get a live countdown. Any earlier coroutine is stopped by name
        // first, so only one updates the label.
        if (_currStatus == CurrEquipHangUpTaskStatus.InTask || _currStatus == CurrEquipHangUpTaskStatus.CanGetAwards)
        {
            StopCoroutine("Countdown");
            countDownTime(leftTime);
        }
        else
        {
            // Shows the full duration with whole hours and zero minutes and seconds. For example,
            // totalTime 8 gives "8:00:00".
            time.text = Strings._(Strings.TaskTime).Replace("#", totalTime + ":00:00");          
        }
    }

    private void countDownTime(int leftTime)
    {
        // Started by string name so that StopCoroutine("Countdown") elsewhere can stop it.
        StartCoroutine("Countdown", leftTime);
    }

    /// <summary>
    /// Updates the label once per second. With leftTime 3 it shows 3, 2, 1 and then ends after the
    /// decrement to 0. A negative start skips the loop and shows zero at the end. A start of 0
    /// shows 0 once and stops.
    /// </summary>
    IEnumerator Countdown(int leftTime)
    {
        string str = Strings._(Strings.TaskTime);
        while (leftTime >= 0)
        {
            time.text = str.Replace("#", TimeSystem.ConvertToTime(leftTime));
            leftTime--;
            if (leftTime <= 0)
            {
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
        time.text = str.Replace("#", TimeSystem.ConvertToTime(0));
    }

    /// <summary>
    /// Public restart of the countdown, for example with a new remaining time; any previous one is
    /// stopped by name.
    /// </summary>
    public void RefreshCountDown(int leftTime)
    {
        StopCoroutine("Countdown");
        StartCoroutine("Countdown",leftTime);
    }

    //赏金筹码
    private void setGetAward(bool isEquipType,int baseAwardNum,int curAwardType,string allEquipType,string awardsNomal,string chooseCost,int addRatio)
    {
        _curIsEquipType = isEquipType;
        setAwardNum(baseAwardNum,addRatio);
        _baseEquipAwardNum = baseAwardNum;
        equipTypeGo.SetActive(true);
        List<EquipTypeInfo> tobeChoosedType = new List<EquipTypeInfo>();
        Dictionary<int,EquipTypeInfo> dic = isEquipType ? EquipHelper.GetInstance().DicAllTypeInfo : EquipHelper.GetInstance().DicAllRebirthCostType;
        EquipTypeInfo equipType = null;
        if (dic.ContainsKey(curAwardType))
        {
            equipType = dic[curAwardType];
        }
        // Counts listed types other than the default, and only when the default was found. With
        // zero, the button shows a tip instead of the picker.
        int tobeChoosedCount = 0;
        if (isEquipType)
        {
            string[] allEquipTypeArray = allEquipType.Split(',');
            for (int i = 0; i < allEquipTypeArray.Length; i++)
            {
                if (!string.IsNullOrEmpty(allEquipTypeArray[i]))
                {
                    int type = int.Parse(allEquipTypeArray[i]);
                    if (dic.ContainsKey(type))
                    {
                        EquipTypeInfo ei = dic[type];
                        tobeChoosedType.Add(ei);
                        if (equipType != null && ei.type != equipType.type)
                        {
                            tobeChoosedCount++;
                        }
                    }
                }
            }
        }
        EquipTypeInfo currChooseType = null;
        if (equipType != null)
        {
            // A copy that the icon's click closure shows. The picker callback replaces it, so
            // tapping the icon after a pick describes the picked type.
            currChooseType = new EquipTypeInfo(equipType.type, equipType.name, equipType.desc, equipType.img);
            // The icon widget is created once and reused by later refreshes. Its click closure
            // keeps the currChooseType captured at creation.
            if (_itemCtrl == null)
            {
                _itemCtrl = ChooseEquipTypeItemCtrl.Show(getEquipAnchor, _addDepth + 10, Vector3.zero, 0, equipType, typeInfo =>
                {
                    EquipTypeDescCtrl.Show(currChooseType, _addDepth + 40);
                },true);
            }
            else
            {
                _itemCtrl.Refresh(equipType);
            }
        }

        // The button is offered only for the equipment-type case and only before the task starts.
        bool isShowBtnChoose = isEquipType &&_currStatus != CurrEquipHangUpTaskStatus.InTask&& _currStatus != CurrEquipHangUpTaskStatus.CanGetAwards;
        setChooseTypeCost(isShowBtnChoose,chooseCost, () =>
        {
            if (tobeChoosedCount > 0)
            {
                EquipHangUpChooseEquipTypeCtrl.Show(tobeChoosedType, typeInfo2 =>
                {
                    currChooseType = typeInfo2;
                    // Picking a type other than the default marks a pending paid change and plays
                    // the effect. Picking the default again clears the pending change.
                    if (typeInfo2.type != equipType.type)
                    {
                        playEffect();
                        _currChooseAwardType = typeInfo2.type;
                        _isneedCostChooseTypeCost = true;
                    }
                    else
                    {
                        _currChooseAwardType = 0;
                        _isneedCostChooseTypeCost = false;
                    }
                    if (_itemCtrl != null)
                    {
                        _itemCtrl.Refresh(typeInfo2);
                    }
                });
            }
            else
            {
                // Shown when the list has no type other than the current default.
                AlertManager.ShowMini(Strings._(Strings.ChooseEquipTypeTip));
            }
            
        });
    }

    //刷新奖励数
    private void setAwardNum(int baseNum,int addNumRatio)
    {
        // Base count plus the bonus amount when a ratio is set. For example, base 10 and ratio 30
        // give 10*30/100 = 3, so the label reads "X10(+3)" inside an NGUI color tag closed by [-].
        // A ratio of 0 leaves just "X10".
        shouyiNumLabel.text = "X" + baseNum;
        if (addNumRatio != 0)
        {
            shouyiNumLabel.text = shouyiNumLabel.text + "[ADFF94]" + "(+" + Common.RoundFloat((float)baseNum * (float)addNumRatio / 100.0f, 0) + ")" + "[-]";
        }
       
    }

    //刷新消耗筹码
    private void setChooseTypeCost(bool isShowBtnChoose, string costStr, CallBackVoid OnClickChooseType)
    {
        // The callback is stored even when the button is hidden, so OnClickChooseType always runs
        // the latest one.
        _onClickchooseType = OnClickChooseType;
        // Only the first parsed cost entry is shown. An empty or unparsable cost string hides the
        // button.
        List<AwardData> costList = AwardSystem.PreviewAwardsByNetString(costStr, false);
        if (costList == null || costList.Count == 0||!isShowBtnChoose)
        {
            btnChooseType.SetActive(false);
        }
        else if(isShowBtnChoose)
        {
            if (_chooseCostItem != null)
            {
                _chooseCostItem.RefreshAwardItemByData(costList[0]);
            }
            else
            {
                GameObject costGO = AwardItemUICtrl.ShowCost(costList[0], chooseTypeCostAnchor, Vector3.zero, _addDepth);
                _chooseCostItem = costGO.GetComponent<AwardItemUICtrl>();
            }
            btnChooseType.SetActive(true);
        }
    }

    /// <summary>
    /// Runs the callback stored by the last setChooseTypeCost and does nothing when none is stored.
    /// </summary>
    private void OnClickChooseType()
    {
        if (_onClickchooseType != null)
        {
            _onClickchooseType();
        }
    }

    //开始任务
    private void OnClickBeginTask()
    {
        // Joins the five slot pcIds with commas; for example, pcIds 11 to 15 give
        // "11,12,13,14,15". Any empty slot shows a tip and sends nothing, so all slots must be
        // filled.
        string cardPcIds = string.Empty;
        for (int i = 0; i < _currCmList.Length; i++)
        {
            if (!string.IsNullOrEmpty(cardPcIds))
            {
                cardPcIds += ",";
            }
            if (_currCmList[i] == null)
            {
                cardPcIds += 0;
                AlertManager.ShowMini(Strings._(Strings.BeginTaskErr_3));
                return;
            }
            else
            {
                cardPcIds += _currCmList[i].pcId;
            }
        }
        int campAddType = 0;
        int campAddValue = 0;
        int fightAdd = 0;
        // Camp type and value are sent only when the current slots meet the requirement; otherwise
        // both go as 0.
        if (_currCampHasAddtion)
        {
            campAddType = (int)_currNeedCamp.addType;
            campAddValue = _currNeedCamp.addValue;
        }
        fightAdd = _fightAdRatio;
        
        nomalCtrl.OnClickBeginTask(_currTaskId, _currChooseAwardType,campAddType , campAddValue, fightAdd, cardPcIds,_curIsEquipType);
    }

    //任务增幅
    private int SetTaskAddAddtion(int camp_add_id,string fightAdd)
    {
        // Loads the camp row, parses "fight_add", then computes the bonus. The camp percentage is
        // added only for the reward-type camp when met. For example, a fight ratio of 12 plus a
        // met reward camp of 20 returns 32, which setGetAward uses as the label's percentage.
        addTitle.text = Strings._(Strings.TaskAddTitle);
        CampAddtion campAddtion = GetCurNeedCamp(camp_add_id);
        _currNeedCamp = campAddtion;
        if (!string.IsNullOrEmpty(fightAdd))
        {
            // Empty parts keep the previous values of _fightAddNum1 and _fightAddNum2. An empty
            // field skips parsing entirely.
            string[] fightAddArray = fightAdd.Split(';');
            if (fightAddArray.Length > 0)
            {
                if (!string.IsNullOrEmpty(fightAddArray[0]))
                {
                    _fightAddNum1 = int.Parse(fightAddArray[0]);
                }
            }
            if (fightAddArray.Length > 1)
            {
                if (!string.IsNullOrEmpty(fightAddArray[1]))
                {
                    _fightAddNum2 = int.Parse(fightAddArray[1]);
                    
                }
                
            }
        }
        int baseEquipAwardNum = refreshTaskAddAddtionUI();
        if (_currNeedCamp != null && _currNeedCamp.addType == CampAddType.TypeAddAwards && _currCampHasAddtion)
        {
            baseEquipAwardNum += _currNeedCamp.addValue;
        }
        return baseEquipAwardNum;  
    }

    //刷新增幅提示
    private int refreshTaskAddAddtionUI()
    {
        string campDesc = string.Empty;
        _currCampHasAddtion = IsCurrGroupHasAddtion(_currNeedCamp);       
        if (_currNeedCamp != null)
        {
            string campName = _currNeedCamp.campName;
            string campColor = "[ADFF94]";
            if (!_currCampHasAddtion)
            {
                campColor = "[808080]";
            }
            // The reward-type camp uses the ShouYi string and the time-type camp uses TimeSub. In
            // both, # is replaced by the value with a percent sign.
            string campAdd = _currNeedCamp.addType == CampAddType.TypeAddAwards ? campColor + Strings._(Strings.ShouYi).Replace("#", _currNeedCamp.addValue+"%") + "[-]" : campColor + Strings._(Strings.TimeSub).Replace("#", _currNeedCamp.addValue+"%") + "[-]";
            campDesc = campDesc + campName + "  " + campAdd;
        }
        string fightDesc = string.Empty;
        int totalFight = 0;
        if (_currCmList != null)
        {
            for (int i = 0; i < _currCmList.Length; i++)
            {
                if (_currCmList[i] != null)
                {
                    totalFight += _currCmList[i].fightWithoutGroup;
                }
            }
        }
        // The ratio rises toward num2 as total fight grows. For example, num1 10000, num2 30 and
        // total 10000 give 30*10000/20000 = 15, so 15%.
        _fightAdRatio = (int)Common.RoundFloat((float) (_fightAddNum2*totalFight)/(totalFight + _fightAddNum1), 0);
        string tempColor = "[808080]";
        if (_fightAdRatio > 0)
        {
            tempColor = "[ADFF94]";
        }
        string fightAdd = _fightAdRatio + "%";
        // In the template, $ becomes the total fight, # the color tag, and * the percentage.
        fightDesc = fightDesc +"  "+ Strings._(Strings.TaskAddDesc).Replace("$",totalFight+" ").Replace("#",tempColor).Replace("*",fightAdd) + "[-]";
        addDesc.text = campDesc + fightDesc;
        return _fightAdRatio;
    }

    /// <summary>
    /// Loads the slots and excluded cards from the comma lists. Position i in curPcids maps to slot
    /// i, and 0 empties that slot. Slots past the end of the list, or all slots when the list is
    /// empty, keep their earlier cards. Slot widgets are then created or refreshed, with adding
    /// disabled once the task runs.
    /// </summary>
    private void initCards(string curPcids,string exceptPcids)
    {
        if (_currCmList == null)
        {
            _currCmList = new CardModel[5];
        }
        if (_existCardItem == null)
        {
            _existCardItem = new Dictionary<int, EquipHangUpAddCardItemCtrl>();
        }
        if (_baseExceptList == null)
        {
            _baseExceptList = new List<CardModel>();
        }
        _baseExceptList.Clear();
        //排除卡片预处理
        if (!string.IsNullOrEmpty(exceptPcids))
        {
            // Ids of 0 are skipped; each other id is parsed and looked up among owned cards.
            string[] exceptPcidsArray = exceptPcids.Split(',');
            CardSystem cInstace = CardSystem.GetInstance();
            for (int i = 0; i < exceptPcidsArray.Length; i++)
            {
                int exceptPcId = int.Parse(exceptPcidsArray[i]);
                if (exceptPcId != 0)
                {
                    CardModel m = cInstace.GetOwnCardByPCId(exceptPcId);
                    // GetOwnCardByPCId may yield a card not owned; it is added as returned.
                    // The list is rebuilt from the server result on each refresh.
                    _baseExceptList.Add(m);
                }
            }
        }
        
        //卡片预处理
        if (!string.IsNullOrEmpty(curPcids))
        {
            string[] currPcidsArray = curPcids.Split(',');
            CardSystem cInstace = CardSystem.GetInstance();
            for (int i = 0; i < currPcidsArray.Length; i++)
            {
                int pcId = int.Parse(currPcidsArray[i]);
                if (pcId != 0)
                {
                    CardModel m = cInstace.GetOwnCardByPCId(pcId);
                    _currCmList[i] = m;
                }
                else
                {
                    _currCmList[i] = null; 
                }
            }
        }

        List<EquipHangUpAddCardData> cardDatas = new List<EquipHangUpAddCardData>();
        for (int i = 0; i < 5; i++)
        {
            EquipHangUpAddCardData data = new EquipHangUpAddCardData(i,_currCmList[i]);
            cardDatas.Add(data);
        }
        Transform anchor = cardsItemAnchor.transform;
        bool canAdd = _currStatus != CurrEquipHangUpTaskStatus.InTask && _currStatus != CurrEquipHangUpTaskStatus.CanGetAwards;
        for (int i = 0; i < cardDatas.Count; i++)
        {
            if (_existCardItem.Count > i)
            {
                _existCardItem[i].Refresh(cardDatas[i].cm,canAdd);
            }
            else
            {
                // The slot index is passed back through the callback, so the picker result goes to
                // the right slot.
                EquipHangUpAddCardItemCtrl ctrl = EquipHangUpAddCardItemCtrl.Show(anchor, cardDatas[i], _addDepth, index => OnClickAddCard(index), canAdd);
                _existCardItem[i] = ctrl;
            }
        }
        // Lays out newly created slot widgets in the grid.
        cardsItemAnchor.Reposition();
    }

    //点击卡片
    private void OnClickAddCard(int index)
    {
        // The list starts with a null "empty" entry and is capped at 50 entries, the null
        // included. The highest-fight cards are kept because the list is already sorted.
        List<CardModel> toShow = GetCardsCanBeChoose();
        int maxRange = 50;
        if (toShow.Count > maxRange)
        {
            toShow.RemoveRange(50, toShow.Count - 50);
        }
        MaterialsCardsCtrl.ShowMaterialCards(toShow, chooseCardFrameAnchor, 560, Strings._(Strings.ChooseCard),
            (loadCtrl, closeCtrl, itemCtrl) => OnSelectCardSuccess(loadCtrl, closeCtrl, itemCtrl,index),
            OnInitToBeSelectItem);
        
    }

    /// <summary>
    /// 获取当前可供选择的卡牌
    /// </summary>
    /// <param name="ignoreCurrList">是否忽略当期已阵列卡牌</param>
    /// <returns></returns>
    private List<CardModel> GetCardsCanBeChoose(bool ignoreCurrList = false)
    {
        // The leading null lets the player clear a slot; OnSelectCardSuccess and
        // OnInitToBeSelectItem treat it as the empty choice. Excluded cards are always removed,
        // and cards already in slots are removed unless ignoreCurrList is set. Shortcuts set it so
        // the current slot cards can be placed again.
        List<CardModel> toShow = new List<CardModel>();
        toShow.Add(null);
        List<CardModel> exclude = new List<CardModel>();
        exclude.AddRange(_baseExceptList);
        if (!ignoreCurrList)
        {
            //当前选择卡
            for (int i = 0; i < _currCmList.Length; i++)
            {
                if (_currCmList[i] != null)
                {
                    exclude.Add(_currCmList[i]);
                }
            }
        }

        List<CardModel> temp = CardSystem.GetInstance().GetOwnCardsExceptList(exclude);
        temp.Sort(SortByFight);
        toShow.AddRange(temp);
        return toShow;
    }

    //按战斗力排序
    private int SortByFight(CardModel a, CardModel b)
    {
        // Orders by fightWithoutGroup, highest first; equal values compare as 0.
        int af = a.fightWithoutGroup;
        int bf = b.fightWithoutGroup;
        return af > bf ? -1 : af < bf ? 1 : 0;
    }

    /// <summary>
    /// 选中卡片后
    /// </summary>
    /// <param name="loadCtrl"></param>
    /// <param name="closeCtrl"></param>
    private void OnSelectCardSuccess(LoadCardBase loadCtrl, MaterialsCardsCtrl closeCtrl, MaterialsCardItemCtrl itemCtrl,int index)
    {
        // Closes the picker before updating the slot. Choosing the null entry empties that slot.
        if (_currCmList == null)
        {
            _currCmList = new CardModel[5];
        }
        closeCtrl.CloseMaterialWindow();
        if (loadCtrl.isNull)
        {
            refreshCardInGroup(null, index);
        }
        else
        {
            CardModel cm = loadCtrl.cm;
            refreshCardInGroup(cm, index);
        }
    }

    /// <summary>
    /// Sets one slot, redraws its widget, and recomputes the bonuses and reward label.
    /// </summary>
    private void refreshCardInGroup(CardModel cm,int index)
    {
        _currCmList[index] = cm;
        bool canAdd = _currStatus != CurrEquipHangUpTaskStatus.InTask && _currStatus != CurrEquipHangUpTaskStatus.CanGetAwards;
        if (_existCardItem.ContainsKey(index))
        {
            _existCardItem[index].Refresh(cm,canAdd);
        }
        refreshUIWhenChanedGroupCard();
    }

    private void refreshUIWhenChanedGroupCard()
    {
        // Same calculation as initAndRefresh: the fight ratio plus the reward-type camp value when
        // met, used as the label percentage over the stored base count.
        int baseEquipAwardNum = refreshTaskAddAddtionUI();

        int equipAwardNum = baseEquipAwardNum;
        if (_currNeedCamp != null && _currNeedCamp.addType == CampAddType.TypeAddAwards && _currCampHasAddtion)
        {
            equipAwardNum += _currNeedCamp.addValue;
        }
        setAwardNum(_baseEquipAwardNum,equipAwardNum);
    }

    /// <summary>
    /// The null entry shows its empty control; other entries show their fight power through the
    /// FightPower string.
    /// </summary>
    private void OnInitToBeSelectItem(LoadCardBase loadCtrl, MaterialsCardItemCtrl itemCtrl)
    {
        if (loadCtrl.isNull)
        {
            itemCtrl.CtrlForNull.gameObject.SetActive(true);
        }
        else
        {
            int attrNum = 0;
            attrNum = loadCtrl.cm.fightWithoutGroup;
            string attr = Strings._(Strings.FightPower).Replace("#", attrNum.ToString());
            var itemForEquipHangUp = itemCtrl.CtrlForEquipHangUp;
            itemForEquipHangUp.InitForEquipHangUp(attr);
        }
    }

    /// <summary>
    /// The frame is created once and refreshed on later clicks. A chosen entry's id is passed to
    /// ShortCutChooseByChooseType.
    /// </summary>
    private void OnClickShortChoose()
    {
        List<IdAndDescItemData> toShow = getShortCutChoosetypes();
        if (_chooseShortTypeFrameCtrl != null)
        {
            _chooseShortTypeFrameCtrl.Refresh(toShow);
        }
        else
        {
            _chooseShortTypeFrameCtrl = CommonChooseItemFrameCtrl.Show(shortChooseFrameAnchor, Vector3.zero, toShow, _addDepth, @"Default", data => ShortCutChooseByChooseType(data.id));
        }
    }

    /// <summary>
    /// Offers only fight-first and group-first; the card-first path is reached by delegation.
    /// </summary>
    private List<IdAndDescItemData> getShortCutChoosetypes()
    {
        List<IdAndDescItemData> allType = new List<IdAndDescItemData>();
        IdAndDescItemData fight = new IdAndDescItemData((int)ShortCutType.FightFirst, Strings._(Strings.FightFirst));
        IdAndDescItemData groupFirst = new IdAndDescItemData((int)ShortCutType.GrouoFirst, Strings._(Strings.OtherFirst));
        allType.Add(fight);
        allType.Add(groupFirst);
        return allType;
    }

    /// <summary>
    /// Fills the slots automatically. Fight-first places candidates in fight order. Group-first
    /// prefers cards matching the camp type, and card-first prefers the listed card ids. Both then
    /// top up with the highest-fight cards. Without a camp row, both fall back to fight-first.
    /// </summary>
    private void ShortCutChooseByChooseType(int id)
    {
        ShortCutType type = (ShortCutType)id;
        if (type == ShortCutType.FightFirst)
        {
            //战斗力
            List<CardModel> forCopy = new List<CardModel>();
            forCopy.AddRange(GetCardsCanBeChoose(true));
            if (_currCmList == null)
            {
                _currCmList = new CardModel[5];
            }
            bool canAdd = _currStatus != CurrEquipHangUpTaskStatus.InTask && _currStatus != CurrEquipHangUpTaskStatus.CanGetAwards;
            // Each slot takes the next best remaining card, which is then removed from the list so
            // it is not placed twice. If candidates run out, the remaining slots keep their
            // earlier cards.
            for (int i = 0; i < _currCmList.Length; i++)
            {
                for (int j = 0; j < forCopy.Count; j++)
                {
                    if (forCopy[j] != null)
                    {
                        _currCmList[i] = forCopy[j];
                        forCopy.Remove(forCopy[j]);
                        if (_existCardItem.ContainsKey(i))
                        {
                            _existCardItem[i].Refresh(_currCmList[i],canAdd);
                        }
                        break;
                    }
                }
            }
            refreshUIWhenChanedGroupCard();
        }

        else if (type == ShortCutType.GrouoFirst)
        {
            if (_currNeedCamp == null&&_currNeedCamp == null)
            {
                ShortCutChooseByChooseType((int)ShortCutType.FightFirst);
                return;
            }
            //阵容
            List<CardModel> forCopy = new List<CardModel>();
            forCopy.AddRange(GetCardsCanBeChoose(true));
            if (_currCmList == null)
            {
                _currCmList = new CardModel[5];
            }
            // Stops collecting at five matches, the slot count. Camp types other than 1, 2 and 4
            // collect nothing here, so the top-up fills every slot by fight.
            int maxNum = _currCmList.Length;
            List<CardModel> currChoosable = new List<CardModel>();
            //属性
            if (_currNeedCamp.campType == 1)
            {
                int camp = int.Parse(_currNeedCamp.campInfoParam);
                for (int i = 0; i < forCopy.Count; i++)
                {
                    CardModel cm = forCopy[i];
                    if (cm != null && (int)cm.camp == camp)
                    {
                        currChoosable.Add(cm);
                    }
                    if (currChoosable.Count >= maxNum)
                    {
                        break;
                    }
                }
            }

            if (_currNeedCamp.campType == 2)
            {
                int careerType = int.Parse(_currNeedCamp.campInfoParam);
                for (int i = 0; i < forCopy.Count; i++)
                {
                    CardModel cm = forCopy[i];
                    if (cm != null && (int)cm.GetKindBig() == careerType)
                    {
                        currChoosable.Add(cm);
                    }
                    if (currChoosable.Count >= maxNum)
                    {
                        break;
                    }
                }
            }

            if (_currNeedCamp.campType == 4)
            {
                for (int i = 0; i < forCopy.Count; i++)
                {
                    CardModel cm = forCopy[i];
                    if (cm != null && cm.sex == CardSex.Woman)
                    {
                        currChoosable.Add(cm);
                    }
                    if (currChoosable.Count >= maxNum)
                    {
                        break;
                    }
                }
            }

            //卡牌
            if (_currNeedCamp.campType == 3)
            {
                ShortCutChooseByChooseType((int)ShortCutType.CardFirst);
                return;
            }
            refreshUIAfterShortCutChoose(currChoosable,forCopy);
        }

        else if (type == ShortCutType.CardFirst)
        {
            if (_currNeedCamp == null)
            {
                ShortCutChooseByChooseType((int)ShortCutType.FightFirst);
                return;
            }
            List<CardModel> forCopy = new List<CardModel>();
            forCopy.AddRange(GetCardsCanBeChoose(true));
            if (_currCmList == null)
            {
                _currCmList = new CardModel[5];
            }
            // Parses the ';' list of required card ids. Each id is consumed by the first,
            // highest-fight candidate with that card id. That candidate is kept only if its
            // rebirth count meets the requirement.
            string[] camps = _currNeedCamp.campInfoParam.Split(';');
            List<int> cardInfos = new List<int>();
            for (int i = 0; i < camps.Length; i++)
            {
                cardInfos.Add(int.Parse(camps[i]));
            }
            int maxNum = _currCmList.Length;
            List<CardModel> currChoosable = new List<CardModel>();
            for (int i = 0; i < forCopy.Count; i++)
            {
                CardModel cm = forCopy[i];
                if (cm != null)
                {
                    if (cardInfos.Count == 0)
                    {
                        break;
                    }
                    for (int j = 0; j < cardInfos.Count; j++)
                    {
                        if (cm.cardId == cardInfos[j])
                        {
                            if (cm.rebirthTimes >= _currNeedCamp.cardRebirthTime && !currChoosable.Contains(cm))
                            {
                                currChoosable.Add(cm);
                                
                            }
                            cardInfos.Remove(cm.cardId);
                        }
                    }
                    if (currChoosable.Count >= maxNum)
                    {
                        break;
                    }
                }
            }

            refreshUIAfterShortCutChoose(currChoosable, forCopy);
        }
    }

    /// <summary>
    /// Tops up the chosen list with the highest-fight candidates not yet in it, up to five. For
    /// example, 2 camp matches gain the 3 best others. It then writes the list into the slots in
    /// order; slots past its length keep their old cards.
    /// </summary>
    private void refreshUIAfterShortCutChoose(List<CardModel> currChooseList,List<CardModel> canbeChooseList)
    {
        int maxNum = _currCmList.Length;
        if (currChooseList.Count < maxNum)
        {
            for (int i = 0; i < canbeChooseList.Count; i++)
            {
                if (canbeChooseList[i] != null)
                {
                    if (!currChooseList.Contains(canbeChooseList[i]))
                    {
                        currChooseList.Add(canbeChooseList[i]);
                    }
                }
                if (currChooseList.Count >= maxNum)
                {
                    break;
                }
            }
        }
        bool canAdd = _currStatus != CurrEquipHangUpTaskStatus.InTask && _currStatus != CurrEquipHangUpTaskStatus.CanGetAwards;
        for (int j = 0; j < _currCmList.Length; j++)
        {
            if (currChooseList.Count > j)
            {
                _currCmList[j] = currChooseList[j];
                if (_existCardItem.ContainsKey(j))
                {
                    _existCardItem[j].Refresh(_currCmList[j], canAdd);
                }
            }
        }
        refreshUIWhenChanedGroupCard();
    }

    /// <summary>
    /// Checks the current slots against the requirement. Except for card-id requirements, every
    /// filled slot must have enough rebirths. An empty slot fails the check unless
    /// isIgnoreCardsCount is set, and the callers here leave it false. Unknown camp types return
    /// false.
    /// </summary>
    private bool IsCurrGroupHasAddtion(CampAddtion needCampAddtion, bool isIgnoreCardsCount = false)
    {
        if (needCampAddtion == null || _currCmList == null)
        {
            return false;
        }
        bool isHasAddtion = true;

        int campType = needCampAddtion.campType;
        string campInfoParam = needCampAddtion.campInfoParam;
        CardModel[] tempCms = _currCmList;
        if (campType != 3)
        {
            for (int i = 0; i < tempCms.Length; i++)
            {
                if (tempCms[i] == null)
                {
                    continue;
                }
                if (tempCms[i].rebirthTimes < needCampAddtion.cardRebirthTime)
                {
                    return false;
                }
            }
        }

        // Example: with param "2", five filled slots whose camp is 2 pass. One empty slot or one
        // slot with another camp fails.
        if (campType == 1)
        {
            int campParam = int.Parse(campInfoParam);
            for (int i = 0; i < tempCms.Length; i++)
            {
                if (tempCms[i] != null)
                {
                    if ((int) tempCms[i].camp == campParam)
                    {
                        continue;
                    }
                    isHasAddtion = false;
                    break;
                }
                if (!isIgnoreCardsCount)
                {
                    isHasAddtion = false;
                    break;
                }
            }
        }
        else if (campType == 2)
        {
            int careerParam = int.Parse(campInfoParam);
            for (int i = 0; i < tempCms.Length; i++)
            {
                if (tempCms[i] != null)
                {
                    if ((int)tempCms[i].GetKindBig() == careerParam)
                    {
                        continue;
                    }
                    isHasAddtion = false;
                    break;
                }
                if (!isIgnoreCardsCount)
                {
                    isHasAddtion = false;
                    break;
                }
            }
        }

        else if (campType == 3)
        {
            // Each listed card id must be matched by a slot card with enough rebirths. Any id left
            // unmatched fails the check, and so does an empty slot.
            string[] allCardStrs = campInfoParam.Split(';');
            List<int> allCardIds = new List<int>();
            for (int i = 0; i < allCardStrs.Length; i++)
            {
                allCardIds.Add(int.Parse(allCardStrs[i]));
            }
            for (int i = 0; i < tempCms.Length; i++)
            {
                if (tempCms[i] != null)
                {
                    if (allCardIds.Contains(tempCms[i].cardId) && tempCms[i].rebirthTimes >= _currNeedCamp.cardRebirthTime)
                    {
                        allCardIds.Remove(tempCms[i].cardId);
                    }
                }
                else
                {
                    if (!isIgnoreCardsCount)
                    {
                        isHasAddtion = false;
                        break;
                    }   
                }
            }
            if (allCardIds.Count != 0)
            {
                isHasAddtion = false;
            }
        }
        else if (campType == 4)
        {
            for (int i = 0; i < tempCms.Length; i++)
            {
                if (tempCms[i] != null)
                {
                    if (tempCms[i].sex == CardSex.Woman)
                    {
                        continue;
                    }
                    isHasAddtion = false;
                    break;
                }
                if (!isIgnoreCardsCount)
                {
                    isHasAddtion = false;
                    break;
                }
            }
        }
        else
        {
            isHasAddtion = false;
        }
        return isHasAddtion;
    }

    /// <summary>
    /// Reads the row keyed by the id string from the hungupcampadd.json table. A missing table or
    /// id logs an error and returns null. The cards_star column becomes the required rebirth count.
    /// </summary>
    private CampAddtion GetCurNeedCamp(int id)
    {
        Dictionary<string,object> dic = DataService.GetData(@"hungupcampadd.json") as Dictionary<string,object>;
        if (dic == null)
        {
            Debug.LogError("dic 为空");
            return null;
        }
        if (!dic.ContainsKey(id.ToString()))
        {
            Debug.LogError("dic 不包含此阵容加成id: " + id);
            return null;
        }
        Dictionary<string,object> defaultCampAdd = dic[id.ToString()] as Dictionary<string,object>;

        string campName = defaultCampAdd["name"].ToString();
        CampAddType addType = (CampAddType)int.Parse(defaultCampAdd["add_type"].ToString());
        int addValue = int.Parse(defaultCampAdd["add"].ToString());
        int cardBirthTimesNeed = int.Parse(defaultCampAdd["cards_star"].ToString());
        int campType = int.Parse(defaultCampAdd["type"].ToString());
        string param = defaultCampAdd["param"].ToString();
        CampAddtion ca = new CampAddtion(addType,addValue,campName,cardBirthTimesNeed,campType,param);
        return ca;
    }

    /// <summary>
    /// Plays the effect on the effect object when a type other than the default is picked.
    /// </summary>
    public void playEffect()
    {
        var effectController = effect.GetComponent<EffectController>();
        effectController.Play();
    }

}
