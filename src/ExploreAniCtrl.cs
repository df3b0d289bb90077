/*
 * Controller inside the explore animation dialog: Awake starts loading its three background
 * textures, and Show opens the prefab in a common dialog frame, turns off close-on-frame-click and
 * links the controller back to that frame.
 */
using UnityEngine;

public class ExploreAniCtrl : MonoBehaviour
{
    public GameObject bg1;
    public GameObject bg2;
    public GameObject bg3;

    public CommonDialogFrameCtrl frameCtrl;

	void Awake()
	{
		TextureLoader.BeginLoad(bg1, "OtherTextures/explorebg_1.png", null);
		TextureLoader.BeginLoad(bg2, "OtherTextures/explorebg_2.png", null);
		TextureLoader.BeginLoad(bg3, "OtherTextures/explorebg_2.png", null);
	}
	
    // Use this for initialization
    void Start () 
    {
	
    }
    
    // Update is called once per frame
    void Update () 
    {
	
    }

    public static ExploreAniCtrl Show()
    {
        CommonDialogFrameCtrl tmp = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Fengdi/ExploreAnimations", 1f, 300);
        tmp.closeWhenClickFrame = false;
        ExploreAniCtrl tmp2 = tmp.GetComponentInChildren<ExploreAniCtrl>();
        tmp2.frameCtrl = tmp;
        return tmp2;
    }

}
