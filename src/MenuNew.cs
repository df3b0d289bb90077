/*
 * Drives an options menu with a system page of navigation buttons and a settings page of paired
 * on/off checkboxes for music, sound effects, battle effects, skill pause, one-tap camp upgrade
 * and battle view angle. Awake translates labels, looks up child objects and wires click handlers.
 * OnEnable then re-reads the current settings into the checkboxes each time the menu appears, and
 * Start hides several buttons. Each wired settings handler writes one value to SoundSystem,
 * BattleSystem or CampCtrl and does not touch the checkboxes, so the checked state is set from
 * code only by InitMenu and InitSetting.
 */
using UnityEngine;

public class MenuNew : MonoBehaviour {
    #region 按钮

    public GameObject btnDebugClearCache;
    public GameObject btnSetpx;
    public GameObject btnReplay;

    public GameObject btnGuanWang;
    public GameObject btnGameBlog;
    public UILabel btnGuanWangLabel;
    public UILabel btnGameBloglabel;

    private GameObject goCbSetting;
    private GameObject goCbSystem;
    /// <summary>
    /// Can be assigned in the inspector; when left null, InitSystem and InitSetting look them up
    /// under Center-Anchor/Content.
    /// </summary>
    public GameObject goSetting;
    public GameObject goSystem;
    private GameObject goContent;


    private GameObject goBtnCardBook;
    private GameObject goBtnManual;
    private GameObject goBtnMail;
    public GameObject goBtnUserManager;
    private GameObject goBtnWe;
    public GameObject goGameEffectOff;
    public GameObject goGameEffectOn;
    public GameObject goGameMusicOff;
    public GameObject goGameMusicOn;
    public GameObject goGameSoundOff;
    public GameObject goGameSoundOn;

    /// <summary>
    /// Fetched in InitMenu on every enable; the music and sound handlers read it and rely on that
    /// having happened first.
    /// </summary>
    private SoundSystem soundSystem;

    private GameObject goAboutNew;
    private GameObject goCenterAnchor;

    /// <summary>
    /// Radio pair for the battle view angle: InitSetting checks the box matching
    /// BattleSystem.viewPoint, and the click handlers write the chosen value back.
    /// </summary>
    public GameObject cbViewCeShi;
    public GameObject cbViewFuShi;
   
    // 战斗中的"技能暂停开关"
    public GameObject goGameSkillPauseOff;
    public GameObject goGameSkillPauseOn;
    //君主一键升级开关
    public GameObject goGameCampUpAllOff;
    public GameObject goGameCampUpAllOn;


    /// <summary>
    /// Each of these two arrays holds two labels, index 0 for the first option and index 1 for the
    /// second, filled from OnOrOff2 and OnOrOff3 in Awake.
    /// </summary>
    public UILabel[] ZhanDouShiJiao;  //战斗视角
    public UILabel[] JunGongSpeed;  //君主一键升级
    public UILabel[] generalON;    //技能演出
    public UILabel[] generalOFF;

    public UILabel logOut;  //退出登陆
    public UILabel userManage;  //帐号管理
    public UILabel resolution;  //分辨率
    public UILabel btnReplayLabel;

    #endregion

