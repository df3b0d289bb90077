/*
 * Runs the pop-up bar for the selected fief, in either an open layout with open costs or an
 * upgrade layout with costs and before/after progress bars. The scene controller calls
 * ShowOpenBar, ShowUpGradeBar and the hide methods, and the buttons here send open and upgrade
 * requests back to it with the stored fief's id. ShowUpGradeBar only sets target fractions for the
 * sliders. FixedUpdate then moves the stored current values toward those targets by slideSpeed
 * each step, filling each new-level bar after its old-level bar finishes.
 */
using UnityEngine;

public class FiefInformationBarCtrl : BaseUICtrl {
	
    public GameObject bar_open;

    public GameObject bar_upgrade;

    #region 开辟标签

    public UILabel lb_tongqian_open;

    public UILabel lb_yuanbao_open;

    #endregion

    #region 升级标签

    public UILabel lb_tongqian_up;

    public UILabel lb_yuanbao_up;
    #endregion

    public GameObject btnTongqian;

    public GameObject btnYuanbao;

    public UILabel uptiplabel;

    public UILabel tipMaxLv;

    public UISprite citynamesprite_open;

    public UISprite citynamesprite_up;

    public Transform barTongqian;
    public Transform barSpeed;

    public UILabel upTongqianLabel;
    public UILabel upSpeedLabel;

    /// <summary>
    /// The last record passed to a Show method; the click handlers and the scene's refresh both
    /// read its id.
    /// </summary>
    private StFiefCity _stfCity;
    private bool _isShowOpenBar;

    public GameObject btnRaven;
    public GameObject btnRevenge;
    public StFiefCity data {
        get {
            return _stfCity;
        }
    }

    public bool isShowOpenBar {
        get
        {
            return _isShowOpenBar;
        }
    }
    
    private bool _isShowUpBar;

    public bool isShowUpBar
    {
        get
        {
            return _isShowUpBar;
        }
    }

    /// <summary>
    /// Taken in Awake before any slide-in, so each ShowGradual move has the resting position as its
    /// end point.
    /// </summary>
    private Vector3 _originOpenBarPos;
    private Vector3 _originUpBarPos;

    public UISlider capacity_bar_old;
    public UISlider capacity_bar_new;
    public UISlider speed_bar_old;
    public UISlider speed_bar_new;

    /// <summary>
    /// Amount added to a slider's value on each FixedUpdate step; a value of 0 keeps any bar below
    /// its target from moving.
    /// </summary>
    public float slideSpeed;

    //old bar nums
    private float old_bar_tongqian_oldvalue;
    private float old_bar_tongqian_newvalue;
    private float old_bar_speed_oldvalue;
    private float old_bar_speed_newvalue;

    //new bar nums
    private float bar_tongqian_oldvalue;
    private float bar_tongqian_newvalue;
    private float bar_speed_oldvalue;
    private float bar_speed_newvalue;

    void Awake()
    {
        base.Awake();

        _originOpenBarPos = bar_open.transform.localPosition;

        _originUpBarPos = bar_upgrade.transform.localPosition;
    }
    // Use this for initialization
    void Start () {
        base.Start();
	}

    void FixedUpdate()
    {
        // The new-level bars wait until the matching old-level bar has reached its target, so
        // capacity and speed each fill in two stages.
        if (updateBar(capacity_bar_old, ref old_bar_tongqian_oldvalue, bar_tongqian_oldvalue))
        {
            updateBar(capacity_bar_new, ref old_bar_tongqian_newvalue, bar_tongqian_newvalue);
        }
        if (updateBar(speed_bar_old, ref old_bar_speed_oldvalue, bar_speed_oldvalue))
        {
            updateBar(speed_bar_new, ref old_bar_speed_newvalue, bar_speed_newvalue);
        }
    }

    //return【true】已经走完
    private bool updateBar(UISlider bar, ref float oldV, float newV)
    {
        // Moves only upward; when the current value is already at or above the target, no step is
        // taken and the slider is left unchanged.
        if(oldV < newV)
        {
            // Example: slideSpeed 0.05, oldV 0.2 and newV 0.3 give 0.25 and false on the first
            // step, then 0.3 and true on the second.
            oldV = oldV + slideSpeed;

            // Once the target is reached or passed, oldV is clamped to it and the method returns
            // true without setting the slider on that step.
            if(oldV >= newV)
            {
                oldV = newV;
                return true;
            }
            else
            {
                bar.sliderValue = oldV;
                return false;
            }
        }
        return true;
    }

    void OnClickMask()
    {
        HideAnyBar();
        ((FiefSceneCtrl)ctrlManagedMe).DeSelectAllFief();
    }

