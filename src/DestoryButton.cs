/*
 * Closes a popup on click: destroys the parent for notifications, promotion panels and the default
 * case, or the object itself when it is a HeroInfo clone.
 */
using UnityEngine;

public class DestoryButton : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnClick () {
		if(transform.parent.name == "Notification"){
			DestroyObject(transform.parent.gameObject);
			return;	// important return, avoid destroying twice!
		}
		
		if(gameObject.transform.parent.parent.name == "PromotionPrefab(Clone)"){
			DestroyObject(transform.parent.gameObject);
			return;
		}

		if(name == "HeroInfo(Clone)"){
			DestroyObject(gameObject);	// 直接销毁自己
			return;
		}
		DestroyObject(transform.parent.gameObject);
	}
}
