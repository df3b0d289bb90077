/*
 * Opens a rule dialog with two sections: show loads the two-title frame prefab, and init fills
 * each section's text from its own help content id and loads each title image from Language/ plus
 * its name.
 */
using UnityEngine;
public class kuafu_TwoTitleRuleCtrl : MonoBehaviour {
		
	public GameObject title1;
	public GameObject title2;
	public UILabel content;
	public UILabel content2;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	public static void show(int id,string titleName,int id2,string titleName2)
	{
		CommonDialogFrameCtrl ctrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/kuafu_CommonRuleWithTwoTitle", 1f, 200);
		kuafu_TwoTitleRuleCtrl c = ctrl.GetComponentInChildren<kuafu_TwoTitleRuleCtrl>();
		c.init(id,titleName,id2,titleName2);
	}
	public void init(int id,string titleName, int id2,string titleName2)
	{
		content.text = HelpCtrl.prefabGetContentById(id);
		TextureLoader.BeginLoad(title1, "Language/" + titleName, null);
		content2.text = HelpCtrl.prefabGetContentById(id2);
		TextureLoader.BeginLoad(title2, "Language/" + titleName2, null);
	}
}
