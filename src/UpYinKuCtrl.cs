/*
 * Runs the upgrade panel for the YinKu building, which shows speed and capacity as paired sliders
 * for the current and next level. Show opens the UpYinKu frame, stores the frame and the parent
 * YinKuCtrl, sets the sliders, then draws the labels, picture and cost. When an upgrade request
 * succeeds, YinKuData is rebuilt from the reply, the panel is redrawn, all four sliders animate
 * and the data is handed to the parent through RefreshUI. The return button closes the frame and
 * asks the parent's FengDiCtrl to show its JuXianZhuang guide.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpYinKuCtrl : MonoBehaviour
{
    public UILabel btnlabel;
    public UILabel nowSpeed;
    public UILabel nowCapacity;

    YinKuData _data;
    public GameObject nowImg;
    public Transform costAnchor;
    public GameObject costBg;

    public GameObject btnUpGrayBg;
    public GameObject maxGo;
    public UILabel maxTip;

    private CommonDialogFrameCtrl _frameCtrl;

    /// <summary>
    /// Assigned by Show. The upgrade callback and OnClickReturn both call into it, so Show needs a
    /// non-null parent.
    /// </summary>
    YinKuCtrl _parentCtrl;


    public UISlider capacitySliderOld;
    public UISlider capacitySliderNextLv;

    public UISlider speedSliderOld;
    public UISlider speedSliderNextLv;

    public UILabel title;

    public UILabel shiChaiCurLable;

    public GameObject btnUp;
    public GameObject btnReturn;

    void Awake()
    {
        this.maxGo.SetActive(false);
        this.btnUpGrayBg.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        btnlabel.text = Strings._(Strings.UpLevel, true);

        // Guide step 7 runs only when the player's level equals openLv(15), and is anchored on the
        // upgrade button.
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
        {
            if (this.btnUp != null)
            {

                StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideTalkModel.TalkType.FenDi, 7, this.btnUp);

            }

        }
    }

    void Update()
    {

    }

    public static UpYinKuCtrl Show(YinKuData data, YinKuCtrl parentCtrl)
    {

        CommonDialogFrameCtrl frameCtrl;
        frameCtrl = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/Fengdi/UpYinKu", 1, 200);

        UpYinKuCtrl ctrl = frameCtrl.GetComponentInChildren<UpYinKuCtrl>();
        ctrl._frameCtrl = frameCtrl;
        ctrl._parentCtrl = parentCtrl;

        // The sliders are set first; setUi then draws everything else.
        ctrl.initSliderValue(data);
        ctrl.setUi(data);

        return ctrl;
    }

    void initSliderValue(YinKuData data)
    {
        // Each pair shares one full scale: capacity bars use maxCapacity and speed bars use
        // maxSpeed. For example, speed 20, next 30 and max 60 give 0.33 and 0.5.
        capacitySliderNextLv.sliderValue = (float)data.nextCapacity / data.maxCapacity;
        capacitySliderOld.sliderValue = (float)data.capacity / data.maxCapacity;

        speedSliderNextLv.sliderValue = (float)data.nextSpeed / data.maxSpeed;
        speedSliderOld.sliderValue = (float)data.speed / data.maxSpeed;

    }

    void setUi(YinKuData data)
    {

        _data = data;

        // Both gains are clamped at zero, so a next value below the current one never shows a
        // negative increment.
        int speedGain = data.nextSpeed - data.speed;
        if (speedGain < 0)
        {
            speedGain = 0;
        }

        int capacityGain = data.nextCapacity - data.capacity;
        if (capacityGain < 0)
        {
            capacityGain = 0;
        }

        // With speed 20 and next 30, this yields "20 + 10", with the 10 in an NGUI color tag. The
        // capacity label is built the same way.
        nowSpeed.text = Strings._(Strings.CoinSpeed2, true).Replace("#", data.speed + " + " + "[ADFF94]" + speedGain + "[-]");
        nowCapacity.text = Strings._(Strings.CoinCapacity2, true).Replace("#", data.capacity + " + " + "[ADFF94]" + capacityGain + "[-]");
        // The callback checks nowImg, which compares equal to null once destroyed, before resizing
        // the texture to its pixel size.
        TextureLoader.BeginLoad(this.nowImg, "FengDi/" + data.img + ".png", (rst) =>
        {

            if (this.nowImg != null)
            {

                this.nowImg.GetComponent<UITexture>().MakePixelPerfect();
            }
        });

        Common.ClearAllOldContents(costAnchor, false);

        // At max level, the grey cover, the tip and a "Lv." title show, and neither cost nor the
        // material label is drawn. Below max, the title names the next level and only cost[0] is
        // shown.
        if (data.lv >= data.max_lv)
        {

            this.btnUpGrayBg.SetActive(true);
            this.maxTip.text = Strings._(Strings.YinKuIsMaxLV, true);
            this.maxGo.SetActive(true);
            title.text = "Lv." + data.lv; 
        }
        else
        {

            this.title.text = Strings._(Strings.FengDiUpTitle, true).Replace("#", (data.lv + 1).ToString());
            this.maxGo.SetActive(false);
            AwardItemUICtrl.ShowCost(data.cost[0], costAnchor.gameObject, Vector3.zero, Common.GetMaxDepthOfChilds(costBg) - 20);


            showAndRefresh();
           
        }
        

    }


    /// <summary>
    /// Rewrites the current-material label from the player's fengDi_shiCai. setUi calls it below
    /// max level, and the upgrade callback calls it again after setUi.
    /// </summary>
    void showAndRefresh() { 
    
        shiChaiCurLable.text = Strings._(Strings.ShiChaiCur, true).Replace("#", RoleData.Own().fengDi_shiCai.ToString());
    }

    void OnClickUplevel()
    {

        if (this._data.lv == this._data.max_lv)
        {
            AlertManager.ShowMini(Strings._(Strings.YinKuIsMaxLV, true));
            return;
        }

        DataHelper.GetInstance().RequestCommon(CommonReqType.FengDiUpYinKu, false, string.Empty,
            (ushort method, ushort subMethod, Dictionary<string, object> rst) =>
            {
                // A result of 1000 shows a level-too-low tip, 1 shows a not-enough-resources tip,
                // and 0 is success. Other values reach only the guide step.
                int result = int.Parse(rst["result_out"].ToString());

                if (result == 1000)
                {

                    AlertManager.ShowMini(Strings._(Strings.YinKuLevelLess, true));

                }
                else if (result == 0)
                {
                    // The reply nests a JSON string under "silverstore_up", whose "silverstore"
                    // object FengDiCtrl converts into new data.
                    string jason = rst["silverstore_up"].ToString();
                    var dic = EDJson.Json.Deserialize(jason) as Dictionary<string, object>;
                    var data = dic["silverstore"] as Dictionary<string, object>;


                    YinKuData _data = FengDiCtrl.GetYinKuDByDic(data);
                    setUi(_data);
                    updateBars(_data);
                    // RefreshUI repositions the building, updates its info and refreshes the top
                    // bar through FengDiCtrl.
                    _parentCtrl.RefreshUI(_data);
                    showAndRefresh();


                }
                else if (result == 1)
                {

                    AlertManager.ShowMini(Strings._(Strings.ResourceLess, true));

                }

                // This runs after every reply regardless of result, moving the guide to step 8 on
                // the return button.
                if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
                {
                    if (this.btnReturn != null)
                    {

                        StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideTalkModel.TalkType.FenDi, 8, this.btnReturn);

                    }
                }


            }, null, true);

    }


    void updateBars(YinKuData data)
    {
        // Capacity and speed animate as two independent chains. Within each chain, the next-level
        // slider's coroutine is started from the callback passed to the current-level slider's
        // coroutine.
        StartCoroutine(Common.Updatebar(
                       capacitySliderOld,
                       capacitySliderOld.sliderValue,
                       (float)data.capacity / data.maxCapacity,
                       0.01f,
                       () =>
                       {
                           StartCoroutine(Common.Updatebar(
                                capacitySliderNextLv,
                                capacitySliderNextLv.sliderValue,
                                (float)data.nextCapacity / data.maxCapacity,
                                0.01f,
                                null));
                       }));

        StartCoroutine(Common.Updatebar(
                       speedSliderOld,
                       speedSliderOld.sliderValue,
                       (float)data.speed / data.maxSpeed,
                       0.01f,
                       () =>
                       {
                           StartCoroutine(Common.Updatebar(
                                speedSliderNextLv,
                                speedSliderNextLv.sliderValue,
                                (float)data.nextSpeed / data.maxSpeed,
                                0.01f,
                                null));
                       }));
    }

    void OnClickReturn()
    {
        
        this._frameCtrl.OnClickClose();
		// The frame is closed first. Then the call goes through the parent YinKuCtrl to its
		// FengDiCtrl to show the JuXianZhuang guide.
		_parentCtrl.parentCtrl.GuideJuXianZhuang();	
    }
}
