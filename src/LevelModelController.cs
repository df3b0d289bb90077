/*
 * Shows one city marker on the level map and opens its info dialog when clicked. Assigning Level
 * runs Refresh, which sets the name and boss mark, chooses the background sprites, applies the
 * locked or clickable look, and paints the earned stars. Each unlocked city not yet passed records
 * itself in BaseController.level and autoLevel during Refresh. After a whole list is built these
 * point at the last such city, and LevelController uses it for its automatic city display.
 */
using UnityEngine;

public class LevelModelController : Controller
{
    #region

    public GameObject Name;

    public GameObject Background;

    public GameObject Chain0;

    public GameObject Chain1;

    public GameObject Locked;

    public GameObject Invasion;

    public GameObject Pass;
    public GameObject btnImageButton;

    public GameObject xuanfu;
    public GameObject bossSprite;
    public GameObject tab;

    #endregion

    #region

    /// <summary>
    /// 事件-<了解更多>被点击
    /// </summary>
    public static event OnCityClicked CityClickedEvent;

    /// <summary>
    /// 引发<了解更多>被点击
    /// </summary>
    /// <param name="cityId"></param>
    public delegate void OnCityClicked(int cityId);

    #endregion

    private LevelModel _level;

    private bool _invasionState;

    private Vector3 _invasionOriginalScale;
    /// <summary>
    /// 入侵中支持旗帜缩放幅度 Values:> 1
    /// </summary>
    private float _invasionBigFactor = 1.2f;

    /// <summary>
    /// 入侵中攻击旗帜缩放幅度
    /// </summary>
    private float _invasionSmallFactor = 0.8f;
    Transform StarOb;
    #region

    void Awake()
    {
        // This is cached in Awake so that Refresh finds the Star children even when Level is
        // assigned right after Instantiate, before Start.
        StarOb = transform.FindChild("NameAndStar").FindChild("Star");
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(btnImageButton).onClick = OnClickBtnImageButton;
    }

    void OnDisable()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion

    /// <summary>
    /// City Data Model.
    /// </summary>
    /// <value>The city.</value>
    public LevelModel Level
    {

        get { return _level; }
        set
        {
            _level = value;
            Refresh();
        }
    }

    #region

    /// <summary>
    /// Refresh this instance.
    /// </summary>
    private void Refresh()
    {
        Name.GetComponent<UILabel>().text = Level.Name;
        if (Level.IsMax)
        {
            bossSprite.SetActive(true);
        }
        else
        {
            bossSprite.SetActive(false);
        }
        SetLevelBackground();
        if (Level.IsLocked)
        {
            Chain0.SetActive(true);
            Locked.SetActive(true);
            // Only DuCheng cities show the second chain.
            bool isdu = Level.LevelType == LevelModel.LevelesType.DuCheng ? true : false;
            Chain1.SetActive(isdu);
            SetLockedTransform();
            // Locked cities are tinted black and their collider is disabled so they get no clicks;
            // the unlocked branch restores white and turns the collider back on.
            transform.Find("Background").GetComponent<UISprite>().color = Color.black;
            GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            Chain0.SetActive(false);
            Chain1.SetActive(false);
            Locked.SetActive(false);
            transform.Find("Background").GetComponent<UISprite>().color = Color.white;
            GetComponent<BoxCollider>().enabled = true;
            // A city with no state yet, or one not passed, becomes the auto-show target, and later
            // cities in the same build overwrite earlier ones.
            if (Level.LevelState == null || !Level.LevelState.IsPass)
            {
                BaseController.level = Level;
                BaseController.autoLevel = this.gameObject;
            }
        }

        if (Level.LevelState != null)
        {
            // The Pass mark needs both a pass and three stars.
            if (Level.LevelState.IsPass && Level.LevelState.Stars == 3)
            {
                Pass.SetActive(true);
            }
            // Stars are counted from 1, so Stars 2 changes Star1 and Star2 to the earned sprite,
            // and 0 stars changes none.
            for (int i = 1; i <= Level.LevelState.Stars; i++)
            {
                string starStr = "Star" + i;
                GameObject s1 = StarOb.FindChild(starStr).gameObject;
                s1.GetComponent<UISprite>().spriteName = "map_star_d";
            }
        }
    }

