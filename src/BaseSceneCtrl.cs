/*
 * Adds two scene flags and two empty virtual scene hooks to the UI controller base; Awake only
 * forwards to the base Awake.
 */
using UnityEngine;
using Config;

/*
 * 场景需要越过2个或以上界面层级的少数情况可与BaseUICtrl继续区分，所有场景控制器建议继承此类
 * */
public class BaseSceneCtrl : BaseUICtrl {
	public bool isPermanentInMemory = false; //场景是否永久保持在内存中
	public bool needShowHeadFrame = true; //是否需要显示顶栏菜单
	
	protected new void Awake(){
		base.Awake();
	}
	
	public virtual void OnInitScene(){} //创建场景时Controller要被调用的方法
	public virtual void OnSceneWillDisppear(){} //场景未销毁之前Controller要被调用的方法
}
