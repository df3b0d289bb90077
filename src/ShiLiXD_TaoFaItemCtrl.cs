/*
 * Builds one attack-target card for an enemy faction. Show instantiates the prefab under an anchor
 * and stores the button mode and protection end time. SetShiLiItem fills the labels and keeps the
 * data and apply type, and the attack button runs the checks in OnClickTaoFaBtn. If protection
 * time is still running, a tip box asks first, using ConfirmTaofa and CancelTaofa as its
 * callbacks; otherwise ConfirmTaofa sends the request at once. A successful reply goes into
 * App.Session and the game forwards to the member-choosing scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiXD_TaoFaItemCtrl : MonoBehaviour {

	public GameObject FlagTex;
	public GameObject Bg;
	public GameObject TaofaBtn;
	public UILabel NameLabel;
	public UILabel LvLabel;
	public UILabel FightPowerLabel;
	public UILabel MemberLabel;
	public UILabel PeopleLabel;
	public UILabel AnnounceLabel;
	public UILabel CreatorName;
	public UILabel CreatorLv;
	public UILabel LastTaoFaInfo;
	public UILabel TaoFaBtnLabel;
	
	private TaoFaShiLiData _curTaoFaShiLiData;
	private	int	_applyType;
	private bool _isNeedBtn = true;
	private CommonDialogFrameCtrl _parentFrameCtrl;
	private int _protectEndTime;
	
	
	
	/// <summary>
	/// The fields are set before InitUI because InitUI reads _isNeedBtn to show or hide the attack
	/// button; addDepth is added to the children's depth so the card draws above its parent dialog.
	/// </summary>
	public static ShiLiXD_TaoFaItemCtrl Show(CommonDialogFrameCtrl parentFrameCtrl, Transform anchorTrans, int addDepth = 0 ,bool isNeedBtn  = true ,int protectEndTime  = 0 )
	{
		GameObject obj = Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiLiXD_TaoFaItem")) as GameObject;
		Transform tran = obj.transform;
		tran.parent = anchorTrans;
		tran.localPosition = Vector3.zero;
		tran.localScale = Vector3.one;
		
		Common.AddDepthOfChilds(obj, addDepth);
		ShiLiXD_TaoFaItemCtrl obj_Ctrl = obj.GetComponent<ShiLiXD_TaoFaItemCtrl>();
		obj_Ctrl._parentFrameCtrl = parentFrameCtrl;
		obj_Ctrl._isNeedBtn = isNeedBtn;
		obj_Ctrl._protectEndTime = protectEndTime;
		obj_Ctrl.InitUI();
		
		return obj_Ctrl;
		
		
	}
	
	private void InitUI()
	{
		ShowLabelContent();
		TaofaBtn.SetActive(_isNeedBtn);
	}
	
	private void ShowLabelContent()
	{
		TaoFaBtnLabel.text = Strings._(Strings.TaoFaBtnStr);
	}
    /// <summary>
    /// Must run before the attack button is used, since ConfirmTaofa reads _curTaoFaShiLiData and
    /// _applyType. Each localized template has its '#' replaced by the value.
    /// </summary>
    public void SetShiLiItem(TaoFaShiLiData data , int applyType = 0 ) {
		
		TextureLoader.BeginLoad(FlagTex,"ShiLi/ShiLiFlag/" + data.ShiLiDetailData.Flag_img + ".png");
		_curTaoFaShiLiData = data;
		NameLabel.text = data.ShiLiDetailData.Name + " Lv" + data.ShiLiDetailData.Groups_level;
		FightPowerLabel.text = Strings._(Strings.ShiLiFightValue).Replace("#", data.ShiLiDetailData.FightPower.ToString());
		MemberLabel.text = Strings._(Strings.ShiLiMember).Replace("#",data.ShiLiDetailData.Players_now +"/" +data.ShiLiDetailData.Players_max);
		PeopleLabel.text = Strings._(Strings.ShiLiTotalPeople).Replace("#", data.ShiLiDetailData.People.ToString());
		AnnounceLabel.text = Strings._(Strings.ShiLiAnnounce).Replace("#", data.ShiLiDetailData.Notice);
		CreatorName.text = Strings._(Strings.ShiLiCreatorName).Replace("#", data.ShiLiDetailData.Nick_name);
		CreatorLv.text = Strings._(Strings.TongguanLiuYanLV).Replace("#", data.ShiLiDetailData.Player_level .ToString());
		LastTaoFaInfo.text = data.ShiLiDetailData.lastTaoFaInfo;   
		_applyType = applyType;
		
    }
	
	//点击确认攻击按钮
	private void ConfirmTaofa()
	{
		// The parameter is "shiliId,enemyId,applyType": ids 12 and 34 with apply type 0 give
		// "12,34,0".
		string param = _curTaoFaShiLiData.ShiLiDetailData.Id.ToString() + "," + _curTaoFaShiLiData.EnemyId.ToString() + "," + _applyType;
		DataHelper.GetInstance().RequestCommon(CommonReqType.ConfirmTaoFaShiLi,false,param,
               delegate(ushort m, ushort s, Dictionary<string, object> rst)
			   {
			
						// Code 0 is success; codes 1001 to 1005 each show their own message, and
						// any other code leaves the screen unchanged.
						int Result = int.Parse( rst["result_out"].ToString() );
						if(Result == 0)
						{
							//成功
							App.Session["shiliXD_taoFaData"] = rst;
							App.Session["IsTaofaBattle"] = false;
		
							//跳转界面
							App.Forward(Scenes.ChooseTaoFaMember);
						}
						else if(Result == 1001)
						{
							AlertManager.ShowMini(Strings._(Strings.NoHaveShiLi));
							return;
						}
						else if(Result == 1002)
						{
							AlertManager.ShowMini(Strings._(Strings.OperateFailed));
							return; 
						}
						else if(Result == 1003)
						{
							AlertManager.ShowMini(Strings._(Strings.EnemyShiLiNone));
							return;
						}
						else if(Result == 1004)
						{
							AlertManager.ShowMini(Strings._(Strings.NoneTaofaMemberInShili));
							return;
						}
						else if(Result == 1005)
						{
							AlertManager.ShowMini(Strings._(Strings.NoneTaofaLing));
							return;
						}
						
					
				
				}, null, true);
				
	}
	
	//取消讨伐
	private void CancelTaofa()
	{
		// Closes the dialog frame that owns this card, so cancelling from the tip box leaves the
		// attack view as well.
		_parentFrameCtrl.DestoryDialog();
	}
	
	
	//点击讨伐按钮
	private void OnClickTaoFaBtn()
	{
		//判断所有主阵容是否都有武将
		bool isAllGroupHaveCard = ShiLiCardSystem.inst.IsAllMainGroupHasCard();
		if(isAllGroupHaveCard == false)
		{
			AlertManager.ShowMini(Strings._(Strings.NoAllGroupHasCard));
			return;
		}
		
		//判断防守保护时间
		int remainTime = TimeSystem.GetInstance().RemainTime(_protectEndTime);
		// A positive remainder means the protection passed to Show is still running, so the choice
		// goes to the tip box, which calls ConfirmTaofa or CancelTaofa.
		if(remainTime > 0)
		{
			ShiLiXD_TaoFaTipBoxCtrl.Show(remainTime,ConfirmTaofa,CancelTaofa);
			return;
		}
		ConfirmTaofa();
	}
}
