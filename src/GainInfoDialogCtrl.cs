using UnityEngine;
using System.Collections.Generic;
using DataResource;

/// <summary>
/// GainInfo Dialog控制器
/// </summary>
public class GainInfoDialogCtrl : BaseUICtrl {

	//测试用EffectValue
	private GameObject ValueOb;

	//定义单例
	private static GainInfoDialogCtrl _instance=null;


	/// <summary>
	/// 初始化UIModel加载
	/// </summary>
	private GainInfoDialogModel Model{
		get{return (GainInfoDialogModel)GetModel();}
	}

	
	/// <summary>
	/// Awake执行
	/// </summary>
	private void Awake(){
		base.Awake();
		//测试小例子
		Model.DemoStr = "MVC模板生成完毕！";
		
	}
	
	/// <summary>
	/// 获取本控制器实例
	/// </summary>
	public static GainInfoDialogCtrl GetInstance(){

		if(_instance==null){
			GameObject go = Instantiate(Resources.Load("ScenePrefabs/Common/GainInfo"))as GameObject;
			_instance = go.GetComponent<GainInfoDialogCtrl>();
		}

		return _instance;
	}

	/// <summary>
	/// 显示界面
	/// </summary>
	public static void Show()
	{
		if(_instance==null){
			_instance =  GetInstance();
		}
		_instance.ShowDialog();
	}
	
	/// <summary>
	/// 显示页面
	/// </summary>
	private void ShowDialog()
	{
		Model.Show();
	}

	/// <summary>
	/// 隐藏界面
	/// </summary>
	public static void Hide()
	{
		if(_instance!=null){
			Debug.LogError("??");
			_instance.HideDialog();
		}

	}
	/// <summary>
	/// 隐藏页面
	/// </summary>
	private void HideDialog()
	{
		// The Unity null check on a destroyed object lets GetInstance rebuild it on the next Show.
		Destroy(gameObject);
	}

	#region 功能函数
	public void SetContent(Dictionary<string,object> dicRst)
	{
		Model.SetContent (dicRst);
	}
#endregion
}
