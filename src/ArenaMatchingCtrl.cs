/*
 * Runs the arena matching screen. Start sends the ArenaMatching request, shows the connecting
 * animation with the return button hidden, and starts the Animation coroutine. Animation keeps
 * cycling progress dots until the reply has set _isOK, then shows the matched opponent through
 * reFreshFrame. reFreshFrame starts a countdown that requests the battle when it reaches zero,
 * unless a battle has already begun; the fight button sends the same request. While the component
 * is enabled, OnWillReturnScene intercepts leaving the scene to ask for confirmation and report
 * the battle as finished.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 竞技场排名匹配
/// </summary>
public class ArenaMatchingCtrl : MonoBehaviour
{
	public GameObject face;

	public GameObject cardsAnchor;

	public GameObject switchGroupAnchor;

	public GameObject selfRankImgDown;

	public GameObject selfRankImgUp;

	public UILabel btnLabel;

	public UILabel tip;

	public UILabel finalCountdown;

	public GameObject switchCostAnchor;

    //初始页面链接完毕
    public GameObject connect_over;

    //初始页面链接动画
    public GameObject connect_Animation;
    //进度点
    public GameObject[] dians;

    //初始页面人物
    public GameObject person;

    //匹配成功弹框提示
    public GameObject tip_pi;

	/// <summary>
	/// Filled from the ArenaMatching reply. reFreshFrame keeps the last entry iterated in _roleData
	/// as the opponent.
	/// </summary>
	private Dictionary<int, RoleData> _matchedRole = new Dictionary<int, RoleData> ();

	private int _current_time_stamp;

	private int _wait_time;

	private int _showTime;

	private int _serverTime;

	private string _rankImgName;

	private int _rankLv;

	private int _hasWaitedSeconds;

	/// <summary>
	/// Set only by the matching request callback; Animation cannot leave its loop before it is
	/// true.
	/// </summary>
	private bool _isOK;

	private AwardData _refreshData;
	
	private AwardData _switchGroupCost;

	private RoleData _roleData;

	/// <summary>
	/// Set in ArenaBattleStart so the countdown no longer starts a battle of its own.
	/// </summary>
	private bool isBegin;

	void OnEnable ()
	{
		SceneManager.onWillReturnScene += OnWillReturnScene;
	}
	
	void OnDisable ()
	{
		SceneManager.onWillReturnScene -= OnWillReturnScene;
	}   

	// Use this for initialization
	void Start ()
	{
		requestData ();

        connect_Animation.SetActive(true);
        HeadFrameBehaviour.GetInstance().goReturn.SetActive(false);

        StartCoroutine(Animation());
		initFrame ();
	}

    private IEnumerator Animation() 
    { 
        // Random.Range with int arguments excludes the upper bound, so randX is 2, 3 or 4.
        int randX = Random.Range(2, 5);

        int n = 0;
        int count = 0;
        var isContionue = true;
        while (isContionue)
        {
            // Lights one more dot per 0.5 second tick and clears them all after the last one.
            n %= dians.Length;
            dians[n].SetActive(true);
            

            n++;
            count++;
            yield return new WaitForSeconds(0.5f);
            if (n == dians.Length)
            {
                for (int i = 0; i < dians.Length; i++)
                {
                    dians[i].SetActive(false);
                }
                n = 0;
            }

            //设置显示机制    建议范围 2--5 为随机时间显示
            if (count / 2 >= randX && _isOK)
            {
                // Reached once count / 2, using integer division, reaches randX with data present.
                // With randX 3 and data already there, count reaches 6 after 3 seconds. Each tick
                // without data adds one to randX, so the wait after the reply grows with how long
                // it took.
                isContionue = false;

                //显示页面进度加载状态
                connect_Animation.SetActive(false);
                HeadFrameBehaviour.GetInstance().goReturn.SetActive(true);
                connect_over.SetActive(true);

                //抽取第一层数据
                reFreshFrame();
            }
            else if (!_isOK) 
            {
                //数据没有接收到  递增请求时间
                randX++;
            }
        }

    }

    
 	private void initFrame ()
	{
		btnLabel.text = Strings._ (Strings.ArenaKaiZhan);
        tip.text = Strings._(Strings.ArenaPiPeiTip);
        TextureLoader.BeginLoad(person, "Persons/tutorial_king_2.png", (StTxtResponse rst) => 
        {
            // The null check skips MakePixelPerfect when the object was destroyed before the
            // texture arrived.
            if (person != null) person.GetComponent<UITexture>().MakePixelPerfect();
        });
        TextureLoader.BeginLoad(tip_pi, "Language/ranking_character_dsppz.png", (StTxtResponse rst) =>
        {
            if (tip_pi != null) tip_pi.GetComponent<UITexture>().MakePixelPerfect();
        });

		// When switching card groups returns "resource_yl", the first cost in it replaces the
		// displayed switch cost.
		SwitchCardGroupCtrl.Show (switchGroupAnchor.transform, 200, Vector3.zero, "Default",
		                          SwitchCardGroupType.Arena,
			delegate (Dictionary<string, object> rst) {
				if (rst != null) {
					if (rst.ContainsKey ("resource_yl")) {
						List<AwardData> cost = AwardSystem.PreviewAwardsByNetRst (rst, false, "resource_yl");
						if (cost != null && cost.Count > 0) {
							showSwitchCost (cost [0]);
						}
					}
				}
			});
	}
    
    

	private void requestData ()
	{
        //最后匹配的请求
        DataHelper.GetInstance().RequestCommon (CommonReqType.ArenaMatching, false, string.Empty, delegate (ushort m, ushort s, Dictionary<string, object> rst) {
			if (rst != null) {
				// "player_info" arrives as a JSON string; it is deserialized and loaded into the
				// player's own RoleData.
				Dictionary<string, object> playerInfo = EDJson.Json.Deserialize (rst ["player_info"].ToString ()) as Dictionary<string, object>;
				RoleData.Own ().LoadPlayInfo (playerInfo);

				_current_time_stamp = int.Parse (rst ["current_time_stamp"].ToString ());
				_wait_time = int.Parse (rst ["wait_time"].ToString ());
				_rankLv = int.Parse (rst ["enemy_player_rank_lv"].ToString ());
				_rankImgName = rst ["enemy_player_rank_lv_img"].ToString ();

				_matchedRole = OtherPlayerHelper.GetOtherRoles (rst);

				// "exchangecost" is optional. Without it, _switchGroupCost stays null and
				// showSwitchCost leaves the anchor as it is.
				if (rst.ContainsKey ("exchangecost")) {
					List<AwardData> listCost = AwardSystem.PreviewAwardsByNetRst (rst, false, "exchangecost");
					if (listCost != null && listCost.Count > 0) {
						_switchGroupCost = listCost [0];
					}
				}

				// Releases the Animation loop, which calls reFreshFrame on a later tick.
				_isOK = true;
			}
		}, null, true);
	}

	private void reFreshFrame ()
	{
		// Every matched role is drawn onto the same face and card anchors.
		foreach (KeyValuePair<int, RoleData> item in _matchedRole) {
			_roleData = item.Value;
			List<CardModel> tmpNetCards = _roleData.otherPlayerGroup.GetCardModelList ();
			
			Face.Show (face, 10, _roleData, tmpNetCards);
			LoadCardGrid.ShowGridCard (_roleData.otherPlayerGroup, tmpNetCards, cardsAnchor, 0.8f, 100, 5, 200, 200, false, true);
		}
		ArenaCtrl.ShowLogo (selfRankImgDown, _rankImgName);

		showSwitchCost (_switchGroupCost);

		// Remaining seconds are the match time stamp plus the wait, minus the player's server
		// time: 1000 + 30 - 1010 gives 20.
		_showTime = _current_time_stamp + _wait_time - RoleData.Own ().serverTime;

		// Stops any running countdown by name before starting a new one. StopCoroutine with a
		// string only affects coroutines started with a string, as this one is.
		StopCoroutine ("SetRefreshTime");
		StartCoroutine ("SetRefreshTime");
	}

	private void CheckRefresh (object obj)
	{
		if (_showTime >= 0) {
			_showTime--;
		}
	}

	private IEnumerator SetRefreshTime ()
	{
		while (true) {
			// Shows the count with "#" in the text replaced and, at 0, starts the battle if none
			// has begun. Once the count drops below 0, the coroutine stops itself.
			if (_showTime >= 0) {
				finalCountdown.text = Strings._ (Strings.ArenaFinalCountdown).Replace ("#",
				                                                                      _showTime.ToString ());
				if (_showTime == 0 && !isBegin) {
					this.OnClickKaiZhan (gameObject);
				}
			} else {
				StopCoroutine ("SetRefreshTime");
			}

			yield return  new WaitForSeconds (1);
			if (_showTime >= 0) {
				_showTime--;
			}
		}
	}


	private void OnClickKaiZhan (GameObject goEvent)
	{
		//这里请求发起战斗
		string playerId = _roleData.PlayerID.ToString ();
		// Sends the opponent's player id. Only resultCode "0" enters the battle, using the battle
		// id from the reply.
		DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaBeginBattle, false, playerId, delegate (ushort m, ushort s, Dictionary<string, object> rst) {
			if (rst != null) {
				string code = rst ["resultCode"].ToString ();
				int battleId = int.Parse (rst ["battleId"].ToString ());
				if (code == "0") {
					ArenaBattleStart (battleId);
				}
			}
		}, null, true);
	}
	
	private void ArenaBattleStart (int battleId)
	{
        isBegin = true;

		// Builds the level from the opponent's city info, card group, name and rank. It marks the
		// level as an arena battle on the arena map and enters it with the server's battle id.
		LevelModel lvModel = new LevelModel ();
        lvModel.cityInfo = _roleData.playerBattle;
        lvModel.pvp.enemyId = _roleData.PlayerID;
		BattleEnvModel env = new BattleEnvModel ();
		env.Win_Kill = 65535;
		env.enemyGroup = _roleData.otherPlayerGroup;
		env.lstEnvironmentCard = _roleData.otherPlayerGroup.GetCardModelList ();
		env.BattleScene = BattleEnvModel.BattleSceneType.Map_jjc;
		lvModel.BattleEnv = env;
		lvModel.Name = _roleData.NickName;
		lvModel.battleType = LevelModel.BattleType.Arena;
		lvModel.ArenaEnemyLv = _rankLv;
		lvModel.ArenaEnemyLvImg = _rankImgName;
		lvModel.BattleId = battleId;

		EnterBattleHelper.EnterBattle (lvModel, false, true, false);
	}

	/// <summary>
	/// 竞技场战斗返回检测
	/// </summary>
	/// <returns></returns>
	private bool OnWillReturnScene ()
	{
		// Always returns false. App.ReturnScene runs only after the player confirms and the
		// ArenaBattleFinally request, sent with player id "0", answers. The handler is
		// unsubscribed first, so it is not invoked again for that return.
		AlertManager.ShowModal (Strings._ (Strings.ArenaIsReturn),
		                        delegate () {
			string playerId = "0";
			DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaBattleFinally, false, playerId, delegate (ushort m, ushort s, Dictionary<string, object> rst) {
				SceneManager.onWillReturnScene -= OnWillReturnScene;
				App.ReturnScene ();
			}, null, true);
		});
		return false;
	}
	
	private void showSwitchCost (AwardData costData)
	{
		// A null cost leaves the anchor unchanged. Otherwise the old contents are cleared and one
		// cost icon is shown, with its BoxCollider disabled so the icon takes no touches.
		if (costData != null) {
			Common.ClearAllOldContents (switchCostAnchor.transform, false);

			GameObject go = AwardItemUICtrl.ShowCost (costData, switchCostAnchor);
			go.GetComponent<BoxCollider> ().enabled = false;
		}
	}
}
