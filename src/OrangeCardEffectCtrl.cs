using UnityEngine;

public class OrangeCardEffectCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 显示动画
    /// </summary>
    /// <param name="parentAnchor"></param>
    /// <param name="localPos"></param>
    /// <param name="addDepth"></param>
    public static void Show(Transform parentAnchor, Vector3 localPos,int addDepth)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/shop/OrangeCardEffect")) as GameObject;
        Transform goTrans = go.transform;
        goTrans.parent = parentAnchor;
        goTrans.localPosition = localPos;
        goTrans.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);
    }

}
