/*
 * Both toggle handlers only show a mini alert with the not-open string, and only when switched on.
 */
using UnityEngine;

public class GeneralsAndMartix : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
	void OnGenarals(bool active)
	{
		if(active){
            AlertManager.ShowMini(Strings._(Strings.NoOpen));
		}
	}
	void OnMartix(bool active)
	{
		if(active){
            AlertManager.ShowMini(Strings._(Strings.NoOpen));
		}
	}
}
