/*
 * Runs the first scene and loads the resources the game needs to start. It can show a second
 * splash screen for two seconds, then resets the time scale and sound settings and puts a
 * network-loading panel under the base "Panel" object. On the first run it frees unused assets and
 * memory and forwards to the client loading scene. On later runs it asks SceneManager to rebuild
 * the current scene instead. While the object exists it also handles the Escape key and offers
 * static shop routing and an animated quit.
 */
using System.Collections;
using UICommon;
using UI_Common;
using UnityEngine;

/// <summary>
/// 游戏启动显示的第一个场景，加载必要资源
/// </summary>
public class Init : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start after the loading panel is created, not in Awake, so it stays null until
    /// Start runs; OnDestroy sets it back to null.
    /// </summary>
    public static Init instance;

    //商城用
    public enum ShopTag
    {
        Default,
        CardPackage,
        Prop,
        Recharge
    }
    void Awake()
	{
    }
	
	
	/// <summary>
	/// Static, so it keeps its value when this scene is loaded again; only the first Init ever
	/// takes the unload, garbage-collect and loading-scene path.
	/// </summary>
	static bool isFirstLoad = true;
    IEnumerator Start()
    {
        if (App.GetNeedSecondSplash())
        {
            GameObject secondSplash = (GameObject) Instantiate(Resources.Load("ScenePrefabs/loading/SceondSplashScreen"));
            Transform secondSplashTrans = secondSplash.transform;
            secondSplashTrans.parent = ObjectManage.GetBaseObject("Panel").transform;
            secondSplashTrans.localPosition = Vector3.zero;
            secondSplashTrans.localScale = Vector3.one;
            yield return new WaitForSeconds(2f);
            Destroy(secondSplash);
        }

        // Resets time to normal speed for everything that runs after the splash.
        UnityEngine.Time.timeScale = 1f;
        SoundSystem.GetInstance().RefreshSoundSwitch();

        GameObject netLoading = (GameObject) Instantiate(Resources.Load("ScenePrefabs/loading/NetLoading"));
        Transform netLoadingTrans = netLoading.transform;
        netLoadingTrans.parent = ObjectManage.GetBaseObject("Panel").transform;
        netLoadingTrans.localPosition = Vector3.zero;
        netLoadingTrans.localScale = Vector3.one;
        
        instance = this;

        // The first load goes to LoadingClientScene to fetch data; later loads reuse what is
        // loaded and only rebuild the current scene.
        if (isFirstLoad)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            isFirstLoad = false; 
            App.Forward(Scenes.LoadingClientScene);
        }
        else
        {
            SceneManager.GetInstance().UnloadUnused();
            SceneManager.GetInstance().CreateCurrentSceneAfterLoadGame();
        }
        yield return 0;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        // GetKey is true on every frame the key is held; the inExitConfirmation flag makes Exit
        // run once per press, and releasing the key clears the flag for the next press.
        if (UnityEngine.Input.GetKey(KeyCode.Escape))
        {
            if (!LogonBase.inst.inExitConfirmation)
            {
                LogonBase.inst.inExitConfirmation = true;
                LogonBase.inst.Exit();
            }
        }
        else
        {
            LogonBase.inst.inExitConfirmation = false;
        }
    }

    #region 全民竞答 搜索好友  2015.8.14添加

    private void CallBackSearchPlayer()
    {
        Debug.LogError("is this run?");
    }

    #endregion

    #region 全民竞答 跳转商城  2015.8.15添加

    private void CallBackGotoShopWithRechargeTag()
    {
        Debug.LogError("is this run?");
    }

    /// <summary>
    /// Recharge is refused with a "not open" alert when Common.JudgeCanRecharge is false, and
    /// otherwise goes to FirstRechangeUI; every other tag is stored in App.Session["ShopTag"]
    /// before forwarding to Shop.
    /// </summary>
    public static void GotoShopWithTag(ShopTag shopTag)
    {

        if (shopTag == ShopTag.Recharge && !Common.JudgeCanRecharge())
        {
            Debug.Log("快捷购买元宝 ,即充值");
            AlertManager.ShowMini(Strings.@_(Strings.NoOpen, true));
            return;
        }

        if (shopTag == ShopTag.Recharge)
        {
            App.Forward(Scenes.FirstRechangeUI);
            return;
        }

        App.Session["ShopTag"] = shopTag;
        App.Forward(Scenes.Shop);
    }

    #endregion

    public void QuitGame()
    {
        StartCoroutine(QuitGameThread());
    }

    IEnumerator QuitGameThread()
    {
        // Sets orthographicSize to 0 through 14, one value per frame (15 frames), then disables
        // the camera and quits on the next frame.
        for (int i = 0; i < 15; i++)
        {
            Camera.mainCamera.orthographicSize = i;
            yield return 0;
        }

        Camera.mainCamera.enabled = false;
        yield return 0;

        Application.Quit();
    }


}
