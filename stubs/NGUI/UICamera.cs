// Stand-in for NGUI's UICamera: the event mask it keeps, and Notify, which delivers an NGUI event to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public LayerMask eventReceiverMask = -1;

    // As in NGUI: the event goes to every script on the object that has a method of that name.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

// The root of the interface: NGUI scales it to the screen; here it only marks the root.
public class UIRoot : MonoBehaviour
{
}
