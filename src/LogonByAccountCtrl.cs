/*
 * Account-and-password login panel. Show fills the static labels and clears the tip, and the
 * confirm click sends the typed credentials to LogonBase; on success, the manager switches back to
 * the quick-login panel.
 */
using UnityEngine;

public class LogonByAccountCtrl : MonoBehaviour
{
	public LogonManagerCtrl manager;
	
	public UIInput username;
	public UIInput password;
	public UILabel tipInput;
	
	public UILabel configm;
	public UILabel returns;
	public UILabel userName;
	public UILabel userPaw;

    public void Show()
    {
		configm.text = Strings.Certain._ ();
		returns.text = Strings.Return._ ();
		userName.text = Strings.logonLabels[4]._ ();
		userPaw.text = Strings.logonLabels[5]._ ();
		
        gameObject.SetActive(true);
        // Clears any tip left from an earlier visit.
        ShowTip(string.Empty);
    }

    void ShowTip(string tip)
    {
        tipInput.text = tip;
    }

    void OnClickConfirm()
    {
        string user_ = username.text;
        string pass_ = password.text;

        // On success the returned uid is ignored and the quick-login panel is shown; an empty
        // error string raises no alert.
        LogonBase.inst.Logon(user_, pass_,
           new CallBackInt(
                    (uid) =>
                    {
                        manager.HideAll();
                        manager.logonQuickCtrl.Show();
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
            , false, "1");

    }

    void OnClickReturn()
    {
        manager.HideAll();
        manager.logonQuickCtrl.Show();
    }

    void OnClickBuildNewAccount()
    {
        manager.HideAll();
        manager.logonRegisterCtrl.Show();
    }
}
