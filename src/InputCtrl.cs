using UnityEngine;

public class InputCtrl : MonoBehaviour {

    public GameObject target;
    public string method;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnInputChanged(UIInput input)
    {
        // Receivers may be missing; the input is passed so the target can read its value.
        target.SendMessage(method, input, SendMessageOptions.DontRequireReceiver);
    }
}
