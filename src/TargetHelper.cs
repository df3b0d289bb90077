/*
 * Forwards NGUI click or press events as a SendMessage call of methodName on gameObj, with this
 * object as the argument. The mode is chosen by target. In Press mode, holding repeats the call
 * every 5 frames until release.
 */
#region

using UnityEngine;

#endregion

public class TargetHelper : MonoBehaviour
{
    public enum Target
    {
        Click = 0,
        Press = 1
    }

    public string methodName = string.Empty;
    public GameObject gameObj;
    public Target target;

    private int frameID = 0;
    private bool isPressDown = false;

    private void Update()
    {
        if (isPressDown)
        {
            if (frameID % 5 == 0)
            {
                callMethod();
            }
        }
        frameID++;
    }

    private void OnClick()
    {
        if (target == Target.Click)
        {
            callMethod();
        }
    }

    private void OnPress(bool isDown)
    {
        if (target == Target.Press)
        {
            // Resetting to 0 makes the first call happen on the next Update, then again every
            // fifth frame while held.
            frameID = 0;
            isPressDown = isDown;
        }
    }

    private void callMethod()
    {
        if (gameObj != null)
        {
            // With DontRequireReceiver, a missing method raises no error. A null gameObj does
            // nothing.
            gameObj.SendMessage(methodName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
