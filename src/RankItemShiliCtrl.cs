/*
 * Shows one row of a faction ranking and lets a player who is in no faction apply to the listed
 * faction or withdraw that application. Show instantiates the prefab and assigns RankData, whose
 * setter redraws the row. The apply button calls the server; on success the callback flips
 * hasApply on the shared ShiliRankModel and relabels the button. That flag is the row's only
 * application state.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankItemShiliCtrl : MonoBehaviour
{

	public GameObject flag;
	public UILabel nameLabel;
	public UILabel lvLabel;
	public UILabel memberCount;//shiliguanzhiComfirm【势力成员】：
	public UILabel peopleOrGongXian;//miaoshu shili2【累计势力贡献】：4030
	public UILabel rankLabel;//排名第几
	public UISprite No1SPrite;
	public GameObject btnRequestAddShili;
	public UILabel btnLabel;
	
	public RankController parentCtrl;
	private ShiliRankModel _rankData;
	
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// Same steps as RankItemCtroller.ShowItem, using the faction prefab. RankData is assigned
	/// last, so the first refresh sees parentCtrl.
	/// </summary>
	public static RankItemShiliCtrl Show( ShiliRankModel data, Transform anchor, RankController parCtrl)
	{
		string prefabResPath = string.Empty;
		prefabResPath = "ScenePrefabs/Rank/RankItemShiliGongXian";
		
		GameObject prefabObj = Instantiate(Resources.Load(prefabResPath)) as GameObject;
		Transform objTransform = prefabObj.transform;
		prefabObj.name = "RankItem" + data.Rank.ToString("0000");
		objTransform.parent = anchor ;
		objTransform.localPosition = Vector3.zero;
		objTransform.localScale = Vector3.one;
		
		RankItemShiliCtrl ctrl = prefabObj.GetComponent<RankItemShiliCtrl>();
		ctrl.parentCtrl = parCtrl;
		ctrl.RankData = data;
		
		return ctrl;
	}
	
	public ShiliRankModel RankData
	{
		get
		{
			return _rankData; 
		}
		
		set 
		{
			_rankData = value;
			refreshUI();
		}
		
	}
	
	void refreshUI()
	{
		
		// The flag texture path is built from shiliFlagName.
		TextureLoader.BeginLoad(flag , "ShiLi/ShiLiFlag/" + _rankData.shiliFlagName + ".png");
		
		//默认红背景的颜色
		nameLabel.color = new Color(157 ,161, 173);
		lvLabel.color = new Color(157 ,161, 173);
		No1SPrite.color = new Color(157 ,161, 173);
		
		
		//排名
		if(_rankData.Rank < 4)
		{
			if(_rankData.Rank == 1)
			{
				No1SPrite.spriteName = "rank_no1";
			}
			else if(_rankData.Rank == 2)
			{
				No1SPrite.spriteName = "rank_no2";
			}
			else
			{
				No1SPrite.spriteName = "rank_no3";
			}
			
			nameLabel.color = new Color(131f/255f, 1, 1);
			lvLabel.color = new Color(131f/255f, 1, 1);
			
			memberCount.text =Strings._(Strings.ShiLiMember).Replace("#", 
				"[83FFFF]"+_rankData.currMemberCount +"[-]/"+_rankData.maxMemberCount);
			// Shows total contribution when rankType is ShiliGongXian and total people otherwise;
			// both put RankValue in place of #.
			peopleOrGongXian.text = _rankData.rankType == RankTypeName.ShiliGongXian ? Strings._(Strings.TotalGongXian).Replace("#", "[83FFFF]" + _rankData.RankValue + "[-]") : Strings._(Strings.TotalPeople).Replace("#", "[83FFFF]" + _rankData.RankValue + "[-]");
		}
		else
		{
			No1SPrite.spriteName = "rank_no4";
			memberCount.text =Strings._(Strings.ShiLiMember).Replace("#", _rankData.currMemberCount +"/"+_rankData.maxMemberCount);
			peopleOrGongXian.text = _rankData.rankType == RankTypeName.ShiliGongXian ? Strings._(Strings.TotalGongXian).Replace("#", _rankData.RankValue + "") : Strings._(Strings.TotalPeople).Replace("#", _rankData.RankValue + "");
		}
		rankLabel.text = _rankData.Rank.ToString();
		//判定是否为本势力
		if(_rankData.shiliId == int.Parse(RoleData.Own().sParamShiLiId ))
		{
			nameLabel.color = new Color(156f/255f, 1, 131f/255f);
			lvLabel.color = new Color(156f/255f, 1, 131f/255f);
		}
		
		nameLabel.text = _rankData.Name ;
		lvLabel.text = _rankData.shiliLv.ToString();
		
		// The apply button appears only while the player's sParamShiLiId is "0".
		if(RoleData.Own().sParamShiLiId != "0")
		{
			btnRequestAddShili.SetActive(false);
		}else{
			btnRequestAddShili.SetActive(true);
			setApplyBtnLabel();
		}
	}
	/// <summary>
	/// The same button both applies and cancels. Its label is CancelApply when hasApply is set and
	/// the ApplySuccess string otherwise.
	/// </summary>
	void setApplyBtnLabel()
	{
		if(_rankData.hasApply)//已经申请过了，那么再点一下就是取消申请
		{
			btnLabel.text = Strings._(Strings.CancelApply);
		}
		else{
			btnLabel.text = Strings._(Strings.ApplySuccess);
		}
	}
	void OnClickRequestAddShili()
	{
		// When needOpenByLv(35) returns false, nothing is sent.
		if(!LevelOpenSystem.needOpenByLv(35))
		{
			return;
		}
		
		// One request toggles the application for this faction id. The callback changes hasApply
		// only on result 0 (set) and 1000 (cleared); every other code leaves the flag as it was.
		DataHelper.GetInstance().RequestCommon(CommonReqType.ApplyEnterOrCancelShiLi, false , _rankData.shiliId.ToString(), 
			delegate (ushort msgID, ushort subID, Dictionary<string,object> rst){
			int req_result = int.Parse(rst["result_out"].ToString());
			if(req_result == 0)//申请成功
			{
				_rankData.hasApply = true;
				setApplyBtnLabel();
				
			}else if(req_result == 1)//如果自己没有提交势力申请，那么自动跳转到自己的势力申请界面去
			{
				App.Forward(Scenes.ShiLiManage);
				
			}else if(req_result == 1000)//取消申请成功
			{
				_rankData.hasApply = false;
				setApplyBtnLabel();
				
			}else if(req_result == 1001)//1001是申请不成功
			{
				AlertManager.ShowMini(Strings._(Strings.ApplyShiLiFailed));
			}else if(req_result == 1002)//申请势力失败
			{
				AlertManager.ShowModal(Strings._(Strings.CreateShiLiFailed), delegate {
					App.Forward(Scenes.ShiLiManage);
				}, "Default", true);
			}else if(req_result == 1003)//时间没有到
			{
				// The server's timeinterval text replaces #, and line breaks are removed from the
				// whole message.
				string tm = rst["timeinterval"].ToString();
				AlertManager.ShowMini(Strings._(Strings.NotReachApplyTime).Replace("#", tm).Replace("\n", string.Empty));
			}else if(req_result == 1004)
			{
				AlertManager.ShowMini(Strings._(Strings.ShiLiFullMember));
			}
				
		} ,
			null , true);
	}
}
