/*
 * Holds one clearance message and shows it as a row: setData fills the level, name, message, like
 * state, VIP badge and best or system badge. Long messages are cut to a set number of lines, and
 * only then is the row clickable. Clicking expands or collapses the row and asks the owning
 * ClearranceStragyCtrl to shift the rows below. The like button flips local state and sends a
 * request without waiting for a reply.
 */
using UnityEngine;

public class ClearanceStragyItemData {
	
	public int rankeID;
	public int message_id;
	public int level;
	public int vip;
	public int up_count;
	public int leavewords_count;
	public int has_uped;
	public string nick_name;
	public string message;
	public bool isSys;
}



public class ClearranceStragyItemCtrl : MonoBehaviour {
	
	/// <summary>
	/// Like counts above this show as "9999+" in yellow.
	/// </summary>
	private const int MaxUpCountXianShi = 9999;
	
	private ClearanceStragyItemData _data;
	
	public UILabel LV;
	public UILabel nick_name;
	public UILabel message;
	public UILabel up_count;
	public GameObject Best;
	public GameObject VIPAnchor;
	
	public UISprite backGround;
	
	
	/// <summary>
	/// Characters per line and lines shown while collapsed, both used by checkMessage.
	/// </summary>
	public int lineWordNum;
	public int showLinesNum;
	
	
	public UISprite bestSprit;
	public UISprite UpBtn;
	private bool _hasUped;
	/// <summary>
	/// Height added per hidden line, read in Awake from the message label's y scale.
	/// </summary>
	private int changeHeightByLable;
	/// <summary>
	/// Lines hidden while collapsed; expanding grows the row by this many times
	/// changeHeightByLable.
	/// </summary>
	private int _overLineNum;
	private bool _hasOpen;
	
	private ClearranceStragyCtrl _clearCtrl;
	
	public ClearanceStragyItemData GetCurrData{
		get{ return _data;}
	}
	// Use this for initialization
	void Awake () {
		// Clicks start disabled; checkMessage enables them only for truncated messages.
		Best.SetActive(false);
		setClkEnble(false);
		changeHeightByLable = (int)message.transform.localScale.y;
	}
	
