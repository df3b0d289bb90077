/*
 * Builds a shop card for a debris award. Show instantiates the prefab under an anchor with the
 * given layer, position, scale and depth offset, then calls Init. Init places the award icon
 * inside, names it and picks the frame art from the debris rarity. Clicks on the card are passed
 * to the inner award item.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebrisShopBgCtrl : MonoBehaviour {
	public GameObject awardAnchor;
	public UILabel awardName;
	public UISprite frameSprite;
	public UISprite bgSprite;
	
	AwardItemUICtrl _itemCtrl;
	
	void Start () {
	
	}

	void Update () {
	
	}
	
	public static GameObject Show(AwardData award,Transform anchor, float scale, 
	                              int addDepth,Vector3 localPos,string layer = "Default") {
		GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/shop/DebrisShopBg")) as GameObject;
		Transform transform = prefab.transform;
		Common.ChangeLayerTo(transform,layer);
		transform.parent = anchor;
		transform.localPosition = localPos;
		transform.localScale = Vector3.one * scale;
		// Depth is raised before Init, so the icon added there at addDepth + 15 draws above the
		// card.
		Common.AddDepthOfChilds(prefab,addDepth);
		prefab.GetComponent<DebrisShopBgCtrl>().Init(award,addDepth,layer);
		return prefab;
	}
	
	private void Init(AwardData award,int addDepth,string layer = "Default") {
		GameObject itemAnchor = AwardItemUICtrl.Show(award,awardAnchor,Vector3.zero,
		                                             addDepth + 15,1.2f,false,layer);
		AwardItemUICtrl itemCtrl = itemAnchor.GetComponent<AwardItemUICtrl>();
		if(itemCtrl != null && itemCtrl.bgFrame != null)
			itemCtrl.bgFrame.SetActive(false); //去掉品质背景和提示
		this._itemCtrl = itemCtrl;
		string debrisName = award.name;
		// The suffix is appended only when missing, so a name that already contains it is not
		// doubled.
		if(!debrisName.Contains(Strings._(Strings.DebrisName,true)))
			debrisName += Strings._(Strings.DebrisName,true);
		awardName.text = debrisName; //碎片额外取碎片名称
		//根据 碎片品质  设置背景图片
		int rarityNumber = DataDef.rarityPurple;
		Dictionary<string,object> debrisDic = DataService.GetData("debris.json") as Dictionary<string,object>;
		if(debrisDic.ContainsKey(award.id.ToString())) {
			Dictionary<string,object> debrisItemDic = debrisDic[award.id.ToString()] as  Dictionary<string,object>;
			rarityNumber = int.Parse(debrisItemDic["rarity"].ToString());
		}
		if(rarityNumber == DataDef.rarityYellow) {
			//黄色品质
			frameSprite.spriteName = "prop_card_frame_y";
			bgSprite.spriteName = "prop_card_background_y";
		}
	}
	
	private void OnClick() {
		if(this._itemCtrl != null) {
			this._itemCtrl.OnCLickItem();
		}
		else { //防止碎片没有配置
			Debug.LogError("暂时不能点击");
			return;
		} 
	}
}
