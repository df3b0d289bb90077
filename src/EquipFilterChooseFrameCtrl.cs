/*
 * Shows the drop-down list of choices for one filter and reports the picked value. Show
 * instantiates the prefab and records depth and layer before the first InitAndRefresh, because
 * rows created there reuse them; later openings call InitAndRefresh directly on the same instance.
 * Nine or fewer choices go into a fixed grid, and more go into a draggable grid. Each grid keeps
 * its own pool of rows, which is reused and extended across openings. Picking a row forwards the
 * value and hides the frame.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class EquipFilterChooseFrameCtrl : MonoBehaviour {

	public Transform bgSprite;
	private Vector3 _bgLocalScale;
	public UIGrid itemGrid;
	public UIGrid itemGridForDrag;
	public UIDraggablePanel dragPanel;
	public GameObject dragContents;
	public GameObject noDragContents;
	private CallBackInt _callBack;
	private List<EquipFilterChooseItemCtrl> itemCtrls;
	private List<EquipFilterChooseItemCtrl> dragItemCtrls;

	private int _addDepth;
	private string _layer;

	private void Awake() 
	{
		// Kept so the background height is recomputed from the prefab's scale on every opening
		// rather than from the last one.
		_bgLocalScale = bgSprite.localScale;
	}
	
	private void Start() 
	{
	}
	
	private void Update() 
	{
	}

	public static EquipFilterChooseFrameCtrl Show(Transform parent,Vector3 localPos,EquipFilterData data,int addDepth,string layer, CallBackInt chooseSuccess){
		GameObject go = Object.Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipChooseBoxFrame")) as GameObject;
		Common.AddDepthOfChilds(go, addDepth);
		Common.ChangeLayerTo(go.transform,layer);
		EquipFilterChooseFrameCtrl ctrl = go.GetComponent<EquipFilterChooseFrameCtrl>();
		ctrl._addDepth = addDepth;
		ctrl._layer = layer;
		ctrl.InitAndRefresh(parent,localPos,data,chooseSuccess);
		return ctrl;
	}
	public void InitAndRefresh(Transform parent,Vector3 localPos,EquipFilterData data,CallBackInt chooseSuccess){
		this.gameObject.SetActive(true);
		Transform trans = this.transform;
		trans.parent = parent;
		trans.localPosition = localPos;
		trans.localScale = Vector3.one;
		this._callBack = chooseSuccess;
		Dictionary<int,string> dic = data.filterValueAndDesc;
		// Height grows by 45 per choice plus 30, capped at nine rows: 4 choices give 210, and 12
		// choices give 435.
		this.bgSprite.localScale = new Vector3(this._bgLocalScale.x,45 * (dic.Count > 9 ? 9:dic.Count) + 30,this._bgLocalScale.z);
		if(this.itemCtrls == null){
			this.itemCtrls = new List<EquipFilterChooseItemCtrl>();
		}
		if(this.dragItemCtrls == null){
			this.dragItemCtrls = new List<EquipFilterChooseItemCtrl>();
		}
		bool isDrag = false;
		if(dic.Count > 9){
			isDrag = true;
		}
		this.dragContents.SetActive(isDrag);
		this.noDragContents.SetActive(!isDrag);
		Transform com = this.itemGrid.transform;
		Transform dragCom = this.itemGridForDrag.transform;
		Transform aimCom = com;
		List<EquipFilterChooseItemCtrl> rightItemCtrls = itemCtrls;
		if(isDrag){
			aimCom = dragCom;
			rightItemCtrls = dragItemCtrls;
		}
		// Rows follow the dictionary's enumeration order; rows already in the chosen pool are
		// refilled first, and new ones are created only beyond the pool's size.
		ArrayList dicKeys = new ArrayList(dic.Keys);
		int itemCount = 0;
		EquipFilterChooseItemCtrl item;
		int key;
		string value;
		for(int i = 0;i < dicKeys.Count;i++){
			key = (int)dicKeys[i];
			value = dic[key];
			if(rightItemCtrls.Count > itemCount){
				rightItemCtrls[itemCount].Refresh(key,value,new CallBackInt(OnChooseCallBack));
			}else{
				item = EquipFilterChooseItemCtrl.Show(aimCom,key,value,this._addDepth,this._layer,new CallBackInt(OnChooseCallBack));
				rightItemCtrls.Add(item);
			}
			itemCount++;
		}
		// Rows left over from a longer earlier list are hidden; for example, 5 choices in a pool
		// of 8 hide rows 5 to 7.
		for(int i = dic.Count;i < rightItemCtrls.Count;i++){
			rightItemCtrls[i].gameObject.SetActive(false);
		}
		this.itemGrid.Reposition();
		this.itemGridForDrag.Reposition();
		this.dragPanel.ResetPosition();
	}
	private void OnChooseCallBack(int filterValue){
		if(this._callBack != null){
			_callBack(filterValue);
		}
		HideThis();
	}
	private void HideThis(){
		this.gameObject.SetActive(false);
	}
}
