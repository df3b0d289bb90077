/*
 * Runs the end-of-battle result dialog, from a snapshot of the finished battle to the statistics
 * screen. The static Show takes army health, deaths and per-unit stats from the ArmyManager into
 * static fields, opens the dialog frame and passes the outcome through Init before Start runs.
 * Start chooses a result request by battle type: endless, replay, arena, Mingjiang, Shili,
 * cross-server, or the default keyed request. Most reply paths end in ShowDialog or showThis,
 * which fill FinallyData.currentFinallyData, switch the win or lose widgets and start the star and
 * award coroutines. The continue button then chains award popups, extra awards, mystery shops and
 * a player refresh before ShowBattleStatistics opens the account view and destroys the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleLogic;
using DataResource;

/// <summary>
/// The AudioSource is required because playSound assigns the victory or defeat clip to the
/// component's audio property and plays it from there.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class FinallyDialogCtrl : MonoBehaviour
{
	/// <summary>
	/// loadFinallyResult always turns goWin and goLose to opposite states. It also picks goTagWin
	/// or goTagLose as _goTagShow, the element that showStarsAnim pops in.
	/// </summary>
	public GameObject goWin;
	public GameObject goLose;
	public GameObject goTagWin;
	public GameObject goTagLose;
    /// <summary>
    /// Set only by loadFinallyResult. showStarsAnim reads its localScale right away, so
    /// loadFinallyResult must run before that coroutine starts. showAwards is reached only through
    /// judgeArenaResult, which loadFinallyResult starts, so this order holds.
    /// </summary>
    private GameObject _goTagShow;
    /// <summary>
    /// On victory loadFinallyResult fills this label with the BattleSuccess string, with its "#"
    /// replaced by the static _showText that Init stored.
    /// </summary>
    public UILabel      VitctoryCause;
    public UILabel      DefeatCause;            //失败原因
    public UILabel haveAMessage;
    public UILabel LiuyanBtnLabel;
    public UILabel clickTip;
    
    public AudioClip    DefeatMusic;
    public AudioClip    VictoryMusic;
    
    public UISprite Star1;
    public UISprite Star2;
    public UISprite Star3;
    /// <summary>
    /// showStarsAnim deactivates every entry and then reactivates them one at a time, 0.35 seconds
    /// apart, in list order. The list order therefore decides the reveal order.
    /// </summary>
    public List<GameObject> goStars;                        // 星星出现的顺序.

	public CommonDialogFrameCtrl frameCtrl;
	public GameObject           awardAnchor;					// 战利品创建的锚点(显示关卡所有奖励)
    public GameObject           awardAnchor_streak;				// 战利品创建的锚点(连胜)
    public GameObject           awardAnchor_promotion;			// 战利品创建的锚点(晋级)
	
	public UILabel txtStar1;
	public UILabel txtStar2;
	public UILabel txtStar3;
	public GameObject btnContinue;

    //战斗结束时爆炸的礼花效果
    public GameObject victoryEffect;
    public GameObject effectBehind;

    /// <summary>
    /// loadFinallyResult activates winGO on victory and loseGO on defeat. judgeArenaResult turns
    /// winGO on again for arena battles and turns it off for promotion. showThis turns it off for
    /// the endless panel.
    /// </summary>
    public GameObject winGO;                                // 胜利界面(用于竞技场胜利界面)
    public GameObject loseGO;                               // 失败界面(用于竞技场失败界面)
    public GameObject effect_arena_win;                     // 胜利时播放的竞技场特效
    public GameObject effect_arena_lose;                    // 失败时播放的竞技场特效
    public GameObject winBG;                                // 胜利界面背后的特效(用于竞技场)
    public GameObject loseBG;                               // 失败界面背后的特效(用于竞技场)
    public UILabel victotyTip;                              // 连胜文字
    public UILabel promotionTip;                            // 晋级文字
    public UILabel vcPointTip;                              // vc分数
    public GameObject tipAnchor;                            // 加成提示anchor(用于结算是否开启连胜)
    public UILabel rankFen;                                 // rank分数

    public GameObject duanwei;                              // 段位排名
    public GameObject win;                                  // 区域标识特效的地方
    public GameObject lose;                                 // 区域标识特效的地方

    /// <summary>
    /// The two message buttons start hidden in Awake. loadFinallyResult shows the one that matches
    /// the outcome only for ChuZheng battles.
    /// </summary>
    public GameObject btnWinLiuYan;
    public GameObject btnLoseLiuYan;

    public GameObject btnContinueArena;                     // 竞技场(跳过)按钮

	/// <summary>
	/// loadFinallyResult activates this panel for both outcomes. judgeArenaResult hides it while it
	/// rewrites the arena star texts and shows it again afterwards. showThis hides it for the
	/// endless panel.
	/// </summary>
	public GameObject start;                                // 统计面板
	public GameObject winButton;                            // 非竞技场的按钮
	public GameObject loseButton;

    /// <summary>
    /// Kept hidden by Awake and shown only from showThis when the endless flag is set, which
    /// happens for GuardJianGe replies.
    /// </summary>
    public EndLessNewFinallyPanelCtrl EndLessNewPanel;


    /// <summary>
    /// Static, so the static GetWinDatas can read it. Init overwrites it for each dialog.
    /// loadFinallyResult, showStarsAnim and playSound choose their win or lose art from this field,
    /// not from the isVictory argument given to ShowDialog.
    /// </summary>
    public static bool _isVictory       = false;
    public static string _showText;
    /// <summary>
    /// Filled by Show for every battle type except GuardJianGe. JudgeStars and the Mingjiang
    /// request string both read it, and neither of them runs for GuardJianGe.
    /// </summary>
    private static FinalArmyData _finalArmyData = null;

    /// <summary>
    /// Cached from LevelModel.CurrentLevel at the start of Start. Almost every later method
    /// branches on its battleType.
    /// </summary>
    private LevelModel _level = null;

    // 竞技场专用
    private bool _is_begin_qualifying_game      = false;        // 是否开始竞技
    private bool _is_promotion_success          = false;        // 是否晋级成功
    private bool _is_promotion_failed           = false;        // 是否晋级失败
    private bool _is_no_promotion               = false;        // 是否降级
    private string _promotion_duang;                            // 竞技成功的特效
    /// <summary>
    /// Signed. judgeArenaResult shows tip 1 with the raw value when it is zero or more, and tip 2
    /// with its absolute value otherwise, so -15 appears as 15 under the second wording.
    /// </summary>
    private int _victoryPoints                  = 0;            // 计算的胜利点数
    private int _lianShengCount                 = 0;            // 连胜的场次
    private int _dingWeiCount                   = 0;            // 定位战场次
    private int _JinjiCount                     = 0;            // 晋级战的成功场次
    private string _rank_name_temp;                             // 段位名称
    private string _rank_img_temp;                              // 段位图片
    private bool _is_qualifying_game            = false;        // 是否正在竞技战
    private int _ls_interrupt_count             = 0;            // 被终结的连胜场次
    private string _sub_duang;                                  // 降级成功时播放的特效
    /// <summary>
    /// OnClickContinueArena refuses to go to matching while this is zero or below.
    /// ShowBattleStatistics passes it to the account view only for Arena battles.
    /// </summary>
    private int _arena_fight_count_remain       = 0;            // 竞技场挑战次数

    // 跨服战
    public GameObject kuafuGo;
    public UILabel kuafuVictoryLabel;
    public UILabel kuafuStarLabel;
    public UILabel kuafuTotalTimelabel;

    /// <summary>
    /// These three counters are filled from the cross-server reply, or reset to zero when that
    /// request fails. judgeArenaResult copies them into the kuafu labels.
    /// </summary>
    private int _kuafuVictoryCout;
    private int _kuafuStarCount;
    private int _kuafuTotalTime;

    /// <summary>
    /// Filled from the JGBuyCost field of the GuardJianGe reply. Its only use shown here is that
    /// assignment.
    /// </summary>
    public List<AwardData> awardCost;

    /// <summary>
    /// Set by JudgeStars to a value from 0 to 3. It is sent as "stars" in the cross-server request
    /// and as "star" in the default request, and copied into FinallyData.stars by ShowDialog.
    /// </summary>
    private int _starNum = 0;
    /// <summary>
    /// True when JudgeStars found that the matching star condition holds. loadFinallyResult uses
    /// these flags to light stars 2 and 3 with their highlighted text.
    /// </summary>
    private bool _isShowStar2 = false;
    private bool _isShowStar3 = false;

    /// <summary>
    /// Read from the default result reply. OnClickBtnGoOn hands both flags to
    /// LevelOpenDialogCtrl.JudgeShowMysteryShops after the award popups.
    /// </summary>
    private bool _openYyhl = false;
    private bool _openNhlx = false;


    /// <summary>
    /// ArenaResult clears both lists and rebuilds them from the arena reply on each call.
    /// </summary>
    private List<AwardData> _awards_promotion_success       = new List<AwardData>();    // 竞技的晋级的奖励
    private List<AwardData> _awards_win_streak              = new List<AwardData>();    // 连胜的奖励

    // 翻牌相关
    private List<AwardData> _lastAwards                     = null;                     // 基本通过奖励(有可能含有翻牌)
    /// <summary>
    /// showThis overwrites both of these, with nulls during Start. showStarsAnim reads the stored
    /// values, not its own parameters, when it lays out awards.
    /// </summary>
    private List<AwardData> _awards                         = new List<AwardData>();    // 奖励物品
    private List<AwardData> _awardElse                      = new List<AwardData> ();   // 额外物品(翻牌)
    /// <summary>
    /// Set by showAwardsAnim only when extra awards are neither a box nor endless awards.
    /// ShowAwardElse shows them during the continue chain, together with _elseAwardDesc.
    /// </summary>
    private List<AwardData> _awardElseDatas                 = null;                     // 待显示的额外物品(翻牌)
    private bool           _isShowElseAwardBox             = false;                    // 是否显示翻牌的蓝宝箱
    private string  _elseAwardTitle                        = string.Empty;             // 翻牌标题
    private string _elseAwardDesc                          = string.Empty;             // 翻牌描述


	void Awake()
	{
        // Automatic award popups stay disabled while this dialog exists. OnDestroy re-enables
        // them, and OnClickBtnGoOn shows the awards by hand through beginShowAwards.
        NetLoading.isAutoShowAwards = false;                        // 背包自动隐藏的接口需禁用，需要手动激活
        NetLoading.needShowAwardsDialog = false;

        // The stars, the endless panel and the cross-server panel start hidden. showAwards,
        // showThis and judgeArenaResult each bring back their own parts once a result is known.
        Star1.gameObject.SetActive(false);
        Star2.gameObject.SetActive(false);
        Star3.gameObject.SetActive(false);
        EndLessNewPanel.gameObject.SetActive(false);

        kuafuGo.SetActive(false);

        // In each star text the "#" becomes the [FFFFFF] colour tag. loadFinallyResult later
        // rewrites the earned stars with the [FFF592] tag, and unearned stars keep this text.
        txtStar1.text = Strings._(Strings.OneStar,true).Replace("#", "[FFFFFF]");
        txtStar2.text = Strings._(Strings.TwoStar, true).Replace("#", "[FFFFFF]");
        txtStar3.text = Strings._(Strings.threeStar, true).Replace("#", "[FFFFFF]");
        
        btnWinLiuYan.SetActive(false);
        btnLoseLiuYan.SetActive(false);
	}

    /// <summary>
    /// Keyed by pcId. TempRecordArmyData fills it from the static Show before the dialog instance
    /// exists, and GetWinDatas reads it. Entries are overwritten for the same pcId but never
    /// removed in this class, so values from earlier battles can remain.
    /// </summary>
    private static Dictionary<int, string> _dicArmyData = new Dictionary<int, string>();

    // Use this for initialization
    void Start()
    {
        // Start runs after Show has already called Init, so _isVictory and _showText hold this
        // battle's values here.
        _level = LevelModel.CurrentLevel;

        if (_level.battleType == LevelModel.BattleType.ChuZheng)                    // 用来判断是否是十万军情的主线
        {
            // EnvirType 1 and 2 keep separate high-water marks, and any other value updates
            // neither. The stored id only grows: replaying level 5 after reaching 8 leaves 8.
            if (LevelModel.EnvirType == 1)
            {
                if (LevelStateModel.MaxBattleIdPt < _level.Id)
                {
                    LevelStateModel.MaxBattleIdPt = _level.Id;
                }
            }
            else if (LevelModel.EnvirType == 2)
            {
                if (LevelStateModel.MaxBattleIdJy < _level.Id)
                {
                    LevelStateModel.MaxBattleIdJy = _level.Id;
                }
            }
        }

        Common.SetCustEvent (10);

        // 战斗速度恢复正常.
        Time.timeScale = 1;

        // Hides the dialog while the result request is in flight. It also resets _awards and
        // _awardElse to null, so nothing from an earlier display leaks in.
        showThis(false, null, null);

        haveAMessage.text = Strings._(Strings.TongGuanLiuYan, true);
        LiuyanBtnLabel.text = Strings._(Strings.TongGuanLiuYan, true);
        clickTip.text = Strings._(Strings.ClickContinue, true);

        // 战斗结束时，设定当前关是否是章节返回状态
        if (_level.battleType != LevelModel.BattleType.Ruqin &&
            _level.battleType != LevelModel.BattleType.QieChuo &&
            _level.battleType != LevelModel.BattleType.LeiTai &&
       	    _level.battleType != LevelModel.BattleType.Mingjiang_explore && 
       	    _level.battleType != LevelModel.BattleType.Mingjiang_Juxianzhuang && 
            _level.battleType != LevelModel.BattleType.GuardJianGe &&
            _level.battleType != LevelModel.BattleType.Arena &&
            _level.battleType != LevelModel.BattleType.Replay && 
            _level.battleType != LevelModel.BattleType.Shili &&
            _level.battleType != LevelModel.BattleType.KuaFu &&
            _level.battleType != LevelModel.BattleType.MingRenTang)
        {
            // Every battle type not listed here marks the chapter controller as coming back from
            // battle and clears IsAuto. Listed types only clear IsBackFromBattle and leave IsAuto
            // as it was.
            ChapterController.IsBackFromBattle = true;
            ChapterController.IsAuto = false;
        }
        else
        {
            ChapterController.IsBackFromBattle = false;
        }

		// The fireworks effects play only on victory, and they start before any reply arrives.
		showEffect ();

        // Built once for every branch. It is non-empty only for Arena, the Mingjiang types,
        // GuardJianGe and Shili, which are exactly the branches that send it.
        string withparam = setRequestParam();

        if (_level.battleType == LevelModel.BattleType.GuardJianGe)
        {
            // 无尽模式
            RequestResultByNewInterface(CommonReqType.EndLessBattleOverFinally, withparam);
        }
        else if(_level.battleType == LevelModel.BattleType.Replay)
        {
            // A replay shows its recorded result with no awards and no server call. JudgeStars is
            // never called on this path, so _starNum stays at its initial 0.
            ShowDialog(EnterBattleHelper.ReplayBattleRecords.RelayResult, null, null);
        }
        else
        {
            // This mapping from battle type to group mode must match the one in
            // JudgeModifyCardgroup. Shili uses ShiLi, KuaFu and MingRenTang use KuaFu, and
            // everything else uses Nomal.
            GroupModelType modelType = GroupModelType.Nomal;
            if(_level.battleType == LevelModel.BattleType.Shili)
            {
                modelType = GroupModelType.ShiLi;
            }
            else if (_level.battleType == LevelModel.BattleType.KuaFu ||
                _level.battleType == LevelModel.BattleType.MingRenTang)
            {
                modelType = GroupModelType.KuaFu;
            }
            // Everything inside this callback waits until JudgeAndCommitGroup invokes it. That
            // includes star counting and every remaining result request.
            Common.JudgeAndCommitGroup(modelType, delegate()
            {
                // Must run before the requests below, because RequestResult and
                // requestResultForKuaFu send _starNum. ShowDialog also copies it into FinallyData.
                JudgeStars();               // 统计星星数量

                if (_level.battleType == LevelModel.BattleType.Init)
                {
                    // The Init battle type shows no result dialog at all. It sets the logon flag
                    // and leaves for the LogonQuick scene.
                    LogonManagerCtrl.isFromInitBattle = true;

                    App.Forward(Scenes.LogonQuick);
                }
                else if (_level.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang || 
                	_level.battleType == LevelModel.BattleType.Mingjiang_explore)
                {
                    RequestResultByNewInterface(CommonReqType.MingjiangFightResult, withparam);
                }
                else if (_level.battleType == LevelModel.BattleType.Arena)
                {
                    RequestResultByNewInterface(CommonReqType.ArenaBattleFinally, withparam);
                }
                else if(_level.battleType == LevelModel.BattleType.Shili)
                {
                    RequestResultByNewInterface(CommonReqType.RequestShiLiTaofaResultSingle, withparam);
                }
                else if (_level.battleType == LevelModel.BattleType.KuaFu ||
                    _level.battleType == LevelModel.BattleType.MingRenTang)
                {
                    requestResultForKuaFu();
                }
                else
                {
                    RequestResult();
                }
            });
        }
    }

    private void requestResultForKuaFu()
    {
             // Sends the outcome to the cross-server RPC. On success the three totals come from
             // the reply, and on failure they reset to zero. Both paths then show the dialog with
             // no awards.
             Dictionary<string, object> reqBody = new Dictionary<string, object>();

             reqBody["is_victory"] = (_isVictory) ? 1 : 0;
             // Remaining seconds are the time limit minus the truncated elapsed time. A 180-second
             // limit and 62.7 seconds of battle give 180 - 62 = 118.
             reqBody["remain_time"] = LevelModel.CurrentLevel.Time_Limit - (int)BattleFieldController.DurationTime;
             reqBody["stars"] = _starNum;
            // Uses the same per-unit battle record string that the Arena and Mingjiang parameters
            // embed.
            reqBody["record"] = GetFinallyBattleDataStr();


            DataHelper.Rpc("cross.logic_fight.on_fight_result", reqBody, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
                Dictionary<string, object> RstContent = rst["rst"] as Dictionary<string, object>;

                // A non-empty errmsg only shows a mini alert. Parsing continues, so the reply must
                // still carry all three counters.
                string errmsg = RstContent["errmsg"].ToString();
                if (!string.IsNullOrEmpty(errmsg)) {
                    AlertManager.ShowMini(errmsg);
                }
                // int.Parse requires each counter to be an integer string. A missing key or a
                // non-numeric value throws inside the callback before ShowDialog is reached.
                _kuafuVictoryCout = int.Parse(RstContent["victory_times"].ToString());
                _kuafuStarCount = int.Parse(RstContent["stars_count"].ToString());
                _kuafuTotalTime = int.Parse(RstContent["time_total"].ToString());

                ShowDialog(_isVictory, null, null);

            }, delegate(string errmsg) {
                // Zeroing the counters lets judgeArenaResult still fill the cross-server labels,
                // showing 0 when the RPC fails.
                _kuafuVictoryCout = 0;
                _kuafuStarCount = 0;
                _kuafuTotalTime = 0;

                ShowDialog(_isVictory, null, null);
            });
            
    }

	void Update()
	{
        
	}

    private void JudgeStars()
    {
        
        // A victory starts at 3 stars and loses one for any red death and one for ending below
        // half of the red max HP. One death at 400/1000 HP leaves 1 star, and no deaths at
        // 500/1000 keeps 3. The first star is never removed on a win, and a defeat is always 0.
        if (_isVictory)
        {
            _starNum = 3;
        
            if (_finalArmyData.redDeadCount >= 1)
            {
                _starNum--;
                _isShowStar3 = false;
            }
            else
            {
                _isShowStar3 = true;
            }

            int redSumHp = _finalArmyData.redSumHp;
            int redSumMaxHp = _finalArmyData.redSumMaxHp;
            // The threshold uses integer division. With a max HP of 999 the threshold is 499, so
            // ending at exactly 499 HP still keeps star 2.
            if (redSumHp < (redSumMaxHp / 2))
            {
                _starNum--;
                _isShowStar2 = false;
            }
            else
            {
                _isShowStar2 = true;
            }
        }
        else
        {
            _starNum = 0;
            _isShowStar2 = false;
            _isShowStar3 = false;
        }
    }

    private void showEffect()
    {
        // Both components are looked up whatever the outcome. The null checks let either effect
        // object lack an EffectController without breaking the dialog.
        EffectController victory_effect = victoryEffect.GetComponent<EffectController>();
        EffectController victory_effectBehind = effectBehind.GetComponent<EffectController>();
        if (_isVictory)
        {
            if (victory_effect != null)
            {
                victory_effect.Play();
            }
            if (victory_effectBehind != null)
            {
                victory_effectBehind.Play();
            }
        }
    }

	void OnDestroy()
	{
        NetLoading.isAutoShowAwards = true;                             // 重新激活背包自动显示接口
	}

    public static void Show(bool isVictory, string showText, ArmyManager armyManager)
    {
        // GuardJianGe skips the snapshot, the stat recording and the formation commit. It never
        // reaches JudgeStars or the Mingjiang string that would read _finalArmyData.
        if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe)
        {
            _finalArmyData = new FinalArmyData();
            // These reads come before armyManager.Init below, so the snapshot reflects the armies
            // as the battle ended.
            _finalArmyData.redSumHp = armyManager.GetSumHealthByFaction(CardFaction.Red);
            _finalArmyData.redSumMaxHp = armyManager.GetSumMaxHealthByFaction(CardFaction.Red);
            _finalArmyData.redDeadCount = armyManager.RedArmyDeadList.Count;


            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang ||
            	LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_explore)
            {
            	// Each blue army appends "MonsterId,HealthPoint,MaxHealthPoint". Two bosses give
            	// "id1,hp1,max1,id2,hp2,max2", and this string is placed into the Mingjiang
            	// request parameter.
            	List<GameObject> listBlue = armyManager.GetAllBlueArmies();
            	string str = string.Empty;
            	
            	for (int i = 0; i < listBlue.Count; i++)
                {
                    BattleLogic.BattleCardModel battleCardModel = listBlue[i].GetComponent<BattleCardModel>();

                    // A comma is inserted only between entries, so the string has no leading or
                    // trailing separator.
                    if (str != string.Empty) { str += ","; }

                    str += battleCardModel.MonsterId + "," +
                            battleCardModel.HealthPoint + "," +
                            battleCardModel.MaxHealthPoint;
                }

                _finalArmyData.sParamHpsOfBoss = str;
            }
            

            // 暂存部队数据.
            TempRecordArmyData(armyManager);
            // 提交新阵型.
            JudgeModifyCardgroup(armyManager);
        }

        // 初始化加为了清理buff和一些隐藏.
        armyManager.Init();

        // 清理战报信息
        if (KillInfoQueueCtrl.inst != null)
        {
            // 基本Queue队列需要removeall一下
            List<KillInfoCtrl> listDestroy = KillInfoQueueCtrl.inst.ListInfoShow;
            // Destroys every live kill-info entry and then clears the list, so the queue keeps no
            // references to destroyed objects.
            for (int i = 0; i < listDestroy.Count; i++)
            {
                if (listDestroy[i] != null)
                {
                    Destroy(listDestroy[i].gameObject);
                }
            }
            listDestroy.Clear();

            // The kill record dictionary is emptied as well, so kill counts do not carry into the
            // next battle.
            Dictionary<BattleCardModel, int> dicRecords = KillInfoQueueCtrl.inst.DicKillRecord;
            if (dicRecords != null)
            {
                dicRecords.Clear();
            }
        }
        // The resource cache is cleared before the result prefab below is loaded.
        ResourceLoader.ClearCache(true);            // 清理资源.
        

		// The frame is created with canClose turned off. Only ShowBattleStatistics later tears it
		// down, through DestoryDialog.
		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/battle/FinallyDialog", 1, 250);
		frameCtrl.canClose = false;

		// 结算!!!.
		FinallyDialogCtrl finallyCtrl = frameCtrl.GetComponentInChildren<FinallyDialogCtrl>();
		// The frame reference must be stored here, because ShowBattleStatistics destroys the
		// dialog through it.
		finallyCtrl.frameCtrl = frameCtrl;
		// Init runs right after instantiation. Start executes later, so the outcome is in place
		// before Start reads it.
		finallyCtrl.Init(isVictory, showText);
    }

	private void Init(bool isVictory, string showText)
	{
		_isVictory  = isVictory;
        _showText = showText;
	}

    /// <summary>
    /// 编辑请求的参数
    /// </summary>
    /// <returns>The reques parameter.</returns>
    string setRequestParam()
    {
        // Builds a comma-separated parameter string for each battle type. Types with no case
        // return an empty string. A non-empty result gets "!" and the GetWinDatas block appended
        // at the end.
        string requeststr = string.Empty;
        switch (_level.battleType)
        {
            case LevelModel.BattleType.Arena:                   // 竞技场通关
                // Arena sends "1," or "0," followed by the battle record, so a win looks like
                // "1,<red units>;<blue units>".
                if (_isVictory)
                {
                    requeststr += "1,";
                }
                else
                {
                    requeststr += "0,";
                }
                requeststr += GetFinallyBattleDataStr();
                break;

            // 鸣将
            case LevelModel.BattleType.Mingjiang_explore:
            case LevelModel.BattleType.Mingjiang_Juxianzhuang:
                List<HeroBattleData> listSelfBattleData = BattleStatistic.RedFactionStatisticData;

                int nHurt = 0;      // 总伤害    
                for (int i = 0; i < listSelfBattleData.Count; i++)
                {
                    //如果求被伤害则damaged部分就不用加了,不然双倍了.
                    nHurt = nHurt + listSelfBattleData[i].baseAttack + listSelfBattleData[i].skillAttack;
                }

                int nEnemyHurt = 0;     // 敌人总伤害(战损)    
                int nHealthPoint = 0;   // 自军还剩生命
                List<HeroBattleData> listEnemyBattleData = BattleStatistic.BlueFactionStatisticData;
                for (int i = 0; i < listEnemyBattleData.Count; i++)
                {
                    // Both sums come from the blue list: damaged into nEnemyHurt and repLife into
                    // nHealthPoint. nSelfHurt is then nHurt minus that repLife sum, so 1000 dealt
                    // and 150 blue repLife gives 850.
                    nEnemyHurt = nEnemyHurt + listEnemyBattleData[i].damaged;
                    nHealthPoint = nHealthPoint + listEnemyBattleData[i].repLife;
                }

                int nSelfHurt = nHurt - nHealthPoint;               // 我方部队损失

                string BattleData = GetFinallyBattleDataStr();

                // 鸣将战斗结束需要提交战斗时间，还需要提交所有巡查包子BossID,hp,maxHp的数据。
                requeststr = _level.mingjiangEventId       + "," +
                             (int)BattleFieldController.DurationTime     + "," +
                             nEnemyHurt    + "," +  
                             nSelfHurt    + "," +
                             (0)    + "," +  
                             _finalArmyData.sParamHpsOfBoss +
                             "&" + BattleData;
                break;

            // 无尽模式
            case LevelModel.BattleType.GuardJianGe:

                EndLessNewData nlModel = _level.endlessNewData;

                string TiBuData = null;
                // An empty substitute list gives an empty string. Otherwise every card adds five
                // fields and a trailing comma, such as "101,500,3,0,1,", so the last field group
                // also ends with a comma.
                if (nlModel.TiBuList.Count == 0)
                {
                    TiBuData = string.Empty;
                }
                else
                {
                    for (int i = 0; i < nlModel.TiBuList.Count; i++)
                    {
                        EndLessCardData cData = nlModel.TiBuList[i];
                        int isJysz = (cData.isChuZhan == true) ? 1 : 0;
                        // A cardState of 0 is sent as 0, and every other state is sent as 2.
                        int state = ((int)cData.cardState == 0) ? 0 : 2; //和服务端同步

                        string tmp123 = cData.cardId.ToString() + "," + cData.cardHp.ToString() + "," + cData.rankId.ToString() + "," + state.ToString() + "," + isJysz.ToString();
                        TiBuData += tmp123 + ",";
                    }
                }

                if (_isVictory == true)
                {
                    // A win sends HealthBottle,1,curGroupNum-1,kills,0 and the substitute data.
                    // With curGroupNum 4 the third field is 3.
                    requeststr = nlModel.HealthBottle.ToString() + "," +
                                    "1" + "," +
                                    (nlModel.curGroupNum - 1).ToString() + "," +
                                    nlModel.killNumInThisGroup.ToString() + "," +
                                    "0" + "," +
                                    TiBuData;
                }
                else
                {
                    // A defeat sends curGroupNum-2 as the group field. The fifth field is
                    // enemyPlayerIdList[curGroupNum-1] only while curGroupNum is below the list
                    // count, otherwise 0. With curGroupNum 2 and five ids it sends the id at index
                    // 1.
                    int can_revive_temp = 0;

                    if (nlModel.curGroupNum < nlModel.enemyPlayerIdList.Count)
                    {
                        can_revive_temp = nlModel.enemyPlayerIdList[nlModel.curGroupNum - 1];
                    }

                    requeststr = nlModel.HealthBottle.ToString() + "," +
                                "0" + "," +
                                (nlModel.curGroupNum - 2).ToString() + "," +
                                nlModel.killNumInThisGroup.ToString() + "," +
                                can_revive_temp.ToString() + "," + //怪物id  如果没有是 0
                                TiBuData;
                }
                break;
            case LevelModel.BattleType.Shili:

                // Shili sends result 2 for a win and 1 for a loss, followed by the own group
                // number and the enemy bufang value.
                int result = _isVictory ? 2 : 1;            //胜利看服务端返回。此处是缓存
                int selfPos = BattleHelperShili.inst.shiliGroupSelf.GetGroupNum();
                int bufang = BattleHelperShili.inst.enemyBufang;

                requeststr = result + "," + selfPos + "," + bufang;        // 用来通知服务器打完了
                break;
        }

        // Types that built nothing stay empty and get no "!" section appended.
        if (!string.IsNullOrEmpty(requeststr))
        {
            requeststr = requeststr + "!" + GetWinDatas();
        }
        return requeststr;
    }

    private void RequestResultByNewInterface(CommonReqType reqType, string withParam)
    {

        // Sends the prepared string and dispatches the reply on battle type. A null reply does
        // nothing, so the dialog stays hidden.
        DataHelper.GetInstance().RequestCommon(reqType, false, withParam,
            delegate(ushort m, ushort s, Dictionary<string, object> rst)
            {
                if (rst != null)
                {
                    switch (_level.battleType)
                    {
                        case LevelModel.BattleType.Arena:                                   // 竞技场挑战结算
                            {
                                // ArenaResult must run first, because the arena fields it sets are
                                // read by judgeArenaResult once ShowDialog starts it.
                                ArenaResult(rst);
                                _lastAwards = NetLoading.lastAwards;
                                List<AwardData> lstElseAwards = null;
                                string elseAwardsTitle = Strings._(Strings.ExtraTitle, true);
                                string elseAwardsDesc = string.Empty;
                                if (rst.ContainsKey("else_awards"))
                                {
                                    // Extra awards are added through JudgeAddAndShowAwards. Their
                                    // description is the second ";" segment of s_Param, so "a;b;c"
                                    // yields "b", and it is taken only when extra awards exist.
                                    lstElseAwards = AwardSystem.GetAwardsByNetRst(rst, "else_awards");
                                    NetLoading.JudgeAddAndShowAwards(lstElseAwards);
                                    if (lstElseAwards != null && lstElseAwards.Count > 0 && rst.ContainsKey("s_Param"))
                                    {
                                        string[] sParams = rst["s_Param"].ToString().Split(';');
                                        if (sParams.Length > 1) elseAwardsDesc = sParams[1];
                                    }
                                }
                                // The box flag is false here, so showAwardsAnim stores the extra
                                // awards and ShowAwardElse shows them during the continue chain.
                                ShowDialog(_isVictory, _lastAwards, lstElseAwards, false, elseAwardsTitle, elseAwardsDesc);
                            }
                            break;
                        case LevelModel.BattleType.Mingjiang_explore:                       // 鸣将 - 巡查奖励.
                        case LevelModel.BattleType.Mingjiang_Juxianzhuang:                  // 鸣将挑战结算.
                            {
                                // Mingjiang results show only s_awards and have no extra award
                                // handling.
                                List<AwardData> lstAwards = AwardSystem.GetAwardsByNetRst(rst, "s_awards");

                                ShowDialog(_isVictory, lstAwards, null);
                            }
                            break;
                            
                        case LevelModel.BattleType.GuardJianGe:
                            int result_out = int.Parse(rst["result_out"].ToString());
                            this.awardCost = AwardSystem.GetAwardListByTypeIdAndNum(rst["JGBuyCost"].ToString());

                            // A result_out of 1000 skips the dialog entirely. It shows the
                            // EndlessModelHasChanged alert, and OK forwards to the Home scene.
                            if (result_out == 1000)
                            {
                                string tmp_str = Strings._(Strings.EndlessModelHasChanged, true);
                                AlertManager.ShowModalWithOnlyOk(tmp_str,
                                    delegate
                                    {
                                        App.Forward(Scenes.Home);
                                    }, 1);
                            }
                            else
                            {
                                List<AwardData> lstAwards = NetLoading.lastAwards;
                                List<AwardData> lstElseAwards = null;
                                string elseAwardsTitle = Strings._(Strings.ExtraTitle, true);
                                string elseAwardsDesc = string.Empty;
                                if (rst.ContainsKey("else_awards"))
                                {
                                    lstElseAwards = AwardSystem.GetAwardsByNetRst(rst, "else_awards");
                                    NetLoading.JudgeAddAndShowAwards(lstElseAwards);
                                    if (lstElseAwards != null && lstElseAwards.Count > 0 && rst.ContainsKey("s_Param"))
                                    {
                                        string[] sParams = rst["s_Param"].ToString().Split(';');
                                        if (sParams.Length > 1) elseAwardsDesc = sParams[1];
                                    }
                                }
                                // The endless flag is true and the box flag is false. showThis
                                // then shows the endless panel, and showAwardsAnim pops the extra
                                // awards right away because its isJianGe argument becomes true.
                                showThis(true, lstAwards, lstElseAwards, true, false, elseAwardsTitle, elseAwardsDesc);
                            }

                            break;

                        case LevelModel.BattleType.Shili:
                            {
                                // Either way the dialog appears with NetLoading.lastAwards. A
                                // non-zero result_out first shows its number in an OK-only alert
                                // and waits for OK.
                                int beginId = int.Parse(rst["result_out"].ToString());
                                if (beginId == 0)
                                {
                                    _lastAwards = NetLoading.lastAwards;
                                    ShowDialog(_isVictory, _lastAwards, null);
                                }
                                else
                                {
                                    AlertManager.ShowModalWithOnlyOk("error code:" + beginId, delegate() 
                                    {
                                        _lastAwards = NetLoading.lastAwards;
                                        ShowDialog(_isVictory, _lastAwards, null);
                                    }, 1);
                                }
                                break;
                            }
                    }
                }
                
            });
        }

    /// <summary>
    /// 对比当前的部队列表，如果换阵了理论上应该返回一个
    /// 变化列表，进行服务端同步好点？
    /// </summary>
    /// <param name="armyManager"></param>
    private static void JudgeModifyCardgroup(BattleLogic.ArmyManager armyManager)
    {
        // Runs only when the formation gesture delegate exists and reports a change. It moves each
        // stored slot to the position its army held in battle, then hands the group to the
        // matching card system.
        FormationGestureDelegate delegateInst = FormationGestureDelegate.inst;
        if (delegateInst != null && delegateInst.hasChange)
        {
            GroupModelType groupModelType = GroupModelType.Nomal;
            if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Shili)
            {
                groupModelType = GroupModelType.ShiLi;
            }
            else if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.KuaFu ||
                LevelModel.CurrentLevel.battleType == LevelModel.BattleType.MingRenTang)
            {
                groupModelType = GroupModelType.KuaFu;
            }

            CardGroupModel cardGroup = null;
            if(groupModelType == GroupModelType.ShiLi)
            {
                ShiliGroupModel shiliModel = BattleHelperShili.inst.shiliGroupSelf;
                cardGroup = shiliModel.groupNormal;
            }
            else if(groupModelType == GroupModelType.Nomal)
            {
                cardGroup = CardSystem.GetInstance().CurrentCardList;
            }
            else if(groupModelType == GroupModelType.KuaFu)
            {
                cardGroup = LevelModel.CurrentLevel.kuafuGroupSelf;
            }

            // If no group is found for the mode, it logs and returns without committing anything.
            if(cardGroup == null)
            {
                Debug.LogError("err! 没有找到当前阵容！");
                return;
            }

            // Each occupied slot looks up its army by pcId, dead armies included, and takes its
            // battle FormPos. Any empty slot sitting on that target first receives this slot's old
            // position. If slot 0 at (1,1) ended at (2,1) where empty slot 3 was, slot 3 gets
            // (1,1) and slot 0 gets (2,1).
            for(int groupIndex = 0; groupIndex < cardGroup.cm.Length; groupIndex ++)
            {
                if(cardGroup.cm[groupIndex] != null)
                {
                    int pcId = cardGroup.cm[groupIndex].pcId;
                    GameObject armyObj = armyManager.GetArmyIncludeDeadByPcId(pcId);
                    if (armyObj != null)
                    {
                        Vector2 posInBattle = armyObj.GetComponent<BattleCardModel>().FormPos;
                        // 先把之前所在位置让出来.
                        for (int index = 0; index < cardGroup.cm.Length; index++)
                        {
                            // Positions match only on exact equality of both x and y.
                            if (cardGroup.cm[index] == null && cardGroup.pos[index].x == posInBattle.x && cardGroup.pos[index].y == posInBattle.y)
                            {
                                cardGroup.pos[index] = cardGroup.pos[groupIndex];
                            }
                        }
                        cardGroup.pos[groupIndex] = posInBattle;            // 把自己挪过去
                    }
                    else
                    {
                        Debug.LogError("ERROR! 没有找到此pcid的部队");
                    }
                }
            }

            // 改变列表.
            if(groupModelType == GroupModelType.ShiLi)
            {
                // Each mode commits to its own card system, so the mapping above must stay aligned
                // with the group chosen at the top.
                ShiLiCardSystem.inst.ModifiedCardList(cardGroup);
            }
            else if(groupModelType == GroupModelType.Nomal)
            {
                CardSystem.GetInstance().ModifiedCardList(cardGroup);
            }
            else if(groupModelType == GroupModelType.KuaFu)
            {
                KuaFuCardSystem.inst.ModifiedCardList(cardGroup);
            }
        }
    }

    void RequestResult()
	{
        // This is the default path for chapter and other types. It builds a keyed request body and
        // sends it asynchronously, and the reply goes to OnRequestResultSuccess.
        Dictionary<string, object> reqBody = new Dictionary<string, object>();

        reqBody.Add("level_id", _level.Id);
        reqBody.Add("type_battle", (int)_level.battleType);
        reqBody.Add("liangcao_expend", _level.LiangcaoBattle);
        reqBody.Add("explore_id", 0);
        reqBody.Add("is_victory", (_isVictory ? 1 : 0));
        reqBody.Add("cur_envir_id", _level.BattleEnv.Id);
        reqBody.Add("form_string", "todo");
        reqBody.Add("enemy_player_id", _level.pvp.enemyId);
        reqBody.Add("revenge_id", _level.pvp.revengeId);

		// 阵法是否有胜利加成(自定义需要记录房间).
        string campAdditions = string.Empty;
        // Team addition ids are comma-joined, so ids 3 and 7 become "3,7". Copy battles pass true
        // to GetTeamAdditions, and all other types pass false.
        List<TeamBonusItemData> listAdditions = new List<TeamBonusItemData>();
        if (_level.battleType == LevelModel.BattleType.Copy)
        {
            listAdditions = CardSystem.GetInstance().CurrentCardList.GetTeamAdditions(true); ;
        }
        else
        {
            listAdditions = CardSystem.GetInstance().CurrentCardList.GetTeamAdditions(false); ;
        }
      
        for (int i = 0; i < listAdditions.Count; i++)
        {
            if (campAdditions != string.Empty) { campAdditions += ","; }
            campAdditions += listAdditions[i].id;
        }
        reqBody.Add("campAdditionId", campAdditions);

		// 关卡.
        FinallyData.ChapterId   = _level.ChapterId;
        // The chapter id and level are stored on static FinallyData before the request is sent.
        FinallyData.Level       = _level;

        // BaMenJinSuo sends a configured value only on a win in jsz mode, chosen by door type.
        // Other doors, other modes and defeats send 0. QieChuo sends RankItemCtroller.SUBRANK, and
        // all other types send the JudgeStars count.
        int starNum = 0;
        if (_level.battleType == LevelModel.BattleType.BaMenJinSuo)                 // 八门战斗结算
        {
            if (_isVictory)
            {
                if(EndLessUICtrl.EndLessModel == EndLessUICtrl.TypeOfEndLess.jsz)
                {
                    switch (EndLessResultUICtrl.doorType)
                    {
                        case EndLessResultUICtrl.DoorType.sheng:
                            // Each reward value goes through int.Parse of a config entry, so a
                            // missing or non-numeric config value throws before the request is
                            // sent.
                            starNum = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_shiqi_reward1"));
                            break;

                        case EndLessResultUICtrl.DoorType.si:
                            starNum = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_shiqi_reward2"));
                            break;

                        case EndLessResultUICtrl.DoorType.shang:
                            starNum = int.Parse(ConfigSystem.GetInstance().GetParamByKey("endless_shiqi_reward3"));
                            break;
                    }
                }
                else
                {
                    starNum = 0;
                }
            }
        }
        else if(_level.battleType == LevelModel.BattleType.QieChuo)
        {
            starNum = RankItemCtroller.SUBRANK;
        }
        else
        {
            starNum = _starNum;
        }
        
        reqBody.Add("star", starNum);
        reqBody.Add("chapter_id", _level.ChapterId);
        // Uses the indexer rather than Add, and receives the same block that setRequestParam
        // appends after "!".
        reqBody["sDatas"] = GetWinDatas();
        
        DataHelper.GetInstance().SendDataAsync(4, 410, reqBody, true, this.OnRequestResultSuccess);
	}

    private static string GetWinDatas()
    {
        // Returns empty unless the open_win_data config is present and not "0" and the battle was
        // won. Otherwise it builds one block per card info and ends with the environment value.
        string open_win_data = ConfigSystem.GetInstance().GetParamByKey("open_win_data");

        if (string.IsNullOrEmpty(open_win_data))
        {
            return string.Empty;
        }

        if (!_isVictory || (open_win_data == "0"))
        {
            return string.Empty;
        }

        List<BattleCardInfo> lstCardInfo = LevelModel.CurrentLevel.listCardInfos;
        Dictionary<int, CardModel> dicCardModel = LevelModel.CurrentLevel.dicAllCardModels;
        CardGroupModel ownGroupModel = LevelModel.CurrentLevel.GetOwnGroup();
        CardGroupModel enemyGroupModel = LevelModel.CurrentLevel.BattleEnv.enemyGroup;
        string win_datas = string.Empty;

        for (int i = 0; i < lstCardInfo.Count; i++)
        {
            string cardData = string.Empty;
            CardFaction faction = lstCardInfo[i].faction;
            // Red cards read their attributes against the own group, and every other faction
            // against the enemy group of the battle environment.
            CardGroupModel group = ((faction == CardFaction.Red) ? ownGroupModel : enemyGroupModel);

            cardData += lstCardInfo[i].pcId + ",";
            cardData += lstCardInfo[i].strength + ",";
            cardData += lstCardInfo[i].intelligence + ",";
            // Health is packed as "hp;max", so a single comma-separated field carries both values.
            cardData += lstCardInfo[i].healthPoint + ";" + lstCardInfo[i].maxHealthPoint + ",";
            cardData += lstCardInfo[i].agile + ",";
            cardData += lstCardInfo[i].armor + ",";
            cardData += lstCardInfo[i].skill_armor + ",";
            cardData += lstCardInfo[i].armor_chuantou + ",";
            cardData += lstCardInfo[i].skill_chuantou + ",";
            cardData += lstCardInfo[i].hitRate + ",";
            cardData += lstCardInfo[i].dodgeRate + ",";
            cardData += lstCardInfo[i].critRate + ",";
            cardData += lstCardInfo[i].tenacity + ",";
            cardData += lstCardInfo[i].attackRange + "#";

            // A card without a model still gets its "#", and a card without a snapshot gets one
            // too. Every card therefore contributes exactly three "#" separators, and the server
            // can split blocks by position.
            if (dicCardModel.ContainsKey(lstCardInfo[i].pcId))
            {
                CardModel cardModel = dicCardModel[lstCardInfo[i].pcId];
                ArmyAttriModel armyAtri = cardModel.GetArmyData(group);

                cardData += cardModel.pcId + ",";
                cardData += cardModel.forceOrigin + ";" + armyAtri.atk_bonus + ";" + cardModel.force + ",";
                cardData += cardModel.intellOrigin + ";" + cardModel.intell + ",";
                cardData += cardModel.hpOrigin + ";" + armyAtri.hp_bonus + ";" + cardModel.hp + ",";
                cardData += armyAtri.atk_speed + ",";
                cardData += armyAtri.armor + ",";
                cardData += armyAtri.skill_armor + ",";
                cardData += armyAtri.armor_chuantou + ",";
                cardData += armyAtri.skill_chuantou + ",";
                cardData += armyAtri.hit_rate + ",";
                cardData += armyAtri.hide_rate + ",";
                cardData += armyAtri.critical_rate + ",";
                cardData += armyAtri.tenacity + ",";
                cardData += armyAtri.atk_distance + "#";
            }
            else
            {
                cardData += "#";
            }

            if (_dicArmyData.ContainsKey(lstCardInfo[i].pcId))
            {
                // This section is the string that TempRecordArmyData stored for the pcId during
                // Show.
                cardData += _dicArmyData[lstCardInfo[i].pcId] + "#";
            }
            else
            {
                cardData += "#";
            }

            win_datas += cardData;
        }

        // The block ends with winEnvir followed by "#".
        win_datas += BattleFieldController.inst.winEnvir + "#";

        return win_datas;
    }

    private static void TempRecordArmyData(ArmyManager armyManager)
    {
        // Skips null objects and objects without a BattleCardModel. Each remaining army writes a
        // comma string keyed by PcId and replaces any older entry for that id.
        List<GameObject> listArmys = armyManager.GetAllArmies();
        for (int i = 0; i < listArmys.Count; i++)
        {
            if (listArmys[i] != null)
            {
                BattleCardModel battleCardModel = listArmys[i].GetComponent<BattleCardModel>();
                if (battleCardModel != null)
                {
                    string armyData = string.Empty;

                    armyData += battleCardModel.PcId + ",";
                    // Strength and intelligence each pack three values separated by ";", for
                    // example "120;100;130".
                    armyData += battleCardModel.Strength + ";" + battleCardModel.NormalStrength + ";" + battleCardModel.RealStrength + ",";
                    armyData += battleCardModel.Intelligence + ";" + battleCardModel.NormalIntelligence + ";" + battleCardModel.RealIntelligence + ",";
                    armyData += battleCardModel.HealthPoint + ";" + battleCardModel.MaxHealthPoint + ",";
                    armyData += battleCardModel.Agile + ",";
                    armyData += battleCardModel.Armor + ",";
                    armyData += battleCardModel.SkillArmor + ",";
                    armyData += battleCardModel.ArmorChuantou + ",";
                    armyData += battleCardModel.SkillArmorChuantou + ",";
                    armyData += battleCardModel.HitRate + ",";
                    armyData += battleCardModel.DodgeRate + ",";
                    armyData += battleCardModel.CritRate + ",";
                    armyData += battleCardModel.Tenacity + ",";
                    armyData += battleCardModel.AttackRange;
                    
                    _dicArmyData[battleCardModel.PcId] = armyData;
                }
            }
        }
    }

    public void OnRequestResultSuccess(ushort m, ushort s, Dictionary<string, object> dicNetRst)
	{
        // A result_out of 1000 shows the EndlessModelHasChanged alert and returns before any award
        // parsing. OK then forwards to the Home scene.
        int result_out = int.Parse(dicNetRst["result_out"].ToString());
        if (result_out == 1000)
        {
            string tmp_str = Strings._(Strings.EndlessModelHasChanged, true);
            AlertManager.ShowModalWithOnlyOk(tmp_str,
                delegate {
                App.Forward(Scenes.Home);
            }, 1);
            return;
        }

        // Start hid this object, so it is reactivated before the widgets are filled.
        this.gameObject.SetActive(true);
        // Only the string "1" counts as a win. This local value goes to ShowDialog and
        // FinallyData, while the widgets still follow _isVictory.
        bool isVictory  = "1" == dicNetRst["is_victory"].ToString();
        List<AwardData> lstAwards = AwardSystem.GetAwardsByNetRst(dicNetRst , "s_awards");
        _openYyhl = "1" == dicNetRst["is_open_yyhl"].ToString();       
        _openNhlx = "1" == dicNetRst["is_open_nhlx"].ToString();
        List<AwardData> lstAwardOpened = null;

        // 如果是彩蛋直接显示出来.
        lstAwardOpened = AwardSystem.GetAwardsByNetRst(dicNetRst, "caidan_awards");
        if(lstAwardOpened != null && lstAwardOpened.Count > 0)
        {   
            NetLoading.JudgeAddAndShowAwards(lstAwardOpened);            
            // Because the box flag is true, showAwardsAnim opens AwardElseDialogCtrl immediately,
            // and that dialog's callback clicks the mask of the egg box.
            ShowDialog(isVictory, lstAwards, lstAwardOpened, true, Strings._(Strings.GainColorEgg, true));
        }
        else
        {
            List<AwardData> lstElseAwards = null;
            string elseAwardsTitle = Strings._(Strings.ExtraTitle, true);
            string elseAwardsDesc = string.Empty;
            // 添加通关奖励.
            if (dicNetRst.ContainsKey("else_awards"))
            {
                lstElseAwards = AwardSystem.GetAwardsByNetRst(dicNetRst, "else_awards");
                NetLoading.JudgeAddAndShowAwards(lstElseAwards);

                if(lstElseAwards!=null && lstElseAwards.Count > 0 && dicNetRst.ContainsKey("s_Param"))
                {
                    string[] sParams = dicNetRst["s_Param"].ToString().Split(';');
                    if (sParams.Length > 1) elseAwardsDesc = sParams[1];
                }
            }
            // The box flag is false here, so the extra awards are deferred until ShowAwardElse
            // runs during the continue chain.
            ShowDialog(isVictory, lstAwards, lstElseAwards, false, elseAwardsTitle,elseAwardsDesc);
        }
        // Read after ShowDialog. The continue button uses this value for beginShowAwards.
        _lastAwards = NetLoading.lastAwards;
	}

    private void ArenaResult(Dictionary<string, object> rst)                                    // 竞技场奖励解析
    {
        // Both award lists are emptied first, so a null reply leaves them empty instead of holding
        // the previous match's awards.
        _awards_win_streak.Clear();
        _awards_promotion_success.Clear();

        if (rst != null)
        {
                        
            string is_begin_qualifying_game = rst["is_begin_qualifying_game"].ToString();       // 是否开始竞技
            _is_begin_qualifying_game = (is_begin_qualifying_game == "1") ? true : false;

            _is_promotion_success = ((rst["is_promotion_success"].ToString()) == "1") ? true : false;
            // is_promotion_success of "1" means success and "2" means failure. Any other value
            // sets neither flag. Every key read below must exist, or the indexer throws.
            _is_promotion_failed = ((rst["is_promotion_success"].ToString()) == "2") ? true : false;
            _is_no_promotion = (rst["is_sub_rank_lv"].ToString() == "1") ? true : false;            // 是否降级
            _promotion_duang = rst["promotion_duang"].ToString();                                   // 竞技成功的特效

            _is_qualifying_game = (rst["is_qualifying_game"].ToString() == "1") ? true : false;     // 是否处于竞技状态
            _ls_interrupt_count = int.Parse(rst["ls_interrupt_count"].ToString());                  // 被终结的连胜场次 

            _victoryPoints = int.Parse(rst["update_point"].ToString());                     // 胜利点满足定位赛需要的点数
            _awards_promotion_success = AwardSystem.GetAwardListByTypeIdAndNum(rst["s_promotion_success_awards"].ToString());
            _lianShengCount = int.Parse(rst["player_ls_count"].ToString());                     // 连胜场次
            _dingWeiCount = int.Parse(rst["player_rating_game_now"].ToString());                // 定位场次
            _JinjiCount = int.Parse(rst["player_qualifying_game_success_count"].ToString());    // 晋级赛成功场次
            _rank_name_temp = rst["rank_name_temp"].ToString();                                 // 晋级后的段位名称
            _sub_duang = rst["sub_duang"].ToString();                                           // 降级成功的特效
            _rank_img_temp = rst["rank_img_temp"].ToString();                                   // 晋级后的段位图片
            _arena_fight_count_remain = int.Parse(rst["arena_fight_count_remain"].ToString());  // 竞技场挑战次数
            string awardsStringWinStreak = rst["s_win_streak_awards_out"].ToString();           // 连胜的奖励字符串
            _awards_win_streak = AwardSystem.GetAwardListByTypeIdAndNum(awardsStringWinStreak);


            // The rank score text is written only when Common.IsShowRankFen allows it, and
            // otherwise the label keeps its prefab text.
            if(Common.IsShowRankFen())
            {
                rankFen.text = "我的rank分:" + rst["player_rank_score_pre"].ToString() + "\n敌方Rank分:" + rst["enemy_player_rank_score_pre"].ToString();
            }
        }
    }

    #region 界面加载相关
	/// <summary>
	/// Shows the dialog.
	/// </summary>
	/// <param name="isVictory">If set to <c>true</c> is victory.</param>
	/// <param name="awards">Awards.</param>
	/// <param name="awardElse">Extra awards.</param>
	/// <param name="isElseAwardsBox">If set to <c>true</c> the extra awards are shown in a box.</param>
	/// <param name="elseAwardsTitle">Extra awards title.</param>
	/// <param name="elseAwardsDesc">Extra awards description.</param>
	private void ShowDialog(bool isVictory, List<AwardData> awards, List<AwardData> awardElse, bool isElseAwardsBox=false, string elseAwardsTitle="",
        string elseAwardsDesc="")
	{
		FinallyData finallyData = new FinallyData();
		finallyData.stars = _starNum;
		if(isVictory)
		{
            // Grain spent is recorded only on victory. A defeat records 0.
            finallyData.liangcaoExpend = LevelModel.CurrentLevel.LiangcaoBattle;
		}
		else
		{
			finallyData.liangcaoExpend = 0;
        }
		finallyData.casualtyEnermy = 1000;
		finallyData.casualtyOwn = 1000;
        // Remaining time is the limit minus the truncated duration, so a limit of 120 and 30.9
        // seconds elapsed gives 90.
        finallyData.time = LevelModel.CurrentLevel.Time_Limit - (int)BattleFieldController.DurationTime;
        finallyData.duration = (int)BattleFieldController.DurationTime;
        finallyData.isVictory = isVictory;
        finallyData.lstRedBattleData = BattleStatistic.RedFactionStatisticData;
        finallyData.lstBlueBattleData = BattleStatistic.BlueFactionStatisticData;

        // Published statically. ShowBattleStatistics hands this instance to the account views.
        FinallyData.currentFinallyData = finallyData;
        // The endless flag is false here, so stars and awards come from judgeArenaResult and
        // showAwards rather than the endless panel.
        showThis(true, awards, awardElse, false, isElseAwardsBox, elseAwardsTitle,elseAwardsDesc);
	}

    // 如果最终带模删框 关闭事件 则出发下一个回合.
    private bool OnFrameClose()
    {
        // Runs the continue chain and returns false to the caller.
        OnClickBtnGoOn();
        return false;
    }

    /// <summary>
    /// 打开界面/点击按钮后加载结算结果
    /// </summary>
    /// <param name="awards">Awards.</param>
    private void loadFinallyResult(List<AwardData> awards, List<AwardData> awardElse, bool isElseAwardsBox = false, string elseAwardsTitle = "", string elseAwardsDesc="")
    {
		// 成败.
		if(_isVictory)
		{
            // 设置区域标识的成功图片
            TextureLoader.BeginLoad(win, "Language/badge_nightmare.png");

            this.goWin.SetActive(true);
			this.goLose.SetActive(false);

            // The victory message button appears only for ChuZheng battles.
            if(_level.battleType == LevelModel.BattleType.ChuZheng)
            {
                this.btnWinLiuYan.SetActive(true);
            }
			this._goTagShow = this.goTagWin;         

            // The "#" in BattleSuccess is replaced by the text passed to Show.
            string victoryStr = Strings._(Strings.BattleSuccess, true).Replace("#", _showText);
            VitctoryCause.text = victoryStr;

            // 过关所需战斗情况说明
            setStarAndText(true, 1, Strings._(Strings.OneStar, true).Replace("#", "[FFF592]"));
            // Star 1 is always lit on victory. Stars 2 and 3 light up only when JudgeStars set
            // their flags, and unlit stars keep the texts from Awake.
            if (_isShowStar2)
            {
                setStarAndText(true, 2, Strings._(Strings.TwoStar, true).Replace("#", "[FFF592]"));
            }
            else
            {
                setStarAndText(false, 2);
            }

            if (_isShowStar3)
            {
                setStarAndText(true, 3, Strings._(Strings.threeStar, true).Replace("#", "[FFF592]"));
            }
            else
            {
                setStarAndText(false, 3);
            }


            // Both the statistics panel and the victory panel are shown here. judgeArenaResult may
            // hide them again for arena promotion.
            start.SetActive(true);

            winGO.SetActive(true);
            
            
		}
		else
		{
            // 设置区域标识的失败图片
            TextureLoader.BeginLoad(lose, "Language/badge_lose.png");

			start.SetActive(true);
			this.goWin.SetActive(false);

			this.goLose.SetActive (true);
            if(_level.battleType == LevelModel.BattleType.ChuZheng)
            {
                this.btnLoseLiuYan.SetActive(true);
            }

			this._goTagShow = this.goTagLose;

            // 过关所需战斗情况
            setStarAndText(false, 1);
            // On defeat all three stars use the unlit sprite. No text is passed, so the labels
            // keep what Awake wrote.
            setStarAndText(false, 2);
            setStarAndText(false, 3);

            DefeatCause.text = Strings._(Strings.BattleFailed, true);

            loseGO.SetActive(true);
			
		}
        // GuardJianGe skips judgeArenaResult, which is the only route to showAwards and its star
        // animation. Endless awards come from showThis instead.
        if (_level.battleType != LevelModel.BattleType.GuardJianGe)
        {
            StartCoroutine(judgeArenaResult(awards, awardElse, isElseAwardsBox, elseAwardsTitle, elseAwardsDesc));
        }
		
        // 播放音效
		playSound ();
    }

    #region 竞技场预留的函数和特效播放函数
    private IEnumerator judgeArenaResult(List<AwardData> awards, List<AwardData> awardElse, bool isElseAwardsBox = false, string elseAwardsTitle = "",
        string elseAwardsDesc="")
    {
		
		// Arena overrides the standard star texts. Star 3 reports the rank outcome and star 2
		// reports the win streak. Only promotion and demotion yield, so every other arena case
		// runs straight through to showAwards.
		if (this._level.battleType == LevelModel.BattleType.Arena)
		{
			victoryEffect.SetActive(false);
			this.start.SetActive(false);
            winGO.SetActive(true);
            // Star 3 is always lit in the arena view, whatever the outcome.
            Star3.spriteName = "fight_star_d";
            string path = string.Empty;
            
            // The flags are checked in a fixed priority: qualifying begins, promotion success,
            // promotion failure, demotion, not qualifying, and otherwise qualifying progress. Only
            // the first match sets the text.
            if (_is_begin_qualifying_game)                          // 开始竞技战
            {
                txtStar3.text = Strings._(Strings.ArenaBeginProTip, true);       // Hold住
            }
            else if (_is_promotion_success)                         // 晋级成功
            {
                winBG.SetActive(false);
                winGO.SetActive(false);
                showArenaEffct();

                // The rank effect plays for 2.6 seconds before the badge animates in. After
                // another 0.5 seconds the star text and awards follow.
                yield return new WaitForSeconds(2.6f);

                showArenaLvAnim();

                yield return new WaitForSeconds(0.5f);

                // An arenaLv of 0 after promotion uses the placement wording. Other levels also
                // broadcast a system message with "#" replaced by the rank name and "&" by the
                // nickname.
                if (RoleData.Own().arenaLv == 0)                        // 晋级到定位战
                {
                    txtStar3.text = Strings._(Strings.ArenaFinallyDingWeiDaoTip, true).Replace("#", _rank_name_temp);       // Hold住
                }
                else                                                    // 普通段位的晋级
                {
		            txtStar3.text = Strings._(Strings.ArenaFinallyjinjiTip, true).Replace("#", _rank_name_temp);
                    SystemMessage.msg = Strings._(Strings.ArenaFinallyjinjiTip2, true).Replace("#", _rank_name_temp);
                    SystemMessage.msg = SystemMessage.msg.Replace("&", RoleData.Own().NickName);
                    SystemMessage.SendSysMessage(SystemMessage.msg, SystemMessage.msgType.qc);
                }
		    }
            else if (_is_promotion_failed)                         // 晋级失败
            {
		        txtStar3.text = Strings._(Strings.ArenaNOPromotionTip, true);         // Hold住
	        }
            else if (_is_no_promotion)                             // 降级
            {
                loseBG.SetActive(false);
                loseGO.SetActive(false);
		        txtStar3.text = Strings._(Strings.ArenaFinallyJiangJiTip, true).Replace("#", _rank_name_temp);
                showArenaEffct();

                yield return new WaitForSeconds(2.6f);

                showArenaLvAnim();

                yield return new WaitForSeconds(0.5f);
		    }
            else if (!_is_qualifying_game)                         // 没有竞技
            {
                if (RoleData.Own().arenaLv == 0)                   // 晋级到定位战
                {
                    txtStar3.text = Strings._(Strings.ArenaFinallyDingWeiTip, true).Replace("#", _dingWeiCount.ToString());      // Hold住
                }
                else
                {
                    if (_victoryPoints >= 0)
                    {
                        txtStar3.text = Strings._(Strings.ArenaFinallyVcPointTip1, true).Replace("#", _victoryPoints.ToString());
                    }
                    else
                    {
                        txtStar3.text = Strings._(Strings.ArenaFinallyVcPointTip2, true).Replace("#", System.Math.Abs(_victoryPoints).ToString());
                    }
                }
		    }
            else
            {
		        txtStar3.text = Strings._(Strings.ArenaFinallyTelvarelJiCountTip, true).Replace("#",_JinjiCount.ToString());
		    }
		    // Whatever branch ran, star 3's text is wrapped in the [FFF592] colour tag.
		    txtStar3.text = "[FFF592]" + txtStar3.text + "[-]";

            txtStar2.text = Strings._(Strings.ArenaVictotyTip, true).Replace("#", _lianShengCount.ToString());
            // A win with a streak broadcasts a message once the streak reaches the
            // arena_ls_beginCount config value, which is parsed with int.Parse. For example, a
            // threshold of 3 and a 3-win streak send it.
            if (_isVictory && _lianShengCount > 0)
            {
                if(_lianShengCount >= int.Parse(ConfigSystem.GetInstance().GetParamByKey("arena_ls_beginCount")))
                {
                    SystemMessage.msg = "[00FF00]" +RoleData.Own().NickName + "[-]" + Strings._(Strings.ArenaInArena, true)+ txtStar2.text;
                    SystemMessage.SendSysMessage(SystemMessage.msg, SystemMessage.msgType.qc);
                }

		        Star2.spriteName = "fight_star_d";
                txtStar2.text = "[FFF592]" + txtStar2.text + "[-]";                     // Hold住 需要显示中断连胜的场次
            }
            else
            {
               // With no active streak, star 2 is unlit with plain text. If an opponent's streak
               // was just ended, star 2 lights up and a message is broadcast where "#" is the
               // level name, "$" the nickname and "@" the ended count.
               Star2.spriteName = "fight_star_u";                                       // 胜利取消连胜
               txtStar2.text = "[FFFFFF]" + txtStar2.text + "[-]";                      // Hold住 需要显示中断连胜的场次 

               if (_ls_interrupt_count > 0)
               {
                    Star2.spriteName = "fight_star_d";
                    txtStar2.text = "[FFF592]" + Strings._(Strings.ArenaInterruptCounta, true).Replace("#",_ls_interrupt_count.ToString()) + "[-]";
                    SystemMessage.msg = Strings._(Strings.ArenaInterruptCounta2, true).Replace("#", LevelModel.CurrentLevel.Name);
                    SystemMessage.msg = SystemMessage.msg.Replace("$", RoleData.Own().NickName);
                    SystemMessage.msg = SystemMessage.msg.Replace("@", _ls_interrupt_count.ToString());
                    SystemMessage.SendSysMessage(SystemMessage.msg, SystemMessage.msgType.qc);
               }
		    }
            // The grid is repositioned after the label texts change, so the tips lay out again for
            // their new lengths.
            tipAnchor.GetComponent<UIGrid>().Reposition();
            start.SetActive(true);

		}
        else if (_level.battleType == LevelModel.BattleType.KuaFu ||
            _level.battleType == LevelModel.BattleType.MingRenTang)
        {
	        // The cross-server totals come from requestResultForKuaFu, or are zero when it failed.
	        kuafuVictoryLabel.text = _kuafuVictoryCout.ToString();
	        kuafuStarLabel.text = _kuafuStarCount.ToString();
	        kuafuTotalTimelabel.text = _kuafuTotalTime.ToString();
			
            this.kuafuGo.SetActive(true);
            
        }
        // Reached for every battle type that gets here, after any arena waits, so the star pop-in
        // begins only once the rank animation finishes.
        showAwards(awards, awardElse, isElseAwardsBox, elseAwardsTitle,elseAwardsDesc);
    }
    #endregion

    // 试练坊的跨服结算
    private void kuafuResult(int victoryCount, int starCount, int totalTime)
    {
        // Fills the three cross-server labels from its arguments and shows their panel.
        kuafuVictoryLabel.text = victoryCount.ToString();
        kuafuStarLabel.text = starCount.ToString();
        kuafuTotalTimelabel.text = totalTime.ToString();

        this.kuafuGo.SetActive(true);

    }

    /// <summary>
    /// 战斗结束
    /// </summary>
    /// <param name="isShow">If set to <c>true</c> is show.</param>
    /// <param name="awards">Awards.</param>
    /// <param name="isEndLessNew">If set to <c>true</c> is end less new.</param>
    void showThis(bool isShow, List<AwardData> awards, List<AwardData> awardElse, bool isEndLessNew = false, bool isElseAwardsBox=false, string elseAwardsTitle = "",
        string elseAwardsDesc="")
    {
        // Stored even when hiding. Start passes nulls here, and showStarsAnim later reads these
        // fields.
        _awards = awards;
        _awardElse = awardElse;

        if (isShow)
        {
            gameObject.SetActive(true);

            // loadFinallyResult runs first. The endless branch then hides the widgets it activated
            // and shows the endless panel in their place.
            loadFinallyResult(awards, awardElse, isElseAwardsBox, elseAwardsTitle, elseAwardsDesc);

            if (isEndLessNew)           // 无尽模式的显示
            {
                start.SetActive(false);
                winButton.SetActive(false);
                loseButton.SetActive(false);
                EndLessNewPanel.gameObject.SetActive(true);
                EndLessNewPanel.setUI(_isVictory);
                winGO.SetActive(false);
                // Card awards are filtered out of the animated row, while every other type is laid
                // out.
                if (awards != null)
                {
                   List<AwardData> satoriAwards = new List<AwardData>();
                   for (int i =0; i < awards.Count; i++)
                   {
                       if (awards[i].type != AwardType.Card)
                       {
                           satoriAwards.Add(awards[i]);
                       }

                   }
                   showAwardsAnim(satoriAwards,_awardElse,isElseAwardsBox, elseAwardsTitle, elseAwardsDesc, isEndLessNew);
                }
               else
               {
                   showAwardsAnim(null, _awardElse, isElseAwardsBox, elseAwardsTitle, elseAwardsDesc,isEndLessNew);
               }
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 游戏打开时显示掉落信息
    /// </summary>
    /// <param name="awards">Awards.</param>
    private void showAwards(List<AwardData> awards, List<AwardData> awardElse, bool isElseAwardsBox=false, string elseAwardsTitle="",
        string elseAwardsDesc="")
    {
        // The three star sprites are activated before the coroutine that hides and re-reveals the
        // goStars entries.
        gameObject.SetActive (true);

        this.Star1.gameObject.SetActive(true);
        this.Star2.gameObject.SetActive(true);
        this.Star3.gameObject.SetActive(true);

        StartCoroutine (showStarsAnim (awards, awardElse, isElseAwardsBox, elseAwardsTitle,elseAwardsDesc));
    }

    void showArenaEffct()
    {
        // The effect prefab name comes from the arena reply: promotion on a win, demotion on a
        // loss. It is loaded from Resources under the Arena_LOGOFX folder and played on the
        // matching controller.
        effectBehind.SetActive(false);
        string path = string.Empty;
        if (_isVictory)
        {
            path = "Art/EffectUI/Arena_LOGOFX/" + _promotion_duang;
        }
        else
        { 
            path = "Art/EffectUI/Arena_LOGOFX/" + _sub_duang;
        }

        EffectController effect;
        if (_isVictory)
        {
            effect = effect_arena_win.GetComponent<EffectController>();
        }
        else
        {
            effect = effect_arena_lose.GetComponent<EffectController>();
        } 
        UnityEngine.GameObject effectPrefab = UnityEngine.Resources.Load(path) as UnityEngine.GameObject;
        effect.EffectPrefab = effectPrefab;
        effect.Play();
    }

    void showArenaLvAnim()
    {
        // The first two characters choose the colour tweak and the rest chooses the badge. "hj2"
        // gives the colour key "hj" and ranking_badge_2. Qualities other than 1 to 3 load no
        // texture, but the scale animation still runs.
        string colorStr = _rank_img_temp.Substring(0,2);
        
        string spritePath = string.Empty;
        string quality = _rank_img_temp.Substring(2);
        if (quality == "1")
        {
            spritePath = "Arena/ranking_badge_1";
        }
        else if (quality == "2")
        {
            spritePath = "Arena/ranking_badge_2";
        }
        else if (quality == "3")
        {
            spritePath = "Arena/ranking_badge_3";
        }
        
        if (spritePath != string.Empty)
        {
            TextureLoader.BeginLoad(duanwei, spritePath, (StTxtResponse rst) =>
            {
                // The colour and position tweaks are applied only after the texture finishes
                // loading.
                if (colorStr == "qt")
                {
                    duanwei.GetComponent<UITexture>().color = new Color(246.0f/255,199.0f/255,177.0f/255);
                    duanwei.transform.localPosition = new Vector3(-284.3f,-152.5f,0f);
                }
                else if (colorStr == "by")
                {
                    duanwei.transform.localPosition = new Vector3(-287f,-178f,0f);
                }
                else if (colorStr == "hj")
                {
                    duanwei.GetComponent<UITexture>().color = new Color(255.0f/255,230.0f/255,148.0f/255);
                    duanwei.transform.localPosition = new Vector3(-289f,-170f,0f);
                }
            });
        }

        // The badge starts at 50 times its scale and eases back over 0.2 seconds. Its alpha jumps
        // to 0.25 and rises to 1 over 0.2 seconds.
        Vector3 originScale = duanwei.transform.localScale;
        duanwei.transform.localScale = originScale * 50;
        TweenScale tween = TweenScale.Begin(duanwei, 0.2f, originScale);
        tween.method = UITweener.Method.EaseOut;
        TweenAlpha.Begin(duanwei, 0f, 0.25f);
        TweenAlpha.Begin(duanwei, 0.2f, 1f);
    }

    /// <summary>
    /// 奖励动画
    /// </summary>
    /// <param name="datas">Datas.</param>
    /// <param name="isJianGe">If set to <c>true</c> is end less new.</param>
    void showAwardsAnim(List<AwardData> datas, List<AwardData> awardElse, bool isElseAwardsBox=false,string elseAwardsTitle = "",
        string elseAwardsDesc="", bool isJianGe = false)
    {
   		// The dialog's deepest child depth is used as the base depth for every award item created
   		// here.
   		int maxDepth = Common.GetMaxDepthOfChilds(gameObject);

        // Extra awards pop up at once for box or endless results. Otherwise they are stored for
        // ShowAwardElse to show during the continue chain.
        if (awardElse != null && awardElse.Count > 0)
        {
            if (isElseAwardsBox||isJianGe)
            {
                // For box awards, closing the popup clicks the mask of the egg box through
                // FinallyBoxAwardCtrl. Endless awards just close.
                AwardElseDialogCtrl.Show(awardElse, delegate ()
                {
                    if (isElseAwardsBox)
                    {
                        GameObject go = AwardElseDialogCtrl.inst.ColorEggBox;
                        if (go != null)
                        {
                            FinallyBoxAwardCtrl finallyBoxCtrl = go.GetComponent<FinallyBoxAwardCtrl>();
                            if (finallyBoxCtrl != null)
                            {
                                finallyBoxCtrl.OnClickComonMask();
                            }
                        }
                    }
                }, elseAwardsTitle,4, isElseAwardsBox,false, elseAwardsDesc);
            }
            else
            {
                _awardElseDatas = awardElse;
                _isShowElseAwardBox = isElseAwardsBox;
   				_elseAwardTitle = elseAwardsTitle;
                _elseAwardDesc = elseAwardsDesc;
        	}
        }

        // 显示所有的奖励.
        if(datas != null && datas.Count > 0)
        {
            for (int i=0;i<datas.Count;i++)
            {
                // Items spawn at x = -315 and tween to 90 × (Count-1-i). With three items they
                // land at 180, 90 and 0, so the first item ends rightmost.
                Vector3 targetPos = new Vector3(90 * (datas.Count-1-i), 0f, 0f);
                AwardData awardData = datas[i];
                awardData.isAwardShowJumpInfo = false;

                GameObject awardGO = AwardItemUICtrl.Show(datas[i], awardAnchor, new Vector3(-315,0),
                    maxDepth,0.8f,false,"Default", AwardItemType.TypeDefault, false);

                TweenPosition.Begin(awardGO, 0.25f, targetPos);
            }
        }
    }

   private void ShowAwardElse(CallBackVoid onClickDialog)
    {
        // With nothing stored the callback runs immediately, so the continue chain never stalls on
        // an empty list.
        if(_awardElseDatas == null || _awardElseDatas.Count == 0)
        {
            if (onClickDialog != null)
            {
                onClickDialog();
            }
            return;
        }

       // The stored description is passed to the award dialog. The callback continues the chain
       // only after that dialog reports back.
       AwardDialogCtrl.Show(_awardElseDatas,delegate() {
           if (onClickDialog != null)
           {
               onClickDialog();
           }
        },string.Empty,5,_elseAwardDesc);
    }

	/// <summary>
	/// 显示开关动画
	/// </summary>
	/// <returns>The stars animation.</returns>
    /// <param name="awards">Awards.</param>
  IEnumerator showStarsAnim (List<AwardData> awards, List<AwardData> awardElse, bool isElseAwardsBox=false, string elseAwardsTitle="",
    string elseAwardsDesc="")
	{
		// 成败面板动画.
		Vector3 originScale = _goTagShow.transform.localScale;
		// The outcome tag pops in from three times its scale over 0.2 seconds while fading from
		// 0.25 to full alpha.
		_goTagShow.transform.localScale = originScale * 3;
		TweenScale tween = TweenScale.Begin(_goTagShow, 0.2f, originScale);
		tween.method = UITweener.Method.EaseOut;
		TweenAlpha.Begin(_goTagShow, 0f, 0.25f);
		TweenAlpha.Begin(_goTagShow, 0.2f, 1f);
        // 显示奖励
        if (_awards != null) 
        {
            // Uses the stored _awards field rather than the awards parameter, and leaves card
            // awards out just as showThis does.
            List<AwardData> satoriAwards = new List<AwardData>();
            for (int i =0; i < _awards.Count; i++)
            {
                if (_awards[i].type != AwardType.Card)
                {
                    satoriAwards.Add(_awards[i]);
                }
            
            }
            showAwardsAnim(satoriAwards, _awardElse, isElseAwardsBox, elseAwardsTitle, elseAwardsDesc);
        
        }
        else
        {
            showAwardsAnim(null, _awardElse, isElseAwardsBox, elseAwardsTitle, elseAwardsDesc);
        }

        // Every star is hidden first, so the reveal loop below controls when each one appears.
        for (int i=0; i<goStars.Count; i++)                     // 让所有的星星隐藏
        {
            goStars[i].SetActive(false);
        }

        for(int i = 0;i< goStars.Count; i++)
        {
	    	// Each star waits 0.35 seconds, so with three stars the last one starts its tween
	    	// about 1.05 seconds after the loop begins.
	    	yield return new WaitForSeconds(0.35f);
         
            goStars[i].SetActive(true);
			GameObject goStar = goStars[i];
			Transform starTrans = goStar.transform;
			originScale = starTrans.localScale;

			// On a win each star drops from 50 times its scale in 0.15 seconds. On a loss it eases
			// from 3 times its scale in 0.3 seconds.
			if (_isVictory)
			{
				starTrans.localScale = originScale * 50;
				tween = TweenScale.Begin(goStar, 0.15f, originScale);
            }
			else
			{
				starTrans.localScale = originScale * 3;
				tween = TweenScale.Begin(goStar, 0.3f, originScale);
			}
			tween.method = UITweener.Method.EaseOut;
        }
	}

    /// <summary>
    /// 结算界面出现时播放音效
    /// </summary>
	private void playSound()
	{
		// Plays the outcome clip once at full volume, and only when sound effects are enabled.
		if(SoundSystem.GetInstance().IsEnableSoundEffect)
		{ 
			if(_isVictory)
			{
				audio.clip = VictoryMusic;
			}
			else
			{
				audio.clip = DefeatMusic;
			}
			audio.enabled=true;
			Common.LogError(" audio.clip.isReadyToPlay = " + audio.clip.isReadyToPlay);
			audio.loop=false;
			audio.volume=1f;
			audio.Play();
		}
	}

    #endregion
    /// <summary>
    /// 拼接战斗战报数据并返回.
    /// </summary>
    /// <returns></returns>
    private string GetFinallyBattleDataStr()
	{
		// Returns empty unless both statistic lists exist. Each unit is
		// "pcID,base,skill,repLife,damaged,ttl,kills,skills" joined by "#", and the red and blue
		// lists are separated by ";". Two empty lists give ";".
		string str = string.Empty;

		if(BattleStatistic.BlueFactionStatisticData != null && BattleStatistic.RedFactionStatisticData != null)
		{
            int num = 0;
            for (int i = 0; i < BattleStatistic.RedFactionStatisticData.Count; i++)
            {
                 str += BattleStatistic.RedFactionStatisticData[i].pcID;
                str += "," + BattleStatistic.RedFactionStatisticData[i].baseAttack;
                str += "," + BattleStatistic.RedFactionStatisticData[i].skillAttack;
                str += "," + BattleStatistic.RedFactionStatisticData[i].repLife;
                str += "," + BattleStatistic.RedFactionStatisticData[i].damaged;
                str += "," + BattleStatistic.RedFactionStatisticData[i].timeToLive;
                str += "," + BattleStatistic.RedFactionStatisticData[i].killTimes;
                str += "," + BattleStatistic.RedFactionStatisticData[i].skillIssueTimes;
                if (i < BattleStatistic.RedFactionStatisticData.Count - 1)
                {
                    str += "#";
				}
            }
                     
			str += ";";

            for (int i = 0; i < BattleStatistic.BlueFactionStatisticData.Count; i++)
            {

                str += BattleStatistic.BlueFactionStatisticData[i].pcID;
                str += "," + BattleStatistic.BlueFactionStatisticData[i].baseAttack;
                str += "," + BattleStatistic.BlueFactionStatisticData[i].skillAttack;
                str += "," + BattleStatistic.BlueFactionStatisticData[i].repLife;
                str += "," + BattleStatistic.BlueFactionStatisticData[i].damaged;
                str += "," + BattleStatistic.BlueFactionStatisticData[i].timeToLive;
                str += "," + BattleStatistic.BlueFactionStatisticData[i].killTimes;
                str += "," + BattleStatistic.BlueFactionStatisticData[i].skillIssueTimes;

                if (i < BattleStatistic.BlueFactionStatisticData.Count - 1)
                {
                    str += "#";
                }
            }               
		}
		return str;
	}


    /// <summary>
    /// 战斗面板的星星跟文本设置
    /// </summary>
    /// <param name="isVictory">If set to <c>true</c> is victory.</param>
    /// <param name="starIndex">Star index.</param>
    /// <param name="starTxt">Star text.</param>
    private void setStarAndText(bool isVictory, int starIndex, string starTxt="")
    {
        // Indexes 1 to 3 choose a star and its label. Any other index logs an error and changes
        // nothing.
        UISprite star = null;
        UILabel starText = null;

        if(starIndex == 1)
        {
            star = Star1;
            starText = txtStar1;
        }
        else if(starIndex == 2)
        {
            star = Star2;
            starText = txtStar2;
        }
        else if(starIndex == 3)
        {
            star = Star3;
            starText = txtStar3;
        }
        else
        {
            Debug.LogError("没有index为 "+starIndex + " 的星星，plz check~");
            return;
        }

        // A win selects the lit sprite and anything else the unlit one.
        if(isVictory)
        {
            star.spriteName = "fight_star_d";
        }
        else
        {
            star.spriteName = "fight_star_u";
        }

        // An empty text leaves the label as it was, which is how unearned stars keep their Awake
        // wording.
        if(!string.IsNullOrEmpty(starTxt))
        {
            starText.text = starTxt;
        }
    }
   
    #region 点击事件
    /// <summary>
    /// 查看通关留言
    /// </summary>
    private void OnClkLiuYan()
    {
        // Requests the clearance messages with the level id, EnvirType and 0 as the parameter.
        string childAddition = LevelModel.CurrentLevel.Id.ToString() + "," + LevelModel.EnvirType.ToString() + ",0";      // 精英跟普通关的类型

        DataHelper.GetInstance().RequestCommon(CommonReqType.TongGuanLiuYan, false, childAddition,
            delegate(ushort m, ushort s, Dictionary<string, object> rst)
            {
                List<ClearanceStragyItemData> data = new List<ClearanceStragyItemData>();
                if (rst != null)
                {
                    // Each reply key is parsed as the entry's rank id. is_sys is optional and
                    // counts as true only for "1".
                    foreach (string key in rst.Keys)
                    {
                        Dictionary<string, object> item = new Dictionary<string, object>();
                        item = rst[key] as Dictionary<string, object>;

                        ClearanceStragyItemData oneitem = new ClearanceStragyItemData();
                        oneitem.rankeID = int.Parse(key.ToString());
                        oneitem.has_uped = int.Parse(item["has_uped"].ToString());
                        oneitem.leavewords_count = int.Parse(item["leavewords_count"].ToString());
                        oneitem.level = int.Parse(item["level"].ToString());
                        oneitem.message = item["message"].ToString();
                        oneitem.message_id = int.Parse(item["message_id"].ToString());
                        oneitem.nick_name = item["nick_name"].ToString();
                        oneitem.up_count = int.Parse(item["up_count"].ToString());
                        oneitem.vip = int.Parse(item["vip"].ToString());
                        oneitem.isSys = item.ContainsKey("is_sys") ? (item["is_sys"].ToString() == "1") : false;
                        data.Add(oneitem);
                    }
                }

                // The message list opens even when the reply is null, in which case it shows an
                // empty list.
                ClearranceStragyCtrl.show(data);
            });
    }
	
    /// <summary>
    /// 统计面板的继续按钮
    /// </summary>
    private void OnClickBtnGoOn()
	{
        // The dialog hides at once. Replays go straight to statistics and skip the award chain.
        gameObject.SetActive(false);

        if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay)
        {
            ShowBattleStatistics();
            return;
        }
        
        // Each step starts from the previous step's callback: last awards, then deferred extra
        // awards, then mystery shops, then a player info refresh, and finally the statistics view.
        NetLoading.beginShowAwards(_lastAwards, delegate()
        {
            ShowAwardElse(delegate()
            {
                LevelOpenDialogCtrl.JudgeShowMysteryShops(_openYyhl, _openNhlx, delegate()
                {
                    // 打完章节关卡之后应该更新下章节数据和玩家数据.
                    DataHelper.GetInstance().UpdatePlayerInfoAsync(delegate(ushort m, ushort r, Dictionary<string, object> rst)
                    {
                        ShowBattleStatistics();
                    });
                });
            });
        },true);
	}
    /// <summary>
    /// 竞技场战斗结束，继续挑战
    /// </summary>
    void OnClickContinueArena()
    {
        // Zero or fewer remaining fights shows the ArenaFightTimesTip notice and stays on this
        // screen.
        if (_arena_fight_count_remain <= 0)
        {
            AlertManager.ShowMini(Strings._(Strings.ArenaFightTimesTip, true));
            return;
        }

        App.Forward(Scenes.ArenaMatching);
    }

    private void ShowBattleStatistics()
    {
        // Every type except BaMenJinSuo opens BattleAccountViewCtrl, and only Arena passes the
        // remaining fight count. BaMenJinSuo opens EndLessResultUICtrl on the base Panel object.
        switch (_level.battleType)
        {
            case LevelModel.BattleType.Ruqin:
                // 如果是入侵的结算界面
                BattleAccountViewCtrl.Show(FinallyData.currentFinallyData, 0);
                break;

            case LevelModel.BattleType.QieChuo:                 // 切磋结算界面
                if (FinallyData.currentFinallyData.isVictory)
                {
                    // The outcome picks a message from the QieChuo list by msg_s or msg_b. It is
                    // appended to SystemMessage.msg before that message is broadcast.
                    SystemMessage.msg += Strings._(Strings.lstMsg_qc[SystemMessage.msg_s], true);
                }
                else
                {
                    SystemMessage.msg += Strings._(Strings.lstMsg_qc[SystemMessage.msg_b], true);
                }
                SystemMessage.SendSysMessage(SystemMessage.msg, SystemMessage.msgType.qc);

                BattleAccountViewCtrl.Show(FinallyData.currentFinallyData, 0);
                break;

            case LevelModel.BattleType.LeiTai:            // 挑战结算面板(temp)
                if (FinallyData.currentFinallyData.isVictory)
                {
                    // LeiTai follows the same pattern as QieChuo but draws its messages from the
                    // LeiTai list.
                    SystemMessage.msg += Strings._(Strings.lstMsg_tz[SystemMessage.msg_s], true);
                }
                else
                {
                    SystemMessage.msg += Strings._(Strings.lstMsg_tz[SystemMessage.msg_b], true);
                }
                SystemMessage.SendSysMessage(SystemMessage.msg, SystemMessage.msgType.qc);

                BattleAccountViewCtrl.Show(FinallyData.currentFinallyData, 0);
                break;

            case LevelModel.BattleType.BaMenJinSuo:             // 八门战斗结算
                GameObject go = ObjectManage.GetBaseObject("Panel");
                EndLessResultUICtrl.Show(go, true);
                break;

            case LevelModel.BattleType.Arena:
                BattleAccountViewCtrl.Show(FinallyData.currentFinallyData, _arena_fight_count_remain);
                break;
            case LevelModel.BattleType.Replay:
                BattleAccountViewCtrl.Show(FinallyData.currentFinallyData, 0);
                break;
            default:
                // 如果是章节结算界面
                BattleAccountViewCtrl.Show(FinallyData.currentFinallyData, 0);
                break;
        }

        // The frame is destroyed only after the next view has been opened, whichever battle type
        // was shown.
        this.frameCtrl.DestoryDialog();
    }
    #endregion
}
