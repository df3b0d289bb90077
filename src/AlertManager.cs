/*
 * Static entry points that send messages to alert widgets: mini toasts through AlertBoxMini (also
 * written to the log), standard and modal boxes through the AlertBox singleton, a loading
 * indicator through AlertLoading, and the activation dialog through activeAlert. Each method
 * fetches its widget instance on demand and passes a fixed set of flags, so callers pick a
 * behavior by choosing a method rather than by setting flags.
 */
using UnityEngine;

public class AlertManager {

    public static void ShowMini(string msg)
    {
        Debug.Log(msg);
        AlertBoxMini.GetInstanceInactive(Color.white).Show(msg);
    }

    public static void ShowMiniWithColor(string msg, Color txtColor)
    {
        Debug.Log(msg);
        AlertBoxMini.GetInstanceInactive(txtColor).Show(msg);
    }

    public static void Show(string msg)
    {
        AlertBox.GetInstance().Show(msg, string.Empty, false, false, false, null, null);
    }

    public static void ShowModal(string msg, AlertBox.OnOk fOnOk, string layer = "Default", bool IsShow =true)
    {
        // When IsShow is false no box appears and fOnOk runs at once, so the caller continues as
        // if the user had confirmed. fOnOk must not be null on this path.
        if (!IsShow)
        {
            fOnOk();
            return;
        } 
        AlertBox.GetInstance().Show(msg, string.Empty, true, true, true, fOnOk, null, layer );
    }


    public static void ShowModal(string msg, AlertBox.OnOk fOnOk, AlertBox.OnCancel fOnCancel, string layer = "Default", int type = 1, string btnOkLabel = "", string btnCancelLabel = "", AlertBox.OnCancel fOnCancelType2 = null, bool isShowtop = true)
    {
        AlertBox.GetInstance().Show(msg, string.Empty, true, true, true, fOnOk, fOnCancel, layer, type, btnOkLabel, btnCancelLabel, fOnCancelType2, isShowtop);
    }

    public static void ShowModalWithOnlyOk(string msg, AlertBox.OnOk fOnOk, int type = 1, string btnOkLabel = "", string btnCancelLabel = "", AlertBox.OnCancel fOnCancelType2 = null, bool isShowtop = true)
    {
        // Same call as the two-button modal, but the fourth argument is false, no cancel callback
        // is passed and the layer is always "Default".
        AlertBox.GetInstance().Show(msg, string.Empty, true, false, true, fOnOk, null, "Default", type, btnOkLabel, btnCancelLabel, fOnCancelType2, isShowtop);
    }


    public static void ShowLoading(bool isShow)
    {
        if(isShow){
            AlertLoading.GetInstance().Show();
        }else{
            AlertLoading.GetInstance().Hide();
        }
    }

    public static void ShowActive(string title, string msg, string reminderUpInput, activeAlert.OnGet onget, activeAlert.OnActive onactive,CallBackVoid onClose)
    {
        activeAlert.GetInstance().Show(title,msg,reminderUpInput, onget, onactive,onClose);
    }
}
