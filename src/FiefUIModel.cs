/*
 * Parses a server reply into fief city records, then creates or refreshes one city widget per
 * record and passes the total of the records' speed values and the search cost to the view. Init
 * reads "fief_cities", where each entry is a positional list whose layout depends on its leading
 * battle flag. On the first Init each record gets a new prefab instance, registered in
 * dicFiefCityCtrl under its id. Later calls look the controller up by id and re-initialise it,
 * logging an error for ids not seen the first time. queryFief returns the stored record whose id
 * matches, or a newly constructed record if none does.
 */
using UnityEngine;
using System.Collections.Generic;



public class FiefUIModel : BaseUIModel {

	/// <summary>
	/// Cleared and rebuilt on every Init, in the order the reply dictionary enumerates its cities;
	/// a record's position here also becomes the suffix of its widget name.
	/// </summary>
	private  List< StFiefCity > _stFiefCityList = new List< StFiefCity > ();


	/// <summary>
	/// Keyed by city id and filled only during the first Init; later Inits can update only cities
	/// whose ids were present then.
	/// </summary>
	public Dictionary< int , FiefCityUICtrl > dicFiefCityCtrl = new Dictionary<int, FiefCityUICtrl>();



	/// <summary>
	/// True until the first Init finishes; it decides whether loadFief instantiates widgets or
	/// reuses the registered ones.
	/// </summary>
	bool _isFirstInit = true;


	private FiefUIView View
	{
		get
		{
			return (FiefUIView)base.GetView();
		}
	}

	public void Init(Dictionary<string,object> dicRst)
	{
		// A missing "fief_cities" key throws, while a value that is not a dictionary becomes null
		// and skips parsing, leaving the list empty.
		Dictionary<string,object> dicCities = dicRst [ "fief_cities" ] as Dictionary<string,object>;
		int pvpSearchExpend = int.Parse( dicRst["pvp_search_expend"].ToString () );
		_stFiefCityList.Clear ();
		if ( dicCities != null )
		{
			foreach( KeyValuePair< string , object > kv in dicCities )
			{
				int index = int.Parse (kv.Key);
				List< object > infoList = kv.Value as List<object>;
				// Read cursor into the positional list; every field read advances it, so the order
				// of the reads below must match the server layout exactly.
				int i = 0;

				// Battle entries carry this flag, eleven battle fields, then avatar, x, y and
				// speed time, 16 values in all. Other entries carry the flag, tongqian, zhanling,
				// then the same four, 7 values.
				bool isBattle = int.Parse (infoList [ i++ ].ToString () ) == 1 ? true : false ;
				int ownerId = 0;
				int fightCapacity = 0;
				bool hasRevenge = false;
				int remainSearchTimes = 0;
				int remainProtectedTime = 0;
				int defendLv = 0;

				int cityLevelId = 0;
				int opponentNum = 0;

				int gainIfVictory = 0;
				int costIfFailed = 0;

				int tongqian = 0;
				int tili = 0;
				int zhanling = 0;
				// Fields that the branch not taken would have read keep their zero or false
				// defaults in the record.
				if( isBattle )
				{
					ownerId = int.Parse (infoList [ i++ ].ToString () );
					fightCapacity = int.Parse (infoList [ i++ ].ToString () );
					hasRevenge = int.Parse (infoList [ i++ ].ToString () ) == 1 ? true : false ;
					remainSearchTimes = int.Parse (infoList [ i++ ].ToString () );
					remainProtectedTime = int.Parse (infoList [ i++ ].ToString () );
					defendLv = int.Parse (infoList [ i++ ].ToString () );
					tili = int.Parse (infoList [ i++ ].ToString () );
					costIfFailed = int.Parse (infoList [ i++ ].ToString () );
					opponentNum = int.Parse (infoList [ i++ ].ToString () );
					gainIfVictory = int.Parse (infoList [ i++ ].ToString () );
					cityLevelId = int.Parse (infoList [ i++ ].ToString () );
				}
				else
				{
					tongqian = int.Parse (infoList [ i++ ].ToString () );
					zhanling = int.Parse (infoList [ i++ ].ToString () );
				}
	

				string avatar = infoList[i++].ToString ();
				// The list positions become a Vector3 with z fixed at 0.
				int x = int.Parse (infoList [ i++ ].ToString () );
				int y = int.Parse (infoList [ i++ ].ToString () );
				

				string speedTime = infoList[i++].ToString();

				StFiefCity city = new StFiefCity( 
				                                 index , 
				                                 fightCapacity , 
				                                 hasRevenge , 
				                                 remainSearchTimes , 
				                                 remainProtectedTime , 
				                                 ownerId , 
				                                 avatar , 
				                                 defendLv , 
				                                 tongqian , 
				                                 tili , 
				                                 zhanling , 
				                                 new Vector3( x , y , 0 ) , 
				                                 isBattle , 
				                                 speedTime ,
				                                 cityLevelId ,
				                                 opponentNum ,
				 								gainIfVictory ,
				                                 costIfFailed );

				_stFiefCityList.Add( city);
			}
		}

		// Summed over every parsed city and shown by the view as a single total.
		int totalSpeed = 0;
		for( int i = 0 ; i < _stFiefCityList.Count ; ++i )
		{
			totalSpeed += _stFiefCityList[i].speed;
			// A nonzero tongqian marks the city as collectable. The record is copied out, flagged
			// and written back, so the change is stored in the list.
			if( _stFiefCityList[ i ].tongqian != 0 )
			{
				StFiefCity cityTmp = _stFiefCityList[ i ];
				cityTmp.isCanReceiveTongqian = true;
				_stFiefCityList[ i ] = cityTmp;
			}

			// The loop index is passed on only to build the widget name, e.g. "FiefCity2" for the
			// third record.
			loadFief(  _stFiefCityList[i] , _isFirstInit , i );

		}

		View.Init( totalSpeed , pvpSearchExpend);
		// Cleared only after the loop, so every city of the first Init goes through the
		// instantiate branch.
		_isFirstInit = false;

	}

