/*
 * Draws the main city building on the fief map and refreshes it from full data or from level and
 * experience updates. It shows a notice on a level-up, can start a guide step, and shows a red
 * point that a click clears.
 */
using UnityEngine;
using Games.GlobalDefine;
using Newbie;
using Games;

public class MainCityCtrl : MonoBehaviour
{
    public GameObject bgMainCity;
    public FengDiItemInfoCtrl infoCtrl;
    public GameObject anim;
    public UISlider expSlider;

    MainCityData _data;
    YinKuData _yinkuData;

    public FengDiCtrl parentCtrl;

    // 红点锚点
    public GameObject redPointAnchor;
    RedPointDialogCtrl _mainCityRp;


    /// <summary>
    /// Static and shared across instances; InitUI shows the red point when it is 5 or more.
    /// </summary>
    public static int ExploreCountRemain = 0;

    void Awake()
    {
        playAnim(false);
    }
    // Use this for initialization
    void Start()
    {
    

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void InitUI(MainCityData data, YinKuData yingkudata)
    {
        // A notice shows only when the stored level is exactly one below the new one; the first
        // call has no stored data, so it shows nothing.
        if (_data != null && _data.lv == data.lv - 1)
        {
            //等级刚提升
            AlertManager.ShowMini(Strings._(Strings.MainCityTip));
        }
        // A null argument keeps the previous YinKuData, which RefreshHomeUi relies on when it
        // passes null.
        if (yingkudata!=null)
        {
            _yinkuData = yingkudata;
        }
        _data = data;
        playAnim(true);
        Vector3 tempPos = new Vector3(data.posX, data.posY, 0);
        transform.localPosition = tempPos;
        infoCtrl.InitUI(_data.lv, _data.max_lv, _data.name);

        if (data.lv < data.max_lv)
        {
            // Fill is the fraction of experience gained toward the next level, for example 30 of
            // 120 gives 0.25; at max level the bar is full.
            expSlider.sliderValue = (float)data.nowExp / data.upNeedExp;
        }
        else
        {
            expSlider.sliderValue = 1;
        }
        // The guide step starts only when the role's level equals LevelOpenSystem.openLv(15)
        // exactly.
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(15) )
        {
            //一级引导：主城点击指引   设置
            StoryGuideDialogCtrl.JudgeAndShowNext(30, 1, this.gameObject);
        }

        // 新手引导结束后且满足条件则出现，则在此页面即出现
        if (MainCityCtrl.ExploreCountRemain >= 5)
        {
            TipRedPoint(true);
        }
    }
    void playAnim(bool isPlay)
    {
        anim.SetActive(isPlay);
    }
    public void RefreshHomeUi(MCityMoDiFyData modiFydata)
    {
        // Edits a copy so that _data still holds the old level when InitUI compares it, which
        // makes the level-up notice fire.
        MainCityData tempData = _data.CopyOne();
        tempData.lv = modiFydata.lv;
        tempData.nowExp = modiFydata.nowExp;
        tempData.upNeedExp = modiFydata.upNeedExp;
        tempData.max_lv = modiFydata.lvMax;
        InitUI(tempData,null);
    }

    public void OnClickMainCity()
    {
        TipRedPoint(false);
        mainCityInfoCtrl.show(_data,_yinkuData,this);
    }

    // 点击是一级主城
    void OnClkEnterMainCity()
    {
    }

    // 点击了试炼台
    void OnClkDiscovery()
    {
    }

    // 红点提示
    public void TipRedPoint(bool isShow)
    {
        if (isShow)
        {
            // Each call stores the newly shown red point, and hiding destroys the stored one.
            _mainCityRp = RedPointDialogCtrl.Show(redPointAnchor, 0, 200, true, "Default");
        }
        else
        {
            if (_mainCityRp != null)
            {
                _mainCityRp.DestoryGo();
                _mainCityRp = null;
            }
        }
    }
}
