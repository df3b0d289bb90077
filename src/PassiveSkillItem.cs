/*
 * Shows one passive skill slot: its icon, level label, max-level marker and effects. Other code
 * sets ps and the flag fields, and Update acts on them on the next frame, then clears them.
 * Changes to the lock reach a RefreshSkillCardCtrl found exactly four parents up, which refreshes
 * the cost. Clicking the hover object shows the skill description in CardSkillInfoCtrl, with a
 * layout that depends on isSkillItemInOldScene.
 */
using UnityEngine;

public class PassiveSkillItem : Controller
{
    public PassiveSkillModel ps;
    public bool isNeedRefresh;
    public bool isNeedUnLock;
    private bool _isLock;
    /// <summary>
    /// Every assignment, even of an unchanged value, calls RefreshCost(false) on the
    /// RefreshSkillCardCtrl four levels up. The item must sit at that depth under it.
    /// </summary>
    public bool isLock
    {
        get
        {
            return _isLock;
        }
        set
        {
            _isLock = value;
            GameObject go = transform.parent.parent.parent.parent.gameObject;
            RefreshSkillCardCtrl ctrl = go.GetComponent<RefreshSkillCardCtrl>();
            ctrl.RefreshCost(false);
        }
    }
    public bool isPlayEffect_Nomal;
    public bool isPlayEffect_Special;
    public GameObject effectGo;
    public GameObject textureGo;
    public GameObject topLv;
    public GameObject hoverSkill;
    public UICheckbox cbSkill;
    public UILabel skillName1;
    public UILabel skillName2;
    public UILabel skillName3;
    public bool isSkillItemInOldScene;
    public int id;

    private string _oldTexImgPath;

    void Start()
    {
        UIEventListener.Get(hoverSkill).onHover = OnHover;
        UIEventListener.Get(hoverSkill).onClick = OnClickSkillName;
    }

    void Update()
    {
        // Each flag is cleared after it is handled, so one request gives one refresh or unlock.
        if (isNeedRefresh)
        {
            Refresh();
            isNeedRefresh = false;
        }
        if (isNeedUnLock)
        {
            isLock = false;
            isNeedUnLock = false;
        }
    }

    private void Refresh()
    {
        // id is passed to CardSkillInfoCtrl.Init and goes up by one on every refresh.
        id++;
        //技能特效
        if (isPlayEffect_Nomal)
        {
            effectGo.GetComponent<EffectController>().Play(true);
            isPlayEffect_Nomal = false;
        }
        LoadSkillTexture(ps.BaseModel.sIcon + ".jpg");
        // The top-level marker shows only at level 10.
        topLv.SetActive(ps.Lv == 10);
        int lv = ps.Lv;
        string strLv = lv.ToString();
        skillName3.text = string.Empty;
        strLv = "Lv" + strLv;
        // At level 0, skillName2 is cleared and skillName1 keeps whatever text it had.
        if (lv > 0)
        {
            skillName1.text = ps.BaseModel.NameWithoutLv;
            skillName2.text = strLv;
        }
        else
        {
            skillName2.text = string.Empty;
            skillName3.text = string.Empty;
        }

        if (isPlayEffect_Special)
        {
            // Pops the level label: it jumps at once to twice its base scale of 22, then shrinks
            // back to 22 over 0.1 seconds.
            Vector3 originScale = new Vector3(22, 22, 1);
            TweenScale.Begin(skillName2.gameObject, 0, originScale * 2);
            TweenScale.Begin(skillName2.gameObject, 0.1f, originScale);
            isPlayEffect_Special = false;
        }
        RemoveUIPanel(this.gameObject);
    }

    /// <summary>
    /// Reloads only when the icon path differs from the last one requested, so repeated refreshes
    /// of the same skill do not reload the texture.
    /// </summary>
    private void LoadSkillTexture(string path)
    {
        //图片加载优化
        if (string.IsNullOrEmpty(_oldTexImgPath) || path != _oldTexImgPath)
        {
            TextureLoader.BeginLoad(textureGo, "SkillIcons/" + path, true, 0f, null, false, false, string.Empty);
        }
        _oldTexImgPath = path;
    }

    /// <summary>
    /// isActive is inverted into isLock. The setter has already called RefreshCost(false), and this
    /// then calls RefreshCost with the new lock state.
    /// </summary>
    private void ClickLock(bool isActive)
    {
        isLock = !isActive;

        GameObject go = transform.parent.parent.parent.parent.gameObject;
        RefreshSkillCardCtrl ctrl = go.GetComponent<RefreshSkillCardCtrl>();
        ctrl.RefreshCost(isLock);
    }
    /// <summary>
    /// In the old scene the info panel gets width 200; otherwise it gets 550 and extra layout
    /// values.
    /// </summary>
    private void ShowSKillInfo()
    {
        if (isSkillItemInOldScene)
        {
            CardSkillInfoCtrl.GetInstance().Init(ps.Describe, this.gameObject, id, 200);
        }
        else
        {
            CardSkillInfoCtrl.GetInstance().Init(ps.Describe, this.gameObject, id, 550, true, 108f, 176f);
        }
    }

    private void HoverSkill(bool state)
    {
        if (state)
        {
            if (isSkillItemInOldScene)
            {
                CardSkillInfoCtrl.GetInstance().Init(ps.Describe, this.gameObject, id, 200);
            }
            else
            {
                CardSkillInfoCtrl.GetInstance().Init(ps.Describe, this.gameObject, id, 550, true, 108f, 176f);
            }
        }
        else
        {
            CardSkillInfoCtrl.GetInstance().ActiveGO(false);
        }
    }
    private void OnHover(bool state)
    {
    }
    private void OnHover(GameObject go, bool state)
    {
    }
    private void OnClickSkillName(GameObject go)
    {
        ShowSKillInfo();
    }
}
