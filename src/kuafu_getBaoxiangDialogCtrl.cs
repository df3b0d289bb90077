/*
 * Shows a dialog that offers a chest and calls three callbacks over its life: onGetBox before the
 * dialog is built, onClickBox when the chest is clicked, and onDialogClose whenever the frame
 * closes.
 */
using UnityEngine;

public class kuafu_getBaoxiangDialogCtrl : MonoBehaviour {
	public GameObject awardAnchor;
	public GameObject box;
	public UILabel countLabel;
	public UILabel descLabel;

	private OnDialogClose _onDialogClose;
	private OnClickBox _onClickBox;
	private CommonDialogFrameCtrl _frame;
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
	public static kuafu_getBaoxiangDialogCtrl show(OnGetBox onGetBox,OnClickBox onClickBox,OnDialogClose onDialogClose,int count = 1,string desc = "")
	{
		if(onGetBox != null)
		  onGetBox();
		CommonDialogFrameCtrl ctrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/KuaFu/kuafu_GetBaoXiangDialog", 1f, 100);
		ctrl.playScaleShow(null);
		kuafu_getBaoxiangDialogCtrl c = ctrl.GetComponentInChildren<kuafu_getBaoxiangDialogCtrl>();
		c.init(onClickBox,onDialogClose,count,desc,ctrl);
		return c;
	}
	private void init(OnClickBox onClickBox,OnDialogClose onDialogClose,int count , string desc,CommonDialogFrameCtrl frame)
	{		
		_onClickBox = onClickBox;
		_frame = frame;
		_onDialogClose = onDialogClose;
		// Because this hooks the frame's close, onDialogClose also runs after a chest click, since
		// OnClickBaoxiang closes the frame.
		_frame.onClose = onCloseDialog;
		countLabel.text = "X"+count;
		descLabel.text = desc;
	}

	bool onCloseDialog()
	{
		//通知开局已经打开了宝箱了
		if(_onDialogClose != null) 
			_onDialogClose();
		return true;
	}
	/// <summary>
	/// 打开宝箱
	/// </summary>
	private void OnClickBaoxiang()
	{
		// The chest is hidden and onClickBox runs before the frame closes, so on this path the
		// click callback comes before the close callback.
		box.SetActive(false);
		if(_onClickBox != null)
			_onClickBox();
		_frame.OnClickClose();
	}

	public delegate void OnGetBox();
	
	public delegate void OnClickBox();

	public delegate void OnDialogClose();
}