    private void Awake()
    {
        // Labels are filled once here from the Strings table.
        logOut.text = Strings._(Strings.LoginOut);
        userManage.text = Strings._(Strings.UserManage);
        resolution.text = Strings._(Strings.Resolutions);
        //-----------【设置项】翻译-----------
        btnReplayLabel.text = Strings._(Strings.ReplayBtnLable);
        ZhanDouShiJiao[0].text = Strings._(Strings.OnOrOff2[0]);
        ZhanDouShiJiao[1].text = Strings._(Strings.OnOrOff2[1]);
        JunGongSpeed[0].text = Strings._(Strings.OnOrOff3[0]);
        JunGongSpeed[1].text = Strings._(Strings.OnOrOff3[1]);

        // generalON and generalOFF are walked together using generalON's length, so generalOFF
        // needs at least as many entries.
        for (int i = 0; i < generalON.Length; i++)
        {
            generalON[i].text = Strings._(Strings.OnOrOff[0]);
            generalOFF[i].text = Strings._(Strings.OnOrOff[1]);
        }
        //-----------【设置项】-----------
        goContent = transform.Find("Center-Anchor/Content").gameObject;
        goAboutNew = transform.Find("AboutNew").gameObject;
        goCenterAnchor = transform.Find("Center-Anchor").gameObject;

        #region 初始化系统
        // InitSystem must run before the listener wiring below because it assigns goBtnCardBook,
        // goBtnManual, goBtnMail and goBtnWe; InitSetting also resolves goSetting and syncs the
        // view-angle boxes.
        InitSystem();
        #endregion 
        #region 初始化设置

        InitSetting();
        #endregion

        //-----------【回调方法】及【实现】-----------
        UIEventListener.Get(goAboutNew).onClick = this.OnclickAbout;

        // Assigning onClick replaces any handler already on that object rather than adding
        // another.
        UIEventListener.Get(goBtnCardBook).onClick = this.OnclickCardBook;
        UIEventListener.Get(goBtnManual).onClick = this.OnclickManual;
        UIEventListener.Get(goBtnMail).onClick = this.OnclickBtnMail;
        UIEventListener.Get(goBtnWe).onClick = this.OnclickWe;
        UIEventListener.Get(goGameMusicOff).onClick = this.OnclickGameMusicOff;
        UIEventListener.Get(goGameMusicOn).onClick = this.OnclickGameMusicOn;
        UIEventListener.Get(goGameSoundOff).onClick = this.OnclickGameSoundOff;
        UIEventListener.Get(goGameSoundOn).onClick = this.OnclickGameSoundOn;
        UIEventListener.Get(goGameEffectOff).onClick = this.OnclickGameEffectOff;
        UIEventListener.Get(goGameEffectOn).onClick = this.OnclickGameEffectOn;

        UIEventListener.Get(cbViewCeShi).onClick = this.OnclickCbViewCeShi;
        UIEventListener.Get(cbViewFuShi).onClick = this.OnclickCbViewFuShi;

        UIEventListener.Get(goGameSkillPauseOff).onClick = this.OnclickSkillPauseOff;
        UIEventListener.Get(goGameSkillPauseOn).onClick = this.OnclickSkillPauseOn;

        UIEventListener.Get(goGameCampUpAllOff).onClick = this.OnclickCampUpAllOff;
        UIEventListener.Get(goGameCampUpAllOn).onClick = this.OnclickCampUpAllOn;

        // The cache-clearing button appears only when an App instance exists and its isDebugOpen
        // flag is set.
        btnDebugClearCache.SetActive(App.GetInstance() != null && App.GetInstance().isDebugOpen);
        // The account-management button follows a flag held on LogonBase.inst.
        goBtnUserManager.SetActive(LogonBase.inst.showUserCenterInMenu);
    }

    private void OnEnable()
    {
        // Runs on every enable, so the checkboxes pick up settings changed elsewhere since the
        // menu was last shown.
        InitMenu();
    }

    private void Start()
    {
        // Start runs after Awake and the first OnEnable, so these buttons end up hidden whatever
        // their state in the scene.
        btnSetpx.SetActive(false);
        btnReplay.SetActive(false);

        btnGuanWang.SetActive(false);
        btnGameBlog.SetActive(false);


    }

