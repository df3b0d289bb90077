/*
 * Opens the revenge dialog frame and requests the revenge list (main 7, sub 716) with an empty
 * payload; the reply is passed to the model's Init when it arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class RevengeDialogCtrl : BaseUICtrl {

	static RevengeDialogCtrl _instance = null;

	RevengeDialogModel Model
	{
		get{
			return (RevengeDialogModel)GetModel();
		}
	}

	void Awake()
	{
		base.Awake ();
	}

	void Start () {
		base.Start ();
	}
	
	void Update () {
	
	}

	public static void ShowRevengeDialog()
	{
		CommonDialogFrameCtrl ctrl = CommonDialogFrameCtrl.ShowFrame ("ScenePrefabs/Fief/Revenge", 1f, 200, true, 0f, 0f, 0f);
		RevengeDialogCtrl RevengeCtrl = ctrl.GetComponentInChildren< RevengeDialogCtrl > ();
		RevengeCtrl.RequestGetRevenge ();

	}

	public void RequestGetRevenge( )
	{
		Dictionary<string ,object> dicSend = new Dictionary<string, object> ();
		
		
		DataHelper.GetInstance().SendDataAsync( 7, 716, dicSend , false,
		                                       ( ushort main , ushort sub , Dictionary<string , object> rst )=>
		                                       {
			
			Model.Init( rst );

		}, null );


	}
}
