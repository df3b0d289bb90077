/*
 * A list row with an equipment name and a nested, non-clickable equipment slot; Show builds it and
 * InitOrRefresh fills or reuses it. Clicks go only to the stored callback, and only while the
 * content object is active.
 */
using UnityEngine;

public class EquipItemWithCheckCtrl : MonoBehaviour 
{

	public Transform equipAnchor;
	
	public UILabel name;

	public UISprite bg;

	public GameObject content;

	private EquipModel _equip;

	private CallBackGameObject _onClickCallBack;

	private EquipItemCtrl _itemCtrl;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}



	/// <summary>
	/// 显示这个UI,显示装备
	/// </summary>
	public static EquipItemWithCheckCtrl Show(Transform parent, EquipModel equip, int index, int addDepth = 0, CallBackGameObject onClickCallBack = null)
	{
		GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Equipment/MyEquipItemWithCheck")) as GameObject;
		// Index 12 gives MyEquipItemWithCheck.0012, which getIndex parses back to 12.
		obj.name = "MyEquipItemWithCheck." + index.ToString("0000");
		Transform _transform = obj.transform;
		
		_transform.parent = parent;
		_transform.localPosition = Vector3.zero;
		_transform.localScale = Vector3.one;
		
		Common.AddDepthOfChilds(obj, addDepth);

		EquipItemWithCheckCtrl ctrl = obj.GetComponent<EquipItemWithCheckCtrl>();
		ctrl.InitOrRefresh(equip, addDepth, onClickCallBack);
		return ctrl;
	}

	/// <summary>
	/// 根据指定数据和参数刷新此UI
	/// </summary>
	public void InitOrRefresh(EquipModel equip, int addDepth, CallBackGameObject onClickCallBack = null)
	{
		gameObject.SetActive(true);
		content.SetActive(true);
		
		_onClickCallBack = onClickCallBack;
		_equip = equip;

		name.text = equip.name;
		
		// The nested slot is created once; the plain refresh afterwards keeps the not-clickable
		// settings it was created with.
		if (_itemCtrl == null)
		{
			_itemCtrl = EquipItemCtrl.Show(equip, equipAnchor, Vector3.zero, 0.8f, addDepth + 5, false, false);
		}
		else
		{
			_itemCtrl.RefreshDataAndUI(equip);
		}
	}

	public void OnClick()
	{
		// Rows whose content is switched off ignore clicks even when a callback is set.
		if (_onClickCallBack != null && content.activeSelf == true)
		{
			_onClickCallBack(this.gameObject);
		}
	}
	
	public EquipModel getEquip()
	{
		return _equip;
	}
	
	public int getIndex()
	{
		string[] ss = gameObject.name.Split('.');
		return int.Parse(ss[1]);
		
	}
}
