/*
 * Runs the camp screen, where the player upgrades army kinds laid out as a tree. Checking one of
 * three tabs calls OnChangePage, which clears the old page, requests camp data, builds one
 * CampItemCtrl per local model and shows the first model's pawn. Clicking an item calls
 * ItemsMoveAnima, which highlights it, slides the description panel in and tweens every item
 * between its posBegin and posEnd layouts. A successful upgrade response is fed to
 * RefreshItemsAfterUp, which updates levels, the point labels and the pawn colour. A reset request
 * charges copper or yuanbao, and on success it reloads the card system and then the current page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one upgradeable army kind: its tree positions, its level and cap, its prices, its
/// prerequisite kind and the asset and animation names used to build its pawn.
/// </summary>
public class CampItemModel
{
    public int kindSmall; //兵种小类(1~17,26~33)
    public CardKindBig kindBig;//小类所属的大类
    public int armyGrade;//兵种阶级
    public int level;
    public int maxLevel;
    public int upNeedJunGong;
    public string name;
    public string img;
    public Vector3 posBegin;
    public Vector3 posEnd;
    public string desc;
    /// <summary>
    /// kindSmall of the item that must reach max level before this one unlocks; values of 0 or
    /// below mean no prerequisite, which is how every check on it in CampItemCtrl treats them.
    /// </summary>
    public int previousKindSmall;
    /// <summary>
    /// Live local position, written every frame while the item tweens; arrows are drawn from these
    /// values, not from posBegin or posEnd.
    /// </summary>
    public Vector3 posCurrent;
    public int camp;
    public int specialRestrain;
    public int price_soul;
    public int price_yuanbao;
    public string pathModel;
    public string pathMat;
    public string pathMatHorse;
    public string anim_idle;
    public string anim_run;
    public string anim_atk;
    public string anim_die;
    public string anim_repel;
    public string anim_victory;
    public string sound;

    /// <summary>
    /// Parameter order differs from field order: the two positions come after the prices, and the
    /// last parameter needJunGong fills upNeedJunGong.
    /// </summary>
    public CampItemModel(int kindSmall,CardKindBig type,int grade,int level, int maxLevel, string name, string img,int camp,int specialRestrain, int price_soul, int price_yuanbao, Vector3 posBe,Vector3 posAf,string desc,int previous
                         ,string pathModel, string pathMat,string pathMatHorse,
                         string anim_idle,string anim_run,string anim_atk, string anim_die, string anim_repel, string anim_victory, string sound,int needJunGong
)
    {
        this.kindSmall = kindSmall;
        this.kindBig = type;
        this.armyGrade = grade;
        this.level = level;
        this.maxLevel = maxLevel;
        this.name = name;
        this.img = img;
        this.posBegin = posBe;
        this.posEnd = posAf;
        this.desc = desc;
        this.previousKindSmall = previous;
        // Starts at the begin layout, matching the position ShowItem gives new items, so the first
        // arrows are drawn correctly.
        this.posCurrent = this.posBegin;
        this.camp = camp;
        this.price_soul = price_soul;
        this.price_yuanbao = price_yuanbao;
        this.specialRestrain = specialRestrain;

        this.pathModel = pathModel;
        this.pathMat = pathMat;
        this.pathMatHorse = pathMatHorse;
        this.anim_idle = anim_idle;
        this.anim_run = anim_run;
        this.anim_atk = anim_atk;
        this.anim_die = anim_die;
        this.anim_repel = anim_repel;
        this.anim_victory = anim_victory;
        this.sound = sound;

        this.upNeedJunGong = needJunGong;
    }
}

public class NetCampData
{
    public int card_kind_lv;

    public NetCampData(int card_kind_lv)
    {
        this.card_kind_lv = card_kind_lv;
    }
}

public class CampCtrl : MonoBehaviour
{
    /// <summary>
    /// Shared by the description panel slide and the item position and scale tweens, so they finish
    /// together.
    /// </summary>
    float tweenDuration = 0.5f;
    public float modelRotationDuration = 0.01f;
    public Vector3 modelRotVec = new Vector3(0, 1, 0);

    public Transform itemsParent;
    public CampItemDescCtrl itemDescCtrl;

    Vector3 _descGoOrigPos;
    public GameObject modelAnchor;
    public UILabel havePointLabel;
    public UILabel needPointLabel;
    public GameObject modelGo;
    public UILabel resetTongqian;
    public UILabel resetYuanbao;
    public UILabel checkLabel1;
    public UILabel checkLabel2;
    public UILabel checkLabel3;
    public UILabel reSetlabel;
    public UILabel needLabel;
    public UILabel allLabel;

    public UICheckbox[] CheckBoxBtns;
    /// <summary>
    /// Index of the checked tab in CheckBoxBtns; OnClickGong, OnClickBu and OnClickQi set it to 0,
    /// 1 and 2, and OnClickTab steps from it.
    /// </summary>
    int curBtnsIndex = 0;

    /// <summary>
    /// Actions a tap on the pawn cycles through: the first tap attacks, the second moves, the third
    /// attacks again.
    /// </summary>
    BattleLogic.ActionState[] anims = new BattleLogic.ActionState[] {BattleLogic.ActionState.Attack, BattleLogic.ActionState.Move };

    GameObject _pawnModel;
    Vector3 _modelOringRotat;
    int _currentAnim = 0;

    /// <summary>
    /// Local count of owned points; SubOwnPoints lowers it without asking the server, and
    /// SetOwnPoints overwrites it with the server value.
    /// </summary>
    int _currentPoint = 0;

    List<CampItemCtrl> ctrls = new List<CampItemCtrl>();
    CampItemCtrl _currentFocusItem;
    public CampItemCtrl GetCurrentItem { get { return _currentFocusItem; } }

    public List<CampItemCtrl> GetCtrls { get { return ctrls; } }

    /// <summary>
    /// True while the items sit at posBegin at full scale with no panel, and false while they sit
    /// at posEnd around a focused item; it lets ItemsMoveAnima skip re-tweening.
    /// </summary>
    private bool _isZoom = true;

    CardKindBig _currentKingBig;

    public AudioClip[] clips;

    /// <summary>
    /// Persisted through Cookie under "CampCanUpAll"; a missing key reads as false, and the setter
    /// stores bool.ToString text, which bool.Parse reads back.
    /// </summary>
    public static bool CanUpAll
    {
        get
        {
            if (!Cookie.Exist("CampCanUpAll",true))
            {
                return false;
            }
            else
            {
                string str = Cookie.Get("CampCanUpAll",true);
                return bool.Parse(str);
            }
        }
        set
        {
            bool canUpAll = value;
            Cookie.Set("CampCanUpAll", canUpAll.ToString(), true);
        }
    }

    void Start()
    {
        SoundSystem.GetInstance().ZhiXiaCommon(SoundSystem.audiosCommon, false);
        // Saved before any tween so that each later slide of the description panel ends at its
        // starting position.
        _descGoOrigPos = itemDescCtrl.transform.localPosition;
        setResetCost();

        checkLabel1.text = Strings._(Strings.RestrainArmy[1], true);
        checkLabel2.text = Strings._(Strings.RestrainArmy[0], true);
        checkLabel3.text = Strings._(Strings.RestrainArmy[2], true);
        reSetlabel.text = Strings._(Strings.ReSet, true);

        needLabel.text = Strings._(Strings.NeedJunGong, true);
        allLabel.text = Strings._(Strings.AllJunGong, true);
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled screen does not clear the camp data on a
        // scene return.
        SceneManager.onWillReturnScene += OnWillReturn;
    }

    void OnDisable()
    {
        SceneManager.onWillReturnScene -= OnWillReturn;
    }

    /// <summary>
    /// Drops the cached camp data and resources before leaving the scene, then returns true.
    /// </summary>
    bool OnWillReturn()
    {
        Common.ClearCampDatas();
        ResourceLoader.ClearCache(true);
        return true;
    }

    public bool logPosition;
    void Update()
    {
        // Debug aid: ticking logPosition prints each item's name and local position once, then
        // clears the flag.
        if (logPosition)
        {
            string str = string.Empty;
            logPosition = false;
            for (int i = 0; i < ctrls.Count; i++)
            {
                str += ctrls[i].data.name + " : " + ctrls[i].transform.localPosition + " \n";
            }
            Debug.LogError(str);
        }
    }

    public void OnClickTab()
    {
         // Pre-increments and wraps, so from index 2 the next box is (2+1)%3 = 0; checking that
         // box fires its handler, which sets curBtnsIndex to its own value.
         CheckBoxBtns[(++curBtnsIndex) % 3].isChecked = true; 
    }

    public void SetOwnPoints(int needPoint,int ownPoint)
    {
        // Need is shown separately because it depends on the focused item, while own points come
        // from the server.
        _currentPoint = ownPoint;
        havePointLabel.text = _currentPoint.ToString();
        needPointLabel.text = needPoint.ToString();
    }

    //某个兵种升级减积分的时候可能及时更新后面的积分
    public void SubOwnPoints(int nextNeedPoint,int subPoint)
    {
        // Callers that pass 0 only refresh the labels and set the need shown for the focused item,
        // as OnClickItem and MoveToBottom do.
        _currentPoint -= subPoint;
        havePointLabel.text = _currentPoint.ToString();
        needPointLabel.text = nextNeedPoint.ToString();
    }

    private void setResetCost()
    {
        // int.Parse throws if either config value is missing or not numeric.
        int costTongqian = int.Parse(ConfigSystem.GetInstance().GetParamByKey("price_reset_tongqian"));
        int costYuanbao = int.Parse(ConfigSystem.GetInstance().GetParamByKey("price_reset_yuanbao"));
        resetTongqian.text = costTongqian.ToString();
        resetYuanbao.text = costYuanbao.ToString();
    }

    void OnClickGong(bool isChecked)
    {
        // Acts only on the box becoming checked, so the uncheck event sent to the previously
        // checked tab does not reload the page.
        if (isChecked)
        {
            curBtnsIndex = 0;
            OnChangePage(CardKindBig.Archer);
        }
    }
    void OnClickQi(bool isChecked)
    {
        if (isChecked)
        {
            curBtnsIndex = 2;
            OnChangePage(CardKindBig.Knight);
        }
    }
    void OnClickBu(bool isChecked)
    {
        if (isChecked)
        {
            curBtnsIndex = 1;
            OnChangePage(CardKindBig.Foot);
        }
    }

    private void OnChangePage(CardKindBig kind)
    {
        // Kept so that reset requests send the current kind and a successful reset reloads the
        // same page.
        _currentKingBig = kind;
        // Old data and item objects are cleared before the request, so the previous tab's items
        // are not left on screen while waiting.
        Common.ClearCampDatas();
        Common.ClearAllOldContents(itemsParent.transform);
        Common.RequestCampDatas((netDatas, point) =>
        {
            // Need is 0 because no item is focused on a fresh page.
            SetOwnPoints(0, point); 

            ResourceLoader.ClearCache(false);
            // New items are created at posBegin, so the layout state and the animation cycle are
            // reset to match.
            _isZoom = true;
            _currentAnim = 0;
            var initDatas = Common.GetLocalCampDatas(kind, netDatas);
            CreateItems(initDatas);

            var createColor = PawnColorType.Black;
            // The first model is shown on entry; level 0 shows it as a black silhouette. This
            // needs at least one item in initDatas.
            if (initDatas[0].level > 0)
                createColor = PawnColorType.Origin;
            CreatModel(modelAnchor.transform, new Vector3(0,0,-200), createColor, initDatas[0]);
        });
    }

    public void CreatModel(Transform parent,Vector3 localPos,PawnColorType colorType,CampItemModel data)
    {
        Common.ClearAllOldContents(modelAnchor.transform);

        _currentAnim = 0;
        _modelOringRotat = new Vector3(0, 180, 0);
        // The pawn arrives in a callback, so _pawnModel is only set once loading finishes; tapping
        // before then only logs an error.
        Common.CreateArmyUI(parent, localPos, false, colorType,BattleLogic.CardFaction.Red, data, pawn =>
        {
            _pawnModel = pawn;
            StartCoroutine(startPlayerCurAnim());
            modelGo.SetActive(true);
        });
    }

    /// <summary>
    /// Plays the current entry of anims, advances the index, waits 1.5 s and then returns to Idle,
    /// checking anim first in case the pawn was destroyed during the wait.
    /// </summary>
    IEnumerator startPlayerCurAnim()
    {
        if (_pawnModel != null)
        {
            PawnAnimationController anim = _pawnModel.GetComponent<PawnAnimationController>();
            if (anims[_currentAnim] == BattleLogic.ActionState.Attack)
            {
                anim.Attack();
            }
            else
            {
                anim.State = anims[_currentAnim];
            }

            _currentAnim = (_currentAnim + 1) % anims.Length;
            yield return new WaitForSeconds(1.5f);
            if (anim != null)
            {
                anim.State = BattleLogic.ActionState.Idle;
            }
        }
    }

    void OnClickModel()
    {
        if (_pawnModel == null)
        {
            Debug.LogError("_pawnModel is null");
            return;
        }
        // Restarting lets a tap cut the 1.5 s wait short and play the next action at once.
        StopCoroutine("startPlayerCurAnim");
        StartCoroutine("startPlayerCurAnim");
    }

    /// <summary>
    /// Sets the focus and toggles the description panel on every call, but tweens the layout only
    /// when isZoom differs from the current state.
    /// </summary>
    public void ItemsMoveAnima(bool isZoom, CampItemCtrl itemCtr)
    {
        _currentFocusItem = itemCtr;
        EffectWhenClikItem(_currentFocusItem);

        if (!isZoom)
        {
            // Unzoomed means an item is selected, so the panel slides up from below to its saved
            // position.
            itemDescCtrl.gameObject.SetActive(true);
            ShowGradual.beginMove(true, itemDescCtrl.gameObject, _descGoOrigPos, ShowGradual.enumDir.Vertical_BottomBegin, null, 20, tweenDuration);
        }
        else 
        {
            UnActiveAllUpTip();
            itemDescCtrl.gameObject.SetActive(false);
        }

        // Clicking another item while already unzoomed only moves the focus and does not tween
        // again.
        if (_isZoom == isZoom)
            return;
        _isZoom = isZoom;


        for (int i = 0; i < ctrls.Count; i++)
        {
            CampItemCtrl ctrl = ctrls[i];
            Vector3 pos = isZoom ? ctrl.data.posBegin : ctrl.data.posEnd;
            TweenPosition tp = TweenPosition.Begin(ctrl.gameObject, tweenDuration, pos);
            // The focused item keeps the scale 1 set by EffectWhenClikItem; the others shrink to
            // 0.8 in the focus layout or grow back to 1.
            if (ctrl != _currentFocusItem)
            {
                TweenScale.Begin(ctrl.gameObject, tweenDuration, isZoom ? Vector3.one : new Vector3(0.8f, 0.8f, 0.8f));
            }

            tp.onFinished = this.OnFinishMove;
            tp.method = UITweener.Method.EaseOut;
            // Makes each item's Update copy its tweened position into posCurrent and redraw its
            // arrow until OnFinishMove clears the flag.
            ctrl.updatePos = true;
        }
    }

    private void OnFinishMove(UITweener tween)
    {
        tween.GetComponent<CampItemCtrl>().updatePos = false;
    }

    void MoveToBottom()
    {
        // Refreshes the labels with need 0, then deselects: a null focus clears every highlight
        // and returns the items to posBegin.
        SubOwnPoints(0, 0);
        ItemsMoveAnima(true, null);
    }

    private void CreateItems(List<CampItemModel> datas)
    {
        itemDescCtrl.gameObject.SetActive(false);
        ctrls.Clear();
        for (int i = 0; i < datas.Count; i++)
        {
            // Each item gets the whole list so that it can look up its prerequisite by kindSmall.
            CampItemCtrl ctrl = CampItemCtrl.ShowItem(itemsParent, datas[i], datas,GetComponent<CampCtrl>());
            ctrls.Add(ctrl);
        }
    }

    /// <summary>
    /// UpdateArmyID is a '#'-separated list of "kindSmall;level" entries; for example "5;2#6;1#"
    /// sets kind 5 to level 2 and kind 6 to level 1, and skips the empty tail. Only the first
    /// matching item is updated per entry, and a 0.2 s wait between updates staggers their effects.
    /// </summary>
    public System.Collections.IEnumerator RefreshItemsAfterUp(Dictionary<string, object> rst)
    {
        string allUpItemDetails = rst["UpdateArmyID"].ToString();
        if (!string.IsNullOrEmpty(allUpItemDetails))
        {
            string[] items = allUpItemDetails.Split('#');
            for (int i = 0; i < items.Length; i++)
            {
                if (!string.IsNullOrEmpty(items[i]))
                {
                    string[] subItem = items[i].Split(';');
                    int smallKind = int.Parse(subItem[0].ToString());
                    int lv = int.Parse(subItem[1].ToString());
                    for (int j = 0; j < ctrls.Count; j++)
                    {
                        CampItemCtrl itemCtrl = ctrls[j];
                        CampItemModel itemModel = itemCtrl.data;
                        if (itemModel.kindSmall == smallKind)
                        {
                            itemModel.level = lv;

                            // The upgrade effect plays only when the new level is above 0.
                            itemCtrl.RefreshUI(lv > 0);

                            yield return new WaitForSeconds(0.2f);
                            break;
                        }
                    }
                }
            }
        }

        int nowOwnPoints = int.Parse(rst["PointRemain"].ToString());
        CampItemCtrl currCtrl = GetCurrentItem;
        CampItemModel currModel = currCtrl.data;
        // Need is the focused item's cost, or 0 once it is at max level; this step needs a focused
        // item and a loaded pawn.
        int nextNeedPoint = currModel.upNeedJunGong;
        if (currModel.level == currModel.maxLevel)
        {
            nextNeedPoint = 0;
        }
        SetOwnPoints(nextNeedPoint, nowOwnPoints);


        PawnAnimationController pawnAnim = _pawnModel.GetComponent<PawnAnimationController>();
        // Restores the pawn's colours once the focused item is no longer black, for example after
        // its prerequisite reached max level earlier in this refresh.
        if (!currCtrl.isBlackModel && pawnAnim != null)
        {
            pawnAnim.pawnColorType = PawnColorType.Origin;
        }
    }

    public void UnActiveAllUpTip()
    {
        for (int i = 0; i < ctrls.Count; i++)
        {
            ctrls[i].upTip.SetActive(false);
        }
    }

    void EffectWhenClikItem(CampItemCtrl item)
    {
        // With no item, only the focus effects are cleared and scales are left to the tweens;
        // otherwise the chosen item is set to scale 1 and every other item to 0.8 at once.
        if (item == null)
        {
            for (int i = 0; i < ctrls.Count; i++)
            {
                CampItemCtrl ctrl = ctrls[i];
                ctrl.focusEffect.SetActive(false);
            }
            return;
        }
        for (int i = 0; i < ctrls.Count; i++)
        {
            CampItemCtrl ctrl = ctrls[i];
            if (ctrl == item)
            {
                item.transform.localScale = Vector3.one;
                item.focusEffect.SetActive(true);
            }
            else
            {
                ctrl.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                ctrl.focusEffect.SetActive(false);
            }
        }
    }

    private void OnClickResetByTongQian()
    {
        // Cost type 1 pays with copper; the reset type is the int value of the current big kind.
        requestReset(1, (int)_currentKingBig);
    }

    private void OnClickResetByYuanBao()
    {
        // The yuanbao reset (cost type 2) goes out only after the player confirms the modal.
        AlertManager.ShowModal(Strings._(Strings.campTip, true), () => { requestReset(2, (int)_currentKingBig); }, "Top",true);
    }

    private void requestReset(int costType, int resetType)
    {
        // Sent as "costType,resetType", for example "2,<big kind as int>".
        var dataJson = costType.ToString() + "," + resetType.ToString();
        DataHelper.GetInstance().RequestCommon(CommonReqType.ResetCamp, false, dataJson, (m, s, rst) =>
        {
            // Player info is reloaded before the result is checked, so the currencies refresh
            // whatever the outcome.
            Dictionary<string, object> dicPlayInfo = EDJson.Json.Deserialize(rst["player_info"].ToString()) as Dictionary<string, object>;
            RoleData.Own().LoadPlayInfo(dicPlayInfo);

            // 0 and 1 mean too little currency, 2 means success and reloads the card system and
            // then the page, and 3 means the camp is already at its initial state; any other code
            // does nothing.
            int resultMessage = int.Parse(rst["resultMessage"].ToString());
            if (resultMessage == 0)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreGoldRequired, true));
            }
            else if (resultMessage == 1)
            {
                AlertManager.ShowMini(Strings._(Strings.MoreDaobiRequired, true));
            }
            else if (resultMessage == 2)
            {
                CardSystem.GetInstance().UpdateCardSystem(() =>
                {
                    OnChangePage(_currentKingBig);
                });
            }
            else if (resultMessage == 3)
            {
                AlertManager.ShowMini(Strings._(Strings.CampSkillInitialState, true));
            }

        }); 
    }
}
