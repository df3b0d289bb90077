using UnityEngine;

using BattleLogic ;

public class SkillDescBgCtrl : MonoBehaviour {
	
	public GameObject bg ;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetBGActive(bool isActive)
	{
		// bg must be assigned, or this throws.
		this.bg.SetActive(isActive) ;
	}
}
