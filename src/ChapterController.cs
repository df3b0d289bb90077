/*
 * Runs the map screen where the player picks a mode (campaign chapters, copies or endless), pages
 * through reels and opens a chapter. RefreshAndGotoMap asks the server for fight records.
 * OnGetRecordSuccess turns them into the static maxima and state lists on LevelStateModel, then
 * Enter either forwards to the MapChapter scene or reselects the mode on the live instance. Start
 * wires the buttons and calls the click handler for the stored typeOfModel; that handler loads the
 * chapter lists and calls SelectModel, which sets up the screen and calls init to build one page
 * per reel and spring to PageId. Each spring that settles, from a button or a drag, ends in
 * ChapterSpringFinished, which saves the page and reloads its chapters. Mode, page and
 * return-from-battle flags are static, so they outlive the scene that set them.
 */
using UnityEngine;
using System.Collections;
using com.nucleus.sango.data;
using com.nucleus.ngui.appmain.asset;
using System.Collections.Generic;
using com.nucleus.password;
using com.nucleus.ngui.game;
using com.nucleus.ngui.core.door;
using com.nucleus.ngui.core.common;


public class ChapterController : Controller
{
	/// <summary>
	/// Holds the reel pages built by CreateMapModel and carries the UIGrid, UICenterOnChild and
	/// UIDraggablePanel used for paging; Start reads cellWidth from its grid.
	/// </summary>
	public GameObject MapModelParent;
    /// <summary>
    /// Parent of the single map-level instance that CreateMapPre places at local z 1300.
    /// </summary>
    public GameObject mapLevelParent;
    /// <summary>
    /// Prefab for one page-indicator dot; CreateMapModel makes one per page under pagePar.
    /// </summary>
    public GameObject pagePrefab;
    public GameObject yun;
    public GameObject btnNextReel;
	public GameObject btnUpReel;
    public GameObject btnGeneral;
    public GameObject btnElite;
    public GameObject CopyNum;
    public GameObject ModelName;
    public GameObject TypeName;
    public GameObject ChapterBg_JY;
    public GameObject ChapterModelBgL;
    public GameObject ChapterModelBgR;
    public GameObject ChapterModelBgL2;
    public GameObject ChapterModelBgR2;
    public GameObject btnWorldBoss;
    public GameObject btnWujinBoss;
    public GameObject btnBattle;
    public GameObject btnFuben;
    public GameObject MapEndLess;
    public GameObject MapEndLess_New;
    public GameObject MapFubenAndBattle;
    public GameObject chapterPrefab;
	/// <summary>
	/// Prefab chosen by the mode click handlers and instantiated once per page by CreateMapModel.
	/// </summary>
	private GameObject MapModel;
	public GameObject mapLevel;
	/// <summary>
	/// Mode button that SetChecked last highlighted, so the next call can reset it.
	/// </summary>
	private GameObject oldBtnChecked;
    public GameObject way;
	/// <summary>
	/// Found in Start at Bg_frame/bottom/Page under MapModelParent's parent; SetNum looks up dots
	/// here by name.
	/// </summary>
	private Transform pagePar;
    /// <summary>
    /// Page whose chapters are loaded; ChapterSpringFinished compares against it so that settling
    /// on the same page does not reload it.
    /// </summary>
    private GameObject oldChapter;
    private GameObject newChapter;
    private int chanceBg;
	
	/// <summary>
	/// Reel pages in creation order, named model_0001, model_0002 and so on; ChapterSpringFinished
	/// finds the target page by that name.
	/// </summary>
	private List<GameObject> lstReel;
	private List<GameObject> lstPage;


	/// <summary>
	/// Chapters of the current mode, replaced by SetChapterBaseModel; every chapter-building and
	/// lookup method filters this list by ReelId or Id.
	/// </summary>
	public static List<ChapterBaseModel> LstChapterBase = null;
    public static List<ReelBaseModel> LstReelChapterBase = null;
	
	public static int _oldChaptrPageId = 1;
    /// <summary>
    /// Last page seen in copy mode. Chapter mode keeps its page in the "PageId" cookie instead, and
    /// copy mode restores from this field.
    /// </summary>
    public static int _oldCopyPageId = 1;

    private bool _isMoved = false;
    private static int _chapterId = 0;
    private static int _levelId = 0;
    private static int _reel_id = 0;
    private static int _page_id;
    private static bool _isShortCut = false;
    private static bool _isBackFromBattle = false;
    private static bool _isAuto = false;
	/// <summary>
	/// Background texture path picked by LoadChapterModelTexture and read by SetChapterBGTexture;
	/// being static, it carries over into the next instance.
	/// </summary>
	private static string path = string.Empty;

    public static GameObject fire;
    public static bool IsFirst = true;

	/// <summary>
	/// Set by Enter, the elite and general buttons and the endless handler. While it is false, a
	/// mode handler ignores a click on the mode that is already shown. Each handler clears it after
	/// switching.
	/// </summary>
	private static bool isFirst = false;

    private static ChapterController _instance;

    /// <summary>
    /// Parallel lists read index by index by SetChapterTexture; loadChapter frees the textures,
    /// destroys the objects and clears all three before each chapter load.
    /// </summary>
    public static List<string> chapter_path_old = null;
    public static List<GameObject> chapter_gameobject_old = null;

    public static List<string> chapter_path_name = null;

    /// <summary>
    /// Copy ids taken from the keys of the last GetNeedShowPoiAndCopys reply.
    /// </summary>
    public static List<int> lstShowCopyId = null;

    /// <summary>
    /// Last raw copy-list reply, keyed by copy id as text; GetCopyNum reads one entry from it.
    /// </summary>
    private static Dictionary<string, object> copyNum = new Dictionary<string, object>();
    private static bool _isDefault = true;  		//是否跳转到上次的关卡选择

    /// <summary>
    /// Static so that Start on the next scene load reopens the same mode.
    /// </summary>
    public static ReelChapterModel.ModelType typeOfModel = ReelChapterModel.ModelType.chapter;
    private static string reelChapterName = null;

    public GameObject fuBenHelp;

    
    public UILabel generalTitle;
    public UILabel eliteTitle;
    public GameObject CopyModel;
    public GameObject MapCopy;
    /// <summary>
    /// Fills the two environment tab titles with localized text.
    /// </summary>
    void Awake()
    {
        generalTitle.text = Strings._(Strings.generalTitle);
        eliteTitle.text = Strings._(Strings.eliteTitle);
    }
    public UnityEngine.Camera camera;
    public GameObject rpAwards;
    public GameObject rpFb;
    public GameObject rpEndless;

    private RedPointDialogCtrl _rpAwards;
    private RedPointDialogCtrl _rpFb;
    private RedPointDialogCtrl _rpEndless;

    private GameObject _camera3D;
    /// <summary>
    /// Pages requested by up/next relative to PageId since the last settle, for example +1 after
    /// one next press. It is reset to 0 by initBtnData and by ChapterSpringFinished.
    /// </summary>
    private int mDestIndex;
    private float cellWidth;
    /// <summary>
    /// MapModelParent's x when no button offset is pending; the up/next targets are measured from
    /// it.
    /// </summary>
    private float modelparentX;