	/// <summary>
	/// The _isFirstInit parameter hides the field of the same name; the caller passes the field's
	/// current value.
	/// </summary>
	void loadFief( StFiefCity fief , bool _isFirstInit , int i )
	{
		if( _isFirstInit )
		{

			GameObject city = GameObject.Instantiate( Resources.Load( "ScenePrefabs/Fief/FiefCityView" )) as GameObject ;
			city.transform.parent = View.cityAnchor.transform;
			city.name = "FiefCity"+i;
			city.transform.localScale = Vector3.one;
			FiefCityUICtrl cityCtrl = city.GetComponent< FiefCityUICtrl >();
			cityCtrl.Init( fief );

			// Dictionary.Add throws if two cities in the first reply share an id.
			dicFiefCityCtrl.Add( fief.id , cityCtrl );
	
			// The first tween sets alpha to 0 at once, and the second fades it to 1 over 0.6
			// seconds, so each new city fades in.
			TweenAlpha.Begin( city , 0.0f , 0.0f );
			TweenAlpha.Begin( city , 0.6f , 1.0f );
		}
		else
		{
			if( dicFiefCityCtrl.ContainsKey( fief.id ) )
			{
				FiefCityUICtrl cityCtrl = dicFiefCityCtrl[ fief.id ];
				cityCtrl.Init( fief );
			}
			else
			{
				Debug.LogError ("err! not contains");
			}

		}
	}


	/// <summary>
	/// Linear search by id. The caller gets a default-constructed record when nothing matches, so
	/// it must check the returned id.
	/// </summary>
	public StFiefCity queryFief( StFiefCity fief )
	{

		for( int i = 0 ; i < _stFiefCityList.Count ; ++ i )
		{
			if( _stFiefCityList[ i ].id == fief.id )
			{
				return _stFiefCityList[ i ];
			}
		}

		return new StFiefCity ();
	
	}




}
