/*
 * Builds one selectable entry of a material-card picker. ShowMaterialItem creates the item prefab
 * under a parent and raises its widget depths, then InitData loads a small card view into
 * cardAnchor. If no card view is produced, a LoadCardBase marked isNull on CtrlForNull takes its
 * place. The optional init callback then fills one of the content panels, such as the rebirth or
 * Fujiang panels defined here. Clicks go through one static choose callback, so every item alive
 * at the time calls the callback of the latest ShowMaterialItem call.
 */
using System;
using UnityEngine;

public class MaterialCardContentOfFujiang : MonoBehaviour {
    public UILabel lableDesc;
    #region for Nav
    public UILabel labelTip;
    public UILabel labelYuanfen;
    public CardModel isFujiangForOtherCard;

    /// <summary>
    /// Activates the panel and sets the description. The tip and Yuanfen labels are hidden first
    /// and shown again only when their argument is non-null, so a reused panel does not keep a line
    /// from an earlier card.
    /// </summary>
    public void InitForFujiang(string desc, CardModel isFujiangForOther,  YuanfenData yuanfen) {
        isFujiangForOtherCard = isFujiangForOther;
        this.gameObject.SetActive(true);
        this.lableDesc.text = desc;
        // A description with a "%" and exactly two '+' signs splits into three pieces, for example
        // "A+B+5%". It is then shrunk to 85% of its current scale, which is multiplied rather than
        // set.
        if(this.lableDesc.text.Contains("%") &&
        this.lableDesc.text.Split(new char[]{'+'}).Length == 3){
            this.lableDesc.transform.localScale = this.lableDesc.transform.localScale * 0.85f;
        }
        this.labelTip.gameObject.SetActive(false);
        this.labelYuanfen.gameObject.SetActive(false);
        if(isFujiangForOther != null) {
            this.labelTip.gameObject.SetActive(true);
            // "#" in the localized tip is replaced by the name of the card this one already
            // serves.
            this.labelTip.text = Strings._(Strings.AlreadyFujiangTip, true).Replace("#", isFujiangForOther.name);
        }
        if(yuanfen != null) {
            this.labelYuanfen.gameObject.SetActive(true);
            this.labelYuanfen.text = Strings._(Strings.FujiangYuanfenPrefix, true) + yuanfen.yuanfen;
        }
    }
    #endregion
}

public class MaterialCardContentOfRebirth : MonoBehaviour {

    #region speical for Rebirth

    public UILabel labelName;
    public UILabel lableDesc;

    /// <summary>
    /// Shows the rebirth panel with the given name and description text.
    /// </summary>
    public void InitForRebirth(string name, string desc) {
        this.gameObject.SetActive(true);
        this.labelName.text = name;
        this.lableDesc.text = desc;
    }
    #endregion
}

/// <summary>
/// 在养成界面选择材料卡中的某个item脚本
/// </summary>
public class MaterialsCardItemCtrl : MonoBehaviour {
    public delegate void OnChoosedItem(LoadCardBase loadCtrl, MaterialsCardsCtrl closeCtrl, MaterialsCardItemCtrl itemCtrl);
    public delegate void OnInitItem(LoadCardBase loadCtrl, MaterialsCardItemCtrl itemCtrl);

    #region speical for Rebirth
    public   MaterialCardContentOfRebirth CtrlForRebirth;
    #endregion

    public MaterialCardContentOfFujiang CtrlForFujiang;
    public MaterialCardContentOfEquipHangUp CtrlForEquipHangUp;
    public MaterialCardContentNull CtrlForNull;

    public GameObject cardAnchor;
    public bool isFenghuang;
    public UILabel wu;

    private LoadCardBase _curLoadCtrl;
    private RebirthCardCtrl _rebirthCtrl;
    private MaterialsCardsCtrl _parentCtrl;
    /// <summary>
    /// Static, so it is shared by all items. Each ShowMaterialItem call overwrites it, and earlier
    /// items then call the newer callback.
    /// </summary>
    private static OnChoosedItem _onChoosedCard;

    void Start() {
        wu.text = "----" + Strings._(Strings.Wu, true) + "----";
    }

    void Update() {

    }

    /// <summary>
    /// The item's own widgets are shifted by addDepth, and its card view gets addDepth + 10 so the
    /// card sits above them. For example, 560 puts the card at 570.
    /// </summary>
    public static GameObject ShowMaterialItem(MaterialsCardsCtrl materialCt,
                                              CardModel cm, Transform parent,
                                              int addDepth, OnChoosedItem cbChoose,
                                              OnInitItem cbInit) {
        _onChoosedCard = cbChoose;
        GameObject prefab = GameObject.Instantiate(Resources.Load("ScenePrefabs/CardInfo/MaterialCardItem")) as GameObject;
        Transform tr = prefab.transform;
        tr.parent = parent;
        tr.localScale = Vector3.one;
        tr.localPosition = Vector3.zero;
        Common.AddDepthOfChilds(prefab, addDepth);
        prefab.GetComponent<MaterialsCardItemCtrl>().InitData(materialCt, cm, addDepth + 10, cbInit);
        return prefab;
    }

    void InitData(MaterialsCardsCtrl materialCt, CardModel cm, int addDepth, OnInitItem cbInit) {
        _parentCtrl = materialCt;
        _curLoadCtrl = LoadSimpleCard.ShowSimpleCard(null, cm, this.cardAnchor, Vector3.zero, 0.55f, addDepth, false, false, true, "Default");
        // When ShowSimpleCard returns null, a LoadCardBase flagged isNull is added to CtrlForNull
        // instead. This way both callbacks always receive a loadCtrl.
        if (_curLoadCtrl == null) {
            this._curLoadCtrl = this.CtrlForNull.gameObject.AddComponent<LoadCardBase>();
            this._curLoadCtrl.isNull = true;
        }
        if (cbInit != null)
            cbInit(this._curLoadCtrl, this);
    }

    /// <summary>
    /// Forwards a click to the shared choose callback, passing this item's card view and the owning
    /// window so the callback can close it. Nothing happens when no callback was given.
    /// </summary>
    void OnClickChooseMaterialCard() {

        if(_onChoosedCard != null) {
            _onChoosedCard(_curLoadCtrl, _parentCtrl, this);
        }
    }
}
