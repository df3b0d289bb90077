/*
 * Interprets a search reply by its result code. Code 0 stores the found enemy, deducts the
 * reported cost from the local balance, shows the enemy's face and fills the view; 1000 offers a
 * shortcut purchase; 2000 clears the enemy and has the view show that no one was found. Other
 * codes change nothing beyond removing the old face.
 */
using UnityEngine;
using System.Collections.Generic;

public class RavenDialogModel : BaseUIModel {

	public GameObject faceAnchor;
	public GameObject bg;
	GameObject face;

	StRaven _data;
	
	
	RavenDialogView View
	{
		get
		{
			return (RavenDialogView)base.GetView();
		}
	}
	
	
	void Start () {
	
	}

	public StRaven data
	{
		get{
			return _data;
		}
	}


	public void Init( Dictionary<string , object > dicRst )
	{

		// The previous enemy's face is removed on every reply, failures included.
		if(face != null)
			GameObject.Destroy( face );

		int result = int.Parse( dicRst[ "result" ].ToString () );
		if( result == 0)
		{
			Dictionary<int , RoleData> dicRavenRoles =  OtherPlayerHelper.GetOtherRoles( dicRst );

			int id = int.Parse (dicRst["enemy_id"].ToString ());
			int tongqianExpend = int.Parse (dicRst["tongqian_expend"].ToString ());
			// The local balance is reduced by the server-reported cost only when the search
			// succeeds.
			RoleData.Own ().Tongqian -= tongqianExpend;

			_data.enemyRole = dicRavenRoles[ id ];

			face = Face.Show( faceAnchor ,
			                 Common.GetMaxDepthOfChilds( bg ) ,
			                 _data.enemyRole ,
			                 _data.enemyRole.otherPlayerGroup.GetCardModelList( true ) , 
			                 "Default" ,
			                 true);

			
			_data.fightCapacity = _data.enemyRole.fight_capacity;

			_data.fiefTongqian = int.Parse( dicRst[ "fief_tongqian" ].ToString () );
			_data.tongqianExpend = tongqianExpend;

			List< AwardData > previews = AwardSystem.PreviewAwardsByNetRst( dicRst , false , "exchangecost" );
			// Without a preview, switchGroupCost keeps whatever an earlier successful reply
			// stored.
			if( previews != null && previews.Count > 0 )
			{
				_data.switchGroupCost = previews[ 0 ];
			}
			View.Init( _data );
		}
		else if( result == 1000 )
		{
			AlertManager.ShowModal( Strings._( Strings.TongQianLessTip , true ) , ()=> {

				ShortcutBuyCtrl.ShortcutBuy( ShortBuyType.TongQian , null , null , true , string.Empty );
			} , "Default" , true );
		}
		else if( result == 2000 )
		{
			AlertManager.ShowMini(Strings._( Strings.PvpSearchFailed , true ) );
			_data.enemyRole = null;
			View.NoEnemySearched();
		}

	}
}
