/*
 * Runs the clearance message dialog for the current level: show opens the frame, sorts the given
 * messages by rank id, and builds one row per message plus a trailing "look more" row.
 * _itemDatalist holds the message data and _itemlist the row objects. Rows call back into
 * reposition when they expand or collapse. OnClkPingLun posts the player's message and, on
 * success, inserts it into both lists, renumbers rank ids and renames the rows so the grid lays
 * them out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearranceStragyCtrl : MonoBehaviour {
	
	public UILabel title;
	public UILabel btnLable;
	public UIInput liuyanInput;
	public GameObject itemAnchor;
	public UIGrid grid;
	
	
	/// <summary>
	/// Defaults to 150 characters; Awake replaces it with the TongGuanLiuYanLength config value
	/// when that is set.
	/// </summary>
	private int _maxLiuYanCount  = 150;
	private string _LiuYanCountTip = string.Empty;

	/// <summary>
	/// Posts counted against maxPinLunCount; seeded from the first message's leavewords_count and
	/// raised by one per successful post.
	/// </summary>
	private int _pinLunCount;
	private int maxPinLunCount;

	private List<GameObject> _itemlist;
	private List<ClearanceStragyItemData> _itemDatalist;


	public List<ClearanceStragyItemData> itemdatalist{
		get{return _itemDatalist;}
	}
	
	public List<GameObject> itemlist{
		get{return _itemlist;}
	}
	
	void Awake() {
		string param = ConfigSystem.GetInstance().GetParamByKey("TongGuanLiuYanLength");
		if (!string.IsNullOrEmpty(param)) {
			_maxLiuYanCount = int.Parse(param);
			liuyanInput.maxChars = _maxLiuYanCount;
			// The tip's placeholders are filled in: # with the dialog title, @ with the limit and
			// $ with half the limit, e.g. 200 and 100.
			_LiuYanCountTip = Strings._(Strings.InputStringIsTooLongTip).Replace("#", 
				Strings._(Strings.TongGuanLiuYanTitle)).Replace(
					"@", _maxLiuYanCount.ToString()).Replace("$", (_maxLiuYanCount/2).ToString());
		} else {
			_LiuYanCountTip = Strings._(Strings.RoleNameTooLong).Replace(
				"#", _maxLiuYanCount.ToString()).Replace("@", (_maxLiuYanCount/2).ToString());
		}
		
		title.text = Strings._(Strings.TongGuanLiuYan);
		btnLable.text = Strings._(Strings.PingLun);
		liuyanInput.defaultText = Strings._(Strings.TongGuanLiuYanDefaultText);
		_itemlist = new List<GameObject>();
		_itemDatalist = new List<ClearanceStragyItemData>();
		// Parsed without a fallback, so the player_leavewords_count config value has to be present
		// and numeric.
		maxPinLunCount = int.Parse(ConfigSystem.GetInstance().GetParamByKey("player_leavewords_count"));
	}
	
	public static void show(List<ClearanceStragyItemData> itemlist){
		CommonDialogFrameCtrl _dialog = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Common/ClearanceStrategy"
		                                                                , 1.0f, 700, true, 0.0f, 0.0f, 0.0f);
		_dialog.closeWhenClickFrame = false;
		
		ClearranceStragyCtrl _ctrl = _dialog.GetComponentInChildren<ClearranceStragyCtrl>();
		// initItem sorts itemlist in place, and that same list object is then kept as
		// _itemDatalist, so later inserts and appends also change the caller's list.
		_ctrl.initItem(itemlist);
		_ctrl._itemDatalist = itemlist;
	}
	
	private static int sortByRankId(ClearanceStragyItemData a , ClearanceStragyItemData b){
		return a.rankeID > b.rankeID ? 1 : a.rankeID < b.rankeID? -1 : 0;
	}
	
	public void initItem(List<ClearanceStragyItemData> itemlist){
		itemlist.Sort(sortByRankId);
		Common.ClearAllOldContents(itemAnchor.transform,false);
		_itemlist.Clear();
		
		// An empty list resets the post count and builds no look-more row.
		if( itemlist.Count == 0){
			_pinLunCount = 0;
			return;
		}
		
		_pinLunCount = itemlist[0].leavewords_count;
		for ( int i=0;i<itemlist.Count ; i++) {
			GameObject item = ClearranceStragyItemCtrl.initItem(itemAnchor , itemlist[i],this);
			_itemlist.Add(item);
		}
		
		// The look-more row is added last, so after initItem the row list is one longer than the
		// data list.
		GameObject LookMoreItem = ClearanceStrategyLookMoreCtrl.initLookMore(itemAnchor);
		LookMoreItem.transform.name = "LookMoreItem";
		LookMoreItem.GetComponent<ClearanceStrategyLookMoreCtrl>().getClearanceDiaLogCtrl(this);
		_itemlist.Add(LookMoreItem);
		grid.repositionNow = true;
	}
	
	/// <summary>
	/// Appends one row for an entry fetched by the look-more row; the caller adds the data to
	/// itemdatalist itself.
	/// </summary>
	public void initOnebyOne(ClearanceStragyItemData item){
		GameObject go = ClearranceStragyItemCtrl.initItem(itemAnchor , item,this);
		_itemlist.Add(go);		
		grid.repositionNow = true;
	}
	
	private void OnClkPingLun(){
		if(string.IsNullOrEmpty(liuyanInput.text)){
			return;
		}
		
		// Once the post count reaches the configured limit, the input is cleared and nothing is
		// sent.
		if (_pinLunCount >= maxPinLunCount) {
			AlertManager.ShowMini (Strings._ (Strings.PinLunCountOver).Replace ("#", maxPinLunCount.ToString ()));
			liuyanInput.text = string.Empty;
			return;
		}
		string message = Common.ReplaceSpecialChars(liuyanInput.text) ;
		message = Common.ChangeOffString(message);
		//检查名称（简单检查是否少于最大汉字。）
		if (Common.GetLengthDistinguishEnglish(message) > _maxLiuYanCount) {
			AlertManager.ShowMini (_LiuYanCountTip);
			return;
		}
		string strdata = LevelModel.CurrentLevel.Id.ToString () + ","
			+ LevelModel.EnvirType.ToString () + "," + message;
		// Payload is "levelId,envType,message"; a nonzero result_out is the new message id, and
		// zero shows the failure tip.
		DataHelper.GetInstance ().RequestCommon (CommonReqType.TongGuanPinJia, false, strdata, 
		                                         delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			if(rst.ContainsKey("result_out")){
				int res = int.Parse(rst["result_out"].ToString());
				if(res != 0){
					int bestIdIndex = int.Parse (ConfigSystem.GetInstance().GetParamByKey("show_leavewords_count_best"));
					_pinLunCount ++;
					liuyanInput.text = string.Empty;
					
					
					
					ClearanceStragyItemData data = new ClearanceStragyItemData();
					data.message_id = res;
					data.rankeID = 0;
					data.level = RoleData.Own().Lv;
					data.vip = RoleData.Own().vip;
					data.up_count = 0;
					data.leavewords_count = 0;
					data.has_uped = 0;
					data.nick_name = RoleData.Own().NickName;
					data.message = message;
					int i = 0;
					//判断数据中是否有系统消息。列表中的系统消息不去掉。
					//排除系统消息
					bool hasSysmess = false;
					int itemOldListCount = _itemDatalist.Count;
					if(_itemDatalist.Count > 0){
						if(_itemDatalist[0].isSys){
							hasSysmess = true;
						}
						
						// Collapses every expanded row except the last entry of _itemlist, which
						// is the look-more row after initItem, so row heights are back to normal
						// before the new row goes in.
						for (int y = 0;y<_itemlist.Count - 1; y++) {
							ClearranceStragyItemCtrl ctrl1= _itemlist[y].GetComponent<ClearranceStragyItemCtrl>();
							ctrl1.OnCombine();
						}
					}
					
					
					
					// A new post goes right after the top "best" slots, one slot further down when
					// a system tip sits at the top; if the list is shorter than that, it goes at
					// the end, before the "look more" row.
					if(_itemDatalist.Count > bestIdIndex){
						// Example: with show_leavewords_count_best at 3 and 10 messages, the post
						// goes to index 3, or to index 4 when index 0 is a system message; with 2
						// messages it is appended at index 2.
						i = hasSysmess ? bestIdIndex + 1 : bestIdIndex;
						_itemDatalist.Insert(hasSysmess ? bestIdIndex + 1 : bestIdIndex,data);
					}else{
						_itemDatalist.Add(data);
						i = _itemDatalist.Count - 1;
					}					
					
					// Renumbers rank ids after the insert. Each rank id follows its list index,
					// so with a system tip at 0 the next rows get 1, 2, ...
					for(int z =0;z<_itemDatalist.Count ;z++){
						
						if(_itemDatalist[z].isSys){
							hasSysmess = true;
						}else{
							_itemDatalist[z].rankeID = z ;
						}
					}				

					// i is a data-list index, and _itemlist also holds the look-more row at its
					// end. Example: 2 messages plus look-more and a new post at i 2 put the new
					// row just before look-more.
					if (i >_itemlist.Count) {
						_itemlist.Add (ClearranceStragyItemCtrl.initItem (itemAnchor, data,this));
					} else {
						_itemlist.Insert (i, ClearranceStragyItemCtrl.initItem (itemAnchor, data,this));
					}
					refreshItemPosition ();	
				}else{
					AlertManager.ShowMini(Strings._(Strings.PinLunFiled));
					return;
				}					
			}
		}, null, true);
	}
	
	
	private void refreshItemPosition(){
		// Renames each message row from its rank id plus one, zero-padded. Objects without a
		// ClearranceStragyItemCtrl, such as the look-more row, are skipped. The grid is then asked
		// to lay the rows out again.
		if( _itemlist == null || _itemlist.Count == 0){ return;}
		for (int i = 0; i < _itemlist.Count; i++) {
			ClearranceStragyItemCtrl itemCtrl = _itemlist[i].GetComponent<ClearranceStragyItemCtrl>();
			if(itemCtrl == null){ continue;}
			_itemlist[i].name = "ClearanceItem" + (itemCtrl.GetCurrData.rankeID+1).ToString("#0000");
		}
		
		grid.repositionNow = true;
	}
	
	/// <summary>
	/// Moves every entry of _itemlist from index rankId onward down by Ychange when a row opens,
	/// and back up when it closes; rankId is used directly as a list index.
	/// </summary>
	public void reposition(int Ychange,int rankId,bool open){
		if(open){
			for( int i= rankId ; i<_itemlist.Count; i++){
				Vector3 tmpVector1 = _itemlist[i].transform.localPosition;
				_itemlist[i].transform.localPosition = new Vector3(tmpVector1.x,tmpVector1.y-Ychange,tmpVector1.z);
			}
		}else{
			for( int j= rankId ; j<_itemlist.Count; j++){
				Vector3 tmpVector2 = _itemlist[j].transform.localPosition;
				_itemlist[j].transform.localPosition = new Vector3(tmpVector2.x,tmpVector2.y+Ychange,tmpVector2.z);
			}
		}
	}
}
