/*
 * Drives the login scene and its panels. Awake localizes labels, registers the static instance and
 * sets up LogonBase once. Start spawns the logo effects and shows the version. It then either
 * opens role creation directly after the intro battle, or calls JudgeShow to pick a panel and
 * possibly auto-login behind the announcement. Panels call LogonGS, which connects, sends the
 * login request and reports whether a role exists. CreateRole or RequestDataAndGotoHome then
 * creates the role or loads player and card data before moving to the home scene. Saved
 * credentials and the last server id come from Cookie.
 */
using UnityEngine;
using cn.sharesdk.unity3d;
using System.Collections.Generic;
using System;
using System.Timers;
using EDJson;

public class LogonManagerCtrl : MonoBehaviour
{
	public GameObject effectAnchor,effAnchorZhaoYun;
	public GameObject effectGo;
	public GameObject effectGo2;
	public GameObject effectGo3;
	public GameObject effectLogo;
    /// <summary>
    /// Name of the server last entered through LogonGS; passed to LogonBase when entering the game
    /// or creating a role.
    /// </summary>
    public static string logonGSNAME;

    public GameObject bg;
    public UILabel lbVersion;

    public KeyDownHelper enterGame;
    public UILabel[] labels;
    public UISprite logoSprite;
	public Transform contentAnchor;

	public LogonQuickCtrl logonQuickCtrl;
    public LogonByAccountCtrl logonAccountCtrl;
    public LogonRegistCtrl logonRegisterCtrl;

    public SelectFour selectFourCtrl;
    public RoleCreateScene roleCreateCtrl;

    /// <summary>
    /// Id of the server last entered through LogonGS; it is saved to the LastServerId cookie at the
    /// same moment.
    /// </summary>
    public static int logonGSID = 0;

    private System.Timers.Timer timer;

