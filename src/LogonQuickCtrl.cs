/*
 * Quick-login panel showing the saved third-party nickname and the last used server. It has
 * buttons to log in, switch account or switch server, and in debug builds to register a random
 * account. Show and the refresh methods reload the cached credentials and server from the
 * manager's cookie data. LoginQuick verifies with LogonBase if needed, checks the server state,
 * then calls the manager's LogonGS. OnLogonGSSuccess either goes home for an existing role or
 * clears the login effects and opens role creation, after the intro video unless App says to skip
 * it.
 */
using UnityEngine;
using System;
using cn.sharesdk.unity3d;

public class LogonQuickCtrl : MonoBehaviour
{
	public LogonManagerCtrl manager;
	
    public UILabel lbUsername;
    public UILabel lbServer;
    public UILabel tipVolumn;

    /// <summary>
    /// Cached from the cookie by RefreshUser and reused by LoginQuick when LogonBase has not
    /// verified yet.
    /// </summary>
    private string _username = string.Empty;
    private string _password = string.Empty;
    private string _nickname3rd = string.Empty;
    /// <summary>
    /// Currently selected server, set by RefreshServer from LastServerId or by SetNewSvr.
    /// </summary>
    private DataResource.ServerInfoModel _gs;

    // 调试模式下随机注帐号
    public GameObject btnRandUserForDebug;
    public GameObject btnChangeUser;
    public GameObject ageLimit;

	public Transform effectAnchor;
	
	//分区
	public UILabel serverTitle;
	public UILabel changeServerTip;
	//google plus按钮
	public UILabel googlePluslogonTip;
    //点击 切换账号(wellevel)
    public UILabel wellevelLogin;
	
    /// <summary>
    /// SetView with an empty name and a null server blanks both labels before any refresh.
    /// </summary>
    void Awake()
    {
        // 界面初始清空
        SetView(string.Empty, null);
        tipVolumn.text = Strings.TurnOnVolumnTip._();
		serverTitle.text = Strings.ServerTitleTip._();
		changeServerTip.text = Strings.ChangeServerTip._();
        if (googlePluslogonTip != null)
        {
            googlePluslogonTip.text = Strings.GooglePlusLogin._();
        }
        if (wellevelLogin != null)
        {
            wellevelLogin.text = Strings.AccountLogin._();
        }
        // The random-user debug button is visible only when an App instance exists with
        // isDebugOpen set.
        btnRandUserForDebug.SetActive(App.GetInstance() != null ? App.GetInstance().isDebugOpen : false);

        // 多说 不显示切换账号 并移动用户名显示位置
        if (App.product == "downjoy_android_csdk"
            || App.product == "kuaiyong_ios_csdk"
            || App.product == "yyh_android_csdk"
            || App.product == "meizu_android_csdk"
            )
        {
            btnChangeUser.SetActive(false);
            lbUsername.transform.localPosition = new Vector3(73.5f, -6f, 0f);
        }

        ageLimit.SetActive(false);
    }

    /// <summary>
    /// A null server is ignored, keeping the previous selection and labels.
    /// </summary>
    public void SetNewSvr(DataResource.ServerInfoModel gs)
    {
        if (gs != null)
        {
            _gs = gs;
            SetView(_nickname3rd, gs);
        }
    }

