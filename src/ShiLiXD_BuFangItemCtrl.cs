/*
 * Controls one door slot in a defence layout. The parent controller creates it with Show, then
 * calls SetDoorOrder to assign the door and unlock reinforcement slots. RefreshUI hands over the
 * full list of door assignments; the entry whose DoorOrder matches this slot is copied into
 * _curBufangData and its normal and reinforcement cards are drawn. The choose button lists every
 * assignment's normal group. Picking one asks the parent to swap it into this door, with a
 * confirmation when that group already guards another door.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiXD_BuFangItemCtrl : MonoBehaviour
{
    public GameObject SelfCardsAnchor;
    public GameObject HelpCardAnchor;
    public GameObject ChooseGroupAnchor;
    public GameObject[] Locks;
    public UILabel BtnChooseGroupLabel;
    public UILabel TitleLable;
    private ShiliXD_BuFangCtrl _buFangCtrl;
    /// <summary>
    /// Only the first _yuanJunSlotCount lock icons are hidden.
    /// </summary>
    private int _yuanJunSlotCount;
    /// <summary>
    /// This slot's own door, group id and group; ExChangeGroup passes it to the parent as the side
    /// being replaced.
    /// </summary>
    private BuFangData _curBufangData = new BuFangData();
    private List<BuFangData> _allBufangDatas = new List<BuFangData>();
    public static ShiLiXD_BuFangItemCtrl Show(Transform anchorTrans, ShiliXD_BuFangCtrl parentCtrl)
    {
        GameObject gObj = Object.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiXD_BuFangItem")) as GameObject;

        Transform pTransform = gObj.transform;
        pTransform.parent = anchorTrans;
        pTransform.localPosition = Vector3.zero;
        pTransform.localScale = Vector3.one;

        ShiLiXD_BuFangItemCtrl ctrl = gObj.GetComponent<ShiLiXD_BuFangItemCtrl>();
        ctrl._buFangCtrl = parentCtrl;
        ctrl.InitUI();
        return ctrl;
    }

    private void InitUI()
    {
    }


    public void SetDoorOrder(int doorOrder,int yuanJunSlotCount = 0)
    {
        // Door order 0 is rejected because 0 marks a group with no door in OnClickChooseBtn; it is
        // also the index into Strings.BuFangDoors.
        if (doorOrder == 0)
        {
            Debug.LogError("door order error");
            return;
        }
        _curBufangData.DoorOrder = doorOrder;
        _yuanJunSlotCount = yuanJunSlotCount;
        // Group data is cleared until RefreshUI finds the matching entry.
        _curBufangData.GuardGroupId = 0;
        _curBufangData.Group = null;

        TitleLable.text = Strings._(Strings.BuFangDoors[_curBufangData.DoorOrder], true);

        // E.g. three locks with yuanJunSlotCount 1: lock 0 hidden, locks 1 and 2 shown.
        for (int i = 0; i < Locks.Length; i++)
        {
            if (i < _yuanJunSlotCount)
            {
                Locks[i].SetActive(false);
            }
            else
            {
                Locks[i].SetActive(true);
            }
        }
    }

    public void RefreshUI(List<BuFangData> buFangDatas)
    {
        // Keeps the caller's list reference rather than a copy, so the choose button reads
        // whatever the parent last passed.
        _allBufangDatas = buFangDatas;
        RefreshGroup();
    }

    /// <summary>
    /// Refreshs the group.
    /// 刷新部防队伍列表
    /// </summary>
    private void RefreshGroup()
    {
        BuFangData buFangData = GetCurBufangData();
        // Old cards are cleared first so a repeated refresh does not stack grids.
        Common.ClearAllOldContents(SelfCardsAnchor.transform);
        Common.ClearAllOldContents(HelpCardAnchor.transform);
        if (buFangData != null)
        {
            ShiliGroupModel shiliGroupModel = buFangData.Group;
            _curBufangData.GuardGroupId = buFangData.GuardGroupId;
            _curBufangData.Group = shiliGroupModel;

            List<CardModel> selfCardList = shiliGroupModel.groupNormal.GetCardModelList(true);
            List<CardModel> helpCardList = shiliGroupModel.groupYuanjun.GetCardModelList(true);

            // Own cards sit five per row at scale 0.4; reinforcement cards sit three per row at
            // scale 0.35.
            LoadCardGrid.ShowSimpleCardGrid(shiliGroupModel.groupNormal, selfCardList, SelfCardsAnchor, scale: 0.4f, depth: 200, xCount: 5, interX: 175, interY: 55, layer: "3DUI");
            LoadCardGrid.ShowSimpleCardGrid(shiliGroupModel.groupYuanjun, helpCardList, HelpCardAnchor, scale: 0.35f, depth: 200, xCount: 3, interX: 143, interY: 55, layer: "3DUI");

            BtnChooseGroupLabel.text = buFangData.GroupName;
        }
        else
        {
            // No entry for this door: the slot shows the no-army text and holds no group.
            _curBufangData.GuardGroupId = 0;
            _curBufangData.Group = null;
            BtnChooseGroupLabel.text = Strings._(Strings.NoneArmyInDoor, true);
        }
    }

    private BuFangData GetCurBufangData()
    {
        BuFangData buFangData = null;
        // Returns the first entry with this door order, or null if none matches.
        for (int i = 0; i < _allBufangDatas.Count; i++)
        {
            if (_allBufangDatas[i].DoorOrder == _curBufangData.DoorOrder)
            {
                buFangData = _allBufangDatas[i];
                break;
            }
        }
        return buFangData;
    }

    /// <summary>
    /// Called when [click choose button].
    /// 点击选择队伍
    /// </summary>
    private void OnClickChooseBtn()
    {
        List<CardGroupModel> chooseGroupList = new List<CardGroupModel>();
        for (int i = 0; i < _allBufangDatas.Count; i++)
        {
            // Every entry needs a non-null Group here; the shared normal group model is renamed to
            // the entry's GroupName before listing.
            CardGroupModel normalGroup = _allBufangDatas[i].Group.groupNormal;
            normalGroup.name = _allBufangDatas[i].GroupName;
            chooseGroupList.Add(normalGroup);
        }
        ChooseGroupBgCtrl.Show(chooseGroupList, ChooseGroupAnchor.transform, 100, delegate(CardGroupModel data)
        {
            BuFangData signData = null;
            //非保卫队伍时交换队伍
            for (int i = 0; i < _allBufangDatas.Count; i++)
            {
                // The chosen group is matched to an entry by comparing its num with GuardGroupId,
                // taking the first match.
                if (data.num == _allBufangDatas[i].GuardGroupId)
                {
                    signData = _allBufangDatas[i];
                    break;
                }
            }
            if (signData == null)
            {
                Debug.LogError("change army error");
                return;
            }
            if (signData.DoorOrder != 0)
            {
                // Picking the group this slot already holds does nothing.
                if (_curBufangData.Group != null && signData.GuardGroupId == _curBufangData.GuardGroupId)
                {
                    return;
                }
                string newDoorName = Strings._(Strings.BuFangDoors[signData.DoorOrder], true);
                string oldDoorName = Strings._(Strings.BuFangDoors[_curBufangData.DoorOrder], true);
                // In the confirmation text, # becomes the chosen group's current door and @
                // becomes this slot's door.
                AlertManager.ShowModal(Strings._(Strings.AlreadyZhuShouConfirm, true).Replace("#", newDoorName).Replace("@", oldDoorName),
                    () =>
                    {
                        ExChangeGroup(signData);
                    }, "Default", true);
            }
            else
            {
                // A group not guarding any door is swapped in without confirmation.
                ExChangeGroup(signData);
            }
        }, "Default");
    }

    private void ExChangeGroup(BuFangData data)
    {
        _buFangCtrl.ExchangeBufangData(_curBufangData, data);
    }
}
