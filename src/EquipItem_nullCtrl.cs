/*
 * An empty equipment slot on a card screen whose add marker follows the visibility of the owner's
 * equipment button; a click goes to the owner's equipment screen once the card's develop level
 * reaches the opening level.
 */
using UnityEngine;

public class EquipItem_nullCtrl : MonoBehaviour 
{
	public GameObject add;
	
	private CardInfoBehaviour _ctrl;
	
	private CardModel _currCm;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public static GameObject Show(Transform anchor, CardInfoBehaviour ctrl, CardModel cm, int addDepth, int index)
	{
		GameObject go = Common.CreatePrefabByPath("ScenePrefabs/Equipment/EquipItem_null", anchor, 
		                                          Vector3.zero, string.Empty, 0.8f, 5 + addDepth);
		// The '#0000' format pads to four digits, so index 3 gives item0003.
		go.name = "item" + index.ToString("#0000");
		go.GetComponent<EquipItem_nullCtrl>().init(ctrl, cm, addDepth);
		return go;
	}

	private void init(CardInfoBehaviour ctrl, CardModel cm, int addDepth)
	{
		_ctrl = ctrl;
		_currCm = cm;
		Common.AddDepthOfChilds(add, -addDepth);
		add.SetActive(_ctrl.BtnEquipMent.activeInHierarchy);
	}

	private void onClickSkipTOEquip()
	{
		int perquicCopy = LevelOpenSystem.openLv(42);
		// Below the opening level a short message fills that level into the '#' placeholder and
		// stops.
		if (_currCm.develop_level < perquicCopy)
		{
			AlertManager.ShowMini(Strings._(Strings.OpenNeedDevelopLv, true).Replace("#", perquicCopy.ToString()));
			return;
		}
		_ctrl.SkipToEquip();
	}
}
