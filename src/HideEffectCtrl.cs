using UnityEngine;

/// <summary>
/// Marker component: CommonDialogFrameCtrl hides active objects carrying it while a dialog is
/// enabled.
/// </summary>
public class HideEffectCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
