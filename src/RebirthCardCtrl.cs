/*
 * Drives the rebirth panel for one card. ShowRebirthCard creates the panel, and Init stores the
 * target card and the parent CardInfoBehaviour, then redraws through OnInsertRebirthTargetCard.
 * That call clears any chosen material and refreshes the stat previews, star rows and
 * passive-skill icons. For a card already reborn, the material picker lists cards from
 * GetHomonymCards, and a card that passes canSelect is moved into materialCardAnchor and kept in
 * _materialCard. OnClickRebirth checks level gate, level limit, resource and material before
 * sending the request. OnRebirthSuccess reloads the parent, drops the consumed card from cache and
 * slide bar, and redraws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RebirthCardCtrl : MonoBehaviour {
	public GameObject[] skIcons;
    public UILabel[] skNames;
	public UILabel hpOld;
	public UILabel hpNew;
	public UILabel wuliOld;
	public UILabel wuliNew;
	public UILabel zhiliOld;
	public UILabel zhiliNew;
    public UILabel costSoul;
    public GameObject[] oldStars;
    public GameObject[] newStars;
    public GameObject maxLvGo;
    public UILabel maxLvLabel;
    public UILabel currentSoul;
    public UILabel[] labels;
    public GameObject expendIconAnchor;
    public GameObject curIconAnchor;

    private CardModel _currCardModel;
    private CardInfoBehaviour _parentCtrl;
    //保存了用作转生的 材料卡
    private CardModel _materialCard;
    /// <summary>
    /// Index i matches skIcons[i], with null for an empty passive slot (Id 0), so OnClickSkill can
    /// look a skill up by icon position.
    /// </summary>
    private List<PassiveSkillModel> skills = new List<PassiveSkillModel>();
	// Use this for initialization
	void Start () {
        // Each label takes the RebirthCard string at its own index, so there must not be more
        // labels than entries in that table.
        for (int i = 0;i < labels.Length; ++ i) {
            labels[i].text = Strings._(Strings.RebirthCard[i], true);
        }
        int level = RoleData.Own().Lv;
        // The guide step runs only when the player's level equals exactly the opening level
        // returned for 11. Without the rebirth button to point at, the guide is interrupted
        // instead.
        if (level == LevelOpenSystem.openLv(11)) {
            if (btnRebirth != null) {
                StoryGuideDialogCtrl.JudgeAndShowNext(4, 2, btnRebirth, null, false, false, 0f, 0f);
            } else {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        refreshCurrentLabel();
        int depth = Common.GetMaxDepthOfChilds(this.gameObject);
        // Both icons show the Rebirth resource at the panel's current deepest depth, so they draw
        // on top of it.
        AwardItemUICtrl.Show(new AwardData(AwardType.Rebirth, -1, 0), curIconAnchor, Vector3.zero, depth, 0.4f, false, "Default"); 
        AwardItemUICtrl.Show(new AwardData(AwardType.Rebirth, -1, 0), expendIconAnchor, Vector3.zero, depth, 0.4f, false, "Default"); 
    }


    //刷新自己登场的 label
    void refreshCurrentLabel() {
        // "#" becomes the player's current amount of the Rebirth resource.
        currentSoul.text = Strings._(Strings.CurrentRebirthDan, true).Replace("#", RoleData.Own().GetResource(AwardType.Rebirth, 0).ToString());
    }
	
	// Update is called once per frame
	void Update () {
    }

    /// <summary>
    /// Setting this bypasses DestroyOldMaterialCard, so any card view under materialCardAnchor
    /// stays in place.
    /// </summary>
    public CardModel MaterialCard {
        get {
            return this._materialCard;
        } set {
            this._materialCard = value;
        }
    }

    public static void ShowRebirthCard(CardInfoBehaviour parentCtrl, Transform parentTr
                                       , CardModel cm, int addDepth) {
        GameObject prefab = GameObject.Instantiate(Resources.Load("ScenePrefabs/CardInfo/RebirthCard")) as GameObject;
        Transform tr = prefab.transform;
        tr.parent = parentTr;
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        Common.AddDepthOfChilds(prefab, addDepth);
        // Depths are shifted before Init, so the widgets created by the redraw already sit at the
        // raised depth.
        prefab.GetComponent<RebirthCardCtrl>().Init(parentCtrl, cm);
    }

    public void Init(CardInfoBehaviour parentCtrl, CardModel cm) {
        this._parentCtrl = parentCtrl;
        this._currCardModel = cm;
        this.OnInsertRebirthTargetCard();
    }

    public GameObject btnAddCard;
    public GameObject btnRebirth;

    /// <summary>
    /// Refuses at the rebirth cap or when no card shares this card's identity. Otherwise it opens
    /// the picker in materialFrameAnchor at depth 560, with OnChooseMaterialSuccess as the choose
    /// callback.
    /// </summary>
    void OnClickChooseMaterialCard() {
        CardSkillInfoCtrl.UnActiveGo();
        if (_currCardModel.rebirthTimes >= Common.GetMaxRebirthTimes()) {
            AlertManager.ShowMini(Strings._(Strings.HasRebirthToMax, true));
            return;
        }
        List<CardModel> matCards = CardSystem.GetInstance().GetHomonymCards(this._currCardModel, true);
        if (matCards.Count == 0) {
            AlertManager.ShowMini(Strings._(Strings.CannotRebirthBecaseNoMaterial, true));
            return;
        }
        if (matCards != null && matCards.Count > 0) {
            //设置界面
            int index = 0;
            MaterialsCardsCtrl.ShowMaterialCards(
                matCards, this.materialFrameAnchor, 560, Strings._(Strings.MaterialCard, true),
                new MaterialsCardItemCtrl.OnChoosedItem(this.OnChooseMaterialSuccess),
                (loadCtrl, itemCtrl) => {
                    ++index;
                    if (index == 1) { int ly = RoleData.Own().Lv; }
                    string name = string.Empty;
                    // The name label is left empty. In the description, "#" becomes the material's
                    // name and "@" its develop_level, so level 30 gives "30".
                    itemCtrl.CtrlForRebirth.InitForRebirth(name, Strings._(Strings.RebirthContent, true)
                                                           .Replace("#", loadCtrl.cm.name)
                                                           .Replace("@", loadCtrl.cm.develop_level.ToString()));
                });
        }
    }

    /// <summary>
    /// Checks run in order, and the first failure shows its own message and rejects the card. The
    /// matching rebirth-count rule only applies to cards found in CardSystem's MaterialCards.
    /// </summary>
    bool canSelect(CardModel cm) {
        if (CardSystem.GetInstance().MaterialCards.Contains(cm) && cm.rebirthTimes != this._currCardModel.rebirthTimes) {
            AlertManager.ShowMini(Strings._(Strings.NeedSameStarsToRebith, true));
            return false;
        }
        List<CardModel> ownGroup = CardSystem.GetInstance().GetAllOwnGroupCards();
        if (CardSystem.IsCardInCardLists(cm, ownGroup)) {
            AlertManager.ShowMini(Strings._(Strings.GroupCardCantBeMaterialCard, true));
            return false;
        }
        List<CardModel> shiliGroup = ShiLiCardSystem.inst.GetAllOwnGroupCards();
        if (CardSystem.IsCardInCardLists(cm, shiliGroup)) {
            AlertManager.ShowMini(Strings._(Strings.ShiliGroupCardCantBeMaterialCard, true));
            return false;
        }
        // The card is usable only when isYuanjunToOtherExpired reports true for its pcId.
        bool shiliMiscOk = ShiLiCardSystem.inst.isYuanjunToOtherExpired(cm.pcId);
        if(!shiliMiscOk) {
            AlertManager.ShowMini(Strings._(Strings.YjToOtherCantBeMaterialCard, true));
            return false;
        }
        return true;
    }

    void OnChooseMaterialSuccess(LoadCardBase loadCtrl, MaterialsCardsCtrl closeCtrl, MaterialsCardItemCtrl itemCtrl) {
        #region non card case
        if (loadCtrl.cm == null) {
            closeCtrl.CloseMaterialWindow();
            return;
        }
        #endregion
        if (!canSelect(loadCtrl.cm)) {
            return;
        }
        // The old material is animated away before the new one is assigned, because
        // DestroyOldMaterialCard also sets _materialCard to null.
        this.DestroyOldMaterialCard(true);
        this._materialCard = loadCtrl.cm;
        // Reparenting moves the card view out of the picker, so it survives CloseMaterialWindow
        // destroying the picker's items.
        loadCtrl.transform.parent = this.materialCardAnchor.transform;
        TweenPosition f = TweenPosition.Begin(loadCtrl.gameObject, 0.5f, Vector3.zero);
        TweenScale.Begin(loadCtrl.gameObject, 0.5f, new Vector3(0.5f, 0.5f, 1f));
        f.method = UITweener.Method.EaseOut;
        // Depths drop by 60 once the view leaves the picker window, which sat at depth 560.
        Common.AddDepthOfChilds(loadCtrl.gameObject, -60);
        this.SetLabelExpend(this.GetExpend());
        //关闭材料选择栏
        closeCtrl.CloseMaterialWindow();
    }

    //第一次转生进来
    void OnFirstrebirth() {
        //展示，提示 和 花费值
        SetLabelExpend(GetExpend());
    }
    /// <summary>
    /// 质变之后重要的转生费用
    /// </summary>
    /// <returns></returns>
    int GetExpend() {
        // At the cap it logs and returns int.MaxValue, so the resource check in OnClickRebirth
        // cannot pass.
        CardModel cm = this._currCardModel;
        if  (cm.rebirthTimes >= Common.GetMaxRebirthTimes()) {
            Debug.LogError("error");
            return int.MaxValue;
        }
        // The cost key uses the next rebirth number, so rebirthTimes 2 reads "rebirth_expend3".
        // Int32.Parse throws if the value is missing or not numeric.
        int rbExpend = Int32.Parse(ConfigSystem.GetInstance().GetParamByKey("rebirth_expend" + (cm.rebirthTimes + 1)));
        return rbExpend;
    }

    /// <summary>
    /// The animated path is used when swapping materials, the immediate one when redrawing. Either
    /// way _materialCard ends up null.
    /// </summary>
    private void DestroyOldMaterialCard(bool withAnim) {
        if (withAnim) {
            Common.ClearAllOldContentsWithAnim(this.materialCardAnchor.transform, 0.5f, new Vector3(-60f, 0f,0f), 0.2f);
        } else {
            Common.ClearAllOldContents(this.materialCardAnchor.transform);
        }
        this._materialCard = null;
    }

    /// <summary>
    /// A first rebirth (rebirthTimes &lt;= 0) needs no material, so the add button is hidden and
    /// the cost is shown at once. Later rebirths show the cost only after a material is chosen.
    /// </summary>
    public void OnInsertRebirthTargetCard() {
        CardModel cm = this._currCardModel;
        DestroyOldMaterialCard(false);
        ViewRebirthEffect(cm);
        RefreshSkillTexture(cm);
        if (cm.rebirthTimes <= 0) {
            this.btnAddCard.SetActive(false);
            OnFirstrebirth();
        } else {
            this.btnAddCard.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the max-rebirth alert as a side effect whenever it returns true.
    /// </summary>
    bool IsMaxRebirthNow(CardModel cm) {
        if (cm.rebirthTimes >= Common.GetMaxRebirthTimes()) {
            AlertManager.ShowMini(Strings._(Strings.HasRebirthToMax, true));
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断质变是否满足等级条件
    /// </summary>
    bool IsCardCanBeRebirth(CardModel cm) {
        if (IsMaxRebirthNow(cm)) {
            return false;
        }
        // The level limit also uses the next rebirth number, so rebirthTimes 0 reads
        // "rebirth1_lv_limit". In the message, "#" is the limit and "$" is that rebirth number.
        int limit = Int32.Parse(ConfigSystem.GetInstance().GetParamByKey("rebirth" + (cm.rebirthTimes + 1) + "_lv_limit"));
        if (cm.develop_level < limit) {
            AlertManager.ShowMini(
                Strings._(Strings.RebirthNeedLv, true).Replace("#", limit.ToString())
                                            .Replace("$", (cm.rebirthTimes + 1).ToString()));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Names are reset to defaults first, so a slot without a skill keeps its default label.
    /// </summary>
    void RefreshSkillTexture(CardModel cm) {
        //name
        for (int i = 0; i < skNames.Length; ++i) {
            skNames[i].text = Strings._(Strings.RebirthCardklNames[i], true);
        }
        skills = new List<PassiveSkillModel>();
        List<PassiveSkillModel> passives = cm.passiveSkillsList;
        // Hides exactly four icons, so skIcons needs at least four entries. Only slots with a
        // skill are shown again below.
        for(int i = 0; i < 4; ++ i) {
            skIcons[i].SetActive(false);
        }
        for (int i = 0; i < passives.Count; ++i) {
            PassiveSkillModel skill = passives[i];
            // The null placeholder keeps skills aligned with icon indexes when a slot is empty.
            if (skill.Id == 0) {
                this.skills.Add(null);
                continue;
            }
            // Passives beyond the icon count are logged and skipped, and none of them are added to
            // skills.
            if (i >= skIcons.Length) {
                Debug.LogError("出现了多余的被动 ,现在有" + passives.Count + "个被动");
                continue;
            }
            string tuPath = "SkillIcons/" + skill.BaseModel.sIcon + ".jpg";
            TextureLoader.BeginLoad(skIcons[i], tuPath);
            skNames[i].text = skill.BaseModel.Name;
            this.skills.Add(skill);
            UIEventListener.Get(skIcons[i]).onClick = this.OnClickSkill;
        }
    }

    /// <summary>
    /// Only icons of skills with a non-zero Id get this handler, so skills[i] at the matching index
    /// is never a placeholder.
    /// </summary>
    private void OnClickSkill(GameObject go) {
        for (int i = 0; i < skIcons.Length; ++i) {
            if (go == skIcons[i]) {
                CardSkillInfoCtrl.GetInstance().Init(this.skills[i].Describe,
                                                     go, 0, 550);
            }
        }
    }

    /// <summary>
    /// Shows the skill description when hovering starts and hides the info popup when it ends.
    /// </summary>
    private void OnHoverSkill(GameObject go, bool state) {
        if (state) {
            for (int i = 0; i < skIcons.Length; ++i) {
                if (go == skIcons[i]) {
                    CardSkillInfoCtrl.GetInstance().Init(this.skills[i].Describe,
                                                         go, 0, 550);
                }
            }
        } else {
            CardSkillInfoCtrl.GetInstance().ActiveGO(false);
        }
    }

    /// <summary>
    /// 显示转生后的信息变化
    /// </summary>
    void ViewRebirthEffect(CardModel cm) {
        // Old stats use the current level and rebirth count. Below the cap, new stats use rebirth
        // + 1 and show the gain in green NGUI markup. For example, hp 1000 becoming 1200 prints
        // "1200([90EE90]+200)[-]".
        int lv = cm.develop_level;
        int rebirth = cm.rebirthTimes;
        int hpOldI = cm.calculateHp(lv, rebirth);
        int wuliOldI = cm.calculateForce(lv, rebirth);
        int zhiliOldI = cm.calculateIntell(lv, rebirth);
        //未转生前的 数据
        hpOld.text = ((int)hpOldI).ToString();
        wuliOld.text = ((int)wuliOldI).ToString();
        zhiliOld.text = ((int)zhiliOldI).ToString();
        //转生后增加的 数据
        if (cm.rebirthTimes >= Common.GetMaxRebirthTimes()) {
            maxLvGo.SetActive(false);
            for (int i = 0; i < oldStars.Length; ++i) {
                oldStars[i].SetActive(true);
            }
            this.maxLvLabel.text = "[FF0000]" + Strings._(Strings.RebirthToMax, true) + "[-]";
            this.maxLvLabel.gameObject.SetActive(true);
            hpNew.text =   "[FF0000]" + Strings._(Strings.RebirthToMax, true) + "[-]";
            wuliNew.text = "[FF0000]" + Strings._(Strings.RebirthToMax, true) + "[-]";
            zhiliNew.text = "[FF0000]" + Strings._(Strings.RebirthToMax, true) + "[-]";
        } else {
            int hpNewI = cm.calculateHp(lv, rebirth + 1);
            int wuliNewI = cm.calculateForce(lv, rebirth + 1);
            int zhiliNewI = cm.calculateIntell(lv, rebirth + 1);

            hpNew.text = hpNewI + "([90EE90]+" + (hpNewI - hpOldI) + ")[-]";
            wuliNew.text = wuliNewI + "([90EE90]+" + (wuliNewI - wuliOldI) + ")[-]";
            zhiliNew.text = zhiliNewI + "([90EE90]+" + (zhiliNewI - zhiliOldI) + ")[-]";
            // Four star slots are reset, then the old row lights one star per rebirth. For rebirth
            // 2, the old row shows 2 stars and the new row shows 3. From rebirthTimes 4 the new
            // row stays at the same count.
            for (int i = 0; i < 4; ++ i) {
                oldStars[i].SetActive(false);
                newStars[i].SetActive(false);
            }
            for (int i = 0; i < rebirth; ++ i) {
                oldStars[i].SetActive(true);
            }
            if (cm.rebirthTimes < 4) {
                for (int i = 0; i <= rebirth; ++i) {
                    newStars[i].SetActive(true);
                }
            } else {
                for (int i = 0; i < rebirth ; ++i) {
                    newStars[i].SetActive(true);
                }
            }
        }
    }


    void OnClickRebirth() {
        // Read before any check, so the request matches the state shown when the button was
        // pressed.
        bool isFirst = this._currCardModel.rebirthTimes <= 0;

        CardSkillInfoCtrl.UnActiveGo();
        // Stops silently if needOpenByLv(11) reports the system is not open.
        if (!LevelOpenSystem.needOpenByLv(11)) {
            return;
        }

        if (!IsCardCanBeRebirth(this._currCardModel))
            return;
        // Too little of the Rebirth resource opens a modal that leads to the quick-buy dialog.
        if (RoleData.Own().GetResource(AwardType.Rebirth, 0) < GetExpend()) {
            AlertManager.ShowModal(Strings._(Strings.ResourceLessTip, true),
                                      OnClickBuyJinJieDan);
            return;
        }
        if (isFirst) {
        } else {
            // Only later rebirths need a material.
            if (this._materialCard == null) {
                AlertManager.ShowMini(Strings._(Strings.ChooseMaterial, true));
                return;
            }
            // The material must be a different card, and it must share the target's cardId or be
            // the generic material card_id_material.
            if (this._currCardModel.pcId == this._materialCard.pcId
                || (this._currCardModel.cardId != this._materialCard.cardId
                  && this._materialCard.cardId != CardSystem.GetInstance().card_id_material)) {
                //关键代码一致性测试
                Debug.LogError("cards settled error!");
                return;
            }
        }
        // pc_id is the target card. zhujiang_id is always 0, and material_id is 0 on a first
        // rebirth, otherwise the material's pcId. The reply goes to OnRebirthSuccess.
        var dicData = new Dictionary<string, object>();
        dicData.Add("pc_id", _currCardModel.pcId);
        dicData.Add("zhujiang_id", 0);
        if (isFirst) {
            dicData.Add("material_id", 0);
        } else {
            dicData.Add("material_id", _materialCard.pcId);
        }
        DataHelper.GetInstance().SendDataAsync((ushort)MainCmd.RoleCardEvoMsg
            , (ushort)RoleCardEvoSub.RoleInfoSingle, dicData, false, OnRebirthSuccess);
    }

    /// <summary>
    /// The parent reloads from the reply before this panel refreshes its resource label.
    /// </summary>
    public void OnRebirthSuccess(ushort m, ushort s, Dictionary<string, object> dicRst) {
        //materials also in player Cards-list.
        this._parentCtrl.Reload(dicRst);
        this.refreshCurrentLabel();
        if (_materialCard != null) {
            // The consumed material is dropped from the card cache by pcId. Then either card slide
            // bar is searched, with CardsSlideBar tried first and MeltSlideBar second.
            int removeIdx = _materialCard.pcId;
            //删除缓存cm
            CardSystem.GetInstance().RemoveOwnCardByPCId(removeIdx);
            GameObject slideGo = ObjectManage.GetMarkObject("CardsSlideBar");
            if (slideGo == null) {
                slideGo = ObjectManage.GetMarkObject("MeltSlideBar");
            }
            if (slideGo != null) {
                LoadCardBase[] lcbs = slideGo.transform.GetComponentsInChildren<LoadCardBase>();
                GameObject targetGo = null;
                for (int i = 0; i < lcbs.Length; ++i) {
                    if (lcbs[i].cm.pcId == removeIdx) {
                        targetGo = lcbs[i].gameObject;
                        break;
                    }
                }
                SlideCards sc = slideGo.GetComponent<SlideCards>();
                // A visible card view plays a removal animation. Otherwise the model is removed
                // from the bar's allCards list.
                if (targetGo != null) {
                    sc.SetRemoveCardAnimCtrl(targetGo);
                } else {
                    CardModel cmRemoved = null;
                    for (int i = 0; i < sc.allCards.Count; ++i) {
                        if (sc.allCards[i] == null) {
                            cmRemoved = sc.allCards[i];
                            break;
                        } else if (sc.allCards[i].pcId == removeIdx) {
                            cmRemoved = sc.allCards[i];
                            break;
                        }
                    }
                    sc.allCards.Remove(cmRemoved);
                }
            }
        }
        // After the cost label is reset to 0 and the effect and message are shown, the panel
        // redraws and clears the material selection.
        this.SetLabelExpend(0);
        this.ShowEffect(this._currCardModel);
        this.SuccessTips();
        this.OnInsertRebirthTargetCard();
    }

    public GameObject levelUpEffect;

    /// <summary>
    /// The effect is moved to the parent of the icon for the last passive slot when there are one
    /// to four passives. With any other count it stays where it is, and it always plays.
    /// </summary>
    private void ShowEffect(CardModel cm) {
        EffectController ec = this.levelUpEffect.GetComponent<EffectController>();
        int passives = cm.passiveSkillsList.Count;
        if (passives == 1) {
            ec.SetEffectLocalPos(new Vector3(0,0,0), skIcons[passives - 1].transform.parent);
        } else if (passives == 2) {
            ec.SetEffectLocalPos(new Vector3(0, 0, 0), skIcons[passives - 1].transform.parent);
        } else if (passives == 3) {
            ec.SetEffectLocalPos(new Vector3(0, 0, 0), skIcons[passives - 1].transform.parent);
        } else if (passives == 4) {
            ec.SetEffectLocalPos(new Vector3(0, 0, 0), skIcons[passives - 1].transform.parent);
        }
        ec.Play(true);
    }
    //displays
    private void SuccessTips() {
        AlertManager.ShowMini(Strings._(Strings.RebirthSuccess, true));
    }

    public GameObject goExpend;
    public GameObject materialCardAnchor;
    public Transform materialFrameAnchor;

    private void SetLabelExpend(int expend) {
        this.goExpend.SetActive(true);
        // "#" in the localized cost text becomes the amount, and the cost area is made visible.
        this.costSoul.text = Strings._(Strings.RebirthDan, true).Replace("#", expend.ToString());
    }

    private void OnClickHelp() {
        HelpCtrl.GetInstance(false, string.Empty, RuleHelpWhichType.RebirthCard, 1.0f, true);
    }

    public GameObject addMaterialCardGo;
    /// <summary>
    /// Once the quick-buy callback fires, the current resource label is refreshed so a new
    /// affordability check uses the new amount.
    /// </summary>
    void OnClickBuyJinJieDan() {
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.JinJieDan, (data, rst) => {
            this.refreshCurrentLabel();
        }, null, true);
    }
}
