/*
 * A selectable flag tile. Show instantiates the prefab under a parent and loads the named flag
 * texture into it. OnClick hands that name back through the callback, and OnHover toggles a
 * highlight.
 */
using UnityEngine;

public class ShiLiFlagItemCtrl : MonoBehaviour 
{
    public GameObject flagTex;
    public GameObject hoverBg;

    public delegate void OnChoosedItem(string name);

    OnChoosedItem _onChoosedItem;

    string _currPath;

    void Awake () 
    {
        // The highlight starts hidden and shows only while hovered.
        hoverBg.SetActive(false);
    }

    // Use this for initialization
    void Start ()
    {
    
    }
    
    // Update is called once per frame
    void Update ()
    {
    
    }

    public static void Show(string flagName, Transform parent, int addDepth, OnChoosedItem cbChoose)
    {
        // Parented with unit scale and zero local position so the tile sits at the parent's
        // origin. Its children then get addDepth through Common.AddDepthOfChilds.
        GameObject go = Instantiate((Resources.Load("ScenePrefabs/ShiLi/shiliFlagItem")) as GameObject) as GameObject;
        Transform trans = go.transform;
        trans.parent = parent;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
        Common.AddDepthOfChilds(go, addDepth);
        
        ShiLiFlagItemCtrl ctrl = go.GetComponent<ShiLiFlagItemCtrl>();
        ctrl.InitUI(flagName, addDepth, cbChoose);
    }

    private void InitUI(string name, int addDepth, OnChoosedItem cbChoose)
    {
        _onChoosedItem = cbChoose;
        _currPath = name;
        // The texture path is the flag name under ShiLi/ShiLiFlag/ with .png appended. That same
        // name is what OnClick reports.
        TextureLoader.BeginLoad(flagTex, "ShiLi/ShiLiFlag/" + name + ".png");
    }

    void OnHover(bool isHover)
    {
        hoverBg.SetActive(isHover);
    }

    void OnClick()
    {
        // A tile shown without a callback ignores clicks.
        if (_onChoosedItem != null)
        {
            _onChoosedItem(_currPath);
        }
    }
    
}
