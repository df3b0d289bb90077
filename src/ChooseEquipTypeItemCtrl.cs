/*
 * Displays one selectable equipment type entry. Show instantiates the prefab, names it from index,
 * places it at pos under anchor, raises its depth and calls Init. Init stores the data and
 * callback, draws the name and icon, and turns the BoxCollider on or off according to canBeClick.
 * Refresh swaps in new data and redraws the entry. A click passes the current data to the callback
 * when both are set.
 */
using UnityEngine;

public class ChooseEquipTypeItemCtrl : MonoBehaviour {
	public delegate void CallBackTypeInfo(EquipTypeInfo typeInfo);

	public UILabel name;
	public GameObject txt;

	private CallBackTypeInfo _OnChooseSuccess;
	private EquipTypeInfo _data;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public static ChooseEquipTypeItemCtrl Show(Transform anchor,int addDepth,Vector3 pos,int index,
	                                           EquipTypeInfo data,CallBackTypeInfo  OnChooseSuccess = null,bool canBeClick=true)
	{
		GameObject go=GameObject.Instantiate(Resources.Load("ScenePrefabs/Fengdi/ChooseEquipAwardTypeItem")) as GameObject;
		Transform t=go.transform;
		// The #0000 format pads the number to four digits, so index 7 gives item0007 and the names
		// sort in index order.
		go.name="item"+index.ToString("#0000");
		t.parent=anchor;
		t.localScale=Vector3.one;
		t.localPosition=pos;
		Common.AddDepthOfChilds(go,addDepth);
		ChooseEquipTypeItemCtrl ctrl=go.GetComponent<ChooseEquipTypeItemCtrl>();
		ctrl.Init(data,OnChooseSuccess,canBeClick);
		return ctrl;
	}
	void Init(EquipTypeInfo data,CallBackTypeInfo  OnChooseSuccess,bool canBeClick=true)
	{
		_data=data;
		_OnChooseSuccess=OnChooseSuccess;
		refreshUI();
		BoxCollider curCollider=this.GetComponent<BoxCollider>();
		if(curCollider!=null)
		{
			// Turning the collider off stops the entry from receiving clicks, so OnClick does not
			// fire. Without a collider, clickability is left unchanged.
			curCollider.enabled=canBeClick;
		}
	}
	void refreshUI()
	{
		if(_data!=null)
		{
			name.text=_data.name;
			// The icon path is AwardIcons/ followed by img and .jpg. A null _data skips both the
			// label and the icon.
			TextureLoader.BeginLoad(txt,"AwardIcons/"+_data.img+".jpg",null,false,false,string.Empty);
		}
	}
	public void Refresh(EquipTypeInfo data)
	{
		_data=data;
		refreshUI();
	}
	void OnClick()
	{
		if(_data!=null&&_OnChooseSuccess!=null)
		{
			_OnChooseSuccess(_data);
		}
	}
}
