/*
 * Spawns one stat line for an equipment panel from a prefab, attaches it under a parent and writes
 * the stat's name, value and bonus into its label.
 */
using UnityEngine;

/// <summary>
/// 装备属性prefab 脚本
/// </summary>
public class EquipPropertyItemCtrl : MonoBehaviour
{

    public UILabel property;

    void Start()
    {
    }
    void Update()
    {
    }


    /// <summary>
    /// Instantiates the prefab, resets its local transform under parent, then sets the text: name
    /// "Force", value 120, addValue 15 shows "Force 120 +15".
    /// </summary>
    public static EquipPropertyItemCtrl Show(Transform parent, int id, string name, float value, float addValue, int addDepth)
    {
        GameObject eqpropertyitemPanel = GameObject.Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipPropertyItem")) as GameObject;
        Transform eqpropertyitemTran = eqpropertyitemPanel.transform;
        // Setting parent keeps the world transform, so local position and scale are reset
        // afterward.
        eqpropertyitemTran.parent = parent;
        eqpropertyitemTran.localPosition = Vector3.zero;
        eqpropertyitemTran.localScale = Vector3.one;
        EquipPropertyItemCtrl eqPropertyItemCtrl = eqpropertyitemPanel.GetComponent<EquipPropertyItemCtrl>();
        eqPropertyItemCtrl.property.text = name + " " + value + " +" + addValue;

        Common.AddDepthOfChilds(eqpropertyitemPanel, addDepth);
        return eqPropertyItemCtrl;
    }

}
