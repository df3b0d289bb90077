/*
 * Gives each UI controller access to the model and view components on its own GameObject and links
 * controllers into a management tree. Awake finds the BaseUIModel and BaseUIView components and
 * hands the view to the model. Start walks up the transform hierarchy to the nearest ancestor that
 * has a BaseUICtrl, adds itself to that ancestor's _managedCtrls and records the ancestor in
 * _ctrlManagedMe. Every lookup over the managed list returns a new list, so callers can change the
 * result without touching the registry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseUICtrl : Controller
{
    private BaseUIModel _baseUIModel;
    private BaseUIView _baseUIView;
    public BaseUICtrl _ctrlManagedMe;
    public List<BaseUICtrl> _managedCtrls = new List<BaseUICtrl>();

    protected BaseUIModel GetModel()
    {
        return _baseUIModel;
    }

    protected BaseUIView GetView()
    {
        return _baseUIView;
    }

    protected BaseUICtrl ctrlManagedMe
    {
        get { return _ctrlManagedMe; }
    }

    protected List<BaseUICtrl> GetManagedCtrlsByGameObjName(string gameObjName)
    {
        List<BaseUICtrl> retList = new List<BaseUICtrl>();
        for (int i = 0; i < _managedCtrls.Count; i++)
        {
            if (_managedCtrls[i].gameObject.name == gameObjName)
            {
                retList.Add(_managedCtrls[i]);
            }
        }
        return retList;
    }

    ///<summary>
    /// 获取被管理的所有T类型带Ctrl组件的子对象
    ///<summary>
    protected List<BaseUICtrl> GetManagedCtrls<T>() where T : Component
    {
        List<BaseUICtrl> retList = new List<BaseUICtrl>();
        for (int i = 0; i < _managedCtrls.Count; i++)
        {
            // Compares the full runtime type names, so only controllers whose exact type is T
            // match; subclasses of T are not returned.
            if (_managedCtrls[i].GetType().ToString() == typeof(T).ToString())
            {
                retList.Add(_managedCtrls[i]);
            }
        }
        return retList;
    }

    protected List<BaseUICtrl> GetManagedCtrls()
    {
        List<BaseUICtrl> retList = new List<BaseUICtrl>();
        retList.AddRange(_managedCtrls);
        return retList;
    }

    private void LetUpperCtrlManageMe(Transform parent)
    {
        if (parent != null)
        {
            BaseUICtrl parentCtrl = (BaseUICtrl)parent.GetComponent<BaseUICtrl>();
            if (parentCtrl != null)
            {
                // The Contains check keeps a controller from being listed twice, and
                // _ctrlManagedMe is only set when the add really happens.
                if (!parentCtrl._managedCtrls.Contains(this))
                {
                    parentCtrl._managedCtrls.Add(this);
                    _ctrlManagedMe = parentCtrl;
                }
            }
            else
            {
                // Ancestors without a controller are skipped by recursing upward; reaching the
                // root leaves the controller unmanaged and _ctrlManagedMe null.
                LetUpperCtrlManageMe(parent.parent);
            }
        }
    }

    protected new void Awake()
    {
		_baseUIModel = GetComponent<BaseUIModel>();
		_baseUIView = GetComponent<BaseUIView>();
        if (_baseUIModel != null)
        {
            // The view is passed even when no BaseUIView was found, in which case the model holds
            // null.
            _baseUIModel.SetupView(_baseUIView);
        }
    }

    protected new void Start()
    {
        LetUpperCtrlManageMe(transform.parent);
    }
}
