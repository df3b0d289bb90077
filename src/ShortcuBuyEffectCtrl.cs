/*
 * Plays a floating purchase popup. Show instantiates the prefab under the Panel base object, then
 * a coroutine may show a crit effect, fills in the tip or an award icon, drifts the content upward
 * and fades it. The object destroys itself when the move tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * 便捷购买特效
 */
public class ShortcuBuyEffectCtrl : MonoBehaviour {
	public UILabel tipLabel;//tip
	public GameObject awardAnchor;
	public Transform addContent;
	public Transform baojiEffectAnchor;//未来暴击特效

	void Start () {
	
	}

	void Update () {
	
	}

	/**
	 * @param tip 前面提示
	 * @param award 增加的奖励，可为空
	 * @param localPos 相对 baseObj 的  Panel 层偏移，一般设置为 Vector3.zero把UI放到舞台正中
	 * @param baoji 暴击特效传 1,2,3或者为0
	 */
	public static void Show(int addDepth,string tip,AwardData award,Vector3 localPos,int baoji = 1) {
		GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/shop/ShortcutBuyEffect")) as GameObject;
		Transform transform = prefab.transform;
		// Parented to the shared Panel, so localPos is relative to it.
		transform.parent = ObjectManage.GetBaseObject("Panel").transform;
		transform.localScale = Vector3.one;
		transform.localPosition = localPos;
		Common.AddDepthOfChilds(prefab,addDepth);
		prefab.GetComponent<ShortcuBuyEffectCtrl>().startInitUI(addDepth,tip,award,baoji);
	}
	
	private void startInitUI(int addDepth,string tip,AwardData award,int baoji = 1) {
		StartCoroutine(InitUi(addDepth,tip,award,baoji));
	}
	
	private IEnumerator InitUi(int addDepth,string tip,AwardData award,int baoji = 1) {
		// Only values above 1 show the crit effect, which delays everything after it by 1.5
		// seconds; the default 1 skips it.
		if(baoji > 1) {
			createBaojiEffect(baoji);
			yield return new WaitForSeconds(1.5f);
		}
		tipLabel.text = tip;
		
		GameObject awardGo = null;
		if(award != null) {
			// With an award, the plain tip is hidden and instead prefixed to the award's count
			// label (for example "+" before the count), which is tinted green.
			tipLabel.gameObject.SetActive(false);
			awardGo = AwardItemUICtrl.ShowCost(award,awardAnchor,Vector3.zero,addDepth,1.2f,true);
			// The collider is turned off so the popup item cannot be clicked.
			awardGo.GetComponent<BoxCollider>().enabled = false;
			UILabel awardNum = awardGo.GetComponent<AwardItemUICtrl>().labelNum;
			awardNum.text = tip + awardNum.text;
			awardNum.color = new Color(173/255.0f,1f,148/255.0f,1f);
		}
		
		// Moves to y 200 over 1.2 seconds; the finish callback destroys the popup.
		TweenPosition.Begin(addContent.gameObject,1.2f,new Vector3(addContent.localPosition.x,200,0)).onFinished = finishMove;//NGUI新动效
		// The fades start 0.5 seconds into the move.
		yield return new WaitForSeconds(0.5f);
		TweenColor.Begin(tipLabel.gameObject,1f,new Color(1,1,1,0.5f));
		if(awardGo != null) {
			AwardItemUICtrl awardCtrl = awardGo.GetComponent<AwardItemUICtrl>();
			TweenColor.Begin(awardCtrl.labelNum.gameObject,1f,new Color(1,1,1,0.5f));
			TweenColor.Begin(awardCtrl.awardImg.gameObject,1f,new Color(1,1,1,0.5f));
		}
	}
	
	private void finishMove(UITweener tween) {
		Destroy(gameObject);
	}

	/**
	 * 创建暴击特效
	 */
	private void createBaojiEffect(int baoji) {
		var prefab = Resources.Load("Art/languageEffects/ef_hit_buy");
		GameObject baojiInst = Instantiate(prefab) as GameObject;
		Transform transform = baojiInst.transform;
		transform.parent = baojiEffectAnchor;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		GameObject baojiIconGo = transform.FindChild("hit_buy_Nu").gameObject;
		// The texture name follows the value: 2 loads hit_number_2.png.
		TextureLoader.BeginLoadToRender(baojiIconGo,"OtherTextures/hit_number_" + baoji + ".png",null);
	}
}
