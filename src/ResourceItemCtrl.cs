/*
 * Shows one resource icon with a number. show instantiates the ResourceItem prefab, names it from
 * index and places it under parent. It then calls init, which draws the award icon at anchor and
 * sets the value label.
 */
using UnityEngine;
public class ResourceItemCtrl : MonoBehaviour {
	public GameObject anchor;
	public UILabel value;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void init(AwardType awardtype,int num,int id)
	{
		AwardData data = new AwardData(awardtype,-1,id);
		AwardItemUICtrl.Show(data,anchor,Vector3.zero,450,0.5f, false, "Default" ,AwardItemType.TypeDefault,false);
		// Award types numbered below 14 display the num passed in. Higher types ignore num and
		// display the amount the player's role holds of that type and id.
		if ((int)awardtype < 14)
		{
			value.text = num.ToString();
		}
		else
		{
			int cnt = RoleData.Own().GetResource(data.type, data.id);
			value.text = cnt.ToString();
		}
	}
	public static void show(Transform parent,AwardType awardtype,int num,int index,int id=0)
	{
		GameObject go = GameObject.Instantiate(Resources.Load("ScenePrefabs/Equipment/ResourceItem")) as GameObject;
		// An index of 3 gives ResourceItem0003.
		go.name = "ResourceItem" + index.ToString("0000");
		Transform t = go.transform;
		t.parent = parent;
		t.localPosition=Vector3.zero;
		t.localScale=Vector3.one;
		ResourceItemCtrl ctrl = go.GetComponent<ResourceItemCtrl>();
		ctrl.init(awardtype,num,id);
	}
}
