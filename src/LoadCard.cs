/*
 * Builds and fills a card view from a CardModel. The static ShowCard factories instantiate either
 * a card prefab or, when the model is null, an empty-slot prefab; they set its layer, depth,
 * parent, position and scale, then hand the model, group and flags to this component. Awake runs
 * init to build the lookup tables, Start sets the stat titles and calls Load, and ReLoad lets
 * callers redraw later with another group. Load writes level, stats, fight value, border, camp,
 * stars and awakening effects, then shows scene-dependent fujiang, zhuJiang and yuanjun symbols
 * with a per-second countdown coroutine. OnDisable releases the buffered figure texture by the
 * path saved when its load finished.
 */
using System.Collections;
using UnityEngine;

public class LoadCard : LoadCardBase
{
    /// <summary>
    /// Static size shared by all cards; inside Load a local string of the same name hides it.
    /// </summary>
    public static Vector2 border = new Vector2(192, 272);
    /// <summary>
    /// Maps rarity 0 to 4 to a colour; filled in init.
    /// </summary>
    Hashtable rarityHash;
    /// <summary>
    /// Maps cm.camp 0 to 3 to a camp sprite name; Load calls ToString on the lookup result, so a
    /// camp outside 0 to 3 finds no entry and throws.
    /// </summary>
    Hashtable campHash;
    /// <summary>
    /// Maps keys 0 to 2 to sprite names; filled in init.
    /// </summary>
    Hashtable passive_skill;
    public UILabel labelLevel;
    public UILabel labelCost;
    public UILabel labelForce;
    public UILabel labelIntell;
    public UILabel labelHP;
    public UILabel cardName;
    public UISprite spBorder;
    public UISprite spArmyKind;
    public UISprite spCamp;
    public UITexture txtFigure;
    public GameObject fujiangSymbol;
    public Transform fujiangBg;
    public UILabel fujiangLabel;
    public GameObject yjSymbolOther;
    public UILabel yjLabelOther;
    public GameObject yjSymbolMe;
    public GameObject yjHasReturnSymbol;
    public GameObject countDownGo;
    public UILabel countDownLabel;
    public GameObject BorderEffect;

    public UILabel forceTitle;
    public UILabel intellTitle;
    public UILabel hpTitle;

    /// <summary>
    /// Paired by index with starSprites; showStar lights the first rebirthTimes entries, so both
    /// arrays must be at least that long.
    /// </summary>
    public GameObject[] starsLight;
    public UISprite[] starSprites;
    public Texture FigureTexture { get { return txtFigure.mainTexture; } }

    /// <summary>
    /// Set by the figure load callback in Load and cleared by OnDisable and
    /// SetCardBackImgWithBackUp; null means there is no buffered texture to release.
    /// </summary>
    private string _txtPath; //用于销毁时 快速移除

    public GameObject zhuJiangSymbol;
    public UILabel zhuJiangLabel;

    public Transform juexingEffectAnchor;
    public GameObject newCardSymbol;

    void Awake()
    {
        init();
    }

    /// <summary>
    /// Stays true for cards not created through ShowCard; ShowCard overwrites it with
    /// isShowFujiangSymbol, which defaults to false.
    /// </summary>
    private bool _isNeedShowFujiangSymbol = true;

    /// <summary>
    /// Unity calls Start after ShowCard has returned and assigned cm and group, and after Awake has
    /// run init, so Load sees the model, the lookup tables and _timeSys.
    /// </summary>
    void Start()
    {
        forceTitle.text = Strings._(Strings.CardTitle[0]);
        intellTitle.text = Strings._(Strings.CardTitle[1]);
        hpTitle.text = Strings._(Strings.CardTitle[2]);
        Load();
    }

    /// <summary>
    /// Releases the buffered figure and aborts a pending load aimed at txtFigure, so a disabled
    /// card does not receive its texture later; nulling _txtPath keeps a second disable from
    /// removing it again.
    /// </summary>
    void OnDisable()
    {
        if (_txtPath != null)
        {
            TextureLoader temp = TextureLoader.getInstance();
            if (temp != null)
            {
                temp.RemoveFromBufferByPath(_txtPath);
                temp.AbortIfIsLoading(txtFigure.gameObject);
            }
            _txtPath = null;
        }
    }

