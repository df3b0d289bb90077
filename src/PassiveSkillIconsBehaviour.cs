/*
 * Shows up to six passive skill icons for one battle card. Awake finds the children psIcon1 to
 * psIcon6 and hides them. InitPassiveSkillsIcon fills one slot per skill in list order, loads its
 * icon texture, and subscribes to the card's PassiveSkillHandler trigger event, which OnDestroy
 * removes.
 */
using UnityEngine;
using BattleLogic ;

public class PassiveSkillIconsBehaviour : MonoBehaviour
{
    private PassiveSkillUnit[] _units;
    private PassiveSkillHandler _passiveSkillHandler;
    private BattleFieldView _fieldView;

    void Awake()
    {
        _fieldView = ObjectManage.GetMarkObject("BattleField").GetComponent<BattleFieldView>();
        // The six slots line up with the child names psIcon1 through psIcon6; a missing child
        // leaves its slot empty.
        _units = new PassiveSkillUnit[6];
        for (int i = 0; i < _units.Length; i++)
        {
            Transform tf = transform.FindChild("psIcon" + (i + 1));
            if (tf)
            {
                GameObject go = tf.gameObject;
                go.SetActive(false);
                _units[i].Icon = go;
                _units[i].Model = null;
            }
        }    
    }

    public void InitPassiveSkillsIcon(GameObject card)
    {
        BattleCardModel cm = card.GetComponent<BattleCardModel>() ;
        // A card with more than six passive skills runs past the slot array and throws.
        for(int i = 0; i < cm.ListPassiveSkills.Count; i++)
        {
            PassiveSkillModel psm = cm.ListPassiveSkills[i] ;
            _units[i].Icon.SetActive(true);
            if (_units[i].Icon != null)
            {
                _units[i].Model = psm;
                Transform flash = _units[i].Icon.transform.FindChild("flash");
                flash.GetComponent<UISprite>().alpha = 0;
                GameObject goTxt = _units[i].Icon.transform.FindChild ("txt").gameObject;
                LoadPassiveSkillIcon (goTxt, psm.BaseModel.sIcon + ".jpg");
            }
        }
        _passiveSkillHandler = card.GetComponent<PassiveSkillHandler>();
        _passiveSkillHandler.onTriggerPassiveSkill += HandleTriggerPassiveSkill;
    }

    void HandleTriggerPassiveSkill (PassiveSkillModel psm)
    {
    }

    /// <summary>
    /// Runs once per tween: it removes itself from onFinished, then fades the same object to alpha
    /// 0 over 0.25 s.
    /// </summary>
    private void OnFinishedFlashFirstStep(UITweener tween)
    {
        tween.onFinished -= OnFinishedFlashFirstStep;                     //  先执行闪动，然后再恢复图标
        TweenAlpha.Begin(tween.gameObject, 0.25f, 0 );
    }

    private void LoadPassiveSkillIcon (GameObject goTxt, string img)
    {
        UITexture txtBg = goTxt.GetComponent<UITexture>();
        TextureLoader.BeginLoad(txtBg.gameObject, "SkillIcons/" + img, null, false, false, string.Empty);
    }

    void OnDestroy()
    {
        if (_passiveSkillHandler)
        {
            // Unsubscribing stops the handler from keeping a reference to this destroyed component
            // and calling into it.
            _passiveSkillHandler.onTriggerPassiveSkill -= HandleTriggerPassiveSkill;
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}
