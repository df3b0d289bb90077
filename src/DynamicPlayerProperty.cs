/*
 * Binds a UI element to one value of the player's own RoleData: a fixed string label, an integer
 * label that counts toward the current value, or a progress bar with a value label. OnEnableUI
 * picks the components for propertyType and draws once. After that, FixedUpdate keeps calling
 * UpdateControl unless the element is a string label. When a scene forward finishes, _isFirstLoad
 * is set so the next update jumps straight to the value instead of counting.
 */
using UnityEngine;

public class DynamicPlayerProperty : Controller {

	public PlayerProperty playerProperty;
	public PlayerPropertyType propertyType;

	RoleData roleSystem;
	UILabel label;	// LabelInt or LabelString
	UIFilledSprite bar;	// ProgressBar
	UILabel barLabel;	// ProgressBar

	bool _isFirstLoad = true;

	/// <summary>
	/// Each step moves a quarter of the remaining gap, but at least minVector.
	/// </summary>
	const int ratioVector = 4;	// step : (value2 - value1) / ratioVector
	const int minVector = 3;

	bool _needUpdate = true;

	/// <summary>
	/// 以下生成的newValue和maxValue保证非负数
	/// </summary>
	private void GetNewAndMaxInt(out int newValue, out int maxValue)
	{
		// Lv is the only value not clamped at zero, and maxValue stays 0 for every property but
		// Liangcao, exp and RechargeYuanbao.
		newValue = 0;
		maxValue = 0;

		switch (playerProperty)
		{
			case PlayerProperty.Tongqian:
				newValue = roleSystem.Tongqian;
				if (newValue < 0)
				{
					newValue = 0;
				}				
				break;
			case PlayerProperty.Soul:
				newValue = roleSystem.Soul;
				if (newValue < 0)
				{
					newValue = 0;
				}	
				break;
			case PlayerProperty.Yuanbao:
				newValue = roleSystem.YuanBao;
				if (newValue < 0)
				{
					newValue = 0;
				}	
				break;
			case PlayerProperty.Lv:
				newValue = roleSystem.Lv;
				break;
			case PlayerProperty.shiCai:
				newValue = roleSystem.fengDi_shiCai;
				if (newValue < 0)
				{
					newValue = 0;
				}	
				break;
			case PlayerProperty.Liangcao:
				newValue = roleSystem.Liangcao;
				maxValue = roleSystem.liangcao_max;
				if (newValue < 0)
				{
					newValue = 0;
				}	
				break;
			case PlayerProperty.exp:
				newValue = roleSystem.Exp;
				maxValue = roleSystem.NeedExp;
				if (newValue < 0)
				{
					newValue = 0;
				}	
				break;
			case PlayerProperty.RechargeYuanbao:
				newValue = roleSystem.totalRechargeNum;
				// The bar maximum is the value VipDialogModel.GetYunbao gives for the next vip
				// level.
				maxValue = VipDialogModel.GetYunbao(roleSystem.vip+1);
				if (newValue < 0)
				{
					newValue = 0;
				}	
				break;

		}
	}

	private void GetNewConstString(out string newValue)
	{
		newValue = string.Empty;

		switch (playerProperty)
		{
			case PlayerProperty.NickName:
				newValue = roleSystem.NickName;
				break;
			case PlayerProperty.costMax:
                Debug.LogError("放弃");
				break;
		}
	}

    void OnEnable()
    {
        OnEnableUI();
        SceneManager.onForwardFinished += onForwardFinished;
    }

    void OnDisable()
    {
        SceneManager.onForwardFinished -= onForwardFinished;
    }

    void onForwardFinished()
    {
        _isFirstLoad = true;
    }

	void OnEnableUI()
	{
		roleSystem = RoleData.Own();

		switch (propertyType)
		{
			case PlayerPropertyType.LabelInt:
				label = GetComponent<UILabel>();
				break;
			case PlayerPropertyType.LabelString:
				// String labels are written once here and are never refreshed by FixedUpdate.
				_needUpdate = false;
				label = GetComponent<UILabel>();
				string newValue = string.Empty;
				GetNewConstString(out newValue);
				label.text = newValue;
				break;
			case PlayerPropertyType.ProgressBar:
				bar = GetComponentInChildren<UIFilledSprite>();
				barLabel = transform.FindChild("Text").GetComponent<UILabel>();
				break;
		}	
		UpdateControl();
	}

	void FixedUpdate()
	{
		if (!_needUpdate)
		{
			return;
		}
		UpdateControl();
	}

	void UpdateControl()
	{
		int newValue = 0;
		int maxValue = 0;
		GetNewAndMaxInt(out newValue, out maxValue);

		switch (propertyType)
		{
			case PlayerPropertyType.LabelInt:
				UpdateLabelInt(newValue);
				break;
			case PlayerPropertyType.ProgressBar:
				UpdateProgressBar(newValue, maxValue);
				break;
		}
	}
	
	void UpdateLabelInt(int newValue)
	{
		if (_isFirstLoad)
		{
			label.text = newValue.ToString();
			_isFirstLoad = false;
			return;
		}

		// Reads the shown number back from the label text. Example: from 0 to 100 the steps are
		// 25, then 18 (75/4), and so on. Once the gap is 3 or less, the step of at least 3 lands
		// on the target, e.g. a gap of 2 jumps to newValue.
		int value1 = int.Parse(label.text);
		if (value1 != newValue)
		{
			int valueGap = newValue - value1;
			int vector = valueGap/(Mathf.Abs(valueGap)) * Mathf.Max((Mathf.Abs(valueGap)/ratioVector), minVector);

			label.text = (Mathf.Abs(vector) > Mathf.Abs(valueGap) ? newValue : value1 + vector).ToString();

		}
	}

	void UpdateProgressBar(int newValue, int maxValue)
	{
		if (_isFirstLoad)
		{
			bar.fillAmount = (float)newValue / (float)maxValue;
			barLabel.text = newValue.ToString();
			_isFirstLoad = false;
		}

		//overrate
		if (newValue > maxValue)
		{
			// Yellow marks a value above the maximum.
			barLabel.color = Color.yellow;
		}
		else
		{
			barLabel.color = Color.white;
		}
		
		string[] numbers = barLabel.text.Split('/');
		int value1 = int.Parse(barLabel.text);
		if (value1 != newValue)
		{
			int valueGap = newValue - value1;
			int vector = valueGap/(Mathf.Abs(valueGap)) * Mathf.Max((Mathf.Abs(valueGap)/ratioVector), minVector);
			value1 = Mathf.Abs(vector) > Mathf.Abs(valueGap) ? newValue : value1 + vector;
		}
		
		// The fill follows the shown value rather than the target, so bar and label move together.
		bar.fillAmount = (float)value1 / (float)maxValue;
		barLabel.text = value1.ToString();
		SetText(gameObject, "TextMax/Text", maxValue);
	}
}
