/*
 * Shows a popup announcing a newly unlocked feature, read from the t_lv_open.json table, and lets
 * the player jump to the scene for it. The static entry points each build a StLevelOpen through
 * getOpenSystem: JudgeAndShow matches by role level, JudgeShowMysteryShops by two fixed ids, and
 * ShowNewSysOpenWhenNeed by guide id. Show then either instantiates the dialog prefab and calls
 * init, or calls the completion callback at once when nothing matched. The callback and the guide
 * flag are static, so a later Show replaces the callback of a dialog that is still open.
 * GetNextOpenSys separately returns the nearest feature above the current level.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelOpenDialogCtrl : MonoBehaviour {
	public GameObject content;
	public CommonDialogFrameCtrl frameCtrl;
	public UILabel descLabel;
	public UILabel introduceLabel;
	public GameObject btnForward;
	public GameObject BtnQueD;
	public GameObject btnForwardAndQueD;
	public GameObject Tex;

	public UILabel BtnConfirm;
	public UILabel lableGoahead;

	/// <summary>
	/// Shared by all instances. Show and JudgeShowMysteryShops overwrite it. It is called by
	/// OnClickQueD, or directly by Show when no feature opened. The forward path never calls it.
	/// </summary>
	private static OnFinishShowAwards _onFinishShowAwards = null;
	private StLevelOpen _data;

	public GameObject nextSysGO;
	public GameObject nextSysTex;
	public UILabel nextSysLabeldesc;

	public UILabel btnContinueLabel;
	public UILabel btnFowardLabel;

	/// <summary>
	/// Set only by ShowNewSysOpenWhenNeed. It is read by setNeedGuide and OnClickForward, and
	/// cleared by OnClickQueD and at the end of a forward jump that is not cut short.
	/// </summary>
	private static bool _isGuideByNst = false; // 是否开启新开启系统时引导

	void Awake()
	{
        BtnConfirm.text = Strings._(Strings.Certain,true);
        lableGoahead.text = Strings._(Strings.goahead,true);

        SceneManager.GetInstance().AddForwardDestroy(this.gameObject);

        btnContinueLabel.text = Strings._(Strings.GoOnBuyCards_2, true);
        btnFowardLabel.text = Strings._(Strings.BtnGoTo, true);
	}

	void Update ()
	{

	}

	public static void JudgeAndShow(OnFinishShowAwards cb)
	{
		// The match is on lv equal to the current level. A row whose level was passed without this
		// call ever running at that exact level is never announced here.
		StLevelOpen data = getOpenSystem(false, RoleData.Own().Lv); // 根据等级获取新开启的功能
		Show(data, cb); // 显示功能开启提示框
	}

	// 显示神秘商店开启/奇侠来袭开启提示
	public static void JudgeShowMysteryShops(bool showYyhl, bool showNhlx, OnFinishShowAwards cb)
	{
		// Stored before branching so the final else can call it. When a dialog is shown, Show
		// stores the same value again.
		_onFinishShowAwards = cb;

		// showYyhl is checked first, so when both flags are true only the id 10000 dialog appears.
		if (showYyhl) { // 开启异域黑轮
			StLevelOpen data = getOpenSystem (true, 10000);
			Show (data, cb);
		} else if (showNhlx) { // 开启奇侠来袭
			StLevelOpen data = getOpenSystem (true, 10001);
			Show (data, cb);
		} else {
			if (_onFinishShowAwards != null) {
				_onFinishShowAwards();
			}
		}
	}

	/// <summary>
	/// 根据新手引导开启的Id 显示提示界面
	/// </summary>
	public static void ShowNewSysOpenWhenNeed(int id)
	{
		// Passing false cuts detail down to the text before its first '#'. init therefore finds a
		// single part and hides nextSysGO.
		StLevelOpen data = getOpenSystem(true, id, false); // 根据引导开启Id获取新开启系统
        // False when the id is missing or its row has forward != 1. In that case Show only calls
        // the (null) callback and no guide mode is entered.
        _isGuideByNst = data.hasNewOpen;
        // Passing null clears any callback still pending from an earlier dialog.
        Show (data, null); // 显示功能开启提示框
	}

	private static void Show(StLevelOpen data,OnFinishShowAwards cb)
	{
		_onFinishShowAwards = cb;

		if (data.hasNewOpen == true)
		{
			// The dialog is parented under the "Panel" base object at z -300, and its child depths
			// are raised by 300.
			GameObject prefab = Instantiate(Resources.Load("ScenePrefabs/LevelUpLayer/LevelOpenDialog")) as GameObject;
			Transform trans = prefab.transform;
			trans.parent = ObjectManage.GetBaseObject("Panel").transform;
			trans.localScale = Vector3.one;
			trans.localPosition = new Vector3(0, 0, -300);
			Common.AddDepthOfChilds (prefab, 300);
			
			// GetComponentInChildren is used because the controller may sit on a child of the
			// prefab root rather than on the root itself.
			prefab.GetComponentInChildren<LevelOpenDialogCtrl>().init(data);
		}
		else {
			// 没有新开启功能，直接结束功能开启提示框开启
			if (_onFinishShowAwards != null)
			{
				_onFinishShowAwards();
			}
		}
	}

	//从配置表中提取出数据
	private static StLevelOpen getOpenSystem (bool isByIdOrLv, int iParam, bool isNeedNextSysDesc = true)
	{
		// These defaults are returned when no row matches. hasNewOpen false makes Show skip the
		// dialog.
		StLevelOpen data = new StLevelOpen ();
		data.id = 0;
		data.hasNewOpen = false;
		data.needLv = 0;
		data.desc = string.Empty;
		data.detail = string.Empty;
		data.TexName = string.Empty;

		Dictionary<string, object> dic = DataService.GetData ("t_lv_open.json") as Dictionary<string, object>;
		// Rows whose forward is not 1 are skipped. isByIdOrLv chooses between matching the table
		// key and matching the lv column. The first matching row met during enumeration wins
		// because of the break.
		foreach (KeyValuePair<string, object> o in dic)
		{
			Dictionary<string, object> newDic = o.Value as Dictionary<string, object>;
			// A key, lv or forward value that is not an integer makes int.Parse throw, which ends
			// the whole lookup.
			int id = int.Parse (o.Key);
			int lv = int.Parse (newDic ["lv"].ToString ());
			bool isForward = int.Parse (newDic ["forward"].ToString ()) == 1 ? true : false;
			
			if (!isForward) continue;
			if ((isByIdOrLv && id == iParam) || (!isByIdOrLv && lv == iParam)) //正式开启数据
			{
				data.id = id;
				data.hasNewOpen = true;
				data.needLv = lv;
				data.desc = newDic ["desc"].ToString ();
				if (isNeedNextSysDesc)
				{
					data.detail = newDic ["detail"].ToString ();
				}
				else
				{
					// Split always returns at least one element, so a detail without '#' is kept
					// whole. For example, "a#b#c" becomes "a".
					string temp =  newDic ["detail"].ToString ();
					string[] datas = temp.Split('#');
					data.detail = datas.Length>0?datas[0]:string.Empty;
				}
				data.TexName = newDic ["img"].ToString ();
				break;
			}
		}

		return data;
	}

	//从配置表中提取出数据
	public static StLevelOpen GetNextOpenSys(bool isNeedNextSysDesc = false,bool isExceptNullDetailMore = false)
	{
        // Collects every row whose lv is above the current level, ignoring the forward flag. It
        // then sorts them by level and returns the lowest. Rows with equal levels may come back in
        // any order, because List.Sort is not stable.
        List<StLevelOpen> listLevelOpen = new List<StLevelOpen>();
		Dictionary<string, object> dic = DataService.GetData ("t_lv_open.json") as Dictionary<string, object>;
		foreach (KeyValuePair<string, object> o in dic)
		{
			Dictionary<string, object> newDic = o.Value as Dictionary<string, object>;
			int lv = int.Parse (newDic ["lv"].ToString ());
            if (lv <= RoleData.Own().Lv)
                continue;

			string detail_more = string.Empty;
			// A row with no detail_more key is kept with an empty detailMore. A row whose
			// detail_more is empty is dropped only when isExceptNullDetailMore is set.
			if(newDic.ContainsKey("detail_more"))
			{
				detail_more = newDic ["detail_more"].ToString ();
				if(string.IsNullOrEmpty(detail_more) && isExceptNullDetailMore)
				{
					continue;
				}
			}
            
            if (RoleData.Own().Lv < lv)
            {
				StLevelOpen data = new StLevelOpen ();
				data.id = int.Parse (o.Key);
				data.hasNewOpen = true;
				data.needLv = lv;
				data.desc = newDic ["desc"].ToString ();
				if (isNeedNextSysDesc)
				{
					data.detail = newDic ["detail"].ToString ();
				}
				else
				{
					string temp =  newDic ["detail"].ToString ();
					string[] datas = temp.Split('#');
					data.detail = datas.Length>0?datas[0]:string.Empty;
				}
				data.TexName = newDic ["img"].ToString ();
				data.detailMore = detail_more;
                listLevelOpen.Add(data);
            }
		}
		

        if (listLevelOpen.Count > 0)
        {
            listLevelOpen.Sort(sortBySysOpenLv);
            return listLevelOpen[0];
        }
        else
        {
			// This fallback is used when no row lies above the current level. hasNewOpen false
			// signals that nothing remains to unlock.
			StLevelOpen data = new StLevelOpen ();
			data.id = 0;
			data.hasNewOpen = false;
			data.needLv = 0;
			data.desc = string.Empty;
			data.detail = string.Empty;
			data.TexName = string.Empty;
			data.detailMore = string.Empty;
			return data;
        }
	}

    /// <summary>
    /// Orders entries by needLv, ascending.
    /// </summary>
    private static int sortBySysOpenLv(StLevelOpen a, StLevelOpen b)
    {
        if (a.needLv < b.needLv)
            return -1;
        else if (a.needLv > b.needLv)
            return 1;
        else
            return 0;
    }

	public void init(StLevelOpen data)
	{
        _data = data;

		descLabel.text = data.desc;
		// detail is read as "intro#texture#next description". For example, "Intro#icon#Next" puts
		// "Intro" in introduceLabel, loads "NewSysOpen/icon" into nextSysTex and shows "Next"
		// below it. With no '#', nextSysGO is hidden.
		string[] ss = data.detail.Split('#');
        if (ss.Length > 1)
        {
            string tex = ss[1];
            TextureLoader.BeginLoad(this.nextSysTex, "NewSysOpen/" + tex,
                delegate(StTxtResponse rst)
                {
                    // The load finishes later. This check skips MakePixelPerfect if the dialog has
                    // been destroyed in the meantime.
                    if (null != this.nextSysTex)
                    {
                        this.nextSysTex.GetComponent<UITexture>().MakePixelPerfect();
                    }
                }, false, false);

            if (ss.Length >2)
            {
                string nextSysDesc = ss[2];
                nextSysLabeldesc.text = nextSysDesc;
            }
        } 
        else
        {
            nextSysGO.SetActive(false);
        }
		introduceLabel.text = ss[0];

		TextureLoader.BeginLoad (this.Tex, "NewSysOpen/" + data.TexName,
		                        delegate(StTxtResponse rst) {
			if (null != this.Tex) {
				this.Tex.GetComponent<UITexture>().MakePixelPerfect();
			}
		}, false, false);

		// These six ids show only the confirm button. Ids 10000 and 10001 show the combined
		// button. Every other id shows only the forward button.
		if (_data.id == 30 || _data.id == 33 || _data.id == 43 || _data.id == 40 || _data.id == 39 || _data.id == 36) // 地图，大地图，要地，伐木，相关按钮特殊处理
		{
            btnForward.SetActive(false);
            BtnQueD.SetActive(true);
            btnForwardAndQueD.SetActive(false);
		}
		else if (_data.id == 10000 || _data.id == 10001) // 异域黑轮或奇侠来袭开启的特殊处理
		{
			btnForward.SetActive (false);
			BtnQueD.SetActive (false);
			btnForwardAndQueD.SetActive (true);
		}
        else
        {
            btnForward.SetActive(true);
            BtnQueD.SetActive(false);
            btnForwardAndQueD.SetActive(false);
        }
	}


	void Queding()
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// Clears guide mode and runs the stored callback before the dialog is destroyed.
	/// </summary>
	public bool OnClickQueD()
	{
		_isGuideByNst = false;
		if (_onFinishShowAwards != null)
		{
			_onFinishShowAwards();
		}
        
		Queding();
		return true;
	}

	// 前往 - 按钮
    void OnClickForward()
    {
		// Unity's Destroy takes effect at the end of the frame, so _data and the static fields are
		// still readable in the rest of this method.
		Queding();

        ChapterController.IsBackFromBattle = false;
		// Ids 10000 and 10001 return early when the check with key 37 fails. That skips the
		// guide-flag reset at the end of the method.
		if (_data.id == 10000) {
			if (!LevelOpenSystem.needOpenByLv(37))
				return;
			App.Forward(Scenes.Mystery);
		}
		if (_data.id == 10001) { // 奇侠来袭
			if (!LevelOpenSystem.needOpenByLv(37))
				return;
			App.Forward(Scenes.Mystery); // 跳转到神秘商店界面
		}

        // Each branch tests one id, so at most one jump runs. setNeedGuide sets the
        // StoryGuideDialogCtrl flags before the scene change. Ids 16, 41, 8, 22 and 27 jump
        // without setting them.
        if (_data.id == 7) //宝箱
        {
			setNeedGuide();
            App.Forward(Scenes.TavernShop);
        }
        if (_data.id == 10) //重楼组队
        {
			setNeedGuide();
			App.Forward(Scenes.CardGroupEdit);
        }
        if (_data.id == 11) //天将养成
        {
            setNeedGuide();
			App.Forward(Scenes.CardGroupEdit);
        }
        if (_data.id == 14) //兵卡分割
        {
            setNeedGuide();
			CardEnhanceOptionBehavior.optionTag = OptionTag.Split;
			App.Forward(Scenes.CardEnhanced);
		}
        if (_data.id == 9) //挑战伐木场
        {
			setNeedGuide();
            ChapterController.RefreshAndGotoMap(false);
        }
        if (_data.id == 15) //要地
        {
			setNeedGuide();
            App.Forward(Scenes.Home);
        }
        if (_data.id == 16) //封地 //封地提供了精确的返回时跳转场景，因此该处不需要使用本地的跳转
        {
            FiefSceneCtrl.ForwardToFief();
        }
        if (_data.id == 12) //兵卡突破
        {
            setNeedGuide();
			App.Forward(Scenes.CardGroupEdit);
        }
        if (_data.id == 23) //兵卡突破
        {
            setNeedGuide();
            App.Forward(Scenes.Home);
        }                
        if (_data.id == 31) //升阶副本
        {
			setNeedGuide();
            App.Forward(Scenes.Home);
        }
        if (_data.id == 32) //强化副本
        {
			setNeedGuide();
            App.Forward(Scenes.Home);
        }

        if (_data.id == 24) //强化副本
        {
			setNeedGuide();
			App.Forward(Scenes.CardGroupEdit);
        }
        
        if (_data.id == 30) //地图开启
        {
			setNeedGuide();

            // Both config values are parsed with int.Parse, so a missing or non-numeric parameter
            // throws before the jump.
            int chapterId = int.Parse(ConfigSystem.GetInstance().GetParamByKey("firstChapterId"));
            int levelId = int.Parse(ConfigSystem.GetInstance().GetParamByKey("firstLevelId"));
            ChapterController.AutoDashboardByChapterIdAndLevelId(1, chapterId, levelId); //1战役副本,无封地id参数
        }
        if (_data.id == 13) //副将武将战
        {
			setNeedGuide();
			App.Forward(Scenes.CardGroupEdit);
        }
        if (_data.id == 42) //击败靡阿多随从
        {
			setNeedGuide();
			HomeScene.guideStep = 1;
            App.Forward(Scenes.Home);
        }
        if (_data.id == 29) //竞技场
        {
			setNeedGuide();
            App.Forward(Scenes.Home);
        }
        if (_data.id == 17) //大地图
        {
			setNeedGuide();
            ChapterController.RefreshAndGotoMap(false);
        }
        if (_data.id == 34) //伐木
        {
			setNeedGuide();
            App.Forward(Scenes.Home);
        }
        if (_data.id == 35) //要地
        {
			setNeedGuide();
            App.Forward(Scenes.Home);
        }
		if (_data.id == 41) { //争霸赛
			// The first callback enters KuaFumain with isFromHomeToShouYe set. The second falls
			// back to the Home scene.
			Common.RequestAndJudgeEnterKuaFu(() => {
				KuaFuMainCtrl.isFromHomeToShouYe = true;
				App.Forward(Scenes.KuaFumain);
			}, () => {App.Forward(Scenes.Home);});
		}
        if (_data.id == 8)//挑战地方官
        {
            App.Forward(Scenes.CardGroupEdit);
        }
        if (_data.id == 22)//双重副将战
        {
            App.Forward(Scenes.CardGroupEdit);
        }
        if (_data.id == 27)//全队升级
        {
            App.Forward(Scenes.CardGroupEdit);
        }

		// After a guide-launched jump, HomeScene.isFromFoward is set and the flag is cleared, so
		// the next dialog starts outside guide mode.
		if (_isGuideByNst) {
			HomeScene.isFromFoward = true;
			_isGuideByNst = false;
		}
    }

	/// <summary>
	/// The level-open path raises isForwardByLvOpen. The guide path raises isFowardByRstGuide and
	/// records which system id was opened.
	/// </summary>
	private void setNeedGuide()
	{
		if (!_isGuideByNst) {
			StoryGuideDialogCtrl.isForwardByLvOpen = true;
		} else {
			StoryGuideDialogCtrl.isFowardByRstGuide = true;
			StoryGuideDialogCtrl.rstGuideSysId = _data.id;
        }
	}
}
