/*
 * Shows one NanHua shop slot: the reward icon and name, its cost, and either the price or an
 * already-exchanged mark. On click, it asks the owning MysteryNanHuaCtrl to exchange the slot.
 */
using UnityEngine;

public class MysteryNanHuaItemCtrl : MonoBehaviour {
    public GameObject goodsAnchor;
    public GameObject leftGo;
    public GameObject price;
    public GameObject btn;
    public UILabel goodsName;
    public GameObject isDuiHuan;
    public GameObject isPrice;
    public GameObject cost;

    MysteryNanHuaCtrl _mysteryCtrl;
    MysteryItemData _data;

    public UILabel hasDuiHuan;
    void Awake()
    {
        hasDuiHuan.text = Strings._(Strings.hasDuiHuan, true);
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public static MysteryNanHuaItemCtrl ShowItem(MysteryNanHuaCtrl mysteryCtrl, Transform parent, MysteryItemData data, int addDepth)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/Mystery/MysteryNanHuaItem")) as GameObject;
        Transform tr = go.transform;
        tr.parent = parent;
        // The world position is zeroed; the parent grid places the item when it repositions.
        tr.position = Vector3.zero;
        tr.localScale = Vector3.one;
        Common.AddDepthOfChilds(go, addDepth);

        MysteryNanHuaItemCtrl ctrl = go.GetComponent<MysteryNanHuaItemCtrl>();
        ctrl.InitUI(mysteryCtrl, data);

        return ctrl;
    }

    /// <summary>
    /// 初始化UI
    /// </summary>
    void InitUI(MysteryNanHuaCtrl mysteryCtrl, MysteryItemData data)
    {
        _mysteryCtrl = mysteryCtrl;
        _data = data;

        AwardItemUICtrl awardtem = AwardItemUICtrl.Show(data.awardData, goodsAnchor, Vector3.zero, Common.GetMaxDepthOfChilds(leftGo)).GetComponent<AwardItemUICtrl>();

        GameObject costgo = AwardItemUICtrl.ShowCost(_data.goodcost, cost, Vector3.zero, 0, 1.0f, true);
        costgo.name = "cost" + _data.goodcost.id;

        // isExchanged 0 shows the price and any other value shows the exchanged mark, while
        // OnClickDuiHuan blocks only the value 1.
        if (data.isExchanged == 0)//未交换
        {
            isDuiHuan.SetActive(false);
            isPrice.SetActive(true);
            price.GetComponent<UILabel>().text = data.price.ToString();
        }
        else //已交换
        {
            isDuiHuan.SetActive(true);
            isPrice.SetActive(false);
        }
        goodsName.text = data.awardData.name;
    }

    void OnClickDuiHuan()
    {
        if (_data.isExchanged == 1)
        {
            AlertManager.ShowMini(Strings._(Strings.AreadyExchanged, true));
            return;
        }
        // Cards and equipment are not requested when Common reports their limit reached; this
        // method then returns with no message of its own.
        if (_data.awardData.type == AwardType.Card&& Common.IfCardsUpperLimit())
        {
            return;
        }
        if (_data.awardData.type == AwardType.EquipMent && Common.IfEquipsUpperLimit())
        {
            return;
        }
        //交换物品
        _mysteryCtrl.SetRefreshMyStery(3,_data.goodsTypeId,_data.goodcost);
    }
}
