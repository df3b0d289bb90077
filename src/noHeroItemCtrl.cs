/*
 * Creates an empty hero slot 55 units above its anchor and loads its background texture when it
 * wakes.
 */
using UnityEngine;

public class noHeroItemCtrl : MonoBehaviour {
    public UITexture bgTexture;

    void Awake()
    {
        TextureLoader.BeginLoad(bgTexture.gameObject, "JuXianZhuang/fief_background-groove_add");
    }

    public static GameObject initShow(GameObject anchor)
    {
        GameObject goUI = Instantiate(Resources.Load("ScenePrefabs/Fengdi/noHeroItem")) as GameObject;
        Transform goT = goUI.transform;
        goT.parent = anchor.transform;
        goT.localPosition = new Vector3(0, 55, 0);
        goT.localScale = Vector3.one;

        goUI.gameObject.SetActive(true);
        return goUI;
    }
}
