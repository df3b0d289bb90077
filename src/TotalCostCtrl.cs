/*
 * Lists cumulative-cost reward rows for one activity: Show instantiates the prefab under an
 * anchor, and Init writes the tip text, clears old rows, sorts the entries by orderNum and creates
 * one TotalCostItemCtrl row per entry. TotalCostData holds each row's values; the row reads
 * receiveStatus as 0 not claimable, 1 claimable and 2 claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TotalCostCommonData
{
    public string desc;

    public TotalCostCommonData(string desc)
    {
        this.desc = desc;
    }
}

//消费排行
public class TotalCostCtrl : MonoBehaviour
{
    public Transform itemAnchor;
    public UILabel tipLabel;

    private ActivityItemData _currTitleData;
    private TotalCostCommonData _currCommonData;

    void Start()
    {
    }

    void Update()
    {
    }
    
    public static void Show(List<TotalCostData> datas, ActivityItemData titleData, Transform anchor, TotalCostCommonData commData)
    {
        GameObject go = Instantiate(Resources.Load(@"ScenePrefabs/Promotion/DynamicActivity/TotalCost")) as GameObject;
        Transform tran = go.transform;
        tran.parent = anchor;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;

        TotalCostCtrl ins = go.GetComponent<TotalCostCtrl>();
        ins.Init(datas, titleData, commData);
    }

    private void Init(List<TotalCostData> datas, ActivityItemData titleData, TotalCostCommonData commData)
    {
        _currTitleData = titleData;
        _currCommonData = commData;
        tipLabel.text = commData.desc;

        Transform parent = itemAnchor;
        Common.ClearAllOldContents(parent, false);
        
        // Sorting changes the caller's list in place, with lower orderNum rows first.
        datas.Sort(sortByLevelId);
        for (int i = 0; i < datas.Count; i++)
        {
            TotalCostItemCtrl.ShowTotalCostItem(this, parent, datas[i], titleData);
            // repositionNow is a flag the grid reads later, so setting it on every row still asks
            // for the layout to be redone.
            itemAnchor.GetComponent<UIGrid>().repositionNow = true;
        }
    }

    /// <summary>
    /// Compares rather than subtracts, so extreme orderNum values cannot overflow. For example, 3
    /// against 1 returns 1, placing 1 first.
    /// </summary>
    private int sortByLevelId(TotalCostData a, TotalCostData b)
    {
        return a.orderNum < b.orderNum ? -1 : ((a.orderNum == b.orderNum) ? 0 : 1);
    }
}

//数据结构
public class TotalCostData
{
    public List<AwardData> awards;
    public string costAwardName;
    public int hasCost;
    public int needCost;
    public int id;
    public int receiveStatus;
    public int orderNum;

    public TotalCostData(List<AwardData> awards, string costAwardName, int hasCost, int needCost, int id, int receiveStatus, int orderNum)
    {
        this.awards = awards;
        this.costAwardName = costAwardName;
        this.hasCost = hasCost;
        this.needCost = needCost;
        this.id = id;
        this.receiveStatus = receiveStatus;
        this.orderNum = orderNum;
    }
}
