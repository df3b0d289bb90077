/*
 * Places the star dialog under the Panel base object at a z offset taken from the base
 * configuration. It provides the actions the model and controller call: logging the demo label,
 * loading a title texture from the Language folder and activating the dialog.
 */
using UnityEngine;

public class ThreeStarDialogView : BaseUIView {

    public GameObject titleTexGo;

#region UI Elements
#endregion
	
	void Awake()
    {
        base.Awake();
        transform.parent = ObjectManage.GetBaseObject("Panel").transform;
        // z is the negated configured start for this view type, so a start of 300 places the
        // dialog at z -300.
        transform.localPosition = new Vector3(0, 0, -1 * dicConfigZStart[configViewType]);
        transform.localScale = Vector3.one;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }

    /// <summary>
    /// 设置标题
    /// </summary>
    public void SetTitle(string titleTexName)
    {
        // The given name is prefixed with Language/, so award_text_jin.png loads from
        // Language/award_text_jin.png.
        TextureLoader.BeginLoad(titleTexGo, "Language/" + titleTexName, null);
    }

    /// <summary>
    /// 直接显现奖励弹框
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
