/*
 * Shows the end-of-battle result panel, keeping only one at a time. Show destroys any previous
 * instance, places a fresh prefab under the base "Panel" object and calls Init with the
 * FinallyData and a count used by arena retries. Init first runs loadFinallyData, which sets
 * labels, hides or moves the Again, Next and Return buttons by battle type and chapter or copy
 * mode, and fills stars, time, liangcao and experience. It then runs loadAccountData, which
 * creates one AccountItemCtrl row per red hero and then per blue hero. The click handlers pick a
 * scene or a new battle from LevelModel.CurrentLevel.battleType. OnClickNext and EnterNextChapter
 * call each other to step into a following chapter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleAccountViewCtrl : Controller
{
    public GameObject moveContent;
    private List<AccountItemCtrl> _itemCtrls = new List<AccountItemCtrl>();
    private float _moveDuration = 0.3f;//移动上移的时间
    private float _originX = 1500f;//数据初始化x轴坐标
    private float _intervalY = 110f;//两条数据间的有y轴上的间隔

    public GameObject goGrid;
    public GameObject[] grids;
    public GameObject goAwardsAnchor;
    public GameObject alphaSprite;
    public GameObject btnAgain;
    public GameObject btnNext;
    public GameObject btnReturn;
    public GameObject btnReturnBgGray;
    public UILabel labelNext;
    public UILabel labelAgain;
    public UILabel labelreturn;
    public GameObject goWin;
    public GameObject goLose;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;
    public UILabel lbTime;
    public UILabel lbLiangCao;
    public UILabel expLabel;

	public UILabel lbTime2;
	public UILabel lbLiangCao2;
	public UILabel expLabel2;

	public UISlider expSlider;
    public UILabel currLvTip;
    public UILabel NextLevelTs;
    private FinallyData _finallyData;

    private int _arenaBattleCount;//当前玩到第几次竞技场
    public GameObject btnNextLevelCircle;
    /// <summary>
    /// Set when a lost battle turns the Next button into a link to card group editing. While set,
    /// the guide is suppressed and OnClickNext goes to CardGroupEdit.
    /// </summary>
    private bool _isChangeNextWithGrow = false;
    /// <summary>
    /// Set only when a chapter victory has a following level.
    /// </summary>
    private bool _isNeedShowBtnNextCircle = false;

	private static AlertBox.OnOk aah;

    public BattleAccountViewCtrl()
    {
    }
    
    /// <summary>
    /// The one view currently shown. Show replaces it rather than stacking views.
    /// </summary>
    public static BattleAccountViewCtrl instance = null;

	private void Awake()
    {
        btnNextLevelCircle.SetActive(false);
    }

	public static void Show(FinallyData finallyData,int count = 0)
    {
        // The old view is destroyed before the new one is created, so two result panels never
        // coexist.
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }

		GameObject go = Instantiate(Resources.Load("ScenePrefabs/battle/BattleAccountView")) as GameObject;
        GameObject panelAnchor = ObjectManage.GetBaseObject("Panel");
        UIHelper.AddChild(panelAnchor, go);
        
        instance = go.GetComponent<BattleAccountViewCtrl>();
		// Init runs in the same frame right after instantiation, before Unity calls Start. The
		// flags Init sets are therefore already in place when Start runs guide().
		instance.Init(finallyData,count);
    }

    private IEnumerator PlayShowAnim()
    {
        loadAccountData();
        yield return 0;
    }

	public void Init(FinallyData finallyData,int count = 0)
    {
        // _finallyData must be assigned first, because both loaders read it.
        _finallyData = finallyData;
		_arenaBattleCount = count;
        loadFinallyData();
        loadAccountData();
    }

    private void guide()
    {
        // Guide step 24 fires only while Next is visible and not repurposed for growth. The static
        // flag is cleared, so it shows once per session.
        if (btnNext.activeSelf && StoryGuideDialogCtrl.isFirstToNextLevel && !_isChangeNextWithGrow)
        {
            StoryGuideDialogCtrl.ShowGuide(24);
            StoryGuideDialogCtrl.JudgeAndShowNext(24, 0, btnNext, null, false);
            StoryGuideDialogCtrl.isFirstToNextLevel = false;
        }
    }

    private void SetBtnShow(GameObject btn, bool isShow)
    {
        btn.SetActive(isShow);
    }

    /// <summary>
    /// Greying shows the grey background and disables the BoxCollider so the button takes no
    /// clicks. Whenever a UIButton is present, its disabledColor is set to black either way.
    /// </summary>
    private void SetBtnStateColor(GameObject btn, bool isGray, GameObject bgGray)
    {
        UIButton button = btn.GetComponent<UIButton>();
        if (button)
            button.disabledColor = Color.black;
        if (isGray)
        {
            bgGray.SetActive(true);
            btn.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            bgGray.SetActive(false);
            btn.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// On a win the Next label keeps its normal text. On a loss it becomes UpPower and the flag
    /// reroutes OnClickNext.
    /// </summary>
    private void changeNextWithGrow()
    {
        if (_finallyData.isVictory)
        {
            labelNext.text = Strings._(Strings.BattleNext);
        }
        else
        {
            labelNext.text = Strings._(Strings.UpPower);
            _isChangeNextWithGrow = true;
        }
    }

	// Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Runs once from Init. Defaults are set first so that later branches can override them.
    /// </summary>
    private void loadFinallyData()
    {
        labelreturn.text = Strings._(Strings.Return);
        labelAgain.text = Strings._(Strings.BattleAgain);
        labelNext.text = Strings._(Strings.BattleNext);
		expLabel2.text = Strings._(Strings.Exp);
		lbTime2.text = Strings._(Strings.CostTime2);
		lbLiangCao2.text = Strings._(Strings.SendLiangCaoCount2);
        // Every listed battle type sets _isShowNext to false, and all but Arena also set _isArena
        // to hide Next and Again. Arena keeps Again but relabels it for an arena rematch. Only
        // unlisted types keep the chapter "next level" logic.
        bool _isArena = false;//是否是竞技场
        bool _isShowNext = true;
        switch (LevelModel.CurrentLevel.battleType)
        {
            case LevelModel.BattleType.Ruqin:
                _isArena = true;
                _isShowNext = false;
                break;
            case LevelModel.BattleType.QieChuo:
                _isArena = true;
                _isShowNext = false;
                break;
            case LevelModel.BattleType.LeiTai:
                _isArena = true;
                _isShowNext = false;
                break;
            case LevelModel.BattleType.Init:
                _isArena = true;
                _isShowNext = false;
                break;
            case LevelModel.BattleType.Arena:
                _isArena = false;
                _isShowNext = false;
                labelAgain.text = Strings._(Strings.ArenaFightAgain);
                break;
            case LevelModel.BattleType.Mingjiang_explore:
                _isArena = true;
                _isShowNext = false;
                break;
            case LevelModel.BattleType.Mingjiang_Juxianzhuang:
                _isArena = true;
                _isShowNext = false;
                break;
            case LevelModel.BattleType.GuardJianGe:
                _isArena = true;
                _isShowNext = false;
                break;
            case LevelModel.BattleType.Replay:
                _isArena = true;
                _isShowNext = false;
                
                break;
            case LevelModel.BattleType.Shili: 
                _isArena = true;
                _isShowNext = false;
                break;
			case LevelModel.BattleType.KuaFu:
				_isArena = true;
				_isShowNext = false;
				break;
            case LevelModel.BattleType.MingRenTang: 
                _isArena = true;
                _isShowNext = false;
                break;

            default:
                break;
        }
        // This runs after the default labels are written, so a loss replaces the BattleNext text
        // set above.
        changeNextWithGrow();

        if (!_finallyData.isVictory)
        {
            NextLevelTs.text = string.Empty;
            alphaSprite.SetActive(true);
            // On a loss in copy mode or Arena, Next is forced on and Again and Return move to
            // fixed spots to make room for it.
            if (ChapterController.typeOfModel == ReelChapterModel.ModelType.copy || LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Arena)
            {
                btnNext.SetActive(true);
                btnAgain.transform.localPosition = new Vector3(-188.75f, 37.41653f, 40.83984f);
                btnReturn.transform.localPosition = new Vector3(0, 37.41653f, 40.83984f);
            }
        }
        else
        {
            // On a win in copy mode or Arena, Next is hidden and CopyBattleNum goes up by one.
            // Again and Return are then placed at x -150 and 150.
            if (ChapterController.typeOfModel == ReelChapterModel.ModelType.copy || LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Arena)
            {
                btnNext.SetActive(false);
                LevelModel.CurrentLevel.CopyBattleNum++;
                btnAgain.transform.localPosition = new Vector3(-150, 37.41653f, 40.83984f);
                btnReturn.transform.localPosition = new Vector3(150, 37.41653f, 40.83984f);
            }
        }
        // This comes after the win and loss branches, so arena-like types hide Next and Again even
        // when the loss branch just showed Next.
        if (_isArena)
        {
            btnNext.SetActive(false);
            btnAgain.SetActive(false);
        }
        if (_isShowNext)
        {
            switch (ChapterController.typeOfModel)
            {
                case ReelChapterModel.ModelType.chapter:
                    // The just-finished level counts as the last one when its id equals
                    // LevelModel.MaxLevelId.
                    bool isMaxLevel = LevelModel.MaxLevelId == FinallyData.Level.Id;
                    if (_finallyData.isVictory)
                    {
                        alphaSprite.SetActive(false);
                        if (isMaxLevel)
                        {
                            List<ChapterBaseModel> lst = ChapterController.LstChapterBase;
                            foreach (ChapterBaseModel item in lst)
                            {
                                BattleChapterModel temp = (BattleChapterModel)item;
                                // The unlock notice needs a locked chapter whose PreId is this
                                // chapter, and EnvirType 1. The break shows it at most once.
                                if (temp.PreId == FinallyData.ChapterId && temp.IsLocked == true && LevelModel.EnvirType == 1)
                                {
                                    AlertManager.ShowMini(Strings._(Strings.UnLockNewChapter));
                                    break;
                                }
                            }
                            // At the last level, Next is greyed and loses its collider, and the
                            // next-level hint is cleared.
                            SetBtnStateColor(btnNext, true, btnReturnBgGray);
                            NextLevelTs.text = string.Empty;
                        }
                        else
                        {
                            //更改按钮-》下一个关卡战报
                            _isNeedShowBtnNextCircle = true;
                            List<LevelModel> lst = LevelModel.LstLevelModel;

                            // The loop does not break, so if several levels name the current one
                            // as PreLevelId, the last match sets the hint. A level with IsMax gets
                            // a colour-tagged "BOSS" prefix.
                            foreach (LevelModel item in lst)
                            {
                                if (item.PreLevelId == LevelModel.CurrentLevel.Id)
                                {
                                    if (item.IsMax)
                                    {
                                        NextLevelTs.text = "[ffff00]BOSS[ffffff] " + item.Name.ToString();
                                    }
                                    else
                                    {
                                        NextLevelTs.text = item.Name.ToString();
                                    }
                                }
                            }
                        }
                    }
                    break;
                case ReelChapterModel.ModelType.copy:
                    NextLevelTs.text = string.Empty;
                    break;
                default:
                    break;
            }
        }

        goWin.SetActive(_finallyData.isVictory);
        goLose.SetActive(!_finallyData.isVictory);

        // Stars show only in chapter mode, one per earned star. For example, stars = 2 shows star1
        // and star2 and hides star3. Copy mode hides all three.
        switch (ChapterController.typeOfModel)
        {
            case ReelChapterModel.ModelType.chapter:
                star1.SetActive(_finallyData.stars >= 1);
                star2.SetActive(_finallyData.stars >= 2);
                star3.SetActive(_finallyData.stars >= 3);
                break;
            case ReelChapterModel.ModelType.copy:
                star1.SetActive(false);
                star2.SetActive(false);
                star3.SetActive(false);
                break;
            default:
                break;
        }
        

        lbTime.text = _finallyData.duration.ToString() + " " + Strings._(Strings.Second);
        lbLiangCao.text = _finallyData.liangcaoExpend.ToString() + " " + Strings._(Strings.Dan);

        RoleData role = RoleData.Own();
        int needExp = role.NeedExp;
        // The bar fill is the player's experience over the amount needed. For example, Exp 300 and
        // NeedExp 1200 give 0.25 and the label "300/1200".
        float sliderVar = (float)role.Exp / (float)needExp;
        string label = role.Exp + "/" + needExp;
        expLabel.text = label;
        expSlider.sliderValue = sliderVar;
        // The "#" in the localized CurrLv text is replaced with the player's level.
        currLvTip.text = Strings._(Strings.CurrLv).Replace("#", role.Lv.ToString());
    }

    /// <summary>
    /// Rows are built only when both hero lists exist. j counts rows across both lists, red first.
    /// The first five rows go into the fixed grids slots and the rest into goGrid. For example, 3
    /// red and 4 blue heroes put red rows 0 to 2 and blue rows 3 and 4 in grids[0] to grids[4], and
    /// blue rows 5 and 6 in goGrid. Red rows ask for the arrow and blue rows do not.
    /// </summary>
    private void loadAccountData()
    {
        if (_finallyData.lstBlueBattleData != null && _finallyData.lstRedBattleData != null)
        {
            UIGrid grid = goGrid.GetComponent<UIGrid>();
            int j = 0;
            for (int i = 0; i < _finallyData.lstRedBattleData.Count; i++)
            {
				if (j < 5)
				{

					AccountItemCtrl.Show(grids[j], _finallyData.lstRedBattleData[i], BattleLogic.CardFaction.Red, 0,j, 0,true, true);
					// Each slot is renamed with the same padded name as the row placed in it.
					grids[j].name = j.ToString("#0000");
				}
				else
				{
					AccountItemCtrl.Show(goGrid, _finallyData.lstRedBattleData[i], BattleLogic.CardFaction.Red, 0,j, 0,true, true);
				}
                j++;
            }

            for (int i = 0; i < _finallyData.lstBlueBattleData.Count; i++)
            {
				if (j < 5)
				{
					AccountItemCtrl.Show(grids[j], _finallyData.lstBlueBattleData[i], BattleLogic.CardFaction.Blue, 0,j,0,true, false);
					grids[j].name = j.ToString("#0000");
				}
				else
				{
					AccountItemCtrl.Show(goGrid, _finallyData.lstBlueBattleData[i], BattleLogic.CardFaction.Blue, 0,j,0,true, false);
				}
                j++;
            }

            j = 0;
            // The NGUI grid is flagged to lay out its children again on its next update.
            grid.repositionNow = true;
        }
    }

    //播放战报中英雄信息行，进入+移动 动画
    private void playItemAnim(AccountItemCtrl ctrl)
    {
        //设置初始坐标
        ctrl.gameObject.transform.localPosition = new Vector3(_originX, 0, 0);
        //横向进入
        TweenPosition.Begin(ctrl.gameObject, 0.3f, new Vector3(0, 0, 0));

        // Each existing row's index goes up by one and it tweens to y = -index * _intervalY. For
        // example, index 2 moves to -220.
        for (int i = 0; i < _itemCtrls.Count; i++)
        {
            _itemCtrls[i].index++;
            TweenPosition.Begin(_itemCtrls[i].gameObject, _moveDuration, new Vector3(0, -1 * _itemCtrls[i].index * _intervalY, 0));
        }
    }

    void OnClickReturn()
    {
        // In GuardJianGe battles the Return click does nothing.
        if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.GuardJianGe)
            return;

        // Time scale is reset to normal speed before leaving the battle result.
        Time.timeScale = 1f;
        // The target scene is picked inside the loading screen's callback.
        FullLoadingCtrl.ShowLoading(delegate
        {
            switch (LevelModel.CurrentLevel.battleType)
            {
                case LevelModel.BattleType.Mingjiang_explore:
                    ForwardScene(Scenes.FengDi);
                    break;
                case LevelModel.BattleType.Mingjiang_Juxianzhuang:
                    ForwardScene(Scenes.JuXianZhuang);
                    break;
                case LevelModel.BattleType.Ruqin:
                    ForwardScene(Scenes.FengDi);
                    break;
                case LevelModel.BattleType.QieChuo:
                    ForwardScene(Scenes.Rank);
                    break;
                case LevelModel.BattleType.LeiTai:
                    ForwardScene(Scenes.Jingji);
                    break;
                case LevelModel.BattleType.Init:
                    LogonManagerCtrl.isFromInitBattle = true;
                    ForwardScene(Scenes.LogonQuick);
                    break;
                case LevelModel.BattleType.Arena:
                    ForwardScene(Scenes.ArenaRankInfo);
                    break;
                case LevelModel.BattleType.Replay:
                    // A replay goes back to whichever scene recorded the replay request.
                    ForwardScene(EnterBattleHelper.ReplayBattleRecords.FromSceneName);
                    break;
                case LevelModel.BattleType.Shili:
                    ForwardScene(Scenes.ChooseTaoFaMember);
                    break;
				case LevelModel.BattleType.KuaFu:
					ForwardScene(Scenes.KuaFuBeginbattle);
					break;
                case LevelModel.BattleType.MingRenTang: 
                    ForwardScene(Scenes.KuaFuBeginbattle);
                    break;
                default:
                    ForwardScene(Scenes.MapChapter);
                    break;
            }
        });
    }

    void OnClickAgain()
    {
        // An arena rematch needs a positive remaining count. Otherwise a tip is shown and nothing
        // else happens.
        if (LevelModel.CurrentLevel.battleType == LevelModel.BattleType.Arena)
        {
			if( _arenaBattleCount <= 0)
			{
				AlertManager.ShowMini(Strings._(Strings.ArenaFightTimesTip));
				return;
			}
			App.Forward(Scenes.ArenaMatching);
        }
        else
        {
            //粮草不足
            if (RoleData.Own().Liangcao < LevelModel.CurrentLevel.LiangcaoBattle)
            {
                // When liangcao is short, the modal's OK opens the shortcut purchase for liangcao
                // instead of starting a battle.
                AlertManager.ShowModal(
                    Strings._(Strings.LiangCaoLessTip),
                    delegate()
                    {
                        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao);
                    }
                );
            }
            else
            {
                #region 红点
                // A missing LevelState is created first so that BattleNum can always be
                // incremented.
                if (LevelModel.CurrentLevel.LevelState != null)
                {                    			    
                    LevelModel.CurrentLevel.LevelState.BattleNum += 1;
                }
                else
                {
                    LevelStateModel.CreateLevelState(LevelModel.CurrentLevel);
                    LevelModel.CurrentLevel.LevelState.BattleNum += 1;
                }
                #endregion

                EnterBattleHelper.EnterBattle(LevelModel.CurrentLevel);
            }
        }
    }

    void Start()
    {
        // Start runs after Init, so Next's final visibility and the growth flag are already set.
        guide();
        if (_isNeedShowBtnNextCircle)
        {
        }
    }

    void OnClickNext()
    {
        if (_isChangeNextWithGrow)
        {
            App.Forward(Scenes.CardGroupEdit);
        }
        else
        {
            // In copy mode Next only shows a tip and never enters a battle.
            if (ChapterController.typeOfModel == ReelChapterModel.ModelType.copy)
            {
                AlertManager.Show(Strings._(Strings.FuBenNextTip));
                return;
            }
            List<LevelModel> lst = LevelModel.LstLevelModel;

            foreach (LevelModel item in lst)
            {
                if (item.PreLevelId == LevelModel.CurrentLevel.Id)
                {
                    // The following level inherits the battle type of the level just finished
                    // before it is entered.
                    item.battleType = FinallyData.Level.battleType;
                    EnterBattleHelper.EnterBattle(item, LevelModel.CurrentLevel);
                    return;
                }
            }
            // When no loaded level follows the current one, the search moves on to the next
            // chapter.
            EnterNextChapter();
        }
    }
    void EnterNextChapter()
    {
        Debug.LogError("todo.. 更改获取篇章的方法");
        // nextId stays 0 when no chapter names this chapter as its PreId. In that case the
        // max-level notice is shown instead.
        int nextId = 0;
        List<ChapterBaseModel> lst = ChapterController.LstChapterBase;
        foreach (ChapterBaseModel item in lst)
        {
            BattleChapterModel temp = (BattleChapterModel)item;
            if (temp.PreId == FinallyData.ChapterId)
            {
                nextId = item.Id;
                break;
            }
        }
        if (nextId == 0)
        {
            AlertManager.ShowMini(Strings._(Strings.MaxLevel));
            return;
        }
        // The next chapter's levels are loaded, then OnClickNext searches for a following level
        // again.
        LevelModel.GetLevelesByChapterId(nextId);
        OnClickNext();
    }

    private void DestroyView()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// MapChapter and FengDi use their own navigation helpers. ChooseTaoFaMember first sets the
    /// "IsTaofaBattle" session flag. All other names go straight to App.Forward.
    /// </summary>
    private void ForwardScene(string name)
    {
        if (name == Scenes.MapChapter)
        {
            ChapterController.RefreshAndGotoMap();
        }
        else if (name == Scenes.FengDi)
        {
            FengDiCtrl.FowardToFengDi();
        }
        else if (name == Scenes.ChooseTaoFaMember)
        {
            App.Session["IsTaofaBattle"] = true;
            App.Forward(name);
        }
        else
            App.Forward(name);
    }
}
