/*
 * Displays one revenge entry. Init fills the labels, face and revenge button state from an
 * StRevengeItem, and Update rewrites the protection countdown every frame. OnClickRevenge rejects
 * entries already avenged or still protected, then ensures the enemy's cards are loaded before
 * building a battle level and entering battle.
 */
using UnityEngine;

public class RevengeRivalUICtrl : BaseUICtrl {

	public UILabel fuChouSuccess;

	public UILabel label_FightCombat;
	public UILabel label_GainIfRevenge;
	public UILabel label_FreeWarTime;
	public UILabel label_DefendTongqian;
	public UILabel label_BeRavenTime;
	public UILabel label_IsVictory;

	public GameObject enemyTeamBg;
	public GameObject cardsAnchor;

	public GameObject faceAnchor;

	public GameObject buttonRevenge;
	public GameObject btnRevengeGray;
	public UILabel btnRevengeLabel;
	StRevengeItem _data;

	public UISprite bgSprite;
	public Transform cardsAnchorTrans;

	public UISprite bgTopSprite;
	public UISprite bgBottomSprite;

	/// <summary>
	/// Read from the "pvp_protected_time" config in Start; Update combines it with the player's
	/// protected_time to get the remaining seconds.
	/// </summary>
	int protectTotal;



	public StRevengeItem GetCurrData
	{
		get{
			return _data;
		}
	}


	void Awake()
	{
		base.Awake ();
	}

	void Start () {
		protectTotal = int.Parse( ConfigSystem.GetInstance().GetParamByKey( "pvp_protected_time" ) );
	}

	void Update () {
		// Recomputed every frame, so the label counts down without any further data from the
		// server.
		int time = TimeSystem.GetRemainTime (protectTotal, _data.playerInfo.protected_time);
		label_FreeWarTime.text = Strings._ ( Strings.RankGuardTime , true ).Replace( "#" , TimeSystem.ConvertToTime(time) );
	}

	public void Init( StRevengeItem data , int addDepth )
	{
		_data = data;
		fuChouSuccess.text = Strings._ (Strings.FuChouSuccess, true);
		label_FightCombat.text = Strings._(Strings.CombatPower , true).Replace( "#" , ( data.playerInfo.fight_capacity.ToString() ) );
		label_GainIfRevenge.text = ": " + data.gainIfRevenge;
		label_DefendTongqian.text = "-" + data.defendTongqian;
		// Placeholder shown until the first Update writes the real countdown.
		label_FreeWarTime.text = "00:00:00";
		label_BeRavenTime.text = data.beRavenTime + string.Empty;
		// isVictory true means the enemy won, so the defence is shown as failed.
		label_IsVictory.text = data.isVictory ? Strings._(Strings.DefendFailed , true ) : Strings._ ( Strings.DefendSuccess , true );
		
		Face.Show ( faceAnchor , addDepth , data.playerInfo , data.playerInfo.otherPlayerGroup.GetCardModelList( true ) , "Default" , true );
		

		// Avenged entries get the grey overlay and a different label; clicks still reach
		// OnClickRevenge, which rejects them.
		if( data.hasRevenge )
		{

			btnRevengeGray.SetActive(true);
			btnRevengeLabel.text = Strings._( Strings.HasRevenge , true );
		}
		else{
			btnRevengeGray.SetActive(false);
		
			btnRevengeLabel.text = Strings._( Strings.Revenge, true );
		}

	}
	
	void OnClickRevenge()
	{
		if (_data.hasRevenge) {
			AlertManager.ShowMini( Strings._( Strings.HasRevenge , true ) );
			return;
		}

		// A nonzero protected_time blocks revenge only while its protection has time remaining.
		if( _data.playerInfo.protected_time != 0 && TimeSystem.GetRemainTime( protectTotal, _data.playerInfo.protected_time ) > 0 )
		{
			AlertManager.ShowMini( Strings._( Strings.CannotRevengeBecauseProtected , true ) );
			return;
		}


		// Battle setup runs only in the callback, once the enemy's cards are available; unlike a
		// raid, it carries this entry's revengeId.
		OtherPlayerHelper.JudgeRequestOtherPlayerCardsByRole( _data.playerInfo , ()=> {

			LevelModel enemyModel = new LevelModel ();
			enemyModel.cityInfo = _data.playerInfo.playerBattle;
			BattleEnvModel env = new BattleEnvModel();
			env.enemyGroup = _data.playerInfo.otherPlayerGroup;
			env.lstEnvironmentCard = _data.playerInfo.otherPlayerGroup.GetCardModelList( true );
			enemyModel.BattleEnv = env;
			StPvpLevel pvp;
			pvp.enemyId = _data.playerInfo.PlayerID;
			pvp.revengeId = _data.revengeId;
			enemyModel.pvp = pvp;
			enemyModel.Name = _data.playerInfo.NickName;
			enemyModel.battleType = LevelModel.BattleType.Ruqin;
			EnterBattleHelper.EnterBattle (enemyModel, false , true , false);

		});

	}
	
	
	
}
