/*
 * Builds the level map for one chapter. FromChapterToLevel sets the mode banner, stores the
 * chapter and starts an asynchronous background load. Only when the texture arrives does
 * SetTexture apply it, after which CreateLeveles and LoadLeveles create one city per LevelModel.
 * Update polls static flags set elsewhere and runs the auto city display, the box record fetch or
 * the star bar setup once for each time a flag is raised. The previous and next buttons look up
 * the neighbouring chapter id, and go either reports a lock or clears the cities and reloads
 * through the same path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelController : BaseController
{
    public GameObject cityParten;
    public GameObject cityModelPrefab;
    public GameObject levelFromOb;
    public GameObject Box;
    public GameObject Box2;
    public GameObject Box3;
    public UISlider Slider;
    public static bool isSetBox;
    public static bool isInitBox;
    public Transform flash;

    /// <summary>
    /// The flash marker moves this many local units as the slider goes from 0 to 1.
    /// </summary>
    int FlashPos = 240;
    private List<GameObject> _lstLevelesOb;

    /// <summary>
    /// 章节地图UI对象
    /// </summary>
    public List<GameObject> LstLevelesOb
    {
        get { return _lstLevelesOb; }
        set { _lstLevelesOb = value; }
    }

    private Texture _backTexture;

    private List<LevelModel> _lstLeveles;

    /// <summary>
    /// 城市列表
    /// </summary>
    public List<LevelModel> LstLeveles
    {
        get { return _lstLeveles; }
        set { _lstLeveles = value; }
    }

    private List<GameObject> _lstLevevFormChild;

    private BattleChapterModel _BattleChapterModel;

    private ChapterBaseModel _currentChapter;

    private static LevelController _instance = null;

    private LevelController() { }


    #region

    void Awake()
    {
        base.Awake();

        _lstLeveles = new List<LevelModel>();
        _lstLevelesOb = new List<GameObject>();
        _lstLevevFormChild = new List<GameObject>();

    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        // Each flag is cleared before its work runs, so one raise produces one call.
        if (isAutoShowCityDash)
        {
            isAutoShowCityDash = false;
            AutoShowCityDash(true);
        }

        if (isSetBox)
        {
            isSetBox = false;
            BoxController.GetRecord();
        }

        if (isInitBox)
        {
            isInitBox = false;
            InitStar();
        }
    }

    void InitStar()
    {
        Box.GetComponent<BoxController>().InitStar(BoxController.BoxType.box1);
        Box2.GetComponent<BoxController>().InitStar(BoxController.BoxType.box2);
        Box3.GetComponent<BoxController>().InitStar(BoxController.BoxType.box3);

        ChapterToLevel.isStartMove = true;

        // The slider shows the share of three-star levels. Example: 6 of 24 gives 0.25, which
        // places the flash at x = -273 + 240 * 0.25 = -213.
        float result = (float)BoxController.ThreeStarNum / (float)BoxController.ThreeStarTotalNum;
        Slider.sliderValue = result;
        flash.localPosition = new Vector3(-273 + FlashPos * Slider.sliderValue, -146, 0);
    }

    public System.Collections.IEnumerator GuideGetGift()
    {
        // Waits one frame, then shows the gift guide only when no story guide is open, the mode is
        // PutongMode, the current chapter has the lowest chapter id, and the one-star box gift can
        // be collected.
        yield return 0;
        BoxController oneStarBoxCtrl = Box.GetComponent<BoxController>();
        if (StoryGuideDialogCtrl.GetExistInstance() == null
              && LevelModel.EnvirType == (int)LevelModel.LevelModeType.PutongMode
              && this._currentChapter != null
              && this._currentChapter.Id == BattleChapterModel.MinChapterIdByAll
              && oneStarBoxCtrl != null
              && oneStarBoxCtrl.isThisBoxGiftCanBeGot)
        {
            StoryGuideDialogCtrl.ShowGuide((int)StoryGuideDialogModel.TypeOfGuide.GuideNinetenth);
            StoryGuideDialogCtrl.JudgeAndShowNextWithSide((int)StoryGuideDialogModel.TypeOfGuide.GuideNinetenth, 0, Box, UIAnchor.Side.TopRight);
        }
    }
    #endregion

    #region 方法

    /// <summary>
    /// 显示，隐藏城池简要面板
    /// </summary>
    /// <param name="autoShow"></param>
    private void AutoShowCityDash(bool autoShow)
    {
        // level and autoLevel are the last unlocked city not yet passed that
        // LevelModelController.Refresh recorded while cities were built; until both are set,
        // nothing happens.
        if (autoLevel != null && level != null)
        {
            if (autoLevel.GetComponent<LevelModelController>() != null)
            {
                autoLevel.GetComponent<LevelModelController>().AutoOnClickImageButton(level, autoShow);
            }
        }
    }

    #endregion

    #region

    void OnEnable()
    {
        base.OnEnable();
    }

    void OnDisable()
    {
        base.OnDisable();
    }

    /// <summary>
    /// 实例化单例类对象
    /// </summary>
    /// <returns></returns>
    public static LevelController GetInstance()
    {
        if (null == _instance)
        {
            // The first lookup also stores this controller in BaseController.Instance.
            _instance = ObjectManage.GetMarkObject("Maplevel(Clone)").GetComponent<LevelController>();
            BaseController.Instance = _instance;
        }
        return _instance;
    }



    public void FromChapterToLevel(BattleChapterModel battle)
    {
        string spriteName = null;
        // PutongMode and YingxiongMode each have their own banner sprite; any other mode hides the
        // Type banner.
        switch (LevelModel.EnvirType)
        {
            case (int)LevelModel.LevelModeType.PutongMode:
                spriteName = "map_chapter_name_pt";
                break;
            case (int)LevelModel.LevelModeType.YingxiongMode:
                spriteName = "map_chapter_name_jy";
                break;
            default:
                spriteName = string.Empty;
                break;
        }
        if (spriteName != string.Empty)
        {
            tr.FindChild("Type").FindChild("Bg").GetComponent<UISprite>().spriteName = spriteName;
            tr.FindChild("Type").gameObject.SetActive(true);
        }
        else
        {
            tr.FindChild("Type").gameObject.SetActive(false);
        }

        _currentChapter = battle;

        // The chapter is stored before the base call and the texture load, so GuideGetGift and the
        // id searches in onClickPrev and onClickNext already see the new chapter.
        base.FromChapterToLevel(battle);
        string tbg = "ChapterMaps/" + battle.BgImageName;
        // City creation is chained to the load callback, so no cities exist until the background
        // texture has been cached.
        TextureLoader.BeginPreloadToCache(tbg, true, (StTxtResponse rst) =>
        {
            BaseController.path_bg = rst.data.path;
            SetTexture(battle, tbg);
        }, false);
        
    }

    /// <summary>
    /// 创建城市列表
    /// </summary>
    /// <param name="battle"></param>
    private void CreateLeveles(BattleChapterModel battle)
    {
        List<LevelModel> lstLeveles = LevelModel.GetLevelesByChapterId(battle.Id);

        LstLeveles = lstLeveles;
        LoadLeveles();
    }

    /// <summary>
    /// 加载城市列表
    /// </summary>
    private void LoadLeveles()
    {
        int tick1 = Common.Tick;
        Vector3 levelScale = new Vector3(1, 1, 1);
        LstLevelesOb.Clear();
        List<LevelModel> lstLevel = LstLeveles;
        List<GameObject> lstObj = new List<GameObject>();
        foreach (LevelModel mLevel in lstLevel)
        {

            GameObject goLevel = Instantiate(cityModelPrefab) as GameObject;

            Transform trLevel = goLevel.transform;
            trLevel.parent = ob.transform;
            // Ids are padded to four digits, so id 7 gives level_0007.
            trLevel.name = "level_" + mLevel.Id.ToString("#0000");
            trLevel.localPosition = mLevel.MapPos;
            trLevel.localScale = levelScale;

            LevelModelController mLevelCtrl = goLevel.GetComponent<LevelModelController>();
            // Setting Level runs LevelModelController.Refresh at once. That component's Awake
            // already ran during Instantiate, so its star lookup is ready.
            mLevelCtrl.Level = mLevel;

            lstObj.Add(goLevel);
        }

        LstLevelesOb = lstObj;
        Debug.Log("LoadLeveles ： 耗时 ： " + (Common.Tick - tick1));
        transform.GetComponent<ChapterToLevel>().ChapterToLevelClick(camera);
        
    }

    /// <summary>
    /// 设置背景图片
    /// </summary>
    /// <param name="battle"></param>
    /// <param name="path"></param>
    private void SetTexture(BattleChapterModel battle, string path)
    {
        TextureLoader.SetWithCachedTexture(this.MapBackground, path, null);
        Quaternion quatB = MapBackground.transform.localRotation;
        if (battle.BgMirror)
        {
            quatB.y = 180f;
        }
        else
        {
            quatB.y = 0f;
        }
        MapBackground.transform.localRotation = quatB;
        CreateLeveles(battle);
        // This is set only after the texture load, and onClickPrev and onClickNext read the
        // chapter list from it.
        _BattleChapterModel = battle;
    }

    public static Dictionary<string, object> GetChapterIdByLevelId(int levelId)
    {
        return LevelModel.GetChapterIdByLevelId(levelId);
    }

    /// <summary>
    /// 上一章
    /// </summary>
    public void onClickPrev()
    {
        string str = Strings._(Strings.alreadyFirst);
        List<ChapterBaseModel> chapterModel = new List<ChapterBaseModel>();
        chapterModel = _BattleChapterModel.GetChapteresModel();
        BattleChapterModel battle = null;
        foreach (ChapterBaseModel c in chapterModel)
        {
            // Looks for the chapter whose id is one less than the current one, so chapter 5 looks
            // for 4. If none matches, battle stays null and go shows the already-first message.
            if (c.Id == _currentChapter.Id - 1)
            {
                battle = (BattleChapterModel)c;
                break;
            }
        }
        go(battle, str);
    }
    /// <summary>
    /// 下一章
    /// </summary>
    public void onClickNext()
    {
        string str = Strings._(Strings.alreadyLast);

        List<ChapterBaseModel> chapterModel = new List<ChapterBaseModel>();
        chapterModel = _BattleChapterModel.GetChapteresModel();
        BattleChapterModel battle = null;
        foreach (ChapterBaseModel c in chapterModel)
        {
            // The same search, one id higher; no match makes go show the already-last message.
            if (c.Id == _currentChapter.Id + 1)
            {
                battle = (BattleChapterModel)c;
                break;
            }
        }
        go(battle, str);
    }
    /// <summary>
    /// 上下章跳转
    /// </summary>
    /// <param name="Battle"></param>
    /// <param name="str"></param>
    public void go(BattleChapterModel Battle, string str)
    {
        // The max chapter and the lock flags for the current mode are refreshed before
        // Battle.IsLocked is read, so the check uses current progress.
        BattleChapterModel.GetMaxChapterId();
        if (LevelModel.EnvirType == (int)LevelModel.LevelModeType.YingxiongMode)
        {
            BattleChapterModel.SetLockedJy();
        }
        else
        {
            BattleChapterModel.SetLockedPt();
        }

        if (Battle == null)
        {
            AlertManager.ShowMini(str);
            return;
        }
        Common.SetCustEvent(9);
        if (Battle.IsLocked)
        {
            // Removes every '#' and '@' from the chapter name, then puts the name in place of '#'
            // in the locked message.
            string name = Battle.Name.Replace("#", string.Empty).Replace("@", string.Empty);
            string Str = Strings._(Strings.BattleIsLocked).Replace("#", name);
            AlertManager.ShowMini(Str);
        }
        else
        {
            // An unlocked chapter clears the old cities, updates the shared chapter and box state,
            // and reloads through FromChapterToLevel.
            deleteOld();
            ChapterController.ChapterId = Battle.Id;
            BaseController.IsMoveEnd = false;
            BaseController.IsBack = false;
            ChapterController.ChapterId = Battle.Id;
            BoxController.showBoxChapterModel = Battle;
            ChapterController.CloseFire();
            GetInstance().FromChapterToLevel(Battle);
        }
    }

    public void deleteOld()
    {
        // An object named Cities must exist. Its children are destroyed at the end of the frame,
        // so childCount does not shrink during the loop.
        GameObject cities = GameObject.Find("Cities");

        for (int i = 0; i < cities.transform.childCount; i++)
        {
            Destroy(cities.transform.GetChild(i).gameObject);
        }
    }
    #endregion
}
