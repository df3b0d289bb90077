using UnityEngine;

public class ChangFormationBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// This button only shows the "not open yet" notice; it does not open any feature.
    /// </summary>
    void OnClick()
    {
        AlertManager.ShowMini(Strings._(Strings.NoOpen));
    }
}
