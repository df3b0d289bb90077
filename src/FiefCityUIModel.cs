/*
 * Holds one fief's record and pushes it into its view. StFiefCity carries the values that the city
 * marker, the information bar and the scene controller read. FiefCityUIModel.Init stores a record
 * and then picks the locked or open layout from isOpen. data hands out the stored record. Since
 * StFiefCity is a struct, callers get a copy, and changing it does not change the model.
 */
using UnityEngine;

public struct StFiefCity
{
    public int id;
    public int lv;
    public bool isMaxLv;
    public int capacity;
    public int speed;
    public int tongqian;
    public string name;
    /// <summary>
    /// 图标名称
    /// </summary>
    public string img;
    //升级所需铜钱
    public int tongqianForUp;

    //开启所需铜钱
    public int tongqianForopen;

    //升级所需元宝
    public int yuanbaoForUp;
    //开启所需元宝
    public int yuanbaoForOpen;

    /// <summary>
    /// Applied directly as the city's transform.localPosition by FiefCityUIView.Init.
    /// </summary>
    public Vector3 localPosition;
    public bool isOpen;

    //是否置灰
    public bool isGray;
    //是否有钱可领取
    public bool isCanReceiveTongqian;

    //满级银库容量
    public int maxTongqian;

    //下一等级银库容量
    public int nextLevelTongqian;

    //满级产速
    public int maxSpeed;

    //下一等级产速
    public int nextLevelSpeed;

    /// <summary>
    /// The constructor must assign every field, since it is a struct constructor. isGray and
    /// isCanReceiveTongqian have no parameter, so they start false and must be set on the value
    /// afterwards.
    /// </summary>
    public StFiefCity(int id, int lv, bool isMaxLv, int capacity, int speed, int tongqian, string name, 
        int tongqianforup, int tongqianforopen, int yuanbaoforup, int yuanbaoforopen, Vector3 localPosition, bool isOpen, string img,
        int maxTongqian, int nextLevelTongqian, int maxSpeed, int nextLevelSpeed)
    {
        this.id = id;
        this.lv = lv;
        this.isMaxLv = isMaxLv;
        this.capacity = capacity;
        this.speed = speed;
        this.tongqian = tongqian;
        this.name = name;
        this.tongqianForUp = tongqianforup;
        this.tongqianForopen = tongqianforopen;
        this.yuanbaoForUp = yuanbaoforup;
        this.yuanbaoForOpen = yuanbaoforopen;
        this.isOpen = isOpen;
        this.localPosition = localPosition;
        this.img = img;
        // Starts false, so a newly built city can be hovered and pressed until a caller sets this.
        this.isGray = false;
        isCanReceiveTongqian = false;
        this.maxTongqian = maxTongqian;
        this.maxSpeed = maxSpeed;
        this.nextLevelTongqian = nextLevelTongqian;
        this.nextLevelSpeed = nextLevelSpeed;
    }
}

public class FiefCityUIModel : BaseUIModel{
    private StFiefCity _stFief;

    //for demo
    private string _demoStr;
    private FiefCityUIView View
    {
        get
        {
            return (FiefCityUIView)GetView();
        }
    }
    public StFiefCity data {
        get {
            return _stFief;
        }
    }
    
    /// <summary>
    /// A city that is not open is drawn gray with the lock shown. An open city shows its level
    /// label and the tongqian marker according to isCanReceiveTongqian.
    /// </summary>
    public void Init(StFiefCity fiefCity)
    {
        _stFief = fiefCity;
        // The gray flag is simply the inverse of isOpen; the stored isGray field is not used here.
        View.Init(fiefCity.name, fiefCity.localPosition, fiefCity.img, !fiefCity.isOpen);
        if (!fiefCity.isOpen)
        {
            View.SetNotOpen();
        }
        else
        {
            View.ShowTongQian(fiefCity.isCanReceiveTongqian);
            View.SetOpen(fiefCity.lv, fiefCity.tongqian);
        }
    }


    /// <summary>
    /// Setting this value also sends it to the view, which only writes it to the log.
    /// </summary>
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
