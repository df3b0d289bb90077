/*
 * Shows an equipment's name, type, quality, icon and up to four property lines, either for its
 * current level or, in future mode, for the next level. initAndRefresh fills the header and icon
 * through showByIsQianghua, then walks the current property dictionary. In future mode it reads
 * each key's value from a level+1 model built with the same awakening and melt values. Show builds
 * the prefab and returns the controller, and callers call initAndRefresh again to refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using CombatEntity;

public class EquipSimpleInfoCtrl : MonoBehaviour
{
    public GameObject equipAnchor;
    public UILabel equipName;
    public UILabel equipType;
    public UILabel equipQuality;
    public UILabel[] propertys;

    public GameObject notQianghua;
    public GameObject Qianghua;
    public GameObject oldEquip;
    public GameObject newEquip;

    private EquipModel _equip;
    private int _addDepth = 0;

    private EquipItemCtrl _itemCtrl;
    private EquipItemCtrl _oldItemCtrl;
    private EquipItemCtrl _newItemCtrl;

    private Dictionary<int, float> _propertyInfoDic;//装备的属性字典：key是属性type，value是属性值
    private Dictionary<int, float> _propertyAddInfoDic;//装备的Next属性字典：key是属性type，value是属性值
    private Dictionary<int, string> _dicAllProperty;//所有属性字典
	private Dictionary<int, float> _propertyInfoGrowRate;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 记得设置depth
    /// </summary>
    /// <param name="equip"></param>
    public void initAndRefresh(EquipModel equip, int addDepth = 0, bool isShowFuture=false)
    {
        _equip = equip;
        _addDepth = addDepth;
		showByIsQianghua(isShowFuture);

        // The full property-name table is fetched on the first call and cached for later
        // refreshes.
        if (_dicAllProperty == null)
		    _dicAllProperty = EquipHelper.GetInstance().DicAllPropertys;
        _propertyInfoDic = equip.GetPropertyInfoDic;
		if (isShowFuture)
		{
			_propertyInfoGrowRate = equip.GetPropertyInfoGrowRate;
		}
        if (isShowFuture) {
            EquipModel next = new EquipModel().InitPlayerEquipWithInfo (0, equip.equipId, equip.equipLevel+1,
                                        equip.jueXingTime, equip.melt_violeSoul, equip.melt_tongqian, equip.melt_soul);
            _propertyAddInfoDic = next.GetPropertyInfoDic;
        }

        int index = 0;
        // Properties whose current value is 0 are skipped and use no label slot. In future mode
        // the shown number comes from the next level's dictionary, which must therefore contain
        // every nonzero current key.
        foreach (KeyValuePair<int, float> pair in _propertyInfoDic)
        {
            if (pair.Value == 0)
                continue;
            string name = _dicAllProperty[pair.Key];
            // Only propertys[0] to propertys[3] are filled; further nonzero entries are logged and
            // not shown.
            if (index > 3)
            {
                Debug.LogError("该装备配置的属性超过4条！");
            }
			else if (isShowFuture)
			{
				if (pair.Key == 10)// 世界伤害加成
				{
					propertys[index++].text = name + ":[197b20]" + (_propertyAddInfoDic[pair.Key] * 100f).ToString("0.0") + "%[-]";
				}
				else
				{
					propertys[index++].text = name + ":[197b20]" + _propertyAddInfoDic[pair.Key] + "[-]";
				}
			}
			else
            {
				if (pair.Key == 10)// 世界伤害加成
				{
					// Key 10 is shown as a percentage with one decimal, e.g. 0.125 becomes 12.5%.
					// The bracketed hex code colours the value in NGUI markup, [-] ends the
					// colour, and future mode uses a different code.
					propertys[index++].text = name + ":[691f01]" + (pair.Value*100f).ToString ("0.0") + "%[-]";
				}
				else
				{
                                	propertys[index++].text = name + ":[691f01]" + pair.Value + "[-]";
				}
            }
        }
    }

    public static EquipSimpleInfoCtrl Show(Transform parent, EquipModel equip, int addDepth, bool isShowFuture=false)
    {
        GameObject prefab = Resources.Load("ScenePrefabs/Equipment/EquipSimpleInfo") as GameObject;
        GameObject panel = Object.Instantiate(prefab) as GameObject;
        Transform panelT = panel.transform;
        panelT.parent = parent;
        panelT.localPosition = Vector3.zero;
        panelT.localScale = Vector3.one;
        EquipSimpleInfoCtrl ctrl = panel.GetComponent<EquipSimpleInfoCtrl>();
        // AddDepthOfChilds runs before initAndRefresh, which creates the icon with its own depth
        // offset from addDepth.
        Common.AddDepthOfChilds(panel, addDepth);
        ctrl.initAndRefresh(equip, addDepth, isShowFuture);
        return ctrl;
    }

	private void showByIsQianghua(bool isShowFuture)
	{
		equipName.text = _equip.name;
		equipType.text = _equip.typeInfo.name;
		// The quality name is left empty when rarityInfo is null.
		equipQuality.text = Strings._(Strings.Quality)+":" + (_equip.rarityInfo == null ? string.Empty : _equip.rarityInfo.name);
		// Future mode shows the level+1 icon through _newItemCtrl, and normal mode shows the
		// current one through _itemCtrl. Each is created once and then refreshed.
		if (isShowFuture)
		{
			EquipModel equipTemp = new EquipModel().InitPlayerEquipWithInfo(0, _equip.equipId, _equip.equipLevel+1,
			                                                                _equip.jueXingTime, _equip.melt_violeSoul, _equip.melt_tongqian, 
			                                                                _equip.melt_soul);
			if (_newItemCtrl == null)
			{
				_newItemCtrl = EquipItemCtrl.Show(equipTemp, equipAnchor.transform, Vector3.zero, 1.0f, _addDepth+10);
			}
			else
			{
				_newItemCtrl.RefreshDataAndUI(equipTemp);
			}
		}
		else
		{
			if (_equip.typeInfo == null)
			{
				Debug.LogError("typeInfo == null");
				return;
			}
			if (_itemCtrl == null)
			{
				_itemCtrl = EquipItemCtrl.Show(_equip, equipAnchor.transform, Vector3.zero, 1.0f, _addDepth+11);
			}
			else
			{
				_itemCtrl.RefreshDataAndUI(_equip);
			}
		}
	}
}
