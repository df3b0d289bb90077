/*
 * Represents one selectable row of the choose frame. Show instantiates and places it, and Refresh
 * reactivates it and binds a value, label and callback so a pooled row can be reused; a click
 * passes the bound value to the callback.
 */
using UnityEngine;

public class EquipFilterChooseItemCtrl : MonoBehaviour {

	public UILabel title;
	private CallBackInt _callBack;
	private int _filterValue;
	private void Start() 
	{
	}
	
	private void Update() 
	{
	}

	public static EquipFilterChooseItemCtrl Show(Transform parent,int filterValue,string name,int addDepth,string layer,CallBackInt callBack){
		GameObject go = Object.Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipChooseBoxItem")) as GameObject;
		Transform goTrans = go.transform;
		Common.ChangeLayerTo(goTrans,layer);
		goTrans.parent = parent;
		goTrans.localPosition = Vector3.zero;
		goTrans.localScale = Vector3.one;
		Common.AddDepthOfChilds(go, addDepth);
		EquipFilterChooseItemCtrl ctrl = go.GetComponent<EquipFilterChooseItemCtrl>();
		ctrl.Refresh(filterValue,name,callBack);
		return ctrl;
	}
	public void Refresh(int filterValue,string name,CallBackInt callBack){
		// Reactivated here because pooled rows may have been hidden by the frame.
		this.gameObject.SetActive(true);
		this._filterValue = filterValue;
		this._callBack = callBack;
		this.title.text = name;
	}
	private void OnClick(){
		if(this._callBack != null){
			this._callBack(_filterValue);
		}
	}
}
