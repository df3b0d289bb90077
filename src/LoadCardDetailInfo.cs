/*
 * Builds two kinds of card UI. The first is a detail panel for one card, instantiated from a
 * prefab by ShowCardDetail, showing the story, talent text by card kind, the active skill with its
 * cooldown, four passive skill slots, an optional equipment row and a yuanfen list. ShowCardDetail
 * calls InitWithCardModel before InitYuanfenAndEquipUi, and refreshEquip depends on the group
 * stored by the first call. LoadCardGrid lays lists of cards out on an anchor in rows of xCount,
 * centres them and can animate them in with coroutines. ShowSimpleCardGrid is a lighter layout for
 * at most five cards without centring.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//以下是显示卡牌具体数值
public class LoadCardDetailInfo : Controller
{
	public const int kPassiveSkillNumber = 6;
	private CardModel cm;
    public UILabel storyTitle;
    public UILabel Story;
    public UILabel Talent;
    public UILabel ActiveSkillName;
    public UILabel ActiveSkillDescription;
    public UILabel ativeSkillCd;
    public GameObject ativeSkillTexture;
    public List<GameObject> passiveSkillGo;
    public UILabel PassiveSkill;
    public UILabel ActiveSkill;
    public UILabel equipMentTitle;// 装备栏的"装备"文字

    public UIGrid equipGrid;// 装备格子
    public GameObject equipGo;// 装备内容
    public GameObject yuanfenAnchor;// 缘分内容的位置

    public GameObject downContents;// 下半部分内容：传说故事+卡牌天生，主动技能+被动技能+装备 = 0和已的缘分，由于要随着装备内容上下平移，所以放在一个节点下方
    
    /// <summary>
    /// Set by InitWithCardModel; refreshEquip reads it to fetch the card's equipment and draws
    /// nothing while it is null, so InitWithCardModel must run before InitYuanfenAndEquipUi.
    /// </summary>
    CardGroupModel _currGroup;

	#region equip

	/// <summary>
	/// Number of equipment slots refreshEquip fills; the 4 here is replaced by
	/// DataDef.kMaxEquipCount in InitWithCardModel.
	/// </summary>
	private int maxEquipCount = 4;
    /// <summary>
    /// Stored before refreshEquip runs, because each empty equipment slot is handed this
    /// controller.
    /// </summary>
    CardInfoBehaviour _parentCtrl;

	#endregion

	/// <summary>
	/// Fills the localized section titles and the story, then the talent line by broad card kind.
	/// Kinds other than Archer, Knight and Foot leave Talent with whatever text the prefab has. It
	/// finishes with the passive skills, then the active skill.
	/// </summary>
	private void InitWithCardModel(CardGroupModel group, CardModel cm) {
        
		_currGroup = group;
		maxEquipCount = DataDef.kMaxEquipCount;

        storyTitle.text = Strings._(Strings.StoryTitle);
        PassiveSkill.text = Strings._(Strings.PassiveSkill);
        ActiveSkill.text = Strings._(Strings.ActiveSkill);
        equipMentTitle.text = Strings._(Strings.EquipMent);

		Story.text = cm.describe;
		switch (cm.GetKindBig()) {
		case CardKindBig.Archer:
			Talent.text = Strings._ (Strings.ArcherTalent);
			break;
		case CardKindBig.Knight:
			Talent.text = Strings._ (Strings.KnightTalent);
			break;
		case CardKindBig.Foot:
			Talent.text = Strings._ (Strings.FootmanTalent);
			break;
		default:
			break;
		}
		SetpassiveSkillInfo(cm);
        SetActiveSkillInfo(group, cm);

	}

    // 缘分下的详情页
    public static void ShowCardDetail(CardInfoBehaviour parentCtrl, CardGroupModel group, Transform parentTr, CardModel cm, int addDepth, bool isShowEquip = false, bool isShowEquipDevelopbtn = false)
    {
        // The prefab is parented and reset to local zero and unit scale, so it sits at the
        // parent's origin regardless of where it was instantiated.
        GameObject cardDetailGo = GameObject.Instantiate(Resources.Load("ScenePrefabs/CardInfo/CardDetails")) as GameObject;
        Transform tr = cardDetailGo.transform;
        tr.parent = parentTr;
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;

        // Shifts the depth of the widgets already in the prefab; equipment items and yuanfen rows
        // created later receive addDepth through their own Show calls.
        Common.AddDepthOfChilds(cardDetailGo, addDepth);

        // The component may sit on a child of the prefab root, hence the search through children.
        var loadCardDetailInfo = cardDetailGo.GetComponentInChildren<global::LoadCardDetailInfo>();
        // Order matters: InitYuanfenAndEquipUi reaches refreshEquip, which needs the _currGroup
        // set here.
        loadCardDetailInfo.InitWithCardModel(group, cm);
        loadCardDetailInfo.InitYuanfenAndEquipUi(parentCtrl, cm, isShowEquip, addDepth, isShowEquipDevelopbtn);

    }

    /// <summary>
    /// Computes how far the lower content block must slide down to make room for the equipment row
    /// and the yuanfen list, then fills both.
    /// </summary>
    void InitYuanfenAndEquipUi(CardInfoBehaviour parentCtrl, CardModel cm, bool isShowEquip, int addDepth, bool isShowEquipDevelopbtn = false)
    {
        _parentCtrl = parentCtrl;
        var yuanfenDict = cm.GetYuanfens();
        
        var yuanfenCount = yuanfenDict.Count;
        Vector3 originPos = downContents.transform.localPosition;
        float desLineCount = 0;

        // 策划说不需要装备功能，弄不出来
        if (LevelOpenSystem.openLv(42) == 0)
        {
            // The caller's isShowEquip is overridden whenever this level check returns 0.
            isShowEquip = false;
        }

        if (isShowEquip)
        {
            // The equipment row takes 132 units; the yuanfen anchor moves down by the same amount
            // so the list starts below the row.
            desLineCount += 132f;
            equipGo.SetActive(true);
            var mid = yuanfenAnchor.transform;
            var pos = mid.localPosition;
            mid.localPosition = new Vector3(pos.x, pos.y - 132f, pos.z);
                
                refreshEquip(cm, addDepth, isShowEquipDevelopbtn);
        }
        else
        {
            equipGo.SetActive(false);
        }
        if (yuanfenCount > 0)
        {
            // For example, 3 yuanfen add 70 + 3 * 65 = 265, giving 397 in total when equipment is
            // also shown.
            desLineCount += 70 + yuanfenCount * 65;
        }
        // The shift is relative to the current position, so running this method twice on the same
        // panel would move the block twice.
        downContents.transform.localPosition = new Vector3(originPos.x, originPos.y - desLineCount, originPos.z);

        // The layout shift is already applied, so with no yuanfen only the list creation is
        // skipped.
        if (yuanfenCount <= 0)
        {
            Debug.Log("没有缘分");
            return;
        }

        List<string> yuanfenDes = new List<string>();
        foreach (var kv in yuanfenDict)
        {
            // Descriptions are collected in the dictionary's enumeration order.
            yuanfenDes.Add(kv.Value.GetDesc(null));
        }
        YuanfenContentCtrl.Show(yuanfenAnchor.transform, yuanfenDes, addDepth);
    }

    // 刷新装备
    void refreshEquip(CardModel cm, int addDepth, bool isShowEquipDevelopbtn = false)
    {
        // Without a group there is no equipment source, so not even empty slots are created.
        if (_currGroup == null)
        {
            return;
        }      

        EquipModel[] equipModelList = _currGroup.GetEquips(cm.pcId);

        if (equipModelList == null)
        {
            // With no equipment, an all-null array makes every slot show the empty placeholder; a
            // returned array must hold at least maxEquipCount entries, since every index up to
            // maxEquipCount - 1 is read.
            equipModelList = new EquipModel[maxEquipCount];
        }

        var gridTr = equipGrid.transform;
        for (int i = 0; i < maxEquipCount; i++)
        {
            EquipModel model = equipModelList[i];
            if (model != null)
            {
                var itemCtrl = EquipItemCtrl.Show(model, gridTr, (Vector3.zero), 0.8f, 10 + addDepth, true, isShowEquipDevelopbtn);
                // The "#0000" format zero-pads the index, e.g. slot 2 becomes "item0002", so the
                // names sort in slot order.
                itemCtrl.name = "item" + i.ToString("#0000");
            }
            else
            {
                EquipItem_nullCtrl.Show(gridTr, _parentCtrl, cm, 10 + addDepth, i);
            }
            // Only flags the grid; it lays the items out on its next update.
            equipGrid.repositionNow = true;
        }
        
    }

    //缘分中定位按钮的说明信息
    void ClickLocateInfo()
    {
        HelpCtrl.GetInstance(true, "ScenePrefabs/CardInfo/LocateTipInDetail", -1, 1, true);
    }
    //设置主动技能
    void SetActiveSkillInfo(CardGroupModel group, CardModel cm)
    {
        // The skill is looked up by id and level; if none is found, every active-skill widget
        // keeps its prefab content.
        SkillInfo activeSkill = SkillSystem.GetInstance().querySkill(cm.active_skill, cm.active_skill_lv);
        if (activeSkill != null)
        {
            ActiveSkillName.text = activeSkill.skBase.Name;
            int hp = cm.GetHpWithGroup(group);
            int force = cm.GetForceWithGroup(group);
            int wis = cm.GetIntellWithGroup(group);
            // Stats include the group's bonuses, so the same card can show different numbers in
            // different groups.
            ActiveSkillDescription.text = SkillSystem.CompoundSkillDescription(cm.name, hp, force, wis, activeSkill);
            TextureLoader.BeginLoad(ativeSkillTexture, "SkillIcons/" + activeSkill.skBase.sIcon + ".jpg", true);
            string subCdString = string.Empty;
            float subCd = cm.GetSubCd(group);

            string skillCd = Strings._(Strings.SkillCd);
            // A negative MaxCoolDownTime selects the second template; Mathf.Abs below then shows
            // only its magnitude.
            if (activeSkill.skBase.MaxCoolDownTime < 0)
            {
                skillCd = Strings._(Strings.SkillCdTitle2);
            }

            if (subCd > 0)
            {
                // subCd is a fraction: 0.15 gives "(-15.0%)". With a cooldown of 10, "#" becomes
                // "[00FF00]10(-15.0%)[-]", with the number and reduction coloured green.
                subCdString = "(-" + (subCd * 100f).ToString("#0.0") + "%)";

                ativeSkillCd.text = skillCd.
                                        Replace("#", "[00FF00]" + Mathf.Abs(activeSkill.skBase.MaxCoolDownTime) + subCdString + "[-]");
            }
            else
            {
                ativeSkillCd.text = skillCd.
                            Replace("#", Mathf.Abs(activeSkill.skBase.MaxCoolDownTime).ToString());
            }
        }
    }
    //设置被动技能
    void SetpassiveSkillInfo(CardModel cm)
    {
        // Always four slots, named Skill1 to Skill4 under the passive grid, and each is made
        // visible first.
        int length = 4;
        for (int i = 0; i < length; i++)
        {
            GameObject skillBaseTemp = GetChild(downContents, "passiveSkill/passiveskills/grid/Skill" + (i + 1));
            
            skillBaseTemp.SetActive(true);

            // A listed skill with Id 0 keeps the slot's prefab text and icon.
            if (i < cm.passiveSkillsList.Count && cm.passiveSkillsList[i].Id == 0)
            {
                continue;
            }

            if (i < cm.passiveSkillsList.Count)
            {
                SetText(skillBaseTemp, "Tag", cm.passiveSkillsList[i].BaseModel.Name);
                SetText(skillBaseTemp, "Value", cm.passiveSkillsList[i].Describe);
                // passiveSkillGo must hold at least as many entries as there are listed skills, up
                // to four.
                TextureLoader.BeginLoad(passiveSkillGo[i], "SkillIcons/" + cm.passiveSkillsList[i].BaseModel.sIcon + ".jpg", true);
            }
            else
            {
                // Slots beyond the list show the unlock hint with the slot number: the third slot
                // (i = 2) replaces "#" with "3".
                SetText(skillBaseTemp, "Value", Strings._(Strings.UnLockWhenRebirth).Replace("#", (i + 1).ToString()));
                SetText(skillBaseTemp, "Tag", string.Empty);
            }
        }
    }

    void OnClickHelp()
    {
    	HelpCtrl.GetInstance(false, string.Empty, 1);
    }
}

/// <summary>
/// 一般情况下，要动态加载多张卡牌，可以调用这里统一控制
/// </summary>
public class LoadCardGrid : MonoBehaviour
{

    /// <summary>
    /// Filled by ShowGridCard in row-major order, and reordered in place by delayShowCards.
    /// </summary>
    public List<GameObject> cardList = new List<GameObject>();//用于存起创建的卡牌
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Overload that never plays the appearance effect and discards the returned grid.
    /// </summary>
    public static void ShowGridCard(CardGroupModel group, List<CardModel> cms,
        GameObject anchor, float scale, int depth,
        int xCount = 5, int interX = 200, int interY = 70, bool isNeedShowBtn = false, bool canBeClickOrNot = true, string cardLayer = "Default")
    {
        ShowGridCard(group,
            cms, anchor, scale, depth,
            xCount, interX, interY, isNeedShowBtn, canBeClickOrNot, false, cardLayer);
    }
    public static LoadCardGrid ShowGridCard(CardGroupModel group, List<CardModel> cms,
		GameObject anchor, float scale, int depth,
		int xCount, int interX, int interY, bool isNeedShowBtn, bool canBeClickOrNot,
        bool isPlayEffect, string cardLayer = "Default", bool isShowEquipInDetail = false)
    {
        LoadCardGrid grid = null;
        // If cms is empty the lambda returns before touching the anchor, and the method returns
        // null.
        Common.SafeCall(() =>
        {
            if (cms.Count == 0)
            {
                return;
            }
            Vector2 border = LoadCard.border;
            grid = anchor.GetComponent<LoadCardGrid>();
            if (grid == null)
            {
                grid = anchor.AddComponent<LoadCardGrid>();
            }
            // The old list and the anchor's children are cleared, so a repeated call replaces the
            // grid instead of adding to it.
            grid.cardList.Clear();
            Common.ClearAllOldContents(anchor.transform, false, new string[0]);
            List<LoadCardBase> scriptsToPass = new List<LoadCardBase>();
            for (int i = 0; i < Mathf.CeilToInt(cms.Count / (float)xCount); ++i)
            {
                for (int j = 0; j < xCount; ++j)
                {
                    // The card centre is offset by half a card border; columns go right and rows
                    // go down. For example, i = 1, j = 2 with interX 200 and interY 70 gives
                    // (border.x/2 + 400, -(border.y/2 + 70)).
                    Vector3 offset = new Vector3(border.x / 2 + interX * j, 0, 0)
                        - new Vector3(0, border.y / 2 + interY * i, 0);
                    if (xCount * i + j < cms.Count)
                    {
                        var cm = cms[xCount * i + j];
                        var cardGo = LoadCard.ShowCard(group, cm, anchor, offset, 1, depth,
                            isNeedShowBtn, canBeClickOrNot, false, null, true, cardLayer, isShowEquipInDetail);
                        grid.cardList.Add(cardGo);

                        ClickCardBehaviour clickCardScript = cardGo.GetComponent<ClickCardBehaviour>();
                        if (clickCardScript)
                        {
                            LoadCardBase loadbaseScript = cardGo.GetComponent<LoadCardBase>();
                            scriptsToPass.Add(loadbaseScript);
                            // The same list instance goes to every clickable card while it is
                            // still growing.
                            clickCardScript.willShowInfoWithScripts(scriptsToPass);
                        }
                        else
                        {
                            Debug.Log("cant get component ClickCardBehaViour");
                        }


                    }
                }
            }
            //中心归位置
            int lastLineCardCount = cms.Count < xCount ? cms.Count : xCount;
            int lineCount = Mathf.CeilToInt(cms.Count / (float)xCount);
            // The width uses the widest row, min(count, xCount). For example, 7 cards with xCount
            // 5 give xLength = border.x + 800 and yLength = border.y + 70; shifting every card by
            // (-xLength/2, yLength/2) centres the block on the anchor.
            float xLength = border.x + (lastLineCardCount - 1) * interX;
            float yLength = border.y + (lineCount - 1) * interY;
            for (int i = 0; i < grid.cardList.Count; ++i)
            {
                var localPosition = grid.cardList[i].transform.localPosition;
                grid.cardList[i].transform.localPosition += new Vector3(-xLength / 2, yLength / 2, 0);
            }

            if (isPlayEffect)
            {
                //如果显示图像时播放出现动画
                GameObject grantResourceEffectGo = GameObject.Instantiate(Resources.Load("Art/EffectUI/ef_ui_044/card_bonu_effect")) as GameObject;
                Transform grantResourceEffectTr = grantResourceEffectGo.transform;
                grantResourceEffectTr.parent = anchor.transform;
                grantResourceEffectTr.localScale = Vector3.one;
                grantResourceEffectTr.localPosition = Vector3.one;
            }

            var anchorScale = anchor.transform.localScale;
            // Scale is applied to the anchor after layout, keeping its z scale.
            anchor.transform.localScale = new Vector3(scale, scale, anchorScale.z);
        });
        return grid;
    }

    //此方法用于按次序显示控件
    public void delayShowCards(OnAnimFinished cb)
    {
        // The callback is stored in a field, so a second call before the first finishes replaces
        // it.
        _onAnimFinished = cb;
        StartCoroutine(_delayShowCards());
    }
    public delegate void OnAnimFinished();
    OnAnimFinished _onAnimFinished;
    System.Collections.IEnumerator _delayShowCards()
    {
        Dictionary<GameObject, Vector3> dicCardPos = new Dictionary<GameObject, Vector3>();
        List<GameObject> lateHalf = new List<GameObject>();
        // Reverses the back half: [a,b,c,d,e] gives begin 2, a back half reversed to [e,d,c], and
        // the list [a,b,e,d,c]. The change to cardList is permanent.
        int beginIndex = cardList.Count / 2;
        lateHalf.AddRange(cardList.GetRange(beginIndex, cardList.Count - beginIndex));
        lateHalf.Reverse();
        cardList.RemoveRange(beginIndex, cardList.Count - beginIndex);
        cardList.AddRange(lateHalf);
        for (int i = 0; i < cardList.Count; i++)
        {
            GameObject go = cardList[i];
            Vector3 originPos = go.transform.localPosition;
            // Every card collapses to the anchor origin and turns fully transparent at once; its
            // laid-out position is saved for the tween back.
            go.transform.localPosition = Vector3.zero;
            TweenAlpha.Begin(go, 0.0f, 0);
            dicCardPos.Add(go, originPos);
        }
        // A fixed 0.7 s pause comes before the cards move; the callback runs only after
        // playCardsAnim has finished.
        yield return new WaitForSeconds(0.7f);
        yield return StartCoroutine(playCardsAnim(cardList, dicCardPos));
        //主界面模拟一下按钮按下情况
        if (_onAnimFinished != null)
        {
            Common.SafeCall(() =>
                {
                    _onAnimFinished();
                });
        }
        dicCardPos.Clear();
    }
    System.Collections.IEnumerator playCardsAnim(List<GameObject> cardList, Dictionary<GameObject, Vector3> dicCardPos)
    {
        if (cardList.Count == 1)
        {
            //若是1张卡，弹进来
            GameObject go = cardList[0];
            // A single card starts at triple size and shrinks back to unit scale over 0.2 s while
            // fading in.
            go.transform.localScale = Vector3.one * 3;
            TweenAlpha.Begin(go, 0.0f, 0.25f);
            TweenAlpha.Begin(go, 0.4f, 1f);
            TweenScale tween = TweenScale.Begin(go, 0.2f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            for (int i = 0; i < cardList.Count; i++)
            {
                GameObject go = cardList[i];
                // Cards without a saved position are skipped and not animated.
                if (!dicCardPos.ContainsKey(go))
                {
                    continue;
                }
                Vector3 originPos = dicCardPos[go];
                TweenAlpha.Begin(go, 0.25f, 1.0f);
                TweenPosition tween = TweenPosition.Begin(go, 0.5f, originPos);
                tween.method = UITweener.Method.EaseOut;
                // Cards start 0.1 s apart; with 5 cards the coroutine ends after 0.5 s, while the
                // last 0.5 s move is still running.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Uses only the first five entries of cms, dropping nulls, and places them from offset zero
    /// without centring. It does not touch the grid's cardList and returns the GameObjects of the
    /// cards actually created.
    /// </summary>
    public static List<GameObject> ShowSimpleCardGrid(CardGroupModel group, List<CardModel> cms,
        GameObject anchor, float scale, int depth,
        int xCount, int interX, int interY, bool isNeedLoadBigTexture = true, string layer = "Default", bool isShowJueXingEffect = true, bool isShowEquipInDetail = false)
    {
        List<GameObject> blockList = new List<GameObject>();
        List<CardModel> cms2 = new List<CardModel>();
        for (int i = 0; i < Mathf.Min(cms.Count, 5); i++)
        {
            if (cms[i] != null)
            {
                cms2.Add(cms[i]);
            }
        }
        LoadCardGrid grid = anchor.GetComponent<LoadCardGrid>();
        if (grid == null)
        {
            grid = anchor.AddComponent<LoadCardGrid>();
        }
        Common.ClearAllOldContents(anchor.transform, false, new string[0]);
        List<LoadCardBase> scriptsToPass = new List<LoadCardBase>();

        for (int i = 0; i < Mathf.CeilToInt(cms2.Count / (float)xCount); ++i)
        {
            for (int j = 0; j < xCount; ++j)
            {
                Vector3 offset = new Vector3(interX * j, 0, 0)
                    - new Vector3(0, interY * i, 0);
                if (xCount * i + j < cms2.Count)
                {
                    var cm = cms2[xCount * i + j];
                    var simpleCard = LoadSimpleCard.ShowSimpleCard(group, cm, anchor, offset, 1, depth, false, true, isNeedLoadBigTexture,
                        layer, false, isShowJueXingEffect, isShowEquipInDetail);
                    if (simpleCard != null)
                    {
                        blockList.Add(simpleCard.gameObject);
                    }
                    else
                    {
                        // A card that failed to load is skipped and leaves its slot empty.
                        continue;
                    }

                    GameObject cardGo = simpleCard.gameObject;
                    ClickCardBehaviour clickCardScript = cardGo.GetComponent<ClickCardBehaviour>();
                    if (clickCardScript)
                    {
                        LoadCardBase loadbaseScript = cardGo.GetComponent<LoadCardBase>();
                        scriptsToPass.Add(loadbaseScript);
                        clickCardScript.willShowInfoWithScripts(scriptsToPass);
                    }
                    else
                    {
                        Debug.LogError("cant get component ClickCardBehaViour");
                    }
                }
            }
        }
        // Unlike ShowGridCard, this also sets the z scale.
        anchor.transform.localScale = (Vector3.one * scale);
        return blockList;
    }
}
