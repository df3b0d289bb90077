/*
 * Opens the treasury info dialog from YinKuData. It fills the level title, loads a background by
 * image name, shows the speed and capacity texts, and sets two bars as fractions of their
 * maximums. Show keeps the frame so that OnClickClose can close it.
 */
using System;
using UnityEngine;

/// <summary>
/// 国库进入界面
/// </summary>
public class EnterYinKuCtrl : MonoBehaviour
{
    private CommonDialogFrameCtrl _frameCtrl;
    public UISlider capacitySlider;
    public UISlider speedSlider;
    public UILabel capacityLabel;
    public UILabel speedLabel;
    public UILabel tipLabel;
    public GameObject bg;
    public UILabel title;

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
    public static void Show(YinKuData data)
    {
        CommonDialogFrameCtrl commonDialogFrame = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/Fengdi/EnterYinKu");
        EnterYinKuCtrl changeNameDialog = commonDialogFrame.GetComponentInChildren<EnterYinKuCtrl>();
        changeNameDialog._frameCtrl = commonDialogFrame;

        changeNameDialog.setUi(data);
    }

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void setUi(YinKuData data)
    {
        //国库等级
        title.text = Strings._(Strings.YinKuInfoTitle).Replace("#", data.lv.ToString());
        //需要根据国库等级动态加载背景图
        TextureLoader.BeginLoad(this.bg, "FengDi/" + data.img + ".jpg", (StTxtResponse rst) =>
        {
            // Guards against the dialog being destroyed before the texture load completes.
            if (this.bg!=null)
            {
                bg.GetComponent<UITexture>().MakePixelPerfect();
            }
            
        });
        //描述
        tipLabel.text = Strings._(Strings.YinKuInfoTip);
        //速度信息
        speedLabel.text = Strings._(Strings.CoinSpeed).Replace("#", data.speed.ToString());
        //容量信息
        capacityLabel.text = Strings._(Strings.CoinCapacity).Replace("#", data.nowYinKu + "/" + data.capacity.ToString());
        //速度完成度
        speedSlider.sliderValue = data.speed * 1f / data.maxSpeed;
        //容量complate 
        capacitySlider.sliderValue = data.nowYinKu * 1f / data.capacity;
    }

    private void OnClickClose()
    {
        _frameCtrl.OnClickClose();
    }

}