    /// <summary>
    /// Sets each on/off pair so that exactly one box is checked, mirroring SoundSystem's music and
    /// effect flags, BattleSystem.GameEffectCtrl and SkillPause, and CampCtrl.CanUpAll; for
    /// example, with background music disabled, goGameMusicOff is checked and goGameMusicOn
    /// cleared.
    /// </summary>
    private void InitMenu()
    {
        soundSystem = SoundSystem.GetInstance();
        if (soundSystem.IsEnableBackgroundMusic)
        {
            goGameMusicOn.GetComponent<UICheckbox>().isChecked = true;
            goGameMusicOff.GetComponent<UICheckbox>().isChecked = false;
        }
        else
        {
            goGameMusicOn.GetComponent<UICheckbox>().isChecked = false;
            goGameMusicOff.GetComponent<UICheckbox>().isChecked = true;
        }
        if (soundSystem.IsEnableSoundEffect)
        {
            goGameSoundOn.GetComponent<UICheckbox>().isChecked = true;
            goGameSoundOff.GetComponent<UICheckbox>().isChecked = false;
        }
        else
        {
            goGameSoundOn.GetComponent<UICheckbox>().isChecked = false;
            goGameSoundOff.GetComponent<UICheckbox>().isChecked = true;
        }

        goGameEffectOn.GetComponent<UICheckbox>().isChecked = BattleSystem.GameEffectCtrl;
        goGameEffectOff.GetComponent<UICheckbox>().isChecked = !BattleSystem.GameEffectCtrl;

        goGameSkillPauseOn.GetComponent<UICheckbox>().isChecked = BattleSystem.SkillPause;
        goGameSkillPauseOff.GetComponent<UICheckbox>().isChecked = !BattleSystem.SkillPause;

        goGameCampUpAllOn.GetComponent<UICheckbox>().isChecked = CampCtrl.CanUpAll;
        goGameCampUpAllOff.GetComponent<UICheckbox>().isChecked = !CampCtrl.CanUpAll;


    }

    /// <summary>
    /// Resolves the four system-page buttons under goSystem; Awake attaches click handlers to them
    /// right afterwards.
    /// </summary>
    private void InitSystem()
    {
        if (goSystem == null)
        {
            goSystem = transform.Find("Center-Anchor/Content/System").gameObject;
        }
        goBtnCardBook = goSystem.transform.Find("Other/BtnCardBook").gameObject;
        goBtnManual = goSystem.transform.Find("Other/BtnManual").gameObject;
        goBtnMail = goSystem.transform.Find("Other/BtnMail").gameObject;
        goBtnWe = goSystem.transform.Find("User/BtnWe").gameObject;

    }
    /// <summary>
    /// Checks the view-angle box matching BattleSystem.viewPoint; a viewPoint other than CeShi or
    /// FuShi leaves both boxes as they were.
    /// </summary>
    private void InitSetting()
    {
        if (goSetting == null)
        {
            goSetting = transform.Find("Center-Anchor/Content/Setting").gameObject;
        }

        switch (BattleSystem.viewPoint)
        {
            case BattleSystem.ViewPoint.CeShi:
                cbViewCeShi.GetComponent<UICheckbox>().isChecked = true;
                cbViewFuShi.GetComponent<UICheckbox>().isChecked = false;
                break;
            case BattleSystem.ViewPoint.FuShi:
                cbViewCeShi.GetComponent<UICheckbox>().isChecked = false;
                cbViewFuShi.GetComponent<UICheckbox>().isChecked = true;
                break;
        }
    }

    #region 回调方法
    private void OnclickCbSetting(GameObject goEvent)
    {
        UIHelper.SetActive(goContent, "Setting", true);
        UIHelper.SetActive(goContent, "System", false);
        InitSetting();
    }

    /// <summary>
    /// Closes the about view by hiding the clicked object and showing Center-Anchor again, undoing
    /// OnclickWe.
    /// </summary>
    private void OnclickAbout(GameObject go)
    {
        goCenterAnchor.SetActive(true);

        go.SetActive(false);
    }

    private void OnclickCbSystem(GameObject goEvent)
    {
        goSystem.SetActive(true);
        goSetting.SetActive(false);
    }

    private void OnclickCardBook(GameObject goEvent)
    {
        App.Forward(Scenes.CardHandBook);
    }

    private void OnclickManual(GameObject goEvent)
    {
        Debug.LogError("???");
    }

    private void OnclickBtnMail(GameObject go)
    {
        App.Forward(Scenes.MailBox);
    }

