/*
 * One selectable row in the rebirth choice list. It shows a candidate equipment's name and icon.
 * When clicked, it moves the parent's focus to its index and reinitializes the parent's JinjieCtrl
 * with the source equipment and this candidate.
 */
using UnityEngine;

public class EquipRebirthChooseItemCtrl : MonoBehaviour
{
    public Transform equipAnchor;
    public UILabel name;
    public UILabel desc;
    public GameObject focusSprit;

    private EquipItemCtrl _equipItemCtrl;
    private EquipInfoCtrl _parentCtrl;
    private EquipModel _equip;
    private EquipModel _chooseEquip;
    private int _index;
    private int _addDepth;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static EquipRebirthChooseItemCtrl Show(Transform parent, EquipInfoCtrl parentCtrl, EquipModel equip, EquipModel chooseEquip, int index, int addDepth = 0)
    {
        GameObject prefab = Resources.Load("ScenePrefabs/Equipment/EquipRebirthChooseItem") as GameObject;
        GameObject panel = Object.Instantiate(prefab) as GameObject;
        // Pads the index to four digits, e.g. 7 gives EquipRebirthChoose0007, so panel names sort
        // in index order for indexes up to 9999.
        panel.name = "EquipRebirthChoose" + index.ToString("0000");
        Transform panelT = panel.transform;
        panelT.parent = parent;
        panelT.localPosition = Vector3.zero;
        panelT.localScale = Vector3.one;
        Common.AddDepthOfChilds(panel, addDepth);
        EquipRebirthChooseItemCtrl ctrl = panel.GetComponent<EquipRebirthChooseItemCtrl>();
        ctrl.initOrRefresh(parentCtrl, equip, chooseEquip, index, addDepth);
        return ctrl;
    }

    /// <summary>
    /// Stores the source equipment, the candidate and the index for the click handler. The icon
    /// (scale 0.7) is created on the first call and only refreshed on later ones.
    /// </summary>
    public void initOrRefresh(EquipInfoCtrl parentCtrl, EquipModel equip, EquipModel chooseEquip, int index, int addDepth)
    {
        this._addDepth = addDepth;
        this._index = index;
        this._parentCtrl = parentCtrl;
        this._chooseEquip = chooseEquip;
        this._equip = equip;
        name.text = chooseEquip.name;
        if (_equipItemCtrl == null)
        {
            _equipItemCtrl = EquipItemCtrl.Show(chooseEquip, equipAnchor, Vector3.zero, 0.7f, addDepth);
        }
        else
        {
            _equipItemCtrl.RefreshDataAndUI(chooseEquip);
        }
    }

    private void OnClickChoose()
    {
        _parentCtrl.ChangeFocusSprit(_index);
        _parentCtrl.JinjieCtrl.InitOrRefresh(_equip, _chooseEquip, _parentCtrl, _addDepth);
    }
}
