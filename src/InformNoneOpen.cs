/*
 * Clicking shows a short not-open notice built from Strings.NoOpen.
 */
using UnityEngine;

public class InformNoneOpen : MonoBehaviour {

	void OnClick () {
        AlertManager.ShowMini(Strings._(Strings.NoOpen,true));
	}
}
