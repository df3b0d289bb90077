/*
 * Holds rule text pairs and shows the rules panel. Show instantiates the prefab under anchor with
 * zero local position and unit scale. Init then keeps the parent controller, loads the title
 * image, and fills the two labels with contents 31 and 32 from HelpCtrl.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Pairs an introduction with its content; the constructor sets both.
/// </summary>
public class KFGuizeData
{
    public string introduce;
    public string content;
    public KFGuizeData(string introduce, string content)
    {
        this.introduce = introduce;
        this.content = content;
    }
}
public class KuaFu_GuiZeCtrl : MonoBehaviour
{

    public UILabel introduceLabel;
    public UILabel content;
    public GameObject titleTxt;
    KuaFuMainCtrl _parentCtrl;
    void Start()
    {

    }
    void Update()
    {

    }

    public static void Show(KuaFuMainCtrl parentCtrl, Transform anchor)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_GuiZe")) as GameObject;
        Transform trans = go.transform;
        trans.parent = anchor;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        KuaFu_GuiZeCtrl ctrl = go.GetComponent<KuaFu_GuiZeCtrl>();
        ctrl.Init(parentCtrl);
    }

    void Init(KuaFuMainCtrl parentCtrl)
    {
        _parentCtrl = parentCtrl;
        TextureLoader.BeginLoad(titleTxt, "Language/kf_txt_bsgz.png");
        introduceLabel.text = HelpCtrl.prefabGetContentById(31);
        content.text = HelpCtrl.prefabGetContentById(32);
    }



}
