/*
 * Shows a small card face with its stars, awakening effect, rarity frame, army-kind icon, level
 * and name. ShowSimpleCard instantiates the prefab, places it under an anchor and stores the model
 * and display flags through initBeforeLoad. Unity's Start then calls LoadSimple to draw it.
 * RefreshAwardItemByData and ReLoad draw an existing instance again with new data. Awake builds
 * the rarity colour and frame tables that LoadSimple indexes by rarity.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadSimpleCard : LoadCardBase
{
	public GameObject face;
	public UISprite frame;
	public UISprite kind;
	public UISprite kindFrame;
	public UILabel power;
	public GameObject lvGo;
	public UILabel level_number;
	public UILabel cardName;
	
	Hashtable rarityHash;
	string[] rarityFrame;
	
	//--星星父节点
	public GameObject[] starsLight;
	public UISprite[] starSprites;
	//--觉醒的特效节点UI_CARD_1040彩色
	public Transform juexingEffectAnchor;
	public Transform juexingEffectAnchor1;
	
	private bool _isNeedShowBtn = false;
	private bool _canBeClickOrNot = false;
	private bool _isShowCardName = false;

	private bool _isNeedLoadBigTexture = false;

	private bool _isShowEquipInDetail = false;

	/// <summary>
	/// This is on by default, so the awakening icon is shown unless a caller turns it off.
	/// </summary>
	private bool _isShowJueXingEffect = true;
	private GameObject _juexingEffectOne;
	private GameObject _juexingEffectTwo;

	/// <summary>
	/// The layer given by the caller. createJueXingEffect uses it to choose the effect's layer, and
	/// an empty string leaves the effect's layer unchanged.
	/// </summary>
	private string _layer = "";
	
	public Texture FigureTexture {
		get {
			return face.GetComponent<UITexture> ().mainTexture;
		}
	}
	
	private void  Awake ()
	{
		init ();
	}
	//--实现这里，主要是为了详情容器页，在一进入的时候就会显示出来。
	private void  Start ()
	{
		LoadSimple ();
	}
	
	private void  Update ()
	{
		
	}

	void OnEnable()
	{
	}

	public override void ReLoad(CardGroupModel group = null, bool playEffect = false, float delayPlay = 0)
	{
		base.ReLoad(group,playEffect,delayPlay);
		LoadSimple();
	}
	
	/// <summary>
	/// Both tables are indexed by rarity from 0 to 4. A rarity outside that range would fail in
	/// LoadSimple.
	/// </summary>
	private void  init ()
	{
		rarityHash = new Hashtable ();
		rarityHash [0] = Color.white;
		rarityHash [1] = new Color (47f / 255f, 153f / 255f, 63f / 255f);
		rarityHash [2] = new Color (59f / 255f, 109f / 255f, 224f / 255f);
		rarityHash [3] = new Color (176f / 255f, 18f / 255f, 255f / 255f);
		rarityHash [4] = new Color (1f, 156f / 255f, 0f);
		
		rarityFrame = new string[] {
			"award_card_2_1",
			"award_card_2_2",
			"award_card_2_3",
			"award_card_2_4",
			"award_card_2_5"
		};
		
	}
	
	//显示杀死卡片
	public static LoadSimpleCard ShowBattleKillCard(CardGroupModel group , int cardId, int lv, int rebirthTimes, GameObject anchor, Vector3 localPos, float scale, int depth)
	{
		
		CardModel tmpCM = new CardModel ();
		tmpCM.InitBattleKillCard (cardId, lv, rebirthTimes);
		// A temporary model is built from the given id, level and rebirth count, and is shown with
		// no button, no click and no large texture.
		return ShowSimpleCard (group, tmpCM, anchor, localPos, scale, depth,false,false,false);
		
	}
	
	//---根据MD结构，更新某个UI
	public void RefreshAwardItemByData (CardGroupModel group,CardModel cm,bool isShowBtn = false,bool canbeClickorNot = true,bool isShowCardName = false ,string layer = "",bool isShowJueXingEffect = true , bool isShowEquipInDetail = false)
	{

		// The current _isNeedLoadBigTexture is passed back in, so a refresh keeps the texture
		// setting chosen when the card was created.
		initBeforeLoad (this.gameObject, isShowBtn, canbeClickorNot, _isNeedLoadBigTexture, cm,group,isShowCardName,layer,isShowJueXingEffect,isShowEquipInDetail);
		
		LoadSimple ();
	}
	
	/// <summary>
	/// Returns null without creating anything when cm is null. Otherwise the depth and layer are
	/// applied to the new object before it is parented and scaled. Drawing is left to Start.
	/// </summary>
	public static LoadSimpleCard ShowSimpleCard (CardGroupModel group, CardModel cm, GameObject anchor, Vector3 localPos, float scale, int depth = 0,  bool isNeedShowBtn = false, bool canBeClickOrNot = true,  bool isNeedLoadBigTexture = true , string layer = "Default" , bool isShowCardName = false ,bool isShowJueXingEffect = true , bool isShowEquipInDetail = false)
	{
		if(cm != null)
		{
			GameObject go = Instantiate( Resources.Load("ScenePrefabs/cardedit/card_simple") ) as GameObject;
			Common.AddDepthOfChilds(go,depth);
			
			Transform t = go.transform;
			if(layer != "Default" )
			{
				Common.ChangeLayerTo(t,layer);
			}
			t.parent = anchor.transform;
			t.localPosition = localPos;
			t.localScale = Vector3.one * scale;

			LoadSimpleCard script = go.GetComponent <LoadSimpleCard>();
			
			
			script.initBeforeLoad(go,isNeedShowBtn,canBeClickOrNot,isNeedLoadBigTexture,cm,group,isShowCardName,layer,isShowJueXingEffect,isShowEquipInDetail);
			
			return script;
		}
		return null;
	}
	
	private void  initBeforeLoad (GameObject cardGo, bool isNeedShowBtn, bool canBeClickOrNot, bool isNeedLoadBigTexture ,CardModel cm,CardGroupModel group,bool isShowCardName,string layer = "",bool isShowJueXingEffect = true , bool isShowEquipInDetail = false)
	{
		
		_isNeedShowBtn = isNeedShowBtn;
		_canBeClickOrNot = canBeClickOrNot;
		_isNeedLoadBigTexture = isNeedLoadBigTexture;
		_isShowCardName = isShowCardName;
		_layer = layer;
		_isShowJueXingEffect = isShowJueXingEffect;
		_isShowEquipInDetail = isShowEquipInDetail;

		ClickCardBehaviour script = cardGo.GetComponent<ClickCardBehaviour>();
		// If the object has no ClickCardBehaviour, the method returns here. The flags above are
		// already set, but cm and group are not assigned.
		if(script == null)
		{
			return;
		}
		script.isNeedShowBtnOK = isNeedShowBtn;
		script.isCardCanBeClick = canBeClickOrNot;
		script.isShowEquipInDetail = isShowEquipInDetail;
		LoadSimpleCard nowScript = cardGo.GetComponent<LoadSimpleCard>();
		
		nowScript._isNeedLoadBigTexture = isNeedLoadBigTexture;
		nowScript.cm = cm;
		nowScript.group = group;
		
		nowScript.cardName.gameObject.SetActive(isShowCardName);
		return;
		
	}
	
	private void  LoadSimple ()
	{
		
		// A card with no model is hidden instead of drawn.
		if (cm == null) {
			gameObject.SetActive(false);
			Debug.Log ("cm == null");
			return;
		}
		gameObject.SetActive(true);


		int rebirthTimes = (int)cm.rebirthTimes;
		bool isNeedUpRebirthPic = isAllPassiveSkillMax();

		// The first rebirthTimes stars are lit and the rest are turned off, so rebirthTimes must
		// not exceed starsLight.length. Lit stars use the second sprite when isAllPassiveSkillMax
		// is true.
		if(rebirthTimes == 0)
		{
			for (int i = 0; i < starsLight.Length; i++) {
				starsLight[i].SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < rebirthTimes; i++) {
				starsLight[i].SetActive(true);
				if(isNeedUpRebirthPic == true)
				{
					starSprites[i].spriteName = "particulars_star_d_2";
				}else{
					starSprites[i].spriteName = "particulars_star_d";
				}
			}
			for (int i = rebirthTimes; i < starsLight.Length; i++) {
				starsLight[i].SetActive(false);
			}
		}

		//--觉醒显示
		if(_isShowJueXingEffect == true)
		{
			//觉醒的小图标
			if(cm.juexingTimes == 1)
			{
				createJueXingEffect(1,juexingEffectAnchor);
			}else if (cm.juexingTimes == 2)
			{
				createJueXingEffect(2,juexingEffectAnchor);
			}else if (cm.juexingTimes <= 0)
			{
				juexingEffectAnchor.gameObject.SetActive(false);
			}
		}else
		{
			juexingEffectAnchor.gameObject.SetActive(false);
		}
		
		int tmpMaterialCardId = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
		// The configured material card shows only its name. Its frame stays at the base sprite,
		// and the kind icon and level are hidden.
		if (cm.cardId == tmpMaterialCardId) {
			frame.spriteName = "award_card_2";
			cardName.text = cm.name;
			kind.gameObject.SetActive(false);
			lvGo.SetActive(false);
		} else {
			frame.spriteName = "award_card_2";
			frame.spriteName = rarityFrame [(int)cm.rarity];
			kind.spriteName = DataDef.kImgArmyKindIconsWhite[(int)cm.GetKindBig()].ToString();
			kindFrame.color = (Color)rarityHash [(int)(cm.rarity)];
			level_number.text ="Lv." + cm.develop_level;
			cardName.text = cm.name;
			kind.gameObject.SetActive(true);
			lvGo.SetActive(true);
		}



		string faceImage = cm.face_image;
		// The face texture is loaded by path under CardFaces, and the large or small variant is
		// chosen by _isNeedLoadBigTexture.
		TextureLoader.BeginLoad (face, "CardFaces/" + faceImage,true,0f,null,false,_isNeedLoadBigTexture ,DataDef.kTextureTagFace);

	}
	
	//--判定该副将是否都已经满级啦！
	private bool isAllPassiveSkillMax()
	{
		if(cm == null )
		{
			return false;
		}
		
		
		List<PassiveSkillModel> passiveSkills = cm.passiveSkillsList;
		if(passiveSkills == null)
		{
			return false;
		}
		
		bool hasSnager = false;
		for (int i = 0; i < passiveSkills.Count; i++) {
			PassiveSkillModel pm = passiveSkills[i];
			if(pm == null)
			{
				continue;
			}
			if(pm.Lv < 10)
			{
				return false;
			}
			else
			{
				hasSnager = true;
			}
		}
		
		return hasSnager;
	}

	//--创建觉醒特效
	private void createJueXingEffect(int jueXingTime,Transform anchor)
	{
		//觉醒的小图标
		string effPath = string.Empty;
		bool hasInsObject = false;
		switch(jueXingTime)
		{
			case 1:
				if(_juexingEffectOne != null )
				{
					_juexingEffectOne.SetActive(true);
					hasInsObject = true;
				}else
				{
					effPath = "Art/EffectUI/upLevel/Prefab/3S_icon_ef01";
				}
				if(_juexingEffectTwo != null)
				{
					_juexingEffectTwo.SetActive(false);
				}
				break;
			case 2:
				if(_juexingEffectOne != null)
				{
					_juexingEffectOne.SetActive(false);
				}
				if(_juexingEffectTwo != null)
				{
					_juexingEffectTwo.SetActive(true);
					hasInsObject = true;
				}else
				{
					effPath = "Art/EffectUI/upLevel/Prefab/4S_icon_ef01";
				}
				break;
			default:
				break;
		}
		anchor.gameObject.SetActive(true);
		if(hasInsObject == false)
		{
			UnityEngine.Object effect_data = Resources.Load(effPath);
			GameObject goTmp = Instantiate(effect_data) as GameObject;
			if(jueXingTime == 1)
			{
				_juexingEffectOne = goTmp;
			}else
			{
				_juexingEffectTwo = goTmp;
			}
			Transform tran_ins = goTmp.transform;
			tran_ins.parent = anchor;
			tran_ins.localPosition = Vector3.zero;
			tran_ins.localScale = Vector3.one;
			tran_ins.localRotation = Quaternion.identity;

			// When the caller's layer is 3DUI or Guide3D, the effect is moved to 3dEffect. Any
			// other non-empty layer moves it to Effect.
			if(string.IsNullOrEmpty(_layer) == false)
			{
				if(_layer == "3DUI" || _layer == "Guide3D")
				{
					Common.ChangeLayerTo(tran_ins,"3dEffect");
				}
				else
				{
					Common.ChangeLayerTo(tran_ins,"Effect");
				}
			}
		}

	}

	void OnDestroy ()
	{
		_juexingEffectOne = null;
		_juexingEffectTwo = null;
	}

	//--设置脸面颜色
	public void SetFaceColor(Color faceColor)
	{
		face.GetComponent<UITexture>().color = faceColor;
	}
}
