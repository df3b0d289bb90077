/*
 * Drives the screen for editing three numbered card groups, each holding a main group and a
 * support group. Checkboxes pick the group, and the choice goes to whichever of the two loader
 * panels is visible. The static staticGroupNum remembers the last choice across scene loads. The
 * static inst exposes the enabled instance to other code. Red-point markers come from static
 * checks that compare placed cards with slot counts unlocked by role level or the separate ShiLi
 * level, then test each card for pending upgrades, assistants or equipment. A shortcut button
 * fills empty slots, assistants and equipment for every group and reopens the scene if anything
 * changed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiLiCardGroupEditCtrl : MonoBehaviour
{
    /// <summary>
    /// Number of the group being edited. Start sets it to 0, which matches no group, so the first
    /// selection is never skipped as a repeat.
    /// </summary>
    public int curGroupNum;
    public UILabel[] groupTitles;
    public UILabel paiDui;
    public UILabel groupAddTip;
    public UILabel btnYJLabel;
    public UILabel btnLabelBuZhen;
    public UILabel btnShortCutGroup;
    public ShiLiLoadCardGroupCtrl loadCardGroupCtrl;
    public ShiLiYJGroupCtrl yjGroupCtrl;

    public Transform cardFilterAnchor;

    public UICheckbox btnCheckZuoJun;
    public UICheckbox btnCheckZhongJun;
    public UICheckbox btnCheckYouJun;

    public GameObject rpZuoJun;
    public GameObject rpZhongJun;
    public GameObject rpYouJUn;

    /// <summary>
    /// Live red-point markers for the three anchors, or null when none is shown. showRedpoint
    /// creates and destroys them through ref, so each anchor holds at most one.
    /// </summary>
    RedPointDialogCtrl _rpZuoJun;
    RedPointDialogCtrl _rpZhongJun;
    RedPointDialogCtrl _rpYouJUn;

    /// <summary>
    /// Static, so the last chosen group survives leaving and re-entering this scene, and Start
    /// re-checks its checkbox. Reset puts it back to 1.
    /// </summary>
    static public int staticGroupNum = 1;

    static ShiLiCardGroupEditCtrl _inst;
    static public ShiLiCardGroupEditCtrl inst { get { return _inst; } }

    /// <summary>
    /// Fight total captured on the first SetTempCostLabel call after this object is created. Later
    /// totals are compared with it to decide whether the gain effect plays.
    /// </summary>
    int _fightCapacityWhenInScene = 0;
    /// <summary>
    /// Highest total for which the gain effect has played, so the effect fires only on new highs.
    /// </summary>
    int _lastCostum = 0;
    public GameObject addZLEffect;
    public GameObject zlTips;
    /// <summary>
    /// Set to false at the start of OnClickShortcutGroup and passed by ref into the card system
    /// calls, which may set it to report that a group was altered.
    /// </summary>
    bool _isChangedAnyGroup;
    bool _isFirstInScene = true;
    void Awake()
    {
        _inst = this;
        ResortCardList.ShowCardFilter(cardFilterAnchor, new Vector3(0, -96, 0), 0.9f);

        initAwake();
    }

    void OnEnable()
    {
        // Subscribing while enabled and unsubscribing in OnDisable keeps the static filter event
        // from calling into a disabled screen.
        MiniBoxCardFilter.onFilterResult += this.RefreshSlideCards;

        _inst = this;
    }

    void OnDisable()
    {
        MiniBoxCardFilter.onFilterResult -= this.RefreshSlideCards;

        // inst is null whenever this screen is disabled, so callers of inst, including
        // GetCurShiliGroupModel, need the screen enabled.
        _inst = null;
    }

    void OnDestroy()
    {
    }

    void initAwake()
    {
        paiDui.text = Strings._(Strings.bottomCardGroupTitle);
        groupAddTip.text = Strings._(Strings.HasNoAdd);
        btnLabelBuZhen.text = Strings._(Strings.SetZhen);
        btnYJLabel.text = Strings._(Strings.ShiLiSupportTitle);
        btnShortCutGroup.text = Strings._(Strings.KF_ShortCutGroup);
        // Titles match ShiliGroupNames by index. A label is left untouched when it is unassigned
        // or its localized string is null.
        for (int i = 0; i < groupTitles.Length; i++)
        {
            if (groupTitles[i] != null && Strings._(Strings.ShiliGroupNames[i]) != null)
            {
                groupTitles[i].text = Strings._(Strings.ShiliGroupNames[i]);
            }
        }
    }

    static public void Reset()
    {
        staticGroupNum = 1;
    }

    // Use this for initialization
    void Start()
    {
        // 0 is not a group number, so the next JudgeAndRefreshGroup call for group 1, 2 or 3 is
        // not treated as a repeat.
        curGroupNum = 0;

        // Restores the remembered group. A value outside 1 to 3 leaves every checkbox unchanged.
        if (staticGroupNum == 1)
        {
            btnCheckZuoJun.isChecked = true;
        }
        else if (staticGroupNum == 2)
        {
            btnCheckZhongJun.isChecked = true;
        }
        else if (staticGroupNum == 3)
        {
            btnCheckYouJun.isChecked = true;
        }
    }

    /// <summary>
    /// Shows the support panel and starts its load, then hides the main-group loader. isYuanjunView
    /// reads this panel's active state.
    /// </summary>
    private void OnClickGroupYj()
    {
        if (yjGroupCtrl != null)
        {
            yjGroupCtrl.gameObject.SetActive(true);
            yjGroupCtrl.StartLoad();
        }

        if (loadCardGroupCtrl != null)
        {
            loadCardGroupCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True while the support panel is active. It decides which panel JudgeAndRefreshGroup reloads.
    /// </summary>
    public bool isYuanjunView
    {
        get { return yjGroupCtrl.gameObject.activeSelf; }
    }

    private void OnClickFormation()
    {
        // Inside the callback, the group type and the current group's number go into static
        // FormationCtrl fields before App.Forward, so they are set when the formation scene is
        // entered.
        Common.JudgeAndCommitGroup(GroupModelType.ShiLi,
        delegate()
        {
            FormationCtrl.groupType = GroupModelType.ShiLi;
            FormationCtrl.groupNum = GetCurShiliGroupModel().groupNormal.num;
            //  再进入布阵
            App.Forward(Scenes.Formation);
        });

    }

    private void JudgeAndRefreshGroup(int num)
    {
        // Reselecting the group already shown does nothing and avoids a reload.
        if (curGroupNum == num)
        {
            Debug.Log("已经在此卡组");
            return;
        }

        curGroupNum = num;
        // Also stored statically so that returning to this scene reopens the same group.
        staticGroupNum = num;
        if (isYuanjunView)
        {
            yjGroupCtrl.StartLoad();
        }
        else
        {
            loadCardGroupCtrl.StartLoad();
        }
    }

    /// <summary>
    /// Handler for MiniBoxCardFilter.onFilterResult. Only the filtered card list is used, and it is
    /// pushed into the slide bar found by its mark name.
    /// </summary>
    void RefreshSlideCards(List<CardModel> resultList, string labelName, MiniBoxCardFilter.NowFilter currFilter)
    {
        GameObject goSlide = ObjectManage.GetMarkObject("SlideCardsContainer");
        goSlide.GetComponent<CardsSlideBarRefresh>().ReLoad(resultList, null);
    }

    /// <summary>
    /// Shows the current group's summed fight value in the label marked CostCur. The value covers
    /// the main or the support group per isYuanjun, or is 0 with no model. The gain effect plays on
    /// a new high above the entry value. Example: a first call of 1000 sets the baseline; 1200
    /// plays and records 1200; 1100 does not play; 1300 plays again. When the CostCur object is
    /// missing nothing happens, including the baseline capture.
    /// </summary>
    public void SetTempCostLabel(bool isYuanjun)
    {
        int costumNum = 0;

        ShiliGroupModel model = GetCurShiliGroupModel();
        if(model != null)
        {
            costumNum = model.CaculateSumFight( isYuanjun );
        }

        GameObject go = ObjectManage.GetMarkObject("CostCur");
        if (go != null)
        {
            UILabel uiLabel = go.GetComponent<UILabel>();
            uiLabel.text = costumNum.ToString();

            if ( _isFirstInScene )
            {
                _isFirstInScene = false;
                _fightCapacityWhenInScene = costumNum;
            }

            EffectController effCtrl = addZLEffect.GetComponent<EffectController>();
            if ( costumNum > _fightCapacityWhenInScene )
            {
                if ( costumNum > _lastCostum && effCtrl != null )
                {
                    effCtrl.Play(false);
                    _lastCostum = costumNum;

                    playScaleShow();
                }
            }
		}
    }

    /// <summary>
    /// Enlarges zlTips to three times its x and y scale, then tweens it back to the original scale
    /// once with a bounce. Mathf.Pow(1, 0.8) is 1, so the tween lasts 0.6 s. Example: scale (1,1,1)
    /// jumps to (3,3,1) and returns to (1,1,1).
    /// </summary>
    public void playScaleShow()
    {
        float _scaleStartPro = 3.0f;
        float scaleIntervalTime = 0.6f * Mathf.Pow(1.0f, 0.8f);
        Transform uis = zlTips.transform;
        // Captured before enlarging, because it is the tween target.
        Vector3 curScale = uis.localScale;
        uis.localScale = new Vector3(uis.localScale.x * _scaleStartPro, uis.localScale.y * _scaleStartPro, uis.localScale.z);
        TweenScale tp = TweenScale.Begin(zlTips, scaleIntervalTime, curScale);
        tp.method = UITweener.Method.BounceIn;
        tp.style = UITweener.Style.Once;
    }

    private  ShiliGroupModel GetCurShiliGroupModel()
    {
        // Reads through the static inst, so it needs this screen enabled (OnDisable clears inst).
        int num = ShiLiCardGroupEditCtrl.inst.curGroupNum;
        ShiliGroupModel model = ShiLiCardSystem.inst.GetGroupByNum(num);
        return model;
    }

    /// <summary>
    /// Recomputes the marker for groups 1, 2 and 3. A group gets one if either its main or its
    /// support group needs attention. Slot counts and assistant unlock levels are read once and
    /// shared by all six checks.
    /// </summary>
    public void RefreshRedpoints()
    {
        ShiliGroupModel model1 = ShiLiCardSystem.inst.GetGroupByNum(1);
        ShiliGroupModel model2 = ShiLiCardSystem.inst.GetGroupByNum(2);
        ShiliGroupModel model3 = ShiLiCardSystem.inst.GetGroupByNum(3);

        int openSlotCount = ShiLiCardGroupEditCtrl.mainGroupOpenSlotCount();
        int openSlotCountYj = ShiLiCardGroupEditCtrl.yjGroupOpenSlotCount();
        // 辅将开启等级
        int fjOneOpenLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
        int fjTwoOpenLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
        int fjThreeOpenLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));

        bool isShowRp1 = false;
        bool isShowRp2 = false;
        bool isShowRp3 = false;
        if (MainGroupHasRedPoint(model1.groupNormal, openSlotCount, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv) ||
            YuanJunGroupHasRedPoint(model1.groupYuanjun, openSlotCountYj, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv))
        {
            isShowRp1 = true;
        }

        if (MainGroupHasRedPoint(model2.groupNormal, openSlotCount, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv) ||
            YuanJunGroupHasRedPoint(model2.groupYuanjun, openSlotCountYj, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv))
        {
            isShowRp2 = true;
        }

        if (MainGroupHasRedPoint(model3.groupNormal, openSlotCount, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv) ||
            YuanJunGroupHasRedPoint(model3.groupYuanjun, openSlotCountYj, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv))
        {
            isShowRp3 = true;
        }

        // showRedpoint creates a marker only when none exists and destroys only an existing one,
        // so repeated refreshes do not stack markers.
        showRedpoint(isShowRp1, rpZuoJun, ref _rpZuoJun);
        showRedpoint(isShowRp2, rpZhongJun, ref _rpZhongJun);
        showRedpoint(isShowRp3, rpYouJUn, ref _rpYouJUn);
    }
    /// <summary>
    /// Takes the field by ref so it can store the created marker, or clear it after destroying it.
    /// </summary>
    private void showRedpoint(bool isShow, GameObject rpAnchor, ref RedPointDialogCtrl _rp)
    {
        if (isShow)
        {
            if (_rp == null)
            {
                _rp = RedPointDialogCtrl.Show(rpAnchor, 0, 20);
            }
        }
        else
        {
            if (_rp != null)
            {
                _rp.DestoryGo();
                _rp = null;
            }
        }
    }

    /// <summary>
    /// Refreshes all markers, then clears the chosen group's own marker, so the selected tab never
    /// shows one. Unchecking (isChecked false) is ignored.
    /// </summary>
    void OnClickZuoJun(bool isChecked)
    {
        if (isChecked)
        {
            JudgeAndRefreshGroup(1);
            RefreshRedpoints();
            showRedpoint(false, rpZuoJun, ref _rpZuoJun);
        }
    }

    void OnClickZhongJun(bool isChecked)
    {
        if (isChecked)
        {
            JudgeAndRefreshGroup(2);
            RefreshRedpoints();
            showRedpoint(false, rpZhongJun, ref _rpZhongJun);
        }
    }

    void OnClickYouJun(bool isChecked)
    {
        if (isChecked)
        {
            JudgeAndRefreshGroup(3);
            RefreshRedpoints();
            showRedpoint(false, rpYouJUn, ref _rpYouJUn);
        }
    }

    /// <summary>
    /// Auto-fills every group's main formation in three passes: cards, then assistants, then
    /// equipment. It reopens this scene if any call reported a change and otherwise shows a
    /// no-change tip.
    /// </summary>
    void OnClickShortcutGroup()
    {
        _isChangedAnyGroup = false;

        CardSystem cardSystem = CardSystem.GetInstance();
        ShiLiCardSystem shiliSystem = ShiLiCardSystem.inst;
        Dictionary<int, ShiliGroupModel> groups = ShiLiCardSystem.inst.dicShiliGroups;
        int openedCount = ShiLiCardGroupEditCtrl.mainGroupOpenSlotCount();
        int lvForFJ1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
        int lvForFJ2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
        int lvForFJ3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));

        int lvRole = RoleData.Own().Lv;
        // Assistants are auto-assigned only once the role level reaches the level
        // LevelOpenSystem.openLv returns for this index.
        bool isRoleLvEnoughFJ = lvRole >= LevelOpenSystem.openLv(13);

        // The same two list instances go to every fill call for every group and slot.
        List<CardModel> allFreeList = cardSystem.GetOwnListCards();
        List<CardModel> inGroupList = shiliSystem.GetCardsAllGroupUsed();

        foreach (KeyValuePair<int, ShiliGroupModel> item in groups)
        {
            ShiliGroupModel model = item.Value;
            CardGroupModel group = model.groupNormal;

            CardModel[] sm = group.cm;

            // Slots fill in the order 2, 1, 3, 0, 4, and only as many as mainGroupOpenSlotCount
            // allows. Example: with 3 open slots, empty slots 2, 1 and 3 may be filled while 0 and
            // 4 are left alone. Slot 2 is tried at any count, since that count is at least 1.
            if (sm[2] == null)
            {
                sm[2] = cardSystem.getAnCMCanbeUsedCards(allFreeList, inGroupList, ref _isChangedAnyGroup, null, true);
            }
            if (openedCount > 1 && sm[1] == null)
            {
                sm[1] = cardSystem.getAnCMCanbeUsedCards(allFreeList, inGroupList, ref _isChangedAnyGroup, null, true);
            }
            if (openedCount > 2 && sm[3] == null)
            {
                sm[3] = cardSystem.getAnCMCanbeUsedCards(allFreeList, inGroupList, ref _isChangedAnyGroup, null, true);
            }
            if (openedCount > 3 && sm[0] == null)
            {
                sm[0] = cardSystem.getAnCMCanbeUsedCards(allFreeList, inGroupList, ref _isChangedAnyGroup, null, true);
            }
            if (openedCount > 4 && sm[4] == null)
            {
                sm[4] = cardSystem.getAnCMCanbeUsedCards(allFreeList, inGroupList, ref _isChangedAnyGroup, null, true);
            }
        }

        // 自动上辅将
        if (isRoleLvEnoughFJ)
        {
            foreach (KeyValuePair<int, ShiliGroupModel> item in groups)
            {
                ShiliGroupModel model = item.Value;
                CardGroupModel group = model.groupNormal;
                CardModel[] sm = group.cm;

                // Assistants are set for every occupied slot in the same 2, 1, 3, 0, 4 order,
                // including cards already in the group before this click.
                if (sm[2] != null)
                {
                    cardSystem.setFujiangForCardModel(group, sm[2], allFreeList, inGroupList, ref _isChangedAnyGroup, lvForFJ1, lvForFJ2, lvForFJ3);
                }
                if (sm[1] != null)
                {
                    cardSystem.setFujiangForCardModel(group, sm[1], allFreeList, inGroupList, ref _isChangedAnyGroup, lvForFJ1, lvForFJ2, lvForFJ3);
                }
                if (sm[3] != null)
                {
                    cardSystem.setFujiangForCardModel(group, sm[3], allFreeList, inGroupList, ref _isChangedAnyGroup, lvForFJ1, lvForFJ2, lvForFJ3);
                }
                if (sm[0] != null)
                {
                    cardSystem.setFujiangForCardModel(group, sm[0], allFreeList, inGroupList, ref _isChangedAnyGroup, lvForFJ1, lvForFJ2, lvForFJ3);
                }
                if (sm[4] != null)
                {
                    cardSystem.setFujiangForCardModel(group, sm[4], allFreeList, inGroupList, ref _isChangedAnyGroup, lvForFJ1, lvForFJ2, lvForFJ3);
                }
            }
        }

        // 自动为卡牌上装备
        if(LevelOpenSystem.needOpenByLv(42, false))
        {
            // allEquipsList starts as the equipment used across all groups. It goes, together with
            // the free equipment list, to each setEquipForCardModel call.
            List<EquipModel> allEquipsList = new List<EquipModel>();
            List<EquipModel> equipsInGroupAll = shiliSystem.GetAllGroupEquips();
            allEquipsList.AddRange(equipsInGroupAll);

            List<EquipModel> allEquipsFreeList = EquipSystem.GetInstance().GetOwnListEquips();
            foreach (KeyValuePair<int, ShiliGroupModel> item in groups)
            {
                ShiliGroupModel model = item.Value;
                CardGroupModel group = model.groupNormal;
                CardModel[] sm = group.cm;

                if (sm[2] != null)
                {
                    cardSystem.setEquipForCardModel(group, sm[2], allEquipsFreeList, allEquipsList, ref _isChangedAnyGroup);
                }
                if (sm[1] != null)
                {
                    cardSystem.setEquipForCardModel(group, sm[1], allEquipsFreeList, allEquipsList, ref _isChangedAnyGroup);
                }
                if (sm[3] != null)
                {
                    cardSystem.setEquipForCardModel(group, sm[3], allEquipsFreeList, allEquipsList, ref _isChangedAnyGroup);
                }
                if (sm[0] != null)
                {
                    cardSystem.setEquipForCardModel(group, sm[0], allEquipsFreeList, allEquipsList, ref _isChangedAnyGroup);
                }
                if (sm[4] != null)
                {
                    cardSystem.setEquipForCardModel(group, sm[4], allEquipsFreeList, allEquipsList, ref _isChangedAnyGroup);
                }
            }
        }

        // 判断是否有变化，若有，则弹框提示并加载，没有则提示没有变化
        if (_isChangedAnyGroup)
        {
            // Forwarding to this same scene shows the edited groups afresh, and staticGroupNum
            // keeps the selected group across it.
            shiliSystem.MarkAllGroupAsModified();
            AlertManager.ShowMini(Strings._(Strings.ShortcutGroupGroup));

            App.Forward(Scenes.ShiLiCardGroupEdit);
        }
        else
        {
            AlertManager.ShowMini(Strings._(Strings.ShortcutTip));
        }
    }

    private void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, "", HelpType.ShiLiArrayHelp);
    }

    // 判定军师府是否有红点
    static public bool ShiliGroupHasRedPoint()
    {
        // Returns true at the first group whose main or support group needs attention. Null
        // dictionary entries are skipped, and an empty dictionary gives false.
        Dictionary<int, ShiliGroupModel> groups = ShiLiCardSystem.inst.dicShiliGroups;
        int openSlotCount = ShiLiCardGroupEditCtrl.mainGroupOpenSlotCount();
        int openSlotCountYj = ShiLiCardGroupEditCtrl.yjGroupOpenSlotCount();
        // 辅将开启等级
        int fjOneOpenLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
        int fjTwoOpenLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
        int fjThreeOpenLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));

        foreach (KeyValuePair<int, ShiliGroupModel> item in groups)
        {
            ShiliGroupModel model = item.Value;
            if (model != null)
            {
                CardGroupModel cardGroup = model.groupNormal;
                if (MainGroupHasRedPoint(cardGroup, openSlotCount, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv))
                {
                    return true;
                }

                CardGroupModel yuanjunGroup = model.groupYuanjun;
                if (YuanJunGroupHasRedPoint(yuanjunGroup, openSlotCountYj, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// A null group counts as needing attention. Otherwise it is flagged when fewer cards are
    /// placed than slots are open (for example 3 open slots and 2 cards). It is also flagged when
    /// any placed card can be developed, can raise a skill, is below its kind's maximum army grade,
    /// or can take an assistant or equipment. The first hit returns true.
    /// </summary>
    static public bool MainGroupHasRedPoint(CardGroupModel group, int openSlotCount, int fjOneOpenLv, int fjTwoOpenLv, int fjThreeOpenLv)
    {
        if (group == null)
        {
            return true;
        }

        // 检测空
        int count = 0;
        CardModel[] ms = group.cm;
        for (int i = 0; i < ms.Length; i++)
        {
            if (ms[i] != null)
            {
                count++;
            }
        }
        // Only the count is compared, not which slots are filled.
        if (openSlotCount > count)
        {
            return true;
        }

        // 检测每个参军
        for (int i = 0; i < ms.Length; i++)
        {
            CardModel m = ms[i];
            if (m == null)
            {
                continue;
            }

            // 可培养
            if (CardSystem.IsCardCanBeDevelop(m, RoleData.Own().Lv, LevelOpenSystem.openLv(10)))
            {
                return true;
            }
            // 可升级技能
            if (CardSystem.IsCardCanBeUpSKill(m, RoleData.Own().Lv, LevelOpenSystem.openLv(12)))
            {
                return true;
            }
            // 可进战法
            if (CardSystem.GetArmyGradeByKindSmall(m.card_kind_small) < CardSystem.GetMaxArmyGrade(m.GetKindBig()))
            {
                return true;
            }
            // 是否可添加辅将
            if (CardHelper.IsCardCanAddFujiang(group, m, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv, RoleData.Own().Lv))
            {
                return true;
            }
            // 是否可添加装备
            if (CardHelper.IsCardCanAddEquip(group, m))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same empty-slot rule as MainGroupHasRedPoint, but checks each card only for a
    /// possible assistant or equipment. Development, skill and army grade are not considered here.
    /// </summary>
    static public bool YuanJunGroupHasRedPoint(CardGroupModel group, int openSlotCount, int fjOneOpenLv, int fjTwoOpenLv, int fjThreeOpenLv)
    {
        if (group == null)
        {
            return true;
        }

        // 检测空
        int count = 0;
        CardModel[] ms = group.cm;
        for (int i = 0; i < ms.Length; i++)
        {
            if (ms[i] != null)
            {
                count++;
            }
        }
        if (openSlotCount > count)
        {
            return true;
        }

        // 检测每个参军
        for (int i = 0; i < ms.Length; i++)
        {
            CardModel m = ms[i];
            if (m == null)
            {
                continue;
            }

            // 是否可添加辅将
            if (CardHelper.IsCardCanAddFujiang(group, m, fjOneOpenLv, fjTwoOpenLv, fjThreeOpenLv, RoleData.Own().Lv))
            {
                return true;
            }
            // 是否可添加装备
            if (CardHelper.IsCardCanAddEquip(group, m))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts support slots unlocked by the ShiLi level stored in the role data, one per configured
    /// threshold, so the result is 0 to 3. Example: ShiLi level 5 with thresholds 1, 3 and 6 gives
    /// 2.
    /// </summary>
    static public int yjGroupOpenSlotCount()
    {
        int openCount = 0;
        int shiliLv = int.Parse( RoleData.Own().sParamShiLiLv);

        int openShiliLv = 1;
        openShiliLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotOneOpenShiLiLv").ToString());
        if (shiliLv >= openShiliLv)
        {
            openCount++;
        }

        openShiliLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotTwoOpenShiLiLv").ToString());
        if (shiliLv >= openShiliLv)
        {
            openCount++;
        }

        openShiliLv = int.Parse(ConfigSystem.GetInstance().GetParamByKey("SHiLiSlotThreeOpenShiLiLv").ToString());
        if (shiliLv >= openShiliLv)
        {
            openCount++;
        }

        return openCount;
    }

    // 与军师府无关
    static public int mainGroupOpenSlotCount()
    {
        // Starts at one always-open slot and adds one for each of four role-level thresholds
        // reached, giving 1 to 5. slotOpen is true while the role level is still below the
        // threshold. Example: reaching only the first two thresholds gives 3.
        int slotCount = 1;

        bool slotOpen = false;
        int perLevel = 0;

        perLevel = LevelOpenSystem.openLv(OpenIndex.ShiliForTwo);
        slotOpen = RoleData.Own().Lv < perLevel;
        if (!slotOpen)
        {
            slotCount++;
        }

        perLevel = LevelOpenSystem.openLv(OpenIndex.ShiliForThree);
        slotOpen = RoleData.Own().Lv < perLevel;
        if (!slotOpen)
        {
            slotCount++;
        }

        perLevel = LevelOpenSystem.openLv(OpenIndex.ShiliForFour);
        slotOpen = RoleData.Own().Lv < perLevel;
        if (!slotOpen)
        {
            slotCount++;
        }

        perLevel = LevelOpenSystem.openLv(OpenIndex.ShiliForFive);
        slotOpen = RoleData.Own().Lv < perLevel;
        if (!slotOpen)
        {
            slotCount++;
        }

        return slotCount;
    }
}
