using UnityEngine;

/// <summary>
/// Attached to the empty-choice cell; the component has no behaviour of its own.
/// </summary>
public class MaterialCardContentNull : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
