/*
 * Shows one shared skill-description popup. GetInstance creates it under the Panel object the
 * first time it is needed, and Init sets its text, depth and position and remembers which skill
 * object opened it. Update hides it once that object is gone, once a dynamic item shows a
 * different id, or once UnActiveGo has cleared the shared refresh flag. OnDestroy resets the
 * static state so the next GetInstance builds a fresh popup.
 */
using UnityEngine;

public class CardSkillInfoCtrl : MonoBehaviour {

    public UILabel describe;
    private static CardSkillInfoCtrl _instance;
    bool isDynamicItem; //是否动态创建的item
    /// <summary>
    /// Depth offset recorded by the last Init; it is static and is subtracted from every child
    /// widget on the next Init.
    /// </summary>
    static int oldAddDepth;
    GameObject skillGameObject;
    int _id;
    /// <summary>
    /// Cleared by UnActiveGo and set again by Init; Update only checks it for items that are not
    /// dynamic.
    /// </summary>
    static bool isActiveGo = true;  //刷新
    void Awake()
    {
        
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    if(skillGameObject == null)
        {
            ActiveGO(false);
        }else if (isDynamicItem)
        {
            // A dynamic item can be reused for another skill, so a changed id means the popup no
            // longer matches its source.
            if (skillGameObject.GetComponent<PassiveSkillItem>().id != _id)
            {
                ActiveGO(false);
            }
        }else if (!isActiveGo)  //刷新
        {   
            ActiveGO(false);
        }
	}

    public static CardSkillInfoCtrl GetInstance()
    {
        if (_instance == null)
        {
            GameObject go = Instantiate(Resources.Load("ScenePrefabs/cardEnhanced/CardSkillInfo")) as GameObject;
            Transform trans = go.transform;
            trans.parent = ObjectManage.GetBaseObject("Panel").transform;
            trans.localScale = Vector3.one;
            _instance = go.GetComponent<CardSkillInfoCtrl>();
        }
        return _instance;
    }

    /// <summary>
    ///  posX 和 posY 是相对于 Panel的坐标
    /// </summary>    
    public void Init(string describeText,
        GameObject skillGo, 
        int id, 
        int addDepth = 200, 
        bool isDynamicI = true, 
        float posX = 0, 
        float posY = 0)
    {
        UIWidget[] trans = GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget tran in trans)
        {
            tran.depth -= oldAddDepth;
        }
        Common.AddDepthOfChilds(gameObject, addDepth-1);
        oldAddDepth = addDepth;
        // Z is set back by the largest child depth, rounded down to a hundred by integer division:
        // 357 gives -300.
        transform.localPosition = new Vector3(posX, posY, -(Common.GetMaxDepthOfChilds(gameObject) / 100 * 100));
        isDynamicItem = isDynamicI;
        skillGameObject = skillGo;
        _id = id;
        describe.text = describeText;
        ActiveGO(true);
        isActiveGo = true;
    }
    public void ActiveGO(bool isAt)
    {
        gameObject.SetActive(isAt);
    }
    void CloseIt()
    {
        ActiveGO(false);
    }
    public static void UnActiveGo()  //刷新
    {
        if (isActiveGo)
        {
            isActiveGo = false;
        }
    }
    void OnDestroy()
    {
        oldAddDepth = 0;
        _instance = null;
    }

}
