/*
 * Drives one Hall of Fame champion panel in two modes, either the current champion (worship, box
 * opening, challenge and card-group buttons) or another champion (that champion's card groups
 * shown read-only). Callers pick the mode through ShowContentForCurrChampion or
 * showContentForOtherChampion, which both store the data in _currData and then call refreshUI.
 * Most click handlers cast _currData to KFMRTChampionCurrent, so they rely on current mode being
 * shown. A worship reply hands a box grant to a dialog whose callbacks add boxes and start the
 * open-box request, and an opened box plays an effect before awards appear and the count drops by
 * one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 名人堂本期冠军
/// </summary>
public class KuaFu_MRTDescItemCtrl : MonoBehaviour {

	/// <summary>
	/// Shown in other-champion mode and hidden in current mode; contentForCurrChampion below is the
	/// reverse.
	/// </summary>
	public GameObject contentForOtherChampion;

	public GameObject contentForCurrChampion;

	/// <summary>
	/// 头像
	/// </summary>
	public GameObject faceTxt;

	public UILabel nickName;
	public UILabel titleLabel;
	public GameObject costAnchor;

    public GameObject btnNext;
    public GameObject btnPrev;

	public UILabel notice;

	public UILabel jiyu;//寄与

	public UILabel beiMobai;
	public UILabel beiTiaozhan;

	public UILabel btnSetGroupLabel;
	public UILabel btnChangeGroupLabel;
	public UILabel btnTiaoZhanLabel;
	public UILabel btnModifyLabel;

	public GameObject btnGuanJunData;

	public GameObject btns;

	public UILabel ChaoJiDaJiangLabel;

	public UILabel leftBoxCount;
	public GameObject boxAnchor;

	public GameObject awardAnchor;

	public UILabel rankTitle;
	public UILabel TiaoZhanZhe;
	public UILabel BestGrade;
	public UILabel AwardLabel;
	public UILabel btnMoBaiLabel;

	/// <summary>
	/// 行
	/// </summary>
	public UIGrid itemGrid;

	public GameObject rank;
	public GameObject down;

	public UILabel tiaozhanRank;
	public UILabel GuanJunData;
	public UILabel resetTime;
	public GameObject btnTiaoZheng;
	public GameObject btnTiaoZhan;
	public GameObject baoxiangTex;
	public GameObject openEffect;


	public GameObject modify;

	public UILabel free;

	public GameObject redPointAnchor;
	private RedPointDialogCtrl _redPoint;

	public UILabel duoGuanTeam;

	public UIGrid cardGrid;

	/// <summary>
	/// Holds a KFMRTChampionCurrent when isCurChampion is true, otherwise a KFMRTChampionOhter;
	/// refreshUI branches on that flag before casting.
	/// </summary>
	private KFMRTChampionBaseData _currData;
	/// <summary>
	/// Built in Start as "gsid-PlayerID" and compared with faceData.gpId to tell whether the viewer
	/// is the champion.
	/// </summary>
	private string _playOwnGpid;
	/// <summary>
	/// Box grant waiting to be added; set from a worship reply or from guanjunGetBoxCount, and
	/// applied by onGetBox.
	/// </summary>
	private int _boxCount;
	public float tweenTime = 0.3f;
	/// <summary>
	/// Awards from the latest open-box reply, kept so destroyEffect can show them once the effect
	/// ends.
	/// </summary>
	private List<AwardData> _awards;

	private GameObject _openEffect;

    /// <summary>
    /// Created on the first current-mode refreshUI; OnClickXianBao refreshes it, so that refresh
    /// must have run first.
    /// </summary>
    private AwardItemUICtrl _xianBaoCostCtrl;
	/// <summary>
	/// Pool of card views reused across refreshes; slots past the cards in use are hidden, not
	/// destroyed.
	/// </summary>
	private List<LoadSimpleCard> _LoadSimpleCards = new List<LoadSimpleCard>();

	/// <summary>
	/// Created once on the first refresh and kept for every later one.
	/// </summary>
	private GameObject _superAwardGO;
	void Start () {
		_playOwnGpid = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;
		initLabel();
	}


	void Update () {

	}

	private void initLabel() {
		ChaoJiDaJiangLabel.text = Strings._(Strings.KF_ChaoJiDaJiang);
		rankTitle.text = Strings._(Strings.KF_TiaoZhanRank);
		TiaoZhanZhe.text = Strings._(Strings.KF_Challenger);
		BestGrade.text = Strings._(Strings.KF_BestGrade);
		AwardLabel.text = Strings._(Strings.KF_Award);
		btnMoBaiLabel.text = Strings._(Strings.KF_MoBai);
		duoGuanTeam.text  = Strings._(Strings.KF_DuoGuanDuiWu);
		ChaoJiDaJiangLabel.text = Strings._(Strings.KF_ChaoJiDaJiang);
		btnSetGroupLabel.text = Strings._(Strings.KF_SetChallengeGroup);
		btnChangeGroupLabel.text = Strings._(Strings.KF_ChangeGroup);
		btnTiaoZhanLabel.text = Strings._(Strings.FengDiTiaoZhan);
		tiaozhanRank.text = Strings._(Strings.KF_TiaoZhanRank);
		GuanJunData.text = Strings._(Strings.KF_GuanjunData);
		resetTime.text = Strings._(Strings.KF_ResetTime);
		btnModifyLabel.text = Strings._(Strings.KF_ModifyNotice);
		jiyu.text = Strings._(Strings.GuanJunJiYu) + ":";
	}

	/// <summary>
	/// 点击获取仙豆++
	/// </summary>
	private void OnClickXianBao() {
		// The red point is cleared before the request; costShowOrNot restores it if the next
		// worship turns out to be free.
		TipRedPoint(false);
		KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
		DataHelper.Rpc("cross.logic_winner_mobai.on_mobai_winner",null,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			Dictionary<string,object> msg = rst["rst"] as Dictionary<string,object>;
			if (msg != null) {
				// An empty "err" string means success; any text is shown as is and nothing is
				// updated.
				if (!string.IsNullOrEmpty(msg["err"].ToString())) {
					AlertManager.ShowMini(msg["err"].ToString());
					return;
				}
				Dictionary<string, object> rData = msg["data"] as Dictionary<string, object>;
				NetLoading.JudgeSubAwards(rData, "s_subawards");
				int nowcount = int.Parse(rData["now_count"].ToString());
				int maxcount = int.Parse(rData["max_count"].ToString());
				// With now_count 3 and max_count 3, only the limit message appears and the cost,
				// boxes and worship count stay unchanged.
				if (nowcount >= maxcount) {
					AlertManager.ShowMini(Strings._(Strings.KF_XianBaoCountIsNotEnough));
				} else {
					// The first award parsed from "res" becomes the next worship cost, and the
					// free label, red point and cost icon follow it.
					List<AwardData> flist = AwardSystem.GetAwardListByTypeIdAndNum(rData["res"].ToString());
					data.cost = flist[0];
					costShowOrNot(data);
					_xianBaoCostCtrl.RefreshAwardItemByData(data.cost);

					// The chest_get amount is saved here because the dialog's get callback,
					// onGetBox, takes no argument and reads it from this field.
					_boxCount = int.Parse(rData["chest_get"].ToString());
					kuafu_getBaoxiangDialogCtrl.show(new kuafu_getBaoxiangDialogCtrl.OnGetBox(onGetBox), new kuafu_getBaoxiangDialogCtrl.OnClickBox(onClickBoxBack), null, _boxCount, "");

                    _currData.beiMobaiCount++;
                    // The "#\n" placeholder in the localized text is replaced with the count, the
                    // same way refreshUI does.
                    beiMobai.text = Strings._(Strings.TotalMB).Replace("#\n", _currData.beiMobaiCount.ToString());
				}

			}
		},null);
	}

	private void onGetBox() {
		AddBoxCount(_boxCount);
	}

	private void onClickBoxBack() {
        // Collapses the rank list first so the box area is visible before opening.
        if (rank.activeInHierarchy) {
            OnClickUp();
        }
        OnClickBox();
	}

	private void costShowOrNot(KFMRTChampionCurrent data) {
		// A zero cost means the worship is free: the cost icon is hidden, the free label is set
		// and the red point is shown.
		if (data.cost.num == 0) {
			free.text = Strings._(Strings.KF_Free);
			costAnchor.SetActive(false);
			TipRedPoint(true);
		} else {
			free.text = string.Empty;
			costAnchor.SetActive(true);
			TipRedPoint(false);
		}
	}

	private void OnClickMore() {

		Debug.LogError("更多数据");
	}

	private void OnClickTiaoZheng() {
		KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
		// The champion may not edit a challenge group against themself.
		if (_playOwnGpid == data.faceData.gpId) {
			AlertManager.ShowMini(Strings._(Strings.KF_GuanJunNoTiaoZheng));
			return;
		}
		// With no cards the player goes to card selection; with cards, editing opens only when
		// isOver is true, after a card fetch completes.
		if (!data.hasCards) {
			App.Forward(Scenes.KuaFuChooseCards);
		}else{
			if (!data.isOver) {
				AlertManager.ShowMini(Strings._(Strings.KF_CardsGroupNoOver));
			}else {
				KuaFuCardSystem.inst.RequestKuaFuCards(new CallBackDic(delegate(Dictionary<string, object> rst) {
					App.Forward(Scenes.KuaFuCardGroupEdit);
				}), null);
			}

		}
	}

	private void OnClickTiaoZhan() {

		KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
		// Checks run in order: self, then missing cards, and only then does the battle scene open.
		if (_playOwnGpid == data.faceData.gpId) {
			AlertManager.ShowMini(Strings._(Strings.KF_CantChallengeSelf));
			return;
		}

		if (!data.hasCards) {
			AlertManager.ShowMini(Strings._(Strings.KF_CantChallengeWithoutCards));
			return;
		}
		App.Forward(Scenes.KuaFuBeginbattle);
	}

	/// <summary>
	/// 开宝箱
	/// </summary>
	public void OnClickBox() {
		KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
		// The request goes out only while the local count is positive; the count drops later in
		// destroyEffect, not here.
		if (data.boxCount > 0) {
			DataHelper.Rpc("cross.logic_winner_mobai.on_gain_baoxiang_awards",null,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
				Dictionary<string, object> dataDic = rst["rst"] as Dictionary<string, object>;
				if (dataDic != null) {
					Dictionary<string,object> rData = dataDic["data"] as Dictionary<string, object>;
					_awards = AwardSystem.GetAwardsByNetRst(rData, "s_awards");
					NetLoading.JudgeAddAndShowAwards(_awards, null, false);
					// The server's rarity value picks both the effect prefab and its size in
					// showEffect.
					showEffect(int.Parse(rData["rarity"].ToString()));
				}
			},null);
		}else{
			AlertManager.ShowMini(Strings._(Strings.KF_HasNoBox));
		}
	}

	private void showEffect(int i) {
		baoxiangTex.SetActive(false);
		// The prefab name ends with the rarity number; the effect is parented under openEffect
		// while the static box texture is hidden.
		_openEffect = Instantiate(Resources.Load("Art/EffectUI/ef_gold_box/prefab/ef_gold_box_" + i)) as GameObject;
		Transform tran = _openEffect.transform;
		tran.parent = openEffect.transform;
		tran.localPosition = openEffect.transform.localPosition;
		// Scale grows by 30 per rarity step; rarity 2 gives 110 + 60 = 170 on every axis.
		tran.localScale = new Vector3(110f + 30 * i, 110f + 30 * i, 110f + 30 * i);

		StartCoroutine("destroyEffect");
	}

	private IEnumerator destroyEffect() {
		// After 1.4 seconds the effect is removed, the box texture returns, any awards show in a
		// dialog, and one box is taken off the count.
		yield return new WaitForSeconds(1.4f);
		Destroy(_openEffect);
		baoxiangTex.SetActive(true);

		if (_awards != null && _awards.Count > 0) {
			AwardDialogCtrl.Show(_awards, () => {}, "", 6, "");
		}
		ReduceBoxCount();
	}

	/// <summary>
	/// Adds the box count.
	/// </summary>
	/// <param name="addCount">Add count.</param>
	public void AddBoxCount(int addCount) {
		KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
		data.boxCount += addCount;
		// Adding 3 to a count of 2 leaves boxCount 5 and the label "X5".
		leftBoxCount.text = "X" + data.boxCount;
	}

	/// <summary>
	/// Reduces the box count.
	/// </summary>
	public void ReduceBoxCount() {
		KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
		// Lowers the count by exactly one for the box just opened.
		data.boxCount--;
		leftBoxCount.text = "X" +data.boxCount;
	}
	/// <summary>
	/// Shows the content for other champion.
	/// </summary>
	/// <param name="newData">New data.</param>
	public void showContentForOtherChampion(KFMRTChampionBaseData newData) {
		// Other-champion mode skips the box texture and the button setup, which both need
		// current-champion data.
		_currData = newData;
		contentForCurrChampion.SetActive(false);
		contentForOtherChampion.SetActive(true);
		refreshUI();
	}

	/// <summary>
	/// Shows the content for curr champion.
	/// </summary>
	/// <param name="newData">New data.</param>
	public void ShowContentForCurrChampion(KFMRTChampionBaseData newData) {
		_currData = newData;
		contentForOtherChampion.SetActive(false);
		contentForCurrChampion.SetActive(true);
		// The box texture and the self-or-other button visibility are set before refreshUI fills
		// in the shared fields.
		TextureLoader.BeginLoad(baoxiangTex, "KuaFu/kf_baoxiang.png",null);
		btnShowOrNot();

		refreshUI();

	}

	private void refreshUI() {
		// The data button shows only when the config value is exactly "1"; a missing, empty or
		// other value hides it.
		string isOpenGuanJunDataBtn = ConfigSystem.GetInstance().GetParamByKey("isOpenGuanJunDataBtn");
		if (!string.IsNullOrEmpty(isOpenGuanJunDataBtn)) {
			if (isOpenGuanJunDataBtn == "1") {
				btnGuanJunData.SetActive(true);
			}else{
				btnGuanJunData.SetActive(false);
			}
		}else{
			btnGuanJunData.SetActive(false);
		}
		KuaFuFaceData faceData = _currData.faceData;

		TextureLoader.BeginLoad(faceTxt, "Persons/king_p_" + faceData.faceId + ".png",null);

		if(_superAwardGO == null)
		{
			_superAwardGO = AwardItemUICtrl.ShowCost(new AwardData(AwardType.Order, -1, DataDef.kResourceIdShenJiangLing), awardAnchor, Vector3.zero, 0, 1, true, "3DUI");
		}
		nickName.text = faceData.severName + ":" + faceData.name;

		titleLabel.text = _currData.title;
		notice.text = _currData.notice;

		beiMobai.text = Strings._(Strings.TotalMB).Replace("#\n",_currData.beiMobaiCount.ToString());
		beiTiaozhan.text = Strings._(Strings.TotalChnum).Replace("#\n", _currData.beiTiaozhanCount.ToString());

		if (_currData.isCurChampion == true) {
			KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
			
			if (data.hasCards) {
				btnChangeGroupLabel.text = Strings._(Strings.KF_ChangeGroup);
			}else{
				btnChangeGroupLabel.text = Strings._(Strings.KF_SetGroup);
			}
			
			// While the champion still has a nonzero box grant, each current-mode refresh opens
			// the get-box dialog with its description.
			if (data.guanjunGetBoxCount != 0) {
				_boxCount = data.guanjunGetBoxCount;
				kuafu_getBaoxiangDialogCtrl.show(new kuafu_getBaoxiangDialogCtrl.OnGetBox(onGetBox), new kuafu_getBaoxiangDialogCtrl.OnClickBox(onClickBoxBack), null, _boxCount, data.guanjunGetBoxDest);
			}
			// The cost icon is built once under costAnchor and refreshed in place after that.
			if (_xianBaoCostCtrl == null) {
				GameObject _xianBaoCost = AwardItemUICtrl.ShowCost(data.cost, costAnchor, Vector3.zero, 5, 1, true, "3DUI");
				_xianBaoCostCtrl = _xianBaoCost.GetComponent<AwardItemUICtrl>();
			}else{
				_xianBaoCostCtrl.RefreshAwardItemByData(data.cost);
			}
			costShowOrNot(data);
			leftBoxCount.text = "X" + data.boxCount;
			btns.SetActive(true);
		}else{
			// Other champions show their card groups and hide the action buttons.
			KFMRTChampionOhter data = (KFMRTChampionOhter) _currData;
			showAndRefreshCards(data.cardDic);
			btns.SetActive(false);
		}

	}

	private List<KuaFu_MRTBattleRankItemCtrl> _rankItemCtrls;

	private void showandRefreshRankItem(List<KuaFuMRTBAttleRankData> datalist, bool isJueSai) {

		Transform parent = itemGrid.transform;
		// The first call builds one row per entry; later calls refresh existing rows in place and
		// append rows only for extra entries.
		if (_rankItemCtrls == null) {
			_rankItemCtrls = new List<KuaFu_MRTBattleRankItemCtrl>();
			for (int i = 0; i < datalist.Count; i++) {
				GameObject rankItemGO = KuaFu_MRTBattleRankItemCtrl.Show(parent, datalist[i], isJueSai);
				KuaFu_MRTBattleRankItemCtrl KFrankItemCtrl = rankItemGO.GetComponent<KuaFu_MRTBattleRankItemCtrl>();
				_rankItemCtrls.Add(KFrankItemCtrl);
			}
		}else{
			// When the new list is shorter than the existing rows, the rows are left as they are.
			if (datalist.Count >= _rankItemCtrls.Count) {
				for (int i = 0; i < _rankItemCtrls.Count; i++) {
					_rankItemCtrls[i].Init(datalist[i], true);
				}
				for (int i = _rankItemCtrls.Count; i < datalist.Count; i++) {
					GameObject rankItemGO = KuaFu_MRTBattleRankItemCtrl.Show(parent, datalist[i], isJueSai);
					KuaFu_MRTBattleRankItemCtrl KFrankItemCtrl = rankItemGO.GetComponent<KuaFu_MRTBattleRankItemCtrl>();
					_rankItemCtrls.Add(KFrankItemCtrl);
				}
			}
		}

		// Asks the grid to lay out the rows again after any were added or refreshed.
		itemGrid.repositionNow = true;
	}

	private void showAndRefreshCards(Dictionary<int, CardGroupModel> cardDic) {
		List<CardModel> cardgroup = new List<CardModel>();
		GameObject parent = cardGrid.gameObject;
		int cardInex = 0;
		int i = 0;
		foreach(KeyValuePair<int,CardGroupModel> item in cardDic) {
			CardModel[] cm = item.Value.cm;
			for (int j = 0; j < cm.Length; ++j) {
				// Each group is a row and each card a column: the third card of the second group
				// (j 2, i 1) sits at (160, -100, 0).
				Vector3 pos = new Vector3((float) j *80, 0, 0) - new Vector3(0, i * 100, 0);
				// Reuses a pooled view when one exists at this index; a null slot gets a newly
				// created card in its place.
				if (cardInex < _LoadSimpleCards.Count) { //复用
					if (_LoadSimpleCards[cardInex] != null) {
						_LoadSimpleCards[cardInex].gameObject.SetActive(true);
						_LoadSimpleCards[cardInex].RefreshAwardItemByData(null, cm[j], false, false, false, "", true);
					}else{
						_LoadSimpleCards[cardInex] = LoadSimpleCard.ShowSimpleCard(null, cm[j], parent, pos, 0.55f, 255, false, false, true);
					}
				} else {
					LoadSimpleCard item0 = LoadSimpleCard.ShowSimpleCard(null, cm[j], parent, pos, 0.55f, 255, false, false, true);
					_LoadSimpleCards.Add(item0);
				}
				cardInex++;
			}
			i++;
		}
		// Views left over from a larger earlier set are hidden so only this set's cards show.
		if (_LoadSimpleCards.Count > cardInex) {
			for(int j = cardInex; j < _LoadSimpleCards.Count; j++) {
				if (_LoadSimpleCards[j] != null && _LoadSimpleCards[j].gameObject != null) {
					_LoadSimpleCards[j].gameObject.SetActive(false);
				}
			}
		}
	}

	private void OnClickDown() {
		// The box area is swapped for the rank panel right away, before the rank reply arrives.
		boxAnchor.SetActive(false);
		down.SetActive(false);
		rank.SetActive(true);
		DataHelper.Rpc("cross.logic_winner_his.on_get_rank_mrt", null, delegate(ushort method3, ushort service3, Dictionary<string, object> rstDic3) {
			Dictionary<string,object> dataDic = rstDic3["rst"] as Dictionary<string, object>;
			if (dataDic != null) {
				string gpID = RoleData.Own().gsid + "-" + RoleData.Own().PlayerID;

				Dictionary<string, object> rDic3 = rstDic3["rst"] as Dictionary<string, object>;
				List<KuaFuMRTBAttleRankData> dataList = new List<KuaFuMRTBAttleRankData>();
				foreach(KeyValuePair<string, object> pair in rDic3) {
					// Each top-level key is a layer index; the displayed rank is that index plus
					// one.
					int layerOrder = int.Parse(pair.Key);
					Dictionary<string,object> dic = pair.Value as Dictionary<string, object>;
					foreach(KeyValuePair<string, object> pair2 in dic) {
						string gpid = pair2.Key;
						List<object> list = pair2.Value as List<object>;
						// Only nine-field records are used, in order: wins, losses, draws, team
						// id, name, combat, level, server name and from id.
						if (list.Count == 9) {
							int winCount = int.Parse(list[0].ToString());
							int faileCount = int.Parse(list[1].ToString());
							int drawCount = int.Parse(list[2].ToString());
							int teamId = int.Parse(list[3].ToString());
							string roleName = list[4].ToString();
							int combat = int.Parse(list[5].ToString());
							int levle = int.Parse(list[6].ToString());
                            string serverName = list[7].ToString();
                            int fromId = int.Parse(list[8].ToString());

                            KuaFuFaceData faceData = new KuaFuFaceData(gpID, gpid, roleName, levle,
                                0, 0, teamId, combat, serverName,
                                0, winCount, faileCount, drawCount);
                            KuaFuMRTBAttleRankData data = new KuaFuMRTBAttleRankData(layerOrder+1, faceData, fromId);
							dataList.Add(data);
						}
						// Only the first player entry of each layer is read, whether or not it had
						// nine fields.
						break;
					}
				}
				showandRefreshRankItem(dataList, false);
			}

		}, null);
	}

	/// <summary>
	/// Reverses OnClickDown and is also called by onClickBoxBack before a box opens.
	/// </summary>
	public void OnClickUp() {
		boxAnchor.SetActive(true);
		down.SetActive(true);
		rank.SetActive(false);
	}

	private void OnClickGuanjunData() {
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["crossid"]= _currData.crossId;
		DataHelper.Rpc("cross.logic_battle_statistics.on_get_battle_statistics",dic,delegate(ushort m, ushort s, Dictionary<string, object> rst) {
			Dictionary<string,object> msg = rst["rst"] as Dictionary<string,object>;
			if (msg != null) {
				if (!string.IsNullOrEmpty(msg["err"].ToString())) {
					AlertManager.ShowMini(msg["err"].ToString());
					return;
				}
				// The whole reply is left in the session under "kuafu_GuanJunData" for the next
				// scene to read.
				App.Session["kuafu_GuanJunData"] = msg;
				App.Forward(Scenes.KuaFuMingRenTangGuanJunDesc);
			}
		},null);
	}

	private void btnShowOrNot() {
		KFMRTChampionCurrent data = (KFMRTChampionCurrent) _currData;
		// The champion sees only the notice edit button; everyone else sees the adjust and
		// challenge buttons.
		if (_playOwnGpid == data.faceData.gpId) {
			modify.SetActive(true);
			btnTiaoZheng.SetActive(false);
			btnTiaoZhan.SetActive(false);
		}else{
			modify.SetActive(false);
			btnTiaoZheng.SetActive(true);
			btnTiaoZhan.SetActive(true);
		}
	}

	private void OnClickModifyNotice() {
		// Passes the current notice text and this controller to the edit dialog.
		KuaFu_MRTModifyJiYuCtrl.Show(notice.text, gameObject.GetComponent<KuaFu_MRTDescItemCtrl>());
	}

	/// <summary>
	/// A true call shows a new red point and keeps its reference; a false call destroys the kept
	/// one, if any, and clears it.
	/// </summary>
	public void TipRedPoint(bool isShow) {
		if (isShow) {
			_redPoint = RedPointDialogCtrl.Show(redPointAnchor, 0, 200, true, "Default");
		} else if (_redPoint != null) {
			_redPoint.DestoryGo();
			_redPoint = null;
		}
	}

}

/// <summary>
/// Plain holder for two card lists with a text for each side and a title; it has no behavior of its
/// own.
/// </summary>
public class KuaFu_MRTGuanjunData {

	public List<CardModel> leftCards;
	public List<CardModel> rightCards;
	public string strLeft;
	public string strRight;
	public string title; //称号

	public KuaFu_MRTGuanjunData() {
	}

}
