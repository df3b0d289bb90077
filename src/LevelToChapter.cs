/*
 * Returns from the level view to the chapter view. BackToChapterFromLevel marks the camera as
 * moving, hides every child that has an Animator and tweens the camera to z -1000 over one second.
 * Half a second in, it turns off the animation of the three boxes. When the tween ends,
 * LevelToChapterFinish destroys the level objects and unloads and then restores the chapter
 * background. It also plays the chapter's fire animation, resets the box flags, marks movement as
 * ended and destroys the copy preview.
 */
using UnityEngine;
using System.Collections;

public class LevelToChapter : MonoBehaviour {
	private static LevelToChapter _instance;
	//移位到剧情页面
	private Camera chapToLevelCamera;
	//等级看板
	private GameObject levelForm;
	/// <summary>
	/// Target local position for the camera tween.
	/// </summary>
	private Vector3 zMove = new Vector3(0f, 0f, -1000f);
		private LevelToChapter()
		{
		}
		void Start ()
		{
		}
		void Update ()
		{
		}
	
	public static LevelToChapter GetInstance()
	{
		if (_instance == null)
		{
			_instance = ObjectManage.GetMarkObject("Maplevel(Clone)").GetComponent<LevelToChapter>();
		}
		return _instance;
	}

	// 从关卡页返回剧情页
	public void BackToChapterFromLevel(GameObject camera)
	{
		if (BaseController.background != null)
		{
			BaseController.background.transform.parent.GetComponent<UIPanel>().clipSoftness = new Vector2(100, 180);
		}
		BaseController.IsMoveEnd = false;
		float _duration = 1;
		
		//从战斗返回赋初始值
		ChapterController.IsBackFromBattle = false;
		ChapterController.IsAuto = false;
		//隐藏章节
		Animator[] chapAnimators = base.gameObject.GetComponentsInChildren<Animator>();
		for(int i = 0; i < chapAnimators.Length; i ++)
		{
			chapAnimators[i].gameObject.SetActive(false);
		}
		TweenPosition tp = TweenPosition.Begin(camera,_duration,zMove);
		tp.onFinished += LevelToChapterFinish;
		StartCoroutine(stopBoxAni());
	}
	
	IEnumerator stopBoxAni()
	{
		// Waits half of the one-second tween before stopping the box animations.
		yield return new WaitForSeconds(0.5f);
		LevelController levelCtrl = base.GetComponent<LevelController>();
		if (levelCtrl != null)
		{
			BoxAnimCtrl boxOneAnimC = levelCtrl.Box.GetComponentInChildren<BoxAnimCtrl>();
			BoxAnimCtrl boxTwoAnimC = levelCtrl.Box2.GetComponentInChildren<BoxAnimCtrl>();
			BoxAnimCtrl boxThreeAnimC = levelCtrl.Box3.GetComponentInChildren<BoxAnimCtrl>();
			
			if (boxOneAnimC != null)
			{
				boxOneAnimC.SetAnim = false;
			}						
			
			if (boxTwoAnimC != null)
			{
				boxTwoAnimC.SetAnim = false;
			}						
			
			if (boxThreeAnimC != null)
			{
				boxThreeAnimC.SetAnim = false;
			}		
		}
	}

		void LevelToChapterFinish(UITweener tween)
		{
			// Unsubscribes first, so a reused tweener does not call this again on a later return.
			tween.onFinished -= LevelToChapterFinish;
			
			// 销毁BaseController铺的背景
			BaseController.Instance.DestoryLevelByLevelToChapter();
			//卸载章背景
			if (BaseController.path_bg != null)
			{
				TextureLoader.getInstance().RemoveFromBufferByPath(BaseController.path_bg, false);
				BaseController.path_bg = null;
			}
			//还原第几章的背景资源名称
			ChapterController.GetInstance().SetChapterBGTexture();
			//从战斗返回 Ctl 章页面要开火动画
			ChapterController.OpenFire();

			BoxController.isTS = false;
			LevelController.isSetBox = false;
			
			// 关卡选择完毕
			BaseController.IsMoveEnd = true; 
			
			//消除副本预览界面
			Destroy(CopyController.go);
		}
		
}
