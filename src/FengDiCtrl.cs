/*
 * Runs the manor scene. On Start it sends one combined request, splits the response into
 * sub-dictionaries and turns each into a data object through the static Get...ByDic parsers. Those
 * objects go to mCityCtrl, yKuCtrl, jXZhuangCtrl and the top bar. The explore block is also stored
 * in FengDiDiscoveryCtr.CurExpData, which that dialog reads when it opens. A
 * System.Threading.Timer and a coroutine share _discoveryNewTime: the timer counts it down each
 * second, and the coroutine reads it to redraw the countdown and restore explore counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class FengDiCtrl : MonoBehaviour 
{
	public GameObject mainBg;
	public Transform headFrameAnchor;
	public MainCityCtrl mCityCtrl;
	public YinKuCtrl yKuCtrl;
	public JuXianZhuangCtrl jXZhuangCtrl;
	public JunXieKuCtrl jXKuCtrl;
	public EnterEquipHangUpCtrl hangupCtrl;

	private FengDiHeadFrameCtrl _topBar;

	public UILabel exploreLeftCount;
	public UILabel exploreNextTime;
	public GameObject exploreRefreshCostAnchor;
	public GameObject btnRefreshExplore;
	public UILabel ravenCost;

	public GameObject tipRevengeAnchor;
	private RedPointDialogCtrl _revengeRp;
	/// <summary>
	/// Static so another scene can set it before this one loads; the data callback uses it once by
	/// starting hang-up and then resets it to false, so a later data load does not repeat it.
	/// </summary>
	public static bool IsNeedToReQuestEnterHangUp = false;

	public GameObject junxieku;

	/// <summary>
	/// Read from pvp_info.lueduo_tongqian_expend; OnClickBtnRaven compares it with the player's
	/// Tongqian.
	/// </summary>
	private int _ravenCost;
	/// <summary>
	/// Seconds until the next explore count is restored. InitAndRefreshExploreTip and the coroutine
	/// write it and CheckRefresh decrements it; CheckRefresh stops at -1, so a negative value means
	/// a restore is due.
	/// </summary>
	private int _discoveryNewTime;
	/// <summary>
	/// Disposed in OnDestroy so CheckRefresh stops firing once the scene object is gone.
	/// </summary>
	private Timer _refreshTimer;

	void Awake()
	{
		TextureLoader.SetWithCachedTexture(mainBg,"FengDi/manor_background.jpg");

		// Stays hidden until InitAndRefreshExploreTip sees that no explore count is left.
		btnRefreshExplore.SetActive(false);
	}

	void Start () 
	{	
		ReQuestFengDiData();

		// tip revenge
		TipRevenge();

		// The junxieku object is hidden whenever VIP-related content is not shown.
		if (!Common.IsShowVipRelated())
		{
			junxieku.SetActive(false);
		}
	}
	
	void Update () {}

	public void GuideYinKu()
	{
		yKuCtrl.GuideYinKu();
	}

	public void GuideJuXianZhuang() 
	{
		jXZhuangCtrl.GuideJuXianZhuang();
	}

	//提前加载封地的背景图
	public static void FowardToFengDi()
	{
		// The scene change happens in the preload callback, so Awake's SetWithCachedTexture for
		// the same path runs only after the preload has reported back.
		TextureLoader.BeginPreloadToCache("FengDi/manor_background.jpg",true,delegate(StTxtResponse rst)
		{
			App.Forward(Scenes.FengDi);
		});
	}

	private void ReQuestFengDiData()
	{
		// Every key read below must be present, or the dictionary indexer throws
		// KeyNotFoundException; a block that is not a dictionary becomes null and fails on first
		// use.
		DataHelper.GetInstance().RequestCommon(CommonReqType.FengDi,false,"0",delegate(ushort m, ushort s, Dictionary<string, object> rst)
		{
			Dictionary<string,object> mainRstDic = rst["majorcity"] as Dictionary<string,object>;
			Dictionary<string,object> yinKuResDic = rst["silverstore"] as Dictionary<string,object>;
			Dictionary<string,object> juXianResDic = rst["juxian"] as Dictionary<string,object>;
			Dictionary<string,object> junxieRes = rst["junxie"] as Dictionary<string,object>;
			Dictionary<string,object> exploreResDic = rst["explore"] as Dictionary<string,object>;
			Dictionary<string,object> pvp_info = rst["pvp_info"] as Dictionary<string,object>;

			_ravenCost = int.Parse(pvp_info["lueduo_tongqian_expend"].ToString());
			initRavenCost(_ravenCost);

			MainCityData mainCityData = GetMainCityByDic(mainRstDic);
			ExploreData exploreData = GetExploreDByDic(exploreResDic);
			// Published statically before the UI update so FengDiDiscoveryCtr.show has data to
			// render.
			FengDiDiscoveryCtr.CurExpData = exploreData;
			InitAndRefreshExploreTip(exploreData);
			YinKuData yinKuData = GetYinKuDByDic(yinKuResDic);
			JuXianZhuangData juXianZhuangData = GetJuXianZhuangDByDic(juXianResDic);
			JunXieKuData junXieKuData = GetJunXieKuDByDic(junxieRes);

			// The main city view also receives the silver store data, not just its own block.
			mCityCtrl.InitUI(mainCityData,yinKuData);
			yKuCtrl.InitUI(yinKuData);
			RefreshTopBar(yinKuData);
			jXZhuangCtrl.InitUI(juXianZhuangData);

			if (IsNeedToReQuestEnterHangUp)
			{
				this.hangupCtrl.OnClickHangUp();
				IsNeedToReQuestEnterHangUp = false;
			}
		});
	}

	/// <summary>
	/// Numbers are parsed from each value's ToString(), so the response may carry them as strings
	/// or as numbers; the display name comes from localized Strings, not from the response.
	/// </summary>
	public static MainCityData GetMainCityByDic(Dictionary<string,object> rstDic)
	{
		MainCityData mainCityData = new MainCityData();

		string mainImageName = rstDic["img"].ToString();
		int mainLv = int.Parse(rstDic["build_lv"].ToString());
		int mainMaxLv = int.Parse(rstDic["max_lv"].ToString());
		int mainNowExp = int.Parse(rstDic["majorcity_exp"].ToString());
		int mainUpNeedExp = int.Parse(rstDic["update_exp"].ToString());
		
		mainCityData.img = mainImageName;
		mainCityData.lv = mainLv;
		mainCityData.max_lv = mainMaxLv;
		mainCityData.nowExp = mainNowExp;
		mainCityData.upNeedExp = mainUpNeedExp;
		mainCityData.name = Strings._(Strings.FengDiMainCityName);
		mainCityData.posX = float.Parse(rstDic["posx"].ToString());
		mainCityData.posY = float.Parse(rstDic["posy"].ToString());

		return mainCityData;
	}

	public static YinKuData GetYinKuDByDic(Dictionary<string,object> rstDic)
	{
		YinKuData ykData = new YinKuData();

		ykData.img = rstDic["img"].ToString();
		int yinkuLv = int.Parse(rstDic["build_lv"].ToString());
		ykData.lv = yinkuLv;
		int maxLv = int.Parse(rstDic["max_lv"].ToString());
		ykData.max_lv = maxLv;
		ykData.capacity = int.Parse(rstDic["max_store"].ToString());
		ykData.posX =float.Parse(rstDic["posx"].ToString()); 
		ykData.posY = float.Parse(rstDic["posy"].ToString());
		// Produce strings are comma-separated and only the third field is used, e.g. "a,b,120"
		// gives 120; fewer than three fields throws IndexOutOfRangeException.
		ykData.maxSpeed = int.Parse((rstDic["max_lv_produce"].ToString().Split(','))[2].ToString());
		ykData.maxCapacity = int.Parse(rstDic["max_lv_max_store"].ToString());
		// Upgrade cost and next-level values are read only below max level, so at max level the
		// response may omit those keys and the fields keep their defaults.
		if (yinkuLv < maxLv)
		{
			ykData.cost = AwardSystem.PreviewAwardsByNetRst(rstDic,false,"update_r_string");
			ykData.nextLvImg = rstDic["next_img"].ToString();
			ykData.nextCapacity = int.Parse(rstDic["next_max_store"].ToString());
			string nextyinkuspeed = rstDic["next_produce"].ToString();
			string[] nextSpeedInfo = nextyinkuspeed.Split(',');
			ykData.nextSpeed = int.Parse(nextSpeedInfo[2].ToString());
		}

		ykData.name = Strings._(Strings.FengDiYinKuName);
		string ykspeed = rstDic["produce"].ToString();
		string[] yinKuspeedInfo = ykspeed.Split(',');
		ykData.speed = int.Parse(yinKuspeedInfo[2].ToString());

		string yinkuNow = rstDic["produce_now"].ToString();
		// An empty produce_now yields 0 instead of a parse failure.
		if (!string.IsNullOrEmpty(yinkuNow))
		{
			string[] SpeedInfo = yinkuNow.Split(',');
			ykData.nowYinKu = int.Parse(SpeedInfo[2].ToString());
		}
		else
		{
			ykData.nowYinKu = 0;
		}
	
		return ykData;
	}

	public static ExploreData GetExploreDByDic(Dictionary<string,object> rstDic)
	{
		ExploreData exploreData = new ExploreData();

		exploreData.leftCount = int.Parse(rstDic["explore_count_remain"].ToString());
		exploreData.allCount = int.Parse(rstDic["explore_count_total"].ToString());
		exploreData.discoveryRestoreInternalTime = int.Parse(rstDic["time_interval"].ToString());
		exploreData.discoveryRestoreStartTime = int.Parse(rstDic["restore_begin_time"].ToString());

		// Each price key becomes an award list and only its first entry is kept; an empty list
		// throws ArgumentOutOfRangeException.
		List<AwardData> refreshCostJson = AwardSystem.PreviewAwardsByNetRst(rstDic,false,"reset_price");
		exploreData.refreshCost = refreshCostJson[0];

		List<AwardData> villagecost = AwardSystem.PreviewAwardsByNetRst(rstDic,false,"cun_price");
		List<AwardData> countycost = AwardSystem.PreviewAwardsByNetRst(rstDic,false,"jun_price");
		List<AwardData> statecost = AwardSystem.PreviewAwardsByNetRst(rstDic,false,"zhou_price");
		exploreData.JunCost = countycost[0];
		exploreData.ZhouCost = statecost[0];
		exploreData.ChunCost = villagecost[0];


		exploreData.CunDes = rstDic["cun_explore_desc"].ToString();
		exploreData.XianDes = rstDic["jun_explore_desc"].ToString();
		exploreData.ZhouDes = rstDic["zhou_explore_desc"].ToString();

		exploreData.CunName = rstDic["cun_explore_name"].ToString();
		exploreData.XianName = rstDic["jun_explore_name"].ToString();
		exploreData.ZhouName = rstDic["zhou_explore_name"].ToString();

		exploreData.CunOpenLv = int.Parse(rstDic["cun_open_lv"].ToString());
		exploreData.XianOpenLv = int.Parse(rstDic["xian_open_lv"].ToString());
		exploreData.ZhouOpenLv = int.Parse(rstDic["zhou_open_lv"].ToString());

		exploreData.exploreBuyTime = int.Parse(rstDic["explore_reset_add_num_total"].ToString());

		return exploreData;
	}

	public static JuXianZhuangData GetJuXianZhuangDByDic(Dictionary<string,object> rstDic)
	{
		JuXianZhuangData juXianData = new JuXianZhuangData();

		juXianData.img = rstDic["img"].ToString();
		int jxLv = int.Parse(rstDic["build_lv"].ToString());
		int jxMaxLv = int.Parse(rstDic["max_lv"].ToString());
		juXianData.lv = jxLv;
		juXianData.max_lv = jxMaxLv;
		juXianData.nowCapatity = int.Parse(rstDic["max_count"].ToString());
		juXianData.name = Strings._(Strings.FengDiJuXianName);
		juXianData.maxCapacity = int.Parse(rstDic["max_lv_max_count"].ToString());
		juXianData.posX = float.Parse(rstDic["posx"].ToString());
		juXianData.posY = float.Parse(rstDic["posy"].ToString());
		// Unlike the silver store, the upgrade cost is read at every level, so update_r_string
		// must be present even at max level; only the next image and capacity are skipped there.
		juXianData.cost = AwardSystem.PreviewAwardsByNetRst(rstDic,false,"update_r_string");
		if (jxLv < jxMaxLv)
		{
			juXianData.nextLvImg = rstDic["next_img"].ToString();
			juXianData.nextCapacity = int.Parse(rstDic["next_max_count"].ToString());
		}
		return juXianData;
	}

	/// <summary>
	/// Only display name, image, level and position are parsed for this building.
	/// </summary>
	public static JunXieKuData GetJunXieKuDByDic(Dictionary<string,object> rstDic)
	{
		JunXieKuData jxkData = new JunXieKuData();

		jxkData.img = rstDic["img"].ToString();
		jxkData.lv = int.Parse(rstDic["build_lv"].ToString());
		jxkData.max_lv = int.Parse(rstDic["max_lv"].ToString());
		jxkData.name = Strings._(Strings.FengDiJunXieName);
		jxkData.posX = float.Parse(rstDic["posx"].ToString());
		jxkData.posY = float.Parse(rstDic["posy"].ToString());
		return jxkData;
	}

	private void initRavenCost(int cost)
	{
		ravenCost.text = cost.ToString();
	}

	private void TipRevenge()
	{
	
		
		// The red point appears only while unseen revenge entries exist; OnClickBtnRevenge removes
		// it.
		if (RoleData.Own().revengeNotViewCount> 0)
		{
		
			_revengeRp = RedPointDialogCtrl.Show(tipRevengeAnchor,0,200);
		}

	}

	#region FengDiHeadFrame Function
	/// <summary>
	/// The head frame is instantiated on the first call and reused afterwards, so later data loads
	/// refresh its labels instead of stacking new frames.
	/// </summary>
	public void RefreshTopBar(YinKuData yinku)
	{
		if (_topBar == null)
		{
			_topBar = FengDiHeadFrameCtrl.ShowFrameWithFace(headFrameAnchor,yinku);
		}
		else
		{
			_topBar.InitAndRefreshUI(yinku);
		}
	}
	#endregion FengDiHeadFrame Function

	public void InitAndRefreshExploreTip(ExploreData data)
	{
		// The # in the localized text is replaced by left/total, e.g. 3 of 5 reads 3/5.
		exploreLeftCount.text = Strings._(Strings.ExploreLeftCount).Replace("#",data.leftCount + "/" + data.allCount);
		// Last restore start plus interval minus server time, e.g. 1000 + 600 - 1300 = 300
		// seconds; a value that is already negative makes the coroutine restore a count on its
		// first step.
		_discoveryNewTime = data.discoveryRestoreStartTime+ data.discoveryRestoreInternalTime - TimeSystem.GetInstance().ServerTime;
		setRefreshTime(data);
		StartCoroutine(SetRefreshTimeBy(data));

		// The refresh button shows whenever the left count is zero or below.
		if (data.leftCount <= 0)
		{
			btnRefreshExplore.SetActive(true);
		}
		else
		{
			btnRefreshExplore.SetActive(false);
		}
	}
	
	private void setRefreshTime(ExploreData data)
	{
		// A due time of 0 and a period of 1000 ms run CheckRefresh at once and then every second
		// on a thread-pool thread, apart from Unity's frame loop.
		_refreshTimer = new Timer(new TimerCallback(CheckRefresh),3,0,1000);
	}

	private void OnDestroy()
	{
		if (_refreshTimer != null)
		{
			_refreshTimer.Dispose();
		}
	}
	
	/// <summary>
	/// Loops once per second until the count is full. When _discoveryNewTime has gone negative, one
	/// count is restored and the countdown restarts at the full interval; otherwise the remaining
	/// time is shown. Example: total 5, left 3, interval 600: when the countdown passes zero, left
	/// becomes 4 and the countdown restarts at 600, and the loop ends at 5.
	/// </summary>
	IEnumerator SetRefreshTimeBy(ExploreData data)
	{
		// Already full: a zero countdown is shown and the loop below does not run.
		if (data.allCount == data.leftCount)
		{
			_discoveryNewTime = 0;
			exploreNextTime.text = Strings._(Strings.ExploreRefreshTime).Replace("#",TimeSystem.ConvertToTime(_discoveryNewTime));
		}
		while (data.allCount > data.leftCount)
		{
			if (_discoveryNewTime < 0)
			{
				_discoveryNewTime = data.discoveryRestoreInternalTime;
				data.leftCount++;
				exploreLeftCount.text = Strings._(Strings.ExploreLeftCount).Replace("#",data.leftCount + "/" + data.allCount);
			}
			else
			{
				exploreNextTime.text = Strings._(Strings.ExploreRefreshTime).Replace("#",TimeSystem.ConvertToTime(_discoveryNewTime));
			}
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// Stops at -1 instead of going further negative; -1 is the value the coroutine treats as
	/// restore due.
	/// </summary>
	private void CheckRefresh(object obj)
	{
		if (_discoveryNewTime >= 0)
		{
			_discoveryNewTime--;
		} 
	}

	private void OnClickBtnRevenge()
	{
		RevengeDialogCtrl.ShowRevengeDialog();
		
		// The unseen count is cleared only when a red point was shown.
		if(_revengeRp != null)
		{
			_revengeRp.DestoryGo();
			_revengeRp = null;
			
			RoleData.Own().revengeNotViewCount = 0;
		}
	}
	
	private void OnClickBtnRaven() 
	{
		// Returns when needOpenByLv(16) reports the feature closed; the dialog opens only after
		// both this gate and the copper check pass.
		if (!LevelOpenSystem.needOpenByLv(16))
		{
			return;
		}
		if (RoleData.Own().Tongqian < _ravenCost)
		{
			// With too little copper, a modal offers the shortcut purchase instead of opening the
			// dialog.
			AlertManager.ShowModal(Strings._(Strings.TongQianLessTip),delegate {
				ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.TongQian);
			},"Default");
			return;
		}
		RavenDialogCtrl.ShowRavenDialog();
	}

	private void onClkDiscoveryRefresh()
	{
		Debug.LogError("刷新消耗");
	}
}
