using UnityEngine;

/// <summary>
/// A button that shows an effect while it is held down; with no effect set it shows none.
/// </summary>
public class EffectBtton : MonoBehaviour
{
    [HideInInspector]
    public GameObject _effect;

    void OnPress(bool isPressed)
    {
        if (_effect != null)
        {
            _effect.SetActive(isPressed);
        }
    }
}
