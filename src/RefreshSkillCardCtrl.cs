/*
 * Shows a card's passive skills with lock toggles and lets the player refresh the unlocked ones,
 * or restore the last refresh, in a normal or special mode, paying Baoshi and YuanBao.
 * ShowRefreshSkillCard builds the panel and InitInfo fills it. RefreshCardInfo creates or reuses
 * one grid item per passive skill. RefreshCost then reads each active item's lock state into
 * _lstRefreshSkillType and prices the request. The refresh and reset buttons check that list and
 * the costs before RequestRefreshSkill sends it, and the success callback reloads the parent and
 * runs both passes again. RefreshCost must follow RefreshCardInfo, because it uses the YuanBao
 * prices that pass reads from config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class RefreshSkillCardCtrl : MonoBehaviour
{
    private CardModel _currCardModel;
    private CardInfoBehaviour _parentCtrl;
    public GameObject skillGrid;

    private bool _isFirstRefresh = true;
    /// <summary>
    /// Sent as is_first. While true, the reset button refuses to restore. A successful refresh
    /// clears it, and a successful restore or a mode switch sets it again.
    /// </summary>
    private bool _isFirstRequest = true;
    /// <summary>
    /// Records which kind of request is in flight, so the success callback can tell a restore from
    /// a refresh.
    /// </summary>
    private bool _isRestore;
    /// <summary>
    /// Set by the success callback so the next RefreshCardInfo pass flags effects on unlocked
    /// items, and cleared at the end of that pass.
    /// </summary>
    private bool _needEffect;
    /// <summary>
    /// Copied from the card model's pcId by RefreshCardInfo. A zero value blocks both refresh and
    /// reset.
    /// </summary>
    private int cardId;

    /// <summary>
    /// The YuanBao price per locked skill in normal and in special mode, and the extra YuanBao per
    /// refreshed skill in special mode. All three are reread from config by each RefreshCardInfo
    /// pass.
    /// </summary>
    private int lockYuanbao;
    
    private int lockYuanBao_Special;

    private int special_yuanBao_cost;

    /// <summary>
    /// Totals from the last RefreshCost. The click handlers compare them with the role's balances.
    /// </summary>
    private int _yuanbaoCost;
    private int _baoshiCost;

    public GameObject expendIconAnchor1;
    public GameObject expendIconAnchor2;
    public GameObject curIconAnchor;

    public UILabel totalBaoshi;
    public UILabel costBaoshi;
    public UILabel costYuanBao;

    public UILabel[] labels;

    public GameObject btnRefresh;
    public GameObject btnRevert;

    public UILabel btnRefreshLabel;
    public UILabel skillPartTitle;
    public UILabel btnSwitchTypeLabel;

    public Transform costBaoshiGo;
    public Transform costYuanBaoGo;

    
    //刷羽化技能的类型  刷普通技能  刷特殊技能
    private enum CurrRefreshType
    {
        Nomal,
        Special
    }
    private CurrRefreshType _currRefreshType = CurrRefreshType.Nomal;

    /// <summary>
    /// One entry per active skill item, in grid child order, rebuilt by every RefreshCost. It fills
    /// the sk1..sk6 request slots and decides the confirmation prompts.
    /// </summary>
    private List<StRequesetRefreshSk> _lstRefreshSkillType = new List<StRequesetRefreshSk>();
    
    void Start()
    {
        // Each label takes the string at its own index, so Strings.RefreshSkillCard needs at least
        // as many entries as labels.
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text = Strings.RefreshSkillCard[i].ToLocalizationString();    
        }
        
        int roleLv = RoleData.Own().Lv;
        // Only when the role level equals the unlock level exactly does the guide advance on the
        // refresh button, or stop if that button is missing.
        if (roleLv == LevelOpenSystem.openLv((int)OpenLvType.jueXingSkill))
        {
            if (btnRefresh != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(16, 2, btnRefresh);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        int needAddDepth = Common.GetMaxDepthOfChilds(this.gameObject);
        AwardItemUICtrl.Show(new AwardData(AwardType.Baoshi, -1, 0), curIconAnchor,new Vector3(0,0,0),needAddDepth,0.4f);
        AwardItemUICtrl.Show(new AwardData(AwardType.Baoshi, -1, 0), expendIconAnchor1, Vector3.zero, needAddDepth, 0.4f);
        AwardItemUICtrl.Show(new AwardData(AwardType.Yuanbao, -1, 0), expendIconAnchor2, Vector3.zero, needAddDepth, 0.4f);
    }

    void Update()
    {
    }

    /// <summary>
    /// Loads the panel prefab and attaches it under parentTr at zero offset and unit scale. It
    /// shifts the panel's child depths by addDepth, then initialises the panel for the card.
    /// </summary>
    public static void ShowRefreshSkillCard(CardInfoBehaviour parentCtrl, Transform parentTr, CardModel cm, int addDepth)
    {
        GameObject objRefreshSkillCard =
            Instantiate(Resources.Load("ScenePrefabs/CardInfo/RefreshSkillCard")) as GameObject;

        Transform trRefreshSkillCard = objRefreshSkillCard.transform;
        trRefreshSkillCard.parent = parentTr;
        trRefreshSkillCard.localPosition = Vector3.zero;
        trRefreshSkillCard.localScale = Vector3.one;
        Common.AddDepthOfChilds(objRefreshSkillCard, addDepth);

        RefreshSkillCardCtrl tx = objRefreshSkillCard.GetComponent<RefreshSkillCardCtrl>();
        tx.InitInfo(parentCtrl, cm);
    }

    public void InitInfo(CardInfoBehaviour parentCtrl, CardModel cm)
    {
        this._currCardModel = cm;
        this._parentCtrl = parentCtrl;
        RefreshCardInfo();
        RefreshCost();
        refreshUI();
    }

    private void refreshUI()
    {
        if (_currRefreshType == CurrRefreshType.Nomal)
        {
            skillPartTitle.text = Strings.RefreshSkillNomalTitle.ToLocalizationString();
            btnSwitchTypeLabel.text = Strings.GoToSpecialRefreshSkill.ToLocalizationString();
            btnRefreshLabel.text = Strings.RefreshSkillNomal2.ToLocalizationString();
        }
        else
        {
            skillPartTitle.text = Strings.RefreshSkillSpecialTitle.ToLocalizationString();
            btnSwitchTypeLabel.text = Strings.GoToNomalRefreshSkill.ToLocalizationString();
            btnRefreshLabel.text =Strings.RefreshSkillSpecial.ToLocalizationString(); 
        }
    }
        
    private void OnClickSwitchType()
    {
        if (_currRefreshType == CurrRefreshType.Nomal)
        {
            _currRefreshType = CurrRefreshType.Special;
        }
        else
        {
            _currRefreshType = CurrRefreshType.Nomal;
        }
        refreshUI();
        RefreshCost();
        // A mode switch starts over: the next request goes out as first, and reset has nothing to
        // restore yet.
        _isFirstRequest = true;
    }

    private void OnClickBtnReset()
    {
        if (!LevelOpenSystem.needOpenByLv((int) OpenLvType.jueXingSkill))
        {
            return;
        }

        // True means no refresh has succeeded since opening, the last mode switch or the last
        // restore.
        if (_isFirstRequest)
        {
            AlertManager.ShowMini(Strings.RefreshCardHasResotreToOrigin.ToLocalizationString());
            return;
        }
        
        // _baoshiCost is the per-skill price times the unlocked count, so it is zero when every
        // active item is locked or none is active.
        if (cardId == 0 || _baoshiCost == 0) 
        { 
            AlertManager.ShowMini(Strings.NoPassiveSkillToRestore.ToLocalizationString()); 
            return; 
        }

        bool isContainLockSkill = false;
        for (int i = 0; i < _lstRefreshSkillType.Count; i++)
        {
            if (_lstRefreshSkillType[i].type == RefreshSkillType.Lock)
            {
                isContainLockSkill = true;
                break;
            }
        }
        
        // With any locked skill, the player must confirm first, and the restore runs only from the
        // confirm callback.
        if (isContainLockSkill)
        {
            AlertManager.ShowModal(
                Strings.RestoreRefreshSkillBugHaveLock.ToLocalizationString(),
                delegate
                {
                    RequestRefreshSkill(true);
                },
                "Default",true);
        }
        else
        {
            RequestRefreshSkill(true);
        }
    }

    private void OnClickBtnRefresh()
    {
        if (!LevelOpenSystem.needOpenByLv((int) OpenLvType.jueXingSkill))
        {
            return;
        }

        if (cardId == 0 || _baoshiCost == 0)
        {
            if (_currRefreshType == CurrRefreshType.Nomal)
            {
                AlertManager.ShowMini(Strings.NoPassiveSkillToRefresh.ToLocalizationString());
            }
            else
            {
                AlertManager.ShowMini(Strings.NoSkillToJinglian.ToLocalizationString());    
            }
            return;
        }

        // A Baoshi shortfall only shows a notice. A YuanBao shortfall offers to open the recharge
        // shop instead.
        if (RoleData.Own().Baoshi < _baoshiCost)
        {
            AlertManager.ShowMini(Strings.MoreBaoshiRequired.ToLocalizationString());
            return;
        }

        if (RoleData.Own().YuanBao < _yuanbaoCost)
        {
            AlertManager.ShowModal(Strings.MoreDaobiRequired.ToLocalizationString(),
                delegate
                {
                    Init.GotoShopWithTag(Init.ShopTag.Recharge);
                },
                "Default", true);
            return;
        }

        // Looks for an unlocked skill at level 10, and refreshing such a skill needs confirmation
        // first. Locked level-10 skills don't trigger the prompt.
        bool isMaxLv = false;
        for (int i = 0; i < _lstRefreshSkillType.Count; i++)
        {
            if (_lstRefreshSkillType[i].lv == 10)
            {
                if (_lstRefreshSkillType[i].type == RefreshSkillType.Refresh)
                {
                    isMaxLv = true;
                    break;
                }
            }
        }

        if (isMaxLv)
        {
            AlertManager.ShowModal(
                Strings.MaxLvPskWillRefresh.ToLocalizationString(),
                delegate
                {
                    RequestRefreshSkill(false);
                },
                "Default", true);
        }
        else
        {
            RequestRefreshSkill(false);
        }
    }

    /// <summary>
    /// The flag is kept in _isRestore because the callback receives only the server result.
    /// </summary>
    private void RequestRefreshSkill(bool isRestore)
    {
        _isRestore = isRestore;
        Dictionary<string, object> dicParam = new Dictionary<string, object>();
        
        dicParam.Add("pc_id", cardId);
        dicParam.Add("is_first", _isFirstRequest ? 1 : 0);
        dicParam.Add("is_restore", isRestore ? 1 : 0);
        dicParam.Add("zhujiang_id", 0);
        dicParam.Add("type", (int) _currRefreshType);
        // Always sends exactly six slots: entry i fills sk(i+1), and slots past the list's end are
        // NoneExist. With four active items, sk1 to sk4 carry Lock or Refresh, and sk5 and sk6
        // carry NoneExist.
        for (int i = 0; i < 6; i++)
        {
            if (i < _lstRefreshSkillType.Count)
            {
                dicParam.Add("sk" + (i + 1), (int) _lstRefreshSkillType[i].type);
            }
            else
            {
                dicParam.Add("sk" + (i + 1), (int) RefreshSkillType.NoneExist);
            }
        }
        DataHelper.GetInstance().SendDataAsync((ushort) CommandType.Refinery, (ushort)RefineryIdType.RefinerySk,dicParam, false
            ,OnRefinerySkillSuccess, null);
    }

    /// <summary>
    /// After a restore the next request counts as first again, and after a refresh reset becomes
    /// possible. The parent reloads with the result before this panel flags effects and rebuilds
    /// its items and costs.
    /// </summary>
    public void OnRefinerySkillSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
    {
        if (_isRestore)
        {
            _isFirstRequest = true;
        }
        else
        {
            _isFirstRequest = false;
        }

        _parentCtrl.Reload(dicRst, true);

        _needEffect = true;
        RefreshCardInfo();
        RefreshCost();
    }

    /// <summary>
    /// Binds each passive skill with a non-zero Id to a grid child named passiveItem plus its list
    /// index. The child is created from the SkillItem prefab the first time and reused on later
    /// passes. Skills with Id 0 get no child update.
    /// </summary>
    private void RefreshCardInfo()
    {
        cardId = _currCardModel.pcId;
        lockYuanbao = int.Parse(ConfigSystem.GetInstance().GetParamByKey("skill_lock_yuanbao").ToString());
        lockYuanBao_Special = int.Parse(ConfigSystem.GetInstance().GetParamByKey("skill_lock_yuanbao_special").ToString());
        special_yuanBao_cost =int.Parse(ConfigSystem.GetInstance().GetParamByKey("skill_need_yuanbao_special").ToString());
        
        for (int i = 0; i < _currCardModel.passiveSkillsList.Count; i++)
        {
            PassiveSkillModel psm = _currCardModel.passiveSkillsList[i];
            if (psm.Id == 0)
            {
                continue;
            }

            GameObject goSkillItem;
            PassiveSkillItem skillItemCtrl;
            bool isHad = ObjectManage.ExistObject(skillGrid, "passiveItem" + i);

            if (isHad)
            {
                goSkillItem = Controller.GetChild(skillGrid, "passiveItem" + i);
                skillItemCtrl = goSkillItem.GetComponent<PassiveSkillItem>();
            }
            else
            {
                goSkillItem =
                    Instantiate(Resources.Load("ScenePrefabs/CardInfo/SkillItem")) as GameObject;

                goSkillItem.name = "passiveItem" + i;
                Transform trSkillItem = goSkillItem.transform;
                trSkillItem.parent = skillGrid.transform;
                trSkillItem.localScale = Vector3.one;
                trSkillItem.localPosition = Vector3.zero;

                Common.AddDepthOfChilds(goSkillItem, 500);
                skillItemCtrl = goSkillItem.GetComponent<PassiveSkillItem>();
            }

            // Only the first pass marks items as needing unlock and checks their checkbox. Later
            // passes leave those settings alone.
            if (_isFirstRefresh)
            {
                skillItemCtrl.isNeedUnLock = true;
                skillItemCtrl.cbSkill.isChecked = true;
            }

            goSkillItem.SetActive(true);
            skillItemCtrl.ps = psm;
            // After a successful request, unlocked items play the effect for the current mode and
            // locked items play none.
            if (_needEffect && !skillItemCtrl.isLock)
            {
                if (_currRefreshType == CurrRefreshType.Nomal)
                {
                    skillItemCtrl.isPlayEffect_Nomal = true;
                }
                else
                {
                    skillItemCtrl.isPlayEffect_Special = true;
                }
            }
            skillItemCtrl.isNeedRefresh = true;
        }

        _isFirstRefresh = false;
        _needEffect = false;
        skillGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Counts active items as locked or unlocked, then prices them. Baoshi is the mode's per-skill
    /// price times the unlocked count. YuanBao is the lock price times the locked count, plus, in
    /// special mode, the surcharge times the unlocked count. Example: special mode with 2 locked
    /// and 3 unlocked, lock price 5 and surcharge 20, gives YuanBao 5×2 + 20×3 = 70.
    /// </summary>
    public void RefreshCost(bool isPlayAnim = false)
    {
        int refreshCount = 0; //刷新技能的个数
        int lockCount = 0; //锁定技能的个数
        _lstRefreshSkillType.Clear();
        for (int i = 0; i < skillGrid.transform.childCount; i++)
        {
            GameObject go = skillGrid.transform.GetChild(i).gameObject;
            // Inactive children count neither as locked nor as unlocked and are left out of the
            // request list.
            if (!go.activeSelf)
            {
                continue;
            }
            PassiveSkillItem psItem = go.GetComponent<PassiveSkillItem>();
            if (psItem.isLock)
            {
                lockCount++;
                StRequesetRefreshSk typeLock = new StRequesetRefreshSk();
                typeLock.type = RefreshSkillType.Lock;
                typeLock.lv = psItem.ps.Lv;
                _lstRefreshSkillType.Add(typeLock);
            }
            else
            {
                refreshCount++;
                StRequesetRefreshSk typeRefresh = new StRequesetRefreshSk();
                typeRefresh.type = RefreshSkillType.Refresh;
                typeRefresh.lv = psItem.ps.Lv;
                _lstRefreshSkillType.Add(typeRefresh);
            }
        }
        
        int nomalCost = int.Parse(ConfigSystem.GetInstance().GetParamByKey("skill_need_baoshi").ToString());
        int specialCost = int.Parse(ConfigSystem.GetInstance().GetParamByKey("skill_need_baoshi_special").ToString());
        int costPerBaoshi = _currRefreshType == CurrRefreshType.Nomal ? nomalCost : specialCost;
        
        int yuanbaoCost = _currRefreshType == CurrRefreshType.Nomal ? lockYuanbao : lockYuanBao_Special;
        _yuanbaoCost = yuanbaoCost * lockCount;
        if (_currRefreshType == CurrRefreshType.Special)
        {
            _yuanbaoCost += special_yuanBao_cost*refreshCount;
        }
        _baoshiCost = costPerBaoshi * refreshCount;
        
        refreshTotalBaoShi();
        
        costBaoshi.text = Strings.BaoShi.ToLocalizationString().Replace("#", _baoshiCost.ToString());
        // A cost turns red only when it is non-zero and above the role's balance.
        if (RoleData.Own().Baoshi < _baoshiCost && _baoshiCost != 0)
        {
            costBaoshi.color = Color.red;
        }
        else
        {
            costBaoshi.color = Color.white;
        }

        // Pulses the YuanBao label only when the caller asks for it and a YuanBao cost exists.
        if (_yuanbaoCost > 0 && isPlayAnim)
        {
            scaleBigAnim(costYuanBao.gameObject);
        }

        costYuanBao.text = Strings.YuanBao.ToLocalizationString().Replace("#", _yuanbaoCost.ToString());
        if (RoleData.Own().YuanBao < _yuanbaoCost && _yuanbaoCost != 0)
        {
            costYuanBao.color = Color.red;
        }
        else
        {
            costYuanBao.color = Color.white;
        }
    }

    /// <summary>
    /// A zero-length tween sets the scale to 40 at once, then a 0.1 s tween brings it down to 22.
    /// </summary>
    private void scaleBigAnim(GameObject go)
    {
        TweenScale.Begin(go, 0, new Vector3(40, 40, 1f));
        TweenScale.Begin(go, 0.1f, new Vector3(22, 22, 1f));
    }

    private void refreshTotalBaoShi()
    {
        totalBaoshi.text = Strings.CurrentBaoshi.ToLocalizationString().Replace("#", RoleData.Own().Baoshi.ToString());
    }

    private void OnClickBuyBaoShi()
    {
        // The purchase callback recomputes the costs, which also refreshes the total Baoshi label.
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.BaoShi, delegate(ShortBuyData data, Dictionary<string, object> rst) { RefreshCost(); }, refreshTotalBaoShi);
    }

    private void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, "", 5);
    }
}
