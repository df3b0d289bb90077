/*
 * Shows the arena defensive formation: on Start it places the arena guard cards under anchor and
 * moves the view to the 3DUI layer.
 */
using UnityEngine;

/// <summary>
/// 防守阵容界面
/// </summary>
public class ArenaRevengeCtrl: MonoBehaviour 
{
	public GameObject anchor;
	private void Start ()
	{
		GuardCardCtrl.ShowGuardCard (GuardCardground.GuardType.arena,this.anchor.transform,60);
		Common.ChangeLayerTo(this.transform,"3DUI");
	}
	
	private void Update ()
	{
		
	}
}
