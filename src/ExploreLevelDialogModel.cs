using UnityEngine;

/// <summary>
/// Relays the dialog's show request to its view.
/// </summary>
public class ExploreLevelDialogModel : BaseUIModel
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private ExploreLevelDialogView View
    {
        get { return (ExploreLevelDialogView)GetView(); }
    }

    //显示探索界面
    public void Show()
    {
        View.Show();
    }

}
