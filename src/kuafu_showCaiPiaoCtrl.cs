/*
 * Shows a collapsible panel of tickets together with the pool total. show instantiates the prefab,
 * raises the depth of its children and calls init, which records the background's collapsed scale
 * and builds ticket controls in the hidden grid. onClickShow toggles between that scale and a
 * taller one, and setWuOrCaipiao reveals the grid only after the scale tween ends. addCaipiao and
 * RefreshAwardPool update the tickets and the total after creation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class kuafu_showCaiPiaoCtrl : MonoBehaviour
{
	public GameObject background;
	public GameObject arrow;
	public UIGrid grid;
	public UILabel title;
	public UILabel jiangchi;
	public GameObject awardAnchor;
	public GameObject JiangChiTexture;
	public UILabel totle;
	public UILabel wu;
	public GameObject juBaoPen;
    

	private bool isShow;
	private Vector3 bgV3;
	private GameObject _go;
	private int _addDepth;
	private List<KF_CaiQuanData> _datas = new List<KF_CaiQuanData>();
	private List<KuaFu_CaiQuanCtrl> _caiquanCtrls;
	private float _duration = 0.2f;
	void Start()
	{

	}

	void Update()
	{
	}

	/// <summary>
	/// 显示奖池
	/// </summary>
	/// <param name="parent"></param>
	/// <returns></returns>
	public static kuafu_showCaiPiaoCtrl show(Transform parent, List<KF_CaiQuanData> datas, int addDepth, AwardData awardData, bool isAnimation = false)
	{
		
		UnityEngine.GameObject go = (UnityEngine.GameObject)  UnityEngine.Object.Instantiate( UnityEngine.Resources.Load("ScenePrefabs/KuaFu/kuafu_showCaiPiao")) as UnityEngine.GameObject;
		Transform tf = go.transform;
		tf.parent = parent;
		tf.localPosition = Vector3.one;
		tf.localScale = Vector3.one;
		Common.AddDepthOfChilds(go,addDepth);
		kuafu_showCaiPiaoCtrl ctrl = go.GetComponent<kuafu_showCaiPiaoCtrl>();
		ctrl.init(datas, awardData, isAnimation, go);
		return ctrl;
	}
	public void init(List<KF_CaiQuanData> datas, AwardData  awardData, bool isAnimation, GameObject  go)
	{
		//cai piao 
		_go = go;
		// The highest child depth, after show has shifted it, becomes the depth offset handed to
		// the ticket controls.
		_addDepth = Common.GetMaxDepthOfChilds(_go);
		isShow = false;
		grid.gameObject.SetActive(false);
		jiangchi.text = Strings._(Strings.KF_JiangChi,true);
		title.text = Strings._(Strings.KF_CaiPiao,true);
		TextureLoader.BeginLoad(JiangChiTexture, "KuaFu/kf_cornucopia.png", null);
        juBaoPen.GetComponent<BoxAnimCtrl>().SetAnim=true;
		// The collapsed size; every expand is computed from it and every collapse returns to it.
		bgV3 = background.transform.localScale;
		_datas = datas;
		totle.text = awardData.num.ToString();
		_caiquanCtrls = KuaFu_CaiQuanCtrl.showCaiQuan(grid, _datas, _addDepth, 0.4f, 0.6f);
	}
	public void onClickShow()
	{
		if (isShow)
		{
			TweenScale.Begin(background, _duration, bgV3);
			Vector3 v3 = arrow.transform.localEulerAngles;
			v3.z = 0;
			arrow.transform.localEulerAngles = v3;
			grid.gameObject.SetActive(false);
			isShow = false;
			wu.text = string.Empty;
		}
		else
		{
			float Y;
			if(_datas.Count==0)
			{
				Y=2*bgV3.y;
			    wu.text = Strings._(Strings.Wu,true);
			}
			else
			{
				// The height factor grows in integer steps with the ticket count: 4 tickets give
				// (5/2)+1 = 3 and 5 tickets give (6/2)+1 = 4 times the collapsed height, and no
				// tickets give 2 along with the Wu text.
				Y = ((_datas.Count+1)/2+1) * bgV3.y;
				wu.text = string.Empty;
			}
			TweenScale.Begin(background, _duration, new Vector3(bgV3.x, Y, bgV3.z));
			Vector3 v3 = arrow.transform.localEulerAngles;
			v3.z = -90;
			arrow.transform.localEulerAngles = v3;
			// Restarting the coroutine cancels a pending reveal from an earlier click, so the grid
			// appears once, after this tween.
			StopCoroutine("setWuOrCaipiao");
			StartCoroutine("setWuOrCaipiao",_duration);
			isShow = true;
		}
	}


	IEnumerator setWuOrCaipiao(float waitTime)
	{
		// Cleared first so the text appears together with the grid after the wait.
		wu.text = string.Empty;
		yield return new WaitForSeconds(waitTime);
		if(_datas.Count==0)
		{
			wu.text = Strings._(Strings.Wu,true);
		}
		else 
		{
			wu.text = string.Empty;
		}
		grid.gameObject.SetActive(true);
		KuaFu_CaiQuanCtrl.refresh(_datas, _caiquanCtrls);
	}
	/// <summary>
	/// 根据数据显示巨鲍鹏
	/// </summary>
	/// <returns></returns>
    public static kuafu_showCaiPiaoCtrl showJuBaoPeng(Dictionary<string, object> JuBaoPengDic, GameObject jiangChiAnchor)
    {
		// The pool is read from awardPool as a Yuanbao amount and the tickets from the myTickts
		// list; the panel is shown with 10 added depth and no animation.
		AwardData awardData = new AwardData(AwardType.Yuanbao,int.Parse(JuBaoPengDic["awardPool"].ToString()),0);
		List<KF_CaiQuanData> datalist = KuaFu_CaiQuanCtrl.getCaiQuanData(JuBaoPengDic["myTickts"] as List<object>);
		return show(jiangChiAnchor.transform, datalist, 10, awardData, false);
    }
	/// <summary>
	/// 增加彩票 更新界面和数据
	/// </summary>
	/// <param name="data"></param>
	public void addCaipiao(KF_CaiQuanData data)
	{
		//如果第一张彩票在前端不可见
		if (_caiquanCtrls.Count == 0)
		{
			// With no ticket control yet, the new ticket joins the list and all controls are built
			// again from it.
			_datas.Add(data);
			_caiquanCtrls = KuaFu_CaiQuanCtrl.showCaiQuan(grid, _datas, _addDepth, 0.4f, 0.6f);
		}
		else
		{
			// Otherwise the first control receives the ticket, the list and the control list to
			// add the ticket and redraw.
			_caiquanCtrls[0].AddAndrefresh(data,_datas,_caiquanCtrls);
		}
		// Once any ticket exists, the Wu text no longer applies.
		wu.text = string.Empty;
	}
	private void OnShowRule()
	{
		kuafu_TwoTitleRuleCtrl.show(33,"kf_txt_jcgz.png",34,"kf_txt_cpgz.png");
	}
	
	public void RefreshAwardPool (string awardPool) {
		// Sets the shown total directly from the given text, without parsing it.
		totle.text = awardPool;
	}
}
