/*
 * Builds the revenge list from a server reply and attaches card strips to rows only as they become
 * visible. Init toggles the empty-state label and starts InitX, which sorts entries by id in
 * descending order, creates one row per entry, waits a frame, then builds a pool of four
 * card-strip controllers. From then on Update scans the rows visible in itemParentPanel. Each
 * visible row without cards borrows a pool entry whose previous row is null or no longer visible,
 * and the strip is refreshed for that row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RevengeDialogModel : BaseUIModel {

	public UIPanel itemParentPanel;
	int _addDepth;
	
	/// <summary>
	/// Keyed by each row's background sprite, which is what the panel visibility test checks.
	/// </summary>
	Dictionary< UISprite , RevengeRivalUICtrl > _revengeItems;
	

	/// <summary>
	/// Pool of card strips mapped to the row currently using each one; null marks a strip that has
	/// never been assigned.
	/// </summary>
	Dictionary< TelvarelJiRankItemCardsCtrl , RevengeRivalUICtrl > _existRankItemCardsDic;
	bool _isBeginToUpdateCards = false;
	
	
	RevengeDialogView View
	{
		get
		{
			return (RevengeDialogView)base.GetView();
		}
	}

	void Update () {

		if( _isBeginToUpdateCards )
		{
			if( _revengeItems != null )
			{
				foreach(KeyValuePair< UISprite , RevengeRivalUICtrl > pair in _revengeItems)
				{
					UISprite sprite = pair.Key;
					if( itemParentPanel.IsVisible( sprite ) )
					{
						RevengeRivalUICtrl fiefCtrl = pair.Value;
						// A row whose cards anchor has no children is treated as still lacking a
						// strip.
						if( fiefCtrl.cardsAnchorTrans.childCount == 0 )
						{
							TelvarelJiRankItemCardsCtrl cardsItem = getFreeRankItemCardsItem( fiefCtrl );
							if( cardsItem != null )
							{
								cardsItem.gameObject.SetActive( true );
								cardsItem.RefreshUI( fiefCtrl.cardsAnchorTrans , fiefCtrl.GetCurrData.playerInfo.otherPlayerGroup , null , itemParentPanel , fiefCtrl );
							}
							else{
								Debug.LogError ("ERR: 没有获取到可用的 卡组 item");
							}
						}
					}
				}
			}
		}
		
	}
	
	TelvarelJiRankItemCardsCtrl getFreeRankItemCardsItem( RevengeRivalUICtrl parentCtrl )
	{
		// The method returns right after reassigning an entry, so enumeration never continues past
		// the change to the dictionary.
		foreach(KeyValuePair< TelvarelJiRankItemCardsCtrl , RevengeRivalUICtrl > pair in _existRankItemCardsDic)
		{
			if( pair.Value == null || itemParentPanel.IsVisible( pair.Value.bgSprite ) == false )
			{
				_existRankItemCardsDic[ pair.Key ] = parentCtrl;
				return pair.Key;
			}
		}
		return null;
	}
	
	public void Init( Dictionary<string,object> dicRst )
	{
		// Only a reply with no keys at all counts as empty; a reply with keys but no "revenges"
		// hides the label and builds no rows.
		if (dicRst.Count == 0) {
			View.ShowNoneRaven(true);
		} else {
			View.ShowNoneRaven(false);
		}


		StartCoroutine( InitX( dicRst ) );
	}




	IEnumerator InitX( Dictionary<string,object> dicRst )
	{
		Dictionary<int , RoleData> dicOtherRoles = OtherPlayerHelper.GetOtherRoles (dicRst );
		Dictionary<string, object> dicRevenges = null;
		if ( dicRst.ContainsKey( "revenges" ) ) {
			dicRevenges = dicRst [ "revenges" ] as Dictionary<string, object>;
		}

		List< KeyValuePair< string , object > > kvs = new List< KeyValuePair< string , object > > ();
		if( dicRevenges != null )
		{
			foreach( KeyValuePair<string, object> kv in dicRevenges )
			{
				kvs.Add( kv );
			}
		}
		// Keys are compared as integers, e.g. "9", "30", "12" sort to 30, 12, 9, not in string
		// order.
		kvs.Sort( new System.Comparison<KeyValuePair<string,object>>( SortByIdDesc ) );
		
		// Depth is measured once, before any row is added, and passed to every row's face.
		_addDepth = Common.GetMaxDepthOfChilds( this.gameObject );
		_revengeItems = new Dictionary< UISprite , RevengeRivalUICtrl > ();
		for( int i = 0 ; i < kvs.Count ; ++ i )
		{
			KeyValuePair< string ,object > kv = kvs[ i ];
			StRevengeItem data = new StRevengeItem();
			
			Dictionary< string , object > dicItem = kv.Value as Dictionary< string ,object >;
			int playerId = int.Parse( dicItem[ "enemyId" ].ToString () );
			
			
			
			RoleData role = OtherPlayerHelper.GetData( dicOtherRoles , playerId );
			data.playerInfo = role;
			data.revengeId = int.Parse( kv.Key );
			// Only the value 1 counts as true; any other number is false.
			data.hasRevenge = int.Parse( dicItem[ "has_revenge" ].ToString () ) == 1 ? true : false;
			data.gainIfRevenge = int.Parse( dicItem[ "fief_tongqian" ].ToString () );
			data.beRavenTime = dicItem[ "time" ].ToString ();
			data.isVictory = int.Parse( dicItem[ "is_victory" ].ToString () ) == 1 ? true : false;
			data.defendTongqian = int.Parse( dicItem[ "raven_tongqian" ].ToString () );
			
			
			RevengeRivalUICtrl rivalctrl = createItem( );
			rivalctrl.Init( data , _addDepth );
			_revengeItems.Add( rivalctrl.bgSprite , rivalctrl );
			
			
			View.rivalParent.GetComponent< UIGrid >().repositionNow = true;
		}

		// Waits one frame after all rows are created before building the strip pool and enabling
		// the Update scan.
		yield return 0;

		createAndRefreshRankItemCards ();
	}

	void createAndRefreshRankItemCards( )
	{

		Transform cardsAnchor = View.rivalParent.transform;

		// The pool is built only once; later Inits reuse the existing strips and their row
		// assignments.
		if (_existRankItemCardsDic == null || _existRankItemCardsDic.Count == 0) {
			_existRankItemCardsDic = new Dictionary< TelvarelJiRankItemCardsCtrl , RevengeRivalUICtrl >();
			// Four strips serve all rows. When every strip is still owned by a visible row, Update
			// logs an error for the next row needing one.
			for( int i = 0 ; i < 4 ; ++ i )
			{
		
				TelvarelJiRankItemCardsCtrl cardsItem = TelvarelJiRankItemCardsCtrl.Show( cardsAnchor , _addDepth , "Default" , true );
				_existRankItemCardsDic.Add( cardsItem , null);
				
				// Strips stay hidden until Update assigns them to a row.
				cardsItem.gameObject.SetActive( false );
				
			}
		}


		_isBeginToUpdateCards = true;
	}
	
	
	int SortByIdDesc( KeyValuePair< string ,object > a , KeyValuePair< string ,object > b )
	{
		return int.Parse (a.Key) > int.Parse (b.Key) ? -1 : int.Parse (a.Key) < int.Parse (b.Key) ? 1 : 0 ;
		
	}
	
	/// <summary>
	/// Rows are parented under rivalParent so the UIGrid there lays them out.
	/// </summary>
	public RevengeRivalUICtrl createItem( )
	{
		GameObject prefab = GameObject.Instantiate( Resources.Load( "ScenePrefabs/Fief/RevengerivalView" )) as GameObject;
		Transform pTran = prefab.transform;
		pTran.parent = View.rivalParent.transform;
		pTran.localPosition = Vector3.zero;
		pTran.localScale = Vector3.one;
		
		return prefab.GetComponent< RevengeRivalUICtrl > ();
	}

}
