/*
 * Shows a list of goods whose contents come from the server. Every load, manual refresh and single
 * exchange goes through SetRefreshDuiHuan, which sends a request type and goods id and stores the
 * reply's cost settings and status. On a success status it rebuilds duiHuanData, and
 * RefreshDuiHuan then redraws one DuiHuanItemCtrl row per entry under duihuanParent. Rows keep a
 * reference back to this controller and call SetRefreshDuiHuan themselves, so every exchange
 * redraws the whole list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuiHuanCtrl : MonoBehaviour
{
    public GameObject myShengWang;
    public GameObject RefreshPrice;
    public GameObject duihuanParent;

    public GameObject spriteRfreshL;
    public GameObject spriteYuanBao;

    public UILabel refreshTime;
    public UILabel fastRefresh;
    public UILabel tip;

    /// <summary>
    /// These are overwritten by every server reply, whatever its status; RefreshDuiHuan reads the
    /// cost type and price, and refreshSatus decides whether the list is rebuilt.
    /// </summary>
    private int refreshCOstType;
    private int refreshprice;
    private int refreshSatus;

    private List<DuiHuanItemData> duiHuanData = new List<DuiHuanItemData>();

    void Start()
    {
        Init();
    }

    void Update()
    {

    }

    void Init()
    {
        tip.text = Strings._(Strings.CurrentSHengWang, true);
        fastRefresh.text = Strings._(Strings.Refreh, true);
        refreshTime.text = Strings._(Strings.NextRefreshTime2, true);

        SetRefreshDuiHuan(1);
    }

  

    void OnClickRefresh()
    {
        SetRefreshDuiHuan(2);
    }

    public static void ShowDuiHuanFrame(Transform parent)
    {
        GameObject _shopIcon = Instantiate(Resources.Load("ScenePrefabs/Jingji/DuiHuan")) as GameObject;
        Transform t = _shopIcon.transform;
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;
    }

    public void SetRefreshDuiHuan(int type, int gid = 0)
    {
        NetLoading.needShowAwardsDialog = true;
        // The request parameter is the type and goods id joined by a comma. For example, the first
        // load sends "1,0", and exchanging goods id 42 sends "3,42".
        DataHelper.GetInstance().RequestCommon(CommonReqType.TelvarelJiRefresh, false, type + "," + gid, delegate (ushort m, ushort s, Dictionary<string, object> rst)
        {
            NetLoading.needShowAwardsDialog = false;
            // Player data is reloaded before the status is checked, so RoleData is updated even
            // when the list is not redrawn. Each read throws if its key is missing or its value is
            // not numeric.
            Dictionary<string, object> playerinfo = EDJson.Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;
            RoleData.Own().LoadPlayInfo(playerinfo);
            refreshCOstType = int.Parse(rst["refresh_cost_type"].ToString());
            refreshprice = int.Parse(rst["refresh_price"].ToString());
            refreshSatus = int.Parse(rst["resultMessage"].ToString());
            bool res = false;
            // Statuses 0 and 3 rebuild the list. Statuses 1, 2 and 4 show a message and keep the
            // old list. Status 5 and any other value do nothing visible.
            switch (refreshSatus)
            {
                case 0:
                    res = true;
                    break;
                case 1:
                    AlertManager.ShowMini(Strings._(Strings.RefreshMystery, true));
                    break;
                case 2:
                    AlertManager.ShowMini(Strings._(Strings.RefreshMysteryByYuanbao, true));
                    break;
                case 3:
                    res = true;
                    break;
                case 4:
                    AlertManager.ShowMini(Strings._(Strings.shengwangError, true));
                    break;
                case 5:
                    break;
                default:
                    break;
            }
            if (res)
            {
                duiHuanData.Clear();
                // Each goods entry is keyed by its slot position as a string and holds six values
                // in order: type id, award type, part, count, price and exchanged flag. For
                // example, key "3" with [12, 1, 0, 5, 200, 0] becomes slot 3, goods type 12, an
                // award of type 1 and count 5, price 200, not yet exchanged.
                Dictionary<string, object> duihuanGoods = rst["goods"] as Dictionary<string, object>;
                foreach (KeyValuePair<string, object> dp in duihuanGoods)
                {
                    var dvlist = dp.Value as List<object>;

                    int x = int.Parse(dp.Key);
                    int typeId = int.Parse(dvlist[0].ToString());
                    int awardType = int.Parse(dvlist[1].ToString());
                    int part = int.Parse(dvlist[2].ToString());
                    int count = int.Parse(dvlist[3].ToString());
                    int price = int.Parse(dvlist[4].ToString());
                    int isExchange = int.Parse(dvlist[5].ToString());

                    AwardData awarData = new AwardData((AwardType)awardType, count, part);
                    DuiHuanItemData itemData = new DuiHuanItemData(awarData, price, isExchange, x, typeId);
                    duiHuanData.Add(itemData);
                }
                RefreshDuiHuan();
            }
        });
    }

    void RefreshDuiHuan()
    {
        Common.ClearAllOldContents(duihuanParent.transform, false, new string[0]);
        myShengWang.GetComponent<UILabel>().text = RoleData.Own().shengwang.ToString();
        RefreshPrice.GetComponent<UILabel>().text = refreshprice.ToString();

        // A cost type of 1 shows spriteRfreshL beside the price; any other value shows
        // spriteYuanBao.
        if (refreshCOstType == 1)
        {

            spriteRfreshL.SetActive(true);
            spriteYuanBao.SetActive(false);
        }
        else
        {
            spriteRfreshL.SetActive(false);
            spriteYuanBao.SetActive(true);
        }

        for (int i = 0; i < duiHuanData.Count; i++)
        {
            DuiHuanItemData data = duiHuanData[i];
            DuiHuanItemCtrl _UICtrl = DuiHuanItemCtrl.ShowItem(this, duihuanParent.transform, data, 0);
            GameObject go = _UICtrl.gameObject;
            // Positions are zero-padded to four digits, so pos 7 gives JingjiExchanged_0007 and
            // the row names compare in slot order.
            go.name = "JingjiExchanged_" + data.pos.ToString("#0000");
        }
        // The grid stays hidden while its rows are rebuilt. delayReposition shows it again one
        // frame later, just before laying the rows out.
        duihuanParent.SetActive(false);
        StartCoroutine(delayReposition());
    }


    IEnumerator delayReposition()
    {
        yield return 0;
        duihuanParent.SetActive(true);
        duihuanParent.GetComponent<UIGrid>().Reposition();
    }
}

public class DuiHuanItemData
{
    public AwardData awardData;
    public int price;
    public int isExchanged;

    public int pos;
    public int goodsTypeId;

    public DuiHuanItemData(AwardData data, int _price, int _isExchange, int _pos, int _goodsTypeId)
    {
        awardData = data;
        price = _price;
        isExchanged = _isExchange;
        pos = _pos;
        goodsTypeId = _goodsTypeId;
    }
}
