/*
 * Runs one battle scene: on Start it chooses a test, replay or live setup, which fills the battle
 * model with win conditions, a time limit and health for both gates, then preloads every card and
 * admits blue cards and then red ones once the camera raises each watch event. After admission and
 * any pre-battle story, StartBattle starts a one-second BattleTimer and raises the static battle
 * events. Deaths, damage, gate hits, the timer and replay ticks all lead to OnBattleCompleted,
 * which ends the battle only once because it checks _isBattleProgress. Initial admission, NPC
 * spawning and reinforcements share one card buffer keyed by pcId. In endless mode a victory loads
 * the next wave and restarts the same controller.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DataResource;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

namespace BattleLogic
{
    /// <summary>
    /// Scene component that owns the battle flow. It keeps a static self-reference, subscribes to
    /// card and camera events while enabled, and exposes static tick and outcome fields that other
    /// classes read.
    /// </summary>
    public class BattleFieldController : MonoBehaviour
    {
        /// <summary>
        /// Handler shapes for the static events below. OnBeforeAdmission and OnAfterAdmission are
        /// not events: they are callbacks passed to CardsBeginBattle, which calls them before and
        /// after it places a batch of cards.
        /// </summary>
        public delegate void OnBeforeBattleHandler();
        public delegate void OnBattleCreateArmiesHandler(List<GameObject> armies);
        public delegate void OnBeforeAdmission(List<BattleCardInfo> infoList);
        public delegate void OnAfterAdmission(List<BattleCardInfo> infoList);
        public delegate void OnBattleStartHandler();
        /// <summary>
        /// siegeEnabel receives the controller's SiegeEnable value at the moment the battle stops,
        /// so listeners can tell a gate-capture battle from a kill-all battle.
        /// </summary>
        public delegate void OnBattleStopHandler(bool isVictory, List<GameObject> armies, LevelModel level, bool siegeEnabel);

        /// <summary>
        /// The events are static, so subscribers are not tied to one controller instance. Each
        /// RaiseOn* helper checks for null before it invokes.
        /// </summary>
        public static event OnBeforeBattleHandler BeforeBattle;
        public static event OnBattleCreateArmiesHandler OnCreateArmies;
        public static event OnBattleStartHandler BattleStart;
        public static event OnBattleStopHandler BattleStop;

        const float _intervalCreate = 1;  //英雄出场间隔时间
        const float _addMaxHeight = 10;  //最高处增加的高度

        /// <summary>
        /// Also used by CameraMoveSmoothly as the rate at which camera speed grows per second of
        /// elapsed time.
        /// </summary>
        public const float kRepelPercentage = 0.25f;  //击退胜利的血量条件

        #region "Unity Properties"
        //For Unity
        public static bool TestEnabled = false;  //For Debug

        /// <summary>
        /// Castle values set up the blue side's siege-area gate and Camp values set up red's own
        /// defend-area gate. Only InitTest reads these fields.
        /// </summary>
        public int CastleHP;  //For Debug
        public int CastleStrength;  //For Debug
        public float CastleAgile;  //For Debug
        public int CampHP;  //For Debug
        public int CampStrength;  //For Debug
        public float CampAgile;  //For Debug
        /// <summary>
        /// Instantiated at (0, 15, 0) by StartBattle and destroyed five seconds later.
        /// </summary>
        public GameObject BattleStartPrefab;
        public AudioClip VictorySound;
        public AudioClip BossLevelMusic;        
        public AudioClip ArenaMusic;
        /// <summary>
        /// Indexed by level.BackGroundMusic, or by a random index from 0 to 4 in BaMenJinSuo
        /// battles, so it needs at least five clips.
        /// </summary>
        public AudioClip[] BattleMusic;
        public AudioClip EndlessMusic;
        /// <summary>
        /// btnSpeed and btnAuto are the anchors that AfterAdmission gives the guide dialogs when it
        /// points the player at these buttons.
        /// </summary>
        public GameObject btnSpeed;
        public GameObject btnAuto;
        public static bool IsInReplayMode = false;  //当前为观看战报模式

        /// <summary>
        /// When true, the battle is won by capturing the enemy gate. The live and replay setups
        /// clear it when the level has a kill or repel target, and then an empty blue side decides
        /// the result in isEnemyCardNull and HandleCardControllerArmyDead.
        /// </summary>
        public bool SiegeEnable = true;

        /// <summary>
        /// Fetched from this object when InitCards first runs. CardsBeginBattle only registers
        /// formation origins when this is set.
        /// </summary>
        private FormationGestureDelegate _formsCtrl;
        private ArmyManager _armyManager;
        private BattleFieldModel _model;  //Data
        /// <summary>
        /// Added to the Camera3D object in Awake. In replay battles it holds a FreeGameCamera,
        /// which must derive from KGameCamera for that assignment to compile.
        /// </summary>
        private KGameCamera _cameraCtrl;

        /// <summary>
        /// Card IDs from the level's battle environment, plus the persist duration in seconds. A
        /// value of 0 means the condition is not used.
        /// </summary>
        private int _winKillId;
        private int _winRepelId;
        private int _winProtectId;
        private int _winPersistTime;
        /// <summary>
        /// The time limit is stored as an ObscuredInt and read only through the _timeLimit
        /// property.
        /// </summary>
        private ObscuredInt _o_timeLimit;
        /// <summary>
        /// Extra result data for the battle report. Each victory path builds it, and
        /// OnBattleCompleted then prefixes the victory code with a comma, for example "code,1;1;1".
        /// </summary>
        public string winEnvir{
            get{ return _winEnvir;}
        }
        private string _winEnvir = string.Empty;
        /// <summary>
        /// Maps pcId to the card object. CreateNewCardsAndInit fills it, CardsBeginBattle reads it
        /// with the indexer (a missing pcId throws KeyNotFoundException), and ProcessTibu and
        /// RestartBattle remove entries from it.
        /// </summary>
        private Dictionary<int, GameObject> _dicCardsBuffer = new Dictionary<int, GameObject>();  //after init, cards will buffer here.

        #region Public Properties

        /// <summary>
        /// ArmyManager is created once in Start and reused after each RestartBattle.
        /// </summary>
        public ArmyManager Manager
        {
            get { return _armyManager; }
        }

        /// <summary>
        /// For console
        /// </summary>
        public int WinKillId
        {
            get { return _winKillId; }
        }
        /// <summary>
        /// For console
        /// </summary>
        public int WinRepelId
        {
            get { return _winRepelId; }
        }
        /// <summary>
        /// For console
        /// </summary>
        public int WinProtectId
        {
            get { return _winProtectId; }
        }
        /// <summary>
        /// For console
        /// </summary>
        public int WinPersistTime
        {
            get { return _winPersistTime; }
        }

        /// <summary>
        /// Reads the obscured field as an int. InitTest, InitNormalBattle, InitReplay and
        /// StartBattle copy it into _remainTime.
        /// </summary>
        private int _timeLimit
        {
            get { return (int)_o_timeLimit; }
            set { _o_timeLimit = value; }
        }

        public int TimeLimit
        {
            get
            {
                return _timeLimit;
            }
        }

        /// <summary>
        /// Set in Awake and never cleared, so it points to whichever controller woke last.
        /// </summary>
        private static BattleFieldController _inst;
        public static BattleFieldController inst
        {
            get{ return _inst;}
        }

        #endregion

        private BattleFieldUIController _uiCtrl;

        /// <summary>
        /// Start and end points of the arc that CameraMoveSmoothly moves the trace target along.
        /// </summary>
        Vector3 _originalPosition = new Vector3(0, 14, -110);
        Vector3 _destPosition = new Vector3(0, 10, 260);

        /// <summary>
        /// Created only by InitReplay and hidden by ShowFinally when the battle ends.
        /// </summary>
        public ReplayBattleUICtrl UiCtrl4Replay;

        /// <summary>
        /// Required for admission: BeforeAdmission logs and returns without hiding the UI if it is
        /// missing, and CameraMoveSmoothly moves this object's transform.
        /// </summary>
        public GameObject CameraTraceTarget;

        #endregion

        /// <summary>
        /// Runs before Start. It registers the singleton, clears the static completion flag, finds
        /// the child battle UI, mutes the AudioSource when background music is off, and attaches
        /// the camera controller that suits the level.
        /// </summary>
        void Awake()
        {
            _inst = this;
            IsBattleCompleted = false;
            _uiCtrl = transform.FindChild("BattleFieldUI").GetComponent<BattleFieldUIController>();
            if (!SoundSystem.GetInstance().IsEnableBackgroundMusic)
            {
                AudioSource audio = GetComponent<AudioSource>();
                audio.enabled = false;
            }
            
            GameObject camera = ObjectManage.GetBaseObject("Camera3D");
            // Unlike Start, this tolerates a null current level, in which case the normal camera
            // controller is used.
            if (LevelModel.CurrentLevel != null && LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay)
            {
                _cameraCtrl = camera.AddComponent<FreeGameCamera>();
            }
            else
            {
                _cameraCtrl = camera.AddComponent<KGameCamera>();
            }
        }

        void OnDestroy()
        {
        }


        /// <summary>
        /// Tears down the current battle and runs Start again on the same components.
        /// HandleEndLessNewBattleCompleted uses it to move to the next endless wave after it has
        /// replaced the level's enemy list.
        /// </summary>
        public void RestartBattle()
        {
            // StartBattle starts another repeating BattleTimer. Without this cancel, the old and
            // new timers would both count down every second.
            CancelInvoke("BattleTimer");
            IsBattleCompleted = false;
            _isBattleProgress = false;

            BattleStatistic.inst.Init();
            _uiCtrl.Init();
            // Sets _cameraReached to true, so AfterAdmission's camera wait passes immediately on
            // the next round.
            InitCameraReached();
            _armyManager.Init();
            // The new round creates cards with the same pcIds again, and CreateNewCardsAndInit
            // would reject each one as a duplicate if the old entries stayed.
            _dicCardsBuffer.Clear();
            LevelModel.CurrentLevel.ClearLastBattle();

            //ClearCache
            ObjectPoolManager.DestroyAll();
            // The texture cache is cleared except for textures tagged as faces. The resource cache
            // is then cleared and unused assets are unloaded.
            bool clearHead = true;
            List<string> notClearTag = new List<string>() { DataDef.kTextureTagFace };
            TextureLoader.ClearCache(clearHead, notClearTag);
            ResourceLoader.ClearCache(false);
            SceneManager.GetInstance().UnloadUnused();

            Start();
        }

        /// <summary>
        /// Entry point for both the first load and RestartBattle. It bootstraps test data when
        /// needed, makes sure the loading overlay exists, pauses gestures, binds the model and army
        /// manager, and then runs exactly one of the three setup paths.
        /// </summary>
        void Start()
        {
            if (TestEnabled)
            {
                App app = GetComponent<App>();
                if (app == null)
                {
                    gameObject.AddComponent<App>();
                }

                #region init corresponding data.
                //init all kinds of data
                if (!Cookie.Exist("FirstLoad", true))
                {
                    // On the first test run, a persistent flag is set and a modal asks the player
                    // to load the Game scene. The method returns before any battle setup.
                    Cookie.Set("FirstLoad", "true", true);
                    AlertManager.ShowModalWithOnlyOk("第一次进入测试模式，点击前往加载数据,等到加载完成进入登陆界面后再退出后重新进来。如果加载过程中主动中断或异常中断，请清空缓存后重新进入！",
                        () =>
                        {
                            Application.LoadLevel("Game");
                        }
                        );
                    return;
                }

                if (!DataService.hasLoadAllJsons)
                {
                    DataService.LoadAllJsons();
                }
                #endregion
            }
            #region netloading
            // The NetLoading overlay is created only if no instance exists, then parented under
            // the "Panel" object at zero position and unit scale.
            if (NetLoading.inst == null)
            {
                GameObject go = Instantiate(Resources.Load("ScenePrefabs/loading/NetLoading")) as GameObject;
                Transform t = go.transform;
                t.parent = ObjectManage.GetBaseObject("Panel").transform;
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
            }
            #endregion

            // Gestures stay off through admission and the story; the callback at the end of
            // AfterAdmission turns them back on.
            BattleFieldGestureBehaviour.StopService();//先不响应手势
            SoundSystem.GetInstance().RefreshSoundSwitch();
            _model = GetComponent<BattleFieldModel>();

            // The manager is kept across restarts. Its link back to this controller and to the
            // camera is refreshed on every Start.
            if (_armyManager == null)
            {
                _armyManager = new ArmyManager(gameObject, TestEnabled);
            }
            _armyManager.FieldController = this;
            _cameraCtrl.armyManager = _armyManager;

            // TestEnabled takes priority over the level type. Outside test mode,
            // LevelModel.CurrentLevel must be set, because its battleType is read here.
            if (TestEnabled)
            {
                InitTest();
            }
            else if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay)
            {
                InitReplay();
            }
            else
            {
                InitNormalBattle();
            }
        }

        /// <summary>
        /// Test setup: no kill, repel or persist targets, a 999-second limit, gate stats taken from
        /// the inspector fields, and cards loaded through CardManager.
        /// </summary>
        void InitTest()
        {
            //clear war information.
            _winKillId = 0;
            _winRepelId = 0;
            _winProtectId = 0;
            _winPersistTime = 0;
            // 999 is assigned to the obscured field and then copied to the countdown and the model
            // display.
            _timeLimit = 999;
            _remainTime = _timeLimit;

            _model.TimeCountDown = _timeLimit;

            //SiegeManager for test
            SiegeManager siegeForTest = _model.SiegeArea.GetComponent<SiegeManager>();
            siegeForTest.Controller = this;
            siegeForTest.DefendStrength = CastleStrength;
            siegeForTest.DefendAgile = CastleAgile;
            _model.MaxCastleHealth = CastleHP;
            _model.CastleHealth = CastleHP;

            SiegeManager defenceForTest = _model.DefendArea.GetComponent<SiegeManager>();
            defenceForTest.Controller = this;
            defenceForTest.DefendStrength = CampStrength;
            defenceForTest.DefendAgile = CampAgile;
            _model.MaxCampHealth = CampHP;
            _model.CampHealth = CampHP;
            //SiegeManager for test end

            _model.PlayerName = "TestPlayer";
            _armyManager.SiegeEnable = SiegeEnable;

            // Passing true hides the gate meshes so the cards can walk through during admission.
            OpenCityGate(true);
            delayInitCards();
        }

        /// <summary>
        /// Live setup. It seeds the random tables, sets the camera and music, forces three guide
        /// unlocks, starts the NPC battle events, reads the win conditions and time limit, sizes
        /// both gates, and then starts card loading.
        /// </summary>
        void InitNormalBattle()
        {
            // InitReplay installs the recorded random tables instead of calling this.
            ArmyManager.InitRandomTables();
            _model.PlayerName = RoleData.Own().NickName;

            LevelModel level = LevelModel.CurrentLevel;

            //set camera
            _cameraCtrl.TypeForLevel = level.CameraType;
            if (SoundSystem.GetInstance().IsEnableBackgroundMusic)
            {
                if (level.battleType == LevelModel.BattleType.LeiTai)
                {
                    // this.audio is the AudioSource on the controller's object. The clip is chosen
                    // by battle type and then played on loop.
                    this.audio.clip = ArenaMusic;
                }
                else if (level.battleType == LevelModel.BattleType.BaMenJinSuo)
                {
                    // The integer overload excludes its upper bound, so this picks index 0 to 4.
                    this.audio.clip = BattleMusic[UnityEngine.Random.Range(0, 5)];
                }
                else
                {
                    this.audio.clip = BattleMusic[(int)level.BackGroundMusic];
                }
                this.audio.loop = true;
                this.audio.Play();
            }
            // Forces the three guide locks open for this chapter and level. AfterAdmission later
            // asks needGuide about the same locks to choose which guide to show.
            OpenSystem.inst.ForceOpenByGuide((int)OpenSystemLock.BattleStart, level.ChapterId, level.Id);
            OpenSystem.inst.ForceOpenByGuide((int)OpenSystemLock.SkipRaids, level.ChapterId, level.Id);
            OpenSystem.inst.ForceOpenByGuide((int)OpenSystemLock.RaidsComplete, level.ChapterId, level.Id);

            // Battle events run only when the object also has an NPCController. NPCs are not
            // spawned here; CreateNpc spawns them later on request.
            NPCController npcController = GetComponent<NPCController>();
            if(npcController != null)
            {
                int battleEventId = level.BattleEnv.Id;
                npcController.InitBattleEvent(battleEventId);
            }


            //npc 生成器。此处不需要生成，改为按需生成
            _model.LevelName = level.Name;

            //win information.
            _winKillId = level.BattleEnv.Win_Kill;
            // Each _isWin flag is true when its condition is met or not used. A nonzero kill
            // target starts unmet and turns off gate capture, so a level with only a kill target
            // ends with kill true, repel true and persist decided by Win_Persist.
            _isWinKill = false;
            if (_winKillId != 0)
            {
                this.SiegeEnable = false;
            }
            else
                _isWinKill = true;
            _winRepelId = level.BattleEnv.Win_Repel;
            _isWinRepel = false;
            if (_winRepelId != 0)
                this.SiegeEnable = false;
            else
                _isWinRepel = true;
            _winProtectId = level.BattleEnv.Win_Protect;
            // Win_Persist is a survival time in seconds. A value of 0 or less counts as already
            // met.
            _winPersistTime = level.BattleEnv.Win_Persist;
            _isWinPersist = false;
            if (_winPersistTime <= 0)
                _isWinPersist = true;

            // _remainTime is set again in StartBattle. This copy only feeds the countdown shown
            // before the battle starts.
            _timeLimit = level.Time_Limit;
            _remainTime = _timeLimit;
            _model.TimeCountDown = _timeLimit;

            //======================================================_endless
            //SiegeManager for test
            SiegeManager siegeForTest = _model.SiegeArea.GetComponent<SiegeManager>();
            siegeForTest.Controller = this;
            siegeForTest.DefendStrength = level.cityInfo.city_attack;
            siegeForTest.DefendAgile = level.cityInfo.atk_speed;
            int maxHPEndLess = 0;
            if (IsFortified(level.battleType))
            {
                maxHPEndLess = 1000000;
            }
            else if (level.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang)
            {
                maxHPEndLess = 20 * level.cityInfo.city_hp;
            }
            else{
                maxHPEndLess = level.cityInfo.city_hp;
            }

            siegeForTest.MaxHealthPoint = maxHPEndLess;
            siegeForTest.HealthPoint = maxHPEndLess;
            _model.MaxCastleHealth = maxHPEndLess;
            _model.CastleHealth = maxHPEndLess;


            // Red's own gate uses the player's stored city stats. Only the fortified modes
            // override its health; the Juxianzhuang multiplier applies to the enemy gate alone.
            PlayerBattleModel defenderInfo = Logic.BattleDataManager.GetInstance().GetPlayBattleData();
            SiegeManager defenceForTest = _model.DefendArea.GetComponent<SiegeManager>();
            defenceForTest.Controller = this;
            defenceForTest.DefendStrength = defenderInfo.city_attack;
            defenceForTest.DefendAgile = defenderInfo.atk_speed;
            if (IsFortified(level.battleType))
            {
                maxHPEndLess = 1000000;
            }
            else
            {
                maxHPEndLess = defenderInfo.city_hp;
            }
            defenceForTest.MaxHealthPoint = maxHPEndLess;
            defenceForTest.HealthPoint = maxHPEndLess;
            _model.MaxCampHealth = maxHPEndLess;
            _model.CampHealth = maxHPEndLess;
            //SiegeManager for test end
            //======================================================_endless_end

            _armyManager.SiegeEnable = SiegeEnable;

            OpenCityGate(true);
            delayInitCards();
        }

        // The competitive modes, whose gates both have 1,000,000 HP.
        static bool IsFortified(LevelModel.BattleType kind)
        {
            return kind == LevelModel.BattleType.GuardJianGe || kind == LevelModel.BattleType.Arena || kind == LevelModel.BattleType.LeiTai || kind == LevelModel.BattleType.KuaFu || kind == LevelModel.BattleType.MingRenTang;
        }

        /// <summary>
        /// Replay setup. It mirrors the live setup, but the random tables, player name, red gate
        /// stats and card list come from ReplayBattleRecords. It also opens the replay UI with both
        /// armies.
        /// </summary>
        void InitReplay()
        {
            // The random tables recorded in the live battle are installed in place of fresh ones.
            ArmyManager.DicRandomTables = EnterBattleHelper.ReplayBattleRecords.ReplayRandomSerialTables;
            _model.PlayerName = EnterBattleHelper.ReplayBattleRecords.ReplayRedPlayerName;

            LevelModel level = LevelModel.CurrentLevel;

            //set camera
            //=============================================
            _cameraCtrl.TypeForLevel = level.CameraType;
            if (SoundSystem.GetInstance().IsEnableBackgroundMusic)
            {
                if (level.battleType == LevelModel.BattleType.LeiTai)
                {
                    this.audio.clip = ArenaMusic;
                }
                else if (level.battleType == LevelModel.BattleType.BaMenJinSuo)
                {
                    this.audio.clip = BattleMusic[UnityEngine.Random.Range(0, 5)];
                }
                else
                {
                    this.audio.clip = BattleMusic[(int)level.BackGroundMusic];
                }
                this.audio.loop = true;
                this.audio.Play();
            }

            _model.LevelName = level.Name;

            //win information.
            _winKillId = level.BattleEnv.Win_Kill;
            _isWinKill = false;
            if (_winKillId != 0)
            {
                this.SiegeEnable = false;
            }
            else
                _isWinKill = true;
            _winRepelId = level.BattleEnv.Win_Repel;
            if (_winRepelId != 0)
                this.SiegeEnable = false;
            else
                _isWinRepel = true;
            _winProtectId = level.BattleEnv.Win_Protect;
            _winPersistTime = level.BattleEnv.Win_Persist;
            if (_winPersistTime <= 0)
                _isWinPersist = true;

            _timeLimit = level.Time_Limit;
            _remainTime = _timeLimit;
            _model.TimeCountDown = _timeLimit;

            //======================================================_endless
            //SiegeManager for test
            SiegeManager siegeForTest = _model.SiegeArea.GetComponent<SiegeManager>();
            siegeForTest.Controller = this;
            siegeForTest.DefendStrength = level.cityInfo.city_attack;
            siegeForTest.DefendAgile = level.cityInfo.atk_speed;
            // The walls as the recorded battle's kind had them in the live battle.
            LevelModel.BattleType kind = EnterBattleHelper.ReplayBattleRecords.ReplayBattleType;
            bool fortified = IsFortified(kind);
            // The current level's type is Replay here, so the recorded type picks the health. A
            // recorded Arena battle gives 1000000, a Juxianzhuang battle with city_hp 5000 gives
            // 100000, and any other type gives city_hp.
            int maxHPEndLess = fortified ? 1000000 : kind == LevelModel.BattleType.Mingjiang_Juxianzhuang ? 20 * level.cityInfo.city_hp : level.cityInfo.city_hp;
            siegeForTest.MaxHealthPoint = maxHPEndLess;
            siegeForTest.HealthPoint = maxHPEndLess;
            _model.MaxCastleHealth = maxHPEndLess;
            _model.CastleHealth = maxHPEndLess;


            PlayerBattleModel defenderInfo = EnterBattleHelper.ReplayBattleRecords.ReplayRedCityInfomation;
            SiegeManager defenceForTest = _model.DefendArea.GetComponent<SiegeManager>();
            defenceForTest.Controller = this;
            defenceForTest.DefendStrength = defenderInfo.city_attack;
            defenceForTest.DefendAgile = defenderInfo.atk_speed;
            maxHPEndLess = fortified ? 1000000 : defenderInfo.city_hp;
            defenceForTest.MaxHealthPoint = maxHPEndLess;
            defenceForTest.HealthPoint = maxHPEndLess;
            _model.MaxCampHealth = maxHPEndLess;
            _model.CampHealth = maxHPEndLess;
            //SiegeManager for test end
            //======================================================_endless_end

            List<CardModel> redArmy, blueArmy;
            // Splits the recorded card infos into red and blue model lists. The replay UI receives
            // the blue list first and the red list second.
            BattleRecord.SplitArmiesByFactionFromInfoList(EnterBattleHelper.ReplayBattleRecords.ReplayBattleCardInfomation, out redArmy, out blueArmy);
            UiCtrl4Replay = ReplayBattleUICtrl.Show(_uiCtrl.UiPanel, this._uiCtrl, this, blueArmy, redArmy);
            _armyManager.SiegeEnable = SiegeEnable;

            OpenCityGate(true);
            // Passing the recorded list skips delayInitCards' source selection, so the same cards
            // as the live battle are created.
            delayInitCards(EnterBattleHelper.ReplayBattleRecords.ReplayBattleCardInfomation);
        }

        /// <summary>
        /// While the battle is in progress, TimeSinceBattleStart counts physics steps rather than
        /// seconds. In a replay this counter is compared with the recorded steps to reproduce the
        /// retreat and the end of the battle.
        /// </summary>
        void FixedUpdate()
        {
            if (_isBattleProgress)
            {
                ++TimeSinceBattleStart;
                //回放过程需要实现播报战报
                if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay)
                {
                    // An equality test, so the retreat fires on one tick only. The -1 written for
                    // "no retreat" never matches a counter that starts at 0 and counts up. In a
                    // replay the loss that DelayRetreat reports is ignored, and the recorded
                    // result decides instead.
                    if (EnterBattleHelper.ReplayBattleRecords.ReplayDefeatRetreatTime == TimeSinceBattleStart)
                    {
                        DefeatRetreat();
                    }

                    // Completion fires on the tick after the recorded one, so that the cards play
                    // that tick's recorded damage and recovers first (the counter then stops, and
                    // a record of the tick the counter stops at would be played on every update).
                    // OnBattleCompleted returns early once _isBattleProgress is false, so it cannot
                    // run twice.
                    if (EnterBattleHelper.ReplayBattleRecords.ReplayBattleCompleteTime < TimeSinceBattleStart)
                    {
                        // Passing isReplay as true is what lets OnBattleCompleted proceed in a
                        // replay scene. The victory flag comes from the record.
                        OnBattleCompleted(EnterBattleHelper.ReplayBattleRecords.RelayResult, true, 0);
                    }
                }
            }
        }

        /// <summary>
        /// 预加载卡牌
        /// </summary>
        void delayInitCards(List<BattleCardInfo> list = null)
        {
            if (list == null)
            {
                if (TestEnabled)
                {
                    CardManager cardManager = GetComponent<CardManager>() as CardManager;
                    cardManager.init();
                    cardManager.LoadBattleCardInfoList();
                    list = cardManager.getBattleCardInfoList();
                }
                //无尽新方式。无需随机，根据
                else if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
                {
                    list = Logic.BattleDataManager.GetInstance().InitBattleCardInfoList();  //部队信息获取
                }
                else
                {
                    list = LevelModel.CurrentLevel.listCardInfos;
                }
            }

            if (TestEnabled)
            {
                App.GetInstance().isDebugOpen = true;
                // Test mode replaces the current level with a new empty LevelModel before the
                // cards are created, so later code that reads CurrentLevel sees that fresh model.
                LevelModel.CurrentLevel = new LevelModel();
                StartCoroutine(InitCards(list));
            }
            else
            {
                StartCoroutine(InitCards(list));
            }
        }

        /// <summary>
        /// Coroutine that creates every card hidden and then admits the sides in order. It waits
        /// each second for the camera's blue-watch event and admits blue cards, with
        /// BeforeAdmission hiding the UI first. It then waits for the red-watch event and admits
        /// red cards, whose after-callback starts AfterAdmission.
        /// </summary>
        IEnumerator InitCards(List<BattleCardInfo> list)
        {
            if (TestEnabled)
            {
                LoadingDialog.BeginPreload(list);
                while (ResourceLoader.HasLoading)
                {
                    Debug.Log("wait ResourceLoader...");
                    yield return 0;
                }
            }

            //init
            _armyManager.SumMaxHpRed = 0;
            _armyManager.SumMaxHpBlue = 0;
            _formsCtrl = GetComponent<FormationGestureDelegate>();
            _formsCtrl.CameraCtrl = _cameraCtrl;
            _formsCtrl.CreateFormCoordinate();
            CreateNewCardsAndInit(list);
            RaiseOnBeforeBattle();

            //get red and blue col list
            List<BattleCardInfo> redList = new List<BattleCardInfo>();
            List<BattleCardInfo> blueList = new List<BattleCardInfo>();
            for (int i = 0; i < list.Count; ++i)
            {
                // NPC cards are created and buffered but not admitted here; CreateNpc admits them
                // later by monster id.
                if (list[i].IsNPC)
                    continue;
                if (list[i].faction == CardFaction.Red)
                    redList.Add(list[i]);
                else
                    blueList.Add(list[i]);
            }

            // Polls once per second. The flags are set by the KGameCamera events and nothing in
            // this class sets them back to false, so on a restart both loops pass on the first
            // check.
            while (true)
            {
                if (this._isAbleToWatchBlueArmies)  //Check out blue armies first.
                {
                    CardsBeginBattle(blueList, 
                        new OnBeforeAdmission(this.BeforeAdmission)
                        , null);
                    break;
                }
                yield return new WaitForSeconds(1);
            }
            while (true)
            {
                if (this._isAbleToWatchRedArmies)  //Then check out red ones.
                {
                    CardsBeginBattle(redList, 
                        null, 
                        new OnAfterAdmission(this.OnFininshedAdmission));
                    break;
                }
                yield return new WaitForSeconds(1);
            }

            //set camera
            _armyManager.CameraCtrl = _cameraCtrl;
        }

        /// <summary>
        /// Before-callback for the blue batch. It stops gesture-driven camera movement and hides
        /// the battle UI. Without a trace target it only logs an error and returns.
        /// </summary>
        void BeforeAdmission(List<BattleCardInfo> infoList)
        {
            if (this.CameraTraceTarget == null)
            {
                Common.LogError("No trace target");
                return;
            }
            this._cameraCtrl.IsMovingByGesture = false;
            this._uiCtrl.ShowBattleUI(false, true);
        }

        /// <summary>
        /// After-callback for the red batch. It hands over to the AfterAdmission coroutine.
        /// </summary>
        void OnFininshedAdmission(List<BattleCardInfo> infoList)
        {
            Common.LogError("call back when finised admission.");
            StartCoroutine(AfterAdmission());
        }
        /// <summary>
        /// Finishes the pre-battle phase. It shows both formations, waits until the living cards
        /// reach their path ends or the admission timeout fires, waits for the camera, starts
        /// formation editing, and then plays the "before" stories. The story callback shows at most
        /// one of several guides and restores gestures and the bottom and formation UI.
        /// </summary>
        IEnumerator AfterAdmission()
        {            
            // The chapter and level ids are saved before the waits and then read inside the story
            // callback.
            int tempChapterId = LevelModel.CurrentLevel.ChapterId;
            int tempLevelId = LevelModel.CurrentLevel.Id;

            _formsCtrl.ShowFormsByFaction(CardFaction.Red);
            _formsCtrl.ShowFormsByFaction(CardFaction.Blue);

            _isAdmissionTimeOver = false;
            // The first tick comes after 1 s and then one every second. AdmissionOverTimer sets
            // the timeout flag on its fourth tick, roughly four seconds in.
            InvokeRepeating("AdmissionOverTimer", 1, 1);
            while (NeedWaitAarmyMove(_armyManager.AliveArmies) && !_isAdmissionTimeOver)
            {
                yield return new WaitForSeconds(1);
            }

            while (!_cameraReached)
            {
                yield return new WaitForSeconds(1);
            }

            _formsCtrl.StartFormation();
            _uiCtrl.ShowTopUI(false, false);

            {  //新手引导故事，剧情动画的。在战斗开始前
                List<StoryBattleData> stories = StorySystem.getBattleStoriesByBattleTime(LevelModel.CurrentLevel.stories, StoryBattleData.BattleTime.Before);
                StoryBattleDialogCtrl.ShowStoryBattleDialog(stories, () =>
                {
                    //trigger NewUnitAttack
                    if (RoleData.Own().Lv == 1 && RoleData.Own().Exp == 0)
                    {
                        GameObject defenderGo = _armyManager.RedArmies[0];
                        List<GameObject> attackArmyGoList = new List<GameObject>();
                        for (int row = 0; row < 5; row++)
                        {
                            for (int col = 0; col < 3; col++)
                            {
                                if (row == 2 && col == 0)
                                {
                                    continue;
                                }
                                GameObject attackerGo = _formsCtrl.GetForm(CardFaction.Red, row, col);
                                attackArmyGoList.Add(attackerGo);
                            }
                        }

                        StoryGuideDialogCtrl.ShowGuide((int)StoryGuideType.card_civil_war);
                        StoryGuideDialogCtrl.JudgeAndShowNext((int)StoryGuideType.card_civil_war, 0, defenderGo, attackArmyGoList);
                    }
                    
                    // Only the first matching lock is guided, checked in this order:
                    // RaidsComplete, then SkipRaids, then BattleStart.
                    if (OpenSystem.inst.needGuide((int)OpenSystemLock.RaidsComplete, tempChapterId, tempLevelId))
                    {
                        StoryGuideDialogCtrl.ShowGuide((int)StoryGuideType.one_key_solution);
                        StoryGuideDialogCtrl.JudgeAndShowNext((int)StoryGuideType.one_key_solution, 0, btnAuto);
                    }
                    else if (OpenSystem.inst.needGuide((int)OpenSystemLock.SkipRaids, tempChapterId, tempLevelId))
                    {
                        // Which guide is shown depends on whether auto-skill is already on: if it
                        // is, the player is pointed at the speed button, otherwise at the auto
                        // button.
                        if (_uiCtrl.IsAutoSkill)
                        {
                            StoryGuideDialogCtrl.ShowGuide((int)StoryGuideType.jinNangMoLu);
                            StoryGuideDialogCtrl.JudgeAndShowNext((int)StoryGuideType.jinNangMoLu, 0, btnSpeed);
                        }
                        else
                        {
                            StoryGuideDialogCtrl.ShowGuide((int)StoryGuideType.skip_battle);
                            StoryGuideDialogCtrl.JudgeAndShowNext((int)StoryGuideType.skip_battle, 0, btnAuto);
                        }
                    }
                    else if (OpenSystem.inst.needGuide((int)OpenSystemLock.BattleStart, tempChapterId, tempLevelId))
                    {
                        GameObject skillBagGO = null;
                        GameObject skillIcon = null;
                        List<BattleSkillIconBehaviour> skills = _uiCtrl.SkillIcons;
                        // The skill guide needs the first skill icon's tip anchor to have a child.
                        // If there are no skills, or the anchor is empty, no guide is shown.
                        if (skills != null && skills.Count > 0)
                        {
                            BattleSkillIconBehaviour skill = skills[0];
                            skillBagGO = skill.TipsBagAnchor;
                        }
                        if (skillBagGO != null && skillBagGO.transform.childCount > 0)
                        {
                            skillIcon = skillBagGO.transform.GetChild(0).gameObject;
                            StoryGuideDialogCtrl.ShowGuide((int)StoryGuideType.skill_strategy);
                            StoryGuideDialogCtrl.JudgeAndShowNext((int)StoryGuideType.skill_strategy, 0, skillIcon);
                        }
                    }
                    BattleFieldGestureBehaviour.StartService();//开始响应手势
                    _uiCtrl.ShowBottomUI(true, false);

                    // In GuardJianGe the formation UI stays hidden. The endless UI is created on
                    // the first wave; on later waves the existing one closes any award dialog and
                    // restarts its countdown.
                    if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
                    {
                        _uiCtrl.ShowFormationUI(false, false);
                        if (EndlessNewBattleUICtrl.Inst == null)
                        {
                            EndlessNewBattleUICtrl.showEndLessBattleUI(_uiCtrl.UiPanel.gameObject, _uiCtrl, this);
                        }
                        else
                        {
                            if (AwardElseDialogCtrl.inst != null)
                            {
                                AwardElseDialogCtrl.inst.DestroyThis();
                            }
                            EndlessNewBattleUICtrl.Inst.countdownCtrl.statrtCountDown(BattleOption.EndlessNewCountDown);
                        }
                    }
                    else
                    {
                        _uiCtrl.ShowFormationUI(true, false);
                    }
                });
            }
        }

        /// <summary>
        /// For each info, instantiates the card prefab, wires it to the army manager, initialises
        /// its model from the info, hides it, and stores it under its pcId. A pcId that is already
        /// buffered is logged and skipped, so the earlier object is kept. Cards join the army lists
        /// only in CardsBeginBattle.
        /// </summary>
        void CreateNewCardsAndInit(List<BattleCardInfo> list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (_dicCardsBuffer.ContainsKey(list[i].pcId))
                {
                    Debug.LogError("error! already has the same pcid! pcid:" + list[i].pcId);
                    continue;
                }
            
                GameObject card = Instantiate(Resources.Load("BattlePrefabs/Phalanx/Card")) as GameObject;
                CardController cardCtrller = card.GetComponent<CardController>();
                cardCtrller.Manager = _armyManager;

                BattleCardModel model = card.GetComponent<BattleCardModel>();
                CardView viewCtrller = card.GetComponent<CardView>();
                model.init(list[i], _armyManager);

                #region 卡牌外观加载
                viewCtrller.Show(false);//init
                #endregion

                //add to buffer
                _dicCardsBuffer.Add(list[i].pcId, card);
            }
        }        

        /// <summary>
        /// Removing a pcId that is not present does nothing.
        /// </summary>
        public void RemoveCardFromBuffer(int pcid)
        {
            if (_dicCardsBuffer.ContainsKey(pcid))
            {
                _dicCardsBuffer.Remove(pcid);
            }
        }

        /// <summary>
        /// Before-callback for NPC and reinforcement batches. It logs any info whose card is not
        /// buffered, then hides the gate so the new cards can walk through.
        /// </summary>
        void OnBeforeOtherCardsAdmission(List<BattleCardInfo> infoList)
        {
            foreach (BattleCardInfo info in infoList)
            {
                if (_dicCardsBuffer.ContainsKey(info.pcId))
                {
                    GameObject card = _dicCardsBuffer[info.pcId];
                }
                else
                {
                    Debug.LogError("Error:No such card!");
                }
            }

            OpenCityGate(true);
        }

        /// <summary>
        /// After-callback for the same batches. It runs AfterOtherAdmission for those infos.
        /// </summary>
        void OnAfterOtherAdmission(List<BattleCardInfo> infoList)
        {
            Common.LogError("After Other admission");
            StartCoroutine(AfterOtherAdmission(infoList));
        }

        //防止部队行军，但到不了指定位置的情况
        void AdmissionOverTimer()
        {
            ++_admissionTimer;
            if(_admissionTimer > 3)
            {
                _admissionTimer = 0;
                _isAdmissionTimeOver = true;
                CancelInvoke("AdmissionOverTimer");
            }  
        }

        /// <summary>
        /// Gives a late batch the same walk-in as the initial armies. It raises OnCreateArmies with
        /// only the new cards, waits for them to arrive or time out, and shows the gate again. If
        /// the battle is still running, it starts each new card fighting.
        /// </summary>
        IEnumerator AfterOtherAdmission(List<BattleCardInfo> infoList)
        {
            //找到生成部队（不是伤兵锦上添花）
            List<GameObject> lstCards = new List<GameObject>();
            foreach (BattleCardInfo info in infoList)
            {
                if (_dicCardsBuffer.ContainsKey(info.pcId))
                {
                    GameObject card = _dicCardsBuffer[info.pcId];
                    lstCards.Add(card);
                }
                else
                {
                    Debug.LogError("Error:No such card!");
                }
            }


            //spawn cards
            RaiseOnCreateArmies(lstCards);
            _isAdmissionTimeOver = false;
            InvokeRepeating("AdmissionOverTimer", 1, 1);
            while (NeedWaitAarmyMove(lstCards) && !_isAdmissionTimeOver)
            {
                yield return new WaitForSeconds(1);
            }

            // The gate is restored before the progress check, so it closes even when the battle
            // ended while the cards were walking in.
            OpenCityGate(false);
            if (!_isBattleProgress)
            {
                yield break;
            }

            //action after move complete
            foreach (GameObject card in lstCards)
            {
                // Cards destroyed while walking in compare equal to null under Unity's object
                // equality and are skipped.
                if (card == null)
                {
                    continue;
                }
                CardController cardCtrller = card.GetComponent<CardController>();
                cardCtrller.OnStartBattle();
            }
        }

        /// <summary>
        /// Spawns environment NPCs by monster id. It rebuilds the level's NPC infos and keeps each
        /// one whose MonsterId is in monsterIds and whose pcId is already buffered; the inner break
        /// keeps each info at most once. If nothing matches it logs and returns; otherwise the kept
        /// cards are admitted with the gate-opening callbacks.
        /// </summary>
        public void CreateNpc(List<int> monsterIds)
        {
            LevelModel level = LevelModel.CurrentLevel;
            List<CardModel> list = level.BattleEnv.lstEnvironmentNpcs;
            List<BattleCardInfo> lstCardInfos = Logic.BattleDataManager.GetInstance().getEnvironmentCard(list, level.BattleEnv,
                                                                                                         level.battleType);

            //怪物出场
            List<BattleCardInfo> lstFinalCardInfos = new List<BattleCardInfo>();
            Debug.Log("all npc count:" + lstCardInfos.Count);
            for (int j = 0; j < lstCardInfos.Count; ++j)
            {
                BattleCardInfo info = lstCardInfos[j];

                //round checker
                for (int i = 0; i < monsterIds.Count; i++)
                {
                    if (monsterIds[i] != info.MonsterId)
                    {
                        continue;
                    }

                    if (!_dicCardsBuffer.ContainsKey(info.pcId))
                    {
                        Debug.LogError("error! already does not have the same pcid!");
                        break;
                    }

                    lstFinalCardInfos.Add(info);                    

                    break;
                }
            }

            if (lstFinalCardInfos.Count <= 0)
            {
                Debug.LogError("err! 没有需要创建的NPC！");
                return;
            }
            
            CardsBeginBattle(lstFinalCardInfos,
                        new OnBeforeAdmission(this.OnBeforeOtherCardsAdmission),
                        new OnAfterAdmission(this.OnAfterOtherAdmission));
        }

        /// <summary>
        /// 处理死亡士兵，释放实力上限条件下的替补部队；
        /// </summary>
        public void ProcessShiliTibu(GameObject victim, GameObject attacker)
        {
            BattleCardModel cardModel = victim.GetComponent<BattleCardModel>();
            bool isRed = (cardModel.Faction == CardFaction.Red);
            // && binds tighter than ||, so this reads: (red victim and red can revive) or (blue
            // victim and blue can revive) or the victim can revive itself.
            if (isRed && _armyManager.IsAnyoneAbleToRevive(CardFaction.Red)
                || !isRed && _armyManager.IsAnyoneAbleToRevive(CardFaction.Blue)
                || this._armyManager.IsAbleToPassiveRevive(victim)
                )
            {
                return;
            }


            List<GameObject> arrDeadList = isRed ? _armyManager.RedArmyDeadList : _armyManager.BlueArmyDeadList;


            CardGroupModel reinforceGroup = null;//需要生成的集团
            List<CardModel> cardListTibu = null;
            ShiliGroupModel groupForReinforce = isRed ? BattleHelperShili.inst.shiliGroupSelf : BattleHelperShili.inst.shiliGroupEnemy;

            //=================================== 实力获取 ==============================
            if (groupForReinforce != null)
            {
                reinforceGroup = groupForReinforce.groupYuanjun;
                cardListTibu = BattleHelperShili.inst.GetTiBuCards(isRed, arrDeadList.Count);
            }
            //=================================== 实力获取完毕 ======================================

            //有获取到的
            if (cardListTibu != null && cardListTibu.Count > 0)
            {
                List<BattleCardInfo> lstCardInfos = new List<BattleCardInfo>();
                for (int i = 0; i < cardListTibu.Count; ++i)
                {
                    BattleCardInfo infoTibu = new BattleCardInfo(reinforceGroup, cardListTibu[i]);
                    // The integer Range excludes its maximum, so X is 0 to 4 and Y is always 0.
                    int randPostionX = UnityEngine.Random.Range(0, 5);
                    int randPostionY = UnityEngine.Random.Range(0, 1);
                    infoTibu.coordinary = new Vector2(randPostionX, randPostionY);
                    lstCardInfos.Add(infoTibu);
                    // New infos are appended to the level's card list, and the model is stored by
                    // pcId, replacing any entry with the same key.
                    LevelModel.CurrentLevel.listCardInfos.Add(infoTibu);
                    LevelModel.CurrentLevel.dicAllCardModels[infoTibu.pcId] = cardListTibu[i];
                }
                CreateTibuCards(lstCardInfos);
            }
        }
        /// <summary>
        /// 处理死亡战士，释放替补部队
        /// </summary>
        /// <param name="victim"></param>
        /// <param name="attacker"></param>
        public void ProcessTibu(GameObject victim, GameObject attacker)
        {
            BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();

            //是否可以复活
            bool isRed = (victimModel.Faction == CardFaction.Red);
            if (isRed && _armyManager.IsAnyoneAbleToRevive(CardFaction.Red)
                || !isRed && _armyManager.IsAnyoneAbleToRevive(CardFaction.Blue)
                || this._armyManager.IsAbleToPassiveRevive(victim)
                )
            {
                return;
            }

            List<GameObject> arrDeadList = isRed ? _armyManager.RedArmyDeadList : _armyManager.BlueArmyDeadList;

            //删除死亡部队的pcid
            foreach (GameObject g in arrDeadList)
            {
                BattleCardModel cardModel = g.GetComponent<BattleCardModel>();
                int pcid = cardModel.PcId;

                if (isRed)
                {
                    // Subtracting a dead card's maximum health keeps the side's health bar total
                    // in line; CreateCard adds the maximum health of each new card.
                    _armyManager.SumMaxHpRed -= cardModel.MaxHealthPoint;
                }
                else
                {
                    _armyManager.SumMaxHpBlue -= cardModel.MaxHealthPoint;
                }
                RemoveCardFromBuffer(pcid);
            }

            CardGroupModel reinforceGroup = null;
            List<CardModel> cardListTibu = null;

            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)  //无尽新的实力系统
            {
                reinforceGroup = null;
                cardListTibu = EndlessNewBattleUICtrl.Inst.GetTiBuCards(arrDeadList);
            }
            else if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Shili)
            {
                ShiliGroupModel groupForReinforce = isRed ? BattleHelperShili.inst.shiliGroupSelf : BattleHelperShili.inst.shiliGroupEnemy;
                if (groupForReinforce != null)
                {
                    reinforceGroup = groupForReinforce.groupYuanjun;
                    cardListTibu = BattleHelperShili.inst.GetTiBuCards(isRed, arrDeadList.Count);
                }
            }


            // The dead are marked for deletion now and removed three seconds later. The
            // reinforcements below are created in the same call, so they enter while the dead are
            // still on the field.
            _armyManager.PrepareDeletDeadArmiesByFaction(victimModel.Faction);
            StartCoroutine(DelayDeleteDeadArmies());

            //有获取到的
            if (cardListTibu != null && cardListTibu.Count > 0)
            {
                List<BattleCardInfo> lstCardInfos = new List<BattleCardInfo>();
                for (int i = 0; i < cardListTibu.Count; ++i)
                {
                    BattleCardInfo infoTibu = new BattleCardInfo(reinforceGroup, cardListTibu[i]);
                    int randPostionX = UnityEngine.Random.Range(0, 5);
                    int randPostionY = UnityEngine.Random.Range(0, 1);
                    infoTibu.coordinary = new Vector2(randPostionX, randPostionY);
                    lstCardInfos.Add(infoTibu);
                    LevelModel.CurrentLevel.listCardInfos.Add(infoTibu);
                    LevelModel.CurrentLevel.dicAllCardModels[infoTibu.pcId] = cardListTibu[i];
                }
                CreateTibuCards(lstCardInfos);
            }
        }

        /// <summary>
        /// Runs alongside the reinforcement admission started in ProcessTibu rather than before it.
        /// </summary>
        IEnumerator DelayDeleteDeadArmies()
        {
            yield return new WaitForSeconds(3f);//在init新战车之前，清空战场
            _armyManager.DeletArmiesCompletely();
        }

        /// <summary>
        /// Creates and buffers the infos, then admits them with the same gate callbacks that NPC
        /// spawning uses.
        /// </summary>
        void CreateTibuCards(List<BattleCardInfo> infoList)
        {
            CreateNewCardsAndInit(infoList);
            CardsBeginBattle(infoList, 
                new OnBeforeAdmission(this.OnBeforeOtherCardsAdmission),
                new OnAfterAdmission(this.OnAfterOtherAdmission));
        }

        /// <summary>
        /// Places a batch of buffered cards. It runs the optional before-callback, then for each
        /// info shows the card and starts its entrance, adds it to the alive and faction lists,
        /// registers non-NPC cards as formation origins, and refreshes that side's health bar. The
        /// optional after-callback runs last. The before-callback runs before any of these cards
        /// are in the army lists.
        /// </summary>
        void CardsBeginBattle(List<BattleCardInfo> infoList, OnBeforeAdmission cbBefore, OnAfterAdmission cbAfter)
        {
            if (cbBefore != null)
            {
                cbBefore(infoList);
            }

            for (int i = 0; i < infoList.Count; ++i)
            {
                BattleCardInfo info = infoList[i];
                GameObject card = _dicCardsBuffer[info.pcId];

                CreateCard(info, card);

                _armyManager.AliveArmies.Add(card);
                if (info.faction == CardFaction.Red)
                    _armyManager.RedArmies.Add(card);
                else
                    _armyManager.BlueArmies.Add(card);

                if (_formsCtrl != null && !info.IsNPC)
                    _formsCtrl.SetFormOriginArmy(card);

                // The bar is refreshed after each card, so after the last card it shows the side's
                // full current and maximum totals.
                _uiCtrl.SetCardsHpBarValue(info.faction, _armyManager.GetSumHealthByFaction(info.faction),
                          _armyManager.GetSumMaxHealthByFaction(info.faction), false);
            }

            if (cbAfter != null)
            {
                cbAfter(infoList);
            }
        }
        #region Camera Animation

        /// <summary>
        /// Shared by the initial and late admission waits: the timeout flag and its tick count. The
        /// camera-reached flag is set by KGameCamera's event or by CameraReached, and
        /// AfterAdmission waits on it.
        /// </summary>
        private bool _isAdmissionTimeOver;
        private int _admissionTimer;
        private bool _cameraReached;
        private float _timer;
        private float _camerSpeed;

        /// <summary>
        /// Marks the camera as arrived and resets the arc state, so a restarted battle does not
        /// wait for a camera move.
        /// </summary>
        private void InitCameraReached()
        {
            _cameraReached = true;
            _timer = 0;
            _camerSpeed = 0;
        }

        /// <summary>
        /// used in Invoker
        /// </summary>
        public void CameraReached()
        {
            _cameraReached = true;
        }

        /// <summary>
        /// Moves the trace target one step per call toward _destPosition while its height follows
        /// an arc. The speed grows as 0.25 times the elapsed time, T is the distance divided by the
        /// current speed per second, and with a = -40/T² and b = 40/T the height is y0 +
        /// 40·(t/T)·(1 − t/T). It stops on reaching within 1 unit of the destination or once the
        /// height drops below y0.
        /// </summary>
        void CameraMoveSmoothly()
        {
            if (_cameraReached)
                return;

            Transform tf = CameraTraceTarget.transform;

            Vector3 direction = _destPosition - tf.position;  //因为下面累加，所以得用这个做方向向量，不能用_origin
            direction.Normalize();

            Vector3 nextPosition = tf.position + direction * _camerSpeed;

            _timer += Time.fixedDeltaTime;

            // Speed per call is 0.25 times the elapsed seconds; after 2 s the target moves 0.5
            // units per call.
            _camerSpeed = kRepelPercentage * _timer;
            //用二次曲线模拟抛物线，计算出二次方程系数a和b（不用c），使之满足顶点原点O1(0,0)和起始点O(0,-40)。从上到下为正；

            float totalTime = Vector3.Distance(_originalPosition, _destPosition) / (_camerSpeed / Time.fixedDeltaTime); //总共的骤降时间

            float a = -40f / (totalTime * totalTime);
            float b = -a * totalTime;
            float startPoint = 0;
            float time = _timer + startPoint;
            float y = a * time * time + b * time + _originalPosition.y;
            // Heights below zero are not applied; the target then keeps the height it got from the
            // straight-line step.
            if (y >= 0)
                nextPosition.y = y;

            
            //随着速度增加，y位移逐渐减少。
            Debug.DrawLine(tf.position, nextPosition, Color.green, 90);
            tf.position = nextPosition; 

            float dis = Vector3.Distance(tf.position, _destPosition);
            if (dis <= 1 || y < _originalPosition.y)
            {
                _cameraReached = true;
            }
        }

        #endregion

        /// <summary>
        /// Returns true while any non-null card has not reached the last node of its path.
        /// Destroyed cards are ignored, and an empty list returns false, so the wait ends at once.
        /// </summary>
        public bool NeedWaitAarmyMove(List<GameObject> cards)
        {
            foreach (GameObject card in cards)
            {
                if (card != null)
                {
                    CardController cardCtrller = card.GetComponent<CardController>();
                    if (!cardCtrller.IsReachedLastPathNode)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Activates one buffered card. It shows the view, starts the entrance for the admission
        /// style, sets up and starts its skill, and adds the info's maximum health to its side's
        /// total.
        /// </summary>
        private void CreateCard(BattleCardInfo info, GameObject card)
        {
            CardController action = card.GetComponent<CardController>();
            BattleCardModel model = card.GetComponent<BattleCardModel>();
            CardView viewer = card.GetComponent<CardView>();

            //show
            viewer.Show(true);
            //set admission style
            switch (info.StyleOfAdmission)
            {
                // Normal and Trace both walk the start path, Trace also makes the camera follow
                // the card, Instant spawns it in place, and any other style leaves it unmoved.
                case AdmissionStyle.Normal:
                    action.MoveAlongStartPath();
                    break;
                case AdmissionStyle.Instant:
                    action.InstantBorn();
                    break;
                case AdmissionStyle.Trace:
                    action.MoveAlongStartPath();
                    _cameraCtrl.OnTraceTarget(card);
                    break;
                default:
                    break;
            }

            #region skill

            SkillModel skillModel = card.GetComponent<SkillModel>();
            SkillController skillCtrller = card.GetComponent<SkillController>();
            // A SkillID of 0 means the card has no skill. The skill controller is still wired to
            // the manager and camera.
            if (info.SkillID != 0)
            {
                int skillId = info.SkillID;
                int skillLv = info.SkillLv;
                //从缓存获取技能
                //因为映射数据是pc技能，进入战斗以后要收集英雄携带的技能，但是英雄技能不变，因此首次回去过得技能之后会缓存下来，提高效率
                skillModel.InitSkillFromCache(skillId, skillLv);
                // The skill is started only when its base data exists and it has at least one
                // affect.
                if (skillModel.skillBase != null && skillModel.SkillAffects.Count != 0)
                {
                    //initial skill ui
                    if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe &&
                        LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
                    {
                        if (model.Faction == CardFaction.Red && !model.IsNPC)
                        {
                            GameObject skillBagAnchor = _uiCtrl.CreateOwnSkillIcon(info.pcId, card);
                            if (!_isBattleProgress)
                            {
                                _uiCtrl.ShowJinNang(info.pcId);
                            }
                            _uiCtrl.RefreshSkillIconsPosition();
                        }
                    }

                    
                    skillCtrller.Manager = _armyManager;
                    skillCtrller.CameraCtrl = _cameraCtrl;
                    skillCtrller.SkillStart();


                    // Loads the skill's issue, suffer and rail effect objects into the buffer
                    // ahead of use.
                    ResourceLoader.LoadGameObjectFromBuildOutToBuf(skillModel.skillBase.sIssueEffect, null);
                    ResourceLoader.LoadGameObjectFromBuildOutToBuf(skillModel.skillBase.sSufferEffect, null);
                    ResourceLoader.LoadGameObjectFromBuildOutToBuf(skillModel.skillBase.sRailEffect, null);
                }
            }
            else
            {
                skillCtrller.Manager = _armyManager;
                skillCtrller.CameraCtrl = _cameraCtrl;
            }
            #endregion

            if (info.faction == CardFaction.Red)
            {
                _armyManager.SumMaxHpRed += info.maxHealthPoint;
                model.HealthPoint = model.HealthPoint;  //fix給予數據后更新模型       
            }
            else
            {
                _armyManager.SumMaxHpBlue+= info.maxHealthPoint;
            }
        }


        #region Timer

        /// <summary>
        /// Static count of seconds, advanced by BattleTimer and reset by StartBattle. It is the
        /// value OnTimeOver compares with the persist target.
        /// </summary>
        static float _timeElapsed = 0;
        public static float DurationTime
        {
            get
            {
                return _timeElapsed;
            }
        }
        private float second = 0;

        /// <summary>
        /// Seconds left before timeout. BattleTimer counts it down, clamps it at 0 and copies it to
        /// the model's display.
        /// </summary>
        private int _remainTime;
        /// <summary>
        /// The main guard. StartBattle sets it and OnBattleCompleted clears it, and most
        /// end-of-battle paths check it so a battle can end only once.
        /// </summary>
        private bool _isBattleProgress = false;

        public bool IsFighting
        {
            get { return _isBattleProgress; }
        }

        /// <summary>
        /// Set by CheckWinCondition once every condition holds, so the countdown cannot time the
        /// battle out during the two-second victory delay.
        /// </summary>
        private bool _isFreezeTimer = false;
        /// <summary>
        /// Counts down in BattleTimer ticks; when it reaches 0 the gate is shown again.
        /// </summary>
        private int _gateCloseTimer = 0;

        /// <summary>
        /// Called every second after StartBattle. A paused tick is skipped entirely, including the
        /// gate countdown. The gate countdown runs before the progress check, so it keeps working
        /// after the battle ends. Then the remaining time drops, the elapsed time rises, the
        /// persist condition is checked and the display is updated; a 90-second limit reaches 0 on
        /// the 90th counted tick.
        /// </summary>
        void BattleTimer()
        {
            if (BattleFieldUIController.isPause)
            {
                Debug.Log("todo... 此处会引起1秒内的误差");
                return;
            }

            if (_gateCloseTimer > 0)
            {
                --_gateCloseTimer;
                if (_gateCloseTimer <= 0)
                    OpenCityGate(false);
            }

            if (!_isBattleProgress)
                return;
            if (_isFreezeTimer)
                return;
            --_remainTime;
            ++_timeElapsed;
            OnTimeOver((int)_timeElapsed);  //先修改数据，再掉方法。否则重复执行
            _model.TimeCountDown = _remainTime;
            if (_remainTime <= 0)
            {
                _remainTime = 0;
                if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe){  //endless auto revive;
                    // For example, the GuardJianGe type gives "0;<type>", and OnBattleCompleted
                    // turns that into "<EndlessTimeOut>,0;<type>". In every other mode, running
                    // out of time is a loss.
                    _winEnvir = _remainTime + ";" + ((int)LevelModel.CurrentLevel.battleType);  //用于客户游戏战报额外参数存储。。
                    OnBattleCompleted(true, false, (int)BattleCondition.EndlessTimeOut);
                }
                else
                    OnBattleCompleted(false, false, 0);  //以定负场
            }
        }

        #endregion

        #region Start Battle

        /// <summary>
        /// Only changes the look: opening hides every mesh under the object marked "Door" and
        /// closing shows them again. If there is no such object, nothing happens.
        /// </summary>
        public void OpenCityGate(bool isOpen)
        {
            GameObject door = ObjectManage.GetMarkObject("Door");
            if (door)
            {
                MeshRenderer[] arrGateMesh = door.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer gateMesh in arrGateMesh)
                {
                    gateMesh.enabled = !isOpen;
                }
            }
        }

        /// <summary>
        /// The gate shows again on the second BattleTimer tick that follows, about two seconds
        /// later, provided the timer is running and not paused.
        /// </summary>
        public void StartCloseCityGate()
        {
            _gateCloseTimer = 2;
        }

        /// <summary>
        /// Starts the fight once; later calls return while a battle is in progress. It releases the
        /// camera, shows the in-battle UI, ends formation editing, resets the elapsed time and
        /// countdown, starts the armies, shows the start effect, closes the gate, starts the timer,
        /// resets the tick counters, raises OnCreateArmies and BattleStart, and schedules the
        /// empty-enemy check.
        /// </summary>
        public void StartBattle()
        {
            if (_isBattleProgress)
            {
                return;
            }

            CancelInvoke("CameraMoveSmoothly");
            _cameraCtrl.ReleaseCamera();
            _uiCtrl.ShowTopUI(true, false);  //无尽新战斗直接开启
            _uiCtrl.MoveSkillIconsUI(true, false);
            _uiCtrl.StartBattle();
            _formsCtrl.FinishFormation();
            _isFreezeTimer = false;
            _isBattleProgress = true;

            _timeElapsed = 0;

            _cameraCtrl.OnBattleStart();

            _armyManager.StartBattle();

            _remainTime = _timeLimit;

            GameObject bsObj = Instantiate(BattleStartPrefab) as GameObject;
            bsObj.transform.position = new Vector3(0, 15, 0);
            Destroy(bsObj, 5);

            OpenCityGate(false);
            // The first tick arrives one second after the start, so the first second is counted
            // then.
            InvokeRepeating("BattleTimer", 1, 1);
            // -1 marks "not yet happened" for the retreat and completion ticks. DefeatRetreat and
            // OnBattleCompleted record the real ticks in live battles.
            TimeSinceBattleStart = 0;
            DefeatRetreatTime = -1;
            BattleCompleteTime = -1;
            RaiseOnCreateArmies(_armyManager.AliveArmies);
            RaiseOnBattleStart();
            StartCoroutine(isEnemyCardNull());
        }

        /// <summary>
        /// Half a second after the start, a battle without gate capture and with no blue armies is
        /// decided. Mingjiang_explore and Mingjiang_Juxianzhuang report a loss first; the victory
        /// call that follows then stops at OnBattleCompleted's progress guard. Every other mode
        /// wins.
        /// </summary>
        IEnumerator isEnemyCardNull()
        {

            yield return new WaitForSeconds(0.5f);

            if(_armyManager.BlueArmies.Count <= 0 && !SiegeEnable)
            {
                if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_explore ||
                    LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Mingjiang_Juxianzhuang)
                {
                    OnBattleCompleted(false, false, 0);
                }
                // With zero blue armies and siege off this is "0;0", which becomes
                // "<NoEnemies>,0;0" after the prefix.
                _winEnvir = _armyManager.BlueArmies.Count + ";" + (SiegeEnable?1:0);
                OnBattleCompleted(true, false, (int)BattleCondition.NoEnemies);  //战斗胜利
            }

        }

        IEnumerator delayStartAI()
        {


            yield return new WaitForSeconds(0.5f);
        }

        #endregion

        #region Battle End

        /// <summary>
        /// The single place a battle ends. On victory it prefixes the victory code to _winEnvir;
        /// this happens before any check below, so a call that returns early still changes it. It
        /// then ends the battle once: it records the tick and winner for live battles, raises
        /// BattleStop, and, outside test mode, stops the camera, armies and gestures before
        /// ShowFinally.
        /// </summary>
        public void OnBattleCompleted(bool isVictory, bool isReplay = false, int victoryCode = 0)
        {
            if (isVictory)
            {
                _winEnvir = victoryCode + "," + _winEnvir;
            }
            // In a replay scene only FixedUpdate's call, which passes isReplay as true, can end
            // the battle. Deaths, the timer and gate hits cannot override the recorded result.
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Replay && !isReplay)
            {
                return;
            }


            if (!isReplay)
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }

            //战斗结束，清空暂停状态，以便于回放时候控制
            BattleFieldUIController.isPause = false;
            if (!_isBattleProgress)
                return;

            _isBattleProgress = false;
            if (!isReplay)
            {
                // Saved only for live battles, so the recorded values are not overwritten while a
                // replay plays.
                BattleCompleteTime = TimeSinceBattleStart;
                IsRedVictory = isVictory;
            }

            RaiseOnBattleStop(isVictory, _armyManager.AliveArmies, LevelModel.CurrentLevel, SiegeEnable);

            // In test mode, listeners still get BattleStop, but the camera, armies and result
            // screens are left as they are.
            if (TestEnabled)
            {
                return;
            }
            _cameraCtrl.OnBattleStop();
            _armyManager.StopBattle(isVictory);
            Debug.Log("clear cache...");
            BattleFieldGestureBehaviour.StopService();
            StartCoroutine(ShowFinally(isVictory, LevelModel.CurrentLevel.BattleEnv.Goal, _armyManager));
            IsBattleCompleted = true;

        }

        /// <summary>
        /// Result sequence after a three-second pause. An endless victory moves the camera to the
        /// next wave; any other result plays the completion camera and hides the gate. It then
        /// hides the battle and replay UI, stores a battle record for eligible modes, and shows the
        /// "after" stories on victory before the result dialog or the endless handler.
        /// </summary>
        IEnumerator ShowFinally(bool isVictory, string showText, ArmyManager armyManager)
        {
            yield return new WaitForSeconds(3);
            if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe && isVictory)
                _cameraCtrl.OnEndlessNextWave();
            else
            {
                _cameraCtrl.OnBattleCompleted();
                OpenCityGate(true);
            }
            _uiCtrl.ShowBattleUI(false, false);
            if (UiCtrl4Replay != null)
                UiCtrl4Replay.Hide();

            //录制战报。这种模式不录制。跨服竞技，天下第一楼。战斗回顾录制
            if (ConfigSystem.isOpenReplay && LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay &&
                LevelModel.CurrentLevel.battleType != LevelModel.BattleType.GuardJianGe &&
                LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Shili)
            {
                string replayData = BattleRecord.StoreBattleRecord();
                //根据玩法上传不同的战斗回顾协议(有的玩法没有传递这个参数)
                if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Arena ||
                    LevelModel.CurrentLevel.battleType == LevelModel.BattleType.KuaFu ||
                    LevelModel.CurrentLevel.battleType == LevelModel.BattleType.MingRenTang
                )
                {
                    DataHelper.GetInstance().UploadBattleRecord(replayData, LevelModel.CurrentLevel.BattleId);
                }
            }

            {//故事检查
                // Stories play only after a victory. A loss goes straight to the endless handler
                // or the result dialog.
                if (isVictory)
                {
                    List<StoryBattleData> stories = StorySystem.getBattleStoriesByBattleTime(LevelModel.CurrentLevel.stories, StoryBattleData.BattleTime.After);
                    StoryBattleDialogCtrl.ShowStoryBattleDialog(stories, () =>
                    {
                        FinallyDialogCtrl._showText = showText;
                        if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
                        {
                            HandleEndLessNewBattleCompleted(isVictory, showText, armyManager);
                        }
                        else
                        {
                            FinallyDialogCtrl.Show(isVictory, showText, armyManager);
                        }
                    });
                }
                else if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
                {
                    HandleEndLessNewBattleCompleted(isVictory, showText, armyManager);
                }
                else
                {
                    FinallyDialogCtrl.Show(isVictory, showText, armyManager);
                }
            }
            

        }

        void ShowGuideScreen()
        {

        }

        #endregion

        #region About City

        /// <summary>
        /// Applies damage to a gate and shows a damage tip first. A blue target is the enemy
        /// castle: when its health drops to 0 or below (300 health and 500 damage gives 0 after the
        /// clamp) the gate is hidden and red wins by capture. A red target is the player's own
        /// camp: 0 health is a loss and the camera is told the gate fell. The result is then
        /// mirrored into that gate's SiegeManager.
        /// </summary>
        public void OnSiegeDamageInput(CardFaction targetFaction, int damage)
        {
            GameObject cityGate = _armyManager.GetCityGate(targetFaction);
            GetComponent<TipsQueue>().Enqueue(BattleTipType.NormalDamage, cityGate, damage, targetFaction);

            if (targetFaction == CardFaction.Blue)
            {
                _model.CastleHealth = _model.CastleHealth - damage;
                if (_model.CastleHealth <= 0)
                {
                    _model.CastleHealth = 0;
                    OpenCityGate(true);
                    // Target faction as an int, then ";0". OnBattleCompleted prefixes the
                    // CampCaptured code to it.
                    _winEnvir = (int)targetFaction + ";" + _model.CastleHealth;
                    OnBattleCompleted(true, false, (int)BattleCondition.CampCaptured);
                }

                SiegeManager tempSM = _model.SiegeArea.GetComponent<SiegeManager>();
                tempSM.HealthPoint = _model.CastleHealth;
            }
            else
            {
                _model.CampHealth = _model.CampHealth - damage;
                if (_model.CampHealth <= 0)
                {
                    _model.CampHealth = 0;
                    OpenCityGate(true);
                    _cameraCtrl.OnMyCityGateDestroied();
                    OnBattleCompleted(false, false, 0);  //没有条件直接判负
                }

                SiegeManager tempSM = _model.DefendArea.GetComponent<SiegeManager>();
                tempSM.HealthPoint = _model.CampHealth;
            }
        }

        /// <summary>
        /// Heals a gate by the raw amount and shows a recover tip. This method applies no upper
        /// bound before mirroring the new health into that gate's SiegeManager.
        /// </summary>
        public void OnSiegeRecoverInput(CardFaction targetFaction, int recover)
        {
            GameObject cityGate = _armyManager.GetCityGate(targetFaction);
            GetComponent<TipsQueue>().Enqueue(BattleTipType.Recover, cityGate, recover, targetFaction);

            if (targetFaction == CardFaction.Blue)
            {
                _model.CastleHealth = _model.CastleHealth + recover;
                SiegeManager tempSM = _model.SiegeArea.GetComponent<SiegeManager>();
                tempSM.HealthPoint = _model.CastleHealth;
            }
            else
            {
                _model.CampHealth = _model.CampHealth + recover;
                SiegeManager tempSM = _model.DefendArea.GetComponent<SiegeManager>();
                tempSM.HealthPoint = _model.CampHealth;
            }
        }

        #endregion

        #region Condition

        /// <summary>
        /// Given the seconds elapsed by BattleTimer. It returns in test mode or when there is no
        /// persist target. With a 60-second target the condition becomes true on the 61st tick and
        /// the win check runs; the check repeats on every later tick until the other conditions are
        /// met.
        /// </summary>
        public void OnTimeOver(int timeElasped)
        {
            if (TestEnabled)
                return;
            if (_winPersistTime <= 0)
                return;

            if (timeElasped > _winPersistTime)
            {
                _isWinPersist = true;
                StartCoroutine(CheckWinCondition());
            }
        }

        /// <summary>
        /// Wins only when the kill, repel and persist flags all hold; otherwise it ends
        /// immediately. On success it freezes the countdown and waits 2 s of scaled time, which is
        /// 4 real seconds under the 0.5 time scale set by kill or repel. Then _winEnvir becomes
        /// "1;1;1" and the AllConditions victory is reported.
        /// </summary>
        IEnumerator CheckWinCondition()
        {
            if (_isWinKill && _isWinRepel && _isWinPersist)
            {
                _isFreezeTimer = true;
                yield return new WaitForSeconds(2);
                _winEnvir = (_isWinKill ? 1 : 0) + ";" + (_isWinRepel ? 1 : 0) + ";" + (_isWinPersist ? 1 : 0);

                OnBattleCompleted(true, false, (int)BattleCondition.AllConditions);
            }
        }

        /// <summary>
        /// Starts a red retreat. In a live battle the tick is recorded so a replay can repeat the
        /// retreat on the same tick.
        /// </summary>
        public void DefeatRetreat()
        {
            if (LevelModel.CurrentLevel.battleType != LevelModel.BattleType.Replay)
            {
                DefeatRetreatTime = TimeSinceBattleStart;
            }

            StartCoroutine(DelayRetreat());
        }

        /// <summary>
        /// Copies the red list before the retreat so the manager works on a snapshot. A loss is
        /// reported three seconds later; in a replay that loss is ignored by OnBattleCompleted.
        /// </summary>
        IEnumerator DelayRetreat()
        {
            List<GameObject> retreatTargets = new List<GameObject>();  //目标更新
            retreatTargets.AddRange(_armyManager.RedArmies);

            _armyManager.DefeatRetreat(retreatTargets);
            yield return new WaitForSeconds(3);
            OnBattleCompleted(false, false, 0);
        }
        #endregion

        /// <summary>
        /// Subscribes to card, camera and endless-UI events while enabled. OnDisable removes them
        /// with new delegates, which works because delegates compare by target and method.
        /// </summary>
        private void OnEnable()
        {                      
            CardController.ArmyDead += new CardController.OnArmyDeadEventHandler(this.HandleCardControllerArmyDead);
            CardController.ArmyDamaged += new CardController.OnArmyDamagedEventHandler(this.HandleCardControllerArmyDamage);
            KGameCamera.WathcBlueArmies += new KGameCamera.OnWatchBlueArmiesHandler(this.HandleWathcBlueArmies);
            KGameCamera.WathcRedArmies += new KGameCamera.OnWatchRedArmiesHandler(this.HandleWathcRedArmies);
            KGameCamera.CameraReached += new KGameCamera.OnCameraReachedHandler(this.HandleCameraReached);
            EndlessNewBattleUICtrl.OnClickCard += new EndlessNewBattleUICtrl.OnClickCardHandler(this.HandleOnClickCard);
        }

        /// <summary>
        /// Endless-mode heal when a card is tapped. It returns false for an unknown pcId or a card
        /// at full health. Otherwise it heals by base × (1 + player level × factor); a base of 200
        /// at level 30 with factor 0.05 gives 500. The base is parsed with the current culture and
        /// the factor with the invariant culture, and parse failures throw.
        /// </summary>
        private bool HandleOnClickCard(int pcId)
        {
            GameObject go = _armyManager.GetArmyByPcId(pcId);
            if(go == null)
            {
                return false;
            }
            CardController cardController = go.GetComponent<CardController>();
            BattleCardModel cardModel = go.GetComponent<BattleCardModel>();
            if(cardModel.HealthPoint >= cardModel.MaxHealthPoint)
            {
                return false;
            }
            int healthRecover = int.Parse(ConfigSystem.GetInstance().GetParamByKey("EndlessNewHealthRecover"));
            float healthFactor = float.Parse(ConfigSystem.GetInstance().GetParamByKey("EndlessNewHealthRecoverFactor"), CultureInfo.InvariantCulture);
            int finalRecover = (int)(healthRecover * (1 + RoleData.Own().Lv * healthFactor));
            cardController.OnRecoverInput(finalRecover, false, false);
            return true;
        }


        /// <summary>
        /// Camera arrival ends AfterAdmission's second wait.
        /// </summary>
        private void HandleCameraReached()
        {
            _cameraReached = true;
        }

        private void HandleWathcRedArmies()
        {
            this._isAbleToWatchRedArmies = true;
        }

        private void HandleWathcBlueArmies()
        {
            this._isAbleToWatchBlueArmies = true;
        }

        private void HandleHeroIconControllerChecked(int faceIconId, bool isChecked)
        {
            if (!_isBattleProgress)
                return;

            if (!isChecked)
            {
                _cameraCtrl.ReleaseCamera();
                return;
            }

            List<GameObject> tempTargets = new List<GameObject>();
            _cameraCtrl.ReleaseCamera();
            tempTargets.Clear();
            GameObject go = _armyManager.GetArmyByFaceIconId(faceIconId);
            if (go != null)
            {
                tempTargets.Add(_armyManager.GetArmyByFaceIconId(faceIconId));
                _cameraCtrl.OnFocuseTarget(tempTargets);
            }
        }

        /// <summary>
        /// Reacts to each card death. A dead blue card whose CardID equals the kill target meets
        /// the kill condition, slows time to half, focuses the camera on a new object at the death
        /// spot and checks for a win. Then, if every red card is dead, the result is a loss, except
        /// that GuardJianGe waits until the substitute list is empty and Shili waits until no
        /// reinforcement is alive. Finally, if siege is off and every blue card is dead, the result
        /// depends on bossKilledBySelfWin.
        /// </summary>
        private void HandleCardControllerArmyDead(GameObject target, GameObject attacker)
        {
            BattleCardModel targetModel = target.GetComponent<BattleCardModel>();
            BattleCardModel attackerModel = attacker.GetComponent<BattleCardModel>();
            if (targetModel.CardID == _winKillId && targetModel.Faction == CardFaction.Blue)
            {
                _isWinKill = true;
                Time.timeScale = 0.5f;
                GameObject deadReplace = new GameObject("deadReplace");
                deadReplace.transform.position = target.transform.position;
                _cameraCtrl.OnFocuseTarget(deadReplace);	
                StartCoroutine(CheckWinCondition());
            }

            if (_armyManager.IsAllDead(CardFaction.Red))
            {
                if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)  //无尽新
                {
                    EndlessNewBattleUICtrl ctrlEndless = EndlessNewBattleUICtrl.Inst;
                    if (ctrlEndless != null)
                    {
                        if (ctrlEndless.battleTibuList.Count <= 0)
                        {  //替补空了才判负
                            OnBattleCompleted(false, false, 0);
                        }
                    }
                    else
                    {
                        OnBattleCompleted(false, false, 0);
                    }
                }
                else if(LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Shili)
                {
                    if(!BattleHelperShili.inst.HasYuanjunLive(true))
                        OnBattleCompleted(false, false, 0);
                }
                else
                    OnBattleCompleted(false, false, 0);
            }

            bool isBlueAllDead = _armyManager.IsAllDead(CardFaction.Blue);
            // With gate capture on, wiping out blue does not end the battle here; the gate must
            // still fall through OnSiegeDamageInput.
            if (!SiegeEnable && isBlueAllDead)
            {
                if (!_uiCtrl.bossKilledBySelfWin)
                {
                    OnBattleCompleted(false, false, 0);
                }
                else
                {
                    _winEnvir = (SiegeEnable ? 1 : 0) + ";" + (isBlueAllDead ? 1 : 0);
                    OnBattleCompleted(true, false, (int)BattleCondition.BlueAllDead);
                }
            }
        }
    
        /// <summary>
        /// Watches damage for the repel condition. Red victims are ignored. When the blue repel
        /// target drops below 25% of its maximum health (under 2500 of 10000) the condition is met,
        /// time slows to half, every blue army retreats, the camera focuses on the target and the
        /// win check runs. Later hits repeat this branch, and OnBattleCompleted's guard ignores
        /// them once the battle is over.
        /// </summary>
        private void HandleCardControllerArmyDamage(GameObject victim, GameObject attacker, int damage, DamageType type)
        {
            BattleCardModel victimModel = victim.GetComponent<BattleCardModel>();
            if (victimModel.Faction == CardFaction.Red)
                return;  //击退为攻方。

            //击退胜利才会有
            if (victimModel.CardID == _winRepelId)
            {
                if (victimModel.HealthPoint < victimModel.MaxHealthPoint * kRepelPercentage)  //小于血量下限
                {
                    _isWinRepel = true;
                    Time.timeScale = 0.5f;
                    _armyManager.DefeatRetreat(_armyManager.BlueArmies);
                    _cameraCtrl.OnFocuseTarget(victim);
                    StartCoroutine(CheckWinCondition());
                }
            }
        }

        /// <summary>
        /// Endless bookkeeping after a wave. It advances the endless data and writes each red
        /// card's state back: cards on the dead list become dead, and every other red card becomes
        /// dead at 0 health or keeps its health and stays deployed. A loss closes the endless UI
        /// and shows the result dialog. A win loads the next enemies; when there are none it shows
        /// the result dialog, otherwise it updates the level's enemies and name and restarts the
        /// battle.
        /// </summary>
        private void HandleEndLessNewBattleCompleted(bool isVictory, string showText, ArmyManager armyManager)
        {
            //根据战斗胜利失败条件和部队活着的结果，判定该部队的active属性和HP属性是否更新
            EndLessNewData endLessData = LevelModel.CurrentLevel.endlessNewData;
            // The endless data moves to the next battle before the result is checked, on a loss as
            // well as a win.
            endLessData.MoveNextBattle();
            if(EndlessNewBattleUICtrl.Inst != null)
                EndlessNewBattleUICtrl.Inst.countdownCtrl.defenseorBossGameObject.SetActive(false);

            #region 先检查胜负 后续要把更新战场数据独立//必须放在destroy前面，因为要读取部队信息
            for(int i = 0; i < _armyManager.RedArmyDeadList.Count; i++)
            {
                GameObject armyGo = _armyManager.RedArmyDeadList[i];
                BattleCardModel cardModel = armyGo.GetComponent<BattleCardModel>();
                EndLessCardData cardData = endLessData.GetCardDataByPcid(cardModel.PcId);
                if(cardData != null && cardData.isChuZhan)
                {
                    cardData.isChuZhan = false;   //不上战场
                    cardData.cardState = EndLessCardState.dead;  //死亡了
                    cardData.cardHp = 0;  //死亡了
                }
            }

            for (int i = 0; i < _armyManager.RedArmies.Count; i++)
            {
                GameObject armyGo = _armyManager.RedArmies[i];
                var cardModel = armyGo.GetComponent<BattleCardModel>();
                EndLessCardData cardData = endLessData.GetCardDataByPcid(cardModel.PcId);
                if (cardData != null)
                {
                    // A card still in the red army list with exactly 0 health is recorded as dead
                    // and taken off the field.
                    if (cardModel.HealthPoint == 0)
                    {
                        cardData.isChuZhan = false;   //下阵
                        cardData.cardState = EndLessCardState.dead;  //死亡
                        cardData.cardHp = 0;
                    }
                    else
                    {
                        cardData.cardHp = cardModel.HealthPoint;
                        cardData.isChuZhan = true;
                        cardData.cardState = EndLessCardState.none;  //取消死亡效果
                    }
                }
                else
                {
                    Debug.LogError("No such card in endless new data tibu list.");
                }
            }
            #endregion

            #region 战败相关
            if (!isVictory)
            {
                if(EndlessNewBattleUICtrl.Inst != null)
                    EndlessNewBattleUICtrl.Inst.destroySelf();
                FinallyDialogCtrl.Show(isVictory, showText, armyManager);  
                return;
            }
            #endregion

            #region 战斗数据准备
            //下个关卡的参数设置到LevelModel
    
            if(LevelModel.CurrentLevel.endlessNewData == null)
                return;
            CardGroupModel groupLatterToSet = null;
            // Returns the next wave's cards and fills the group through ref. A null list means the
            // run has no further waves.
            List<CardModel> cardltrList = LevelModel.CurrentLevel.endlessNewData.GetCurrentEnemies(ref groupLatterToSet);
            LevelModel.CurrentLevel.BattleEnv.enemyGroup = groupLatterToSet;

            if(cardltrList == null)  //没有下一场了
            {
                if(EndlessNewBattleUICtrl.Inst != null)
                    EndlessNewBattleUICtrl.Inst.destroySelf();
                FinallyDialogCtrl.Show(isVictory, showText, armyManager);
            }else{
                // The next wave's cards replace the environment list, which the next
                // InitNormalBattle reads when RestartBattle calls Start.
                LevelModel.CurrentLevel.BattleEnv.lstEnvironmentCard = cardltrList;  //参数替换成新的挑战场
                LevelModel.CurrentLevel.Name = LevelModel.CurrentLevel.endlessNewData.GetCurrentLevelName();

                if(EndlessNewBattleUICtrl.Inst != null)
                    EndlessNewBattleUICtrl.Inst.destroySelf();

                //销毁一场。
                RestartBattle();
            }
            #endregion
        }
    
        /// <summary>
        /// Removes the subscriptions that OnEnable added, so a disabled or destroyed controller no
        /// longer receives card, camera or endless-UI events.
        /// </summary>
        private void OnDisable()
        {            
            CardController.ArmyDead -= new CardController.OnArmyDeadEventHandler(this.HandleCardControllerArmyDead);
            CardController.ArmyDamaged -= new CardController.OnArmyDamagedEventHandler(this.HandleCardControllerArmyDamage);
            KGameCamera.WathcBlueArmies -= new KGameCamera.OnWatchBlueArmiesHandler(this.HandleWathcBlueArmies);
            KGameCamera.WathcRedArmies -= new KGameCamera.OnWatchRedArmiesHandler(this.HandleWathcRedArmies);
            KGameCamera.CameraReached -= new KGameCamera.OnCameraReachedHandler(this.HandleCameraReached);
            EndlessNewBattleUICtrl.OnClickCard -= new EndlessNewBattleUICtrl.OnClickCardHandler(this.HandleOnClickCard);
        }

        /// <summary>
        /// Each Raise helper invokes its static event only when it has subscribers. They are
        /// protected virtual, so a subclass can change how a notification is sent.
        /// </summary>
        protected virtual void RaiseOnBeforeBattle()
        {
            if (BeforeBattle != null)
            {
                BeforeBattle();
            }
        }

        protected virtual void RaiseOnCreateArmies(List<GameObject> armies)
        {
            if (OnCreateArmies != null)
            {
                OnCreateArmies(armies);
            }
        }

        protected virtual void RaiseOnBattleStart()
        {
            if (BattleStart != null)
            {
                BattleStart();
            }
        }

        protected virtual void RaiseOnBattleStop(bool isVictory, List<GameObject> armies, LevelModel level, bool siegeEnabel)
        {
            if (BattleStop != null)
            {
                BattleStop(isVictory, armies, level, siegeEnabel);
            }
        }
        /// <summary>
        /// 战斗打到多少秒了
        /// </summary>
        public static int TimeSinceBattleStart = 0;
        /// <summary>
        /// 战败溃逃的时刻 （回放禁止修改）
        /// </summary>
        public static int DefeatRetreatTime = -1;
        /// <summary>
        /// 战斗结束时候的结算时刻
        /// </summary>
        public static int BattleCompleteTime = -1;
        /// <summary>
        /// ai停止，不在播报手势或接收手势引起战斗结束的条件
        /// </summary>
        public static bool IsBattleCompleted = false;
        /// <summary>
        /// 战斗是否红方胜利。
        /// </summary>
        public static bool IsRedVictory = false;
        /// <summary>
        /// True means met or not used. CheckWinCondition needs all three before it reports a
        /// victory.
        /// </summary>
        private bool _isWinKill = false;
        private bool _isWinRepel = false;
        private bool _isWinPersist = false;

        /// <summary>
        /// Set by the KGameCamera watch events. InitCards waits for the blue flag before admitting
        /// blue cards and for the red flag before admitting red cards.
        /// </summary>
        private bool _isAbleToWatchRedArmies = false;
        private bool _isAbleToWatchBlueArmies = false;
    }
}
