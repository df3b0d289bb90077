/*
 * Builds one entry of the MysterYunYouCtrl item list from its own Resources prefab. ShowItem
 * instantiates it, offsets its widget depths and runs InitUI, which draws the award, the cost and
 * either the price or the exchanged marker. OnClickDuiHuan stops for exchanged items and for cards
 * or equipment when the matching limit check holds. Otherwise it forwards the exchange to the
 * owning controller.
 */
using UnityEngine;

public class MysteryYunYouItemCtrl : MonoBehaviour 
{
    public GameObject goodsAnchor;
    public GameObject leftGo;
    public GameObject price;
    public GameObject btn;
    public UILabel goodsName;
    public GameObject isDuiHuan;
    public GameObject isPrice;
    public GameObject cost;
    public UILabel hasDuiHuan;


    private MysterYunYouCtrl _mysteryCtrl;
    private MysteryItemData _data;

    #region common methods
    void Awake()
    {
        hasDuiHuan.text = Strings._(Strings.hasDuiHuan);
    }

    void Start()
    {

    }

    void Update()
    {

    }
    #endregion


    public static MysteryYunYouItemCtrl ShowItem(MysterYunYouCtrl mysteryCtrl, Transform parent, MysteryItemData data, int addDepth)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("ScenePrefabs/Mystery/MysteryYunYouItem")) as GameObject;
        go.transform.parent = parent;
        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // Child widget depths are raised by the caller's addDepth.
        Common.AddDepthOfChilds(go, addDepth);

        MysteryYunYouItemCtrl ctrl = go.GetComponent<MysteryYunYouItemCtrl>();
        ctrl.InitUI(mysteryCtrl, data);
        return ctrl;
    }

    #region init UI

    private void InitUI(MysterYunYouCtrl mysteryCtrl, MysteryItemData data)
    {
        _mysteryCtrl = mysteryCtrl;
        _data = data;

        // The award icon is layered from the highest child depth found under leftGo.
        AwardItemUICtrl itemCtrl = AwardItemUICtrl.Show(data.awardData, goodsAnchor,
                                                        Vector3.zero, Common.GetMaxDepthOfChilds(leftGo), 1f,
                                                        false, "3DUI").GetComponent<AwardItemUICtrl>();


        //兑换价格
        GameObject priceObj = AwardItemUICtrl.ShowCost(_data.goodcost, cost, Vector3.zero, 0, 1, true, "3DUI");
        // The cost object's name is built from the cost id; for example, id 7 gives cost7.
        priceObj.name = "cost" + _data.goodcost.id;

        // Only 0 counts as not yet exchanged and shows the price. Every other value switches to
        // the exchanged marker.
        if (data.isExchanged == 0)
        {
            isDuiHuan.SetActive(false);
            isPrice.SetActive(true);

            price.GetComponent<UILabel>().text = data.price.ToString();
        }
        else
        {
            isDuiHuan.SetActive(true);
            isPrice.SetActive(false);
        }

        goodsName.text = data.awardData.name;
    }

    #endregion


    #region UI事件

    private void OnClickDuiHuan()
    {
        // Exchanged items show an alert and send nothing.
        if (_data.isExchanged == 1)
        {
            AlertManager.ShowMini(Strings._(Strings.AreadyExchanged));
            return;
        }

        // For cards or equipment, a holding limit check ends the click with no request.
        if (_data.awardData.type == AwardType.Card && Common.IfCardsUpperLimit())
        {
            return;
        }

        if (_data.awardData.type == AwardType.EquipMent && Common.IfEquipsUpperLimit())
        {
            return;
        }

        // Reached only when no check stopped the click; 3 is passed unchanged together with the
        // goods type id and cost.
        _mysteryCtrl.SetRefreshMyStery(3, _data.goodsTypeId, _data.goodcost);
    }

    #endregion

}
