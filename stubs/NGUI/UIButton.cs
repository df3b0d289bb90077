// Stand-in for NGUI's buttons: UIButtonColor, UIButton, UIImageButton, UIButtonMessage, UIButtonSound.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
    public Color pressed = Color.grey;
}

public class UIButton : UIButtonColor
{
    public Color disabledColor = Color.grey;
}

// Shows normalSprite, hoverSprite or pressedSprite on its target as the pointer acts on it.
public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void OnEnable() { SetSprite(normalSprite); }
    void OnHover(bool isOver) { if (enabled) SetSprite(isOver ? hoverSprite : normalSprite); }
    void OnPress(bool pressed) { if (enabled) SetSprite(pressed ? pressedSprite : normalSprite); }

    void SetSprite(string sprite)
    {
        if (target != null && !string.IsNullOrEmpty(sprite)) target.spriteName = sprite;
    }
}

// On a click, sends functionName (with this object) to target, or to its own object when no target is set.
public class UIButtonMessage : MonoBehaviour
{
    public string functionName;
    // Non-public so that an unset target stays empty (null means: this object).
    [SerializeField] GameObject mTarget;

    public GameObject target { get { return mTarget; } set { mTarget = value; } }

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject receiver = target != null ? target : gameObject;
        receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

// Its click sound is not played: there is no audio output.
public class UIButtonSound : MonoBehaviour
{
}