    void Awake()
    {
        // Label i takes logonLabels[i]; the two arrays are matched by position.
        for (int i = 0; i < labels.Length; ++i)
        {
            labels[i].text = Strings.logonLabels[i]._();
        }

        // Published through inst, and cleared again once the player leaves for the home scene.
        _instance = this;

        // hasSetup3rd is static, so BeginSetup runs once per app run even when the login scene is
        // loaded again.
        if (!LogonBase.hasSetup3rd)
        {
            LogonBase.inst.BeginSetup();
            LogonBase.hasSetup3rd = true;
        }

        // 表示正在登录场景
        LogonBase.inst.isInLogonScene = true;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Fits the logo, waits one frame, then spawns the three effects before deciding which panel to
    /// show.
    /// </summary>
    System.Collections.IEnumerator Start()
	{
        if (logoSprite != null)
        {
            logoSprite.MakePixelPerfect();
        }

        yield return 0;

		string effectStr = "Art/EffectUI/effect_login/ep_ef_smoke";
		
		UnityEngine.Object prefabEffect = Resources.Load(effectStr);
		GameObject effect = Instantiate(prefabEffect)as GameObject;
		effectGo = effect;
		Transform effectTrans = effect.transform;
		effectTrans.parent = effectAnchor.transform; 
		effectTrans.localPosition = Vector3.zero;
		// The smoke effect is scaled by 100 on each axis under its anchor, while the other two
		// effects keep unit scale.
		effectTrans.localScale = new Vector3(100f,100f,100f);
		
		
		GameObject effect2 = Instantiate(Resources.Load("Art/languageEffects/logonEffect")) as GameObject;
		Transform effect2Trans = effect2.transform;
		effectGo2 = effect2;
		effect2Trans.parent = effectAnchor.transform; 
		effect2Trans.localPosition = Vector3.zero;
        effect2Trans.localScale = Vector3.one;

        GameObject effect3 = Instantiate(Resources.Load("ScenePrefabs/logon/logonEffect_taiwan")) as GameObject;
        Transform effect3Trans = effect3.transform;
        effectGo3 = effect3;
        effect3Trans.parent = effAnchorZhaoYun.transform;
        effect3Trans.localPosition = Vector3.zero;
        effect3Trans.localScale = Vector3.one;
		
		
        // 初始化聊天系统
        ChatSystem.GetInstance().Init();
        
        // The data version part, separated by six spaces, is appended only when dataVersion is
        // non-empty.
        lbVersion.text = Strings.staticVersionPrefix + App.bundleVersion;

        if (!string.IsNullOrEmpty(App.dataVersion))
        {
            lbVersion.text += "      " + Strings.staticVersionPrefixData + App.dataVersion;
        }

        HideAll();

        // A pending isFromInitBattle flag is cleared and sends the player straight to role
        // creation, skipping the announcement and auto-login.
        if (isFromInitBattle)
        {
            isFromInitBattle = false;
            HideAll();
            roleCreateCtrl.Show(true, true);

            yield break;
        }

        // 处理自动登陆
        JudgeShow();
    }

    public void ShowCommonBg(bool isShow)
    {
        bg.SetActive(isShow);
    }

    /// <summary>
    /// This method and the next are mirror images: one hides selectFourCtrl and shows role
    /// creation, the other does the reverse.
    /// </summary>
    public void FromSelectFourToCreateRole()
    {
        selectFourCtrl.Show(false);
        roleCreateCtrl.Show(true, false);
    }

    public void FromCreateRoleToSelectFour()
    {
        selectFourCtrl.Show(true);
        roleCreateCtrl.Show(false, true);
    }

    /// <summary>
    /// Hides the login panels and the four-choice selector; roleCreateCtrl and the background are
    /// left as they are.
    /// </summary>
    public void HideAll()
    {
        logonQuickCtrl.gameObject.SetActive(false);
        logonAccountCtrl.gameObject.SetActive(false);
        logonRegisterCtrl.gameObject.SetActive(false);
        logonRegisterCtrl.gameObject.SetActive(false);
        selectFourCtrl.gameObject.SetActive(false);
    }
	
    void JudgeShow()
    {
        LogonCookieData data = getCookieLogonInfo();

        bool needAutoLogon = false;

        // Quick login is shown when a third-party UI is in use or when both user and password are
        // saved; auto-login is skipped when returning from the game.
        if (LogonBase.inst.Use3rdUI || (data.user != string.Empty && data.pass != string.Empty))
        {
            logonQuickCtrl.Show();

            if (!isBackFromGame)
            {
                needAutoLogon = true;
            }
        }
        else
        {
            logonAccountCtrl.Show();
        }

        // 显示公告
        {

            // Defaults to true when the IsShowOldLogonAnnounceMent parameter is missing or empty.
            // Otherwise it is true only for the value 1, which selects AnnouncementCtrl; any other
            // value selects AnnouncementNewCtrl.
            bool isEnableNewAnnounceMent = true;
            string tmpStr = ConfigSystem.GetInstance().GetParamByKey("IsShowOldLogonAnnounceMent");
            if (!string.IsNullOrEmpty(tmpStr))
            {
                isEnableNewAnnounceMent = (tmpStr.ToString() == "1") ? true : false;
            }

            if (isEnableNewAnnounceMent)
            {
                // Auto-login waits for the first announcement callback. Success and failure both
                // refresh the server label, and a non-empty error is also shown as an alert.
                AnnouncementCtrl.ShowAnnouncement(true,
                    new CallBackVoid(
                            () =>
                            {
                                // 自动登陆
                                if (needAutoLogon)
                                {
                                    LogonBase.inst.Logon(data.user, data.pass, new CallBackInt(
                                            (uid) =>
                                            {
                                                logonQuickCtrl.RefreshServer();
                                            }),
                                        new CallBackString(
                                            (err) =>
                                            {
                                                logonQuickCtrl.RefreshServer();
                                                // 显示无效信息
                                                if (err != string.Empty)
                                                {
                                                    AlertManager.ShowMini(err);
                                                }
                                            })
                                        , false, "1");
                                }
                            })
                        ,
                        new CallBackVoid(
                            () =>
                            {

                            }));
            }
            else
            {
                AnnouncementNewCtrl.ShowAnnouncementNew(false,
                   new CallBackVoid(
                           () =>
                           {
                               // 自动登陆
                               if (needAutoLogon)
                               {
                                   LogonBase.inst.Logon(data.user, data.pass, new CallBackInt(
                                           (uid) =>
                                           {
                                               logonQuickCtrl.RefreshServer();
                                           }),
                                       new CallBackString(
                                           (err) =>
                                           {
                                               logonQuickCtrl.RefreshServer();
                                               // 显示无效信息
                                               if (err != string.Empty)
                                               {
                                                   AlertManager.ShowMini(err);
                                               }
                                           })
                                       , false, "1");
                               }
                           })
                       ,
                       new CallBackVoid(
                           () =>
                           {

                           }));
            }
        }
        
    }

    /// <summary>
    /// Returns empty strings for user, password and nickname unless all three cookies exist, and
    /// gsId 0 when there is no LastServerId. A nickname that is found is also copied into RoleData.
    /// </summary>
    public LogonCookieData getCookieLogonInfo()
    {
        string user = string.Empty;
        string pass = string.Empty;
        string name = string.Empty;
        int gsId = 0;

		if (Cookie.Exist("Username") == true &&
        	Cookie.Exist("Password") == true &&
        	Cookie.Exist("Nickname3rd") == true)
		{
            user = Cookie.Get("Username");
            pass = Cookie.Get("Password");
            name = Cookie.Get("Nickname3rd");
            RoleData.Own().UserNickName = name;
		}
		
		if (Cookie.Exist("LastServerId") == true)
		{
		    // int.Parse throws a FormatException if the stored value is not an integer.
		    gsId = int.Parse(Cookie.Get("LastServerId"));
        }

        return new LogonCookieData(user, pass, name, gsId);
    }

    #region static instance
    private static LogonManagerCtrl _instance;

    public static LogonManagerCtrl inst
    {
        get { return _instance; }
    }
    #endregion static instance

    public delegate void OnLogonGSSuccess(bool isExistedRole);

    /// <summary>
    /// Requires a non-zero user id and a server with a non-zero id; either failure returns early,
    /// the second with an alert. After the connection opens, it sends the user, device, channel and
    /// server ids, and the reply handler decides whether onLogonGSSuccess is called.
    /// </summary>
    public void LogonGS(DataResource.ServerInfoModel gs, OnLogonGSSuccess onLogonGSSuccess)
    {
        RoleData role = RoleData.Own();

        if (role.UserID == 0)
        {
            Debug.LogError("error! userid == 0");
            return;
        }

        if (gs == null || gs.id == 0)
        {
            AlertManager.ShowMini(Strings.GetCookieSvrError._());
            return;
        }

        Debug.Log("开始连接游戏服务器...");

        DataHelper.GetInstance().CreateConnect(gs,
            new DataHelper.ConnectedResult(
                () =>
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic["user_id"] = role.UserID;
                    Common.AddDeviceInfosForDic(dic);
                    dic["channel_id"] = LogonBase.inst.channelId;
                    dic["gsid"] = gs.id;

					Debug.Log("请求登录到游戏服务器...");

                    DataHelper.GetInstance().SendDataAsync((ushort)PProtocol.eMessageType.LOGIN, (ushort)ELoginInterfaceID.LogonGS, dic, false,
                        new DataHelper.OnRequestSuccess(
                            (m, s, rst) =>
                            {
                                Debug.Log("本地保存服务器ID");
                                // The chosen server is recorded in the statics and the cookie
                                // before the reply subtype is checked, so it is remembered even
                                // when entry is refused.
                                logonGSID = gs.id;
                                logonGSNAME = gs.svrName;
                                Cookie.Set("LastServerId", gs.id.ToString());

                                // For successlogingsback, only errcode 2002 raises an alert; other
                                // codes end without one.
                                if (s == ELoginInterfaceID.successlogingsback)
                                {
                                    Debug.Log("登陆失败，已登陆");
                                    int result = int.Parse(rst["errcode"].ToString());

                                    if (result == 2002)
                                    {
                                        AlertManager.ShowMini(Strings.DoLoginAreaErrorHaveLog._());
                                    }
                                }
                                else if (s == ELoginInterfaceID.successlogingsok)
                                {
                                    Debug.Log("登陆成功");
                                   

                                    if (rst.ContainsKey("functionid"))
                                    {
                                        RoleData.Own().needGuideSysId = int.Parse(rst["functionid"].ToString());
                                    }

                                    {
                                        // successcode 2001 calls back with false, leading to role
                                        // creation, and 2003 calls back with true; any other code
                                        // calls nothing.
                                        int result = int.Parse(rst["successcode"].ToString());

                                        if (result == 2001)
                                        {
                                            Debug.Log("角色不存在");

                                            // 角色不存在 进入创建
                                            if (onLogonGSSuccess != null)
                                            {
                                                onLogonGSSuccess.Invoke(false);
                                            }
                                        }
                                        else if (result == 2003)
                                        {
                                            Debug.Log("角色存在");

                                            // 角色存在 进入游戏
                                            if (onLogonGSSuccess != null)
                                            {
                                                onLogonGSSuccess.Invoke(true);
                                            }
                                        }
                                    }
                                }
                            }),
						null);
                }),

            null);
    }

