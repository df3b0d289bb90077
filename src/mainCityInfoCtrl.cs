/*
 * Fills the main city info dialog with level, experience, stone, vault and fort stats, and handles
 * its explore and return buttons. show opens the dialog frame, finds this component in it and
 * stores the frame and data before setUI fills the labels. Start then sets the name and button
 * text and may trigger a guide step. The explore button clears the red point, destroys the dialog
 * and opens the discovery dialog.
 */
using UnityEngine;

public class mainCityInfoCtrl : MonoBehaviour {
    
    public UILabel title;
    public UILabel exp;
    public UILabel btnLabel;
    public UILabel lvValue;
    public UILabel roleName;
    public UISlider expProgress;
    public UILabel reminder;
    public UILabel nowExp;
    public UILabel tongqianStorage;
    public UILabel YingZhaiAttck;
    public UILabel produceRate;
    public UILabel yingzhaiDefense;
    public UILabel stone;
    public UILabel carNum;
    public UILabel jiantaNum;
    public UILabel btnLable;

    public GameObject redPointAnchor;
    private RedPointDialogCtrl _btnRp;

    public GameObject btnExplore;

    private MainCityCtrl _maincityCtrl;
    private YinKuData _yinkudata;
    private CommonDialogFrameCtrl _framCtrl;

    /// <summary>
    /// _maincityCtrl is assigned after setUI, which does not read it; the explore button is the
    /// only code here that does.
    /// </summary>
    public static void show(MainCityData mainCityData, YinKuData yinkuData, MainCityCtrl maincityCtrl)
    {
        CommonDialogFrameCtrl framCtrl = CommonDialogFrameCtrl.ShowFrameTypeTwo("ScenePrefabs/Fengdi/maincityInfoPanel", 1f, 200);
        mainCityInfoCtrl curDialogCtrl = framCtrl.GetComponentInChildren<mainCityInfoCtrl>();
        curDialogCtrl._framCtrl = framCtrl;

        curDialogCtrl._yinkudata = yinkuData;
        curDialogCtrl.setUI(mainCityData, yinkuData);        
        curDialogCtrl._maincityCtrl = maincityCtrl;
    }

    private void setUI(MainCityData mainCityData, YinKuData yinkuData) {
        // A red point is added when five or more explore counts remain.
        if (MainCityCtrl.ExploreCountRemain >= 5) {
            TipRedPoint(true);
        }        

        title.text = Strings._(Strings.MainCityInfopanleTitle);
        exp.text = Strings._(Strings.Exp);
        btnLabel.text = Strings._(Strings.FengDiTanSuo);

        RoleData rData = RoleData.Own();
        lvValue.text = mainCityData.lv.ToString();

        nowExp.text = mainCityData.nowExp + "/" + mainCityData.upNeedExp;
        // Below max level the bar gets nowExp / upNeedExp, for example 30 / 120 = 0.25, through
        // LableValueCtrl; at max level it is set full.
        if (mainCityData.lv < mainCityData.max_lv)
        {
            expProgress.GetComponent<LableValueCtrl>().newTextProcess = (float)mainCityData.nowExp / (float)mainCityData.upNeedExp;
        }
        else {
            expProgress.sliderValue = 1f;
        }

         //采石+@
        stone.text = Strings._(Strings.MainCityInfoStone).Replace("#", rData.fengDi_shiCai.ToString());

        //银库容量&/h
        tongqianStorage.text = Strings._(Strings.MainCityInfoTongQian).Replace("#", yinkuData.capacity.ToString());

        //银库产速       
        produceRate.text = Strings._(Strings.MainCityInfoproduceRate).Replace("#", yinkuData.speed.ToString());

        //英寨攻击
        YingZhaiAttck.text = Strings._(Strings.MainCityInfoYingZaiAtk).Replace("#", rData.playerBattle.city_attack.ToString());

        //英寨防御
        yingzhaiDefense.text = Strings._(Strings.MainCityInfoYingZaiDefense).Replace("#", rData.playerBattle.city_hp.ToString());
    }

    private void OnClkExplore()
    {
        // The red point is removed before the dialog is destroyed, then the discovery dialog
        // opens.
        TipRedPoint(false);

        if (_framCtrl) {
            _framCtrl.DestoryDialog();
        }

        FengDiDiscoveryCtr.show(_maincityCtrl);
    }

    private void OnClikReturn()
    {
        if (_framCtrl) {
            _framCtrl.OnClickClose();
        }
    }

    void Start () {

        roleName.text = Strings._(Strings.MainCityInfoRoleName).Replace("#", RoleData.Own().NickName);
        btnLable.text = Strings._(Strings.explore);

        //判断是否需要在主城开始就出现探索提示
        if (RoleData.Own().Lv == LevelOpenSystem.openLv(15) && btnExplore != null)
        {
            StoryGuideDialogCtrl.JudgeAndShowNext(30, 2, btnExplore);

            
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Showing creates a new red point and keeps it, and hiding destroys the kept one and clears
    /// the reference. Hiding with none kept does nothing.
    /// </summary>
    public void TipRedPoint(bool isShow)
    {
        if (isShow)
        {
            _btnRp = RedPointDialogCtrl.Show(redPointAnchor, 0, 210, true, "Default");
        }
        else
        {
            if (_btnRp != null)
            {
                _btnRp.DestoryGo();
                _btnRp = null;
            }
        }
    }
}
