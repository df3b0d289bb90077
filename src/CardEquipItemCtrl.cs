/*
 * Shows one equipment entry in a card's equipment list and lets the player equip it. Show builds
 * the prefab, and init stores the parent list, card group and current card. RefreshUi then draws
 * the icon, name, quality, type and which card uses the item. OnLoad hands the item to an empty
 * slot from the parent, whose callback refreshes the usage text.
 */
using UnityEngine;
using EDJson;

public class CardEquipItemCtrl : MonoBehaviour {

    public Transform equipAnchor;
    public UILabel name;
    public UILabel quality;
    public UILabel type;
    public UILabel useDesc;
    public UISprite bg;

    private int _addDepth;
    private EquipItemCtrl _itemCtrl;
    private EquipModel _equipModel;
    private CardEquipCtrl _parentCtrl;
    private CardGroupModel _group;
    private CardModel _currCm;
    void Start () 
    {
	}
	
	void Update () 
    {
	}


    public static CardEquipItemCtrl Show(CardEquipCtrl parentCtrl, Transform parent, EquipModel equip, CardGroupModel group, CardModel currCm, int addDepth,int index)
    {
        GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Equipment/CardEquipItem")) as GameObject;
        Transform tr = obj.transform;
        tr.parent = parent;
        tr.localPosition = Vector3.zero;
        tr.localScale = Vector3.one;
        Common.AddDepthOfChilds(obj, addDepth);
        CardEquipItemCtrl ctrl = obj.GetComponent<CardEquipItemCtrl>();
        ctrl.init(addDepth, parentCtrl ,group, currCm, equip , index);
        return ctrl;
    }

    void init(int addDepth, CardEquipCtrl parentCtrl ,CardGroupModel group ,CardModel cm, EquipModel equip,int index)
    {
        _addDepth = addDepth;
        _parentCtrl = parentCtrl;
        _group = group;
        _currCm = cm;
        RefreshUi(equip, index);
    }

    public void RefreshUi(EquipModel equip,int index)
    {
        if (index >= 0)
        {
            // The #0000 format pads to four digits, so index 7 gives item0007; a negative index
            // keeps the old object name.
            gameObject.name = "item"+index.ToString("#0000");
        }
        _equipModel = equip;
        // The icon control is created once and then reused, so later refreshes only update its
        // data.
        if (_itemCtrl == null)
        {
            _itemCtrl = EquipItemCtrl.Show(equip, equipAnchor, Vector3.zero, 1.0f, _addDepth+10, true, true, "Default", false, null);
        }
        else
        {
            _itemCtrl.RefreshDataAndUI(equip, true, true, null, true);
        }
        var typeInfo = equip.typeInfo;
        var rarityInfo = equip.rarityInfo;
        name.text = equip.name;
        // Missing rarity or type info leaves an empty value after the colon.
        quality.text = Strings._(Strings.Quality) + ":" + (rarityInfo == null ? string.Empty : rarityInfo.name);
        type.text = Strings._(Strings.Type) + ":" + (typeInfo == null ? string.Empty : typeInfo.name);
        RefreshUseDesc();
        gameObject.SetActive(true);
    }

    public void RefreshUseDesc()
    {
        // dicEquips maps each equipped item to its card. The owner's name gets one color when it
        // is the current card and another for any other card.
        if (_group != null && _group.dicEquips.ContainsKey(_equipModel))
        {
            CardModel m = _group.dicEquips[_equipModel];
            string colorHead = (m == _currCm ? "[ADFF94]" : "[FF7762]");
            useDesc.text = Strings._(Strings.EquipedBy).Replace("#", colorHead + _group.dicEquips[_equipModel].name + "[-]");
        }
        else
        {
            useDesc.text = Strings._(Strings.NoEquip);
        }
    }

    public GameObject equipItem
    {
        get
        {
            return _itemCtrl.gameObject;
        }
    }

    /// <summary>
    /// Returns the index of the first empty slot from the parent, or -1 when none exists.
    /// </summary>
    public int WillLoadEquipIndex()
    {
        CardEquipLoadItemCtrl it = _parentCtrl.GetAnNoEquipItem();
        if (it == null)
        {
            return -1;
        }
        return (int)it.getIndex();
    }

    public void OnLoad()
    {
        // Equipping requires the card's develop level to reach LevelOpenSystem entry 42.
        int n = LevelOpenSystem.openLv(42);
        if (_currCm.develop_level < n)
        {
            AlertManager.ShowMini(Strings._(Strings.OpenNeedDevelopLv).Replace("#", n.ToString()));
            return;
        }
        else
        {
            CardEquipLoadItemCtrl canItem = _parentCtrl.GetCurrFocusItem;
            bool isCurrCan = true;
            isCurrCan = false;
            // The target is the first empty slot from the parent, passed with isCurrCan false; if
            // there is no empty slot, nothing happens.
            canItem = _parentCtrl.GetAnNoEquipItem();

            if (canItem != null)
            {
                canItem.ChangeEquip(_equipModel, this, isCurrCan, delegate()
                {
                    RefreshUseDesc();
                });
            }
        }
    }

    /// <summary>
    /// Clicking the entry opens the item's detail view.
    /// </summary>
    public void OnClick()
    {
        _itemCtrl.ShowDetail();
    }
}
