/*
 * Displays the raid dialog. Start localises the fixed labels, fills the card grid with five empty
 * slots, and mounts a card-group switcher whose callback shows the switch cost. Init replaces the
 * placeholders with the searched enemy's data, and NoEnemySearched resets the gain and power
 * figures.
 */
using UnityEngine;
using System.Collections.Generic;

public class RavenDialogView : BaseUIView {


	public GameObject content;
	public GameObject cardsAnchor;
	public GameObject cost;
	public UILabel ownerName;
	public UILabel gainTongqian;
	public UILabel rivalLevel;
	public UILabel rivalPower;

	public UILabel ChangeOpponent;
	public UILabel kaiZhan;
	public UILabel BeatCompetition;
	public UILabel RivalPower;

	public UILabel tongqianExpend;
	public Transform switchGroupAnchor;
	int _maxDepth;
	public GameObject switchCostAnchor;


	void Awake()
	{
		base.Awake();
	}
	
	void Start () {
		ChangeOpponent.text = Strings._(Strings.ChangeOpponent , true );
		kaiZhan.text = Strings._(Strings.ArenaKaiZhan , true );
		BeatCompetition.text = Strings._(Strings.BeatCompetition , true );
		RivalPower.text = Strings._(Strings.RivalPower , true );

		List< CardModel > defaultCards = new List< CardModel >();
		// Five null cards, matching the five columns passed to ShowGridCard, show empty slots
		// until an enemy is found.
		for( int i = 0 ; i < 5 ; ++ i )
		{
			defaultCards.Add( null );
		}

		// Measured before the grid and switcher are added; it is reused as the depth for the cards
		// and as the base for the cost item.
		_maxDepth = Common.GetMaxDepthOfChilds (this.gameObject);
		ShowCards( null , defaultCards);


		// The callback acts only on replies containing "resource_yl" and shows the first previewed
		// award as the switch cost.
		SwitchCardGroupCtrl.Show ( switchGroupAnchor , 250 , Vector3.zero , "Default" , SwitchCardGroupType.Raven , (Dictionary<string , object > rst)=>{

			if( rst != null && rst.ContainsKey("resource_yl") )
			{
				List< AwardData > previews = AwardSystem.PreviewAwardsByNetRst( rst , false , "resource_yl" );
				if( previews != null && previews.Count > 0 )
				{
					showSwitchCost( previews[ 0 ]);
				}
			}

		});
	}
	
	void Update () {
	
	}

	public void Init( StRaven data )
	{
		tongqianExpend.text = data.tongqianExpend.ToString();
		gainTongqian.text = data.fiefTongqian.ToString();
		rivalPower.text = data.fightCapacity.ToString();
		rivalLevel.text = data.enemyRole.Lv.ToString();
		// The "#" in the localised template is replaced by the enemy's nickname.
		ownerName.text = Strings._(Strings.MainCityInfoRoleName , true).Replace( "#" , ( data.enemyRole.NickName ) );

		CardGroupModel allGroup = data.enemyRole.otherPlayerGroup;
		ShowCards( allGroup , allGroup.GetCardModelList (true));

		if( data.switchGroupCost != null )
		{
			showSwitchCost( data.switchGroupCost );
		}
	}

	void showSwitchCost( AwardData costData )
	{
		// Old cost items are cleared first, so only one cost is ever shown under the anchor.
		Common.ClearAllOldContents (switchCostAnchor.transform, false, new string[0]);
		
		// Placed 10 below the measured depth; its collider is disabled so the icon takes no
		// clicks.
		GameObject cost = AwardItemUICtrl.ShowCost (costData, switchCostAnchor, Vector3.zero, _maxDepth - 10, 1.0f, true, "Default");
		cost.GetComponent< BoxCollider > ().enabled = false;
	}

	/// <summary>
	/// Level, cost and cards are not reset here, so they keep the values from the last successful
	/// search.
	/// </summary>
	public void NoEnemySearched( )
	{
		gainTongqian.text = "0";
		rivalPower.text = "0";
		ownerName.text = Strings._( Strings.PvpSearchFailed , true );

	}


	void ShowCards( CardGroupModel group , List< CardModel > cards )
	{
		LoadCardGrid.ShowGridCard( group , cards , cardsAnchor , 0.76f , _maxDepth , 5 , 200 , 200, false, true, "Default");
	}



}