    /// <summary>
    /// The two hide calls and this line all deactivate the root, so after any hide the whole bar
    /// must be reactivated by a Show method.
    /// </summary>
    public void HideAnyBar()
    {
        HideOpenBar();
        HideUpBar();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// isGradual plays a slide-in from below toward _originOpenBarPos; pass false to show the bar
    /// in place.
    /// </summary>
    public void ShowOpenBar(StFiefCity st, bool isGradual = true)
    {
        gameObject.SetActive(true);
        _isShowOpenBar = true;
        _stfCity = st;
        
        //upBar要隐藏
        bar_upgrade.SetActive(false);

        //初始化开辟bar里面的数据
        lb_tongqian_open.text = st.tongqianForopen + "";
        lb_yuanbao_open.text = st.yuanbaoForOpen + "";
        citynamesprite_open.spriteName = st.img;

        bar_open.SetActive(true);

        if(isGradual)
            ShowGradual.beginMove(true, bar_open, _originOpenBarPos, ShowGradual.enumDir.Vertical_BottomBegin, null, 50f, 0.2f, false);
    }

    public void HideOpenBar()
    {
        _isShowOpenBar = false;
        bar_open.SetActive(false);
        gameObject.SetActive(false);
    } 

    /// <summary>
    /// isUpdateImmediately snaps all four sliders to their new fractions; false keeps the previous
    /// values so FixedUpdate animates from them. The scene uses false when redrawing an upgrade bar
    /// that is already shown.
    /// </summary>
    public void ShowUpGradeBar(StFiefCity st, bool isUpdateImmediately, bool isGradual = true)
    {
        gameObject.SetActive(true);
        _isShowUpBar = true;
        _stfCity = st;        

        //初始化升级bar里面的数据
        lb_tongqian_up.text = st.tongqianForUp + "";
        lb_yuanbao_up.text = st.yuanbaoForUp + "";
        citynamesprite_up.spriteName = st.img;
        if (!st.isMaxLv)
        {
            btnTongqian.SetActive(true);
            btnYuanbao.SetActive(true);
            tipMaxLv.text = string.Empty;
            // Below max level, "#" in each text becomes a current value and "@" the gain. For
            // example, capacity 200 and nextLevelTongqian 300 give 200 and 100, and the level tip
            // shows lv + 1.
            uptiplabel.text = Strings._(Strings.FiefIsUpTo).Replace("#", string.Empty + (st.lv + 1));
            upTongqianLabel.text = Strings._(Strings.FiefUpTongqianTo).Replace("#", string.Empty + st.capacity).Replace("@", string.Empty + (st.nextLevelTongqian - st.capacity));
            upSpeedLabel.text = Strings._(Strings.FiefUpSpeedTo).Replace("#", string.Empty + st.speed).Replace("@", string.Empty + (st.nextLevelSpeed - st.speed));
        }
        else
        {
            btnTongqian.SetActive(false);
            btnYuanbao.SetActive(false);
            tipMaxLv.text = Strings._(Strings.FiefMaxLv);
            uptiplabel.text = string.Empty;
            // At max level the gain is dropped by removing "+@" and "#" takes the maximum; the
            // cost buttons are hidden.
            upTongqianLabel.text = Strings._(Strings.FiefUpTongqianTo).Replace("#", string.Empty + st.maxTongqian).Replace("+@", string.Empty);
            upSpeedLabel.text = Strings._(Strings.FiefUpSpeedTo).Replace("#", string.Empty + st.maxSpeed).Replace("+@", string.Empty);            
        }

        ///////////////////进度条处理////////////////////
        bar_tongqian_oldvalue = (float)st.capacity / (float)st.maxTongqian;
        bar_tongqian_newvalue = (float)st.nextLevelTongqian / (float)st.maxTongqian;
        bar_speed_oldvalue = (float)st.speed / (float)st.maxSpeed;
        bar_speed_newvalue = (float)st.nextLevelSpeed / (float)st.maxSpeed;

        if (isUpdateImmediately)
        {
            old_bar_tongqian_oldvalue = bar_tongqian_oldvalue;
            old_bar_tongqian_newvalue = bar_tongqian_newvalue;
            old_bar_speed_oldvalue = bar_speed_oldvalue;
            old_bar_speed_newvalue = bar_speed_newvalue;
            speed_bar_new.sliderValue = bar_speed_newvalue;
            capacity_bar_new.sliderValue = bar_tongqian_newvalue;
            capacity_bar_old.sliderValue = bar_tongqian_oldvalue;
            speed_bar_old.sliderValue = bar_speed_oldvalue;
            
        }
        bar_upgrade.SetActive(true);

        
        if(isGradual)
            ShowGradual.beginMove(true, bar_upgrade, _originUpBarPos, ShowGradual.enumDir.Vertical_BottomBegin, null, 50f, 0.2f, false);
    }



    public void HideUpBar()
    {
        _isShowUpBar = false;
        bar_upgrade.SetActive(false);
        gameObject.SetActive(false);
    }
	
    //开辟铜钱
    private void ClickOpenByTongqian()
    {
        ((FiefSceneCtrl)ctrlManagedMe).RequestOpenFief(_stfCity.id, true);
    }
    //开辟元宝
    private void ClickOpenByYuanbao()
    {
        ((FiefSceneCtrl)ctrlManagedMe).RequestOpenFief(_stfCity.id, false);
    }
    //升级铜钱
    private void ClickUpByTongqian()
    {
        ///已经满级
        if (_stfCity.isMaxLv)
        {
            AlertManager.ShowMini(Strings._(Strings.FiefMaxLv));
            return;
        }

        ((FiefSceneCtrl)ctrlManagedMe).RequestUpFief(_stfCity.id, true);
    }
    //升级元宝
    private void ClickUpByYuanbao()
    {
        ///已经满级
        if (_stfCity.isMaxLv)
        {
            AlertManager.ShowMini(Strings._(Strings.FiefMaxLv));
            return;
        }
        ((FiefSceneCtrl)ctrlManagedMe).RequestUpFief(_stfCity.id, false);
    }    
}
