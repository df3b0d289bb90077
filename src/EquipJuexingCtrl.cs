using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awaken panel: tile, cost and required-card description for the equipment's jueXingInfo.
/// </summary>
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
	
	private List<CardModel> _costCards;
	
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public static void Show (Transform parent, EquipModel equip, int addDepth)
	{
		GameObject obj_test = Instantiate (Resources.Load ("ScenePrefabs/Equipment/EquipJuexing")) as GameObject;
		Transform transform_test = obj_test.transform;
		transform_test.parent = parent;
		transform_test.localPosition = Vector3.zero;	
		transform_test.localScale = Vector3.one;
		
		Common.AddDepthOfChilds (obj_test, addDepth);
		
		EquipJuexingCtrl ctrl = obj_test.GetComponent<EquipJuexingCtrl> ();
		ctrl.initAndRefresh (equip, addDepth);
	}
	
	/// <summary>
	/// Labels are set before the null check, so a null jueXingInfo leaves the tile and cost
	/// untouched.
	/// </summary>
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
		// Placeholders: '#' is the card count, '&' the card level, '*' the card name.
		addDesc.text = Strings._(Strings.EquipJueXingCostDesc, true).Replace("#", _juexingInfo.needCardCount.ToString()).Replace("&", _juexingInfo.needCardLv.ToString()).Replace ("*", card.name);
		
		if (_costCtrl == null)
		{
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
		Debug.LogError("OnClickJuexing");
	}
	
	
	private bool canJueXing()
	{
		_costCards = new List<CardModel> ();
		int count = _juexingInfo.needCardCount;
		int id = _juexingInfo.needCardId;
		return false;
	}
	
	

	
	/// <summary>
	/// Owned cards with the same name are looked up at the needed rebirth times. An empty result
	/// shows the no-material message.
	/// </summary>
	private void OnClickAdd()
	{
		CardModel card = new CardModel ().InitLibCard (_juexingInfo.needCardId, 0);
		card.rebirthTimes = _juexingInfo.needCardLv;
		List<CardModel> myList = CardSystem.GetInstance ().GetHomonymCards (card, true);
		if (myList.Count == 0)
		{
			AlertManager.ShowMini(Strings._(Strings.CannotRebirthBecaseNoMaterial, true));
			return;
		}

		if (myList != null && myList.Count > 0)
		{
		}
	}
}
