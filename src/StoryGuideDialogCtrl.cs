/*
 * Runs scripted tutorial sequences over the game's NGUI screens. A static table maps each guide id
 * to an ordered list of steps. ShowGuide gates each request, spawns a single dialog prefab, and
 * Init advances it to step 0. Every MoveNext disables colliders, undoes what the previous step
 * changed and reports the new step to the server. The screen that owns the target then calls
 * JudgeAndShowNext, and startShowNext re-enables input while narrowing every UICamera to the Guide
 * or Guide3D layer, so only the target moved onto that layer reacts. A click, a drop on a listed
 * destination or a tap on the dialog mask advances the guide; passing the last step, skipping or
 * interrupting tears everything down and destroys the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Only one controller is live at a time. The static guideDialog holds the spawned prefab, and
/// every static entry point reaches the controller through GetExistInstance. Step requests,
/// interrupts and advances made while no guide runs therefore do nothing.
/// </summary>
public class StoryGuideDialogCtrl : MonoBehaviour
{
    /// <summary>
    /// Callback type for _onContinue. OnClickPeopleContinueMask invokes it right after MoveNext
    /// when the player taps the mask on a dialog-only step.
    /// </summary>
    public delegate void OnClickContinueOnPoople();
    public GameObject talkGO;
    public UILabel talkContent;
    public GameObject btnClickAnchor;
    /// <summary>
    /// Indicator prefabs. SetupIndicator picks one using the step's clickBtnDir integer value minus
    /// one.
    /// </summary>
    public List<GameObject> btnClicks;
    /// <summary>
    /// Root of the drag hint. SetupIndicator activates it only for isDrag steps, and the arrow,
    /// tail and finger objects below are positioned from that step's dragData.
    /// </summary>
    public GameObject dragGuide;
    public GameObject dragArrowGO;
    public GameObject dragArrowTail;
    public GameObject guideContent;
    public GameObject dragFinger;
    /// <summary>
    /// Mask shown only on isOnlyShowDialog steps. Tapping it reaches OnClickPeopleContinueMask,
    /// which advances the guide.
    /// </summary>
    public GameObject peopleMask;
    /// <summary>
    /// The skip confirmation and the normal talk content are shown alternately by
    /// setJumpDialogAndTalkGoStatus. When jumpDialog is unset, OnClickJump skips the guide without
    /// asking.
    /// </summary>
    public GameObject jumpDialog;
    public GameObject talkCont;
    /// <summary>
    /// Receives a temporary UIAnchor when a step is shown with a real side. ResetLastControls
    /// destroys that anchor and zeroes the position before the next step, so anchoring never
    /// carries over.
    /// </summary>
    public GameObject anchorContent;
    /// <summary>
    /// Background under the target. It is active only for steps whose isNeedToTop is true, and it
    /// is moved to Guide3D or Guide according to the step's isChangeMengbanTo3D.
    /// </summary>
    public GameObject mengbanBG;
    public GameObject faceImg;
    public UILabel btnLabelJump;
    public UILabel jumpFrameTitle;
    public UILabel jumpGuideTip;
    public UILabel btnConfrimJumpLabel;
    /// <summary>
    /// Index into _datas of the current step. A value of -1 means the guide has not advanced yet.
    /// MoveNext increments it before reading the list, so it can briefly equal _datas.Count just
    /// before the guide exits.
    /// </summary>
    public int indexGuide = -1;
    //当前引导ID
    public int guideId = 0;
    /// <summary>
    /// The spawned dialog prefab; null means no guide is running. ExitCurGuide clears it before
    /// calling Destroy, so GetExistInstance stops returning the dying controller at once rather
    /// than at the end of the frame.
    /// </summary>
    private static GameObject guideDialog = null;
    // Guide ids that callers name rather than number: the card develop guide and the tavern's.
    public const int MENG_ZHU = 3;

    public static class GuideType
    {
        public const int GuideXElse = 2;
    }

    //每次引导开始前，只考虑强制引导节点的开进情况
    public static int rstGuideSysId;
    /// <summary>
    /// Static copy of the guide id in play. ShowGuide writes it once the open_guide check passes,
    /// and ExitCurGuide returns it to -1.
    /// </summary>
    public static int guideID = -1;
    /// <summary>
    /// Set whenever ShowGuide is asked for guide 2, whether or not guide 2 is allowed to start.
    /// Guide 24 is refused until this has happened.
    /// </summary>
    public static bool isFirstToNextLevel = false;
    /// <summary>
    /// Each UICamera's event mask as it was before SetGuideCamera narrowed it. ResetGuideCamera
    /// writes these values back and empties the map.
    /// </summary>
    private Dictionary<UICamera, int> _dicOldCamerMask = new Dictionary<UICamera, int>();
    /// <summary>
    /// Built lazily by GetData and shared by every instance. It stays null until the first call.
    /// </summary>
    private
        static Dictionary<int, List<GuideData>> dicGuide = null;
    /// <summary>
    /// The step list for guideId, taken from dicGuide by Init. Its Count decides when MoveNext ends
    /// the guide.
    /// </summary>
    private List<GuideData> _datas;
    /// <summary>
    /// Click target of the current step. It is remembered so ResetLastControls can undo its layer,
    /// listener, panel and depth changes.
    /// </summary>
    private GameObject _lastBtnMust = null;
    /// <summary>
    /// Original layer of whichever target the current step moved, click or drag. One field serves
    /// both because a step sets at most one target.
    /// </summary>
    private int _lastMustLayer;
    /// <summary>
    /// One-shot permission for the listed guides. ShowGuide resets it to false when it uses it to
    /// let a guide start, and ExitCurGuide clears it as well.
    /// </summary>
    public static bool isForwardByLvOpen = false;
    /// <summary>
    /// When set, a listed guide may start only if its first step's sysId equals rstGuideSysId.
    /// ShowGuide reads this flag without clearing it.
    /// </summary>
    public static bool isFowardByRstGuide = false;
    /// <summary>
    /// UIEventListener added to the click target by SetGuideMustBtn. ResetLastControls destroys it
    /// so that later clicks on that object no longer advance the guide.
    /// </summary>
    private UIEventListener _lastBtnMustScript = null;
    /// <summary>
    /// Drag source of the current step. Only its layer is changed, and ResetLastControls restores
    /// it.
    /// </summary>
    private GameObject _lastMustDrag = null;
    /// <summary>
    /// The step currently shown. It is null until the MoveNext called from Init assigns it.
    /// </summary>
    public GuideData CurData
    {
        get { return _curData; }
    }

    private GuideData _curData;
    private static List<int> _hasGuidIds = new List<int>();
    private static List<int> _lsJumpedGuide = new List<int>();
    /// <summary>
    /// False only while a UIPanel added by addPanelAndDepthToGuideBtn sits on the target.
    /// RestoreBtnDepthAndPanel uses it to remove that added panel and never one the button already
    /// had.
    /// </summary>
    private bool _isBtnHasPanelYet = true;
    /// <summary>
    /// Original layers of the click target's descendants, not of the target itself.
    /// storageOldLayers fills it and retoreBtnLayer consumes it.
    /// </summary>
    private Dictionary<GameObject, int> _btnAndChildrenOldLayers = new Dictionary<GameObject, int>();
    /// <summary>
    /// Makes storageOldLayers skip the first transform it visits, which is the target root. The
    /// root's layer is kept in _lastMustLayer instead.
    /// </summary>
    private bool isFirstInStorage = true;
    /// <summary>
    /// Indicator instance for the current step. SetupIndicator destroys the previous one before
    /// creating another.
    /// </summary>
    private GameObject _btnC;
    /// <summary>
    /// Holds only colliders that were enabled when DisableColliders ran, so EnableAllColliders
    /// never switches on colliders the scene had already turned off.
    /// </summary>
    private List<Collider> _disabledColliders = new List<Collider>();
    /// <summary>
    /// Replaced by ShowNext on each accepted step request and called after a mask tap. ExitCurGuide
    /// drops it.
    /// </summary>
    private OnClickContinueOnPoople _onContinue = null;
    /// <summary>
    /// Depth offset applied by the last raised click step. RestoreBtnDepthAndPanel reads it to
    /// shift depths back and then zeroes it.
    /// </summary>
    private int _lastAddDepthToBtn = 0;
    /// <summary>
    /// Scratch list for retoreBtnLayer, which cannot remove dictionary entries while enumerating
    /// the dictionary.
    /// </summary>
    private List<GameObject> removeGo = new List<GameObject>();
    /// <summary>
    /// Sentinel cast to UIAnchor.Side to mean that no anchor is wanted. JudgeAndShowNext passes it,
    /// and startShowNext then adds no UIAnchor.
    /// </summary>
    private static int kSideNone = 100000;
    /// <summary>
    /// Objects that count as a successful drop for the current drag step. Both collision handlers
    /// check against this list.
    /// </summary>
    private List<GameObject> _destGo = null;

    /// <summary>
    /// Starts loading the tutor face texture with a completion callback. The callback checks
    /// faceImg because the dialog may be destroyed before the load finishes, and a destroyed Unity
    /// object compares equal to null.
    /// </summary>
    void Awake()
    {
        TextureLoader.BeginLoad(faceImg, "Persons/tutorial_king_2", (StTxtResponse rst) =>
        {
            if (faceImg != null)
            {
                faceImg.GetComponent<UITexture>().MakePixelPerfect();
            }
        }, true);
        // Localizes the skip button, the confirm frame's title, its tip and the confirm button
        // once for each spawned dialog.
        btnLabelJump.text = Strings._(Strings.JumpGuide, true);
        jumpFrameTitle.text = Strings._(Strings.TipTitle, true);
        jumpGuideTip.text = Strings._(Strings.JumpGuideTip, true);
        btnConfrimJumpLabel.text = Strings._(Strings.Certain, true);
    }
    void Start()
    {

    }

    /// <summary>
    /// 获取各个引导节点的数据内容
    /// 引导数据，Key代表了引导ID
    /// </summary>
    /// <returns>The data.</returns>
    public static Dictionary<int, List<GuideData>> GetData()
    {
        // Built once and cached, so later calls return the same dictionary and the localized
        // strings keep the language active at first use. Each key is a guide id, and each list
        // index is the step index that screens pass to JudgeAndShowNext. A step with
        // isOnlyShowDialog waits for a mask tap, a step with isDrag waits for a drop on one of the
        // caller's destinations, and any other step waits for a click on the target.
        if (dicGuide == null)
        {
            dicGuide = new Dictionary<int, List<GuideData>>();
            // Guide 1 has four click steps. Each shows a dialog and a finger indicator at btnPos.
            List<GuideData> listGuide1 = new List<GuideData>();
            GuideData dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            // addDepth is read only when the step's isNeedToTop is true. SetGuideMustBtn then
            // raises the target's child widget depths by this amount, 999 here.
            dataGuide1.addDepth = 999;
            dataGuide1.dialogPos = new Vector3(-257f, 490f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFirstLevelStep1, true);
            dataGuide1.btnPos = new Vector3(96f, 16f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 180f, 70f);
            dataGuide1.isDrag = false;
            // startShowNext resolves this name to a clip under BuildOut/Sounds/guideAndStory/. An
            // empty name plays nothing.
            dataGuide1.audioName = Strings._(Strings.GuideFirstAName[0], true);
            listGuide1.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 980;
            dataGuide1.dialogPos = new Vector3(176f, 20f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFirstLevelStep2, true);
            dataGuide1.btnPos = new Vector3(-120f, 61f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 90f);
            dataGuide1.isDrag = false;
            listGuide1.Add(dataGuide1);
            dataGuide1.audioName = Strings._(Strings.GuideFirstAName[1], true);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 992;
            dataGuide1.dialogPos = new Vector3(160f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFirstLevelStep3, true);
            dataGuide1.btnPos = new Vector3(-145f, 68f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideFirstAName[2], true);
            listGuide1.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 786;
            dataGuide1.dialogPos = new Vector3(160f, 200f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFirstLevelStep4, true);
            dataGuide1.btnPos = new Vector3(424f, -235f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideFirstAName[3], true);
            listGuide1.Add(dataGuide1);
            // Stored under key 1. ShowGuide lets ids 1, 20, 21 and 23 start only for a role at
            // level 1 with zero experience.
            dicGuide[1] = listGuide1;
            // Guide 2 runs on the shop window. Several of its steps set isShowDialog false, so for
            // those steps only the indicator and the target are active.
            List<GuideData> listGuide2 = new List<GuideData>();
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 995;
            dataGuide1.dialogPos = new Vector3(166f, 251f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideShopStep1, true);
            dataGuide1.btnPos = new Vector3(360f, -230f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 310f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideShopAName[0], true);
            // sysId is sent in every step report. For a guide's first step, ShowGuide also
            // compares it with rstGuideSysId.
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            // With isNeedToTop false the target gets no added panel or depth offset, and the
            // background stays hidden.
            dataGuide1.isNeedToTop = false;
            // isChangeMengbanTo3D moves only the background to Guide3D. Which layer the cameras
            // accept input from still comes from the caller's is3D argument.
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.dialogPos = new Vector3(-145f, 251f, 0f);
            // With isShowDialog false, SetDialog hides the talk box and never writes this text
            // into the label.
            dataGuide1.talkContent = "商城 第二步";
            dataGuide1.btnPos = new Vector3(75f, -302f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 214f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 896;
            dataGuide1.dialogPos = new Vector3(-145f, 251f, 0f);
            dataGuide1.talkContent = "商城 第三步";
            dataGuide1.btnPos = new Vector3(105f, 15f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 180f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(143f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideShopStep4, true);
            dataGuide1.btnPos = new Vector3(130f, 55f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideShopAName[1], true);
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            // Dialog-only step: peopleMask is shown, the drag hint is hidden and the target is
            // left untouched. A tap on the mask advances the guide.
            dataGuide1.isOnlyShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, 50f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideShopStep5, true);
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideShopAName[2], true);
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            // dragData is carried here, but SetupIndicator reads it only when isDrag is true,
            // which the next step sets with the same values.
            dataGuide1.dragData = new GuideDataDrag(new Vector3(3, 171, 0), new Vector3(0, 0, 353), new Vector3(26, 196, 1f), new Vector3(-51, -178, 0), new Vector3(0, 0, 62), new Vector3(-30, -2, 0));
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(160f, 50f, 0f);
            dataGuide1.talkContent = "-";
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            // Drag step: the arrow and finger come from dragData, and the guide advances only when
            // a collision event reports one of the caller's destGo objects.
            dataGuide1.isDrag = true;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            dataGuide1.dragData = new GuideDataDrag(new Vector3(3, 171, 0), new Vector3(0, 0, 353), new Vector3(26, 196, 1f), new Vector3(-51, -178, 0), new Vector3(0, 0, 62), new Vector3(-30, -2, 0));
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 896;
            dataGuide1.dialogPos = new Vector3(-145f, 251f, 0f);
            dataGuide1.talkContent = "商城 第6步 返回";
            dataGuide1.btnPos = new Vector3(105f, 15f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 180f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 999;
            dataGuide1.dialogPos = new Vector3(-575f, 370f, 0f);
            dataGuide1.talkContent = "商城 第7步 征战";
            dataGuide1.btnPos = new Vector3(96f, 16f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 180f, 70f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 980;
            dataGuide1.dialogPos = new Vector3(176f, 98f, 0f);
            dataGuide1.talkContent = "商城 第8步 篇章";
            dataGuide1.btnPos = new Vector3(-120f, 61f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 90f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 992;
            dataGuide1.dialogPos = new Vector3(160f, 350f, 0f);
            dataGuide1.talkContent = "主公，每个篇章有很多个关卡 全部通关才能进行下一个篇章哦！";
            dataGuide1.btnPos = new Vector3(-110f, -60f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            listGuide2.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 786;
            dataGuide1.dialogPos = new Vector3(160f, 200f, 0f);
            dataGuide1.talkContent = "-";
            dataGuide1.btnPos = new Vector3(424f, -235f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            listGuide2.Add(dataGuide1);
            dataGuide1.sysId = (int)WndID.WND_ID_SHOP;
            // Key 2 holds eleven steps, indexes 0 to 10.
            dicGuide[2] = listGuide2;
            // Guide 3 runs on the officer window and passes the same ShowGuide gate as guide 2.
            // MENG_ZHU names this key.
            List<GuideData> listGuide3 = new List<GuideData>();
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideDevelopStep1, true);
            dataGuide1.btnPos = new Vector3(192f, -223f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideDevelopAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(166f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideDevelopStep2, true);
            dataGuide1.btnPos = new Vector3(-93f, 219f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideDevelopAName[1], true);
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.addDepth = 498;
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(166f, 300f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideDevelopStep3, true);
            dataGuide1.btnPos = new Vector3(437f, -200f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideDevelopAName[2], true);
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.addDepth = 498;
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, 400f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideDevelopStep4, true);
            dataGuide1.btnPos = new Vector3(-240f, -64f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.addDepth = 498;
            dataGuide1.isShowDialog = false;
            dataGuide1.dialogPos = new Vector3(166f, 300f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(437f, -200f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 491;
            dataGuide1.dialogPos = new Vector3(-145f, 251f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(105f, 15f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 180f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 896;
            dataGuide1.dialogPos = new Vector3(-145f, 251f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(105f, 15f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 180f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 999;
            dataGuide1.dialogPos = new Vector3(-257f, 490f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFirstLevelStep1, true);
            dataGuide1.btnPos = new Vector3(96f, 16f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 180f, 70f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            listGuide3.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 980;
            dataGuide1.dialogPos = new Vector3(176f, 20f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFirstLevelStep2, true);
            dataGuide1.btnPos = new Vector3(-120f, 61f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 90f);
            dataGuide1.isDrag = false;
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER;
            dataGuide1.audioName = string.Empty;
            listGuide3.Add(dataGuide1);
            // Key 3 holds nine steps, indexes 0 to 8. The last two reuse guide 1's first two
            // positions with the dialog hidden.
            dicGuide[3] = listGuide3;

            // Guide 4 runs on the reborn window with three click steps, and only its first two
            // show a dialog.
            List<GuideData> listGuide4 = new List<GuideData>();//三转引导
            dataGuide1 = new GuideData();
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideRebirthStep1, true);
            dataGuide1.btnPos = new Vector3(192f, -223f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideRebirthAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_REBORN;
            listGuide4.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(166f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideRebirthStep2, true);
            dataGuide1.btnPos = new Vector3(10f, 219f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_REBORN;
            listGuide4.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(-85f, 191f, 0f);
            dataGuide1.talkContent = "-";
            dataGuide1.btnPos = new Vector3(465f, -233f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_REBORN;
            listGuide4.Add(dataGuide1);
            dicGuide[4] = listGuide4;

            // Guide 5 runs on the skill window and follows the same three-step pattern as guide 4
            // with other target positions.
            List<GuideData> listGuide5 = new List<GuideData>();//升级技能引导
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideUpSkillStep1, true);
            dataGuide1.btnPos = new Vector3(192f, -223f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideUpAkillAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_SKILL;
            listGuide5.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideUpSkillStep2, true);
            dataGuide1.btnPos = new Vector3(113f, 219f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SKILL;
            listGuide5.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(166f, 300f, 0f);
            dataGuide1.talkContent = "-";
            dataGuide1.btnPos = new Vector3(412f, -278f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SKILL;
            listGuide5.Add(dataGuide1);
            dicGuide[5] = listGuide5;

            //整合消融引导
            List<GuideData> listGuide7 = new List<GuideData>();
            // Guide 7 runs on the melt window: a dialog-only step, then a drag step with the same
            // dragData, then a raised click step. No key 6 is defined.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.isOnlyShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, 50f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideMeltStep1, true);
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideMeltAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_MELT;
            dataGuide1.dragData = new GuideDataDrag(new Vector3(-33f, 85f, 0f), new Vector3(0f, 0f, 0f), new Vector3(26, 117, 1f), new Vector3(-53, -188, 0), new Vector3(0, 0, 62), new Vector3(-53, -8, 0));
            listGuide7.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(188, 333, 0);
            dataGuide1.talkContent = "-";
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.isDrag = true;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_MELT;
            dataGuide1.dragData = new GuideDataDrag(new Vector3(-33f, 85f, 0f), new Vector3(0f, 0f, 0f), new Vector3(26, 117, 1f), new Vector3(-53, -188, 0), new Vector3(0, 0, 62), new Vector3(-53, -8, 0));
            listGuide7.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 994;
            dataGuide1.dialogPos = new Vector3(160f, 50f, 0);
            dataGuide1.talkContent = Strings._(Strings.GuideMeltStep3, true);
            dataGuide1.btnPos = new Vector3(485, -66, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 318);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideMeltAName[1], true);
            dataGuide1.sysId = (int)WndID.WND_ID_MELT;
            listGuide7.Add(dataGuide1);
            // ShowGuide's id lists never include 6, so Init is never reached with that missing
            // key.
            dicGuide[7] = listGuide7;

            // Guide 8 runs on the fief window with four click steps. ShowGuide's gate has no
            // branch for id 8, so ShowGuide never starts it.
            List<GuideData> listGuide8 = new List<GuideData>();
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(172, 300, 0);
            dataGuide1.talkContent = Strings._(Strings.GuideFiefStep1, true);
            dataGuide1.btnPos = new Vector3(184, -206, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide8.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 992;
            dataGuide1.dialogPos = new Vector3(175, 312, 0);
            dataGuide1.talkContent = Strings._(Strings.GuideFiefStep2, true);
            dataGuide1.btnPos = new Vector3(-38, -123, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 318);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideFiefAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide8.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 983;
            dataGuide1.dialogPos = new Vector3(-200, 50, 0);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(370f, -195f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 126);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide8.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 992;
            dataGuide1.dialogPos = new Vector3(80, -6, 0);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(86, -33, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 227);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide8.Add(dataGuide1);
            dicGuide[8] = listGuide8;

            //arena
            List<GuideData> listGuide9 = new List<GuideData>();
            // Guide 9 is a single raised click step on the arena window.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 972;
            dataGuide1.dialogPos = new Vector3(588f, 133f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideElite, true);
            dataGuide1.btnPos = new Vector3(410f, 206f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 318);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideBEliteAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_ARENA;
            listGuide9.Add(dataGuide1);
            dicGuide[9] = listGuide9;

            //妇将引导
            List<GuideData> listGuide10 = new List<GuideData>();
            // Guide 10 runs on the officer upgrade window with two click steps.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFuJiangStep1, true);
            dataGuide1.btnPos = new Vector3(192f, -223f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideFuJiangAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER_UPGRADE;
            listGuide10.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(166f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFuJiangStep2, true);
            dataGuide1.btnPos = new Vector3(422f, 219f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_OFFICER_UPGRADE;
            listGuide10.Add(dataGuide1);
            dicGuide[10] = listGuide10;

            //锦囊引导
            List<GuideData> listGuide11 = new List<GuideData>();
            // Guide 11 is a single step. Like 8, id 11 has no branch in ShowGuide's gate.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 971;
            dataGuide1.dialogPos = new Vector3(186f, -16f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideJinNang, true);
            dataGuide1.btnPos = new Vector3(83f, -39f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 270);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideJinNangAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_JINNANGUI;
            listGuide11.Add(dataGuide1);
            dicGuide[11] = listGuide11;

            // Key 29 gets this one-step list, with the same text and sound as key 11 but another
            // target position. ShowGuide starts id 29 without further conditions.
            List<GuideData> listGuide29Jin = new List<GuideData>();
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 971;
            dataGuide1.dialogPos = new Vector3(160f, 300f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideJinNang, true);
            dataGuide1.btnPos = new Vector3(398f, -204f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 270);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideJinNangAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_JINNANGUI;
            listGuide29Jin.Add(dataGuide1);
            dicGuide[29] = listGuide29Jin;

            // Guide 12 is a single unraised click step on the arena-stage window.
            List<GuideData> listGuide12 = new List<GuideData>();
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(143f, 400f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideLeiTai, true);
            dataGuide1.btnPos = new Vector3(-82, -189, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 270);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideLeiTaiAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_LEITAI;
            listGuide12.Add(dataGuide1);
            dicGuide[12] = listGuide12;

            //锦囊乌鸦引导
            List<GuideData> listGuide13 = new List<GuideData>();
            // Guide 13 runs on the notify window. Id 13 has no branch in ShowGuide's gate.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            // The two-argument Vector3 constructor leaves z at 0.
            dataGuide1.dialogPos = new Vector3(59, 26);
            dataGuide1.talkContent = Strings._(Strings.GuideRaven, true);
            dataGuide1.btnPos = new Vector3(199, -85, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideRavenAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_NOTIFY;
            listGuide13.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.dialogPos = new Vector3(80f, -6f, 0f);
            dataGuide1.talkContent = "。~";
            dataGuide1.btnPos = new Vector3(225, -69, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 227);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_NOTIFY;
            listGuide13.Add(dataGuide1);
            dicGuide[13] = listGuide13;

            //副本界面
            List<GuideData> listGuide14 = new List<GuideData>();
            // Guide 14 is a single raised click step on the dungeon scene window.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 968;
            dataGuide1.dialogPos = new Vector3(-260f, 231f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFuBen, true);
            dataGuide1.btnPos = new Vector3(-116f, -275f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 123);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideFuBenAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_FUBEN_SCENCE;
            listGuide14.Add(dataGuide1);
            dicGuide[14] = listGuide14;

            //无尽界面
            List<GuideData> listGuide15 = new List<GuideData>();
            // Guide 15 starts with a silent click on the same position as guide 1's first step,
            // then shows its dialog step.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 999;
            dataGuide1.dialogPos = new Vector3(-257f, 490f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(96f, 16f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 180f, 70f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_SECTION_UI;
            listGuide15.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 968;
            dataGuide1.dialogPos = new Vector3(-260f, 231f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEndless, true);
            dataGuide1.btnPos = new Vector3(-15f, -275f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 123);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideEndlessAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_SECTION_UI;
            listGuide15.Add(dataGuide1);
            dicGuide[15] = listGuide15;

            //洗练技能引导
            List<GuideData> listGuide16 = new List<GuideData>();
            // Guide 16 runs on the skill wash window with three click steps.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideRefreshSkillStep1, true);
            dataGuide1.btnPos = new Vector3(192f, -223f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideRefreshSkillAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_WASH_SKILL;
            listGuide16.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(166f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideRefreshSkillStep2, true);
            dataGuide1.btnPos = new Vector3(216f, 219f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_WASH_SKILL;
            listGuide16.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 495;
            dataGuide1.dialogPos = new Vector3(-93f, 163f, 0f);
            dataGuide1.talkContent = "-";
            dataGuide1.btnPos = new Vector3(428f, -240f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_WASH_SKILL;
            listGuide16.Add(dataGuide1);
            dicGuide[16] = listGuide16;

            //扫荡
            List<GuideData> listGuide18 = new List<GuideData>();
            // Guide 18 is a single step. Id 18 has no branch in ShowGuide's gate.
            dataGuide1 = new GuideData();
            dataGuide1.addDepth = 980;
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(174f, 58f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideSweep, true);
            dataGuide1.btnPos = new Vector3(-41f, 73f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 0);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideSweepAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_SCENARIO_UIV2;
            listGuide18.Add(dataGuide1);
            dicGuide[18] = listGuide18;

            //挂机
            List<GuideData> listGuide19 = new List<GuideData>();
            // Guide 19 is a single click step on the battle field window, raised by 1000.
            dataGuide1 = new GuideData();
            dataGuide1.addDepth = 1000;
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(-254f, -16f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideGuaJi, true);
            dataGuide1.btnPos = new Vector3(108, 72, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 256);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_BATTLE_FIELD;
            listGuide19.Add(dataGuide1);
            dicGuide[19] = listGuide19;

            //战斗
            List<GuideData> listGuide20 = new List<GuideData>();
            // Guide 20 has no sysId on its steps, so the value reported for them is whatever
            // GuideData defaults to.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(166f, -18f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideStartBattleStep1, true);
            dataGuide1.btnPos = new Vector3(250f, -106f, 0f);
            // With clickBtnDir None, SetupIndicator creates no indicator and the step shows only
            // the drag arrow and finger.
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0, -180, -290);
            dataGuide1.isDrag = true;
            dataGuide1.audioName = Strings._(Strings.GuideBattleAName[0], true);
            dataGuide1.dragData = new GuideDataDrag(new Vector3(158, 228, -12f), new Vector3(1, 50, 17), new Vector3(26, 73, 1f), new Vector3(205, -25, 0), new Vector3(0, 0, 75), new Vector3(160f, 158f, 0f));
            listGuide20.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 1000;
            dataGuide1.dialogPos = new Vector3(166f, 330f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideStartBattleStep2, true);
            dataGuide1.btnPos = new Vector3(522, -293, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, -180, -290);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideBattleAName[1], true);
            listGuide20.Add(dataGuide1);
            dicGuide[20] = listGuide20;

            // Guide 21 is a single raised click step without a sysId.
            List<GuideData> listGuide21 = new List<GuideData>();
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 1004;
            dataGuide1.dialogPos = new Vector3(166f, 290f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideSkill, true);
            dataGuide1.btnPos = new Vector3(498, -280, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 125);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideSkillAName[0], true);
            listGuide21.Add(dataGuide1);
            dicGuide[21] = listGuide21;

            List<GuideData> listGuide22 = new List<GuideData>();
            // Guide 22 runs on the card change window with three click steps, all with the 3D
            // background.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(143f, 381f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideArmyKindStep1, true);
            dataGuide1.btnPos = new Vector3(361f, -173f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 260f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideArmyAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_CARD_CHANGE;
            listGuide22.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 995;
            dataGuide1.dialogPos = new Vector3(166f, 26f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideArmyKindStep2, true);
            dataGuide1.btnPos = new Vector3(-91f, 126f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 312f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_CARD_CHANGE;
            listGuide22.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 995;
            dataGuide1.dialogPos = new Vector3(166f, 26f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideArmyKindStep3, true);
            dataGuide1.btnPos = new Vector3(-92, 140, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 312f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_CARD_CHANGE;
            listGuide22.Add(dataGuide1);
            dicGuide[22] = listGuide22;

            List<GuideData> listGuide23 = new List<GuideData>();
            // Guide 23 reuses guide 20's second-step text and sound in a single step.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(-166f, 330f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideStartBattleStep2, true);
            dataGuide1.btnPos = new Vector3(250f, -106f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, -180, -290);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideBattleAName[1], true);
            listGuide23.Add(dataGuide1);
            dicGuide[23] = listGuide23;

            List<GuideData> listGuide24 = new List<GuideData>();
            // Guide 24 is a single step, and ShowGuide lets it start only after it has been asked
            // for guide 2.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 950;
            dataGuide1.dialogPos = new Vector3(166f, 180f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideNextLevel, true);
            dataGuide1.btnPos = new Vector3(349f, -313f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideNextLevelAName[0], true);
            listGuide24.Add(dataGuide1);
            dicGuide[24] = listGuide24;

            List<GuideData> listGuide25 = new List<GuideData>();
            // Guide 25 is a single step that ShowGuide starts without further conditions.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 880;
            dataGuide1.dialogPos = new Vector3(-255f, -270f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideStarBox, true);
            dataGuide1.btnPos = new Vector3(-125f, -132f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 310f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideBoxAName[0], true);
            listGuide25.Add(dataGuide1);
            dicGuide[25] = listGuide25;

            List<GuideData> listGuide26 = new List<GuideData>();
            // Guide 26 begins with a silent click and then shows the battle speed step. Key 28
            // below holds that second step alone.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 1002;
            dataGuide1.dialogPos = new Vector3(160f, 322f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(-116f, -292f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 310);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            listGuide26.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 1002;
            dataGuide1.dialogPos = new Vector3(160f, 322f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideBattleSpeed, true);
            dataGuide1.btnPos = new Vector3(-222, -289, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 310);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideBattleSpeedAName[0], true);
            listGuide26.Add(dataGuide1);
            dicGuide[26] = listGuide26;

            List<GuideData> listGuide27 = new List<GuideData>();
            // Guide 27 is a single step that ShowGuide starts without further conditions.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 1002;
            dataGuide1.dialogPos = new Vector3(160f, 322f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideBattleAuto, true);
            dataGuide1.btnPos = new Vector3(-116f, -292f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 310);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideAutoAName[0], true);
            listGuide27.Add(dataGuide1);
            dicGuide[27] = listGuide27;

            List<GuideData> listGuide28 = new List<GuideData>();
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 1002;
            dataGuide1.dialogPos = new Vector3(160f, 322f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideBattleSpeed, true);
            dataGuide1.btnPos = new Vector3(-222f, -289, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 310);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideBattleSpeedAName[0], true);
            listGuide28.Add(dataGuide1);
            dicGuide[28] = listGuide28;

            List<GuideData> listGuide29 = new List<GuideData>();
            // This list is built in listGuide29 but stored under key 30. Key 29 already holds the
            // one-step list above.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(143f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideNewFiefStep1, true);
            dataGuide1.btnPos = new Vector3(240f, 58f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = Strings._(Strings.GuideFiefAName[0], true);
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, 0f, 0f);
            dataGuide1.addDepth = 982;
            dataGuide1.talkContent = Strings._(Strings.GuideNewFiefStep2, true);
            dataGuide1.btnPos = new Vector3(108f, 90f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 796;
            dataGuide1.dialogPos = new Vector3(160f, 380f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideNewFiefStep3, true);
            dataGuide1.btnPos = new Vector3(158f, -238f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            // No talkContent is set. With isShowDialog false, SetDialog leaves the label alone
            // anyway.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 792;
            dataGuide1.dialogPos = new Vector3(160f, 380f, 0f);
            dataGuide1.btnPos = new Vector3(-78f, -178f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 796;
            dataGuide1.dialogPos = new Vector3(160f, 380f, 0f);
            dataGuide1.btnPos = new Vector3(509f, 207f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 796;
            dataGuide1.dialogPos = new Vector3(160f, 380f, 0f);
            dataGuide1.btnPos = new Vector3(509f, 207f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 982;
            dataGuide1.dialogPos = new Vector3(160f, 386f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFengDiNew1, true);
            dataGuide1.btnPos = new Vector3(-139f, -112f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, 386f, 0f);
            dataGuide1.addDepth = 795;
            dataGuide1.talkContent = Strings._(Strings.GuideFengDiNew2, true);
            dataGuide1.btnPos = new Vector3(135f, -215f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.dialogPos = new Vector3(160f, 386f, 0f);
            dataGuide1.addDepth = 795;
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(509f, 207f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 982;
            dataGuide1.dialogPos = new Vector3(160f, 386f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFengDiNew3, true);
            dataGuide1.btnPos = new Vector3(79f, -233f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 987;
            dataGuide1.dialogPos = new Vector3(160f, 0f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFengDiNew4, true);
            dataGuide1.btnPos = new Vector3(215f, -8f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 796;
            dataGuide1.dialogPos = new Vector3(160f, 220f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideFengDiNew5, true);
            dataGuide1.btnPos = new Vector3(136f, -221f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.dialogPos = new Vector3(160f, 386f, 0f);
            dataGuide1.addDepth = 795;
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(509f, 207f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_FIEF;
            listGuide29.Add(dataGuide1);

            // Key 30 receives thirteen steps, indexes 0 to 12. ShowGuide accepts 30, not 29, for
            // this fief sequence.
            dicGuide[30] = listGuide29;

            //nengli
            List<GuideData> listGuide31 = new List<GuideData>();
            // Guide 31 has two click steps and no sysId. ShowGuide starts it without further
            // conditions.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(143f, -8f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideJunShi, true);
            dataGuide1.btnPos = new Vector3(-156f, 56f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 260f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            listGuide31.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 988;
            dataGuide1.dialogPos = new Vector3(160, 300, 0);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(417f, -220f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 228f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            listGuide31.Add(dataGuide1);

            dicGuide[31] = listGuide31;

            //兵种引导
            List<GuideData> listGuide32 = new List<GuideData>();
            // Guide 32 is a single step on the army info window. It sets no addDepth.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.dialogPos = new Vector3(143f, 360f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideShiLi, true);
            dataGuide1.btnPos = new Vector3(425f, -155f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 260f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_ARMYINFO;
            listGuide32.Add(dataGuide1);
            dicGuide[32] = listGuide32;

            List<GuideData> listGuide33 = new List<GuideData>();
            // Guide 33 is a single step on the army battle window.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.dialogPos = new Vector3(160f, 0f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideJiaoChang, true);
            dataGuide1.btnPos = new Vector3(186, -30, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 260f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_ARMY_BATTLE;
            listGuide33.Add(dataGuide1);
            dicGuide[33] = listGuide33;

            //装备强化引导
            List<GuideData> listGuide34 = new List<GuideData>();
            // Guide 34 runs on the equipment upgrade window with two click steps.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipStep1, true);
            dataGuide1.btnPos = new Vector3(192f, -223f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide34.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(166f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipStep2, true);
            dataGuide1.btnPos = new Vector3(502f, 219f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide34.Add(dataGuide1);
            dicGuide[34] = listGuide34;

            //新编队 刷新血量引导
            List<GuideData> listGuide35 = new List<GuideData>();
            // Guide 35 runs on the equipment upgrade window with thirteen steps, indexes 0 to 12.
            // Steps 2, 3, 6, 7 and 8 are dialog-only and advance on a mask tap.
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(143f, -10f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(240f, 58f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.dialogPos = new Vector3(160f, -15f, 0f);
            dataGuide1.addDepth = 982;
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(348f, -114f, 0);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.isOnlyShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, -15f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipNewStep1, true);
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.isOnlyShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, -15f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipNewStep2, true);
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 896;
            dataGuide1.dialogPos = new Vector3(-145f, 251f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(105f, 15f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 180f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(160f, 384f, 0f);
            dataGuide1.talkContent = "";
            dataGuide1.btnPos = new Vector3(-60f, -175f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0, 0, 228);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.isOnlyShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, -15f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipNewStep3, true);
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.isOnlyShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, -15f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipNewStep4, true);
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.isNeedToTop = false;
            dataGuide1.isOnlyShowDialog = true;
            dataGuide1.dialogPos = new Vector3(160f, -15f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipNewStep5, true);
            dataGuide1.clickBtnDir = GuideClickBtnDir.None;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);

            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.addDepth = 896;
            dataGuide1.dialogPos = new Vector3(-145f, 251f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(105f, 15f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 180f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.isNeedToTop = false;
            dataGuide1.dialogPos = new Vector3(143f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideShopStep4, true);
            dataGuide1.btnPos = new Vector3(130f, 55f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = false;
            dataGuide1.isChangeMengbanTo3D = true;
            dataGuide1.addDepth = 986;
            dataGuide1.dialogPos = new Vector3(168f, -10f, 0f);
            dataGuide1.talkContent = string.Empty;
            dataGuide1.btnPos = new Vector3(192f, -223f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0f, 0f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dataGuide1 = new GuideData();
            dataGuide1.isShowDialog = true;
            dataGuide1.addDepth = 496;
            dataGuide1.dialogPos = new Vector3(166f, -10f, 0f);
            dataGuide1.talkContent = Strings._(Strings.GuideEquipStep2, true);
            dataGuide1.btnPos = new Vector3(502f, 219f, 0f);
            dataGuide1.clickBtnDir = GuideClickBtnDir.Fingure;
            dataGuide1.btnDirRotate = new Vector3(0f, 0, 138f);
            dataGuide1.isDrag = false;
            dataGuide1.audioName = string.Empty;
            dataGuide1.sysId = (int)WndID.WND_ID_EQUIP_UPGRADE;
            listGuide35.Add(dataGuide1);
            dicGuide[35] = listGuide35;
        }
        // Callers receive the cached dictionary itself.
        return dicGuide;
    }

    /// <summary>
    /// 显示方法，第一个参数为ID，与GuideId有关，GuideId是程序逻辑中相关与具体的场景情景的
    /// </summary>
    /// <returns>The guide.</returns>
    /// <param name="id">Identifier.</param>
    public static StoryGuideDialogCtrl ShowGuide(int id)
    {
        // ShowGuide returns null, meaning nothing started, when App is missing, when guides are
        // ignored, when open_guide is not 1, or when the id fails its gate below.
        if (App.GetInstance() == null)
            return null;
        if (App.GetInstance().ignoreGuide)
            return null;

        // open_guide is read on every call and must parse as an integer. Only the value 1 enables
        // guides.
        bool isOpenGuide = (int.Parse(ConfigSystem.GetInstance().GetParamByKey("open_guide")) == 1) ? true : false;
        if (!isOpenGuide)
        {
            return null;
        }
        
        // canShow starts false, so ids with no branch below, such as 8, 11, 13 and 18, are never
        // started here.
        bool canShow = false;
        guideID = id;
        // First-battle guides are shown only to a brand-new role at level 1 with 0 experience.
        if (id == 20 || id == 21 || id == 23 || id == 1)
        {
            if (RoleData.Own().Lv == 1 && RoleData.Own().Exp == 0)
            {
                canShow = true;
            }
        }
        else if (id == 2 || id == 3 || id == 30 || id == 7 || id == 9 || id == 4 || id == 5 || id == 10 || id == 19 || id == 15
            || id == 16 || id == 14 || id == 12 || id == 22 || id == 32 || id == 33 || id == 34 || id == 35)
        {
            // The level-open path is checked first and is consumed. For example, with
            // isForwardByLvOpen true, ShowGuide(3) clears the flag and starts guide 3, so an
            // immediate second ShowGuide(3) must pass the redirect check instead.
            if (isForwardByLvOpen)
            {
                isForwardByLvOpen = false;
                canShow = true;
            }
            else if (isFowardByRstGuide)
            {
                // Redirect path example: ShowGuide(30) passes when rstGuideSysId equals the int
                // value of WND_ID_FIEF, because step 0 of key 30 has that sysId.
                Dictionary<int, List<GuideData>> dic = GetData();
                //界面跳转判断
                if (dic.ContainsKey(id) && dic[id][0].sysId == rstGuideSysId)
                {
                    canShow = true;
                }
            }
            // Asking for guide 2 arms guide 24 even when guide 2 itself is refused.
            if (id == 2)
            {
                isFirstToNextLevel = true;
            }
        }
        else if (id == 24)
        {
            if (isFirstToNextLevel)
            {
                canShow = true;
            }
        }
        else if (id == 25)
        {
            // Ids 25 to 29 and 31 start without further conditions once guides are enabled.
            canShow = true;
        }
        else if (id == 26 || id == 28)
        {
            canShow = true;
        }
        else if (id == 27)
        {
            canShow = true;
        }
        else if (id == 29 || id == 31)
        {
            canShow = true;
        }

        if (canShow)
        {
            // Only one guide can run. A running guide is torn down first, and because its
            // ExitCurGuide resets guideID to -1, the id is written again here.
            if (guideDialog != null)
            {
                JudgeAndInterruptGuide();
                guideID = id;
            }

            // Spawns the dialog prefab under the base Panel object with zero local position and
            // unit scale. Init then loads the steps and advances to step 0.
            guideDialog = Instantiate(Resources.Load("ScenePrefabs/guide/StoryGuideDialog")) as GameObject;
            Transform trans = guideDialog.transform;
            trans.parent = ObjectManage.GetBaseObject("Panel").transform;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            StoryGuideDialogCtrl ctrl = guideDialog.GetComponent<StoryGuideDialogCtrl>();
            ctrl.Init(id);
			return ctrl;
        }

        return null;
    }

    /// <summary>
    /// 获取引导实例对象
    /// </summary>
    /// <returns>The exist instance.</returns>
    public static StoryGuideDialogCtrl GetExistInstance()
    {
        // Returns null when no guide runs. ExitCurGuide clears guideDialog itself, so a dialog
        // being destroyed is not returned.
        if (guideDialog == null)
        {
            return null;
        }
         
        return guideDialog.GetComponent<StoryGuideDialogCtrl>();
    }

    /// <summary>
    /// 初始化方法
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void Init(int id)
    {
        // The dictionary indexer throws for an id with no steps. Every id that ShowGuide's gate
        // lets through has an entry.
        Dictionary<int, List<GuideData>> dic = GetData();
        _datas = dic[id];
        _lastBtnMust = null;
        guideId = id;
        // Set to -1 so the MoveNext below lands on step 0.
        indexGuide = -1;
        MoveNext();
    }

    private void MoveNext()
    {
        // Guards against calls after the dialog is cleared, such as a collision event arriving
        // late.
        if (GetExistInstance() == null)
        {
            return;
        }
        try
        {
            Debug.Log("Move To Next:" + (indexGuide + 1));
            // Hides the indicators and disables every enabled collider under the root. Nothing
            // responds between steps until startShowNext re-enables them.
            guideContent.SetActive(false);
            DisableColliders();
            Debug.Log("DisableColliders success");
            ResetGuideCamera();
            Debug.Log("ResetGuideCamera success");
            // Must run before indexGuide and _curData change. It restores the previous step's
            // target and reads that step's isNeedToTop to decide whether depths and panel need
            // undoing.
            ResetLastControls();
            Debug.Log("ResetLastControls success");
            audio.Stop();
            indexGuide++;
            Debug.Log("Cur Index:" + indexGuide);
            // Past the last step the guide ends. Guide 1 has four steps, so the MoveNext that
            // raises indexGuide to 4 exits instead of reporting.
            if (indexGuide >= _datas.Count)
            {
                ExitCurGuide();
            }
            else
            {
                //引导播放步骤上报服务器
                string param = "0," + guideId.ToString() + "," + indexGuide.ToString() + "," + _datas[indexGuide].sysId.ToString();
                // The report is 0, the guide id, the step index and the step's sysId joined by
                // commas. For step 0 of guide 2 that is "0,2,0," followed by the shop window id.
                // OnClickJump sends the same shape with a leading 1.
                DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.GuidePoint, param);
                // _curData is assigned only here, so the step that startShowNext applies is the
                // one just reported.
                _curData = _datas[indexGuide];
            }
        }
        catch (System.Exception ex)
        {
            // Any failure while advancing ends the whole guide. ExitCurGuide re-enables the
            // colliders disabled above and restores the cameras.
            Debug.LogError("JudgeAndInterruptGuide: err trace:" + ex.StackTrace);
            JudgeAndInterruptGuide();
        }
    }

    private void ResetLastControls()
    {
        // Undo for a click step: restore the root's layer, remove the added listener so later
        // clicks do nothing, and undo the panel, depth and descendant layers only if that step
        // raised the target.
        if (_lastBtnMust != null)
        {
            _lastBtnMust.layer = _lastMustLayer;
            if (_lastBtnMustScript != null)
            {
                Destroy(_lastBtnMustScript);
                _lastBtnMustScript = null;
            }
            if (_curData.isNeedToTop)
            {
                RestoreBtnDepthAndPanel();
            }
            _lastBtnMust = null;
        }

        // Undo for a drag step. Only the layer was changed.
        if (_lastMustDrag != null)
        {
            _lastMustDrag.layer = _lastMustLayer;
            _lastMustDrag = null;
        }

        // Drag panels are disabled while a target is set. They are re-enabled on every advance and
        // on exit.
        EnableAllDragPanel(true);

        // A UIAnchor left by the previous step would keep repositioning anchorContent, so it is
        // destroyed and the position zeroed.
        UIAnchor anchor = anchorContent.GetComponent<UIAnchor>();
        if (anchor)
        {
            anchorContent.transform.localPosition = Vector3.zero;
            Destroy(anchor);
        }
    }

    /// <summary>
    /// 显示next方法
    /// </summary>
    /// <param name="anchorSide"></param>
    /// <param name="id">Identifier.</param>
    /// <param name="index">Index.参数由GuideId和Index组成具体的引导</param>
    /// <param name="guideGo">Guide go.显示与隐藏的对象</param>
    /// <param name="destGo">Destination go. 目标对象</param>
    /// <param name="is3D">If set to <c>true</c> is 3 d.</param>
    /// <param name="isChangeGuideBtnPos">点击区域坐标值是否需要随GuideId的变化而变化</param>
    /// <param name="changePosX">isChangeGuideBtnPos为true时，新坐标与changePosX有关</param>
    /// <param name="changePoxY">isChangeGuideBtnPos为true时，新坐标与changePoxY有关</param>
    /// <param name="onContinue">onContinue方法.</param>
    public void ShowNext(UIAnchor.Side anchorSide, int id, int index, GameObject guideGo, List<GameObject> destGo = null,
        bool is3D = false, bool isChangeGuideBtnPos = false, float changePosX = 0, float changePoxY = 0, OnClickContinueOnPoople onContinue = null)
    {
        // Requests for another guide id are ignored, so screens can report their steps without
        // knowing which guide runs. The callback is stored even if startShowNext later rejects the
        // index.
        if (guideId == id)
        {
            _onContinue = onContinue;
            StartCoroutine(startShowNext(anchorSide, index, guideGo, destGo, is3D, isChangeGuideBtnPos, changePosX, changePoxY));
        }
    }

    /// <summary>
    /// 开始显示next方法
    /// </summary>
    /// <returns>The show next.</returns>
    /// <param name="guideGo">Guide go.显示与隐藏的对象</param>
    /// <param name="index">Index.参数由GuideId和Index组成具体的引导</param>
    /// <param name="destGo">Destination go. 目标对象</param>
    /// <param name="is3D">If set to <c>true</c> is 3 d.</param>
    /// <param name="isChangeGuideBtnPos">点击区域坐标值是否需要随GuideId的变化而变化</param>
    /// <param name="changePosX">isChangeGuideBtnPos为true时，新坐标与changePosX有关</param>
    /// <param name="changePoxY">isChangeGuideBtnPos为true时，新坐标与changePoxY有关</param>
    private IEnumerator startShowNext(UIAnchor.Side anchorSide, int index, GameObject guideGo, List<GameObject> destGo = null,
        bool is3D = false, bool isChangeGuideBtnPos = false, float changePosX = 0, float changePoxY = 0)
    {
        // Waits one frame before applying the step.
        yield return 0;
        try
        {
            // A request whose index is not the current step is only logged. For example, with
            // indexGuide at 2 a call for index 3 does nothing, and the screen must call again
            // after the guide advances.
            if (indexGuide == index)
            {
                // Only JudgeAndShowNextWithSide passes a real side, so anchoring happens only
                // through that entry point.
                if (anchorSide != (UIAnchor.Side)kSideNone)
                {
                    UIAnchor anchorForGo = anchorContent.AddComponent<UIAnchor>();
                    anchorForGo.side = anchorSide;
                }
                Debug.Log("show next guide " + index);
                guideContent.SetActive(true);
                // Layer name used for both the target and the camera mask. is3D comes from the
                // caller, not from the step data.
                string guideLayer = string.Empty;
                if (is3D)
                {
                    guideLayer = "Guide3D";
                }
                else
                {
                    guideLayer = "Guide";
                }
                // Colliders come back on, but SetGuideCamera then limits every UICamera to the
                // guide layer. In effect, only objects moved onto that layer receive events.
                EnableAllColliders();
                SetGuideCamera(is3D);
                SetDialog(_curData, isChangeGuideBtnPos, changePosX, changePoxY);
                //播放语音
				if(!string.IsNullOrEmpty(_curData.audioName))
				{
				 	// Trim removes surrounding whitespace from the configured sound name before
				 	// the clip is loaded.
				 	string sSound = "BuildOut/Sounds/guideAndStory/" + _curData.audioName.Trim();
				 	AudioClip guideAudio = ResourceLoader.LoadSoundFromBuffer(sSound);
				 	// The clip plays only if it loaded and sound effects are enabled. A one-shot
				 	// music source that is playing at the time has its clip cleared first.
				 	if(guideAudio!= null && SoundSystem.GetInstance().IsEnableSoundEffect)//播放声音前，判断必要条件是否存在
				 	{
		                if (Common.PlayMuSicOnce() != null && Common.PlayMuSicOnce().isPlaying)
		                {
		                    Common.PlayMuSicOnce().clip = null;
		                }
				 		audio.clip = guideAudio;
				 		audio.Play();
				 	}
				 	else
				 	{
				 		Debug.Log("音效关闭或者 err! 无此音效:"+_curData.audioName);
				 	}
				}
                //检测或设置引导区域 
                if (_curData != null)
                {
                    // peopleMask follows isOnlyShowDialog, so dialog-only steps are advanced by a
                    // mask tap and leave the caller's target untouched.
                    peopleMask.SetActive(_curData.isOnlyShowDialog);
                    if (_curData.isOnlyShowDialog)
                    {
                        dragGuide.SetActive(false);
                    }
                    else if (! _curData.isDrag)
                    {
                        // Click step: the target is moved to the guide layer and given a listener
                        // that advances the guide.
                        SetGuideMustBtn(guideGo, guideLayer);
                    }
                    else
                    {
                        // A drag step without destinations can never complete, so the guide ends
                        // instead.
                        if (destGo != null)
                        {
                            SetGuideMustDragCtrl(guideGo, destGo, guideLayer);
                        }
                        else
                        {
                            JudgeAndInterruptGuide();
                        }
                    }
                }
                else
                {
                    JudgeAndInterruptGuide();
                    Debug.LogError("err! ShowNext : guideGo == null!");
                }
            }
            else
                Debug.Log(indexGuide + "," + index);
        }
        catch (System.Exception ex)
        {
            // Errors here are only logged. The guide is not interrupted.
            Debug.LogError(ex.Message);
        }
        yield return 0;
    }

    //设置引导对话框及相关位置，方位，引导按钮方向及位置，是否是拖动控制，拖动起始位置，拖动方向，拖动结束位置信息
    private void SetDialog(GuideData data, bool isChangeGuideBtnPos = false, float changePosX = 0, float changePoxY = 0)
    {
		// The talk box is positioned even when it is hidden. The label text is written only when
		// the box shows.
		talkGO.transform.localPosition = data.dialogPos;
        talkGO.SetActive(data.isShowDialog);
        if (data.isShowDialog)
        {
			talkContent.text = data.talkContent;
        }
        SetupIndicator(data, isChangeGuideBtnPos, changePosX, changePoxY);
    }

    private void SetupIndicator(GuideData data, bool isChangeGuideBtnPos = false, float changePosX = 0, float changePoxY = 0)
    {
        // Unity's Destroy takes effect at the end of the frame, so the old indicator can coexist
        // with the new one for that frame.
        if (_btnC != null)
        {
            Destroy(_btnC);
        }
        if (data.clickBtnDir != GuideClickBtnDir.None) //默认是None，不需要'手势'按钮
        {
            // btnClicks is indexed by the enum's integer value minus one. For example, a value of
            // 1 selects btnClicks[0].
            _btnC = Instantiate(btnClicks[(int)data.clickBtnDir - 1]) as GameObject;
            Transform modelTrans = _btnC.transform;
            modelTrans.parent = btnClickAnchor.transform;
			modelTrans.localScale = Vector3.one;
            // isChangeGuideBtnPos lets the caller place the indicator at (changePosX, changePoxY)
            // instead of the step's fixed btnPos.
            if (!isChangeGuideBtnPos)
            {
                modelTrans.localPosition = data.btnPos;
            }
            else
            {
                modelTrans.localPosition = new Vector3(changePosX, changePoxY, 0);
            };
        }
        dragGuide.SetActive(data.isDrag);
        // The drag hint's geometry comes entirely from dragData. The finger's SlidingAnimCtrl
        // receives fingerSlideInter as its slide vector.
        if (data.isDrag)
        {
            Transform arrowForwardTsf = dragArrowGO.transform;
            Transform arrowTailTsf = dragArrowTail.transform;
            Transform fingerTsf = dragFinger.transform;
            GuideDataDrag dragData = data.dragData;

            arrowForwardTsf.localPosition = dragData.pos;
            arrowForwardTsf.localEulerAngles = dragData.rotation;
            arrowTailTsf.localScale = dragData.scale;

            fingerTsf.localEulerAngles = dragData.fingerRotation;
            fingerTsf.localPosition = dragData.fingerPos;
            fingerTsf.GetComponent<SlidingAnimCtrl>().vec = dragData.fingerSlideInter;
        }
        // Uses _curData, which on the SetDialog path is the same object passed in as data.
        mengbanBG.SetActive(_curData.isNeedToTop);
        Common.ChangeLayerTo(mengbanBG.transform, _curData.isChangeMengbanTo3D ? "Guide3D" : "Guide");
    }

    private void addPanelAndDepthToGuideBtn(GameObject btn, int addDepth, string changeLayer)
    {
        // Starts a fresh layer record for this target. storageOldLayers must run before
        // ChangeLayerTo, which overwrites the layers being saved.
        _btnAndChildrenOldLayers.Clear();
        isFirstInStorage = true;
        storageOldLayers(btn.transform, changeLayer);

        // A UIPanel is added only if none exists, and _isBtnHasPanelYet records that so the
        // restore removes only this added panel.
        if (btn.GetComponent<UIPanel>() == null)
        {
            UIPanel panelAddToBtn = btn.AddComponent<UIPanel>();
            panelAddToBtn.sortByDepth = true;
            _isBtnHasPanelYet = false;
        }
        Common.ChangeLayerTo(btn.transform, changeLayer);
        // Raises the depths of the target's child widgets by addDepth, for example by 999 for
        // guide 1's first step.
        Common.AddDepthOfChilds(btn, addDepth);
        // Deactivating and reactivating runs the object's OnDisable and OnEnable again. Objects
        // carrying LoadCard skip this.
        if (btn.GetComponent<LoadCard>() == null)
        {
            btn.SetActive(false);
            btn.SetActive(true);
        }
    }

    private void storageOldLayers(Transform trans, string layer)
    {
        // Recursive depth-first walk. The first node visited is the target root and is skipped;
        // every descendant's current layer is recorded. The caller's Clear means Dictionary.Add
        // meets each object once per target.
        if (trans == null)
            return;
        if (!isFirstInStorage)
        {
            _btnAndChildrenOldLayers.Add(trans.gameObject, trans.gameObject.layer);
        }
        else
        {
            isFirstInStorage = false;
        }
        for (int i = 0; i < trans.childCount; i++)
        {
            storageOldLayers(trans.GetChild(i), layer);
        }
    }

    private void RestoreBtnDepthAndPanel()
    {
        // Runs only for raised steps, from ResetLastControls, before _lastBtnMust is cleared.
        GameObject btn = _lastBtnMust;
        int addedDepth = _lastAddDepthToBtn;
        if (!_isBtnHasPanelYet)
        {
            Destroy(btn.GetComponent<UIPanel>());
        }
        _isBtnHasPanelYet = true;

        retoreBtnLayer(btn);

        // Shifts child depths down by the recorded offset plus two. After an addDepth of 980, for
        // example, this applies -982.
        Common.AddDepthOfChilds(btn, -(addedDepth + 2));
        _lastAddDepthToBtn = 0;
    }

    private void retoreBtnLayer(GameObject go)
    {
        // Walks the target tree. For each node, the loop finds the node's own recorded layer,
        // restores it and queues the entry for removal. The root has no entry, so its layer comes
        // from _lastMustLayer instead.
        if (go == null)
            return;

        // removeGo is shared across the recursion, but each level empties it and finishes with it
        // before recursing into children.
        removeGo.Clear();
        foreach (KeyValuePair<GameObject, int> goWithLayer in _btnAndChildrenOldLayers)
        {
            GameObject restreGo = goWithLayer.Key;
            if (restreGo != null && restreGo == go)
            {
                go.layer = goWithLayer.Value;
                removeGo.Add(restreGo);
            }
            else if (restreGo == null) { Debug.Log("restreGo == null"); }
        }

        // Entries are removed after enumeration, because changing a Dictionary while enumerating
        // it throws.
        for (int j = 0; j < removeGo.Count; j++)
        {
            _btnAndChildrenOldLayers.Remove(removeGo[j]);
        }

        Transform trans = go.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            retoreBtnLayer(child.gameObject);
        }
    }

    private void changeZwhenFlag(Transform flag)
    {
        // Only z changes; x and y are kept.
        Vector3 pos = flag.localPosition;
        //取-1050为了地图旗帜z值和指示箭头的z值一样
        flag.localPosition = new Vector3(pos.x, pos.y, -1050f);
    }

    //引导跳过上报
    private void OnClickJump()
    {
        // Reports the skip with a leading 1 and the current step.
        string param = "1," + guideId.ToString() + "," + indexGuide.ToString() + "," + _datas[indexGuide].sysId.ToString();
        DataHelper.GetInstance().RequestCommonWithoutBack(CommonReqType.GuidePoint, param);

        // With a confirm dialog, the talk content is swapped for it and nothing is skipped yet.
        // OnClickSureToJump or OnClickCloseJumpDialog then decides.
        if (jumpDialog != null)
        {
            setJumpDialogAndTalkGoStatus(true);
        }
        else
        {
            // _lsJumpedGuide is static, so it lists each skipped guide id once for the rest of the
            // session.
            if (!_lsJumpedGuide.Contains(guideId))
            {
                _lsJumpedGuide.Add(guideId);
            }
            ExitCurGuide();
        }
    }

    private void setJumpDialogAndTalkGoStatus(bool isJumpDialogActive)
    {
        jumpDialog.SetActive(isJumpDialogActive);
        talkCont.SetActive(!isJumpDialogActive);
    }

    private void OnClickCloseJumpDialog()
    {
        setJumpDialogAndTalkGoStatus(false);
    }

    private void OnClickSureToJump()
    {
        if (!_lsJumpedGuide.Contains(guideId))
        {
            _lsJumpedGuide.Add(guideId);
        }
        // Destroy inside ExitCurGuide takes effect at the end of the frame, so hiding the jump
        // dialog afterwards still touches live objects.
        ExitCurGuide();
        setJumpDialogAndTalkGoStatus(false);
    }

    //跳转调用
    public void JumpOneGuideIndex()
    {
        // Lets outside code advance by one step. MoveNext disables colliders again right after
        // they are enabled here.
        EnableAllColliders();
        MoveNext();
    }

    private void ExitCurGuide()
    {
        // Teardown order: clear the level-open permission, undo the current target, re-enable
        // colliders, restore camera masks and stop audio.
        isForwardByLvOpen = false;
        ResetLastControls();
        EnableAllColliders();
        ResetGuideCamera();
        audio.Stop();
        // Both collision subscriptions are dropped. Removing a handler that was never added leaves
        // a C# event unchanged.
        CardDragBehaviour.onCollideSuccess -= OnCollide2DCardSuccess;
        FormationGestureDelegate.onCollideFormSucces -= OnCollide3DCardSuccess;
        _onContinue = null;
        // guideDialog is cleared before Destroy, so GetExistInstance returns null immediately even
        // though the object lives until the frame ends.
        guideDialog = null;
        Destroy(this.gameObject);
        guideID = -1;
    }

    private void SetGuideCamera(bool is3D)
    {
        // Restoring first empties _dicOldCamerMask. The Add below therefore cannot meet a
        // duplicate key, and each saved mask is the camera's original value, not an already
        // narrowed one.
        ResetGuideCamera();
        GameObject root = ObjectManage.GetBaseObject("Root");
        // Outside the normal UI root, the battle field object supplies the cameras.
        if (root == null)
            root = ObjectManage.GetMarkObject("BattleField");
        // Includes inactive cameras, so cameras enabled later during the step also start narrowed.
        UICamera[] cameras = root.GetComponentsInChildren<UICamera>(true);
        foreach (UICamera camera in cameras)
        {
            LayerMask origMask = camera.eventReceiverMask;
            _dicOldCamerMask.Add(camera, origMask.value);
            int guideLayerIndex = LayerMask.NameToLayer("Guide");
            if (is3D)
            {
                // In 3D mode only perspective cameras switch to Guide3D. Orthographic UI cameras
                // stay on Guide.
                if (!camera.camera.isOrthoGraphic)
                {
                    guideLayerIndex = LayerMask.NameToLayer("Guide3D");
                }
            }

            // The mask becomes a single-bit value. A layer index of 8, for example, gives 2^8 =
            // 256, so only that layer receives events.
            camera.eventReceiverMask.value = (int)Mathf.Pow(2, guideLayerIndex);
        }
    }

    private void ResetGuideCamera()
    {
        // Cameras destroyed since the save are logged and skipped.
        foreach (KeyValuePair<UICamera, int> cameraItem in _dicOldCamerMask)
        {
            UICamera cameraThis = cameraItem.Key;
            if (cameraThis != null)
            {
                int origMask = cameraItem.Value;
                cameraThis.eventReceiverMask.value = origMask;
            }
            else
            {
                Debug.LogError("cameraThis == null");
            }
        }
        _dicOldCamerMask.Clear();
    }

    private void DisableColliders()
    {
        _disabledColliders.Clear();
        GameObject root = ObjectManage.GetBaseObject("Root");
        if (root == null)
            root = ObjectManage.GetMarkObject("BattleField");
        // Without the includeInactive argument, only colliders on active objects are found. The
        // loading overlay's collider is left enabled.
        Collider[] collids = root.GetComponentsInChildren<Collider>();
        Collider loadingCollid = AlertLoading.GetInstance().collid;
        for (int i = 0; i < collids.Length; i++)
        {
            if (collids[i].enabled && collids[i] != loadingCollid)
            {
                collids[i].enabled = false;
                _disabledColliders.Add(collids[i]);
            }
        }
    }

    private void EnableAllColliders()
    {
        // The list is not cleared here; DisableColliders clears it at the start of the next
        // advance. Destroyed colliders compare equal to null and are skipped.
        for (int i = 0; i < _disabledColliders.Count; i++)
        {
            if (_disabledColliders[i] != null)
            {
                _disabledColliders[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// 判断方法
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="guideGo">Guide go.显示与隐藏的对象</param>
    /// <param name="side"></param>
    /// <param name="index">Index.参数由GuideId和Index组成具体的引导</param>
    /// <param name="destGo">触发箭头移动的终点，即控制1参数，参数2，参数3... 目标对象。</param>
    /// <param name="is3D">If set to <c>true</c> is 3 d.</param>
    /// <param name="isChangeGuideBtnPos">点击区域坐标值是否需要随GuideId的变化而变化</param>
    /// <param name="changePosX">isChangeGuideBtnPos为true时，新坐标与changePosX有关</param>
    /// <param name="changePoxY">isChangeGuideBtnPos为true时，新坐标与changePoxY有关</param>
    /// <param name="onContinue">onContinue方法.</param>
    public static void JudgeAndShowNextWithSide(int id, int index, GameObject guideGo, UIAnchor.Side side, List<GameObject> destGo = null,
        bool is3D = false, bool isChangeGuideBtnPos = false, float changePosX = 0, float changePoxY = 0, OnClickContinueOnPoople onContinue = null)
    {
        // Same as JudgeAndShowNext, but anchors anchorContent to the given side for this step. A
        // null guideGo is not checked here.
        StoryGuideDialogCtrl ctrl = GetExistInstance();
        if (ctrl != null)
        {
            ctrl.ShowNext(side, id, index, guideGo, destGo, is3D, isChangeGuideBtnPos, changePosX, changePoxY, onContinue);
        }
    }

    public static void JudgeAndShowNext(int id, int index, GameObject guideGo, List<GameObject> destGo = null,
        bool is3D = false, bool isChangeGuideBtnPos = false, float changePosX = 0, float changePoxY = 0, OnClickContinueOnPoople onContinue = null)
    {
        // A missing target ends the running guide instead of leaving it waiting.
        if (guideGo == null)
        {
            JudgeAndInterruptGuide();
            return;
        }
        StoryGuideDialogCtrl ctrl = GetExistInstance();
        Debug.Log(id + "," + index + "," + guideGo.name);
        if (ctrl != null)
        {
            // kSideNone keeps the step unanchored.
            ctrl.ShowNext((UIAnchor.Side)kSideNone, id, index, guideGo, destGo, is3D, isChangeGuideBtnPos, changePosX, changePoxY,onContinue);
        }
    }

    private void SetGuideMustBtn(GameObject guideGo, string guideLayer)
    {
        // Saves the target and its root layer, then moves it to the guide layer. It also disables
        // drag panels and adds a new UIEventListener whose click advances the guide.
        _lastBtnMust = guideGo;
        _lastMustLayer = guideGo.layer;
        guideGo.layer = LayerMask.NameToLayer(guideLayer);
        EnableAllDragPanel(false);
        _lastBtnMustScript = guideGo.AddComponent<UIEventListener>();
        _lastBtnMustScript.onClick += OnClickBtnMust;
        // Raised steps also get a panel, a depth offset and a layer change on every descendant.
        // RestoreBtnDepthAndPanel undoes all of these.
        if (_curData.isNeedToTop)
        {
            addPanelAndDepthToGuideBtn(guideGo, _curData.addDepth, guideLayer);
            _lastAddDepthToBtn = _curData.addDepth;
        }
    }

    private void SetGuideMustDragCtrl(GameObject guideGo, List<GameObject> destGo, string guideLayer)
    {
        _destGo = destGo;
        _lastMustDrag = guideGo;
        _lastMustLayer = guideGo.layer;
        guideGo.layer = LayerMask.NameToLayer(guideLayer);
        EnableAllDragPanel(false);
        // Battle scenes report drops through FormationGestureDelegate, other scenes through
        // CardDragBehaviour. Only the matching static event is subscribed, and each handler
        // unsubscribes itself once a destination is hit.
        if (SceneManager.GetInstance().isBattleScene(SceneManager.GetInstance().CurSceneCmd))
        {
            FormationGestureDelegate.onCollideFormSucces += OnCollide3DCardSuccess;
        }
        else
        {
            CardDragBehaviour.onCollideSuccess += OnCollide2DCardSuccess;
        }
    }

    private void EnableAllDragPanel(bool enabled)
    {
        // Drag panels are toggled only under Root. On the battle field fallback, none are touched.
        GameObject root = ObjectManage.GetBaseObject("Root");
        if (root != null)
        {
            UIDragPanelContents[] panels = root.GetComponentsInChildren<UIDragPanelContents>();
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].enabled = enabled;
            }
        }
        else
        {
            Debug.Log("root == null！");
        }
    }

    //获取当前控制1,2,3... 目标对象。
    private void OnCollide2DCardSuccess(GameObject go)
    {
        // Any object in _destGo counts. With two destinations, a drop on the second advances just
        // as a drop on the first would. Removing the handler inside the event still lets the
        // current invocation finish.
        for (int i = 0; i < _destGo.Count; i++)
        {
            if (go == _destGo[i])
            {
                MoveNext();
                CardDragBehaviour.onCollideSuccess -= OnCollide2DCardSuccess;
                break;
            }
        }
    }

    //获取当前控制1,2,3... 目标对象。
    private void OnCollide3DCardSuccess(GameObject go)
    {
        // The 3D counterpart of OnCollide2DCardSuccess, subscribed only in battle scenes.
        for (int i = 0; i < _destGo.Count; i++)
        {
            if (go == _destGo[i])
            {
                MoveNext();
                FormationGestureDelegate.onCollideFormSucces -= OnCollide3DCardSuccess;
                break;
            }
        }
    }

    public void OnClickBtnMust(GameObject go)
    {
        // Click handler for the listener added by SetGuideMustBtn. The clicked object is not
        // checked, because only the target carries the listener.
        MoveNext();
    }


    public static void JudgeAndInterruptGuide()
    {
        Debug.Log("JudgeAndInterruptGuide...");
        // Does nothing when no guide runs, so screens can call it unconditionally.
        StoryGuideDialogCtrl ctrl = GetExistInstance();
        if (ctrl != null)
        {
            Debug.Log("exit guide!");
            ctrl.ExitCurGuide();
        }
    }

    private void OnClickPeopleContinueMask()
    {
        // Advances first, then runs the callback stored by the last ShowNext. If this was the last
        // step, ExitCurGuide has already cleared _onContinue, so no callback runs.
        MoveNext();
        if (_onContinue != null)
        {
            _onContinue();
        }
    }
}
