/*
 * Runs the full-screen transition into a battle. Show or ShowReplay instantiates the dialog and
 * fills both card grids and strength labels. InitCardsPosition slides the backgrounds in and then
 * the card rows, which sets hasMoveCardsFinished. loadLevelAsync waits for that flag, preloads
 * every card's models, waits for ResourceLoader and switches scene. FinishedForward then slides
 * the content out and the dialog destroys itself. Normal entry first needs an accepted server
 * reply in BeginEnterBattle, while replays, KuaFu and MingRenTang go straight to loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Logic;
using UnityEngine;
using DataResource;
using BattleLogic;

public class LoadingDialog : Controller
{
    /// <summary>
    /// Last instance whose Awake ran; the Destroy method sets it back to null.
    /// </summary>
    public static LoadingDialog inst = null;

    public GameObject contentTop;
    public GameObject contentBottom;
    public GameObject goBackgroundTop;
    public GameObject goBackgroundBottom;
    public GameObject goCardsTop;
    public GameObject goCardsBottom;
    public GameObject loadPlayerCardList;
    public GameObject loadEnemyCardList;
    public GameObject vs;
    public UISlider processBar;
    Vector3 _originCardsPosTop;
    Vector3 _originCardsPosBottom;
    int _processIndex;
    /// <summary>
    /// Set by onMoveCardsFinised when the card slide-in ends; loadLevelAsync polls it so the scene
    /// switch waits for the entrance animation.
    /// </summary>
    bool hasMoveCardsFinished = false;

    float[] _processPoints = { 0, 50, 60, 70, 80, 90, 100 };
    float _addPercentSpeed = 1;

    public UILabel EnemyTip;
    public UILabel PlayerTip;



    public GameObject bg;
    public GameObject enemyRankImg;
    public GameObject enemyRankImg2;
    public GameObject selfRankImg;
    public GameObject selfRankImg2;

    void Awake()
    {
        inst = this;
        processBar.sliderValue = 1f;
    }

    void Destroy()
    {
        inst = null;
    }


    /// <summary>
    /// Builds both card grids with identical layout arguments, at scale 0.8 and with a base depth
    /// taken from the deepest child of bg. Only the enemy list goes through
    /// Common.FillCardGroupWithNull first; the player list is shown as given.
    /// </summary>
    void ShowCardsLists(CardGroupModel group, List<CardModel> playerCards, CardGroupModel groupEnemy, List<CardModel> enemyCards)
    {
        List<CardModel> enemCardList = Common.FillCardGroupWithNull(enemyCards);

        LoadCardGrid cardsPlayer = LoadCardGrid.ShowGridCard(group, playerCards, loadPlayerCardList, 0.8f, Common.GetMaxDepthOfChilds(bg), 
			5, 200, 70, false, false, false, "BattleLoading", false);
        LoadCardGrid cardsEnemy = LoadCardGrid.ShowGridCard(groupEnemy, enemCardList, loadEnemyCardList, 0.8f, Common.GetMaxDepthOfChilds(bg), 
			5, 200, 70, false, false, false, "BattleLoading", false);

        List<GameObject> playerCardGoLst = cardsPlayer.cardList;
        int playerCardsCount = playerCardGoLst.Count;
        for (int i = 0; i < playerCardsCount; i++)
        {
            GameObject cardGO = playerCardGoLst[i];
            cardGO.transform.localRotation = Quaternion.identity;
        }

        List<GameObject> enemyCardGoLst = cardsEnemy.cardList;
        int enemyCardsCount = enemyCardGoLst.Count;
        for (int i = 0; i < enemyCardsCount; i++)
        {
            GameObject cardGO = enemyCardGoLst[i];
            cardGO.transform.localRotation = Quaternion.identity;
        }
    }

    public static void Show()
    {
        // DontDestroyOnLoad keeps the dialog alive through the scene switch it starts itself, so
        // it can slide out over the battle scene.
        GameObject loadingDlgPrefab = (GameObject)Instantiate(Resources.Load("ScenePrefabs/battle/LoadingDialog"));
        DontDestroyOnLoad(loadingDlgPrefab);
        LoadingDialog loadingDlg = loadingDlgPrefab.GetComponent<LoadingDialog>();
        loadingDlg.Init();
    }

    public static void ShowReplay()
    {
        GameObject loadingDlgPrefab = (GameObject)Instantiate(Resources.Load("ScenePrefabs/battle/LoadingDialog"));
        DontDestroyOnLoad(loadingDlgPrefab);
        LoadingDialog loadingDlg = loadingDlgPrefab.GetComponent<LoadingDialog>();
        loadingDlg.InitReplay();
    }

    void Init()
    {
        // Reading level data and filling the tips sit inside the try. An exception here only logs
        // its stack trace, and the slide-in and battle entry below still run.
        try
        {
            LevelModel level = LevelModel.CurrentLevel;
            CardGroupModel group = null;
            List<CardModel> cards = null;
            // The battle type picks the player side. GuardJianGe has no group and takes its cards
            // from the endless data. Shili uses the helper's normal group, and KuaFu and
            // MingRenTang use the level's own group. Every other type uses the current group from
            // CardSystem.
            if (level.battleType == LevelModel.BattleType.GuardJianGe)
            {
                group = null;
                cards = level.endlessNewData.GetCurrentOwnCards();
            }
            else if (level.battleType == LevelModel.BattleType.Shili)
            {
                group = BattleHelperShili.inst.shiliGroupSelf.groupNormal;
                cards = group.GetCardModelList();
            }
            else if (level.battleType == LevelModel.BattleType.KuaFu || level.battleType == LevelModel.BattleType.MingRenTang)
            {
                group = level.kuafuGroupSelf;
                cards = group.GetCardModelList();
            }
            else
            {
                group = CardSystem.GetInstance().CurrentCardList;
                cards = CardSystem.GetInstance().GetCardsInCurGroup();
            }
            // The enemy side always comes from the level's battle environment, whatever the battle
            // type.
            List<CardModel> lstEnvironmentCard = level.BattleEnv.lstEnvironmentCard;
            CardGroupModel groupEnemy = level.BattleEnv.enemyGroup;
           
            ShowCardsLists(group, cards, groupEnemy, lstEnvironmentCard);

            List<BattleCardInfo> infoList = Logic.BattleDataManager.GetInstance().InitBattleCardInfoList(group);

            // Init battles show a question mark instead of numbers, and Arena shows rank labels
            // with a rank logo for each side. Every other type shows summed strength.
            if (level.battleType == LevelModel.BattleType.Init)
            {
                EnemyTip.text = Strings._(Strings.LoadingEnemy) + "?";
                PlayerTip.text = Strings._(Strings.LoadingSelf) + "?";
            }
            else if (level.battleType == LevelModel.BattleType.Arena)
            {
                EnemyTip.text = Strings._(Strings.ArenaEnemyRank);
                PlayerTip.text = Strings._(Strings.ArenaSelfRank);
                ArenaCtrl.ShowLogo(enemyRankImg, level.ArenaEnemyLvImg);
                ArenaCtrl.ShowLogo(selfRankImg, RoleData.Own().arenaLvIcon);
            }
            else
            {
                int fightPlayer = 0;
                // A null group falls back to a per-card sum through CardsFightWithoutGroup;
                // otherwise the group computes its own total.
                if (group == null)
                    fightPlayer = CardsFightWithoutGroup(cards);
                else
                    fightPlayer = group.CalculateSumFight();
                int fightEnemy = 0;
                if (groupEnemy == null)
                    fightEnemy = CardsFightWithoutGroup(lstEnvironmentCard);
                else
                    fightEnemy = groupEnemy.CalculateSumFight();
                PlayerTip.text = Strings._(Strings.LoadingSelf) + Common.TransformBigNumWithK(fightPlayer);
                EnemyTip.text = Strings._(Strings.LoadingEnemy) + Common.TransformBigNumWithK(fightEnemy);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.StackTrace);
        }

        InitCardsPosition();
        RefreshProgress();
        BeginEnterBattle();
    }

    /// <summary>
    /// Each background's current position becomes its target. The top starts 320 units higher and
    /// the bottom 320 units lower, and both tween back over 0.4 s; for example, a top at y=100
    /// starts at y=420. The card rows are pushed 1200 units along x, the top to +x and the bottom
    /// to −x. They stay there until onMoveBgFinised tweens them back to the original positions kept
    /// in the two fields.
    /// </summary>
    void InitCardsPosition()
    {
        Vector3 dstPosTop = goBackgroundTop.transform.localPosition;
        Vector3 dstPosBottom = goBackgroundBottom.transform.localPosition;

        Vector3 srcPosTop = dstPosTop + new Vector3(0, 320, 0);
        Vector3 srcPosBottom = dstPosBottom - new Vector3(0, 320, 0);

        goBackgroundTop.transform.localPosition = srcPosTop;
        goBackgroundBottom.transform.localPosition = srcPosBottom;

        TweenPosition.Begin(goBackgroundTop, 0.4f, dstPosTop);
        TweenPosition.Begin(goBackgroundBottom, 0.4f, dstPosBottom).onFinished = new UITweener.OnFinished(onMoveBgFinised);

        _originCardsPosTop = goCardsTop.transform.localPosition;
        _originCardsPosBottom = goCardsBottom.transform.localPosition;

        srcPosTop = _originCardsPosTop + new Vector3(1200, 0, 0);
        srcPosBottom = _originCardsPosBottom - new Vector3(1200, 0, 0);
        goCardsTop.transform.localPosition = srcPosTop;
        goCardsBottom.transform.localPosition = srcPosBottom;
    }

    void InitReplay()
    {	
        // Replay records are split by faction: Player goes into the red list and every other
        // faction into the blue list. NPC records are left out of both lists.
        List<CardModel> lstred = new List<CardModel>();
        List<CardModel> lstblue = new List<CardModel>();
        List<BattleCardInfo> infoList = EnterBattleHelper.ReplayBattleRecords.ReplayBattleCardInfomation;
        LevelModel.CurrentLevel.listCardInfos = infoList;
        foreach (var item in infoList)
        {
            CardModel temp_model = new CardModel(item, -1);
            if (item.IsNPC)
                continue;
            if (item.faction == BattleLogic.CardFaction.Player)
                lstred.Add(temp_model);
            else
                lstblue.Add(temp_model);
        }
        ShowCardsLists(null, lstred, null, lstblue);

        int fightRed = CardsFightWithoutGroup(lstred);
        int fightBlue = CardsFightWithoutGroup(lstblue);
        // A blue total of 0 shows a question mark in place of a number; red always shows its
        // total.
        if (fightBlue == 0)
        {
            EnemyTip.text = Strings._(Strings.BlueFightCapacity) + "?";
        }
        else
        {
            EnemyTip.text = Strings._(Strings.BlueFightCapacity) + Common.TransformBigNumWithK(fightBlue);
        }

        PlayerTip.text = Strings._(Strings.RedFightCapacity) + Common.TransformBigNumWithK(fightRed);

        InitCardsPosition();
        RefreshProgress();

        // Replays skip BeginEnterBattle and its server request and load the stored replay level
        // directly.
        StartCoroutine(loadLevelAsync(true, EnterBattleHelper.ReplayBattleRecords.ReplayLevelModel));
    }

    /// <summary>
    /// Sums fightWithoutGroup over the list, skipping null entries; an empty list gives 0. For
    /// example, 120, null and 300 give 420.
    /// </summary>
    int CardsFightWithoutGroup(List<CardModel> cards)
    {
        int fight = 0;
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i] != null)
                fight += cards[i].fightWithoutGroup;
        }
        return fight;
    }

    void RefreshProgress()
    {
        _processIndex++;
    }

    void FixedUpdate()
    {
    }

    void BeginEnterBattle()
    {
        LevelModel level = LevelModel.CurrentLevel;
        // These two battle types skip the server request and go straight to loading.
        if (level.battleType == LevelModel.BattleType.KuaFu
            || level.battleType == LevelModel.BattleType.MingRenTang)
        {
            StartCoroutine(loadLevelAsync(false, level));
            return;
        }

        // Request payload: level id, environment type, battle type as an int, liangcao cost,
        // current environment id and chapter id.
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["level_id"] = level.Id;
        dic["envir_type"] = LevelModel.EnvirType;

        int liangcao_expend = level.LiangcaoBattle;
        dic.Add("type_battle", (int)level.battleType);
        dic.Add("liangcao_expend", liangcao_expend);
        dic.Add("cur_envir_id", level.BattleEnv.Id);
        dic.Add("chapter_id", level.ChapterId);
        // The success callback parses result_out as an int. Results 1000, 1001 and 1002 each
        // destroy the dialog and show an alert. Any other value stores the stories from the
        // response and starts loading. The failure callback only destroys the dialog.
        DataHelper.GetInstance().SendDataAsync(4, 491, dic, true, delegate (ushort msgType, ushort requestType, Dictionary<string, object> dictRst)
        {
            int resultOut = int.Parse(dictRst["result_out"].ToString());
            if (resultOut == 1000)
            {
                DestroyThis();
                AlertManager.ShowModalWithOnlyOk(Strings._(Strings.EndlessModelHasChanged), delegate
                {
                    App.Forward(Scenes.Home);
                });
            }
            else if (resultOut == 1002)
            {
                DestroyThis();

                AlertManager.ShowMini(Strings._(Strings.NoBattleCount));
            }
            else if (resultOut == 1001)
            {
                DestroyThis();
                AlertManager.ShowModal(Strings._(Strings.LiangCaoLessTip), delegate
                {
                    ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.LiangCao);
                }, "Default");
            }
            else
            {
                RefreshProgress();

                level.stories = StorySystem.getInstance().GetStoriesWhenStartBattle(dictRst);
                RefreshProgress();

                StartCoroutine(loadLevelAsync(false, level));
            }
        }, delegate
        {
            DestroyThis();
        });
    }

    /// <summary>
    /// Second stage of the entrance: both card rows tween back to their stored positions over 0.7
    /// s, and the bottom row's completion ends the chain.
    /// </summary>
    void onMoveBgFinised(UITweener tween)
    {
        TweenPosition.Begin(goCardsTop, 0.7f, _originCardsPosTop);

        TweenPosition.Begin(goCardsBottom, 0.7f, _originCardsPosBottom).onFinished = new UITweener.OnFinished(onMoveCardsFinised);
    }

    void onMoveCardsFinised(UITweener tween)
    {
        hasMoveCardsFinished = true;
    }

    IEnumerator loadLevelAsync(bool isReplay, LevelModel level)
    {
        // yield return 0 resumes on the next frame, so this checks once per frame until the card
        // slide-in ends.
        while (!hasMoveCardsFinished)
        {
            yield return 0;
        }

        List<BattleCardInfo> list;
        if (isReplay)
        {
            list = EnterBattleHelper.ReplayBattleRecords.ReplayBattleCardInfomation;
        }
        else
        {
            list = level.listCardInfos;
        }

        BeginPreload(list);
        // Waits, logging every frame, until ResourceLoader reports no loads in progress, so the
        // scene switch starts only after the preloads queued above.
        while (ResourceLoader.HasLoading)
        {
            Debug.Log("wait ResourceLoader...");
            yield return 0;
        }

        RefreshProgress();

        string sceneName = level.BattleEnv.BattleScene.ToString();
        StartCoroutine(FinishedLoad(sceneName));
    }

    /// <summary>
    /// For every card info, the role model is always loaded. The weapon and horse models load only
    /// when their component path, once trimmed, is neither empty nor "0"; a weapon name of " 0 "
    /// trims to "0" and is skipped.
    /// </summary>
    public static void BeginPreload(List<BattleCardInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            string bodyPath = "BuildOut/ModelPrefabs/BattleCharacters/model_role/" + Common.GetBattleCardComPath(list[i].cardId, ComsBattleCard.ModelRole);
            string weaponName = Common.GetBattleCardComPath(list[i].cardId, ComsBattleCard.ModelWeapon);
            string weaponPath = "BuildOut/ModelPrefabs/BattleCharacters/model_weapon/" + weaponName;
            string horsePath = Common.GetBattleCardComPath(list[i].cardId, ComsBattleCard.ModelHorse);
            string horsePath2 = "BuildOut/ModelPrefabs/BattleCharacters/model_horse/" + horsePath;
            ResourceLoader.LoadGameObjectFromBuildOutToBuf(bodyPath);
            if (weaponName.Trim() != "" && weaponName.Trim() != "0")
            {
                ResourceLoader.LoadGameObjectFromBuildOutToBuf(weaponPath);
            }
            if (horsePath.Trim() != "" && horsePath.Trim() != "0")
            {
                ResourceLoader.LoadGameObjectFromBuildOutToBuf(horsePath2);
            }
        }
    }



    /// <summary>
    /// 切换场景
    /// </summary>
    IEnumerator FinishedLoad(string sceneName, AssetBundle bundle = null)
    {
        // Unused assets are released here and again in FinishedForward. After the 0.2 s wait, a
        // bundle that was passed in is unloaded with false, which keeps the objects already loaded
        // from it.
        SceneManager.GetInstance().UnloadUnused();

        App.Forward(sceneName);

        yield return new WaitForSeconds(0.2f);

        if (bundle) bundle.Unload(false);

        FinishedForward();
    }

    /// <summary>
    /// Exit animation: vs fades to alpha 0 while both content halves move 320 units outward with
    /// EaseIn over 0.7 s. The bottom tween's completion destroys the dialog.
    /// </summary>
    void FinishedForward()
    {
        SceneManager.GetInstance().UnloadUnused();

        Vector3 srcPosTop = contentTop.transform.localPosition;
        Vector3 srcPosBottom = contentBottom.transform.localPosition;
        Vector3 dstPosTop = srcPosTop + new Vector3(0, 320, 0);
        Vector3 dstPosBottom = srcPosBottom - new Vector3(0, 320, 0);

        TweenAlpha.Begin(vs, 0.7f, 0);

        TweenPosition tweenAlphaTop = TweenPosition.Begin(contentTop, 0.7f, dstPosTop);
        tweenAlphaTop.method = UITweener.Method.EaseIn;

        TweenPosition tweenAlphaBottom = TweenPosition.Begin(contentBottom, 0.7f, dstPosBottom);
        tweenAlphaBottom.onFinished = new UITweener.OnFinished(onMoveBgOutFinised);
        tweenAlphaBottom.method = UITweener.Method.EaseIn;
    }

    void onMoveBgOutFinised(UITweener tween)
    {
        DestroyThis();
    }

    void DestroyThis()
    {
        Destroy(gameObject);
    }
}
