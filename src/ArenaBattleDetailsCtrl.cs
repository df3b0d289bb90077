/*
 * Shows per-hero statistics of one arena battle. On Start it requests the details of
 * arenaBattleData.battleid and builds a card-model pool from the reply. It then parses both sides'
 * hero entries into _redData and _blueData and adds one scaled AccountItemCtrl per hero to the
 * redAnchor grid; an empty detail shows a tip instead. arenaBattleData must be set before Start
 * runs, as ArenaBattleLogCtrl does right after opening the dialog.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 竞技场战斗排名详细
/// </summary>
public class ArenaBattleDetailsCtrl : MonoBehaviour
{
	/// <summary>
	/// Card models keyed by template id, replaced by each reply and looked up by SetHeroBattleData
	/// to resolve every hero entry.
	/// </summary>
	private Dictionary<int, CardModel> otherCardsPool = new Dictionary<int, CardModel> ();

	public ArenaBattleData arenaBattleData;

	private List<HeroBattleData> _redData = new List<HeroBattleData> ();

	private List<HeroBattleData> _blueData = new List<HeroBattleData> ();

	public GameObject redAnchor;

	public UILabel tip;

	public bool isVictory;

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
		string battleid = arenaBattleData.battleid;
		DataHelper.GetInstance ().RequestCommon (CommonReqType.ArenaBattleDetails, false, battleid, delegate (ushort main, ushort sub, Dictionary<string, object> rst) {
			if (rst != null) {
				foreach (KeyValuePair<string, object> item in rst) {
					Dictionary<string, object> dict = item.Value as Dictionary<string, object>;
					string detail = dict ["battle_detail"].ToString ();
					if (detail != string.Empty) {
						string otherCards = dict ["other_cards"].ToString ();
						string otherGroups = dict ["other_groups"].ToString ();
						otherCardsPool = OtherPlayerHelper.GetOtherPlayerCardsPool (otherCards, false);
						// The detail text has two sections joined by ";": the first fills _redData
						// and the second _blueData. Each section holds "#"-separated hero entries.
						string[] details = Common.ExplodeString (detail, ";");
						string[] details_the = Common.ExplodeString (details [0], "#");
						string[] details_he = Common.ExplodeString (details [1], "#");
						SetHeroBattleData (details_the, true);
						SetHeroBattleData (details_he, false);
						// Both sides go into the same redAnchor grid, blue entries first and named
						// "1", then red ones named "0". The grid is repositioned once, after all
						// entries are added.
						for (int i = 0; i < _blueData.Count; i++) {
							AccountItemCtrl ctrl = AccountItemCtrl.Show (redAnchor, _blueData [i], BattleLogic.CardFaction.Blue);
							ctrl.name = "1";
							ctrl.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
						}       
						for (int i = 0; i < _redData.Count; i++) {
							AccountItemCtrl ctrl = AccountItemCtrl.Show (redAnchor, _redData [i], BattleLogic.CardFaction.Red);
							ctrl.name = "0";
							ctrl.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
						}  
						redAnchor.GetComponent<UIGrid> ().Reposition ();
					} else {
						tip.text = Strings._ (Strings.ArenaBattleLogTip);
					}
				}
			}
		}, null, true);
	}

	private void SetHeroBattleData (string[] strs, bool red)
	{
		for (int i=0; i<strs.Length; i++) {
			// Each entry parses to at least eight integers, stored in the order pcID, baseAttack,
			// skillAttack, repLife, damaged, timeToLive, killTimes and skillIssueTimes. The first
			// integer also serves as the pool key.
			List<int> attrs = Common.ParsingString (strs [i]);
			int tplId = int.Parse (attrs [0].ToString ());
			if (otherCardsPool.ContainsKey (tplId)) {
				CardModel model = otherCardsPool [tplId];
				HeroBattleData hero = new HeroBattleData (model, tplId);
				hero.pcID = attrs [0];
				hero.baseAttack = attrs [1];
				hero.skillAttack = attrs [2];
				hero.repLife = attrs [3];
				hero.damaged = attrs [4];
				hero.timeToLive = attrs [5];
				hero.killTimes = attrs [6];
				hero.skillIssueTimes = attrs [7];
				if (red) {
					_redData.Add (hero);
				} else {
					_blueData.Add (hero);
				}
			} else {
				// An id missing from the pool is logged and that entry is skipped, so a side can
				// show fewer heroes than its text lists.
				Debug.LogError (tplId + "在other_cards中不存在");
			}
		}
	}
}
