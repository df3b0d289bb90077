/*
 * Builds one row of the arena award preview. ShowItem instantiates the row prefab under the
 * parent, pushes it back by addDepth and calls init. init fills the badge, the level label and the
 * background tint, then shows the row's awards in a grid sorted by award type.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;

/// <summary>
/// 竞技场预览显示的LOGO
/// </summary>
public class ArenaAwardPreviewItemCtrl : MonoBehaviour
{
	public GameObject logo;

	public UILabel rank;
	
	public GameObject awardAnchor;

	public UISprite[] sps;
	
	private ArenaAwardPreviewData _data;

	public ArenaAwardPreviewItemCtrl ()
	{
	}

	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}


	public static ArenaAwardPreviewItemCtrl ShowItem (Transform parent, ArenaAwardPreviewData data, int addDepth)
	{
		GameObject go = GameObject.Instantiate (Resources.Load ("ScenePrefabs/Arena/ArenaAwardPreviewItem")) as GameObject;
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (0, 1000, -addDepth);
		go.transform.localScale = Vector3.one;
		// "#00000" pads the rank to five digits, so rank 7 gives "AwardsPreviewItem00007" and
		// names of equal width compare in rank order.
		go.name = "AwardsPreviewItem" + data.rankNum.ToString ("#00000");
		Common.AddDepthOfChilds (go, addDepth);

		ArenaAwardPreviewItemCtrl ctrl = go.GetComponent<ArenaAwardPreviewItemCtrl> ();
		ctrl.init (data);
		return ctrl;
	}

	private void init (ArenaAwardPreviewData data)
	{
		_data = data;
		ArenaCtrl.ShowLogo (logo, _data.rankImg);
		// Equal bounds of 0 show "ALL", equal nonzero bounds show one level, and different bounds
		// show a range such as "3—5".
		if (_data.lv_min == _data.lv_max) {
			if (_data.lv_min == 0) {
				rank.text = "ALL";
			} else {
				rank.text = _data.lv_min.ToString ();
			}
		} else {
			rank.text = _data.lv_min + "—" + _data.lv_max;
		}
		// bgColor holds three 0–255 channels separated by ";". For example, "255;128;0" becomes
		// about (1, 0.5, 0), and that one color tints every sprite in sps.
		string[] strs = Common.ExplodeString (_data.bgColor, ";");
		for (int i=0; i<sps.Length; i++) {
			sps[i].color = new Color(float.Parse(strs[0])/255, float.Parse(strs[1])/255, float.Parse(strs[2])/255);
		}

		List<AwardData> listAwardData = AwardSystem.GetAwardListByTypeIdAndNum (_data.awards);
		//把英雄卡排在实物之前、实物排在钻石之前
		listAwardData.Sort (SortByAwardType);
		AwardItemUICtrl.ShowGrid(listAwardData, awardAnchor, 6, 105, 80, Common.GetMaxDepthOfChilds(gameObject), 0.8f);
	}

	/// <summary>
	/// Orders awards by ascending type, returning -1, 1 or 0 as List.Sort expects.
	/// </summary>
	private int SortByAwardType (AwardData a, AwardData b)
	{
		return 
			a.type < b.type ? -1 :
			a.type > b.type ? 1 : 0;
	}

}
