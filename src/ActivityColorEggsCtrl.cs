/*
 * Builds the colour-egg activity panel: Show instantiates the prefab under an anchor, and Init
 * sets the title image and tip text, then creates one ColorEggItemCtrl per egg in ascending
 * levelId order.
 */
using UnityEngine;
using System.Collections.Generic;

//彩蛋通用数据结构体
public class ColorEggCommonData
{
    public string desc;

    public ColorEggCommonData(string desc)
    {
        this.desc = desc;
    }
}

public class ActivityColorEggsCtrl : MonoBehaviour
{
   //ColorEggs 节点

    //标题图片文字
    public GameObject titleImg;
    
    //底部文字图片
    public UILabel tipLabel;

    //装彩蛋的容器
    public UIGrid itemAnchor;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public static void Show(List<ColorEggData> datas, ActivityItemData titleData, ColorEggCommonData commonData, Transform anchor)
    {
        GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/ColorEggs")) as GameObject;
        Transform goTrans = prefab.transform;
        goTrans.parent = anchor;
        goTrans.localPosition = Vector3.zero;
        goTrans.localScale = Vector3.one;
        ActivityColorEggsCtrl ctrl = prefab.GetComponent<ActivityColorEggsCtrl>();
        ctrl.Init(datas, titleData, commonData);
    }

    private void Init(List<ColorEggData> datas, ActivityItemData titleData, ColorEggCommonData commonData)
    {
        // otherParams is a semicolon-separated list whose first field names the title image, e.g.
        // abc;x loads Language/abc.png; a null or empty value loads no title.
        string[] ts = new string[] { };
        if (!string.IsNullOrEmpty(titleData.otherParams))
        {
            ts = titleData.otherParams.Split(new char[] { ';' });
        }
        if (ts.Length > 0 && !string.IsNullOrEmpty(ts[0]))
        {
            TextureLoader.BeginLoad(titleImg, "Language/" + ts[0] + ".png");
        }
        tipLabel.text = commonData.desc;
        Transform anchor = itemAnchor.transform;
        Common.ClearAllOldContents(anchor);
        // List.Sort reorders the caller's list in place before the items are created.
        datas.Sort(sortByEggBattleId);
        foreach (ColorEggData data in datas)
        {
           ColorEggItemCtrl.Show(data, anchor, titleData);
        }

    }

    /// <summary>
    /// 按levelId 升序
    /// </summary>
    private int sortByEggBattleId(ColorEggData a, ColorEggData b)
    {
        // Comparing with < and > rather than subtracting keeps the result to -1, 0 or 1 and cannot
        // overflow on extreme ids.
        if (a.levelId < b.levelId)
            return -1;
        if (a.levelId > b.levelId)
            return 1;
        return 0;
    }
}