    private void OnclickLoginOut()
    {
        SceneManager.GetInstance().BackToLogonScene();
    }

    private void OnclickUserManage(GameObject goEvent)
    {
        LogonBase.inst.ShowUserCenter3rd();
    }

    /// <summary>
    /// Swaps the main content for the about view; OnclickAbout swaps back.
    /// </summary>
    private void OnclickWe(GameObject goEvent)
    {
        goCenterAnchor.SetActive(false);
        goAboutNew.SetActive(true);
    }

    private void OnClickPxSet()
    {
        PxSetting.ShowPxSetting();
    }

    private void OnClickReplay(GameObject go)
    {
        App.Forward(Scenes.ReplayList);
    }

    /// <summary>
    /// The choice lives only in the static BattleSystem.viewPoint, which InitSetting reads back the
    /// next time it runs.
    /// </summary>
    private void OnclickCbViewCeShi(GameObject go)
    {
        BattleSystem.viewPoint = BattleSystem.ViewPoint.CeShi;
    }

    private void OnclickCbViewFuShi(GameObject go)
    {
        BattleSystem.viewPoint = BattleSystem.ViewPoint.FuShi;
    }

    private void OnClickBattleViewSide(GameObject goEvent)
    {
    }

    private void OnClickBattleViewFace(GameObject goEvent)
    {
    }

    private void OnclickGameEffectOff(GameObject goEvent)
    {
        BattleSystem.GameEffectCtrl = false;
    }

    private void OnclickGameEffectOn(GameObject goEvent)
    {
        BattleSystem.GameEffectCtrl = true;
    }

    /// <summary>
    /// RefreshSoundSwitch is called after changing the flag so SoundSystem applies the new setting.
    /// </summary>
    private void OnclickGameMusicOff(GameObject goEvent)
    {
        soundSystem.IsEnableBackgroundMusic = false;
        soundSystem.RefreshSoundSwitch();
    }

    private void OnclickGameMusicOn(GameObject goEvent)
    {
        soundSystem.IsEnableBackgroundMusic = true;
        soundSystem.RefreshSoundSwitch();
        Debug.LogError("OnclickGameMusicOn");
    }

    private void OnclickGameSoundOff(GameObject goEvent)
    {
        soundSystem.IsEnableSoundEffect = false;
        soundSystem.RefreshSoundSwitch();
    }

    private void OnclickGameSoundOn(GameObject goEvent)
    {
        soundSystem.IsEnableSoundEffect = true;
        soundSystem.RefreshSoundSwitch();
    }

    /// <summary>
    /// Called when the game skill pause on.
    /// </summary>
    /// <param name="goEvent">Go event.</param>
    private void OnclickSkillPauseOn(GameObject goEvent)
    {
        BattleSystem.SkillPause = true;
    }

    /// <summary>
    /// Called when the game skill pause off.
    /// </summary>
    /// <param name="goEvent">Go event.</param>
    private void OnclickSkillPauseOff(GameObject goEvent)
    {
        BattleSystem.SkillPause = false;
    }

    //君主一键升级开关的打开方法 
    private void OnclickCampUpAllOn(GameObject goEvent)
    {
        CampCtrl.CanUpAll = true;
    }
    //君主一键升级开关的关闭方法
    private void OnclickCampUpAllOff(GameObject goEvent)
    {
        CampCtrl.CanUpAll = false;
    }

    /// <summary>
    /// Caching.CleanCache deletes Unity's cached asset bundle downloads.
    /// </summary>
    private void OnClickClearWWWCache()
    {
        UnityEngine.Caching.CleanCache();
    }

    /// <summary>
    /// Opens the external page in the system browser through Application.OpenURL.
    /// </summary>
    private void OnClickGuanWang() {
        Application.OpenURL("http://www.portal.example/Home/index.html");
    }

    private void OnClickGameBlog() {
        Application.OpenURL("http://bbs.portal.example/forum.php");
    }


    #endregion

    private void Update()
    {

    }

}
