/*
 * Opens the raid search dialog and drives it. ShowRavenDialog creates the framed prefab and at
 * once sends a search request, whose reply is handed to the model. The change-enemy click repeats
 * the search, and the raid click builds a battle level from the searched enemy and enters battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class RavenDialogCtrl : BaseUICtrl {

	/// <summary>
	/// Set after the first reply arrives, whatever its result; together with the null enemy check
	/// it blocks a raid before any successful search.
	/// </summary>
	bool _hasSearch = false;

	RavenDialogModel Model
	{
		get{
			return (RavenDialogModel)GetModel();
		}
	}

	void Awake()
	{
		base.Awake ();
	}

	void Start () {
		base.Start ();
	}

	void Update () {
	
	}

	public static void ShowRavenDialog()
	{
		CommonDialogFrameCtrl frameCtrl = CommonDialogFrameCtrl.ShowFrame ("ScenePrefabs/Fief/Raven", 1f, 200, true, 0f, 0f, 0f);
		RavenDialogCtrl ctrl = frameCtrl.GetComponentInChildren< RavenDialogCtrl > ();
		ctrl.RequestSearchPlayer ();
	}

	public void RequestSearchPlayer()
	{
		
		Dictionary<string ,object> dicSend = new Dictionary<string, object> ();
		
		
		// Request main 7, sub 711 with an empty payload; the callback runs later, when the reply
		// comes in.
		DataHelper.GetInstance().SendDataAsync( 7, 711, dicSend , false,
		                                       ( ushort main , ushort sub , Dictionary<string , object> rst )=>
		                                       {
			Model.Init( rst );

			_hasSearch = true;
		}, null );

	}
	

	
	void OnClickChangeEnemy()
	{
		RequestSearchPlayer ();
	}

	void OnClickRaven()
	{
		if (!_hasSearch || Model.data.enemyRole == null) {
			AlertManager.ShowMini (Strings._ (Strings.PvpSearchFirstly, true));
			return;
		}

		LevelModel enemyModel = new LevelModel ();
		enemyModel.cityInfo = Model.data.enemyRole.playerBattle;
		BattleEnvModel env = new BattleEnvModel();
		env.enemyGroup = Model.data.enemyRole.otherPlayerGroup;
		env.lstEnvironmentCard = Model.data.enemyRole.otherPlayerGroup.GetCardModelList( true );
		enemyModel.BattleEnv = env;
		StPvpLevel pvp;
		pvp.enemyId = Model.data.enemyRole.PlayerID;
		// Revenge battles in RevengeRivalUICtrl put the revenge entry's id here; a raid passes 0.
		pvp.revengeId = 0;
		enemyModel.pvp = pvp;
		enemyModel.Name = Model.data.enemyRole.NickName;
		enemyModel.battleType = LevelModel.BattleType.Ruqin;

		EnterBattleHelper.EnterBattle (enemyModel, false , true , false);

	}

}