	/// <summary>
	/// Allows one up/next press at a time. A press clears it, and SetNum or a settle on the same
	/// page sets it again; initBtnData keeps it off in endless mode.
	/// </summary>
	bool isOpenDj = true;
    /// <summary>
    /// Makes init build the map level only once per mode switch. The mode handlers reset it, and
    /// Start sets it early when it has already built the level after a battle.
    /// </summary>
    private bool isCreateMapPre = false;
	/// <summary>
	/// Coroutine driving screen setup: map level, button wiring, the mode handler, a spring to the
	/// saved page, then a one-frame wait before recentering, guides, red dots and the
	/// return-from-battle jump.
	/// </summary>
	IEnumerator Start ()
    {
        // After a battle without an auto jump, the map level is created before the mode handler
        // runs; isCreateMapPre then stops init from creating it again.
        if (!IsAuto && IsBackFromBattle)
        {
            switch (typeOfModel)
            {
                case ReelChapterModel.ModelType.chapter:
                case ReelChapterModel.ModelType.copy:
                    isCreateMapPre = true;
                    CreateMapPre();
                    break;
                case ReelChapterModel.ModelType.endless:
                    break;
                default:
                    break;
            }

        }
        // Lets the first SetChapterBGTexture call start StartMove.
        isMove = true;
        UIEventListener.Get(btnNextReel).onClick = OnClickBtnNextReel;
		UIEventListener.Get(btnUpReel).onClick = OnClickBtnUptReel;
        UIEventListener.Get(btnElite).onClick = OnClickBtnElite;
        UIEventListener.Get(btnGeneral).onClick = OnClickBtnGeneral;
        UIEventListener.Get(btnFuben).onClick = onClickBtnFuben;
        UIEventListener.Get(btnWorldBoss).onClick = onClickBtnWorldBoss;
        UIEventListener.Get(btnWujinBoss).onClick = onClickBtnWujinBoss;
        UIEventListener.Get(btnBattle).onClick = onClickBtnBattle;
       
        lstReel = new List<GameObject>();
        lstPage = new List<GameObject>();

        IsMoved = false;
        // Clearing these transition flags here reopens the mode buttons and scene return, which
        // OnClickBtnChapter blocked before leaving the screen.
        BaseController.IsBack = true;
        BaseController.IsMoveEnd = true;
        cellWidth = MapModelParent.GetComponent<UIGrid>().cellWidth;
		pagePar = MapModelParent.transform.parent.Find("Bg_frame").Find("bottom").Find("Page");

        isLoadtexture = false;

        ShowUpAndNextBtn(true);
        // Enter has set isFirst to true, so the handler for the mode that is already stored gets
        // past its repeat-click guard and builds the screen.
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                onClickBtnBattle(gameObject);
                break;
            case ReelChapterModel.ModelType.copy:
                onClickBtnFuben(gameObject);
                break;
            case ReelChapterModel.ModelType.endless:
                ShowUpAndNextBtn(false);
                onClickBtnWujinBoss(gameObject);
                break;
            default:
                break;
        }

        MovePosOfCentent();

        // Waits one frame so the grid children created during this frame exist before Recenter
        // runs.
        yield return 0;
        MapModelParent.GetComponent<UICenterOnChild>().Recenter();
        SceneManager.GetInstance().UnloadUnused();

        int nowLv = RoleData.Own().Lv;
        // This guide shows only when the role's level equals the unlock level exactly, so it
        // appears once, at that level.
        if (nowLv == LevelOpenSystem.openLv(9))
        {
            StoryGuideDialogCtrl.ShowGuide(9);
            StoryGuideDialogCtrl.JudgeAndShowNextWithSide((int)com.nucleus.sango.data.GuideID.EliteTip, (int)com.nucleus.sango.data.StepNumInEliteGuide.CopyTip, btnElite, UIAnchor.Side.Left);
        }
        StoryGuideDialogCtrl.JudgeAndShowNextWithSide((int)com.nucleus.sango.data.GuideID.OldBossTip, (int)com.nucleus.sango.data.StepNumInOldBossGuide.TapOldBossBtn, btnWujinBoss, UIAnchor.Side.Right);
        if (nowLv == LevelOpenSystem.openLv(17))
        {
            StoryGuideDialogCtrl.ShowGuide(14);
            StoryGuideDialogCtrl.JudgeAndShowNextWithSide((int)GuideID.XiaoTongYaMenTip, (int)StepNumInXiaoTongYaMenTip.CopyTip, btnFuben, UIAnchor.Side.Right);
        }
        RefreshRedPoint();

