/*
 * ShowFragmentFrame instantiates the fragment prefab under a given parent. On Start the instance
 * loads a person texture into the people object and fades it in.
 */
using UnityEngine;

public class FragmentCtrl : MonoBehaviour {
    public GameObject people;
    void Start () {
        LoadTexture();
	}

    void Update () {

    }

    public static void ShowFragmentFrame(Transform parent) {
        // Loads the prefab from Resources and parents it with zero local position and unit scale.
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Compound/Fragment")) as GameObject;
        Transform tran = go.transform;
        tran.parent = parent;
        tran.localPosition = Vector3.zero;
        tran.localScale = Vector3.one;
    }

    /// <summary>
    /// 加载贴图
    /// </summary>
    void LoadTexture() {
        TextureLoader.BeginLoad(people, "Persons/person_3.png", delegate(StTxtResponse rst) {
            if (rst.gameObject != null)
            {
                // Alpha is set to 0 at once and then tweened to 1 over 0.4s; this runs only when
                // the response carries an object.
                TweenAlpha.Begin(rst.gameObject, 0, 0);
                TweenAlpha.Begin(rst.gameObject, 0.4f, 1);
            }
        });
    }
}
