/*
 * Faction donation dialog. Show opens the frame, and initUI keeps the faction data, the player's
 * info and the building controller, then asks the server for the options. The reply sets the
 * player's ShenJiangLing exp, becomes one ShiLiXianJinItemCtrl per option in a grid, and the bars
 * are drawn. The items share the same data objects, update them after a donation, and call back
 * RefreshXianJinStatus and RefreshUI, which redraws the building first and then this dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiliXianJinCtrl : MonoBehaviour {
	CommonDialogFrameCtrl _frameCtrl;

	public UILabel shiLiName;
	public UILabel lv;
	public UILabel rank;

	public UILabel king;
	public UILabel memberCount;
	public UILabel gongXian;
	public UILabel gongXun;
	public UILabel people;
	public UILabel expValue;
	public GameObject flagTex;
	public UISlider expSlideBar;
	public UISlider expShenJianglingBar;
	public UILabel shiliExpTitle;
	public UILabel shenjiangExpTitle;
	public UILabel shenjiangExpDesc;

	public Transform itemAnchor;

	public UILabel frameTitle;

	public GameObject shenJiangLingAwardAnchor;

	/// <summary>
	/// Targets for icons flying from items; refreshCurrUI moves each one to the fill end of its
	/// bar.
	/// </summary>
	public Transform expSJLFlyToAnchor;
	public Transform expGongxianFlyToAnchor;
	ShiLiData _currShiLidata;
	PersonalShiLiInfo _selfInfo;
	ShiliNZBuild _parentCtrl;

	/// <summary>
	/// Null until the option list arrives, and RefreshXianJinStatus skips the loop while it is
	/// null.
	/// </summary>
	List<ShiLiXianJinItemCtrl> itemCtrls;

	void initAwake()
	{
		frameTitle.text = Strings._(Strings.XianJin);
		shenjiangExpTitle.text = Strings._(Strings.ShenJiangLingExpTitle);
	}

	void Awake()
	{
		initAwake();
	}

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	}

	public static void Show(ShiLiData data,PersonalShiLiInfo personInfo,ShiliNZBuild parentCtrl)
	{
		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/ShiLi/ShiLiXianJin");
		frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin,0.3f);
		ShiliXianJinCtrl ctrl			= frameCtrl.GetComponentInChildren<ShiliXianJinCtrl>();
		ctrl._frameCtrl = frameCtrl;
		ctrl.initUI(data,personInfo,parentCtrl);
	}

	void initUI(ShiLiData data,PersonalShiLiInfo personInfo,ShiliNZBuild parentCtrl)
	{
		_currShiLidata = data;
		_selfInfo = personInfo;
		_parentCtrl = parentCtrl;
		requestData();
	}

	void refreshCurrUI()
	{
		shiliExpTitle.text = Strings._(Strings.ShiliLevelTitle).Replace("#", _currShiLidata.Groups_level.ToString());
		shiLiName.text = _currShiLidata.Name;
		lv.text = "lv" + _currShiLidata.Groups_level;
		rank.text = Strings._(Strings.Rank).Replace("#", _currShiLidata.rank.ToString());
		expValue.text = _currShiLidata.nowExp + "/" + _currShiLidata.needExp;

		
		TextureLoader.BeginLoad(flagTex, "ShiLi/ShiLiFlag/" + _currShiLidata.Flag_img + ".png");

		// The fill ratio is clamped to 0..1 and placed at ratio × 320 along x: 150/300 gives 0.5
		// and puts the anchor at x 160.
		float expProgressValue = (float)_currShiLidata.nowExp/((float)_currShiLidata.needExp);
		if (expProgressValue < 0)
		{
			expProgressValue = 0;
		}
		else if (expProgressValue >1)
		{
			expProgressValue = 1;
		}
		expSlideBar.sliderValue = expProgressValue;
		expGongxianFlyToAnchor.transform.localPosition = new Vector3(expProgressValue * 320,0,0);


		// Rolls over one level when a donation pushes exp past the threshold: 90 of 100 plus 30
		// gives 120, shown as 20/100. Only one threshold is removed per call.
		if (_selfInfo.nowShenJiangLingExp >= _selfInfo.shenJiangLingExpToNext)
		{
			_selfInfo.nowShenJiangLingExp -= _selfInfo.shenJiangLingExpToNext;
		}

		shenjiangExpDesc.text = _selfInfo.nowShenJiangLingExp + "/" + _selfInfo.shenJiangLingExpToNext;
		float shijLingProgressValue = (float)_selfInfo.nowShenJiangLingExp/(float)_selfInfo.shenJiangLingExpToNext;
		if (shijLingProgressValue < 0)
		{
			shijLingProgressValue = 0;
		}
		else if (shijLingProgressValue > 1)
		{
			shijLingProgressValue = 1;
		}
		expShenJianglingBar.sliderValue = shijLingProgressValue;
		expSJLFlyToAnchor.transform.localPosition = new Vector3(shijLingProgressValue * 320,0,0);
	}
	

	void requestData()
	{
		// The parameter "0" fetches the option list; an item sends its own id with the same
		// request to donate.
		DataHelper.GetInstance().RequestCommon(CommonReqType.ReQuestShiLiGongXian, false, "0", (m_iAction, s_iAction, results) =>
		{
			// Without con_info nothing is built and the error is logged.
			if (!results.ContainsKey("con_info"))
			{
				Debug.LogError("err: dont contains key 'con_info'");
				return;
			}

			int sjlExp = int.Parse(results["sjlExp"].ToString());
			int sjlExpMax = int.Parse(results["sjlExpMax"].ToString());

			_selfInfo.nowShenJiangLingExp = sjlExp;
			_selfInfo.shenJiangLingExpToNext = sjlExpMax;

			// has_contributed is passed to every item as its count, and each button greys at 0.
			int todayTotalTimes = int.Parse(results["has_contributed"].ToString());

			Dictionary<string, object> conInfoContent = results["con_info"] as Dictionary<string, object>;

			List<ShiLiXianJinItemData> itemList = new List<ShiLiXianJinItemData>();

			foreach (KeyValuePair<string,object> kvp in conInfoContent)
			{
				// Each key becomes the option id an item later sends; s_awards_yl fills the item's
				// cost slot and resource_gain_yl its reward list.
				int index = int.Parse(kvp.Key);
				Dictionary<string, object> singleContent = kvp.Value as Dictionary<string, object>;

				List<AwardData> resourceAwardList = AwardSystem.PreviewAwardsByNetRst(singleContent, false, "resource_gain_yl");
				List<AwardData> shenJinglingAwardList = AwardSystem.PreviewAwardsByNetRst(singleContent, false, "s_awards_yl");
				string img = singleContent["img"].ToString();
				string desc = singleContent["desc"].ToString();

				var itemData = new ShiLiXianJinItemData(index, resourceAwardList, shenJinglingAwardList, img, desc, todayTotalTimes);

				itemList.Add(itemData);
			}

			itemCtrls = new List<ShiLiXianJinItemCtrl>();

			UIGrid grid = itemAnchor.GetComponent<UIGrid>();
			for (int i = 0; i < itemList.Count; i++)
			{
				var itemUIController = ShiLiXianJinItemCtrl.Show(this,itemAnchor,itemList[i],_currShiLidata,_selfInfo,200);
				itemCtrls.Add(itemUIController);
				// Setting repositionNow makes the grid lay out the new children.
				grid.repositionNow = true;
			}

			// Shows the ShenJiangLing icon beside its bar.
			AwardItemUICtrl.ShowCost(new AwardData(AwardType.Order, -1, DataDef.kResourceIdShenJiangLing), shenJiangLingAwardAnchor, Vector3.zero, 200, 1f, true);

			refreshCurrUI();

		}, null);
	}

	public void RefreshXianJinStatus(int leftXianJinTime)
	{
		if (itemCtrls != null)
		{
			for (int i = 0; i < itemCtrls.Count; i++)
			{
				itemCtrls[i].SetTodayXianJinTime = leftXianJinTime;
			}
		}
	}

	public void RefreshUI()
	{
		// The building controller is refreshed first, then this dialog's labels and bars are
		// redrawn from the updated data.
		_parentCtrl.RefresUI();

		refreshCurrUI();
	}

	void OnClickClose()
	{
		_frameCtrl.OnClickClose();
	}
}
