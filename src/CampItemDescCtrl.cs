/*
 * Fills a description panel for one camp item. InitUI stores the clicked item controller, its
 * model and the full model list, then calls Refresh, which writes the name, the army attribute
 * labels, the restraint text and the passive skill section from that model. The list is kept only
 * so getModelBySmallKind can find a model's prerequisite by kindSmall while the name suffix is
 * chosen. Refresh can run again after the model changes, but InitUI must run first or model and
 * _models are unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampItemDescCtrl : MonoBehaviour {

    public UILabel name;
    public UILabel shanBi;
    public UILabel gongSu;
    public UILabel baoJi;
    public UILabel baojishanghai;
    public UILabel mingZhong;
    public UILabel kangBao;
    public UILabel yiSu;
    public UILabel huJia;
    public UILabel gongJiFanwei;
    public UILabel faKang;
    public UILabel huJiaChuanTou;
    public UILabel faShuChuanTou;
    public UILabel gongJiLiJiaCheng;
    public UILabel xueLiangJiaCheng;
    public UILabel passiveSkillName;
    public UILabel passiveSkillDesc;
    public UILabel armyRestraint;
    public UILabel title;

    public GameObject img;

    public CampItemModel model;
    /// <summary>
    /// Every model of the set, used only to look up prerequisites; it stays null until InitUI runs.
    /// </summary>
    private List<CampItemModel> _models;
    public CampItemCtrl item;

    public GameObject passivSkillGo;

    private void Start()
    {
        // The title is localized once at Start and not changed afterwards.
        title.text = Strings._(Strings.CampTitle);
    }


    private void Update()
    {
    }

    public void InitUI(CampItemCtrl itemCtrl, List<CampItemModel> allModel)
    {
        CampItemModel m = itemCtrl.data;
        item = itemCtrl;
        model = m;
        _models = allModel;
        Refresh();
    }

    public void Refresh()
    {
        // n is the level used to preview an unowned item: one above the current level, capped at
        // maxLevel. For example, level 3 of 5 gives 4 and level 5 of 5 gives 5.
        int n = 0;
        int i = model.level;
        if (i >= model.maxLevel)
        {
            n = model.maxLevel;
        }
        else
        {
            n = i + 1;
        }

        ArmyAttriModel a = new ArmyAttriModel();
        // Level 0 means not yet owned, so the name gets a colored status suffix and the attributes
        // of level n (level 1) are shown. If a prerequisite is named but not found in _models, the
        // name label keeps its previous text.
        if (i == 0)
        {
            if (model.previousKindSmall > 0)
            {
                CampItemModel temp = getModelBySmallKind(model.previousKindSmall);
                if (temp != null)
                {
                    // A prerequisite below its max level selects the Unlocked string. One at its
                    // max level selects UnActivate, as does having no prerequisite.
                    if (temp.level < temp.maxLevel)
                    {
                        name.text = model.name + SkillSystem.kColors[3] + Strings._(Strings.Unlocked) + SkillSystem.kColors[0];
                    }
                    else
                    {
                        name.text = model.name + SkillSystem.kColors[3] + Strings._(Strings.UnActivate) + SkillSystem.kColors[0];
                    }
                }
            }
            else
            {
                name.text = model.name + SkillSystem.kColors[3] + Strings._(Strings.UnActivate) + SkillSystem.kColors[0];
            }
            a = CardModel.GetArmyAttri(model.kindSmall, n);
        }
        else
        {
            name.text = model.name;
            a = CardModel.GetArmyAttri(model.kindSmall, i);
        }
        shanBi.text = Strings._(Strings.ShanBi).Replace("#", a.hide_rate.ToString());
        gongSu.text = Strings._(Strings.GongSu).Replace("#", a.atk_speed.ToString());
        baoJi.text = Strings._(Strings.BaoJi).Replace("#", a.critical_rate.ToString());
        // critical_per is shown as a total multiplier percentage, so 0.5 becomes (1 + 0.5) * 100 =
        // 150%.
        baojishanghai.text = Strings._(Strings.BaoJiPer).Replace("#", (1+a.critical_per)*100 + "%");
        mingZhong.text = Strings._(Strings.MingZhong).Replace("#", a.hit_rate.ToString());
        kangBao.text = Strings._(Strings.RenXing).Replace("#", a.tenacity.ToString());
        yiSu.text = Strings._(Strings.YiDong).Replace("#", a.move_speed.ToString());
        huJia.text = Strings._(Strings.HuJia).Replace("#", a.armor.ToString());
        faKang.text = Strings._(Strings.SkillHuJia).Replace("#", a.skill_armor.ToString());
        gongJiFanwei.text = Strings._(Strings.GongJiFanWei).Replace("#", a.atk_distance.ToString());
        huJiaChuanTou.text = Strings._(Strings.HuJiaChuanTou).Replace("#", a.armor_chuantou.ToString());
        faShuChuanTou.text = Strings._(Strings.FaShuChuanTou).Replace("#", a.skill_chuantou.ToString());
        gongJiLiJiaCheng.text = Strings._(Strings.GongJiLiJiaCheng).Replace("#", a.atk_bonus.ToString()+"%");
        xueLiangJiaCheng.text = Strings._(Strings.XueLiangJiaCheng).Replace("#", a.hp_bonus.ToString() + "%");

        // int.Parse throws if the config value is null or not an integer.
        int bonus = int.Parse(ConfigSystem.GetInstance().GetParamByKey("army_camp_restrain"));
        // kindBig indexes the RestrainArmy table directly, so its integer value must be within
        // that array's range.
        string basic = Strings._(Strings.RestrainArmy[(int)model.kindBig]);
        string r = Strings._(Strings.ArmyRestraintBasic).Replace("#", basic);
        if (model.specialRestrain != 0)
        {
            string specialType = Common.GetCampDataWithoutLv(model.specialRestrain).name;
            r += Strings._(Strings.ArmyRestraintSpecial).Replace("#", specialType);
        }
        // Any camp value other than 100 appends a clause in which @ and $ are replaced by the two
        // camp names and # by the config bonus.
        if (model.camp != 100)
        {
            string camp = Strings._(Strings.Camp[model.camp]);
            string camp2 = Strings._(Strings.Camp2[model.camp]);
            r += Strings._(Strings.ArmyRestraintPersonal).Replace("@", camp).Replace("$", camp2).Replace("#", bonus.ToString());
        }
        armyRestraint.text = r;

        // A psid of 0 means no passive skill, so the whole skill block is hidden; otherwise its
        // name, description and icon are loaded.
        if (a.psid != 0)
        {
            PassiveSkillModel psm = new PassiveSkillModel(a.psid, a.pslv);
            passiveSkillName.text = psm.BaseModel.Name;
            passiveSkillDesc.text = psm.Describe;
            TextureLoader.BeginLoad(img, "SkillIcons/" + psm.BaseModel.sIcon + ".jpg");
            passivSkillGo.SetActive(true);
        }
        else
        {
            passivSkillGo.SetActive(false);
        }
    }
    
    /// <summary>
    /// Linear search that returns the first model with the given kindSmall, or null when none
    /// matches.
    /// </summary>
    private CampItemModel getModelBySmallKind(int kind)
    {
        for (int i = 0; i < _models.Count; i++)
        {
            CampItemModel m = _models[i];
            if (m.kindSmall == kind)
            {
                return m;
            }
        }
        return null;
    }
}
