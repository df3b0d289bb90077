/*
 * Controls one fief city marker on the fief map and routes its input to the scene controller. A
 * click on an unselected city first deselects every city. A city with stored tongqian has its
 * bonus claimed and is left unselected. Any other city is selected and gets its information bar.
 * Hover and press only toggle the highlight, and only for a city that is neither selected nor
 * gray.
 */
using UnityEngine;

public class FiefCityUICtrl : BaseUICtrl {
    public GameObject cityCollider;
    private FiefCityUIModel Model { get { return (FiefCityUIModel)GetModel(); } }
    private FiefCityUIView View { get { return (FiefCityUIView)GetView(); } }

    /// <summary>
    /// Kept in step with the highlight by SelectFief; it blocks repeat clicks and keeps hover or
    /// press from clearing the highlight of the chosen city.
    /// </summary>
    private bool _isSelected;
    void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Must run before any input handler, because every handler reads Model.data.
    /// </summary>
    public void Init(StFiefCity fiefcity)
    {
        Model.Init(fiefcity);
    }

    public void SelectFief(bool isShow)
    {
        _isSelected = isShow;
        View.ShowCityBg(isShow);
    }

    #region 响应事件

    private void ClickCity()
    {
        // A second click on the selected city does nothing, so its bar is not hidden and shown
        // again.
        if (_isSelected)
        {
            return;
        }

        ((FiefSceneCtrl)ctrlManagedMe).DeSelectAllFief();

        //该领地有收益可以领取
        if (Model.data.tongqian > 0)
        {
            ((FiefSceneCtrl)ctrlManagedMe).RequestFiefBonus(Model.data.id);
            ((FiefSceneCtrl)ctrlManagedMe).HideAnyBar();
        }
        else
        {
            SelectFief(true);
            
            ((FiefSceneCtrl)ctrlManagedMe).JudgeShowBar(Model.data);
        }

    }

    /// <summary>
    /// Returns early for a selected city; otherwise hover-out would turn off the highlight that
    /// SelectFief(true) set.
    /// </summary>
    void OnHover(bool state)
    {
        if (_isSelected || Model.data.isGray)
        {
            return;
        }

        View.ShowCityBg(state);
    }

    void OnPress(bool state)
    {
        if (_isSelected || Model.data.isGray)
        {
            return;
        }

        View.ShowCityBg(state);
    }
     #endregion
}
