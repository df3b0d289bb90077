/*
 * Builds one button of the equipment filter bar and keeps its label in step with the chosen value.
 * Show instantiates the prefab, sets its layer, parent and depth, then init stores the context and
 * draws the label. A click opens the choose frame held in the parent's FrameCtrl, creating it only
 * when none exists yet. The picked value comes back through OnChooseSuccessCallBack, which stores
 * it in the shared filter data, redraws the label and notifies the caller.
 */
using System.Collections.Generic;

using UnityEngine;

public class EquipFilterBtnCtrl : MonoBehaviour {

	public UILabel titleLabel;
	public Transform frameAnchor;
	private Transform _parentTrans;
	private EquipFilterCtrl _parentCtrl;
	private CallBackInt _onFilterSuccess;
	private EquipFilterData _data;
	private int _addDepth;
	private string _layer;
	
	private void Start() 
	{
	}
	
	private void Update() 
	{
	}

	public static void Show(Transform parent,EquipFilterCtrl parentCtrl, EquipFilterData data,int addDepth,string layer,CallBackInt onFilterSuccess){
		GameObject go = Object.Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipFilterBtn")) as GameObject;
		Transform goTrans = go.transform;
		Common.ChangeLayerTo(goTrans,layer);
		// The id is padded to four digits, so id 2 gives the name btnItem0002.
		go.name = "btnItem" + data.id.ToString("#0000");
		goTrans.parent = parent;
		goTrans.localPosition = Vector3.zero;
		goTrans.localScale = Vector3.one;
		Common.AddDepthOfChilds(go, addDepth);
		go.GetComponent<EquipFilterBtnCtrl>().init(parent,parentCtrl,data,addDepth,layer,onFilterSuccess);
	}
	private void init(Transform parent,EquipFilterCtrl parentCtrl,EquipFilterData data,int addDepth,string layer,CallBackInt onFilterSuccess){
		this._addDepth = addDepth;
		this._layer = layer;
		this._parentTrans = parent;
		this._parentCtrl = parentCtrl;
		this._onFilterSuccess = onFilterSuccess;
		this._data = data;
		refresh();
	}
	/// <summary>
	/// Label rule: value 0 shows the filter title, a value found in filterValueAndDesc shows its
	/// description, and a value missing from the dictionary falls back to the title.
	/// </summary>
	private void refresh(){
		string currTitle = this._data.title;
		if(this._data != null){
			Dictionary<int,string> dic = this._data.filterValueAndDesc;
			if(dic != null){
				if(dic.ContainsKey(this._data.currfilterValue)){
					if(this._data.currfilterValue == 0){
						currTitle = this._data.title;
					}else{
						currTitle = dic[this._data.currfilterValue];
					}
				}
			}
		}
		this.titleLabel.text = currTitle;
	}
	private void OnClick(){
		// All buttons of one EquipFilterCtrl reuse one frame, so later clicks only re-anchor and
		// refill it under this button's frameAnchor.
		EquipFilterChooseFrameCtrl frameCtrl = this._parentCtrl.FrameCtrl;
		if(frameCtrl != null){
			frameCtrl.InitAndRefresh(this.frameAnchor,Vector3.zero,this._data,this.OnChooseSuccessCallBack);
		}else{
			this._parentCtrl.FrameCtrl = EquipFilterChooseFrameCtrl.Show(this.frameAnchor,Vector3.zero,this._data,this._addDepth,this._layer,this.OnChooseSuccessCallBack);
		}
	}
	/**
	 * use to refresh ui btn and filterEquip
	 * */
	private void OnChooseSuccessCallBack(int filterValue){
		// Writes into the EquipFilterData object shared with EquipFilterCtrl, which reads
		// currfilterValue when it reruns the filters.
		this._data.currfilterValue = filterValue;
		this.refresh();
		if(this._onFilterSuccess != null){
			_onFilterSuccess(filterValue);
		}
	}
}
