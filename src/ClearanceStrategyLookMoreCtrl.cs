/*
 * Adds a "look more" row to the clearance message list. When clicked, it requests the next batch
 * of messages for the current level and appends each returned entry to the parent
 * ClearranceStragyCtrl's data list and rows. When the server returns nothing, the row removes
 * itself from the parent's row list and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearanceStrategyLookMoreCtrl : MonoBehaviour {

	
	public UILabel lookMoreLable;
	
	private ClearranceStragyCtrl _dialogCtrl;
	
	void Awake () {
		lookMoreLable.text = Strings._(Strings.LookMore);
	}
	
	/// <summary>
	/// Instantiates the row prefab under Anchor at zero position and unit scale and raises its
	/// widget depths by 700; getClearanceDiaLogCtrl must be called before a click, since the click
	/// handler uses the stored parent.
	/// </summary>
	public static GameObject initLookMore(GameObject Anchor){
		GameObject go = Resources.Load("ScenePrefabs/Common/ClearanceStrategyLookMore") as GameObject;
		
		go = Instantiate(go) as GameObject;
		go.transform.parent = Anchor.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		Common.AddDepthOfChilds(go,700);
		return go;
	}
	
	
	public void getClearanceDiaLogCtrl(ClearranceStragyCtrl Ctrl){
		_dialogCtrl = Ctrl;
	}
	
	private void OnClklookMore(){
		// The request payload is "levelId,envType,count", where count is the number of messages
		// already held in the parent's data list.
		string strdata = LevelModel.CurrentLevel.Id.ToString() + ","
			+ LevelModel.EnvirType.ToString() + "," + _dialogCtrl.itemdatalist.Count;
		DataHelper.GetInstance().RequestCommon(CommonReqType.TongGuanLiuYan,false,strdata,
		                                       delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			if( rst == null){
				AlertManager.ShowMini(Strings._(Strings.NoHaveMore));
				_dialogCtrl.itemlist.Remove(gameObject);
				DestroyImmediate(gameObject);
				return;
			}
			int oldCount = _dialogCtrl.itemdatalist.Count;
			// Each key is the rank id; is_sys is optional and marks a system message only when it
			// equals "1".
			foreach (string key in rst.Keys) {
				
				Dictionary<string,object> dataDic = new Dictionary<string,object>();
				dataDic = rst[key] as Dictionary<string,object>;
				ClearanceStragyItemData item = new ClearanceStragyItemData ();
				item.rankeID = int.Parse(key.ToString());
				item.has_uped = int.Parse (dataDic["has_uped"].ToString());
				item.leavewords_count = int.Parse(dataDic["leavewords_count"].ToString());
				item.level = int.Parse (dataDic["level"].ToString());
				item.message = dataDic["message"].ToString();
				item.message_id = int.Parse(dataDic["message_id"].ToString());
				item.nick_name = dataDic["nick_name"].ToString();
				item.up_count = int.Parse(dataDic["up_count"].ToString());
				item.vip = int.Parse(dataDic["vip"].ToString());
				item.isSys = dataDic.ContainsKey("is_sys") ?  dataDic["is_sys"].ToString() == "1": false;
				_dialogCtrl.itemdatalist.Add(item);
				_dialogCtrl.initOnebyOne(item);
			}
		},null , true);
	}
}
