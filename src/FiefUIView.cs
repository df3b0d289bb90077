/*
 * Holds the fief screen's widget references, loads its background texture on Awake, and writes the
 * total and search-cost labels, which Start sets to zero; ShowRevengeTip puts a red-point count on
 * the revenge tip anchor.
 */
using UnityEngine;

public class FiefUIView : BaseUIView {

	public GameObject btnRevenge;
	public GameObject btnRaven;
	public UILabel totaltongqian;
	public GameObject cityAnchor;
	public GameObject bg;
	public GameObject tipRevengeAnchor;
	public UILabel labelTongqianExpend;

	void Awake()
	{
		base.Awake();
		TextureLoader.SetWithCachedTexture (bg, "OtherTextures/fief_background.jpg", null);
	}

	void Start () {
		Init ( 0 , 0 );
	}
	
	void Update () {
	
	}

	public void Init( int totalTonqian , int searchExpend)
	{
		totaltongqian.text = totalTonqian + "/小时";
		labelTongqianExpend.text = searchExpend.ToString();
	}

	public void ShowRevengeTip( int count )
	{
		RedPointDialogCtrl.Show ( tipRevengeAnchor , count , 200 , true , "Default" );
	}

}