    /// <summary>
    /// RefreshServer runs last, so the label ends up showing the server from the cookie rather than
    /// any earlier selection.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        RefreshUser();
        RefreshServer();
    }

    /// <summary>
    /// 刷新用户显示
    /// </summary>
    public void RefreshUser()
    {
        LogonCookieData data = manager.getCookieLogonInfo();
        _username = data.user;
        _password = data.pass;
        _nickname3rd = data.nickName3rd;
        // Uses the existing _gs, so the server label only changes when RefreshServer or SetNewSvr
        // runs.
        SetView(_nickname3rd, _gs);
    }

    /// <summary>
    /// 刷新区服显示
    /// </summary>
    public void RefreshServer()
    {
        LogonCookieData data = manager.getCookieLogonInfo();
        // If the lookup yields null, SetView leaves the server label empty.
        _gs = DataResource.ServerInfoModel.GetGameServerById(data.gsId);
        SetView(_nickname3rd, _gs);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void SetView(string nickname3rd, DataResource.ServerInfoModel svr)
    {
        lbUsername.text = nickname3rd;
        lbServer.text = svr == null ? string.Empty : svr.svrName;
    }

    void LoginQuick(string param = "1")
    {
		bool canQuickLogin = false;

        // canQuickLogin stays false, so the branch depends only on whether LogonBase has already
        // verified the account.
        if (canQuickLogin == false && LogonBase.inst.HasVerifySuccess)
        {
            Debug.Log("已验证通过，开始登陆游戏服务器...");
            LogonBase.inst.VerifyGameStateByLogonSvr(_gs, new CallBackVoid(
                () =>
                {
                    manager.LogonGS(_gs, new LogonManagerCtrl.OnLogonGSSuccess(OnLogonGSSuccess));

                }), null);
        }
        else
        {
            Debug.Log("还未未验证通过.开始验证...");
            // An unverified account logs in first with the cached credentials; both paths then
            // check the server state before LogonGS. The param reaches Logon unchanged: 1 by
            // default, and 2 from the Google Plus button.
            LogonBase.inst.Logon(_username, _password, new CallBackInt(
                (uid) =>
                {
                    Debug.Log("开始登陆游戏服务器...");
                    LogonBase.inst.VerifyGameStateByLogonSvr(_gs, new CallBackVoid(
                        () =>
                        {
                            manager.LogonGS(_gs, new LogonManagerCtrl.OnLogonGSSuccess(OnLogonGSSuccess));
                            
                        }), null);
                }),
                new CallBackString(
                (err) =>
                {
                    // 显示无效信息
                    if (err != string.Empty)
                    {
                        AlertManager.ShowMini(err);
                    }
                })
            , false, param);
        }
    }

    void OnClickLoginQuick()
    {
        LoginQuick();
    }

    void OnClickLoginGooglePlus()
    {
        LoginQuick("2");
    }

    /// <summary>
    /// For a new role, the EnterCG log is sent, any of the three effects still present are
    /// destroyed, the logo is hidden, and role creation opens either directly or after VedioCtrl
    /// finishes.
    /// </summary>
    private void OnLogonGSSuccess(bool isExistedRole)
    {
        LogonBase.inst.ShowFloatIcon(true);
        if (isExistedRole)
        {
            manager.RequestDataAndGotoHome(null);
        }
        else
        {
            LogonManagerCtrl.inst.RequestLogWithoutBack("EnterCG");
            if (manager.effectGo != null)
            {
                Destroy(manager.effectGo);
            }

            if (manager.effectGo2 != null)
            {
                Destroy(manager.effectGo2);
            }

            if (manager.effectGo3 != null)
            {
                Destroy(manager.effectGo3);
            }
            manager.effectLogo.SetActive(false);
            // 表示离开登录场景
            LogonBase.inst.isInLogonScene = false;

            // 临时屏蔽CG播放功能
            if (App.GetInstance().ignoreInitBattle)
            {
                manager.HideAll();
                manager.roleCreateCtrl.Show(true, true);
            }
            else
            {
                // The floating icon is hidden while the video plays and shown again in its finish
                // callback.
                LogonBase.inst.ShowFloatIcon(false);
                VedioCtrl.Show(new CallBackVoid(
                () =>
                {
                    LogonBase.inst.ShowFloatIcon(true);
                    manager.HideAll();
                    manager.roleCreateCtrl.Show(true, true);
                }));
            }
        }
    }

    // 推流CG
    private void PlayCG(CallBackVoid onFinishCG)
    {
        // 关闭推流CG
        if (onFinishCG != null)
            onFinishCG.Invoke();
    }

    /// <summary>
    /// Debug path, guarded again by isDebugOpen. It registers a fresh account, logs in, checks the
    /// server state and enters the server. It then creates a role named after the account with face
    /// and card index 1, or goes home if a role already exists.
    /// </summary>
    void OnClickLoginRandForDebug()
    {
        if (!App.GetInstance().isDebugOpen)
        {
            return;
        }

        // Keeps at most the last 15 digits of the tick count. An 18-digit string gives start index
        // 3, while a string of 15 or fewer digits gives a start of zero or less, clamped to 0, and
        // is used whole.
        string dataStr = DateTime.Now.Ticks.ToString();
        int nLenth = dataStr.Length - 15 ;

        nLenth = nLenth < 0 ? 0 : nLenth;

        string user = dataStr.Substring(nLenth);

        string randUsername = user;

        Debug.Log("测试模式，随机创建用户名：" + randUsername);

        string userPass = "000000";

        LogonBase.inst.Register(randUsername, userPass, userPass, new CallBackVoid(
            () =>
            {
                LogonBase.inst.Logon(randUsername, userPass, new CallBackInt(
                    (uid) =>
                    {
                        LogonBase.inst.VerifyGameStateByLogonSvr(_gs, new CallBackVoid(
                            () =>
                            {
                                manager.LogonGS(_gs, new LogonManagerCtrl.OnLogonGSSuccess(
                                    (isExistedRole) =>
                                    {
                                        if (!isExistedRole)
                                        {
                                            manager.CreateRole(randUsername, 1, 1, string.Empty);
                                        }
                                        else
                                        {
                                            manager.RequestDataAndGotoHome(null);
                                        }
                                    }));
                            }), null);
                    }), 
                    new CallBackString(
                    (err) =>
                    {
                        AlertManager.ShowMini(err);
                    }), false, "1");
            }),
            new CallBackString(
            (err) =>
            {
                // 显示无效信息
                if (err != string.Empty)
                {
                    AlertManager.ShowMini(err);
                }
            })
        );
    }

    void OnClickChangeUser()
    {
        // After a successful switch, only the username is refreshed, through inst, which is null
        // once the player has gone home.
        LogonBase.inst.ChangeUser3rd(new CallBackInt(
            (uid) =>
            {
                if (LogonManagerCtrl.inst != null)
                {
                    LogonManagerCtrl.inst.logonQuickCtrl.RefreshUser();
                }
            }),

            // 错误时处理
            new CallBackString(
            (err) =>
            {
                // 显示无效信息
                if (err != string.Empty)
                {
                    AlertManager.ShowMini(err);
                }
            })
        );
    }

    void OnClickChangeServer()
    {
        // Opens the recent-servers list for this manager.
        LogonRecentlyCtrl.ShowLogonRecently(manager);
    }
}
