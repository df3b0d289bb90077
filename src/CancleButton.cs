/*
 * Clicking this object destroys its parent object and everything under it.
 */
using UnityEngine;

public class CancleButton : MonoBehaviour {

    void OnMouseUpAsButton()
    {
        Destroy(gameObject.transform.parent.gameObject);
    }
}
