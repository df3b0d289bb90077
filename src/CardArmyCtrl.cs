/*
 * Shows a card's army options and lets the player switch the card to another army. ShowArmy builds
 * the prefab and calls InitData, which requests camp data and, in the callback, orders the models
 * as active, then unlocked, then inactive. It then selects the card's current army and calls
 * RefreshUI. RefreshUI is driven by _currentModelIndex and sets _currentModel and _isModelActive,
 * which the use buttons, UseModel and CreatModel read. The previous and next buttons cycle the
 * index, and UseModel sends the switch request and refreshes player data, the parent panel and any
 * open card group scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using EDJson;

public class CardArmyCtrl : MonoBehaviour {

    public UILabel shanbi;
    public UILabel baoji;
    public UILabel baojishanghai;
    public UILabel kangbao;
    public UILabel gongsu;
    public UILabel mingzhong;
    public UILabel yiSu;
    public UILabel huJia;
    public UILabel gongJiFanWei;
    public UILabel name;
    public UILabel faKang;
    public UILabel huJiaChuanTou;
    public UILabel faShuChuanTou;
    public UILabel gongJiLiJiaCheng;
    public UILabel xueLiangJiaCheng;
    public UILabel btnZyByYuanBao;
    public UILabel btnZyByJunHun;
    public UILabel armyRestraint;
    public UILabel basicProperties;
    public UILabel requisition;

    public GameObject btnUse;
    public GameObject hasUseSymbol;

    public UILabel costSoul;
    public UILabel costYuanbao;

    public Transform modelAnchor;

    public UILabel psName;
    public UILabel psDesc;
    public GameObject img;

    /// <summary>
    /// Card info panel that owns this view; after a successful switch it is reloaded and asked to
    /// refresh its red points.
    /// </summary>
    private CardInfoBehaviour _parentCtrl;
    /// <summary>
    /// Sorted models; this is null until the camp data request returns. _modelListCount caches its
    /// size for index wrapping.
    /// </summary>
    private List<CampItemModel> _modelList;
    private CampItemModel _currentModel;
    private int _modelListCount;
    private int _currentModelIndex;
    /// <summary>
    /// Set by RefreshUI and read by UseModel, which sends a request only when the value is not 1 or
    /// 2.
    /// </summary>
    private int _isModelActive = 0;    //0 激活  1未激活  2解锁

    public GameObject passivSkillGo;
    public UILabel passiveSkilTitle;

    /// <summary>
    /// Pawn created for the current model and replaced each time CreatModel runs; UseModel recolors
    /// it after a switch.
    /// </summary>
    private GameObject _pawnModel;

    public GameObject rpUse;
    private RedPointDialogCtrl _rpUse;
    /// <summary>
    /// The card whose army is shown; its card_kind_small marks the army in use.
    /// </summary>
    CardModel _curCm;

    void Awake()
    {
        // Both use-state widgets start hidden until ReFreshBtnZy picks one after the data arrives.
        btnUse.SetActive(false);
        hasUseSymbol.SetActive(false);
        passiveSkilTitle.text = Strings._(Strings.PassiveSkillEffect);
    }

	void Start () 
    {
        basicProperties.text = Strings._(Strings.BasicProperties);
        requisition.text = Strings._(Strings.Requisition);
	}
	
	void Update () 
    {	
	}

    /// <summary>
    /// Instantiates the army prefab under parentTr, resets its position and scale, raises child
    /// depths by addDepth, then starts loading data. Nothing is filled in until the camp data
    /// callback runs.
    /// </summary>
    public static void ShowArmy(CardInfoBehaviour parentCtrl, Transform parentTr, CardModel cm, int addDepth)
    {
        GameObject obj = Instantiate(Resources.Load("ScenePrefabs/CardInfo/CardArmy")) as GameObject;
        Transform tr = obj.transform;
        tr.parent = parentTr;
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        Common.AddDepthOfChilds(obj, addDepth);
        CardArmyCtrl ctrl = obj.GetComponent<CardArmyCtrl>();
        ctrl.InitData(parentCtrl, cm);
    }

    void InitData(CardInfoBehaviour parentCtrl, CardModel cm)
    {
        _curCm = cm;
        _parentCtrl = parentCtrl;
        // The list is built inside the callback, so _modelList and the labels stay empty until the
        // request completes.
        Common.RequestCampDatas(delegate(Dictionary<CardKindBig, Dictionary<string, object>> netDatas, int point)
        {
            List<CampItemModel> ModelList = Common.GetLocalCampDatas(cm.GetKindBig(), netDatas);
            List<CampItemModel> ActiveModels = new List<CampItemModel>();
            List<CampItemModel> UnLockModels = new List<CampItemModel>();
            List<CampItemModel> UnActiveModels = new List<CampItemModel>();
            for (int i = 0; i < ModelList.Count; i++)
            {
                CampItemModel m = ModelList[i];
                // Level-0 models with a prerequisite are split by that prerequisite's level: below
                // max goes to UnActiveModels and at max goes to UnLockModels. One whose
                // prerequisite is missing is logged and left out of every group. Level-0 models
                // without a prerequisite and all owned models count as active.
                if (m.level == 0)
                {
                    if (m.previousKindSmall > 0)
                    {
                        CampItemModel pre = getModelInList(m.previousKindSmall, ModelList);
                        if (pre != null && pre.level < pre.maxLevel)
                        {
                            UnActiveModels.Add(m);
                        }
                        else if (pre != null && pre.level == pre.maxLevel)
                        {
                            UnLockModels.Add(m);
                        }
                        else if (pre == null)
                        {
                            Debug.LogError(" error: PreModel == null");
                        }
                    }
                    else
                    {
                        ActiveModels.Add(m);
                    }
                }
                else if (m.level > 0)
                {
                    ActiveModels.Add(m);
                }
            }
            // The concatenation order sets the browsing order: active first, then unlocked, then
            // inactive, with each group keeping the order of ModelList.
            _modelList = new List<CampItemModel>();
            _modelList.AddRange(ActiveModels);
            _modelList.AddRange(UnLockModels);
            _modelList.AddRange(UnActiveModels);
            _modelListCount = _modelList.Count;
            _currentModelIndex = getModelIndexInlist();
            RefreshUI();
        });
    }

    CampItemModel getModelInList(int kindSmall, List<CampItemModel> allModel)
    {
        for (int i = 0; i < allModel.Count; i ++)
        {
            CampItemModel m = allModel[i];
            if (m.kindSmall == kindSmall)
            {
                return m;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the position of the card's current army in _modelList, falling back to 0 when it is
    /// absent.
    /// </summary>
    int getModelIndexInlist()
    {
        for (int i = 0; i < _modelListCount; i++)
        {
            CampItemModel m = _modelList[i];
            if (m.kindSmall == _curCm.card_kind_small)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Renders the model at _currentModelIndex. It also sets _currentModel and _isModelActive,
    /// which later clicks rely on, so it must run before any use button works.
    /// </summary>
    void RefreshUI()
    {   
        CampItemModel m = _modelList[_currentModelIndex];
        _currentModel = m;
        if (null == m)
        {
            Debug.LogError("CampItemModel is null");
            return;
        }
        // Runs after _currentModel is set, because the button state compares it with the card's
        // army.
        ReFreshBtnZy();
         
        // Preview level n is the current level plus one, capped at maxLevel. For example, level 0
        // of 3 shows level 1 attributes, and level 3 of 3 shows level 3.
        int n = 0;
        int i = m.level;
        if (i >= m.maxLevel)
        {
            n = m.maxLevel;
        }
        else
        {
            n = i + 1;
        }

        ArmyAttriModel a = new ArmyAttriModel();
        // For level 0, a prerequisite below its max level sets state 2 with the Unlocked text. A
        // prerequisite at max, or no prerequisite, sets state 1 with UnActivate. If the
        // prerequisite is not found, the name and state keep their previous values. Owned models
        // set state 0.
        if (i == 0)
        {
            if (m.previousKindSmall > 0)
            {
                CampItemModel temp = getModelBySmallKind(m.previousKindSmall);
                if (temp != null)
                {
                    if (temp.level < temp.maxLevel)
                    {
                        name.text = m.name + SkillSystem.kColors[3] + Strings._(Strings.Unlocked) + SkillSystem.kColors[0];
                        _isModelActive = 2;
                    }
                    else
                    {
                        name.text = m.name + SkillSystem.kColors[3] + Strings._(Strings.UnActivate) + SkillSystem.kColors[0];
                        _isModelActive = 1;
                    }
                }
            }
            else
            {
                name.text = m.name + SkillSystem.kColors[3] + Strings._(Strings.UnActivate) + SkillSystem.kColors[0];
                _isModelActive = 1;
            }
            a = CardModel.GetArmyAttri(m.kindSmall, n);
        }
        else
        {
            _isModelActive = 0;
            name.text = m.name;
            a = CardModel.GetArmyAttri(m.kindSmall, i);
        }
        //顯示模型
        CreatModel(modelAnchor, new Vector3(0, 0, -200),_currentModel.kindSmall);
        //顯示消耗
        costSoul.text = m.price_soul.ToString();
        costYuanbao.text = m.price_yuanbao.ToString();
        
        shanbi.text = Strings._(Strings.ShanBi).Replace("#", a.hide_rate.ToString());
        gongsu.text = Strings._(Strings.GongSu).Replace("#", a.atk_speed.ToString());
        baoji.text = Strings._(Strings.BaoJi).Replace("#", a.critical_rate.ToString());
        // For example, a critical_per of 0.25 displays as (1 + 0.25) * 100 = 125%.
        baojishanghai.text = Strings._(Strings.BaoJiPer).Replace("#", (1 + a.critical_per) * 100 + "%");
        mingzhong.text = Strings._(Strings.MingZhong).Replace("#", a.hit_rate.ToString());
        kangbao.text = Strings._(Strings.RenXing).Replace("#", a.tenacity.ToString());
        yiSu.text = Strings._(Strings.YiDong).Replace("#", a.move_speed.ToString());
        huJia.text = Strings._(Strings.HuJia).Replace("#", a.armor.ToString());
        gongJiFanWei.text = Strings._(Strings.GongJiFanWei).Replace("#", a.atk_distance.ToString());
        faKang.text = Strings._(Strings.SkillHuJia).Replace("#", a.skill_armor.ToString());
        huJiaChuanTou.text = Strings._(Strings.HuJiaChuanTou).Replace("#", a.armor_chuantou.ToString());
        faShuChuanTou.text = Strings._(Strings.FaShuChuanTou).Replace("#", a.skill_chuantou.ToString());
        gongJiLiJiaCheng.text = Strings._(Strings.GongJiLiJiaCheng).Replace("#", a.atk_bonus.ToString() + "%");
        xueLiangJiaCheng.text = Strings._(Strings.XueLiangJiaCheng).Replace("#", a.hp_bonus.ToString() + "%");

        if (a.psid != 0)
        {
            PassiveSkillModel psm = new PassiveSkillModel(a.psid,a.pslv);
            psName.text = psm.BaseModel.Name;
            psDesc.text = psm.Describe;
            TextureLoader.BeginLoad(img, "SkillIcons/" + psm.BaseModel.sIcon + ".jpg");
            passivSkillGo.SetActive(true);
        }
        else
        {
            passivSkillGo.SetActive(false);
        }


        // Builds the same restraint text as the description panel, except that the personal camp
        // clause is colored when the model's camp equals the card's camp.
        int bonus = int.Parse(ConfigSystem.GetInstance().GetParamByKey("army_camp_restrain"));
        string basic = Strings._(Strings.RestrainArmy[(int)m.kindBig]);
        string r = Strings._(Strings.ArmyRestraintBasic).Replace("#", basic);
        if (m.specialRestrain != 0 )
        {
            string specialType = Common.GetCampDataWithoutLv(m.specialRestrain).name;
            r += Strings._(Strings.ArmyRestraintSpecial).Replace("#", specialType);
        }
        if (m.camp != 100)
        {
            string camp = Strings._(Strings.Camp[m.camp]);
            string camp2 = Strings._(Strings.Camp2[m.camp]);
            // A matching camp wraps the clause in NGUI color tags, giving the camp names and the
            // bonus their own color inside a second color for the rest of the sentence.
            if ((int)_curCm.camp == m.camp)
            {
                r += "[5fab1c]" + Strings._(Strings.ArmyRestraintPersonal).Replace("@", "[-][FFF592]" + camp + "[-][5fab1c]").Replace("$", "[-][FFF592]" + camp2 + "[-][5fab1c]").Replace("#", "[-][FFF592]" + bonus.ToString() + "[-][5fab1c]") + "[-]";
            }
            else
            {
                r += Strings._(Strings.ArmyRestraintPersonal).Replace("@", camp).Replace("$", camp2).Replace("#", bonus.ToString());
            }
        }
        armyRestraint.text = r;
    }
    
    //创建模型
    void CreatModel(Transform parent,Vector3 localPos,int kindSmall)
    {
        Common.ClearAllOldContents(modelAnchor, false);
        CampItemModel campData = Common.GetCampDataWithoutLv(kindSmall);
        PawnColorType colorType = PawnColorType.Origin;
        if (_currentModel.level == 0)
        {
            colorType = PawnColorType.Black;
        }
        else if (_currentModel.level != 0 && _currentModel.kindSmall != _curCm.card_kind_small)
        {
            colorType = PawnColorType.Gray;
        }
        Common.CreateArmyUI(parent, localPos, false, colorType, BattleLogic.CardFaction.Red, campData, delegate(GameObject pawn)
        {
            _pawnModel = pawn;
        });
    }

    CampItemModel getModelBySmallKind(int kind)
    {
        for (int i = 0; i < _modelList.Count; i++)
        {
            CampItemModel m = _modelList[i];
            if (m.kindSmall == kind)
            {
                return m;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks the card's develop level against an open level chosen by the army's grade. Grades 2,
    /// 3, and 4 or more each read a different LevelOpenSystem entry, and any other grade skips the
    /// check. Then it rejects the army already in use or too little YuanBao before calling UseModel
    /// with cost type 2.
    /// </summary>
    void OnClickUseWithYuanbao()
    {
        int kindLv = CardSystem.GetArmyGradeByKindSmall(_currentModel.kindSmall);
        int cardLv = _curCm.develop_level;
        if (kindLv == 2)
        {
            int openLv = LevelOpenSystem.openLv(38);
            if (cardLv < openLv)
            {
                AlertManager.ShowMini(Strings._(Strings.CardArmyTip).Replace("#", openLv.ToString()));
                return;
            }
        }
        else if (kindLv == 3)
        {
            int openLv = LevelOpenSystem.openLv(39);
            if (cardLv < openLv)
            {
                AlertManager.ShowMini(Strings._(Strings.CardArmyTip).Replace("#", openLv.ToString()));
                return;
            }
        }
        else if (kindLv >= 4)
        {
            int openLv = LevelOpenSystem.openLv(40);
            if (cardLv < openLv)
            {
                AlertManager.ShowMini(Strings._(Strings.CardArmyTip).Replace("#", openLv.ToString()));
                return;
            }
        }

        if (_curCm.card_kind_small == _currentModel.kindSmall)
        {
            AlertManager.ShowMini(Strings._(Strings.HasUseThisArmy));
        }
        else if (RoleData.Own().YuanBao < _currentModel.price_yuanbao)
        {
            AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired));
        }
        else
        {
            UseModel(2);
        }
    }

    /// <summary>
    /// The soul path has no grade level check, only the in-use and Soul balance checks, then calls
    /// UseModel with cost type 1.
    /// </summary>
    void OnClickUseWithSoul()
    {
        if (_curCm.card_kind_small == _currentModel.kindSmall)
        {
            AlertManager.ShowMini(Strings._(Strings.HasUseThisArmy));
        }
        else if (RoleData.Own().Soul < _currentModel.price_soul)
        {
            AlertManager.ShowMini(Strings._(Strings.MoreSoulRequired));
        }
        else
        {
            UseModel(1);
        }
    }

    /// <summary>
    /// Shows either the use button or the in-use symbol, never both, depending on whether the
    /// viewed army is the card's army.
    /// </summary>
    void ReFreshBtnZy()
    {
        if (_curCm.card_kind_small == _currentModel.kindSmall)
        {
            btnUse.SetActive(false);
            hasUseSymbol.SetActive(true);
        }
        else
        {
            btnUse.SetActive(true);
            hasUseSymbol.SetActive(false);
        }
    }

    /// <summary>
    /// costType is 1 for soul and 2 for yuanbao, as passed by the two click handlers.
    /// </summary>
    void UseModel(int costType)
    {

        // States 1 and 2 show a tip and stop; any other value, including 0, goes on to send the
        // request.
        switch (_isModelActive)
        {
            case 0:
                break;
            case 1:
                AlertManager.ShowMini(Strings._(Strings.UnActiveTip));
                return;
            case 2:
                AlertManager.ShowMini(Strings._(Strings.UnlockedTip));
                return;
        }
        // The payload is the card id, the target kindSmall and the cost type joined by commas, for
        // example 1234,56,2.
        string requestStr = _curCm.pcId + "," + _modelList[_currentModelIndex].kindSmall + "," + costType;
        DataHelper.GetInstance().RequestCommon(CommonReqType.UseArmy, false, requestStr, delegate(ushort m, ushort s, Dictionary<string, object> rst)
        {
            // player_info arrives as a JSON string and is parsed before RoleData loads it; a
            // missing key makes the indexer throw KeyNotFoundException.
            Dictionary<string, object> playerInfo = Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;
            RoleData.Own().LoadPlayInfo(playerInfo);
            // The parent panel reloads from the response before the button and red point refreshes
            // below.
            _parentCtrl.Reload(rst, false);


            // The existing pawn is switched to its original colors to match the army now in use,
            // without being rebuilt.
            if (_pawnModel != null)
            {
                PawnAnimationController ctrl = _pawnModel.GetComponent<PawnAnimationController>();
                if (ctrl != null)
                {
                    ctrl.pawnColorType = PawnColorType.Origin;
                }
            }
            
            ReFreshBtnZy();

            // Each card-group editing scene refreshes this card's red points: the normal editor
            // for every slot holding this card, the ShiLi editor only when isYuanjunView is false,
            // and the KuaFu editor through its own control.
            if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
            {
                GameObject obj = ObjectManage.GetMarkObject("CardGroup");
                if (obj != null)
                {
                    CardGroupModel group = CardSystem.GetInstance().CurrentCardList;
                    LoadCardGroup ctrl = obj.GetComponent<LoadCardGroup>();
                    CardModel[] cms = group.cm;
                    // Only slots whose card has this pcId are refreshed; null slots are skipped.
                    for (int i = 0; i < cms.Length; i++)
                    {
                        if (cms[i] != null && cms[i].pcId == _curCm.pcId)
                        {
                            ctrl.RefreshRedPoint(i, false, cms[i]);
                        }
                    }
                }
            }
            else if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
            {
                bool isYuanjunView = ShiLiCardGroupEditCtrl.inst.isYuanjunView;//是不是援军界面
                if (!isYuanjunView)
                {
                    //是阵容界面 升级成功后 应该移除界面上是否有小红点
                    GameObject obj = ObjectManage.GetMarkObject("ShiliCardGroup");
                    if (obj != null)
                    {
                        ShiLiLoadCardGroupCtrl ctrl = obj.GetComponent<ShiLiLoadCardGroupCtrl>();
                        ctrl.RefreshRedPointAfterGrowCard(_curCm);
                    }
                }
            }
            else if (SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
            {
                GameObject obj = ObjectManage.GetMarkObject("KuaFuCardGroup");
                if (obj != null)
                {
                    KuaFuLoadCardGroupCtrl ctrl = obj.GetComponent<KuaFuLoadCardGroupCtrl>();
                    ctrl.RefreshRedPointAfterGrowCard(_curCm);
                }
                Debug.LogError("跨服相关:TOCHECK");
            }
            _parentCtrl.RefreshRedPoints();
        });
    }

    void OnClickHelp()
    {
        HelpCtrl.GetInstance(false, string.Empty, 7);
    }

    /// <summary>
    /// Steps back with wrap-around; adding the count keeps the index non-negative, so index 0 of 4
    /// gives (0 - 1 + 4) % 4 = 3. With an empty list the modulo throws DivideByZeroException.
    /// </summary>
    void OnClickBefore()
    {
        clickChangeArmy((_currentModelIndex - 1 + _modelListCount) % _modelListCount);
    }

    /// <summary>
    /// For example, index 3 of 4 gives (3 + 1) % 4 = 0.
    /// </summary>
    void OnClickNext()
    {
        clickChangeArmy((_currentModelIndex + 1) % _modelListCount);
    }

    /// <summary>
    /// Switching is blocked below the role level from LevelOpenSystem entry 32; otherwise the index
    /// changes and the whole view is redrawn.
    /// </summary>
    void clickChangeArmy(int armyIndex)
    {
        int openLv = LevelOpenSystem.openLv(32);
        if (RoleData.Own().Lv < openLv)
        {
            AlertManager.ShowMini(Strings._(Strings.CampOpenLvToUnLockArmy).Replace("#", openLv.ToString()));
            return;
        }
        _currentModelIndex = armyIndex;
        RefreshUI();
    }
}
