/*
 * Shows the entry list for one gsid at a time, with paging. getDataAndRefreshUI sends a gsid over
 * RPC and turns the reply into one KF_PlayerItemData per rank slot. The slots go to a single
 * CanSaiXiangQingBigItemCtrl, created on the first reply and refreshed afterwards. The reply's
 * gsid list in _gsIds drives the page dots, the next and previous buttons and their wrap-around.
 * _mDestIndex holds the gsid on screen, not a list index. KFTelvarelPaiRankData is a separate
 * holder for five values set by its constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class KF_CanSaiXiangQingCtrl : MonoBehaviour
{
    List<KF_PlayerItemData> datas;
    public Transform contentAnchor;
    public UILabel title;

    public UIGrid parent;
    public UIGrid pointGrid;

    /// <summary>
    /// 当前停靠区域
    /// </summary>
    private int _mDestIndex = 0;
    public GameObject btnNext;
    public GameObject btnPrev;
    int limitCount;
    CanSaiXiangQingBigItemCtrl _itemCtrl;
    List<UISprite> pages = new List<UISprite>();
    /// <summary>
    /// Gsids as sent by the server. The list is replaced on each reply, and each entry is parsed
    /// with int.Parse wherever it is used.
    /// </summary>
    private List<object> _gsIds = new List<object>();
    /// <summary>
    /// Page dots are built only once, on the first reply.
    /// </summary>
    private bool _isFirstIn = true;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static void Show(KuaFuMainCtrl parentCtrl, Transform anchor)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/KuaFu/KuaFu_CanSaiXiangQingView")) as GameObject;
        Transform goTran = go.transform;
        goTran.parent = anchor;
        goTran.localPosition = Vector3.zero;
        goTran.localScale = Vector3.one;
        KF_CanSaiXiangQingCtrl ctrl = go.GetComponent<KF_CanSaiXiangQingCtrl>();
        ctrl.Init();
    }

    private void Init()
    {
        // The first request sends 0 as curGsid; the reply's curGsid then becomes _mDestIndex.
        getDataAndRefreshUI(_mDestIndex);
    }


    private void showPoint()
    {

        for (int i = 0; i < _gsIds.Count; i++)
        {
            GameObject page = Instantiate(Resources.Load("ScenePrefabs/map/page")) as GameObject;
            // The index is formatted with four digits, so i = 3 gives page0003.
            page.name = "page" + i.ToString("#0000");

            Transform pageTran = page.transform;
            pageTran.parent = pointGrid.gameObject.transform;
            pageTran.localPosition = Vector3.one;
            pageTran.localScale = Vector3.one;

            Common.AddDepthOfChilds(page, -38);
            pages.Add(page.GetComponentInChildren<UISprite>());
        }
       
        pointGrid.repositionNow = true;
    }

    private void highLightPoint(int index)
    {
        foreach (UISprite sprite in pages)
        {
            sprite.spriteName = "battle_page_u";
        }
        // Every dot gets the normal sprite first, so only index keeps the highlighted one.
        pages[index].spriteName = "battle_page_d";
    }

    private void getDataAndRefreshUI(int index)
    {
        Dictionary<string, object> req = new Dictionary<string, object>();
        req["curGsid"] = index;
        DataHelper.Rpc("cross.logic_view_players.on_get_info", req, (ushort m, ushort s, Dictionary<string, object> rst) =>
        {
            Dictionary<string, object> data = rst["rst"] as Dictionary<string, object>;
            // Built as gsid-playerId and passed to the face-data helper together with the roles
            // pool.
            string curRoleGS = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;

            if (data != null)
            {
                KFProGress stage = (KFProGress)int.Parse(data["stage"].ToString());
                List<object> objs = data["arrayGsids"] as List<object>;
                _gsIds = objs;
                int curGsid = int.Parse(data["curGsid"].ToString());
                string curGsName = data["curGsName"].ToString();
                int totalNeed = int.Parse(data["totalNeed"].ToString());
                Dictionary<string, object> ranks = data["ranks"] as Dictionary<string, object>;
                Dictionary<string, KuaFuFaceData> faceDataPool = OtherPlayerHelper.GetKuaFuPlayerFaceDataPool(data["rolesPool"] as Dictionary<string, object>, curRoleGS);

                List<KF_PlayerItemData> tempDatas = new List<KF_PlayerItemData>();
                // Each key is a rank number. Each value is a list whose first item is the player's
                // key in faceDataPool and whose second is 1 for the best flag. A player missing
                // from the pool is logged and gets no row.
                foreach (KeyValuePair<string, object> pair in ranks)
                {
                    int rankNum = int.Parse(pair.Key);

                    List<object> rst2 = pair.Value as List<object>;
                    if (rst2 != null && rst2.Count > 0 && !string.IsNullOrEmpty(rst2[0].ToString()))
                    {
                        string roleUniKey = rst2[0].ToString();
                        bool isBest = rst2[1].ToString() == "1" ? true : false;
                        if (faceDataPool.ContainsKey(roleUniKey))
                        {
                            KuaFuFaceData fData = faceDataPool[roleUniKey];
                            KF_PlayerItemData itemData = new KF_PlayerItemData(rankNum, fData, string.Empty, isBest);
                            tempDatas.Add(itemData);
                        }
                        else
                            Debug.LogError("没有玩家信息 : " + roleUniKey);
                    }
                    else
                    {
                        // During the BaoMing stage an empty slot shows the localized text with #
                        // replaced by its rank; otherwise it shows the not-entered text.
                        string empty = stage == KFProGress.BaoMing ? Strings._(Strings.KF_caisaiRank).Replace("#", rankNum.ToString()) : Strings._(Strings.NotCanSai);
                        KF_PlayerItemData itemData = new KF_PlayerItemData(rankNum, null, empty, false);
                        tempDatas.Add(itemData);
                    }
                }

                // Pads up to totalNeed slots numbered after ranks.Count: 3 ranks with totalNeed 5
                // add slots 4 and 5.
                if (ranks.Count < totalNeed)
                {
                    for (int i = ranks.Count + 1; i <= totalNeed; i++)
                    {
                        string empty = stage == KFProGress.BaoMing ? Strings._(Strings.TelvarelPaiIng) : Strings._(Strings.NotCanSai);
                        KF_PlayerItemData itemData = new KF_PlayerItemData(i, null, empty, false);
                        tempDatas.Add(itemData);
                    }
                }

                // From here _mDestIndex is the gsid the server reports as shown, which the index
                // helpers search for in _gsIds.
                _mDestIndex = curGsid;
                this.title.text = curGsName + Strings._(Strings.KF_CaiSaiMingDan);

                if (_itemCtrl == null)
                {
                    _itemCtrl = CanSaiXiangQingBigItemCtrl.show(contentAnchor, tempDatas, stage);
                }
                else
                {
                    _itemCtrl.RefeshContent(tempDatas, stage);
                }
                JudgeShowSwitchBtn();
                if(_isFirstIn)
                {
                    _isFirstIn = false;
                    showPoint();
                }

                int index = getCurrGsIdIndex();
                highLightPoint(index);
            }
        }, null);
    }
    void OnClickNext()
    {
        int index = getCurrGsIdIndex();
        index++;
        // Wraps around: with 4 gsids, Next from index 3 goes to 0. JudgeShowSwitchBtn hides the
        // buttons at the ends.
        if (index > _gsIds.Count - 1)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = _gsIds.Count - 1;
        }
        getDataAndRefreshUI(int.Parse(_gsIds[index].ToString()));
    }

    void OnClickPrev()
    {
        int index = getCurrGsIdIndex();
        index--;
        // Prev from index 0 gives -1, which wraps to the last index, such as 3 with four gsids.
        if (index > _gsIds.Count - 1)
        {
            index = 0;
        }
        else if (index < 0)
        {
            index = _gsIds.Count - 1;
        }
        getDataAndRefreshUI(int.Parse(_gsIds[index].ToString()));
    }

    /// <summary>
    /// Returns the list position of _mDestIndex in _gsIds, or 0 when it is not found or the list is
    /// empty.
    /// </summary>
    private int getCurrGsIdIndex()
    {
        int CurrGsIdIndex = 0;
        for (int i = 0; i < _gsIds.Count; i++)
        {
            if (int.Parse(_gsIds[i].ToString()) == _mDestIndex)
            {
                CurrGsIdIndex = i;
                break;
            }
        }
        return CurrGsIdIndex;
    }

    private void JudgeShowSwitchBtn()
    {
        int CurrGsIdIndex = getCurrGsIdIndex();

        // With no gsids both buttons hide. Otherwise Prev hides on the first gsid and Next on the
        // last, so a single gsid hides both.
        if (_gsIds.Count == 0)
        {
            btnPrev.SetActive(false);
            btnNext.SetActive(false);
            return;
        }
        else
        {
            btnPrev.SetActive(true);
            btnNext.SetActive(true);
        }

        if (CurrGsIdIndex == 0)
        {
            btnPrev.SetActive(false);
        }

		if(CurrGsIdIndex == _gsIds.Count - 1)
		{
			btnNext.SetActive(false);
		}
    }
}


public class KFTelvarelPaiRankData
{
    public int leftSeat;
    public AwardData tempCost;
    public int currRank;
    public AwardData price;
    public int leftTime;

    public KFTelvarelPaiRankData(int leftSeat, AwardData tempCost, int currRank, AwardData price, int leftTime)
    {
        this.leftSeat = leftSeat;
        this.tempCost = tempCost;
        this.currRank = currRank;
        this.price = price;
        this.leftTime = leftTime;
    }
}
