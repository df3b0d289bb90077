/*
 * Runs the siege screen against another player's city. Show opens the frame and calls InitUI,
 * which loads the background and asks the server for the enemy through RefreshUI. Only after that
 * reply are the three enemy door groups and the player's groups filled, finished battles applied,
 * and the enemy and own-group items built. Door toggles set _curEnemyDoorState and redraw the
 * enemy side, while previous and next slide the own-group row and move _curSelfArmyIndex. The
 * attack button builds a LevelModel with scaled city stats and enters battle, and a coroutine then
 * offers either another attack or the final page.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ShiliXD_TaoFaCityCtrl : MonoBehaviour
{
	public GameObject	BgAnchor ;
	public Transform	SelfAnchor ;
	public Transform	EnemyAnchor;
	
	public UISprite		MainDoorSign;
	public UISprite		EastDoorSign;
	public UISprite		WestDoorSign;

	public GameObject[]	DoorBtns;
	public EffectController[]	BtnEffect;
	public EffectController[]	WinEffect;
	public EffectController[]	LoseEffect;
	public UISprite[]	DoorBtnBg;
	public UISprite[]	DoorBtnSign;


	public UILabel		TitleLabel;
	public UILabel		FightPowerLabel;
	public UILabel		PopulationLabel;
	public UILabel		EnemyBuFangLabel;
	public UILabel		SelfArmyLabel;

	public UILabel		MainDoorLabel;
	public UILabel		EastDoorLabel;
	public UILabel		WestDoorLabel;
	public UILabel		TaofaBtnLabel;

	/// <summary>
	/// Horizontal spacing between own-group items. Item i is placed i * MyGroupLength to the right,
	/// and each slide moves every item by this same amount, so the row only lines up while the two
	/// stay equal.
	/// </summary>
	public float		MyGroupLength = 630f;

	CommonDialogFrameCtrl	_frameCtrl;

	/// <summary>
	/// Enemy groups keyed by door number 1 to 3, filled by GetBuFangData. Doors fought in earlier
	/// battles have their keys removed in InitEnemyAndSelfArmy.
	/// </summary>
	Dictionary<int, ShiliGroupModel> _enemyGroupsdic = new Dictionary<int, ShiliGroupModel>();
	Dictionary<int, ShiliGroupModel> _myGroupsdic = new Dictionary<int, ShiliGroupModel>();

	/// <summary>
	/// Own groups in display order. _curSelfArmyIndex indexes this list, and ShowMyGroupBufang
	/// builds _itemCtrls and _myGroupObjList in the same order, so an index means the same group in
	/// all three.
	/// </summary>
	List<ShiliGroupModel>	_myGroupList = new List<ShiliGroupModel>();
	List<GameObject>		_myGroupObjList = new List<GameObject>();

	List<ShiliXD_TaoFaCityItemCtrl>	_itemCtrls;

	/// <summary>
	/// Depth offset passed to every item built here. Show sets it to 150, and the final dialog gets
	/// 100 more.
	/// </summary>
	int _addDepth 		= 0;

	int _curSelfArmyIndex		= 0;

	/// <summary>
	/// Reinforcement slots open at the enemy's level and at the player's level, from
	/// GetYunjunOpenSlotCount, each 0 to 3.
	/// </summary>
	int _enemyYuanjunCount		= 0;
	int _selfYuanjunCount		= 0;

	int _enemyShiliLv			= 0;

	/// <summary>
	/// Number of battles already recorded for this siege. It is compared with _maxDoorCount to
	/// decide whether another attack is offered.
	/// </summary>
	int _curBattleCount			= 0;

	/// <summary>
	/// Door number of the enemy group being shown and attacked. SwithchDoorOrderToIndex turns it
	/// into a button index by subtracting 1.
	/// </summary>
	int _curEnemyDoorState		= (int)OtherPlayerShili.EnumDoor.Middle;
	int _curSelfGroupBuFangState= (int)OtherPlayerShili.EnumDoor.Middle;

	int _maxDoorCount			= 3;

	OtherPlayerShili.EnumBattleState	_battleState	= OtherPlayerShili.EnumBattleState.NoBattle;
	
	string	_btnCheckEndSign	= "date_logo_ca";
	string	_btnNoCheckSign		= "date_logo_cb";

	/// <summary>
	/// Blocks closing through the frame itself, then hands the new controller its frame, a depth
	/// offset of 150 and the enemy level before InitUI runs, because InitUI and the server callback
	/// read these. With the default level 0, only slots whose configured open level is 0 or lower
	/// count for the enemy.
	/// </summary>
	public static void Show(int shiliLv=0)
	{
		CommonDialogFrameCtrl frameCtrl	= CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/ShiLi/ShiliXD_TaoFaCity");
		ShiliXD_TaoFaCityCtrl ctrl		= frameCtrl.GetComponentInChildren<ShiliXD_TaoFaCityCtrl>();
		frameCtrl.canClose				= false;
		ctrl._frameCtrl					= frameCtrl;
		ctrl._addDepth					= 150;
		ctrl._enemyShiliLv				= shiliLv;
		
		ctrl.InitUI();
	}

	/// <summary>
	/// Subscribes OnWillReturn to scene returns and disables the head frame's YuanBao collider
	/// while the screen is active. OnDisable undoes both, so the two methods must stay matched.
	/// </summary>
	void OnEnable()
	{
		SceneManager.onWillReturnScene += OnWillReturn;
		
		HeadFrameBehaviour hfb	= HeadFrameBehaviour.GetInstance();
		if (hfb != null)
		{
			hfb.SetYuanBaoColliderEnable(false);
		}
	}
	void OnDisable()
	{
		SceneManager.onWillReturnScene -= OnWillReturn;
		
		HeadFrameBehaviour hfb	= HeadFrameBehaviour.GetInstance();
		if (hfb != null)
		{
			hfb.SetYuanBaoColliderEnable(true);
		}
	}

	void InitUI()
	{
		// The zero-length tween sets alpha to 0 at once, and the second one fades the background
		// to opaque over 0.4 seconds.
		TextureLoader.BeginLoad(BgAnchor, "ShiLi/bg_cc.png", delegate(StTxtResponse rst) {
			if (rst.gameObject != null)
			{
				TweenAlpha.Begin(rst.gameObject, 0f, 0f);
				TweenAlpha.Begin(rst.gameObject, 0.4f, 1f);
			}
		});

		_curEnemyDoorState			= (int)OtherPlayerShili.EnumDoor.Middle;
		_curSelfGroupBuFangState	= (int)OtherPlayerShili.EnumDoor.Middle;

		// Door toggles ignore checks until the server reply sets this back to true.
		_isFinishtNetLoading		= false;
		
		ShowLabelContent();

		RefreshUI();
	}

	void ShowLabelContent()
	{
		MainDoorLabel.text		= Strings._(Strings.BuFangDoors[(int)OtherPlayerShili.EnumDoor.Middle]);
		EastDoorLabel.text		= Strings._(Strings.BuFangDoors[(int)OtherPlayerShili.EnumDoor.East]);
		WestDoorLabel.text		= Strings._(Strings.BuFangDoors[(int)OtherPlayerShili.EnumDoor.West]);

		TaofaBtnLabel.text		= Strings._(Strings.TaofaBtnStr);
	}

	OtherPlayerShili	_enemyInfo;

	void RefreshUI()
	{
		// Everything that depends on the enemy runs inside this callback. On QuitShili a notice is
		// shown and the screen stays unfilled, and a null enemy also leaves it unfilled.
		OtherPlayerShili.RequestOtherPlayer(delegate(OtherPlayerShili.EnumRequestResult result,OtherPlayerShili otherPlayerInfo){
			_enemyInfo			= otherPlayerInfo;
			
			if (result == OtherPlayerShili.EnumRequestResult.QuitShili)
			{
				AlertManager.ShowModal(Strings._(Strings.MemberNoInShili), delegate(){
				},"Default",true); 
				return;
			}
			else if (_enemyInfo != null)
			{
				_battleState	= _enemyInfo.BattleState;
				
				CanGetPopulace	= _enemyInfo.Populace;

				_enemyGroupsdic.Clear();
				_myGroupsdic.Clear();
				
				// enemy groups
				GetBuFangData(_enemyInfo, ref _enemyGroupsdic);
				
				// my groups
				_myGroupList.AddRange(ShiLiCardSystem.inst.GetShiliGroupList());
				
				// 胜利可掠夺人口
				PopulationLabel.text	= "[FBF1A5]" + Strings._(Strings.ShiLiTotalPeople).Replace("#","[-]" + CanGetPopulace);
				
				// enemy city name
				TitleLabel.text = Strings._(Strings.CityStr).Replace("#", _enemyInfo.otherData.NickName);
				
				// 进入等级设定OPEN_SHILI_LV
				// 1.0西侧栏位开启进入世界的等级=读表：SHiLiSlotOneOpenShiLiLv 
				// 2.0.44	主页面-攻城主页面-增加北侧栏位集训营开启条件配置。读表key:SHiLiSlotTwoOpenShiLiLv 
				// v2.0.50 世界界面-南侧栏位开启进入世界的等级=读表：读表key:SHiLiSlotThreeOpenShiLiLv 
				
				_enemyYuanjunCount	= GetYunjunOpenSlotCount(_enemyShiliLv);
				// The player's level is stored as a string. If it is not an integer, int.Parse
				// throws and the rest of this callback never runs.
				_selfYuanjunCount	= GetYunjunOpenSlotCount(int.Parse(RoleData.Own().sParamShiLiLv));
				
				// Set before the init calls below, so door handlers that run from here on act on
				// loaded data.
				_isFinishtNetLoading	= true;
				
				// InitEnemyAndSelfArmy must run first. It removes used groups and picks
				// _curEnemyDoorState, and the two calls after it read both.
				InitEnemyAndSelfArmy();
				
				InitEnemyBufangState();
				
				ShowMyGroupBufang();
				
				// check is can get finallay award 
				StartCoroutine(CheckFinallyAward());
			}
		});
	}
	
	/// <summary>
	/// Replays the recorded battles. Each battle marks its door with a win or lose effect, and the
	/// last battle gets the just-ended variant. Only the first _maxDoorCount - 1 battles (two)
	/// remove their enemy door and own group. Example: battles on doors 1 and 3 remove both, which
	/// leaves door 2 selected. Selection then resets to the first remaining own group.
	/// </summary>
	void InitEnemyAndSelfArmy()
	{
		if (_enemyInfo == null)
		{
			return;
		}
		
		List<TaofaBattleDetailData> listBattleDetail		= _enemyInfo.BattleDetailList;

		Dictionary<int,ShiliGroupModel> dicRemoveEnemyGroup	= new Dictionary<int, ShiliGroupModel>();
		List<ShiliGroupModel>			listRemoveGroup		= new List<ShiliGroupModel>();
		
		_curBattleCount	= listBattleDetail.Count;
		
		for (int i = 0; i < listBattleDetail.Count; i++)
		{
			bool bJustEnd					= false;
			TaofaBattleDetailData details 	= listBattleDetail[i];
			if (i == (listBattleDetail.Count-1))
			{
				bJustEnd	= true;
			}
			// set door
			SetEndBattleBtn(details.EnemyBufang,details.BattleResult,bJustEnd);
			
			// we check remove other cards bu currBattleDetails
			if (i < (_maxDoorCount -1))
			{
				// enemy
				dicRemoveEnemyGroup[details.EnemyBufang]	= _enemyGroupsdic[details.EnemyBufang];
				// self
				ShiliGroupModel group					= ShiLiCardSystem.inst.GetGroupByNum(details.SelfGroupId);
				listRemoveGroup.Add(group);
			}
		}
		
		// remove end group
		foreach (KeyValuePair<int,ShiliGroupModel> kvp in dicRemoveEnemyGroup)
		{
			_enemyGroupsdic.Remove(kvp.Key);
		}
		// remove my end group
		for (int i = 0; i < listRemoveGroup.Count; i++)
		{
			_myGroupList.Remove(listRemoveGroup[i]);
		}
		
		// Dictionary enumeration order is not specified, so the selected door is whichever key
		// comes first. If no doors remain, the previous value stays.
		foreach (KeyValuePair<int,ShiliGroupModel> kvp in _enemyGroupsdic)
		{
			_curEnemyDoorState	= (int)kvp.Key;
			break;
		}
		
		_curSelfArmyIndex	= 0;
	}

	/// <summary>
	/// Waits two frames before deciding. If no battle has happened it does nothing. A win with
	/// fewer than three battles offers to continue, and any other state shows the final page.
	/// Example: a win after 2 battles asks to continue, while a win after 3 goes straight to the
	/// final page.
	/// </summary>
	IEnumerator		CheckFinallyAward()
	{
		yield return 0;
		yield return 0;
		
		if (_battleState == OtherPlayerShili.EnumBattleState.NoBattle)
		{
			yield break;
		}
		if (_battleState == OtherPlayerShili.EnumBattleState.Win && _curBattleCount < _maxDoorCount)
		{
			CheckContinueTaofa();
		}
		else
		{
			ShowFianllyPage();
		}
	}

	/// <summary>
	/// Fills keys 1, 2 and 3 with the enemy's group at each door. A door may map to null, and
	/// ShowEnemyBuFang checks for that.
	/// </summary>
	void GetBuFangData(OtherPlayerShili enemyInfo,ref Dictionary<int,ShiliGroupModel> dic)
	{
		//  number form 1,2,3
		int buFangCount	= 3;
		for (int i = 1; i <= buFangCount; i++)
		{
			dic[i]	= enemyInfo.GetOtherShiliGroupByBufang(i);
		}
	}
	
	/// <summary>
	/// Returns null when the selected door was already removed as fought. OnClickTaoFaBtn then
	/// builds an empty battle environment.
	/// </summary>
	ShiliGroupModel GetEnemyShiliGroupByBufang()
	{
		if (_enemyGroupsdic.ContainsKey(_curEnemyDoorState))
		{
			return _enemyGroupsdic[_curEnemyDoorState];
		}
		return null;
	}
	
	/// <summary>
	/// The list indexer throws if no own groups remain.
	/// </summary>
	ShiliGroupModel GetSelfShiliGroupByBufang()
	{
		return _myGroupList[_curSelfArmyIndex];
	}

	/// <summary>
	/// Rebuilds the enemy side for _curEnemyDoorState. It clears the anchor and shows nothing once
	/// no doors remain. A null group gives power 0, an empty door name and an item that RefreshUI
	/// leaves unfilled.
	/// </summary>
	void ShowEnemyBuFang()
	{
		Common.ClearAllOldContents(EnemyAnchor);
		
		if (_enemyGroupsdic.Count == 0)
		{
			return;
		}
		// 0 is not a door number, so it is logged and nothing is drawn.
		if (_curEnemyDoorState == 0)
		{
			Debug.LogError("enemy city bufang error");
			return;
		}

		ShiliGroupModel shiliGroup	= null;
		int enemyFightPower			= 0;
		string bufangDoorStr		= string.Empty;
		
		if (_enemyGroupsdic[_curEnemyDoorState] != null)
		{
			enemyFightPower	= _enemyGroupsdic[_curEnemyDoorState].CaculateTotalFight();
			
			shiliGroup		= _enemyGroupsdic[_curEnemyDoorState];
			
			bufangDoorStr	= Strings._(Strings.BuFangDoors[_curEnemyDoorState]);
		}
		
		// [FBF1A5] tints the prefix and [-] returns the number to the default color. '#' in the
		// localized text marks where the value goes.
		FightPowerLabel.text		= "[FBF1A5]" + Strings._(Strings.FightPower).Replace("#","[-]" + enemyFightPower);
		EnemyBuFangLabel.text		= Strings._(Strings.EnemyDefendArmy).Replace("#",bufangDoorStr);
		
		ShiliXD_TaoFaCityItemCtrl item	= ShiliXD_TaoFaCityItemCtrl.Show(EnemyAnchor,_addDepth);

		item.RefreshUI(shiliGroup,_enemyYuanjunCount);
	}
	
	/// <summary>
	/// Builds one item per own group in a horizontal row starting at the anchor. Example: with
	/// spacing 630 and three groups, items sit at x, x+630 and x+1260. Only the selected item's
	/// content stays active.
	/// </summary>
	void ShowMyGroupBufang(int moveDicretion=1)
	{
		Common.ClearAllOldContents(SelfAnchor);
		
		_itemCtrls	= new List<ShiliXD_TaoFaCityItemCtrl>();
		
		for (int i = 0; i < _myGroupList.Count; i++)
		{
			ShiliGroupModel myShiliGroup	= _myGroupList[i];
			
			ShiliXD_TaoFaCityItemCtrl item	= ShiliXD_TaoFaCityItemCtrl.Show(SelfAnchor,_addDepth);
			
			item.RefreshUI(myShiliGroup, _selfYuanjunCount);
			
			Vector3 beginPos			= item.transform.localPosition;
			item.transform.localPosition= new Vector3(beginPos.x + i * MyGroupLength, beginPos.y, beginPos.z);
			
			_myGroupObjList.Add(item.gameObject);
			
			_itemCtrls.Add(item);
			
			if (i != _curSelfArmyIndex)
			{
				item.content.SetActive(false);
			}
		}
		
		// The selected group's name goes into the attacking-army label. This indexer throws when
		// the list is empty.
		ShiliGroupModel curMyShiliGroup	= _myGroupList[_curSelfArmyIndex];
		string groupStr					= curMyShiliGroup.GetGroupName();
		SelfArmyLabel.text				= Strings._(Strings.SelfAttackArmy).Replace("#",groupStr);
	}
	
	/// <summary>
	/// Shows only the selected item's content and reloads its cards. It then tweens every item by
	/// moveDicretion * MyGroupLength over 0.3 s: -1 slides the row left for Next and 1 slides it
	/// right for Previous. Each tween reports to OnmoveFinished.
	/// </summary>
	void SetCurMyGroupBufang(int moveDicretion)
	{
		for (int i = 0; i < _myGroupList.Count; i++)
		{
			if (i == _curSelfArmyIndex)
			{
				_itemCtrls[i].content.SetActive(true);
				_itemCtrls[i].ReloadCards();
			}
			else
			{
				_itemCtrls[i].content.SetActive(false);
			}
			
			Vector3 objPos			= _myGroupObjList[i].transform.localPosition + moveDicretion * new Vector3(MyGroupLength,0f,0f);
			TweenPosition tweenPos	= TweenPosition.Begin(_myGroupObjList[i], 0.3f, objPos);
			tweenPos.onFinished		= OnmoveFinished;
		}

		ShiliGroupModel curMyShiliGroup	= _myGroupList[_curSelfArmyIndex];
		string groupStr					= curMyShiliGroup.GetGroupName();
		SelfArmyLabel.text				= Strings._(Strings.SelfAttackArmy).Replace("#",groupStr);
	}
	
	int _moveCount		= 0;
	/// <summary>
	/// Counts finished tweens. When the count reaches the number of item objects, the slide is
	/// over, the counter resets and navigation is enabled again. Example: three items need three
	/// callbacks.
	/// </summary>
	void OnmoveFinished(UITweener tween)
	{
		_moveCount	+= 1;
		if (_moveCount == _myGroupObjList.Count)
		{
			_moveCount=0;
			_isCanClick	= true;
		}
	}
	
	/// <summary>
	/// Modal asking whether to attack again. Its last callback calls OnClickTaoFaBtn, and the other
	/// two show the final page.
	/// </summary>
	void CheckContinueTaofa()
	{
		string tipStr		= Strings._(Strings.ContinueTaofaTip);
		string yesBtnStr	= Strings._(Strings.ContinueTaofaBtnStr);
		
		string noBtnStr		= Strings._(Strings.CancelTaofaBtnStr);
		
		AlertManager.ShowModal(tipStr, delegate() {
			ShowFianllyPage();
		}, delegate(){
			ShowFianllyPage();
		},"Default",2,noBtnStr,yesBtnStr,delegate(){
			OnClickTaoFaBtn();
		}, false);
	}
	
	
	
	void ShowFianllyPage()
	{
		// The final dialog sits 100 above this screen's depth so it draws over the items.
		int addDepth		= _addDepth + 100;

		ShiLiTaoFaFinallyDialogCtrl.Show(_battleState, addDepth);
	}

	#region btn state
	bool _isFinishtNetLoading		= false;

	/// <summary>
	/// Only before any battle is the selected door's toggle checked and its attack effect played.
	/// After battles, doors keep the states SetEndBattleBtn gave them. The enemy side is drawn in
	/// both cases.
	/// </summary>
	void InitEnemyBufangState()
	{
		int btnIndex		= SwithchDoorOrderToIndex(_curEnemyDoorState);
		
		// init state, no battle yet
		if (_battleState == OtherPlayerShili.EnumBattleState.NoBattle)
		{
			DoorBtns[btnIndex].GetComponent<UICheckbox>().isChecked	= true;
			
			SetBtnEffect(_curEnemyDoorState);
		}
		
		ShowEnemyBuFang();
	}
	
	/// <summary>
	/// Loads the attack effect prefab by resource path on every call and plays it on the effect
	/// slot of that door's button.
	/// </summary>
	void SetBtnEffect(int doorOrder)
	{
		int btnIndex	= SwithchDoorOrderToIndex(doorOrder);
		var btnEff		= BtnEffect[btnIndex];
		var effName		= "Art/EffectUI/ef_shili_win/prefab/ef_shili_chengmen_attack";
		var effPrefab	= Resources.Load(effName) as GameObject;
		btnEff.EffectPrefab	= effPrefab;
		
		btnEff.Play(false);
	}
	
	/// <summary>
	/// A result of 1 takes the lose branch: the door's background and sign turn black and a
	/// lose-slot effect plays, lose for the latest battle and lock for earlier ones. Any other
	/// result hides the door button and plays a win-slot effect, WIN for the latest and fire for
	/// earlier ones. Both branches disable the button's collider.
	/// </summary>
	void SetEndBattleBtn(int doorOrder,int result,bool isJustEnd)
	{
		int indexIndex	= SwithchDoorOrderToIndex(doorOrder);

		
		string resName	= string.Empty;
		EffectController eff	= null;
		
		if (result == 1)
		{
			if (isJustEnd)
			{
				resName	= "Art/EffectUI/ef_shili_win/prefab/ef_shili_pomen_lose";
			}
			else
			{
				resName	= "Art/EffectUI/ef_shili_win/prefab/ef_shili_pomen_lock";
			}
			
			eff		= LoseEffect[indexIndex];

			
			ShowLoseEffAni(DoorBtnBg[indexIndex],DoorBtnSign[indexIndex]);
			
		}
		else
		{
			
			if (isJustEnd)
			{
				resName	= "Art/languageEffects/ef_shili_pomen_WIN";
			}
			else
			{
				resName = "Art/EffectUI/ef_shili_win/prefab/ef_shili_pomen_fire";
			}
			
			eff		= WinEffect[indexIndex];

			
			DoorBtns[indexIndex].SetActive(false);
		}
		
		var effPrefab	= Resources.Load(resName) as GameObject;
		eff.EffectPrefab= effPrefab;
		
		eff.Play(false);
	
		MaskBtn(doorOrder);
	}

	void ShowLoseEffAni(UISprite bg,UISprite sign)
	{
		bg.color	= new Color(0f,0f,0f);
		sign.color	= new Color(0f,0f,0f);
	}
	
	void MaskBtn(int doorOrder)
	{
		int indexIndex	= SwithchDoorOrderToIndex(doorOrder);
		DoorBtns[indexIndex].collider.enabled	= false;
	}
	
	/// <summary>
	/// Subtracts 1 to get an array index, and anything outside 1 to _maxDoorCount maps to 0.
	/// Example: 3 gives 2, while 0 or 4 give 0.
	/// </summary>
	int SwithchDoorOrderToIndex(int DoorOrder)
	{
		int indexIndex	= DoorOrder - 1;
		if (indexIndex < _maxDoorCount && indexIndex >= 0)
		{
			return indexIndex;
		}
		return 0;
	}
	
	/// <summary>
	/// Counts how many of the three configured levels curShiliLv reaches, giving 0 to 3 open slots.
	/// Example: with levels 5, 10 and 20 configured, level 12 opens 2 slots. A config value that is
	/// not an integer makes int.Parse throw.
	/// </summary>
	int GetYunjunOpenSlotCount(int curShiliLv)
	{
		// 进入等级设定OPEN_SHILI_LV
		// 1.0西侧栏位开启进入世界的等级=读表：SHiLiSlotOneOpenShiLiLv 
		// 2.0.44	主页面-攻城主页面-增加北侧栏位集训营开启条件配置。读表key:SHiLiSlotTwoOpenShiLiLv 
		// v2.0.50 世界界面-南侧栏位开启进入世界的等级=读表：读表key:SHiLiSlotThreeOpenShiLiLv 
		int openLv			= 0;
		int openCount		= 0;
		
		openLv	= int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotOneOpenShiLiLv").ToString());
		if (curShiliLv >= openLv)
		{
			openCount += 1;
		}
		openLv	= int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotTwoOpenShiLiLv").ToString());
		if (curShiliLv >= openLv)
		{
			openCount += 1;
		}
		openLv	= int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotThreeOpenShiLiLv").ToString());
		if (curShiliLv >= openLv)
		{
			openCount += 1;
		}
		
		return openCount;
	}
	#endregion
	
	int	CanGetPopulace;
	
	/// <summary>
	/// Needs a finished server reply, because _enemyInfo is dereferenced at once. It also needs a
	/// selected own group.
	/// </summary>
	void OnClickTaoFaBtn()
	{
		RoleData roleData	= _enemyInfo.otherData;
		
		ShiliGroupModel enemyShiliGroup		= GetEnemyShiliGroupByBufang();
		ShiliGroupModel selfShiliBufang		= GetSelfShiliGroupByBufang();
		if (selfShiliBufang == null)
		{
			Debug.LogError("err! selfShiliGroup==null");
			return;
		}
		BattleHelperShili.inst.Init(selfShiliBufang, enemyShiliGroup, _curEnemyDoorState);
		
		// init leveleData
		LevelModel levelData= new LevelModel();
		levelData.cityInfo	= roleData.playerBattle;

		
		// ++++ env
		float defaultDefendFactor	= float.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliDefendFactor"), CultureInfo.InvariantCulture);
		float defaultRank			= float.Parse(ConfigSystem.GetInstance().GetParamByKey("ShiliGuokuRand"), CultureInfo.InvariantCulture) / 20f;
		
		float defendFactor			= defaultDefendFactor * (_enemyInfo.Populace / defaultRank);
		
		int oldCityHp				= levelData.cityInfo.city_hp;
		int oldCityAttack			= levelData.cityInfo.city_attack;
		
		// The int cast truncates. Example: 999 * 1.5 = 1498.5 becomes 1498.
		levelData.cityInfo.city_hp		= (int)(oldCityHp * (1 + defendFactor));
		levelData.cityInfo.city_attack	= (int)(oldCityAttack * (1 + defendFactor));
		
		// 注意！！！传完全备份过的环境卡过去
		var env				= new BattleEnvModel();
		env.enemyGroup		= enemyShiliGroup == null ? null : enemyShiliGroup.groupNormal;
		// Without an enemy group, enemyGroup is null and the environment card list is empty.
		env.lstEnvironmentCard= enemyShiliGroup == null ? new List<CardModel>(): enemyShiliGroup.groupNormal.GetCardModelList(true);
		env.BattleScene		= BattleEnvModel.BattleSceneType.Map_Capital;
		
		levelData.BattleEnv	= env;
		
		levelData.Name		= roleData.NickName;
		levelData.battleType= LevelModel.BattleType.Shili;
		EnterBattleHelper.EnterBattle(levelData,false,false);

	}
	/// <summary>
	/// Closing is refused before any battle. After a battle the dialog is destroyed.
	/// </summary>
	void OnClickCloseBtn()
	{
		if (_frameCtrl)
		{
			if (_battleState == OtherPlayerShili.EnumBattleState.NoBattle)
			{
				return;
			}
			// CLOSE TAOFA
			_frameCtrl.DestoryDialog();
		}
	}

	/// <summary>
	/// Index 2 is the main door's slot in the button arrays. Every toggle clears the effects under
	/// its panel. On check, once data is loaded, the door becomes selected, its sign hides, the
	/// attack effect plays and the enemy side is redrawn. On uncheck the sign shows again.
	/// </summary>
	void OnClickMainDoor(bool isChecked)
	{
		int mainDoorIndex	= 2;

		Common.ClearAllOldContents(BtnEffect[2].panel.transform);
		
		if (isChecked)
		{
			if (_isFinishtNetLoading)	// prevent if enemyInfo is null
			{
				_curEnemyDoorState	= (int)OtherPlayerShili.EnumDoor.Middle;
				DoorBtnSign[mainDoorIndex].gameObject.SetActive(false);
				SetBtnEffect(_curEnemyDoorState);
				
				ShowEnemyBuFang();
			}
		}
		else
		{
			DoorBtnSign[mainDoorIndex].gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same flow as OnClickMainDoor, for the east door at index 0.
	/// </summary>
	void OnClickEastDoor(bool isChecked)
	{
		int eastDoorIndex	= 0;

		Common.ClearAllOldContents(BtnEffect[0].panel.transform);
		
		if (isChecked)
		{
			if (_isFinishtNetLoading)		// prevent if enemyInfo is null
			{
				_curEnemyDoorState	= (int)OtherPlayerShili.EnumDoor.East;
				DoorBtnSign[eastDoorIndex].gameObject.SetActive(false);
				
				SetBtnEffect(_curEnemyDoorState);
				
				ShowEnemyBuFang();
			}
		}
		else
		{
			DoorBtnSign[eastDoorIndex].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Same flow as OnClickMainDoor, for the west door at index 1.
	/// </summary>
	void OnClickWestDoor(bool isChecked)
	{
		int westDoorIndex	= 1;

		Common.ClearAllOldContents(BtnEffect[1].panel.transform);
		
		if (isChecked)
		{
			if (_isFinishtNetLoading)		// prevent if enemyInfo is null
			{
				_curEnemyDoorState	= (int)OtherPlayerShili.EnumDoor.West;
				DoorBtnSign[westDoorIndex].gameObject.SetActive(false);
				
				SetBtnEffect(_curEnemyDoorState);
				
				ShowEnemyBuFang();
			}
		}
		else
		{
			DoorBtnSign[westDoorIndex].gameObject.SetActive(true);
		}
	}

	bool	_isCanClick		= true;
	/// <summary>
	/// Ignored while a slide is running. At the last group the index is clamped back and nothing
	/// moves. Otherwise clicks lock until OnmoveFinished and the row slides left by one slot.
	/// </summary>
	void OnClickNextBtn()
	{
		if (!_isCanClick)
		{
			return;
		}
		_curSelfArmyIndex	+= 1;
		if (_curSelfArmyIndex >= _myGroupList.Count)
		{
			_curSelfArmyIndex	= _myGroupList.Count - 1;
			return;
		}
		_isCanClick			= false;
		SetCurMyGroupBufang(-1);
	}
	
	/// <summary>
	/// Mirrors OnClickNextBtn: the index clamps at 0, and otherwise the row slides right.
	/// </summary>
	void OnClickPreviousBtn()
	{
		if (!_isCanClick)
		{
			return;
		}
		_curSelfArmyIndex	-= 1;
		if (_curSelfArmyIndex < 0)
		{
			_curSelfArmyIndex	= 0;
			return;
		}
		_isCanClick = false;
		SetCurMyGroupBufang(1);
	}

	/// <summary>
	/// Always returns false. Before any battle it shows a modal whose callback goes to ShiLiManage
	/// through EndTaofa. After a battle nothing is shown.
	/// </summary>
	bool OnWillReturn()
	{
		if (_battleState == OtherPlayerShili.EnumBattleState.NoBattle)
		{
			AlertManager.ShowModal(Strings._(Strings.InTaofaFight), delegate() {
				EndTaofa();
			},"Default",true);
		}

		return false;
	}

	void EndTaofa()
	{
		App.Forward(Scenes.ShiLiManage);
	}
}
