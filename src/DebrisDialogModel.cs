/*
 * Model side of the debris dialog; setting DemoStr stores the string and passes it to the view's
 * SetDemoLabel.
 */
using UnityEngine;

public class DebrisDialogModel : BaseUIModel {
    private string _demoStr;

    private DebrisDialogView View
    {
        get { return (DebrisDialogView)GetView(); }
    }

    public string DemoStr
    {
        get { return _demoStr; }
        set
        {
            _demoStr = value;
            View.SetDemoLabel(_demoStr);
        }
    }
}
