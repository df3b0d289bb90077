// Stand-in for NGUI's UIInput: keeps the text (shown on its label); typed text is announced with
// OnInputChanged and the Enter key sends OnSubmit to its receiver.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public int maxChars;
    public string functionName = "OnSubmit";
    [SerializeField] string mText = "";
    [SerializeField] string mDefaultText = "";
    // Non-public so that an unset receiver stays empty (null means: this object).
    [SerializeField] GameObject mEventReceiver;

    public GameObject eventReceiver { get { return mEventReceiver; } set { mEventReceiver = value; } }

    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            if (label != null && mText == "") label.text = value;
            mDefaultText = value;
        }
    }

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            if (label != null) label.text = mText == "" ? mDefaultText : mText;
        }
    }

    // NGUI's Append, public so the start can type: characters are appended, backspace removes one,
    // Enter submits.
    public void Append(string input)
    {
        foreach (char c in input)
        {
            if (c == '\n' || c == '\r')
            {
                GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
                receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
                continue;
            }
            if (c == '\b') { if (mText.Length > 0) text = mText.Substring(0, mText.Length - 1); }
            else if (maxChars <= 0 || mText.Length < maxChars) text = mText + c;
            else continue;
            SendMessage("OnInputChanged", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
