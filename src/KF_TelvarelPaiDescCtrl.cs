/*
 * Shows a bidding dialog and its ranking. The static Show opens the dialog frame, then Init sets
 * the fixed labels and requests the current state through an RPC whose reply goes to ParseDic.
 * ParseDic also handles the reply from the bid button's RPC, so both paths share _dataList, the
 * cached cost widgets _addBid and _selfBid, and the row controllers in _itemCtrls, which are
 * created once and refreshed afterwards. Each parse also restarts a one-second countdown coroutine
 * over _leftTime and, when a parent controller is set, passes the own bid and rank to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class KF_TelvarelPaiDescCtrl : MonoBehaviour
{

    public UILabel leftSeat;
    public UILabel myPrice;
    public UILabel myRank;
    public UILabel desc;
    public UILabel btnLabel;
    public UILabel leftTime;
    public GameObject tempCostAnchor;
    public GameObject btnCostAnchor;
    public UILabel playerLabel;
    public UILabel costLabel;
    public GameObject texture;
    public UIGrid itemAnchor;
    /// <summary>
    /// Seconds remaining, taken from the reply's remainTime and decremented once per second by
    /// LeftTimeCount; it is set back to 0 when the countdown ends.
    /// </summary>
    private int _leftTime;
    private CommonDialogFrameCtrl _frameCtrl;
    private KuaFu_SYTelvarelPaiCtrl _parentCtrl;
    /// <summary>
    /// Row controllers reused across replies: index i shows _dataList[i]. New controllers are only
    /// appended here, never removed.
    /// </summary>
    private List<KF_TelvarelPaiItemCtrl> _itemCtrls = new List<KF_TelvarelPaiItemCtrl>();
    /// <summary>
    /// Rank rows rebuilt from each reply's ranks list. Init creates a fresh list, and the bid click
    /// clears it before the next parse.
    /// </summary>
    private List<KFJPaiRankItemData> _dataList;
    /// <summary>
    /// Cost widget for addBid under btnCostAnchor; created on the first reply with data and
    /// refreshed on later ones.
    /// </summary>
    private AwardItemUICtrl  _addBid;
    /// <summary>
    /// Widget under tempCostAnchor showing the player's own bid, found with GetComponentInChildren
    /// after ShowCost has created it.
    /// </summary>
    private AwardItemUICtrl _selfBid;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Opens the prefab with depth offset 200 inside a dialog frame without the common background,
    /// and stores the frame so OnClickReturn can close it.
    /// </summary>
    public static void Show(KuaFu_SYTelvarelPaiCtrl parentCtrl)
    {
        CommonDialogFrameCtrl frame = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/KF_TelvarelPaiDesc", 1f, 200);
        KF_TelvarelPaiDescCtrl ctrl = frame.GetComponentInChildren<KF_TelvarelPaiDescCtrl>();
        ctrl._frameCtrl = frame;
        ctrl.Init();
        ctrl._parentCtrl = parentCtrl;
    }
    private void Init()
    {
        _dataList = new List<KFJPaiRankItemData>();
        initLabel();
        getData();
    }
    /// <summary>
    /// Requests the current bidding state; the reply's rst entry is handed to ParseDic.
    /// </summary>
    private void getData()
    {

        DataHelper.Rpc("cross.logic_jingpai.on_jingpai_info", null, (m, s, rst) =>
        {
            Dictionary<string, object> rstDic = rst["rst"] as Dictionary<string, object>;
            ParseDic(rstDic);
        });
    }
    /// <summary>
    /// Fills the whole view from a reply dictionary, reading addBid, selfBid, selfRank,
    /// remainCount, remainTime, rolesPool and ranks; a null dictionary changes nothing.
    /// </summary>
    private void ParseDic(Dictionary<string, object> rstDic)
    {
        if (rstDic != null)
        {
            // addBid and selfBid arrive as strings that are turned into award lists; only the
            // first award of each list is shown.
            List<AwardData> addList = AwardSystem.GetAwardListByTypeIdAndNum(rstDic["addBid"].ToString());
            if (addList.Count> 0)
            {
                AwardData addData = addList[0];
                if (_addBid == null)
                {
                    GameObject go = AwardItemUICtrl.ShowCost(addData,btnCostAnchor,Vector3.one,200,1f,true);
                    _addBid = go.GetComponent<AwardItemUICtrl>();
                }
                else
                {
                    _addBid.RefreshAwardItemByData(addData);
                }
            }
            List<AwardData> selfList = AwardSystem.GetAwardListByTypeIdAndNum(rstDic["selfBid"].ToString());
            if (selfList.Count>0)
            {
                AwardData selfData = selfList[0];
                if (_selfBid == null)
                {
                    AwardItemUICtrl.ShowCost(selfData,tempCostAnchor,Vector3.one,200,1f,true);
                    _selfBid= tempCostAnchor.GetComponentInChildren<AwardItemUICtrl>();
                }
                else
                {
                    _selfBid.RefreshAwardItemByData(selfData);
                }
                // An own bid of 0 means the player has not bid yet, so the button shows the ChuJia
                // text; otherwise it shows JiaJia.
                if (selfData.num == 0)
                {
                    btnLabel.text = Strings._(Strings.ChuJia,true);
                }
                else
                {
                    btnLabel.text = Strings._(Strings.JiaJia,true);
                }
                 if(_parentCtrl!=null)
                    _parentCtrl.RefeshCostAndRank(selfData,rstDic["selfRank"].ToString());
            }
            // The # placeholder in the localized text is replaced with the remaining count,
            // prefixed by a color tag.
            leftSeat.text = Strings._(Strings.KF_CaiSaiXiWei,true).Replace("#","[ffffff]"+ rstDic["remainCount"].ToString());
            // A selfRank of "0" marks no bid yet and picks the KF_WeiChuJia text instead of the
            // ranked one.
            if (rstDic["selfRank"].ToString() == "0")
            {
                myRank.text = Strings._(Strings.KF_WeiChuJia,true);
            }
            else
            {
                myRank.text = Strings._(Strings.KF_MyTelvarelPaiRank,true).Replace("#",rstDic["selfRank"].ToString());
            }
            myPrice.text = Strings._(Strings.KF_MyChuJia,true);

            // int.Parse throws if remainTime is not an integer string.
            _leftTime = int.Parse(rstDic["remainTime"].ToString());
            // Stopping by name first ends any countdown left over from an earlier reply, so only
            // one coroutine decrements _leftTime.
            StopCoroutine("LeftTimeCount");
            StartCoroutine("LeftTimeCount");


            // Own id in gsid-PlayerID form, passed to the pool builder as the id of the local
            // player.
            string gpIdStr = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;
            Dictionary<string, KuaFuFaceData> pool = OtherPlayerHelper.GetKuaFuPlayerFaceDataPool(rstDic["rolesPool"] as Dictionary<string,object>, gpIdStr);
            
            List<object> ranks = rstDic["ranks"] as List<object>;
            // costRef supplies only the currency type for each rank row; if both award lists are
            // empty, no rows are built.
            AwardData costRef = addList.Count > 0 ? addList[0] : (selfList.Count > 0 ? selfList[0] : null);
            // ranks is a flat list of pairs: id, bid, id, bid and so on. An odd count builds no
            // rows. Example: ["1-7", 500, "2-3", 300] gives rank 1 for 1-7 with 500 and rank 2 for
            // 2-3 with 300, since the rank is i/2+1 taken before i moves.
            if (ranks.Count%2 == 0 && costRef != null)
            {
                for (int i = 0; i < ranks.Count; )
                {
                    KFJPaiRankItemData item = new KFJPaiRankItemData();
                    item.currRank = i/2+1;
                    string gpId = ranks[i++].ToString();
                    KuaFuFaceData face = null;
                    if (pool.ContainsKey(gpId))
                    {
                        face = pool[gpId];
                    }
                    else
                    {
                        continue;
                    }
                    item.faceData = face;
                    // The bid reuses the currency type of addBid, or of selfBid when addBid is
                    // empty.
                    item.hasCost = new AwardData(costRef.type,int.Parse(ranks[i++].ToString()),0);
                    _dataList.Add(item);
                }
            }

            Transform anchor = itemAnchor.transform;
            // Reuses existing rows by index and creates only the missing ones. Example: 3 rows
            // shown and 5 entries gives 3 refreshes and 2 new rows.
            for (int i = 0; i < _dataList.Count;i++ )
            {
                if (_itemCtrls.Count <= i)
                {
                    GameObject go = KF_TelvarelPaiItemCtrl.Show(anchor,_dataList[i],200);
                    _itemCtrls.Add(go.GetComponent<KF_TelvarelPaiItemCtrl>());
                }
                else
                {
                    _itemCtrls[i].refresh(_dataList[i]);
                }
                // Asks the UIGrid to lay out its children again after a row is added or changed.
                itemAnchor.repositionNow = true;
            }
        }
    }
    /// <summary>
    /// Sets the texts that do not depend on the reply and starts loading the header texture.
    /// </summary>
    private void initLabel()
    {
        desc.text = Strings._(Strings.KF_TelvarelPaiDesc,true);
        playerLabel.text = Strings._(Strings.wanjia,true);
        costLabel.text = Strings._(Strings.ChuJia, true);
        TextureLoader.BeginLoad(texture, "Language/kf_txt_jpcsxw.png", null, false, false,string.Empty);
    }
    /// <summary>
    /// Closes the dialog through the frame stored by Show.
    /// </summary>
    private void OnClickReturn()
    {
        _frameCtrl.OnClickClose();
    }
    /// <summary>
    /// Sends a bid. The reply can also carry an error text and sub-awards, and it is passed to
    /// ParseDic like the info reply. Clearing _dataList first makes the rows rebuild instead of
    /// being appended.
    /// </summary>
    private void onClickTelvarelPai()
    {
        KF_TelvarelPaiItemCtrl[] ItemCtrls = itemAnchor.GetComponentsInChildren<KF_TelvarelPaiItemCtrl>();
        _dataList.Clear();
        DataHelper.Rpc("cross.logic_jingpai.on_jingpai", null, (m, s, rst) =>
        {
            Dictionary<string, object> rstDic = rst["rst"] as Dictionary<string,object>;
            string err = rstDic["errmsg"].ToString();
            // A non-empty errmsg is shown as a short alert, and parsing still goes on afterwards.
            if (!string.IsNullOrEmpty(err))
            {
                AlertManager.ShowMini(err);
            }
            NetLoading.JudgeSubAwards(rstDic, "s_subawards");
            ParseDic(rstDic);
        });

    }
    /// <summary>
    /// Updates the label once per second until _leftTime reaches 0, then shows the KF_timeOver text
    /// and stops. Example: a start value of 3 shows 3, 2 and 1, then shows the end text about three
    /// seconds later.
    /// </summary>
    private IEnumerator LeftTimeCount()
    {
        while (true)
        {
            if (_leftTime <= 0)
            {
                _leftTime = 0;
                leftTime.text = Strings._(Strings.KF_timeOver,true);
                yield break;
            }
            string countDown = TimeSystem.ConvertToTime(_leftTime);
            leftTime.text = Strings._(Strings.TelvarelPaiLeftTime,true) + " " + countDown;
            _leftTime -=1;
            yield return new WaitForSeconds(1);
        }
    }
}

/// <summary>
/// One ranking row: the 1-based rank, the bidder's face data and the bid as an award.
/// </summary>
public class KFJPaiRankItemData
{
    public int currRank;
    public KuaFuFaceData faceData;
    public AwardData hasCost;
}
