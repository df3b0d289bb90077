/*
 * Builds the limited-time recharge panel. LimitTimeTRechargeCtrl.Show instantiates it under an
 * anchor. Init loads the title image from the first ';' field of otherParams, sets the
 * description, and adds one LimitTimeTRechargeItemCtrl per tier, sorted by orderNum. The title and
 * common data are kept on the controller, which also passes itself to every item.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LimitTimeTRechargeCommonData
{
	public string desc;

	public LimitTimeTRechargeCommonData( string desc)
	{
		this.desc = desc;
	}
}
/// <summary>
/// 限时缤纷充值
/// </summary>
public class LimitTimeTRechargeCtrl : MonoBehaviour {

	public Transform	itemAnchor;
	public UILabel tipLabel;
	public GameObject titleImg;

	private  ActivityItemData _currTitleData;
	private LimitTimeTRechargeCommonData _currCommonData;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 显示限时缤纷充值
	/// </summary>
	/// <param name="datas">充值档位数据</param>
	/// <param name="titleData">活动的显示数据</param>
	/// <param name="anchor">父节点的transform</param>
	/// <param name="commData">公共数据</param>
	public static void Show(List<LimitTimeTRechargeData> datas, ActivityItemData titleData, Transform anchor, LimitTimeTRechargeCommonData commData)
	{
		GameObject go = Instantiate(Resources.Load("ScenePrefabs/Promotion/DynamicActivity/LimitTimeTRecharge")) as GameObject;
		Transform objTs = go.transform;
		objTs.parent = anchor;
		objTs.localPosition = Vector3.zero;
		objTs.localScale = Vector3.one;
		
		LimitTimeTRechargeCtrl ctrl = go.GetComponent<LimitTimeTRechargeCtrl>();
		ctrl.Init(datas, titleData, commData);
	} 

	void Init(List<LimitTimeTRechargeData> datas, ActivityItemData titleData, LimitTimeTRechargeCommonData commData)
	{

		_currTitleData = titleData;
		_currCommonData = commData;

		//标题图片
		string[] otherParams = new string[]{};
		if ( !string.IsNullOrEmpty(titleData.otherParams) ) {
			otherParams	= titleData.otherParams.Split ( ';' );
		}
		if ( otherParams.Length > 0 && !string.IsNullOrEmpty (otherParams [0]) )
			TextureLoader.BeginLoad ( titleImg, "Language/" + otherParams[0] + ".png" );//标题图片

		//更新内容
		tipLabel.text	= commData.desc;

		Common.ClearAllOldContents (itemAnchor);//先清楚原有的内容

		// Sorting is in place by orderNum, so the caller's list order changes as well.
		datas.Sort(sortByLevelId);//按照id的大小排序
		//生成道具
		for (int i = 0; i < datas.Count; i++) {
			
			LimitTimeTRechargeItemCtrl.Show(this, itemAnchor, datas[i], titleData);//显示盒子
			// repositionNow asks the UIGrid to lay out its children again after each item is
			// added.
			itemAnchor.GetComponent<UIGrid>().repositionNow = true;
		}
	}
		
	/// <summary>
	/// 根据Id进行排序
	/// </summary>
	/// <returns><c>1</c>>-<c>-1</c></returns>
	/// <param name="a">数据A</param>
	/// <param name="b">数据B</param>
	private int sortByLevelId(LimitTimeTRechargeData a, LimitTimeTRechargeData b) {
		return a.orderNum < b.orderNum ? -1 : a.orderNum > b.orderNum ? 1: 0;	
	}

}
