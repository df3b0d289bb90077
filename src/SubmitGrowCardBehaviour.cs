using UnityEngine;

/// <summary>
/// 按下确认按钮响应卡魂化
/// </summary>
public class SubmitGrowCardBehaviour : MonoBehaviour
{
	/// <summary>
	/// Raised when the confirm button is clicked; nothing happens when no handler is attached.
	/// </summary>
	public delegate void OnSubmit();
	public static event OnSubmit SubmitEvent;
    // Use this for initialization
    void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	private void OnClick()
	{
		if (SubmitEvent != null)
		{
			SubmitEvent();
		}
	}

    /// <summary>
    /// 2015年6月5日11:20:05 改变引导方式，此方法已经不用
    /// </summary>
    private void ShowGuideScreen()
    {
    }
}
