/*
 * Shows one level gift row. InitData fills the level caption, the award grid and the receive
 * button state, and OnClickReceive asks the server to grant that level's gift, graying the button
 * on success. The row keeps the SetLevelPacksData it was given, so marking it received changes the
 * same object held by the list that created it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPacksItemCtrl : MonoBehaviour
{
	public UILabel levelTip;
	
	public GameObject awardAnchor;
	
	public GameObject btnReceive;
	
	public GameObject btnBg;
	
	public GameObject btnBgGray;
	
	public UILabel btnLabel;
	
	private SetLevelPacksData _data;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public static void ShowLevelPacksItem(Transform parent,SetLevelPacksData data){
		GameObject go = Instantiate (Resources.Load("ScenePrefabs/LevelGift/LevelPacksItem"))as GameObject;
		go.name = "level_" + data.level.ToString("#0000");
		Transform t = go.transform;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		
		LevelPacksItemCtrl script = go.GetComponent<LevelPacksItemCtrl>();
		script.InitData(data);
	}
	
	private void InitData(SetLevelPacksData data){
		_data = data;
		
		// The localized caption's # placeholder is replaced by the level number.
		levelTip.text = Strings._(Strings.LevelPacksLevel,true).Replace("#",data.level.ToString());
		
		AwardItemUICtrl.ShowGrid(data.awards,awardAnchor,6,105,70,
		 	Common.GetMaxDepthOfChilds(gameObject),0.8f,false,"3DUI",AwardItemType.TypeDefault,false);
		
		SetBtnReceiveColor(data.hasRecevied);
	}
	
	
	/// <summary>
	/// The level check runs last so it overrides both states: a row the player cannot claim yet
	/// always shows grayed with the LevelTooLow text.
	/// </summary>
	private void SetBtnReceiveColor(bool isGray){
		if(isGray){
			btnBgGray.SetActive(true);
			btnBg.SetActive(false);
			btnLabel.text = Strings._(Strings.HasReceive,true);
			
		}else{
			btnBgGray.SetActive(false);
			btnBg.SetActive(true);
			btnLabel.text = Strings._(Strings.Receive,true);
		}
		
		//等级不够
		if(RoleData.Own().Lv < _data.level){
			btnBgGray.SetActive(true);
			btnBg.SetActive(false);
			btnLabel.text = Strings._(Strings.LevelTooLow,true);
		}
	}
	
	/// <summary>
	/// These checks mirror the button state and show a short alert instead of sending a request.
	/// </summary>
	private void OnClickReceive(){
		
		if(RoleData.Own().Lv < _data.level){
			AlertManager.ShowMini(Strings._(Strings.OutOfConditions,true));
			return;
		}
		
		if(_data.hasRecevied){
			AlertManager.ShowMini(Strings._(Strings.HasReceive,true));
			return;
		}
		
		// The flag stays set for the duration of the request and is cleared in the success
		// callback.
		NetLoading.needShowAwardsDialog = true;
		DataHelper.GetInstance().RequestCommon(CommonReqType.GetBonusLevel,true,_data.level.ToString(),delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			SetBtnReceiveColor(true);
			_data.hasRecevied = true;
			
			NetLoading.needShowAwardsDialog = false;
		},null,true);
	}
	
	public static void ShowLevelPacksItemCtrl(Transform parent,SetLevelPacksData data){
		GameObject go = Instantiate (Resources.Load("ScenePrefabs/LevelGift/LevelPacksItem"))as GameObject;
		// Eight-digit zero padding makes names sort the same alphabetically as numerically, e.g.
		// level_00000005 before level_00000012.
		go.name = "level_" + data.level.ToString("#00000000");
		Transform t = go.transform;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		
		LevelPacksItemCtrl script = go.GetComponent<LevelPacksItemCtrl>();
		script.InitData(data);
	}
}
