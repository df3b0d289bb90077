using UnityEngine;

public class PrepaidGiftBtnBehaviour : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

	/// <summary>
	/// The button only reports that the feature is not open.
	/// </summary>
	void OnClick()
	{
		AlertManager.ShowMini(Strings._(Strings.NoOpen, true));
	}
}