    /// <summary>
    /// 点击时引发的事件
    /// </summary>
    /// <param name="goEvent"></param>
    private void OnClickBtnImageButton(GameObject goEvent)
    {
        // The shared current level is set before the info dialog opens for this marker.
        LevelModel.CurrentLevel = Level;
        CityInfoDialogCtrl.ShowLevel(this.gameObject);
    }

    public void AutoOnClickImageButton(LevelModel level, bool autoShowCityInfo)
    {
        // Reassigning Level runs Refresh again, which can record this city as the auto-show target
        // once more.
        Level = level;
        
        if(autoShowCityInfo)
        {
        }
        tab.SetActive(true);
        xuanfu.SetActive(true);
        // xuanfu stays visible only when Common.IsShowVipRelated returns true.
        if (Common.IsShowVipRelated() == false)
        {
            xuanfu.SetActive(false);
        }
    }

    /// <summary>
    /// 旗帜交替动画
    /// </summary>
    private void TweenInvasionFlag()
    {
        if (Invasion == null)
        {
            return;
        }

        // Each call flips _invasionState, so successive calls alternate the flag between 1.2 and
        // 0.8 times _invasionOriginalScale.
        if (_invasionState)
        {
            Invasion.transform.localScale = _invasionOriginalScale * _invasionBigFactor;
        }
        else
        {
            Invasion.transform.localScale = _invasionOriginalScale * _invasionSmallFactor;
        }

        _invasionState = !_invasionState;
    }

    /// <summary>
    /// 设置城池锁住状态
    /// </summary>
    private void SetLockedTransform()
    {
        Transform locked = Chain0.transform;
        // Moves the chain and the lock icon for each city type. CunZhuang, and any type not
        // listed, keeps the prefab layout.
        switch (Level.LevelType)
        {
            case LevelModel.LevelesType.CunZhuang:
                break;
            case LevelModel.LevelesType.JuDian:
                
                locked.localPosition = new Vector3(0, -5, 0);
                locked.localEulerAngles = Vector3.zero;
                locked.localScale = new Vector3(-90, -25, 0);
                Locked.transform.localPosition = new Vector3(0, -20, 0);
                break;
            case LevelModel.LevelesType.GuanAi:
                locked.localPosition = new Vector3(0, -5, 0);
                locked.localEulerAngles = new Vector3(0, 0, 10);
                locked.localScale = new Vector3(-105, -29, 0);
                Locked.transform.localPosition = new Vector3(0, -20, 0);
                break;
            case LevelModel.LevelesType.XianCheng:
                locked.localPosition = Vector3.zero;
                locked.localEulerAngles = new Vector3(0, 0, 350);
                locked.localScale = new Vector3(-100, -29, 0);
                Locked.transform.localPosition = new Vector3(-20, -13, 0);
                break;
            case LevelModel.LevelesType.DuCheng:
                locked.localPosition = new Vector3(-14, -10, 0);
                locked.localEulerAngles = new Vector3(0, 0, 350);
                locked.localScale = new Vector3(-110, 29, 0);
                Locked.transform.localPosition = new Vector3(0, -18, 0);
                break;
        }
    }

    /// <summary>
    /// 设置城池背景
    /// </summary>
    private void SetLevelBackground()
    {
        // All sprite names come from one base name: base_u for normal and base_d for hover and
        // pressed. For locked cities, base_g becomes the normal sprite and the shown sprite is set
        // to the bare base name.
        string spriteName = Level.GetLevelSpriteName((int)Level.LevelType);
        if (Background)
        {
            string spriteNameU = spriteName + "_u";
            string spriteNameD = spriteName + "_d";
            string spriteNameG = spriteName + "_g";

            // 更新正在显示的图片
            SetSprite(Background, null, spriteNameU);
            Background.GetComponent<UISprite>().MakePixelPerfect();

            // 更新UIButton用到的图片
            UIImageButton btn = gameObject.GetComponent<UIImageButton>();
            if (btn != null)
            {
                btn.normalSprite = spriteNameU;
                btn.hoverSprite = spriteNameD;
                btn.pressedSprite = spriteNameD;

                if (Level.IsLocked)
                {
                    btn.normalSprite = spriteNameG;
                    btn.target.spriteName = spriteName;
                }
            }
        }
        // The collider is reset for every city, whether or not Background is assigned.
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        collider.center = new Vector3(0f, 0f, -12f);
        collider.size = new Vector3(90f, 90f, 1f);
    }
    #endregion
}
