/*
 * Hosts the compound dialog's tabs and swaps what is shown under dynamicAnchor. The card-debris
 * and equipment-debris panels are created on the first check of their tab, kept in fields, and
 * afterwards only toggled, each hiding the other. The fenghuang tab shows its panel under
 * dynamicContent on every check and leaves the other two alone. Awake hides the equipment tab
 * button when LevelOpenSystem.openLv(42) returns 0.
 */
using UnityEngine;

public class CompoundDialogCtrl : MonoBehaviour {

	public GameObject dynamicContent;
	public Transform dynamicAnchor;
	public UICheckbox checkCtrlCompoundSuipian;
	public UICheckbox checkCtrlCompoundFenghuang;
	public GameObject btnCompoundEaquip;
	public UILabel titleDebris;
	public UILabel titleEquipDebris;

	private CardDebrisCompoundCtrl _cardDebrisCompountCtrl;
	private EquipDebrisCompoundCtrl _equipDebrisCompountCtrl;

    void Awake()
    {
		if(LevelOpenSystem.openLv(42) == 0){
			btnCompoundEaquip.SetActive(false);
		}
    }

	// Use this for initialization
	void Start () 
	{
		titleDebris.text = Strings._(Strings.DebrisSynthetic, true);
		titleEquipDebris.text = Strings._(Strings.EquipCompound, true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// 碎片合成
	private void OnClickFragmentCompound(bool isChecked)
	{
		// Only the checked event acts; unchecking a tab leaves its panel as it is.
		if(isChecked)
		{
			if(_equipDebrisCompountCtrl != null){
				_equipDebrisCompountCtrl.gameObject.SetActive(false);
			}
			if(_cardDebrisCompountCtrl != null){
				_cardDebrisCompountCtrl.gameObject.SetActive(true);
			}else{
				_cardDebrisCompountCtrl = CardDebrisCompoundCtrl.Show(dynamicAnchor, this);
			}
		}
	}

	// 凰羽合成
	private void OnClicFenghuangCompound(bool isChecked)
	{
		if (isChecked) {
			FenghuangCompoundCtrl.ShowFenghuangCompound (dynamicContent.transform);
		}
	}

	private void OnClickEquipCompound(bool isChecked)
	{
		if(isChecked)
		{
			if(_cardDebrisCompountCtrl != null){
				_cardDebrisCompountCtrl.gameObject.SetActive(false);
			}
			if(_equipDebrisCompountCtrl != null){
				_equipDebrisCompountCtrl.gameObject.SetActive(true);
			}else{
				_equipDebrisCompountCtrl = EquipDebrisCompoundCtrl.Show(dynamicAnchor, this);
			}
		}
	}
}
