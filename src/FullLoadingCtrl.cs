/*
 * Shows one shared full-screen loading overlay. ShowLoading creates it from a prefab the first
 * time, keeps it across scene loads and runs the caller's callback 0.1 seconds after each show.
 * HideLoading hides and destroys it after a delay, re-links the UI anchors under Root to their
 * cameras and clears the instance so isLoading turns false.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 全屏Loading界面：
/// 
/// 功能：用于居中中Loading效果
/// </summary>
public class FullLoadingCtrl : MonoBehaviour
{
	public UILabel tip1;

	private static FullLoadingCtrl _instance = null;
	/// <summary>
	/// Only one callback is held; a second ShowLoading before the delay elapses replaces the first,
	/// which then never runs.
	/// </summary>
	private static OnShowFinished _onShowFinished = null;

	// Use this for initialization
	void Start ()
	{
		tip1.text = Strings._(Strings.LoadingTip1,true);
	}

	public static FullLoadingCtrl inst{
		get{return _instance;}
	}
	
	public static bool isLoading{
		get{return inst != null;}
	}

	public static void ShowLoading(FullLoadingCtrl.OnShowFinished cb){
		_onShowFinished = cb;
		if(_instance == null){
			GameObject go = Instantiate (Resources.Load ("ScenePrefabs/Common/FullLoading"))as GameObject;
			_instance = go.GetComponent<FullLoadingCtrl>();
			DontDestroyOnLoad(go);
		}

		_instance.Show ();
	}
	
	/// <summary>
	/// 显示页面
	/// </summary>
	public void Show()
	{
		StartCoroutine (delayCallBack());
	}


	private IEnumerator delayCallBack(){
		yield return new WaitForSeconds(0.1f);
		if(_onShowFinished != null){
			_onShowFinished();
		}
	}

	/// <summary>
	/// //时间结束后，Loading销毁
	/// </summary>
	public static void HideLoading(float delay = 0f){
		if(_instance != null){
			_instance.DestroyLoading(delay);
		}
	}
	
	/// <summary>
	/// 开始协程
	/// </summary>
	public void DestroyLoading(float delay){
		StartCoroutine(delayDestroy(delay));
	}
	
	/// <summary>
	/// 协程，销毁Loading
	/// </summary>
	IEnumerator delayDestroy(float delay){
		yield return new WaitForSeconds (delay);
		
		gameObject.SetActive (false);
		GameObject rootGo = ObjectManage.GetBaseObject("Root");
		
		if (rootGo) {
			UIAnchor[] anchors = rootGo.GetComponentsInChildren<UIAnchor>(true);
			for(int i =0; i < anchors.Length;i++){
				anchors[i].uiCamera = NGUITools.FindCameraForLayer(anchors[i].gameObject.layer);
			}
		}
		
		Destroy (gameObject);
		_instance = null;
	}

	public delegate void OnShowFinished();

}
