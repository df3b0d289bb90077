/*
 * Handles login, registration, logout and purchase for the game through interchangeable platform
 * back ends, plus Android SDK callback handlers and analytics helpers. Logon first checks the
 * logon-server connection, then fetches the server list, then calls the platform's Logon3rd.
 * Logon3rd reports back into OnLogon3rdSuccessed, which sends a Verify request. A successful reply
 * sets the user on RoleData and the shared verification flag, which VerifyGameStateByLogonSvr
 * requires before it asks to enter a game server. Subclasses differ only in how they obtain
 * credentials: LogonMobAndroid waits for string callbacks from its SDK helper, LogonOrigin accepts
 * the typed name directly, and LogonWelleVel checks it over HTTP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// MonoBehaviour living on the App game object, reached through inst. The base class gives default
/// behaviour and empty platform hooks that the subclasses below override.
/// </summary>
public class LogonBase : MonoBehaviour
{
 
    
  
    #region public var&&get|set

    // default is none!
    public string channelId = string.Empty;


    /// <summary>
    /// Stays false until Setup3rd is run through BeginSetup; LogonMobAndroid sets it to true there.
    /// </summary>
    protected bool _use3rdUI = false;
    public bool Use3rdUI
    {
        get
        {
            return _use3rdUI;
        }
    }


    /// <summary>
    /// Only Setup3rd overrides assign this; LogonMobAndroid sets it to false explicitly, and no
    /// class in this file sets it to true.
    /// </summary>
    protected bool _showUserCenterInMenu = false;
    public bool showUserCenterInMenu
    {
        get
        {
            return _showUserCenterInMenu;
        }
 
    }

    /// <summary>
    /// Empty until BeginSetup runs a subclass Setup3rd, which stores "Mob", "Origin" or "WelleVel".
    /// </summary>
    protected string _platForm = string.Empty;
    public string platform
    {
        get
        {
            return _platForm;
        }
    }


    // is in logon scene & logon gui exists
    public bool isInLogonScene = false;
    public int serverId = 0;
    public bool inExitConfirmation = false;
 
    #endregion



    #region main single class of LogonBase

    /// <summary>
    /// Returns null when App has no instance. Otherwise it returns whatever LogonBase-derived
    /// component is already on the App object, so a subclass added elsewhere wins. If none is found
    /// it adds LogonMobAndroid, making that the default platform. The error log fires only when
    /// hasSetup3rd is already true at that moment.
    /// </summary>
    public static LogonBase inst
    {
        get
        {
            if (App.GetInstance() == null)
            {
                return null;
            }

            GameObject gInst = App.GetInstance().gameObject;
            LogonBase inst = gInst.GetComponent<LogonBase>();

            if (inst == null)
            {
                if(hasSetup3rd)
                {
                    Debug.LogError("err! 第三方登陆组件已加载！");
                }
                Debug.Log("add component of logonbase");
                inst = gInst.AddComponent<LogonMobAndroid>();               
            }

            return inst;
        }

    }

    public static bool hasSetup3rd = false;
    /// <summary>
    /// Must be called on the chosen instance before platform, Use3rdUI or showUserCenterInMenu hold
    /// platform values, because only Setup3rd assigns them.
    /// </summary>
    public void BeginSetup()
    {
        Setup3rd();
    }

    #endregion

    

    #region logon api

    /// <summary>
    /// Does nothing while a story guide dialog exists. Otherwise it shows the exit prompt and ends
    /// the process only from the confirm delegate.
    /// </summary>
    public virtual void Exit()
    {
        if (StoryGuideDialogCtrl.GetExistInstance() != null)
        {
            Debug.Log("在引导中 不退出");
            return;
        }
        AlertManager.ShowModal(Strings.IsExit, delegate()
        {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
        },"Default",true);
    }
    
    /// <summary>
    /// Default change-user flow for platforms without their own SDK: it swaps the logon UI to the
    /// account panel and reports success with 0 immediately. LogonMobAndroid overrides this to log
    /// out through its SDK instead.
    /// </summary>
    public virtual void ChangeUser3rd(CallBackInt fSuccess, CallBackString fFailed)
    {
        if (LogonManagerCtrl.inst != null)
        {
            LogonManagerCtrl.inst.HideAll();
            LogonManagerCtrl.inst.logonAccountCtrl.Show();
            if (fSuccess != null)
            {
                fSuccess(0);
            }
        }
        else
        {
            if (fFailed != null)
            {
                fFailed("error!");
            }
            Debug.LogError("err! LogonManagerCtrl.inst == null");            
        }
    }


    /// <summary>
    /// The password and confirmation are compared only after the logon server connection check
    /// calls back, so a mismatch is reported asynchronously. On LogonBase and LogonMobAndroid,
    /// Register3rd is empty, so neither callback fires after a matching pair.
    /// </summary>
    public void Register(string username, string password, string confirm, CallBackVoid fSuccess, CallBackString fFailed)
    {
        
        DataHelper.GetInstance().JudgeConnectLogonSvr(delegate(){

            if (password != confirm)
            {
                if (fFailed != null)
                {
                    fFailed(Strings._(Strings.RegisterConfirmError,true));
                }
                return;
            }
            Register3rd(username, password, fSuccess, fFailed);
        
        });
    }

    public delegate void OnGetGameSvrSuccess(List<DataResource.ServerInfoModel> svr);
    /// <summary>
    /// Both callbacks are handed straight to ServerInfoModel.InitGameSvrInfo once the logon server
    /// connection is confirmed.
    /// </summary>
    public void RequestServerList(OnGetGameSvrSuccess fSuccess, CallBackString fFailed)
    {
        DataHelper.GetInstance().JudgeConnectLogonSvr(delegate()
        {
            DataResource.ServerInfoModel.InitGameSvrInfo(fSuccess,fFailed);
        });
    }
    /// <summary>
    /// Cleared at the start of every Logon, on activation cancel and on logout, and set only by
    /// OnLogonVerifySuccess. VerifyGameStateByLogonSvr refuses to run while it is false.
    /// </summary>
    private bool _hasVerifySuccess = false;
    public bool HasVerifySuccess
    {
        get
        {
            return _hasVerifySuccess;
        }
    }
    /// <summary>
    /// Entry point for a full login. Success is reported with the user id, either directly or, for
    /// result code 1001, only after an activation code is accepted. Failure receives either the
    /// server's text or, for two special comma-formatted errors, handling described below. param
    /// defaults to "1" and is passed unchanged down to Logon3rd.
    /// </summary>
    public void Logon(string username, string password, CallBackInt fSuccess, CallBackString fFaield, bool isForChangeUser = false, string param = "1")
    {

        _hasVerifySuccess = false;
        
        DataHelper.GetInstance().JudgeConnectLogonSvr(delegate()
        {
            LogonRequest(username, password, isForChangeUser, delegate(int uid, int resultCode)
            {
                // Because OnLogonVerifySuccess has already run by now, the user is verified even
                // while the activation dialog is open; setting ignoreActiveCode skips the dialog
                // and treats 1001 as success.
                if (resultCode == 1001 && !App.GetInstance().ignoreActiveCode)
                {
                    // The dialog takes three delegates in order: one opens the configured
                    // activation-code page, one submits the typed code, and one handles cancel.
                    AlertManager.ShowActive(Strings._(Strings.PleaseInputActiveCodeTitle, true), Strings._(Strings.PleaseInputActiveCodeDesc, true), Strings._(Strings.PleaseInputActiveCode, true), delegate
                    {
                        Application.OpenURL(ConfigSystem.GetInstance().GetParamByKey("url_csdk_active_code"));
                    }, delegate(string sInput)
                    {

                        Dictionary<string, object> stcDic = new Dictionary<string, object>();
                        stcDic["user_id"] = uid;
                        stcDic["activecode"] = sInput;
		



                        DataHelper.GetInstance().SendDataAsync((ushort)ConstDefine.OPCodes.Logon,
                            (ushort)ConstDefine.LogonOPs.CheckActiveCode,
                            stcDic, true, delegate(ushort m, ushort s, Dictionary<string, object> rst)
                            {
                                // An empty err_msg in the CheckActiveCode reply means the code was
                                // accepted; the success callback then gets the uid from the
                                // original Verify reply.
                                string strMsg = rst["err_msg"].ToString();
                                if (string.IsNullOrEmpty(strMsg))
                                {                                   
                                    AlertManager.ShowMini(Strings._(Strings.ActiveSuccess, true));
                                    if (fSuccess != null)
                                    {
                                        fSuccess(uid);
                                    }

                                    if (activeAlert.inst != null)
                                    {
                                        activeAlert.inst.DestroyThis();
                                    }

                                }
                                else
                                {
                                    if (fFaield != null)
                                    {
                                        fFaield(strMsg);
                                    }
				
                                }
                            }, delegate()
                            {
                                // net error                                        
                                if (fFaield != null)
                                {
                                    fFaield(Strings._(Strings.NetError, true));
                                }
                            });
                    }, delegate()
                    {
                        // Cancelling the activation undoes the verification flag that
                        // OnLogonVerifySuccess set, so a later VerifyGameStateByLogonSvr is
                        // refused.
                        _hasVerifySuccess = false;
                        if (fFaield != null)
                        {
                            fFaield(Strings._(Strings.CancelActive, true));
                        }

                    });

                }
                else if(fSuccess != null)
                {
                    fSuccess(uid);
                }

            }, delegate(string errMsg)
            {
                // Special errors are comma-separated with exactly three parts, and the two kinds
                // order their fields differently. "update_client,<description>,<url>" shows the
                // download prompt and calls no failure callback.
                // "active_client,<url>,<description>" shows a modal that opens the URL and reports
                // an empty failure string. Any other text, including three-part text with another
                // first field, reaches fFaield unchanged.
                string[] aryErr = errMsg.Split(',');                
                if (aryErr.Length == 3 && aryErr[0] == "update_client") 
                {
                    string description = aryErr[1];
                    string url = aryErr[2];
                    Common.AlertDownloadClient(description, url);                  
                    return;
                }
                else if (aryErr.Length == 3 && aryErr[0] == "active_client")
                { 
                    string url = aryErr[1];
                    string description = aryErr[2];
                    AlertManager.ShowModal(description, delegate() {
                        Application.OpenURL(url);
                    }, "Default", true);
                    fFaield(string.Empty);                    
                    return;
                }
                fFaield(errMsg);
            },param
            );
        });
    }

    /// <summary>
    /// Asks the logon server whether the verified user may enter game server gs. It fails with an
    /// alert if gs is null or no Verify has succeeded since the last reset. It uses RoleData's
    /// current UserID, so it must follow a successful Logon.
    /// </summary>
    public void VerifyGameStateByLogonSvr(DataResource.ServerInfoModel gs, CallBackVoid fSuccess, CallBackString fFaield = null)
    {
        DataHelper.GetInstance().JudgeConnectLogonSvr(delegate()
        {
            if (gs == null)
            {
                string errNoGs = Strings._(Strings.HaveNotVerifyWithoutGS, true);
                AlertManager.Show(errNoGs);
                if (fFaield != null)
                {
                    fFaield(errNoGs);
                }
                return;
            }

            if (!_hasVerifySuccess)
            {
                string errNoVerify = Strings._(Strings.HaveNotVerifyUser, true);
                AlertManager.Show(errNoVerify);
                if (fFaield != null)
                {
                    fFaield(errNoVerify);
                }
                return;
            }

            int uid = RoleData.Own().UserID;
            Dictionary<string, object> stcDic = new Dictionary<string, object>();
            stcDic["gs_id"] = gs.id;
            stcDic["user_id"] = uid;

            DataHelper.GetInstance().SendDataAsync((ushort)ConstDefine.OPCodes.Logon,
                (ushort)ConstDefine.LogonOPs.VerifyGameState,
                stcDic, true, delegate(ushort m, ushort s, Dictionary<string, object> dicRst)
                {
                    // err_msg, resultMsg and CreateNewAccount are read without key checks, so
                    // every reply must carry all three.
                    string err_msg = dicRst["err_msg"].ToString();
                    int resultMsg = int.Parse(dicRst["resultMsg"].ToString());
                    bool canCreateNew = int.Parse(dicRst["CreateNewAccount"].ToString()) == 1;

                    // This check comes before resultMsg, so a reply with CreateNewAccount other
                    // than 1 fails even when resultMsg is 0.
                    if (!canCreateNew)
                    {
                        string errCreate = Strings._(Strings.CannotCreateNew, true);
                        AlertManager.Show(errCreate);
                        if (fFaield != null)
                        {
                            fFaield(errCreate);
                        }
                        return;
                    }

                    // Any non-zero resultMsg ends processing here. Only 2 leads anywhere, to the
                    // queue screen, which receives both callbacks; other non-zero values return
                    // with neither callback called.
                    if (resultMsg != 0)
                    {
                        // waiting in line
                        if (resultMsg == 2)
                        {
                            // The four queue fields are required only when resultMsg is 2 and are
                            // passed to LogonWaitLineCtrl.Show in a different order from how they
                            // are read.
                            int timeForecast = int.Parse(dicRst["time_forecast"].ToString());
                            int linePlayerCount = int.Parse(dicRst["line_player_count"].ToString());
                            int timeNextRequest = int.Parse(dicRst["time_next_request"].ToString());
                            int lineAllPlayerCount = int.Parse(dicRst["line_all_player_count"].ToString());
                            LogonWaitLineCtrl.Show(gs, linePlayerCount, lineAllPlayerCount, timeNextRequest, timeForecast, gs.svrName, fSuccess, fFaield);
                        }
                        return;
                    }

                    if (string.IsNullOrEmpty(err_msg))
                    {
                        // The reply may replace the stored user id; without a "uid" key the id set
                        // by Verify is kept.
                        if (dicRst.ContainsKey("uid"))
                        {
                            RoleData.Own().UserID = int.Parse(dicRst["uid"].ToString());
                        }
                        if (fSuccess != null)
                        {
                            fSuccess();
                        }
                    }
                    else
                    {
                        AlertManager.Show(err_msg);
                        if (fFaield != null)
                        {
                            fFaield(err_msg);
                        }
                    }
                }, null);
        });
    }

    
    /// <summary>
    /// Runs the platform Logon3rd only after the server list loads; a server list failure goes
    /// straight to fFaield. The callbacks are kept in fields because OnLogon3rdSuccessed is handed
    /// over as a method delegate and cannot capture them. A second login started before the first
    /// Verify reply therefore replaces the first caller's callbacks.
    /// </summary>
    private void LogonRequest(string username, string password, bool isForChangeUser,
        OnLogonRequestSuccess fSuccess, CallBackString fFaield, string param = "1")
    {
        Debug.Log("获取服务器列表...");
        RequestServerList(delegate(List<DataResource.ServerInfoModel> svrs)
        {
            Debug.Log("开始登陆...");
            _fSuccessLogon3rd = fSuccess;
            _fFailLogon3rd = fFaield;
            Logon3rd(username, password, isForChangeUser, new OnLogon3rdSuccess(OnLogon3rdSuccessed), fFaield, param);
        }, fFaield);
    }
    /// <summary>
    /// Set by LogonRequest and cleared after each Verify reply, whether it succeeds or fails.
    /// </summary>
    OnLogonRequestSuccess _fSuccessLogon3rd = null;
    CallBackString _fFailLogon3rd = null;

    /// <summary>
    /// Called by a platform's Logon3rd with the account name, a display name, a password and an ext
    /// string. It stores the first three in Cookie, then sends them to the logon server for
    /// verification.
    /// </summary>
    protected void OnLogon3rdSuccessed(string rstUser, string nickName3rd, string rstPass, string ext)
    {
        Cookie.Set("Username", rstUser,true);
        Cookie.Set("Password", rstPass,true);
        Cookie.Set("Nickname3rd", nickName3rd,true);
        Common.SetCustEvent(1);
        
        DataHelper.GetInstance().JudgeConnectLogonSvr(delegate()
        {
            
            Dictionary<string, object> stcDic = new Dictionary<string, object>();
            string[] splits = null;
            string partner_id = string.Empty;
            string spreader_id = string.Empty;
            // ext holds "partner;spreader". For example, "p1;s2" gives partner "p1" and spreader
            // "s2", "p1" gives spreader "", and an empty ext leaves both empty.
            if (!string.IsNullOrEmpty(ext))
            {
                splits = ext.Split(';');
                int field_id = 0;
                if (splits.Length > field_id)
                {
                    partner_id = splits[field_id++];
                }

                if (splits.Length > field_id)
                {
                    spreader_id = splits[field_id++];
                }


            }

            // channelId is overwritten on every login, including with an empty value when ext is
            // empty.
            channelId = partner_id;

            int rollclient_index = RollRemoteManager.inst.getCurrentIndex();

            stcDic["username"] = rstUser;
            stcDic["password"] = rstPass; // 密码为明文
            stcDic["version"] = App.bundleVersion;
            // For example, partner "p1", spreader "s2" and roll index 3 give "p1;s2;3;".
            stcDic["s_param"] = partner_id + ";" + spreader_id + ";" + rollclient_index + ";";
            Common.AddDeviceInfosForDic(stcDic);

            DataHelper.GetInstance().SendDataAsync((ushort)ConstDefine.OPCodes.Logon,
                (ushort)ConstDefine.LogonOPs.Verify,
                stcDic, true, delegate(ushort m, ushort s, Dictionary<string, object> rst)
                {
                    Debug.Log("OnLogon3rdSuccessed: net back");
		

                    string err_msg = rst["err_msg"].ToString();
                    int resultMsg = 0;
                    // resultMsg defaults to 0 when missing, so Logon treats the reply as a plain
                    // success; 1001 here leads to the activation dialog in Logon.
                    if(rst.ContainsKey("resultMsg"))
                    {
                        resultMsg = int.Parse(rst["resultMsg"].ToString());
                    }
                    // param_out is split on ';' into a bundle version and URL that are only
                    // logged; missing parts become empty strings.
                    if(rst.ContainsKey("param_out"))
                    {
                        string[] splits2 = rst["param_out"].ToString().Split(';');
                        int fieldid = 0;
                        string s_bundleversion = splits2.Length > fieldid?splits2[fieldid]:string.Empty;
                        fieldid++;
                        string s_bundleurl = splits2.Length > fieldid?splits2[fieldid]:string.Empty;
                        Debug.Log("bundle version:" + s_bundleversion + " # "+s_bundleurl);

                    }
                    
                   
                    // On success the user state is updated before the caller's callback runs, so
                    // the callback already sees the new UserID and a set verification flag.
                    if (string.IsNullOrEmpty(err_msg))
                    {
                        int uid = int.Parse(rst["user_id"].ToString());

                        OnLogonVerifySuccess(rstUser, rstPass, nickName3rd, uid);
                        if (_fSuccessLogon3rd != null)
                        {
                            _fSuccessLogon3rd(uid, resultMsg);
                        }
                    }
                    else
                    {
                        if (_fFailLogon3rd != null)
                        {
                            _fFailLogon3rd(err_msg);
                        }
                    }
                    // Clearing here means each stored callback pair is used for at most one Verify
                    // reply.
                    _fSuccessLogon3rd = null;
                    _fFailLogon3rd = null;
                        

                }, null);
        
        
        
        
        });

    }

    /// <summary>
    /// Stores the verified account on RoleData, marks the session verified and refreshes the
    /// quick-logon panel when the logon UI exists.
    /// </summary>
    void OnLogonVerifySuccess(string username, string password, string nickname3rd, int uid)
    {
        RoleData.Own().UserID = uid;
        RoleData.Own().UserName = username;
        _hasVerifySuccess = true;
        Debug.Log("OnLogonVerifySuccess: username:" + username
            + " nickname3rd:" + nickname3rd + " uid:" + uid);

        if (LogonManagerCtrl.inst != null)
        {
            LogonManagerCtrl.inst.logonQuickCtrl.RefreshUser();
        }


    }

    /// <summary>
    /// Resets the session state, then forwards to the LogonQuick scene unless isInLogonScene says
    /// the logon UI is already showing. isBackFromGame is set first so the logon screens can see
    /// that this was a return from the game.
    /// </summary>
    protected void OnLogOutSuccess()
    {
        LogonManagerCtrl.isBackFromGame = true;
        _hasVerifySuccess = false;
        RoleData.Own().UserName = string.Empty;
        SceneManager.GetInstance().ClearClient();
        
        Debug.Log("call OnLogOutSuccess");

        if (!isInLogonScene)
        {
            Debug.Log("forward to logon...");
            App.Forward(Scenes.LogonQuick);

        }
        else
        {
            Debug.Log("in logon scene, don`t forward to logon scene...");
        }

    }

    /// <summary>
    /// resultCode is the Verify reply's resultMsg, or 0 when the reply has none.
    /// </summary>
    public delegate void OnLogonRequestSuccess(int uid, int resultCode );
    
    /// <summary>
    /// Platform hooks. The base Logon3rd calls neither callback, so a login on a plain LogonBase
    /// never completes.
    /// </summary>
    protected virtual void Setup3rd() { }
    protected virtual void Logon3rd(string username, string password, bool isForChangeUser, OnLogon3rdSuccess fSuccess, CallBackString fFailed, string param = "1") { }
    protected virtual void GetLastServerInfo() { }
    protected virtual void Register3rd(string username, string password,CallBackVoid fSuccess, CallBackString fFailed) { }

    /// <summary>
    /// With no SDK to ask, logout completes at once; LogonMobAndroid instead finishes logout from
    /// its SDK callback.
    /// </summary>
    public virtual void LogOut3rd()
    {
        OnLogOutSuccess();
    }

    public virtual void CreatRole(string roleId, string roleName, string roleLevel, string serverId, string serverName,string ext) { }

	public virtual void EnterGame(string roleId, string roleName, string roleLevel, string serverId, string serverName,string ext) { }

    public virtual void ShowFloatIcon(bool isShow) { }

    /// <summary>
    /// Default purchase only shows a "not open" notice; the subclasses override it.
    /// </summary>
    public virtual void OrderGoods(string orderNumber, double priceInPlatformCurrency, float count, string goodsId, string goodsName,
        string title, string playerId, string ext)
    {
        AlertManager.ShowMini(Strings._(Strings.NoOpen,true));  
    }

    public virtual void ShowUserCenter3rd()
    {

    }

    #endregion
}


/// <summary>
/// Login through MobSDKHelper. Requests go out through the helper, and results come back as JSON
/// strings to the U3D_ methods, which read the callbacks stored here.
/// </summary>
public class LogonMobAndroid : LogonBase
{
    CallBackString _onLogonFailed = null;
    OnLogon3rdSuccess _onLogonSuccess = null;

    CallBackInt _onChangeUserSuccess = null;
    CallBackString _onChangeUserFailed = null;
    /// <summary>
    /// Drops all stored callbacks so a late or repeated SDK reply cannot fire a callback from an
    /// earlier request.
    /// </summary>
    void ClearCallBack()
    {
        _onLogonSuccess = null;
        _onLogonFailed = null;
        _onChangeUserSuccess = null;
        _onChangeUserFailed = null;
    }

    protected override void Setup3rd()
    {
        _platForm="Mob";
        _use3rdUI = true;
        _showUserCenterInMenu = false;
      
    }
    

   
    public override void EnterGame(string roleId, string roleName, string roleLevel, string serverId, string serverName, string ext)
    {
        MobSDKHelper.MobSetRoleInfo(roleId, roleName, roleLevel, serverId, serverName, ext);
    }

    public override void OrderGoods(string orderNumber, double priceInPlatformCurrency, float count, string goodsId, string goodsName, 
        string title, string playerId, string ext)
    {
        MobSDKHelper.MobOrderGoods();
    }

    /// <summary>
    /// The SDK supplies the account itself, so the typed username, password, isForChangeUser and
    /// param are ignored.
    /// </summary>
    protected override void Logon3rd(string username, string password, bool isForChangeUser, OnLogon3rdSuccess fSuccess, CallBackString fFailed,string param)
    {
        _onLogonSuccess = fSuccess;
        _onLogonFailed = fFailed;

        MobSDKHelper.MobLogon();

    }

    /// <summary>
    /// Stores only the change-user callbacks before logging out. U3D_logOutCallBack then sees both
    /// set and starts a new login instead of returning to the logon scene.
    /// </summary>
    public override void ChangeUser3rd(CallBackInt fSuccess, CallBackString fFailed)
    {
        ClearCallBack();
        _onChangeUserSuccess = fSuccess;
        _onChangeUserFailed = fFailed;

        MobSDKHelper.MobLogOut();

    }


  
    /// <summary>
    /// An empty param is ignored and the stored callbacks are kept. Otherwise the JSON must carry
    /// userId to succeed. For example, userId "42" with userName "Bob" gives nickname
    /// "Bob(UID:42)", and without userName the nickname is "42". Password and ext are passed empty,
    /// so Verify gets an empty password and channelId becomes empty.
    /// </summary>
    void U3D_loginCallBack(string param)
    {
        Debug.LogError("MOB OnLoginResult:" + param);
        if (!string.IsNullOrEmpty(param))
        {
            Debug.LogError("MOB analize param");
            Dictionary<string, object> loginInfo = EDJson.Json.Deserialize(param) as Dictionary<string, object>;
            if (loginInfo.ContainsKey("userId"))
            {
                Debug.LogError("MOB has userid");
                string userName = loginInfo["userId"].ToString();
                string nickName3rd = string.Empty;

                if(loginInfo.ContainsKey("userName"))
                {
                    nickName3rd = loginInfo["userName"].ToString();
                    nickName3rd = nickName3rd +"(UID:"+userName+")";
                }
                else
                {
                     nickName3rd = userName;
                }

                Debug.Log("begin login in");
                if (_onLogonSuccess != null)
                {
                    Debug.Log("......._onLogonSuccess");
                    _onLogonSuccess(userName, nickName3rd, string.Empty,string.Empty);
                }
            }
            else
            {
                if (_onLogonFailed != null)
                {
                    _onLogonFailed("logon err!");
                }
            }

            ClearCallBack();
        }
    }

    /// <summary>
    /// Both change-user callbacks set means the logout came from ChangeUser3rd. Logon gets them as
    /// arguments before ClearCallBack runs, and the SDK picks the account since the name and
    /// password are empty. Otherwise the SDK logged out on its own and the game returns to the
    /// logon scene.
    /// </summary>
    void U3D_logOutCallBack(string param)
    {
        Debug.Log("call U3D_logOutCallBack");
		
        if (_onChangeUserSuccess != null && _onChangeUserFailed != null)
        {
            // normal change user                       
            Logon(string.Empty, string.Empty, _onChangeUserSuccess, _onChangeUserFailed);
            
        }
        else
        {
            // back to logon scene                      
            OnLogOutSuccess();
        }
		
        ClearCallBack();
    }

    void U3D_orderCallBack(string param)
    {
        Debug.Log("call U3D_orderCallBack:" + param);
    }
}

    

/// <summary>
/// Platform with no external account step. The typed name is used as both account and nickname, and
/// the logon server does the real check in Verify.
/// </summary>
public class LogonOrigin : LogonBase
{
    protected override void Setup3rd()
    {
        _platForm="Origin";
        _use3rdUI = false;
    }
    

    protected override void Register3rd(string username, string password,CallBackVoid fSuccess, CallBackString fFailed)
    {
        // Only exact empty strings are caught here.
        if (username == string.Empty || password == string.Empty)
        {
            if (fFailed != null)
            {
                fFailed("输入不能为空！");
            }
            return;
        }

        // Only lengths are checked: each must be 6 to 15 characters inclusive, so a 5-character
        // name fails and a 15-character one passes.
        if (username.Length < 6 || username.Length > 15
            || password.Length < 6 || password.Length > 15)
        {
            if (fFailed != null)
            {
                fFailed("必须输入6~15位字符，只能输入英文和数字");
            }
            return;
        }


        Dictionary<string, object> stcDic = new Dictionary<string, object>();
        stcDic["username"] = username;
        stcDic["password"] = password;
        stcDic["computer_id"] = "xxx";
        stcDic["spreader"] = "xxx";
        Common.AddDeviceInfosForDic(stcDic);

        DataHelper.GetInstance().SendDataAsync((ushort)ConstDefine.OPCodes.Logon,
            (ushort)ConstDefine.LogonOPs.Register,
            stcDic, true, delegate(ushort m, ushort s, Dictionary<string, object> rst)
            {
                // code must be present in the reply. 0 is success, 2001 and 2002 map to their own
                // messages, and every other value gets the generic registration error.
                int code = int.Parse(rst["code"].ToString());
                if (code == 0)
                {
                    if (fSuccess != null)
                    {
                        fSuccess();
                    }
                }
                else if(code == 2001)
                {
                    // account has exists
                    if (fFailed != null)
                    {
                        fFailed(Strings._(Strings.RegisterErrorHaveReg,true));
                    }
					
                }
                else if(code == 2002)
                {
                    if (fFailed != null)
                    {
                        fFailed(Strings._(Strings.RegisterErrorForbid,true));
                    }
                }
                else
                {
                    if (fFailed != null)
                    {
                        fFailed(Strings._(Strings.RegisterError,true));
                    }
                }
            }, null);
    }

    /// <summary>
    /// Succeeds at once without a network call, passing the name as both account and nickname and
    /// an empty ext, so channelId becomes empty after Verify.
    /// </summary>
    protected override void Logon3rd(string username, string password, bool isForChangeUser, OnLogon3rdSuccess fSuccess, CallBackString fFailed, string param)
    {
        if (username == string.Empty || password == string.Empty)
        {
            if (fFailed != null)
            {
                fFailed("输入不能为空！");
            }
            return;
        }
		
        if(fSuccess != null)		
        {
            fSuccess(username,username,password,string.Empty);
        }
    }
}

/// <summary>
/// Checks accounts against an HTTP service at AccountUrl before the logon server Verify. Names are
/// normalised the same way for registration and login.
/// </summary>
public class LogonWelleVel : LogonBase
{
    public static string AccountUrl = "http://account.wellevel.example";
	
    protected override void Setup3rd()
    {
		_platForm="WelleVel";
        _use3rdUI = false;
    }

    /// <summary>
    /// The name has '@' replaced by '#' and is lowercased, so "Ann@x" is sent as "ann#x"; the
    /// password is lowercased too and both are URL-escaped. A reply with result "ok" succeeds.
    /// "fail" forwards msg when present. Anything else, including unparseable JSON, logs the raw
    /// text and reports a generic failure. Download errors are passed through unchanged.
    /// </summary>
    protected override void Register3rd(string username, string password, CallBackVoid fSuccess, CallBackString fFailed)
    {
        string svrUrl=AccountUrl + "/QuickReg?account=";
		string uname = username.Replace("@","#");
		uname = uname.ToLower();
        string s2 = "&password=";
		string pass = password;
		pass = pass.ToLower();
        string s3= "&id=YOUR_APP_ID&";
        string url = svrUrl + WWW.EscapeURL(uname)+ s2 + WWW.EscapeURL(pass)+s3;
       
        Downloader.inst.wwwGet_Loading(url,delegate(string json) {
            Dictionary<string,object> jsonAfterDownload = EDJson.Json.Deserialize(json) as Dictionary<string,object>;

            if (jsonAfterDownload != null && jsonAfterDownload.ContainsKey("result"))
            {
                string retResult = jsonAfterDownload["result"].ToString();
                if (retResult == "ok")
                {
                   
                    if (fSuccess != null)
                    {
                        fSuccess();
                    }
                }
                else if (retResult == "fail")
                {
                    if (jsonAfterDownload.ContainsKey("msg"))
                    {
                        string msg_desc = jsonAfterDownload["msg"].ToString();
                        if (fFailed != null)
                        {
                            fFailed(msg_desc);
                        }
                    }
                    else
                    {
                        Debug.LogError(json);
                        if (fFailed != null)
                        {
                            fFailed("登陆服务器请求失败！");
                        }
                    }
                }
                else
                {
                    Debug.LogError(json);
                    if (fFailed != null)
                    {
                        fFailed("登陆服务器请求失败！");
                    }
                }
            }
            else
            {
                Debug.LogError(json);
                if (fFailed != null)
                {
                    fFailed("登陆服务器请求失败！");
                }
            }

        },delegate(string err)
        {
            if (fFailed != null)
            {
                fFailed(err);
            }
        });
    }

    /// <summary>
    /// The password is lowercased and hashed with GetMD5FromString, and flag is the same hash of
    /// s1, the normalised name and the hashed password. Only the name is URL-escaped. ret 1
    /// succeeds with the typed name and password, not the lowercased ones, and passes the name as
    /// nickname too. ret 0 forwards msg when present, and other values or replies that cannot be
    /// parsed give a generic failure. ret must parse as an integer.
    /// </summary>
    protected override void Logon3rd(string username, string password, bool isForChangeUser, OnLogon3rdSuccess fSuccess, CallBackString fFailed, string param)
    {
        string s1 = "YOUR_ACCOUNT_SALT";
        string svrUrl=AccountUrl + "/Login/check_account?user=";

		string uname = username.Replace("@","#");
		uname = uname.ToLower();
        string s2 = "&pwd=";
		string pass = password.ToLower();
        string spass = DataModule.GetMD5FromString(pass);
        string s3= "&flag=";
        string sflag = DataModule.GetMD5FromString(s1 + uname + spass);
        string url = svrUrl + WWW.EscapeURL(uname)+ s2 + spass+s3 + sflag;
       
        Downloader.inst.wwwGet_Loading(url,delegate(string json) {
            Dictionary<string,object> jsonAfterDownload = EDJson.Json.Deserialize(json) as Dictionary<string,object>;

            if (jsonAfterDownload != null && jsonAfterDownload.ContainsKey("ret"))
            {
                int retResult = int.Parse(jsonAfterDownload["ret"].ToString());
                if (retResult == 1)
                {
                   
                    if(fSuccess != null)
                    {
                        fSuccess(username,username,password,string.Empty);
                    }
                }
                else if (retResult == 0)
                {
                    if (jsonAfterDownload.ContainsKey("msg"))
                    {
                        string msg_desc = jsonAfterDownload["msg"].ToString();
                        if (fFailed != null)
                        {
                            fFailed(msg_desc);
                        }
                    }
                    else
                    {
                        Debug.LogError(json);
                        if (fFailed != null)
                        {
                            fFailed("登陆服务器请求失败！");
                        }
                    }
                }
                else
                {
                    Debug.LogError(json);
                    if (fFailed != null)
                    {
                        fFailed("登陆服务器请求失败！");
                    }
                }
            }
            else
            {
                Debug.LogError(json);
                if (fFailed != null)
                {
                    fFailed("登陆服务器请求失败！");
                }
            }

        },delegate(string err)
        {
            if (fFailed != null)
            {
                fFailed(err);
            }
        });


    }

    /// <summary>
    /// Ignores the price and most other arguments. It fills the configured recharge template by
    /// replacing "#1" with logonGSID, "#2" with the user name and "#3" with goodsId, then opens it
    /// in the browser. For example, "...?gs=#1&amp;u=#2&amp;g=#3" becomes
    /// "...?gs=5&amp;u=ann&amp;g=7".
    /// </summary>
    public override void OrderGoods(string orderNumber, 
		double priceInPlatformCurrency, 
		float count, 
		string goodsId, 
		string goodsName,
        string title, 
		string playerId, 
		string ext)
    {

        string rechargeUrl = ConfigSystem.GetInstance().GetParamByKey("url_wellevel_recharge");
        Debug.Log(rechargeUrl);
        rechargeUrl = rechargeUrl.Replace("#1", LogonManagerCtrl.logonGSID.ToString()).Replace("#2", RoleData.Own().UserName).Replace("#3", goodsId);       
        Application.OpenURL(rechargeUrl);



    }







}

/// <summary>
/// Analytics hook that only logs; OnAppMaEvent ignores its arguments.
/// </summary>
public class AppMaHelper : MonoBehaviour
{
	public AppMaHelper()
	{ 
	
	}
	public static void OnAppMaEvent(string event_name,string event_revenue_value)
	{
		Debug.Log("AppsMa is not open ");
	}
	
	/// <summary>
	/// Acts only when the CustEvent cookie is absent and the player level is 1 or lower. Values 1
	/// to 10 each send the same empty event, and 10 also sets the cookie, so every later call does
	/// nothing. Values outside 1 to 10 are ignored.
	/// </summary>
	public static void SetAppMaEvent(int e)
	{
		if (Cookie.Exist("CustEvent", true) == false && RoleData.Own().Lv <= 1)
		{
			switch (e)
			{
			case 1:
				OnAppMaEvent("", "0");
				break;
			case 2:
				OnAppMaEvent("", "0");
				break;
			case 3:
				OnAppMaEvent("", "0");
				break;
			case 4:
				OnAppMaEvent("", "0");
				break;
			case 5:
				OnAppMaEvent("", "0");
				break;
			case 6:
				OnAppMaEvent("", "0");
				break;
			case 7:
				OnAppMaEvent("", "0");
				break;
			case 8:
				OnAppMaEvent("", "0");
				break;
			case 9:
				OnAppMaEvent("", "0");
				break;
			case 10:
				OnAppMaEvent("", "0");
				Cookie.Set("CustEvent", "1", true);
				break;
			default:
				break;
			}
		}
	}

}
/// <summary>
/// Event hook whose only action is a log line; both arguments are ignored.
/// </summary>
public class AppsFlyerHelper : MonoBehaviour
{
	public AppsFlyerHelper()
	{ 
	
	}
	public static void OnAppsFlyerEvent(string event_name,string event_revenue_value)
	{
		Debug.Log("AppsFlyer is not open ");
	}

}
/// <summary>
/// Receives Android SDK results as JSON strings, parsed with LitJson, and records progress in
/// SdkInterface.LogText through _Log. In every handler, code 1000 is treated as success.
/// </summary>
public class AndroidSdkCallback : MonoBehaviour
{   
  
    public AndroidSdkCallback() { }

    /// <summary>
    /// Only "0" exits, calling PreExit before Application.Quit; any other value is logged and
    /// ignored.
    /// </summary>
    public void OnAlertDialogReturn(string msg)
    {
        _Log(string.Format(
            "AndroidSdkCallback - OnAlertDialogReturn: msg={0}", msg));

        if (msg == "0")
        {
            Singleton<SdkInterface>.Instance().PreExit();
            Application.Quit();
        }
    }

    public void OnCSDKInitResult(string json)
    {
        int code;
        string msg;
        _ParseJsonData(json, out code, out msg);
        _Log(string.Format(
            "AndroidSdkCallback - OnCSDKInitResult: code={0}, msg={1}", code, msg));

        if (code == 1000)
        {
            _Log("Init CSDK succeeded.");
            Singleton<SdkInterface>.Instance().Data.IsSdkInited = true;
        }
        else
        {
            // If failed, no more operations are needed. 
            _Log("Init CSDK failed!");
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one reads code as a JSON string and parses it, so the login
    /// JSON must quote it. On success it stores userId and token and shows the floating icon. Other
    /// codes only log.
    /// </summary>
    public void OnCSDKLoginResult(string json)
    {
        JsonData jd = JsonMapper.ToObject(json);
        int code = int.Parse((string)jd["code"]);
        string msg = (string)jd["msg"];
        _Log(string.Format(
            "AndroidSdkCallback - OnCSDKLoginResult: code={0}, msg={1}", code, msg));

        if (code == 1000)
        {
            _Log("SDK login succeded.");
            string uid = (string)jd["userId"];
            string sessionId = (string)jd["token"];
            Singleton<SdkInterface>.Instance().Data.IsSdkLogined = true;
            Singleton<SdkInterface>.Instance().Data.SdkUId = uid;
            Singleton<SdkInterface>.Instance().Data.SdkSessionId = sessionId;
            Singleton<SdkInterface>.Instance().ShowOrHideFloatingIcon(true);
        }
        else if (code == 1001)
        {
            _Log("Exit CSDK login UI, back to game UI.");
        }
        else
        {
            _Log("CSDK login failed!");
        }
    }

    public void OnCSDKPlayerCenterShown(string json)
    {
        int code;
        string msg;
        _ParseJsonData(json, out code, out msg);
        _Log(string.Format(
            "AndroidSdkCallback - OnCSDKPlayerCenterShown: code={0}, msg={1}", code, msg));

        if (code == 1000)
        {
            _Log("Show CSDK player center succeeded.");
        }
        else
        {
            _Log("Show CSDK player center failed!");
        }
    }

    /// <summary>
    /// Reads code directly as a JSON integer. The msg of a successful order is passed to PostOrder.
    /// </summary>
    public void OnCSDKOrderResult(string json)
    {
        JsonData jd = JsonMapper.ToObject(json);
        int code = (int)jd["code"];
        string msg = (string)jd["msg"];
        _Log(string.Format(
            "AndroidSdkCallback - OnCSDKOrderResult: code={0}, msg={1}", code, msg));

        if (code == 1000)
        {
            _Log("CSDK order succeeded.");
            Singleton<SdkInterface>.Instance().PostOrder(msg);
        }
        else
        {
            // If failed, no more operations are needed. 
            _Log("CSDK order failed!");
        }
    }

    /// <summary>
    /// balance must be a JSON long; it is then stored in a float for logging. The header line goes
    /// to Debug.Log rather than LogText.
    /// </summary>
    public void OnCSDKGetRemainingBalance(string json)
    {
        JsonData jd = JsonMapper.ToObject(json);
        int code = (int)jd["code"];
        string msg = (string)jd["msg"];
        Debug.Log(string.Format(
            "AndroidSdkCallback - OnCSDKGetRemainingBalance: code={0}, msg={1}", code, msg));

        if (code == 1000)
        {
            float balance = (long)jd["balance"];
            _Log("Remaining balance is " + balance);
        }
        else
        {
            _Log("CSDK doesn't support remaining balance!");
        }
    }

    /// <summary>
    /// On success it clears the stored SDK login state before PostLogout, so the logout handling
    /// sees the user as logged out.
    /// </summary>
    public void OnCSDKLogoutResult(string json)
    {
        int code;
        string msg;
        _ParseJsonData(json, out code, out msg);
        _Log(string.Format(
            "AndroidSdkCallback - OnCSDKLogoutResult: code={0}, msg={1}", code, msg));

        if (code == 1000)
        {
            _Log("CSDK logout succeded.");
            Singleton<SdkInterface>.Instance().Data.IsSdkLogined = false;
            Singleton<SdkInterface>.Instance().Data.SdkUId = string.Empty;
            Singleton<SdkInterface>.Instance().Data.SdkSessionId = string.Empty;
            Singleton<SdkInterface>.Instance().PostLogout();
        }
        else
        {
            _Log("CSDK logout failed!");
        }
    }
    
    public void OnCSDKExit(string json)
    {
        Application.Quit();
    }


    /// <summary>
    /// Shared parser for handlers whose JSON carries code as an integer and msg as a string.
    /// </summary>
    private void _ParseJsonData(string json, 
        out int code, out string msg)
    {
        JsonData jd = JsonMapper.ToObject(json);
        code = (int) jd["code"];
        msg = (string) jd["msg"];
    }
    
    /// <summary>
    /// Appends each message plus a newline to SdkInterface.LogText.
    /// </summary>
    private void _Log(string msg)
    {
        SdkInterface _data = Singleton<SdkInterface>.Instance();
        _data.LogText = _data.LogText + msg + '\n';
    }
}

/// <summary>
/// Singleton SDK interface built by the AndroidSdkInterfaceBase base class; its constructor
/// supplies Data with fixed arguments, and LogText collects the callback log.
/// </summary>
public class SdkInterface : AndroidSdkInterfaceBase<SdkInterface>
{
    public SdkInterface()
    {
        Data = new CnAndroidSdkData(SdkSource.Downjoy, SdkSource.Downjoy,331);
    }

    public string LogText { get; set; }
}
