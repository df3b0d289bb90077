/*
 * Modal countdown box shown before an attack while protection is still running. Show opens it in a
 * frame the player cannot close, and InitUI starts a once-per-second countdown. Either button
 * closes the frame and then runs its callback if one is set. If the countdown passes zero, the
 * frame closes without calling either callback.
 */
using UnityEngine;
using System.Collections;

public class ShiLiXD_TaoFaTipBoxCtrl : MonoBehaviour {

	public UILabel TipContentLabel;
	public UILabel CountTimeLabel;
	public UILabel ConfirmBtnLabel;
	public UILabel CancelBtnLabel;

	
	private CommonDialogFrameCtrl _frameCtrl;
	private int _addDepth;
	private int _protectTime;
	
	public OnConfirm	onConfirm;
	public OnCancel	onCancel;
	
	public delegate void OnConfirm();
	public delegate void OnCancel();
	


	public static void Show(  int  countTime , OnConfirm forConfirm , OnCancel forCancel)
	{
		
		CommonDialogFrameCtrl tip_ctrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiLiXD_TaoFaTipBox", 1,220);
		ShiLiXD_TaoFaTipBoxCtrl obj_Ctrl = tip_ctrl.GetComponentInChildren<ShiLiXD_TaoFaTipBoxCtrl>();
		// With the frame's own close turned off, only the two buttons or the end of the countdown
		// can dismiss the box.
		tip_ctrl.canClose = false;
		
		obj_Ctrl._frameCtrl = tip_ctrl;
		obj_Ctrl._addDepth = 220;
        obj_Ctrl.InitUI(countTime ,forConfirm , forCancel) ;
		
		
	}
	
	private void InitUI( int countTime , OnConfirm forConfirm , OnCancel forCancel) 
	{
		ShowLabelContent();

		_protectTime = countTime;
		
		onConfirm = forConfirm;
		onCancel = forCancel;
		
		StartCoroutine(ProtectTimeCount());
		
	}
	
	
	private void ShowLabelContent()
	{
		TipContentLabel.text = Strings._(Strings.ProtectTimeTip);
		ConfirmBtnLabel.text = Strings._(Strings.GoOnBuyCards_2);
		CancelBtnLabel.text = Strings._(Strings.Cancel);
	}
	
	//防守阵容将领保护CD
	private System.Collections.IEnumerator ProtectTimeCount()
	{
		
        while(true)
		{
			// Starting at 2 the label shows 2, 1 and 0 seconds, and the box closes on the fourth
			// pass.
			if(_protectTime < 0)
			{
				_protectTime = 0;
				_frameCtrl.DestoryDialog();
				yield break;
			}
			string countDown = TimeSystem.ConvertToTime(_protectTime);
			CountTimeLabel.text = Strings._(Strings.CountProtectTime).Replace("#",countDown);
			_protectTime --;
			yield return new WaitForSeconds(1);
		}
	}
	
	
	
	
	
	
	
	//点击确认按钮
	private void OnClickConfirmBtn()
	{
		_frameCtrl.DestoryDialog();
		
		if(onConfirm != null)
		{
			onConfirm();
		}
		

	}
	
	//点击取消按钮
	private void OnClickCancelBtn()
	{
		_frameCtrl.DestoryDialog();
		if(onCancel != null)
		{
			onCancel();
		}
	}
	
	
	
	
	
	
	

}
