/*
 * Draws one equipment slot. The static Show builds the prefab under an anchor, names it with a
 * zero-padded index that getIndex parses back, and calls RefreshDataAndUI with the click settings.
 * Later refreshes can keep those settings, so a data change only redraws the icon, the level stars
 * and the max-develop stars. A click goes to the stored callback or, without one, opens the detail
 * dialog with this item, which lets the dialog refresh it after a change.
 */
using UnityEngine;
using System;

public class EquipItemCtrl : MonoBehaviour 
{
	public GameObject[] starLights;

	public GameObject icon;
	public BoxCollider bCollider;

	public GameObject content;

	public UISprite frame;

	private CallBackGameObject _onClickCallBack;
	private bool _isCanbeClick;
	private bool _canbeDevelop;

	private EquipModel _currData;

	public Transform starGo;
	
	public GameObject[] starGoItems;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public static EquipItemCtrl Show(EquipModel equip, Transform anchor, Vector3 localPos, float scale, int adddepth, 
	                                 bool canBeClickOrNot = false, bool canbeDevelop = false, string layer = "Default", bool isShowJueXingEffect = false, CallBackGameObject onClickCallBack = null, int index = 0)
	{
		// A null equipment returns null and creates nothing; index 7 gives the name
		// EquipItem.0007.
		if (equip != null)
		{
			GameObject obj = Instantiate(Resources.Load("ScenePrefabs/Equipment/EquipItem")) as GameObject;
			obj.name = "EquipItem." + index.ToString("0000");
			Common.AddDepthOfChilds(obj, adddepth);
			Transform transform = obj.transform;
			if (layer != "Default")
			{
				Common.ChangeLayerTo(transform, layer);
			}
			transform.parent = anchor;
			transform.localPosition = localPos;
			transform.localScale = Vector3.one * scale;
			EquipItemCtrl ctrl = obj.GetComponent<EquipItemCtrl>();
			// The final false stores the given click options; plain refreshes later keep them.
			ctrl.RefreshDataAndUI(equip, canBeClickOrNot, canbeDevelop, onClickCallBack, false);
			return ctrl;
		}
		return null;
	}

	public EquipModel GetCurrData
	{
		get
		{
			return _currData;
		}
	}

	public void RefreshDataAndUI(EquipModel equip, bool isCanBeClick = true, bool canbeDevelop = false, CallBackGameObject onClickCallBack = null, bool isUseOriginOprate = true)
	{
		_currData = equip;
		// With the default true, the click flag, develop flag and callback stored earlier stay as
		// they were.
		if (!isUseOriginOprate)
		{
			_isCanbeClick = isCanBeClick;
			_canbeDevelop = canbeDevelop;
			_onClickCallBack = onClickCallBack;
		}
		if (equip != null)
		{
			gameObject.SetActive(true);
			content.SetActive(true);
			TextureLoader.BeginLoad(icon, "Equipment/" + equip.iconImg + ".jpg");

			// Stars 0 to equipLevel-1 are lit and the rest dark; equipLevel is expected not to
			// exceed starLights.Length.
			for (int i = 0; i < equip.equipLevel ; i ++)
			{
				if (starLights[i] != null)
				{
					starLights[i].SetActive(true);
				}
			}
			
			for (int i = equip.equipLevel ; i < starLights.Length; i ++)
			{
				if (starLights[i] != null)
				{
					starLights[i].SetActive(false);
				}
			}
			
			if (!_isCanbeClick)
			{
				bCollider.enabled = false;
			}
			else
			{
				bCollider.enabled = true;
			}

			EquipMaxDevAndRebirthInfo myMaxInfo = equip.maxDevAndRebirthInfo;

			if (myMaxInfo != null)
			{

				int maxDevLevelForEquip = equip.maxDevAndRebirthInfo.maxDevelopLevel;

				for (int i = 0; i < starGoItems.Length; i++)
				{
					if (starGoItems[i] != null)
					{
						starGoItems[i].SetActive(i < maxDevLevelForEquip);
					}
				}
				int bombStarCount = starGoItems.Length;
				// The row moves 9 units right per hidden star: 5 items with maxDevelopLevel 3
				// gives x = 18, and a level of 5 or more gives 0.
				float xPos = maxDevLevelForEquip >= bombStarCount ? 0 : 9 * (bombStarCount - maxDevLevelForEquip);				
				starGo.localPosition = new Vector3(xPos, 0, 0);
				
			}
		}
		else
		{
			// A null equipment hides the whole slot.
			gameObject.SetActive(false);
		}
	}

	public void OnClick()
	{
		if (!_isCanbeClick)
		{
			return;
		}
		if (_onClickCallBack != null)
		{
			_onClickCallBack(this.gameObject);
		}
		else
		{
			ShowDetail();
		}
	}

	public void ShowDetail()
	{
		// The dialog depth sits 50 above this item's deepest child; show then raises it to at
		// least 200.
		int adddepth = Common.GetMaxDepthOfChilds(gameObject) + 50;

		EquipInfoCtrl.show(_currData, this, _canbeDevelop, adddepth);
	}

	public void setCurEquip(EquipModel equip)
	{
		_currData = equip;
	}

	public EquipModel getCurEquip()
	{
		return _currData;
	}

	public int getIndex()
	{
		// Relies on the name set by Show: EquipItem.0007 gives 7.
		string[] ss = gameObject.name.Split('.');
		return int.Parse(ss[1]);
	}
}