        // Runs last so that LstChapterBase is already built for the chapter lookup in
        // isBackFromBattleMethod.
        judgeAndShowEndlessBtn();
        isBackFromBattleMethod();
    }

    /// <summary>
    /// Hides the endless button when the role is below the level LevelOpenSystem gives for 23 and
    /// Common.IsShowVipRelated is false, or when that level is 0. For example, with an unlock level
    /// of 30, a level-25 role without VIP display does not see the button.
    /// </summary>
    void judgeAndShowEndlessBtn()
    {
        if ((RoleData.Own().Lv < LevelOpenSystem.openLv(23) && !Common.IsShowVipRelated()) || LevelOpenSystem.openLv(23) == 0)
        {
            btnWujinBoss.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Up/next buttons are shown for chapter and copy paging and hidden for endless, which has a
    /// single page.
    /// </summary>
    private void ShowUpAndNextBtn(bool isShow)
    {
        if (isShow)
        {
            btnUpReel.SetActive(true);
            btnNextReel.SetActive(true);
        }
        else
        {
            btnUpReel.SetActive(false);
            btnNextReel.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or removes the endless and copy red dots on the BattleMapLayer. The copy dot stays
    /// while the remaining count is positive, where remaining is config copy_num plus the VIP
    /// Copy_add minus the role's CopyNum. For example, 5 + 2 − 7 = 0 removes it.
    /// </summary>
    public void RefreshRedPoint()
    {
        int nowLv = RoleData.Own().Lv;

        if (nowLv >= LevelOpenSystem.openLv(23))
        {
            int nowEndLessLife = RoleData.Own().endlessLife;
            if (nowEndLessLife > 0)
            {
                _rpEndless = RedPointDialogCtrl.Show(rpEndless, 0, 40);
                Common.ChangeLayerTo(_rpEndless.transform, "BattleMapLayer");
            }
            else if (_rpEndless != null)
            {
                _rpEndless.DestoryGo();
                _rpEndless = null;
            }
        }
        if (nowLv >= LevelOpenSystem.openLv(17))
        {
            // ConfigSystem's copy_num value is turned into text and parsed, so it must hold an
            // integer.
            int nowMax = int.Parse(ConfigSystem.GetInstance().GetParamByKey("copy_num").ToString()) + RoleData.Own().vipModel.Copy_add;
            int nowHasUsed = RoleData.Own().CopyNum;
            int temp = nowMax - nowHasUsed;
            if (temp > 0)
            {
                _rpFb = RedPointDialogCtrl.Show(rpFb, 0, 40);
                Common.ChangeLayerTo(_rpFb.transform, "BattleMapLayer");
            }
            else if (_rpFb != null)
            {
                _rpFb.DestoryGo();
                _rpFb = null;
            }
        }
    }
    public void CloseWay()
    {
        way.SetActive(false);
    }
    public void OpenWay()
    {
        way.SetActive(true);
    }
    /// <summary>
    /// Puts a fresh map level under mapLevelParent: mapLevel for chapter mode, MapCopy for copy
    /// mode. No prefab is chosen for any other mode.
    /// </summary>
    private void CreateMapPre()
    {
        GameObject mapLevel_new = null;
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                mapLevel_new = mapLevel;
                break;
            case ReelChapterModel.ModelType.copy:
                //副本场景
                mapLevel_new = MapCopy;
                break;
        }
        // The existing level is destroyed only when a new prefab was chosen.
        if (mapLevelParent.transform.GetChildCount() != 0)
        {
            GameObject oldmap = mapLevelParent.transform.GetChild(0).gameObject;
            if (mapLevel_new != null)
            {
                Destroy(oldmap);
            }
        }
        GameObject go = Instantiate(mapLevel_new) as GameObject;
        Transform go_trans = go.transform;
        go_trans.parent = mapLevelParent.transform;
        go_trans.localPosition = new Vector3(0, 0, 1300);
        go_trans.localScale = new Vector3(1, 1, 1);
        // Renaming the clone keeps its name the same whichever prefab it came from.
        go_trans.name = "Maplevel(Clone)";

    }

    #region 静态
    public static bool IsAuto
    {
        get
        {
            return _isAuto;
        }
        set
        {
            _isAuto = value;
        }
    }
    /// <summary>
    /// 是不是快速战斗
    /// </summary>
    public static bool IsShortCut
    {
        set
        {
            _isShortCut = value;
        }
        get
        {
            return _isShortCut;
        }
    }
    public static bool IsBackFromBattle
    {
        get
        {
            return _isBackFromBattle;
        }
        set
        {
            _isBackFromBattle = value;
        }
    }
    #endregion

    void Update()
    {
		
    }

    void openMotionBlur(bool open) 
    {
        yun.SetActive(true);
    }

    /// <summary>
    /// Takes the Camera3D marked object and subscribes to drag-begin, the centering finish and
    /// scene return. OnDisable removes the same three handlers, so re-enabling does not stack them.
    /// </summary>
    void OnEnable()
    {
        _camera3D = ObjectManage.GetMarkObject("Camera3D");
        openMotionBlur(true);
        FingerGestures.OnFingerDragBegin += OnFingerDragBegin;
        MapModelParent.GetComponent<UICenterOnChild>().onFinished += ChapterSpringFinished;
        SceneManager.onWillReturnScene += OnWillReturnScene;

    }
    void OnDisable()
    {
        openMotionBlur(false);
        FingerGestures.OnFingerDragBegin -= OnFingerDragBegin;
        MapModelParent.GetComponent<UICenterOnChild>().onFinished -= ChapterSpringFinished;
        SceneManager.onWillReturnScene -= OnWillReturnScene;
    }

    /// <summary>
    /// Blocks leaving the scene while BaseController.IsMoveEnd is false, that is, while a chapter
    /// transition started by OnClickBtnChapter is under way.
    /// </summary>
    bool OnWillReturnScene()
    {
        if (!BaseController.IsMoveEnd)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// States of a star box as BoxController.setBoxState draws them: 2 is opened, its reward taken.
    /// </summary>
    public static class ThreeState
    {
        public const int HaveReward = 2;
    }

    /// <summary>
    /// 获取类的单例对象
    /// </summary>
    /// <returns></returns>
    public static ChapterController GetInstance()
    {
        // The component is looked up on the marked object "MapChapters(Clone)" only while the
        // static cache is null; later calls return the cached component.
        if (_instance == null)
        {
            _instance = ObjectManage.GetMarkObject("MapChapters(Clone)").GetComponent<ChapterController>();
        }
        return _instance;
    }
    public bool IsMoved
    {
        get { return _isMoved; }
        set { _isMoved = value; }
    }

    #region 章节静态方法
    /// <summary>
    /// One-based index of the page in view; it matches the page names model_0001 and page_0001.
    /// </summary>
    public static int PageId
    {
        get { return _page_id; }
        set { _page_id = value; }
    }
    public static int ReelId
    {
        get { return _reel_id; }
        set { _reel_id = value; }
    }


    /// <summary>
    /// Sets isFirst so that LoadChapterModelTexture forwards to the MapChapter scene instead of
    /// reselecting on an existing instance.
    /// </summary>
    public static void Enter()
    {
        Debug.Log("todo...");
        isFirst = true;
        LoadChapterModelTexture();
    }

    public static void OpenFire()
    {
        if (fire != null)
        {
            fire.SetActive(true);
        }
    }

    public static void CloseFire()
    {
        if (fire != null)
        {
            fire.SetActive(false);
        }
    }
    /// <summary>
    /// Turns fire off only when the caller says it is coming back from battle.
    /// </summary>
    public static void isCloseFire(bool isBackofBattle)
    {
        if (isBackofBattle)
        {
            CloseFire();
        }

    }
    /// <summary>
    /// Picks the background path for the current mode. When isFirst is set it forwards to the map
    /// scene, whose Start builds everything; otherwise it reselects the mode on the instance that
    /// GetInstance returns.
    /// </summary>
    private static void LoadChapterModelTexture()
    {
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                path = "OtherTextures/battle_background1.jpg";
                break;
            case ReelChapterModel.ModelType.copy:
				path = "OtherTextures/battle_background2.jpg";
                break;
            case ReelChapterModel.ModelType.endless:
                path = "OtherTextures/battle_background4.jpg";
                break;
            default:
                break;
        }
        
        if (isFirst)
        {
            App.Forward(Scenes.MapChapter);
        }
        else
        {
            GetInstance().SelectModel();
        }
    }

    /// <summary>
    /// Destroys the page and dot objects; CreateMapModel clears the lists after this call.
    /// </summary>
    private void DestoryChapterPanel()
    {
        if (lstReel != null)
        {
            foreach (GameObject go in lstReel)
            {
                Destroy(go);
            }
        }
        if (lstPage != null)
        {
            foreach (GameObject go in lstPage)
            {
                Destroy(go);
            }
        }
    }
	/// <summary>
	/// Clears the sprites of the previously highlighted button and highlights ob. When ob is
	/// already highlighted, only the highlight is applied again.
	/// </summary>
	private void SetChecked(GameObject ob)
	{
		if(oldBtnChecked != ob && oldBtnChecked != null)
		{
			oldBtnChecked.GetComponent<UIImageButton>().normalSprite = "none";
			oldBtnChecked.transform.FindChild("Bg").GetComponent<UISprite>().spriteName = "none";
			oldBtnChecked.transform.FindChild("Bg").GetComponent<UISprite>().MakePixelPerfect();
		}
		
		ob.GetComponent<UIImageButton>().normalSprite = "battle_button_d";
		ob.transform.FindChild("Bg").GetComponent<UISprite>().spriteName = "battle_button_d";
		ob.transform.FindChild("Bg").GetComponent<UISprite>().MakePixelPerfect();
		oldBtnChecked = ob;
	}

    /// <summary>
    /// Loads the current path into both background halves; isMove ensures StartMove is started once
    /// per Start.
    /// </summary>
    public void SetChapterBGTexture()
    {
        TextureLoader.BeginLoad(ChapterModelBgL, path);
        TextureLoader.BeginLoad(ChapterModelBgR, path);
        if (isMove)
        {
            isMove = false;
            StartCoroutine(StartMove());
        }
    }

    /// <summary>
    /// Set to true in Start and cleared when SetChapterBGTexture starts StartMove.
    /// </summary>
    bool isMove;
    IEnumerator StartMove()
    {
        GameObject go = ChapterModelBgL.transform.parent.gameObject;
        GameObject go2 = ChapterModelBgL2.transform.parent.gameObject;
        isTrue = true;
        isTrue2 = true;
        time1 = 30F;
        time2 = 60F;
       
        yield return 0;
    }
    /// <summary>
    /// When the first background's tween finishes, its timer goes back to 60, the object snaps to x
    /// 1000 with a near-zero tween, isTrue is raised, and the handler unsubscribes so it runs once
    /// per tween.
    /// </summary>
    void onFinishedMove(UITweener tween)
    {
        time1 = 60F;
        TweenPosition.Begin(tween.gameObject, 0.0001f, new Vector3(1000, 10F, 0));
        isTrue = true;
        tween.onFinished -= onFinishedMove;
    }
    /// <summary>
    /// Same reset for the second background, using time2 and isTrue2.
    /// </summary>
    void onFinishedMove2(UITweener tween)
    {
        time2 = 60F;
        TweenPosition.Begin(tween.gameObject, 0.00001f, new Vector3(1000, 10F, 0));
        isTrue2 = true;
        tween.onFinished -= onFinishedMove2;
    }
    /// <summary>
    /// Build order: background, map level (once per mode switch), page count, pages, then the
    /// spring into position. Chapter and copy use one page per reel, and endless uses one page.
    /// Example: 5 reels gives midPage 2, so CreateMapModel puts the dots at x −28, 0, 28, 56 and
    /// 84.
    /// </summary>
    void init()
    {
        SetChapterBGTexture();

        int pageCount = 1; int midPage = 0;
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
            case ReelChapterModel.ModelType.copy:
                if (!isCreateMapPre)
                {
                    isCreateMapPre = true;
                    CreateMapPre();
                }
                RefreshChapterLock();
                pageCount = LstReelChapterBase.Count;
                midPage = pageCount / 2;
                break;
            case ReelChapterModel.ModelType.endless:
                pageCount = 1;
                break;
        }
        CreateMapModel(pageCount, midPage);

        StartCoroutine(SetPosition());
    }
    /// <summary>
    /// 移动当前页到最近的关卡，或指定到最大的pageid
    /// </summary>
    private void MovePosOfCentent()
    {
        // Example: cellWidth 800 and PageId 3 give x −1600. A spring strength of 1000 makes the
        // move almost instant, and its finish runs initBtnData.
        float move_distance = -cellWidth * (PageId - 1);
        Vector3 temp = new Vector3(move_distance, 0, 0);

        Debug.Log("todo..");
        SpringPanel sp = SpringPanel.Begin(MapModelParent, temp, 1000);
        sp.onFinished += onFinished;
    }


    void onFinished()
    {
        initBtnData();
    }

    /// <summary>
    /// Springs the grid slowly toward 0, waits one frame so that the pages created in init exist,
    /// repositions the grid, and then jumps to PageId.
    /// </summary>
    IEnumerator SetPosition()
    {
        SpringPanel sp = SpringPanel.Begin(MapModelParent, new Vector3(0, 0, 0), 8);
        yield return 0;
        MapModelParent.GetComponent<UIGrid>().Reposition();

        MovePosOfCentent();
    }

    /// <summary>
    /// For each index of chapter_path_old, loads chapter_path_name[i] into the "ico" child of
    /// chapter_gameobject_old[i], so the three lists must match in length and order.
    /// </summary>
    public static void SetChapterTexture()
    {
        for (int i = 0; i < chapter_path_old.Count; i++)
        {
            GameObject go = chapter_gameobject_old[i].transform.FindChild("ico").gameObject;
            string path = chapter_path_name[i];
            TextureLoader.BeginLoad(go, path);
        }

    }

    /// <summary>
    /// Frees the previous page's chapter textures and objects, converts the page number into a reel
    /// id, and builds that reel's chapters for the current mode.
    /// </summary>
    private void loadChapter(int reel_id, GameObject chapterPanel)
    {
        if (chapter_path_old != null)
        {
            foreach (string item in chapter_path_old)
            {
                TextureLoader.getInstance().RemoveFromBufferByPath(item);
            }

            foreach (GameObject item in chapter_gameobject_old)
            {
                Destroy(item);
            }
            chapter_path_old.Clear();
            chapter_gameobject_old.Clear();
            chapter_path_name.Clear();
        }
        else
        {
            chapter_path_old = new List<string>();
            chapter_gameobject_old = new List<GameObject>();
            chapter_path_name = new List<string>();
        }
        // Maps a page number to a reel id. Example: the reel with PageId 2 and Id 7 turns 2 into
        // 7. If several reels match, the last one wins; if none matches, the page number is passed
        // on unchanged.
        foreach (ReelBaseModel item in LstReelChapterBase)
        {
            if (item.PageId == reel_id)
            {
                reel_id = item.Id;
            }
        }
        if (typeOfModel == ReelChapterModel.ModelType.chapter)
        {
            //战役模式加载关卡
            CreateBattleGame(reel_id, chapterPanel);
        }
        else if (typeOfModel == ReelChapterModel.ModelType.copy)
        {
            //副本模式加载关卡
            CreateCopyGame(reel_id, chapterPanel);
        }
    }

    /// <summary>
    /// 创建战役模式关卡
    /// </summary>
    private void CreateBattleGame(int reel_id, GameObject chapterPanel)
    {
        // Creates one chapterPrefab per chapter in the reel, at the chapter's MapPos. The "#0000"
        // format pads the id, so id 12 becomes Chapter_0012. The cast to BattleChapterModel
        // expects the battle list that SetChapterBaseModel builds in chapter mode.
        foreach (ChapterBaseModel chapter in LstChapterBase)
        {
            if (chapter.ReelId == reel_id)
            {
                GameObject go = Instantiate(chapterPrefab) as GameObject;
                Transform go_trans = go.transform;
                go_trans.parent = chapterPanel.transform;
                go.name = "Chapter_" + chapter.Id.ToString("#0000");
                go_trans.localPosition = chapter.MapPos;
                go_trans.localScale = new Vector3(1, 1, 1);

                ChapterModelController cmc = go.GetComponent<ChapterModelController>();
                cmc.Battle = (BattleChapterModel)chapter;
            }
        }
    }

    /// <summary>
    /// 创建副本模式关卡
    /// </summary>
    private void CreateCopyGame(int reel_id, GameObject chapterPanel)
    {
        // Asks the server which copies to show, then builds the reel's copies in the reply
        // callback. If the reply is null, copyNum becomes null, the callback returns early and no
        // copies are built.
        if (lstShowCopyId != null)
        {
            lstShowCopyId.Clear();
        }
        else
        {
            lstShowCopyId = new List<int>();
        }
        Dictionary<string, object> dic = new Dictionary<string, object>();

        DataHelper.GetInstance().SendDataAsync((ushort)(com.nucleus.player.logiccommon.enumData.CommandSet.UIRequestSystemCommand), (ushort)(com.nucleus.player.logiccommon.enumData.UIRequestSystemCommand.GetNeedShowPoiAndCopys), dic,
            false,
            (ushort m, ushort n, Dictionary<string, object> rst) =>
            {
                copyNum = rst;
                if (rst == null)
                {
                    return;
                }
                foreach (KeyValuePair<string, object> item in rst)
                {
                    // Each key must be an integer string; int.Parse throws otherwise.
                    int key = int.Parse(item.Key.ToString());
                    lstShowCopyId.Add(key);
                }
                CreateCopyGame_(reel_id, chapterPanel);
            });
    }

    /// <summary>
    /// 创建副本模式关卡
    /// </summary>
    private void CreateCopyGame_(int reel_id, GameObject chapterPanel)
    {
        // Same layout as CreateBattleGame, but it uses the CopyModel prefab and hands each
        // CopyChapterModelController its copy.
        foreach (ChapterBaseModel chapter in LstChapterBase)
        {
            if (chapter.ReelId == reel_id)
            {
                GameObject go = Instantiate(CopyModel) as GameObject;
                Transform go_trans = go.transform;
                go_trans.parent = chapterPanel.transform;
                go.name = "Chapter_" + chapter.Id.ToString("#0000");
                go_trans.localPosition = chapter.MapPos;
                go_trans.localScale = new Vector3(1, 1, 1);
                CopyChapterModelController cmc = go.GetComponent<CopyChapterModelController>();
                cmc.Copy = (CopyChapterModel)chapter;
            }
        }
    }

    /// <summary>
    /// 获取当前副本数量
    /// </summary>
    /// <param name="id">id</param>
    public static void GetCopyNum(int id, LevelModel level = null)
    {
        // The dictionary indexer throws if copyNum holds no entry for id, so the copy-list reply
        // covering this id must have arrived first. Each field is text parsed as an integer. The
        // values go into the static copy_* fields and, when a level is given, into that level.
        Dictionary<string, object> list = copyNum[id.ToString()] as Dictionary<string, object>;
        copy_battled_num = int.Parse(list["battled_num"].ToString());
        copy_max_num = int.Parse(list["copyNum"].ToString());
        copy_refresh_total = int.Parse(list["refresh_total"].ToString());
        copy_refresh_count = int.Parse(list["refreshed_count"].ToString());
        copy_pt_level = int.Parse(list["copy_tp"].ToString());
        copy_kn_level = int.Parse(list["copy_jy"].ToString());
        copy_em_level = int.Parse(list["copy_em"].ToString());
        if (level != null)
        {
            level.CopyBattleNum = copy_battled_num;
            level.CopyBattleMaxNum = copy_max_num;
            level.CopyRefreshNum = copy_refresh_count;
            level.CopyRefreshTotal = copy_refresh_total;
            level.CopyPtLevel = copy_pt_level;
            level.CopyKnLevel = copy_kn_level;
            level.CopyEmLevel = copy_em_level;
        }

    }

    public static int copy_battled_num;         //已通关的每日副本数量
    public static int copy_max_num;             //副本总数
    public static int copy_refresh_total;       //刷新总次数
    public static int copy_refresh_count;       //刷新次数
    public static int copy_pt_level;            //平原战等级
    public static int copy_kn_level;            //剿匪等级
    public static int copy_em_level;            //精英战等级

	/// <summary>
	/// Jumps from elsewhere into chapter mode aimed at one chapter and level. The static fields it
	/// sets are read after the records arrive. Passing true to RefreshAndGotoMap clears _isDefault,
	/// so the saved PageId and environment cookies are ignored and the given environment type stays
	/// in force.
	/// </summary>
	public static void AutoDashboardByChapterIdAndLevelId(int type, int chapterId, int levelId = 0)
	{
		bool isFirst = true;
        LevelModel.EnvirType = type;
		ChapterId = chapterId;
        AutoLevelId = levelId;
		typeOfModel = ReelChapterModel.ModelType.chapter;
        IsBackFromBattle = true;
        IsAuto = true;
		RefreshAndGotoMap(isFirst);
		
	}

	/// <summary>
	/// Runs when the PageId spring finishes: resets the pending offset, records the base x, and
	/// turns up/next on for chapter and copy but off for endless.
	/// </summary>
	private void initBtnData()
	{
		mDestIndex = 0;
		modelparentX = MapModelParent.transform.localPosition.x;
		switch (typeOfModel)
		{
			case ReelChapterModel.ModelType.chapter:
			case ReelChapterModel.ModelType.copy:
				isOpenDj = true;
				break;
			case ReelChapterModel.ModelType.endless:
				isOpenDj = false;
				break;
		}
        
		
	}
	/// <summary>
	/// False until a mode handler first runs in this instance. The first handler calls SelectModel
	/// directly; later ones go through LoadChapterModelTexture so the background path follows the
	/// new mode.
	/// </summary>
	bool isLoadtexture = false;


	/// <summary>
	/// Asks for the next page. Example: cellWidth 800 and a base x of −1600 (page 3) with
	/// mDestIndex 1 give a target of −2400. dj tells ChapterSpringFinished that the target came
	/// from a button, and out-of-range pages are clamped there.
	/// </summary>
	private void OnClickBtnNextReel(GameObject goEvent)
	{
		if (!BaseController.IsMoveEnd)
		{
			return;
		}
		if (typeOfModel == ReelChapterModel.ModelType.endless)
		{
			return;
		}
		if (isOpenDj)
		{
			isOpenDj = false;
			mDestIndex++;
			IsMoved = true;
			dj = true;
			float move_distance = -cellWidth * mDestIndex + modelparentX;
			Vector3 temp = new Vector3(move_distance, 0, 0);
            SpringPanel sp = SpringPanel.Begin(MapModelParent, temp, 8);
            sp.onFinished += ChapterSpringFinished;
		}
	}
	/// <summary>
	/// Mirror of the next button. From the same page 3, mDestIndex −1 gives a target of −800.
	/// </summary>
	private void OnClickBtnUptReel(GameObject goEvent)
	{
		if (!BaseController.IsMoveEnd)
		{
			return;
		}
		if (typeOfModel == ReelChapterModel.ModelType.endless)
		{
			return;
		}
		if (isOpenDj)
		{
			Common.LogError("Up");
			isOpenDj = false;
			mDestIndex--;
			IsMoved = true;
			dj = true;
			float move_distance = modelparentX -cellWidth * mDestIndex;
			Vector3 temp = new Vector3(move_distance, 0, 0);
            SpringPanel sp = SpringPanel.Begin(MapModelParent, temp, 8);
            sp.onFinished += ChapterSpringFinished;
		}

	}
    /// <summary>
    /// Switches to the elite environment when it is unlocked and not already active, saves "jy" in
    /// the cookie, and reruns the current mode handler. isFirst is set so the repeat guard lets it
    /// through.
    /// </summary>
    private void OnClickBtnElite(GameObject goEvent)
    {
        if (!BaseController.IsMoveEnd)
        {
            return;
        }
        if (!LevelOpenSystem.needOpenByLv((int)LevelOpenSection.EliteBattle))
        {
            return;
        }

        if (LevelModel.EnvirType == (int)LevelEnvirType.EnvirJianYuan)
        {
            return;
        }        
        isFirst = true;
        LevelModel.EnvirType = (int)LevelEnvirType.EnvirJianYuan;

		Cookie.Set("BattleEnvirType", "jy");
        SelectBattleType();

    }

    /// <summary>
    /// Switches to the plain environment in the same way and saves "pt"; no unlock check is made.
    /// </summary>
    private void OnClickBtnGeneral(GameObject goEvent)
    {
        if (!BaseController.IsMoveEnd)
        {
            return;
        }

        if (LevelModel.EnvirType == (int)LevelEnvirType.EnvirPingYuan)
        {
            return;
        }
        isFirst = true;
        LevelModel.EnvirType = (int)LevelEnvirType.EnvirPingYuan;
		Cookie.Set("BattleEnvirType", "pt");
        SelectBattleType();

    }

    /// <summary>
    /// Copy mode entry. When copies are locked and the screen came here through an auto jump, the
    /// auto flags are dropped and it falls back to chapter mode. isFirst is cleared before
    /// LoadChapterModelTexture, so that call reselects on the live instance instead of forwarding
    /// to the scene again.
    /// </summary>
    private void onClickBtnFuben(GameObject goEnevt)
    {
        if (!BaseController.IsMoveEnd)
        {
            return;
        }
        if (!LevelOpenSystem.needOpenByLv((int)LevelOpenSection.OldBattle))
        {
            if (IsAuto)
            {
                IsAuto = false;
                IsBackFromBattle = false;
                onClickBtnBattle(goEnevt);
            }
            return;
        }

        if (typeOfModel == ReelChapterModel.ModelType.copy && !isFirst)
        {
            Debug.Log("不要重复点击 副本模式");
            return;
        }


        isCreateMapPre = false;
        isFirst = false;
        Debug.Log("副本模式");
        typeOfModel = ReelChapterModel.ModelType.copy;
		Cookie.Set("typeOfModel", "copy");
        SetChapterBaseModel();
        MapModel = MapFubenAndBattle;
        if (isLoadtexture)
        {
            LoadChapterModelTexture();
        }
        else
        {
            SelectModel();
            isLoadtexture = true;
        }

           
        ShowUpAndNextBtn(true);
    }

    /// <summary>
    /// Endless mode entry, with the same locked fallback. It picks MapEndLess for "1" and
    /// MapEndLess_New for "2"; any other value logs an error and keeps the previous MapModel.
    /// SetChapterBaseModel is not called here because endless builds a single page with no
    /// chapters.
    /// </summary>
    void onClickBtnWujinBoss(GameObject goEnevt)
    {
        isFirst = true;
        if (!BaseController.IsMoveEnd)
        {
            return;
        }

        if (!LevelOpenSystem.needOpenByLv((int)LevelOpenSection.Endless))
        {
            if (IsAuto)
            {
                IsAuto = false;
                IsBackFromBattle = false;
                onClickBtnBattle(goEnevt);
            }
            return;
        }
        if (typeOfModel == ReelChapterModel.ModelType.endless && !isFirst)
        {
            Debug.Log("不要重复点击 无尽模式");
            return;
        }


        isCreateMapPre = false;
        isFirst = false;
        Debug.Log("无尽模式");
        typeOfModel = ReelChapterModel.ModelType.endless;
		Cookie.Set("typeOfModel", "endless");
        string model = RoleData.Own().sParamEndlessModel;

        if (model == "1")
        {
            MapModel = MapEndLess;
        }
        else if (model == "2")
        {
            MapModel = MapEndLess_New;
        }
        else
        {
            Debug.LogError("err!无尽打开模式配置错误!");
        }
        

        if (isLoadtexture)
        {
            LoadChapterModelTexture();
        }
        else
        {
            SelectModel();
            isLoadtexture = true;
        }
        ShowUpAndNextBtn(false);
    }
    /// <summary>
    /// Shows a "mode not open" notice.
    /// </summary>
    void onClickBtnWorldBoss(GameObject goEnevt)
    {
        if (!BaseController.IsMoveEnd)
        {
            return;
        }

        AlertManager.ShowMini(Strings._(Strings.ModeNotOpen));
        
    }

    /// <summary>
    /// Chapter mode entry. The environment comes from the cookie only when _isDefault is set; an
    /// auto jump keeps the type that AutoDashboardByChapterIdAndLevelId gave.
    /// </summary>
    void onClickBtnBattle(GameObject goEnevt)
    {
        if (!BaseController.IsMoveEnd)
        {
            return;
        }

        if (typeOfModel == ReelChapterModel.ModelType.chapter && !isFirst)
        {
            Debug.LogError("不要重复点击");
            return;
        }

        isCreateMapPre = false;
        isFirst = false;

        typeOfModel = ReelChapterModel.ModelType.chapter;
		Cookie.Set("typeOfModel", "chapter");
		if (Cookie.Exist("BattleEnvirType") && _isDefault)
		{
			switch (Cookie.Get("BattleEnvirType"))
			{ 
				case "jy":
		    		LevelModel.EnvirType = (int)LevelEnvirType.EnvirJianYuan;
		    		break;
				case "pt":
					LevelModel.EnvirType = (int)LevelEnvirType.EnvirPingYuan;
					break;
				default: 
					break;
			}
		}
        SetChapterBaseModel();
        MapModel = MapFubenAndBattle;
        if(isLoadtexture)
        {
            LoadChapterModelTexture();
        }
        else
        {
            SelectModel();
                isLoadtexture = true;
        }
            
        ShowUpAndNextBtn(true);
    }
    /// <summary>
    /// Replaces both lists with the chapters and reels built by the battle or copy factory,
    /// depending on the mode; only chapter and copy are handled.
    /// </summary>
    private void SetChapterBaseModel()
    {
        LstChapterBase = new List<ChapterBaseModel>();
        LstReelChapterBase = new List<ReelBaseModel>();
        ChapterBaseModel cbm = null;
        BattleFactory cbmfactory = ChapterBaseModel.GetInstance().Factory;

        ReelBaseModel rbm = null;
        BattleFactory rbmfactory = ReelBaseModel.GetInstance().Factory;
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                cbm = (ChapterBaseModel)cbmfactory.MakeBattle();
                rbm = (ReelBaseModel)rbmfactory.MakeBattleChapter();
                break;
            case ReelChapterModel.ModelType.copy:
                cbm = (ChapterBaseModel)cbmfactory.MakeCopy();
                rbm = (ReelBaseModel)rbmfactory.MakeCopyChapter();
                break;
        }
        LstChapterBase = cbm.GetChapteresModel();
        LstReelChapterBase = rbm.GetAllReelChapter();
    }
    /// <summary>
    /// Builds one page per reel at the origin for the grid to lay out, plus a dot per page in
    /// chapter and copy modes. Only the page equal to PageId gets the highlighted dot, becomes
    /// oldChapter and has its chapters loaded.
    /// </summary>
    private void CreateMapModel(int pageCount, int midPage)
    {
        DestoryChapterPanel();

        lstReel.Clear();
        lstPage.Clear();

        for (int i = 1; i <= pageCount; i++)
        {
            GameObject reel = Instantiate(MapModel) as GameObject;
            Transform reel_trans = reel.transform;
            reel_trans.parent = MapModelParent.transform;
            reel.name = "model_" + i.ToString("#0000");
            reel_trans.localPosition = new Vector3(0, 0, 0);
            reel_trans.localScale = new Vector3(1, 1, 1);
            lstReel.Add(reel);
            switch (typeOfModel)
            {
                case ReelChapterModel.ModelType.chapter:
                case ReelChapterModel.ModelType.copy:
                    GameObject page = Instantiate(pagePrefab) as GameObject;
                    Transform page_trans = page.transform;
                    page_trans.parent = pagePar;
                    page.name = "page_" + i.ToString("#0000");
                    page_trans.localPosition = new Vector3((i - midPage) * 28, 0, 0);
                    page_trans.localScale = new Vector3(1, 1, 1);
                    lstPage.Add(page);

                    if (PageId == i)
                    {
                        SetSprite(page, "bg", "battle_page_d");
                        page_trans.Find("bg").GetComponent<UISprite>().MakePixelPerfect();
                        SetNum(PageId);
                        oldChapter = reel;
                        loadChapter(i, reel);
                    }
                    break;
                default:
                    break;
            }

        }

        // The guide steps anchor to Chapter_0001 when it is in the scene; otherwise any running
        // guide is interrupted.
        GameObject Chapter_0001_goChapter = GameObject.Find("Chapter_0001");
        if (Chapter_0001_goChapter != null)
        {

            int gid = StoryGuideDialogCtrl.guideID;
            if (gid == 1)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext((int)stageNum.clickStage1, (int)StepNumInNewBeginnerGuide.TapBattle2, Chapter_0001_goChapter);
            }
            else if (gid == 2)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext((int)GuideID.TongQueTaiTip, (int)com.nucleus.sango.data.StepNumInTongQueTaiTip.TapChapter2, Chapter_0001_goChapter);
            }
            if (RoleData.Own().Lv == LevelOpenSystem.openLv(10))
            {
                StoryGuideDialogCtrl.JudgeAndShowNext((int)com.nucleus.sango.data.GuideID.TapFrontStage, (int)com.nucleus.sango.data.StepNumInTapFrontStageGuide.TapLevel2, Chapter_0001_goChapter);
            }
        }
        else
        {
            StoryGuideDialogCtrl.JudgeAndInterruptGuide();
        }
    }

    private void SelectBattleType()
    {
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                onClickBtnBattle(gameObject);
                break;
            case ReelChapterModel.ModelType.copy:
                onClickBtnFuben(gameObject);
                break;
        }
    }
	/// <summary>
	/// Turns goBack's sprite, or its child at path_b, black, and turns goWhite's sprite white.
	/// SelectModel uses it to make the chosen environment button white and the other black.
	/// </summary>
	private void SetBtnColor(GameObject goBack, string path_b, GameObject goWhite = null, string path_w = null)
	{
		if(path_b != null)
		{
			goBack.transform.FindChild(path_b).GetComponent<UISprite>().color = Color.black;
		}
		else
		{
			goBack.GetComponent<UISprite>().color = Color.black;
		}
		if(goWhite != null)
		{
			if(path_w != null)
			{
				goWhite.transform.FindChild(path_w).GetComponent<UISprite>().color = Color.white;
			}
			else
			{
				goWhite.GetComponent<UISprite>().color = Color.white;
			}
		}
	}
    /// <summary>
    /// Per mode, points LevelStateModel's current MaxLevelId, MaxPassLevelId and AllLevelesState at
    /// the values OnGetRecordSuccess stored for that mode. It then sets the labels and buttons,
    /// computes ReelId (which also sets PageId), and calls init. Copy mode forces the plain
    /// environment, and endless mode fixes reel and page to 1.
    /// </summary>
    void SelectModel()
    {
        fuBenHelp.SetActive(false);
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                MapModelParent.GetComponent<UIDraggablePanel>().enabled = true;
                if (LevelModel.EnvirType == (int)LevelEnvirType.EnvirPingYuan)
                {
                    //加载平原战地图
                    ChapterBg_JY.SetActive(false);
                    SetBtnColor(btnElite, "bg", btnGeneral, "bg");
                    LevelStateModel.MaxLevelId = LevelStateModel.MaxBattleIdPt;
                    LevelStateModel.MaxPassLevelId = LevelStateModel.MaxPassLevelIdPt;
                    LevelStateModel.AllLevelesState = LevelStateModel.AllLevelesStateOfBattlePt;
					SetSprite(TypeName, "map_chapter_name_pt");
                    BattleChapterModel.SetLockedPt();

                }
                else if (LevelModel.EnvirType == (int)LevelEnvirType.EnvirJianYuan)
                {
                    //加载精英战地图
                    ChapterBg_JY.SetActive(true);
                    SetBtnColor(btnGeneral, "bg", btnElite, "bg");
                    LevelStateModel.MaxLevelId = LevelStateModel.MaxBattleIdJy;
                    LevelStateModel.MaxPassLevelId = LevelStateModel.MaxPassLevelIdJy;
                    LevelStateModel.AllLevelesState = LevelStateModel.AllLevelStateOfBattleJy;
					SetSprite(TypeName, "map_chapter_name_jy");
                    BattleChapterModel.SetLockedJy();
                }
                SetChecked(btnBattle);
                btnElite.transform.parent.gameObject.SetActive(true);
                CopyNum.SetActive(false);
				SetSprite(ModelName, "battle_name_zy");
                TypeName.SetActive(true);
                ReelId = GetReelIdByMaxlevelId();
                break;
            case ReelChapterModel.ModelType.copy:
                fuBenHelp.SetActive(true);
                LevelStateModel.MaxLevelId = LevelStateModel.MaxCopyIdPt;
                LevelStateModel.MaxPassLevelId = LevelStateModel.MaxPassLevelIdCopy;
                LevelModel.EnvirType = (int)LevelEnvirType.EnvirPingYuan;
                LevelStateModel.AllLevelesState = LevelStateModel.AllLevelesStateOfCopyPt;
                SetChecked(btnFuben);
                btnElite.transform.parent.gameObject.SetActive(false);
                MapModelParent.GetComponent<UIDraggablePanel>().enabled = true;
                ChapterBg_JY.SetActive(false);
				SetSprite(ModelName, "battle_name_fb");
                TypeName.SetActive(false);
                ReelId = GetReelIdByMaxlevelId();
                break;
            case ReelChapterModel.ModelType.endless:
                SetChecked(btnWujinBoss);
                btnElite.transform.parent.gameObject.SetActive(false);
                CopyNum.SetActive(false);
                TypeName.SetActive(false);
                MapModelParent.GetComponent<UIDraggablePanel>().enabled = false;
                string endlessModel = RoleData.Own().sParamEndlessModel;
                if (endlessModel == "1")
                {
                    SetSprite(ModelName, "battle_name_wj_wujing");  
                }
                else if (endlessModel == "2")
                {
                    SetSprite(ModelName, "battle_name_wj");  
                }
                else
                {
                    Debug.LogError("err!无尽模式配置错误!");
                }


                ReelId = 1;
                PageId = 1;
                break;
            default:
                break;
        }
        init();
    }

    private void RefreshChapterLock()
    {
    }

    /// <summary>
    /// Finds the reel holding the furthest level and sets PageId as a side effect. With no level,
    /// chapter mode returns 1 and copy mode returns the smallest reel Id, starting the search from
    /// 9999. Otherwise the level's chapter gives the reel, and the result is 0 when that chapter is
    /// not in LstChapterBase.
    /// </summary>
    private static int GetReelIdByMaxlevelId()
    {
        int levelId = LevelStateModel.MaxLevelId;
		if(levelId == 0)
		{//未找到关卡id
            PageId = 1;
			switch (typeOfModel)
			{ 
				case ReelChapterModel.ModelType.chapter:
					return 1;
				case ReelChapterModel.ModelType.copy:
                    int reelid = 9999;
                    foreach (var item in LstReelChapterBase)
                    {
                        if (reelid > item.Id)
                        {
                            reelid = item.Id;
                        }
                    }
                    return reelid;
		    }
		}
		//根据levelid判断相性的章节id
		int chapterid			=	int.Parse(LevelController.GetChapterIdByLevelId(levelId)["id"].ToString());
		int reelid1				=	GetReelIdByChapterId(chapterid);
		// The first matching reel while IsFirst is set fixes PageId and stops the loop. Until
		// then, every non-matching reel sets PageId from the cookie or 1 (chapter) or from
		// _oldCopyPageId (copy), and later values overwrite earlier ones. Once IsFirst is false,
		// only that fallback runs.
		foreach(ReelBaseModel item in LstReelChapterBase)
		{
			if(item.Id == reelid1 && IsFirst)
			{
                if (Cookie.Exist("PageId") && _isDefault)
                {
                    PageId = int.Parse(Cookie.Get("PageId"));
                }
                else
                {
                    PageId = item.PageId;
                }
                switch (typeOfModel)
                {
                    case ReelChapterModel.ModelType.chapter:
                        Cookie.Set("PageId", PageId.ToString());
                        break;
                    case ReelChapterModel.ModelType.copy:
                        PageId = item.PageId;
                        _oldCopyPageId = PageId;
                        break;
                    default:
                        break;
                }

                IsFirst = false;
				break;
			}
			else
			{

				switch (typeOfModel)
		    	{ 
					case ReelChapterModel.ModelType.chapter:
                        if (Cookie.Exist("PageId") && _isDefault)
                        {
                            PageId = int.Parse(Cookie.Get("PageId"));
                        }
                        else
                        {
                            PageId = 1;
                        }
					    break;
				    case ReelChapterModel.ModelType.copy:
					    PageId	=	_oldCopyPageId;
					    break;
                    default:
						break;
				}
			}
		}
		return reelid1;
	}
	
	/// <summary>
	/// Returns the ReelId of the first chapter with this id, or 0 when there is none.
	/// </summary>
	private static int GetReelIdByChapterId(int chapterId)
	{
		foreach(ChapterBaseModel item in LstChapterBase)
		{
			if(item.Id == chapterId)
			{
				return item.ReelId;
			}
		}
		return 0;//没找到
	}

    /// <summary>
    /// Marks that the user dragged the pages; Start resets this flag.
    /// </summary>
    public void OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
            IsMoved = true;
    }

	void OnDestroy()
	{
        
	}
	
	/// <summary>
	/// Highlights dot page_NNNN for the page (page 3 is page_0003) and resets the old dot unless
	/// old_page is 0. It also reopens the up/next buttons.
	/// </summary>
	void SetNum(int page, int old_page = 0)
	{
		string path = "page_" + page.ToString("#0000");
		Transform ob_trans = pagePar.FindChild(path).FindChild("bg");
        if (old_page != 0)
        {
            string path_old = "page_" + old_page.ToString("#0000");
            Transform ob_trans_old = pagePar.FindChild(path_old).FindChild("bg");
            if (ob_trans_old != null)
            {
                ob_trans_old.GetComponent<UISprite>().spriteName = "battle_page_u";
                ob_trans_old.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
		ob_trans.GetComponent<UISprite>().spriteName = "battle_page_d";
		ob_trans.GetComponent<UISprite>().MakePixelPerfect();

		isOpenDj = true;
	}
    /// <summary>
    /// Flags and timers for the two background halves: StartMove sets them, and onFinishedMove and
    /// onFinishedMove2 reset them.
    /// </summary>
    bool isTrue;
	bool isTrue2;
    float time1 = 0;
    float time2 = 0;
	 
    /// <summary>
    /// True while the pending spring was started by the up or next button and not by a drag.
    /// </summary>
    bool dj = false;
    /// <summary>
    /// Finishes any page move. A button move clamps its target: with 4 pages, PageId 4 and
    /// mDestIndex 1, the sum 5 gives page 4 and a spring back to (1−4)×800 = −2400. With PageId 1
    /// and mDestIndex −1, the sum 0 gives page 1 and a spring to 0. A drag uses the centered page
    /// instead.
    /// </summary>
    public void ChapterSpringFinished()
    {
        if (typeOfModel == ReelChapterModel.ModelType.endless)
        {
            return;
        }
        GameObject go = null;
        if (dj)
        {
            dj = false;

            int d = 0;
            if (mDestIndex + PageId > lstReel.Count)
            {
                d = lstReel.Count;
                SpringPanel.Begin(MapModelParent, new Vector3((1 - d) * cellWidth, 0, 0), 8);
            }
            else if (mDestIndex + PageId < 1)
            {
                d = 1;
                SpringPanel.Begin(MapModelParent, new Vector3(0, 0, 0), 8);
            }
            else
            {
                d = mDestIndex + PageId;
            }

            string str = "model_" + d.ToString("#0000");
            foreach (GameObject item in lstReel)
            {
                if (item.name == str)
                {
                    go = item; break;
                }
            }
            mDestIndex = 0;
        }
        else
        {
            go = MapModelParent.GetComponent<UICenterOnChild>().centeredObject;
        }

        // Landing on the same page, or on none, only reopens the buttons.
        if (oldChapter == go || go == null)
        {
            isOpenDj = true;
            return;
        }
        // Page numbers come from the names, so "model_0003" becomes 3.
        int old_page = int.Parse(oldChapter.name.Replace("model_", ""));
        oldChapter = go;

        PageId = int.Parse(go.name.Replace("model_", ""));
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                Cookie.Set("PageId", PageId.ToString());
                break;
            case ReelChapterModel.ModelType.copy:
                _oldCopyPageId = PageId;
                break;
            default:
                break;
        }

        SetNum(PageId, old_page);

        // Updates the base x so that the next button press is measured from this page.
        modelparentX = MapModelParent.transform.localPosition.x;
        switch (typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
            case ReelChapterModel.ModelType.copy:
                loadChapter(PageId, go);
                break;
            default:
                break;
        }
    }

    public static int ChapterId
    {
        get
        {
            return _chapterId;
        }
        set
        {
            _chapterId = value;
        }
    }

    public static int AutoLevelId
    {
        get { return _levelId; }
        set { _levelId = value; }
    }

    /// <summary>
    /// After a battle, it reopens the chapter fought in. Without an auto jump, the id comes from
    /// FinallyData, and endless mode is skipped. With an auto jump, ChapterId was set by
    /// AutoDashboardByChapterIdAndLevelId. It does nothing when the id is 0 or not in
    /// LstChapterBase.
    /// </summary>
    public void isBackFromBattleMethod()
    {
        if (IsBackFromBattle)
        {
            if (!IsAuto)
            {
                if (typeOfModel == ReelChapterModel.ModelType.endless)
                {
                    return;
                }

                ChapterId = FinallyData.ChapterId;
            }
            if (ChapterId != 0)
            {
                foreach (ChapterBaseModel item in LstChapterBase)
                {
                    if (item.Id == ChapterId)
                    {
                        OnClickBtnChapter(item);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 点击关卡
    /// </summary>
    /// <param name="chapter"></param>
    /// <returns></returns>
    public void OnClickBtnChapter(ChapterBaseModel chapter)
    {
        Debug.LogError(""+chapter.Id+"   reelid = "+chapter.ReelId);
        // Outside copy mode, a locked chapter shows a message with its name stripped of # and @,
        // and the return flags are cleared so no automatic entry follows.
        if (chapter.IsLocked && typeOfModel!=ReelChapterModel.ModelType.copy)
        {
            IsBackFromBattle = false;
            IsAuto = false;
            string name = chapter.Name.Replace("#", string.Empty).Replace("@", string.Empty);
            string info = Strings._(Strings.BattleIsLocked).Replace("#",name);
			AlertManager.ShowMini(info);
            return;
        }

        // These flags mark a transition, which blocks the mode buttons and scene return while
        // IsMoveEnd stays false; the chapter is then handed to the level or copy controller.
        BaseController.IsBack = false;
        BaseController.IsMoveEnd = false;
        if (typeOfModel == ReelChapterModel.ModelType.chapter)
        {
            BoxController.showBoxChapterModel = chapter;
            LevelController.GetInstance().FromChapterToLevel((BattleChapterModel)chapter);
        }
        else if (typeOfModel == ReelChapterModel.ModelType.copy)
        {
            CopyController.GetInstance().FromChapterToMapCopy((CopyChapterModel)chapter);
        }
        

    }

    /// <summary>
    /// Entry point from other screens: true ignores the saved page and environment cookies. It
    /// requests the fight-state records; a reply goes to OnGetRecordSuccess, and a failure only
    /// hides the loading screen.
    /// </summary>
    public static void RefreshAndGotoMap(bool isJumpFromOther = false)
    {
        if (isJumpFromOther)
        {
            _isDefault = false;
        }        
        else
        {
            _isDefault = true;
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();

        DataHelper.GetInstance().SendDataAsync((ushort)(com.nucleus.player.logiccommon.enumData.CommandSet.RecordCommand), (ushort)(com.nucleus.player.logiccommon.enumData.RecordCommand.CO_FightStateList), dic,
        true,
          OnGetRecordSuccess,
        (() =>
            {
                FullLoadingCtrl.HideLoading();
            })
        );



    }

    /// <summary>
    /// Resets every maximum to 0 and rebuilds the state lists from the reply, one LevelStateModel
    /// per key. Chapter records split by LevelType, 1 for plain and 2 for bandit, and other types
    /// are skipped. Copy records go to the copy list. Example: plain ids 101 (passed) and 102 (not
    /// passed) give MaxBattleIdPt 102 and MaxPassLevelIdPt 101.
    /// </summary>
    public static void OnGetRecordSuccess(
            ushort m,
            ushort s,
            Dictionary<string, object> dicNetRst)
    {
        List<LevelStateModel> listBattlePt = new List<LevelStateModel>();
        List<LevelStateModel> listBattleJy = new List<LevelStateModel>();
        List<LevelStateModel> listCopyPt = new List<LevelStateModel>();

        LevelStateModel.MaxCopyIdPt = 0;
        LevelStateModel.MaxBattleIdPt = 0;
        LevelStateModel.MaxBattleIdJy = 0;
        LevelStateModel.MaxPassLevelIdPt = 0;
        LevelStateModel.MaxPassLevelIdJy = 0;
        LevelStateModel.MaxPassLevelIdCopy = 0;
        if (dicNetRst != null)
        {
            foreach (string key in dicNetRst.Keys)
            {
                LevelStateModel model = null;

                List<object> list = dicNetRst[key] as List<object>;

                model = new LevelStateModel(key, list);
                if (model.Type == ReelChapterModel.ModelType.chapter)
                {
                    //战役模式
                    if (model.LevelType == 1)
                    {
                        //平原战
                        if (model.Id > LevelStateModel.MaxBattleIdPt)
                        {
                            LevelStateModel.MaxBattleIdPt = model.Id;
                        }
                        if (model.IsPass && model.Id > LevelStateModel.MaxPassLevelIdPt)
                        {
                            LevelStateModel.MaxPassLevelIdPt = model.Id;
                        }
                        listBattlePt.Add(model);
                    }
                    else if (model.LevelType == 2)
                    {
                        //剿匪战
                        if (model.Id > LevelStateModel.MaxBattleIdJy)
                        {
                            LevelStateModel.MaxBattleIdJy = model.Id;
                        }
                        if (model.IsPass && model.Id > LevelStateModel.MaxPassLevelIdJy)
                        {
                            LevelStateModel.MaxPassLevelIdJy = model.Id;
                        }
                        listBattleJy.Add(model);
                    }

                }
                else if (model.Type == ReelChapterModel.ModelType.copy)
                {
                    //副本模式
                    if (model.Id > LevelStateModel.MaxCopyIdPt)
                    {
                        LevelStateModel.MaxCopyIdPt = model.Id;
                    }
                    if (model.IsPass && model.Id > LevelStateModel.MaxPassLevelIdCopy)
                    {
                        LevelStateModel.MaxPassLevelIdCopy = model.Id;
                    }
                    listCopyPt.Add(model);
                }
            }
        }
        LevelStateModel.AllLevelesStateOfBattlePt = listBattlePt;
        LevelStateModel.AllLevelStateOfBattleJy = listBattleJy;
        LevelStateModel.AllLevelesStateOfCopyPt = listCopyPt;
        // The current fields default to plain battle until SelectModel points them at the chosen
        // mode. A null reply leaves everything empty and still calls Enter.
        LevelStateModel.AllLevelesState = listBattlePt;
        LevelStateModel.MaxLevelId = LevelStateModel.MaxBattleIdPt;
        LevelStateModel.MaxPassLevelId = LevelStateModel.MaxPassLevelIdPt;
        Enter();
    }
    #endregion

    /// <summary>
    /// Opens the help view through HelpCtrl.GetInstance, passing entry 27.
    /// </summary>
    void OnClickCopyHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 27);
    }
}
