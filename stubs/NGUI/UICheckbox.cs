// Stand-in for NGUI's UICheckbox: keeps its state, groups radio buttons and reports changes.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public bool startsChecked = true;
    public string functionName = "OnActivate";
    public OnStateChange onStateChange;
    bool mChecked = true;
    bool mStarted;
    // Kept in non-public fields so that an unset one stays empty (null means: this object / no group).
    [SerializeField] Transform mRadioButtonRoot;
    [SerializeField] GameObject mEventReceiver;

    public Transform radioButtonRoot { get { return mRadioButtonRoot; } set { mRadioButtonRoot = value; } }
    public GameObject eventReceiver { get { return mEventReceiver; } set { mEventReceiver = value; } }

    public bool isChecked
    {
        get { return mChecked; }
        // NGUI also lets a grouped box be unchecked when optionCanBeNone is set. Here only another
        // box of its group can turn it off.
        set { if (radioButtonRoot == null || value || !mStarted) Set(value); }
    }

    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            return;
        }
        if (mChecked == state) return;
        if (radioButtonRoot != null && state)
        {
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
        }
        mChecked = state;
        if (onStateChange != null) onStateChange(mChecked);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
    }
}
