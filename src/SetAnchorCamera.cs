/*
 * Runs in edit mode too; on Awake it points UIAnchor at Camera.mainCamera and applies position.
 */
using UnityEngine;


[ExecuteInEditMode]

public class SetAnchorCamera : MonoBehaviour {
    public Vector3 position;
    void Awake()
    {
        GetComponent<UIAnchor>().uiCamera = Camera.mainCamera;
        transform.localPosition = position;
    }

    void Start () {
	
	}
	
	void Update () {
	
	}
    
}