    /// <summary>
    /// 当前领奖次数
    /// </summary>
    private string goodInfo = string.Empty;

    // 获取物品信息
    void getGoodsInfo(object source, System.Timers.ElapsedEventArgs e)
    {
    }

    #region 进入战斗教学

    /// <summary>
    /// When true, JudgeShow shows the quick panel without auto-login.
    /// </summary>
    public static bool isBackFromGame = false;

    public void EnterInitBattle()
    {

    }
	
	/// <summary>
	/// When true at Start, the scene opens role creation directly; Start resets it to false.
	/// </summary>
	public static bool isFromInitBattle = false;

    public delegate void OnCreateRole(int playerId, string nickName);

    /// <summary>
    /// Runs a chain of async requests: player info, then the optional onCreateRole callback with
    /// the player id and nickname, then the card system, then the ShiLiCardSystem cards. Only after
    /// the last step does it forward to Home and report the entry to LogonBase.
    /// </summary>
    public void RequestDataAndGotoHome(OnCreateRole onCreateRole)
    {
        DataHelper.GetInstance().UpdatePlayerInfoAsync(
            new DataHelper.OnRequestSuccess(
                (m, s, rst) =>
                {
                    RoleData role = RoleData.Own();

                    if (onCreateRole != null)
                    {
                        onCreateRole.Invoke(role.PlayerID, role.NickName);
                    }

                    CardSystem.GetInstance().UpdateCardSystem(new CardSystem.OnUpdateCardSystemSuccess(
                        () =>
                        {
                            ShiLiCardSystem.inst.RequestShiliCards(new CallBackVoid(() =>
                            {
                                HomeScene.isEnterHomeFromLogon = true;
                                App.Forward(Scenes.Home);
                                LogonBase.inst.EnterGame(role.UserID.ToString(), role.NickName, role.Lv.ToString(), logonGSID.ToString(), logonGSNAME, string.Empty);
                                if(LogonBase.inst != null)
                                {
                                    LogonBase.inst.isInLogonScene = false;
                                }
								else
								{
									Debug.LogError("err! LogonBase.Inst==null!");
								}
                                // Clears the static instance, so inst returns null from here on;
                                // OnClickChangeUser in LogonQuickCtrl checks for that.
                                _instance = null;
                            }));
                        }));
                }));
    }

