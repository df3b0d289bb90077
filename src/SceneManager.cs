/*
 * Singleton that moves between UI scene prefabs and Unity levels. Forward pushes a command onto
 * stackScene, mirrored in scenes. It then loads a Unity level for battle commands, loads the
 * "Game" level when leaving a battle, or otherwise destroys the current prefab and instantiates
 * the new one from Resources under the "Panel" object. ReturnScene pops the stack and forwards to
 * the entry beneath. CreateNewScene also switches head frames and background music, and
 * ClearClient resets static game state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using UICommon;
using UnityExtern;

/// <summary>
/// 场景管理器 用于处理各种信号切换场景等。
/// </summary>
// 场景管理类
public class SceneManager : MonoBehaviour
{
    /// <summary>
    /// Kept in step with stackScene: every push adds an entry and every pop removes the last one,
    /// so it mirrors the stack from bottom to top.
    /// </summary>
    public List<string> scenes = new List<string>();				// 场景列表(用于日志记录)					

    public Stack<string> stackScene = new Stack<string>();		// 栈结构存储场景

    static SceneManager _sceneManager;							// 唯一单例

    string _lastSceneCmd;											// 上一个场景

    string _curSceneCmd;											// 当前将要显示的场景

    /// <summary>
    /// Set by UnloadUnused and consumed by the next Forward to Home, which then shows the full
    /// loading screen first.
    /// </summary>
    private bool _needInformHomeHasUnload = false;                // 如果buglyerr 泡于 Home场景不能找到资源,则出现这个提示

    /// <summary>
    /// Lazily instantiates the manager prefab from Resources and marks it DontDestroyOnLoad, so the
    /// same instance survives Application.LoadLevel. The prefab must carry a SceneManager
    /// component.
    /// </summary>
    public static SceneManager GetInstance()
    {
        if (_sceneManager == null)
        {
            GameObject _obj = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/Common/场景管理器"));
            DontDestroyOnLoad(_obj);
            _sceneManager = _obj.GetComponent<SceneManager>();
        }
        return _sceneManager;
    }

    public string GetLastSceneCmd
    {
        get { return _lastSceneCmd; }
    }
    public string GetCurrSceneCmd
    {
        get { return _curSceneCmd; }
    }
    public string CurSceneCmd
    {
        get { return _curSceneCmd; }
    }

    public bool isBattleScene(string cmd)
    {
        // Battle scenes are recognised only by the substring "Map_" in the command. A null command
        // counts as not a battle.
        if (cmd == null)
            return false;
        return cmd.Contains("Map_");
    }

    // 得到上一个场景
    private string getOldScene()
    {
        // Acts as a peek: it pops the top entry and pushes it back. Stack.Pop throws on an empty
        // stack, so callers must ensure an entry exists, as ReturnScene does with its count check.
        string old = stackScene.Pop();
        if (old != null)
        {
            stackScene.Push(old);
        }

        return old;
    }

    public delegate bool OnWillReturnScene();
    public static OnWillReturnScene onWillReturnScene;
    
    public void UnloadUnused()
    {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

        _needInformHomeHasUnload = true;
    }

    // 切换场景
    public void Forward(string newSceneCmd)
    {
        // Only the first Forward to Home after UnloadUnused is wrapped in the loading screen. The
        // flag is cleared, so later visits go straight through.
        if (_needInformHomeHasUnload && newSceneCmd == Scenes.Home)
        {
            _needInformHomeHasUnload = false;
            FullLoadingCtrl.ShowLoading(delegate()
		    {
			    StartForward(newSceneCmd);
		    });
        }
        else
        {
            StartForward(newSceneCmd);
        }
    }

    private void StartForward(string newSceneCmd)
    {
        if (newSceneCmd == null) return;

        // Removing any earlier copy of the target, and everything above it, keeps each command at
        // most once in the stack. For example, [Home, A, B] forwarded to A becomes [Home] and then
        // [Home, A].
        PopToBeforeScene(newSceneCmd,false);

        stackScene.Push(newSceneCmd);
        scenes.Add(newSceneCmd);

        // Current and last commands are updated before any loading starts, so the branches below
        // and CreateCurrentSceneAfterLoadGame see the new target.
        _lastSceneCmd = _curSceneCmd;
        _curSceneCmd = newSceneCmd;

        // A battle command loads its Unity level directly. Leaving a battle loads the "Game" level
        // behind the loading screen, and the UI prefab is not created here. Otherwise the old
        // prefab is destroyed and CreateNewScene instantiates the new one.
        if (isBattleScene(_curSceneCmd))
        {
            Application.LoadLevel(newSceneCmd);
        }
        else if (isBattleScene(_lastSceneCmd))
        {
            FullLoadingCtrl.ShowLoading(delegate()
            {
                Application.LoadLevel("Game");
            });
        }
        else
        {
            DestroyOldScene();
            StartCoroutine(CreateNewScene(_curSceneCmd));
        }

        if (_lastSceneCmd == Scenes.MapChapter)
        {
            this.InitCamera3D();
        }

        // Invoked on every route, without waiting for the loading-screen callback or for
        // CreateNewScene's later frame.
        if (onForwardFinished != null)
        {
            onForwardFinished();
        }
    }

    public void InitCamera3D()
    {
        GameObject go = ObjectManage.GetMarkObject("Camera3D");
        if (go != null)
        {
            TweenPosition.Begin(go, 0, new Vector3(0, 0, -1000));
        }
    }

    /// <summary>
    /// Pops entries until sceneCmd itself has been popped, trimming the scenes list by one per pop.
    /// With isInclude, sceneCmd is pushed back and becomes the top. Nothing happens when sceneCmd
    /// is absent, which also keeps the loop from popping past the bottom.
    /// </summary>
    public void PopToBeforeScene(string sceneCmd,bool isInclude=false)
    {
        if (!stackScene.Contains(sceneCmd))
            return;
        while (true)
        {
            string sceneTemp = stackScene.Pop();
            scenes.RemoveAt(scenes.Count - 1);
            if (sceneTemp == sceneCmd)
            {
                if (isInclude)
                {
                    stackScene.Push(sceneCmd);
                    scenes.Add(sceneCmd);
                }
                break;
            }
                
        }
    }

    // 返回场景
    public void ReturnScene()
    {
        // The value returned by onWillReturnScene can veto going back. For a multicast delegate,
        // that is the value of the last handler.
        if (onWillReturnScene != null)
        {
            bool can = onWillReturnScene();
            if (!can)
                return;
        }

        // 弹出最顶端的场景
        if (stackScene.Count < 2)
            return;
        // The count check above leaves at least one entry after this pop, so the peek in
        // getOldScene succeeds.
        string sceneCmdCurr = stackScene.Pop();
        if(sceneCmdCurr != null)
        {
            // view列表也要弹出最顶端视图
            scenes.RemoveAt(scenes.Count - 1);

            string rtnsceneCmd = getOldScene();
            
            // Returning into a battle or the chapter map becomes going home: the stack is cut back
            // to Home, which stays on top, and Forward then re-pushes it. Otherwise Forward on the
            // previous entry removes it and pushes it again, so [Home, A, B] ends as [Home, A].
            if (isBattleScene(rtnsceneCmd) || rtnsceneCmd==Scenes.MapChapter)
            {
                PopToBeforeScene(Scenes.Home, true);
                Forward(Scenes.Home);
            }
            else
            {
                Forward(rtnsceneCmd);
            }    
        }
    }
	
	/// <summary>
	/// The UI prefab shown by CreateNewScene, replaced on each forward that takes the prefab route.
	/// </summary>
	GameObject _currentScene = null;
    private void DestroyOldScene()
    {
		if (_currentScene != null)
		{
	        // SetActive hides the old prefab at once, because Destroy only takes effect at the end
	        // of the frame, during which the new prefab is created.
	        _currentScene.SetActive(false);
	        Destroy(_currentScene);
		}

        // Objects registered through AddForwardDestroy. Ones already destroyed compare equal to
        // null in Unity and are skipped.
        foreach (GameObject go in _needDestroyWhenForward)
        {
            if (go != null)
            {
                Destroy(go);
            }
        }
        _needDestroyWhenForward.Clear();
    }

    CallBackVoid _finishScaleAnim = null;
    private IEnumerator CreateNewScene(string sceneCmd)
    {
        // The command doubles as the Resources path of the prefab. Everything before the yield
        // runs inside StartCoroutine, so the prefab, head frame and music are set up before
        // StartForward continues. The roll-notice check and hiding the loading screen wait one
        // frame.
        GameObject newScene = (GameObject)GameObject.Instantiate(Resources.Load(sceneCmd));

        // 新的场景,添加到UI层
        GameObject parent = ObjectManage.GetBaseObject("Panel");
        Transform newSceneTrans = newScene.transform;
        // Parented under the BaseObject-tagged object named "Panel", then reset to the local
        // origin and unit scale.
        newSceneTrans.parent = parent.transform;
        newSceneTrans.localPosition = Vector3.zero;
        newSceneTrans.localScale = Vector3.one;

        // 判断场景是否需要缩放动画
        if (Scenes.listSceneWithScaleAnim.Contains(sceneCmd))
        {
            this.playScaleShow(newScene);
        }

        _currentScene = newScene;

        // 设置显示头部控件
        JudgeShowHeadFrame(sceneCmd);

        // 判断是否播放 背景音乐
        if (Scenes.dicSceneBackMusic.ContainsKey(sceneCmd) &&
            !SoundSystem.GetInstance().isbackmusic(Scenes.dicSceneBackMusic[sceneCmd]))
        {
            // Music changes only when the scene has an entry and isbackmusic returns false for
            // that track. Returning to a scene with the same track leaves playback alone.
            SoundSystem.GetInstance().setBackMusic(Scenes.dicSceneBackMusic[sceneCmd]);
        }

        yield return 0;

        // 如果是非战斗场景的话切换过去先判断有没有滚动公告。
        RollNoticeCtrl.JudgeShow();

        FullLoadingCtrl.HideLoading(0.2f);
    }

    private void playScaleShow(GameObject aniGo, CallBackVoid onFinishedCallBack = null)
    {
        // The prefab starts at 0.6 scale and tweens linearly to 1 over App's scensAnimDur.
        aniGo.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        float moveDur = 0.6f;
        float scaleDur = App.GetInstance().scensAnimDur;

        _finishScaleAnim = onFinishedCallBack;

        // 放大到（1.0f, 1.0f, 1.0f）
        TweenScale tweener = TweenScale.Begin(aniGo, scaleDur, Vector3.one);
        tweener.method = UITweener.Method.Linear;
    }

    private void onFinishScaleAnim(UITweener tweener)
    {
        // Runs the callback stored by playScaleShow and clears it, so it runs at most once per
        // stored callback.
        if (_finishScaleAnim != null)
        {
            _finishScaleAnim();
        }

        _finishScaleAnim = null;
    }

    public void CreateCurrentSceneAfterLoadGame()
    {
        StartCoroutine(CreateNewScene(_curSceneCmd));
    }

    public delegate void OnForwardFinished();
    public static OnForwardFinished onForwardFinished = null;

    GameObject _commonHeadFrame;  // 主脚本处理头部显示
    GameObject _mainHeadFrame;    // 副脚本处理头部显示
    void JudgeShowHeadFrame(string cmd)
    {
        // Commands listed in dicScenesShowHeadFrameCommon get the shared head frame, Home gets the
        // main one, and any other command hides both. Each frame is created once from Resources
        // and then reused, and at most one is left active.
        if (Scenes.dicScenesShowHeadFrameCommon.ContainsKey(cmd))
        {
            if (_commonHeadFrame == null)
            {
                string path = "ScenePrefabs/main/HeadFrameCommon";
                _commonHeadFrame = (GameObject)GameObject.Instantiate(Resources.Load(path));

                Transform parentTrans = ObjectManage.GetBaseObject("Panel").transform;

                Transform headFrameTrans = _commonHeadFrame.transform;
                headFrameTrans.parent = parentTrans;
                headFrameTrans.localScale = new Vector3(1f, 1f, 1f);
                headFrameTrans.localPosition = Vector3.zero;
            }

            HeadFrameBehaviour headFrameBehaviour = _commonHeadFrame.GetComponent<HeadFrameBehaviour>();
            _commonHeadFrame.SetActive(true);
            headFrameBehaviour.goReturn.SetActive(true);

            if (_mainHeadFrame)
            {
                _mainHeadFrame.SetActive(false);
            }

            // The dictionary value decides the resource bar; only ShowHeadFrameType.ShowResource
            // turns it on.
            if (Scenes.dicScenesShowHeadFrameCommon[cmd] == (int)ShowHeadFrameType.ShowResource)
            {
                //头部组件
                headFrameBehaviour.ShowResource(true);
            }
            else
            {
                headFrameBehaviour.ShowResource(false);
            }

            if (Scenes.dicSceneNames != null && Scenes.dicSceneNames.ContainsKey(cmd))
            {
                headFrameBehaviour.ShowTitle(Scenes.dicSceneNames[cmd]);
            }
            else
            {
                headFrameBehaviour.ShowTitle(null);
            }

            if (Scenes.dicSceneChatType != null && Scenes.dicSceneChatType.ContainsKey(cmd))
            {
                headFrameBehaviour.ShowChatBtn(true, Scenes.dicSceneChatType[cmd]);
            }
            else
            {
                // Scenes without a chat type hide the chat button. WorldMessge is only the type
                // passed along with false.
                headFrameBehaviour.ShowChatBtn(false, ChatMessageType.WorldMessge);
            }
        }
        else if (cmd == Scenes.Home)
        {
            if (_mainHeadFrame == null)
            {
                string path = "ScenePrefabs/main/HeadFrameMain";
                _mainHeadFrame = (GameObject)GameObject.Instantiate(Resources.Load(path));

                Transform parentTrans = ObjectManage.GetBaseObject("Panel").transform;

                Transform headFrameTrans = _mainHeadFrame.transform;
                headFrameTrans.parent = parentTrans;
                headFrameTrans.localScale = new Vector3(1f, 1f, 1f);
                headFrameTrans.localPosition = Vector3.zero;
            }

            _mainHeadFrame.SetActive(true);

            if (_commonHeadFrame)
            {
                _commonHeadFrame.SetActive(false);
            }
        }
        else
        {
            if (_mainHeadFrame)
            {
                _mainHeadFrame.SetActive(false);
            }

            if (_commonHeadFrame)
            {
                _commonHeadFrame.SetActive(false);
            }
        }
    }

    // 退出游戏回到登录界面
    public void BackToLogonScene()
    {
        LogonBase.inst.LogOut3rd();
    }
    
    public void ClearClient()
    {
        // Clears cached role, network, model and UI state held in statics and singletons, then
        // restores defaults such as the daytime environment and the sign-up stage. InitCamera3D
        // also moves the 3D camera back to its start position.
        NetLoading.isAutoShowAwards = true;
        NetLoading.needShowAwardsDialog = false;
        NetLoading.needShowBonusCard = true;
        InitCamera3D();

        RoleData.ClearOwn();

        ChapterController.typeOfModel = ReelChapterModel.ModelType.chapter;
        ChapterController.IsBackFromBattle = false;

        // 将地图的环境类型设置到白天
        LevelModel.EnvirType = (int)BattleEnvironmentType.Day;

        ChapterController.IsFirst = true;//是否从新从章节开始第一章
        StoryGuideDialogCtrl.JudgeAndInterruptGuide();

        // 清理通讯数据
        DataHelper.GetInstance().Clear();

        // 清理Home界面数据
        HomeScene.homeLastPos = Vector3.zero;

        Common.ClearCampDatas();
        // 脚本内静态变量清理
        ShiLiCardGroupEditCtrl.Reset();
        RoleData.Reset();
        CardSystem.Reset();
        ConfigSystem.Reset();
        DataResource.ServerInfoModel.Reset();
        BattleEnvModel.Reset();
        BattleChapterModel.Reset();
        LevelModel.Reset();
        if (LevelModel.CurrentLevel != null)
        {
            LevelModel.CurrentLevel.ClearLastBattle();
        }
        EndLessLevelModel.Reset();
        ReelChapterModel.Reset();
        CopyChapterModel.Reset();
        CopyReelChapterModel.Reset();
        
        // 清除碎片常年显示数据
        CardDebrisCompoundCtrl.ResetInfo();
        EquipDebrisCompoundCtrl.ResetInfo();
        DebrisModel.Reset();
        Logic.PromotionManager.Reset();

        LevelOpenSystem.Reset();
        FirstRechargeModel.Reset();
        BuyShortcut.Reset();
        VipDialogModel.Reset();
        VipModel.Reset();
        ShiLiManageCtrl.ResetDataWhenClearClient();
        CardInfoBehaviour.curClickType = ClickType.None;
        KuaFu_ShouYeCtrl.PlayerKuaFuCurrStatus = KuaFu_ShouYeCtrl.KFShouYeType.NotBaoMing;
        KuaFu_ShouYeCtrl.KuaFuCurrStage = KFProGress.BaoMing;//初始化为报名阶段
        KuaFuMainCtrl.isFromHomeToShouYe = false;
        HomeScene.isFromFoward = false;

        FengDiCtrl.IsNeedToReQuestEnterHangUp = false;
        KuaFuCardSystem.inst.dicKuaFuGroups.Clear();
        KuaFuCardSystem.inst.dicChoosedCardsPool.Clear();
    }

    void OnApplicationQuit()
    {
        DataHelper.GetInstance().Disconnect();
    }

    List<GameObject> _needDestroyWhenForward = new List<GameObject>();
    /// <summary>
    /// Objects registered here are destroyed at the next forward that takes the prefab route. A
    /// duplicate is logged and not added again.
    /// </summary>
    public void AddForwardDestroy(GameObject go)
    {
        if (_needDestroyWhenForward.Contains(go))
        {
            Debug.LogError("err! _needDestroyWhenForward.Contains (go):" + go.name);
            return;
        }
        _needDestroyWhenForward.Add(go);
    }

    /// <summary>
    /// Translates a command string into navigation. Gated modules return early, without calling
    /// OnForwardSuccuss, when LevelOpenSystem.needOpenByLv refuses. Branches that finish
    /// synchronously, including an unknown command, call OnForwardSuccuss with true at the end. The
    /// chapter and shortcut branches clear needCallCallBack instead.
    /// </summary>
    public void ForwardWithCmd(string forward, CallBackBool OnForwardSuccuss = null)
    {
        bool needCallCallBack = true;
        int currentLv = RoleData.Own().Lv;
        if (forward == "home")
        {
            Forward(Scenes.Home);
        }
        else if (forward == "sign")
        {
            Forward(Scenes.SignInBonus);
        }
        else if (forward == "activity_jssl")
        {
            ActivityScene.currentTypeId = 60002;
            Forward(Scenes.Activity);
        }
        else if (forward == "rank")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.rank, true, null, true))
            {
                return;
            }
            Forward(Scenes.Rank);
        }
        else if (forward == "shop_card")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.busSingle, true, null, true))
            {
                return;
            }
            Forward(Scenes.TavernShop);
        }
        else if (forward == "dailyTask")
        {
            Forward(Scenes.TipTask);
        }
        else if (forward == "recharge")
        {
            Init.GotoShopWithTag(Init.ShopTag.Recharge);
        }
        else if (forward == "vipPrivilege")
        {
            Forward(Scenes.VIP);
        }
        else if (forward == "levelPacks")
        {
            Forward(Scenes.LevelPacks);
        }
        else if (forward == "cumulativeRecharge")
        {
            ActivityScene.currentTypeId = 60001;
            Forward(Scenes.Activity);
        }
        else if (forward == "group")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.cardGroup, true, null, true))
            {
                return;
            }
            Forward(Scenes.CardGroupEdit);
        }
        else if (forward == "melt")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.cardEnhance, true, null, true))
            {
                return;
            }
            Forward(Scenes.CardEnhanced);
        }
        else if (forward == "jingji")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.localBattle, true, null, true))
            {
                return;
            }
            Forward(Scenes.Jingji);
        }
        else if (forward == "jingji_duihuan")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.localBattle, true, null, true))
            {
                return;
            }
            JingjiSceneSceneCtrl.optionTag = TelvarelJiOptionTag.DuiHuan;
            Forward(Scenes.Jingji);
        }
        else if (forward == "junshi")
        {
            Forward(Scenes.JunShi);
        }
        else if (forward == "fief")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.fief, true, null, true))
            {
                return;
            }
            FengDiCtrl.FowardToFengDi();
        }
        else if (forward == "chapter_endless")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.endlessLevel, true, null, true))
            {
                return;
            }
            ChapterController.typeOfModel = ReelChapterModel.ModelType.endless;
            ChapterController.RefreshAndGotoMap(false);
        }
        else if (forward == "chapter_copy")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.copy, true, null, true))
            {
                return;
            }
            ChapterController.typeOfModel = ReelChapterModel.ModelType.copy;
            ChapterController.RefreshAndGotoMap(false);
        }
        else if (forward.Contains("chapter_normal") || forward.Contains("chapter_elite"))
        {
            needCallCallBack = false;
            int chapterStyle = 0;
            if (forward.Contains("chapter_normal"))
                chapterStyle = 1;
            else
            {
                if (!LevelOpenSystem.needOpenByLv((int)ModuleType.eliteLevel, true, null, true))
                {
                    return;
                }
                chapterStyle = 2;
            }
            // Exact-match commands are checked before these Contains tests. The format is
            // name#chapterId#levelId, so "chapter_elite#3#5" gives style 2, chapter 3, level 5.
            // int.Parse throws on missing or non-numeric parts. Normal chapters skip the
            // level-open check, and no success callback is made.
            string[] temp = forward.Split('#');
            int charpterId = int.Parse(temp[1]);
            int cLevelId = int.Parse(temp[2]);
            ChapterController.AutoDashboardByChapterIdAndLevelId(chapterStyle, charpterId, cLevelId);
        }
        else if (forward.Contains("shortcut_buy"))
        {
            // For shortcut_buy#typeId, the purchase reports success or failure through
            // OnForwardSuccuss itself, so the final call is skipped.
            needCallCallBack = false;
            string[] result = forward.Split('#');
            int typeId = int.Parse(result[1]);

            ShortcutBuyCtrl.ShortcutBuy((ShortBuyType)typeId,
                delegate(ShortBuyData data, Dictionary<string, object> rst)
                {
                    if (OnForwardSuccuss != null)
                    {
                        OnForwardSuccuss(true);
                    }
                }, delegate()
                {
                    if (OnForwardSuccuss != null)
                    {
                        OnForwardSuccuss(false);
                    }
                }, true, string.Empty);
        }
        else if (forward == "arena")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.specialBattle, true, null, true))
            {
                return;
            }
            App.Forward(Scenes.ArenaMain);
        }
        else if (forward == "arenaShop")
        {            
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.specialBattle, true, null, true))
            {
                return;
            }
            App.Forward(Scenes.ArenaShop);
        }
        else if (forward == "shili")
        {
            if (!LevelOpenSystem.needOpenByLv((int)ModuleType.faction, true, null, true))
            {
                return;
            }
            // The scene depends on the server reply. A result_out of 1 opens ShiLiMain and 2 opens
            // ShiLiManage, and the whole reply is stored in App.Session under "shili_data". The
            // final success callback fires before this reply arrives.
            DataHelper.GetInstance().RequestCommon(CommonReqType.EnterShiLi, false, "", delegate(ushort msg, ushort subMsg, Dictionary<string, object> rst)
            {
                App.Session["shili_data"] = rst;
                int type = int.Parse(rst["result_out"].ToString());
                //result_out    【INT】【1】返回结果   【1】无阵营 // 【2】有阵营
                if (type == 1)
                    App.Forward(Scenes.ShiLiMain);
                else if (type == 2)
                    App.Forward(Scenes.ShiLiManage);
            }, null, true);
        }
        else if (forward == "equip_hangup")
        {
			if (!LevelOpenSystem.needOpenByLv((int)ModuleType.fief_hang, true, null, true))
			{
				return;
			}	
            App.Forward(Scenes.FengDi);
            FengDiCtrl.IsNeedToReQuestEnterHangUp = true;
        }
        else
        {
            Debug.LogError("err! 没有此跳转命令:" + forward);
        }
        if (needCallCallBack && OnForwardSuccuss != null)
            OnForwardSuccuss(true);
    }
}
