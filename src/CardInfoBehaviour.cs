/*
 * Shows a detail panel for one card out of a list, with checkbox tabs (detail, develop, rebirth,
 * star-up, skill, army, assistant, equipment) that each rebuild their content under dynamicGo. A
 * static entry point stores the card models, their matching LoadCardBase scripts and the current
 * index in static fields, then CreateInfoPanel destroys any previous panel, opens the prefab and
 * calls InitWithCardmodel to record the card, show a copy of it, configure the button bar and fill
 * the stats. Start runs afterwards: it localizes the titles, reopens the tab remembered in the
 * static curClickType, tints marked buttons, advances level guides and refreshes red points. The
 * previous and next buttons move the static curIndex and rebuild the whole panel. Reload re-parses
 * the card from a network result, refreshes both card views and the group scene, then notifies
 * onNeedReload listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*   卡牌详细信息显示。 */
public class CardInfoBehaviour : MonoBehaviour 
{
    /// <summary>
    /// Static hook invoked at the end of Reload with the reloaded card, so any listener hears about
    /// changes made from whichever panel instance is open.
    /// </summary>
    public delegate void OnNeedReload( CardModel cm );
    public static OnNeedReload onNeedReload=null;

    private const float _kendPosX = 140.7f;				//滑入之前的位置。
    private const float _kflySpeed = 600f;

    public GameObject cardAnchor;
    public CommonDialogFrameCtrl frameCtrl;
    public GameObject InfoFrame;
    public GameObject BtnUp;
    public GameObject BtnRebirth;
    public GameObject BtnUpSkill;
    public GameObject BtnUpAtive;
    public GameObject BtnFujiang;
    public GameObject BtnEquipMent;
    public GameObject BtnArmy;
    Transform _clickedCard;
    GameObject _infoCard;

    /// <summary>
    /// Starts true and is overwritten in InitWithCardmodel with the requested bar visibility; Start
    /// repeats ShowBarBtns(true) only while this is true and the card is not the material card.
    /// </summary>
    private bool _isActiveBtns = true;
    private Vector3 _infoFramePosition = default(Vector3);
    /// <summary>
    /// 显示菜单条
    /// </summary>
    /// <param name="isShowBtnsBar"></param>
    private void ShowBarBtns(bool isShowBtnsBar)
    {
        // The card-enhance scene always forces the bar hidden, whatever the caller asked for.
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardEnhanced)
        {
            isShowBtnsBar = false;
        }
        // In the ShiLi reinforcement view only a card whose source object is named shiliGroup_card
        // keeps the bar.
        if (ShiLiCardGroupEditCtrl.inst != null && ShiLiCardGroupEditCtrl.inst.isYuanjunView && _orignalCardScript != null)
        {
            if (_orignalCardScript.gameObject.name != "shiliGroup_card")
            {
                isShowBtnsBar = false;
            }
        }
        btnS.SetActive(isShowBtnsBar);
        
