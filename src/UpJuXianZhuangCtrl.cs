/*
 * Runs the upgrade panel for the JuXianZhuang building. Show opens a dialog frame with the
 * UpJuXianZhuang prefab, finds this component in it, and fills two capacity sliders, the labels
 * and the cost from a JuXianZhuangData. When the player presses upgrade, a request is sent. On
 * success, the reply's JSON becomes a new JuXianZhuangData, which redraws this panel, animates the
 * bars and goes to the parent control. When a dialog was passed in, it also goes to
 * JuXianZhuangDialog's static data. Closing the frame runs commonFrameDeleg, which returns to the
 * JuXianZhuang scene only if a dialog was given.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpJuXianZhuangCtrl : MonoBehaviour
{
    public UILabel nowCapacityLabel;
    /// <summary>
    /// Holds the last data drawn. setUi replaces it, and OnClickUplevel reads its levels before
    /// sending a request.
    /// </summary>
    JuXianZhuangData _data;
    public GameObject nowImg;
    public Transform costAnchor;
    public GameObject costBg;

    public GameObject btnUpGrayBg;
    public GameObject maxGo;
    public UILabel maxTip;

    public UILabel btnlabel;

    private CommonDialogFrameCtrl _frameCtrl;

    JuXianZhuangCtrl _parentCtrl;

    public UISlider capacitySliderOld;
    public UISlider capacitySliderNextLv;

    public UILabel title;

    public UILabel shiChaiCurLable;

    /// <summary>
    /// Set only when Show receives a dialog. Its presence decides whether a successful upgrade
    /// writes JuXianZhuangDialog's data and whether closing forwards to the JuXianZhuang scene.
    /// </summary>
    JuXianZhuangDialog _dialogCtrl;

    public GameObject btnUp;
    public GameObject btnReturn;

    void Awake()
    {
        this.maxGo.SetActive(false);
        this.btnUpGrayBg.SetActive(false);
    }
    
    void Start(){

        btnlabel.text = Strings._(Strings.UpLevel, true);

        // This guide step runs only when the player's level equals the value returned by
        // openLv(15), not when it is above it.
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
        {
            if (this.btnUp != null)
            {

                StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideTalkModel.TalkType.FenDi, 11, this.btnUp);

            }
        }

    }

    void Update()
    {

    }

    public static UpJuXianZhuangCtrl Show(JuXianZhuangData data, JuXianZhuangCtrl parentCtrl, JuXianZhuangDialog dialogCtrl = null)
    {

        CommonDialogFrameCtrl frameCtrl;
        frameCtrl = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/Fengdi/UpJuXianZhuang", 1, 200);

        UpJuXianZhuangCtrl ctrl = frameCtrl.GetComponentInChildren<UpJuXianZhuangCtrl>();
        ctrl._frameCtrl = frameCtrl;
        ctrl.initOprate(parentCtrl, data);

        // This is assigned after initOprate has run, which is enough because it is read only in
        // the upgrade callback and the close handler.
        if (dialogCtrl)
        {

            ctrl._dialogCtrl = dialogCtrl;

        }
        return ctrl;
    }

    void initOprate(JuXianZhuangCtrl parentCtrl, JuXianZhuangData data){

        this._parentCtrl = parentCtrl;

        initSliderValue(data);

		setUi(data);
        // The frame must already be assigned here; Show sets it before calling initOprate.
        this._frameCtrl.onClose = commonFrameDeleg;
    }

    void initSliderValue(JuXianZhuangData data)
    {
        // Both bars use maxCapacity as their full scale. For example, now 100, next 150 and max
        // 300 give 0.33 and 0.5, so the next-level bar reaches past the current one.
        capacitySliderNextLv.sliderValue = (float)data.nextCapacity / data.maxCapacity;
        capacitySliderOld.sliderValue = (float)data.nowCapatity / data.maxCapacity;

    }


    void setUi(JuXianZhuangData data)
    {
        _data = data;

        // The gain is clamped at zero. With now 100 and next 150, the label reads "100 + 50", with
        // the 50 wrapped in an NGUI color tag.
        int num = data.nextCapacity - data.nowCapatity;
        if (num < 0)
        {
            num = 0;
        }

        nowCapacityLabel.text = Strings._(Strings.JuXianZhuangCapacity, true).Replace("#", data.nowCapatity + " + " + "[ADFF94]" + num + "[-]");
        TextureLoader.BeginLoad(this.nowImg, "FengDi/" + data.img + ".jpg", (rst) =>
        {

            if (this.nowImg != null)
            {

                this.nowImg.GetComponent<UITexture>().MakePixelPerfect();
            }
        });
        // Old cost items are cleared on every redraw so that repeated setUi calls do not stack
        // cost icons.
        Common.ClearAllOldContents(costAnchor, false);

        // At or above max level, the grey button cover, the max tip and a plain "Lv." title are
        // shown and no cost is drawn. Below it, the title names the next level and only the first
        // cost entry is displayed.
        if (data.lv >= data.max_lv)
        {

            this.btnUpGrayBg.SetActive(true);
            this.maxTip.text = Strings._(Strings.YinKuIsMaxLV, true);
            this.maxGo.SetActive(true);
            this.title.text = "Lv." + data.lv;
        }
        else
        {

            this.title.text = Strings._(Strings.FengDiUpTitle, true).Replace("#",(data.lv + 1).ToString());

            this.maxGo.SetActive(false);
            AwardItemUICtrl.ShowCost(data.cost[0], costAnchor.gameObject, Vector3.zero, Common.GetMaxDepthOfChilds(costBg) - 20);
            this.shiChaiCurLable.text = Strings._(Strings.ShiChaiCur, true).Replace("#", RoleData.Own().fengDi_shiCai.ToString());
        }
    }

    void OnClickUplevel()
    {

        // A panel already at max level stops here with a tip and sends no request.
        if (this._data.lv == this._data.max_lv)
        {
            AlertManager.ShowMini(Strings._(Strings.YinKuIsMaxLV, true));
            return;
        }

        DataHelper.GetInstance().RequestCommon(CommonReqType.FengDiUpJuXianZhuang, false, string.Empty,
            (ushort method, ushort subMethod, Dictionary<string, object> rst) =>
            {
                // A result of 1000 shows a level-too-low tip, 1 shows a not-enough-resources tip,
                // and 0 is success. Any other value reaches only the guide step below.
                int result = int.Parse(rst["result_out"].ToString());

                if (result == 1000)
                {

                    AlertManager.ShowMini(Strings._(Strings.JuXianLevelLess, true));

                }
                else if (result == 0)
                {
                    // The success payload nests a JSON string under "juxian_up", whose "juxian"
                    // object FengDiCtrl converts into fresh data. The local _data hides the field,
                    // and setUi updates the field.
                    string jason = rst["juxian_up"].ToString();
                    var dic = EDJson.Json.Deserialize(jason) as Dictionary<string, object>;
                    var data = dic["juxian"] as Dictionary<string, object>;

                    JuXianZhuangData _data = FengDiCtrl.GetJuXianZhuangDByDic(data);
                    setUi(_data);
                    updateBars(_data);

                    if (_parentCtrl)
                    {
                        _parentCtrl.InitUI(_data);
                    }

                    if (_dialogCtrl)
                    {

                        JuXianZhuangDialog._data = _data;

                    }
                    shiChaiCurLable.text = Strings._(Strings.ShiChaiCur, true).Replace("#",RoleData.Own().fengDi_shiCai.ToString());
                }
                else if (result == 1)
                {

                    AlertManager.ShowMini(Strings._(Strings.ResourceLess, true));

                }

                // This runs after every reply regardless of the result code, moving the guide to
                // step 12 on the return button.
                if (RoleData.Own().Lv == LevelOpenSystem.openLv(15))
                {
                    if (this.btnReturn != null)
                    {

                        StoryGuideDialogCtrl.JudgeAndShowNext(StoryGuideTalkModel.TalkType.FenDi, 12, this.btnReturn);

                    }
                }
            }, null, true);

    }

    void updateBars(JuXianZhuangData data)
    {
        // The next-level bar's coroutine is started from the callback given to the current-level
        // bar's coroutine. Each receives the slider's present value, its new ratio and a 0.01
        // step.
        StartCoroutine(Common.Updatebar(
                       capacitySliderOld,
                       capacitySliderOld.sliderValue,
                       (float)data.nowCapatity / data.maxCapacity,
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
    }

    void OnClickReturn()
    {

        this._frameCtrl.OnClickClose();
    
    }

    /// <summary>
    /// Returns true in every case. When the panel was opened with a dialog, it also forwards to the
    /// JuXianZhuang scene.
    /// </summary>
    bool commonFrameDeleg()
    {
        if (this._dialogCtrl)
        {

            App.Forward(Scenes.JuXianZhuang);

        }

        return true;
    }

}
