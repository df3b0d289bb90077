/*
 * Shows the revenge list container and a localised no-enemy label, which Awake hides until the
 * model reports an empty reply.
 */
using UnityEngine;

public class RevengeDialogView : BaseUIView {

	public GameObject rivalParent;
	public UILabel descNoneRaven;

	void Awake()
	{
		base.Awake();
		ShowNoneRaven (false);
		descNoneRaven.text = Strings._ (Strings.NoEnemy,true);
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}


	public void ShowNoneRaven(bool isShow)
	{
		descNoneRaven.gameObject.SetActive (isShow);

	}
}
