/*
 * Shows one day of the faction sign-in calendar. ShiLiSignCommonData holds the day-wide server
 * state and ShiLiSignItemDta one day's target and awards. Show instantiates the row, InitData
 * stores both, and refreshUI fills the labels and award grid before SetBtnStatus derives the
 * button state from them. OnClickReceive uses that state to choose between a sign request and an
 * award claim, updating _commonData from the reply and redrawing.
 */
using UnityEngine;
using System.Collections.Generic;
public class ShiLiSignCommonData{
	/// <summary>
	/// 今天是第几天
	/// </summary>
	public int currdayIndex;
	/// <summary>
	/// 今天有没有签过
	/// </summary>
	public bool hasSignToday;
	/// <summary>
	/// 今天已签到了几个
	/// </summary>
	public int todayHasSignCount;
	/// <summary>
	/// 今天是否已经领取
	/// </summary>
	public bool hasReceiveAwardToday;

	public ShiLiSignCommonData(int currdayIndex,bool hasSignToday, int todayHasSignCount, bool hasReceiveAwardToday){
		this.currdayIndex = currdayIndex;
		this.hasSignToday = hasSignToday;
		this.todayHasSignCount = todayHasSignCount;
		this.hasReceiveAwardToday = hasReceiveAwardToday;
	}
}

public class ShiLiSignItemDta{
	/// <summary>
	/// 第几天
	/// </summary>
	public int dayIndex;
	/// <summary>
	/// 要签到几次
	/// </summary>
	public int needSignCount;
	/// <summary>
	/// 当前的签到天的数据信息
	/// </summary>
	public List<AwardData>awards;
	
	public ShiLiSignItemDta(int dayIndex, int needSignCount,List<AwardData> awards){
		this.dayIndex = dayIndex;
		this.needSignCount = needSignCount;
		this.awards=awards;
	}
}
public class ShiliSignItemCtrl : MonoBehaviour {
	/// <summary>
	/// 文字提示
	/// </summary>
	public UILabel tip;
	/// <summary>
	/// 签到多少次提示
	/// </summary>
	public UILabel tip2;
	/// <summary>
	/// 奖励容器
	/// </summary>
	public GameObject awardAnchor;
	/// <summary>
	/// 签到按钮
	/// </summary>
	public GameObject btnSign;
	/// <summary>
	/// 亮着的状态
	/// </summary>
	public GameObject btnBg;
	/// <summary>
	/// 灰色的状态
	/// </summary>
	public GameObject btnBgGray;
	/// <summary>
	/// 文字
	/// </summary>
	public UILabel btnLabel;
	/// <summary>
	/// 服务器端传送过来的每个item的数据信息
	/// </summary>
	private ShiLiSignItemDta _data;
	/// <summary>
	/// 服务器端传送过来的公共数据
	/// </summary>
	private ShiLiSignCommonData _commonData;
	/// <summary>
	/// 自己的按钮状态
	/// </summary>
	private btnStatus _currBtnStatus;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 展示
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="commonData">Common data.</param>
	/// <param name="data">Data.</param>
	/// <param name="addDepth">Add depth.</param>
	public static void Show(Transform parent,ShiLiSignCommonData commonData, ShiLiSignItemDta data, int addDepth){
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliSignItem")) ;
		// The day is zero-padded to four digits, so day 3 gives "signItem0003" and names compare
		// in day order.
		go.name = "signItem"+data.dayIndex.ToString("#0000");
		Transform goTransform = go.transform;
		goTransform.parent = parent;
		goTransform.localPosition = Vector3.zero;
		goTransform.localScale = Vector3.one;
		Common.AddDepthOfChilds(go,addDepth);
		ShiliSignItemCtrl ctrl = go.GetComponent<ShiliSignItemCtrl>();
		ctrl.InitData(commonData,data);
	}

	private void InitData(ShiLiSignCommonData commonData,ShiLiSignItemDta data){
		this._data = data;
		this._commonData = commonData;
		refreshUI();
	}

	/// <summary>
	/// 刷新界面
	/// </summary>
	private void refreshUI(){
		
		tip.text = Strings._(Strings.ShiLiSignTitle).Replace("#",_data.dayIndex.ToString());
		//今天签了多少
		if(_commonData.currdayIndex == _data.dayIndex){
			int cunt = _commonData.todayHasSignCount;
			string todayCountStr = cunt.ToString();
			//大于设定的个数显示颜色不一样
			if(cunt >= _data.needSignCount){
				todayCountStr = "[ADFF94]"+_data.needSignCount+"[-]";
			}else{
				todayCountStr = "[FF7562]"+todayCountStr+"[-]";
			}
			tip2.text = Strings._(Strings.ShiLiSignCount).Replace("#",todayCountStr).Replace("@","[FFC470]"+_data.needSignCount.ToString()+"[-]");
		}else{
			tip2.text = string.Empty;
		}
		// Awards are laid out at the highest depth among this row's children.
		int depth = Common.GetMaxDepthOfChilds(this.gameObject);
		//奖励情况
		AwardItemUICtrl.ShowGrid(_data.awards,awardAnchor,6,105,70,depth,0.8f,false);
		SetBtnStatus();
	}

