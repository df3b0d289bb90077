/*
 * Builds one card-group row from a prefab and keeps its card slots in step with a CardGroupModel.
 * show instantiates the prefab under an anchor, mirrors its content for the enemy side, raises its
 * widget depth and calls init, which loads one card per anchor with colliders off. RefreshUI later
 * fades the panel and, given a new group, refreshes own-side cards in place or loads any missing
 * slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class KuaFu_KaiZhanCardItemCtrl : MonoBehaviour {
	public UIPanel panel;
	public GameObject[] cardAnchors;
	public int CurItemIndex;
	public int currAddDepth;
	public UILabel tip;

	public Transform content;

	public int RightIndex;
	
	/// <summary>
	/// Own-side card controls by slot index; enemy cards are never added here, so only own-side
	/// cards can be refreshed in place.
	/// </summary>
	List<LoadSimpleCard> _cardCtrls = new List<LoadSimpleCard>();

	private CardGroupModel _curGroup;
	public float changeAlphaDura=.5f;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public static KuaFu_KaiZhanCardItemCtrl show(Transform anchor,CardGroupModel group,bool isEnemy,int addDepth,	int curItemIndex=0,float scale=1){
		GameObject PFB_kuafu_kaiZhanCardItem = Instantiate( Resources.Load("ScenePrefabs/KuaFu/kuafu_kaiZhanCardItem") )as GameObject;
		Transform kk = PFB_kuafu_kaiZhanCardItem.transform;
		kk.parent = anchor;
		kk.localPosition =Vector3.one;
		kk.localScale = Vector3.one*scale;


		// Names count down from 5: curItemIndex 0 gives "cardsItem0005" and 2 gives
		// "cardsItem0003", with "#0000" padding to four digits.
		PFB_kuafu_kaiZhanCardItem.name= "cardsItem"+(5-curItemIndex).ToString("#0000");
	

		KuaFu_KaiZhanCardItemCtrl kc=PFB_kuafu_kaiZhanCardItem.GetComponent<KuaFu_KaiZhanCardItemCtrl>();
		if(isEnemy){
			Vector3 eulerAng = kk.localEulerAngles;
			eulerAng.y= 180;
			kc.content.localEulerAngles = eulerAng;
		}
		// Runs before init loads any cards; the cards get their own depth, addDepth+5, through
		// ShowSimpleCard.
		Common.AddDepthOfChilds(PFB_kuafu_kaiZhanCardItem,addDepth);
		kc.init(group,isEnemy,addDepth,curItemIndex);
		return kc;
	}

	public CardGroupModel GetCurGroup{
		get{return _curGroup;}
	} 

	private void init(CardGroupModel group , bool isEnemy,int addDepth,int curItemIndex){
		CurItemIndex = curItemIndex;
		_curGroup = group;
		// The first list fills the slots and must hold at least cardAnchors.Length entries; the
		// list from GetCardModelList(false) only decides whether the empty-group tip shows.
		List<CardModel>  list = group.GetCardModelList();
		List<CardModel>  realList = group.GetCardModelList(false);
		if(realList.Count==0){
			tip.text = Strings._(Strings.NullGroup,true);
		}else{
			tip.text = string.Empty;
		}

		currAddDepth = addDepth;
		for(int i = 0; i< cardAnchors.Length;i++){
			if(isEnemy){
				LoadSimpleCard.ShowSimpleCard(null,list[i] ,cardAnchors[i],Vector3.zero,0.5f ,addDepth+5,false,false,true,"3DUI",false,false,false);
			}else{
				LoadSimpleCard cardCtrl = LoadSimpleCard.ShowSimpleCard(null,list[i] ,cardAnchors[i],Vector3.zero,0.5f ,addDepth+5,false,false,true,"3DUI",false,false,false);	
				_cardCtrls.Add(cardCtrl);

				if(cardCtrl!=null)
				{
					// The collider is turned off so the card does not catch clicks.
					BoxCollider col=cardCtrl.gameObject.GetComponent<BoxCollider>();
					if(col!=null)
						col.enabled=false;
				}
			}
		}

	}
	
	public void RefreshUI(float alpha,CardGroupModel newGroup = null, bool isFirstIn = false)
	{
		// isFirstIn makes the fade instant (duration 0); with a null newGroup only this fade
		// happens.
		TweenAlpha.Begin(panel.gameObject,isFirstIn?0:changeAlphaDura,alpha);
		if(newGroup != null)
		{
			_curGroup = newGroup;
			this.gameObject.SetActive(true);
			
			List<CardModel>  list = newGroup.GetCardModelList();
			List<CardModel>  realList = newGroup.GetCardModelList(false);
			if(realList.Count==0){
				tip.text = Strings._(Strings.NullGroup,true);
			}else{
				tip.text = string.Empty;
			}

			// Slot i is refreshed with the new data if its control exists, reloaded in place if
			// null, or loaded and appended if past the list's end; list.Count must not exceed
			// cardAnchors.Length.
			for(int i=0;i!=list.Count;++i)
			{
				if(_cardCtrls.Count>i)
				{
					if(_cardCtrls[i]!=null)
					{
						_cardCtrls[i].RefreshAwardItemByData(_curGroup,list[i],false);
					}
					else
					{
						_cardCtrls[i] = LoadSimpleCard.ShowSimpleCard(null,list[i] ,cardAnchors[i],Vector3.zero,0.5f ,currAddDepth,false,false,true,"3DUI",false,false,false);
						if(_cardCtrls[i]!=null)
						{
							BoxCollider col=_cardCtrls[i].gameObject.GetComponent<BoxCollider>();
							if(col!=null)
								col.enabled=false;
						}
					}
				}
				else
				{	
					LoadSimpleCard newCard = LoadSimpleCard.ShowSimpleCard(null,list[i] ,cardAnchors[i],Vector3.zero,0.5f ,currAddDepth,false,false,true,"3DUI",false,false,false);
					_cardCtrls.Add(newCard);	
					if(newCard!=null)
					{
						BoxCollider col=newCard.gameObject.GetComponent<BoxCollider>();
						if(col!=null)
							col.enabled=false;
					}
				}
			}

		}
	}


}
