/*
 * Sets up a checkbox award entry once, from receiveState: CanNotGet hides the checkbox, Get
 * disables its collider and NotGet unchecks it. Awake finds the cbGet and Day children and hooks
 * the click, and it runs before Start reads the state. A click switches the entry to the Get look
 * before starting GetBonusThread.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EDJson;

public class PromotionAwardItemNew : Controller
{
	public enum ReceiveState
	{
		CanNotGet,
		Get,
		NotGet
	}

	public RewardModel award;
	public ReceiveState receiveState;
	
	private GameObject cbGet;
	private GameObject goDay;
	private RoleData roleSystem;
	
	
	void Awake ()
	{
		roleSystem = RoleData.Own ();
		cbGet = ObjectManage.GetChildObject (gameObject, "cbGet");
		goDay = ObjectManage.GetChildObject (gameObject, "Day");
		
		UIEventListener.Get (cbGet).onClick = OnClickCbGet;
	}

	void Start ()
	{
		loadItemState ();
	}
	
	private void loadItemState ()
	{
		switch (receiveState) {
		case ReceiveState.CanNotGet:
			stateCanNotGet ();
			break;
		case ReceiveState.Get:
			stateGet ();
			break;
		case ReceiveState.NotGet:
			stateNotGet ();
			break;
		}
    }
	
	private void stateCanNotGet ()
	{
		cbGet.SetActive (false);
	}
	
	private void stateGet ()
	{
		// Without its collider the checkbox no longer gets NGUI clicks, so the handler cannot fire
		// again.
		cbGet.GetComponent<BoxCollider> ().enabled = false;
	}
	
	private void stateNotGet ()
	{
		cbGet.GetComponent<UICheckbox> ().isChecked = false;
	}
	private void OnClickCbGet (GameObject goEvent)
	{
		Debug.LogError("OnClickBtnGet");
		stateGet ();
		StartCoroutine (GetBonusThread ());
	}
	
	private IEnumerator GetBonusThread ()
	{
		Dictionary<string,object> dicGetBonus = new  Dictionary<string, object> ();
		dicGetBonus ["player_id"] = roleSystem.PlayerID;
		dicGetBonus ["activity_id"] = 1;
		dicGetBonus ["active_code"] = string.Empty;
		string jsonGetBonus = Json.Serialize (dicGetBonus);
		
		Debug.LogError("todo... net");
		
		yield return 0;
		
	}
	
}
