using UnityEngine;
using Module.Log;

public class BargainGoodsBtnBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}


    /// <summary>
    /// Every click only shows the "not open" notice.
    /// </summary>
    void OnClick()
    {
        AlertManager.ShowMini(Strings._(Strings.NoOpen, true));
        
    }
}
