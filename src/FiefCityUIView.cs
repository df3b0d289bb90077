/*
 * Draws one fief city marker by toggling child objects that the model and controller choose. Init
 * sets the name, the icon sprite, the position and the gray overlay. SetNotOpen and SetOpen switch
 * between the lock object and the info panel. ShowCityBg drives the highlight used for selection,
 * hover and press.
 */
using UnityEngine;

public class FiefCityUIView : BaseUIView {
    //城市名称
    public UILabel cityName;

    public GameObject citySprite_gray;

    //城市等级
    public UILabel lv;

    public UISprite citynameSprite;

    public GameObject tongqian;

    //城市随机事件
    public GameObject randowevents;

    //城市
    public GameObject lockcity;
    //城市信息
    public GameObject infor;

    public GameObject cityBgOnClick;
    void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetDemoLabel(string s)
    {
        Debug.Log(s);
    }

    public void SetCityLocked(bool lockcity)
    {
        this.lockcity.SetActive(lockcity);
    }



    public void SetInforACtive(bool active)
    {
        infor.SetActive(active);
    }

    public void ShowCityBg(bool active)
    {
        cityBgOnClick.SetActive(active);
    }


    /// <summary>
    /// Moves this object by assigning pos to transform.localPosition, so pos is relative to the
    /// parent marker layer.
    /// </summary>
    public void Init(string name, Vector3 pos, string spritename, bool isGray)
    {
        cityName.text = name;
        citynameSprite.spriteName = spritename;
        transform.localPosition = pos;
        SetCityGray(isGray);
    
    }

    public void SetCityGray(bool isgray)
    {
        citySprite_gray.SetActive(isgray);
    }

    /// <summary>
    /// SetNotOpen and SetOpen each set both the lock and info objects, so whichever runs last
    /// decides the layout.
    /// </summary>
    public void SetNotOpen()
    {
        lockcity.SetActive(true);
        infor.SetActive(false);
    }

    public void SetOpen(int lv, int tongqian)
    {
        lockcity.SetActive(false);
        infor.SetActive(true);
        // Only the level is written, in the form "lv:3" for level 3.
        this.lv.text = "lv:" + lv;
    }


    /// <summary>
    /// 是否显示领取铜钱提示
    /// </summary>
    /// <param name="isActive"></param>
    public void ShowTongQian(bool isActive)
    {
        tongqian.SetActive(isActive);
    }
}