	public static GameObject initItem(GameObject anchor , ClearanceStragyItemData data,ClearranceStragyCtrl clearCtrl){
		GameObject go = Resources.Load("ScenePrefabs/Common/ClearanceStrategyItem") as GameObject;
		
		go = Instantiate(go) as GameObject;
		go.transform.parent = anchor.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);
		// The "#0000" format pads rank ids to four digits, e.g. 7 becomes "0007", so names compare
		// in rank order as strings.
		go.transform.name = "ClearanceItem" + data.rankeID.ToString("#0000");
		Common.AddDepthOfChilds(go,700);
		go.GetComponent<ClearranceStragyItemCtrl>().setData(data,clearCtrl);
		return go;
	}
	
	public void setData(ClearanceStragyItemData data , ClearranceStragyCtrl clearCtrl){
		_data = data;
		_clearCtrl = clearCtrl;
		LV.text = Strings._(Strings.TongguanLiuYanLV).Replace("#",data.level.ToString());
		nick_name.text = data.nick_name;
		checkMessage(data);
		checkHasUped (data);
		if(!_data.isSys){
			VipLvCtrl.ShowVip(VIPAnchor.transform,710,false,data.vip);
		}else{
			VIPAnchor.SetActive(false);
		}
		
		Best.SetActive (false);
		checkBest(data);
	}
	
	/// <summary>
	/// With data, the like state comes from has_uped, where nonzero means liked; with null, the
	/// current _hasUped is kept. When isOnClkUp is set, the count moves by one to match the new
	/// state.
	/// </summary>
	private void checkHasUped(ClearanceStragyItemData data = null , bool isOnClkUp = false){
		if ( data != null) {
			if(data.has_uped == 0){
				_hasUped = false;
			}else{
				_hasUped = true;	
			}
		}		
		
		if(_hasUped){
			UpBtn.color = Color.yellow;
			if(isOnClkUp){
				_data.up_count ++;
			}
		}else{
			UpBtn.color = Color.white;
			if(isOnClkUp){
				_data.up_count --;
			}
		}
		checkUpCount (_data);
	}
	
	private void checkBest(ClearanceStragyItemData data){
		int bestIdIndex = int.Parse (ConfigSystem.GetInstance().GetParamByKey("show_leavewords_count_best"));
		// Example: with show_leavewords_count_best at 3, rank ids 0 to 4 get the best badge. A
		// system message then swaps in its own sprite and replaces the name and level texts.
		if(data.rankeID < bestIdIndex+2){
			bestSprit.spriteName = "particulars_best";
			Best.SetActive(true);
		}
		
		if(data.isSys){
			bestSprit.spriteName = "particulars_Telvarel";
			Best.SetActive(true);
			nick_name.text = Strings._(Strings.XiTong);
			LV.text = Strings._(Strings.TongGuanStragy);
		}
	}
	
	private void checkUpCount(ClearanceStragyItemData data){
		if(data.up_count > MaxUpCountXianShi){
			up_count.text = MaxUpCountXianShi.ToString() + "+";
			up_count.color = Color.yellow;
		}else{
			up_count.text = data.up_count.ToString();
		}
	}
	
	private void checkMessage(ClearanceStragyItemData data){
		// For system messages the color markup is stripped before counting. Example: lineWordNum
		// 20, showLinesNum 3 and a 70 character message give 70/20+1 = 4 lines, so the text is cut
		// to 60 characters plus dots and one line is hidden.
		int wordLength = data.message.Length;
		if(data.isSys){
			string strMessageWithoutColor = data.message;
			strMessageWithoutColor = strMessageWithoutColor.Replace(Strings._(Strings.TongGuanStragyColor),string.Empty);
			strMessageWithoutColor = strMessageWithoutColor.Replace("[-]",string.Empty);
			wordLength = strMessageWithoutColor.Length;
		}
		message.text  = string.Empty;
		int dataLines = wordLength/lineWordNum + 1;
		int offestLines = dataLines - showLinesNum;
		if( dataLines > showLinesNum ){
			setClkEnble(true);
			
			_overLineNum = offestLines;
			string lastChar = "........";
			for(int i = 0 ; i<lineWordNum*showLinesNum; i++){
				if(data.message[i].Equals("\n")){
					showLinesNum --;
					_overLineNum++;
				}
			}
			
			if(data.isSys){
				_overLineNum++;
			}
			
			message.text = data.message.Substring(0,lineWordNum*showLinesNum) + lastChar ;
		}else{
			message.text = data.message;
		}
	}
	
	/// <summary>
	/// 点赞消息
	/// </summary>
	public void OnClkUp(){
		// Sends the like toggle as "levelId,envType,messageId" and flips the local state at once,
		// with no reply handling.
		string strdata = LevelModel.CurrentLevel.Id.ToString () + ","
			+ LevelModel.EnvirType.ToString () + "," + _data.message_id.ToString();
		DataHelper.GetInstance ().RequestCommonWithoutBack (CommonReqType.TongGuanDianZhan, strdata);
		_hasUped = !_hasUped;
		checkHasUped (null,true);
	}
	
	private void setClkEnble(bool canClk){
		GetComponent<UIButtonMessage>().enabled = canClk;
		GetComponent<UIButtonSound>().enabled = canClk;
	}
	
	/// <summary>
	/// 消息详情
	/// </summary>
	private void OnClkItemDetail(){
		Vector3 oldSize = backGround.transform.localScale;
		if(!_hasOpen){
			// Expanding grows the background by the hidden lines and shows the full text.
			// Collapsing recomputes the truncated text and shrinks the background by the same
			// amount. Both tell the parent to shift the rows from this row's rank id on.
			backGround.transform.localScale = new Vector3(oldSize.x,oldSize.y + _overLineNum*changeHeightByLable,oldSize.z);
			message.text = _data.message;
			_clearCtrl.reposition(_overLineNum*changeHeightByLable,_data.rankeID,true);
			_hasOpen = true;
		}else{
			checkMessage(_data);
			backGround.transform.localScale = new Vector3(oldSize.x,oldSize.y - _overLineNum*changeHeightByLable,oldSize.z);
			_clearCtrl.reposition(_overLineNum*changeHeightByLable,_data.rankeID,false);
			_hasOpen = false;
		}
	}
	
	/// <summary>
	/// Collapses an expanded row; a collapsed row is left as it is.
	/// </summary>
	public void OnCombine(){
		if(!_hasOpen){ return;}
		Vector3 oldSize = backGround.transform.localScale;
		checkMessage(_data);
		backGround.transform.localScale = new Vector3(oldSize.x,oldSize.y - _overLineNum*changeHeightByLable,oldSize.z);
		_clearCtrl.reposition(_overLineNum*changeHeightByLable,_data.rankeID,false);
		_hasOpen = false;
	}
}