	/// <summary>
	/// 设置按钮的状态
	/// </summary>
	private void SetBtnStatus(){
		int currDayIndex = _commonData.currdayIndex;
		int todayHasSignCount = _commonData.todayHasSignCount;
		int myNeedCount = _data.needSignCount;
		int myDayIndex = _data.dayIndex;
		bool hasSignToday = _commonData.hasSignToday;
		bool hasReceiveAwardToday = _commonData.hasReceiveAwardToday;
		//如果当前的日期大于改条，说明当日已领取
		if(currDayIndex > myDayIndex){
			hasReceiveAwardToday = true;
		}
		// Order of checks: future day, then received, then target met, then signed or not; for
		// example today is day 3 with 2 of 5 signs and hasSignToday true gives HasSign, grayed.
		if(myDayIndex > currDayIndex){
			_currBtnStatus = btnStatus.TimeNotOn;
			setBtnUI(true,Strings._(Strings.TimeNotOn));
		}else{
			//如果该天已领取
			if(hasReceiveAwardToday){
				_currBtnStatus = btnStatus.HasReceive;
				setBtnUI(true,Strings._(Strings.HasReceive));
			}else{
				//如果今日签到已满
				if(todayHasSignCount >= myNeedCount){
					_currBtnStatus = btnStatus.CanReceive;
					setBtnUI(false,Strings._(Strings.Get));
				}else{
					if(todayHasSignCount < myNeedCount && !hasSignToday){
						_currBtnStatus = btnStatus.CanSign;
						setBtnUI(false,Strings._(Strings.Sign));
					}else if(todayHasSignCount < myNeedCount && hasSignToday){
						_currBtnStatus = btnStatus.HasSign;
						setBtnUI(true,Strings._(Strings.HasSign));
					}
				}
			}
		}

	}

	/// <summary>
	/// 设置按钮状态
	/// </summary>
	/// <param name="isGray">If set to <c>true</c> is gray.</param>
	/// <param name="labelText">Label text.</param>
	private void setBtnUI(bool isGray, string labelText){
		// Only the gray layer is toggled; btnBg is left as it is.
		btnBgGray.SetActive(isGray);
		btnLabel.text = labelText;
	}

	/// <summary>
	/// 点击领取
	/// </summary>
	private void OnClickReceive(){
		//状态为能签到或已签到时请求签到
		if(_currBtnStatus == btnStatus.CanSign||_currBtnStatus == btnStatus.HasSign)
		{
			// HasSign also sends the request; a 1002 reply then only sets hasSignToday and shows a
			// message.
			DataHelper.GetInstance().RequestCommon(CommonReqType.ShiliSign,false,string.Empty,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
				int result = int.Parse(rst["result_out"].ToString());
				//今天已签到几次
				if(rst.ContainsKey("TodaySignCount")){
					int todayCount = int.Parse(rst["TodaySignCount"].ToString());
					_commonData.todayHasSignCount = todayCount;
				}
				if(result == 0){
					_commonData.hasSignToday = true;
					if(_commonData.todayHasSignCount >= _data.needSignCount){
						AlertManager.ShowMini(Strings._(Strings.ShiLiSignTip3));
					}else{
						AlertManager.ShowMini(Strings._(Strings.ShiLiSignTip2));
					}
				}else{
					// 1001 and 1002 return without redrawing; other non-zero codes fall through to
					// refreshUI.
					if(result == 1001){
						AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed8));
						return;
					}else if(result == 1002){
						_commonData.hasSignToday = true;
						AlertManager.ShowMini(Strings._(Strings.ShiLiSignTip4));
						return;
					}
				}
				//刷新界面
				refreshUI();
			}, null);
		}else if(_currBtnStatus == btnStatus.CanReceive){
			
			// The flag is set before the claim and cleared when the reply arrives.
			NetLoading.needShowAwardsDialog = true;
			DataHelper.GetInstance().RequestCommon(CommonReqType.ShiliSignGetAward,false,string.Empty,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
				NetLoading.needShowAwardsDialog = false;
				int result = int.Parse(rst["result_out"].ToString());
				// Result 0 marks the day received, so the redraw shows HasReceive; 1001 to 1003
				// show a message and skip the redraw.
				if(result == 0){
					_commonData.hasReceiveAwardToday = true;
				}else{
					if(result == 1001){
						AlertManager.ShowMini(Strings._(Strings.ShiliSupportFailed8));
						return;
					}else if(result == 1002){
						AlertManager.ShowMini(Strings._(Strings.Err)+result);
						return;
					}else if(result == 1003){
						AlertManager.ShowMini(Strings._(Strings.HasReceive));
						return;
					}
				}
				//刷新界面
				refreshUI();
			}, null);
		}else if(_currBtnStatus == btnStatus.TimeNotOn){
			AlertManager.ShowMini(Strings._(Strings.TimeNotOn));
		}else if(_currBtnStatus == btnStatus.HasReceive){
			AlertManager.ShowMini(Strings._(Strings.HasReceive));
		}
	}

	/// <summary>
	/// Values start at 1, so the default 0 of _currBtnStatus matches none of them and a click
	/// before SetBtnStatus has run does nothing.
	/// </summary>
	private enum btnStatus{
		/// <summary>
		/// 可以签到
		/// </summary>
		CanSign = 1,
		/// <summary>
		/// 已签到
		/// </summary>
		HasSign = 2,
		/// <summary>
		/// 可领取
		/// </summary>
		CanReceive = 3,
		/// <summary>
		/// 时机还没到哦
		/// </summary>
		TimeNotOn = 4,
		/// <summary>
		/// 当天已经领取过了
		/// </summary>
		HasReceive = 5,
	}
}
