/*
 * Shows a cross-server champion's record. Start loads the background, fills the fixed labels, then
 * reads the "kuafu_GuanJunData" session entry and passes it to parseDic. parseDic builds a card
 * pool keyed by pcId and an equipment pool, then rebuilds the card groups from them. It then hands
 * off in order to showAndRefreshCards for the group rows on the grid, parseAndshowLeft for the
 * five best-single cards and their text, and parseRightData for the battle counts and totals. The
 * two text builders append to _strLeft and _strRight, and showBottomInfo writes both to the bottom
 * labels, so it has to run after them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class KuaFu_MRTGuanjunDataCtrl : MonoBehaviour
{
    private string _strLeft = string.Empty;
    private string _strRight = string.Empty;

    /// <summary>
    /// Groups keyed by each group's num; a later group with the same num replaces the earlier one.
    /// </summary>
    private Dictionary<int, CardGroupModel> _dicGroups = new Dictionary<int, CardGroupModel>();

    /// <summary>
    /// Cards of the shown player keyed by pcId; group building and the left-card lookups both read
    /// from this pool, so it must be filled first.
    /// </summary>
    private Dictionary<int, CardModel> _dicChoosedCardsPool = new Dictionary<int, CardModel>();

    public GameObject bgTexture;
    public UILabel topTitle;
    public UILabel titleLeft;
    public UILabel titleRight;
    public GameObject[] leftCardAnchors;
    public UIGrid cardGrid;
    public UILabel leftContent;
    public UILabel rightContent;
    public UILabel leftBottomTitle;
    public UILabel rightBottomTitle;

    /// <summary>
    /// Card views reused across refreshes by running index; null slots are recreated in place and
    /// extra cards are appended.
    /// </summary>
    private List<LoadSimpleCard> _LoadSimpleCards = new List<LoadSimpleCard>(); 

    void Start()
    {
        TextureLoader.BeginLoad(bgTexture, "KuaFu/kg_bg2.jpg");
        initLabel();
        // The alert does not stop Start; if the entry is not a dictionary, the cast below yields
        // null and parseDic does nothing.
        if (!App.Session.Exist("kuafu_GuanJunData"))
        {
            AlertManager.ShowMini("err:kuafu_GuanJunData is not exist!");
        }

        Dictionary<string, object> rstDic = App.Session["kuafu_GuanJunData"] as Dictionary<string, object>;
        parseDic(rstDic);
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void parseDic(Dictionary<string, object> rstDic)
    {
        if (rstDic != null)
        {
            Dictionary<string, object> dataDic = rstDic["data"] as Dictionary<string, object>;

            _dicChoosedCardsPool.Clear();
            List<CardModel> _warList = new List<CardModel>();
            Dictionary<string, object> cardDic = dataDic["cards"] as Dictionary<string, object>;

            // Ends up holding the last key of the cards dictionary in enumeration order. Groups
            // read the server and player id from it, so it must have the form "server-player": for
            // example, "12-3456" gives server 12 and player 3456.
            string pcidSign = string.Empty;
            foreach (var v in cardDic)
            {
                pcidSign = v.Key.ToString();
            }

            // Only the last pool in enumeration order is kept, so only that pool's cards reach
            // _dicChoosedCardsPool.
            Dictionary<string, List<CardModel>> cardPools = OtherPlayerHelper.GetOtherPlayerCrossCardsPool(cardDic);
            foreach (var dic in cardPools)
            {
                _warList = dic.Value;
            }

            for (int i = 0; i < _warList.Count; i++)
            {
                // Add throws on a repeated pcId, so each card in the pool must have a distinct
                // pcId.
                _dicChoosedCardsPool.Add(_warList[i].pcId, _warList[i]);
            }

            // Stays empty when other_equip is absent, so groups are then built without equipment.
            Dictionary<int, EquipModel> eqiupsPool = new Dictionary<int, EquipModel>();
            if (dataDic.ContainsKey("other_equip"))
            {
                Dictionary<string, object> euiqpDic = dataDic["other_equip"] as Dictionary<string, object>;
                eqiupsPool = OtherPlayerHelper.GetOtherPlayerEquipsPool(euiqpDic);
            }

            _dicGroups.Clear();
            if (dataDic.ContainsKey("groups"))
            {
                Dictionary<string, object> groupDic = dataDic["groups"] as Dictionary<string, object>;
                Dictionary<string, object> cardGroup = groupDic["cardgroups"] as Dictionary<string, object>;
                foreach (var v in cardGroup)
                {
                    // Entries with an empty key or an empty value are skipped and produce no
                    // group.
                    if (string.IsNullOrEmpty(v.Key))
                    {
                        continue;
                    }
                    string cardgroup = v.Value.ToString();
                    if (string.IsNullOrEmpty(cardgroup))
                    {
                        continue;
                    }

                    string[] keyArr = pcidSign.Split('-');
                    int serverid = int.Parse(keyArr[0]);
                    int playerid = int.Parse(keyArr[1]);
                    RoleData roleData = new RoleData();
                    roleData.PlayerID = playerid;
                    CardGroupModel cardgpmdl = CardGroupModel.CreateOtherGroup(GroupModelType.KuaFu, cardgroup, false, _dicChoosedCardsPool, roleData, eqiupsPool, string.Empty, serverid);
                    // Group num is 1-based: num 1 takes its name from KuaFuGroupNames[0].
                    cardgpmdl.name = Strings._(Strings.KuaFuGroupNames[cardgpmdl.num - 1], true);
                    _dicGroups[cardgpmdl.num] = cardgpmdl;
                }
            }
            // Order matters here: parseAndshowLeft and parseRightData fill the two strings that
            // showBottomInfo then displays.
            showAndRefreshCards(_dicGroups);
            parseAndshowLeft(dataDic);
            parseRightData(dataDic);
            showBottomInfo(_strLeft, _strRight);
        }
    }

    private void parseAndshowLeft(Dictionary<string, object> dataDic)
    {
        Dictionary<string, object> one = dataDic["one"] as Dictionary<string, object>;
        Dictionary<string, object> jn = one["jn"] as Dictionary<string, object>;
        Dictionary<string, object> pg = one["pg"] as Dictionary<string, object>;
        Dictionary<string, object> sh = one["sh"] as Dictionary<string, object>;
        Dictionary<string, object> hf = one["hf"] as Dictionary<string, object>;
        Dictionary<string, object> js = one["js"] as Dictionary<string, object>;

        List<CardModel> cardLists = new List<CardModel>();
        // Each pcid must exist in _dicChoosedCardsPool or the indexer throws. The list order jn,
        // pg, sh, hf, js decides which left anchor receives which card.
        cardLists.Add(_dicChoosedCardsPool[int.Parse(jn["pcid"].ToString())]);
        cardLists.Add(_dicChoosedCardsPool[int.Parse(pg["pcid"].ToString())]);
        cardLists.Add(_dicChoosedCardsPool[int.Parse(sh["pcid"].ToString())]);
        cardLists.Add(_dicChoosedCardsPool[int.Parse(hf["pcid"].ToString())]);
        cardLists.Add(_dicChoosedCardsPool[int.Parse(js["pcid"].ToString())]);

        //单次最大 jn
        _strLeft += (Strings._(Strings.MaxJN, true)).Replace("#", jn["value"].ToString());
        //单次最大 pg
        _strLeft += (Strings._(Strings.MaxPG, true)).Replace("#", pg["value"].ToString());
        //单次最大 sh
        _strLeft += (Strings._(Strings.MaxSH, true)).Replace("#", sh["value"].ToString());
        //单次最大 hf
        _strLeft += (Strings._(Strings.MaxHF, true)).Replace("#", hf["value"].ToString());
        //单次最大 js
        _strLeft += (Strings._(Strings.MaxJS, true)).Replace("#", js["value"].ToString());


        // Needs at least five entries in leftCardAnchors, one for each card.
        showLeftCards(cardLists);
    }

    private void parseRightData(Dictionary<string, object> dataDic)
    {
        // Totals come from the nested total dictionary, while the four counts just below are read
        // from dataDic itself.
        Dictionary<string, object> total = dataDic["total"] as Dictionary<string, object>;
        //累胜场 ls
        _strRight += (Strings._(Strings.TotalZDLS, true)).Replace("#", dataDic["ls"].ToString());
        _strRight += (Strings._(Strings.TotalZD, true)).Replace("#", dataDic["zd"].ToString());
        //总胜场 zdsl
        _strRight += (Strings._(Strings.TotalZDSL, true)).Replace("#", dataDic["zdsl"].ToString());
        //总战败 zdsb
        _strRight += (Strings._(Strings.TotalZDSB, true)).Replace("#", dataDic["zdsb"].ToString());


        //总计： jn
        _strRight += (Strings._(Strings.TotalJN, true)).Replace("#", total["jnt"].ToString());
        //总计： pg
        _strRight += (Strings._(Strings.TotalPG, true)).Replace("#", total["pgt"].ToString());
        //总计： sh
        _strRight += (Strings._(Strings.TotalSH, true)).Replace("#", total["sht"].ToString());
        //总计： hf
        _strRight += (Strings._(Strings.TotalHF, true)).Replace("#", total["hft"].ToString());
        //总计： js
        _strRight += (Strings._(Strings.TotalJS, true)).Replace("#", total["jst"].ToString());
    }

    /// <summary>
    /// Lays out each group as one grid row: card i of row r sits at (80*i, -95*r), so the third
    /// card of the second row lands at (160, -95, 0). Rows follow the dictionary's enumeration
    /// order. The index runs across all rows, so each card maps to exactly one pooled view.
    /// </summary>
    private void showAndRefreshCards(Dictionary<int, CardGroupModel> cardDic)
    {
        List<CardModel> LoadSimpleCards = new List<CardModel>(); 

        GameObject anchor = cardGrid.gameObject; 
        int index = 0;
        int flagindex = 0;
        foreach (var v in cardDic)
        {
            CardModel[] cards = v.Value.cm; 
            for (int i = 0; i < cards.Length; i++)
            {
                Vector3 pos = new Vector3(80 * i, 0f, 0);
                pos = pos - new Vector3(0, 95 * flagindex, 0);
                // Reuses the pooled view at this index when one exists, reactivating it and
                // refreshing it with the new card; a null slot gets a fresh view.
                if (_LoadSimpleCards.Count > index)
                {
                    if (_LoadSimpleCards[index] != null)
                    {
                        _LoadSimpleCards[index].gameObject.SetActive(true); 
                        _LoadSimpleCards[index].RefreshAwardItemByData(null, cards[i]);
                    }
                    else
                    {
                        _LoadSimpleCards[index] = LoadSimpleCard.ShowSimpleCard(null, cards[i], anchor, pos, 0.55f);
                    }
                }
                else
                {
                    // The pool is too short here, so a new view is created and kept for later
                    // refreshes.
                    LoadSimpleCard loadSimpleCard = LoadSimpleCard.ShowSimpleCard(null, cards[i],
                        anchor, pos, 0.55f); 
                    _LoadSimpleCards.Add(loadSimpleCard); 
                }

                index++;
            }
            flagindex++;
        }
        // Only entered when the pool holds more views than cards shown this time.
        if (_LoadSimpleCards.Count > index)
        {
            for (int i = LoadSimpleCards.Count; i < _LoadSimpleCards.Count;i++)
            {

                if (_LoadSimpleCards[i] != null && _LoadSimpleCards[i].gameObject != null)
                {
                    _LoadSimpleCards[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void initLabel()
    {
        // The top title inserts the current CrossId into the template's # placeholder.
        topTitle.text = (Strings._(Strings.ChampionData, true)).Replace("#", kuaFu_MRTDescCtrl.CrossId.ToString());
        titleLeft.text = Strings._(Strings.KF_WuShuangWuJiang, true);
        titleRight.text = Strings._(Strings.KF_DuoGuanDuiWu, true);
        leftBottomTitle.text = Strings._(Strings.KF_CurSingleData, true);
        rightBottomTitle.text = Strings._(Strings.KF_CurAlldata, true);
    }

    /// <summary>
    /// Places card i on leftCardAnchors[i] at the anchor's origin, with the same 0.55f argument as
    /// the grid cards. These views are created fresh on each call and are not pooled.
    /// </summary>
    private void showLeftCards(List<CardModel> cardList)
    {
        for (int i = 0; i < cardList.Count; i++)
        {
            LoadSimpleCard loadSimpleCard = LoadSimpleCard.ShowSimpleCard(null, cardList[i],
                leftCardAnchors[i], Vector3.zero, 0.55f);
        }
    }

    private void showBottomInfo(string strLeft, string strRight)
    {
        leftContent.text = strLeft;
        rightContent.text = strRight;
    }
}
