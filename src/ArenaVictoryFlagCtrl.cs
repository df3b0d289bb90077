/*
 * Draws one game result in a promotion series: ShowItem instantiates the ArenaVictoryFlag prefab
 * under a parent and init picks its look from isVictory. The shown callers pass 1 for a win, 0 for
 * a loss and 3 for an unplayed game.
 */
using UnityEngine;

/// <summary>
/// 竞技场胜利条件，一局一局显示
/// </summary>
public class ArenaVictoryFlagCtrl : MonoBehaviour 
{
	public UISprite flag;            //1：绿色；0：红色；
	public GameObject grey;       //空条件，灰色
	private void Start ()
	{	

	}
	
	private void Update ()
	{

	}

	public static ArenaVictoryFlagCtrl ShowItem (Transform parent, int isVictory,int depth)
	{
		GameObject go = GameObject.Instantiate (Resources.Load ("ScenePrefabs/Arena/ArenaVictoryFlag")) as GameObject;
		Transform transform = go.transform;
		transform.parent = parent;
		transform.position = Vector3.zero;
		transform.localScale = Vector3.one;
		Common.AddDepthOfChilds (go,depth);    

		ArenaVictoryFlagCtrl ctrl = go.GetComponent<ArenaVictoryFlagCtrl> ();
		ctrl.init (isVictory);

		return ctrl;
	}

	
	private void init (int isVictory)
	{
		// Both parts are hidden first, then 1 shows a green flag, 0 a red one and any other value
		// the grey placeholder.
		flag.gameObject.SetActive (false);
		grey.SetActive (false);
		if (isVictory == 1) {
			flag.spriteName = "explore_switch_on";
			flag.color = Color.green;
			flag.gameObject.SetActive (true);
		} else if (isVictory == 0) {
			flag.spriteName = "dead";
			flag.color = Color.red;
			flag.gameObject.SetActive (true);	
		} else {
			grey.SetActive(true);
		}
	}
}
