/*
 * Polls shared network state from DataHelper on every FixedUpdate and turns it into UI: the
 * loading boxes and spinner, kick-out and recharge alerts, the connected callback, player-state
 * pushes, and dispatch of one received JSON reply per tick. Each reply passes a version check, and
 * its awarded and subtracted items are applied to RoleData before onRequestSuccess runs. The
 * static award methods form a chain that ends by calling the caller's callback. It runs from
 * applying awards through an optional summary dialog, a level-up display and a bonus-card dialog.
 * Awake sets inst to the most recently awakened instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenteNo;

public class NetLoading : MonoBehaviour
{
	public static object _lockSingleton = new object();
	private static NetLoading _inst = null;
	public static NetLoading inst{ get { return _inst; } }

	public GameObject loadingConnectIcon;
	public GameObject loadingRequestIcon;
	public GameObject loadingBoxConnecting;
	public GameObject loadingBoxRequest;
	
	private UILabel _loadingText;
	private Vector3 rotateAxis = new Vector3(0,0,1);
	private bool _abortHide;
	private DataHelper.NetState _lastState;

	public bool canHide = true;

	/// <summary>
	/// Award types whose numeric value is at least this number are handled as generic resources
	/// through AddResource and SubResource instead of a named RoleData field.
	/// </summary>
	private const int ResourceAwardTypeStart = 14;

	void Awake()
	{
		_inst = this;
	}

	public void ShowRequestAnim(bool isShow)
	{
		loadingRequestIcon.SetActive(isShow);
	}

	/// <summary>
	/// Static, so the registration in Start runs only once per process, even if another NetLoading
	/// is created later.
	/// </summary>
	private static bool _hasRegisterDeviceToken = false;

	void Start()
	{
		_loadingText = loadingBoxConnecting.transform.FindChild("loading_text").GetComponent<UILabel>();
		loadingBoxConnecting.SetActive(false);
		loadingBoxRequest.SetActive (false);

		if( !_hasRegisterDeviceToken )
		{
			_hasRegisterDeviceToken = true;
			registerDeviceToken();

		}
	}

	void registerDeviceToken()
	{
	}

	private void JudgeLoadingShow()
	{
		DataHelper.NetState state = DataHelper.GetNetState();
		switch(state)
		{
		case DataHelper.NetState.Idle:
			// The hide starts only on the change into Idle, so one coroutine runs per transition
			// instead of one per tick.
			if(_lastState != state)
			{
				loadingBoxConnecting.SetActive(false);
				StartCoroutine(corHideLoading());
			}
			break;
		case DataHelper.NetState.Connecting:
			Debug.Log("NetState: Connecting");
			loadingBoxConnecting.SetActive(false);
			ShowLoading();
			break;
		case DataHelper.NetState.ReConnecting:
			Debug.Log("NetState: ReConnecting");
			// The # placeholder in the localized text is replaced by the reconnect count, so a
			// count of 3 puts 3 where # stood.
			_loadingText.text = Strings._(Strings.ReConnecting).Replace("#", DataHelper.GetInstance().CountReConnect.ToString());
			loadingBoxConnecting.SetActive(true);
			loadingBoxRequest.SetActive(false);
			break;
		case DataHelper.NetState.Sending:
			Debug.Log("NetState: Sending");
			loadingBoxConnecting.SetActive(false);
			ShowLoading();
			break;
		case DataHelper.NetState.ConnectedError:
			loadingBoxConnecting.SetActive(false);
			loadingBoxRequest.SetActive(false);
			// The error callback runs before the alert. In the logon scene the alert is a plain
			// message; elsewhere it is a modal whose OK returns to logon.
			if( null != DataHelper.onRequestError ) DataHelper.onRequestError();

			if(LogonBase.inst.isInLogonScene)
			{
				AlertManager.Show( Strings._(Strings.NetError));
			}
			else
			{
				AlertManager.ShowModalWithOnlyOk(Strings._(Strings.NetErrorReturnLogon), delegate() {
					SceneManager.GetInstance().BackToLogonScene();
				});
			}
			break;
		}
		
		_lastState = state;
		// The active spinner turns by -12 degrees about Z on every fixed step.
		if(this.loadingConnectIcon.activeSelf)
		{
			this.loadingConnectIcon.transform.Rotate(rotateAxis, -12f);
		}
	}

	private void ShowLoading()
	{
		// Setting _abortHide cancels any hide still waiting in corHideLoading, so a new request
		// within 0.2 seconds of going idle keeps the box shown.
		_abortHide = true;
		loadingBoxRequest.SetActive(true);
	}

	private IEnumerator corHideLoading()
	{
		// With canHide false the coroutine leaves the request box as it is and does not clear
		// _abortHide.
		if (!canHide) {
			yield break;
		}
		_abortHide = false;

		yield return new WaitForSeconds(0.2f);

		if(!_abortHide)
		{
			loadingBoxRequest.SetActive(false);
		}
	}

	void FixedUpdate()
	{
		JudgeLoadingShow();

		JudgeAndRechargeSuccussPush();

		// After a kick-out, returning to logon skips connected handling, player-state pushes and
		// reply dispatch for this tick. The loading and recharge checks have already run.
		if(!JudgeAndKickOut())
		{
			JudgeConnected();

			JudgePlayerStatePush();
			
			JudgeRecvDispatch();
		}
	}

	bool JudgeAndKickOut()
	{
		bool hasKickOut = DataHelper.kickOut;
		if(hasKickOut)
		{
			DataHelper.kickOut = false;
			SceneManager.GetInstance().BackToLogonScene();
			AlertManager.Show( Strings._(Strings.KickOut));

		}
		return hasKickOut;
	}

	bool JudgeAndRechargeSuccussPush()
	{
		bool hasPush = false;
		Dictionary<string, object> dicRst = DataHelper.dicRechargeSuccuss;
		if( null != dicRst )
		{
			hasPush = true;
			// The push dictionary must contain amount, yuanbao, sdk_order and goods_id. A missing
			// key, or a non-numeric amount or yuanbao, throws here.
			float sdk_amount = float.Parse(dicRst["amount"].ToString());
			int yuanbao = int.Parse(dicRst["yuanbao"].ToString());
			string sdk_order = dicRst["sdk_order"].ToString();
			string goods_id = dicRst["goods_id"].ToString();

			Debug.Log( sdk_amount + " # " + yuanbao + " # " + sdk_order + " # " + goods_id );

			DataHelper.dicRechargeSuccuss = null;

			DataHelper.GetInstance().UpdatePlayerStateWithoutLoading();
			AlertManager.Show( Strings._(Strings.RechargePushSuccess) );
		}

		return hasPush;
	}

	/// <summary>
	/// Loads the player's state pushed (2,221) once; its refresh event lets the home rebuild its
	/// red points and endless entry.
	/// </summary>
	void JudgePlayerStatePush()
	{
		// Interlocked.Exchange reads and clears the field in one atomic step, so a push stored by
		// another thread between a separate read and clear cannot be lost.
		Dictionary<string, object> dicRst = System.Threading.Interlocked.Exchange(ref DataHelper.dicPlayerState, null);
		if( null != dicRst )
		{
			RoleData.Own().LoadPlayInfo(dicRst);
		}
	}

	void JudgeConnected()
	{
		if( DataHelper.GetInstance().PopConnected )
		{
			DataHelper.GetInstance().netService.tcp.SendDetect();
			if( DataHelper.GetInstance().onConnectedSuccess != null )
			{
				DataHelper.GetInstance().onConnectedSuccess();
			}
		}
	}

	static List<AwardData> _awards = null;
	public static List<AwardData> lastAwards {
		get { return _awards; }
		set { _awards = value; }
	}
	/// <summary>
	/// These are global switches for the static award chain. They control whether applied awards
	/// are then shown, whether the summary dialog comes first, and whether the bonus-card dialog is
	/// offered.
	/// </summary>
	public static bool isAutoShowAwards = true;
	public static bool needShowAwardsDialog = false;
	public static bool needShowBonusCard = true;

	void JudgeRecvDispatch()
	{
		// Only one reply is taken per tick, so a backlog drains at one message per fixed step.
		NetReadJsonEventArgs eReader = DataHelper.GetInstance().PopReadData();
		if( eReader != null )
		{
			// 日志
			Dictionary<string, object> dicRst = null;
			Debug.Log("Net Back : Main = " + eReader.wMainCmd + " , Sub = " + eReader.wSubCmd + " , Text = " + eReader.szJson);
			if( eReader.szJson != null && eReader.szJson != string.Empty )
			{
				// A null or empty body leaves dicRst null, and the as cast also gives null when
				// the JSON is not an object. Such replies still reach onRequestSuccess, carrying
				// null.
				dicRst = EDJson.Json.Deserialize( eReader.szJson ) as Dictionary<string, object>;
			}

			if( JudgeVersion( dicRst ) )
			{
				if( null != dicRst )
				{
					// Awards under s_awards are stored in lastAwards and added before the
					// s_subawards costs are subtracted. Both steps happen before onRequestSuccess
					// sees the reply.
					_awards = AwardSystem.GetAwardsByNetRst(dicRst, "s_awards");
					JudgeAddAndShowAwards(_awards, null, true);
					JudgeSubAwards(dicRst, "s_subawards");
				}

				if( null != DataHelper.onRequestSuccess )
				{
					DataHelper.onRequestSuccess( eReader.wMainCmd, eReader.wSubCmd, dicRst );
				}
			}
			else
			{
				if( null != DataHelper.onRequestError )
				{
					DataHelper.onRequestError();
				}
			}
		}
	}

	/// <summary>
	/// Returns false for version_code 1, 2 or 3 after raising the matching alert: 1 offers a client
	/// download, 2 asks to update the JSON data, and 3 shows msg and then returns to logon. Null
	/// input, a missing key or any other code passes.
	/// </summary>
	bool JudgeVersion( Dictionary<string, object> dicRst )
	{
		if( null != dicRst )
		{
			if( dicRst.ContainsKey("version_code") )
			{
				// ToString followed by int.Parse accepts the code whether the JSON holds it as a
				// number or a string. A non-integer throws.
				int version_code = int.Parse( dicRst["version_code"].ToString() );
				if( version_code == 1 )
				{
					string version_url = dicRst["version_url"].ToString();
					string version_msg = dicRst["version_msg"].ToString();
					Common.AlertDownloadClient( version_url,  version_msg);
					return false;
				}
				else if( version_code == 2 )
				{
					Common.AlertUpdateJsons();
					return false;
				}
				else if( version_code == 3 )
				{
					string msg = dicRst["msg"].ToString();
					AlertManager.ShowModalWithOnlyOk( msg, delegate() {
						SceneManager.GetInstance().BackToLogonScene();
					});
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Applies each award to RoleData, then either starts the display chain, which takes over
	/// calling cb, or calls cb directly. An empty or null list calls cb at once and shows nothing.
	/// </summary>
	public static void JudgeAddAndShowAwards( List<AwardData> awards, OnFinishShowAwards cb = null, bool isShow = true )
	{
		Debug.Log("get wards by net rst:" + (awards != null ? awards.Count : 0));
		if( null != awards && awards.Count != 0 )
		{
			for( int i = 0; i < awards.Count; i++)
			{
                // Equipment and equipment debris are kept out of AddResource even when their type
                // value reaches the threshold. Equipment is added through EquipSystem further
                // down.
                if( (int)awards[i].type >= ResourceAwardTypeStart && awards[i].type != AwardType.EquipMent && awards[i].type != AwardType.EquipMentDebris)
				{
					RoleData.Own().AddResource( awards[i].type, awards[i].id, awards[i].num );
				}
				else
				{
					if( awards[i].type == AwardType.Tongqian )
						RoleData.Own().Tongqian += awards[i].num;

					if( awards[i].type == AwardType.Soul )
						RoleData.Own().Soul += awards[i].num;

					if( awards[i].type == AwardType.Yuanbao )
						RoleData.Own().YuanBao += awards[i].num;

					if( awards[i].type == AwardType.Liangcao )
						RoleData.Own().Liangcao += awards[i].num;

					if( awards[i].type == AwardType.Shiqi )
						RoleData.Own().Shiqi += awards[i].num;

					if( awards[i].type == AwardType.Baoshi )
						RoleData.Own().Baoshi += awards[i].num;

					if( awards[i].type == AwardType.Shengwang )
						RoleData.Own().shengwang += awards[i].num;

					if( awards[i].type == AwardType.ArmyPoint )
						RoleData.Own().JunGong += awards[i].num;

					if( awards[i].type == AwardType.Violesoul )
						RoleData.Own().violesoul += awards[i].num;

					if( awards[i].type == AwardType.Jinnang )
					{
						Dictionary<int, TipBagData> dicTipBags = RoleData.Own().dicTipBagsAll;
						if( dicTipBags.ContainsKey(awards[i].id) )
						{
							dicTipBags[awards[i].id].num += awards[i].num;
						}
						else
						{
							dicTipBags[awards[i].id] = new TipBagData(awards[i].id, awards[i].num);
						}
					}

					if( awards[i].type == AwardType.Card )
					{
						CardSystem.GetInstance().AddOwnCard( awards[i].card );
					}

					if( awards[i].type == AwardType.EquipMent )
					{
						EquipSystem.GetInstance().AddOwnEquip( awards[i].equip );
					}

				}
			}

			if( isAutoShowAwards )
			{
				beginShowAwards( awards, cb, isShow);
			}
			else
			{
				if( cb != null ) cb();
			}
		}
		else
		{
			if( cb != null ) cb();
		}
	}

	public static void JudgeSubAwards( Dictionary<string, object> dicRst, string key = "s_subawards" )
	{
		if( null != dicRst )
		{
			List<AwardData> awards = AwardSystem.SubAwardsByNetRst( dicRst, key );
			Debug.Log("get wards by net rst:" + (awards != null ? awards.Count : 0));
			if( null != awards && awards.Count != 0 )
			{
				for( int i = 0; i < awards.Count; i++)
				{
                    // Unlike the adding path, this test has no equipment exclusion, so every type
                    // at or above the threshold goes through SubResource.
                    if( (int)awards[i].type >= ResourceAwardTypeStart)
					{
						RoleData.Own().SubResource( awards[i].type, awards[i].id, awards[i].num );
					}
					
					else
					{
						if( awards[i].type == AwardType.Tongqian )
							RoleData.Own().Tongqian -= awards[i].num;
						
						if( awards[i].type == AwardType.Soul )
							RoleData.Own().Soul -= awards[i].num;
						
						if( awards[i].type == AwardType.Yuanbao )
							RoleData.Own().YuanBao -= awards[i].num;
						
						if( awards[i].type == AwardType.Liangcao )
							RoleData.Own().Liangcao -= awards[i].num;
						
						if( awards[i].type == AwardType.Shiqi )
							RoleData.Own().Shiqi -= awards[i].num;
						
						if( awards[i].type == AwardType.Baoshi )
							RoleData.Own().Baoshi -= awards[i].num;
						
						if( awards[i].type == AwardType.Shengwang )
							RoleData.Own().shengwang -= awards[i].num;
						
						if( awards[i].type == AwardType.ArmyPoint )
							RoleData.Own().JunGong -= awards[i].num;

						if( awards[i].type == AwardType.Violesoul )
							RoleData.Own().violesoul -= awards[i].num;
						
						if( awards[i].type == AwardType.Jinnang )
						{
							Dictionary<int, TipBagData> dicTipBags = RoleData.Own().dicTipBagsAll;
							// A tip bag that is not yet owned is left untouched, and no negative
							// entry is created.
							if( dicTipBags.ContainsKey(awards[i].id) )
							{
								dicTipBags[awards[i].id].num -= awards[i].num;
							}
						}
						
						if( awards[i].type == AwardType.Card || awards[i].type == AwardType.EquipMent )
						{
							Debug.LogError("ERROR: 不能用公用接口消耗卡牌或者装备");
						}
						
					}
				}
			}
		}
	}

	public static void beginShowAwards( List<AwardData> awards, OnFinishShowAwards cb, bool isShow = true )
	{
		if( null == awards || awards.Count == 0 )
		{
			if( cb != null ) cb();
			return;
		}

		if( needShowAwardsDialog )
		{
			// Cards are left out of the summary and can appear later in the bonus-card dialog.
			// With isShow false the summary list stays empty.
			List<AwardData>awardsTemp = new List<AwardData>();
			if( isShow)
			{
				for( int i = 0; i < awards.Count; ++i )
				{
					if( awards[i].type != AwardType.Card )
						awardsTemp.Add( awards[i] );
				}
			}

			// The group value grows with the list: up to 4 items give 2, 5 or 6 give 3, and more
			// give 4. For example, 5 non-card awards give 3.
			int groupValue = 0;
			if( awardsTemp.Count <= 4 )
			{
				groupValue = 2;
			}
			else if( awardsTemp.Count <= 6 )
			{
				groupValue = 3;
			}
			else
			{
				groupValue = 4;
			}

			AwardDialogCtrl.Show(awardsTemp, delegate() {
				
				// After the dialog closes, the full list, cards included, goes on to the level-up
				// and bonus-card steps.
				JudgeShowOneByOne( awards, cb, isShow );

				return;
			}, string.Empty, groupValue);
		}
		else
		{
			JudgeShowOneByOne( awards, cb, isShow );
		}

	}

	private static void JudgeShowOneByOne(List<AwardData> awards, OnFinishShowAwards cb, bool isShow = true )
	{
		int awardExp = AwardSystem.getNumsByTypeExceptCard( awards, AwardType.Exp );
		Debug.Log("awards count:" + awards.Count + " awardExp:" + awardExp);
		// Experience matters only below the maximum level. Otherwise the chain goes straight to
		// the bonus cards or cb.
		if( awardExp != 0 && RoleData.Own ().Lv < Common.GetMaxPlayerLv() )
		{
			Debug.Log("curExp:" + RoleData.Own ().Exp + ",needExp:" + RoleData.Own().NeedExp );

			// For example, Exp 80 and NeedExp 100 with 30 awarded gives 110, so the level-up path
			// runs. With 10 awarded, Exp simply becomes 90.
			if( awardExp + RoleData.Own ().Exp >= RoleData.Own ().NeedExp )
			{
				LevelUpInformation info = new LevelUpInformation ();
				RoleData role = RoleData.Own ();
				info.OldLv = role.Lv;
				info.OldCityHp = role.playerBattle.city_hp;
				info.OldCityAttack = role.playerBattle.city_attack;
				Debug.LogError("todo... 不能访问网络， 返回奖励时将玩家信息一起返回");
				// In this path the experience is not added locally. The new level and stats are
				// read from role once the server refresh calls back, and compared with the old
				// values captured above.
				DataHelper.GetInstance ().UpdatePlayerInfoAsync ((ushort m, ushort s, Dictionary<string, object> rst) => {
					if (info != null && role != null) 
					{
						Common.SumitChannelData ();
						info.NewLv = role.Lv;
						info.NewCityHp = role.playerBattle.city_hp;
						info.NewCityAttack = role.playerBattle.city_attack;

						LevelUpDisplay.Show (info, delegate() {
							if (isShow) {
								JudgeAndShowBonuCardsDialog (awards, delegate(bool hasShow) {
									if( hasShow )
									{
										LevelOpenDialogCtrl.JudgeAndShow(cb);
									} 
									else 
									{
										LevelOpenDialogCtrl.JudgeAndShow(cb);
									}
								});
							} 
							else 
							{
								LevelOpenDialogCtrl.JudgeAndShow(cb);
							}
						}, 300);
					} 
					else 
					{
						if (cb != null)
							cb ();
					}
				});
			}
			else
			{
				RoleData.Own().Exp += awardExp;
				if (isShow) 
				{
					JudgeAndShowBonuCardsDialog (awards, delegate(bool hasShow) {
						if (cb != null)
							cb ();
					});
				} 
				else 
				{
					if (cb != null)
						cb ();
				}
			}
		}
		else
		{
			if( isShow ) 
			{
				JudgeAndShowBonuCardsDialog (awards, delegate(bool hasShow) {
					if (cb != null)
						cb ();
				});
			}
			else
			{
				if (cb != null)
					cb ();
			}
		}
	}

	/// <summary>
	/// Calls f(false) when bonus cards are switched off or the awards contain no cards. Otherwise
	/// the cards and f are handed to BonuCardsDialogCtrl.
	/// </summary>
	private static void JudgeAndShowBonuCardsDialog( List<AwardData> awards, OnBonuCardsDialogClose f)
	{
		if( !needShowBonusCard )
		{
			if( f != null )
			{
				f ( false );
			}
			return;
		}

		List<CardModel> cards = AwardSystem.getAwardCards(awards);
		if( cards.Count != 0 )
		{
			BonuCardsDialogCtrl.Show( cards, f );
		}
		else
		{
			if( f != null )
			{
				f ( false );
			}
		}
	}
}
