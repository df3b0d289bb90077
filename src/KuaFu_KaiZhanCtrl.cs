/*
 * Drives the pre-battle screen. On Start it sends one RPC for fight info and parses the reply into
 * one self entry and a list of opponent entries. Parsing also stores best-score data and starts a
 * chain of reward dialogs, then an item control is spawned for each entry. The opponent at the
 * last display position becomes currEnemyData, which the fight, card-preview and group-number
 * methods read. Starting a fight sends a second RPC and, on success, builds a level and enters
 * battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class KuaFu_KaiZhanCtrl : MonoBehaviour {
	
	public GameObject left;

	public GameObject right;

	public GameObject bgTxt;

    public Transform enemyItemAnchor;

	public UILabel fight;
	
	public UILabel group;
	
	public UILabel desc;
	
	public UILabel btnChaKanLabel;
	
	public UILabel groupLabel;
	
	public UILabel btnRuleLabel;
	
	public UILabel tip;

    /// <summary>
    /// Set only when a reply parses through to the end; its face name goes into the fight request.
    /// </summary>
    KF_KZItemData_Self _selfData;

    List<KF_KZItemData_Enemy> _enemyDatas;

    /// <summary>
    /// The opponent that the click handlers act on. It is null until showItems runs and stays null
    /// when there are no opponents, and the handlers check for that.
    /// </summary>
    public KF_KZItemData_Enemy currEnemyData;

	/// <summary>
	/// Kept so that OnClickFight can pick the battle type long after the reply has been handled.
	/// </summary>
	KFProGress _stage; //正在进行什么阶段

	/// <summary>
	/// The three best-score fields are read only in the MingRenTang stage when rankinfo has a best
	/// entry. Otherwise they keep their earlier values, zero at first. They feed both the self
	/// entry and the new-round dialog.
	/// </summary>
	int _bestVicCount;
	
	int _bestStarCount;
	
	int _bestTimeCount;

    /// <summary>
    /// Null until showItems runs; OnClickFight and ChangeEnemy call into it.
    /// </summary>
    private KuaFu_KaiZhanItemCtrl _selfItemCtrl;

    private List<KuaFu_KaiZhanItemCtrl> _enemyItemCtrls = new List<KuaFu_KaiZhanItemCtrl>(); 

    private void Awake() {
        TextureLoader.BeginLoad(bgTxt, "KuaFu/kg_bg2.jpg");

        tip.text = Strings._(Strings.ClickPersonToChangeGroup);
	}

	void Start () {
        // The whole screen is built from the reply to this request, so nothing shows until the
        // callback runs.
        requestAndGetData();
	}

	void Update () {
	
	}

	/// <summary>
	/// 接口数据获取后的处理
	/// </summary>
	void requestAndGetData() {
        DataHelper.Rpc(
            "cross.logic_fight.on_fight_info"
            , null
			, (ushort m, ushort s, System.Collections.Generic.Dictionary<string, System.Object> rst) => {
				
				System.Collections.Generic.Dictionary<string, System.Object> dic = rst["rst"] as System.Collections.Generic.Dictionary<string, System.Object>;

                // The errmsg key may be missing, and a present but empty value also counts as
                // success.
                if(dic.ContainsKey("errmsg")) {
                    string errmsg = dic["errmsg"].ToString();
                    if(!string.IsNullOrEmpty(errmsg)) {
                        AlertManager.ShowMini(errmsg);
                        return;
                    }
                }
				
                string selfGpid = dic["selfGpid"].ToString();

                string groupName = dic["groupName"].ToString();
			
                Dictionary<string, object> fightInfosDic = dic["fightInfos"] as Dictionary<string, object>;

                //卡牌池数据
                Dictionary<string, List<CardModel>> enemyCardsPool = OtherPlayerHelper.GetOtherPlayerCrossCardsPool(dic["enemyCardsPool"] as Dictionary<string, object>);

                //玩家信息池
                Dictionary<string, KuaFuFaceData> rolesPool = OtherPlayerHelper.GetKuaFuPlayerFaceDataPool(dic["rolesPool"] as Dictionary<string, object>, selfGpid);

                // Role data is derived from the same face-data pool, so an opponent's role is
                // looked up by the same gpid key used in rolesPool.
                Dictionary<string, RoleData> enemyRoleDataPool = OtherPlayerHelper.TransformCrossFaceDataToRoleDatas(rolesPool);

                //当前阶段
                KFProGress stage = (KFProGress)int.Parse(dic["stage"].ToString());

                _stage = stage;

                groupLabel.text = groupName;
			
                // JueSai and MingRenTang overwrite the group name just set; any other stage keeps
                // it and only changes the description.
                if(stage == KFProGress.JueSai) {
                    desc.text = Strings._(Strings.KFJueSaiTip);
                    groupLabel.text = Strings._(Strings.JueSai);
                }
                else if(stage == KFProGress.MingRenTang) {
                    desc.text = string.Empty;
                    groupLabel.text = Strings._(Strings.Chalange);
                }
                else {
                    desc.text = Strings._(Strings.KF_KaiZanTopTitle);
				}

                

                //是否包含己方数据， 不包含无法继续
                if(!rolesPool.ContainsKey(selfGpid) || !fightInfosDic.ContainsKey(selfGpid)) {
                    Debug.LogError("居然没有己方信息， 还打什么架");
                    return;
                }

                Dictionary<string, object> selfFightInfoDic = fightInfosDic[selfGpid] as Dictionary<string, object>;
                
                List<CardGroupModel> selfGroups = new List<CardGroupModel>();

                Dictionary<string, object> selfCardGroupDic = selfFightInfoDic["cardgroups"] as Dictionary<string, object>;

				// Each entry's value is passed to CreateOtherGroup with the player's own cards,
				// role and equipment, giving one self group per entry in enumeration order.
				foreach(KeyValuePair<string ,object> kv in selfCardGroupDic) {

					CardGroupModel selfCardGroupModel = CardGroupModel.CreateOtherGroup(
                        GroupModelType.KuaFu,
                        kv.Value.ToString(),
						false, 
						CardSystem.GetInstance().DicOwnCards, 
						RoleData.Own(), 
						EquipSystem.GetInstance().DicOwnEquips, 
						string.Empty,
						0
						);

                    selfGroups.Add(selfCardGroupModel);
				}

                // Zero counts as rank up, because the test is >= 0.
                bool selfRankUp = int.Parse(selfFightInfoDic["upValue"].ToString()) >= 0;

                //解析擂天堂最佳成绩数据
                if(stage == KFProGress.MingRenTang && dic.ContainsKey("rankinfo")) {

                    Dictionary<string, object> rankinfoDic = dic["rankinfo"] as Dictionary<string, object>;
                    
                    if(rankinfoDic.ContainsKey("best")) {
                        Dictionary<string, object> bestDic = rankinfoDic["best"] as Dictionary<string, object>;
						
                        // These stay unchanged when the stage or keys do not match, so a reply
                        // without best data keeps any earlier values.
                        _bestVicCount = int.Parse(bestDic["wincount"].ToString());
						
                        _bestStarCount = int.Parse(bestDic["star"].ToString());
						
                        _bestTimeCount = int.Parse(bestDic["remaintime"].ToString());
					}
				}

				// This runs after the best scores are stored because its last step,
				// ShowMreNewTurn, reads them. It runs before the items are built.
				mrtExtraAwards(dic, stage);


                //创建己方数据
                KF_KZItemData_Self selfData = new KF_KZItemData_Self(
                    rolesPool[selfGpid], 					
                    RoleData.Own(), 
                    int.Parse(selfFightInfoDic["rank"].ToString()), 
                    selfRankUp, 
                    selfGroups,
                    _bestVicCount, _bestStarCount, _bestTimeCount);

				selfData.isMrt = (stage == KFProGress.MingRenTang);


                //敌人数据
                List<KF_KZItemData_Enemy> enemyDatas = new List<KF_KZItemData_Enemy>();
                List<KF_KZItemData_Enemy> notInGroupEnemyList = new List<KF_KZItemData_Enemy>();
                List<KF_KZItemData_Enemy> inGroupEnemyList = new List<KF_KZItemData_Enemy>();

                //每个玩家赋予一个index， 照著这个index来排序
                int index = 0;

				
                // Every entry except the player's own becomes an opponent, and entries with no
                // face data are skipped.
                foreach(KeyValuePair<string ,object> kv in fightInfosDic) {

                    if(kv.Key == selfGpid) {
                        continue;
                    }

                    //如果没有对应的玩家数据， 继续
                    if(!rolesPool.ContainsKey(kv.Key)) {
                        Debug.LogError("没有对应敌人的玩家信息 " + kv.Key);
                        continue;
                    }

                    Dictionary<string, object> enemyFightInfo = fightInfosDic[kv.Key] as Dictionary<string, object>;

					int enemyRank = int.Parse(enemyFightInfo["rank"].ToString());

                    CardGroupModel enemyCardGroupModel = null;

                    RoleData enemyRoleData = enemyRoleDataPool[kv.Key];

					// Without cardgroups the opponent keeps a null group and is sorted to the
					// front.
					if(enemyFightInfo.ContainsKey("cardgroups")) {

                        Dictionary<string, object> enemyCardGroupsDic = enemyFightInfo["cardgroups"] as Dictionary<string, object>;
                        
                        List<CardModel> enemyCardsList = new List<CardModel>(); 
                        //如果没有对应的卡牌信息，使用空列表
                        if(!enemyCardsPool.ContainsKey(kv.Key)) {
                            Debug.LogError("没有对应敌人的卡牌信息 " + kv.Key);
                        }
                        else {
                            enemyCardsList = enemyCardsPool[kv.Key];
						}

                        // Cards are indexed by pcId so that groups can find them; if two cards
                        // share a pcId, the later one wins.
                        Dictionary<int, CardModel> enemyCardsModelDic = new Dictionary<int, CardModel>();
                        for(int i = 0; i < enemyCardsList.Count; i++) {
                            enemyCardsModelDic[enemyCardsList[i].pcId] = enemyCardsList[i];
						}
                        
                        
                        // This stays empty when other_equip is missing, so the groups are built
                        // without equipment.
                        Dictionary<int, EquipModel> otherEquips = new Dictionary<int, EquipModel>();
						
						if(enemyFightInfo.ContainsKey("other_equip")) {
                            var otherEquipDic = enemyFightInfo["other_equip"] as Dictionary<string, object>;
							//装备
							otherEquips = OtherPlayerHelper.GetOtherPlayerEquipsPool(otherEquipDic, false);
						}

                        // Every group is built, but only the one enumerated last is kept in
                        // enemyCardGroupModel.
                        foreach (KeyValuePair<string, object> gkv in enemyCardGroupsDic) {
							
                            CardGroupModel groupModel = CardGroupModel.CreateOtherGroup(
                                GroupModelType.KuaFu,
                                gkv.Value.ToString(), 
								false, 
								enemyCardsModelDic, 
                                enemyRoleData, 
								otherEquips,
                                string.Empty,
								enemyRoleData.gsid
								);
							
							enemyCardGroupModel = groupModel;
						}

						
					}

                    bool rankUp = int.Parse(enemyFightInfo["upValue"].ToString()) >= 0;

                    List<int> hasUsedGroupNumList = new List<int>();

                    string battleRecord = string.Empty;

                    string curr_battleRecord = enemyFightInfo["record"].ToString();

                    if(!string.IsNullOrEmpty(curr_battleRecord)) {
                        // The record is read as pairs of group number and value. For example,
                        // "2,a,0,b,3,c" gives used groups [2,3] and battleRecord "a,c,".
                        string[] strs = curr_battleRecord.Split(',');

                        // If the field count is odd, the whole record is ignored and both the list
                        // and battleRecord stay empty.
                        if(strs.Length % 2 == 0) {
                            int i = 0;
                            while(i < strs.Length) {
                                int groupNum = int.Parse(strs[i++]);
                                // A group number of 0 skips its paired value as well, so it adds
                                // nothing.
                                if(groupNum != 0) {
                                    hasUsedGroupNumList.Add(groupNum);
                                    battleRecord += strs[i++] + ",";
                                }
                                else {
                                    i++;
                                }
                            }
						}
                    }
					
					KF_KZItemData_Enemy element = new KF_KZItemData_Enemy(
                        rolesPool[kv.Key],
                        enemyRoleData,
						enemyRank,
						rankUp,
						enemyCardGroupModel,
						hasUsedGroupNumList,
						battleRecord,
                        index++
						);

                    element.isMrt = (stage == KFProGress.MingRenTang);

                    // A null group decides which list the opponent joins.
                    if(enemyCardGroupModel == null) {
                        notInGroupEnemyList.Add(element);
                    }
                    else {
                        inGroupEnemyList.Add(element);
                    }
                }

                //将没有卡组的放到前面
                enemyDatas.AddRange(notInGroupEnemyList);
                // Opponents without a group come first and those with a group come after, each in
                // the order they were enumerated.
                enemyDatas.AddRange(inGroupEnemyList);
                //将index重排
                int _index = 0;
                // Positions are renumbered 0..n-1 to follow the new order. With three opponents
                // where only the second has no group, that one gets 0 and the other two get 1 and
                // 2.
                for(int i = 0; i < enemyDatas.Count; i++) {
                    enemyDatas[i].currIndex = _index++;
                }
                
                _selfData = selfData;

                _enemyDatas = enemyDatas;
			
				// The stored lists are replaced before showItems reads them.
				showItems();

			}, null);
	}

	/// <summary>
	/// Shows up to two reward dialogs, the daily one first and the total one second, each only when
	/// its count is above 0. ShowMreNewTurn runs once, after the last dialog closes or at once when
	/// there is no dialog to show. A missing awardsExtra key or missing sub-keys leave the counts
	/// at 0.
	/// </summary>
	void mrtExtraAwards(Dictionary<string, System.Object> rstDic, KFProGress stage) {
		if(rstDic.ContainsKey("awardsExtra")) {
			
			Dictionary<string, System.Object> extraDic = rstDic["awardsExtra"] as Dictionary<string, object>;
			
			string awardsTotalDesc = string.Empty;
			
			int awardsTotalBoxCount = 0;
			
			int awardsEveryDayBoxCount = 0;
			
			string awardsEveryDayDesc = string.Empty;
			
			if(extraDic.ContainsKey("awardTotal")) {
				
				Dictionary<string, System.Object> total = extraDic["awardTotal"] as Dictionary<string, object>;
				
				awardsTotalDesc = total.ContainsKey("desc") ? total["desc"].ToString() : string.Empty;
				
				if(total.ContainsKey("s_awards")) {
					awardsTotalBoxCount = int.Parse(total["s_awards"].ToString());
				}
			}

			
			
			if(extraDic.ContainsKey("awardEveryday")) {
				
				Dictionary<string, System.Object> everyDay = extraDic["awardEveryday"] as Dictionary<string, object>;
				
				awardsEveryDayDesc = everyDay.ContainsKey("desc") ? everyDay["desc"].ToString() : string.Empty;
				
				if(everyDay.ContainsKey("s_awards")) {
					
					awardsEveryDayBoxCount = int.Parse(everyDay["s_awards"].ToString());
				}
			}
			
			
			// The total dialog opens only from the daily dialog's close callback, so the two never
			// appear at the same time.
			if(awardsEveryDayBoxCount > 0) {  //每日的奖励数量 > 0
				kuafu_getBaoxiangDialogCtrl.show(
					null, 
					null, 
					() => {
						//继续显示总量的奖励
						if(awardsTotalBoxCount > 0) {
							kuafu_getBaoxiangDialogCtrl.show(
								null, 
								null, 
								()=>{ 
							ShowMreNewTurn(stage, rstDic);
									}, 
								awardsTotalBoxCount, 
								awardsTotalDesc
								);
							
							
						}
						else {
							ShowMreNewTurn(stage, rstDic);
						}
						
					},
					awardsEveryDayBoxCount, 
					awardsEveryDayDesc
					);
				
				
			}
			else {
				// With no daily reward, the total reward alone decides whether a dialog is shown
				// before ShowMreNewTurn.
				if(awardsTotalBoxCount > 0) {  //总量的奖励
					kuafu_getBaoxiangDialogCtrl.show(
						null, 
						null, 
						() => {
						ShowMreNewTurn(stage, rstDic);
							
					},
						awardsTotalBoxCount, 
						awardsTotalDesc
						);
				}
				else {
					ShowMreNewTurn(stage, rstDic);
				}
			}
		} //awardsExtra
		else {
			ShowMreNewTurn(stage, rstDic);
		}

	}

	/// <summary>
	/// Shows the new-round dialog only in the MingRenTang stage, and only when rankinfo's new value
	/// is the string "1".
	/// </summary>
	void ShowMreNewTurn(KFProGress stage, Dictionary<string, System.Object> rstDic) {
		if(stage == KFProGress.MingRenTang && rstDic.ContainsKey("rankinfo")) {
			
			Dictionary<string, System.Object> rankDic = rstDic["rankinfo"] as Dictionary<string, object>;
			
			if(rankDic.ContainsKey("new")) {
				bool needShowNewDialog = rankDic["new"].ToString() == "1";
				
				if(needShowNewDialog) {
					int vicCount = 0;
					int starCount = 0;
					int totalTime  = 0;
					
					// Without a last entry, the dialog shows zeros for the last round next to the
					// stored best values.
					if(rankDic.ContainsKey("last")) {
						
						Dictionary<string, System.Object> lastDic = rankDic["last"] as Dictionary<string, System.Object>;
						
						vicCount = int.Parse (lastDic["wincount"].ToString());
						
						starCount = int.Parse (lastDic["star"].ToString());
						
						totalTime = int.Parse(lastDic["remaintime"].ToString());
					}
					
					KFMRTNewBattleTurnTipDialogCtrl.Show(vicCount, starCount, totalTime, _bestVicCount, _bestStarCount, _bestTimeCount);
				}
			}
		}
	}

	/// <summary>
	/// Spawns one item control per opponent under enemyItemAnchor, then the player's own item under
	/// left with a count of 1.
	/// </summary>
	void showItems() {

		initLabel();

        // The list is cleared so that it tracks only the controls created in this pass.
        _enemyItemCtrls.Clear();

		for(int i = 0; i < _enemyDatas.Count; i++) {
            // The opponent whose position is Count-1 is the last one after sorting. With three
            // opponents, that is the one at position 2, which has a group whenever any opponent
            // does.
            if(_enemyDatas[i].currIndex == (_enemyDatas.Count - 1)) {
                currEnemyData = _enemyDatas[i];
            }
            
			KuaFu_KaiZhanItemCtrl enemyCtrl = KuaFu_KaiZhanItemCtrl.show(this, enemyItemAnchor, _enemyDatas[i], _enemyDatas.Count);

            _enemyItemCtrls.Add(enemyCtrl);
		}

        KuaFu_KaiZhanItemCtrl selfCtrl = KuaFu_KaiZhanItemCtrl.show(this, left.transform, _selfData, 1);

        _selfItemCtrl = selfCtrl;


	}

	void initLabel() {
		fight.text = Strings._(Strings.ArenaKaiZhan);
		
		btnChaKanLabel.text = Strings._(Strings.KF_ChaKanKaZu);
		
		btnRuleLabel.text = Strings._(Strings.KF_Rule);

	}

    //开战
    public void OnClickFight() {
        // Both currEnemyData and the chosen self group must exist before the request is sent.
        if(currEnemyData == null) {
            AlertManager.ShowMini(Strings._(Strings.KFBattleNoEnemy));
            Debug.LogError("没有找到当前enemydata");
            return;
        }

        // The self group comes from the player's item control, not from _selfData.
        CardGroupModel selfGroup = _selfItemCtrl.GetCurrSelfGroup();

        //当前的敌人数据
        RoleData enemyRole = currEnemyData.roleData;

        if(selfGroup == null) {
            AlertManager.ShowMini(Strings._(Strings.KFBattleNoSelfGroup));
            Debug.LogError("没有己方卡组");
            return;
        }

		LevelModel.BattleType bType = LevelModel.BattleType.KuaFu;
		
		if(_stage == KFProGress.MingRenTang) {
			bType = LevelModel.BattleType.MingRenTang;
		}
        

        Dictionary<string, object> req = new Dictionary<string, System.Object>();

        req["enemy_gpid"] = currEnemyData.faceData.gpId;

        req["self_num"] = selfGroup.num;

        // The opponent's group number is read from the role's otherPlayerGroup, not from
        // currEnemyData.group.
        req["enemy_num"] = enemyRole.otherPlayerGroup.num;

        // The server gets 1 for KuaFu and 2 for MingRenTang, matching bType.
        req["battletype"] = bType == LevelModel.BattleType.KuaFu ? 1 : 2;

        // Both face names are joined with a hyphen, so players "A" and "B" give "A-B".
        req["nicks"] = _selfData.faceData.name + "-" + currEnemyData.faceData.name;

		DataHelper.Rpc(
            "cross.logic_fight.on_fight_begin"
            , req
            , (ushort m, ushort s, System.Collections.Generic.Dictionary<string, System.Object> rst) => {


                System.Collections.Generic.Dictionary<string, System.Object> dic = rst["rst"] as System.Collections.Generic.Dictionary<string, System.Object>;
                // Here errmsg is read without a key check, and an empty value means the battle may
                // start.
                string ret = dic["errmsg"].ToString();
                if(!string.IsNullOrEmpty(ret)) {
                    AlertManager.ShowMini(ret);
                    return;
                }

                LevelModel level = new LevelModel();

                level.kuafuGroupSelf = selfGroup;

                level.cityInfo = enemyRole.playerBattle;

                BattleEnvModel env = new BattleEnvModel();

                env.Goal = Strings._(Strings.goal);

                env.Win_Kill = 65535;
                //把对应的玩家的敌人的卡组设上去
                env.enemyGroup = enemyRole.otherPlayerGroup;
                env.lstEnvironmentCard = enemyRole.otherPlayerGroup.GetCardModelList();
                //改变crossCards 的 pcid
                foreach(CardModel card in enemyRole.otherPlayerGroup.GetCardModelList(false)) {
                    card.pcId = 100000000 + card.pcId;
                }

                env.BattleScene = BattleEnvModel.BattleSceneType.Map_Capital;

                level.BattleEnv = env;

                level.Name = enemyRole.NickName;

                level.battleType = bType;
                
                // The battle starts only after the server accepts the request, using the self
                // group and opponent role captured when the button was clicked.
                EnterBattleHelper.EnterBattle(level, false, false, false);

            }, null);
    }

	//规则
	public void OnClickRule() {
		
		kuafu_TwoTitleRuleCtrl.show(
			29, "kf_txt_bsgz.png", 30, "kf_txt_jfgz.png");
	}


	//切换玩家
	public void ChangeEnemy() {

        // Each opponent item switches its status, then the player's item refreshes its group to
        // fit the new opponent.
        for(int i = 0; i < _enemyItemCtrls.Count; i++) {
            _enemyItemCtrls[i].SwithStatus();
        }
		_selfItemCtrl.RefreshSelfGroupWhenChangeEnemy();
    }

    /// <summary>
    /// Returns the group numbers 1 to 3 not yet used against currEnemyData. For example, used [2]
    /// gives [1,3]. It returns an empty list when there is no current opponent.
    /// </summary>
    public List<int> GetGroupNumCanBeUsed() {
        List<int> list = new List<int>();
        if(currEnemyData == null) {
            Debug.LogError("没有找到当前enemydata");
            return list;
        }
        
        List<int> hasUseList = currEnemyData.hasUsedGroupNumList;

        for(int i = 1; i <= 3; i++) {
            if(!hasUseList.Contains(i)) {
                list.Add(i);
            }
        }

        return list;
    }

    public void OnClickChaKan() {
        
        if(currEnemyData == null) {
            AlertManager.ShowMini(Strings._(Strings.KFBattleNoEnemy));
            Debug.LogError("没有找到当前enemydata");
            return;
        }

        var face = currEnemyData.faceData;


        // The first callback may get cards for several players, so only the list whose key equals
        // the opponent's gpid is previewed.
        KuaFuCardSystem.inst.GetPlayerCardsByGpId(face.gpId, (cardsDic) => {

            foreach(KeyValuePair<string ,List<CardModel>> kv in cardsDic) {
                if(kv.Key == face.gpId) {
                    KF_choosedCardsPreviewCtrl.ShowByList(kv.Value);
                }
            }
			
        }, 
			() => {
			// The other callback alerts with the opponent's name followed by the
			// KuaFu_NoChoosedCards string.
			string ret = face.name + Strings._(Strings.KuaFu_NoChoosedCards);
			AlertManager.ShowMini(ret);
		}
		);
    }
}
