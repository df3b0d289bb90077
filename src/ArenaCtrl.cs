/*
 * Runs the arena entry screen. Awake hides the award preview, Start sends the ArenaInit request,
 * and its callback stores title, description, season text, season awards and earned awards.
 * reFreshFrame then loads the textures, shows the player's own badge and, when awards were
 * granted, pops an award dialog with their description. The enter button forwards to the
 * ArenaRankInfo scene, and the preview button passes the stored season awards to
 * ArenaAwardPreviewCtrl. ShowLogo is static and is also used by the other arena controllers to
 * load badges.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 竞技场LOGO
/// </summary>
public class ArenaCtrl : MonoBehaviour
{
	public GameObject title;

	public GameObject person;

	public GameObject logo;

	public GameObject logo2;

	public UILabel describe;

	public UILabel season;

	public UILabel btnInfo;

	public GameObject awradPreviewTex;

	public GameObject awradPreviewGo;
	
	private string _titleName;

	private string _personName;

	private string _imgsName;

	private string _describe;

	private string _season;

	private string _resultCode;

	private string _resultMessage;

	private Dictionary<string, object> _preAwards;

	private List<AwardData> _awardData;

	private string _season_awards_desc;

	private bool _season_is_close;

	private string _season_close_desc;

	void Awake ()
	{
		// Stays hidden until reFreshFrame shows it, so the preview cannot be opened before
		// _preAwards has been filled.
		awradPreviewGo.SetActive (false);
	}

	// Use this for initialization
	void Start ()
	{
		requestData ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void requestData ()
	{
		//请求竞技场
		DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaInit, false, string.Empty, delegate (ushort m, ushort s, Dictionary<string, object> rst) {
			if (rst != null) {
				_titleName = rst ["arena_title"].ToString ();
				_describe = rst ["arena_desc"].ToString ();
				_season = rst ["arena_season_time_desc"].ToString ();
				_imgsName = rst ["arena_img"].ToString ();
				_resultCode = rst ["resultCode"].ToString ();
				_resultMessage = rst ["resultMessage"].ToString ();
				// The as-cast yields null when "season_awards" is not a dictionary, and that value
				// goes to the preview unchanged.
				_preAwards = rst ["season_awards"] as Dictionary<string, object>;
				_awardData = AwardSystem.GetAwardsByNetRst (rst, "s_awards");
				_season_awards_desc = rst ["season_awards_desc"].ToString ();

				reFreshFrame ();
			}
		}, null, true);
	}

	private void reFreshFrame ()
	{
		string[] strArr = Common.ExplodeString (_imgsName, ";");
		
		TextureLoader.BeginLoad (title, "Language/ranking_welcome.png");
		TextureLoader.BeginLoad (awradPreviewTex, "Language/ranking_award.png");

		awradPreviewGo.SetActive (true);
		// Once loaded, the portrait is set to alpha 0 at once and then faded to 1 over 0.1
		// seconds.
		TextureLoader.BeginLoad (person, "Persons/person_9.png", delegate (StTxtResponse rst) {
			if (rst.gameObject != null) {
				TweenAlpha.Begin (rst.gameObject, 0f, 0f);
				TweenAlpha.Begin (rst.gameObject, 0.1f, 1f);
			}
		});
		ShowLogo (logo, RoleData.Own ().arenaLvIcon);
		describe.text = _describe;
		season.text = _season;
		btnInfo.text = Strings._ (Strings.ArenaEnterBtn);

		// Only a non-empty "s_awards" list opens the award dialog.
		if (_awardData.Count != 0) {
			AwardElseDialogCtrl.Show (_awardData, null, _season_awards_desc);
		}
        
	}

	void OnClickBtnEnter (GameObject goEvent)
	{
		App.Forward (Scenes.ArenaRankInfo);
	}

	void OnCLickAwardPreview (GameObject goEvent)
	{
		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrameWithoutCommonBg ("ScenePrefabs/Arena/ArenaAwardPreview", 1f, 25);
		frameCtrl.playShowGradual (ShowGradual.enumDir.Vertical_TopBegin, 0.3f);       
		ArenaAwardPreviewCtrl awardPreviewCtrl = frameCtrl.GetComponentInChildren<ArenaAwardPreviewCtrl> ();
		awardPreviewCtrl.previewAwards = _preAwards;
		
	}

	public static void ShowLogo (GameObject go, string name)
	{
		// Badge names map to "Arena/ranking_badge_<name>.png", so "3" loads
		// "Arena/ranking_badge_3.png".
		string path = "Arena/ranking_badge_" + name + ".png";
		TextureLoader.BeginLoad (go, path);
	}
}
