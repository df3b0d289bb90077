/*
 * Shows the add slot in the hero list. When clicked, it opens the upgrade dialog with the data and
 * controller stored by setJuxianZhuangData. That data is static, so every slot shares whatever was
 * set last, and it must be set before a click. initShow creates a slot under an anchor and gives
 * it the dialog to pass on.
 */
using UnityEngine;

public class noHeroItemAddCtrl : MonoBehaviour {
    public UITexture BgTexture;
    public UITexture AddTexture;

    /// <summary>
    /// Static, so one setJuxianZhuangData call covers all slots, and each new call replaces the
    /// values for all of them.
    /// </summary>
    private static JuXianZhuangData _data = null;

    private static JuXianZhuangCtrl _juxianzhuangCtrl = null;

    private JuXianZhuangDialog juxianzhuangDialogCtr;

    void Awake()
    {
        TextureLoader.BeginLoad(BgTexture.gameObject, "JuXianZhuang/fief_background-groove_add");
        TextureLoader.BeginLoad(AddTexture.gameObject, "JuXianZhuang/fief_add");
    }

	void Start () {
        // The guide step runs only when the role's level equals the level returned by openLv(15).
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(30, 10, gameObject);
        }
	}

    public static void setJuxianZhuangData(JuXianZhuangData data, JuXianZhuangCtrl ctrl)
    {
        _data = data;
        _juxianzhuangCtrl = ctrl;
    }

    /// <summary>
    /// The slot is placed 55 units above the anchor's origin at unit scale, and the dialog
    /// reference is stored on its component.
    /// </summary>
    public static GameObject initShow(GameObject anchor, JuXianZhuangDialog dialogCtrl)
    {
        GameObject goUI = Instantiate(Resources.Load("ScenePrefabs/Fengdi/NoHeroAddItem")) as GameObject;
        Transform goT = goUI.transform;
        goT.parent = anchor.transform;
        goT.localPosition = new Vector3(0, 55, 0);
        goT.localScale = Vector3.one;

        goUI.gameObject.SetActive(true);
        goUI.GetComponent<noHeroItemAddCtrl>().juxianzhuangDialogCtr = dialogCtrl;
        return goUI;
    }

    private void onClkAddHeroNum() {
        UpJuXianZhuangCtrl.Show(_data, _juxianzhuangCtrl, this.juxianzhuangDialogCtr);
    }
}
