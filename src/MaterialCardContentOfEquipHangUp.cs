/*
 * Activates its cell and sets the description label when initialized.
 */
using UnityEngine;

public class MaterialCardContentOfEquipHangUp : MonoBehaviour {

	public UILabel lableDesc ;

	public void InitForEquipHangUp( string desc ){
		gameObject.SetActive(true);
		lableDesc.text = desc ;
	}

}
