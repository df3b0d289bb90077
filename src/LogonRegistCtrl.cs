/*
 * Register panel. Show activates the panel and clears both hint labels. OnClickRegist captures the
 * three fields and makes sure the logon server connection exists. It then registers, and after a
 * successful registration it logs in with the same name and password. Login success and login
 * failure both return to the quick-logon panel. OnClickLogin switches to the account login panel.
 */
#region

using SocketAgent;
using UnityEngine;

#endregion

public class LogonRegistCtrl : MonoBehaviour
{
    public UIInput confirmPass; // 确认密码
    public UILabel tipInputPass; // 密码提示
    public UILabel tipInputUser; // 帐号提示
    public LogonManagerCtrl manager;
    public UILabel register;
    public UIInput username; // 账户
    public UIInput password; // 密码

    // Use this for initialization
    private void Start()
    {
        register.text = Strings.@_(Strings.Register);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    // 显示
    public void Show()
    {
        gameObject.SetActive(true);
        ShowTip(string.Empty, string.Empty);
    }

    // 显示提示
    private void ShowTip(string forUser, string forPass)
    {
        tipInputUser.text = forUser;
        tipInputPass.text = forPass;
    }

    #region UI回调函数

    /// <summary>
    ///     选择界面跳转的账户登陆界面
    /// </summary>
    private void OnClickLogin()
    {
        manager.HideAll();
        manager.logonAccountCtrl.Show();
    }

    /// <summary>
    ///     点击注册发送请求
    /// </summary>
    private void OnClickRegist()
    {
        // The field texts are read once here, so edits made while the requests run do not change
        // what is sent.
        var uname = username.text;
        var pass = password.text;
        var confirm = confirmPass.text;
        DataHelper.GetInstance().JudgeConnectLogonSvr(delegate
        {
            // 成功回调
            LogonBase.inst.Register(uname, pass, confirm, delegate
            {
                // A successful registration immediately logs in with the same credentials.
                LogonBase.inst.Logon(uname, pass, delegate
                {
                    // onlogonSucess
                    manager.HideAll();
                    manager.logonQuickCtrl.Show();
                },
                    delegate(string err)
                    {
                        // onlogonFailed
                        manager.HideAll();
                        manager.logonQuickCtrl.Show();
                        // An empty error text suppresses the alert, but the panel switch above
                        // still happens.
                        if (err != string.Empty)
                        {
                            AlertManager.ShowMini(err);
                        }
                    },
                    false,
                    "1");
            }, delegate(string err)
            {
                // 失败回调
                if (err != string.Empty)
                {
                    AlertManager.ShowMini(err);
                }
            });
        });
    }

    #endregion
}
