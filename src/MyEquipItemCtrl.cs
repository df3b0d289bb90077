/*
 * Builds one equipment row. Show instantiates the row prefab under a parent, raises its children's
 * depth, and calls init, which nests an equipment icon under equipAnchor and fills the name,
 * quality and type labels. refresh later updates the icon and labels in place for another
 * equipment record.
 */
using UnityEngine;

public class MyEquipItemCtrl : MonoBehaviour {

	public Transform equipAnchor;
	public UILabel name;
	public UILabel quality;
	public UILabel type;

	MyEquipCtrl _parentCtrl;

	EquipItemCtrl _itemCtrl;
	int _addDepth;

	void Start () {
	}
	
	void Update () {
	
	}

	public static MyEquipItemCtrl Show( MyEquipCtrl parentCtrl , Transform parent ,  EquipModel equip , bool isMyEquip , int index , int addDepth = 0 )
	{
		GameObject prefab = GameObject.Instantiate( Resources.Load( "ScenePrefabs/Equipment/MyEquipItem" )) as GameObject;
		// The index is zero-padded to four digits, e.g. 7 gives "MyEquipItem0007", so names sort
		// in index order up to 9999.
		prefab.name = "MyEquipItem" + index.ToString( "0000" );

		Transform pTran = prefab.transform;
		pTran.parent = parent;
		pTran.localPosition = Vector3.zero;
		pTran.localScale = Vector3.one;
		Common.AddDepthOfChilds( prefab , addDepth);
		MyEquipItemCtrl ctrl = prefab.GetComponent< MyEquipItemCtrl > ();
		ctrl.init( parentCtrl , equip , isMyEquip , addDepth);
		return ctrl;
	}

	void init( MyEquipCtrl parentCtrl , EquipModel equip , bool isMyEquip , int addDepth )
	{
		// Returns before any field is set, leaving the row with its prefab labels and no nested
		// icon.
		if ( equip == null )
		{
			Debug.LogError ("equip == null !");
			return;
		}
		_parentCtrl = parentCtrl;
		_addDepth = addDepth;
		
		_itemCtrl = EquipItemCtrl.Show ( equip , equipAnchor , Vector3.zero , 1.0f , EquipItemStatus.EquipDevelopment , true , isMyEquip , "Default" , false , null , 0 );

		name.text = equip.name;
		// A missing rarity still shows the localised prefix and colon, followed by an empty name.
		quality.text = Strings._(Strings.Quality , true) + ":" + ( equip.rarityInfo == null ? string.Empty : equip.rarityInfo.name );


		// Returns with the name and quality already filled and only the type label left unset.
		if ( equip.typeInfo == null )
		{
			Debug.LogError ("equip.typeInfo == null" );
			return;
		}
		type.text = Strings._(Strings.Type , true) + ":" + equip.typeInfo.name;

	}

	public void refresh( EquipModel equip , bool canBeClick , bool canBeDevelop )
	{
		_itemCtrl.RefreshDataAndUI ( equip , canBeClick , canBeDevelop , null , true );

		name.text = equip.name;
		quality.text = Strings._(Strings.Quality , true)  + ":" + ( equip.rarityInfo == null ? string.Empty : equip.rarityInfo.name );
		type.text = Strings._(Strings.Type , true) + ":" + equip.typeInfo.name;
	}

	/// <summary>
	/// The nested icon's GameObject, created in init rather than the row itself.
	/// </summary>
	public GameObject equipGO
	{
		get{
			return _itemCtrl.gameObject;
		}
	}


 
}
