/*
 * Shows the battle-record page, which has a turn dropdown, a group dropdown, and either a list of
 * fight records or a list of SaiKuang groups. Show instantiates the prefab, and Init sends the
 * first request with turn and group -1. The response supplies the selected turn and group, builds
 * the stage/group tables, and sends the items to the record builder or the SaiKuang builder by
 * comparing the turn with offsetStage. Each builder creates data objects and starts a coroutine
 * that reuses pooled item controllers, adds new ones and hides the surplus. Picking a dropdown
 * entry updates the selection and sends a new request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Id and display title of one entry in the turn or group dropdown.
/// </summary>
public class btnItemData{
	public int id;
	public string title;
	public btnItemData(int id,string title) {
		this.id = id;
		this.title = title;
	}
}
public class Kuafu_BattleRecordCtrl : MonoBehaviour {

	public UILabel btnTurnLabel;
	public UILabel btnGroupLabel;
	public UILabel noRecordTip;

	public UIGrid turnGrid;
	public UIGrid groupGrid;
	public UIGrid recordItemGrid;
	public UIGrid saikuangItemGrid;
	public GameObject btnTurnItems;
	public GameObject btnGroupItems;
	public Transform btnTurnBgSprite;
	public Transform btnGroupBgSprite;
	public UIDraggablePanel dragPanelForRecord;
	public UIDraggablePanel dragPanelForSaiKuang;
	public GameObject contentForRecordGo;
	public GameObject contentForSaiKuangGo;
	public GameObject btnGroup;

	private KuaFuMainCtrl _parentCtrl;

	private List<KuaFuRecordItemData> _currRecordItemDatas;
	private List<KuaFuSaiKuangData> _currSaiKuangItemDatas;

	/// <summary>
	/// Pooled record rows, reused by index across refreshes; rows beyond the current data count are
	/// hidden, not destroyed.
	/// </summary>
	private List<KuaFu_BattleRecordItemCtrl> existRecordItemCtrls = new List<KuaFu_BattleRecordItemCtrl>();
	private List<kuaFu_SaiKuangItemCtrl> existSaiKuangItemCtrls = new List<kuaFu_SaiKuangItemCtrl>();
	/// <summary>
	/// Separate pool used when isJueSai is true; both pools share saikuangItemGrid, and the pool
	/// not in use is hidden.
	/// </summary>
	private List<kuaFu_SaiKuangItemCtrl> existJSSaiKuangItemCtrls = new List<kuaFu_SaiKuangItemCtrl>();

	/// <summary>
	/// First stage id that shows SaiKuang data instead of fight records; it is overwritten by every
	/// response.
	/// </summary>
	private int _offsetStage;

	private btnItemData _currTurnData;
	private btnItemData _currGroupData;

	/// <summary>
	/// Stays true until the first response has set the dropdown labels; after that the click
	/// handlers set them.
	/// </summary>
	private bool _isFirstIn = true;

	/// <summary>
	/// Both ids start at -1; the initial request sends these values and the response supplies the
	/// actual selection.
	/// </summary>
	private int _currTurnId = -1;
	private int _currGroupId = -1;

	/// <summary>
	/// For each stage id, holds its "turnName" string and a Dictionary&lt;int,btnItemData&gt; of
	/// its groups under "groups".
	/// </summary>
	private Dictionary<int,Dictionary<string , object>> _stageAndgroupDic =new Dictionary<int,Dictionary<string , object>>();
	/// <summary>
	/// Groups of the current turn, swapped in by setBtnTurnData; this is empty for SaiKuang stages.
	/// </summary>
	private Dictionary<int,btnItemData> _currGroupDatas = new Dictionary<int,btnItemData>();

	/// <summary>
	/// Pooled group dropdown buttons, reused across turns.
	/// </summary>
	private List<KuaFuRecordBtnItemCtrl> _existBtnItemCtrl = new List<KuaFuRecordBtnItemCtrl> ();
	void Awake(){

	}

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Instantiates the prefab under anchor, resets its local position to zero and its scale to
	/// one, then starts the first request.
	/// </summary>
	public static void Show(KuaFuMainCtrl parentCtrl,Transform anchor){
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_BattleRecord"));
		Transform goT = go.transform;
		goT.parent = anchor;
		goT.localPosition = Vector3.zero;
		goT.localScale = Vector3.one;

		Kuafu_BattleRecordCtrl ctrl = go.GetComponent<Kuafu_BattleRecordCtrl>();
		ctrl.Init(parentCtrl);
	}

	void Init(KuaFuMainCtrl parentCtrl){
		_parentCtrl = parentCtrl;
		requestAndSetUI ();
	}

	void requestAndSetUI(){
		requestAndRefreshData (_currTurnId, _currGroupId);
	}

	IEnumerator refreshRecordItems(List<KuaFuRecordItemData> datas){
		// Waits one frame before touching the pooled rows.
		yield return 0;
		_currRecordItemDatas = datas;
		if (_currRecordItemDatas.Count != 0) {
			Transform itemAnchor = recordItemGrid.transform;
			for (int i = 0; i < datas.Count; i++) {
				// Row i is reused when it exists and created otherwise; for example, 5 pooled rows
				// and 3 records refresh rows 0-2 and hide rows 3-4 below.
				if (existRecordItemCtrls.Count > i) {
					existRecordItemCtrls [i].RefreshDataAndUI (datas [i]);
				} else {
					KuaFu_BattleRecordItemCtrl newItemCtrl = KuaFu_BattleRecordItemCtrl.Show (this,itemAnchor, datas [i]);
					existRecordItemCtrls.Add (newItemCtrl);
				}
			}
			recordItemGrid.Reposition();
			noRecordTip.text = string.Empty;
		}else{
			noRecordTip.text = Strings._(Strings.NoKuaFuRecord);
		}
		if (existRecordItemCtrls.Count > datas.Count) {
			for (int i= datas.Count;i<existRecordItemCtrls.Count;i++) {
				existRecordItemCtrls [i].gameObject.SetActive (false);
			}
		}
		dragPanelForRecord.ResetPosition ();
	}

	IEnumerator refreshSaiKuangItems(List<KuaFuSaiKuangData> datas,bool isJueSai){
		yield return 0;
		_currSaiKuangItemDatas = datas;

		// Picks the pool from isJueSai; the other pool is hidden further down, so only one set
		// shows in the shared grid.
		List<kuaFu_SaiKuangItemCtrl> tempItemCtrl = existSaiKuangItemCtrls;
		if (isJueSai) {
			tempItemCtrl = existJSSaiKuangItemCtrls;
		}

		if (_currSaiKuangItemDatas.Count != 0) {
			Transform itemAnchor = saikuangItemGrid.transform;
			for (int i = 0; i < datas.Count; i++) {
				if (tempItemCtrl.Count > i) {
					tempItemCtrl [i].RefreshDataAndUI (datas [i]);
				} else {
					kuaFu_SaiKuangItemCtrl newItemCtrl = kuaFu_SaiKuangItemCtrl.Show (itemAnchor, datas [i],isJueSai,false,"3DUI");
					tempItemCtrl.Add (newItemCtrl);
				}
			}
			saikuangItemGrid.Reposition();
			noRecordTip.text = string.Empty;
		}else{
			noRecordTip.text = Strings._(Strings.NoKuaFuRecord);
		}
		if (tempItemCtrl.Count > datas.Count) {
			for (int i= datas.Count;i<tempItemCtrl.Count;i++) {
				tempItemCtrl [i].gameObject.SetActive (false);
			}
		}

		if (isJueSai) {
			for (int i = 0; i < existSaiKuangItemCtrls.Count; i++) {
				existSaiKuangItemCtrls [i].gameObject.SetActive (false);
			}
		} else {
			for (int i = 0; i < existJSSaiKuangItemCtrls.Count; i++) {
				existJSSaiKuangItemCtrls [i].gameObject.SetActive (false);
			}
		}
		saikuangItemGrid.Reposition();
		dragPanelForSaiKuang.ResetPosition ();
	}

	void requestAndRefreshData(int turnId,int groupId){
		Dictionary<string,object> param = new Dictionary<string, object>();
		param ["need_stage"] = turnId;
		param ["need_groupid"] = groupId;
		DataHelper.Rpc ("cross.logic_fight_record.on_info", param, delegate(ushort methodId, ushort seq, Dictionary<string,object> rst) {
			Dictionary<string,object> rstDic = (Dictionary<string,object>)rst["rst"];
			int crossid = int.Parse(rstDic["crossid"].ToString());
			// The selection comes from the server, not from the requested ids, so a request with
			// -1 still ends with real values.
			_currTurnId = int.Parse(rstDic["selectedStage"].ToString());
			_currGroupId = int.Parse(rstDic["selectedGroupid"].ToString());
			int offsetStage = int.Parse(rstDic["offsetStage"].ToString());
			// This must be set before serializeStageAndGroupDatas, because its
			// getTurnNameByStageId reads _offsetStage.
			_offsetStage = offsetStage;
			// The request from Init passes -1, so the stage/group tables and the turn buttons are
			// built from that response.
			if(turnId == -1){
				Dictionary<string,object> dicInfo = (Dictionary<string,object>)rstDic["dicStageGroups"];
				serializeStageAndGroupDatas(dicInfo,offsetStage);
			}
			List<object> items = (List<object>)rstDic["items"];
			// Stages at or past offsetStage show SaiKuang groups, and a difference of exactly 10
			// sets isJuesai (offset 100 with stage 110, for example). Lower stages show fight
			// records.
			if(_currTurnId >= _offsetStage){
				bool isJuesai = (_currTurnId - _offsetStage) == 10;
				refreshItemBySaiKuang(items,isJuesai);
			}else{
				refreshItemByRecord(items,crossid);
			}
			if(_isFirstIn){
				_isFirstIn = false;
				// Saved first because setBtnTurnData selects the turn's first group and overwrites
				// _currGroupId.
				int selectedGroupId = _currGroupId;
				setBtnTurnData(_currTurnId);
				if(_currGroupDatas.ContainsKey(selectedGroupId)){
					setBtnGroupData(selectedGroupId);
				}else{
					setBtnGroupData(_currGroupId);
				}
			}
		},null);
	}

	void refreshItemByRecord(List<object> items,int crossId){
		contentForSaiKuangGo.SetActive (false);
		contentForRecordGo.SetActive (true);
		List<KuaFuRecordItemData> datas = new List<KuaFuRecordItemData> ();
		// Stage and group names come from the current dropdown selection. On the first response
		// both are still null and become empty, since setBtnTurnData runs after this builder.
		string title = Strings._(Strings.Jie).Replace("#",crossId.ToString());
		string stagename = _currTurnData == null ? string.Empty : _currTurnData.title;
		string groupname = _currGroupData == null ? string.Empty : _currGroupData.title;
		bool isOpenReplay = ConfigSystem.isOpenReplay;
		for(int i = 0; i < items.Count;i ++){
			Dictionary<string,object> item = (Dictionary<string,object>)items[i];
			string battleId = item["battleid"].ToString();
			string nameInfo = item["desc"].ToString();
			// desc holds both names separated by '#', as in "A#B"; a desc without '#' throws on
			// strs[1].
			string[] strs = nameInfo.Split('#');
			string name1 = strs[0];
			string name2 = strs[1];
			string time = item["begin_time"].ToString();
			bool isWin = item["is_victory"].ToString() == "1";
			// Rows are numbered from 1 in server order.
			KuaFuRecordItemData data = new KuaFuRecordItemData(i + 1,battleId,title,stagename,groupname,isWin,name1,name2,time,isOpenReplay);
			datas.Add(data);
		}
		StartCoroutine(refreshRecordItems(datas));
	}
	void refreshItemBySaiKuang(List<object> items,bool isJuesai){
		contentForRecordGo.SetActive (false);
		contentForSaiKuangGo.SetActive (true);
		// Own gpid in the "gsid-PlayerID" form, for example "5-123", passed to the face-data
		// helper.
		string gpId = RoleData.Own ().gsid + "-" + RoleData.Own ().PlayerID;
		List<KuaFuSaiKuangData> datas = new List<KuaFuSaiKuangData> ();
		for(int i =0; i< items.Count; i++){
			KuaFuSaiKuangData data = new KuaFuSaiKuangData();
			Dictionary<string,object> item = (Dictionary<string,object>)items[i];
			data.name = item["group_name"].ToString();
			data.id = int.Parse(item["groupid"].ToString());
			// players is a comma-separated list of keys into playersPool; empty or unknown keys
			// are dropped and the remaining order is kept.
			string[] strs = item["players"].ToString().Split(',');
			Dictionary<string, KuaFuFaceData> players =OtherPlayerHelper.GetKuaFuPlayerFaceDataPool((Dictionary<string,object>)item["playersPool"],gpId);
			List<KuaFuFaceData> netdatas = new List<KuaFuFaceData>();
			for(int j = 0;j < strs.Length;j ++){
				string key = strs[j];
				if(!string.IsNullOrEmpty(key) && players.ContainsKey(key)){
					KuaFuFaceData faceData = players[key];
					netdatas.Add(faceData);
				}
			}
			data.players = netdatas;
			datas.Add(data);
		}
		StartCoroutine(refreshSaiKuangItems (datas,isJuesai));
	}

	/// <summary>
	/// 将轮次信息以key：id ，value:轮次名 存放到字典中
	/// </summary>
	/// <param name="dicInfo">Turn info.</param>
	void serializeStageAndGroupDatas(Dictionary<string,object> dicInfo, int offsetStage){
		foreach (KeyValuePair<string,object> stages in dicInfo) {
			int stageId = int.Parse(stages.Key);
			string turnName = getTurnNameByStageId(stageId);
			Dictionary<int,btnItemData> group = new Dictionary<int, btnItemData>();
			// Stages at or past offsetStage get an empty group map, so selecting one hides the
			// group button through setBtnTurnData.
			if(stageId >= offsetStage){

			}else{
				List<object> groups = (List<object>)stages.Value;
				for(int i = 0;i < groups.Count;i ++){
					Dictionary<string,object> groupItem = (Dictionary<string,object>)groups[i];
					int groupId = int.Parse(groupItem["groupid"].ToString());
					string groupName = groupItem["groupName"].ToString();
					btnItemData itemData = new btnItemData(groupId,groupName);
					group[groupId] = itemData;
				}
			}
			Dictionary<string , object> stageAndGroup = new Dictionary<string , object>();
			stageAndGroup["turnName"] = turnName;
			stageAndGroup["groups"] = group;
			_stageAndgroupDic[stageId] = stageAndGroup;
		}

		// With no stages, the group backdrop collapses to zero height.
		if (_stageAndgroupDic.Count == 0) {
			Debug.LogError ("没有信息");
			Vector3 groupLocalScale = btnGroupBgSprite.localScale;
			btnGroupBgSprite.localScale = new Vector3 (groupLocalScale.x, 0, 0);
		}

		Transform itemAnchor = turnGrid.transform;
		Vector3 localScale = btnTurnBgSprite.localScale;
		// The backdrop height grows by 51 per stage, so 3 stages give 153.
		btnTurnBgSprite.localScale = new Vector3 (localScale.x, _stageAndgroupDic.Count * 51,0);
		foreach(KeyValuePair<int,Dictionary<string,object>> temp in _stageAndgroupDic){

			int id = temp.Key;
			Dictionary<string,object> dics = temp.Value;
			string turnName = dics["turnName"].ToString();
			btnItemData data =new btnItemData(id,turnName);
			// A turn button sends a new request only when a different stage is picked, and keeps
			// the current group id; the list closes either way.
			KuaFuRecordBtnItemCtrl.Show(itemAnchor,data,delegate(int retunId) {
				if(retunId != _currTurnId){
					setBtnTurnData(retunId);
					requestAndRefreshData(_currTurnId,_currGroupId);
				}
				OnCloseBtnTurnItem();
			});
			turnGrid.repositionNow = true;
		}
	}

	string getTurnNameByStageId(int id){
		bool isSaiKuang = false;
		// Stage ids at or past _offsetStage are mapped back to the base progress value and get the
		// SaiKuang suffix; for example, offset 100 and id 103 read as 3.
		if(id >= _offsetStage){
			isSaiKuang = true;
			id -= _offsetStage;
		}
		KFProGress pro = (KFProGress)id;
		string name = string.Empty;
		// Entries 1-5 of the comma-separated titles name the five stages, MingRenTang uses its own
		// string, and any other value yields an empty name.
		string[] names = Strings._(Strings.KuaFuPeocessTitles).Split(',');
		switch(pro){
		case KFProGress.StageFirst:
			name = names[1];
			break;
		case KFProGress.StageSecond:
			name = names[2];
			break;
		case KFProGress.StageThird:
			name = names[3];
			break;
		case KFProGress.StageFour:
			name = names[4];
			break;
		case KFProGress.JueSai:
			name = names[5];
			break;
		case KFProGress.MingRenTang:
			name = Strings._(Strings.MingRenTang);
			break;
		}
		if(isSaiKuang){
			name += Strings._(Strings.KuaFuSaiKuang);
		}
		return name;
	}
	void setBtnTurnData(int id){
		_currTurnId = id;
		if (_stageAndgroupDic.ContainsKey (id)) {
			Dictionary<string,object> txts = (Dictionary<string,object>)_stageAndgroupDic[id];
			string stageName = txts["turnName"].ToString();
			btnTurnLabel.text = stageName;
			_currTurnData = new btnItemData(id,stageName);
			_currGroupDatas = (Dictionary<int,btnItemData>)txts ["groups"];
			// A turn without groups hides the group button, stores -1 as the group id, and returns
			// before the group list is touched.
			if (_currGroupDatas.Count == 0) {
				btnGroup.SetActive (false);
				setBtnGroupData (-1);
				return;
			} else {
				btnGroup.SetActive (true);
			}
			Vector3 localScale = btnGroupBgSprite.localScale;
			btnGroupBgSprite.localScale = new Vector3 (localScale.x, _currGroupDatas.Count * 51,0);
			Transform itemAnchor = groupGrid.transform;
			int i = 0;
			foreach(KeyValuePair<int,btnItemData> temp in _currGroupDatas){

				int groupId = temp.Key;
				// The first group is selected automatically each time a turn is set.
				if(i == 0){
					setBtnGroupData(groupId);
				}
				btnItemData tempItemData = temp.Value;
				if(_existBtnItemCtrl.Count > i){
					_existBtnItemCtrl[i].RefreshData(tempItemData);
				}else{
					KuaFuRecordBtnItemCtrl itemCtrl = KuaFuRecordBtnItemCtrl.Show(itemAnchor,tempItemData,delegate(int retunId) {
						if(retunId != _currGroupId){
							setBtnGroupData(retunId);
							requestAndRefreshData(_currTurnId,_currGroupId);
						}
						OnCloseBtnGroupItem();
					});
					_existBtnItemCtrl.Add(itemCtrl);
				}
				i++;
				groupGrid.repositionNow = true;
			}
			// Hides pooled buttons beyond this turn's group count; for example, 4 pooled buttons
			// and 2 groups hide buttons 2 and 3.
			if(_existBtnItemCtrl.Count > _currGroupDatas.Count){
				for(int t = _currGroupDatas.Count; t < _existBtnItemCtrl.Count; t++){
					_existBtnItemCtrl[t].gameObject.SetActive(false);
				}
			}
		} else {
			Debug.LogError ("ERROR: 没有此轮次id" + _currTurnId);
		}
	}

	void setBtnGroupData(int id){
		_currGroupId = id;
		// -1 is the no-group marker and hides the group button; any other id shows the button,
		// even when the id is not in _currGroupDatas.
		if (_currGroupId == -1) {
			btnGroup.SetActive (false);
		} else {
			btnGroup.SetActive (true);
		}
		// An unknown id logs an error and leaves the label and _currGroupData from the previous
		// selection.
		if (_currGroupDatas.ContainsKey (id)) {
			btnItemData data = (btnItemData)_currGroupDatas [id];
			btnGroupLabel.text = data.title;
			_currGroupData = data;
		} else {
			Debug.LogError("没有此分组id" + _currGroupId +" .如果是赛况信息，正常，否则 请检查");
		}

	}
	void OnCickChangeGroup(){
		btnGroupItems.SetActive (true);
	}
	void OnClickChangeTurna(){
		btnTurnItems.SetActive (true);
	}
	void OnCloseBtnTurnItem(){
		btnTurnItems.SetActive (false);
	}
	void OnCloseBtnGroupItem(){
		btnGroupItems.SetActive (false);
	}
}
