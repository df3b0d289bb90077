/*
 * Controller whose Start calls the FrameAnimUIModel's Init through Common.SafeCall, which begins
 * the frame animation setup.
 */
using UnityEngine;

public class FrameAnimCtrl : BaseUICtrl
{

    #region get View and Model
    private FrameAnimUIModel Model
    {
        get
        {
            return (FrameAnimUIModel)GetModel();
        }
    }
    #endregion

    #region common methods
    void Awake()
    {
        base.Awake();
    }
    void Start()
    {
        Common.SafeCall(() =>
        {
            Model.Init();
        });
    }

    void Update()
    {

    }
    #endregion
}
