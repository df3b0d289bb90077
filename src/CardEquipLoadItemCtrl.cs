/*
 * Drives one equipment slot of a card on the card info screen. Show instantiates the slot prefab
 * under a parent, and init stores the card, group, group type and slot index, then draws the given
 * equipment without change popups. A click or ChangeEquip leads into onConfirmSelectEquip, which
 * redraws the slot and writes the equipment into the group's per-card array. It then passes that
 * array to the card system that matches the group type and refreshes red points in whichever group
 * editor scene is open. Dragging the equipment icon far enough unloads it, and a short drag tweens
 * it back; focus decides whether the button reads unload or change.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardEquipLoadItemCtrl : MonoBehaviour
{
    public Transform equipAnchor;
    public UILabel btnLabel;

    public GameObject noEquipContentGo;
    public GameObject hasEquipContentGo;
    public UILabel noEquipTip;
    public GameObject effect;
    public GameObject focusSprite;

    /// <summary>
    /// Slot position in the card's equipment array. init sets it from equipIndex, and
    /// onConfirmSelectEquip uses it as the array index.
    /// </summary>
    CardEquipItemIndex _currEquipIndex = CardEquipItemIndex.EquipOne;
    /// <summary>
    /// List item linked to the equipment now in this slot. After the next equip change,
    /// RefreshUseDesc is called on it, and then it is replaced by the item passed in.
    /// </summary>
    CardEquipItemCtrl _tobeRefreshItem;
    /// <summary>
    /// Depth offset for this slot's widgets. The equipment icon is created with this value plus 55.
    /// </summary>
    int _addDepth = 0;
    CardGroupModel _group;
    GroupModelType _groupType;
    CardModel _currCm;

    EquipItemCtrl _itemCtrl;
    EquipModel _model;
    CardEquipCtrl _parentCtrl;
    CardInfoBehaviour _cardInfoCtrl;
    
    /// <summary>
    /// Maps property ids to display names for the change popups; an id missing here gives an empty
    /// label.
    /// </summary>
    Dictionary<int, string> _allPropertyname;
    /// <summary>
    /// Fight power table from equipment_fight.json, keyed by rarity as a string. Each entry is read
    /// as three numbers: a base value, a value per equipLevel and a value per jueXingTime.
    /// </summary>
    Dictionary<string, object> _dicEquipFight;
    
    /// <summary>
    /// Set only by FocusThis. While it is true, a click unloads the equipment, or only unfocuses
    /// when the slot is empty.
    /// </summary>
    bool _isThisFocus = false;

    void Awake()
    {
        // Awake runs during Instantiate, so the empty-slot tip is set before init draws anything.
        noEquipTip.text = Strings._(Strings.NoEquip);
    }


    // Use this for initialization
    void Start () 
	{
	}

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Builds a slot from the Resources prefab, parents it, resets its local transform, raises its
    /// depth and initializes it. For example, equipIndex 0 names the object "item0001", because
    /// "#0000" pads to four digits.
    /// </summary>
    public static CardEquipLoadItemCtrl Show(CardInfoBehaviour cardInfoCtrl, CardEquipCtrl parentCtrl, Transform parent, CardGroupModel group, GroupModelType groupType, CardModel cm, EquipModel equip, int equipIndex, int addDepth)
    {
        GameObject go = Instantiate(Resources.Load("ScenePrefabs/CardInfo/CardEquipLoadItem")) as GameObject;
        Transform t = go.transform;
        go.name = "item" + (equipIndex + 1).ToString("#0000");

        // Assigning transform.parent keeps the world position, so local position and scale are
        // reset right after.
        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one;

        // Raises the depth of the prefab's existing child widgets. The equipment icon is created
        // later in init and gets its depth directly.
        Common.AddDepthOfChilds(go, addDepth);

        CardEquipLoadItemCtrl ctrl = go.GetComponent<CardEquipLoadItemCtrl>();

        ctrl.init(cardInfoCtrl, parentCtrl, group, groupType, cm, equip, equipIndex, addDepth);

        return ctrl;
    }

    void init(CardInfoBehaviour cardInfoCtrl, CardEquipCtrl parentCtrl, CardGroupModel group, GroupModelType groupType, CardModel cm, EquipModel equip, int equipIndex, int addDepth)
    {
        _cardInfoCtrl = cardInfoCtrl;
        _parentCtrl = parentCtrl;
        // The int becomes an enum but is later used as an array index, so it must be below
        // DataDef.kMaxEquipCount.
        _currEquipIndex = (CardEquipItemIndex)equipIndex;
        _group = group;
        _groupType = groupType;
        _currCm = cm;
        _addDepth = addDepth;

        _allPropertyname = EquipHelper.GetInstance().DicAllPropertys;
        _dicEquipFight = DataService.GetData("equipment_fight.json") as Dictionary<string, object>;

        // First display: no change popups, and the existing list item for this equipment is looked
        // up.
        RefreshUiByNewModel(equip, false, true);

    }

    /// <summary>
    /// Null while the slot is empty.
    /// </summary>
    public EquipModel GetCurrModel { get { return _model; } }

    /// <summary>
    /// Redraws the slot for a new equipment model and stores it as the current one. Unless this is
    /// the first display, it first shows popups comparing the old and new models. isFirstIn is true
    /// only from init.
    /// </summary>
    void RefreshUiByNewModel(EquipModel equip , bool isFocus = false, bool isFirstIn = false)
    {
        // This must run before _model is overwritten, because the old model is read from _model.
        if (!isFirstIn)
        {
            //需要播放增加减少动画 。逻辑是： 1 取出原始装备属性，遍历播放减少动画， 2 取出新的装备属性，遍历播放增加动画
            propertyChangedAnim(_model, equip);
        }
        
         _model = equip;

        //如果正准备替换已经存在的装备item的model，要先把这个item的model置空
        if (isFirstIn)
        {
            // If the parent already shows a list item for this equipment's peid, remember it so
            // the next change can refresh its usage text.
            Dictionary<int, CardEquipItemCtrl> existDic = _parentCtrl.GetExistItemDic;
             
            if (_model != null && existDic.ContainsKey(_model.peid))
            {
                _tobeRefreshItem = existDic[_model.peid];
            }
        }

        if (_model != null)
        {
            isCurrNoEquip = false;
            equipAnchor.gameObject.SetActive(true);
            hasEquipContentGo.SetActive(true);
            noEquipContentGo.SetActive(false);

            // The icon is created once and reused afterwards. Its local position at creation
            // becomes the rest point that drags return to.
            if (_itemCtrl == null)
            {


                _itemCtrl = EquipItemCtrl.Show(equip, equipAnchor, Vector3.zero, 1f, _addDepth + 55, true, true, "Default", false,null);

                GameObject go = _itemCtrl.gameObject;
                _originalPosition = go.transform.localPosition;
                UIEventListener.Get(go).onDrag = onDrag;
                UIEventListener.Get(go).onPress = onPress;
            
            }
            else
            {
                _itemCtrl.RefreshDataAndUI(equip);

            }

            
            
        } else {
            // Hiding the anchor keeps the icon object alive, so the next equip reuses it.
            isCurrNoEquip = true;
            equipAnchor.gameObject.SetActive(false);
            noEquipContentGo.SetActive(true);
            hasEquipContentGo.SetActive(false);
        }
        // Every redraw resets focus to isFocus, which defaults to false, so an unload leaves the
        // slot unfocused.
        FocusThis(isFocus);
    }

    /// <summary>
    /// Redraws the icon from the current model without popups or focus changes. It does nothing
    /// when the slot is empty or the icon was never created.
    /// </summary>
    public void RefreshUIWhenModelUp()
    {
        if (_model != null && _itemCtrl != null)
        {
            _itemCtrl.RefreshDataAndUI(_model);
        }
    }


    /// <summary>
    /// Builds popup texts for the swap. Each text is a key, with true for a loss shown in red and
    /// false for a gain shown in green. Only positive attribute values of the old model (minus) and
    /// the new model (plus) are listed, each followed by its fight power line.
    /// </summary>
    void propertyChangedAnim(EquipModel oldEquip, EquipModel newEquip)
    {
        //播放属性动画
        Dictionary<string, bool> needShowItems = new Dictionary<string, bool>();

        if (null != oldEquip)
        {
            Dictionary<int, float> oldPropertyDic = oldEquip.GetPropertyInfoDic;

            foreach (KeyValuePair<int, float> pair in oldPropertyDic)
            {
                if (pair.Value > 0)
                {
                    string prostr = _allPropertyname.ContainsKey(pair.Key) ? _allPropertyname[pair.Key] : string.Empty;

                    // CriticalPer is shown as a percentage, so 0.125 becomes "12.50%". Other
                    // values use two decimals, so 3 becomes "3.00".
                    string value = pair.Key == (int)AttriType.CriticalPer ? (pair.Value * 100).ToString("0.00") + "%" : pair.Value.ToString("0.00");

                    needShowItems.Add(prostr + " -" + value, true);
                }

            }


          
            //战斗力
            int fight = 0;
            // Fight power is base + perLevel × equipLevel + perStar × jueXingTime. For example,
            // entries "100","20","50" with equipLevel 3 and jueXingTime 1 give 100 + 60 + 50 =
            // 210. Entries go through ToString and int.Parse, so they must be integral.
            if(_dicEquipFight.ContainsKey(oldEquip.rarity.ToString()))
            {
                List<object> allFights = _dicEquipFight[oldEquip.rarity.ToString()] as List<object>;
          
                if(allFights.Count == 3)
                {
                    //种族基础战斗力 是字符串形式
                    int raceFight = int.Parse(allFights[0].ToString());

                    //强化战斗力 
                    int levelFight = int.Parse(allFights[1].ToString()) * oldEquip.equipLevel;

                    //解星战斗力
                    int starFight = int.Parse(allFights[2].ToString()) * oldEquip.jueXingTime;

                    fight += raceFight + levelFight + starFight;
                }

                // The line is added even if the entry does not hold exactly three values, and then
                // it shows 0. The '#' placeholder is removed from the localized label.
                needShowItems.Add(Strings._(Strings.FightPower).Replace("#", string.Empty) + " -" + fight, true);
            }
        }

        if (null != newEquip)
        {
            Dictionary<int, float> newPropertyDic = newEquip.GetPropertyInfoDic;

            foreach (KeyValuePair<int, float> pair in newPropertyDic)
            {
                if (pair.Value > 0)
                {
                    string prostr = _allPropertyname.ContainsKey(pair.Key) ? _allPropertyname[pair.Key] : string.Empty;

                    string value = pair.Key == (int)AttriType.CriticalPer ? (pair.Value * 100).ToString("0.00") + "%" : pair.Value.ToString("0.00");

                    needShowItems.Add(prostr + " +" + value, false);
                }
            }

  

            // Same formula as for the old equipment, applied to the new one.
            if(_dicEquipFight.ContainsKey(newEquip.rarity.ToString()))
            {
                int fight = 0;
                List<object> allFights = _dicEquipFight[newEquip.rarity.ToString()] as List<object>;
          
                if(allFights.Count == 3)
                {
                    //种族基础战斗力 是字符串形式
                    int raceFight = int.Parse(allFights[0].ToString());

                    //强化战斗力 
                    int levelFight = int.Parse(allFights[1].ToString()) * newEquip.equipLevel;

                    //解星战斗力
                    int starFight = int.Parse(allFights[2].ToString()) * newEquip.jueXingTime;

                    fight += raceFight + levelFight + starFight;
                }

                needShowItems.Add(Strings._(Strings.FightPower).Replace("#", string.Empty) + " +" + fight, false);
            }
        }

        playAnim(needShowItems);
    }



    /// <summary>
    /// Shows one mini alert per entry, red for losses and green for gains.
    /// </summary>
    void playAnim(Dictionary<string, bool> needShowItems)
    {
        //播放动画效果
        foreach (KeyValuePair<string, bool> pair in needShowItems)
        {
            string str = pair.Key;
            bool isReduce = pair.Value;

            AlertManager.ShowMiniWithColor(str, isReduce ? Color.red : Color.green);
        }

    }

    /// <summary>
    /// Shows or hides the focus sprite and switches the button text: unload when focused, change
    /// when not.
    /// </summary>
    public void FocusThis(bool isFocus)
    {
        _isThisFocus = isFocus;

        focusSprite.SetActive(isFocus);

        setUnLoadBtnStatus(isFocus);
    }

    /// <summary>
    /// Does nothing except show a notice while the card's develop_level is below the level required
    /// by LevelOpenSystem.openLv(42). Otherwise it toggles focus, and a focused click on an
    /// equipped slot unloads it.
    /// </summary>
    void OnClick()
    {
        int openLv = LevelOpenSystem.openLv(42);

        if (_currCm.develop_level < openLv)
        {
            string temp = Strings._(Strings.OpenNeedDevelopLv).Replace("#", openLv.ToString());
            AlertManager.ShowMini(temp);
            return;
        }

        if (_isThisFocus)
        {
            if (null != _model)
            {
                unLoadEquip();
            }
            else
            {
                FocusThis(false);
            }
        }
        else
        {
            // The parent is told after this slot focuses, so it can drop focus on the matching
            // slot.
            FocusThis(true);

            //取消同卡组内同佩戴位置的装备的焦点
            _parentCtrl.FocusNewItem(this);
        }
    }

   
	

    /// <summary>
    /// If the equipment is worn by another card in the group, a confirm dialog appears, and
    /// confirming moves it here and removes it from that card. If the current card already wears
    /// it, only a notice is shown. Unworn equipment is applied at once.
    /// </summary>
    public void ChangeEquip(EquipModel equip, CardEquipItemCtrl itemctrl, bool isFocusThisItem = true, CallBackVoid onEquipSuccess = null)
    {
        CardModel equipForOther = _group.EquipForOtherCard(equip);
       
        if (equipForOther != null)
        {

            if (equipForOther == _currCm)
            {
                AlertManager.ShowMini(Strings._(Strings.HasEquipCurrent));
            }
            else
            {
               
                string cardname = equipForOther.name;

                string currname = _currCm.name;
                // '#' is the other card's name and '@' is the current card's name.
                string alert = Strings._(Strings.AlreadyEquipConfirm).Replace("#", cardname).Replace("@", currname);
                
                AlertManager.ShowModal(alert, delegate
                {
                    onConfirmSelectEquip(equip, equipForOther,itemctrl, isFocusThisItem, onEquipSuccess);
                });
            }

        }
        else
        {
        
            //之前头像上显示的装备是否要卸载
            // 修改装备操作 （点装备的操作 1  j卸下 继续穿上　　2　卸下　不穿　 3　 换上　, 过程中要考虑　替换 ，以及英灵中该装备之前装备的英杰位置）
            onConfirmSelectEquip(equip, null , itemctrl, isFocusThisItem, onEquipSuccess);

        }
    }


    /// <summary>
    /// Applies the equipment, or null to unload, in this order: effect, slot redraw, group data,
    /// card system save, scene red points, card info reload, then the callback. The redraw happens
    /// before the null-group check, so the UI changes even when there is no group.
    /// </summary>
    void onConfirmSelectEquip(EquipModel equip, CardModel equipForOtherCard, CardEquipItemCtrl itemctrl, bool isFocusThisItem = true, CallBackVoid onEquipSuccess = null)
    {
        //美化工作. 播放动画和音效
        playEffect();

        RefreshUiByNewModel(equip, isFocusThisItem);

        if (_group == null) { return; }
   
        int equipCount = DataDef.kMaxEquipCount;

        //1 在distory表里置空原有数据
        if (equipForOtherCard != null)
        {
            // Reference comparison; only the first matching slot on the other card is cleared.
            for (int i = 0; i < equipCount; i++)
            {
                EquipModel _equip = _group.dicGroupEquip[equipForOtherCard][i];
                   
                if (_equip != null && _equip == equip)
                {
                    _group.dicGroupEquip[equipForOtherCard][i] = null;
                    break;
                }
            }
        }
       
        //2 修改group里的model
        if (!_group.dicGroupEquip.ContainsKey(_currCm))
        {
            // Cards with no equipment entry get an empty array of kMaxEquipCount slots.
            _group.dicGroupEquip[_currCm] = new EquipModel[equipCount];
        }

        EquipModel[] equips = _group.dicGroupEquip[_currCm];
        // Written in place, so the same array the group holds is passed to the card system; a null
        // equip clears the slot.
        equips[(int)_currEquipIndex] = equip;

        // Group types not listed here are updated only in the group dictionary.
        if (_groupType == GroupModelType.ShiLi)
        {
            ShiLiCardSystem.inst.ModifiedEquips(_group, _currCm, equips);
        }
        else if (_groupType == GroupModelType.Nomal)
        {
            CardSystem.GetInstance().ModifiedEquips(_currCm, equips);
        }
        else if (_groupType == GroupModelType.KuaFu)
        {
            KuaFuCardSystem.inst.ModifiedEquips(_group, _currCm, equips);
        }

        // Red points are refreshed on the editor of the current scene, found by its marked object;
        // if that object is missing, this step is skipped.
        if (SceneManager.GetInstance().CurSceneCmd == Scenes.CardGroupEdit)
        {
            GameObject loadCardGroupCtrlgo = ObjectManage.GetMarkObject("CardGroup");

            if (null != loadCardGroupCtrlgo)
            {
                CardGroupModel model = CardSystem.GetInstance().CurrentCardList;

                LoadCardGroup loadCardGroupCtrl = loadCardGroupCtrlgo.GetComponent<LoadCardGroup>();

                loadCardGroupCtrl.redPoints(model.cm);
            } 
        }else if (SceneManager.GetInstance().CurSceneCmd == Scenes.ShiLiCardGroupEdit)
        {
            // The ShiLi editor has two views, and each has its own marked object and controller.
            bool isInYingjunView = ShiLiCardGroupEditCtrl.inst.isYuanjunView;

             if (isInYingjunView)
            {
                GameObject shiliYingjunCtrlgo = ObjectManage.GetMarkObject("YauanJun");

                if (null != shiliYingjunCtrlgo)
                {
                    ShiLiYJGroupCtrl shiliYingjunCtrl = shiliYingjunCtrlgo.GetComponent<ShiLiYJGroupCtrl>();

                    shiliYingjunCtrl.RefreshCurrGroupAllRedpoint();
                }
             }else
             {
                 GameObject loadCardGroupCtrlgo = ObjectManage.GetMarkObject("ShiliCardGroup");

                 if (null != loadCardGroupCtrlgo)
                 {
                     ShiLiLoadCardGroupCtrl loadCardGroupCtrl = loadCardGroupCtrlgo.GetComponent<ShiLiLoadCardGroupCtrl>();

                     loadCardGroupCtrl.RefreshCurrGroupAllRedpoint();
                 }
             }
        }else if(SceneManager.GetInstance().CurSceneCmd == Scenes.KuaFuCardGroupEdit)
        {
            GameObject loadCardGroupCtrlgo = ObjectManage.GetMarkObject("KuaFuCardGroup");

            if (null != loadCardGroupCtrlgo)
            {
                KuaFuLoadCardGroupCtrl loadCardGroupCtrl = loadCardGroupCtrlgo.GetComponent<KuaFuLoadCardGroupCtrl>();

                loadCardGroupCtrl.RefreshCurrGroupAllRedpoint();
            }
        }
        _cardInfoCtrl.RefreshRedPoints();

        _cardInfoCtrl.Reload();

        if (onEquipSuccess != null)
        {
            onEquipSuccess();
        }

        //处理已显示关联item的刷新时间为“已佩戴”
        if (null != _tobeRefreshItem)
        {
            _tobeRefreshItem.RefreshUseDesc();
        }

        _tobeRefreshItem = itemctrl;

        //英杰激活动画效果
        if (null != _parentCtrl)
        {
          // The coroutine runs on this component, so Unity stops it if this slot's object is
          // destroyed or disabled.
          StartCoroutine( _parentCtrl.ActiveFalseJueXingEffect());
        }

    }

    void setUnLoadBtnStatus(bool isStatusUnload)
    {
        if (isStatusUnload)
        {
            btnLabel.text = Strings._(Strings.UnLoad);

        }
        else
        {
            btnLabel.text = Strings._(Strings.Change);
        }
    }

     /// <summary>
     /// Unloads with null for every argument, so no other card is touched, no list item is linked,
     /// and the slot ends unfocused.
     /// </summary>
     void unLoadEquip()
    {
        onConfirmSelectEquip(null, null,null); 
    }

    void OnClickUnLoad()
    {
    }


    public void playEffect()
    {
        EffectController effectController = effect.GetComponent<EffectController>();
       
        effectController.Play(false);
    }

    private Vector3 _originalPosition;
    /// <summary>
    /// Adds up horizontal drag deltas; reset on release.
    /// </summary>
    private float _moveDistance = 0;

    /// <summary>
    /// Keeps the pressed icon under the pointer. It projects the icon to screen space to get its
    /// depth, then turns the pointer position at that depth back into a world point. It relies on
    /// _go from onPress.
    /// </summary>
    void onDrag(GameObject go, Vector2 delta)
    {
        _moveDistance += delta.x;

        Vector3 mousePositionNow = Input.mousePosition;

        Vector3 screenPos = Camera.main.WorldToScreenPoint(_go.transform.position);

        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePositionNow.x, mousePositionNow.y, screenPos.z));

        _go.transform.position = worldPos;
    }

    /// <summary>
    /// On press, it records the icon and the pointer position and snaps the icon to rest. On
    /// release, a move beyond moveDistanceToUnload on either axis unloads. With 80, a move of 100
    /// px on x unloads, while 50 px on x and 60 px on y tweens back.
    /// </summary>
    void onPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            _go = go;
            _animTran = go.transform;
            _animTran.localPosition = _originalPosition;

            _press = Input.mousePosition;
        }
        else
        {
            Vector3 mousePositionCurrent = Input.mousePosition;

            if (Mathf.Abs(mousePositionCurrent.x - _press.x) > moveDistanceToUnload ||
                 Mathf.Abs(mousePositionCurrent.y - _press.y) > moveDistanceToUnload)
            {
                unLoadEquip();

                FocusThis(false);

                go.transform.localPosition = _originalPosition;
            }
            else
            {
                moveToBack();
            }

            FocusThis(false);

            _moveDistance = 0;
			
           
			
        }

    }

    private void moveToBack()
    {
        // Tweens the icon back to its rest position over duration seconds.
        TweenPosition.Begin(_go, duration, _originalPosition);
    }

    void OnFinished( UITweener tween)
    {
        moveToBack();
    }

    /// <summary>
    /// Length of the return tween, in seconds.
    /// </summary>
    public float duration = 0.2f;
    /// <summary>
    /// Pointer travel in pixels on either axis that turns a drag release into an unload.
    /// </summary>
    public float moveDistanceToUnload = 80;
    /// <summary>
    /// Mirrors whether _model is null; updated by every RefreshUiByNewModel call.
    /// </summary>
    public bool isCurrNoEquip = true;
    private GameObject _go;
    private Transform _animTran;
    private Vector3 _press;


    public CardEquipItemIndex getIndex()
    {
        return _currEquipIndex;
    }
}
