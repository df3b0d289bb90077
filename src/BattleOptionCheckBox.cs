/*
 * Sets up one option row: InitCheckBox labels it, sets the UICheckbox's starting state and routes
 * the checkbox's change message to OnClickCheckBox on this GameObject. That handler passes the new
 * state to BattleOption.OnParamChanged and greys the label while unchecked. InitCheckBox must run
 * before the first click.
 */
using UnityEngine;

public class BattleOptionCheckBox : MonoBehaviour 
{
    private BattleOption _optionCtrl;
    private string _sParamName;
    private UILabel _descLabel;
    private Color _originColor;
    
    // Use this for initialization

    public void InitCheckBox(BattleOption optionCtrl, bool startsChecked, string sParamName, string describe)
    {
        _optionCtrl = optionCtrl;
        _sParamName = sParamName;

        _descLabel = transform.FindChild("Desc").GetComponent<UILabel>();
        // The original colour is saved so that rechecking restores it after the grey.
        _originColor = _descLabel.color;
        _descLabel.text = describe;
        UICheckbox checkbox = GetComponent<UICheckbox>();
        checkbox.startsChecked = startsChecked;
        checkbox.eventReceiver = gameObject;
        checkbox.functionName = "OnClickCheckBox";
    }


    void OnClickCheckBox(bool active)
    {
        _optionCtrl.OnParamChanged(_sParamName, active);

        if (active)
        {
            _descLabel.color = _originColor;
        }
        else
        {
            _descLabel.color = Color.grey;
        }
    }
}
