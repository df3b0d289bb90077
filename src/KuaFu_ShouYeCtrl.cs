/*
 * Builds the home page of the cross-server event screen from a server result cached in
 * App.Session. Show loads the prefab under an anchor and calls Init. Init reads
 * "kuafu_shouyeData", processes its "common" block, marks the stage on the progress bar, and
 * stores the stage and player status in static fields that other screens read. It then hands the
 * result to the one sub-panel that matches the status. Processing the common block also starts a
 * chain of award dialogs: jingcai_award, then ticket_award, then award_get. Each link runs when
 * the previous dialog closes, or at once when its data is absent or empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class KuaFu_ShouYeCtrl : MonoBehaviour {
	
	#region unity editor

	/// <summary>
	/// Stage labels, paired by index with optionProgress in OnCheckThisItem. The label at index 6
	/// belongs to the waiting marker, and its text is set in Awake and in SetProgress.
	/// </summary>
	public UILabel[] optionProcessLabel;
	/// <summary>
	/// SetProgress checks one of these per stage and moves element 6, the waiting marker, to one of
	/// the waitSymbolVecs positions.
	/// </summary>
	public UICheckbox[] optionProgress;
	public Transform dynamicContentAnchor;

	#endregion

	#region properties static readonly
	
	
	#endregion
	
	#region properties static writable-OutSide
	/// <summary>
	/// Set in analysisCommonInfo: false when openTickets is 0, true for any other value.
	/// </summary>
	public static bool IsNeedShowTelvarelCaiSystem;
	public static bool IsNeedShowTelvarelPaiFrame = false;
	#endregion
	
	#region properties normal
	private KuaFuMainCtrl _parentCtrl;
	#endregion
	
	#region properties static readonly
	
	
	#endregion
	
	#region properties static writable-InSide
	/// <summary>
	/// Cast from the server "status" value in requestAndInit. KuaFucardGroupEditCtrl compares it
	/// with NotBaoMing to tell whether the player has signed up.
	/// </summary>
	public  static KFShouYeType PlayerKuaFuCurrStatus;
	/// <summary>
	/// Set before _parentCtrl.SetMainBtnStatus is called, so the parent reads the new stage.
	/// </summary>
	public static KFProGress KuaFuCurrStage;
	
	#endregion
	
	#region properties readonly
	/// <summary>
	/// Holds only the "common" block, not the whole result. OnTelvarelCaiClose and OnTicketClose
	/// read their award keys from it.
	/// </summary>
	private Dictionary<string,object> _rst;
	#endregion
	
	#region properties writable
	/// <summary>
	/// Local positions for the waiting marker. The index runs from 0 for stage 1 up to 5 for stage
	/// 11.
	/// </summary>
	private Vector3[] waitSymbolVecs = new Vector3[]{ new Vector3(55f,0f,0f),new Vector3(165f,0f,0f),new Vector3(275f,0f,0f),
		new Vector3(380f,0f,0f),new Vector3(495f,0f,0f),new Vector3(610f,0f,0f)};
	
	#endregion
	
	#region Unity lifecycle
	
	private void Awake()
	{
		#region 将右侧的几个进程名初始化
		// The comma-separated titles fill labels 0 through Length-2 in order, so the string must
		// have at least that many pieces or the loop throws. The last label gets the waiting text
		// instead.
		string[] arrTitle = Strings._(Strings.KuaFuPeocessTitles,true).Split(new char[]{','});
		for(int i=0;i<optionProcessLabel.Length - 1;i++)
		{
			optionProcessLabel[i].text = arrTitle[i];
		}
        optionProcessLabel[6].text = Strings._(Strings.Waiting, true);
		#endregion	
	}
	// Use this for initialization
	private void Start () {
		
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
	
	#endregion
	
	#region MonoBehaviour


	#endregion
	
	#region function
	/// <summary>
	/// Server status codes are cast straight to this enum, and NoOpen is 20, so codes 13 to 19
	/// match no member. Statuses with no branch in requestAndInit (Taotai, NoOpen, unknown codes)
	/// show no sub-panel.
	/// </summary>
	public enum KFShouYeType 
	{	
		NotBaoMing,
		BaoMingSuccess,
		BaoMingTelvarelPai,//已经报名并且是晋级赛
		WaitingFight_player,//已经报名并且是选手
		WaitingFight_viewer,//已经报名并且是围观群众
		Fighting_player,//已经报名并且是选手在打比赛
		Fighting_viewer,//已经报名并且是围观群众在看别人打比赛
		WaitingJueSai_player,//已经报名并且是决赛选手
		WaitingJueSai_viewer,//已经报名并且是决赛围观群众
		JueSai_player,//已经报名并且是决赛选手在打决赛
		JueSai_viewer,//已经报名并且是决赛围观群众在看别人打决赛
		MingRenTang,//显示名人堂大图
		Taotai,//踢出比赛
		NoOpen = 20,//未开启
	}	
	/// <summary>
	/// Awake runs during Instantiate, before Init, so the labels already have their text when the
	/// data is applied. The instance is parented with zero local position and unit scale.
	/// </summary>
	public static void Show(KuaFuMainCtrl parentCtrl,Transform anchor)
	{
		GameObject prefab = Resources.Load("ScenePrefabs/KuaFu/KuaFu_ShouYe") as GameObject;
		GameObject tmpGo = Instantiate(prefab) as GameObject;
		Transform transGo = tmpGo.transform;
		transGo.parent = anchor;
		transGo.localPosition = Vector3.zero;
		transGo.localScale = Vector3.one;
		
		KuaFu_ShouYeCtrl ctrl = tmpGo.GetComponent<KuaFu_ShouYeCtrl>();
		ctrl.Init(parentCtrl);
	}
	private void Init(KuaFuMainCtrl parentCtrl)
	{
		_parentCtrl = parentCtrl;
		requestAndInit();
	}	
		
	#region 初始化ui界面
	/// <summary>
	/// The order matters. Common info comes first (it sets _rst and starts the award chain), then
	/// analysisUiType sets the bar, then the statics, then the parent is notified, and last the
	/// sub-panel is shown. If the session holds no result, it logs and returns, leaving the statics
	/// unchanged and no panel shown.
	/// </summary>
	private void requestAndInit()
	{
		Dictionary<string,object> rst = null;
		if(App.Session["kuafu_shouyeData"] != null)
		{
			rst = App.Session["kuafu_shouyeData"] as Dictionary<string,object>; 
		}
		if(rst == null)
		{
			Debug.LogError("没有获取到数据");
			return;	
		}
		Dictionary<string,object> commonRst = rst["common"] as Dictionary<string,object>;//公共属性
		analysisCommonInfo(commonRst);
		int uiType = (int)analysisUiType(rst);//不同阶段界面,返回玩家当前的状态
		int progressType = int.Parse(rst["stage"].ToString());//当前进度

        KuaFuCurrStage = (KFProGress)progressType;
        _parentCtrl.SetMainBtnStatus();
		PlayerKuaFuCurrStatus = (KFShouYeType)uiType;//记录玩家当前进度
		//获取当前时间说明
		string tipTimeStr = Strings._(Strings.KfTipTitle3,true);//时间说明
		string[] tipTimeStrArr = tipTimeStr.Split('#');//时间说明
		// The '#' pieces are indexed by stage: the piece at the stage is the title and the next
		// piece is the second text. Missing pieces become empty. With 4 pieces, stage 2 gives
		// pieces 2 and 3, and stage 3 gives piece 3 and an empty string.
		string titleStr = tipTimeStrArr.Length > progressType?tipTimeStrArr[progressType]:string.Empty;
		string secTxt = tipTimeStrArr.Length > progressType+1?tipTimeStrArr[progressType+1]:string.Empty;
		if(uiType == (int)KFShouYeType.NotBaoMing)//未报名
		{
			KuaFu_SYBaoMinCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.BaoMingSuccess)//报名成功
		{
			KuaFu_SYTiaoZhengCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.BaoMingTelvarelPai)//晋级赛
		{
			KuaFu_SYTelvarelPaiCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.WaitingFight_player)//等待
		{
			KuaFu_SYWaitingFight_PlayerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.WaitingFight_viewer)//等待
		{
			KuaFu_SYWaitingFight_ViewerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.Fighting_player)//比赛
		{
			KuaFu_SYFighting_PlayerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.Fighting_viewer)//比赛-围观
		{
			KuaFu_SYFighting_ViewerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.WaitingJueSai_player)//等待-决赛
		{
			KuaFu_SYWaitingJueSai_PlayerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.WaitingJueSai_viewer)//等待-决赛-围观
		{
			KuaFu_SYWaitingJueSai_ViewerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.JueSai_player)//比赛-决赛
		{
			KuaFu_SYJueSai_PlayerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.JueSai_viewer)//比赛-决赛-围观
		{
			KuaFu_SYJueSai_ViewerCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
		else if(uiType == (int)KFShouYeType.MingRenTang)//名人堂
		{
			KuaFu_SYMingRenTangCtrl.Show(this,rst,dynamicContentAnchor,titleStr,secTxt);
		}
	}
	#endregion
		
	#region 将统一的初始化数据初始化
	/// <summary>
	/// Second link of the chain. If ticket_award is present with awards, its dialog opens and
	/// OnTicketClose runs when it closes; otherwise OnTicketClose runs at once.
	/// </summary>
	private void OnTelvarelCaiClose()
	{
		if(_rst.ContainsKey("ticket_award"))
		{
			GetAwardData jingcaiaward = getData("ticket_award",_rst);
			// If ticket_award exists but holds no awards, no dialog opens and the chain goes
			// straight to OnTicketClose.
			if(jingcaiaward.awardDatas != null && jingcaiaward.awardDatas.Count > 0)
			{
				AwardDialogCtrl.Show(jingcaiaward.awardDatas,OnTicketClose,jingcaiaward.awardTitle);
			}
			else
			{
				OnTicketClose();
			}
		}
		else
		{
			OnTicketClose();
		}
	}
	/// <summary>
	/// Last link of the chain. Without award_get it ends silently. With an empty award list, no
	/// dialog opens and the frame check inside the close callback never runs.
	/// </summary>
	private void OnTicketClose()
	{
		if(_rst.ContainsKey("award_get"))
		{
			Dictionary<string,object> awardGet = _rst["award_get"] as Dictionary<string,object>;	
			if(awardGet == null)
			{
				Debug.LogError("没有奖励信息");
				return;
			}
			string tmStr = awardGet["title"].ToString();
			List<AwardData> aws = AwardSystem.GetAwardsByNetRst(awardGet,"awards");
            NetLoading.JudgeAddAndShowAwards(aws, null);
			if(aws != null && aws.Count > 0)
			{
				AwardDialogCtrl.Show(aws,
				delegate() {
					if(awardGet.ContainsKey("award_face")) //显示获得了头像框的界面
					{
						Dictionary<string,object> awardFace = awardGet["award_face"] as Dictionary<string,object>;
						if(awardFace == null)
						{
							Debug.LogError("没有头像框奖励"); return;
						}
						// guanJunCount is compared against the thresholds in "faces". The face
						// data is built with this value minus 1.
						int pStatus = int.Parse(awardFace["guanJunCount"].ToString());
						int vip = RoleData.Own().vip;//玩家VIP
						String playerName = RoleData.Own().NickName;//玩家昵称
						int playerLevel = RoleData.Own().Lv;//玩家等级
						int playerFacdId = RoleData.Own().FaceId;//玩家头像ID
						string pId = RoleData.Own().gsid + "-" +RoleData.Own().PlayerID;//玩家标识ID
						KuaFuFaceData face = new KuaFuFaceData(pId,pId,playerName,playerLevel,0,0,playerFacdId,vip,string.Empty,pStatus-1,0,0,0);
						string[] descArr = Strings._(Strings.KF_GuanJunDesc,true).Split(new char[]{','});
						String faces = awardFace["faces"].ToString();//全部的头像状态
						string desStr = string.Empty;
						string frameId = "none";
						string[] faceStatus = faces.Split(new char[]{','});
						// These defaults apply when "faces" has fewer entries or empty ones. Los32
						// is parsed but never compared. Example: faces "0,2,4" with guanJunCount 2
						// shows kf_frame_y and description 1, and 4 shows kf_frame_j and
						// description 2. Any other count shows no frame.
						int Los32 = 0,Top16 = 1,Win8 = 3;
						if(faceStatus.Length>0 && !string.IsNullOrEmpty(faceStatus[0]))
						{
							Los32 = int.Parse(faceStatus[0].ToString());
						}	
						if(faceStatus.Length>1 && !string.IsNullOrEmpty(faceStatus[1]))
						{
							Top16 = int.Parse(faceStatus[1].ToString());
						}
						if(faceStatus.Length>2 && !string.IsNullOrEmpty(faceStatus[2]))
						{
							Win8 = int.Parse(faceStatus[2].ToString());
						}
						if(pStatus == Top16)
						{
							frameId = "kf_frame_y";
							// When the description list is too short, an alert shows and the frame
							// still opens with empty text.
							if(descArr.Length<2)
							{
								AlertManager.Show("errcode: 1001, desc:" + Strings.KF_GuanJunDesc);
								desStr = string.Empty;
							}
							else
							{
								desStr = descArr[1];
							}
							KuaFu_GetFaceFrameAwardCtrl.Show(face,frameId,desStr);
						}
						else if(pStatus == Win8)
						{
							frameId = "kf_frame_j";
							if(descArr.Length<3)
							{
								AlertManager.Show("errcode: 1001, desc:" + Strings.KF_GuanJunDesc);
								desStr = string.Empty;
							}
							else
							{
								desStr = descArr[2];
							}
							KuaFu_GetFaceFrameAwardCtrl.Show(face,frameId,desStr);
						}
					}
				},
				tmStr);
			}
		}
	}
	/// <summary>
	/// Builds the award data from the key's title and award list, and passes the list to
	/// NetLoading.JudgeAddAndShowAwards before any dialog opens. It returns null (and logs) when
	/// the value is not a dictionary.
	/// </summary>
	private GetAwardData getData(string key,Dictionary<string,object> rst)
	{
		Dictionary<string,object> jingcaiaward = rst[key] as Dictionary<string,object>;	
		if(jingcaiaward == null)
		{
			Debug.LogError("没有奖励");
			return null;
		}
		string tmStr = jingcaiaward["title"].ToString();
		List<AwardData> aws = AwardSystem.GetAwardsByNetRst(jingcaiaward,"awards");
        NetLoading.JudgeAddAndShowAwards(aws, null);
		GetAwardData awardData = new GetAwardData(aws,tmStr);
		return awardData;
	}
	/// <summary>
	/// openTickets feeds IsNeedShowTelvarelCaiSystem. The block is kept in _rst for the later chain
	/// links.
	/// </summary>
	private void analysisCommonInfo(Dictionary<string,object> rst)
	{
		int openTickets = int.Parse(rst["openTickets"].ToString());//1:可以下注,0:可以领取
		if(openTickets == 0)
		{
			IsNeedShowTelvarelCaiSystem = false;
		}
		else
		{
			IsNeedShowTelvarelCaiSystem = true;
		}
		//领取门票与下注
		_rst = rst;
		// This is the first link in the prize chain. With no jingcai_award key, the chain goes
		// straight to the next link. With the key present but no awards, it does the same.
		if(rst.ContainsKey("jingcai_award"))
		{
			GetAwardData jingcaiaward = getData("jingcai_award",rst);
			if(jingcaiaward.awardDatas != null && jingcaiaward.awardDatas.Count > 0)
			{
				AwardDialogCtrl.Show(jingcaiaward.awardDatas,OnTelvarelCaiClose,jingcaiaward.awardTitle);
			}
			else
			{
				OnTelvarelCaiClose();
			}
		}
		else
		{
			OnTelvarelCaiClose();
		}
	}
	
	#endregion
	
	/// <summary>
	/// 根据不同的阶段、状态初始化界面  返回数值为KFShouYeType
	/// </summary>
	private int analysisUiType(Dictionary<string,object> rst)
	{
		// Even stages 0 to 10 check slot stage/2 and hide the marker. Odd stages 1 to 11 check
		// slot 6 and put the marker at position (stage-1)/2; for example, stage 5 gives
		// SetProgress(6,2) and x=275. Other stages leave the bar as is. The status is returned
		// unchanged.
		int stage = int.Parse(rst["stage"].ToString());//当前阶段
		int status = int.Parse(rst["status"].ToString());//当前状态
		switch(stage)
		{
		case 0:
			SetProgress(0,-1);
			break;
		case 1:
			SetProgress(6,0);
			break;
		case 2:
			SetProgress(1,-1);
			break;
		case 3:
			SetProgress(6,1);
			break;
		case 4:
			SetProgress(2,-1);
			break;
		case 5:
			SetProgress(6,2);
			break;
		case 6:
			SetProgress(3,-1);
			break;
		case 7:
			SetProgress(6,3);
			break;
		case 8:
			SetProgress(4,-1);
			break;
		case 9:
			SetProgress(6,4);
			break;
		case 10:
			SetProgress(5,-1);
			break;
		case 11:
			SetProgress(6,5);
			break;
            default:
                //do nothing  
                break;
            
		}
		return status;
	}
	
	#region 设置正确的进度条
	/// <summary>
	/// An index of -1 hides the marker. Index 5 (stage 11) swaps the marker label to the rest text,
	/// and nothing here restores it.
	/// </summary>
	private void SetProgress(int checkedProgressNum,int waitingSymbolPosIndex)//checkIndex
	{
		if(waitingSymbolPosIndex != -1)
		{
			optionProgress[6].gameObject.SetActive(true);
			optionProgress[6].transform.localPosition = waitSymbolVecs[waitingSymbolPosIndex];
		}
		else
		{
			optionProgress[6].gameObject.SetActive(false);
		}
		if(waitingSymbolPosIndex == 5)//最后一个是等待修整
		{
			optionProcessLabel[6].text = Strings._(Strings.KFXiu,true);
		}
		optionProgress[checkedProgressNum].isChecked = true;
	}
	#endregion
		
	/// <summary>
	/// Lets the sub-panels, which receive this control in Show, ask the parent to reload the home
	/// page.
	/// </summary>
	public void RefreshShouYe()
	{
		_parentCtrl.RefreshShouYe();
	}
	
	/// <summary>
	/// The argument is ignored. Every pair is recolored, white when checked and gray otherwise, and
	/// pairs with a null element are skipped.
	/// </summary>
	private void OnCheckThisItem(bool isChecked)
	{	
		#region 被选择的进度颜色为白色  未被选择为灰色
		for(var i=0;i<optionProgress.Length;i++)
		{
			if(optionProgress[i] != null && optionProcessLabel[i] != null)
			{
				if(optionProgress[i].isChecked)
				{
					optionProcessLabel[i].color = new Color(1f, 1f ,1f, 1f);
				}
				else
				{
					optionProcessLabel[i].color = new Color(171f/255f, 171f/255f ,170f/255f, 1f);//gray
				}
			}
		}
		#endregion
	}
	
	#endregion
}
