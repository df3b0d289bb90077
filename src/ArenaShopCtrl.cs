/*
 * Runs the arena shop, where all traffic goes through SetRefreshShop with a type of 1 to load, 2
 * to refresh and 3 to exchange one item. Each reply's resultMsg decides whether to continue; on
 * success the goods list, remaining refreshes, refresh price and currency are parsed into fields
 * and refreshFrame rebuilds the item rows and cost views. Item rows call back into SetRefreshShop
 * to exchange, and OnClickRefresh asks for confirmation before a refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ArenaShopCtrl : MonoBehaviour 
{
	public GameObject goodsAnchor;
	
	public GameObject costAnchor;
	public GameObject currentAnchor;
	public GameObject people;
	public UILabel titleTip;
	public UILabel refreshlabel;
	
	/// <summary>
	/// Last resultMsg from the server; 0 is the only code that continues to parsing.
	/// </summary>
	private int _refreshSatus;
	private int _refreshNum;
	private string _currentMoney;
	/// <summary>
	/// Cost of one refresh, passed as costDa so a not-enough reply can name the currency.
	/// </summary>
	private AwardData _refreshData;
	
	private List<ArenaShopItemData> goodsdata = new List<ArenaShopItemData>();
	private void Start ()
	{
		titleTip.text = Strings._(Strings.currentHuFu, true);
		refreshlabel.text = Strings._(Strings.Refreh, true);
		TextureLoader.BeginLoad(people.gameObject,"Persons/person_8.png",delegate(StTxtResponse rst) {
			if(rst.gameObject != null)
			{
				TweenAlpha.Begin(rst.gameObject, 0.0f, 0.0f);
				TweenAlpha.Begin(rst.gameObject, 0.4f, 1.0f);
			}
		});
		
		// Type 1 loads the current goods when the shop opens.
		SetRefreshShop (1);
		
		
	}

	private void Update ()
	{

	}
	
	#region data logic
	
	public void SetRefreshShop (int type, int gid = 0, AwardData costDa = null)
	{
		
		UIGrid gridScript = goodsAnchor.GetComponent<UIGrid> ();
		
		// Raised for the duration of this request and lowered as soon as the reply arrives.
		NetLoading.needShowAwardsDialog = true;		
		
		
		// Content is type and goods id joined by a comma, e.g. an exchange of goods 12 sends
		// "3,12".
		string content = type + "," + gid;
		DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaShop, false, content, (ushort m, ushort s, Dictionary<string, object> rst) => {
			
			
			NetLoading.needShowAwardsDialog = false;	
			// 0 continues with parsing; 2 shows the not-enough-currency message naming costDa; 3,
			// 5 and other codes end without changes.
			_refreshSatus = int.Parse (rst ["resultMsg"].ToString ());
			
			bool isContinues = false;  
			
			switch (_refreshSatus)
			{

			case 0:    //刷新成功
				isContinues = true;
				break;
			case 2:    //货币不足
				AlertManager.ShowMini(Strings._(Strings.MysteryCostNotEnough, true).Replace("#",costDa.name));
				break;
			case 3:
				break;
			case 5:
				break;
			}
			
			
			if(isContinues)
			{
                //弧符数显示完成

                AwardSystem.SubAwardsByNetRst(rst, "s_subawards");

				_refreshNum = int.Parse (rst ["remain_refresh_count"].ToString ());
                _currentMoney = rst["player_hf_info"].ToString();
				goodsdata.Clear ();
				Dictionary<string, object> goodsInfoDic = rst ["goods_list"] as Dictionary<string, object>;
				foreach (KeyValuePair<string, object> pair in goodsInfoDic) {
					Dictionary<string, object> currentDic = pair.Value as Dictionary<string, object>; 
					int lpos = int.Parse(pair.Key); //  全局ID
					
					// c_resource is read as [type, id, amount]; the amount is both the price label
					// and the cost AwardData's count.
					List<int> leftattr2 = Common.ParsingString (currentDic ["c_resource"].ToString ()); //价格
                    int lprice = leftattr2[2];  
                    AwardData lcostData = new AwardData((AwardType)leftattr2[0], leftattr2[2], leftattr2[1]);
                    
					int lisExchange = int.Parse (currentDic ["IsExchanged"].ToString ()); //是否兑换
					string leftattr = currentDic ["s_goods"].ToString ();       
					List<int> resList = Common.ParsingString (leftattr);
					int resType = resList [0];	//道具类型		
					int typeId = resList [1]; //type id
					int typenum = resList [2]; //数量
					AwardData ldata = new AwardData ((AwardType)resType, typenum, typeId);
					// The goods_list key fills both pos and goodsTypeId, so it is the id sent back
					// as gid on exchange.
					ArenaShopItemData itemData = new ArenaShopItemData (ldata, lprice, lisExchange, lpos,lpos, lcostData);
					goodsdata.Add (itemData);
				}
				
				string refreshCostString = rst ["refresh_price"].ToString ();
				List<int> resList1 = Common.ParsingString (refreshCostString);
				Common.ClearAllOldContents (costAnchor.transform,false);
				
				
				
				// refresh_price uses the same [type, id, amount] layout.
				_refreshData = new AwardData((AwardType)resList1[0], resList1[2], resList1[1]);
				GameObject costshow = AwardItemUICtrl.ShowCost(_refreshData,this.costAnchor,Vector3.zero,10,1,true);
				costshow.name = "cost" + _refreshData.name;
				
				
				refreshFrame ();
			}
			
		},null,true);
		
	}
	
	
	#endregion
	
	#region View logic
	
	private void refreshFrame ()
	{
        //---1.显示弧符货币
        Common.ClearAllOldContents(currentAnchor.transform,false);


        // player_hf_info is converted to awards and only the first one is shown as the held
        // currency.
        List<AwardData> hfAward = AwardSystem.GetAwardListByTypeIdAndNum(_currentMoney);

        GameObject showCost = AwardItemUICtrl.ShowCost(hfAward[0], currentAnchor, Vector3.zero, 0, 1, true);
		Common.ClearAllOldContents (goodsAnchor.transform,false);	
		for (int i=0; i<goodsdata.Count; i++) {
			ArenaShopItemData data = goodsdata [i];
			ArenaShopItemCtrl itemCtrl = ArenaShopItemCtrl.ShowItem (this, goodsAnchor.transform, data, 0);
			GameObject go = itemCtrl.gameObject;
			// pos is padded to four digits, e.g. 7 gives myserty_0007.
			go.name  = "myserty_"+data.pos.ToString("#0000");
		}
		
		// The grid is hidden until delayReposition shows and lays it out a frame later, so items
		// are not seen before being arranged.
		goodsAnchor.SetActive (false);	     
		StartCoroutine (delayReposition()); 
		
	}
	
	IEnumerator delayReposition()
	{
		yield return 0;
		goodsAnchor.SetActive (true);	       
		goodsAnchor.GetComponent<UIGrid> ().Reposition ();	
	}
	private void OnClickRefresh() 
	{
		// Both branches confirm and then send type 2 with the stored refresh cost; with refreshes
		// left, '#' in the prompt is replaced by their count.
		if(_refreshNum > 0 )
			AlertManager.ShowModal(	Strings._(Strings.verifyRefresh, true).Replace("#",_refreshNum.ToString()),
		                     		delegate() 
		                       		{
											SetRefreshShop(2,0,_refreshData);
									},"Default"
		);
		else
			AlertManager.ShowModal(	Strings._(Strings.verifyRefresh2, true),
		                     		delegate() 
		                       		{
				SetRefreshShop(2,0,_refreshData);
									},"Default"
		);
		
		
	}
	
	#endregion
}
