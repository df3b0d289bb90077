/*
 * On click, creates a copy of ManualPrefab under the object named "Panel" at z -10 with unit
 * scale, and does nothing when the prefab or the panel is missing.
 */
using UnityEngine;

public class ShowManual : MonoBehaviour {
	
	public GameObject ManualPrefab;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick () {
		
		if( ManualPrefab == null ){ return ;}
		
		GameObject DiskPanel = GameObject.Find("Panel");
		if(DiskPanel == null){ return ; } 
		
		GameObject go = Instantiate(ManualPrefab) as GameObject ;
		
		if( go == null ){ return ;}
		
		go.transform.parent = DiskPanel.transform;
		go.transform.localPosition = new Vector3(0,0,-10);
		go.transform.localScale = new Vector3(1,1,1);
	}
}
