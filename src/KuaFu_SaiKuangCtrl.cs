/*
 * Lists the groups stored under the session key "kuafu_groupData" as items in a UIGrid. Start
 * launches showItems, which waits one frame, turns each group into a KuaFuSaiKuangData whose
 * players are looked up in the shared player pool, and shows one item per group. Each item is told
 * whether the stage is 10 and whether the local player is outside that group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KuaFu_SaiKuangCtrl : MonoBehaviour
{
    public UILabel title;
    public GameObject bgTxt;
    public UIGrid itemAnchor;
 
	void Awake ()
	{
        initAwake();
	}

    void Start()
    {
        StartCoroutine(showItems());
    }
	
	void Update ()
	{
		
	}

    void initAwake()
    {
        title.text = Strings._(Strings.KuaFuSaiKuangTitle);
        TextureLoader.BeginLoad(bgTxt, "KuaFu/kg_bg.jpg");
    }

    void requestAndInit()
    {
        
    }


    IEnumerator showItems()
    {
        yield return 0;

        //准备数据
        List<KuaFuSaiKuangData> dataList = new List<KuaFuSaiKuangData>();
        if (!App.Session.Exist("kuafu_groupData"))
        {
            AlertManager.ShowMini("err:kuafu_groupData is not exist!");
        }
        else
        {
            Dictionary<string, object> rstDic = App.Session["kuafu_groupData"] as Dictionary<string, object>;
            // Ids have the form gsid-PlayerID, so gsid 3 and PlayerID 77 give "3-77"; the same
            // form is matched against faces in isSelfInCurrentGroup.
            string selfGPId = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;
            if (rstDic != null)
            {
                List<object> groups = rstDic["playergroups"] as List<object>;
                Dictionary<string, KuaFuFaceData> rolesPool = OtherPlayerHelper.GetKuaFuPlayerFaceDataPool(
                    rstDic["playersPool"] as Dictionary<string, object>, selfGPId);

                for (int i = 0; i < groups.Count; i++)//每个小组（小队）
                {
                    KuaFuSaiKuangData data = new KuaFuSaiKuangData();
                    Dictionary<string, object> dic = groups[i] as Dictionary<string, object>;
                    data.name = dic["group_name"].ToString();
                    data.id = int.Parse(dic["groupid"].ToString());
                    // Player ids come as one comma-separated string; for "3-77,,5-12" the empty
                    // middle entry and any id absent from rolesPool are skipped, so a group can
                    // hold fewer faces than ids.
                    string[] players = dic["players"].ToString().Split(',');
                    List<KuaFuFaceData> faces = new List<KuaFuFaceData>();
                    for (int j = 0; j < players.Length; j++)
                    {
                        string gpId = players[j];
                        if (!string.IsNullOrEmpty(gpId) && rolesPool.ContainsKey(gpId))
                        {
                            KuaFuFaceData singalFace = rolesPool[gpId];//根据gpId查询该玩家信息
                            faces.Add(singalFace);
                        }
                    }
                    data.players = faces;
                    data.SelectgpIds = dic["jingcaiSeleted"].ToString();

                    dataList.Add(data);
                }
            }

            //设置阶段
            Transform anchor = itemAnchor.transform;
            int stage = int.Parse(rstDic["stage"].ToString());
            // Only stage 10 sets isJuesai, which is passed to every item.
            bool isJuesai = stage == 10;


            //构造模块
            for (int i = 0; i < dataList.Count; i++)
            {
                // The fourth argument is true when the local player is not among this group's
                // faces.
                kuaFu_SaiKuangItemCtrl.Show(anchor, dataList[i], isJuesai, !isSelfInCurrentGroup(dataList[i]), "3DUI");
                // Setting repositionNow asks the grid to lay out its children again after each new
                // item.
                itemAnchor.repositionNow = true;
            }
        }
    }
    /// <summary>
    /// A player whose id was dropped from rolesPool counts as not in the group, since only resolved
    /// faces are compared.
    /// </summary>
    bool isSelfInCurrentGroup(KuaFuSaiKuangData saikuangData)
    {
        string selfGpid = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;
        for (int i = 0; i < saikuangData.players.Count; i++)
        {
            if (selfGpid == saikuangData.players[i].gpId)
            {
                return true;
            }
        }
        return false;
    }
    
}