    /// <summary>
    /// Hides the figure and drops its buffered texture; unlike OnDisable it neither checks the
    /// TextureLoader instance for null nor aborts a pending load.
    /// </summary>
    public void SetCardBackImgWithBackUp()
    {
        txtFigure.gameObject.SetActive(false);
        if (_txtPath != null)
        {
            TextureLoader.getInstance().RemoveFromBufferByPath(_txtPath);
            _txtPath = null;
        }
    }

    /// <summary>
    /// 生成卡片  isNeedShowBtn： 是否有OK按钮  需要看大图时 canBeClickOrNot=true ; 有些界面只显示一个 空卡组格子(一个有边框的卡)的列表 canBeClickOrNot=false  有时候卡图是全局（static）的,不必销毁，就将needLoadFigure = false
    /// </summary>
    /// <param name="isShowEquipInDetail">true:战法界面详情显示装备</param>
    public static GameObject ShowCard(CardGroupModel group, int cardId, GameObject anchor, Vector3 localPos, float scale, int depth, bool isNeedShowBtn = false, bool canBeClickOrNot = true, bool needLoadFigure = true, Texture exsistedFigure = null, bool isShowFujiangSymbol = false, string cardLayer = "Default", bool isShowEquipInDetail = false)
    {
        // Builds a fresh CardModel from library data for the id, then hands it to the model-based
        // overload.
        CardModel cm = new CardModel();
        cm.InitLibCard(cardId);
        return ShowCard(group, cm, anchor, localPos, scale, depth, isNeedShowBtn, canBeClickOrNot, needLoadFigure, exsistedFigure, isShowFujiangSymbol, cardLayer);
    }


    /// <summary>
    /// 生成卡片  isNeedShowBtn： 是否有OK按钮  需要看大图时 canBeClickOrNot=true ; 有些界面只显示一个 空卡组格子(一个有边框的卡)的列表 canBeClickOrNot=false  有时候卡图是全局（static）的,不必销毁，就将needLoadFigure = false
    /// </summary>
    /// <param name="isShowEquipInDetail">true:战法界面详情显示装备</param>
    public static GameObject ShowCard(CardGroupModel group, CardModel cm, GameObject anchor, Vector3 localPos, float scale, int depth, bool isNeedShowBtn = false, bool canBeClickOrNot = true, bool needLoadFigure = true, Texture exsistedFigure = null, bool isShowFujiangSymbol = false, string cardLayer = "Default", bool isShowEquipInDetail = false)
    {
        // A non-null model gets the full card prefab with its components configured; null gets the
        // card_null empty-slot prefab, which is only placed and layered.
        if (cm != null)
        {
            GameObject go = Instantiate(Resources.Load("ScenePrefabs/cardEdit/card")) as GameObject;
            Transform goTrans = go.transform;
			
            // The layer is applied before the depth offset here; AddDepthOfChilds adds depth to
            // the child widgets so cards can be stacked over each other.
            Common.ChangeLayerTo(goTrans, cardLayer);

            Common.AddDepthOfChilds(go, depth);

            // Assigning transform.parent keeps the world pose, so localPosition and localScale are
            // overwritten right after to place the card relative to the anchor.
            goTrans.parent = anchor.transform;
            goTrans.localPosition = localPos;
            goTrans.localScale = Vector3.one * scale;

            ClickCardBehaviour ccb = go.GetComponent<ClickCardBehaviour>();
            ccb.isNeedShowBtnOK = isNeedShowBtn;
            ccb.isCardCanBeClick = canBeClickOrNot;
            ccb.isShowEquipInDetail = isShowEquipInDetail;

            // Awake already ran during Instantiate, but Start, and so Load, runs later, so these
            // fields are in place before the card is drawn.
            LoadCard lc = go.GetComponent<LoadCard>();
            lc.cm = cm;
            lc.group = group;
            lc._isNeedShowFujiangSymbol = isShowFujiangSymbol;
            // Stored so createJueXingEffect can choose the effect layer from the card's layer.
            lc._layer = cardLayer;

            return go;
        }
        else
        {
            GameObject go = Instantiate(Resources.Load("ScenePrefabs/cardEdit/card_null")) as GameObject;
            Transform goTrans = go.transform;
            Common.AddDepthOfChilds(go, depth);
            Common.ChangeLayerTo(goTrans, cardLayer);

            goTrans.parent = anchor.transform;
            goTrans.localPosition = localPos;
            goTrans.localScale = Vector3.one * scale;
            return go;
        }
    }

