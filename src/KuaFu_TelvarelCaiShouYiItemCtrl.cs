/*
 * Builds one result row: show instantiates the row prefab under the given anchor and init fills it
 * from a KF_TelvarelCaiShouYiItemData, showing up to two chosen players' faces with their
 * promotion state, then either the cost item or the failure text, and the group name.
 */
using UnityEngine;

public class KuaFu_TelvarelCaiShouYiItemCtrl : MonoBehaviour {
	public UILabel fenzhuLabel;
	public UILabel TelvarelCaiShiBai;
	public UILabel jiangLi;

	public GameObject faceAnchor1;
	public GameObject faceAnchor2;
	public GameObject FanHuanAnchor;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}

	public static void show(Transform anchor,KF_TelvarelCaiShouYiItemData data){
		GameObject kuafu_ExchangeItem = Instantiate( Resources.Load("ScenePrefabs/KuaFu/KuaFu_TelvarelCaiShouYiItem") )as GameObject;
		Transform kk = kuafu_ExchangeItem.transform;
		kk.parent = anchor;
		kk.localPosition =new Vector3(1 ,1 ,1);
		kk.localScale = Vector3.one;
		
		KuaFu_TelvarelCaiShouYiItemCtrl kc=kuafu_ExchangeItem.GetComponent<KuaFu_TelvarelCaiShouYiItemCtrl>();
		kc.init(data);
	}

	private void init(KF_TelvarelCaiShouYiItemData data){

		// Only counts of one or two get faces; an empty list, or more than two players, shows
		// none.
		if(data.selectedPlayer.Count==2){
			GameObject face1 = KuaFuFaceCtrl.Show(faceAnchor1,1,50,data.selectedPlayer[0]);
			face1.GetComponent<KuaFuFaceCtrl>().setPromoteState(data.selectedPlayer[0].isPromoted);
			
			GameObject face2 = KuaFuFaceCtrl.Show(faceAnchor2,1,50,data.selectedPlayer[1]);
			face2.GetComponent<KuaFuFaceCtrl>().setPromoteState(data.selectedPlayer[1].isPromoted);
		}
		else if(data.selectedPlayer.Count==1){
			GameObject face1 = KuaFuFaceCtrl.Show(faceAnchor1,1,50,data.selectedPlayer[0]);
			face1.GetComponent<KuaFuFaceCtrl>().setPromoteState(data.selectedPlayer[0].isPromoted);
		}

		// A right guess shows the reward label and the cost item at FanHuanAnchor; a wrong one
		// clears the reward label and shows the failure text.
		if(data.isTelvarelCaiRight){
			jiangLi.text=Strings._(Strings.KF_JiangLi,true);
			TelvarelCaiShiBai.text=string.Empty;
			AwardItemUICtrl.ShowCost(data.cost,FanHuanAnchor,Vector3.zero,0,1);
		}else{
			jiangLi.text=string.Empty;
			TelvarelCaiShiBai.text=Strings._(Strings.KF_TelvarelCaiShiBai,true);
		}

		fenzhuLabel.text=data.group;
	}
}
