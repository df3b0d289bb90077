/*
 * Builds the faction management panel. Show instantiates the prefab under an anchor, and Awake
 * reads the declaration and announcement length limits from config and labels the inputs.
 * requestAndGetData then fetches every post from the server and hands the parsed rows to initUI,
 * which creates one item per post and records appointed players, plus the local player, in
 * _currManagers. RequestAllMembers loads and sorts the roster once, and MembersAfterFilter keeps
 * in allMemberInfoCanBeChoose only members missing from _currManagers. Item controls call
 * ChangeCurrManagers after an appointment changes so that list is recomputed, while each text
 * field is checked and sent by its own confirm handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiliNZ_ManageCtrl : MonoBehaviour {
	/// <summary>
	/// item位置
	/// </summary>
	public Transform itemAnchor;
	/// <summary>
	/// 宣言输入
	/// </summary>
	public UIInput announce;
	/// <summary>
	/// 宣言字样
	/// </summary>
	public UILabel announceTitle;
	/// <summary>
	/// 系统规定字数上限提示
	/// </summary>
	public UILabel announceRuleTip;
	/// <summary>
	/// 确认修改按钮文字
	/// </summary>
	public UILabel btnConfirmLabel;
	/// <summary>
	/// 公告字样
	/// </summary>
	public UILabel GongGaoTitle;
	/// <summary>
	/// 公告输入
	/// </summary>
	public UIInput Gonggao;
	/// <summary>
	/// 确认修改按钮文字
	/// </summary>
	public UILabel btnConfirmLabel2;
	/// <summary>
	/// 系统规定字数上限提示
	/// </summary>
	public UILabel GongGaoRuleTip;
	/// <summary>
	/// 父控制器
	/// </summary>
	private ShiLiNeiZhengCtrl _parentCtrl;
	/// <summary>
	/// 任命内容,玩家ID为key 成员信息的字典
	/// </summary>
	private Dictionary<int,ShiLiMemBerInfo> _currManagers;
	/// <summary>
	/// 所有的名册内成员信息
	/// </summary>
	public List<ShiLiMemBerInfo> allMemberInfo;
	/// <summary>
	/// 当前宣言
	/// </summary>
	private string _currAnnounce;
	/// <summary>
	/// 当前的公告
	/// </summary>
	private string _currGongGao;
	/// <summary>
	/// 公告最大输入字符个数
	/// </summary>
	private int _gonggaoMaxCount = 252;
	/// <summary>
	/// 公告超出总数后的提示
	/// </summary>
	private string _gonggaoCountTip =string.Empty;
	/// <summary>
	/// 宣言输入字符总数
	/// </summary>
	private int _xuanyanMaxCount = 56;
	/// <summary>
	/// 宣言超出总数后的提示
	/// </summary>
	private string _xuanyanCountTip =string.Empty;
	/// <summary>
	/// 筛选后，可以被选择的成员
	/// </summary>
	public List<ShiLiMemBerInfo> allMemberInfoCanBeChoose = new List<ShiLiMemBerInfo>();
	
	/// <summary>
	/// 初始化值
	/// </summary>
	private void initAwake(){
		/*************配置字符数上限**********************/
		string gonggaoStr = ConfigSystem.GetInstance().GetParamByKey("ShiliGongGaoLength");
		// Without the config value, maxChars isn't set by this code, the length check falls back
		// to the field default of 252, and the tip uses a generic rule text instead.
		if (!string.IsNullOrEmpty(gonggaoStr)) {
			_gonggaoMaxCount = int.Parse(gonggaoStr);
			Gonggao.maxChars = _gonggaoMaxCount;
			string gonggaoTitle = Strings._(Strings.ShiliGongGaoTitle);
			// # takes the field title, @ the limit and $ half of it, so a limit of 252 fills in
			// 252 and 126.
			_gonggaoCountTip = Strings._(Strings.InputStringIsTooLongTip)
				.Replace("#",gonggaoTitle).Replace("@",_gonggaoMaxCount.ToString()).Replace("$",(_gonggaoMaxCount/2).ToString());
		
		}else{
			//以免为空的情况
			_gonggaoCountTip =  Strings._(Strings.ShiliNameRuleTip);
		}
		
		// Same pattern for the declaration: a limit of 56 fills in 56 and 28, and a missing value
		// keeps the default of 56 for the check.
		string xuanyanStr = ConfigSystem.GetInstance().GetParamByKey("ShiliXuanYanLength");
		if(!string.IsNullOrEmpty(xuanyanStr)){
			_xuanyanMaxCount = int.Parse(xuanyanStr);
			announce.maxChars = _xuanyanMaxCount;
			string announceTitle = Strings._(Strings.ShiliXuanYanTitle);
			_xuanyanCountTip = Strings._(Strings.InputStringIsTooLongTip)
				.Replace("#",announceTitle).Replace("@",_xuanyanMaxCount.ToString()).Replace("$",(_xuanyanMaxCount/2).ToString());
			
		}else{
			//以免为空的情况
			_xuanyanCountTip =  Strings._(Strings.ShiliNameRuleTip);
		}
		/************宣言************************/
		announceTitle.text = Strings._(Strings.AnnounceTitle);
		GongGaoTitle.text = Strings._(Strings.ShiLiGongGaoTitle);
		announceRuleTip.text = "("+_xuanyanCountTip+")";
		GongGaoRuleTip.text = "("+_gonggaoCountTip+")";
		
		btnConfirmLabel.text = Strings._(Strings.ConfirmChange);
		btnConfirmLabel2.text = Strings._(Strings.ConfirmChange);
	}

	/// <summary>
	/// For an active prefab Unity runs Awake inside Instantiate, so limits and labels are in place
	/// before Show calls init and requestAndGetData.
	/// </summary>
	void Awake(){
		initAwake();
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 打开界面
	/// </summary>
	/// <param name="anchor">Anchor.</param>
	public static void Show(ShiLiNeiZhengCtrl parentCtrl, Transform anchor){
		// The prefab is loaded from Resources and placed under the anchor with unit scale and zero
		// local position so it sits at the anchor's origin.
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliNZ_Manage")) ;
		Transform goTransform = go.transform;
		goTransform.parent = anchor;
		goTransform.localScale = Vector3.one;
		goTransform.localPosition = Vector3.zero;
		ShiliNZ_ManageCtrl ctrl = go.GetComponent<ShiliNZ_ManageCtrl>();
		// init has to come before requestAndGetData, because the reply handler calls
		// _parentCtrl.SetBtnsStatus.
		ctrl.init(parentCtrl);
		ctrl.requestAndGetData();
	}

	private void init(ShiLiNeiZhengCtrl parentCtrl){
		this._parentCtrl = parentCtrl;
	}

	/// <summary>
	/// 初始化界面
	/// </summary>
	/// <param name="datas">官职信息</param>
	/// <param name="announceText">宣言信息.</param>
	/// <param name="GongGaoText">公告信息.</param>
	private void initUI(List<ShiliNzManageItemData> datas, string announceText,string GongGaoText){
		//创建各个指定官职的行
		_currManagers = new Dictionary<int, ShiLiMemBerInfo>();
		//先放个自己
		_currManagers.Add(RoleData.Own().PlayerID,null);
		// Every post gets one row whether vacant or filled; the grid is flagged to reposition
		// after each row is added.
		UIGrid itemGrid = this.itemAnchor.GetComponent<UIGrid>();
		for(int i = 0 ; i < datas.Count; i++){
			ShiliNzManageItemData itemData = datas[i];
			if(itemData.hasBeenSet){
				// A player already in the set (the local player, or one holding two posts) is kept once.
				if(!_currManagers.ContainsKey(itemData.memberInfo.playerId)){
					_currManagers.Add(itemData.memberInfo.playerId,itemData.memberInfo);
				}
			}
			ShiLiNZManageItemCtrl.Show(this, itemAnchor,itemData,i);
			itemGrid.repositionNow = true;
		}
		//初始化宣言文字部分
		this.announce.text = announceText;
		this.Gonggao.text = GongGaoText;
		// The loaded texts become the baseline the check methods compare against, so sending them
		// back unchanged is refused.
		this._currAnnounce = announceText;
		this._currGongGao = GongGaoText;
	}

	/// <summary>
	/// 从服务端获取并初始化界面
	/// </summary>
	private void requestAndGetData(){
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestAllManageJob,false,string.Empty,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			// headdef is a comma list: the first two parts are the face and head pictures, the
			// third is a management level passed to the parent for its buttons; for example
			// "a,b,3" resets the pictures to a and b and passes level 3.
			if(rst.ContainsKey("headdef")){
				string headIcon = rst["headdef"].ToString();
				string[] headInfos = headIcon.Split(',');
				if(headInfos.Length > 1){
					string facepic = headInfos[0];
					string headpic = headInfos[1];
					RoleData.Own().ResetShiLiInfo(facepic,headpic);
				}
				if(headInfos.Length > 2){
					int manageLevel = int.Parse(headInfos[2]);
					this._parentCtrl.SetBtnsStatus(manageLevel);
				}
			}
			//宣言
			string announce = rst["notice"].ToString();
			string gonggao = rst["announcement"].ToString();
			// guanzhi maps a post-type key, parsed as the manager type, to a flat list holding 14
			// values per post.
			Dictionary<string, object> datasDic = rst["guanzhi"] as Dictionary<string, object>;
			List<ShiliNzManageItemData> datas = new List<ShiliNzManageItemData>();
			foreach(var manageTypeKey in datasDic){
				List<object> infos = manageTypeKey.Value as List<object>;
				// A list whose length isn't a multiple of 14 is skipped entirely; an empty list
				// passes but adds nothing, and 28 values give two posts.
				if(infos != null && infos.Count%14 == 0 ){
					int managerType = int.Parse(manageTypeKey.Key);
					//14条一组数据
					int i = 0;
					while(i < infos.Count){
						// i advances once per field, so each pass of the loop consumes exactly one
						// 14-value record in this fixed order.
						int jobId = int.Parse(infos[i++].ToString());
						string jobName = infos[i++].ToString();
						int playerId = int.Parse(infos[i++].ToString());
						int worldBattlePlayerId = int.Parse(infos[i++].ToString());
						string name = infos[i++].ToString();
						int lv = int.Parse(infos[i++].ToString());
						int gongXian = int.Parse(infos[i++].ToString());
						string facePic = infos[i++].ToString();
						string title = infos[i++].ToString();
						string job = infos[i++].ToString();
						int vipLv = int.Parse(infos[i++].ToString());
						int faceId = int.Parse(infos[i++].ToString());
						int totalGongXian = int.Parse(infos[i++].ToString());
						int manageJobGrade = int.Parse(infos[i++].ToString());
						// Player id 0 marks a vacant post with no member and hasBeenSet false; a
						// filled post gets a member with zero head and border ids and both flags
						// false, as this reply doesn't carry them.
						if(playerId == 0){
							ShiliNzManageItemData itemData = new ShiliNzManageItemData(title,jobName,jobId,managerType,null,false);
							datas.Add(itemData);
						}else{
							ShiLiMemBerInfo memberInfo = new ShiLiMemBerInfo(playerId, totalGongXian, faceId, vipLv, manageJobGrade, 0, 0, facePic, gongXian, lv, false, false, job, name, worldBattlePlayerId);
							ShiliNzManageItemData itemData = new ShiliNzManageItemData(title,jobName,jobId,managerType,memberInfo,true);
							datas.Add(itemData);
						}
					}
				}
			}
			initUI(datas,announce,gonggao);
		}, null);
	}

	/// <summary>
	/// 检查是否有有效文字
	/// </summary>
	/// <returns><c>true</c>, if announce words was checked, <c>false</c> otherwise.</returns>
	private bool checkAnnounceWords(){
		//去掉空格
		string currAnnounce = this.announce.text;
		// The cleaned text is written back into the input, so OnClickModiFyInfo reads and sends
		// the normalized text after this check.
		currAnnounce = Common.ReplaceSpecialChars(currAnnounce);
		currAnnounce = Common.ChangeOffString(currAnnounce);
		this.announce.text = currAnnounce;
		//如果没修改则不让改
		if(currAnnounce.Equals(_currAnnounce)){
			// An unchanged declaration is refused with a message and no request is made.
			AlertManager.ShowMini(Strings._(Strings.ModidyShiLiInfoTip));
			return false;
		}
		//如果字数过多则不让改
		if(Common.GetLengthDistinguishEnglish(currAnnounce)>_xuanyanMaxCount)
		{
			
			// Length is measured with Common.GetLengthDistinguishEnglish against the configured
			// limit, not with the raw string length.
			AlertManager.ShowMini(_xuanyanCountTip);
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Same steps as checkAnnounceWords, applied to the announcement with its own baseline, limit
	/// and tip.
	/// </summary>
	private bool checkGongGaoWords(){
		//去掉空格
		string currGongGao = this.Gonggao.text;
		currGongGao = Common.ReplaceSpecialChars(currGongGao);
		currGongGao = Common.ChangeOffString(currGongGao);
		this.Gonggao.text = currGongGao;

		
		//如果没修改则不让改
		if(currGongGao.Equals(_currGongGao)){
			AlertManager.ShowMini(Strings._(Strings.ModidyShiLiInfoTip));
			return false;
		}
		//如果字数过多则不让改
		if(Common.GetLengthDistinguishEnglish(currGongGao) > _gonggaoMaxCount){

			AlertManager.ShowMini(_gonggaoCountTip);
			return false;
		}
		return true;
	}

	/// <summary>
	/// //点击修改宣言
	/// </summary>
	private void OnClickModiFyInfo(){
		if(!checkAnnounceWords()){
			return;
		}
		// Read after the check, so it holds the normalized text.
		string newAnnounce = this.announce.text;
		DataHelper.GetInstance().RequestCommon(CommonReqType.UpdateShiliInfo,false,newAnnounce,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			int result = int.Parse(rst["result_out"].ToString());
			// The baseline moves only on result 0; any other result shows nothing and leaves the
			// old baseline, so the same text can be sent again.
			if(result == 0){
				this._currAnnounce = newAnnounce;
				AlertManager.ShowMini(Strings._(Strings.ModidyShiLiInfoSuccess));
			}
		}, null);
	}
	
	/// <summary>
	/// Mirrors OnClickModiFyInfo for the announcement field, sent with its own request type.
	/// </summary>
	private void OnClickModiFyGongGao(){
		if(!checkGongGaoWords()){
			return;
		}
		string newGongGao = this.Gonggao.text;
		DataHelper.GetInstance().RequestCommon(CommonReqType.RequestShiLiGongGao,false,newGongGao,delegate(ushort m, ushort s, Dictionary<string, object> rst) {

			int result = int.Parse(rst["result_out"].ToString());
			if(result == 0){
				this._currGongGao = newGongGao;
				AlertManager.ShowMini(Strings._(Strings.ModidyShiLiInfoSuccess));
			}
		}, null);
	}

	/// <summary>
	/// 筛选后的成员信息
	/// </summary>
	public void MembersAfterFilter(){
		// Before the roster has loaded there is nothing to filter, and allMemberInfoCanBeChoose
		// keeps its current contents.
		if(allMemberInfo == null || allMemberInfo.Count == 0){
			Debug.Log("还没有请求所有成员信息，略过筛选");
			return;
		}
		// Starts from the full roster and removes anyone whose player id is in _currManagers; for
		// example five members with two of them appointed leave three choices.
		List<ShiLiMemBerInfo> alreadyChoose = new List<ShiLiMemBerInfo>();
		allMemberInfoCanBeChoose.Clear();
		allMemberInfoCanBeChoose.AddRange(allMemberInfo);
		for(int i = 0 ; i < allMemberInfo.Count; i++){
			ShiLiMemBerInfo member = allMemberInfo[i];
			if(this._currManagers.ContainsKey(member.playerId)){
				alreadyChoose.Add(member);
			}
		}
		for(int i = 0 ; i < alreadyChoose.Count; i++){
			allMemberInfoCanBeChoose.Remove(alreadyChoose[i]);
		}
	}
	
	/// <summary>
	/// 更改当前的任命记录
	/// </summary>
	/// <param name="oldMember">Old member.</param>
	/// <param name="newMember">New member.</param>
	public void ChangeCurrManagers(ShiLiMemBerInfo oldMember, ShiLiMemBerInfo newMember){
		// Removing the old holder before adding the new one lets a post pass between players; a
		// new player already present isn't added twice, and the choice list is refiltered either
		// way.
		if(oldMember != null && _currManagers.ContainsKey(oldMember.playerId)){//删除之前的任命
			_currManagers.Remove(oldMember.playerId);
		}
		if(newMember != null && !_currManagers.ContainsKey(newMember.playerId)){//多一个任命
			_currManagers.Add(newMember.playerId,newMember);
		}
		MembersAfterFilter();
		
	}

	public delegate void OnGetAllMemberSuccess(List<ShiLiMemBerInfo> members);
	/// <summary>
	/// 从服务器端请求所有成员信息
	/// </summary>
	public void RequestAllMembers(OnGetAllMemberSuccess getMemberSuccess){
		// The list is created before the request is sent, so every later call, even one made while
		// the reply is pending, takes the else branch and gets the current filtered list with no
		// new request.
		if(allMemberInfo == null){
			allMemberInfo = new List<ShiLiMemBerInfo>();
			DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiMember,false,string.Empty,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
				//我的军职等级
				int myManageLevel = int.Parse(rst["PlayerRight"].ToString());
				//成员
				Dictionary<string, object> datasDic = rst["members"] as Dictionary<string, object>;
				foreach(var manageTypeKey in datasDic){
					List<object> infos = manageTypeKey.Value as List<object>;
					if(infos != null){
						// Here the dictionary key is the player id and the records carry no id of
						// their own; a list of the wrong length is logged and skipped.
						int playerId = int.Parse(manageTypeKey.Key);
						if(infos.Count%14 == 0 ){
							int i = 0;
							while(i < infos.Count){
								int worldBattlePlayerId = int.Parse(infos[i++].ToString());
								string name = infos[i++].ToString();
								int lv = int.Parse(infos[i++].ToString());
								int gongXian = int.Parse(infos[i++].ToString());
								string facePic = infos[i++].ToString();
								string job = infos[i++].ToString();
								int faceId = int.Parse(infos[i++].ToString());
								int vipLv = int.Parse(infos[i++].ToString());
								int totalGongXian =  int.Parse(infos[i++].ToString());
								int manageJobGrade = int.Parse(infos[i++].ToString());
								int headBorderId = int.Parse(infos[i++].ToString());
								int borderId = int.Parse(infos[i++].ToString());
								//是否是王
								bool isKing = int.Parse(infos[i++].ToString())==1;
								//是否是本人
								bool isSelf = int.Parse(infos[i++].ToString())==1;
								// The last two fields are read as 0/1 flags for isKing and isSelf.
								ShiLiMemBerInfo memberInfo = new ShiLiMemBerInfo(playerId,totalGongXian,faceId,vipLv,manageJobGrade,headBorderId,borderId,facePic,gongXian,lv,isKing,isSelf,job,name,worldBattlePlayerId);
								allMemberInfo.Add(memberInfo);
							}
						
						}else{
							Debug.LogError("err! GetRecord 个数错误："+infos.Count+" ");
						}
					}
				}
				//职位从高到低进行下排序
				sortMemberList(allMemberInfo);
				// Sorting comes before filtering, so the list handed to the callback keeps rank
				// order.
				MembersAfterFilter();
				if(getMemberSuccess != null){
					getMemberSuccess(this.allMemberInfoCanBeChoose);
				}
			}, null);
		}else{//有时候因为初始化面板没初始化独成员，此处用于弥补漏洞
			if(getMemberSuccess != null){
				getMemberSuccess(this.allMemberInfoCanBeChoose);
			}
		}
	}

	/// <summary>
	/// 排序
	/// </summary>
	/// <param name="datas">Datas.</param>
	private void sortMemberList(List<ShiLiMemBerInfo> datas){
		// Splits members by job grade: 1 first, 2 and above next, anything else last; each group
		// is sorted by total contribution, highest first, and written back into the same list, so
		// grades 0, 3 and 1 come out as 1, 3, 0.
		List<ShiLiMemBerInfo> wangList = new List<ShiLiMemBerInfo>();
		List<ShiLiMemBerInfo> guanzhiList = new List<ShiLiMemBerInfo>();
		List<ShiLiMemBerInfo> normalPlayerList = new List<ShiLiMemBerInfo>();
		for(int i = 0 ; i < datas.Count; i++){
			ShiLiMemBerInfo info = datas[i];
			if(info.manageJobGrade == 1){
				wangList.Add(info);
			}else if(info.manageJobGrade >= 2){
				guanzhiList.Add(info);
			}else{
				normalPlayerList.Add(info);
			}
		}
		wangList.Sort(sortByGongXian);
		guanzhiList.Sort(sortByGongXian);
		normalPlayerList.Sort(sortByGongXian);
		datas.Clear();
		datas.AddRange(wangList);
		datas.AddRange(guanzhiList);
		datas.AddRange(normalPlayerList);
	}
	
	/// <summary>
	/// 根据战功高低进行排行
	/// </summary>
	/// <returns>The by gong xian.</returns>
	/// <param name="a">Member a.</param>
	/// <param name="b">Member b.</param>
	private int sortByGongXian(ShiLiMemBerInfo a , ShiLiMemBerInfo b){
		// Returning -1 when a has more puts larger totals first; equal totals return 0, and
		// List.Sort doesn't keep their original order.
		if(a.totalGongXian > b.totalGongXian){
			return -1;
		}else if(a.totalGongXian < b.totalGongXian){
			return 1;
		}else{
			return 0;
		}
	}

	/// <summary>
	/// 帮助
	/// </summary>
	private void OnClickHelp(){
		HelpCtrl.GetInstance(false,string.Empty,24,1.0f,true);
	}
}
