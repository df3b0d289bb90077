/*
 * Builds the cumulative-recharge tier list. ShowCumulativeRecharge creates the panel, and InitData
 * requests the tiers, turns each into a SetCumlativeRechargeData, sorts them by level and creates
 * one CumulativeRechargeItemCtrl per tier. The panel then scrolls so the first unclaimed tier is
 * near the top. After a claim, items call OnReceiveSuccess, which sets the title tab's red point
 * from the items' canReceive flags. The recharge button opens the shop on its recharge tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tier. level is the total recharge needed, packageId is sent in the claim request and
/// hasRecevied tells whether the tier was already claimed.
/// </summary>
public class SetCumlativeRechargeData
{
    public int level;
    public List<AwardData> awards;
    public bool hasRecevied;
    public int packageId;
    public SetCumlativeRechargeData()
    {

    }
}


public class CumulativeRechargeCtrl : MonoBehaviour {

    public GameObject itemAnchor;

    public UIDraggablePanel dragCtrl;

    public UILabel rechargeBtn;

    private ActivityScene _activityCtrl;
    private ActivityTitleItemCtrl _titleCtrl;
    private List<SetCumlativeRechargeData> _datas = new List<SetCumlativeRechargeData>();

    private List<CumulativeRechargeItemCtrl> _ctrls = new List<CumulativeRechargeItemCtrl>();

    void Start () {
        this.rechargeBtn.text = Strings._(Strings.Recharge);
	}


    public static CumulativeRechargeCtrl ShowCumulativeRecharge(GameObject parent, ActivityScene activityCtrl, ActivityTitleItemCtrl titleCtrl)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load("ScenePrefabs/Promotion/CumulativeRecharge")) as GameObject;

        Transform trans = obj.transform;
        trans.parent = parent.transform;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        CumulativeRechargeCtrl ctrl = obj.GetComponent<CumulativeRechargeCtrl>();
        ctrl.InitData(activityCtrl, titleCtrl);

        return ctrl;
    }

    private static int SortByTotalRechargeNum(SetCumlativeRechargeData a, SetCumlativeRechargeData b)
    {
        if (a.level > b.level)
        {
            return 1;
        }
        else if (a.level < b.level)
        {
            return -1;
        }
        return 0;
    }

    private void InitData(ActivityScene activityCtrl, ActivityTitleItemCtrl titleCtrl)
    {
        this._activityCtrl = activityCtrl;
        this._titleCtrl = titleCtrl;

        DataHelper.GetInstance().RequestCommon(
            CommonReqType.RechargeBouns,
            false,
            string.Empty,
          delegate(ushort m, ushort s, Dictionary<string, object> rst)
          {
              UIGrid grid = this.itemAnchor.GetComponent<UIGrid>();
              // With sorted set, the grid orders children by name on Reposition. Items are named
              // level_ plus the zero-padded level, so rows appear in level order.
              grid.sorted = true;

              this._datas.Clear();
              this._ctrls.Clear();
              
              // out_s_awards maps each package id to a list holding an awards map and the tier
              // level. gained is a comma-separated list of claimed package ids.
              Dictionary<string, object> dictionary = rst["out_s_awards"] as Dictionary<string, object>;
              List<int> gettedList = this.ParsingString(rst["gained"].ToString());
             
              foreach(KeyValuePair<string, object> item in dictionary)
              {
                  int packageId = int.Parse(item.Key.ToString());
                  List<object> innerList = item.Value as List<object>;
                  Dictionary<string, object> awardsMap = innerList[0] as Dictionary<string, object>;
                  int level = int.Parse(innerList[1].ToString());
                  List<AwardData> awardArray = AwardSystem.PreviewAwardsByNetRst(awardsMap, false, "s_awards_yl");

                  // check reveiced award data
                  bool receivedFlag = false;
                  // A tier counts as claimed when its package id appears anywhere in the gained
                  // list.
                  for (int i = 0; i < gettedList.Count; i++)
                  {
                      int gettedLevel = gettedList[i];
                      if (gettedLevel == packageId)
                      {
                          receivedFlag = true;                          
                      }
                  }

                  SetCumlativeRechargeData data = new SetCumlativeRechargeData();
                  data.packageId = packageId;
                  data.level = level;
                  data.awards = awardArray;
                  data.hasRecevied = receivedFlag;
                  this._datas.Add(data);
              }

              // sort array
              this._datas.Sort(SortByTotalRechargeNum);
              // Ends as the index of the first unclaimed tier in level order, or -1 if every tier
              // is claimed.
              int hasReceievdMaxLvCellIndex = -1;
              for (int i = 0; i < this._datas.Count; i++)
              {
                  if (hasReceievdMaxLvCellIndex == -1 && !this._datas[i].hasRecevied)
                  {
                      hasReceievdMaxLvCellIndex = i;
                  }
                  CumulativeRechargeItemCtrl ctrl = CumulativeRechargeItemCtrl.ShowCumulativeRechargeItem(this, this.itemAnchor.transform, this._datas[i]);
                  this._ctrls.Add(ctrl);
              }

              // set drag position
              grid.Reposition();
              // From the third row on, the panel springs up by one row fewer than the index. Index
              // 4 with cellHeight 100 moves it 300 units, bringing the row just above the first
              // unclaimed one to the top.
              if (hasReceievdMaxLvCellIndex >= 2)
              {                   
                  float cellHeight = itemAnchor.GetComponent<UIGrid>().cellHeight;
                  float offsetValue = cellHeight *(hasReceievdMaxLvCellIndex-1);
                  Vector3 currPos = this.dragCtrl.transform.localPosition + new Vector3(0, offsetValue, 0);
                  SpringPanel.Begin(this.dragCtrl.gameObject, currPos, 2);
              }
          }
          ,null,true
            );

    }

    /// <summary>
    /// Parses comma-separated integers. An empty string gives an empty list, "3,5" gives [3, 5],
    /// and a non-numeric entry makes int.Parse throw.
    /// </summary>
    private List<int> ParsingString(string str)
    {
        List<int> gettedIndexArray = new List<int>();
        if (str != string.Empty)
        {
            string[] sArray = str.Split(',');
            for (int i = 0; i < sArray.Length; i++)
            {
                int reLoginDay = int.Parse(sArray[i]);
                gettedIndexArray.Add(reLoginDay);
            }
        }
        return gettedIndexArray;
    }

    private void OnClickRecharge()
    {
        Init.GotoShopWithTag(Init.ShopTag.Recharge);
    }

    /// <summary>
    /// The title red point stays shown while at least one item still reports canReceive.
    /// </summary>
    public void OnReceiveSuccess()
    {
        bool receivedAll = false;
        for (int i = 0; i < this._ctrls.Count; i++)
        {
            if (this._ctrls[i].canReceive)
            {
                receivedAll = true;
                break;
            }
        }
        this._titleCtrl.SetAndRefreshRedpoint(receivedAll);
    }
}
