/*
 * Drives the arena screen that combines the player's own standing with two rank lists and a battle
 * log, switching between three panels through tab handlers. Selecting the ranking or mostKing tab
 * clears old rows, sends ArenaRankInfo with type 1 or 2, parses the reply into the player's fields
 * and rankDataList, then redraws the self panel and adds list rows one per frame in a coroutine.
 * The battle log tab sends ArenaBattleLog and fills _araneBattleData the same way. The parsed
 * fields are shared with the button handlers, which check season state and remaining fights before
 * matching, and with the buy-fights callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 排行榜信息相关界面
/// 1.个人战绩与排行榜成为一个界面
/// 2.日志相关独立成界面
/// </summary>
public class ArenaRankInfoCtrl : MonoBehaviour
{
    #region defind
    public GameObject grid_rankList; 
    public GameObject grid_mostKing;
    public GameObject grid_battleLog;
    public UILabel rankTitle_check;
    public UILabel mostKing_check;
    public UILabel battleLog_check;
    /// <summary>
    /// Tab checkboxes that OnClickTab steps through in array order.
    /// </summary>
    public UICheckbox[] options;
    public UISlider vp_slidebar;
    public UILabel btnFindRival;
    public UILabel btnDefensiveFormation;
    public UILabel btnArenaShop;
    public UILabel currentRank;
    public UILabel victoryPoints;
    public UILabel dingjiTip;
    public GameObject selfRankImgDown;
    public GameObject selfRankImgUp;
    public GameObject rank;
    public GameObject battleLog;
    public GameObject mostKing;
    public GameObject btn_buy;
    public UILabel telvarelJi;
    public UILabel noRankTipForRankList;
    public UILabel noRankTipForMostList;
    public UILabel noRankTipForBattleLog;
    public UILabel fight_count;//每日战斗次数提示

    public GameObject victorypoint;
    public GameObject resAnchor;
    public GameObject effect;

    private string rankImgName;
    /// <summary>
    /// 0 means the player has no rank yet and is in placement games; refreshMySelfInfo then shows
    /// placement progress instead of points.
    /// </summary>
    private int _player_rank_lv;
    private string _rankName;
    private bool _isPromotion;
    /// <summary>
    /// Server's qualifying_game_victory_flag string, parsed into per-game results for the promotion
    /// flags.
    /// </summary>
    private string _hasBattled;
    private int _player_rating_game_now;
    private int _rating_game_need;
    private int _qualifying_game_now;
    private int _qualifying_game_total;
    private int _update_point_now;
    private int _update_point_total;
    private string _isCanClickFindRival;

    private int _fight_count; //每日战斗次数
    private int _fight_count_all;
    /// <summary>
    /// Fights left today, derived in requestData as total minus the server's
    /// player_arena_fight_count and raised locally after a purchase; it gates OnClickFindRival and
    /// the buy button.
    /// </summary>
    private int _has_fight_count;

    //监听是否需要关闭活动
    private string _season_close_desc;
    /// <summary>
    /// Set from season_is_close; when true OnClickFindRival only shows _season_close_desc.
    /// </summary>
    private bool _season_is_close;

    private Vector3 _initPos = new Vector3(); //初始frame位置
    private Vector3 _desPos = new Vector3(); //目标frmae位置

    /// <summary>
    /// Rows parsed from rank_list; both rank tabs share it, so each request replaces its contents.
    /// </summary>
    private List<ArenaRankData> rankDataList = new List<ArenaRankData> ();
    private List<ArenaRankData> rankDataPromotionList = new List<ArenaRankData> ();
    private List<ArenaBattleData> _araneBattleData = new List<ArenaBattleData >();
    /// <summary>
    /// Shown tab: 0 ranking, 1 mostKing, 2 battle log; set by the tab handlers and advanced by
    /// OnClickTab.
    /// </summary>
    public int curOptionsIndex;

    private EffectController effectCtrl;
    #endregion
    private void Start ()
    {

        _initPos = rank.transform.localPosition;
        _desPos = battleLog.transform.localPosition;
        btnFindRival.text = Strings._ (Strings.ArenaFindRival, true);
        btnDefensiveFormation.text = Strings._ (Strings.ArenaDefensiveFormation, true);
        btnArenaShop.text = Strings._ (Strings.ArenaShop, true);
        rankTitle_check.text = Strings._ (Strings.ArenaRankTitle, true);
        mostKing_check.text = Strings._ (Strings.ArenaMostKingRankTitle, true);
        battleLog_check.text = Strings._ (Strings.ArenaBattleLogTitle, true);
        ShowEffect(true);

    }

    private void Update ()
    {

    }
    
    //点击切换标签(绑定)
    public void OnClickTab ()
    {
        
        // Pre-increments then wraps around the options, e.g. with three options and index 2 it
        // becomes 3 % 3 = 0 and the first checkbox is checked.
        options [++curOptionsIndex % options.Length].isChecked = true;
    }
    
    //点击子界面:排行榜(绑定)
    private void OnClickThisSectionRanking (bool isACtive)
    {
        // Acts only on the true state, so the call for a tab being unchecked does nothing.
        if (isACtive) {

            curOptionsIndex = 0;
            // Stops the running row coroutine and empties every grid before the panel swap, so
            // rows from the previous tab are not mixed in.
            clearAllOldContents ();

            battleLog.SetActive (false);
            mostKing.SetActive (false);
            rank.SetActive (true);

            // Type 1 asks for the ranking list; refreshRankList later uses the same value to
            // choose grid_rankList.
            requestData (1);
        }
    }

    //点击子界面:最高王者(绑定)
    private void OnClickMostOfKing (bool isACtive)
    {
        if (isACtive) {
            curOptionsIndex = 1;

            clearAllOldContents ();

            rank.SetActive (false);
            battleLog.SetActive (false);
            mostKing.SetActive (true);

            // Type 2 fills grid_mostKing instead and, unlike type 1, does not require the player
            // to have an arena level.
            requestData (2);
        }
    }
    
    //点击子界面:竞技记录(绑定)
    private void OnClickBattleLog (bool isACtive)
    {
        if (isACtive) {
            curOptionsIndex=2;
            rank.SetActive (false);
            mostKing.SetActive (false);
            battleLog.SetActive (true);

            showBattleLog ();
        }
    }

    private void requestData (int type)
    {
        
        // Sends the tab type as the request content; all parsing sits inside the non-null check,
        // so a null reply leaves the panel and every field unchanged.
        DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaRankInfo, false, type.ToString (), (ushort m, ushort s, Dictionary<string, object> rst) => {
            if (rst != null) {
                _player_rank_lv = int.Parse (rst ["player_rank_lv"].ToString ());
                rankImgName = rst ["rank_lv_img"].ToString ();
                _rankName = rst ["rank_lv_name"].ToString ();
                // Server flags are strings; only "1" counts as true, anything else as false.
                _isPromotion = rst ["is_qualifying_game"].ToString () == "1" ? true : false;
                _player_rating_game_now = int.Parse (rst ["player_rating_game_now"].ToString ());
                _rating_game_need = int.Parse (rst ["rating_game_need"].ToString ());
                _qualifying_game_now = int.Parse (rst ["qualifying_game_now"].ToString ());
                _qualifying_game_total = int.Parse (rst ["qualifying_game_total"].ToString ());
                _update_point_now = int.Parse (rst ["update_point_now"].ToString ());
                _update_point_total = int.Parse (rst ["update_point_total"].ToString ());
                _hasBattled = rst ["qualifying_game_victory_flag"].ToString ();
                _fight_count = int.Parse (rst ["player_arena_fight_count"].ToString ());
                _fight_count_all = int.Parse (rst ["arena_fight_count_total"].ToString ());
                // Remaining fights, e.g. a total of 5 with 2 reported gives 3, shown later as 3/5.
                _has_fight_count = _fight_count_all - _fight_count;

                _season_close_desc = rst ["season_close_desc"].ToString ();
                _season_is_close = rst ["season_is_close"].ToString () == "1" ? true : false;
                Dictionary<string, object> rankOtherDic = rst ["rank_list"] as Dictionary<string, object>;

                rankDataList.Clear ();
                rankDataPromotionList.Clear ();
                // Each key of rank_list is stored as the entry's nickName, which the row shows as
                // its name; allBattleTimes comes from list_qualifying_game_need and sizes the
                // row's promotion flags.
                foreach (KeyValuePair<string, object> pair in rankOtherDic) {
                    string roleid = pair.Key;
                    Dictionary<string, object> wrapper = pair.Value as Dictionary<string, object>;
                    int lperid = int.Parse (wrapper ["list_player_id"].ToString ());
                    int lrankVal = int.Parse (wrapper ["list_rank_lv"].ToString ());
                    int lupdataPoints = int.Parse (wrapper ["list_player_update_point"].ToString ());
                    int lneedPromotionCount = int.Parse (wrapper ["list_qualifying_game_need"].ToString ());
                    string lplayerVictoryFlag = wrapper ["list_qualifying_game_victory_flag"].ToString ();
                    bool lisRisefall = wrapper ["rise_or_fall"].ToString () == "1" ? true : false;
                    bool lisPromote = wrapper ["is_promotion"].ToString () == "1" ? true : false;
                    ArenaRankData iteml = new ArenaRankData (lrankVal, lupdataPoints, lisRisefall, lisPromote, lperid, roleid, lplayerVictoryFlag, lneedPromotionCount);
                    rankDataList.Add (iteml);
                }
                refreshFrame (type);
            }
        }, null, true);
    }

    private void refreshFrame (int type)
    {
        refreshMySelfInfo ();
        // The coroutine is stopped and started by name because StopCoroutine with a string only
        // halts coroutines started with the string overload; this ends any earlier row-filling
        // pass before the new one begins.
        StopCoroutine ("refreshRankList");
        StartCoroutine ("refreshRankList", type);
    }
    
    private void refreshMySelfInfo ()
    {
        // The buy button appears only when no fights remain.
        if (_has_fight_count > 0) {
            btn_buy.SetActive (false);
        } else {
            btn_buy.SetActive (true);
        }

        currentRank.text = Strings._ (Strings.ArenaCurrentRank, true) + _rankName;
        ArenaCtrl.ShowLogo (selfRankImgDown, rankImgName);
        fight_count.text = Strings._ (Strings.ArenaFightTimes, true) + _has_fight_count + "/" + _fight_count_all; 
        // Rank level 0 means placement: the points block is hidden and progress is shown as
        // played/needed, e.g. 3/10.
        if (_player_rank_lv == 0) {
            victorypoint.SetActive (false);
			dingjiTip.text = Strings._ (Strings.ArenaDingjiTip, true) + _player_rating_game_now + "/" + _rating_game_need;
        } else {
            victorypoint.SetActive (true);
            // In a promotion series the points block is hidden and one flag per game is drawn
            // instead.
            if (_isPromotion) {
				victorypoint.SetActive (false);
			// Old flags are removed first because refreshMySelfInfo runs again after each fight
			// purchase and would otherwise stack duplicates.
			Common.ClearAllOldContents(resAnchor.transform,false);
			// One value per played game: 1 draws a win flag, 0 a loss flag, other values draw
			// nothing.
			List<int> id = Common.ParsingString(_hasBattled);
            	int count = 0;
				for(int i = 0; i < id.Count; i++)
				{
					if(id[i] == 1)
					{
						ArenaVictoryFlagCtrl.ShowItem(resAnchor.transform, 1, 20); 
						count++;
					}
					else if(id[i] == 0)
					{
						ArenaVictoryFlagCtrl.ShowItem(resAnchor.transform, 0, 20);
						count++;
					}
					else
					{
						
					}
				}
				// Unplayed games become grey placeholders (value 3): total minus parsed entries,
				// e.g. 5 games with [1,0] gives 2 flags and 3 greys; entries other than 0 or 1
				// still count here and reduce the greys.
				count = _qualifying_game_total - id.Count;
				for(int i = 0; i < count; i++)
				{
				ArenaVictoryFlagCtrl.ShowItem(resAnchor.transform, 3, 20);
				}	
				telvarelJi.text = Strings._ (Strings.ArenajinjiProTip, true);
	            // UIGrid.Reposition runs one frame later, after this frame's flag changes have
	            // taken effect.
	            StartCoroutine(Reposition());			
            } else {
                //当_player_rank_lv>=10 时,只显示 70，无/70
                if (_player_rank_lv >= 10) {
                    victoryPoints.text = _update_point_now.ToString ();
                } else {
                    victoryPoints.text = _update_point_now + "/" + _update_point_total;
                }
                // Fills the slider with the share of points earned, e.g. 35 of 70 gives 0.5.
                vp_slidebar.sliderValue = (float)_update_point_now / (float)_update_point_total;
            }
        }
    }
	IEnumerator Reposition()
	{
		// yield return 0 resumes on the next frame.
		yield return 0;
		resAnchor.GetComponent<UIGrid>().Reposition();
		
	}
    private IEnumerator refreshRankList (int type)
    {
        
        // Ascending by rankNum, so rank 1 is added first; List.Sort is not stable, so equal ranks
        // may swap.
        rankDataList.Sort (this.sortByRankNum);
        
        if (type == 1) {
            if (rankDataList.Count > 0 && RoleData.Own ().arenaLv != 0) { //如果排名列表数据有数据,并且个人有段位等级的情况下
                for (int i=0; i<rankDataList.Count; i++) {
                    ArenaRankData rankData = rankDataList [i];
                    // Rows with an empty nickName are skipped and set the no-list tip instead, so
                    // the tip can show even when other rows exist.
                    if (rankData.nickName != string.Empty) {
                        ArenaRankItemCtrl rankItemCtrl = ArenaRankItemCtrl.ShowRankItem (this, grid_rankList.transform, rankData, 10); 
                        StartCoroutine (reposition ());
                        // One row per frame spreads the instantiation cost; each row also
                        // schedules a grid reposition for the next frame.
                        yield return 0;
                    } else {
                        noRankTipForRankList.text = Strings._ (Strings.ArenaNoListTip, true);
                    }
                }
            } else {
                noRankTipForRankList.text = Strings._ (Strings.ArenaNoListTip, true);
            }
        } else {
            // Type 2 and any other value fill grid_mostKing with no arena level check.
            if (rankDataList.Count>0) {
                for (int i=0; i<rankDataList.Count; i++) {
                    ArenaRankData rankData = rankDataList [i];
                    if (rankData.nickName != string.Empty) {
                        ArenaRankItemCtrl rankItemCtrl = ArenaRankItemCtrl.ShowRankItem (this, grid_mostKing.transform, rankData, 10); 
                        StartCoroutine (reposition ());
                        yield return 0;
                    } else {
                        noRankTipForMostList.text = Strings._ (Strings.ArenaNoListTip, true);
                    }
                }
            } else {
                noRankTipForMostList.text = Strings._ (Strings.ArenaNoListTip, true);
            }
        }

    }

    /// <summary>
    /// Repositions all three grids, not only the one being filled, one frame after a row is added.
    /// </summary>
    private IEnumerator reposition ()
    {
        yield return 0;
        grid_rankList.GetComponent<UIGrid> ().Reposition ();
        grid_mostKing.GetComponent<UIGrid> ().Reposition ();
        grid_battleLog.GetComponent<UIGrid> ().Reposition ();
    }

    private int sortByRankNum (ArenaRankData a, ArenaRankData b)
    {
        
        // Ascending comparison; equal rankNum returns 0.
        return a.rankNum < b.rankNum ? -1 : a.rankNum > b.rankNum ? 1 : 0;
    }

    private int sortByRankNum2 (ArenaBattleData a, ArenaBattleData b)
    {
        
        return a.rankNum < b.rankNum ? -1 : a.rankNum > b.rankNum ? 1 : 0;
    }
    
    private void showBattleLog () //添加战斗记录列表
    {
        // Sends ArenaBattleLog with empty content; every top-level key of the reply is a battle
        // id.
        DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaBattleLog, false, string.Empty, (ushort m, ushort s, Dictionary<string, object> rst) => {


            if (rst != null) {

                _araneBattleData.Clear ();
                foreach (KeyValuePair<string, object> pair in rst) {
                    //把对战日志全部载入
                    string battleid = pair.Key.ToString ();
                    Dictionary<string, object> wrapper = pair.Value as Dictionary<string, object>; 
                    string otherRolesPool = wrapper ["other_players"].ToString ();
                    Dictionary<int, RoleData> otherDic = OtherPlayerHelper.GetOtherPlayersPool (otherRolesPool);

                    ArenaBattleData itemData = new ArenaBattleData ();
                    itemData.isVictory = wrapper ["battle_result"].ToString () == "1" ? true : false;
                    itemData.Status = wrapper ["battle_type"].ToString ();
                    itemData.is_actively_attack = wrapper ["is_actively_attack"].ToString () == "1" ? true : false;
                    itemData.rankNum = int.Parse (wrapper ["list_rank"].ToString ());
                    itemData.victoryPoints = int.Parse (wrapper ["update_point"].ToString ());
                    itemData.battleid = battleid;
                    itemData.otherRolesPool = otherRolesPool;
                    // Keeps the last enumerated player as roleData; Dictionary order is
                    // unspecified, so with several players which one is kept is not fixed, and
                    // with an empty pool roleData is not assigned.
                    foreach (KeyValuePair<int, RoleData> otherPair in otherDic) {
                        itemData.roleData = otherPair.Value;
                    }
                    
                    _araneBattleData.Add (itemData);
                }
                // Started without a name, so the StopCoroutine("refreshRankList") calls in
                // refreshFrame and clearAllOldContents do not stop it.
                StartCoroutine (refreshBattleGrid ());
            } else {
                // A null reply shows the empty-log tip and keeps the old entries.
                noRankTipForBattleLog.text = Strings._ (Strings.ArenaBattleLogTitle_NO, true);
            }

        }, null, true);
        
    }
    
    private IEnumerator refreshBattleGrid ()
    {
        
        // Log entries are listed by ascending rankNum, one per frame at depth 0.
        _araneBattleData.Sort (this.sortByRankNum2);
        for (int i=0; i<_araneBattleData.Count; i++) {
            ArenaBattleData rankData = _araneBattleData [i];
            ArenaBattleLogCtrl rankItemCtrl = ArenaBattleLogCtrl.ShowItem (this, grid_battleLog.transform, rankData, 0); 
            StartCoroutine (reposition ());
            yield return 0;
        }
        
    }

    private void OnClkHelp (GameObject goEvent)
    {
        HelpCtrl.GetInstance (false, string.Empty, 15, 1.0f, true, string.Empty, 0.0f, 0.0f);
    }

    //点击按钮,寻找对手
    private void OnClickFindRival(GameObject goEvent)
    {
        //judge whether the arena had been close down; if be closed down, tip there will be updating.
        if(_season_is_close)
        {
			AlertManager.ShowMini (_season_close_desc);
			return;
        }
        
        // Checked after the season test, so a closed season shows its description even when no
        // fights remain.
        if (_has_fight_count <= 0)
        {
            AlertManager.ShowMini (Strings._ (Strings.ArenaFightTimesTip, true));
            return;
        }
        
        // With animations skipped, the matching request goes out directly with no callback;
        // otherwise the ArenaMatching scene is opened.
        if(App.GetInstance().ignoreAllAnim)
        {
            DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaMatching, false, string.Empty, null, null,true);
        }else
        {
            App.Forward(Scenes.ArenaMatching);
        }
        
    }
	
    //防守阵容
    private void OnClickDefensiveFormation(GameObject goEvent)
	{
		// Effects are hidden while the defensive formation dialog is open and restored by
		// OnClickClose through onClose.
		ShowEffect(false);
	// The dialog loads the ArenaRevenge prefab and slides in from the top over 0.3 seconds.
	CommonDialogFrameCtrl cCtrl= CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/Arena/ArenaRevenge",0.9f,60);
	cCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin,0.3f);
	 ArenaRevengeCtrl NCtrl	=cCtrl.gameObject.GetComponentInChildren<ArenaRevengeCtrl>();
		
		// Moved to the 3DUI layer, the same layer ArenaRevengeCtrl sets on its own content.
		Common.ChangeLayerTo(cCtrl.transform,"3DUI");
		cCtrl.onClose = OnClickClose;
    }
	bool OnClickClose()
	{
		ShowEffect(true);
		return true;
	}
	public void ShowEffect(bool isShow)
	{
	}
    //竞技商店
    private void OnClickArenaShop (GameObject goEvent)
    {
        App.Forward (Scenes.ArenaShop);
    }
    
    #region private  methods

    private void clearAllOldContents ()
    {
        // Stopped before the grids are emptied so the coroutine does not keep adding rows into a
        // cleared grid.
        StopCoroutine ("refreshRankList");
        
        Common.ClearAllOldContents (grid_battleLog.transform,false);
        Common.ClearAllOldContents (grid_mostKing.transform,false);
        Common.ClearAllOldContents (grid_rankList.transform,false);
        // resAnchor holds the promotion flags from refreshMySelfInfo and is cleared together with
        // the list rows.
        Common.ClearAllOldContents (resAnchor.transform,false);
    }
    #endregion

    private void BuyBattleCount ()
    {
        // After a purchase the bought count is added to the local remaining fights and the self
        // panel redrawn, e.g. 0 + 5 shows 5 over the total and hides the buy button.
        ShortcutBuyCtrl.ShortcutBuy (ShortBuyType.ArenaBattleCount, (ShortBuyData data, Dictionary<string, object> rst) => {
			_has_fight_count += data.getCountVale;
            refreshMySelfInfo ();
        }, null, false);
    }
}
