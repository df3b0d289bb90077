/*
 * Builds and drives one row of the goods list. ShowItem instantiates the row under the grid, and
 * InitUI stores the owning DuiHuanCtrl and the row data and shows the icon, the name and either
 * the price or the exchanged marker. A click runs local checks, then asks the owner to exchange,
 * which redraws every row.
 */
using UnityEngine;

public class DuiHuanItemCtrl : MonoBehaviour
{
    public GameObject goodsAnchor;
    public GameObject leftGo;
    public GameObject price;
    public GameObject btn;
    public UILabel goodsName;
    public GameObject isDuiHuan;
    public GameObject isPrice;
    public UILabel hasDuiHuan;

    private DuiHuanCtrl _duiHuanCtrl;
    private DuiHuanItemData _data;

    void Awake()
    {
        hasDuiHuan.text = Strings._(Strings.hasDuiHuan, true);
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public static DuiHuanItemCtrl ShowItem(DuiHuanCtrl duiHuanCtrl, Transform parent, DuiHuanItemData data, int addDepth)
    {
        GameObject _shopIcon = Instantiate(Resources.Load("ScenePrefabs/Jingji/DuiHuanItem")) as GameObject;
        Transform t = _shopIcon.transform;
        t.parent = parent;
        t.position = Vector3.zero;
        t.localScale = Vector3.one;
        Common.AddDepthOfChilds(_shopIcon, addDepth);
        DuiHuanItemCtrl ctrl = _shopIcon.GetComponent<DuiHuanItemCtrl>();
        ctrl.InitUI(duiHuanCtrl, data);
        return ctrl;
    }

    void InitUI(DuiHuanCtrl duiHuanCtrl, DuiHuanItemData data)
    {
        _duiHuanCtrl = duiHuanCtrl;
        _data = data;
        // The icon goes under goodsAnchor with a depth taken from leftGo's deepest child, so it
        // draws above that part of the row.
        AwardItemUICtrl tempItem = AwardItemUICtrl.Show(data.awardData, goodsAnchor, Vector3.zero, Common.GetMaxDepthOfChilds(leftGo)).GetComponent<AwardItemUICtrl>();
        // Zero shows the price; any other value shows the exchanged marker.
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

    void OnClickDuiHuan()
    {
        if (_data.isExchanged == 1)
        {
            AlertManager.ShowMini(Strings._(Strings.AreadyExchanged, true));
            return;
        }

        // Cards and equipment stop here when the matching Common upper-limit check returns true;
        // other award types skip both checks.
        if (_data.awardData.type == AwardType.Card)
        {
            if (Common.IfCardsUpperLimit())
            {
                return;
            }
        }

        if (_data.awardData.type == AwardType.EquipMent)//装备
        {
            if (Common.IfEquipsUpperLimit())
            {
                return;
            }
        }

        _duiHuanCtrl.SetRefreshDuiHuan(3, _data.goodsTypeId);
    }
}
