using UnityEngine;

/// <summary>
/// 所有与显示相关的交给本类实现
/// 料理数据
/// </summary>
public class CityDashboardDialogModel : BaseUIModel
{
    /// <summary>
    /// 获取操作对象
    /// </summary>
    private CityDashboardDialogView View
    {
        get
        {
            // Cast throws if the attached view is not a CityDashboardDialogView.
            return (CityDashboardDialogView)GetView();
        }
    }



    void Start()
    {	
	}

    void Update()
    {
	}

    /// <summary>
    /// 显示
    /// </summary>
    public void Show(GameObject go)
    {
        // Display work is handed to the view; this model adds nothing else.
        View.Show(go);
    }



}
