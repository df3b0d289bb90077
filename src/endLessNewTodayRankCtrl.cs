/*
 * Shows today's endless-defense ranking. Start sends one request, and its reply maps each rank id
 * to a player entry, which is parsed into todayRankItemData and laid out as rows in a UIGrid.
 * While the screen is open, going back is redirected to the endless chapter map.
 */
using UnityEngine;

using System.Collections.Generic;

public class endLessNewTodayRankCtrl : MonoBehaviour {

    public UIGrid ItemAnchor;
    private List<todayRankItemData> _endLessTodayRankDatalist;

    // Use this for initialization
    void Awake()
    {

        _endLessTodayRankDatalist = new List<todayRankItemData>();

    }

    void OnEnable()
    {
        SceneManager.onWillReturnScene += onWillReturnScene;
    }

    /// <summary>
    /// The handler removes itself on first use, so each enable yields one redirect, then opens
    /// MapChapter in endless mode with IsShortCut set.
    /// </summary>
    bool onWillReturnScene()
    {
        SceneManager.onWillReturnScene -= onWillReturnScene;

        ChapterController.typeOfModel = ReelChapterModel.ModelType.endless;
        ChapterController.IsShortCut = true;
        App.Forward(Scenes.MapChapter);
        return false;
    }

    void Start()
    {
        requestData();
    }

    void requestData()
    {
        string json = string.Empty;
        DataHelper.GetInstance().RequestCommon(CommonReqType.EndLessTodayRank, false, json,
                    delegate(ushort m, ushort s, Dictionary<string, object> rst)
                    {
                        if (rst == null)
                        {
                            return;
                        }

                        // Each key is a rank id and must parse as an integer; each value must be a
                        // dictionary holding all the listed fields, or parsing throws.
                        foreach (string id in rst.Keys)
                        {

                            todayRankItemData newData = new todayRankItemData();
                            
                            newData.rankId = int.Parse(id.ToString());

                            Dictionary<string, object> innerDic = new Dictionary<string,object>();
                            innerDic = rst[id] as Dictionary<string, object>;
                            newData.defense_max = int.Parse(innerDic["defense_max"].ToString());
                            newData.level = int.Parse(innerDic["level"].ToString());
                            newData.nick_name = innerDic["nick_name"].ToString();
                            newData.award = AwardSystem.PreviewAwardsByNetRst(innerDic, false, "rank_awards");
                            newData.vip = int.Parse(innerDic["vip"].ToString());
                            newData.killNum = int.Parse(innerDic["enemy_count"].ToString());
                            // Entries are added to the list in the order the reply's keys come.
                            _endLessTodayRankDatalist.Add(newData);

                        }

                        refreshRankPanel(_endLessTodayRankDatalist);

                    },
                    null,
                    true
                );
    }

    void refreshRankPanel(List<todayRankItemData> itemList)
    {
        Common.ClearAllOldContents(ItemAnchor.transform);

        if (itemList.Count == 0)
        {
            return;
        }
        else
        {
            // 生成排名方阵
            for (int i = 0; i < itemList.Count; i++)
            {
                GameObject itemob = todayrankItemCtrl.initItem(ItemAnchor.gameObject);
                // Zero-padded names keep text order equal to rank order: 7 becomes item0007 and 12
                // becomes item0012.
                itemob.transform.name = "item" + itemList[i].rankId.ToString("#0000");
                Common.AddDepthOfChilds(itemob, 5);
                itemob.GetComponent<todayrankItemCtrl>().setData(this, itemList[i]);               // 设置绝杀信息
            }
            // Asks the grid to lay out the new rows on its next update.
            ItemAnchor.repositionNow = true;
            
        }

    }
}
