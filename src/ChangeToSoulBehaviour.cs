using UnityEngine;

/// <summary>
/// 按下确认按钮响应卡魂化
/// </summary>
public class ChangeToSoulBehaviour : MonoBehaviour
{
    /// <summary>
    /// Handlers return a bool, but the raised value is not used by the click.
    /// </summary>
    public delegate bool OnChangeToSoul();//是否响应按钮，执行卡魂化操作
    public static event OnChangeToSoul ChangeToSoulEvent;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnClick()
    {
        if (ChangeToSoulEvent != null)
        {
            // With several handlers the event returns only the last one's result.
            ChangeToSoulEvent();
        }
    }
}
