/*
 * View side of the debris dialog; its Awake defers to BaseUIView.
 */
using UnityEngine;

public class DebrisDialogView : BaseUIView {

    void Awake() {
        base.Awake();
    }

    void Start () 
    {
	
	}

    void Update () 
    {
	
	}
    public void SetDemoLabel(string s)
    {

    }
}
