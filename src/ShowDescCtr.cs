/*
 * Shows a reusable text popup. Show instantiates the ShowDesc prefab under the given anchor at
 * pos, raises child depths by addDepth, sets the text and returns the controller. OnClose only
 * hides the popup, so a caller holding the instance can call Refresh to change the text and show
 * it again.
 */
using UnityEngine;
using Datas;

public class ShowDescCtr : MonoBehaviour
{
    public UILabel descLabel;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public static ShowDescCtr Show(Transform anchor, int addDepth, string content, Vector3 pos)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/Common/ShowDesc")) as GameObject;
        Transform trans = prefab.transform;
        trans.parent = anchor;
        trans.localScale = Vector3.one;
        trans.localPosition = pos;
        Common.AddDepthOfChilds(prefab, addDepth);

        ShowDescCtr showDesc = prefab.GetComponent<ShowDescCtr>();
        showDesc.Init(content);
        return showDesc;
    }

    private void Init(string content)
    {
        descLabel.text = content;
    }

    public void Refresh(string content)
    {
        this.Init(content);
        this.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Hides instead of destroying, which keeps the instance returned by Show valid for Refresh.
    /// </summary>
    void OnClose() //OnClick is bind on the UIReference
    {
        gameObject.SetActive(false);
    }
}
