/*
 * Creates one army info row from a prefab and fills its labels from an OrdInfoItemData.
 * ShowOrdItem instantiates the prefab, parents it, raises its depth and then calls InitUI, which
 * stores the data and draws it.
 */
using UnityEngine;
using System;

public class OrdInfoItemCtrl :  MonoBehaviour
{
    public GameObject texture;
    public UILabel name;
    public UILabel buildNum;
    public UILabel buildMaxNum;
    public UILabel levelNum;
    public UILabel levelMaxNum;
    public UILabel armoryLevelTip;
    public UILabel attackSpeed;
    public UILabel yiDong;
    public UILabel mingZhong;
    public UILabel baoJi;
    public UILabel baojishanghai;
    public UILabel shanBi;
    public UILabel renXing;
    public UILabel huJia;
    public UILabel faKang;
    public UILabel gongJiFanWei;
    public UILabel huJiaChuanTou;
    public UILabel faShuChuanTou;
    public UILabel gongJiLiJiaCheng;
    public UILabel xueLiangJiaCheng;
    

    OrdInfoItemData _ordItemData;
    OrdInfoCtrl _ordInfoCtrl;
    // Use this for initialization
    void Start()
    {
      
    }
    //显示出来该部分
    public static OrdInfoItemCtrl ShowOrdItem(OrdInfoCtrl ordCtrl, GameObject parent, OrdInfoItemData ordItemData ,int addDepth)
    {
         // Each call loads the prefab again, clones it and attaches the clone under parent.
         GameObject go = Instantiate(Resources.Load("ScenePrefabs/Fengdi/OrdInfoItem")) as GameObject;
         Transform tr = go.transform;
         tr.parent = parent.transform;
         // Sets the world position to zero after parenting, so the grid's reposition decides the
         // final place.
         tr.position = Vector3.zero;
         tr.localScale = Vector3.one;
         Common.AddDepthOfChilds(go, addDepth);
         OrdInfoItemCtrl tempCtrl = go.GetComponent<OrdInfoItemCtrl>();
         tempCtrl.InitUI(ordCtrl, ordItemData);
         return tempCtrl;
    
    }
    //初始化UI
    void InitUI(OrdInfoCtrl ordCtrl, OrdInfoItemData ordItemData)
    {
        _ordItemData = ordItemData;
        _ordInfoCtrl = ordCtrl;
        RefreshFrame();
    }

    /// <summary>
    /// Each stat label takes a localized template and replaces its # with the value. Floats are
    /// rounded to two decimals, and bonuses get a % appended.
    /// </summary>
    void RefreshFrame()
    {
       name.text = _ordItemData.name.ToString();
       buildNum.text = _ordItemData.buildNum.ToString();
       buildMaxNum.text = _ordItemData.buildMaxNum.ToString();
       levelNum.text = _ordItemData.levelNum.ToString();
       levelMaxNum.text = _ordItemData.levelMaxNum.ToString();


       ArmyAttriModel tempArmy = _ordItemData.armyModel;
       gongJiFanWei.text = Strings._(Strings.GongJiFanWei).Replace("#", Common.RoundFloat(tempArmy.atk_distance, 2).ToString());
       baoJi.text = Strings._(Strings.BaoJi).Replace("#",Common.RoundFloat(tempArmy.critical_rate,2).ToString());
       // Critical damage is shown as the total multiplier in percent: critical_per 0.5 gives
       // (1+0.5)*100 = 150%.
       baojishanghai.text = Strings._(Strings.BaoJiPer).Replace("#",(1+ Common.RoundFloat(tempArmy.critical_per,2))*100+"%");
       attackSpeed.text = Strings._(Strings.GongSu).Replace("#", Common.RoundFloat(tempArmy.atk_speed, 2).ToString());
       renXing.text = Strings._(Strings.RenXing).Replace("#",Common.RoundFloat(tempArmy.tenacity,2).ToString());
       mingZhong.text = Strings._(Strings.MingZhong).Replace("#", Common.RoundFloat(tempArmy.hit_rate, 2).ToString());
       shanBi.text = Strings._(Strings.ShanBi).Replace("#",Common.RoundFloat(tempArmy.hide_rate,2).ToString());
       yiDong.text = Strings._(Strings.YiDong).Replace("#", Common.RoundFloat(tempArmy.move_speed, 2).ToString());
       huJia.text = Strings._(Strings.HuJia).Replace("#", Common.RoundFloat(tempArmy.armor, 2).ToString());
       // These values are written without rounding, unlike the stats above.
       faKang.text = Strings._(Strings.SkillHuJia).Replace("#",tempArmy.skill_armor.ToString());
       huJiaChuanTou.text = Strings._(Strings.HuJiaChuanTou).Replace("#",tempArmy.armor_chuantou.ToString());
       faShuChuanTou.text = Strings._(Strings.FaShuChuanTou).Replace("#",tempArmy.skill_chuantou.ToString());
       gongJiLiJiaCheng.text = Strings._(Strings.GongJiLiJiaCheng).Replace("#", tempArmy.atk_bonus.ToString()+"%");
       xueLiangJiaCheng.text = Strings._(Strings.XueLiangJiaCheng).Replace("#",tempArmy.hp_bonus.ToString()+"%");
       
    }
    //修建
    void OnClickBuild()
    {
        Debug.LogError("修建");
    }
    //升级
    void onClickUpLevel()
    {
        Debug.LogError("升级");
    }
}
