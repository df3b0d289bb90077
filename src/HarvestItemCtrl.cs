/*
 * Shows one text entry of the worship panel's list, instantiated under a given parent with its
 * label set at once.
 */
using UnityEngine;

public class HarvestItemCtrl : MonoBehaviour
{
    public UILabel content;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The new item is parented and scaled to one but keeps the prefab's local position.
    /// </summary>
    public static void ShowHarvestItem(GameObject parent, string contentSt)
    {
        GameObject ins = Instantiate(Resources.Load("ScenePrefabs/Promotion/HarvestItem")) as GameObject;
        Transform tr = ins.transform;
        tr.parent = parent.transform;
        tr.localScale = Vector3.one;
        HarvestItemCtrl itemCtrl = ins.GetComponent<HarvestItemCtrl>();
        itemCtrl.InitUI(contentSt);
    }

    private void InitUI(string contentSt)
    {
        content.text = contentSt;
    }
}
