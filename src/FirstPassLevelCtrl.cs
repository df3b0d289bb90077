/*
 * Shows the first-pass reward panel. Show creates the prefab under anchor. Init loads the title
 * image, writes the description and creates one FirstPassLevelItemCtrl per entry in ascending
 * levelId order, passing each the activity's title data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level's first-pass reward. ptOrJy selects the level kind, and the whole entry, including
/// hasGet and boxImg, is handed to the item controller.
/// </summary>
public class FirstPassData
{
    public int id;
    public string title;
    public int chapterId;
    public int levelId;
    public int ptOrJy;
    public List<AwardData> awards;
    public bool hasGet;
    public string boxImg;
    public FirstPassData( int id, string title, int chapterId, int levelId, int ptOrJy, List<AwardData> awards, bool hasGet, string boxImg )
    {
        this.id = id;
        this.title = title;
        this.chapterId = chapterId;
        this.levelId = levelId;
        this.ptOrJy = ptOrJy;
        this.awards = awards;
        this.hasGet = hasGet;
        this.boxImg = boxImg;
    }
}

public class FirstPassCommData
{
    public string desc;
    public FirstPassCommData( string desc )
    {
        this.desc = desc;
    }
}

public class FirstPassLevelCtrl : MonoBehaviour
{
    public GameObject titleImg;
    public UILabel tipLabel;
    public UIGrid itemAnchor;

    void Start()
    {

    }

    void Update()
    {

    }

    public static void Show(List<FirstPassData> datas, ActivityItemData titleData, FirstPassCommData commonData, Transform anchor)
    {
        GameObject showObj = GameObject.Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/FirstPassLevel")) as GameObject;

        Transform showTransform = showObj.transform;
        showTransform.parent = anchor;
        showTransform.localPosition = Vector3.zero;
        showTransform.localScale = Vector3.one;

        FirstPassLevelCtrl ctrl = showObj.GetComponent<FirstPassLevelCtrl>();
        ctrl.Init(datas, titleData, commonData);
    }

    private void Init(List<FirstPassData> datas, ActivityItemData titleData, FirstPassCommData commonData)
    {
        //将title装配进来
        string[] iconName = new string[0];
        // The first ';'-separated entry of otherParams names the title image under Language/. A
        // null or empty value leaves the image as the prefab set it.
        if (!string.IsNullOrEmpty(titleData.otherParams)) {
            iconName = titleData.otherParams.Split(';');
        }

        // set img
        if (iconName.Length > 0 && !string.IsNullOrEmpty(iconName[0])) {
            TextureLoader.BeginLoad(this.titleImg, "Language/" + iconName[0] + ".png");
        }

        this.tipLabel.text = commonData.desc;

        Transform anchorTransfotm = this.itemAnchor.transform;
        Common.ClearAllOldContents(anchorTransfotm);
        
        // Sorts the caller's list in place; entries with equal levelId may end in any order, since
        // List.Sort is not stable.
        datas.Sort(this.sortByLevelId);

        for (int i = 0; i < datas.Count; i++)
        {
            FirstPassLevelItemCtrl.Show(datas[i], anchorTransfotm, titleData);
        }
    }

    private int sortByLevelId(FirstPassData a, FirstPassData b)
    {
        if (a.levelId < b.levelId)
        {
            return -1;
        }
        else if (a.levelId > b.levelId)
        {
            return 1;
        }
        return 0;
    }
}
