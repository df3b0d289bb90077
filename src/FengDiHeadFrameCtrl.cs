/*
 * Top bar for the manor. One prefab is instantiated under a given parent in one of two modes: with
 * the face block and silver store figures, or with a plain title. Awake hides both blocks and
 * registers the object with SceneManager.AddForwardDestroy. Because Awake runs during Instantiate,
 * each factory method then switches on only its own block.
 */
using System;
using UnityEngine;

public class FengDiHeadFrameCtrl : MonoBehaviour 
{
	public UILabel cityBlood;
	public UILabel cityAttack;
	public UILabel coinProduce;
	public UILabel title;
	public UILabel coinAllSave;
	public GameObject leftTop_face;
	public GameObject leftTop_Title;

	void Awake()
	{
		SceneManager.GetInstance().AddForwardDestroy(gameObject);

		leftTop_face.SetActive(false);
		leftTop_Title.SetActive(false);
	}
	void Start () {
	
	}
	
	void Update () {
	
	}

	public static FengDiHeadFrameCtrl ShowFrameWithFace(Transform parent,YinKuData yinkuData)
	{
		// Scale and position are reset after parenting so the frame sits exactly on the anchor.
		GameObject temGo = Instantiate(Resources.Load("ScenePrefabs/Fengdi/FengDiHeadFrame")) as GameObject;
		Transform tran_topFrame = temGo.transform;
		tran_topFrame.parent = parent;
		tran_topFrame.localScale = Vector3.one;
		tran_topFrame.localPosition = Vector3.zero;
		FengDiHeadFrameCtrl resultData = temGo.GetComponent<FengDiHeadFrameCtrl>();
		resultData.leftTop_face.SetActive(true);
		resultData.InitAndRefreshUI(yinkuData);

		return resultData;
	}

	public static FengDiHeadFrameCtrl ShowFrameWithCommonTitle(Transform parent,string title)
	{
		GameObject temGo = Instantiate(Resources.Load("ScenePrefabs/Fengdi/FengDiHeadFrame")) as GameObject;
		Transform tran_topFrame = temGo.transform;
		tran_topFrame.parent = parent;
		tran_topFrame.localScale = Vector3.one;
		tran_topFrame.localPosition = Vector3.zero;
		// Title mode fills only the title; the stat labels keep their prefab contents.
		FengDiHeadFrameCtrl ctrl = temGo.GetComponent<FengDiHeadFrameCtrl>();
		ctrl.title.text = title;
		ctrl.leftTop_Title.SetActive(true);
		return ctrl;
	}

	/// <summary>
	/// Battle figures come from the player's role data, and coin rate and storage come from the
	/// silver store data; each # is replaced, e.g. 500 stored of 2000 capacity reads 500/2000.
	/// </summary>
	public void InitAndRefreshUI(YinKuData yinkuData)
	{
		RoleData role = RoleData.Own();
		cityBlood.text = Strings._(Strings.CityBlood).Replace("#",role.playerBattle.city_hp.ToString());
		cityAttack.text = Strings._(Strings.CityAttack).Replace("#",role.playerBattle.city_attack.ToString());
		coinProduce.text = Strings._(Strings.CoinSpeed).Replace("#", yinkuData.speed.ToString());
		coinAllSave.text = Strings._(Strings.CoinCapacity).Replace("#",yinkuData.nowYinKu + "/" +  yinkuData.capacity.ToString());

	}

	#region Button Callback

	void OnClickReturn()
	{
		App.ReturnScene();
	}

	void BuyYuanBao()
	{	
		Init.GotoShopWithTag(Init.ShopTag.Recharge);
	}

	void BuyTongQian()
	{
		ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.TongQian);
	}

	void BuyShiCai()
	{
		Debug.LogError("买不到！ 不要点了!");
	}

	#endregion Button Callback
}