    /// <summary>
    /// Runs from Awake, before ShowCard sets the model, so it only prepares tables, hides the
    /// ready_ok child and caches the TimeSystem for the countdown code.
    /// </summary>
    void init()
    {
        rarityHash = new Hashtable();
        rarityHash[0] = Color.white;
        rarityHash[1] = new Color(94.0f / 255.0f, 1, 78.0f / 255.0f);//绿
        rarityHash[2] = new Color(29.0f / 255.0f, 131f / 255.0f, 1f);//蓝
        rarityHash[3] = new Color(183.0f / 255.0f, 45.0f / 255.0f, 249.0f / 255.0f);//紫
        rarityHash[4] = new Color(255.0f / 255.0f, 131 / 255.0f, 32.0f / 255.0f);//橙

        campHash = new Hashtable();
        campHash[0] = "public_card_wei";
        campHash[1] = "public_card_shu";
        campHash[2] = "public_card_wu";
        campHash[3] = "public_card_qun";

        passive_skill = new Hashtable();
        passive_skill[0] = "public_card_sa";
        passive_skill[1] = "public_card_sc";
        passive_skill[2] = "public_card_sd";

        // FindChild searches direct children only; a missing ready_ok child is skipped.
        Transform okTrans = transform.FindChild("ready_ok");
        if (okTrans)
        {
            okTrans.gameObject.SetActive(false);
        }

        _timeSys = TimeSystem.GetInstance();
    }

    /// <summary>
    /// The base stores the new group, so passing null clears it and Load falls back to the no-group
    /// values; the optional effect coroutine runs beside the redraw.
    /// </summary>
    public override void ReLoad(CardGroupModel group = null, bool playEffect = false, float delayPlay = 0)
    {

        base.ReLoad(group, playEffect, delayPlay);

        Load();
    }

