/*
 * Builds the popup frame from a prefab, adds one MiniBoxItemCtrl row per label in data.childLabels
 * and sizes the background to fit. A row click forwards the row index to the static callback and
 * then destroys the frame.
 */
using UnityEngine;

public class MiniboxCtrl : MonoBehaviour {
	public delegate void OnChoosedSuccess(int filterValue);
	public CardFilterBigFilter  bigFilter;
	private FilterBigBtnData _data;
	
	public GameObject bg;
	public Transform itemAnchor;
	
	static OnChoosedSuccess _onChoosedSuccess;
	
	void Start () {
	
	}

	void Update () {
	
	}
	
	public static void Show(Transform parent, Vector3 localPos, FilterBigBtnData data, OnChoosedSuccess chooseSuccess)
	{
		_onChoosedSuccess = chooseSuccess;
		GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Cardfilter/MiniBoxFrame")) as GameObject;
		Transform field = obj.transform;
		field.parent = parent;
		field.localPosition = localPos;
		field.localScale = Vector3.one;
		
		obj.GetComponent<MiniboxCtrl>().init(data);
	}
	
	void init(FilterBigBtnData data)
	{
		_data = data;
		
		for (int i = 0; i < data.childLabels.Count; i++) {
			MiniBoxItemCtrl.Show(itemAnchor, i, data.childLabels[i], onChooseItem);
		}
		
		Vector3 oldBgScale = bg.transform.localScale;
		// The height is 75 per row plus 30, so 3 rows give a height of 255.
		bg.transform.localScale = new Vector3(oldBgScale.x, data.childLabels.Count*75+30, oldBgScale.z);
	}
	
	void OnClose()
	{
		Destroy(this.gameObject);
	}
	
	void onChooseItem(int filterValue)
	{
		// The callback runs before the frame is destroyed, so it can still read this popup's
		// state.
		if (_onChoosedSuccess != null) {
			_onChoosedSuccess(filterValue);
		}
		
		OnClose();
	}
}
