/*
 * Builds top-row card slots from prefabs under Resources. Both static methods instantiate a
 * prefab, attach it under the given anchor at unit scale and zero local position, and activate it.
 * The unlocked one marks its slot as a top slot, and the locked one writes its unlock level into
 * LockedReminder.
 */
using UnityEngine;

public class cardSlotCtrl : MonoBehaviour {


	public UILabel LockedReminder;
    

    //显示 正常的格子
	public static GameObject initItemSlot(GameObject Anchor){

		GameObject go = Instantiate(Resources.Load("ScenePrefabs/EndLess-New/CardSlotItem_EndLess")) as GameObject;
		Transform target = go.transform;
		target.parent = Anchor.transform;
		target.localScale = Vector3.one;
		target.localPosition = Vector3.zero;
		go.GetComponent<cardUnLockedSlotEndLess>().slotType = cardSlotType_EndLess.top;
		go.SetActive(true);
		return go;

	}

    //显示未解锁格子
	public static GameObject initItemLockedSlot(GameObject Anchor,int UnLockedLv){

		GameObject go = Instantiate(Resources.Load("ScenePrefabs/EndLess-New/CardSlotItemLock_EndLess")) as GameObject;
		Transform target = go.transform;
		target.parent = Anchor.transform;
		target.localScale = Vector3.one;
		target.localPosition = Vector3.zero;
		go.SetActive(true);
		cardSlotCtrl _ctrl = go.GetComponent<cardSlotCtrl>();
		_ctrl.LockedReminder.text = Strings._(Strings.CardGroupOpenLv,true).Replace("#",UnLockedLv.ToString());
		return go;
	}


}
