/*
 * Drives the level-info dialog. A lazily created static instance is built from a prefab frame. A
 * click on a level or copy button sends a request for the level's info, and the reply fills
 * CityInfoDialogModel and also drives this controller's rendering of enemy cards, stars and count
 * buttons. Most steps fork on ChapterController.typeOfModel: chapter levels show stars and sweep
 * buttons, while copy levels show a texture and copy battle counts. Click handlers check
 * LevelModel.CurrentLevel and RoleData before entering a battle, starting a sweep through
 * SweepDialogCtrl or paying for a reset, and a successful reset re-renders the counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CityInfoDialogCtrl : BaseUICtrl
{

    /// <summary>
    /// Parent of the enemy card grid. EnemyArmyInfo clears its children before each render, so
    /// repeated replies don't stack grids.
    /// </summary>
    public GameObject enemyCardsAnchor;



    public GameObject award;
   
    /// <summary>
    /// Buttons are addressed by position. Index 0 is battle and 1 is reset, shown instead of battle
    /// when no battles remain. Index 2 is the single sweep and 3 the five-time sweep. Index 4 holds
    /// the explore count and 5 the copy refresh count. Reordering the array changes which button
    /// each method touches.
    /// </summary>
    public GameObject[] btns;

    /// <summary>
    /// One icon is switched on per earned star, indexed from 0, so the array needs as many entries
    /// as LevelState.Stars can reach.
    /// </summary>
    public GameObject[] stars;

    public UILabel LiangCao;

    public GameObject btnSaoDang;//扫荡按钮

    public GameObject saoDangTitle;

    public GameObject rightContect;

    public GameObject copyTexture;

    public GameObject glAwards;//副本剩余按钮

    public GameObject btnBattle;

    /// <summary>
    /// Battle, sweep and close clicks check this gate and only show a wait message while it is
    /// false. This class only ever assigns true to it.
    /// </summary>
    public bool isCanClickSweep = true;

    public CommonDialogFrameCtrl frameCtrl;

    public GameObject enerybg;

    /// <summary>
    /// Overlays that SetButton shows while the matching sweep button (index 2 or 3) is greyed out.
    /// </summary>
    public GameObject bgSaoDang;
    public GameObject bgSaoDangX5;

    public GameObject LiuYanBtn;

    public GameObject ShortBuyBtn;

    /// <summary>
    /// True until the first sweep. The first Sweep call opens SweepDialogCtrl through Show, and
    /// later calls reuse its instance.
    /// </summary>
    bool isFirst = true;

    /// <summary>
    /// Current refresh price. It is read from refresh_cast in the info reply and replaced with
    /// yuanbao_cost after a successful reset. OnClickChongZhi and OnClickGouMai both compare it
    /// with RoleData.Own().YuanBao.
    /// </summary>
    private int _cost;

    public Transform switchGroupAnchor;

    private bool _hasBeginBattle;

    public UILabel[] labels;

    /// <summary>
    /// Own role data, taken in Init and again in SetNumOfBtn. The vip, reset and sweep checks read
    /// it.
    /// </summary>
    private RoleData roleSystem;

    private int chongzhiRefresh;

    private int chongzhiAddFactor;

    /// <summary>
    /// Set to 1 by the single sweep and to 5 by the five-time sweep before any check runs, so it
    /// keeps the last attempted mode even when the checks fail.
    /// </summary>
    public int SweepTimes = 1;//扫荡次数
    private void Awake()
    {
        
        // Forwards to the base controller so its own set-up still runs.
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
		// Each label takes the localized string at the same index, so CityInfolabels needs at
		// least labels.Length entries.
		for (int i = 0; i < labels.Length; i++) {
			labels[i].text = Strings._(Strings.CityInfolabels[i]);
		}

        // Init hides the dialog until a reply arrives and SetCityInfo shows it again.
        Init();
        int id=StoryGuideDialogCtrl.guideID;
        // For story guides 1 and 2 the battle button is passed to the guide with a guide-specific
        // step value. Any other guide id does nothing here.
        if (id==1)
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(1, 3, btnBattle);
        }
        else if (id==2)
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(2, 10, btnBattle);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
  
    private void EnemyArmyInfo(List<CardModel> enemyArmys)
    {

        // Old cards are cleared even when the list is null, so a null list leaves the area empty.
        Common.ClearAllOldContents(enemyCardsAnchor.transform);

        if (enemyArmys != null)
        {
            // The grid's depth sits ten above the deepest child of enerybg, so the cards draw over
            // that background.
            LoadCardGrid.ShowSimpleCardGrid(null, enemyArmys, enemyCardsAnchor, 0.56f, Common.GetMaxDepthOfChilds(enerybg) + 10, 5, 170, 70);  
            return;
        }
        
       
         
    }

    private CityInfoDialogModel Model
    {
        // The cast needs the attached model to be a CityInfoDialogModel, or it throws.
        get { return (CityInfoDialogModel)GetModel(); }
    }

    #region 点击做什么
    /// <summary>
    /// 获取实例
    /// </summary>
    static CityInfoDialogCtrl _instance = null;
    public static CityInfoDialogCtrl GetInstance()
    {
        // On first use the dialog is built from the prefab and cached. The controller is found
        // among the frame's children and keeps the frame so that OnClickClose can destroy it.
        if (_instance == null)
        {
            CommonDialogFrameCtrl ctrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/Common/CityInfoDialog");
            ctrl.canClose = false;
			_instance = ctrl.GetComponentInChildren<CityInfoDialogCtrl>();
			_instance.frameCtrl = ctrl;
        }
        return _instance;
    }

    /// <summary>
    /// 从按钮过来压栈显示
    /// </summary>
    public static void ShowLevel(GameObject go)
    {
        // Both the level path and the copy path end in ShowDialogl, which requests the level's
        // info.
        GetInstance().ShowBtnLevel(go);
    }

    public static void ShowCopy(GameObject go)
    {
        GetInstance().ShowBtnCopy(go);
    }

    void ShowBtnCopy(GameObject go)
    {
        ShowDialogl(go);
    }

    public void SetNumOfBtnOfCopy()
    {
        // Fills the copy counts. The battle button shows the remaining battles against
        // CopyBattleMaxNum, and index 5 shows the refreshes that are left.
        Transform transBtn=this.transform.FindChild("Btn");
        List<Transform> lsBtn=new List<Transform>();

        Transform transBattle=btns[0].transform;
        ChapterController.GetCopyNum(LevelModel.CurrentLevel.ChapterId, LevelModel.CurrentLevel);
        int maxNum = LevelModel.CurrentLevel.CopyBattleMaxNum;
        int battleNum = LevelModel.CurrentLevel.CopyBattleNum;
        int refreshNum = LevelModel.CurrentLevel.CopyRefreshNum;
        // Remaining battles are max plus bought refreshes minus used. For example, max 3,
        // refreshes 1 and used 2 give 2, shown as 2/3.
        int reNum=maxNum+refreshNum-battleNum;
        ShowNum(transBattle, reNum, maxNum.ToString());

		if (reNum<=0)
		{
		    SetBtnBattleOrGouMai(false);
        
		}
		else
		{
		    SetBtnBattleOrGouMai(true);
		}

        Transform transGou = btns[5].transform;
        maxNum = LevelModel.CurrentLevel.CopyRefreshTotal;
        battleNum = LevelModel.CurrentLevel.CopyRefreshNum;
        // Remaining refreshes are total minus used. For example, total 5 and used 1 show 4/5.
        reNum = maxNum-battleNum;
        ShowNum(transGou, reNum, maxNum.ToString());
    }

    private void ShowBtnLevel(GameObject go)
    {
        LevelModel level=LevelModel.CurrentLevel;

        int star=0;
        if (level.LevelState!=null)
        {
            star = level.LevelState.Stars;
        }

        bool isSaodang = star >= 3;
        isSaodang = star >= 2;

        ShowDialogl(go);
    }

    #endregion

    /// <summary>
    /// 绑定cityInfo对话框
    /// </summary>
    void Init()
    {
        // Hidden here and re-activated at the end of SetCityInfo, once every part is filled.
        gameObject.SetActive(false);
        roleSystem=RoleData.Own();

        Vector3 awardPos = award.transform.localPosition;


        // Chapter levels show the message button and hide shortcut buy. Copy levels hide both. The
        // award position is written back unchanged in either case.
        if (ChapterController.typeOfModel==ReelChapterModel.ModelType.chapter)
        {
            award.transform.localPosition = awardPos;
            LiuYanBtn.SetActive(true);
            ShortBuyBtn.SetActive(false);
        }
        else if (ChapterController.typeOfModel==ReelChapterModel.ModelType.copy)
        {
           
            award.transform.localPosition = awardPos;
            ShortBuyBtn.SetActive(false);
            LiuYanBtn.SetActive(false);
        }
     
        

        SwitchCardGroupCtrl.Show(switchGroupAnchor, 250, Vector3.zero);
    }

    void SetButton(GameObject go,GameObject go1, bool isGray = true)
    {
        
        // isGray disables the UIImageButton and shows the overlay go1, and false re-enables it and
        // hides go1. The last call wins, so the call order in SetNumOfBtn and SetChapterStars
        // decides the final state.
        if (isGray)
        {
            go.GetComponent<UIImageButton>().enabled=false;
            go.transform.FindChild("").gameObject.SetActive(true);
            go1.SetActive(true);
        }
        else
        {
            go.GetComponent<UIImageButton>().enabled=true;
            go1.SetActive(false);
        }
    }

    /// <summary>
    /// 显示cityInfo对话框
    /// </summary>
    public static void Show()
    {
        // Goes through the model, which shows its view.
        GetInstance().ShowDialog();
    }

    private void ShowDialog()
    {
        Model.Show();
    }

    private void ShowDialogl(GameObject go)
    {
        int num = 0;
		if (LevelModel.CurrentLevel.IsMax) {
			num = int.Parse (ConfigSystem.GetInstance ().GetParamByKey ("bossBattleCount").ToString ());
		} else {
			num = int.Parse (ConfigSystem.GetInstance ().GetParamByKey ("battle_num").ToString ());
		}

        // Both button paths end here and send the info request.
        GetCityInfo();
    }

    /// <summary>
    /// 获取cityInfo
    /// </summary>
    public void GetCityInfo()
    {
        // Cleared while the request is pending. Copy replies and replies arriving after the
        // instance is gone set it again, while chapter replies leave it false.
        hasNetEnd = false;
        //网络请求
        Dictionary<string, object> body = new Dictionary<string, object>();
        body.Add("level_id", LevelModel.CurrentLevel.Id);
        body.Add("envir_type", LevelModel.EnvirType);
        body.Add("battle_type", (int)ChapterController.typeOfModel);
        // Module 4, action 480, with the level id, environment type and battle type as an int.
        DataHelper.GetInstance().SendDataAsync((ushort)4, (ushort)480, body, false,
            delegate(ushort module, ushort action, Dictionary<string, object> rst)
            {
                // A reply that arrives after the cached instance was cleared is dropped without
                // rendering.
                if (_instance==null)
                {
                    hasNetEnd=true;
                    return;
                }
                if (ChapterController.typeOfModel==ReelChapterModel.ModelType.chapter)
                {
                    
                }
                else
                {
                    hasNetEnd = true;
                }
                GetCityInfoSuccess(module,action, rst);
            }, null);

    }
	private bool hasNetEnd = false;
    Dictionary<string, object> cityinfo;
    //成功获取即信息
    private void GetCityInfoSuccess(ushort m, ushort s, Dictionary<string, object> dicRst) {
        // The raw reply is kept, the model's view is shown, and then the cached instance renders
        // it.
        cityinfo = dicRst;
        Show();
        GetInstance().SetCityInfo(cityinfo);
      
    }

    /// <summary>
    /// 渲染cityInfo对话框
    /// </summary>
    public void SetCityInfo(Dictionary<string, object> dic)
    {
        // refresh_cast must be present and parse as an int. Otherwise int.Parse throws and nothing
        // below renders.
        _cost = int.Parse(dic["refresh_cast"].ToString());
        
        LiangCao.text = LevelModel.CurrentLevel.LiangcaoBattle.ToString();
        
        LevelModel level=LevelModel.CurrentLevel;

        // Copy levels read the EnumMonsterCopy table, and all other modes read
        // EnumMonsterZhengzhan.
        EnumMonsterDic dic2 = EnumMonsterDic.EnumMonsterZhengzhan;
        if (ChapterController.typeOfModel==ReelChapterModel.ModelType.copy)
        {
            dic2 = EnumMonsterDic.EnumMonsterCopy;
        } else {
			dic2 = EnumMonsterDic.EnumMonsterZhengzhan;
		}

        // Monsters come from the level's battle environment id, and GetMonstersWithNPC turns them
        // into the list shown.
        List<CardModel> enemyModels = CardModel.CreateMonsterCards(level.BattleEnv.Id, dic2);
        List<CardModel> enemyArmys = CardSystem.GetMonstersWithNPC(enemyModels);

        EnemyArmyInfo(enemyArmys);

        // The model parses rewards and story before the mode branch, so its view is filled in both
        // modes.
        Model.SetCityInfo(dic);
        if (ChapterController.typeOfModel == ReelChapterModel.ModelType.copy)
        {
            SetNumOfBtnOfCopy();
            stars[0].transform.parent.gameObject.SetActive(false);
            string path="ChapterIcons/"+LevelModel.CurrentLevel.CopySpriter;
            // Replace touches every dot. For example, CopySpriter "icon.png" loads
            // "ChapterIcons/icon_1.png".
            path=path.Replace(".", "_1.");
            TextureLoader.BeginLoad(copyTexture, path);
            // Copy levels hide the star row, sweep button and remaining-awards group, and show the
            // copy texture instead.
            btnSaoDang.SetActive(false);
            copyTexture.SetActive(true);
            glAwards.SetActive(false);
        }
        else
        {
            // Chapter levels show sweep, then counts and stars. SetNumOfBtn calls SetChapterStars
            // itself, and the second call here only greys buttons again.
            btnSaoDang.SetActive(true);
            copyTexture.SetActive(false);
            //小于三星  不能扫荡
            SetNumOfBtn(level);
            SetChapterStars();
        }
        

        gameObject.SetActive(true);
    }

    void SetChapterStars()
    {
        // One star lights per earned star. Three greying rules then run in order: fewer than 3
        // stars or no LevelState greys both sweeps, a vip below the five-sweep level greys the
        // five-time sweep, and failing the level-30 open check greys both. Nothing here re-enables
        // a button.
        if (LevelModel.CurrentLevel.LevelState!=null)
        {
            int star = LevelModel.CurrentLevel.LevelState.Stars;
            for (int i = 0; i < star; i++)
            {
                stars[i].SetActive(true);
            }
            if (star<3)
            {
				SetButton (btns[2], bgSaoDang);
				SetButton (btns[3], bgSaoDangX5);
            }
        }
        else
        {
            SetButton(btns[2], bgSaoDang);
            SetButton(btns[3], bgSaoDangX5);
        }

        //vip等级只够一键扫荡 扫荡的灰
        int tmpVipLvl=getOpenSaoFiveVipLv();
        if (roleSystem.vip < tmpVipLvl)
        {
            SetButton(btns[3], bgSaoDangX5);
        }

        //等级不够全灰
        if (!LevelOpenSystem.needOpenByLv(30, false))
        {
            SetButton(btns[2], bgSaoDang);
            SetButton(btns[3], bgSaoDangX5);
        }
    }

    /// <summary>
    /// 点击出战
    /// </summary>
    void OnClickBattle()
    {
        // A closed gate blocks battle entry with a wait message.
        if (!isCanClickSweep)
        {
            AlertManager.ShowMini(Strings._(Strings.WaiteForSeconds));
            return;
        }
		// The level is tagged Copy or ChuZheng before entering, according to the current mode.
		if (ChapterController.typeOfModel==ReelChapterModel.ModelType.copy)
		{
		    LevelModel.CurrentLevel.battleType=LevelModel.BattleType.Copy;
		}
		else
		{
		    LevelModel.CurrentLevel.battleType=LevelModel.BattleType.ChuZheng;
		}
        EnterBattleHelper.EnterBattle(LevelModel.CurrentLevel);
        _hasBeginBattle = true;
    }

    /// <summary>
    /// 点击一键扫荡
    /// </summary>
    void OnClickSweepFiveTimes()
    {
        // Checks run in order: card limit, vip level, the common sweep rules and then the wait
        // gate. The first failure returns before Sweep(1).
        if (Common.IfCardsUpperLimit())
        {
            Debug.Log("卡牌超上限");
            return;
        }
        
        SweepTimes = 5;
        int vipLvl = getOpenSaoFiveVipLv();
        // Keeps the required vip level that was last checked.
        _isVIPOk = vipLvl;
        if (roleSystem.vip < vipLvl)
        {
            AlertManager.ShowMini(Strings._(Strings.vipLvError).Replace("#", vipLvl.ToString()));
            return;
        }

        if (!SweepVerify())
        {
            return;
        }
        //渲染完成才能登录
        if (!isCanClickSweep)
        {
            AlertManager.ShowMini(Strings._(Strings.WaiteForSeconds));
            return;
        }

        Sweep(1);
    }
    //开启5次扫荡的条件VIP等级
    public int _isVIPOk;
    int getOpenSaoFiveVipLv()
    {
        // Reads the vip privilege table and returns vip_lv from the entry keyed "8". It returns 0
        // when that entry is missing.
        Dictionary<string, object> allVipinfo = DataService.GetData("vip_privilege.json") as Dictionary<string, object>;//记录VIP对应特权礼品
        string fiveSweNumKey = 8.ToString();
        int fiveSaoDangMinVipLvl = 0;
        if (allVipinfo.ContainsKey(fiveSweNumKey))
        {
            Dictionary<string, object> type8Info = allVipinfo[fiveSweNumKey] as Dictionary<string, object>;
            fiveSaoDangMinVipLvl = int.Parse(type8Info["vip_lv"].ToString());
        }
        return fiveSaoDangMinVipLvl;
    }
    /// <summary>
    /// 点击扫荡
    /// </summary>
	void OnClickSweep()
    {
        // Same order as the five-time path, but vip is not checked, and a failed verification sets
        // isCanClickSweep back to true.
        if (Common.IfCardsUpperLimit())
        {
            Debug.Log("卡牌超上限");
            return;
        }

        SweepTimes = 1;

        if (!SweepVerify())
        {
            isCanClickSweep = true;
            return;
        }

        //渲染完成才能登录
        if (!isCanClickSweep)
        {
            AlertManager.ShowMini(Strings._(Strings.WaiteForSeconds));
            return;
        }

        // Type 0 is the single sweep and type 1 the five-time sweep.
        Sweep(0);
    }

    /// <summary>
    /// 扫荡条件判断,1-5次
    /// </summary>
    private bool SweepVerify()
    {
        // Each failing case shows its own message before returning false. Failures are a closed
        // level-30 check, no LevelState, fewer than 3 stars, LiangCao below the level's
        // LiangcaoBattle (a shortcut purchase is offered) or no battles left.
        if (!LevelOpenSystem.needOpenByLv(30, true))
        {
            return false;
        }

        if (LevelModel.CurrentLevel.LevelState != null)
        {
            int num = 0;
			num = int.Parse (ConfigSystem.GetInstance ().GetParamByKey ("explore_num").ToString()) + roleSystem.vipModel.Explorer_add;
            // The limit that decides is bossBattleCount for IsMax levels and battle_num for the
            // rest. It overwrites the explore-based value computed just above.
            if (LevelModel.CurrentLevel.IsMax)
            {
                num = int.Parse(ConfigSystem.GetInstance().GetParamByKey("bossBattleCount").ToString());
            }
            else
            {
                num = int.Parse(ConfigSystem.GetInstance().GetParamByKey("battle_num").ToString());
            }
            int battleNum = LevelModel.CurrentLevel.LevelState == null ? 0 : LevelModel.CurrentLevel.LevelState.BattleNum;
            // Balance is the limit minus used battles. For example, battle_num 5 with BattleNum 5
            // gives 0, which blocks the sweep.
            int balance = num - battleNum;

            //没通关不能扫荡
            if (LevelModel.CurrentLevel.LevelState.Stars < 3)
            {
                AlertManager.ShowMini(Strings._(Strings.BattleUnlockSweep));
                return false;
            }

            //粮草不足不能扫荡
            if (RoleData.Own().Liangcao < LevelModel.CurrentLevel.LiangcaoBattle)
            {
                AlertManager.ShowModal(Strings._(Strings.LiangCaoLessTip),
                    () => { ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao,null,null,true); });
                return false;
            }
            //扫荡次数的条件
            if (balance < 1)
            {
                AlertManager.ShowMini(Strings._(Strings.BattleNumBeyond).Replace("#", LevelModel.CurrentLevel.Name));
                return false;
            }
        }
        else
        {
            AlertManager.ShowMini(Strings._(Strings.BattleUnlockSweep));
            return false;
        }
        return true;
    }

    void Sweep(int type)
    {
        // The sweep dialog is opened once with Show, and later sweeps call StartSweep on its
        // instance.
        if (isFirst )
        {
            SweepDialogCtrl.Show(type);
            isFirst = false;
        }
        else
        {
            SweepDialogCtrl.GetInstance().StartSweep(type);
        }
    }

    /// <summary>
    /// 隐藏标题
    /// </summary>
    public void HideTitle(bool isHide)
    {
        if (isHide)
        {
            // The right panel fades to 0.01 alpha while the sweep title is shown and returns to
            // full alpha when the title is hidden.
            rightContect.GetComponent<UIPanelAlpha>().alpha = 0.01f;
        }
        else
        {
            rightContect.GetComponent<UIPanelAlpha>().alpha = 1;
        }
        saoDangTitle.SetActive(isHide);
    }

    void OnHide()
    {
        GameObject.Destroy(gameObject);
    }

    void OnClickChongZhi()
    {
        //剩余次数<可刷新次数
        if (LevelModel.CurrentLevel.LevelState.ChongzhiCount < roleSystem.vipModel.Battle_add)
        {
            if (_cost <= RoleData.Own().YuanBao)
            {
                string start = Strings._(Strings.RefreshTip).Replace("#", _cost.ToString());
                AlertManager.ShowModal(start, (() =>
                {
                    RefreshBattleCount();
                }));
            }
            else
            {
                AlertManager.ShowMini(Strings._(Strings.goldNotEnouth));
            }
        }
        else
        {
            AlertManager.ShowMini(Strings._(Strings.NoResetNumber));
        }

    }

    void OnClickGouMai()
    {
        //剩余次数<可刷新次数
        if (LevelModel.CurrentLevel.CopyRefreshNum < LevelModel.CurrentLevel.CopyRefreshTotal)
        {
            if (_cost <= RoleData.Own().YuanBao)
            {
                string start = Strings._(Strings.RefreshTip2).Replace("#", _cost.ToString());
                AlertManager.ShowModal(start, (() =>
                {
                    RefreshCopyCount();
                }));
            }
            else
            {
                AlertManager.ShowMini(Strings._(Strings.goldNotEnouth));
            }
        }
        else
        {
            AlertManager.ShowMini(Strings._(Strings.NoResetNumber));
        }

    }

    void RefreshCopyCount()
    {
        // The body is "levelId,envirType". On result_out "0" CopyBattleMaxNum rises by one and the
        // battle starts at once. "1001" shows a message, and any other code does nothing.
        string body = LevelModel.CurrentLevel.Id + "," + LevelModel.EnvirType;
        DataHelper.GetInstance().RequestCommon(CommonReqType.CopyGouMai, false, body,
            delegate(ushort module, ushort action, Dictionary<string, object> rst) 
            {
                Debug.LogError(EDJson.Json.Serialize(rst));
                if (rst!=null)
                {
                    string is_success=rst["result_out"].ToString();
                    switch (is_success)
                    {
                        case "0":
                            int freshed_count=int.Parse(rst["refreshed_count"].ToString());
                                LevelModel.CurrentLevel.CopyBattleMaxNum++;
                                OnClickBattle();
                                break;
                        case "1001":
                            AlertManager.ShowMini(Strings._(Strings.RefreshMysteryByYuanbao));
                            break;
                           case "1002":
                               break;
                    }
                }
            }, null);
    }

    void OnClickClose()
    {
        // Closing is blocked by the same wait gate as battles and sweeps.
        if (!isCanClickSweep)
        {
            AlertManager.ShowMini(Strings._(Strings.WaiteForSeconds));
            return;
        }
        frameCtrl.DestoryDialog();
    }


    /// <summary>
    /// 设置按钮剩余次数和对应的最大次数
    /// </summary>
    public  void SetNumOfBtn(LevelModel level)
    {
        // Role data is re-read because this also runs after a reset.
        roleSystem = RoleData.Own();

        //搜寻
        int num = 0;
        Transform trans = btns[4].transform;
		// The explore maximum is explore_num plus the vip Explorer_add. Without LevelState the
		// full maximum shows, and otherwise the maximum minus the role's ExploreCount.
		num = int.Parse(ConfigSystem.GetInstance().GetParamByKey("explore_num").ToString())+roleSystem.vipModel.Explorer_add;
        ShowNum(trans, level.LevelState == null ? num : num - roleSystem.ExploreCount, num.ToString());

        //出战 

         if (LevelModel.CurrentLevel.IsMax)
         {
             // IsMax levels use bossBattleCount as the battle limit, and other levels use
             // battle_num.
             num = int.Parse(ConfigSystem.GetInstance().GetParamByKey("bossBattleCount").ToString());
         }
         else
         {
             num = int.Parse(ConfigSystem.GetInstance().GetParamByKey("battle_num").ToString());
         }

	     trans = btns[0].transform;
		 ShowNum(trans, level.LevelState == null ? num : num - level.LevelState.BattleNum, num.ToString());

	    int battleNum = LevelModel.CurrentLevel.LevelState == null ? 0 : LevelModel.CurrentLevel.LevelState.BattleNum;
	    int balance = num - battleNum;
	    // With no battles left, reset replaces battle and both sweeps go grey. Otherwise both
	    // sweeps are enabled here, and the later SetChapterStars call may grey them again.
	    if (balance<=0)
	    {   
	        SetBtnBattleOrChongzhi(false);
            SetButton(btns[2], bgSaoDang);
            SetButton(btns[3], bgSaoDangX5);
	    }
	    else
	    {
	        SetBtnBattleOrChongzhi(true);
            SetButton(btns[2], bgSaoDang, false);
            SetButton(btns[3], bgSaoDangX5, false);
	    }

        //星级
        SetChapterStars();

		/*一键闯关 */
        Transform trans1 = btns[2].transform;
        // The single-sweep count reuses the battle limit num, minus SaodangNum.
        ShowNum(trans1, level.LevelState == null ? num : num - level.LevelState.SaodangNum, num.ToString());

        Transform trans2 = btns[1].transform;
        // The reset button shows the vip Battle_add minus ChongzhiCount.
        num=roleSystem.vipModel.Battle_add;
        ShowNum(trans2, level.LevelState == null ? num : num - level.LevelState.ChongzhiCount, num.ToString());

    }

    /// <summary>
    /// 显示num/maxnum
    /// </summary>
    void ShowNum(Transform tra, int num, string maxNum)
    {
        // The button needs children Num/MaxNum and Num/NowNum carrying UILabels, or this throws. A
        // negative remaining count is shown as it is.
        Transform tran = tra.FindChild("Num");
        tran.FindChild("MaxNum").GetComponent<UILabel>().text = (maxNum);
        tran.FindChild("NowNum").GetComponent<UILabel>().text = (num.ToString());
    }

    /// <summary>
    /// 刷欣城邦的次数
    /// </summary>
    void RefreshBattleCount()
    {

        //网络请求
        Dictionary<string, object> body = new Dictionary<string, object>();
        // Module 4, action 492, with privilege 5, battle type 1, the level id and the environment
        // type.
        body.Add("privilege_id", 5);
        body.Add("level_id", LevelModel.CurrentLevel.Id);
        body.Add("battle_type", 1);
        body.Add("level_type", LevelModel.EnvirType);
        DataHelper.GetInstance().SendDataAsync((ushort)4, (ushort)492, body, false,
            delegate(ushort module, ushort action, Dictionary<string, object> rst)
            {
                if (rst != null)
                {
                    int is_success=int.Parse(rst["result"].ToString());
                    if (is_success == 0)
                    {
                        // On result 0 the local state mirrors the reset. Battle and sweep counts
                        // drop to 0, ChongzhiCount rises, YuanBao loses the old _cost, and _cost
                        // takes the next price before the counts re-render.
                        LevelModel.CurrentLevel.LevelState.BattleNum = 0;
                        LevelModel.CurrentLevel.LevelState.SaodangNum = 0;
                        LevelModel.CurrentLevel.LevelState.ChongzhiCount++;
                        roleSystem.YuanBao = roleSystem.YuanBao-_cost;
                        _cost = int.Parse(rst["yuanbao_cost"].ToString());
                        AlertManager.ShowMini(Strings._(Strings.ResetSuccess));

                        SetNumOfBtn(LevelModel.CurrentLevel);
                    }
                }
            }, null);

    }

    /// <summary>
    /// 显示出战或者重置
    /// </summary>
    void SetBtnBattleOrChongzhi(bool isShowBattle)
    {
        // Only one of battle (index 0) and reset (index 1) is active at a time.
        btns[1].gameObject.SetActive(!isShowBattle);
        btns[0].gameObject.SetActive(isShowBattle);
    }

    void SetBtnBattleOrGouMai(bool isShowBattle)
    {
    }

    void OnClkClearanceStragy()
    {
        // Only chapter levels load messages. The body is "levelId,envirType,0".
        if (ChapterController.typeOfModel!=ReelChapterModel.ModelType.chapter)
        {
            return;
		}

        string request = LevelModel.CurrentLevel.Id + "," + LevelModel.EnvirType + ",0";
        DataHelper.GetInstance().RequestCommon(CommonReqType.TongGuanLiuYan, false, request, (m, s, rst) =>
        {
            List<ClearanceStragyItemData> lsData = new List<ClearanceStragyItemData>();
            if (rst != null)
            {
                // Each reply key is a rank id mapped to a record. An is_sys of "1" marks a system
                // entry, and a missing is_sys counts as false. A null reply still opens an empty
                // list.
                foreach (var item in rst.Keys)
                {
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    obj = rst[item] as Dictionary<string, object>;
                    ClearanceStragyItemData data = new ClearanceStragyItemData();
                    data.rankeID = int.Parse(item.ToString());
                    data.has_uped = int.Parse(obj["has_uped"].ToString());
                    data.leavewords_count = int.Parse(obj["leavewords_count"].ToString());
                    data.level = int.Parse(obj["level"].ToString());
                    data.message = obj["message"].ToString();
                    data.message_id = int.Parse(obj["message_id"].ToString());
                    data.nick_name = obj["nick_name"].ToString();
                    data.up_count = int.Parse(obj["up_count"].ToString());
                    data.vip =int.Parse(obj["vip"].ToString());
                    data.isSys = obj.ContainsKey("is_sys") ? obj["is_sys"].ToString() == "1" : false;
                    lsData.Add(data);
                }
            }
            ClearranceStragyCtrl.show(lsData);
            
        }, null);
    }

    void OnClkAddFuBenCount()
    {
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.FuBenCount, (data, rst) =>
        {
            // The bought amount is added to CopyRefreshNum, and the battle button is redrawn with
            // max plus refreshes minus used. For example, max 3, refreshes 1 and used 3 show 1/3.
            LevelModel.CurrentLevel.CopyRefreshNum += data.getCountVale;
            int num = LevelModel.CurrentLevel.CopyBattleMaxNum;

            int now = num + LevelModel.CurrentLevel.CopyRefreshNum - LevelModel.CurrentLevel.CopyBattleNum;
            ShowNum(btnBattle.transform, now, num.ToString());
        }, null, false);
    }
}
