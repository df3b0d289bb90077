/*
 * Creates a server name row under an anchor. The player's own server gets a distinct color on both
 * title and background, while other servers keep the prefab colors.
 */
using UnityEngine;

public class KFSerVerItemData
{
    public int id;
    public string name;
    public bool isSelfServer;
    public KFSerVerItemData(int id, string name, bool isselfServer)
    {
        this.id = id;
        this.name = name;
        this.isSelfServer = isselfServer;
    }
}

public class KuaFuSy_ServerItemCtrl : UnityEngine.MonoBehaviour {
    public UILabel title;
    public UISprite bg;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public static void Show(KFSerVerItemData data, Transform anchor)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFuSy_ServerItem")) as GameObject;
        Transform goTransform = go.transform;
        // For example id 3 gives "ServerItem0003".
        go.name = "ServerItem" + data.id.ToString("#0000");
        goTransform.parent = anchor;
        goTransform.localPosition = Vector3.zero;
        goTransform.localScale = Vector3.one;
        KuaFuSy_ServerItemCtrl ctrl = go.GetComponent<KuaFuSy_ServerItemCtrl>();
        ctrl.Init(data);
    }

    void Init(KFSerVerItemData data)
    {
        this.title.text = data.name;
        // Colors are set only for the own server, so rows reuse the prefab's default colors
        // otherwise.
        if (data.isSelfServer)
        {
            this.title.color = new Color(221f / 255, 182f / 255, 133f / 255, 1);
            this.bg.color = new Color(221f / 255, 182f / 255, 133f / 255, 1);
        }
    }
}
