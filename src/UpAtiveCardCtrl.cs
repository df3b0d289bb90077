/*
 * Panel for raising a card's active skill, with two modes switched by one button: normal level-ups
 * whose cost is checked against the player's soul, and juexing steps that move the card to another
 * skill with item costs from card_juexing.json. ShowUpAtiveCard instantiates the prefab and calls
 * Init, which loads that table, builds this card's juexing steps and draws the current mode
 * through refreshUI. Server replies are passed to the parent CardInfoBehaviour through Reload
 * before this panel redraws. After a level-up it also refreshes red-point markers in whichever
 * card group edit scene is open.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class UpAtiveCardCtrl : MonoBehaviour
{
    public GameObject               skillTexGo;

    private CardModel _mCurModel;

    /// <summary>
    /// Cost of the next normal level, set through InitInfo; JudgeSubmit compares it with the
    /// player's Soul, and juexing mode sets it to 0.
    /// </summary>
    private int                     _needBaoshiToUp;
    public UILabel                  curLevelDescribe;
    public UILabel                  nextLevelDescribe;
    public UILabel                  skillLevel;
    public UILabel                  totalBaoshi;
    public UILabel                  skillName;
    public UILabel                  skillCdTime;
    public GameObject               goExpend;
    public UILabel                  costBaoshi;
    public UILabel                  currentSoul;

    /// <summary>
    /// Static labels localised in Awake, each from Strings.UpActiveCard at the same index.
    /// </summary>
    public UILabel[]                UpActiveCard;
    public GameObject expendIconAnchor;

    public GameObject curIconAnchor,curIconAnchorZiHun;

    private CardInfoBehaviour _parentCtrl;
    public GameObject LevelUpEffect;

    public GameObject btnUpToMax;
    public GameObject btnUps;
    public GameObject btnJueXing;//突破按钮
    public UILabel btnJueXingLabel;
    public GameObject btnSwitchType;

    /// <summary>
    /// card_juexing.json keyed by card id string; each value is a list of four-element rows.
    /// </summary>
    Dictionary<string, object> _dicJueXingInfo;
    public GameObject juexingCostAnchor;

    public GameObject juexingUpEffect;

    public GameObject btnAdd;

    public GameObject btnUpOnce;
    public UILabel btnUpToMaxLabel;
    public UILabel skillPartTitle;

    public UILabel btnSwitchTypeLabel;
    public UILabel currLevelName;
    public UILabel nextLevelName;
    void Awake()
    {
        initAwake();
    }

    void initAwake()
    {
        for (int i = 0; i < UpActiveCard.Length; i++)
        {
            UpActiveCard[i].text = Strings._(Strings.UpActiveCard[i]);
        }
        btnJueXingLabel.text = Strings._(Strings.UpAtiveSkillJueXing);
    }

    void Start()
    {
        // The guide step only fires when the player level equals the unlock level of system 12
        // exactly; without the button the guide is interrupted instead.
        int iCurrLv = RoleData.Own().Lv;
        if (iCurrLv == LevelOpenSystem.openLv(12))
        {
            if (btnUpToMax != null)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(5, 2, btnUpToMax, null);
            }
            else
            {
                StoryGuideDialogCtrl.JudgeAndInterruptGuide();
            }
        }
        refreshSoulLabel();


        // Icons are placed at the panel's current maximum child depth; the cost icon sits 45 below
        // it.
        int depth = Common.GetMaxDepthOfChilds(gameObject);
        AwardItemUICtrl.Show(new AwardData(AwardType.Soul, -1, 0), curIconAnchor, Vector3.zero, depth);

        AwardItemUICtrl.Show(new AwardData(AwardType.Violesoul, -1, 0), curIconAnchorZiHun, Vector3.zero, depth);

        AwardItemUICtrl.Show(new AwardData(AwardType.Soul, -1, 0), expendIconAnchor, Vector3.zero, depth - 45, 1, true, "Default", AwardItemType.TypeCost);
      
    }

    void Update()
    {
    }

    void refreshSoulLabel()
    {
        // Normal mode substitutes Soul into the # placeholder; juexing mode appends violesoul
        // after its label.
        if (_currUpAtiveType == CurrUpAtiveType.Nomal)
        {
            currentSoul.text = Strings._(Strings.CurrentSoul).Replace("#", RoleData.Own().Soul.ToString());
        }
        else//紫魂
        {
            currentSoul.text = Strings._(Strings.CurrentViolesoul) + RoleData.Own().violesoul;
        }
    }

    public static void ShowUpAtiveCard(CardInfoBehaviour parentCtrl, Transform parentTr, CardModel cm, int addDepth)
    {
        GameObject panel = (GameObject)GameObject.Instantiate(Resources.Load("ScenePrefabs/CardInfo/UpAtiveCard"));

        Transform trans = panel.transform;
        trans.parent = parentTr;
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;
        Common.AddDepthOfChilds(panel, addDepth);

        UpAtiveCardCtrl cs = panel.GetComponent<UpAtiveCardCtrl>();
        cs.Init(parentCtrl, cm);
    }

    public void Init(CardInfoBehaviour parentCtrl, CardModel cm)
    {
        _parentCtrl = parentCtrl;
        _mCurModel = cm;

        _dicJueXingInfo = DataService.GetData("card_juexing.json") as Dictionary<string, object>;
        _currCardJueXingInfos = getJueXingInfosByCardId();
        refreshUI();
        
    }

    private enum CurrUpAtiveType
    { 
        Nomal = 1,
        JueXing = 2,
    }

    /// <summary>
    /// Starts in normal mode; only OnClickSwitchType changes it, and refreshUI, refreshSoulLabel
    /// and InitInfo all branch on it.
    /// </summary>
    CurrUpAtiveType _currUpAtiveType = CurrUpAtiveType.Nomal;

    void refreshUI()
    {
        if (_currUpAtiveType == CurrUpAtiveType.Nomal)
        {
            btnSwitchTypeLabel.text = Strings._(Strings.GoToJueXingSkill);
            btnUps.SetActive(true);
            btnJueXing.SetActive(false);
            refreshBaseInfo();
        }
        else
        {
            btnSwitchTypeLabel.text = Strings._(Strings.GoToNomalUpSkill);
            btnUps.SetActive(false);
            btnJueXing.SetActive(true);
            refreshJueXingSkillInfo();
        }

        // The switch button only appears for cards with an entry in the juexing table, so other
        // cards stay in normal mode.
        if (_dicJueXingInfo.ContainsKey(_mCurModel.cardId.ToString()))
        {
            btnSwitchType.SetActive(true);

        }
        else {
            btnSwitchType.SetActive(false);
        }
    }

    void OnClickSwitchType()
    {
        // Both branches set the new mode before refreshSoulLabel and refreshUI, which read it to
        // choose what to draw.
        if (_currUpAtiveType == CurrUpAtiveType.Nomal)
        {
            _currUpAtiveType = CurrUpAtiveType.JueXing;
            btnAdd.SetActive(false);
            curIconAnchorZiHun.SetActive(true);
            curIconAnchor.SetActive(false);
            refreshSoulLabel();
        }
        else
        { 
            _currUpAtiveType = CurrUpAtiveType.Nomal;
            curIconAnchorZiHun.SetActive(false);
            curIconAnchor.SetActive(true);
            btnAdd.SetActive(true);
            refreshSoulLabel();
        }
        refreshUI();
    }

    void OnClickJueXing()
    {
        // The card's pcId is sent as a string; a non-empty errmsg is shown as a mini alert and
        // nothing is redrawn.
        DataHelper.GetInstance().RequestCommon(CommonReqType.CardJueXing, false, "" + _mCurModel.pcId
            , (m, s, rst) =>
        {
            string errMsg;
            errMsg = rst["errmsg"].ToString();
            if (string.IsNullOrEmpty(errMsg))
            {
                juexingUpEffect.GetComponent<EffectController>().Play(false);
                // The parent reloads from the reply before the soul label and juexing info are
                // redrawn.
                _parentCtrl.Reload(rst, true);
                refreshSoulLabel();
                refreshJueXingSkillInfo();
            }
            else
            {
                AlertManager.ShowMini(errMsg);
                return;
            }
           
        });
    }

    void refreshBaseInfo()
    {
        // Stats include the card group's bonuses, so the descriptions and the cooldown reduction
        // depend on the group the parent reports.
        CardGroupModel gm = _parentCtrl.GetGroupForThisCard();

        CardModel cm = _mCurModel;
        SkillInfo skInfoCurrent = SkillSystem.GetInstance().querySkill(cm.active_skill, cm.active_skill_lv);
        SkillInfo skInfoNext = SkillSystem.GetInstance().querySkill(cm.active_skill, cm.active_skill_lv + 1);

        // Needs the current skill level to exist and either a next level or the current level to
        // be the cap; otherwise it only logs.
        if (skInfoCurrent != null && (skInfoNext != null || skInfoCurrent.Lv == Common.GetMaxActiveSkillLv()))
        {
            string skillImg = skInfoCurrent.skBase.sIcon + ".jpg";
            string skillName = skInfoCurrent.skBase.Name;

            string currAttr;
            string nextAttr;
            string nextName;
            string skillNameWithoutLv = skInfoCurrent.skBase.NameWithoutLv;

            string skillLv = "" + skInfoCurrent.skBase.Lv;
            int hpWithGfs = cm.GetHpWithGroup(gm);
            int forceWithGfs = cm.GetForceWithGroup(gm);
            int intellWithGfs = cm.GetIntellWithGroup(gm);

            currAttr = SkillSystem.CompoundSkillDescription(cm.name, hpWithGfs, forceWithGfs, intellWithGfs, skInfoCurrent);

            // Below the cap the next level is known to exist from the check above; at the cap the
            // next name and description stay blank.
            if (skInfoCurrent.Lv < Common.GetMaxActiveSkillLv())
            {
                nextName = skInfoNext.skBase.Name;
                nextAttr = SkillSystem.CompoundSkillDescription(cm.name, hpWithGfs, forceWithGfs, intellWithGfs, skInfoNext);
            }
            else
            {
                nextName = string.Empty;
                nextAttr = string.Empty;
            }
            // Cost of one level from the current skill level; JudgeSubmit uses it even for the
            // to-max request.
            int needBaoshiToUp = cm.CalculateUpSkExpend(cm.active_skill_lv, cm.active_skill_lv + 1);

            string coolDown = string.Empty;
            string cooldownGroupSubCd = string.Empty;

            float cooldownSubRate = cm.GetSubCd(gm);
            string cooldownTitle = Strings._(Strings.SkillCd);//冷却时间:#秒

            // A negative MaxCoolDownTime selects the interval label; Mathf.Abs shows its magnitude
            // either way, e.g. -8 shows as 8.
            if (skInfoCurrent.skBase.MaxCoolDownTime < 0)
            {
                cooldownTitle = Strings._(Strings.SkillCdTitle2);//"释放间隔：#"
            }

            if (cooldownSubRate > 0)
            {
                // e.g. cooldownSubRate 0.125 gives (-12.5%), so a cooldown of 10 shows as
                // [00FF00]10(-12.5%)[-] in green.
                cooldownGroupSubCd = "(-" + (cooldownSubRate * 100).ToString("#0.0") + "%)";
                coolDown = cooldownTitle.Replace("#", "[00FF00]" + Mathf.Abs(skInfoCurrent.skBase.MaxCoolDownTime) + cooldownGroupSubCd + "[-]" );
            }
            else
            {
                coolDown = cooldownTitle.Replace("#", Mathf.Abs(skInfoCurrent.skBase.MaxCoolDownTime).ToString());
            }

            // The cooldown label is written one frame later by delayRefreshLabel.
            StartCoroutine(delayRefreshLabel(coolDown));

            string titleCurrLv = Strings._(Strings.Effect);
            string titleNextLv = Strings._(Strings.NextLevel);
            InitInfo(skillImg, skillName, currAttr, nextName, nextAttr, skillLv, needBaoshiToUp, RoleData.Own().Baoshi,skillNameWithoutLv,titleCurrLv,titleNextLv);
        }
        else
        {
            Debug.LogError("error! sk == null");
        }
    }
    /// <summary>
    /// Highest step number seen for this card; juexing mode treats any count at or above it as
    /// fully upgraded.
    /// </summary>
    int _maxJueXingTime = 0;
    /// <summary>
    /// Maps step number to JueXingInfoData for the current card. Each row is read as p1, step, p3
    /// and a cost string, keyed by the step in the second column, so a later row with the same step
    /// replaces an earlier one. Rows of other lengths are logged and skipped, and a card missing
    /// from the table yields an empty dictionary.
    /// </summary>
    Dictionary<int, JueXingInfoData> getJueXingInfosByCardId()
    {
        Dictionary<int, JueXingInfoData> dicRst = new Dictionary<int, JueXingInfoData>();
        if (_dicJueXingInfo.ContainsKey(_mCurModel.cardId.ToString()))
        {
            List<object> lst = _dicJueXingInfo[_mCurModel.cardId.ToString()] as List<object>;
            for (int j = 0; j < lst.Count; j++)
            {
                List<object> k1 = lst[j] as List<object>;

                if (k1.Count == 4)
                {
                    for (int i = 0; i < k1.Count; i++)
                    {
                        int p1 = int.Parse(k1[0].ToString());
                        int p2 = int.Parse(k1[1].ToString());
                        int p3 = int.Parse(k1[2].ToString());

                        List<AwardData> lstA = AwardSystem.PreviewAwardsByNetString(k1[3].ToString());
                        JueXingInfoData jueXingData = new JueXingInfoData(_mCurModel.cardId, p1, p2, p3, lstA);
                        dicRst[p2] = jueXingData;
                        if (p2 > _maxJueXingTime)
                        {
                            _maxJueXingTime = p2;
                        }
                    }
                }
                else
                {
                    Debug.LogError("err : count 错误 : " + k1.Count);
                }
            }
        }
        else
        {
            //静默忽略，可能配置有缺失
        }
        return dicRst;
    }

    Dictionary<int, JueXingInfoData> _currCardJueXingInfos;

    void refreshJueXingSkillInfo()
    {
        CardGroupModel gm = _parentCtrl.GetGroupForThisCard();

        CardModel cm = _mCurModel;

        SkillInfo skInfoCurrent = SkillSystem.GetInstance().querySkill(cm.active_skill, cm.active_skill_lv);

        // The next step is juexingTimes + 1, e.g. a card with 2 steps done looks up step 3 and
        // queries that step's skill id at the current skill level.
        int currJueXingTimes = cm.juexingTimes;
        SkillInfo skInfoNext = null;
        List<AwardData> jueXingCost = null;
        if (_currCardJueXingInfos.ContainsKey(currJueXingTimes + 1))
        {
            skInfoNext = SkillSystem.GetInstance().querySkill(_currCardJueXingInfos[currJueXingTimes + 1].currJueXingSkillId, cm.active_skill_lv);
            jueXingCost = _currCardJueXingInfos[currJueXingTimes + 1].jueXingCost;
        }
        // Draws when the next step exists or the card has reached _maxJueXingTime; at the top step
        // the next fields are blank and the cost stays null, so no cost grid is shown.
        if (skInfoCurrent != null && ( skInfoNext != null || currJueXingTimes >= _maxJueXingTime))
        {
            string skillImg = skInfoCurrent.skBase.sIcon + ".jpg";
            string skillName = skInfoCurrent.skBase.Name;
            string skillNameWithoutLv = skInfoCurrent.skBase.NameWithoutLv;

            string currAttr;
            string nextAttr;
            string nextName;

            string skillLv = "" + skInfoCurrent.skBase.Lv;
            int hpWithGfs = cm.GetHpWithGroup(gm);
            int forceWithGfs = cm.GetForceWithGroup(gm);
            int intellWithGfs = cm.GetIntellWithGroup(gm);

            currAttr = SkillSystem.CompoundSkillDescription(cm.name, hpWithGfs, forceWithGfs, intellWithGfs, skInfoCurrent);

            if (skInfoNext != null)
            {
                nextName = skInfoNext.skBase.Name;
                nextAttr = SkillSystem.CompoundSkillDescription(cm.name, hpWithGfs, forceWithGfs, intellWithGfs, skInfoNext);
            }
            else
            {
                nextName = string.Empty;
                nextAttr = string.Empty;
            }
            string coolDown = string.Empty;
            string cooldownGroupSubCd = string.Empty;
            
            float cooldownSubRate = cm.GetSubCd(gm);
            string cooldownTitle = Strings._(Strings.SkillCd);//冷却时间:#秒

            if (skInfoCurrent.skBase.MaxCoolDownTime < 0)
            {
                cooldownTitle = Strings._(Strings.SkillCdTitle2);//"释放间隔：#"
            }

            if (cooldownSubRate > 0)
            {
                cooldownGroupSubCd = "(-" + (cooldownSubRate * 100).ToString("#0.0") + "%)";
                coolDown = cooldownTitle.Replace("#", "[00FF00]" + Mathf.Abs(skInfoCurrent.skBase.MaxCoolDownTime) + cooldownGroupSubCd + "[-]");
            }
            else
            {
                coolDown = cooldownTitle.Replace("#", Mathf.Abs(skInfoCurrent.skBase.MaxCoolDownTime).ToString());
            }

            StartCoroutine(delayRefreshLabel(coolDown));

            string currLevelName = skInfoCurrent.skBase.NameWithoutLv;
            string nextLevelName = skInfoNext == null ? string.Empty : skInfoNext.skBase.NameWithoutLv;

            // Passes 0 as the level cost, so _needBaoshiToUp is 0 in this mode; the section titles
            // here are the skill names without level.
            InitInfo(skillImg, skillName, currAttr, nextName, nextAttr, skillLv, 0, RoleData.Own().Baoshi, skillNameWithoutLv, currLevelName, nextLevelName,jueXingCost);
        }
        else
        {
            Debug.LogError("error! sk == null");
        }
    }

    IEnumerator delayRefreshLabel(string text)
    {
        // yield return 0 waits one frame before the text is written.
        yield return 0;
        skillCdTime.text = text;
    }

    /// <summary>
    /// Writes the labels shared by both modes; the old juexing cost grid is cleared on each call
    /// before a new one may be added.
    /// </summary>
    void InitInfo(string skillImg, string curName, string curDesc, string nextName, string nextDesc, string skLv, int needBaoshiToUp, int totBaoshi,string skName,string currLevelTitle, string nextLevelTitle,List<AwardData> costJueXing = null)
    {
        TextureLoader.BeginLoad(skillTexGo, "SkillIcons/" + skillImg, true);
        _needBaoshiToUp = needBaoshiToUp;
        curLevelDescribe.text = curDesc;
        nextLevelDescribe.text = nextDesc;
        skillLevel.text = skLv;
        skillName.text = skName;
        currLevelName.text = currLevelTitle;
        nextLevelName.text = nextLevelTitle;
        Common.ClearAllOldContents(juexingCostAnchor.transform, false);
        if (_currUpAtiveType == CurrUpAtiveType.Nomal)
        {
            goExpend.SetActive(true);
            costBaoshi.text = _needBaoshiToUp.ToString();
        }
        else
        {
            goExpend.SetActive(false);
            if (costJueXing != null)
            {
                int depth = Common.GetMaxDepthOfChilds(gameObject);
                // Costs are laid out three per row, 45 below the panel's maximum depth like the
                // soul cost icon.
                AwardItemUICtrl.ShowGrid(costJueXing, juexingCostAnchor, 3, 120, 50, depth - 45, 1, true, "Default", AwardItemType.TypeCost);
            }
        }       
    }

    void OnClickUpOnce()
    {
        // 需求-支持半开放 2014-2-10
        if (!LevelOpenSystem.needOpenByLv(12, true))
        {
            return;
        }

        if (JudgeSubmit())
        {
            RequestUpAtiveCard(_mCurModel.pcId, false);
        }
    }

    void OnClickUpToMax()
    {
        // 需求-支持半开放 2014-2-10
        if (!LevelOpenSystem.needOpenByLv(12, true))
        {
            return;
        }

        if (JudgeSubmit())
        {
            RequestUpAtiveCard(_mCurModel.pcId, true);
        }
    }

    /// <summary>
    /// Checks in order that a model exists, that the skill level is below develop_level and that
    /// Soul covers _needBaoshiToUp; only the last failure opens a modal leading to OnClickBuySoul.
    /// </summary>
    public bool JudgeSubmit()
    {
        if (_mCurModel == null)
        {
            Debug.LogError("null");
            return false;
        }

        // develop_level caps the skill level; at or above it the request is refused.
        if (_mCurModel.active_skill_lv >= _mCurModel.develop_level)
        {
            AlertManager.ShowMini(Strings._(Strings.SkillMaxLevel));
            return false;
        }

        int soul = RoleData.Own().Soul;
        if (soul < _needBaoshiToUp)
        {
            AlertManager.ShowModal(Strings._(Strings.ResourceLessTip), OnClickBuySoul);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sends module 3, command 313 with the active-skill develop type and is_to_max as 1 or 0; no
    /// failure callback is given.
    /// </summary>
    public void RequestUpAtiveCard(int pcid, bool isToMax)
    {
        Dictionary<string, object> ht = new Dictionary<string, object>();
        ht.Add("pc_id", pcid);
        ht.Add("is_to_max", isToMax ? 1 : 0);
        ht.Add("develop_type", (int)DevelopType.ActiveSkill);
        ht.Add("zhujiang_id", 0);
        DataHelper.GetInstance().SendDataAsync((ushort)3, (ushort)313, ht, false, OnUpAtiveCardSuccess, null);
    }

    public void OnUpAtiveCardSuccess(ushort m, ushort s, Dictionary<string, object> dicRst)
    {
        // The parent reloads from the reply before this panel redraws its soul label and
        // normal-mode info.
        _parentCtrl.Reload(dicRst, true);
        
        refreshSoulLabel();
        refreshBaseInfo();
        LevelUpEffect.GetComponent<EffectController>().Play(true);

        //红点
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
        {
            // Every slot holding this card's pcId gets its red point recomputed; the loop checks
            // all slots instead of stopping at the first match.
            GameObject gObject = ObjectManage.GetMarkObject("CardGroup");
            if (gObject != null)
            {
                CardGroupModel g = CardSystem.GetInstance().CurrentCardList;
                LoadCardGroup lgCtrl = gObject.GetComponent<LoadCardGroup>();
                CardModel[] c = g.cm;
                for (int i = 0; i < c.Length; i++)
                {
                    if (c[i] != null && c[i].pcId == _mCurModel.pcId)
                    {
                        lgCtrl.RefreshRedPoint(i, false, c[i]);
                    }
                }
            }
        }
        else if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
        {
            // In this scene the group is only refreshed when isYuanjunView is false.
            bool isShowYuanjun = ShiLiCardGroupEditCtrl.inst.isYuanjunView;
            if (!isShowYuanjun)
            {
                GameObject goLoadCardGroup = ObjectManage.GetMarkObject("ShiliCardGroup");
                if (goLoadCardGroup != null)
                {
                    ShiLiLoadCardGroupCtrl ctrl = goLoadCardGroup.GetComponent<ShiLiLoadCardGroupCtrl>();
                    ctrl.RefreshRedPointAfterGrowCard(_mCurModel);
                }
            }
        }
        else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
        {
            GameObject goLoadCardGroup = ObjectManage.GetMarkObject("KuaFuCardGroup");
            if (goLoadCardGroup != null)
            {
                KuaFuLoadCardGroupCtrl ctrl = goLoadCardGroup.GetComponent<KuaFuLoadCardGroupCtrl>();
                ctrl.RefreshRedPointAfterGrowCard(_mCurModel);
            }
            Debug.LogError("跨服相关：TOCHECK");
        }
        // The parent's own red points are refreshed in every scene, after any scene-specific
        // refresh.
        _parentCtrl.RefreshRedPoints();
    }

    void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, (int)HelpCtrl.SYSTEM_TYPE.CARD_ACTIVE_SKILL_UP);
    }


    void OnClickBuySoul()
    {
        // After a shortcut purchase only the soul label is redrawn; the level cost does not
        // change.
        ShortcutBuyCtrl.ShortcutBuy(ShortBuyType.Soul, (ShortBuyData data, Dictionary<string, object> rst) => { refreshSoulLabel(); });
    }
}
