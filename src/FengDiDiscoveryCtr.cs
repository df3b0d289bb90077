/*
 * Runs the explore dialog. show creates the dialog prefab and renders the static CurExpData that
 * FengDiCtrl filled: costs, names and descriptions of the three explore tiers, plus a countdown to
 * the next restored count. Pressing a tier sends an explore request. DiscoveryResultCheck then
 * either closes the dialog and opens an award popup built from the response, or shows a message.
 * mainCityCtrl and CurExpData are static, so every instance shares them and they persist between
 * openings.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FengDiDiscoveryCtr : MonoBehaviour 
{
	public UILabel exploreLeftCount;
	public UILabel exploreNextTime;
	public UILabel frameTitle;
	public UILabel CunCost;
	public UILabel XianCost;
	public UILabel ZhouCost;
	public UILabel cundes;
	public UILabel xiandes;
	public UILabel zhoudes;
	public UILabel cunname;
	public UILabel xianname;
	public UILabel zhouname;
	public UILabel[] btnlabel;
	/// <summary>
	/// Set by show; used to continue the guide on close and passed to the award popup.
	/// </summary>
	public static MainCityCtrl mainCityCtrl;
	public GameObject btnExplore;
	[HideInInspector]
	public CommonDialogFrameCtrl frameCtrl;
	public GameObject btnReturn;
	private int _discoveryNewTime;
	private Coroutine _refreshTimeRoutine;
	/// <summary>
	/// Filled by FengDiCtrl from the manor response and replaced by setdata; RequestAndExplore
	/// copies texts and open levels from it instead of parsing them from the explore response.
	/// </summary>
	public static ExploreData CurExpData;
	void Start()
	{	
		setRefreshTime();

		for (int i = 0; i < btnlabel.Length; i ++)
		{
			btnlabel[i].text = Strings._(Strings.explore);
		}
		// The guide steps run only when the player's level equals the open level exactly.
		if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
		{
			if (btnExplore != null)
			{
				StoryGuideDialogCtrl.JudgeAndShowNext(30,3,btnExplore);
			}
		}

		frameTitle.text = Strings._(Strings.explore);

		if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
		{
			if (btnReturn != null)
			{
				StoryGuideDialogCtrl.JudgeAndShowNext(30, 5, btnReturn);
			}
		}
	}
	
	void Update () {
		
	}
	
	public static void show(MainCityCtrl MainCityCtrl)
	{
		// The frame is created first; the controller is then found among its children and given
		// the frame so it can close or destroy it later.
		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/Fengdi/DiscoverySecondDialog", 1F);
		FengDiDiscoveryCtr instance = frameCtrl.GetComponentInChildren<FengDiDiscoveryCtr>();
		instance.frameCtrl = frameCtrl;
		mainCityCtrl = MainCityCtrl;
		instance.setdata(CurExpData);
	}
	
	void OnCilckCancle()
	{
		if (frameCtrl != null)
		{
			frameCtrl.OnClickClose();
			// After closing, the guide continues at the silver store through
			// mainCityCtrl.parentCtrl.
			mainCityCtrl.parentCtrl.GuideYinKu();
		}
	}
	
	void OnClickChun()
	{
		RequestAndExplore(DiscoveryType.VillageDiscovery, false);
	}
	
	void OnClickJun()
	{
		RequestAndExplore(DiscoveryType.CountyDiscovery, false);
	}
	
	void OnClickZhou()
	{
		RequestAndExplore(DiscoveryType.StateDiscovery, false);
	}

	void OnclicCkRefreshBtn()
	{
		OnClickRefreshDiscovery();
	}
	
	public void OnClickRefreshDiscovery(bool isAwardRefresh=false)
	{	
		// On a successful purchase, the bought count (getCountVale) is added locally and the
		// dialog is redrawn, which restarts the countdown; no new manor request is made.
		ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.ExploreCount,delegate(ShortBuyData data,Dictionary<string,object> rst) 
		{
			CurExpData.leftCount += data.getCountVale;
			setdata(CurExpData);
		}, null, false, string.Empty);
	}
	
	public void RequestAndExplore(DiscoveryType discoveryType,bool isZaiTan)
	{
		string url = null;
		// Tier codes sent as the request parameter are village 1, county 2 and state 3; any other
		// type leaves url null and nothing is sent.
		switch( discoveryType )
		{
		case DiscoveryType.CountyDiscovery:
			url = "2";
			break;
		case DiscoveryType.VillageDiscovery:
			url = "1";
			break;
		case DiscoveryType.StateDiscovery:
			url = "3";
			break;
		}
		if (!string.IsNullOrEmpty(url))
		{
			// Turned off for the request and turned back on first thing in the callback.
			NetLoading.needShowBonusCard = false;
			DataHelper.GetInstance().RequestCommon(CommonReqType.FengDiExplore,false,url,delegate(ushort m, ushort s, Dictionary<string, object> rst) 
			{
				NetLoading.needShowBonusCard = true; 

				var resultMsg = int.Parse(rst["resultMsg"].ToString());
				// Award data is built only when the check passes; any other code interrupts the
				// running story guide.
				if (DiscoveryResultCheck(resultMsg,discoveryType))
				{
					DiscoveryData Data = new DiscoveryData();
					Data.awardList = AwardSystem.GetAwardsByNetRst(rst,"s_awards");
					Data.discoveryRemainCount = int.Parse(rst["explore_count_remain"].ToString());
					// The remaining count is also stored statically on MainCityCtrl.
					MainCityCtrl.ExploreCountRemain = Data.discoveryRemainCount;
					Data.discoveryTotalCount= int.Parse(rst["explore_count_total"].ToString());
					Data.event_desc = rst["event_desc"].ToString();
					Data.event_img = rst["event_img"].ToString();
					Data.event_name = rst["event_name"].ToString();
					Data.discoveryRestoreStartTime = int.Parse(rst["count_restore_time"].ToString());
					Data.discoveryRestoreInternalTime = int.Parse(rst["explore_time_interval"].ToString());
					Data.isHeroEvent = int.Parse(rst["is_mingjiang"].ToString());

					List<AwardData> villagecost = AwardSystem.PreviewAwardsByNetRst(rst,false,"cun_price");
					List<AwardData> countycost = AwardSystem.PreviewAwardsByNetRst(rst,false,"jun_price"); 
					List<AwardData> statecost = AwardSystem.PreviewAwardsByNetRst(rst,false,"zhou_price");
					Data.JunCost = countycost[0];
					Data.ZhouCost = statecost[0];
					Data.ChunCost = villagecost[0];
					Data.discoveryType= discoveryType; 

					Data.CunDes = CurExpData.CunDes; 
					Data.XianDes = CurExpData.XianDes;
					Data.ZhouDes = CurExpData.ZhouDes;

					Data.CunName = CurExpData.CunName;
					Data.XianName = CurExpData.XianName;
					Data.ZhouName = CurExpData.ZhouName;

					Data.CunOpenLv = CurExpData.CunOpenLv;
					Data.XianOpenLv = CurExpData.XianOpenLv;
					Data.ZhouOpenLv = CurExpData.ZhouOpenLv;

					Data.exploreBuyTime = 0; 

					// Only hero events (is_mingjiang 1) read a pmid from the nested explore
					// dictionary.
					if (Data.isHeroEvent == 1)
					{
						Dictionary<string,object> explorDic = new Dictionary<string, object>();
						explorDic = rst["explore"]as Dictionary<string, object>;
						Data.HeroEventId = int.Parse(explorDic["pmid"].ToString());
					}

					int lv = int.Parse(rst["majorcity_lv"].ToString());
					int exp = int.Parse(rst["majorcity_exp"].ToString());
					int maxExp = int.Parse(rst["majorcity_expmax"].ToString());
					int maxLv = int.Parse(rst["majorcity_lvmax"].ToString());

					// Main city level and exp from the response go to the award popup together
					// with the explore data.
					MCityMoDiFyData modifyData = new MCityMoDiFyData(lv,exp,maxExp,maxLv);

					DicoveryAwardCtrl.showAndGetDialog(this,Data,isZaiTan,mainCityCtrl,modifyData);
				}
				else
				{
					StoryGuideDialogCtrl.JudgeAndInterruptGuide();
				}

				// The boss notice is checked whatever the explore result; it shows only when a
				// positive hasActivityBoss comes with a non-empty nick_name that differs from the
				// player's own.
				if (rst.ContainsKey("hasActivityBoss"))
				{
					var hasBoss = int.Parse(rst["hasActivityBoss"].ToString());
					if (hasBoss > 0)
					{
						var bossForName = string.Empty;

						if (rst.ContainsKey("nick_name"))
						{
							bossForName = rst["nick_name"].ToString();
						}

						if (!string.IsNullOrEmpty(bossForName) && bossForName != RoleData.Own().NickName)
						{
							AlertManager.ShowMini(Strings._(Strings.NewBoss).Replace("#",bossForName));
						}
					}
				}

			});
		}
	}

	/// <summary>
	/// Result 1 destroys the dialog and allows the award popup. Result 2 shows the chosen tier's
	/// open level (1 if the type matches no tier). Results 3 and 4 show their own messages. Any
	/// other code returns false silently.
	/// </summary>
	private bool DiscoveryResultCheck(int resultMsg,DiscoveryType type)
	{
		if (resultMsg == 1)
		{
			if (frameCtrl != null)
			{
				frameCtrl.DestoryDialog();
			}
			return true;
		}
		if (resultMsg == 2)
		{
			int value = 1;
			if (type == DiscoveryType.VillageDiscovery)
			{
				value = CurExpData.CunOpenLv;
			}if (type == DiscoveryType.CountyDiscovery)
			{
				value = CurExpData.XianOpenLv;
			}if (type == DiscoveryType.StateDiscovery)
			{
				value = CurExpData.ZhouOpenLv;
			}
			AlertManager.ShowMini(Strings._(Strings.FengDiTanSuoLv).Replace("#",value.ToString()));
			return false;
		}
		if (resultMsg == 3)
		{
			AlertManager.ShowMini(Strings._(Strings.FengDiTanSuoTimesOver));
			return false;
		}
		if (resultMsg == 4)
		{
			AlertManager.ShowMini(Strings._(Strings.ResourceLess));
			return false;
		}
		return false;
	}

	public void setdata(ExploreData data)
	{
		// Replaces the static data, so later requests copy texts from the latest data set here.
		CurExpData = data;
		CunCost.text = data.ChunCost.num.ToString();
		XianCost.text = data.JunCost.num.ToString();
		ZhouCost.text = data.ZhouCost.num.ToString();
		cundes.text = data.CunDes;
		xiandes.text = data.XianDes;
		zhoudes.text = data.ZhouDes;
		cunname.text = data.CunName; 
		xianname.text = data.XianName;
		zhouname.text = data.ZhouName;
		InitAndRefreshExploreTip(data);

	}

	public void InitAndRefreshExploreTip(ExploreData data)
	{
		exploreLeftCount.text = Strings._(Strings.ExploreLeftCount).Replace("#",data.leftCount + "/" + data.allCount);
		_discoveryNewTime = data.discoveryRestoreStartTime+ data.discoveryRestoreInternalTime - TimeSystem.GetInstance().ServerTime;
		// Only one countdown coroutine may run, because it both reads and decrements
		// _discoveryNewTime; a second copy would count down twice as fast.
		if (_refreshTimeRoutine != null)
		{
			StopCoroutine(_refreshTimeRoutine);
		}
		_refreshTimeRoutine = StartCoroutine(SetRefreshTimeBy(data));
	}
	
	private void setRefreshTime()
	{
	}
	
	/// <summary>
	/// Same restore loop as the manor view, but it decrements _discoveryNewTime itself after each
	/// one-second wait instead of relying on a timer; at 0 it drops to -1, which triggers the
	/// restore on the next step.
	/// </summary>
	IEnumerator SetRefreshTimeBy(ExploreData data)
	{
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

			if (_discoveryNewTime >= 0)
			{
				_discoveryNewTime--;
			} 
		}
	}
	
	private void CheckRefresh(object obj)
	{
		if (_discoveryNewTime >= 0)
		{
			_discoveryNewTime--;
		} 
	}
}
