/*
 * Displays one army group as two card grids. Show instantiates the item prefab under an anchor,
 * resets its position and scale, and raises its depth. RefreshUI then stores the group and the
 * reinforcement count and rebuilds the grids. Normal and reinforcement cards go to separate
 * anchors at different scales. ReloadCards reloads every card built by the last refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShiliXD_TaoFaCityItemCtrl : MonoBehaviour
{
	public GameObject		SelfCardsAnchor;
	public GameObject		HelpCardAnchor;

	public GameObject[]		Locks;

	public GameObject		content;
	
	ShiliGroupModel			_curGroupData;
	int						_yuanJunCount	= 0;
	
	int						_addDepth		= 0;

	/// <summary>
	/// Every card built by the last RefreshGroup, normal cards first and reinforcements after.
	/// ReloadCards walks this list.
	/// </summary>
	List<GameObject>		_existCards;

	public static ShiliXD_TaoFaCityItemCtrl Show(Transform anchorTrans,int addDepth=0)
	{
		GameObject itemCtrl		= Object.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliXD_TaoFaCityItem")) as GameObject;
		Transform itemTrans		= itemCtrl.transform;
		
		itemTrans.parent		= anchorTrans;
		itemTrans.localPosition	= Vector3.zero;
		itemTrans.localScale	= Vector3.one;
		
		Common.AddDepthOfChilds(itemCtrl,addDepth);

		ShiliXD_TaoFaCityItemCtrl ctrl	= itemCtrl.GetComponent<ShiliXD_TaoFaCityItemCtrl>();

		ctrl._addDepth					= addDepth;
		
		// init ui
		ctrl.InitUI();

		return ctrl;
	}

	void InitUI()
	{
	
	}


	/// <summary>
	/// A null group returns early, so the item keeps whatever it showed before, which is nothing
	/// for a new item.
	/// </summary>
	public void RefreshUI(ShiliGroupModel shiLiGroup,int yuanJunCount=0)
	{
		if (shiLiGroup == null)
		{
			return;
		}
		// if new refresh
		_curGroupData		= null;
		_curGroupData		= shiLiGroup;
		
		_yuanJunCount		= yuanJunCount;

		RefreshGroup();
	}
	
	public void ReloadCards()
	{
		if (_existCards != null)
		{
			for (int i = 0; i < _existCards.Count; i++)
			{
				if (_existCards[i] == null)
				{
					continue;
				}
				LoadSimpleCard card	= _existCards[i].GetComponent<LoadSimpleCard>();
				if (card == null)
				{
					continue;
				}
				
				card.ReLoad(null,false,0f);
			}	
		}
	}

	void RefreshGroup()
	{
		Common.ClearAllOldContents(SelfCardsAnchor.transform);
		Common.ClearAllOldContents(HelpCardAnchor.transform);
		
		if (_curGroupData != null)
		{
			List<CardModel>	normalCardModels	= _curGroupData.groupNormal.GetCardModelList();
			List<CardModel> yuanjunCardModels	= _curGroupData.groupYuanjun.GetCardModelList();

			// Cards draw 20 above the item's depth.
			int cardDepth		= _addDepth + 20;
			_existCards			= LoadCardGrid.ShowSimpleCardGrid(_curGroupData.groupNormal, normalCardModels, SelfCardsAnchor, 0.5f, cardDepth, 5, 156, 55);
			
			_existCards.AddRange(
			LoadCardGrid.ShowSimpleCardGrid(_curGroupData.groupYuanjun, yuanjunCardModels, HelpCardAnchor, 0.4f, cardDepth, 3, 158, 55));
		}

		// The first _yuanJunCount locks hide and the rest show. Example: with 2 open slots and
		// three locks, locks 0 and 1 hide and lock 2 shows.
		for (int i = 0; i < Locks.Length; i++)
		{
			if (i < _yuanJunCount)
			{
				Locks[i].SetActive(false);
			}
			else
			{
				Locks[i].SetActive(true);
			}
		}
	}
}
