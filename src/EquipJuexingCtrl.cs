/*
 * Builds the awakening panel: the equipment slot, a cost line naming the needed card count,
 * rebirth level and card name, and the resource cost from the equipment's awakening data. On the
 * awaken click canJueXing gathers the cost cards through OnClickAdd, and the request sends the
 * equipment peid with their pcIds. On success the equipment is re-parsed, the cards are removed
 * from the owned list, and the dialog reloads and reopens the awakening tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipJuexingCtrl : MonoBehaviour
{
	public Transform equipAnchor;
	public Transform cardChooseAnchor;
	
	public UILabel descOld;
	public UILabel descNew;
	public UILabel xiaohao;
	public UILabel addDesc;
	public UILabel juexing;
	
	public GameObject cost;
	
	private int _addDepth;
	
	private EquipModel _equip;
	
	private EquipDevelopCostCtrl _costCtrl;
	
	private EquipItemCtrl _equipCtrl;
	
	private EquipJueXingInfo _juexingInfo;
	
	/// <summary>
	/// Rebuilt empty on each check and left empty when too few matching cards are owned.
	/// </summary>
	private List<CardModel> _costCards;
	
	private EquipInfoCtrl _infoCtrl;
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public static void Show (Transform parent, EquipModel equip, EquipInfoCtrl infoCtrl, int addDepth)
	{
		GameObject obj_test = Instantiate (Resources.Load ("ScenePrefabs/Equipment/EquipJuexing")) as GameObject;
		Transform transform_test = obj_test.transform;
		transform_test.parent = parent;
		transform_test.localPosition = Vector3.zero;	
		transform_test.localScale = Vector3.one;
		
		Common.AddDepthOfChilds (obj_test, addDepth);
		
		EquipJuexingCtrl ctrl = obj_test.GetComponent<EquipJuexingCtrl> ();
		// Stored before initAndRefresh, which returns early when there is no awakening data.
		ctrl._infoCtrl = infoCtrl;
		ctrl.initAndRefresh (equip, addDepth);
	}
	
	private void initAndRefresh (EquipModel equip, int addDepth)
	{
		_equip = equip;
		
		_addDepth = addDepth;

        juexing.text = Strings._(Strings.UpAtiveSkillJueXing, true);
		
		xiaohao.text = Strings._(Strings.CostLabel, true);

		_juexingInfo = _equip.jueXingInfo;
		if (_juexingInfo == null)
		{
			Debug.LogError("junxingInfo == null");
			return;
		}
		
		if (_equipCtrl == null)
		{
			_equipCtrl = EquipItemCtrl.Show(_equip, equipAnchor, Vector3.zero, 1f, _addDepth + 10, false, false);
		}
		else
		{
			_equipCtrl.RefreshDataAndUI(_equip, false);
		}
		
		CardModel card = new CardModel ().InitLibCard (_juexingInfo.needCardId, 0);
		// '#' takes the card count, '&' the required rebirth level and '*' the card name.
		addDesc.text = Strings._(Strings.EquipJueXingCostDesc, true).Replace("#", _juexingInfo.needCardCount.ToString()).Replace("&", _juexingInfo.needCardLv.ToString()).Replace ("*", card.name);
		
		if (_costCtrl == null)
		{
			// No material equipment is needed here, so the equipment cost row is null.
			_costCtrl = EquipDevelopCostCtrl.Show(cost.transform, _juexingInfo.costAward, null, _addDepth);
		}
		else
		{
			_costCtrl.refreshUI(_juexingInfo.costAward, null);
		}
	}
	
	/**
    点击觉醒按钮
    */
	private void OnClickJuexing()
	{
		// The request string is "peid" followed by the cost cards' pcIds, as the advance's.
		if (!canJueXing ())
		{
			return;
		}
		List<CardModel> used = _costCards;
		string param = _equip.peid.ToString ();
		foreach (CardModel c in used) param += "," + c.pcId;
		DataHelper.GetInstance ().RequestCommon (CommonReqType.RequestEquipJueXing, false, param, delegate(ushort op, ushort er, Dictionary<string, object> ret)
		{
			// Any non-zero result shows the server's errmsg and leaves the equipment unchanged.
			if (int.Parse (ret["result_code"].ToString ()) != 0)
			{
				AlertManager.ShowMini (ret["errmsg"].ToString ());
				return;
			}
			// Same cut as EquipJinjieCtrl.splitNetStr: the text after the first '#' up to the next
			// double quote.
			_equip = _equip.InitPlayerEquipWithNetString (ret["equipment_info"].ToString ().Split ('#')[1].Split ('"')[0]);
			// ReLoad gets null materials because only cards, no equipment, are used up.
			foreach (CardModel c in used) CardSystem.GetInstance ().RemoveOwnCardByPCId (c.pcId);
			_infoCtrl.ReLoad (_equip, null, true);
			// SendMessage calls the private OnCheckJueXing by name, rebuilding the panel for the
			// new state.
			_infoCtrl.SendMessage ("OnCheckJueXing", true);
		});
	}
	
	
	private bool canJueXing()
	{
		_costCards = new List<CardModel> ();
		int count = _juexingInfo.needCardCount;
		int id = _juexingInfo.needCardId;
		OnClickAdd ();
		// With needCardCount 2 and one free card, OnClickAdd shows its message, the list stays
		// empty and this returns false.
		return _costCards.Count == count;
	}
	
	

	
	/// <summary>
	/// Owned cards with the same name outside the groups are looked up at the needed rebirth
	/// times. Fewer than the needed count shows the no-material message; otherwise the first of
	/// them are the cost cards.
	/// </summary>
	private void OnClickAdd()
	{
		CardModel card = new CardModel ().InitLibCard (_juexingInfo.needCardId, 0);
		card.rebirthTimes = _juexingInfo.needCardLv;
		// Cards that sit in any owned group are filtered out before counting.
		List<CardModel> myList = CardSystem.GetInstance ().GetHomonymCards (card, true).FindAll (c => !CardSystem.IsCardInCardLists (c, CardSystem.GetInstance ().GetAllOwnGroupCards ()));
		if (myList.Count < _juexingInfo.needCardCount)
		{
			AlertManager.ShowMini(Strings._(Strings.CannotRebirthBecaseNoMaterial, true));
			return;
		}

		if (myList != null && myList.Count > 0)
		{
			_costCards = myList.GetRange (0, _juexingInfo.needCardCount);
		}
	}
}
