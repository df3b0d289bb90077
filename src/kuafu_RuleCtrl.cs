/*
 * Opens a rule dialog with one title: show loads the frame prefab and hands it to init, which
 * fills the text from a help content id and loads the title image from Language/ plus the given
 * name.
 */
using UnityEngine;

public class kuafu_RuleCtrl : MonoBehaviour {
  
	public GameObject title;
	public UILabel content;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	
	public static void show(int id,string titleName)
	{
		CommonDialogFrameCtrl ctrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/kuafu_CommonRuleWithOneTitle", 1f, 200);
		kuafu_RuleCtrl c = ctrl.GetComponentInChildren<kuafu_RuleCtrl>();
		c.init(id,titleName);
	}
	public void init(int id,string titleName)
	{
		content.text = HelpCtrl.prefabGetContentById(id);
		TextureLoader.BeginLoad(title, "Language/" + titleName, null);
	}
}
