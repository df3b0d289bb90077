/*
 * Builds one shop list entry from a Resources prefab. ShowItem instantiates and parents it, raises
 * its widget depths and calls InitUI, which shows the award icon, the cost and either the price or
 * the exchanged marker. OnClickDuiHuan stops on an exchanged item or when the card or equipment
 * limit check holds; otherwise it hands the request to the owning MysteryShopCtrl.
 */
using UnityEngine;

public class MysteryShopItemCtrl : MonoBehaviour 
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


	private MysteryShopCtrl _mysteryCtrl;
	private MysteryItemData _data;

	#region common methods
	void Awake()
	{
        hasDuiHuan.text = Strings._(Strings.hasDuiHuan);
	}

	void Start () 
	{
	
	}

	void Update ()
	{
	
	}
	#endregion


	public static MysteryShopItemCtrl ShowItem(MysteryShopCtrl mysteryCtrl, Transform parent, MysteryItemData data, int addDepth)
	{
		GameObject go = GameObject.Instantiate(Resources.Load("ScenePrefabs/Mystery/MysteryShopItem")) as GameObject;
		go.transform.parent = parent;
		go.transform.position = Vector3.zero;
		go.transform.localScale = Vector3.one;
		// Every child widget's depth is offset by addDepth, which the caller supplies.
		Common.AddDepthOfChilds(go, addDepth);
		
		MysteryShopItemCtrl ctrl = go.GetComponent<MysteryShopItemCtrl>();
		ctrl.InitUI(mysteryCtrl, data);
		return ctrl;
	}
	
	#region init UI

	private void InitUI(MysteryShopCtrl mysteryCtrl, MysteryItemData data)
	{
		_mysteryCtrl = mysteryCtrl;
		_data = data;

		// The award icon's depth is based on the highest child depth under leftGo.
		AwardItemUICtrl itemCtrl = AwardItemUICtrl.Show(data.awardData, goodsAnchor, 
		                                                Vector3.zero, Common.GetMaxDepthOfChilds(leftGo), 1f, 
		                                                false, "3DUI").GetComponent<AwardItemUICtrl>();


        //兑换价格
        GameObject priceObj = AwardItemUICtrl.ShowCost(_data.goodcost, cost, Vector3.zero, 0, 1, true, "3DUI");
		// The cost object is named after its id; for example, id 5 gives cost5.
		priceObj.name = "cost" + _data.goodcost.id;

        // A value of 0 shows the price group with data.price. Any other value shows the exchanged
        // marker instead.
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
	    // An already exchanged item only shows an alert, and no request is sent.
	    if (_data.isExchanged == 1)
	    {
	        AlertManager.ShowMini(Strings._(Strings.AreadyExchanged));
            return;
	    }

	    // When the limit check for the award's type holds, the click ends here without a request.
	    if (_data.awardData.type == AwardType.Card && Common.IfCardsUpperLimit())
	    {
	        return;
	    }

        if (_data.awardData.type == AwardType.EquipMent && Common.IfEquipsUpperLimit())
        {
            return;
        }

        // Reached only after every check passes. The owner gets a fixed first argument of 3, the
        // goods type id and the cost.
        _mysteryCtrl.SetRefreshMyStery(3, _data.goodsTypeId, _data.goodcost);
	}

    #endregion

}
