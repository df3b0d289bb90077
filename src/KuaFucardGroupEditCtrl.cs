/*
 * Drives the edit screen for the three card groups of the cross-server event, numbered 1 to 3 and
 * chosen with left, center and right checkboxes. The static GroupNum keeps the chosen group across
 * scene loads, and Start checks the matching checkbox. The group handlers reload the group through
 * loadCardGroupCtrl and refresh the red points. A red point marks a group with an open empty slot
 * or a card that can still be improved. The shortcut button fills empty slots, assistants
 * (fujiang) and equipment from owned items. Finish, rechoose and formation all commit through
 * Common.JudgeAndCommitGroup before changing scene. The static inst is set only while the
 * component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class KuaFucardGroupEditCtrl : MonoBehaviour
{
	#region unitys
	/// <summary>
	/// 当前选择的是哪个卡组
	/// </summary>
	public	int		curGroupNum;
	
	/// <summary>
	/// Filled by index from Strings.KuaFuGroupNames, so that list needs at least as many entries as
	/// there are labels.
	/// </summary>
	public	UILabel[]	groupTitles;
	
	public	UILabel	paiDui;
	
	public	UILabel	groupAddTip;
	
	public	UILabel	btnFinishLabel;
	
	public	UILabel	btnLabelBuZhen;
	
	public	UILabel	btnRechooseCardsLabel;
	
	public	UILabel	btnShortcutGroupLabel;
	
	public	KuaFuLoadCardGroupCtrl	loadCardGroupCtrl;
	
	public	Transform	cardFilterAnchor;
	
	public	UICheckbox	btnCheckZuoJun;
	
	public	UICheckbox	btnCheckZhongJun;
	
	public	UICheckbox	btnCheckYouJun;
	
	public GameObject	rpZuoJun;
	
	public GameObject	rpZhongJun;
	
	public GameObject	rpYouJUn;
	
	/// <summary>
	/// Red point instances for the three groups. Each is null while hidden, and showRedpoint
	/// creates or destroys it.
	/// </summary>
	private RedPointDialogCtrl _rpZuoJun;
	
	private RedPointDialogCtrl _rpZhongJun;
	
	private RedPointDialogCtrl _rpYouJUn;
	
	public	GameObject	btnFormation;
	
	public	GameObject	btnShortcutGroup;
	
	/// <summary>
	/// The first value SetTempCostLabel computes in this instance. The effect only plays for values
	/// above it.
	/// </summary>
	private	int	_fightCapacityWhenInScene;	

	/// <summary>
	/// 上一次记录的战斗力
	/// </summary>
	private	int	_lastCostum = 0;
	
	/// <summary>
	/// 战斗力变化 需要增加特效的话 需要先把这个特效挂上去
	/// </summary>
	public	GameObject	addZLEffect;
	
	public	GameObject	zlTips;
	
	public GameObject costTiaoZhengAnchor;

	#endregion
	
	#region values static writable
	
	/// <summary>
	/// The chosen group, 1 to 3. It is static so it survives leaving the scene; ResetKuaFu sets it
	/// back to 1.
	/// </summary>
	public static int GroupNum = 1;
	
	#endregion
	
	#region values
	
	private	static	KuaFucardGroupEditCtrl	_inst;

	/// <summary>
	/// Passed by ref to the CardSystem helpers in OnClickShortcutGroup. It decides whether the
	/// groups are marked modified and the scene reloads.
	/// </summary>
	private bool _isChangedAnyGroup;

	private bool _isFirstInScene = true;
	#endregion
	
	#region values getter/setter
	
	public	static	KuaFucardGroupEditCtrl	inst
	{
		get { return _inst; }
	}
	
	#endregion
	
	#region Unity lifecycle
	
	/// <summary>
	/// _inst is set before the filter UI and label setup, so code run during them can reach inst.
	/// </summary>
	private void Awake()
	{
		_inst = this;
		ResortCardList.ShowCardFilter( cardFilterAnchor,new Vector3(0,-96,0),0.9f,"3DUI" );
		
		initAwake();
	}
	
	// Use this for initialization
	private void Start ()
	{
		// Hides the shared head frame's return button while this screen is open.
		setCheckedGroup();
		
		GameObject HeadFrameGo = HeadFrameBehaviour.GetInstance().goReturn;
		if (HeadFrameGo != null ) {
			HeadFrameGo.SetActive( false );
		}
	}

	/// <summary>
	/// The filter event is static, so OnDisable unsubscribes and clears _inst to stop this instance
	/// receiving results once disabled.
	/// </summary>
	private void OnEnable()
	{
		_inst = this;
		MiniBoxCardFilter.onFilterResult += RefreshSlideCards;
	}
	private void OnDisable()
	{
		MiniBoxCardFilter.onFilterResult -= RefreshSlideCards;
		_inst = null;
	}

	private void OnDestroy()
	{
		
	}
	#endregion
	
	#region function
	/// <summary>
	/// A group title is written only when both the label and its localized name are non-null.
	/// </summary>
	private void initAwake()
	{
		paiDui.text = Strings._(Strings.bottomCardGroupTitle,true);
		groupAddTip.text = Strings._(Strings.HasNoAdd,true);
		btnLabelBuZhen.text = Strings._(Strings.SetZhen,true);
		btnFinishLabel.text = Strings._(Strings.Finish,true);
		btnRechooseCardsLabel.text = Strings._(Strings.KuafuChCards,true);
		btnShortcutGroupLabel.text = Strings._(Strings.KF_ShortCutGroup,true);
		//组队伍命名
		for(int i=0;i<groupTitles.Length;i++)
		{
			if(groupTitles[i] != null && Strings._(Strings.KuaFuGroupNames[i],true) != null)
			{
				groupTitles[i].text = Strings._(Strings.KuaFuGroupNames[i],true);
			}
		}
	}

	/// <summary>
	/// curGroupNum is reset to 0 so that JudgeAndRefreshGroup does not treat the saved group as
	/// already loaded. A GroupNum outside 1 to 3 checks nothing.
	/// </summary>
	private void setCheckedGroup()
	{
		curGroupNum = 0;
		if(GroupNum==1)
		{
			btnCheckZuoJun.isChecked = true;
		}
		else if(GroupNum==2)
		{
			btnCheckZhongJun.isChecked = true;
		}
		else if(GroupNum==3)
		{
			btnCheckYouJun.isChecked = true;
		}
	}

    /// <summary>
    /// Before sign-up it offers the shortcut button; after sign-up it offers the formation button
    /// instead.
    /// </summary>
    private void showFormation() {
        if (KuaFu_ShouYeCtrl.PlayerKuaFuCurrStatus == KuaFu_ShouYeCtrl.KFShouYeType.NotBaoMing)
        {
            btnShortcutGroup.SetActive(true);
            btnFormation.SetActive(false);
        }
        else
        {
            btnFormation.SetActive(true);
            btnShortcutGroup.SetActive(false);
        }
    }
	public static void ResetKuaFu()
	{
		GroupNum = 1;
	}

	/// <summary>
	/// Before sign-up, the first group found with no cards opens a modal. The player can finish
	/// anyway, which commits, or run the shortcut; later groups are not checked. After sign-up it
	/// commits without checking.
	/// </summary>
	private void OnClickFinish()
	{
		if (KuaFu_ShouYeCtrl.PlayerKuaFuCurrStatus == KuaFu_ShouYeCtrl.KFShouYeType.NotBaoMing)
		{
			Dictionary<int, CardGroupModel> groups = KuaFuCardSystem.inst.dicKuaFuGroups;
			bool isUnDone = false;
			foreach(KeyValuePair<int, CardGroupModel> kvp in groups)
			{
				CardGroupModel group = kvp.Value;
				List<CardModel> models = group.GetCardModelList(false);
				if(models == null || models.Count == 0)
				{
					AlertManager.ShowModal(
						Strings._(Strings.KFNullGroupTip,true),
						delegate{
							commitGrooup();
						},
						null,"Default",2,
						Strings._(Strings.FinishBaoMing,true),Strings._(Strings.KF_ShortCutGroup,true),
						delegate{
							OnClickShortcutGroup();
						},true
					);
					isUnDone = true;
					break;
				}
			}
			if(!isUnDone) {
				commitGrooup();
			}
		}
		else
		{
			commitGrooup();
		}
	}
	/// <summary>
	/// After the commit, it goes to the hall of fame description scene if the stage is MingRenTang,
	/// and to the main scene otherwise.
	/// </summary>
	private void commitGrooup()
	{
		Common.JudgeAndCommitGroup(GroupModelType.KuaFu, delegate() {
			if(KuaFu_ShouYeCtrl.KuaFuCurrStage == KFProGress.MingRenTang)
			{
				App.Forward(Scenes.KuaFuMingRenTangDesc);
			}
			else
			{
				App.Forward (Scenes.KuaFumain);
			}
		});
	}

	/// <summary>
	/// All groups are cleared before the commit, so the choose-cards scene starts from empty
	/// groups.
	/// </summary>
	private void OnClickReChooseCards()
	{
		KuaFuCardSystem.inst.ClearAllGroup();	
		Common.JudgeAndCommitGroup(GroupModelType.KuaFu, delegate() {
			App.Forward( Scenes.KuaFuChooseCards );
			});
	}

	/// <summary>
	/// The FormationCtrl statics are set inside the callback, after the commit, so the formation
	/// scene opens on the current KuaFu group.
	/// </summary>
	private void OnClickFormation()
	{
		Common.JudgeAndCommitGroup(GroupModelType.KuaFu, delegate() {
			FormationCtrl.groupType = GroupModelType.KuaFu;
			FormationCtrl.groupNum = GetCurKuaFuGroupModel().num;
			App.Forward( Scenes.Formation );
			});
	}	
	#endregion
	
	#region function

	/// <summary>
	/// Choosing the group that is already loaded does nothing. Otherwise it updates both the
	/// instance and the static number before loading.
	/// </summary>
	private void JudgeAndRefreshGroup(int num)
	{
		if (curGroupNum == num)
		{
			Debug.Log("已经在此卡组");
			return;
		}
		curGroupNum = num;
		GroupNum = num;
		loadCardGroupCtrl.StartLoad();
	}

	/// <summary>
	/// Only the filtered list is used; the label and filter mode are ignored.
	/// </summary>
	private void RefreshSlideCards(List<CardModel> resultList,string labelName,MiniBoxCardFilter.NowFilter currFilter){
		GameObject goSlideCards = ObjectManage.GetMarkObject( "SlideCardsContainer" );
		goSlideCards.GetComponent<CardsSlideBarRefresh>().ReLoad( resultList,null );
	}

	/// <summary>
	/// Shows the current group's summed fight, or 0 when there is no group. The effect plays only
	/// when the value is above both the value on entry and the last peak. Example: entry 1000, then
	/// 1200 plays and sets the peak to 1200; 1100 stays quiet; 1250 plays again. Nothing is
	/// recorded if the CostCur label is missing.
	/// </summary>
	public void SetTempCostLabel()
	{
		int a = 0;
		CardGroupModel group = GetCurKuaFuGroupModel();
		if (group != null)
		{
			a = group.CalculateSumFight();
		}
		GameObject costLabel = ObjectManage.GetMarkObject( "CostCur" );
		if (costLabel != null)
		{
			UILabel zhanLi = costLabel.GetComponent<UILabel>();
			zhanLi.text = a.ToString();
			
			if (_isFirstInScene) {
				_isFirstInScene = false;
				_fightCapacityWhenInScene = a;
			}
			
			EffectController etc = addZLEffect.GetComponent<EffectController>();
			if (a > _fightCapacityWhenInScene && a > _lastCostum && etc != null)
			{
				etc.Play();
				_lastCostum = a;
				playScaleShow();
			}
		}
	}
	public void playScaleShow()
	{
	}
	/// <summary>
	/// Reads the group number through the static inst, not this instance.
	/// </summary>
	private CardGroupModel GetCurKuaFuGroupModel()
	{
		int groupNum = inst.curGroupNum;
		CardGroupModel groupModel = KuaFuCardSystem.inst.GetGroupByNum( groupNum );
		return groupModel;
	}

	/// <summary>
	/// Applies the same test as KuaFuGroupHasRedPoint, but per group, to show or hide each tab's
	/// red point.
	/// </summary>
	public void RefreshRedpoints()
	{
		CardGroupModel group1 = KuaFuCardSystem.inst.GetGroupByNum(1);
		CardGroupModel group2 = KuaFuCardSystem.inst.GetGroupByNum(2);
		CardGroupModel group3 = KuaFuCardSystem.inst.GetGroupByNum(3);

		int openSlotCount = mainGroupOpenSlotCount();
		int fjOpenLv1 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
		int fjOpenLv2 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
		int fjOpenLv3 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));

		bool rp1 = false;
		bool rp2 = false;
		bool rp3 = false;
		if( MainGroupHasRedPoint(group1, openSlotCount,fjOpenLv1,fjOpenLv2,fjOpenLv3) )
		{
			rp1 = true;
		}
		if( MainGroupHasRedPoint(group2, openSlotCount,fjOpenLv1,fjOpenLv2,fjOpenLv3) )
		{
			rp2 = true;
		}
		if( MainGroupHasRedPoint(group3, openSlotCount,fjOpenLv1,fjOpenLv2,fjOpenLv3) )
		{
			rp3 = true;
		}

		showRedpoint(rp1, rpZuoJun, ref _rpZuoJun);
		showRedpoint(rp2, rpZhongJun, ref _rpZhongJun);
		showRedpoint(rp3, rpYouJUn, ref _rpYouJUn);
	}
	/// <summary>
	/// Does nothing if the point is already in the requested state. The ref parameter lets it store
	/// or clear the caller's field.
	/// </summary>
	private void showRedpoint(bool isShow, GameObject rpAnchor, ref RedPointDialogCtrl _rp){
		if (isShow) 
		{
			if (_rp == null) 
			{
				_rp = RedPointDialogCtrl.Show (rpAnchor, 0, 20, true, "3DUI");
			}
		} else {
			if (_rp != null) 
			{
				_rp.DestoryGo();
				_rp = null;
			}
		}
	}

	/// <summary>
	/// After the red points are refreshed, the selected group's own point is always hidden. The
	/// same pattern is used for the other two groups.
	/// </summary>
	private void OnClickZuoJun( bool isChecked )
	{
		if(isChecked)
		{
			JudgeAndRefreshGroup(1);
			RefreshRedpoints();
			showRedpoint( false, rpZuoJun,ref _rpZuoJun );
		}
	}

	private void OnClickZhongJun( bool isChecked )
	{
		if(isChecked)
		{
			JudgeAndRefreshGroup(2);
			RefreshRedpoints();
			showRedpoint( false, rpZhongJun,ref _rpZhongJun );
		}
	}
	
	private void OnClickYouJun( bool isChecked )
	{
		if(isChecked)
		{
			JudgeAndRefreshGroup(3);
			RefreshRedpoints();
			showRedpoint( false, rpYouJUn,ref _rpYouJUn );
		}
	}
	
	/// <summary>
	/// Three passes run over all groups, all sharing _isChangedAnyGroup. The first fills empty main
	/// slots in the order fifth, second, fourth, first, third, up to openSlotCount; with 3 open
	/// slots, only fifth, second and fourth are filled. Assistants are added only at or above
	/// openLv(13), and equipment only when needOpenByLv(42,false) holds. If anything changed, every
	/// group is marked modified and the scene reloads.
	/// </summary>
	private void OnClickShortcutGroup()
	{	
		_isChangedAnyGroup = false;
		Dictionary<int,CardGroupModel> groups = KuaFuCardSystem.inst.dicKuaFuGroups;
		int openSlotCount 	= mainGroupOpenSlotCount();
		int fjOpenLv1 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
		int fjOpenLv2 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
		int fjOpenLv3 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));
		int playerLv 		= RoleData.Own().Lv;
		bool fujiangEnabled = playerLv>=LevelOpenSystem.openLv( 13 );
		List<CardModel> cards = KuaFuCardSystem.inst.GetAllCardsWithOutExceptList(null);
		List<CardModel> groupZhuJiangs = KuaFuCardSystem.inst.GetAllGroupZhuJiang();
		List<CardModel> groupCardFujiang = new List<CardModel>();

		CardSystem cardSystem = CardSystem.GetInstance();
		foreach(KeyValuePair<int,CardGroupModel> kvp in groups)
		{
			CardGroupModel group = kvp.Value;
			CardModel[] groupModels = group.cm;
			List<CardModel> fjs = group.GetCardModelListWithFujiang();
			if(groupModels[(int)CardStand.fifth] == null)
			{
				// group.cm is written in place, so picks are stored straight into the group model.
				groupModels[(int)CardStand.fifth] = cardSystem.getAnCMCanbeUsedCards(cards,groupZhuJiangs,ref _isChangedAnyGroup,fjs);
			}
			if(openSlotCount > 1 && groupModels[(int)CardStand.second] == null)
			{
				groupModels[(int)CardStand.second] = cardSystem.getAnCMCanbeUsedCards(cards,groupZhuJiangs,ref _isChangedAnyGroup,fjs);
			}
			if(openSlotCount > 2 && groupModels[(int)CardStand.fourth] == null)
			{
				groupModels[(int)CardStand.fourth] = cardSystem.getAnCMCanbeUsedCards(cards,groupZhuJiangs,ref _isChangedAnyGroup,fjs);
			}
			if(openSlotCount > 3 && groupModels[(int)CardStand.first] == null)
			{
				groupModels[(int)CardStand.first] = cardSystem.getAnCMCanbeUsedCards(cards,groupZhuJiangs,ref _isChangedAnyGroup,fjs);
			}
			if(openSlotCount > 4 && groupModels[(int)CardStand.third] == null)
			{
				groupModels[(int)CardStand.third] = cardSystem.getAnCMCanbeUsedCards(cards,groupZhuJiangs,ref _isChangedAnyGroup,fjs);
			}
		}
		if(fujiangEnabled)
		{
			foreach(KeyValuePair<int,CardGroupModel> kvp in groups)
			{
				CardGroupModel group = kvp.Value;
				CardModel[] groupModels = group.cm;
				
				// Rebuilt for each group from its main cards plus its assistants, then passed to
				// the assistant picker.
				groupCardFujiang.Clear();
				groupCardFujiang.AddRange(group.GetCardModelList(false));
				groupCardFujiang.AddRange(group.GetCardModelListWithFujiang());
				
				if(groupModels[(int)CardStand.fifth] != null)
				{
					cardSystem.setFujiangForCardModel(group, groupModels[(int)CardStand.fifth], cards, groupCardFujiang, ref _isChangedAnyGroup, fjOpenLv1, fjOpenLv2, fjOpenLv3);
				}
				if(groupModels[(int)CardStand.second] != null)
				{
					cardSystem.setFujiangForCardModel(group, groupModels[(int)CardStand.second], cards, groupCardFujiang, ref _isChangedAnyGroup, fjOpenLv1, fjOpenLv2, fjOpenLv3);
				}
				if(groupModels[(int)CardStand.fourth] != null)
				{
					cardSystem.setFujiangForCardModel(group, groupModels[(int)CardStand.fourth], cards, groupCardFujiang, ref _isChangedAnyGroup, fjOpenLv1, fjOpenLv2, fjOpenLv3);
				}
				if(groupModels[(int)CardStand.first] != null)
				{
					cardSystem.setFujiangForCardModel(group, groupModels[(int)CardStand.first], cards, groupCardFujiang, ref _isChangedAnyGroup, fjOpenLv1, fjOpenLv2, fjOpenLv3);
				}
				if(groupModels[(int)CardStand.third] != null)
				{
					cardSystem.setFujiangForCardModel(group, groupModels[(int)CardStand.third], cards, groupCardFujiang, ref _isChangedAnyGroup, fjOpenLv1, fjOpenLv2, fjOpenLv3);
				}
			}
		}


		if (LevelOpenSystem.needOpenByLv(42, false))
		{
			// Starts with the equipment already in all groups, and the same list is shared while
			// every group is processed.
			List<EquipModel> groupEquips = new List<EquipModel>();
			List<EquipModel> xgGroupEquips = KuaFuCardSystem.inst.GetAllGroupEquips();
			groupEquips.AddRange(xgGroupEquips);
			List<EquipModel> equips = EquipSystem.GetInstance().GetOwnListEquips();
			foreach(KeyValuePair<int,CardGroupModel> kvp in groups)
			{
				CardGroupModel group = kvp.Value;
				CardModel[] groupModels = group.cm;
				if(groupModels[(int)CardStand.fifth] != null)
				{
					cardSystem.setEquipForCardModel(group, groupModels[(int)CardStand.fifth], equips, groupEquips, ref _isChangedAnyGroup);
				}
				if(groupModels[(int)CardStand.second] != null)
				{
					cardSystem.setEquipForCardModel(group, groupModels[(int)CardStand.second],  equips, groupEquips, ref _isChangedAnyGroup);
				}
				if(groupModels[(int)CardStand.fourth] != null)
				{
					cardSystem.setEquipForCardModel(group, groupModels[(int)CardStand.fourth],  equips, groupEquips, ref _isChangedAnyGroup);
				}
				if(groupModels[(int)CardStand.first] != null)
				{
					cardSystem.setEquipForCardModel(group, groupModels[(int)CardStand.first], equips, groupEquips, ref _isChangedAnyGroup);
				}
				if(groupModels[(int)CardStand.third] != null)
				{
					cardSystem.setEquipForCardModel(group, groupModels[(int)CardStand.third], equips, groupEquips, ref _isChangedAnyGroup);
				}
			}
		}

		if( _isChangedAnyGroup )
		{
			KuaFuCardSystem.inst.MarkAllGroupAsModified();
			AlertManager.ShowMini(Strings._(Strings.ShortcutGroupGroup,true));
			App.Forward(Scenes.KuaFuCardGroupEdit);
		}
		else
		{
			AlertManager.ShowMini(Strings._(Strings.ShortcutTip,true));
		}
	}

	/// <summary>
	/// Returns true as soon as any non-null group meets MainGroupHasRedPoint. The config levels are
	/// parsed as integers.
	/// </summary>
	public static bool KuaFuGroupHasRedPoint()
	{
		Dictionary<int,CardGroupModel> groups = KuaFuCardSystem.inst.dicKuaFuGroups;
		int openSlotCount 	= mainGroupOpenSlotCount();
		int fjOpenLv1 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
		int fjOpenLv2 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
		int fjOpenLv3 		= int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));
		foreach(KeyValuePair<int,CardGroupModel> kvp in groups)
		{
			CardGroupModel group = kvp.Value;
			if(group != null)
			{
				if(MainGroupHasRedPoint(group, openSlotCount,fjOpenLv1,fjOpenLv2,fjOpenLv3))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// A null group counts as needing attention. Otherwise it returns true when fewer cards than
	/// openSlotCount are placed (for example, 4 open and 3 placed), or when the first placed card
	/// can be developed, skill-upgraded, raised in army grade, or given an assistant or equipment.
	/// </summary>
	public static bool MainGroupHasRedPoint(CardGroupModel group, int openSlotCount, int fjOneOpenLv, int fjTwoOpenLv, int fjThreeOpenLv)
	{
		if(group == null)
		{
			return true;
		}
		int groupCardCount = 0;
		CardModel[] groups = group.cm;
		for(int j=0;j<groups.Length;j++)
		{
			if(groups[j] != null)
			{
				groupCardCount++;
			}
		}
		if(openSlotCount > groupCardCount)
		{
			return true;
		}
		for(int j=0;j<groups.Length;j++)
		{
			CardModel cm = groups[j];
			//存在
			if(cm != null)
			{
				if(CardSystem.IsCardCanBeDevelop(cm,RoleData.Own().Lv,LevelOpenSystem.openLv(10)))
				{
					return true;
				}
				if(CardSystem.IsCardCanBeUpSKill(cm, RoleData.Own().Lv, LevelOpenSystem.openLv(12)))
				{
					return true;
				}
				if(CardSystem.GetArmyGradeByKindSmall(cm.card_kind_small) < CardSystem.GetMaxArmyGrade(cm.GetKindBig()))
				{
					return true;
				}
				if(CardHelper.IsCardCanAddFujiang(group, cm, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv, RoleData.Own().Lv))
				{
					return true;
				}
				if(CardHelper.IsCardCanAddEquip(group, cm))
				{
					return true;
				}
			}
		}
		return false;
	}
	#endregion
	
	#region function static

	/// <summary>
	/// Starts at 1 and adds one for each feature (22, 6, 8, 27) whose open level the player has
	/// reached, giving 1 to 5. Example: a player past features 22 and 6 only gets 3.
	/// </summary>
	public static int mainGroupOpenSlotCount()
	{
		int openSlotCount = 1;
		bool needShow = false;
		int playerLevel = 0;
		playerLevel = LevelOpenSystem.openLv(22);
		needShow = RoleData.Own().Lv < playerLevel;
		if (needShow == false)
		{
			openSlotCount++;
		}
		playerLevel = LevelOpenSystem.openLv(6);
		needShow = RoleData.Own().Lv < playerLevel;
		if (needShow == false)
		{
			openSlotCount++;
		}
		playerLevel = LevelOpenSystem.openLv(8);
		needShow = RoleData.Own().Lv < playerLevel;
		if (needShow == false)
		{
			openSlotCount++;
		}
		playerLevel = LevelOpenSystem.openLv(27);
		needShow = RoleData.Own().Lv < playerLevel;
		if (needShow == false)
		{
			openSlotCount++;
		}
		return openSlotCount;
	}
	#endregion
	
}