    /// <summary>
    /// Redraws the whole card from cm and group; safe to call again through ReLoad, since each
    /// visual is set or reset on every path it reaches.
    /// </summary>
    void Load()
    {
        if (cm == null)
        {
            Debug.LogError("cm == null");
            return;
        }

        // GetComponent<LoadCard> returns this component; a group lets the click behaviour show
        // equipment in the detail view.
        LoadCard loadCard = GetComponent<LoadCard>();
        if (loadCard != null)
        {
            ClickCardBehaviour _ccb = GetComponent<ClickCardBehaviour>();
            if (loadCard.group != null)
            {
                if (_ccb != null)
                {
                    _ccb.isShowEquipInDetail = true;
                }
            }
            else { _ccb.isShowEquipInDetail = false; }
        }

        // Starts an asynchronous figure load onto txtFigure; the labels below are filled without
        // waiting, and the callback records the path so OnDisable can release the texture.
        TextureLoader.BeginLoad(txtFigure.gameObject, "CardFigures/" + cm.figure_image, rst =>
        {
            if (rst.gameObject != null)
            {
                _txtPath = rst.data.path;
            }

        }, false, false, string.Empty);

        labelLevel.text = cm.develop_level.ToString();


        // Stats come from the model with the group taken into account and are shown through
        // TransformBigNumWithK.
        int hp = cm.GetHpWithGroup(group);
        int force = cm.GetForceWithGroup(group);
        int intell = cm.GetIntellWithGroup(group);

        labelHP.text = Common.TransformBigNumWithK(hp);
        labelForce.text = Common.TransformBigNumWithK(force);
        labelIntell.text = Common.TransformBigNumWithK(intell);
        cardName.text = cm.name;

        // Each stat is green when the group enhances it; the white branch matters because a
        // reloaded card may still carry green from an earlier group.
        if (cm.IsHpEnhancedWitGroup(group))
        {
            labelHP.color = Color.green;
        }
        else
        {
            labelHP.color = Color.white;
        }

        if (cm.IsForceEnhancedWitGroup(group))
        {
            labelForce.color = Color.green;
        }
        else
        {
            labelForce.color = Color.white;
        }

        if (cm.IsIntellEnhancedWitGroup(group))
        {
            labelIntell.color = Color.green;
        }
        else
        {
            labelIntell.color = Color.white;
        }

        // Without a group the model's cached fightWithoutGroup is used; with one the value is
        // computed, and either is shown in labelCost.
        int fight = 0;
        if (group == null)
        {
            fight = cm.fightWithoutGroup;
        }
        else
        {
            fight = cm.CalculateFightWithGroup(group);
        }


        labelCost.text = Common.TransformBigNumWithK(fight);
        string border;

        // Rarity 0, 1, 2, 3 map to w, g, b, p and any other value, negatives included, to o;
        // rarity 3, for example, gives sprite public_card_p.
        if (cm.rarity == 0)
        {
            border = "w";
        }
        else if (cm.rarity == 1)
        {
            border = "g";
        }
        else if (cm.rarity == 2)
        {
            border = "b";
        }
        else if (cm.rarity == 3)
        {
            border = "p";
        }
        else
        {
            border = "o";
        }
        spBorder.spriteName = "public_card_" + border;
        // The army kind icon comes from a DataDef table indexed by the model's big kind.
        spArmyKind.spriteName = DataDef.kImgArmyKindIconsWhite[(int)cm.GetKindBig()].ToString();
        spCamp.spriteName = campHash[(int)cm.camp].ToString();
        if (cm.rarity == 4)
        {
            BorderEffect.SetActive(false);
        }
        else
        {
            BorderEffect.SetActive(false);
        }

        // Cards whose GameObject name contains minicard stop after the stars, so they get no
        // awakening effect and no scene symbols.
        if (name.Contains("minicard"))		//小卡名字为minicard
        {
            int minicardStar = cm.rebirthTimes;
            showStar(minicardStar);
            return;
        }

        // The number of lit stars equals rebirthTimes.
        int Star = cm.rebirthTimes;
        showStar(Star);

        // Values 1 and 2 create or reuse the matching effect, zero or less hides the anchor, and
        // larger values leave the anchor as it was.
        if (cm.juexingTimes == 1)
        {
            createJueXingEffect(1, juexingEffectAnchor);
        }
        else if (cm.juexingTimes == 2)
        {
            createJueXingEffect(2, juexingEffectAnchor);
        }
        else if (cm.juexingTimes <= 0)
        {
            SetJueXingEffectAnchorActiveStatus(false);
        }
        // Cards named HeroInfoCard stop here, before the new-card, fujiang and yuanjun symbols.
        if (name.Contains("HeroInfoCard"))		//卡详细界面把武将箭头和右边的箭头去掉
        {
            Debug.LogError("what`s this? passiveSkill == null!");
            return;
        }

        // newCardSymbol is only updated in the CardGroupEdit scene and keeps its prefab state
        // elsewhere.
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
        {
            if (cm.isNewCard)
            {
                newCardSymbol.SetActive(true);
            }
            else
            {
                newCardSymbol.SetActive(false);
            }
        }

        // Each edit scene reads the fujiang mapping from its own group source; other scenes leave
        // the symbol untouched.
        if (_isNeedShowFujiangSymbol)
        {
            if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
            {
                JudgeShowFujiangSymbol();
            }
            else if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
            {
                var isYuanjunView = ShiLiCardGroupEditCtrl.inst.isYuanjunView;
                JudgeShowShiliFujiangSymbol(isYuanjunView);
            }
            else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
            {
                JudgeShowKuaFuFujiangSymbol();
            }
        }

        // Yuanjun symbols and the countdown are handled only in these two scenes.
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiSupportFriends || SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
        {
            // Records whether the own-card countdown was started, so the later branch does not
            // turn the countdown off while it is still needed.
            var _isShowMeYjSymbol = false;
            if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
            {
                var _dicYuanjunToMe = ShiLiCardSystem.inst.dicYuanjunToMe;
                if (_dicYuanjunToMe != null)
                {
                    // A dicYuanjunToMe entry with time still left shows the own symbol and counts
                    // down to its end time; an expired or missing entry hides the symbol and the
                    // countdown.
                    if (_dicYuanjunToMe.ContainsKey(cm.pcId))
                    {
                        var endTime = (_dicYuanjunToMe[cm.pcId] as ShiliCardModel).time;
                        var remainTime = _timeSys.RemainTime(endTime);
                        if (remainTime > 0)
                        {
                            _isShowMeYjSymbol = true;
                            setYuanJunMeSymbolStatus(isShowYjSymbol: true);

                            // The tip text has its newlines removed; countDown replaces # in it
                            // with the remaining time every second.
                            _countTip = Strings._(Strings.SupportCountTime2).Replace("\n", "");
                            _countDownFinish = yuanJunMeCountDownFinish;
                            timeCountDown((_dicYuanjunToMe[cm.pcId] as ShiliCardModel).time);
                        }
                        else
                        {
                            setYuanJunMeSymbolStatus(isShowYjSymbol: false);
                            timeCountDown(0);
                        }

                    }
                    else
                    {
                        setYuanJunMeSymbolStatus(isShowYjSymbol: false);
                        timeCountDown(0);
                    }
                }
            }

            if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiSupportFriends)
            {
                var _dic = ShiLiCardSystem.inst.GetYuanJunOtherDic;
                if (_dic != null)
                {
                    // The card named shiliSupportFriends_card never shows the other-player symbol,
                    // even when its id is in the dictionary.
                    if (_dic.ContainsKey(cm.pcId) && gameObject.name != "shiliSupportFriends_card")
                    {
                        var data = _dic[cm.pcId] as YuanJunData;
                        var remainTime = _timeSys.RemainTime(data.endTime);
                        if (remainTime > 0)
                        {
                            setYuanJunOtherSymbolStatus(true, Strings._(Strings.YjIng));

                            _countTip = Strings._(Strings.SupportCountTime).Replace("\n", "");
                            _countDownFinish = yuanJunOtherCountDownFinish;
                            timeCountDown((_dic[cm.pcId] as YuanJunData).endTime);
                        }
                        else
                        {
                            setYuanJunOtherSymbolStatus(false, "");
                            if (!_isShowMeYjSymbol)
                            {
                                timeCountDown(0);
                            }
                        }

                    }
                    else
                    {
                        setYuanJunOtherSymbolStatus(false, "");
                        if (!_isShowMeYjSymbol)
                        {
                            timeCountDown(0);
                        }
                    }

                }
            }


        }
    }

    public void SetJueXingEffectAnchorActiveStatus(bool isActive)
    {
        juexingEffectAnchor.gameObject.SetActive(isActive);
    }



    #region 进入支援保护时间时 显示倒计时计数
    /// <summary>
    /// Called by countDown when the other-player countdown reaches zero; removing the entry from
    /// the shared dictionary makes later Load calls treat the card as free.
    /// </summary>
    void yuanJunOtherCountDownFinish()
    {
        setYuanJunOtherSymbolStatus(false, "");
        timeCountDown(0);
        var _dic = ShiLiCardSystem.inst.GetYuanJunOtherDic;
        if (_dic != null)
            if (_dic.ContainsKey(cm.pcId))
            {
                _dic.Remove(cm.pcId);
            }

    }

    /// <summary>
    /// Called when the own countdown reaches zero; while the entry is still in dicYuanjunToMe the
    /// has-return symbol is shown instead, and a later Load hides both because the time has run
    /// out.
    /// </summary>
    void yuanJunMeCountDownFinish()
    {
        setYuanJunMeSymbolStatus(isShowYjSymbol: false);
        timeCountDown(0);
        var _dic = ShiLiCardSystem.inst.dicYuanjunToMe;
        if (_dic != null)
            if (_dic.ContainsKey(cm.pcId))
            {
                setYuanJunMeSymbolStatus(isShowYjSymbol: false, isShowHasReturnSymbol: true);

            }

    }
    #endregion

    #region 副将符号
    /// <summary>
    /// Looks the card up in the current card list's dicFujiangs, which maps a card to the card it
    /// serves; found means the symbol is shown with that card's name.
    /// </summary>
    void JudgeShowFujiangSymbol()
    {
        var _isFujiang = false;
        CardModel _mainForCard = null;
        CardGroupModel _curGroup = CardSystem.GetInstance().CurrentCardList;
        if (_curGroup.dicFujiangs.ContainsKey(cm))
        {
            _isFujiang = true;
            _mainForCard = _curGroup.dicFujiangs[cm];

        }
        fujiangSymbol.SetActive(_isFujiang);


        if (_mainForCard != null)
        {
            var _mainForName = _mainForCard.name;
            var _mainForNameLength = _mainForName.Length;
            // Background width grows with the name; a 2-character name gives (2 + 3) * 15 + 28 =
            // 103, with height fixed at 25.
            var _bgLength = (_mainForNameLength + 3) * 15 + 28;
            fujiangBg.localScale = new Vector3(_bgLength, 25, 0);
            // # in the localized text is replaced by the name of the card this one serves.
            fujiangLabel.text = Strings._(Strings.FujiangOfOne).Replace("#", _mainForName);
        }
    }
    /// <summary>
    /// Reads the yuanjun or normal group of the Shili group currently being edited; with no such
    /// group the symbol is hidden.
    /// </summary>
    void JudgeShowShiliFujiangSymbol(bool isYuanjunView)
    {
        CardModel _mainForCard = null;
        ShiliGroupModel _shiliGroupModel = ShiLiCardSystem.inst.GetGroupByNum(ShiLiCardGroupEditCtrl.inst.curGroupNum);
        if (_shiliGroupModel != null)
        {
            CardGroupModel _curGroup = isYuanjunView ? _shiliGroupModel.groupYuanjun : _shiliGroupModel.groupNormal;

            _mainForCard = _curGroup.dicFujiangs.ContainsKey(cm) ? _curGroup.dicFujiangs[cm] : null;
        }
        if (_mainForCard != null)
        {
            fujiangSymbol.SetActive(true);
            var _mainForName = _mainForCard.name;
            var _mainForNameLength = _mainForName.Length;
            var _bgLength = (_mainForNameLength + 3) * 15 + 28;
            fujiangBg.localScale = new Vector3(_bgLength, 25, 0);
            fujiangLabel.text = Strings._(Strings.FujiangOfOne).Replace("#", _mainForName);
        }
        else
        {
            fujiangSymbol.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the fujiang symbol from the KuaFu group being edited, then a zhuJiang symbol whenever
    /// the system reports another group's name for this card.
    /// </summary>
    void JudgeShowKuaFuFujiangSymbol()
    {
        CardModel _mainForCard = null;
        CardGroupModel _curGroup = KuaFuCardSystem.inst.GetGroupByNum(KuaFucardGroupEditCtrl.GroupNum);
        if (_curGroup != null)
        {
            _mainForCard = _curGroup.dicFujiangs.ContainsKey(cm) ? _curGroup.dicFujiangs[cm] : null;
        }
        if (_mainForCard != null)
        {
            fujiangSymbol.SetActive(true);
            var _mainForName = _mainForCard.name;
            var _mainForNameLength = _mainForName.Length;
            var _bgLength = (_mainForNameLength + 3) * 15 + 28;
            fujiangBg.localScale = new Vector3(_bgLength, 25, 0);
            fujiangLabel.text = Strings._(Strings.FujiangOfOne).Replace("#", _mainForName);
        }
        else
        {
            fujiangSymbol.SetActive(false);
        }

        var _group = KuaFuCardSystem.inst.IsCardInOtherGroupZhuJiang(cm);
        if (!string.IsNullOrEmpty(_group))
        {
            // The text is the returned group name, a space, then the localized suffix.
            zhuJiangLabel.text = _group + " " + Strings._(Strings.ZhuJiangForOther);
            zhuJiangSymbol.SetActive(true);
        }
        else
        {
            zhuJiangSymbol.SetActive(false);
        }
    }


    #endregion

    /// <summary>
    /// Zero hides every star; otherwise the first starNum stars are lit and the rest hidden, so
    /// starNum must be from 0 up to the length of both star arrays.
    /// </summary>
    void showStar(int starNum)
    {
        if (starNum == 0)
        {
            for (int i = 0; i < starsLight.Length; i++)
            {
                starsLight[i].SetActive(false);
            }
        }
        else
        {
            // Computed once before the loop, since every lit star uses the same sprite variant.
            bool _isAllSkillMax = isAllPassiveSkillMax();
            for (int i = 0; i < starNum; i++)
            {


                starsLight[i].SetActive(true);
                if (_isAllSkillMax)
                {
                    starSprites[i].spriteName = "particulars_star_d_2";
                }
                else
                {
                    starSprites[i].spriteName = "particulars_star_d";
                }
            }
            for (int j = starNum; j < starsLight.Length; j++)
            {
                starsLight[j].SetActive(false);
            }
        }
    }


    /// <summary>
    /// 是否被动到10级
    /// </summary>
    /// <returns><c>true</c>, if all passive skill max was ised, <c>false</c> otherwise.</returns>
    bool isAllPassiveSkillMax()
    {
        // True only when the list has at least one non-null skill and every non-null skill has Lv
        // 10 or more; levels 10 and 12 give true, 10 and 9 give false at the second, and an empty
        // or all-null list gives false.
        if (cm == null) return false;

        var _passiveSkillList = cm.passiveSkillsList;
        if (_passiveSkillList == null) return false;
        bool _isHaveSkill = false;
        for (int i = 0; i < _passiveSkillList.Count; i++)
        {
            PassiveSkillModel item = _passiveSkillList[i];
            if (item == null)
            {
                continue;
            }
            if (item.Lv < 10)
            {
                return false;
            }
            else
            {
                _isHaveSkill = true;
            }
        }
        return _isHaveSkill;
    }


    //创建觉醒特效
    void createJueXingEffect(int jueXingTime, Transform anchor)
    {
        // Caches one effect instance per awakening level, shows the requested one and hides the
        // other; only a level without a cached instance loads a prefab, and the anchor is
        // activated on every path.
        string path = string.Empty;
        bool _isUse = false;

        if (jueXingTime == 1)
        {
            if (_juexingEffectOne != null)
            {
                _juexingEffectOne.SetActive(true);
                _isUse = true;
                setJueXingEffectRotat(_juexingEffectOne.transform);

            }
            else
            {

                path = "Art/EffectUI/upLevel/Prefab/3S_card_ef01";
            }
            if (_juexingEffectTwo != null)
            {
                _juexingEffectTwo.SetActive(false);
            }

        }
        else if (jueXingTime == 2)
        {


            if (_juexingEffectOne != null)
            {
                _juexingEffectOne.SetActive(false);
            }

            if (_juexingEffectTwo != null)
            {
                _juexingEffectTwo.SetActive(true);
                _isUse = true;
                setJueXingEffectRotat(_juexingEffectTwo.transform);


            }
            else
            {

                path = "Art/EffectUI/upLevel/Prefab/4S_card_ef01";
            }

        }
        anchor.gameObject.SetActive(true);

        if (_isUse) return;

        // Reached only when no cached instance exists; the new effect is stored for reuse and
        // placed on the anchor with identity local position, scale and rotation.
        var _obj = Resources.Load(path);
        var _emitGameObj = Instantiate(_obj) as GameObject;

        if (jueXingTime == 1) _juexingEffectOne = _emitGameObj;
        else _juexingEffectTwo = _emitGameObj;

        var _emitTrans = _emitGameObj.transform;
        _emitTrans.parent = anchor;
        _emitTrans.localPosition = Vector3.zero;
        _emitTrans.localScale = Vector3.one;
        _emitTrans.localRotation = Quaternion.identity;


        // Cards on 3DUI or Guide3D get their effect on 3dEffect, any other non-empty layer gives
        // Effect, and a null or empty _layer, as on cards not made by ShowCard, keeps the prefab's
        // layer.
        if (!string.IsNullOrEmpty(_layer))
        {
            if (_layer == "3DUI" || _layer == "Guide3D")
            {
                Common.ChangeLayerTo(_emitTrans, "3dEffect");
            }
            else
            {
                Common.ChangeLayerTo(_emitTrans, "Effect");
            }
        }

        setJueXingEffectRotat(_emitTrans);

    }

    /// <summary>
    /// Euler x lies in 0 to 360; a card pitched between 38 and 42 degrees gets its effect tilted to
    /// 354 degrees and stretched 1.05 in y, any other pitch gets identity rotation and unit scale.
    /// </summary>
    void setJueXingEffectRotat(Transform effectTrans)
    {
        var _PitchAngle = transform.localRotation.eulerAngles.x;
        if (_PitchAngle >= 38 && _PitchAngle <= 42)
        {
            effectTrans.localRotation = Quaternion.Euler(new Vector3(354, 0, 0));
            effectTrans.localScale = new Vector3(1, 1.05f, 1);
        }
        else
        {
            effectTrans.localRotation = Quaternion.identity;
            effectTrans.localScale = Vector3.one;
        }
    }

    void Update()
    {

    }

    GameObject _juexingEffectOne;
    GameObject _juexingEffectTwo;
    TimeSystem _timeSys;
    /// <summary>
    /// Template shown under the countdown; # is replaced with the formatted remaining time.
    /// </summary>
    string _countTip;
    /// <summary>
    /// Remaining seconds; countDown decrements it once per second.
    /// </summary>
    int _countDownTime;//传进来都是秒
    /// <summary>
    /// Run by countDown when the remaining time reaches zero; Load picks the own or other-player
    /// handler.
    /// </summary>
    CallBackVoid _countDownFinish;
    string _layer;



    void setYuanJunMeSymbolStatus(bool isShowYjSymbol, bool isShowHasReturnSymbol = false)
    {
        yjSymbolMe.SetActive(isShowYjSymbol);
        yjHasReturnSymbol.SetActive(isShowHasReturnSymbol);
    }

    void setYuanJunOtherSymbolStatus(bool isShow, string yjText = "")
    {
        yjSymbolOther.SetActive(isShow);
        yjLabelOther.text = yjText;
    }


    /// <summary>
    /// An end time of 0 means hide the countdown; otherwise the remaining seconds are end time
    /// minus server time, for example 1000 - 940 = 60, and the coroutine is restarted by name so
    /// only one runs per card.
    /// </summary>
    void timeCountDown(int endTime)
    {
        if (endTime == 0)
        {
            countDownGo.SetActive(false);
            return;
        }
        countDownGo.SetActive(true);
        countDownGo.transform.rotation = Quaternion.identity;//广告牌会垂直摄像机
        _countDownTime = endTime - TimeSystem.GetInstance().ServerTime;
        StopCoroutine("countDown");
        StartCoroutine("countDown");
    }
    /// <summary>
    /// 倒计时结束 触发事件
    /// </summary>
    IEnumerator countDown()
    {
        while (true)
        {
            if (_countDownTime >= 0)
            {
                countDownLabel.text = _countTip.Replace("#", TimeSystem.ConvertToTime(_countDownTime));
                if (_countDownTime == 0 && _countDownFinish != null)
                {
                    _countDownFinish();
                }
                _countDownTime--;

            }
            else
            {
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Finds a child by name through ObjectManage and returns its UILabel, or null when no such
    /// child exists; the sprite and texture helpers below work the same way.
    /// </summary>
    UILabel GetLabel(string gameObjName)
    {
        GameObject obj = ObjectManage.GetChildObjectQuick(gameObject, gameObjName);
        if (obj)
        {
            UILabel label = obj.GetComponent<UILabel>();
            return label;
        }
        return null;
    }

    UISprite GetSprite(string gameObjName)
    {
        GameObject obj = ObjectManage.GetChildObjectQuick(gameObject, gameObjName);
        if (obj)
        {
            return obj.GetComponent<UISprite>();
        }
        return null;
    }

    public UITexture GetTexture(string gameObjName)
    {
        GameObject obj = ObjectManage.GetChildObjectQuick(gameObject, gameObjName);
        if (obj)
        {
            return obj.GetComponent<UITexture>();
        }
        return null;
    }
    /// <summary>
    /// Drops the references to the cached awakening effect instances.
    /// </summary>
    private void OnDestroy()
    {
        _juexingEffectOne = null;
        _juexingEffectTwo = null;

    }
}
