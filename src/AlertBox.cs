/*
 * Shows a single reusable dialog built from a prefab, with a title, a message and one of two
 * button layouts. GetInstance creates it once under the "Panel" base object. Show fills in the
 * text and callbacks, clears older dialogs under the "Dialog" mark object and plays a pop-in
 * scale. Clicks go through UIEventListener handlers that first deactivate the box and then call
 * the callback Show stored, so each callback runs with the box already hidden.
 */
using UnityEngine;
using System;

public class AlertBox : MonoBehaviour
{
    public GameObject Mask;
    public GameObject BtnOk;
    public GameObject BtnCancel;
    public GameObject TopBarBg;
    public UILabel title;
    public UILabel labelTitle;
    public UILabel labelContent;
    public UILabel labelBtn;
    public OnOk onOk;
    public OnCancel onCancel;
    /// <summary>
    /// Called by the type 2 cancel button; Show assigns it only when type is 2.
    /// </summary>
    public OnCancel onOkCancelType2;

    /// <summary>
    /// When true, clicks on Mask are ignored, so the box can only be closed with its buttons.
    /// </summary>
    private bool _isModal = true;
    public GameObject btnType1Go;
    public GameObject btnType2Go;
    public GameObject btnType2Certain;
    public GameObject btnType2Cancel;
    public UILabel btnType2CertainLabel;
    public UILabel btnType2CancelLabel;

    public delegate void OnOk();

    public delegate void OnCancel();

    private static AlertBox _instance = null;


    private void Awake()
    {
        title.text = Strings.Tip;

        UIEventListener.Get(BtnOk).onClick = OnBtnClickOk;
        UIEventListener.Get(BtnCancel).onClick = OnBtnClickCancel;
        // The type 1 OK button and the type 2 confirm button both call OnBtnClickOk, so onOk
        // serves both layouts.
        UIEventListener.Get(btnType2Certain).onClick = OnBtnClickOk;
        UIEventListener.Get(btnType2Cancel).onClick = OnBtnClickNo;
        UIEventListener.Get(this.Mask).onClick = OnBtnClickMask;

        labelBtn.text = Strings.topOkBtnLable;
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Instantiates the prefab on the first call and caches its AlertBox component; later calls
    /// return the same box and reset neither its position nor its content.
    /// </summary>
    public static AlertBox GetInstance()
    {
        if (_instance == null)
        {
            GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Common/AlertBox")) as GameObject;

            Transform trans = obj.transform;
            trans.parent = ObjectManage.GetBaseObject("Panel").transform;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            _instance = obj.GetComponent<AlertBox>();
        }
        return _instance;
    }

    // show box
    public void Show(string msg, string title, bool showOk, bool showCancel, bool isModal, 
        OnOk fOnOk, OnCancel fOnCancel, string layer = "Default", int type = 1, string btnOkLabel = "", string btnCancelLabel = "", OnCancel fOnCancelType2 = null,
        bool isShowTop=true)
    {
        gameObject.SetActive(true);
        onOk = fOnOk;
        onCancel = fOnCancel;
        labelTitle.text = title;
        labelContent.text = msg;
        BtnOk.SetActive(showOk);
        BtnCancel.SetActive(showCancel);
        _isModal = isModal;
        TopBarBg.SetActive(isShowTop);

        RemoveOldAlert();
        PlayeAnim();
        try
        {
            // processedText is the label text after wrapping. A message that wraps or contains a
            // line break is left-aligned, and a single line stays centered.
            if (labelContent.processedText.Contains("\n"))
            {
                labelContent.pivot = UIWidget.Pivot.Left;
            }
            else
            {
                labelContent.pivot = UIWidget.Pivot.Center;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("接入泰奇SDK时，发现processedText内部报空！");
            Debug.LogError(ex.StackTrace);
        }

        // Only a non-default layer triggers Common.ChangeLayerTo; otherwise the box keeps whatever
        // layer it already has.
        if (layer != "Default")
        {
            Common.ChangeLayerTo(transform, layer);
        }

        // Type picks the button group; values other than 1 or 2 leave both groups as they were.
        if(type == 1)
        {
            btnType1Go.SetActive(true);
            btnType2Go.SetActive(false);
        }
        else if(type == 2)
        {
            btnType1Go.SetActive(false);
            btnType2Go.SetActive(true);
            btnType2CertainLabel.text = btnOkLabel;
            btnType2CancelLabel.text = btnCancelLabel;
            onOkCancelType2 = fOnCancelType2;
        }
    }

    private void PlayeAnim()
    {
        // Halves the current scale, then tweens back to one over 0.3 s with a bounce, e.g. 1 to
        // 0.5 to 1.
        transform.localScale *= 0.5f;
        TweenScale tween = TweenScale.Begin(gameObject, 0.3f, Vector3.one);
        tween.method = UITweener.Method.BounceIn;
        tween.style = UITweener.Style.Once;
    }

    private void RemoveOldAlert()
    {
        GameObject go_tips = ObjectManage.GetMarkObject("Dialog");
        if (go_tips != null)
        {
            Common.ClearAllOldContents(go_tips.transform, false);
        }
    }

    /// <summary>
    /// Hide fires onCancel whenever it is set, so closing the box from code counts as a cancel.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        if (onCancel != null)
        {
            onCancel();
        }
    }

    private void OnBtnClickOk(GameObject go)
    {
        gameObject.SetActive(false);
        if (onOk != null)
        {
            onOk();
        }
    }

    private void OnBtnClickNo(GameObject go)
    {
        gameObject.SetActive(false);
        if (onOkCancelType2 != null)
        {
            onOkCancelType2();
        }
    }

    private void OnBtnClickCancel(GameObject go)
    {
        Hide();
    }

    private void OnBtnClickMask(GameObject go)
    {
        // Taps outside a modal box do nothing; a non-modal box closes and fires onCancel through
        // Hide.
        if (_isModal)
        { // not disappear
            return;
        }
        else
        {
            Hide();
        }

    }
}
