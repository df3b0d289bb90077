/*
 * Draws and drives one node of the camp upgrade tree. ShowItem instantiates it and InitUI gives it
 * its own model plus the shared model list, which is used to find the prerequisite item. The node
 * draws an arrow from the prerequisite's live position and turns black while that prerequisite is
 * below max level. A first click focuses it, showing the description, the pawn, a sound and the
 * upgrade tip. A click on the item that is already focused sends the upgrade request, and a
 * success reaches RefreshUI through CampCtrl.RefreshItemsAfterUp.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampItemCtrl : MonoBehaviour
{
    /// <summary>
    /// Set while a position tween runs, so that Update keeps posCurrent and the arrow in step with
    /// the motion.
    /// </summary>
    public bool updatePos;
    float tweenDuration = 0.5f;

    public GameObject img;
    public UILabel level;
    public GameObject focusEffect;
    CampItemModel model;
    List<CampItemModel> models;
    CampCtrl parentCtrl;
    Transform itemParent;

    public GameObject upTip;
    public bool isBlackModel;

    public GameObject upEffect;
    AudioSource _audioSource;
    public AudioClip upAudio;


    /// <summary>
    /// The int value is sent as the first field of the upgrade request.
    /// </summary>
    enum upType
    {
        upAll = 1,
        singal = 2
    }

    bool _canUpAll;

    upType _currUpType;

    public CampCtrl GetParentCtrl
    {
        get { return parentCtrl; }
    }

    public CampItemModel data { get { return model; } }
	
	void Start () 
    {
        // This source plays the upgrade sound; it can be null, which RefreshUI checks.
        _audioSource = Common.PlayMuSicOnce();
        // Read once here, so changing CampCtrl.CanUpAll later does not affect items that already
        // exist.
        _canUpAll = CampCtrl.CanUpAll;
        _currUpType = _canUpAll ? upType.upAll : upType.singal;
	}

    void Update()
    {
        if (updatePos)
        {
            // All items tween together, and each one redraws its arrow from its own posCurrent and
            // its prerequisite's posCurrent in the same frame.
            model.posCurrent = transform.localPosition;
            DragArrow();
        }
    }

    public static CampItemCtrl ShowItem(Transform parentTrans, CampItemModel data, List<CampItemModel> datas, CampCtrl parentCtrl)
    {
        GameObject prefabGo = GameObject.Instantiate(Resources.Load("ScenePrefabs/Camp/CampItem")) as GameObject;
        Transform itemTrans = prefabGo.transform;
        itemTrans.parent = parentTrans;

        itemTrans.localScale = Vector3.one;
        // Starts in the begin layout, the state that CampCtrl marks with _isZoom = true.
        itemTrans.localPosition = data.posBegin;

        CampItemCtrl prefabCtrl = prefabGo.GetComponent<CampItemCtrl>();
        prefabCtrl.InitUI(parentTrans, data, datas, parentCtrl);
        return prefabCtrl;
    }

    private void InitUI(Transform parentTrans,CampItemModel data, List<CampItemModel> datas, CampCtrl parentCtrl)
    {
        model = data;
        models = datas;
        this.parentCtrl = parentCtrl;
        itemParent = parentTrans;

        TextureLoader.BeginLoad(img, "ArmyKind/" + data.img, null);

        level.text = data.level + "/" + data.maxLevel;

        // The arrow must exist before GrayTexture runs, because GrayTexture colours it and logs an
        // error if it is missing.
        DragArrow();
        GrayTexture(GetComponent<CampItemCtrl>());
        //一期新手，指兵车兵且无兵车时引导
        if (data.kindBig == CardKindBig.Archer && data.previousKindSmall <= 0)
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(22, 1, this.gameObject);
        }
    }

    //计算现有等级显示哪种颜色的模型
    private void GrayTexture(CampItemCtrl item)
    {
        // Items without a prerequisite keep their prefab colours. The item turns black while its
        // prerequisite is below max level, and white when the prerequisite is maxed or is not in
        // the list.
        CampItemModel itemModel = item.data;
        if (itemModel.previousKindSmall > 0)
        {
            CampItemModel previousModel = getModelBySmallKind(itemModel.previousKindSmall);

            UITexture texture = item.img.GetComponent<UITexture>();
            if (previousModel != null && previousModel.level < previousModel.maxLevel)
            {
                texture.color = Color.black;
                item.isBlackModel = true;

                GameObject arrowGo = item.GetArrow;
                if (arrowGo != null)
                {
                    arrowGo.GetComponent<UISprite>().color = Color.black;
                }
                else
                {
                    Debug.LogError("_arrow == null");
                }
            }
            else
            {
                texture.color = Color.white;
                item.isBlackModel = false;

                GameObject arrowGo = item.GetArrow;
                if (arrowGo != null)
                {
                    arrowGo.GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    Debug.LogError("_arrow == null");
                }
            }
        }
    }

    public void RefreshUI(bool isPlayEffect = false)
    {
        int lv = model.level;
        // Shown as "level/max", for example "2/3".
        level.text = lv + "/" + data.maxLevel;
        if (lv == data.maxLevel)
        {
            // Reaching max hides the tip and re-runs GrayTexture on each item whose prerequisite
            // is this one; for example, when kind 5 reaches 3/3, an item with previousKindSmall 5
            // turns white.
            upTip.SetActive(false);
            //设置下一级别的颜色
          List<CampItemCtrl> ctrls = parentCtrl.GetCtrls;
            for (int i = 0; i < ctrls.Count; i++)
            {
                CampItemCtrl ctr = ctrls[i];
                CampItemModel mod = ctr.data;
                if (model == getModelBySmallKind(mod.previousKindSmall))
                {
                    GrayTexture(ctr);
                }
            }
        }

        if (model.level <= model.maxLevel)
        {
            parentCtrl.itemDescCtrl.Refresh();
        }

        // Pushes the new level to every owned card of the same small kind.
        Dictionary<int, CardModel> ownCards = CardSystem.GetInstance().DicOwnCards;
        foreach (KeyValuePair<int, CardModel> kv in ownCards)
        {
            CardModel cardModel = kv.Value;
            if (cardModel.card_kind_small == model.kindSmall)
            {
                int currKindLv = model.level;
                cardModel.RefreshKindLv(currKindLv);
            }
        }


        //播放升级特效和音效
        if (isPlayEffect)
        {
            EffectController eff = upEffect.GetComponent<EffectController>();
            eff.Play();

            if (_audioSource != null)
            {
                // The current sound is stopped first so that the upgrade sound does not overlap
                // it.
                _audioSource.Stop();
                _audioSource.PlayOneShot(upAudio);
            }
        }
    }

    void OnClickItem()
    {
        CampItemCtrl item = GetComponent<CampItemCtrl>();
        // A click on an item that is not focused focuses it; a click on the focused item goes to
        // the else branch and tries the upgrade.
        if (parentCtrl.GetCurrentItem != item)
        {
            parentCtrl.UnActiveAllUpTip();

            CampItemDescCtrl desc = parentCtrl.itemDescCtrl;

            desc.InitUI(item, models);
            parentCtrl.ItemsMoveAnima(false, item);

            if (item.data.level < item.data.maxLevel)
            {
                // With upgrade-all on, the tip shows even on a black item; otherwise only an item
                // that is not black shows it.
                if (!_canUpAll)
                {
                    if (!isBlackModel)
                    {
                        upTip.SetActive(true);
                    }
                    else
                    {
                        upTip.SetActive(false);
                    }
                }
                else
                {
                    upTip.SetActive(true);
                }
                // Passing 0 points only sets the need label: this item's cost, or 0 when it is
                // maxed.
                GetParentCtrl.SubOwnPoints(model.upNeedJunGong, 0);
            }
            else
            {
                GetParentCtrl.SubOwnPoints(0, 0);
            }

            //一期新手兵车兵，点击后出对话
            if (data.kindBig == CardKindBig.Archer && data.previousKindSmall <= 0)
            {
                StoryGuideDialogCtrl.JudgeAndShowNext(22, 2, this.gameObject);
            }

            PawnColorType colorType = PawnColorType.Black;
            if (isBlackModel)
            {
                colorType = PawnColorType.Black;
            }
            else
            {
                colorType = PawnColorType.Origin;
            }

            // The pawn's colour follows isBlackModel, so a locked kind is shown as a black
            // silhouette.
            parentCtrl.CreatModel(parentCtrl.modelAnchor.transform, new Vector3(0,0,-200), colorType, model);

            string soundPath = Common.GetSoundById(model.sound);
            AudioClip clip = ResourceLoader.LoadSoundFromBuffer(soundPath);
            if (clip != null)
            {
                parentCtrl.GetComponent<AudioSource>().Stop();
                parentCtrl.GetComponent<AudioSource>().PlayOneShot(clip);
            }
            else
            {
                Debug.LogError("err! 无此音效:" + model.sound);
            }
        }
        else
        {
            // Grade 2 checks 38, grade 3 checks 39 and grade 4 or above checks 40; grade 1 or
            // below goes straight to OnClickUp.
            if (model.armyGrade == 2)
            {
                if (!LevelOpenSystem.needOpenByLv(38, true))
                    return;
            }
            else if (model.armyGrade == 3)
            {
                if (!LevelOpenSystem.needOpenByLv(39, true))
                    return;
            }
            else if (model.armyGrade >= 4)
            {
                if (!LevelOpenSystem.needOpenByLv(40, true))
                    return;
            }
            OnClickUp();
        }
    }

    //升级是本兵种升一级以后把最高可升级提升到多少
    void OnClickUp()
    {
        // Sent as "upType,kindSmall"; for example, single mode for kind 5 sends "2,5".
        string dataJson = ((int)_currUpType).ToString() + "," + model.kindSmall.ToString();
        DataHelper.GetInstance().RequestCommon(CommonReqType.UpdateArmy, false, dataJson, (m, s, rst) =>
       {
           // 0 means the army cannot be upgraded, 1 means it is at max level, 2 means success and
           // 3 means too few points. On success the parent's refresh coroutine runs on this item,
           // so it stops if this item is destroyed.
           int resultMessage = int.Parse(rst["resultMessage"].ToString());
           if (resultMessage == 0)
           {
               AlertManager.ShowMini(Strings._(Strings.CantUpArmy, true));
           }
           else if(resultMessage==1)
           {
               AlertManager.ShowMini(Strings._(Strings.ArmyIsMaxLV,true));
           }
           else if (resultMessage == 2)
           {
               StartCoroutine(parentCtrl.RefreshItemsAfterUp(rst));
           }
           else if (resultMessage == 3)
           {
               AlertManager.ShowMini(Strings._(Strings.ArmyUpNoPoints, true));
           }
       });
    }

    /// <summary>
    /// Linear search that returns the first model with that kindSmall, or null if there is none.
    /// </summary>
    private CampItemModel getModelBySmallKind(int kind)
    {
        for (int i = 0; i < models.Count; i++)
        {
            CampItemModel mod = models[i];
            if (mod.kindSmall == kind)
            {
                return mod;
            }
        }
        return null;
    }

    private GameObject _arrow;
    public GameObject GetArrow { get { return _arrow; } }

    /// <summary>
    /// Does nothing without a prerequisite found in the list. The arrow is created once, parented
    /// to the items' parent, placed at the midpoint of the two positions and stretched to their
    /// distance minus 78. For example, at (100,0) with the prerequisite at (0,0), the arrow sits at
    /// (50,0) with x scale 22.
    /// </summary>
    private void DragArrow()
    {
        if (model.previousKindSmall > 0)
        {
            Vector3 thisPos = model.posCurrent;
            Vector3 preItemPos = Vector3.zero;

            CampItemModel previousModel = getModelBySmallKind(model.previousKindSmall);
            if (previousModel != null)
            {
                preItemPos = previousModel.posCurrent;

                if (_arrow == null)
                {
                    _arrow = GameObject.Instantiate(Resources.Load("ScenePrefabs/Camp/CampArrow")) as GameObject;
                    _arrow.transform.parent = itemParent;
                }
                Transform arrTrans = _arrow.transform;

                arrTrans.localPosition = new Vector3((thisPos.x + preItemPos.x) / 2, (thisPos.y + preItemPos.y) / 2, 0);

                float len = Vector3.Distance(thisPos, preItemPos);
                arrTrans.localScale = new Vector3(len - 78, 20, 1);
                arrTrans.eulerAngles = new Vector3(0, 0, getAngel(preItemPos, thisPos));
            }
        }
    }

    public void ItemMoveAnima()
    {
        // Tweens only this item to posEnd, without the scale or focus handling done in
        // CampCtrl.ItemsMoveAnima.
        TweenPosition tp = TweenPosition.Begin(this.gameObject, tweenDuration, model.posEnd);
        tp.onFinished = this.OnFinishMove;
        updatePos = true;
    }

    private void OnFinishMove(UITweener tween)
    {
        updatePos = false;
    }

    /// <summary>
    /// Adds 180 to the angle between +x and from minus to, then negates it when that vector points
    /// down. For example, from (0,0) to (100,0) gives v = (-100,0), 180+180 = 360, which is 0°;
    /// from (0,0) to (0,100) gives v = (0,-100), 90+180 = 270, negated to -270, which is 90°.
    /// </summary>
    float getAngel(Vector3 fromVe, Vector3 toVec)
    {
        Vector3 v = fromVe - toVec;
        float angle = Vector3.Angle(new Vector3(1, 0, 0), v) + 180;
        if (v.y < 0)
        {
            angle = -angle;
        }
        return angle;
    }
}
