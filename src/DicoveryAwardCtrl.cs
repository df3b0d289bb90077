/*
 * Runs the dialog that shows the result of one exploration event. First comes an intro animation
 * naming the explore type, then the event name, description, image, award grid and remaining/total
 * counts. showAndGetDialog is the entry point: on a first call it opens the frame and stores it in
 * the static frameCtrl, and a repeat call (isZaiTan) reuses that frame's controller, so a first
 * call must come before any repeat. animCtr hands off to setData, which starts awardAboutAnim.
 * Only at the end of that chain are the buttons clickable again and checkLable chooses which
 * action button to show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DicoveryAwardCtrl:MonoBehaviour
{
    [HideInInspector]
    public static CommonDialogFrameCtrl frameCtrl;

#region 组件
    public UILabel tiaoZhan;                         
    public UILabel returns;
    public UILabel again;
    public UILabel get;
    public UILabel times;

    public UILabel eventName;
    public UILabel eventDesc;

    public UILabel discoveryCount_remain;
    public UILabel discoveryCount_total;
    public UILabel discoveryCountTime;
    public UITexture eventImg;
    public GameObject awardAnchoe;

    public UILabel GetOrCanGet;
    public GameObject refreshBtn;

    private FengDiDiscoveryCtr _discoveryCtr;

    private  DiscoveryData _data;

    private int discoveryNewTime;
    public GameObject btnExploreAgain;
    public GameObject btnChallege;
    public GameObject btnReturn;
    public ChallengData challengeData;

    private MainCityCtrl _parentCtrl;
#endregion

    public GameObject animContent;
    public GameObject GetContent;
    public GameObject exploreCount;
    public UILabel animExploreType;
    public GameObject Cost;
    public GameObject awardTexture;
    public GameObject awardAbout;

    public AudioClip getSounds;

    private MainCityCtrl _mainCity;

    /// <summary>
    /// Read by frameCloseDeleg. setBtnClk overwrites it with whatever value it was last given, so
    /// it stays false from the start of animCtr until awardAboutAnim re-enables the buttons.
    /// </summary>
    private bool _isCanClickClose = true;

    // Use this for initialization
    void Start()
    {
        get.text = Strings._(Strings.FengDiHuoDe);
        tiaoZhan.text = Strings._(Strings.FengDiTiaoZhan);
        again.text = Strings._(Strings.ZaiTan);
        returns.text = Strings._(Strings.Return);
        times.text = Strings._(Strings.ZaiTanTimes);

        challengeData = new ChallengData();
    }

    void OnClikReturn()
    {
        frameCtrl.OnClickClose();
    }

     
    /// <summary>
    /// Registered as the frame's onClose. While the animations hold _isCanClickClose false it
    /// returns false at once; otherwise it calls FengDiDiscoveryCtr.show with the stored main city
    /// and returns true.
    /// </summary>
    private bool frameCloseDeleg()
    {
        if (!_isCanClickClose)
        {
            return false;
        }
        FengDiDiscoveryCtr.show(_mainCity);
        return true;
    }
     

    /// <summary>
    /// A value of 0 shows explore-again with its cost and count, and 1 shows only the challenge
    /// button. Any other value leaves all four widgets as showAndGetDialog hid them.
    /// </summary>
    private void checkLable(DiscoveryData data)
    {
        if (data.isHeroEvent == 0)
        {
            btnChallege.SetActive(false); 
            btnExploreAgain.SetActive(true);
            Cost.SetActive(true);
            exploreCount.SetActive(true);
            Cost.GetComponent<discoveryCostCtrl>().setCost(data);
        }
        if (data.isHeroEvent == 1)
        {
            btnExploreAgain.SetActive(false);
            btnChallege.SetActive(true);
            exploreCount.SetActive(false);
            Cost.SetActive(false);
        }
        else return;
    }

    /// <summary>
    /// 显示并获取界面
    /// </summary>
	public static void showAndGetDialog(FengDiDiscoveryCtr disCtrl, DiscoveryData data, bool isZaiTan, MainCityCtrl mainCityCtrl, MCityMoDiFyData mCityModifyData)
	{
        DicoveryAwardCtrl discoveryAwardCtrl = null;
        // A repeat exploration keeps the open frame and only swaps in the new data, so the close
        // delegate is registered once per frame.
        if (!isZaiTan)
        {
            CommonDialogFrameCtrl commonDialogFrame = null;
            commonDialogFrame = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/Fengdi/DiscoveryShowDialog");
            discoveryAwardCtrl = commonDialogFrame.GetComponentInChildren<DicoveryAwardCtrl>();
            DicoveryAwardCtrl.frameCtrl = commonDialogFrame;
            discoveryAwardCtrl.initCommonFrame();
        }
        else
        {
            discoveryAwardCtrl = DicoveryAwardCtrl.frameCtrl.GetComponentInChildren<DicoveryAwardCtrl>();
        }
        discoveryAwardCtrl._mainCity = mainCityCtrl;
        discoveryAwardCtrl._data = data;
        discoveryAwardCtrl._discoveryCtr = disCtrl;
        // Starts the award texture at zero scale at the origin, so awardAboutAnim can grow it from
        // nothing and then move it up.
        discoveryAwardCtrl.awardTexture.transform.localPosition = Vector3.zero;
        discoveryAwardCtrl.awardTexture.transform.localScale = Vector3.zero;
        // Action widgets stay hidden until checkLable runs after the award animation.
        discoveryAwardCtrl.btnChallege.SetActive(false);
        discoveryAwardCtrl.btnExploreAgain.SetActive(false);
        discoveryAwardCtrl.Cost.SetActive(false);
        discoveryAwardCtrl.exploreCount.SetActive(false);
        discoveryAwardCtrl.refreshDiscoveryTimes(data);
        discoveryAwardCtrl.setAnimTitle(data.discoveryType);
        // Stopping by name before starting again restarts the intro if an earlier one is still
        // running. A string-named stop only affects coroutines that were started by name.
        discoveryAwardCtrl.StopCoroutine("animCtr");
        discoveryAwardCtrl.StartCoroutine("animCtr");

        // The returned ExploreData is not used here; the call matters for its side effect on
        // FengDiDiscoveryCtr.CurExpData.
        discoveryAwardCtrl.refreshExploreDta(data);

        mainCityCtrl.RefreshHomeUi(mCityModifyData);

	}
    /// <summary>
    /// 初始化通用面板
    /// </summary>
	private void initCommonFrame()
	{
        DicoveryAwardCtrl.frameCtrl.onClose = frameCloseDeleg;
	}

    /// <summary>
    /// 刷新探索数据
    /// </summary>
    private ExploreData refreshExploreDta(DiscoveryData data)
    {
        // Builds a fresh ExploreData from the discovery's counts, restore timing, costs, names,
        // descriptions and open levels.
        ExploreData edata = new ExploreData();
        edata.allCount = data.discoveryTotalCount;
        edata.leftCount = data.discoveryRemainCount;
       
        edata.discoveryRestoreStartTime = data.discoveryRestoreStartTime;
        edata.discoveryRestoreInternalTime = data.discoveryRestoreInternalTime;
        edata.refreshCost = data.refreshCost;

        edata.ChunCost = data.ChunCost;
        edata.ZhouCost = data.ZhouCost;
        edata.JunCost = data.JunCost;

        edata.CunDes = data.CunDes;
        edata.XianDes = data.XianDes;
        edata.ZhouDes = data.ZhouDes;
        edata.CunName = data.CunName;
        edata.XianName = data.XianName;
        edata.ZhouName = data.ZhouName;
        edata.CunOpenLv = data.CunOpenLv;
        edata.XianOpenLv = data.XianOpenLv;
        edata.ZhouOpenLv = data.ZhouOpenLv;

        edata.exploreBuyTime = data.exploreBuyTime;
        // Published statically, so the explore screen reads the updated counts and costs after
        // this dialog changes them.
        FengDiDiscoveryCtr.CurExpData = edata;

        return edata;
    }

    /// <summary>
    /// 播放动画并显示
    /// </summary>
    /// <returns></returns>
    IEnumerator animCtr()
    {

        animContent.SetActive(true);
        
        // Each call also sets _isCanClickClose false, so the frame cannot be closed during the
        // intro.
        setBtnClk(btnExploreAgain, false);
        setBtnClk(btnChallege, false);
        setBtnClk(btnReturn, false);
        GetContent.SetActive(false);
        // With ignoreAllAnim set, yield return 0 waits a single frame instead of two seconds.
        if (!App.GetInstance().ignoreAllAnim)
        {
            yield return new WaitForSeconds(2f);
        }
        else
        {
            yield return 0;
        }
        animContent.SetActive(false);
        GetContent.SetActive(true);
        // Uses the fields that showAndGetDialog assigned before starting this coroutine.
        setData(_discoveryCtr, _data);

        // The guide step fires only when the role's level equals the open level for key 15 and the
        // return button exists.
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(15) && btnReturn != null)
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(30, 4, btnReturn);
        }
    }
    /// <summary>
    /// 根据类型改变标题文本
    /// </summary>
    private void setAnimTitle(DiscoveryType type)
    {
         
        // Enum values not listed here leave the previous title text unchanged.
        switch (type)
        {
            case DiscoveryType.VillageDiscovery:
                animExploreType.text = Strings._(Strings.FengDiCunTanSuo);
                break;
            case DiscoveryType.CountyDiscovery:
                animExploreType.text = Strings._(Strings.FengDiXianTanSuo);
                break;
            case DiscoveryType.StateDiscovery:
                animExploreType.text = Strings._(Strings.FengDiZouTanSuo);
                break;
        }
    }

    /// <summary>
    /// go must carry a BoxCollider. Besides toggling it, the call overwrites the shared close flag,
    /// so the last call in a group decides whether the frame may close.
    /// </summary>
    private void setBtnClk(GameObject go,bool canClk)
    {
        _isCanClickClose = canClk;
        if (canClk)
        {
            go.GetComponent<BoxCollider>().enabled = true;
        }
        if (!canClk)
        {
            go.GetComponent<BoxCollider>().enabled = false;
        }


    }

    

    /// <summary>
    /// Stores ctr and data again, so these fields also hold for clicks made after a direct call.
    /// </summary>
    public void setData(FengDiDiscoveryCtr ctr,DiscoveryData data)
    {
        _discoveryCtr = ctr;
        _data = data;
        string texPath = null;
        eventName.text = data.event_name;
        eventDesc.text = data.event_desc;
        //通过名字拿到地址
        texPath = "Language/" + data.event_img + ".jpg";
        TextureLoader.BeginLoad((eventImg as Component).gameObject, texPath);
        //初始化奖励列表
        AwardItemUICtrl.ShowGrid(data.awardList, awardAnchoe, 7, 100, 70, 210, 0.8f, true, "Default");

        // Restarts by name with data as the single argument, so a new result cancels an award
        // animation that is still running.
        base.StopCoroutine("awardAboutAnim");
        base.StartCoroutine("awardAboutAnim",data);
        refreshDiscoveryTimes(data);
    }

    /// <summary>
    /// Steps: 0.2 s grow to 1.2, 0.5 s settle to 1, 0.2 s move to y 125, then awardAbout scales in
    /// over 0.5 s. Buttons come back after about 1.4 s in total.
    /// </summary>
    private IEnumerator awardAboutAnim(DiscoveryData data)
    {
        TweenScale.Begin(awardTexture, 0.2f, new Vector3(1.2f, 1.2f, 1.2f));
        awardAbout.transform.localScale = Vector3.zero;
        awardAbout.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(awardTexture, 0.5f, Vector3.one);
        yield return new WaitForSeconds(0.5f);
        TweenPosition.Begin(awardTexture, 0.2f, new Vector3(0, 125, 0));
        yield return new WaitForSeconds(0.2f);
        awardAbout.SetActive(true);
        TweenScale.Begin(awardAbout, 0.5f, Vector3.one);

        //音效
        if (SoundSystem.GetInstance().IsEnableSoundEffect)
        {
            // Plays through this object's AudioSource, and only when sound effects are enabled.
            audio.PlayOneShot(this.getSounds);
        }
        yield return new WaitForSeconds(0.5f);

        setBtnClk(btnExploreAgain, true);
        setBtnClk(btnChallege, true);
        setBtnClk(btnReturn, true);

        checkLable(data);
        yield return null;
    }
    /// <summary>
    /// 剩余次数刷新
    /// </summary>
    private void refreshDiscoveryTimes(DiscoveryData data)
    {
        // Only the remaining and total counts are written here.
        discoveryCount_remain.text = data.discoveryRemainCount.ToString();
        discoveryCount_total.text = data.discoveryTotalCount.ToString();
         
    }

    private void OnClickExploreAgain()
    {
        // With no explorations left, the shortcut purchase opens instead of sending an explore
        // request.
        if (_data.discoveryRemainCount <= 0)
        {
            OnClickRefresh();
            return;
        }

        _discoveryCtr.RequestAndExplore(_data.discoveryType, true);
    }
    /// <summary>
    /// 直接购买并增加次数
    /// </summary>
    private void OnClickRefresh()
    {
        // After a purchase, the remaining count rises locally by the bought amount cast to int.
        // For example, 0 plus 5 shows 5 while the total stays the same. CurExpData is then
        // republished.
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.ExploreCount, (ShortBuyData data, Dictionary<string, object> rst) =>
        {
            _data.discoveryRemainCount += (int)data.getCountVale;
            refreshDiscoveryTimes(_data);
            refreshExploreDta(_data);
        });
    }

    // Update is called once per frame
    void Update()
    {

    }


    private void OnClickchanllengeBtnClk()
    {
        // Starts the hero-event battle using the event's hero id and name.
        Common.ChallengeMingjiang(_data.HeroEventId, _data.event_name, LevelModel.BattleType.Mingjiang_explore);
    }
}
