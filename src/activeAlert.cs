/*
 * Dialog for entering an activation code. It shows a title, hint texts and an input field, and
 * forwards the Get button and the Activate button, with validated input, to the callbacks given to
 * Show. GetInstance builds the dialog inside a CommonDialogFrameCtrl the first time and reuses it
 * while it exists. Closing the frame runs the onClose callback, and DestroyThis removes the frame.
 */
using UnityEngine;

public class activeAlert : MonoBehaviour
{
	public UIImageButton getBtn;
	public UILabel title;
	public UILabel ActiveReceive;
	public UILabel ActiveActivation;
	public UIImageButton activeBtn;
	public UIInput input;
	public UILabel hint;
	public UILabel hinttitle;
	public delegate void OnActive(string sInput);
	public OnActive onActive;
	public delegate void OnGet();
	public OnGet onGet;

	private CallBackVoid _onClose;
	private CommonDialogFrameCtrl _frameCtrl;

	private static activeAlert _instance = null;
	public static activeAlert inst
	{
		get {
			return _instance;
		}
	}
	void Start ()
	{
		ActiveReceive.text = Strings._(Strings.ActiveReceive, true);
		ActiveActivation.text = Strings._(Strings.ActiveActivation, true);
		UIEventListener.Get (getBtn.gameObject).onClick = OnBtnClickGet;
		UIEventListener.Get (activeBtn.gameObject).onClick = OnBtnClickActive;
	}

	public static activeAlert GetInstance ()
	{
		// Uses Unity's overloaded bool check, so a destroyed instance also counts as missing and a
		// new frame is built.
		if (!_instance) {
			CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame ("ScenePrefabs/Common/activateAlert");
			frameCtrl.closeWhenClickFrame = false;
			frameCtrl.canClose = true;
			// The frame's close handler is static because it is assigned before the instance is
			// found. It reaches the dialog through GetInstance and returns true.
			frameCtrl.onClose = OnBtnClickClose;
			frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.3f);

			_instance = frameCtrl.GetComponentInChildren<activeAlert> ();
			_instance._frameCtrl = frameCtrl;
		}

		return _instance;
	}

	public void Show (string titleValue, string reminder, string remianderUpInput, OnGet onget, OnActive onactive,CallBackVoid onClose )
	{
		// Each call replaces the callbacks from the previous Show, since every caller shares the
		// one dialog instance.
		gameObject.SetActive (true);
		hinttitle.text = remianderUpInput;
		title.text = titleValue;
		hint.text = reminder;
		onGet = onget;
		onActive = onactive;
		_onClose = onClose;
	}

	private void OnBtnClickActive (GameObject go)
	{
		// Input that fails Common.JudgeNumberAndChar triggers a mini alert and is not passed to
		// onActive.
		if (!Common.JudgeNumberAndChar (input.text)) {
			AlertManager.ShowMini (Strings._(Strings.InputOnlyNumberOrChar, true));
			return;
		}

		if (onActive != null) {
			onActive(input.text);
		}

	}

	private void OnBtnClickGet (GameObject go)
	{
		if (onGet != null) {
			onGet();
		}
	}
	
	private static bool OnBtnClickClose ()
	{
		// Goes through GetInstance to reach the current dialog, whose stored _onClose is then run.
		GetInstance ().CloseDialog ();
		return true;
	}
	
	public void CloseDialog ()
	{
		if (_onClose != null) {
			_onClose ();
		}
	}
	
	public void DestroyThis ()
	{
		_frameCtrl.DestoryDialog ();
	}

	void Update ()
	{
		
	}
}
