/*
 * OnClick raises the static pageDownEvent, shared by every instance, passing this button's
 * GameObject when subscribers exist.
 */
using UnityEngine;

public class PageDownEvent : MonoBehaviour
{

    public delegate void OnPageDown(GameObject PageDownBtn);
    public static event OnPageDown pageDownEvent;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnClick()
    {
        if (pageDownEvent != null)
        {
            pageDownEvent(gameObject);
        }
    }
}
