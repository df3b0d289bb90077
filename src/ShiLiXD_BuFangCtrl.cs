/*
 * Drives the defence-arrangement screen, which has three gate rows that player groups are assigned
 * to. Show creates the screen and stores protectEndTime. initUI fades in the background, sets the
 * gate names and counts the open slots from the role level, then requests the arrangement info
 * from the server. The success reply fills the protection purchase options and starts a countdown.
 * Separately, the ShowUI coroutine builds the rows in CreateDoorOrder order, loads the groups from
 * ShiLiCardSystem and refreshes totals. Swaps made through ExchangeBufangData go to
 * ShiLiCardSystem, and the quit event from the manager commits groups before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One group's gate assignment. A DoorOrder above 0 picks the gate (1 to 3, matching DoorNoBg at
/// DoorOrder - 1); 0 or less means the group guards no gate.
/// </summary>
public class BuFangData
{
    public int DoorOrder;
    public int GuardGroupId;
    public string GroupName;
    public ShiliGroupModel Group;
}

public class ShiliXD_BuFangCtrl : MonoBehaviour {
    public UIGrid ItemGrid;
    public GameObject BgAnchor;
    public GameObject[] DoorNoBg;
    public UILabel FightPowerLabel;
    public UILabel PopulationLabel;

    public GameObject ProtectTimeParent;

    public UILabel MainDoorLabel;
    public UILabel EastDoorLabel;
    public UILabel WestDoorLabel;
    public UILabel ExplationLabel;
    public UILabel ProtectTimeLabel;

    private ShiLiXD_BuFangItemCtrl _curItemCtrl;
    private ShiLiXiaDiCtrl _parentCtrl;
    private List<BuFangData> _curBuFangDatas = new List<BuFangData>();
    private List<ShiLiXD_BuFangItemCtrl> _itemCtrlList = new List<ShiLiXD_BuFangItemCtrl>();
    private Dictionary<int, CardModel> _yuanjunCardModels = new Dictionary<int, CardModel>();
    private List<PreventFightItemData> _preventDatas = new List<PreventFightItemData>();
    /// <summary>
    /// Order of row creation: gate 3 first, then gates 1 and 2. ShowLabelContent uses the same
    /// numbers, with 3 for the main gate label, 1 for east and 2 for west.
    /// </summary>
    private int[] CreateDoorOrder = new int[3] { 3, 1, 2 };
    private int _openYuanjunSlotCount;
    private int _protectEndTime;
    private int _protectTime;
    /// <summary>
    /// The handler is subscribed only while the screen is enabled, so a manager quit goes through
    /// OnClickMainReturn only when the screen is active.
    /// </summary>
    void OnEnable()
    {
        ShiLiManageCtrl.onQuitShiliManager += OnClickMainReturn;
    }

    void OnDisable()
    {
        ShiLiManageCtrl.onQuitShiliManager -= OnClickMainReturn;
    }

    public static void Show(ShiLiXiaDiCtrl parentCtrl, Transform anchor, int protectEndTime = 0)
    {
        GameObject goCtrl = GameObject.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliXD_BuFang")) as GameObject;
        Transform goTrans = goCtrl.transform;

        goTrans.parent = anchor;
        goTrans.localScale = Vector3.one;
        goTrans.localPosition = Vector3.zero;

        ShiliXD_BuFangCtrl ctrl = goCtrl.GetComponent<ShiliXD_BuFangCtrl>();
        ctrl._protectEndTime = protectEndTime;
        ctrl.initUI();
    }

    void initUI()
    {
        // The loaded background is set to alpha 0 right away, then faded to full alpha over 0.4
        // seconds.
        TextureLoader.BeginLoad(BgAnchor, "ShiLi/bg_cc.png", (rst) =>
        {
            if (rst.gameObject != null)
            {
                TweenAlpha.Begin(rst.gameObject, 0, 0);
                TweenAlpha.Begin(rst.gameObject, 0.4f, 1);
            }
        }, false, false);

        ShowLabelContent();

        // Worked out before ShowUI builds the rows, because SetDoorOrder receives this count.
        _openYuanjunSlotCount = GetYunjunOpenSlotCount();

        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiliBufangInfo, false, string.Empty, (ushort m, ushort s, Dictionary<string, object> rst) =>
        {
            if (rst != null)
            {
                int result = int.Parse(rst["result_out"].ToString());
                // On success, the purchase options are rebuilt from cost_info and the protection
                // countdown starts from protect_time in seconds.
                if (result == 0)
                {
                    Dictionary<string, object> costData = rst["cost_info"] as Dictionary<string, object>;
                    _preventDatas.Clear();
                    _preventDatas.AddRange(GetPreventFightItemData(costData));

                    _protectTime = int.Parse(rst["protect_time"].ToString());
                    StartCoroutine("ProtectTimeCount");
                }
                else if (result == 1001)
                {
                    AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
                }
            }
        });

        StartCoroutine(ShowUI());
    }

    void ShowLabelContent()
    {
        MainDoorLabel.text = Strings._(Strings.BuFangDoors[3]);
        EastDoorLabel.text = Strings._(Strings.BuFangDoors[1]);
        WestDoorLabel.text = Strings._(Strings.BuFangDoors[2]);
    }

    void RequestShiliGroupData()
    {

    }

    void RefreshBufangInfo()
    {
        int totalFight = 0;

        // All empty-gate backgrounds are shown first; the loop below then hides the ones whose
        // gate has a group.
        for (int j = 0; j < DoorNoBg.Length; j++)
        {
            DoorNoBg[j].SetActive(true);
        }

        // Every row is refreshed, then every group is checked for its gate, whatever the group count.
        for (int i = 0; i < CreateDoorOrder.Length; i++)
        {
            _itemCtrlList[i].RefreshUI(_curBuFangDatas);
        }

        for (int i = 0; i < _curBuFangDatas.Count; i++)
        {
            int doorOrder = _curBuFangDatas[i].DoorOrder;
            if (doorOrder > 0)
            {
                // For example, a group on gate 2 hides DoorNoBg[1]. Only groups assigned to a gate
                // count toward the fight total.
                DoorNoBg[doorOrder - 1].SetActive(false);
                totalFight += _curBuFangDatas[i].Group.CaculateTotalFight();
            }
        }

        // The "#" becomes "[-]" plus the number, so the colour tag ends just before the value.
        FightPowerLabel.text = "[FBF1A5]" + Strings._(Strings.Combat).Replace("#", "[-]" + totalFight);
        PopulationLabel.text = "[FBF1A5]" + Strings._(Strings.PeopleStrWithSpace).Replace("#", "[-]" + totalFight);
    }

    private List<BuFangData> GetBuFangData(List<ShiliGroupModel> shiLiGroups)
    {
        List<BuFangData> datas = new List<BuFangData>();

        for (int i = 0; i < shiLiGroups.Count; i++)
        {
            ShiliGroupModel item = shiLiGroups[i];
            BuFangData data = new BuFangData();
            // GuardGroupId, taken from groupNormal.num, is the key ExchangeBufangData uses to find
            // which entries to change.
            data.DoorOrder = item.bufang;
            data.GuardGroupId = item.groupNormal.num;
            data.GroupName = item.GetGroupName();
            data.Group = item;
            datas.Add(data);
        }

        return datas;
    }

    private List<PreventFightItemData> GetPreventFightItemData(Dictionary<string, object> costDatas)
    {
        List<PreventFightItemData> preventDatas = new List<PreventFightItemData>();

        foreach(var pair in costDatas)
        {
            // Each value is a list of [cost, hours, optional image name]. For example, key "2"
            // with a two-element list gives Id 2, hours from the second element, and an empty
            // imageName.
            List<object>costInfo = pair.Value as List<object>;
            PreventFightItemData preventData = new PreventFightItemData();
            int index = 0;
            preventData.Id = int.Parse(pair.Key);
            preventData.CostData = costInfo[index++].ToString();
            preventData.PreventTime = int.Parse(costInfo[index++].ToString());
            // index is 2 here, so the third element is read only when the list is longer than two.
            preventData.imageName = costInfo.Count > index ? costInfo[index++].ToString() : string.Empty;
            preventDatas.Add(preventData);
        }

        return preventDatas;
    }

    IEnumerator ShowUI()
    {
        // Row creation waits 0.2 seconds after initUI.
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < CreateDoorOrder.Length; i++)
        {
            ShiLiXD_BuFangItemCtrl itemCtrl = ShiLiXD_BuFangItemCtrl.Show(ItemGrid.transform, this);
            // Each row gets its gate number and the number of open slots.
            itemCtrl.SetDoorOrder(CreateDoorOrder[i], _openYuanjunSlotCount);
            _itemCtrlList.Add(itemCtrl);
        }

        // A one-frame wait comes before the grid is activated and laid out.
        yield return 0;
        ItemGrid.gameObject.SetActive(true);
        ItemGrid.Reposition();

        _curBuFangDatas.Clear();
        // Groups are loaded only after the rows exist, because RefreshBufangInfo indexes
        // _itemCtrlList.
        _curBuFangDatas.AddRange(GetBuFangData(ShiLiCardSystem.inst.GetShiliGroupList()));

        RefreshBufangInfo();
    }

    public void ExchangeBufangData(BuFangData originalData, BuFangData toChangeData)
    {
        Dictionary<int, int> changeDatas = new Dictionary<int, int>();

        // toChangeData's gate is saved before being overwritten. Example: group A on gate 1
        // (originalData) and group B on gate 3 (toChangeData) leave B on gate 1 and A on gate 3.
        // If originalData has no Group, only B moves, onto originalData's gate.
        int tempOriginalOrder = toChangeData.DoorOrder;
        for (int i = 0; i < _curBuFangDatas.Count; i++)
        {
            if (toChangeData.GuardGroupId == _curBuFangDatas[i].GuardGroupId)
            {
                _curBuFangDatas[i].DoorOrder = originalData.DoorOrder;
                // Keyed by group id, so each group ends up with one recorded gate even if it
                // matches more than once.
                changeDatas[toChangeData.GuardGroupId] = originalData.DoorOrder;
            }
            if (originalData.GuardGroupId == _curBuFangDatas[i].GuardGroupId && originalData.Group != null)
            {
                _curBuFangDatas[i].DoorOrder = tempOriginalOrder;
                changeDatas[originalData.GuardGroupId] = tempOriginalOrder;
            }
        }

        ChangeBufangInSystem(changeDatas);
        RefreshBufangInfo();
    }

    private void ChangeBufangInSystem(Dictionary<int, int> changeDatas)
    {
        // Each changed group is sent to ShiLiCardSystem as (group id, new gate).
        foreach (var pair in changeDatas)
        {
            ShiLiCardSystem.inst.ModifiedBujiang(pair.Key, pair.Value);
        }
    }

    private int GetYunjunOpenSlotCount()
    {
        int slotCount = 0;
        int openCount = 0;
        // Each of the three configured level thresholds that the role level meets adds one open
        // slot, giving 0 to 3. Example: level 30 against thresholds 10, 20 and 40 gives 2.
        int roleShililv = int.Parse(RoleData.Own().sParamShiLiLv);

        slotCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotOneOpenShiLiLv").ToString());
        if (roleShililv >= slotCount) { openCount++; }

        slotCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotTwoOpenShiLiLv").ToString());
        if (roleShililv >= slotCount) { openCount++; }

        slotCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotThreeOpenShiLiLv").ToString());
        if (roleShililv >= slotCount) { openCount++; }

        return openCount;
    }

    IEnumerator ProtectTimeCount()
    {
        while (true)
        {
            // Same countdown as the dialog: the label updates each second until the value reaches
            // zero, then shows "none" and stops.
            if (_protectTime <= 0)
            {
                _protectTime = 0;
                ProtectTimeLabel.text = Strings._(Strings.Wu);

                yield break;
            }
            string countDown = TimeSystem.ConvertToTime(_protectTime);
            ProtectTimeLabel.text = countDown;
            _protectTime--;

            yield return new WaitForSeconds(1);
        }
    }

    void OnClickMainReturn(ShiLiManageCtrl.OnHandlerManagerQuit onQuit)
    {
        // Group changes are committed first, and onQuit runs only from the commit's completion
        // callback.
        ShiLiCardSystem.inst.JudgeAndCommitGroup(string.Empty, () =>
        {
            onQuit();
        });
    }

    void OnClickAddProtectTime()
    {
        // The dialog opens with the current remaining seconds and options; its callback restarts
        // this screen's countdown from the server's new value.
        ShiliXD_AddPreventFightTimeCtrl.Show(_protectTime, _preventDatas,
            (protectTime) =>
            {
                _protectTime = protectTime;
                StopCoroutine("ProtectTimeCount");
                StartCoroutine("ProtectTimeCount");
            });
    }
}
