/*
 * Shows a titled list of text lines: Show instantiates the panel under the parent, and InitContent
 * adds one label per string to the content grid, raising each label's depth by addDepth.
 */
using System.Collections.Generic;

using UnityEngine;

public class YuanfenContentCtrl : MonoBehaviour
{
    public GameObject contentAnchor;

    public UILabel title;

    void Start()
    {
        title.text = Strings._(Strings.YuanFen);
    }

    void Update()
    {
    }

    public static void Show(Transform parent, List<string> contents,int addDepth)
    {
        GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/CardInfo/Yuanfen"));

        Transform trans = panel.transform;
        trans.parent = parent;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;

        YuanfenContentCtrl cs = panel.GetComponent<YuanfenContentCtrl>();
        cs.InitContent(contents, addDepth);
    }

    void InitContent(List<string> contents, int addDepth)
    {
        for (int i = 0; i < contents.Count; i++)
        {
            GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/CardInfo/YuanfenLabel"));
            UILabel label = go.GetComponent<UILabel>();
            Transform trans = go.transform;
            // Depth is raised before parenting, and each label is scaled to 20 in x and y.
            Common.AddDepthOfChilds(go, addDepth);
            trans.parent = contentAnchor.transform;
            trans.localPosition = Vector3.zero;
            trans.localScale = new Vector3(20, 20, 1);
            label.text = contents[i];
            // The grid is repositioned after every label, so the last pass lays out all of them;
            // an empty list adds nothing and skips layout.
            contentAnchor.GetComponent<UIGrid>().Reposition();
        }
    }
}
