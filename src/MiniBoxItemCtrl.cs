/*
 * Spawns one option row of a MiniboxCtrl popup and reports its index through a static callback
 * when clicked.
 */
using UnityEngine;

public class MiniBoxItemCtrl : MonoBehaviour {
	public delegate void OnChoosedItem(int filterValue);
	
	public UILabel itemLabel;

	/// <summary>
	/// Static, so the callback set by the latest Show call is used by every row.
	/// </summary>
	static OnChoosedItem _onChoosedItem;
	int _filterValue;
	
	MiniboxCtrl _parentCtrl;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	public static void Show(Transform parent, int filterValueAndPos, string name, OnChoosedItem chooseItem)
	{
		_onChoosedItem = chooseItem;
		GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Cardfilter/MiniBoxItem")) as GameObject;
		Transform field = obj.transform;
		field.parent = parent;
		// Rows rise 50 units per index from y = -160, so index 3 sits at -10.
		field.localPosition = new Vector3(0, -160 + filterValueAndPos*50, 0);
		field.localScale = Vector3.one;

		obj.GetComponent<MiniBoxItemCtrl>().init(filterValueAndPos, name);
	}
	
	void init(int filterValue, string name)
	{
		this._filterValue = filterValue;
		itemLabel.text = name;
	}
	
	void OnClickItem()
	{
		if (_onChoosedItem != null) {
			_onChoosedItem(_filterValue);
		}
	}
}
