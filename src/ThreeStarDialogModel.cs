/*
 * Holds the star dialog's model state and forwards it to the view. Setting DemoStr stores the
 * string and passes it to the view's SetDemoLabel, and Show makes the view visible. The view is
 * fetched through the base class on every access.
 */
using UnityEngine;

public class ThreeStarDialogModel : BaseUIModel {

    private string _demoStr;

    

    private ThreeStarDialogView View
    {
        get { return (ThreeStarDialogView)GetView(); }
    }

    //---------------------------------------------------------------------//
    //	BEGIN：ViewModelDataBindings
    //---------------------------------------------------------------------//

    public string DemoStr
    {
        get
        {
            return _demoStr;
        }
        set
        {
            // The value is stored before the view is told, so the getter returns the new string
            // even while the view updates.
            _demoStr = value;
            View.SetDemoLabel(_demoStr);
        }
    }
    

    //---------------------------------------------------------------------//
    //	END：ViewModelDataBindings
    //---------------------------------------------------------------------//

    /// <summary>
    /// 显示奖励弹框
    /// </summary>
    public void Show()
    {
        View.Show();
    }

    
}
