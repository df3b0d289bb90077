/*
 * Builds the group list screen from server data cached in App.Session under "kuafu_groupData".
 * Start sets up the banner and panels for the TelvarelCai mode, then starts showItems. showItems
 * parses each group into a KuaFuFenZuItemData, resolving player ids through a face pool, and
 * spawns one KuaFu_FenzuItemCtrl per group under itemAnchor. The kuafu_showCaiPiaoCtrl created
 * here is handed to every item, so they all update one award pool display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class KuaFu_FenzuCtrl : MonoBehaviour
{
    public UIGrid itemAnchor;
    public UILabel beishu;
    public GameObject TopTexture;
    public GameObject jiangChiAnchor;
    public UILabel btnRuleLabel;
    public GameObject bgTxt;
    public GameObject effectAnchor;
    public GameObject fanhuanAnchorWithoutTicket;
    public GameObject fanhuanAnchor;
    /// <summary>
    /// Created in showItems and passed to every group item, so all of them share one pool display;
    /// it is null until then.
    /// </summary>
    kuafu_showCaiPiaoCtrl _caipiaoCtrl;

    void Awake()
    {
        TextureLoader.BeginLoad(bgTxt, "KuaFu/kg_bg.jpg");
    }
    void Start()
    {
        init();
        StartCoroutine(showItems());
    }
    void Update()
    {
    }

    /// <summary>
    /// Without TelvarelCai the second banner is used, the multiplier label and the pool anchor are
    /// hidden, and fanhuanAnchorWithoutTicket is shown.
    /// </summary>
    void init()
    {
        btnRuleLabel.text = Strings._(Strings.KF_Rule);
		string texture = "Language/kf_banner_1.png";
        if (KuaFu_ShouYeCtrl.IsNeedShowTelvarelCaiSystem == false)
        {
			texture = "Language/kf_banner_2.png";
            beishu.gameObject.SetActive(false);
            jiangChiAnchor.SetActive(false);
            fanhuanAnchorWithoutTicket.SetActive(true);
        }
		TextureLoader.BeginLoad(TopTexture, texture);
    }
    IEnumerator showItems()
    {
        // Yielding once moves the parsing and item creation to a later frame than Start.
        yield return 0;
        List<KuaFuFenZuItemData> dataList = new List<KuaFuFenZuItemData>();
        if (!App.Session.Exist("kuafu_groupData"))
        {
            AlertManager.ShowMini("err:kuafu_groupData is not exist!");
        }
        Dictionary<string, object> rstDic = App.Session["kuafu_groupData"] as Dictionary<string, object>;
        if (rstDic != null)
        {
            // checkCount is read once and copied into every group's data.
            int checkCount = int.Parse(rstDic["checkCount"].ToString());

			//返奖券图标改成伍陆券图标
			List<AwardData> fanhuanAward = AwardSystem.PreviewAwardsByNetString(rstDic["awardNum"].ToString());
			// Only the first award parsed from awardNum is shown, in both anchors.
			AwardItemUICtrl.Show(fanhuanAward[0], fanhuanAnchorWithoutTicket, Vector3.zero, 5);//伍陆券款式
            AwardItemUICtrl.Show(fanhuanAward[0],fanhuanAnchor, Vector3.zero,5);//伍陆券款式

            string awardRatio = rstDic["awardRatio"].ToString();
            beishu.text = awardRatio + Strings._(Strings.KF_BeiShu);
            // An awardRatio of "0" hides the multiplier and shows fanhuanAnchor, but only in
            // TelvarelCai mode. Any other value, for example "2", shows "2" plus the localized
            // suffix and hides fanhuanAnchor.
            if (awardRatio == "0")
            {
                beishu.gameObject.SetActive(false);

                if (KuaFu_ShouYeCtrl.IsNeedShowTelvarelCaiSystem == true)
                {
                    fanhuanAnchor.SetActive(true);
                }
            }
            else
            {
                beishu.gameObject.SetActive(true);
                fanhuanAnchor.SetActive(false);
            }
            Dictionary<string, object> JuBaoPengDic = rstDic["awardPoolAndMyTickets"] as Dictionary<string, object>;
            _caipiaoCtrl = kuafu_showCaiPiaoCtrl.showJuBaoPeng(JuBaoPengDic, jiangChiAnchor);
                List<object> groups = rstDic["playergroups"] as List<object>;
                // The own key is gsid, a hyphen and PlayerID; the pool builder receives it
                // together with the players pool.
                string selfGPId = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;
                Dictionary<string, KuaFuFaceData> rolesPool = OtherPlayerHelper.GetKuaFuPlayerFaceDataPool(rstDic["playersPool"] as Dictionary<string, object>, selfGPId);//渠道相关
                for (int i = 0; i < groups.Count; i++)
                {
                    KuaFuFenZuItemData data = new KuaFuFenZuItemData();
                    Dictionary<string, object> dic = groups[i] as Dictionary<string, object>;
                    data.name = dic["group_name"].ToString();
                    data.id = int.Parse(dic["groupid"].ToString());
                    // Empty ids and ids missing from rolesPool are skipped, so "a,,b" with only a
                    // in the pool yields one face.
                    string[] players = dic["players"].ToString().Split(',');
                    List<KuaFuFaceData> faces = new List<KuaFuFaceData>();
                    for (int j = 0; j < players.Length; j++)
                    {
                        string gpId = players[j];
                        if (!string.IsNullOrEmpty(gpId))
                        {
                            if (rolesPool.ContainsKey(gpId))
                            {
                                KuaFuFaceData singalFace = rolesPool[gpId];
                                faces.Add(singalFace);
                            }
                        }
                    }
                    data.players = faces;
                    // A non-empty jingcaiSeleted marks the group as already chosen; state is not
                    // set in any other case.
                    data.SelectgpIds = dic["jingcaiSeleted"].ToString();

                    if (!String.IsNullOrEmpty(data.SelectgpIds))
                    {
                        data.state = TelvarelCaiState.stateHaveJingcai;
                    }

                    // The first award parsed from jingcaiExpend becomes the cost. If none parse,
                    // an alert shows and cost stays null.
                    List<AwardData> awards = AwardSystem.GetAwardListByTypeIdAndNum(dic["jingcaiExpend"].ToString());
                    if (awards.Count == 0)
                    {
                        AlertManager.ShowMini("Error! awards = null");
                    }
                    else
                    {
                        data.cost = awards[0];
                    }
                    data.checkCount = checkCount;

                    dataList.Add(data);
                }

        }

            Transform anchor = itemAnchor.transform;
            // A stage equal to juesaiStage switches every item to the final-round prefab.
            int stage = int.Parse(rstDic["stage"].ToString());
            const int juesaiStage = 9;
            bool isJuesai = (stage == juesaiStage);

            for (int i = 0; i < dataList.Count; i++)
            {
                KuaFu_FenzuItemCtrl.Show(anchor, dataList[i], isJuesai, _caipiaoCtrl, effectAnchor.transform);
                // Flagging the grid after each spawn makes it lay out the new children.
                itemAnchor.repositionNow = true;
            }
        
    }

    void OnClickRule()
    {
        // In TelvarelCai mode the two-tab dialog gets both id and image pairs; otherwise only the
        // first pair is shown.
        if (KuaFu_ShouYeCtrl.IsNeedShowTelvarelCaiSystem == false)
        {
            kuafu_RuleCtrl.show(33, "kf_txt_jcgz.png");
        }
        else
        {
            kuafu_TwoTitleRuleCtrl.show(33, "kf_txt_jcgz.png",34,"kf_txt_cpgz.png");
        }

    }

}
