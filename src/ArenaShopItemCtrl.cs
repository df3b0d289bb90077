/*
 * Holds one shop entry and draws it as a row. ArenaShopCtrl calls ShowItem with parsed data,
 * InitUI shows the item icon, its cost and either the price or the exchanged label, and a click on
 * the row sends an exchange back through ArenaShopCtrl.SetRefreshShop.
 */
using UnityEngine;


public class ArenaShopItemData
{
    public AwardData awardData; //道具
    public int price;//价格
    /// <summary>
    /// 0 shows the price; any other value shows the exchanged label.
    /// </summary>
    public int isExchanged;   //是否兑换
	public int pos;  //位置
	public int goodsTypeId; //奖品表key
    public AwardData goodcost;  //商品出售的货币
    public ArenaShopItemData(AwardData data, int _price, int _isExchange,int _pos,int _goodsTypeId, AwardData _costData = null)
	{
        awardData = data;
        price = _price;
        isExchanged = _isExchange;
		pos = _pos;
        goodsTypeId = _goodsTypeId;
        goodcost = _costData;
	}
}

public class ArenaShopItemCtrl : MonoBehaviour 
{
	public GameObject goodsAnchor;
	public GameObject leftGo;
	public GameObject price;
	public GameObject btn;
	public UILabel  goodsName;
	public GameObject isDuiHuan;
	public GameObject isPrice;
    public GameObject cost;
	private ArenaShopCtrl _shopCtrl;
	private ArenaShopItemData _data;
	
	private void Awake()
	{
		isDuiHuan.GetComponent<UILabel>().text = Strings._(Strings.hasDuiHuan, true);
	}
	
	private void Start ()
	{	

	}

	private void Update ()
	{

	}
	
	public static ArenaShopItemCtrl ShowItem (ArenaShopCtrl shopCtrl, Transform parent, ArenaShopItemData data, int addDepth)
	{
		GameObject go = GameObject.Instantiate (Resources.Load ("ScenePrefabs/Arena/ArenaShopItem")) as GameObject;
		
		go.transform.parent = parent;
		// Sets world position, not local, with z -addDepth; the grid's later Reposition arranges
		// the row.
		go.transform.position = new Vector3(0f,0f,-addDepth);
		go.transform.localScale = Vector3.one;
		
		Common.AddDepthOfChilds (go, addDepth);		
		
		ArenaShopItemCtrl ctrl=  go.GetComponent<ArenaShopItemCtrl> ();
		ctrl.InitUI (shopCtrl, data);
		return ctrl;

	}
	
	private void InitUI (ArenaShopCtrl shopCtrl, ArenaShopItemData data)
	{
		this._shopCtrl = shopCtrl;
		this._data = data;
        AwardItemUICtrl awardItemCtrl = AwardItemUICtrl.Show(data.awardData, goodsAnchor, Vector3.zero, Common.GetMaxDepthOfChilds(this.leftGo), 1).GetComponent<AwardItemUICtrl>();
		GameObject showCost = AwardItemUICtrl.ShowCost(_data.goodcost,cost,Vector3.zero,10,1,true);
			showCost.name = "cost"+ _data.goodcost.id;

		//未兑换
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
	
	/// <summary>
	/// 购买逻辑请求
	/// </summary>
	private void OnClickDuiHuan () 
	{



		// An item marked 1 only shows the already-exchanged message.
		if (_data.isExchanged == 1) {
			AlertManager.ShowMini (Strings._ (Strings.AreadyExchanged, true));
			return;
		}
        // For cards and equipment the request is skipped when the matching upper-limit check
        // returns true.
        if (_data.awardData.type == AwardType.Card)
        {
            if (Common.IfCardsUpperLimit())
            {
                return;
            }
        }else
        if (_data.awardData.type == AwardType.EquipMent)
        {
            if (Common.IfEquipsUpperLimit())
            {
                return;
            }
        }

        // Type 3 with goodsTypeId exchanges the item; passing goodcost lets a not-enough reply
        // name the currency, and on success the shop redraws every row.
        _shopCtrl.SetRefreshShop(3, _data.goodsTypeId, _data.goodcost);

	}
}
