/*
 * Shows the local player's profile popup. Awake finds the Content child and shows the rename
 * button only when the isOpenModifyName setting is "1". ShowPlayInfo opens the frame, and InitInfo
 * fills labels through child paths under Content and through direct references, then builds a
 * resource grid. A rename goes through ModifyNickNameCtrl, and its callback updates this popup,
 * the header and the stored role data.
 */
using UnityEngine;


public class PlayInfoScene :Controller {
    public CommonDialogFrameCtrl frameCtrl;

    private GameObject goContent;

    public GameObject physicalStrength;
    public UILabel liangcaoText;
    public UILabel liangcaoTime;
    public UILabel liangcaoTimeFull;
    public UILabel tongQian;
    public UILabel baoShi;
    public UILabel yuanBao;
    public UILabel shengWang;
    public UILabel soul;
    public UILabel junGong;

    public UILabel level;
    public UILabel gongXun;
    public UILabel cityBlood;
    public UILabel cityAttack;
    public UILabel materialCardCount;
    public Transform vipAnchor;
    public GameObject faceGo;
    public UILabel playerId;
    public UILabel[] titles;
    public UILabel btnModifyNamelabel;

    public GameObject btnModifyName;
	public UIGrid equipCailiaoGrid; // 装备材料
    // Use this for initialization
    void Awake()
    {
        // Every SetText, SetSprite and GetChild path in InitInfo is resolved relative to this
        // object.
        goContent = GetChild(gameObject, "Content");

        // A missing or empty setting, or any value other than "1", hides the button.
        string str = ConfigSystem.GetInstance().GetParamByKey("isOpenModifyName");
        if (!string.IsNullOrEmpty(str))
        {
            if (str == "1")
            {
                btnModifyName.SetActive(true);
            }
            else
            {
                btnModifyName.SetActive(false);
            }
        }
        else
        {
            btnModifyName.SetActive(false);
        }
    }

	// Use this for initialization
	void Start () {
        // titles[i] takes PlayerInfo[i], so the label order in the array must match those string
        // keys.
        for (int i = 0; i < titles.Length; i++)
        {
            titles[i].text = Strings._(Strings.PlayerInfo[i]);
        }
	    btnModifyNamelabel.text = Strings._(Strings.ModifyNickName);
	}

    public static void ShowPlayInfo(RoleData roleData)
    {
        CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame("ScenePrefabs/PlayerInfo/PlayinfoNew",
             depthInMaxPanelChilds: 420);
        frameCtrl.playShowGradual(ShowGradual.enumDir.Vertical_TopBegin, 0.3f);
        frameCtrl.closeWhenClickFrame = true;
        PlayInfoScene info = frameCtrl.GetComponentInChildren<PlayInfoScene>();
        info.frameCtrl = frameCtrl;
        info.InitInfo(roleData);
    }

    public void InitInfo(RoleData roleData)
    {
        
        int needExp= roleData.NeedExp;
        // Slider fraction, for example 300 / 1200 gives 0.25.
        float value = (float)roleData.Exp / needExp;
        string str = roleData.Exp + "/" + needExp;
        SetText(goContent,"NameAndFace/Exp/ProgressBar/Value", str);
        SetText(goContent,"NameAndFace/Combat/combat", roleData.fight_capacity.ToString());
        GetChild(goContent, "NameAndFace/Exp/ProgressBar").GetComponent<UISlider>().sliderValue = value;
        level.text = roleData.Lv+"";
        SetSprite(goContent,"NameAndFace/Face/Img", "king_hs_" + roleData.FaceId);
        SetText(goContent, "NameAndFace/name/bg/Name", roleData.NickName);
        playerId.text = roleData.PlayerID.ToString();

        VipLvCtrl.ShowVip(vipAnchor, Common.GetMaxDepthOfChilds(faceGo),true, roleData.vip, pivot: "Default");
        shengWang.text = roleData.shengwang+"";
        baoShi.text = ""+roleData.Baoshi;
        tongQian.text = ""+roleData.Tongqian;
        yuanBao.text = ""+roleData.YuanBao;
        soul.text = "" + roleData.Soul;
        liangcaoText.text = roleData.Liangcao + "/" + roleData.liangcao_max;
        cityBlood.text = roleData.playerBattle.city_hp.ToString();
        cityAttack.text = roleData.playerBattle.city_attack.ToString();
        junGong.text = roleData.JunGong.ToString();
        gongXun.text = roleData.GetResource(AwardType.GongXun).ToString();
        materialCardCount.text = CardSystem.GetInstance().MaterialCards.Count.ToString();

        string liangcaoPer = ConfigSystem.GetInstance().GetParamByKey("restore_liangcao_per");
        string liangcaoInvtime = ConfigSystem.GetInstance().GetParamByKey("restore_liangcao_interval");
        // Both settings go through int.Parse. Values "5" and "300" give 5, then Dan, "/", 300,
        // then Times; a non-numeric value throws and stops the rest of InitInfo.
        liangcaoTime.text = (int.Parse(liangcaoPer)) + Strings._(Strings.Dan) + "/" + (int.Parse(liangcaoInvtime)) + Strings._(Strings.Times);
        // count is each item's running index: 1 to 7 for the resources, then 8 to 10 for the
        // materials.
        int count = 1;
		ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.Tongqian, roleData.Tongqian, count++);
		ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.Yuanbao, roleData.YuanBao, count++);
		ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.Baoshi, roleData.Baoshi, count++);
		ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.Shengwang, roleData.shengwang, count++);
		ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.Violesoul, roleData.violesoul, count++);
		ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.Soul, roleData.Soul, count++);
		ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.ArmyPoint, roleData.JunGong, count++);
		// Material ids 1, 3 and 4 are shown with amount 0, and id 2 is skipped.
		for (int i = 1; i < 5; i++) {
			if(i == 2) continue;
			
			ResourceItemCtrl.show (this.equipCailiaoGrid.transform, AwardType.EquipCaiLiao, 0, count++, i);
		}
		// Flags the grid to lay out the items just added.
		this.equipCailiaoGrid.repositionNow = true;

    }
    void ClickRecharge()
    {
        Init.GotoShopWithTag(Init.ShopTag.Recharge);
    }
    void OnClickOk()
    {
        frameCtrl.OnClickClose();
    }

    void OnClickChangeName()
    {
        // Runs only after a successful rename. It updates the popup label, then the header through
        // its static instance, then the local role data.
        ModifyNickNameCtrl.Show(RoleData.Own().NickName, delegate(string newName)
        {
            SetText(goContent, "NameAndFace/name/bg/Name", newName);
            HeadFrameBehaviour.GetInstance().ModifyNickName(newName);
            RoleData.Own().NickName = newName;
        });
    }
    
}
