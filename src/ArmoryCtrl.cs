/*
 * Builds the armory list when the component starts. InitData creates two fixed ArmoryItemData
 * entries, and InitFrame turns each one into a child item under info through
 * ArmoryItemCtrl.ShowBuilding. The UIGrid on info is then laid out once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmoryCtrl : MonoBehaviour {

	public GameObject info;
	private List<ArmoryItemData> _bd = new List<ArmoryItemData>();
	// Use this for initialization
	void Start () 
    {
        InitData();
	}

	private void InitData()
	{
		ArmoryItemData buildingKind1 = new ArmoryItemData("chariot_3","攻城车");
		ArmoryItemData buildingKind2 = new ArmoryItemData("tower_3", "箭塔");
		_bd.Add(buildingKind1);
		_bd.Add(buildingKind2);
		InitFrame();
	}
	
	private void InitFrame()
	{
		UIGrid g = info.GetComponent<UIGrid>();
		for(int i=0;i<_bd.Count;i++)
		{
			ArmoryItemData d = _bd[i];
			// Each item's children are raised by 20 in draw depth. Each item also keeps a
			// reference back to this controller.
			ArmoryItemCtrl ctrl3 = ArmoryItemCtrl.ShowBuilding(this, info, d, 20);
			GameObject go = ctrl3.gameObject;
			// Item objects are named after their display name, for example BuildingKind_ followed
			// by the label text.
			go.name = "BuildingKind_" + d._name;
		}
		// Reposition runs once, after every item exists, so the grid lays them all out in a single
		// pass.
		g.Reposition();
	}

    private void onClickDeploy()
    {
        Debug.LogError("部署");
        App.Forward(Scenes.Deploy);
    }
}

public class ArmoryItemData
{
	public string _img;
	public string _name;
	
	/// <summary>
	/// Pairs an image key, which becomes part of a texture path, with the label text for one armory
	/// entry.
	/// </summary>
	public ArmoryItemData(string img, string name)
    {
		_img = img;
		_name = name;
	}
}
