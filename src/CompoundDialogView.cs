using UnityEngine;

/// <summary>
/// Only forwards Awake to the base view.
/// </summary>
public class CompoundDialogView : BaseUIView {

	// Use this for initialization
	void Awake () {
		base.Awake();
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
