/*
 * OnClick raises the static pageUpEvent, shared by every instance, with this button's GameObject
 * when anyone has subscribed.
 */
using UnityEngine;

public class PageUpEvent : MonoBehaviour
{

    public delegate void OnPageUp(GameObject PageDownBtn);
    public static event OnPageUp pageUpEvent;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnClick()
    {
        if (pageUpEvent != null)
        {
            pageUpEvent(gameObject);
        }
    }

}
