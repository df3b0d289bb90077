/*
 * Model for an endless-mode view; setting DemoStr stores the text and passes it to the attached
 * view.
 */
using UnityEngine;
public class EndLessUIModel : BaseUIModel
{
    EndLessUIView View
    {
        get
        {
            return (EndLessUIView)GetView();
        }
    }
    string _demoStr;
    public string DemoStr
    {
        get
        {
            return _demoStr;
        }
        set
        {
            _demoStr = value;
            View.SetDemoLabel(_demoStr);
        }
    }
}