    #endregion 进入战斗教学

    /// <summary>
    /// Sends the nickname, the face and card indices, and s_param, which joins channel id, product
    /// and user name with trailing semicolons (for example a;b;c;). Returns early when there is no
    /// user id.
    /// </summary>
    public void CreateRole(string nickname, int selectFaceIndex, int selectCardIndex, string ext = "")
    {
        RoleData role = RoleData.Own();

        if (role.UserID == 0)
        {
            Debug.LogError("error! userid == 0");
            return;
        }

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["user_id"] = role.UserID;
        dic["nick_name"] = nickname;
        dic["face_id"] = selectFaceIndex;
        dic["select_card"] = selectCardIndex;
        dic["s_param"] = (LogonBase.inst.channelId + ";" + App.product + ";" + role.UserName + ";");

        Common.AddDeviceInfosForDic(dic);
        DataHelper.GetInstance().SendDataAsync((ushort)PProtocol.eMessageType.LOGIN, (ushort)ELoginInterfaceID.LogonRole, dic, true,
            new DataHelper.OnRequestSuccess(
                (m, s, rst) =>
                {
                    // Code 0 loads data and goes home, reporting the new role through
                    // RequestCreatroleData. Code 1001 is only logged, and 1002 shows the name-used
                    // alert. Any other code shows errMsg when the reply has one, and otherwise the
                    // generic nickname error.
                    int code = int.Parse(rst["code"].ToString());

                    if (code == 0)
                    {
                        // 创建角色成功
						RequestDataAndGotoHome(RequestCreatroleData);
                    }
                    else if (code == 1001)
                    {
                        // 角色名已经存在
                        Debug.Log(Strings.CreateRoleExist._());
                    }
                    else if (code == 1002)
                    {
                        AlertManager.ShowMini(Strings.RoleNameUsed._());
                    }
                    else
                    {
                        // 角色名无效
                        string tipText = Strings.NickNameError._();

                        if (rst.ContainsKey("errMsg"))
                        {
                            tipText = rst["errMsg"].ToString();
                        }

                        AlertManager.ShowMini(tipText);
                    }

                    Debug.Log("CREATE ROLE CODE: " + Json.Serialize(rst));
                }),
            null);
    }

    /// <summary>
    /// Passed to RequestDataAndGotoHome as onCreateRole, so it runs after player info is refreshed
    /// and before card loading. It reports the role to LogonBase with the stored server id and
    /// name.
    /// </summary>
    private void RequestCreatroleData(int playerId, string nickname)
    {
        RoleData role = RoleData.Own();

        Debug.Log(string.Format("SDK CreateRole:roleId:{0},roleName:{1},roleLevel:{2},serverId:{3},serverName:{4}",
                 playerId, nickname, role.Lv, logonGSID, logonGSNAME));
        LogonBase.inst.CreatRole(role.UserID.ToString(), nickname, role.Lv.ToString(), logonGSID.ToString(), logonGSNAME, string.Empty);
    }

    /// <summary>
    /// Fire-and-forget: sends the operation string with the user id as login message 299 and
    /// expects no reply.
    /// </summary>
    public void RequestLogWithoutBack(string operate)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["user_id"] = RoleData.Own().UserID;
        dic["operate"] = operate;
        // 发送留日志协议
        DataHelper.GetInstance().SendDataWithoutBack((ushort)PProtocol.eMessageType.LOGIN, (ushort)299, dic);
    }
}
