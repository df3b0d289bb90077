/*
 * Turns a selected copy chapter into its level view inside the Maplevel(Clone) object.
 * FromChapterToMapCopy first runs the base chapter-to-level step. For chapter ids 109 and 110 it
 * instantiates the CopyPre preview, stores it in the static go and passes the chapter to
 * CopyPreControl. Every other chapter gets one level prefab per LevelModel of that chapter. Each
 * level object receives the chapter icon name and the counters that ChapterController.GetCopyNum
 * puts into its static fields, and then the camera transition starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class CopyController : BaseController {
	
	private static CopyController _instance;
	//预制副本关卡
	public GameObject copyModel;
	//预制副本预览
	public static GameObject go;

	public static CopyController GetInstance()
	{
		// The lookup happens on first use, and the same call registers the instance with
		// BaseController.
		if (_instance == null)
		{
			_instance = ObjectManage.GetMarkObject("Maplevel(Clone)").GetComponent<CopyController>();
			// 告诉基类是哪个子类初始化的。
			BaseController.Instance = _instance;
		}
		return _instance;
	}

	void Awake ()
	{
		base.Awake();
	}
	
	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	}

		public void FromChapterToMapCopy(CopyChapterModel copy)
		{

            FromChapterToLevel(copy);

            string path = copy.BgImageName;
            // This compares the id's string form, so only these two ids take the preview path,
            // which starts the camera transition directly instead of creating levels.
            if (copy.Id.ToString() == "109" || copy.Id.ToString() == "110")
            {
                // Kept static so LevelToChapter can destroy the preview when returning to the
                // chapter view.
                go = (GameObject)Instantiate(Resources.Load("ScenePrefabs/map/CopyPre")) as GameObject;
                Transform trans = go.transform;
                trans.parent = base.transform;
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                go.SetActive(true);
                CopyPreControl.copy = copy;
                base.transform.GetComponent<ChapterToLevel>().ChapterToLevelClick(camera);
            }
            else 
            {
                CreateLeveles(copy);
            }
		}

		/// <summary>
		/// Loads the cached background and sets the rotation quaternion's y component to 180 or 0
		/// according to BgMirror before building the levels.
		/// </summary>
		void SetTexture(CopyChapterModel copy, string path)
		{

            TextureLoader.SetWithCachedTexture(MapBackground, path, null);
            Quaternion trot = MapBackground.transform.localRotation;
            if (copy.BgMirror)
            {
                trot.y = 180f;
            }
            else
            {
                trot.y = 0f;
            }
            MapBackground.transform.localRotation = trot;
            CreateLeveles(copy);
		}
        /// <summary>
        /// 创建关卡
        /// </summary>
		public void CreateLeveles(CopyChapterModel copy)
		{
            // Refreshes ChapterController's static copy counters for this chapter before the
            // levels are read.
            ChapterController.GetCopyNum(copy.Id, null);
			List<LevelModel> levelModles = LevelModel.GetLevelesByChapterId(copy.Id);
						
            LoadLeveles(levelModles, copy);

		}

		public void LoadLeveles(List<LevelModel> lstLeveles, CopyChapterModel copy)
		{
			// Start time for the duration written to the log after the loop.
			int tick = Common.Tick;
			
			Vector3 v = new Vector3(1f, 1f, 1f);
			foreach (var levelModel in lstLeveles)
			{
				GameObject go = Instantiate(copyModel) as GameObject;
				Transform goT = go.transform;
				goT.parent = ob.transform;
				// Gives each level a four-digit name, so id 7 becomes level_0007.
				goT.name = "level_" + levelModel.Id.ToString("#0000");
				goT.localPosition = levelModel.MapPos;
				goT.localScale = v;

				var levelModelController = go.GetComponent<CopyModelController>();
				levelModel.CopySpriter = copy.BtImageName + ".png";
                // Counters are fetched again for each level, so every level gets the values
                // current at its own iteration.
                ChapterController.GetCopyNum(copy.Id, null);
                levelModel.CopyBattleNum = ChapterController.copy_battled_num;
                levelModel.CopyBattleMaxNum = ChapterController.copy_max_num;
                levelModel.CopyRefreshNum = ChapterController.copy_refresh_count;
				levelModel.CopyRefreshTotal = ChapterController.copy_refresh_total;
				levelModel.CopyPtLevel = ChapterController.copy_pt_level;
				levelModel.CopyKnLevel = ChapterController.copy_kn_level;
				levelModel.CopyEmLevel = ChapterController.copy_em_level;
				// Assigning Copy triggers the level controller's Refresh, so every Copy* field
				// above must be set first.
				levelModelController.Copy = levelModel;
			}
			Debug.Log("LoadLeveles ： 耗时 ： " + (Common.Tick - tick));
			// The camera transition starts only after every level object exists.
			base.transform.GetComponent<ChapterToLevel>().ChapterToLevelClick(camera);
		}
}
