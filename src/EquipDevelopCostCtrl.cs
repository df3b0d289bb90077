/*
 * Shows the costs of developing equipment: a grid of EquipCostItemCtrl entries plus an optional
 * block for one required equipment with its owned and needed counts. Show instantiates the prefab,
 * and init creates one entry per cost. refreshUI reuses entries, creating extra ones or hiding the
 * surplus, and setTitlePosition moves the title and shows or hides the equipment block each time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Data holder for the equipment needed as a cost, with how many are needed and how many are owned.
/// </summary>
public class CostEquipInfo
{
    public EquipModel costEquip;
    public int needCount;
    public int ownCount;
    public CostEquipInfo(EquipModel costEquip, int needCount, int ownCount)
    {
        this.costEquip = costEquip;
        this.needCount = needCount;
        this.ownCount = ownCount;
    }
}
public class EquipDevelopCostCtrl : MonoBehaviour
{

    
    
    public UIGrid grid;
    public GameObject costTitle;
    public GameObject costEquip;
    public GameObject costEquipAnchor;
    public UILabel title;

    public UILabel costEquipLabel;
    List<EquipCostItemCtrl> _costCtrls;
    int _addDepth;
    Transform _gridTransform;

    CostEquipInfo _costEquipInfo;
    EquipItemCtrl _costEquipCtrl;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static EquipDevelopCostCtrl Show(Transform parent, List<AwardData> costs, CostEquipInfo costEquipInfo = null, int addDepth = 0)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipDevelopCost")) as GameObject;
        Transform tf = prefab.transform;
        tf.parent = parent;
        tf.localPosition = Vector3.zero;
        tf.localScale = Vector3.one;
        Common.AddDepthOfChilds(prefab, addDepth);
        EquipDevelopCostCtrl ctrl = prefab.GetComponent<EquipDevelopCostCtrl>();
        ctrl.init(costs,  costEquipInfo, addDepth);
        return ctrl;
    }

    void init(List<AwardData> costs, CostEquipInfo costEquipInfo, int addDepth)
    {
        
        setTitlePosition(costEquipInfo);
        _addDepth = addDepth;
        _costEquipInfo = costEquipInfo;
        _gridTransform = grid.transform;
        _costCtrls = new List<EquipCostItemCtrl>();
        // costs must not be null here, since its Count is read without a check.
        for (int i = 0; i < costs.Count; i++)
        {
            EquipCostItemCtrl ctrl = EquipCostItemCtrl.Show(_gridTransform, costs[i], _addDepth);
            _costCtrls.Add(ctrl);
        }
        grid.repositionNow = true;
    }

    public void refreshUI(List<AwardData> costs, CostEquipInfo costEquipInfo = null)
    {
        setTitlePosition(costEquipInfo);
        // A null list logs an error and hides the whole grid instead of the entries.
        if (costs == null)
        {
            Debug.LogError("Costs is Null");
            grid.gameObject.SetActive(false);
            return;
        }
        grid.gameObject.SetActive(true);
        // Five costs with three entries refresh three and create two; two costs with three entries
        // refresh two and hide one.
        if (costs.Count >= _costCtrls.Count)
        {
            for (int i = 0; i < _costCtrls.Count; i++)
            {
                _costCtrls[i].InitAndRefresh(costs[i],_addDepth);
            }
            for(int i = _costCtrls.Count; i < costs.Count; i++)
            {
                EquipCostItemCtrl ctrl = EquipCostItemCtrl.Show(_gridTransform, costs[i], _addDepth);
                _costCtrls.Add(ctrl);
            }
        }
        else
        {
            for (int i = 0; i < costs.Count; i++)
            {
                _costCtrls[i].InitAndRefresh(costs[i], _addDepth);
            }
            for (int i = costs.Count; i < _costCtrls.Count; i++)
            {
                _costCtrls[i].gameObject.SetActive(false);
            }
        }
        grid.repositionNow = true;
    }

    void setTitlePosition(CostEquipInfo costEquipInfo)
    {
        title.text = Strings._(Strings.CostLabel);
        if (costEquipInfo == null)
        {
            // The title sits at y 68 without an equipment cost and moves up to y 100 to make room
            // for it.
            costTitle.transform.localPosition = new Vector3(0, 68, 0);
            costEquip.SetActive(false);
        }
        else
        {
            costTitle.transform.localPosition = new Vector3(0, 100, 0);
            costEquip.SetActive(true);
            // The equipment icon is created once and rebound on later calls.
            if (_costEquipCtrl == null)
            {
                _costEquipCtrl = EquipItemCtrl.Show(costEquipInfo.costEquip, costEquipAnchor.transform,
                                         Vector3.zero, 0.6f, 10, false, false);
            }
            else
            {
                _costEquipCtrl.RefreshDataAndUI(costEquipInfo.costEquip);
            }
            // Shown as owned over needed, for example "1/2".
            costEquipLabel.text = costEquipInfo.ownCount + "/" + costEquipInfo.needCount;

        }
    }
}
