/*
 * Shows the list of rank rewards in a dialog. Show opens a frame, keeps it for closing and
 * triggers InitData. InitData requests the reward data, turns each well-formed entry into a
 * JueWeiAwardItemData, sorts the entries by required contribution and builds one row per entry.
 * After layout, the scroll panel moves so the first unclaimed reward sits near the top.
 * JueWeiAwardItemData is the row model handed to JueWeiAwardItemCtrl.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class JueWeiAwardCtrl : MonoBehaviour {

    public GameObject people;
    public GameObject itemAnchor;
    public UIDraggablePanel dragCtrl;
    public UILabel tip;
    private CommonDialogFrameCtrl _frameCtrl;

    void Awake()
    {
        initAwake();
    }

	void Start () {
	
	}

    void initAwake()
    {
        // The portrait fades in once loaded: alpha is set to 0 instantly, then tweened to 1 over
        // 0.2 seconds.
        TextureLoader.BeginLoad(people, "Persons/person_1.png", delegate(StTxtResponse rst) {
            if (rst.gameObject != null)
            {
                TweenAlpha.Begin(rst.gameObject, 0, 0);
                TweenAlpha.Begin(rst.gameObject, 0.2f, 1f);
            }
        }, false, false);
        tip.text = Strings._(Strings.JueWeiAwardTip);

    }

	// Update is called once per frame
	void Update () {
	
	}

	public static JueWeiAwardCtrl Show() {
        CommonDialogFrameCtrl ctrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/JueWeiAward", 1, 200);
        
        // With canClose off, closing goes through OnClickReturn, which needs the frame stored on
        // the next lines.
        ctrl.canClose = false;
        JueWeiAwardCtrl jueWeiAwardCtrl = ctrl.GetComponentInChildren<JueWeiAwardCtrl>();
        jueWeiAwardCtrl._frameCtrl = ctrl;

        jueWeiAwardCtrl.InitData();

        return jueWeiAwardCtrl;
    }

    void InitData() {
        DataHelper.GetInstance().RequestCommon(CommonReqType.RequestJueWeiAwardData, false, string.Empty, delegate(ushort o, ushort n, Dictionary<string, object> rst)
        {
            int result = int.Parse(rst["result_out"].ToString());
            if (result == 0) {
                //结果集
                List<JueWeiAwardItemData> itemDatas = new List<JueWeiAwardItemData>();
                string curLevelName = rst["desc_now"].ToString();
                // The player's contribution is compared once with each entry's requirement;
                // isLevelReached is not recomputed later.
                int playerGongXian = int.Parse(rst["PlayerGongxian"].ToString());
                int expUp = int.Parse(rst["expUp"].ToString());
                Dictionary<string, object> dict = rst["libao"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> kvp in dict)
                {
                    int id = int.Parse(kvp.Key);
                    List<object> rstInList = kvp.Value as List<object>;
                    // An entry must have exactly 7 fields (0 name, 1 required contribution, 4
                    // award string, 5 received flag, 6 sprite name); any other length is logged
                    // and skipped.
                    if (rstInList.Count == 7)
                    {
                        //爵位名
                        string jueWeiLevel = rstInList[0].ToString();
                        //贡献
                        int gongXian = int.Parse(rstInList[1].ToString());
                        bool isLevelReached = playerGongXian >= gongXian ? true : false;
                        //奖励
                        List<AwardData> awards = AwardSystem.PreviewAwardsByNetString(rstInList[4].ToString(), false);
                        //是否领取过
                        bool hasReceiveAwards = ( !"0".Equals(rstInList[5].ToString()));
                        //资源
                        string chop = rstInList[6].ToString();
                        JueWeiAwardItemData jueData = new JueWeiAwardItemData(id, jueWeiLevel, chop, hasReceiveAwards, awards, gongXian, isLevelReached);
                        itemDatas.Add(jueData);
                    }
                    else
                    {
                        Debug.LogError("err : List Count Err " + rstInList.Count);
                    }
                }
                //排序
                itemDatas.Sort(SortByGongXian);
                initItemByDatas(itemDatas);
                return;
            }
            else if (result == 1001)
            {
                AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed8));
                return;
            }
            else
            {
                AlertManager.ShowMini(Strings._(Strings.UnknowReturnCode) + result);
                return;
            }
        }, null, true);
    }

    /// <summary>
    /// Example: 500 against 1000 returns -1, so 500 comes first; List.Sort leaves equal entries in
    /// no defined order.
    /// </summary>
    static int SortByGongXian(JueWeiAwardItemData data1, JueWeiAwardItemData data2)
    {
        if (data1.GongXian < data2.GongXian)
            return -1;
        else if (data1.GongXian > data2.GongXian)
            return 1;
        return 0;
    }

    void initItemByDatas(List<JueWeiAwardItemData> itemDatas)
    {
        UIGrid grid = itemAnchor.GetComponent<UIGrid>();
        Transform anchor = itemAnchor.transform;

        int unFinishIndex = -1;
        for (int i = 0; i < itemDatas.Count; i++)
        {
            // First entry not yet received, whether or not its level is reached.
            if (unFinishIndex == -1 && !itemDatas[i].hasReceiveAwards)
            {
                unFinishIndex = i;
            }
            JueWeiAwardItemCtrl.Show(itemAnchor.transform, itemDatas[i], 200);
        }
        grid.Reposition();

        // Scrolls only when at least two rows precede it. Example: index 4 with cellHeight 100
        // gives an offset of 300, so three rows move up and row 3 stays just above the target.
        // Indices 0 and 1 stay put.
        if (unFinishIndex >=2)
        {
            float cellHeight = grid.cellHeight;
            float offYValue = cellHeight * (unFinishIndex -1);
            Vector3 pos = dragCtrl.transform.localPosition + new Vector3(0, offYValue, 0);
            // Animates the panel to the new position with strength 2 instead of jumping.
            SpringPanel.Begin(dragCtrl.gameObject, pos, 2);

        }
        
    }

    public void OnClickReturn()
    {
        _frameCtrl.DestoryDialog();
    }
}

/// <summary>
/// Row model; isLevelReached is fixed at load, while hasReceiveAwards is set by the row after a
/// successful claim.
/// </summary>
public class JueWeiAwardItemData
{
    public int id;
    public string JueWeiLevel;
    public string chop;
    public List<AwardData> awards;
    public bool hasReceiveAwards;
    public bool isLevelReached;
    /// <summary>
    /// Required contribution; also the sort key and part of the row's object name.
    /// </summary>
    public int GongXian;

    public JueWeiAwardItemData(int id, string JueWeiLevel, string chop, bool hasReceiveAwards, List<AwardData> awards, int GongXian, bool isLevelReached)
    {
        this.id = id;
        this.JueWeiLevel = JueWeiLevel;
        this.chop = chop;
        this.awards = awards;
        this.hasReceiveAwards = hasReceiveAwards;
        this.GongXian = GongXian;
        this.isLevelReached = isLevelReached;
    }
}
