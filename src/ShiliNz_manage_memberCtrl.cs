/*
 * Shows a dialog listing candidate members for one post. Picking a row sends an appointment
 * request, and on success the calling item is updated and the dialog closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiliNz_manage_memberCtrl : MonoBehaviour {
	/// <summary>
	/// 父对话框
	/// </summary>
	private CommonDialogFrameCtrl _frameCtrl;
	/// <summary>
	/// 成员item容器
	/// </summary>
	public Transform itemAnchor;
	/// <summary>
	/// 管理组件
	/// </summary>
	private ShiLiNZManageItemCtrl _parentCtrl;
	/// <summary>
	/// 人员起任的类型
	/// </summary>
	private int _currSetManageJobType;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 打开实力名人团界面
	/// </summary>
	/// <param name="manageItemCtrl">父组件.</param>
	/// <param name="members">成员.</param>
	public static void Show(ShiLiNZManageItemCtrl manageItemCtrl, List<ShiLiMemBerInfo> members,int manageJobType){
		// The frame is opened with depth 200, the same offset handed to each row.
		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiliNz_manage_member",1f,200);
		ShiliNz_manage_memberCtrl ctrl = frameCtrl.GetComponentInChildren<ShiliNz_manage_memberCtrl>();
		ctrl._frameCtrl = frameCtrl;
		ctrl.initUI(manageItemCtrl,members,manageJobType);
	}

	/// <summary>
	/// 初始化界面
	/// </summary>
	/// <param name="members">Members.</param>
	private void initUI(ShiLiNZManageItemCtrl manageItemCtrl, List<ShiLiMemBerInfo> members,int manageJobType){
		_parentCtrl = manageItemCtrl;
		_currSetManageJobType = manageJobType;
		// Parent and job type are stored before this check, so they are set even when the list is
		// empty.
		if(members == null || members.Count == 0){
			Debug.LogError("么有成员");
			return;
		}
		UIGrid itemGrid = this.itemAnchor.GetComponent<UIGrid>();
		for(int i = 0 ; i < members.Count; i++){
			ShiliNz_manage_memberItemCtrl.Show(itemAnchor,members[i],200,delegate(ShiLiMemBerInfo member) {
				requestSetManageJob(member);
			});
			itemGrid.repositionNow = true;
		}
	}

	/// <summary>
	/// 请求设置任命
	/// </summary>
	/// <param name="member">Member.</param>
	private void requestSetManageJob(ShiLiMemBerInfo member){
		// The payload joins 1, the player id and the job type with commas, so player 1234 for type
		// 5 gives "1,1234,5".
		string sendStr = 1+","+member.playerId+","+this._currSetManageJobType;
		DataHelper.GetInstance().RequestCommon(CommonReqType.SetOrUnSetManageJob,false,sendStr,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			int result = int.Parse(rst["result_out"].ToString());
			// Success is result 1 here; codes 1000 to 1002 log or show a message, and any other
			// code does nothing and leaves the dialog open.
			if(result == 1){
				_parentCtrl.RefreshCurrData(member);
				this._frameCtrl.OnClickClose();
			}else{
				if(result == 1000){
					Debug.LogError("数据异常");
				}else if(result == 1001){
					AlertManager.ShowMini(Strings._(Strings.OnlyKingCanSetManageJob));
				}else if(result == 1002){
					AlertManager.ShowMini(Strings._(Strings.ManageJobHasBeenSeted));
				}
			}
		}, null);
		
	}

	/// <summary>
	/// 关闭
	/// </summary>
	private void OnClickClose(){
		this._frameCtrl.OnClickClose();
	}
}
