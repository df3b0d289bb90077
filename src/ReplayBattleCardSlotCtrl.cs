/*
 * Builds one replay card slot. Show instantiates the slot prefab under an anchor at the given
 * position, Euler rotation and unit scale, then initUI places a simple card view under cardAnchor
 * and hides the dead marker.
 */
using System;

using UnityEngine;

using BattleLogic;

public class ReplayBattleCardSlotCtrl : MonoBehaviour
{
	public GameObject cardAnchor;
	public GameObject deadSymbol;
	
	/// <summary>
	/// Set only by initUI at runtime; ReplayBattleUICtrl tints it when HP changes.
	/// </summary>
	[NonSerialized]
	public LoadSimpleCard simpleCardCtrl;
	public UISlider bloodSlider;
	
	public static ReplayBattleCardSlotCtrl Show(
		Transform anchor,
		Vector3 localPos, Vector3 localRotat,
		CardModel card
	)
	{
		GameObject go = Instantiate(Resources.Load("BattlePrefabs/ReplayBattleCardSlot")) as GameObject;
		Transform tf = go.transform;
		tf.parent = anchor ;
		tf.localPosition = localPos;
		tf.localScale = Vector3.one ;
		tf.localRotation = Quaternion.Euler(localRotat);
		
		ReplayBattleCardSlotCtrl ctrler = go.GetComponent<ReplayBattleCardSlotCtrl>();
		ctrler.initUI(card);
		return ctrler;
	}
	
	private void initUI(CardModel card)
	{
		LoadSimpleCard card1 = LoadSimpleCard.ShowSimpleCard(null, card, cardAnchor, Vector3.zero, 1f, 30, false, false, true, "Default", false, true, false) ;
		card1.transform.localRotation = Quaternion.identity;
		this.simpleCardCtrl = card1;
		deadSymbol.SetActive(false);
	}
}
