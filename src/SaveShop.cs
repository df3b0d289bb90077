/*
 * While enabled, hooks SceneManager.onWillReturnScene with a handler that always returns true, and
 * unhooks it when disabled.
 */
using UnityEngine;

public class SaveShop : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
    }

    void OnEnable() {
        SceneManager.onWillReturnScene += this.OnWillReturnScene;
    }

    void OnDisable() {
        SceneManager.onWillReturnScene -= this.OnWillReturnScene;
    }
    private bool OnWillReturnScene() {
        return true;
    }
}
