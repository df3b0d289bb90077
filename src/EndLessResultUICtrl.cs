/*
 * Controls the endless-mode door selection screen. Show replaces any earlier instance with a fresh
 * prefab copy. Init then requests the door data from the server, and Init(bool) records whether
 * the screen came from battle, plays the drop-in animation in that case and shows the dialog. Each
 * door button records its DoorType and starts a battle built from the matching loaded model. The
 * static doorType and isInBattle outlive the instance, and GetInstance is null until Show has run.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class EndLessResultUICtrl : BaseUICtrl
{

    public enum DoorType
    {
        sheng = 1,
        si = 2,
        shang = 3
    }

    public GameObject btnDoor1;

    public GameObject btnDoor2;

    public GameObject btnDoor3;

    public GameObject btnShiQiJC;

    public GameObject btnBack;

    public GameObject goBack;

    public Transform btnSwitchGroupAnchor;

    public GameObject goContent;

    RoleData roledata;
    static EndLessResultUICtrl _instance;
    public static DoorType doorType;
    /// <summary>
    /// Set from the isAnimation flag of Show; it decides where the back control leads.
    /// </summary>
    static bool isInBattle = false;

    EndLessResultUIModel Model
    {
        get
        {
            return (EndLessResultUIModel)GetModel();
        }
    }

    // Use this for initialization
    void Awake()
    {
        SceneManager.GetInstance().AddForwardDestroy(this.gameObject);

        base.Awake();
        roledata = RoleData.Own();
    }

    // Use this for initialization
    void Start()
    {

        base.Start();
        UIEventListener.Get(btnDoor1).onClick = OnBtnOnClickShengDoor;
        UIEventListener.Get(btnDoor2).onClick = OnBtnOnClickSiDoor;
        UIEventListener.Get(btnDoor3).onClick = OnBtnOnClickShangDoor;
        UIEventListener.Get(btnShiQiJC).onClick = OnBtnOnClickShiQiJC;
        UIEventListener.Get(btnBack).onClick = OnBtnOnClickBack;
        UIEventListener.Get(goBack).onClick = OnGoBack;
        SwitchCardGroupCtrl.Show(btnSwitchGroupAnchor, 210, Vector3.zero, "Default", SwitchCardGroupType.None, null);
    }

    public static EndLessResultUICtrl GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// Subscribes while enabled and unsubscribes in OnDisable; the removal works because delegates
    /// for the same method on the same object compare equal.
    /// </summary>
    public void OnEnable()
    {
        SceneManager.onWillReturnScene += new SceneManager.OnWillReturnScene(OnWillReturnScene);
    }

    public void OnDisable()
    {
        SceneManager.onWillReturnScene -= new SceneManager.OnWillReturnScene(OnWillReturnScene);
    }

    public static void Show(GameObject parterGameObject, bool isAnimation)
    {
        // Any previous instance is destroyed first, so only one copy of the screen exists.
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
        GameObject gog = Instantiate(Resources.Load("ScenePrefabs/map/EndLessResult")) as GameObject;
        GameObject parent = parterGameObject;
        UIHelper.AddChild(parent, gog);
        _instance = gog.GetComponent<EndLessResultUICtrl>();
        // Init() must come first, because it sets the static difficulty tier that the request
        // callback reads when it builds the door models.
        _instance.Init();
        _instance.Init(isAnimation);
    }

    void ShowDialog(bool isShowLife)
    {
        Model.Show(isShowLife);
    }

    void Init()
    {
        EndLessResultUIModel.Init();
        RoleData role = RoleData.Own();
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("player_level", role.Lv);
        param.Add("type", (int)EndLessUICtrl.EndLessModel);
        // The request is asynchronous, so the door models exist only after this callback runs; a
        // door click before that finds LstEndLessModel unset.
        DataHelper.GetInstance().SendDataAsync(4, 411, param, false, (m, s, rst) =>
        {
            Debug.Log("获取数据");
            Model.GetEndLessModel(rst);
        }, null);
    }

    void Init(bool isAnimation)
    {
        isInBattle = isAnimation;
        if (isAnimation)
        {
            goBack.SetActive(false);
            StartCoroutine(PlayShowAnim());
        }
        _instance.ShowDialog(isAnimation);
    }
    /// <summary>
    /// Marks the return as a back navigation and destroys this screen; returns false to the scene
    /// manager.
    /// </summary>
    public bool OnWillReturnScene()
    {
        BaseController.IsBack = true;
        Destroy(gameObject);
        return false;
    }

    IEnumerator PlayShowAnim()
    {
        // Starts the content 768 units up and drops it to the origin over one second with a
        // bounce; OnFinished then reveals the back button.
        goContent.transform.localPosition = new Vector3(0, 768, 0);
        TweenPosition tween = TweenPosition.Begin(goContent, 1f, Vector3.zero);
        tween.onFinished += OnFinished;
        tween.method = UITweener.Method.BounceIn;
        tween.style = UITweener.Style.Once;
        yield return 0;
    }

    void OnFinished(UITweener tween)
    {
        tween.onFinished -= OnFinished;
        btnBack.SetActive(true);
    }

    void OnBtnOnClickShengDoor(GameObject goEnevt)
    {
        doorType = DoorType.sheng;
        StartBattle();
    }

    void OnBtnOnClickSiDoor(GameObject goEnevt)
    {
        doorType = DoorType.si;
        StartBattle();
    }

    void OnBtnOnClickShangDoor(GameObject goEnevt)
    {
        doorType = DoorType.shang;
        StartBattle();
    }

    void OnBtnOnClickShiQiJC(GameObject goEnevt)
    {
        MoraleBonusDialogCtrl.Show();
    }

    /// <summary>
    /// Coming from battle, the back control reloads the map like the back button; otherwise it just
    /// closes this screen.
    /// </summary>
    void OnGoBack(GameObject goEvent)
    {
        if (isInBattle)
        {
            OnBtnOnClickBack(goEvent);
        }
        else
        {
            OnWillReturnScene();
        }
    }

    void OnBtnOnClickBack(GameObject goEnevt)
    {
        // Restores normal time speed before showing the loading screen and returning to the map.
        Time.timeScale = 1;
        FullLoadingCtrl.ShowLoading(() =>
        {
            ChapterController.RefreshAndGotoMap(false);
        });
    }

    public static void RefreshData()
    {
        Common.SafeCall(() =>
        {
            GetInstance().Model.RefreshData();
        });
    }

    void StartBattle()
    {
        if (roledata.endlessLife <= 0)//已无车卒可用
        {
            AlertManager.ShowMini(Strings._(Strings.NoTiaoZhanChance));
            return;
        }

        // Door values 1 to 3 map to model indexes 0 to 2. The chosen level's environment is filled
        // from that model's cards, and the level is entered as a BaMenJinSuo battle.
        int index = (int)doorType - 1;
        LevelModel lModel = Model.LstEndLessModel[index].level;

        BattleEnvModel battleEnv = new BattleEnvModel();
        battleEnv.Goal = Strings._(Strings.goal);                                                       //目标
        battleEnv.Win_Kill = 65535;                                               //目标数值
        battleEnv.lstEnvironmentCard = Model.LstEndLessModel[index].LstCardModel;                     //卡牌列表
        battleEnv.lstEnvironmentNpcs = null;
        lModel.BattleEnv = battleEnv;
        lModel.battleType = LevelModel.BattleType.BaMenJinSuo;

        EnterBattleHelper.EnterBattle(lModel, false, true, false);
    }

}
