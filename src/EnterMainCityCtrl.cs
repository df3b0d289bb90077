/*
 * Opens the main-city info dialog from MainCityData and fills it in. It sets the title with the
 * city level, loads the background by image name, and fills the experience text and bar plus the
 * role's city HP, city attack and shiCai. Show is the only entry; it keeps the frame so that
 * OnClickClose can close it.
 */
using System;
using UnityEngine;

/// <summary>
/// 官府进入界面
/// </summary>
public class EnterMainCityCtrl : MonoBehaviour
{
    private CommonDialogFrameCtrl _frameCtrl;
    public UISlider expSlider;
    public UILabel expLabel;
    public UILabel tipLabel;
    public GameObject bg;
    public UILabel title;
    public UILabel cityAttack;
    public UILabel cityHp;
    public UILabel nowShiCai;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="data"></param>
    public static void Show(MainCityData data)
    {
        CommonDialogFrameCtrl commonDialogFrame = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/Fengdi/EnterMainCity");
        EnterMainCityCtrl changeNameDialog = commonDialogFrame.GetComponentInChildren<EnterMainCityCtrl>();
        changeNameDialog._frameCtrl = commonDialogFrame;

        changeNameDialog.setUi(data);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void setUi(MainCityData data)
    {
        //主城等级
        title.text = Strings._(Strings.MainCityInfoTitle).Replace("#", data.lv.ToString());
        //需要根据主塔等级动态加载背景图
        TextureLoader.BeginLoad(this.bg, "FengDi/" + data.img + ".jpg", (StTxtResponse rst) =>
        {
            // The load finishes later, possibly after the dialog is gone. Unity's null check on bg
            // skips resizing a destroyed object.
            if (this.bg != null)
            {
                bg.GetComponent<UITexture>().MakePixelPerfect();
            }
        });

        //描述
        tipLabel.text = Strings._(Strings.MainCityInfoTip);
        //进度显示
        expLabel.text = Strings._(Strings.MainCityNowExp).Replace("#", data.nowExp.ToString()).Replace("@", data.upNeedExp.ToString());
        // Multiplying by 1f forces float division, so 30 of 120 gives 0.25 rather than 0. An
        // upNeedExp of 0 yields Infinity or NaN instead of an exception.
        expSlider.sliderValue = data.nowExp * 1f / data.upNeedExp;
        //城堡等级信息
        var player_battle = RoleData.Own();
        cityHp.text = Strings._(Strings.CityBlood).Replace("#", player_battle.playerBattle.city_hp.ToString());//主城防御血量
        cityAttack.text = Strings._(Strings.CityAttack).Replace("#", player_battle.playerBattle.city_attack.ToString());//主城安全值（攻击强度）
        nowShiCai.text = Strings._(Strings.NowShiCai).Replace("#", player_battle.fengDi_shiCai.ToString());
        
    }

    private void OnClickClose()
    {
        _frameCtrl.OnClickClose();
    }

}
