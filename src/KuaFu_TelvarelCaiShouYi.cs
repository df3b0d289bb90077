/*
 * Fills a results panel from one RPC reply, all handled in the callback set up by init. The
 * reply's tickets feed the own-ticket and hit-ticket displays, its player pool supplies face data,
 * and each selected group becomes a result row judged against the eliminated-player list. The
 * three hit lists built there stay null until the reply arrives, and the winner-list click hands
 * them on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_TelvarelCaiShouYi : MonoBehaviour {
	public UILabel ZhongJiangQuanLabel;
	public UILabel TelvarelCaiResult;

	public UILabel weicanyu;
	public UILabel btnLabel;

	public UILabel topLabel;//竞猜收益领取

	public UILabel zhongjiangLabel1;
	public UILabel zhongjiangLabel2;
	public UILabel weizhongjiangLabel;

	public UIGrid JiangQuanAnchor;
	public UIGrid ZhongJiangQuanAnchor;

	public UIGrid Grid;
	public GameObject caipiaoAnchor;

	public GameObject center;
	public GameObject bottom;

	List<KF_CaiQuanData>   	_caiquanDatas;
	/// <summary>
	/// _ZhongJiangCaiPiaoList, _zhongJiangAwardList and _zhognJiangFace are parallel: entry i of
	/// each describes the same hit ticket.
	/// </summary>
	List<KF_CaiQuanData> 	_ZhongJiangCaiPiaoList;
	List<AwardData> 		_zhongJiangAwardList;
	List<KuaFuFaceData> 	_zhognJiangFace;
	Dictionary<string,object> _hitTicksDic;
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}

	public static void Show( KuaFuMainCtrl parentCtrl, Transform anchor )
	{
		//Prefab			
		GameObject kuafu_paihangbang = Instantiate( Resources.Load("ScenePrefabs/KuaFu/KuaFu_TelvarelCaiShouYi") )as GameObject;
		Transform kk = kuafu_paihangbang.transform;
		kk.parent = anchor;
		kk.localPosition =Vector3.zero;
		kk.localScale = Vector3.one;
		
		KuaFu_TelvarelCaiShouYi kf = kuafu_paihangbang.GetComponent<KuaFu_TelvarelCaiShouYi>();
		kf.init();
	}

	private void init(){
		initLabel();

		// When the center section is hidden, the bottom section is placed at (0,50,0) instead.
		if(!KuaFu_ShouYeCtrl.IsNeedShowTelvarelCaiSystem){
			center.SetActive(false);
			bottom.transform.localPosition=new Vector3(0,50,0);
		}

		DataHelper.Rpc("cross.logic_jingcai_result.on_get_result", null, delegate(ushort methodId, ushort serviceId, Dictionary<string, object> rst) {
			Dictionary<string,object> dic=rst["rst"] as Dictionary<string,object>;
			// The local player's id in gsid-PlayerID form, e.g. gsid 3 and PlayerID 1001 give
			// "3-1001", is passed to the pool builder.
			string gpId = RoleData.Own().gsid+"-"+RoleData.Own().PlayerID;
			// Only jingcaiStage is checked before use; every other key below is read directly and
			// a missing one throws.
			if(dic!=null){
				Debug.Log(EDJson.Json.Serialize(dic));
				if(dic.ContainsKey("jingcaiStage")){
					int shouyiPregress = int.Parse(dic["jingcaiStage"].ToString());
					setShouyiPregressLabel(shouyiPregress);
				}

				Dictionary<string,object> awardPoolAndMyTickets=dic["awardPoolAndMyTickets"] as Dictionary<string,object>;

				AwardData awardPoolData = new AwardData(AwardType.Yuanbao,int.Parse(awardPoolAndMyTickets["awardPool"].ToString()),0);

				_caiquanDatas = KuaFu_CaiQuanCtrl.getCaiQuanData(awardPoolAndMyTickets["myTickts"] as List<object>);
				kuafu_showCaiPiaoCtrl.show(caipiaoAnchor.transform,_caiquanDatas,50,awardPoolData,false);

				Dictionary<string,object> poolDic = dic["rolesPool"] as Dictionary<string,object>;
				Dictionary<string,KuaFuFaceData> poolFaceDatas = OtherPlayerHelper.GetKuaFuPlayerFaceDataPool(poolDic,gpId);

				 _hitTicksDic = dic["hitTickts"]as Dictionary<string,object>;
				_ZhongJiangCaiPiaoList = new List<KF_CaiQuanData>();
				_zhongJiangAwardList = new List<AwardData>();
				_zhognJiangFace = new List<KuaFuFaceData>();

				// Outer keys are player ids looked up in poolFaceDatas, which throws
				// KeyNotFoundException if one is absent; inner keys are ticket numbers and inner
				// values award strings, of which only the first parsed award is kept. Each inner
				// entry adds one item to all three lists, keeping them aligned.
				foreach(KeyValuePair<string,object> pair in _hitTicksDic){

					Dictionary<string,object> ticketDic=pair.Value as Dictionary<string,object>;

					foreach(KeyValuePair<string,object> p in ticketDic){
						_zhognJiangFace.Add(poolFaceDatas[pair.Key]);
						_ZhongJiangCaiPiaoList.Add(new KF_CaiQuanData(int.Parse(p.Key)));
						List<AwardData> aws = AwardSystem.GetAwardListByTypeIdAndNum(p.Value.ToString());
						_zhongJiangAwardList.Add(aws[0]);
					}
				}

				KuaFu_CaiQuanCtrl.showCaiQuan(ZhongJiangQuanAnchor,_ZhongJiangCaiPiaoList,10,0.3f,0.45f);

			    List<object>  taotai= dic["playersTaotai"] as List<object>;

				List<KF_TelvarelCaiShouYiItemData> itemDatas=new List<KF_TelvarelCaiShouYiItemData>();
				Dictionary<string,object> groupSelectedDic = dic["dicGroupSeleted"] as Dictionary<string,object>;
				foreach(KeyValuePair<string,object> pair in groupSelectedDic){
					KF_TelvarelCaiShouYiItemData itemData = new KF_TelvarelCaiShouYiItemData();
					Dictionary<string,object> pairDic = pair.Value as Dictionary<string,object>;
					itemData.group=pairDic["groupName"].ToString();

					List<string> selectedGpids = new List<string>();
					// "seleted" holds comma-separated ids, so "3-1001,3-1002" yields two entries;
					// ids missing from the pool are logged and skipped.
					string[] arr_selectedGpids =pairDic["seleted"].ToString().Split(',');
					for(int k=0;k<arr_selectedGpids.Length;k++){
						selectedGpids.Add(arr_selectedGpids[k]);
					}
					itemData.cost = new AwardData(AwardType.Yuanbao,int.Parse(pairDic["awards_num"].ToString()),0);

					List<KuaFuFaceData> selectedFaceDataList = new List<KuaFuFaceData>();
					for(int k=0;k<selectedGpids.Count;k++){
						if(poolFaceDatas.ContainsKey(selectedGpids[k])){
							selectedFaceDataList.Add(poolFaceDatas[selectedGpids[k]]);
						}
						else{
							Debug.LogError("error! 玩家信息池中没有找到此gpid："+selectedGpids[k]);
						}
					}

					// Also sets isPromoted on the pool's face objects, which the row controls
					// later read.
					itemData.isTelvarelCaiRight=isTelvarelCaiRight(selectedFaceDataList,taotai);

					itemData.selectedPlayer=selectedFaceDataList;
					itemDatas.Add(itemData);
				}

				setStateLogic(_caiquanDatas,itemDatas);

			}
			},null);

	}

	public void  initLabel(){
		TelvarelCaiResult.text 		 = Strings._(Strings.KF_TelvarelCaiResult,true);
		ZhongJiangQuanLabel.text = Strings._(Strings.KF_ZhongJiangCaiQuan,true);
		btnLabel.text 			 = Strings._(Strings.KF_HuoJiangMingDan,true);
	}

	private void getData(){
	}

	/// <summary>
	/// No groups means the not-participated text; otherwise one row per group is spawned into Grid
	/// before it is repositioned.
	/// </summary>
	private void setStateLogic(List<KF_CaiQuanData> caiquanDatas, List<KF_TelvarelCaiShouYiItemData> itemDatas){

		if(itemDatas.Count==0){
			weicanyu.text =Strings._(Strings.KF_WeiCanYuTelvarelCai,true);
		}else{
			for (int i=0;i<itemDatas.Count;i++){
				KuaFu_TelvarelCaiShouYiItemCtrl.show(Grid.transform,itemDatas[i]);
			}
		}


		Grid.Reposition();

	}

	/// <summary>
	/// True when any own ticket's luckNum equals a hit ticket's; both lists exist only after the
	/// RPC reply.
	/// </summary>
	private bool isHit(){

		for(int i=0;i<_caiquanDatas.Count;i++){
			for(int j=0;j<_ZhongJiangCaiPiaoList.Count;j++){
				if(_caiquanDatas[i].luckNum==_ZhongJiangCaiPiaoList[j].luckNum){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Marks each face promoted unless its gpId is in taotai and returns false if any is
	/// eliminated: with "3-1001" and "3-1002" selected and "3-1002" eliminated, the flags are true
	/// and false and the result false. An empty selection returns true.
	/// </summary>
	private bool isTelvarelCaiRight(List<KuaFuFaceData> selectedFaceDataList,List<object>  taotai){
		bool isTelvarelCaiRight=true;
		for(int i=0;i<selectedFaceDataList.Count;i++){
			selectedFaceDataList[i].isPromoted=true;
			for(int j=0;j<taotai.Count;j++){
				if(selectedFaceDataList[i].gpId==taotai[j].ToString()){
					selectedFaceDataList[i].isPromoted=false;
					isTelvarelCaiRight=false;
					break;
				}
			}
		}
		return isTelvarelCaiRight;
	}

	/// <summary>
	/// Stages map to a round number put in place of "#": 0 or 1 gives 1, 2–3 gives 2, 4–5 gives 3,
	/// 6–7 gives 4, and 8 or above uses the final-round text.
	/// </summary>
	private void setShouyiPregressLabel(int shouyiPregress){
		if(shouyiPregress<=1){
			topLabel.text = Strings._(Strings.KF_ShangLunShouYi,true).Replace("#","1");
		}
		else if(shouyiPregress<=3){
			topLabel.text = Strings._(Strings.KF_ShangLunShouYi,true).Replace("#","2");
		}
		else if(shouyiPregress<=5){
			topLabel.text = Strings._(Strings.KF_ShangLunShouYi,true).Replace("#","3");
		}
		else if(shouyiPregress<=7){
			topLabel.text = Strings._(Strings.KF_ShangLunShouYi,true).Replace("#","4");
		}else{
			topLabel.text=Strings._(Strings.KF_JueSaiShouYi,true);
		}
	}
	
	/// <summary>
	/// Passes the three parallel hit lists; before the RPC reply they are null.
	/// </summary>
	private void OnClickHuoJiangMingDan(){
		KuaFu_HuoJiangMianDanCtrl.show(_ZhongJiangCaiPiaoList,_zhongJiangAwardList,_zhognJiangFace);
	}


}

/// <summary>
/// Row data built per selected group: group name, the chosen players' face data, whether none was
/// eliminated, and the AwardType.Yuanbao amount.
/// </summary>
public class KF_TelvarelCaiShouYiItemData{

	public string group;
	public List<KuaFuFaceData> selectedPlayer;
	public bool isTelvarelCaiRight;
	public AwardData cost;
}
