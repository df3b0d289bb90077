/*
 * Shows a group's build page: Show puts the prefab under an anchor and asks the server for the
 * group's and the player's data. The response callback parses the reply into a ShiLiData and a
 * PersonalShiLiInfo, and initUI keeps both for RefresUI to turn into labels, sliders and the flag
 * texture. Red points for the sign and Xianjin buttons follow string flags on RoleData.Own(). The
 * click handlers clear or hide those points before they open their dialogs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShiliNZBuild : MonoBehaviour {
	public UILabel shiLiName;
	public UILabel lv;
	public UILabel rank;
	public UILabel king;
	public UILabel memberCount;
	public UILabel gongXian;
    public UILabel gongxianLable;
	public UILabel gongXun;
	public UILabel job;
	public UILabel jobName;
	public UILabel manageJob;
	public UILabel totalPeople;
	public UILabel personalPeople;
	public UILabel selfLv;
	public UILabel selfName;
	public UIInput announce;
	public UISprite faceImg;
	public UISprite jobImg;
	public UISprite box;
	public UILabel ShiLiGongGao;
	public UILabel ShiLiGongGaoTitle;

	public GameObject jobAchor;
	public GameObject faceAnchor;
	public GameObject flagTex;
	public UISlider expSlideBar;
	public UISlider GongXianSlideBar;
	public UILabel GongXianValue;
	public UILabel expValue;

	public UILabel announceTitle;
	public UILabel expTitle;
    public UILabel btnXianjinLabel;
	public UILabel btnSignLabel;
	public GameObject rpNzSign;
	public GameObject rpNzXianjin;
	/// <summary>
	/// Each holds the shown red point or null, so showRedpoint neither stacks nor destroys one
	/// twice.
	/// </summary>
	private RedPointDialogCtrl _rpNzSign = null;
	private RedPointDialogCtrl _rpNzXianjin = null;

	private ShiLiNeiZhengCtrl _parentCtrl;
	/// <summary>
	/// Both stay null until the server reply arrives, so RefresUI must not run before it.
	/// </summary>
	private ShiLiData _shiliData;
	private PersonalShiLiInfo _selfInfo;
	private void initAwake(){
		announceTitle.text = Strings._(Strings.AnnounceTitle);
		ShiLiGongGaoTitle.text = Strings._(Strings.ShiLiGongGaoTitle);
		// The NGUI tags colour the text, and "[-]" closes the colour.
		expTitle.text = "[d9ba9d]" + Strings._(Strings.ExpValue) + "[-]";
		btnXianjinLabel.text = Strings._(Strings.XianJin);
		btnSignLabel.text = Strings._(Strings.Sign);
	}

	void Awake(){
		initAwake();
	}

	// Use this for initialization
	void Start () {
		// Red points come from RoleData flags only, so they can show before the server reply.
		RefreshRedpoints();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void Show(ShiLiNeiZhengCtrl parentCtrl, Transform anchor){
		GameObject go = Object.Instantiate(Resources.Load("ScenePrefabs/ShiLi/ShiliNZ_Build")) as GameObject;
		Transform trans = go.transform;
		// The parent is set first, then scale and position are reset in the anchor's local space.
		trans.parent = anchor;
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;

		ShiliNZBuild ctrl = go.GetComponent<ShiliNZBuild>();
		ctrl.init(parentCtrl);
		// Loads data without waiting: the UI fills in later, from the callback.
		ctrl.requestData();
	}

	private void init(ShiLiNeiZhengCtrl parentCtrl){
		_parentCtrl = parentCtrl;
	}

	private void requestData(){
		// Each field is read with rst[...] and int.Parse, so a missing key or a non-integer value
		// throws inside the callback.
		DataHelper.GetInstance().RequestCommon(CommonReqType.EnterShiLiManageBuild, false, string.Empty, delegate(ushort m, ushort s, Dictionary<string, object> rst) {
            if (rst.ContainsKey("headdef"))
            {
                string headdef = rst["headdef"].ToString();
                string[] heddefArr = headdef.Split(',');
                // headdef needs at least two comma-separated parts: "3,7" gives back "3" and hair
                // "7". A single value is ignored.
                if (heddefArr.Length > 1)
                {
                    string back = heddefArr[0];
                    string hair = heddefArr[1];

                    RoleData.Own().ResetShiLiInfo(back, hair);
                }
            }

			ShiLiData data = new ShiLiData();
			data.Id = int.Parse(rst["uid"].ToString());
			data.Name = rst["name"].ToString();
			data.Player_id = 0;
			data.Groups_level = int.Parse(rst["groups_level"].ToString());
			data.Players_now = int.Parse(rst["players_now"].ToString());
			data.Players_max = int.Parse(rst["players_max"].ToString());
			data.Flag_img = rst["flag_img"].ToString();
			data.Notice = rst["notice"].ToString();
			data.Create_time = int.Parse(rst["create_time"].ToString());
			data.Nick_name = rst["nick_name"].ToString();
			data.Vip = 0;
			data.HasApply = 0;
			data.FightPower = 0;

			data.People = int.Parse(rst["populace"].ToString());
			data.rank = int.Parse(rst["floder"].ToString());
			data.nowExp = int.Parse(rst["exp"].ToString());
			data.needExp = int.Parse(rst["exp_max"].ToString());
			data.GongGao = rst["announcement"].ToString();

			PersonalShiLiInfo info = new PersonalShiLiInfo();
			info.gongXian = int.Parse(rst["contribution"].ToString());
			info.gongXun = int.Parse(rst["exploit"].ToString());
			info.job = rst["juewei"].ToString();
			info.jobLogo = rst["jueweiImg"].ToString();
			info.manageJob = rst["guanzhi_desc"].ToString();
            info.manageJobGrade = int.Parse(rst["guanzhi_right"].ToString());
            info.jobGrade = int.Parse(rst["juewei_type"].ToString());
			info.manageJobId = int.Parse(rst["guanzhi_id"].ToString());
			info.people = int.Parse(rst["ourPopulace"].ToString());
			info.gongxianToNext = int.Parse(rst["conUp"].ToString());
			// Only the value 1 means an award is waiting; any other number means none.
			info.hasJobAward = int.Parse(rst["hasbonus"].ToString())==1;
            initUI(data, info);
		}, null, true);
	}

	private void initUI(ShiLiData data, PersonalShiLiInfo selfInfo){
		this._shiliData = data;
		this._selfInfo = selfInfo;
		RefresUI();
	}

	public void RefresUI(){
        // Stores the group level on RoleData as a string.
        RoleData.Own().sParamShiLiLv = this._shiliData.Groups_level.ToString();
		// The parent sets its button states from the player's office grade.
		this._parentCtrl.SetBtnsStatus(_selfInfo.manageJobGrade);

		if (this._selfInfo.hasJobAward){
			this.box.GetComponent<BoxAnimCtrl>().SetAnim = true;
		}
		else{
			this.box.GetComponent<BoxAnimCtrl>().SetAnim = false;
		}

		this.shiLiName.text = _shiliData.Name;
		this.jobImg.spriteName = _selfInfo.jobLogo;
		this.jobName.text = _selfInfo.manageJob;
		this.lv.text = "Lv." + _shiliData.Groups_level;
		// Strings._ returns a template with "#" in it. The value is placed there, wrapped in its
		// own colour tags.
		this.rank.text = "[FFFBF8]" + Strings._(Strings.Rank).Replace("#", "[-][f8f398]" + _shiliData.rank.ToString() + "[-]");
		this.king.text = "[d9ba9d]" + Strings._(Strings.ShiLiCreatorName).Replace("#", "[-]" + _shiliData.Nick_name);
		this.memberCount.text = "[d9ba9d]" + Strings._(Strings.ShiLiMember).Replace("#", "[-][f8f398]" + _shiliData.Players_now  + "[-]/" + _shiliData.Players_max);
		this.announce.text = _shiliData.Notice;
		// An empty notice string falls back to the default text.
		if (string.Empty.Equals(_shiliData.GongGao)){
			ShiLiGongGao.text = Strings._(Strings.DefaultGongGao);
		}else{
			ShiLiGongGao.text = _shiliData.GongGao;
		}

		this.totalPeople.text = "[d9ba9d]" + Strings._(Strings.ShiLiTotalPeople).Replace("#", "[-]" + _shiliData.People);
		this.personalPeople.text = "[d9ba9d]" + Strings._(Strings.ShiLiTotalPeople).Replace("#", "[-]" + _selfInfo.people);
		this.gongXun.text = "[d9ba9d]" + Strings._(Strings.ShiLiGongXun).Replace("#", "[-]" + _selfInfo.gongXun);
		this.job.text = _selfInfo.job;
		this.selfName.text = RoleData.Own().NickName;
		// The office badge shows only for a grade above zero.
		if (_selfInfo.manageJobGrade > 0){
			this.jobAchor.SetActive(true);
		}
		else{
			this.jobAchor.SetActive(false);
		}
		
		this.selfLv.text = "Lv." + RoleData.Own().Lv;
		this.faceImg.spriteName = "king_hs_" + RoleData.Own().FaceId;

		this.expValue.text = _shiliData.nowExp + "/" + _shiliData.needExp;
		// The ratio is clamped to the range 0 to 1 for the slider: 150/100 gives 1.5, which shows
		// as 1. A positive value over a zero need gives infinity, which also clamps to 1.
		float expPec = (float)_shiliData.nowExp / (float)_shiliData.needExp;
		if (expPec < 0.0f){
			expPec = 0.0f;
		}
		else if (expPec > 1.0f){
			expPec = 1.0f;
		}
		this.expSlideBar.sliderValue = expPec;

		gongxianLable.text = Strings._(Strings.GongXianLable);
		this.GongXianValue.text = _selfInfo.gongXian + "/" +_selfInfo.gongxianToNext;
		// Same clamp for contribution against the amount needed for the next step.
		float gongxianPec = (float)_selfInfo.gongXian / (float)_selfInfo.gongxianToNext;
		if (gongxianPec < 0.0f){
			gongxianPec = 0.0f;
		}
		else if (gongxianPec > 1.0f){
			gongxianPec = 1.0f;
		}
		this.GongXianSlideBar.sliderValue = gongxianPec;

		// The flag image is loaded by name from the group's Flag_img value.
		TextureLoader.BeginLoad(this.flagTex, "ShiLi/ShiLiFlag/" + this._shiliData.Flag_img + ".png");
	}

	public void RefreshRedpoints(){
		RoleData data = RoleData.Own();
		// The sign point shows if either the sign flag or the sign-award flag is "1".
		showRedpoint(data.sParamShiliSign == "1" || data.sParamShiliSignAwards == "1", rpNzSign, ref _rpNzSign);
		showRedpoint(data.sParamShiliXianjin == "1", rpNzXianjin, ref _rpNzXianjin);
	}

	/// <summary>
	/// _rp is passed by ref, so creating or destroying the point updates the caller's field.
	/// </summary>
	private void showRedpoint(bool isShow, GameObject rpAnchor, ref RedPointDialogCtrl _rp){
		if (isShow){
			if (_rp == null){
                _rp = RedPointDialogCtrl.Show(rpAnchor, 0, 20);
			}
		}
		else{
			if (_rp != null){
				_rp.DestoryGo();
				_rp = null;
			}
		}
	}

	private void OnClickGongXian(){
		RefreshRedpoints();
		// Hides the point whatever the flags say. The Xianjin flag is not cleared, so a later
		// RefreshRedpoints can show it again.
		showRedpoint(false, rpNzXianjin, ref _rpNzXianjin);
		ShiliXianJinCtrl.Show(this._shiliData, this._selfInfo, this);
	}

	private void OnClickSign(){
		RefreshRedpoints();
		showRedpoint(false, rpNzSign, ref _rpNzSign);
		ShiLiSignCtrl.Show();
		// Both flags are cleared so that later RefreshRedpoints calls do not bring the sign point
		// back.
		RoleData.Own().sParamShiliSign = "0";
		RoleData.Own().sParamShiliSignAwards = "0";
	}

	private void OnClickJueWei(){
		JueWeiAwardCtrl.Show();
		// Stops the box animation as soon as the award dialog opens.
		box.GetComponent<BoxAnimCtrl>().SetAnim = false;
	}

	private void OnClickHelp(){
        HelpCtrl.GetInstance(false, string.Empty, 18, 1f, true, string.Empty, 0f, 0f);
	}
}