        // When the bar is hidden there is no tab to click, so the else branch loads the detail
        // content directly through OnCheckDetail(true).
        if (isShowBtnsBar)
        {
            if (_orignalCardScript != null)
            {
                /* 编组 君主统御界面小卡牌 */
                if ( _orignalCardScript.gameObject.name == "group_card" || _orignalCardScript.gameObject.name == "shiliGroup_card"
					|| _orignalCardScript.gameObject.name == "kuafuGroup_card"
                )
                {
                    // Cards shown from a group-edit list get the assistant button; the equipment
                    // button also needs LevelOpenSystem.openLv(42) to return something other than
                    // 0.
                    BtnFujiang.SetActive(true);
                    bool isShowEquipBtn = true;
                    if (LevelOpenSystem.openLv(42) == 0)
                    {
                        isShowEquipBtn = false;
                    }
                    BtnEquipMent.SetActive(isShowEquipBtn);

                    //如果是实力界面元军
                    if (_orignalCardScript.gameObject.name == "shiliGroup_card")
                    {
                        if (ShiLiCardGroupEditCtrl.inst.isYuanjunView)
                        {
                            // In the reinforcement view every button in goBtns except detail,
                            // assistant and equipment is hidden, and the assistant button is moved
                            // to x = 118 to close the gap.
                            for (int i = 0; i < goBtns.Count; i++)
                            {
                                if (goBtns[i] != btnDetail && goBtns[i] != btnFujiang && goBtns[i] != BtnEquipMent)
                                {
                                    goBtns[i].SetActive(false);
                                }
                            }

                            Vector3 fujiangpos = btnFujiang.transform.localPosition;
                            btnFujiang.transform.localPosition = new Vector3(118, fujiangpos.y, fujiangpos.z);
                        }
                    }

                    // Only this group-card branch sets the flag; it stays false otherwise and is
                    // passed on to LoadCardDetailInfo.ShowCardDetail by OnCheckDetail.
                    _isShowEquipDevelopBtn = true;
                }
                else
                {
                    /* 如果是酒馆、城市卡牌 */
                    BtnFujiang.SetActive(false);
                    // Tavern and city cards, like a missing source script below, hide the
                    // assistant and equipment buttons and shift the whole bar to x = -282.
                    BtnEquipMent.SetActive(false);
                    Transform nodeBtnFirst = btnS.transform;
                    Vector3 pos = nodeBtnFirst.localPosition;
                    nodeBtnFirst.localPosition = new Vector3(-282, pos.y, pos.z);
                }
            }
            else
            {
                BtnFujiang.SetActive(false);
                BtnEquipMent.SetActive(false);
                Transform nodeBtnFirst = btnS.transform;
                Vector3 pos = nodeBtnFirst.localPosition;
                nodeBtnFirst.localPosition = new Vector3(-282, pos.y, pos.z);
            }
        }
        else
        {
            //不显示菜单条默认查看按钮点下
            OnCheckDetail(true);
        }        
    }
    public GameObject dynamicGo;
    public UILabel TypeAndJob;
    public UILabel card_kind;
    /// <summary>
    /// These statics are shared by all panel instances: the models being browsed, their matching
    /// loaded-card scripts, the position in that list, and the panel root that CreateInfoPanel
    /// destroys before opening the next one.
    /// </summary>
    public static List<CardModel> cmList = null;
    public static List<LoadCardBase> withLoadList = null;
    public static int curIndex = -1;
    public static GameObject nowCardInfoGo;

    public GameObject rpDevelop;
    public GameObject rpUpSkill;
    public GameObject rpFujiang;
    public GameObject rpArmy;
    public GameObject rpEquip;
    private RedPointDialogCtrl _rpDevelop;
    private RedPointDialogCtrl _rpUpSkill;
    private RedPointDialogCtrl _rpFujiang;
    private RedPointDialogCtrl _rpArmy;
    private RedPointDialogCtrl _rpEquip;
    /// <summary>
    /// Computed in Start from the deepest child of BtnUp and handed to every
    /// RedPointDialogCtrl.Show call, so the points are drawn above the buttons.
    /// </summary>
    private int rpAddDepth;

    CardModel _currCard;
    public UILabel gongJiFanWei;    //攻击范围。
    public UILabel baoJi;			//暴击。
    public UILabel huJia;			//护甲。
    public UILabel attackSpeed;		//攻速。
    public UILabel renXing;			//韧性。
    public UILabel mingZhong;		//命中。
    public UILabel shanBi;			//闪避。
    public UILabel yiDong;			//移动。

    public GameObject basicProperty;
    public UILabel[] Titlelabels;
    //显示卡牌详细信息时，~查看 按钮
    public UILabel clickLabel;  //点击查看详细信息
    
    public GameObject btnS;
    public GameObject btnDetail;
    public GameObject btnFujiang;
    public List<GameObject> goBtns; //全部按钮

    public GameObject previousBtn;
    public GameObject nextBtn;
    public GameObject maskOfSwitchBtns;
    public GameObject btnReturn;

    /// <summary>
    /// Start indexes this array with (int)ClickType, so the checkbox order must match the ClickType
    /// values.
    /// </summary>
    public UICheckbox[] cardInfoBtns;

    void Update()
    {
    }

    /// <summary>
    /// Moves to the next tab by pre-incrementing the stored index and wrapping with a modulo; with
    /// the assistant button hidden the last checkbox is left out. Example with 8 checkboxes: index
    /// 7 becomes 8 % 8 = 0 when the assistant is visible, and index 6 becomes 7 % 7 = 0 when it is
    /// not.
    /// </summary>
    public void OnClickTab()
    {
        if (BtnFujiang.activeSelf)
        {
            cardInfoBtns[++_curCardInfoBtnsIndex % cardInfoBtns.Length].isChecked = true;
        }
        else
        {
            cardInfoBtns[++_curCardInfoBtnsIndex % (cardInfoBtns.Length - 1)].isChecked = true;
        }
    }

    LoadCardBase _orignalCardScript;
    LoadCardBase _infoCardScript;
    bool _isFlying = false;

    public void SetClickedCard(Transform clickedCard)
    {
        _clickedCard = clickedCard;
    }

    int _curCardInfoBtnsIndex = 0;

    private bool _isShowEquipDevelopBtn = false;

    CardGroupModel _group = null;

    private GroupModelType _groupType = GroupModelType.Nomal;

    /// <summary>
    /// Static, so the tab chosen on one card is reopened when the panel is rebuilt for the previous
    /// or next card; OnFrameClose resets it to None.
    /// </summary>
    public static ClickType curClickType = ClickType.None;

    /// <summary>
    /// Only the checked call does work; an unchecked call is ignored. Without a click script the
    /// equipment-in-detail flag falls back to false.
    /// </summary>
    void OnCheckDetail(bool isCheked)
    {
        if (isCheked)
        {
            curClickType = ClickType.Detail;
            // Content is built only when a card is set, but the tab index is still recorded.
            if (_currCard != null)
            {
                ClearOldDynamicContent();
                LoadCardDetailInfo.ShowCardDetail( this, _group, dynamicGo.transform, _currCard, _addDepth, _clickScript == null ? false : _clickScript.isShowEquipInDetail, _isShowEquipDevelopBtn);
            }

            _curCardInfoBtnsIndex = 0;
        }
    }

    void OnCheckDevelop(bool isCheked)
    {
        if (isCheked)
        {
            curClickType = ClickType.Develop;
            if (_currCard != null)
            {
                ClearOldDynamicContent();
                // Every tab handler clears dynamicGo first, so only one tab's content exists under
                // it at a time.
                DevelopCardCtrl.ShowDevelopCard(this.GetComponent<CardInfoBehaviour>(), dynamicGo.transform, _currCard, _addDepth); //养成
            }
            _curCardInfoBtnsIndex = 1;
        }
    }

    void OnCheckRebirth(bool isCheked)
    {
        if (isCheked)
        {
            curClickType = ClickType.Rebirth;
            ClearOldDynamicContent();
            RebirthCardCtrl.ShowRebirthCard(this.GetComponent<CardInfoBehaviour>(), dynamicGo.transform, _currCard, _addDepth); //重生
            _curCardInfoBtnsIndex = 2;
        }
    }

    void OnCheckUpAtive(bool isCheked)
    {
        if (isCheked)
        {
            curClickType = ClickType.UpAtive;
            ClearOldDynamicContent();
            UpAtiveCardCtrl.ShowUpAtiveCard(this.GetComponent<CardInfoBehaviour>(), dynamicGo.transform, _currCard, _addDepth); //升星
            _curCardInfoBtnsIndex = 3;
        }
    }

    void OnCheckUpSkill(bool isCheked)
    {
        if (isCheked)
        {
            curClickType = ClickType.UpSkill;
            ClearOldDynamicContent();
            RefreshSkillCardCtrl.ShowRefreshSkillCard(this.GetComponent<CardInfoBehaviour>(), dynamicGo.transform, _currCard, _addDepth); //升技能
            _curCardInfoBtnsIndex = 4;
        }
    }

    void OnCheckFuJiang(bool isChecked)
    {
        if (isChecked)
        {
            curClickType = ClickType.FuJiang;
            ClearOldDynamicContent();
            // The dynamic area has already been cleared, so with no group the assistant tab stays
            // empty and the stored tab index is left unchanged.
            if (_group == null)
            {
                Debug.LogError("err! 没有找到卡组模型!");
                return;
            }
            FujiangCtrl.ShowFujiang(_groupType,_group, this.GetComponent<CardInfoBehaviour>(), dynamicGo.transform, _currCard, _addDepth); //副将
            _curCardInfoBtnsIndex = 6;
        }
    }

    void OnCheckArmy(bool isChecked)
    {
        if (isChecked)
        {
            curClickType = ClickType.Army;
            ClearOldDynamicContent();
            CardArmyCtrl.ShowArmy(this.GetComponent<CardInfoBehaviour>(), dynamicGo.transform, _currCard, _addDepth); //卡牌兵种
            _curCardInfoBtnsIndex = 5;
        }
    }

    public void SkipToEquip()
    {
        // Selects the equipment tab by checking its checkbox instead of calling OnCheckEquip
        // directly.
        BtnEquipMent.GetComponent<UICheckbox>().isChecked = true;
    }

    void OnCheckEquip(bool isChecked)
    {
        if (isChecked)
        {
            curClickType = ClickType.EquipMent;
            ClearOldDynamicContent();
            // The displayed card copy is handed to the equipment view as a LoadCard; it stays null
            // when no copy exists.
            LoadCard _equipCheckCard = null;
			if ( _infoCardScript != null )
            {
                _equipCheckCard = ( LoadCard ) _infoCardScript;
            }
			CardEquipCtrl.Show( this, dynamicGo.transform, _currCard, _group, _groupType, _addDepth, _equipCheckCard );
            _curCardInfoBtnsIndex = 7;
        }
        else
        {
            // When the equipment tab is unchecked, the awakening effect anchor on the displayed
            // copy is switched back on; the Unity bool test skips a destroyed or missing
            // component.
            if (_infoCardScript != null)
            {
                LoadCard _card = (LoadCard)_infoCardScript;
                if (_card)
                {
                    _card.SetJueXingEffectAnchorActiveStatus(true);
                }
            }
        }
    }

    void ClearOldDynamicContent()
    {
        Common.ClearAllOldContents(dynamicGo.transform);
    }

    public CardGroupModel GetGroupForThisCard()
    {
        return _group;
    }

    private void Start()
    {
        // The loop stops before the last label because index 7 is set separately to the equipment
        // title, so the earlier labels come from CardInfolabel in order.
        for (int i = 0; i < Titlelabels.Length - 1; i++)
        {
            Titlelabels[i].text = Strings._(Strings.CardInfolabel[i], true);
        }
        Titlelabels[7].text = Strings._(Strings.EquipMent, true);
        clickLabel.text = Strings._(Strings.CardInfo_Detial, true);

        rpAddDepth = Common.GetMaxDepthOfChilds(BtnUp);
        // _infoCard is set by InitWithCardmodel, which CreateInfoPanel calls right after opening
        // the prefab; Unity runs Start later, so the copy already exists here.
        _infoCardScript = _infoCard.GetComponent<LoadCardBase>();
        CardModel cm = _infoCardScript.cm;

        // The material card id comes from config through int.Parse, which throws if the value is
        // not numeric; a material card gets no bar and opens straight on the detail content.
        int materialCardId = int.Parse(ConfigSystem.GetInstance().GetParamByKey("card_id_material"));
        if (cm.cardId == materialCardId)
        {
            ShowBarBtns(false);
        }
        else if (_isActiveBtns)
        {
            ShowBarBtns(true);
        }

        // Falls back to the detail tab when nothing is remembered or when the remembered tab's
        // checkbox was hidden by ShowBarBtns for this card.
        if (curClickType == ClickType.None || cardInfoBtns[(int)curClickType].gameObject.activeSelf == false)
        {
            cardInfoBtns[(int)ClickType.Detail].isChecked = true;
        }
        else
        {
            cardInfoBtns[(int)curClickType].isChecked = true;
        }
        // If this card is the one marked as develop_card, the background of the button matching
        // the stored enhance option is turned black; rebirth_card1 does the same for the rebirth
        // button below.
        GameObject markGo1 = ObjectManage.GetMarkObject("develop_card");
        if (markGo1 != null)
        {
            LoadCardBase lcbBase1 = markGo1.GetComponent<LoadCardBase>();
            if (lcbBase1.cm == cm)
            {
                if (BtnUp && CardEnhanceOptionBehavior.optionTag_copyForMark == OptionTag.Develop)
                {
                    UISprite uis = BtnUp.transform.FindChild("Background").GetComponent<UISprite>();
                    uis.color = new Color(0, 0, 0, 255);
                }
                else if (BtnUpSkill && CardEnhanceOptionBehavior.optionTag_copyForMark == OptionTag.UpSkill)
                {
                    UISprite uis = BtnUpSkill.transform.FindChild("Background").GetComponent<UISprite>();
                    uis.color = new Color(0, 0, 0, 255);
                }
                else if (BtnUpAtive && CardEnhanceOptionBehavior.optionTag_copyForMark == OptionTag.UpAtive)
                {
                    UISprite uis = BtnUpAtive.transform.FindChild("Background").GetComponent<UISprite>();
                    uis.color = new Color(0, 0, 0, 255);
                }
            }
        }
        GameObject markGo2 = ObjectManage.GetMarkObject("rebirth_card1");
        if (markGo2 != null)
        {
            LoadCardBase lcbBase2 = markGo2.GetComponent<LoadCardBase>();
            if (lcbBase2.cm == cm && BtnRebirth)
            {
                UISprite uis = BtnRebirth.transform.FindChild("Background").GetComponent<UISprite>();
                uis.color = new Color(0, 0, 0, 255);
            }
        }


        // Only the first branch whose unlock level equals the player's level runs; it advances
        // that feature's guide step on its button, or interrupts the guide when the button is
        // missing.
        int lv = RoleData.Own().Lv;
        if (lv == LevelOpenSystem.openLv(10))
        {
            if (BtnUp != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(3, 1, BtnUp);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        else if (lv == LevelOpenSystem.openLv(11))
        {
            if (BtnRebirth != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(4, 1, BtnRebirth);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        else if (lv == LevelOpenSystem.openLv(12))
        {
            if (BtnUpAtive != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(5, 1, BtnUpAtive);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        else if (lv == LevelOpenSystem.openLv(13))
        {
            if (BtnFujiang != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(10, 1, BtnFujiang);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        else if (lv == LevelOpenSystem.openLv(24))
        {
            if (BtnUpSkill != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(16, 1, BtnUpSkill);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        else if (lv == LevelOpenSystem.openLv(42))
        {
            if (BtnEquipMent != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(35, 12, BtnEquipMent);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }

        RefreshRedPoints();
    }
    public void RefreshRedPoints()
    {
        // Red points are shown only in the three group-edit scenes; elsewhere the method returns
        // at once.
        if ((SceneManager.GetInstance().CurSceneCmd != Scenes.CardGroupEdit) && (SceneManager.GetInstance().CurSceneCmd != Scenes.ShiLiCardGroupEdit) 
			&& (SceneManager.GetInstance().CurSceneCmd != Scenes.KuaFuCardGroupEdit ))
        {
            return;
        }
        CardGroupModel group = CardHelper.GetEditGroup(_groupType);
        
        bool isYuanjun = false;
        if (_groupType == GroupModelType.ShiLi)
        {
            isYuanjun = ShiLiCardGroupEditCtrl.inst.isYuanjunView;
        }

        // Entries are matched by pcId, so a null slot or a different card is skipped, and every
        // entry with the same pcId repeats the update.
        foreach (CardModel x in group.cm)
        {
            if (x == null || x.pcId != _currCard.pcId)
            {
                continue;
            }

            int lv = RoleData.Own().Lv;

            // In the reinforcement view the develop, skill and army points are neither shown nor
            // removed; only the assistant and equipment points are updated.
            if (!isYuanjun)
            {
                //发展
                bool red3 = CardSystem.IsCardCanBeDevelop(_currCard, lv, LevelOpenSystem.openLv(10));
                if (red3)
                {
                    // Each point follows the same pattern: show it when the check passes,
                    // otherwise destroy the existing one and clear the reference so later
                    // refreshes do not touch it again.
                    _rpDevelop = RedPointDialogCtrl.Show(rpDevelop, 0, rpAddDepth);
                }
                else if (_rpDevelop != null)
                {
                    _rpDevelop.DestoryGo();
                    _rpDevelop = null;
                }

                //升技能
                bool red4 = CardSystem.IsCardCanBeUpSKill(_currCard, lv, LevelOpenSystem.openLv(12));
                if (red4)
                {
                    _rpUpSkill = RedPointDialogCtrl.Show(rpUpSkill, 0, rpAddDepth);
                }
                else if (_rpUpSkill != null)
                {
                    _rpUpSkill.DestoryGo();
                    _rpUpSkill = null;
                }

                //兵种
                bool red6 = CardSystem.GetArmyGradeByKindSmall(_currCard.card_kind_small) < CardSystem.GetMaxArmyGrade(_currCard.GetKindBig());
                if (red6)
                {
                    _rpArmy = RedPointDialogCtrl.Show(rpArmy, 0, rpAddDepth);
                }
                else if (_rpArmy != null)
                {
                    _rpArmy.DestoryGo();
                    _rpArmy = null;
                }
            }

            //副将
            int fuJiangLevelOpen1 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant1"));
            int fuJiangLevelOpen2 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant2"));
            int fuJiangLevelOpen3 = int.Parse(ConfigSystem.GetInstance().GetParamByKey("assistant3"));

            bool red5 = false;
            red5 = CardHelper.IsCardCanAddFujiang(group, _currCard, fuJiangLevelOpen1, fuJiangLevelOpen2, fuJiangLevelOpen3, lv);

            if (red5)
            {
                _rpFujiang = RedPointDialogCtrl.Show(rpFujiang, 0, rpAddDepth);
            }
            else if (_rpFujiang != null)
            {
                _rpFujiang.DestoryGo();
                _rpFujiang = null;
            }

            //装备
            bool red7 = false;

            red7 = CardHelper.IsCardCanAddEquip(group, _currCard);

            if (red7)
            {
                _rpEquip = RedPointDialogCtrl.Show(rpEquip, 0, rpAddDepth);
            }
            else if (_rpEquip != null)
            {
                _rpEquip.DestoryGo();
                _rpEquip = null;
            }
        }
    }

    ClickCardBehaviour _clickScript;

    /// <summary>
    /// 用model初始化
    /// </summary>
    /// <param name="cm"></param>
    void InitWithCardmodel(CardGroupModel group, CardModel cm, LoadCardBase withLoadScript, bool isShowBtnsBar, float scale, Vector3 localPos, ClickCardBehaviour clickScript = null)
	{
        // The group type is derived from the current scene: ShiLi or KuaFu group edit, otherwise
        // Nomal; RefreshRedPoints and the assistant and equipment tabs use it.
        _group = group;

        _groupType = GroupModelType.Nomal;
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
        {
            _groupType = GroupModelType.ShiLi;
        }
		else if( SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit )
		{
			_groupType = GroupModelType.KuaFu;
		}

        frameCtrl.onClose = OnFrameClose;

        _currCard = cm;
		_orignalCardScript = withLoadScript;
        _clickScript = clickScript;

		// A copy of the card is drawn under cardAnchor above the anchor's existing children; its
		// collider is disabled so the copy does not react to clicks.
		GameObject go = LoadCard.ShowCard( group, _currCard, cardAnchor, localPos, scale, Common.GetMaxDepthOfChilds(cardAnchor) );
		go.collider.enabled = false;
		_infoCard = go;
		
		ShowBarBtns(isShowBtnsBar);
        // Recorded after ShowBarBtns so Start can apply the same decision again.
        _isActiveBtns = isShowBtnsBar;
		InitBasicInfo(group,_currCard);
        JudgeShowSwitchBtn();
	}

    public void InitBasicInfo( CardGroupModel group, CardModel cm )
    {
        // Army attributes depend on the group as well as the card; each label's localized text has
        // '#' replaced by the value, so a text of "Crit: #" with critical_rate 15 becomes "Crit:
        // 15".
        ArmyAttriModel amData = cm.GetArmyData(group);

        gongJiFanWei.text = Strings._(Strings.GongJiFanWei, true).Replace("#", amData.atk_distance.ToString());
        baoJi.text = Strings._(Strings.BaoJi, true).Replace("#", amData.critical_rate.ToString());
        attackSpeed.text = Strings._(Strings.GongSu, true).Replace("#", amData.atk_speed.ToString());
        renXing.text = Strings._(Strings.RenXing, true).Replace("#", amData.tenacity.ToString());
        mingZhong.text = Strings._(Strings.MingZhong, true).Replace("#", amData.hit_rate.ToString());
        shanBi.text = Strings._(Strings.ShanBi, true).Replace("#", amData.hide_rate.ToString());
        yiDong.text = Strings._(Strings.YiDong, true).Replace("#", amData.move_speed.ToString());
        huJia.text = Strings._(Strings.HuJia, true).Replace("#", amData.armor.ToString());

        card_kind.text = Common.GetCampDataWithoutLv(cm.card_kind_small).name;
        // Type and job texts are chosen by indexing the description arrays with the enum values
        // and are joined on two lines.
        TypeAndJob.text = Strings._(Strings.cardTypeDescreption[(int)cm.type], true) + "\n" + Strings._(Strings.cardJobDescreption[(int)cm.job], true);
    }
	
    private void ClickLocateInfo() //布阵描述
    {
        HelpCtrl.GetInstance(false, string.Empty, 16);
    }

    void ClickKindInfo()
    {
        HelpCtrl.GetInstance(true, "ScenePrefabs/CardInfo/CardKindInfo", -1, 1.0f);
        if(CardKindHelp.inst != null)
        {
            CardKindHelp.inst.InitCard(_group, _currCard);
        }
        else
        {
            Debug.LogError( "err" );
        }
    }

    /// <summary>
    /// 卡牌信息界面数据
    /// </summary>
    /// <param name="withNetRst"></param>
    public void Reload( Dictionary<string, object> withNetRst = null, bool requestSaveFight = true )
    {
        // With a non-null result the "card_detail" key must be present, since the dictionary
        // indexer throws otherwise; an empty value leaves the card model unchanged.
        if ( withNetRst != null )
        {
            string card_detail = withNetRst["card_detail"].ToString();
            if ( !string.IsNullOrEmpty( card_detail ) )
            {
                _currCard.InitPlayerCardWithNetString( card_detail, _currCard.faction, _currCard.is_npc );
                if ( requestSaveFight )
                {
                    // The group fight value is saved again for the changed pcId unless the caller
                    // opts out.
                    CardHelper.RequestSaveGroupFightByChangedPcid( _currCard.pcId );
                }
            }
        }
		
		// The source card is reloaded only if one was given; the copy in this panel is always
		// reloaded.
		if( _orignalCardScript )
		{
            _orignalCardScript.ReLoad(_group, false);
		}
        _infoCardScript.ReLoad( _group );
		InitBasicInfo(_group, _currCard);

        // Cards in the group scene are rebuilt from the edit group because the card's attributes
        // may have changed.
        CardGroupModel group = CardHelper.GetEditGroup(_groupType);	//卡牌属性发生变化，要重置阵卡。
        CardHelper.ReloadCardsInGroupScene(group);


        if (onNeedReload != null)
        {
            onNeedReload.Invoke(_currCard);
        }
    }

    static int _addDepth = 0;

    /// <summary>
    /// With a one-element list curIndex becomes 0, so JudgeShowSwitchBtn hides both switch buttons
    /// and the mask.
    /// </summary>
    public static void ShowWithSingleCard( LoadCardBase baseScript, int addDepth )
    {
        List<LoadCardBase> tmpList = new List<LoadCardBase>();
        tmpList.Add(baseScript);
        ShowWithLoadScripts(baseScript.group, tmpList, baseScript, addDepth);
    }

    /// <summary>
    /// The model list is built in the same order as cardList, so an index into one addresses the
    /// same card in the other.
    /// </summary>
    public static void ShowWithLoadScripts(CardGroupModel group, List<LoadCardBase> cardList, LoadCardBase baseScript, int addDepth)
    {
        List<CardModel> cmList = new List<CardModel>();
        for (int i = 0; i < cardList.Count; i++)
        {
            cmList.Add(cardList[i].cm);
        }
        ShowWithCardModels(group, cmList, cardList, baseScript.cm, addDepth);
    }

    public static void ShowWithCardModels(CardGroupModel group, List<CardModel> cms, List<LoadCardBase> withListCardsBase, CardModel curCm, int addDepth)
    {
        cmList = cms;
        withLoadList = withListCardsBase;
        // The position is found by reference equality; a model not in the list gives -1.
        curIndex = cardPosInList(cms, curCm);
        CreateInfoPanel(group, true, addDepth);
    }

    /// <summary>
    /// Finds the loaded script whose model is the same object as cm, or null when none matches.
    /// </summary>
    private static LoadCardBase CheckWithLoadBase(CardModel cm)
    {
        if (withLoadList == null)
        {
            Debug.LogError("withLoadList不能为空！");
            return null;
        }
        for (int i = 0; i < withLoadList.Count; i++)
        {
            if (withLoadList[i].cm == cm)
            {
                return withLoadList[i];
            }
        }
        return null;
    }

    private static void CreateInfoPanel(CardGroupModel group, bool showAnim, int addDepth)
    {
        // Stored statically so SwitchCard can reuse the same depth when it rebuilds the panel.
        _addDepth = addDepth;
        CardModel cm = cmList[curIndex];
        LoadCardBase baseShow = CheckWithLoadBase(cm);
        // Whether the button bar is shown comes from the first list entry's ClickCardBehaviour,
        // not from the current card's own entry.
        bool result = withLoadList[0].GetComponent<ClickCardBehaviour>().isNeedShowBtnOK;
        // The previous panel is destroyed before the new one is opened, so at most one card info
        // panel exists.
        DestroyOldCardDetail();
        CommonDialogFrameCtrl curInfo = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg("ScenePrefabs/CardInfo/CardInfoNew", 1f, addDepth);

        if (showAnim)
        {
            curInfo.playShowGradual(ShowGradual.enumDir.Horizon_LeftBegin, 0.3f);
        }

        curInfo.closeWhenClickFrame = false;

        nowCardInfoGo = curInfo.gameObject;
        CardInfoBehaviour card = curInfo.GetComponentInChildren<CardInfoBehaviour>();
        card.frameCtrl = curInfo;
        ClickCardBehaviour clickScript = withLoadList[0].GetComponent<ClickCardBehaviour>();
        // The card copy is drawn at 1.45 scale at (-52, 32, 0) inside the anchor.
        card.InitWithCardmodel(group, cm, baseShow, result, 1.45f, new Vector3(-52, 32, 0), clickScript);
    }

    public bool OnFrameClose()
    {
		curClickType = ClickType.None;	// 因为静态类型。离开的时候置为None ，为了避免隔了界面出来之后，不是上次打开界面
		
		// The group cost label is refreshed for the group type this panel edited.
		CardHelper.RefreshCardGroupCostLabel(_groupType);
        return true;
    }

	private void OnClickPrevious()
	{
        SwitchCard(true, _addDepth);
	}

	private void OnClickNext()
	{
        SwitchCard(false, _addDepth);
	}

    private void JudgeShowSwitchBtn()
    {
        if (curIndex == -1)
        {
            Debug.Log("curIndex == -1");
            nextBtn.SetActive(false);
            previousBtn.SetActive(false);
        }
        else
        {
            // Example with three cards: at index 2 next is hidden and previous shown, and the mask
            // stays visible while either button is shown.
            nextBtn.SetActive(!(curIndex == cmList.Count - 1));
            previousBtn.SetActive(!(curIndex == 0));

            maskOfSwitchBtns.SetActive(nextBtn.activeSelf || previousBtn.activeSelf);
        }
    }

    /// <summary>
    /// Moves the static index by one; the ends are guarded only by JudgeShowSwitchBtn hiding the
    /// button that would step past them.
    /// </summary>
    private void SwitchCard(bool isLeftOrElseRight, int addDepth)
    {
        if (curIndex == -1)
        {
            Debug.LogError("err! curIndex == -1");
            return;
        }

        int listLenth = cmList.Count;
        if (isLeftOrElseRight)
        {
            curIndex--;
        }
        else
        {
            curIndex++;
        }
        // The whole panel is rebuilt without the slide animation, and CreateInfoPanel destroys
        // this panel's root through nowCardInfoGo.
        CreateInfoPanel(_group, false, addDepth);
    }

    /// <summary>
    /// Linear search by reference; returns the first match or -1.
    /// </summary>
    private static int cardPosInList(List<CardModel> cms, CardModel curCm)
    {
        for (int i = 0; i < cms.Count; i++)
        {
            if (cms[i] == curCm)
            {
                return i;
            }
        }
        return -1;
    }

    private static void DestroyOldCardDetail()
    {
        if (nowCardInfoGo != null)
        {
            Destroy(nowCardInfoGo);
            nowCardInfoGo = null;
        }
    }

    /// <summary>
    /// Closes the frame first; at the develop unlock level the guide then continues on the head
    /// frame's return button, anchored bottom right.
    /// </summary>
    private void OnClickReturn()
    {
        frameCtrl.OnClickClose();
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(10) && HeadFrameBehaviour.GetInstance().goReturn != null)
        {
            StoryGuideDialogCtrl.JudgeAndShowNextWithSide(3, 6, HeadFrameBehaviour.GetInstance().goReturn, UIAnchor.Side.BottomRight);
        }
    }
}
